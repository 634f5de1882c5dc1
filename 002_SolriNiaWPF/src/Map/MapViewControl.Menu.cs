using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Map;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using VelnoNia.PresInterfaces;
using CalvoVia.Controls.Map;
using Unity;
using GeneralHelper = GalmeVo.WPF.CommonControls.Helpers.GeneralHelper;

namespace SolriNia.WPF.Map
{
    /// <summary>
    /// Localized texts of the map's context menu.
    /// </summary>
    internal static class LOC
    {
        public static string AdHocAnalysis => "AdHocAnalysis".GetLocalized();
        public static string AltLeft => "AltLeft".GetLocalized();
        public static string BackToPreviousMap => "BackToPreviousMap".GetLocalized();
        public static string ColumnSubsetDotDotDot => "ColumnSubsetDotDotDot".GetLocalized();
        public static string Drilldown => "Drilldown".GetLocalized();
        public static string KeyFigures => "KeyFigures".GetLocalized();
        public static string LinkedMapFiles => "LinkedMapFiles".GetLocalized();
        public static string MapFitToPage => "MapFitToPage".GetLocalized();
        public static string MapsShowLables => "MapsShowLables".GetLocalized();
        public static string OptionsDotDotDot => "OptionsDotDotDot".GetLocalized();
        public static string Recalculate => "Recalculate".GetLocalized();
        public static string RowSubsetDotDotDot => "RowSubsetDotDotDot".GetLocalized();
        public static string SavedColumnSubsetDotDotDot => "SavedColumnSubsetDotDotDot".GetLocalized();
        public static string SavedRowSubsetDotDotDot => "SavedRowSubsetDotDotDot".GetLocalized();
        public static string UseCoordinateSettings => "UseCoordinateSettings".GetLocalized();
        public static string WeitereDotDotDot => "WeitereDotDotDot".GetLocalized();

        public static string GetLocalized(string pmKey) => string.IsNullOrEmpty(pmKey) ? string.Empty : pmKey.GetLocalized();
    }

