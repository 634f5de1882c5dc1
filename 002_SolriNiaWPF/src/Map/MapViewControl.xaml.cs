/*
 * Builds the map view's right-click menu and handles several of its items. The menu offers label
 * and fit actions, row and column subset dialogs, dataset info, linked map files with drill-down
 * and go-back, recalculation, and ad hoc analysis or options. Linked map entries come from
 * rtMapDef.MapRangesList. They appear either as a flat list capped by
 * MaxLinkedMapFilesContextMenuCount with a trailing "more" item, or as a tree that
 * BuildDrilldownMenu nests by DrilldownLevel. Navigation state is shared through fields:
 * _heatMapLastRegionName names the region now shown, and _goBackRegionName is a history stack that
 * the go-back handler pops. _defaultRegionName and _heatMapTopRegionName are refreshed each time
 * the menu is built, so rtMapDef and rtAllPowerResult must be set before CreateContextMenu runs.
 */
using DevExpress.Map;
using DevExpress.Xpf.Map;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Document;
using SolriNia.WPF.Result;
using CalvoVia;
using AllPowerResult = CalvoVia.AllPower.AllPowerResult;
using CalvoVia.Controls.Map;
using SharpKml.Dom;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls.Primitives;
using GalmeVo.WPF.CommonControls.Helpers;
using GeneralHelper = GalmeVo.WPF.CommonControls.Helpers.GeneralHelper;
using KmlElement = DevExpress.Map.KmlElement;
using Placemark = SharpKml.Dom.Placemark;
using System;
using System.IO.Compression;
using SharpKml.Base;
using Size = System.Windows.Size;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using GalmeVo.WPF.Presentation.Helpers;
using PrinoVia.Helpers;
using System.Security.Cryptography;
using System.Windows.Media.Animation;
using Window = System.Windows.Window;
using Place = DevExpress.Xpf.Map.Place;

namespace SolriNia.WPF.Map;
using Document = DevExpress.Map.Document;

/// <summary>
/// Interaktionslogik für MapViewControl.xaml
/// </summary>
public partial class MapViewControl : UserControl, IDisposable, IMapViewControl, IViewControl, ITreeNavigator
{
    private bool _isMapDrilledDown = false;

    private readonly IDispatcherHelper _dispatcher;
    private readonly IDialogService _dialogService;
    private readonly DisabledLanravanObjectVisualManager _disabledOpacityManager;
    private readonly IWcfConnector _wcfConnector;
    private System.Windows.Media.DoubleCollection RangeStops;
    private ColorCollection RangeColors;

    protected AllPowerResult rtAllPowerResult;
    protected ResultViewControl rtResultViewControl;
    protected IStarHelper rtStarHelper;
    protected QueryHelper rtQueryHelper;
    protected DocumentViewControl rtDocumentViewControl;

    /// <summary>
    /// When set, CreateContextMenu adds the ad hoc analysis item in place of the options item.
    /// </summary>
    private bool _isRuntimeModeOn;
    private VectorLayer _opaqueLayer;
    private const int OpaqueLayerZindex = 0;
    private PresMapDef rtMapDef;
    public Dictionary<string, string> Values4Tooltip;
    private string rtCubeName;
    private string rtStarDatasetTitle;
    private string rtStarDatasetUnitTitle;
    private CalvoVia.MetaInfos.DimId[] rtDimIds;
    private double[,,] rtData;
    private string[,,] rtDatatext;
    private string formatString;
    private string translatedUnitTitle;
    private double iconFontSize;

    private VectorLayer _mainMapLayer;
    private VectorLayer _poiLayer;
    /// <summary>
    /// Set to the default map's header text whenever the menu is built while the map is not drilled
    /// down.
    /// </summary>
    private string _heatMapTopRegionName;
    private string _heatMapLastRegionName;
    /// <summary>
    /// Recorded on every menu build from the KML file name. The go-back handler compares against
    /// it, case-insensitively, to decide whether to restore the start zoom and center.
    /// </summary>
    private string _defaultRegionName;
    /// <summary>
    /// History of earlier regions used as a stack: MenuItemGoBack_Click removes and reuses only the
    /// last entry.
    /// </summary>
    private List<string> _goBackRegionName = new List<string>();

