/*
 * Turns a table object's AllPower data into a one-table DataSet for display. GetDataSet pulls
 * numeric and text cell arrays from the data and stores them back on the table object. It then
 * builds one string item column, followed by one column per column definition and comparison,
 * typed double or string by the definition's kind. Each row caption is indented by hierarchy
 * level, rewritten by ReplaceCellItem under the table definition's substitution rules, and
 * optionally merged with the caption above it. Values are copied in while numeric columns gather
 * their minimum and maximum on the column definitions, and column captions end up as
 * spreadsheet-style letter keys from GetAbcKeyFromCol.
 */
using SolriNia.WPF.Models;
using GalmeVo.WPF.Presentation.NativeControls;
using BelveRio;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using System;
using System.Collections.Generic;
using System.Data;
using static GalmeVo.WPF.Presentation.NativeControls.TableObj;

namespace GalmeVo.WPF.Presentation.Server
{
    public class DataSetFromAllPower : IDataSetFromAllPower
    {
        /// <summary>
        /// Digit set for the letter keys; index 0 is A, so a key digit d maps to alphabet[d].
        /// </summary>
        private const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        public DataSetFromAllPower()
        {
        }

        /// <summary>
        /// Public wrapper marked obsolete; it returns exactly what the private GetAbcKeyFromCol
        /// returns for the same zero-based column number.
        /// </summary>
        [Obsolete("")]
        public string GetABCKeyFromCol(int colnr)
        {
            return this.GetAbcKeyFromCol(colnr);
        }

