/*
 * Shows map display switches (default POI icon, POI layer, labels, values, hidden thousand
 * separator) and writes their state into the map definition of a result shown in a parent map
 * view. Init stores the result, its map definition, the parent map view and the accordion, then
 * FillOptions copies the settings into the switches, clamps the stored zoom and wires every
 * switch's Toggled event to SidebarControlClicked. That handler writes the switch state back into
 * the definition, hands the definition to the parent view's current result, runs the refresh that
 * setting needs, then selects accordion panel 1 and calls SetMapDefChanged(false). A button copies
 * the map's current zoom and clicked or centre position into the definition and reports them in a
 * dialog. Init must run before any handler, since the handlers use the fields it sets.
 */
using System.Windows.Controls;
using SolriNia.WPF.Controls;
using Syncfusion.Windows.Controls.Layout;
using System.Windows;
using VelnoNia;
using PrinoVia.Helpers;
using BelveRio.Infrastructure;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using System;
using System.Runtime.InteropServices;
using CalvoVia.AllPower;
using SolriNia.WPF.Map;
using CalvoVia.Controls.MultiDoc;
using CalvoVia.Controls.Map;
using Unity;

namespace SolriNia.WPF.MapSidebar
{
    /// <summary>
    /// Interaktionslogik für MapSidebarVisualisation.xaml
    /// </summary>
    public partial class MapSidebarVisualisation : UserControl, IDisposable
    {
        #region private member's
        /// <summary>
        /// Font size for the switches and the label; it is only read in FillOptions, so it takes
        /// effect only if set before Init.
        /// </summary>
        double rtLabelFontSize;
        /// <summary>
        /// Bounds used both to clamp the stored zoom in FillOptions and to filter the zoom read
        /// from the map.
        /// </summary>
        private const double MinZoomLevel = 1.0;
        private const double MaxZoomLevel = 50.0;
        private readonly IDialogService _dialogService;
        private AllPowerResult rtAllPowerResult;
        private PresMapDef rtMapDef;
        private MapViewControl rtParentViewControl;
        private SfAccordion rtCtlAccordion;
        private bool rtHandlerBusy;
        private CalvoVia.Controls.Map.EMapStyle rtMapStyleSaved;
        /// <summary>
        /// Released in Dispose(true).
        /// </summary>
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;

        public double LabelFontSize
        {
            set
            {
                rtLabelFontSize = value;
            }
        }
        #endregion

        #region Konstruktor
        public MapSidebarVisualisation()
        {
            InitializeComponent();

            Localize();
            _dialogService = StaticInstances.Container.Resolve<IDialogService>();
        }
        #endregion

        /// <summary>
        /// Keeps references to the result, its map definition, the parent map view and the
        /// accordion; all later handlers read these fields.
        /// </summary>
        public void Init(AllPowerResult pmAllPowerResult, MapViewControl pmParentMapViewControl, SfAccordion pmAccordion, bool pmSuppressEvents = false, PresMultiDocDef.EMultiDocStyle pmMultiDocStyle = PresMultiDocDef.EMultiDocStyle.None)
        {
            rtAllPowerResult = pmAllPowerResult;
            rtMapDef = pmAllPowerResult.MapDef;
            rtParentViewControl = pmParentMapViewControl;
            rtCtlAccordion = pmAccordion;

            // rtHandlerBusy is true only while FillOptions sets IsChecked on the switches.
            rtHandlerBusy = true;
            FillOptions();
            rtHandlerBusy = false;
        }

        /// <summary>
        /// Copies the map definition into the switches and subscribes the shared Toggled handler.
        /// </summary>
        private void FillOptions()
        {
            ctlSwitchUseStandardIconForPoi.IsChecked = rtMapDef.UseDefaultIconForPOIs;
            ctlSwitchUseStandardIconForPoi.FontSize = rtLabelFontSize;

            // Removing before adding leaves one subscription even when Init runs more than once,
            // so one toggle never runs the handler twice.
            ctlSwitchUseStandardIconForPoi.Toggled -= SidebarControlClicked;
            ctlSwitchUseStandardIconForPoi.Toggled += SidebarControlClicked;

            // Clamps the stored zoom into 1..50, e.g. 0.5 becomes 1.0 and 72 becomes 50.0; values
            // in range stay as they are.
            if (rtMapDef.Zoom < MinZoomLevel)
                rtMapDef.Zoom = MinZoomLevel;
            else if (rtMapDef.Zoom > MaxZoomLevel)
                rtMapDef.Zoom = MaxZoomLevel;

            ctlShowLables.FontSize = rtLabelFontSize;
            ctlShowLables.IsChecked = rtMapDef.ShowLabels;
            ctlShowLables.Toggled -= SidebarControlClicked;
            ctlShowLables.Toggled += SidebarControlClicked;

            ctlShowValues.FontSize = rtLabelFontSize;
            ctlShowValues.IsChecked = rtMapDef.ShowValues;
            ctlShowValues.Toggled -= SidebarControlClicked;
            ctlShowValues.Toggled += SidebarControlClicked;

            ctlHideThousandSeparator.FontSize = rtLabelFontSize;
            ctlHideThousandSeparator.IsChecked = rtMapDef.HideThousandSeparator;
            ctlHideThousandSeparator.Toggled -= SidebarControlClicked;
            ctlHideThousandSeparator.Toggled += SidebarControlClicked;
            lblReadDataFromMap.FontSize = rtLabelFontSize;

            rtMapStyleSaved = rtMapDef.MapStyle;

            // The POI layer switch can only be used when the data source uses ultimate columns.
            ctlSwitchPoiLayer.IsEnabled = rtAllPowerResult.TempDataSource.UseUltimateCols;

            // The switch starts checked only if the definition asks for POI format and the second
            // ultimate column (index 1) allows traffic light; with a null list or fewer than two
            // items it starts off.
            bool allowPoint = false;
            if (rtAllPowerResult.TempDataSource.UseUltimateCols)
            {
                if (rtAllPowerResult.TempDataSource.UltimateCols?.Items.Count > 1)
                {
                    allowPoint = rtMapDef.MapPoiFormat && rtAllPowerResult.TempDataSource.UltimateCols.Items[1].AllowTrafficLight;
                }
            }
            ctlSwitchPoiLayer.IsChecked = allowPoint;
            ctlSwitchPoiLayer.FontSize = rtLabelFontSize;
            ctlSwitchPoiLayer.Toggled -= SidebarControlClicked;
            ctlSwitchPoiLayer.Toggled += SidebarControlClicked;
        }

