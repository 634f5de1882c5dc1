/*
 * Shows a developer history of user, time and comment entries in a grid. The user can export it to
 * CSV, open a comment, and remove the selected entries or all of them. DeveloperHistoryExt wraps
 * each DeveloperHistory and adds a one-line plain-text preview of its comment, which may be RTF;
 * Convert turns a wrapper back into a plain DeveloperHistory without the preview.
 * HistoryDialog.Init builds the wrapped list that the grid shows and GetList returns unwrapped,
 * and it must run before the handlers, which use that list and the dialog service. After any
 * removal, DashboardDesignerHelper.Changed is set.
 */
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using BelveRio.Infrastructure;
using CalvoVia.Project;
using Microsoft.Win32;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs
{
    public class DeveloperHistoryExt : DeveloperHistory
    {
        /// <summary>
        /// The preview is built once in the constructor and is not recomputed if Comment changes
        /// later.
        /// </summary>
        private string plainTextComment;

        public string PlainTextComment
        {
            get => plainTextComment;
            set => plainTextComment = value;
        }
        public DeveloperHistoryExt(DeveloperHistory initIn)
        {
            Comment = initIn.Comment;
            Time = initIn.Time;
            UserName = initIn.UserName;
            plainTextComment = ConvertRtfToPlainText(initIn.Comment);
        }

        /// <summary>
        /// Returns null for null input; the result carries only user name, time and comment.
        /// </summary>
        public static DeveloperHistory Convert(DeveloperHistoryExt itemIn)
        {
            if (itemIn == null)
                return null;
            return new DeveloperHistory()
            {
                UserName = itemIn.UserName,
                Time = itemIn.Time,
                Comment = itemIn.Comment
            };
        }

        /// <summary>
        /// Text starting with {\rtf is parsed as RTF through a WPF RichTextBox; other text, or RTF
        /// that fails to load, is cut to its first line directly, and null or empty text yields an
        /// empty string.
        /// </summary>
        private string ConvertRtfToPlainText(string rtfText)
        {
            if (string.IsNullOrEmpty(rtfText))
            {
                return string.Empty;
            }

                // Versuche, RTF in reinen Text umzuwandeln
            if (rtfText.StartsWith(@"{\rtf"))
            {

                // The RichTextBox only supplies a FlowDocument to load into, and the TextRange
                // spans that whole document.
                RichTextBox richTextBox = new RichTextBox();
                TextRange textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                using (MemoryStream stream = new MemoryStream())
                {
                    using (StreamWriter write = new StreamWriter(stream))
                    {
                        write.Write(rtfText);
                        write.Flush();
                        // Flushing and rewinding are needed before the load; otherwise the read
                        // would start at the end of the stream and find no data.
                        stream.Seek(0, SeekOrigin.Begin);

                        try
                        {
                            // The load happens inside the writer's using block, because disposing
                            // the StreamWriter also closes the underlying stream.
                            textRange.Load(stream, DataFormats.Rtf);
                        }
                        catch (Exception)
                        {
                            // Falls das Laden fehlschlägt, verwenden wir den Original-Text
                            return getFirstLine(rtfText);
                        }
                    }
                }
                // Nimm den reinen Text
                return getFirstLine(textRange.Text);
            }
            return getFirstLine(rtfText);
        }

        private string getFirstLine(string textIn)
        {
            // Splits on CR and LF separately and drops empty pieces, so CRLF pairs leave no blank
            // lines; "Fixed\r\nMore" gives "Fixed..." and "Fixed" alone gives "Fixed".
            List<string> lines = textIn.Split(new[] { '\n', '\r' }).Where(entry => !string.IsNullOrEmpty(entry)).ToList();
            return $"{(lines.Count > 0 ? lines[0] : "")}{(lines.Count > 1 ? "..." : "")}";
        }
    }
    public partial class HistoryDialog : UserControl
    {
        /// <summary>
        /// Wrapped entries bound to the grid; replaced by a new list when selected rows are
        /// removed.
        /// </summary>
        private List<DeveloperHistoryExt> liste;
        private IDialogService dialogService;

        public HistoryDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// title is a resource key and is localized before it is shown.
        /// </summary>
        public void Init(IDialogService dialogServiceIn, List<DeveloperHistory> _list, string title)
        {
            dialogService = dialogServiceIn;
            liste = new List<DeveloperHistoryExt>();
            foreach (DeveloperHistory item in _list)
                liste.Add(new DeveloperHistoryExt(item));
            CtlDataGrid.ItemsSource = liste;
            tbTitle.Text = ResourceExtensions.GetLocalized(title);
        }

        public List<DeveloperHistory> GetList()
        {
            // Unwrapping drops the preview text, so the caller gets back only the stored fields.
            return liste.Select(entry => DeveloperHistoryExt.Convert(entry)).ToList();
        }

        private void BtnSaveToCsv_Click(object sender, RoutedEventArgs e)
        {
            // CSV erzeugen
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = ".csv Files (*.csv)|*.csv";
            if (sfd.ShowDialog() == true)
            {
                // Each row holds user name, time and comment, and no header line is written.
                StringBuilder sb = new StringBuilder();
                foreach (DeveloperHistoryExt item in liste)
                {
                    // Fields are joined with commas and quoted when needed. The comment is written as
                    // stored, possibly as RTF.
                    string line = CsvField(item.UserName) + "," +
                                    CsvField(item.Time) + "," +
                                    CsvField(item.Comment);
                    sb.AppendLine(line);
                }
                // WriteAllText overwrites an existing file at the chosen path.
                File.WriteAllText(sfd.FileName, sb.ToString());
            }
        }

        /// <summary>
        /// A value is quoted only when it contains a comma, quote or line break, with inner quotes
        /// doubled, so a"b,c becomes "a""b,c"; null becomes an empty field, and Time goes through
        /// ToString with the current culture.
        /// </summary>
        internal static string CsvField(object valueIn)
        {
            string value = valueIn?.ToString() ?? string.Empty;
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            return value;
        }
        private void CtlDataGrid_OnCellDoubleTapped(object sender, GridCellDoubleTappedEventArgs e)
        {
            // Double-clicking any cell of a row whose comment is not empty opens the full stored
            // comment in a CommentEditor; the dialog call is not awaited and its result is
            // ignored.
            if (e.Record != null)
            {
                if (e.RowColumnIndex.ColumnIndex >= 0)
                {
                    DeveloperHistoryExt entry = e.Record as DeveloperHistoryExt;
                    if (entry != null)
                    {
                        if (!string.IsNullOrEmpty(entry.Comment))
                        {
                            // Info dialog
                            CommentEditor ctl = new CommentEditor();
                            ctl.Init(entry.Comment, "", ResourceExtensions.GetLocalized("Comment"), false, true);
                            dialogService.ShowDialogWithResultAsync(new DialogPar()
                            {
                                Content = ctl,
                                Height = 300,
                                Width = 400,
                                CanResize = true,
                                CanMaximize = true,
                                DialogType = DialogType.Open
                            });
                        }
                    }
                }
            }
        }

        private async void BtnClear_OnClick(object sender, RoutedEventArgs e)
        {
            // Whether rows are selected decides which confirmation is shown.
            bool doRemoveSelected = CtlDataGrid.SelectedItems?.Count > 0;

            if (doRemoveSelected)
            {
                // Yes keeps removing the selection, No switches to removing every entry, and
                // Cancel stops; any other result keeps the selection removal.
                switch (await dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = string.Format(ResourceExtensions.GetLocalized("RemoveSelectedEntries"), CtlDataGrid.SelectedItems?.Count),
                    CanResize = true,
                    CanMaximize = true,
                    Width = 420,
                    DialogType = DialogType.YesNoCancfel,
                    SecondaryButtonText = ResourceExtensions.GetLocalized("RemoveAll")
                }))
                {
                    case DialogResult.No:
                        doRemoveSelected = false;
                        break;
                    case DialogResult.Cancel:
                        return;
                }
            }
            else
            {
                DialogResult result = await dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = ResourceExtensions.GetLocalized("RemoveAllEntries"),
                    CanResize = true,
                    CanMaximize = true,
                    DialogType = DialogType.YesNo
                });
                // Without a selection, only an explicit Yes clears the list.
                if (result != DialogResult.Yes)
                {
                    return;
                }
            }

            if (doRemoveSelected)
            {
                // remove the selected entries
                List<DeveloperHistoryExt> newList = new List<DeveloperHistoryExt>();
                // A new list of the unselected entries replaces the old one, so 5 entries with 2
                // selected leave 3.
                foreach (DeveloperHistoryExt item in liste)
                {
                    // Contains<object> runs LINQ over the grid's SelectedItems, matching by the
                    // objects' equality.
                    if (!CtlDataGrid.SelectedItems.Contains<object>(item))
                    {
                        newList.Add(item);
                    }
                }
                CtlDataGrid.ItemsSource = newList;
                liste = newList;
            }
            else
            {
                // remove all entries
                liste.Clear();
                // Unbinding and rebinding makes the grid drop its rows, since clearing the List
                // raises no notification.
                CtlDataGrid.ItemsSource = null;
                CtlDataGrid.ItemsSource = liste;
            }
            // Set after either kind of removal.
            DashboardDesignerHelper.Changed = true;
        }
    }
}
