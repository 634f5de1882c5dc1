/*
 * Decides whether a table cell may be edited, handles arrow, Enter and Escape keys while a cell
 * editor is open, moves editing to the next editable cell and checks numeric input against minimum
 * and maximum limits. Grid indices are first mapped to dataset indices
 * (GetStarDatasetRowIndex/GetStarDatasetColIndex), and every editability check works on the
 * dataset's Cols and Rows. The key handlers write the value (WriteDouble or WriteText), call
 * NextEditInputCell, which writes the new position straight into
 * rtEditCellColumnIndex/rtEditCellRowIndex through its out parameters, and then call Refresh. An
 * edit position of -1/-1 means no cell is being edited, and rtOlapWriting and rtOpenDialog make
 * the handlers ignore keys.
 */
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using BelveRio.Infrastructure;
using VelnoNia.CtrlInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using Syncfusion.Windows.Controls.Cells;
using Syncfusion.Windows.Controls.Grid;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace SolriNia.WPF.Table
{
	/// <summary>
	/// Interaction logic for TableViewControl.xaml
	/// </summary>
	public partial class TableViewControl : UserControl, ITableViewControl
	{
		/// <summary>
		/// Maps a grid cell to its dataset cell and asks CheckCellEdit. The grid row drops the
		/// header rows and adds PrintRowOffset before the lookup in rtShownDatasetRowIndexes.
		/// Example: rowIndex 5, 2 header rows and offset 0 give position 3, and
		/// rtShownDatasetRowIndexes[3] is the dataset row. Any exception, such as an index out of
		/// range, is logged and the cell counts as not editable.
		/// </summary>
		private bool CellAllowEdit(int columnIndex, int rowIndex)
		{
			try
			{
				int olapruntimerowindex = rowIndex - rtHeaderRowsCount + PrintRowOffset;

				int starDatasetRowIndex = rtShownDatasetRowIndexes[olapruntimerowindex];

                // When additional-info rows are present, shown row indices can point past the
                // dataset rows; those rows are never editable.
                if (rtAdditionalInfosRowsCount > 0 && starDatasetRowIndex >= rtAllPowerResult.StarDataset.Rows.Length)
                {
                    return false;
                }

                int starDatasetColIndex = GetStarDatasetColIndex(columnIndex);

				return CheckCellEdit(starDatasetColIndex, starDatasetRowIndex);
			}
			catch (Exception exc)
			{
				Logger.Log(exc);
				return false;
			}


		}

		/// <summary>
		/// Takes dataset indices, not grid indices, and indexes Cols and Rows directly, so both
		/// must be in range. The checks run from cheapest to most specific and return false at the
		/// first one that blocks; a cell that passes all of them is editable. The rights check
		/// blocks a viewer user or blocked input, and an admin flag that is explicitly false.
		/// </summary>
		public bool CheckCellEdit(int pmOlapArrayColIndex, int pmOlapArrayRowIndex)
        {

			if (rtQueryHelper == null) return false;

			if (rtAllPowerResult.TableDef.AllowEditing == false)
			{
				return false;
			}

			// A missing user-info object does not block here. Only an explicit HasSyreVoAdmin
			// == false does.
			if (WcfConnector?.ExtendedUserInfos?.UserInfos?.IsTalveTroViewerUser == true ||
				WcfConnector?.ExtendedUserInfos?.UserInfos?.BlockInput == true ||
				WcfConnector?.ExtendedUserInfos?.UserInfos?.HasSyreVoAdmin == false
			)
			{
				//Bei diesen Userrechten darf nichts geändert werden
				return false;
			}

			//Nichts änderbar bei diesem Celltype
			CalvoVia.AllPower.ColRowDefinition.EColRowType setthisCellColType = rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].ColRowType;
			// Only Normal and LayoutInputManuelAdd columns accept input; every other column type
			// blocks.
			if (setthisCellColType != CalvoVia.AllPower.ColRowDefinition.EColRowType.Normal &&
				setthisCellColType != CalvoVia.AllPower.ColRowDefinition.EColRowType.LayoutInputManuelAdd)
			{
				return false;
			}

			//Nichts änderbar bei diesem Read Only Cell
			bool readOnly = rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].ReadOnly;
			// A column is read-only either by itself or through its format entry; a null format
			// entry does not block.
			if (readOnly || rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].FormatStarUltimateColRow?.ReadOnly == true)
			{
				return false;
			}

			CalvoVia.AllPower.ColRowDefinition setthisCellRow = rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex];
			// Cells in a hidden column or a hidden row are never editable.
			if (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].Hidden || setthisCellRow.Hidden)
			{
				return false;
			}

			//Nichts änderbar bei diesem Read Only Cell
			readOnly = setthisCellRow.ReadOnly;
			if (readOnly || setthisCellRow.FormatStarUltimateColRow?.ReadOnly == true)
			{
				return false;
			}

			// Text cubes return here, once every column and row check above has passed.
			if (rtAllPowerResult.StarDataset.TextCube)
			{
				return true;
			}

			CalvoVia.AllPower.ColRowDefinition.EColRowType rowType = rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].ColRowType;

			if (rowType == CalvoVia.AllPower.ColRowDefinition.EColRowType.LayoutInputManuelAdd)
			{
				return true;
			}

			return true;
		}


		/// <summary>
		/// Async void grid KeyUp handler that commits the open editor on an arrow key and moves
		/// editing on. It ignores keys while a write is running.
		/// </summary>
		private async void CellGridKeyUp(object pmSender, KeyEventArgs pmE)
		{
			if (rtOlapWriting)
			{
				return;
			}

			// When layout header rows exist and no cell is being edited, the handler detaches
			// itself from CellGrid.KeyUp, so it stops running for later key-ups.
			if (rtLayoutHeadersRowsCount > 0 && rtEditCellRowIndex == -1 && rtEditCellColumnIndex == -1)
			{
				CellGrid.KeyUp -= CellGridKeyUp;
				return;
			}

			switch (pmE.Key)
			{
				// Escape ends editing through EndEditMode, which also remembers the position for
				// MoveNextCell.
				case Key.Escape:
					EndEditMode();
					return;
				case Key.Up:
				case Key.Down:
				case Key.Right:
				case Key.Left:
                {
					double actVScrollValue = 0;

					bool outOfBorder = false;

					// The value is written first. If the write succeeds, NextEditInputCell
					// replaces the edit position with the next editable cell. If it fails,
					// MoveNextCell moves the grid's current cell by one from the position saved by
					// EndEditMode.
					if (rtEditCellTextBox != null)
					{
						// rtEditDataCell selects the numeric write path; otherwise the text is
						// written as it stands.
						if (rtEditDataCell)
						{
							if (await WriteDouble(rtEditCellTextBox))
							{
								outOfBorder = NextEditInputCell(pmE.Key, rtEditCellColumnIndex, rtEditCellRowIndex, out rtEditCellColumnIndex, out rtEditCellRowIndex);
							}
							else
							{
								MoveNextCell(pmE.Key);
                            }
						}
						else
						{
							if (await WriteText(rtEditCellTextBox))
							{
								outOfBorder = NextEditInputCell(pmE.Key, rtEditCellColumnIndex, rtEditCellRowIndex, out rtEditCellColumnIndex, out rtEditCellRowIndex);
							}
							else
							{
								MoveNextCell(pmE.Key);
							}
						}
					}

					if (outOfBorder)
					{
						GridRangeInfo.Cell(rtEditCellRowIndex, rtEditCellColumnIndex);
						rtEditCellColumnIndex = -1;
						rtEditCellRowIndex = -1;
					}

					dontResetEditMode = true;

					actVScrollValue = 0;

					// The vertical scroll position is read before Refresh, so the view can be put
					// back afterwards. It is restored only when layout header rows exist and an
					// edit row is still set.
					if (CellGrid.VScrollBar != null)
					{
						actVScrollValue = CellGrid.VScrollBar.Value;
					}

					Refresh(false);

					//ohne HScroll o. rtEditCellRowIndex >= 0 -> keine Action
					if (rtLayoutHeadersRowsCount > 0 && rtEditCellRowIndex >= 0 && CellGrid.VScrollBar != null)
					{
						CellGrid.VScrollBar.Value = actVScrollValue;
					}

					break;
				}
			}
		}


		/// <summary>
		/// Saves the edit position into rtCellRowIndexBeforeEndEdit/rtCellColIndexBeforeEndEdit for
		/// MoveNextCell, then clears it to -1 before Refresh so that no cell counts as being
		/// edited. The scroll-back step uses the saved copy, because the fields are already -1 by
		/// then.
		/// </summary>
		private void EndEditMode()
		{
			int tempRowIndex = rtCellRowIndexBeforeEndEdit = rtEditCellRowIndex;
			int tempColIndex = rtCellColIndexBeforeEndEdit = rtEditCellColumnIndex;

			rtEditCellColumnIndex = -1;
			rtEditCellRowIndex = -1;

			Refresh(false);

			//ohne HScroll: Zeile, in der die Änderung übernommen wurde, wieder anzeigen
			if (rtLayoutHeadersRowsCount > 0 && tempRowIndex >= 0)
			{
				CellGrid.ScrollInView(new RowColumnIndex(tempRowIndex, tempColIndex));
			}
		}


		/// <summary>
		/// Checks the shape of numeric input, not its value. Null or empty counts as valid. The
		/// first character must be a digit or '-', and the rest may only be digits, '.' or ','.
		/// Only the culture's decimal separator is limited to one occurrence; the other character
		/// may repeat. Examples with separator ",": "-12,5" is valid, "1,2,3" is not, and
		/// "1.234.567" is valid. A lone "-" is valid because the length check skips the loop.
		/// Char.IsNumber also accepts Unicode numeric characters beyond 0-9.
		/// </summary>
		private bool IsValidNumericString(string pmString)
		{
			if (String.IsNullOrEmpty(pmString))
			{
				return true;
			}

			if (Char.IsNumber(pmString, 0) == false && pmString[0] != '-')
			{
				return false;
			}

			if (pmString.Length > 1)
			{
				int countPoints = 0;
				int countCommata = 0;

				// The scan starts at index 1 because the first character was already checked, so a
				// '-' after it is rejected.
				for (int counter = 1; counter < pmString.Length; counter++)
                {
                    if ((Char.IsNumber(pmString, counter) == false) && (pmString[counter] != '.') && (pmString[counter] != ','))
                    {
                        return false;
                    }

                    switch (pmString[counter])
                    {
                        case '.':
                            countPoints++;
                            break;
                        case ',':
                            countCommata++;
                            break;
                    }
                }

                // The separator comes from LanguageHelper's number format, so the same text can
                // pass or fail depending on the active language.
                string decimalSeparator = LanguageHelper.NumberFormatInfo.
                                          NumberDecimalSeparator;
                if (",".Equals(decimalSeparator) && countCommata > 1)
				{
					return false;
				}
				
				if (".".Equals(decimalSeparator) && countPoints > 1)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Finds the nearest editable cell in the key's direction and returns it in the out
		/// parameters. Both start as the current position, so when no target is found the position
		/// stays the same. It scans grid indices but tests each step through GetNextSelectedCell
		/// with dataset indices. Any exception is logged, and the out values keep what was set
		/// before it.
		/// </summary>
		private bool NextEditInputCell(Key pmDirection, int pmActColIndex, int pmActRowIndex, out int pmNextColIndex, out int pmNextRowIndex)
		{
			pmNextColIndex = pmActColIndex;
			pmNextRowIndex = pmActRowIndex;

			try
            {
                int actCellOlapArrayRowIndex = GetStarDatasetRowIndex(pmActRowIndex);
                int actCellOlapArrayColIndex = GetStarDatasetColIndex(pmActColIndex);

                // Enter moves right instead of down when the dataset has exactly one row.
                if (pmDirection == Key.Right || (rtAllPowerResult.StarDataset.Rows.Length == 1 && pmDirection == Key.Enter))
                {
					if (actCellOlapArrayColIndex < rtAllPowerResult.StarDataset.Cols.Length * rtAllPowerResult.StarDataset.NumberComparisons)
					{
						int col = pmActColIndex + 1;
						// If the grid's current cell is not the column right after the edit cell,
						// the scan starts from the current cell's column instead. A null
						// CurrentCell also enters this branch, and the exception it throws is
						// caught and logged below.
						if (CellGrid.CurrentCell?.ColumnIndex != col)
						{
							col = CellGrid.CurrentCell!.ColumnIndex;
						}

						// Stops once the mapped column index reaches the dataset column count, so
						// no target is chosen past the last column.
						while (GetStarDatasetColIndex(col) < rtAllPowerResult.StarDataset.Cols.Length)
						{
							if (GetNextSelectedCell(GetStarDatasetColIndex(col), actCellOlapArrayRowIndex))
							{
								pmNextColIndex = col;
								pmNextRowIndex = pmActRowIndex;
								break;
							}
							col++;
						}
					}
					else
					{
						pmNextColIndex = pmActColIndex;
					}
				}
				else if (pmDirection == Key.Down || pmDirection == Key.Enter)
				{
					if (actCellOlapArrayRowIndex < rtAllPowerResult.StarDataset.Rows.Length - 1)
					{
						int row = pmActRowIndex + 1;
						// Down starts from the grid's current row when it differs from the next
						// row. Enter always starts from the row right after the edit cell.
						if (CellGrid.CurrentCell?.RowIndex != row && pmDirection == Key.Down)
						{
							row = CellGrid.CurrentCell!.RowIndex;
						}

						while (GetStarDatasetRowIndex(row) < rtAllPowerResult.StarDataset.Rows.Length)
						{
							if (GetNextSelectedCell(actCellOlapArrayColIndex, GetStarDatasetRowIndex(row)))
							{
								pmNextColIndex = pmActColIndex;
								pmNextRowIndex = row;
								break;
							}
							row++;
						}
					}
				}
				else if (pmDirection == Key.Left)
				{
					if (actCellOlapArrayColIndex != 0)
					{
						// A negative dataset column can only move left when there is more than one
						// comparison and AllowMoveLeft agrees. Otherwise the position becomes
						// -1/-1, which ends editing.
						if (actCellOlapArrayColIndex > 0 || (rtComparisonCount > 1 && AllowMoveLeft(pmActColIndex)))
						{
							int col = pmActColIndex - 1;
							if (CellGrid.CurrentCell?.ColumnIndex != col)
							{
								col = CellGrid.CurrentCell!.ColumnIndex;
								// The start column is clamped to the first data column, so the
								// scan never begins inside the header columns.
								if (CellGrid.CurrentCell.ColumnIndex < rtHeaderColsCount)
								{
									col = rtHeaderColsCount;
								}
							}

							// Scans left until the mapped column index becomes negative, so the
							// header area is never chosen.
							while (GetStarDatasetColIndex(col) >= 0)
							{
								if (GetNextSelectedCell(GetStarDatasetColIndex(col), actCellOlapArrayRowIndex))
								{
									pmNextColIndex = col;
									pmNextRowIndex = pmActRowIndex;
									break;
								}
								col--;
							}
						}
						else
						{
							pmNextColIndex = -1;
                            pmNextRowIndex = -1;
                        }
					}
				}
				else if (pmDirection == Key.Up &&	actCellOlapArrayRowIndex > 0)
				{
					int row = pmActRowIndex - 1;
					if (CellGrid.CurrentCell?.RowIndex != row)
					{
						row = CellGrid.CurrentCell!.RowIndex;
					}

					while (GetStarDatasetRowIndex(row) >= 0)
					{
						if (GetNextSelectedCell(actCellOlapArrayColIndex, GetStarDatasetRowIndex(row)))
						{
							pmNextColIndex = pmActColIndex;
							pmNextRowIndex = row;
							break;
						}
						row--;
					}
				}
			}
			catch (Exception)
			{
				Logger.Log($"NextEditInputCell pmActColIndex = {pmActColIndex}  pmActRowIndex = {pmActRowIndex}");
			}

			return false;
		}

		/// <summary>
		/// Fallback move after a failed write. It steps the grid's current cell by one in the key's
		/// direction, starting from the position saved by EndEditMode, and does not check whether
		/// the target cell is editable. The saved fields are updated by the pre-increments, so
		/// repeated calls keep moving on from the last target. It does nothing while either saved
		/// index is -1.
		/// </summary>
		private void MoveNextCell(Key pmDirection)
		{
			if (rtCellColIndexBeforeEndEdit != -1 && rtCellRowIndexBeforeEndEdit != -1)
			{
                int actCellOlapArrayRowIndex = GetStarDatasetRowIndex(rtCellRowIndexBeforeEndEdit);
                int actCellOlapArrayColIndex = GetStarDatasetColIndex(rtCellColIndexBeforeEndEdit);

                if (pmDirection == Key.Down || pmDirection == Key.Enter)
                {
					if (actCellOlapArrayRowIndex < rtAllPowerResult.StarDataset.Rows.Length - 1)
					{
						int row = ++rtCellRowIndexBeforeEndEdit;

						CellGrid.CurrentCell.MoveTo(row, rtCellColIndexBeforeEndEdit);
					}
				}
				else if (pmDirection == Key.Up)
				{
					if (actCellOlapArrayRowIndex > 0)
					{
						int row = --rtCellRowIndexBeforeEndEdit;

						CellGrid.CurrentCell.MoveTo(row, rtCellColIndexBeforeEndEdit);
					}
				}
				else if (pmDirection == Key.Right)
				{
					// This compares the grid column index, not the dataset index, against columns
					// times comparisons.
					if (rtCellColIndexBeforeEndEdit <= rtAllPowerResult.StarDataset.Cols.Length * rtAllPowerResult.StarDataset.NumberComparisons)
					{
						int col = ++rtCellColIndexBeforeEndEdit;

						CellGrid.CurrentCell.MoveTo(rtCellRowIndexBeforeEndEdit, col);
					}
				}
				else if (pmDirection == Key.Left)
				{
					if (actCellOlapArrayColIndex >= 0)
					{
						int col = --rtCellColIndexBeforeEndEdit;

						CellGrid.CurrentCell.MoveTo(rtCellRowIndexBeforeEndEdit, col);
					}
				}
			}
		}

		/// <summary>
		/// True only for a slicer-basis dataset whose row and column both have no children and
		/// whose row is neither read-only, Intern nor DiffNotAmounted. Rows is indexed before the
		/// length check, so an out-of-range row throws; the exception is logged and the method
		/// returns true.
		/// </summary>
		private bool IsBasisAndInputAllowedOnRow(int pmOlapArrayColIndex, int pmOlapArrayRowIndex)
		{
			try
			{
				if (rtAllPowerResult.StarDataset.isSlicersBasis == false)
				{
					return false;
				}

				if (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].HasChildren || rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].HasChildren)
				{
					return false;
				}

				CalvoVia.AllPower.ColRowDefinition? cdefinition = null;

				if (rtAllPowerResult.StarDataset.Rows.Length > pmOlapArrayRowIndex)
				{
					cdefinition = rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex];

					if (cdefinition.ReadOnly == true ||
					    cdefinition.ColRowType == CalvoVia.AllPower.ColRowDefinition.EColRowType.Intern ||
					    cdefinition.ColRowType == CalvoVia.AllPower.ColRowDefinition.EColRowType.DiffNotAmounted)
					{
						return false;
					}
				}
			}
			catch (Exception exc)
			{
				Logger.Log(exc);
			}

			return true;
		}

		/// <summary>
		/// Returns false for a read-only, Intern or DiffNotAmounted row. A row index beyond Rows
		/// and any exception both give true, so the caller must reject invalid indices itself.
		/// </summary>
		private bool GetNextSelectedRowCell(int pmOlapArrayRowIndex)
		{
			try
			{
				if (rtAllPowerResult.StarDataset.Rows.Length > pmOlapArrayRowIndex)
				{
                    CalvoVia.AllPower.ColRowDefinition cdefinition = rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex];

					if (cdefinition.ReadOnly == true ||
					    cdefinition.ColRowType == CalvoVia.AllPower.ColRowDefinition.EColRowType.Intern ||
					    cdefinition.ColRowType == CalvoVia.AllPower.ColRowDefinition.EColRowType.DiffNotAmounted)
					{
						return false;
					}
				}
			}
			catch (Exception exc)
			{
				Logger.Log(exc);
			}

			return true;
		}
		
		/// <summary>
		/// Same rules as IsBasisAndInputAllowedOnRow, applied to the column. Columns are also
		/// rejected for the Parameter and ParameterSelection types. An exception is logged and
		/// returns true.
		/// </summary>
		private bool IsBasisAndInputAllowedOnCol(int pmOlapArrayColIndex, int pmOlapArrayRowIndex)
		{
			try
			{
				if (rtAllPowerResult.StarDataset.isSlicersBasis == false)
				{
					return false;
				}

				if (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].HasChildren || rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].HasChildren)
				{
					return false;
				}

				CalvoVia.AllPower.ColRowDefinition? cdefinition = null;

				if (rtAllPowerResult.StarDataset.Cols.Length > pmOlapArrayColIndex)
				{
					cdefinition = rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex];

					if (cdefinition.ReadOnly == true ||
					    cdefinition.ColRowType == CalvoVia.AllPower.ColRowDefinition.EColRowType.Intern ||
					    cdefinition.ColRowType == CalvoVia.AllPower.ColRowDefinition.EColRowType.ParameterSelection ||
					    cdefinition.ColRowType == CalvoVia.AllPower.ColRowDefinition.EColRowType.Parameter ||
					    cdefinition.ColRowType == CalvoVia.AllPower.ColRowDefinition.EColRowType.DiffNotAmounted)
					{
						return false;
					}
				}
			}
			catch (Exception exc)
			{
				Logger.Log(exc);
			}

			return true;
		}
		
		/// <summary>
		/// Returns false for a read-only, Intern, Parameter, ParameterSelection or DiffNotAmounted
		/// column. An index of -1 or past the end is treated as acceptable.
		/// </summary>
		private bool GetNextSelectedColCell(int pmOlapArrayColIndex)
		{
			try
			{
				if (((rtAllPowerResult.StarDataset.Cols.Length > pmOlapArrayColIndex) && (pmOlapArrayColIndex != -1)))
				{
                    CalvoVia.AllPower.ColRowDefinition cdefinition = rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex];

					if (cdefinition.ReadOnly == true ||
					    cdefinition.ColRowType == CalvoVia.AllPower.ColRowDefinition.EColRowType.Intern ||
					    cdefinition.ColRowType == CalvoVia.AllPower.ColRowDefinition.EColRowType.ParameterSelection ||
					    cdefinition.ColRowType == CalvoVia.AllPower.ColRowDefinition.EColRowType.Parameter ||
					    cdefinition.ColRowType == CalvoVia.AllPower.ColRowDefinition.EColRowType.DiffNotAmounted)
					{
						return false;
					}
				}
			}
			catch (Exception exc)
			{
				Logger.Log(exc);
			}

			return true;
		}
		
		/// <summary>
		/// Decides whether a navigation scan may stop on a dataset cell. Negative indices are
		/// rejected first, because the column and row helpers accept out-of-range values and
		/// CheckCellEdit indexes directly. The cheap type checks run before CheckCellEdit.
		/// </summary>
		private bool GetNextSelectedCell(int pmOlapArrayColIndex, int pmOlapArrayRowIndex)
		{
			if ((pmOlapArrayColIndex < 0) || (pmOlapArrayRowIndex < 0))
			{
				return false;
			}
			
			return GetNextSelectedColCell(pmOlapArrayColIndex) &&
			       GetNextSelectedRowCell(pmOlapArrayRowIndex) &&
			       CheckCellEdit(pmOlapArrayColIndex, pmOlapArrayRowIndex);
		}
		
		/// <summary>
		/// KeyUp handler of the numeric cell editor. While a dialog opened by CheckMinMaxValues is
		/// up, the first Enter key-up only clears rtOpenDialog and is marked handled, so it neither
		/// writes nor moves.
		/// </summary>
		private async void EditDataCellOnKeyUp(object pmSender, KeyEventArgs pmE)
		{
			if (!rtOlapWriting && !rtOpenDialog)
			{
				if (pmSender is TextBox textBox)
				{
					// Keeps the text box that raised the key as the current input box.
					rtInputBox = textBox;

					// Escape drops the edit position and refreshes without writing the value.
					if (pmE.Key == Key.Escape)
					{
						rtEditCellColumnIndex = -1;
						rtEditCellRowIndex = -1;

						Refresh(false);
					}
					else if (pmE.Key == Key.Enter ||
					         pmE.Key == Key.Left ||
					         pmE.Key == Key.Right ||
					         pmE.Key == Key.Up ||
					         pmE.Key == Key.Down)
					{
						// Moves on only after a successful write; a rejected value leaves the
						// editor on the same cell.
						if (await WriteDouble(textBox))
						{
							if (NextEditInputCell(pmE.Key, rtEditCellColumnIndex, rtEditCellRowIndex, out rtEditCellColumnIndex, out rtEditCellRowIndex))
							{
								rtEditCellColumnIndex = -1;
								rtEditCellRowIndex = -1;
							}

							dontResetEditMode = true;

                            double actVScrollValue = 0;

                            if (CellGrid.VScrollBar != null)
                            {
								actVScrollValue = CellGrid.VScrollBar.Value;
                            }

                            Refresh(false);

							//ohne HScroll Scrollposition auf aktuelle Zeile, wird bei Änderung wegen den Summenzeilen auf den Anfang gesetzt
							if (rtLayoutHeadersRowsCount > 0 && rtEditCellRowIndex >= 0)
							{
								// The restored position is 15 above the value read before Refresh.
								// Any exception from setting it is swallowed.
								try
								{
									if (CellGrid.VScrollBar != null)
									{
										CellGrid.VScrollBar.Value = actVScrollValue + 15;
									}
								}
								catch
								{
								}
                            }
                        }
					}
				}
			}
			else
			{
				if (rtOpenDialog && pmE.Key == Key.Enter)
				{
					rtOpenDialog = false;
					pmE.Handled = true;
				}
			}
		}

		/// <summary>
		/// KeyUp handler of the text cell editor. Unlike the numeric handler it does not check
		/// rtOpenDialog, and Escape calls Refresh(true) instead of Refresh(false).
		/// </summary>
		private async void EditTextCellOnKeyUp(object pmSender, KeyEventArgs pmE)
		{
			if (!rtOlapWriting)
			{
				TextBox? tb = pmSender as TextBox;

				if (tb != null)
				{
					rtInputBox = tb;

					if (pmE.Key == Key.Escape)
					{
						rtEditCellColumnIndex = -1;
						rtEditCellRowIndex = -1;

						Refresh(true);
					}
					else if (pmE.Key == Key.Enter ||
					         pmE.Key == Key.Up ||
					         pmE.Key == Key.Left ||
					         pmE.Key == Key.Right ||
					         pmE.Key == Key.Down)
					{
						bool ctrlModifierIsPressed = (pmE.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0;

						// Ctrl+Enter in a word-wrapping table inserts a line break instead of
						// committing. The text is mirrored into Tag and the caret is put at the
						// end. A null TableDef counts as no word wrap.
						if (pmE.Key == Key.Enter && ctrlModifierIsPressed && (rtAllPowerResult.TableDef?.CellWordWrap ?? false))
						{
							tb.Text += Environment.NewLine;
							tb.Tag = tb.Text;
							tb.CaretIndex = tb.Text.Length;
						}
						else
						{

							// A failed write leaves the position unchanged and skips the refresh.
							if (await WriteText(tb))
							{
								if (NextEditInputCell(pmE.Key, rtEditCellColumnIndex, rtEditCellRowIndex, out rtEditCellColumnIndex, out rtEditCellRowIndex))
								{
									rtEditCellColumnIndex = -1;
									rtEditCellRowIndex = -1;
								}

								Refresh(false);
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Merges the input limits of a cell. The row's format entry has priority, and the column's
		/// fills in only the limits the row does not enable, each limit on its own. Example: the
		/// row checks min 0 and the column checks min 10 and max 100, which gives min 0 from the
		/// row and max 100 with its warning flag from the column. Limits that are not enabled stay
		/// false, with value -1.
		/// </summary>
		private void CheckMinMaxValueUltimate(CalvoVia.AllPower.StarUltimateColRow colStarUltimateColRowIn, CalvoVia.AllPower.StarUltimateColRow rowStarUltimateColRowIn,
			out bool checkminval, out double minval, out bool onlywarningcheckminval, out bool checkmaxval, out double maxval, out bool onlywarningcheckmaxval)
		{
			minval = -1;
			onlywarningcheckminval = false;
			maxval = -1;
			onlywarningcheckmaxval = false;

			checkminval = false;
			checkmaxval = false;
			if (rowStarUltimateColRowIn != null)
			{
				checkminval = rowStarUltimateColRowIn.CheckMinInputVal;
				if (checkminval)
				{
					minval = rowStarUltimateColRowIn.MinInputVal;
					onlywarningcheckminval = rowStarUltimateColRowIn.MinInputValCheckOnlyWarning;
				}

				checkmaxval = rowStarUltimateColRowIn.CheckMaxInputVal;
				if (checkmaxval)
				{
					maxval = rowStarUltimateColRowIn.MaxInputVal;
					onlywarningcheckmaxval = rowStarUltimateColRowIn.MaxInputValCheckOnlyWarning;
				}
			}

			if (colStarUltimateColRowIn != null)
			{
				if (!checkminval)
				{
					checkminval = colStarUltimateColRowIn.CheckMinInputVal;
					if (checkminval)
					{
						minval = colStarUltimateColRowIn.MinInputVal;
						onlywarningcheckminval = colStarUltimateColRowIn.MinInputValCheckOnlyWarning;
					}
				}

				if (!checkmaxval)
				{
					checkmaxval = colStarUltimateColRowIn.CheckMaxInputVal;
					if (checkmaxval)
					{
						maxval = colStarUltimateColRowIn.MaxInputVal;
						onlywarningcheckmaxval = colStarUltimateColRowIn.MaxInputValCheckOnlyWarning;
					}
				}
			}
		}

		/// <summary>
		/// Maps Tausend, Millionen and Milliarden to 1000, 1000000 and 1000000000. Every other
		/// scale type gives 1.
		/// </summary>
		private double GetFactorFromScaleType(CalvoVia.AllPower.StarAnalysisOptions.EScaleType pmScaleType)
		{
			double factor = 1;
			switch (pmScaleType)
			{
				case CalvoVia.AllPower.StarAnalysisOptions.EScaleType.Tausend:
					factor = 1000;
					break;
				case CalvoVia.AllPower.StarAnalysisOptions.EScaleType.Millionen:
					factor = 1000000;
					break;
				case CalvoVia.AllPower.StarAnalysisOptions.EScaleType.Milliarden:
					factor = 1000000000;
					break;
			}
			return factor;
		}

		/// <summary>
		/// Returns whether the entered value may be written. The value is first multiplied by the
		/// scale factor so that it is compared in the same units as the limits.
		/// </summary>
		private bool CheckMinMaxValues(double pmNewVal, CalvoVia.AllPower.ColRowDefinition pmColDef, CalvoVia.AllPower.ColRowDefinition pmRowDef)
		{
			bool editCellValues = true;

            bool ck_minval = false, oasqe_ck_minval = false;
			double minval = -1;
            bool ck_maxval = false, oasqe_ck_maxval = false;
			double maxval = -1;

			try
			{
				CheckMinMaxValueUltimate(pmColDef.FormatStarUltimateColRow, pmRowDef.FormatStarUltimateColRow,
					out ck_minval, out minval, out oasqe_ck_minval, out ck_maxval, out maxval, out oasqe_ck_maxval);

			}
			catch (Exception exc)
			{
				Logger.Log(exc.Message);
			}

			// The dataset scale is the default, a column scale other than Originalskala replaces
			// it and a row scale other than Originalskala replaces both. Example: 2.5 entered on a
			// Tausend row becomes 2500, which exceeds a max of 2000.
			double myFactor = GetFactorFromScaleType(rtAllPowerResult.StarDataset.ResultScaleType);
			if (pmColDef.ScaleType != CalvoVia.AllPower.StarAnalysisOptions.EScaleType.Originalskala)
			{
				myFactor = GetFactorFromScaleType(pmColDef.ScaleType);
			}

			if (pmRowDef.ScaleType != CalvoVia.AllPower.StarAnalysisOptions.EScaleType.Originalskala)
			{
				myFactor = GetFactorFromScaleType(pmRowDef.ScaleType);
			}

			double newValwithfactor = pmNewVal * myFactor;

			// If the format entries enable any limit, only those limits apply and the
			// table-definition limits are ignored.
			if (ck_maxval || ck_minval)
			{
				if (ck_maxval && newValwithfactor > maxval)
				{
					string textforDialog = String.Format(GalmeVo.WPF.Localization.
					                                     ResourceExtensions.GetLocalized("ValueOverMax"), newValwithfactor, maxval);
					// A warning-only limit shows the dialog but still accepts the value. If both
					// checks fire, the result of the minimum check overrides the one from the
					// maximum check.
					if (oasqe_ck_maxval)
					{
						string textyetsend = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("SendValueYet");
						textforDialog += Environment.NewLine + textyetsend;
						editCellValues = true;
					}
					else
					{
						editCellValues = false;
					}

					// The dialog is not awaited, so the result returns while it is still open.
					// rtOpenDialog stays set until the numeric editor's next Enter key-up.
					rtOpenDialog = true;
					_ = _dialogService.
					    ShowInfoDialogAsync(textforDialog,GalmeVo.WPF.
					                        Localization.ResourceExtensions.GetLocalized("Accept"),
					                        GalmeVo.WPF.Localization.
					                        ResourceExtensions.GetLocalized("TableSettingsUltimate"), 500, 300);
				}

				if (ck_minval && newValwithfactor < minval)
				{
					string textforDialog = String.Format(GalmeVo.WPF.Localization.
					                                     ResourceExtensions.GetLocalized("ValueBelowMin"), newValwithfactor, minval);
					if (oasqe_ck_minval)
					{
						string textyetsend = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("SendValueYet");
						textforDialog += Environment.NewLine + textyetsend;
						editCellValues = true;
					}
					else
					{
						editCellValues = false;
					}

					rtOpenDialog = true;
					_ = _dialogService.
					    ShowInfoDialogAsync(textforDialog,GalmeVo.WPF.
					                        Localization.ResourceExtensions.GetLocalized("Accept"),
					                        GalmeVo.WPF.Localization.
					                        ResourceExtensions.GetLocalized("TableSettingsUltimate"), 500, 300);
                }
            }
            else
			{
				// Table-definition limits have no warning-only mode and always reject. A null
				// TableDef makes the comparison false, so nothing is checked.
				if (rtAllPowerResult?.TableDef?.CheckMaxInputValue == true && newValwithfactor > rtAllPowerResult?.TableDef?.MaxInputValue)
				{
					rtOpenDialog = true;

					editCellValues = false;

					string textforDialog = String.Format(GalmeVo.WPF.Localization.
					                                     ResourceExtensions.GetLocalized("ValueOverMax"), newValwithfactor, rtAllPowerResult?.TableDef?.MaxInputValue);
					_ = _dialogService.
					    ShowInfoDialogAsync(textforDialog,GalmeVo.WPF.
					                        Localization.ResourceExtensions.GetLocalized("Accept"),
					                        GalmeVo.WPF.Localization.
					                        ResourceExtensions.GetLocalized("TableSettingsStandard"), 500, 150);
                }

				if (rtAllPowerResult?.TableDef?.CheckMinInputValue == true && newValwithfactor < rtAllPowerResult?.TableDef?.MinInputValue)
				{
					rtOpenDialog = true;
					editCellValues = false;
					string textforDialog = String.Format(GalmeVo.WPF.Localization.
					                                     ResourceExtensions.GetLocalized("ValueBelowMin"), newValwithfactor, rtAllPowerResult?.TableDef?.MinInputValue);
					_ = _dialogService.
					    ShowInfoDialogAsync(textforDialog,GalmeVo.WPF.
					                        Localization.ResourceExtensions.GetLocalized("Accept"),
					                        GalmeVo.WPF.Localization.
					                        ResourceExtensions.GetLocalized("TableSettingsStandard"), 500, 150);
                }
			}

			return editCellValues;
		}
	}
}
