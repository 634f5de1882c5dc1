/*
 * Builds a read-only description panel for one single data cell taken from a CellInfoRow. The
 * constructor fills text blocks with the localized period option, the read/write type and the
 * cube, dimension and element. It also shows a sample styled with the cell's own colours and font,
 * plus the column and row reached through the cell's offsets. Offsets are resolved against the
 * ultimate column or row lists when the matching flag is set, and against the dataset's Cols or
 * Rows otherwise. A target outside the list goes through SetErrorText instead of throwing.
 */
using System.Runtime;
using System.Windows.Controls;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;

namespace SolriNia.WPF.CellInfo
{
    public partial class CellInfoSDF : UserControl
    {
        private readonly StarDataset _starDataset;
        private readonly StarDataCell starDataCell;
        
        public CellInfoSDF(CellInfoRow cellInfoRow, int colIndex, int rowIndex, StarDataset starDataset, bool useUltimateCols, bool useUltimateRows, StarUltimateColRows pmUltimateCols, StarUltimateColRows pmUltimateRows, CalvoVia.Controls.Table.PresTableDef tableDef, string cube)
        {
            InitializeComponent();

            // The row must carry a StarDataCell, because it is dereferenced immediately.
            starDataCell = cellInfoRow.StarDataCell;
            tbTitleExt.Text = $" [{starDataCell.RowCaption} / {starDataCell.ColCaption}]";
            // StackStd and any period option not listed both fall through to the default label.
            switch (starDataCell.PeriodOption)
            {
                case StarAnalysisOptions.EPLanravanPeriodOption.EPMOCumulate:
                    tbAnalysisOptions.Text = "Cumulation".GetLocalized();
                    break;
                case StarAnalysisOptions.EPLanravanPeriodOption.EPMOAverage:
                    tbAnalysisOptions.Text = "PeriodAverage".GetLocalized();
                    break;
                case StarAnalysisOptions.EPLanravanPeriodOption.EPMONotValid:
                    tbAnalysisOptions.Text = "NoCumulation".GetLocalized();
                    break;
                case StarAnalysisOptions.EPLanravanPeriodOption.StackStd:
                default:
                    tbAnalysisOptions.Text = "StackingStandard".GetLocalized();
                    break;
            }

            // A cell type not listed here leaves tbReadWrite with the text it already had.
            switch (starDataCell.StarDataCellType)
            {
                case EStarDataCellType.ReadWriteSingleValueBasedOnSelectedViewNode:
                    tbReadWrite.Text = "ReadWriteSingleValueBasedOnSelectedViewNode".GetLocalized();
                    break;

                case EStarDataCellType.SendValueOfTheCurrentCellToTheSelectedViewNode:
                    tbReadWrite.Text = "SendValueOfTheCurrentCellToTheSelectedViewNode".GetLocalized();
                    break;

                case EStarDataCellType.SendCurrentCellValueToOffsetSetRrowAndColumn:
                    tbReadWrite.Text = "SendCurrentCellValueToOffsetSetRrowAndColumn".GetLocalized();
                    break;
                case EStarDataCellType.SendOffsetValueToCurrentCell:
                    tbReadWrite.Text = "SendOffsetValueToCurrentCell".GetLocalized();
                    break;
            }

            _starDataset = starDataset;

            // The cube prefix is only written when the passed cube differs from the dataset's
            // cube. The dimension part is then appended with +=, so it follows the prefix or
            // stands alone.
            if (starDataCell.ElementIds.Count > 0)
            {
                if (_starDataset.CubeName != cube)
                {
                    tbElements.Text = $"{"Cube".GetLocalized()}: '{cube}'  ";
                }

                tbElements.Text += $"Dimension: '{cellInfoRow.Dimension}' / '{cellInfoRow.Element}'";
                // The offset is shown when either the year offset is enabled or PrevPer is set.
                if (starDataCell.EnableYearOffset || starDataCell.PrevPer)
                {
                    tbElements.Text += $"  Offset: '{starDataCell.YearOffset}'";
                }
            }
            else
            {
                tbElements.Text = "Without".GetLocalized();
            }

            if (starDataCell.CellAppearance != null)
            {
                tbCellColor.Text = $"{"Color".GetLocalized()}: {"SingleDataField".GetLocalized()}-Settings";
                tbCellColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(starDataCell.CellAppearance.BackColor);
                tbCellColor.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(starDataCell.CellAppearance.ForeColor);

                // When the two brushes compare equal, the label turns red and a tooltip gives the
                // warning, with the localized field name filled into its format.
                if (tbCellColor.Foreground == tbCellColor.Background)
                {
                    tbCellColorLabel.Foreground = System.Windows.Media.Brushes.Red;
                    tbCellColor.ToolTip = string.Format("SDFSameColorForeAndBack".GetLocalized(), "SingleDataField".GetLocalized());
                }

                // Font size replaces the default only when it is positive. Points are cast to int
                // before conversion, so 10.5 pt is treated as 10 pt.
                if (starDataCell.CellAppearance.FontData.SizeInPoints > 0)
                    tbCellColor.FontSize = StyleHelper.PointsToPixels((int)starDataCell.CellAppearance.FontData.SizeInPoints);

                if (!string.IsNullOrEmpty(starDataCell.CellAppearance.FontData.Name))
                {
                    tbCellColor.FontFamily = new System.Windows.Media.FontFamily(starDataCell.CellAppearance.FontData.Name);
                }

                if (starDataCell.CellAppearance.FontData.Bold)
                {
                    tbCellColor.FontWeight = System.Windows.FontWeights.Bold;
                }

                if (starDataCell.CellAppearance.FontData.Italic)
                {
                    tbCellColor.FontStyle = System.Windows.FontStyles.Italic;
                }

                if (starDataCell.CellAppearance.FontData.Underline)
                {
                    // A collection is created when TextDecorations is null, so the underline
                    // always has a collection to join.
                    if (tbCellColor.TextDecorations == null)
                        tbCellColor.TextDecorations = new System.Windows.TextDecorationCollection();

                    tbCellColor.TextDecorations.Add(new System.Windows.TextDecoration() { Location = System.Windows.TextDecorationLocation.Underline });
                }

                if (starDataCell.CellAppearance.FontData.SizeInPoints > 0)
                    tbCellColor.FontSize = StyleHelper.PointsToPixels((int)starDataCell.CellAppearance.FontData.SizeInPoints);

                if (!string.IsNullOrEmpty(starDataCell.CellAppearance.FontData.Name))
                    tbCellColor.FontFamily = new System.Windows.Media.FontFamily(starDataCell.CellAppearance.FontData.Name);

                // The sample's height is the font size times the family's line spacing ratio. For
                // example, 16 px with a ratio of 1.2 gives 19.2 px, enough for one line in that
                // font.
                var lineSpacingRatio = tbCellColor.FontFamily.LineSpacing;
                tbCellColor.Height = tbCellColor.FontSize * lineSpacingRatio;

                borderCellColor.BorderBrush = StyleHelper.GetSolidColorBrushFromArgbColor(starDataCell.CellAppearance.BorderColor);
            }

            // A ColOffset of zero means there is no target column, and the text reads "Without".
            if (starDataCell.ColOffset != 0)
            {
                if (useUltimateCols)
                {
                    // The ultimate list is indexed one further along than the dataset. For
                    // colIndex 2 and ColOffset 3, this branch reads Items[6], while the dataset
                    // branch reads Cols[5].
                    var offset = colIndex + starDataCell.ColOffset + 1;
                    // A negative or too-large index shows the error text instead of indexing out
                    // of range.
                    if ((offset >= 0) && (pmUltimateCols.Items.Count > offset))
                    {
                        tbColumnOffset.Text = $"{starDataCell.ColOffset} / '{pmUltimateCols.Items[offset].Caption}'";
                        if (pmUltimateCols.Items[offset].Hidden)
                            tbColumnOffset.Text += $"  {"Hidden".GetLocalized()}";
                        if (pmUltimateCols.Items[offset].ReadOnly)
                            tbColumnOffset.Text += $"  {"Readonly".GetLocalized()}";
                    }
                    else SetErrorText(tbColumnOffset, "SDFColOffsetInvalid", starDataCell.ColOffset);
                }
                else
                {
                    var offset = colIndex + starDataCell.ColOffset;
                    if ((offset >= 0) && (_starDataset.Cols.Length > offset))
                        tbColumnOffset.Text = $"{starDataCell.ColOffset} / {_starDataset.Cols[offset].Caption}";
                    else SetErrorText(tbColumnOffset, "SDFColOffsetInvalid", starDataCell.ColOffset);
                }
            }
            else
            {
                tbColumnOffset.Text = "Without".GetLocalized();
            }

            if (starDataCell.RowOffset != 0)
            {
                // Rows get no extra shift: rowIndex 4 with RowOffset -2 reads index 2 in either
                // list.
                var offset = rowIndex + starDataCell.RowOffset;
                if (useUltimateRows)
                {
                    if ((offset >= 0) && (pmUltimateRows.Items.Count > offset))
                        tbRowOffset.Text = $"{starDataCell.RowOffset} / {pmUltimateRows.Items[offset].Caption}";
                    else SetErrorText(tbRowOffset, "SDFRowOffsetInvalid", starDataCell.RowOffset);
                }
                else
                {
                    if ((offset >= 0) && (_starDataset.Rows.Length > offset))
                        tbRowOffset.Text = $"{starDataCell.RowOffset} / {_starDataset.Rows[offset].Caption}";
                    else SetErrorText(tbRowOffset, "SDFRowOffsetInvalid", starDataCell.RowOffset);
                }
            }
            else
            {
                tbRowOffset.Text = "Without".GetLocalized();
            }
        }

        /// <summary>
        /// Looks up the localized format for the given key and inserts the offset as its first
        /// argument. The red background with white text marks the target as invalid.
        /// </summary>
        private void SetErrorText(TextBlock tb, string format, int offset)
        {
            tb.Text = string.Format(format.GetLocalized(), offset);
            tb.Background = System.Windows.Media.Brushes.Red;
            tb.Foreground = System.Windows.Media.Brushes.White;
        }
    }
}
