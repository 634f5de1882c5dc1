/*
 * Hosts a settings dialog body: a tree of table option pages with the selected page shown beside
 * it, editing the table definition held in TableDef and the AllPowerResult. The constructor stores
 * a ProtobufHelper.Clone of the incoming definition, localizes every header and then builds the
 * tree. Which tree items appear depends on whether the current cube is BI and whether the dataset
 * is relational. On each selection change the outgoing page writes its data back through
 * UpdateData callbacks, and a fresh page is then resolved from the container, filled with SetData,
 * optionally initialised and shown. The chosen item name is stored through ToolbarHelper so the
 * next instance reopens the same page, and Dispose releases bindings, the shown page, the tree and
 * the view model.
 */
using SolriNia.WPF.Helpers;
using SolriNia.WPF.ViewModels;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using PrinoVia.Helpers;
using GalmeVo.WPF.Localization;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using CalvoVia.Themes;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Syncfusion.Windows.Controls.Navigation;
using Unity;

namespace SolriNia.WPF.TableOptions
{
    /// <summary>
    /// Interaction logic for TableOptionsControlTreeNavigator.xaml
    /// </summary>
    public partial class TableOptionsControlTreeNavigator : UserControl, ICanSetUsedTemplateCaption, IDisposable
    {
        /// <summary>
        /// Taken from Helpers.StaticInstances.Container rather than injected; it resolves the
        /// dispatcher, the view model and a new settings page on every selection.
        /// </summary>
        private readonly IUnityContainer _container;
        private readonly IDispatcherHelper _dispatcher;
        /// <summary>
        /// Each name string serves three purposes: NavigatorItemModel.Name, the localization key in
        /// Localize and the key matched in ProvideSettingsView. It is also the value ToolbarHelper
        /// stores, so renaming one breaks a remembered selection.
        /// </summary>
        private readonly string TreeItemCombosName = "TreeItemCombos";
        private readonly string TreeItemOthersName = "TreeItemOthers";
        private readonly string TreeItemTableAbcName = "TreeItemAbc";
        private readonly string TreeItemTableCellsName = "TreeItemTableCells";
        private readonly string TreeItemTableColumnsName = "TreeItemTableColumns";
        private readonly string TreeItemTableCommentsName = "TreeItemTableComments";
        private readonly string TreeItemTableInputName = "TreeItemTableInput";
        private readonly string TreeItemTableRowsName = "TreeItemTableRow";
        private readonly string TreeItemTableStylesName = "TreeItemTableStyles";
        private readonly string TreeItemTemplatesName = "TreeItemTemplates";
        private readonly string TreeItemTitleName = "TreeItemTitle";
        private readonly string TreeItemTableRelDataSourceName = "TreeItemTableRelDataSource";
        /// <summary>
        /// Filled by Localize and used only to build the default-template caption in
        /// SetUsedTemplateCaption.
        /// </summary>
        private string DefaultTemplateLabel;
        private bool result;
        private CalvoVia.AllPower.AllPowerResult rtAllPowerResult;
        private CalvoVia.MetaInfos.StarGenSettings rtStarGenSettings;
        private VelnoNia.IStarHelper rtStarHelper;
        private CalvoVia.Controls.Table.PresTableDef rtTableDef;
        /// <summary>
        /// These headers must be filled by Localize before InitializeTreeNavigator runs, because
        /// each NavigatorItemModel receives the header string at construction. Re-localizing later
        /// does not change items that already exist.
        /// </summary>
        private string TreeItemCombosHeader;
        private string TreeItemOthersHeader;
        private string TreeItemTableAbcHeader;
        private string TreeItemTableCellsHeader;
        private string TreeItemTableColumnsHeader;
        private string TreeItemTableCommentsHeader;
        private string TreeItemTableInputHeader;
        private string TreeItemTableRowsHeader;
        private string TreeItemTableStylesHeader;
        private string TreeItemTemplatesHeader;
        private string TreeItemTitleHeader;
        private string TreeItemTableRelDataSourceHeader;
        private string UsedTemplateLabel;
        private SolriNia.WPF.Document.DocumentViewControl documentViewControl;
        private bool canChangeDatabase;
        private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed = false;

