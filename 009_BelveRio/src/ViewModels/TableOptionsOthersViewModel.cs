/*
 * Edits the Others-tab table options through bindable nullable properties. The caller assigns
 * TableDef, which stores a Protobuf clone, and AllPowerResult, which is kept by reference, and
 * then calls Init to copy the stored options into the properties. UpdateData later writes the
 * properties back into the clone and edits the result's data-option list in place. A property left
 * null leaves its stored option untouched, except for the sign and random-level options. Each
 * color is paired with a brush and the two are rewritten together, so the view can bind a brush
 * while the definition stores an ArgbColor.
 */
using GalmeVo.WPF.StaticHelpers;
using BelveRio.MVVM;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using static CalvoVia.AllPower.StarAnalysisOptions;
using CalvoVia.Appearance;
using CalvoVia.Controls.Table;
using System;
using System.Windows.Media;

namespace BelveRio.ViewModels;

/// <summary>
/// View Model for Others Tab in Options Drialog (FormSetMeasures)
/// </summary>
public class TableOptionsOthersViewModel : ViewModelBase
{
    #region private fields 

    /// <summary>
    /// Nullable like the other checkbox fields, to match a three-state IsChecked binding; a null
    /// value makes UpdateData skip the matching option.
    /// </summary>
    private bool? allowDrilldownFatherIsChecked;

    private bool? allowDrilldownIsChecked;

    private bool? allowDrilldownRefElementIsChecked;

    private bool? allowDrilldownIsEnabled;

    private bool? leaveNullValuesEmptyForFormulaIsEnabled;

    /// <summary>
    /// The thresholds are doubles for the numeric input and are rounded to int when UpdateData
    /// writes them back.
    /// </summary>
    private double? nupdThresholdColumnsValue;

    private double? nupdThresholdRowsValue;

    private bool? printMultiplePagesIsChecked;

    private bool? randomizeIsChecked;

    private bool? reverseSignIsChecked;

    /// <summary>
    /// Held by reference, so UpdateData changes the DataOptions of the caller's own object.
    /// </summary>
    private AllPowerResult rtAllPowerResult;

    /// <summary>
    /// Holds the clone made by the TableDef setter; Init reads it and UpdateData writes into it.
    /// </summary>
    private PresTableDef rtTableDef;

    // table options others fields from FormSetMeasures

    private bool? tableOptionsOthersCheckboxShowTooltipIsChecked;
    private bool? tableOptionsOthersCheckboxShowNegativeValuesRedIsChecked;
    /// <summary>
    /// Each color field has a brush partner, and the setter of either one rewrites the other.
    /// </summary>
    private ArgbColor tableOptionsOthersNegativeValuesColor;
    private SolidColorBrush tableOptionsOthersNegativeValuesBrush;

    private bool? tableOptionsOthersCheckboxShowPositiveValuesRedIsChecked;
    private ArgbColor tableOptionsOthersPositiveValuesColor;
    private SolidColorBrush tableOptionsOthersPositiveValuesBrush;

    private bool? tableOptionsOthersCheckboxLeaveNullValuesEmptyIsChecked;
    private bool? tableOptionsOthersCheckboxLeaveNullValuesEmptyForFormulaIsChecked;

    private bool? thresholdActivateIsChecked; 

    #endregion

    #region public Properties

    /// <summary>
    /// Get/set AllowDrilldownFatherIsChecked 
    /// </summary>
    public bool? AllowDrilldownFatherIsChecked
    {
        get => allowDrilldownFatherIsChecked;
        set => Set(ref allowDrilldownFatherIsChecked, value);
    }

    /// <summary>
    /// Get/set AllowDrilldownIsEnabled 
    /// </summary>
    public bool? AllowDrilldownIsEnabled
    {
        get => allowDrilldownIsEnabled;
        set => Set(ref allowDrilldownIsEnabled, value);
    }

    /// <summary>
    /// Get/set LeaveNullValuesEmptyForFormulaIsEnabled 
    /// </summary>
    public bool? LeaveNullValuesEmptyForFormulaIsEnabled
    {
        get => leaveNullValuesEmptyForFormulaIsEnabled;
        // Init sets this from the plain leave-empty option; nothing in this class changes it when
        // that checkbox is toggled later.
        set => Set(ref leaveNullValuesEmptyForFormulaIsEnabled, value);
    }

