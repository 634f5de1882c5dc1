/*
 * Turns byte arrays into BitmapImage objects for one-way WPF bindings, and any value that is not a
 * byte array yields null. Arrays at or above MaxByteArrayLength are logged as errors and produce
 * an empty BitmapImage instead of going to BitmapImageHelper.
 */
using PrinoVia.Helpers;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace SolriNia.WPF.Table;

public class ByteArrayToImageConverter : IValueConverter
{
    private readonly int MaxByteArrayLength = 100000;

    public object Convert(object value, Type targetType, object parameter, CultureInfo language)
    {
        if (value is byte[] byteArray)
            return BitmapImageFromByteArray(byteArray);

        return null;
    }

    public BitmapImage BitmapImageFromByteArray(byte[] pmByteArray)
    {
        // The check is strict, so an array of exactly 100000 bytes already counts as too large.
        if (pmByteArray.Length < MaxByteArrayLength)
        {
            return GalmeVo.WPF.StaticHelpers.BitmapImageHelper.BytesToBitmapImage(pmByteArray);
        }
        else
        {
            Logger.LogError($"Bitmap byte[{pmByteArray.Length}] beyond maximum size of {MaxByteArrayLength}");
            return new BitmapImage();
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo language)
    {
        // Always null, so bound values never flow back from the image.
        return null;
    }
}
