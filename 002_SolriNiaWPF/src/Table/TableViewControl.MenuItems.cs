using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.CellInfo;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using Syncfusion.Data;
using Syncfusion.Data.Extensions;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Controls.Cells;
using Syncfusion.Windows.Controls.Grid;
using ToolTip = Syncfusion.Windows.Controls.Cells.ToolTip;

namespace SolriNia.WPF.Table;

public partial class TableViewControl : UserControl, IDisposable, ITableViewControl, IViewControl, ITreeNavigator
{
  // second copy of TableViewControl.EMenuItemType: the copy in TableViewControl.EnumsAndWriteDouble.cs is kept
#if SECOND_COPY
  private enum EMenuItemType
  {
    Query,
    ColsDefinition,
    RowsDefinition,
    CellInfo,
    Search,
    SingleDataField,
    RemoveSingleDataField,
    FillDialog,
    DeleteDialog,
    Comment,
    TreeMap,
    Recalculate,
    OptionsDotDotDot,
    SortDesc,
    SortAsc,
    SortOff,
    DrillUpRow,
    DrillDownRow,
    FilterOff,
    Filter,
    ExpandAll,
    CollapseAll,
    CallAdhoc,
    ResetZooming,
    SavedRowSubset,
    SavedColSubset,
  }
#endif

