/*
 * Shows a sidebar for a tacho view with two combo boxes, one for the analysis period option and
 * one for a deviation data option, plus a button that clears both. Init stores the result, the
 * parent view and the accordion, strips any deviation option from the result's analysis options
 * and tells the parent if it did, then FillOptions fills the combos and wires the handlers. Each
 * selection goes through SidebarControlClicked, which writes the choice into
 * TempDataSource.AnalysisOptions, recolors the reset button, awaits the parent's refresh methods
 * and then switches the accordion page. The handlers are detached around each programmatic fill or
 * index change so that those writes do not re-enter SidebarControlClicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Tacho;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using Syncfusion.Windows.Controls.Layout;
using Microsoft.Win32.SafeHandles;
using VelnoNia;
using Unity;
using System.Windows.Markup;
using System.Windows.Media;
using GalmeVo.WPF.StaticHelpers;
using CalvoVia.Controls.Tacho;
using System.Runtime.InteropServices;

namespace SolriNia.WPF.TachoSidebar
{
    /// <summary>
    /// Interaction logic for TachoSidebarAnalysisControl.xaml
    /// </summary>
    public partial class TachoSidebarAnalysisControl : IDisposable
    {
        #region Felder

        /// <summary>
        /// Resolved once in the constructor; its StarGenSettings decide whether the combos get a
        /// white background.
        /// </summary>
        private readonly IWcfConnector _wcfConnector;
        /// <summary>
        /// Holds the analysis options that every handler reads and writes through
        /// TempDataSource.AnalysisOptions; it must be set, through Init or the AllPowerResult
        /// setter, before Localize runs.
        /// </summary>
        private AllPowerResult rtAllPowerResult;
        /// <summary>
        /// Applied to the labels and combos in FillOptions, so it must be set through LabelFontSize
        /// before Init; WPF rejects a FontSize of 0, which is the field's default.
        /// </summary>
        private double rtLabelFontSize;
        /// <summary>
        /// Receives AnalysisPeriodOptionsChanged and AnalysisDataOptionsChanged after each change
        /// the user makes.
        /// </summary>
        private TachoViewControl rtParentViewControl;
        /// <summary>
        /// The handlers switch this accordion's page: page 1 after a selection, page 2 after a
        /// reset.
        /// </summary>
        private SfAccordion rtCtlAccordion;
        /// <summary>
        /// Set from Init's argument and cleared when Init ends; while it is true,
        /// SidebarControlClicked returns at once, which includes the time Init awaits the parent.
        /// </summary>
        private bool rtSuppressSidebarClickEvents;
        /// <summary>
        /// Reassigned from rtAllPowerResult before each handler writes to it; CheckDataOptions acts
        /// only when it is non-null.
        /// </summary>
        private StarAnalysisOptions rtAnalysisOptions;
        public PresTachoDef TachoDef { get; set; }

        // Flag: Has Dispose already been called?
        bool rtDisposed;

        // Instantiate a SafeHandle instance.
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);


        #endregion

        #region Konstruktoren

        public TachoSidebarAnalysisControl()
        {
            InitializeComponent();
            // Must come before the settings check below, which reads StarGenSettings from this
            // connector.
            _wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
            // The returned brush replaces Background only when it is non-null; otherwise the
            // background from the XAML stays.
            var lcAppearance = StyleHelper.ApplyAppGuiAppearances(foreground: false, "AdhocDocumentStyle");
            if (lcAppearance != null)
                Background = lcAppearance;

            if (_wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
            {
                var lcBg = new SolidColorBrush(Colors.White);
                cmbAnalysis.Background = lcBg;
                cmbDeviation.Background = lcBg;
            }
        }

        #endregion




        #region Eigenschaften

        /// <summary>
        /// Write-only; it lets a caller supply the result so Localize can run without Init.
        /// </summary>
        public AllPowerResult AllPowerResult
        {
            set { rtAllPowerResult = value; }
        }

        /// <summary>
        /// Write-only; the value takes effect only the next time FillOptions runs.
        /// </summary>
        public double LabelFontSize
        {
            set { rtLabelFontSize = value; }
        }

        #endregion

        #region Lokalisierung

        /// <summary>
        /// Macht alle grundsätzlichen Einstellungen
        /// </summary>
        public void Localize()
        {
            // Relabels the control and refills both combos from the current options; each fill
            // runs with SidebarControlClicked detached, because filling changes the selection.
            lblAnalysis.Text = "PeriodOptions".GetLocalized();
            // Zeitraum-Optionen
            cmbAnalysis.SelectionChanged -= SidebarControlClicked;
            GeneralHelper.FillAnalysisItemsLocalized(
                rtAllPowerResult.TempDataSource.AnalysisOptions.PeriodOption, 
                cmbAnalysis, 
                0);
            cmbAnalysis.SelectionChanged += SidebarControlClicked;
            lblDeviation.Text = "Deviation".GetLocalized();
            cmbDeviation.SelectionChanged -= SidebarControlClicked;
            GeneralHelper.FillDeviationItemsLocalized(
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions, 
                cmbDeviation);
            cmbDeviation.SelectionChanged += SidebarControlClicked;
            lblResetOptions.Text = "DeactivateAll".GetLocalized();


        }

        #endregion

        #region Result anzeigen

        /// <summary>
        /// async void, so callers cannot await it; FillOptions runs only after the parent's refresh
        /// completes. Example: if DataOptions holds DeviationPercentage, all three deviation
        /// options are removed, the parent is notified, and the deviation combo is then filled from
        /// the cleaned list.
        /// </summary>
        public async void Init(AllPowerResult pmAllPowerResult, TachoViewControl pmParentViewControl, SfAccordion pmAccordion, bool pmSuppressEvents = false)
        {
            rtAllPowerResult = pmAllPowerResult;
            rtParentViewControl = pmParentViewControl;
            rtCtlAccordion = pmAccordion;
            rtSuppressSidebarClickEvents = pmSuppressEvents;
            // The sidebar always starts with no deviation, so all three options are removed
            // whichever one matched.
            if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DeviationAbsolute) ||
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DeviationPercentage) ||
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.FulFillment))
            {
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.DeviationAbsolute);
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.DeviationPercentage);
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.FulFillment);
                // The parent is notified only when a deviation option was actually present.
                rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;
                await rtParentViewControl.AnalysisDataOptionsChanged(rtAnalysisOptions);
            }
            FillOptions();
            // Cleared after the fill so that later selections made by the user are handled.
            rtSuppressSidebarClickEvents = false;
        }

        /// <summary>
        /// Prüft, ob Optionen gesetzt sind
        /// </summary>
        /// <returns></returns>
        private bool CheckStateResetSlider()
        {
            // True when any option is active, meaning a period other than None or any of the three
            // deviation options; the result chooses the reset button's color.
            return rtAllPowerResult.TempDataSource.AnalysisOptions.PeriodOption != StarAnalysisOptions.EPLanravanPeriodOption.None ||
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DeviationAbsolute) ||
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DeviationPercentage) ||
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.FulFillment);
        }

        /// <summary>
        /// Füllt die Optionen-Controls 
        /// </summary>
        private void FillOptions()
        {
            // Localize already fills both combos; the fills below run after it and also apply
            // rtLabelFontSize.
            Localize();
            lblAnalysis.FontSize = rtLabelFontSize;
            cmbAnalysis.FontSize = rtLabelFontSize;
            cmbAnalysis.SelectionChanged -= SidebarControlClicked;
            GeneralHelper.FillAnalysisItemsLocalized(
                rtAllPowerResult.TempDataSource.AnalysisOptions.PeriodOption, 
                cmbAnalysis, 
                0);
            cmbAnalysis.SelectionChanged += SidebarControlClicked;

            lblDeviation.FontSize = rtLabelFontSize;
            cmbDeviation.FontSize = rtLabelFontSize;
            cmbDeviation.SelectionChanged -= SidebarControlClicked;
            GeneralHelper.FillDeviationItemsLocalized(
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions,
                cmbDeviation);
            cmbDeviation.SelectionChanged += SidebarControlClicked;

            lblResetOptions.FontSize = rtLabelFontSize;
            // The reset button gets the accent color only while some option is active.
            var lcCheckOptionState = CheckStateResetSlider();
            SetResetOptionsButtonForeground(lcCheckOptionState);

            // Removing the handler before adding it keeps a single subscription, even when
            // FillOptions runs again through a second Init.
            btnResetOptions.Click -= SidebarResetAllControlClicked;
            btnResetOptions.Click += SidebarResetAllControlClicked;
            CheckSidebarVisibility();
        }

        /// <summary>
        /// Gibt die Option des Datenabzugs zurück
        /// </summary>
        /// <returns>int</returns>
        private int GetSelectedAnalysisDeviationOption()
        {
            // Maps the deviation option to a combo index: 0 for none, 1 for absolute, 2 for
            // percentage, 3 for fulfilment. The checks run in that order, so if several options
            // are present, the first match wins.
            var lcSelectedAnalysisDeviationOption = 0;
            if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DeviationAbsolute))
                lcSelectedAnalysisDeviationOption = 1;
            else if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DeviationPercentage))
                lcSelectedAnalysisDeviationOption = 2;
            else if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.FulFillment))
                lcSelectedAnalysisDeviationOption = 3;

            return lcSelectedAnalysisDeviationOption;
        }

        /// <summary>
        /// Methode zum aktualisieren der Visibility je nach verfügbarkeit.
        /// </summary>
        private void CheckSidebarVisibility()
        {
        }

        /// <summary>
        /// Setzt Events im Sidebar
        /// </summary>
        /// <param name="pmSet"></param>
        private void SetSidebarEvents(bool pmSet)
        {
            // Calls must alternate between true and false; two calls with true in a row would
            // attach each handler twice.
            if (pmSet)
            {

                this.cmbAnalysis.SelectionChanged += SidebarControlClicked;
                this.cmbDeviation.SelectionChanged += SidebarControlClicked;
            }
            else
            {
                this.cmbAnalysis.SelectionChanged -= SidebarControlClicked;
                this.cmbDeviation.SelectionChanged -= SidebarControlClicked;
            }
        }

        /// <summary>
        /// Does nothing unless the sender yields a control name. It resets the period to None and
        /// the deviation to index 0, and records each change in a flag, so the parent gets at most
        /// one period refresh and one data refresh, in that order.
        /// </summary>
        private async void SidebarResetAllControlClicked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {
            var lcControlName = ToolbarHelper.GetControlNameFromObject(pmSender);
            if (!string.IsNullOrEmpty(lcControlName))
            {
                Logger.LogDebug($"START SidebarResetAllControlClicked control='{lcControlName}'");
                var lcRefreshTacho = false;
                var lcDataOptionsChanged = false;
                // Alles zurücksetzen
                rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;
                // A period already at None needs no reset, so no period refresh is sent for it.
                if (rtAnalysisOptions != null && rtAnalysisOptions.PeriodOption != StarAnalysisOptions.EPLanravanPeriodOption.None)
                {
                    Logger.LogDebug($"SidebarResetAllControlClicked Reset PeriodOption {rtAnalysisOptions.PeriodOption}");
                    rtAnalysisOptions.PeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.None;
                    this.cmbAnalysis.SelectionChanged -= SidebarControlClicked;
                    cmbAnalysis.SelectedIndex = 0;
                    this.cmbAnalysis.SelectionChanged += SidebarControlClicked;
                    lcRefreshTacho = true;
                }
                // Whether a deviation is reset depends on the combo index, not on DataOptions;
                // index 0 counts as no deviation.
                if (cmbDeviation.SelectedIndex > 0)
                {
                    rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.DeviationAbsolute);
                    rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.DeviationPercentage);
                    rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.FulFillment);
                    this.cmbDeviation.SelectionChanged -= SidebarControlClicked;
                    cmbDeviation.SelectedIndex = 0;
                    cmbDeviation.SelectionChanged += SidebarControlClicked;
                    lcDataOptionsChanged = true;
                }

                if (lcRefreshTacho)
                {
                    Logger.LogDebug("SidebarControlClicked -> AnalysisOptionsChanged");
                    // Sends the period value, which is None at this point.
                    await rtParentViewControl.AnalysisPeriodOptionsChanged(rtAnalysisOptions.PeriodOption);
                }
                if (lcDataOptionsChanged)
                {
                    Logger.LogDebug("SidebarControlClicked -> AnalysisDataOptionsChanged");
                    await rtParentViewControl.AnalysisDataOptionsChanged(rtAnalysisOptions);
                }

                bool lcCheckOptionState = CheckStateResetSlider();
                SetResetOptionsButtonForeground(lcCheckOptionState);
                // Switches to page 2, where a normal selection switches to page 1.
                rtCtlAccordion.SelectedIndex = 2;
                Logger.LogDebug($"END SidebarResetAllControlClicked control='{lcControlName}'");
            }
        }

        /// <summary>
        /// Handles both combos and routes by the sender's control name; during Init it is ignored
        /// through rtSuppressSidebarClickEvents.
        /// </summary>
        private async void SidebarControlClicked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {
            if (rtSuppressSidebarClickEvents) return;

            var lcControlName = ToolbarHelper.GetControlNameFromObject(pmSender);
            if (!string.IsNullOrEmpty(lcControlName))
            {
                Logger.LogDebug("START SidebarControlClicked B");
                // Both handlers are detached while the options are written and are reattached
                // before the parent is awaited, so selections made during the parent's refresh are
                // handled again.
                SetSidebarEvents(false);
                var lcRefreshTacho = false;
                var lcDataOptionsChanged = false;

                switch (lcControlName)
                {
                    #region Analyse-Zeitraum
                    case "cmbAnalysis":
                        {
                            rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;
                            StarAnalysisOptions.EPLanravanPeriodOption EPLanravanPeriodOption;
                            // The helper returns whether a refresh is needed and gives the chosen
                            // period through the out value; PeriodOption changes only when the
                            // helper returns true.
                            lcRefreshTacho = GeneralHelper.ToolClickCumulationOptions(cmbAnalysis, lcControlName, out EPLanravanPeriodOption);
                            if (lcRefreshTacho)
                                rtAnalysisOptions.PeriodOption = EPLanravanPeriodOption;
                            break;
                        }
                    #endregion

                    #region Deviation
                    case "cmbDeviation":
                        {
                            // ToolClickDataOptions also reassigns rtAnalysisOptions, which the
                            // data refresh below passes to the parent.
                            lcDataOptionsChanged = ToolClickDataOptions(lcControlName);
                            break;
                        }
                    #endregion

                    // An unknown name changes no options, but the button color and the accordion
                    // page are still updated.
                    default:
                        Logger.LogError("TachoSidebarAnalysenControl.SidebarControlClicked default control: " + lcControlName);
                        break;
                }
                bool lcCheckOptionState = CheckStateResetSlider();
                SetResetOptionsButtonForeground(lcCheckOptionState);
                SetSidebarEvents(true);

                // The period refresh is awaited before the data refresh, so the parent handles
                // them one after the other.
                if (lcRefreshTacho)
                {
                    await rtParentViewControl.AnalysisPeriodOptionsChanged(rtAnalysisOptions.PeriodOption);
                }
                if (lcDataOptionsChanged)
                {
                    await rtParentViewControl.AnalysisDataOptionsChanged(rtAnalysisOptions);
                }

                rtCtlAccordion.SelectedIndex = 1;
                Logger.LogDebug("End SidebarControlClicked");
            }
        }

        /// <summary>
        /// Abweichungsbehandlung
        /// </summary>
        /// <param name="pmControlName">Steuerelementname</param>
        /// <returns>Ergebnis Grafik neu ausrichten</returns>
        private bool ToolClickDataOptions(string pmControlName)
        {
            // Returns true for cmbDeviation whether or not the options changed, so the caller
            // always sends a data refresh for that combo.
            bool lcRefreshTachoOptions = true;
            rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;
            if (pmControlName == "cmbDeviation")
            {
                // A SelectedIndex of -1, meaning nothing is selected, leaves DataOptions
                // untouched.
                if (cmbDeviation.SelectedIndex >= 0)
                {
                    rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.DeviationAbsolute);
                    rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.DeviationPercentage);
                    rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.FulFillment);
                    // The selected item must be a string, or this cast throws. It is matched
                    // against localized texts: choosing the localized "DeviationPercent" text
                    // removes all three options and adds DeviationPercentage, while a null item or
                    // the "None" text leaves all three removed.
                    var lcValue = (string)cmbDeviation.SelectedItem;
                    if (lcValue != null && !lcValue.Equals("None".GetLocalized()))
                        if (lcValue.Equals("DeviationAbsolute".GetLocalized()))
                            rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.DeviationAbsolute);
                        else if (lcValue.Equals("DeviationPercent".GetLocalized()))
                            rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.DeviationPercentage);
                        else if (lcValue.Equals("FulFillment".GetLocalized()))
                            rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.FulFillment);
                }
            }
            else
            {
                // Any other control name changes nothing and reports false.
                lcRefreshTachoOptions = false;
            }
            return lcRefreshTachoOptions;
        }

        /// <summary>
        /// Methode um zu prüfen ob Berechnungen angezeigt werden. Anzeige wenn gültig.
        /// </summary>
        private void CheckDataOptions()
        {
            if (rtAnalysisOptions != null)
            {
                // Setting SelectedIndex raises SelectionChanged, so SidebarControlClicked runs if
                // it is attached at this point.
                cmbDeviation.SelectedIndex = GetSelectedAnalysisDeviationOption();
            }
        }

        /// <summary>
        /// Setzt den Reset-Optionsbutton auf die Akzentfarbe, wenn Optionen gesetzt sind.
        /// </summary>
        /// <param name="pmColorizedIt"></param>
        private void SetResetOptionsButtonForeground(bool pmColorizedIt)
        {
            if (pmColorizedIt)
            {
                // Accent color while options are active; otherwise an opaque black brush built
                // from ARGB 255, 0, 0, 0.
                btnResetOptions.Foreground = UiHelper.SystemControlBackgroundAccentBrush;
            }
            else
            {
                btnResetOptions.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 0, 0));
            }

        }


        #endregion

        #region IDisposable

        public void Dispose()
        {
            // Runs the managed cleanup, then stops the finalizer from running for this instance.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Implementation of Dispose pattern.
        private void Dispose(bool pmDisposing)
        {
            // Repeat calls do nothing, so Dispose can be called more than once.
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                // The handle is released only on the explicit Dispose path, not from a finalizer.
                rtHandle.Dispose();
            }

            rtDisposed = true;
        }


        #endregion
    }
}
