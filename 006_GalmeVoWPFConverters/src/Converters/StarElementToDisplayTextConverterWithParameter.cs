/*
 * Produces display text for a StarElement taken either directly from values[0] or from the
 * DataContext of a TreeViewItem in that slot. values[1] selects the text: an int or numeric string
 * picks a caption alias or a key, and CreateMemberEntry falls back to Caption when the choice is
 * zero or finds nothing. Anything else in values[0] gives an empty string.
 */
using CalvoVia.MetaInfos;
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace GalmeVo.WPF.Converters.Converters
{
    public class StarElementToDisplayTextConverterWithParameter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            StarElement element = null;
            // A TreeViewItem without a StarElement DataContext yields an empty string.
            TreeViewItem item = values[0] as TreeViewItem;
            if (item is not null)
            {
                element = item.DataContext as StarElement;
            }
            else if (values[0] is StarElement)
            {
                element = values[0] as StarElement;
            }

            if (element is not null)
            {
                // Encodes the choice: 0 uses Caption, positive n uses Captions[n-1], negative n uses
                // Keys[-n-1].
                int aliasOrKey = 0;
                try
                {
                    if (values[1] is not null)
                    {
                        if (values[1] is int intValue)
                        {
                            aliasOrKey = intValue;
                        }
                        else if (values[1] is string strValue)
                        {
                            aliasOrKey = int.Parse(strValue);
                        }
                    }
                }
                catch
                {
                    // Reached on unparsable or out-of-range strings like "abc", or when values
                    // lacks a second slot; 0 then selects Caption.
                    aliasOrKey = 0;
                }

                return CreateMemberEntry(element, aliasOrKey);
            }

            return "";
        }

        private string CreateMemberEntry(StarElement memIn, int aliasOrKeyIn)
        {
            // member-Entry
            string memberText = null;
            if (aliasOrKeyIn > 0)
            {
                // Example: 2 with three captions returns Captions[1]; 4 with three captions gives
                // null and falls back to Caption.
                memberText = memIn?.Captions?.Count >= aliasOrKeyIn ? memIn.Captions[aliasOrKeyIn - 1] : null;
            }
            else if (aliasOrKeyIn < 0)
            {
                // -1 maps to index 0 and -3 to index 2.
                int KeyIndex = -aliasOrKeyIn - 1;
                memberText = memIn?.Keys?.Count > KeyIndex ? memIn.Keys[KeyIndex] : null;
            }
            if (aliasOrKeyIn == 0 || string.IsNullOrEmpty(memberText))
            {
                memberText = memIn?.Caption;
            }
            return memberText;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
