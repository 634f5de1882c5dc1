/*
 * Backs a designer content view: on navigation it takes the incoming document, keeps it as
 * CurrentDocument and stores protobuf clones of its data source, results and its table, graph or
 * map definition. Leaving is allowed freely unless that document has unsaved changes, in which
 * case a confirmation dialog decides. It also drives the private password and settings dialogs,
 * refreshing the signed-in user's name, database tooltip and the password button's visibility
 * through the dispatcher helper. Settings changes are pushed to the connector and announced
 * through its UltimateEventManager, which callers reach through a read-only property.
 */
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Localization;
using BelveRio.CommonControls;
using BelveRio.Commanding;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.ViewModels;
using BelveRio.ViewsBase;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Unity;
using EObjectType = CalvoVia.Controls.PresBaseObj.EObjectType;


namespace GalmeVo.WPF.ViewModels
{
    /// <summary>
    /// Disposal follows the Dispose(bool) pattern guarded by rtDisposed.
    /// </summary>
    public class UltimateDesignerViewModel : ContentViewViewModel, IUltimateDesignerViewModel, IProvideReloadActiveDocument, IDisposable
    {


        /// <summary>
        /// Used to run the user-info refresh in UpdatePrivatePasswordVisibility.
        /// </summary>
        private IDispatcherHelper _dispatcherHelper;
        private Brush _messagesButtonForeground = new SolidColorBrush(Colors.White);
        /// <summary>
        /// Released in Dispose(true) only.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, ownsHandle: true);
        private readonly IUnityContainer _container;
        /// <summary>
        /// Resolved from WcfStaticInstances.Container, not taken from the constructor argument,
        /// which goes to DialogService.
        /// </summary>
        private readonly IDialogService _dialogService;
        private readonly IDispatcherHelper _dispatcher;
        private readonly IResourcesService _resourcesService;
        /// <summary>
        /// Also resolved from the static container; other methods resolve their own IWcfConnector
        /// from _container on each call.
        /// </summary>
        private readonly IWcfConnector _wcfConnector;
        private bool _isColumnSelected;
        private bool _isMessagesPopupOpen;
        private bool _isPrivatePasswordButtonVisible;
        private UserInfos _userInfos;
        private string _username;
        private CalvoVia.AllPower.StarDataSource _originalDataSource;
        private IStarLightLanravanObj _originaStarLightLanravanObj;
        private CalvoVia.AllPower.AllPowerResult _originalAllPowerResult;
        private CalvoVia.AllPower.AllPowerResult _originalLastAllPowerResult;
        private PresTableDef _originalTableDef;
        private PresGraphDef _originalGraphDef;
        private PresMapDef _originalMapDef;

        /// <summary>
        /// Null when the injected connector isn't a concrete WcfConnector, because of the as-cast.
        /// </summary>
        WcfConnector rtConnector;
        private IStarSettings _starSettings;
        private string _userNameTooltip;
        private bool rtDisposed;

        /// <summary>
        /// Created once in the constructor and exposed read-only; settings and private-password
        /// changes are announced through it.
        /// </summary>
        private UltimateEventManager ultimateEventManager;

        public UltimateDesignerViewModel(IUnityContainer container, IWcfConnector wcfConnector, IDispatcherHelper dispatcher, IDialogService dialogServic, IResourcesService pmResourcesService)
        {
            this.rtConnector = wcfConnector as WcfConnector;

            DialogService = dialogServic;
            _container = container;
            _dispatcherHelper = dispatcher;
            _resourcesService = pmResourcesService;

            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
            _wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
            _starSettings = _container.Resolve<IStarSettings>();


            ShowSettingsCommand = new RelayCommand(ShowSettingsCommandExecute);
            ShowPrivatePasswordCommand = new RelayCommand(ShowPrivatePasswordExecute);

            ShellBackground = "White";

            ultimateEventManager = new UltimateEventManager();

            // Runs at construction so the user name, tooltip and password button are filled before
            // the view is shown.
            UpdatePrivatePasswordVisibility();
         

        }

        /// <summary>
        /// Set in OnNavigatedTo and checked by CanNavigateFromAdHocAsync for unsaved changes.
        /// </summary>
        public IDocumentViewControl CurrentDocument { get; set; }
        public IDialogService DialogService { get; set; }

