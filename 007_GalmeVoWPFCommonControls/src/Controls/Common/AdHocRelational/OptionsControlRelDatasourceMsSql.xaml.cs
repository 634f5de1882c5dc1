/*
 * A WPF control that collects SQL Server connection settings and hosts a query editor for a
 * relational table definition. The settings are a server with an optional instance, a user name, a
 * password and a Windows-auth flag, or else an external connection name. On load, FillOptions
 * copies a six-entry spec array from the table definition into the fields and creates the query
 * editor, which stays disabled until a connection test succeeds and databases have been listed.
 * GetOptions reads the editor's spec array back, overwrites the connection entries in
 * connection-only mode, and stores the array on the table definition. Callers check CanExecute
 * before accepting, and the async handlers toggle IsBusy around their remote calls.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Unity;

namespace GalmeVo.WPF.CommonControls.Controls.Common.AdHocRelational
{
    /// <summary>
    /// Interaction logic for OptionsControlRelDatasourceMsSql
    /// </summary>
    public partial class OptionsControlRelDatasourceMsSql : IDisposable
    {
        private AllPowerResult rtAllPowerResult;
        private IStarHelper rtStarHelper;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Set in the constructor to Validate4OK, so callers can ask whether OK may be accepted.
        /// </summary>
        public Func<bool> CanExecute;

        private PresTableDef rtTableDef;
        private IDispatcherHelper _dispatcher;
        /// <summary>
        /// Created by FillOptions and null before it runs; GetOptions and the database handlers
        /// dereference it, so they depend on the control having loaded.
        /// </summary>
        private OptionsControlQueryEditor rtCurrentView;
        /// <summary>
        /// The "server\instance" text assembled by the test-connection click;
        /// ServerOrConnectionName reads it, so database lookups use the server from the last test.
        /// </summary>
        private string rtSqlServer;

        /// <summary>
        /// When true, the query editor and external-connection toggle are hidden on load,
        /// Validate4OK skips the query check, and GetOptions rewrites entries 1 to 4.
        /// </summary>
        public bool OnlyConnectionInfo { get; set; }

        /// <summary>
        /// Replaced with a new source each time IsBusy is set to true.
        /// </summary>
        CancellationTokenSource _cts = new();

        #region Constructor & Deconstructor
        public OptionsControlRelDatasourceMsSql()
        {
            InitializeComponent();
            _dialogService = CommonControlsStaticInstances.Container.Resolve<IDialogService>();
            _dispatcher = CommonControlsStaticInstances.Container.Resolve<IDispatcherHelper>();

            Localize();                                              

            // Prevent the query UI to be used before connection is tested.
            CtlOptionsControlQueryEditor.IsEnabled = false;

            #region Execute delegates

            CanExecute = () => Validate4OK();
            #endregion
        }

        public void Dispose()//release unmanaged resource
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The handle wraps IntPtr.Zero; Dispose releases it, and rtDisposed also gates the
        /// external-connection checkbox handlers.
        /// </summary>
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;
        private void Dispose(bool pmDisposing)
        {
            // Repeated Dispose calls do nothing once rtDisposed is set.
            if (!rtDisposed)
            {
                if (pmDisposing)
                {
                    rtHandle.Dispose();
                }
                rtDisposed = true;
            }
        }

        #endregion

        #region Properties
        public AllPowerResult AllPowerResult { get => rtAllPowerResult; set => rtAllPowerResult = value; }
        /// <summary>
        /// Stores whatever ProtobufHelper.Clone returns for the assigned value, not the assigned
        /// reference itself.
        /// </summary>
        public PresTableDef TableDef { get => rtTableDef; set => rtTableDef = PrinoVia.Helpers.ProtobufHelper.Clone(value); }

        public bool IsBusy
        {
            get => DocumentBusyIndicator.IsBusy;
            set
            {
                // The indicator update goes through the dispatcher helper, while the token-source
                // swap below happens on the calling thread.
                _dispatcher.Run(() =>
                {
                    DocumentBusyIndicator.IsBusy = value;
                });
                if (value)
                {
                    _cts = new CancellationTokenSource();
                }
            }
        }

        #endregion


        #region Public methods
        /// <summary>
        /// Entries 0 and 5 (database and query) come from the editor unchanged. In connection-only
        /// mode, server "db01" with instance "SQL2" gives "db01\SQL2"; with the external list on it
        /// becomes "#Connection#db01\SQL2", user and password become empty, and entry 4 is "False".
        /// </summary>
        public string[] GetOptions()
        {
            string[] rlRelSpecs = rtCurrentView.RelDataSourceSpec;
            if (OnlyConnectionInfo)
            {
                string lmServerOrConnection = !string.IsNullOrEmpty(tbxServerInstance.Text) ? cmbAvailableSQLServer.Text + "\\" + tbxServerInstance.Text : cmbAvailableSQLServer.Text;
                rlRelSpecs[1] = UseExternalConnectionList ? "#Connection#" + lmServerOrConnection : lmServerOrConnection;
                rlRelSpecs[2] = !UseExternalConnectionList ? tbxUserName.Text : "";
                rlRelSpecs[3] = !UseExternalConnectionList ? pbUserPwd.Password : "";
                // A null or unchecked Windows-auth box also yields "False".
                rlRelSpecs[4] = UseExternalConnectionList ? "False" : !cbxWindowAuth.IsChecked.GetValueOrDefault() ? "False" : "True";
            }
            if (rtTableDef != null)
            {
                rtTableDef.RelDatasourceSpecs = rlRelSpecs;
            }
            return rlRelSpecs;
        }
        public IStarHelper StarHelper { set => rtStarHelper = value; }

        public void FillOptions()
        {
            try
            {
                // Restoring needs a Query-type definition with exactly six entries; otherwise the
                // fields keep their values, but the editor below is still created.
                if (rtTableDef?.RelDatasourceType == PresTableDef.ERelDatasourceType.Query && rtTableDef?.RelDatasourceSpecs?.Length is 6)
                {
                    if (!string.IsNullOrEmpty(rtTableDef.RelDatasourceSpecs[0]))
                    {
                        // The handler is detached because on the first load rtCurrentView is still
                        // null, and the handler would also clear the query text.
                        cmbDatabases.SelectionChanged -= cmbDatabases_SelectionChanged;
                        var items = new[] { rtTableDef.RelDatasourceSpecs[0] };
                        cmbDatabases.ItemsSource = items;
                        cmbDatabases.SelectedIndex = 0;
                        cmbDatabases.SelectionChanged += cmbDatabases_SelectionChanged;
                    }
                    if (!string.IsNullOrEmpty(rtTableDef.RelDatasourceSpecs[1]))
                    {
                        string sqlServer = rtTableDef.RelDatasourceSpecs[1];
                        // A "#Connection#" marker means an external connection name. For example,
                        // "#Connection#Prod" becomes "Prod". Setting the toggle runs its Checked
                        // handler, which fetches connections if the server combo has no items yet.
                        if (sqlServer.IndexOf("#Connection#", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            sqlServer = sqlServer.Substring("#Connection#".Length);
                            this.UseExternalConnectionList = true;
                        }
                        // "db01\SQL2" splits into server "db01" and instance "SQL2"; with no
                        // backslash the instance box is cleared. The server handler is detached
                        // because it would blank the instance text.
                        var server = sqlServer.Split('\\');
                        cmbAvailableSQLServer.SelectionChanged -= cmbAvailableSQLServer_SelectionChanged;
                        string[] items;

                        items = new[] { server[0] };
                        cmbAvailableSQLServer.ItemsSource = items;
                        cmbAvailableSQLServer.SelectedIndex = 0;
                        tbxServerInstance.Text = server.Length > 1 ? server[1] : "";
                        cmbAvailableSQLServer.SelectionChanged += cmbAvailableSQLServer_SelectionChanged;
                    }
                    if (!string.IsNullOrEmpty(rtTableDef.RelDatasourceSpecs[2]))
                    {
                        tbxUserName.Text = rtTableDef.RelDatasourceSpecs[2];
                    }
                    if (!string.IsNullOrEmpty(rtTableDef.RelDatasourceSpecs[3]))
                    {
                        pbUserPwd.Password = rtTableDef.RelDatasourceSpecs[3];
                    }
                    if (!string.IsNullOrEmpty(rtTableDef.RelDatasourceSpecs[4]))
                    {
                        // Matching ignores case, so "true" checks the box, and any other non-empty
                        // value unchecks it.
                        cbxWindowAuth.IsChecked = rtTableDef.RelDatasourceSpecs[4].ToUpper().Equals("TRUE");
                    }
                }
                // A fresh editor is resolved on each call and receives StarHelper, TableDef and
                // the specs before Init runs.
                rtCurrentView = CommonControlsStaticInstances.Container.Resolve<OptionsControlQueryEditor>();
                rtCurrentView.StarHelper = rtStarHelper;
                rtCurrentView.TableDef = rtTableDef;
                if (rtTableDef?.RelDatasourceType == PresTableDef.ERelDatasourceType.Query && rtTableDef?.RelDatasourceSpecs?.Length is 6)
                {
                    // The editor expects "MsSql" followed by database, server, user, password and
                    // auth flag; entry 5 becomes its query text.
                    rtCurrentView.DbcSpecs = new[] { "MsSql", rtTableDef.RelDatasourceSpecs[0], rtTableDef.RelDatasourceSpecs[1], rtTableDef.RelDatasourceSpecs[2], rtTableDef.RelDatasourceSpecs[3], rtTableDef.RelDatasourceSpecs[4] };
                    rtCurrentView.Query = rtTableDef.RelDatasourceSpecs[5];
                }
                rtCurrentView.Init();
                CtlOptionsControlQueryEditor.Content = rtCurrentView;
            }
            catch (Exception ex)
            {
                // Any failure is only logged, which can leave the control without an editor.
                Logger.Log(ex);
            }
        }
        #endregion

        #region Private methods
        private void Localize()
        {
        }

        /// <summary>
        /// Full mode requires a non-empty query in spec entry 5. Both modes require the editor's
        /// spec array and non-empty server text.
        /// </summary>
        private bool Validate4OK()
        {
            if (!OnlyConnectionInfo)
            {
                if (rtCurrentView?.RelDataSourceSpec == null || string.IsNullOrEmpty(rtCurrentView.RelDataSourceSpec[5]))
                {
                    return false;
                }
            }
            else
            {
                if (rtCurrentView?.RelDataSourceSpec == null)
                {
                    return false;
                }
            }

            return !string.IsNullOrEmpty(cmbAvailableSQLServer.Text);
        }

        /// <summary>
        /// FillOptions runs here rather than in the constructor, so TableDef, StarHelper and
        /// OnlyConnectionInfo assigned after construction are used.
        /// </summary>
        private void OptionsControlRelDatasourceMsSql_OnLoaded(object sender, RoutedEventArgs e)
        {
            Localize();
            FillOptions();
            if (!OnlyConnectionInfo)
            {
                cmbAvailableSQLServer.Focus();
            }
            else
            {
                CtlOptionsControlQueryEditor.Visibility = Visibility.Hidden;
                // This runs after FillOptions, so a restored "#Connection#" setting is turned off
                // here, and the Unchecked handler shows the server parameters again.
                this.UseExternalConnectionList = false;
                GridUseExternalConnections.Visibility = Visibility.Hidden;
            }
        }

        public bool UseExternalConnectionList
        {
            get => cbxUseExternalConnections.IsChecked.GetValueOrDefault();
            set => cbxUseExternalConnections.IsChecked = value;
        }

        /// <summary>
        /// Fetches either external MsSql connection names or SQL servers, depending on the toggle.
        /// Errors are logged and leave the combo as it was.
        /// </summary>
        private async void btnGetSQLServers_ClickAsync(object sender, RoutedEventArgs e)
        {
            tbTestConnection.Text = "TestConnection".GetLocalized();
            btnGetSQLServers.IsEnabled = false;
            this.IsEnabled = false;
            IsBusy = true;
            string[] rlSQLServers = null;
            try
            {
                if (this.UseExternalConnectionList)
                {
                    rlSQLServers = await rtStarHelper.GetExternalDatasourcesAsync("MsSql");
                }
                else
                { 
                    rlSQLServers = await rtStarHelper.GetSQLServers();
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
            finally
            {
                IsBusy = false;
            }
            // The current text moves to the end and is selected. For example, fetched
            // ["A","B","C"] with current "B" becomes ["A","C","B"] at index 2; with no current
            // text, index 0 is selected. Either selection fires the handler that clears the
            // instance.
            if (rlSQLServers?.Length > 0)
            {
                var lmCurrentServer = cmbAvailableSQLServer.Text;
                var names = new List<string>();
                foreach (var lmNextServer in rlSQLServers)
                {
                    if (!lmNextServer.Equals(lmCurrentServer))
                    {
                        names.Add(lmNextServer);
                    }
                }
                if (!string.IsNullOrEmpty(lmCurrentServer))
                {
                    names.Add(lmCurrentServer); //add current server of sqlspecs at the end to simplify test mode
                }
                cmbAvailableSQLServer.ItemsSource = names;
                if (!string.IsNullOrEmpty(lmCurrentServer))
                {
                    cmbAvailableSQLServer.SelectedIndex = names.Count - 1;
                }
                else
                {
                    cmbAvailableSQLServer.SelectedIndex = 0;
                }
            }
            this.IsEnabled = true;
            btnGetSQLServers.IsEnabled = true;
        }

        /// <summary>
        /// Adds the "#Connection#" marker when the external list is on, matching the format
        /// FillOptions strips.
        /// </summary>
        private string ServerOrConnectionName
        {
            get
            {
                if (!this.UseExternalConnectionList)
                {
                    return rtSqlServer;
                }
                return "#Connection#" + rtSqlServer;
            }
        }

        private async void btnTestConnection_Click(object sender, RoutedEventArgs e)
        {
            tbTestConnection.Text = "TestConnection".GetLocalized();
            this.IsEnabled = false;
            rtSqlServer = cmbAvailableSQLServer.Text;
            // An empty server falls back to the instance text alone; "db01" plus instance "SQL2"
            // gives "db01\SQL2".
            if (string.IsNullOrEmpty(rtSqlServer))
            {
                rtSqlServer = tbxServerInstance.Text;
            }
            else if (!string.IsNullOrEmpty(tbxServerInstance.Text))
            {
                rtSqlServer = rtSqlServer + "\\" + tbxServerInstance.Text;
            }
            Mouse.OverrideCursor = Cursors.Wait;
            // External connections skip credential checks; otherwise Windows auth, or both user
            // name and password, must be present.
            bool isValid = this.UseExternalConnectionList || ((cbxWindowAuth.IsChecked == true) || (!string.IsNullOrEmpty(tbxUserName.Text) && !string.IsNullOrEmpty(pbUserPwd.Password)));
            if (string.IsNullOrEmpty(rtSqlServer) || !isValid)
            {
                Mouse.OverrideCursor = null;
                // The dialog is not awaited, so the control is re-enabled straight away.
                _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = "Parameters for the connection test not set correctly! Activate Single Sign-On or authenticate with username and password.",
                    DialogType = DialogType.Error
                    ,
                    DialogIcon = DialogIcon.Error
                    ,
                    CanMaximize = false
                    ,
                    CanResize = false
                });
                this.IsEnabled = true;
                return;
            }
            string lmConnectError;
            try
            {
                bool lmWindowsAuth = this.cbxWindowAuth.IsChecked.HasValue ? this.cbxWindowAuth.IsChecked.Value : false;
                // An empty result means success; an exception's message is used as the error text
                // instead.
                lmConnectError = await rtStarHelper.TestSQLConnectionAsync("MsSql", ServerOrConnectionName, "", tbxUserName.Text, pbUserPwd.Password, lmWindowsAuth);

            }
            catch (Exception exception)
            {
                lmConnectError = exception.Message;
            }
            this.IsEnabled = true;
            if (string.IsNullOrEmpty(lmConnectError))
            {
                tbTestConnection.Text = "TestConnectionOK".GetLocalized() ?? "";
                // After a successful test, the databases are listed before the query editor is
                // enabled; the wait cursor is cleared in finally, even on failure.
                IsBusy = true;
                try
                {
                    await GetDatabases();
                    CtlOptionsControlQueryEditor.IsEnabled = true;
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
                finally
                {
                    IsBusy = false;
                    Mouse.OverrideCursor = null;
                }
            }
            else
            {
                var lmErrorMessages = "ConnectFailed".GetLocalized() + ": " + lmConnectError;
                Mouse.OverrideCursor = null;
                _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = lmErrorMessages,
                    Height = 400,
                    DialogType = DialogType.Error
                    ,
                    DialogIcon = DialogIcon.Error
                    ,
                    CanMaximize = false
                    ,
                    CanResize = false
                });
            }
        }

        /// <summary>
        /// If the previous database is in the new list, it is reselected silently and the specs are
        /// pushed without clearing the query. Otherwise index 0 is selected, which fires the
        /// handler and clears the editor's query.
        /// </summary>
        private async Task GetDatabases()
        {
            bool lmWindowsAuth = this.cbxWindowAuth.IsChecked.HasValue ? this.cbxWindowAuth.IsChecked.Value : false;
            var rlDatabases = await rtStarHelper.GetMsSqlDatabasesAsync(ServerOrConnectionName, tbxUserName.Text, pbUserPwd.Password, lmWindowsAuth);
            if (rlDatabases?.Length > 0)
            {
                var lmCurrentDb = cmbDatabases.Text;
                cmbDatabases.ItemsSource = rlDatabases;
                int iCurrentDb = Array.IndexOf(rlDatabases, lmCurrentDb);
                if (iCurrentDb > -1)
                {
                    cmbDatabases.SelectionChanged -= cmbDatabases_SelectionChanged;
                    cmbDatabases.SelectedIndex = iCurrentDb;
                    cmbDatabases.SelectionChanged += cmbDatabases_SelectionChanged;
                    SetDbcSpecsForCurrentQuery();
                }
                else
                {
                    cmbDatabases.SelectedIndex = 0;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(cmbDatabases.Text))
                {
                    // With no databases returned but text present, the handler runs directly; it
                    // ignores its arguments, so nulls are accepted.
                    cmbDatabases_SelectionChanged(null, null);
                }
            }
        }

        private void SetDbcSpecsForCurrentQuery()
        {
            // Builds seven entries, with a trailing marker not used by FillOptions. The auth flag
            // is "True", "False", or "" for an unset nullable. SelectedValue must be non-null
            // here.
            rtCurrentView.DbcSpecs = new[] { "MsSql", cmbDatabases.SelectedValue.ToString(), this.ServerOrConnectionName, tbxUserName.Text, pbUserPwd.Password, cbxWindowAuth.IsChecked.ToString(), "USEGETTABLENAMESEX" };
        }

        /// <summary>
        /// A database change pushes new specs and resets the editor's query text, saved query list
        /// and query combo.
        /// </summary>
        private void cmbDatabases_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbDatabases.SelectedValue != null)
            {
                SetDbcSpecsForCurrentQuery();
                rtCurrentView.tbxQuery.Text = "";
                rtCurrentView.SaveQueryList = new List<string>();
                rtCurrentView.cmbAvailableQuerys.Items.Clear();
            }
        }


        private void cbxWindowAuth_CheckedChanged(object sender, RoutedEventArgs e)
        {
            tbxUserName.IsEnabled = cbxWindowAuth.IsChecked == false;
            pbUserPwd.IsEnabled = cbxWindowAuth.IsChecked == false;
        }

        private void cmbAvailableSQLServer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new server invalidates the instance and the previous test result label.
            tbxServerInstance.Text = "";
            tbTestConnection.Text = "TestConnection".GetLocalized();
        }

        private void CbxUseExternalConnections_OnChecked(object sender, RoutedEventArgs e)
        {
            // Skipped after Dispose. Otherwise the server parameters are hidden, the labels switch
            // to connection wording, and the list is fetched if the combo is empty.
            if (!rtDisposed)
            {
                GridSqlServerParameters.Visibility = Visibility.Hidden;
                tbSQLServer.Text = "ExternalConnectionName".GetLocalized();
                tbGetSQLServers.Text = "GetConnections".GetLocalized();
                if (cmbAvailableSQLServer.Items.Count == 0)
                {
                   btnGetSQLServers_ClickAsync(this, null);
                }
            }
        }

        private void CbxUseExternalConnections_OnUnchecked(object sender, RoutedEventArgs e)
        {
            // Restores the server parameter grid and server wording, unless the control has been
            // disposed.
            if (!rtDisposed)
            {
                GridSqlServerParameters.Visibility = Visibility.Visible;
                tbSQLServer.Text = "SQLServer".GetLocalized();
                tbGetSQLServers.Text = "GetServers".GetLocalized();
            }
        }
        #endregion
    }
}
