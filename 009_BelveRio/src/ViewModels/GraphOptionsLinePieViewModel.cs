/*
 * Loads line, marker and pie-family chart settings from a PresGraphDef into bindable properties
 * and writes them back. Init takes the available marker symbol names and does nothing if GraphDef
 * is null. GetData and GetGraphOptions use GraphDef without a null check. The chart type decides
 * which sections get "Visible" or "Collapsed" and which values are loaded, but saving writes every
 * value whatever the type. Nullable numbers become 0 through Convert when null. The marker and
 * explosion lists are cleared and refilled on each Init, and selections map back to the graph as
 * an index.
 */
using BelveRio.MVVM;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BelveRio.ViewModels
{
    public class GraphOptionsLinePieViewModel : ViewModelBase
    {
        /// <summary>
        /// Graph definition read by Init and changed in place by GetGraphOptions.
        /// </summary>
        private PresGraphDef _graphDef;

        /// <summary>
        /// Filled from the caller's chart symbols; the selected string is turned back into an index
        /// with IndexOf when saving.
        /// </summary>
        private ObservableCollection<string> _markerSymbols;
        private string _selectedMarkerSymbol;
        private ObservableCollection<string> _explosionTypes;
        /// <summary>
        /// Position in ExplosionTypes, cast directly to ExplodingMode on save, so list position
        /// must equal the enum value.
        /// </summary>
        private int _selectedExplosionType;

        private double? _graphOptionsLinePieLineThickness;
        private double? _graphOptionsLinePieMarkerThickness;
        private string _graphOptionsLinePieGeneralVisibility;
        private string _graphOptionsLinePieShowLabelsInsideVisibility;
        private bool? _graphOptionsLinePieShowLabelsInside;
        private string _graphOptionsLinePieIsPieVisibility;
        private string _graphOptionsLinePieIsPyramidOrFunnelVisibility;
        private string _graphOptionsLinePieIsDoughnutVisibility;
        private double? _graphOptionsLinePieGapRatioValue;
        private double? _graphOptionsLinePieDoughnutCoeffizientValue;
        private double? _graphOptionsLinePieDoughnutStartAngleValue;
        private double? _graphOptionsLinePieDoughnutEndAngleValue;

        /// <summary>
        /// Creates the collections up front so Init can Clear and Add without null checks; the
        /// private setters keep these instances for the view to bind to.
        /// </summary>
        public GraphOptionsLinePieViewModel()
        {
            MarkerSymbols = new ObservableCollection<string>();
            ExplosionTypes = new ObservableCollection<string>();
        }

        public PresGraphDef GraphDef
        {
            get => _graphDef;
            set => Set(ref _graphDef, value);
        }

        public double? GraphOptionsLinePieLineThicknessValue
        {
            get => _graphOptionsLinePieLineThickness;
            set => Set(ref _graphOptionsLinePieLineThickness, value);
        }

        public double? GraphOptionsLinePieMarkerThicknessValue
        {
            get => _graphOptionsLinePieMarkerThickness;
            set => Set(ref _graphOptionsLinePieMarkerThickness, value);
        }

        public string GraphOptionsLinePieGeneralVisibility
        {
            get => _graphOptionsLinePieGeneralVisibility;
            set => Set(ref _graphOptionsLinePieGeneralVisibility, value);
        }

        public string GraphOptionsLinePieShowLabelsInsideVisibility
        {
            get => _graphOptionsLinePieShowLabelsInsideVisibility;
            set => Set(ref _graphOptionsLinePieShowLabelsInsideVisibility, value);
        }

        public bool? GraphOptionsLinePieShowLabelsInsideIsChecked
        {
            get => _graphOptionsLinePieShowLabelsInside;
            set => Set(ref _graphOptionsLinePieShowLabelsInside, value);
        }

        public string GraphOptionsLinePieIsPieVisibility
        {
            get => _graphOptionsLinePieIsPieVisibility;
            set => Set(ref _graphOptionsLinePieIsPieVisibility, value);
        }

        public string GraphOptionsLinePieIsPyramidOrFunnelVisibility
        {
            get => _graphOptionsLinePieIsPyramidOrFunnelVisibility;
            set => Set(ref _graphOptionsLinePieIsPyramidOrFunnelVisibility, value);
        }

        public string GraphOptionsLinePieIsDoughnutVisibility
        {
            get => _graphOptionsLinePieIsDoughnutVisibility;
            set => Set(ref _graphOptionsLinePieIsDoughnutVisibility, value);
        }

        public double? GraphOptionsLinePieGapRatioValue
        {
            get => _graphOptionsLinePieGapRatioValue;
            set => Set(ref _graphOptionsLinePieGapRatioValue, value);
        }

        public double? GraphOptionsLinePieDoughnutCoeffizientValue
        {
            get => _graphOptionsLinePieDoughnutCoeffizientValue;
            set => Set(ref _graphOptionsLinePieDoughnutCoeffizientValue, value);
        }

        public double? GraphOptionsLinePieDoughnutStartAngleValue
        {
            get => _graphOptionsLinePieDoughnutStartAngleValue;
            set => Set(ref _graphOptionsLinePieDoughnutStartAngleValue, value);
        }

        public double? GraphOptionsLinePieDoughnutEndAngleValue
        {
            get => _graphOptionsLinePieDoughnutEndAngleValue;
            set => Set(ref _graphOptionsLinePieDoughnutEndAngleValue, value);
        }

        public ObservableCollection<string> MarkerSymbols
        {
            get => _markerSymbols;
            private set => Set(ref _markerSymbols, value);
        }

        public string SelectedMarkerSymbol
        {
            get => _selectedMarkerSymbol;
            set => Set(ref _selectedMarkerSymbol, value);
        }

        public ObservableCollection<string> ExplosionTypes
        {
            get => _explosionTypes;
            private set => Set(ref _explosionTypes, value);
        }

        public int SelectedExplosionType
        {
            get => _selectedExplosionType;
            set => Set(ref _selectedExplosionType, value);
        }

        /// <summary>
        /// Needs GraphDef set first, or nothing is loaded, including the marker and explosion
        /// lists.
        /// </summary>
        public void Init(IEnumerable<string> chartSymbols)
        {
            FillGraphOptions(chartSymbols);
        }

        /// <summary>
        /// Requires GraphDef to be non-null; it delegates to GetGraphOptions.
        /// </summary>
        public void GetData()
        {
            GetGraphOptions();
        }

        private void FillGraphOptions(IEnumerable<string> chartSymbols)
        {
            if (_graphDef != null)
            {
                GraphOptionsLinePieLineThicknessValue = _graphDef.LineWidth;
                // Marker thickness shows 0 when markers are hidden, and saving turns width 0 back
                // into ShowMarker false. For example, ShowMarker false with PointWidth 5 loads as
                // 0 and saves as ShowMarker false with PointWidth 0.
                GraphOptionsLinePieMarkerThicknessValue =
                    _graphDef.ShowMarker ? _graphDef.PointWidth : 0;

                int markerSymbol = _graphDef.SfMarkerSymbolIndex;
                InitMarkerSymbols(markerSymbol, chartSymbols);

                // Pie-like here means PieIn, DoughnutIn, PyramidOut or FunnelOut; it controls the
                // general section.
                var isPie = _graphDef.ChartType == EChartType.PieIn || _graphDef.ChartType == EChartType.DoughnutIn ||
                            _graphDef.ChartType == EChartType.PyramidOut || _graphDef.ChartType == EChartType.FunnelOut;

                GraphOptionsLinePieGeneralVisibility = isPie ? "Visible" : "Collapsed";

                // Labels-inside is loaded for all four pie-like types, but its checkbox is made
                // visible only for PieIn and DoughnutIn. For other types, that visibility keeps
                // its earlier value.
                if (isPie)
                {
                    GraphOptionsLinePieShowLabelsInsideIsChecked = _graphDef.PieLabelsInside;

                    var isPieX = _graphDef.ChartType == EChartType.PieIn || _graphDef.ChartType == EChartType.DoughnutIn;

                    GraphOptionsLinePieShowLabelsInsideVisibility = isPieX ? "Visible" : "Collapsed";
                }

                GraphOptionsLinePieIsPieVisibility = _graphDef.ChartType == EChartType.PieIn ? "Visible" : "Collapsed";

                // The explosion list is rebuilt and its selection set for every chart type, not
                // only pies.
                InitExplosionType((int)_graphDef.PieExplodeType);

                var isPyramidOrFunnel = _graphDef.ChartType == EChartType.PyramidOut ||
                                        _graphDef.ChartType == EChartType.FunnelOut;

                GraphOptionsLinePieIsPyramidOrFunnelVisibility = isPyramidOrFunnel ? "Visible" : "Collapsed";

                // Gap ratio is loaded only for pyramid and funnel charts. For other types the
                // property stays null on a new instance, and saving writes 0.
                if (_graphDef.ChartType == EChartType.PyramidOut || _graphDef.ChartType == EChartType.FunnelOut)
                {
                    GraphOptionsLinePieGapRatioValue = _graphDef.SfGapRatio;
                }

                GraphOptionsLinePieIsDoughnutVisibility =
                    _graphDef.ChartType == EChartType.DoughnutIn ? "Visible" : "Collapsed";

                // Doughnut coefficient and angles are loaded only for DoughnutIn. For other types
                // they stay null on a new instance and are saved as 0.
                if (_graphDef.ChartType == EChartType.DoughnutIn)
                {
                    GraphOptionsLinePieDoughnutCoeffizientValue = _graphDef.SfDoughnutCoeffizient;
                    GraphOptionsLinePieDoughnutStartAngleValue = _graphDef.SfDoughnutStartAngle;
                    GraphOptionsLinePieDoughnutEndAngleValue = _graphDef.SfDoughnutEndAngle;
                }
            }
        }

        /// <summary>
        /// Writes all values whatever the chart type, including those never loaded for it.
        /// </summary>
        public void GetGraphOptions()
        {
            // Convert.ToInt32 rounds half to even and maps null to 0. For example, 2.5 becomes 2,
            // 3.5 becomes 4, and null becomes 0.
            _graphDef.LineWidth = Convert.ToInt32(GraphOptionsLinePieLineThicknessValue);

            var pointWidth = Convert.ToInt32(GraphOptionsLinePieMarkerThicknessValue);
            _graphDef.ShowMarker = pointWidth > 0;
            _graphDef.PointWidth = pointWidth;
            // A selection that is not in MarkerSymbols gives -1, including the fallback that
            // InitMarkerSymbols sets for an out-of-range index.
            _graphDef.SfMarkerSymbolIndex = MarkerSymbols.IndexOf(SelectedMarkerSymbol);

            // A null checkbox leaves PieLabelsInside unchanged.
            if (GraphOptionsLinePieShowLabelsInsideIsChecked != null)
                _graphDef.PieLabelsInside = GraphOptionsLinePieShowLabelsInsideIsChecked.Value;

            _graphDef.PieExplodeType = (PresGraphDef.ExplodingMode)SelectedExplosionType;

            _graphDef.SfGapRatio = Convert.ToInt32(GraphOptionsLinePieGapRatioValue);
            _graphDef.SfDoughnutCoeffizient = Convert.ToInt32(GraphOptionsLinePieDoughnutCoeffizientValue);

            _graphDef.SfDoughnutStartAngle = Convert.ToDouble(GraphOptionsLinePieDoughnutStartAngleValue);
            _graphDef.SfDoughnutEndAngle = Convert.ToDouble(GraphOptionsLinePieDoughnutEndAngleValue);
        }

        /// <summary>
        /// Lists the ExplodingMode names, which Enum.GetNames orders by underlying value. The raw
        /// mode value is then used as the selected position.
        /// </summary>
        private void InitExplosionType(int pmSelIndex)
        {
            ExplosionTypes.Clear();

            foreach (string ctrName in Enum.GetNames(typeof(PresGraphDef.ExplodingMode)))
            {
                ExplosionTypes.Add(ctrName);
            }

            SelectedExplosionType = pmSelIndex;
        }

        /// <summary>
        /// Replaces the symbol list with the caller's sequence and selects the entry at pmSelIndex
        /// when it is in range. For example, with 3 symbols, index 1 selects the second name, while
        /// index 5 or -1 falls back to string.Empty.
        /// </summary>
        private void InitMarkerSymbols(int pmSelIndex, IEnumerable<string> chartSymbols)
        {
            MarkerSymbols.Clear();

            foreach (string chartSymbol in chartSymbols)
            {
                MarkerSymbols.Add(chartSymbol);
            }

            SelectedMarkerSymbol = pmSelIndex >= 0 && pmSelIndex < MarkerSymbols.Count ? MarkerSymbols[pmSelIndex] : string.Empty;
        }
    }
}
