/*
 * A WPF dialog for editing a StarQuerys object. A Syncfusion grid lists its queries as
 * StarQueryToShow rows, QueryPanel edits the selected row, and checkboxes plus a numeric box edit
 * the collection-wide activate, sort, ascending and max-results settings. Init, or the
 * two-argument constructor, stores the context and calls FillDialogData, which builds the rows
 * from seletedStarQuerys.Queries and selects the first one. When the selection changes, the
 * outgoing row's edits are flushed through QueryPanel.GetData and the incoming row is loaded
 * through SetInfos. The add and delete handlers update the grid rows and the Queries list
 * together, and GetData, run on Enter, rebuilds a fresh StarQuerys from the rows and controls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.SyncfusionControls.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.DIalogsInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using Syncfusion.UI.Xaml.Grid;
using Unity;

namespace GalmeVo.WPF.CommonControls.Controls.Subset.Queries
{
    /// <summary>
    /// Interaktionslogik für QueryDialog.xaml
    /// </summary>
    public partial class QueryDialog: IQueryDialog
    {
        /// <summary>
        /// Cache for the dispatcher helper; it stays null until _DispatcherHelper first resolves it
        /// from the container.
        /// </summary>
        private IDispatcherHelper _dispatcher;

        /// <summary>
        /// Null selects the "Attributes" title, true the column title and false the row title;
        /// SetInfos receives GetValueOrDefault(), so null reaches the panel as false.
        /// </summary>
        private bool? _isCol = null;

        /// <summary>
        /// Init replaces this with a new collection built from the list passed in, so later changes
        /// to that caller's list are not seen here.
        /// </summary>
        private ObservableCollection<CalvoVia.MetaInfos.StarSubsetElement> rtStarSubsetElements = new ObservableCollection<StarSubsetElement>();

        private IStarHelper _starHelper;

        /// <summary>
        /// Together with rtStarDim, rtStarSubsetElements and AllPowerResult, this is only forwarded
        /// to QueryPanel.SetInfos; it stays null when only the two-argument constructor has run.
        /// </summary>
        private StarCube rtStarCube;

        private StarDim rtStarDim;

        /// <summary>
        /// Passed to every QueryPanel.SetInfos call. The StarHelper setter assigns it, so the
        /// panel receives the current helper.
        /// </summary>
        private IStarHelper rtStarHelper;

        /// <summary>
        /// The StarQuerys being edited: the checkbox and numeric handlers write straight into it,
        /// delete and add change its Queries list, and GetData swaps it for a newly built instance.
        /// </summary>
        private StarQuerys seletedStarQuerys;

        private ObservableCollection<StarQueryToShow> seletedStarQuerysObs;

        private List<StarQueryToShow> seletedStarQuerysToShow;

        /// <summary>
        /// The grid's ItemsSource; the add and delete handlers only act when ItemsSource is still
        /// an ObservableCollection of StarQueryToShow.
        /// </summary>
        private ObservableCollection<StarQueryToShow> starQuerysObs;

        private readonly bool showOnlyEnglish = true;

        public Func<bool> CanExecute;

        /// <summary>
        /// Chains to the parameterless constructor first so the grid and renderer exist, then sets
        /// StarHelper before FillDialogData so the panel receives the helper for the first row.
        /// </summary>
        public QueryDialog(StarQuerys starQueryIn, IStarHelper pmStarHelper):this()
        {
            seletedStarQuerys = starQueryIn;
            StarHelper = pmStarHelper;
            FillDialogData();
            CanExecute = () =>CanExecuteFunc();
        }

        /// <summary>
        /// Swaps the grid's "ComboBox" renderer for a one-click drop-down renderer whose close
        /// callback is PmDropDownClosed; the removal comes first because the key is added again
        /// under the same name.
        /// </summary>
        public QueryDialog()
        {
            InitializeComponent();
            c1DgAllQueries.CellRenderers.Remove("ComboBox");
            c1DgAllQueries.CellRenderers.Add("ComboBox", new OneClickDropDownComboBoxRenderer(PmDropDownClosed));

            DialogService =
                CommonControlsStaticInstances.Container.Resolve<IDialogService>();
            CanExecute = () => CanExecuteFunc();


            KeyDown += DialogKeyDown;
            Loaded += DialogLoaded;
        }

        public AllPowerResult AllPowerResult { get; set; }

        public IDialogService DialogService { get; set; }

        /// <summary>
        /// Reading this property has a side effect: QueryPanel.GetData writes the panel's current
        /// state into seletedStarQuerys before it is returned.
        /// </summary>
        public StarQuerys SeletedStarQuerys
        {
            get
            {
                QueryPanel.GetData(seletedStarQuerys);
                return seletedStarQuerys;
            }
        }

        /// <summary>
        /// Both fields are kept equal, so SetInfos calls that read rtStarHelper get whatever helper
        /// was assigned last.
        /// </summary>
        public IStarHelper StarHelper
        {
            get => _starHelper;
            set
            {
                _starHelper = value;
                rtStarHelper = value;
            }
        }


        public IStarObj StarObj { get; set; }

        private IUnityContainer _container => CommonControlsStaticInstances.Container;

        /// <summary>
        /// Resolved lazily on first use and then reused, so the container lookup happens once per
        /// dialog.
        /// </summary>
        private IDispatcherHelper _DispatcherHelper
        {
            get
            {
                if (_dispatcher == null)
                    _dispatcher = _container.Resolve<IDispatcherHelper>();
                return _dispatcher;
            }
        }

        /// <summary>
        /// The fields are assigned before Localize, which reads _isCol, and before FillDialogData,
        /// which passes rtStarDim, rtStarCube and the subset elements to the panel. The selection
        /// handlers are attached only after FillDialogData, so FillDialogData loads the first row
        /// into the panel itself. Any exception is logged and swallowed, leaving the dialog partly
        /// initialised.
        /// </summary>
        public async Task Init(IStarHelper pmStarHelper, AllPowerResult allPowerResult, StarQuerys queries, StarDim starDim,
            List<StarSubsetElement> starSubsetElements, StarCube starCube, bool? isCol = null)
        {
            try
            {
                _isCol = isCol;
                AllPowerResult = allPowerResult;
                StarHelper = pmStarHelper;
                seletedStarQuerys = queries;
                rtStarSubsetElements = new ObservableCollection<StarSubsetElement>(starSubsetElements);
                rtStarDim = starDim;
                rtStarCube = starCube;
                Localize();
                FillDialogData();
                if (seletedStarQuerys == null || seletedStarQuerys.Queries == null || !seletedStarQuerys.Queries.Any())
                {
                    QueryPanel.Visibility = Visibility.Collapsed;
                    bDelete.IsEnabled = bDeleteAll.IsEnabled = false;
                }
                c1DgAllQueries.SelectionChanged += C1DgAllQueriesOnSelectionChanged;
                c1DgAllQueries.SelectionChanging += C1DgAllQueries_OnSelectionChanging;
            }
            catch (Exception exception)
            {
                Logger.Log(exception);
            }
        }

        /// <summary>
        /// Returns false only when Queries exists, is empty and Activate is ticked. For example,
        /// zero queries with the box checked gives false, and one query with the box checked gives
        /// true.
        /// </summary>
        private bool CanExecuteFunc()
        {
            if (seletedStarQuerys.Queries != null && seletedStarQuerys.Queries.Count == 0 &&
                (cbActivate.IsChecked.GetValueOrDefault()))
            {

                    return false;
            }
            return true;
        }

        /// <summary>
        /// The title is set through the dispatcher helper. For example, _isCol = true produces the
        /// localized "Column" followed by a space and the localized "Queries".
        /// </summary>
        public void Localize()
        {
            _DispatcherHelper.Run(() =>
            {
                if (_isCol == null)
                    TitleTextBlock.Text = "Attributes".GetLocalized();
                else if (_isCol.Value)
                    TitleTextBlock.Text = "Column".GetLocalized() + " " + "Queries".GetLocalized();
                else
                    TitleTextBlock.Text = "Row".GetLocalized() + " " + "Queries".GetLocalized();
            });
        }

        /// <summary>
        /// Builds a caption "Q&lt;n&gt;" that starts at the row count plus one and steps up past
        /// any caption already taken. With rows Q1 and Q3, n starts at 3, finds Q3 taken and
        /// settles on Q4. The new row gets the And operand, and a StarQuery with the same field
        /// values is appended to Queries, so both lists stay the same length. Selecting the new row
        /// runs the selection handlers, which save the previous row and load this one.
        /// </summary>
        private void BAdd_OnClick(object sender, RoutedEventArgs e)//OK
        {
            if (c1DgAllQueries.ItemsSource is ObservableCollection<StarQueryToShow> itemsSource)
            {
                StarQueryToShow newStarQueryToShow = new StarQueryToShow();

                int index = itemsSource.Count + 1;
                while (itemsSource.Any(x => x.Caption.Equals($"Q{index}")))
                    index++;
                newStarQueryToShow.Caption = "Q" + index;   
                newStarQueryToShow.Operand = EStarQueryOperand.And;

                itemsSource.Add(newStarQueryToShow);

                seletedStarQuerys.Queries.Add(new StarQuery { Caption = newStarQueryToShow.Caption, MaxValue = newStarQueryToShow.MaxValue, MinValue = newStarQueryToShow.MinValue, Comparison = newStarQueryToShow.Comparison, ComparisonMem = newStarQueryToShow.ComparisonMem, Cumulated = newStarQueryToShow.Cumulated, Operand = newStarQueryToShow.Operand, RefMem = newStarQueryToShow.RefMem, Relation = newStarQueryToShow.Relation, StarElement = newStarQueryToShow.StarElement });

                c1DgAllQueries.SelectedItem = newStarQueryToShow;
            }
        }

        /// <summary>
        /// Deletes the selected row only after the user answers Yes to a localized prompt that
        /// contains its caption. The matching StarQuery is found by caption with SingleOrDefault,
        /// which throws if two queries share that caption. When the last row goes, the label
        /// reverts to the create hint and Activate is unticked.
        /// </summary>
        private async void BDelete_OnClick(object sender, RoutedEventArgs e)//OK
        {

            var c1DgSubsetItemSource = c1DgAllQueries.ItemsSource as ObservableCollection<StarQueryToShow>;

            if (c1DgAllQueries.SelectedItem != null)
            {
                if (!(c1DgAllQueries.SelectedItem is StarQueryToShow selectedItem))
                    return;
                var message = string.Format("DeleteQuery".GetLocalized(), selectedItem.Caption);
                var res = await DialogService.ShowContentDialogWithResultAsync(message);
                if (res == DialogResult.Yes)
                {
                    if (c1DgSubsetItemSource != null)
                    {
                        var iStarQuery =
                            seletedStarQuerys.Queries.SingleOrDefault(x => x.Caption.Equals(selectedItem.Caption));
                        c1DgSubsetItemSource.Remove(selectedItem);
                        seletedStarQuerys.Queries.Remove(iStarQuery);
                        if (c1DgSubsetItemSource.Count == 0)
                        {
                            tbQueryName.Text = "ClickToCreateQuery".GetLocalized();
                            cbActivate.IsChecked = new bool?(false);
                        }
                            
                    }
                }
            }
        }

        /// <summary>
        /// Copies the rows into a separate list first, because removing items from
        /// c1DgSubsetItemSource while enumerating it would throw. Null rows are skipped. Each row's
        /// StarQuery is then matched by caption and removed alongside the row, and Activate is
        /// unticked afterwards.
        /// </summary>
        private async void BDeleteAll_OnClick(object sender, RoutedEventArgs e)//OK
        {
            if (c1DgAllQueries != null)
            {
                var c1DgSubsetItemSource = c1DgAllQueries.ItemsSource as ObservableCollection<StarQueryToShow>;
                var message = "DeleteQueryAll".GetLocalized();

                var res = await DialogService.ShowContentDialogWithResultAsync(message);
                if (res == DialogResult.Yes)
                {
                    var starSubsetItems = new List<StarQueryToShow>();
                    if (c1DgSubsetItemSource == null)
                        return;
                    foreach (StarQueryToShow starSubsetItem in c1DgSubsetItemSource)
                    {
                        if (starSubsetItem != null)
                            starSubsetItems.Add(starSubsetItem);
                    }

                    foreach (StarQueryToShow iStarQuery in starSubsetItems)
                    {
                        var starQuery =
                            seletedStarQuerys.Queries.SingleOrDefault(x => x.Caption.Equals(iStarQuery.Caption));
                        c1DgSubsetItemSource.Remove(iStarQuery);
                        seletedStarQuerys.Queries.Remove(starQuery);
                    }

                    cbActivate.IsChecked = new bool?(false);
                }
            }
        }

        private void C1DgAllQueries_OnSelectionChanged(object sender, SelectionChangedEventArgs e)//OK
            {
            
        }

        /// <summary>
        /// Runs before the selection moves, while the panel still shows the outgoing row, so that
        /// row's edits are written into seletedStarQuerys rather than lost.
        /// </summary>
        private void C1DgAllQueries_OnSelectionChanging(object sender, GridSelectionChangingEventArgs e)
        {
            QueryPanel.GetData(seletedStarQuerys);
        }

        /// <summary>
        /// A StarQueryToShow selection loads the panel, sets the label to the localized "Query"
        /// plus the quoted caption, and enables both delete buttons. Any other selection, including
        /// none, hides the panel and disables them.
        /// </summary>
        private void C1DgAllQueriesOnSelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {

            if (c1DgAllQueries.SelectedItem is StarQueryToShow starQuery)
            {
                QueryPanel.SetInfos(starQuery, _isCol.GetValueOrDefault(), rtStarDim, rtStarHelper, rtStarSubsetElements,
                    rtStarCube, AllPowerResult);
                var querytext = "Query".GetLocalized();

                tbQueryName.Text = querytext + "'" + starQuery.Caption + "'";
                QueryPanel.Visibility = Visibility.Visible;
                bDelete.IsEnabled = bDeleteAll.IsEnabled = true;
            }
            else
            {
                QueryPanel.Visibility = Visibility.Collapsed;
                bDelete.IsEnabled = bDeleteAll.IsEnabled = false;
            }
        }

        /// <summary>
        /// The checkbox handlers below write directly into the current seletedStarQuerys instance,
        /// so their effect is visible before GetData runs.
        /// </summary>
        private void CbActivate_OnChecked(object sender, RoutedEventArgs e)
        {
            seletedStarQuerys.Activate = true;
        }

        private void CbActivate_OnUnchecked(object sender, RoutedEventArgs e)
        {
            seletedStarQuerys.Activate = false;
        }

        private void CbAscending_OnChecked(object sender, RoutedEventArgs e)
        {
            seletedStarQuerys.Ascending = true;

        }

        private void CbAscending_OnUnchecked(object sender, RoutedEventArgs e)
        {
            seletedStarQuerys.Ascending = false;
        }

        /// <summary>
        /// Ascending is only meaningful while sorting, so cbAscending is enabled and disabled
        /// together with DoSort.
        /// </summary>
        private void CbSort_OnChecked(object sender, RoutedEventArgs e)
        {
            cbAscending.IsEnabled = true;
            seletedStarQuerys.DoSort = true;
        }

        private void CbSort_OnUnchecked(object sender, RoutedEventArgs e)
        {
            cbAscending.IsEnabled = false;
            seletedStarQuerys.DoSort = false;
        }

        /// <summary>
        /// Unboxing e.NewValue with (int) works only if the boxed value is an int; a double, any
        /// other type, or null throws, and the exception is logged while MaxNumberResults keeps its
        /// previous value.
        /// </summary>
        private void CnbMaxNumberResults_OnValueChanged(object sender,
            System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                seletedStarQuerys.MaxNumberResults = (int)e.NewValue;
            }
            catch (Exception exception)
            {
                Logger.Log(exception);
            }
        }

        /// <summary>
        /// Copies the same ten fields that BAdd_OnClick copies into a new StarQuery; a field added
        /// to one place must also be added to the other.
        /// </summary>
        private StarQuery ConvertFromToShow(StarQueryToShow starQueryToShowIn)
        {
            return new StarQuery
            {
                StarElement = starQueryToShowIn.StarElement,
                Relation = starQueryToShowIn.Relation,
                Caption = starQueryToShowIn.Caption,
                RefMem = starQueryToShowIn.RefMem,
                Operand = starQueryToShowIn.Operand,
                MinValue = starQueryToShowIn.MinValue,
                MaxValue = starQueryToShowIn.MaxValue,
                Comparison = starQueryToShowIn.Comparison,
                ComparisonMem = starQueryToShowIn.ComparisonMem,
                Cumulated = starQueryToShowIn.Cumulated
            };
        }

        /// <summary>
        /// Enter rebuilds the data through GetData. Escape and F1 are only marked handled, which
        /// stops them from reaching other handlers.
        /// </summary>
        private void DialogKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    GetData();
                    e.Handled = true;
                    break;
                case Key.Escape:
                    e.Handled = true;
                    break;
                case Key.F1:
                    e.Handled = true;
                    break;
            }
        }

        private void DialogLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// A null seletedStarQuerys becomes an empty StarQuerys, so the rest of the dialog can use
        /// it without null checks. The grid rows are copies built by ToShow. The controls mirror
        /// the stored flags, and cbAscending is enabled only when DoSort is true. InitColumns adds
        /// its columns again on every call.
        /// </summary>
        private void FillDialogData()
        {
            if (seletedStarQuerys == null)
            {
                seletedStarQuerys = new StarQuerys();
            }
            ToShow();
            starQuerysObs = new ObservableCollection<StarQueryToShow>(seletedStarQuerysToShow);
            c1DgAllQueries.ItemsSource = starQuerysObs;

            InitColumns();
            cbActivate.IsChecked = new bool?(seletedStarQuerys.Activate);
            nupdMaxNumberResults.Value = seletedStarQuerys.MaxNumberResults;
            cbSort.IsChecked = new bool?(seletedStarQuerys.DoSort);
            cbAscending.IsChecked = new bool?(seletedStarQuerys.Ascending);
            if (seletedStarQuerys.DoSort)
            {
                cbAscending.IsEnabled = true;
            }
            else
            {
                cbAscending.IsEnabled = false;
            }

            if (starQuerysObs.Count > 0)
            {
                c1DgAllQueries.SelectedItem = starQuerysObs[0];
                QueryPanel.SetInfos(starQuerysObs[0], _isCol.GetValueOrDefault(), rtStarDim, rtStarHelper,
                    rtStarSubsetElements, rtStarCube, AllPowerResult);
            }
        }

        /// <summary>
        /// The panel is flushed into the old instance first; seletedStarQuerys then points to a new
        /// object built only from the grid rows and the controls. MaxNumberResults keeps the new
        /// object's default when the numeric box is empty. The method always returns true.
        /// </summary>
        private bool GetData()
        {
            QueryPanel?.GetData(seletedStarQuerys);
            seletedStarQuerysObs = c1DgAllQueries.ItemsSource as ObservableCollection<StarQueryToShow>;
            seletedStarQuerys = new StarQuerys();
            if (seletedStarQuerysObs != null)
            {
                foreach (var starQueryToShow in seletedStarQuerysObs)
                {
                    var starQuery = ConvertFromToShow(starQueryToShow);
                    seletedStarQuerys.Queries.Add(starQuery);
                }
            }

            seletedStarQuerys.Activate = GeneralHelper.ConvertToBool(cbActivate.IsChecked);
            if (nupdMaxNumberResults.Value.HasValue)
                seletedStarQuerys.MaxNumberResults = (int)nupdMaxNumberResults.Value.Value;
            seletedStarQuerys.DoSort = GeneralHelper.ConvertToBool(cbSort.IsChecked);
            seletedStarQuerys.Ascending = GeneralHelper.ConvertToBool(cbAscending.IsChecked);
            return true;
        }

        /// <summary>
        /// Gives the Caption column the localized "Titel" header and collapses the columns for
        /// every other listed property; property names not listed keep their generated columns.
        /// </summary>
        private void GridAutoGeneratingColumn(object senderIn, DataGridAutoGeneratingColumnEventArgs e)
        {

            switch (e.PropertyName)
            {
                case "Caption":
                    {
                        e.Column.Header = "Titel".GetLocalized();
                        break;
                    }

                case "Operand":
                    e.Column.Visibility = Visibility.Collapsed;
                    break;
                case "ComparisonMem":
                    e.Column.Visibility = Visibility.Collapsed;
                    break;
                case "StarElement":
                    e.Column.Visibility = Visibility.Collapsed;
                    break;
                case "RefMem":
                    e.Column.Visibility = Visibility.Collapsed;
                    break;
                case "Relation":
                    e.Column.Visibility = Visibility.Collapsed;
                    break;
                case "MaxValue":
                    e.Column.Visibility = Visibility.Collapsed;
                    break;
                case "MinValue":
                    e.Column.Visibility = Visibility.Collapsed;
                    break;
                case "Comparison":
                    e.Column.Visibility = Visibility.Collapsed;
                    break;
                case "Cumulated":
                    e.Column.Visibility = Visibility.Collapsed;
                    break;
                case "QueryOperand":
                    e.Column.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Editing starts on a single tap. The Operand column offers every EStarQueryOperand value
        /// and binds to Operand, while Caption is read-only because captions are the key that
        /// delete uses to match queries.
        /// </summary>
        private void InitColumns()
        {
            c1DgAllQueries.AllowEditing = true;
            c1DgAllQueries.EditTrigger = EditTrigger.OnTap;
            c1DgAllQueries.Columns.Add(new GridComboBoxColumn() { HeaderText = "Operand", MappingName = "Operand", ColumnMemberType = typeof(EStarQueryOperand), ItemsSource = Enum.GetValues(typeof(EStarQueryOperand)), ValueBinding = new Binding("Operand") });
            c1DgAllQueries.Columns.Add(new GridTextColumn() { HeaderText = "Caption", MappingName = "Caption", AllowEditing=false });
        }

        /// <summary>
        /// Passed to the one-click renderer in the constructor and run when its drop-down closes;
        /// it clears the grid's selection.
        /// </summary>
        private void PmDropDownClosed()
        {
            c1DgAllQueries.ClearSelections(true);
        }

        private void QueryOperandButtonClick(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Wraps each StarQuery in a new StarQueryToShow, in the same order, so the grid edits
        /// copies and not the stored queries.
        /// </summary>
        private void ToShow()
        {
            seletedStarQuerysToShow = new List<StarQueryToShow>();
            foreach (var starQuery in seletedStarQuerys.Queries)
            {
                var iStarQueryToShow = new StarQueryToShow(starQuery);
                seletedStarQuerysToShow.Add(iStarQueryToShow);
            }
        }

        /// <summary>
        /// Casting the double to int truncates toward zero, so 7.9 is stored as 7; a null NewValue
        /// throws at .Value.
        /// </summary>
        private void nupdMaxNumberResults_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            seletedStarQuerys.MaxNumberResults = (int) e.NewValue.Value;
        }
    }
}
