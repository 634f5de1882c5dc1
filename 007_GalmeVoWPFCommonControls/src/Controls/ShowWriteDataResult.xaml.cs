using GalmeVo.WPF.CommonControls.Helpers;
using CalvoVia.Server;
using Syncfusion.UI.Xaml.Grid;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GalmeVo.WPF.CommonControls.Controls
{
    public partial class ShowWriteDataResult : UserControl
    {
        private int desiredWidth;

        public ShowWriteDataResult(ObservableCollection<WriteDataResult> writeDataResults)
        {
            this.InitializeComponent();

            var typeFace = new Typeface(CtlDataGrid.FontFamily, CtlDataGrid.FontStyle, CtlDataGrid.FontWeight, CtlDataGrid.FontStretch);
            // The collection must hold at least one item, and only the first item's Elements text
            // decides the column width.
            var formattedText = new FormattedText(
                writeDataResults[0].Elements,
                CultureInfo.CurrentCulture,
                this.FlowDirection,
                typeFace,
                CtlDataGrid.FontSize,
                Brushes.Black, new NumberSubstitution(),                1);

            // Example: text measuring 130.6 pixels is truncated to 130, giving a column 150 wide.
            desiredWidth = (int) formattedText.Width + 20;
            CtlDataGrid.AutoGeneratingColumn += datagrid_AutoGeneratingColumn;
            CtlDataGrid.AutoGeneratingColumn += GeneralHelper.ShowEnumsByFirstName;
            this.CtlDataGrid.ItemsSource = writeDataResults;
        }

        private void datagrid_AutoGeneratingColumn(object sender, AutoGeneratingColumnArgs e)
        {
            // Every other generated column keeps the width the grid gives it.
            if (e.Column.MappingName == "Elements")
            {
                e.Column.Width = desiredWidth;
            }
        }

    }
}