    /// <summary>
    /// Get/set AllowDrilldownIsChecked 
    /// </summary>
    public bool? AllowDrilldownIsChecked
    {
        get => allowDrilldownIsChecked;
        set
        {
            // Every assignment also copies the checked value into AllowDrilldownIsEnabled, so
            // unchecking drilldown disables whatever binds to that flag; the enabled flag raises
            // its own notification.
            Set(ref allowDrilldownIsChecked, value);
            AllowDrilldownIsEnabled = value;
        }
    } 
    /// <summary>
    /// Get/set AllowDrilldownRefElementIsChecked 
    /// </summary>
    public bool? AllowDrilldownRefElementIsChecked
    {
        get => allowDrilldownRefElementIsChecked;
        set => Set(ref allowDrilldownRefElementIsChecked, value);
    }
    public AllPowerResult AllPowerResult
    {
        get => rtAllPowerResult;
        // A plain assignment with no clone and no PropertyChanged, unlike TableDef.
        set => rtAllPowerResult = value;
    }

    /// <summary>
    /// Get/set NupdThresholdColumnsValue 
    /// </summary>
    public double? NupdThresholdColumnsValue
    {
        get => nupdThresholdColumnsValue;
        set => Set(ref nupdThresholdColumnsValue, value);
    }

    /// <summary>
    /// Get/set NupdThresholdRowsValue 
    /// </summary>
    public double? NupdThresholdRowsValue
    {
        get => nupdThresholdRowsValue;
        set => Set(ref nupdThresholdRowsValue, value);
    }

    /// <summary>
    /// Get/set PrintMultiplePagesIsChecked 
    /// </summary>
    public bool? PrintMultiplePagesIsChecked
    {
        get => printMultiplePagesIsChecked;
        set => Set(ref printMultiplePagesIsChecked, value);
    }

    /// <summary>
    /// Get/set RandomizeIsChecked 
    /// </summary>
    public bool? RandomizeIsChecked
    {
        get => randomizeIsChecked;
        set => Set(ref randomizeIsChecked, value);
    }

    /// <summary>
    /// Get/set ReverseSignIsChecked 
    /// </summary>
    public bool? ReverseSignIsChecked
    {
        get => reverseSignIsChecked;
        set => Set(ref reverseSignIsChecked, value);
    }

    /// <summary>
    /// Get/set TableDef 
    /// </summary>
    public PresTableDef TableDef
    {
        get => rtTableDef;
        // Stores a copy, so the edits UpdateData makes reach the caller only when it reads
        // TableDef back afterwards.
        set => rtTableDef = ProtobufHelper.Clone(value);
    }

    /// <summary>
    /// Get/set TableOptionsOthersCheckboxShowNegativeValuesRedIsChecked 
    /// </summary>
    public bool? TableOptionsOthersCheckboxShowNegativeValuesRedIsChecked
    {
        get => tableOptionsOthersCheckboxShowNegativeValuesRedIsChecked;
        set => Set(ref tableOptionsOthersCheckboxShowNegativeValuesRedIsChecked, value);
    }

    /// <summary>
    /// Get/set TableOptionsOthersNegativeValuesColor 
    /// </summary>
    public ArgbColor TableOptionsOthersNegativeValuesColor
    {
        get => tableOptionsOthersNegativeValuesColor;
        set
        {
            // Writes the field directly and lets the brush setter raise the notification. That
            // setter converts the brush back into this field, so the color ends as the
            // round-tripped value, and no PropertyChanged is raised for the color property itself.
            tableOptionsOthersNegativeValuesColor = value;
            TableOptionsOthersNegativeValuesBrush = StyleHelper.GetSolidColorBrushFromArgbColor(value);
        }
    }