        /// <summary>
        /// Maps a zero-based column number to a spreadsheet-style letter key and returns an empty
        /// string for negative numbers.
        /// </summary>
        private string GetAbcKeyFromCol(int colnr)
        {
            var abckey = "";
            if (colnr >= 0)
            {
                // One letter for 0 to 25: 0 gives A, 25 gives Z.
                if (colnr < 26)
                {
                    abckey = alphabet.Substring(colnr, 1);
                }
                else if (colnr <= 701)
                {
                    // Two letters for 26 to 701, where the first digit is one-based: 26 gives hoch
                    // 1 and rest 0, so AA; 701 gives hoch 26 and rest 25, so ZZ.
                    var hoch = colnr / 26;
                    var rest = colnr % 26;
                    if (hoch > 0 && rest >= 0)
                    {
                        abckey = alphabet.Substring(hoch - 1, 1) + alphabet.Substring(rest, 1);
                    }
                }
                else
                {
                    // From 18252 on, hochh exceeds 26 and Substring throws; the empty catch then
                    // returns the empty key.
                    try
                    {
                        // Three letters above 701, split into a 676 block, a 26 block and the
                        // remainder: 703 gives hochh 1, rest 27, hoch 1, rest1 1, so AAB.
                        var hochh = colnr / 676;
                        var rest = colnr % 676;
                        var hoch = rest / 26;
                        var rest1 = rest % 26;
                        if (hoch > 0 && rest1 >= 0)
                        {
                            abckey = alphabet.Substring(hochh - 1, 1) + alphabet.Substring(hoch - 1, 1) + alphabet.Substring(rest1, 1);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return abckey;
        }

        /// <summary>
        /// Rewrites a row caption by the table definition. OldRowSubstring holds '|'-separated
        /// alternatives, and NewRowSubstring together with RowCaptionSubStringIndex and
        /// RowCaptionSubStringLength selects one of four modes below. A null caption yields null.
        /// Any caption the rules do not touch, or that makes Remove or Insert throw, comes back
        /// unchanged.
        /// </summary>
        private string ReplaceCellItem(TableObj tableObj, string oldCellItem)
        {
            if (oldCellItem != null)
            {
                try
                {
                    if (String.IsNullOrEmpty(tableObj.TableDef.OldRowSubstring))
                    {
                        return oldCellItem;
                    }
                    var newCellItem = oldCellItem;
                    var rowBeginsWith = tableObj.TableDef.RowSubStringBeginsWith;
                    // With a prefix filter set, only captions starting with it are rewritten; all
                    // others pass through as they are.
                    if (!string.IsNullOrEmpty(rowBeginsWith) && !oldCellItem.StartsWith(rowBeginsWith))
                    {
                        return oldCellItem;
                    }

                    if (!string.IsNullOrEmpty(tableObj.TableDef.OldRowSubstring))
                    {
                        // Split keeps empty entries, and an empty alternative, such as one from a
                        // trailing '|', matches at position 0 because IndexOf of an empty string
                        // returns 0.
                        var oldrowsubssplit = tableObj.TableDef.OldRowSubstring.Split('|');

                        // Mode one, with no fixed span and a replacement given, replaces the found
                        // alternative in place. Example: alternatives 'Umsatz|Sales', replacement
                        // 'Revenue' and caption 'Sales 2020' give 'Revenue 2020'.
                        if (tableObj.TableDef.RowCaptionSubStringIndex == -1 && tableObj.TableDef.RowCaptionSubStringLength == -1 && !String.IsNullOrEmpty(tableObj.TableDef.NewRowSubstring))
                        {
                            foreach (var oldrowsub in oldrowsubssplit)
                            {
                                if (oldrowsub != null)
                                {
                                    var indOld = oldCellItem.IndexOf(oldrowsub);
                                    if (indOld >= 0)
                                    {
                                        // If the caption already contains the replacement, the
                                        // original is returned, so applying the rule twice leaves
                                        // the caption as it was after the first time.
                                        if (oldCellItem.IndexOf(tableObj.TableDef.NewRowSubstring) >= 0)
                                        {
                                            return oldCellItem;// STop bei sie wenn sie schon vorhanden!
                                        }
                                        // Only the first occurrence is replaced. Each pass starts
                                        // again from oldCellItem, so when several alternatives
                                        // occur, only the replacement for the last matching one in
                                        // the list is kept.
                                        newCellItem = oldCellItem.Remove(indOld, oldrowsub.Length);
                                        newCellItem = newCellItem.Insert(indOld, tableObj.TableDef.NewRowSubstring);
                                    }
                                }
                            }
                            return newCellItem;
                        }
                        else if (tableObj.TableDef.RowCaptionSubStringIndex >= 0 && tableObj.TableDef.RowCaptionSubStringLength > 0 && !String.IsNullOrEmpty(tableObj.TableDef.NewRowSubstring))
                        {
                            foreach (var oldrowsub in oldrowsubssplit)
                            {
                                if (oldrowsub != null && oldCellItem.IndexOf(oldrowsub) >= 0)
                                {
                                    newCellItem = oldCellItem.Remove(tableObj.TableDef.RowCaptionSubStringIndex, tableObj.TableDef.RowCaptionSubStringLength);
                                    newCellItem = newCellItem.Insert(tableObj.TableDef.RowCaptionSubStringIndex, tableObj.TableDef.NewRowSubstring);
                                }
                            }
                            return newCellItem;
                        }
                        else if (tableObj.TableDef.RowCaptionSubStringIndex == 0 && tableObj.TableDef.RowCaptionSubStringLength > 0 && String.IsNullOrEmpty(tableObj.TableDef.NewRowSubstring))
                        {
                            foreach (var oldrowsub in oldrowsubssplit)
                            {
                                if (oldrowsub != null && oldCellItem.IndexOf(oldrowsub) >= 0)
                                {
                                    newCellItem = oldCellItem.Remove(0, tableObj.TableDef.RowCaptionSubStringLength);
                                }
                            }
                            return newCellItem;
                        }
                        else if (tableObj.TableDef.RowCaptionSubStringIndex == -1 && String.IsNullOrEmpty(tableObj.TableDef.NewRowSubstring))
                        {
                            foreach (var oldrowsub in oldrowsubssplit)
                            {
                                if (oldrowsub != null)
                                {
                                    var indOld = oldCellItem.IndexOf(oldrowsub);
                                    if (indOld >= 0)
                                    {
                                        var laenge = oldrowsub.Length;
                                        if (tableObj.TableDef.RowCaptionSubStringLength > 0)
                                        {
                                            laenge = tableObj.TableDef.RowCaptionSubStringLength;
                                        }
                                        newCellItem = oldCellItem.Remove(indOld, laenge);
                                    }
                                }
                            }
                            return newCellItem;
                        }
                    }
                    // Index and length combinations that match none of the modes leave the caption
                    // unchanged.
                    return newCellItem;
                }
                catch
                {
                    return oldCellItem;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the DataSet for one table object, with side effects on its inputs.
        /// AnalysisOptions is filled in when null. TextData, DoubleData and, if comments are
        /// allowed, CommentText are set on the table object. Column and row definitions get their
        /// Index, and numeric column definitions get MinVal and MaxVal.
        /// </summary>
        public DataSet GetDataSet(ITableObj tableObj)
        {
            var dataSet = new DataSet();

            if (tableObj.DataSource.AnalysisOptions == null)
            {
                tableObj.DataSource.AnalysisOptions = new StarAnalysisOptions();
            }

            // Both arrays are indexed [column definition, row, comparison], matching the loops
            // below. If an array is smaller than Cols by Rows by NumberComparisons, the access
            // throws inside the row's try and leaves the rest of that row empty.
            var doubleTwoDimArray = LanravanDataPoints.GetCellArrayFromAllPowerData(tableObj.AllPowerData);
            var stringTwoDimArray = LanravanDataPoints.GetCellArrayTextFromAllPowerData(tableObj.AllPowerData);

            if (tableObj.TableDef.AllowComments)
            {
                tableObj.CommentText = LanravanDataPoints.GetCommentTextFromAllPowerData(tableObj.AllPowerData);
            }

            tableObj.TextData = stringTwoDimArray;
            tableObj.DoubleData = doubleTwoDimArray;

            var allPowerData = tableObj.AllPowerData;
            var isText = allPowerData.StarDataset.TextCube;

            // The table name wraps the object name between fixed markers, for example
            // 'LanravanDataUidStartT1UidEnd' for the name T1.
            var name = "LanravanDataUidStart" + tableObj.Name + "UidEnd";

            var table = new DataTable(name);

            // Create DataColumn
            var firstcol = new DataColumn("Item");
            // The item column always comes first, so value column k lands at index k + 1 below.
            // Its caption defaults to 'Zeilen' unless the row items format has a header caption.
            firstcol.DataType = typeof(string);
            firstcol.Caption = "Zeilen";
            if (tableObj.AllPowerData.StarDataset.RowItemsFormat != null && tableObj.AllPowerData.StarDataset.RowItemsFormat.HeaderAppearance.Caption != null)
            {
                firstcol.Caption = tableObj.AllPowerData.StarDataset.RowItemsFormat.HeaderAppearance.Caption ?? "";
            }

            table.Columns.Add(firstcol);

            // Set once any column definition is StringNextline; it turns on caption merging in the
            // row loop.
            bool isrowover = false;

            if (tableObj.AllPowerData.StarDataset.Cols != null)
            {
                for (int col = tableObj.AllPowerData.StarDataset.Cols.Length, colix = 0; colix < col; colix++)
                {
                    for (int comp = tableObj.AllPowerData.StarDataset.NumberComparisons, compix = 0; compix < comp; compix++)
                    {
                        // Flat column number across definitions and comparisons: with 2
                        // comparisons, definition 1 comparison 0 gives colnr 2, named Value3.
                        var colnr = colix * comp + compix;
                        var colDef = tableObj.AllPowerData.StarDataset.Cols[colix];
                        colDef.Index = colix;

                        DataColumn col1 = null;
                        // StringNextline, String, ValueUnit and Comment definitions, and all
                        // columns of text cubes, get string columns; only the remaining numeric
                        // definitions get double columns.
                        if (colDef.ColRowType == ColRowDefinition.EColRowType.StringNextline)
                        {
                            col1 = new DataColumn("Value" + (colnr + 1), System.Type.GetType("System.String")); // Double ist eigentlich gewollt, allerding bei AnSichten mit Zeilenvereinigung geht das nicht!
                            isrowover = true;
                        }
                        else if (colDef.ColRowType == ColRowDefinition.EColRowType.String || colDef.ColRowType == ColRowDefinition.EColRowType.ValueUnit || colDef.ColRowType == ColRowDefinition.EColRowType.Comment)
                        {
                            col1 = new DataColumn("Value" + (colnr + 1), System.Type.GetType("System.String"));
                        }
                        else if (isText)
                        {
                            col1 = new DataColumn("Value" + (colnr + 1), System.Type.GetType("System.String"));
                        }
                        else
                        {
                            // Datatype Double!
                            col1 = new DataColumn("Value" + (colnr + 1), System.Type.GetType("System.Double"));
                            // The minimum starts high and the maximum low, so the first value seen
                            // in the row loop replaces both.
                            colDef.MaxVal = -9.99999999999999E+14;
                            colDef.MinVal = 9.99999999999999E+14;
                        }

                        if (colDef != null)
                        {
                            col1.Caption = colDef.Caption;
                            col1.AllowDBNull = true;
                        }
                        else
                        {
                            col1.Caption = "Value" + (colnr + 1);
                        }

                        table.Columns.Add(col1);
                        var cntCol = table.Columns.Count - 1;
                        if (table.Columns[cntCol].Caption == "")
                        {
                            table.Columns[cntCol].Caption = colDef.Caption;
                        }

                        // The caption ends as the letter key of the definition index colix,
                        // replacing the captions set above. With 2 comparisons, Value1 and Value2
                        // of definition 0 both read A.
                        table.Columns[cntCol].Caption = this.GetAbcKeyFromCol(colix);
                    }
                }
            }

            // Holds the last kept caption during merging, so consecutive rows with the same cut
            // caption show it only on the first row.
            var rowunion = "";
            var rowcnt = 0; //index auf die Zeile in Rows der StarLightRawData
            var mikcountvalues = 0;
            // Create New DataRow objects and add to DataTable.
            if (tableObj.AllPowerData.StarDataset.Rows != null)
            {
                foreach (var r in tableObj.AllPowerData.StarDataset.Rows)
                {
                    // The row index must stay in step with rowcnt, which indexes the value arrays;
                    // rowcnt rises once per row, even when filling the row's values fails.
                    r.Index = rowcnt;
                    var row = table.NewRow();
                    var rowItem = r.Caption;
                    // Hierarchies other than Linear, or IndentHierarchyType, indent by one space
                    // per level: a level 2 caption 'Sales' becomes '  Sales'.
                    if (tableObj.TableDef.Hierarchie != PresTableDef.EHierarchie.Linear || tableObj.TableDef.IndentHierarchyType)
                    {
                        if (r.Level > 0)
                        {
                            var extraCharInfront = "";
                            for (var extraCharInfrontCnt = 0; extraCharInfrontCnt < r.Level; extraCharInfrontCnt++)
                            {
                                extraCharInfront += " ";
                            }
                            rowItem = extraCharInfront + rowItem;
                        }
                    }

                    // Replacement runs on the indented caption, so prefix checks and fixed spans
                    // count the leading spaces. The cast requires the runtime type TableObj and
                    // throws otherwise.
                    rowItem = this.ReplaceCellItem((TableObj)tableObj, rowItem);

                    if (isrowover && !string.IsNullOrEmpty(rowItem))
                    {
                        try
                        {
                            // Keeps the part before the first backslash, then blanks it when it
                            // equals the previous kept caption: 'North\A', 'North\B', 'South' give
                            // 'North', '', 'South'.
                            var rowItemReps = rowItem.Split(new [] { '\\' });
                            if (rowItemReps.Length > 1)
                            {
                                rowItem = rowItemReps[0];
                            }
                            if (rowItem == rowunion)
                            {
                                rowItem = "";
                            }
                            else
                            {
                                rowunion = rowItem;
                            }
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                    }

                    row[0] = rowItem;

                    try
                    {
                        if (tableObj.AllPowerData.StarDataset.Cols != null)
                        {
                            for (int col = tableObj.AllPowerData.StarDataset.Cols.Length, colix = 0; colix < col; colix++)
                            {
                                var colDef = tableObj.AllPowerData.StarDataset.Cols[colix];
                                // Text columns read the string array, and a null entry becomes
                                // empty cell text.
                                var textData = isText || colDef.ColRowType == ColRowDefinition.EColRowType.ValueUnit || colDef.ColRowType == ColRowDefinition.EColRowType.Comment || colDef.ColRowType == ColRowDefinition.EColRowType.String || colDef.ColRowType == ColRowDefinition.EColRowType.StringNextline;
                                for (int comp = tableObj.AllPowerData.StarDataset.NumberComparisons, compix = 0; compix < comp; compix++)
                                {
                                    var colnr = colix * comp + compix;

                                    // Comment columns are always written empty here; comment text
                                    // only goes to CommentText above.
                                    if (colDef.ColRowType == ColRowDefinition.EColRowType.Comment)
                                    {
                                        row[colnr + 1] = "";
                                    }
                                    else
                                    {
                                        if (!textData)
                                        {
                                            var val = doubleTwoDimArray[colix, rowcnt, compix];
                                            // Counts non-zero numbers across the whole table for
                                            // the log line after the loop.
                                            if (val != 0)
                                            {
                                                mikcountvalues++;
                                            }

                                            if (val < colDef.MinVal)
                                            {
                                                colDef.MinVal = val;
                                            }
                                            if (val > colDef.MaxVal)
                                            {
                                                colDef.MaxVal = val;
                                            }

                                            // With ShowZeroAsNull, zero cells are not assigned and
                                            // stay DBNull, which these columns allow.
                                            if (tableObj.TableDef.ShowZeroAsNull)
                                            {
                                                if (!val.Equals(0))
                                                {
                                                    row[colnr + 1] = val.ToString();
                                                }
                                            }
                                            else
                                            {
                                                row[colnr + 1] = val.ToString();
                                            }
                                        }
                                        else
                                        {
                                            var val = stringTwoDimArray[colix, rowcnt, compix];
                                            val ??= "";
                                            row[colnr + 1] = val;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // ignored
                    }

                    // The row is added even if filling it threw, which keeps the table rows
                    // aligned with StarDataset.Rows.
                    table.Rows.Add(row);
                    rowcnt++;
                }
            }

            Logger.Log("Number Values of Table '" + tableObj.Name + "' :" + mikcountvalues);

            dataSet.Tables.Add(table);
            return dataSet;
        }
    }
}