        /// <summary>
        /// Order matters. InitializeComponent creates CtlOptionsControlTreeNavigator and the other
        /// named elements that InitializeTreeNavigator binds to. Localize must run before the tree
        /// is built so the items get real headers. StarGenSettings is not set here, so a caller
        /// must set it before calling Init.
        /// </summary>
        public TableOptionsControlTreeNavigator(PresTableDef pmTableDef, AllPowerResult _rtAllPowerResult, VelnoNia.IStarHelper _rtStarHelper, SolriNia.WPF.Document.DocumentViewControl _documentViewControl, bool _canChangeDatabase = true)
        {
            TableDef = pmTableDef;
            _container = Helpers.StaticInstances.Container;
            _dispatcher = _container.Resolve<IDispatcherHelper>();
            rtStarHelper = _rtStarHelper;
            rtAllPowerResult = _rtAllPowerResult;
            documentViewControl = _documentViewControl;
            canChangeDatabase = _canChangeDatabase;
            InitializeComponent();
            ViewModel = _container.Resolve<TableTreeNavigatorViewModel>();

            Localize();
            InitializeTreeNavigator();
        }

        /// <summary>
        /// Besides callers, UpdateSettingsFromTheContent reassigns this when a page hands back its
        /// result.
        /// </summary>
        public AllPowerResult AllPowerResult { get => rtAllPowerResult; set => rtAllPowerResult = value; }
        /// <summary>
        /// Write-only; it is read only in Init, in the branch where the table has no template id of
        /// its own.
        /// </summary>
        public StarGenSettings StarGenSettings { set => rtStarGenSettings = value; }
        /// <summary>
        /// Every assignment goes through ProtobufHelper.Clone, including the constructor argument
        /// and the UpdateData callback. The getter therefore returns the stored result of that
        /// call, not the object the caller passed in.
        /// </summary>
        public PresTableDef TableDef
        {
            get => rtTableDef;
            set => rtTableDef = ProtobufHelper.Clone(value);
        }
        public TableTreeNavigatorViewModel ViewModel { get; set; }

        /// <summary>
        /// Chooses which template id to show. If templates are enabled and the table has no id, the
        /// id falls back to StarGenSettings and is shown as the default. Otherwise the table's own
        /// id is shown as the selected one. Either way, an empty id or one starting with "----"
        /// counts as no template. Any exception, for example when StarGenSettings was never set, is
        /// only logged.
        /// </summary>
        public void Init()
        {
            try
            {
                bool lcNoTemplate = rtTableDef.NoTemplates;

                if (!rtTableDef.NoTemplates && string.IsNullOrEmpty(rtTableDef.TemplateTableId))
                {
                    // In this branch NoTemplates is false, so the result depends only on the
                    // settings id. In the else branch, an already-true NoTemplates stays true
                    // whatever the id is.
                    lcNoTemplate |= (string.IsNullOrEmpty(rtStarGenSettings.TableTemplateId) || rtStarGenSettings.TableTemplateId.StartsWith("----"));
                    SetUsedTemplateCaption(lcNoTemplate, false, rtStarGenSettings.TableTemplateId);
                }
                else
                {
                    lcNoTemplate |= (string.IsNullOrEmpty(rtTableDef.TemplateTableId) || rtTableDef.TemplateTableId.StartsWith("----"));
                    SetUsedTemplateCaption(lcNoTemplate, true, rtTableDef.TemplateTableId);
                }
            }
            catch (Exception exp)
            {
                Logger.Log(exp);
            }
        }

