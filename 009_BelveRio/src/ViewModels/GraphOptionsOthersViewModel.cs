/*
 * Edits a set of graph options as nullable view-model values. Init copies them out of GraphDef and
 * AllPowerResult, and GetData writes the edited values back into those same objects. Both
 * AllPowerResult and GraphDef must be assigned before either call, because the private methods
 * dereference them without a null check. The randomizer option is the only one kept outside
 * GraphDef: it is modelled as membership of a flag in the data source's DataOptions collection,
 * and write-back adds or removes it. Threshold values are held as doubles while editing and
 * converted to integers when stored.
 */
using System;
using BelveRio.MVVM;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;

namespace BelveRio.ViewModels
{
    public class GraphOptionsOthersViewModel : ViewModelBase
    {
        #region variables

        /// <summary>
        /// Init reads this object's TempDataSource.AnalysisOptions.DataOptions collection, and
        /// GetData adds or removes the randomizer flag in it.
        /// </summary>
        private AllPowerResult _allPowerResult;
        /// <summary>
        /// GetData assigns this object's members directly.
        /// </summary>
        private PresGraphDef _graphDef;
        /// <summary>
        /// In the nullable flags below, null means GetData leaves the matching GraphDef member
        /// unchanged. The randomize flag is the exception: there null counts the same as unchecked.
        /// </summary>
        private bool? _graphOptionsOthersAllowDrilldown;
        private bool? _graphOptionsOthersRandomize;
        private bool? _graphOptionsOthersThresholdActivate;
        private bool? _graphOptionsOthersAllowTemporaryTableDataInput;
        private bool? _graphOptionsOthersCreateXylonaInputSheets;
        /// <summary>
        /// Both thresholds are held as double? for editing; GetData converts them to int, and null
        /// becomes 0.
        /// </summary>
        private double? _graphOptionsOthersNumericUpDownThresholdColumns;
        private double? _graphOptionsOthersNumericUpDownThresholdRows;

        #endregion // variables

        #region CTor

        public GraphOptionsOthersViewModel()
        { }

        #endregion // CTor

        #region Properties

        public AllPowerResult AllPowerResult
        {
            get { return _allPowerResult; }
            set { Set(ref _allPowerResult, value); }
        }
        public PresGraphDef GraphDef
        {
            get { return _graphDef; }
            set { Set(ref _graphDef, value); }
        }
        public bool? GraphOptionsOthersCheckboxAllowDrilldownIsChecked
        {
            get { return _graphOptionsOthersAllowDrilldown; }
            set { Set(ref _graphOptionsOthersAllowDrilldown, value); }
        }
        public bool? GraphOptionsOthersCheckboxRandomizeIsChecked
        {
            get { return _graphOptionsOthersRandomize; }
            set { Set(ref _graphOptionsOthersRandomize, value); }
        }
        public bool? GraphOptionsOthersCheckboxThresholdActivateIsChecked
        {
            get { return _graphOptionsOthersThresholdActivate; }
            set { Set(ref _graphOptionsOthersThresholdActivate, value); }
        }
        public double? GraphOptionsOthersNumericUpDownThresholdColumnsValue
        {
            get { return _graphOptionsOthersNumericUpDownThresholdColumns; }
            set { Set(ref _graphOptionsOthersNumericUpDownThresholdColumns, value); }
        }
        public double? GraphOptionsOthersNumericUpDownThresholdRowsValue
        {
            get { return _graphOptionsOthersNumericUpDownThresholdRows; }
            set { Set(ref _graphOptionsOthersNumericUpDownThresholdRows, value); }
        }
        public bool? GraphOptionsOthersCheckboxAllowTemporaryTableDataInputIsChecked
        {
            get { return _graphOptionsOthersAllowTemporaryTableDataInput; }
            set { Set(ref _graphOptionsOthersAllowTemporaryTableDataInput, value); }
        }
        public bool? GraphOptionsOthersCheckboxCreateXylonaInputSheetsIsChecked
        {
            get { return _graphOptionsOthersCreateXylonaInputSheets; }
            set { Set(ref _graphOptionsOthersCreateXylonaInputSheets, value); }
        }

        #endregion // Properties

        #region Public methods

        /// <summary>
        /// Call after both AllPowerResult and GraphDef are set; it overwrites every editable
        /// property with values taken from them.
        /// </summary>
        public void Init()
        {
            FillGraphOptions();
        }
        /// <summary>
        /// Pushes the current property values into GraphDef and the data options; call it after
        /// Init so that untouched fields carry their loaded values.
        /// </summary>
        public void GetData()
        {
            GetGraphOptions();
        }

