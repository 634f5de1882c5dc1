/*
 * Builds the WPF context menu shown when a table grid cell is right-clicked, picking a builder
 * from where the current cell lies. CreateContextMenu checks the mode and the cell's position
 * against the header row and column counts. It then hands one shared ContextMenu to
 * GetDefaultMenu, GetColumnMenu, GetRowMenu or GetCellMenu. The builders shown here clear that
 * menu and refill it from shared state: rtAllPowerResult, the dataset row and column indexes,
 * isPreview and the grid zoom. Preview mode cuts most menus down to Recalculate. GetColumnMenu
 * also records the filter column in rtActiveFilterColIndex.
 */
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using System;
using System.Windows.Controls;
using Unity;
using EColRowType = CalvoVia.AllPower.ColRowDefinition.EColRowType;
using UiHelper = GalmeVo.WPF.CommonControls.Helpers.UiHelper;

namespace SolriNia.WPF.Table
{
    public partial class TableViewControl : UserControl, IDisposable, ITableViewControl
	{
		#region Functions

		/// <summary>
		/// Builds the context menu for the current cell. Runtime documents get the runtime menu;
		/// otherwise the header corner gets the default menu, header rows the column menu, header
		/// columns the row menu and data cells the cell menu. isClickedOnSelection tells whether the
		/// mouse is inside a multi-cell selection, in which case the cell menu covers the selection.
		/// </summary>
		private ContextMenu CreateContextMenu(out bool isClickedOnSelection)
		{
			ContextMenu lcContextMenu = new ContextMenu();
			// The out parameter is set before any early return, since C# requires it to be
			// assigned on every path, including the empty-menu one.
			isClickedOnSelection = IsValidMultiSelection(true);

			// With no dataset loaded, the caller gets an empty menu rather than a null.
			if (rtAllPowerResult?.StarDataset == null)
			{
				return lcContextMenu;
			}

			// Runtime mode takes precedence over cell position, so header and data cells get the
			// same runtime menu.
			if (_isRuntimeModeOn)
			{
				GetContextMenuForRuntime(_canUserLaunchAdhoc, lcContextMenu);
				return lcContextMenu;
			}

			// These are grid positions that include the header rows and columns. For example, with
			// 2 header rows and 1 header column, cell (1,0) gets the default menu, (1,3) the
			// column menu, (4,0) the row menu and (4,3) the cell menu.
			int lcRowIndex = CellGrid.CurrentCell.RowIndex;
			int lcColIndex = CellGrid.CurrentCell.ColumnIndex;
			// Comments need both the table flag and a non-empty comment cube id. A null TableDef
			// yields false.
			bool lcAllowComments = (rtAllPowerResult.TableDef?.AllowComments ?? false)
								   && !string.IsNullOrEmpty(rtAllPowerResult.TableDef?.CommentCubeId);

			if (lcRowIndex < rtHeaderRowsCount && lcColIndex < rtHeaderColsCount)
			{
				GetDefaultMenu(lcContextMenu);
			}
			else if (lcRowIndex < rtHeaderRowsCount)
			{
				GetColumnMenu(lcContextMenu);
			}
			else if (lcColIndex < rtHeaderColsCount)
			{
				GetRowMenu(lcContextMenu);
			}
			else if (rtStarDatasetColIndex >= 0 && rtStarDatasetColIndex < (rtAllPowerResult.StarDataset.Cols?.Length ?? 0))
			{
				GetCellMenu(lcAllowComments, lcContextMenu, isClickedOnSelection);
			}
			else
			{
				GetDefaultMenu(lcContextMenu);
			}
			return lcContextMenu;
		}