        /// <summary>
        /// Keys are resolved in order. If any GetLocalized call throws, the exception is logged and
        /// the remaining headers stay null.
        /// </summary>
        public void Localize()
        {
            try
            {
                UsedTemplateLabel = "UsedTemplateLabel".GetLocalized();
                DefaultTemplateLabel = "DefaultTemplateLabel".GetLocalized();
                TreeItemTitleHeader = TreeItemTitleName.GetLocalized();
                TreeItemTableRowsHeader = TreeItemTableRowsName.GetLocalized();
                TreeItemTableColumnsHeader = TreeItemTableColumnsName.GetLocalized();
                TreeItemTableCellsHeader = TreeItemTableCellsName.GetLocalized();
                TreeItemTableStylesHeader = TreeItemTableStylesName.GetLocalized();
                TreeItemTableInputHeader = TreeItemTableInputName.GetLocalized();
                TreeItemTableAbcHeader = TreeItemTableAbcName.GetLocalized();
                TreeItemCombosHeader = TreeItemCombosName.GetLocalized();
                TreeItemTableCommentsHeader = TreeItemTableCommentsName.GetLocalized();
                TreeItemTableRelDataSourceHeader = TreeItemTableRelDataSourceName.GetLocalized();
                TreeItemTemplatesHeader = TreeItemTemplatesName.GetLocalized();
                TreeItemOthersHeader = TreeItemOthersName.GetLocalized();
            }
            catch (Exception exp)
            {
                Logger.Log(exp);
            }
        }

        /// <summary>
        /// Wraps the text update in _dispatcher.Run. SetUsedTemplateCaption, by contrast, writes
        /// its controls directly.
        /// </summary>
        public void SetTitle(string title)
        {
            _dispatcher.Run(() =>
            {
                SettingsHeaderTextBlock.Text = title;
            });
        }

