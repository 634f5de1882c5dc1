/*
 * Code-behind for the home page user control. It ties a list of project buttons to HomeViewModel
 * and shows busy messages while the view model loads and unloads projects. It offers per-item
 * context menus and drag-and-drop reordering, both gated on user rights read from the WCF
 * connector. It also runs the logging panel: it detects the active log4net level and shows a
 * warning banner when any level is enabled. Users can switch the level, which rewrites and reloads
 * the log4net configuration file, or open, save and delete the current log file.
 */
using SolriNia.WPF.Helpers;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using BelveRio.MVVM;
using BelveRio.ViewModels;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.Wiring;
using System;
using System.CodeDom;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Unity;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using BusyIndicator = Xceed.Wpf.Toolkit.BusyIndicator;
using Hierarchy = log4net.Repository.Hierarchy.Hierarchy;
using Path = System.IO.Path;
using log4net;
using Microsoft.Win32;
using Syncfusion.UI.Xaml.Grid;

namespace GalmeVo.WPF.Views
{
    /// <summary>
    /// Interaction logic for HomeView.xaml
    /// </summary>
    public partial class HomeView : UserControl
    {
        /// <summary>
        /// Read only for its IsXEnabled flags, by GetCurrentLogLevel, GetCurrentLogLevelInt and
        /// InitLogLevel, to show the active level in the UI.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(App));

        private IDispatcherHelper _dispatcher;

        private readonly IResourcesService _resourcesService;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Kept as the concrete WcfConnector; the as cast yields null for any other IWcfConnector
        /// type. Every rights check therefore uses ?. and compares against true, so a null
        /// connector counts as having no rights.
        /// </summary>
        private WcfConnector _wcfConnector;

        /// <summary>
        /// Set by a right-click that passes the rights checks and cleared by the next
        /// ContextMenuOpening, so each allowed right-click lets at most one menu open.
        /// </summary>
        private bool _showContextMenu;

        /// <summary>
        /// Position inside the list box where the left button went down. MouseMove measures the
        /// drag distance from it and hit-tests it to find the dragged item.
        /// </summary>
        private Point _dragStartPoint;

        /// <summary>
        /// HomeView
        /// </summary>
        public HomeView()
        {
            // Runs first so named elements such as HomepageListBox, BtnError and cbLogLevel exist
            // before the code below uses them.
            InitializeComponent();

            _dispatcher = WpfContainerManager.Container.Resolve<IDispatcherHelper>();
            _resourcesService = WpfContainerManager.Container.Resolve<IResourcesService>();
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
            _wcfConnector = WpfContainerManager.Container.Resolve<IWcfConnector>() as WcfConnector;

            // Marks the shared star settings as being on the ExecControlMasterDetail page type.
            InitStarSettings();

            // Runs only if a DataContext already exists at construction, for example one set in
            // XAML; otherwise the background, user image and LoadFinished callback are not set up
            // here.
            if (DataContext is HomeViewModel viewModel)
            {
                HomepageListBox.Background = StyleHelper.GetSolidColorBrushFromHexValue(viewModel.BgColor());

                Background = HomepageListBox.Background;

                viewModel.UserImageVisibility();

                // Lets the view model end the "Load projects" busy message that HomeView_Loaded
                // starts.
                viewModel.LoadFinished = () =>
                {
                    ClearBusyMessage();
                };
            }

            // Projects are loaded and unloaded in these handlers, so the work repeats each time
            // the control enters or leaves the visual tree.
            Loaded += HomeView_Loaded;
            Unloaded += HomeView_Unloaded;

            SetTooltips();

            // An empty result means no level is enabled. For example, with root at WARN, "WARN" is
            // returned, the combo box selects index 2 and the banner reads "'WARN' log is
            // enabled...".
            var currentLogLevel = GetCurrentLogLevel();
            if (!string.IsNullOrEmpty(currentLogLevel))
            {
                InitLogLevel();
                ShowErrorText(string.Format("\'{0}\' log is enabled and can decrease runtime performance.", currentLogLevel));
            }
        }

