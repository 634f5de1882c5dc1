// Stand-in for Syncfusion.XlsIO.Implementation: workbook, worksheet, cell and style objects over ClosedXML.
using System.Collections;
using System.Drawing;
using System.IO;
using ClosedXML.Excel;

namespace Syncfusion.XlsIO.Implementation
{
    internal class ApplicationImpl : IApplication
    {
        public ApplicationImpl()
        {
            Workbooks = new WorkbooksCollection(this);
        }

        public ExcelVersion DefaultVersion { get; set; } = ExcelVersion.Excel2013;

        public IWorkbooks Workbooks { get; }
    }

    internal class WorkbooksCollection : IWorkbooks
    {
        private readonly ApplicationImpl rtApplication;
        private readonly List<WorkbookImpl> rtBooks = new List<WorkbookImpl>();

        public WorkbooksCollection(ApplicationImpl application)
        {
            rtApplication = application;
        }

        public IWorkbook this[int index] => rtBooks[index];

        public int Count => rtBooks.Count;

        public IWorkbook Create(int worksheetCount)
        {
            var book = new WorkbookImpl(worksheetCount) { Version = rtApplication.DefaultVersion };
            rtBooks.Add(book);
            return book;
        }

        public void Close()
        {
            foreach (var book in rtBooks)
            {
                book.Close();
            }
            rtBooks.Clear();
        }

        public IEnumerator<IWorkbook> GetEnumerator() => rtBooks.Cast<IWorkbook>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class WorkbookImpl : IWorkbook, IWorksheets
    {
        private readonly List<WorksheetImpl> rtSheets = new List<WorksheetImpl>();

        public WorkbookImpl(int worksheetCount)
        {
            Book = new XLWorkbook();
            for (int i = 1; i <= Math.Max(1, worksheetCount); i++)
            {
                rtSheets.Add(new WorksheetImpl(Book.AddWorksheet("Sheet" + i)));
            }
        }

        /// <summary>The ClosedXML workbook that holds the data.</summary>
        public XLWorkbook Book { get; private set; }

        public IWorksheets Worksheets => this;

        /// <summary>
        /// Version is only stored and read back: SaveAs always writes the .xlsx that ClosedXML
        /// produces, whereas XlsIO picks the file format from this value.
        /// </summary>
        public ExcelVersion Version { get; set; }

        IWorksheet IWorksheets.this[int index] => rtSheets[index];

        int IWorksheets.Count => rtSheets.Count;

        public void SaveAs(Stream stream) => Book.SaveAs(stream);

        public void SaveAs(string fileName) => Book.SaveAs(fileName);

        /// <summary>
        /// Returns the colour unchanged, whereas XlsIO gives the closest colour in the workbook's
        /// palette.
        /// </summary>
        public Color GetNearestColor(Color color) => color;

        public void Close()
        {
            Book?.Dispose();
            Book = null;
        }

        IEnumerator<IWorksheet> IEnumerable<IWorksheet>.GetEnumerator() => rtSheets.Cast<IWorksheet>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => rtSheets.GetEnumerator();
    }

    internal class WorksheetImpl : IWorksheet
    {
        public WorksheetImpl(IXLWorksheet sheet)
        {
            Sheet = sheet;
        }

        public IXLWorksheet Sheet { get; }

        public string Name
        {
            get => Sheet.Name;
            set => Sheet.Name = value;
        }

        public IRange this[int row, int column] => new RangeImpl(Sheet.Cell(row, column));

        public void InsertColumn(int columnIndex) => Sheet.Column(columnIndex).InsertColumnsBefore(1);
    }

    internal class RangeImpl : IRange
    {
        private readonly IXLCell rtCell;

        public RangeImpl(IXLCell cell)
        {
            rtCell = cell;
        }

        public string Value
        {
            get => rtCell.GetFormattedString();
            set => SetText(value);
        }

        public string Text
        {
            get => rtCell.GetFormattedString();
            set => rtCell.Value = value;
        }

        public double Number
        {
            get => rtCell.GetDouble();
            set => rtCell.Value = value;
        }

        public double ColumnWidth
        {
            get => rtCell.WorksheetColumn().Width;
            set => rtCell.WorksheetColumn().Width = value;
        }

        public double RowHeight
        {
            get => rtCell.WorksheetRow().Height;
            set => rtCell.WorksheetRow().Height = value;
        }

