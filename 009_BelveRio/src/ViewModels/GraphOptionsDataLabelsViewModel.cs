/*
 * Copies data-label settings from a PresGraphDef, plus one data option from the AllPowerResult's
 * temporary data source, into bindable properties, and writes them back. Init fills the properties
 * and GetData writes them back. Both calls use GraphDef and AllPowerResult without null checks, so
 * both must be set first. The sum-label checkbox and sum color are loaded and written only for
 * PieOut and DoughnutOut charts, so other chart types leave those graph settings alone. Colors are
 * converted between System.Drawing.Color for binding and ArgbColor for the graph definition in
 * both directions.
 */
using System.Windows.Input;
using BelveRio.Commanding;
using BelveRio.MVVM;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Graph;
using ViewModelBase = BelveRio.MVVM.ViewModelBase;
using System.Drawing;

namespace BelveRio.ViewModels
{
    public class GraphOptionsDataLabelsViewModel : ViewModelBase
    {
        /// <summary>
        /// Owner of the temporary data source whose DataOptions collection backs the
        /// calculate-total checkbox; GetData adds to or removes from that collection in place.
        /// </summary>
        private AllPowerResult _allPowerResult;
        /// <summary>
        /// Graph definition read by Init and changed in place by GetData, so the caller sees the
        /// edits through its own reference.
        /// </summary>
        private PresGraphDef _graphDef;

        /// <summary>
        /// Nullable checkbox states; for most of them, null makes GetData leave the matching graph
        /// setting unchanged.
        /// </summary>
        private bool? _graphOptionsDataLabelsShowDataLabels;
        private bool? _graphOptionsDataLabelsRotateDataLabels;
        private bool? _graphOptionsDataLabelsRotateDataLabelsAutomatically;
        private bool? _graphOptionsDataLabelsUseFixDataLabelsAppearances;
        /// <summary>
        /// Holds "Visible" or "Collapsed" so the view can show the sum section only for outer pie
        /// and doughnut charts.
        /// </summary>
        private string _graphOptionsDataLabelsSumSectionVisibility;
        private bool? _graphOptionsDataLabelsShowDataLabelsTotal;
        private bool? _graphOptionsDataLabelsCalculateTotalInFrontend;
        private bool? _graphOptionsDataLabelsHideIntersectDataLabels;

        /// <summary>
        /// Label and sum-label text colors held as System.Drawing.Color and converted from and to
        /// ArgbColor on load and save.
        /// </summary>
        private Color _graphOptionsDataLabelsButtonForegroundColor;
        private Color _graphOptionsDataLabelsSumButtonForegroundColor;

        public AllPowerResult AllPowerResult
        {
            get => _allPowerResult;
            set => Set(ref _allPowerResult, value);
        }

        public PresGraphDef GraphDef
        {
            get => _graphDef;
            set => Set(ref _graphDef, value);
        }

        public bool? GraphOptionsDataLabelsShowDataLabelsIsChecked
        {
            get => _graphOptionsDataLabelsShowDataLabels;
            set => Set(ref _graphOptionsDataLabelsShowDataLabels, value);
        }

        public bool? GraphOptionsDataLabelsRotateDataLabelsIsChecked
        {
            get => _graphOptionsDataLabelsRotateDataLabels;
            set => Set(ref _graphOptionsDataLabelsRotateDataLabels, value);
        }

        public bool? GraphOptionsDataLabelsRotateDataLabelsAutomaticallyIsChecked
        {
            get => _graphOptionsDataLabelsRotateDataLabelsAutomatically;
            set => Set(ref _graphOptionsDataLabelsRotateDataLabelsAutomatically, value);
        }

        public bool? GraphOptionsDataLabelsUseFixDataLabelsAppearancesIsChecked
        {
            get => _graphOptionsDataLabelsUseFixDataLabelsAppearances;
            set => Set(ref _graphOptionsDataLabelsUseFixDataLabelsAppearances, value);
        }

        public string GraphOptionsDataLabelsSumSectionVisibility
        {
            get => _graphOptionsDataLabelsSumSectionVisibility;
            set => Set(ref _graphOptionsDataLabelsSumSectionVisibility, value);
        }

