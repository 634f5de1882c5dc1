/*
 * Drives the analysis panel of a graphic sidebar. It shows the stored analysis options of an
 * AllPowerResult in combo boxes, switches and an up-down control, and turns user changes back into
 * those options. Init must come after GraphDef and LabelFontSize are set, because FillGraphOptions
 * reads both; it localizes and fills every control and then attaches the change handlers. A user
 * change reaches SidebarControlClicked, which detaches all handlers, updates the period or data
 * options, hands them to the parent GraphicViewControl's async methods and attaches the handlers
 * again. The reset button clears the options it covers in place, and the attribute button opens a
 * dialog that replaces the stored attributes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Helpers;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using CalvoVia.MetaInfos;
using Unity;

namespace SolriNia.WPF.GraphicSidebar
{
    public partial class GraphSidebarAnalysenControl : IDisposable
    {
        #region var, ctor
        /// <summary>
        /// Source of all option state. Every handler reads and writes
        /// rtAllPowerResult.TempDataSource.AnalysisOptions and the StarDataset rows and columns, so
        /// Init or the setter must have run before any event fires.
        /// </summary>
        private AllPowerResult rtAllPowerResult;
        private readonly IDialogService rtDialogService;
        private double rtLabelFontSize;
        /// <summary>
        /// Resolved once in the constructor. Only its StarGenSettings is read here, to decide
        /// whether controls get white backgrounds.
        /// </summary>
        private readonly IWcfConnector _wcfConnector;
        /// <summary>
        /// Parent view that receives every option change through its async methods. Its
        /// SuppressEvents flag makes SidebarControlClicked return at once.
        /// </summary>
        private GraphicViewControl rtParentViewControl;
        private GraphSidebarVisualisation rtVisualisationContent;
        /// <summary>
        /// Accordion whose SelectedIndex is set back to 2 after every handled change and after a
        /// reset.
        /// </summary>
        private Syncfusion.Windows.Controls.Layout.SfAccordion rtCtlAccordion;
        /// <summary>
        /// Set at the end of Init and only passed to AttributeControl.Init when the attribute
        /// dialog opens.
        /// </summary>
        private IStarHelper rtStarHelper;
        /// <summary>
        /// Passed to AnalysisPeriodOptionsChangedAsync and set back to false after each such call.
        /// The period combo box case sets it to true and the moving period count case sets it to
        /// false, so the parent receives a different flag for the two kinds of period change.
        /// </summary>
        private bool isTogglePeriodOptionChanged = false;
        /// <summary>
        /// Working options object shared by the handlers. The reset paths and the period, reference
        /// and count cases point it at the stored TempDataSource options. ToolClickDataOptionsAsync
        /// replaces it with the result of ProtobufHelper.Clone, so after a data option change it
        /// holds that object, and that object is what SidebarControlClicked passes on to the
        /// parent.
        /// </summary>
        private StarAnalysisOptions rtAnalysisOptions;
        /// <summary>
        /// Guards Dispose(bool), so a second call returns without touching the controls again.
        /// </summary>
        private bool rtDisposed;
        /// <summary>
        /// Released in Dispose(true) together with the switches.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Read in FillGraphOptions for the pie check, so it must be assigned before Init. It is
        /// separate from rtAllPowerResult.GraphDef, which Localize uses for the spider check.
        /// </summary>
        public PresGraphDef GraphDef { get; set; }
        /// <summary>
        /// Write-only. It replaces the result the handlers work on without refilling any control;
        /// only Init or Localize refills them.
        /// </summary>
        public AllPowerResult AllPowerResult
        {
            set { rtAllPowerResult = value; }
        }

        /// <summary>
        /// Write-only. The value reaches labels, combo boxes and switches only when
        /// FillGraphOptions runs, so set it before Init.
        /// </summary>
        public double LabelFontSize
        {
            set { rtLabelFontSize = value; }
        }

        public GraphSidebarAnalysenControl()
        {
            // InitializeComponent must come first, because the XAML-defined controls used below
            // are null until it has run.
            InitializeComponent();
            // Both services come from the shared Unity container, so it must be configured before
            // this control is created. Resolving an interface with no registration makes Unity
            // throw.
            rtDialogService = StaticInstances.Container.Resolve<IDialogService>();
            _wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>();
            // When the white-foreground setting is on, the attribute button and the six combo
            // boxes get a white background; otherwise they keep their XAML styling. All seven
            // share one brush instance.
            if (_wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
            {
                var solidColorBrush = new SolidColorBrush(Colors.White);

                btnConfigAttributes.Background = solidColorBrush;
                cmbAnalysis.Background = solidColorBrush;
                cmbDeviation.Background = solidColorBrush;
                cmbReferenceCol.Background = solidColorBrush;
                cmbReferenceRow.Background = solidColorBrush;
                cmbSortCols.Background = solidColorBrush;
                cmbSortRows.Background = solidColorBrush;
            }
        }
        #endregion

        #region public Method
        /// <summary>
        /// Connects the control to its result, parent view, visualisation panel and accordion, then
        /// fills every control. supressEvents only controls the parent's SuppressEvents flag while
        /// FillGraphOptions runs. rtStarHelper is stored last, after the fill, and only the
        /// attribute dialog needs it.
        /// </summary>
        public void Init(AllPowerResult pmAllPowerResult, GraphicViewControl pmParentGraphicViewControl, GraphSidebarVisualisation pmVisualisationContent, Syncfusion.Windows.Controls.Layout.SfAccordion pmAccordion, IStarHelper pmStarHelper, bool supressEvents = false)
        {
            rtAllPowerResult = pmAllPowerResult;
            rtParentViewControl = pmParentGraphicViewControl;
            rtVisualisationContent = pmVisualisationContent;
            rtCtlAccordion = pmAccordion;

            rtParentViewControl.SuppressEvents = supressEvents;

            FillGraphOptions();
            // Cleared whatever was passed, so a parent that had suppression on before Init finds
            // it off afterwards.
            rtParentViewControl.SuppressEvents = false;

            rtStarHelper = pmStarHelper;
        }

        /// <summary>
        /// Sets all localized texts and refills the period, deviation and both sort combo boxes
        /// from the stored options. Handlers are detached first because refilling a combo box
        /// changes its selection, which would otherwise reach SidebarControlClicked and push
        /// options to the parent. They are attached again at the end, so a call to Localize also
        /// leaves the events live.
        /// </summary>
        public void Localize()
        {
            SetSidebarEvents(false);

            //Period
            lblAnalysis.Text = "PeriodOptions".GetLocalized();
            GeneralHelper.FillAnalysisItemsLocalized(rtAllPowerResult.TempDataSource.AnalysisOptions.PeriodOption, cmbAnalysis);

            //MovingPeriods
            lblMovingPeriodCount.Text = "MovingPeriodCount".GetLocalized();
            NupdMovingPeriodCount.Value = rtAllPowerResult.TempDataSource.AnalysisOptions.MovingPeriodOptionCount;

            //Deviation
            lblDeviation.Text = "Deviation".GetLocalized();
            GeneralHelper.FillDeviationItemsLocalized(rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions, cmbDeviation);

            //Rows
            lblRows.Text = "Rows".GetLocalized();

            ctlSwitchStandardizeRows.Text = "Standardize".GetLocalized();
            ctlSwitchABC.Text = "ABCAnalysis".GetLocalized();

            //ReferenceCol
            lblReferenceCol.Text = "ReferenceCol".GetLocalized();

            //Sort
            lblSortRows.Text = "Sort".GetLocalized();

            // For the point spider and polar spider chart types, the row sort list is built from
            // EAnalysisSorting.Off and the combo box is disabled, so row sorting cannot be chosen.
            // Other chart types fill the list from the stored DataOptions and enable it again. The
            // row list passes false as the last argument and the column list passes true.
            if (rtAllPowerResult.GraphDef.ChartType.IsAnyOf(EChartType.ScatterChartPointSpider, EChartType.PolarChartSpider))
            {
                GeneralHelper.FillSortItemsLocalized(EAnalysisSorting.Off, cmbSortRows);
                cmbSortRows.IsEnabled = false;
            }
            else
            {
                GeneralHelper.FillSortItemsLocalized(rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions, cmbSortRows, false);
                cmbSortRows.IsEnabled = true;
            }

            //Cols
            lblCols.Text = "Cols".GetLocalized();

            //Cumulate
            ctlSwitchCumulateColumns.Text = "Cumulate".GetLocalized();

            //Rolling
            ctlSwitchRolling.Text = "Rolling".GetLocalized();

            //Standardize
            ctlSwitchStandardizeCols.Text = "Standardize".GetLocalized();

            //Indicate
            ctlSwitchIndicateCols.Text = "Indicate".GetLocalized();

            //Reference Items
            tbReferenceRow.Text = "ReferenceRow".GetLocalized();

            //Sort Items
            tbSortCols.Text = "Sort".GetLocalized();
            GeneralHelper.FillSortItemsLocalized(rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions, cmbSortCols, true);

            //Reset Options
            lblResetOptions.Text = "DeactivateAll".GetLocalized();

            //Attribute
            lblAttributes.Text = "Attributes".GetLocalized();

            SetSidebarEvents(true);
        }
        #endregion

        #region Display Methods
        /// <summary>
        /// Localizes and fills every control from the stored options and applies rtLabelFontSize.
        /// Localize attaches the handlers at its end, so they are detached again here for the whole
        /// fill and attached once all selections and switch states are set. Without that step,
        /// setting IsChecked or SelectedIndex below would fire SidebarControlClicked.
        /// </summary>
        private void FillGraphOptions()
        {
            Localize();
            SetSidebarEvents(false);

            // Labels
            lblAnalysis.FontSize = rtLabelFontSize;
            cmbAnalysis.FontSize = rtLabelFontSize;
            lblAttributesCount.FontSize = rtLabelFontSize;
            lblDeviation.FontSize = rtLabelFontSize;
            cmbDeviation.FontSize = rtLabelFontSize;
            lblRows.FontSize = rtLabelFontSize;
            // Each switch state is read straight from DataOptions, and each switch gets a fixed
            // LabelWidth of 200.
            ctlSwitchStandardizeRows.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Standardize);
            ctlSwitchStandardizeRows.FontSize = rtLabelFontSize;
            ctlSwitchStandardizeRows.LabelWidth = 200;
            ctlSwitchABC.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AbcAnalysis);
            ctlSwitchABC.FontSize = rtLabelFontSize;
            ctlSwitchABC.LabelWidth = 200;
            lblReferenceCol.FontSize = rtLabelFontSize;

            // ReferenceCol-Combobox        
            var lcMarkedColIdString = "";
            if (!string.IsNullOrEmpty(rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedColId))
            {
                var lcMarkedColIdList = rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedColId.Split('.');
                if (lcMarkedColIdList.Length == 2)
                {
                    lcMarkedColIdString = lcMarkedColIdList[1];
                }
            }
            var markedColIdElemNum = string.IsNullOrEmpty(lcMarkedColIdString) ? -1 : Convert.ToInt32(lcMarkedColIdString);

            // Every column is added, including those with an empty caption, so combo box index i
            // equals StarDataset.Cols index i, and cmbReferenceCol_SelectionChanged relies on
            // that. If several columns share the marked ElementNumID the last one wins; if none
            // matches, item 0 stays selected.
            if (cmbReferenceCol.Items != null)
            {
                // Clear items
                cmbReferenceCol.Items.Clear();
                var lcSelectedIndex = 0;
                var lcIndex = 0;
                if (rtAllPowerResult.StarDataset.Cols != null)
                {
                    foreach (ColRowDefinition col in rtAllPowerResult.StarDataset.Cols)
                    {
                        cmbReferenceCol.Items.Add(col.Caption);
                        if (col.ElementNumID == markedColIdElemNum)
                        {
                            lcSelectedIndex = lcIndex;
                        }
                        lcIndex++;
                    }
                }
                // Set selection
                cmbReferenceCol.SelectedIndex = lcSelectedIndex;
            }

            cmbReferenceCol.FontSize = rtLabelFontSize;
            tbReferenceRow.FontSize = rtLabelFontSize;


            // ReferenceRow-Combobox
            var lcMarkedRowId = "";

            if (!string.IsNullOrEmpty(rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedRowId))
            {
                string[] lcMarkedRowIdList = rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedRowId.Split('.');
                if (lcMarkedRowIdList.Length == 2)
                {
                    lcMarkedRowId = lcMarkedRowIdList[1];
                }
            }
            int markedRowIdElemNum = string.IsNullOrEmpty(lcMarkedRowId) ? -1 : Convert.ToInt32(lcMarkedRowId);

            // Clear items
            cmbReferenceRow.Items.Clear();
            int lcSelectedRowIndex = 0;
            int lcRowIndex = 0;
            if (rtAllPowerResult.StarDataset.Rows != null)
            {
                foreach (ColRowDefinition row in rtAllPowerResult.StarDataset.Rows)
                {
                    // Rows with an empty caption are skipped, so combo box indices can differ from
                    // StarDataset.Rows indices once such rows exist. The selection handler indexes
                    // the captioned rows only by the combo box index.
                    if (!string.IsNullOrEmpty(row.Caption))
                    {
                        cmbReferenceRow.Items.Add(row.Caption);
                        if (row.ElementNumID == markedRowIdElemNum)
                        {
                            lcSelectedRowIndex = lcRowIndex;
                        }
                        lcRowIndex++;
                    }
                }
                // A localized RowSum entry is appended after the captioned rows, but only when
                // Rows is not null.
                cmbReferenceRow.Items.Add("RowSum".GetLocalized());
            }

            // An element number of 0 selects the RowSum entry. Example: MarkedRowId "0.0" gives 0,
            // and with three captioned rows plus RowSum the index becomes 4 - 1 = 3. If Rows is
            // null there are no items and the index becomes -1, which means no selection.
            if (markedRowIdElemNum == 0)
            {
                lcSelectedRowIndex = cmbReferenceRow.Items.Count - 1;
            }

            // Set selection
            cmbReferenceRow.SelectedIndex = lcSelectedRowIndex;
            cmbReferenceRow.FontSize = rtLabelFontSize;

            //Sort
            lblSortRows.FontSize = rtLabelFontSize;
            cmbSortRows.FontSize = rtLabelFontSize;

            //Cols
            lblCols.FontSize = rtLabelFontSize;
            tbSortCols.FontSize = rtLabelFontSize;
            cmbSortCols.FontSize = rtLabelFontSize;
            ctlSwitchStandardizeCols.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.StandardizeCols);
            ctlSwitchStandardizeCols.FontSize = rtLabelFontSize;
            ctlSwitchStandardizeCols.LabelWidth = 200;

            ctlSwitchIndicateCols.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.IndicateCols);
            ctlSwitchIndicateCols.FontSize = rtLabelFontSize;
            ctlSwitchIndicateCols.LabelWidth = 200;

            // The cumulate switch shows as on when either Cumulate or AbcAnalysis is present, so
            // with ABC on it appears checked even if Cumulate itself is absent. CheckDataOptions
            // uses the same rule.
            ctlSwitchCumulateColumns.IsChecked =
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions
                    .Contains(StarAnalysisOptions.EPLanravanDataOption.Cumulate) ||
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions
                    .Contains(StarAnalysisOptions.EPLanravanDataOption.AbcAnalysis);
            ctlSwitchCumulateColumns.FontSize = rtLabelFontSize;
            ctlSwitchCumulateColumns.LabelWidth = 200;

            ctlSwitchRolling.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Rolling);
            ctlSwitchRolling.FontSize = rtLabelFontSize;
            ctlSwitchRolling.LabelWidth = 200;

            //ResetOptions
            lblResetOptions.FontSize = rtLabelFontSize;
            // The reset button gets the accent color when any option it covers is active, and
            // black otherwise.
            bool lcSlidersChanged = CheckStateResetSlider();
            SetResetOptionsButtonForeground(lcSlidersChanged);

            SetSidebarEvents(true);
            // Removing before adding keeps repeated runs of FillGraphOptions, one per Init, from
            // stacking subscriptions. Removing a handler that is not attached does nothing.
            btnResetOptions.Click -= SidebarResetAllControlClicked;
            btnResetOptions.Click += SidebarResetAllControlClicked;

            // Disable Deviation when Chart is 'PIE'
            cmbDeviation.IsEnabled = !rtParentViewControl.IsPieType(GraphDef.ChartType);
            // Attributes
            lblAttributes.FontSize = rtLabelFontSize;


            //MovingPeriodControl
            lblMovingPeriodCount.FontSize = rtLabelFontSize;
            NupdMovingPeriodCount.FontSize = rtLabelFontSize;
            // The count accepts whole numbers from 0 to 500. The count and its label are shown
            // only for the rolling and moving period options.
            NupdMovingPeriodCount.Minimum = 0;
            NupdMovingPeriodCount.Maximum = 500;
            NupdMovingPeriodCount.NumericInputMode = LanravanUpDown.NumericInput.Numbers;
            NupdMovingPeriodCount.ParsingNumberStyle = NumberStyles.Integer;

            VisibilityMovingPeriodCount();

            // Sets the attribute button color and the count label from the stored attribute list.
            SetAttributeButtonForeground();
        }

        /// <summary>
        /// Stores the up-down value as an int. Null becomes 0, and other values go through
        /// Math.Round, which by default rounds halves to the even neighbour, so 2.5 gives 2 and 3.5
        /// gives 4. The change then goes through SidebarControlClicked with the up-down as sender,
        /// and its NupdMovingPeriodCount case asks the parent for a period options update with the
        /// toggle flag false.
        /// </summary>
        private void NupdMovingPeriodCountOnValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            rtAllPowerResult.TempDataSource.AnalysisOptions.MovingPeriodOptionCount =
                NupdMovingPeriodCount.Value.HasValue
                    ? (int)Math.Round(NupdMovingPeriodCount.Value.GetValueOrDefault())
                    : 0;
            SidebarControlClicked(sender, null);
        }

        /// <summary>
        /// Checks the state of the sliders.
        /// </summary>
        /// <returns>true, when some slider has changed from the default.</returns>
        private bool CheckStateResetSlider()
        {
            // Covers a non-standard PeriodOption and the listed deviation, sort, standardize, ABC,
            // indicate, cumulate and rolling data options. Any one of them makes the result true.
            return rtAllPowerResult.TempDataSource.AnalysisOptions.PeriodOption != StarAnalysisOptions.EPLanravanPeriodOption.Standard
                   || rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AbsoluteDeviation)
                   || rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.PercentageDeviation)
                   || rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ResidualDeviation)
                   || rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AscendingRows)
                   || rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AscendingRowsName)
                   || rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DescendingRowsName)
                   || rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReverseRows)
                   || rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Standardize)
                   || rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AbcAnalysis)
                   || rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.IndicateCols)
                   || rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AscendingCols)
                   || rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DescendingCols)
                   || rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AscendingColsName)
                   || rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReverseCols)
                   || rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.StandardizeCols)
                   || rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Cumulate)
                   || rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Rolling);
        }


        /// <summary>
        /// true gives the system accent brush; false gives an opaque black brush created anew on
        /// each call.
        /// </summary>
        private void SetResetOptionsButtonForeground(bool pmColorizedIt)
        {
            if (pmColorizedIt)
            {
                btnResetOptions.Foreground = UiHelper.SystemControlBackgroundAccentBrush;
            }
            else
            {
                btnResetOptions.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
        }


        #endregion

        #region Events LeftToolBar

        /// <summary>
        /// Maps the chosen column back to an option. Index 0, and no selection, act as the
        /// no-reference entry and clear MarkedColId. A higher index stores the first entry of that
        /// column's MemIdTupel, and a null MemIdTupel leaves the previous mark as it was. The
        /// change then goes through SidebarControlClicked with this combo box as sender, which
        /// forwards it with true for a column.
        /// </summary>
        private void cmbReferenceCol_SelectionChanged(object pmSender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (cmbReferenceCol.SelectedIndex > 0)
            {
                List<string> lcGetElemRefNum = rtAllPowerResult.StarDataset.Cols[cmbReferenceCol.SelectedIndex].MemIdTupel;  // Selected references elemRefNums
                if (lcGetElemRefNum != null)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedColId = lcGetElemRefNum[0];
                }
            }
            else
            {
                rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedColId = "";
            }
            SidebarControlClicked(pmSender, null);
        }

        /// <summary>
        /// Builds the captioned-row list with the same filter as FillGraphOptions, so the combo box
        /// index lines up with it. Example with three captioned rows plus RowSum: index 1 or 2
        /// stores that row's first MemIdTupel entry. Index 3, the RowSum entry, stores "0.0", which
        /// FillGraphOptions reads back as element number 0 to select RowSum again. Index 0 or -1
        /// clears the mark. The parent is then told with false for a row.
        /// </summary>
        private void cmbReferenceRow_SelectionChanged(object pmSender, System.Windows.Controls.SelectionChangedEventArgs pmE)
        {
            // Only captioned rows are in the combo box, in the same order as in FillGraphOptions.
            ColRowDefinition[] lcCaptionedRows = rtAllPowerResult.StarDataset.Rows.Where(pmRow => !string.IsNullOrEmpty(pmRow.Caption)).ToArray();
            //Check is smaller than the captioned row count to check if item is not RowSum
            if (cmbReferenceRow.SelectedIndex > 0 && cmbReferenceRow.SelectedIndex < lcCaptionedRows.Length)
            {
                List<string> lcGetElemRefNum = lcCaptionedRows[cmbReferenceRow.SelectedIndex].MemIdTupel;  // Selected references elemRefNums
                if (lcGetElemRefNum != null)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedRowId = lcGetElemRefNum[0];
                }
            }
            else if (cmbReferenceRow.SelectedIndex >= lcCaptionedRows.Length)
            {
                rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedRowId = "0.0";
            }
            else
            {
                rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedRowId = "";
            }
            SidebarControlClicked(pmSender, null);
        }


        /// <summary>
        /// Resets all sidebar controls.
        /// </summary>
        private async void SidebarResetAllControlClicked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {
            // Nothing happens when no control name is obtained from the sender.
            string lcControlName = ToolbarHelper.GetControlNameFromObject(pmSender);

            if (!string.IsNullOrEmpty(lcControlName))
            {
                Logger.LogDebug("START SidebarResetAllControlClicked control='" + lcControlName + "'");

                bool lcPeriodOptionsChanged = false;
                bool lcDataOptionsChanged = false;
                // Unlike the data option path, the reset edits the stored options object directly.
                // Each control is set back with only its own handler detached, so no per-control
                // change fires. Reference row and column marks are not touched here.
                rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;

                if (rtAnalysisOptions != null)
                {
                    // Period Options
                    if (rtAnalysisOptions.PeriodOption != StarAnalysisOptions.EPLanravanPeriodOption.Standard)
                    {
                        // A non-standard period goes back to Standard with combo index 0. The
                        // moving period count drops to 0 in both the options and the up-down,
                        // which VisibilityMovingPeriodCount then hides.
                        Logger.LogDebug($"SidebarResetAllControlClicked Reset {nameof(rtAnalysisOptions.PeriodOption)} {rtAnalysisOptions.PeriodOption}");
                        rtAnalysisOptions.PeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.Standard;
                        cmbAnalysis.SelectionChanged -= SidebarControlClicked;
                        cmbAnalysis.SelectedIndex = 0;
                        cmbAnalysis.SelectionChanged += SidebarControlClicked;
                        lcPeriodOptionsChanged = true;
                        rtAllPowerResult.TempDataSource.AnalysisOptions.PeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.Standard;
                        // The up-down handler is unhooked while the stored count and the control
                        // are both set to 0.
                        NupdMovingPeriodCount.ValueChanged -= NupdMovingPeriodCountOnValueChanged;
                        rtAllPowerResult.TempDataSource.AnalysisOptions.MovingPeriodOptionCount = 0;
                        NupdMovingPeriodCount.Value = 0;
                        NupdMovingPeriodCount.ValueChanged += NupdMovingPeriodCountOnValueChanged;
                        VisibilityMovingPeriodCount();
                    }

                    // Deviation
                    if (cmbDeviation.SelectedIndex > 0)
                    {
                        // This block runs only when the deviation combo box shows a nonzero index,
                        // and the two sort blocks follow the same rule. Clearing deviation and
                        // sorting therefore depends on what the combo boxes show, while the switch
                        // blocks depend on DataOptions.
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.AbsoluteDeviation);
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.PercentageDeviation);
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.ResidualDeviation);
                        cmbDeviation.SelectionChanged -= SidebarControlClicked;
                        cmbDeviation.SelectedIndex = 0;
                        cmbDeviation.SelectionChanged += SidebarControlClicked;
                        lcDataOptionsChanged = true;
                    }

                    // Standardize
                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Standardize))
                    {
                        // Each switch block checks the stored option, removes it and unchecks the
                        // switch. A switch whose option is absent is left as it is.
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.Standardize);
                        ctlSwitchStandardizeRows.Toggled -= SidebarControlClicked;
                        ctlSwitchStandardizeRows.IsChecked = false;
                        ctlSwitchStandardizeRows.Toggled += SidebarControlClicked;
                        lcDataOptionsChanged = true;
                    }

                    // ABCAnalysis
                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AbcAnalysis))
                    {
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.AbcAnalysis);
                        ctlSwitchABC.Toggled -= SidebarControlClicked;
                        ctlSwitchABC.IsChecked = false;
                        ctlSwitchABC.Toggled += SidebarControlClicked;
                        lcDataOptionsChanged = true;
                    }

                    // Sort Rows
                    if (cmbSortRows.SelectedIndex > 0)
                    {
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.AscendingRows);
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.AscendingRowsName);
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.DescendingRowsName);
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.ReverseRows);
                        // SortByFirstRow is cleared together with the row sort options, as
                        // ToolClickDataOptionsAsync does for the row sort combo box.
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.SortByFirstRow);
                        cmbSortRows.SelectionChanged -= SidebarControlClicked;
                        cmbSortRows.SelectedIndex = 0;
                        cmbSortRows.SelectionChanged += SidebarControlClicked;
                        lcDataOptionsChanged = true;
                    }

                    // StandardizeCols, IndicateCols, CumulateColumns, Rolling
                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.StandardizeCols))
                    {
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.StandardizeCols);
                        ctlSwitchStandardizeCols.Toggled -= SidebarControlClicked;
                        ctlSwitchStandardizeCols.IsChecked = false;
                        ctlSwitchStandardizeCols.Toggled += SidebarControlClicked;
                        lcDataOptionsChanged = true;
                    }
                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.IndicateCols))
                    {
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.IndicateCols);
                        ctlSwitchIndicateCols.Toggled -= SidebarControlClicked;
                        ctlSwitchIndicateCols.IsChecked = false;
                        ctlSwitchIndicateCols.Toggled += SidebarControlClicked;
                        lcDataOptionsChanged = true;
                    }
                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Cumulate))
                    {
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.Cumulate);
                        ctlSwitchCumulateColumns.Toggled -= SidebarControlClicked;
                        ctlSwitchCumulateColumns.IsChecked = false;
                        ctlSwitchCumulateColumns.Toggled += SidebarControlClicked;
                        lcDataOptionsChanged = true;
                    }
                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Rolling))
                    {
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.Rolling);
                        ctlSwitchRolling.Toggled -= SidebarControlClicked;
                        ctlSwitchRolling.IsChecked = false;
                        ctlSwitchRolling.Toggled += SidebarControlClicked;
                        lcDataOptionsChanged = true;
                    }

                    // Sort Columns
                    if (cmbSortCols.SelectedIndex > 0)
                    {
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.AscendingCols);
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.DescendingCols);
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.AscendingColsName);
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.ReverseCols);
                        cmbSortCols.SelectionChanged -= SidebarControlClicked;
                        cmbSortCols.SelectedIndex = 0;
                        cmbSortCols.SelectionChanged += SidebarControlClicked;
                        lcDataOptionsChanged = true;
                    }
                }

                if (lcPeriodOptionsChanged)
                {
                    Logger.LogDebug("SidebarControlClicked -> AnalysisOptionsChanged");
                    // The period change is sent before the data change. The toggle flag passed
                    // here is whatever the last period combo box or count change left, and it is
                    // cleared afterwards.
                    await rtParentViewControl.AnalysisPeriodOptionsChangedAsync(rtAnalysisOptions, isTogglePeriodOptionChanged);
                    isTogglePeriodOptionChanged = false;
                }

                if (lcDataOptionsChanged)
                {
                    rtVisualisationContent.ActualizeChartButtons();
                    Logger.LogDebug("SidebarControlClicked -> AnalysisDataOptionsChanged");
                    // The reset path passes true as the second argument, whereas
                    // SidebarControlClicked passes false.
                    await rtParentViewControl.AnalysisDataOptionsChangedAsync(rtAnalysisOptions, true);
                }

                // The button color is worked out again from the options left after the reset.
                bool lcAnySliderChanged = CheckStateResetSlider();
                SetResetOptionsButtonForeground(lcAnySliderChanged);

                // Accordion item 2 is selected again, as after every handled change.
                rtCtlAccordion.SelectedIndex = 2;

                Logger.LogDebug("END SidebarResetAllControlClicked control='" + lcControlName + "'");
            }
        }

        /// <summary>
        /// Use the event handler when the state of a switch together with its option will change.
        /// </summary>
        private async void SidebarControlClicked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {
            // While the parent suppresses events, changes are ignored entirely and nothing is sent
            // to the parent.
            if (rtParentViewControl.SuppressEvents)
            {
                return;
            }
            var lcControlName = ToolbarHelper.GetControlNameFromObject(pmSender);
            if (!string.IsNullOrEmpty(lcControlName))
            {
                Logger.LogDebug("START SidebarControlClicked control='" + lcControlName + "'");

                Logger.LogDebug("-> SetSidebarEvents(false)");
                // All handlers stay detached for the whole update. Changes made by the cases
                // below, such as the reference row reset or switches unchecked in
                // ToolClickDataOptionsAsync, therefore do not re-enter this method while awaits
                // are pending.
                SetSidebarEvents(false);

                bool lcPeriodOptionsChanged = false;
                bool lcDataOptionsChanged = false;

                switch (lcControlName)
                {
                    case "cmbAnalysis":
                        rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;

                        // ToolClickCumulationOptions returns whether a new period option was
                        // picked and hands it out. Only then are the stored PeriodOption and the
                        // count visibility updated, but the toggle flag is set to true either way.
                        lcPeriodOptionsChanged = GeneralHelper.ToolClickCumulationOptions(cmbAnalysis, lcControlName, out StarAnalysisOptions.EPLanravanPeriodOption lcOption);
                        if (lcPeriodOptionsChanged)
                        {
                            rtAnalysisOptions.PeriodOption = lcOption;
                            VisibilityMovingPeriodCount();
                        }
                        isTogglePeriodOptionChanged = true;
                        break;
                    case "cmbDeviation":
                        // The data option cases work on the object that ToolClickDataOptionsAsync
                        // leaves in rtAnalysisOptions. The returned flag is true for every name it
                        // recognises, even when no option changed.
                        lcDataOptionsChanged = await ToolClickDataOptionsAsync(lcControlName);
                        break;
                    case "cmbSortRows":
                    case "cmbSortCols":
                    case "ctlSwitchABC":
                    case "ctlSwitchStandardizeRows":
                    case "ctlSwitchStandardizeCols":
                    case "ctlSwitchCumulateColumns":
                    case "ctlSwitchIndicateCols":
                    case "ctlSwitchRolling":
                    case "ctlSwitchReverve":
                        lcDataOptionsChanged = await ToolClickDataOptionsAsync(lcControlName);
                        break;
                    case "cmbReferenceCol":
                        rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;
                        // The selection handlers have already written reference column and row
                        // changes to the stored options. Here they are only forwarded, with true
                        // for a column and false for a row.
                        await rtParentViewControl.AnalysisSortColOrRowChangedAsync(rtAnalysisOptions, true);
                        break;
                    case "cmbReferenceRow":
                        rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;
                        await rtParentViewControl.AnalysisSortColOrRowChangedAsync(rtAnalysisOptions, false);
                        break;
                    case "SwitchControlResetRefenceRow":
                        rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;
                        // The reference row is cleared only when one is set. Setting index 0 does
                        // not re-enter cmbReferenceRow_SelectionChanged, because that handler is
                        // detached at this point.
                        if (!string.IsNullOrEmpty(rtAnalysisOptions.MarkedRowId))
                        {
                            rtAnalysisOptions.MarkedRowId = "";
                            cmbReferenceRow.SelectedIndex = 0;
                            await rtParentViewControl.AnalysisSortColOrRowChangedAsync(rtAnalysisOptions, false);
                        }
                        break;
                    case "NupdMovingPeriodCount":
                        rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;
                        // NupdMovingPeriodCountOnValueChanged has already stored the count. Here
                        // only a period update is requested, with the toggle flag false.
                        isTogglePeriodOptionChanged = false;
                        lcPeriodOptionsChanged = true;
                        break;
                    default:
                        // Unknown names are logged as errors, and neither flag is set, so the
                        // parent is not notified.
                        Logger.LogError("GraphSidebarAnalysenControl.SidebarControlClicked default control: " + lcControlName);
                        break;
                }
                Logger.LogDebug("-> SetSidebarEvents(true)");
                CheckStateResetSlider();
                if (lcPeriodOptionsChanged)
                {
                    Logger.LogDebug("SidebarControlClicked -> AnalysisPeriodOptionsChanged");
                    // Period updates go first and data updates second. Both await the parent, and
                    // the handlers stay detached until both have finished.
                    await rtParentViewControl.AnalysisPeriodOptionsChangedAsync(rtAnalysisOptions, isTogglePeriodOptionChanged);
                    isTogglePeriodOptionChanged = false;
                }

                if (lcDataOptionsChanged)
                {
                    // Chart buttons in the visualisation panel are refreshed before the parent is
                    // told about the new data options.
                    rtVisualisationContent.ActualizeChartButtons();
                    Logger.LogDebug("SidebarControlClicked -> AnalysisDataOptionsChanged");
                    await rtParentViewControl.AnalysisDataOptionsChangedAsync(rtAnalysisOptions, false);
                }

                SetSidebarEvents(true);

                rtCtlAccordion.SelectedIndex = 2;

                Logger.LogDebug("END SidebarControlClicked");
            }
        }

        /// <summary>
        /// Every handler is removed first and added back when pmSet is true, so any number of calls
        /// leaves each handler attached at most once. Removing one that is not attached does
        /// nothing. The reset button's handler is managed in FillGraphOptions instead.
        /// </summary>
        private void SetSidebarEvents(bool pmSet)
        {
            cmbAnalysis.SelectionChanged -= SidebarControlClicked;
            cmbDeviation.SelectionChanged -= SidebarControlClicked;
            cmbSortRows.SelectionChanged -= SidebarControlClicked;
            ctlSwitchStandardizeRows.Toggled -= SidebarControlClicked;
            ctlSwitchABC.Toggled -= SidebarControlClicked;
            cmbSortCols.SelectionChanged -= SidebarControlClicked;
            ctlSwitchStandardizeCols.Toggled -= SidebarControlClicked;
            ctlSwitchIndicateCols.Toggled -= SidebarControlClicked;
            ctlSwitchCumulateColumns.Toggled -= SidebarControlClicked;
            ctlSwitchRolling.Toggled -= SidebarControlClicked;
            cmbReferenceCol.SelectionChanged -= cmbReferenceCol_SelectionChanged;
            cmbReferenceRow.SelectionChanged -= cmbReferenceRow_SelectionChanged;

            NupdMovingPeriodCount.ValueChanged -= NupdMovingPeriodCountOnValueChanged;

            if (pmSet)
            {
                cmbAnalysis.SelectionChanged += SidebarControlClicked;
                cmbDeviation.SelectionChanged += SidebarControlClicked;
                cmbSortRows.SelectionChanged += SidebarControlClicked;
                ctlSwitchStandardizeRows.Toggled += SidebarControlClicked;
                ctlSwitchABC.Toggled += SidebarControlClicked;
                cmbSortCols.SelectionChanged += SidebarControlClicked;
                ctlSwitchStandardizeCols.Toggled += SidebarControlClicked;
                ctlSwitchIndicateCols.Toggled += SidebarControlClicked;
                ctlSwitchCumulateColumns.Toggled += SidebarControlClicked;
                ctlSwitchRolling.Toggled += SidebarControlClicked;
                cmbReferenceCol.SelectionChanged += cmbReferenceCol_SelectionChanged;
                cmbReferenceRow.SelectionChanged += cmbReferenceRow_SelectionChanged;

                NupdMovingPeriodCount.ValueChanged += NupdMovingPeriodCountOnValueChanged;
            }
        }
        #endregion

        #region Events GraphicSidebar
        /// <summary>
        /// async void so it can serve as a click handler; the dialog is awaited inside.
        /// </summary>
        private async void btnConfigAttributes_Click(object sender, RoutedEventArgs e)
        {
            await ShowAttributeDialogAsync();
        }

        /// <summary>
        /// Opens the attribute editor in an 800 by 600 dialog, set up with the star helper from
        /// Init and the stored attributes. Only an OK result replaces TempDataSource.StarAttributes
        /// and notifies the parent; any other result keeps the old list. The button color is
        /// refreshed either way.
        /// </summary>
        private async Task ShowAttributeDialogAsync()
        {
            AttributeControl lcAttributeControl = new AttributeControl();
            await lcAttributeControl.Init(rtStarHelper, rtAllPowerResult.TempDataSource.StarAttributes);
            string lcAcceptButton = "AcceptChanges".GetLocalized();
            string lcCancelButton = "cancel".GetLocalized();
            DialogResult lcResult = await rtDialogService.ShowDialogWithResultAsync(lcAttributeControl, lcAcceptButton, lcCancelButton, 800, 600);

            if (lcResult == DialogResult.OK)
            {
                rtAllPowerResult.TempDataSource.StarAttributes = lcAttributeControl.GetAttributes();
                await rtParentViewControl.AttributesFromAnalysisChanged(rtAllPowerResult);  // notification also to PresGraphDef, StarAttributes and Graph are prepared!
            }
            SetAttributeButtonForeground();
        }

        /// <summary>
        /// A non-empty attribute list gives the button a fixed non-black color and shows the count
        /// followed by the localized chosen text. A null or empty list gives black and an empty
        /// label; with a null list the ?. comparison is false.
        /// </summary>
        private void SetAttributeButtonForeground()
        {
            if (rtAllPowerResult.TempDataSource.StarAttributes?.Count > 0)
            {
                btnConfigAttributes.Foreground = new SolidColorBrush(Color.FromArgb(255, 13, 120, 170));
                lblAttributesCount.Text = $"{rtAllPowerResult.TempDataSource.StarAttributes?.Count} {"chosen".GetLocalized()}";
            }
            else
            {
                btnConfigAttributes.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                lblAttributesCount.Text = "";
            }
        }
        #endregion

        #region Left Toolbar

        /// <summary>
        /// Acts only on the name btnResetOptions. Any other name returns false with
        /// pmDataOptionsChanged false, though rtAnalysisOptions is still pointed at the stored
        /// options. For that name it sets PeriodOption back to Standard and reports a data change
        /// when any listed option was present. It then removes all of those options from the stored
        /// object and lets CheckDataOptions bring the controls into line.
        /// </summary>
        private bool ToolClickOptionsOff(string pmButtonName, out bool pmDataOptionsChanged)
        {
            bool lcPeriodOptionsChanged = false;
            pmDataOptionsChanged = false;

            rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;
            if (pmButtonName == "btnResetOptions")
            {
                if (rtAnalysisOptions.PeriodOption != StarAnalysisOptions.EPLanravanPeriodOption.Standard)
                {
                    rtAnalysisOptions.PeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.Standard;
                    cmbAnalysis.SelectedIndex = 0;
                    lcPeriodOptionsChanged = true;
                }
                if (rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AbsoluteDeviation)
                    || rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.PercentageDeviation)
                    || rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ResidualDeviation)
                    || rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Standardize)
                    || rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AbcAnalysis)
                    || rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.StandardizeCols)
                    || rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.IndicateCols)
                    || rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AscendingRows)
                    || rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AscendingRowsName)
                    || rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DescendingRowsName)
                    || rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReverseRows)
                    || rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AscendingCols)
                    || rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DescendingCols)
                    || rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AscendingColsName)
                    || rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReverseCols)
                    || rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Cumulate)
                    || rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Rolling))
                {
                    pmDataOptionsChanged = true;
                }

                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.AbsoluteDeviation);
                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.PercentageDeviation);
                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.ResidualDeviation);
                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.Standardize);
                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.AbcAnalysis);

                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.StandardizeCols);
                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.IndicateCols);

                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.AscendingRows);
                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.AscendingRowsName);
                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.DescendingRowsName);
                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.ReverseRows);

                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.AscendingCols);
                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.DescendingCols);
                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.AscendingColsName);
                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.ReverseCols);

                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.Cumulate);
                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.Rolling);

                Logger.LogDebug("ToolClickOptionsOff -> CheckDataOptions");
                CheckDataOptions();
                Logger.LogDebug("ToolClickOptionsOff <- CheckDataOptions");
            }
            return lcPeriodOptionsChanged;
        }

        /// <summary>
        /// Brings combo boxes and switches into line with rtAnalysisOptions; nothing happens while
        /// it is null. The three combo indices come from GetSelectedAnalysisDeviationOption,
        /// GetSelectedAnalysisSortRowOption and GetSelectedAnalysisSortColOption, which read the
        /// stored TempDataSource options rather than rtAnalysisOptions.
        /// </summary>
        private void CheckDataOptions()
        {
            if (rtAnalysisOptions != null)
            {
                cmbDeviation.SelectedIndex = GetSelectedAnalysisDeviationOption();
                cmbSortRows.SelectedIndex = GetSelectedAnalysisSortRowOption();
                ToolbarHelper.CheckState(rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Standardize), ctlSwitchStandardizeRows);
                ToolbarHelper.CheckState(rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AbcAnalysis), ctlSwitchABC);
                cmbSortCols.SelectedIndex = GetSelectedAnalysisSortColOption();
                ToolbarHelper.CheckState(rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.StandardizeCols), ctlSwitchStandardizeCols);
                ToolbarHelper.CheckState(rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.IndicateCols), ctlSwitchIndicateCols);
                ToolbarHelper.CheckState(rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Cumulate) ||
                                         rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AbcAnalysis), ctlSwitchCumulateColumns);
                ToolbarHelper.CheckState(rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Rolling), ctlSwitchRolling);
            }
        }

        /// <summary>
        /// Maps deviation options to a combo index: absolute gives 1, percentage 2, residual 3 and
        /// none 0. The options are checked in that order, so if several are present the first one
        /// wins. These indices assume the deviation list holds its items in that order.
        /// </summary>
        private int GetSelectedAnalysisDeviationOption()
        {
            int lcSelectedIndex = 0;
            if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AbsoluteDeviation))
            {
                lcSelectedIndex = 1;
            }
            else if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.PercentageDeviation))
            {
                lcSelectedIndex = 2;
            }
            else if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ResidualDeviation))
            {
                lcSelectedIndex = 3;
            }
            return lcSelectedIndex;
        }
        /// <summary>
        /// Same mapping for rows: AscendingRows gives 1, AscendingRowsName 2, DescendingRowsName 3,
        /// ReverseRows 4, and anything else 0, with the first match winning.
        /// </summary>
        private int GetSelectedAnalysisSortRowOption()
        {
            int lcSelectedIndex = 0;
            if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AscendingRows))
            {
                lcSelectedIndex = 1;
            }
            else if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AscendingRowsName))
            {
                lcSelectedIndex = 2;
            }
            else if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DescendingRowsName))
            {
                lcSelectedIndex = 3;
            }
            else if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReverseRows))
            {
                lcSelectedIndex = 4;
            }
            return lcSelectedIndex;
        }

        /// <summary>
        /// Keeps the object returned by ProtobufHelper.Clone for the stored options in
        /// rtAnalysisOptions and makes every edit there. The stored options are only read here, and
        /// the edited object reaches the parent through SidebarControlClicked. Returns false only
        /// for an unknown control name.
        /// </summary>
        private async Task<bool> ToolClickDataOptionsAsync(string pmControlName)
        {
            bool lcFits = true;
            rtAnalysisOptions = ProtobufHelper.Clone(rtAllPowerResult.TempDataSource.AnalysisOptions);

            switch (pmControlName)
            {
                case "cmbDeviation":
                    // The three deviation options exclude each other: all are removed, and the
                    // selected item's text, compared with localized strings, decides which one is
                    // added back. None leaves all three off, while SelectedIndex -1 skips the
                    // block and keeps them.
                    if (cmbDeviation.SelectedIndex >= 0)
                    {
                        var absDeviationRemoved = rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.AbsoluteDeviation);
                        var relDeviationRemoved = rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.PercentageDeviation);
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.ResidualDeviation);
                        string lcSelectedItem = (string)cmbDeviation.SelectedItem;
                        if (lcSelectedItem != null && !lcSelectedItem.Equals("None".GetLocalized()))
                        {
                            if (lcSelectedItem.Equals("DeviationAbsolute".GetLocalized()))
                            {
                                rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.AbsoluteDeviation);
                            }
                            else if (lcSelectedItem.Equals("DeviationPercent".GetLocalized()))
                            {
                                rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.PercentageDeviation);
                            }
                            else if (lcSelectedItem.Equals("FulFillment".GetLocalized()))
                            {
                                // FulFillment adds ResidualDeviation only when there is more than
                                // one comparison element, or when CompareFinYearMonth or
                                // CompareMonths is in the stored options. Otherwise an info dialog
                                // is awaited and whichever of absolute or percentage was removed
                                // is put back. Example: with one comparison element, no compare
                                // option and AbsoluteDeviation set before, the result has
                                // AbsoluteDeviation again.
                                if (rtAllPowerResult.TempDataSource.ComparisonElements?.Count > 1
                                    // Switch on provided for CompareMonths
                                    || rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.CompareFinYearMonth)
                                    || rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.CompareMonths))
                                {
                                    rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.ResidualDeviation);
                                }
                                else
                                {
                                    await rtDialogService.ShowInfoDialogAsync("AchievementLevelWarning".GetLocalized(), "OK", "LANRAVAN.starlight+", 500, 300, false);
                                    if (absDeviationRemoved)
                                    {
                                        rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.AbsoluteDeviation);
                                    }
                                    if (relDeviationRemoved)
                                    {
                                        rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.PercentageDeviation);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case "cmbSortRows":
                    // All five row sort options, including SortByFirstRow, are cleared, and the
                    // item text then picks one. The Descending item adds AscendingRows, Ascending
                    // adds AscendingRowsName, Alphabetically adds DescendingRowsName, Reverse adds
                    // ReverseRows and FirstComparison adds SortByFirstRow.
                    if (cmbSortRows.SelectedIndex >= 0)
                    {
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.AscendingRows);
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.AscendingRowsName);
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.DescendingRowsName);
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.ReverseRows);
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.SortByFirstRow);
                        string lcSelectedItem = (string)cmbSortRows.SelectedItem;
                        if (lcSelectedItem != null && !lcSelectedItem.Equals("None".GetLocalized()))
                        {
                            if (lcSelectedItem.Equals("Descending".GetLocalized()))
                            {
                                rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.AscendingRows);
                            }
                            else if (lcSelectedItem.Equals("Ascending".GetLocalized()))
                            {
                                rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.AscendingRowsName);
                            }
                            else if (lcSelectedItem.Equals("Alphabetically".GetLocalized()))
                            {
                                rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.DescendingRowsName);
                            }
                            else if (lcSelectedItem.Equals("Reverse".GetLocalized()))
                            {
                                rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.ReverseRows);
                            }
                            else if (lcSelectedItem.Equals("FirstComparison".GetLocalized()))
                            {
                                rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.SortByFirstRow);
                            }
                        }
                    }
                    break;
                case "cmbSortCols":
                    // Column sorting clears four options. Descending adds AscendingCols, Ascending
                    // adds DescendingCols, Alphabetically adds AscendingColsName and Reverse adds
                    // ReverseCols; there is no FirstComparison entry for columns.
                    if (cmbSortCols.SelectedIndex >= 0)
                    {
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.AscendingCols);
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.DescendingCols);
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.AscendingColsName);
                        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.ReverseCols);
                        string lcSelectedItem = (string)cmbSortCols.SelectedItem;
                        if (lcSelectedItem != null && !lcSelectedItem.Equals("None".GetLocalized()))
                        {
                            if (lcSelectedItem.Equals("Descending".GetLocalized()))
                            {
                                rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.AscendingCols);
                            }
                            else if (lcSelectedItem.Equals("Ascending".GetLocalized()))
                            {
                                rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.DescendingCols);
                            }
                            else if (lcSelectedItem.Equals("Alphabetically".GetLocalized()))
                            {
                                rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.AscendingColsName);
                            }
                            else if (lcSelectedItem.Equals("Reverse".GetLocalized()))
                            {
                                rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.ReverseCols);
                            }
                        }
                    }
                    break;
                case "ctlSwitchStandardizeRows":
                    // Plain switches toggle their option by whether it is present in the working
                    // options, not by reading the switch's IsChecked.
                    AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.Standardize);
                    break;
                case "ctlSwitchABC":
                    AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.AbcAnalysis);
                    break;
                case "ctlSwitchStandardizeCols":
                    // StandardizeCols and IndicateCols exclude each other. The other option is
                    // removed and its switch is set through ToolbarHelper.CheckState with false
                    // before this one is toggled. The caller has detached the handlers, so
                    // changing the other switch starts no second update.
                    rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.IndicateCols);
                    ToolbarHelper.CheckState(rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.IndicateCols), ctlSwitchIndicateCols);
                    AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.StandardizeCols);
                    break;
                case "ctlSwitchIndicateCols":
                    rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.StandardizeCols);
                    ToolbarHelper.CheckState(rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.StandardizeCols), ctlSwitchStandardizeCols);
                    AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.IndicateCols);
                    break;
                case "ctlSwitchCumulateColumns":
                    AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.Cumulate);
                    break;
                case "ctlSwitchRolling":
                    AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.Rolling);
                    break;
                case "ctlSwitchReverve":
                    // The name ctlSwitchReverve toggles SwitchRowsToCols.
                    AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.SwitchRowsToCols);
                    break;
                default:   // if no matching button was found
                    lcFits = false;
                    break;
            }

            return lcFits;
        }

        /// <summary>
        /// Adds the data option when it isn't already in the list else it removes it from the list.
        /// </summary>
        /// <param name="pmDataOption">The data option.</param>
        private void AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption pmDataOption)
        {
            // Acts on rtAnalysisOptions, so ToolClickDataOptionsAsync must have set it first. Two
            // calls with the same option leave the list with that option's original presence.
            if (rtAnalysisOptions.DataOptions.Contains(pmDataOption))
            {
                rtAnalysisOptions.DataOptions.Remove(pmDataOption);
            }
            else
            {
                rtAnalysisOptions.DataOptions.Add(pmDataOption);
            }
        }

        /// <summary>
        /// Column mapping: AscendingCols gives 1, DescendingCols 2, AscendingColsName 3,
        /// ReverseCols 4, and anything else 0, with the first match winning.
        /// </summary>
        private int GetSelectedAnalysisSortColOption()
        {
            int lcSelectedIndex = 0;
            if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AscendingCols))
            {
                lcSelectedIndex = 1;
            }
            else if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DescendingCols))
            {
                lcSelectedIndex = 2;
            }
            else if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AscendingColsName))
            {
                lcSelectedIndex = 3;
            }
            else if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReverseCols))
            {
                lcSelectedIndex = 4;
            }
            return lcSelectedIndex;
        }

        private bool IsRollingPeriodCumulation
        {
            get
            {
                // True for RollingPeriodCumulation and MovingPeriods. A missing link in the
                // null-conditional chain compares as null, which equals neither value, so the
                // result is false before any result is assigned.
                return rtAllPowerResult?.TempDataSource?.AnalysisOptions?.PeriodOption == StarAnalysisOptions.EPLanravanPeriodOption.RollingPeriodCumulation ||
                       rtAllPowerResult?.TempDataSource?.AnalysisOptions?.PeriodOption == StarAnalysisOptions.EPLanravanPeriodOption.MovingPeriods;
            }
        }

        private void VisibilityMovingPeriodCount()
        {
            // The count up-down and its label are shown together for those two period options and
            // collapsed together otherwise, so hidden they take no layout space.
            bool lcVisibleMovingCount = IsRollingPeriodCumulation;

            NupdMovingPeriodCount.Visibility = lcVisibleMovingCount ? Visibility.Visible : Visibility.Collapsed;
            lblMovingPeriodCount.Visibility = lcVisibleMovingCount ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region Dispose
        public void Dispose()
        {
            // Dispose(true) does the work, and GC.SuppressFinalize skips finalization for this
            // instance.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // rtDisposed makes the body run once. With pmDisposing true it releases the handle,
            // disposes the six switches and detaches the reference column handler. The flag is set
            // in either case.
            if (rtDisposed)
            {
                return;
            }
            if (pmDisposing)
            {
                rtHandle.Dispose();
                ctlSwitchStandardizeRows?.Dispose();
                ctlSwitchABC?.Dispose();
                ctlSwitchCumulateColumns?.Dispose();
                ctlSwitchRolling?.Dispose();
                ctlSwitchStandardizeCols?.Dispose();
                ctlSwitchIndicateCols?.Dispose();
                if (cmbReferenceCol != null)
                {
                    cmbReferenceCol.SelectionChanged -= cmbReferenceCol_SelectionChanged;
                }
            }
            rtDisposed = true;
        }
        #endregion
    }
}
