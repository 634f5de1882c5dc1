/*
 * Trigger action that filters a ComboBoxAdv's ItemsSource, read as PresAppearance objects. It
 * keeps those whose AppKey contains the typed text, and empty text keeps all.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CalvoVia.Appearance;
using Syncfusion.Windows.Tools.Controls;

namespace GalmeVo.WPF.Config.Controls
{
    public class FilterTemplates : TargetedTriggerAction<ComboBoxAdv>
    {
        protected override void Invoke(object parameter)
        {
            CollectionView itemsViewTemplates = (CollectionView)CollectionViewSource.GetDefaultView(Target.ItemsSource);
            itemsViewTemplates.Filter = o =>
            {
                if (string.IsNullOrEmpty(Target.Text))
                    return true;
                else if ((o as PresAppearance).AppKey.Contains(Target.Text) == true)
                    return true;
                return false;
            };
            itemsViewTemplates.Refresh();
        }
    }
}
