/*
 * Code-behind for a WPF sidebar where the user picks a chart type, a stacking mode, a
 * thousand-separator toggle and a multi-document layout for a chart result; each choice is passed
 * to a parent GraphicViewControl. The constructor sets button backgrounds and caches localized
 * strings. Init then binds the sidebar to an AllPowerResult, its PresGraphDef, the parent view and
 * an accordion, and sets rtInitOk so that the combo fill methods may run. Combos are refilled with
 * their SelectionChanged handler detached, so filling them is not reported to the parent. Each
 * forwarding handler ends by setting the accordion's SelectedIndex to 1.
 */
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Controls;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Helpers;
using BelveRio.ViewModels;
using VelnoNia;
using PrinoVia.Helpers;
using Microsoft.Win32.SafeHandles;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.MultiDoc;
using Syncfusion.Windows.Controls.Layout;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Unity;
using GalmeVo.WPF.StaticHelpers;

namespace SolriNia.WPF.GraphicSidebar
{
    /// <summary>
    /// Interaction logic for GraphSidebarVisualisation.xaml
    /// </summary>
    public partial class GraphSidebarVisualisation : UserControl, IDisposable
    {
        /// <summary>
        /// Resolved from the Unity container in the constructor; only its StarGenSettings are read
        /// here, to choose the background colours.
        /// </summary>
        private readonly IWcfConnector _wcfConnector;

        /// <summary>
        /// Write-only through LabelFontSize; it is read each time Init, SetMultiDocCombos or a fill
        /// method runs, so a value set later only takes effect on the next refill.
        /// </summary>
        private double rtLabelFontSize;

        /// <summary>
        /// Localized stacking labels cached by Localize. FillStackingTypeComboLocalized rebuilds
        /// the combo's list from them, so their order in that list has to match the integer values
        /// of PresGraphDef.EStackedChartType.
        /// </summary>
        private string rtStackingTypeStandard;
        private string rtStackingTypeStacked;
        private string rtStackingTypeStacked100;
        private string rtStackingTypeSideBySide;
        /// <summary>
        /// Localized position and alignment words cached by Localize and reused whenever the
        /// position and alignment combos are refilled.
        /// </summary>
        private string rtResLeft;
        private string rtResCenter;
        private string rtResRight;
        private string rtResStretch;
        private string rtResTop;
        private string rtResBottom;

        /// <summary>
        /// Set by Init. The graph definition and the multi-document definition are read through
        /// this result and written back through it.
        /// </summary>
        private AllPowerResult rtAllPowerResult;
        private PresGraphDef rtGraphDef;
        private GraphicViewControl rtParentGraphicViewControl;
        private SfAccordion rtCtlAccordion;
        /// <summary>
        /// Stays false until Init runs. The fill methods return early while it is false, because
        /// they dereference the result, graph definition and parent control that Init assigns.
        /// </summary>
        private bool rtInitOk;

        /// <summary>
        /// Casts DataContext on every access. A null DataContext therefore gives a
        /// NullReferenceException when a property is set, and a different type gives an
        /// InvalidCastException.
        /// </summary>
        public GraphSidebarVisualisationViewModel ViewModel => (GraphSidebarVisualisationViewModel)DataContext;
        public ComboBox FormatComboBox => cmbFormatStacking;


        /// <summary>
        /// Only stores the size. Nothing is re-laid out until one of the methods that read
        /// rtLabelFontSize runs again.
        /// </summary>
        public double LabelFontSize
        {
            set => rtLabelFontSize = value;
        }