		private void GetCellMenu(bool pmAllowComments, ContextMenu lcContextMenu, bool isMultSelect = false)
		{
			Logger.LogDebug("START GetCellMenu");
			// The menu is cleared first, so any items added earlier are discarded.
			lcContextMenu.Items.Clear();

			EColRowType colRowType = rtAllPowerResult.StarDataset.Cols[rtStarDatasetColIndex].ColRowType;
			// In a text cube dataset, a column with no specified type is labelled and treated as
			// TextCube.
			if (rtAllPowerResult.StarDataset.TextCube && colRowType == EColRowType.Unspecified)
			{
				colRowType = EColRowType.TextCube;
			}

			// Labeling columns count as search cells. They get the Search item and never get
			// CellInfo.
			bool isSearchCell = colRowType == EColRowType.Labeling;
			bool isSummaryRow = false;

			// Summary-row detection only runs for non-relational datasets. Relational cells never
			// count as summary rows, so they always get the editing items below.
			if (!rtAllPowerResult.StarDataset.IsRelational)
			{
				isSummaryRow = TableDefHelper.IsSummaryRow(rtStarDatasetRowIndex, rtAllPowerResult.StarDataset.Rows.Length, rtAllPowerResult.TableDef);
				if (isSummaryRow)
				{
					lcContextMenu.Items.Add(new MenuItem() { Header = $"{ResourceExtensions.GetLocalized("Cell")}  {CalvoVia.Functions.EnumUtils.FirstName(colRowType)} {ResourceExtensions.GetLocalized("Summary")}", IsCheckable = false, IsEnabled = false });
				}
				else
				{
					lcContextMenu.Items.Add(new MenuItem() { Header = ResourceExtensions.GetLocalized("Cell") + "  " + CalvoVia.Functions.EnumUtils.FirstName(colRowType), IsCheckable = false, IsEnabled = false });
				}
			}
			else
			{
				lcContextMenu.Items.Add(new MenuItem() { Header = ResourceExtensions.GetLocalized("Cell") + "  " + CalvoVia.Functions.EnumUtils.FirstName(colRowType), IsCheckable = false, IsEnabled = false });
			}

			lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
			// The false argument differs from the column menu, which passes true.
			AddContextMenuCopyPaste(lcContextMenu, false);

			if (!isPreview)
			{
				// Row and column definitions and saved subsets are offered only for non-relational
				// datasets.
				if (!rtAllPowerResult.StarDataset.IsRelational)
				{
					lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.RowsDefinition);
					lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ColsDefinition);
					lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
					lcContextMenu = AddSavedSubsetMenu(lcContextMenu);
				}

				// Summary rows skip single-field, fill, delete, comment, tree map and cell info
				// items. They still get Search, zoom and recalculate.
				if (!isSummaryRow)
				{
					// Single-field items need the table option, a writable column and a
					// single-cell click, not a multi-selection.
					if ((rtAllPowerResult.TableDef?.AllowSingleFields ?? false) && !rtAllPowerResult.StarDataset.Cols[rtStarDatasetColIndex].ReadOnly && !isMultSelect)
					{
						lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.SingleDataField);
						// Remove is offered only when a single field already exists for this
						// dataset row and column.
						if (rtAllPowerResult?.TableDef?.StarDataCells != null && GetSingleField(rtStarDatasetColIndex, rtStarDatasetRowIndex, rtAllPowerResult?.TableDef?.StarDataCells) != null)
						{
							lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.RemoveSingleDataField);
						}

						lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
					}

