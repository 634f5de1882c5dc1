using System;
using System.Collections.Generic;
using SolriNia.WPF.Table;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using CalvoVia.AllPower;
using static CalvoVia.AllPower.ColRowDefinition;

namespace SolriNia.WPF.Document;

/// <summary>
/// The actions a click on a table header starts in the document (TableViewControl.CellGridCellClick).
/// </summary>
public partial class DocumentViewControl
{
    /// <summary>
    /// Resolves the column and row definitions at the clicked position of the document's table:
    /// the column pmStarColIndex and the active row pmActStarRowIndex of its dataset. A position
    /// outside the dataset gives null.
    /// </summary>
    public void CallPreviewDialog(UltimateInitAction pmAction, int pmGridRowIndex, int pmStarColIndex, int pmActStarRowIndex, int pmActStarColIndex,
        out ColRowDefinition pmColDefinition, out ColRowDefinition pmRowDefinition)
    {
        pmColDefinition = null;
        pmRowDefinition = null;
        StarDataset dataset = (ResultView?.ContentViewControl as TableViewControl)?.ActualAllPowerResult?.StarDataset;
        if (dataset == null)
        {
            return;
        }
        if (dataset.Cols != null && pmStarColIndex >= 0 && pmStarColIndex < dataset.Cols.Length)
        {
            pmColDefinition = dataset.Cols[pmStarColIndex];
        }
        if (dataset.Rows != null && pmActStarRowIndex >= 0 && pmActStarRowIndex < dataset.Rows.Length)
        {
            pmRowDefinition = dataset.Rows[pmActStarRowIndex];
        }
        PrinoVia.Helpers.Logger.LogDebug($"CallPreviewDialog {pmAction?.Name} row {pmGridRowIndex} col {pmStarColIndex} act {pmActStarColIndex}/{pmActStarRowIndex}");
    }

    /// <summary>
    /// Runs one action of the list pmActionListName on the document's table object, with this
    /// document and its table as context. Nothing runs while the table is already performing an
    /// action (pmInPerformActionState) or when no table object is found.
    /// </summary>
    public async void HandleAction(int pmActCellColIndex, int pmActCellRowIndex, int pmStarColIndex, int pmStarRowIndex,
        ColRowDefinition pmColDefinition, ColRowDefinition pmRowDefinition, int pmPosition, int pmCount,
        bool pmInPerformActionState, UltimateInitAction pmAction, string pmActionListName, string pmText)
    {
        try
        {
            if (pmInPerformActionState || pmAction == null)
            {
                return;
            }
            ITableViewControl table = ResultView?.ContentViewControl as ITableViewControl;
            ITableObj tableObj = table?.TableObj ?? GetStarObjectForDocument()?.LanravanObj as ITableObj;
            if (tableObj == null)
            {
                return;
            }
            PrinoVia.Helpers.Logger.LogDebug($"HandleAction {pmActionListName}/{pmAction.Name} cell {pmActCellColIndex}/{pmActCellRowIndex} star {pmStarColIndex}/{pmStarRowIndex} col {pmColDefinition?.Caption} row {pmRowDefinition?.Caption} pos {pmPosition}/{pmCount} {pmText}");
            UltimateInitActionList actionList = new UltimateInitActionList
            {
                Name = pmActionListName,
                Items = new List<UltimateInitAction> { pmAction }
            };
            await tableObj.PerformActionList(actionList, this, table);
        }
        catch (Exception e)
        {
            PrinoVia.Helpers.Logger.LogError(e);
        }
    }

    /// <summary>
    /// Opens the input of column pmStarColIndex on the active row of the table; a row type other
    /// than Unspecified limits it to rows of that type.
    /// </summary>
    public void StartInputDialog(object pmSender, int pmStarColIndex, EColRowType pmRowType, ITableViewControl pmTableViewControl)
    {
        TableViewControl table = (pmTableViewControl ?? ResultView?.ContentViewControl as ITableViewControl) as TableViewControl;
        table?.StartColumnInput(pmStarColIndex, pmRowType);
    }
}