    public partial class MapViewControl
    {
        /// <summary>
        /// Shows the linked map file of the clicked item (its MapRanges tag, else the file name
        /// in its header). Clicking the map that is shown already applies its coordinate
        /// settings, so repeated calls for one click change nothing more.
        /// </summary>
        private void DrillMap_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not MenuItem lcMenuItem)
            {
                return;
            }
            string lcRegionName = (lcMenuItem.Tag as MapRanges)?.SvgName ?? (lcMenuItem.Header as TextBlock)?.Text;
            if (string.IsNullOrEmpty(lcRegionName))
            {
                return;
            }
            selectedMapFileFromFurther = null;
            ShowLinkedMap(lcRegionName);
        }

        /// <summary>
        /// Lets the user pick one of the linked map files that do not fit into the context menu
        /// and shows it.
        /// </summary>
        private async void DrillMapFurther_Click(object sender, RoutedEventArgs e)
        {
            LinkedMapFileSelectDialog lcDialog = new LinkedMapFileSelectDialog { SelectedMapFile = selectedMapFileFromFurther };
            lcDialog.Init(rtMapDef);
            if (await _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = lcDialog,
                DialogType = DialogType.OkCancel,
                Title = LOC.LinkedMapFiles,
                CanExecuteOkFunc = lcDialog.CanExecuteOkFunc,
                Width = 400,
                Height = 450,
                CanMaximize = false
            }).ConfigureAwait(true) == DialogResult.Ok && lcDialog.SelectedMapFile != null)
            {
                selectedMapFileFromFurther = lcDialog.SelectedMapFile;
                ShowLinkedMap(selectedMapFileFromFurther.Caption);
            }
        }

        /// <summary>
        /// Returns from a drilled map to the default map with the map definition's start zoom and
        /// center; the back list is emptied.
        /// </summary>
        private void MapFileDefault_Click(object sender, RoutedEventArgs e)
        {
            selectedMapFileFromFurther = null;
            _goBackRegionName?.Clear();
            _heatMapLastRegionName = _defaultRegionName;
            mapControl.ZoomLevel = rtMapDef.Zoom;
            mapControl.CenterPoint = new GeoPoint(rtMapDef.StartLattitude, rtMapDef.StartLongitude);
            RefreshMap(false);
        }

        /// <summary>
        /// Applies the zoom and center of the map definition to the default map.
        /// </summary>
        private void GetValuesFromDefaultMapFile_Click(object sender, RoutedEventArgs e)
        {
            mapControl.ZoomLevel = rtMapDef.Zoom;
            mapControl.CenterPoint = new GeoPoint(rtMapDef.StartLattitude, rtMapDef.StartLongitude);
        }

        /// <summary>
        /// Applies the zoom and center of the linked map file that is shown.
        /// </summary>
        private void GetValuesFromDrillMapFile_Click(object sender, RoutedEventArgs e)
        {
            MapRanges lcRange = rtMapDef.MapRangesList?.FirstOrDefault(x => string.Compare(x.SvgName, HeatMapLastRegionName, true) == 0) ?? ActualRegionMap;
            if (lcRange != null)
            {
                ApplyRegionCoordinates(lcRange);
            }
        }

        /// <summary>
        /// Shows cube, title, key figure and unit of the map's data in a message dialog.
        /// </summary>
        private void PoiInfoPopup_Click(object sender, RoutedEventArgs e)
        {
            if (ActualAllPowerResult?.StarDataset == null)
            {
                return;
            }
            dialogText.Text = $"{rtCubeName}\n{rtStarDatasetTitle}\n{ActualAllPowerResult.StarDataset.Cols[0].Caption} {LOC.GetLocalized(rtStarDatasetUnitTitle)}";
            _ = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = dialogText,
                Title = "LANRAVAN.starlight+",
                DialogType = DialogType.Ok,
                DialogIcon = DialogIcon.Info,
                CanMaximize = false,
                CanResize = false
            });
        }

        /// <summary>
        /// Opens ad hoc analysis for this map from runtime. With unsaved project changes the user
        /// is asked first; inside a dashboard designer, continuing saves the project.
        /// </summary>
        private void AdHocAnalysisItemOnClick(object sender, RoutedEventArgs e)
        {
            INavigationService lcNavigation = StaticInstances.Container.Resolve<INavigationService>();
            IStarMainPage lcStarMainPage = StaticInstances.Container.Resolve<IStarMainPage>();
            if (lcStarMainPage.DeveloperProjectIsDirty())
            {
                if (DataContext is IDashboardDesignerViewControl lcDashboardDesignerViewControl)
                {
                    if (!lcStarMainPage.Ask4Continue(() =>
                    {
                        _dispatcher.Run(async () => { await lcDashboardDesignerViewControl.SaveProject(false).ConfigureAwait(true); });
                    }))
                        return;
                }
                else if (!lcStarMainPage.Ask4Continue())
                {
                    return;
                }
            }

            NavigationParameters lcNavigationParameters = new NavigationParameters { OnlyObjectsIn = true, PageName = lcStarMainPage.ActPage.PageName.Text, ShowPublicThemes = true, ViewControl = this, ResourceCaption = "" };
            // These flags tell the ad-hoc view that it was opened from runtime.
            NavigationTemporaryHelper.WasAdhocLaunchedFromRuntime = true;
            NavigationTemporaryHelper.WasAnalyseDocumentLaunchedFromRuntime = true;
            lcNavigation.NavigateToView(NavigationConstants.PageKeysEnum.Adhoc, new System.Collections.Generic.List<object> { lcNavigationParameters });
        }

        /// <summary>
        /// Adds one entry per document below the map's theme item; a click opens it in the popup.
        /// </summary>
        private void AppendModelsMenu(ContextMenu pmContextMenu)
        {
            if (rtMapPopupModels == null || rtMapPopupModels.Count == 0)
            {
                return;
            }
            pmContextMenu.Items.Add(new Separator());
            foreach (MapPopupModel lcModel in rtMapPopupModels)
            {
                MenuItem lcItem = new MenuItem
                {
                    Header = lcModel.LanravanThemeItem.Caption,
                    Tag = lcModel,
                    Icon = GeneralHelper.TextBlockSegoe("\uE8A5")
                };
                lcItem.Click += DocumentPopupClick;
                pmContextMenu.Items.Add(lcItem);
            }
        }

        /// <summary>
        /// Shows the named linked map file; the map left is kept for going back.
        /// </summary>
        private void ShowLinkedMap(string pmRegionName)
        {
            if (string.Compare(pmRegionName, HeatMapLastRegionName, true) == 0)
            {
                MapRanges lcRange = rtMapDef.MapRangesList?.FirstOrDefault(x => string.Compare(x.SvgName, pmRegionName, true) == 0);
                if (lcRange != null)
                {
                    ApplyRegionCoordinates(lcRange);
                }
                return;
            }
            _goBackRegionName ??= new System.Collections.Generic.List<string>();
            _goBackRegionName.Add(string.IsNullOrEmpty(_heatMapLastRegionName) ? _defaultRegionName : _heatMapLastRegionName);
            _heatMapLastRegionName = pmRegionName;
            RefreshMap(false);
        }

        /// <summary>
        /// A start latitude of 0 means no start point: the view then fits the map's shapes.
        /// </summary>
        private void ApplyRegionCoordinates(MapRanges pmRange)
        {
            mapControl.ZoomLevel = pmRange.Zoom;
            if (pmRange.StartLattitude == 0.0)
            {
                mapControl.ZoomToFitLayerItems(new LayerBase[] { _mainMapLayer }, 0.15);
            }
            else
            {
                mapControl.CenterPoint = new GeoPoint(pmRange.StartLattitude, pmRange.StartLongitude);
            }
        }
    }
}
