/*
 * Sets up and refreshes a DevExpress vector map that colours regions and pins points of interest
 * from an AllPowerResult's dataset. Init stores the collaborators, resolves the table data,
 * applies the MapDef view settings and then calls RefreshMap, so RefreshMap relies on rtMapDef,
 * ActualAllPowerResult and the helpers already being assigned. RefreshMap creates the main vector
 * layer once, rebuilds colsInfo, chooses a POI or traffic-light rendering path and, only on the
 * first pass, loads region shapes from an embedded KMZ or the world shapefile. The ShapesLoaded
 * handler then adds title attributes and computes the shapes' bounding box in the shared rt*
 * fields. Right-click suppression and selection handling lead into drill-down when the MapDef
 * allows it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Map;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Document;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Models;
using SolriNia.WPF.Result;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Themes;

namespace SolriNia.WPF.Map;

public partial class MapViewControl : UserControl, IDisposable, IMapViewControl
{
    public Location GetCenterFromMapControl()
    {
        // Location takes latitude first, so Y (latitude) goes before X (longitude), the reverse of
        // the GeoPoint's X/Y accessors.
        return new Location(mapControl.CenterPoint.GetY(), mapControl.CenterPoint.GetX());
    }

    public async Task SetMapDefChanged(bool pmWithUpdate = false)
    {
        // The working rtMapDef is written back into the result first, so both branches below pass
        // the current definition.
        ActualAllPowerResult.MapDef = rtMapDef;

        if (pmWithUpdate)
        {
            // The update path leaves document history alone; it only tells the query helper to
            // apply the changed definition.
            await rtQueryHelper.SetMapDefChanged(this, ActualAllPowerResult, ActualAllPowerResult.MapDef, false);
        }
        else
        {
            
            // The no-update path applies the definition without a recalculation, then records it
            // in the document's history.
            await rtQueryHelper.SetMapDefChangedNoUpdate(this, ActualAllPowerResult, ActualAllPowerResult.MapDef);

            var lcStarObjectForDocument = rtDocumentViewControl.GetStarObjectForDocument();
            if (lcStarObjectForDocument != null)
            {
                // The star object gets what ProtobufHelper.Clone returns for
                // rtAllPowerResult.MapDef, rather than the live instance, before the history entry
                // is added.
                lcStarObjectForDocument.LanravanObj.Map.MapDef = PrinoVia.Helpers.ProtobufHelper.Clone(rtAllPowerResult.MapDef);
                StarNavigationUtilities.AddHistory(lcStarObjectForDocument, RecalcStarAllPower.ERecalcStarAllPower.ChangeMapDef);
                
                // Called after AddHistory so the toolbar's back/forward buttons reflect the new
                // entry.
                rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
            }
        }
        return;
    }

    /// <summary>
    /// Returns the error text from the slicer buttons' Init, or an empty string when no toolbox
    /// exists and the slicer buttons are not initialised.
    /// </summary>
    public async Task<string> Init(DocumentViewControl pmDocumentViewControl, ResultViewControl pmResultViewControl, AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, QueryHelper pmQueryHelper
                            , ContentControl pmToolBoxContainer = null)
    {
        Logger.Log("START MapControl.Init");

        // The bounds start at the opposite extremes so that the first coordinate compared with
        // Math.Min/Math.Max always replaces them.
        rtMinLongitude = double.MaxValue;
        rtMinLatitude = double.MaxValue;
        rtMaxLongitude = double.MinValue;
        rtMaxLatitude = double.MinValue;

        DocumentViewControl = pmDocumentViewControl;
        rtResultViewControl = pmResultViewControl;
        ActualAllPowerResult = pmAllPowerResult;
        rtMapDef = pmAllPowerResult.MapDef;
        rtStarHelper = pmStarHelper;
        rtQueryHelper = pmQueryHelper;

        LanguageHelper.SetHideThousandSeparator(rtMapDef.HideThousandSeparator);

        // A linked map table is loaded only when the result uses neither ultimate columns nor
        // ultimate rows and a TableResourceID is set.
        if (!pmAllPowerResult.TempDataSource.UseUltimateCols && !pmAllPowerResult.TempDataSource.UseUltimateRows
            && !string.IsNullOrEmpty(pmAllPowerResult.MapDef.TableResourceID))
        {
            AllPowerResult lcTempAllPowerResult = null;

            var lcMyList = await rtStarHelper.GetPublicDocs(ELanravanThemeItemType.MapTable, true);
            // Only the first public MapTable document whose ResourceID matches is used; if none
            // matches, rtData and rtDatatext are not assigned in this branch.
            foreach (LanravanThemeItem lcLanravanThemeItem in lcMyList)
            {
                if (lcLanravanThemeItem.ResourceID.Equals(pmAllPowerResult.MapDef.TableResourceID))
                {
                    lcTempAllPowerResult = await DocumentViewControl.GetAllPowerAsync(lcLanravanThemeItem);
                    // The definition, columns, rows and text rows of the linked table replace
                    // those in ActualAllPowerResult, so later code renders the linked table's
                    // data.
                    ActualAllPowerResult.TableDef = lcTempAllPowerResult.TableDef;
                    ActualAllPowerResult.StarDataset.Cols = lcTempAllPowerResult.StarDataset.Cols;
                    ActualAllPowerResult.StarDataset.Rows = lcTempAllPowerResult.StarDataset.Rows;
                    rtMapDef.TableCaption = lcLanravanThemeItem.Caption;

                    ActualAllPowerResult.StarDataset.TextRows = lcTempAllPowerResult.StarDataset.TextRows;

                    if (lcTempAllPowerResult.StarDataset.IsRelational)
                    {
                        // Slicer buttons are collapsed for a relational linked dataset.
                        ctlSlicerButtons.Visibility = Visibility.Collapsed;
                    }

                    rtDatatext = LanravanDataPoints.GetCellArrayTextFromAllPowerData(lcTempAllPowerResult);
                    // Both cell arrays come from the linked result here, not from
                    // ActualAllPowerResult as in the else branch.
                    rtData = LanravanDataPoints.GetCellArrayFromTextAllPowerData(lcTempAllPowerResult, 0);
                    break;
                }
            }
        }
        else
        {
            rtData = LanravanDataPoints.GetCellArrayFromAllPowerData(ActualAllPowerResult, 0, false);
            rtDatatext = LanravanDataPoints.GetCellArrayTextFromAllPowerData(ActualAllPowerResult);
        }

        rtCubeName = ActualAllPowerResult.StarDataset.CubeName;
        rtStarDatasetTitle = ActualAllPowerResult.StarDataset.Title;
        rtStarDatasetUnitTitle = ActualAllPowerResult.StarDataset.UnitTitle;
        string lcError = "";

        // The initial view comes from the MapDef; a StartLattitude of 0 later makes RefreshMap
        // zoom to fit the layer instead.
        mapControl.ZoomLevel = rtMapDef.Zoom;
        mapControl.CenterPoint = new GeoPoint(rtMapDef.StartLattitude, rtMapDef.StartLongitude);
        mapControl.CoordinatesPanelOptions.Visible = rtMapDef.ShowCoordinatesPanel;
        mapControl.ScalePanelOptions.Visible = rtMapDef.ShowScalePanel;
        mapControl.ZoomTrackbarOptions.Visible = rtMapDef.ShowZoomScrollPanel;
        mapControl.ScrollButtonsOptions.Visible = rtMapDef.ShowZoomScrollPanel;
        // Each mouse-wheel notch changes the zoom level by half a step.
        mapControl.MouseWheelZoomingStep = 0.5;

        // Metadata is ensured before the child theme list is built and the map is drawn, since
        // both read from the result.
        await rtStarHelper.AssureAllMetaData(pmAllPowerResult);

        InitChildLanravanThemeItemsList();

        Logger.LogDebug("-> RefreshMap");

        RefreshMap();

        Logger.LogDebug("<- RefreshMap");

        // An existing toolbox is re-initialised for the new result; a new one is created only when
        // a container is supplied to host it.
        if (rtMapToolBox != null)
        {
            rtMapToolBox.InitAccordion(pmResultViewControl, pmAllPowerResult, this);
            rtMapToolBox.CtlQueryToolBar.UpdateIconForeground();
        }
        else if (pmToolBoxContainer != null)
        {
            rtMapToolBox = new MapToolBox(pmDocumentViewControl, pmResultViewControl, pmAllPowerResult, this);
            pmToolBoxContainer.Content = rtMapToolBox;
        }

        // Slicer buttons need the toolbox's query toolbar, so they are set up only once a toolbox
        // exists.
        if (rtMapToolBox != null)
        {
            Logger.LogDebug("-> SlicerButtons");

            lcError = await ctlSlicerButtons.Init(pmAllPowerResult, pmStarHelper, rtMapToolBox.QueryToolBar, false, rtDocumentViewControl, isPreview);

            Logger.LogDebug("<- SlicerButtons");

            rtMapToolBox.CtlQueryToolBar.VisibleUltimateDesigner(true);
            rtMapToolBox.CtlQueryToolBar.EnableOrDisableUltimateDesigner(true);

            // Pivoting is turned off whenever ultimate columns or rows drive the data source.
            if (pmAllPowerResult.TempDataSource.UseUltimateCols || pmAllPowerResult.TempDataSource.UseUltimateRows)
            {
                rtMapToolBox.CtlQueryToolBar.EnableOrDisablePivot(false);
            }
            else
            {
                rtMapToolBox.CtlQueryToolBar.EnableOrDisablePivot(true);
            }
        }

        // The background stays transparent unless the MapDef holds a non-empty colour.
        mapDocument.Background = new SolidColorBrush(Colors.Transparent);
        if (rtMapDef.BackGroundColor != null)
        {
            if (rtMapDef.BackGroundColor.isEmpty == false)
            {
                mapDocument.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtMapDef.BackGroundColor);
            }
        }

        rtDocumentViewControl?.SetTitle(pmAllPowerResult, tbTitle, tbPdfTitle, vbImage, bImagePreviewRect, colsInfo, false);
        rtDocumentViewControl?.SetAdditionalTitle(pmAllPowerResult, tbTitleAdditional);
        rtDocumentViewControl?.SetOptionsText(pmAllPowerResult, tbOptionsText);
        rtDocumentViewControl?.SetUnitTitle(pmAllPowerResult, tbUnitTitle);
        rtDocumentViewControl?.SetFootnote(pmAllPowerResult, tbFooter, tbPdfFooter, colsInfo);

        // In runtime mode the menu is always built with false; otherwise the argument is true only
        // while the map is not drilled down.
        if (_isRuntimeModeOn)
        {
            mapDocument.ContextMenu = CreateContextMenu(false);
            mapDocument.ContextMenu.Opened += ContextMenu_Opened;
        }
        else
        {
            mapDocument.ContextMenu = CreateContextMenu(!_isMapDrilledDown);
            mapDocument.ContextMenu.Opened += ContextMenu_Opened;
        }

        Logger.Log("END MapControl.Init");

        return lcError;
    }

    /// <summary>
    /// In runtime mode drill-down needs both the MapDef flag and a presentation project that does
    /// not disable mobile map drill-down; otherwise only the result's MapDef flag counts, and a
    /// missing MapObj or MapDef yields false.
    /// </summary>
    public bool AllowDrillDown
    {
        get
        {
            if (_isRuntimeModeOn)
            {
                if (MapObj == null)
                {
                    return false;
                }

                var lcMobileMapDrill = !MapObj.StarObj.StarMainPageI.PresProject.MobileNoMapDrilldown;

                return MapObj.MapDef.AllowDrillDown && lcMobileMapDrill;
            }

            if (rtAllPowerResult.MapDef == null)
            {
                return false;
            }

            return rtAllPowerResult.MapDef.AllowDrillDown;
        }
    }

    /// <summary>
    /// Recalculates from the star object's last result, falling back to rtAllPowerResult; any
    /// exception is logged and its message returned instead of thrown, so callers must treat a
    /// returned string as a possible error.
    /// </summary>
    public async Task<string> RefreshFromRuntime()
    {
        try
        {
            var lcStarObj = MapObj;
            var lcAllPowerResult = lcStarObj?.LastAllPowerResult ?? rtAllPowerResult;

            return await rtQueryHelper.StartRecalc( this,
                                                                lcAllPowerResult,
                                                                RecalcStarAllPower.ERecalcStarAllPower.FromRuntimePage,
                                                                lcAllPowerResult.TempDataSource,
                                                                true);
        }
        catch (Exception lcException)
        {
            Logger.Log(lcException.Message);
            return lcException.Message;
        }
    }

    public void RefreshMap(bool pmMapDefChanged = false)
    {
        // The bounds are reset on every refresh so that the ShapesLoaded handler recomputes them
        // from scratch.
        rtMinLongitude = double.MaxValue;
        rtMinLatitude = double.MaxValue;
        rtMaxLongitude = double.MinValue;
        rtMaxLatitude = double.MinValue;
        // The main layer is created and added to the map only once; later refreshes reuse it and
        // its loaded data.
        if (_mainMapLayer == null)
        {
            _mainMapLayer = new VectorLayer
            {
                EnableSelection = false,

                EnableHighlighting = false,
                ShapeStrokeStyle = new StrokeStyle
                {
                    Thickness = 1

                },
                ShapeTitleOptions = new ShapeTitleOptions
                {
                    VisibilityMode = VisibilityMode.Never,
                }
            };

            // Titles and tooltips are switched on only if labels or values are shown; the pattern
            // names match attributes that OnDataAdapterShapesLoaded adds to each path.
            if (rtMapDef.ShowLabels || rtMapDef.ShowValues)
            {
                _mainMapLayer.ShapeTitleOptions.VisibilityMode = VisibilityMode.Always;
                _mainMapLayer.ToolTipPattern = "{TitleName}";
                _mainMapLayer.ToolTipEnabled = true;

                if (rtMapDef.ShowLabels && rtMapDef.ShowValues)
                {
                    _mainMapLayer.ShapeTitleOptions.Pattern = "{TitleNameAndValue}";
                }
                else if (rtMapDef.ShowLabels)
                {
                    _mainMapLayer.ShapeTitleOptions.Pattern = "{TitleName}";
                }
                else if (rtMapDef.ShowValues)
                {
                    _mainMapLayer.ShapeTitleOptions.Pattern = "{TitleValue}";
                }
            }

            mapControl.Layers.Add(_mainMapLayer);
        }

        mapControl.Background = new SolidColorBrush(Colors.Transparent);
        if (rtMapDef.BackGroundColor?.isEmpty == false)
        {
            mapControl.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtMapDef.BackGroundColor);
        }

        // colsInfo is rebuilt from the current dataset on every refresh, because
        // InitHeatmapDevExpress, the POI code and the titles read it.
        colsInfo = new ColsInfo(ActualAllPowerResult.StarDataset, ActualAllPowerResult.TempDataSource.UseUltimateCols);
        
        // The wait cursor covers heatmap building and POI pinning and is cleared at the end of the
        // method.
        Mouse.OverrideCursor = Cursors.Wait;
        InitHeatmapDevExpress(0);

        // POI format pins points using the key-figure column's traffic-light definitions, and
        // hides any existing POI layer when those definitions are missing.
        if (ActualAllPowerResult?.MapDef != null && ActualAllPowerResult.MapDef.MapPoiFormat)
        {
            if (ActualAllPowerResult.TempDataSource.UltimateCols?.Items.Count > 1)
            {
                // Reads item 1, so the guard above requires at least two UltimateCols items.
                if (ActualAllPowerResult.TempDataSource.UltimateCols.Items[1].AllowTrafficLight)
                {
                    if (colsInfo.IndexKeyFigure >= 0 && ActualAllPowerResult.StarDataset.Cols[colsInfo.IndexKeyFigure].UseTrafficLightDefs && ActualAllPowerResult.StarDataset.Cols[colsInfo.IndexKeyFigure].TrafficLightDefs != null)
                    {
                        PinPoisSyncfusion(ActualAllPowerResult.StarDataset.Cols[colsInfo.IndexKeyFigure].TrafficLightDefs, ActualAllPowerResult.StarDataset);
                    }
                    else
                    {
                        if (_poiLayer != null)
                        {
                            _poiLayer.Visibility = Visibility.Hidden;
                        }
                    }
                }
            }
            else
            {
                if (_poiLayer != null)
                {
                    _poiLayer.Visibility = Visibility.Hidden;
                }
            }
        }
        else if (ActualAllPowerResult?.TableDef != null)
        {
            if (ActualAllPowerResult?.MapDef.TrafficLightDefsList.Count == 0)
            {
                // The default set has one black font-icon entry (glyph size 20, IconFontSize 16,
                // DynamicCount 1), so the list[0] access below always finds an entry.
                TrafficLights lcTrafLight = new TrafficLights
                {
                    IconFontSize = 16,
                    TrafficLightDefs = []
                };

                FontIconModel lcFontIcon = new(StyleHelper.GetHexValueFromBrush(Brushes.Black), "\uE819", "Name", "Segoe MDL2 Assets", 20);
                OneTrafficLight lcAreaPointColor = new()
                {
                    Color = StyleHelper.GetArgbColorFromBrush(Brushes.Black),
                    ColorInfo = FontIconModelHelper.BuildStringFromTheModel(lcFontIcon),
                };
                lcTrafLight.TrafficLightDefs.Add(lcAreaPointColor);
                lcTrafLight.DynamicCount = 1;
                ActualAllPowerResult?.MapDef.TrafficLightDefsList.Add(lcTrafLight);
            }

            // A start latitude of exactly 0 is read as "no saved view", so the map zooms to fit
            // the main layer with a 0.15 padding factor.
            if (ActualAllPowerResult?.MapDef.StartLattitude == 0)
            {
                mapControl.ZoomToFitLayerItems([_mainMapLayer], 0.15);
            }


            PinPoisSyncfusion(ActualAllPowerResult?.MapDef.TrafficLightDefsList[0], ActualAllPowerResult.StarDataset);
        }

        if (rtAllPowerResult.MapDef.AllowDrillDown)
        {
            _mainMapLayer.EnableSelection = true;

            // Removing the handler before adding it keeps one subscription however often
            // RefreshMap runs.
            mapControl.SelectionChanged -= MapControl_SelectionChanged;
            mapControl.SelectionChanged += MapControl_SelectionChanged;
        }
        else
        {
            mapControl.SelectionChanged -= MapControl_SelectionChanged;
        }

        // Shape data is loaded only while the layer has none, so later refreshes do not reload the
        // KMZ or the world map.
        if (_mainMapLayer.Data == null)
        {
            LoadMainMapLayerData();
        }

        // Titles are set again here because colsInfo was rebuilt above.
        rtDocumentViewControl?.SetTitle(ActualAllPowerResult, tbTitle, tbPdfTitle, vbImage, bImagePreviewRect, colsInfo, false);
        rtDocumentViewControl?.SetAdditionalTitle(ActualAllPowerResult, tbTitleAdditional);
        rtDocumentViewControl?.SetOptionsText(ActualAllPowerResult, tbOptionsText);
        rtDocumentViewControl?.SetUnitTitle(ActualAllPowerResult, tbUnitTitle);
        rtDocumentViewControl?.SetFootnote(ActualAllPowerResult, tbFooter, tbPdfFooter, colsInfo);

        Mouse.OverrideCursor = null;
    }

    /// <summary>
    /// Loads the region shapes into the main layer, either from the MapDef's zipped KMZ bytes or,
    /// when there are none, from the built-in world shapefile.
    /// </summary>
    private void LoadMainMapLayerData()
    {
        if (rtMapDef?.KmzFile != null && rtMapDef.KmzFile.Length != 0)
        {
            // CheckCoordinates is copied before loading because the ShapesLoaded handler reads it
            // to decide whether to collect polygons.
            colsInfo.CheckCoordinates = rtMapDef.MapRanges.CheckCoordinates;
            try
            {
                using (MemoryStream lcMs = new MemoryStream(rtMapDef.KmzFile))
                {
                    using (ZipArchive lcArchive = new ZipArchive(lcMs))
                    {
                        // The first archive entry whose name ends in ".kml" is used; the match is
                        // case-sensitive, so a ".KML" entry is not found and the error dialog is
                        // shown.
                        ZipArchiveEntry lcEntry = lcArchive.Entries.Where(x => x.Name.EndsWith(".kml")).FirstOrDefault();
                        if (lcEntry != null)
                        {
                            using (var lcKmlStream = lcEntry.Open())
                            {
                                using (MemoryStream lcMs2 = new MemoryStream())
                                {
                                    lcKmlStream.CopyTo(lcMs2);
                                    // The copy leaves the stream at its end, so it is rewound
                                    // before the adapter reads it.
                                    lcMs2.Position = 0;
                                    KmlFileDataAdapter lcKmzRegionMapDataAdapter = new KmlFileDataAdapter();
                                    // The handler is attached before LoadFromStream so that the
                                    // loaded shapes pass through it.
                                    lcKmzRegionMapDataAdapter.ShapesLoaded += OnDataAdapterShapesLoaded;
                                    lcKmzRegionMapDataAdapter.LoadFromStream(lcMs2);
                                    _mainMapLayer.Data = lcKmzRegionMapDataAdapter;
                                }
                            }

                            if (rtMapDef.ShowLabels && rtMapDef.ShowValues)
                            {
                                _mainMapLayer.ShapeTitleOptions.Pattern = "{TitleNameAndValue}";
                            }
                            else if (rtMapDef.ShowLabels)
                            {
                                _mainMapLayer.ShapeTitleOptions.Pattern = "{TitleName}";
                            }
                            else if (rtMapDef.ShowValues)
                            {
                                _mainMapLayer.ShapeTitleOptions.Pattern = "{TitleValue}";
                            }
                            // KMZ shapes use their own "name" attribute as tooltip; paths that
                            // received a value in the handler already have a specific
                            // ToolTipPattern.
                            _mainMapLayer.ToolTipPattern = "{name}";
                        }
                        else // Fehler Datei falsch
                        {
                            WrongMainMapFileDialog();
                        }
                    }
                }
            }
            catch (Exception)
            {
                WrongMainMapFileDialog();
            }
            return;
        }
        else
        {
            // The world map needs no data table, so tooltips are turned off for it.
            _mainMapLayer.Data = new ShapefileDataAdapter()
            {
                FileUri = MapHelper.GetWorldMapFileUri(),
            };
            _mainMapLayer.ToolTipEnabled = false;

            if (rtMapDef.ShowLabels && rtMapDef.ShowValues)
            {
                _mainMapLayer.ShapeTitleOptions.Pattern = "{TitleNameAndValue}";
            }
            else if (rtMapDef.ShowLabels)
            {
                _mainMapLayer.ShapeTitleOptions.Pattern = "{TitleName}";
            }
            else if (rtMapDef.ShowValues)
            {
                _mainMapLayer.ShapeTitleOptions.Pattern = "{TitleValue}";
            }
        }
    }

    /// <summary>
    /// Runs once the adapter has parsed the shapes: it drops KML point markers, adds name/value
    /// title attributes to each region path and widens the bounding box, and optionally builds a
    /// clip polygon per path.
    /// </summary>
    private void OnDataAdapterShapesLoaded(
            object sender,
            ShapesLoadedEventArgs e)
    {
        rtMinLatitude = rtMaxLongitude = double.MaxValue;
        rtMaxLatitude = rtMaxLongitude = double.MinValue;

        int count = 0;
        for (int i = 0; i < e.Shapes.Count; i++)
        {
            MapItem lcMapItem = e.Shapes[i];

            // KML point placemarks arrive as custom elements; they are removed and the index is
            // stepped back so the element that moves into slot i is not skipped.
            if (lcMapItem is MapCustomElement lcMapCustomElement)
            {
                if (lcMapCustomElement.Content is DevExpress.Xpf.Map.Native.KmlPointData)
                {
                    e.Shapes.RemoveAt(i);
                    i--;
                }

                continue;
            }

            if (lcMapItem is MapPath lcMapPath)
            {
                // Attributes are added only when tooltips show values and the lookup has entries;
                // a region missing from Values4Tooltip leaves lcValue null and gets no attributes.
                if (rtMapDef.ShowValueInTooltip && Values4Tooltip.Count > 0)
                {
                    string lcName = lcMapItem.Attributes["name"].Value as string;

                    string lcValue;
                    Values4Tooltip.TryGetValue(lcName, out lcValue);

                    if (!string.IsNullOrEmpty(lcValue))
                    {
                        // Example: name "North" with value "12.5" gives TitleNameAndValue
                        // "North\n12.5", TitleName "North" and TitleValue "12.5".
                        lcMapItem.ToolTipPattern = lcName + "\n" + lcValue;

                        lcMapItem.Attributes.Add(new MapItemAttribute()
                        {
                            Name = "TitleNameAndValue",
                            Value = lcName + "\n" + lcValue,
                        });
                        lcMapItem.Attributes.Add(new MapItemAttribute()
                        {
                            Name = "TitleName",
                            Value = lcName,
                        });
                        lcMapItem.Attributes.Add(new MapItemAttribute()
                        {
                            Name = "TitleValue",
                            Value = lcValue,
                        });
                    }

                }

                List<System.Drawing.PointF> lcPoints = [];
                foreach (var lcPoint in lcMapPath.Points)
                {
                    // In DevExpress geo points X is longitude and Y is latitude, which is how they
                    // feed the bounding-box fields.
                    double lcLongitude = lcPoint.GetX();
                    double lcLatitude = lcPoint.GetY();

                    rtMaxLatitude = Math.Max(lcLatitude, rtMaxLatitude);
                    rtMaxLongitude = Math.Max(lcLongitude, rtMaxLongitude);

                    rtMinLatitude = Math.Min(lcLatitude, rtMinLatitude);
                    rtMinLongitude = Math.Min(lcLongitude, rtMinLongitude);

                    if (colsInfo.CheckCoordinates)
                    {
                        // The points are narrowed to float for System.Drawing; each path becomes
                        // one polygon in colsInfo.GraphicsPath.
                        lcPoints.Add(new System.Drawing.PointF((float)lcLongitude, (float)lcLatitude));
                    }
                    count++;
                }

                if (colsInfo.CheckCoordinates)
                {
                    colsInfo.GraphicsPath.AddPolygon(lcPoints.ToArray());
                }

                continue;
            }
        }
    }

    private void WrongMainMapFileDialog()
    {
        // The localized message is formatted with the MapDef's KmlFile value.
        string lcContent = string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("WrongMapFile"), rtMapDef?.KmlFile);

        // The dialog task is discarded, so the caller continues without waiting and the result is
        // ignored.
        _= _dialogService.ShowDialogWithResultAsync(new DialogPar
        {
            Content = lcContent,
            Title = "LANRAVAN.starlight+",
            DialogType = DialogType.MsgBox_1Button,
            DialogIcon = DialogIcon.Warning,
            CanMaximize = false,
            CanResize = false
        });
    }

    /// <summary>
    /// Shows an existing POI layer when the key-figure column allows traffic lights, builds it with
    /// PinPoisSyncfusion if none exists yet, and hides it in every other case.
    /// </summary>
    public void RefreshPoiLayerVisibility()
    {
        if (ActualAllPowerResult?.MapDef != null && ActualAllPowerResult.MapDef.MapPoiFormat)
        {
            // The UltimateCols item index is one past the key-figure column, matching the fixed
            // index 1 used in RefreshMap when the key figure is column 0. If IndexKeyFigure is -1
            // the layer is hidden; an index past the end throws rather than yielding null.
            if (colsInfo.IndexKeyFigure >= 0 && (ActualAllPowerResult?.TempDataSource?.UltimateCols?.Items?[colsInfo.IndexKeyFigure + 1]?.AllowTrafficLight ?? false))
            {
                if (_poiLayer != null)
                {
                    _poiLayer.Visibility = Visibility.Visible;
                }
                else
                {
                    Logger.LogDebug("-> PinPoisSyncfusion");

                    PinPoisSyncfusion(ActualAllPowerResult.StarDataset.Cols[colsInfo.IndexKeyFigure].TrafficLightDefs, ActualAllPowerResult.StarDataset);

                    Logger.LogDebug("<- PinPoisSyncfusion");
                }
            }
            else
            {
                if (_poiLayer != null)
                {
                    _poiLayer.Visibility = Visibility.Hidden;
                }
            }
        }
        else
        {
            if (_poiLayer != null)
            {
                _poiLayer.Visibility = Visibility.Hidden;
            }
        }
    }

    /// <summary>
    /// When neither labels nor values are shown, the pattern is left as it is; the layer's title
    /// visibility is what hides the titles then.
    /// </summary>
    private void SetShapeTitleOptions()
    {
        if (rtMapDef.ShowLabels && rtMapDef.ShowValues)
        {
            _mainMapLayer.ShapeTitleOptions.Pattern = "{TitleNameAndValue}";
        }
        else if (rtMapDef.ShowLabels)
        {
            _mainMapLayer.ShapeTitleOptions.Pattern = "{TitleName}";
        }
        else if (rtMapDef.ShowValues)
        {
            _mainMapLayer.ShapeTitleOptions.Pattern = "{TitleValue}";
        }
    }

    /// <summary>
    /// Visibility is set before the pattern so that toggling both flags off hides the titles even
    /// though SetShapeTitleOptions keeps the old pattern.
    /// </summary>
    public void RefreshLables()
    {
        if (ActualAllPowerResult?.MapDef != null)
        {
            _mainMapLayer.ShapeTitleOptions.VisibilityMode = ActualAllPowerResult.MapDef.ShowLabels || ActualAllPowerResult.MapDef.ShowValues ? VisibilityMode.Always : VisibilityMode.Never;
            SetShapeTitleOptions();
        }
    }

    private void mapControl_PreviewMouseUp(object sender, MouseButtonEventArgs e)
    {
        // A right-click also changes the selection; the flag makes MapControl_SelectionChanged
        // skip that one event, so right-clicking does not start a drill-down.
        if (e.ChangedButton == MouseButton.Right)
        {
            _blockNextSelectionEvent = true;
        }
    }

    /// <summary>
    /// Looks for a range whose alternative SVG name matches first, then one whose SvgName matches,
    /// and returns the range's SvgName in both cases; with no match it returns an empty string.
    /// </summary>
    private string GetRegionNameFromRangesList(string drilldownRegionName)
    {
        var lcByAlternative = rtMapDef.MapRangesList.Where(x => x.SvgNameAlternative == drilldownRegionName);
        if (lcByAlternative.Count() > 0)
        {
            return lcByAlternative.First().SvgName;
        }

        var lcByValueName = rtMapDef.MapRangesList.Where(x => x.SvgName == drilldownRegionName);
        if (lcByValueName.Count() > 0)
        {
            return lcByValueName.First().SvgName;
        }

        return string.Empty;
    }

    private void MapControl_SelectionChanged(object sender, MapItemSelectionChangedEventArgs e)
    {
        // The selected path is recorded before the block check, so a right-clicked region is still
        // stored even though the drill-down is skipped; a selection that is not a MapPath stores
        // null.
        selectedMapPath = e.Selection.FirstOrDefault() as MapPath;

        if (_blockNextSelectionEvent)
        {
            // The flag is cleared at once, so only the single event that follows a right-click is
            // suppressed.
            _blockNextSelectionEvent = false;
            return;
        }

        DrilldownMap(selectedMapPath, e);
    }
}