					if ((rtAllPowerResult?.TableDef?.AllowEditing ?? false) && !rtAllPowerResult.StarDataset.Cols[rtStarDatasetColIndex].ReadOnly)
					{
						// GetResult blocks the calling thread until the permission check finishes,
						// so the menu waits on it.
						if (wcfConnector.CanUserLaunchInput().ConfigureAwait(true).GetAwaiter().GetResult())
						{
							// Fill and delete both require the current cell value to be a double.
							// Text or empty cells get neither.
							if (rtCellValue is double)
							{
								lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.FillDialog);
							}

							if (rtCellValue is double)
							{
								lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.DeleteDialog);
							}
						}
					}

					if (pmAllowComments && !isMultSelect && !rtAllPowerResult.StarDataset.Cols[rtStarDatasetColIndex].ReadOnly)
					{
						lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Comment);
					}

					// The tree map item appears only if the Control key is down at the moment the
					// menu is built.
					if (SolriNia.WPF.Helpers.UiHelper.ControlKeyDown)
					{
						lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.TreeMap);
					}

					// The title item guarantees the list is non-empty. The separator is added only
					// when the last item is not one already, which avoids doubled separators.
					if (!(lcContextMenu.Items[lcContextMenu.Items.Count - 1] is Separator))
					{
						lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
					}

					if (!rtAllPowerResult.StarDataset.IsRelational && !isMultSelect && !isSearchCell)
					{
						// The cast yields null if GetGrid returns some other grid type, and then
						// CellInfo is skipped.
						Syncfusion.Windows.Controls.Grid.GridControl gridControl = GetGrid() as Syncfusion.Windows.Controls.Grid.GridControl;
						if (gridControl != null && gridControl.Model.SelectedRanges?.Count > 0)
						{
							lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.CellInfo);
						}
					}
				}

				// Search is added outside the summary-row check, so summary label cells still get
				// it.
				if (isSearchCell)
				{
					lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Search);
				}

				if (!(lcContextMenu.Items[lcContextMenu.Items.Count - 1] is Separator))
				{
					lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
				}

				// ResetZooming appears only when the zoom differs from 1.
				if (CellGrid.ZoomScale != 1d)
				{
					lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ResetZooming);
					if (lcContextMenu.Items.Count > 0 && !(lcContextMenu.Items[lcContextMenu.Items.Count - 1] is Separator))
					{
						lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
					}
				}

				lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Recalculate);
				lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
				lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.OptionsDotDotDot);
			}
			else
			{
				// In preview, only copy/paste and Recalculate follow the title.
				lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Recalculate);
			}

			Logger.LogDebug("END GetCellMenu");
		}

		private void GetDefaultMenu(ContextMenu lcContextMenu)
		{
			Logger.LogDebug("START GetDefaultMenu");
			lcContextMenu.Items.Clear();

			// In runtime mode this menu has no title. It holds Recalculate, plus CallAdhoc if the
			// connector resolved from the container allows it.
			if (_isRuntimeModeOn)
			{
				lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Recalculate);
				// The connector is resolved from the Unity container rather than taken from the
				// wcfConnector field. GetResult blocks until the answer arrives.
				if (StaticInstances.Container.Resolve<IWcfConnector>().CanUserLaunchAdhoc().GetAwaiter().GetResult())
				{
					lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.CallAdhoc);
				}
			}
			else
			{
				// The disabled first item acts as a heading naming the menu kind.
				lcContextMenu.Items.Add(new MenuItem() { Header = ResourceExtensions.GetLocalized("Default"), IsCheckable = false, IsEnabled = false });
				lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());

				if (!isPreview)
				{
					if (!rtAllPowerResult.StarDataset.IsRelational)
					{
						lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.RowsDefinition);
						lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ColsDefinition);
						lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
						lcContextMenu = AddSavedSubsetMenu(lcContextMenu);
					}

					if (CellGrid.ZoomScale != 1d)
					{
						lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ResetZooming);
						if (lcContextMenu.Items.Count > 0 && !(lcContextMenu.Items[lcContextMenu.Items.Count - 1] is Separator))
						{
							lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
						}
					}

					lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Recalculate);
					lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
					lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.OptionsDotDotDot);
				}
				else
				{
					lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Recalculate);
				}
			}

			Logger.LogDebug("END GetDefaultMenu");
		}

		/// <summary>
		/// Lays out a data-cell menu without copy/paste or editing items. Single-field items depend
		/// on the column type rather than on the column being writable.
		/// </summary>
		private void GetSpecialCellMenu(ContextMenu lcContextMenu, EColRowType colRowType)
		{
			lcContextMenu.Items.Clear();
			lcContextMenu.Items.Add(new MenuItem() { Header = ResourceExtensions.GetLocalized("Cell") + " " + CalvoVia.Functions.EnumUtils.FirstName(colRowType), IsCheckable = false, IsEnabled = false });
			lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());

			if (isPreview)
			{
				lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Recalculate);
				// Preview ends here, leaving the heading, a separator and Recalculate.
				return;
			}

			if (!rtAllPowerResult.StarDataset.IsRelational)
			{
				lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.RowsDefinition);
				lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ColsDefinition);
				lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
				lcContextMenu = AddSavedSubsetMenu(lcContextMenu);

				// Single-field items are offered only for Variable columns in non-relational
				// datasets with the table option on.
				if (colRowType == EColRowType.Variable && (rtAllPowerResult.TableDef?.AllowSingleFields ?? false))
				{
					lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.SingleDataField);
					if (rtAllPowerResult?.TableDef?.StarDataCells != null && GetSingleField(rtStarDatasetColIndex, rtStarDatasetRowIndex, rtAllPowerResult?.TableDef?.StarDataCells) != null)
					{
						lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.RemoveSingleDataField);
					}
				}
			}

			if (CellGrid.ZoomScale != 1d)
			{
				lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ResetZooming);
				if (lcContextMenu.Items.Count > 0 && !(lcContextMenu.Items[lcContextMenu.Items.Count - 1] is Separator))
				{
					lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
				}
			}

			lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Recalculate);
			lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
			lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.OptionsDotDotDot);
		}

		private void GetColumnMenu(ContextMenu lcContextMenu)
		{
			Logger.LogDebug("START GetColumnMenu");
			lcContextMenu.Items.Clear();
			lcContextMenu.Items.Add(new MenuItem() { Header = ResourceExtensions.GetLocalized("Column"), IsCheckable = false, IsEnabled = false });
			lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
			AddContextMenuCopyPaste(lcContextMenu, true);

			if (!isPreview)
			{
				// colIndexValid guards every Cols lookup below. A negative index is still used for
				// the first-column filter rule.
				bool colIndexValid = rtStarDatasetColIndex >= 0 && rtStarDatasetColIndex < rtAllPowerResult.StarDataset.Cols.Length;

				if (rtAllPowerResult.TableDef?.AllowDrillDown ?? false)
				{
					// Drill items need drill-down enabled, a hierarchy other than Row, a valid
					// column and a member tuple that passes MemTupleValidForDrill.
					if (rtAllPowerResult.TableDef?.Hierarchie != PresTableDef.EHierarchie.Row && colIndexValid && MemTupleValidForDrill(rtAllPowerResult.StarDataset.Cols[rtStarDatasetColIndex].MemIdTupel))
					{
						lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.DrillUpCol);
						lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.DrillDownCol);
					}
				}

				if (lcContextMenu.Items.Count > 0 && !(lcContextMenu.Items[lcContextMenu.Items.Count - 1] is Separator))
				{
					lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
				}

				if (!rtAllPowerResult.StarDataset.IsRelational)
				{
					if ((rtAllPowerResult.TableDef?.ColumnSorting ?? false) && colIndexValid && rtAllPowerResult.StarDataset.Cols[rtStarDatasetColIndex].ColRowType != EColRowType.Comments && rtAllPowerResult.TableDef?.Hierarchie != PresTableDef.EHierarchie.Row)
					{
						// rtSortRowsStarDatasetColNumber is one-based. For example, column index 2
						// is the sorted one when the number is 3; ascending then offers SortDesc
						// and SortOff, and descending offers SortAsc and SortOff.
						if (rtSortRowsStarDatasetColNumber == rtStarDatasetColIndex + 1)
						{
							if (rtSortRowsAscending)
							{
								lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.SortDesc);
							}
							else
							{
								lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.SortAsc);
							}

							lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.SortOff);
						}
						else
						{
							lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.SortDesc);
							lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.SortAsc);
						}
					}
				}

				bool isCommentCol = colIndexValid && rtAllPowerResult.StarDataset.Cols[rtStarDatasetColIndex].ColRowType == EColRowType.Comments;
				bool isValueCol = colIndexValid && (rtAllPowerResult.StarDataset.Cols[rtStarDatasetColIndex].StarLightColType == EStarLightColType.ValuePercent || rtAllPowerResult.StarDataset.Cols[rtStarDatasetColIndex].StarLightColType == EStarLightColType.ValueCur || rtAllPowerResult.StarDataset.Cols[rtStarDatasetColIndex].StarLightColType == EStarLightColType.Value);

				bool filterAllowed;
				// && binds tighter than ||. FirstColFilter applies when the index is negative and
				// OtherColFilter when it is 0 or more. Either way, filtering also requires
				// rtAdditionalElementColCount to be 0.
				if ((rtAllPowerResult.TableDef?.FirstColFilter ?? false) && rtStarDatasetColIndex < 0 || (rtAllPowerResult.TableDef?.OtherColFilter ?? false) && rtStarDatasetColIndex >= 0)
				{
					filterAllowed = rtAdditionalElementColCount == 0;
				}
				else
				{
					filterAllowed = false;
				}

				if (rtAllPowerResult.StarDataset.IsRelational)
				{
					// Relational datasets replace that result. Index 0 counts as the first column
					// and extra element columns are ignored. For example, index 0 with only
					// FirstColFilter set is filterable here but not in the non-relational rule.
					filterAllowed = (rtAllPowerResult.TableDef?.FirstColFilter ?? false) && rtStarDatasetColIndex <= 0 || (rtAllPowerResult.TableDef?.OtherColFilter ?? false) && rtStarDatasetColIndex > 0;
				}

				// Comment and value-type columns are never filterable. A null TableDef compares
				// unequal to None, so it also blocks filtering.
				bool filterableCol = !isCommentCol && !isValueCol && rtAllPowerResult.TableDef?.Hierarchie == PresTableDef.EHierarchie.None;

				if (filterableCol && filterAllowed)
				{
					lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Filter);
					// FilterOff is added only when a filter definition already exists for this
					// column.
					if (rtFilterDefs.Exists(def => def.FilterColIndex == rtStarDatasetColIndex))
					{
						lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.FilterOff);
					}

					// This column is stored only when a filter item was offered, so the field
					// keeps its old value otherwise.
					rtActiveFilterColIndex = rtStarDatasetColIndex;
				}

				if (lcContextMenu.Items.Count > 0 && !(lcContextMenu.Items[lcContextMenu.Items.Count - 1] is Separator))
				{
					lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
				}

				if (!rtAllPowerResult.StarDataset.IsRelational)
				{
					lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.RowsDefinition);
					lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ColsDefinition);
					lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
					lcContextMenu = AddSavedSubsetMenu(lcContextMenu);
				}

				// Unlike the other builders, a separator follows ResetZooming here without
				// checking the previous item.
				if (CellGrid.ZoomScale != 1d)
				{
					lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ResetZooming);
					lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
				}

				lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Recalculate);
				lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
				lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.OptionsDotDotDot);
			}
			else
			{
				// Preview column menus keep copy/paste and add only Recalculate.
				lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Recalculate);
			}

			Logger.LogDebug("END GetColumnMenu");
		}

		#endregion Functions
	}
}
