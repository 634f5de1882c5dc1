/*
 * A control for picking theme items to import or export, with two constructors that set up the
 * same XAML for one mode or the other. The import constructor takes a ready ThemeItem tree, adds
 * labels, counts nodes, parses the readme's key=value lines and shows a warning when its
 * DatabaseName differs from the connected database. The export constructor builds a ThemeItem tree
 * from a LanravanThemeItem tree and sets up mail recipients with autocomplete. With a single item,
 * it opens the save dialog at once. Event handlers copy check box and text state into read-only
 * properties, which the host reads afterwards; in export, CanExecuteOkFunc gates OK on them.
 */
using GalmeVo.WPF.CommonControls.UltimateDesigner.Dialogs;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using CalvoVia.Themes;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Unity;

namespace SolriNia.WPF.Theme
{
    /// <summary>
    /// Interaction logic for SelectThemeItems4Export.xaml
    /// </summary>
    public partial class SelectThemeItems4Export : UserControl
    {
        #region Props
        /// <summary>
        /// Holds the whole semicolon-separated text of tbMail, not a single address. Export
        /// pre-fills it with the current user's address.
        /// </summary>
        public string EmailAdress { get; private set; }

        /// <summary>
        /// Set only when the save dialog returns true; while empty, CanExec returns false.
        /// </summary>
        public string Path2Export { get; private set; }

        public int ItemsCount { get; private set; }

        public bool RetainHierarchy { get; private set; }
        public bool OpenDocumentAfterImport { get; private set; }
        public bool SendTreeZipViaMail { get; private set; }

        /// <summary>
        /// Set to true when the save dialog is cancelled; a later successful save does not set it
        /// back.
        /// </summary>
        public bool DoAbort { get; private set; }

        /// <summary>
        /// Root list shown in the tree; in export it holds exactly one root.
        /// </summary>
        public List<ThemeItem> ThemeItems;
        /// <summary>
        /// Created only when mailing is available to the current user, so it stays null otherwise;
        /// btnEmail_Click checks for that.
        /// </summary>
        public List<string> MailAdresses;
        #endregion

        private readonly string readme;
        private readonly IDialogService dialogService;
        private readonly WcfConnector wcfConnector;
        private readonly Dictionary<string, string> keyValues;
        /// <summary>
        /// Assigned only by the export constructor and stays null in import mode.
        /// </summary>
        public Func<bool> CanExecuteOkFunc;

