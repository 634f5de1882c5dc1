/*
 * Places value-coloured pins on the map and opens the popups and dialogs tied to them.
 * PinPoisSyncfusion walks the dataset rows and reads coordinates and key-figure values from the
 * rtDatatext and rtData arrays. For each value it picks a font icon or a bitmap through the
 * traffic-light threshold methods, then binds the resulting models to a fresh pin layer through
 * the control's DataContext. Popup menu items built by CreateMapPopupModels from the current theme
 * item's children lead to DoPoiPopup, which shows a one-column table in MapPopup. The subset
 * designer dialog repeats until it is cancelled or its data passes validation, then sends a recalc
 * server action and updates the document on the dispatcher.
 */
using DevExpress.Xpf.Map;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Document;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Table;
using SolriNia.WPF.Tacho;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.DIalogsInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using static CalvoVia.AllPower.RecalcStarAllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using CalvoVia.Themes;
using Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using Color = System.Windows.Media.Color;

namespace SolriNia.WPF.Map
{
    public partial class MapViewControl : UserControl, IDisposable, IMapViewControl, IViewControl, ITreeNavigator
    {
        public MapToolBox rtMapToolBox { get; private set; }

        public string HeatMapLastRegionName
        {
            get
            {
                return _heatMapLastRegionName;
            }
        }

        public List<string> GoBackRegionName
        {
            get
            {
                // Returns the live list, so callers that change it change this control's state.
                return _goBackRegionName;
            }
        }

        /// <summary>
        /// Seeded with the opposite extremes, so a min or max comparison against any real
        /// coordinate replaces them. Double.MinValue is the most negative double, not the smallest
        /// positive one.
        /// </summary>
        private double rtMinLongitude = Double.MaxValue;  
        private double rtMinLatitude = Double.MaxValue;
        private double rtMaxLongitude = Double.MinValue;
        private double rtMaxLatitude = Double.MinValue;

        public ColsInfo colsInfo { get; set; }

        TextBlock dialogText = new TextBlock()
        {
            TextWrapping = TextWrapping.Wrap,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center
        };

        public string InstanceID { get; }

        public Location LastClickLocation { get; set; }

        readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

       public IStarSettings StarSettings
        {
            get
            {
                // Resolved from the container on first read unless a setter already supplied a
                // value. Setting null makes the next read resolve again.
                if (_starSettings == null)
                {
                    _starSettings = StaticInstances.Container.Resolve<IStarSettings>();
                }
                return _starSettings;
            }
            set
            {
                _starSettings = value;
            }
        }

        public AllPowerResult ActualAllPowerResult
        {
            get
            {
                return rtAllPowerResult;
            }
            set
            {
                rtAllPowerResult = value;
            }
        }

        public DocumentViewControl DocumentViewControl
        {
            get
            {
                return rtDocumentViewControl;
            }
            set
            {
                rtDocumentViewControl = value;

                // Preview instances skip registering their slicer buttons with the document view.
                if (rtDocumentViewControl != null && !isPreview)
                {
                    rtDocumentViewControl.SlicerButtonsViewControls.Add(ctlSlicerButtons);
                    rtDocumentViewControl.SetSlicerWidth(-1);
                }
            }
        }

        public QueryHelper QueryHelper
        {
            get
            {
                return rtQueryHelper;
            }
            set
            {
                rtQueryHelper = value;
            }
        }

        public IStarHelper StarHelper
        {
            get
            {
                return rtStarHelper;
            }
            set
            {
                rtStarHelper = value;
            }
        }

        public double CurrentZoomLevel
        {
            get
            {
                return mapControl.ZoomLevel;
            }
        }

        public string ResourceId { get; set; }

        public PresAppearance PresAppearance { get; set; }

        public PresBaseObj PresBaseObject { get; set; }

        public bool VisibilityChangedDuringPrinting { get; set; }

        public VelnoNia.PresInterfaces.IMapObj MapObj
        {
            get
            {
                return _mapObj;
            }

            set
            {
                // The old binding is cleared first, so a replaced map object no longer drives
                // IsEnabled. With null, no binding remains.
                BindingOperations.ClearBinding(this, UIElement.IsEnabledProperty);
                _mapObj = value;
                if (_mapObj != null)
                {
                    // One-way: the map object's Enabled value drives this control's IsEnabled, and
                    // changes to IsEnabled are not written back.
                    var lcBinding = new Binding("Enabled")
                    {
                        Source = _mapObj,
                        Mode = BindingMode.OneWay
                    };
                    this.SetBinding(UIElement.IsEnabledProperty, lcBinding);
                }
            }
        }