        public IStyle CellStyle
        {
            get => new StyleImpl(rtCell);
            set
            {
                if (value != null)
                {
                    new StyleImpl(rtCell).CopyFrom(value);
                }
            }
        }

        /// <summary>Stores a text that reads as an invariant number as a number, as Excel does on entry.</summary>
        private void SetText(string text)
        {
            // Only numbers in invariant form become numbers here, so "1.5" is stored as 1.5 but
            // "1,5" and any text beginning with = stay plain text; XlsIO's Value setter also
            // recognises formulas and dates.
            if (!string.IsNullOrEmpty(text) && double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double number))
            {
                rtCell.Value = number;
            }
            else
            {
                rtCell.Value = text ?? string.Empty;
            }
        }
    }

    /// <summary>
    /// A cell style. Made from a cell it reads and writes that cell's style; made from a workbook it holds
    /// its values until it is given to a cell.
    /// </summary>
    public class StyleImpl : IStyle, IBorders, IFont
    {
        private readonly IXLCell rtCell;
        private readonly IXLStyle rtStyle;
        private readonly Dictionary<ExcelBordersIndex, BorderImpl> rtBorders = new Dictionary<ExcelBordersIndex, BorderImpl>();

        /// <summary>
        /// The book argument is ignored; the style's values live on a cell of its own new ClosedXML
        /// workbook, tied to no workbook of this engine.
        /// </summary>
        public StyleImpl(WorkbookImpl book)
        {
            // A detached style keeps its values on a cell of a scratch sheet until a cell takes them.
            rtStyle = new XLWorkbook().AddWorksheet("Style").Cell(1, 1).Style;
        }

        public StyleImpl(IXLCell cell)
        {
            rtCell = cell;
            rtStyle = cell.Style;
        }

        private IXLStyle Style => rtStyle;

        public ExcelHAlign HorizontalAlignment
        {
            get => Style.Alignment.Horizontal switch
            {
                XLAlignmentHorizontalValues.Left => ExcelHAlign.HAlignLeft,
                XLAlignmentHorizontalValues.Center => ExcelHAlign.HAlignCenter,
                XLAlignmentHorizontalValues.Right => ExcelHAlign.HAlignRight,
                XLAlignmentHorizontalValues.Fill => ExcelHAlign.HAlignFill,
                XLAlignmentHorizontalValues.Justify => ExcelHAlign.HAlignJustify,
                XLAlignmentHorizontalValues.CenterContinuous => ExcelHAlign.HAlignCenterAcrossSelection,
                XLAlignmentHorizontalValues.Distributed => ExcelHAlign.HAlignDistributed,
                _ => ExcelHAlign.HAlignGeneral
            };
            set => Style.Alignment.Horizontal = value switch
            {
                ExcelHAlign.HAlignLeft => XLAlignmentHorizontalValues.Left,
                ExcelHAlign.HAlignCenter => XLAlignmentHorizontalValues.Center,
                ExcelHAlign.HAlignRight => XLAlignmentHorizontalValues.Right,
                ExcelHAlign.HAlignFill => XLAlignmentHorizontalValues.Fill,
                ExcelHAlign.HAlignJustify => XLAlignmentHorizontalValues.Justify,
                ExcelHAlign.HAlignCenterAcrossSelection => XLAlignmentHorizontalValues.CenterContinuous,
                ExcelHAlign.HAlignDistributed => XLAlignmentHorizontalValues.Distributed,
                _ => XLAlignmentHorizontalValues.General
            };
        }

        public ExcelVAlign VerticalAlignment
        {
            get => Style.Alignment.Vertical switch
            {
                XLAlignmentVerticalValues.Top => ExcelVAlign.VAlignTop,
                XLAlignmentVerticalValues.Center => ExcelVAlign.VAlignCenter,
                XLAlignmentVerticalValues.Justify => ExcelVAlign.VAlignJustify,
                XLAlignmentVerticalValues.Distributed => ExcelVAlign.VAlignDistributed,
                _ => ExcelVAlign.VAlignBottom
            };
            set => Style.Alignment.Vertical = value switch
            {
                ExcelVAlign.VAlignTop => XLAlignmentVerticalValues.Top,
                ExcelVAlign.VAlignCenter => XLAlignmentVerticalValues.Center,
                ExcelVAlign.VAlignJustify => XLAlignmentVerticalValues.Justify,
                ExcelVAlign.VAlignDistributed => XLAlignmentVerticalValues.Distributed,
                _ => XLAlignmentVerticalValues.Bottom
            };
        }

