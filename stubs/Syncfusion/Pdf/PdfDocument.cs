// Stand-in for Syncfusion.Pdf, Syncfusion.Pdf.Grid and Syncfusion.XPS: PDF documents, page merging, a data
// table grid and XPS conversion as the program calls them, handing the work on to PDFsharp.
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;
using PdfSharp.Drawing;
using PdfSharp.Pdf.IO;
using SharpDocument = PdfSharp.Pdf.PdfDocument;
using SharpPage = PdfSharp.Pdf.PdfPage;

namespace Syncfusion.Pdf
{
    public enum PdfPageOrientation
    {
        Portrait,
        Landscape
    }

    /// <summary>The page size and orientation of new pages.</summary>
    public class PdfPageSettings
    {
        /// <summary>The page size in points; A4 until set.</summary>
        public SizeF Size { get; set; } = new SizeF(595f, 842f);

        public PdfPageOrientation Orientation { get; set; }
    }

    /// <summary>A page of a document.</summary>
    public class PdfPage
    {
        internal PdfPage(SharpPage page)
        {
            Page = page;
        }

        internal SharpPage Page { get; }
    }

    /// <summary>The pages of a document.</summary>
    public class PdfPageCollection
    {
        private readonly PdfDocument rtDocument;

        internal PdfPageCollection(PdfDocument document)
        {
            rtDocument = document;
        }

        public int Count => rtDocument.Document.PageCount;

        /// <summary>Adds a page of the document's page size and orientation.</summary>
        public PdfPage Add()
        {
            var page = rtDocument.Document.AddPage();
            var size = rtDocument.PageSettings.Size;
            page.Width = XUnit.FromPoint(size.Width);
            page.Height = XUnit.FromPoint(size.Height);
            page.Orientation = rtDocument.PageSettings.Orientation == PdfPageOrientation.Landscape ? PdfSharp.PageOrientation.Landscape : PdfSharp.PageOrientation.Portrait;
            return new PdfPage(page);
        }
    }

    /// <summary>Base of the PDF documents.</summary>
    public abstract class PdfDocumentBase
    {
        internal SharpDocument Document { get; set; } = new SharpDocument();

        /// <summary>Appends every page of the source PDF streams to the destination document.</summary>
        public static PdfDocumentBase Merge(PdfDocumentBase destination, Stream[] sources)
        {
            foreach (var source in sources)
            {
                using var imported = PdfReader.Open(source, PdfDocumentOpenMode.Import);
                foreach (var page in imported.Pages)
                {
                    destination.Document.AddPage(page);
                }
            }
            if (destination is PdfDocument document && destination.Document.PageCount > 0)
            {
                var first = destination.Document.Pages[0];
                document.PageSettings.Orientation = first.Width.Point > first.Height.Point ? PdfPageOrientation.Landscape : PdfPageOrientation.Portrait;
            }
            return destination;
        }

        public void Save(string fileName)
        {
            EnsurePage();
            Document.Save(fileName);
        }

        public void Save(Stream stream)
        {
            EnsurePage();
            Document.Save(stream, false);
        }

        /// <summary>A PDF file needs at least one page, so an empty document is saved with one blank page.</summary>
        private void EnsurePage()
        {
            if (Document.PageCount == 0)
            {
                if (this is PdfDocument document)
                {
                    document.Pages.Add();
                }
                else
                {
                    Document.AddPage();
                }
            }
        }

        /// <summary>Closes the document; with completely set it is disposed.</summary>
        public void Close(bool completely)
        {
            if (completely)
            {
                Document.Dispose();
            }
        }
    }

    /// <summary>A PDF document.</summary>
    public class PdfDocument : PdfDocumentBase
    {
        public PdfDocument()
        {
            Pages = new PdfPageCollection(this);
        }

        public PdfPageSettings PageSettings { get; } = new PdfPageSettings();

        public PdfPageCollection Pages { get; }
    }
}

