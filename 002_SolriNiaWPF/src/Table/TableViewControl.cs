/*
 * Helpers that the table control's cell-query pipeline uses to style and fill grid cells: cell
 * borders, ABCD data bars, sparklines, summary values, row captions and units, and lookups of
 * single-field definitions. Most of them read the shared rtAllPowerResult, whose TableDef holds
 * the layout and appearance settings and whose StarDataset holds the columns and rows. Numeric
 * cell values come from rtDoubleArray, indexed as [column, row, comparison]. Row indexes that
 * AddAggregatedRowAppearance records are read later by CreateDataBarCell, so a row must be
 * recorded before its data bar is styled if it is to get the aggregated appearance.
 */
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Table.TrafficLightDataTemplates;
using BelveRio;
using BelveRio.Helpers;
using BelveRio.Models;
using LanguageHelper = GalmeVo.WPF.Localization.LanguageHelper;
using Logger = PrinoVia.Helpers.Logger;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using Syncfusion.Windows.Controls.Cells;
using Syncfusion.Windows.Controls.Grid;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.UI.Xaml.Grid;
using System.Windows.Controls;
using System.Windows.Media;

namespace SolriNia.WPF.Table
{
    public partial class TableViewControl : UserControl, IDisposable, ITableViewControl
    {
        /// <summary>
        /// Reads one value from rtDoubleArray and passes it to CreateSpecialSummaryTextCell. An
        /// index at or past any dimension's length skips the cell instead of throwing. The method
        /// returns false on every path, so its result never shows whether a cell was built.
        /// </summary>
        private bool CreateSpecialInfoDoubleCell(GridQueryCellInfoEventArgs pmE, int lcOlapArrayColIndex, int lcOlapArrayRowIndex, int lcOlapArrayComparisonIndex, bool applyOnlyFormatIn)
        {
            // The array is laid out as [column, row, comparison], so dimension 0 is the column
            // count and dimension 2 is the number of comparisons.
            int lenghtColDoubleArray = rtDoubleArray.GetLength(0);
            int lenghtrowDoubleArray = rtDoubleArray.GetLength(1);
            int compsDoubleArray = rtDoubleArray.GetLength(2);

            if (lcOlapArrayColIndex < lenghtColDoubleArray && lcOlapArrayRowIndex < lenghtrowDoubleArray && lcOlapArrayComparisonIndex < compsDoubleArray)
            {
                var value = rtDoubleArray[lcOlapArrayColIndex, lcOlapArrayRowIndex, lcOlapArrayComparisonIndex];

                CreateSpecialSummaryTextCell(value, lcOlapArrayColIndex, lcOlapArrayRowIndex, pmE, applyOnlyFormatIn);
            }

            return false;
        }

