/*
 * Drives a map sidebar panel made of two combo boxes for the period and deviation analysis
 * options, a reset button and an attributes button. All of them read and write the AnalysisOptions
 * and StarAttributes held in the AllPowerResult's TempDataSource. Init stores the result, the
 * parent map view and the accordion, then fills and localizes the controls. When a selection
 * changes or the reset button is clicked, the shared options object is updated and the reset
 * button is recolored from the new state. The parent map view's change methods are then awaited
 * and the accordion switches to its third item. SelectionChanged handlers are detached around
 * fills, resets and option updates, so programmatic changes there do not re-enter
 * SidebarControlClicked.
 */
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Map;
using CalvoVia.AllPower;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia.Helpers;
using Syncfusion.Windows.Controls.Layout;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Unity;

namespace SolriNia.WPF.MapSidebar
{
    /// <summary>
    /// Interaktionslogik für MapSidebarAnalysisControl.xaml
    /// </summary>
    public partial class MapSidebarAnalysisControl : UserControl, IDisposable
    {
        private readonly IDialogService _dialogService;
        private readonly IWcfConnector _wcfConnector;

        /// <summary>
        /// Source of all option state. Every fill, check and handler dereferences its
        /// TempDataSource, so it must be non-null by the time Init fills the controls.
        /// </summary>
        private AllPowerResult rtAllPowerResult;
        private double rtLabelFontSize;
        private MapViewControl rtParentViewControl;
        private SfAccordion rtCtlAccordion;
        /// <summary>
        /// True only while Init runs FillMapOptions with pmSuppressEvents set.
        /// SidebarControlClicked returns at once while it holds.
        /// </summary>
        private bool rtSuppressSidebarClickEvents;

        /// <summary>
        /// Owned handle, released once through Dispose(true).
        /// </summary>
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Reference to TempDataSource.AnalysisOptions. It is re-read in each handler path that
        /// changes options and then handed to the parent map view.
        /// </summary>
        private StarAnalysisOptions rtAnalysisOptions;
        private IStarHelper rtStarHelper;

        private bool rtDisposed;

