/*
 * Edits a list of login connections for a WPF dialog. Selecting a connection copies its fields
 * into editable properties. Saving validates those properties, copies them back onto the stored
 * entry, writes the whole list through IAuthConfigService and reloads it. Before the selection
 * changes, or when the dialog exits or is escaped, the editable properties are compared with the
 * stored entry and the user may be asked to save. Import and export go either to a local XML file
 * or to a server through WcfConnector using marker commands. A second, independent list of server
 * entries is loaded lazily from connserver.cfg, reordered, and written back whole. Most dialogs
 * and I/O are waited on synchronously on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Dialog;
using GalmeVo.WPF.Controls;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Services;
using GalmeVo.WPF.Wiring;
using SolriNia.WPF.Helpers;
using BelveRio;
using BelveRio.Commanding;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using BelveRio.MVVM;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using Unity;

namespace GalmeVo.WPF.ViewModels
{
    public class LoginConnectionManagerViewModel : ViewModelBase
    {
        /// <summary>
        /// Puts the editable properties into their default state before any connection is loaded;
        /// Init must run afterwards to fill the list and pick a selection. LoginConnections is
        /// assigned first because its getter copies the backing field, and the ObservableCollection
        /// copy constructor throws on a null source.
        /// </summary>
        public LoginConnectionManagerViewModel()
        {
            LoginConnections = new ObservableCollection<LoginConnection>();
            // Resolved from PresentationInstances, a different container from the ones used for
            // the dialog service below.
            StarSettings = PresentationInstances.Container.Resolve<IStarSettings>();
            AddConnectionCommand = new RelayCommand(NewConnection);
            DeleteConnectionCommand = new RelayCommand(DeleteConnection);
            SaveConnectionCommand = new RelayCommand<LoginConnection>(SaveConnection);
            ImportConnectionsCommand = new RelayCommand(ImportConnections);
            ExportConnectionsCommand = new RelayCommand(ExportConnections);
            ExitCommand = new RelayCommand(ExitDialog);
            TestConnectionCommand = new RelayCommand<LoginConnection>(TestConnection);
            ConnectionName = "";
            PortValue = DefaultPort;
            PortIsChecked = DefaultIsPortOn;
            SecurePwdInput = DefaultUseSecure;
            ServerName = DefaultServer;
            ServicePostfix = DefaultServicePostfix;
            SelectedProtocol = Http;
            DefaultProject = "";
            ConnectionIsIIS = DefaultIsIis;
            Login = "";
            SaveLastValidLogin = DefaultSaveLastValidLogin;


            // Ensure _dialogService is set
            if (_dialogService == null)
            {
                // The field has no initializer, so this resolve runs on every construction; the
                // DialogService property keeps a separate StaticInstances fallback for the case
                // where the field is still null.
                _dialogService = WpfContainerManager.Container!.Resolve<IDialogService>();
            }

            // This service backs only the ConnectionServerList region. The login connections
            // themselves are saved through IAuthConfigService in SaveConnection.
            connServerConfig = new ProtectedAuthConfigService("connserver.cfg");
        }

        /// <summary>
        /// Raised by _OnExitPressed after any pending save prompt has been handled.
        /// </summary>
        public event Action? OnExitPressed;

        /// <summary>
        ///     <inheritdoc cref="IStarSettings" />
        /// </summary>
        public IStarSettings StarSettings { get; set; }

        public IDialogService DialogService
        {
            get
            {
                if (_dialogService == null)
                {
                    _dialogService = StaticInstances.Container!.Resolve<IDialogService>();
                }

                return _dialogService;
            }
        }

        public Brush? MessagesButtonForeground { get; set; }

        /// <summary>
        /// Looks only at the IsDirty flag. Unlike AskForSavingIfNeeded, it does not compare field
        /// values, so unsaved edits made without setting IsDirty are not offered for saving here.
        /// </summary>
        protected void _OnExitPressed()
        {
            if (IsDirty)
            {
                SaveWhenDirty();
            }

            OnExitPressed?.Invoke();
        }

        /// <summary>
        /// Blocks on the dialog task through .Result until the user answers. With fromClosingDialog
        /// true, no prompt is shown and the connection is saved at once. SaveConnection is async
        /// void, so IsDirty is cleared as soon as it returns at its first await, before the write
        /// has finished.
        /// </summary>
        private void SaveWhenDirty(bool fromClosingDialog = false)
        {
            DialogResult res;
            if (!fromClosingDialog)
            {
                // _selectedLoginConnection is dereferenced for its name, so callers must have a
                // selection; AskForSavingIfNeeded checks this before calling.
                var text = string.Format(ResourceExtensions.GetLocalized("ShouldSaveConnection"),
                    _selectedLoginConnection.ConnectionName);
                res = DialogService.ShowContentDialogWithResultAsync(text,
                    ResourceExtensions.GetLocalized("SavingCurrentConnection"),
                    ResourceExtensions.GetLocalized("Save"),
                    ResourceExtensions.GetLocalized("cancel"), 500, 300, false).Result;
            }
            else
            {
                res = DialogResult.OK;
            }

            if (res == DialogResult.OK || fromClosingDialog)
            {
                SaveConnection(_selectedLoginConnection);
                IsDirty = false;
            }
        }

        /// <summary>
        /// Variant used by AskOnEscapePressed. It always prompts and returns true only when the
        /// user chose Save. IsDirty is cleared on both paths, so a cancel discards the pending
        /// flag.
        /// </summary>
        private bool SaveWhenDirtyClosed()
        {
            var text = string.Format(ResourceExtensions.GetLocalized("ShouldSaveConnection"),
                _selectedLoginConnection.ConnectionName);
            var res = DialogService.ShowContentDialogWithResultAsync(text,
                ResourceExtensions.GetLocalized("SavingCurrentConnection"),
                ResourceExtensions.GetLocalized("Save"),
                ResourceExtensions.GetLocalized("cancel"), 500, 300, false).Result;

            if (res == DialogResult.OK)
            {
                SaveConnection(_selectedLoginConnection);
                IsDirty = false;
                return true;
            }

            IsDirty = false;
            return false;
        }

        private void ExitDialog()
        {
            _OnExitPressed();
        }

        /// <summary>
        /// GetImportExportSource returns either "local" or a server address. Null or empty means
        /// the user cancelled or gave no valid data, and nothing happens.
        /// </summary>
        private async void ExportConnections()
        {
            var connectionString = GetImportExportSource(true);

            if (string.IsNullOrEmpty(connectionString))
            {
                return;
            }

            if (connectionString.Equals("local", StringComparison.InvariantCultureIgnoreCase))
            {
                var filedialog = new Microsoft.Win32.SaveFileDialog();
                filedialog.Filter = ResourceExtensions.GetLocalized("XmlFile");
                if (filedialog.ShowDialog() == true)
                {
                    try
                    {
                        // Writes the whole list as List<LoginConnection>, the same type the local
                        // import path reads back, so an exported file can be re-imported directly.
                        using (TextWriter txtWriter = new StreamWriter(filedialog.FileName))
                        {
                            var serializer = new XmlSerializer(typeof(List<LoginConnection>));
                            serializer.Serialize(txtWriter, LoginConnections.ToList());
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex.Message);
                        await DialogService.ShowInfoDialogAsync(ex.Message, "OK", "LANRAVAN.starlight+", 500, 300, false);
                    }
                }
            }
            else
            {
                var lcWcfConnector = new WcfConnector();
                // The parsed URI is used only to show host:port in the progress dialog. The raw
                // connection string is what is passed to the connector.
                var uri = new UriBuilder(connectionString);
                var dlg = ShowProgressDialog($"{uri.Host}:{uri.Port}");

                try
                {
                    // When ConfigModel is an AuthConfigModelEx, that same instance is reused and
                    // its LoginConnections is overwritten, so the other settings travel with the
                    // list and ConfigModel now holds the current list.
                    var oldSettings = ConfigModel as AuthConfigModelEx ?? new AuthConfigModelEx();
                    oldSettings.LoginConnections = LoginConnections.ToList();
                    string? xmlString = null;
                    using (var writer = new StringWriter())
                    {
                        var serializer = new XmlSerializer(typeof(AuthConfigModelEx));
                        serializer.Serialize(writer, oldSettings);
                        xmlString = writer.ToString();
                    }

                    if (!string.IsNullOrEmpty(xmlString))
                    {
                        // Top priority! Try to directly connect to the IIS Hosting service
                        lcWcfConnector.Login(connectionString, xmlString, "#SetConnectionServerList#", "", "", false);
                        var initResult = await lcWcfConnector.InitializeAsync();
                        dlg?.Close();
                        // Nulling the dialog after closing it keeps the finally block from closing
                        // it a second time.
                        dlg = null;
                        if (!lcWcfConnector.NoError)
                        {
                            await DialogService.ShowInfoDialogAsync(initResult, "OK", "LANRAVAN.starlight+", 500, 300, false);
                            return;
                        }

                        var connExoported = ResourceExtensions.GetLocalized("ConnectionListExported");
                        await DialogService.ShowInfoDialogAsync(connExoported, "OK", "LANRAVAN.starlight+", 500, 300,
                            false);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex.Message);
                    await DialogService.ShowInfoDialogAsync(ex.Message, "OK", "LANRAVAN.starlight+", 500, 300, false);
                }
                finally
                {
                    // Runs on every path, including the early return after a connector error, so
                    // the session is always closed.
                    await lcWcfConnector.CloseSessionAsync();
                    dlg?.Close();
                }
            }
        }

        /// <summary>
        /// Mirrors ExportConnections. "local" reads an XML file, and anything else is treated as a
        /// server address queried with the get-list marker. A non-empty result replaces the whole
        /// list, sorted by Header, and selects its first entry.
        /// </summary>
        private async void ImportConnections()
        {
            var connectionString = GetImportExportSource(false);
            if (string.IsNullOrEmpty(connectionString))
            {
                return;
            }

            if (connectionString.Equals("local", StringComparison.InvariantCultureIgnoreCase))
            {
                //local
                IsImporting = true;
                var filedialog = new Microsoft.Win32.OpenFileDialog();
                filedialog.Filter = ResourceExtensions.GetLocalized("XmlFile");
                if (filedialog.ShowDialog() == true)
                {
                    try
                    {
                        // A plain, case-sensitive substring test: "list.xml.bak" passes, while
                        // "list.XML" is rejected with the wrong-format message.
                        if (filedialog.FileName.Contains(".xml"))
                        {
                            var lcs = new List<LoginConnection>();

                            using (var reader = new FileStream(filedialog.FileName, FileMode.Open))
                            {
                                var serializer = new XmlSerializer(typeof(List<LoginConnection>));
                                lcs = (List<LoginConnection>)serializer.Deserialize(reader);
                            }

                            if (lcs.Any())
                            {
                                // Clear acts on the copy the getter returns, not on the backing
                                // field. The list is actually replaced by the setter on the next
                                // line.
                                LoginConnections.Clear();
                                LoginConnections = new ObservableCollection<LoginConnection>(
                                    lcs.OrderBy(x => x.Header));
                                // Goes through the selection setter, which loads this entry's
                                // fields into the editable properties.
                                SelectedLoginConnection = LoginConnections[0];
                            }
                            else
                            {
                                var wrongFile = ResourceExtensions.GetLocalized("WrongFileOrEmpty");
                                await DialogService.ShowInfoDialogAsync(wrongFile, "OK", "LANRAVAN.starlight+", 500, 300,
                                    false);
                            }
                        }
                        else
                        {
                            var wrongFile = string.Format(ResourceExtensions.GetLocalized("WrongFileFormat"), "XML");
                            await DialogService.ShowInfoDialogAsync(wrongFile, "OK", "LANRAVAN.starlight+", 500, 300,
                                false);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Local import errors are only logged, with no dialog, unlike the remote
                        // branch.
                        Logger.LogError(ex);
                    }
                }

                // Also covers the case where the file dialog was cancelled, in which no selection
                // change consumed the flag.
                IsImporting = false;
            }
            else
            {
                var lcWcfConnector = new WcfConnector();
                var uri = new UriBuilder(connectionString);
                var dlg = ShowProgressDialog($"{uri.Host}:{uri.Port}");

                try
                {
                    // Top priority! Try to directly connect to the IIS Hosting service
                    lcWcfConnector.Login(connectionString, "", "#GetConnectionServerList#", "", "", false);
                    var initResult = await lcWcfConnector.InitializeAsync();                   
                    dlg?.Close();
                    dlg = null;

                    // A null HiddenLoginData is treated like a connector error and shows the
                    // import-error message.
                    if (lcWcfConnector.NoError && lcWcfConnector.HiddenLoginData != null)
                    {
                        var lcs = new List<LoginConnection>();
                        using (var reader = new StringReader(lcWcfConnector.HiddenLoginData))
                        {
                            var serializer = new XmlSerializer(typeof(AuthConfigModelEx));
                            var authConfig = (AuthConfigModelEx)serializer.Deserialize(reader);
                            if (authConfig != null)
                            {
                                lcs = authConfig.LoginConnections;
                            }
                        }

                        if (lcs.Any())
                        {
                            LoginConnections.Clear();
                            LoginConnections = new ObservableCollection<LoginConnection>(
                                lcs.OrderBy(x => x.Header));
                            SelectedLoginConnection = LoginConnections[0];

                            var okImport = ResourceExtensions.GetLocalized("ConnectionListImported");
                            await DialogService.ShowInfoDialogAsync(okImport, "OK", "LANRAVAN.starlight+", 500, 300,
                                false);
                        }
                        else
                        {
                            var wrongFile = ResourceExtensions.GetLocalized("WrongFileOrEmpty");
                            await DialogService.ShowInfoDialogAsync(wrongFile, "OK", "LANRAVAN.starlight+", 500, 300,
                                false);
                        }
                    }
                    else
                    {
                        var errImport = ResourceExtensions.GetLocalized("ErrorConnectionListImport");
                        await DialogService.ShowInfoDialogAsync(errImport, "OK", "LANRAVAN.starlight+", 500, 300, false);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex.Message);
                    await DialogService.ShowInfoDialogAsync(ex.Message, "OK", "LANRAVAN.starlight+", 500, 300, false);
                }
                finally
                {
                    await lcWcfConnector.CloseSessionAsync();
                    dlg?.Close();
                }
            }
        }

        /// <summary>
        /// Starts a non-modal progress dialog without awaiting it and returns the window the dialog
        /// service stored in ResultWindow. Returns null when that is not a DialogWindow; callers
        /// use ?. for this reason.
        /// </summary>
        private DialogWindow? ShowProgressDialog(string serverNameIn)
        {
            DialogPar dpar = null;

            dpar = new DialogPar
            {
                DialogType = DialogType.DoWorkWindowFullModal,
                Content = string.Format(ResourceExtensions.GetLocalized("ConnectToServer"), serverNameIn),
                Width = 400,
                Height = 200,
                CanResize = false,
                CanMaximize = false,
                ShowNotModal = true,
                Parent = Parent,
                PrimaryButtonText = "Abort",
                OkPressedFunc = () => { return false; }
            };

            // Uses the field directly rather than the DialogService property, so it relies on the
            // constructor having resolved it.
            _dialogService.ShowDialogWithResultAsync(dpar);

            return dpar.ResultWindow as DialogWindow;
        }

        /// <summary>
        /// Shows the import/export source dialog and blocks until it closes. The OK handler
        /// captures the source into connectionString. The result is null when the dialog is
        /// cancelled or GetData reports failure.
        /// </summary>
        private string? GetImportExportSource(bool forExportIn)
        {
            string? connectionString = null;
            var connectionListImport = new ConnectionListImportExport(forExportIn) { DataContext = this };
            _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                DialogType = DialogType.OkCancelWindowFullModal,
                Content = connectionListImport,
                Width = 500,
                Height = 400,
                CanResize = false,
                CanMaximize = false,
                CanExecuteOkFunc = connectionListImport.CanExecuteOkFunc,
                OkPressedFunc = () =>
                {
                    if (connectionListImport.GetData())
                    {
                        connectionString = connectionListImport.ImportExportSource;
                    }
                    else
                    {
                        connectionString = null;
                    }

                    // Returns true exactly when no source was obtained.
                    return string.IsNullOrEmpty(connectionString);
                }
            }).ConfigureAwait(true).GetAwaiter().GetResult();

            return connectionString;
        }

        /// <summary>
        /// Loads the connections from an auth config model. An extended model supplies
        /// LoginConnections directly. When that list is empty, or the model is a plain
        /// AuthConfigModel, entries are built from Urls instead. The result is sorted by Header.
        /// The entry flagged Selected is chosen if present, otherwise the first entry, and null
        /// when the list is empty.
        /// </summary>
        public void Init(AuthConfigModel authConfigModel)
        {
            ConfigModel = authConfigModel;

            if (ConfigModel is AuthConfigModelEx)
            {
                if (((AuthConfigModelEx)ConfigModel).LoginConnections != null)
                {
                    LoginConnections = new ObservableCollection<LoginConnection>(
                        ((AuthConfigModelEx)ConfigModel).LoginConnections);
                }
                else
                {
                    LoginConnections = new ObservableCollection<LoginConnection>();
                }

                if (!LoginConnections.Any()
                    && ((AuthConfigModelEx)ConfigModel).Urls != null
                    && ((AuthConfigModelEx)ConfigModel).Urls.Any())
                {
                    // Only when there are no stored connections, so existing entries are never
                    // duplicated from Urls.
                    PopulateConnectionsFromUrls();
                }
            }
            else
            {
                if (ConfigModel.Urls != null
                    && ConfigModel.Urls.Any())
                {
                    PopulateConnectionsFromUrls();
                }
            }

            // final sorting
            LoginConnections = new ObservableCollection<LoginConnection>(LoginConnections.OrderBy(x => x.Header));
            if (LoginConnections.Any())
            {
                // GetSelected uses SingleOrDefault, so at most one stored connection may carry
                // Selected; more than one makes it throw.
                var selected = GetSelected();
                if (selected != null)
                {
                    SelectedLoginConnection = selected;
                }
                else
                {
                    SelectedLoginConnection = LoginConnections[0];
                }
            }
            else
            {
                SelectedLoginConnection = null;
            }

            // Resets the test status text to its neutral label after loading.
            TestResult = ResourceExtensions.GetLocalized("ConnectionTest");
        }

        private void PopulateConnectionsFromUrls()
        {
            foreach (var url in ConfigModel.Urls.Distinct())
            {
                var lc = new LoginConnection();

                var comps = url.Split(':');
                if (comps.Length > 1)
                {
                    // Any scheme other than https, compared case-insensitively through ToUpper,
                    // becomes HTTP, including unknown schemes.
                    if (comps[0].ToUpper().Equals(Https))
                    {
                        lc.Protocol = Https;
                    }
                    else
                    {
                        lc.Protocol = Http;
                    }

                    if (comps.Length > 2)
                    {
                        lc.ServerName = comps[1].TrimStart('/');
                        // With no '/' after the port, the postfix is empty.
                        comps[2] = comps[2].Contains('/') ? comps[2] : comps[2] + "/";
                        var rightCut = comps[2].IndexOf('/');
                        if (rightCut > -1)
                        {
                            // If the port text does not parse, for example "abc/x", Port keeps its
                            // default while the postfix "x" is still taken.
                            if (uint.TryParse(comps[2].Substring(0, rightCut), out var port))
                            {
                                lc.Port = port;
                                // This sets the view model's PortIsChecked, not a field of lc, so
                                // the created connection's IsPortOn is not set here.
                                PortIsChecked = true;
                            }

                            lc.ServicePostfix = comps[2].Substring(rightCut + 1);
                        }
                    }
                    else
                    {
                        PortIsChecked = false;
                        var left = comps[1].TrimStart('/').Split(new[] { '/' }, 2);
                        lc.ServerName = left[0];
                        if (left.Length > 1)
                        {
                            // The full rest of the path is kept here, as in the port branch
                            // above.
                            lc.ServicePostfix = left[1];
                        }
                    }
                }

                lc.SaveLastValidLogin = true;
                lc.Url = url;
                lc.Id = Guid.NewGuid();
                // Adds to the backing field because the LoginConnections getter returns a copy,
                // and adding to that copy would be lost.
                _loginConnections?.Add(lc);
            }
        }

        /// <summary>
        /// Saves the editable properties into the stored entry with the argument's Id. It validates
        /// first and shows the collected messages on failure. It then writes the whole list merged
        /// into the settings read from the service, reloads from storage, and reselects. The items
        /// in the getter's copy are the same objects as in the backing list, so assigning onto
        /// loginConnection changes the stored entry.
        /// </summary>
        private async void SaveConnection(LoginConnection? connection)
        {
            if (connection == null)
            {
                return;
            }

            var loginConnection = LoginConnections.SingleOrDefault(x => x.Id.Equals(connection.Id));
            if (loginConnection == null)
            {
                return;
            }

            var result = string.Empty;
            // Validation looks at the editable properties, not at the fields of the passed
            // connection.
            if (!CheckConnection(out result))
            {
                var message = string.Format("{0}{1}{2}", ResourceExtensions.GetLocalized("WrongData"),
                    Environment.NewLine, result);
                await DialogService.ShowInfoDialogAsync(message, "OK", "LANRAVAN.starlight+", 500, 300, false);
                return;
            }

            loginConnection.ConnectionName = ConnectionName;
            loginConnection.DefaultProjectName = DefaultProject;
            loginConnection.Login = Login;
            loginConnection.SaveLastValidLogin = SaveLastValidLogin;
            loginConnection.Port = PortValue;
            loginConnection.IsPortOn = PortIsChecked;
            loginConnection.Protocol = SelectedProtocol;
            loginConnection.ServerName = ServerName;
            loginConnection.ServicePostfix = ServicePostfix;
            // The stored Url is rebuilt from the current protocol, server, port and postfix
            // through the ResolvedUrl getter.
            loginConnection.Url = ResolvedUrl;
            loginConnection.IsIisConnection = ConnectionIsIIS;
            loginConnection.SecurePassword = SecurePwdInput;

            var service = StaticInstances.Container!.Resolve<IAuthConfigService>();
            var oldSettings = await service.ReadAsync();
            var newSettings = new AuthConfigModelEx(oldSettings, LoginConnections.ToList());
            oldSettings.AppendUrl(ResolvedUrl);
            await service.WriteAsync(newSettings);
            IsDirty = false;

            // refresh here:
            var storedConfig = await service.ReadAsync();
            // Reloading from storage replaces the in-memory list with what was actually written.
            // The selection setter then reloads the editable properties from the entry flagged
            // Selected.
            LoginConnections = new ObservableCollection<LoginConnection>(storedConfig.LoginConnections);
            SelectedLoginConnection = storedConfig.GetSelected();
        }

        /// <summary>
        /// Collects every failing rule, each preceded by two line breaks, and returns false if any
        /// rule failed. For IIS connections the postfix must not contain "talvetrowcfservice" in
        /// any case and the port must be off. The default postfix "TalveTroWCF/TalveTroWCFService"
        /// therefore fails once IIS is turned on, until the postfix is changed.
        /// </summary>
        private bool CheckConnection(out string result)
        {
            result = "";
            if (string.IsNullOrEmpty(ConnectionName))
            {
                result += string.Format("{0}{0}{1}", Environment.NewLine,
                    ResourceExtensions.GetLocalized("EmptyNamed"));
            }

            if (string.IsNullOrEmpty(ServerName))
            {
                result += string.Format("{0}{0}{1}", Environment.NewLine,
                    ResourceExtensions.GetLocalized("EmptyServerName"));
            }

            if (string.IsNullOrEmpty(ServicePostfix))
            {
                result += string.Format("{0}{0}{1}", Environment.NewLine,
                    ResourceExtensions.GetLocalized("EmptyEndpoint"));
            }

            if (ConnectionIsIIS)
            {
                //http does not necessarily equal a IIS connection
                if (ServicePostfix != null && ServicePostfix.ToLower().Contains("talvetrowcfservice"))
                {
                    result += string.Format("{0}{0}{1}", Environment.NewLine,
                        ResourceExtensions.GetLocalized("WrongServer"));
                }

                if (PortIsChecked)
                {
                    result += string.Format("{0}{0}{1}", Environment.NewLine,
                        ResourceExtensions.GetLocalized("WrongPort"));
                }
            }
            else
            {
                // && binds tighter than ||, so a port below 1025 is rejected only when the port is
                // enabled, while a port above 65535 is rejected even when it is disabled. For
                // example, port 80 with the port enabled fails, and 70000 with the port disabled
                // also fails.
                if (PortIsChecked && PortValue < 1025 || PortValue > 65535)
                {
                    result += string.Format("{0}{0}{1}", Environment.NewLine,
                        ResourceExtensions.GetLocalized("InvalidPort"));
                }
            }

            if (!string.IsNullOrEmpty(result))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tests reachability and reports through TestResult and TestResultBool. With the port
        /// enabled on the passed connection, it opens a TCP connection to the editable ServerName
        /// and PortValue. The TcpClient(host, port) constructor connects synchronously and throws
        /// SocketException on failure, which both catch blocks turn into the error text. Otherwise
        /// it issues an HTTP GET against the connection's own stored fields.
        /// </summary>
        private void TestConnection(LoginConnection? connection)
        {
            try
            {
                if (connection!.IsPortOn)
                {
                    using (var client = new TcpClient(ServerName, (int)PortValue))
                    {
                        if (client.Connected)
                        {
                            TestResult = ResourceExtensions.GetLocalized("OkConnTest");
                            TestResultBool = true;
                        }
                        else
                        {
                            TestResult = ResourceExtensions.GetLocalized("ErrorConnTest");
                            TestResultBool = false;
                        }
                    }
                }
                else
                {
                    var url = $"{connection.Protocol}://{connection.ServerName}/{connection.ServicePostfix}";
                    CheckIISService(url);
                }
            }
            catch (SocketException)
            {
                TestResult = ResourceExtensions.GetLocalized("ErrorConnTest");
                TestResultBool = false;
            }
            catch (Exception)
            {
                TestResult = ResourceExtensions.GetLocalized("ErrorConnTest");
                TestResultBool = false;
            }
        }

        /// <summary>
        /// Blocks on GetAsync through .Result. Only a 2xx status counts as success, and other
        /// statuses append their name to the error text. Any exception, such as a DNS failure or
        /// timeout surfacing through .Result, appends its message. TestConnection ignores the
        /// return value and relies only on the two properties.
        /// </summary>
        private bool CheckIISService(string url)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var response = client.GetAsync(url).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        TestResultBool = true;
                        TestResult = ResourceExtensions.GetLocalized("OkConnTest");
                        return true;
                    }

                    TestResultBool = false;
                    TestResult = ResourceExtensions.GetLocalized("ErrorConnTest") + " : " +
                                 response.StatusCode.ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                TestResultBool = false;
                TestResult = ResourceExtensions.GetLocalized("ErrorConnTest") + " : " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Removes the selected connection from the in-memory list only; nothing is persisted until
        /// a later save writes the list. IsDeleting keeps the following selection change from
        /// offering to save the removed entry. If the list becomes empty, the selection is left
        /// unchanged.
        /// </summary>
        private void DeleteConnection()
        {
            if (_loginConnections != null && _loginConnections.Any())
            {
                // remove it from ui list
                var thisOne = _loginConnections.SingleOrDefault(x => x.Id.Equals(SelectedLoginConnection.Id));
                if (thisOne != null)
                {
                    IsDeleting = true;
                    _loginConnections.Remove(thisOne);
                }

                if (_loginConnections.Any())
                {
                    IsDeleting = true;
                    SelectedLoginConnection = LoginConnections[0];
                }
            }

            // Changes made directly to the backing field are not visible through the getter's
            // copies, so a change notification for the whole property is raised by hand.
            OnPropertyChanged(nameof(LoginConnections));
        }

        /// <summary>
        /// Offers a dialog with a proposed name such as "ConnectionName_4" when 3 connections
        /// exist. On OK it either clones the first connection whose name matches CloneName, then
        /// renames it, or creates one with default values. The new entry is added to the backing
        /// list and selected.
        /// </summary>
        private void NewConnection()
        {
            var names = new List<string>();
            foreach (var loginConnection in LoginConnections)
            {
                names.Add(loginConnection.ConnectionName);
            }

            // -1 when nothing is selected or the selected name is absent; it is passed on to the
            // dialog as the initial index.
            var selectedIndex = names.IndexOf(SelectedLoginConnection?.ConnectionName);

            var newName = $"ConnectionName_{LoginConnections?.Count + 1}";
            var simpleAddOrRename = new SimpleAddOrRename(ResourceExtensions.GetLocalized("NewConnection"));
            simpleAddOrRename.Init(newName, true, null);
            simpleAddOrRename.SetData(names, selectedIndex);
            var res = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                DialogType = DialogType.UserControlOkCancelWindowFullModal,
                Content = simpleAddOrRename,
                Width = 500,
                CanResize = false,
                CanMaximize = false,
                CanExecuteOkFunc = simpleAddOrRename.CanExecuteOkFunc
            }).ConfigureAwait(true);
            // Blocks on the dialog task until the user closes it.
            if (res.GetAwaiter().GetResult() == DialogResult.OK)
            {
                newName = simpleAddOrRename.GetData();

                LoginConnection? newLoginConnection = null;
                if (simpleAddOrRename.DoClonePlanner && !string.IsNullOrEmpty(simpleAddOrRename.CloneName))
                {
                    foreach (var lc in LoginConnections)
                    {
                        if (lc.ConnectionName.Equals(simpleAddOrRename.CloneName))
                        {
                            newLoginConnection = lc.Clone();
                            break;
                        }
                    }

                    if (newLoginConnection != null)
                    {
                        newLoginConnection.ConnectionName = newName;
                    }
                }
                else
                {
                    // Takes its Url from the current editable properties through ResolvedUrl, not
                    // from the default server and port passed alongside.
                    newLoginConnection = new LoginConnection(newName, SelectedProtocol,
                        DefaultServer, DefaultPort, DefaultIsPortOn, "",
                        DefaultServicePostfix,
                        ResolvedUrl,
                        string.Empty,
                        "",
                        DefaultSaveLastValidLogin,
                        DefaultIsIis,
                        DefaultUseSecure);
                }


                _loginConnections.Add(newLoginConnection);
                // Selecting the new entry first lets the setter compare and, if needed, save the
                // previously selected connection. IsDirty is set only afterwards, so that
                // comparison is not affected by the new entry.
                SelectedLoginConnection = _loginConnections.SingleOrDefault(x => x.Id.Equals(newLoginConnection.Id));
                OnPropertyChanged(nameof(LoginConnections));
                // Marks the new, not yet persisted entry so that leaving or exiting offers to save
                // it.
                IsDirty = true;
                IsEnabled = true;
            }
        }

        #region const

        private const string Http = "HTTP";
        private const string Https = "HTTPS";
        private const string DefaultServer = "localhost";
        private const int DefaultPort = 8888;
        private const bool DefaultIsPortOn = true;
        /// <summary>
        /// Unlike the neighbouring defaults, this and the next value are instance fields rather
        /// than constants.
        /// </summary>
        private bool DefaultUseSecure = false;
        private bool DefaultIsIis = false;
        private const bool DefaultSaveLastValidLogin = false;
        private const string DefaultServicePostfix = "TalveTroWCF/TalveTroWCFService";

        #endregion

        #region members

        private LoginConnection? _selectedLoginConnection;
        private List<string>? _protocols;
        private string? _selectedProtocol;
        private string _serverName;
        private bool _portIsChecked;
        private bool _securepwdinput;
        private bool _connectionIsIIS;
        private bool _saveLastValidLogin;
        private uint _portValue;
        private string _servicePostfix;
        private string _defaultProject;
        private string? _connectionName;
        private string? _login;
        private bool _isEnabled;
        private IDialogService? _dialogService;
        /// <summary>
        /// Backing store for LoginConnections. The getter hands out copies, so adds and removes
        /// that must persist in memory go through this field.
        /// </summary>
        private ObservableCollection<LoginConnection>? _loginConnections;
        private string? _testResult;
        private bool _testResultBool;
        private bool _isDirty;
        private ProtectedAuthConfigService connServerConfig;
        private ObservableCollection<ConnectionServerListEntry>? _connectionServerList;
        private ConnectionServerListEntry? _selectedConnectionServerListEntry;

        #endregion

        #region properties

        public object Parent { get; set; }

        /// <summary>
        /// Plain flag with no change notification; it is only read by the save-prompt logic.
        /// </summary>
        public bool IsDirty
        {
            get => _isDirty;
            set => _isDirty = value;
        }

        /// <summary>
        /// Each flag suppresses the save prompt for one selection change. The
        /// SelectedLoginConnection setter resets both after AskForSavingIfNeeded has read them.
        /// </summary>
        public bool IsDeleting { get; set; }
        public bool IsImporting { get; set; }
        /// <summary>
        /// Set by Init; ExportConnections reuses it as the base of the settings it sends.
        /// </summary>
        public AuthConfigModel ConfigModel { get; set; }

        /// <summary>
        /// Rebuilt whenever it is null or empty, so the list always holds at least HTTP and HTTPS.
        /// </summary>
        public List<string>? Protocols
        {
            get
            {
                if (_protocols == null || !_protocols.Any())
                {
                    _protocols = new List<string>
                    {
                        Http,
                        Https
                    };
                }

                return _protocols;
            }
        }

        public bool TestResultBool
        {
            get => _testResultBool;
            set
            {
                Set(ref _testResultBool, value);
            }
        }
        
        public string? ConnectionName
        {
            get => _connectionName;
            set
            {
                Set(ref _connectionName, value);
            }
        }

        public string SelectedProtocol
        {
            // The null-forgiving read relies on the constructor having set HTTP.
            get => _selectedProtocol!;
            set
            {
                Set(ref _selectedProtocol, value);
            }
        }

        public string? Login
        {
            get => _login;
            set
            {
                Set(ref _login, value);
            }
        }

        public string ServerName
        {
            get => _serverName;
            set
            {
                Set(ref _serverName, value);
            }
        }

        public bool PortIsChecked
        {
            get => _portIsChecked;
            set
            {
                Set(ref _portIsChecked, value);
            }
        }

        public bool SecurePwdInput
        {
            get => _securepwdinput;
            set
            {
                Set(ref _securepwdinput, value);
            }
        }

        public bool ConnectionIsIIS
        {
            get => _connectionIsIIS;
            set
            {
                Set(ref _connectionIsIIS, value);
            }
        }

        public bool SaveLastValidLogin
        {
            get => _saveLastValidLogin;
            set
            {
                Set(ref _saveLastValidLogin, value);
            }
        }

        public uint PortValue
        {
            get => _portValue;
            set
            {
                Set(ref _portValue, value);
            }
        }

        public string ServicePostfix
        {
            get => _servicePostfix;
            set
            {
                Set(ref _servicePostfix, value);
            }
        }

        public string? DefaultProject
        {
            get => _defaultProject;
            set
            {
                Set(ref _defaultProject, value);
            }
        }

        public string? TestResult
        {
            get => _testResult;
            set
            {
                Set(ref _testResult, value);
            }
        }

        /// <summary>
        /// The order matters. AskForSavingIfNeeded must compare the old selection with the editable
        /// properties before Set and _OnSelectedLoginConnection overwrite them with the new entry's
        /// values.
        /// </summary>
        public LoginConnection? SelectedLoginConnection
        {
            get => _selectedLoginConnection;
            set
            {
                AskForSavingIfNeeded(false);

                IsDeleting = false;
                IsImporting = false;

                TestResult = ResourceExtensions.GetLocalized("ConnectionTest");
                Set(ref _selectedLoginConnection, value);
                _OnSelectedLoginConnection(value);
            }
        }

        /// <summary>
        /// Compares the stored copy of the current selection with the editable properties, field by
        /// field. Url is not compared. If IsDirty is set or any field differs, it saves, with a
        /// prompt unless fromClosingDialog, except during a delete or import. If the selected Id is
        /// no longer in the list, compConn is null and the entry counts as changed.
        /// </summary>
        public void AskForSavingIfNeeded(bool fromClosingDialog = false)
        {
            if (_selectedLoginConnection != null)
            {
                var compConn = LoginConnections.SingleOrDefault(x => x.Id.Equals(_selectedLoginConnection.Id));
                var checkObject = compConn is not null
                                    && IsTheSameEvenWhenNull(compConn.ConnectionName, this.ConnectionName)
                                    && IsTheSameEvenWhenNull(compConn.DefaultProjectName, this.DefaultProject)
                                    && compConn.Port.Equals(this.PortValue)
                                    && compConn.IsPortOn.Equals(this.PortIsChecked)
                                    && compConn.SecurePassword.Equals(this.SecurePwdInput)
                                    && compConn.SaveLastValidLogin.Equals(this.SaveLastValidLogin)
                                    && compConn.IsIisConnection.Equals(this.ConnectionIsIIS)
                                    && IsTheSameEvenWhenNull(compConn.Protocol, this.SelectedProtocol)
                                    && IsTheSameEvenWhenNull(compConn.ServerName, this.ServerName)
                                    && IsTheSameEvenWhenNull(compConn.ServicePostfix, this.ServicePostfix)
                                    && IsTheSameEvenWhenNull(compConn.Login, this.Login);

                if (IsDirty || !checkObject)
                {
                    if (!IsDeleting && !IsImporting)
                    {
                        SaveWhenDirty(fromClosingDialog);
                    }
                }
            }
        }

        /// <summary>
        /// Same comparison as AskForSavingIfNeeded, but it returns true only when the user chose to
        /// save. It returns false when nothing changed, during a delete or import, or when the user
        /// cancelled.
        /// </summary>
        public bool AskOnEscapePressed()
        {
            if (_selectedLoginConnection != null)
            {
                var compConn = LoginConnections.SingleOrDefault(x => x.Id.Equals(_selectedLoginConnection.Id));
                var checkObject = compConn is not null
                                  && IsTheSameEvenWhenNull(compConn.ConnectionName, this.ConnectionName)
                                  && IsTheSameEvenWhenNull(compConn.DefaultProjectName, this.DefaultProject)
                                  && compConn.Port.Equals(this.PortValue)
                                  && compConn.IsPortOn.Equals(this.PortIsChecked)
                                  && compConn.SecurePassword.Equals(this.SecurePwdInput)
                                  && compConn.SaveLastValidLogin.Equals(this.SaveLastValidLogin)
                                  && compConn.IsIisConnection.Equals(this.ConnectionIsIIS)
                                  && IsTheSameEvenWhenNull(compConn.Protocol, this.SelectedProtocol)
                                  && IsTheSameEvenWhenNull(compConn.ServerName, this.ServerName)
                                  && IsTheSameEvenWhenNull(compConn.ServicePostfix, this.ServicePostfix)
                                  && IsTheSameEvenWhenNull(compConn.Login, this.Login);

                if (IsDirty || !checkObject)
                {
                    if (!IsDeleting && !IsImporting)
                    {
                        return SaveWhenDirtyClosed();
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Treats null, empty and whitespace-only strings as equal to each other. Otherwise it uses
        /// exact, case-sensitive equality with no trimming: null and "  " match, "a" and "A" do
        /// not, and " a" and "a" do not.
        /// </summary>
        private bool IsTheSameEvenWhenNull(string? comparedObj, string? comparedAgainst)
        {
            if (string.IsNullOrWhiteSpace(comparedObj) && string.IsNullOrWhiteSpace(comparedAgainst))
            {
                return true;
            }

            if (string.IsNullOrWhiteSpace(comparedObj) && !string.IsNullOrWhiteSpace(comparedAgainst))
            {
                return false;
            }

            if (!string.IsNullOrWhiteSpace(comparedObj) && string.IsNullOrWhiteSpace(comparedAgainst))
            {
                return false;
            }

            //this will return the right result, since both var are not null at this point
            if (comparedObj.Equals(comparedAgainst))
            {
                return true;
            }

            return false;
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                Set(ref _isEnabled, value);
            }
        }

        public string ResolvedUrl
        {
            get
            {
                if (!string.IsNullOrEmpty(SelectedProtocol))
                {
                    var url = new StringBuilder(SelectedProtocol);
                    url.Append("://");

                    var server = ServerName.Trim();
                    if (string.IsNullOrEmpty(server))
                    {
                        server = "LOCALHOST";
                    }

                    url.Append(server);
                    if (PortIsChecked)
                    {
                        url.Append(":" + PortValue);
                    }

                    if (!string.IsNullOrEmpty(ServicePostfix))
                    {
                        url.Append($@"/{ServicePostfix}");
                    }

                    return url.ToString();
                }

                return "";
            }
            set
            {
                var comps = value.Split(':');
                if (comps.Length > 1)
                {
                    if (comps[0].ToUpper().Equals(Https))
                    {
                        SelectedProtocol = Https;
                    }
                    else
                    {
                        SelectedProtocol = Http;
                    }

                    if (comps.Length > 2)
                    {
                        ServerName = comps[1].TrimStart('/');
                        // With no '/' after the port, the postfix is empty.
                        comps[2] = comps[2].Contains('/') ? comps[2] : comps[2] + "/";
                        var rigthCut = comps[2].IndexOf('/');
                        if (rigthCut > -1)
                        {
                            // When the port does not parse, PortValue and PortIsChecked keep their
                            // previous values while the postfix is still replaced.
                            if (uint.TryParse(comps[2].Substring(0, rigthCut), out var port))
                            {
                                PortValue = port;
                                PortIsChecked = true;
                            }

                            ServicePostfix = comps[2].Substring(rigthCut + 1);
                        }
                    }
                    else
                    {
                        PortIsChecked = false;
                        var left = comps[1].TrimStart('/').Split(new[] { '/' }, 2);
                        ServerName = left[0];
                        if (left.Length > 1)
                        {
                            ServicePostfix = left[1];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null selection disables editing. Otherwise the entry is flagged Selected and its
        /// fields are loaded into the editable properties. Only IIS connections keep their stored
        /// protocol; others are shown as HTTP. A stored HTTPS non-IIS entry therefore differs from
        /// the editable state, and AskForSavingIfNeeded will later treat it as changed.
        /// </summary>
        private void _OnSelectedLoginConnection(LoginConnection? value)
        {
            if (value == null)
            {
                IsEnabled = false;
                return;
            }

            SetSelected(value);
            IsEnabled = true;
            ConnectionName = value.ConnectionName;
            ServerName = value.ServerName;
            Login = value.Login;
            ServicePostfix = value.ServicePostfix;
            DefaultProject = value.DefaultProjectName;
            PortValue = value.Port;
            PortIsChecked = value.IsPortOn;
            SaveLastValidLogin = value.SaveLastValidLogin;
            ConnectionIsIIS = value.IsIisConnection;
            
            SecurePwdInput = value.SecurePassword;
            if (!ConnectionIsIIS)
            {
                SelectedProtocol = Http;
            }
            else
            {
                SelectedProtocol = value.Protocol;
            }
        }

        public ObservableCollection<LoginConnection> LoginConnections
        {
            // Returns a new collection on each read that holds the same item objects. Changes to
            // the items are shared, but adding or removing on the returned collection is not.
            get => new(_loginConnections!);
            set => Set(ref _loginConnections, value);
        }

        #endregion

        #region actions

        public RelayCommand<LoginConnection> SaveConnectionCommand { get; set; }
        public RelayCommand AddConnectionCommand { get; set; }
        public RelayCommand DeleteConnectionCommand { get; set; }

        public RelayCommand ImportConnectionsCommand { get; set; }
        public RelayCommand ExportConnectionsCommand { get; set; }
        public RelayCommand ExitCommand { get; set; }

        public RelayCommand<LoginConnection> TestConnectionCommand { get; set; }
        public RelayCommand<LoginConnection> SelectedConnectionChanged { get; set; }

        #endregion

        #region helper

        /// <summary>
        /// The items in each copy are shared objects, so the flags persist. Exactly the entry with
        /// the matching Id ends up Selected, and all are cleared if none matches.
        /// </summary>
        public void SetSelected(LoginConnection connection)
        {
            var count = LoginConnections.Count;
            for (var i = 0; i < count; i++)
            {
                var lc = LoginConnections[i];
                if (connection.Id.Equals(lc.Id))
                {
                    lc.Selected = true;
                }
                else
                {
                    lc.Selected = false;
                }
            }
        }

        public LoginConnection? GetSelected()
        {
            // Throws if more than one stored connection is flagged Selected.
            return LoginConnections.SingleOrDefault(x => x.Selected);
        }

        #endregion

        #region ConnectionServerList (Simple Host.Port.ConnectionString Manager)

        /// <summary>
        ///     Ordered list of protocol://server:port entries kept in connserver.cfg
        /// </summary>
        public ObservableCollection<ConnectionServerListEntry> ConnectionServerList
        {
            // Created on first read from connserver.cfg and cached in the field afterwards.
            get => _connectionServerList ?? (_connectionServerList = CreateConnectionServerList());
            set => Set(ref _connectionServerList, value);
        }

        public ConnectionServerListEntry? SelectedConnectionServerListEntry
        {
            get => _selectedConnectionServerListEntry;
            set
            {
                Set(ref _selectedConnectionServerListEntry, value);
                UpdateButtons();
            }
        }

        public string ConnectionServerProtocol
        {
            get
            {
                if (_selectedConnectionServerListEntry != null)
                {
                    return _selectedConnectionServerListEntry.Protocol;
                }

                return "";
            }
        }

        /// <summary>
        /// Reads the field directly, so it is false until the list has been created by a read of
        /// ConnectionServerList.
        /// </summary>
        public bool? HasConnectionListEntries =>
            _connectionServerList != null && _connectionServerList.Count > 0;

        public bool? AllowConnectionListEntriesMoveUp
        {
            get
            {
                // IndexOf returns -1 when nothing is selected, which makes the result false.
                var index = ConnectionServerList.IndexOf(SelectedConnectionServerListEntry);
                return _connectionServerList != null && _connectionServerList.Count > 1 && index > 0;
            }
        }

        public bool? AllowConnectionListEntriesMoveDown
        {
            get
            {
                // With three entries, index 1 allows moving down and index 2, the last, does not.
                var index = ConnectionServerList.IndexOf(SelectedConnectionServerListEntry);
                return _connectionServerList != null && _connectionServerList.Count > 1
                                                     && index < ConnectionServerList.Count - 1;
            }
        }

        /// <summary>
        /// Does not depend on whether an entry is selected; the remove method itself does nothing
        /// without a selection.
        /// </summary>
        public bool? AllowConnectionListEntriesRemove => _connectionServerList != null && _connectionServerList.Count > 0;

        /// <summary>
        ///     Adds a server connection entry with default values
        /// </summary>
        public void AddConnectionServerListEntry()
        {
            // The new entry is neither selected nor written to disk until SaveConnectionServerList
            // runs.
            ConnectionServerList.Add(new ConnectionServerListEntry(Http,
                DefaultServer,
                DefaultPort,
                DefaultServicePostfix));

            UpdateButtons();
        }

        /// <summary>
        ///     Removes the selected server connection entry
        /// </summary>
        public void RemoveSelectedConnectionServerListEntry()
        {
            if (SelectedConnectionServerListEntry != null)
            {
                // Blocks on the confirmation dialog until the user answers.
                var dlgResult = DialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = string.Format(
                        ResourceExtensions.GetLocalized("RemoveConnectionListServer"),
                        SelectedConnectionServerListEntry.Server!),
                    DialogType = DialogType.OkCancelWindowFullModal,
                    DialogIcon = DialogIcon.Question,
                    CanMaximize = false,
                    CanResize = false
                }).ConfigureAwait(true);
                if (dlgResult.GetAwaiter().GetResult() == DialogResult.OK)
                {
                    var count = ConnectionServerList.IndexOf(SelectedConnectionServerListEntry);
                    ConnectionServerList.Remove(SelectedConnectionServerListEntry);
                    if (ConnectionServerList.Count > 0)
                    {
                        // Selects the entry just before the removed one, or the first entry.
                        // Removing index 3 selects index 2, and removing index 1 or 0 selects
                        // index 0.
                        SelectedConnectionServerListEntry =
                            count > 1 ? ConnectionServerList[count - 1] : ConnectionServerList[0];
                    }

                    UpdateButtons();
                }
            }
        }

        public void UpdateButtons()
        {
            OnPropertyChanged(nameof(AllowConnectionListEntriesMoveUp));
            OnPropertyChanged(nameof(AllowConnectionListEntriesMoveDown));
            OnPropertyChanged(nameof(AllowConnectionListEntriesRemove));
        }

        /// <summary>
        ///     Moves the selected server connection entry
        /// </summary>
        public void MoveSelectedConnectionServerListEntry(bool moveUpIn)
        {
            // Does nothing at either end of the list. The button states are not refreshed here.
            if (SelectedConnectionServerListEntry != null)
            {
                var count = ConnectionServerList.IndexOf(SelectedConnectionServerListEntry);
                if (moveUpIn && count > 0)
                {
                    ConnectionServerList.Move(count, count - 1);
                }

                if (!moveUpIn && count < ConnectionServerList.Count - 1)
                {
                    ConnectionServerList.Move(count, count + 1);
                }
            }
        }

        /// <summary>
        ///     Creates the list of protocol://server:port entries read from connserver.cfg
        /// </summary>
        private ObservableCollection<ConnectionServerListEntry> CreateConnectionServerList()
        {
            // Read failures are logged, and an empty list is returned instead. When entries exist,
            // the first one is selected.
            ObservableCollection<ConnectionServerListEntry> res = [];

            try
            {
                // Blocks on the read until the file has been loaded.
                var conConfig = connServerConfig.ReadAsync().ConfigureAwait(true).GetAwaiter().GetResult();
                if (conConfig != null && conConfig.LoginConnections != null && conConfig.LoginConnections.Count > 0)
                {
                    foreach (var connection in conConfig.LoginConnections)
                    {
                        res.Add(new ConnectionServerListEntry(connection.Protocol,
                            connection.ServerName,
                            (int)connection.Port,
                            connection.ServicePostfix));
                    }

                    SelectedConnectionServerListEntry = res[0];
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }

            return res;
        }

        /// <summary>
        /// Rewrites connserver.cfg from the list in its current order, so on-screen order becomes
        /// stored order. Entries are named Conn_1, Conn_2 and so on, have the port enabled, and
        /// have every other field empty or false. A non-empty error string from the write is only
        /// logged.
        /// </summary>
        public void SaveConnectionServerList()
        {
            var newSettings = new AuthConfigModelEx
            {
                LoginConnections = []
            };

            var clientCounter = 1;
            foreach (var entry in ConnectionServerList)
            {
                newSettings.LoginConnections.Add(new LoginConnection($"Conn_{clientCounter}",
                    entry.Protocol,
                    entry.Server,
                    (uint)entry.Port,
                    true,
                    "",
                    entry.ServicePostfix,
                    "",
                    "",
                    "",
                    false,
                    false,
                    false)
                );
                clientCounter++;
            }


            var error =
                connServerConfig.WriteAsync(newSettings).ConfigureAwait(true)
                    .GetAwaiter()
                    .GetResult();
            if (!string.IsNullOrEmpty(error))
            {
                Logger.Log(error);
            }
        }

        #endregion
    }
}
