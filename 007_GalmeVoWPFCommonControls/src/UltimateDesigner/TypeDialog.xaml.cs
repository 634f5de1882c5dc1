using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Helpers;
using CalvoVia.AllPower;
using PrinoVia.Helpers;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner
{
    /// <summary>
    /// Interaktionslogik für TypeDialog.xaml: chooses the chart type of a type column or row.
    /// </summary>
    public partial class TypeDialog : UserControl
    {
        private StarUltimateColRow rtStarUltimateColRow;

        /// <summary>
        /// The setter stores a protobuf clone, so the dialog edits a copy and the caller's object
        /// stays unchanged until GetData.
        /// </summary>
        public StarUltimateColRow RtStarUltimateColRow
        {
            get
            {
                return rtStarUltimateColRow;
            }

            set
            {
                rtStarUltimateColRow = ProtobufHelper.Clone(value);
            }
        }

        public TypeDialog(StarUltimateColRow pmStarUltimateColRow)
        {
            RtStarUltimateColRow = pmStarUltimateColRow;
            InitializeComponent();
            foreach (var chartType in new ChartTypes())
            {
                GeneralHelper.AddOneElement<EChartType>(cmbChartType, chartType.GalleryType);
            }
            GeneralHelper.SelectItemInComboBox<EChartType>(cmbChartType, rtStarUltimateColRow.RowChartType);
        }

        /// <summary>
        /// Copies the chosen chart type into the given object.
        /// </summary>
        public void GetData(StarUltimateColRow starUltimateColRow)
        {
            starUltimateColRow.RowChartType = rtStarUltimateColRow.RowChartType;
        }

        private void CmbChartType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (((ComboBox)sender).SelectedItem is ComboBoxItem { DataContext: EChartType chartType })
            {
                rtStarUltimateColRow.RowChartType = chartType;
            }
        }
    }
}
