/*
 * Fills a cell information panel. Init writes the cube name and the cell's formatted value into
 * text blocks. It then builds a list of CellInfoRow entries from the cell's column elements, row
 * elements, slicer elements and cell-specific elements, and binds that list to the data grid. Each
 * element is found by resolving its dimension through the IStarHelper, replacing it with the
 * cached dimension, and calling GetElementById on it. FormatString supplies the number of decimal
 * places and GetFormattedCellValue supplies the unit or currency suffix. The control also
 * implements the dispose pattern over a single handle field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using VelnoNia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;

namespace SolriNia.WPF.CellInfo
{
    public partial class CellElementsTableControl : UserControl, IDisposable
    {
        #region properties
        /// <summary>
        /// Released by Dispose(true).
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// Set after the first Dispose, so later calls return at once.
        /// </summary>
        private bool rtDisposed;

        #endregion properties

        #region contruction
        public CellElementsTableControl()
        {
            InitializeComponent();
        }

        public void AutoGeneratingColumn(object sender, System.Windows.Controls.DataGridAutoGeneratingColumnEventArgs e)
        {
            string HeaderName = e.Column.Header.ToString();
            if (!string.IsNullOrEmpty(HeaderName))
            {
                e.Column.Header = HeaderName.GetLocalized();
            }
        }
        #endregion contruction

        /// <summary>
        /// The column index may be negative, in which case no column elements are listed and no
        /// column definition is read.
        /// </summary>
        public void Init(
            object pmCellValue,
            int pmStarDatasetColIndex, int pmStarDatasetRowIndex,
            AllPowerResult pmAllPowerResult,
            IStarHelper pmStarHelper)
        {
            TblCubeName.Text = pmAllPowerResult.StarDataset.CubeName;
            // A negative column index gives no column definition, so the column caption stays null
            // and the double branch below falls back to plain text.
            var colDef = pmStarDatasetColIndex >= 0 ? pmAllPowerResult.StarDataset.Cols[pmStarDatasetColIndex] : null;
            // The row index has no such guard and must be valid for Rows.
            var rowDef = pmAllPowerResult.StarDataset.Rows[pmStarDatasetRowIndex];
            var tmpColCaption = colDef?.Caption;
            var tmpRowCaption = rowDef.Caption;

            // A null cell value leaves TblValue unchanged.
            if (pmCellValue != null)
            {
                // Only a boxed double with a known column gets number formatting; any other type
                // prints through its own ToString.
                if (pmCellValue.GetType() == typeof(double) && colDef != null)
                {
                    ECellFormat cellFormat = pmAllPowerResult.StarDataset.Cols[pmStarDatasetColIndex].CellFormat;
                    double cellValue = (double)pmCellValue;
                    // ctPercentWoF values are multiplied by 100 before formatting, so 0.125
                    // becomes 12.5, prints as 12.50 with N2 and then gets the % suffix;
                    // ctPercentWiF is not scaled.
                    if (cellFormat == ECellFormat.ctPercentWoF)
                    {
                        cellValue *= 100;
                    }
                    
                    // Formats with the number format from LanguageHelper rather than the thread
                    // culture.
                    string number = cellValue.ToString(FormatString(colDef, pmAllPowerResult.StarDataset), LanguageHelper.NumberFormatInfo);
                    GetFormattedCellValue(ref number, out string appendix, cellFormat);
                    // When present, the appendix already starts with a space, so a percent cell
                    // reads "Value: 12.50  % " with two spaces before the sign.
                    TblValue.Text = $"{ResourceExtensions.GetLocalized("Value")}: {number} {appendix} ";
                }
                else
                {
                    TblValue.Text = $"{ResourceExtensions.GetLocalized("Value")}: {pmCellValue} ";
                }
            }

            // Entries are added in this order: column elements, row elements, slicers, then
            // cell-specific elements, which can replace earlier ones.
            var fetchTable = new List<CellInfoRow>();
            // Position i in ColDimIDs matches position i in the column's MemIdTupel. With a
            // negative column index the dimension is still resolved, but no entry is added.
            for (var index = 0; index < pmAllPowerResult.StarDataset.ColDimIDs.Length; index++)
            {
                var dim = pmStarHelper.GetDimFromDimId(pmAllPowerResult.StarDataset.ColDimIDs[index], true);
                dim = pmStarHelper.MetaDataFromCache(dim);
                if (pmStarDatasetColIndex >= 0)
                {
                    var el = dim.GetElementById(pmAllPowerResult.StarDataset.Cols[pmStarDatasetColIndex].MemIdTupel[index]);
                    fetchTable.Add(new CellInfoRow(el));
                }
            }
            // Position i in RowDimIDs matches position i in the row's MemIdTupel.
            for (var index = 0; index < pmAllPowerResult.StarDataset.RowDimIDs.Length; index++)
            {
                var dim = pmStarHelper.GetDimFromDimId(pmAllPowerResult.StarDataset.RowDimIDs[index], true);
                dim = pmStarHelper.MetaDataFromCache(dim);
                var el = dim.GetElementById(pmAllPowerResult.StarDataset.Rows[pmStarDatasetRowIndex].MemIdTupel[index]);

                var myRow = new CellInfoRow(el);
                // The flags depend only on the first subset's first element on each axis, so every
                // row-dimension entry gets the same values. Any exception, such as one from an
                // empty SubsetElements list, is caught and leaves the flags unset.
                try
                {
                    if (pmAllPowerResult.TempDataSource.RowSubsets.Subsets.Count > 0)
                    {
                        if (pmAllPowerResult.TempDataSource.RowSubsets.Subsets[0].SubsetElements[0].Exclusions.Count > 0
                            || pmAllPowerResult.TempDataSource.RowSubsets.Subsets[0].SubsetElements[0].Extensions.Count > 0)
                        {
                            myRow.RowsWithEx = true;
                        }
                    }
                    if (pmAllPowerResult.TempDataSource.ColSubsets.Subsets.Count > 0)
                    {
                        if (pmAllPowerResult.TempDataSource.ColSubsets.Subsets[0].SubsetElements[0].Exclusions.Count > 0
                            || pmAllPowerResult.TempDataSource.ColSubsets.Subsets[0].SubsetElements[0].Extensions.Count > 0)
                        {
                            myRow.ColsWithEx = true;
                        }
                    }
                }
                catch { }

                fetchTable.Add(myRow);
            }
            // Each slicer adds its selected element, looked up by its ID after
            // CreateDimSubsetFromView has run on the dimension.
            foreach (var t in pmAllPowerResult.StarDataset.Slicers)
            {
                var dim = pmStarHelper.GetDimFromDimId(t.Dim.DimId, true);
                dim = pmStarHelper.MetaDataFromCache(dim);
                StaticSubsetHelper.CreateDimSubsetFromView(dim);
                var el = dim.GetElementById(t.ID);
                fetchTable.Add(new CellInfoRow(el));
            }

            // Cell-specific definitions match on both captions, so with a negative column index
            // only definitions whose ColCaption is null match.
            if (pmAllPowerResult.TableDef.StarDataCells != null)
            {
                foreach (var oneCell in pmAllPowerResult.TableDef.StarDataCells)
                {
                    if (oneCell.ColCaption == tmpColCaption && oneCell.RowCaption == tmpRowCaption)
                    {
                        foreach (var elem in oneCell.ElementIds)
                        {
                            var dim = pmStarHelper.GetDimFromDimId(elem.DimId, true);
                            dim = pmStarHelper.MetaDataFromCache(dim);
                            var el = dim.GetElementById(elem.ID);
                            // Entries added here are marked with true and replace the earlier
                            // entry of the same master dimension: with [A (dim 5), B (dim 7)] and
                            // a new element C whose MasterId is 7, B is removed, giving [A, C].
                            fetchTable.Add(new CellInfoRow(el, true));
                            // Searches the entries before the one just added, and removes at most
                            // one match for each element.
                            for (var index = 0; index < fetchTable.Count - 1; index++)
                            {
                                if (fetchTable[index].dimID == elem.DimId.MasterId)
                                {
                                    fetchTable.RemoveAt(index);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // The list is bound as it is; a List does not raise change notifications, so later
            // changes to it would not reach the grid.
            CtlDataGrid.ItemsSource = fetchTable;
            CtlDataGrid.CanUserDeleteRows = false;
        }

        /// <summary>
        /// Picks the standard N format. It is N2 unless the dataset's NumberDecimals is 0 or more,
        /// and the column's NrDecimals, when 0 or more, overrides both. Dataset 0 and column 3 give
        /// N3, and both -1 give N2; a null argument counts like -1 because the lifted comparison is
        /// false.
        /// </summary>
        private string FormatString(ColRowDefinition pmColRowdef, StarDataset pmStarDataset)
        {
            string strReturn = "N2";
            
            if (pmStarDataset?.NumberDecimals > -1)
            {
                strReturn = $"N{pmStarDataset.NumberDecimals}";
            }

            if (pmColRowdef?.NrDecimals > -1)
            {
                strReturn = $"N{pmColRowdef.NrDecimals}";
            }

            return strReturn;
        }

        /// <summary>
        /// Returns through pmAppendix the suffix for the cell format, with a leading space when it
        /// is not empty. Formats not listed leave it empty, so the number stands alone. For the
        /// date and time formats pmNumber is emptied and the appendix carries the whole text.
        /// </summary>
        private void GetFormattedCellValue(ref string pmNumber, out string pmAppendix, ECellFormat pmCellFormat)
        {
            pmAppendix = "";

            switch (pmCellFormat)
            {
                case ECellFormat.ctDate:
                    pmNumber = "";
                    pmAppendix = DateTime.Now.ToShortDateString();
                    break;
                case ECellFormat.ctDateTime:
                    pmNumber = "";
                    pmAppendix = DateTime.Now.ToString(CultureInfo.CurrentCulture);
                    break;
                case ECellFormat.ctTime:
                    pmNumber = "";
                    pmAppendix = DateTime.Now.ToShortTimeString();
                    break;
                case ECellFormat.ctPercentWoF:
                case ECellFormat.ctPercentWiF:
                    pmAppendix = "%";
                    break;
                // Magnitude formats only add a localized word before the currency sign; the number
                // itself is not scaled here.
                case ECellFormat.ctCurrencyUSDMrd:
                    pmAppendix = "Mrd".GetLocalized() + " $";
                    break;
                case ECellFormat.ctCurrencyEURMrd:
                    pmAppendix = "Mrd".GetLocalized() + " €";
                    break;
                case ECellFormat.ctCurrencyGBPMrd:
                    pmAppendix = "Mrd".GetLocalized() + " £";
                    break;
                case ECellFormat.ctCurrencyCHFMrd:
                    pmAppendix = "Mrd".GetLocalized() + " sFr";
                    break;
                case ECellFormat.ctCurrencyUSD:
                    pmAppendix = "$";
                    break;
                case ECellFormat.ctCurrencyEUR:
                    pmAppendix = "€";
                    break;
                case ECellFormat.ctCurrencyGBP:
                    pmAppendix = "GBP";
                    break;
                case ECellFormat.ctCurrencyUSDMio:
                    pmAppendix = "Mio".GetLocalized() + " $";
                    break;
                case ECellFormat.ctCurrencyGBPMio:
                    pmAppendix = "Mio".GetLocalized() + " £";
                    break;
                case ECellFormat.ctCurrencyEURMio:
                    pmAppendix = "Mio".GetLocalized() + " €";
                    break;
                case ECellFormat.ctCurrencyCHFMio:
                    pmAppendix = "Mio".GetLocalized() + " sFr";
                    break;
                case ECellFormat.ctCurrencyGBPIntegral:
                    pmAppendix = "£";
                    break;
                case ECellFormat.ctCurrencyCHFIntegral:
                    pmAppendix = "CHF";
                    break;
                case ECellFormat.ctCurrencyCHFKilo:
                    pmAppendix = "Tsd".GetLocalized() + " CHF";
                    break;
                case ECellFormat.ctCurrencyCHFMio2:
                    pmAppendix = "Mio".GetLocalized() + " CHF";
                    break;
                case ECellFormat.ctCurrencyChFMrd2:
                    pmAppendix = "Mrd".GetLocalized() + " CHF";
                    break;
                case ECellFormat.ctCurrencyUSDKilo:
                    pmAppendix = "Tsd".GetLocalized() + " $";
                    break;
                case ECellFormat.ctCurrencyEURKilo:
                    pmAppendix = "Tsd".GetLocalized() + " €";
                    break;
                case ECellFormat.ctCurrencyGBPKilo:
                    pmAppendix = "Tsd".GetLocalized() + " £";
                    break;
                case ECellFormat.ctCurrencyCHFKilo2:
                    pmAppendix = "Tsd".GetLocalized() + " sFr";
                    break;
                case ECellFormat.ctCurrencyCHFIntegral2:
                    pmAppendix = "sFr";
                    break;
            }

            // The leading space separates the suffix from the number in the caller's text.
            if (!string.IsNullOrEmpty(pmAppendix))
            {
                pmAppendix = " " + pmAppendix;
            }

        }

        #region IDisposable Members
        /// <summary>
        /// Public entry of the dispose pattern; finalization is suppressed because the handle is
        /// released here.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the handle only when pmDisposing is true; the flag is set in either case, so
        /// repeat calls do nothing.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                rtHandle.Dispose();
            }

            rtDisposed = true;
        }

        #endregion
    }
}
