/*
 * Turns KMZ or KML shape data into colored DevExpress map polygons and formats the data values
 * attached to them. The byte-array overload unpacks the KML text and hands it to the string
 * overload. That overload walks every placemark, asks DrawShape whether the placemark passes the
 * shape filter, looks up its value with GetDataValueAndString and colors it with GetFillColor. The
 * same criterion from rtMapDef drives both the filter and the caption matching, while captions
 * come from ActualAllPowerResult.StarDataset and numbers from rtData. Each created polygon widens
 * the shared rtMin/rtMax latitude and longitude fields. FillRanges separately builds parallel stop
 * and color collections, the opaque-layer methods cover the globe in one color, and the remaining
 * helpers build number formats and unit suffixes.
 */
using DevExpress.Xpf.Map;
using GalmeVo.WPF.Localization;
using PrinoVia.Helpers;
using CalvoVia.Controls.Map;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media;
using VelnoNia.CtrlInterfaces;
using SharpKml.Dom;
using SharpKml.Engine;
using Point = SharpKml.Dom.Point;

namespace SolriNia.WPF.Map
{
    public partial class MapViewControl : IMapViewControl
    {
        #region Ranges
        /// <summary>
        /// Rebuilds rangeStops and rangeColors as parallel lists ordered by ToValue: one leading
        /// stop, then each range's FromValue with its QueryColor. For ranges [0..10], [10..20] and
        /// [20..30], this gives stops 0, 0, 10, 20 and colors default, c1, c2, c3, before the
        /// second stop is rewritten further down.
        /// </summary>
        private void FillRanges(MapRanges mapRanges, DoubleCollection rangeStops, ColorCollection rangeColors)
        {
            var ranges = mapRanges.Ranges;

            if (ranges == null || ranges.Count() == 0)
                return;

            // Sorting by ToValue makes the first element the range with the lowest upper bound,
            // and its FromValue becomes the leading stop.
            var orderedRanges = ranges.OrderBy(x => x.ToValue);

            var firstRange = orderedRanges.First();

            // Both collections are cleared only after the empty-range return, so a call with null
            // or no ranges keeps the previous stops and colors.
            rangeColors.Clear();
            rangeStops.Clear();

            if (orderedRanges.Count() > 0)
            {
                // The leading stop reuses the first range's FromValue paired with DefaultColor, so
                // stops and colors stay equal in count, namely the number of ranges plus one.
                rangeStops.Add(firstRange.FromValue);
                rangeColors.Add(new System.Windows.Media.Color { A = 255, R = mapRanges.DefaultColor.R, G = mapRanges.DefaultColor.G, B = mapRanges.DefaultColor.B });
            }

            foreach (var range in orderedRanges)
            {
                rangeStops.Add(range.FromValue);
                rangeColors.Add(new System.Windows.Media.Color { A = 255, R = range.QueryColor.R, G = range.QueryColor.G, B = range.QueryColor.B });
            }

            //workaraound: the above code yields the 0 as boundary for the zero-range. Instead of the -20 done in syncfusion, we do it this ugly way here
            rangeStops[1] = Math.Pow(10, -20); //still better than e-20...

            // When data rows exist, the second stop is moved below both the smallest data value
            // and the third stop. It becomes minVal - 1 if the third stop exceeds minVal,
            // otherwise the third stop minus 1. Example: stops 0, 1e-20, 10, 20 with a smallest
            // value of 5 give 4; with 15 they give 9. If no row holds a column, minVal stays
            // double.MaxValue and the result is the third stop minus 1.
            if(ActualAllPowerResult.StarDataset.DataRows != null)
            {
                var minVal = double.MaxValue;

                foreach (var row in ActualAllPowerResult.StarDataset.DataRows)
                    foreach (var col in row.StarDataCols)
                        minVal = Math.Min(minVal, col.Val);

                // With a single range there are only two stops, so the second stop keeps its tiny
                // positive value.
                if (rangeStops.Count > 2)
                    rangeStops[1] = rangeStops[2] > minVal ? minVal - 1 : rangeStops[2] - 1;
            }
        }
        #endregion