        public MapSidebarAnalysisControl()
        {
            InitializeComponent();
            // Both services come from the shared container, so the container must be configured
            // before this control is constructed.
            _dialogService = StaticInstances.Container.Resolve<IDialogService>();
            _wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>();
           

            // With the white-foreground setting on, the three input controls get a white
            // background; otherwise the XAML defaults stay.
            if (_wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
            {
                var newBrush = new SolidColorBrush(Colors.White);
                btnConfigAttributes.Background = newBrush;
                cmbAnalysis.Background = newBrush;
                cmbDeviation.Background = newBrush;
            }
        }

        /// <summary>
        /// These properties are setter-only. LabelFontSize has to be assigned before Init, because
        /// FillMapOptions copies rtLabelFontSize onto the labels and combo boxes.
        /// </summary>
        public AllPowerResult AllPowerResult { set => rtAllPowerResult = value; }
        public CalvoVia.Controls.Map.PresMapDef MapDef { get; set; }
        public double LabelFontSize { set => rtLabelFontSize = value; }

        /// <summary>
        /// Stores the collaborators, fills the controls from the current options and keeps the star
        /// helper for the attributes dialog. Calling it again refills everything without
        /// duplicating the reset button subscription.
        /// </summary>
        public void Init(AllPowerResult pmAllPowerResult, MapViewControl pmParentMapViewControl, SfAccordion pmAccordion, IStarHelper pmStarHelper,bool pmSuppressEvents = false)
        {
            rtAllPowerResult = pmAllPowerResult;
            rtParentViewControl = pmParentMapViewControl;
            rtCtlAccordion = pmAccordion;
            rtSuppressSidebarClickEvents = pmSuppressEvents;
            FillMapOptions();
            // Cleared unconditionally, so suppression covers only the initial fill and later user
            // selections are always handled.
            rtSuppressSidebarClickEvents = false;
            rtStarHelper = pmStarHelper;
        }

        /// <summary>
        /// Localize already fills both combo boxes; they are filled again here along with the font
        /// sizes. Each fill runs with SidebarControlClicked detached, so selection changes during
        /// filling do not trigger option updates.
        /// </summary>
        private void FillMapOptions()
        {
            Localize();

            lblAnalysis.FontSize = rtLabelFontSize;
            cmbAnalysis.FontSize = rtLabelFontSize;
            cmbAnalysis.SelectionChanged -= SidebarControlClicked;
            GeneralHelper.FillAnalysisItemsLocalized(rtAllPowerResult.TempDataSource.AnalysisOptions.PeriodOption, cmbAnalysis);
            cmbAnalysis.SelectionChanged += SidebarControlClicked;

            lblDeviation.FontSize = rtLabelFontSize;
            cmbDeviation.FontSize = rtLabelFontSize;
            cmbDeviation.SelectionChanged -= SidebarControlClicked;
            GeneralHelper.FillDeviationItemsLocalized(rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions, cmbDeviation);
            // Entfernt Erfüllungsgrad.
            cmbDeviation.Items.RemoveAt(3);
            cmbDeviation.SelectionChanged += SidebarControlClicked;

            lblResetOptions.FontSize = rtLabelFontSize;
            // The reset button is colored whenever any period or deviation option is active.
            bool lcColorizeButton = CheckStateResetSlider();
            SetResetOptionsButtonForeground(lcColorizeButton);
            // Detaching before attaching keeps exactly one subscription even when Init runs more
            // than once on this control.
            btnResetOptions.Click -= SidebarResetAllControlClicked;
            btnResetOptions.Click += SidebarResetAllControlClicked;


            lblAttributes.FontSize = rtLabelFontSize;
            lblAttributes.Text = "Attributes".GetLocalized();
            // The attribute button color shows whether any star attributes are set.
            SetAttributeButtonForeground();
        }
        /// <summary>
        /// Sets the label texts and refills both combo boxes from the current options, detaching
        /// the selection handler during each fill. Called on its own, it leaves font sizes and
        /// button colors unchanged.
        /// </summary>
        public void Localize()
        {
            lblAnalysis.Text = "PeriodOptions".GetLocalized();
            cmbAnalysis.SelectionChanged -= SidebarControlClicked;
            GeneralHelper.FillAnalysisItemsLocalized(rtAllPowerResult.TempDataSource.AnalysisOptions.PeriodOption, cmbAnalysis);
            cmbAnalysis.SelectionChanged += SidebarControlClicked;

            lblDeviation.Text = "Deviation".GetLocalized();
            cmbDeviation.SelectionChanged -= SidebarControlClicked;
            GeneralHelper.FillDeviationItemsLocalized(rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions, cmbDeviation);
            // Entfernt Erfüllungsgrad.
            cmbDeviation.Items.RemoveAt(3);
            cmbDeviation.SelectionChanged += SidebarControlClicked;

            lblResetOptions.Text = "DeactivateAll".GetLocalized();
        }

        /// <summary>
        /// Clears the period option and all deviation options and resets both combo boxes to their
        /// first entry without firing SidebarControlClicked. The parent map view is notified only
        /// for the parts that changed. Senders without a control name are ignored.
        /// </summary>
        private async void SidebarResetAllControlClicked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {
            string lcControlName = ToolbarHelper.GetControlNameFromObject(pmSender);
            if (!string.IsNullOrEmpty(lcControlName))
            {
                Logger.LogDebug("START SidebarResetAllControlClicked control='" + lcControlName + "'");

                bool lcPeriodOptionsChanged = false;
                bool lcDataOptionsChanged = false;
                rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;
                if (rtAnalysisOptions?.PeriodOption != StarAnalysisOptions.EPLanravanPeriodOption.None)
                {
                    Logger.LogDebug($"SidebarResetAllControlClicked Reset PeriodOption {rtAnalysisOptions.PeriodOption}");
                    rtAnalysisOptions.PeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.None;
                    cmbAnalysis.SelectionChanged -= SidebarControlClicked;
                    cmbAnalysis.SelectedIndex = 0;
                    cmbAnalysis.SelectionChanged += SidebarControlClicked;
                    lcPeriodOptionsChanged = true;
                }
                // The deviation reset is decided from the combo box index, not from DataOptions.
                // Once it runs, all three deviation entries are removed whatever was selected.
                if (cmbDeviation.SelectedIndex > 0)
                {
                    rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.DevAbsolute);
                    rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.DevPercentage);
                    rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.FulFillment);
                    cmbDeviation.SelectionChanged -= SidebarControlClicked;
                    cmbDeviation.SelectedIndex = 0; // None-Entry
                    cmbDeviation.SelectionChanged += SidebarControlClicked;
                    lcDataOptionsChanged = true; 
                }

                // The parent calls are awaited one after the other, period first. For example,
                // with a period set and deviation index 0, only AnalysisPeriodOptionsChanged runs.
                if (lcPeriodOptionsChanged )
                {
                    Logger.LogDebug("SidebarControlClicked -> AnalysisOptionsChanged");
                    await rtParentViewControl.AnalysisPeriodOptionsChanged(rtAnalysisOptions);
                }
                if ( lcDataOptionsChanged)
                {
                    Logger.LogDebug("SidebarControlClicked -> AnalysisDataOptionsChanged");
                    await rtParentViewControl.AnalysisDataOptionsChanged(rtAnalysisOptions);
                }
                // Recomputed after the parent calls, so the button turns black once every option
                // is cleared.
                bool lcColorizeButton = CheckStateResetSlider();
                SetResetOptionsButtonForeground(lcColorizeButton);