  private ContextMenu AddMenuItem(ContextMenu pmContextMenu, EMenuItemType pmMenuItemType)
  {
    switch (pmMenuItemType)
    {
      case EMenuItemType.Query:
        {
          MenuItem menuItem30 = new MenuItem
          {
            Header = "Query".GetLocalized(),
            Icon = new Image
            {
              Source = new BitmapImage(new Uri("../Images/query-32.png", UriKind.Relative))
            }
          };
          menuItem30.Click += ShowOlapQueryDesigner;
          pmContextMenu.Items.Add(menuItem30);
          break;
        }
      case EMenuItemType.ColsDefinition:
        {
          MenuItem menuItem29 = new MenuItem
          {
            Header = "ColumnSubsetDotDotDot".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue769")
          };
          menuItem29.Click += ShowColSubsetDesigner;
          pmContextMenu.Items.Add(menuItem29);
          break;
        }
      case EMenuItemType.RowsDefinition:
        {
          MenuItem menuItem28 = new MenuItem
          {
            Header = "RowSubsetDotDotDot".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue94e")
          };
          menuItem28.Click += ShowRowSubsetDesigner;
          pmContextMenu.Items.Add(menuItem28);
          break;
        }
      case EMenuItemType.CellInfo:
        {
          GridControl grid = GetGrid() as GridControl;
          // Cell info is offered only when the grid has a selection and the active row is at least
          // 1. Row 0 is excluded, which appears to be the header row.
          if (grid != null && grid.Model.SelectedRanges.Count != 0 && rtActCellRowIndex >= 1)
          {
            MenuItem menuItem27 = new MenuItem
            {
              Header = "CellInfo".GetLocalized(),
              Icon = GeneralHelper.TextBlockSegoe("\ue946")
            };
            menuItem27.Click += ShowCellInfos;
            pmContextMenu.Items.Add(menuItem27);
          }

          break;
        }
      case EMenuItemType.Search:
        {
          MenuItem menuItem26 = new MenuItem
          {
            Header = "SearchRowDot".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\uf78b")
          };
          menuItem26.Click += ShowSearchDialog;
          pmContextMenu.Items.Add(menuItem26);
          break;
        }
      case EMenuItemType.SingleDataField:
        // Find returns null when no cube matches rtAllPowerResult.CubeID. Reading .Type then
        // throws, so the current result's cube must be present in AllStarCubes.
        if (rtStarHelper.AllStarCubes.Find((CalvoVia.MetaInfos.StarCube c) => c.CubeId.ID == rtAllPowerResult.CubeID).Type != CalvoVia.MetaInfos.EStarCubeType.TextOnly)
        {
          MenuItem menuItem25 = new MenuItem
          {
            Header = "SingleDataFieldDotDotDot".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue71d")
          };
          menuItem25.Click += OpenSingleDataField;
          pmContextMenu.Items.Add(menuItem25);
        }

        break;
      case EMenuItemType.RemoveSingleDataField:
        if (rtStarHelper.AllStarCubes.Find((CalvoVia.MetaInfos.StarCube c) => c.CubeId.ID == rtAllPowerResult.CubeID).Type != CalvoVia.MetaInfos.EStarCubeType.TextOnly)
        {
          MenuItem menuItem24 = new MenuItem
          {
            Header = "RemoveSingleDataField".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue74d")
          };
          menuItem24.Click += RemoveSingleDataField;
          pmContextMenu.Items.Add(menuItem24);
        }

        break;
      case EMenuItemType.FillDialog:
        // Fill and delete are hidden for text cubes. They are also hidden when the current dataset
        // column is a text field. The column check uses rtStarDatasetColIndex, which must be a
        // valid column index whenever the dataset has text columns.
        if (!rtAllPowerResult.StarDataset.TextCube && (!rtAllPowerResult.StarDataset.HasTextColumns || rtAllPowerResult.StarDataset.Cols[rtStarDatasetColIndex].ColRowType != ColRowDefinition.EColRowType.TEXT_FIELD))
        {
          MenuItem menuItem23 = new MenuItem
          {
            Header = "FillDotDotDot".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue70f")
          };
          menuItem23.Click += ShowFillDialogAsync;
          pmContextMenu.Items.Add(menuItem23);
        }

        break;
      case EMenuItemType.DeleteDialog:
        if (!rtAllPowerResult.StarDataset.TextCube && (!rtAllPowerResult.StarDataset.HasTextColumns || rtAllPowerResult.StarDataset.Cols[rtStarDatasetColIndex].ColRowType != ColRowDefinition.EColRowType.TEXT_FIELD))
        {
          MenuItem menuItem22 = new MenuItem
          {
            Header = "DeleteDialog".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue74d")
          };
          menuItem22.Click += ShowDeleteDialogAsync;
          pmContextMenu.Items.Add(menuItem22);
        }

        break;
      case EMenuItemType.Comment:
        {
          MenuItem menuItem21 = new MenuItem
          {
            Header = "Comment".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue70b")
          };
          menuItem21.Click += EditCommentAsync;
          pmContextMenu.Items.Add(menuItem21);
          break;
        }
      case EMenuItemType.TreeMap:
        {
          MenuItem menuItem20 = new MenuItem
          {
            Header = "TreeMap".GetLocalized(),
            Icon = new Image
            {
              Source = new BitmapImage(new Uri("../Images/christmas-tree-32.png", UriKind.Relative))
            }
          };
          menuItem20.Click += ShowTestControlAsync;
          pmContextMenu.Items.Add(menuItem20);
          break;
        }
      case EMenuItemType.Recalculate:
        {
          MenuItem menuItem19 = new MenuItem
          {
            Header = "Recalculate".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue72c"),
            InputGestureText = "F9"
          };
          menuItem19.Click += Refresh;
          pmContextMenu.Items.Add(menuItem19);
          break;
        }
      case EMenuItemType.OptionsDotDotDot:
        {
          MenuItem menuItem18 = new MenuItem
          {
            Header = "OptionsDotDotDot".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue713")
          };
          menuItem18.Click += OpenTableOptions;
          pmContextMenu.Items.Add(menuItem18);
          break;
        }
      case EMenuItemType.SortDesc:
        {
          MenuItem menuItem17 = new MenuItem
          {
            Header = "SortDesc".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue74b")
          };
          menuItem17.Click += SortDescCol;
          pmContextMenu.Items.Add(menuItem17);
          break;
        }
      case EMenuItemType.SortAsc:
        {
          MenuItem menuItem16 = new MenuItem
          {
            Header = "SortAsc".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue74a")
          };
          menuItem16.Click += SortAscCol;
          pmContextMenu.Items.Add(menuItem16);
          break;
        }
      case EMenuItemType.SortOff:
        {
          MenuItem menuItem15 = new MenuItem
          {
            Header = "SortOff".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue74d")
          };
          menuItem15.Click += SortOff;
          pmContextMenu.Items.Add(menuItem15);
          break;
        }
      case EMenuItemType.DrillUpCol:
        {
          MenuItem menuItem31 = new MenuItem
          {
            Header = "DrillUp".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue742")
          };
          menuItem31.Click += DrillUpCol;
          pmContextMenu.Items.Add(menuItem31);
          break;
        }
      case EMenuItemType.DrillDownCol:
        {
          MenuItem menuItem32 = new MenuItem
          {
            Header = "DrillDown".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue741")
          };
          menuItem32.Click += DrillDownCol;
          pmContextMenu.Items.Add(menuItem32);
          break;
        }
      case EMenuItemType.DrillUpRow:
        {
          MenuItem menuItem14 = new MenuItem
          {
            Header = "DrillUp".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue742")
          };
          menuItem14.Click += DrillUpRow;
          pmContextMenu.Items.Add(menuItem14);
          break;
        }
      case EMenuItemType.DrillDownRow:
        {
          MenuItem menuItem13 = new MenuItem
          {
            Header = "DrillDown".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue741")
          };
          menuItem13.Click += DrillDownRow;
          pmContextMenu.Items.Add(menuItem13);
          break;
        }
      case EMenuItemType.FilterOff:
        {
          MenuItem menuItem12 = new MenuItem
          {
            Header = "FilterOff".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue711")
          };
          menuItem12.Click += ResetFilterAsyncEvent;
          pmContextMenu.Items.Add(menuItem12);
          break;
        }
      case EMenuItemType.Filter:
        {
          MenuItem menuItem11 = new MenuItem
          {
            Header = "Filter".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue71c")
          };
          menuItem11.Click += ShowFilterDialogAsync;
          pmContextMenu.Items.Add(menuItem11);
          break;
        }
      case EMenuItemType.ExpandAll:
        // Expand and collapse all only make sense for row hierarchies, so they are offered only
        // then.
        if (rtAllPowerResult.TableDef.Hierarchie == PresTableDef.EHierarchie.Rows)
        {
          MenuItem menuItem10 = new MenuItem
          {
            Header = "ExpandAll".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\uf164")
          };
          menuItem10.Click += MenuItemExpandAll_Click;
          pmContextMenu.Items.Add(menuItem10);
        }

        break;
      case EMenuItemType.CollapseAll:
        if (rtAllPowerResult.TableDef.Hierarchie == PresTableDef.EHierarchie.Rows)
        {
          MenuItem menuItem9 = new MenuItem
          {
            Header = "CollapseAll".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\uf165")
          };
          menuItem9.Click += MenuItemCollapseAll_Click;
          pmContextMenu.Items.Add(menuItem9);
        }

        break;
      case EMenuItemType.CallAdhoc:
        {
          MenuItem menuItem8 = new MenuItem
          {
            Header = "AdhocAnalyse".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue9f9"),
            Tag = this
          };
          // Tag is already set in the initializer. The click handler reads this control from Tag.
          menuItem8.Tag = this;
          menuItem8.Click += AdHocAnalysisItemOnClick;
          pmContextMenu.Items.Add(menuItem8);
          break;
        }
      case EMenuItemType.ResetZooming:
        {
          // Shows the current zoom as a whole percentage. For example, a ZoomScale of 1.25 reads
          // "(125%)".
          string text = (CellGrid.ZoomScale * 100.0).ToString("n0");
          MenuItem menuItem7 = new MenuItem
          {
            Header = "ResetZooming".GetLocalized() + " (" + text + "%)",
            Icon = GeneralHelper.TextBlockSegoe("\ue71f")
          };
          menuItem7.Click += MenuItemResetZooming_Click;
          pmContextMenu.Items.Add(menuItem7);
          break;
        }
      case EMenuItemType.SavedRowSubset:
        {
          MenuItem menuItem6 = new MenuItem
          {
            Header = "SavedRowSubsetDotDotDot".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue94e")
          };
          menuItem6.Click += OpenSavedRowSubsetDialog;
          pmContextMenu.Items.Add(menuItem6);
          break;
        }
      case EMenuItemType.SavedColSubset:
        {
          MenuItem menuItem5 = new MenuItem
          {
            Header = "SavedColumnSubsetDotDotDot".GetLocalized(),
            Icon = GeneralHelper.TextBlockSegoe("\ue769")
          };
          menuItem5.Click += OpenSavedColumnSubsetDialog;
          pmContextMenu.Items.Add(menuItem5);
          break;
        }
    }

    return pmContextMenu;
  }

