/*
 * Shows a localized placeholder in the display state of SfDataGrid filter-row text cells.
 * InitializeDisplayElement lets the Syncfusion base renderer set up the TextBlock first, then
 * centers it, greys it and fills in the placeholder only if the base left it empty; the edit
 * TextBox keeps the base behavior.
 */
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Grid.RowFilter;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Syncfusion.Data.Extensions;
using Syncfusion.UI.Xaml.Grid.Helpers;
using GalmeVo.WPF.Localization;

namespace GalmeVo.WPF.CommonControls.Helpers
{
    /// <summary>
    /// Placeholder text for SfDataGrid Filter
    /// </summary>
    public class FilterTextBoxRenderer : GridFilterRowTextBoxRenderer
    {
        /// <summary>
        /// Rebuilt on each read, so it follows the current localization; a SearchText value of
        /// "Search" would give "Search...".
        /// </summary>
        private string PlaceHolderText => ResourceExtensions.GetLocalized("SearchText") + "...";

        /// <summary>
        /// Display underlying filters
        /// </summary>
        /// <param name="pmDataColumn"></param>
        /// <param name="pmUIElement"></param>
        /// <param name="pmDataContext"></param>
        public override void
            InitializeDisplayElement(DataColumnBase pmDataColumn, TextBlock pmUIElement, object pmDataContext)
        {
            base.InitializeDisplayElement(pmDataColumn, pmUIElement, pmDataContext);
            pmUIElement.VerticalAlignment = VerticalAlignment.Center;
            pmUIElement.Foreground = new SolidColorBrush(Colors.LightSlateGray);

            // The check runs after the base call, so a cell that already shows a filter value
            // keeps it. Only an empty cell gets the placeholder, in the same grey.
            if (string.IsNullOrEmpty(pmUIElement.Text))
                pmUIElement.Text = PlaceHolderText;
        }

        /// <summary>
        /// Filter underlying filter
        /// </summary>
        /// <param name="pmDataColumn"></param>
        /// <param name="pmUIElement"></param>
        /// <param name="pmDataContext"></param>
        public override void OnInitializeEditElement(DataColumnBase pmDataColumn, TextBox pmUIElement,
            object pmDataContext)
        {
            base.OnInitializeEditElement(pmDataColumn, pmUIElement, pmDataContext);
        }
    }
}
