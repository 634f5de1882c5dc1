/*
 * Hosts a sidebar panel where the user picks a comparison mode for a chart, edits the compared
 * elements in a dialog and sets a dimension ratio, then pushes each change to the parent
 * GraphicViewControl. Init must run first: it stores the result, helper and cube and queues
 * FillOptions on the dispatcher, and LabelFontSize should already be set because Init copies it.
 * User input arrives through the combo box, the config button and the numeric box. All three share
 * the ComparisonElements list on allPowerResult.TempDataSource. The rtHandlerBusy flag and
 * temporary detaching of the SelectionChanged handler stop programmatic selection changes from
 * re-entering the handlers. savedComparisonElements keeps a copy of the list so a cancelled dialog
 * can restore it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using CalvoVia.MetaInfos;
using Syncfusion.Windows.Controls.Layout;
using Unity;
using GalmeVo.WPF.Localization;



namespace SolriNia.WPF.GraphicSidebar
{
    public partial class GraphSidebarComparisonControl : UserControl, IDisposable
    {
        #region Private Member

        /// <summary>
        /// Combo box indices that have a configuration dialog: 2 is YearShift, 4 is Scenario and 5
        /// is Vip, matching the index mapping in SetComparisonButtonsChecked.
        /// SetComparisonButtonEnabled only enables the config button for these.
        /// </summary>
        private readonly int[] AllowedStates = { 2, 4, 5 };
        private readonly IDispatcherHelper _dispatcher;
        private readonly IWcfConnector _wcfConnector;
        /// <summary>
        /// Static, like starCube and allPowerResult, so every instance of this control shares one
        /// value. The static GetDefaultComparisonElements reads them, and the latest Init call
        /// replaces them for all instances.
        /// </summary>
        private static IStarHelper rtStarHelper;
        private static StarCube starCube;
        private double rtLabelFontSize;

        private GraphicViewControl rtParentGraphicViewControl;
        private SfAccordion rtCtlAccordion;
        private static AllPowerResult allPowerResult;
        /// <summary>
        /// Guard flag. While it is true, SelectionChanged, ValueChanged and the async selection
        /// handlers return at once, so programmatic changes made during Localize or a running
        /// handler are not treated as user input.
        /// </summary>
        private bool rtHandlerBusy;
        /// <summary>
        /// Set when a comparison dialog was accepted with at least two elements, or when existing
        /// elements are applied directly. Callers read it after ShowComparisonDialog to decide
        /// whether to apply the new comparison or revert.
        /// </summary>
        private bool rtContentChanged;
        /// <summary>
        /// Copy of the comparison list taken by CheckIfClearComparisonElements before it clears the
        /// list. The selection handlers restore it and reset it to null when the dialog produces no
        /// change.
        /// </summary>
        private List<StarSubsetElement> savedComparisonElements;
        /// <summary>
        /// Set when the dialog was cancelled or returned fewer than two elements. The Scenario and
        /// Vip handlers only revert the combo box when this is true.
        /// </summary>
        private bool rtContentComparisonAbort;
        /// <summary>
        /// Display text of the combo item that was selected before the current change.
        /// RevertToPreviousComboboxSelection matches it against localized labels to restore the old
        /// mode.
        /// </summary>
        private string previousComboboxSelection;

        private bool rtDisposed;
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        #endregion Private Member


        public GraphSidebarComparisonControl()
        {
            InitializeComponent();
            // Both services come from the shared container, so the container must be configured
            // before this control is constructed.
            _wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>();
            _dispatcher = StaticInstances.Container.Resolve<IDispatcherHelper>();

            // With the white-foreground setting, the three input controls get an explicit white
            // background.
            if (_wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
            {
                var lcBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);

                cmbComparisonTypes.Background = lcBackground;
                btnConfigComparison.Background = lcBackground;
                nupdComparisonDimRatio.Background = lcBackground;
            }
        }

        #region Properties

        /// <summary>
        /// Write-only and backed by a static field, so setting it on one instance changes the
        /// result seen by all instances.
        /// </summary>
        public AllPowerResult AllPowerResult { set => allPowerResult = value; }

        /// <summary>
        /// Only stored here. Init and FillOptions copy it into the label and combo box font sizes,
        /// so it has to be set before Init to take effect.
        /// </summary>
        public double LabelFontSize { set => rtLabelFontSize = value; }

        #endregion Properties


        #region Methods

        #region Init and setup

        /// <summary>
        /// Initialization before Showing comparision options
        /// </summary>
        /// <param name="pmParentGraphicViewControl">Parent GraphicViewControl</param>
        /// <param name="pmAccordion">Chart control</param>
        public void Init(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, GraphicViewControl pmParentGraphicViewControl,
            SfAccordion pmAccordion)
        {
            // These three statics are replaced on every Init. starCube is derived from the result
            // through the helper, so both arguments must belong to the same data.
            allPowerResult = pmAllPowerResult;
            rtStarHelper = pmStarHelper;
            starCube = pmStarHelper.GetStarCube(pmAllPowerResult);

            // FillOptions and GetComparisonOptions read GraphDef.SfComparisonDimRatio, so a
            // missing GraphDef is created here to keep those reads from failing.
            if (pmAllPowerResult.GraphDef == null)
            {
                pmAllPowerResult.GraphDef = new PresGraphDef();
            }

            rtParentGraphicViewControl = pmParentGraphicViewControl;
            rtCtlAccordion = pmAccordion;

            lblComparisonDimRatio.FontSize = rtLabelFontSize;

            // FillOptions touches WPF controls, so it is queued through the dispatcher helper
            // rather than called directly.
            _dispatcher.Run(FillOptions);
        }


        private void FillOptions()
        {
            //font size of comparison content
            cmbComparisonTypes.FontSize = rtLabelFontSize;
            cmbComparisonTypes.Width = 130;
            // rtHandlerBusy is false here, so this can raise ValueChanged. The handler then finds
            // the same integer value as GraphDef, GetComparisonOptions returns false, and nothing
            // is sent to the parent.
            nupdComparisonDimRatio.Value = allPowerResult.GraphDef.SfComparisonDimRatio;

            // Comparison settings are only editable for bar or Gantt chart types. When they are
            // not, Localize also forces the combo box back to index 0.
            bool lcAllowComparison = rtParentGraphicViewControl.IsBarOrGantType(allPowerResult.GraphDef.ChartType);
            cmbComparisonTypes.IsEnabled = lcAllowComparison;
            lblComparisonDimRatio.IsEnabled = lcAllowComparison;
            btnConfigComparison.IsEnabled = lcAllowComparison;

            // The config button text gets a highlight colour when comparison data already exists:
            // either stored comparison elements or a previous-period or previous-year data option.
            // Otherwise the text is black.
            if (allPowerResult.TempDataSource.ComparisonElements?.Count > 0 ||
                allPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DatasetPrevPeriod) ||
                allPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DatasetPrevYear))
            {
                btnConfigComparison.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 13, 120, 170));
            }
            else
            {
                btnConfigComparison.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 0, 0));
            }

            // The count label is filled only when StarAttributes is a non-empty
            // List<StarAttribute>. If ComparisonElements is null, the interpolated count is empty
            // and only the localized word remains.
            if ((allPowerResult.TempDataSource.StarAttributes as List<StarAttribute>)?.Count > 0)
            {
                lblComparisonCount.Text = $"{allPowerResult.TempDataSource.ComparisonElements?.Count} {"chosen".GetLocalized()}";
            }
            else
            {
                lblComparisonCount.Text = "";
            }

            Localize(lcAllowComparison);
        }


        /// <summary>
        /// Localize this control
        /// </summary>
        /// <param name="pmAllowComparison">allow comparison</param>
        public void Localize(bool pmAllowComparison = true)
        {
            // The flag stays set while the combo box is refilled and its index is possibly reset,
            // so the SelectionChanged and ValueChanged handlers ignore these programmatic changes.
            rtHandlerBusy = true;

            GeneralHelper.FillComparisonItemsLocaliced(allPowerResult.TempDataSource.AnalysisOptions.DataOptions, cmbComparisonTypes,
                                                       btnConfigComparison);

            if (!pmAllowComparison)
            {
                cmbComparisonTypes.SelectedIndex = 0;
            }

            // The ratio box is only meaningful when a comparison mode other than index 0 (None) is
            // selected.
            nupdComparisonDimRatio.IsEnabled = cmbComparisonTypes.SelectedIndex != 0;

            rtHandlerBusy = false;
        }

        #endregion Init and setup


        #region Store values to innner classes

        public bool GetComparisonOptions()
        {
            // Value is a nullable double, so it is boxed and converted with
            // Convert.ToInt32(object). Null becomes 0 and halves round to the nearest even number,
            // for example 2.5 becomes 2 and 3.5 becomes 4.
            var lcSfComparisonDimRatio = Convert.ToInt32(nupdComparisonDimRatio.Value);
            // Returns true and writes GraphDef only when the integer ratio differs from the stored
            // one. This lets the ValueChanged handler skip redundant updates.
            if (lcSfComparisonDimRatio != allPowerResult.GraphDef.SfComparisonDimRatio)
            {
                allPowerResult.GraphDef.SfComparisonDimRatio = lcSfComparisonDimRatio;
                return true;
            }

            return false;
        }

        #endregion Store values to innner classes

        #region Event handling
        /// <summary>
        /// Reopens the dialog for the current mode. Indices other than 2, 4 and 5 have no dialog
        /// and only reset the accordion.
        /// </summary>
        private async void btnConfigComparison_Click(object pmSender, RoutedEventArgs pmE)
        {
            if (cmbComparisonTypes.SelectedIndex == 2)
            {
                await ConfigComparisonPrevYearPlus();
            }
            else if (cmbComparisonTypes.SelectedIndex == 4)
            {
                await ConfigComparisonScenario();
            }
            else if (cmbComparisonTypes.SelectedIndex == 5)
            {
                await ConfigComparisonPap();
            }

            // Index 3 of the accordion is reselected after every comparison action, so the
            // comparison section stays open.
            rtCtlAccordion.SelectedIndex = 3;
        }


        #region Dialog handling

        /// <summary>
        /// Keeps the current comparison list only if its first entry belongs to a dimension of the
        /// requested type. Otherwise it backs up the list and clears it, so a dialog for a
        /// different dimension does not start with foreign elements.
        /// </summary>
        private void CheckIfClearComparisonElements(EStarDimType pmDimTypeIn)
        {
            if (allPowerResult.TempDataSource.ComparisonElements != null && allPowerResult.TempDataSource.ComparisonElements.Count > 0)
            {
                var lcElement = allPowerResult.TempDataSource.ComparisonElements[0].Element;

                // Without a resolved Element, the dimension type is looked up through DimId. This
                // only happens when ElementId splits into exactly two dot-separated parts; any
                // other shape falls through to backup and clear.
                if (lcElement == null)
                {
                    var lcSubsetElement = allPowerResult.TempDataSource.ComparisonElements[0];
                    var lcArr = lcSubsetElement?.ElementId.Split('.');

                    if (lcArr != null && lcArr.Length == 2)
                    {
                        var lcDim = rtStarHelper.GetDimFromDimId(lcSubsetElement.DimId);

                        if (lcDim != null && lcDim.Type == pmDimTypeIn)
                        {
                            // The list matches the requested type and is kept. The flag is set
                            // here, but ShowComparisonDialog resets it at its start.
                            rtContentChanged = true;
                            return;
                        }
                    }

                    // The clone keeps the backup independent of the list that is cleared next, so
                    // a later restore can bring the elements back.
                    savedComparisonElements = ProtobufHelper.Clone(allPowerResult.TempDataSource.ComparisonElements);
                    allPowerResult.TempDataSource.ComparisonElements.Clear();
                }
                else
                {
                    // An element with no Dim is kept as it is; only a known, different dimension
                    // type causes the list to be backed up and cleared.
                    if (lcElement.Dim != null && lcElement.Dim.Type != pmDimTypeIn)
                    {
                        savedComparisonElements = ProtobufHelper.Clone(allPowerResult.TempDataSource.ComparisonElements);
                        allPowerResult.TempDataSource.ComparisonElements.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// With at least two entries, compares the first two IDs, falling back to Element.ID when
        /// ElementId is empty. If they are equal and the first entry has extensions, that first
        /// entry is removed, so the Vip dialog, which allows at most two, does not start with the
        /// same element twice.
        /// </summary>
        private void CheckVipElements()
        {
            // Incorrect VIP state, fix it
            if (allPowerResult.TempDataSource.ComparisonElements?.Count >= 2)
            {
                var lcEle0 = allPowerResult.TempDataSource.ComparisonElements[0].ElementId;
                var lcEle1 = allPowerResult.TempDataSource.ComparisonElements[1].ElementId;

                if (string.IsNullOrEmpty(lcEle0) && allPowerResult.TempDataSource.ComparisonElements[0].Element != null)
                {
                    lcEle0 = allPowerResult.TempDataSource.ComparisonElements[0].Element.ID;
                }

                if (string.IsNullOrEmpty(lcEle1) && allPowerResult.TempDataSource.ComparisonElements[1].Element != null)
                {
                    lcEle1 = allPowerResult.TempDataSource.ComparisonElements[1].Element.ID;
                }

                if (lcEle0 != null && lcEle1 != null && lcEle0.Equals(lcEle1) && allPowerResult.TempDataSource.ComparisonElements[0].Extensions != null &&
                    allPowerResult.TempDataSource.ComparisonElements[0].Extensions.Count > 0)
                {
                    allPowerResult.TempDataSource.ComparisonElements.RemoveAt(0);
                }
            }
        }


        /// <summary>
        /// Button path for YearShift: clears foreign elements, shows the dialog and, on change,
        /// applies YearShift with history and recalculation.
        /// </summary>
        private async Task ConfigComparisonPrevYearPlus()
        {
            CheckIfClearComparisonElements(EStarDimType.YearShift);

            await ShowComparisonDialog(EStarComparison.YearShift);

            if (rtContentChanged)
            {
                // With a null list, the lifted comparison null < 2 is false, so that case takes
                // the YearShift branch.
                if (allPowerResult.TempDataSource.ComparisonElements?.Count < 2)
                {
                    await SetComparisonButtonsChecked(EStarComparison.None);
                }
                else
                {
                    await SetComparisonButtonsChecked(EStarComparison.YearShift);
                }
            }
        }


        /// <summary>
        /// Shows the element selection dialog for one comparison type and writes the outcome to
        /// ComparisonElements. It reports the outcome through rtContentChanged and
        /// rtContentComparisonAbort. If no matching dimension is found, no dialog appears and both
        /// flags stay false.
        /// </summary>
        private async Task ShowComparisonDialog(EStarComparison pmComparisonType)
        {
            Logger.LogDebug($"START ShowComparisonDialog ComparisonType='{pmComparisonType}");

            rtContentChanged = false;
            rtContentComparisonAbort = false;

            using (ComparisonControl lcComparisonControl = new ComparisonControl())
            {
                // No limit for YearShift and Scenario. Only Vip caps the selection at two
                // elements.
                var lcMaxAllowedElements = int.MaxValue;
                StarDim lcStarDim = null;
                var lcTitle = "";

                switch (pmComparisonType)
                {
                    case EStarComparison.YearShift:
                        lcStarDim = rtStarHelper.GetDimFromDimType(starCube, EStarDimType.YearShift);
                        lcTitle = "ElementSelectionPrevYearPlus".GetLocalized();
                        break;

                    case EStarComparison.Scenario:
                        lcStarDim = rtStarHelper.GetDimFromDimType(starCube, EStarDimType.Version);
                        lcTitle = "ElementSelectionScenario".GetLocalized();
                        break;

                    case EStarComparison.Vip:
                        lcStarDim = rtStarHelper.GetDimFromDimType(starCube, EStarDimType.Version);
                        lcTitle = "ElementSelectionVIP".GetLocalized();
                        CheckVipElements();
                        lcMaxAllowedElements = 2;
                        break;
                }

                if (lcStarDim != null)
                {
                    // Dimension elements can be loaded lazily, so metadata is fetched before the
                    // dialog needs the element list.
                    if (lcStarDim.Elements == null)
                    {
                        lcStarDim = await rtStarHelper.AssureMetaData(lcStarDim);

                    }

                    lcComparisonControl.ComparisonTypeTitle = lcTitle;
                    lcComparisonControl.Init(starCube, lcStarDim, rtStarHelper, allPowerResult.TempDataSource.ComparisonElements,
                                             lcMaxAllowedElements, pmComparisonType);

                    // Modal dialog of 900 by 500 with accept and cancel buttons. The result is
                    // read from the control before the using block disposes it.
                    var lcDrv = await StaticInstances.Container.Resolve<IDialogService>().ShowDialogWithResultAsync(lcComparisonControl, "AcceptChanges".GetLocalized(), "cancel".GetLocalized(), 900, 500);

                    if (lcDrv == DialogResult.OK)
                    {
                        allPowerResult.TempDataSource.ComparisonElements = lcComparisonControl.GetComparison();

                        // A comparison needs at least two elements. Entries without a resolved
                        // Element are resolved by ID, view and database when a dataset is present.
                        if (allPowerResult.TempDataSource.ComparisonElements.Count >= 2)
                        {
                            foreach (var lcComparisonElement in allPowerResult.TempDataSource.ComparisonElements)
                            {
                                if (lcComparisonElement.Element == null && allPowerResult.StarDataset != null)
                                {
                                    lcComparisonElement.Element =
                                        rtStarHelper.GetStarElement(lcComparisonElement.ElementId, lcComparisonElement.DimId.ViewId,
                                                                    allPowerResult.StarDataset.DatabaseName);
                                }
                            }

                            rtContentChanged = true;
                        }
                        else
                        {
                            // Fewer than two selected elements count as an abort. The list is
                            // emptied and the mode reset to None without a history entry.
                            rtContentComparisonAbort = true;
                            allPowerResult.TempDataSource.ComparisonElements.Clear();
                            await SetComparisonButtonsChecked(EStarComparison.None, false);
                        }
                    }
                    else
                    {
                        rtContentComparisonAbort = true;
                        // On cancel, the config button is re-enabled only if the combo box is on
                        // index 2, 4 or 5.
                        SetComparisonButtonEnabled();
                    }
                }
            }
            rtCtlAccordion.SelectedIndex = 3;

            Logger.LogDebug("END ShowComparisonDialog");
        }


        /// <summary>
        /// Moves the combo box to the index for the given type, using 0 None, 1 Ignore, 2
        /// YearShift, 3 PreviousPeriod, 4 Scenario and 5 Vip. It then tells the parent, passing the
        /// history and recalculation flags through. The config button is disabled first and
        /// re-enabled only for the three dialog types.
        /// </summary>
        private async Task SetComparisonButtonsChecked(EStarComparison pmComparisonType, bool setHistory = true, bool doRecalc = true)
        {
            Logger.LogDebug($"START SetComparisonButtonsChecked ComparisonType={pmComparisonType}");

            btnConfigComparison.IsEnabled = false;

            if (pmComparisonType == EStarComparison.None)
            {
                // Changing SelectedIndex can raise SelectionChanged. The selection-driven callers
                // avoid re-entry either through rtHandlerBusy or by detaching the handler around
                // this call.
                cmbComparisonTypes.SelectedIndex = 0;
                // None and Ignore pass null as the element list, so the parent receives no
                // elements for these modes.
                await rtParentGraphicViewControl.ComparisonTypesChangedAsync(EStarComparison.None, null, setHistory, doRecalc);
            }
            else if (pmComparisonType == EStarComparison.Ignore)
            {
                cmbComparisonTypes.SelectedIndex = 1;
                await rtParentGraphicViewControl.ComparisonTypesChangedAsync(EStarComparison.Ignore, null, setHistory, doRecalc);
            }
            else if (pmComparisonType == EStarComparison.YearShift)
            {
                cmbComparisonTypes.SelectedIndex = 2;
                SetComparisonButtonEnabled();
                Logger.LogDebug("-> rtParentViewControl.ComparisonTypesChanged");
                await rtParentGraphicViewControl.ComparisonTypesChangedAsync(pmComparisonType, allPowerResult.TempDataSource.ComparisonElements,
                                                                            setHistory, doRecalc);
                Logger.LogDebug("<- rtParentViewControl.ComparisonTypesChanged");
            }
            else if (pmComparisonType == EStarComparison.PreviousPeriod)
            {
                cmbComparisonTypes.SelectedIndex = 3;
                await rtParentGraphicViewControl.ComparisonTypesChangedAsync(EStarComparison.PreviousPeriod, allPowerResult.TempDataSource.ComparisonElements,
                                                                            setHistory, doRecalc);
            }
            else if (pmComparisonType == EStarComparison.Scenario)
            {
                cmbComparisonTypes.SelectedIndex = 4;
                SetComparisonButtonEnabled();
                await rtParentGraphicViewControl.ComparisonTypesChangedAsync(EStarComparison.Scenario, allPowerResult.TempDataSource.ComparisonElements,
                                                                            setHistory, doRecalc);
            }
            else if (pmComparisonType == EStarComparison.Vip)
            {
                cmbComparisonTypes.SelectedIndex = 5;
                SetComparisonButtonEnabled();
                await rtParentGraphicViewControl.ComparisonTypesChangedAsync(EStarComparison.Vip, allPowerResult.TempDataSource.ComparisonElements,
                                                                            setHistory, doRecalc);
            }
            rtCtlAccordion.SelectedIndex = 3;
            Logger.LogDebug("END SetComparisonButtonsChecked");
        }


        /// <summary>
        /// Maps the stored display text back to a mode by comparing it with each localized label,
        /// then reapplies that mode without history or recalculation. Text that matches no label
        /// leaves everything unchanged.
        /// </summary>
        private async Task RevertToPreviousComboboxSelection()
        {
            if (previousComboboxSelection.Equals("ComparisonNone".GetLocalized()))
            {
                await SetComparisonButtonsChecked(EStarComparison.None, false, false);
            }
            else if (previousComboboxSelection.Equals("ComparisonPreviousYear".GetLocalized()))
            {
                // The "ComparisonPreviousYear" label corresponds to the Ignore mode at index 1.
                await SetComparisonButtonsChecked(EStarComparison.Ignore, false, false);
            }
            else if (previousComboboxSelection.Equals("ComparisonPreviousYearPlus".GetLocalized()))
            {
                await SetComparisonButtonsChecked(EStarComparison.YearShift, false, false);
            }
            else if (previousComboboxSelection.Equals("ComparisonPreviousPeriod".GetLocalized()))
            {
                await SetComparisonButtonsChecked(EStarComparison.PreviousPeriod, false, false);
            }
            else if (previousComboboxSelection.Equals("ComparisonScenario".GetLocalized()))
            {
                await SetComparisonButtonsChecked(EStarComparison.Scenario, false, false);
            }
            else if (previousComboboxSelection.Equals("ComparisonVIP".GetLocalized()))
            {
                await SetComparisonButtonsChecked(EStarComparison.Vip, false, false);
            }
        }


        #endregion

        #region Handle User Input from the combox values

        private async void cmbComparisonTypes_SelectionChanged(object pmSender, SelectionChangedEventArgs pmE)
        {
            if (rtHandlerBusy)
            {
                return;
            }

            // RemovedItems normally holds the item that was selected before. When it is empty, for
            // example on the first selection, the newly added item is stored instead.
            if (pmE.RemovedItems.Count == 1)
            {
                previousComboboxSelection = pmE.RemovedItems[0].ToString();
            }
            else
            {
                previousComboboxSelection = pmE.AddedItems[0].ToString();
            }

            // The button stays disabled here and is re-enabled later only through
            // SetComparisonButtonsChecked or a cancelled dialog.
            btnConfigComparison.IsEnabled = false;
            nupdComparisonDimRatio.IsEnabled = cmbComparisonTypes.SelectedIndex != 0;

            if (cmbComparisonTypes.SelectedIndex == 0)
            {
                await rtParentGraphicViewControl.ComparisonTypesChangedAsync(EStarComparison.None);
            }
            else if (cmbComparisonTypes.SelectedIndex == 1)
            {
                await rtParentGraphicViewControl.ComparisonTypesChangedAsync(EStarComparison.Ignore);
            }
            else if (cmbComparisonTypes.SelectedIndex == 2)
            {
                await ComparisonPrevYearPlusAsync();
            }
            else if (cmbComparisonTypes.SelectedIndex == 3)
            {
                // Only the first column subset and the first row subset are checked. Previous
                // period is refused when either lies on a TimeShift dimension and the
                // previous-period data option is missing.
                var lcColD = rtStarHelper.GetDimFromDimId(allPowerResult.TempDataSource.ColSubsets.Subsets[0].DimId);
                var lcRowD = rtStarHelper.GetDimFromDimId(allPowerResult.TempDataSource.RowSubsets.Subsets[0].DimId);

                if ((lcColD.Type == EStarDimType.TimeShift || lcRowD.Type == EStarDimType.TimeShift) && (!allPowerResult.TempDataSource
                                                                                                                    .AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DatasetPrevPeriod)))
                {
                    // The handler is detached while reverting, so moving the combo box back does
                    // not run this method again.
                    cmbComparisonTypes.SelectionChanged -= cmbComparisonTypes_SelectionChanged;
                    await RevertToPreviousComboboxSelection();
                    cmbComparisonTypes.SelectionChanged += cmbComparisonTypes_SelectionChanged;
                    // The message dialog's result is discarded. ConfigureAwait(true) resumes on
                    // the UI context, where the following accordion update must run.
                    _ = await StaticInstances.Container.Resolve<IDialogService>().ShowDialogWithResultAsync(new DialogPar
                    {
                        Content = "ComparisonPrevPeriodNotAvailable",
                        IsLocalized = false,
                        Width = 600,
                        Height = 200,
                        DialogType = DialogType.MsgOk,
                        CanResize = false
                    }).ConfigureAwait(true);
                }
                else
                {
                    await rtParentGraphicViewControl.ComparisonTypesChangedAsync(
                        EStarComparison.PreviousPeriod, allPowerResult.TempDataSource.ComparisonElements, true, true);
                }
            }
            else if (cmbComparisonTypes.SelectedIndex == 4)
            {
                await ComparisonScenarioAsync();
            }
            else if (cmbComparisonTypes.SelectedIndex == 5)
            {
                await ComparisonPapAsync();
            }
            rtCtlAccordion.SelectedIndex = 3;
        }

        /// <summary>
        /// Builds the default three-element list for YearShift, Scenario or Vip, stores it as the
        /// current comparison list and returns it. Other types return null and leave the list
        /// untouched. It needs Init to have set the static helper, cube and result. If the
        /// dimension is missing or has fewer than three elements, an empty list is stored.
        /// </summary>
        public static List<StarSubsetElement> GetDefaultComparisonElements(EStarComparison pmComparisonType, StarElement pmActElement = null)
        {
            var lcDefaultComparisonElements = new List<StarSubsetElement>();

            StarDim lcStarDim;

            if (pmComparisonType == EStarComparison.YearShift)
            {
                lcStarDim = rtStarHelper.GetDimFromDimType(starCube, EStarDimType.YearShift);
            }
            else if (pmComparisonType == EStarComparison.Scenario || pmComparisonType == EStarComparison.Vip)
            {
                lcStarDim = rtStarHelper.GetDimFromDimType(starCube, EStarDimType.Version);
            }
            else
            {
                return null;
            }

            if (lcStarDim != null && lcStarDim.Elements?.Count >= 3)
            {
                // For YearShift with an active element, the defaults are the two elements before
                // it followed by the element itself. If the active element is not found, the
                // stored list is empty.
                if (pmComparisonType == EStarComparison.YearShift && pmActElement != null)
                {
                    var lcNo = 0;
                    var lcFoundIdx = -1;

                    foreach (var lcEle in lcStarDim.Elements)
                    {
                        if (lcEle.ID == pmActElement.ID)
                        {
                            lcFoundIdx = lcNo;
                            break;
                        }

                        lcNo++;
                    }

                    if (lcFoundIdx >= 0)
                    {
                        StarSubsetElement lcFirst = new StarSubsetElement
                        {
                            DimId = lcStarDim.DimId,
                            Element = lcStarDim.Elements[lcFoundIdx],
                            ElementId = lcStarDim.Elements[lcFoundIdx].ID,
                            SubsetElementSpec = EStarSubsetElementSpec.Default
                        };
                        StarSubsetElement lcSecond = new StarSubsetElement
                        {
                            DimId = lcStarDim.DimId,
                            Element = lcStarDim.Elements[1],
                            ElementId = lcStarDim.Elements[1].ID,
                            SubsetElementSpec = EStarSubsetElementSpec.Default
                        };
                        StarSubsetElement lcThird = new StarSubsetElement
                        {
                            DimId = lcStarDim.DimId,
                            Element = lcStarDim.Elements[0],
                            ElementId = lcStarDim.Elements[0].ID,
                            SubsetElementSpec = EStarSubsetElementSpec.Default
                        };

                        // Example with the active element at index 3: elements 1, 2 and 3 are
                        // added in that order. At index 1 the list becomes 0, 1, 1, and at index 0
                        // it becomes 0, 1, 0, because the fallback defaults use indices 1 and 0.
                        if (lcFoundIdx >= 2)
                        {
                            lcThird = new StarSubsetElement
                            {
                                DimId = lcStarDim.DimId,
                                Element = lcStarDim.Elements[lcFoundIdx - 2],
                                ElementId = lcStarDim.Elements[lcFoundIdx - 2].ID,
                                SubsetElementSpec = EStarSubsetElementSpec.Default
                            };

                            lcSecond = new StarSubsetElement
                            {
                                DimId = lcStarDim.DimId,
                                Element = lcStarDim.Elements[lcFoundIdx - 1],
                                ElementId = lcStarDim.Elements[lcFoundIdx - 1].ID,
                                SubsetElementSpec = EStarSubsetElementSpec.Default
                            };
                        }

                        lcDefaultComparisonElements.Add(lcThird);
                        lcDefaultComparisonElements.Add(lcSecond);
                        lcDefaultComparisonElements.Add(lcFirst);
                    }
                }
                else
                {
                    // Without an active element, or for Scenario and Vip, the first three elements
                    // of the dimension are used in order.
                    var lcFirst = new StarSubsetElement
                    {
                        DimId = lcStarDim.DimId,
                        Element = lcStarDim.Elements[0],
                        ElementId = lcStarDim.Elements[0].ID,
                        SubsetElementSpec = EStarSubsetElementSpec.Default
                    };
                    var lcSecond = new StarSubsetElement
                    {
                        DimId = lcStarDim.DimId,
                        Element = lcStarDim.Elements[1],
                        ElementId = lcStarDim.Elements[1].ID,
                        SubsetElementSpec = EStarSubsetElementSpec.Default
                    };
                    var lcThird = new StarSubsetElement
                    {
                        DimId = lcStarDim.DimId,
                        Element = lcStarDim.Elements[2],
                        ElementId = lcStarDim.Elements[2].ID,
                        SubsetElementSpec = EStarSubsetElementSpec.Default
                    };

                    lcDefaultComparisonElements.Add(lcFirst);
                    lcDefaultComparisonElements.Add(lcSecond);
                    lcDefaultComparisonElements.Add(lcThird);
                }
            }

            allPowerResult.TempDataSource.ComparisonElements = lcDefaultComparisonElements;
            return lcDefaultComparisonElements;
        }

        /// <summary>
        /// Button path for Scenario. Applies Scenario when two or more elements remain, otherwise
        /// resets to None.
        /// </summary>
        private async Task ConfigComparisonScenario()
        {
            CheckIfClearComparisonElements(EStarDimType.Version);

            await ShowComparisonDialog(EStarComparison.Scenario);

            if (rtContentChanged)
            {
                if (allPowerResult.TempDataSource.ComparisonElements.Count < 2)
                {
                    await SetComparisonButtonsChecked(EStarComparison.None);
                }
                else
                {
                    await SetComparisonButtonsChecked(EStarComparison.Scenario);
                }
            }
        }

        /// <summary>
        /// Button path for Vip. Exactly two elements are required; any other count resets the mode
        /// to None.
        /// </summary>
        private async Task ConfigComparisonPap()
        {
            CheckIfClearComparisonElements(EStarDimType.Version);

            await ShowComparisonDialog(EStarComparison.Vip);

            if (rtContentChanged)
            {
                if (allPowerResult.TempDataSource.ComparisonElements.Count != 2)
                {
                    await SetComparisonButtonsChecked(EStarComparison.None);
                }
                else
                {
                    await SetComparisonButtonsChecked(EStarComparison.Vip);
                }
            }
        }

        /// <summary>
        /// Combo path for YearShift. It runs under rtHandlerBusy so nested selection events are
        /// ignored. Any result other than a change, whether a cancel, too few elements or a missing
        /// dimension, restores the backed-up list and the previous selection.
        /// </summary>
        private async Task ComparisonPrevYearPlusAsync()
        {
            if (rtHandlerBusy)
            {
                return;
            }

            rtHandlerBusy = true;

            CheckIfClearComparisonElements(EStarDimType.YearShift);

            await ShowComparisonDialog(EStarComparison.YearShift);

            if (rtContentChanged)
            {
                // The parent is told directly here, without SetComparisonButtonsChecked, so the
                // combo index and config button state are not changed.
                await rtParentGraphicViewControl.ComparisonTypesChangedAsync(EStarComparison.YearShift, allPowerResult.TempDataSource.ComparisonElements, true, true);
            }
            else
            {
                cmbComparisonTypes.SelectionChanged -= cmbComparisonTypes_SelectionChanged;

                if (savedComparisonElements != null)
                {
                    allPowerResult.TempDataSource.ComparisonElements = ProtobufHelper.Clone(savedComparisonElements);
                    savedComparisonElements = null;
                }

                await RevertToPreviousComboboxSelection();
                cmbComparisonTypes.SelectionChanged += cmbComparisonTypes_SelectionChanged;
            }

            rtHandlerBusy = false;
        }

        /// <summary>
        ///     Funcion called when user click on dropdown item scenario
        /// </summary>
        private async Task ComparisonScenarioAsync()
        {
            if (rtHandlerBusy)
            {
                return;
            }

            rtHandlerBusy = true;

            // With the DatasetFm data option and exactly three existing elements, the first one is
            // dropped before the dialog opens, so the dialog starts from the remaining two.
            if (allPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DatasetFm)
                && allPowerResult.TempDataSource.ComparisonElements?.Count == 3)
            {
                //After an enterprise dataset is selected the user is then given the option to choose other dimensions, which causes the incorrect element default  (full year RUN) to be displayed.
                allPowerResult.TempDataSource.ComparisonElements.RemoveAt(0);
            }

            CheckIfClearComparisonElements(EStarDimType.Version);

            await ShowComparisonDialog(EStarComparison.Scenario);

            if (rtContentChanged)
            {
                await SetComparisonButtonsChecked(EStarComparison.Scenario, true, true);
            }
            else
            {
                // Only an explicit abort reverts. If no dialog was shown because the dimension is
                // missing, neither flag is set and the combo box stays on Scenario.
                if (rtContentComparisonAbort)
                {
                    cmbComparisonTypes.SelectionChanged -= cmbComparisonTypes_SelectionChanged;

                    if (savedComparisonElements != null)
                    {
                        allPowerResult.TempDataSource.ComparisonElements = ProtobufHelper.Clone(savedComparisonElements);
                        savedComparisonElements = null;
                    }

                    await RevertToPreviousComboboxSelection();
                    cmbComparisonTypes.SelectionChanged += cmbComparisonTypes_SelectionChanged;
                }
            }

            rtHandlerBusy = false;
        }


        /// <summary>
        ///     Funcion called when user click on dropdown item VIP
        /// </summary>
        private async Task ComparisonPapAsync()
        {
            if (rtHandlerBusy)
            {
                return;
            }

            rtHandlerBusy = true;

            // The list is backed up and cleared first if it belongs to another dimension type, so
            // the count check below sees only Version elements.
            CheckIfClearComparisonElements(EStarDimType.Version);

            // When at least two elements already exist, no dialog is shown and they are only
            // resolved. rtContentChanged is then set so the existing elements are applied.
            if (allPowerResult.TempDataSource.ComparisonElements == null || allPowerResult.TempDataSource.ComparisonElements.Count < 2)
            {
                await ShowComparisonDialog(EStarComparison.Vip);
            }
            else
            {
                // Entries without a resolved Element are resolved the same way
                // ShowComparisonDialog does after an accepted dialog.
                foreach (var lcComparisonElement in allPowerResult.TempDataSource.ComparisonElements)
                {
                    if (lcComparisonElement.Element == null && allPowerResult.StarDataset != null)
                    {
                        lcComparisonElement.Element =
                            rtStarHelper.GetStarElement(lcComparisonElement.ElementId, lcComparisonElement.DimId.ViewId,
                                                        allPowerResult.StarDataset.DatabaseName);
                    }
                }

                rtContentChanged = true;
            }

            if (rtContentChanged)
            {
                await SetComparisonButtonsChecked(EStarComparison.Vip, true, true);
            }
            else
            {
                // As with Scenario, the previous selection is only restored when the dialog was
                // cancelled or returned too few elements.
                if (rtContentComparisonAbort)
                {
                    cmbComparisonTypes.SelectionChanged -= cmbComparisonTypes_SelectionChanged;

                    if (savedComparisonElements != null)
                    {
                        allPowerResult.TempDataSource.ComparisonElements = ProtobufHelper.Clone(savedComparisonElements);
                        savedComparisonElements = null;
                    }

                    await RevertToPreviousComboboxSelection();
                    cmbComparisonTypes.SelectionChanged += cmbComparisonTypes_SelectionChanged;
                }
            }

            rtHandlerBusy = false;
        }

        #endregion Handle User Input from the combox values

        /// <summary>
        /// Called whenever the chart dim ratio is changed
        /// </summary>
        /// <param name="pmSender">sender</param>
        /// <param name="pmE">Argument</param>
        private async void nupdComparisonDimRatio_ValueChanged(object pmSender, RoutedPropertyChangedEventArgs<double?> pmE)
        {
            if (rtHandlerBusy)
            {
                return;
            }

            // The parent is notified and the accordion reset only when the rounded ratio actually
            // changed.
            if (GetComparisonOptions())
            {
                await rtParentGraphicViewControl.ComparisonDimRatioChangedAsync(allPowerResult.GraphDef.SfComparisonDimRatio);
                rtCtlAccordion.SelectedIndex = 3;
            }
        }

        private void SetComparisonButtonEnabled()
        {
            // No else branch: this method never disables the button, so callers that need it off
            // disable it beforehand.
            if (AllowedStates.Contains(cmbComparisonTypes.SelectedIndex))
            {
                btnConfigComparison.IsEnabled = true;
            }
        }
       
        #endregion Event handling

        #region Optional IDisposable Support

        /// <summary>
        /// Standard dispose pattern. Repeated calls are no-ops because of the rtDisposed guard.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            // Managed resources are only released on the explicit Dispose path. The flag is set in
            // both cases, so any later call returns early.
            if (pmDisposing)
            {
                rtHandle.Dispose();
                nupdComparisonDimRatio?.Dispose();
            }

            rtDisposed = true;
        }



        #endregion Optional IDisposable Support

        #endregion Methods
    }
}