        public MapViewControl(bool _isPreview=false)
        {
            _dialogService = StaticInstances.Container.Resolve<IDialogService>();
            _dispatcher = StaticInstances.Container.Resolve<IDispatcherHelper>();
            _disabledOpacityManager = new DisabledLanravanObjectVisualManager(this, 0.75);
            _wcfConnector = PrinoVia.Helpers.WcfStaticInstances.Container.Resolve<IWcfConnector>();

            InitializeComponent();

            // The built-in map overlays for coordinates, scale, zoom trackbar and scroll buttons
            // are all switched off here.
            mapControl.CoordinatesPanelOptions = new CoordinatesPanelOptions() { Visible = false };
            mapControl.ScalePanelOptions = new ScalePanelOptions()
            {
                Visible = false
            };
            // FindName returns null when the template holds no part of that name, hence the null
            // check.
            var scalePanel = this.mapControl.Template.FindName("PART_ScalePanel", this.mapControl) as ContentControl;

            if (scalePanel != null)
            {
                scalePanel.Background = new System.Windows.Media.SolidColorBrush(Colors.Red);
            }

            mapControl.ZoomTrackbarOptions = new ZoomTrackbarOptions() { Visible = false };
            mapControl.ScrollButtonsOptions = new ScrollButtonsOptions() { Visible = false };
            // isPreview is set after InitializeComponent, so anything that runs during
            // InitializeComponent sees its default of false.
            isPreview = _isPreview;
            this.SizeChanged += MapViewControl_SizeChanged;
        }
        private void MapViewControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Passes the new width in whole device-independent pixels; the cast drops the
            // fraction, so 640.7 becomes 640.
            DocumentViewControl?.SetSlicerWidth((int)e.NewSize.Width);
        }