namespace Syncfusion.Pdf.Grid
{
    /// <summary>A table drawn from a data table: a header row with the column names and one row per data row.</summary>
    public class PdfGrid
    {
        private const double CellHeight = 16;
        private const double CellPadding = 2;

        public object DataSource { get; set; }

        /// <summary>Draws the table at the location; rows that do not fit go on to new pages.</summary>
        public void Draw(PdfPage page, PointF location)
        {
            if (DataSource is not DataTable table || table.Columns.Count == 0)
            {
                return;
            }
            var sharpPage = page.Page;
            var font = new XFont("Arial", 8);
            double columnWidth = (sharpPage.Width.Point - location.X) / table.Columns.Count;
            var gfx = XGraphics.FromPdfPage(sharpPage);
            double y = location.Y;
            try
            {
                y = DrawRow(gfx, font, location.X, y, columnWidth, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                foreach (DataRow row in table.Rows)
                {
                    if (y + CellHeight > sharpPage.Height.Point)
                    {
                        gfx.Dispose();
                        sharpPage = sharpPage.Owner.AddPage();
                        sharpPage.Width = page.Page.Width;
                        sharpPage.Height = page.Page.Height;
                        gfx = XGraphics.FromPdfPage(sharpPage);
                        y = 0;
                    }
                    y = DrawRow(gfx, font, location.X, y, columnWidth, row.ItemArray.Select(v => Convert.ToString(v)));
                }
            }
            finally
            {
                gfx.Dispose();
            }
        }

        private static double DrawRow(XGraphics gfx, XFont font, double x, double y, double columnWidth, IEnumerable<string> cells)
        {
            foreach (var text in cells)
            {
                var rect = new XRect(x, y, columnWidth, CellHeight);
                gfx.DrawRectangle(XPens.Black, rect);
                gfx.DrawString(text ?? string.Empty, font, XBrushes.Black, new XRect(x + CellPadding, y, columnWidth - 2 * CellPadding, CellHeight), XStringFormats.CenterLeft);
                x += columnWidth;
            }
            return y + CellHeight;
        }
    }
}

namespace Syncfusion.XPS
{
    using Syncfusion.Pdf;

    /// <summary>Converts an XPS file to a PDF document, one image page per XPS page.</summary>
    public class XPSToPdfConverter
    {
        private const double Dpi = 150;

        public PdfDocument Convert(string xpsFileName)
        {
            var result = new PdfDocument();
            using var xps = new XpsDocument(xpsFileName, FileAccess.Read);
            var paginator = xps.GetFixedDocumentSequence().DocumentPaginator;
            for (int i = 0; i < paginator.PageCount; i++)
            {
                var docPage = paginator.GetPage(i);
                var size = docPage.Size;
                var bitmap = new RenderTargetBitmap((int)Math.Ceiling(size.Width * Dpi / 96), (int)Math.Ceiling(size.Height * Dpi / 96), Dpi, Dpi, PixelFormats.Pbgra32);
                bitmap.Render(docPage.Visual);
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                using var png = new MemoryStream();
                encoder.Save(png);
                png.Position = 0;

                // XPS sizes are in 1/96 inch, PDF sizes in points (1/72 inch).
                var page = result.Document.AddPage();
                page.Width = XUnit.FromPoint(size.Width * 72 / 96);
                page.Height = XUnit.FromPoint(size.Height * 72 / 96);
                using var gfx = XGraphics.FromPdfPage(page);
                using var image = XImage.FromStream(png);
                gfx.DrawImage(image, 0, 0, page.Width.Point, page.Height.Point);
            }
            if (result.Document.PageCount > 0)
            {
                var first = result.Document.Pages[0];
                result.PageSettings.Orientation = first.Width.Point > first.Height.Point ? PdfPageOrientation.Landscape : PdfPageOrientation.Portrait;
                result.PageSettings.Size = new SizeF((float)first.Width.Point, (float)first.Height.Point);
            }
            return result;
        }
    }
}
