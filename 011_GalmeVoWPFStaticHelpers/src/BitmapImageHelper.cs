/*
 * Converts between raw bytes, streams and WPF bitmaps, and renders visual elements into bitmaps
 * for PNG files, in-memory images or the clipboard. Byte and stream loading goes through
 * ToBitmapImage or the similar GetImage, which load eagerly so the source stream can be disposed
 * once they return. PNG encoding is used both to get bytes out of a BitmapImage and to turn a
 * RenderTargetBitmap into a BitmapImage. The rendering methods work at 96 DPI and size the bitmap
 * from the element's size, truncated or rounded to whole pixels.
 */
namespace GalmeVo.WPF.StaticHelpers
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public static class BitmapImageHelper
    {
        public static BitmapImage BytesToBitmapImage(byte[] array)
        {
            // Disposing the stream here works only because ToBitmapImage loads with OnLoad caching
            // and reads all pixel data during EndInit.
            using (var ms = new System.IO.MemoryStream(array))
            {
                return ToBitmapImage(ms);
            }
        }

        public static BitmapImage ToBitmapImage(Stream inputStream)
        {
            var image = new BitmapImage();
            // Rewinds first because a caller may pass a stream left at its end, as
            // CreateImageFromIcon does right after encoder.Save wrote into it.
            inputStream.Seek(0, SeekOrigin.Begin);
            image.BeginInit();
            image.StreamSource = inputStream;
            // OnLoad makes EndInit decode the whole image now, so the stream is no longer needed
            // afterwards.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            // Freezing makes the image read-only and usable from threads other than the one that
            // created it.
            image.Freeze();
            return image;
        }

        /// <summary>
        /// Re-encodes as PNG whatever the original format was, so the returned bytes can differ
        /// from the bytes the image was loaded from; null in gives null out.
        /// </summary>
        public static byte[] BitmapImageToBytes(BitmapImage bitmapImage)
        {
            if (bitmapImage == null)
            {
                return null;
            }

            byte[] data;
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmapImage));
            using (MemoryStream ms = new MemoryStream())
            {
                encoder.Save(ms);
                data = ms.ToArray();
            }
            return data;

        }
        public static BitmapImage CreateImageFromIcon(UIElement elem)
        {
            // Uses the rendered width for both sides, so the output is square and the height is
            // ignored; a 32-wide element becomes a 32x32 bitmap.
            var size = elem.RenderSize.Width;
            // Measure and Arrange lay the element out at that square size before it is rendered.
            elem.Measure(new Size(size, size));
            elem.Arrange(new Rect(new Size(size, size)));

            // Create render target bitmap and push bits
            var rtb = new RenderTargetBitmap((int)size, (int)size, 96, 96, PixelFormats.Default);
            rtb.Render(elem);

            // Convert to PNG bitmap
            var png = new BitmapImage();
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(rtb));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                // The PNG round trip turns the RenderTargetBitmap into a frozen BitmapImage;
                // ToBitmapImage rewinds the stream that Save left at its end.
                png = ToBitmapImage(stream);
            }

            return png;
        }

        /// <summary>
        /// With useTemp the possibly sanitized name is combined with the temp folder before the
        /// delete attempt, so the delete looks at the file that is then written.
        /// </summary>
        public static string SaveFrameworkElementAsPng(FrameworkElement element, string filenameIn, bool doMakeFileValid, bool useTemp)
        {
            // Sanitizing runs before the temp folder is prepended because MakeValidFileName also
            // replaces separators and colons, so a full path passed with doMakeFileValid set
            // becomes one flat file name.
            string result = filenameIn;
            if (doMakeFileValid)
            {
                result = MakeValidFileName(filenameIn);
            }
            if (useTemp)
            {
                result = System.IO.Path.Combine(System.IO.Path.GetTempPath(), result);
            }
            try
            {
                // A failed delete is ignored; the FileStream below opens with FileMode.Create,
                // which truncates an existing file anyway.
                if (System.IO.File.Exists(result))
                {
                    System.IO.File.Delete(result);
                }
            }
            catch (Exception)
            {
                // kann sein, dass sich die Datei noch nicht löschen lässt, wenn ich das BitmapImage aus der Datei erzeigt habe. 
                // auch da wäre ein neuer Name evtl. hilfreich.
            }
            // ActualWidth and ActualHeight are truncated, so the element must already be laid out;
            // a 100.7 x 50.2 element gives a 100 x 50 bitmap.
            var rtb = new RenderTargetBitmap((int)element.ActualWidth,
                                             (int)element.ActualHeight, 96, 96,
                                             PixelFormats.Pbgra32);
            rtb.Render(element);

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(rtb));
            using (var stream = new System.IO.FileStream(result, System.IO.FileMode.Create))
            {
                encoder.Save(stream);
            }
            // The returned path can differ from filenameIn after sanitizing or temp prefixing.
            return result;
        }

        /// <summary>
        /// Builds one regex character class from all invalid file-name and path characters, escaped
        /// so that a backslash is taken literally, and replaces each match with an underscore;
        /// "a:b?.png" becomes "a_b_.png".
        /// </summary>
        public static string MakeValidFileName(string name)
        {
            char[] invalidFileNameChars = System.IO.Path.GetInvalidFileNameChars();
            string invalidFileNameText = new string(invalidFileNameChars);
            char[] invalidPathChars = System.IO.Path.GetInvalidPathChars();
            string invalidPathText = new string(invalidPathChars);
            string escapedInvalidChars = System.Text.RegularExpressions.Regex.Escape(invalidFileNameText + invalidPathText);
            string regexSearch = string.Format("[{0}]", escapedInvalidChars);
            var r = new System.Text.RegularExpressions.Regex(regexSearch);
            return r.Replace(name, "_");
        }

        public static void CopyUIElementToClipboard(FrameworkElement element, double width, double height)
        {
            // The bitmap size is width and height rounded, e.g. 99.6 gives 100, and the element is
            // drawn through a VisualBrush filling that rectangle, so it is scaled to fit rather
            // than rendered at its own size.
            var bmpCopied = new RenderTargetBitmap(
                (int)Math.Round(width),
                (int)Math.Round(height),
                96, 96, PixelFormats.Default);

            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                VisualBrush vb = new VisualBrush(element);
                dc.DrawRectangle(vb, null,
                  new Rect(new Point(), new Size(width, height)));
            }

            bmpCopied.Render(dv);
            Clipboard.SetImage(bmpCopied);
        }

        /// <summary>
        /// Like BytesToBitmapImage, but returns null for null input or data that cannot be decoded,
        /// and the image is not frozen.
        /// </summary>
        public static BitmapImage GetImage(byte[] rawImageBytes)
        {
            BitmapImage bmp = null;
            if (rawImageBytes != null)
            {
                try
                {
                    using (MemoryStream ms = new MemoryStream(rawImageBytes))
                    {
                        ms.Seek(0, SeekOrigin.Begin);
                        bmp = new BitmapImage();
                        bmp.BeginInit();
                        bmp.CacheOption = BitmapCacheOption.OnLoad;
                        bmp.StreamSource = ms;
                        bmp.EndInit();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }
            return bmp;
        }

        /// <summary>
        /// Extension method without OnLoad caching; the MemoryStream stays open as the image's
        /// StreamSource because the image may still read from it later.
        /// </summary>
        public static BitmapSource ByteArrayToBitmapSource(this Byte[] BArray)
        {
            BitmapImage bmp = new BitmapImage();
            MemoryStream ms = new MemoryStream(BArray);
            bmp.BeginInit();
            bmp.StreamSource = ms;
            bmp.EndInit();
            return bmp;
        }
        public static BitmapSource ByteArrayToBitmapSource(Byte[] BArray, int imgWidth, int imgHeight)
        {
            try
            {
                int width = imgWidth;
                int height = imgHeight;
                double dpiX = 96;
                double dpiY = 96;
                PixelFormat pixelFormat = PixelFormats.Pbgra32;
                // Stride is bytes per row rounded up to whole bytes: width 10 at 32 bits per pixel
                // gives (320 + 7) / 8 = 40.
                int stride = (width * pixelFormat.BitsPerPixel + 7) / 8;

                // The bytes are first treated as raw premultiplied BGRA pixels of the given size.
                return BitmapSource.Create(width, height, dpiX, dpiY, pixelFormat, null, BArray, stride);

            }
            catch (Exception)
            {
                // If Create throws, for example because the array is shorter than stride times
                // height, the bytes are decoded as an encoded image file instead.
                return BitmapImageHelper.BytesToBitmapImage(BArray);
            }


        }
    }
}
