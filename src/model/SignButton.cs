/*
 * Holds one sign button's name, emoji, numeric ID, keyboard shortcut and colour. The colour is
 * kept as three RGB bytes, and a frozen brush is built from those bytes on demand. Equality and
 * hashing depend only on the ID.
 */
using Newtonsoft.Json;
using System;
using System.Windows.Media;
using Wired_In.Properties;

namespace Wired_In.model {
    [Serializable]
    public class SignButton {
        [NonSerialized]
        private Color color;
        private string name;
        private string emoji;
        private int id;
        [NonSerialized]
        private Brush brush;
        public uint ShortcutModifiers { get; set; }
        public uint ShortcutVirtualKey { get; set; }
        public string Shortcut { get; set; }

        /// <summary>
        /// This is the one piece of colour state not marked [NonSerialized], so field-based
        /// serialization carries the colour only through these three bytes.
        /// </summary>
        private byte[] colorValues = new byte[3];

        public Color Color {
            get {
                color.R = colorValues[0];
                color.G = colorValues[1];
                color.B = colorValues[2];
                // The colour is rebuilt from the bytes with alpha forced to 255, so a colour set
                // with alpha 128 reads back opaque.
                return Color.FromRgb(colorValues[0], colorValues[1], colorValues[2]);
            }

            set {
                color = value;
                // Clearing the cached brush makes the next Brush read rebuild it with the new
                // colour.
                brush = null;
                colorValues[0] = color.R;
                colorValues[1] = color.G;
                colorValues[2] = color.B;
            }
        }

        public Brush Brush {
            get {
                // Created on the first read after each colour change and frozen, so the brush can
                // be shared across threads and bindings without copies.
                if (brush is null) {
                    brush = new SolidColorBrush(Color);
                    brush.Freeze();
                }

                return brush;
            }
        }
        public string Name {
            get {
                return name;
            }

            set {
                name = value;
            }
        }
        public string Emoji {
            get {
                return emoji;
            }

            set {
                emoji = value;
            }
        }
        public int Id {
            get {
                return id;
            }

            set {
                id = value;
            }
        }

        public override bool Equals(object obj) {
            // Two buttons with the same ID compare equal even if their name, colour or shortcut
            // differ, which keeps Equals consistent with GetHashCode.
            return obj is SignButton && id == ((SignButton)obj).Id;
        }

        public override int GetHashCode() {
            return id;
        }
    }
}
