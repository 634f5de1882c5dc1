// Stand-in for DevExpress.Xpf.Editors.Helpers.ObjectToDoubleConverter: converts an editor value
// (a number, a numeric string, or null) to a double.
using System;
using System.Globalization;

namespace DevExpress.Xpf.Editors.Helpers
{
    public static class ObjectToDoubleConverter
    {
        /// <summary>
        /// Returns the value as a double; null or a value that cannot be converted gives 0.
        /// </summary>
        public static double TryConvertToDouble(object value)
        {
            if (value == null) return 0d;
            try
            {
                return Convert.ToDouble(value, CultureInfo.CurrentCulture);
            }
            catch (FormatException)
            {
                return 0d;
            }
            catch (InvalidCastException)
            {
                return 0d;
            }
            catch (OverflowException)
            {
                return 0d;
            }
        }
    }
}