  private async void OpenSavedColumnSubsetDialog(object sender, RoutedEventArgs e)
  {
    try
    {
      await rtResultViewControl.SelectSavedSubsetDialog(isCol: true);
    }
    catch (Exception pmException)
    {
      Logger.Log(pmException);
    }
  }

  private async void OpenSavedRowSubsetDialog(object sender, RoutedEventArgs e)
  {
    try
    {
      await rtResultViewControl.SelectSavedSubsetDialog(isCol: false);
    }
    catch (Exception pmException)
    {
      Logger.Log(pmException);
    }
  }

  private void MenuItemResetZooming_Click(object sender, RoutedEventArgs e)
  {
    CellGrid.ZoomScale = 1.0;
  }

  private void MenuItemCollapseAll_Click(object sender, RoutedEventArgs e)
  {
    // The two flags are mutually exclusive, so both are set each time. The Refresh call below
    // applies them.
    ExpandAllRows = false;
    CollapseAllRows = true;
    // Expansion state only counts as an unsaved table definition change when the table definition
    // restores its expanded state.
    if (rtDocumentViewControl != null && ActualAllPowerResult.TableDef.RestoreExpanded)
    {
      rtDocumentViewControl.UnsavedChanges = true;
      rtDocumentViewControl.UnsavedChangesTableDef = true;
    }

    // Collapsing highlights the top level button, and expanding highlights the deepest one, so the
    // level buttons match the new state.
    FocusLevelButton(ShownTopLevel);
    Refresh();
  }