    /// <summary>
    /// When its Caption is not empty, the flat linked-map list gets one extra "use coordinate
    /// settings" entry for the current region, added first.
    /// </summary>
    private LinkedMapFile selectedMapFileFromFurther;

    private readonly bool isPreview = false;
    private List<MapPopupModel> rtMapPopupModels;

    private bool _blockNextSelectionEvent;

    private IStarSettings _starSettings;
    private IMapObj _mapObj;

    /// <summary>
    /// The drill-down menu item acts only while this is non-null.
    /// </summary>
    private MapPath selectedMapPath;

    private bool rtDisposed;

    /// <summary>
    /// Climbs the visual tree with VisualTreeHelper.GetParent until it meets a ContextMenu. It
    /// returns null for a null start or when no ancestor is a ContextMenu, so callers check for
    /// null before closing.
    /// </summary>
    private System.Windows.Controls.ContextMenu FindParentContextMenu(DependencyObject element)
    {
        while (element != null)
        {
            if (element is System.Windows.Controls.ContextMenu cm)
            {
                return cm;
            }
            element = VisualTreeHelper.GetParent(element);
        }
        return null;
    }

    private void BuildDrilldownMenu(List<MapRanges> mapRangesList, System.Windows.Controls.MenuItem parentMenu)
    {
        // Grouping by DrilldownLevel only serves the root check below; the items themselves are
        // attached in list order in the loop that follows.
        var rangesByLevel = mapRangesList
            .GroupBy(r => r.DrilldownLevel)
            .ToDictionary(g => g.Key, g => g.ToList());
        // Without any level-0 range nothing could hang directly under parentMenu, so the whole
        // tree is skipped.
        if (!rangesByLevel.ContainsKey(0)) return;// Level 0 must exist, ignore otherwise

        // Holds the most recently built item per level, and a range at level n attaches to the
        // latest level n-1 item seen before it. The list must therefore be ordered parent first.
        // Example: [A0, B1, C1, D0, E1] gives A{B, C} and D{E}.
        Dictionary<int, System.Windows.Controls.MenuItem> levelMenus = new Dictionary<int, System.Windows.Controls.MenuItem>();

        foreach (var range in mapRangesList)
        {
            var mapMenuItem = new System.Windows.Controls.MenuItem
            {
                Header = new TextBlock
                {
                    Text = range.SvgName,
                    TextTrimming = TextTrimming.CharacterEllipsis
                },
                Icon = GeneralHelper.TextBlockSegoe("\uE81E"),
                Tag = range
            };

            // Mark current map file as (*)
            if (HeatMapLastRegionName != null && string.Compare(HeatMapLastRegionName, range.SvgName, true) == 0)
            {
                // The range for the region now shown is rebuilt as a "use coordinate settings
                // (name)" entry with its own icon. It keeps the same Tag, and the handlers below
                // go onto this replacement.
                mapMenuItem = new System.Windows.Controls.MenuItem
                {
                    Header = new TextBlock() { TextWrapping = TextWrapping.Wrap, Text = LOC.UseCoordinateSettings + " (" + HeatMapLastRegionName + ")" },
                    Tag = range,
                    Icon = GeneralHelper.TextBlockSegoe("\uE72D")
                };
            }
            // Walks the logical Parent chain from the element that was hit up to its MenuItem and
            // drills only if the pointer is over that item. Marking the preview event handled
            // keeps the bubbling MouseUp handlers from acting on the same release.
            mapMenuItem.PreviewMouseUp += (s, e) =>
            {
                FrameworkElement source = e.OriginalSource as FrameworkElement;
                while (source != null && !(source is System.Windows.Controls.MenuItem))
                    source = source.Parent as FrameworkElement;

                if (source is System.Windows.Controls.MenuItem mi && mi.IsMouseOver)
                {
                    DrillMap_Click(mi, e);
                    e.Handled = true;
                    var ctxMenu = FindParentContextMenu(mi);
                    if (ctxMenu != null)
                        ctxMenu.IsOpen = false;
                }
            };
            // Fallback for leaf items only: items with children are left alone so they can open
            // their submenu instead of drilling.
            mapMenuItem.MouseUp += (s, e) =>
            {
                if (s is System.Windows.Controls.MenuItem mi && mi.Items.Count == 0)
                {
                    DrillMap_Click(mi, e);
                    e.Handled = true;
                    var ctxMenu = FindParentContextMenu(mi);
                    if (ctxMenu != null)
                        ctxMenu.IsOpen = false;
                }
            };
            // The Click wiring gives keyboard activation the same drill behaviour, with the item
            // as sender.
            mapMenuItem.Click += DrillMap_Click;

            // Attach to hierarchy
            if (range.DrilldownLevel == 0)
            {
                // Root item
                parentMenu.Items.Add(mapMenuItem);
            }
            else
            {
                // Sub-item under its parent
                if (levelMenus.TryGetValue(range.DrilldownLevel - 1, out var parent))
                {
                    // A range whose parent level has no item yet is not attached anywhere, though
                    // it is still stored as the latest item of its own level.
                    parent.Items.Add(mapMenuItem);
                }
            }

            // Keep this level's menu for future children
            levelMenus[range.DrilldownLevel] = mapMenuItem;
        }
    }
    /// <summary>
    /// Creates a new menu on every call. Passing optionsEnabled as false suppresses the options
    /// item, which only appears when runtime mode is off.
    /// </summary>
    private ContextMenu CreateContextMenu(bool optionsEnabled = true)
    {
        if (mapDocument?.ContextMenu != null)
        {
            // Detaches the opening handler from the menu being replaced so the old menu no longer
            // reacts once the new one takes over.
            mapDocument.ContextMenu.ContextMenuOpening -= contextMenu_ContextMenuOpening;
        }

        var contextMenu = new ContextMenu();
        contextMenu.ContextMenuOpening += contextMenu_ContextMenuOpening;

        var toggleLablesOnOff = new System.Windows.Controls.MenuItem
        {
            Header = LOC.MapsShowLables,
            Icon = GeneralHelper.TextBlockSegoe("\uE932")
        };
        toggleLablesOnOff.Click += ToggleLablesOnOff_Click;
        contextMenu.Items.Add(toggleLablesOnOff);

        var fitToPage = new System.Windows.Controls.MenuItem
        {
            Header = LOC.MapFitToPage,
            Icon = GeneralHelper.TextBlockSegoe("\uE9A6")
        };
        fitToPage.Click += FitToPage_Click;
        contextMenu.Items.Add(fitToPage);

        // Everything in this block needs a star dataset, including its first column's caption
        // further down.
        if (ActualAllPowerResult.StarDataset != null)
        {
            contextMenu.Items.Add(new Separator());

            if (colsInfo.HasKeyFigures)
            {
                // Identified only by its Tag; it gets no click handler here.
                MenuItem kf = new MenuItem
                {
                    Header = LOC.KeyFigures,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Tag = "KeyFigures",
                    MinWidth = 300
                };
                contextMenu.Items.Add(kf);
                contextMenu.Items.Add(new Separator());
            }
            
            MenuItem rowSubset = new MenuItem
            {
                Header = LOC.RowSubsetDotDotDot,
                Icon = GeneralHelper.TextBlockSegoe("\uE94E")
            };
            rowSubset.Click += MenuItemRowSubset_ClickAsync;
            contextMenu.Items.Add(rowSubset);

            MenuItem colSubet = new MenuItem
            {
                Header = LOC.ColumnSubsetDotDotDot,
                Icon = GeneralHelper.TextBlockSegoe("\uE769")
            };
            colSubet.Click += MenuItemColSubset_ClickAsync;
            contextMenu.Items.Add(colSubet);
            
            contextMenu.Items.Add(new Separator());
            
            // Returns the same menu instance with any saved-subset items appended.
            contextMenu = AddSavedSubsetMenu(contextMenu);

            // The info item shows the cube name, dataset title, and first column caption with the
            // localized unit on three lines. The fixed height of 50 leaves room for them.
            var summary = LOC.GetLocalized(rtStarDatasetUnitTitle);
            MenuItem starDataset = new MenuItem
            {
                Header = new TextBlock()
                {
                    VerticalAlignment = VerticalAlignment.Top,
                    Text = $"{rtCubeName}\n{rtStarDatasetTitle}\n{ActualAllPowerResult.StarDataset.Cols[0].Caption} {summary}",
                },
                Height = 50, Icon = GeneralHelper.TextBlockSegoe("\uE783")
            };
            starDataset.Click += PoiInfoPopup_Click;
            contextMenu.Items.Add(starDataset);
            contextMenu.Items.Add(new Separator());
        }

        // The linked-map section appears only when at least one map range is defined; otherwise
        // the single settings item further below is used.
        if (rtMapDef.MapRangesList != null && rtMapDef.MapRangesList.Count > 0)
        {
            MenuItem linkedMapFiles = new MenuItem
            {
                Header = LOC.LinkedMapFiles,
                Tag = "LinkedMapFiles",
                HorizontalAlignment = HorizontalAlignment.Left,
                MinWidth = 300
            };
            contextMenu.Items.Add(linkedMapFiles);
            contextMenu.Items.Add(new Separator());

            MenuItem mapsHeatmap;
            // Example: "Regions.kmz" gives "Regions", and an empty file name falls back to
            // "Default-Map".
            string mapHeaderText = rtMapDef.KmlFile.Replace(".kmz", "");
            if (string.IsNullOrEmpty(mapHeaderText))
            {
                mapHeaderText = "Default-Map";
            }
            _defaultRegionName = mapHeaderText;

            // When drilled down, this entry jumps back to the default map. Otherwise it reapplies
            // the default file's coordinate settings and records the top region name.
            if (IsMapDrilledDown)
            {
                mapsHeatmap = new MenuItem
                {
                    Header = new TextBlock() { Text = mapHeaderText, TextTrimming = TextTrimming.CharacterEllipsis },
                    Icon = GeneralHelper.TextBlockSegoe("\uE909")
                };
                mapsHeatmap.Click += MapFileDefault_Click;
                linkedMapFiles.Items.Add(mapsHeatmap);
                linkedMapFiles.Items.Add(new Separator());
            }
            else
            {
                mapsHeatmap = new MenuItem
                {
                    Header = new TextBlock() { TextWrapping = TextWrapping.Wrap, Text = LOC.UseCoordinateSettings + " (" + mapHeaderText + ")" },
                    Icon = GeneralHelper.TextBlockSegoe("\uE72D")
                };
                _heatMapTopRegionName = mapHeaderText;
                mapsHeatmap.Click += GetValuesFromDefaultMapFile_Click;
                linkedMapFiles.Items.Add(mapsHeatmap);
                linkedMapFiles.Items.Add(new Separator());
            }

            bool useHierarchy = false;
            if (rtMapDef.ShowLinkedMapFilesAsHierarchy)
            {
                // The tree is used only when the option is on and some range lies below level 0.
                // With all ranges at level 0 the flat list is built even if the option is set.
                useHierarchy = rtMapDef.MapRangesList.Any(mr => mr.DrilldownLevel > 0);
            }

            // Counts the entries added to the flat list. It drives the cap and keeps the extra
            // "further" entry to the first pass only.
            int rs = 0;
            foreach (MapRanges range in rtMapDef.MapRangesList)
            {
                // In the flat list, the current region gets a coordinate-settings entry. If a map
                // was chosen from the "more" list, that entry is added on the first pass and the
                // range still falls through as a normal entry. Otherwise the range matching the
                // current region is swapped for it and skipped with continue. Both cases count
                // toward the cap.
                if (HeatMapLastRegionName != null && !useHierarchy)
                {
                    if (!string.IsNullOrEmpty(selectedMapFileFromFurther?.Caption) && rs == 0)
                    {
                        mapsHeatmap = new MenuItem
                        {
                            Header = new TextBlock() { TextWrapping = TextWrapping.Wrap, Text = LOC.UseCoordinateSettings + " (" + HeatMapLastRegionName + ")" },
                            Icon = GeneralHelper.TextBlockSegoe("\uE72D")
                        };
                        mapsHeatmap.Click += GetValuesFromDrillMapFile_Click;
                        linkedMapFiles.Items.Add(mapsHeatmap);
                        rs++;
                    }
                    else if (string.Compare(HeatMapLastRegionName, range.SvgName, true) == 0)
                    {
                        mapsHeatmap = new MenuItem
                        {
                            Header = new TextBlock() { TextWrapping = TextWrapping.Wrap, Text = LOC.UseCoordinateSettings + " (" + HeatMapLastRegionName + ")" },
                            Icon = GeneralHelper.TextBlockSegoe("\uE72D")
                        };
                        mapsHeatmap.Click += GetValuesFromDrillMapFile_Click;
                        linkedMapFiles.Items.Add(mapsHeatmap);
                        rs++;
                        continue;
                    }
                }

                if (useHierarchy)
                {
                    // The whole range list goes to BuildDrilldownMenu at once, and the break keeps
                    // the loop to a single pass.
                    BuildDrilldownMenu(rtMapDef.MapRangesList, linkedMapFiles);
                    break; 
                }
                else
                {
                    // Example with a cap of 3 and ranges A to E: A, B and C are listed, D produces
                    // the "more" entry, and the loop stops, so E never appears. A cap of 0 shows
                    // only "more".
                    if (rs < rtMapDef.MaxLinkedMapFilesContextMenuCount)
                    {
                        mapsHeatmap = new MenuItem
                        {
                            Header = new TextBlock() { Text = range.SvgName, TextTrimming = TextTrimming.CharacterEllipsis },
                            Icon = GeneralHelper.TextBlockSegoe("\uE81E")
                        };
                        mapsHeatmap.Click += DrillMap_Click;
                        linkedMapFiles.Items.Add(mapsHeatmap);
                        rs++;
                    }
                    else
                    {
                        mapsHeatmap = new MenuItem
                        {
                            Header = new TextBlock() { Text = LOC.WeitereDotDotDot, TextTrimming = TextTrimming.CharacterEllipsis },
                            Icon = GeneralHelper.TextBlockSegoe("\uE712")
                        };
                        mapsHeatmap.Click += DrillMapFurther_Click;
                        linkedMapFiles.Items.Add(mapsHeatmap);
                        break;
                    }
                }
            }
            if (rtMapDef.MapRangesList.Count > 0)
            {
                MenuItem drilldownItem = new MenuItem
                {
                    Header = LOC.Drilldown,
                    Icon = GeneralHelper.TextBlockSegoe("\uE826")
                };
                // Removing before adding keeps exactly one subscription of the handler on the
                // item.
                drilldownItem.Click -= MenuItemDrilldownMap_Click;
                drilldownItem.Click += MenuItemDrilldownMap_Click;
                contextMenu.Items.Add(drilldownItem);
            }
            // Offered only when there is history to return to. InputGestureText only displays the
            // shortcut and does not bind it.
            if (GoBackRegionName?.Count > 0)
            {
                MenuItem backToPreviousMapItem = new MenuItem
                {
                    Header = LOC.BackToPreviousMap,
                    Icon = GeneralHelper.TextBlockSegoe("\uE72B"),
                    InputGestureText = LOC.AltLeft
                };
                backToPreviousMapItem.Click += MenuItemGoBack_Click;
                contextMenu.Items.Add(backToPreviousMapItem);
            }
        }
        else
        {
            // Without linked maps, one entry tagged "OnlySettings" reapplies the default map
            // file's coordinate settings.
            MenuItem gotoDefaultMapcFile = new MenuItem
            {
                Header = LOC.UseCoordinateSettings,
                Icon = GeneralHelper.TextBlockSegoe("\uE72D"),
                Tag = "OnlySettings"
            };
            gotoDefaultMapcFile.Click += GetValuesFromDefaultMapFile_Click;
            contextMenu.Items.Add(gotoDefaultMapcFile);
        }

        // The F9 text is display only; any key handling lives outside this menu.
        MenuItem recalculateItem = new MenuItem
        {
            Header = LOC.Recalculate,
            Icon = GeneralHelper.TextBlockSegoe("\uE72C"),
            InputGestureText = "F9"
        };
        recalculateItem.Click += MenuItemRecalculate_ClickAsync;
        contextMenu.Items.Add(recalculateItem);

        if (_isRuntimeModeOn)
        {
            MenuItem adhocAnalysisItem = new MenuItem
            {
                Header = LOC.AdHocAnalysis,
                Icon = GeneralHelper.TextBlockSegoe("\uE9F9"),
            };
            adhocAnalysisItem.Click += AdHocAnalysisItemOnClick;
            contextMenu.Items.Add(adhocAnalysisItem);
        }
        else if (optionsEnabled)
        {
            contextMenu.Items.Add(new Separator());
            MenuItem optionsItem = new MenuItem
            {
                Header = LOC.OptionsDotDotDot,
                Icon = GeneralHelper.TextBlockSegoe("\uE713"),
                IsEnabled = optionsEnabled
            };
            optionsItem.Click += MenuItemOptions_ClickAsync;
            contextMenu.Items.Add(optionsItem);
        }

        // Model entries are appended last, after options or ad hoc analysis.
        AppendModelsMenu(contextMenu);
        return contextMenu;
    }

