/*
 * Renders WPF visuals for output in two ways: straight to a printer through
 * PrintDialog.PrintVisual, or as PDF. For PDF, the visual is written into a temporary XPS package
 * and converted with Syncfusion's XPSToPdfConverter, and the result is shown in a PDF viewer
 * dialog or saved at a given path. Before output, the page canvas gets a fit ScaleTransform, and
 * controls are hidden or shown for a while according to their PresBaseObject print flags. Finally
 * blocks put back the transform, the Canvas.Left/Top kept in _left and _top, and, through
 * _RollbackVisibilityChanges, the visibility. The instance field Document carries each converted
 * PDF from the create helpers to the save helpers, which save and close it. Two static
 * dictionaries collect per-page PDF files across instances, which PrintPdfQueue and
 * PrintSerialDefinition merge into one file, show and then delete; tables go to the grid's own
 * print dialog instead.
 */
using System.Collections.Generic;
using System.IO.Packaging;
using System.Windows.Documents.Serialization;
using System.Windows.Media;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Presentation.NativeControls;
using CalvoVia.Server;
using CalvoVia.Controls;
using Syncfusion.Windows.Controls.Grid;
using Size = System.Windows.Size;
using Syncfusion.Pdf;
using System.Windows.Controls;
using System;
using System.Linq;
using System.Printing;
using System.Threading.Tasks;
using System.Windows;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using GalmeVo.WPF.Presentation.Helpers;
using PrinoVia.Helpers;
using CalvoVia.Project;
using BelveRio.ViewModels;
using System.IO;
using VelnoNia.DIalogsInterfaces;
using GalmeVo.WPF.CommonControls.Helpers;
using Syncfusion.XPS;
using Unity;

namespace GalmeVo.WPF.Presentation.Print
{
    /// <summary>
    /// Most entry points work on the page shown in the StarMainPage given to a constructor; the
    /// parameterless constructor sets only DialogService.
    /// </summary>
    public class ControlsVisualPrinter : IControlsVisualPrinter
    {
        #region EnumsStructs

        /// <summary>
        /// Pixels per unit at WPF's 96 device-independent pixels per inch: Cm is 96 / 2.54 and Pt
        /// is 96 / 72. CmToPx and PxToCm use Cm.
        /// </summary>
        private struct PixelUnitFactor
        {
            public const double Cm = 37.7952755905512;
            public const double Inch = 96d;
            public const double Pt = 4d / 3d;
            public const double Px = 1;
        }

        #endregion
        #region Fields

        /// <summary>
        /// Initial page size given to each new PdfDocument in the create helpers. It remains only
        /// if the XPS conversion fails, because a converted document replaces the blank one.
        /// </summary>
        private readonly Size A4PageSize = new Size(816, 1056);
        /// <summary>
        /// _left and _top hold a Canvas.Left/Top value read before an element is moved to the
        /// margin for printing; finally blocks write them back. They are shared by every print
        /// method of this instance.
        /// </summary>
        private double _left;
        /// <summary>
        /// Offset from the page edge: used as Canvas.Left/Top while printing and subtracted from
        /// the A4 size when fitting a single control. It is zero with the parameterless
        /// constructor.
        /// </summary>
        private double _marginSize;
        /// <summary>
        /// Passed to PresHelper.WriteToDebug in catch blocks; only the StarObj constructor sets it.
        /// </summary>
        private PresBaseObj _presBaseObject;
        /// <summary>
        /// Page host whose Canvas, ActPage and page navigation the page-level methods use; the
        /// parameterless constructor does not set it.
        /// </summary>
        private StarMainPage _starMainPage;
        private double _top;
        /// <summary>
        /// Last PDF made by _CreatePdfDocumentAsync or _CreatePdfDocumentToProvidedPathAsync. Each
        /// create call replaces it and the save helpers close it after saving, so a create call and
        /// a save call run as a pair on this field.
        /// </summary>
        private PdfDocument Document;

        #endregion

        #region Constructor

        public ControlsVisualPrinter()
        {
            DialogService = CommonControlsStaticInstances.Container.Resolve<IDialogService>();
        }

        public IDialogService DialogService { get; set; }

        /// <summary>
        /// Both page-based constructors clear the static queue first, so entries collected by
        /// earlier instances are dropped from the dictionary; their files on disk are not deleted
        /// by this.
        /// </summary>
        public ControlsVisualPrinter(StarObj starObj, double marginSize)
        {
            ClearPrintQUeue();
            _presBaseObject = starObj.PresObj;
            _starMainPage = starObj.StarMainPage;
            _marginSize = marginSize;
            DialogService = CommonControlsStaticInstances.Container.Resolve<IDialogService>();
        }

        public ControlsVisualPrinter(StarMainPage starMainPage, double marginSize)
        {
            ClearPrintQUeue();
            _starMainPage = starMainPage;
            _marginSize = marginSize;
            DialogService = CommonControlsStaticInstances.Container.Resolve<IDialogService>();
        }

        /// <summary>
        /// Static, so it is shared by all instances. The key is the file name returned by
        /// _SavePdfDocumentToGivenDirectory (a fresh GUID plus the page name), and the value is the
        /// absolute Uri of that PDF. The GUID keeps two entries for the same page from colliding.
        /// The dictionary is created on the first PrintToPdfQueue call.
        /// </summary>
        static private Dictionary<string,Uri> PrintQueueDocuments { get; set; }
        /// <summary>
        /// Same layout as PrintQueueDocuments, but the keys carry the serial index prefix, e.g.
        /// index 3 gives 3_{guid}_{page}. Created on the first PrintSerialPage call and emptied by
        /// PrintSerialDefinition after a completed run.
        /// </summary>
        static private Dictionary<string,Uri> SerialPrintingItems { get; set; }
        /// <summary>
        /// Page that was current when queuing began; RemoveTempFiles navigates back to it after the
        /// queue has been shown.
        /// </summary>
        static string FirstPageNameBeforePdfPrint { get; set; }
        /// <summary>
        /// Resets only the queue dictionary and the return page; SerialPrintingItems is left as it
        /// is.
        /// </summary>
        public void ClearPrintQUeue()
        {
            PrintQueueDocuments?.Clear();
            FirstPageNameBeforePdfPrint = null;
        }

        #endregion

        #region Methods

        #region PUBLIC METHODS

        /// <summary>
        /// Looks the object up by Uid in StarMainPage.StarObjectInfoList and takes the StarObj's
        /// SilverlightControlOriginalFe. Table views go to the grid's own print dialog, which uses
        /// neither actionIn nor canUserSelectPrinter. Every other element is scaled and printed as
        /// a visual.
        /// </summary>
        public async Task PrintLanravanObject(PresBaseObj presBaseObject, ServerAction actionIn, bool createPdf, bool canUserSelectPrinter)
        {
            var frameworkElement =
                (StarMainPage.StarObjectInfoList[presBaseObject.Uid] as StarObj)?.SilverlightControlOriginalFe;

            var tableView = frameworkElement as ITableViewControl;

            if (tableView != null)
            {
                PrintLanravanTable(tableView);
            }
            else
            {
                await PrintLanravanObjectVisual(actionIn, canUserSelectPrinter, frameworkElement);
            }
        }

        /// <summary>
        /// All overloads end in PrintPageVisual; this one keeps the defaults printToPrinter = true
        /// and isThisScreenShot = false.
        /// </summary>
        public async Task PrintPage(ServerAction actionIn, bool canUserSelectPrinter)
        {
            await PrintPageVisual(actionIn, canUserSelectPrinter);
        }
        /// <summary>
        /// Wraps the page name in a new ServerAction so that PrintPageVisual reads it from
        /// Parameter like any other request.
        /// </summary>
        public async Task PrintPage(string pageName, bool canUserSelectPrinter)
        {
            ServerAction action = new ServerAction();
            action.Parameter = pageName;
            await PrintPageVisual(action, canUserSelectPrinter);
        }
        /// <summary>
        /// printToPrinter = false sends a PDF to the viewer instead of the printer.
        /// isThisScreenShot skips navigation, the visibility pre-pass and the roll-back.
        /// </summary>
        public async Task PrintPage(ServerAction actionIn, bool canUserSelectPrinter, bool printToPrinter, bool isThisScreenShot = false)
        {
            await PrintPageVisual(actionIn, canUserSelectPrinter, printToPrinter, isThisScreenShot);
        }
    
