/*
 * Prints presentation content either by passing a canvas straight to the WPF print dialog or by
 * rendering WPF visuals to bitmaps and drawing them onto System.Drawing print pages. PrintObject,
 * PrintObjectWithSelection and PrintPage store the job in fields (printtype, element or page,
 * currentPresObject), then start a PrintDocument whose BeginPrint, PrintPage and EndPrint handlers
 * read those fields. For a page, SavePageObjects records the original elements, PdOnBeginPrint
 * empties the canvas and page grid, pd_PrintPage moves the elements into printgrid and draws one
 * image, and PdOnEndPrint puts the recorded elements back into the page grid. Each call overwrites
 * the shared fields.
 */
using System;
using System.Collections;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing.Imaging;
using Color = System.Windows.Media.Color;
using Pen = System.Drawing.Pen;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Image = System.Drawing.Image;
using Bitmap = System.Drawing.Bitmap;
using RotateFlipType = System.Drawing.RotateFlipType;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Syncfusion.Windows.Tools.Controls;
using System.Windows.Media.Imaging;
using System.Drawing.Printing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using GalmeVo.WPF.PresentationBase.Executables;
using GalmeVo.WPF.CommonModels;
using CalvoVia.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using BelveRio.Infrastructure;
using MarginsType = System.Drawing.Printing.Margins;
using Xceed.Wpf.Toolkit;
using PresObj = CalvoVia.Controls.PresBaseObj;
using System.Windows.Media.Effects;
using Microsoft.Win32;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;


namespace GalmeVo.WPF.Presentation.Print
{
    /// <summary>
    /// Class for printing
    /// </summary>
    public class Printer
    {
        /// <summary>
        /// Rebuilt by GetMaxExtension on every printed page; these elements are moved into
        /// printgrid for rendering.
        /// </summary>
        private readonly ArrayList uis = new ArrayList();
        /// <summary>
        /// Filled by SavePageObjects with one entry per layout and page object, including nulls;
        /// PdOnEndPrint re-adds them to the page grid in this order.
        /// </summary>
        private readonly ArrayList origuis = new ArrayList();
        private StarMainPage starMainPage = null;
        /// <summary>
        /// Set by PrintPage; while non-null, all three print handlers take the whole-page path
        /// instead of using element.
        /// </summary>
        private StarPage page = null;
        /// <summary>
        /// When non-null, its Width and Height replace the page and content sizes in the page path.
        /// </summary>
        private PresBaseObj currentPresObject = null;
        /// <summary>
        /// Reused for every page; its children are cleared before each render and again in
        /// PdOnEndPrint.
        /// </summary>
        private System.Windows.Controls.Grid printgrid = new System.Windows.Controls.Grid();
        private System.Windows.Media.TransformGroup tg = new TransformGroup();
        /// <summary>
        /// Used with LocalizationFuncs.GetTs, which takes a key and a fallback text.
        /// </summary>
        private ResourceManager rm = new ResourceManager("Lanravan.StarLight.Print.StringsToTranslatePrint", typeof(Printer).Assembly);
        private EPrintType printtype = EPrintType.Default;
        private UIElement element = null;
        private BusyIndicator indicator = null;
        /// <summary>
        /// Set by pd_PrintPage; PdOnEndPrint restores a single element only once this is true.
        /// </summary>
        private bool onepageprinted = false;
        /// <summary>
        /// Page-to-canvas shrink factors; they stay 1.0 when the main canvas fits on the paper and
        /// are only applied for landscape fit-to-page.
        /// </summary>
        private double xfactor = 1.0;
        private double yfactor = 1.0;
        /// <summary>
        /// Recomputed in pd_PrintPage only when a page is being printed.
        /// </summary>
        private bool forcelandscape = false;
        /// <summary>
        /// Gates the page's PrintLandscape flag; portrait paper still forces landscape regardless
        /// of this value.
        /// </summary>
        private bool allowforcelandscape = true;

        /// <summary>
        /// Enumeration of print types
        /// </summary>
        public enum EPrintType
        {
            /// <summary>
            /// Standard
            /// </summary>
            Default,
            /// <summary>
            /// Fit on page
            /// </summary>
            FitToPage,
            /// <summary>
            /// Auto scale on page
            /// </summary>
            AutoScale
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="starMainPageIn"></param>
        public Printer(StarMainPage starMainPageIn)
        {
            // The main page supplies the canvas, layout page, dialog service and active page that
            // the other methods use.
            this.starMainPage = starMainPageIn;
        }

