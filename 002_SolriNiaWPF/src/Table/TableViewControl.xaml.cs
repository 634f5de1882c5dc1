using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Document;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Map;
using SolriNia.WPF.Result;
using DevExpress.Xpf.Map;
using BelveRio;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.MetaInfos;
using CalvoVia.Planner;
using Syncfusion.Data.Extensions;
using Syncfusion.Windows.Controls;
using Syncfusion.Windows.Controls.Cells;
using Syncfusion.Windows.Controls.Grid;
using Syncfusion.Windows.Tools.Controls;
using Unity;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.PropertyGrid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SolriNia.WPF.Table
{
    /// <summary>
    ///     Interaction logic for TableViewControl.xaml.
    /// </summary>
    public partial class TableViewControl : UserControl, IDisposable, ITableViewControl, IViewControl, ITreeNavigator
    {
        #region Fields
        public int[] ShownDatasetRowIndexes => rtShownDatasetRowIndexes;

        private bool dontApplyAppearance;
        private bool dontApplyBorderAppearance;
        private int callsApplayAppearance;
        private int callsApplayBorderAppearance;

        private int[] rtShownDatasetRowIndexes;
        private string[] rtAdditionalInfosRowsRowCaptions;
        private List<int> rtAggregatedRowAppearanceIndexes;
        private Dictionary<string, int> rtColkeyFixedKeyDictionary;
        // second copy of TableViewControl.rtFilterDefs: the copy in TableViewControl.FieldsAndConstructors.cs is kept
#if SECOND_COPY
        private List<TableFilterDefinition> rtFilterDefs;
#endif
        private CellCommentControl rtCellCommentControl;
        private object rtCellValue;
        private int rtStarDatasetColIndex;
        private int rtStarDatasetCompIndex;
        private int rtStarDatasetRowIndex;
        private StarDimSubset rtStarDimSubsetForDrillDownCol;
        private StarDimSubset rtStarDimSubsetForDrillDownRow;
        private bool rtEditDataCell;
        private bool dontResetEditMode;
        private string rtTextDataExchangeBuffer;
        private bool rtOlapWriting;
        private bool rtOpenDialog;
        private TextBox rtInputBox;
        private bool IsCalledFromSetFilter;
        private bool HasComments;
        private bool IsGraphPopup;
        private bool IsMapPopup;
        private string[,,] rtStringArray;
        private double[,,] rtDoubleArray;
        private bool[] rtTextOrDoubleArray;
        private TableDefHelper rtTableDefHelper;
        private Dictionary<string, int> rtColKeyFixedKeyDictionary;
        private bool _isRuntimeModeOn;
        private bool _canUserLaunchAdhoc;
        private bool keyF2Pressed;
        private int LastSearchedRow;
        public SearchMethode RunSelectRow;
        private SearchPar LastSearchPar;
        private const int defaultUltimateColWidth = 100;
        private const int defaultFirstColWidth = 200;
        private const int defaultFirstColWidthHierarchy = 240;
        private int rtLayoutHeadersRowsCount;
        public bool rtBlockedFatherMessage;
        private string rtBlockedFathersMsg;
        private string rtBlockedFathersElementsMsg;
        private int rtBlockedFathersElementsCount;
        private bool rtInitBlockedFathers;
        private List<string> blockedFathers;
        private List<int> listOfLayoutHeights;
        private int rtHeaderRowsCount;
        private int rtAdditionalInfosRowsCount;
        private int rtHeaderColsCount;
        private int rtAdditionalElementColCount;
        private int rtCurrentTableRowHeight;
        private bool CellGrid_ResizingColumnsActive;
        private bool CellGrid_ResizingRowsActive;
        private bool hasChangedColWidths;
        private int rtComparisonCount;
        public int ShownActualTopLevel;
        public int ShownMaxLevel;
        public int MaxRowHierarchyLevel;
        public int PrintRowOffset;
        private int rtSortRowsStarDatasetColNumber;
        private bool rtSortRowsAscending;
        private Panel rtActiveSparklinePanel;
        private ContentPresenter rtContentPresenter;
        private const string DataBarCellTypeName = "DataBar";
        private const string HierarchyExpanderCellTypeName = "HierarchyExpander";

        public bool TableHasExpander = false;

        private readonly IDialogService _dialogService;
        private readonly IDispatcherHelper _dispatcher;
        public TableToolBox rtTableToolBox;
        private AllPowerResult rtAllPowerResult;
        private DocumentViewControl rtDocumentViewControl;
        private IStarSettings _starSettings;

        private int rtEditCellColumnIndex;
        private int rtEditCellRowIndex;
        private int rtActCellColIndex;
        private int rtActCellRowIndex;
        private TextBox rtEditCellTextBox;
        private QueryHelper rtQueryHelper;
        private WcfConnector rtWcfConnector;
        private readonly bool isPreview;
        private bool isMap = false;

        private ResultViewControl rtResultViewControl;
        private int rtSelectedCellGridRowIndex;
        private IStarHelper rtStarHelper;
        private readonly DisabledLanravanObjectVisualManager _disabledOpacityManager;
        #endregion

        // second copy of TableViewControl.ButtonPressed: the copy in TableViewControl.EnumsAndWriteDouble.cs is kept
#if SECOND_COPY
        public enum ButtonPressed
        {
            Left,
            Right
        }
#endif

        public Action<bool, int, int, bool> CallPreview;

        #region Events
        private ButtonPressed buttonPressed;
        private GridStyleInfo rtLastEditCellStyle;
        private ITableObj _tableObj;
        private StarPlannerDef merkeStarPlannerDef;
        private bool AskSplashSplashYearlyValueToMonths;
        #endregion //  Events

        private double oldvalue;
        private bool rtDisposed;
        private string oldtext;
        private object oldValue;

        // second copy of the named elements of TableViewControl: TableViewControl.xaml declares them
#if SECOND_COPY
        internal System.Windows.Controls.Grid TableViewGrid;
        internal TextBlock tbPdfTitle;
        internal Viewbox vbImage;
        internal Border bImagePreviewRect;
        internal GalmeVo.WPF.CommonControls.Controls.Slicer.SlicerButtonsViewControl CtlSlicerButtons;
        internal StackPanel StpLevelButtons;
        internal TextBlock TblTitle;
        internal ScrollViewer CtlScrollViewer;
        internal GridControl CellGrid;
        internal TextBlock tbOptionsText;
        internal TextBlock tbFooter;
        internal TextBlock tbPdfFooter;
#endif

        /// <summary>
        /// The dataset decimals replace the N2 default, and column decimals replace both. A value
        /// of -1 means not set. For example, dataset 3 and column 0 give N0.
        /// </summary>
        public string FormatString(ColRowDefinition pmColRowdef)
        {
            string lcFormat = "N2";
            if (rtAllPowerResult?.StarDataset?.NumberDecimals > -1)
            {
                lcFormat = $"N{rtAllPowerResult.StarDataset.NumberDecimals}";
            }
            if (pmColRowdef?.NrDecimals > -1)
            {
                lcFormat = $"N{pmColRowdef.NrDecimals}";
            }
            return lcFormat;
        }

        public string ConvertDoubleToString(double zahl, ColRowDefinition colRowdefIn, NumberFormatInfo numberFormatInfoIn = null)
        {
            return BelveRio.Helpers.TableHelper.ConvertDoubleToString(zahl, rtAllPowerResult, colRowdefIn, numberFormatInfoIn);
        }

        #region GridQueryCellInfo
        /// <summary>
        /// Here the table information is built 
        /// </summary>
        private void QueryCellInfo(object pmSender, GridQueryCellInfoEventArgs pmE)
        {
            // Relational and multidimensional results use different layouts and lookups.
            if (rtAllPowerResult.StarDataset.IsRelational)
            {
                QueryRelationalCellInfo(pmE);
            }
            else
            {
                QueryOlapCellInfo(pmE);
            }
        }

        /// <summary>
        /// Builds one cell for a relational result. Header columns show optional one-based row
        /// numbers, the last header row shows column captions, and the rest comes from
        /// rtStringArray or rtDoubleArray at comparison 0.
        /// </summary>
        private void QueryRelationalCellInfo(GridQueryCellInfoEventArgs pmE)
        {
            pmE.Style.HorizontalAlignment = HorizontalAlignment.Center;
            pmE.Style.VerticalAlignment = VerticalAlignment.Center;
            pmE.Style.ReadOnly = true;
            bool lcUltimateLayoutHeaderNeeded = pmE.Cell.RowIndex >= rtHeaderRowsCount + rtLayoutHeadersRowsCount;

            if (pmE.Cell.RowIndex >= rtLayoutHeadersRowsCount)
            {
                if (lcUltimateLayoutHeaderNeeded)
                    ApplyAppearance(pmE, rtAllPowerResult.TableDef?.Appearance, lcUltimateLayoutHeaderNeeded, initColorsAndFonts: true);
                else
                    ApplyHeaderAppearance(pmE, rtAllPowerResult.TableDef?.Appearance, lcUltimateLayoutHeaderNeeded, initColorsAndFonts: true);
            }

            if (pmE.Cell.ColumnIndex < rtHeaderColsCount)
            {
                if (pmE.Cell.RowIndex >= rtHeaderRowsCount)
                {
                    if (rtAllPowerResult.TableDef?.ShowRowNumbers ?? false)
                    {
                        if (rtAllPowerResult.TableDef?.ShowTableAsDataField == false)
                        {
                            // Row numbers are one-based positions in the dataset plus
                            // PrintRowOffset, so paged output keeps counting on.
                            pmE.Style.CellValue = rtShownDatasetRowIndexes[pmE.Cell.RowIndex - rtHeaderRowsCount] + 1 + PrintRowOffset;
                        }
                        else
                        {
                            pmE.Style.CellValue = string.Empty;
                        }
                    }
                    else
                    {
                        pmE.Style.CellValue = string.Empty;
                    }
                    if (rtAllPowerResult?.TableDef?.Appearance?.ForeColor?.isEmpty == false)
                    {
                        pmE.Style.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TableDef.Appearance.ForeColor);
                    }
                    else
                    {
                        pmE.Style.Foreground = Brushes.Black;
                    }
                    if (rtAllPowerResult?.TableDef?.Appearance?.BackColor?.isEmpty == false)
                    {
                        pmE.Style.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TableDef.Appearance.BackColor);
                    }
                    else
                    {
                        pmE.Style.Background = Brushes.White;
                    }

                    ApplyAppearance(pmE, rtAllPowerResult.TableDef?.RowSelectorAppearance);
                }
                else
                {
                    pmE.Style.CellValue = string.Empty;
                }

                ApplyGeneralBorders(pmE);
            }
            else if (pmE.Cell.ColumnIndex >= rtHeaderColsCount)
            {
                if (pmE.Cell.RowIndex == rtHeaderRowsCount - 1) // letzte Headerzeile enthält Captions
                {
                    pmE.Style.CellValue = rtAllPowerResult.StarDataset.Cols[pmE.Cell.ColumnIndex - rtHeaderColsCount].Caption;
                    pmE.Style.HorizontalAlignment = HorizontalAlignment.Center;
                    pmE.Style.VerticalAlignment = VerticalAlignment.Center;
                    ApplyAppearance(pmE, rtAllPowerResult.TableDef?.HeaderAppearance);
                    if (rtAllPowerResult.TableDef?.WrapHeaders ?? false)
                    {
                        pmE.Style.TextWrapping = TextWrapping.Wrap;
                    }

                    if ((rtAllPowerResult.TableDef?.UseHeaderBorderColor ?? false) && rtAllPowerResult.TableDef?.HeaderAppearance.BorderColor.isEmpty == false)
                    {
                        ApplyHeaderBorders(pmE);
                    }
                    else
                    {
                        ApplyGeneralBorders(pmE);
                    }
                }
                else // hier stehen die Zeilendaten drin
                {
                    int lcShownDatasetRowIndex = pmE.Cell.RowIndex - rtHeaderRowsCount;
                    int lcShownColIndex = pmE.Cell.ColumnIndex - rtHeaderColsCount;
                    // The shown grid row is mapped through rtShownDatasetRowIndexes, so sorting
                    // and filtering reorder rows without touching the data arrays.
                    int lcShownRowIndex = rtShownDatasetRowIndexes[lcShownDatasetRowIndex];

                    // rtTextOrDoubleArray says per column whether text or number storage is used.
                    // If it is null, the cell keeps no value but still gets styling.
                    if (rtTextOrDoubleArray != null)
                    {
                        if (rtTextOrDoubleArray[lcShownColIndex])
                        {
                            if (rtStringArray != null)
                            {
                                pmE.Style.CellValue = rtStringArray[lcShownColIndex, lcShownRowIndex, 0];
                            }
                        }
                        else if (rtDoubleArray != null)
                        {
                            double lcCellValue = rtDoubleArray[lcShownColIndex, lcShownRowIndex, 0];
                            CreateTextCell(lcCellValue, lcShownColIndex, lcShownDatasetRowIndex, 0, pmE, applyOnlyFormatsIn: false);
                        }
                    }

                    ApplyAppearance(pmE, rtAllPowerResult.TableDef?.RowAppearance);
                    // Odd shown rows get the alternate appearance and even rows the normal one.
                    // The count follows display position, not dataset position, so the stripes
                    // stay even after sorting.
                    if (StyleHelper.IsAppearanceSet(rtAllPowerResult.TableDef?.AlternateRowAppearance))
                    {
                        if (lcShownDatasetRowIndex % 2 == 1)
                        {
                            ApplyAppearance(pmE, rtAllPowerResult.TableDef?.AlternateRowAppearance);
                        }
                        else
                        {
                            ApplyAppearance(pmE, rtAllPowerResult.TableDef?.RowAppearance);
                        }
                    }
                    ApplyAppearance(pmE, rtAllPowerResult.TableDef?.CellAppearance);
                    // Bold rows are matched on column 0 of the string data for the row, so
                    // rtStringArray must be filled whenever BoldRows is on.
                    if (rtAllPowerResult.TableDef.BoldRows && !string.IsNullOrEmpty(rtAllPowerResult.TableDef.BoldRowSubstring) &&
                        ConditionMet(rtStringArray[0, lcShownRowIndex, 0], rtAllPowerResult.TableDef.BoldRowSubstring, rtAllPowerResult.TableDef.BoldRowFilterCondition))
                    {
                        pmE.Style.Font.FontWeight = FontWeights.Bold;
                    }
                    ApplyGeneralBorders(pmE);
                    if (rtAllPowerResult.TableDef?.CellWordWrap ?? false)
                    {
                        pmE.Style.TextWrapping = TextWrapping.Wrap;
                    }
                }
            }

            // Filter markers are added after the caption and borders are set, so they are not
            // overwritten.
            if (pmE.Cell.RowIndex == rtHeaderRowsCount - 1 && rtFilterDefs.Count > 0)
            {
                ExtendHeaderRow4Filter(pmE.Style, pmE.Cell.ColumnIndex, string.Empty);
            }
        }

        /// <summary>
        /// Builds one OLAP grid cell. Grid rows run as layout header rows, then header rows, then
        /// data rows, and PrintRowOffset shifts the data rows when output is paged. Exceptions are
        /// logged and swallowed so one bad cell cannot break grid painting.
        /// </summary>
        private void QueryOlapCellInfo(GridQueryCellInfoEventArgs pmE)
        {
            try
            {
                Logger.LogDebug($"QueryOlapCellInfo {pmE.Cell.ColumnIndex}/{pmE.Cell.RowIndex}");
                int lastValidRowIndex = rtAllPowerResult.StarDataset.Rows.Length - 1;
                double additionalInfoPadding = 5;
                bool lcUltimateLayoutHeaderNeeded = pmE.Cell.RowIndex >= rtHeaderRowsCount + rtLayoutHeadersRowsCount;

                if (pmE.Cell.RowIndex >= rtLayoutHeadersRowsCount)
                {
                    ApplyAppearance(pmE, rtAllPowerResult.TableDef?.Appearance, lcUltimateLayoutHeaderNeeded, initColorsAndFonts: true);
                }
                if (pmE.Cell.RowIndex == rtHeaderRowsCount - 1)
                {
                    CreateHeaderRow(pmE);
                }
                else
                {
                    int lcDataRowIndex = pmE.Cell.RowIndex - rtHeaderRowsCount + PrintRowOffset;
                    // Rows above the layout headers only get header borders.
                    if (pmE.Cell.RowIndex - rtLayoutHeadersRowsCount < 0)
                    {
                        ApplyHeaderBorders(pmE);
                        return;
                    }
                    if (rtShownDatasetRowIndexes == null) return;
                    // Grid rows past the shown dataset rows stay empty, so the grid can have more
                    // rows than there is data.
                    if (lcDataRowIndex < 0 || lcDataRowIndex > rtShownDatasetRowIndexes.Length - 1)
                        return;

                    int lcOlapArrayRowIndex = rtShownDatasetRowIndexes[lcDataRowIndex];
                    int lcOlapArrayColIndex = GetStarDatasetColIndex(pmE.Cell.ColumnIndex);
                    int lcOlapArrayComparisonIndex = GetStarDatasetComparisonIndex(pmE.Cell.ColumnIndex);

                    ApplyAppearance(pmE, rtAllPowerResult.TableDef?.CellAppearance);

                    if (pmE.Cell.ColumnIndex < rtHeaderColsCount - 1)
                    {
                        // Selektorenspalte(n)
                        ApplyFormatSelectorColumn(pmE, pmE.Cell.RowIndex, lastValidRowIndex);
                    }
                    else if (pmE.Cell.ColumnIndex == rtHeaderColsCount - 1)
                    {
                        // Elementspalte
                        ApplyFormatElementColumn(pmE, lcOlapArrayRowIndex, lastValidRowIndex);
                    }
                    else // alle Datenspalten
                    {
                        if (ApplyFormatAllOthers(pmE, lcOlapArrayColIndex, lcOlapArrayRowIndex, lcOlapArrayComparisonIndex, lastValidRowIndex))
                        {
                            return;
                        }
                    }
                }

                double lcLeft = 0;
                double lcRight = 0;
                double lcTop = 0;
                double lcBottom = 0;
                // The padding goes only on the side the text is aligned to. Centered cells keep
                // zero margins.
                if (pmE.Style.HorizontalAlignment == HorizontalAlignment.Left)
                {
                    lcLeft = additionalInfoPadding;
                }
                else if (pmE.Style.HorizontalAlignment == HorizontalAlignment.Right)
                {
                    lcRight = additionalInfoPadding;
                }

                pmE.Style.BorderMargins = new CellMarginsInfo(lcLeft, lcTop, lcRight, lcBottom);
                // Edit templates always get a fixed right margin of 5, whatever the alignment.
                if(pmE.Style.CellItemTemplateKey=="EditTextCellTemplate" || pmE.Style.CellItemTemplateKey == "EditDataCellTemplate") {
                    pmE.Style.BorderMargins = new CellMarginsInfo(0, lcTop, 5, lcBottom);
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }



        /// <summary>
        /// Fills one OLAP data cell. A true result means the caller must return right away, so the
        /// padding and margins at the end of QueryOlapCellInfo are not applied. A false result
        /// means the caller goes on.
        /// </summary>
        private bool ApplyFormatAllOthers(GridQueryCellInfoEventArgs pmE, int lcOlapArrayColIndex, int lcOlapArrayRowIndex, int lcOlapArrayComparisonIndex, int lastValidRowIndexIn)
        {
            bool markiere = false;
            bool isAdditionalInfoRow = false;
            // Rows past the end of StarDataset.Rows are additional info rows when such rows exist.
            // Otherwise the index is clamped to the last real row and the cell is flagged through
            // markiere.
            if (rtAdditionalInfosRowsCount > 0 && lcOlapArrayRowIndex >= rtAllPowerResult.StarDataset.Rows.Length && lastValidRowIndexIn >= 0)
            {
                try
                {
                    isAdditionalInfoRow = true;
                    int daArraylength = rtAllPowerResult.StarDataset.Rows.Length;
                }
                catch (Exception) { }
            }
            else if (lcOlapArrayRowIndex >= rtAllPowerResult.StarDataset.Rows.Length && lastValidRowIndexIn >= 0)
            {
                lcOlapArrayRowIndex = lastValidRowIndexIn;
                markiere = true;
            }
            ApplyGeneralBorders(pmE);

            // A column index at or past the number of dataset columns is logged and leaves the
            // cell empty, so a stale layout cannot throw here.
            if (rtAllPowerResult.StarDataset.Cols.Length > lcOlapArrayColIndex) // index out of range exception
            {
                // cons is text
                if (rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex].ColRowType == ColRowDefinition.EColRowType.SuppCol)
                {
                    if (rtStringArray != null)
                    {
                        CreateTextCell(rtStringArray[lcOlapArrayColIndex, lcOlapArrayRowIndex, lcOlapArrayComparisonIndex], lcOlapArrayColIndex, lcOlapArrayRowIndex, pmE, markiere);
                    }
                    else
                    {
                        switch (rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex].FormatStarUltimateColRow.ElementColType)
                        {
                            case ColRowDefinition.EElementColType.Key:
                                CreateTextCell(GetKey(rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex].MemIdTupel[0],
                                                            rtAllPowerResult.StarDataset.RowDimIDs[0].ViewId,
                                                            rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex].FormatStarUltimateColRow.ElementColTypeIndex,
                                                            rtAllPowerResult.StarDataset.DatabaseName),
                                               lcOlapArrayColIndex, lcOlapArrayRowIndex, pmE, markiere);
                                break;
                            case ColRowDefinition.EElementColType.ShortText:
                                CreateTextCell(GetAlias(rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex].MemIdTupel[0],
                                                                rtAllPowerResult.StarDataset.RowDimIDs[0].ViewId,
                                                                rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex].FormatStarUltimateColRow.ElementColTypeIndex,
                                                                rtAllPowerResult.StarDataset.DatabaseName),
                                               lcOlapArrayColIndex, lcOlapArrayRowIndex, pmE, markiere);
                                break;
                            default:
                                CreateTextCell(GetCaption(rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex], rtAllPowerResult.TableDef), lcOlapArrayColIndex, lcOlapArrayRowIndex, pmE, markiere);
                                break;
                        }
                    }
                }
                else if (rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex].ColRowType == ColRowDefinition.EColRowType.VUnitCol)
                {
                    // display the caption as returned from query at 0, not extracting the key
                    if (rtStringArray != null)
                    {
                        CreateTextCell(rtStringArray[lcOlapArrayColIndex, lcOlapArrayRowIndex, lcOlapArrayComparisonIndex], lcOlapArrayColIndex, lcOlapArrayRowIndex, pmE, markiere);
                    }
                    else
                    {
                        string cellValue = GetUnit(lcOlapArrayRowIndex);
                        CreateTextCell(cellValue, lcOlapArrayColIndex, lcOlapArrayRowIndex, pmE, markiere);
                    }
                }
                else if (rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex].ColRowType == ColRowDefinition.EColRowType.UltimateColRow)
                {
                    // format only
                    if (rtStringArray != null)
                    {
                        CreateTextCell(rtStringArray[lcOlapArrayColIndex, lcOlapArrayRowIndex, lcOlapArrayComparisonIndex], lcOlapArrayColIndex, lcOlapArrayRowIndex, pmE, markiere);
                    }
                }
                else if (rtDoubleArray != null)
                {
                    if (isAdditionalInfoRow)
                    {
                        if (CreateSpecialInfoDoubleCell(pmE, lcOlapArrayColIndex, lcOlapArrayRowIndex, lcOlapArrayComparisonIndex, markiere))
                            return true;
                    }
                    else
                    {
                        if (CreateDoubleCell(pmE, lcOlapArrayColIndex, lcOlapArrayRowIndex, lcOlapArrayComparisonIndex, markiere))
                            return true;
                    }
                }
                else if (rtStringArray != null)
                {
                    int colLength = rtStringArray.GetLength(0);
                    int rowLength = rtStringArray.GetLength(1);
                    int comparisonLength = rtStringArray.GetLength(2);
                    // rtStringArray can be smaller than the grid expects, so each dimension is
                    // checked before indexing and an out-of-range cell is only logged.
                    if (lcOlapArrayColIndex >= colLength || lcOlapArrayRowIndex >= rowLength || lcOlapArrayComparisonIndex >= comparisonLength)
                    {
                        Logger.LogDebug($"!!! QueryOlapCellInfo out of bounds CreateTextCell : []:{colLength}/{rowLength}/{comparisonLength} access to {lcOlapArrayColIndex}/{lcOlapArrayRowIndex}/{lcOlapArrayComparisonIndex}");
                    }
                    else
                    {
                        CreateTextCell(rtStringArray[lcOlapArrayColIndex, lcOlapArrayRowIndex, lcOlapArrayComparisonIndex], lcOlapArrayColIndex, lcOlapArrayRowIndex, pmE, markiere);
                    }
                }
            }
            else
            {
                Logger.LogError($"QueryOlapCellInfo document = '{rtAllPowerResult.StarDataset.DocumentName}' index out of range lcOlapArrayColIndex = {lcOlapArrayColIndex} colcount= {rtAllPowerResult.StarDataset.Cols.Length}");
            }
            return false;
        }

        private void CreateHeaderRow(GridQueryCellInfoEventArgs pmE)
        {
            string gridHeaderColToolTipFromUltimate = string.Empty;

            pmE.Style.HorizontalAlignment = HorizontalAlignment.Center;
            pmE.Style.VerticalAlignment = VerticalAlignment.Center;
            ApplyHeaderAppearance(pmE, rtAllPowerResult.TableDef?.HeaderAppearance);
            if (rtAllPowerResult.TableDef?.WrapHeaders ?? false)
            {
                pmE.Style.TextWrapping = TextWrapping.Wrap;
            }

            if ((rtAllPowerResult.TableDef?.UseHeaderBorderColor ?? false) && rtAllPowerResult.TableDef?.HeaderAppearance.BorderColor.isEmpty == false)
            {
                ApplyHeaderBorders(pmE);
            }
            else
            {
                ApplyGeneralBorders(pmE);
            }

            if (pmE.Cell.ColumnIndex < rtHeaderColsCount - 1) // Auswahlcolumns oberer Header leer
            {
                pmE.Style.CellValue = string.Empty;
            }
            else if (pmE.Cell.ColumnIndex == rtHeaderColsCount - 1)
            {
                pmE.Style.CellType = "Static";
                var ultimate = rtAllPowerResult.StarDataset.RowItemsFormat;
                if (ultimate?.HeaderAppearance != null)
                {
                    if (ultimate.HeaderAppearance.BorderColor != null && !ultimate.HeaderAppearance.BorderColor.isEmpty)
                    {
                        ApplyUltimateHeaderBorders(pmE, ultimate.HeaderAppearance.BorderColor);
                    }
                    ApplyAppearance(pmE, ultimate.HeaderAppearance);
                    pmE.Style.CellValue = ultimate.HeaderAppearance.Caption;
                }
            }
            else // Datenspalten obere Headerzeile
            {
                // rtSortRowsStarDatasetColNumber is one-based, so +1 lines it up with the
                // zero-based dataset column index. A value of 0 never matches any column.
                if (GetStarDatasetColIndex(pmE.Cell.ColumnIndex) + 1 == rtSortRowsStarDatasetColNumber)
                {
                    pmE.Style.CellType = "SortHeader";
                    if (rtSortRowsAscending)
                    {
                        pmE.Style.Tag = ListSortDirection.Ascending;
                    }
                    else
                    {
                        pmE.Style.Tag = ListSortDirection.Descending;
                    }

                    // The negative right margin pulls the caption into the space kept for the sort
                    // glyph, which is narrower for right-aligned headers.
                    pmE.Style.TextMargins.Right = (pmE.Style.HorizontalAlignment == HorizontalAlignment.Right) ? -8 : -12;
                }
                else
                {
                    pmE.Style.CellType = "Static";
                }
                if (rtAllPowerResult.StarDataset?.Cols != null)
                {
                    ColRowDefinition ultimateCol = null;
                    // In a map popup the header shows the first visible dataset column, whatever
                    // grid column is queried.
                    if (IsMapPopup)
                    {
                        foreach (ColRowDefinition col in rtAllPowerResult.StarDataset.Cols)
                        {
                            if (!col.Hidden)
                            {
                                ultimateCol = col;
                                break;
                            }
                        }
                    }
                    else
                    {
                        int lcColIndex = GetStarDatasetColIndex(pmE.Cell.ColumnIndex);
                        ultimateCol = rtAllPowerResult.StarDataset.Cols.Length > lcColIndex ? rtAllPowerResult.StarDataset.Cols[lcColIndex] : null;
                    }
                    if (ultimateCol != null)
                    {
                        if (ultimateCol.HeaderAppearance != null)
                        {
                            if (ultimateCol.HeaderAppearance.BorderColor != null && !ultimateCol.HeaderAppearance.BorderColor.isEmpty)
                            {
                                ApplyUltimateHeaderBorders(pmE, ultimateCol.HeaderAppearance.BorderColor);
                            }
                            ApplyAppearance(pmE, ultimateCol.HeaderAppearance);
                        }
                        // With a single comparison the header uses the translated caption. With
                        // several, each column adds its comparison item and uses the untranslated
                        // Text.
                        if (rtComparisonCount == 1)
                        {
                            pmE.Style.CellValue = LanguageHelper.GetTableHeaderTranslation(ultimateCol.CaptionTranslations, ultimateCol.Text);
                        }
                        else
                        {
                            int lcComparisonIndex = GetStarDatasetComparisonIndex(pmE.Cell.ColumnIndex);
                            // ComparisonItems is read in reverse: comparison index 0 shows the
                            // last item. With three items, index 0 shows item 2 and index 2 shows
                            // item 0. The ?. only guards a null array, not a short one.
                            pmE.Style.CellValue = ultimateCol.Text + " / " + rtAllPowerResult.StarDataset.ComparisonItems?[rtAllPowerResult.StarDataset.ComparisonItems.Length - 1 - lcComparisonIndex];
                        }
                        if (ultimateCol.FormatStarUltimateColRow != null)
                        {
                            gridHeaderColToolTipFromUltimate = ultimateCol.FormatStarUltimateColRow.ToolTip;
                        }
                    }
                }
            }

            // With any filter defined, the return skips the header tooltip block below, so
            // ExtendHeaderRow4Filter is the only code that sets a tooltip here. Unfiltered columns
            // then get no ultimate tooltip.
            if (rtFilterDefs.Count > 0)
            {
                ExtendHeaderRow4Filter(pmE.Style, pmE.Cell.ColumnIndex, gridHeaderColToolTipFromUltimate);
                return;
            }

            if (!string.IsNullOrEmpty(gridHeaderColToolTipFromUltimate))
            {
                pmE.Style.TooltipTemplateKey = "TooltipTemplate";
                pmE.Style.ShowTooltip = rtAllPowerResult.TableDef.ShowTooltip; //switched off tooltips are visible in browser
                pmE.Style.ToolTip = gridHeaderColToolTipFromUltimate;
            }
        }

        /// <summary>
        /// Marks each grid column that has a filter with a comment indicator and tooltip.
        /// FilterColIndex counts data columns only, so rtHeaderColsCount is added to get the grid
        /// column. If several definitions hit one column, the last one sets the tooltip.
        /// </summary>
        private void ExtendHeaderRow4Filter(GridStyleInfo style, int columnIndex, string colToolTipFromUltimate)
        {
            foreach (TableFilterDefinition tfd in rtFilterDefs)
            {
                if (tfd.FilterColIndex + rtHeaderColsCount == columnIndex)
                {
                    // row tooltip
                    style.TooltipTemplateKey = "TooltipTemplate";
                    style.ShowTooltip = true;
                    // This turns tooltips on for the whole grid, not just this cell, so it
                    // overrides a TableDef ShowTooltip of false for every cell.
                    GridTooltipService.SetShowTooltips(this.CellGrid, true);
                    if (!string.IsNullOrEmpty(colToolTipFromUltimate))
                    {
                        style.ToolTip = colToolTipFromUltimate + "\n" + tfd.Tooltip;
                    }
                    else
                    {
                        style.ToolTip = tfd.Tooltip;
                    }


                    // filter indicator color
                    if (!rtAllPowerResult.TableDef.FilterIndicatorColor.isEmpty)
                    {
                        style.CommentBrush = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TableDef.FilterIndicatorColor);
                    }
                    else
                    {
                        style.CommentBrush = Brushes.Red;
                    }
                    // The comment text only makes the corner indicator appear; the tooltip carries
                    // the filter description.
                    style.Comment = "Filter";
                }
            }
        }

        /// <summary>
        /// Picks the map range colour for a row from its value in comparison slot 0 of
        /// rtDoubleArray. MapRangeColors[i - 1] pairs with the band that starts at MapRangeStops[i
        /// - 1], so stops must be ascending. With stops 0, 10, 20, the value 12 stops at i = 2 and
        /// returns colour 1, and 25 falls through to the last colour.
        /// </summary>
        private ArgbColor GetArgbColorForRow(int colIndex, int rowIndex)
        {
            try
            {
                var lcValue = rtDoubleArray[colIndex, rowIndex, 0];
                for (int i = 0; i < rtAllPowerResult.TableDef.MapRangeStops.Count; i++)
                {
                    var stop = rtAllPowerResult.TableDef.MapRangeStops[i];
                    if (lcValue < stop)
                    {
                        // The first stop is only safe when it is at or below every value: if
                        // lcValue is below MapRangeStops[0], i - 1 is -1, the indexer throws and
                        // the catch returns the fallback colour instead of a range colour.
                        return rtAllPowerResult.TableDef.MapRangeColors[i - 1];
                    }
                }
                // A value at or above every stop gets the last colour, so the colour list needs at
                // least one entry per stop.
                return rtAllPowerResult.TableDef.MapRangeColors[rtAllPowerResult.TableDef.MapRangeColors.Count - 1];
            }
            catch (Exception e)
            {
                Logger.Log(e);
                // Any failure (null arrays, index out of range, empty lists) is logged and yields
                // ArgbColor(255, 255, 255, 0) rather than stopping the map fill.
                return new ArgbColor(255, 255, 255, 0);
            }
        }
        #endregion //  GridQueryCellInfo
    }
}