        private void PinPoisSyncfusion(TrafficLights pmTrafficlights, StarDataset pmStarDataset)
        {
            // Without traffic-light definitions no icon can be chosen, so no pins are built and
            // any existing pin layer stays as it was.
            if (pmTrafficlights == null)
                return;
            PoiTagSyncfusionViewModel lcPoiTagSyncfusionViewModel = new PoiTagSyncfusionViewModel();
            int lcRow = 0;
            
            // rtDimIds is shared with DoPoiPopup, which overwrites it from the popup's own
            // dataset.
            rtDimIds = pmStarDataset.RowDimIDs;
            double lcScaleFactor = pmStarDataset.ScaleFactor;

            Logger.LogDebug($"PinPoisSyncfusion row count = {pmStarDataset.Rows}");
            
            // The two PinPoiSyncfusion overloads read these fields later, so they must be set
            // before the loop builds any pin. colsInfo must already be assigned.
            iconFontSize = pmTrafficlights.IconFontSize;
            formatString = colsInfo.FormatsStrings[colsInfo.IndexKeyFigure];
            translatedUnitTitle = GetTranslatedUnit(pmStarDataset.UnitTitle);
           
            // lcRow is the row index into rtDatatext and rtData. Every path through the loop body
            // increments it exactly once, including each continue, so it stays aligned with the
            // row being processed.
            foreach (ColRowDefinition lcRowDef in pmStarDataset.Rows)
            {
                Logger.LogDebug($"PinPoisSyncfusion row = {lcRow}");
                // The first dimension of rtDatatext must have at least three entries. Otherwise
                // the row is logged and skipped.
                if (rtDatatext.GetUpperBound(0) >= 2)
                {
                    string lcLongitudeString = rtDatatext[colsInfo.IndexLongtidude, lcRow, 0];
                    string lcLatitudeString = rtDatatext[colsInfo.IndexLatitude, lcRow, 0];
                    double lcLongitude = 0;
                    double lcLatitude = 0;
                    double lcCellValue = rtData[colsInfo.IndexKeyFigure, lcRow, 0];

                    // Rows without a longitude string get no pin.
                    if (string.IsNullOrEmpty(lcLongitudeString) == false)
                    {
                        try
                        {
                            string lcDecimalSeparator = LanguageHelper.NumberFormatInfo.CurrencyDecimalSeparator;
                            lcLongitudeString = lcLongitudeString.Replace(".", lcDecimalSeparator).Replace(",", lcDecimalSeparator);
                            lcLatitudeString = lcLatitudeString?.Replace(".", lcDecimalSeparator).Replace(",", lcDecimalSeparator);
                            lcLongitude = Convert.ToDouble(lcLongitudeString, System.Globalization.CultureInfo.CurrentCulture);
                            lcLatitude = Convert.ToDouble(lcLatitudeString, System.Globalization.CultureInfo.CurrentCulture);
                           
                            // Rows whose caption is one of the listed place names take the fixed
                            // coordinates here instead of the parsed ones.
                            if(lcRowDef.Caption == "Berlin")
                            {
                                lcLatitude = 52.52437;
                                lcLongitude = 13.41053;
                            }
                            else if (lcRowDef.Caption == "Porto")
                            {
                                lcLatitude = 41.14961;
                                lcLongitude = -8.61099;
                            }
                            else if (lcRowDef.Caption == "Morocco")
                            {
                                lcLatitude = 31.791702;
                                lcLongitude = -7.09262;
                            }
                            else if (lcRowDef.Caption == "Senegal")
                            {
                                lcLatitude = 14.497401;
                                lcLongitude = -14.452362;
                            }
                            else if (lcRowDef.Caption == "Madrid")
                            {
                                lcLatitude = 40.4167754;
                                lcLongitude = -3.7037902;
                            }
                            else if (lcRowDef.Caption == "Barcelona")
                            {
                                lcLatitude = 41.3850639;
                                lcLongitude = 2.1734035;
                            }
                            else if (lcRowDef.Caption == "Lisbon")
                            {
                                lcLatitude = 38.71667;
                                lcLongitude = -9.13333;
                            }
                            else if (lcRowDef.Caption == "New York")
                            {
                                lcLatitude = 40.712784;
                                lcLongitude = -74.005941;
                            }

                            // A zero longitude or latitude counts as missing. Points exactly on
                            // the equator or the prime meridian are therefore dropped too.
                            if (lcLongitude == 0 || lcLatitude == 0)
                            {
                                lcRow++;
                                continue;
                            }
                            // With CheckCoordinates on, a point outside colsInfo.GraphicsPath is
                            // dropped. The path is tested with longitude as x and latitude as y.
                            if (colsInfo.CheckCoordinates == true)
                            {
                                if (colsInfo.GraphicsPath.IsVisible(new System.Drawing.PointF((float)lcLongitude, (float)lcLatitude)) == false)
                                {
                                    lcRow++;
                                    continue;
                                }
                            }
                        }
                        catch (Exception lcEx)
                        {
                            // A string that does not parse as a number, or an exception from the
                            // path test, skips only this row.
                            Logger.Log(lcEx.Message);
                            lcRow++;
                            continue;
                        }
                        
                        byte[] lcByteArrayCustomIcon = null;
                        string lcCellText;
                        // A known cell format uses the row's own formatting. Otherwise the value
                        // is rendered with FormatString(null) and the localized number format.
                        if (lcRowDef.CellFormat != ECellFormat.Unknown)
                        {
                            lcCellText = GetFormattedCellValue(lcCellValue, lcRowDef);
                        }
                        else
                        {
                            lcCellText = lcCellValue.ToString(FormatString(null), LanguageHelper.NumberFormatInfo);
                        }

                        // Thresholds are tested against the value times the dataset's ScaleFactor,
                        // while the pin text uses the unscaled value: a value of 2 with
                        // ScaleFactor 1000 is tested as 2000. A font icon from colour info takes
                        // precedence. The bitmap is looked up only when no colour info applies,
                        // and a row with neither gets no pin.
                        string lcColorInfo = TrafficLightColorInfo(pmTrafficlights, lcCellValue * lcScaleFactor);
                        if (string.IsNullOrEmpty(lcColorInfo) == false)
                        {
                            PoiTag lcPoiTag = new PoiTag(lcRowDef, lcCellText, lcCellValue);
                            PoiTagModel lcPoiTagModel = PinPoiSyncfusion(lcPoiTag, lcLatitude, lcLongitude, lcColorInfo);
                            lcPoiTagSyncfusionViewModel.Models.Add(lcPoiTagModel);
                        }
                        else
                        {
                            lcByteArrayCustomIcon = TrafficLightBitmapImage(pmTrafficlights, lcCellValue * lcScaleFactor);
                            if (lcByteArrayCustomIcon != null)
                            {
                                PoiTag lcPoiTag = new PoiTag(lcRowDef, lcCellText, lcCellValue);
                                PoiTagModel lcPoiTagModel = PinPoiSyncfusion(lcPoiTag, lcLatitude, lcLongitude, lcByteArrayCustomIcon);
                                lcPoiTagSyncfusionViewModel.Models.Add(lcPoiTagModel);
                            }
                        }
                    }
                }
                else
                {
                    Logger.Log("PinPos rtDataContext out of bounds");
                }

                lcRow++;
            }

            Logger.LogDebug("PinPoisSyncfusion after for row");
            // The adapter's Models binding below reads the Models list of this view model.
            DataContext = lcPoiTagSyncfusionViewModel;

            // ShowValueInTooltip picks which of the two pin templates in this control's resources
            // renders each pin.
            string lcTemplateKey = rtAllPowerResult.MapDef.ShowValueInTooltip ? "poiPinTemplateWithTooltip" : "poiPinTemplate";

            MapCustomElementSettings lcMapCustomElementSettings = new MapCustomElementSettings()
            {
                ContentTemplate = (DataTemplate)Resources[lcTemplateKey]
            };

            // data source
            ListSourceDataAdapter lcPoisDataSource = new ListSourceDataAdapter()
            {
                ItemSettings = lcMapCustomElementSettings,
                Mappings = new MapItemMappingInfo()
                {
                    Latitude = "Latitude",
                    Longitude = "Longitude"
                }
            };

            // The binding names only a path, so the Models list comes from the view model set as
            // DataContext above.
            BindingOperations.SetBinding(lcPoisDataSource, ListSourceDataAdapter.DataSourceProperty, new Binding("Models"));

            // The previous pin layer is removed before its replacement is added, so repeated calls
            // leave one pin layer on the map.
            if (_poiLayer != null)
                mapControl.Layers.Remove(_poiLayer);

            // POI layer
            _poiLayer = new VectorLayer()
            {
                Name = "PinLayer",
                Data = lcPoisDataSource,
            };

            // HideWebServices collapses the base map layer, so only the pins show.
            if (rtAllPowerResult.MapDef.HideWebServices)
                _mainMapLayer.Visibility = System.Windows.Visibility.Collapsed;

            _poiLayer.Visibility = System.Windows.Visibility.Visible;

            mapControl.Layers.Add(_poiLayer);
        }

