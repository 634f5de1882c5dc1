/*
 * Converts the star dataset of an AllPowerResult into dense arrays indexed as [column, row,
 * comparison], or as [column, comparison] for sums, and writes single cells back into such arrays.
 * Each reader sizes its array from the dataset's NumberCols, NumberRows and NumberComparisons and
 * copies in the cells that fall within bounds. Cells it does not fill keep their default, so
 * missing cells read as zero or null. Numeric readers use DataRows, text readers use TextRows, and
 * the comment reader uses CommentText.
 */
using CalvoVia.AllPower;

namespace SolriNia.WPF.Models
{
    public static class LanravanDataPoints
    {
        /// <summary>
        /// The arguments come row first, then column, but the array is indexed column first. Any
        /// exception from the write, such as an index out of range, is caught, and the same array
        /// is returned unchanged.
        /// </summary>
        public static double[,,] SetCellValueInStarDataset(AllPowerResult pmAllPowerResult, int pmRowIndex, int pmColIndex, int pmComparisonIndex, double pmNewCellValue, double[,,] pmDoubleArray)
        {
            try
            {
                    pmDoubleArray[pmColIndex, pmRowIndex, pmComparisonIndex] = pmNewCellValue;
            }
            catch (Exception)
            {
            }

            return pmDoubleArray;
        }

        /// <summary>
        /// Works like the numeric overload but for text cells: indexing is column first, and a
        /// failed write leaves the array as it was.
        /// </summary>
        public static string[,,] SetCellValueInStarDataset(AllPowerResult pmAllPowerResult, int pmRowIndex, int pmColIndex, int pmComparisonIndex, string pmNewCellValue, string[,,] pmStringArray)
        {
            try
            {
                    pmStringArray[pmColIndex, pmRowIndex, pmComparisonIndex] = pmNewCellValue;
            }
            catch (Exception)
            {
            }

            return pmStringArray;
        }