        public Color Color
        {
            get => ToColor(Style.Fill.BackgroundColor);
            set => Style.Fill.BackgroundColor = ToXLColor(value);
        }

        public string NumberFormat
        {
            get => Style.NumberFormat.Format;
            set => Style.NumberFormat.Format = value;
        }

        public bool WrapText
        {
            get => Style.Alignment.WrapText;
            set => Style.Alignment.WrapText = value;
        }

        public IBorders Borders => this;

        public IFont Font => this;

        IBorder IBorders.this[ExcelBordersIndex index]
        {
            get
            {
                if (!rtBorders.TryGetValue(index, out var border))
                {
                    rtBorders[index] = border = new BorderImpl(Style.Border, index);
                }
                return border;
            }
        }

        string IFont.FontName
        {
            get => Style.Font.FontName;
            set => Style.Font.FontName = value;
        }

        double IFont.Size
        {
            get => Style.Font.FontSize;
            set => Style.Font.FontSize = value;
        }

        bool IFont.Bold
        {
            get => Style.Font.Bold;
            set => Style.Font.Bold = value;
        }

        bool IFont.Italic
        {
            get => Style.Font.Italic;
            set => Style.Font.Italic = value;
        }

        bool IFont.Strikethrough
        {
            get => Style.Font.Strikethrough;
            set => Style.Font.Strikethrough = value;
        }

        bool IFont.Subscript
        {
            get => Style.Font.VerticalAlignment == XLFontVerticalTextAlignmentValues.Subscript;
            set => Style.Font.VerticalAlignment = value ? XLFontVerticalTextAlignmentValues.Subscript : XLFontVerticalTextAlignmentValues.Baseline;
        }

        ExcelUnderline IFont.Underline
        {
            get => Style.Font.Underline switch
            {
                XLFontUnderlineValues.Single => ExcelUnderline.Single,
                XLFontUnderlineValues.Double => ExcelUnderline.Double,
                XLFontUnderlineValues.SingleAccounting => ExcelUnderline.SingleAccounting,
                XLFontUnderlineValues.DoubleAccounting => ExcelUnderline.DoubleAccounting,
                _ => ExcelUnderline.None
            };
            set => Style.Font.Underline = value switch
            {
                ExcelUnderline.Single => XLFontUnderlineValues.Single,
                ExcelUnderline.Double => XLFontUnderlineValues.Double,
                ExcelUnderline.SingleAccounting => XLFontUnderlineValues.SingleAccounting,
                ExcelUnderline.DoubleAccounting => XLFontUnderlineValues.DoubleAccounting,
                _ => XLFontUnderlineValues.None
            };
        }

        Color IFont.Color
        {
            get => ToColor(Style.Font.FontColor);
            set => Style.Font.FontColor = ToXLColor(value);
        }

        /// <summary>Takes every value of another style.</summary>
        public void CopyFrom(IStyle other)
        {
            if (other is StyleImpl impl)
            {
                if (rtCell != null)
                {
                    rtCell.Style = impl.Style;
                }
                return;
            }
            HorizontalAlignment = other.HorizontalAlignment;
            VerticalAlignment = other.VerticalAlignment;
            Color = other.Color;
            NumberFormat = other.NumberFormat;
            WrapText = other.WrapText;
            foreach (ExcelBordersIndex index in Enum.GetValues(typeof(ExcelBordersIndex)))
            {
                Borders[index].Color = other.Borders[index].Color;
                Borders[index].LineStyle = other.Borders[index].LineStyle;
            }
            Font.FontName = other.Font.FontName;
            Font.Size = other.Font.Size;
            Font.Bold = other.Font.Bold;
            Font.Italic = other.Font.Italic;
            Font.Strikethrough = other.Font.Strikethrough;
            Font.Subscript = other.Font.Subscript;
            Font.Underline = other.Font.Underline;
            Font.Color = other.Font.Color;
        }

        internal static XLColor ToXLColor(Color color) => color.A == 0 ? XLColor.NoColor : XLColor.FromArgb(color.A, color.R, color.G, color.B);