        public bool? GraphOptionsDataLabelsShowDataLabelsTotalIsChecked
        {
            get => _graphOptionsDataLabelsShowDataLabelsTotal;
            set => Set(ref _graphOptionsDataLabelsShowDataLabelsTotal, value);
        }

        public bool? GraphOptionsDataLabelsCalculateTotalInFrontendIsChecked
        {
            get => _graphOptionsDataLabelsCalculateTotalInFrontend;
            set => Set(ref _graphOptionsDataLabelsCalculateTotalInFrontend, value);
        }

        public bool? GraphOptionsDataLabelsHideIntersectDataLabelsIsChecked
        {
            get => _graphOptionsDataLabelsHideIntersectDataLabels;
            set => Set(ref _graphOptionsDataLabelsHideIntersectDataLabels, value);
        }

        public Color GraphOptionsDataLabelsDataLabelsForegroundColor
        {
            get => _graphOptionsDataLabelsButtonForegroundColor;
            set
            {
                // Returns early when the color is unchanged, so Set is not called for an equal
                // value.
                if (value == _graphOptionsDataLabelsButtonForegroundColor) return;
                Set(ref _graphOptionsDataLabelsButtonForegroundColor, value);
            }
        }

        public Color GraphOptionsDataLabelsDataLabelsSumForegroundColor
        {
            get => _graphOptionsDataLabelsSumButtonForegroundColor;
            set
            {
                if (value == _graphOptionsDataLabelsSumButtonForegroundColor) return;
                Set(ref _graphOptionsDataLabelsSumButtonForegroundColor, value);
            }
        }

        public GraphOptionsDataLabelsViewModel()
        {
            // Commands
            GraphOptionsDataLabelsChangeDataLabelsForegroundColorCommand =
                new RelayCommand(ChangeDataLabelForegroundCommandExecute);
        }

        /// <summary>
        /// Assigned once in the constructor; the private setter keeps other code from replacing it.
        /// </summary>
        public ICommand GraphOptionsDataLabelsChangeDataLabelsForegroundColorCommand { get; private set; }
        
        private void ChangeDataLabelForegroundCommandExecute()
        {
        }

        /// <summary>
        /// GraphDef and AllPowerResult must be assigned before this call, because loading
        /// dereferences both.
        /// </summary>
        public void Init()
        {
            FillGraphOptions();
        }

        private void SetToolTipsColors()
        {
        }

        /// <summary>
        /// Writes the current property values back into GraphDef and the data options; call after
        /// Init so unloaded fields hold loaded values, not defaults.
        /// </summary>
        public void GetData()
        {
            GetGraphOptionsDataLabels();
        }

        private void FillGraphOptions()
        {
            GraphOptionsDataLabelsShowDataLabelsIsChecked = _graphDef.ShowDataPointLabels;
            GraphOptionsDataLabelsRotateDataLabelsIsChecked = _graphDef.RotateDataPointLabels;
            GraphOptionsDataLabelsRotateDataLabelsAutomaticallyIsChecked = _graphDef.RotateDataPointLabelsAutomatically;
            GraphOptionsDataLabelsUseFixDataLabelsAppearancesIsChecked = _graphDef.UseFixedPointColor;

            // Rebuilds the label color from the ArgbColor components, with alpha passed first as
            // Color.FromArgb expects.
            GraphOptionsDataLabelsDataLabelsForegroundColor = Color.FromArgb(
                _graphDef.DataLabelAppearance.ForeColor.A,
                _graphDef.DataLabelAppearance.ForeColor.R,
                _graphDef.DataLabelAppearance.ForeColor.G,
                _graphDef.DataLabelAppearance.ForeColor.B);

            // The sum-label options apply only to PieOut and DoughnutOut;
            // GetGraphOptionsDataLabels repeats this same test when saving.
            var isOuterPie = _graphDef.ChartType == EChartType.PieOut || _graphDef.ChartType == EChartType.DoughnutOut;
            GraphOptionsDataLabelsSumSectionVisibility = isOuterPie ? "Visible" : "Collapsed";
            // For other chart types the sum checkbox and sum color are not loaded and keep their
            // earlier values, which are null and the default Color on a new instance.
            if (isOuterPie)
            {
                GraphOptionsDataLabelsShowDataLabelsTotalIsChecked = _graphDef.ShowDataPointLabelsSum;
                GraphOptionsDataLabelsDataLabelsSumForegroundColor = Color.FromArgb(
                    _graphDef.DataSumLabelAppearance.ForeColor.A,
                    _graphDef.DataSumLabelAppearance.ForeColor.R,
                    _graphDef.DataSumLabelAppearance.ForeColor.G,
                    _graphDef.DataSumLabelAppearance.ForeColor.B);
            }

            // The checkbox is true exactly when DataOptions already contains this option, so it
            // never starts as null.
            GraphOptionsDataLabelsCalculateTotalInFrontendIsChecked = _allPowerResult.TempDataSource.AnalysisOptions
                .DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DataInSupportedNotUnsupportedOdbcSettings);
            GraphOptionsDataLabelsHideIntersectDataLabelsIsChecked = _graphDef.HideIntersectDataPointLabels;
        }

