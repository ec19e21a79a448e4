using System;
using System.Windows.Media;

namespace Wired_In.model {
    public class Status : AbstractResponse {
        private bool on;
        private Color color;
        private Int16 brightness;

        /**
         * True=On | False=Off
         */
        public bool On {
            get {
                return on;
            }

            set {
                on = value;
            }
        }

        public Color Color {
            get {
                return color;
            }

            set {
                color = value;
            }
        }

        public short Brightness {
            get {
                return brightness;
            }

            set {
                brightness = value;
            }
        }

        /// <summary>
        /// Returns a new Status, or null if the prefix, the '/' after the colour, or an on-flag
        /// marker is missing. Non-numeric colour or brightness values make Parse throw.
        /// </summary>
        public override AbstractResponse parse(string data) {
            if (data != null && data.StartsWith("$c:")) {
                //$c:%d,%d,%d/o:%d/b:%d; RED,GREEN,BLUE,ON|OFF,BRIGHTNESS
                data = data.Substring(3);
                brightness = 0;
                int i = data.IndexOf("/");
                if (i > 0) {
                    string[] rgb = data.Substring(0, i).Split(',');
                    Color color;
                    bool validColor = false;
                    // Fewer or more than three components mark the colour invalid, so the result
                    // is null.
                    if (rgb.Length == 3) {
                        validColor = true;
                        color = new Color {
                            A = 255,
                            R = Byte.Parse(rgb[0]),
                            G = Byte.Parse(rgb[1]),
                            B = Byte.Parse(rgb[2])
                        };
                    }else {
                        color = Colors.Black;
                    }
                   
                    //New
                    int k2 = data.IndexOf("/on:", i);
                    bool onFlag = false;
                    if (k2 > 0) {
                        if (data.Length > k2 + 4) {
                            // Only the single character after "/on:" is read; anything but '1'
                            // means off.
                            onFlag = data[k2 + 4] == '1' ? true: false;
                        }
                        int l2 = data.IndexOf("/brt:");
                        if (l2 > 0) {
                            int l3 = data.IndexOf('/', l2 + 3);
                            if (l3 == -1) {
                                // With no following '/', the last character is treated as a
                                // terminator and skipped. For "10,20,30/on:1/brt:128;" the
                                // brightness is "128".
                                l3 = data.Length - 1;
                            }
                            brightness = Int16.Parse(data.Substring(l2 + 5, l3 - l2 - 5).Trim());
                        }
                    } else {
                        //OLD
                        k2 = data.IndexOf("/o:");
                        if (k2 > 0) {
                            if (data.Length > k2 + 3) {
                                int l = data.IndexOf('/', k2 + 2);
                                if (l > 0) {
                                    // The old on flag is read only when another '/' follows it;
                                    // otherwise it stays off.
                                    onFlag = data.Substring(k2 + 3, l - k2 - 3).Trim() == "1"? true: false;
                                }
                            }
                            int l2 = data.IndexOf("/b:");
                            if (l2 > 0) {
                                int l3 = data.IndexOf('/', l2 + 2);
                                if (l3 == -1) {
                                    l3 = data.Length - 1;
                                }
                                brightness = Int16.Parse(data.Substring(l2 + 3, l3 - l2 - 3).Trim());
                            }
                        } else {
                            // Without either on marker the reply is rejected even if the colour
                            // parsed.
                            validColor = false;
                        }
                    }

                    if (validColor) {
                        return new Status {
                            color = color,
                            On = onFlag,
                            brightness = this.brightness
                        };
                    }
                }
            }
            return null;
        }
        public override String ToString() {
            return "Status: {On:" + on + " Color:" + color + " Brightness:" + brightness + "}";
        }
    }
}
