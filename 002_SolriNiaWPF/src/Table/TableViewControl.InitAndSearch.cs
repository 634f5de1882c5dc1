namespace SolriNia.WPF.Table
{
    using static CalvoVia.AllPower.StarAnalysisOptions;
    using Syncfusion.Windows.Controls.Cells;
    using SolriNia.WPF.Helpers;
    using SolriNia.WPF.Models;
    using BelveRio.Helpers;
    using BelveRio.Infrastructure;
    using VelnoNia;
    using VelnoNia.CtrlInterfaces;
    using VelnoNia.Factories;
    using PrinoVia.Helpers;
    using CalvoVia;
    using CalvoVia.AllPower;
    using CalvoVia.Controls.Table;
    using CalvoVia.Project;
    using Syncfusion.Windows.Controls.Grid;
    using Syncfusion.Windows.Shared;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using GalmeVo.WPF.Localization;
    using maps = DevExpress.Map;
    using System.Threading.Tasks;
    using Syncfusion.Windows.Controls.Input;
    using Syncfusion.Windows.Tools.Controls;
    using Syncfusion.PdfExport;
    using Syncfusion.Linq;
    using GalmeVo.WPF.Presentation;
    using Syncfusion.UI.Xaml.Grid.Cells;
    using Syncfusion.Pdf;
    using Syncfusion.Data;
    using System.Data;
    using System.Windows.Media.Animation;
    using static SolriNia.WPF.Table.TableViewControl;

    /// <summary>Interaction logic for TableViewControl.xaml</summary>
    public partial class TableViewControl : UserControl, IDisposable, ITableViewControl, ITreeNavigator
    {
        /// <summary>
        /// Stores the result and helpers, then builds the view. The thousand-separator setting for
        /// popups comes from the map definition first and then the graph definition. Plain tables
        /// set it later in InitOlap, so the two never overwrite each other.
        /// </summary>
        public async Task<string> Init(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, QueryHelper pmQueryHelper, bool isGraphPopup = false, bool isMapPopup = false, List<double> rangeStops = null, List<System.Windows.Media.Color> rangeColors = null, int IndexKeyFigure = 0)
        {

            IsGraphPopup = isGraphPopup;
            IsMapPopup = isMapPopup;

            if (isGraphPopup || isMapPopup)
            {
                if (pmAllPowerResult?.MapDef != null)
                {
                    LanguageHelper.SetHideThousandSeparator(pmAllPowerResult.MapDef.HideThousandSeparator);
                }
                else if (pmAllPowerResult?.GraphDef != null)
                {
                    LanguageHelper.SetHideThousandSeparator(pmAllPowerResult.GraphDef.HideThousandSeparator);
                }
            }

            // PatchTableDef runs before the result is stored, so the table definition is adjusted
            // before InitLocally reads it.
            PatchTableDef(pmAllPowerResult, isGraphPopup || isMapPopup, rangeStops, rangeColors, IndexKeyFigure);

            rtAllPowerResult = pmAllPowerResult;
            rtStarHelper = pmStarHelper;
            rtQueryHelper = pmQueryHelper;

            return await InitLocally();
        }

        // second copy of TableViewControl.InitLocally: the copy in TableViewControl.InitLocally.cs is kept
#if SECOND_COPY
        /// <summary>
        /// Builds the view from the stored result. A flat table shown as a single data field is
        /// first collapsed into a short text, then layout is applied, and after that the
        /// multidimensional or tabular grid is built. It returns an error text, or an empty string
        /// on success.
        /// </summary>
        private async Task<string> InitLocally()
        {
            string initResult = "";

            if (rtAllPowerResult.ServerResult == EServerResult.TableResult
                && rtAllPowerResult.TableDef != null
                && rtAllPowerResult.TableDef.ShowTableAsDataField
                && rtAllPowerResult.TableDef.Hierarchie == PresTableDef.EHierarchie.None)
            {

                EnumHelper.EnumStringStyle enumStringStyle = EnumHelper.EnumStringStyle.valueOrNameAndValue;
                switch (rtAllPowerResult.TableDef.TableAsDataFieldStyle)
                {
                    case EPresTableDef_TableAsDataFieldStyle.valueAndText:
                        enumStringStyle = EnumHelper.EnumStringStyle.valueAndName;
                        break;
                    case EPresTableDef_TableAsDataFieldStyle.valueOrText:
                        enumStringStyle = EnumHelper.EnumStringStyle.valueOrName;
                        break;
                    case EPresTableDef_TableAsDataFieldStyle.valueOrValueAndText:
                        enumStringStyle = EnumHelper.EnumStringStyle.valueOrNameAndValue;
                        break;
                }

                StringBuilder sb = new StringBuilder();
                // Cells are visited row, then column, then key figure. Only key figures within one
                // cell are separated by ';', so values from neighbouring cells are joined with
                // nothing between them. Empty numeric cells (c_EmptyDataDouble) and empty text
                // cells add nothing.
                for (int r = 0; r < rtAllPowerResult.StarDataset.Rows.Length; r++)
                {
                    for (int c = 0; c < rtAllPowerResult.StarDataset.Cols.Length; c++)
                    {
                        for (int k = 0; k < rtAllPowerResult.StarDataset.Keyfigures.Count; k++)
                        {
                            if (k > 0)
                            {
                                sb.Append(";");
                            }
                            if (!rtAllPowerResult.StarDataset.TextCube && rtAllPowerResult.StarDataset.DataCells[c, r, k] != CalvoVia.Helpers.LanravanException.c_EmptyDataDouble)
                            {
                                sb.Append(LanravanDataPoints.ConvertStarDataValueToString(c, k, rtAllPowerResult.StarDataset.DataCells[c, r, k], rtAllPowerResult.StarDataset, enumStringStyle));
                            }
                            else if (rtAllPowerResult.StarDataset.TextCube && !string.IsNullOrEmpty(rtAllPowerResult.StarDataset.DataCellsText[c, r, k]))
                            {
                                sb.Append(LanravanDataPoints.ConvertStarDataValueToString(c, k, rtAllPowerResult.StarDataset.DataCellsText[c, r, k], rtAllPowerResult.StarDataset, enumStringStyle));
                            }
                        }
                    }
                }
                TableShortInfoText = sb.ToString();
            }


            InitByTableDef();

            // The short info text is only filled here when the data-field branch left it empty.
            // Warnings take priority over the row and column counts, with server warnings first,
            // then client warnings.
            if (string.IsNullOrEmpty(TableShortInfoText))
            {

                // Tables that reload all items on hierarchy expansion stop here and show a loading
                // text, without building any grid.
                if (rtAllPowerResult.ServerResult == EServerResult.TableResult
                        && rtAllPowerResult.TableDef != null
                        && rtAllPowerResult.TableDef.ReloadAllItems
                        && rtAllPowerResult.TableDef.Hierarchie != PresTableDef.EHierarchie.None)
                {
                    TblTitle.Text = rtAllPowerResult.TableDef.Title;

                    TableShortInfoText = EnumHelper.GetLocalizedText("Loading");

                    return initResult;
                }
                if (rtAllPowerResult.ServerResult == EServerResult.TableResult
                        && rtAllPowerResult.TableDef != null
                        && rtAllPowerResult.TableDef.Hierarchie == PresTableDef.EHierarchie.LowestVisibleObject_WithHierarchieChild
                        && rtAllPowerResult.TempDataSource?.AnalysisOptions is Net_TableAnalysisData net_TableAnalysisData
                        && net_TableAnalysisData.HierarchyInfo != null
                        )
                {
                    // This hierarchy layout starts collapsed and returns without building a grid,
                    // showing only the date of the last change when one exists.
                    isHierarchyExpandAll = false;
                    if (net_TableAnalysisData.HierarchyInfo.LastChangedDate != null)
                        TableShortInfoText = net_TableAnalysisData.HierarchyInfo.LastChangedDate.ToShortDateString();

                    return initResult;

                }
                TableShortInfoText = "";
                if (rtAllPowerResult.TableDef?.ServerWarnings.Count > 0)
                    TableShortInfoText += rtAllPowerResult.TableDef.ServerWarnings[0];
                else if (rtAllPowerResult.TableDef?.ClientWarnings.Count > 0)
                    TableShortInfoText += rtAllPowerResult.TableDef.ClientWarnings[0];
                else
                    TableShortInfoText += $"RowCount: {(_model?.RowCount.ToString() ?? "no row")} | ColCount: {(_model?.ColCount.ToString() ?? "no col")}";
            }

            // Hierarchy None, and any kind other than Multidimensional or Tabular, builds no grid
            // and returns an empty result.
            if (rtAllPowerResult.TableDef != null)
            {
                if (rtAllPowerResult.TableDef.Hierarchie == PresTableDef.EHierarchie.Multidimensional)
                {
                    initResult = InitOlap();
                }
                else if (rtAllPowerResult.TableDef.Hierarchie == PresTableDef.EHierarchie.Tabular)
                {
                    initResult = InitRelational();
                }

            }
            else
            {
                string message = EnumHelper.GetLocalizedText("MsgNoTableDefDataReadError");
                string caption = EnumHelper.GetLocalizedText("ErrorTitle");

                await rtDialogService.ShowMessageAsync(message, caption, DialogIcon.warning);
                initResult = message + Environment.NewLine + caption;
            }

            return initResult;
        }
#endif

        private void InitByTableDef()
        {
            PresTableDef presTableDef = rtAllPowerResult?.TableDef;

            if (presTableDef != null)
            {

                TableViewGrid.Background = new SolidColorBrush(Colors.White);
                if (presTableDef.Appearance?.isEmpty == false && !rtAllPowerResult.TableDef.Appearance.BackColor.isEmpty)
                {
                    TableViewGrid.Background = GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TableDef.Appearance.BackColor);
                }
                bool HasHorScrollbar = presTableDef.ShowHorizontalScrollbar || isPreview;
                // Scrolling and scrollbars are always off when the table is shown as a single data
                // field. A horizontal scrollbar is also forced on in preview mode.
                CtlScrollViewer.CanContentScroll = (HasHorScrollbar || presTableDef.ShowVerticalScrollbar || presTableDef.CanContentScroll) && !presTableDef.ShowTableAsDataField;
                CtlScrollViewer.HorizontalScrollBarVisibility = HasHorScrollbar && !presTableDef.ShowTableAsDataField ? ScrollBarVisibility.Visible : ScrollBarVisibility.Hidden;
                CtlScrollViewer.VerticalScrollBarVisibility = presTableDef.ShowVerticalScrollbar && !presTableDef.ShowTableAsDataField ? ScrollBarVisibility.Visible : ScrollBarVisibility.Hidden;
            }

            if (!string.IsNullOrEmpty(rtAllPowerResult?.TempDataSource?.AnalysisOptions?.MarkedColId))
            {
                string[] markedColIds = rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedColId.Split('|');
                string markedColId = markedColIds[0];

                // A marked-cell sort column is only kept when DataOptions asks for ascending or
                // descending order. Otherwise the sort column is reset to 0, which turns off
                // sorting by the marked cell.
                if (rtSortRowsStarDatasetColNumber > 0)
                {
                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(EPLanravanDataOption.markedCellSort_desc))
                    {
                        rtSortRowsAscending = false;
                    }
                    else if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(EPLanravanDataOption.markedCellSort_asc))
                    {
                        rtSortRowsAscending = true;
                    }
                    else
                    {
                        rtSortRowsStarDatasetColNumber = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first column whose first member id matches, or -1.
        /// </summary>
        private int StarDatasetColIndex(string pmMemId)
        {
            for (int c = 0; c < rtAllPowerResult.StarDataset.Cols.Length; c++)
            {
                if (rtAllPowerResult.StarDataset.Cols[c].MemIdTupel[0].Equals(pmMemId))
                {
                    return c;
                }
            }
            return -1;
        }

        public TableDefHelper TableDefHelper
        {
            get { return rtTableDefHelper; }
        }

        public bool IsTextCube
        {
            get
            {
                return rtAllPowerResult != null &&
                    rtAllPowerResult.StarDataset != null &&
                       rtAllPowerResult.StarDataset.TextCube;
            }
        }

        /// <summary>
        /// Builds the grid for multidimensional results. QueryCellInfo is detached first and only
        /// attached again at the end, so that cell queries do not run against a model that is only
        /// partly built.
        /// </summary>
        private string InitOlap(bool reloadFromAllPower = true)
        {
            Logger.Log("START InitOlap DocumentName:'" + rtAllPowerResult.StarDataset.DocumentName + "'");
            // QueryCellInfo and the CurrentCellPreviewKeyDown handler are removed before being
            // added, which keeps repeated initialisation from attaching them twice.
            // PreviewKeyDown, KeyDown and MouseMove are removed before being added as well.
            CellGrid.Model.QueryCellInfo -= this.QueryCellInfo;
            CellGrid.PreviewKeyDown -= this.CellGrid_PreviewKeyDownAsync;
            CellGrid.PreviewKeyDown += this.CellGrid_PreviewKeyDownAsync;
            if (rtAllPowerResult.TableDef != null)
            {
                if (!rtAllPowerResult.TableDef.HideCol1 && rtAllPowerResult.TableDef.ShowTooltip)
                {
                    CellGrid.MouseMove -= this.CellGridOnMouseMove;
                    CellGrid.MouseMove += this.CellGridOnMouseMove;
                }
                if (!IsGraphPopup && !IsMapPopup)
                {
                    LanguageHelper.SetHideThousandSeparator(rtAllPowerResult.TableDef.HideThousandSeparator);
                }
            }

            CellGrid.KeyDown -= this.CellGrid_KeyDown;
            CellGrid.KeyDown += this.CellGrid_KeyDown;



            CellGrid.CurrentCellPreviewKeyDown -= this.CellGrid_CurrentCellPreviewKeyDown;
            CellGrid.CurrentCellPreviewKeyDown += this.CellGrid_CurrentCellPreviewKeyDown;




            string result = "";
            try
            {
                rtColKeyFixedKeyDictionary = TableHelper.InitColKeyFixedKeyDictionary(rtAllPowerResult);

                rtDocumentViewControl?.SetTitle(rtAllPowerResult, TblTitle, tbPdfTitle, vbImage, bImagePreviewRect);
                rtDocumentViewControl?.SetOptionsText(rtAllPowerResult, tbOptionsText);
                rtDocumentViewControl?.SetFootnote(rtAllPowerResult, tbFooter, tbPdfFooter);

                if (rtAllPowerResult.ServerResult == EServerResult.TableResult)
                {
                    // The number of summary rows has to be known before the double array is built,
                    // because GetCellArrayFromAllPowerData reserves room for them.
                    rtAdditionalInfosRowsCount = GetAdditionalInfosRowCount();

                    if (reloadFromAllPower)
                    {
                        // A text array is needed for text cubes and for ultimate rows or columns.
                        // A double array is only built for numeric cubes.
                        if (IsTextCube || (rtAllPowerResult.TempDataSource?.UseUltimateCols ?? false) || (rtAllPowerResult.TempDataSource?.UseUltimateRows ?? false))
                        {
                            rtStringArray = LanravanDataPoints.GetCellArrayTextFromAllPowerData(rtAllPowerResult);
                        }

                        if (!IsTextCube)
                        {
                            rtDoubleArray = LanravanDataPoints.GetCellArrayFromAllPowerData(rtAllPowerResult, rtAdditionalInfosRowsCount, IsMapPopup);
                            if (rtAdditionalInfosRowsCount > 0)
                            {
                                PimpUpDoubleArray();
                            }
                        }
                    }

                    rtTableDefHelper = new TableDefHelper(this);

                    rtAggregatedRowAppearanceIndexes = new List<int>();

                    CreateOlapCellGridModel();
                    AdjustCellGridModel();
                    HasComments = rtAllPowerResult?.StarDataset?.CommentText?.Count > 0;
                    GridTooltipService.SetShowTooltips(CellGrid, true);

                    Logger.LogDebug("-> SetTableStyle");
                    SetTableStyle();
                    Logger.LogDebug("<- SetTableStyle");


                }



                // When an exception is thrown, QueryCellInfo stays detached and the error message
                // is returned.
                CellGrid.Model.QueryCellInfo += this.QueryCellInfo;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                result = ex.Message;
            }
            Logger.Log("END InitOlap");
            return result;
        }


        /// <summary>
        /// F2 acts like a click on the current cell. When the grid has no current cell (-1/-1), the
        /// last position recorded by the cell-moved handler is used once and then cleared.
        /// keyF2Pressed is set only while the click runs, so the click handler can tell it came
        /// from the keyboard.
        /// </summary>
        private void CellGrid_CurrentCellPreviewKeyDown(object sender, GridCellKeyEventArgs args)
        {
            if (args.Key == Key.F2 && CellGrid.CurrentCell != null)
            {
                if (CellGrid.CurrentCell.RowIndex == -1 && CellGrid.CurrentCell.ColumnIndex == -1)
                {
                    if (CellGrid_CurrentCellMovedRowIndex != -1 && CellGrid_CurrentCellMovedColumnIndex != -1)
                    {
                        keyF2Pressed = true;
                        CellGridCellClick(this, new GridCellClickEventArgs(CellGrid_CurrentCellMovedRowIndex, CellGrid_CurrentCellMovedColumnIndex, 1, null, null));
                        keyF2Pressed = false;

                        CellGrid_CurrentCellMovedRowIndex = -1;
                        CellGrid_CurrentCellMovedColumnIndex = -1;
                    }
                }
                else
                {
                    keyF2Pressed = true;
                    CellGridCellClick(this, new GridCellClickEventArgs(CellGrid.CurrentCell.RowIndex, CellGrid.CurrentCell.ColumnIndex, 1, null, null));
                    keyF2Pressed = false;
                }

            }
        }

        /// <summary>
        /// Fills the summary rows of rtDoubleArray after the data rows. The first summary slot is
        /// Rows.Length + 1, and the enabled kinds take consecutive slots in the fixed order sum,
        /// average, min, max, count. Example: with 10 rows and only sum and max enabled, sum goes
        /// to index 11 and max to index 12.
        /// </summary>
        private void PimpUpDoubleArray()
        {

            try
            {
                // The slot order here has to match the order GetAdditionalInfosRowCount counts in,
                // so that the grid builder sees the same number of extra rows.
                int addInfoIndex = 0;
                if (rtAllPowerResult.StarDataset.Rows != null)
                {
                    addInfoIndex = rtAllPowerResult.StarDataset.Rows.Length + 1;
                }

                int summaryIndex = 0;
                if (rtAllPowerResult.TableDef.ShowSpecialSummary)
                {
                    summaryIndex = addInfoIndex++;
                }

                int avgIndex = 0;
                if (rtAllPowerResult.TableDef.ShowSpecialAverage)
                {
                    avgIndex = addInfoIndex++;
                }

                int minIndex = 0;
                if (rtAllPowerResult.TableDef.ShowSpecialMin)
                {
                    minIndex = addInfoIndex++;
                }

                int maxIndex = 0;
                if (rtAllPowerResult.TableDef.ShowSpecialMax)
                {
                    maxIndex = addInfoIndex++;
                }

                int countIndex = 0;
                if (rtAllPowerResult.TableDef.ShowSpecialCount)
                {
                    countIndex = addInfoIndex++;
                }


                for (int col = 0; col < rtDoubleArray.GetLength(0); col++)
                {
                    for (int k = 0; k < rtDoubleArray.GetLength(2); k++)
                    {

                        // The running sum covers the rows up to the current one. The average slot
                        // is rewritten on every row and only holds the final average once the last
                        // row has been added.
                        double sum = 0;
                        if (rtAllPowerResult.StarDataset.Rows != null)
                        {
                            for (int row = 0; row < rtAllPowerResult.StarDataset.Rows.Length; row++)
                            {
                                sum += rtDoubleArray[col, row, k];

                                if (rtAllPowerResult.TableDef.ShowSpecialSummary)
                                {
                                    // The sum slot is added to rather than assigned, so it depends
                                    // on that slot starting at zero in the array produced by
                                    // GetCellArrayFromAllPowerData.
                                    rtDoubleArray[col, summaryIndex, k] += rtDoubleArray[col, row, k];
                                }

                                if (rtAllPowerResult.TableDef.ShowSpecialAverage)
                                {
                                    // The divisor is DataRows.Count rather than Rows.Length, so
                                    // the average divides by whatever count DataRows holds. An
                                    // empty DataRows gives a division by zero, which for doubles
                                    // produces Infinity or NaN rather than an exception.
                                    rtDoubleArray[col, avgIndex, k] = sum / rtAllPowerResult.StarDataset.DataRows.Count;
                                }

                                if (rtAllPowerResult.TableDef.ShowSpecialMin)
                                {
                                    // The first row seeds min and max so that a zero left in the
                                    // slot is not taken as an extremum. Example: for values 5, 3,
                                    // 8 the min ends at 3, not 0.
                                    if (row == 0)
                                    {
                                        rtDoubleArray[col, minIndex, k] = rtDoubleArray[col, row, k];
                                    }
                                    rtDoubleArray[col, minIndex, k] = Math.Min(rtDoubleArray[col, minIndex, k], rtDoubleArray[col, row, k]);
                                }

                                if (rtAllPowerResult.TableDef.ShowSpecialMax)
                                {
                                    if (row == 0)
                                    {
                                        rtDoubleArray[col, maxIndex, k] = rtDoubleArray[col, row, k];
                                    }
                                    rtDoubleArray[col, maxIndex, k] = Math.Max(rtDoubleArray[col, maxIndex, k], rtDoubleArray[col, row, k]);
                                }
                            }


                            if (rtAllPowerResult.TableDef.ShowSpecialCount)
                            {
                                // Count is the number of rows, including rows whose cells are
                                // empty.
                                rtDoubleArray[col, countIndex, k] = rtAllPowerResult.StarDataset.Rows.Length;
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log("PimpUpDoubleArray Exception = " + ex.Message);
            }
        }

        /// <summary>
        /// Returns how many summary rows (sum, average, min, max, count) follow the data rows. It
        /// gives 0 for ultimate columns, text cubes and any hierarchy other than None, because
        /// summaries are only computed for flat numeric tables.
        /// </summary>
        private int GetAdditionalInfosRowCount()
        {
            int nrSpecials = 0;
            if (rtAllPowerResult.TableDef == null)
                return 0;

            // TempDataSource and StarDataset are dereferenced without null checks, so they must be
            // set whenever TableDef is present.
            if (!rtAllPowerResult.TempDataSource.UseUltimateCols && !rtAllPowerResult.StarDataset.TextCube)
            {
                if (rtAllPowerResult.TableDef?.Hierarchie == PresTableDef.EHierarchie.None)
                {
                    PresTableDef presTableDef = rtAllPowerResult.TableDef;
                    if (presTableDef != null)
                    {
                        if (presTableDef.ShowSpecialSummary)
                        {
                            nrSpecials++;
                        }

                        if (presTableDef.ShowSpecialAverage)
                        {
                            nrSpecials++;
                        }

                        if (presTableDef.ShowSpecialMin)
                        {
                            nrSpecials++;
                        }

                        if (presTableDef.ShowSpecialMax)
                        {
                            nrSpecials++;
                        }

                        if (presTableDef.ShowSpecialCount)
                        {
                            nrSpecials++;
                        }
                    }
                }
            }
            return nrSpecials;
        }


        /// <summary>
        /// Sets the tooltip lazily on the last header column of data rows, once per cell. The row
        /// definition's tooltip text is used when present, otherwise the cell value. Any failure,
        /// such as an index outside the rows, is ignored so that mouse movement can never throw.
        /// </summary>
        private void CellGridOnMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                Point mousePosition = e.GetPosition(CellGrid);
                RowColumnIndex rcIndex = CellGrid.PointToCellRowColumnIndex(mousePosition);
                int rowIndex = rcIndex.RowIndex;
                int columnIndex = rcIndex.ColumnIndex;

                int dataRowsFirstIndex = rtHeaderRowsCount + rtLayoutHeadersRowsCount;
                if (rowIndex >= dataRowsFirstIndex && columnIndex == rtHeaderColsCount - 1 && (CellGrid.Model[rowIndex, columnIndex].ShowTooltip == false))
                {
                    CellGrid.Model[rowIndex, columnIndex].ShowTooltip = true;
                    CellGrid.Model[rowIndex, columnIndex].TooltipTemplateKey = "TooltipTemplate";

                    // The row lookup subtracts only rtHeaderRowsCount, while the test above also
                    // adds rtLayoutHeadersRowsCount.
                    ColRowDefinition row = rtAllPowerResult.StarDataset.Rows[rowIndex - rtHeaderRowsCount];
                    if (!string.IsNullOrEmpty(row?.ToolTipText))
                    {
                        CellGrid.Model[rowIndex, columnIndex].ToolTip = row.ToolTipText;
                    }
                    else
                    {
                        CellGrid.Model[rowIndex, columnIndex].ToolTip = CellGrid.Model[rowIndex, columnIndex].CellValue;
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        private async void CellGrid_PreviewKeyDownAsync(object sender, KeyEventArgs e)
        {
            bool ctrlDown = (e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0;
            Key k = (e.Key == Key.System) ? e.SystemKey : e.Key;

            if (ctrlDown && k == Key.V)
            {
                e.Handled = true;
                await PasteTableGridDataAsync();
            }
            else if (ctrlDown && k == Key.C)
            {
                e.Handled = true;
                CopyTableGridDataAsync();
            }
            else if (k == Key.Escape)
            {
                // Escape clears only a single selection that starts at column 0, which is a
                // whole-row selection such as one made by the search.
                GridRangeInfoList lie = CellGrid.Model.SelectedRanges;
                if (lie.Count == 1 && lie[0].Left == 0)
                {
                    //Rows
                    CellGrid.Model.Selections.Clear(false);
                    CellGrid.Model.InvalidateVisual();
                }
            }
            else if (k == Key.F3 && LastSearchPar != null && RunSelectRow != null)
            {
                e.Handled = true;
                LastSearchPar.Forward = !ctrlDown;
                RunSelectRow(LastSearchPar);
            }

        }

        private void CellGrid_KeyDown(object sender, KeyEventArgs e)
        {
            Key key = e.Key;
            // The Right arrow is consumed, so it never moves the current cell.
            if (key == Key.Right)
            {
                e.Handled = true;
            }
            else if (key == System.Windows.Input.Key.F && Keyboard.Modifiers == ModifierKeys.Control)
            {
                ShowSearchDialog();
                e.Handled = true;
            }
        }

        private void ShowSearchDialog()
        {
            Logger.Log("START ShowSearchDialog");
            TableSearch content;
            if (LastSearchPar == null)
            {
                content = new TableSearch(this, string.Empty, ResourceExtensions.GetLocalized("Contains"));
            }
            else
            {
                content = new TableSearch(this, LastSearchPar.SearchedText, LastSearchPar.SearchCondition);
            }
            if (rtAllPowerResult.TableDef.Hierarchie == PresTableDef.EHierarchie.LowestVisibleObject_WithoutChildren)
            {
                RunSelectRow = new SearchMethode(SelectRowFromHirachieSearchItem);
            }
            else
            {
                RunSelectRow = new SearchMethode(SelectRowFromSearchItem);
            }
            // The dialog is awaited synchronously on the UI thread. ConfigureAwait(true) keeps the
            // continuation on the same context.
            DialogResult result = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = content,
                DialogType = DialogType.OK,
                PrimaryButtonText = ResourceExtensions.GetLocalized("SearchRow"),
                CanDownSize = false,
                CanMaximize = false,
                CanResize = false,
                Width = 480,
                Height = 270
            }).ConfigureAwait(true).GetAwaiter().GetResult();

            if (result == DialogResult.ok)
            {
                LastSearchPar = content.GetData();
                RunSelectRow(LastSearchPar);
            }
            Logger.Log("END ShowSearchDialog");
        }



        /// <summary>
        /// Searches the captions of hierarchy expander cells in the last header column.
        /// Unrecognised conditions fall back to Contains. The search starts after the last hit when
        /// going forward. When going backward, it restarts at rtHeaderRowsCount - 1 and still scans
        /// downwards.
        /// </summary>
        public void SelectRowFromHirachieSearchItem(SearchPar searchPar)
        {
            CellGrid.Model.Selections.Clear();
            CellGrid.Model.Options.AllowSelection = GridSelectionFlags.Row;
            CellGrid.Model.Options.ListBoxSelectionMode = GridSelectionMode.One;

            bool found = false;

            string search = searchPar.CaseSensitive ? searchPar.SearchedText : searchPar.SearchedText.ToUpper();

            for (int rowIndex = searchPar.Forward ? LastSearchedRow + 1 : rtHeaderRowsCount - 1; rowIndex < CellGrid.Model.RowCount; rowIndex++)
            {
                HierarchyExpanderModel model = CellGrid.Model[rowIndex, rtHeaderColsCount - 1].CellValue as HierarchyExpanderModel;
                if (model != null)
                {
                    string elementCaption = searchPar.CaseSensitive ? model.ElementCaption : model.ElementCaption.ToUpper();
                    // An empty caption keeps the previous row's found value, which can only be
                    // false here because a true value breaks out of the loop.
                    if (!string.IsNullOrEmpty(elementCaption))
                    {
                        if (searchPar.SearchCondition.Equals("StartsWith"))
                        {
                            found = elementCaption.StartsWith(search);
                        }
                        else if (searchPar.SearchCondition.Equals("EndsWith"))
                        {
                            found = elementCaption.EndsWith(search);
                        }
                        else if (searchPar.SearchCondition.Equals("NotEquals"))
                        {
                            found = !elementCaption.Equals(search);
                        }
                        else if (searchPar.SearchCondition.Equals("IsEquals"))
                        {
                            found = elementCaption.Equals(search);
                        }
                        else if (searchPar.SearchCondition.Equals("NotContains"))
                        {
                            found = !elementCaption.Contains(search);
                        }
                        else
                        {
                            found = elementCaption.Contains(search);
                        }
                    }
                    if (found)
                    {
                        CellGrid.Model.Selections.Add(GridRangeInfo.Row(rowIndex));
                        CellGrid.ScrollInView(new RowColumnIndex(rowIndex, rtHeaderColsCount));
                        CellGrid.Focus();
                        LastSearchedRow = rowIndex;

                        break;
                    }
                    else
                    {
                        LastSearchedRow = rowIndex;
                    }
                }
            }

            if (!found)
            {
                ShowNotFound(searchPar.Forward, searchPar.SearchCondition, searchPar.SearchedText);
            }

            // With wrap-around, reaching the last row resets the search start so that the next F3
            // begins at the top.
            if (searchPar.AtEndToStart && LastSearchedRow == CellGrid.Model.RowCount - 1)
            {
                LastSearchedRow = rtHeaderRowsCount - 1;
            }
        }


        /// <summary>
        /// Does the same as the hierarchy search, but on string cell values. Case-insensitive
        /// matching upper-cases both the search text and the caption.
        /// </summary>
        public void SelectRowFromSearchItem(SearchPar searchPar)
        {
            CellGrid.Model.Selections.Clear();
            CellGrid.Model.Options.AllowSelection = GridSelectionFlags.Row;
            CellGrid.Model.Options.ListBoxSelectionMode = GridSelectionMode.One;

            bool found = false;

            string search = searchPar.CaseSensitive ? searchPar.SearchedText : searchPar.SearchedText.ToUpper();

            for (int rowIndex = searchPar.Forward ? LastSearchedRow + 1 : rtHeaderRowsCount - 1; rowIndex < CellGrid.Model.RowCount; rowIndex++)
            {
                string elementCaption = CellGrid.Model[rowIndex, rtHeaderColsCount - 1].CellValue as string;
                if (!string.IsNullOrEmpty(elementCaption))
                {
                    if (searchPar.SearchCondition.Equals("StartsWith"))
                    {
                        found = searchPar.CaseSensitive ? elementCaption.StartsWith(search) : elementCaption.ToUpper().StartsWith(search);
                    }
                    else if (searchPar.SearchCondition.Equals("EndsWith"))
                    {
                        found = searchPar.CaseSensitive ? elementCaption.EndsWith(search) : elementCaption.ToUpper().EndsWith(search);
                    }
                    else if (searchPar.SearchCondition.Equals("IsEquals"))
                    {
                        found = searchPar.CaseSensitive ? elementCaption.Equals(search) : elementCaption.ToUpper().Equals(search);
                    }
                    else if (searchPar.SearchCondition.Equals("NotEquals"))
                    {
                        found = searchPar.CaseSensitive ? !elementCaption.Equals(search) : !elementCaption.ToUpper().Equals(search);
                    }
                    else if (searchPar.SearchCondition.Equals("NotContains"))
                    {
                        found = searchPar.CaseSensitive ? !elementCaption.Contains(search) : !elementCaption.ToUpper().Contains(search);
                    }
                    else
                    {
                        found = searchPar.CaseSensitive ? elementCaption.Contains(search) : elementCaption.ToUpper().Contains(search);
                    }
                }
                if (found)
                {
                    CellGrid.Model.Selections.Add(GridRangeInfo.Row(rowIndex));
                    CellGrid.ScrollInView(new RowColumnIndex(rowIndex, rtHeaderColsCount));
                    CellGrid.Focus();
                    LastSearchedRow = rowIndex;

                    break;
                }
                else
                {
                    LastSearchedRow = rowIndex;
                }
            }

            if (!found)
            {
                ShowNotFound(searchPar.Forward, searchPar.SearchCondition, searchPar.SearchedText);
            }

            if (searchPar.AtEndToStart && LastSearchedRow == CellGrid.Model.RowCount - 1)
            {
                LastSearchedRow = rtHeaderRowsCount - 1;
            }
        }

        /// <summary>
        /// The condition is added to the message unless it equals the localized Contains text,
        /// while the search code itself compares against the fixed condition names.
        /// </summary>
        private void ShowNotFound(bool searchForward, string searchCondition, string searchItem)
        {
            string showText = searchForward ? ResourceExtensions.GetLocalized("SearchForwardTextNotFound") : ResourceExtensions.GetLocalized("SearchTextNotFound");
            showText = string.Format(showText, searchItem);
            if (!searchCondition.Equals(ResourceExtensions.GetLocalized("Contains")))
            {
                showText = showText + " \n(" + searchCondition + ")";
            }
            _ = _dialogService.ShowDialogWithResultAsync(
                new DialogPar
                {
                    DialogType = DialogType.OK,
                    DialogIcon = DialogIcon.warning,
                    Content = showText,
                    Width = 500,
                    Height = defaultFirstColWidth,

                    CanDownSize = false,
                    CanMaximize = false
                });
        }


        /// <summary>
        /// Builds the grid for tabular results. It fills the text and double arrays together, and
        /// rtTextOrDoubleArray records which array holds each cell. Handlers are detached first and
        /// reattached after building, and stay detached if building fails.
        /// </summary>
        private string InitRelational()
        {
            Logger.Log("START InitRelational");
            CellGrid.Model.QueryCellInfo -= this.QueryCellInfo;
            CellGrid.PreviewKeyDown -= CellGrid_PreviewKeyDownAsync;

            string result = "";
            try
            {
                rtDocumentViewControl?.SetTitle(rtAllPowerResult, TblTitle, tbPdfTitle, vbImage, bImagePreviewRect);
                rtDocumentViewControl?.SetOptionsText(rtAllPowerResult, tbOptionsText);
                rtDocumentViewControl?.SetFootnote(rtAllPowerResult, tbFooter, null);

                if (rtAllPowerResult.ServerResult == EServerResult.TableResult)
                {
                    Logger.Log("InitRelational -> GetCellArrayTextFromAllPowerData");
                    rtTextOrDoubleArray = LanravanDataPoints.GetCellArraysFromAllPowerData(rtAllPowerResult, out rtStringArray, out rtDoubleArray);
                    int nrTableCells = rtStringArray.GetLength(0) * rtStringArray.GetLength(1) * rtStringArray.GetLength(2);
                    Logger.Log($"InitRelational <- GetCellArrayTextFromAllPowerData nrTableCells = {nrTableCells} ({rtStringArray.GetLength(0)}/{rtStringArray.GetLength(1)}/{rtStringArray.GetLength(2)})");

                    CreateRelationalCellGridModel();
                    AdjustRelationalCellGridModel();
                    SetTableStyle();
                }

                CellGrid.Model.QueryCellInfo += this.QueryCellInfo;
                CellGrid.PreviewKeyDown += CellGrid_PreviewKeyDownAsync;

            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                result = ex.Message;
            }
            Logger.Log("END InitRelational");
            return result;
        }

        /// <summary>
        /// Returns the grid column for a column key. Columns of type special addition, figure
        /// addition and figure key shift the key lookup left by the number seen so far. When there
        /// is no match, it falls back to the fixed-key dictionary, which returns -1 if the key is
        /// unknown.
        /// </summary>
        private int GetColIndexFromKeyOrFixedKey(string pmColkey, AllPowerResult pmAllPowerResult)
        {
            int colIndexUtilized = 0;
            int colIndex = 0;
            while (colIndex < pmAllPowerResult.StarDataset.Cols.Length)
            {
                if (pmAllPowerResult.StarDataset.Cols[colIndex].ColRowType == ColRowDefinition.EColRowType.specialaddition
                    || pmAllPowerResult.StarDataset.Cols[colIndex].ColRowType == ColRowDefinition.EColRowType.figureAddition
                    || pmAllPowerResult.StarDataset.Cols[colIndex].ColRowType == ColRowDefinition.EColRowType.figureKey)
                {
                    colIndexUtilized++;
                }
                if ((colIndex - colIndexUtilized) > -1 && pmAllPowerResult.StarDataset.Cols[colIndex - colIndexUtilized].Key.Equals(pmColkey))
                {
                    return colIndex;
                }
                colIndex++;
            }

            return GetFixedColKeyIndex(pmColkey);
        }

        private int GetFixedColKeyIndex(string pmColkey)
        {
            if (pmColkey != null && rtColKeyFixedKeyDictionary.ContainsKey(pmColkey))
            {
                return rtColKeyFixedKeyDictionary[pmColkey];
            }
            return -1;
        }

        /// <summary>
        /// The bound is checked against ActualAllPowerResult, but the value is read from
        /// rtAllPowerResult. Both must refer to the same dataset. A negative index is not rejected
        /// here.
        /// </summary>
        private ColRowDefinition GetColDef(int pmColIndex)
        {
            if (ActualAllPowerResult?.StarDataset?.Cols.Length > pmColIndex)
            {
                return rtAllPowerResult?.StarDataset?.Cols[pmColIndex];
            }
            return null;
        }

        private ColRowDefinition GetRowDef(int pmRowIndex)
        {
            if (ActualAllPowerResult?.StarDataset?.Rows.Length > pmRowIndex)
            {
                return rtAllPowerResult?.StarDataset?.Rows[pmRowIndex];
            }
            return null;
        }
    }
}
