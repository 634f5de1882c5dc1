/*
 * Holds an image as raw bytes plus a caption, and a one-way binding converter that turns such a
 * model into either the caption or a decoded image, depending on the binding's target type. Any
 * other value or target type yields null.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SolriNia.WPF.Table;

public class ImageAndTextModel
{
    public byte[] ImageSource { get; set; }

    public string Text { get; set; }
}

public class ImageAndTextModelConverter : System.Windows.Data.IValueConverter
{
    /// <summary>
    /// Returns null for null or empty bytes. OnLoad reads the whole stream during EndInit, so the
    /// stream can be disposed right afterwards. Freeze makes the bitmap immutable and usable from
    /// other threads.
    /// </summary>
    static BitmapImage BitmapImageFromByteArray(byte[] pmByteArray)
    {
        if (pmByteArray == null || pmByteArray.Length == 0)
        {
            return null;
        }

        BitmapImage bitmapImage = new BitmapImage();

        using (var stream = new MemoryStream(pmByteArray))
        {
            stream.Position = 0;
            bitmapImage.BeginInit();
            // Embedded color profiles are skipped during decoding.
            bitmapImage.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.UriSource = null;
            bitmapImage.StreamSource = stream;
            bitmapImage.EndInit();
        }

        bitmapImage.Freeze();

        return bitmapImage;
    }

    /// <summary>
    /// The target type is compared exactly: only string and ImageSource produce a value, and a
    /// target such as object gets null.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (value is ImageAndTextModel imageAndText)
        {
            if (targetType == typeof(string))
            {
                return imageAndText.Text;
            }
            else if (targetType == typeof(ImageSource))
            {
                return BitmapImageFromByteArray(imageAndText.ImageSource);
            }
        }

        return null;
    }

    /// <summary>
    /// Nothing is written back to the source.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return null;
    }
}
