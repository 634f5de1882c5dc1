/*
 * Hosts a tree navigator of map option pages: the left list holds NavigatorItemModel entries bound
 * to the view model, and CtlOptionsDetails shows the page for the selected entry. When the
 * selection changes, the outgoing page's edits are pulled back into the PresMapDef and
 * AllPowerResult held here. The next page is then built from these shared values, handed them
 * through SetData and initialized. The name of the last selected page is stored with ToolbarHelper
 * and restored the next time the control is built. Init and SetUsedTemplateCaption show or hide a
 * caption row naming the map template in use.
 */
namespace SolriNia.WPF.MapOptions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    using Microsoft.Win32.SafeHandles;

    using GalmeVo.WPF.Localization;

    using SolriNia.WPF.Controls;
    using SolriNia.WPF.Document;
    using SolriNia.WPF.Helpers;
    using SolriNia.WPF.ViewModels;

    using BelveRio.CommonControls;
    using BelveRio.Infrastructure;
    using BelveRio.Models;

    using VelnoNia;

    using PrinoVia.Helpers;

    using CalvoVia.AllPower;
    using CalvoVia.Controls.Map;
    using CalvoVia.MetaInfos;
    using CalvoVia.Themes;

    using Syncfusion.Windows.Controls.Navigation;

    using Unity;

    public partial class MapOptionsControlTreeNavigator : UserControl, ICanSetUsedTemplateCaption, IDisposable
    {
        private readonly IUnityContainer _container;
        /// <summary>
        /// Used by SetTitle, so the header text can be set from code not running on the UI thread.
        /// </summary>
        private readonly IDispatcherHelper _dispatcher;
        /// <summary>
        /// When true, the table info entry is left out of the tree.
        /// </summary>
        private readonly bool _useUltimate;

        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        public MapTreeNavigatorViewModel ViewModel { get; set; }

        /// <summary>
        /// Each name serves three roles: the item name that ProvideSettingsView matches, the
        /// localization key for its header, and the key remembered by ToolbarHelper. TableInfo is
        /// the exception, since its header comes from a different key.
        /// </summary>
        readonly string TreeItemDefinitionName = "TreeItemDefinition";
        readonly string TreeItemMapFilesName = "TreeItemMapFiles";
        readonly string TreeItemTitleName = "TreeItemTitle";
        readonly string TreeItemCombosName = "TreeItemCombos";
        readonly string TreeItemTemplatesName = "TreeItemTemplates";
        readonly string TreeItemOthersName = "TreeItemOthers";
        readonly string TreeItemTableInfoName = "TableInfo";

        /// <summary>
        /// Filled by Localize. If a lookup throws, this field and the later ones stay null.
        /// </summary>
        public string UsedTemplateLabel;
        public string DefaultTemplateLabel;
        public string TreeItemDefinitionsHeader;
        public string TreeItemMapFilesHeader;
        public string TreeItemTitleHeader;
        public string TreeItemCombosHeader;
        public string TreeItemTemplatesHeader;
        public string TreeItemOthersHeader;
        public string TreeItemTableInfoHeader;

        private PresMapDef rtMapDef;
        private AllPowerResult rtAllPowerResult;

        private IStarHelper rtStarHelper;
        private StarGenSettings rtStarGenSettings;

        /// <summary>
        /// These two fields are passed only to the table info page.
        /// </summary>
        private readonly List<string> _kennzahlen;
        private readonly DocumentViewControl _documentViewControl;


        private bool rtDisposed;

        /// <summary>
        /// The setter stores a clone, but the getter returns the held instance, which pages receive
        /// directly. The constructor stores presMapDef itself, and only assignments through this
        /// setter replace it with a copy.
        /// </summary>
        public PresMapDef? MapDef
        {
            get
            {
                return rtMapDef;
            }
            set
            {
                rtMapDef = value.Clone();
            }
        }

        public AllPowerResult? AllPowerResult
        {
            get
            {
                return rtAllPowerResult;
            }
            set
            {
                rtAllPowerResult = value;
            }
        }

        public IStarHelper? StarHelper
        {
            set
            {
                rtStarHelper = value;
            }
        }

        public StarGenSettings? StarGenSettings
        {
            set
            {
                rtStarGenSettings = value;
            }
        }

        /// <summary>
        /// The order matters. InitializeComponent must run before named controls are used, and
        /// Localize must run before InitializeTreeNavigator, because the headers are copied into
        /// the NavigatorItemModel entries when they are created.
        /// </summary>
        public MapOptionsControlTreeNavigator(PresMapDef presMapDef, bool useUltimate, List<string> kennzahlen, DocumentViewControl documentViewControl, AllPowerResult? allPowerResultIn, IStarHelper starHelperIn, StarGenSettings starGenSettingsIn)
        {
            _container = StaticInstances.Container;
            _dispatcher = _container.Resolve<IDispatcherHelper>();
            _useUltimate = useUltimate;
            _documentViewControl = documentViewControl;

            rtAllPowerResult = allPowerResultIn;
            rtStarHelper = starHelperIn;
            rtStarGenSettings = starGenSettingsIn;

            _kennzahlen = kennzahlen;

            InitializeComponent();

            ViewModel = _container.Resolve<MapTreeNavigatorViewModel>();

            rtMapDef = presMapDef;

            this.Localize();
            this.InitializeTreeNavigator();
        }

        public void Localize()
        {
            try
            {
                UsedTemplateLabel = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("UsedTemplateLabel");
                DefaultTemplateLabel = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("DefaultTemplateLabel");
                TreeItemDefinitionsHeader = TreeItemDefinitionName.GetLocalized();
                TreeItemMapFilesHeader = TreeItemMapFilesName.GetLocalized();
                TreeItemTitleHeader = TreeItemTitleName.GetLocalized();
                TreeItemCombosHeader = TreeItemCombosName.GetLocalized();
                TreeItemTemplatesHeader = TreeItemTemplatesName.GetLocalized();
                TreeItemOthersHeader = TreeItemOthersName.GetLocalized(); 
                TreeItemTableInfoHeader = "TableRelationalPoi".GetLocalized(); 
            }
            catch (Exception pmEx)
            {
                Logger.Log(pmEx);
            }
        }

        public void SetTitle(string title)
        {
            // Runs through the dispatcher so callers off the UI thread can set the header.
            _dispatcher.Run(() => { SettingsHeaderTextBlock.Text = title; });
        }

        /// <summary>
        /// Lets a caller collect the current page's edits without changing the selection. Errors
        /// are logged, not rethrown.
        /// </summary>
        public void UpdateOptions()
        {
            try
            {
                // die Daten von dem Inhalt dem content control des tree navigators holen
                this.UpdateSettingsFromTheContent();
            }
            catch (Exception pmEx)
            {
                Logger.Log(pmEx);
            }
        }

        /// <summary>
        /// Rebuilds the list from scratch in a fixed order: Definition, MapFiles, Title, Combos,
        /// Templates, then TableInfo unless _useUltimate is set, then Others. That gives 6 or 7
        /// entries. Both bindings are TwoWay, so a selection made in the UI reaches
        /// ViewModel.SelectedItem.
        /// </summary>
        private void InitializeTreeNavigator()
        {
            // alles löschen 
            ViewModel.Models.Clear();
            CtlOptionsControlTreeNavigator.Header = null;

            // Header
            CtlOptionsControlTreeNavigator.Header = "Options".GetLocalized();

            // Bindings
            var itemsSourceBinding = new Binding();
            itemsSourceBinding.Source = ViewModel;
            itemsSourceBinding.Path = new PropertyPath("Models");
            itemsSourceBinding.Mode = BindingMode.TwoWay;
            itemsSourceBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(
                CtlOptionsControlTreeNavigator,
                ItemsControl.ItemsSourceProperty,
                itemsSourceBinding);

            var selectedItemBinding = new Binding();
            selectedItemBinding.Source = ViewModel;
            selectedItemBinding.Path = new PropertyPath("SelectedItem");
            selectedItemBinding.Mode = BindingMode.TwoWay;
            selectedItemBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(
                CtlOptionsControlTreeNavigator,
                SfTreeNavigator.SelectedItemProperty,
                selectedItemBinding);

            // hier werden die Namen der durch den Über Style erstellten Steuerelemente eingestellt
            ViewModel.Models.Add(new NavigatorItemModel(TreeItemDefinitionName, TreeItemDefinitionsHeader));
            ViewModel.Models.Add(new NavigatorItemModel(TreeItemMapFilesName, TreeItemMapFilesHeader));
            ViewModel.Models.Add(new NavigatorItemModel(TreeItemTitleName, TreeItemTitleHeader));
            ViewModel.Models.Add(new NavigatorItemModel(TreeItemCombosName, TreeItemCombosHeader));
            ViewModel.Models.Add(new NavigatorItemModel(TreeItemTemplatesName, TreeItemTemplatesHeader));

            if (!_useUltimate)
            {
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemTableInfoName, TreeItemTableInfoHeader));
            }

            ViewModel.Models.Add(new NavigatorItemModel(TreeItemOthersName, TreeItemOthersHeader));

            // The first entry's name is the default passed to GetSelectedItem. If the stored name
            // is "TableInfo" but _useUltimate is true, nothing matches and the first entry is
            // chosen.
            string lcCurrentControlName = ViewModel.Models[0].Name;
            string lcNameToSelect = ToolbarHelper.GetSelectedItem(nameof(MapOptionsControlTreeNavigator), lcCurrentControlName) as string;

            if (!string.IsNullOrEmpty(lcNameToSelect))
            {
                var lcItemToSelect = ViewModel.Models.FirstOrDefault(item => item.Name.Equals(lcNameToSelect)) ?? ViewModel.Models[0];
                // Sets both the item's own flag and the view model's selection, which is bound to
                // the navigator.
                lcItemToSelect.IsSelected = true;
                ViewModel.SelectedItem = lcItemToSelect;
            }
            else
            {
                ViewModel.Models[0].IsSelected = true;
                ViewModel.SelectedItem = ViewModel.Models[0];
            }
        }

        /// <summary>
        /// A page may implement both interfaces, so both checks run. Each callback writes back
        /// through the properties, so the PresMapDef is stored as a clone.
        /// </summary>
        private void UpdateSettingsFromTheContent()
        {
            if (CtlOptionsDetails.Content is ISettingsView<PresMapDef> view)
            {
                view.UpdateData(settings => MapDef = settings);
            }

            if (CtlOptionsDetails.Content is ISettingsView<AllPowerResult> apview)
            {
                apview.UpdateData(allPowerResult => AllPowerResult = allPowerResult);
            }
        }

        /// <summary>
        /// Saves the outgoing page first, then builds the incoming one. This order keeps edits from
        /// being lost when switching pages.
        /// </summary>
        private void TreeNavigator_SelectionChanged(object pmSender, SelectionChangedEventArgs pmE)
        {
            try
            {
                // The first selection has no removed item, so nothing is saved.
                if ((pmE.RemovedItems.Count == 1) && (pmE.RemovedItems[0] is NavigatorItemModel))
                {
                    // Die Einstellungen aus dem bisherigen Inhalt übernehmen
                    this.UpdateSettingsFromTheContent();
                }

                if (pmE.AddedItems.Count == 1)
                {
                    NavigatorItemModel lcSelectedItem = pmE.AddedItems[0] as NavigatorItemModel;
                    if (lcSelectedItem != null)
                    {
                        object currentView;
                        // currentView stays null for an unknown name. In that case no branch below
                        // applies and the details area is cleared.
                        this.ProvideSettingsView(out currentView, lcSelectedItem.Name);

                        // Because of else-if, a page that takes a PresMapDef through the interface
                        // never gets the table-info SetData.
                        if (currentView is ISettingsView<PresMapDef> mapDefSettingsView)
                        {
                            mapDefSettingsView.SetData(MapDef);
                        }
                        else if (currentView is MapOptionsTableInfo view)
                        {
                            view.SetData(MapDef, _documentViewControl, _kennzahlen);
                        }
              
                        if (currentView is ISettingsView<AllPowerResult> allPowerResultView)
                        {
                            allPowerResultView.SetData(AllPowerResult);
                        }
                       
                        // Init runs after every SetData call, because pages such as
                        // MapOptionsCombos push the data they received into their inner controls
                        // there.
                        if (currentView is IInitializableSettingsView initializableSettingsView)
                        {
                            initializableSettingsView.Init();
                        }

                        CtlOptionsDetails.Content = currentView;
                        // Stored so that the next InitializeTreeNavigator reopens this page.
                        ToolbarHelper.SetSelectedItem(nameof(MapOptionsControlTreeNavigator), lcSelectedItem.Name);
                    }
                }
            }
            catch (Exception pmEx)
            {
                Logger.Log(pmEx);
            }
        }

        /// <summary>
        /// Only sets the properties each page needs. The combos page gets no MapDef here; its
        /// PresMapDef arrives through SetData in TreeNavigator_SelectionChanged. The templates page
        /// also gets a reference to this control.
        /// </summary>
        private void ProvideSettingsView(out object currentView, string lcControlName)
        {
            currentView = null;

            if (lcControlName.Equals(TreeItemDefinitionName))
            {
                var view = _container.Resolve<MapOptionsDefinition>();
                view.MapDefinitionSettings = new MainMapDefinitionSettingsProvider(rtMapDef);
                view.ShowTakeValues = Visibility.Collapsed;
                currentView = view;

                // Settings
                view.AllPowerResult = this.rtAllPowerResult;
                view.StarGenSettings = this.rtStarGenSettings;
            }
            else if (lcControlName.Equals(TreeItemMapFilesName))
            {
                var view = _container.Resolve<MapOptionsMapFiles>();
                currentView = view;

                // Settings
                view.MapDef = this.rtMapDef;
                view.StarGenSettings = this.rtStarGenSettings;
            }
            else if (lcControlName.Equals(TreeItemTitleName))
            {
                var view = _container.Resolve<MapOptionsTitle>();
                currentView = view;

                // Settings
                view.MapDef = this.rtMapDef;
            }
            else if (lcControlName.Equals(TreeItemCombosName))
            {
                var view = _container.Resolve<MapOptionsCombos>();
                currentView = view;

                // Settings
                view.AllPowerResult = this.rtAllPowerResult;

                view.StarHelper = this.rtStarHelper;
            }
            else if (lcControlName.Equals(TreeItemTemplatesName))
            {
                var view = _container.Resolve<MapOptionsTemplates>();
                currentView = view;

                // Settings
                view.AllPowerResult = this.rtAllPowerResult;
                view.StarHelper = this.rtStarHelper;
                view.TreeNavigatorParent = this;
            }
            else if (lcControlName.Equals(TreeItemOthersName))
            {
                var view = _container.Resolve<MapOptionsOthers>();
                currentView = view;

                // Settings
                view.MapDef = this.rtMapDef;
            }
            else if (lcControlName.Equals(TreeItemTableInfoName))
            {
                var view = _container.Resolve<MapOptionsTableInfo>();
                view.MapDef = this.rtMapDef;

                currentView = view;
            }
        }
        
        /// <summary>
        /// If the map definition does not opt out of templates and has no TemplateMapId of its own,
        /// the default from StarGenSettings is shown and marked as default. Otherwise the map's own
        /// id is used. An id that is empty or starts with "----" counts as no template. For
        /// example, with NoTemplates false, an empty TemplateMapId and an empty MapTemplateId,
        /// lcNoTemplateUsed becomes true and the row is hidden.
        /// </summary>
        public void Init()
        {
            try
            {
                bool lcNoTemplateUsed = this.rtMapDef.NoTemplates;

                if (!this.rtMapDef.NoTemplates && string.IsNullOrEmpty(this.rtMapDef.TemplateMapId))
                {
                    lcNoTemplateUsed |= string.IsNullOrEmpty(this.rtStarGenSettings.MapTemplateId) 
                        || this.rtStarGenSettings.MapTemplateId.StartsWith("----");

                    this.SetUsedTemplateCaption(lcNoTemplateUsed, false, this.rtStarGenSettings.MapTemplateId);
                }
                else
                {
                    lcNoTemplateUsed |= string.IsNullOrEmpty(this.rtMapDef.TemplateMapId) 
                        || this.rtMapDef.TemplateMapId.StartsWith("----");

                    this.SetUsedTemplateCaption(lcNoTemplateUsed, true, this.rtMapDef.TemplateMapId);
                }
            }
            catch (Exception pmEx)
            {
                Logger.Log(pmEx);
            }
        }

        /// <summary>
        /// This is async void, so every error is caught here, because none would reach the caller.
        /// A MaxHeight of 0 hides the caption row and 30 shows it. When called from the UI thread,
        /// the code after the await resumes there, where TbTemplate is written.
        /// </summary>
        public async void SetUsedTemplateCaption(bool pmNoTemplate, bool pmSelectedTemplate, string pmTemplateId)
        {
            try
            {
                if (pmNoTemplate)
                {
                    GridOptionsDetails.RowDefinitions[0].MaxHeight = 0;
                    return;
                }

                GridOptionsDetails.RowDefinitions[0].MaxHeight = 30;

                LanravanThemeItem lanravanThemeItem = (await rtStarHelper.GetPublicDocs(ELanravanThemeItemType.Template, true)).Find(pmThemeItem => pmThemeItem.ResourceID == pmTemplateId);

                // The text is written only when the id is found among the public template docs.
                // Otherwise the row is shown with whatever text it already held.
                if (pmSelectedTemplate)
                {
                    if (lanravanThemeItem != null)
                    {
                        TbTemplate.Text = $"{UsedTemplateLabel}: {lanravanThemeItem.Caption}";
                    }
                }
                else
                {
                    if (lanravanThemeItem != null)
                    {
                        // A default template taken from StarGenSettings gets the extra
                        // DefaultTemplateLabel in parentheses.
                        TbTemplate.Text = $"{UsedTemplateLabel}: {lanravanThemeItem.Caption} ({DefaultTemplateLabel})";
                    }
                }
            }
            catch (Exception pmEx)
            {
                Logger.Log(pmEx);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The rtDisposed flag makes repeated calls no-ops. Unlike MapOptionsCombos, the inner
        /// navigator is disposed without a null check.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (this.rtDisposed)
            {
                return;
            }
            if (pmDisposing)
            {
                this.rtHandle.Dispose();
                this.CtlOptionsControlTreeNavigator.Dispose();
            }
            this.rtDisposed = true;
        }
    }
}