        private PoiTagModel PinPoiSyncfusion(PoiTag pmPoiTag, double pmLatitude, double pmLongitude, byte[] pmByteArrayCustomIcon)
        {
            // Bitmap pins show the decoded image. The tooltip holds the row caption, a line break,
            // the translated unit, a tab and then the header text.
            PoiTagModel lcPoiTagModel = new PoiTagModel()
            {
                Latitude = pmLatitude,
                Longitude = pmLongitude,
                PinImageSource = GeneralHelper.ConvertByteArrayToBitmapImage(pmByteArrayCustomIcon),
                ShowImage = true,
                ToolTipValue = $"{pmPoiTag.ColRowDefinition.Caption}\n{translatedUnitTitle}\t{MakeHeaderText(pmPoiTag, rtStarDatasetUnitTitle)}",
            };
            
            return lcPoiTagModel;
        }

        private PoiTagModel PinPoiSyncfusion(PoiTag pmPoiTag, double pmLatitude, double pmLongitude, string colorInfo)
        {
            // The colour info string is parsed into a glyph code, a font and a hex colour. The
            // size comes from iconFontSize, which PinPoisSyncfusion sets, so this overload depends
            // on that call having run.
            FontIconModel lcFontIconModel = FontIconModelHelper.BuildModelFromString(colorInfo);
            PoiTagModel lcPoiTagModel = new PoiTagModel()
            {
                Latitude = pmLatitude,
                Longitude = pmLongitude,
                CellIcon = lcFontIconModel.Code,
                FontFamily = lcFontIconModel.Font,
                FontSize = iconFontSize,
                ForeColor = GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue(lcFontIconModel.IconHexColor),
                ShowIcon = true,
                ToolTipValue = $"{pmPoiTag.ColRowDefinition.Caption}\n{translatedUnitTitle}\t{MakeHeaderText(pmPoiTag, rtStarDatasetUnitTitle)}",
            };

            return lcPoiTagModel;
        }

        private string GetTranslatedUnit(string unitTitle)
        {
            // The thousand and million checks look at rtStarDatasetUnitTitle, the billion check at
            // the argument, and each later match replaces an earlier one. For example, if the
            // dataset title contains "Million", the result is the localized "Million", unless the
            // argument contains "billion", in which case it is the localized "Milliard".
            // Comparisons are case-insensitive through ToLower.
            if (rtStarDatasetUnitTitle.ToLower().Contains("thousand".ToLower()))
            {
                unitTitle = "Thousand".GetLocalized();
            }
            if (rtStarDatasetUnitTitle.ToLower().Contains("million".ToLower()))
            {
                unitTitle = "Million".GetLocalized();
            }
            if (unitTitle.ToLower().Contains("billion".ToLower()))
            {
                unitTitle = "Milliard".GetLocalized();
            }

            return unitTitle;
        }
      
        
             private void InitChildLanravanThemeItemsList()
        {
            // Without both a current theme item and a theme on the document view, the popup list
            // is set to an empty list rather than null.
            if (rtDocumentViewControl?.LanravanThemeItem != null
                && rtDocumentViewControl?.LanravanTheme != null)
            {
                rtMapPopupModels = CreateMapPopupModels(rtDocumentViewControl.LanravanThemeItem, rtDocumentViewControl.LanravanTheme.ThemeItems);
            }
            else
            {
                rtMapPopupModels = new List<MapPopupModel>();
            }

            Logger.LogDebug($"MVC InitChildLanravanThemeItemsList no MapPopupModel= {rtMapPopupModels}");
        }

