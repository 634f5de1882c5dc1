/*
 * Styles Syncfusion grid cells from PresAppearance data, and keeps the cell comments held in
 * rtAllPowerResult.StarDataset.CommentText. It also builds the caption and value text shown in the
 * comment dialog, handles the context menu and drill commands, and reads a cell's value from the
 * dataset arrays. When a comment is edited, EditCommentAsync reads the stored text with GetComment
 * and, in runtime mode, refreshes rtCellValue through GetCellValue. It builds the header text with
 * CreateCommentColRowValueString and shows a dialog. It then updates the local list through
 * SetComment or DeleteComment before sending the text with rtQueryHelper.WriteCommentAsync and
 * calling Refresh(true). These steps share the current-cell fields rtActStarCellRowIndex,
 * rtActStarCellColIndex and rtCellValue, so those must be set before the handlers run.
 */
using GalmeVo.WPF.SyncfusionControls;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.CommonModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using System.Windows.Media;
using Syncfusion.Windows.Controls.Grid;
using Syncfusion.Windows.Controls.Cells;
using BelveRio.Infrastructure;
using CalvoVia.AllPower;
using System.Windows.Markup;
using System.Windows.Documents;
using System.Threading.Tasks;
using VelnoNia;
using SolriNia.WPF.Helpers;
using CalvoVia.Appearance;
using VelnoNia.CtrlInterfaces;
using Unity;
using Unity.Resolution;
using PrinoVia.Helpers;
using GalmeVo.WPF.Localization;
using CalvoVia.MetaInfos;
using ColRowDefinition = CalvoVia.AllPower.ColRowDefinition;
using StarDataset = CalvoVia.AllPower.StarDataset;

namespace SolriNia.WPF.Table
{
    /// <summary>
    /// Interaction logic for TableViewControl.xaml
    /// </summary>
    public partial class TableViewControl : UserControl, IDisposable, ITableViewControl
    {
        #region Appearance

