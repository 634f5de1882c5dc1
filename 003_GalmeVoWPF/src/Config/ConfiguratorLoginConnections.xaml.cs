/*
 * A WPF settings control that imports and exports the list of login connections, using either an
 * XML file the user picks or a remote server reached through a WcfConnector. The constructor
 * resolves the dialog service, the auth config service and the view model from the container. The
 * import/export button asks a Yes/No question and then runs ImportConnections or
 * ExportConnections. Both read ImportExportSource to choose the file path or a server URI, load
 * the current list through GetLoginConnections, and report the outcome with SetStatusText. Edits
 * to the server grid go through the view model, and EnableToolbarButtons recomputes the toolbar
 * state after each change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml;
using GalmeVo.WPF.Controls;
using GalmeVo.WPF.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Syncfusion.UI.Xaml.Grid;
using GalmeVo.WPF.CommonControls.Dialog;
using Microsoft.Win32;
using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Wiring;
using SolriNia.WPF.Helpers;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using BelveRio.Models;
using PrinoVia;
using PrinoVia.Helpers;
using Microsoft.Win32.SafeHandles;
using VelnoNia;
using CalvoVia.Project;
using CalvoVia.MetaInfos;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Grid;
using System.Windows.Media;
using Unity;

namespace GalmeVo.WPF.Config
{
    /// <summary>
    /// Interaction logic for ConfiguratorLoginConnections.xaml
    /// </summary>
    public partial class ConfiguratorLoginConnections : UserControl, IConfiguratorLoginConnections, ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {

        #region Fields

        /// <summary>
        /// Typed view of DataContext, so it is only usable once the constructor has assigned the
        /// resolved view model. If DataContext is later replaced by another type, the cast throws
        /// InvalidCastException.
        /// </summary>
        private GalmeVo.WPF.ViewModels.LoginConnectionManagerViewModel ViewModel
        {
            get => (GalmeVo.WPF.ViewModels.LoginConnectionManagerViewModel)DataContext;
        }

        private int rtDataGridActRowIndex = -1;
        public bool IsImporting { get; set; }

        /// <summary>
        /// Set to the first entry after a successful import, so after import it holds the entry
        /// whose Header sorts lowest.
        /// </summary>
        public LoginConnection SelectedLoginConnection { get; set; }

        private PrinoVia.Helpers.StarHelper _starHelper;
        private CalvoVia.MetaInfos.StarGenSettings _starGenSettings;
        private AdhocConfigModel rtAdhocConfigModel;
        private List<FixedElementColor> rtElementPreSettings;
        private StarDims rtAllStarDims;
        private Popup rtElementSelectionPopup;
        private IWcfConnector _wcfConnector;
        private readonly IDialogService _dialogService;
        private readonly IAuthConfigService _authConfigService;
        public Func<bool> CanExecuteOkFunc;
        /// <summary>
        /// Working copy of the login connections, sorted by Header. GetLoginConnections replaces
        /// it, and imports replace it again. Exports serialize it as it stands.
        /// </summary>
        private ObservableCollection<LoginConnection> LoginConnections;
        private bool rtDisposed = false;
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        #endregion Fields

        #region Constructor

        /// <summary>
        /// XAML must be loaded before the named controls below are touched, and DataContext must be
        /// set before anything reads ViewModel.
        /// </summary>
        public ConfiguratorLoginConnections()
        {
            InitializeComponent();


            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
            _authConfigService = WpfContainerManager.Container.Resolve<IAuthConfigService>();
            DataContext = WpfContainerManager.Container.Resolve<LoginConnectionManagerViewModel>();

            // File mode is the default source, so the server-list toolbar starts disabled below.
            // This matches what EnableToolbarButtons produces when the server radio button is not
            // checked.
            RbConnectionListFromFile.IsChecked = true;

            BtnAddServerUrl.IsEnabled = false;
            BtnRemoveServerUrl.IsEnabled = false;
            BtnMoveUpServerUrl.IsEnabled = false;
            BtnMoveDownServerUrl.IsEnabled = false;

            // An empty status hides the status text block and clears its background.
            SetStatusText("");
        }

        #endregion Constructor

        #region ISettingsView

        public void SetStarHelper(string pmDatabaseName, PrinoVia.Helpers.StarHelper pmStarHelper)
        {
            _starHelper = pmStarHelper;
        }

        void ISettingsView<StarGenSettings>.SetData(StarGenSettings starGenSettings)
        {
            _starGenSettings = starGenSettings;
        }

        /// <summary>
        /// Hands the settings stored by SetData back to the caller's callback unchanged. If SetData
        /// was never called, the callback receives null.
        /// </summary>
        public void UpdateData(Action<StarGenSettings> afterUpdateAction)
        {
            afterUpdateAction.Invoke(_starGenSettings);
        }

        public void UpdateDataTileControl()
        {
        }

        public void SetData(AdhocConfigModel adhocConfigIn)
        {
            rtAdhocConfigModel = adhocConfigIn;
        }

        #endregion ISettingsView
        
        #region IInitializableSettingsView Interface

        public void Init()
        {
        }

        #endregion IInitializableSettingsView Interface

        #region public Properties

        #endregion public Properties

        #region Public Methods

        /// <summary>
        /// Reports the view's data as valid without running any checks.
        /// </summary>
        public bool CheckUpdateData()
        {
            return true;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// The null checks cover the handler running while the XAML is still loading, before every
        /// named element has been assigned. Only the labels change here: the radio buttons and the
        /// action button get import wording.
        /// </summary>
        private void RadioButtonImport_Checked(object sender, RoutedEventArgs e)
        {
            if (RbConnectionListFromFile != null)
            {
                RbConnectionListFromFile.Content = GalmeVo.WPF.Localization.Localization.LocalizationFuncs.GetTs("ImportConnectionListToFile", "Import connection list from file");
            }

            if (RbConnectionListFromServer != null)
            {
                RbConnectionListFromServer.Content = GalmeVo.WPF.Localization.Localization.LocalizationFuncs.GetTs("ImportConnectionListToServer", "Import connection list from server");
            }
            if (btnDoImportOrExport != null)
            {
                btnDoImportOrExport.Content = GalmeVo.WPF.Localization.Localization.LocalizationFuncs.GetTs("StartImportConnection", "Start import");
            }
        }

        /// <summary>
        /// Counterpart of the import handler: it relabels the same three controls with export
        /// wording and has the same null guards for the loading phase.
        /// </summary>
        private void RadioButtonExport_Checked(object sender, RoutedEventArgs e)
        {
            if (RbConnectionListFromFile != null)
            {
                RbConnectionListFromFile.Content = GalmeVo.WPF.Localization.Localization.LocalizationFuncs.GetTs("ExportConnectionListToFile", "Export connection list to file");
            }

            if (RbConnectionListFromServer != null)
            {
                RbConnectionListFromServer.Content = GalmeVo.WPF.Localization.Localization.LocalizationFuncs.GetTs("ExportConnectionListToServer", "Export connection list to server");
            }
            if (btnDoImportOrExport != null)
            {
                btnDoImportOrExport.Content = GalmeVo.WPF.Localization.Localization.LocalizationFuncs.GetTs("StartImportConnection", "Start export");
            }
        }

        /// <summary>
        /// Every toolbar action changes the list or the selection in the view model, so the button
        /// states are recomputed right after it.
        /// </summary>
        private void BtnAddConnectionListServer_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.AddConnectionServerListEntry();
            EnableToolbarButtons();
        }

        private void BtnRemoveConnectionListServer_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.RemoveSelectedConnectionServerListEntry();
            EnableToolbarButtons();
        }

        /// <summary>
        /// Formats the selected server entry as "host [port]", so Server "srv" with Port 8080 gives
        /// "srv [8080]". It needs a selected entry in the view model.
        /// </summary>
        public string ConnectionListServer
        {
            get => $"{ViewModel.SelectedConnectionServerListEntry.Server} [{ViewModel.SelectedConnectionServerListEntry.Port}]";
        }

        private void BtnMoveUpServerUrl_OnClick(object sender, RoutedEventArgs e)
        {
            // true moves the selected entry up and false moves it down. The view model's move-up
            // and move-down flags then decide which arrows stay enabled.
            ViewModel.MoveSelectedConnectionServerListEntry(true);
            EnableToolbarButtons();
        }

        private void BtnMoveDownServerUrl_OnClick(object sender, RoutedEventArgs e)
        {
            ViewModel.MoveSelectedConnectionServerListEntry(false);
            EnableToolbarButtons();
        }

        /// <summary>
        /// The grid accepts input only in server mode. Both radio buttons share this handler, so
        /// switching either way also refreshes the toolbar.
        /// </summary>
        private void RbConnectionList_OnChecked(object sender, RoutedEventArgs e)
        {
            ServerList.IsEnabled = RbConnectionListFromServer.IsChecked.GetValueOrDefault();
            EnableToolbarButtons();
        }

        /// <summary>
        /// In server mode, Add is always enabled, while Remove, Move up and Move down follow the
        /// view model's nullable flags, with null counting as false. In file mode all four are
        /// disabled.
        /// </summary>
        private void EnableToolbarButtons()
        {
            if (RbConnectionListFromServer.IsChecked.GetValueOrDefault())
            {
                BtnAddServerUrl.IsEnabled = true;
                BtnRemoveServerUrl.IsEnabled = ViewModel.AllowConnectionListEntriesRemove.GetValueOrDefault();
                BtnMoveUpServerUrl.IsEnabled = ViewModel.AllowConnectionListEntriesMoveUp.GetValueOrDefault();
                BtnMoveDownServerUrl.IsEnabled = ViewModel.AllowConnectionListEntriesMoveDown.GetValueOrDefault();
            }
            else
            {
                BtnAddServerUrl.IsEnabled = false;
                BtnRemoveServerUrl.IsEnabled = false;
                BtnMoveUpServerUrl.IsEnabled = false;
                BtnMoveDownServerUrl.IsEnabled = false;
            }
        }

        /// <summary>
        /// Runs after a grid cell edit. It works only when ItemsSource is an ObservableCollection
        /// of ConnectionServerListEntry, and otherwise does nothing.
        /// </summary>
        private void CtlDataGrid_CurrentCellEndEdit(object sender, CurrentCellEndEditEventArgs e)
        {
            var dataGrid = DataGridConnectionServerList.ItemsSource as ObservableCollection<ConnectionServerListEntry>;
            if (dataGrid is not ObservableCollection<ConnectionServerListEntry> myCollection) return;

            // Row index 1 maps to the first item, so an edit in row 3 changes myCollection[2].
            var myRowItem = myCollection[e.RowColumnIndex.RowIndex - 1];

            // Column 1 holds the port. A value outside 1024–65535 is reset to 1025, so 80 becomes
            // 1025 and 70000 becomes 1025, while 1024 and 65535 are kept.
            if (e.RowColumnIndex.ColumnIndex == 1)
            {
                if (myRowItem.Port < 1024 || myRowItem.Port > 65535)
                {
                    myRowItem.Port = 1025;
                }
            }
        }

        private void DataGridConnectionServerList_OnCellDoubleTapped(object sender, GridCellDoubleTappedEventArgs e)
        {
            
        }

        /// <summary>
        /// A tap selects the tapped record in the view model. If the record is not a
        /// ConnectionServerListEntry, the selection becomes null, and the button refresh then
        /// follows the view model's flags.
        /// </summary>
        private void DataGridConnectionServerList_OnCellTapped(object sender, GridCellTappedEventArgs e)
        {

            ViewModel.SelectedConnectionServerListEntry = e.Record as ConnectionServerListEntry;

            EnableToolbarButtons();
        }

        /// <summary>
        /// Tells import and export where to work. "local" means file mode and wins if both radio
        /// buttons were somehow checked. In server mode it returns the selected entry's Uri, but
        /// only when the view model allows removal and an entry is selected. Every other case
        /// returns null, which both operations treat as nothing to do.
        /// </summary>
        public string ImportExportSource
        {
            get
            {
                if (RbConnectionListFromFile.IsChecked.GetValueOrDefault())
                {
                    return "local";
                }

                if (RbConnectionListFromServer.IsChecked.GetValueOrDefault())
                {
                    if (ViewModel?.AllowConnectionListEntriesRemove.GetValueOrDefault()==true &&  ViewModel.SelectedConnectionServerListEntry != null)
                    {
                        return ViewModel.SelectedConnectionServerListEntry.Uri;
                    }

                }
                return null;
            }
        }

        /// <summary>
        /// Reads the auth configuration with the same retry steps as GetLoginConnections.
        /// </summary>
        private async void OpenConnectionManager()
        {
            var viewModel = StaticInstances.Container.Resolve<LoginConnectionManagerViewModel>();


            object readResult = null;
            try
            {
                readResult = await _authConfigService.ReadAsync();
            }
            catch (Exception ex)
            {
                Logger.LogDebug(ex);
                readResult = await _authConfigService.ReadAsync();
            }

            if (readResult is AuthConfigModelEx readResult1)
            {
                if (readResult1.LoginConnections == null)
                {
                    readResult = await _authConfigService.ReadAsync();
                }
            }

            var config = readResult as AuthConfigModelEx;
        }

        /// <summary>
        /// Reads the auth configuration once. If that read throws, it logs the exception and reads
        /// once more, and a second failure propagates to the caller.
        /// </summary>
        private async Task GetLoginConnections()
        {
            var viewModel = StaticInstances.Container.Resolve<LoginConnectionManagerViewModel>();


            object readResult = null;
            try
            {
                readResult = await _authConfigService.ReadAsync();
            }
            catch (Exception ex)
            {
                Logger.LogDebug(ex);
                readResult = await _authConfigService.ReadAsync();
            }
            // A successful read whose LoginConnections is null triggers one more read. The later
            // check then decides with whatever that read returned.
            if (readResult is AuthConfigModelEx readResult1)
            {
                if (readResult1.LoginConnections == null)
                {
                    readResult = await _authConfigService.ReadAsync();
                }
            }
            // Only an AuthConfigModelEx result updates state. Any other result leaves
            // LoginConnections and ConfigModel as they were.
            if (readResult is AuthConfigModelEx auth)
            {
                if (auth.LoginConnections != null)
                {
                    LoginConnections = new ObservableCollection<LoginConnection>(auth.LoginConnections);
                }
                else
                {
                    LoginConnections = new ObservableCollection<LoginConnection>();
                }

                // Sorts by Header, so headers "B", "A" become "A", "B". A null list from the
                // config becomes an empty collection first.
                LoginConnections =  new ObservableCollection<LoginConnection>(LoginConnections.OrderBy(x => x.Header));
              
                // Kept so a server export can send the rest of the configuration along with the
                // edited connection list.
                ConfigModel = auth;
            }
        }

        public AuthConfigModel ConfigModel { get; set; }

        /// <summary>
        /// Opens a non-modal OK/Cancel dialog naming the server and does not await it. ResultWindow
        /// is read right after the call starts, and the cast yields null if it is not a
        /// DialogWindow, which is why callers close it with ?. .
        /// </summary>
        private DialogWindow ShowProgressDialog(string serverNameIn)
        {
            DialogPar lcDialogPar = null;
            lcDialogPar = new DialogPar()
            {
                DialogType = DialogType.OkCancel,
                Content = string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ConnectToServer"), serverNameIn),
                Width = 400,
                Height = 200,
                CanResize = false,
                CanMaximize = false,
                ShowNotModal = true,
                Parent = Parent,
                PrimaryButtonText ="Abort",
                OkPressedFunc = () => false
                
            };

            _ = _dialogService.ShowDialogWithResultAsync(lcDialogPar);
            return lcDialogPar.ResultWindow as DialogWindow;
        }

        /// <summary>
        /// Does nothing without a source. A failure in GetLoginConnections is logged and ends the
        /// import before any dialog opens.
        /// </summary>
        private async void ImportConnections()
        {
            var connectionString = ImportExportSource;
            if (string.IsNullOrEmpty(connectionString))
            {
                return;
            }

            try
            {
                await GetLoginConnections();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                return;
            }

            if (connectionString.Equals("local", StringComparison.InvariantCultureIgnoreCase))
            {
                IsImporting = true;
                var directory =
                    new OpenFileDialog
                    {
                        Filter = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("XmlFile")
                    };
                if (directory.ShowDialog().GetValueOrDefault())
                {
                    try
                    {
                        // The file check is a substring test on the full path, so any name that
                        // contains ".xml" anywhere passes. Anything else only sets a status
                        // message.
                        if (directory.FileName.Contains(".xml"))
                        {
                            var loginConnectionsImported = new List<LoginConnection>();

                            using (FileStream fs = new FileStream(directory.FileName, FileMode.Open))
                            {
                                // The file must hold a serialized List<LoginConnection>.
                                // Deserialization errors reach the catch below and are only
                                // logged.
                                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<LoginConnection>));
                                loginConnectionsImported = (List<LoginConnection>)serializer.Deserialize(fs);
                            }

                            // An empty file list leaves the current connections untouched and
                            // reports the wrong-file-or-empty status. A non-empty list replaces
                            // them, sorted by Header.
                            if (loginConnectionsImported.Any())
                            {
                                LoginConnections.Clear();
                                LoginConnections = new( loginConnectionsImported.OrderBy(x => x.Header));

                                SelectedLoginConnection = LoginConnections[0]; 

                                SetStatusText(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ConnectionListImported"));
                            }
                            else
                                SetStatusText(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("WrongFileOrEmpty"));


                        }
                        else
                        {
                            var format = string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("WrongFileFormat"), "XML");
                            SetStatusText(format);
                        }

                    }
                    catch (Exception e)
                    {
                        Logger.LogError(e);

                    }
                }
            }
            else
            {
                var lcWcfConnector = new WcfConnector();
                var builder = new UriBuilder(connectionString);
                var server = $"{builder.Host}:{builder.Port}";
                SetStatusText(string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ConnectToServer"),server));
                var lcWindow = ShowProgressDialog(server);
                try
                {
                    // The connector is asked for the server's connection list by passing
                    // "#GetConnectionServerList#" in the Login call. The request itself goes out
                    // in InitializeAsync.
                    lcWcfConnector.Login(connectionString, "", "#GetConnectionServerList#", "", "", false, null,null);

                    var lcResult = await lcWcfConnector.InitializeAsync();
                    // The progress window is closed and cleared as soon as the call returns, so
                    // the finally block closes it only when an exception skipped this step.
                    lcWindow?.Close();
                    lcWindow = null;
                    // The server answers with an XML-serialized AuthConfigModelEx in
                    // HiddenLoginData. Only its LoginConnections are used.
                    if (lcWcfConnector.NoError && lcWcfConnector.HiddenLoginData != null)
                    {
                        var connections = new List<LoginConnection>();

                        using (TextReader reader = new StringReader(lcWcfConnector.HiddenLoginData))
                        {
                            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(AuthConfigModelEx));
                            var authConfig = (AuthConfigModelEx)serializer.Deserialize(reader);
                            if (authConfig != null)
                            {
                                connections = authConfig.LoginConnections;
                            }
                        }

                        // Same rule as the file import: an empty answer keeps the current list and
                        // a non-empty one replaces it, sorted and with the first entry selected.
                        if (connections.Any())
                        {
                            LoginConnections.Clear();
                            LoginConnections = new(connections.OrderBy(x => x.Header));

                            SelectedLoginConnection = LoginConnections[0];

                            SetStatusText(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ConnectionListImported"));
                        }
                        else
                        {
                            SetStatusText(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("WrongFileOrEmpty"));
                        }
                    }

                    else
                    {
                        SetStatusText(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ErrorConnectionListImport"));
                    }
                    
                }
                catch (Exception ex)
                {
                    // Connector and parsing errors are logged and also shown to the user in an
                    // info dialog.
                    Logger.LogError(ex.Message);
                    await _dialogService.ShowInfoDialogAsync(ex.Message, "OK", "LANRAVAN.starlight+", 500, 300);
                }
                finally
                {
                    // The session is closed on every path through the try, including errors.
                    await lcWcfConnector.CloseSessionAsync();
                    lcWindow?.Close();
                }
            }
        }

        /// <summary>
        /// Loads the current connections first, so what gets exported is the freshly read
        /// configuration rather than earlier in-memory edits. A missing source returns before any
        /// dialog opens.
        /// </summary>
        private async void ExportConnections()
        {
            try
            {
                var connectionString = ImportExportSource;
                if (string.IsNullOrEmpty(connectionString))
                {
                    return;
                }

                await GetLoginConnections();

                if (connectionString.Equals("local", StringComparison.InvariantCultureIgnoreCase))
                {
                    var directory =
                        new SaveFileDialog
                        {
                            Filter =
                            GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("XmlFile")
                        };
                    // Cancelling the save dialog writes nothing and shows the Aborted status.
                    if (directory.ShowDialog().GetValueOrDefault())
                    {
                        using (TextWriter writer = new StreamWriter(directory.FileName))
                        {
                            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<LoginConnection>));
                            // Writes the same List<LoginConnection> format that the file import
                            // reads back.
                            serializer.Serialize(writer, LoginConnections.ToList());
                        }
                        SetStatusText(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ConnectionListExported"));
                    }
                    else
                    {
                        SetStatusText(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Aborted"));
                    }


                }
                else
                {
                    var lcWcfConnector = new WcfConnector();
                    var builder = new UriBuilder(connectionString);
                    var lcDialog = ShowProgressDialog($"{builder.Host}:{builder.Port}");
                    try
                    {

                        // Reuses the last read configuration when it is an AuthConfigModelEx,
                        // otherwise a new one, and overwrites only its LoginConnections with the
                        // current list.
                        var authConfig = ConfigModel as AuthConfigModelEx ?? new AuthConfigModelEx();
                        authConfig.LoginConnections = LoginConnections.ToList();

                        string authString = null;
                        using (var textWriter = new StringWriter())
                        {
                            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(AuthConfigModelEx));
                            serializer.Serialize(textWriter, authConfig);
                            authString = textWriter.ToString();
                        }

                        
                        if (!string.IsNullOrEmpty(authString))
                        {


                            // The serialized configuration travels as the Login call's second
                            // argument, with "#SetConnectionServerList#" selecting the store
                            // operation. An empty XML string skips the call entirely.
                            lcWcfConnector.Login(connectionString, authString, "#SetConnectionServerList#", "", "", false, null, null);

                            var lcResult = await lcWcfConnector.InitializeAsync();
                            lcDialog?.Close();
                            lcDialog = null;
                            // On failure, the status shows the text returned by InitializeAsync.
                            // On success it shows the exported message.
                            if (!lcWcfConnector.NoError)
                            {
                                SetStatusText(lcResult);
                            }
                            else { SetStatusText(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ConnectionListExported")); }



                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex.Message);
                        await _dialogService.ShowInfoDialogAsync(ex.Message, "OK", "LANRAVAN.starlight+", 500, 300);
                    }
                    finally
                    {
                        await lcWcfConnector.CloseSessionAsync();
                        lcDialog?.Close();
                    }

                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Non-empty text is shown on a ForestGreen background for every message, errors included.
        /// Empty text hides the block and makes its background transparent.
        /// </summary>
        private void SetStatusText(string status)
        {

            if (String.IsNullOrEmpty(status))
            {
                tbErrors.Text = "";
                tbErrors.Background =new SolidColorBrush( Colors.Transparent);

                tbErrors.Visibility = Visibility.Hidden;
            }
            else
            {
                tbErrors.Text = status;
                tbErrors.Background = new SolidColorBrush(Colors.ForestGreen);
                tbErrors.Visibility = Visibility.Visible;
            }
        }

        #endregion Private Methods

        #region IDisposable Implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The rtDisposed flag makes repeated calls do nothing. Managed cleanup runs only when
        /// called from Dispose().
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;
            if (pmDisposing)
            {
                // Free any other managed objects here.
                rtHandle.Dispose();

                // Closes the popup, disposes its child when that child implements IDisposable, and
                // detaches the child from the popup.
                if (rtElementSelectionPopup != null)
                {
                    rtElementSelectionPopup.IsOpen = false;
                    if (rtElementSelectionPopup.Child != null)
                    {
                        IDisposable lcDisposable = rtElementSelectionPopup.Child as IDisposable;
                        if (lcDisposable != null)
                        {
                            lcDisposable.Dispose();
                            lcDisposable = null;
                        }

                        rtElementSelectionPopup.Child = null;
                        
                    }
                }
            }

            rtDisposed = true;
        }

        #endregion IDisposable Implementation

        /// <summary>
        /// Clears the old status before asking for confirmation. The dialog task is waited on
        /// synchronously, so the import or export starts only after Yes and is not awaited.
        /// </summary>
        private void btnDoImportOrExport_Click(object sender, RoutedEventArgs e)
        {
            SetStatusText("");

            if (rbImport.IsChecked.GetValueOrDefault())

            {
                var isOk = _dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized(
                        "ImportConnectionsQuestion"),
                    DialogType = DialogType.YesNo,
                    DialogIcon = DialogIcon.Question,
                    Width = 500
                }).ConfigureAwait(true);
                if (isOk.GetAwaiter().GetResult() == DialogResult.Yes)
                {
                    ImportConnections();
                }
            }
            else
            {
                // The export question changes wording when the target is the server list rather
                // than a file.
                var question = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ExportConnectionsQuestion");
                if (RbConnectionListFromServer.IsChecked.GetValueOrDefault())
                {
                    question = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ExportConnectionsFromServerQuestion");
                }
                var isOk = _dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = question,
                    DialogType = DialogType.YesNo,
                    DialogIcon = DialogIcon.Question,
                    Width = 500
                }).ConfigureAwait(true);
                if (isOk.GetAwaiter().GetResult() == DialogResult.Yes)
                {
                    ExportConnections();

                }
            }
        }

        /// <summary>
        /// Hosts a ConnectionListImportExport control that shares this view's view model, and waits
        /// synchronously for the dialog to finish. The OK handler stores the control's
        /// ImportExportSource only when GetData succeeds and otherwise null. That captured value is
        /// what the method returns.
        /// </summary>
        private string CallImportExportDialog(bool forExportIn)
        {
            string importExportSource = null;
            var control = new ConnectionListImportExport(forExportIn) { DataContext = ViewModel };
            var isOk = _dialogService.ShowDialogWithResultAsync(new DialogPar()
            {
                DialogType = DialogType.YesNo,
                Content = control,
                Width = 500,
                Height = 400,
                CanResize = false,
                CanMaximize = false,
                CanExecuteOkFunc = control.CanExecuteOkFunc,
                OkPressedFunc = () =>
                {                        
                    if (control.GetData())
                    {
                        importExportSource = control.ImportExportSource;
                    }
                    else
                    {
                        importExportSource = null;
                    }

                     return String.IsNullOrEmpty(importExportSource);
                }
            }).ConfigureAwait(true);
            isOk.GetAwaiter().GetResult();

            return importExportSource;

        }

        /// <summary>
        /// Both hyperlinks open the import/export dialog and ignore the source it returns.
        /// </summary>
        private void ImportHyperlink_Click(object sender, RoutedEventArgs e)
        {
            CallImportExportDialog(false);
        }

        private void ExportHyperlink_Click(object sender, RoutedEventArgs e)
        {
            CallImportExportDialog(true);
        }
    }
}