    /// <summary>
    /// Get/set TableOptionsOthersNegativeValuesBrush 
    /// </summary>
    public SolidColorBrush TableOptionsOthersNegativeValuesBrush
    {
        get => tableOptionsOthersNegativeValuesBrush;
        set
        {
            // The color is overwritten before Set runs, so it follows the brush even when Set
            // finds the brush unchanged and returns false.
            tableOptionsOthersNegativeValuesColor = StyleHelper.GetArgbColorFromBrush(value);
            Set(ref tableOptionsOthersNegativeValuesBrush, value);
        }
    }

    /// <summary>
    /// Get/set TableOptionsOthersCheckboxShowTooltipIsChecked 
    /// </summary>
    public bool? TableOptionsOthersCheckboxShowTooltipIsChecked
    {
        get => tableOptionsOthersCheckboxShowTooltipIsChecked;
        set => Set(ref tableOptionsOthersCheckboxShowTooltipIsChecked, value);
    }

    /// <summary>
    /// Get/set TableOptionsOthersCheckboxShowPositiveValuesRedIsChecked 
    /// </summary>
    public bool? TableOptionsOthersCheckboxShowPositiveValuesRedIsChecked
    {
        get => tableOptionsOthersCheckboxShowPositiveValuesRedIsChecked;
        set => Set(ref tableOptionsOthersCheckboxShowPositiveValuesRedIsChecked, value);
    }

    /// <summary>
    /// Get/set TableOptionsOthersPositiveValuesColor 
    /// </summary>
    public ArgbColor TableOptionsOthersPositiveValuesColor
    {
        get => tableOptionsOthersPositiveValuesColor;
        set
        {
            tableOptionsOthersPositiveValuesColor = value;
            TableOptionsOthersPositiveValuesBrush = StyleHelper.GetSolidColorBrushFromArgbColor(value);
        }
    }

    /// <summary>
    /// Get/set TableOptionsOthersPositiveValuesBrush 
    /// </summary>
    public SolidColorBrush TableOptionsOthersPositiveValuesBrush
    {
        get => tableOptionsOthersPositiveValuesBrush;
        set
        {
            // Uses the same pairing as the negative-value brush.
            tableOptionsOthersPositiveValuesColor = StyleHelper.GetArgbColorFromBrush(value);
            Set(ref tableOptionsOthersPositiveValuesBrush, value);
        }
    }

    /// <summary>
    /// Get/set TableOptionsOthersCheckboxLeaveNullValuesEmptyIsChecked 
    /// </summary>
    public bool? TableOptionsOthersCheckboxLeaveNullValuesEmptyIsChecked
    {
        get => tableOptionsOthersCheckboxLeaveNullValuesEmptyIsChecked;
        set => Set(ref tableOptionsOthersCheckboxLeaveNullValuesEmptyIsChecked, value);
    }

    /// <summary>
    /// Get/set TableOptionsOthersCheckboxLeaveNullValuesEmptyForFormulaIsChecked 
    /// </summary>
    public bool? TableOptionsOthersCheckboxLeaveNullValuesEmptyForFormulaIsChecked
    {
        get => tableOptionsOthersCheckboxLeaveNullValuesEmptyForFormulaIsChecked;
        set => Set(ref tableOptionsOthersCheckboxLeaveNullValuesEmptyForFormulaIsChecked, value);
    } 