        #region ctor import
        /// <summary>
        /// Each item's Children list must be non-null, since Count is read directly.
        /// </summary>
        public SelectThemeItems4Export(List<ThemeItem> _list, string _readme, IDialogService _dialogService)
        {
            InitializeComponent();
            ItemsCount = 0;
            readme = _readme;
            dialogService = _dialogService;
            wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;

            foreach (var item in _list)
            {
                if (item.Children.Count > 0)
                {
                    // For example, "Reports" with three direct children becomes " Reports | <type>
                    // | Count: 3". The count covers only direct children, while ItemsCount adds
                    // the whole subtree.
                    item.Name = $" {item.Name} | {CalvoVia.Functions.EnumUtils.FirstName(item.Type)} | Count: {item.Children.Count}";
                }
                else
                {
                    item.Name = $" {item.Name} | {CalvoVia.Functions.EnumUtils.FirstName(item.Type)}";
                }

                ItemsCount += CountWithChildren(item);

            }

            tbTitle.Text = "ImportItem".GetLocalized();
            ThemeItems = _list;
            tree.ItemsSource = _list;
            spExport.Visibility = Visibility.Collapsed;
            spImport.Visibility = Visibility.Visible;
            cmbOpenAfterImport.Visibility = Visibility.Visible;
            spMail.Visibility = Visibility.Collapsed;

            // RetainHierarchy starts false and changes only through these two handlers.
            cmbRetain.Checked += CmbRetain_Checked;
            cmbRetain.Unchecked += CmbRetain_Unchecked;

            // With one node there is no hierarchy to keep, so the retain option is hidden and the
            // root is disabled.
            if (ItemsCount == 1)
            {
                ThemeItems[0].IsEnabled = false;
                cmbRetain.Visibility = Visibility.Collapsed;
            }

            // Show a warning if file comes from a different database
            string[] lines = readme.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            // Lines are split on CR and LF with empty ones dropped, then each line is split on
            // '='. Parsing stops at the first line that does not give exactly two parts, so later
            // keys are lost. A repeated key makes Add throw.
            keyValues = new Dictionary<string, string>();

            foreach (string line in lines)
            {
                string[] keyValue = line.Split('=');
                if (keyValue.Length != 2)
                {
                    break;
                }
                keyValues.Add(keyValue[0], keyValue[1]);
            }
            // The warning shows only when the key is present and differs from the connected
            // database name by ordinal, case-sensitive comparison.
            if (keyValues.TryGetValue("DatabaseName", out string databaseName) && !databaseName.Equals(wcfConnector.DatabaseName))
            {
                tbError.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Builds text in the same one-pair-per-line "key=value" form that the import constructor
        /// parses; its DatabaseName line is what triggers the warning there. Date and time use the
        /// current culture's short formats. With no connector, User and DatabaseName are left
        /// empty. Names are the labelled ones, including the " | type" suffix.
        /// </summary>
        public string CreateReadme(string themeCaption)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine($"Date={DateTime.Now.ToShortDateString()}");
            stringBuilder.AppendLine($"Time={DateTime.Now.ToShortTimeString()}");
            stringBuilder.AppendLine($"User={wcfConnector?.User}");
            stringBuilder.AppendLine($"Theme={themeCaption}");
            stringBuilder.AppendLine($"DatabaseName={wcfConnector?.DatabaseName}");

            var existingThemeItems = new List<string>();
            foreach (var item in ThemeItems)
            {
                TraverseLanravanThemeItems(item, existingThemeItems);
            }

            // All names go on one line joined by ", ", so the readme stays one pair per line.
            stringBuilder.AppendLine($"ThemeItem={string.Join(", ", existingThemeItems)}");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Walks depth-first, parent before children, appending each Name. A null item or list
        /// leaves the list unchanged, but every Children list reached must be non-null.
        /// </summary>
        public static void TraverseLanravanThemeItems(ThemeItem item, List<string> allNames)
        {
            if (allNames == null || item == null)
            {
                return;
            }

            allNames.Add(item.Name);

            // Recursively process children
            foreach (var child in item.Children)
            {
                TraverseLanravanThemeItems(child, allNames);
            }
        }

        /// <summary>
        /// Returns the node itself plus all descendants, 0 for null, and treats null Children as
        /// none. For example, a root with two children, one of which has a child, gives 4.
        /// </summary>
        private int CountWithChildren(ThemeItem item)
        {
            int count = 0;

            // Count the current LanravanThemeItem
            if (item != null)
            {
                // Recursively count all child items
                if (item.Children?.Count > 0)
                {
                    foreach (var child in item.Children)
                    {
                        count += CountWithChildren(child);
                    }
                }

                return count += 1; // Include the current item itself
            }

            return count;
        }

        #endregion

        #region Export
        /// <summary>
        /// Rebuilt on every read as a parent-before-children list of all nodes; it does not filter
        /// by IsChecked.
        /// </summary>
        public List<ThemeItem> PlainThemeItems => plainThemeItems(ThemeItems);

        /// <summary>
        /// Item order matches a depth-first walk, so a parent always comes before its descendants.
        /// </summary>
        private List<ThemeItem> plainThemeItems(List<ThemeItem> listIn)
        {
            List<ThemeItem> list = new List<ThemeItem>();
            foreach (ThemeItem item in listIn)
            {
                list.Add(item);
                if ((item.Children?.Count > 0))
                    list.AddRange(plainThemeItems(item.Children));
            }
            return list;
        }

        /// <summary>
        /// Export mode; the tree is copied from actThemeItem, so later edits to it do not show
        /// here.
        /// </summary>
        public SelectThemeItems4Export(LanravanThemeItem actThemeItem, IDialogService _dialogService)
        {
            InitializeComponent();

            dialogService = _dialogService;
            wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;

            // CanExec is called on demand, so it sees the current path and mail state each time.
            CanExecuteOkFunc = delegate
            {
                return CanExec();
            };

            // The root keeps its plain caption here, and its FullPath stays empty; its label is
            // added after the children are attached.
            var ti = new ThemeItem(actThemeItem);
            ThemeItems = new List<ThemeItem> { ti };
            ItemsCount = 1;
            tbTitle.Text = "ExportItem".GetLocalized();
            DoAbort = false;
            lblExportFile.Content = "ExportFile".GetLocalized();


            // First-level children get the root caption as FullPath and the root id as ParentID,
            // and each one adds 1 to ItemsCount.
            foreach (var item in actThemeItem.Children)
            {
                ThemeItem ti_child;
                if (item.Children.Count > 0)
                    ti_child = new ThemeItem(item) { Name = $" {item.Caption} | {CalvoVia.Functions.EnumUtils.FirstName(item.Type)} | Count: {item.Children.Count}", FullPath = actThemeItem.Caption, ParentID = actThemeItem.ResourceID };
                else
                    ti_child = new ThemeItem(item) { Name = $" {item.Caption} | {CalvoVia.Functions.EnumUtils.FirstName(item.Type)}", FullPath = actThemeItem.Caption, ParentID = actThemeItem.ResourceID };
                ti.Children.Add(ti_child);
                ItemsCount++;
                if (item.Children.Count > 0)
                {
                    AddChilds(item, ti_child, item.ResourceID);
                }
            }

            // Done after the loop, so Count is the number of direct children attached.
            if (ti.Children.Count > 0)
            {
                ti.Name = $" {ti.Name} | {CalvoVia.Functions.EnumUtils.FirstName(ti.Type)} | Count: {ti.Children.Count}";
            }
            else
            {
                ti.Name = $" {ti.Name} | {CalvoVia.Functions.EnumUtils.FirstName(ti.Type)}";
            }

            tree.ItemsSource = ThemeItems;
            spExport.Visibility = Visibility.Visible;
            spImport.Visibility = Visibility.Collapsed;
            cmbOpenAfterImport.Visibility = Visibility.Collapsed;
            spMail.Visibility = Visibility.Collapsed;

            // The mail section appears only when the user has an address, is allowed to mail
            // (AllowMailSystem or admin) and SMTP settings are defined. In that case MailAdresses
            // collects every user with a non-empty email.
            if (wcfConnector != null && wcfConnector.ExtendedUserInfos != null && wcfConnector.ExtendedUserInfos.UserInfos != null)
            {
                EmailAdress = wcfConnector.ExtendedUserInfos.UserInfos.EmailAdress;
                if (!string.IsNullOrEmpty(EmailAdress))
                {
                    if (wcfConnector.ExtendedUserInfos.UserInfos.AllowMailSystem || wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin)
                    {
                        if (SmtpClass.IsDefined(wcfConnector.StarGenSettings))
                        {
                            tbMail.Text = EmailAdress + ";";
                            spMail.Visibility = Visibility.Visible;
                            MailAdresses = new List<string>();

                            foreach (User user in wcfConnector.ExtendedUserInfos.MetaData.Users)
                                if (!string.IsNullOrEmpty(user.Email))
                                    MailAdresses.Add(user.Email);
                        }
                    }
                }

                // Attached whenever user infos are present, independent of whether the mail
                // section was shown.
                tbMail.TextChanged += EmailTextBox_TextChanged;
            }

            // A single item skips selection: the root is disabled and the save dialog opens at
            // once by raising the button click. Cancelling it sets DoAbort.
            if (ItemsCount == 1)
            {
                ThemeItems[0].IsEnabled = false;
                btnGetDirectory.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, btnGetDirectory));
            }
        }

