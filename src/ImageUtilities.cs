/*
 * Converts a GDI+ Bitmap into a WPF BitmapSource by locking its pixels as 32-bit ARGB and building
 * the WPF image from that memory.
 */
using System;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Windows.Interop;
using System.Windows;
using System.Windows.Media;
using System.Drawing.Imaging;

namespace Wired_In
{
    class ImageUtilities
    {
        public static BitmapSource CreateBitmapSourceFromGdiBitmap(Bitmap bitmap)
        {
            if (bitmap == null)
                throw new ArgumentNullException("bitmap");

            var rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);

            // Asking for Format32bppArgb converts other formats during the lock. In memory its
            // byte order is blue, green, red, alpha, which is why Bgra32 is passed below.
            var bitmapData = bitmap.LockBits(
                rect,
                ImageLockMode.ReadWrite,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            try
            {
                // Four bytes per pixel, so 24 by 24 gives 2304 bytes; a 32-bit stride is always
                // width times 4.
                var size = (rect.Width * rect.Height) * 4;

                return BitmapSource.Create(
                    bitmap.Width,
                    bitmap.Height,
                    bitmap.HorizontalResolution,
                    bitmap.VerticalResolution,
                    System.Windows.Media.PixelFormats.Bgra32,
                    null,
                    bitmapData.Scan0,
                    size,
                    bitmapData.Stride);
            }
            finally
            {
                // Unlocking in finally runs even when BitmapSource.Create throws.
                bitmap.UnlockBits(bitmapData);
            }
        }
    }
}