        public bool IsColumnSelected
        {
            get { return _isColumnSelected; }
            set
            {
                Set(ref _isColumnSelected, value);
            }
        }

        public bool IsMessagesPopupOpen
        {
            get { return _isMessagesPopupOpen; }
            set
            {
                Set(ref _isMessagesPopupOpen, value);
            }
        }

        public bool IsPrivatePasswordButtonVisible
        {
            get { return _isPrivatePasswordButtonVisible; }
            set
            {
                Set(ref _isPrivatePasswordButtonVisible, value);
            }
        }

        public Brush MessagesButtonForeground
        {
            get
            {
                return _messagesButtonForeground;
            }
            set
            {
                Set(ref _messagesButtonForeground, value);
            }
        }
        public ICommand ShowPrivatePasswordCommand { get; private set; }

        public ICommand ShowSettingsCommand { get; private set; }

        public UserInfos UserInfos
        {
            get { return _userInfos; }
            set { Set(ref _userInfos, value); }
        }

        public string LanravanUserName { get { return _username; } set { Set(ref _username, value); } }
        public string LanravanUserNameTooltip { get { return _userNameTooltip; } set { Set(ref _userNameTooltip, value); } }
        /// <summary>
        /// These Original* properties have no change notification; they hold the snapshot taken in
        /// OnNavigatedTo.
        /// </summary>
        public CalvoVia.AllPower.StarDataSource OriginalDataSource { get => _originalDataSource; set => _originalDataSource = value; }
        public IStarLightLanravanObj OriginaStarLightLanravanObj { get => _originaStarLightLanravanObj; set => _originaStarLightLanravanObj = value; }
        public AllPowerResult OriginalAllPowerResult { get => _originalAllPowerResult; set => _originalAllPowerResult = value; }
        public AllPowerResult OriginalLastAllPowerResult { get => _originalLastAllPowerResult; set => _originalLastAllPowerResult = value; }
        public PresTableDef OriginalTableDef { get => _originalTableDef; set => _originalTableDef = value; }
        public PresGraphDef OriginalGraphDef { get => _originalGraphDef; set => _originalGraphDef = value; }
        public PresMapDef OriginalMapDef { get => _originalMapDef; set => _originalMapDef = value; }

        /// <summary>
        /// Only the first navigation parameter is used, as an IDocumentViewControl. The data source
        /// and both results are always cloned; only the definition matching the object type is
        /// cloned, and the other two keep whatever earlier navigations stored. Any exception,
        /// including a null document, is logged and skipped, and the base navigation still runs.
        /// </summary>
        public override void OnNavigatedTo(object param)
        {
            NavigatedEventArgs navigatedArgs = param as NavigatedEventArgs;
            if (navigatedArgs != null && navigatedArgs.Parameters != null && navigatedArgs.Parameters.Any())
            {
                var doc = navigatedArgs.Parameters.First() as IDocumentViewControl;
                try
                {
                    var obj = doc.GetStarObjectForDocument(true);
                    {
                        // Cloning through protobuf gives copies that later edits to the live
                        // object don't change.
                        OriginalDataSource = ProtobufHelper.Clone(obj.LanravanObj.DataSource);
                        OriginalAllPowerResult = ProtobufHelper.Clone(obj.LanravanObj.AllPowerData);
                        OriginalLastAllPowerResult = ProtobufHelper.Clone(obj.LanravanObj.LastAllPowerResult);
                        if (obj.PresObj.ObjectType == EObjectType.Table)
                        {
                            OriginalTableDef = ProtobufHelper.Clone(obj.LanravanObj.Table.TableDef);
                        }
                        else if (obj.PresObj.ObjectType == EObjectType.Graph)
                        {
                            OriginalGraphDef = ProtobufHelper.Clone(obj.LanravanObj.Graph.GraphDef);
                        }
                        else if (obj.PresObj.ObjectType == EObjectType.Map)
                        {
                            OriginalMapDef = ProtobufHelper.Clone(obj.LanravanObj.Map.MapDef);
                        }

                    }
                }
                catch (Exception e)
                {
                    Logger.Log(e);
                }

                // Assigned even when the snapshot above failed.
                CurrentDocument = navigatedArgs.Parameters.First() as IDocumentViewControl;
            }
            base.OnNavigatedTo(param);
        }

