/*
 * Behaviors trigger action that filters a ComboBoxAdv's items by the combo's own text. On each
 * invoke, it installs a predicate on the items source's default view and refreshes it.
 */
using System.Windows.Data;
using Microsoft.Xaml.Behaviors;
using Syncfusion.Windows.Tools.Controls;
using CalvoVia.Appearance;
using GalmeVo.WPF.SyncfusionControls;

namespace GalmeVo.WPF.CommonControls.Controls
{
    public class FilterTemplates : TargetedTriggerAction<ComboBoxAdv>
    {
        protected override void Invoke(object parameter)
        {
            var collectionView = (CollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(Target.ItemsSource);
            collectionView.Filter = o =>
            {
                if (string.IsNullOrEmpty(Target.Text))
                {
                    return true;
                }

                // Case-sensitive substring test on AppKey; empty text shows every item.
                if ((o as PresAppearance).AppKey.Contains(Target.Text))
                {
                    return true;
                }

                return false;
            };
            collectionView.Refresh();
        }
    }
}