        /// <summary>
        /// Prints a canvas
        /// </summary>
        /// <param name="canvas"></param>
        public void PrintCanvas(Canvas canvas)
        {
            // Prints the live canvas through WPF without the bitmap pipeline; ShowDialog returns
            // bool?, so both false and null count as cancel.
            System.Windows.Controls.PrintDialog pd = new System.Windows.Controls.PrintDialog();
            if (pd.ShowDialog() == true)
            {
                // The canvas name becomes the job description; ?? "" covers a null name.
                pd.PrintVisual(canvas, canvas.Name ?? "");
            }
        }

        /// <summary>
        /// Renders at 96 DPI, so width and height are device-independent units mapped one to one
        /// onto pixels; the int casts truncate, e.g. 100.7 becomes 100. The PNG round trip turns
        /// the WPF bitmap into a System.Drawing image.
        /// </summary>
        private System.Drawing.Image GetFrameworkElementImage(FrameworkElement frameworkElement, double width, double height)
        {
            var image = new RenderTargetBitmap((int)width, (int)height, 96, 96,PixelFormats.Pbgra32);
            image.Render(frameworkElement);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            var ms = new System.IO.MemoryStream();
            encoder.Save(ms);
            var frameworkElementImage = System.Drawing.Image.FromStream(ms);
            ms.Dispose();
            return frameworkElementImage;
        }

        /// <summary>
        /// Render a UIElement to an image buffer.
        /// </summary>
        public void PrintObject(UIElement elementIn, EPrintType printtypeIn, PresBaseObj presBaseObject)
        {
            // Set before printing because the print handlers read these fields instead of
            // receiving parameters.
            printtype = printtypeIn;
            element = elementIn;
            currentPresObject = presBaseObject;

            // No dialog is shown, so the job goes to the printer in the default PrinterSettings.
            PrintDocument pd = new PrintDocument();
            pd.BeginPrint += PdOnBeginPrint;
            pd.EndPrint += PdOnEndPrint;
            pd.PrintPage += pd_PrintPage;
            pd.DocumentName = "LANRAVAN.starlight_" + presBaseObject.Name;
            // Print raises BeginPrint, PrintPage and EndPrint before it returns; PrintPage runs
            // once because it sets HasMorePages to false.
            pd.Print();
        }

        /// <summary>
        /// Render a UIElement to an image buffer.
        /// </summary>
        public void PrintObjectWithSelection(UIElement elementIn, EPrintType printtypeIn, PresBaseObj presBaseObject)
        {
            printtype = printtypeIn;
            element = elementIn;
            currentPresObject = presBaseObject;

            PrintDocument pd = new PrintDocument();
            // The WPF dialog only picks the printer; its queue name is copied into the
            // System.Drawing settings.
            System.Windows.Controls.PrintDialog pdia = new System.Windows.Controls.PrintDialog();
            // On cancel no job starts, but the fields above have already been overwritten.
            if (pdia.ShowDialog() == true)
            {
                pd.PrinterSettings.PrinterName = pdia.PrintQueue.FullName;
                pd.BeginPrint += PdOnBeginPrint;
                pd.EndPrint += PdOnEndPrint;
                pd.PrintPage += pd_PrintPage;
                pd.DocumentName = "LANRAVAN.starlight_" + presBaseObject.Name;
                pd.Print();
            }
        }