        private int _maxShapes;
        /// <summary>
        /// Upper bound on how many placemarks become shapes; the KML string overload raises it to
        /// 100 whenever it is lower, and that raised value stays stored.
        /// </summary>
        public int MaxShapes 
        {
            get { return _maxShapes; }
            set { _maxShapes = value; }
        }

        /// <summary>
        /// Unpacks a KMZ archive held in memory, reads its KML text and passes it on with the layer
        /// name and drill-down names. A null archive returns null, while an exception during
        /// opening, reading or shape building returns an empty list, so callers must handle both
        /// results. The stream is closed in finally on every path.
        /// </summary>
        private List<MapPolygon> CreateMapSyncfusionElements(byte[] pmKmz, 
                                                             string pmLayerName, 
                                                             List<string> pmDrilldownMaps)
        {
            if (pmKmz == null)
                return null;

            var memoryStream = new MemoryStream(pmKmz);

            try
            {
                var kmzFile = KmzFile.Open(memoryStream);
                var kmlFile = kmzFile.ReadKml();

                return CreateSyncfusionMapElements(kmlFile, pmLayerName, pmDrilldownMaps);

            }
            catch (Exception) { }
            finally
            {
                memoryStream.Close();
            }

            return new List<MapPolygon>();
        }

        /// <summary>
        /// Builds one filled polygon per KML Polygon whose outer ring has coordinates, for
        /// placemarks that pass DrawShape, and stops once MaxShapes placemarks have been accepted.
        /// The limit counts placemarks, not polygons: with MaxShapes 100, a placemark holding three
        /// polygons uses one slot and yields three polygons. Only the outer boundary is read, and
        /// pmDrilldownMaps must be non-null whenever a polygon is built.
        /// </summary>
        private List<MapPolygon> CreateSyncfusionMapElements(string pmKmlContent, string pmLayerName, List<string> pmDrilldownMaps)
        {
            if (MaxShapes < 100) MaxShapes = 100;

            Logger.LogDebug($"CreateMapElements: MaxShapes = {MaxShapes}, ShapeFilterCriterium = {rtMapDef.ShapeFilterCriterium}");

            int tmpShapes = 0;
            int tmpCoords = 0;
            int ctShapes = 0;

            var mapPolygons = new List<MapPolygon>();

            // Null or empty KML text yields an empty list before the bounds fields are touched.
            if (string.IsNullOrEmpty(pmKmlContent))
                return mapPolygons;

            using(var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(pmKmlContent)))
            {
                var kmlFile = KmlFile.Load(memoryStream);
             
                // A KML document without a root element produces no shapes.
                if (kmlFile.Root == null)
                    return mapPolygons;

                    // Flatten walks the whole element tree, so placemarks nested in folders or
                    // documents at any depth are visited in document order.
                    foreach (var placemark in kmlFile.Root.Flatten().OfType<Placemark>())
                    {
                        if (ctShapes >= MaxShapes) // Avoid insane loading time for US state maps
                            break;

                        // Ignore this shape if it's name doesn't fit the filter criterium
                        if (!DrawShape(placemark.Name))
                            continue;

                        // Counted before its polygons are examined, so an accepted placemark
                        // without a usable polygon still uses up a slot.
                        ctShapes++;

                        foreach (var polygon in placemark.Flatten().OfType<Polygon>())
                        {
                            tmpShapes++;
                                    
                            if (polygon.OuterBoundary?.LinearRing?.Coordinates?.Count > 0)
                            {
                                double dataValue;
                                string dataValueString;
                                // The lookup is by placemark name, so every polygon of one
                                // placemark gets the same value, color and tag text. An unmatched
                                // name yields NaN and therefore the default color.
                                dataValue = this.GetDataValueAndString(placemark.Name, out dataValueString);

                                // The tag bundles layer name, placemark name and formatted value
                                // string with the polygon, and selection is enabled on each one.
                                var mapPolygon = new MapPolygon
                                {
                                    Fill = new SolidColorBrush(this.GetFillColor(dataValue)),
                                    Points = new CoordPointCollection(),
                                    EnableSelection = true,
                                    Tag = new MapPolygonTag(pmLayerName, 
                                                                placemark.Name,
                                                                dataValueString),
                                };

                                // Placemarks named in pmDrilldownMaps get a white outline one unit
                                // thick; for the others no stroke is set here.
                                if (pmDrilldownMaps.Contains(placemark.Name))
                                {
                                    mapPolygon.Stroke = new SolidColorBrush(System.Windows.Media.Colors.White);
                                    mapPolygon.StrokeStyle = new StrokeStyle { Thickness = 1 };
                                }

                                foreach (var coordinate in polygon.OuterBoundary.LinearRing.Coordinates)
                                {
                                    // GeoPoint takes latitude first, so the coordinate's
                                    // properties are passed in that order, unlike KML's
                                    // longitude,latitude text order.
                                    GeoPoint coordinatesPointToAdd = new GeoPoint(coordinate.Latitude, coordinate.Longitude);

                                    mapPolygon.Points.Add(coordinatesPointToAdd);

                                    // These fields are shared across calls and are only widened
                                    // here, never reset, so the box covers every polygon built
                                    // since the caller last initialized them.
                                    rtMinLongitude = Math.Min(rtMinLongitude, coordinatesPointToAdd.Longitude);
                                    rtMinLatitude = Math.Min(rtMinLatitude, coordinatesPointToAdd.Latitude);
                                    rtMaxLongitude = Math.Max(rtMaxLongitude, coordinatesPointToAdd.Longitude);
                                    rtMaxLatitude = Math.Max(rtMaxLatitude, coordinatesPointToAdd.Latitude);
                                }

                                tmpCoords += mapPolygon.Points.Count;

                                mapPolygons.Add(mapPolygon);
                            }
                        }
                    }
                
            }