        /// <summary>
        /// Sets the switch captions from localization keys; the constructor calls it right after
        /// InitializeComponent.
        /// </summary>
        public void Localize()
        {
            ctlSwitchUseStandardIconForPoi.Text = "UseDefaultIconForPOIs".GetLocalized();
            ctlSwitchPoiLayer.Text = "PoiLayer".GetLocalized();
            ctlShowLables.Text = "ShowLabels".GetLocalized();
            ctlShowValues.Text = "ShowValues".GetLocalized();
            ctlHideThousandSeparator.Text = "HideThousandSeparator".GetLocalized();
        }


        /// <summary>
        /// Copies zoom and start position from the parent map into the map definition and reports
        /// the new values.
        /// </summary>
        private async void btnReadDataFromMap_Click(object sender, RoutedEventArgs e)
        {
            double zoom = rtParentViewControl.CurrentZoomLevel;
            // A zoom outside 1..50 leaves the stored zoom untouched; inside, it is rounded to one
            // decimal away from zero, e.g. 7.25 becomes 7.3.
            if (zoom >= MinZoomLevel && zoom <= MaxZoomLevel)  //Grenze für Zoom 1 bis 50
            {
                rtMapDef.Zoom = Math.Round(zoom, 1, MidpointRounding.AwayFromZero);
            }

            MapViewControl.Location location = rtParentViewControl.LastClickLocation;
            // Without a clicked location the map centre is used, with coordinates rounded to two
            // decimals (48.1374 becomes 48.14), and the zoom is taken again from the map as is.
            if (location == null)
            {
                MapViewControl.Location center = rtParentViewControl.GetCenterFromMapControl();
                rtMapDef.StartLattitude = Math.Round(center.Latitude, 2, MidpointRounding.AwayFromZero);
                rtMapDef.StartLongitude = Math.Round(center.Longitude, 2, MidpointRounding.AwayFromZero);
                rtMapDef.Zoom = rtParentViewControl.CurrentZoomLevel;
            }
            else
            {
                rtMapDef.StartLattitude = Math.Round(location.Latitude, 2, MidpointRounding.AwayFromZero);
                rtMapDef.StartLongitude = Math.Round(location.Longitude, 2, MidpointRounding.AwayFromZero);
                // Clearing the click location makes the next read fall back to the map centre
                // unless the user clicks the map again.
                rtParentViewControl.LastClickLocation = null;
            }

            // The inner Format inserts the placeholder pattern as argument {0} of the localized
            // message; the outer Format then fills the three caption/value pairs, each on its own
            // tab-indented line, so the localized message must contain {0}.
            string Text = string.Format(string.Empty + string.Format("MapHaveBeenUpdated".GetLocalized(), "\n\t{0}: {1}\n\t{2}: {3}\n\t{4}: {5}"), "StartPositionLatitude".GetLocalized(), rtMapDef.StartLattitude, "StartPositionLongitude".GetLocalized(), rtMapDef.StartLongitude, "StartZoomFactor".GetLocalized(), rtMapDef.Zoom);
            // Execution goes on without waiting for the dialog to close.
            _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = Text,
                DialogType = DialogType.OkDialog,
                DialogIcon = DialogIcon.Information,
                IsOkButtonDefault = true,
                CanResize = false,
                CanMaximize = false
            }).ConfigureAwait(true);