        /// <summary>
        /// For example, with mailing unchecked and Path2Export null, the null-conditional length
        /// compares as false, so OK is disabled until a file is chosen.
        /// </summary>
        private bool CanExec()
        {
            // If email address is needed and empty, disable OK button
            if (SendTreeZipViaMail && string.IsNullOrEmpty(EmailAdress))
            {
                return false;
            }

            return Path2Export?.Length > 0;
        }

        /// <summary>
        /// FullPath grows by one caption per level. Root "A", child "B" and grandchild "C" give C
        /// the FullPath "A/B". ParentID is the id of the direct parent. Labels at this depth say
        /// "Files:" where the first level says "Count:".
        /// </summary>
        private void AddChilds(LanravanThemeItem actThemeItem, ThemeItem childs, string ParentID)
        {
            foreach (LanravanThemeItem item in actThemeItem.Children)
            {
                ThemeItem ti_child;
                if (item.Children.Count > 0)
                    ti_child = new ThemeItem(item) { Name = $" {item.Caption} | {CalvoVia.Functions.EnumUtils.FirstName(item.Type)} | Files: {item.Children.Count}", FullPath = childs.FullPath + "/" + actThemeItem.Caption, ParentID = actThemeItem.ResourceID };
                else
                    ti_child = new ThemeItem(item) { Name = $" {item.Caption} | {CalvoVia.Functions.EnumUtils.FirstName(item.Type)}", FullPath = childs.FullPath + "/" + actThemeItem.Caption, ParentID = actThemeItem.ResourceID };
                childs.Children.Add(ti_child);
                ItemsCount++;
                if (item.Children.Count > 0)
                {
                    AddChilds(item, ti_child, actThemeItem.ResourceID);
                }
            }
        }
        #endregion

