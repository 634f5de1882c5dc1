/*
 * Shows log entries in a Syncfusion SfDataGrid and adds filtering, counting, export and sharing
 * around it. The start-time, end-time and name text boxes feed ApplyFilters, which either clears
 * the view filter or installs a predicate through SetFilter. The all-occurrences button installs
 * its own exact-match predicate instead, and each of these paths ends in UpdateCounts to refresh
 * the visible/total label. The Excel, PDF, clipboard and mail outputs read the grid's View, so
 * they follow the current filter and sort. Cell values are read by reflection, with column mapping
 * names used as property names, column 0 treated as the time and column 1 as the name.
 */
namespace GalmeVo.WPF.Controls;

using Microsoft.Win32;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.Wiring;
using BelveRio.CommonControls;
using BelveRio.ViewModels;
using PrinoVia.Helpers;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Grid.Converter;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

/// <summary>
/// Interaction logic for LogViewerUserControl.xaml
/// </summary>
public partial class LogViewerUserControl : ILoggerView
{
    /// <summary>
    /// Only serves as the out target of GetAutoRowHeight in DataGidQueryRowHeight; its value is
    /// overwritten on every row query.
    /// </summary>
    private double rtAutoHeight;

    /// <summary>
    /// Casts the DataContext on every access, so it is null while the DataContext is null and
    /// throws if the DataContext is another type.
    /// </summary>
    public LogViewerViewModel ViewModel => (LogViewerViewModel)this.DataContext;

    /// <summary>
    /// One shared sizing options instance is reused for every row height query instead of
    /// allocating one per row.
    /// </summary>
    private readonly GridRowSizingOptions rtGridRowSizingOptions = new() { AutoFitMode = AutoFitMode.SmartFit };

    public LogViewerUserControl()
    {
        // The handlers below need the named grid, so they can only be attached after
        // InitializeComponent has created it.
        this.InitializeComponent();
        
        this.LogDataGrid.QueryRowHeight += new EventHandler<QueryRowHeightEventArgs>(this.DataGidQueryRowHeight);
        this.LogDataGrid.ItemsSourceChanged += new EventHandler<GridItemsSourceChangedEventArgs>(this.DataGid_ItemsSourceChanged);
        
    }

