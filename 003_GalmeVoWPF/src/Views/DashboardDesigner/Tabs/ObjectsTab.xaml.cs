/*
 * Code-behind for a dashboard designer tab whose buttons add new objects to the page open in the
 * designer. Each handler builds a default name from the count of same-type objects already on the
 * page, using a configured prefix if one exists. It shows a dialog or runs permission checks,
 * builds a base object, wraps it with DashboardDesignerHelper.NewObject or NewObjectAsync, and
 * passes the result to the view model through RefreshPage. The graph, table, tacho and map
 * handlers use CallAddDocument to make sure a public theme exists and to collect document
 * settings, then CallAddServerAction sends an AddTheme server action, and finally they reload the
 * client's list of public documents. The view model field is cached from DataContext, and most
 * handlers re-read it before use.
 */
using System.Windows.Controls;
using System.Windows;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using GalmeVo.WPF.Wiring;
using BelveRio.Infrastructure;
using Unity;
using BelveRio.Helpers;
using CalvoVia.Controls;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Presentation;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using GalmeVo.WPF.CommonControls.Controls;
using CalvoVia.Functions;
using CalvoVia.Server;
using CalvoVia.Themes;
using VelnoNia;
using VelnoNia.PresInterfaces;
using CalvoVia.MetaInfos;
using SolriNia.WPF.Theme;
using SolriNia.WPF.Helpers;
using PrinoVia;
using ServerActionHelper = SolriNia.WPF.Helpers.ServerActionHelper;

namespace GalmeVo.WPF.Views.DashboardDesigner.Tabs
{
    public partial class ObjectsTab
    {
        #region Private Fields

        /// <summary>
        /// Resolved once from the container in the constructor and used for every info,
        /// confirmation and editor dialog shown by this tab.
        /// </summary>
        private readonly IDialogService _dialogService;
        private readonly IUnityContainer _container;
        /// <summary>
        /// Supplies the current user's rights, which the public-document handlers check before any
        /// dialog opens.
        /// </summary>
        private readonly IWcfConnector _connector;
        /// <summary>
        /// Cached cast of DataContext. RefreshPage and GetCounter fill it only when it is null,
        /// most click handlers reassign it on entry, and GetAllNames and CallAddServerAction use it
        /// as it stands, so a handler must set it before calling them.
        /// </summary>
        private DashboardObjectsTabViewModel dashboardObjectsTabViewModel;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Runs InitializeComponent first so the XAML-declared buttons and their Click handlers
        /// exist. It then resolves the services from WpfContainerManager.Container, so that
        /// container must be configured before this tab is constructed.
        /// </summary>
        public ObjectsTab()
        {
            InitializeComponent();
            _container = WpfContainerManager.Container;
            _dialogService = _container.Resolve<IDialogService>();
            _connector = _container.Resolve<IWcfConnector>();
        }

        #endregion Public Constructors

        #region Private Methods

        /// <summary>
        /// Hands a finished object to the view model, which turns it into a page element. It
        /// requires DataContext to be a DashboardObjectsTabViewModel; otherwise the field stays
        /// null and the call below cannot be made.
        /// </summary>
        private void RefreshPage(IStarObj newObject)
        {
            if (dashboardObjectsTabViewModel == null) dashboardObjectsTabViewModel = DataContext as DashboardObjectsTabViewModel;
            dashboardObjectsTabViewModel.InvokeObjectCreated(newObject);
        }

        /// <summary>
        /// Adds a radio button after the user fills in the AddRadioButtonDialog. Nothing is created
        /// unless the dialog returns DialogResult.Yes.
        /// </summary>
        private void BtnAddRadioButton_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new AddRadioButtonDialog();