            await rtParentViewControl.SetMapDefChanged(false);
        }

        /// <summary>
        /// SpecialRefresh is true only while RefreshMap runs; the definition is handed to the
        /// parent result first so the refresh reads the current settings.
        /// </summary>
        private void SpecialRefreshMap()
        {
            Logger.LogDebug("START MapSidebarVisualisation SpecialRefreshMap");

            rtMapDef.SpecialRefresh = true;
            rtParentViewControl.ActualAllPowerResult.MapDef = rtMapDef;

            rtParentViewControl.RefreshMap(false);
            rtMapDef.SpecialRefresh = false;

            Logger.LogDebug("END MapSidebarVisualisation SpecialRefreshMap");
        }

        /// <summary>
        /// Hands the definition to the parent result before asking the parent to update POI layer
        /// visibility.
        /// </summary>
        private void RefreshPoiLayerVisibility()
        {
            Logger.LogDebug("START MapSidebarVisualisation refreshPoiLayerVisibility");

            rtParentViewControl.ActualAllPowerResult.MapDef = rtMapDef;

            rtParentViewControl.RefreshPoiLayerVisibility();

            Logger.LogDebug("END MapSidebarVisualisation refreshPoiLayerVisibility");
        }

        /// <summary>
        /// Finds the toggled switch by control name; an empty name returns at once, and a name not
        /// listed skips the switch but still selects the accordion panel and calls
        /// SetMapDefChanged.
        /// </summary>
        private async void SidebarControlClicked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {
            string clickedControlName = ToolbarHelper.GetControlNameFromObject(pmSender);
            if (string.IsNullOrEmpty(clickedControlName))
                return;

            Logger.LogDebug("START MapSidebarVisualisation SidebarControlClicked Control=" + clickedControlName);

            switch (clickedControlName)
            {
                case "ctlSwitchUseStandardIconForPoi":
                    rtMapDef.UseDefaultIconForPOIs = ctlSwitchUseStandardIconForPoi.IsChecked.Value;
                    SpecialRefreshMap();
                    break;
                case "ctlSwitchPoiLayer":
                    rtMapDef.MapPoiFormat = ctlSwitchPoiLayer.IsChecked.Value;
                    // Turning the POI layer on needs the second ultimate column (index 1) to allow
                    // traffic light; otherwise a warning is shown without waiting and the switch
                    // is turned back off.
                    if (rtMapDef.MapPoiFormat)
                    {
                        bool hasItems = rtAllPowerResult.TempDataSource.UltimateCols?.Items.Count > 1;
                        if (!hasItems || !rtAllPowerResult.TempDataSource.UltimateCols.Items[1].AllowTrafficLight)
                        {
                            _ = _dialogService.ShowDialogWithResultAsync(new DialogPar()
                            {
                                Content = "PoiTrafficLightMissing".GetLocalized(),
                                DialogType = DialogType.OkDialog,
                                DialogIcon = DialogIcon.Warning,
                                CanMaximize = false,
                                CanResize = false,
                            });
                            ctlSwitchPoiLayer.IsChecked = false;
                        }

                    }
                    RefreshPoiLayerVisibility();
                    break;
                case "ctlShowLables":
                    rtMapDef.ShowLabels = ctlShowLables.IsChecked.Value;
                    // Labels and values only need the parent's label refresh, not a full map
                    // refresh.
                    rtParentViewControl.ActualAllPowerResult.MapDef = rtMapDef;
                    rtParentViewControl.RefreshLables();
                    break;
                case "ctlShowValues":
                    rtMapDef.ShowValues = ctlShowValues.IsChecked.Value;
                    rtParentViewControl.ActualAllPowerResult.MapDef = rtMapDef;
                    rtParentViewControl.RefreshLables();
                    break;
                case "ctlHideThousandSeparator":
                    rtMapDef.HideThousandSeparator = ctlHideThousandSeparator.IsChecked.Value;
                    rtParentViewControl.ActualAllPowerResult.MapDef = rtMapDef;
                    // The separator setting is global via LanguageHelper; labels are refreshed
                    // only after the awaited recalculation of the result finishes.
                    LanguageHelper.SetHideThousandSeparator(rtMapDef.HideThousandSeparator);

                    await rtParentViewControl.QueryHelper.StartRecalc(rtParentViewControl, rtParentViewControl.ActualAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.UltimateStarCube, rtAllPowerResult.TempDataSource, false);
                    rtParentViewControl.RefreshLables();
                    break;
            }

            // Runs after every named control, handled or not: panel 1 of the accordion is selected
            // and the parent's map definition is marked via SetMapDefChanged(false).
            rtCtlAccordion.SelectedIndex = 1;
            await rtParentViewControl.SetMapDefChanged(false);

            Logger.LogDebug("END MapSidebarVisualisation SidebarControlClicked");
        }

        private void btnRefreshMap_Click(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {

        }

        /// <summary>
        /// Releases the handle and the two disposable switches once; GC.SuppressFinalize stops a
        /// finalizer pass for this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // A second or later call returns at once.
            if (rtDisposed)
            {
                return;
            }
            if (pmDisposing)
            {
                rtHandle.Dispose();
                ctlSwitchUseStandardIconForPoi?.Dispose();
                ctlSwitchPoiLayer?.Dispose();
            }

            rtDisposed = true;
        }
    }
}