        /// <summary>
        /// Row 0 of GridOptionsDetails holds the template caption: MaxHeight 0 collapses it and 30
        /// shows it. Because the method is async void, Init does not wait for the lookup, and
        /// exceptions after the await are logged here instead of reaching the caller. If no theme
        /// matches the id, the row stays visible but TbTemplate keeps its previous text.
        /// </summary>
        public async void SetUsedTemplateCaption(bool pmNoTemplate, bool pmSelectedTemplate/*true=>selected,false=>default*/, string pmTemplateId)
        {
            try
            {
                if (pmNoTemplate)
                {
                    GridOptionsDetails.RowDefinitions[0].MaxHeight = 0.0;
                }
                else
                {
                    GridOptionsDetails.RowDefinitions[0].MaxHeight = 30.0;
                    // Fetches the public table-template list on every call and picks the item
                    // whose ResourceID equals the id. For example, a caption "Blue" becomes
                    // "UsedLabel: Blue" when selected and "UsedLabel: Blue (DefaultLabel)" when it
                    // is the default.
                    LanravanThemeItem lcTheme = (await rtStarHelper.GetPublicDocs(ELanravanThemeItemType.TableTemplate, true)).Find(pmThemeItem => pmThemeItem.ResourceID == pmTemplateId);
                    if (pmSelectedTemplate)
                    {
                        if (lcTheme != null)
                        {
                            TbTemplate.Text = String.Format("{0}: {1}", UsedTemplateLabel, lcTheme.Caption);
                        }
                    }
                    else
                    {
                        if (lcTheme != null)
                        {
                            TbTemplate.Text = String.Format("{0}: {1} ({2})", UsedTemplateLabel, lcTheme.Caption, DefaultTemplateLabel);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.Log(exp);
            }
        }

        /// <summary>
        /// Edits on the page currently shown are written back only when the selection changes, so
        /// callers should call this before reading TableDef or AllPowerResult.
        /// </summary>
        public void UpdateOptions()
        {
            try
            {
                UpdateSettingsFromTheContent();
            }
            catch (Exception exp)
            {
                Logger.Log(exp);
            }
        }

        #region private methods
        /// <summary>
        /// Rebuilds the item list and binds the tree's ItemsSource and SelectedItem two-way to the
        /// view model. Because Models is cleared first, repeated calls would not duplicate items.
        /// </summary>
        private void InitializeTreeNavigator()
        {
            ViewModel.Models.Clear();
            CtlOptionsControlTreeNavigator.Header = null;
            CtlOptionsControlTreeNavigator.Header = "Options".GetLocalized();

            System.Windows.Data.Binding itemSourceBinding = new System.Windows.Data.Binding
            {
                Source = ViewModel,
                Path = new PropertyPath("Models"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            BindingOperations.SetBinding(CtlOptionsControlTreeNavigator, ItemsControl.ItemsSourceProperty, itemSourceBinding);

            System.Windows.Data.Binding selectedItemBinding = new System.Windows.Data.Binding
            {
                Source = ViewModel,
                Path = new PropertyPath("SelectedItem"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            BindingOperations.SetBinding(CtlOptionsControlTreeNavigator, SfTreeNavigator.SelectedItemProperty, selectedItemBinding);

            // Title, Rows, Columns and Styles are always added. Cells and Abc need a non-BI cube
            // and a non-relational dataset. Input, Combos, Comments, Templates and Others need
            // only a non-relational dataset. For example, a relational dataset yields four items
            // and a BI cube with non-relational data yields seven.
            ViewModel.Models.Add(new NavigatorItemModel(TreeItemTitleName, TreeItemTitleHeader));
            ViewModel.Models.Add(new NavigatorItemModel(TreeItemTableRowsName, TreeItemTableRowsHeader));
            ViewModel.Models.Add(new NavigatorItemModel(TreeItemTableColumnsName, TreeItemTableColumnsHeader));

            // Find returns null when no cube matches the result's CubeID, and the Type checks
            // below then treat it as a non-BI cube.
            var currentCube = rtStarHelper.AllStarCubes.Find(c => c.CubeId.ID == rtAllPowerResult.CubeID);

            if (currentCube?.Type != EStarCubeType.Bi && !rtAllPowerResult.StarDataset.IsRelational)
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemTableCellsName, TreeItemTableCellsHeader));

            ViewModel.Models.Add(new NavigatorItemModel(TreeItemTableStylesName, TreeItemTableStylesHeader));

            if (!rtAllPowerResult.StarDataset.IsRelational)
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemTableInputName, TreeItemTableInputHeader));

            if (currentCube?.Type != EStarCubeType.Bi && !rtAllPowerResult.StarDataset.IsRelational)
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemTableAbcName, TreeItemTableAbcHeader));

            if (!rtAllPowerResult.StarDataset.IsRelational)
            {
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemCombosName, TreeItemCombosHeader));
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemTableCommentsName, TreeItemTableCommentsHeader));
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemTemplatesName, TreeItemTemplatesHeader));
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemOthersName, TreeItemOthersHeader));
            }

            // Restores the remembered page, passing the first item's name as the fallback. A
            // stored name that is no longer listed, such as Combos after switching to relational
            // data, falls back to Models[0]. IsSelected is set because
            // TreeNavigator_SelectionChanged builds a page only for an added item whose IsSelected
            // is true.
            if (ToolbarHelper.GetSelectedItem("TableOptionsControlTreeNavigator", ViewModel.Models[0].Name) is string nameToSelect && !string.IsNullOrEmpty(nameToSelect))
            {
                var itemToSelect = ViewModel.Models.FirstOrDefault(item => item.Name.Equals(nameToSelect)) ?? ViewModel.Models[0];
                itemToSelect.IsSelected = true;
                ViewModel.SelectedItem = itemToSelect;
            }
            else
                ViewModel.SelectedItem = ViewModel.Models[0];
        }

        /// <summary>
        /// Maps an item name to a newly resolved page and hands it the shared rtAllPowerResult or
        /// rtStarHelper references it needs. The non-relational checks repeat the tree filter, so
        /// those names yield null for relational data. An unknown name also yields null, which then
        /// becomes empty content.
        /// </summary>
        private void ProvideSettingsView(out object currentView, string lcControlName)
        {
            currentView = null;
            if (lcControlName.Equals(TreeItemTitleName))
            {
                currentView = _container.Resolve<TableOptionsTitles>();
                ((TableOptionsTitles)currentView).rtAllPowerResult = rtAllPowerResult;
                return;
            }
            if (lcControlName.Equals(TreeItemTableRowsName))
            {
                currentView = _container.Resolve<TableOptionsRows>();
                ((TableOptionsRows)currentView).rtAllPowerResult = rtAllPowerResult;
                return;
            }
            if (lcControlName.Equals(TreeItemTableColumnsName))
            {
                currentView = _container.Resolve<TableOptionsCols>();
                ((TableOptionsCols)currentView).rtAllPowerResult = rtAllPowerResult;
                return;
            }
            if (lcControlName.Equals(TreeItemTableCellsName))
            {
                // Cells gets no direct properties; it receives data only through the SetData
                // interfaces in TreeNavigator_SelectionChanged.
                currentView = _container.Resolve<TableOptionsCells>();
                return;
            }
            if (lcControlName.Equals(TreeItemTableStylesName))
            {
                currentView = _container.Resolve<TableOptionsStyles>();
                ((TableOptionsStyles)currentView).rtAllPowerResult = rtAllPowerResult;
                return;
            }
            if (lcControlName.Equals(TreeItemTableInputName) && !rtAllPowerResult.StarDataset.IsRelational)
            {
                currentView = _container.Resolve<TableOptionsInput>();
                return;
            }
            if (lcControlName.Equals(TreeItemTableAbcName) && !rtAllPowerResult.StarDataset.IsRelational)
            {
                currentView = _container.Resolve<TableOptionsAbc>();
                ((TableOptionsAbc)currentView).AllPowerResult = rtAllPowerResult;
                return;
            }
            if (lcControlName.Equals(TreeItemCombosName) && !rtAllPowerResult.StarDataset.IsRelational)
            {
                currentView = _container.Resolve<TableOptionsCombos>();
                ((TableOptionsCombos)currentView).AllPowerResult = rtAllPowerResult;
                ((TableOptionsCombos)currentView).StarHelper = rtStarHelper;
                return;
            }
            if (lcControlName.Equals(TreeItemTableCommentsName) && !rtAllPowerResult.StarDataset.IsRelational)
            {
                currentView = _container.Resolve<TableOptionsComment>();
                ((TableOptionsComment)currentView).StarHelper = rtStarHelper;
                ((TableOptionsComment)currentView).AllPowerResult = rtAllPowerResult;
                return;
            }
            if (lcControlName.Equals(TreeItemTemplatesName) && !rtAllPowerResult.StarDataset.IsRelational)
            {
                // The templates page also receives this control as TreeNavigatorParent, which
                // implements ICanSetUsedTemplateCaption.
                currentView = _container.Resolve<TableOptionsTemplates>();
                ((TableOptionsTemplates)currentView).StarHelper = rtStarHelper;
                ((TableOptionsTemplates)currentView).TreeNavigatorParent = this;
                return;
            }
            if (lcControlName.Equals(TreeItemOthersName) && !rtAllPowerResult.StarDataset.IsRelational)
            {
                currentView = _container.Resolve<TableOptionsOthers>();
                ((TableOptionsOthers)currentView).ViewModel.AllPowerResult = rtAllPowerResult;
                return;
            }
            if (lcControlName.Equals(TreeItemTableRelDataSourceName))
            {
                currentView = _container.Resolve<TableOptionsRelDatasource>();
                ((TableOptionsRelDatasource)currentView).StarHelper = rtStarHelper;
                ((TableOptionsRelDatasource)currentView).rtAllPowerResult = rtAllPowerResult;
            }
        }

        #endregion

        #region TreeNavigator events

        /// <summary>
        /// The outgoing page is flushed first, while CtlOptionsDetails still holds it, and only
        /// then replaced. Reversing the order would lose its edits. Only single-item removals and
        /// additions are handled.
        /// </summary>
        private void TreeNavigator_SelectionChanged(object pmSender, SelectionChangedEventArgs pmE)
        {
            try
            {
                if (pmE.RemovedItems.Count == 1)
                {
                    if (pmE.RemovedItems[0] is NavigatorItemModel removedItem)
                    {
                        UpdateSettingsFromTheContent();
                    }
                }

                if (pmE.AddedItems.Count == 1)
                {
                    if (pmE.AddedItems[0] is NavigatorItemModel addedItem && addedItem.IsSelected)
                    {
                        ProvideSettingsView(out object lcCurrentView, addedItem.Name);
                        // A page may implement both interfaces and receive both objects. It gets
                        // the current TableDef, which already includes anything earlier pages
                        // wrote back.
                        if (lcCurrentView is ISettingsView<PresTableDef> lcSettings)
                        {
                            lcSettings.SetData(TableDef);
                        }
                        if (lcCurrentView is ISettingsView<AllPowerResult> lcSettings2)
                        {
                            lcSettings2.SetData(AllPowerResult);
                        }
                        if (lcCurrentView is IInitializableSettingsView lcInitView)
                        {
                            lcInitView.Init();
                        }
                        CtlOptionsDetails.Content = lcCurrentView;

                        // Saving the name here is what InitializeTreeNavigator reads back when the
                        // next instance is built.
                        ToolbarHelper.SetSelectedItem("TableOptionsControlTreeNavigator", addedItem.Name);
                    }
                }

            }
            catch (Exception exp)
            {
                Logger.Log(exp);
            }
        }

        /// <summary>
        /// Pages push their edited data into the callbacks. Each TableDef assignment passes through
        /// Clone again. Empty content, or content implementing neither interface, changes nothing.
        /// </summary>
        private void UpdateSettingsFromTheContent()
        {
            if (CtlOptionsDetails.Content is ISettingsView<PresTableDef> lcSettings)
            {
                lcSettings.UpdateData((settings) =>
                {
                    TableDef = settings;
                });
            }

            if (CtlOptionsDetails.Content is ISettingsView<AllPowerResult> lcSettings2)
            {
                lcSettings2.UpdateData((allPowerResult) =>
                {
                    AllPowerResult = allPowerResult;
                });
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Finds the ScrollViewer named PART_ScrollViewer in the details control's template and
        /// scrolls one line per wheel event, whatever the size of Delta: positive scrolls up and
        /// anything else scrolls down. Setting Handled stops the default wheel handling.
        /// </summary>
        private void CtlOptionsDetails_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (sender is ContentControl cc)
            {
                var scrollViewer = cc.Template.FindName("PART_ScrollViewer", cc) as ScrollViewer;
                if (scrollViewer is null)
                    return;

                if (e.Delta > 0)
                    scrollViewer?.LineUp();
                else
                    scrollViewer?.LineDown();

                e.Handled = true;
            }
        }

        #endregion

        /// <summary>
        /// Releases managed resources once through Dispose(bool), then suppresses finalization for
        /// this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The rtDisposed flag makes repeated calls do nothing. Bindings are cleared before the
        /// tree and view model are disposed, so the tree stops reading Models. The shown page is
        /// disposed only if it implements IDisposable. Nothing is flushed here, so edits on the
        /// visible page are dropped unless UpdateOptions was called first.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                rtHandle.Dispose();

                BindingOperations.ClearBinding(CtlOptionsControlTreeNavigator, ItemsControl.ItemsSourceProperty);
                BindingOperations.ClearBinding(CtlOptionsControlTreeNavigator, SfTreeNavigator.SelectedItemProperty);

                if (CtlOptionsDetails?.Content != null)
                {
                    (CtlOptionsDetails?.Content as IDisposable)?.Dispose();
                    CtlOptionsDetails.Content = null;
                }

                CtlOptionsControlTreeNavigator.Dispose();
                ViewModel.Dispose();
            }
            rtDisposed = true;
        }
    }
}