        /// <summary>
        /// Merges every queued page PDF into one document and saves it in the temp folder. It then
        /// deletes the single-page files and shows the merged file in the viewer, titled by
        /// actionIn.Parameter. An empty or never-created queue shows an information message
        /// instead.
        /// </summary>
        public async Task PrintPdfQueue(ServerAction actionIn, PageName pageName)
        {
            if (PrintQueueDocuments == null || !PrintQueueDocuments.Any())
            {
                ShowMessageWhenPrintQueueIsEmpty();
                return;
            }

            // One read stream per queued file, in the order the dictionary enumerates them; that
            // order becomes the page order of the merged document.
            Stream[] streams = new Stream[PrintQueueDocuments.Count];

            try
            {
                int index = 0;

                foreach (var item in PrintQueueDocuments)
                {
                    streams[index] = File.OpenRead(item.Value.LocalPath);

                    index++;
                }

                PdfDocument finalDoc = new PdfDocument();
                // Merge reads the pages from these streams, so they stay open until the merged
                // document is saved; RemoveTempFiles disposes them afterwards.
                PdfDocumentBase.Merge(finalDoc, streams);

                // Path.GetDirectoryName strips the trailing separator that GetTempPath returns,
                // e.g. C:\Tmp\ becomes C:\Tmp, because the save helper adds its own backslash. The
                // merged file is named {guid}_PrintQueue.pdf and is not a queue entry, so the
                // cleanup below does not delete it.
                _SavePdfDocumentToGivenDirectory(Path.GetDirectoryName(Path.GetTempPath()), finalDoc, "PrintQueue", out Uri pdfPath);

                await RemoveTempFiles(streams);

                // Landscape selects the lower viewer height; the width is the same for both
                // orientations.
                _GetViewerSizeWithGivenOrientation(finalDoc.PageSettings.Orientation == PdfPageOrientation.Landscape, out var height, out var width);

                await _LaunchPdfViewer(actionIn.Parameter, pdfPath, width, height);
            }
            catch (Exception ex)
            {
                GeneralControlsHelper.WriteToDebug(ex);
            }
        }

        /// <summary>
        /// Disposes the streams first, because a file opened with File.OpenRead cannot be deleted
        /// on Windows while that handle is open. It then deletes each queued file, empties the
        /// queue and returns to the page recorded when queuing began. Any exception ends the rest
        /// of the cleanup and is only logged.
        /// </summary>
        private async Task RemoveTempFiles(Stream[] streams)
        {
            try
            {
                for (int index = 0; index < streams.Length; index++)
                {
                    streams[index].Dispose();
                }

                foreach (var document in PrintQueueDocuments)
                {
                    if (File.Exists(document.Value.LocalPath))
                    {
                        File.Delete(document.Value.LocalPath);
                    }
                }

                PrintQueueDocuments.Clear();

                // Only PrintToPdfQueue sets this value; when it is empty, no navigation happens.
                if (!string.IsNullOrEmpty(FirstPageNameBeforePdfPrint))
                {
                    await _starMainPage.SetPageAsync(FirstPageNameBeforePdfPrint, EPageCaller.FrmMain);
                }

                FirstPageNameBeforePdfPrint = null;
            }
            catch (Exception ex)
            {
                GeneralControlsHelper.WriteToDebug(ex);
            }
        }

        /// <summary>
        /// Adds one page to the static PDF queue. It navigates to the page, hides non-printable
        /// controls, shows printable hidden ones, converts the canvas to a PDF in the temp folder
        /// and rolls the visibility back. It does not navigate back, so the page stays shown until
        /// PrintPdfQueue returns to the recorded first page.
        /// </summary>
        public async Task PrintToPdfQueue(ServerAction actionIn, PageName pageName)
        {
            try
            {
                if (PrintQueueDocuments == null)
                {
                    PrintQueueDocuments = new Dictionary<string, Uri>();
                }

                // Only the first call after the queue has been cleared records the return page, so
                // later calls do not overwrite it.
                if (string.IsNullOrEmpty(FirstPageNameBeforePdfPrint))
                {
                    FirstPageNameBeforePdfPrint = pageName?.Text;
                }

                // The action's parameter takes precedence and pageName is the fallback, e.g. a
                // null Parameter with pageName Invoice queues Invoice.
                string pName = actionIn?.Parameter ?? pageName?.Text;

                IStarPage page = _starMainPage.GetPageFromNameNoLoad(pName);

                // Unknown pages and the layout page are skipped without any message.
                if(page == null || page == _starMainPage.LayoutPage)
                {
                    return;
                }

                await _starMainPage.SetPageAsync(pName, EPageCaller.DoNextEvents);

                // Gives the newly set page half a second before its canvas children are inspected
                // and exported.
                await Task.Delay(500);
                // The not-printable pass runs before the hidden-items pass, and the roll-back
                // after export reads the flags that both passes leave behind.
                _CheckIfThereAreNotPrintableItems(_starMainPage.Canvas);
                _CheckIfThereArePrintableHiddenItems(_starMainPage.Canvas);
                var docPath = await _CreatePdfDocumentAsync(_starMainPage.Canvas);

                _RollbackVisibilityChanges(_starMainPage.Canvas);

                // Document here is the PDF that _CreatePdfDocumentAsync has just produced; saving
                // it also closes it.
                var pdfPath = _SavePdfDocumentToGivenDirectory(docPath, Document, pName, out Uri resultUri);
                PrintQueueDocuments.Add(pdfPath, resultUri);
            }
            catch (Exception ex)
            {
                GeneralControlsHelper.WriteToDebug(ex);
            }
        }

        /// <summary>
        /// Converts the given canvas as it is, with no navigation and no visibility passes, and
        /// adds the PDF to the static serial list under a key prefixed with index.
        /// </summary>
        public async Task PrintSerialPage(Canvas canvas, string pageName,int index)
        {
            try
            {
                if (SerialPrintingItems == null)
                {
                    SerialPrintingItems = new Dictionary<string, Uri>();
                }

               // Arguments are evaluated left to right, so Document is read only after the awaited
               // conversion has replaced it; the returned temp directory becomes the save
               // directory.
               string file = _SavePdfDocumentToGivenDirectory(await _CreatePdfDocumentAsync(canvas), Document, pageName,
                     out Uri uriPath,$"{index}_");

                SerialPrintingItems.Add(file, uriPath);
            }
            catch (Exception ex)
            {
                GeneralControlsHelper.WriteToDebug(ex);
            }
        }

