/*
 * Edits the line, marker, pie/doughnut/pyramid and sunburst settings of a graph definition through
 * spinners, combo boxes and check boxes. SetData stores a clone. Init loads the clone's values
 * into the controls, fills the marker and explosion combos, and then disables the controls that do
 * not apply to the chart type. UpdateData reads the controls back into the clone through
 * UpdateGraphDef and passes it to the callback. AllPowerResult must be set before Init, because
 * the enable rules for linear and horizontal charts can query it.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using SolriNia.WPF.Helpers;
using BelveRio.CommonControls;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace SolriNia.WPF.GraphicOptions
{
    /// <summary>
    /// Interaction logic for GraphOptionsTypes.xaml
    /// </summary>
    public partial class GraphOptionsTypes : UserControl, IDisposable, ISettingsView<PresGraphDef>, IInitializableSettingsView
    {
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Working clone of the definition; GraphDef exposes the same object, and GrayOptionsOut
        /// reads it through that property.
        /// </summary>
        private PresGraphDef rtGraphDef;
        public PresGraphDef GraphDef { get { return rtGraphDef; } set { rtGraphDef = value; } }
        private AllPowerResult rtAllPowerResult;
        private bool rtDisposed;
        public AllPowerResult AllPowerResult { get { return rtAllPowerResult; } set { rtAllPowerResult = value; } }

        public GraphOptionsTypes()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Update Graph Page Definition Info
        /// </summary>
        public void UpdateGraphDef()
        {
            // Any fractional spinner value is rounded by Convert.ToInt32 rather than truncated.
            rtGraphDef.LineWidth = Convert.ToInt32(nupdLineThickness.Value);
            // if Thickness is positive - On, else Off!
            int wmPointWidth = Convert.ToInt32(nupdMarkerThickness.Value);
            // One spinner drives two fields. For example, 3 gives ShowMarker true and PointWidth
            // 3, while 0 gives ShowMarker false and PointWidth 0.
            rtGraphDef.ShowMarker = wmPointWidth > 0;
            rtGraphDef.PointWidth = wmPointWidth;
            rtGraphDef.LineDottedWidth = Convert.ToInt32(nupdLineDottedWidth.Value);
            rtGraphDef.LineDottedSpace = Convert.ToInt32(nupdLineDottedSpace.Value);
            // An indeterminate check box (IsChecked null) leaves the stored flag unchanged.
            if (cbHideLeadingNullValuesInLineGraph.IsChecked.HasValue) rtGraphDef.HideLeadingNullValuesInLineGraph = cbHideLeadingNullValuesInLineGraph.IsChecked.Value;
            if (cbHideTrackingNullValuesInLineGraph.IsChecked.HasValue) rtGraphDef.HideNullValuesInLineGraph = cbHideTrackingNullValuesInLineGraph.IsChecked.Value;
            if (cbHideTrackingNullValuesInLineGraphPerCum.IsChecked.HasValue) rtGraphDef.HideNullValuesInLineGraphPerCum = cbHideTrackingNullValuesInLineGraphPerCum.IsChecked.Value;
            // The stored value is a position in the marker combo, whose list leaves out
            // ChartSymbol.Custom; it is not a ChartSymbol value itself.
            rtGraphDef.SfMarkerSymbolIndex = cmbMarkerSymbol.SelectedIndex;

            // The selected index is cast straight to ExplodingMode, so the combo's item order must
            // line up with the enum's underlying values.
            rtGraphDef.PieExplodeType = (PresGraphDef.ExplodingMode)cmbExplosionValue.SelectedIndex;
            rtGraphDef.SfDoughnutCoeffizient = Convert.ToInt32(nupdDognutCoefizient.Value);
            rtGraphDef.SfGapRatio = Convert.ToInt32(nupdLinePieGapRatio.Value);
            if (cbHideConnectorLine.IsChecked.HasValue)
            {
                // One check box sets both HideConnectorLine and PieLabelsInside to the same value.
                rtGraphDef.HideConnectorLine = cbHideConnectorLine.IsChecked.Value;
                rtGraphDef.PieLabelsInside = cbHideConnectorLine.IsChecked.Value;
            }

            rtGraphDef.SunburstMaxBurnLevel = Convert.ToInt32(nupdSunburstMaxBurnlevel.Value);
            rtGraphDef.SunburstShowColumnDim = cbSunburstShowColumnDim.IsChecked.Value;
        }

        public void Init()
        {
            nupdLineThickness.Value = rtGraphDef.LineWidth;
            // The marker width shows as 0 whenever markers are off. With ShowMarker false and
            // PointWidth 5, the spinner shows 0, and a later UpdateGraphDef saves PointWidth 0.
            nupdMarkerThickness.Value = rtGraphDef.ShowMarker ? rtGraphDef.PointWidth : 0;
            nupdLineDottedWidth.Value = rtGraphDef.LineDottedWidth;
            nupdLineDottedSpace.Value = rtGraphDef.LineDottedSpace;
            int wmMarkerSymbolIndex = rtGraphDef.SfMarkerSymbolIndex;
            // The marker combo is rebuilt on each Init, and then the saved index is reselected.
            InitMarkerSymbols(wmMarkerSymbolIndex);
            cbHideLeadingNullValuesInLineGraph.IsChecked = rtGraphDef.HideLeadingNullValuesInLineGraph;
            cbHideTrackingNullValuesInLineGraph.IsChecked = rtGraphDef.HideNullValuesInLineGraph;
            cbHideTrackingNullValuesInLineGraphPerCum.IsChecked = rtGraphDef.HideNullValuesInLineGraphPerCum;

            InitExplosionType(rtGraphDef.PieExplodeType);
            nupdLinePieGapRatio.Value = rtGraphDef.SfGapRatio;
            nupdDognutCoefizient.Value = rtGraphDef.SfDoughnutCoeffizient;
            // The box is checked if either flag is set. With HideConnectorLine false and
            // PieLabelsInside true it shows checked, and saving then makes both true.
            cbHideConnectorLine.IsChecked = rtGraphDef.HideConnectorLine || rtGraphDef.PieLabelsInside;

            nupdSunburstMaxBurnlevel.Value = rtGraphDef.SunburstMaxBurnLevel;
            cbSunburstShowColumnDim.IsChecked = rtGraphDef.SunburstShowColumnDim;

            // Disabling runs last, after all values are loaded, and it only ever switches controls
            // off, never back on.
            GrayOptionsOut();
        }

        private void InitExplosionType(PresGraphDef.ExplodingMode pmSelItem)
        {
            // Clearing first stops a repeated Init from adding the enum entries a second time.
            cmbExplosionValue.Items.Clear();
            GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.FillComboWithEnum<PresGraphDef.ExplodingMode>(cmbExplosionValue, "ExplodingMode");
            GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.SelectItemInComboBox<PresGraphDef.ExplodingMode>(cmbExplosionValue, pmSelItem);
        }

        /// <summary>
        /// Fill Combo for Marker Symbols, try to select last one used (Param from PresentationDef).
        /// </summary>
        private void InitMarkerSymbols(int pmSelIndex)
        {
            // Clearing first avoids duplicate symbols on a repeated Init. Every ChartSymbol except
            // Custom is then added in the order Enum.GetValues returns, which is by underlying
            // value.
            cmbMarkerSymbol.Items.Clear();
            foreach (ChartSymbol wmItem in Enum.GetValues(typeof(ChartSymbol)))
            {
                if (wmItem != ChartSymbol.Custom)
                    cmbMarkerSymbol.AddOneElement<ChartSymbol>(wmItem, "ChartSymbol");
            }
            // Selection is by position, so a saved index picks the same symbol only while the set
            // of symbols and the skipped Custom entry stay unchanged.
            cmbMarkerSymbol.SelectedIndex = pmSelIndex;
        }

        #region ISettingsView<PresGraphDef> Members

        void ISettingsView<PresGraphDef>.UpdateData(Action<PresGraphDef> afterUpdateAction)
        {
            UpdateGraphDef();
            if (afterUpdateAction != null) afterUpdateAction(rtGraphDef);
        }

        public void UpdateDataTileControl()
        {
        }

        void ISettingsView<PresGraphDef>.SetData(PresGraphDef data)
        {
            rtGraphDef = ProtobufHelper.Clone(data);
            // Ensures later code sees an empty ChartTypeDeviant list instead of null.
            if (rtGraphDef.ChartTypeDeviant == null) rtGraphDef.ChartTypeDeviant = new List<DeviantChartType>();
        }

        #endregion

        /// <summary>
        /// Gray out function for options
        /// </summary>
        private void GrayOptionsOut()
        {
            // Each chart type turns off the controls that have no effect on it; types not listed
            // here disable nothing.
            switch (GraphDef.ChartType)
            {
                case EChartType.Linear:
                case EChartType.Horizontal:
                    // Line controls are kept when the definition uses a secondary Y axis, or when
                    // AllPowerResult reports a combination chart with a line type or line-type
                    // deviation rows. Only when all three checks are false are the line controls
                    // disabled; the pie group is disabled either way.
                    if (!GraphDef.SecondaryYaxis && !rtAllPowerResult.IsCombinationUltimateChartWithLineType() && !rtAllPowerResult.HasLineTypeInDeviationRows(GraphDef)) DisableLines();
                    DisablePieDoughnutPyramid();
                    break;
                case EChartType.Ultimate:
                case EChartType.UltimateTrackingRecordable:
                    DisableLines();
                    DisablePieDoughnutPyramid();
                    break;
                case EChartType.Columns:
                case EChartType.Bar:
                case EChartType.Area:
                    DisablePieDoughnutPyramid();
                    break;
                case EChartType.Steps:
                case EChartType.ColumnLine:
                    // Only the line thickness spinner is turned off here; the marker, dash and
                    // null-value controls stay usable.
                    nupdLineThickness.IsEnabled = false;
                    DisablePieDoughnutPyramid();
                    break;
                case EChartType.Pie:
                    DisableLines();
                    // Pie keeps the explosion, doughnut coefficient and connector controls, and
                    // loses only the gap ratio.
                    nupdLinePieGapRatio.IsEnabled = false;
                    break;
                case EChartType.Pyramid:
                    DisableLines();
                    nupdLinePieGapRatio.IsEnabled = false;
                    cmbExplosionValue.IsEnabled = false;
                    break;
                case EChartType.Doughnut:
                case EChartType.DoughnutOutline:
                    DisableLines();
                    cmbExplosionValue.IsEnabled = false;
                    // Doughnut keeps the gap ratio spinner and the connector line check box.
                    nupdDognutCoefizient.IsEnabled = false;
                    break;
                case EChartType.Bubble:
                case EChartType.Radar:
                    nupdLineThickness.IsEnabled = false;
                    DisablePieDoughnutPyramid();
                    break;
                case EChartType.Barcode:
                case EChartType.Sunburst:
                    DisablePieDoughnutPyramid();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Turns off every line and marker control, including the three null-value check boxes.
        /// </summary>
        private void DisableLines()
        {
            nupdLineThickness.IsEnabled = false;
            nupdMarkerThickness.IsEnabled = false;
            nupdLineDottedWidth.IsEnabled = false;
            nupdLineDottedSpace.IsEnabled = false;
            cmbMarkerSymbol.IsEnabled = false;
            cbHideLeadingNullValuesInLineGraph.IsEnabled = false;
            cbHideTrackingNullValuesInLineGraph.IsEnabled = false;
            cbHideTrackingNullValuesInLineGraphPerCum.IsEnabled = false;
        }
        private void DisablePieDoughnutPyramid()
        {
            cmbExplosionValue.IsEnabled = false;
            nupdLinePieGapRatio.IsEnabled = false;
            nupdDognutCoefizient.IsEnabled = false;
            cbHideConnectorLine.IsEnabled = false;
        }
        public bool CheckUpdateData()
        {
            return true;
        }

        /// <summary>  
        /// Public implementation of Dispose pattern callable by consumers.  
        /// </summary>  
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>  
        /// Implementation of Dispose pattern.  
        /// pmDisposing: TRUE  
        /// </summary>  
        private void Dispose(bool pmDisposing)
        {
            // After the first call, the flag makes Dispose a no-op.
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                // Free any other managed objects here.  
                // Dispose declared variables here  
                rtHandle.Dispose();
                nupdLineThickness?.Dispose();
                nupdMarkerThickness?.Dispose();
                nupdDognutCoefizient?.Dispose();
                nupdDognutCoefizient?.Dispose();
            }

            rtDisposed = true;
        }
    }
}