        /// <summary>
        /// Print a complete page
        /// </summary>
        /// <param name="pageIn"></param>
        /// <param name="printtypeIn"></param>
        /// <param name="canUserSelectPrinter"></param>
        public void PrintPage(StarPage pageIn, EPrintType printtypeIn, bool canUserSelectPrinter)
        {
            printtype = printtypeIn;
            page = pageIn;
            currentPresObject = null;

            // SavePageObjects must run before Print because PdOnBeginPrint clears the grids
            // holding these elements. A zero count, which includes a null pageIn, shows a message
            // and prints nothing.
            if (SavePageObjects() == 0)
            {
                string msg = Localization.Localization.LocalizationFuncs.GetTs(rm, "NoObjects",
                    "Keine druckbaren Objekte vorhanden!");
                // The dialog call is not awaited, so the method returns straight away.
                starMainPage.DialogService.ShowContentDialogWithResultAsync(msg);
                return;
            }

            PrintDocument pd = new PrintDocument();
            pd.BeginPrint += PdOnBeginPrint;
            pd.EndPrint += PdOnEndPrint;
            pd.PrintPage += pd_PrintPage;

            // Exceptions from Print, including those raised in the handlers and not caught there,
            // are logged and shown as text.
            try
            {
                pd.DocumentName = "LANRAVAN.starlight_Page_" + page.PageName.Text;
                pd.Print();
            }
            catch (Exception e)
            {
                Logger.Log(e);
                starMainPage.DialogService.ShowContentDialogWithResultAsync(e.ToString());
                return;
            }
        }

        /// <summary>
        /// Print a complete page with user selection of the printer
        /// </summary>
        public void PrintPageWithSelection(StarPage pageIn, EPrintType printtypeIn)
        {
        }

        /// <summary>
        /// Renders the current StarMainPage to PDF, in memory and opens the pdf viewer with the file
        /// </summary>
        public void StarMainPageToPdf(bool loadInPdfViewerIn)
        {
            // Used when the active page has no name.
            string psDocname = "LANRAVAN.starlight_Page_PDF";
            if (!string.IsNullOrEmpty(starMainPage.ActPage.PageName.Text))
            {
                psDocname = "LANRAVAN.starlight_Page_" + starMainPage.ActPage.PageName.Text + "_PDF";
            }
            this.UiElementToPdf(psDocname, starMainPage.Canvas, loadInPdfViewerIn);
        }

        /// <summary>
        /// Renders the current StarMainPage to PDF, in memory and opens the pdf viewer with the file
        /// </summary>
        public void StarMainPageToPdf(bool loadInPdfViewerIn, string fileNameIn)
        {
            // fileNameIn becomes the document name handed to UiElementToPdf.
            this.UiElementToPdf(fileNameIn, starMainPage.Canvas, loadInPdfViewerIn);
        }

        /// <summary>
        /// Renders an UI Element to PDF, in memory and opens the pdf viewer with the file
        /// </summary>
        public void UiElementToPdf(string docnameIn, UIElement elementIn, bool loadInPdfViewerIn)
        {
        }

        /// <summary>
        /// Measures the right and bottom edge as margin plus size, e.g. Margin.Left 50 and Width
        /// 200 give 250. A non-FrameworkElement yields 0 and 0, and an unset Width gives NaN.
        /// </summary>
        private void GetExtension(UIElement el, out double width, out double height)
        {
            width = 0.0;
            height = 0.0;
            FrameworkElement fe = null;
            fe = el as FrameworkElement;
            if(fe != null)
            {
                width = fe.Margin.Left + fe.Width; 
                height = fe.Margin.Top + fe.Height;
            }
        }