        /// <summary>
        /// Merges the serial PDFs into one temp file and shows it, and returns without any message
        /// when nothing has been collected. Cleanup runs only when the viewer call has returned
        /// without an exception; otherwise the entries and files are kept.
        /// </summary>
        public async Task PrintSerialDefinition(ServerAction actionIn, PageName pageName)
        {
            if (SerialPrintingItems == null || !SerialPrintingItems.Any())
            {
                return;
            }

            bool printingCompleted = false;
            Stream[] streams = new Stream[SerialPrintingItems.Count];

            try
            {
                int index = 0;

                foreach (var item in SerialPrintingItems)
                {
                    streams[index] = File.OpenRead(item.Value.LocalPath);

                    index++;
                }

                PdfDocument resultDoc = new PdfDocument();
                PdfDocumentBase.Merge(resultDoc, streams);

                _SavePdfDocumentToGivenDirectory(Path.GetDirectoryName(Path.GetTempPath()), resultDoc, "PrintQueue", out Uri resultDocPath);

                _GetViewerSizeWithGivenOrientation(resultDoc.PageSettings.Orientation == PdfPageOrientation.Landscape, out var height, out var width);

                await _LaunchPdfViewer(actionIn.Parameter, resultDocPath, width, height);

                printingCompleted = true;
            }
            catch (Exception ex)
            {
                GeneralControlsHelper.WriteToDebug(ex);
            }
            finally
            {
                // The streams are disposed before the files they read are deleted.
                if (printingCompleted)
                {
                    for (int index = 0; index < streams.Length; index++)
                    {
                        streams[index].Dispose();
                    }

                    foreach (var document in SerialPrintingItems)
                    {
                        if (File.Exists(document.Value.LocalPath))
                        {
                            File.Delete(document.Value.LocalPath);
                        }
                    }

                    SerialPrintingItems.Clear();
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns true only when the user cancels the dialog. With canUserSelectPrinter false, no
        /// dialog is shown and the default queue and ticket of the new PrintDialog are used. A null
        /// ShowDialog result is not treated as a cancel.
        /// </summary>
        private static bool _CreatePrinterDialog(bool canUserSelectPrinter, out PrintDialog prnt)
        {
            prnt = new PrintDialog();


            if (canUserSelectPrinter)
            {
                if (prnt.ShowDialog() == false)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Swaps the imageable extents for landscape, e.g. 720 wide by 1040 high becomes 1040 by
        /// 720. It throws when the capabilities lack an imageable area; the callers check for that
        /// before calling.
        /// </summary>
        private static Size _GetPrintAreaSize(bool forceLandscape, PrintCapabilities capabilities)
        {
            if (capabilities.PageImageableArea == null)
            {
                throw new NullReferenceException("PrintCapabilities is null! Can't print without it.");
            }

            Size result;

            if (forceLandscape)
            {
                result = new Size(capabilities.PageImageableArea.ExtentHeight, capabilities.PageImageableArea.ExtentWidth);
            }
            else
            {
                result = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight);
            }

            return result;
        }

        /// <summary>
        /// Writes the document to directory\{prefix}{guid}_{pageName}.pdf, closes it and returns
        /// the name without extension, e.g. prefix 2_ and page Main give 2_{guid}_Main. The
        /// directory must be rooted, because the Uri is built as absolute. The new GUID makes each
        /// call write a new file.
        /// </summary>
        private static string _SavePdfDocumentToGivenDirectory(string directory, PdfDocument document,
                                                               string pageName, out Uri pdfPath,string prefixForSerial ="")
        {
            var fileName = $"{prefixForSerial}{Guid.NewGuid()}_{pageName}";
            pdfPath = new Uri(directory + "\\" + fileName + ".pdf", UriKind.Absolute);
            document.Save(pdfPath.LocalPath);
            document.Close(true);

            return fileName;
        }

        /// <summary>
        /// Writes the document at filepath itself and closes it; fileName is only handed back to
        /// the caller. A null filepath becomes an empty string, which the absolute Uri constructor
        /// rejects with an exception.
        /// </summary>
        private static string _SavePdfDocumentToGivenDirectoryWithGivenName(string directory,
                                                       PdfDocument document,
                                                       string pageName,
                                                       out Uri pdfPath,
                                                       string fileName,
                                                       string filepath)
        {
            pdfPath = new Uri(filepath ?? "", UriKind.Absolute);
            document.Save(pdfPath.LocalPath);
            document.Close(true);

            return fileName;
        }

        /// <summary>
        /// Collapses each canvas child whose PresBaseObject.Printable is false and marks it with
        /// VisibilityChangedDuringPrinting, clearing the flag first so that it reflects this run
        /// only. Children are matched in this order: IStandardLanravanControl, IViewControl,
        /// LanravanWebBrowserGrid, then any element whose first visual child is an
        /// IStandardLanravanControl. Each child has its own try, so a failing child is logged and
        /// the rest are still handled.
        /// </summary>
        private void _CheckIfThereAreNotPrintableItems(Canvas canvas)
        {
            foreach (object item in canvas.Children)
            {
                try
                {
                    if (item is IStandardLanravanControl)
                    {
                        (item as IStandardLanravanControl).VisibilityChangedDuringPrinting = false;
                        if (!(item as IStandardLanravanControl).PresBaseObject.Printable)
                        {
                            (item as FrameworkElement).Visibility = Visibility.Collapsed;
                            (item as IStandardLanravanControl).VisibilityChangedDuringPrinting = true;
                        }

                        continue;
                    }

                    if (item is IViewControl)
                    {
                        (item as IViewControl).VisibilityChangedDuringPrinting = false;
                        if (!(item as IViewControl).PresBaseObject.Printable)
                        {
                            (item as FrameworkElement).Visibility = Visibility.Collapsed;
                            (item as IViewControl).VisibilityChangedDuringPrinting = true;
                        }

                        continue;
                    }

                    if (item is LanravanWebBrowserGrid browser)
                    {
                        IStandardLanravanControl browserc = browser;
                        if (browserc != null)
                        {
                            browserc.VisibilityChangedDuringPrinting = false;
                            if (!browserc.PresBaseObject.Printable)
                            {
                                (item as FrameworkElement).Visibility = Visibility.Collapsed;
                                browserc.VisibilityChangedDuringPrinting = true;
                            }
                        }

                        continue;
                    }

                    // Wrapper case: the flag lives on the child, but the wrapper itself is
                    // collapsed, so the whole wrapper drops out of the output.
                    if (item is FrameworkElement &&
                        VisualTreeHelper.GetChildrenCount(item as DependencyObject) > 0)
                    {
                        if (VisualTreeHelper.GetChild(item as DependencyObject, 0) is IStandardLanravanControl child)
                        {
                            child.VisibilityChangedDuringPrinting = false;
                            if (!child.PresBaseObject.Printable)
                            {
                                (item as FrameworkElement).Visibility = Visibility.Collapsed;
                                child.VisibilityChangedDuringPrinting = true;
                            }
                        }
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    GeneralControlsHelper.WriteToDebug(ex);
                    continue;
                }

            }
        }

        /// <summary>
        /// Makes visible each canvas child that is Hidden or Collapsed but whose
        /// PresBaseObject.PrintableIfHidden is set. Children are matched in the same order as in
        /// the not-printable pass.
        /// </summary>
        private void _CheckIfThereArePrintableHiddenItems(Canvas canvas)
        {
            foreach (object item in canvas.Children)
            {
                try
                {
                    FrameworkElement fe = item as FrameworkElement;
                    if (item is IStandardLanravanControl)
                    {
                        (item as IStandardLanravanControl).VisibilityChangedDuringPrinting = false;
                        if (fe.Visibility != Visibility.Visible && (item as IStandardLanravanControl).PresBaseObject.PrintableIfHidden)
                        {
                            (item as FrameworkElement).Visibility = Visibility.Visible;
                            (item as IStandardLanravanControl).VisibilityChangedDuringPrinting = true;
                        }

                        continue;
                    }

                    if (item is IViewControl)
                    {
                        (item as IViewControl).VisibilityChangedDuringPrinting = false;
                        if (fe.Visibility != Visibility.Visible && (item as IViewControl).PresBaseObject.PrintableIfHidden)
                        {
                            (item as FrameworkElement).Visibility = Visibility.Visible;
                            (item as IViewControl).VisibilityChangedDuringPrinting = true;
                        }

                        continue;
                    }

                    if (item is LanravanWebBrowserGrid browser)
                    {
                        IStandardLanravanControl browserc = browser;
                        if (browserc != null)
                        {
                            browserc.VisibilityChangedDuringPrinting = false;
                            if (fe.Visibility != Visibility.Visible && browserc.PresBaseObject.PrintableIfHidden)
                            {
                                browser.Visibility = Visibility.Visible;
                                browserc.VisibilityChangedDuringPrinting = true;
                            }

                        }

                        continue;
                    }

                    if (item is FrameworkElement)
                    {
                        if (VisualTreeHelper.GetChildrenCount(item as DependencyObject) > 0 &&
                            VisualTreeHelper.GetChild(item as DependencyObject, 0) is IStandardLanravanControl child)
                        {
                            child.VisibilityChangedDuringPrinting = false;
                            if (fe.Visibility != Visibility.Visible && child.PresBaseObject.PrintableIfHidden)
                            {
                                (item as FrameworkElement).Visibility = Visibility.Visible;
                                child.VisibilityChangedDuringPrinting = true;
                            }
                        }
                        continue;
                    }

                    // Reached only by children that are not FrameworkElements and match none of
                    // the interfaces.
                    Logger.Log(item.ToString());
                }
                catch (Exception ex)
                {
                    GeneralControlsHelper.WriteToDebug(ex);
                    continue;
                }

            }
        }

        /// <summary>
        /// Exports frameworkEl to a temporary temp{guid}.xps, converts it to PDF into Document and
        /// deletes the XPS in finally, also on failure. It returns the temp directory, not a file
        /// path, and callers use it as the save directory. If the export or the conversion throws,
        /// the error is logged and Document stays the blank page-sized document created first,
        /// which callers then save.
        /// </summary>
        private async Task<string> _CreatePdfDocumentAsync(FrameworkElement frameworkEl)
        {
            var xpsPathToDelete = String.Empty;
            var tempname = $"temp{Guid.NewGuid()}.xps";
            var directory = Path.GetDirectoryName(Path.GetTempPath());
            Document = new PdfDocument();
            Document.PageSettings.Size = new System.Drawing.SizeF((float)A4PageSize.Width, (float)A4PageSize.Height);
            try
            {
                Uri xpspath = new Uri(directory + "\\" + (tempname), UriKind.Absolute);
                xpsPathToDelete = xpspath.LocalPath;
                await ExportToXpsAsync(xpspath, frameworkEl);
                XPSToPdfConverter converter = new XPSToPdfConverter();
                Document = converter.Convert(xpspath.LocalPath);
            }
            catch (Exception ex)
            {
                GeneralControlsHelper.WriteToDebug(ex);
            }
            finally
            {
                if (!string.IsNullOrWhiteSpace(xpsPathToDelete))
                {
                    if (File.Exists(xpsPathToDelete))
                    {
                        File.Delete(xpsPathToDelete);
                    }
                }
            }

            return directory;
        }

        /// <summary>
        /// Same steps as _CreatePdfDocumentAsync, for a canvas; the result is again left in
        /// Document and the return value is the temp directory.
        /// </summary>
        private async Task<string> _CreatePdfDocumentToProvidedPathAsync(Canvas canvas, string filePath, string fileName)
        {
            var xpsPathToDelete = String.Empty;
            var tempname = $"temp{Guid.NewGuid()}.xps";
            var directory = Path.GetDirectoryName(Path.GetTempPath());
            Document = new PdfDocument();
            Document.PageSettings.Size = new System.Drawing.SizeF((float)A4PageSize.Width, (float)A4PageSize.Height);
            try
            {
                Uri xpspath = new Uri(directory + "\\" + (tempname), UriKind.Absolute);
                xpsPathToDelete = xpspath.LocalPath;
                await ExportToXpsAsync(xpspath, canvas);
                XPSToPdfConverter converter = new XPSToPdfConverter();
                Document = converter.Convert(xpspath.LocalPath);
            }
            catch (Exception ex)
            {
                GeneralControlsHelper.WriteToDebug(ex);
            }
            finally
            {
                if (!string.IsNullOrWhiteSpace(xpsPathToDelete))
                {
                    if (File.Exists(xpsPathToDelete))
                    {
                        File.Delete(xpsPathToDelete);
                    }
                }
            }

            return directory;
        }

        /// <summary>
        /// Saves a page as a PDF at filepath without showing a dialog; the PrintDialog serves only
        /// as a source of the default printer's capabilities and printable width. For another named
        /// page, that page is shown during the export and the page that was current is shown again
        /// afterwards. For the current page, no navigation happens.
        /// </summary>
        public async Task SavePdfToFile(Canvas canvas, string filepath, string filename, string pageName)
        {

            PrintDialog prnt;
            // With false no dialog opens, so this check never returns early.
            if (_CreatePrinterDialog(false, out prnt))
            {
                return;
            }

            PageMediaSize pageSize = null;

            // A4 with width 21 cm (793.7 px) and height 29.7 cm (1122.5 px).
            pageSize = new PageMediaSize(PageMediaSizeName.ISOA4, CmToPx(21), CmToPx(29.7));

            prnt.PrintTicket.PageMediaSize = pageSize;


            PageName currentPageName = _starMainPage.ActPage.PageName;
            bool forceLandscape = false;

            // IsActualPage treats an empty name, @CURRENTPAGE and @ACTUALPAGE as the page already
            // shown.
            if (!IsActualPage(pageName))
            {
                var originalScale = _starMainPage.Canvas.LayoutTransform.Clone();
                try
                {
                    await _starMainPage.SetPageAsync(pageName, EPageCaller.DoNextEvents);

                    // Landscape applies when the page asks for it or when the canvas's set Width
                    // exceeds the printer's printable width. An unset Width is NaN, and the
                    // comparison is then false.
                    forceLandscape = _starMainPage.ActPage.PresPage.PrintLandscape || _starMainPage.Canvas.Width > prnt.PrintableAreaWidth;

                    PrintCapabilities capabilities = prnt.PrintQueue.GetPrintCapabilities(prnt.PrintTicket);

                    if (capabilities.PageImageableArea != null)
                    {
                        double scale = 0;
                        if (forceLandscape)
                        {
                            prnt.PrintTicket.PageOrientation = PageOrientation.Landscape;
                            // The fit scale is the smaller of the two ratios, with the axes
                            // swapped for landscape. E.g. extents 720 x 1040 and a canvas of 1200
                            // x 800 give min(1040/1200, 720/800) = min(0.867, 0.9) = 0.867.
                            scale = Math.Min(capabilities.PageImageableArea.ExtentHeight / _starMainPage.Canvas.ActualWidth,
                                    capabilities.PageImageableArea.ExtentWidth / _starMainPage.Canvas.ActualHeight);
                        }
                        else
                        {
                            scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / _starMainPage.Canvas.ActualWidth,
                                    capabilities.PageImageableArea.ExtentHeight / _starMainPage.Canvas.ActualHeight);
                        }

                        // Capped at 1, so a small page is not enlarged.
                        if (scale > 1)
                        {
                            scale = 1;
                        }

                        _starMainPage.Canvas.LayoutTransform = new ScaleTransform(scale, scale);

                        var printSize = _GetPrintAreaSize(forceLandscape, capabilities);

                        _starMainPage.Canvas.Measure(printSize);
                        _starMainPage.Canvas.Arrange(new Rect(new System.Windows.Point(capabilities.PageImageableArea.OriginWidth,
                                                                         capabilities.PageImageableArea.OriginHeight), printSize));
                    }

                    // Exceptions from the save are rethrown by _SaveDocumentsToProvidedPath and
                    // logged by the catch below.
                    await _SaveDocumentsToProvidedPath(_starMainPage.Canvas, currentPageName.Text, forceLandscape, filepath, filename);
                }
                catch (Exception ex)
                {
                    PresHelper.WriteToDebug(_presBaseObject, ex);
                }
                finally
                {
                    // Writes _left and _top back to the canvas, reinstates the saved transform and
                    // shows the original page again.
                    _starMainPage.Canvas.SetValue(Canvas.LeftProperty, _left);
                    _starMainPage.Canvas.SetValue(Canvas.TopProperty, _top);

                    _starMainPage.Canvas.LayoutTransform = originalScale;

                    await _starMainPage.SetPageAsync(currentPageName.Text, EPageCaller.DoNextEvents);
                }
            }
            else
            {
                var originalScale = _starMainPage.Canvas.LayoutTransform.Clone();
                try
                {
                  

                    forceLandscape = _starMainPage.ActPage.PresPage.PrintLandscape || _starMainPage.Canvas.Width > prnt.PrintableAreaWidth;

                    PrintCapabilities capabilities = prnt.PrintQueue.GetPrintCapabilities(prnt.PrintTicket);

                    if (capabilities.PageImageableArea != null)
                    {
                        double scale = 0;
                        if (forceLandscape)
                        {
                            prnt.PrintTicket.PageOrientation = PageOrientation.Landscape;
                            scale = Math.Min(capabilities.PageImageableArea.ExtentHeight / _starMainPage.Canvas.ActualWidth,
                                    capabilities.PageImageableArea.ExtentWidth / _starMainPage.Canvas.ActualHeight);
                        }
                        else
                        {
                            // In this branch the fit scale is applied as computed, so it can
                            // exceed 1, e.g. extents 720 x 1040 and a canvas of 360 x 400 give
                            // min(2, 2.6) = 2.
                            scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / _starMainPage.Canvas.ActualWidth,
                                    capabilities.PageImageableArea.ExtentHeight / _starMainPage.Canvas.ActualHeight);
                        }

                        _starMainPage.Canvas.LayoutTransform = new ScaleTransform(scale, scale);

                        var printSize = _GetPrintAreaSize(forceLandscape, capabilities);

                        _starMainPage.Canvas.Measure(printSize);
                        _starMainPage.Canvas.Arrange(new Rect(new System.Windows.Point(capabilities.PageImageableArea.OriginWidth,
                                                                         capabilities.PageImageableArea.OriginHeight), printSize));
                    }

                    await _SaveDocumentsToProvidedPath(_starMainPage.Canvas, currentPageName.Text, forceLandscape, filepath, filename);
                }
                catch (Exception ex)
                {
                    PresHelper.WriteToDebug(_presBaseObject, ex);
                }
                finally
                {
                    _starMainPage.Canvas.SetValue(Canvas.LeftProperty, _left);
                    _starMainPage.Canvas.SetValue(Canvas.TopProperty, _top);
                    _starMainPage.Canvas.LayoutTransform = originalScale;
                }
            }
        }

        /// <summary>
        /// Window size for the PDF viewer dialog; only the height depends on the orientation.
        /// </summary>
        private void _GetViewerSizeWithGivenOrientation(bool forceLandscape, out int height, out int width)
        {
            if (forceLandscape)
            {
                width = 1200;
                height = 850;
            }
            else
            {
                width = 1200;
                height = 1000;
            }
        }

        /// <summary>
        /// Resolves the viewer view model from the container, hides its open button and awaits the
        /// dialog; a blank pageName gives the title Document viewer.
        /// </summary>
        private async Task _LaunchPdfViewer(string pageName, Uri pdfPath, int width, int height)
        {
            PdfViewerControlViewModel pdfViewerCtrlViewModel = PresentationInstances.Container.Resolve<PdfViewerControlViewModel>();
            pdfViewerCtrlViewModel.ShowOpenButton = false;
            pdfViewerCtrlViewModel.SetPdfFile(pdfPath, width, height, string.IsNullOrWhiteSpace(pageName) ? "Document viewer" : pageName);

            await DialogService.ShowContentDialogAsync<IPdfViewerControl>(pdfViewerCtrlViewModel);

        }
        /// <summary>
        /// Writes the bytes to the temp folder under the given name, overwriting any file of the
        /// same name, and shows that file in the viewer. Spaces become underscores and
        /// Path.GetFileName drops any directory part, e.g. reports/my file.pdf is written as
        /// my_file.pdf.
        /// </summary>
        public async Task LaunchPdfViewerFromBytes(byte[] rawBytes, string pdfDilename)
        {
            //File writing
            var tempDirectory = Path.GetDirectoryName(Path.GetTempPath());
            var pdfPath = new Uri(tempDirectory + "\\" + Path.GetFileName(pdfDilename.Replace(' ','_')), UriKind.Absolute);
            // The resolved file must sit directly in the temp folder. A name of .. resolves to the
            // temp folder's parent and is rejected with ArgumentException.
            if (!string.Equals(Path.GetDirectoryName(Path.GetFullPath(pdfPath.LocalPath)), Path.GetFullPath(tempDirectory), StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("The file name must not contain a path.", nameof(pdfDilename));
            }
            File.WriteAllBytes(pdfPath.LocalPath, rawBytes);

            PdfViewerControlViewModel pdfViewerCtrlViewModel = PresentationInstances.Container.Resolve<PdfViewerControlViewModel>();
            pdfViewerCtrlViewModel.ShowOpenButton = false;
            _GetViewerSizeWithGivenOrientation(false, out int height, out int width);
            // The title keeps the name as it was passed in, spaces included.
            pdfViewerCtrlViewModel.SetPdfFile(pdfPath, width, height, string.IsNullOrWhiteSpace(pdfDilename) ? "Document viewer" : pdfDilename);

             await DialogService.ShowContentDialogAsync<IPdfViewerControl>(pdfViewerCtrlViewModel);
        }

        /// <summary>
        /// Restores visibility after output from each control's PresBaseObject.Visible and
        /// PrintableIfHidden, and clears the flags. A web-browser grid also implements
        /// IStandardLanravanControl, so it passes through both the first block and the
        /// IStandardLanravanControl block.
        /// </summary>
        private void _RollbackVisibilityChanges(Canvas canvas)
        {
            foreach (object item in canvas.Children)
            {
                if (item is LanravanWebBrowserGrid)
                {
                    if (item is IStandardLanravanControl browser)
                    {
                        if (browser.PresBaseObject.Printable)
                        {
                            (item as FrameworkElement).Visibility = Visibility.Visible;
                            browser.VisibilityChangedDuringPrinting = false;
                        }

                        if (browser.PresBaseObject.PrintableIfHidden)
                        {
                            if (browser.VisibilityChangedDuringPrinting)
                            {
                                (item as FrameworkElement).Visibility = Visibility.Collapsed;
                                browser.VisibilityChangedDuringPrinting = false;
                            }
                        }
                        else if (browser.PresBaseObject.Visible)
                        {
                            (item as FrameworkElement).Visibility = Visibility.Visible;
                            browser.VisibilityChangedDuringPrinting = false;
                        }
                        else
                        {
                            (item as FrameworkElement).Visibility = Visibility.Collapsed;
                            browser.VisibilityChangedDuringPrinting = false;
                        }
                    }
                }

                // Worked trace for Printable false, PrintableIfHidden true, Visible false: the
                // first pass collapsed the control and the second showed it again with the flag
                // set. Here the flag branch collapses it from Visible and clears the flag. Without
                // PrintableIfHidden, the result comes straight from Visible.
                if (item is IStandardLanravanControl)
                {
                    if ((item as IStandardLanravanControl).PresBaseObject.Printable)
                    {
                        if ((item as IStandardLanravanControl).PresBaseObject.Visible)
                        {
                            (item as FrameworkElement).Visibility = Visibility.Visible;
                        }
                        else
                        {
                            (item as FrameworkElement).Visibility = Visibility.Collapsed;
                        }

                        (item as IStandardLanravanControl).VisibilityChangedDuringPrinting = false;
                    }

                    // When Printable was true the flag has already been cleared above, so the
                    // inner flag branch acts only on non-printable controls.
                    if ((item as IStandardLanravanControl).PresBaseObject.PrintableIfHidden)
                    {
                        if ((item as IStandardLanravanControl).VisibilityChangedDuringPrinting)
                        {
                            if ((item as IStandardLanravanControl).PresBaseObject.Visible)
                            {
                                (item as FrameworkElement).Visibility = Visibility.Visible;
                            }
                            else
                            {
                                (item as FrameworkElement).Visibility = Visibility.Collapsed;
                            }

                            (item as IStandardLanravanControl).VisibilityChangedDuringPrinting = false;
                        }
                    }
                    else if ((item as IStandardLanravanControl).PresBaseObject.Visible)
                    {
                        (item as FrameworkElement).Visibility = Visibility.Visible;
                        (item as IStandardLanravanControl).VisibilityChangedDuringPrinting = false;
                    }
                    else
                    {
                        (item as FrameworkElement).Visibility = Visibility.Collapsed;
                        (item as IStandardLanravanControl).VisibilityChangedDuringPrinting = false;
                    }

                    continue;
                }


                if (item is IViewControl)
                {
                    if ((item as IViewControl).PresBaseObject.Printable)
                    {
                        if ((item as IViewControl).PresBaseObject.Visible)
                        {
                            (item as FrameworkElement).Visibility = Visibility.Visible;
                        }
                        else
                        {
                            (item as FrameworkElement).Visibility = Visibility.Collapsed;
                        }

                        (item as IViewControl).VisibilityChangedDuringPrinting = false;
                    }

                    if ((item as IViewControl).PresBaseObject.PrintableIfHidden)
                    {
                        if ((item as IViewControl).VisibilityChangedDuringPrinting)
                        {
                            if ((item as IViewControl).PresBaseObject.Visible)
                            {
                                (item as FrameworkElement).Visibility = Visibility.Visible;
                            }
                            else
                            {
                                (item as FrameworkElement).Visibility = Visibility.Collapsed;
                            }

                            (item as IViewControl).VisibilityChangedDuringPrinting = false;
                        }

                    }
                    else if ((item as IViewControl).PresBaseObject.Visible)
                    {
                        (item as FrameworkElement).Visibility = Visibility.Visible;
                        (item as IViewControl).VisibilityChangedDuringPrinting = false;
                    }
                    else
                    {
                        (item as FrameworkElement).Visibility = Visibility.Collapsed;
                        (item as IViewControl).VisibilityChangedDuringPrinting = false;
                    }

                    continue;
                }

                // Wrapper case: the visibility is set on the wrapper from the first child's flag
                // and Visible. Every path ends in Visible or Collapsed from
                // child.PresBaseObject.Visible, except for a non-printable PrintableIfHidden child
                // whose flag is clear; such a child keeps its current visibility.
                if (item is FrameworkElement &&
                    VisualTreeHelper.GetChildrenCount(item as DependencyObject) > 0)
                {
                    if (VisualTreeHelper.GetChild(item as DependencyObject, 0) is IStandardLanravanControl child)
                    {
                        if (child.PresBaseObject.Printable)
                        {
                            if (child.PresBaseObject.Visible)
                            {
                                (item as FrameworkElement).Visibility = Visibility.Visible;
                            }
                            else
                            {
                                (item as FrameworkElement).Visibility = Visibility.Collapsed;
                            }

                            child.VisibilityChangedDuringPrinting = false;
                        }

                        if (child.PresBaseObject.PrintableIfHidden)
                        {
                            if (child.VisibilityChangedDuringPrinting)
                            {
                                if (child.PresBaseObject.Visible)
                                {
                                    (item as FrameworkElement).Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    (item as FrameworkElement).Visibility = Visibility.Collapsed;
                                }

                                child.VisibilityChangedDuringPrinting = false;
                            }

                        }
                        else if (child.PresBaseObject.Visible)
                        {
                            if (child.PresBaseObject.Visible)
                            {
                                (item as FrameworkElement).Visibility = Visibility.Visible;
                            }
                            else
                            {
                                (item as FrameworkElement).Visibility = Visibility.Collapsed;
                            }

                            child.VisibilityChangedDuringPrinting = false;
                        }
                        else
                        {
                            if (child.PresBaseObject.Visible)
                            {
                                (item as FrameworkElement).Visibility = Visibility.Visible;
                            }
                            else
                            {
                                (item as FrameworkElement).Visibility = Visibility.Collapsed;
                            }

                            child.VisibilityChangedDuringPrinting = false;
                        }
                    }

                    continue;
                }
            }
        }

        /// <summary>
        /// E.g. 21 cm gives 793.7 px and 29.7 cm gives 1122.5 px.
        /// </summary>
        private double CmToPx(double cm)
        {
            return cm * PixelUnitFactor.Cm;
        }

        /// <summary>
        /// Serializes surface into an XPS package at path, creating or overwriting the file; a null
        /// path does nothing. During the write, the element's LayoutTransform is a fixed 0.975
        /// scale that replaces any fit scale the caller set. The element is measured and arranged
        /// at the size of its last completed layout. The caller's transform and the margin are put
        /// back at the end.
        /// </summary>
        private async Task ExportToXpsAsync(Uri path, FrameworkElement surface)
        {
            if (path == null) return;
            var currentTransform = surface.LayoutTransform;

            Thickness originalThickness = surface.Margin;

            surface.LayoutTransform = null;

            surface.LayoutTransform = new ScaleTransform(0.975, 0.975);

            Size size = new System.Windows.Size(surface.ActualWidth, surface.ActualHeight); 
            surface.Measure(size);
            surface.Arrange(new Rect(size));
            // Waits one second so the re-layout can settle before the visual is serialized.
            await System.Threading.Tasks.Task.Delay(1000);

            var package = Package.Open(path.LocalPath, FileMode.Create);
            var document = new XpsDocument(package);

            SerializerWriter writer = XpsDocument.CreateXpsDocumentWriter(document);
            writer.Write(surface);


            // The XpsDocument is closed before its Package so that the document parts are written
            // out before the package file is closed.
            document.Close();
            package.Close();

            surface.LayoutTransform = null;

            surface.LayoutTransform = new ScaleTransform(0.975, 0.975);


            surface.UpdateLayout();
            surface.LayoutTransform = currentTransform;
            surface.Margin = originalThickness;
        }

        /// <summary>
        /// Prints one control on A4: it picks the orientation, snaps the fit scale to a whole step,
        /// centres the element with margins and moves it to the margin position on the canvas.
        /// Everything changed is restored in finally. It returns without printing when the user
        /// cancels the printer dialog.
        /// </summary>
        private async Task PrintLanravanObjectVisual(ServerAction actionIn, bool canUserSelectPrinter, FrameworkElement frameworkElement)
        {
            PrintDialog prnt;
            if (_CreatePrinterDialog(canUserSelectPrinter, out prnt))
            {
                return;
            }

            Transform originalScale = frameworkElement.LayoutTransform.Clone();
            Thickness originalMargin = frameworkElement.Margin;

            try
            {
                // Graphic and map views always print in landscape, as do elements wider than the
                // printable area.
                bool forceLandscape = _starMainPage.ActPage.PresPage.PrintLandscape ||
                                      frameworkElement.ActualWidth > prnt.PrintableAreaWidth ||
                                      frameworkElement is IGraphicViewControl
                                      || frameworkElement is IMapViewControl;

                double scale = 0;

                PageMediaSize pageSize = null;

                pageSize = new PageMediaSize(PageMediaSizeName.ISOA4, CmToPx(21), CmToPx(29.7));

                // The ticket gets the same pageSize that the scale and centring below are
                // calculated from.
                prnt.PrintTicket.PageMediaSize = pageSize;



                if (forceLandscape)
                {
                    prnt.PrintTicket.PageOrientation = PageOrientation.Landscape;

                    // The ISOA4 PageMediaSize carries width 793.7 px (21 cm) and height 1122.5
                    // px (29.7 cm). The fit is calculated from these values, which are also put on
                    // the ticket above.
                    if (pageSize.Width != null && pageSize.Height != null)
                    {
                        scale = Math.Min(((double)pageSize.Height - _marginSize) / frameworkElement.ActualWidth,
                            ((double)pageSize.Width - _marginSize) / frameworkElement.ActualHeight);
                    }
                }
                else
                {
                    prnt.PrintTicket.PageOrientation = PageOrientation.Portrait;

                    if (pageSize.Width != null && pageSize.Height != null)
                    {
                        scale = Math.Min(((double)pageSize.Width - _marginSize) / frameworkElement.ActualWidth,
                            ((double)pageSize.Height - _marginSize) / frameworkElement.ActualHeight);
                    }
                }

                // Snaps the scale down to a step: above 3 gives 3, above 2 gives 2, above 1 gives
                // 1, and 1 or less stays as it is. E.g. portrait, margin 20, element 200 x 150:
                // min(773.7/200, 1102.5/150) = min(3.87, 7.35), so 3. An element of 400 x 300
                // gives min(1.93, 3.68), so 1.
                if (scale > 3)
                {
                    scale = 3;
                }
                else if (scale > 2)
                {
                    scale = 2;
                }
                else if (scale > 1)
                {
                    scale = 1;
                }

                frameworkElement.LayoutTransform = new ScaleTransform(scale, scale);

                if (forceLandscape)
                {
                    // Centres the element by splitting the leftover page width and height equally
                    // between the two sides. This uses the Actual width and height, so an
                    // auto-sized element also yields valid margins.
                    frameworkElement.Margin = new Thickness(((double)pageSize.Height - frameworkElement.ActualWidth) / 2,
                        ((double)pageSize.Width - frameworkElement.ActualHeight) / 2,
                        ((double)pageSize.Height - frameworkElement.ActualWidth) / 2,
                        ((double)pageSize.Width - frameworkElement.ActualHeight) / 2);
                }
                else
                {
                    frameworkElement.Margin = new Thickness(((double)pageSize.Width - frameworkElement.ActualWidth) / 2,
                        ((double)pageSize.Height - frameworkElement.ActualHeight) / 2,
                        ((double)pageSize.Width - frameworkElement.ActualWidth) / 2,
                        ((double)pageSize.Height - frameworkElement.ActualHeight) / 2);

                }

                // The current position is kept in _left and _top so that the finally block can put
                // it back after the element has been moved to the margin.
                _left = (double)frameworkElement.GetValue(Canvas.LeftProperty);
                _top = (double)frameworkElement.GetValue(Canvas.TopProperty);

                frameworkElement.SetValue(Canvas.LeftProperty, _marginSize);
                frameworkElement.SetValue(Canvas.TopProperty, _marginSize);

                prnt.PrintVisual(frameworkElement, string.Format("Printing LanravanObject {0}", frameworkElement.Name));
            }
            catch (Exception ex)
            {
                PresHelper.WriteToDebug(_presBaseObject, ex);
            }
            finally
            {
                frameworkElement.SetValue(Canvas.LeftProperty, _left);
                frameworkElement.SetValue(Canvas.TopProperty, _top);

                frameworkElement.LayoutTransform = originalScale;
                frameworkElement.Margin = originalMargin;
            }
        }

        /// <summary>
        /// Prints a table through the Syncfusion GridControl's own print dialog, copying the title
        /// and footer TextBlocks into header and footer templates. A table without a GridControl
        /// gets a NoTable information dialog, which is not awaited.
        /// </summary>
        public void PrintLanravanTable(ITableViewControl tableView)
        {
            GridControl grid = tableView.GetGrid() as GridControl;

            if (grid == null)
            {
                DialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    DialogType = DialogType.Okay,
                    DialogIcon = DialogIcon.Information,
                    Content = "NoTable",
                    Width = 500,
                    Height = 200,
                    CanDownSize = false,
                    CanMaximize = false
                }).ConfigureAwait(true);

                return;
            }

            TextBlock tableTitleBlock = tableView.GetTableTitleTextBlock() as TextBlock;
            if (tableTitleBlock != null)
            {
                // The factory copies the title's current values, so later changes to the TextBlock
                // do not reach the print header; the template is sealed before it is assigned to
                // the grid.
                DataTemplate headerTemplate = new DataTemplate();
                FrameworkElementFactory static_template = new FrameworkElementFactory(typeof(TextBlock));
                static_template.SetValue(TextBlock.TextProperty, tableTitleBlock.Text);
                static_template.SetValue(TextBlock.StyleProperty, tableTitleBlock.Style);
                static_template.SetValue(TextBlock.TextAlignmentProperty, tableTitleBlock.TextAlignment);
                static_template.SetValue(TextBlock.VisibilityProperty, tableTitleBlock.Visibility);
                static_template.SetValue(TextBlock.FontSizeProperty, tableTitleBlock.FontSize);
                static_template.SetValue(TextBlock.FontWeightProperty, tableTitleBlock.FontWeight);
                static_template.SetValue(TextBlock.FontStyleProperty, tableTitleBlock.FontStyle);
                static_template.SetValue(TextBlock.ForegroundProperty, tableTitleBlock.Foreground);



                if (tableTitleBlock.TextDecorations != null)
                {
                    static_template.SetValue(TextBlock.TextDecorationsProperty, tableTitleBlock.TextDecorations);
                }

                headerTemplate.VisualTree = static_template;
                headerTemplate.Seal();
                grid.PrintHeaderTemplate = headerTemplate;
                grid.PrintHeaderHeight = tableTitleBlock.Height;
            }
            else
            {
                // Without a title, the header height and template are cleared, so that settings
                // from an earlier print of this grid do not remain.
                grid.PrintHeaderHeight = 0;
                grid.PrintHeaderTemplate = null;
            }

            TextBlock tableFooterBlock = tableView.GetTableFooterTextBlock() as TextBlock;
            if (tableFooterBlock != null)
            {
                DataTemplate footerTemplate = new DataTemplate();
                FrameworkElementFactory static_template = new FrameworkElementFactory(typeof(TextBlock));
                static_template.SetValue(TextBlock.TextProperty, tableFooterBlock.Text);
                static_template.SetValue(TextBlock.StyleProperty, tableFooterBlock.Style);
                static_template.SetValue(TextBlock.TextAlignmentProperty, tableFooterBlock.TextAlignment);
                static_template.SetValue(TextBlock.VisibilityProperty, tableFooterBlock.Visibility);
                static_template.SetValue(TextBlock.FontSizeProperty, tableFooterBlock.FontSize);
                static_template.SetValue(TextBlock.FontWeightProperty, tableFooterBlock.FontWeight);
                static_template.SetValue(TextBlock.FontStyleProperty, tableFooterBlock.FontStyle);
                static_template.SetValue(TextBlock.ForegroundProperty, tableFooterBlock.Foreground);

                if (tableFooterBlock.TextDecorations != null)
                {
                    static_template.SetValue(TextBlock.TextDecorationsProperty, tableFooterBlock.TextDecorations);
                }

                footerTemplate.VisualTree = static_template;
                footerTemplate.Seal();
                grid.PrintFooterTemplate = footerTemplate;
                grid.PrintFooterHeight = tableFooterBlock.Height + 5;
            }
            else
            {
                grid.PrintFooterTemplate = null;
                grid.PrintFooterHeight = 0;
            }

            grid.PrintPageMargin = new Thickness(40);
            grid.ShowPrintDialog();
        }


        private bool IsActualPage(string pageName)
        {
            if (string.IsNullOrEmpty(pageName) || pageName == "@CURRENTPAGE" || pageName == "@ACTUALPAGE")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Prints the page named in actionIn.Parameter, or the current page, either to the printer
        /// or as a PDF in the viewer. For another page, it navigates there, fits the canvas to the
        /// printer's imageable area with the scale capped at 1 and outputs it. In finally, it
        /// restores position, transform and visibility and navigates back to the page that was
        /// current. Cancelling the printer dialog returns before anything is changed.
        /// </summary>
        private async Task PrintPageVisual(ServerAction actionIn, bool canUserSelectPrinter, bool printToPrinter = true, bool isThisScreenShot = false)
        {
            PrintDialog prnt;
            if (_CreatePrinterDialog(canUserSelectPrinter, out prnt))
            {
                return;
            }

            PageMediaSize pageSize = null;

            pageSize = new PageMediaSize(PageMediaSizeName.ISOA4, CmToPx(21), CmToPx(29.7));

            prnt.PrintTicket.PageMediaSize = pageSize;


            PageName currentPageName = _starMainPage.ActPage.PageName;
            bool forceLandscape = false;

            if (!IsActualPage(actionIn?.Parameter))
            {
                var originalScale = _starMainPage.Canvas.LayoutTransform.Clone();
                try
                {
                    // A screenshot skips navigation and both visibility passes, so the canvas
                    // already shown is output; the finally block still navigates to the original
                    // page.
                    if (!isThisScreenShot)
                    {
                        await _starMainPage.SetPageAsync(actionIn?.Parameter, EPageCaller.DoNextEvents);
                        _CheckIfThereAreNotPrintableItems(_starMainPage.Canvas);
                        _CheckIfThereArePrintableHiddenItems(_starMainPage.Canvas);
                    }
                    forceLandscape = _starMainPage.ActPage.PresPage.PrintLandscape || _starMainPage.Canvas.Width > prnt.PrintableAreaWidth;

                    PrintCapabilities capabilities = prnt.PrintQueue.GetPrintCapabilities(prnt.PrintTicket);

                    if (capabilities.PageImageableArea != null)
                    {
                        double scale = 0;
                        if (forceLandscape)
                        {
                            prnt.PrintTicket.PageOrientation = PageOrientation.Landscape;
                            scale = Math.Min(capabilities.PageImageableArea.ExtentHeight / _starMainPage.Canvas.ActualWidth,
                                    capabilities.PageImageableArea.ExtentWidth / _starMainPage.Canvas.ActualHeight);
                        }
                        else
                        {
                            scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / _starMainPage.Canvas.ActualWidth,
                                    capabilities.PageImageableArea.ExtentHeight / _starMainPage.Canvas.ActualHeight);
                        }
                        if (scale > 1)
                        {
                            scale = 1;
                        }
                        _starMainPage.Canvas.LayoutTransform = new ScaleTransform(scale, scale);

                        var printSize = _GetPrintAreaSize(forceLandscape, capabilities);

                        _starMainPage.Canvas.Measure(printSize);
                        _starMainPage.Canvas.Arrange(new Rect(new System.Windows.Point(capabilities.PageImageableArea.OriginWidth,
                                                                         capabilities.PageImageableArea.OriginHeight), printSize));
                    }
                    if (printToPrinter)
                    {
                        // Only the printer path saves the canvas position and moves the canvas to
                        // the margin offset while PrintVisual runs.
                        _left = (double)_starMainPage.Canvas.GetValue(Canvas.LeftProperty);
                        _top = (double)_starMainPage.Canvas.GetValue(Canvas.TopProperty);

                        _starMainPage.Canvas.SetValue(Canvas.LeftProperty, _marginSize);
                        _starMainPage.Canvas.SetValue(Canvas.TopProperty, _marginSize);


                        prnt.PrintVisual(_starMainPage.Canvas, "Printing Canvas " + actionIn?.Parameter);

                    }
                    else
                    {
                        // Errors in the PDF path are rethrown by SendPdfDocumentsToPdfViewer and
                        // logged by the catch below.
                        await SendPdfDocumentsToPdfViewer(_starMainPage.Canvas, actionIn?.Parameter, forceLandscape);
                    }


                }
                catch (Exception ex)
                {
                    PresHelper.WriteToDebug(_presBaseObject, ex);
                }
                finally
                {
                    _starMainPage.Canvas.SetValue(Canvas.LeftProperty, _left);
                    _starMainPage.Canvas.SetValue(Canvas.TopProperty, _top);

                    _starMainPage.Canvas.LayoutTransform = originalScale;
                    if (!isThisScreenShot)
                    {
                        _RollbackVisibilityChanges(_starMainPage.Canvas);
                    }
                    await _starMainPage.SetPageAsync(currentPageName.Text, EPageCaller.DoNextEvents);
                }
            }
            else
            {
                // Current page: the same steps without navigation, and here the fit scale is
                // applied as computed, so it can exceed 1.
                var originalScale = _starMainPage.Canvas.LayoutTransform.Clone();
                try
                {
                    if (!isThisScreenShot)
                    {
                        _CheckIfThereAreNotPrintableItems(_starMainPage.Canvas);
                        _CheckIfThereArePrintableHiddenItems(_starMainPage.Canvas);
                    }
                    forceLandscape = _starMainPage.ActPage.PresPage.PrintLandscape || _starMainPage.Canvas.Width > prnt.PrintableAreaWidth;

                    PrintCapabilities capabilities = prnt.PrintQueue.GetPrintCapabilities(prnt.PrintTicket);

                    if (capabilities.PageImageableArea != null)
                    {
                        double scale = 0;
                        if (forceLandscape)
                        {
                            prnt.PrintTicket.PageOrientation = PageOrientation.Landscape;
                            scale = Math.Min(capabilities.PageImageableArea.ExtentHeight / _starMainPage.Canvas.ActualWidth,
                                    capabilities.PageImageableArea.ExtentWidth / _starMainPage.Canvas.ActualHeight);
                        }
                        else
                        {
                            scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / _starMainPage.Canvas.ActualWidth,
                                    capabilities.PageImageableArea.ExtentHeight / _starMainPage.Canvas.ActualHeight);
                        }

                        _starMainPage.Canvas.LayoutTransform = new ScaleTransform(scale, scale);

                        var printSize = _GetPrintAreaSize(forceLandscape, capabilities);

                        _starMainPage.Canvas.Measure(printSize);
                        _starMainPage.Canvas.Arrange(new Rect(new System.Windows.Point(capabilities.PageImageableArea.OriginWidth, capabilities.PageImageableArea.OriginHeight), printSize));
                    }
                    if (printToPrinter)
                    {
                        _left = (double)_starMainPage.Canvas.GetValue(Canvas.LeftProperty);
                        _top = (double)_starMainPage.Canvas.GetValue(Canvas.TopProperty);

                        _starMainPage.Canvas.SetValue(Canvas.LeftProperty, _marginSize);
                        _starMainPage.Canvas.SetValue(Canvas.TopProperty, _marginSize);

                        prnt.PrintVisual(_starMainPage.Canvas, "Printing Canvas " + currentPageName.Text);
                    }
                    else
                    {
                        await SendPdfDocumentsToPdfViewer(_starMainPage.Canvas, currentPageName.Text, forceLandscape);
                    }
                }
                catch (Exception ex)
                {
                    PresHelper.WriteToDebug(_presBaseObject, ex);
                }
                finally
                {
                    _starMainPage.Canvas.SetValue(Canvas.LeftProperty, _left);
                    _starMainPage.Canvas.SetValue(Canvas.TopProperty, _top);
                    _starMainPage.Canvas.LayoutTransform = originalScale;
                    if (!isThisScreenShot)
                    {
                        _RollbackVisibilityChanges(_starMainPage.Canvas);
                    }
                }
            }
        }


        /// <summary>
        /// Shows one element as a PDF in the viewer, fitted to the default printer's imageable
        /// area. The forceLandscape argument is replaced: landscape is chosen only when the
        /// element's ActualWidth exceeds the printable width. Position and transform are saved
        /// before the try and restored in finally.
        /// </summary>
        private async Task PrintPageVisual(FrameworkElement frameworkElement, bool forceLandscape)
        {
            PrintDialog prnt;
            if (_CreatePrinterDialog(false, out prnt))
            {
                return;
            }

            PageMediaSize pageSize = null;


            pageSize = new PageMediaSize(PageMediaSizeName.ISOA4, CmToPx(21), CmToPx(29.7));


            prnt.PrintTicket.PageMediaSize = pageSize;


            var originalScale = frameworkElement.LayoutTransform.Clone();
            _left = (double)frameworkElement.GetValue(Canvas.LeftProperty);
            _top = (double)frameworkElement.GetValue(Canvas.TopProperty);
            try
            {
                forceLandscape = false || frameworkElement.ActualWidth > prnt.PrintableAreaWidth;

                PrintCapabilities capabilities = prnt.PrintQueue.GetPrintCapabilities(prnt.PrintTicket);

                if (capabilities.PageImageableArea != null)
                {
                    double scale = 0;
                    if (forceLandscape)
                    {
                        prnt.PrintTicket.PageOrientation = PageOrientation.Landscape;
                        scale = Math.Min(capabilities.PageImageableArea.ExtentHeight / frameworkElement.ActualWidth,
                                capabilities.PageImageableArea.ExtentWidth / frameworkElement.ActualHeight);
                    }
                    else
                    {
                        scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / frameworkElement.ActualWidth,
                                capabilities.PageImageableArea.ExtentHeight / frameworkElement.ActualHeight);
                    }

                    if (scale > 1)
                    {
                        scale = 1;
                    }

                    frameworkElement.LayoutTransform = new ScaleTransform(scale, scale);

                    var printSize = _GetPrintAreaSize(forceLandscape, capabilities);

                    // The print area shrinks to 90% and is arranged at (50, 50), e.g. portrait
                    // extents of 720 x 1040 give 648 x 936.
                    printSize.Width *= 0.9;
                    printSize.Height *= 0.9;


                    frameworkElement.Measure(printSize);
                    frameworkElement.Arrange(
                        new Rect(new System.Windows.Point(50, 50), printSize));
                }

                await SendPdfDocumentsToPdfViewer(frameworkElement, frameworkElement.Name, forceLandscape);
            }
            catch (Exception ex)
            {
                PresHelper.WriteToDebug(_presBaseObject, ex);
            }
            finally
            {
                frameworkElement.SetValue(Canvas.LeftProperty, _left);
                frameworkElement.SetValue(Canvas.TopProperty, _top);

                frameworkElement.LayoutTransform = originalScale;
            }
        }