  private void MenuItemExpandAll_Click(object sender, RoutedEventArgs e)
  {
    ExpandAllRows = true;
    CollapseAllRows = false;
    if (rtDocumentViewControl != null && ActualAllPowerResult.TableDef.RestoreExpanded)
    {
      rtDocumentViewControl.UnsavedChanges = true;
      rtDocumentViewControl.UnsavedChangesTableDef = true;
    }

    FocusLevelButton(ShownMaxLevel);
    Refresh();
  }

  /// <summary>
  /// A tuple is drillable only if it is non-empty and no member id ends in ".0". One such member
  /// blocks the drill for the whole tuple.
  /// </summary>
  private bool MemTupleValidForDrill(List<string> pmMemIdTuple)
  {
    if (pmMemIdTuple == null || pmMemIdTuple.Count == 0)
    {
      return false;
    }

    foreach (string item in pmMemIdTuple)
    {
      if (item.EndsWith(".0"))
      {
        return false;
      }
    }

    return true;
  }

  private void MenuItemRemoveSingleDataField_Click(object sender, RoutedEventArgs e)
  {
    // Only clears and refreshes when data cells exist, which avoids a needless refresh when there
    // is no single data field.
    if (rtAllPowerResult.TableDef?.StarDataCells?.Count > 0)
    {
      rtAllPowerResult.TableDef?.StarDataCells.Clear();
      Refresh(pmReloadFromAllPower: true);
    }
  }

