/*
 * Renders WPF visuals to bitmaps and copies a Syncfusion grid to the clipboard as an image.
 * CopyToClipboard lays the grid out first and then uses ToBitmapSource to produce the picture.
 */
using BelveRio.Infrastructure;
using Syncfusion.Windows.Controls.Grid;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SolriNia.WPF.Result
{
    public static class ImageHelper
    {
        /// <summary>
        /// based on https://stackoverflow.com/questions/4577282/rendering-xaml-to-a-bitmap-without-a-window/4770646#4770646
        /// </summary>
        public static void CopyToClipboard(this GridControl grid, IDispatcherHelper dispatcherHelper, Action<bool> completedAction)
        {
            // Measuring with unlimited room and then arranging at the desired size gives the grid
            // its full, unclipped extent before it is rendered.
            dispatcherHelper.Run(() =>
            {
                grid.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                grid.Arrange(new Rect(grid.DesiredSize));
            });

            int width = (int)grid.DesiredSize.Width;
            int height = (int)grid.DesiredSize.Height;
            dispatcherHelper.Run(() =>
            {
                // The white brush fills any areas the grid leaves transparent. The callback
                // receives true after the image has been placed on the clipboard.
                Clipboard.SetImage(grid.ToBitmapSource(Brushes.White));
                completedAction?.Invoke(true);
            });
        }

        /// <summary>
        /// based on https://social.msdn.microsoft.com/forums/vstudio/en-US/af80dde8-da02-434e-85dd-664591cb7670/backcolor-property-of-datagrid-returns-green-alwayssometimes?forum=wpf
        /// </summary>
        public static BitmapSource ToBitmapSource(this Visual visual, Brush transparentBackground)
        {
            // The bounds cover all descendants. The sizes are truncated to whole pixels, so 120.7
            // becomes 120, and 96 DPI keeps one pixel per device-independent unit.
            Rect bounds = VisualTreeHelper.GetDescendantBounds(visual);
            RenderTargetBitmap renderTarget = new RenderTargetBitmap((int)bounds.Width, (int)bounds.Height, 96, 96, PixelFormats.Pbgra32);

            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                var visualBrush = new VisualBrush(visual);

                // The background is drawn first, so it shows through wherever the visual painted
                // over it is transparent.
                drawingContext.DrawRectangle(transparentBackground, null, new Rect(new Point(), bounds.Size));
                drawingContext.DrawRectangle(visualBrush, null, new Rect(new Point(), bounds.Size));
            }
            renderTarget.Render(drawingVisual);
            return renderTarget;
        }
    }
}