        /// <summary>
        /// Inverse of CmToPx, e.g. 793.7 px gives 21 cm.
        /// </summary>
        private double PxToCm(double px)
        {
            return px / PixelUnitFactor.Cm;
        }

        /// <summary>
        /// Converts the element to a temp PDF, shows it and deletes the file in finally once the
        /// viewer call returns, also after a failure. Exceptions are logged and rethrown, so the
        /// caller's catch sees them too. The page name becomes both part of the file name and the
        /// viewer title.
        /// </summary>
        private async Task SendPdfDocumentsToPdfViewer(FrameworkElement frameworkEl, string pageName, bool forceLandscape)
        {
            string pdfPathToDelete = null;

            try
            {
                using (MemoryStream pdfMs = new MemoryStream())
                {
                    var docPath = await _CreatePdfDocumentAsync(frameworkEl);
                    _SavePdfDocumentToGivenDirectory(docPath, Document, pageName, out Uri pdfPath);


                    pdfPathToDelete = pdfPath.LocalPath;
                    _GetViewerSizeWithGivenOrientation(forceLandscape, out int height, out int width);
                    await _LaunchPdfViewer(pageName, pdfPath, width, height);
                }
            }
            catch(Exception ex)
            {
                PresHelper.WriteToDebug(ex);
                throw;
            }
            finally
            {
                if (!string.IsNullOrWhiteSpace(pdfPathToDelete))
                {
                    if (File.Exists(pdfPathToDelete))
                    {
                        File.Delete(pdfPathToDelete);
                    }
                }
            }
        }

      

