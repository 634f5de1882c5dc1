using CalvoVia.AllPower;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SolriNia.WPF.Map
{
    public partial class MapViewControl
    {
        /// <summary>
        /// A point on the map, latitude first.
        /// </summary>
        public class Location
        {
            public Location(double pmLatitude, double pmLongitude)
            {
                Latitude = pmLatitude;
                Longitude = pmLongitude;
            }

            public double Latitude { get; }

            public double Longitude { get; }
        }

        /// <summary>
        /// The data row of a point of interest with its cell text and key figure value.
        /// </summary>
        public class PoiTag
        {
            public PoiTag(ColRowDefinition pmColRowDefinition, string pmCellText, double pmDataValue)
            {
                ColRowDefinition = pmColRowDefinition;
                CellText = pmCellText;
                DataValue = pmDataValue;
            }

            public ColRowDefinition ColRowDefinition { get; }

            public string CellText { get; }

            public double DataValue { get; }
        }

        /// <summary>
        /// One pin of the point layer: an image pin (ShowImage) or a font icon pin (ShowIcon).
        /// </summary>
        public class PoiTagModel
        {
            public double Latitude { get; set; }

            public double Longitude { get; set; }

            public ImageSource PinImageSource { get; set; }

            public bool ShowImage { get; set; }

            public string CellIcon { get; set; }

            public string FontFamily { get; set; }

            public double FontSize { get; set; }

            public Brush ForeColor { get; set; }

            public bool ShowIcon { get; set; }

            public string ToolTipValue { get; set; }
        }

        /// <summary>
        /// The pins the point layer binds to.
        /// </summary>
        public class PoiTagSyncfusionViewModel
        {
            public ObservableCollection<PoiTagModel> Models { get; } = new ObservableCollection<PoiTagModel>();
        }

        /// <summary>
        /// Reads the columns of a point table: the longitude and latitude columns (found by
        /// caption, else the first and second column) and the key figures, every other column.
        /// The first key figure is the default one; IndexKeyFigure is the one shown.
        /// </summary>
        public class ColsInfo
        {
            public ColsInfo(StarDataset pmStarDataset, bool pmUseUltimateCols)
            {
                ColRowDefinition[] lcCols = pmStarDataset?.Cols ?? new ColRowDefinition[0];
                FormatsStrings = new string[lcCols.Length];
                ListKeyFigures = new Dictionary<int, string>();
                IndexLongtidude = FindColumn(lcCols, "LONGITUDE", "LÄNGENGRAD", "LAENGENGRAD");
                IndexLatitude = FindColumn(lcCols, "LATITUDE", "BREITENGRAD");
                if (IndexLongtidude < 0)
                {
                    IndexLongtidude = 0;
                }

                if (IndexLatitude < 0)
                {
                    IndexLatitude = IndexLongtidude == 1 ? 0 : 1;
                }

                IndexKeyFigure = -1;
                for (int i = 0; i < lcCols.Length; i++)
                {
                    FormatsStrings[i] = "N" + Math.Max(0, lcCols[i].NrDecimals).ToString(CultureInfo.InvariantCulture);
                    if (i != IndexLongtidude && i != IndexLatitude)
                    {
                        ListKeyFigures.Add(i, lcCols[i].Caption);
                        if (IndexKeyFigure < 0)
                        {
                            IndexKeyFigure = i;
                        }
                    }
                }

                DefaultCaption = IndexKeyFigure >= 0 ? lcCols[IndexKeyFigure].Caption : string.Empty;
            }

            public int IndexLongtidude { get; }

            public int IndexLatitude { get; }

            /// <summary>
            /// The column of the key figure shown; -1 when the table has none.
            /// </summary>
            public int IndexKeyFigure { get; set; }

            /// <summary>
            /// Column index and caption of each key figure column.
            /// </summary>
            public Dictionary<int, string> ListKeyFigures { get; }

            public bool HasKeyFigures => ListKeyFigures.Count > 0;

            /// <summary>
            /// The number format of each column, from its number of decimals.
            /// </summary>
            public string[] FormatsStrings { get; }

            /// <summary>
            /// Caption of the default (first) key figure, as the dataset's titles hold it.
            /// </summary>
            public string DefaultCaption { get; }

            /// <summary>
            /// Caption of the key figure shown.
            /// </summary>
            public string FieldCaption => ListKeyFigures.TryGetValue(IndexKeyFigure, out string lcCaption) ? lcCaption : string.Empty;

            /// <summary>
            /// With CheckCoordinates, only points inside this outline of the map are pinned.
            /// </summary>
            public bool CheckCoordinates { get; set; }

            public System.Drawing.Drawing2D.GraphicsPath GraphicsPath { get; } = new System.Drawing.Drawing2D.GraphicsPath();

            private static int FindColumn(ColRowDefinition[] pmCols, params string[] pmCaptions)
            {
                for (int i = 0; i < pmCols.Length; i++)
                {
                    string lcCaption = pmCols[i].Caption?.ToUpperInvariant() ?? string.Empty;
                    foreach (string lcName in pmCaptions)
                    {
                        if (lcCaption.Contains(lcName))
                        {
                            return i;
                        }
                    }
                }

                return -1;
            }
        }

        /// <summary>
        /// Shows the key figure the context menu item stands for (its Tag holds the column index).
        /// </summary>
        private void KeyFigure_Click(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem lcMenuItem && lcMenuItem.Tag is int lcIndex && colsInfo != null)
            {
                colsInfo.IndexKeyFigure = lcIndex;
                RefreshMap(false);
            }
        }
    }
}