        /// <summary>
        /// Returns true without asking when there is no document or nothing unsaved; otherwise the
        /// user's dialog choice decides.
        /// </summary>
        public async Task<bool> CanNavigateFromAdHocAsync()
        {
            if (CurrentDocument == null)
                return true;
            if (!CurrentDocument.UnsavedChanges)
                return true;
            return await ShowDiscardAllOpenChanges("ExitApplication");
        }

        public async Task<bool> ShowDiscardAllOpenChanges(string pmAction)
        {
            string content = string.Format(ResourceExtensions.GetLocalized("P0PleaseSaveOrDiscard"), ResourceExtensions.GetLocalized("OpenChanges"));
            // True only when the primary button, the discard-and-navigate-back choice, is pressed
            // in the 700 by 200 dialog.
            return await _dialogService.ShowContentDialogWithResultAsync(content, ResourceExtensions.GetLocalized("NavigateBackConfirmation"), ResourceExtensions.GetLocalized("DiscardAllChangesNowAndNavigateBack"), ResourceExtensions.GetLocalized("CheckChanges"), 700, 200, false) == DialogResult.Primary;
        }

        public override IEnumerable<object> NavigateBackParameters => null;
        public UltimateEventManager UltimateEventManager => ultimateEventManager;

        /// <summary>
        /// Writes the field directly, so no change notification is raised for IsColumnSelected.
        /// </summary>
        public void SetIsColumnSelelected(bool isCol)
        {

            this._isColumnSelected = isCol;
        }

        public async Task TryReloadActiveDocumentAsync()
        {
        }


        /// <summary>
        /// Refreshes UserInfos from a freshly resolved connector, warns when SSO is forced, then
        /// opens the password dialog only if the user may set a private password. The warning call
        /// isn't awaited, so execution continues to the permission check at once.
        /// </summary>
        private async void ShowPrivatePasswordExecute()
        {


            IStarSettings starSettings = _container.Resolve<IStarSettings>();
            IWcfConnector wcfConnector = _container.Resolve<IWcfConnector>();

            UserInfos = wcfConnector?.ExtendedUserInfos.UserInfos;

            if (starSettings != null && starSettings.ForceSSO == true)
            {
                _dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = ResourceExtensions.GetLocalized("PrivatePasswordSSOWarning"),
                    DialogType = DialogType.Ok,
                    DialogIcon = DialogIcon.Warning,
                    CanMaximize = false,
                    CanResize = false
                });
            }