        /// <summary>
        /// Reads a displayed grid value as a double, using grid coordinates rather than the indexes
        /// of rtDoubleArray. Null, empty and unconvertible values all give 0, and a conversion
        /// error is logged instead of thrown.
        /// </summary>
        private double GetTableValue(int rowindex, int colindex)
        {
            double result = 0;
            try
            {
                var val = CellGrid.Model[rowindex, colindex].CellValue;
                if (val != null)
                {
                    // A stored double is returned as it is. Column 0 is treated as a non-numeric
                    // header column, so any non-double value there stays 0.
                    if (val is double d)
                        result = d;
                    else if (colindex > 0)
                    {
                        if (string.IsNullOrEmpty(val as string))
                            result = 0;
                        else
                            result = Convert.ToDouble(val as string);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Sets the borders of a body cell from the TableDef settings. With no TableDef, or with
        /// ShowGrid off, every border becomes a transparent pen of width 0. With ShowGrid on, the
        /// colour comes from StarlightBorderColor if that is set, and otherwise from
        /// Appearance.BorderColor.
        /// </summary>
        private void ApplyGeneralBorders(GridQueryCellInfoEventArgs pmE)
        {
            if (dontApplyBorderAppearance)
                return;

            if (rtAllPowerResult.TableDef != null)
            {
                if (rtAllPowerResult.TableDef.ShowGrid)
                {
                    callsApplayBorderAppearance++;
                    CellBordersInfo borders = new ();

                    borders.ResetAll();

                    ArgbColor color = rtAllPowerResult.TableDef?.Appearance.BorderColor;

                    // onlyStarlight is true when none of the four side flags is set. It then means
                    // "draw every side in the base border colour".
                    bool onlyStarlight = ((rtAllPowerResult.TableDef?.StarlightBorderLeft == false) && (rtAllPowerResult.TableDef?.StarlightBorderTop == false) && (rtAllPowerResult.TableDef?.StarlightBorderRight == false) && (rtAllPowerResult.TableDef?.StarlightBorderBottom == false));

                    // An explicit starlight colour overrides the base colour and clears
                    // onlyStarlight. With a starlight colour but no side flags, the check below
                    // fails and the cell gets fully transparent borders.
                    if (rtAllPowerResult.TableDef?.StarlightBorderColor.isEmpty == false)
                    {
                        color = rtAllPowerResult.TableDef?.StarlightBorderColor;
                        onlyStarlight = false;
                    }
                    else if ((rtAllPowerResult.TableDef?.Appearance.BorderColor.isEmpty == true) || StyleHelper.ColorIsTransparent(rtAllPowerResult.TableDef?.Appearance.BorderColor))
                    {
                        if ((rtAllPowerResult.TableDef?.StarlightBorderColor.isEmpty == true))
                        {
                            return;
                        }
                    }

                    if (!color.isEmpty)
                    {
                        // At least one side flag, or the all-sides fallback, is needed. Otherwise
                        // control falls through to the transparent borders below.
                        if ((bool)rtAllPowerResult.TableDef?.StarlightBorderLeft || (bool)rtAllPowerResult.TableDef?.StarlightBorderTop || (bool)rtAllPowerResult.TableDef?.StarlightBorderRight || (bool)rtAllPowerResult.TableDef?.StarlightBorderBottom || onlyStarlight)
                        {

                            var borderBrush = StyleHelper.LanravanBrushes(color);


                            // All sides start transparent, so only the sides switched on below
                            // become visible.
                            borders.Top = new Pen(Brushes.Transparent, 0);
                            borders.Bottom = new Pen(Brushes.Transparent, 0);
                            borders.Left = new Pen(Brushes.Transparent, 0);
                            borders.Right = new Pen(Brushes.Transparent, 0);

                            // The flags work in pairs: setting either Left or Right draws both
                            // vertical sides. Each pen is half the stroke width, so a
                            // StarlightBorderStrokeWidth of 2 gives pens of width 1.0, because
                            // neighbouring cells share each edge.
                            if ((bool)rtAllPowerResult.TableDef?.StarlightBorderLeft || (bool)rtAllPowerResult.TableDef?.StarlightBorderRight || onlyStarlight)
                            {
                                borders.Left = new Pen(borderBrush, Convert.ToDouble(rtAllPowerResult.TableDef?.StarlightBorderStrokeWidth * 0.5));
                                borders.Right = new Pen(borderBrush, Convert.ToDouble(rtAllPowerResult.TableDef?.StarlightBorderStrokeWidth * 0.5));
                            }

                            // Top and Bottom are paired in the same way as Left and Right above.
                            if ((bool)rtAllPowerResult.TableDef?.StarlightBorderTop || (bool)rtAllPowerResult.TableDef?.StarlightBorderBottom || onlyStarlight)
                            {
                                borders.Top = new Pen(borderBrush, Convert.ToDouble(rtAllPowerResult.TableDef?.StarlightBorderStrokeWidth * 0.5));
                                borders.Bottom = new Pen(borderBrush, Convert.ToDouble(rtAllPowerResult.TableDef?.StarlightBorderStrokeWidth * 0.5));
                            }

                            pmE.Style.Borders = borders;
                            return;

                        }
                    }
                    // Reached when the colour is empty or no side applies, for example when a
                    // starlight colour is set without any side flag.
                    pmE.Style.Borders.All = new Pen(Brushes.Transparent, 0);
                    return;
                }
                else
                {
                    pmE.Style.Borders.All = new Pen(Brushes.Transparent, 0);
                }
            }
            else
            {
                pmE.Style.Borders.All = new Pen(Brushes.Transparent, 0);
            }

        }

        /// <summary>
        /// Header cells get all four sides in HeaderAppearance.BorderColor with
        /// defaultBorderThickness, or transparent borders when ShowGrid is off. This method does
        /// not check TableDef for null before reading ShowGrid.
        /// </summary>
        private void ApplyHeaderBorders(GridQueryCellInfoEventArgs pmE)
        {
            if (dontApplyBorderAppearance)
                return;

            if (rtAllPowerResult.TableDef.ShowGrid)
            {
                callsApplayBorderAppearance++;
                CellBordersInfo borders = new();

                borders.ResetAll();

                var color = StyleHelper.LanravanBrushes(rtAllPowerResult.TableDef?.HeaderAppearance.BorderColor);

                borders.Left = new Pen(color, defaultBorderThickness);
                borders.Top = new Pen(color, defaultBorderThickness);
                borders.Right = new Pen(color, defaultBorderThickness);
                borders.Bottom = new Pen(color, defaultBorderThickness);

                pmE.Style.Borders = borders;
                return;
            }

            pmE.Style.Borders.All = new Pen(Brushes.Transparent, 0);
        }

        /// <summary>
        /// Same as ApplyHeaderBorders, but the colour comes from the caller. This version neither
        /// honours dontApplyBorderAppearance nor increments callsApplayBorderAppearance.
        /// </summary>
        private void ApplyUltimateHeaderBorders(GridQueryCellInfoEventArgs pmE, ArgbColor pmUltimateHeaderColor)
        {
            if (rtAllPowerResult.TableDef.ShowGrid)
            {
                CellBordersInfo borders = new();

                borders.ResetAll();

                var color = StyleHelper.LanravanBrushes(pmUltimateHeaderColor);

                borders.Left = new Pen(color, defaultBorderThickness);
                borders.Top = new Pen(color, defaultBorderThickness);
                borders.Right = new Pen(color, defaultBorderThickness);
                borders.Bottom = new Pen(color, defaultBorderThickness);

                pmE.Style.Borders = borders;
                return;
            }

            pmE.Style.Borders.All = new Pen(Brushes.Transparent, 0);
        }

        /// <summary>
        /// Records a StarDataset row index as an aggregated row and creates the collection the
        /// first time one is added. CreateDataBarCell checks this collection to choose between the
        /// aggregated and the basis row appearance.
        /// </summary>
        private void AddAggregatedRowAppearance(int pmOlapArrayRowIndex)
        {
            rtAggregatedRowAppearanceIndexes ??= [];

            rtAggregatedRowAppearanceIndexes.Add(pmOlapArrayRowIndex);
        }

        /// <summary>
        /// Finds the unit to show for a row. A unit found in the slicers wins. Otherwise the first
        /// row dimension of type Unit whose member resolves gives that member's VarUnit, and if
        /// none resolves the result is "".
        /// </summary>
        private string GetUnit(int pmOlapArrayRowIndex)
        {
            var unit = GetUnit(rtAllPowerResult.StarDataset.Slicers);

            if (string.IsNullOrEmpty(unit))
            {
                // RowDimIDs and each row's MemIdTupel run in parallel, so position i of the tuple
                // is the member of dimension i.
                for (var i = 0; i < rtAllPowerResult.StarDataset.RowDimIDs.Length; i++)
                {
                    var did = rtAllPowerResult.StarDataset.RowDimIDs[i];

                    var dim = rtStarHelper.GetDimFromDimId(did, true);
                    if (dim != null && dim.Type == EStarDimType.Unit)
                    {
                        dim = rtStarHelper.MetaDataFromCache(dim);
                        // If this member is not found, the loop goes on to any later Unit
                        // dimension instead of stopping.
                        var memid = rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].MemIdTupel[i];
                        var varUnit = dim.GetElementById(memid);
                        if (varUnit != null)
                            return varUnit.VarUnit.ToString();
                    }
                }

            }

            return unit;
        }

        /// <summary>
        /// Returns the VarUnit of the first slicer whose dimension is of type Unit, or "" when no
        /// slicer matches, including when there are no slicers at all.
        /// </summary>
        private string GetUnit(StarElement[] pmSlicers)
        {
            foreach (var slicer in pmSlicers)
            {
                var element = rtStarHelper.MetaDataFromCache(slicer, rtAllPowerResult.StarDataset.DatabaseName);
                // The element's Dim is replaced with the full dimension looked up by its id,
                // because the type check below reads Dim.Type from it.
                element.Dim = rtStarHelper.GetDimFromDimId(element.Dim.DimId, true);
                if (element.Dim.Type == EStarDimType.Unit)
                {
                    return element.VarUnit.ToString();
                }

            }

            return "";
        }

        /// <summary>
        /// Returns the definition's caption, with row-substring substitution applied when the
        /// PresTableDef asks for it, or "" for a null definition.
        /// </summary>
        public string GetCaption(ColRowDefinition pmColRowDefinition, PresTableDef pmPresTableDef)
        {
            if (pmColRowDefinition != null)
            {
                var caption = pmColRowDefinition.Caption;
                if (pmPresTableDef != null && !string.IsNullOrEmpty(pmPresTableDef.OldRowSubstring))
                {
                    // RowSubStringBeginsWith is tested with ConditionMet's default Contains mode.
                    // An empty condition matches every caption.
                    if (ConditionMet(caption, pmPresTableDef.RowSubStringBeginsWith))
                    {
                        // The old substrings are replaced one after another, so each step sees the
                        // result of the one before. For example, OldRowSubstring "A|B" with
                        // NewRowSubstring "X" turns "AB1" into "XB1" and then into "XX1".
                        var oldSubstrings = pmPresTableDef.OldRowSubstring.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var s in oldSubstrings)
                        {
                            caption = caption.Replace(s, pmPresTableDef.NewRowSubstring);
                        }
                    }
                }
                return caption;
            }
            return "";
        }

        /// <summary>
        /// Like the two-argument GetCaption, except that when the data source uses ultimate rows,
        /// the caption at the definition's Index replaces the definition's own caption.
        /// </summary>
        public string GetCaption(AllPowerResult pmAllPowerResult, ColRowDefinition pmColRowDefinition, PresTableDef pmPresTableDef)
        {
            if (pmColRowDefinition != null)
            {
                string caption = pmColRowDefinition.Caption;
                // If ItemsCaptions is null or too short for Index, the definition's caption is
                // kept.
                if (pmAllPowerResult.TempDataSource.UseUltimateRows)
                {
                    if (pmAllPowerResult.TempDataSource.UltimateRows.ItemsCaptions != null && pmAllPowerResult.TempDataSource.UltimateRows.ItemsCaptions.Count > pmColRowDefinition.Index)
                        caption = pmAllPowerResult.TempDataSource.UltimateRows.ItemsCaptions[pmColRowDefinition.Index];
                }

                // An empty caption skips substitution here, so ConditionMet never runs on an empty
                // source.
                if (pmPresTableDef != null && !string.IsNullOrEmpty(caption) && !string.IsNullOrEmpty(pmPresTableDef.OldRowSubstring))
                {
                    if (ConditionMet(caption, pmPresTableDef.RowSubStringBeginsWith))
                    {
                        var oldSubstrings = pmPresTableDef.OldRowSubstring.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var s in oldSubstrings)
                        {
                            caption = caption.Replace(s, pmPresTableDef.NewRowSubstring);
                        }
                    }
                }
                return caption;
            }
            return "";
        }

        /// <summary>
        /// GetStarElement, GetAlias and GetKey forward their arguments unchanged to rtStarHelper.
        /// </summary>
        public StarElement GetStarElement(string pmMemTupelId, string pmViewId, string pmDatabaseName)
        {
            return rtStarHelper.GetStarElement(pmMemTupelId, pmViewId, pmDatabaseName);
        }

        public string GetAlias(string pmMemTupelId, string pmViewId, int pmNumber, string pmDatabaseName)
        {
            return rtStarHelper.GetAlias(pmMemTupelId, pmViewId, pmNumber, pmDatabaseName);
        }

        public string GetKey(string pmMemTupelId, string pmViewId, int pmNumber, string pmDatabaseName)
        {
            return rtStarHelper.GetKey(pmMemTupelId, pmViewId, pmNumber, pmDatabaseName);
        }

        /// <summary>
        /// Checks if any of the sub strings or the compelte source string are contained in or equal to the source (filter condition)
        /// </summary>
        /// <param name="pmSource">Source string</param>
        /// <param name="pmCondition">Pipe seperated list of conditions</param>
        public bool ConditionMet(string pmSource, string pmCondition, EHighlightingFilterCondition pmFilterCondition = EHighlightingFilterCondition.Contains)
        {
            // A null or empty condition counts as a match, so an unset filter lets everything
            // through.
            if (string.IsNullOrEmpty(pmCondition))
                return true;

            // Empty entries are kept, so "North|" also yields "". An empty entry matches every
            // source in the Contains, BeginsWith and EndsWith modes, and only an empty source in
            // EqualsString mode. Matching is case-sensitive, and a filter mode not listed below
            // matches nothing.
            var a = pmCondition.Split('|');
            foreach (var value in a)
            {
                switch (pmFilterCondition)
                {
                    case EHighlightingFilterCondition.Contains:
                        if (pmSource.Contains(value))
                            return true;
                        break;
                    case EHighlightingFilterCondition.EqualsString:
                        if (pmSource.Equals(value))
                            return true;
                        break;
                    case EHighlightingFilterCondition.BeginsWith:
                        if (pmSource.StartsWith(value))
                            return true;
                        break;
                    case EHighlightingFilterCondition.EndsWith:
                        if (pmSource.EndsWith(value))
                            return true;
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Reports whether any single-field definition points at this StarDataset cell. A column is
        /// matched by ColKey1 if that is set, otherwise by ColCaption, and the row is matched the
        /// same way with RowKey1 and RowCaption. A definition with neither a key nor a caption
        /// never matches.
        /// </summary>
        private bool IsSingleField(int pmOlapArrayColIndex, int pmOlapArrayRowIndex, List<StarDataCell> pmTableDefStarDataCells)
        {
            foreach (StarDataCell tableDefStarDataCell in pmTableDefStarDataCells)
            {
                var foundCol = false;
                var foundRow = false;

                // The key takes priority over the caption. When ColKey1 is set, ColCaption is
                // ignored even if the key does not match.
                if (!string.IsNullOrEmpty(tableDefStarDataCell.ColKey1))
                {
                    foundCol = tableDefStarDataCell.ColKey1.Equals(rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].Key);
                }
                else if (!string.IsNullOrEmpty(tableDefStarDataCell.ColCaption))
                {
                    foundCol = tableDefStarDataCell.ColCaption.Equals(rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].Caption);
                }

                // The row is compared only after the column matches, so the row lookup is reached
                // only for definitions on this column.
                if (foundCol)
                {
                    if (!string.IsNullOrEmpty(tableDefStarDataCell.RowKey1))
                    {
                        foundRow = tableDefStarDataCell.RowKey1.Equals(rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].Key);
                    }
                    else if (!string.IsNullOrEmpty(tableDefStarDataCell.RowCaption))
                    {
                        foundRow = tableDefStarDataCell.RowCaption.Equals(rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].Caption);
                    }
                }

                if (foundCol && foundRow)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same matching rules as IsSingleField, but returns the first matching definition, or null
        /// for a null or empty list or when nothing matches.
        /// </summary>
        private StarDataCell GetSingleField(int pmOlapArrayColIndex, int pmOlapArrayRowIndex, List<StarDataCell> pmTableDefStarDataCells)
        {
            if (pmTableDefStarDataCells != null && pmTableDefStarDataCells.Count > 0)
            {
                foreach (var tableDefStarDataCell in pmTableDefStarDataCells)
                {
                    var foundCol = false;
                    var foundRow = false;

                    if (!string.IsNullOrEmpty(tableDefStarDataCell.ColKey1))
                    {
                        foundCol = tableDefStarDataCell.ColKey1.Equals(rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].Key);
                    }
                    else if (!string.IsNullOrEmpty(tableDefStarDataCell.ColCaption))
                    {
                        foundCol = tableDefStarDataCell.ColCaption.Equals(rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].Caption);
                    }

                    // Unlike IsSingleField, this checks that the row index is in range and treats
                    // an out-of-range row as no match.
                    if (foundCol && rtAllPowerResult.StarDataset.Rows.Length > pmOlapArrayRowIndex)
                    {
                        if (!string.IsNullOrEmpty(tableDefStarDataCell.RowKey1))
                        {
                            foundRow = tableDefStarDataCell.RowKey1.Equals(rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].Key);
                        }
                        else if (!string.IsNullOrEmpty(tableDefStarDataCell.RowCaption))
                        {
                            foundRow = tableDefStarDataCell.RowCaption.Equals(rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].Caption);
                        }
                    }

                    if (foundCol && foundRow)
                    {
                        return tableDefStarDataCell;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same matching as IsSingleField, but returns the position of the first match in the list,
        /// or -1, so callers can address the definition by index.
        /// </summary>
        private int GetSingleFieldIndex(int pmOlapArrayColIndex, int pmOlapArrayRowIndex, List<StarDataCell> pmTableDefStarDataCells)
        {
            if (pmTableDefStarDataCells != null && pmTableDefStarDataCells.Count > 0)
            {
                for (var index = 0; index < pmTableDefStarDataCells.Count; index++)
                {
                    var tableDefStarDataCell = pmTableDefStarDataCells[index];
                    var foundCol = false;
                    var foundRow = false;

                    if (!string.IsNullOrEmpty(tableDefStarDataCell.ColKey1))
                    {
                        foundCol = tableDefStarDataCell.ColKey1.Equals(rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].Key);
                    }
                    else if (!string.IsNullOrEmpty(tableDefStarDataCell.ColCaption))
                    {
                        foundCol = tableDefStarDataCell.ColCaption.Equals(rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].Caption);
                    }

                    if (foundCol)
                    {
                        if (!string.IsNullOrEmpty(tableDefStarDataCell.RowKey1))
                        {
                            foundRow = tableDefStarDataCell.RowKey1.Equals(rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].Key);
                        }
                        else if (!string.IsNullOrEmpty(tableDefStarDataCell.RowCaption))
                        {
                            foundRow = tableDefStarDataCell.RowCaption.Equals(rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].Caption);
                        }
                    }

                    if (foundCol && foundRow)
                    {
                        return index;
                    }
                }
            }

