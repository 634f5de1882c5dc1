/*
 * Chooses the template for rows in a Syncfusion tree grid of cubes. A row that has children gets
 * the database template. A cube row gets a template based on its StarCube type. Anything else
 * falls back to the base selector.
 */
using GalmeVo.WPF.CommonControls.Models;
using CalvoVia.MetaInfos;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.UI.Xaml.TreeGrid.Cells;

namespace GalmeVo.WPF.CommonControls.Helpers
{
    public class CubeTypeTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CurrencyTemplate { get; set; }
        public DataTemplate DataTemplate { get; set; }
        public DataTemplate TextTemplate { get; set; }
        public DataTemplate DatabaseTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is TreeGridDataContextHelper row && row != null)
            {
                if (row.Record is CubeTreeElementRow ctr)
                {
                    // The child check runs before the type check, so any node with children gets
                    // DatabaseTemplate whatever its cube type.
                    if (ctr.Children.Count > 0)
                        return DatabaseTemplate;

                    // As written, QueryCube uses CurrencyTemplate, DataCube uses DataTemplate and
                    // Currency uses TextTemplate; any other type falls through to the base
                    // selector. A template property left unset returns null.
                    switch (ctr.StarCube.Type)
                    {
                        case EStarCubeType.QueryCube:
                            return CurrencyTemplate;
                        case EStarCubeType.DataCube:
                            return DataTemplate;
                        case EStarCubeType.Currency:
                            return TextTemplate;
                    }
                }
            }
            // The base DataTemplateSelector returns null, so WPF uses its default item display.
            return base.SelectTemplate(item, container);
        }
    }
}