    /// <summary>
    /// Does nothing until a map path is selected, and passes null as the second argument to
    /// DrilldownMap.
    /// </summary>
    private void MenuItemDrilldownMap_Click(object sender, RoutedEventArgs e)
    {
        if(selectedMapPath != null)
        {
            DrilldownMap(selectedMapPath, null);
        }
    }

    /// <summary>
    /// Pops the last history entry into the current region. Example: history [World, Europe] with
    /// Germany shown makes Europe current and leaves [World]. Returning to the default region also
    /// resets zoom and center to rtMapDef's start values before the map refresh.
    /// </summary>
    private void MenuItemGoBack_Click(object sender, RoutedEventArgs e)
    {
        if (_goBackRegionName?.Count > 0)
        {
            int lastIndex = _goBackRegionName.Count - 1;
            _heatMapLastRegionName = _goBackRegionName[lastIndex];
            _goBackRegionName.RemoveAt(lastIndex);
            if (string.Equals(_heatMapLastRegionName, _defaultRegionName, StringComparison.OrdinalIgnoreCase))
            {
                mapControl.ZoomLevel = rtMapDef.Zoom;
                mapControl.CenterPoint = new GeoPoint(rtMapDef.StartLattitude, rtMapDef.StartLongitude);
            }
            RefreshMap(false);
        }
    }