    private void BtnClearClick(object sender, RoutedEventArgs e)
    {
       // Both the callback and the event are optional on the view model; either, both or neither
       // may run.
       this.ViewModel?.ClearLogCallback?.Invoke();
       this.ViewModel?.ClearLogEventHandler?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Builds and installs a view filter from raw text box values. Both flags come from
    /// ApplyFilters, and nameFilterText must already be lower-cased because matching is done
    /// against lower-cased record values.
    /// </summary>
    private void SetFilter(string fromTimeText, string toTimeText, string nameFilterText, bool hasTimeFilter, bool hasNameFilter)
    {
        // Parse time filters
        DateTime? fromTime = null;
        DateTime? toTime = null;
        // Record times are parsed with these same formats, so bounds and record values compare on
        // one footing. With no date part in the format, both sides get the current date, so only
        // the time of day decides.
        string[] timeFormats = new[] { "HH:mm:ss:fff", "HH:mm:ss", "HH:mm" };

        // A bound that is blank or does not parse stays null and is simply not applied. If both
        // bounds fail, hasTimeFilter can still be true, and then only records whose time parses
        // are kept.
        if (!string.IsNullOrWhiteSpace(fromTimeText) && DateTime.TryParseExact(fromTimeText, timeFormats, null, System.Globalization.DateTimeStyles.None,
        out var fromParsed))
        {
            fromTime = fromParsed;
        }
        if (!string.IsNullOrWhiteSpace(toTimeText) && DateTime.TryParseExact(toTimeText, timeFormats, null, System.Globalization.DateTimeStyles.None, out var toParsed))
        {
            toTime = toParsed;
        }
        // With fewer than two columns there is no name column, so the method leaves the existing
        // filter and the count label untouched.
        if (LogDataGrid.Columns.Count > 1)
        {
            string timeColumnName = LogDataGrid.Columns[0].MappingName;
            string nameColumnName = LogDataGrid.Columns[1].MappingName;

            // The predicate captures the parsed bounds and column names, so later text changes
            // only take effect through a new call to SetFilter.
            this.LogDataGrid.View.Filter = record =>
            {
                bool show = true;

                // Time filter
                if (hasTimeFilter)
                {
                    // The value is read by reflection from the property named after column 0 and
                    // turned into text, then parsed again below. A missing property or null value
                    // hides the record.
                    var timeValue = record.GetType().GetProperty(timeColumnName)?.GetValue(record)?.ToString();
                    if (timeValue == null
                        ||
                        !DateTime.TryParseExact(timeValue, timeFormats, null, System.Globalization.DateTimeStyles.None, out var recordTime))
                    {
                        // Under a time filter a record whose time cannot be parsed is always
                        // hidden, even when neither bound parsed.
                        return false;
                    }
                    // Example: with from "08:00" and to empty, a record "08:15:10:250" (matching
                    // the first format) is shown and "07:59" is hidden; with both bounds set, the
                    // range is inclusive at both ends.
                    if (fromTime.HasValue
                        &&
                        !toTime.HasValue)
                    {
                        show = recordTime >= fromTime.Value;
                    }
                    else if (toTime.HasValue
                             &&
                             !fromTime.HasValue)
                    {
                        show = recordTime <= toTime.Value;
                    }
                    else if (fromTime.HasValue
                        &&
                        toTime.HasValue)
                    {
                        show = recordTime >= fromTime.Value && recordTime <= toTime.Value;
                    }
                }
                // Name filter
                var nameValue = record.GetType().GetProperty(nameColumnName)?.GetValue(record)
                    ?.ToString()
                    ?.ToLower();

                // Contains is case-sensitive, so both sides are lower-cased: the filter text by
                // ApplyFilters and the record value just above. A record without a name value only
                // passes when there is no name filter.
                var nameMatch = !hasNameFilter
                    ||
                    (nameValue != null
                    &&
                    nameValue.Contains(nameFilterText));

                return show
                       &&
                       nameMatch;
            };

            // The new predicate is not applied to the displayed rows until the view refreshes its
            // filter.
            this.LogDataGrid
                .View
                .RefreshFilter();

            this.UpdateCounts();
        }
    }

    private void UpdateCounts()
    {
        // The total is taken from ItemsSource and is 0 when the source is null or is not an
        // IEnumerable of object.
        int totalRecords = (this.LogDataGrid.ItemsSource as IEnumerable<object>)?.Count()
                           ?? 0;
        int visibleRecords = 0;

        // The visible count is read from the filtered view only while a filter is set; otherwise
        // it stays 0.
        if (this.LogDataGrid.View is not null
            &&
            this.LogDataGrid.View.Filter is not null)
        {
            visibleRecords = this.LogDataGrid.View.Cast<object>()
                .Count();
        }

        // Example: 12 rows passing the filter out of 340 loaded gives "12/340".
        this.lbCount.Text = $"{visibleRecords}/{totalRecords}";
    }

    /// <summary>
    /// Clears any predicate, whether it came from SetFilter or from the all-occurrences button, and
    /// refreshes the count label.
    /// </summary>
    private void RemoveFilter()
    {
        this.LogDataGrid.View.Filter = null; // Reset the filter
        this.LogDataGrid.View.RefreshFilter(); // Refresh the view
        this.UpdateCounts();
    }

    /// <summary>
    /// Depth-first search of the visual tree that returns the first ScrollViewer found, starting
    /// with depObj itself, or null if there is none. It finds nothing until the grid's template has
    /// been applied.
    /// </summary>
    private ScrollViewer GetScrollViewer(DependencyObject depObj)
    {
        if (depObj is ScrollViewer)
        {
            return depObj as ScrollViewer;
        }

        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
        {
            var child = VisualTreeHelper.GetChild(depObj, i);
            var result = GetScrollViewer(child);
            if (result is not null)
            {
                return result;
            }
        }
        return null;
    }

    /// <summary>
    /// Exports the current view's cell values to a workbook, asks for a target path and opens the
    /// saved file in the shell. Any failure is logged and not shown to the user.
    /// </summary>
    private async void BtnExcelExport_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var excelEngine = this.LogDataGrid.ExportToExcel(this.LogDataGrid.View, new ExcelExportingOptions
            {
                ExportMode = ExportMode.Value,
            });

            // File load
            var workbook = excelEngine.Excel.Workbooks[0];

            // Save dialog
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Filter = ".xlsx Files (*.xlsx)|*.xlsx",
            };