        /// <summary>
        /// Builds the XAML tree, applies the colour setting, then localizes. Localize runs before
        /// Init here, so its two fill calls return early and only the string fields are filled.
        /// </summary>
        public GraphSidebarVisualisation()
        {
            InitializeComponent();

            _wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>();
            // With the white-foreground setting, every chart-type and layout button and both
            // combos get a white background. Otherwise only the two combos are made transparent,
            // and the buttons keep their XAML backgrounds.
            if (_wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
            {
                SolidColorBrush lcBrush = new SolidColorBrush(Colors.White);
                GraphTypeBar.Background = lcBrush;
                GraphTypeGantt.Background = lcBrush;
                GraphTypeLines.Background = lcBrush;
                GraphTypeStep.Background = lcBrush;
                GraphTypeCurve.Background = lcBrush;
                GraphTypeCurveArea.Background = lcBrush;
                GraphTypeArea.Background = lcBrush;
                GraphTypePie.Background = lcBrush;
                GraphTypeDoughnut.Background = lcBrush;
                GraphTypePyramid.Background = lcBrush;
                GraphTypeFunnel.Background = lcBrush;
                GraphTypeRadar.Background = lcBrush;
                GraphTypeRadarline.Background = lcBrush;
                GraphTypePolar.Background = lcBrush;
                GraphTypePolarline.Background = lcBrush;
                GraphTypeWaterfall.Background = lcBrush;
                GraphTypeWaterfallPlus.Background = lcBrush;
                GraphTypeSunburst.Background = lcBrush;
                GraphTypeBoxPlot.Background = lcBrush;
                cmbFormatStacking.Background = lcBrush;
                GraphMultiDoc1.Background = lcBrush;
                GraphMultiDoc2H.Background = lcBrush;
                GraphMultiDoc2V.Background = lcBrush;
                GraphMultiDoc4.Background = lcBrush;
                GraphMultiDoc6.Background = lcBrush;
                GraphMultiDoc3.Background = lcBrush;
                GraphMultiDoc5.Background = lcBrush;
                cmbPos3th.Background = lcBrush;
            }
            else
            {
                cmbFormatStacking.Background = new SolidColorBrush(Colors.Transparent);
                cmbPos3th.Background = new SolidColorBrush(Colors.Transparent);
            }
            // Must come after InitializeComponent, because it writes to named controls.
            Localize();

            // Requires the view model to be the DataContext by this point; see ViewModel.
            ViewModel.ToggleButtonGraphTypeCurveOpacity = 1.0;
        }

        /// <summary>
        /// Reloads every localized string and refills the stacking and position combos from them.
        /// It can be called again after a language change. Before Init the refills are skipped, but
        /// the cached strings are still updated for Init to use.
        /// </summary>
        public void Localize()
        {
            lblFormatStacking.Text = "FormatStacking".GetLocalized();

            rtStackingTypeStandard = "StackingStandard".GetLocalized();
            rtStackingTypeStacked = "StackingStacked".GetLocalized();
            rtStackingTypeStacked100 = "StackingStacked100".GetLocalized();
            rtStackingTypeSideBySide = "StackingSideBySide".GetLocalized();
            FillStackingTypeComboLocalized();
            
            ctlHideThousandSeparator.Text = "HideThousandSeparator".GetLocalized();

            rtResLeft = "Left".GetLocalized();
            rtResTop = "Top".GetLocalized();
            rtResRight = "Right".GetLocalized();
            rtResBottom = "Bottom".GetLocalized();
            rtResCenter = "Center".GetLocalized();
            rtResStretch = "Stretch".GetLocalized();
            // Passing false leaves the position combo's IsEnabled as it is, so a language change
            // does not alter enablement.
            FillPos3Or5Localized(false);
        }

        /// <summary>
        /// Binds the sidebar to a result and syncs every control to it. pmAllPowerResult must be
        /// non-null. It must be called before any handler fires, because every handler uses the
        /// fields set here.
        /// </summary>
        public void Init(AllPowerResult pmAllPowerResult, GraphicViewControl pmParentGraphicViewControl, SfAccordion pmAccordion, bool pmSuppressEvents = false, PresMultiDocDef.EMultiDocStyle pmMultiDocStyle = PresMultiDocDef.EMultiDocStyle.OneDocument)
        {
            // The box plot button is shown only when NetworkHelpers.IsLanravanDomain() returns
            // true; otherwise it is collapsed.
            GraphTypeBoxPlot.Visibility = NetworkHelpers.IsLanravanDomain() ?
                Visibility.Visible :
                Visibility.Collapsed;

            rtAllPowerResult = pmAllPowerResult;
            // A missing graph definition is created and stored back on the result, so the result
            // and rtGraphDef refer to the same object. Later edits such as HideThousandSeparator
            // therefore change the result's definition directly.
            if (pmAllPowerResult.GraphDef == null)
            {
                pmAllPowerResult.GraphDef = QueryHelper.InitPresGraphDef();
            }
            rtGraphDef = pmAllPowerResult.GraphDef;
            // ChartType is overwritten from ChartTypeUwp only when ChartTypeUwp is FunnelPlot.
            // Bar, None and every other value leave ChartType unchanged.
            if (rtGraphDef.ChartTypeUwp != EChartType.Bar && rtGraphDef.ChartTypeUwp != EChartType.None)
            {
                if (rtGraphDef.ChartTypeUwp == EChartType.FunnelPlot)
                {
                    rtGraphDef.ChartType = rtGraphDef.ChartTypeUwp;
                }
            }

            rtParentGraphicViewControl = pmParentGraphicViewControl;
            rtCtlAccordion = pmAccordion;
            // Set before SetChartTypeButtons and FillStackingTypeComboLocalized so that those
            // calls are no longer skipped.
            rtInitOk = true;

            SetChartTypeButtons(rtGraphDef.ChartType);

            // The handler is detached while IsChecked is set from the definition, so syncing the
            // toggle does not write back or trigger a redraw in the parent.
            ctlHideThousandSeparator.Toggled -= ToolbarControlClicked;
            ctlHideThousandSeparator.IsChecked = rtGraphDef.HideThousandSeparator;
            ctlHideThousandSeparator.FontSize = rtLabelFontSize;
            ctlHideThousandSeparator.LabelWidth = 200;
            ctlHideThousandSeparator.Toggled += ToolbarControlClicked;

            // This is the first fill that actually runs, because Localize in the constructor came
            // before rtInitOk was set.
            FillStackingTypeComboLocalized();

            bool lcEnableMultiDocCombos = false;
            PresMultiDocDef.EMultiDocStyle lcMultiDocStyle = PresMultiDocDef.EMultiDocStyle.OneDocument;
            // Without a multi-document definition the layout stays OneDocument and the alignment
            // flag stays false. For LastOf3Or5Position 0 or 2 (Bottom or Top in the position
            // combo's order) the flag is true and grid row 13 is shown; for 1 (Left) row 14 is
            // shown instead.
            if (rtAllPowerResult.MultiDocDef?.MultiDocStyle != null)
            {
                lcMultiDocStyle = (PresMultiDocDef.EMultiDocStyle)rtAllPowerResult.MultiDocDef?.MultiDocStyle;
                lcEnableMultiDocCombos = rtAllPowerResult.MultiDocDef?.LastOf3Or5Position == 0 ||
                                         rtAllPowerResult.MultiDocDef?.LastOf3Or5Position == 2;
            }
            // Order matters: buttons first, then the combos (which also refill them for
            // ThreeDocuments), then the row visibility.
            SetMultiDocButtons(lcMultiDocStyle);
            SetMultiDocCombos(lcMultiDocStyle);
            EnableMultiDocCombos(lcEnableMultiDocCombos);


        }

        /// <summary>
        /// Handles the toggle's Toggled event. It keys off the sender's control name from
        /// ToolbarHelper, and a null or empty name makes it do nothing.
        /// </summary>
        private async void ToolbarControlClicked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {
            string lcControlName = ToolbarHelper.GetControlNameFromObject(pmSender);
            if (!string.IsNullOrEmpty(lcControlName))
            {
                // Detached while the definition is updated and re-attached before the await, so
                // the toggle can raise events again while the parent redraws.
                ctlHideThousandSeparator.Toggled -= ToolbarControlClicked;

                bool lcIsChecked = false;
                if (lcControlName == "ctlHideThousandSeparator")
                {
                    // Copies the toggle state into the shared graph definition. IsChecked is a
                    // nullable bool, and Value throws if it is null.
                    rtGraphDef.HideThousandSeparator = ctlHideThousandSeparator.IsChecked.Value;
                    lcIsChecked = true;
                }

                ctlHideThousandSeparator.Toggled += ToolbarControlClicked;
                if (lcIsChecked)
                {
                    // Only the thousand-separator toggle triggers the parent's redraw. Any other
                    // named sender just moves the accordion.
                    await rtParentGraphicViewControl.switchHideThousandSeparator(rtGraphDef.HideThousandSeparator);
                }
                // Runs after the awaited redraw, so the accordion switches only once the parent
                // has finished.
                rtCtlAccordion.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Rebuilds the stacking combo's items for the current chart type. For pie, waterfall and
        /// line/area types only Standard is offered; for ABC charts, Standard and Stacked;
        /// otherwise all four.
        /// </summary>
        private void FillStackingTypeComboLocalized()
        {
            if (!rtInitOk)
            {
                return;
            }
            lblFormatStacking.FontSize = rtLabelFontSize;
            cmbFormatStacking.FontSize = rtLabelFontSize;
            cmbFormatStacking.Margin = new Thickness(5, 0, 0, 0);
            // Detached so that setting ItemsSource and SelectedIndex does not call the parent. It
            // is re-attached at the end on every path that gets past the rtInitOk check.
            cmbFormatStacking.SelectionChanged -= cmbFormatStacking_SelectionChanged;

            List<string> lcStackingComboItems = new List<string>();

            if (rtParentGraphicViewControl.IsPieType(rtGraphDef.ChartType) || rtParentGraphicViewControl.IsWaterfallType(rtGraphDef.ChartType) || rtParentGraphicViewControl.IsLineAreaType(rtGraphDef.ChartType))
            {
                lcStackingComboItems.Add(rtStackingTypeStandard);
            }
            else if (rtParentGraphicViewControl.IsAbcChart(rtAllPowerResult))
            {
                lcStackingComboItems.Add(rtStackingTypeStandard);
                lcStackingComboItems.Add(rtStackingTypeStacked);
            }
            else
            {
                lcStackingComboItems.Add(rtStackingTypeStandard);
                lcStackingComboItems.Add(rtStackingTypeStacked);
                lcStackingComboItems.Add(rtStackingTypeStacked100);
                lcStackingComboItems.Add(rtStackingTypeSideBySide);
            }

            // A new list is assigned on every call, which replaces the previous items entirely.
            cmbFormatStacking.ItemsSource = lcStackingComboItems;

            try
            {
                // The enum's integer value selects the item by position. For an ABC chart the list
                // is [Standard, Stacked], so values 0 and 1 select those two entries.
                cmbFormatStacking.SelectedIndex = (int)rtGraphDef.StackedChartType;
            }
            catch (Exception)
            {
                // Fallback if the assignment throws: the first item is selected and the
                // definition's stacking type is set to Stacked.
                cmbFormatStacking.SelectedIndex = 0;
                rtGraphDef.StackedChartType = PresGraphDef.EStackedChartType.Stacked;
            }
            cmbFormatStacking.SelectionChanged += cmbFormatStacking_SelectionChanged;
        }

        /// <summary>
        /// Public so the stacking combo's XAML can hook it. It awaits the parent's handling of the
        /// change before moving the accordion.
        /// </summary>
        public async void cmbFormatStacking_SelectionChanged(object pmSender, SelectionChangedEventArgs pmE)
        {
            await rtParentGraphicViewControl.cmbFormatStacking_SelectionChangedAsync(pmSender, pmE);
            rtCtlAccordion.SelectedIndex = 1;
        }

        /// <summary>
        /// Refills the position combo for the three-document layout. pmSetEnable controls whether
        /// IsEnabled is recomputed, which happens only when the style is ThreeDocuments.
        /// </summary>
        private void FillPos3Or5Localized(bool pmSetEnable, PresMultiDocDef.EMultiDocStyle pmMultiDocStyle = PresMultiDocDef.EMultiDocStyle.OneDocument)
        {
            if (!rtInitOk)
            {
                return;
            }

            lblPos3thOr5th.FontSize = rtLabelFontSize;

            // Detached so that clearing and reselecting does not call cmbPos3th_SelectionChanged
            // and, through it, the parent and the grid rows.
            cmbPos3th.SelectionChanged -= cmbPos3th_SelectionChanged;
            if (cmbPos3th.Items != null)
            {
                cmbPos3th.Items.Clear();
                // The item order fixes the index meaning: 0 Bottom, 1 Left, 2 Top, 3 Right.
                // LastOf3Or5Position, cmbPos3th_SelectionChanged and Init all depend on this
                // order.
                cmbPos3th.Items.Add(rtResBottom);
                cmbPos3th.Items.Add(rtResLeft);
                cmbPos3th.Items.Add(rtResTop);
                cmbPos3th.Items.Add(rtResRight);
                if (rtAllPowerResult.MultiDocDef != null)
                {
                    // The stored position is used directly as the index, so a stored value of 1
                    // selects Left.
                    cmbPos3th.SelectedIndex = rtAllPowerResult.MultiDocDef.LastOf3Or5Position;
                }
                else
                {
                    cmbPos3th.SelectedIndex = 0;
                }
            }

            cmbPos3th.SelectionChanged += cmbPos3th_SelectionChanged;

            if (pmSetEnable)
            {
                cmbPos3th.IsEnabled = pmMultiDocStyle == PresMultiDocDef.EMultiDocStyle.ThreeDocuments;
            }
        }

        /// <summary>
        /// Index 0 (Bottom) or 2 (Top) shows grid row 13. Index 1 (Left) or 3 (Right) shows row 14
        /// instead. The change is then forwarded to the parent.
        /// </summary>
        private void cmbPos3th_SelectionChanged(object pmSender, SelectionChangedEventArgs pmE)
        {
            bool lcShowHorAlignmentCombo = cmbPos3th.SelectedIndex == 0 || cmbPos3th.SelectedIndex == 2;
            EnableMultiDocCombos(lcShowHorAlignmentCombo);

            rtParentGraphicViewControl.cmbPos3th_SelectionChanged(pmSender, pmE);
            rtCtlAccordion.SelectedIndex = 1;
        }

        /// <summary>
        /// Switches between grid rows 13 and 14 so that exactly one is auto-sized and the other has
        /// zero height. The indexes must match the row layout of gridVisualisation in the XAML.
        /// </summary>
        private void EnableMultiDocCombos(bool pmShowHorAlignmentCombo)
        {
            if (pmShowHorAlignmentCombo)
            {
                gridVisualisation.RowDefinitions[13].Height = GridLength.Auto;
                gridVisualisation.RowDefinitions[14].Height = new GridLength(0);
            }
            else
            {
                gridVisualisation.RowDefinitions[13].Height = new GridLength(0);
                gridVisualisation.RowDefinitions[14].Height = GridLength.Auto;
            }
        }


        #region Chart Types

        /// <summary>
        /// Shared click handler for the chart-type toggle buttons. It maps the button name to an
        /// EChartType, updates the buttons, asks the parent to switch the chart, and then moves the
        /// accordion.
        /// </summary>
        private async void GraphType_Click(object pmSender, RoutedEventArgs e)
        {
            // Only the bar button's Click handler is detached here. It stays detached across the
            // awaited parent call and is re-attached at the end.
            GraphTypeBar.Click -= GraphType_Click;

            if (pmSender is ToggleButton lcBtn)
            {
                EChartType lcChartType = EChartType.None;
                // A name missing from this switch leaves None. The buttons then keep their state,
                // but None is still passed to the parent.
                switch (lcBtn.Name)
                {
                    case "GraphTypeBar":
                        lcChartType = EChartType.Bar;
                        break;
                    case "GraphTypeGantt":
                        lcChartType = EChartType.Gantt;
                        break;
                    case "GraphTypeLines":
                        lcChartType = EChartType.Line;
                        break;
                    case "GraphTypeStep":
                        lcChartType = EChartType.StepLine;
                        break;
                    case "GraphTypeCurve":
                        lcChartType = EChartType.SplineLine;
                        break;
                    case "GraphTypeCurveArea":
                        lcChartType = EChartType.SplineArea;
                        break;
                    case "GraphTypeArea":
                        lcChartType = EChartType.Area;
                        break;
                    case "GraphTypePie":
                        lcChartType = EChartType.Pie;
                        break;
                    case "GraphTypeDoughnut":
                        lcChartType = EChartType.Doughnut;
                        break;
                    case "GraphTypePyramid":
                        lcChartType = EChartType.Pyramid;
                        break;
                    case "GraphTypeFunnel":
                        lcChartType = EChartType.FunnelPlot;
                        break;
                    case "GraphTypeRadar":
                        // GraphTypeRadar maps to ScatterRadarLine and GraphTypeRadarline maps to
                        // Radar; the same applies to the polar pair. SetChartTypeButtons uses the
                        // reverse mapping, and the two must stay in step.
                        lcChartType = EChartType.ScatterRadarLine;
                        break;
                    case "GraphTypeRadarline":
                        lcChartType = EChartType.Radar;
                        break;
                    case "GraphTypePolar":
                        lcChartType = EChartType.Polar;
                        break;
                    case "GraphTypePolarline":
                        lcChartType = EChartType.ScatterPolarLine;
                        break;
                    case "GraphTypeWaterfall":
                        lcChartType = EChartType.Waterfall;
                        break;
                    case "GraphTypeWaterfallPlus":
                        lcChartType = EChartType.SignWaterfall;
                        break;
                    case "GraphTypePortfolio":
                        lcChartType = EChartType.Portfolio;
                        break;
                    case "GraphTypeBoxPlot":
                        lcChartType = EChartType.BoxPlot;
                        break;
                    case "GraphTypeSunburst":
                        lcChartType = EChartType.SunBurst;
                        break;
                }

                if (lcChartType != EChartType.None)
                {
                    SetChartTypeButtons(lcChartType);
                }

                await rtParentGraphicViewControl.ChartTypes_SelectionChangedAsync(lcChartType);
                rtCtlAccordion.SelectedIndex = 1;
            }
            GraphTypeBar.Click += GraphType_Click;
        }

        
        /// <summary>
        /// Dims every chart-type button except Bar and Gantt to 0.25 opacity through the view
        /// model. Used for ABC charts, where only those two stay enabled.
        /// </summary>
        private void SetCharttypeButtonsOpacityForABC()
        {
            ViewModel.ToggleButtonGraphTypeLinesOpacity = 0.25;
            ViewModel.ToggleButtonGraphTypeStepOpacity = 0.25;
            ViewModel.ToggleButtonGraphTypeCurveOpacity = 0.25;
            ViewModel.ToggleButtonGraphTypeAreaOpacity = 0.25;
            ViewModel.ToggleButtonGraphTypeCurveAreaOpacity = 0.25;
            ViewModel.ToggleButtonGraphTypePieOpacity = 0.25;
            ViewModel.ToggleButtonGraphTypeDoughnutOpacity = 0.25;
            ViewModel.ToggleButtonGraphTypePyramidOpacity = 0.25;
            ViewModel.ToggleButtonGraphTypeFunnelOpacity = 0.25;
            ViewModel.ToggleButtonGraphTypePolarOpacity = 0.25;
            ViewModel.ToggleButtonGraphTypePolarlineOpacity = 0.25;
            ViewModel.ToggleButtonGraphTypeRadarOpacity = 0.25;
            ViewModel.ToggleButtonGraphTypeRadarlineOpacity = 0.25;
            ViewModel.ToggleButtonGraphTypeWaterfallOpacity = 0.25;
            ViewModel.ToggleButtonGraphTypeWaterfallPlusOpacity = 0.25;
            ViewModel.ToggleButtonGraphTypeSunburstOpacity = 0.25;
            ViewModel.ToggleButtonGraphTypeBoxPlotOpacity = 0.25;
        }
        /// <summary>
        /// Recomputes the whole chart-type button group from one chart type. It resets all buttons,
        /// checks the matching one, applies the ABC restriction for Bar or Gantt, and then the
        /// combination or secondary-axis restriction.
        /// </summary>
        private void SetChartTypeButtons(EChartType pmChartType)
        {
            ResetAllChartTypeButtons();

            if (pmChartType == EChartType.Bar)
            {
                GraphTypeBar.IsChecked = true;
                // For an ABC chart showing Bar or Gantt, everything is disabled first, then Bar
                // and Gantt are re-enabled. Sunburst and BoxPlot are not covered by
                // EnableAllChartTypeButtons, so their enabled state is not changed here.
                if (rtParentGraphicViewControl.IsAbcChart(rtAllPowerResult))
                {
                    EnableAllChartTypeButtons(false);
                    GraphTypeBar.IsEnabled = true;
                    GraphTypeGantt.IsEnabled = true;
                    SetCharttypeButtonsOpacityForABC();

                }
            }
            else if (pmChartType == EChartType.Gantt)
            {
                GraphTypeGantt.IsChecked = true;
                if (rtParentGraphicViewControl.IsAbcChart(rtAllPowerResult))
                {
                    EnableAllChartTypeButtons(false);
                    GraphTypeBar.IsEnabled = true;
                    GraphTypeGantt.IsEnabled = true;
                    SetCharttypeButtonsOpacityForABC();
                }
            }
            else if (pmChartType == EChartType.Line)
            {
                GraphTypeLines.IsChecked = true;
            }
            else if (pmChartType == EChartType.StepLine)
            {
                GraphTypeStep.IsChecked = true;
            }
            else if (pmChartType == EChartType.SplineLine)
            {
                GraphTypeCurve.IsChecked = true;
            }
            else if (pmChartType == EChartType.SplineArea)
            {
                GraphTypeCurveArea.IsChecked = true;
            }
            else if (pmChartType == EChartType.Area)
            {
                GraphTypeArea.IsChecked = true;
            }
            else if (pmChartType == EChartType.Pie)
            {
                GraphTypePie.IsChecked = true;
            }
            else if (pmChartType == EChartType.Doughnut)
            {
                GraphTypeDoughnut.IsChecked = true;
            }
            else if (pmChartType == EChartType.Pyramid)
            {
                GraphTypePyramid.IsChecked = true;
            }
            else if (pmChartType == EChartType.FunnelPlot)
            {
                GraphTypeFunnel.IsChecked = true;
            }
            else if (pmChartType == EChartType.ScatterRadarLine)
            {
                GraphTypeRadar.IsChecked = true;
            }
            else if (pmChartType == EChartType.Radar)
            {
                GraphTypeRadarline.IsChecked = true;
            }
            else if (pmChartType == EChartType.Polar)
            {
                GraphTypePolar.IsChecked = true;
            }
            else if (pmChartType == EChartType.ScatterPolarLine)
            {
                GraphTypePolarline.IsChecked = true;
            }
            else if (pmChartType == EChartType.Waterfall)
            {
                GraphTypeWaterfall.IsChecked = true;
            }
            else if (pmChartType == EChartType.SignWaterfall)
            {
                GraphTypeWaterfallPlus.IsChecked = true;
            }
            else if (pmChartType == EChartType.SunBurst)
            {
                GraphTypeSunburst.IsChecked = true;
            }
            else if (pmChartType == EChartType.BoxPlot)
            {
                GraphTypeBoxPlot.IsChecked = true;
            }
            
            // Applied after the check state, so it can disable a button that was just checked,
            // such as Gantt or a pie or radar type.
            bool lcCombiChart = GeneralHelper.IsCombinationUltimateChartGenerally(rtAllPowerResult);
            if (rtGraphDef.SecondaryYaxis || lcCombiChart)
            {
                EnableForCombiGraphAndSecondaryYAxisChartTypeButtons(false);
            }
        }
        

        /// <summary>
        /// Unchecks all nineteen toggle buttons, restores full opacity in the view model and
        /// re-enables the groups covered by EnableAllChartTypeButtons. This gives
        /// SetChartTypeButtons a clean starting state.
        /// </summary>
        private void ResetAllChartTypeButtons()
        {
            GraphTypeBar.IsChecked = false;
            GraphTypeGantt.IsChecked = false;
            GraphTypeLines.IsChecked = false;
            GraphTypeStep.IsChecked = false;
            GraphTypeCurve.IsChecked = false;
            GraphTypeCurveArea.IsChecked = false;
            GraphTypeArea.IsChecked = false;
            GraphTypePie.IsChecked = false;
            GraphTypeDoughnut.IsChecked = false;
            GraphTypePyramid.IsChecked = false;
            GraphTypeFunnel.IsChecked = false;
            GraphTypeRadar.IsChecked = false;
            GraphTypeRadarline.IsChecked = false;
            GraphTypePolar.IsChecked = false;
            GraphTypePolarline.IsChecked = false;
            GraphTypeWaterfall.IsChecked = false;
            GraphTypeWaterfallPlus.IsChecked = false;
            GraphTypeSunburst.IsChecked = false;
            GraphTypeBoxPlot.IsChecked = false;
            ViewModel.ToggleButtonGraphTypeCurveOpacity = 1; 
            ViewModel.ToggleButtonGraphTypeAreaOpacity = 1;    
            ViewModel.ToggleButtonGraphTypeBarOpacity= 1;      
            ViewModel.ToggleButtonGraphTypeCurveAreaOpacity= 1;
            ViewModel.ToggleButtonGraphTypeDoughnutOpacity= 1; 
            ViewModel.ToggleButtonGraphTypeFunnelOpacity= 1;   
            ViewModel.ToggleButtonGraphTypeGanttOpacity= 1;    
            ViewModel.ToggleButtonGraphTypeLinesOpacity= 1;    
            ViewModel.ToggleButtonGraphTypePieOpacity= 1;      
            ViewModel.ToggleButtonGraphTypePolarOpacity= 1;    
            ViewModel.ToggleButtonGraphTypePolarlineOpacity= 1;
            ViewModel.ToggleButtonGraphTypePyramidOpacity= 1;  
            ViewModel.ToggleButtonGraphTypeRadarOpacity= 1;    
            ViewModel.ToggleButtonGraphTypeRadarlineOpacity= 1;
            ViewModel.ToggleButtonGraphTypeStepOpacity= 1;     
            ViewModel.ToggleButtonGraphTypeWaterfallOpacity= 1;
            ViewModel.ToggleButtonGraphTypeWaterfallPlusOpacity= 1;
            ViewModel.ToggleButtonGraphTypeSunburstOpacity= 1;
            ViewModel.ToggleButtonGraphTypeBoxPlotOpacity= 1;

            EnableAllChartTypeButtons(true);
        }

        /// <summary>
        /// Covers Bar through Area plus the pie, radar, polar and waterfall group. Sunburst and
        /// BoxPlot are outside it.
        /// </summary>
        private void EnableAllChartTypeButtons(bool pmEnableIt)
        {
            GraphTypeBar.IsEnabled = pmEnableIt;
            GraphTypeGantt.IsEnabled = pmEnableIt;
            GraphTypeLines.IsEnabled = pmEnableIt;
            GraphTypeStep.IsEnabled = pmEnableIt;
            GraphTypeCurve.IsEnabled = pmEnableIt;
            GraphTypeCurveArea.IsEnabled = pmEnableIt;
            GraphTypeArea.IsEnabled = pmEnableIt;
            EnablePieRadarWaterfallChartTypeButtons(pmEnableIt);
        }


        private void EnablePieRadarWaterfallChartTypeButtons(bool pmEnableIt)
        {
            GraphTypePie.IsEnabled = pmEnableIt;
            GraphTypeDoughnut.IsEnabled = pmEnableIt;
            GraphTypePyramid.IsEnabled = pmEnableIt;
            GraphTypeFunnel.IsEnabled = pmEnableIt;
            GraphTypeRadar.IsEnabled = pmEnableIt;
            GraphTypeRadarline.IsEnabled = pmEnableIt;
            GraphTypePolar.IsEnabled = pmEnableIt;
            GraphTypePolarline.IsEnabled = pmEnableIt;
            GraphTypeWaterfall.IsEnabled = pmEnableIt;
            GraphTypeWaterfallPlus.IsEnabled = pmEnableIt;
        }

        /// <summary>
        /// Disables or enables Gantt, CurveArea and the pie, radar, polar and waterfall group,
        /// leaving Bar, Lines, Step, Curve and Area as they are.
        /// </summary>
        private void EnableForCombiGraphAndSecondaryYAxisChartTypeButtons(bool pmEnableIt)
        {
            GraphTypeGantt.IsEnabled = pmEnableIt;
            GraphTypeCurveArea.IsEnabled = pmEnableIt;
            EnablePieRadarWaterfallChartTypeButtons(pmEnableIt);
        }

        #endregion Chart Types

        #region MultiDocCharts

        /// <summary>
        /// Switches the multi-document layout. The UI is updated first, then the parent is asked to
        /// apply the change, and the UI is put back to the previous layout if the parent refuses.
        /// </summary>
        private async void GraphMultiDoc_Click(object pmSender, RoutedEventArgs e)
        {
            if (pmSender is ToggleButton lcBtn)
            {
                Logger.LogDebug("GraphMultiDoc_Click ButtonName = " + lcBtn.Name);
                // The previous layout is read from the definition before anything changes, so it
                // can be passed to the parent and used to roll back. A missing definition counts
                // as OneDocument.
                PresMultiDocDef.EMultiDocStyle lcMultiDocStyleBefore = PresMultiDocDef.EMultiDocStyle.OneDocument;
                if (rtAllPowerResult.MultiDocDef != null)
                {
                    lcMultiDocStyleBefore = (PresMultiDocDef.EMultiDocStyle)rtAllPowerResult.MultiDocDef.MultiDocStyle;
                }

                PresMultiDocDef.EMultiDocStyle lcMultiDocStyle = PresMultiDocDef.EMultiDocStyle.OneDocument;
                bool lcShowHorAlignmentCombo = false;

                // Only GraphMultiDoc3 (ThreeDocuments) asks for row 13; every other layout shows
                // row 14.
                switch (lcBtn.Name)
                {
                    case "GraphMultiDoc1":
                        lcMultiDocStyle = PresMultiDocDef.EMultiDocStyle.OneDocument;
                        break;
                    case "GraphMultiDoc2H":
                        lcMultiDocStyle = PresMultiDocDef.EMultiDocStyle.TwoDocumentsHorizontal;
                        break;
                    case "GraphMultiDoc2V":
                        lcMultiDocStyle = PresMultiDocDef.EMultiDocStyle.TwoDocumentsVertical;
                        break;
                    case "GraphMultiDoc3":
                        lcMultiDocStyle = PresMultiDocDef.EMultiDocStyle.ThreeDocuments;
                        lcShowHorAlignmentCombo = true;
                        break;
                    case "GraphMultiDoc4":
                        lcMultiDocStyle = PresMultiDocDef.EMultiDocStyle.FourDocumentsMatrix;
                        break;
                    case "GraphMultiDoc5":
                        lcMultiDocStyle = PresMultiDocDef.EMultiDocStyle.FiveDocumentsMatrix;
                        break;
                    case "GraphMultiDoc6":
                        lcMultiDocStyle = PresMultiDocDef.EMultiDocStyle.SixDocumentsMatrix;
                        break;
                }

                SetMultiDocButtons(lcMultiDocStyle);
                SetMultiDocCombos(lcMultiDocStyle);
                EnableMultiDocCombos(lcShowHorAlignmentCombo);

                Logger.LogDebug("GraphMultiDoc_Click -> MultiChartTypes_SelectionChangedAsync");
                // The parent receives both the old and the new layout and returns whether it
                // applied the change.
                bool lcResultOK = await rtParentGraphicViewControl.MultiChartTypes_SelectionChangedAsync(lcMultiDocStyleBefore, lcMultiDocStyle);
                Logger.LogDebug("GraphMultiDoc_Click <- MultiChartTypes_SelectionChangedAsync");
                // Rollback happens either when the parent's rtResetMultiChartTypeButton flag is
                // set or when the call returned false. Buttons and combos go back to the previous
                // layout, and the accordion still moves afterwards.
                if (rtParentGraphicViewControl.rtResetMultiChartTypeButton || !lcResultOK)
                {
                    SetMultiDocButtons(lcMultiDocStyleBefore);
                    SetMultiDocCombos(lcMultiDocStyleBefore);
                    EnableMultiDocCombos(lcShowHorAlignmentCombo);
                }
                rtCtlAccordion.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Unchecks all seven layout buttons and then checks the one for the given style. A style
        /// not listed leaves them all unchecked.
        /// </summary>
        private void SetMultiDocButtons(PresMultiDocDef.EMultiDocStyle pmMultiDocStyle)
        {
            ResetAllMultiDocButtons();

            if (pmMultiDocStyle == PresMultiDocDef.EMultiDocStyle.OneDocument)
            {
                GraphMultiDoc1.IsChecked = true;
            }
            else if (pmMultiDocStyle == PresMultiDocDef.EMultiDocStyle.TwoDocumentsHorizontal)
            {
                GraphMultiDoc2H.IsChecked = true;
            }
            else if (pmMultiDocStyle == PresMultiDocDef.EMultiDocStyle.TwoDocumentsVertical)
            {
                GraphMultiDoc2V.IsChecked = true;
            }
            else if (pmMultiDocStyle == PresMultiDocDef.EMultiDocStyle.ThreeDocuments)
            {
                GraphMultiDoc3.IsChecked = true;
            }
            else if (pmMultiDocStyle == PresMultiDocDef.EMultiDocStyle.FourDocumentsMatrix)
            {
                GraphMultiDoc4.IsChecked = true;
            }
            else if (pmMultiDocStyle == PresMultiDocDef.EMultiDocStyle.FiveDocumentsMatrix)
            {
                GraphMultiDoc5.IsChecked = true;
            }
            else if (pmMultiDocStyle == PresMultiDocDef.EMultiDocStyle.SixDocumentsMatrix)
            {
                GraphMultiDoc6.IsChecked = true;
            }
        }

        private void ResetAllMultiDocButtons()
        {
            GraphMultiDoc1.IsChecked = false;
            GraphMultiDoc2H.IsChecked = false;
            GraphMultiDoc2V.IsChecked = false;
            GraphMultiDoc4.IsChecked = false;
            GraphMultiDoc6.IsChecked = false;
            GraphMultiDoc3.IsChecked = false;
            GraphMultiDoc5.IsChecked = false;
        }

        /// <summary>
        /// Shows the three-document panels (position, horizontal and vertical alignment) and
        /// refills their combos only for ThreeDocuments. Any other layout collapses the panels to
        /// zero height.
        /// </summary>
        private void SetMultiDocCombos(PresMultiDocDef.EMultiDocStyle pmMultiDocStyle)
        {
            lblMultiDoc.FontSize = rtLabelFontSize;

            if (pmMultiDocStyle == PresMultiDocDef.EMultiDocStyle.ThreeDocuments)
            {
                // A Height of NaN means auto-size in WPF, so the panels take their natural height.
                spPos3.Height = double.NaN;
                spHorizontalAlignment3.Height = double.NaN;
                spVerticalAlignment3.Height = double.NaN;
                FillPos3Or5Localized(true, pmMultiDocStyle);
            }
            else
            {
                spPos3.Height = 0;
                spHorizontalAlignment3.Height = 0;
                spVerticalAlignment3.Height = 0;
            }

            // Because of this check the alignment fills only ever receive ThreeDocuments, so they
            // always enable their combos.
            if (pmMultiDocStyle == PresMultiDocDef.EMultiDocStyle.ThreeDocuments)
            {
                FillHorAlignment3Localized(true, pmMultiDocStyle);
                FillVerAlignment3Localized(true, pmMultiDocStyle);
            }
            else
            {
                spPos3.Height = 0;
                spHorizontalAlignment3.Height = 0;
            }
        }

        /// <summary>
        /// Refills the horizontal alignment combo with Left, Center, Right, Stretch (indexes 0 to
        /// 3). It selects the stored HorizontalAlignment, or index 1 (Center) when there is no
        /// multi-document definition.
        /// </summary>
        private void FillHorAlignment3Localized(bool pmSetEnable, PresMultiDocDef.EMultiDocStyle pmMultiDocStyle = PresMultiDocDef.EMultiDocStyle.OneDocument)
        {
            if (!rtInitOk)
            {
                return;
            }
            lblHorAlignment3th.FontSize = rtLabelFontSize;

            cmbHorAlignment3th.SelectionChanged -= cmbHorAlignment3th_SelectionChanged;
            if (cmbHorAlignment3th.Items != null)
            {
                cmbHorAlignment3th.Items.Clear();
                cmbHorAlignment3th.Items.Add(rtResLeft);
                cmbHorAlignment3th.Items.Add(rtResCenter);
                cmbHorAlignment3th.Items.Add(rtResRight);
                cmbHorAlignment3th.Items.Add(rtResStretch);
                if (rtAllPowerResult.MultiDocDef != null)
                {
                    cmbHorAlignment3th.SelectedIndex = rtAllPowerResult.MultiDocDef.HorizontalAlignment;
                }
                else
                {
                    cmbHorAlignment3th.SelectedIndex = 1;
                }
            }

            cmbHorAlignment3th.SelectionChanged += cmbHorAlignment3th_SelectionChanged;

            if (pmSetEnable)
            {
                cmbHorAlignment3th.IsEnabled = pmMultiDocStyle == PresMultiDocDef.EMultiDocStyle.ThreeDocuments;
                // Collapses grid row 9 whenever enablement is recomputed, whatever style is
                // passed.
                gridVisualisation.RowDefinitions[9].Height = new GridLength(0);
            }
        }

        /// <summary>
        /// Refills the vertical alignment combo. With a definition it offers Top, Center, Bottom,
        /// Stretch and selects the stored VerticalAlignment by index.
        /// </summary>
        private void FillVerAlignment3Localized(bool pmSetEnable, PresMultiDocDef.EMultiDocStyle pmMultiDocStyle = PresMultiDocDef.EMultiDocStyle.OneDocument)
        {
            if (!rtInitOk)
            {
                return;
            }
            lblVerAlignment3th.FontSize = rtLabelFontSize;

            cmbVerAlignment3th.SelectionChanged -= cmbVerAlignment3th_SelectionChanged;
            if (cmbVerAlignment3th.Items != null)
            {
                cmbVerAlignment3th.Items.Clear();
                if (rtAllPowerResult.MultiDocDef != null)
                {
                    cmbVerAlignment3th.Items.Add(rtResTop);
                    cmbVerAlignment3th.Items.Add(rtResCenter);
                    cmbVerAlignment3th.Items.Add(rtResBottom);
                    cmbVerAlignment3th.Items.Add(rtResStretch);
                    cmbVerAlignment3th.SelectedIndex = rtAllPowerResult.MultiDocDef.VerticalAlignment;
                }
                else
                {
                    // Without a definition the only item is Stretch, selected at index 0.
                    cmbVerAlignment3th.Items.Add(rtResStretch);
                    cmbVerAlignment3th.SelectedIndex = 0;
                }
            }

            cmbVerAlignment3th.SelectionChanged += cmbVerAlignment3th_SelectionChanged;

            if (pmSetEnable)
            {
                cmbVerAlignment3th.IsEnabled = pmMultiDocStyle == PresMultiDocDef.EMultiDocStyle.ThreeDocuments;
            }
        }

        /// <summary>
        /// Both alignment handlers forward the change to the parent unchanged and then move the
        /// accordion.
        /// </summary>
        private void cmbHorAlignment3th_SelectionChanged(object pmSender, SelectionChangedEventArgs pmE)
        {
            rtParentGraphicViewControl.cmbHorAlignment3th_SelectionChanged(pmSender, pmE);
            rtCtlAccordion.SelectedIndex = 1;
        }

        private void cmbVerAlignment3th_SelectionChanged(object pmSender, SelectionChangedEventArgs pmE)
        {
            rtParentGraphicViewControl.cmbVerAlignment3th_SelectionChanged(pmSender, pmE);
            rtCtlAccordion.SelectedIndex = 1;
        }

        #endregion MultiDocCharts

        /// <summary>
        /// Re-syncs the chart-type buttons from the current graph definition. Before Init,
        /// rtGraphDef is null and the call does nothing.
        /// </summary>
        public void ActualizeChartButtons()
        {
            if (rtGraphDef != null)
            {
                SetChartTypeButtons(rtGraphDef.ChartType);
            }
        }

        #region IDisposable implementation

        /// <summary>
        /// Releases the owned handle and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Owned by this control and released only through Dispose.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        private bool rtDisposed;

        /// <summary>
        /// rtDisposed makes repeated calls return immediately, so the handle is released once.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                rtHandle.Dispose();
            }

            rtDisposed = true;
        }

        #endregion
    }
}