    /// <summary>
    /// Same step as the menu item; passing nulls works because the handler never reads sender or e.
    /// </summary>
    public void MapGoBack()
    {
        MenuItemGoBack_Click(null, null);
    }

    /// <summary>
    /// Relational datasets get no saved-subset entries.
    /// </summary>
    private ContextMenu AddSavedSubsetMenu(ContextMenu lcContextMenu)
    {
        bool armed = false;
        if (rtAllPowerResult.StarDataset.IsRelational)
        {
            return lcContextMenu;
        }
        // A saved-subset entry appears only when ultimate rows or columns are off and exactly one
        // subset of that kind exists. The separator is added only if at least one entry was added.
        if (rtAllPowerResult?.TempDataSource.UseUltimateRows == false)
        {
            if (rtAllPowerResult?.TempDataSource.RowSubsets.Subsets.Count == 1)
            {
                MenuItem savedRowSubset = new MenuItem
                {
                    Header = LOC.SavedRowSubsetDotDotDot,
                    Icon = GeneralHelper.TextBlockSegoe("\uE94E")
                };
                savedRowSubset.Click += OpenSavedRowSubsetDialog;
                lcContextMenu.Items.Add(savedRowSubset);
                armed = true; // show separater
            }
        }
        if (rtAllPowerResult?.TempDataSource.UseUltimateCols == false)
        {
            if (rtAllPowerResult?.TempDataSource.ColSubsets.Subsets.Count == 1)
            {
                MenuItem savedColumnSubset = new MenuItem
                {
                    Header = LOC.SavedColumnSubsetDotDotDot,
                    Icon = GeneralHelper.TextBlockSegoe("\uE769")
                };
                savedColumnSubset.Click += OpenSavedColumnSubsetDialog;
                lcContextMenu.Items.Add(savedColumnSubset);
                armed = true; // show separater
            }
        }
        if (armed)
        {
            lcContextMenu.Items.Add(new Separator());
        }
        return lcContextMenu;
    }

    /// <summary>
    /// Passes true to open the column variant of the saved-subset dialog. Exceptions are logged
    /// here because in an async void handler they would otherwise escape to the dispatcher.
    /// </summary>
    private async void OpenSavedColumnSubsetDialog(object sender, RoutedEventArgs e)
    {
        try
        {
            await rtResultViewControl.SelectSavedSubsetDialog(true);
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }
    }

    /// <summary>
    /// Row variant of the handler above, passing false to the shared dialog.
    /// </summary>
    private async void OpenSavedRowSubsetDialog(object sender, RoutedEventArgs e)
    {
        try
        {
            await rtResultViewControl.SelectSavedSubsetDialog(false);
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }
    }
}
