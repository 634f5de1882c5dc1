/*
 * Shows the details behind one table cell: its formatted value, the cube caption, and a grid of
 * rows for the column, row, slicer and single-data-field elements, plus subset exclusions,
 * extensions or ultimate column/row settings. InitAsync is the entry point: it stores the result
 * and helper, calls InitGrid to fill lcCellInfoRows, and then, if the table definition has formula
 * text, shows that text in CtlRichTextBox with each occurrence of the first "Var" row's element
 * highlighted. The end positions of the highlights are kept in textPointers, and
 * selectedIndexTextPointer is shared by the Ctrl-Up/Down handler, the numeric up-down and the
 * Loaded handler to scroll to one occurrence. Selecting or double-clicking a grid row opens
 * CellInfoDetail for rows with a Liste, or CellInfoSDF for rows linked to a StarDataCell, through
 * the dialog service.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using SolriNia.WPF.Helpers;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using BelveRio.Infrastructure;
using VelnoNia;
using CalvoVia.AllPower;
using static CalvoVia.AllPower.StarAnalysisOptions;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using Unity;

namespace SolriNia.WPF.CellInfo
{
	public partial class CellInfoDialog : UserControl
	{
		private readonly IDialogService _dialogService;
		private readonly StarMainPage _starMainPage;
		private readonly IWcfConnector _wcfConnector;
		/// <summary>
		/// Start from the temp data source flags; InitGrid clears them when no ultimate item exists
		/// for the cell's index, and they then drive column visibility and are passed on to
		/// CellInfoSDF.
		/// </summary>
		private bool UseUltimateCols;
		private bool UseUltimateRows;
		private IStarHelper _starHelper;
		/// <summary>
		/// Set in InitGrid before any BuildCellExRowAsync call, which compares cube captions
		/// against it.
		/// </summary>
		private string CubeName;
		private AllPowerResult _allPowerResult;
		/// <summary>
		/// Position, dataset, ultimate collections and table definition are stored only so
		/// ShowSDFDialog can hand them to CellInfoSDF.
		/// </summary>
		private int colIndex;
		private int rowIndex;
		private StarDataset StarDataset;
		private StarUltimateColRows UltimateCols;
		private StarUltimateColRows UltimateRows;
		private PresTableDef TableDef;
		/// <summary>
		/// Bound to CtlDataGrid; InitAsync reads it afterwards to find the "Var" row, and
		/// CalculateHeight sizes the dialog from its count.
		/// </summary>
		private List<CellInfoRow> lcCellInfoRows;
		/// <summary>
		/// End position of each highlighted occurrence in the formula text; assigned only when the
		/// table definition carries formula text.
		/// </summary>
		private List<TextPointer> textPointers;
		/// <summary>
		/// Zero-based index into textPointers; every display shows it one-based, e.g. index 0 of 3
		/// reads "1 / 3".
		/// </summary>
		private int selectedIndexTextPointer;

		public CellInfoDialog()
		{
			InitializeComponent();

			this._dialogService = StaticInstances.Container.Resolve<IDialogService>();
			// The "as" cast leaves the field null if the resolved IStarMainPage is not a
			// StarMainPage.
			this._starMainPage = StaticInstances.Container.Resolve<IStarMainPage>() as StarMainPage;
			this._wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>();
		}

		private void CellInfoDialog_KeyUp(object sender, KeyEventArgs e)
		{
			// "==" compares the full modifier set, so Ctrl together with Shift or Alt does
			// nothing.
			if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
			{
				if (e.Key == Key.Down)
				{
					// Stops at the last occurrence instead of wrapping: with 3 occurrences and
					// index 2, Ctrl-Down returns without scrolling.
					if (this.selectedIndexTextPointer < this.textPointers.Count - 1)
					{
						this.selectedIndexTextPointer++;
					}
					else
					{
						return;
					}
				}
				else if (e.Key == Key.Up)
				{
					if (this.selectedIndexTextPointer > 0)
					{
						this.selectedIndexTextPointer--;
					}
					else
					{
						return;
					}
				}

				if (this.CtlRichTextBox.IsVisible)
				{
					Mouse.OverrideCursor = Cursors.Wait;
					// The pointer marks the end of a match, so the backward character rectangle is
					// the match's last character.
					Rect r = this.textPointers[this.selectedIndexTextPointer].GetCharacterRect(LogicalDirection.Backward);
					this.CtlRichTextBox.BringIntoView(r);
					TblFormular.Text = $"{this.selectedIndexTextPointer + 1} / {this.textPointers.Count}";
					// Setting the up-down value raises NupdNrDecimals_ValueChanged, which
					// recomputes the same index from the new value and scrolls again.
					this.nupdNrDecimals.Value = this.selectedIndexTextPointer + 1;
					Mouse.OverrideCursor = null;
				}
			}
		}

		/// <summary>
		/// Returns true on every path; a null result leaves the dialog unfilled.
		/// </summary>
		public async Task<bool> InitAsync(object pmCellValue, int pmStarDatasetColIndex, int pmStarDatasetRowIndex, AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper)
		{
			this._starHelper = pmStarHelper;
			this._allPowerResult = pmAllPowerResult;
			if (pmAllPowerResult == null)
			{
				return true;
			}

			this.UseUltimateCols = pmAllPowerResult.TempDataSource.UseUltimateCols;
			this.UseUltimateRows = pmAllPowerResult.TempDataSource.UseUltimateRows;

			colIndex = pmStarDatasetColIndex;
			rowIndex = pmStarDatasetRowIndex;
			StarDataset = pmAllPowerResult.StarDataset;
			TableDef = pmAllPowerResult.TableDef;
			// Must run before the formula handling, because the "Var" lookup below reads
			// lcCellInfoRows filled here.
			await this.InitGrid(pmCellValue, pmStarDatasetColIndex, pmStarDatasetRowIndex);

			if (!string.IsNullOrEmpty(pmAllPowerResult.TableDef?.OlapFormulaInfos))
			{
				this.CtlRichTextBox.Document.Blocks.Add(new Paragraph(new Run(pmAllPowerResult.TableDef.OlapFormulaInfos)));
				this.CtlRichTextBox.Width = 890;

				string fmVariable = string.Empty;
				int nrTextPointers = 0;
				this.textPointers = new List<TextPointer>();
				// Only the first "Var" row counts; a null element becomes an empty string, which
				// skips highlighting.
				foreach (CellInfoRow row in this.lcCellInfoRows)
				{
					if (row.Type == "Var")
					{
						fmVariable = row.Element ?? "";
						break;
					}
				}

				if (!string.IsNullOrEmpty(fmVariable))
				{
					// Walks every context position of the document and reads the text run that
					// starts there; within one run only the first occurrence is found at that
					// step.
					for (TextPointer pos = this.CtlRichTextBox.Document.ContentStart; pos.CompareTo(this.CtlRichTextBox.Document.ContentEnd) <= 0; pos = pos.GetNextContextPosition(LogicalDirection.Forward))
					{
						// The loop condition admits ContentEnd itself, so this break stops before
						// reading text there.
						if (pos.CompareTo(this.CtlRichTextBox.Document.ContentEnd) == 0)
						{
							break;
						}

						string text = pos.GetTextInRun(LogicalDirection.Forward);
						if (!string.IsNullOrEmpty(text))
						{
							int indexInRun = text.IndexOf(fmVariable);
							if (indexInRun >= 0)
							{
								// Inside a run each character is one symbol, so the run index
								// equals the pointer offset: for the run "A+X" and variable "X",
								// indexInRun is 2 and pos moves to the "X".
								pos = pos.GetPositionAtOffset(indexInRun);
								if (pos != null)
								{
									TextPointer nextPointer = pos.GetPositionAtOffset(fmVariable.Length);
									// Highlighting splits the run, so the walk can reach the same
									// occurrence again at the start of the new highlighted run;
									// comparing end positions skips it, while the remaining text
									// of the split becomes its own run where later occurrences are
									// found.
									if (!this.PointerExists(nextPointer))
									{
										nrTextPointers++;
										this.textPointers.Add(nextPointer);
										TextRange tr = new TextRange(pos, nextPointer);
										tr.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(Colors.Red));
										tr.ApplyPropertyValue(TextElement.BackgroundProperty, new SolidColorBrush(Colors.Yellow));
									}
								}
							}
						}
					}
				}

				// Here nrTextPointers equals textPointers.Count, and the handlers below are
				// attached only when at least one occurrence exists, so they never index an empty
				// list.
				if (nrTextPointers > 0)
				{
					// selectedIndexTextPointer is still 0 on this first call, so this shows "1 /
					// n".
					this.TblFormular.Text = $"{this.selectedIndexTextPointer + 1} / {nrTextPointers}";

					this.CtlRichTextBox.Loaded += this.RichTextBox_Loaded;
					this.KeyUp += CellInfoDialog_KeyUp;
					this.TblFormular.ToolTip = "Press Ctrl-Up / Ctrl-Down for selection";
					this.nupdNrDecimals.Visibility = Visibility.Visible;
					// Value is set before ValueChanged is subscribed, so no scroll runs now; the
					// initial scroll waits for RichTextBox_Loaded.
					this.nupdNrDecimals.Value = 1;
					this.nupdNrDecimals.Maximum = nrTextPointers;
					this.nupdNrDecimals.ValueChanged += NupdNrDecimals_ValueChanged;
				}

				this.tcFormulas.Visibility = Visibility.Visible;
			}
			else
			{
				this.tcFormulas.Visibility = Visibility.Hidden;
			}

			return true;
		}

		private void NupdNrDecimals_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
		{
			// Converts the one-based up-down value to the zero-based index; a null value selects
			// the first occurrence.
			this.selectedIndexTextPointer = this.nupdNrDecimals.Value == null ? 0 : (int)this.nupdNrDecimals.Value.Value - 1;
			Rect r = this.textPointers[this.selectedIndexTextPointer].GetCharacterRect(LogicalDirection.Backward);
			this.CtlRichTextBox.BringIntoView(r);
			TblFormular.Text = $"{this.selectedIndexTextPointer + 1} / {this.textPointers.Count}";
		}

		private void RichTextBox_Loaded(object sender, RoutedEventArgs e)
		{
			// Runs on Loaded so the box has been laid out before the character rectangle is
			// measured, then gives it focus so Ctrl-Up/Down reach the control.
			Rect r = this.textPointers[this.selectedIndexTextPointer].GetCharacterRect(LogicalDirection.Backward);
			this.CtlRichTextBox.BringIntoView(r);
			this.CtlRichTextBox.Focus();
			TblFormular.Text = $"{this.selectedIndexTextPointer + 1} / {this.textPointers.Count}";
		}

		/// <summary>
		/// Linear comparison by document position; CompareTo returns 0 only for the same position.
		/// </summary>
		private bool PointerExists(TextPointer nextPointer)
		{
			foreach (TextPointer pointer in this.textPointers)
			{
				if (pointer.CompareTo(nextPointer) == 0)
				{
					return true;
				}
			}

			return false;
		}

		private async Task<bool> InitGrid(object pmCellValue, int pmStarDatasetColIndex, int pmStarDatasetRowIndex)
		{
			// With more than one database the name gets a suffix, e.g. cube "Sales" in database
			// "DB1" shows "Sales (DB1)"; all null-conditional steps yield null, and null > 1 is
			// false, so a missing connector keeps the plain name.
			string fpCubeName = this._allPowerResult.StarDataset.CubeName;
			if (this._wcfConnector?.ExtendedUserInfos?.MetaData?.Databases?.Count > 1)
			{
				fpCubeName += " (" + this._allPowerResult.StarDataset.DatabaseName + ")";
			}

			TblCubeName.Text = fpCubeName;


			// Indexes Cols and Rows directly, so both positions must be within range.
			ColRowDefinition starDatasetCol = this._allPowerResult.StarDataset.Cols[pmStarDatasetColIndex];
			ColRowDefinition starDatasetRow = this._allPowerResult.StarDataset.Rows[pmStarDatasetRowIndex];

			StarUltimateColRow starUltimateCol = null;
			// The column lookup uses the cell's column index plus one while the row lookup uses
			// the row index itself; if no item exists there the matching Use flag is cleared so
			// later steps take the subset path.
			if (this._allPowerResult.TempDataSource.UltimateCols.Items.Count > pmStarDatasetColIndex + 1)
			{
				starUltimateCol = this._allPowerResult.TempDataSource.UltimateCols.Items[pmStarDatasetColIndex + 1];
				if (starUltimateCol.OtherElements != null && starUltimateCol.OtherElements.CubeId != null)
				{
					// An ultimate column that points to another cube replaces the cube caption
					// shown above.
					var otherCube = this._wcfConnector.ExtendedUserInfos.MetaData.Cubes.GetCubeByCubeId(starUltimateCol.OtherElements.CubeId);
					TblCubeName.Text = otherCube.Caption;
				}
			}
			else
			{
				this.UseUltimateCols = false;
			}

			StarUltimateColRow starUltimateRow = null;
			if (this._allPowerResult.TempDataSource.UltimateRows.Items.Count > pmStarDatasetRowIndex)
			{
				starUltimateRow = this._allPowerResult.TempDataSource.UltimateRows.Items[pmStarDatasetRowIndex];
			}
			else
			{
				this.UseUltimateRows = false;
			}


			// The collections are kept only when their flag survived, otherwise the fields stay
			// null when passed to CellInfoSDF.
			if (this.UseUltimateCols)
			{
				this.UltimateCols = this._allPowerResult.TempDataSource.UltimateCols;
			}

			if (this.UseUltimateRows)
			{
				this.UltimateRows = this._allPowerResult.TempDataSource.UltimateRows;
			}

			// Captions are kept to match StarDataCells by column and row caption further down.
			string colCaption = starDatasetCol.Caption;
			string rowCaption = starDatasetRow.Caption;

			this.CubeName = this._allPowerResult.StarDataset.CubeName;


			if (pmCellValue != null)
			{
				// Only a boxed double is formatted; any other value is shown by its ToString.
				if (pmCellValue.GetType() == typeof(double))
				{
					ECellFormat cellFormat = this._allPowerResult.StarDataset.Cols[pmStarDatasetColIndex].CellFormat;
					double temp = (double)pmCellValue;
					// Percentage is scaled here while Percentage100 is not, though both get "%":
					// 0.125 as Percentage shows " 12.5  % ", since the appendix already carries a
					// leading space.
					if (cellFormat == ECellFormat.Percentage)
					{
						temp *= 100;
					}

					pmCellValue = temp;

					// General format with the separators from LanguageHelper, so the value keeps
					// all its digits.
					string fpFormat = ((double)pmCellValue).ToString(null, LanguageHelper.NumberFormatInfo);
					this.GetFormattedCellValue(ref fpFormat, out string fpAppendix, cellFormat);
					this.TblValue.Text = $@" {fpFormat} {fpAppendix} ";
				}
				else
				{
					this.TblValue.Text = $" {pmCellValue} ";
				}
			}

			this.lcCellInfoRows = new List<CellInfoRow>();

			// One grid row per column dimension; the element comes from the column's MemIdTupel at
			// the same position i, so the tuple runs parallel to ColDimIDs, and a null tuple ends
			// the loop.
			for (int i = 0; i < this._allPowerResult.StarDataset.ColDimIDs.Length; i++)
			{
				var lcStarDim = this._starHelper.GetDimFromDimId(this._allPowerResult.StarDataset.ColDimIDs[i], true);
				lcStarDim = this._starHelper.MetaDataFromCache(lcStarDim);
				if (pmStarDatasetColIndex >= 0)
				{
					if (this._allPowerResult.StarDataset.Cols[pmStarDatasetColIndex].MemIdTupel != null)
					{
						var element = lcStarDim.GetElementById(this._allPowerResult.StarDataset.Cols[pmStarDatasetColIndex].MemIdTupel[i]);
						var info = new CellInfoRow(element, false);

						// Only the first subset is read; with ultimate columns the same ultimate
						// row is built again and attached to each column dimension row.
						if (this._allPowerResult.TempDataSource.ColSubsets.Subsets.Count > 0)
						{
							if (this.UseUltimateCols)
							{
								if (starUltimateCol != null)
								{
									var ex = await this.BuildCellExRowAsync("Col", starUltimateCol).ConfigureAwait(true);
									if (ex != null)
									{
										info.Add(ex);
										info.UltimateEx = true;
									}
								}
							}
							else
							{
								// Every exclusion and extension of every subset element is
								// attached to each column dimension row, and ColsWithEx marks the
								// row for either kind.
								foreach (StarSubsetElement subsetElement in this._allPowerResult.TempDataSource
									.ColSubsets.Subsets[0].SubsetElements)
								{
									if (subsetElement.Exclusions.Count > 0)
									{
										info.ColsWithEx = true;
										this.BuildExclusions(info, "Col", subsetElement.Exclusions);
									}

									if (subsetElement.Extensions.Count > 0)
									{
										info.ColsWithEx = true;
										this.BuildExtensions(info, "Col", subsetElement.Extensions);
									}
								}
							}
						}

						this.lcCellInfoRows.Add(info);
					}
					else
					{
						break;
					}
				}
			}

			for (int i = 0; i < this._allPowerResult.StarDataset.RowDimIDs.Length; i++)
			{
				var lcStarDim = this._starHelper.GetDimFromDimId(this._allPowerResult.StarDataset.RowDimIDs[i], true);
				lcStarDim = this._starHelper.MetaDataFromCache(lcStarDim);
				var starElement = lcStarDim.GetElementById(this._allPowerResult.StarDataset.Rows[pmStarDatasetRowIndex].MemIdTupel[i]);
				var info = new CellInfoRow(starElement, false);

				// The tooltip starts as the element text; BuildExclusions and BuildExtensions
				// append one line per entry.
				info.Tooltip = info.Element;

				if (this._allPowerResult.TempDataSource.RowSubsets.Subsets.Count > 0)
				{
					if (this.UseUltimateRows)
					{
						// starUltimateRow is non-null whenever UseUltimateRows is still true,
						// because InitGrid cleared the flag when no item existed.
						var ex = await this.BuildCellExRowAsync("Row", starUltimateRow).ConfigureAwait(true);
						if (ex != null)
						{
							info.Add(ex);
							info.UltimateEx = true;
						}
					}
					else
					{
						foreach (StarSubsetElement subsetElement in this._allPowerResult.TempDataSource.RowSubsets.Subsets[0].SubsetElements)
						{
							if (subsetElement.Exclusions.Count > 0)
							{
								// Row rows also use ColsWithEx to mark attached entries.
								info.ColsWithEx = true;
								this.BuildExclusions(info, "Row", subsetElement.Exclusions);
							}

							if (subsetElement.Extensions.Count > 0)
							{
								info.ColsWithEx = true;
								this.BuildExtensions(info, "Row", subsetElement.Extensions);
							}
						}
					}
				}

				this.lcCellInfoRows.Add(info);
			}
			
			if (this._allPowerResult.StarDataset.Slicers != null)
			{
				{
					// Separator row; its Comment labels the slicer rows that follow.
					CellInfoRow info = new CellInfoRow("  -----   ") { Comment = "ab hier Slicer" };
					this.lcCellInfoRows.Add(info);
				}
				foreach (StarElement slicerElement in this._allPowerResult.StarDataset.Slicers)
				{
					// Slicers without a dimension get no row.
					if (slicerElement.Dim != null)
					{
						var lcStarDim = this._starHelper.GetDimFromDimId(slicerElement.Dim.DimId, true);
						lcStarDim = this._starHelper.MetaDataFromCache(lcStarDim);
						var starElement = lcStarDim.GetElementById(slicerElement.ID);
						var info = new CellInfoRow(starElement, false);
						this.lcCellInfoRows.Add(info);
					}
				}
			}

			if (this._allPowerResult.TableDef.StarDataCells != null)
			{
				foreach (StarDataCell cell in this._allPowerResult.TableDef.StarDataCells)
				{
					// A data cell applies only when both its column and row captions match those
					// of the clicked cell.
					if (cell.ColCaption == colCaption && cell.RowCaption == rowCaption)
					{
						/*	SingleDataField	*/
						if (cell.ElementIds.Count == 0)
						{
							{
								CellInfoRow info = new CellInfoRow("  -----   ") { Comment = "ab hier SingleDataField" };
								this.lcCellInfoRows.Add(info);
							}
							// A data cell without element ids gets a single row for the cell
							// itself, with the localized "Without" as dimension.
							CellInfoRow row = new CellInfoRow(cell) { Element = "StarDataCell", Dimension = "Without".GetLocalized() };
							this.lcCellInfoRows.Add(row);
						}
						else
						{
							{
								CellInfoRow info = new CellInfoRow("  -----   ") { Comment = "ab hier SingleDataField" };
								this.lcCellInfoRows.Add(info);
							}
							foreach (ElementId elId in cell.ElementIds)
							{
								var lcStarDim = this._starHelper.GetDimFromDimId(elId.DimId, true);
								lcStarDim = this._starHelper.MetaDataFromCache(lcStarDim);
								var starElement = lcStarDim.GetElementById(elId.ID);
								// Linking the StarDataCell enables BtnInfo for this row and routes
								// it to ShowSDFDialog.
								var info = new CellInfoRow(starElement, true) { StarDataCell = cell };
								this.lcCellInfoRows.Add(info);
								// An element of a single data field takes the place of the earlier
								// row for the same dimension (compared by MasterId). The rows
								// before it are searched, and only the first match is removed.
								for (int k = 0; k < this.lcCellInfoRows.Count - 1; k++)
								{
									if (this.lcCellInfoRows[k].dimID == elId.DimId.MasterId)
									{
										this.lcCellInfoRows.RemoveAt(k);
										break;
									}
								}
							}
						}
					}
				}
			}

			// List<T> raises no change notifications, so the list is complete before it is bound.
			this.CtlDataGrid.ItemsSource = this.lcCellInfoRows;
			return true;
		}

		/// <summary>
		/// Each extension adds a tooltip line such as "Col[+] name" and one CellExRow; the
		/// dimension is not passed through MetaDataFromCache here, so missing elements give "??".
		/// </summary>
		private void BuildExtensions(CellInfoRow info, string ColOrRow, StarSubsetElementExtensions extensions)
		{
			foreach (StarSubsetElementExtension extension in extensions)
			{
				var lcStarDim = this._starHelper.GetDimFromDimId(extension.DimId, true);
				string name = GetNameFromDim(lcStarDim, extension);
				info.Tooltip += "\n" + ColOrRow + "[+] " + name;
				CellExRow exRow = new CellExRow { ColOrRow = ColOrRow, Element = name, ExclusionOrExtension = "Extension" };
				info.Add(exRow);
			}
		}

		/// <summary>
		/// Each exclusion adds a tooltip line such as "Row[-] name" and one CellExRow; missing
		/// elements give "--".
		/// </summary>
		private void BuildExclusions(CellInfoRow info, string ColOrRow, StarSubsetElementExclusions exclusions)
		{
			foreach (var exclusion in exclusions)
			{
				var lcStarDim = this._starHelper.GetDimFromDimId(exclusion.DimId, true);
				string name = GetNameFromDim(lcStarDim, exclusion);
				info.Tooltip += "\n" + ColOrRow + "[-] " + name;
				CellExRow exRow = new CellExRow { ColOrRow = ColOrRow, Element = name, ExclusionOrExtension = "Exclusion" };
				info.Add(exRow);
			}
		}

		/// <summary>
		/// Returns null when the ultimate item sets nothing, so callers attach a row only if at
		/// least one setting is present.
		/// </summary>
		private async Task<CellExRow> BuildCellExRowAsync(string ColOrRow, StarUltimateColRow pmUltimateCol)
		{
			bool createRow = false;

			CellExRow cellExRow = new CellExRow { ColOrRow = ColOrRow, Caption = pmUltimateCol.Caption };

			if (pmUltimateCol.OtherElements != null)
			{
				// A new CubeId is built from ID and DatabaseCaption only, and looked up in the
				// main page metadata.
				CubeId cubeId = new CubeId
				{
					ID = pmUltimateCol.OtherElements.CubeId.ID,
					DatabaseCaption = pmUltimateCol.OtherElements.CubeId.DatabaseCaption
				};
				StarCube cube = this._starMainPage.MetaData.Cubes.GetCubeByCubeId(cubeId);
				// The cube column is filled only when the other cube differs from the cell's cube.
				if (!cube.Caption.Equals(CubeName))
				{
					cellExRow.Cube = cube.Caption;
				}
				foreach (ElementId eId in pmUltimateCol.OtherElements.ElementIds)
				{
					var lcStarDim = cube.DimByID(eId.DimId);
					// Dimensions without loaded elements are fetched from the server first, with a
					// wait cursor meanwhile.
					if (lcStarDim.Elements == null)
					{
						Mouse.OverrideCursor = Cursors.Wait;
						lcStarDim = await this._wcfConnector.StarHelper.AssureMetaData(lcStarDim).ConfigureAwait(true);
						Mouse.OverrideCursor = null;
					}

					var element = lcStarDim.GetElementById(eId.ID);
					// Captions are joined with " / ": elements "Jan" and "Plan" give "Jan / Plan";
					// appending to the initial null string acts like appending to an empty one,
					// and an unknown element falls back to its raw ID.
					if (cellExRow.OtherElements != null)
					{
						cellExRow.OtherElements += " / ";
					}

					if (element != null)
					{
						cellExRow.OtherElements += element.Caption;
					}
					else
					{
						cellExRow.OtherElements += eId.ID;
					}
				}

				createRow = true;
			}

			if (pmUltimateCol.PeriodOption != EPLanravanPeriodOption._NONE)
			{
				// The period option is shown by its first enum name, localized.
				cellExRow.PeriodOption = CalvoVia.Functions.EnumUtils.FirstName(pmUltimateCol.PeriodOption).GetLocalized();
				createRow = true;
			}

			// Offsets appear only when non-zero, as plain integers.
			if (pmUltimateCol.PeriodOffset != 0)
			{
				cellExRow.PeriodOffset = $"{pmUltimateCol.PeriodOffset}";
				createRow = true;
			}

			if (pmUltimateCol.YearOffset != 0)
			{
				cellExRow.YearOffset = $"{pmUltimateCol.YearOffset}";
				createRow = true;
			}

			// The id is resolved in the view of the first column or row dimension; the row is
			// created even when no element is found and the caption stays empty.
			if (!string.IsNullOrEmpty(pmUltimateCol.DatasetId))
			{
				string viewId;
				if (ColOrRow == "Col")
				{
					viewId = this._allPowerResult.StarDataset.ColDimIDs[0].ViewId;
				}
				else
				{
					viewId = this._allPowerResult.StarDataset.RowDimIDs[0].ViewId;
				}

				StarElement element = this._starHelper.GetStarElement(pmUltimateCol.DatasetId, viewId, this._allPowerResult.StarDataset
					.DatabaseName);
				if (element != null)
				{
					cellExRow.DatasetId = element.Caption;
				}

				createRow = true;
			}

			if (!string.IsNullOrEmpty(pmUltimateCol.VariableId))
			{
				string viewId;
				if (ColOrRow == "Col")
				{
					viewId = this._allPowerResult.StarDataset.ColDimIDs[0].ViewId;
				}
				else
				{
					viewId = this._allPowerResult.StarDataset.RowDimIDs[0].ViewId;
				}

				StarElement element = this._starHelper.GetStarElement(pmUltimateCol.VariableId, viewId, this._allPowerResult.StarDataset
					.DatabaseName);
				if (element != null)
				{
					cellExRow.VariableId = element.Caption;
				}

				createRow = true;
			}

			return createRow ? cellExRow : null;
		}

		/// <summary>
		/// Linear search by ElementId; "--" marks both unloaded elements and a missing match.
		/// </summary>
		private string GetNameFromDim(StarDim lcStarDim, StarSubsetElementExclusion ex)
		{
			if (lcStarDim.Elements == null)
			{
				return "--";
			}

			foreach (StarElement starElement in lcStarDim.Elements)
			{
				if (starElement.ID == ex.ElementId)
				{
					return starElement.Caption;
				}
			}

			return "--";
		}

		/// <summary>
		/// Same search as for exclusions, with "??" as the marker.
		/// </summary>
		private string GetNameFromDim(StarDim lcStarDim, StarSubsetElementExtension ex)
		{
			if (lcStarDim.Elements != null)
			{
				foreach (StarElement starElement in lcStarDim.Elements)
				{
					if (starElement.ID == ex.ElementId)
					{
						return starElement.Caption;
					}
				}
			}

			return "??";
		}

		/// <summary>
		/// Defaults to "N2"; the dataset's decimals override it and the column or row decimals
		/// override both, e.g. dataset 0 and column 3 give "N3"; a null operand makes the lifted
		/// "&gt; -1" false, keeping the earlier choice.
		/// </summary>
		private string FormatString(ColRowDefinition pmColRowdef, StarDataset pmStarDataset)
		{
			string fmFormat = "N2";

			if (pmStarDataset?.NumberDecimals > -1)
			{
				fmFormat = $"N{pmStarDataset.NumberDecimals}";
			}

			if (pmColRowdef?.NrDecimals > -1)
			{
				fmFormat = $"N{pmColRowdef.NrDecimals}";
			}

			return fmFormat;
		}

		/// <summary>
		/// pmNumber is kept except for timestamp formats, which blank it and show the current date
		/// or time instead; formats not listed leave no appendix.
		/// </summary>
		private void GetFormattedCellValue(ref string pmNumber, out string pmAppendix, ECellFormat pmCellFormat)
		{
			pmAppendix = "";

			switch (pmCellFormat)
			{
				case ECellFormat.TimestampDate:
					pmNumber = "";
					pmAppendix = DateTime.Now.ToShortDateString();
					break;
				case ECellFormat.TimestampDateTime:
					pmNumber = "";
					pmAppendix = DateTime.Now.ToString(CultureInfo.CurrentCulture);
					break;
				case ECellFormat.TimestampTime:
					pmNumber = "";
					pmAppendix = DateTime.Now.ToShortTimeString();
					break;
				case ECellFormat.Percentage:
				case ECellFormat.Percentage100:
					pmAppendix = "%";
					break;
				case ECellFormat.InMrdDollar:
					pmAppendix = @"Mrd".GetLocalized() + @" $";
					break;
				case ECellFormat.InMrdEuro:
					pmAppendix = @"Mrd".GetLocalized() + @" €";
					break;
				case ECellFormat.InMrdPound:
					pmAppendix = @"Mrd".GetLocalized() + " £";
					break;
				case ECellFormat.InMrdSfr:
					pmAppendix = @"Mrd".GetLocalized() + " sFr";
					break;
				case ECellFormat.Dollar:
					pmAppendix = "$";
					break;
				case ECellFormat.Euro:
					pmAppendix = "€";
					break;
				case ECellFormat.GBP:
					pmAppendix = "GBP";
					break;
				case ECellFormat.InMioDollar:
					pmAppendix = @"Mio".GetLocalized() + " $";
					break;
				case ECellFormat.InMioPound:
					pmAppendix = @"Mio".GetLocalized() + " £";
					break;
				case ECellFormat.InMioEuro:
					pmAppendix = @"Mio".GetLocalized() + " €";
					break;
				case ECellFormat.InMioSfr:
					pmAppendix = @"Mio".GetLocalized() + " sFr";
					break;
				case ECellFormat.Pound_Sterling:
					pmAppendix = "£";
					break;
				case ECellFormat.SFr:
					pmAppendix = "CHF";
					break;
				case ECellFormat.InKSfr:
					pmAppendix = @"Tsd".GetLocalized() + " CHF";
					break;
				case ECellFormat.InMSfr:
					pmAppendix = @"Mio".GetLocalized() + " CHF";
					break;
				case ECellFormat.InBSfr:
					pmAppendix = @"Mrd".GetLocalized() + " CHF";
					break;
				case ECellFormat.InKDollar:
					pmAppendix = @"Tsd".GetLocalized() + " $";
					break;
				case ECellFormat.InKEuro:
					pmAppendix = @"Tsd".GetLocalized() + " €";
					break;
				case ECellFormat.InKPound:
					pmAppendix = @"Tsd".GetLocalized() + " £";
					break;
				case ECellFormat.InKSfr2:
					pmAppendix = @"Tsd".GetLocalized() + " sFr";
					break;
				case ECellFormat.SFr_4p:
					pmAppendix = "sFr";
					break;
			}

			// The leading space separates the unit from the number.
			if (!string.IsNullOrEmpty(pmAppendix))
			{
				pmAppendix = " " + pmAppendix;
			}
		}

		private void CtlDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Enabled only for rows with a Liste or a StarDataCell, the same cases BtnInfo_Click
			// and the double-click handle, with Liste taking precedence.
			this.BtnInfo.IsEnabled = false;
			var info = this.CtlDataGrid.SelectedItem as CellInfoRow;
			if (info != null)
			{
				if (info.Liste != null || info.StarDataCell != null)
				{
					this.BtnInfo.IsEnabled = true;
				}
			}
		}

		private void CtlDataGrid_AutoGeneratedColumns(object sender, EventArgs e)
		{
			this.CtlDataGrid.Columns[8].Visibility = Visibility.Hidden;
			this.CtlDataGrid.Columns[9].Visibility = Visibility.Hidden;

			if (this.UseUltimateCols)
			{
				// An ultimate axis hides its own exclusion column (6 for columns, 7 for rows) and
				// shows column 8 instead.
				this.CtlDataGrid.Columns[6].Visibility = Visibility.Hidden;
				this.CtlDataGrid.Columns[8].Visibility = Visibility.Visible;
			}

			if (this.UseUltimateRows)
			{
				this.CtlDataGrid.Columns[7].Visibility = Visibility.Hidden;
				this.CtlDataGrid.Columns[8].Visibility = Visibility.Visible;
			}
		}

		private void CtlDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			var info = this.CtlDataGrid.SelectedItem as CellInfoRow;
			if (info != null)
			{
				if (info.Liste != null)
				{
					this.ShowInfoDialog(info);
				}
				else if (info.StarDataCell != null)
				{
					this.ShowSDFDialog(info);
				}
			}
		}

		private void ShowInfoDialog(CellInfoRow infoRow)
		{
			CellInfoDetail infoDetail = new CellInfoDetail(infoRow.Liste);
			DialogPar par = new DialogPar
			{
				Content = infoDetail,
				DialogType = DialogType.CloseOnly,
				CanDownSize = false,
				CanMaximize = false,
				Width = infoDetail.CalculateWidth(),
				Height = infoDetail.CalculateHeight()
			};
			// The task is not awaited, so CtlDataGrid.Focus runs as soon as
			// ShowDialogWithResultAsync returns it.
			this._dialogService.ShowDialogWithResultAsync(par).ConfigureAwait(true);
			this.CtlDataGrid.Focus();
		}

		private void ShowSDFDialog(CellInfoRow infoRow)
		{
			// The cube is matched by ID and by the dataset's database name, because cube ids
			// repeat across databases.
			StarCube cube = this._starHelper.AllStarCubes.Find(c => (c.CubeId.ID == infoRow.StarDataCell.CubeId.ID) && (c.CubeId.DatabaseCaption == this._allPowerResult.StarDataset.DatabaseName));

			// Unlike CellInfoDetail, this dialog gets a fixed 700 by 300 size.
			CellInfoSDF infoDetail = new CellInfoSDF(infoRow, this.colIndex, this.rowIndex, this.StarDataset, this.UseUltimateCols, this.UseUltimateRows, this.UltimateCols, this.UltimateRows, this.TableDef, cube.Caption);
			DialogPar par = new DialogPar
			{
				Content = infoDetail,
				DialogType = DialogType.CloseOnly,
				CanDownSize = false,
				CanMaximize = false,
				Width = 700,
				Height = 300
			};
			this._dialogService.ShowDialogWithResultAsync(par).ConfigureAwait(true);
			this.CtlDataGrid.Focus();
		}

		private void BtnInfo_Click(object sender, RoutedEventArgs e)
		{
			var info = this.CtlDataGrid.SelectedItem as CellInfoRow;
			if (info != null)
			{
				if (info.Liste != null)
				{
					this.ShowInfoDialog(info);
				}
				else if (info.StarDataCell != null)
				{
					this.ShowSDFDialog(info);
				}
			}
		}

		public int CalculateWidth()
		{
			// Adds 70 to the desired widths of the generated columns, so it gives a useful result
			// only after the columns exist.
			int width = 70;
			foreach (DataGridColumn column in this.CtlDataGrid.Columns)
			{
				width += (int)column.Width.DesiredValue;
			}

			return width;
		}

		public int CalculateHeight()
		{
			// 32 per grid row plus 240, e.g. 5 rows give 400; requires InitGrid to have filled
			// lcCellInfoRows.
			return this.lcCellInfoRows.Count * 32 + 240;
		}

		private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var tabControlSender = sender as TabControl;
			if (tabControlSender != null)
			{
				// Tab index 1 holds the formula text; the up-down is enabled there only when
				// occurrences were highlighted.
				if (tabControlSender.SelectedIndex == 1)
				{
					this.nupdNrDecimals.IsEnabled = this.textPointers.Count > 0;
				}
				else
				{
					this.nupdNrDecimals.IsEnabled = false;
				}
			}
		}
	}
}