        /// <summary>
        /// Shows the logging banner; only aboutLnk_Click hides it, and only when no level is still
        /// enabled.
        /// </summary>
        private void ShowErrorText(string textIn)
        {
            this.borderLoggingInfo.Visibility = Visibility.Visible;
            this.tbErrorText.Text = textIn;
        }

        /// <summary>
        /// Checks levels from most to least verbose, so the first true check names the lowest
        /// enabled level. With INFO enabled, IsDebugEnabled is false and IsInfoEnabled is true,
        /// giving "INFO".
        /// </summary>
        private string GetCurrentLogLevel()
        {
            if (log.IsDebugEnabled) return "DEBUG";
            if (log.IsInfoEnabled) return "INFO";
            if (log.IsWarnEnabled) return "WARN";
            if (log.IsErrorEnabled) return "ERROR";
            if (log.IsFatalEnabled) return "FATAL";
            return "";
        }
        /// <summary>
        /// Same order as GetCurrentLogLevel, mapped to indexes 0 to 4, which must match the item
        /// order of cbLogLevel; -1 clears the combo box selection.
        /// </summary>
        private int GetCurrentLogLevelInt()
        {
            if (log.IsDebugEnabled) return 0;
            if (log.IsInfoEnabled) return 1;
            if (log.IsWarnEnabled) return 2;
            if (log.IsErrorEnabled) return 3;
            if (log.IsFatalEnabled) return 4;
            return -1;
        }
        /// <summary>
        /// Resolves from the SolriNia container rather than WpfContainerManager, so that container
        /// must be ready before the view is created.
        /// </summary>
        private static void InitStarSettings()
        {
           IStarSettings starSettings = SolriNia.WPF.Helpers.StaticInstances.Container.Resolve<IStarSettings>();
           starSettings.ActualPageType = EActualPageType.ExecControlMasterDetail;
        }

