/*
 * Validates the column and row definitions of an Ultimate designer view and shows the resulting
 * localized errors and warnings in the list view. SetData is the single entry point. It resets
 * state and builds bracketed key lists for columns and rows, reporting duplicates as it goes. It
 * then runs column, data-column, row and action checks, depending on the view's UseUltimateCols
 * and UseUltimateRows flags. Every check appends through AddMessage to messageList, and a check
 * returning false sets HasErrors. Planner names are collected before the action check, which
 * removes those used by Copysplash actions; the names still left afterwards are reported as
 * unassigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalmeVo.WPF.Localization;
using static GalmeVo.WPF.CommonControls.UltimateDesigner.FormulaDialog;
using BelveRio.CommonControls;
using VelnoNia;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using CalvoVia.Planner;
using Unity;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner.TabMenuItems;

/// <summary>
/// Interaktionslogik für ErrorsUltimate.xaml
/// </summary>
public partial class ErrorsUltimate : UserControl
{
    private StarUltimateColRows _cols;
    private StarUltimateColRows _rows;
    private IUltimateDesignerView _ultimateDesignerView;
    /// <summary>
    /// Column keys wrapped in brackets, for example "[A]", as built by BuildFormularColsRows; the
    /// sparkline and formula checks look keys up in this same bracketed form.
    /// </summary>
    private List<string> listOfCols;
    private List<string> listOfRows;
    /// <summary>
    /// Names of column planner definitions not yet claimed by a Copysplash action in
    /// CheckActionList; left null when columns are unused or there are no PlannerDefs.
    /// </summary>
    private List<string> planner4Cols;
    private List<string> planner4Rows;
    private PresTableDef TableDef;
    /// <summary>
    /// A new list is created on each SetData call and bound to the list view at its end.
    /// </summary>
    public List<MessageItem> messageList { get; private set; }
    /// <summary>
    /// Set only when a check method returns false; warnings and the duplicate-key messages from
    /// CheckUnique leave it unchanged.
    /// </summary>
    public bool HasErrors { get; private set; } = false;

    public int Count => lvErrorListe.Items.Count;

    /// <summary>
    /// One list view row: Icon holds the glyph text, TooltipIcon the localized severity word, and
    /// IconForeground is red for errors and orange otherwise.
    /// </summary>
    public class MessageItem
    {
        public string Icon { get; set; }
        public string Text { get; set; }
        public string TooltipIcon { get; set; }
        public Brush IconForeground { get; set; }
    }

    /// <summary>
    /// AddMessage compares the icon against errorIcon to decide severity, so any icon other than
    /// errorIcon counts as a warning.
    /// </summary>
    private readonly string warningIcon = "\uE7BA";
    private readonly string errorIcon = "\uEA39";
    private readonly WcfConnector WcfConnector;

    public ErrorsUltimate()
    {
        InitializeComponent();
        // Resolved from the static Unity container; the "as" cast yields null if the registered
        // implementation is another type, and CheckElementColumn reads metadata through this
        // field.
        WcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
    }

    public void SetData(StarUltimateColRows colsIn, StarUltimateColRows rowsIn, IUltimateDesignerView ultimateDesignerView)
    {
        listOfCols = new List<string>();
        listOfRows = new List<string>();
        messageList = new List<MessageItem>();
        _cols = colsIn;
        _rows = rowsIn;
        _ultimateDesignerView = ultimateDesignerView;
        HasErrors = false;
        // get error criterias
        TableDef = ultimateDesignerView.GetPresTableDef();
        // Must run before the checks, since sparkline and formula validation look keys up in
        // listOfCols and listOfRows.
        BuildFormularColsRows();
        //check standard
        if (ultimateDesignerView.UseUltimateCols)
        {
            if (ultimateDesignerView.StarCols.PlannerDefs != null)
            {
                planner4Cols = new List<string>();
                foreach (StarPlannerDef plannerDef in ultimateDesignerView.StarCols.PlannerDefs)
                {
                    planner4Cols.Add(plannerDef.Name);
                }
            }

            // Both checks run even if the first fails, so all messages are collected in one pass.
            if (!CheckUltimateCols())
                HasErrors = true;
            if (!CheckUltimateDataCols())
                HasErrors = true;
        }

        if (ultimateDesignerView.UseUltimateRows)
        {
            if (ultimateDesignerView.StarRows.PlannerDefs != null)
            {
                planner4Rows = new List<string>();
                foreach (StarPlannerDef plannerDef in ultimateDesignerView.StarRows.PlannerDefs)
                {
                    planner4Rows.Add(plannerDef.Name);
                }
            }

            if (!CheckUltimateRows())
                HasErrors = true;
        }

        // check actions
        if (ultimateDesignerView.UseUltimateRows || ultimateDesignerView.UseUltimateCols)
        {
            if (TableDef!=null && TableDef.ActionsList != null)
            {
                if (!CheckActionList())
                    HasErrors = true;
            }
        }
        
        
        // check obners
        if (ultimateDesignerView.UseUltimateCols && planner4Cols != null && planner4Cols.Count > 0)
        {
            foreach (var colName in planner4Cols)
            {
                AddMessage($"{"Column".GetLocalized()}: {"Planning".GetLocalized()} '{colName}' ist nicht zugeordnet.", warningIcon);
            }
        }
        
        if (ultimateDesignerView.UseUltimateRows && planner4Rows != null && planner4Rows.Count > 0)
        {
            foreach (var rows in planner4Rows)
            {
                AddMessage($"{"Rows".GetLocalized()}: {"Planning".GetLocalized()} '{rows}' ist nicht zugeordnet.", warningIcon);
            }
        }

        // Binding a new list instance on every call is what makes the view show the fresh
        // messages.
        lvErrorListe.ItemsSource = messageList;
    }

    /// <summary>
    /// FixedKey takes precedence over Key, keys that are null or whitespace are skipped, and an
    /// item with neither contributes nothing. Example: FixedKey "A" on one column and Key "A" on
    /// another yields "[A]", then a duplicate message for "A", then a second "[A]".
    /// </summary>
    private void BuildFormularColsRows()
    {
        foreach (var iCol in _cols.Items)
        {
            if (iCol.FixedKey != null && !string.IsNullOrEmpty(iCol.FixedKey.Trim()))
            {
                CheckUnique(iCol.FixedKey, listOfCols);
                // Duplicates are still added, so a key can appear twice in the list.
                listOfCols.Add("[" + iCol.FixedKey + "]");
            }
            else if (iCol.Key != null && !string.IsNullOrEmpty(iCol.Key.Trim()))
            {
                CheckUnique(iCol.Key, listOfCols);
                listOfCols.Add("[" + iCol.Key + "]");
            }
        }

        foreach (var iRow in _rows.Items)
        {
            if (iRow.FixedKey != null && !string.IsNullOrEmpty(iRow.FixedKey.Trim()))
            {
                CheckUnique(iRow.FixedKey, listOfRows);
                listOfRows.Add("[" + iRow.FixedKey + "]");
            }
            else if (iRow.Key != null && !string.IsNullOrEmpty(iRow.Key.Trim()))
            {
                CheckUnique(iRow.Key, listOfRows);
                listOfRows.Add("[" + iRow.Key + "]");
            }
        }
    }

    /// <summary>
    /// Looks the key up in its bracketed form; the key itself is not trimmed, so " A" and "A" count
    /// as different.
    /// </summary>
    private void CheckUnique(string key, List<string> liste)
    {
        if (liste.Contains("[" + key + "]"))

        {
            AddMessage(string.Format("ValueNotUnique".GetLocalized(), key), errorIcon);
        }
    }

    /// <summary>
    /// Counts DataCol and FirstCol columns and validates each column's sparkline references.
    /// Requires at least one DataCol and exactly one FirstCol; zero FirstCols also produces the
    /// message whose key speaks of too many.
    /// </summary>
    private bool CheckUltimateDataCols()
    {
        bool retValue = true;
        var nbOfDataCols = 0;
        var nbOfFirstCols = 0;
        foreach (var iCol in _cols.Items)
        {
            if (iCol.ColRowType == ColRowDefinition.EColRowType.DataCol)
            {
                nbOfDataCols++;
            }
            else if (iCol.ColRowType == ColRowDefinition.EColRowType.FirstCol)
            {
                nbOfFirstCols++;
            }

            if (!CheckSparkline(iCol))
                retValue = false;
        }

        if (nbOfDataCols == 0)
        {
            AddMessage("BittemindestenseineDatenspaltedefinieren".GetLocalized(), errorIcon);
            retValue = false;
        }

        if (nbOfFirstCols != 1)
        {
            AddMessage("ZuvieleFirstColsDerTypWurdeAufDataGesetzt".GetLocalized(), errorIcon);
            retValue = false;
        }

        return retValue;
    }

    /// <summary>
    /// Only non-empty references are validated, and only against listOfCols, so a referenced column
    /// with a FixedKey must be named by that FixedKey. Empty start or end values are reported by
    /// CheckUltimateCols instead.
    /// </summary>
    private bool CheckSparkline(StarUltimateColRow iCol)
    {
        bool retValue = true;

        // wenn ich starten und enden habe dann muss die spalte existieren
        if (!string.IsNullOrEmpty(iCol.SparkLineColStart) && !listOfCols.Contains("[" + iCol.SparkLineColStart + "]"))
        {
            AddMessage($"{"Column".GetLocalized()}: [{iCol.GridKey}] falsche Sparkline: {"SparklineStart".GetLocalized()} '{iCol.SparkLineColStart}'", errorIcon);
            retValue = false;
        }

        if (!string.IsNullOrEmpty(iCol.SparkLineColEnd) && !listOfCols.Contains("[" + iCol.SparkLineColEnd + "]"))
        {
            AddMessage($"{"Column".GetLocalized()}: [{iCol.GridKey}] falsche Sparkline: {"SparklineEnd".GetLocalized()} '{iCol.SparkLineColEnd}'", errorIcon);
            retValue = false;
        }

        return retValue;
    }

    /// <summary>
    /// Only formula errors make this return false; traffic-light and missing-element findings are
    /// warnings.
    /// </summary>
    private bool CheckUltimateRows()
    {
        bool retValue = true;
        for (var i = 0; i < _rows.Items.Count; i++)
        {
            var iRow = _rows.Items[i];

            if (iRow.ColRowType == ColRowDefinition.EColRowType.FormulaRow)
            {
                // DoPlausi receives the row keys first and the column keys second, the reverse of
                // the formula-column case. A non-empty result is a format string that is filled
                // with doFirmular.Message.
                var doFirmular = new DoPlausi(iRow.Formula, listOfRows, listOfCols);
                var result = doFirmular.Run();

                if (!string.IsNullOrEmpty(result))

                {
                    var text = string.Format(result, doFirmular.Message);
                    AddMessage($"{"Rows".GetLocalized()}: [{iRow.GridKey}]  {"Formular".GetLocalized()}: '{iRow.Formula}'  {"Text".GetLocalized()}: {text}", errorIcon);
                    retValue = false;
                }
            }

            if (iRow.TrafficLightDefs != null)
            {
                if (!CheckTrafficLight(iRow.TrafficLightDefs))
                {
                    AddMessage("Rows".GetLocalized() + ": [" + iRow.GridKey + "] TrafficLight values not unique",
                        warningIcon);
                }

                // A row's offset is checked against the column count, using the row index as the
                // start position.
                if (!CheckTrafficLightOffset(iRow.TrafficLightDefs, i, _cols.Items.Count))
                {
                    AddMessage("Rows".GetLocalized() + ": [" + iRow.GridKey + "] TrafficLight row offset is outside the range",
                        warningIcon);
                }
            }

            // A missing Element and an Element without Dim both produce this warning.
            if (iRow.Element?.Dim == null)
            {
                AddMessage("Rows".GetLocalized() + ": [" + iRow.GridKey + "] View node for element row not found",
                    warningIcon);
            }
        }

        return retValue;
    }

    /// <summary>
    /// Dispatches on ColRowType: layout spans, DataCol details, element dimensions and formula
    /// plausibility. Other types pass unchecked.
    /// </summary>
    private bool CheckUltimateCols()
    {
        bool retValue = true;
        for (var i = 0; i < _cols.Items.Count; i++)
        {
            var iCol = _cols.Items[i];
            if (iCol.ColRowType == ColRowDefinition.EColRowType.LayoutCol)
            {
                if (!CheckLayoutSpans(iCol))
                    retValue = false;
            }
            else if (iCol.ColRowType == ColRowDefinition.EColRowType.DataCol)
            {
                // This is only a warning: a data column needs either a caption or an element.
                if (string.IsNullOrEmpty(iCol.Caption) && iCol.Element == null)
                    AddMessage("Column".GetLocalized() + ": [" + iCol.GridKey + "] fehlende Caption und Element",
                        warningIcon);
                if (iCol.TrafficLightDefs != null)
                {
                    if (!CheckTrafficLight(iCol.TrafficLightDefs))
                    {
                        AddMessage("Column".GetLocalized() + ": [" + iCol.GridKey + "] TrafficLight values not unique",
                            warningIcon);
                    }

                    if (!CheckTrafficLightOffset(iCol.TrafficLightDefs, i, _cols.Items.Count))
                    {
                        AddMessage("Column".GetLocalized() + ": [" + iCol.GridKey + "] TrafficLight column offset is outside the range",
                            warningIcon);
                    }
                }

                if (iCol.Element?.Dim == null)
                {
                    AddMessage("Column".GetLocalized() + ": [" + iCol.GridKey + "] View node for element column not found",
                        warningIcon);
                }

                // Start and end columns are required once a sparkline type or a StarLight column
                // type is set. SpacerCol columns are exempt.
                if ((iCol.SparkLineType != ESparkLineType.NoSparkLine ||
                    iCol.StarLightColType != EStarLightColType.NotSet) &&
                    iCol.StarLightColType != EStarLightColType.SpacerCol)
                {
                    if (string.IsNullOrEmpty(iCol.SparkLineColStart))
                    {
                        AddMessage("Column".GetLocalized() + ": [" + iCol.GridKey + "] SparkLineColStart fehlt",
                            errorIcon);
                        retValue = false;
                    }

                    if (string.IsNullOrEmpty(iCol.SparkLineColEnd))
                    {
                        AddMessage("Column".GetLocalized() + ": [" + iCol.GridKey + "] SparkLineColEnd fehlt",
                            errorIcon);
                        retValue = false;
                    }
                }
            }
            else if (iCol.ColRowType == ColRowDefinition.EColRowType.ElementCol)
            {
                if (!CheckElementColumn(iCol))
                    retValue = false;
            }
            else if (iCol.ColRowType == ColRowDefinition.EColRowType.FormulaCol)
            {
                // The column keys are passed first here, so formula references are resolved
                // against the column's own axis first.
                var doFirmular = new DoPlausi(iCol.Formula, listOfCols, listOfRows);
                var result = doFirmular.Run();

                if (!string.IsNullOrEmpty(result))
                {
                    var text = string.Format(result, doFirmular.Message);
                    AddMessage($"{"Column".GetLocalized()}: [{iCol.GridKey}]  {"Formular".GetLocalized()}: '{iCol.Formula}'  {"Text".GetLocalized()}: {text}", errorIcon);
                    retValue = false;
                }
            }
        }

        return retValue;
    }

    /// <summary>
    /// A zero offset always passes. For a positive offset the target index must stay below count.
    /// Example: index 3, offset 2, count 5 gives 5 &gt;= 5, so the check fails.
    /// </summary>
    private bool CheckTrafficLightOffset(TrafficLights trafficLightDefs, int colIndex, int count)
    {
        if (trafficLightDefs.Offset != 0)
        {
            if (trafficLightDefs.Offset >= 0)
            {
                if (colIndex + trafficLightDefs.Offset >= count)
                    return false;
            }
            else
            {
                if (colIndex - trafficLightDefs.Offset > count)
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The first definition is left out because the loop starts at index 1. The remaining values
    /// are sorted and adjacent entries are compared for exact equality. Example: values 5, 10, 20,
    /// 10 become the sorted list 10, 10, 20, so the check fails. Two or fewer definitions always
    /// pass.
    /// </summary>
    private bool CheckTrafficLight(TrafficLights trafficLightDefs)
    {
        if (trafficLightDefs.TrafficLightDefs.Count <= 1)
            return true;
        var list = new List<double>();
        for (var i = 1; i < trafficLightDefs.TrafficLightDefs.Count; i++)
        {
            list.Add(trafficLightDefs.TrafficLightDefs[i].Value);
        }

        list.Sort();
        for (var i = 1; i < list.Count; i++)
        {
            if (list[i] == list[i - 1])
                return false;
        }

        return true;
    }

    /// <summary>
    /// For each action, it warns when the action's list is not referenced by any column or row
    /// ActionListName. Copysplash actions consume a matching planner name and skip the GroupId
    /// test. An unknown GroupId is an error (returns false) for an assigned list and a warning for
    /// an unassigned one. Finally, buttons without text are errors.
    /// </summary>
    private bool CheckActionList()
    {
        // hier muss ich über die actions gehen ob die verwendung überhaupt gegeben ist
        bool retValue = true;

        foreach (UltimateInitActionList actionList in TableDef.ActionsList.Items)
        {
            // nicht verwendete suchen
            foreach (UltimateInitAction actionItem in actionList.Items)
            {
                var showWarning = true;
                var name = !string.IsNullOrEmpty(actionItem.Name) ? actionItem.Name : $"<{"Empty".GetLocalized()}>";
                // Repeated for every item of an unassigned list, so each of its actions gets its
                // own warning.
                if (!CheckUseActionList(actionList.Name))
                {
                    showWarning = false;
                    // ColsOrRows true selects the column wording and false the row wording.
                    if (actionItem.ColsOrRows)
                    {
                        AddMessage($"{"Cols".GetLocalized()}: die Action '{name}' ist nicht zugeordnet.", warningIcon);
                    }
                    else
                    {
                        AddMessage($"{"Rows".GetLocalized()}: die Action '{name}' ist nicht zugeordnet.", warningIcon);
                    }
                }

                // copysplash actions
                if (actionItem.TableAction == EUltimateInitAction.Copysplash)
                {
                    // Removes a single occurrence, and from the column list first; the row list is
                    // only tried when the column list lacks the name.
                    if (planner4Cols != null && planner4Cols.Contains(actionItem.CopySplashDefName))
                    {
                        planner4Cols.Remove(actionItem.CopySplashDefName);
                    }
                    else if (planner4Rows != null && planner4Rows.Contains(actionItem.CopySplashDefName))
                    {
                        planner4Rows.Remove(actionItem.CopySplashDefName);
                    }
                    continue;
                }

                // An empty GroupId, or one found on any column or row, needs no message.
                if (string.IsNullOrEmpty(actionItem.GroupId) ||
                    FindGroupId(actionItem.GroupId)) continue;
                if (showWarning)
                {
                    retValue = false;
                    if (actionItem.ColsOrRows)
                    {
                        AddMessage(
                            $"{"Cols".GetLocalized()}: aus der Action '{actionList.Name}'/'{name}' ist die GroupId '{actionItem.GroupId}' ist nicht vorhanden.",
                            errorIcon);
                    }
                    else
                    {
                        AddMessage(
                            $"{"Rows".GetLocalized()}: aus der Action '{actionList.Name}'/'{name}' ist die GroupId '{actionItem.GroupId}' ist nicht vorhanden.",
                            errorIcon);
                    }
                }
                else
                {
                    if (actionItem.ColsOrRows)
                    {
                        AddMessage(
                            $"{"Cols".GetLocalized()} Aus der Action '{actionList.Name}'/'{name}' ist die GroupId '{actionItem.GroupId}' ist nicht vorhanden.",
                            warningIcon);
                    }
                    else
                    {
                        AddMessage(
                            $"{"Rows".GetLocalized()} Aus der Action '{actionList.Name}'/'{name}' ist die GroupId '{actionItem.GroupId}' ist nicht vorhanden.",
                            warningIcon);
                    }
                }
            }
        }

        // Check refreshButtons
        foreach (var buttonItem in TableDef.ActionButtonList.Items)
        {
            if (string.IsNullOrEmpty(buttonItem.Text))
            {
                AddMessage($"Button: '{buttonItem.Name}' ActionId: '{buttonItem.ActionId}' ist ohne Text", errorIcon);
                retValue = false;
            }
        }

        return retValue;
    }


    /// <summary>
    /// Exact, case-sensitive match against the GroupId of every column and then every row.
    /// </summary>
    private bool FindGroupId(string id)
    {
        foreach (var iCol in _cols.Items)
        {
            if (iCol.GroupId != null && iCol.GroupId.Equals(id))
            {
                return true;
            }
        }

        foreach (var iRow in _rows.Items)
        {
            if (iRow.GroupId != null && iRow.GroupId.Equals(id))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Exact, case-sensitive match of the list name against each column's and row's ActionListName.
    /// </summary>
    private bool CheckUseActionList(string name)
    {
        foreach (var iCol in _cols.Items)
        {
            if (!string.IsNullOrEmpty(iCol.ActionListName) && iCol.ActionListName.Equals(name))
            {
                return true;
            }
        }

        foreach (var iRow in _rows.Items)
        {
            if (!string.IsNullOrEmpty(iRow.ActionListName) && iRow.ActionListName.Equals(name))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// StartX + SpanX must not exceed the column count. Example: 5 columns, StartX 3 and SpanX 3
    /// give 6 &gt; 5, which is an error. Without Ultimate rows, StartY + SpanY must not exceed 1;
    /// with them, it must not exceed the row count.
    /// </summary>
    private bool CheckLayoutSpans(StarUltimateColRow starUltimateColRow)
    {
        bool retValue = true;
        if (starUltimateColRow.StartX + starUltimateColRow.SpanX > _cols.Items.Count)
        {
            AddMessage($"{"Column".GetLocalized()}: '{starUltimateColRow.Caption}' {"HorizontalSpan".GetLocalized()} ist ungültig", errorIcon);
            retValue = false;
        }

        if (_ultimateDesignerView.UseUltimateRows == false)
        {
            if (starUltimateColRow.StartY + starUltimateColRow.SpanY > 1)
            {
                AddMessage($"{"Column".GetLocalized()}: '{starUltimateColRow.Caption}' {"VerticalSpan".GetLocalized()} ist ungültig. {"OnlyOneLayoutRowPossible".GetLocalized()}", errorIcon);
                retValue = false;
            }
        }
        else if (starUltimateColRow.StartY + starUltimateColRow.SpanY > _rows.Items.Count)
        {
            AddMessage($"{"Column".GetLocalized()}: '{starUltimateColRow.Caption}' {"VerticalSpan".GetLocalized()} ist ungültig", errorIcon);
            retValue = false;
        }

        return retValue;
    }

    /// <summary>
    /// Looks for a dimension in the connector's metadata whose Caption equals DimCaption or whose
    /// Captions list contains it. An unmatched non-empty caption is an error and returns false. An
    /// empty one that matches nothing only warns and returns true.
    /// </summary>
    private bool CheckElementColumn(StarUltimateColRow starUltimateColRow)
    {
        foreach (var dim in WcfConnector.ExtendedUserInfos.MetaData.Dims)
        {
            if (dim.Caption == starUltimateColRow.DimCaption ||
                (dim.Captions != null && dim.Captions.Contains(starUltimateColRow.DimCaption)))
                return true;
        }

        var dimCaption = !string.IsNullOrEmpty(starUltimateColRow.DimCaption)
            ? starUltimateColRow.DimCaption
            : $"<{"Empty".GetLocalized()}>";

        if (!string.IsNullOrEmpty(starUltimateColRow.DimCaption))
        {
            AddMessage(
                $"{"Column".GetLocalized()}: '{starUltimateColRow.Caption}' {"DimensionsBezeichnung".GetLocalized()}: '{dimCaption}'",
                errorIcon);
            return false;
        }
        else
        {
            AddMessage(
                $"{"Column".GetLocalized()}: '{starUltimateColRow.Caption}' {"DimensionsBezeichnung".GetLocalized()}: '{dimCaption}'",
                warningIcon);
        }

        return true;
    }

    /// <summary>
    /// Severity is derived only from the icon: errorIcon gives the localized "Error" tooltip and
    /// red, anything else "Warning" and orange.
    /// </summary>
    private void AddMessage(string text, string icon)
    {
        var m = new MessageItem()
        {
            Icon = icon, Text = text, TooltipIcon = icon.Equals(errorIcon) ? "Error".GetLocalized() : "Warning".GetLocalized(), IconForeground = icon.Equals(errorIcon) ? Brushes.Red : Brushes.Orange
        };

        messageList.Add(m);
    }
}
