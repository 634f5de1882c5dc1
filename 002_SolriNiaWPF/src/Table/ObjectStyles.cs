/*
 * Decodes raw bytes into a BitmapImage. Null input, or any decoding failure, yields null.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace SolriNia.WPF.Table
{
    internal class ObjectStyles
    {
        public static BitmapImage GetImage(byte[] rawImageBytes)
        {
            BitmapImage image = null;
            if (rawImageBytes != null)
            {
                try
                {
                    using (MemoryStream stream = new MemoryStream(rawImageBytes))
                    {
                        stream.Seek(0, SeekOrigin.Begin);
                        image = new BitmapImage();
                        image.BeginInit();
                        // OnLoad makes the decoder read everything before the using block disposes
                        // the stream. Unlike the converter, this image is not frozen.
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.StreamSource = stream;
                        image.EndInit();
                    }
                }
                catch (Exception ex)
                {
                    // The failure is printed and swallowed. A partially built image is discarded,
                    // so the caller only ever sees null or a fully loaded image.
                    Console.WriteLine(ex.ToString());
                    image = null;
                }
            }

            return image;
        }
    }
}