        /// <summary>
        /// Set the tooltips
        /// </summary>
        public void SetTooltips()
        {
            // Called from the constructor, so a failed lookup or assignment is logged instead of
            // aborting construction.
            try
            {
                ToolTipService.SetToolTip(BtnError, "ShowErrorLog".GetLocalized());
                ToolTipService.SetToolTip(BtnInfo, "ShowInfoLog".GetLocalized());
                ToolTipService.SetToolTip(BtnShortcuts, "ShortcutsDotDotDot".GetLocalized());
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        private void HomeView_Unloaded(object sender, RoutedEventArgs e)
        {
            SetBusyMessage("Unload projects");

            // The busy message is set first so it is visible while OnNavigatedFrom runs.
            ViewModel.OnNavigatedFrom(e);
        }

        /// <summary>
        /// HomeViewModel
        /// </summary>
        public HomeViewModel ViewModel => DataContext as HomeViewModel;


        private async void HomeView_Loaded(object sender, RoutedEventArgs e)
        {
            SetBusyMessage("Load projects");
            // Rights are awaited before OnNavigatedTo, so navigation sees the result of the
            // designer-rights check.
            await ViewModel.CheckDesignerRights();
            ViewModel.OnNavigatedTo(e);

            HomepageListBox.SelectedIndex = 0;

            // The info-log button is shown only when the stored adhoc configuration has
            // ShowInfoLog set. This runs on every load, so a changed setting takes effect the next
            // time the view loads.
            var adhocService = WpfContainerManager.Container.Resolve<IAdhocConfigService>();
            if (adhocService  != null)
            {
                var model = adhocService.Read();
                var showInfoLog = model.ShowInfoLog;
                BtnInfo.Visibility = (showInfoLog)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Null-conditional, so calls made while no HomeViewModel is the DataContext do nothing.
        /// </summary>
        private void SetBusyMessage(string message)
        {
            ViewModel?.SetBusyMessage(message);
        }

        private void ClearBusyMessage()
        {
            ViewModel?.ClearBusyMessage();
        }

        /// <summary>
        /// Opens the error log viewer only when errors exist. ErrorCount is checked again
        /// afterwards because the viewer's clear action empties the log.
        /// </summary>
        private async void BtnErrorClick(object pmSender, RoutedEventArgs pmE)
        {
            Logger.LogDebug("START HomeView BtnErrorClick");
            if (Logger.ErrorCount > 0)
            {
                var mlAppInfoService = WpfContainerManager.Container.Resolve<IApplicationInfoService>();

                var mlLogViewer = WpfContainerManager.Container.Resolve<ILoggerView>();
                var mlLogViewerViewModel = WpfContainerManager.Container.Resolve<LogViewerViewModel>();

                var mlLogViewerControl = mlLogViewer as UserControl;

                // Keeps the viewer 60 pixels smaller than this view; a 1280x800 view gives
                // MaxWidth 1220 and Height 740.
                mlLogViewerControl.MaxWidth = ActualWidth - 60;
                mlLogViewerControl.Height = ActualHeight - 60;

                string mlWindowTitle = "Error Log " + mlAppInfoService.ProductVersion;

                // The clear handler below empties the error log and then closes the viewer.
                mlLogViewerViewModel.Init(mlWindowTitle, null, Logger.DisplayErrorLogItems, _wcfConnector);
                mlLogViewerViewModel.ClearLogEventHandler += (c, d) =>
                                    {
                                        Logger.ClearErrorLog();
                                        mlLogViewerViewModel.Close();
                                    };

                await _dialogService.ShowContentDialogAsync<ILoggerView>(mlLogViewerViewModel);
            }

            // Runs whether or not a dialog was shown, so a click with no errors also hides the
            // button.
            if (Logger.ErrorCount == 0)
            {
                // Goes through the dispatcher helper so the visibility change is made on the UI
                // thread after the await.
                _dispatcher.Run(() =>
                                    {
                                        BtnError.Visibility = Visibility.Collapsed;
                                    });
            }
            Logger.LogDebug("END HomeView BtnErrorClick");
        }

        /// <summary>
        /// Works like BtnErrorClick for info items, but the hide check sits inside the count test,
        /// so a click with no info items leaves the button visible.
        /// </summary>
        private async void BtnInfoClick(object pmSender, RoutedEventArgs pmE)
        {
            Logger.LogDebug("START HomeView BtnInfoClick");
            if (Logger.InfoCount > 0)
            {
                var applicationService = WpfContainerManager.Container.Resolve<IApplicationInfoService>();

                var logViewerViewModel = WpfContainerManager.Container.Resolve<LogViewerViewModel>();

                string wndTitle = "Info Log " + applicationService.ProductVersion;

                logViewerViewModel.Init(wndTitle, null, Logger.DisplayInfoLogItems, _wcfConnector);
                logViewerViewModel.ClearLogEventHandler += (c, d) =>
                                    {
                                        Logger.ClearInfoLog();
                                        logViewerViewModel.Close();
                                    };

                await _dialogService.ShowContentDialogAsync<ILoggerView>(logViewerViewModel);

                if (Logger.InfoCount == 0)
                {
                    _dispatcher.Run(() =>
                                        {
                                            BtnInfo.Visibility = Visibility.Collapsed;
                                        });
                }
            }
            Logger.LogDebug("END HomeView BtnInfoClick");
        }

        private void BtnHelpOnClick(object pmSender, RoutedEventArgs pmE)
        {
            try
            {
                // The help address is a localized resource, so each language can point to its own
                // page. UseShellExecute lets the operating system open it with the default
                // handler; failures are only logged.
                var url = _resourcesService.GetLocalized("HelpUrlHomeView");
                ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo(url)
                                             {
                                                 UseShellExecute = true
                                             };
                Process.Start(sInfo);
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        private void ViewControlContextMenu_OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
        }

        /// <summary>
        /// Cancels the menu unless an allowed right-click has just armed it, then disarms it. Any
        /// opening not preceded by such a right-click is suppressed.
        /// </summary>
        private void ContextMenu_OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            e.Handled = !_showContextMenu;
            _showContextMenu = false;
        }

        private void ListBoxItem_OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right-click on a project button gives power users and presentation designers the
            // item menu. The Adhoc entry returns early without arming, so no menu opens there.
            if (sender is Button btn && btn.Content is TextBlock tbTitle)
            {
                if (_wcfConnector?.ExtendedUserInfos.UserInfos.IsTalveTroPowerUser == true
                    || _wcfConnector?.ExtendedUserInfos.UserInfos.HasSyreVoPresentationDesigner == true)
                {
                    if (tbTitle.Text.Equals("Adhoc", StringComparison.OrdinalIgnoreCase)) return;

                    // Only the first line of the title is kept as the project name; a title
                    // "Sales" followed by a second line yields "Sales".
                    string[] lines = tbTitle.Text.Split('\n');
                    ViewModel.LastSelectedItem = lines[0];

                    _showContextMenu = true;

                    HomepageListBox.ContextMenu = ListBoxItemMenue;
                }
                else
                {
                    HomepageListBox.ContextMenu = null;
                }
            }
            else if (sender is ListBox)
            {
                // A right-click on the list itself gives only admins this control's own
                // ContextMenu.
                if (_wcfConnector?.ExtendedUserInfos.UserInfos.HasSyreVoAdmin == true)
                {
                    HomepageListBox.ContextMenu = ContextMenu;
                    _showContextMenu = true;
                }
                else
                {
                    HomepageListBox.ContextMenu = null;
                }
            }
        }

        /// <summary>
        /// Shared handler for the buttons in each item. It walks up from the clicked button to its
        /// StackPanel and then its Grid, and reads the title button at child index 1 to record the
        /// project. With any other layout that step is skipped and LastSelectedItem keeps its old
        /// value.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button menuBtn)
            {
                if (menuBtn.Parent is StackPanel stackPanel)
                {
                    if (stackPanel.Parent is Grid grid)
                    {
                        if (grid.Children[1] is Button titleBtn)
                        {
                            if (titleBtn.Content is TextBlock tbTitle)
                            {
                                string[] lines = tbTitle.Text.Split('\n');
                                ViewModel.LastSelectedItem = lines[0];
                            }
                        }
                    }
                }

                // Matched by name prefix, so any button whose name starts with one of these
                // strings triggers the same command.
                if (menuBtn.Name.StartsWith("BtnSaveAs"))
                {
                    ViewModel.ShowSaveProjectAsCommandExecute();
                }
                else if (menuBtn.Name.StartsWith("BtnRemove"))
                {
                    ViewModel.ShowRemoveProjectCommandExecute();
                }
                else if (menuBtn.Name.StartsWith("BtnBackup"))
                {
                    ViewModel.ShowBackupProjectCommandExecute();
                }
                else if (menuBtn.Name.StartsWith("BtnMore"))
                {
                    // A ContextMenu is not in the visual tree and does not inherit DataContext, so
                    // it is given this view's context and anchored to the clicked button.
                    ListBoxItemMenue.DataContext = this.DataContext;
                    ListBoxItemMenue.PlacementTarget = menuBtn;
                    ListBoxItemMenue.IsOpen = true;
                }
            }
        }

        /// <summary>
        /// Re-reads the stored configuration and renders the user image as a 30x30 circle filled
        /// with UniformToFill cropping. If there is no image, the preview is cleared.
        /// </summary>
        private void UpdatePreviewRectangle(IAdhocConfigService adhocServiceIn)
        {
            AdhocConfigModel model = adhocServiceIn.Read();

            if (model.UserImage != null)
            {
                BitmapSource biSource = BitmapImageHelper.ByteArrayToBitmapSource(model.UserImage);

                ImageBrush img = new ImageBrush
                                    {
                                        Stretch = Stretch.UniformToFill,
                                        ImageSource = biSource
                                    };

                ImagePreviewRect.Child = new Ellipse()
                {
                    Fill = img,
                    Margin = new Thickness(1),
                    Width = 30,
                    Height = 30
                };
            }
            else
            {
                ImagePreviewRect.Child = null;
            }
        }

        private void ImagePreviewRect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ConfiguratorControlMasterDetailViewModel viewModel = SolriNia.WPF.Helpers.StaticInstances.Container.Resolve<ConfiguratorControlMasterDetailViewModel>();
            if (viewModel != null)
            {
                // The user-info dialog opens when user information display is off, or for admins
                // regardless.
                if (viewModel.StarGenSettings.ShowUserInformation == false
                    || _wcfConnector?.ExtendedUserInfos.UserInfos.HasSyreVoAdmin == true)
                {
                    IConfiguratorUserInfo view = SolriNia.WPF.Helpers.StaticInstances.Container.Resolve<IConfiguratorUserInfo>();
                    view.SetData(viewModel.StarGenSettings);

                    IAdhocConfigService adhocService = SolriNia.WPF.Helpers.StaticInstances.Container.Resolve<IAdhocConfigService>();
                    AdhocConfigModel model = adhocService.Read();

                    view.SetAdhocConfigModel(model);
                    view.SetStarHelper(viewModel.StarHelper);
                    view.Init();

                    DialogPar dialogPar = new DialogPar
                    {
                        Content = view,
                        DialogType = DialogType.OkCancel,
                        Width = 800,
                        Height = 730,
                        CanDownSize = false,
                        CanMaximize = false
                    };

                    // The result is taken synchronously through GetResult, so this handler does
                    // not return until the dialog completes.
                    if (_dialogService.ShowDialogWithResultAsync(dialogPar).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
                    {
                        // Only OK writes back. The edited model is saved first, then the preview
                        // re-reads it from the service and the view model refreshes image
                        // visibility.
                        model = view.GetAdhocConfigModel();
                        adhocService.Write(model);

                        UpdatePreviewRectangle(adhocService);

                        if (DataContext is HomeViewModel viewModelIn)
                        {
                            viewModelIn.UserImageVisibility();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the preview when the image host loads, so a stored image appears without opening
        /// the dialog.
        /// </summary>
        private void vbImage_Loaded(object sender, RoutedEventArgs e)
        {
            var adhocService = SolriNia.WPF.Helpers.StaticInstances.Container.Resolve<IAdhocConfigService>();
            if (adhocService != null)
            {
                UpdatePreviewRectangle(adhocService);
            }
        }

        /// <summary>
        /// Clears the selection straight after it changes, so items act as buttons and never stay
        /// highlighted.
        /// </summary>
        private void HomepageListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((System.Windows.Controls.ListBox)sender).SelectedItem = null;//No selection
        }

        /// <summary>
        /// Opens the file with the program associated with it through the shell.
        /// </summary>
        private Process ProcessStart(string filenameIn)
        {
            ProcessStartInfo sInfo = new ProcessStartInfo(filenameIn)
                                         {
                                             UseShellExecute = true
                                         };
            return Process.Start(sInfo);
        }

        /// <summary>
        /// Uses the first file appender on the root logger. With none, the root level is switched
        /// Off as a side effect. The localized not-enabled text is returned in that case, or when
        /// the path is empty or the root is Off. Callers pass the result to File.Exists, so that
        /// text fails the check and they show the no-file dialog.
        /// </summary>
        private static string GetLogfile()
        {
            Hierarchy h = (Hierarchy)LogManager.GetRepository();
            var fileAppender = h.Root.Appenders
                .OfType<log4net.Appender.FileAppender>()
                .FirstOrDefault();

            if (fileAppender == null)
            {
                h.Root.Level = log4net.Core.Level.Off;
            }

            if (fileAppender == null
                || string.IsNullOrEmpty(fileAppender.File)
                || h.Root.Level == log4net.Core.Level.Off)
            {
                return "LoggingNotEnabled".GetLocalized();
            }
            return fileAppender.File;
        }

        private async void openLog_Click(object sender, RoutedEventArgs e)
        {
            // Only an existing file is opened; otherwise an information dialog is shown.
            var lgfile = GetLogfile();
            if (File.Exists(lgfile))
            {
                ProcessStart(lgfile);
            }
            else
            {
                await _dialogService.ShowInfoDialogAsync("NoFileAvailable".GetLocalized(), "OK", "LANRAVAN.starlight+", 500, 300);
            }
        }

        /// <summary>
        /// Regenerates the configuration from the template with level OFF and reloads it if the
        /// file exists. The banner is hidden only if no level is still enabled afterwards.
        /// </summary>
        private void aboutLnk_Click(object sender, RoutedEventArgs e)
        {
            // Deactivation of the log file if a file log is activated Starlight
            var templateFullname = Path.Combine(Log4NetUtils.AssemblyLoadDirectory, "BrataTiaCore.template.log4net");
            // Default log location under the user's roaming application data folder.
            var output = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LANRAVAN GmbH", "BrataTia", "Log", "BrataTia.log");
            var log4netFullFilename = Path.Combine(Log4NetUtils.AssemblyLoadDirectory, "BrataTia.log4net");

            Log4NetUtils.SetLogLevel("OFF", output, log4netFullFilename, templateFullname, Log4NetUtils.EAppenderTypes.File, "OFF", true);

            if (File.Exists(log4netFullFilename))
            {
                log4net.Config.XmlConfigurator.ConfigureAndWatch(new System.IO.FileInfo(log4netFullFilename));
            }

            if (string.IsNullOrEmpty(GetCurrentLogLevel()))
                borderLoggingInfo.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Writes the log4net configuration for the given level and reloads it.
        /// </summary>
        internal void ModifyAndCreateLog4NetFile(string levelIn)
        {
            // Prerequisites
            var fileAppender = ((Hierarchy)LogManager.GetRepository()).Root.Appenders
                .OfType<log4net.Appender.FileAppender>()
                .FirstOrDefault();
            // Keeps logging to the current file appender's path, falling back to the default
            // application-data path when that path is missing or empty.
            var output = !string.IsNullOrEmpty(fileAppender?.File)
                ? fileAppender.File
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LANRAVAN GmbH", "BrataTia", "Log", "BrataTia.log");
            var templateFullname = Path.Combine(Log4NetUtils.AssemblyLoadDirectory, "BrataTiaCore.template.log4net");
            var log4netFullFilename = Path.Combine(Log4NetUtils.AssemblyLoadDirectory, "BrataTia.log4net");

            // Update log4net config
            Log4NetUtils.SetLogLevel(levelIn, output, log4netFullFilename, templateFullname, Log4NetUtils.EAppenderTypes.File, levelIn, true);

            // ConfigureAndWatch also reloads on later edits to the file; it is skipped if
            // SetLogLevel produced no file.
            if (File.Exists(log4netFullFilename))
            {
                log4net.Config.XmlConfigurator.ConfigureAndWatch(new System.IO.FileInfo(log4netFullFilename));
            }
        }

        private void InitLogLevel()
        {
            // The handler is detached while the index is set, so syncing the combo box to the
            // current level does not open the change-level dialog. If no level is enabled, the
            // selection is left unchanged.
            cbLogLevel.SelectionChanged -= CbLogLevel_OnSelectionChanged;

            if (log.IsDebugEnabled) cbLogLevel.SelectedIndex = 0;
            else if (log.IsInfoEnabled) cbLogLevel.SelectedIndex = 1;
            else if (log.IsWarnEnabled) cbLogLevel.SelectedIndex = 2;
            else if (log.IsErrorEnabled) cbLogLevel.SelectedIndex = 3;
            else if (log.IsFatalEnabled) cbLogLevel.SelectedIndex = 4;

            cbLogLevel.SelectionChanged += CbLogLevel_OnSelectionChanged;
        }

        /// <summary>
        /// Probes write access by creating a uniquely named file with CreateNew and DeleteOnClose
        /// and writing one byte. Any exception, such as access denied, means not writable, and a
        /// missing directory returns false.
        /// </summary>
        private static bool IsDirectoryWritable(string path)
        {
            if (!Directory.Exists(path)) return false;
            try
            {
                using (FileStream fs = new FileStream(
                    Path.Combine(path, Path.GetRandomFileName()),
                    FileMode.CreateNew, FileAccess.Write, FileShare.None,
                    1, FileOptions.DeleteOnClose))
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
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                // The log4net configuration is written to the application folder, so changing the
                // level requires write access there.
                if (IsDirectoryWritable(Log4NetUtils.AssemblyLoadDirectory))
                {
                    var idx = cbLogLevel.SelectedIndex;
                    var item = (idx >= 0 && idx < cbLogLevel.Items.Count)
                        ? cbLogLevel.Items[idx] as ComboBoxItem
                        : null;

                    var h = (Hierarchy)LogManager.GetRepository();
                    string levelName = h.Root.Level.Name;
                    // Asks for confirmation only when the chosen item's Tag differs from the root
                    // level name; picking "DEBUG" while the root is "WARN" prompts.
                    if (!Equals(item.Tag, levelName))
                    {
                        string msg = "ChangeLogLevel".GetLocalized();
                        if (await _dialogService.ShowContentDialogWithResultAsync(msg, "LANRAVAN.starlight+", "Continue".GetLocalized(), "cancel".GetLocalized(), 500, 300) == DialogResult.OK)
                        {
                            ModifyAndCreateLog4NetFile(item.Tag as string);
                            ShowErrorText(string.Format("\'{0}\' log is enabled and can decrease runtime performance.", item.Tag));
                        }
                        else
                        {
                            // On cancel, the combo box is reset to the active level with the
                            // handler detached, so the reset does not prompt again.
                            cbLogLevel.SelectionChanged -= CbLogLevel_OnSelectionChanged;
                            cbLogLevel.SelectedIndex = GetCurrentLogLevelInt();
                            cbLogLevel.SelectionChanged += CbLogLevel_OnSelectionChanged;
                        }
                    }
                }
                else
                {
                    await _dialogService.ShowInfoDialogAsync("NoDirWriteAccess".GetLocalized(), "OK", "LANRAVAN.starlight+", 500, 300);
                }
            }
        }

        /// <summary>
        /// Copies the current log to a file the user picks, overwriting any existing file of that
        /// name.
        /// </summary>
        private async void BtnSaveAs_Click(object sender, RoutedEventArgs e)
        {
            var lgfile = GetLogfile();
            if (File.Exists(lgfile))
            {
                string filename = string.Empty;
                SaveFileDialog saveFileDialog = new SaveFileDialog
                {
                    Filter = "Log (*.txt)|*.txt"
                };

                if (saveFileDialog.ShowDialog() == true)
                {
                    filename = saveFileDialog.FileName;
                    File.Copy(lgfile, filename, true);
                }
            }
            else
            {
                await _dialogService.ShowInfoDialogAsync("NoFileAvailable".GetLocalized(), "OK", "LANRAVAN.starlight+", 500, 300);
            }
        }

        private async void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            var lgfile = GetLogfile();
            if (File.Exists(lgfile))
            {
                try
                {
                    // If deletion fails, for example because the file is in use, nothing is shown,
                    // including the confirmation.
                    File.Delete(lgfile);
                    await _dialogService.ShowInfoDialogAsync("FileCleared".GetLocalized(), "OK", "LANRAVAN.starlight+", 500, 300);
                }
                catch (Exception)
                {
                    // ignore
                }
            }
            else
            {
                await _dialogService.ShowInfoDialogAsync("NoFileAvailable".GetLocalized(), "OK", "LANRAVAN.starlight+", 500, 300);
            }
        }



        // Drag&Drop
        private void HomepageListBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is ListBox listBox)
            {
                // Recorded in list-box coordinates so MouseMove can compare positions in the same
                // space.
                _dragStartPoint = e.GetPosition(listBox);
            }
        }

        /// <summary>
        /// A drag starts only with the left button held, for admins, once movement exceeds the
        /// system minimum drag distance. With a 4-pixel minimum, moving from (10,10) to (13,16)
        /// gives diff (-3,-6), and |-6| &gt; 4 starts the drag. The dragged item is the one under
        /// the start point, not under the pointer.
        /// </summary>
        private void HomepageListBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (sender is ListBox listBox)
                {
                    if (_wcfConnector?.ExtendedUserInfos.UserInfos.HasSyreVoAdmin == true)
                    {
                        Point position = e.GetPosition(listBox);
                        Vector diff = _dragStartPoint - position;

                        if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                            Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                        {
                            var item = GetItemAtPosition(listBox, _dragStartPoint) as PresProjectButtonViewModel;
                            if (item != null)
                            {
                                DragDrop.DoDragDrop(listBox, item, DragDropEffects.Move);
                            }
                        }
                    }
                }
            }
        }

        private void HomepageListBox_DragOver(object sender, DragEventArgs e)
        {
            // Always shows the Move cursor; the actual checks happen in Drop.
            e.Effects = DragDropEffects.Move;
            e.Handled = true;
        }

        private async void HomepageListBox_Drop(object sender, DragEventArgs e)
        {
            // Admin rights are re-checked on drop. Reordering needs two distinct project items,
            // and the target must not be Adhoc.
            if (_wcfConnector?.ExtendedUserInfos.UserInfos.HasSyreVoAdmin == true)
            {
                if (e.Data.GetDataPresent(typeof(PresProjectButtonViewModel)))
                {
                    if (sender is ListBox listBox)
                    {
                        var droppedItem = e.Data.GetData(typeof(PresProjectButtonViewModel)) as PresProjectButtonViewModel;
                        Point position = e.GetPosition(listBox);
                        var targetItem = GetItemAtPosition(listBox, position) as PresProjectButtonViewModel;

                        if (droppedItem != null
                            && targetItem != null
                            && !ReferenceEquals(droppedItem, targetItem)
                            && !targetItem.ProjectName.Equals("Adhoc", StringComparison.OrdinalIgnoreCase))
                        {
                            // Move shifts the items in between; moving index 1 onto index 4 puts
                            // the dragged item at 4 and moves the old items 2 to 4 up one place.
                            var oldIndex = ViewModel.PresProjectsCollection.IndexOf(droppedItem);
                            var newIndex = ViewModel.PresProjectsCollection.IndexOf(targetItem);
                            ViewModel.PresProjectsCollection.Move(oldIndex, newIndex);

                            // Persist new order to settings
                            await ViewModel.SaveProjectList();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hit-tests the point and returns the hit element's DataContext, which inside a project
        /// item is inherited from that item. Callers cast it with as, so anything else becomes
        /// null, and a hit that is not a FrameworkElement returns null.
        /// </summary>
        private object GetItemAtPosition(ListBox listBox, Point position)
        {
            var element = listBox.InputHitTest(position) as FrameworkElement;
            return element?.DataContext;
        }
    }
}