        /// <summary>
        /// In the page path, collects the original elements of printable, visible objects from the
        /// layout page and then the page, and keeps the largest right and bottom edges. Otherwise
        /// it only measures element, leaving uis empty.
        /// </summary>
        private void GetMaxExtension(out double maxwidth, out double maxheight)
        {
            PresObj po = null;
            maxwidth = 0.0;
            maxheight = 0.0;
            // Cleared so each page render builds a fresh list.
            uis.Clear();

            if (this.page != null)
            {
                // Layout objects go in first, so in printgrid they draw beneath the page's own
                // objects.
                foreach (StarObj so in this.starMainPage.LayoutPage)
                {
                    po = so.PresObj;
                    if (po.Printable && po.Visible)
                    {
                        // The element added comes from the Uid lookup, while the element measured
                        // is the enumerated object's own SilverlightControlOriginalFe.
                        if (StarMainPage.StarObjectInfoList[po.Uid] as StarObj != null && (StarMainPage.StarObjectInfoList[po.Uid] as StarObj)?.SilverlightControlOriginalFe != null)
                        {
                            uis.Add((StarMainPage.StarObjectInfoList[po.Uid] as StarObj)?.SilverlightControlOriginalFe);
                            GetExtension(so.SilverlightControlOriginalFe, out double left, out double top);
                            // Comparisons with NaN are false, so an element with an unset size
                            // does not change the maximum.
                            maxwidth = (left > maxwidth) ? left : maxwidth;
                            maxheight = (top > maxheight) ? top : maxheight;
                        }
                    }
                }
                foreach (StarObj so in this.page)
                {
                    po = so.PresObj;
                    if (po.Printable && po.Visible)
                    {
                        if (StarMainPage.StarObjectInfoList[po.Uid] as StarObj != null && (StarMainPage.StarObjectInfoList[po.Uid] as StarObj)?.SilverlightControlOriginalFe != null)
                        {
                            uis.Add((StarMainPage.StarObjectInfoList[po.Uid] as StarObj)?.SilverlightControlOriginalFe);
                            GetExtension(so.SilverlightControlOriginalFe, out double left, out double top);
                            maxwidth = (left > maxwidth) ? left : maxwidth;
                            maxheight = (top > maxheight) ? top : maxheight;
                        }
                    }
                }
            }
            else
            {
                GetExtension(this.element, out maxwidth, out maxheight);
            }
        }

        /// <summary>
        /// Counts printable objects that have an original element, without checking visibility, and
        /// records the looked-up element of every object in origuis. With 3 layout objects, 2 of
        /// them printable, and 4 page objects, 1 printable, it returns 3 while origuis holds 7
        /// entries.
        /// </summary>
        private int SavePageObjects()
        {
            PresObj po = null;
            int cnt = 0;
            origuis.Clear();
            if (this.page != null)
            {
                foreach (StarObj so in this.starMainPage.LayoutPage)
                {
                    po = so.PresObj;
                    if (po.Printable)
                    {
                        if (StarMainPage.StarObjectInfoList[po.Uid] as StarObj != null && ((StarMainPage.StarObjectInfoList[po.Uid] as StarObj)?.SilverlightControlOriginalFe != null))
                        {
                            cnt++;
                        }
                    }
                    // Added for every object, printable or not; the entry is null when the lookup
                    // is not a StarObj.
                    origuis.Add((StarMainPage.StarObjectInfoList[po.Uid] as StarObj)?.SilverlightControlOriginalFe);
                }
                foreach (StarObj so in this.page)
                {
                    po = so.PresObj;
                    if (po.Printable)
                    {
                        if (StarMainPage.StarObjectInfoList[po.Uid] as StarObj != null && ((StarMainPage.StarObjectInfoList[po.Uid] as StarObj)?.SilverlightControlOriginalFe != null))
                        {
                            cnt++;
                        }
                    }
                    origuis.Add((StarMainPage.StarObjectInfoList[po.Uid] as StarObj)?.SilverlightControlOriginalFe);
                }
            }
            return cnt;
        }