            // ShowDialog returns a nullable bool, so cancelling or closing the dialog (false or
            // null) skips saving.
            if (saveFileDialog.ShowDialog() == true)
            {
                // Save the file in the given path
                workbook.SaveAs(saveFileDialog.FileName);

                // Open the Excel file
                using Process p = new Process();
                p.StartInfo.FileName = saveFileDialog.FileName;
                // UseShellExecute lets the OS open the .xlsx file with the program associated with
                // that extension.
                p.StartInfo.UseShellExecute = true;
                p.Start();
            }


        }

        catch (Exception ex)
        {
            // Errors from export, saving or starting the viewer all end here.
            Logger.LogError(ex);
        }
    }

    ///<summary>
    ///
    ///Druckvorschau anzeigen
    ///
    ///</summary>
    private void BtnPrint_Click(object sender, RoutedEventArgs e)
    {
        // Shows a print preview of the grid with a fresh PrintSettings each time, so settings from
        // an earlier print or save never carry over.
        if (this.LogDataGrid == null)
        {
            return;
        }
        try
        {
            // LogDataGrid aus der Syncfusion-Datagrid-Ansicht
            this.LogDataGrid.PrintSettings = new PrintSettings();
            // CustomManagerBase takes over page rendering for the grid; BtnSave_Click uses the
            // same setup.
            this.LogDataGrid.PrintSettings.PrintManagerBase = new CustomManagerBase(this.LogDataGrid);
            this.LogDataGrid.PrintSettings.PrintPageOrientation = PrintOrientation.Portrait;
            this.LogDataGrid.PrintSettings.AllowRepeatHeaders = true;
            this.LogDataGrid.ShowPrintPreview();
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }


    }

    /// <summary>
    /// Writes the visible grid rows to a PDF file.
    /// </summary>
    /// <param name="dataGrid">Grid to export</param>
    /// <param name="fileName">Output File name</param>
    /// <param name="useTemp">Place the file in the temp folder</param>
    /// <returns>The path of the written file, or an empty string on failure</returns>
    private string ExportToPdf(SfDataGrid dataGrid, string fileName, bool useTemp)
    {
        // Copies the grid's view records, so only filtered rows in the current sort order are
        // written, into a DataTable that becomes the PdfGrid's data source, and draws it on the
        // first page.
        try
        {
            // Create a new PDF document.
            var document = new Syncfusion.Pdf.PdfDocument();

            // Add a page to the document.
            var page = document.Pages.Add();

            var pdfGrid = new Syncfusion.Pdf.Grid.PdfGrid();
            DataTable dataTable = new DataTable();

            foreach (var column in dataGrid.Columns)
            {
                // Each grid column becomes a DataTable column named after its mapping name, so the
                // PDF headers are mapping names, not header texts.
                dataTable.Columns.Add(column.MappingName);
            }

            foreach (var record in dataGrid.View.Records)
            {
                DataRow dataRow = dataTable.NewRow();
                dynamic dataObject = record.Data;

                foreach (var column in dataGrid.Columns)
                {
                    // If a mapping name has no matching public property, GetProperty returns null
                    // and the call throws; the catch below then makes the method return an empty
                    // string.
                    dataRow[column.MappingName] = dataObject
                        .GetType()
                        .GetProperty(column.MappingName)
                        .GetValue(dataObject, null);
                }
                dataTable.Rows.Add(dataRow);
            }

            pdfGrid.DataSource = dataTable;
            pdfGrid.Draw(page, new System.Drawing.PointF(0, 0));

            if(useTemp)
            {
                // Only the file name is kept, placed in the user's temp folder, which is how
                // BtnMail_Click gets an attachment path.
                fileName = Path.Combine(Path.GetTempPath(), fileName);

            }
            // Save the document into a file stream.
            using (FileStream outputFileStream = new FileStream(fileName, FileMode.Create))
            {
                // Save the PDF document to the file stream
                document.Save(outputFileStream);
            }
            // Close the document.
            document.Close(true);
            return fileName;
        }
        catch (Exception ex) 
        { 
        }
        // Callers treat an empty string as failure: BtnMail_Click sends nothing when it sees one.
        return string.Empty;
    }

    /// <summary>
    /// Switches every text column to WrapWithOverflow whenever a new items source is assigned.
    /// LogDataGrid_OnLoaded sets plain Wrap, and whichever of the two runs last decides the mode.
    /// </summary>
    private void DataGid_ItemsSourceChanged(object sender, GridItemsSourceChangedEventArgs e)
    {
        foreach (var item in this.LogDataGrid.Columns)
        {
            if (item is GridTextColumn textColumn)
            {
                textColumn.TextWrapping = TextWrapping.WrapWithOverflow;
            }
        }
    }

    /// <summary>
    /// Asks the column sizer for a SmartFit height per row so wrapped text is fully visible.
    /// Handled is set only when a height was computed, so otherwise the grid keeps its default
    /// height.
    /// </summary>
    private void DataGidQueryRowHeight(
        object sender, QueryRowHeightEventArgs e)
    {
        if (this.LogDataGrid.GridColumnSizer.GetAutoRowHeight(e.RowIndex, this.rtGridRowSizingOptions, out this.rtAutoHeight))
        {
            e.Height = this.rtAutoHeight;
            e.Handled = true;
        }
    }

    /// <summary>
    /// Caps the widths of the "Details" and "Date" columns. The names are compared
    /// case-sensitively, and a column already narrower than its cap keeps its width.
    /// </summary>
    private void LogDataGrid_OnLoaded(object sender, RoutedEventArgs e)
    {
        foreach (var item in this.LogDataGrid.Columns)
        {
            if (item.MappingName.Equals("Details")
                &&
                item.ActualWidth > 500)
            {
                item.Width = 500;
            }

            if (item.MappingName.Equals("Date")
                &&
                item.ActualWidth > 100)
            {
                item.Width = 100;
            }


            if (item is GridTextColumn textColumn)
            {
                textColumn.TextWrapping = TextWrapping.Wrap;
            }
        }


        // Sets the count label once the grid is loaded, before any filter has been set.
        UpdateCounts();
    }

    /// <summary>
    /// Checks whether the log may be mailed and returns an empty string when it may, or else the
    /// error text to show. Checks run in order: SMTP settings defined, then admin or mail-system
    /// permission, then the user's own address.
    /// </summary>
    private string MailSettingsResult()
    {
        if(this.ViewModel.WcfConnector is { } connector)
        {
            var hasSyreVoAdmin = connector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin;
            var hasMailSystem = connector.ExtendedUserInfos.UserInfos.AllowMailSystem;
            var emailAdress = connector.ExtendedUserInfos.UserInfos.EmailAdress;

            if (!SmtpClass.IsDefined(connector.StarGenSettings))
            {
                return ResourceExtensions.GetLocalized("NoDataDefined");
            }

            if (!hasSyreVoAdmin
                &&
                !hasMailSystem)
            {
                return ResourceExtensions.GetLocalized("NotAllowedNoAdmin");
            }

            if(string.IsNullOrEmpty(emailAdress))
            {
                return ResourceExtensions.GetLocalized("MissingOwnUmaEMail");
            }
            return string.Empty;
        }
        // This is a literal key, not passed through GetLocalized, so it is shown as-is when the
        // view model has no connector.
        return "ErrorWcfConnector";
    }

    /// <summary>
    /// Exports the current view to a PDF in the temp folder and mails it through the connector's
    /// SMTP settings, with the user's own address on the copy list.
    /// </summary>
    private void BtnMail_Click(object sender, RoutedEventArgs e)
    {
        if (this.LogDataGrid == null)
        {
            return;
        }
        // MailSettingsResult must pass first; it also makes sure the connector is present before
        // it is used below.
        var Plausible = MailSettingsResult();
        if (!string.IsNullOrEmpty(Plausible))
        {
            LanravanMessageBox.ShowError(Plausible);
            return;
        }

        var userMail = this.ViewModel.WcfConnector.User;

        try
        {
            string userOwnEmail = this.ViewModel.WcfConnector.ExtendedUserInfos.UserInfos.EmailAdress;

            if (!string.IsNullOrEmpty(userOwnEmail))
            {
                //Just Version of Starlight evaluated
                var infoService = Unity.UnityContainerExtensions.Resolve<BelveRio.Infrastructure.IApplicationInfoService>(WpfContainerManager.Container);
                // Takes the first four characters of the product version for the file name, for
                // example "5.12.1" gives "5.12". A shorter version string throws, and the catch
                // below logs it.
                var shortProductVersion = infoService.ProductVersion.Substring(0, 4);
                var pdfName = $"LANRAVAN.starlight+_{shortProductVersion}_Log";

                // Example: version "5.12.1" gives "LANRAVAN.starlight+_5.12_Log.pdf", while
                // pdfName without the extension is used as the mail subject.
                var filename = $"{pdfName}.{"pdf"}";

                string text = $"{filename}{Environment.NewLine}{Environment.NewLine}{string.Format(ResourceExtensions.GetLocalized("MailSentByUser"), userMail, userOwnEmail)}";

                // The user's name is the display name and their own address the recipient; the
                // same address goes into the copy list passed to the mailer.
                MailAddress to = new MailAddress(userOwnEmail, userMail);

                List<MailAddress> cc = new List<MailAddress>
                {
                    to
                };

                var PdfOutPath = this.ExportToPdf(LogDataGrid, filename, true);


                // An empty path means ExportToPdf failed; in that case no mail is sent and no
                // message is shown.
                if (!string.IsNullOrEmpty(PdfOutPath))
                {
                    if (SmtpClass.SendMailForTrafficLog(this.ViewModel.WcfConnector.StarGenSettings, pdfName, text,
                        PdfOutPath, cc))
                    {
                        GalmeVo.WPF.Presentation.Controls.LanravanMessageBox.Show(
                            string.Format(
                                ResourceExtensions.GetLocalized("MailSuccess"),
                                userOwnEmail));
                    }
                    else
                    {
                        GalmeVo.WPF.Presentation.Controls.LanravanMessageBox.ShowError(
                            string.Format(ResourceExtensions.GetLocalized("MailFailed"), userOwnEmail));
                    }
                }
            }
            else
            {
                GalmeVo.WPF.Presentation.Controls.LanravanMessageBox.ShowError($"No User Mail entered for current user '{userMail}'");
            }
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }

    }

    /// <summary>
    /// Uses the same print setup as BtnPrint_Click but prints directly instead of opening a
    /// preview.
    /// </summary>
    private void BtnSave_Click(object sender, RoutedEventArgs e)
    {
        if (this.LogDataGrid == null)
        {
            return;
        }

        try
        {
            // LogDataGrid aus der Syncfusion-Datagrid-Ansicht
            this.LogDataGrid.PrintSettings = new PrintSettings();
            this.LogDataGrid.PrintSettings.PrintManagerBase = new CustomManagerBase(this.LogDataGrid);
            this.LogDataGrid.PrintSettings.PrintPageOrientation = PrintOrientation.Portrait;
            this.LogDataGrid.PrintSettings.AllowRepeatHeaders = true;
            this.LogDataGrid.Print();  //Seems to be the standard pdf or printout
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }


    }

    /// <summary>
    /// Copies the filtered view as tab-separated text: one header line of header texts, then one
    /// line per record. Every cell is followed by a tab, including the last one in a row.
    /// </summary>
    private void BtnClipboard_Click(object sender, RoutedEventArgs e)
    {
        var result = string.Empty;
        // This early return comes before the try, so no message box is shown in this case.
        if (this.LogDataGrid == null)
        {
            return;
        }

        try
        {
            var sb = new StringBuilder();

            // Add headers
            foreach (var column in this.LogDataGrid.Columns)
            {
                sb.Append(column.HeaderText + "\t");
            }

            sb.AppendLine(); // Newline after headers

            // Add rows
            foreach (var record in this.LogDataGrid.View.Records)
            {
                var dataObject = record.Data;
                foreach (var column in this.LogDataGrid.Columns)
                {
                    // A null record or missing property still adds a tab, so cells stay under
                    // their headers. Example: a row with Date "10:02" and a missing Message column
                    // gives "10:02\t\t".
                    if (dataObject != null)
                    {
                        // Assuming all properties are public
                        var property = dataObject.GetType().GetProperty(column.MappingName);
                        if (property != null)
                        {
                            var value = property.GetValue(dataObject, null);
                            sb.Append((value != null ? value.ToString() : string.Empty) + "\t");
                        }
                        else
                        {
                            sb.Append("\t");
                        }
                    }
                    else
                    {
                        sb.Append("\t");
                    }
                }
                sb.AppendLine(); // Newline after each row
            }
            Clipboard.SetText(sb.ToString());
            result = ResourceExtensions.GetLocalized("ClipboardSuccess");
        }
        catch(Exception ex) 
        { 
            Logger.Log(ex);
            result= ResourceExtensions.GetLocalized("ClipboardError");
        }
        finally
        {
            // The result message is shown in finally, so the user sees either the success or the
            // error text.
            LanravanMessageBox.Show(result);
        }
    }

    /// <summary>
    /// Central entry point for the text box filters. It restores the all-occurrences buttons
    /// because any filter installed here replaces an all-occurrences filter.
    /// </summary>
    private void ApplyFilters()
    {
        this.BtnAllOccurancesClear.Visibility=Visibility.Collapsed;
        this.BtnAllOccurances.Visibility = Visibility.Visible;
        var timeFrom = this.tbTimeStart.Text;
        var timeEnd = this.tbTimeEnd.Text;
        var nameText = this.TbxFilter.Text.ToLower();

        // A bound counts as present even if it holds only whitespace; SetFilter later ignores such
        // a bound, but records whose time does not parse are still hidden.
        var hasTimeFilter = !string.IsNullOrEmpty(timeFrom)
                            ||
                            !string.IsNullOrEmpty(timeEnd);

        var hasNameFilter = !string.IsNullOrEmpty(nameText);

        // With both inputs empty, the filter is removed entirely rather than set to a predicate
        // that accepts every record.
        if (!hasTimeFilter
            &&
            !hasNameFilter)
        {
            //Reset for Visibility
            RemoveFilter();
            return;
        }

        SetFilter(timeFrom, timeEnd, nameText, hasTimeFilter, hasNameFilter);
    }

    /// <summary>
    /// Each keystroke rebuilds and refreshes the whole filter.
    /// </summary>
    private void filterTextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        this.ApplyFilters();
    }



    private void BtnScrollDown_Click(object sender, RoutedEventArgs e)
    {
        if (this.LogDataGrid != null)
        {
            var scrollViewer = GetScrollViewer(this.LogDataGrid);
            scrollViewer?.ScrollToEnd();
        }
    }

    private void BtnScrollUp_Click(object sender, RoutedEventArgs e)
    {
        if (this.LogDataGrid != null)
        {
            var scrollViewer = GetScrollViewer(this.LogDataGrid);
            scrollViewer?.ScrollToTop();
        }
    }

    
    /// <summary>
    /// Editing either time box re-runs every filter, not just the time part.
    /// </summary>
    private void tbTimeStart_TextChanged(object sender, TextChangedEventArgs e)
    {
        this.ApplyFilters();
    }

    private void tbTimeEnd_TextChanged(object sender, TextChangedEventArgs e)
    {
        this.ApplyFilters();
    }

    
    /// <summary>
    /// Copies the current row's Message, then its Details; a non-empty Details overwrites the
    /// Message, so the clipboard ends up holding Details when present, otherwise Message.
    /// </summary>
    private void LogDataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {

        if (this.LogDataGrid.CurrentItem != null)
        {
            var record = this.LogDataGrid.CurrentItem;
            var textToCopy = record.GetType().GetProperty("Message")?.GetValue(record)?.ToString();
            if (!string.IsNullOrEmpty(textToCopy))
            {
                Clipboard.SetText(textToCopy);
            }
            textToCopy = record.GetType().GetProperty("Details")?.GetValue(record)?.ToString();
            if (!string.IsNullOrEmpty(textToCopy))
            {
                Clipboard.SetText(textToCopy);
            }

        }
        
    }

    /// <summary>
    /// Shows only the rows whose column-1 value equals the current row's Message, falling back to
    /// Details, ignoring case. It replaces any time or name filter until the clear button calls
    /// ApplyFilters.
    /// </summary>
    private void BtnAllOccurances_Click(object sender, RoutedEventArgs e)
    {

        if (this.LogDataGrid.CurrentItem != null)
        {
            var record = this.LogDataGrid.CurrentItem;
            var textToRemember = record.GetType().GetProperty("Message")?.GetValue(record)?.ToString().ToLower();

            //Could be as alternative the details
            if (string.IsNullOrEmpty(textToRemember))
            {
                textToRemember = record.GetType().GetProperty("Details")?.GetValue(record)?.ToString().ToLower();
            }

            // With no text to match, nothing changes and the button stays visible.
            if (!string.IsNullOrEmpty(textToRemember))
            {
                this.BtnAllOccurancesClear.Visibility=Visibility.Visible;
                this.BtnAllOccurances.Visibility = Visibility.Collapsed;
                if (this.LogDataGrid.Columns.Count > 1)
                {
                    string nameColumnName = this.LogDataGrid.Columns[1].MappingName;
                    // Unlike the Contains match in SetFilter, this is an exact match. Example:
                    // "connection lost" matches "Connection Lost" but not "Connection lost again".
                    this.LogDataGrid.View.Filter = record =>
                    {
                        var nameValue = record.GetType().GetProperty(nameColumnName)
                            ?.GetValue(record)
                            ?.ToString()
                            ?.ToLower();

                        return nameValue != null
                                   &&
                                   nameValue.Equals(textToRemember);
                    };
                    this.LogDataGrid
                        .View
                        .RefreshFilter();

                    this.UpdateCounts();
                }
            }

        }
    }

    /// <summary>
    /// Rebuilding the filters from the text boxes drops the exact-match filter and switches the
    /// buttons back.
    /// </summary>
    private void BtnAllOccurancesClear_Click(object sender, RoutedEventArgs e)
    {
        this.ApplyFilters();
    }

    
    /// <summary>
    /// Puts the chosen suggestion's text into the filter box and then deselects the combo box.
    /// </summary>
    private void cbSuggestion_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Setting SelectedIndex to -1 below raises this handler again; this guard makes that
        // second call do nothing, and the same suggestion can then be picked again.
        if (this.cbSuggestion.SelectedItem != null
            &&
            this.cbSuggestion.SelectedIndex > -1)
        {
            var selectedText = (this.cbSuggestion.SelectedItem as ComboBoxItem)?.Content.ToString();

            // Set the selected text to TbxText textbox
            TbxFilter.Text = selectedText;

            // Reset the combobox
            this.cbSuggestion.SelectedIndex = -1;
        }
    }

   }
