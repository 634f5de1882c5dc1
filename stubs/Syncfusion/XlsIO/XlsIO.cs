// Stand-in for Syncfusion.XlsIO (Excel workbook writing): the members the program calls, handing the work
// on to ClosedXML so that a real .xlsx is written.
using System.Drawing;
using System.IO;
using ClosedXML.Excel;
using Syncfusion.XlsIO.Implementation;

namespace Syncfusion.XlsIO
{
    public enum ExcelVersion
    {
        /// <summary>
        /// This stub lists only Excel2013, while XlsIO's ExcelVersion has further file versions;
        /// the value chosen here does not change what is saved.
        /// </summary>
        Excel2013    }

    public enum ExcelHAlign
    {
        HAlignGeneral,
        HAlignLeft,
        HAlignCenter,
        HAlignRight,
        HAlignFill,
        HAlignJustify,
        HAlignCenterAcrossSelection,
        HAlignDistributed
    }

    public enum ExcelVAlign
    {
        VAlignTop,
        VAlignCenter,
        VAlignBottom,
        VAlignJustify,
        VAlignDistributed
    }

    public enum ExcelBordersIndex
    {
        DiagonalDown,
        DiagonalUp,
        EdgeLeft,
        EdgeTop,
        EdgeBottom,
        EdgeRight
    }

    public enum ExcelLineStyle
    {
        None,
        Thin,
        Medium,
        Dashed,
        Dotted,
        Thick,
        Double,
        Hair
    }

    public enum ExcelUnderline
    {
        None,
        Single,
        Double,
        SingleAccounting,
        DoubleAccounting
    }

    /// <summary>Owns the Excel application object; disposing it ends the export.</summary>
    public class ExcelEngine : IDisposable
    {
        public ExcelEngine()
        {
            Excel = new ApplicationImpl();
        }

        public IApplication Excel { get; }

        public void Dispose()
        {
            Excel.Workbooks.Close();
        }
    }

    public interface IApplication
    {
        ExcelVersion DefaultVersion { get; set; }

        IWorkbooks Workbooks { get; }
    }

    public interface IWorkbooks : IEnumerable<IWorkbook>
    {
        IWorkbook this[int index] { get; }

        int Count { get; }

        /// <summary>Creates a workbook with the given number of worksheets.</summary>
        IWorkbook Create(int worksheetCount);

        void Close();
    }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }

        ExcelVersion Version { get; set; }

        void SaveAs(Stream stream);

        void SaveAs(string fileName);

        /// <summary>Returns the colour the workbook uses for the given colour.</summary>
        Color GetNearestColor(Color color);

        void Close();
    }

    public interface IWorksheets : IEnumerable<IWorksheet>
    {
        IWorksheet this[int index] { get; }

        int Count { get; }
    }

    public interface IWorksheet
    {
        string Name { get; set; }

        /// <summary>The cell at the 1-based row and column.</summary>
        IRange this[int row, int column] { get; }

        /// <summary>Inserts an empty column before the 1-based column index.</summary>
        void InsertColumn(int columnIndex);
    }

    public interface IRange
    {
        string Value { get; set; }

        string Text { get; set; }

        double Number { get; set; }

        double ColumnWidth { get; set; }

        double RowHeight { get; set; }

        IStyle CellStyle { get; set; }
    }

    public interface IStyle
    {
        ExcelHAlign HorizontalAlignment { get; set; }

        ExcelVAlign VerticalAlignment { get; set; }

        Color Color { get; set; }

        string NumberFormat { get; set; }

        bool WrapText { get; set; }

        IBorders Borders { get; }

        IFont Font { get; }
    }

    public interface IBorders
    {
        IBorder this[ExcelBordersIndex index] { get; }
    }

    public interface IBorder
    {
        Color Color { get; set; }

        ExcelLineStyle LineStyle { get; set; }
    }

    public interface IFont
    {
        string FontName { get; set; }

        double Size { get; set; }

        bool Bold { get; set; }

        bool Italic { get; set; }

        bool Strikethrough { get; set; }

        bool Subscript { get; set; }

        ExcelUnderline Underline { get; set; }

        Color Color { get; set; }
    }
}
