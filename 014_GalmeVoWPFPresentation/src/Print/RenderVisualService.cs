using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GalmeVo.WPF.PresentationBase.Executables
{
    /// <summary>
    /// Renders WPF elements into bitmaps for printing.
    /// </summary>
    public static class RenderVisualService
    {
        /// <summary>
        /// Renders the element at 96 DPI (one pixel per device-independent unit) into a PNG and
        /// returns it as a System.Drawing image. An element that has not been laid out yet, such as
        /// a grid built only for printing, is measured and arranged at its desired size first.
        /// </summary>
        public static System.Drawing.Image RenderToPNGImage(FrameworkElement element)
        {
            if (element.ActualWidth <= 0 || element.ActualHeight <= 0)
            {
                element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                element.Arrange(new Rect(element.DesiredSize));
                element.UpdateLayout();
            }

            var width = Math.Max(1, (int)Math.Ceiling(element.ActualWidth));
            var height = Math.Max(1, (int)Math.Ceiling(element.ActualHeight));
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(element);

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            // The stream stays open: System.Drawing reads the image data from it for as long as
            // the image lives.
            var stream = new MemoryStream();
            encoder.Save(stream);
            stream.Position = 0;
            return System.Drawing.Image.FromStream(stream);
        }
    }
}