        #endregion // Public methods

        #region Private methods  

        /// <summary>
        /// Assigns all seven edit properties, so any earlier unsaved edits are discarded.
        /// </summary>
        private void FillGraphOptions()
        {
            GraphOptionsOthersCheckboxAllowDrilldownIsChecked = _graphDef.AllowDrillDown;
            GraphOptionsOthersCheckboxRandomizeIsChecked = _allPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.m10_Randomizer);
            // Only the column threshold decides this: a zero column threshold counts as no
            // threshold even when EmptyRowsThreshold is non-zero.
            bool withoutThreshhold = _graphDef.EmptyColsThreshold == 0 ? true : false;
            // This parses as (ActivateServerZeroLinesZeroCols || withoutThreshhold) ? true :
            // false, so the box is checked whenever the server flag is set or the column threshold
            // is zero.
            GraphOptionsOthersCheckboxThresholdActivateIsChecked = _graphDef.ActivateServerZeroLinesZeroCols || withoutThreshhold ? true : false;
            // Example: with EmptyColsThreshold 0 and EmptyRowsThreshold 5, the editors show 10000
            // and 1000. The 5 is dropped, and GetData will store 1000 and 10000 unless the user
            // changes them.
            if (withoutThreshhold)
            {
                GraphOptionsOthersNumericUpDownThresholdColumnsValue = 10000;
                GraphOptionsOthersNumericUpDownThresholdRowsValue = 1000;
            }
            else
            {
                GraphOptionsOthersNumericUpDownThresholdColumnsValue = _graphDef.EmptyColsThreshold;
                GraphOptionsOthersNumericUpDownThresholdRowsValue = _graphDef.EmptyRowsThreshold;
            }
            GraphOptionsOthersCheckboxAllowTemporaryTableDataInputIsChecked = _graphDef.AllowTemporaryTableInput;
            GraphOptionsOthersCheckboxCreateXylonaInputSheetsIsChecked = _graphDef.AllowInput;
        }
        /// <summary>
        /// Applies each edit back to its source. Null checkboxes are skipped, but both thresholds
        /// are always written.
        /// </summary>
        private void GetGraphOptions()
        {
            #region 1.Tab: Options

            // A null (indeterminate) value keeps the existing AllowDrillDown.
            if (GraphOptionsOthersCheckboxAllowDrilldownIsChecked.HasValue)
            {
                _graphDef.AllowDrillDown = (bool)GraphOptionsOthersCheckboxAllowDrilldownIsChecked;
            }
            // Null and false both take the else branch and remove the flag. The Contains check
            // before Add keeps the flag from being listed twice.
            if (GraphOptionsOthersCheckboxRandomizeIsChecked.HasValue && (bool)GraphOptionsOthersCheckboxRandomizeIsChecked)
            {
                if (!AllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.m10_Randomizer))
                {
                    AllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.m10_Randomizer);
                }
            }
            else
            {
                if (AllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.m10_Randomizer))
                {
                    AllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.m10_Randomizer);
                }
            }
            if (GraphOptionsOthersCheckboxThresholdActivateIsChecked.HasValue)
            {
                _graphDef.ActivateServerZeroLinesZeroCols = (bool)GraphOptionsOthersCheckboxThresholdActivateIsChecked;
            }
            // Convert.ToInt32 on a double? uses the object overload. Null gives 0, fractions round
            // to the nearest integer with ties going to even (2.5 gives 2, 3.5 gives 4), and
            // values beyond the int range throw OverflowException.
            _graphDef.EmptyRowsThreshold = Convert.ToInt32(GraphOptionsOthersNumericUpDownThresholdRowsValue);
            // Storing 0 here makes the next Init treat the graph as having no threshold. It then
            // shows 10000 and 1000 and checks the activate box.
            _graphDef.EmptyColsThreshold = Convert.ToInt32(GraphOptionsOthersNumericUpDownThresholdColumnsValue);
            if (GraphOptionsOthersCheckboxAllowTemporaryTableDataInputIsChecked.HasValue)
            {
                _graphDef.AllowTemporaryTableInput = (bool)GraphOptionsOthersCheckboxAllowTemporaryTableDataInputIsChecked;
            }
            if (GraphOptionsOthersCheckboxCreateXylonaInputSheetsIsChecked.HasValue)
            {
                _graphDef.AllowInput = (bool)GraphOptionsOthersCheckboxCreateXylonaInputSheetsIsChecked;
            }

            #endregion
        }

        #endregion // Private methods
    }
}