        private void GetGraphOptionsDataLabels()
        {
            // A null (indeterminate) checkbox skips the assignment, so the graph keeps its current
            // value.
            if (GraphOptionsDataLabelsShowDataLabelsIsChecked != null)
                _graphDef.ShowDataPointLabels = GraphOptionsDataLabelsShowDataLabelsIsChecked.Value;

            if (GraphOptionsDataLabelsRotateDataLabelsIsChecked != null)
                _graphDef.RotateDataPointLabels = GraphOptionsDataLabelsRotateDataLabelsIsChecked.Value;

            if (GraphOptionsDataLabelsRotateDataLabelsAutomaticallyIsChecked != null)
                _graphDef.RotateDataPointLabelsAutomatically = GraphOptionsDataLabelsRotateDataLabelsAutomaticallyIsChecked.Value;

            if (GraphOptionsDataLabelsUseFixDataLabelsAppearancesIsChecked != null)
                _graphDef.UseFixedPointColor = GraphOptionsDataLabelsUseFixDataLabelsAppearancesIsChecked.Value;

            // ArgbColor is built with alpha as the last argument, unlike Color.FromArgb at load
            // time, which takes alpha first.
            _graphDef.DataLabelAppearance.ForeColor = new ArgbColor(GraphOptionsDataLabelsDataLabelsForegroundColor.R,
                GraphOptionsDataLabelsDataLabelsForegroundColor.G,
                GraphOptionsDataLabelsDataLabelsForegroundColor.B,
                GraphOptionsDataLabelsDataLabelsForegroundColor.A);

            // Sum settings are written only for the chart types that loaded them, so values never
            // loaded for other types do not overwrite the graph.
            if (_graphDef.ChartType == EChartType.PieOut || _graphDef.ChartType == EChartType.DoughnutOut)
            {
                if (GraphOptionsDataLabelsShowDataLabelsTotalIsChecked != null)
                    _graphDef.ShowDataPointLabelsSum = GraphOptionsDataLabelsShowDataLabelsTotalIsChecked.Value;

                _graphDef.DataSumLabelAppearance.ForeColor = new ArgbColor(
                    GraphOptionsDataLabelsDataLabelsSumForegroundColor.R,
                    GraphOptionsDataLabelsDataLabelsSumForegroundColor.G,
                    GraphOptionsDataLabelsDataLabelsSumForegroundColor.B,
                    GraphOptionsDataLabelsDataLabelsSumForegroundColor.A);
            }

            // Unlike the other checkboxes, null counts as false here: a null or false state
            // removes the option, and only true adds it. For example, a checkbox left at null
            // after loading a source that had the option clears that option.
            if (GraphOptionsDataLabelsCalculateTotalInFrontendIsChecked != null &&
                GraphOptionsDataLabelsCalculateTotalInFrontendIsChecked.Value)
                _allPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption
                    .DataInSupportedNotUnsupportedOdbcSettings);
            else
                _allPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption
                    .DataInSupportedNotUnsupportedOdbcSettings);

            // A null state leaves HideIntersectDataPointLabels unchanged.
            if (GraphOptionsDataLabelsHideIntersectDataLabelsIsChecked != null)
                _graphDef.HideIntersectDataPointLabels = GraphOptionsDataLabelsHideIntersectDataLabelsIsChecked.Value;
        }
    }
}