        /// <summary>
        /// Theme and indexed colours, and a missing colour, read back as Color.Empty here, whereas
        /// XlsIO reports the colour the cell shows.
        /// </summary>
        internal static Color ToColor(XLColor color) => color != null && color.ColorType == XLColorType.Color ? color.Color : Color.Empty;
    }

    internal class BorderImpl : IBorder
    {
        private readonly IXLBorder rtBorder;
        private readonly ExcelBordersIndex rtIndex;

        public BorderImpl(IXLBorder border, ExcelBordersIndex index)
        {
            rtBorder = border;
            rtIndex = index;
        }

        public Color Color
        {
            get => StyleImpl.ToColor(rtIndex switch
            {
                ExcelBordersIndex.EdgeLeft => rtBorder.LeftBorderColor,
                ExcelBordersIndex.EdgeRight => rtBorder.RightBorderColor,
                ExcelBordersIndex.EdgeTop => rtBorder.TopBorderColor,
                ExcelBordersIndex.EdgeBottom => rtBorder.BottomBorderColor,
                _ => rtBorder.DiagonalBorderColor
            });
            set
            {
                var color = StyleImpl.ToXLColor(value);
                switch (rtIndex)
                {
                    case ExcelBordersIndex.EdgeLeft: rtBorder.LeftBorderColor = color; break;
                    case ExcelBordersIndex.EdgeRight: rtBorder.RightBorderColor = color; break;
                    case ExcelBordersIndex.EdgeTop: rtBorder.TopBorderColor = color; break;
                    case ExcelBordersIndex.EdgeBottom: rtBorder.BottomBorderColor = color; break;
                    default: rtBorder.DiagonalBorderColor = color; break;
                }
            }
        }

        public ExcelLineStyle LineStyle
        {
            get => FromXL(rtIndex switch
            {
                ExcelBordersIndex.EdgeLeft => rtBorder.LeftBorder,
                ExcelBordersIndex.EdgeRight => rtBorder.RightBorder,
                ExcelBordersIndex.EdgeTop => rtBorder.TopBorder,
                ExcelBordersIndex.EdgeBottom => rtBorder.BottomBorder,
                _ => rtBorder.DiagonalBorder
            });
            set
            {
                var style = ToXL(value);
                switch (rtIndex)
                {
                    case ExcelBordersIndex.EdgeLeft: rtBorder.LeftBorder = style; break;
                    case ExcelBordersIndex.EdgeRight: rtBorder.RightBorder = style; break;
                    case ExcelBordersIndex.EdgeTop: rtBorder.TopBorder = style; break;
                    case ExcelBordersIndex.EdgeBottom: rtBorder.BottomBorder = style; break;
                    case ExcelBordersIndex.DiagonalDown:
                        rtBorder.DiagonalBorder = style;
                        rtBorder.DiagonalDown = value != ExcelLineStyle.None;
                        break;
                    default:
                        rtBorder.DiagonalBorder = style;
                        rtBorder.DiagonalUp = value != ExcelLineStyle.None;
                        break;
                }
            }
        }

        private static XLBorderStyleValues ToXL(ExcelLineStyle style) => style switch
        {
            ExcelLineStyle.Thin => XLBorderStyleValues.Thin,
            ExcelLineStyle.Medium => XLBorderStyleValues.Medium,
            ExcelLineStyle.Dashed => XLBorderStyleValues.Dashed,
            ExcelLineStyle.Dotted => XLBorderStyleValues.Dotted,
            ExcelLineStyle.Thick => XLBorderStyleValues.Thick,
            ExcelLineStyle.Double => XLBorderStyleValues.Double,
            ExcelLineStyle.Hair => XLBorderStyleValues.Hair,
            _ => XLBorderStyleValues.None
        };

        private static ExcelLineStyle FromXL(XLBorderStyleValues style) => style switch
        {
            XLBorderStyleValues.Thin => ExcelLineStyle.Thin,
            XLBorderStyleValues.Medium => ExcelLineStyle.Medium,
            XLBorderStyleValues.Dashed => ExcelLineStyle.Dashed,
            XLBorderStyleValues.Dotted => ExcelLineStyle.Dotted,
            XLBorderStyleValues.Thick => ExcelLineStyle.Thick,
            XLBorderStyleValues.Double => ExcelLineStyle.Double,
            XLBorderStyleValues.Hair => ExcelLineStyle.Hair,
            _ => ExcelLineStyle.None
        };
    }
}