        #region events
        private void BtnGetDirectory_Click(object sender, RoutedEventArgs e)
        {
            // A path already in the box is offered again as the suggested file name.
            var tmpName = tbPath.Text;

            if (string.IsNullOrEmpty(tmpName))
            {
                // The default name is stamped to the minute, for example
                // LANRAVAN.starlight+_Export_20240131_0915.TreeZip.
                var now = DateTime.Now.ToString("yyyyMMdd_HHmm");
                tmpName = "LANRAVAN.starlight+_Export_" + now + ".TreeZip";
            }

            var saveFileDialog = new SaveFileDialog
            {
                Filter = "Export (*.TreeZip)|*.TreeZip",
                FileName = tmpName
            };

            // ShowDialog returns bool?, so null and false both count as cancel.
            if (saveFileDialog.ShowDialog() == true)
            {
                Path2Export = tbPath.Text = saveFileDialog.FileName;
            }
            else
            {
                DoAbort = true;
            }
        }

        private void btnInfo_Click(object sender, RoutedEventArgs e)
        {
            // The result is discarded, so the handler returns without waiting for the dialog.
            _ = dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = readme,
                DialogType = DialogType.MessageBoxTypeOKOnly,
                DialogIcon = DialogIcon.Info,
                Width = 400,
                CanDownSize = false
            });
        }

        private void CmbRetain_Unchecked(object sender, RoutedEventArgs e)
        {
            RetainHierarchy = false;
        }

        private void CmbRetain_Checked(object sender, RoutedEventArgs e)
        {
            RetainHierarchy = true;
        }

        private void cmbOpenAfterImport_Checked(object sender, RoutedEventArgs e)
        {
            OpenDocumentAfterImport = true;
        }

        private void cmbOpenAfterImport_Unchecked(object sender, RoutedEventArgs e)
        {
            OpenDocumentAfterImport = false;
        }

        private void cmbSendViaMail_Checked(object sender, RoutedEventArgs e)
        {
            SendTreeZipViaMail = true;
            tbMail.IsEnabled = true;
        }

        private void cmbSendViaMail_Unchecked(object sender, RoutedEventArgs e)
        {
            SendTreeZipViaMail = false;
            tbMail.IsEnabled = false;
        }

        /// <summary>
        /// Keeps EmailAdress equal to the box text, the same as the autocomplete handler does.
        /// </summary>
        private void tbMail_TextChanged(object sender, TextChangedEventArgs e)
        {
            EmailAdress = tbMail.Text;
        }

        private void EmailTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            EmailAdress = tbMail.Text;
            string inputText = tbMail.Text;
            string lastInput = inputText.Split(';').Last().Trim();
            List<string> validEmails = MailAdresses.Where(email => email.StartsWith(lastInput, StringComparison.OrdinalIgnoreCase)).ToList();

            if (validEmails.Any() && !string.IsNullOrEmpty(lastInput))
            {
                SuggestionsListBox.ItemsSource = validEmails;
                SuggestionsListBox.Visibility = Visibility.Visible;
            }
            else
            {
                SuggestionsListBox.Visibility = Visibility.Collapsed;
            }
        }

        private void SuggestionsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SuggestionsListBox.SelectedItem is string selectedEmail)
            {
                AddEmailToTextBox(selectedEmail);
            }
        }

        private void EmailTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and Tab are taken only when a suggestion is selected; otherwise they keep
            // their normal behaviour.
            if ((e.Key == Key.Enter || e.Key == Key.Tab) && SuggestionsListBox.Items.Count > 0)
            {
                if (SuggestionsListBox.SelectedItem is string selectedEmail)
                {
                    AddEmailToTextBox(selectedEmail);
                    e.Handled = true; // Prevent further handling of the key event
                }
            }
        }

        private void AddEmailToTextBox(string email)
        {
            // Get the current input text
            string[] emails = tbMail.Text.Split(';');

            // Replace the last partial input with the full matching email
            emails[emails.Length - 1] = email;

            // Reconstruct the text by joining the emails with ';' and adding an extra ';' at the end
            tbMail.Text = string.Join(";", emails) + ";";

            // Move the caret (cursor) to the end
            tbMail.CaretIndex = tbMail.Text.Length;

            tbMail.Text.Replace(";;", ";");

            // Set focus immediately after text change to reduce the delay
            tbMail.Focus();

            // Optionally, scroll to the end of the text in the TextBox
            tbMail.ScrollToEnd();

            // Ensure the TextBox is visible to the user, if needed
            tbMail.BringIntoView();

            // Hidden explicitly as well, in case the TextChanged pass left it open.
            SuggestionsListBox.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The picker starts from the current addresses, split on ';', trimmed and with empties
        /// dropped. On Yes the box is replaced by the picked list joined with ';' and no trailing
        /// separator. Without known addresses, only a warning is shown.
        /// </summary>
        private async void btnEmail_Click(object sender, RoutedEventArgs e)
        {
            if (MailAdresses != null && MailAdresses.Any())
            {
                var placeHolderDialog = new EmailAdresses();
                string[] mail = tbMail.Text.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(email => email.Trim()).Where(email => !string.IsNullOrEmpty(email)).ToArray();
                placeHolderDialog.Init(MailAdresses, mail);

                if (await dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = placeHolderDialog,
                    DialogType = DialogType.MessageBoxTypeOKCancel,
                    Height = 500,
                    Width = 300,
                    CanMaximize = false,
                    CanResize = false,
                }) == DialogResult.Yes)
                {
                    List<string> newMailList = placeHolderDialog.GetData();
                    tbMail.Text = string.Join(";", newMailList);
                    tbMail.Text.Replace(";;", ";");
                }
            }
            else
            {
                _ = dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = "NoMailAdressesAvailable".GetLocalized(),
                    DialogType = DialogType.MessageBoxTypeOKOnly,
                    DialogIcon = DialogIcon.Warning,
                    Width = 400,
                    CanDownSize = false
                });
            }
        }
        #endregion

        #region ThemeItem
        /// <summary>
        /// Children is excluded from XML serialization, so a serialized node carries no subtree;
        /// its place in the tree is kept only through ParentID and FullPath. The parameterless
        /// constructor leaves IsChecked and FileNames null.
        /// </summary>
        [Serializable]
        public class ThemeItem
        {
            public string Name { get; set; }
            public string ResourceID { get; set; }
            public string ParentID { get; set; }
            public ELanravanThemeItemType Type { get; set; }
            public EStarUserRights UserRights { get; set; }
            public string FullPath { get; set; }
            public bool IsSelected { get; set; }
            public string OriginaleName { get; set; }

            public bool? IsChecked { get; set; }

            public bool IsInitiallySelected { get; set; }

            [System.Xml.Serialization.XmlIgnore]
            public string ToolTip { get; set; }

            [System.Xml.Serialization.XmlIgnore]
            public Visibility IsVisible { get; set; }
            [System.Xml.Serialization.XmlIgnore]
            public bool IsEnabled { get; set; }

            [System.Xml.Serialization.XmlIgnore]
            public List<ThemeItem> Children { get; set; }

            public List<string> FileNames { get; set; }

            public ThemeItem()
            {
                Children = new List<ThemeItem>();
                IsEnabled = true;
            }

            /// <summary>
            /// Name and OriginaleName both start as the caption, and the labelled Name is assigned
            /// later by callers. Children start empty and are filled by the export constructor and
            /// AddChilds.
            /// </summary>
            public ThemeItem(LanravanThemeItem item)
            {
                IsChecked = true;
                IsEnabled = true;
                ResourceID = item.ResourceID;
                Type = item.Type;
                Name =
                OriginaleName = item.Caption;
                Children = new List<ThemeItem>();
                FileNames = new List<string>();
                FullPath = string.Empty;
                UserRights = item.UserRights;
            }
        }
        #endregion
    }
}