            return -1;
        }
        
        /// <summary>
        /// Turns a cell into an ABCD progress bar. The value comes from rtDoubleArray, while the
        /// width and range come from the StarDataset column. Any exception is logged, and the cell
        /// keeps the style properties already set before the failure.
        /// </summary>
        private void CreateDataBarCell(GridQueryCellInfoEventArgs pmE, int pmOlapArrayRowIndex, int pmOlapArrayColIndex, int pmColOffset, int pmOlapArrayComparisonIndex)
        {
            try
            {
                // pmColOffset moves only the read from rtDoubleArray, so the bar can show a value
                // from another column while its size and scale come from column
                // pmOlapArrayColIndex.
                var cellValue = rtDoubleArray[pmOlapArrayColIndex + pmColOffset, pmOlapArrayRowIndex, pmOlapArrayComparisonIndex];

                pmE.Style.CellType = "DataTemplate";
                pmE.Style.CellItemTemplateKey = "ABCDProgressBarTemplate";

                var abcdDef = rtAllPowerResult.TableDef.AbcdDef;


                var olapCol = rtAllPowerResult?.StarDataset?.Cols[pmOlapArrayColIndex];

                // If the AbcdDef is missing, ProgressBarBrush returns null, and reading its
                // channels below throws into the catch.
                var cellValueBrushColor = ProgressBarBrush(abcdDef, cellValue);

                // Five units are kept free of the column width. For a column 105 wide with MinVal
                // 0, MaxVal 200 and value 50, abcdWidth is 100 and the ratio 0.25 gives a bar 25
                // wide.
                var abcdWidth = olapCol.Width - 5;
                var cellvalueWidth = (abcdWidth) * Ratio(cellValue, olapCol.MinVal, olapCol.MaxVal);

                // The column maximum is formatted with the column definition and the current
                // language's number format, and is passed as the bar's text.
                var maxValues = ConvertDoubleToString(olapCol.MaxVal, GetColDef(pmOlapArrayColIndex), LanguageHelper.NumberFormatInfo);

                pmE.Style.CellValue = new ABCDProgressBar(abcdWidth, cellvalueWidth, new SolidColorBrush(Color.FromArgb(cellValueBrushColor.A, cellValueBrushColor.R, cellValueBrushColor.G, cellValueBrushColor.B)), maxValues);

                // Row-level appearance takes precedence, but it is applied only when both the
                // basis and the aggregated appearance exist and some aggregated rows have been
                // recorded. Otherwise the cell keeps its current look.
                if (rtAllPowerResult.TableDef?.ApplyRowLevelApperance == true)
                {
                    if (rtAllPowerResult.TableDef.BasisRowAppearance != null && rtAllPowerResult.TableDef.AggregatedRowAppearance != null && rtAggregatedRowAppearanceIndexes != null)
                    {
                        if (rtAggregatedRowAppearanceIndexes.Contains(pmOlapArrayRowIndex))
                        {
                            ApplyAppearance(pmE, rtAllPowerResult.TableDef.AggregatedRowAppearance, false, false);
                        }
                        else
                        {
                            ApplyAppearance(pmE, rtAllPowerResult.TableDef.BasisRowAppearance, false, false);
                        }
                    }
                }
                else if (StyleHelper.IsAppearanceSet(rtAllPowerResult.TableDef?.AlternateRowAppearance))
                {
                    // Odd StarDataset rows get the alternate appearance and even rows the normal
                    // one, so the banding follows data rows rather than grid rows.
                    if (pmOlapArrayRowIndex%2 == 1)
                        ApplyAppearance(pmE, rtAllPowerResult.TableDef?.AlternateRowAppearance, false, false);
                    else
                        ApplyAppearance(pmE, rtAllPowerResult.TableDef?.RowAppearance, false, false);
                }
                else
                {
                    if (rtAllPowerResult.TableDef?.RowAppearance?.isEmpty == false)
                        ApplyAppearance(pmE, rtAllPowerResult.TableDef.RowAppearance, false, false);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Scales a value against a column's range. An all-negative range is shifted so that its
        /// maximum is 0. For min -10, max -2 and value -5 this gives min -8, value -3 and max 0, so
        /// the result is -3 / 8 = -0.375.
        /// </summary>
        private static double Ratio(double pmValue, double pmMin, double pmMax)
        {
            if (pmMax <= 0)
            {
                pmMin = pmMin - pmMax;
                pmValue = pmValue - pmMax;
                pmMax = pmMax - pmMax;
            }
            else if (pmMin >= 0)
            {
                pmMin = pmMin - pmMin;
                pmValue = pmValue - pmMin;
                pmMax = pmMax - pmMin;
            }

            // A range that spans zero is not shifted. For min -4, max 6 and value 3 the result is
            // 3 / 10 = 0.3. A zero or NaN difference is replaced by 1 to avoid dividing by zero.
            var diff = Math.Abs(pmMax - pmMin);

            if (!(diff > 0))
                diff = 1;

            return (pmValue / diff);
        }

        /// <summary>
        /// Picks the class colour from cumulative, inclusive thresholds. With A=70, B=20 and C=10,
        /// the value 65 gives A, 85 gives B (at most 90), 95 gives C (at most 100) and 120 gives D.
        /// Any exception, such as a null definition, yields null.
        /// </summary>
        private static ArgbColor ProgressBarBrush(AbcdDef pmAbcdDef, double pmCellValue)
        {
            try
            {
                if (pmCellValue <= pmAbcdDef.ClassAPercent)
                {
                    return pmAbcdDef.ClassAColor;
                }
                if (pmCellValue <= pmAbcdDef.ClassAPercent + pmAbcdDef.ClassBPercent)
                {
                    return pmAbcdDef.ClassBColor;
                }
                if (pmCellValue <= (pmAbcdDef.ClassAPercent + pmAbcdDef.ClassBPercent + pmAbcdDef.ClassCPercent))
                {
                    return pmAbcdDef.ClassCColor;
                }

                return pmAbcdDef.ClassDColor;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Fills a sparkline cell with one point per column from the column's configured start to
        /// its end. It adjusts the template key that the caller already set on the style so that a
        /// zero line is drawn when the series keeps one sign. Errors are logged, not thrown.
        /// </summary>
        private void CreateSparklineCell(GridQueryCellInfoEventArgs pmE,
            int pmOlapArrayRowIndex, int pmOlapArrayColIndex, int pmOlapArrayComparisonIndex)
        {
            try
            {

                var lc = new SparkLineModelViewModel();

                // The start and end columns are given by key or fixed key and resolve to
                // StarDataset column indexes, with -1 when they are not found.
                var startIndex = GetColIndexFromKeyOrFixedKey(rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].SparkLineColStart, rtAllPowerResult);
                var endIndex = GetColIndexFromKeyOrFixedKey(rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].SparkLineColEnd, rtAllPowerResult);

                // The range must contain at least two columns, and both ends are included. Each
                // point's Number is the absolute column index, not its position in the series.
                if (startIndex >= 0 && endIndex >= 0 && endIndex > startIndex)
                {
                    for (var i = startIndex; i <= endIndex; i++)
                    {
                        lc.Match.Add(new SparkLineModel()
                            {
                                Number = i, Value = rtDoubleArray[i, pmOlapArrayRowIndex, pmOlapArrayComparisonIndex],
                                ColumnHeader = rtAllPowerResult.StarDataset.Cols[i].Caption
                            });
                    }
                }
                else
                {
                    var position = $"{"Row".GetLocalized()}: {pmOlapArrayRowIndex} {"Column".GetLocalized()}: {pmOlapArrayColIndex}";

                    // Each problem is logged on its own, together with the localized row and
                    // column position. When start equals end, none of these three checks fires, so
                    // the sparkline stays empty and nothing is logged.
                    if (startIndex == -1)
                        Logger.LogError("IndexStartColSparklineCellError".GetLocalized() + " " + position);

                    if (endIndex == -1)
                        Logger.LogError("IndexEndColSparklineCellError".GetLocalized() + " " + position);

                    if (startIndex > endIndex)
                        Logger.LogError("IndexesSparklineCellError".GetLocalized() + " " + position);
                }

                var showNullRowForPositiveValues = false;
                var showNullRowForNegativeValues = false;

                // Both scans compare every later point with the first point only, because
                // lastValue is never updated. Multiplying by -1 and testing for below zero means
                // "greater than zero".
                if (lc.Match.Count > 0)
                {
                    var lastValue = lc.Match[0].Value;

                    for (var i = 1; i < lc.Match.Count; i++)
                    {
                        // For the values [3, -1, 4], the first point 3 and the later point 4 are
                        // both positive, so the positive flag is set. The negative flag stays
                        // false because the first point is not negative.
                        if ((lc.Match[i].Value * -1) < 0 && (lastValue * -1) < 0)
                        {
                            showNullRowForPositiveValues = true;
                            break;
                        }
                    }

                    // Needs a negative first point and at least one later negative point. Because
                    // the first point cannot be both positive and negative, at most one of the two
                    // flags is set. A first point of 0 sets neither flag.
                    for (var i = 1; i < lc.Match.Count; i++)
                    {
                        if ((lc.Match[i].Value * -1) > 0 && (lastValue * -1) > 0)
                        {
                            showNullRowForNegativeValues = true;
                            break;
                        }
                    }
                }

                // Only the area and column templates have zero-line variants. The plain line
                // template maps to itself, and an unknown key is left as it is.
                if (showNullRowForPositiveValues)
                {
                    switch (pmE.Style.CellItemTemplateKey)
                    {
                        case "SparkLineTemplate":
                            pmE.Style.CellItemTemplateKey = "SparkLineTemplate";
                            break;
                        case "AreaSparklineTemplate":
                            pmE.Style.CellItemTemplateKey = "AreaSparklineTemplateWithNullRowForPositiveValues";
                            break;
                        case "ColumnSparklineTemplate":
                            pmE.Style.CellItemTemplateKey = "ColumnSparklineTemplateWithNullRowForPositiveValues";
                            break;
                    }
                }

                if (showNullRowForNegativeValues)
                {
                    switch (pmE.Style.CellItemTemplateKey)
                    {
                        case "SparkLineTemplate":
                            pmE.Style.CellItemTemplateKey = "SparkLineTemplate";
                            break;
                        case "AreaSparklineTemplate":
                            pmE.Style.CellItemTemplateKey = "AreaSparklineTemplateWithNullRowForNegativeValues";
                            break;
                        case "ColumnSparklineTemplate":
                            pmE.Style.CellItemTemplateKey = "ColumnSparklineTemplateWithNullRowForNegativeValues";
                            break;
                    }
                }

                // The view model is assigned even when it has no points, so an invalid range shows
                // an empty sparkline rather than the raw value.
                pmE.Style.CellValue = lc;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Runs a raw string through the same QueryCellInfo formatting the grid uses, for grid row
        /// rowIndexIn and grid column colIndexIn. Null or empty input is returned at once.
        /// </summary>
        public string SetNextValue(string valueIn, int rowIndexIn, int colIndexIn)
        {
            if (!string.IsNullOrEmpty(valueIn))
            {
                var i = new RowColumnIndex();
                i.ColumnIndex = colIndexIn;
                i.RowIndex = rowIndexIn;

                // A new style carrying only the input value stands in for the grid's own style.
                // The handler sees no other style settings the grid cell may have.
                var e = new GridQueryCellInfoEventArgs(i, new GridStyleInfo() { CellValue = valueIn });

                QueryCellInfo(this, e);

                // If the handler leaves a non-string value, such as a sparkline or progress bar
                // object, the original input is returned instead.
                if (e.Style.CellValue is string)
                    return e.Style.CellValue as string;
            }
            return valueIn;
        }
    }
}