        /// <summary>
        /// Renders everything onto one sheet: it picks the orientation, measures the content,
        /// computes scale factors, builds and renders a visual, rotates it for landscape and draws
        /// it at a 20-unit offset.
        /// </summary>
        void pd_PrintPage(object sender, PrintPageEventArgs e)
        {
            onepageprinted = true;

            double margintop = 20.0;
            // PageBounds is in hundredths of an inch.
            double width = e.PageBounds.Width;
            double height =  e.PageBounds.Height;
            double printwidth = 0;
            double printheight = 0;

            if (page != null)
            {
                forcelandscape = allowforcelandscape && page.PresPage.PrintLandscape;
                // Portrait paper always forces landscape; A4 at 827 by 1169 gives true, and the
                // dimensions are then swapped to 1169 by 827.
                if (width < height)
                {
                    forcelandscape = true;
                }
            }

            GetMaxExtension(out printwidth, out printheight);

            printgrid.Children.Clear();
            xfactor = 1.0;
            yfactor = 1.0;
            double sfw = 1.0, sfh = 1.0;

            if (forcelandscape)
            {
                width = e.PageBounds.Height;
                height =  e.PageBounds.Width;
            }

            // Independent x and y factors, so fit-to-page can change the aspect ratio; width 1169
            // over printwidth 1000 gives 1.169. With zero extents, double division yields Infinity
            // rather than throwing.
            sfw = width / printwidth;
            sfh = height / printheight;

            // The negated test also takes the branch when the canvas width is NaN. A 1600-wide
            // canvas on a 1169-wide page gives 1169 / 1600, about 0.73.
            if (!((double)starMainPage.Canvas.Width <= width))
            {
                xfactor = width / (double)starMainPage.Canvas.Width;
            }

            if (!((double)starMainPage.Canvas.Height <= height))
            {
                yfactor = height / (double)starMainPage.Canvas.Height;
            }

            printgrid.HorizontalAlignment = HorizontalAlignment.Left;
            printgrid.VerticalAlignment = VerticalAlignment.Top;

            if (page != null)
            {
                printgrid.Name = "print";
              
                // using the ActPage.PrintSize doesnt work, because we have to use the values from the current page in the presentation section!
                printgrid.Width = page.PageGrid.Width;
                printgrid.Height = page.PageGrid.Height;

                // In landscape, the printed object's size, or else the main canvas size, replaces
                // the page grid size.
                if (forcelandscape)
                {
                    printgrid.Width = currentPresObject?.Width ?? starMainPage.Canvas.Width;
                    printgrid.Height = currentPresObject?.Height ?? starMainPage.Canvas.Height;
                }
                // Each element must have no other parent before Add succeeds; PdOnBeginPrint
                // detached them. An element that still fails is skipped.
                printgrid.Children.Clear();

                foreach (var so in this.uis)
                {
                    try
                    {
                        printgrid.Children.Add(so as UIElement);
                    }
                    catch (Exception)
                    {
                        Control control = so as Control;
                        if (control != null)
                        {
                            if (!(control.Parent is Control))
                            {
                                var par = control.Parent;
                            }
                        }
                    }
                   }

                // Left at scale 1, so Default and AutoScale print unscaled here.
                ScaleTransform st = new ScaleTransform();
                if(this.printtype == EPrintType.FitToPage)
                {
                    // Landscape uses the canvas-based factors with x and y swapped instead of the
                    // extent-based sfw and sfh.
                    if (forcelandscape)
                    {
                        st.ScaleX = yfactor;
                        st.ScaleY = xfactor;
                    }
                    else
                    {
                        st.ScaleX = sfw;
                        st.ScaleY = sfh;
                    }
                }
                printgrid.RenderTransform = st;
                Grid grid = new Grid();
                // Content width plus both margins, e.g. 1000 + 20 + 20 = 1040; the height is left
                // unset.
                grid.Width = (currentPresObject?.Width ?? printwidth) + margintop + margintop;
                grid.Children.Add(printgrid);
                try
                {
                    // A render failure is logged and leaves the page blank, but the job still
                    // finishes.
                    System.Drawing.Image bmp = RenderVisualService.RenderToPNGImage(grid);
                    if (this.forcelandscape)
                    {
                        // Rotate90FlipXY is the same operation as Rotate270FlipNone.
                        bmp.RotateFlip(RotateFlipType.Rotate90FlipXY);
                    }

                    e.Graphics.DrawImage(bmp, (float)margintop, (float)margintop);
                }
                catch (System.Exception ex)
                {
                    Logger.Log(ex);
                }

            }
            else
            {
                // Fit-to-page scales the live element itself; PdOnEndPrint resets it to scale 1
                // afterwards.
                FrameworkElement fe = element as FrameworkElement;
                System.Drawing.Image bmp;
                if (this.printtype == EPrintType.FitToPage)
                {
                    ScaleTransform st = new ScaleTransform();
                    st.ScaleX = sfw;
                    st.ScaleY = sfh;
                    if (fe != null)
                    {
                        fe.RenderTransform = st;
                    }
                }
                bmp = RenderVisualService.RenderToPNGImage(fe);
                if (this.forcelandscape)
                {
                    // Rotate90FlipX is the same operation as Rotate270FlipY.
                    bmp.RotateFlip(RotateFlipType.Rotate90FlipX);
                }
                e.Graphics.DrawImage(bmp, (float)margintop, (float)margintop);
            }

            // Every job is a single page; content beyond the sheet is cut off.
            e.HasMorePages = false;
        }