    /// <summary>
    /// Get/set ThresholdActivateIsChecked 
    /// </summary>
    public bool? ThresholdActivateIsChecked
    {
        get => thresholdActivateIsChecked;
        set => Set(ref thresholdActivateIsChecked, value);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Writes the edited properties back; call it only after Init, once rtTableDef and
    /// rtAllPowerResult are set.
    /// </summary>
    public void UpdateData()
    {
        UpdateTableOptionsOthers();
    }

    /// <summary>
    /// TableDef and AllPowerResult must be assigned first, because FillTableOptions dereferences
    /// both.
    /// </summary>
    public void Init()
    {
        FillTableOptions();
    }


    /// <summary>
    /// Fill TableOptionsOthers data from FormSetMeasures
    /// </summary>
    private void FillTableOptions()
    {
        // Each new bool?(…) has a value, so after Init every checkbox property is non-null until
        // the view sets one to null.
        TableOptionsOthersCheckboxShowTooltipIsChecked = new bool?(rtTableDef.ShowTooltip);

        TableOptionsOthersCheckboxShowPositiveValuesRedIsChecked = new bool?(rtTableDef.ShowPositiveNumbersRed);
        // When the red display is on but the stored color is empty, new ArgbColor(byte.MaxValue,
        // 0, 0) is written into the cloned definition itself before the color property reads it.
        if (rtTableDef.ShowPositiveNumbersRed && rtTableDef.PositiveNumberColor.isEmpty)
        {
            rtTableDef.PositiveNumberColor = new ArgbColor(byte.MaxValue, 0, 0);
        }
        // Goes through the color setter, which also builds the brush the view shows.
        TableOptionsOthersPositiveValuesColor = rtTableDef.PositiveNumberColor;

        TableOptionsOthersCheckboxShowNegativeValuesRedIsChecked = new bool?(rtTableDef.ShowNegativeNumbersRed);
        if (rtTableDef.ShowNegativeNumbersRed && rtTableDef.NegativeNumberColor.isEmpty)
        {
            rtTableDef.NegativeNumberColor = new ArgbColor(byte.MaxValue, 0, 0);
        }
        TableOptionsOthersNegativeValuesColor = rtTableDef.NegativeNumberColor;

        TableOptionsOthersCheckboxLeaveNullValuesEmptyIsChecked = new bool?(rtTableDef.ShowZeroAsNull);
        TableOptionsOthersCheckboxLeaveNullValuesEmptyForFormulaIsChecked = new bool?(rtTableDef.ShowZeroAsNullForFormula);

        // This checkbox reflects whether the option is present in the data-option list, not a
        // field of the table definition.
        ReverseSignIsChecked = new bool?(rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(EPLanravanDataOption.ReverseSign));

        RandomizeIsChecked = new bool?(rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(EPLanravanDataOption.OneRandomLevel));

        PrintMultiplePagesIsChecked = new bool?(rtTableDef.PrintMultiPages);

        // A stored threshold of 0 is shown as 1000.
        if (rtTableDef.EmptyColsThreshold == 0)
        {
            // UpdateData writes the shown value back, so a stored 0 becomes 1000 after Init
            // followed by UpdateData if the field is left untouched.
            NupdThresholdColumnsValue = new double?(1000);
        }
        else
        {
            NupdThresholdColumnsValue = new double?(rtTableDef.EmptyColsThreshold);
        }

        // The same 0-to-1000 substitution applies to rows.
        if (rtTableDef.EmptyRowsThreshold == 0)
        {
            NupdThresholdRowsValue = new double?(1000);
        }
        else
        {
            NupdThresholdRowsValue = new double?(rtTableDef.EmptyRowsThreshold);
        }

        ThresholdActivateIsChecked = new bool?(rtTableDef.ActivateServerZeroLinesZeroCols);
        AllowDrilldownRefElementIsChecked = new bool?(rtTableDef.DrillReferenceToTarget);
        AllowDrilldownFatherIsChecked = new bool?(rtTableDef.DrillDownWithFather);
        AllowDrilldownIsChecked = new bool?(rtTableDef.AllowDrillDown);
        // The setter in the previous step already copied this value, so Set finds it equal here
        // and raises no second notification.
        AllowDrilldownIsEnabled = new bool?(rtTableDef.AllowDrillDown);

        // The formula option is enabled based on the plain "leave empty" box, not on its own
        // checked state.
        LeaveNullValuesEmptyForFormulaIsEnabled = new bool?(rtTableDef.ShowZeroAsNull);
    }

    /// <summary>
    /// Update table options others data
    /// </summary>
    private void UpdateTableOptionsOthers()
    {
        // Most options below are written only when their property has a value, so an indeterminate
        // checkbox keeps the stored setting; the sign and random-level options follow a different
        // rule.
        if (TableOptionsOthersCheckboxShowTooltipIsChecked.HasValue)
        {
            rtTableDef.ShowTooltip = TableOptionsOthersCheckboxShowTooltipIsChecked.Value;
        }

        if (TableOptionsOthersCheckboxShowPositiveValuesRedIsChecked.HasValue)
        {
            rtTableDef.ShowPositiveNumbersRed = TableOptionsOthersCheckboxShowPositiveValuesRedIsChecked.Value;
        }

        if (TableOptionsOthersCheckboxShowNegativeValuesRedIsChecked.HasValue)
        {
            rtTableDef.ShowNegativeNumbersRed = TableOptionsOthersCheckboxShowNegativeValuesRedIsChecked.Value;
        }

        if (TableOptionsOthersCheckboxLeaveNullValuesEmptyIsChecked.HasValue)
        {
            rtTableDef.ShowZeroAsNull = TableOptionsOthersCheckboxLeaveNullValuesEmptyIsChecked.Value;
        }

        // Reads the backing field rather than the property; the getter returns the same field, so
        // the effect matches the other checkboxes.
        if (tableOptionsOthersCheckboxLeaveNullValuesEmptyForFormulaIsChecked.HasValue)
        {
            rtTableDef.ShowZeroAsNullForFormula = tableOptionsOthersCheckboxLeaveNullValuesEmptyForFormulaIsChecked.Value;
        }

        // Unlike the HasValue guards, null counts as unchecked here: null or false removes
        // ReverseSign, true adds it, and the Contains check keeps it from being added twice.
        if (ReverseSignIsChecked.HasValue && ReverseSignIsChecked.Value)
        {
            if (!rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(EPLanravanDataOption.ReverseSign))
            {
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(EPLanravanDataOption.ReverseSign);
            }
        }
        else if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(EPLanravanDataOption.ReverseSign))
        {
            rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(EPLanravanDataOption.ReverseSign);
        }

        // Follows the same add-or-remove rule as ReverseSign, for OneRandomLevel.
        if (RandomizeIsChecked.HasValue && RandomizeIsChecked.Value)
        {
            if (!rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(EPLanravanDataOption.OneRandomLevel))
            {
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(EPLanravanDataOption.OneRandomLevel);
            }
        }
        else if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(EPLanravanDataOption.OneRandomLevel))
        {
            rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(EPLanravanDataOption.OneRandomLevel);
        }