  private async void ResetFilterAsyncEvent(object pmSender, RoutedEventArgs pmE)
  {
    await ResetMultipleFilterAsync();
  }

  private void ShowCellInfos(object pmSender, RoutedEventArgs pmE)
  {
    GridControl grid = GetGrid() as GridControl;
    if (grid == null)
    {
      return;
    }

    Logger.LogDebug("START ShowCellInfos");
    // A value of -1 means no dataset cell is known yet. In that case the top-right corner of the
    // first selected range is used. Without a selection nothing is shown.
    if (rtStarDatasetColIndex == -1 || rtStarDatasetRowIndex == -1)
    {
      if (grid.Model.SelectedRanges?.Count > 0)
      {
        rtStarDatasetColIndex = GetStarDatasetColIndex(grid.Model.SelectedRanges[0].Right);
        rtStarDatasetRowIndex = GetStarDatasetRowIndex(grid.Model.SelectedRanges[0].Top);
      }
      else
      {
        return;
      }
    }

    // A missing cell value is shown as "-".
    object starCellValue = rtCellValue ?? "-";
    if (rtStarDatasetRowIndex >= 0)
    {
      CellInfoDialog cellInfoDialog = new CellInfoDialog();
      cellInfoDialog.InitAsync(starCellValue, rtStarDatasetColIndex, rtStarDatasetRowIndex, rtAllPowerResult, rtStarHelper);
      // The dialog task is not awaited, so the END log is written as soon as the dialog opens, not
      // when it closes.
      _dialogService.ShowDialogWithResultAsync(new DialogPar
      {
        Content = cellInfoDialog,
        DialogType = DialogType.DialogClose,
        CanDownSize = false,
        CanMaximize = false,
        Width = 930,
        Height = cellInfoDialog.CalculateHeight()
      }).ConfigureAwait(continueOnCapturedContext: true);
      Logger.LogDebug("END ShowCellInfos");
    }
  }

  private async void ShowColSubsetDesigner(object pmSender, RoutedEventArgs pmE)
  {
    await rtResultViewControl.ColumnSubset();
  }

  private async void ShowDeleteDialogAsync(object pmSender, RoutedEventArgs pmE)
  {
    await ShowFillOrDeleteDialogAsync(pmUsedToFill: false);
  }

  private async void ShowFillDialogAsync(object pmSender, RoutedEventArgs pmE)
  {
    await ShowFillOrDeleteDialogAsync(pmUsedToFill: true);
  }