        private void PdOnBeginPrint(object sender, PrintEventArgs e)
        {
            // Returns the localized text for the key, or the German fallback.
            string msg = Localization.Localization.LocalizationFuncs.GetTs(rm, "startprinting",
                 "Es wird gedruckt. Bitte warten ...");
            Logger.Log("Start Printing");
            if (page != null)
            {
                // Detaches every element from the canvas and page grid so pd_PrintPage can
                // reparent them into printgrid.
                this.starMainPage.Canvas.Children.Clear();
                this.page.PageGrid.Children.Clear();

                indicator = new BusyIndicator();
                indicator.Content = msg;
                indicator.IsBusy = true;
                indicator.FontSize = 18.0;
                indicator.Visibility = System.Windows.Visibility.Visible;
                indicator.Width = 300;
                indicator.Height = 100;
                indicator.Margin = new System.Windows.Thickness(300, 300, 0, 0);
                indicator.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                indicator.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            }
        }

        /// <summary>
        /// Ending print, moving back all objects to the right StarPage 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PdOnEndPrint(object sender, PrintEventArgs e)
        {
            Logger.Log("End Printing");

            // A single element is restored only after a page has been rendered; page objects
            // detached in PdOnBeginPrint are always restored.
            if(!this.onepageprinted && page == null)
            {
                return;
            }

            // Rebuilt with an identity scale, a zero rotation and a zero translation.
            this.tg = new TransformGroup();

            var scale = new ScaleTransform();
            scale.ScaleY = 1;
            this.tg.Children.Add(scale);

            var rt = new RotateTransform();
            rt.Angle = 0;
            this.tg.Children.Add(rt);

            var tt = new TranslateTransform();
            tt.X = 0;
            this.tg.Children.Add(tt);

            if (page != null)
            {
                // printgrid is cleared first so the elements lose that parent before they are
                // added back to the page grid.
                this.printgrid.Children.Clear();
                this.page.PageGrid.Children.Clear();

                // Restores layout objects and then page objects in their saved order; null or
                // still-parented entries throw, are written to the console and skipped.
                foreach (var o in origuis)
                {
                    try
                    {
                        this.page.PageGrid.Children.Add(o as UIElement);
                    }
                    catch (System.Exception exception)
                    {
                        Console.WriteLine(@"Exception pd_EndPrint: " + exception.ToString());
                    }
                }
                // The canvas gets back only the active page's border, holding the restored page
                // grid.
                this.starMainPage.Canvas.Children.Clear();
                this.starMainPage.Canvas.Children.Add(starMainPage.ActPage.GetPageBorder() as Border);
            }
            else
            {
                FrameworkElement fe = element as FrameworkElement;
                // Resets only when pd_PrintPage applied a scale, and replaces any earlier
                // RenderTransform on the element.
                if (this.printtype == EPrintType.FitToPage)
                {
                    ScaleTransform st = new ScaleTransform();
                    st.ScaleX = 1;
                    st.ScaleY = 1;
                    if (fe != null)
                    {
                        fe.RenderTransform = st;
                    }
                }
            }
        }

        /// <summary>
        /// Transforming image for printing 
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public Bitmap GetBitmap(BitmapSource source)
        {
            // Copies a WPF bitmap into a GDI+ bitmap of the same pixel size; CopyPixels copies raw
            // bytes, so the source needs 4-byte premultiplied BGRA pixels such as Pbgra32 for the
            // colors to match.
            Bitmap bmp = new Bitmap(
                source.PixelWidth,
                source.PixelHeight,
                PixelFormat.Format32bppPArgb);
            BitmapData data = bmp.LockBits(
                new System.Drawing.Rectangle(System.Drawing.Point.Empty, bmp.Size),
                ImageLockMode.WriteOnly,
                PixelFormat.Format32bppPArgb);
            // Int32Rect.Empty copies the whole source; the buffer size is Height times Stride,
            // e.g. 100 by 50 pixels gives a stride of 400 and 20000 bytes.
            source.CopyPixels(
                System.Windows.Int32Rect.Empty,
                data.Scan0,
                data.Height * data.Stride,
                data.Stride);
            // Must follow LockBits before the bitmap is drawn or saved.
            bmp.UnlockBits(data);
            return bmp;
        }

    }
}
