/*
 * Code-behind for a dialog in which a dashboard designer adds or edits one server action on a page
 * object. The constructor fills the accordion sections with selectable action types, and each
 * section's ActionControl calls SelectOneAction when a row is picked. SetDataAsync must run next:
 * it loads page names, workbook sheets and ETL job names, stores the action, chooses defaults, and
 * calls FillValues and then ActionsChanged, which shows only the target, attribute and parameter
 * fields the type uses and sets the need flags. Selection handlers then write combo and text
 * values into the stored action, and the host calls Validate4ok (ValidateActions) before GetData
 * returns the action with its active flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using log4net;
using Microsoft.Win32;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.MVVM;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.Controls;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;
using Syncfusion.SfSkinManager;
using Syncfusion.Windows.Controls.Layout;
using Unity;
using ClientAdhocHelpers = SolriNia.WPF.Helpers;

namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs
{
    // ReSharper disable once HeapView.BoxingAllocation
    /// <summary>
    /// FillAction.xaml
    /// </summary>
    public partial class FillAction
    {
        #region Variables

        /// <summary>
        /// Shorthand for the two visibility values that ActionsChanged and the attribute handler
        /// assign to many controls at once.
        /// </summary>
        private const Visibility visible = Visibility.Visible;
        private const Visibility collapsed = Visibility.Collapsed;
        /// <summary>
        /// Need flags: ActionsChanged sets them per action type, and the SetDataOptions branch of
        /// the attribute handler can also flip needsparameter. ValidateActions reads them to decide
        /// which missing fields are errors. SelectOneAction and ActionsChanged reset all three to
        /// false before each layout.
        /// </summary>
        private bool needstarget = false;
        private bool needsattributes = false;
        private bool needsparameter = false;
        /// <summary>
        /// True when an existing action is being edited. It picks the title word, skips the default
        /// action type by object kind in SetDataAsync, and keeps ValidateActions from counting the
        /// action as a new SetPage.
        /// </summary>
        private bool isEdit = false;
        /// <summary>
        /// Every handler in this dialog writes into this one stored object, and GetData returns it.
        /// </summary>
        private ServerAction serverAction;

        public ServerAction ServerAction
        {
            get { return serverAction; }
            // Stores whatever ProtobufHelper.Clone returns for the value rather than the passed
            // reference, so the dialog's edits land on the stored object that GetData hands back.
            set { this.serverAction = ProtobufHelper.Clone<ServerAction>(value); }
        }

        private StarObj starObj;
        public StarObj StarObj
        {
            get { return starObj; }
            set { starObj = value; }
        }

        private StarMainPage starMainPage;
        public StarMainPage StarMainPage
        {
            get { return starMainPage; }
            set { starMainPage = value; }
        }

        /// <summary>
        /// Host-side validation hook. The constructor points it at ValidateActions with messages
        /// shown, so a false result leaves the reason in tbErrorMessage.
        /// </summary>
        public Func<bool> Validate4ok;

        /// <summary>
        /// One list per accordion section. Each list goes to the ActionControl placed in that
        /// section, and ValidateActions, DeSelectAll and SetSelectedAction reach the entries
        /// through each control's Liste. An action name can sit in more than one list, as
        /// SetColElement does in graphList and tableList.
        /// </summary>
        private readonly ObservableCollection<oneAction> navigationList = new ObservableCollection<oneAction>();
        private readonly ObservableCollection<oneAction> attributeList = new ObservableCollection<oneAction>();
        private readonly ObservableCollection<oneAction> dataList = new ObservableCollection<oneAction>();
        private readonly ObservableCollection<oneAction> graphList = new ObservableCollection<oneAction>();
        private readonly ObservableCollection<oneAction> tableList = new ObservableCollection<oneAction>();
        private readonly ObservableCollection<oneAction> tableOrGraphList = new ObservableCollection<oneAction>();
        private readonly ObservableCollection<oneAction> mapList = new ObservableCollection<oneAction>();
        private readonly ObservableCollection<oneAction> excelStaticList = new ObservableCollection<oneAction>();
        private readonly ObservableCollection<oneAction> excelDynamicList = new ObservableCollection<oneAction>();
        private readonly ObservableCollection<oneAction> printList = new ObservableCollection<oneAction>();
        private readonly ObservableCollection<oneAction> pdfList = new ObservableCollection<oneAction>();
        private readonly ObservableCollection<oneAction> favoritesList = new ObservableCollection<oneAction>();
        private readonly ObservableCollection<oneAction> otherList = new ObservableCollection<oneAction>();
        private readonly ObservableCollection<oneAction> lanravanEtlArjunaList = new ObservableCollection<oneAction>();
        /// <summary>
        /// Public instance methods declared directly on the page's application type; DeclaredOnly
        /// leaves inherited ones out. They are read in SetDataAsync and read again before the
        /// method picker opens.
        /// </summary>
        private System.Reflection.MethodInfo[] methods;

        private readonly IDialogService _dialogService;

        #endregion

        /// <summary>
        /// One selectable action row. Name holds the display text, and Action holds the raw
        /// EActionType member name that SelectOneAction parses back and that SetSelectedAction and
        /// DeSelectAll compare against. ValidateActions, DeSelectAll and SetSelectedAction read
        /// radioButton without a null check, so it has to be assigned before any of them runs.
        /// </summary>
        public class oneAction : ViewModelBase
        {
            private string name;
            private string itemName;
            private string action;
            SfAccordionItem sfAccordionItem;
            public RadioButton radioButton;

            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            public string Action
            {
                get { return action; }
                set { action = value; }
            }

            public SfAccordionItem SfAccordionItem
            {
                get { return sfAccordionItem; }
                set { sfAccordionItem = value; }
            }

            public string ItemName
            {
                get { return itemName; }
                set { itemName = value; }
            }

            /// <summary>
            /// The same string feeds both fields: localized for display, unchanged for the later
            /// enum parse. For nameof(EActionType.SetPage), Action is "SetPage" whatever the UI
            /// language.
            /// </summary>
            public oneAction(string _name)
            {
                Name = _name.GetLocalized();
                Action = _name;
            }
        }

        /// <summary>
        /// Builds the static part of the dialog. No action is loaded yet, so SetDataAsync has to
        /// follow before the stored action, the target list or the need flags can be used.
        /// </summary>
        public FillAction(IDialogService dialogService, bool _isEdit)
        {
            InitializeComponent();

            Validate4ok = () => ValidateActions();

            isEdit = _isEdit;

            // The dialog service is taken from the static Unity container. BtnParameter1_Click
            // uses it for its error dialog and its method picker.
            _dialogService = ClientAdhocHelpers.StaticInstances.Container.Resolve<IDialogService>();

            // Each block below adds the type names of one section and wraps the list in an
            // ActionControl that reports a pick to SelectOneAction. The control becomes the
            // section's Content, which is how the later loops find it through
            // SfAccordionItem.Content.
            navigationList.Add(new oneAction(nameof(EActionType.CallLanravanObjectDesigner)));
            navigationList.Add(new oneAction(nameof(EActionType.SetPage)));
            navigationList.Add(new oneAction(nameof(EActionType.ExitApplication)));
            navigationList.Add(new oneAction(nameof(EActionType.ClosePresentation)));
            navigationList.Add(new oneAction(nameof(EActionType.ResetPage)));
            navigationList.Add(new oneAction(nameof(EActionType.CallAdHocAnalysis)));
            navigationList.Add(new oneAction(nameof(EActionType.HistoryForward)));
            navigationList.Add(new oneAction(nameof(EActionType.HistoryBackward)));
            navigationList.Add(new oneAction(nameof(EActionType.SetLanguage)));
            var ctrlNavigation = new ActionControl(navigationList, SelectOneAction, Navigation);
            Navigation.Content = ctrlNavigation;

            attributeList.Add(new oneAction(nameof(EActionType.SetAttribute)));
            attributeList.Add(new oneAction(nameof(EActionType.SetAttributesFromCheckedListBox)));
            attributeList.Add(new oneAction(nameof(EActionType.ClearAttribute)));
            var ctrlAttribute = new ActionControl(attributeList, SelectOneAction, Attribute);
            Attribute.Content = ctrlAttribute;

            dataList.Add(new oneAction(nameof(EActionType.SetSlicerElement)));
            dataList.Add(new oneAction(nameof(EActionType.SetSlicerElementForAllLanravanObjects)));
            dataList.Add(new oneAction(nameof(EActionType.SetPeriodOptions)));
            dataList.Add(new oneAction(nameof(EActionType.SetGlobalPeriodOption)));
            dataList.Add(new oneAction(nameof(EActionType.SetPeriodOptionsForAllLanravanObjects)));
            dataList.Add(new oneAction(nameof(EActionType.SetDataOptions)));
            dataList.Add(new oneAction(nameof(EActionType.SetSyncBaseValueEvent)));
            dataList.Add(new oneAction(nameof(EActionType.ShowCols)));
            dataList.Add(new oneAction(nameof(EActionType.HideCols)));
            dataList.Add(new oneAction(nameof(EActionType.ClearDataOptions)));
            dataList.Add(new oneAction(nameof(EActionType.ClearAllDataOptions)));
            dataList.Add(new oneAction(nameof(EActionType.ClearGlobalPeriodOption)));
            dataList.Add(new oneAction(nameof(EActionType.Recalc)));
            dataList.Add(new oneAction(nameof(EActionType.RecalcAllPageObjects)));
            dataList.Add(new oneAction(nameof(EActionType.DrillDownRow)));
            dataList.Add(new oneAction(nameof(EActionType.DrillDownCol)));
            dataList.Add(new oneAction(nameof(EActionType.DrillUpCol)));
            dataList.Add(new oneAction(nameof(EActionType.DrillUpRow)));
            dataList.Add(new oneAction(nameof(EActionType.DrillUpRowWithFather)));
            dataList.Add(new oneAction(nameof(EActionType.SetChildrenFromFather)));
            dataList.Add(new oneAction(nameof(EActionType.SetRowChildrenForAllLanravanObjects)));
            dataList.Add(new oneAction(nameof(EActionType.SetColChildrenForAllLanravanObjects)));
            dataList.Add(new oneAction(nameof(EActionType.SetElementsFromCheckedListbox)));
            dataList.Add(new oneAction(nameof(EActionType.SetScaleOption)));
            dataList.Add(new oneAction(nameof(EActionType.SetRessourceByName2)));
            dataList.Add(new oneAction(nameof(EActionType.SetRessourceById)));
            dataList.Add(new oneAction(nameof(EActionType.ExchangeResource)));
            dataList.Add(new oneAction(nameof(EActionType.ChangeStartPeriod)));
            dataList.Add(new oneAction(nameof(EActionType.ChangeStartYear)));
            dataList.Add(new oneAction(nameof(EActionType.ChangeEndPeriod)));
            dataList.Add(new oneAction(nameof(EActionType.ChangeEndYear)));
            var ctrlData = new ActionControl(dataList, SelectOneAction, Data);
            Data.Content = ctrlData;

            graphList.Add(new oneAction(nameof(EActionType.SetColElement)));
            graphList.Add(new oneAction(nameof(EActionType.SetColExtension)));
            graphList.Add(new oneAction(nameof(EActionType.SetRowElement)));
            var ctrlGraph = new ActionControl(graphList, SelectOneAction, Graph);
            Graph.Content = ctrlGraph;

            tableList.Add(new oneAction(nameof(EActionType.DrillUpTable)));
            tableList.Add(new oneAction(nameof(EActionType.ExecuteActionList)));
            tableList.Add(new oneAction(nameof(EActionType.ExportRelTableAsCsv)));
            tableList.Add(new oneAction(nameof(EActionType.SaveTableCellText)));
            tableList.Add(new oneAction(nameof(EActionType.SetColElement)));
            tableList.Add(new oneAction(nameof(EActionType.SetColExtension)));
            tableList.Add(new oneAction(nameof(EActionType.SetRowElement)));
            tableList.Add(new oneAction(nameof(EActionType.ReadOnly)));
            tableList.Add(new oneAction(nameof(EActionType.ReadWrite)));
            tableList.Add(new oneAction(nameof(EActionType.SendInputData)));
            tableList.Add(new oneAction(nameof(EActionType.SyncScroll)));
            var ctrlTable = new ActionControl(tableList, SelectOneAction, Table);
            Table.Content = ctrlTable;

            tableOrGraphList.Add(new oneAction(nameof(EActionType.Pivot)));
            tableOrGraphList.Add(new oneAction(nameof(EActionType.SyncDrilldownUpRowsAllGraphs)));
            tableOrGraphList.Add(new oneAction(nameof(EActionType.SyncDrilldownUpRowsAllTables)));
            tableOrGraphList.Add(new oneAction(nameof(EActionType.SyncDrilldownUpRowsSelectedGraphOrTable)));
            tableOrGraphList.Add(new oneAction(nameof(EActionType.SyncDrilldownUpColsAllGraphs)));
            tableOrGraphList.Add(new oneAction(nameof(EActionType.SyncDrilldownUpColsSelectedGraph)));
            var ctrlTableOrGraph = new ActionControl(tableOrGraphList, SelectOneAction, Graph);
            TableGraph.Content = ctrlTableOrGraph;

            mapList.Add(new oneAction(nameof(EActionType.FilterMapPois)));
            var ctrlmap = new ActionControl(mapList, SelectOneAction, Map);
            Map.Content = ctrlmap;

            printList.Add(new oneAction(nameof(EActionType.PrintPage)));
            printList.Add(new oneAction(nameof(EActionType.PrintActualPage)));
            printList.Add(new oneAction(nameof(EActionType.PrintPageWithSelection)));
            printList.Add(new oneAction(nameof(EActionType.PrintLanravanObject)));
            printList.Add(new oneAction(nameof(EActionType.PrintLanravanObjectWithSelection)));
            var ctrlPrint = new ActionControl(printList, SelectOneAction, Print);
            Print.Content = ctrlPrint;

            pdfList.Add(new oneAction(nameof(EActionType.PrintPDF)));
            pdfList.Add(new oneAction(nameof(EActionType.PrintPDFToQeue)));
            pdfList.Add(new oneAction(nameof(EActionType.PrintPDFQeue)));
            pdfList.Add(new oneAction(nameof(EActionType.PrintTableToPDF)));
            pdfList.Add(new oneAction(nameof(EActionType.SetupPrintMerge)));
            pdfList.Add(new oneAction(nameof(EActionType.ExecutePrintMerge)));
            pdfList.Add(new oneAction(nameof(EActionType.ExecutePrintMergeWithName)));
            pdfList.Add(new oneAction(nameof(EActionType.ScreenshotToPDF)));
            var ctrlPDF = new ActionControl(pdfList, SelectOneAction, PDF);
            PDF.Content = ctrlPDF;

            favoritesList.Add(new oneAction(nameof(EActionType.AddFavorite)));
            favoritesList.Add(new oneAction(nameof(EActionType.CallFavorite)));
            favoritesList.Add(new oneAction(nameof(EActionType.RemoveFavorite)));
            favoritesList.Add(new oneAction(nameof(EActionType.ClearFavorite)));
            favoritesList.Add(new oneAction(nameof(EActionType.ShowAllFavorites)));
            var ctrlFavorites = new ActionControl(favoritesList, SelectOneAction, PDF);
            Favorites.Content = ctrlFavorites;
            
            otherList.Add(new oneAction(nameof(EActionType.Execute)));
            otherList.Add(new oneAction(nameof(EActionType.Visible)));
            otherList.Add(new oneAction(nameof(EActionType.Invisible)));
            otherList.Add(new oneAction(nameof(EActionType.Enable)));
            otherList.Add(new oneAction(nameof(EActionType.Disable)));
            otherList.Add(new oneAction(nameof(EActionType.ShowPrintableIfHidden)));
            otherList.Add(new oneAction(nameof(EActionType.HidePrintableIfHidden)));
            otherList.Add(new oneAction(nameof(EActionType.ToggleVisibleObjects)));
            otherList.Add(new oneAction(nameof(EActionType.SetSubsetByName)));
            otherList.Add(new oneAction(nameof(EActionType.ChangePrivatPassword)));
            otherList.Add(new oneAction(nameof(EActionType.ShowProjectComment)));
            otherList.Add(new oneAction(nameof(EActionType.ShowPageComment)));
            otherList.Add(new oneAction(nameof(EActionType.ShowObjectComment)));
            otherList.Add(new oneAction(nameof(EActionType.CallEmailWindow)));
            otherList.Add(new oneAction(nameof(EActionType.SetElementValue)));
            otherList.Add(new oneAction(nameof(EActionType.ExecuteAnimation)));
            var ctrlOther = new ActionControl(otherList, SelectOneAction, Other);
            Other.Content = ctrlOther;

            excelStaticList.Add(new oneAction(nameof(EActionType.Export)));
            excelStaticList.Add(new oneAction(nameof(EActionType.CallExcel)));
            excelStaticList.Add(new oneAction(nameof(EActionType.CallExcelForAllTables)));
            excelStaticList.Add(new oneAction(nameof(EActionType.ExportUltimate)));
            excelStaticList.Add(new oneAction(nameof(EActionType.CallUltimateExcel)));
            excelStaticList.Add(new oneAction(nameof(EActionType.CallUltimateExcelForAllTables)));
            var ctrlExcelStatic = new ActionControl(excelStaticList, SelectOneAction, ExcelStatic);
            ExcelStatic.Content = ctrlExcelStatic;

            excelDynamicList.Add(new oneAction(nameof(EActionType.CreateXLS)));
            excelDynamicList.Add(new oneAction(nameof(EActionType.CallXylonaRepositorySheet)));
            excelDynamicList.Add(new oneAction(nameof(EActionType.CallXylonaSheetFromFilesystem)));
            var ctrlExcelDynamic = new ActionControl(excelDynamicList, SelectOneAction, ExcelDynamic);
            ExcelDynamic.Content = ctrlExcelDynamic;

            lanravanEtlArjunaList.Add(new oneAction(nameof(EActionType.CallEtlJob)));
            lanravanEtlArjunaList.Add(new oneAction(nameof(EActionType.CallOlapImport)));
            var ctrlmikEtlArjuna = new ActionControl(lanravanEtlArjunaList, SelectOneAction, LanravanEtlArjuna);
            LanravanEtlArjuna.Content = ctrlmikEtlArjuna;
        }

        /// <summary>
        /// Called by an ActionControl when the user picks a row. It resets the need flags, hides
        /// the xlreport checkbox and makes sure a section is selected. Only when the name parses to
        /// a type different from the stored one does it clear Parameter, Parameter1 and Parameter2,
        /// switch the type and rebuild the layout. Picking the type that is already stored
        /// therefore keeps the values entered so far.
        /// </summary>
        public void SelectOneAction(oneAction action)
        {
            needstarget = false;
            needsattributes = false;
            needsparameter = false;

            cbIsXlReport.Visibility = Visibility.Collapsed;
            // With no section selected yet, the section that owns the picked row is selected, so
            // the cast below finds an ActionControl.
            if (accordion.SelectedItem == null)
            {
                accordion.SelectedItem = action.SfAccordionItem;
            }
            var parent = (accordion.SelectedItem as SfAccordionItem).Content as ActionControl;
            if (parent != null)
            {
                // EActionType.TryParse is Enum.TryParse reached through the enum type. A name that
                // is not a member leaves the stored type untouched.
                if (EActionType.TryParse(action.Action, out EActionType actionType))
                {
                    if (ServerAction.ActionType != actionType)
                    {
                        // Clearing comes before the type change so values entered for the previous
                        // type do not carry over. ActionsChanged then reloads the fields for the
                        // new type.
                        ClearActionParameter();
                        ServerAction.ActionType = actionType;
                        this.ActionsChanged(ServerAction.ActionType);
                    }
                }
                accordion.Focus();
            }
        }

        /// <summary>
        /// Fills a combo with the members of an enum type in Enum.GetValues order and selects the
        /// one whose position equals selectedval. For a three-member enum, selectedval 1 selects
        /// the second member. A negative or too-large value leaves nothing selected after the
        /// Clear.
        /// </summary>
        private void LoadEnumCombo(ComboBox ComboIn, Type enumTypeIn, int selectedval)
        {
            ComboIn.Items.Clear();
            int i = 0;
            foreach (Enum e in Enum.GetValues(enumTypeIn))
            {
                ComboIn.Items.Add(e);
                if (selectedval == i)
                    ComboIn.SelectedIndex = i;
                i++;
            }
        }

        /// <summary>
        /// Collection view that FilterTextBox_KeyUp filters. While it is null the filter keys do
        /// nothing.
        /// </summary>
        private ICollectionView _viewDefsForAllCubes;

        /// <summary>
        /// Re-installs the filter predicate on every key release and refreshes the view. An empty
        /// or missing filter box shows every item. Import definitions match when the text occurs in
        /// Caption or CubeCaption, and strings when it occurs in the file name, as case-insensitive
        /// substrings; any other item is hidden. Typing "sal" keeps an item captioned "Sales Plan".
        /// ClearFilter_Click calls this with null arguments, which the body never reads.
        /// </summary>
        private void FilterTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (_viewDefsForAllCubes != null)
            {
                _viewDefsForAllCubes.Filter = (item =>
                {
                    // The null-conditional check also covers a template without PART_FilterBox.
                    // IsNullOrEmpty of null is true, so everything is shown and _filterBox.Text
                    // below is never reached.
                    if (string.IsNullOrEmpty(_filterBox?.Text))
                        return true;

                    if (item is ControlHelper.ImportDefWrapper importDefWrapper)
                    {
                        return importDefWrapper.Caption.IndexOf(_filterBox.Text, StringComparison.OrdinalIgnoreCase) >= 0 ||
                               importDefWrapper.CubeCaption.IndexOf(_filterBox.Text, StringComparison.OrdinalIgnoreCase) >= 0;
                    }
                    if (item is string fileName)
                    {
                        return fileName.IndexOf(_filterBox.Text, StringComparison.OrdinalIgnoreCase) >= 0;
                    }

                    return false;
                });
                _viewDefsForAllCubes.Refresh();
            }
        }

        private TextBox _filterBox;
        private Button _btnClearFilter;

        /// <summary>
        /// The filter box and clear button live inside cmbAttributes2's template, so they can only
        /// be looked up once the control is loaded and its template applied. FindName returns null
        /// when the template lacks a part, and the handlers check for that.
        /// </summary>
        private void CmbAttributes2_OnLoaded(object sender, RoutedEventArgs e)
        {
            _filterBox = cmbAttributes2.Template.FindName("PART_FilterBox", cmbAttributes2) as TextBox;
            _btnClearFilter = cmbAttributes2.Template.FindName("btnClearFilter", cmbAttributes2) as Button;
        }

        /// <summary>
        /// A press whose vertical position over cmbAttributes2 lies above tbAttributes2's height
        /// toggles the drop-down. It is marked handled so the combo does not react as well. Presses
        /// lower down pass through unchanged.
        /// </summary>
        private void TxtSelectedValue_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.GetPosition(cmbAttributes2).Y < tbAttributes2.ActualHeight)
            {
                cmbAttributes2.IsDropDownOpen = !cmbAttributes2.IsDropDownOpen;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Writes the second combo's choice into the action, only for SetSubsetByName. A string is
        /// stored as Item. An import definition stores its caption as Item and its cube as
        /// Parameter1: the bare cube caption when there are fewer than two databases, otherwise the
        /// StarCube's string form followed by its database caption in parentheses. With one
        /// database, import "Q1" in cube "Sales" gives Parameter1 "Sales" and the text "Q1
        /// (Sales)". Any other item type clears Item.
        /// </summary>
        private void CmbAttributes2_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbAttributes2.SelectedItem != null && ServerAction.ActionType == EActionType.SetSubsetByName)
            {
                if (cmbAttributes2.SelectedItem is string fileName)
                {
                    ServerAction.Item = fileName;
                    tbAttributes2.Text = fileName;
                }
                else if (cmbAttributes2.SelectedItem is ControlHelper.ImportDefWrapper importDefWrapper)
                {
                    ServerAction.Item = importDefWrapper.Caption;
                    // If starMainPage or Databases is null, the lifted comparison null < 2 is
                    // false, so the multi-database form is used.
                    if (starMainPage?.MetaData.Databases?.Count < 2)
                    {
                        // Without a resolved StarCube, both branches fall back to the wrapper's
                        // own CubeCaption.
                        ServerAction.Parameter1 = importDefWrapper.StarCube != null ? importDefWrapper.StarCube.Caption : importDefWrapper.CubeCaption;
                    }
                    else
                    {
                        ServerAction.Parameter1 = importDefWrapper.StarCube != null ? $"{importDefWrapper.StarCube} ({importDefWrapper.StarCube.CubeId.DatabaseCaption})" : importDefWrapper.CubeCaption;
                    }
                    tbAttributes2.Text = $"{importDefWrapper.Caption} ({ServerAction.Parameter1})";
                }
                else
                {
                    ServerAction.Item = null;
                }
            }
        }

        /// <summary>
        /// The clear button is shown only while the filter box holds text.
        /// </summary>
        private void FilterTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is TextBox txOld && _btnClearFilter != null)
            {
                _btnClearFilter.Visibility = string.IsNullOrEmpty(txOld.Text) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Hides the clear button, empties the filter box and reapplies the filter directly, so the
        /// view lists everything again without waiting for a key event.
        /// </summary>
        private void ClearFilter_Click(object sender, RoutedEventArgs e)
        {
            if (_btnClearFilter != null)
            {
                _btnClearFilter.Visibility = Visibility.Collapsed;
            }

            if (_filterBox != null)
            {
                _filterBox.Text = "";
                FilterTextBox_KeyUp(this, null);
            }
        }

        /// <summary>
        /// Reads and sets the selected cube in cmbAttributes by caption. The getter yields null
        /// when the selection is not a StarCubeWrapper.
        /// </summary>
        private string SelectedCube
        {
            get => (cmbAttributes.SelectedItem as ControlHelper.StarCubeWrapper)?.StarCube.Caption;
            // The foreach casts every ItemsSource entry to StarCubeWrapper, so the source must
            // hold only wrappers. With fewer than two databases the StarCube caption is compared,
            // otherwise the wrapper's Caption. The first match is selected, and no match leaves
            // the selection as it was.
            set
            {
                foreach (ControlHelper.StarCubeWrapper scw in cmbAttributes.ItemsSource)
                {
                    if ((starMainPage?.MetaData.Databases.Count < 2 ? scw.StarCube.Caption : scw.Caption).Equals(value))
                    {
                        cmbAttributes.SelectedItem = scw;
                        break;
                    }
                }
            }
        }

        #region List

        /// <summary>
        /// Page names offered for SetPage. SetDataAsync appends the names that contain neither
        /// LAYOUT nor TEMPLATE and then sorts them.
        /// </summary>
        private List<string> pageList = new List<string>();
        /// <summary>
        /// Workbook sheets loaded by FillThemeAsync and offered by FillActionXylonaOrXlreport when
        /// the page has themes.
        /// </summary>
        private List<LanravanThemeItem> listeXylonaSheet = new List<LanravanThemeItem>();
        /// <summary>
        /// Filled by SetDataAsync and offered by ActionsChanged as the attribute list for
        /// CallEtlJob.
        /// </summary>
        private string[] etlJobNames;

        /// <summary>
        /// Sorts page names with string.Compare, a culture-sensitive comparison. Equal strings
        /// return 0 at once, and "Overview" sorts before "Sales".
        /// </summary>
        private class PageComparer : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                if (x == y)
                    return 0;

                return string.Compare(x, y);
            }
        }

        /// <summary>
        /// Loads everything that depends on the object, page and action, and must complete before
        /// the dialog is used. The page is stored before FillThemeAsync and the ETL job query
        /// because both go through starMainPage. The job names must be in place before
        /// ActionsChanged lists them. The action is stored only after these awaits, and a new
        /// action then gets a default type by object kind. The method ends with FillValues and
        /// ActionsChanged and returns true on completion.
        /// </summary>
        internal async Task<bool> SetDataAsync(StarObj _starObj, ServerAction _serverAction, StarMainPage _starMainPage)
        {
            // StarObj is read later without a null check (title, trigger list, defaults), so a
            // null argument works only if StarObj was set earlier.
            if (_starObj != null)
            {
                StarObj = _starObj;
                SetVisibility(_starObj.PresObj);
            }
            if (_starMainPage != null)
            {
                this.starMainPage = _starMainPage;
                if (this.starMainPage.ActPage.PageApplicationVBType != null)
                    this.methods = this.starMainPage.ActPage.PageApplicationVBType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            }
            await FillThemeAsync();
            // The server's ETL job names, the same list the runtime looks a CallEtlJob's Item up in.
            etlJobNames = await this.starMainPage.AsyncGetEtlJobNames();
            this.ServerAction = _serverAction;
            // A new action on a graph starts as SetColElement and on a table as DrillDownRow, with
            // that section selected. Other object kinds, and CallJavaScriptFunction actions, keep
            // the given type.
            if (!this.isEdit)
            {
                if (_serverAction?.ActionType != EActionType.CallJavaScriptFunction)
                {
                    switch (StarObj.PresObj.ObjectType)
                    {
                        case PresBaseObj.EObjectType.Graph:
                            Graph.IsSelected = true;
                            ServerAction.ActionType = EActionType.SetColElement;
                            break;

                        case PresBaseObj.EObjectType.Table:
                            Table.IsSelected = true;
                            ServerAction.ActionType = EActionType.DrillDownRow;
                            break;
                    }
                }
            }

            // Page names are compared in upper case, so "Layout_Main" and "MyTemplate" are left
            // out while "Sales" is kept.
            foreach (string page in starMainPage.PresProject.PageNames)
            {
                if (!page.ToUpper().Contains("LAYOUT") && !page.ToUpper().Contains("TEMPLATE"))
                    pageList.Add(page);
            }
            pageList.Sort(new PageComparer());

            // The title is the localized mode word, then the object type name and object name
            // joined by a colon, in quotes.
            string mode = this.isEdit ? "Edit".GetLocalized() : "Add".GetLocalized();
            tbTitle.Text = $"{mode} '{CalvoVia.Functions.EnumUtils.FirstName(StarObj.PresObj.ObjectType)}:{StarObj.PresObj.Name}'";
            tbAction.Text = _serverAction.ToString();
            // FillValues runs before ActionsChanged, so the target combo, trigger list and checked
            // radio reflect the stored action before the type-specific fields are laid out.
            FillValues();
            cbActiv.IsChecked = !ServerAction.DisableAction;
            ActionsChanged(ServerAction.ActionType);

            return true;
        }

        /// <summary>
        /// Appends the public eXylonaCWorkbook documents returned by the page's WCF connector to
        /// listeXylonaSheet. ConfigureAwait(true) resumes on the captured UI context, so
        /// SetDataAsync can keep touching controls afterwards. It adds to the list without clearing
        /// it and returns true when done.
        /// </summary>
        private async Task<bool> FillThemeAsync()
        {
            List<LanravanThemeItem> listeSheet = await this.starMainPage.WcfConnector.StarHelper.GetPublicDocs(ELanravanThemeItemType.eXylonaCWorkbook, true).ConfigureAwait(true);
            foreach (LanravanThemeItem elem in listeSheet)
            {
                this.listeXylonaSheet.Add(elem);
            }
            return true;
        }

        /// <summary>
        /// Returns the stored action after writing DisableAction as the inverse of the active
        /// checkbox. It runs no validation itself; the host calls Validate4ok first.
        /// </summary>
        public ServerAction GetData()
        {
            serverAction.DisableAction = !(bool)cbActiv.IsChecked;
            return serverAction;
        }

        /// <summary>
        /// Moves the stored action into the controls. A missing UiD gets the first three characters
        /// of a new GUID, such as "3f9". Order matters here. The target combo is filled before its
        /// selection is checked. The trigger handler is detached while the trigger list is rebuilt,
        /// so clearing and refilling the items does not write ActionEvent.
        /// </summary>
        private void FillValues()
        {
            if (serverAction.UiD == null)
                serverAction.UiD = System.Guid.NewGuid().ToString().Substring(0, 3);

            nupdOrder.Value = serverAction.Order;

            FillDialogTargetCombo();

            // FillDialogTargetCombo selects index 0, the "-" entry, when the stored name matches
            // no object on the current page. A non-empty TargetName with an index below 1
            // therefore means the target was not found there.
            if (!string.IsNullOrEmpty(serverAction.TargetName) && cmbTarget.SelectedIndex < 1)
            {
                var errmsg = "TargetObjectNotFound".GetLocalized();
                tbErrorMessage.Text = string.Format(errmsg, serverAction.TargetName);
                tbErrorMessage.Visibility = Visibility.Visible;
            }

            if (serverAction.Parameter != null)
                tbParameter.Text = serverAction.Parameter;

            if (ServerAction.ActionType == EActionType.CallXylonaSheet)
                cbIsXlReport.IsChecked = serverAction.BoolParam1;

            this.cmbTrigger.SelectionChanged -= new SelectionChangedEventHandler(CmbTrigger_SelectionChanged);
            FillDialogSourceCombo(ServerAction.ActionType);
            this.cmbTrigger.SelectionChanged += new SelectionChangedEventHandler(CmbTrigger_SelectionChanged);

            // The stored event is looked up among the trigger names case-insensitively. When it is
            // not offered, the first trigger is chosen, and because the handler is attached again
            // by then, it writes that trigger into ActionEvent. An object offering CellChanged and
            // Checked but not Click turns a stored Click into CellChanged.
            int idx = cmbTrigger.Items.Count;
            bool useDefault = false;
            if ((StarObj != null))
            {
                foreach (string item in cmbTrigger.Items)
                {
                    if (item.ToUpper() == CalvoVia.Functions.EnumUtils.FirstName(serverAction.ActionEvent).ToUpper())
                    {
                        cmbTrigger.SelectedValue = item;
                        useDefault = true;
                        break;
                    }
                }
            }
            if ((!useDefault) && (idx > 0))
                cmbTrigger.SelectedIndex = 0;
            // Finally checks the radio of the stored type and expands its section.
            SetSelectedAction();
        }

        /// <summary>
        /// Fills the attribute combo with workbook resource IDs. With page themes it offers
        /// listeXylonaSheet. Without them it offers a single entry built from the stored Parameter,
        /// so an existing choice still shows. Both workbook types draw on the same list, and typeIn
        /// only picks the caption. The first ID is preselected; ActionsChanged has detached the
        /// selection handler at that point and calls it itself afterwards.
        /// </summary>
        private void FillActionXylonaOrXlreport(ELanravanThemeItemType typeIn)
        {
            List<LanravanThemeItem> lstSheetAvailables = new List<LanravanThemeItem>();
            if (this.starMainPage.Themes != null)
            {
                lstSheetAvailables = this.listeXylonaSheet;
            }
            else
            {
                LanravanThemeItem elem = new LanravanThemeItem();
                elem.ResourceID = serverAction.Parameter;
                lstSheetAvailables = new List<LanravanThemeItem>();
                lstSheetAvailables.Add(elem);
            }
            string[] activeSheets = new string[lstSheetAvailables.Count];
            int i = 0;
            foreach (LanravanThemeItem elem in lstSheetAvailables)
            {
                activeSheets[i++] = elem.ResourceID;
            }
            if (typeIn == ELanravanThemeItemType.eXylonaCWorkbook)
            {
                lbAttributes.Content = "LANRAVAN.xylona sheet";
            }
            else if (typeIn == ELanravanThemeItemType.eXlWorkbook)
            {
                lbAttributes.Content = "LANRAVAN.xlreport sheet";
            }
            cmbAttributes.ItemsSource = activeSheets;
            if (activeSheets.Length > 0)
            {
                cmbAttributes.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Lays the fields out for the action type: the attribute combo gets the values the type
        /// chooses from (pages, languages, enum values, workbook sheets), the target combo shows
        /// where the action works on another object, the parameter box where the type takes a free
        /// text, and the method picker where it calls a page method. The need flags that
        /// ValidateActions checks are set here.
        /// </summary>
        private void ActionsChanged(EActionType actionTypeIn)
        {
            tbErrorMessage.Visibility = collapsed;
            needstarget = false;
            needsattributes = false;
            needsparameter = false;

            IEnumerable<string> attributes = null;
            // Parameter1 is the stored choice by default. SetLanguage, SetDataOptions, CallEtlJob
            // and the all-objects axis types instead point at the field that holds their choice.
            string selectedAttribute = ServerAction.Parameter1;
            string attributesCaption = "Attribute".GetLocalized();
            bool usesThemeSheets = false;
            switch (actionTypeIn)
            {
                case EActionType.SetPage:
                    attributes = pageList;
                    attributesCaption = "Page".GetLocalized();
                    needsattributes = true;
                    break;
                case EActionType.SetLanguage:
                    attributes = starMainPage.StarSettings?.LoginLanguages;
                    selectedAttribute = ServerAction.StringParam1;
                    needsattributes = true;
                    break;
                case EActionType.SetDataOptions:
                    attributes = Enum.GetNames(typeof(ELanravanDataOption));
                    selectedAttribute = ServerAction.Parameter;
                    needsattributes = true;
                    needstarget = true;
                    break;
                case EActionType.SetColElement:
                    attributes = Enum.GetNames(typeof(EColElement));
                    needstarget = true;
                    break;
                case EActionType.SetRowElement:
                    attributes = Enum.GetNames(typeof(ERowElement));
                    needstarget = true;
                    break;
                case EActionType.SetColExtension:
                    attributes = Enum.GetNames(typeof(EColExtension));
                    needstarget = true;
                    break;
                case EActionType.SetChildrenFromFather:
                    // Distinct drops repeated enum values before they are turned into names with
                    // EnumUtils.FirstName.
                    attributes = Enum.GetValues<ChildrenFromFatherAttribute.Axes>().Distinct().Select(a => CalvoVia.Functions.EnumUtils.FirstName(a));
                    needstarget = true;
                    break;
                case EActionType.SetColChildrenForAllLanravanObjects:
                case EActionType.SetRowChildrenForAllLanravanObjects:
                case EActionType.CallExcelForAllTables:
                case EActionType.CallUltimateExcelForAllTables:
                    attributes = Enum.GetNames(typeof(EColRowSlicerAttributeForAxes));
                    // Attribute's name is selected, which matches the names Enum.GetNames put into
                    // the list.
                    selectedAttribute = ServerAction.Attribute.ToString();
                    break;
                case EActionType.CallXylonaRepositorySheet:
                case EActionType.CallXylonaSheet:
                    // The sheet list is filled later by FillActionXylonaOrXlreport instead of
                    // through attributes.
                    usesThemeSheets = true;
                    needsattributes = true;
                    break;
                case EActionType.CallEtlJob:
                    attributes = etlJobNames;
                    selectedAttribute = ServerAction.Item;
                    needsattributes = true;
                    break;
                case EActionType.ExecutePrintMergeWithName:
                    needsparameter = true;
                    break;
                case EActionType.SetAttribute:
                case EActionType.SetAttributesFromCheckedListBox:
                case EActionType.SetElementValue:
                    needstarget = true;
                    needsparameter = true;
                    break;
                case EActionType.ClearAttribute:
                case EActionType.SetSlicerElement:
                case EActionType.SetPeriodOptions:
                case EActionType.ShowCols:
                case EActionType.HideCols:
                case EActionType.ClearDataOptions:
                case EActionType.Recalc:
                case EActionType.DrillDownRow:
                case EActionType.DrillDownCol:
                case EActionType.DrillUpCol:
                case EActionType.DrillUpRow:
                case EActionType.DrillUpRowWithFather:
                case EActionType.SetElementsFromCheckedListbox:
                case EActionType.SetScaleOption:
                case EActionType.DrillUpTable:
                case EActionType.SaveTableCellText:
                case EActionType.ReadOnly:
                case EActionType.ReadWrite:
                case EActionType.SyncScroll:
                case EActionType.SyncDrilldownUpRowsSelectedGraphOrTable:
                case EActionType.SyncDrilldownUpColsSelectedGraph:
                case EActionType.FilterMapPois:
                case EActionType.PrintLanravanObject:
                case EActionType.PrintLanravanObjectWithSelection:
                case EActionType.PrintTableToPDF:
                case EActionType.Visible:
                case EActionType.Invisible:
                case EActionType.Enable:
                case EActionType.Disable:
                case EActionType.ShowPrintableIfHidden:
                case EActionType.HidePrintableIfHidden:
                case EActionType.ShowObjectComment:
                case EActionType.Export:
                case EActionType.CallExcel:
                case EActionType.ExportUltimate:
                case EActionType.CallUltimateExcel:
                case EActionType.CallLanravanObjectDesigner:
                case EActionType.CallFavorite:
                    needstarget = true;
                    break;
            }

            // The target list keeps the stored target selected; without a target the "-" entry
            // stays selected and ValidateActions clears the stored name.
            FillDialogTargetCombo();
            lbTarget.Visibility = cmbTarget.Visibility = needstarget ? visible : collapsed;
            lbParameter.Visibility = tbParameter.Visibility = needsparameter ? visible : collapsed;

            // The page method picker (text box, browse and clear buttons) is shown only for
            // CallJavaScriptFunction, and it then displays the stored Parameter1.
            bool callsPageMethod = actionTypeIn == EActionType.CallJavaScriptFunction;
            lbParameter1.Visibility = BtnParameter1.Visibility = BtnClearParameter1.Visibility = tbParameter1.Visibility = callsPageMethod ? visible : collapsed;
            if (callsPageMethod)
            {
                tbParameter1.Text = ServerAction.Parameter1;
            }

            // The handler is detached while the items are replaced and preselected, so the stored
            // action is not rewritten halfway. It is attached again afterwards and invoked once by
            // hand when something got preselected. For SetPage with Parameter1 "Sales" among the
            // pages, that copies "Sales" back into tbParameter and Parameter1. A stored value
            // missing from the list leaves SelectedItem null, and the handler is not called.
            cmbAttributes.SelectionChanged -= CbmAttributes_SelectionChanged;
            cmbAttributes.ItemsSource = null;
            if (usesThemeSheets)
            {
                // CallXylonaSheet with BoolParam1 set uses the xlreport caption; every other case
                // uses the xylona caption.
                FillActionXylonaOrXlreport(actionTypeIn == EActionType.CallXylonaSheet && ServerAction.BoolParam1
                    ? ELanravanThemeItemType.eXlWorkbook
                    : ELanravanThemeItemType.eXylonaCWorkbook);
            }
            else if (attributes != null)
            {
                lbAttributes.Content = attributesCaption;
                cmbAttributes.ItemsSource = attributes.ToList();
                // SelectedItem is set by value, so a value not in the list leaves nothing
                // selected.
                cmbAttributes.SelectedItem = selectedAttribute;
            }
            bool showAttributes = usesThemeSheets || attributes != null;
            lbAttributes.Visibility = cmbAttributes.Visibility = showAttributes ? visible : collapsed;
            cbIsXlReport.Visibility = actionTypeIn == EActionType.CallXylonaSheet ? visible : collapsed;
            cmbAttributes.SelectionChanged += CbmAttributes_SelectionChanged;
            if (cmbAttributes.SelectedItem != null)
            {
                CbmAttributes_SelectionChanged(cmbAttributes, null);
            }
        }

        private void SetVisibility(PresBaseObj presBase)
        {
            Type type = presBase.GetType();
        }

        /// <summary>
        /// Rebuilds the trigger names from the object's permission flags. AfterCalculation,
        /// DoubleClickCell, HScroll and VScroll need double clicks allowed and a Lanravan table.
        /// MouseEnter and MouseLeave are offered unless disallowed. The items are plain strings
        /// that CmbTrigger_SelectionChanged parses as EActionEvent names, so a new entry stores
        /// anything only if it matches a member name.
        /// </summary>
        private void FillDialogSourceCombo(EActionType actionTypeIn)
        {
            cmbTrigger.Items.Clear();

            if (StarObj.AllowDoubleClickEvent && (StarObj.LanravanObj != null) && (StarObj.LanravanObj.Table != null))
            {
                cmbTrigger.Items.Add("AfterCalculation");
            }
            if (StarObj.AllowCellChangedEvent)
                cmbTrigger.Items.Add("CellChanged");
            if (StarObj.AllowCheckedEvent)
                cmbTrigger.Items.Add("Checked");
            if (StarObj.AllowClickEvent)
                cmbTrigger.Items.Add("Click");
            if (StarObj.AllowDoubleClickEvent && (StarObj.LanravanObj != null) && (StarObj.LanravanObj.Table != null))
            {
                cmbTrigger.Items.Add("DoubleClickCell");
            }
            if (StarObj.AllowSelectEvent)
                cmbTrigger.Items.Add("Select");
            if (StarObj.AllowDoubleClickEvent && (StarObj.LanravanObj != null) && (StarObj.LanravanObj.Table != null))
            {
                cmbTrigger.Items.Add("HScroll");
                cmbTrigger.Items.Add("VScroll");
            }
            if (!StarObj.DisallowMouseEnterEvent)
            {
                cmbTrigger.Items.Add("MouseEnter");
                cmbTrigger.Items.Add("MouseLeave");
            }
            if (StarObj.AllowCheckedEvent)
                cmbTrigger.Items.Add("UnChecked");
            if (StarObj.AllowValueChangedEvent)
                cmbTrigger.Items.Add("ValueChanged");
        }

        /// <summary>
        /// Rebuilds the target list with "-" at index 0, then page object names, and selects the
        /// stored TargetName. With the defaults every object is listed. With showAll false, either
        /// a fixed set of object kinds is left out, or only the given kinds are listed, excluding
        /// the object named starObjName.
        /// </summary>
        private void FillDialogTargetCombo(bool showAll = true, List<PresBaseObj.EObjectType> showOnlyObjectTypes = null, string starObjName = "")
        {
            int selectedIdx = -1;
            cmbTarget.Items.Clear();

            cmbTarget.Items.Add("-");
            // i counts the names added so far, so after an added name it equals that name's index
            // in the combo. With objects A, B and C and TargetName "B", the list is "-", A, B, C
            // and selectedIdx ends at 2.
            int i = 0;
            foreach (PresBaseObj presBaseObj in this.starMainPage.ActPage.PresPage.PageObjects)
            {
                if (showAll)
                {
                    cmbTarget.Items.Add(presBaseObj.Name);
                    i++;
                }
                else
                {
                    if (showOnlyObjectTypes == null)
                    {
                        if ((presBaseObj.ObjectType != PresBaseObj.EObjectType.TreeView) &&
                            (presBaseObj.ObjectType != PresBaseObj.EObjectType.Pivot) &&
                            (presBaseObj.ObjectType != PresBaseObj.EObjectType.LablesWithComboBox) &&
                            (presBaseObj.ObjectType != PresBaseObj.EObjectType.MatrixGrid) &&
                            (presBaseObj.ObjectType != PresBaseObj.EObjectType.SunburstChart) &&
                            (presBaseObj.ObjectType != PresBaseObj.EObjectType.ThemeRiver) &&
                            (presBaseObj.ObjectType != PresBaseObj.EObjectType.DependencyWheel) &&
                            (presBaseObj.ObjectType != PresBaseObj.EObjectType.ArcDiagram) &&
                            (presBaseObj.ObjectType != PresBaseObj.EObjectType.Label) &&
                            (presBaseObj.ObjectType != PresBaseObj.EObjectType.EditableLabel) &&
                            (presBaseObj.ObjectType != PresBaseObj.EObjectType.Group) &&
                            (presBaseObj.ObjectType != PresBaseObj.EObjectType.RangeSlicer) &&
                            (presBaseObj.ObjectType != PresBaseObj.EObjectType.SliderResourceList) &&
                            (presBaseObj.ObjectType != PresBaseObj.EObjectType.WebPage) &&
                            (presBaseObj.ObjectType != PresBaseObj.EObjectType.Button))

                        {
                            cmbTarget.Items.Add(presBaseObj.Name);
                            i++;
                        }
                    }
                    else
                    {
                        if (presBaseObj.ObjectType.IsAnyOf(showOnlyObjectTypes.ToArray()))
                        {
                            if (!string.Equals(starObjName, presBaseObj.Name))
                            {
                                cmbTarget.Items.Add(presBaseObj.Name);
                                i++;
                            }
                        }
                    }
                }
                if ((ServerAction != null) && (ServerAction.TargetName == presBaseObj.Name))
                {
                    selectedIdx = i;
                }
            }
            // No match selects the "-" entry.
            if (selectedIdx == -1)
            {
                selectedIdx = 0;
            }
            cmbTarget.SelectedIndex = selectedIdx;
        }

        /// <summary>
        /// Copies the text box values into the action and checks that it is complete. At the first
        /// problem it returns false with a localized message in tbErrorMessage. With showmessages
        /// false, the target and attribute checks stay silent but still fail. The checks run in
        /// this order: SetPage count, an action picked, target, attribute, SetPage page, then the
        /// parameter.
        /// </summary>
        private bool ValidateActions(bool showmessages = true)
        {
            bool noerrors = true;
            tbErrorMessage.Visibility = Visibility.Collapsed;

            try
            {
                // The parameter text is stored before any check, so it reaches the action even
                // when validation fails.
                ServerAction.Parameter = tbParameter.Text;

                // A new SetPage counts once, and every SetPage already on the object adds one.
                // Adding a SetPage to an object that already has one gives 2 and the
                // MoreThanOneSetPage message with that count.
                int SetPageCnt = 0;
                if (!this.isEdit)
                {
                    if (ServerAction.ActionType == EActionType.SetPage) SetPageCnt++;
                }

                // Existing actions are counted whenever the object holds any, so a single
                // existing SetPage plus a new one is reported.
                if ((this.StarObj != null) && (this.StarObj.PresObj.Actions.Count > 0))
                {
                    foreach (ServerAction action in this.StarObj.PresObj.Actions)
                    {
                        if (action.ActionType == EActionType.SetPage) SetPageCnt++;
                    }
                    if (SetPageCnt > 1)
                    {
                        var errmsg = "MoreThanOneSetPage".GetLocalized();
                        tbErrorMessage.Text = string.Format(errmsg, SetPageCnt);
                        tbErrorMessage.Visibility = Visibility.Visible;
                        return false;
                    }
                }

                // Counts checked radio buttons across every section's list; zero means no action
                // was chosen.
                int selectItems = 0;
                foreach (SfAccordionItem item in accordion.Items)
                {
                    var parent = item.Content as ActionControl;
                    if (parent != null)
                    {
                        foreach (oneAction onea in parent.Liste)
                        {
                            if (onea.radioButton.IsChecked == true)
                            {
                                selectItems++;
                            }
                        }
                    }
                }
                if (selectItems == 0)
                {
                    tbErrorMessage.Text = "PleaseSelectOneAction".GetLocalized();
                    tbErrorMessage.Visibility = Visibility.Visible;
                    return false;
                }

                // The int cast truncates the numeric box value, so 2.7 is stored as 2.
                ServerAction.Order = (int)nupdOrder.Value;

                if (ServerAction.ActionType == EActionType.CallXylonaSheet)
                {
                    ServerAction.BoolParam1 = (bool)cbIsXlReport.IsChecked;
                }

                // A real target name is stored. Otherwise, a required target fails with
                // TargetObjectMissing when the list has objects besides "-", or with NoTargetFound
                // when "-" is all there is. A target that is not required is cleared.
                if ((cmbTarget.SelectedItem != null) && ((string)cmbTarget.SelectedItem != "-"))
                {
                    ServerAction.TargetName = cmbTarget.SelectedItem.ToString();
                }
                else
                {
                    if (needstarget && (cmbTarget.Items.Count > 1))
                    {
                        if (showmessages)
                        {
                            tbErrorMessage.Text = "TargetObjectMissing".GetLocalized();
                            tbErrorMessage.Visibility = Visibility.Visible;
                            cmbTarget.Focus();
                        }
                        return false;
                    }
                    if (needstarget && (cmbTarget.Items.Count < 2))
                    {
                        if (showmessages)
                        {
                            tbErrorMessage.Text = "NoTargetFound".GetLocalized();
                            tbErrorMessage.Visibility = Visibility.Visible;
                        }
                        return false;
                    }
                    if (!needstarget)
                    {
                        ServerAction.TargetName = string.Empty;
                    }
                }
                // A required attribute must be selected, and its label text is put into the
                // message.
                if (cmbAttributes.SelectedItem == null)
                {
                    if (this.needsattributes)
                    {
                        if (showmessages)
                        {
                            var errmsg = "AttributeMissing".GetLocalized();
                            tbErrorMessage.Text = string.Format(errmsg, lbAttributes.Content);
                            tbErrorMessage.Visibility = Visibility.Visible;
                            cmbAttributes.Focus();
                        }
                        return false;
                    }
                }
                else
                {
                    if (this.needsattributes)
                    {
                        if (showmessages && (ServerAction.ActionType == EActionType.SetPage))
                        {
                            // For SetPage, names containing LAYOUT or TEMPLATE in any letter case
                            // are refused.
                            if ((cmbAttributes.SelectedItem.ToString().ToUpper().Contains("LAYOUT TEMPLATE")) ||
                                (cmbAttributes.SelectedItem.ToString().ToUpper().Contains("LAYOUT_TEMPLATE")) ||
                                (cmbAttributes.SelectedItem.ToString().ToUpper().Contains("LAYOUT")) ||
                                (cmbAttributes.SelectedItem.ToString().ToUpper().Contains("TEMPLATE")))
                            {
                                var errmsg = "NotAllowedPageAttribute".GetLocalized();
                                tbErrorMessage.Text = string.Format(errmsg, cmbAttributes.SelectedItem);
                                tbErrorMessage.Visibility = Visibility.Visible;
                                return false;
                            }
                        }
                    }
                }

                // SetPage needs a selected page even when the earlier checks passed.
                if (ServerAction.ActionType == EActionType.SetPage)
                {
                    if (cmbAttributes.SelectedIndex == -1)
                    {
                        tbErrorMessage.Text = "PleaseSelectPage".GetLocalized();
                        tbErrorMessage.Visibility = Visibility.Visible;
                        cmbAttributes.Focus();
                        return false;
                    }
                }

                if (needsparameter)
                {
                    if (string.IsNullOrEmpty(tbParameter.Text))
                    {
                        if (showmessages)
                        {
                            var errmsg = "ParameterMissing".GetLocalized();
                            tbErrorMessage.Text = string.Format(errmsg, lbParameter.Content);
                            tbErrorMessage.Visibility = Visibility.Visible;
                            tbParameter.Focus();
                            return false;
                        }
                    }
                    else
                    {
                        // Type-specific checks on a non-empty parameter.
                        switch (ServerAction.ActionType)
                        {
                            case EActionType.DrillDownCol:
                            case EActionType.DrillUpCol:
                                // A column drill needs an integer of at most 39. "12" passes, "40"
                                // is out of range, and "abc" is refused as incorrect.
                                if (int.TryParse(tbParameter.Text, out int iresult))
                                {
                                    if (iresult > 39)
                                    {
                                        tbErrorMessage.Text = "ColIndexOutOfRange".GetLocalized();
                                        tbErrorMessage.Visibility = Visibility.Visible;
                                        tbParameter.Focus();
                                        return false;
                                    }
                                }
                                else
                                {
                                    tbErrorMessage.Text = "ParameterIncorrext".GetLocalized();
                                    tbErrorMessage.Visibility = Visibility.Visible;
                                    tbParameter.Focus();
                                    return false;
                                }

                                break;

                            case EActionType.SetDataOptions:
                                if (cmbAttributes.SelectedItem != null)
                                {
                                    // ComparisonPrevYearMulti needs at least two ';'-separated
                                    // parts, so "a;b" passes and "a" fails. The accepted text goes
                                    // to StringParam1, while any other option clears StringParam1.
                                    if (cmbAttributes.SelectedItem.ToString().Equals(ELanravanDataOption.ComparisonPrevYearMulti.ToString()))
                                    {
                                        if (tbParameter.Text.Split(';').Length < 2)
                                        {
                                            var errmsg = "BadComparisonPrevYearMulti".GetLocalized();
                                            tbErrorMessage.Text = string.Format(errmsg, ELanravanDataOption.ComparisonPrevYearMulti);
                                            tbErrorMessage.Visibility = Visibility.Visible;
                                            tbParameter.Focus();
                                            return false;
                                        }
                                        ServerAction.StringParam1 = tbParameter.Text;
                                    }
                                    else
                                    {
                                        ServerAction.StringParam1 = string.Empty;
                                    }
                                    // For data options the chosen option name is stored as
                                    // Parameter, replacing the text copied at the top.
                                    ServerAction.Parameter = cmbAttributes.SelectedItem.ToString();
                                }
                                break;
                        }
                    }
                }
            }
            catch (System.Exception xc)
            {
                Logger.Log(xc.Message);
            }
            return noerrors;
        }

        /// <summary>
        /// Unchecks every radio except the one whose Action equals the type's first name and whose
        /// ItemName equals itemName. A row stays checked only when both match, so a row with the
        /// matching type but a different ItemName is unchecked too.
        /// </summary>
        private void DeSelectAll(EActionType actionTypeIn, string itemName)
        {
            string action = CalvoVia.Functions.EnumUtils.FirstName(actionTypeIn);

            foreach (SfAccordionItem item in accordion.Items)
            {
                var parent = item.Content as ActionControl;
                if (parent != null)
                {
                    foreach (oneAction oa in parent.Liste)
                    {
                        if ((oa.Action != action) || (itemName != oa.ItemName))
                        {
                            oa.radioButton.IsChecked = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the radio of the stored type and expands its section. The inner break leaves only
        /// the row loop, so the found flag ends the section loop. When a name is listed in several
        /// sections, as SetColElement is, the first section in accordion.Items wins.
        /// </summary>
        private void SetSelectedAction()
        {
            string action = CalvoVia.Functions.EnumUtils.FirstName(this.ServerAction.ActionType);
            bool found = false;
            foreach (SfAccordionItem item in accordion.Items)
            {
                var parent = item.Content as ActionControl;
                if (parent != null)
                {
                    foreach (oneAction oa in parent.Liste)
                    {
                        if (oa.Action == action)
                        {
                            found = true;
                            item.IsSelected = true;
                            oa.radioButton.IsChecked = true;
                            break;
                        }
                    }
                }
                if (found)
                {
                    break;
                }
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Stores the chosen trigger as ActionEvent. FillDialogSourceCombo adds plain strings,
        /// which the SelectedValue test handles. A name that is not an EActionEvent member leaves
        /// ActionEvent as it was. FillValues detaches this handler while the list is rebuilt.
        /// </summary>
        private void CmbTrigger_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (((sender as ComboBox).SelectedItem as ComboBoxItem) is ComboBoxItem cbi)
            {
                if (Enum.TryParse(cbi.ToString(), out EActionEvent actionType))
                {
                    ServerAction.ActionEvent = actionType;
                }
            }

            if ((sender as ComboBox).SelectedValue is string si)
            {
                if (Enum.TryParse(si.ToString(), out EActionEvent actionType))
                {
                    ServerAction.ActionEvent = actionType;
                }
            }
        }

        #region cmbAttributes Events

        /// <summary>
        /// Writes the attribute choice into the action fields its type uses, ignoring a null
        /// selection such as the one ActionsChanged causes by clearing ItemsSource. The first part
        /// stores the text: SetLanguage in StringParam1, SetAttribute and
        /// SetAttributesFromCheckedListBox in tbParameter and Parameter, SetElementValue the typed
        /// Parameter, and most other types in tbParameter and Parameter1. The switch then fills the
        /// typed fields.
        /// </summary>
        private void CbmAttributes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cmbAttributes.SelectedItem != null)
            {
                // For Execute, the radio of the stored type is checked again.
                if (ServerAction.ActionType == EActionType.Execute)
                {
                    this.SetSelectedAction();
                }

                #region Action and Param Assigment

                if (ServerAction.ActionType == EActionType.SetLanguage)
                {
                    ServerAction.StringParam1 = this.cmbAttributes.SelectedItem.ToString();
                }

                if (ServerAction.ActionType == EActionType.SetAttribute || ServerAction.ActionType == EActionType.SetAttributesFromCheckedListBox)
                {
                    tbParameter.Text = this.cmbAttributes.SelectedItem.ToString();
                    ServerAction.Parameter = tbParameter.Text;
                }
                else if (ServerAction.ActionType == EActionType.SetElementValue)
                {
                    ServerAction.Parameter = tbParameter.Text;
                }
                else if (ServerAction.ActionType != EActionType.SetDataOptions)
                {
                    // The axis, ETL and subset types leave tbParameter and Parameter1 alone and
                    // store an axis instead. Index 0 to 2 is cast straight to
                    // EColRowSlicerAttributeForAxes, which matches the list ActionsChanged built
                    // with Enum.GetNames when those members are numbered 0 to 2 in order. Any
                    // other index becomes BI4Column.
                    if (!ServerAction.ActionType.IsAnyOf(EActionType.SetColChildrenForAllLanravanObjects, EActionType.CallEtlJob, EActionType.SetSubsetByName, EActionType.CallExcelForAllTables, EActionType.CallUltimateExcelForAllTables, EActionType.SetRowChildrenForAllLanravanObjects))
                    {
                        tbParameter.Text = this.cmbAttributes.SelectedItem?.ToString();
                        ServerAction.Parameter1 = tbParameter.Text;
                    }
                    else if ((this.cmbAttributes.SelectedIndex >= 0) && (this.cmbAttributes.SelectedIndex <= 2))
                    {
                        ServerAction.Attribute = (EColRowSlicerAttributeForAxes)this.cmbAttributes.SelectedIndex;
                    }
                    else
                    {
                        ServerAction.Attribute = EColRowSlicerAttributeForAxes.BI4Column;
                    }
                }

                switch (ServerAction.ActionType)
                {
                    case EActionType.SetPeriodOptions:
                    case EActionType.SetScaleOption:
                        // The selected position, not its text, is stored as IntParam.
                        ServerAction.IntParam = this.cmbAttributes.SelectedIndex;
                        break;

                    // ComparisonPrevYearMulti opens the parameter box and keeps a stored
                    // StringParam1 only if it has at least two ';' parts. Any other option is
                    // copied into the parameter, and the box is hidden. needsparameter is changed
                    // here so ValidateActions follows the chosen option.
                    case EActionType.SetDataOptions:
                        lbParameter.Content = "Parameter";
                        if (this.cmbAttributes.SelectedItem.ToString().Equals(ELanravanDataOption.ComparisonPrevYearMulti.ToString()))
                        {
                            ServerAction.Parameter = this.cmbAttributes.SelectedItem.ToString();
                            lbParameter.Visibility = visible;
                            tbParameter.Visibility = visible;
                            if (ServerAction.StringParam1 != null)
                            {
                                if (ServerAction.StringParam1.Split(';').Length >= 2)
                                    tbParameter.Text = ServerAction.StringParam1;
                                else
                                    tbParameter.Text = string.Empty;
                            }
                            needsparameter = true;
                        }
                        else
                        {
                            tbParameter.Text = this.cmbAttributes.SelectedItem.ToString();
                            ServerAction.Parameter = tbParameter.Text;
                            lbParameter.Visibility = collapsed;
                            tbParameter.Visibility = collapsed;
                            needsparameter = false;
                        }
                        break;

                    case EActionType.SetChildrenFromFather:
                        // The typed fields are parsed case-insensitively from Parameter. A value
                        // that does not parse leaves the field as it was.
                        if (Enum.TryParse(this.ServerAction.Parameter, true, out ChildrenFromFatherAttribute.Axes parameter))
                        {
                            ServerAction.SetChildrenFromFatherAxes = parameter;
                        }
                        break;

                    case EActionType.SetRowChildrenForAllLanravanObjects:
                        // BI4Column maps to the column axis and BI4Row to the row axis; any other
                        // value leaves SetChildrenFromFatherAxes unchanged.
                        if (this.ServerAction.Attribute == EColRowSlicerAttributeForAxes.BI4Column)
                            ServerAction.SetChildrenFromFatherAxes = ChildrenFromFatherAttribute.Axes.Cols;
                        else if (this.ServerAction.Attribute == EColRowSlicerAttributeForAxes.BI4Row)
                            ServerAction.SetChildrenFromFatherAxes = ChildrenFromFatherAttribute.Axes.Rows;
                        break;

                    case EActionType.SetColElement:
                        if (Enum.TryParse(this.ServerAction.Parameter, true, out EColElement colElement))
                        {
                            ServerAction.ColElement = colElement;
                        }
                        break;

                    case EActionType.SetRowElement:
                        if (Enum.TryParse(this.ServerAction.Parameter, true, out ERowElement rowElement))
                        {
                            ServerAction.RowElement = rowElement;
                        }
                        break;

                    case EActionType.SetColExtension:
                        if (Enum.TryParse(this.ServerAction.Parameter, true, out EColExtension colExtension))
                        {
                            ServerAction.ColExtension = colExtension;
                        }
                        break;

                    case EActionType.CallEtlJob:
                        if (this.cmbAttributes.SelectedItem != null)
                        {
                            this.ServerAction.Item = cmbAttributes.SelectedItem.ToString();
                        }
                        break;

                    case EActionType.SetSubsetByName:
                        // When the chosen cube differs from Parameter1, its caption is stored, the
                        // import combo is cleared and the layout is rebuilt.
                        if (this.cmbAttributes.SelectedItem is ControlHelper.StarCubeWrapper starCubeWrapper)
                        {
                            if (ServerAction.Parameter1 == null || !ServerAction.Parameter1.Equals(starCubeWrapper.StarCube.Caption))
                            {
                                ServerAction.Parameter1 = starCubeWrapper.Caption;
                                cmbAttributes2.SelectedItem = null;
                                this.ActionsChanged(ServerAction.ActionType);
                            }
                        }
                        break;
                }
                #endregion
            }
        }

        #endregion

        #region Global Button Events

        /// <summary>
        /// Clears the three string parameters; Item, StringParam1, IntParam, Attribute and the
        /// typed fields keep their values. SelectOneAction calls this before switching the type.
        /// </summary>
        public void ClearActionParameter()
        {
            ServerAction.Parameter = null;
            ServerAction.Parameter1 = null;
            ServerAction.Parameter2 = null;
        }

        /// <summary>
        /// Opens a file dialog that starts at the current text. On OK the chosen path goes to
        /// tbParameter1 and Parameter2; Cancel changes nothing.
        /// </summary>
        private void BtnParameter1_Click_OpenFile(object sender, RoutedEventArgs e)
        {
            string filter = "AllFiles".GetLocalized() + " (*.*)|*.*";
            OpenFileDialog dlg1 = new OpenFileDialog
            {
                Filter = filter,
                FileName = this.tbParameter1.Text
            };

            // ShowDialog returns a nullable bool that is true only when the user confirms.
            if ((bool)dlg1.ShowDialog())
            {
                this.tbParameter1.Text = dlg1.FileName;
                ServerAction.Parameter2 = this.tbParameter1.Text;
            }
        }

        /// <summary>
        /// Re-reads the page's methods so the picker lists the current ones. If that throws, the
        /// error is shown in a dialog that is not awaited, and nothing else happens. Otherwise the
        /// method picker is shown, and this call blocks on GetResult until it closes. On OK the
        /// returned init parameter text goes into tbParameter1, and the returned name is not used.
        /// </summary>
        private void BtnParameter1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.methods = this.starMainPage.ActPage.PageApplicationVBType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            }
            catch (System.Exception exp)
            {
                _ = this._dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = exp.Message,
                    DialogType = DialogType.Error,
                    CanDownSize = false,
                    CanMaximize = false,
                    Width = 400,
                    Height = 200,
                }).ConfigureAwait(true);
                return;
            }
            SelectDialog4Pages wndsd = new SelectDialog4Pages(EActionType.CallJavaScriptFunction);
            wndsd.SetData(this.methods);

            var dialogResult = this._dialogService.ShowDialogWithResultAsync(new DialogPar()
            {
                Content = wndsd,
                DialogType = DialogType.OkCancel,
                IsOkButtonDefault = true,
                CanDownSize = false,
                CanMaximize = false,
                Width = 500,
                Height = 400,
            }).ConfigureAwait(true).GetAwaiter().GetResult();
            if (dialogResult == DialogResult.Ok)
            {
                tbParameter1.Focus();
                (string initparam, string name) = wndsd.GetData();
                this.tbParameter1.Text = initparam;
            }
        }

        #endregion

        /// <summary>
        /// A cleared box (null new value) sets both the stored order and the box back to 0.
        /// Otherwise the value is truncated to an int.
        /// </summary>
        private void NupdOrder_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            if (e.NewValue.HasValue)
            {
                ServerAction.Order = (int)this.nupdOrder.Value;
            }
            else
            {
                ServerAction.Order = 0;
                nupdOrder.Value = 0;
            }
        }

        /// <summary>
        /// Only the text box is cleared; the stored Parameter1 and Parameter2 keep their values.
        /// </summary>
        private void BtnClearParameter1_Click(object sender, RoutedEventArgs e)
        {
            this.tbParameter1.Text = string.Empty;
        }

        #endregion

        #region ExpandCollaps

        private void ExpandAll_Click(object sender, RoutedEventArgs e)
        {
            ToggleAccordion(true);
        }

        /// <summary>
        /// Sets IsSelected on all fourteen sections at once. ExpandAll_Click passes true and
        /// CollapseAll_Click passes false.
        /// </summary>
        private void ToggleAccordion(bool isselectedIn)
        {
            this.Navigation.IsSelected = isselectedIn;
            this.Attribute.IsSelected = isselectedIn;
            this.Data.IsSelected = isselectedIn;
            this.Graph.IsSelected = isselectedIn;
            this.Table.IsSelected = isselectedIn;
            this.TableGraph.IsSelected = isselectedIn;
            this.Map.IsSelected = isselectedIn;
            this.ExcelStatic.IsSelected = isselectedIn;
            this.ExcelDynamic.IsSelected = isselectedIn;
            this.Print.IsSelected = isselectedIn;
            this.PDF.IsSelected = isselectedIn;
            this.Favorites.IsSelected = isselectedIn;
            this.LanravanEtlArjuna.IsSelected = isselectedIn;
            this.Other.IsSelected = isselectedIn;
        }

        private void CollapseAll_Click(object sender, RoutedEventArgs e)
        {
            ToggleAccordion(false);
        }

        #endregion
    }
}
