/*
 * Draws a horizontal hue strip with a round cursor and lets the user pick a hue by clicking or
 * dragging. The x position of selectedPoint is the only selection state. Mouse handlers set it,
 * setColor derives it from a color's hue, and getSelectedColor and the cursor read the color back
 * through getColor and ColorFromHSV. Because x depends on the width, a color passed to reset is
 * kept and placed again on each size change. The point (-1, -1) means no selection, and the middle
 * of the strip is used in its place.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Wired_In
{
    public class ColorStripPanel : FrameworkElement
    {
        private Point selectedPoint = new Point(-1, -1);
        private static Pen WHITE_PEN;
        private Nullable<System.Windows.Media.Color> currentColor = null;

        /// <summary>
        /// The cursor ring pen is built once and frozen so every instance can share it. Its radial
        /// gradient runs from transparent at the center to white near the rim, drawn 8 wide with
        /// round joins and caps.
        /// </summary>
        static ColorStripPanel()
        {
            GradientStopCollection stops = new GradientStopCollection();
            stops.Add(new GradientStop(Colors.Transparent, 0));
            stops.Add(new GradientStop(Color.FromArgb(50, 200, 200, 200), 0.8));
            stops.Add(new GradientStop(Colors.White, 0.86));
            stops.Add(new GradientStop(Colors.White, 0.94));
            stops.Add(new GradientStop(Color.FromArgb(50, 200, 200, 200), 1));
            RadialGradientBrush brush = new RadialGradientBrush
            {
                Center = new Point(0.5, 0.5),
                GradientOrigin = new Point(0.5, 0.5),
                GradientStops = stops
            };
            brush.Freeze();
            WHITE_PEN = new Pen(brush, 8);
            WHITE_PEN.LineJoin = PenLineJoin.Round;
            WHITE_PEN.EndLineCap = PenLineCap.Round;
            WHITE_PEN.Freeze();
        }

        public ColorStripPanel()
        {
            this.MouseUp += colorStripPanelMouseUp;
            this.MouseMove += colorStripPanelMouseMove;
            this.SizeChanged += ColorStripPanel_SizeChanged;
        }

        private void ColorStripPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Recomputes x for the new width, so a color given to reset before layout ends up in
            // the right place.
            if (currentColor != null)
            {
                setColor(currentColor.Value);
            }
        }

        private void colorStripPanelMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                selectedPoint = e.GetPosition(this);
                // Y is pinned to the middle, so only the x position matters.
                selectedPoint.Y = ActualHeight / 2;
                InvalidateVisual();
            }
        }

        public void reset(Nullable<Color> c = null)
        {
            currentColor = c;
            // Before layout ActualWidth is 0 and x can't be computed. The cursor then falls back
            // to the middle until SizeChanged places it from currentColor.
            if (ActualWidth > 0 && c != null)
            {
               setColor(c.Value);
            }
            else
            {
                selectedPoint = new Point(-1, -1);
            }
            InvalidateVisual();
        }

        private void colorStripPanelMouseUp(object sender, MouseButtonEventArgs e)
        {
            selectedPoint = e.GetPosition(this);
            selectedPoint.Y = ActualHeight / 2;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            // draw the rainbow
            drawGradient(dc);
            // draw the control
            drawCursor(dc);
        }

        private void drawCursor(DrawingContext dc)
        {
            Point center = selectedPoint;
            if (center.X == -1 && center.Y == -1)
            {
                center = new Point(ActualWidth/2, ActualHeight/2);
            }
            // The circle, radius 36, is filled with the hue under its center.
            dc.DrawEllipse(new SolidColorBrush(getColor((int)center.X, 0)), WHITE_PEN, center, 36, 36);
        }

        private void drawGradient(DrawingContext dc)
        {
            int width = (int)ActualWidth;
            int y = (int)(ActualHeight) / 2;
            // Draws one 1-pixel vertical line per whole x. getColor ignores y, so each column is a
            // single hue.
            for (int i = 0; i < width; i++)
            {
                dc.DrawLine(new Pen(new SolidColorBrush(getColor(i, y)), 1), new Point(i, 0), new Point(i, ActualHeight));
            }
        }

        public System.Windows.Media.Color getSelectedColor()
        {
            Point p = selectedPoint;
            if (p.X == -1 && p.Y == -1)
            {
                // With no selection the middle hue is returned: x = width/2 gives hue 0.5, which
                // ColorFromHSV turns into (0, 254, 254).
                p = new Point(ActualWidth / 2, ActualHeight / 2);
            }
            return getColor((int)(p.X), 0);
        }

        private System.Windows.Media.Color getColor(int x, int y)
        {
            double min = 0;
            double max = ActualWidth;
            // Clamps x to [0, width] and divides by the width to get a hue fraction, with
            // saturation and value at full. Example: x 100 on a 400-wide strip gives hue 0.25.
            return ColorFromHSV((Math.Min(Math.Max(x, min), max) - min) / (max - min), 1, 1);
        }

        public void setColor(System.Windows.Media.Color color)
        {
            System.Drawing.Color c = System.Drawing.Color.FromArgb(255, color.R, color.G, color.B);
            // GetHue returns degrees from 0 to 360. Example: pure green has hue 120, so on a
            // 400-wide strip x is about 133.3.
            double hue = c.GetHue();
            double maxWidth = this.ActualWidth;
            double x = (hue / 360) * maxWidth;
            selectedPoint = new Point(x, ActualHeight / 2);
        }


        // HSV: h, s and v each range from 0 to 1
        public static System.Windows.Media.Color ColorFromHSV(double hue, double saturation, double value)
        {
            // Out-of-range inputs wrap by whole steps, so 1.25 becomes 0.25 and -0.25 becomes
            // 0.75.
            while (hue > 1)
                hue--;
            while (hue < 0)
                hue++;
            while (saturation > 1)
                saturation--;
            while (saturation < 0)
                saturation++;
            while (value > 1)
                value--;
            while (value < 0)
                value++;

            // Hue, saturation and value are kept just inside their ends; a saturation below 0.001
            // returns a gray at the given value.
            if (hue > 0.999f)
                hue = 0.999f;
            if (hue < 0.001f)
                hue = 0.001f;
            if (saturation > 0.999f)
                saturation = 0.999f;
            if (saturation < 0.001f)
                return System.Windows.Media.Color.FromRgb((byte)(value * 255), (byte)(value * 255), (byte)(value * 255));
            if (value > 0.999f)
                value = 0.999f;
            if (value < 0.001f)
                value = 0.001f;

            // A value of 0.999 becomes about 254.7, so no channel reaches 255.
            value *= 255;

            double newHue = hue * 6;
            if (newHue == 6)
                newHue = 0;

            // index picks one of six hue sectors; a is the low channel, b the falling one and c
            // the rising one. Example: hue 0.25 gives newHue 1.5 and index 1, so a ≈ 0.25, b ≈
            // 127.5, and the result is (127, 254, 0).
            int index = (int)newHue;

            double a = value * (1 - saturation);
            double b = value * (1 - saturation * (newHue - index));
            double c = value * (1 - saturation * (1 - (newHue - index)));

            switch (index)
            {
                case 0:
                    return System.Windows.Media.Color.FromRgb((byte)(value), (byte)(c), (byte)(a));
                case 1:
                    return System.Windows.Media.Color.FromRgb((byte)(b), (byte)(value), (byte)(a));
                case 2:
                    return System.Windows.Media.Color.FromRgb((byte)(a), (byte)(value), (byte)(c));
                case 3:
                    return System.Windows.Media.Color.FromRgb((byte)(a), (byte)(b), (byte)(value));
                case 4:
                    return System.Windows.Media.Color.FromRgb((byte)(c), (byte)(a), (byte)(value));
                // Index 5 lands here; index 6 can't occur because hue is capped at 0.999.
                default:
                    return System.Windows.Media.Color.FromRgb((byte)(value), (byte)(a), (byte)(b));
            }
        }
    }
}