        public static double[,,] GetCellArrayFromAllPowerData(AllPowerResult pmAllPowerResult, int pmAdditionalInfosRowsCount = 0, bool isMapPoupu = false)
        {
            if (pmAllPowerResult.StarDataset != null)
            {
                // With no additional info rows the height is NumberRows; otherwise it is
                // NumberRows plus the extra count plus one. For example, 10 rows with 2 extras
                // give a height of 13.
                int n = pmAdditionalInfosRowsCount == 0 ? pmAllPowerResult.StarDataset.NumberRows : pmAllPowerResult.StarDataset.NumberRows + pmAdditionalInfosRowsCount + 1;
                int cols = pmAllPowerResult.StarDataset.NumberCols;
                List<int> availableColNumbers = new List<int>();
                // In map popup mode only columns not marked Hidden are collected. The array
                // narrows to their count only when TempDataSource exists and UseUltimateCols is
                // false.
                if (isMapPoupu == true)
                {
                    for (int i = 0; i < pmAllPowerResult.StarDataset.NumberCols; i++)
                    {
                        if (pmAllPowerResult.StarDataset.Cols[i].Hidden == false)
                        {
                            availableColNumbers.Add(i);

                        }
                    }
                    // When TempDataSource is null, both this comparison and the one in the write
                    // loop come out false. The width then stays NumberCols, while the loop below
                    // still packs values by their visible position.
                    if (pmAllPowerResult.TempDataSource?.UseUltimateCols == false)
                    {
                        cols = availableColNumbers.Count;
                    }
                }
                // Zero columns gives null. A dataset without DataRows gives a zero-filled array of
                // the computed size.
                if (cols > 0)
                {
                    double[,,] values = new double[cols, n, pmAllPowerResult.StarDataset.NumberComparisons];
                    if (pmAllPowerResult.StarDataset.DataRows == null)
                    {
                        return values;
                    }

                    foreach (StarDataRow dataRow in pmAllPowerResult.StarDataset.DataRows)
                    {
                        // Rows are placed by each row's RowNumber, not by their order in DataRows.
                        int row = dataRow.RowNumber;
                        foreach (var col in dataRow.StarDataCols)
                        {
                            if (isMapPoupu == true)
                            {
                                // In popup mode, cells of hidden columns are skipped. Example:
                                // with five columns and column 1 hidden, the visible columns are
                                // 0, 2, 3 and 4. Column 3 then lands at index 2 in packed mode and
                                // at index 3 when UseUltimateCols is true.
                                if (availableColNumbers.Contains(col.Col))
                                {
                                    if (pmAllPowerResult.TempDataSource?.UseUltimateCols == true)
                                    {
                                        if (col.Col < pmAllPowerResult.StarDataset.NumberCols)
                                        {
                                            values[col.Col, row, col.Comp] = col.Val;
                                        }
                                    }
                                    else
                                    {
                                        if (col.Col < pmAllPowerResult.StarDataset.NumberCols)
                                        {
                                            // In this narrowed mode every visible column writes to
                                            // its position among the visible columns.
                                            values[availableColNumbers.IndexOf(col.Col), row, col.Comp] = col.Val;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (col.Col < pmAllPowerResult.StarDataset.NumberCols)
                                {
                                    values[col.Col, row, col.Comp] = col.Val;
                                }
                            }
                        }
                    }

                    return values;
                }

                return null;
            }

            return null;
        }

        /// <summary>
        /// Get a cell array from all power data.
        /// </summary>
        /// <param name="pmAllPowerResult"></param>
        /// <returns></returns>
        public static double[,,]? GetCellArrayFromTextAllPowerData(AllPowerResult pmAllPowerResult, int pmAdditionalInfosRowsCount = 0)
        {
            if (pmAllPowerResult.StarDataset != null)
            {
                int n = pmAdditionalInfosRowsCount == 0 ? pmAllPowerResult.StarDataset.NumberRows : pmAllPowerResult.StarDataset.NumberRows + pmAdditionalInfosRowsCount + 1;
                // Sized like the numeric reader but one column narrower, because each stored
                // column shifts left by one; column 3 lands at index 2.
                double[,,] values = new double[pmAllPowerResult.StarDataset.NumberCols - 1, n, pmAllPowerResult.StarDataset.NumberComparisons];
                if (pmAllPowerResult.StarDataset.TextRows == null)
                {
                    return values;
                }

                foreach (StarTextRow dataRow in pmAllPowerResult.StarDataset.TextRows)
                {
                    int row = dataRow.RowNumber;
                    // The loop starts at list position 1, which skips the first entry of each
                    // row's text columns whatever its Col value is.
                    for (int i = 1; i < dataRow.StarTextCols.Count; i++)
                    {
                        StarTextCol? col = dataRow.StarTextCols[i];
                        if (col.Col < pmAllPowerResult.StarDataset.NumberCols)
                        {
                            double val;
                            // double.TryParse follows the current culture. Text it rejects is
                            // stored as 0, so an unparseable cell is indistinguishable from a real
                            // zero.
                            if (double.TryParse(col.Text, out val))
                            {
                                values[col.Col - 1, row, col.Comp] = val;
                            }
                            else
                            {
                                values[col.Col - 1, row, col.Comp] = 0;
                            }
                        }
                    }
                }

                return values;
            }

            return null;
        }

        /// <summary>
        /// Get a cell array from all sum values in all power data.
        /// </summary>
        /// <param name="pmAllPowerResult"></param>
        /// <returns></returns>
        public static double[,]? GetSumCellArrayFromAllPowerData(AllPowerResult pmAllPowerResult)
        {
            // Returns a [column, comparison] array built from the summary row. It returns null
            // when there is no dataset, when HasSumValues is false, or when no sum columns exist,
            // so callers can tell missing sums from zero sums.
            if (pmAllPowerResult.StarDataset != null)
            {
                double[,] values = new double[pmAllPowerResult.StarDataset.NumberCols, pmAllPowerResult.StarDataset.NumberComparisons];
                if (pmAllPowerResult.StarDataset.HasSumValues == false)
                {
                    return null;
                }
                if (pmAllPowerResult.StarDataset?.SumValues?.StarDataCols != null)
                {
                    foreach (var col in pmAllPowerResult.StarDataset.SumValues.StarDataCols)
                    {
                        if (col.Col < pmAllPowerResult.StarDataset.NumberCols)
                        {
                            values[col.Col, col.Comp] = col.Val;
                        }
                    }
                }
                else
                {
                    return null;
                }

                return values;
            }
            return null;
        }

        /// <summary>
        /// Get a cell array with texts from all power data.
        /// </summary>
        /// <param name="pmAllPowerResult"></param>
        /// <returns></returns>
        public static string[,,]? GetCellArrayTextFromAllPowerData(AllPowerResult pmAllPowerResult)
        {
            // Unlike the numeric readers, this array has no room for additional info rows, and
            // cells without text stay null.
            string[,,] values = new string[pmAllPowerResult.StarDataset.NumberCols, pmAllPowerResult.StarDataset.NumberRows, pmAllPowerResult.StarDataset.NumberComparisons];
            if (pmAllPowerResult.StarDataset.TextRows == null)
            {
                return values;
            }

            foreach (StarTextRow dataRow in pmAllPowerResult.StarDataset.TextRows)
            {
                int row = dataRow.RowNumber;
                foreach (StarTextCol col in dataRow.StarTextCols)
                {
                    if (col.Col < pmAllPowerResult.StarDataset.NumberCols)
                    {
                        values[col.Col, row, col.Comp] = col.Text;
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Get a cell array with the comment texts of all power data, laid out as GetCellArrayTextFromAllPowerData.
        /// </summary>
        public static string[,,] GetCommentTextFromAllPowerData(AllPowerResult pmAllPowerResult)
        {
            string[,,] values = new string[pmAllPowerResult.StarDataset.NumberCols, pmAllPowerResult.StarDataset.NumberRows, pmAllPowerResult.StarDataset.NumberComparisons];
            if (pmAllPowerResult.StarDataset.CommentText == null)
            {
                return values;
            }

            foreach (LanravanDataText comment in pmAllPowerResult.StarDataset.CommentText)
            {
                // Comments are checked against both the column and the row bounds, so an entry
                // outside the grid is skipped rather than written.
                if (comment.Col < pmAllPowerResult.StarDataset.NumberCols && comment.Row < pmAllPowerResult.StarDataset.NumberRows)
                {
                    values[comment.Col, comment.Row, comment.Comp] = comment.Text;
                }
            }

            return values;
        }

        /// <summary>
        /// Gets value cell arrays from all power data.
        /// </summary>
        /// <param name="pmAllPowerResult"></param>
        /// <param name="textdata"></param>
        /// <param name="doubledata"></param>
        /// <returns></returns>
        public static bool[] GetCellArraysFromAllPowerData(AllPowerResult pmAllPowerResult, out string[,,] textdata, out double[,,] doubledata)
        {
            // A column counts as text when it appears in the first text row. Columns that first
            // appear in later rows stay false.
            bool[] isTextColumn = new bool[pmAllPowerResult.StarDataset.NumberCols];

            if (pmAllPowerResult.StarDataset.TextRows?.Count > 0)
            {
                for (int i = 0; i < pmAllPowerResult.StarDataset.TextRows[0].StarTextCols.Count; i++)
                {
                    StarTextCol col = pmAllPowerResult.StarDataset.TextRows[0].StarTextCols[i];
                    isTextColumn[col.Col] = true;
                }
            }
            // Both arrays share the full dataset shape, so the returned flags can direct a lookup
            // at any cell position to the right array.
            textdata = new string[pmAllPowerResult.StarDataset.NumberCols, pmAllPowerResult.StarDataset.NumberRows, pmAllPowerResult.StarDataset.NumberComparisons];
            doubledata = new double[pmAllPowerResult.StarDataset.NumberCols, pmAllPowerResult.StarDataset.NumberRows, pmAllPowerResult.StarDataset.NumberComparisons];

            if (pmAllPowerResult.StarDataset.TextRows != null)
            {
                foreach (StarTextRow dataRow in pmAllPowerResult.StarDataset.TextRows)
                {
                    int row = dataRow.RowNumber;
                    foreach (StarTextCol col in dataRow.StarTextCols)
                    {
                        if (col.Col < pmAllPowerResult.StarDataset.NumberCols)
                        {
                            textdata[col.Col, row, col.Comp] = col.Text;
                        }
                    }
                }
            }

            // Numeric and text cells are filled independently, so one position can hold both a
            // text and a number.
            if (pmAllPowerResult.StarDataset.DataRows != null)
            {
                foreach (StarDataRow dataRow in pmAllPowerResult.StarDataset.DataRows)
                {
                    int row = dataRow.RowNumber;
                    foreach (var col in dataRow.StarDataCols)
                    {
                        if (col.Col < pmAllPowerResult.StarDataset.NumberCols)
                        {
                            doubledata[col.Col, row, col.Comp] = col.Val;
                        }
                    }
                }
            }

            return (isTextColumn);
        }
    }
}