        /// <summary>
        /// Converts the canvas and writes the PDF at filepath; exceptions are logged and rethrown
        /// to SavePdfToFile.
        /// </summary>
        private async Task _SaveDocumentsToProvidedPath(Canvas canvas, string pageName, bool forceLandscape, string filepath, string fileName)
        {
            try
            {

                using (MemoryStream pdfMs = new MemoryStream())
                {
                    var docPath = await _CreatePdfDocumentToProvidedPathAsync(canvas, filepath, fileName);
                    _SavePdfDocumentToGivenDirectoryWithGivenName(docPath, Document, pageName, out Uri pdfPath, fileName, filepath);
                }
            }
            catch (Exception e)
            {
                PresHelper.WriteToDebug(e);
                throw;
            }
        }

        /// <summary>
        /// The dialog call is not awaited, so the caller returns without waiting for the message to
        /// be closed.
        /// </summary>
        private void ShowMessageWhenPrintQueueIsEmpty()
        {
            string message = "No printable pages available in the PDF queue.";

            DialogService.ShowInfoDialogAsync(message, "OK", "LANRAVAN.starlight+", 500, 300);
        }

        #endregion

        /// <summary>
        /// Public entry for any object; anything that is not a FrameworkElement is ignored without
        /// a message.
        /// </summary>
        public async Task PrintPageVisual(object frameworkElement, bool forceLandscape)
        {
            var toPrint = frameworkElement as FrameworkElement;
            if (toPrint != null)
            {
               await PrintPageVisual(toPrint, forceLandscape);
            }
        }
    }
}