            dashboardObjectsTabViewModel = DataContext as DashboardObjectsTabViewModel;
            var page = dashboardObjectsTabViewModel.StarObj;
            // Passing a null existing radio button puts the dialog into create mode rather than
            // edit mode.
            RadioButtonBaseObj oldRadioButton = null;
            // Example: with two radio buttons already on the page, counter is 3 and the name is
            // "RadioButton3". If the settings define the prefix "Opt" for radio buttons, it
            // becomes "Opt3".
            var counter = GetCounter(PresBaseObj.EObjectType.RadioButton);
            var nextName = $"RadioButton{counter}";
            if (dashboardObjectsTabViewModel.StarMainPage.WcfConnector.StarGenSettings.DefaultDashboardValuesList != null)
            {
                var setting = dashboardObjectsTabViewModel.StarMainPage.WcfConnector.StarGenSettings.DefaultDashboardValuesList.FirstOrDefault((x) => x.ObjectType == PresBaseObj.EObjectType.RadioButton);
                if (setting != null && !string.IsNullOrEmpty(setting.Prefix)) nextName = setting.Prefix + counter;
            }
            // The dialog receives every name on the page along with the proposed default name.
            dlg.SetData(page, dashboardObjectsTabViewModel.StarMainPage, oldRadioButton, GetAllNames(), nextName);
            // Seeds the dialog's caption translations from LanguagesHelper, using the default name
            // as the initial text.
            var emptyStrings = LanguagesHelper.CreateEmptyStrings(0, new string[] { nextName }, 0);
            dlg.CaptionTranslations.AddRange(emptyStrings);
            var dialogPar = new DialogPar { Content = dlg, DialogType = DialogType.OK_Cancel, IsOkButtonDefault = true, CanResize = false, CanMaximize = false, Width = 500, Height = 300, CanExecuteOkFunc = dlg.canExecute };
            // The handler is synchronous, so it blocks on the dialog task and only continues once
            // the user has closed the dialog.
            var res = _dialogService.ShowDialogWithResultAsync(dialogPar).ConfigureAwait(true).GetAwaiter().GetResult();
            if (res == DialogResult.Yes)
            {
                var uid = Funcs.UniqeID(true);
                // The new button is placed at left 200, top 200 with a size of 100 by 30. Name,
                // text and group come from the dialog.
                var rb = new RadioButtonBaseObj { Name = dlg.RbName, Text = dlg.RbText, RadioButtonGroupId = dlg.GroupId, Uid = uid, Top = 200, Left = 200, Width = 100, Height = 30, ObjectType = PresBaseObj.EObjectType.RadioButton };
                IStarObj so = DashboardDesignerHelper.NewObject(PresBaseObj.EObjectType.RadioButton, rb, null, null);
                var captions = dlg.CaptionTranslations;
                // Inserts an empty string at index 1 of the dialog's caption list before it is
                // copied into Captions, so every translation after the first moves up one
                // position.
                captions.Insert(1, string.Empty);
                so.PresObj.Captions = captions.ToArray();
                RefreshPage(so);
            }
        }

        /// <summary>
        /// Adds a web browser whose URL is entered in the AddBrowserDialog. The default name is
        /// used for both Name and Text, and the size is fixed at 500 by 300.
        /// </summary>
        private void BtnAddBrowser_Click(object sender, RoutedEventArgs e)
        {
            dashboardObjectsTabViewModel = DataContext as DashboardObjectsTabViewModel;
            var dlg = new AddBrowserDialog();

            // Passing null opens the dialog for a new browser rather than for an existing one.
            dlg.SetData(null);
            var counter = GetCounter(PresBaseObj.EObjectType.WebBrowser);
            var nextName = $"Browser{counter}";
            if (dashboardObjectsTabViewModel.StarMainPage.WcfConnector.StarGenSettings.DefaultDashboardValuesList != null)
            {
                var setting = dashboardObjectsTabViewModel.StarMainPage.WcfConnector.StarGenSettings.DefaultDashboardValuesList.FirstOrDefault((x) => x.ObjectType == PresBaseObj.EObjectType.WebBrowser);
                if (setting != null && !string.IsNullOrEmpty(setting.Prefix)) nextName = setting.Prefix + counter;
            }
            // Validate4OK lets the dialog check the entered data before the OK result is accepted.
            var par = new DialogPar { Content = dlg, DialogType = DialogType.OK_Cancel, CanDownSize = false, CanMaximize = false, Width = 550, Height = 250, IsOkButtonDefault = true, Validate4OK = dlg.CanExecute };
            var result = _dialogService.ShowDialogWithResultAsync(par).ConfigureAwait(true).GetAwaiter().GetResult();
            if (result == DialogResult.Yes)
            {
                var uid = Funcs.UniqeID(true);
                var wb = new WebBrowserBaseObj { URL = dlg.BrowserUrl, Uid = uid, Width = 500, Height = 300, Name = nextName, Text = nextName, ObjectType = PresBaseObj.EObjectType.WebBrowser };
                IStarObj so = DashboardDesignerHelper.NewObject(PresBaseObj.EObjectType.WebBrowser, wb, null, null);
                RefreshPage(so);
            }
        }