        /// <summary>
        /// Copies font, colors and alignment from pmAppearance onto the queried cell's style, and
        /// does nothing when the appearance is the default one. Each property is only ever set,
        /// never reset, so a value missing from the appearance leaves whatever the style already
        /// holds. Any exception is logged and swallowed, which can leave the cell styled up to the
        /// failing step.
        /// </summary>
        private void ApplyAppearance(GridQueryCellInfoEventArgs pmE, PresAppearance pmAppearance, bool pmTransparentAllowed = false, bool initColorsAndFonts = false)
        {
            try
            {
                // The dontApplyAppearance flag turns off all styling; the counter below only
                // counts calls that get past this check.
                if (dontApplyAppearance) return;
                callsApplayAppearance++;
                if (!IsAppearanceDefault(pmAppearance))
                {
                    // Sizes are rounded to int for the test only; the stored value is what gets
                    // scaled. For example, 10 pt with rtFontSizeFactor 1.25 gives 12.5. Sizes of 1
                    // to 5 are ignored, and 0 or less falls back to 11, but only when
                    // initColorsAndFonts is set.
                    if (StyleHelper.ConvertDoubleToInt32(pmAppearance.FontData.SizeInPoints) > 5)
                    {
                        pmE.Style.Font.FontSize = (double)pmAppearance.FontData.SizeInPoints * rtFontSizeFactor;
                    }
                    else if ((StyleHelper.ConvertDoubleToInt32(pmAppearance.FontData.SizeInPoints) <= 0) & initColorsAndFonts)
                    {
                        // 11 standard size
                        pmE.Style.Font.FontSize = 11;
                    }

                    // An empty font name keeps the style's current family instead of creating an
                    // invalid FontFamily.
                    if (!String.IsNullOrEmpty(pmAppearance.FontData.Name))
                        pmE.Style.Font.FontFamily = new System.Windows.Media.FontFamily(pmAppearance.FontData.Name);

                    // Only a true flag is applied; false leaves any bold weight already on the
                    // style in place, and the same holds for italic below.
                    if (pmAppearance.FontData.Bold)
                        pmE.Style.Font.FontWeight = System.Windows.FontWeights.Bold;

                    if (pmAppearance.FontData.Italic)
                        pmE.Style.Font.FontStyle = System.Windows.FontStyles.Italic;

                    if (pmAppearance.FontData?.Underline ?? false)
                    {
                        // The decoration collection may be absent on a fresh style, so it is
                        // created before the underline is appended.
                        if (pmE.Style.Font.TextDecorations == null)
                            pmE.Style.Font.TextDecorations = new TextDecorationCollection();
                        pmE.Style.Font.TextDecorations.Add(new TextDecoration
                        {
                            Location = TextDecorationLocation.Underline
                        });
                    }

                    // A missing or empty color leaves the foreground untouched. A transparent
                    // color is skipped unless pmTransparentAllowed is set, so it cannot make the
                    // text invisible.
                    if ((pmAppearance.ForeColor != null) && (!pmAppearance.ForeColor.isEmpty))
                    {
                        if (pmTransparentAllowed || (!StyleHelper.ColorIsTransparent(pmAppearance.ForeColor)))
                        {
                            pmE.Style.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(pmAppearance.ForeColor);
                        }
                    }

                    // Background follows the same rules as the foreground. The else branch below
                    // adds a case: with no back color and both flags set, the cell is painted
                    // transparent explicitly.
                    if ((pmAppearance.BackColor != null) && (!pmAppearance.BackColor.isEmpty))
                    {
                        if (pmTransparentAllowed || (!StyleHelper.ColorIsTransparent(pmAppearance.BackColor)))
                        {
                            pmE.Style.Background = StyleHelper.GetSolidColorBrushFromArgbColor(pmAppearance.BackColor);
                        }
                    }
                    else if (pmTransparentAllowed & initColorsAndFonts)
                    {
                        // Only reached when the caller allows transparency and asks for colors to
                        // be initialized, so a default background is actively cleared rather than
                        // kept.
                        pmE.Style.Background = System.Windows.Media.Brushes.Transparent;
                    }

                    // Alignment values other than Left, Center and Right leave the horizontal
                    // alignment as it is; the vertical mapping below behaves the same way.
                    if (pmAppearance.TextHAlign == PresAppearance.HAlign.Left)
                    {
                        pmE.Style.HorizontalAlignment = HorizontalAlignment.Left;
                    }
                    else if (pmAppearance.TextHAlign == PresAppearance.HAlign.Center)
                    {
                        pmE.Style.HorizontalAlignment = HorizontalAlignment.Center;
                    }
                    else if (pmAppearance.TextHAlign == PresAppearance.HAlign.Right)
                    {
                        pmE.Style.HorizontalAlignment = HorizontalAlignment.Right;
                    }

                    if (pmAppearance.TextVAlign == PresAppearance.VAlign.Top)
                    {
                        pmE.Style.VerticalAlignment = VerticalAlignment.Top;
                    }
                    else if (pmAppearance.TextVAlign == PresAppearance.VAlign.Middle)
                    {
                        // The appearance's Middle maps to WPF's Center, since VerticalAlignment
                        // has no Middle member.
                        pmE.Style.VerticalAlignment = VerticalAlignment.Center;
                    }
                    else if (pmAppearance.TextVAlign == PresAppearance.VAlign.Bottom)
                    {
                        pmE.Style.VerticalAlignment = VerticalAlignment.Bottom;
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors are logged and not rethrown, so a styling failure never stops the grid
                // from drawing the cell.
                Logger.Log(exc);
            }
        }

        /// <summary>
        /// Header cells get the full appearance, but their background is forced transparent unless
        /// the appearance carries a real, non-transparent back color.
        /// </summary>
        private void ApplyHeaderAppearance(GridQueryCellInfoEventArgs pmE, PresAppearance pmAppearance, bool pmTransparentAllowed = false, bool initColorsAndFonts = false)
        {
            if (dontApplyAppearance) return;
            try
            {
                // When the appearance is the default one, ApplyAppearance changes nothing, so only
                // the transparent background below takes effect.
                if ((IsAppearanceDefault(pmAppearance)) || (StyleHelper.IsTransparent(pmAppearance.BackColor)) || (pmAppearance.BackColor.isEmpty))
                {
                    ApplyAppearance(pmE, pmAppearance, pmTransparentAllowed, initColorsAndFonts);
                    // Runs after ApplyAppearance so that it overrides any background that call has
                    // just set.
                    pmE.Style.Background = System.Windows.Media.Brushes.Transparent;
                }
                else
                {
                    ApplyAppearance(pmE, pmAppearance, pmTransparentAllowed, initColorsAndFonts);
                }
            }
            catch (Exception exc)
            {
                Logger.Log(exc);
            }
        }

        /// <summary>
        /// Applies only the background part of an appearance, using the same color and transparency
        /// rules as ApplyAppearance. It does not check dontApplyAppearance and does not increment
        /// the call counter.
        /// </summary>
        private void ApplyBackgroundAppearance(GridQueryCellInfoEventArgs pmE, PresAppearance pmAppearance, bool pmTransparentAllowed = false, bool initColorsAndFonts = false)
        {
            try
            {
                if (!IsAppearanceDefault(pmAppearance))
                {
                    if ((pmAppearance.BackColor != null) && (!pmAppearance.BackColor.isEmpty))
                    {
                        if (pmTransparentAllowed || (!StyleHelper.ColorIsTransparent(pmAppearance.BackColor)))
                        {
                            pmE.Style.Background = StyleHelper.GetSolidColorBrushFromArgbColor(pmAppearance.BackColor);
                        }
                    }
                    else if (pmTransparentAllowed & initColorsAndFonts)
                    {
                        pmE.Style.Background = System.Windows.Media.Brushes.Transparent;
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Log(exc);
            }
        }
        #endregion Appearance

        #region Comment
        /// <summary>
        /// Returns the text of the first stored comment whose Row and Col equal the given indices,
        /// comparing Row as stored. A missing result, dataset or list, an empty list, or no match
        /// all give an empty string.
        /// </summary>
        private string GetComment(int rowIndex, int colIndex)
        {
            if (rtAllPowerResult?.StarDataset?.CommentText?.Count > 0)
            {
                foreach (LanravanDataText t in rtAllPowerResult.StarDataset.CommentText)
                {
                    if ((t.Row == rowIndex) && (t.Col == colIndex))
                    {
                        return t.Text;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Writes every stored comment at debug level and always returns an empty string.
        /// </summary>
        private string LogComment()
        {
            Logger.LogDebug("LogComment");
            if (rtAllPowerResult?.StarDataset?.CommentText?.Count > 0)
            {
                foreach (LanravanDataText t in rtAllPowerResult.StarDataset.CommentText)
                {
                    Logger.LogDebug($"Comment row={t.Row} col={t.Col} comment={t.Text}");
                }
            }
            return "";
        }

        /// <summary>
        /// Updates the first comment matching the cell, or appends a new one. Each stored Row is
        /// passed through ShownDatasetRowIndex before it is compared with rowIndex, while a new
        /// entry stores rowIndex itself as its Row.
        /// </summary>
        private void SetComment(int rowIndex, int colIndex, string comment)
        {
            bool tmpWasSet = false;
            if (rtAllPowerResult?.StarDataset?.CommentText?.Count > 0)
            {
                foreach (LanravanDataText t in rtAllPowerResult.StarDataset.CommentText)
                {
                    // Stops at the first match, so if duplicates for the same cell exist, only the
                    // earliest one is updated.
                    if ((ShownDatasetRowIndex(t.Row) == rowIndex) && (t.Col == colIndex))
                    {
                        t.Text = comment;
                        tmpWasSet = true;
                        break;
                    }
                }
            }
            if (!tmpWasSet)
            {
                // New comments always get Comp 0, whatever comparison column the grid cell belongs
                // to.
                LanravanDataText newComment = new LanravanDataText
                {
                    Row = rowIndex,
                    Col = colIndex,
                    Comp = 0,
                    Text = comment
                };
                // Without a loaded result the comment is silently dropped; the caller still goes
                // on to write it to the server.
                if (rtAllPowerResult != null)
                {
                    // The list is created on demand, because an empty dataset may carry no comment
                    // list at all.
                    if (rtAllPowerResult?.StarDataset?.CommentText == null)
                    {
                        rtAllPowerResult.StarDataset.CommentText = new List<LanravanDataText>();
                    }
                    rtAllPowerResult.StarDataset.CommentText.Add(newComment);
                }
            }
        }

        /// <summary>
        /// Removes the first comment whose mapped row (through ShownDatasetRowIndex) and column
        /// match. The index is recorded and removed after the loop, so the list is never changed
        /// while it is being walked.
        /// </summary>
        private void DeleteComment(int rowIndex, int colIndex)
        {
            if (rtAllPowerResult?.StarDataset?.CommentText?.Count > 0)
            {
                int tmpRemoveIndex = -1;
                for (int tmpCommentIndex = 0; tmpCommentIndex < rtAllPowerResult.StarDataset.CommentText.Count; tmpCommentIndex++)
                {
                    LanravanDataText tmpComment = rtAllPowerResult.StarDataset.CommentText[tmpCommentIndex];
                    if ((ShownDatasetRowIndex(tmpComment.Row) == rowIndex) && (tmpComment.Col == colIndex))
                    {
                        tmpRemoveIndex = tmpCommentIndex;
                        break;
                    }
                }
                if (tmpRemoveIndex >= 0)
                {
                    rtAllPowerResult.StarDataset.CommentText.RemoveAt(tmpRemoveIndex);
                }
            }
        }
        #endregion Comment

        /// <summary>
        /// Resolved from the Unity container on each access instead of being cached in a field.
        /// </summary>
        private IWcfConnector wcfConnector => StaticInstances.Container.Resolve<IWcfConnector>();

        /// <summary>
        /// Turns a grid column index into a dataset column index when each dataset column spans
        /// nrComparisons grid columns. For example, cindex 7 with 3 comparisons gives 7 / 3 = 2. A
        /// count of 0 or 1 returns cindex unchanged, which also avoids dividing by zero.
        /// </summary>
        private static int GetColIndexWhenComp(int cindex, int nrComparisons)
        {
            if (nrComparisons > 1)
                return cindex / nrComparisons;
            return cindex;
        }

        /// <summary>
        /// create the information of the cell for the comment (cell text, row-, col-caption and full slicerdefintion)
        /// </summary>
        /// <param name="pmCellInfo"></param>
        /// <param name="pmCellValue"></param>
        /// <param name="pmStarDatasetColIndex"></param>
        /// <param name="pmStarDatasetRowIndex"></param>
        /// <param name="pmStarDataset"></param>
        /// <param name="pmStarHelper"></param>
        private void CreateCommentFullSlicerValueString(out string pmCellInfo, out string pmFullSlicer,
                                                        object pmCellValue,
                                                        int pmStarDatasetColIndex, int pmStarDatasetRowIndex,
                                                        StarDataset pmStarDataset,
                                                        IStarHelper pmStarHelper)
        {
            // The slicer string lists captions in a fixed order: all column dimensions, then all
            // row dimensions, then the dataset slicers, joined by ", ". For example, column
            // members 2020 and Sales, row member North and slicer member Actual give "2020, Sales,
            // North, Actual".
            System.Text.StringBuilder tmpFullSlicer = new System.Text.StringBuilder();
            string tmpRowCaption = @"?";
            string tmpColCaption = @"?";
            StarDim tmpStarHelperDim;
            StarElement tmpElem;

            // Each dimension is first resolved by id, then swapped for its cached metadata, and
            // the element is looked up there by the member id at the same tuple position.
            for (int tmpIndex = 0; tmpIndex < pmStarDataset.ColDimIDs.Length; tmpIndex++)
            {
                tmpStarHelperDim = pmStarHelper.GetDimFromDimId(pmStarDataset.ColDimIDs[tmpIndex], true);
                tmpStarHelperDim = pmStarHelper.MetaDataFromCache(tmpStarHelperDim);
                tmpElem = tmpStarHelperDim.GetElementById(pmStarDataset.Cols[pmStarDatasetColIndex].MemIdTupel[tmpIndex]);

                // Overwritten on each pass, so with several column dimensions the caption comes
                // from the last one. The row caption below works the same way.
                tmpColCaption = tmpElem.Caption;
                if (tmpFullSlicer.Length > 0)
                {
                    tmpFullSlicer.Append(", ");
                }
                tmpFullSlicer.Append(tmpElem.Caption);
            }

            for (int tmpIndex = 0; tmpIndex < pmStarDataset.RowDimIDs.Length; tmpIndex++)
            {
                tmpStarHelperDim = pmStarHelper.GetDimFromDimId(pmStarDataset.RowDimIDs[tmpIndex], true);
                tmpStarHelperDim = pmStarHelper.MetaDataFromCache(tmpStarHelperDim);
                tmpElem = tmpStarHelperDim.GetElementById(pmStarDataset.Rows[pmStarDatasetRowIndex].MemIdTupel[tmpIndex]);
                tmpRowCaption = tmpElem.Caption;
                if (tmpFullSlicer.Length > 0)
                {
                    tmpFullSlicer.Append(", ");
                }
                tmpFullSlicer.Append(tmpElem.Caption);
            }

            // Slicers look up their element through the dimension id stored on the slicer element
            // itself, not through the dataset's dimension arrays.
            foreach (StarElement tmpStarElement in pmStarDataset.Slicers)
            {
                tmpStarHelperDim = pmStarHelper.GetDimFromDimId(tmpStarElement.Dim.DimId, true);
                tmpStarHelperDim = pmStarHelper.MetaDataFromCache(tmpStarHelperDim);
                tmpElem = tmpStarHelperDim.GetElementById(tmpStarElement.ID);
                if (tmpFullSlicer.Length > 0)
                {
                    tmpFullSlicer.Append(", ");
                }
                tmpFullSlicer.Append(tmpElem.Caption);
            }
            pmFullSlicer = tmpFullSlicer.ToString();

            // The cell info text holds localized labels, the quoted column and row captions, and
            // the raw cell value on a second line. A caption stays "?" when its dimension list is
            // empty.
            pmCellInfo = $@"{"ColCaption".GetLocalized()} : '{tmpColCaption}' , '{"RowCaption".GetLocalized()} : '{tmpRowCaption}'
{"CellValue".GetLocalized()} : {pmCellValue}";
        }

        /// <summary>
        /// Builds the three-line header text for the comment dialog. It returns false with an empty
        /// string when either index is negative; otherwise it returns true, even after a lookup
        /// failure.
        /// </summary>
        private bool CreateCommentColRowValueString(out string pmCellInfo,
                                                    object pmCellValue,
                                                    int pmStarDatasetColIndex, int pmStarDatasetRowIndex,
                                                    StarDataset pmStarDataset,
                                                    IStarHelper pmStarHelper)
        {
            string tmpRowCaption = @"?";
            string tmpColCaption = @"?";
            if ((pmStarDatasetColIndex >= 0) && (pmStarDatasetRowIndex >= 0))
            {
                try
                {
                    StarDim tmpStarHelperDim;
                    StarElement tmpElem;
                    // As in the full-slicer builder, only the last column dimension's caption
                    // survives. An element that cannot be found gives "?" instead of failing.
                    for (int tmpIndex = 0; tmpIndex < pmStarDataset.ColDimIDs.Length; tmpIndex++)
                    {
                        tmpStarHelperDim = pmStarHelper.GetDimFromDimId(pmStarDataset.ColDimIDs[tmpIndex], true);
                        tmpStarHelperDim = pmStarHelper.MetaDataFromCache(tmpStarHelperDim);
                        tmpElem = tmpStarHelperDim.GetElementById(pmStarDataset.Cols[pmStarDatasetColIndex].MemIdTupel[tmpIndex]);
                        tmpColCaption = tmpElem != null ? tmpElem.Caption : @"?";
                    }

                    for (int tmpIndex = 0; tmpIndex < pmStarDataset.RowDimIDs.Length; tmpIndex++)
                    {
                        tmpStarHelperDim = pmStarHelper.GetDimFromDimId(pmStarDataset.RowDimIDs[tmpIndex], true);
                        tmpStarHelperDim = pmStarHelper.MetaDataFromCache(tmpStarHelperDim);
                        tmpElem = tmpStarHelperDim.GetElementById(pmStarDataset.Rows[pmStarDatasetRowIndex].MemIdTupel[tmpIndex]);
                        tmpRowCaption = tmpElem != null ? tmpElem.Caption : @"?";
                    }
                }
                catch (Exception exc)
                {
                    // An exception here keeps the captions reached so far, or "?", and the method
                    // still returns true with that text.
                    Logger.LogError("CreateCommentColRowValueString exception='" + exc.Message + "'");
                }
            }
            else
            {
                pmCellInfo = "";
                return false;
            }

            // Label, caption and value are placed one per line, so the dialog shows column, row
            // and value on separate lines.
            pmCellInfo = $@"{"ColCaption".GetLocalized()} : '{tmpColCaption}'
{"RowCaption".GetLocalized()} : '{tmpRowCaption}'
{"CellValue".GetLocalized()} : {pmCellValue}";
            return true;
        }
        /// <summary>
        /// A new context menu is built on every opening and put on the control, so its entries
        /// always reflect the current selection.
        /// </summary>
        private void DataGrid_ContextMenuOpening(object pmSender, ContextMenuEventArgs pmE)
        {
            bool tmpInTable;

            var tmpContextMenu = CreateContextMenu(out tmpInTable);
            ContextMenu = tmpContextMenu;
        }

        /// <summary>
        /// Tells whether the selection covers more than a single cell. That is the case with
        /// several ranges, a whole-table, whole-row or whole-column selection, or one range wider
        /// or taller than one cell. With checkMousePosIn, the answer is also true only if the mouse
        /// is over a selected range.
        /// </summary>
        private bool IsValidMultiSelection(bool checkMousePosIn)
        {
            GridRangeInfo selectedCells = CellGrid.Model.SelectedCells;
            GridRangeInfoList selectedRanges = CellGrid.Model.SelectedRanges;

            bool result = selectedRanges.Count > 1 || selectedCells.RangeType == GridRangeInfoType.Table;
            // && binds tighter than ||, so this reads: one range larger than 1x1, or a row
            // selection, or a column selection.
            result |= (selectedRanges.Count == 1 && (selectedRanges[0].Height > 1 || selectedRanges[0].Width > 1)
                   || selectedCells.RangeType == GridRangeInfoType.Rows || selectedCells.RangeType == GridRangeInfoType.Cols);

            if (result && checkMousePosIn)
            {
                // Converts the mouse position into a grid row and column so it can be tested
                // against each selected range.
                var mousePosPixel = Mouse.GetPosition(CellGrid);
                RowColumnIndex mouseRowCol = CellGrid.PointToCellRowColumnIndex(mousePosPixel);

                foreach (GridRangeInfo range in CellGrid.Model.SelectedRanges)
                {
                    // A range with Left 2 and Width 3 covers columns 2 to 4. For a row selection
                    // the column limit is dropped, for a column selection the row limit is
                    // dropped, and a table selection matches at once.
                    if (selectedCells.RangeType == GridRangeInfoType.Table ||
                        mouseRowCol.ColumnIndex >= range.Left && (mouseRowCol.ColumnIndex < range.Left + range.Width || selectedCells.RangeType == GridRangeInfoType.Rows)
                        && mouseRowCol.RowIndex >= range.Top && (mouseRowCol.RowIndex < range.Top + range.Height || selectedCells.RangeType == GridRangeInfoType.Cols))
                        return true;
                }
                // A multi-selection where the mouse is outside every range counts as invalid.
                return false;
            }
            return result;
        }

        /// <summary>
        /// Each drill handler passes the current dataset column or row index and a recalculation
        /// action to the shared drill routine. The action picks drill down or drill up (DeDrill).
        /// </summary>
        private async void DrillDownCol(object pmSender, RoutedEventArgs pmE)
        {
            await ProcColumnDrill(rtStarDatasetColIndex, RecalcStarAllPower.ERecalcStarAllPower.ActColDef_Table_TopElement_TableDrillDown_Drill);
        }

        private async void DrillDownRow(object pmSender, RoutedEventArgs pmE)
        {
            // A missing TableDef counts as false, so the plain drill-down action is used.
            if (rtAllPowerResult.TableDef?.DrillDownWithFather ?? false)
            {
                await ProcRowDrill(rtActStarCellRowIndex, RecalcStarAllPower.ERecalcStarAllPower.ActRowDef_Table_4_TopElement_TableDrillDown_DrillWithFather);
            }
            else
            {
                await ProcRowDrill(rtActStarCellRowIndex, RecalcStarAllPower.ERecalcStarAllPower.ActRowDef_Table_TopElement_TableDrillDown_Drill);
            }
        }

        private async void DrillUpCol(object pmSender, RoutedEventArgs pmE)
        {
            await ProcColumnDrill(rtStarDatasetColIndex, RecalcStarAllPower.ERecalcStarAllPower.ActColDef_Table_TopElement_TableDrillDown_DeDrill);
        }

        private async void DrillUpRow(object pmSender, RoutedEventArgs pmE)
        {
            await ProcRowDrill(rtActStarCellRowIndex, RecalcStarAllPower.ERecalcStarAllPower.ActRowDef_Table_TopElement_TableDrillDown_DeDrill);
        }

        /// <summary>
        /// Shows the comment dialog for the current cell and stores the result locally and on the
        /// server. The kind of dialog depends on whether a comment already exists and on the user's
        /// input rights.
        /// </summary>
        private async void EditCommentAsync(object pmSender, RoutedEventArgs pmE)
        {
            string tmpComment = GetComment(rtActStarCellRowIndex, rtActStarCellColIndex);

            if (_isRuntimeModeOn)
            {
                // In runtime mode the comparison index comes from the right edge of the first
                // selected range. It is also stored in rtStarDatasetCompIndex, and rtCellValue is
                // read fresh instead of reusing an earlier value.
                int comparisonIndex = rtStarDatasetCompIndex = GetStarDatasetComparisonIndex(CellGrid.Model.SelectedRanges[0].Right);
                rtCellValue = GetCellValue(rtActStarCellColIndex, rtActStarCellRowIndex, comparisonIndex, out var scaleType);
            }

            object tmpCellValue = rtCellValue;
            // A null value shows as "-", so the value line of the dialog is never blank.
            if (tmpCellValue == null)
            {
                tmpCellValue = "-";
            }

            string tmpCellInfoString;

            // No dialog opens when either current index is negative, because the helper returns
            // false in that case.
            if (CreateCommentColRowValueString(out tmpCellInfoString,
                                            tmpCellValue,
                                            rtActStarCellColIndex, rtActStarCellRowIndex,
                                            rtAllPowerResult.StarDataset,
                                            rtStarHelper))
            {
                rtCellCommentControl = new CellCommentControl(tmpCellInfoString, tmpComment, rtAllPowerResult.TableDef.AllowAdvancedCommentFormatting)
                {
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                    VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                };
                var connector = StaticInstances.Container.Resolve<IWcfConnector>();
                DialogResult result;
                // An existing comment opens either a close-only dialog, for users with BlockInput
                // who lack HasSyreVoAdmin, or a dialog with OK, Cancel and a secondary Delete
                // button. A cell with no comment gets a plain OK/Cancel dialog.
                if (!string.IsNullOrEmpty(tmpComment))
                {
                    if (connector.ExtendedUserInfos.UserInfos.BlockInput && !connector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin)
                    {
                        // ConfigureAwait(true) keeps the continuation on the UI thread, which is
                        // needed because the code after it reads the WPF document and refreshes
                        // the grid.
                        result = await _dialogService.ShowDialogWithResultAsync(new DialogPar
                        {
                            Content = rtCellCommentControl,
                            DialogType = DialogType.Close,
                            IsLocalized = false,
                            CanDownSize = false,
                            CanMaximize = true,
                            CanResize = true,
                            Width = 540,
                            Height = 550,
                            CanExecuteOkFunc = rtCellCommentControl.canExecute,
                        }).ConfigureAwait(true);
                    }
                    else
                    {
                        result = await _dialogService.ShowDialogWithResultAsync(new DialogPar
                        {
                            Content = rtCellCommentControl,
                            DialogType = DialogType.OkCancelAndSecondaryButton,
                            PrimaryButtonText = "AcceptChanges",
                            SecondaryButtonText = "Delete",
                            IsLocalized = false,
                            CanDownSize = false,
                            CanMaximize = true,
                            CanResize = true,
                            Width = 540,
                            Height = 550,
                            CanExecuteOkFunc = rtCellCommentControl.canExecute,
                        }).ConfigureAwait(true);
                    }
                }
                else
                {
                    result = await _dialogService.ShowDialogWithResultAsync(new DialogPar
                    {
                        Content = rtCellCommentControl,
                        DialogType = DialogType.OkCancel,
                        CanDownSize = false,
                        CanMaximize = true,
                        CanResize = true,
                        Width = 540,
                        Height = 550,
                        CanExecuteOkFunc = rtCellCommentControl.canExecute,
                    }).ConfigureAwait(true);
                }

                // The comment is saved as the XAML of the rich text document. When advanced
                // formatting is off it is replaced by plain text.
                if (result == DialogResult.Ok)
                {
                    string tmpWriteString = XamlWriter.Save(rtCellCommentControl.CtlTextBox.Document);
                    if (!rtAllPowerResult.TableDef.AllowAdvancedCommentFormatting)
                    {
                        tmpWriteString = new TextRange(rtCellCommentControl.CtlTextBox.Document.ContentStart, rtCellCommentControl.CtlTextBox.Document.ContentEnd).Text;
                        // The plain text of a FlowDocument ends with a paragraph break. When it
                        // ends in "\r\n", every trailing CR and LF is trimmed, so "abc\r\n\r\n"
                        // becomes "abc".
                        if (tmpWriteString.EndsWith("\r\n"))
                        {
                            tmpWriteString = tmpWriteString.TrimEnd('\r', '\n');
                        }
                    }

                    string lstComment = tmpComment;

                    // The server write is skipped when a non-empty text is unchanged, or when both
                    // the old and new texts are empty. Clearing an existing comment, for example
                    // "x" to "", is still written.
                    bool writeCommentToServer = true;

                    if (!string.IsNullOrEmpty(tmpWriteString) && tmpWriteString.Equals(lstComment))
                    {
                        writeCommentToServer = false;
                    }
                    else if (string.IsNullOrEmpty(tmpWriteString) && string.IsNullOrEmpty(lstComment))
                    {
                        writeCommentToServer = false;
                    }

                    ColRowDefinition tmpCol = rtAllPowerResult.StarDataset.Cols[rtActStarCellColIndex];
                    ColRowDefinition tmpRow = rtAllPowerResult.StarDataset.Rows[rtActStarCellRowIndex];

                    // Comparing with != true treats a missing column or row definition as
                    // writable; only an explicit ReadOnly blocks the save.
                    if ((tmpCol?.ReadOnly != true) && (tmpRow?.ReadOnly != true) && (writeCommentToServer))
                    {
                        try
                        {
                            // The local list is updated before the server call, so the grid shows
                            // the new text even if the write then fails.
                            SetComment(rtActStarCellRowIndex, rtActStarCellColIndex, tmpWriteString);

                            try
                            {
                                // Server errors are only logged, and Refresh still runs
                                // afterwards.
                                await rtQueryHelper.WriteCommentAsync(tmpWriteString, rtActStarCellColIndex, rtActStarCellRowIndex, rtAllPowerResult.ActiveAllPowerControlID);
                            }
                            catch (Exception exc)
                            {
                                Logger.Log(exc);
                            }
                            Refresh(true);
                        }
                        catch (Exception exc)
                        {
                            Logger.Log(exc.Message);
                        }
                    }
                }
                else if (result == DialogResult.Cancel)
                {
                    // A Cancel result from any of these dialogs leads to a Yes/No confirmation. A
                    // positive answer deletes the comment locally, writes an empty comment to the
                    // server and refreshes.
                    if (await _dialogService.ShowDialogWithResultAsync(new DialogPar
                    {
                        Content = ("Comment".GetLocalized() + " " + "Delete".GetLocalized()),
                        DialogIcon = DialogIcon.Question,
                        DialogType = DialogType.YesNo,
                        CanDownSize = false,
                        CanMaximize = false,
                        CanResize = false
                    }).ConfigureAwait(true) == DialogResult.Ok)
                    {
                        DeleteComment(rtActStarCellRowIndex, rtActStarCellColIndex);

                        try
                        {
                            await rtQueryHelper.WriteCommentAsync(string.Empty, rtActStarCellColIndex, rtActStarCellRowIndex, rtAllPowerResult.ActiveAllPowerControlID);
                        }
                        catch (Exception exc)
                        {
                            Logger.Log(exc);
                        }
                        Refresh(true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the display value of a dataset cell. The arrays are indexed as [column, row,
        /// comparison]. The scale type is set only for plain numeric cells and stays None
        /// otherwise, including for negative indices, which return null.
        /// </summary>
        private object GetCellValue(int pmOlapArrayColIndex, int pmOlapArrayRowIndex, int pmOlapArrayComparisonIndex, out StarAnalysisOptions.EScaleType pmscaleTypeOut)
        {
            object cellValue = null;
            pmscaleTypeOut = StarAnalysisOptions.EScaleType.None;

            // Negative indices mean no dataset cell; the method then returns null with scale type
            // None.
            if (pmOlapArrayColIndex >= 0 && pmOlapArrayRowIndex >= 0)
            {
                // Element columns show data about the row's first member under the first row
                // dimension's view. The key or alias is chosen by the column's
                // ElementColTypeIndex, and every other element type uses the row caption.
                if (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].ColRowType == ColRowDefinition.EColRowType.StarUltimate)
                {
                    switch (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].FormatStarUltimateColRow.ElementColType)
                    {
                        case ColRowDefinition.EElementColType.Key:
                            cellValue = GetKey(rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].MemIdTupel[0],
                                rtAllPowerResult.StarDataset.RowDimIDs[0].ViewId,
                                rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].FormatStarUltimateColRow.ElementColTypeIndex,
                                rtAllPowerResult.StarDataset.DatabaseName);
                            break;

                        case ColRowDefinition.EElementColType.Alias:
                            cellValue = GetAlias(rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].MemIdTupel[0],
                                rtAllPowerResult.StarDataset.RowDimIDs[0].ViewId,
                                rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].FormatStarUltimateColRow.ElementColTypeIndex,
                                rtAllPowerResult.StarDataset.DatabaseName);
                            break;

                        default:
                            cellValue = GetCaption(rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex], rtAllPowerResult.TableDef);
                            break;
                    }
                }
                else if (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].ColRowType == ColRowDefinition.EColRowType.Unit)
                {
                    // Unit columns use the string array when one is loaded, and otherwise call
                    // GetUnit for the row. Virtual unit columns have no fallback and give null.
                    if (rtStringArray != null)
                        cellValue = rtStringArray[pmOlapArrayColIndex, pmOlapArrayRowIndex, pmOlapArrayComparisonIndex];
                    else
                        cellValue = GetUnit(pmOlapArrayRowIndex);
                }
                else if (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].ColRowType == ColRowDefinition.EColRowType.UnitVirtual)
                {
                    if (rtStringArray != null)
                        cellValue = rtStringArray[pmOlapArrayColIndex, pmOlapArrayRowIndex, pmOlapArrayComparisonIndex];
                }
                else if (rtDoubleArray != null)
                {
                    // Sparkline and progress bar columns return a marker string instead of the
                    // number.
                    if (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].StarLightColType == EStarLightColType.SparkLine)
                    {
                        cellValue = "SparkLine";
                    }
                    else if (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].StarLightColType == EStarLightColType.ProgressBar)
                    {
                        cellValue = "ProgressBar";
                    }
                    else
                    {
                        // Data bars are checked before symbols, so a column with both set is shown
                        // as a data bar. Both cases return early and leave the scale type at None.
                        if (rtAllPowerResult?.StarDataset?.Cols[pmOlapArrayColIndex].TrafficLightDefs != null &&
                            rtAllPowerResult?.StarDataset?.Cols[pmOlapArrayColIndex].TrafficLightDefs.UseDataBars == true)
                        {
                            cellValue = DataBarCellTypeName;
                            return cellValue;
                        }

                        if (rtAllPowerResult?.StarDataset?.Cols[pmOlapArrayColIndex].TrafficLightDefs != null &&
                            rtAllPowerResult?.StarDataset?.Cols[pmOlapArrayColIndex].TrafficLightDefs.UseSymbols == true)
                        {
                            if (rtAllPowerResult?.StarDataset?.Cols[pmOlapArrayColIndex].TrafficLightDefs.SymbolsOnLeft == true)
                            {
                                cellValue = "TrafficLightOnLeft";
                            }
                            else
                            {
                                cellValue = "TrafficLight";
                            }
                            return cellValue;
                        }

                        // Only a plain numeric cell reaches this point and reads the number for
                        // the given comparison.
                        cellValue = rtDoubleArray[pmOlapArrayColIndex, pmOlapArrayRowIndex, pmOlapArrayComparisonIndex];

                        // The scale type is taken from the column if it is not Default, then from
                        // the row if the row exists and is not Default, and otherwise from the
                        // data source's analysis options.
                        if (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].ScaleType != StarAnalysisOptions.EScaleType.Default)
                            pmscaleTypeOut = rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].ScaleType;
                        else if (rtAllPowerResult.StarDataset.Rows.Length > pmOlapArrayRowIndex && rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].ScaleType != StarAnalysisOptions.EScaleType.Default)
                            pmscaleTypeOut = rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].ScaleType;
                        else
                            pmscaleTypeOut = rtAllPowerResult.TempDataSource.AnalysisOptions.ScaleType;
                    }
                }
                else if (rtStringArray != null)
                {
                    // Reached when no double array is loaded; the value comes from the string
                    // array, or stays null if that is missing too.
                    cellValue = rtStringArray[pmOlapArrayColIndex, pmOlapArrayRowIndex, pmOlapArrayComparisonIndex];
                }
            }
            return cellValue;
        }
    }
}
