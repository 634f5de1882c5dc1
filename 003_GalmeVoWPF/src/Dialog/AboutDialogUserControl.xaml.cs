/*
 * Backs an about dialog that shows build and version data, the Windows user, several folder and
 * file paths, and the state of an add-in found through the current user's registry, and lets the
 * user open, copy or delete these items. Init fills the text blocks when the control is built and
 * again after the COM add-in is re-enabled, so it first resets the colour it may later turn red.
 * The log-level combo box uses index 0 for logging off and 1 to 5 for DEBUG, INFO, WARN, ERROR and
 * FATAL, as GetCurrentLogLevel computes them. A level change goes through
 * ModifyAndCreateLog4NetFile, which rewrites a config file next to the assembly and reloads
 * log4net from it. Confirmations and messages go through an IDialogService that is resolved lazily
 * from the Unity container.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Media;
using log4net;
using System.IO;
using System.Security.Principal;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using GalmeVo.WPF.Services;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using Unity;

namespace GalmeVo.WPF.Dialog
{
    /// <summary>
    /// Interaktionslogik für AboutDialogUserControl.xaml
    /// </summary>
    public partial class AboutDialogUserControl
    {
        /// <summary>
        /// Shared logger whose IsDebugEnabled, IsInfoEnabled and similar checks are read to find
        /// the effective log level for the combo box.
        /// </summary>
        private static readonly ILog log =
                       LogManager.GetLogger(typeof(App));

        /// <summary>
        /// Backing field for DialogService; it stays null until the property is first read.
        /// </summary>
        private IDialogService _dialogService;
        /// <summary>
        /// Set to true only after the user confirms deleting the settings file in
        /// hpRemoveSettings_Click, so the code that hosts the dialog can react once it closes.
        /// </summary>
        public bool AuthRemoved { get; set; }

        /// <summary>
        /// Helper Tool
        /// </summary>
        private string fileLanravanSupportHelper = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LanravanSupportHelper.exe");

        public AboutDialogUserControl()
        {
            // The named elements from the XAML must exist before Init writes to them, so this call
            // has to come first.
            InitializeComponent();

            Init();
        }

        private void Init()
        {
            // Resets the version colour to black because Init runs again after the add-in is
            // re-enabled, and a red colour from an earlier run would otherwise stay.
            tbXylonaVersion.Foreground = (Brush)new BrushConverter().ConvertFrom("#000000");

            this.tbVersion.Text = String.Format("{0} [{1}]",
                ConnectionHelper.ConnectionProductVersion,
                ConnectionHelper.ConnectionFileVersion);

            this.tbPath.Text = Path.GetTempPath();

            this.tbWorking.Text = AppDomain.CurrentDomain.BaseDirectory;

            // Shows the full path of the Auth.cfg file, not its folder; open4_Click and
            // hpRemoveSettings_Click check this path with File.Exists.
            this.tbSettings.Text = Path.Combine(ProtectedAuthConfigService.AppDataLanravanFolderPath, "Auth.cfg");

            this.tbImages.Text = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images");

            this.tbCache.Text = ProtectedAuthConfigService.AppDataCacheFolderPath;

            // The explorer and delete links for the cache are only usable when the cache folder
            // exists at this moment; hpRemoveCache_Click updates the explorer link again after a
            // delete.
            this.llExplorerCache.IsEnabled = Directory.Exists(this.tbCache.Text);
            this.llDeleteCache.IsEnabled = Directory.Exists(this.tbCache.Text);
            this.btnLanravanSupportHelper.IsEnabled = File.Exists(fileLanravanSupportHelper);

            // Must run before the add-in checks because it also fills tbLogFile and can create the
            // log4net config file.
            InitLogLevel();
            tbWindowsUser.Text = GetDomainAndUser();

            // The result is either a folder path or a localized "not installed" text; neither text
            // is a real folder, so both fall through to the else branch below.
            string strXylona = GetCurrentXylonaPath();
            string version = string.Empty;
            if (Directory.Exists(strXylona))
            {
                string errItems = string.Empty;

                string dllPath = Path.Combine(strXylona, "mikbisxlr.dll");
                // A missing DLL leaves the version info null, so the version text is empty and the
                // next check marks the version red.
                FileVersionInfo myFileVersionInfo = File.Exists(dllPath) ? FileVersionInfo.GetVersionInfo(dllPath) : null;
                version = string.Format("{0}", myFileVersionInfo?.ProductVersion);

                if (myFileVersionInfo?.ProductVersion == null || !ConnectionHelper.ConnectionProductVersion.StartsWith(myFileVersionInfo.ProductVersion))
                {
                    tbXylonaVersion.Foreground = (Brush)new BrushConverter().ConvertFrom("#FF0000");
                    errItems += ResourceExtensions.GetLocalized("WrongXylonaVersion");
                    errItems += Environment.NewLine;
                }

                // A false argument reads the current-user registry key; true is returned only when
                // its load-behavior value is "2".
                if (GetComAndAdxAddInStatus(false))
                {
                    tbXylonaVersion.Foreground = (Brush)new BrushConverter().ConvertFrom("#FF0000");
                    errItems += ResourceExtensions.GetLocalized("ComAddInDisabled");
                    errItems += Environment.NewLine;

                    // Shows the link that lets the user re-enable the COM add-in through
                    // enableComAddin_Click.
                    tbActCom.Visibility = Visibility.Visible;
                }

                // A true argument reads the same add-in key under the local-machine hive instead
                // of the current user.
                if (GetComAndAdxAddInStatus(true))
                {
                    tbXylonaVersion.Foreground = (Brush)new BrushConverter().ConvertFrom("#FF0000");
                    errItems += ResourceExtensions.GetLocalized("AdxAddInDisabled");
                }

                // Error messages build up in errItems, one per line, so a tooltip can list a
                // version mismatch together with both add-in errors.
                if (!string.IsNullOrEmpty(errItems))
                {
                    ToolTipService.SetToolTip(tbXylonaVersion, errItems);
                }
                else
                {
                    // Clears any tooltip left from an earlier Init run, because an unchanged
                    // tooltip would still show errors that are gone.
                    ToolTipService.SetToolTip(tbXylonaVersion, string.Empty);
                }

                tbXylona.Text = string.Format("{0}", strXylona);
                // The registry is read again here rather than reusing the earlier results, so the
                // text and the colour each come from their own read.
                tbXylonaVersion.Text = string.Format("{0} {1}", version, GetComAndAdxAddInStatus(false) ? "- COM: Error" : "");

                if (GetComAndAdxAddInStatus(true))
                {
                    tbXylonaVersion.Text += " - Adx: Error";
                }
            }
            else
            {
                // A missing path is still shown, and the tooltip says that it was not found.
                tbXylona.Text = string.Format("{0}", strXylona);
                tbXylona.Foreground = (Brush)new BrushConverter().ConvertFrom("#FF0000");
                ToolTipService.SetToolTip(tbXylona, ResourceExtensions.GetLocalized("PathNotFound"));
                tbXylonaVersion.Text = "-";
            }

            this.llExplorerXylona.IsEnabled = Directory.Exists(strXylona);

            // The localized "not installed" text is never a folder, so this repeats the result of
            // the check above for that text.
            if (tbXylona.Text.Equals(ResourceExtensions.GetLocalized("NotInstalled")))
            {
                this.llExplorerXylona.IsEnabled = false;
            }

            // This repeats the earlier check on the helper executable, so a second Init run picks
            // up a helper that was added or removed in the meantime.
            this.btnLanravanSupportHelper.IsEnabled = File.Exists(fileLanravanSupportHelper);
        }

        private string GetDomainAndUser()
        {
            return WindowsIdentity.GetCurrent().Name;
        }

        private string GetInventoryReport()
        {
            // CodeBase is a file URI, so it is unescaped and its directory taken to get the folder
            // of the running assembly as a local path.
            var dir = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            var path = Path.GetDirectoryName(Uri.UnescapeDataString(dir.Path));
            // Finds the first "RUN" anywhere in the path, even inside a longer folder name. For
            // example, "C:\src\RUN\bin" gives index 7 and the result
            // "C:\src\GalmeVo.WPF\Assets\..."; a path without it gets "Assets" right next to the
            // assembly folder.
            int iPos = path.IndexOf("RUN");
            if (iPos == -1)
                return path + "\\Assets\\Third_party_components_LANRAVAN.starlight+_1.X.pdf";
            else
                return path.Substring(0, iPos) + "GalmeVo.WPF\\Assets\\Third_party_components_LANRAVAN.starlight+_1.X.pdf";
        }

        private string GetLogfile()
        {
            // Reads the first FileAppender on the root logger of the default log4net repository.
            Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();

            FileAppender fileAppender = hierarchy.Root.Appenders.OfType<FileAppender>().FirstOrDefault();

            // With no file appender the root level is forced to Off, so GetCurrentLogLevel and
            // InitLogLevel then see logging as disabled.
            if (fileAppender == null)
            {
                hierarchy.Root.Level = log4net.Core.Level.Off;
            }

            // The appender file path is returned only when logging is not Off; otherwise the
            // localized "logging not enabled" text is returned, and InitLogLevel compares against
            // that exact text.
            if (fileAppender != null && !string.IsNullOrEmpty(fileAppender.File) && hierarchy.Root.Level != log4net.Core.Level.Off)
            {
                return fileAppender.File;
            }
            else
            {
                return ResourceExtensions.GetLocalized("LoggingNotEnabled");
            }
        }

        /// <summary>
        /// Frägt den aktuell hinterlegten Xylona Pfad ab
        /// </summary>
        private string GetCurrentXylonaPath()
        {
            // Without a registered Excel.Application ProgID there is no registry to search, so a
            // localized message is returned in place of a path.
            if (Type.GetTypeFromProgID("Excel.Application") == null)
            {
                return ResourceExtensions.GetLocalized("NotInstalledExcel");
            }

            string myXylonaPath = "";
            try
            {
                // Tries the Options key for version 16.0, then 15.0, then 14.0, and uses the first
                // one found.
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\16.0\Excel\Options");
                if (rk == null)
                {
                    rk = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\15.0\Excel\Options");
                    if (rk == null)
                    {
                        rk = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\14.0\Excel\Options");
                    }
                }

                if (rk != null)
                {
                    // Looks for the first value whose name starts with "open" (case ignored) and
                    // whose data mentions the loader; the search stops at the first match.
                    foreach (string valuename in rk.GetValueNames())
                    {
                        if (valuename.ToLower().StartsWith("open"))
                        {
                            string value = rk.GetValue(valuename).ToString();
                            if (value != null && value.ToLower().Contains("adxloader"))
                            {
                                myXylonaPath = value;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // An empty result, caused by no key, no matching value or any exception swallowed
            // above, becomes the localized "NotInstalled" text that Init checks for.
            if (!string.IsNullOrEmpty(myXylonaPath))
            {
                // Strips the switch, the loader file names and the quotes to leave the folder. For
                // example, "/R \"C:\\X\\adxloader64.SyreVoXLR.dll\"" becomes "C:\\X\\".
                myXylonaPath = myXylonaPath.Replace(@"/R", @"");
                myXylonaPath = myXylonaPath.Replace(@"adxloader64.SyreVoXLR.dll", @"");
                myXylonaPath = myXylonaPath.Replace(@"adxloader.SyreVoXLR.dll", @"");
                myXylonaPath = myXylonaPath.Replace(@"""", @"");

                // Trim removes the space left after the switch was stripped.
                return myXylonaPath.Trim();
            }
            else
            {
                return ResourceExtensions.GetLocalized("NotInstalled");
            }
        }

        /// <summary>
        /// https://docs.microsoft.com/en-us/office/client-developer/integration/how-to-programmatically-load-and-unload-add-ins
        /// </summary>
        private bool GetComAndAdxAddInStatus(bool isAdx)
        {
            // Every failure, such as a missing key or value data that cannot be read, ends in the
            // catch and gives false.
            try
            {
                // Opens the current-user key first and replaces it with the local-machine key when
                // isAdx is true.
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\Excel\Addins\SyreVoXLR.AddinModule");
                if (isAdx)
                    rk = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Office\Excel\Addins\SyreVoXLR.AddinModule");

                if (rk != null)
                {
                    foreach (string valuename in rk.GetValueNames())
                    {
                        // The value name is matched by prefix with case ignored, and the first
                        // value whose data is "2" or "3" decides the result.
                        if (valuename.ToLower().StartsWith("loadbehavior"))
                        {
                            string value = rk.GetValue(valuename).ToString();
                            // "2" returns true, which Init treats as the add-in being in error;
                            // "3" returns false, as does any other value or no value at all.
                            if (value != null && value.Equals("2"))
                            {
                                return true;
                            }
                            else if (value != null && value.Equals("3"))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        private bool EnableComAddInStatus()
        {
            try
            {
                // Opens the current-user add-in key for writing; if the key is missing, nothing is
                // written.
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\Excel\Addins\SyreVoXLR.AddinModule", true))
                {
                    if (rk != null)
                    {
                        // Writes 3 as a number, which GetComAndAdxAddInStatus then reads back
                        // through ToString as "3" and reports as no error.
                        rk.SetValue("loadbehavior", 3);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are shown to the user instead of being thrown; the false return value
                // is not used by enableComAddin_Click.
                MessageBox.Show("Error EnableComAddInStatus: " + ex.Message);
            }

            return false;
        }

        private void LinkClick(object sender, RoutedEventArgs e)
        {
            string inventoryReport = GetInventoryReport();
            // The path is quoted so that spaces and the '+' in the PDF file name reach
            // explorer.exe as one argument.
            var helperProcess = new ProcessStartInfo { FileName = "explorer.exe", Arguments = "\"" + inventoryReport + "\"", UseShellExecute = true };
            Process.Start(helperProcess);
        }

        private void lanravanDeLnk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opening a URL with shell execution hands it to the default browser, and any
                // failure is ignored.
                string strLink = "https://www.vendor.example";
                ProcessStartInfo startInfo = new() { UseShellExecute = true, FileName = strLink };
                Process.Start(startInfo);
            }
            catch (Exception)
            {

            }
        }

        private void community4u_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same pattern as lanravanDeLnk_Click: the shell opens the link, and exceptions
                // are swallowed.
                string strLink = "https://community.vendor.example";
                ProcessStartInfo startInfo = new() { UseShellExecute = true, FileName = strLink };
                Process.Start(startInfo);
            }
            catch (Exception)
            {
            }
        }

        private void CopyBuildToClipboard_Click(object sender, RoutedEventArgs e)
        {
            // Copies the same "product [file]" text that Init wrote, then swaps the copy prompt
            // for the copied confirmation.
            System.Windows.Clipboard.SetText(this.tbVersion.Text);

            this.tbCopied.Visibility = Visibility.Visible;
            this.tbCopyVersion.Visibility = Visibility.Hidden;
        }

        private void CopyUserClipboard_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Clipboard.SetText(this.tbWindowsUser.Text);

            this.tbCopiedUser.Visibility = Visibility.Visible;
            this.tbCopyUser.Visibility = Visibility.Hidden;
        }

        private void open2_Click(object sender, RoutedEventArgs e)
        {
            // Each open handler checks that its path exists right before opening it, because the
            // path may have been deleted since Init ran.
            if (!string.IsNullOrEmpty(this.tbPath.Text) && Directory.Exists(tbPath.Text))
            {
                ProcessStart(tbPath.Text);
            }
        }

        private void open3_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.tbWorking.Text) && Directory.Exists(tbWorking.Text))
            {
                ProcessStart(tbWorking.Text);
            }
        }

        private void open4_Click(object sender, RoutedEventArgs e)
        {
            // The settings entry is a file, so it is checked with File.Exists and opened with the
            // app the shell associates with it.
            if (!string.IsNullOrEmpty(this.tbSettings.Text) && File.Exists(tbSettings.Text))
            {
                ProcessStart(tbSettings.Text);
            }
        }

        private void open8_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.tbCache.Text) && Directory.Exists(tbCache.Text))
            {
                ProcessStart(tbCache.Text);
            }
        }

        private void open5_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.tbImages.Text) && Directory.Exists(tbImages.Text))
            {
                ProcessStart(tbImages.Text);
            }
        }

        private void open6_Click(object sender, RoutedEventArgs e)
        {
            // tbLogFile may hold the localized "logging not enabled" text, which is not a file, so
            // this check prevents trying to open it.
            if (!string.IsNullOrEmpty(this.tbLogFile.Text) && File.Exists(tbLogFile.Text))
            {
                ProcessStart(tbLogFile.Text);
            }
        }

        private void open7_Click(object sender, RoutedEventArgs e)
        {
            // tbXylona may hold a localized "not installed" text, which fails Directory.Exists, so
            // nothing opens in that case.
            if (!string.IsNullOrEmpty(this.tbXylona.Text) && Directory.Exists(tbXylona.Text))
            {
                ProcessStart(tbXylona.Text);
            }
        }

        Process ProcessStart(string filenameIn)
        {
            // Shell execution opens folders in the file manager and files with their associated
            // program.
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                UseShellExecute = true,
                FileName = filenameIn,
            };

            return Process.Start(startInfo);
        }

        private static bool IsDirectoryWritable(string path)
        {
            // A missing folder counts as not writable without trying to write.
            if (!Directory.Exists(path)) return false;
            try
            {
                // Creates a file with a random name using CreateNew, so no existing file is
                // touched; DeleteOnClose removes it when the stream is disposed. Any exception
                // here makes the method return false.
                using (FileStream fs = new FileStream(Path.Combine(path, Path.GetRandomFileName()),
                    FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose))
                {
                    fs.WriteByte(0);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private async void CbLogLevel_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler also runs with no added items; in that case it skips the level logic and
            // only refreshes the log file display at the end.
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                // The log4net config is written next to the assembly, so a level change is only
                // offered when that folder is writable.
                if (IsDirectoryWritable(Log4NetUtils.AssemblyLoadDirectory))
                {
                    var idx = cbLogLevel.SelectedIndex;
                    ComboBoxItem item = idx >= 0 ? cbLogLevel.Items[idx] as ComboBoxItem : null;
                    Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();

                    // Index 0, or an item that is not a ComboBoxItem, means turning logging off
                    // after the user confirms.
                    if (idx == 0 || item == null)
                    {
                        if (await DialogService.ShowContentDialogWithResultAsync(ResourceExtensions.GetLocalized("SetToDeactivated"), "", ResourceExtensions.GetLocalized("Continue"), ResourceExtensions.GetLocalized("cancel"), 500, 300) == DialogResult.Yes)
                        {
                            ModifyAndCreateLog4NetFile("OFF");
                        }
                        else
                        {
                            // Setting SelectedIndex raises SelectionChanged again, so the handler
                            // is detached while the previous level is restored; otherwise this
                            // method would run again and show a second dialog.
                            cbLogLevel.SelectionChanged -= CbLogLevel_OnSelectionChanged;
                            cbLogLevel.SelectedIndex = GetCurrentLogLevel();
                            cbLogLevel.SelectionChanged += CbLogLevel_OnSelectionChanged;
                        }
                    }
                    else if (idx > 0 && !object.Equals(item.Tag, hierarchy.Root.Level.Name))
                    {
                        // The prompt text differs depending on whether logging is currently off
                        // (level 0) or is being changed from another level.
                        string msgChange = (GetCurrentLogLevel() == 0) ? ResourceExtensions.GetLocalized("ActivateLogLevel") : ResourceExtensions.GetLocalized("ChangeLogLevel");
                        if (await DialogService.ShowContentDialogWithResultAsync(msgChange, "LANRAVAN.starlight+", ResourceExtensions.GetLocalized("Continue"), ResourceExtensions.GetLocalized("cancel"), 500, 300) == DialogResult.Yes)
                        {
                            ModifyAndCreateLog4NetFile(item.Tag as string);
                        }
                        else
                        {
                            cbLogLevel.SelectionChanged -= CbLogLevel_OnSelectionChanged;
                            cbLogLevel.SelectedIndex = GetCurrentLogLevel();
                            cbLogLevel.SelectionChanged += CbLogLevel_OnSelectionChanged;
                        }
                    }
                }
                else
                {
                    await DialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("NoDirWriteAccess"), "OK", "LANRAVAN.starlight+", 500, 300);
                }
            }

            // Runs after every selection change, so the log path text and the editor link show the
            // configuration as it is after any reload.
            string fileNameLog = GetLogfile();
            this.llEditor.IsEnabled = File.Exists(fileNameLog) ? true : false;
            this.tbLogFile.Text = fileNameLog;
        }

        private int GetCurrentLogLevel()
        {
            // The checks go from most to least detailed. For example, with the root level at WARN,
            // Debug and Info are off and Warn is on, giving 3; with nothing enabled, the result is
            // 0.
            if (log.IsDebugEnabled)
                return 1;
            if (log.IsInfoEnabled)
                return 2;
            if (log.IsWarnEnabled)
                return 3;
            if (log.IsErrorEnabled)
                return 4;
            if (log.IsFatalEnabled)
                return 5;

            return 0;
        }

        private void InitLogLevel()
        {
            // Detached so that the index set below does not open the confirmation dialogs in
            // CbLogLevel_OnSelectionChanged; it is attached again at the end.
            cbLogLevel.SelectionChanged -= CbLogLevel_OnSelectionChanged;

            string fileNameLog = GetLogfile();

            tbLogFile.Text = fileNameLog;

            // Logging counts as off when GetLogfile returned its localized marker text or an empty
            // path.
            if (fileNameLog == ResourceExtensions.GetLocalized("LoggingNotEnabled") || string.IsNullOrEmpty(fileNameLog))
            {
                cbLogLevel.SelectedIndex = 0;
            }
            else
            {
                if (log.IsDebugEnabled)
                {
                    cbLogLevel.SelectedIndex = 1;
                }
                else if (log.IsInfoEnabled)
                {
                    cbLogLevel.SelectedIndex = 2;
                }
                else if (log.IsWarnEnabled)
                {
                    cbLogLevel.SelectedIndex = 3;
                }
                else if (log.IsErrorEnabled)
                {
                    cbLogLevel.SelectedIndex = 4;
                }
                else if (log.IsFatalEnabled)
                {
                    cbLogLevel.SelectedIndex = 5;
                }
                else
                {
                    cbLogLevel.SelectedIndex = 0;
                }

                // If logging is on but the config file beside the assembly is missing, it is
                // created here from the current level, using the selected item's Tag as the level
                // name.
                string file = Path.Combine(Log4NetUtils.AssemblyLoadDirectory, "BrataTia.log4net");
                if (cbLogLevel.SelectedIndex > 0 && !System.IO.File.Exists(file))
                {
                    ComboBoxItem typeItem = cbLogLevel.SelectedItem as ComboBoxItem;
                    if (typeItem != null)
                    {
                        ModifyAndCreateLog4NetFile(typeItem.Tag as string);
                    }
                }
            }

            // The editor link is enabled only for a log file that already exists on disk.
            this.llEditor.IsEnabled = File.Exists(fileNameLog) ? true : false;

            cbLogLevel.SelectionChanged += CbLogLevel_OnSelectionChanged;
        }

        internal void ModifyAndCreateLog4NetFile(string levelIn)
        {
            // Uses three paths: the template next to the assembly, the target config next to it,
            // and a log file under the roaming application data folder.
            string fileNameTemplate = System.IO.Path.Combine(Log4NetUtils.AssemblyLoadDirectory, "BrataTiaCore.template.log4net");
            string fileNameLog = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LANRAVAN GmbH", "BrataTia", "Log", "BrataTia.log");

            string fileName = System.IO.Path.Combine(Log4NetUtils.AssemblyLoadDirectory, "BrataTia.log4net");

            // The level is passed in two argument positions, together with the log path, the
            // target config, the template and the file appender type.
            Log4NetUtils.SetLogLevel(levelIn, fileNameLog, fileName, fileNameTemplate, Log4NetUtils.EAppenderTypes.FileAppender, levelIn, true);

            // log4net is reconfigured only when the config file exists after the call;
            // ConfigureAndWatch also reloads it whenever the file changes later.
            if (System.IO.File.Exists(fileName))
            {
                log4net.Config.XmlConfigurator.ConfigureAndWatch(new System.IO.FileInfo(fileName));
            }
        }

        private async void hpRemoveCache_Click(object sender, RoutedEventArgs e)
        {
            // The delete is only offered when the cache folder exists, and only after the user
            // confirms.
            if (!string.IsNullOrEmpty(this.tbCache.Text) && Directory.Exists(tbCache.Text))
            {
                if (await DialogService.ShowContentDialogWithResultAsync(ResourceExtensions.GetLocalized("DeleteCacheMsg"), "", ResourceExtensions.GetLocalized("Remove"), ResourceExtensions.GetLocalized("cancel"), 500, 300) == DialogResult.Yes)
                {
                    try
                    {
                        // Deletes the folder recursively, including its contents.
                        System.IO.Directory.Delete(Path.Combine(tbCache.Text), true);

                        this.tbCacheDeleted.Visibility = Visibility.Visible;
                        this.llDeleteCache.Visibility = Visibility.Hidden;
                    }
                    catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                    {
                        log.Error("Deleting the cache folder failed", ex);
                        await DialogService.ShowInfoDialogAsync(ex.Message, "OK", "LANRAVAN.starlight+", 500, 300);
                    }
                }
            }

            // Refreshed in every case, so the explorer link is disabled once the folder is gone.
            this.llExplorerCache.IsEnabled = Directory.Exists(tbCache.Text);
        }

        public IDialogService DialogService
        {
            get
            {
                // The service is resolved from the shared container on first use and cached for
                // all later calls.
                if (_dialogService == null)
                {
                    _dialogService = StaticInstances.Container.Resolve<IDialogService>();
                }
                return _dialogService;
            }
        }

        private async void hpRemoveSettings_Click(object sender, RoutedEventArgs e)
        {
            // If the settings file does not exist, the user gets a "no file" message instead of
            // the delete prompt.
            if (!string.IsNullOrEmpty(this.tbSettings.Text) && File.Exists(tbSettings.Text))
            {
                var msg = string.Format(ResourceExtensions.GetLocalized("DeleteAuth"));
                if (await DialogService.ShowContentDialogWithResultAsync(msg, "", ResourceExtensions.GetLocalized("Remove"), ResourceExtensions.GetLocalized("cancel"), 500, 300) == DialogResult.Yes)
                {
                    // The delete is not wrapped in a try block, and AuthRemoved is set only after
                    // it returns.
                    System.IO.File.Delete(Path.Combine(tbSettings.Text));

                    this.tbSettingsDeleted.Visibility = Visibility.Visible;
                    this.llDeleteSetting.Visibility = Visibility.Hidden;
                    AuthRemoved = true;
                }
            }
            else
            {
                await DialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("noFile"), "OK", "LANRAVAN.starlight+", 500, 300);
            }

            // The settings explorer link follows whether the file still exists after the action.
            this.llExplorerSetting.IsEnabled = File.Exists(tbSettings.Text);
        }

        private async void btnLanravanSupportHelper_Click(object sender, RoutedEventArgs e)
        {
            // The helper is started only if its executable still exists and the user confirms.
            if (File.Exists(this.fileLanravanSupportHelper))
            {
                if (await DialogService.ShowContentDialogWithResultAsync("OpenLanravanSupportHelper", "", ResourceExtensions.GetLocalized("Open"), ResourceExtensions.GetLocalized("cancel"), 500, 300) == DialogResult.Yes)
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo { FileName = fileLanravanSupportHelper };
                    Process.Start(startInfo);
                }
            }
        }

        private async void enableComAddin_Click(object sender, RoutedEventArgs e)
        {
            if (await DialogService.ShowContentDialogWithResultAsync("Activate disabled LANRAVAN.xylona COM-Addin in the Windows registry?", "", ResourceExtensions.GetLocalized("Activate"), ResourceExtensions.GetLocalized("cancel"), 500, 300) == DialogResult.Yes)
            {
                // Sets the current-user load behavior to 3, then swaps the activation link for its
                // confirmation text.
                EnableComAddInStatus();

                tbActCom.Visibility = Visibility.Hidden;
                tbCopiedCom.Visibility = Visibility.Visible;

                // Init runs again so that the version text, colours and tooltips reflect the
                // registry value just written.
                Init();
            }
        }

    }
}