            return mapPolygons;
        }

        #region Polygon Routines
        /// <summary>
        /// Maps a value to the first range, in the MapDef's list order, whose closed interval
        /// FromValue..ToValue contains it. A value on a shared boundary, such as 10 with [0..10]
        /// and [10..20], goes to whichever range is listed first. NaN, or a value in no range, gets
        /// DefaultColor, and alpha is always forced to 255.
        /// </summary>
        private System.Windows.Media.Color GetFillColor(double pmDataval)
        {
            if (!Double.IsNaN(pmDataval))
            {
                foreach (var r in ActualAllPowerResult.MapDef.MapRanges.Ranges)
                {
                    if (r.FromValue <= pmDataval && pmDataval <= r.ToValue)
                    {
                        return System.Windows.Media.Color.FromArgb(255, r.QueryColor.R, r.QueryColor.G, r.QueryColor.B);
                    }
                }
            }
            return System.Windows.Media.Color.FromArgb(255, ActualAllPowerResult.MapDef.MapRanges.DefaultColor.R, ActualAllPowerResult.MapDef.MapRanges.DefaultColor.G, ActualAllPowerResult.MapDef.MapRanges.DefaultColor.B);
        }

        /// <summary>
        /// Decides whether a placemark becomes a shape. Filtering applies only when a criterion is
        /// set and the dataset has exactly one row; otherwise every placemark is drawn. A filtered
        /// placemark is kept if any column caption matches its name, with the caption tested
        /// against the name: with StartsWith, caption "AB1" keeps placemark "AB", but caption "AB"
        /// does not keep "AB1". An unknown criterion throws ArgumentOutOfRangeException.
        /// </summary>
        private bool DrawShape(string pmPlacemarkName)
        {
            if (rtMapDef.ShapeFilterCriterium != EShapeFilterCriterium.None && ActualAllPowerResult.StarDataset.Rows.Length == 1)
            {
                switch (rtMapDef.ShapeFilterCriterium)
                {
                    case EShapeFilterCriterium.Exact:
                        foreach (var col in ActualAllPowerResult.StarDataset.Cols)
                            if (col.Caption.Equals(pmPlacemarkName)) 
                                return true;
                        break;
                    case EShapeFilterCriterium.StartsWith:
                        foreach (var col in ActualAllPowerResult.StarDataset.Cols)
                            if (col.Caption.StartsWith(pmPlacemarkName)) 
                                return true;
                        break;
                    case EShapeFilterCriterium.EndsWith:
                        foreach (var col in ActualAllPowerResult.StarDataset.Cols)
                            if (col.Caption.EndsWith(pmPlacemarkName)) 
                                return true;
                        break;
                    case EShapeFilterCriterium.Contains:
                        foreach (var col in ActualAllPowerResult.StarDataset.Cols)
                            if (col.Caption.Contains(pmPlacemarkName)) 
                                return true;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                // No column caption matched, so the placemark is skipped.
                return false;
            }
            return true;
        }

        /// <summary>
        /// True for POI format or when the dataset has more than one row. It chooses whether
        /// GetDataValueAndString matches row or column captions and how it indexes rtData.
        /// </summary>
        private bool DataValuesOnRows
        {
            get { return ActualAllPowerResult.MapDef.MapPoiFormat || ActualAllPowerResult.StarDataset.Rows.Length > 1; }
        }


        /// <summary>
        /// Returns the number of the first row or column, as DataValuesOnRows selects, whose
        /// caption fits the placemark name, and outputs its display text. Rows read rtData[0, i, 0]
        /// and columns read rtData[i, 0, 0]. With no match the text is "-" and the value is NaN.
        /// </summary>
        private double GetDataValueAndString(string pmPlacemarkName, out string pmDataValueString)
        {

            if (DataValuesOnRows)
            {
                for (var i = 0; i < ActualAllPowerResult.StarDataset.Rows.Length; i++)
                {
                    if (ElementCaptionFitsShapeName(ActualAllPowerResult.StarDataset.Rows[i].Caption, pmPlacemarkName))
                    {
                        var rv = rtData[0, i, 0];
                        // Non-GENERAL formats get per-element decimals, scaling and a unit suffix.
                        if (ActualAllPowerResult.StarDataset.Rows[i].CellFormat != CalvoVia.AllPower.ECellFormat.GENERAL)
                        {
                            pmDataValueString = GetFormattedCellValue(rv, ActualAllPowerResult.StarDataset.Rows[i]);
                        }
                        else
                        {
                            // FormatString(null) skips per-element decimals, so only the dataset's
                            // NumberDecimals or the N2 default applies.
                            pmDataValueString = rv.ToString(FormatString(null), LanguageHelper.NumberFormatInfo);
                        }
                        return rv;
                    }
                }
            }
            else
            {
                for (var i = 0; i < ActualAllPowerResult.StarDataset.Cols.Length; i++)
                {
                    if (ElementCaptionFitsShapeName(ActualAllPowerResult.StarDataset.Cols[i].Caption, pmPlacemarkName))
                    {
                        var rv = rtData[i, 0, 0];
                        if (ActualAllPowerResult.StarDataset.Cols[i].CellFormat != CalvoVia.AllPower.ECellFormat.GENERAL)
                        {
                            pmDataValueString = GetFormattedCellValue(rv, ActualAllPowerResult.StarDataset.Cols[i]);
                        }
                        else
                        {
                            pmDataValueString = rv.ToString(FormatString(null), LanguageHelper.NumberFormatInfo);
                        }
                        return rv;
                    }
                }
            }
            pmDataValueString = "-";
            return Double.NaN;
        }

        /// <summary>
        /// Tests the element caption against the shape name in the same direction as DrawShape.
        /// None and any unlisted criterion fall back to exact equality, so unfiltered maps still
        /// need identical captions and names.
        /// </summary>
        private bool ElementCaptionFitsShapeName(string pmElementCaption, string pmShapeName)
        {
            switch (rtMapDef.ShapeFilterCriterium)
            {
                case EShapeFilterCriterium.None:
                case EShapeFilterCriterium.Exact:
                    return pmElementCaption.Equals(pmShapeName);
                case EShapeFilterCriterium.StartsWith:
                    return pmElementCaption.StartsWith(pmShapeName);
                case EShapeFilterCriterium.EndsWith:
                    return pmElementCaption.EndsWith(pmShapeName);
                case EShapeFilterCriterium.Contains:
                    return pmElementCaption.Contains(pmShapeName);
                default:
                    return pmElementCaption.Equals(pmShapeName);
            }
        }

        #endregion
        

        /// <summary>
        /// Nulling the field after removal makes repeated calls do nothing.
        /// </summary>
        private void RemoveOpaqueLayer()
        {
            if (_opaqueLayer != null)
            {
                mapControl.Layers.Remove(_opaqueLayer);
                _opaqueLayer = null;
            }
        }

        /// <summary>
        /// Covers the globe in one color with four quadrant polygons split at the equator and the
        /// prime meridian, each spanning 90 degrees of latitude and 180 of longitude. GeoPoint
        /// arguments are latitude, then longitude; this first quadrant is north and east. Each
        /// stroke uses the fill color with zero thickness.
        /// </summary>
        public void DrawOpaqueLayer(System.Windows.Media.Color pmColor)
        {
            var area1 = new MapPolygon();
            area1.Points = new CoordPointCollection();
            area1.Points.Add(new GeoPoint(0, 0));
            area1.Points.Add(new GeoPoint(90, 0));
            area1.Points.Add(new GeoPoint(90, 180));
            area1.Points.Add(new GeoPoint(0, 180));
            area1.Fill = new SolidColorBrush(pmColor);
            area1.Stroke = new SolidColorBrush(pmColor);
            area1.StrokeStyle = new StrokeStyle { Thickness = 0 };

            // North of the equator, west of the prime meridian.
            var area2 = new MapPolygon();
            area2.Points = new CoordPointCollection();
            area2.Points.Add(new GeoPoint(0, 0));
            area2.Points.Add(new GeoPoint(90, 0));
            area2.Points.Add(new GeoPoint(90, -180));
            area2.Points.Add(new GeoPoint(0, -180));
            area2.Fill = new SolidColorBrush(pmColor);
            area2.Stroke = new SolidColorBrush(pmColor);
            area2.StrokeStyle = new StrokeStyle { Thickness = 0 };

            // South of the equator, west of the prime meridian.
            var area3 = new MapPolygon();
            area3.Points = new CoordPointCollection();
            area3.Points.Add(new GeoPoint(0, 0));
            area3.Points.Add(new GeoPoint(-90, 0));
            area3.Points.Add(new GeoPoint(-90, -180));
            area3.Points.Add(new GeoPoint(0, -180));
            area3.Fill = new SolidColorBrush(pmColor);
            area3.Stroke = new SolidColorBrush(pmColor);
            area3.StrokeStyle = new StrokeStyle { Thickness = 0 };

            // South of the equator, east of the prime meridian.
            var area4 = new MapPolygon();
            area4.Points = new CoordPointCollection();
            area4.Points.Add(new GeoPoint(0, 0));
            area4.Points.Add(new GeoPoint(-90, 0));
            area4.Points.Add(new GeoPoint(-90, 180));
            area4.Points.Add(new GeoPoint(0, 180));
            area4.Fill = new SolidColorBrush(pmColor);
            area4.Stroke = new SolidColorBrush(pmColor);
            area4.StrokeStyle = new StrokeStyle { Thickness = 0 };


            var storage = new MapItemStorage();
            storage.Items.Add(area1);
            storage.Items.Add(area2);
            storage.Items.Add(area3);
            storage.Items.Add(area4);

            // The previous opaque layer is removed first, so repeated calls leave only the newest
            // layer in _opaqueLayer.
            RemoveOpaqueLayer();

            _opaqueLayer = new VectorLayer
            {
                Data = storage, 
            };
            mapControl.Layers.Add(_opaqueLayer);
        }


        /// <summary>
        /// Formats a value for a non-GENERAL element: decimals come from FormatString, where the
        /// element's NrDecimals wins, and then the unit suffix is added. Only Percentage is
        /// multiplied by 100; Percentage2 gets "%" without scaling. Example: 0.256 with NrDecimals
        /// 1 and Percentage becomes 25.6, formats to "25.6" and ends as "25.6 %", with separators
        /// from LanguageHelper.NumberFormatInfo.
        /// </summary>
        private string GetFormattedCellValue(double pmDoubleVal, CalvoVia.AllPower.ColRowDefinition pmColRowDefinition)
        {
            if (pmColRowDefinition.CellFormat == CalvoVia.AllPower.ECellFormat.Percentage)
            {
                pmDoubleVal = pmDoubleVal * 100d;
            }

            var rv = pmDoubleVal.ToString(this.FormatString(pmColRowDefinition), LanguageHelper.NumberFormatInfo);

            string appendix;
            this.GetFormattedCellValue(ref rv, out appendix, pmColRowDefinition.CellFormat);

            return rv + appendix;
        }

        /// <summary>
        /// Picks an N format: N2 by default, replaced by the dataset's NumberDecimals when it is 0
        /// or more, and then by the element's NrDecimals when that is 0 or more. A null element or
        /// dataset makes the lifted comparison false and keeps the earlier choice. Example: dataset
        /// 0 and element 3 give N3; both -1 give N2.
        /// </summary>
        private string FormatString(CalvoVia.AllPower.ColRowDefinition pmColRowdef)
        {
            var formatStr = "N2";
            if (ActualAllPowerResult?.StarDataset?.NumberDecimals > -1)
            {
                formatStr = $"N{ActualAllPowerResult.StarDataset.NumberDecimals}";
            }
            if (pmColRowdef?.NrDecimals > -1)
            {
                formatStr = $"N{pmColRowdef.NrDecimals}";
            }
            return formatStr;
        }

        /// <summary>
        /// Sets a unit suffix for the cell format. For the date and time formats it empties the
        /// number and puts the current date or time in the suffix. Formats without a case, GENERAL
        /// among them, leave the number unchanged and the suffix empty. The localization keys go to
        /// ResourceExtensions.GetLocalized as they stand.
        /// </summary>
        private void GetFormattedCellValue(ref string pmNumber, out string pmAppendix, CalvoVia.AllPower.ECellFormat pmCellFormat)
        {
            pmAppendix = "";
            switch (pmCellFormat)
            {
                case CalvoVia.AllPower.ECellFormat.Date:
                    pmNumber = "";
                    pmAppendix = DateTime.Now.ToShortDateString();
                    break;
                case CalvoVia.AllPower.ECellFormat.DateTime:
                    pmNumber = "";
                    pmAppendix = DateTime.Now.ToString(CultureInfo.CurrentCulture);
                    break;
                case CalvoVia.AllPower.ECellFormat.Time:
                    pmNumber = "";
                    pmAppendix = DateTime.Now.ToShortTimeString();
                    break;
                case CalvoVia.AllPower.ECellFormat.Percentage:
                case CalvoVia.AllPower.ECellFormat.Percentage2:
                    pmAppendix = "%";
                    break;
                case CalvoVia.AllPower.ECellFormat.MillionUSD:
                    pmAppendix = ResourceExtensions.GetLocalized("Mrd") + " $";
                    break;
                case CalvoVia.AllPower.ECellFormat.MillionEUR:
                    pmAppendix = ResourceExtensions.GetLocalized("Mrd") + " €";
                    break;
                case CalvoVia.AllPower.ECellFormat.MillionGBP:
                    pmAppendix = ResourceExtensions.GetLocalized("Mrd") + " £";
                    break;
                case CalvoVia.AllPower.ECellFormat.MillionCHF:
                    pmAppendix = ResourceExtensions.GetLocalized("Mrd") + " sFr";
                    break;
                case CalvoVia.AllPower.ECellFormat.USD:
                    pmAppendix = "$";
                    break;
                case CalvoVia.AllPower.ECellFormat.EUR:
                    pmAppendix = "€";
                    break;
                case CalvoVia.AllPower.ECellFormat.GBP:
                    pmAppendix = "GBP";
                    break;
                case CalvoVia.AllPower.ECellFormat.MioUSD:
                    pmAppendix = ResourceExtensions.GetLocalized("Mio") + " $";
                    break;
                case CalvoVia.AllPower.ECellFormat.MioGBP:
                    pmAppendix = ResourceExtensions.GetLocalized("Mio") + " £";
                    break;
                case CalvoVia.AllPower.ECellFormat.MioEUR:
                    pmAppendix = ResourceExtensions.GetLocalized("Mio") + " €";
                    break;
                case CalvoVia.AllPower.ECellFormat.MioCHF:
                    pmAppendix = ResourceExtensions.GetLocalized("Mio") + " sFr";
                    break;
                case CalvoVia.AllPower.ECellFormat.GBP2:
                    pmAppendix = "£";
                    break;
                case CalvoVia.AllPower.ECellFormat.CHF:
                    pmAppendix = "CHF";
                    break;
                case CalvoVia.AllPower.ECellFormat.MilleniumCHF:
                    pmAppendix = ResourceExtensions.GetLocalized("Tsd") + " CHF";
                    break;
                case CalvoVia.AllPower.ECellFormat.MioCHF2:
                    pmAppendix = ResourceExtensions.GetLocalized("Mio") + " CHF";
                    break;
                case CalvoVia.AllPower.ECellFormat.MillionCHF2:
                    pmAppendix = ResourceExtensions.GetLocalized("Mrd") + " CHF";
                    break;
                case CalvoVia.AllPower.ECellFormat.MilleniumUSD:
                    pmAppendix = ResourceExtensions.GetLocalized("Tsd") + " $";
                    break;
                case CalvoVia.AllPower.ECellFormat.MilleniumEUR:
                    pmAppendix = ResourceExtensions.GetLocalized("Tsd") + " €";
                    break;
                case CalvoVia.AllPower.ECellFormat.MilleniumGBP:
                    pmAppendix = ResourceExtensions.GetLocalized("Tsd") + " £";
                    break;
                case CalvoVia.AllPower.ECellFormat.MilleniumCHF_GBP:
                    pmAppendix = ResourceExtensions.GetLocalized("Tsd") + " sFr";
                    break;
                case CalvoVia.AllPower.ECellFormat.integer:
                    pmAppendix = "sFr";
                    break;
            }

            // A non-empty suffix gets a leading space, so "12.50" and "€" join to "12.50 €".
            if (!String.IsNullOrEmpty(pmAppendix))
                pmAppendix = " " + pmAppendix;
        }

        /// <summary>
        /// Builds header text from the field caption, a colon and the POI's DataValue, formatted
        /// with the shared formatString field and the localized number format.
        /// </summary>
        private String MakeHeaderText(PoiTag pmPoiTag, string unitTitle)
        {
            return colsInfo.FieldCaption + ": " + pmPoiTag.DataValue.ToString(formatString, LanguageHelper.NumberFormatInfo);
        }

        /// <summary>
        /// Builds a custom numeric format with group separators: "#,0" for zero or negative
        /// decimals, otherwise "#,0." followed by one "0" per decimal, so 3 gives "#,0.000". Being
        /// static, it reads none of the instance decimal settings that FormatString uses.
        /// </summary>
        public static string GetFormatString(int pmNrDecimals)
        {
            try
            {
                string rtStr = "#,0";

                if (pmNrDecimals > 0)
                {
                    rtStr = "#,0.";
                    for (int i = 0; i < pmNrDecimals; ++i)
                    {
                        rtStr += "0";
                    }
                }

                return rtStr;
            }
            catch(Exception ex)
            {
                // Any exception is logged, and an empty format string is returned.
                Logger.Log(ex);
                return "";
            }
        }
    }
}