        if (PrintMultiplePagesIsChecked.HasValue)
        {
            rtTableDef.PrintMultiPages = PrintMultiplePagesIsChecked.Value;
        }

        if (NupdThresholdColumnsValue.HasValue)
        {
            // Convert.ToInt32 rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4; a value
            // outside the int range throws OverflowException.
            rtTableDef.EmptyColsThreshold = Convert.ToInt32(NupdThresholdColumnsValue);
        }

        if (NupdThresholdRowsValue.HasValue)
        {
            rtTableDef.EmptyRowsThreshold = Convert.ToInt32(NupdThresholdRowsValue);
        }

        if (ThresholdActivateIsChecked.HasValue)
        {
            rtTableDef.ActivateServerZeroLinesZeroCols = ThresholdActivateIsChecked.Value;
        }

        if (AllowDrilldownRefElementIsChecked.HasValue)
        {
            rtTableDef.DrillReferenceToTarget = AllowDrilldownRefElementIsChecked.Value;
        }

        if (AllowDrilldownFatherIsChecked.HasValue)
        {
            rtTableDef.DrillDownWithFather = AllowDrilldownFatherIsChecked.Value;
        }

        // AllowDrillDown is written from the checked state; AllowDrilldownIsEnabled is never
        // written back.
        if (AllowDrilldownIsChecked.HasValue)
        {
            rtTableDef.AllowDrillDown = AllowDrilldownIsChecked.Value;
        }

        // Colors are copied only while their box is checked; GetValueOrDefault treats null as
        // unchecked, so an unchecked box keeps the previously stored color.
        if (TableOptionsOthersCheckboxShowNegativeValuesRedIsChecked.GetValueOrDefault())
        {
            rtTableDef.NegativeNumberColor = TableOptionsOthersNegativeValuesColor;
        }

        if (TableOptionsOthersCheckboxShowPositiveValuesRedIsChecked.GetValueOrDefault())
        {
            rtTableDef.PositiveNumberColor = TableOptionsOthersPositiveValuesColor;
        }
    }
    #endregion
}
