/*
 * Parses a status reply starting with "$c:" into a new Status holding an RGB colour, an on/off
 * flag and a brightness. The colour is read up to the first slash. After it comes either a newer
 * "/on:" and "/brt:" layout or an older "/o:" and "/b:" layout. A missing prefix, a colour without
 * three parts or no on tag yields null, while non-numeric fields make Byte.Parse or Int16.Parse
 * throw.
 */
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

        public override AbstractResponse parse(string data) {
            if (data != null && data.StartsWith("$c:")) {
                //$c:%d,%d,%d/o:%d/b:%d; RED,GREEN,BLUE,ON|OFF,BRIGHTNESS
                data = data.Substring(3);
                // Reset so that a reply without a brightness tag reports 0; this instance's own
                // field also keeps the parsed value.
                brightness = 0;
                int i = data.IndexOf("/");
                // Requires a non-empty colour part before the first slash.
                if (i > 0) {
                    string[] rgb = data.Substring(0, i).Split(',');
                    Color color;
                    bool validColor = false;
                    if (rgb.Length == 3) {
                        validColor = true;
                        color = new Color {
                            A = 255,
                            R = Byte.Parse(rgb[0]),
                            G = Byte.Parse(rgb[1]),
                            B = Byte.Parse(rgb[2])
                        };
                    }else {
                        // Placeholder only: with validColor false the method returns null anyway.
                        color = Colors.Black;
                    }
                   
                    //New
                    int onIndex = data.IndexOf("/on:", i);
                    bool onFlag = false;
                    // The search starts at the first slash, so any match lies past index 0.
                    if (onIndex > 0) {
                        if (data.Length > onIndex + 4) {
                            // Only the single character after "/on:" is read, so "1" means on and
                            // anything else, or nothing, means off.
                            onFlag = data[onIndex + 4] == '1';
                        }
                        int brightnessIndex = data.IndexOf("/brt:");
                        if (brightnessIndex > 0) {
                            int brightnessEnd = data.IndexOf('/', brightnessIndex + 3);
                            if (brightnessEnd == -1) {
                                brightnessEnd = data.Length - 1;
                            }
                            // The value runs to the next slash or, if there is none, to one before
                            // the end, which drops a trailing terminator. For
                            // "255,0,10/on:1/brt:128;" the tag sits at 13 and no later slash
                            // exists, so the end is 21 and Substring(18, 3) gives "128".
                            brightness = Int16.Parse(data.Substring(brightnessIndex + 5, brightnessEnd - brightnessIndex - 5).Trim());
                        }
                    } else {
                        //OLD
                        onIndex = data.IndexOf("/o:");
                        if (onIndex > 0) {
                            if (data.Length > onIndex + 3) {
                                int onEnd = data.IndexOf('/', onIndex + 2);
                                if (onEnd > 0) {
                                    // In the older layout the on value is the trimmed text between
                                    // "/o:" and the next slash; with no later slash the flag stays
                                    // off.
                                    onFlag = data.Substring(onIndex + 3, onEnd - onIndex - 3).Trim() == "1";
                                }
                            }
                            int brightnessIndex = data.IndexOf("/b:");
                            if (brightnessIndex > 0) {
                                int brightnessEnd = data.IndexOf('/', brightnessIndex + 2);
                                if (brightnessEnd == -1) {
                                    brightnessEnd = data.Length - 1;
                                }
                                brightness = Int16.Parse(data.Substring(brightnessIndex + 3, brightnessEnd - brightnessIndex - 3).Trim());
                            }
                        } else {
                            // Without either on tag the reply is rejected, even when the colour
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