        /// <summary>
        /// Adds a picture box. A preset ImageBaseObj is built and handed to the IconPickerDialog,
        /// and on OK the object the dialog returns is used.
        /// </summary>
        private void BtnAddPicture_Click(object sender, RoutedEventArgs e)
        {
            dashboardObjectsTabViewModel = DataContext as DashboardObjectsTabViewModel;
            var dlg = new IconPickerDialog();
            var pic = new ImageBaseObj();
            var counter = GetCounter(PresBaseObj.EObjectType.ImageBox);
            var nextName = $"PictureBox{counter}";
            if (dashboardObjectsTabViewModel.StarMainPage.WcfConnector.StarGenSettings.DefaultDashboardValuesList != null)
            {
                var setting = dashboardObjectsTabViewModel.StarMainPage.WcfConnector.StarGenSettings.DefaultDashboardValuesList.FirstOrDefault((x) => x.ObjectType == PresBaseObj.EObjectType.ImageBox);
                if (setting != null && !string.IsNullOrEmpty(setting.Prefix)) nextName = setting.Prefix + counter;
            }
            pic.Text = pic.Name = nextName;
            pic.Uid = Funcs.UniqeID(true);
            // Defaults: a 60 by 60 box showing a 16 by 16 image in Zoom mode, which the dialog can
            // change.
            pic.Height = pic.Width = 60;
            pic.ImageWidth = pic.ImageHeight = 16;
            pic.SizeMode = ImageBaseObj.ESizeMode.Zoom;
            dlg.Init(pic);
            var dialogout = _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = dlg, DialogType = DialogType.OK_Cancel, CanResize = false, CanMaximize = false, Width = 615, Height = 550 }).ConfigureAwait(true);
            var result = dialogout.GetAwaiter().GetResult();
            if (result == DialogResult.Yes)
            {
                // Replaces the local preset with the dialog's result, so the edits made in the
                // picker are what gets added to the dashboard.
                pic = dlg.GetData4DashBoard();
                IStarObj so = DashboardDesignerHelper.NewObject(PresBaseObj.EObjectType.ImageBox, pic, null, null);

                RefreshPage(so);
            }
        }

        /// <summary>
        /// Event handler for Calendar button click
        /// Creates a new calendar
        /// </summary>
        private void BtnAddCalendar_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other handlers, no dialog, name or base object is prepared here; null is
            // passed as the base object.
            IStarObj newCalendar = DashboardDesignerHelper.NewObject(PresBaseObj.EObjectType.CalendarViewer, null, null, null);
            // Refresh UI to show the new calendar
            RefreshPage(newCalendar);
        }

        /// <summary>
        /// Returns one more than the number of objects of the given type on the active page.
        /// Example: two maps present gives 3, and no maps gives 1. Every entry of ActPage is cast
        /// to StarObj.
        /// </summary>
        private int GetCounter(PresBaseObj.EObjectType type)
        {
            if (dashboardObjectsTabViewModel == null) dashboardObjectsTabViewModel = DataContext as DashboardObjectsTabViewModel;
            var counter = 1;
            foreach (IStarObj so in dashboardObjectsTabViewModel.StarMainPage.ActPage)
            {
                if (((StarObj)so).PresObj.ObjectType == type) counter++;
            }
            return counter;
        }

        /// <summary>
        /// Collects the Name of every object on the active page, including duplicates. It does not
        /// reload the view model field, so the caller must set it first.
        /// </summary>
        private List<string> GetAllNames()
        {
            var names = new List<string>();
            foreach (StarObj so in dashboardObjectsTabViewModel.StarMainPage.ActPage)
            {
                names.Add(so.PresObj.Name);
            }
            return names;
        }

        /// <summary>
        /// Adds a public graph document. The user must be an admin or hold both the public-theme
        /// and public-document change rights, and must also have the graphics module right. Each
        /// refusal shows a localized message and returns.
        /// </summary>
        private async void BtnAddNewGraph_Click(object sender, RoutedEventArgs e)
        {
            if (!(_connector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin || (_connector.ExtendedUserInfos.UserInfos.AllowChangePublicThemes && _connector.ExtendedUserInfos.UserInfos.AllowChangePublicDocs)))
            {
                await _dialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("NoRightToCreatePublicDocuments"), "OK", "LANRAVAN.starlight+", 500, 300, false);
                return;
            }
            if (!_connector.ExtendedUserInfos.UserInfos.HasSyreVoGraphics)
            {
                await _dialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("NoModuleRight"), "OK", "LANRAVAN.starlight+", 500, 300, false);
                return;
            }
            // The counter is taken before any dialog opens, so the name reflects the page as it
            // was when the button was clicked.
            var counter = GetCounter(PresBaseObj.EObjectType.PublicGraphDoc);
            var nextName = $"Graph{counter}";
            var addDocument = await CallAddDocument(PresBaseObj.EObjectType.PublicGraphDoc, ELanravanThemeItemType.LanravanGraph);
            // A null result means the user declined theme creation, cancelled a dialog, or no
            // public theme was available.
            if (addDocument == null) return;
            
            // add ServerAction to create a new public graph model
            CallAddServerAction(addDocument, ELanravanThemeItemType.LanravanGraph);

            var graph = new CalvoVia.Controls.Graph.GraphBaseObj { Name = nextName, Text = nextName, Width = 500, Height = 500 };
            // A non-empty ReturnString2 on the main page becomes the graph's ResourceID, and an
            // empty PresGraphDef is attached. If it is empty, neither is set.
            if (!string.IsNullOrEmpty(dashboardObjectsTabViewModel.StarMainPage.ReturnString2))
            {
                graph.ResourceID = dashboardObjectsTabViewModel.StarMainPage.ReturnString2;
                graph.GraphDef = new CalvoVia.Controls.Graph.PresGraphDef();
            }
            // ConfigureAwait(true) keeps the rest of the handler on the UI thread, which
            // RefreshPage needs.
            IStarObj so = await DashboardDesignerHelper.NewObjectAsync(PresBaseObj.EObjectType.PublicGraphDoc, graph, null, null).ConfigureAwait(true);

            RefreshPage(so);

            // renew cache in Client
            await dashboardObjectsTabViewModel.StarMainPage.WcfConnector.StarHelper.GetPublicDocs(ELanravanThemeItemType.LanravanGraph).ConfigureAwait(true);
        }

        /// <summary>
        /// Follows the same flow as the graph handler, but checks the table module right and sets
        /// only ResourceID, with no graph definition.
        /// </summary>
        private async void BtnAddNewTable_Click(object sender, RoutedEventArgs e)
        {
            if (!(_connector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin || (_connector.ExtendedUserInfos.UserInfos.AllowChangePublicThemes && _connector.ExtendedUserInfos.UserInfos.AllowChangePublicDocs)))
            {
                await _dialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("NoRightToCreatePublicDocuments"), "OK", "LANRAVAN.starlight+", 500, 300, false);
                return;
            }
            if (!_connector.ExtendedUserInfos.UserInfos.HasSyreVoTable)
            {
                await _dialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("NoModuleRight"), "OK", "LANRAVAN.starlight+", 500, 300, false);
                return;
            }
            var counter = GetCounter(PresBaseObj.EObjectType.PublicTableDoc);
            var nextName = $"Table{counter}";
            var addDocument = await CallAddDocument(PresBaseObj.EObjectType.PublicTableDoc, ELanravanThemeItemType.LanravanTable);
            if (addDocument == null) return;

            // add ServerAction to create a new public table model
            CallAddServerAction(addDocument, ELanravanThemeItemType.LanravanTable);

            var table = new CalvoVia.Controls.Table.TableBaseObj { Name = nextName, Text = nextName, Width = 500, Height = 500 };
            if (!string.IsNullOrEmpty(dashboardObjectsTabViewModel.StarMainPage.ReturnString2))
                table.ResourceID = dashboardObjectsTabViewModel.StarMainPage.ReturnString2;
            IStarObj so = await DashboardDesignerHelper.NewObjectAsync(PresBaseObj.EObjectType.PublicTableDoc, table, null, null).ConfigureAwait(true);

            RefreshPage(so);

            // renew cache in Client
            await dashboardObjectsTabViewModel.StarMainPage.WcfConnector.StarHelper.GetPublicDocs(ELanravanThemeItemType.LanravanTable).ConfigureAwait(true);
        }

        /// <summary>
        /// Follows the same flow as the graph handler for tachometer documents, gated on the tacho
        /// module right.
        /// </summary>
        private async void BtnAddNewTacho_Click(object sender, RoutedEventArgs e)
        {
            if (!(_connector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin || (_connector.ExtendedUserInfos.UserInfos.AllowChangePublicThemes && _connector.ExtendedUserInfos.UserInfos.AllowChangePublicDocs)))
            {
                await _dialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("NoRightToCreatePublicDocuments"), "OK", "LANRAVAN.starlight+", 500, 300, false);
                return;
            }
            if (!_connector.ExtendedUserInfos.UserInfos.HasSyreVoTacho)
            {
                await _dialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("NoModuleRight"), "OK", "LANRAVAN.starlight+", 500, 300, false);
                return;
            }
            var counter = GetCounter(PresBaseObj.EObjectType.PublicLanravanTachoDoc);
            var nextName = $"Tacho{counter}";
            var addDocument = await CallAddDocument(PresBaseObj.EObjectType.PublicLanravanTachoDoc, ELanravanThemeItemType.LanravanTachometer);
            if (addDocument == null) return;
            
            // add ServerAction to create a new public LanravanTacho model
            CallAddServerAction(addDocument, ELanravanThemeItemType.LanravanTachometer);

            var lanravanTacho = new CalvoVia.Controls.Tacho.TachoBaseObj { Name = nextName, Text = nextName, Width = 500, Height = 500 };
            if (!string.IsNullOrEmpty(dashboardObjectsTabViewModel.StarMainPage.ReturnString2))
                lanravanTacho.ResourceID = dashboardObjectsTabViewModel.StarMainPage.ReturnString2;
            IStarObj so = await DashboardDesignerHelper.NewObjectAsync(PresBaseObj.EObjectType.PublicLanravanTachoDoc, lanravanTacho, null, null).ConfigureAwait(true);

            RefreshPage(so);

            // renew cache in Client
            await dashboardObjectsTabViewModel.StarMainPage.WcfConnector.StarHelper.GetPublicDocs(ELanravanThemeItemType.LanravanTachometer).ConfigureAwait(true);
        }

        /// <summary>
        /// Follows the same flow as the graph handler for map documents, gated on the maps module
        /// right.
        /// </summary>
        private async void BtnAddNewMap_Click(object sender, RoutedEventArgs e)
        {
            if (!(_connector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin || (_connector.ExtendedUserInfos.UserInfos.AllowChangePublicThemes && _connector.ExtendedUserInfos.UserInfos.AllowChangePublicDocs)))
            {
                await _dialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("NoRightToCreatePublicDocuments"), "OK", "LANRAVAN.starlight+", 500, 300, false);
                return;
            }
            if (!_connector.ExtendedUserInfos.UserInfos.HasSyreVoMaps)
            {
                await _dialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("NoModuleRight"), "OK", "LANRAVAN.starlight+", 500, 300, false);
                return;
            }
            var counter = GetCounter(PresBaseObj.EObjectType.PublicMapDoc);
            var nextName = $"Map{counter}";
            var addDocument = await CallAddDocument(PresBaseObj.EObjectType.PublicMapDoc, ELanravanThemeItemType.LanravanMap);
            if (addDocument == null) return;

            // add ServerAction to create a new public map model
            CallAddServerAction(addDocument, ELanravanThemeItemType.LanravanMap);

            var map = new CalvoVia.Controls.Map.MapBaseObj { Name = nextName, Text = nextName, Width = 500, Height = 500 };
            if (!string.IsNullOrEmpty(dashboardObjectsTabViewModel.StarMainPage.ReturnString2))
                map.ResourceID = dashboardObjectsTabViewModel.StarMainPage.ReturnString2;
            IStarObj so = await DashboardDesignerHelper.NewObjectAsync(PresBaseObj.EObjectType.PublicMapDoc, map, null, null).ConfigureAwait(true);

            RefreshPage(so);

            // renew cache in Client
            await dashboardObjectsTabViewModel.StarMainPage.WcfConnector.StarHelper.GetPublicDocs(ELanravanThemeItemType.LanravanMap).ConfigureAwait(true);
        }

        /// <summary>
        /// Builds one AddTheme server action from the AddDocument dialog's choices. StringParam1
        /// carries the theme name, StringParam2 to StringParam4 carry the selected theme's
        /// resource, group and user ids, and UserRights carries the chosen rights. The action is
        /// executed through the main page's server functions.
        /// </summary>
        private List<ServerAction> CallAddServerAction(AddDocument addDocument, ELanravanThemeItemType eLanravanThemeItemType)
        {
            var act = new ServerAction
            {
                ActionType = EActionType.AddTheme,
                ObjectUid = string.Empty,
                ResType = eLanravanThemeItemType,
                StringParam1 = addDocument.ThemeName,
                BoolParam1 = true,
                StringParam2 = addDocument.SelectedTheme.ResourceId,
                StringParam3 = addDocument.SelectedTheme.GroupId,
                StringParam4 = addDocument.SelectedTheme.UserId,
                StringParam5 = string.Empty,
                UserRights = addDocument.SelectedUserRight,
            };
            // This must run before execution so that any cube-based recalc entry is included in
            // the action that is sent.
            SetDocparamsForNewDocument(addDocument.SelCube, addDocument.SelColDim, addDocument.SelRowDim, act);
            // The same action is passed both on its own and inside this single-item list, and the
            // list is returned to the caller.
            var actions = new List<ServerAction>{ act };
            dashboardObjectsTabViewModel.StarMainPage.WcfServerFunctions.CallExecuteSeverAction(string.Empty, act, null, null, actions, true);
            return actions;
        }

        /// <summary>
        /// Adds a GetAreaList recalc describing the selected cube to the action's SaveList. It does
        /// nothing if either the action or the cube is null. When a cube is given, both dimensions
        /// must be non-null, because their DimId values are read without a check.
        /// </summary>
        private void SetDocparamsForNewDocument(StarCube cubeIn, StarDim colDimIn, StarDim rowDimIn, ServerAction serveraction)
        {
            if (serveraction != null && cubeIn != null)
            {
                var recalcStarAllPower = new CalvoVia.AllPower.RecalcStarAllPower()
                {
                    RecalcType = CalvoVia.AllPower.RecalcStarAllPower.ERecalcStarAllPower.GetAreaList,
                };
                // Creates a data source if the RecalcStarAllPower initializer left DataSource
                // null, so the cube and database ids below have somewhere to go.
                if(recalcStarAllPower.DataSource == null)
                {
                    recalcStarAllPower.DataSource = new CalvoVia.AllPower.StarDataSource();
                }
                // The data source takes the cube's ID and uses its DatabaseCaption as the
                // DataBaseId.
                recalcStarAllPower.DataSource.CubeId = cubeIn.CubeId.ID;
                recalcStarAllPower.DataSource.DataBaseId = cubeIn.CubeId.DatabaseCaption;

                var starEvaDimSubsets = new StarDimSubsets();
                // Each axis gets exactly one subset, containing only the id of the chosen
                // dimension: the column dimension here and the row dimension below.
                var colStarDimSubsetIn = new StarDimSubset { DimId = colDimIn.DimId };

                starEvaDimSubsets.Subsets.Add(colStarDimSubsetIn);
                recalcStarAllPower.DataSource.ColSubsets = starEvaDimSubsets;

                var rowstarEvaDimSubsets = new StarDimSubsets();
                var rowStarDimSubsetIn = new StarDimSubset {DimId = rowDimIn.DimId};

                rowstarEvaDimSubsets.Subsets.Add(rowStarDimSubsetIn);
                recalcStarAllPower.DataSource.RowSubsets = rowstarEvaDimSubsets;

                // SaveList is created only when absent, so any entries already on the action are
                // kept and this recalc is appended after them.
                if (serveraction.SaveList == null) serveraction.SaveList = new List<CalvoVia.AllPower.RecalcStarAllPower>();
                serveraction.SaveList.Add(recalcStarAllPower);
            }
        }

        /// <summary>
        /// Returns the filled-in AddDocument dialog, or null. It first checks whether a public
        /// theme exists. If none does, it asks whether to create one, and a No answer returns null
        /// immediately. A Yes answer opens a ThemeAdd dialog, and saving it sends a theme-creation
        /// server action. A second existence check then decides whether the document dialog is
        /// shown at all.
        /// </summary>
        private async Task<AddDocument> CallAddDocument(PresBaseObj.EObjectType eObjectType, ELanravanThemeItemType eLanravanThemeItemType)
        {
            dashboardObjectsTabViewModel = DataContext as DashboardObjectsTabViewModel;
            var addDocument = new AddDocument(eObjectType, eLanravanThemeItemType);
            if (!(await addDocument.PublicThemeExists(dashboardObjectsTabViewModel.StarMainPage, true)))
            {
                var resultDialog = await _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = ResourceExtensions.GetLocalized("LaunchCreateThemeDialog"), DialogType = DialogType.YesNo, DialogIcon = DialogIcon.Question, Width = 500 }).ConfigureAwait(true);
                if (resultDialog == DialogResult.Yes)
                {
                    // The preset theme is public, captioned "Dashboard", has empty caption
                    // translations and read rights. The user can edit it in the ThemeAdd dialog.
                    var newTheme = new LanravanTheme
                    {
                        IsPublic = true, Caption = "Dashboard", CaptionList = LanguagesHelper.CreateEmptyStrings(0), Description = string.Empty, UserRights = EStarUserRights.Read
                    };
                    // Requires the main page's connector to be the concrete WcfConnector type,
                    // because it is cast directly.
                    var themeAdd = new ThemeAdd(newTheme, (WcfConnector)dashboardObjectsTabViewModel.StarMainPage.WcfConnector, _dialogService, false) { LanravanThemes = new List<LanravanTheme> { newTheme } };
                    var result = await _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = themeAdd, DialogType = DialogType.Save_Cancel, CanDownSize = false, CanMaximize = false, Width = 450, Height = 320, CanExecuteOkFunc = themeAdd.canExecute,Validate4OK = themeAdd.validate4Ok }).ConfigureAwait(true);
                    if (result == DialogResult.Yes)
                    {
                        var action = ServerActionHelper.CreateNewThemeServerAction(themeAdd.GetData());
                        // Waits for the server to process the new theme, so the re-check below can
                        // see it.
                        await dashboardObjectsTabViewModel.StarMainPage.WcfConnector.GetAllPowerResultByServerActionAsync(action, default, "").ConfigureAwait(true);
                    }
                }
                else
                    return null;
            }
            // Re-checks after the optional creation step. If the user cancelled the ThemeAdd
            // dialog or no theme exists yet, the method returns null without showing the document
            // dialog.
            if (await addDocument.PublicThemeExists(dashboardObjectsTabViewModel.StarMainPage, false))
            {
                // Loads the selectable data into the dialog before it is displayed. The Save
                // result returns the dialog with its selections, and any other result returns
                // null.
                await addDocument.SetDataAsync(dashboardObjectsTabViewModel.StarMainPage);
                var result = await _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = addDocument, DialogType = DialogType.Save_Cancel, CanExecuteOkFunc = addDocument.canExecute,Validate4OK = addDocument.validate4OK, IsOkButtonDefault = true, CanMaximize = false, CanDownSize = false, Height = 390 ,Width = 440}).ConfigureAwait(true);
                return result == DialogResult.Yes ? addDocument : null;
            }
            else return null;
        }

        #endregion Private Methods
    }
}