            if (UserInfos != null && UserInfos.AllowPrivatePassword == true)
            {
                try
                {
                    PrivatePasswordViewModel ppViewModel = _container.Resolve<PrivatePasswordViewModel>();
                    // The dialog is 500 by 320; the view model supplies the data to return and the
                    // function that enables the OK button.
                    await _dialogService.ShowContentDialogWithResultAsync<IPrivatePasswordControl>(
                                 ppViewModel,
                                 _resourcesService.GetLocalized("AcceptChanges"),
                                 _resourcesService.GetLocalized("cancel"),
                                 500, 320,
                                 null,
                                 () => { return ppViewModel.GetData(); }, null, ppViewModel.CanExecuteOkFunc, true, true);

                    // Runs after the dialog closes whatever the result, since the password state
                    // may have changed.
                    UpdatePrivatePasswordVisibility();

                }
                catch (Exception e)
                {
                    Logger.Log(e);
                }
            }
        }

        /// <summary>
        /// Chooses the user or admin dialog height and header from HasSyreVoAdmin; a null connector
        /// falls to the admin branch. Only when the dialog is accepted are settings saved and
        /// listeners notified.
        /// </summary>
        private async void ShowSettingsCommandExecute()
        {
            Logger.LogDebug("START ShowSettingsCommandExecute");

            IWcfConnector wcfConnector = _container.Resolve<IWcfConnector>();

            ConfiguratorControlMasterDetailViewModel configuratorViewModel = _container.Resolve<ConfiguratorControlMasterDetailViewModel>();
            int height;
            if (wcfConnector != null && wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin == false)
            {
                height = ConfiguratorControlMasterDetailViewModel.PreferredHeight;
                configuratorViewModel.SettingsHeader = ResourceExtensions.GetLocalized("ConfiguratorHeader4User");
            }
            else
            {
                height = ConfiguratorControlMasterDetailViewModel.PreferredHeight4Admin;
                configuratorViewModel.SettingsHeader = ResourceExtensions.GetLocalized("ConfiguratorHeader4Admin");
            }
            if (await _dialogService.ShowContentDialogWithResultAsync<IConfiguratorControlMasterDetail>(
                configuratorViewModel, _resourcesService.GetLocalized("AcceptChanges"), _resourcesService.GetLocalized("cancel"), ConfiguratorControlMasterDetailViewModel.PreferredWidth, height) == DialogResult.Primary)
            {
                //remove empty TL-Groups
                configuratorViewModel?.StarGenSettings?.TrafficLightsList.RemoveAll(item => { return item.TrafficLightDefs.Count == 0; });

                // Empty traffic light groups were removed first, so they aren't sent with the
                // settings.
                await _wcfConnector.SetGenSettings(configuratorViewModel.StarGenSettings);

                ConfiguratorAdhocViewModel aVM = configuratorViewModel.AdhocConfigModel;
                if (aVM?.RequestSave != null)
                {
                    // RequestSave is an optional delegate and is awaited only when set.
                    await aVM.RequestSave();
                }

                // Lets subscribers to the event manager reload templates after the new settings
                // are stored.
                ultimateEventManager.InvokeTemplatesChanged();

                configuratorViewModel?.Dispose();
            }
            Logger.LogDebug("END ShowSettingsCommandExecute");
        }
        private void UnhookEvents()
        {

        }
        /// <summary>
        /// The button shows only when private passwords are allowed, SSO isn't forced and
        /// IsPrivatePasswordIgnored is 0; the result is also published through the event manager.
        /// The user name comes from the connector, else the settings, with " [SSO]" appended under
        /// forced SSO.
        /// </summary>
        void UpdatePrivatePasswordVisibility()
        {

            var wcfConnector = _container.Resolve<IWcfConnector>();
            if (wcfConnector?.ExtendedUserInfos != null)
            {
                UserInfos = wcfConnector?.ExtendedUserInfos.UserInfos;
            }
            var starSettings = _container.Resolve<IStarSettings>();
            // UserInfos is read inside the dispatched action, so it uses the value assigned just
            // above.
            _dispatcherHelper.Run(() =>
            {
                if (UserInfos != null && starSettings != null)
                {
                    IsPrivatePasswordButtonVisible = UserInfos.AllowPrivatePassword && !starSettings.ForceSSO && UserInfos.IsPrivatePasswordIgnored == 0;
                    this.UltimateEventManager.InvokePrivatePasswordOn(IsPrivatePasswordButtonVisible);

                    LanravanUserName = wcfConnector?.User ?? starSettings.Name;
                    if (starSettings.ForceSSO)
                    {
                        LanravanUserName += " [SSO]";
                    }
                    if (_wcfConnector?.ExtendedUserInfos?.MetaData?.Databases != null)
                    {
                        // Joins database captions with ';', adding the separator only after the
                        // first entry, and appends a localized failure note when State isn't 2.
                        // Example: captions A with state 2 and B with state 1 give "A;B (Failed)".
                        var dbInfo = _wcfConnector?.ExtendedUserInfos?.MetaData?.Databases?.Aggregate("",
                           (current, db) => current + ((!string.IsNullOrEmpty(current) ? ";" : "") + db.Caption +
                           (db.State != 2 ? " (" + ResourceExtensions.GetLocalized("Failed") + ")" : "")));

                        // More than one database selects the plural format string; one selects the
                        // singular.
                        LanravanUserNameTooltip = _wcfConnector?.ExtendedUserInfos?.MetaData?.Databases.Count > 1 ? string.Format(ResourceExtensions.GetLocalized("ConnectedWithDatabases"), dbInfo) : string.Format(ResourceExtensions.GetLocalized("ConnectedWithDatabase"), dbInfo);

                    }
                }
            });

        }


        /// <summary>
        /// Calls the shared disposal and tells the GC no finalizer run is needed.
        /// </summary>
        public void Dispose()
        {
            Dispose(pmDisposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// rtDisposed makes repeated calls no-ops; the handle is released only when called with
        /// pmDisposing true.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (!rtDisposed)
            {
                if (pmDisposing)
                {
                    rtHandle.Dispose();
                    UnhookEvents();
                }

                rtDisposed = true;
            }
        }
    }
}
