/*
 * Trigger action that filters a ComboBoxAdv's own items by its current text. It matches item
 * string content without regard to case, and empty text shows all items.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Syncfusion.Windows.Tools.Controls;

namespace GalmeVo.WPF.Config.Controls
{
    public class FilterString : TargetedTriggerAction<ComboBoxAdv>
    {
        protected override void Invoke(object parameter)
        {
            // The filter sits on the collection's shared default view and stays until replaced.
            // Refresh re-applies it. For text "ab", "Cabin" stays visible, while items with
            // non-string content are hidden.
            CollectionView itemsViewTemplates = (CollectionView)CollectionViewSource.GetDefaultView(Target.Items);
            itemsViewTemplates.Filter = o =>
            {
                if (string.IsNullOrEmpty(Target.Text))
                    return true;
                else if ((o as ComboBoxItemAdv) is ComboBoxItemAdv item)
                    if ((item.Content as string) is string val)
                        if (val.ToUpper().Contains(Target.Text.ToUpper()) == true)
                            return true;
                return false;
            };
            itemsViewTemplates.Refresh();
        }
    }
}