        /// <summary>
        /// Collects the items that follow the document's current theme item in the flat ThemeItems
        /// list, for as long as they sit at a deeper ThemeTreeLevel, which gives its descendants in
        /// tree order. With levels [1, 2, 3, 2, 1] and the current item at index 0, the result
        /// holds indices 1, 2 and 3; the scan stops at index 4 because level 1 is not deeper than
        /// 1.
        /// </summary>
        private List<MapPopupModel> CreateMapPopupModels(LanravanThemeItem pmLanravanThemeItem, List<LanravanThemeItem> pmList)
        {
            List<MapPopupModel> lcList = new List<MapPopupModel>();
            int lcI = IndexOf(rtDocumentViewControl.LanravanThemeItem, rtDocumentViewControl.LanravanTheme.ThemeItems);
            // When the current item is last in the list, nothing follows it, so the result is
            // empty.
            if (lcI >= pmList.Count - 1)
            {
                return lcList;
            }

            lcI++;
            for (; lcI < pmList.Count && pmList[lcI].ThemeTreeLevel > pmLanravanThemeItem.ThemeTreeLevel; lcI++)
            {
                lcList.Add(new MapPopupModel(pmList[lcI]));
            }
            return lcList;
        }

        /// <summary>
        /// Matches on both ResourceID and Caption and returns the first matching index, or -1 when
        /// none matches.
        /// </summary>
        private int IndexOf(LanravanThemeItem pmLanravanThemeItem, List<LanravanThemeItem> pmList)
        {
            for (int i = 0; i < pmList.Count; i++)
            {
                LanravanThemeItem lcListItem = pmList[i];
                if (lcListItem.ResourceID.Equals(pmLanravanThemeItem.ResourceID) && lcListItem.Caption.Equals(pmLanravanThemeItem.Caption))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Declared async void because it is an event handler. Passing null as the row skips the
        /// slicer change in DoPoiPopup, so the popup shows the child item's own result.
        /// </summary>
        private async void DocumentPopupClick(object pmSender, RoutedEventArgs pmE)
        {
            MenuItem lcMenuItem = pmSender as MenuItem;
            if (lcMenuItem != null)
            {
                MapPopupModel lcMapPopupModel = lcMenuItem.Tag as MapPopupModel;
                if (lcMapPopupModel != null)
                {
                    await DoPoiPopup(lcMapPopupModel, null);
                }
            }
        }

        private async Task DoPoiPopup(MapPopupModel pmMapPopupModel, ColRowDefinition pmColRowDefinition)
        {
            // The result is fetched once per popup model and cached on it, so reopening the same
            // popup reuses it.
            if (pmMapPopupModel.AllPowerResult == null)
            {
                pmMapPopupModel.AllPowerResult = await rtDocumentViewControl.GetAllPowerAsync(pmMapPopupModel.LanravanThemeItem);
            }

            // rtDimIds now holds the popup result's row dimensions; rtDimIds[0] below is its first
            // row dimension.
            rtDimIds = pmMapPopupModel.AllPowerResult.StarDataset.RowDimIDs;
            var ctlPresAllPower = pmMapPopupModel.AllPowerResult;

            // When a row is given, the popup result is recalculated with that row's first member
            // as the slicer. If the element is not found in the first row dimension, no popup
            // opens.
            if (pmColRowDefinition != null)
            {
                var lcStarDim = rtStarHelper.GetDimFromDimId(rtDimIds[0]);
                lcStarDim = await rtStarHelper.AssureMetaData(lcStarDim);
                var lcStarElementId = pmColRowDefinition.MemIdTupel[0];
                var lcStarElement = lcStarDim.GetElementById(lcStarElementId);
                if (lcStarElement == null)
                {
                    return;
                }

                var lcServerAction = SolriNia.WPF.Helpers.ServerActionHelper.CreateChangeSlicerRecalcServerAction(lcStarElement, pmMapPopupModel.AllPowerResult, ActualAllPowerResult);

                ctlPresAllPower = await rtDocumentViewControl.ExecuteServerActionAsync(lcServerAction);
                // PreservePresDefs receives both the cached result and the recalculated one, and
                // its return value replaces ctlPresAllPower.
                ctlPresAllPower = QueryHelper.PreservePresDefs(pmMapPopupModel.AllPowerResult, ctlPresAllPower);
            }

            // The table is capped at half the map's height and 85% of its width: an 800 by 1200
            // map allows at most 400 high and 1020 wide.
            TableViewControl lcTableViewControl = new TableViewControl(false, true)
            {
                MinHeight = 100,
                MaxHeight = ActualHeight / 2,
                MaxWidth = ActualWidth * 0.85,
            };

            // Only the column at the model's IndexKeyFigure stays visible. When no row was given,
            // ctlPresAllPower is the cached result itself, so these Hidden flags change on the
            // cached dataset.
            var length = ctlPresAllPower.StarDataset.NumberCols;
            for (int i = 0; i < length; i++)
            {
                if (i != pmMapPopupModel.IndexKeyFigure)
                {
                    ctlPresAllPower.StarDataset.Cols[i].Hidden = true;
                }
                else
                {
                    ctlPresAllPower.StarDataset.Cols[i].Hidden = false;
                }
            }

            // The table gets its own copies of RangeStops and RangeColors, so any changes it makes
            // to those lists do not reach this control's lists.
            List<double> lcRangeStops = new List<double>(RangeStops);
            List<Color> lcRangeColors = new List<Color>(RangeColors);

            await lcTableViewControl.Init(ctlPresAllPower, rtStarHelper, null, false, true, lcRangeStops, lcRangeColors, pmMapPopupModel.IndexKeyFigure);
            // The finished table goes into MapPopup and replaces any previous child.
            MapPopup.Child = new MapPopupControl(lcTableViewControl);
            MapPopup.IsOpen = true;
        }

        /// <summary>
        /// Only Tacho_Multi gets a tacho view. Every other type, including unlisted ones, gets a
        /// table view.
        /// </summary>
        private UserControl GetContentControl(ELanravanThemeItemType pmLanravanThemeItemType)
        {
            if (pmLanravanThemeItemType == ELanravanThemeItemType.Table_ResourceTable_dtaOneTable)
            {
                return new TableViewControl();
            }
            else if (pmLanravanThemeItemType == ELanravanThemeItemType.Tacho_Multi)
            {
                return new TachoViewControl();
            }
            else
            {
                return new TableViewControl();
            }
        }

        public async Task ShowOlapSubsetDesignerAsync(CalvoVia.AllPower.AxisType pmAxisType, CalvoVia.MetaInfos.StarDimSubset pmStarDimSubset, string pmSubsetAxis)
        {
            Logger.Log($"ShowOlapSubsetDesignerAsync called with pmAxisType {pmAxisType}");
            // Without a document view there is no star object to work on, so the call does
            // nothing.
            if (rtDocumentViewControl == null)
            {
                return;
            }

            // Despite its name, retry is true when the loop should end. A cancelled dialog sets it
            // to true and exits. An accepted dialog whose data fails validation leaves it false,
            // and the loop reopens a freshly resolved designer.
            bool retry = false;
            do
            {
                ISubsetDialog lcSubsetLevelControl = null;
                // The dialog is resolved on the dispatcher because it is a UI control. A failed
                // resolve throws rather than showing nothing.
                _dispatcher.Run(() => { lcSubsetLevelControl = StaticInstances.Container.Resolve<ISubsetDialog>(); });
                if (lcSubsetLevelControl == null)
                {
                    throw (new Exception("developer error"));
                }

                IStarObj lcStarObj = rtDocumentViewControl.GetStarObjectForDocument();
                lcSubsetLevelControl.DocumentStarObj = lcStarObj;
                lcSubsetLevelControl.AllPowerResult = rtAllPowerResult;
                lcSubsetLevelControl.HideLevelButtons();
                await InitSubsetDesignerControl(pmStarDimSubset, lcSubsetLevelControl, pmAxisType);
                var lcAcceptChangesCaption = "AcceptChanges".GetLocalized();
                var lcCancelCaption = "cancel".GetLocalized();

                // The dialog opens at 1000 by 600 with localized accept and cancel captions.
                var lcDialogResult = await _dialogService.ShowDialogWithResultAsync(lcSubsetLevelControl, lcAcceptChangesCaption, lcCancelCaption, 1000, 600);
                if (lcDialogResult == BelveRio.Infrastructure.DialogResult.Ok)
                {
                    // Validation and the server action run off the UI thread. retry is assigned
                    // inside the lambda and read only after the awaited task completes.
                    await Task.Run(async () =>
                    {
                        bool lcRetry = await PerformServerActionForOlapSubsetDesigner(pmAxisType, lcSubsetLevelControl);
                        retry = lcRetry;
                    });
                }
                else
                {
                    retry = true;
                }
            }
            while (retry == false);
        }

        private async Task InitSubsetDesignerControl(StarDimSubset pmStarDimSubset, ISubsetDialog pmSubsetLevelControl, CalvoVia.AllPower.AxisType axisType)
        {
            // Dimensions are looked up by the current result's database name and cube ID, then
            // passed with the cube into the dialog's Init.
            var lcDims = rtStarHelper.GetDims(rtAllPowerResult.StarDataset.DatabaseName, rtAllPowerResult.StarDataset.CubeID);
            var lcStarCube = rtStarHelper.GetStarCube(rtAllPowerResult);
            await pmSubsetLevelControl.Init(lcStarCube, rtQueryHelper, false, rtStarHelper, lcDims, rtAllPowerResult, axisType);
        }

        private async Task<bool> PerformServerActionForOlapSubsetDesigner(CalvoVia.AllPower.AxisType pmAxisType, ISubsetDialog pmLevelControl)
        {
            // Returning false makes the designer reopen. Returning true means the subsets were
            // sent and the loop ends.
            bool lcOk = await pmLevelControl.IsDataOk();
            if (!lcOk)
            {
                return false;
            }
            StarDimSubsets lcStarDimSubsets = await pmLevelControl.GetStarDimSubsets();
            await PerformServerActionForOlapSubsetAsync(pmAxisType, lcStarDimSubsets);
            return true;
        }

        public async Task PerformServerActionForOlapSubsetAsync(CalvoVia.AllPower.AxisType pmAxisType, StarDimSubsets lcStarDimSubsets)
        {
            ServerAction lcServerAction;
            if (pmAxisType == CalvoVia.AllPower.AxisType.Row)
            {
                // For the row axis the subsets go in the fifth argument of the helper (the row
                // subsets), and for every other axis in the fourth (the column subsets).
                lcServerAction = BelveRio.Helpers.ServerActionHelper.CreateChangeSubsetsRecalcServerAction("", "", null, null, lcStarDimSubsets, ActualAllPowerResult);
            }
            else
            {
                lcServerAction = BelveRio.Helpers.ServerActionHelper.CreateChangeSubsetsRecalcServerAction("", "", null, lcStarDimSubsets, null, ActualAllPowerResult);
            }

            // This block reloads the result, updates the document and writes history. It runs on
            // the dispatcher because UpdateAsync and the toolbar touch UI elements.
            // RunAsync takes an Action, so the async lambda is awaited through the completion
            // source; failures are logged there instead of escaping the lambda.
            TaskCompletionSource<bool> lcCompletion = new TaskCompletionSource<bool>();
            await _dispatcher.RunAsync(async () =>
            {
                try
                {
                    var lcAllPowerResult = await rtQueryHelper.GetAllPowerResultByServerActionAsync(lcServerAction, true);
                    await rtDocumentViewControl.UpdateAsync(lcAllPowerResult);

                    // History is recorded only when the document has a star object. Its stored
                    // AllPowerData is first replaced with a ProtobufHelper clone of
                    // rtAllPowerResult.
                    var lcStarObj = rtDocumentViewControl.GetStarObjectForDocument();
                    if (lcStarObj != null)
                    {
                        lcStarObj.LanravanObj.AllPowerData = ProtobufHelper.Clone(rtAllPowerResult);
                        // Only the Row and Col axes add a history entry. Other axis types still
                        // update the document but record none.
                        switch (pmAxisType)
                        {
                            case CalvoVia.AllPower.AxisType.Row:
                                StarNavigationUtilities.AddHistory(lcStarObj, ERecalcStarAllPower.ChangeColSubset);
                                break;

                            case CalvoVia.AllPower.AxisType.Col:
                                StarNavigationUtilities.AddHistory(lcStarObj, ERecalcStarAllPower.ChangeRowSubset);
                                break;
                        }

                        // Refreshing the toolbar lets its history buttons reflect the entry just
                        // added.
                        rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }

                // SetResult runs after the catch, so the awaiting caller is released whether the
                // update succeeded or failed.
                lcCompletion.SetResult(true);
            });

            await lcCompletion.Task;
        }

        #region TrafficLight from OLAP

        /// <summary>
        /// In dynamic mode, definitions DynamicCount-1 down to 1 are scanned, and the first whose
        /// Value is at or below the cell value wins; definition 0 is the fallback. With
        /// DynamicCount 3, Value[1]=10 and Value[2]=50: a value of 30 gives definition 1, 70 gives
        /// 2 and 5 gives 0. With DynamicCount 0 the result is null.
        /// </summary>
        public string TrafficLightColorInfo(TrafficLights pmTrafficlights, double pmCellValue)
        {
            if (pmTrafficlights != null)
            {
                TrafficLights lcTrafficlights = pmTrafficlights;
                if (lcTrafficlights.CompatibilityMode == false)
                {
                    for (int i = lcTrafficlights.DynamicCount - 1; i > 0; i--)
                    {
                        if (pmCellValue >= lcTrafficlights.TrafficLightDefs[i].Value)
                        {
                            return lcTrafficlights.TrafficLightDefs[i].ColorInfo;
                        }
                    }
                    if (lcTrafficlights.DynamicCount >= 1)
                    {
                        return lcTrafficlights.TrafficLightDefs[0].ColorInfo;
                    }
                }
                else
                {
                    // Compatibility mode uses fixed slots. Slots 8 down to 5 match when the cell
                    // value is at or below their Value, then slots 4 down to 1 match when it is at
                    // or above, then slot 0 applies. With Value[8]=-100 and Value[7]=-50, a value
                    // of -60 fails slot 8 and matches slot 7.
                    for (int i = 8; i > 4; i--)
                    {
                        if (pmCellValue <= lcTrafficlights.TrafficLightDefs[i].Value)
                        {
                            return lcTrafficlights.TrafficLightDefs[i].ColorInfo;
                        }
                    }
                    for (int i = 4; i > 0; i--)
                    {
                        if (pmCellValue >= lcTrafficlights.TrafficLightDefs[i].Value)
                        {
                            return lcTrafficlights.TrafficLightDefs[i].ColorInfo;
                        }
                    }
                    return lcTrafficlights.TrafficLightDefs[0].ColorInfo;
                }
            }
            // Null is returned for null traffic lights and for dynamic mode with no definitions.
            // PinPoisSyncfusion then tries the bitmap path.
            return null;
        }

        /// <summary>
        /// Applies the same threshold rules as TrafficLightColorInfo but returns the matched
        /// definition's Image bytes.
        /// </summary>
        public byte[] TrafficLightBitmapImage(TrafficLights lcTrafficLights, double pmCellValue)
        {
            bool lcValueMatched = false;
            if (lcTrafficLights != null)
            {
                if (lcTrafficLights.CompatibilityMode == false)
                {
                    for (int i = lcTrafficLights.DynamicCount - 1; i > 0; i--)
                    {
                        if (pmCellValue >= lcTrafficLights.TrafficLightDefs[i].Value)
                        {
                            return lcTrafficLights.TrafficLightDefs[i].Image;
                        }
                    }
                    if (lcTrafficLights.DynamicCount >= 1)
                    {
                        return lcTrafficLights.TrafficLightDefs[0].Image;
                    }
                }
                else
                {
                    // The matched flag separates a case where no slot matched from one where a
                    // slot matched but holds no image. Only the first case falls through to the
                    // next range or to slot 0. A matched slot with a null image yields null, and
                    // no pin is drawn.
                    byte[] lcImage = NegativeValuesBitmapImage(lcTrafficLights, pmCellValue, out lcValueMatched);
                    if (lcImage == null && lcValueMatched == false)
                    {
                        lcImage = PositiveValuesBitmapImage(lcTrafficLights, pmCellValue, out lcValueMatched);
                    }

                    if (lcImage == null && lcValueMatched == false)
                    {
                        lcImage = lcTrafficLights.TrafficLightDefs[0].Image;
                    }
                    return lcImage;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks slots 8 down to 5 and returns the image of the first slot whose Value is at or
        /// above the cell value.
        /// </summary>
        private byte[] NegativeValuesBitmapImage(TrafficLights pmTrafficLights, double pmCellValue, out bool pmValueMatched)
        {
            pmValueMatched = false;
            for (int i = 8; i > 4; i--)
            {
                if (pmCellValue <= pmTrafficLights.TrafficLightDefs[i].Value)
                {
                    pmValueMatched = true;

                    return pmTrafficLights.TrafficLightDefs[i].Image;
                }
            }

            return null;
        }
        /// <summary>
        /// Checks slots 4 down to 1 and returns the image of the first slot whose Value is at or
        /// below the cell value. Slot 0 is left to the caller.
        /// </summary>
        private byte[] PositiveValuesBitmapImage(TrafficLights pmTrafficLights, double pmCellValue, out bool pmValueMatched)
        {
            pmValueMatched = false;
            for (int i = 4; i > 0; i--)
            {
                if (pmCellValue >= pmTrafficLights.TrafficLightDefs[i].Value)
                {
                    pmValueMatched = true;
                    return pmTrafficLights.TrafficLightDefs[i].Image;
                }
            }
            return null;
        }

        #endregion
    }
}