                // Selects the accordion's third item after a reset, matching
                // SidebarControlClicked.
                rtCtlAccordion.SelectedIndex = 2;
                Logger.LogDebug("END SidebarResetAllControlClicked control='" + lcControlName + "'");
            }
        }

        /// <summary>
        /// Handles selection changes of both combo boxes, dispatching on the sender's control name.
        /// It updates the shared options, recolors the reset button, then awaits the matching
        /// parent notifications. Unknown names are logged and change nothing.
        /// </summary>
        private async void SidebarControlClicked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {
            if (rtSuppressSidebarClickEvents)
            {
                return;
            }

            string lcControlName = ToolbarHelper.GetControlNameFromObject(pmSender);
            if (!string.IsNullOrEmpty(lcControlName))
            {
                DateTime lcStart = DateTime.Now;
                Logger.Log("SidebarControlClicked B");
                // Both selection handlers stay detached while options are updated and are
                // reattached before the awaited parent calls, so changes in between do not
                // re-enter this method.
                SetSidebarEvents(false);

                bool lcPeriodOptionsChanged = false;
                var lcDataOptionsChanged = false;

                switch (lcControlName)
                {
                    case "cmbAnalysis":
                        rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;

                        // The helper reports whether the period selection is a change and returns
                        // the new option through lcAnalysisOption. Only then is the shared options
                        // object updated.
                        lcPeriodOptionsChanged = GeneralHelper.ToolClickCumulationOptions(cmbAnalysis, lcControlName, out var lcAnalysisOption);
                        if (lcPeriodOptionsChanged)
                        {
                            rtAnalysisOptions.PeriodOption = lcAnalysisOption;
                        }
                        break;
                    case "cmbDeviation":
                        // ToolClickDataOptions returns true for this name even if the deviation
                        // stays the same, so the parent is notified on every deviation selection.
                        lcDataOptionsChanged = ToolClickDataOptions(lcControlName);
                        break;
                    default:
                        Logger.LogError("MapSidebarAnalysenControl.SidebarControlClicked default control: " + lcControlName);
                        break;
                }

                bool lcColorizeButton = CheckStateResetSlider();
                SetResetOptionsButtonForeground(lcColorizeButton);

                SetSidebarEvents(true);
                
                if ( lcPeriodOptionsChanged )
                {
                    await rtParentViewControl.AnalysisPeriodOptionsChanged(rtAnalysisOptions);
                }
                if ( lcDataOptionsChanged)
                {
                    await rtParentViewControl.AnalysisDataOptionsChanged(rtAnalysisOptions);
                }

                rtCtlAccordion.SelectedIndex = 2;
                // Measures wall-clock time including the awaited parent updates and logs it in
                // milliseconds in fixed-point format.
                double lcElapsedMs = (DateTime.Now - lcStart).TotalMilliseconds;
                Logger.Log("SidebarControlClicked E:  " + lcElapsedMs.ToString("F") + " msec");
            }
        }

        #region Attribute

        private async void btnConfigAttributes_Click(object sender, RoutedEventArgs e)
        {
            await ShowAttributeDialogAsync();
        }

        /// <summary>
        /// Opens an 800 by 600 dialog preloaded with the current star attributes. Only on Ok are
        /// the edited attributes written back and the parent told; cancelling leaves TempDataSource
        /// untouched. The button color is refreshed in both cases.
        /// </summary>
        private async Task ShowAttributeDialogAsync()
        {
            var lcAttributeControl = new AttributeControl();
            await lcAttributeControl.Init(rtStarHelper, rtAllPowerResult.TempDataSource.StarAttributes);
            string lcOk = "AcceptChanges".GetLocalized();
            string lcCancel = "cancel".GetLocalized();
            var lcResult = await _dialogService.ShowDialogWithResultAsync(lcAttributeControl, lcOk, lcCancel, 800, 600);
            if (lcResult ==  DialogResult.Ok)
            {
                rtAllPowerResult.TempDataSource.StarAttributes = lcAttributeControl.GetAttributes();
                await rtParentViewControl.AttributesFromAnalysysChanged(rtAllPowerResult);
            }

            SetAttributeButtonForeground();
        }

        private void SetAttributeButtonForeground()
        {
            // A null attribute collection makes the lifted comparison false, so null and empty
            // both give black, while one or more attributes give the blue color.
            if (rtAllPowerResult.TempDataSource.StarAttributes?.Count > 0)
            {
                btnConfigAttributes.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 13, 120, 170));
            }
            else
            {
                btnConfigAttributes.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0, 0, 0));
            }
        }

        #endregion Attribute

        /// <summary>
        /// Calls must be paired. Detaching a handler that is not attached does nothing, but two
        /// calls with true subscribe twice and the handler then runs twice per selection.
        /// </summary>
        private void SetSidebarEvents(bool pmSet)
        {
            if (pmSet)
            {
                cmbAnalysis.SelectionChanged += SidebarControlClicked;
                cmbDeviation.SelectionChanged += SidebarControlClicked;
            }
            else
            {
                cmbAnalysis.SelectionChanged -= SidebarControlClicked;
                cmbDeviation.SelectionChanged -= SidebarControlClicked;
            }
        }

        /// <summary>
        /// Syncs the deviation combo box with DataOptions, but only once a handler has set
        /// rtAnalysisOptions. The index change is not guarded, so it reaches SidebarControlClicked
        /// whenever the handler is attached.
        /// </summary>
        private void CheckDataOptions()
        {
            if (rtAnalysisOptions != null)
            {
                cmbDeviation.SelectedIndex = GetSelectedAnalysisDeviationOption();
            }
        }

        /// <summary>
        /// Maps DataOptions to a deviation combo index in fixed priority: DevAbsolute gives 1,
        /// DevPercentage 2, FulFillment 3, and none of them 0. For example, with DevPercentage and
        /// FulFillment both present the result is 2.
        /// </summary>
        private int GetSelectedAnalysisDeviationOption()
        {
            int lcIndex = 0;
            if ( rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DevAbsolute))
            {
                lcIndex = 1;
            }
            else if ( rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DevPercentage))
            {
                lcIndex = 2;
            }
            else if ( rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.FulFillment))
            {
                lcIndex = 3;
            }
            return lcIndex;
        }
        
        /// <summary>
        /// True when any analysis option is active, meaning a period other than None or any of the
        /// three deviation entries.
        /// </summary>
        private bool CheckStateResetSlider()
        {
            return rtAllPowerResult.TempDataSource.AnalysisOptions.PeriodOption != StarAnalysisOptions.EPLanravanPeriodOption.None ||
                   rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DevAbsolute) ||
                   rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DevPercentage) ||
                   rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.FulFillment);
        }

        /// <summary>
        /// Uses the accent brush for an active state and black otherwise.
        /// </summary>
        private void SetResetOptionsButtonForeground(bool pmColorizedIt)
        {
            if ( pmColorizedIt)
            {
                btnResetOptions.Foreground = UiHelper.SystemControlBackgroundAccentBrush;
            }
            else
            {
                btnResetOptions.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0, 0, 0));
            }
        }

        /// <summary>
        /// Rebuilds the deviation part of DataOptions from the combo selection. It removes the
        /// three deviation entries and then adds back the one whose localized text matches the
        /// selected item. It returns true for "cmbDeviation" even when SelectedIndex is -1 and
        /// nothing was touched.
        /// </summary>
        private bool ToolClickDataOptions(string pmControlName)
        {
            bool lcDataOptionsChanged = true;
            rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;
            if (pmControlName == "cmbDeviation")
            {
                if (cmbDeviation.SelectedIndex >= 0)
                {
                    rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.DevAbsolute);
                    rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.DevPercentage);
                    rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.FulFillment);
                    // The items must be strings, as the cast requires, and they are matched
                    // against GetLocalized texts, so item texts must equal those results exactly.
                    string lcSelectedItem = (string)cmbDeviation.SelectedItem;
                    // Selecting the None entry, or text that matches nothing, leaves no deviation
                    // option at all, since all three were removed above.
                    if (lcSelectedItem != null && !lcSelectedItem.Equals("None".GetLocalized()))
                    {
                        if (lcSelectedItem.Equals("DeviationAbsolute".GetLocalized()))
                        {
                            rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.DevAbsolute);
                        }
                        else if (lcSelectedItem.Equals("DeviationPercent".GetLocalized()))
                        {
                            rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.DevPercentage);
                        }
                        else if (lcSelectedItem.Equals("FulFillment".GetLocalized()))
                        {
                            rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.FulFillment);
                        }
                    }
                }
            }
            else
            {
                lcDataOptionsChanged = false;
            }

            return lcDataOptionsChanged;
        }

        #region IDisposable implementation

        /// <summary>
        /// Frees the owned handle once and suppresses finalization for this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// rtDisposed turns repeated calls into no-ops, and the handle is disposed only on the
        /// explicit path where pmDisposing is true.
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