  /// <summary>
  /// Shows the fill or delete dialog for the current cell and collects one SendValue per target
  /// cell for the chosen range. Nothing is sent when the cell value does not parse as a double, the
  /// dialog is not confirmed, or the range yields no values.
  /// </summary>
  private async Task ShowFillOrDeleteDialogAsync(bool pmUsedToFill)
  {
    Logger.LogDebug("START ShowFillOrDeleteDialogAsync");
    // A non-numeric cell value (text or "-") ends the method here, before any dialog opens.
    // A null rtCellValue also ends the method here.
    if (!double.TryParse(rtCellValue?.ToString(), out var result))
    {
      return;
    }

    bool pmHasChildren = false;
    // The children flag is only computed for row hierarchies. It indexes Rows with
    // rtActStarCellRowIndex, so that index must be a valid dataset row.
    if (ActualAllPowerResult.TableDef.Hierarchie == PresTableDef.EHierarchie.Rows && rtAllPowerResult.StarDataset.Rows[rtActStarCellRowIndex].HasChildren)
    {
      pmHasChildren = true;
    }

    FillValueDialog fillValueDialog = new FillValueDialog();
    fillValueDialog.SetData(rtAllPowerResult.TableDef, result, pmUsedToFill, pmHasChildren);
    // The dialog task is blocked on with GetResult, so the UI thread waits here until the dialog
    // returns a result. Any result other than Ok cancels the whole operation.
    if (_dialogService.ShowDialogWithResultAsync(new DialogPar
    {
      Content = fillValueDialog,
      Height = 280,
      Width = 450,
      DialogType = DialogType.OkCancel,
      CanResize = false,
      CanMaximize = false
    }).ConfigureAwait(continueOnCapturedContext: true).GetAwaiter().GetResult() != DialogResult.Ok)
    {
      return;
    }

    // The wait cursor is set only after confirmation. It is reset at the end only on the normal
    // path, so an exception in the loops or in SendData leaves it set.
    Mouse.OverrideCursor = Cursors.Wait;
    FillValueDialog.Range range = fillValueDialog.range;
    double newVal = fillValueDialog.newValue;
    Logger.LogDebug($"ShowFillDialogAsync Value={newVal} OldValue={result} Range={range} ActStarColIndex={rtActStarCellColIndex} ActStarRowIndex={rtActStarCellRowIndex}");
    Logger.Log("Start ShowFillOrDeleteDialog");
    SendData allSendData = new SendData();
    switch (range)
    {
      case FillValueDialog.Range.AllColumn:
        SetValuesInAllColumns(result, newVal, allSendData);
        break;
      case FillValueDialog.Range.Column:
        // In a row hierarchy a column fill covers visible rows only, through
        // SetValuesInAllVisibleColumns. Without a hierarchy every data row below the header rows
        // is sent.
        if (ActualAllPowerResult.TableDef.Hierarchie == PresTableDef.EHierarchie.Rows)
        {
          SetValuesInAllVisibleColumns(result, newVal, allSendData);
          break;
        }

        // Loops over grid rows minus header rows, giving dataset rows 0..n-1. For example, 12 grid
        // rows with 2 header rows send rows 0 to 9.
        for (int j = 0; j < CellGrid.Model.RowCount - rtHeaderRowsCount; j++)
        {
          SendValue item = new SendValue
          {
            Col = GetColIndexWhenComp(rtActStarCellColIndex, rtAllPowerResult.StarDataset.NumberComparisons),
            Row = j,
            Comp = (short)GetStarDatasetComparisonIndex2(rtActStarCellColIndex),
            Val = newVal,
            OldVal = result
          };
          allSendData.Values.Add(item);
        }

        break;
      case FillValueDialog.Range.Row:
        {
          // Loops over grid columns minus header columns. The index i is passed as a star cell
          // column index, and each column gets its own comparison index.
          for (int i = 0; i < CellGrid.Model.ColumnCount - rtHeaderColsCount; i++)
          {
            SendValue item = new SendValue
            {
              Col = GetColIndexWhenComp(i, rtAllPowerResult.StarDataset.NumberComparisons),
              Row = rtActStarCellRowIndex,
              Comp = (short)GetStarDatasetComparisonIndex2(i),
              Val = newVal,
              OldVal = result
            };
            allSendData.Values.Add(item);
          }

          break;
        }
      case FillValueDialog.Range.Cells:
        // Any hierarchy, rows or otherwise, limits the Cells range to visible cells. Only
        // NoStructure writes every cell.
        if (ActualAllPowerResult.TableDef.Hierarchie != PresTableDef.EHierarchie.NoStructure)
        {
          SetValueInAllVisibleCells(result, newVal, allSendData);
        }
        else
        {
          SetValueInAllCells(result, newVal, allSendData);
        }

        break;
      case FillValueDialog.Range.AllCells:
        SetValueInAllCells(result, newVal, allSendData);
        break;
    }

    // SendData is skipped when the chosen range produced no values, so no server round trip
    // happens for empty input.
    if (allSendData.Values.Count > 0)
    {
      await rtQueryHelper.SendData(this, rtAllPowerResult, allSendData, default(CancellationToken), showBusyIndication: true).ConfigureAwait(continueOnCapturedContext: true);
    }

    Mouse.OverrideCursor = null;
    Logger.Log($"END ShowFillOrDeleteDialog Count={allSendData.Values.Count} Value={newVal} Type={range}");
  }
}
