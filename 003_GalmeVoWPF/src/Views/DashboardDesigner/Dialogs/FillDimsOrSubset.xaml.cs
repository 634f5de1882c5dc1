// ReSharper disable AsyncVoidLambda
#pragma warning disable CS4014 // Da dieser Aufruf nicht abgewartet wird, wird die Ausführung der aktuellen Methode fortgesetzt, bevor der Aufruf abgeschlossen ist

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.Wiring;
using SolriNia.WPF.Controls;
using SolriNia.WPF.Helpers;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.DIalogsInterfaces;
using PrinoVia.Helpers;
using CalvoVia.Functions;
using CalvoVia.AllPower;
using CalvoVia.Controls.ItemObjects;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using Unity;
using StackPanel = System.Windows.Controls.StackPanel;
using Color = System.Windows.Media.Color;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using Cursors = System.Windows.Input.Cursors;
using ListBox = System.Windows.Controls.ListBox;
using TextBox = System.Windows.Controls.TextBox;
using ToolTip = System.Windows.Controls.ToolTip;

namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs
{
    /// <summary>
    ///     Interaction logic for FillDimsOrSubset.xaml
    /// </summary>
    public partial class FillDimsOrSubset : UserControl, IClosableControl
    {
        /// <summary>
        /// Lets the user choose where a dashboard item's element list comes from (a dimension, a
        /// stored subset, a hand-built custom list or the user's favourite pages) and writes that
        /// choice back into its stored copy of the item. All four sources share one grid. The
        /// active source lives in _presItemInfos.ItemSource. A button click or a combo choice
        /// switches it and calls the matching Set method, which rebinds the grid's items and
        /// columns. The grid's selection handler keeps SelectedStarDim or SelectedStarSubset
        /// current. Subsets can also be added, edited and deleted on the server through
        /// CallSaveStarLight, after which the subset metadata is fetched again and the cached
        /// subset list is rebuilt. CanExecute tells whether a result can be taken, a double-click
        /// raises InvokeCloseControl when it can, and GetData builds a new ItemInfos from the
        /// current source.
        /// </summary>
        public class CustomItemClass
        {
            /// <summary>
            /// Row type shared by the custom list and the favourites list; Alias is only filled
            /// when favourite pages are split into name and alias.
            /// </summary>
            public string Name { get; set; }
            public string Alias { get; set; }
        }

        /// <summary>
        /// Dimension list shown in dimension mode, filled once from the page metadata by
        /// SetStarDims and kept sorted by caption; it stays null until first needed.
        /// </summary>
        private List<StarDim> StarDims { get; set; }
        /// <summary>
        /// Dimension picked in the grid or taken from the item at construction; SetStarDims matches
        /// it back to a row by Caption, and GetData stores it as the result's StarDim.
        /// </summary>
        private StarDim SelectedStarDim { get; set; }

        private ItemsBasisObj _basisObj;
        /// <summary>
        /// The setter stores whatever ProtobufHelper.Clone returns for the given value, not the
        /// value itself; GetData and the magnifier handlers work on what is stored here.
        /// </summary>
        private ItemsBasisObj BasisObj 
        { 
            get => _basisObj;
            set => _basisObj = ProtobufHelper.Clone<ItemsBasisObj>(value); 
        }
        /// <summary>
        /// Subset list shown in subset mode, built by FillStarSubsets; it is set back to null after
        /// a subset is added or deleted so SetStarSubsets builds it again from refreshed metadata.
        /// </summary>
        private List<StarSubset> StarSubsets { get; set; }
        /// <summary>
        /// Captions of all subsets in the metadata's own order, unsorted; handed to
        /// SubsetAddOrRename when a new subset is named.
        /// </summary>
        private List<string> SubsetsCaptions { get; set; }

        /// <summary>
        /// Subset picked in the grid, or the one just edited or saved; CanExecute requires it to
        /// have elements, and GetData returns it as the item's StarDim.
        /// </summary>
        private StarSubset SelectedStarSubset;
        /// <summary>
        /// Subset ID used to reselect a row after the grid is rebound; after a new subset is saved
        /// it is set from the server's reply.
        /// </summary>
        private string SelectedStarSubsetID { get; set; }
        /// <summary>
        /// Orders dimensions by Caption with string.Compare, which compares by the current culture
        /// and sorts a null caption before any other.
        /// </summary>
        private class StarDimComparer : IComparer<StarDim>
        {
            public int Compare(StarDim x, StarDim y)
            {
                return string.Compare(x.Caption, y.Caption);
            }
        }
        /// <summary>
        /// Same ordering as StarDimComparer, applied to subset captions.
        /// </summary>
        private class StarSubsetComparer : IComparer<StarSubset>
        {
            public int Compare(StarSubset x, StarSubset y)
            {
                return string.Compare(x.Caption, y.Caption);
            }
        }

        /// <summary>
        /// Custom items in display order, which is also the order GetData writes them out;
        /// BtnUp_Click and BtnDown_Click swap entries in place.
        /// </summary>
        private List<CustomItemClass> CustomList { get; set; }
        /// <summary>
        /// Favourite pages split into name and alias, built only on the first switch to favourites
        /// mode.
        /// </summary>
        private List<CustomItemClass> FavoritenList { get; set; }

        private readonly StarMainPage _starMainPage;
        private readonly IStarHelper _starHelper;
        private readonly IWcfConnector _wcfConnector;
        private readonly IDialogService _dialogService;
        private readonly IDispatcherHelper _dispatcher;
        private readonly QueryHelper _queryHelper;
        /// <summary>
        /// Holds the active source in ItemSource and the key/alias number the dialog started with;
        /// GetData writes into _basisObj.ItemInfos instead, so this object only drives the UI.
        /// </summary>
        private PresItemInfos _presItemInfos;
        /// <summary>
        /// Raised with DialogResult.Ok by a double-click on a grid cell, and only when CanExecute
        /// allows it.
        /// </summary>
        public event EventHandler<DialogResult> InvokeCloseControl;
        /// <summary>
        /// Set in the constructor; each call evaluates CanExecute afresh against the current source
        /// and selection.
        /// </summary>
        public Func<bool> canExecute;

        #region Contructor / Init

        // ReSharper disable once TooManyDependencies
        public FillDimsOrSubset(ItemsBasisObj pmBaseObj, 
            StarMainPage pmStarMainPage, 
            IStarHelper pmStarHelper)
        {
            InitializeComponent();
            // From here BasisObj holds the setter's result, while pmBaseObj remains the caller's
            // instance; the next block reads from the parameter.
            BasisObj = pmBaseObj;

            if (BasisObj.ItemInfos != null && pmBaseObj.ItemInfos != null)
            {
                // ResultingDim is taken from the passed object and also becomes StarDim. Dimension
                // and subset mode therefore start from the item's resulting dimension, which
                // subset mode later casts to StarSubset.
                BasisObj.ItemInfos.ResultingDim = pmBaseObj.ItemInfos.ResultingDim;
                BasisObj.StarDim = pmBaseObj.ItemInfos.ResultingDim;
            }

            // Only a ComboBox-type item is treated as a ComboBaseObj, so the magnifier checkbox,
            // and with it the casting handlers, is only shown for that type.
            if (BasisObj.ObjectType == ComboBaseObj.EObjectType.ComboBox)
            {
                CbShowMagnifier.Visibility = Visibility.Visible;
                CbShowMagnifier.IsChecked = ((ComboBaseObj)BasisObj).ShowElementsButton;
            }

            _starMainPage = pmStarMainPage;
            _starHelper = pmStarHelper;

            // The connector comes from WpfContainerManager's container, while the dialog service
            // and dispatcher come from StaticInstances' container.
            _wcfConnector = WpfContainerManager.Container.Resolve<IWcfConnector>();
            _dialogService = StaticInstances.Container.Resolve<IDialogService>();
            _dispatcher = StaticInstances.Container.Resolve<IDispatcherHelper>();
            _presItemInfos = new PresItemInfos();

            canExecute = () => CanExecute();

            // Copies the source settings from the item. A non-null ItemList overrides the stored
            // ItemSource and forces custom-list mode, and NoItemSource falls back to dimensions.
            // Example: ItemSource StarSubsetByID together with a non-null ItemList ends up as
            // CustomList.
            if (_basisObj.ItemInfos != null)
            {
                _presItemInfos.ItemSource = _basisObj.ItemInfos.ItemSource;
                _presItemInfos.DimId = BasisObj.ItemInfos.DimId.Clone();
                _presItemInfos.SubsetID = BasisObj.ItemInfos.SubsetID;
                _presItemInfos.ResultingDim = BasisObj.ItemInfos.ResultingDim;
                _presItemInfos.KeyOrAliasNr = BasisObj.ItemInfos.KeyOrAliasNr;

                if (BasisObj.ItemInfos.ItemList != null)
                {
                    _presItemInfos.ItemList = new List<string>();
                    foreach (string il in BasisObj.ItemInfos.ItemList)
                    {
                        _presItemInfos.ItemList.Add(il);
                    }

                    _presItemInfos.ItemSource = PresItemInfos.EItemSource.CustomList;
                }

                if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.NoItemSource)
                {
                    _presItemInfos.ItemSource = PresItemInfos.EItemSource.StarDimByCaption;
                }
            }
            else
            {
               // An item without ItemInfos opens in dimension mode with the default key/alias
               // number.
               _presItemInfos.ItemSource = PresItemInfos.EItemSource.StarDimByCaption; 
            }

            // Each mode sets CmbDataTyp to the index ComboBox_SelectionChanged maps to that
            // source: 0 dimensions, 1 subsets, 2 custom, 3 favourites. The key/alias controls are
            // only shown for dimensions and subsets.
            if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.CustomList)
            {
                FillCustom(_basisObj.ItemInfos.ItemList);
                CmbDataTyp.SelectedIndex = 2;
                FillKeyOrAlias(false);
            }
            else if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.StarDimByCaption)
            {
                SelectedStarDim = _basisObj.StarDim;
                CmbDataTyp.SelectedIndex = 0;
                TbFilter.ToolTip = $"Dimensions: {StarDims.Count}";
                FillKeyOrAlias(true);
            }
            else if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.StarSubsetByID)
            {
                SelectedStarSubsetID = _basisObj.ItemInfos.SubsetID;
                // The stored StarDim is cast to StarSubset, so in subset mode the item's StarDim
                // has to hold a StarSubset.
                SelectedStarSubset = (StarSubset)_basisObj.StarDim;
                CmbDataTyp.SelectedIndex = 1;
                TbFilter.ToolTip = $"Subsets: {StarSubsets.Count}";
                FillKeyOrAlias(true);
            }
            else if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.FromFavorits)
            {
                CmbDataTyp.SelectedIndex = 3;
                FillKeyOrAlias(false);
            }

            // The selection handler is attached after the mode is set up; SetStarDims and
            // SetStarSubsets detach and reattach it around their own preselection.
            CtlDataGrid.SelectionChanged += CtlDataGrid_SelectionChanged;
            // Scrolling to the preselected row waits for the grid's Loaded event, because the Set
            // methods only scroll when the grid is already loaded.
            CtlDataGrid.Loaded += FillDimsOrSubset_Loaded;
        } //Construct

        /// <summary>
        /// Shows or hides the key/alias controls and loads KeyOrAliasNr into them. The number is
        /// signed: zero or more is an alias number shown in NupdAlias with combo index 1, and a
        /// negative value is a key number shown negated in NupdKey with combo index 0. Example: -3
        /// shows key 3, and 2 shows alias 2. GetKeyOrAlias reverses this encoding.
        /// </summary>
        private void FillKeyOrAlias(bool enableIn)
        {
            // The handlers are detached while the values are set, so the assignments raise no
            // ValueChanged. Removing before adding also keeps each handler attached only once,
            // however often this runs.
            NupdAlias.ValueChanged -= NupdAliasOnValueChanged;
            NupdKey.ValueChanged -= NupdKeyOnValueChanged;

            if (enableIn)
            {
                comboAliasOrKeys.Visibility = Visibility.Visible;
                NupdAlias.Visibility = _presItemInfos.KeyOrAliasNr >= 0 ? Visibility.Visible : Visibility.Hidden;
                NupdKey.Visibility = _presItemInfos.KeyOrAliasNr < 0 ? Visibility.Visible : Visibility.Hidden;
                KeyAndAlias.Visibility = Visibility.Visible;
                tblCaption.Visibility = Visibility.Visible;


                if (_presItemInfos.KeyOrAliasNr >= 0)
                {
                    NupdAlias.Value = _presItemInfos.KeyOrAliasNr;
                    NupdKey.Value = 0;
                    comboAliasOrKeys.SelectedIndex = 1;
                }
                else if (_presItemInfos.KeyOrAliasNr < 0)
                {
                    NupdKey.Value = -_presItemInfos.KeyOrAliasNr;
                    NupdAlias.Value = 0;
                    comboAliasOrKeys.SelectedIndex = 0;
                }
            }
            else
            {
                comboAliasOrKeys.Visibility = Visibility.Hidden;
                NupdAlias.Visibility = Visibility.Hidden;
                NupdKey.Visibility = Visibility.Hidden;
                KeyAndAlias.Visibility = Visibility.Hidden;
                tblCaption.Visibility = Visibility.Hidden;
            }

            NupdAlias.ValueChanged += NupdAliasOnValueChanged;
            NupdKey.ValueChanged += NupdKeyOnValueChanged;
        }

        private void NupdKeyOnValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
        }

        private void NupdAliasOnValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
        }

        /// <summary>
        /// Reads the visible key/alias controls back into _basisObj.ItemInfos.KeyOrAliasNr with
        /// FillKeyOrAlias's sign rule and returns whether the number changed. Combo index 1 takes
        /// NupdAlias as a positive alias, and index 0 takes NupdKey as a negative key, so key 4 is
        /// stored as -4. With the combo hidden, the number becomes 0. It writes into whatever
        /// ItemInfos _basisObj holds at the time of the call.
        /// </summary>
        private bool GetKeyOrAlias()
        {
            var wasChanged = false;
            if (comboAliasOrKeys.Visibility == Visibility.Visible)
            {
                if (comboAliasOrKeys.SelectedIndex == 1)
                {
                    // The nullable double is parsed through ToString and int.TryParse, so an empty
                    // value or a fractional one such as 2.5 fails. A failed parse, or a value of 0
                    // or below, leaves KeyOrAliasNr unchanged.
                    if (int.TryParse(
                            NupdAlias.Value.ToString(),
                            out var elemLevelNr))
                    {
                        if (elemLevelNr > 0)
                        {
                            wasChanged = _basisObj.ItemInfos.KeyOrAliasNr != elemLevelNr;
                            _basisObj.ItemInfos.KeyOrAliasNr = elemLevelNr;
                        }
                    }
                }

                // A separate check instead of else; only one index can be selected, so at most one
                // branch writes.
                if (comboAliasOrKeys.SelectedIndex == 0)
                {
                    if (int.TryParse(
                            NupdKey.Value.ToString(),
                            out var elemLevelNr))
                    {
                        if (elemLevelNr > 0)
                        {
                            wasChanged = _basisObj.ItemInfos.KeyOrAliasNr != -elemLevelNr;
                            _basisObj.ItemInfos.KeyOrAliasNr = -elemLevelNr;
                        }
                    }
                }
            }
            else
            {
                // Custom and favourites hide the combo, so their result always carries 0 here.
                wasChanged = _basisObj.ItemInfos.KeyOrAliasNr != 0;
                _basisObj.ItemInfos.KeyOrAliasNr = 0;
            }

            return wasChanged;
        }

        private void FillDimsOrSubset_Loaded(object sender, RoutedEventArgs e)
        {
            // Scrolls to the row preselected during construction, then moves the keyboard focus to
            // the filter box.
            ScrollSelectedRowIntoView();
            TbFilter.Focus();
        }

        private void FillCustom(List<string> itemList)
        {
            // Wraps each string as a row in the given order, leaving Alias unset.
            CustomList = itemList.Select(s => new CustomItemClass
            {
                Name = s
            }).ToList();
        }

        private void FillStarDims(StarDims  _starDims)
        {
            // Copies the dimensions into a new list before sorting by caption, so the metadata's
            // own collection keeps its order.
            StarDims = _starDims.ToList();
            StarDims.Sort(new StarDimComparer());
        }

        /// <summary>
        /// Builds the subset list from the page metadata and derives the view caption shown in the
        /// second grid column.
        /// </summary>
        private void FillStarSubsets(string id = null)
        {
            StarSubsets = new List<StarSubset>();
            SubsetsCaptions = new List<string>();

            // Each subset is copied with CloneInstance for the grid list, while its caption goes
            // into SubsetsCaptions in metadata order.
            foreach (StarSubset ss in _starMainPage.MetaData.Subsets)
            {
                StarSubsets.Add(ss.CloneInstance());
                SubsetsCaptions.Add(ss.Caption);
            }

            // LastSearchCaption gets the caption of the subset's dimension, looked up by DimId; a
            // subset whose dimension isn't found keeps its earlier LastSearchCaption.
            foreach (StarSubset ss in StarSubsets)
            {
                var dim = _starHelper.GetDimFromDimId(
                    ss.DimId,
                    true);
                if (dim != null)
                {
                    ss.LastSearchCaption = dim.Caption;
                }
            }

            // Only the grid list is sorted; SubsetsCaptions stays in metadata order.
            StarSubsets.Sort(new StarSubsetComparer());
        }

        /// <summary>
        /// Binds the dimension list to the grid, loading it on first use, sets the column layout
        /// and reselects SelectedStarDim.
        /// </summary>
        private void SetStarDims()
        {
            if (StarDims == null)
            {
                FillStarDims(_starMainPage.MetaData.Dims);
            }

            // Assigning null first makes the grid take a fresh binding even when the same list is
            // assigned again, and clearing SelectedItems drops a selection left from the previous
            // source.
            CtlDataGrid.ItemsSource = null;
            CtlDataGrid.SelectedItems.Clear();
            CtlDataGrid.ItemsSource = StarDims;
            CtlDataGrid.Columns[0].HeaderText = "Caption".GetLocalized();
            CtlDataGrid.Columns[0].MappingName = "Caption";
            CtlDataGrid.Columns[0].ShowToolTip = true;

            CtlDataGrid.Columns[1].IsHidden = false;
            CtlDataGrid.Columns[1].MappingName = "Type";
            // Type is displayed through the EnumFirstNameConverter resource; FindResource throws
            // if no resource of that key is found in scope.
            CtlDataGrid.Columns[1].DisplayBinding = new System.Windows.Data.Binding("Type") { Converter = (System.Windows.Data.IValueConverter)FindResource("EnumFirstNameConverter") };
            CtlDataGrid.Columns[1].HeaderText = "Type".GetLocalized();

            // The third column is only unhidden when the metadata has more than one database.
            // SetCustomList and SetFavoritenList hide it, and SetStarSubsets leaves it unchanged.
            if (_starMainPage.MetaData.Databases.Count > 1)
            {
                CtlDataGrid.Columns[2].IsHidden = false;
            }

            // Detached so that setting SelectedIndex below does not run the selection handler,
            // which could start loading a dimension's metadata.
            CtlDataGrid.SelectionChanged -= CtlDataGrid_SelectionChanged;

            // Matches by Caption rather than by reference, since SelectedStarDim may come from the
            // item and not from this list. The first equal caption wins.
            if (SelectedStarDim != null)
            {
                var i = 0;
                foreach (var starDim in StarDims)
                {
                    if (starDim.Caption == SelectedStarDim.Caption)
                    {
                        CtlDataGrid.SelectedIndex = i;
                        break;
                    }

                    i++;
                }
                // Before the grid has loaded, FillDimsOrSubset_Loaded does the scrolling instead.
                if (CtlDataGrid.IsLoaded)
                {
                    ScrollSelectedRowIntoView();
                }
            }

            CtlDataGrid.SelectionChanged += CtlDataGrid_SelectionChanged;
        }//SetStarDims

        /// <summary>
        /// Works like SetStarDims for subsets. It matches the preselection by SubsetID, shows
        /// LastSearchCaption in the second column and refreshes the button states at the end.
        /// </summary>
        private void SetStarSubsets()
        {
            if (StarSubsets == null)
            {
                FillStarSubsets();
            }

            CtlDataGrid.ItemsSource = null;
            CtlDataGrid.SelectedItems.Clear();
            CtlDataGrid.ItemsSource = StarSubsets;
            CtlDataGrid.Columns[0].HeaderText = "SubsetCaption".GetLocalized();
            CtlDataGrid.Columns[0].ShowToolTip = true;
            CtlDataGrid.Columns[0].MappingName = "Caption";

            CtlDataGrid.Columns[1].HeaderText = "ViewCaption".GetLocalized();
            CtlDataGrid.Columns[1].MappingName = "LastSearchCaption";
            CtlDataGrid.Columns[1].DisplayBinding = new System.Windows.Data.Binding("LastSearchCaption");
            CtlDataGrid.Columns[1].IsHidden = false;

            CtlDataGrid.SelectionChanged -= CtlDataGrid_SelectionChanged;

            // Without a stored ID no row is preselected; after an add or delete this ID decides
            // which row comes back selected.
            if (!string.IsNullOrEmpty(SelectedStarSubsetID))
            {
                var i = 0;
                foreach (var starSubset in StarSubsets)
                {
                    if (starSubset.SubsetID == SelectedStarSubsetID)
                    {
                        CtlDataGrid.SelectedIndex = i;
                        break;
                    }

                    i++;
                }
                if (CtlDataGrid.IsLoaded)
                {
                    ScrollSelectedRowIntoView();
                }
            }

            CtlDataGrid.SelectionChanged += CtlDataGrid_SelectionChanged;
            // Needed because subset mode enables edit and delete by the current selection.
            SetButtonsVisibility();
        }//SetStarSubsets

        /// <summary>
        /// Binds the custom list and hides the second and third columns. SelectedItems is not
        /// cleared here; callers that move or rename an item set SelectedIndex again afterwards.
        /// </summary>
        private void SetCustomList()
        {
            if (CustomList == null)
            {
                CustomList = new List<CustomItemClass>();
            }

            CtlDataGrid.ItemsSource = null;
            CtlDataGrid.ItemsSource = CustomList;
            CtlDataGrid.Columns[0].HeaderText = "Caption".GetLocalized();
            CtlDataGrid.Columns[0].MappingName = "Name";
            CtlDataGrid.Columns[0].ShowToolTip = false;
            CtlDataGrid.Columns[1].IsHidden = true;
            CtlDataGrid.Columns[2].IsHidden = true;
        }//SetCustomList

        /// <summary>
        /// Binds the favourites list, which is built on the first call only, so changes to the
        /// favourite pages made later are not picked up while this control lives.
        /// </summary>
        private void SetFavoritenList()
        {
            if (FavoritenList == null)
            {
                FavoritenList = new List<CustomItemClass>();
                foreach (var favorite in _starMainPage.StarSettings.UserSettings.FavoritePages)
                {
                    // A favourite is "name : alias", or the bare name of a page without alias.
                    var parts = favorite.Split(':');
                    // Only the first two parts are used, with no trimming: "Sales:Q1:x" gives Name
                    // "Sales" and Alias "Q1", and "Sales" gives an empty Alias.
                    FavoritenList.Add(new CustomItemClass
                        {
                            Name = parts[0],
                            Alias = parts.Length > 1 ? parts[1] : string.Empty
                        }
                    );
                }
            }

            CtlDataGrid.ItemsSource = null;
            CtlDataGrid.ItemsSource = FavoritenList;
            CtlDataGrid.Columns[0].HeaderText = "Name".GetLocalized();
            CtlDataGrid.Columns[0].MappingName = "Name";
            CtlDataGrid.Columns[0].ShowToolTip = false;
            CtlDataGrid.Columns[1].IsHidden = false;
            CtlDataGrid.Columns[1].MappingName = "Alias";
            CtlDataGrid.Columns[1].DisplayBinding = new System.Windows.Data.Binding("Alias");

            CtlDataGrid.Columns[1].HeaderText = "Alias".GetLocalized();
            CtlDataGrid.Columns[2].IsHidden = true;
        }//SetFavoritenList

        #endregion ctor

        /// <summary>
        /// Tells whether the current source yields a usable result. Subsets need a selected subset
        /// with at least one element, where a null SubsetElements counts as none. Dimensions need
        /// SelectedStarDim and a selected grid row. A custom list needs at least one item,
        /// favourites always pass, and any other source fails.
        /// </summary>
        private bool CanExecute()
        {
            if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.StarSubsetByID)
            {
                if (SelectedStarSubset == null)
                {
                    return false;
                }

                return SelectedStarSubset?.SubsetElements?.Count > 0;
            }

            if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.StarDimByCaption)
            {
                if (SelectedStarDim == null)
                {
                    return false;
                }

                return CtlDataGrid.SelectedIndex >= 0;
            }

            if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.CustomList)
            {
                return CustomList.Count > 0;
            }

            return _presItemInfos.ItemSource == PresItemInfos.EItemSource.FromFavorits;
        }//CanExecute

        /// <summary>
        /// Brings the selected row into view after a preselection, both from the Loaded handler and
        /// from the Set methods once the grid is loaded.
        /// </summary>
        private void ScrollSelectedRowIntoView()
        {
            if (CtlDataGrid.SelectedIndex > -1)
            {
                if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.StarSubsetByID)
                {
                    // SelectedItem is set from the full cached list at SelectedIndex, the same
                    // index the Set methods just chose.
                    CtlDataGrid.SelectedItem = StarSubsets[CtlDataGrid.SelectedIndex];
                }
                else if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.StarDimByCaption)
                {
                    CtlDataGrid.SelectedItem = StarDims[CtlDataGrid.SelectedIndex];
                }

                try
                {
                    // Scrolls to SelectedIndex + 1 and then + 2, so with row 4 selected it scrolls
                    // to 5 and then 6. Any exception from scrolling is swallowed.
                    CtlDataGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(CtlDataGrid.SelectedIndex + 1, 0));
                    CtlDataGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(CtlDataGrid.SelectedIndex + 2, 0));
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        } //ScrollSelectionIntoView

        #region Execute
        /// <summary>
        /// Builds the result in _basisObj from the active source and returns that object. Each
        /// branch assigns a fresh ItemInfos, so settings of the old one that aren't set again are
        /// dropped. Custom and favourites write every list item, not just a selected one.
        /// Dimensions and subsets take the selected object plus the key/alias number.
        /// </summary>
        public ItemsBasisObj GetData()
        {
            if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.CustomList)
            {
                _basisObj.ItemInfos = new PresItemInfos()
                {
                    ItemSource = PresItemInfos.EItemSource.CustomList
                };
                _basisObj.ItemInfos.ItemList = new List<string>();

                // Elements follow the list order, so element captions match ItemList one to one.
                _basisObj.StarDim = new StarDim();
                _basisObj.StarDim.Elements = new List<StarElement>();
                foreach (var il in CustomList)
                {
                    _basisObj.ItemInfos.ItemList.Add(il.Name);

                    _basisObj.StarDim.Elements.Add(
                        new StarElement()
                        {
                            Caption = il.Name
                        }
                    );
                }
            }
            else if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.StarDimByCaption)
            {
                _basisObj.StarDim = SelectedStarDim;

                _basisObj.ItemInfos = new PresItemInfos()
                {
                    DimId = _basisObj.StarDim.DimId.Clone(),
                    ItemSource = PresItemInfos.EItemSource.StarDimByCaption,
                    NeedsKeys = QueryHelperStaticMethods.NeedsKeys,
                    ResultingDim = _basisObj.StarDim
                };

                // Called after the new ItemInfos is assigned, so the key/alias number lands in the
                // result and not in the discarded object.
                GetKeyOrAlias();
            }
            else if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.StarSubsetByID)
            {
                _basisObj.ItemInfos = new PresItemInfos()
                {
                    ItemSource = PresItemInfos.EItemSource.StarSubsetByID,
                    SubsetID = SelectedStarSubsetID,
                    ResultingDim = SelectedStarSubset,
                    NeedsKeys = QueryHelperStaticMethods.NeedsKeys
                };

                GetKeyOrAlias();
                // The selected StarSubset is stored as the item's StarDim; NeedsKeys is read from
                // QueryHelperStaticMethods at the moment GetData runs.
                _basisObj.StarDim = SelectedStarSubset;

                if (_basisObj.StarDim != null)
                {
                    _basisObj.ItemInfos.DimId = _basisObj.StarDim.DimId.Clone();
                    // A subset whose Elements are null, for example after btnEdit_Click cleared
                    // them, gets its elements from the server, and the returned object replaces
                    // StarDim as a StarSubset.
                    if (_basisObj.StarDim.Elements == null)
                    {
                        _basisObj.StarDim =
                            (StarSubset)_starMainPage.WcfServerFunctions.CallGetElements(
                                _basisObj.StarDim,
                                _basisObj.ItemInfos);
                    }
                }
            }
            else if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.FromFavorits)
            {
                _basisObj.ItemInfos = new PresItemInfos()
                {
                    ItemSource = PresItemInfos.EItemSource.FromFavorits
                };
                _basisObj.StarDim = new StarDim();
                _basisObj.ItemInfos.ItemList = new List<string>();

                _basisObj.StarDim.Elements = new List<StarElement>();

                // Captions join name and alias as "name : alias", so "Sales" with alias "Q1"
                // becomes "Sales : Q1" and one without alias "Sales : ", while ItemList gets the
                // names alone.
                foreach (var il in FavoritenList)
                {
                    _basisObj.ItemInfos.ItemList.Add(il.Name);

                    _basisObj.StarDim.Elements.Add(
                        new StarElement()
                        {
                            Caption = il.Name + " : " + il.Alias
                        }
                    );
                }
            }

            return _basisObj;
        }//GetData
        #endregion

        #region Buttons
        /// <summary>
        /// Switches the source. It marks the clicked button, clears the other three, sets the title
        /// and ItemSource, then rebinds the grid and the key/alias controls. ItemSource has to be
        /// set before the Set method, because SetStarSubsets and SetButtonsVisibility branch on it.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button button)
            {
                button.Background = Brushes.LightBlue;

                if (button == BtnDims)
                {
                    // The title format receives the item type's first enum name and the localized
                    // name of the chosen source.
                    tbTitle.Text = string.Format(
                        "FillObjectWithDimsOrSubs".GetLocalized(),
                        CalvoVia.Functions.EnumUtils.FirstName(_basisObj.ObjectType),
                        "TreeItemDimension".GetLocalized()
                    );
                    BtnSubs.Background = BtnCustom.Background = BtnFavotites.Background = Brushes.Transparent;
                    _presItemInfos.ItemSource = PresItemInfos.EItemSource.StarDimByCaption;

                    SetStarDims();
                    FillKeyOrAlias(true);
                    TbFilter.ToolTip = $"Dimensions: {StarDims.Count}";
                }
                else if (button == BtnSubs)
                {
                    tbTitle.Text = string.Format(
                        "FillObjectWithDimsOrSubs".GetLocalized(),
                        CalvoVia.Functions.EnumUtils.FirstName(_basisObj.ObjectType),
                        "TreeItemSubset".GetLocalized());
                    BtnDims.Background = BtnCustom.Background = BtnFavotites.Background = Brushes.Transparent;
                    _presItemInfos.ItemSource = PresItemInfos.EItemSource.StarSubsetByID;

                    SetStarSubsets();
                    FillKeyOrAlias(true);
                    TbFilter.ToolTip = $"Subsets: {StarSubsets.Count}";
                }
                else if (button == BtnCustom)
                {
                    tbTitle.Text = string.Format(
                        "FillObjectWithDimsOrSubs".GetLocalized(),
                        CalvoVia.Functions.EnumUtils.FirstName(_basisObj.ObjectType),
                        "TreeItemCustom".GetLocalized());
                    BtnDims.Background = BtnSubs.Background = BtnFavotites.Background = Brushes.Transparent;
                    _presItemInfos.ItemSource = PresItemInfos.EItemSource.CustomList;

                    SetCustomList();
                    FillKeyOrAlias(false);
                    // The tooltip counts the custom items, which aren't filtered by
                    // TbFilter_TextChanged.
                    TbFilter.ToolTip = $"Customs: {CustomList.Count}";
                }
                else if (button == BtnFavotites)
                {
                    tbTitle.Text = string.Format(
                        "FillObjectWithDimsOrSubs".GetLocalized(),
                        CalvoVia.Functions.EnumUtils.FirstName(_basisObj.ObjectType),
                        "TreeItemFavorites".GetLocalized());
                    // Favourites get no count tooltip and, like custom items, are not filtered.
                    TbFilter.ToolTip = string.Empty;
                    BtnDims.Background = BtnSubs.Background = BtnCustom.Background = Brushes.Transparent;
                    _presItemInfos.ItemSource = PresItemInfos.EItemSource.FromFavorits;

                    SetFavoritenList();
                    FillKeyOrAlias(false);
                }

                // Runs for every button, so the list buttons always match the new source.
                SetButtonsVisibility();
            } //sender
        } //Button_Click

        #endregion Buttons

        #region CustomList

        /// <summary>
        /// Enables the list buttons for the active source and shows or hides the magnifier
        /// checkbox.
        /// </summary>
        private void SetButtonsVisibility()
        {
            if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.CustomList)
            {
                // Custom mode: add is always on, edit and delete need a selection, up is on unless
                // the first row is selected and down unless the last is. Example: with three items
                // and row 2 selected, only up is enabled.
                btnUp.IsEnabled = btnDown.IsEnabled = btnEdit.IsEnabled = btnDelete.IsEnabled = false;
                spButtons.IsEnabled = btnAdd.IsEnabled = true;

                if (CtlDataGrid.SelectedIndex >= 0)
                {
                    btnDelete.IsEnabled = btnEdit.IsEnabled = true;

                    if (CtlDataGrid.SelectedIndex > 0)
                    {
                        btnUp.IsEnabled = true;
                    }

                    if (CtlDataGrid.SelectedIndex < CustomList.Count-1)
                    {
                        btnDown.IsEnabled = true;
                    }
                }

                CbShowMagnifier.Visibility = Visibility.Hidden;
            }
            else if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.StarSubsetByID)
            {
                // Subset mode: add is always on and moving is off; delete needs a selection, and
                // edit also needs the selected subset to have allowed views.
                spButtons.IsEnabled = btnAdd.IsEnabled = true;
                btnUp.IsEnabled = btnDown.IsEnabled = false;

                btnEdit.IsEnabled = CtlDataGrid.SelectedIndex >= 0 &&
                    SelectedStarSubset?.AllAllowedViews.Count > 0;

                btnDelete.IsEnabled = CtlDataGrid.SelectedIndex >= 0;

                // The magnifier checkbox is visible only for ComboBox items and only in dimension
                // or subset mode.
                if (BasisObj.ObjectType == ComboBaseObj.EObjectType.ComboBox)
                {
                    CbShowMagnifier.Visibility = Visibility.Visible;
                }
            }
            else if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.StarDimByCaption)
            {
                // Only the panel is disabled; the individual buttons keep the IsEnabled values of
                // the previous mode.
                spButtons.IsEnabled = false;

                if (BasisObj.ObjectType == ComboBaseObj.EObjectType.ComboBox)
                {
                    CbShowMagnifier.Visibility = Visibility.Visible;
                }
            }
            else if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.FromFavorits)
            {
                spButtons.IsEnabled = false;
                CbShowMagnifier.Visibility = Visibility.Hidden;
            }
        } //SetButtonsVisibility

        /// <summary>
        /// Swaps the selected custom item with the one above and keeps it selected. It relies on
        /// SetButtonsVisibility disabling this button on the first row, where i - 1 would be -1.
        /// </summary>
        private void BtnUp_Click(object sender, RoutedEventArgs e)
        {
            if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.CustomList)
            {
                if (CtlDataGrid.SelectedItem is CustomItemClass)
                {
                    var i = CtlDataGrid.SelectedIndex;
                    var customItemClass = CustomList[i];
                    CustomList[i] = CustomList[i - 1];
                    CustomList[i - 1] = customItemClass;
                    // Rebinding shows the new order, and SelectedIndex is then set to follow the
                    // moved item.
                    SetCustomList();
                    CtlDataGrid.SelectedIndex = i - 1;
                }
            }
        }//BtnUp_Click

        /// <summary>
        /// Mirror of BtnUp_Click, swapping with the row below; on the last row the button is
        /// disabled.
        /// </summary>
        private void BtnDown_Click(object sender, RoutedEventArgs e)
        {
            if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.CustomList)
            {
                var i = CtlDataGrid.SelectedIndex;
                CustomItemClass customItemClass = CustomList[i];
                CustomList[i] = CustomList[i + 1];
                CustomList[i + 1] = customItemClass;
                SetCustomList();
                CtlDataGrid.SelectedIndex = i + 1;
            }
        }//BtnDown_Click

        /// <summary>
        /// Renames a custom item, or edits a subset's elements in the subset dialog and saves the
        /// subset to the server.
        /// </summary>
        async private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.CustomList)
            {
                var customItemClass = CtlDataGrid.SelectedItem as CustomItemClass;

                var addOrRename = new SimpleAddOrRename("RenameCustomItem");
                // The rename dialog gets every current name, the edited one included, and starts
                // with the current name.
                var names = CustomList.Select(itemClass => itemClass.Name).ToList();
                addOrRename.SetData(names, 0);
                addOrRename.Init(customItemClass.Name, false, null);

                var dialogResult =
                    await _dialogService.ShowDialogWithResultAsync(
                        new DialogPar()
                        {
                            Content = addOrRename,
                            Width = 500,
                            DialogType = DialogType.OkCancel,
                            IsOkButtonDefault = true,
                            CanExecuteOkFunc = addOrRename.CanExecuteOkFunc
                        }
                    );
                if (dialogResult == DialogResult.Ok)
                {
                    // Only Ok changes the name; the list is rebound and the row reselected either
                    // way.
                    customItemClass.Name = addOrRename.GetData();
                }

                var i = CtlDataGrid.SelectedIndex;
                SetCustomList();
                CtlDataGrid.SelectedIndex = i;
            }
            else if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.StarSubsetByID)
            {
                var starSubset = CtlDataGrid.SelectedItem as StarSubset;

                if (starSubset != null)
                {
                    var subsetName = starSubset.Caption;

                    // The subset's dimension is looked up by DimId in the metadata; if it isn't
                    // found, the edit ends without a message.
                    var subsetStarDim = _starMainPage.MetaData.Dims.GetDimByDimId(starSubset.DimId);
                    if (subsetStarDim == null)
                    {
                        return;
                    }

                    ISubsetDialog lcSubsetLevelControl = null;
                    // The subset dialog is resolved inside _dispatcher.Run and checked for null
                    // afterwards, throwing if nothing was resolved.
                    _dispatcher.Run(
                        () =>
                        {
                            lcSubsetLevelControl = StaticInstances.Container.Resolve<ISubsetDialog>();
                        }
                    );
                    if (lcSubsetLevelControl == null)
                    {
                        throw new Exception("developer error");
                    }

                    lcSubsetLevelControl.HideLevelButtons();
                    lcSubsetLevelControl.HideTopButtons();
                    lcSubsetLevelControl.SetTitleFromExtern(subsetName);
                    lcSubsetLevelControl.AllPowerResult = new AllPowerResult();

                    var lcStarDims = new StarDims
                    {
                        subsetStarDim
                    }; // need only one dim to be shown


                    StarCube lcStarCube = null;

                    // The subset is presented as a StarDimSubset over its dimension. The
                    // dimension's metadata is loaded first when its Elements are null, and the
                    // subset's element objects are copied into a new list.
                    var subsetFromStarDim = new StarDimSubset { Dim = subsetStarDim };
                    if (subsetFromStarDim.Dim.Elements == null)
                    {
                        subsetFromStarDim.Dim = await _starHelper.AssureMetaData(subsetFromStarDim.Dim);
                    }

                    subsetFromStarDim.DimId = subsetStarDim.DimId;
                    subsetFromStarDim.SubsetElements = new List<StarSubsetElement>();
                    foreach (var subsetElement in starSubset.SubsetElements)
                    {
                        subsetFromStarDim.SubsetElements.Add(subsetElement);
                    }

                    // Init receives the single-dimension list and the existing selection as its
                    // last argument; BtnAdd_Click passes true before a null there instead.
                    await lcSubsetLevelControl.Init(
                        lcStarCube,
                        _queryHelper,
                        false,
                        _starHelper,
                        lcStarDims,
                        lcSubsetLevelControl.AllPowerResult,
                        AxisType.Row,
                        false,
                        false,
                        subsetFromStarDim);

                    var dialogResult =
                        await _dialogService.ShowDialogWithResultAsync(
                            new DialogPar()
                            {
                                Content = lcSubsetLevelControl,
                                Width = 1000,
                                Height = 600,
                                DialogType = DialogType.OkCancel,
                                CanResize = false,
                                CanMaximize = false
                            }
                        );

                    if (dialogResult == DialogResult.Ok)
                    {
                        // Only the first returned subset is used. Its elements are stamped with
                        // this subset's DimId, Stamp gets a new GUID, and Elements are cleared so
                        // GetData loads the elements from the server again.
                        var subsets = await lcSubsetLevelControl.GetStarDimSubsets();
                        if (subsets?.Subsets?.Count > 0)
                        {
                            starSubset.SubsetElements = subsets.Subsets[0].SubsetElements;

                            foreach (var subsetElement in starSubset.SubsetElements)
                            {
                                subsetElement.DimId = starSubset.DimId;
                            }

                            starSubset.Stamp = Guid.NewGuid().ToString();
                            starSubset.Elements = null;
                        }

                        // The subset is saved whenever the dialog ended with Ok, even if no subset
                        // came back and the elements stayed as they were.
                        var saveList = new List<SaveStarLight>();

                        var save = new SaveStarLight();
                        save.SaveType = SaveStarLight.ESaveType.Subset;
                        save.Subset = starSubset;
                        saveList.Add(save);

                        // The wait cursor and the disabled control cover the save and the metadata
                        // refresh, and are reset after FillStarSubsets.
                        Mouse.OverrideCursor = Cursors.Wait;
                        IsEnabled = false;
                        await _starMainPage.WcfServerFunctions.CallSaveStarLight(saveList);

                        SelectedStarSubset = starSubset;

                        // A failed metadata refresh is only logged; FillStarSubsets then rebuilds
                        // from whatever MetaData.Subsets still holds.
                        try
                        {
                            await _starMainPage.WcfConnector.GetExtendedUserInfos(
                                _starMainPage,
                                _starMainPage.StarSettings.UserSettings.SelectedLoginLanguages);
                            _starMainPage.MetaData.Subsets = _starMainPage.WcfConnector.ExtendedUserInfos.MetaData.Subsets;
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError($"GetExtendedUserInfos from DeleteSubset failed. Reason: {ex}");
                        }

                        FillStarSubsets();
                        Mouse.OverrideCursor = null;
                        IsEnabled = true;

                    } // if user doesn't abort
                }
            }
        }//btnEdit_Click

        /// <summary>
        /// Adds a custom item, or creates a new subset on the server through a naming dialog and an
        /// element dialog.
        /// </summary>
        async private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.CustomList)
            {
                var addOrRename = new SimpleAddOrRename("AddNewCustomItem");
                addOrRename.Init("", false, null);
                // names is taken before the new item is added, so names.Count is the new item's
                // index: with three items, the new one is selected at index 3.
                var names = CustomList.Select(itemClass => itemClass.Name).ToList();
                addOrRename.SetData(names, 0);

                var dialogResult =
                    await _dialogService.ShowDialogWithResultAsync(
                        new DialogPar()
                        {
                            Content = addOrRename,
                            Width = 500,
                            DialogType = DialogType.OkCancel,
                            IsOkButtonDefault = true,
                            CanExecuteOkFunc = addOrRename.CanExecuteOkFunc
                        }
                    );

                if (dialogResult == DialogResult.Ok)
                {
                    var name = addOrRename.GetData();
                    var customItemClass = new CustomItemClass
                    {
                        Name = name
                    };
                    CustomList.Add(customItemClass);
                    SetCustomList();
                    CtlDataGrid.SelectedIndex = names.Count;
                }
            }
            else if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.StarSubsetByID)
            {
                // The first dialog names the subset and picks its dimension; it gets the existing
                // captions, the dimensions and whether more than one database exists.
                var dialog = new SubsetAddOrRename();
                dialog.Init("");
                dialog.SetData(SubsetsCaptions, _starMainPage.MetaData.Dims, null,
                    _starMainPage.MetaData.Databases.Count > 1);

                var dialogResult =
                    await _dialogService.ShowDialogWithResultAsync(
                        new DialogPar()
                        {
                            Content = dialog,
                            Width = 600,
                            Height = 600,
                            CanDownSize = false,
                            CanMaximize = false,
                            DialogType = DialogType.OkCancel,
                            CanExecuteOkFunc = dialog.CanExecuteOkFunc
                        }
                    );

                if (dialogResult == DialogResult.Ok)
                {
                    var newSubsetName = dialog.SubsetName;

                    var newSubsetDim = dialog.SelectedItem;

                    ISubsetDialog lcSubsetLevelControl = null;

                    _dispatcher.Run(
                        () =>
                        {
                            lcSubsetLevelControl = StaticInstances.Container.Resolve<ISubsetDialog>();
                        }
                    );
                    if (lcSubsetLevelControl == null)
                    {
                        throw new Exception("developer error");
                    }

                    lcSubsetLevelControl.HideLevelButtons();
                    lcSubsetLevelControl.HideTopButtons();
                    lcSubsetLevelControl.SetTitleFromExtern(newSubsetName);
                    lcSubsetLevelControl.AllPowerResult = new AllPowerResult();

                    var lcStarDims = new StarDims
                    {
                        newSubsetDim
                    }; // need only one dim to be shown

                    StarCube lcStarCube = null;

                    // The new subset starts without a selection, and the dimension list holds only
                    // the chosen dimension.
                    await lcSubsetLevelControl.Init(
                        lcStarCube,
                        _queryHelper,
                        false,
                        _starHelper,
                        lcStarDims,
                        lcSubsetLevelControl.AllPowerResult,
                        AxisType.Row,
                        false,
                        true,
                        null);

                    dialogResult =
                        await _dialogService.ShowDialogWithResultAsync(
                            new DialogPar()
                            {
                                Content = lcSubsetLevelControl,
                                Width = 1000,
                                Height = 600,
                                DialogType = DialogType.OkCancel,
                                CanResize = false,
                                CanMaximize = false
                            }
                        );

                    if (dialogResult == DialogResult.Ok)
                    {
                        var subset = new StarSubset
                        {
                            DimId = newSubsetDim.DimId
                        }; // store the subset elements locally
                        subset.DimId.ViewId = newSubsetDim.DimId.ViewId;
                        // The new subset is assigned the group "SyreVoGlobal".
                        subset.GroupID = "SyreVoGlobal";
                        subset.IsNewSubset = true;
                        subset.NewSubsetName = newSubsetName;

                        // As in btnEdit_Click, only the first returned subset's elements are kept
                        // and restamped, and cleared Elements make GetData fetch them later.
                        var subsets = await lcSubsetLevelControl.GetStarDimSubsets();
                        if (subsets?.Subsets?.Count > 0)
                        {
                            subset.SubsetElements = subsets.Subsets[0].SubsetElements;

                            foreach (var subsetElement in subset.SubsetElements)
                            {
                                subsetElement.DimId = subset.DimId;
                            }

                            subset.Stamp = Guid.NewGuid().ToString();
                            subset.Elements = null;
                        }

                        // The subset is first saved as NewSubset, with its name passed alongside.
                        var saveList = new List<SaveStarLight>
                        {
                            new SaveStarLight()
                            {
                                SaveType = SaveStarLight.ESaveType.NewSubset,
                                Subset = subset,
                                Name = newSubsetName
                            }
                        };

                        Mouse.OverrideCursor = Cursors.Wait;
                        IsEnabled = false;
                        await _starMainPage.WcfServerFunctions.CallSaveStarLight(saveList);

                        if (_starMainPage.LastServerResult != EServerResult.Ok)
                        {
                            var msg =
                                $"Saving subset failed (ButtonNewSubsetClick). Reason: '{CalvoVia.Functions.EnumUtils.FirstName(_starMainPage.LastServerResult)}'";
                            // The error dialog is not awaited, so the cursor and enabled state are
                            // restored while it is still open.
                            _dialogService.ShowDialogWithResultAsync(
                                new DialogPar()
                                {
                                    Content = msg,
                                    Width = 500,
                                    DialogType = DialogType.Ok,
                                    DialogIcon = DialogIcon.Error,
                                    CanResize = false
                                }
                            );
                        }
                        else
                        {
                            // On success, the server's StringResult with every "!" removed becomes
                            // the new subset's ID. Example: "!S17" becomes "S17". The subset is
                            // then saved a second time as Subset, carrying that ID and its
                            // captions.
                            if (!string.IsNullOrEmpty(_starMainPage.LastServerData.StringResult))
                            {
                                SelectedStarSubsetID = _starMainPage.LastServerData.StringResult.Replace("!", "");
                                subset.AllAllowedViews = newSubsetDim.AllAllowedViews;
                                subset.SubsetID = SelectedStarSubsetID;
                                subset.Caption = newSubsetName;
                                subset.SubsetCaption = newSubsetName;

                                saveList = new List<SaveStarLight>
                                {
                                    new SaveStarLight()
                                    {
                                        SaveType = SaveStarLight.ESaveType.Subset,
                                        Subset = subset,
                                        Name = newSubsetName
                                    }
                                };
                                await _starMainPage.WcfServerFunctions.CallSaveStarLight(saveList);

                                SelectedStarSubset = subset;
                            }
                            try
                            {
                                await _starMainPage.WcfConnector.GetExtendedUserInfos(
                                    _starMainPage,
                                    _starMainPage.StarSettings.UserSettings.SelectedLoginLanguages);
                                _starMainPage.MetaData.Subsets = _starMainPage.WcfConnector.ExtendedUserInfos.MetaData.Subsets;
                            }
                            catch (Exception ex)
                            {
                                Logger.LogError($"GetExtendedUserInfos from AddSubset failed. Reason: {ex}");
                            }

                            // Clearing StarSubsets makes SetStarSubsets rebuild from the refreshed
                            // metadata and reselect the row by SelectedStarSubsetID.
                            StarSubsets = null;
                            SelectedStarSubset = null;
                            SetStarSubsets();
                        }

                        // Reached on both the failure and the success path, so the control is
                        // re-enabled after either.
                        Mouse.OverrideCursor = null;
                        IsEnabled = true;
                    } // if user didn't cancel
                }
            }
        }//BtnAdd_Click

        /// <summary>
        /// Removes a custom item locally, or deletes the selected subset on the server after a
        /// Yes/No question and rebuilds the subset list.
        /// </summary>
        async private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.CustomList)
            {
                var customItemClass = CtlDataGrid.SelectedItem as CustomItemClass;
                if (customItemClass != null)
                {
                    // Removes this instance from the list; no row is reselected afterwards.
                    CustomList.Remove(customItemClass);
                    SetCustomList();
                }
            }
            else if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.StarSubsetByID)
            {
                var starSubset = CtlDataGrid.SelectedItem as StarSubset;
                if (starSubset != null)
                {
                    var msg = string.Format("DeleteSubset".GetLocalized(), starSubset.Caption);
                    var result = await _dialogService.ShowDialogWithResultAsync(
                        new DialogPar()
                        {
                            Content = msg,
                            Width = 500,
                            DialogType = DialogType.YesNo,
                            DialogIcon = DialogIcon.Question,
                            CanResize = false
                        }
                    );
                    if (result == DialogResult.Ok)
                    {
                        IsEnabled = false;
                        Mouse.OverrideCursor = Cursors.Wait;
                        await DeleteSubsetAsync(starSubset);
                        // The selection is cleared and the cache dropped before rebinding, so the
                        // deleted subset is neither shown nor kept as SelectedStarSubset.
                        CtlDataGrid.SelectedIndex = -1;
                        StarSubsets = null;
                        SelectedStarSubset = null;
                        SetStarSubsets();
                        IsEnabled = true;
                        Mouse.OverrideCursor = null;
                    }
                }
            }
        }//BtnDelete_Click

        /// <summary>
        /// Sends a DeleteSubset save for the subset, named by its caption. A failed result is shown
        /// without waiting for the dialog, with its own text when the server reports the subset as
        /// still referenced. On success, the subset metadata is fetched again only when the server
        /// returned no StringResult.
        /// </summary>
        async private Task DeleteSubsetAsync(StarSubset starSubset)
        {
            if (starSubset != null)
            {
                var saveList = new List<SaveStarLight>();

                var save = new SaveStarLight();
                save.SaveType = SaveStarLight.ESaveType.DeleteSubset;
                save.Subset = starSubset;
                save.Name = starSubset.Caption;
                saveList.Add(save);

                await _starMainPage.WcfServerFunctions.CallSaveStarLight(saveList);

                if (_starMainPage.LastServerResult != EServerResult.Ok)
                {
                    string msg;
                    if (_starMainPage.LastServerResult == EServerResult.SubsetIsReferenced)
                    {
                        msg = "DeletingReferencedSubset".GetLocalized();
                    }
                    else
                    {
                        msg = string.Format("DeletingSubsetFailed".GetLocalized(), CalvoVia.Functions.EnumUtils.FirstName(_starMainPage.LastServerResult));
                    }

                    _dialogService.ShowDialogWithResultAsync(
                        new DialogPar()
                        {
                            Content = msg,
                            Width = 500,
                            DialogType = DialogType.Ok,
                            CanResize = false
                        }
                    );
                }
                else
                {
                    if (string.IsNullOrEmpty(_starMainPage.LastServerData?.StringResult))
                    {
                        try
                        {
                            await _starMainPage.WcfConnector.GetExtendedUserInfos(_starMainPage, _starMainPage.StarSettings.UserSettings.SelectedLoginLanguages);
                            _starMainPage.MetaData.Subsets =
                                    _starMainPage.WcfConnector.ExtendedUserInfos.MetaData.Subsets;
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError($"GetExtendedUserInfos from DeleteSubset failed. Reason: {ex}");
                        }
                    }
                }
            }
        }//DeleteSubsetAsync
        #endregion custom

        #region CtlEvents
        /// <summary>
        /// Keeps the selected source object in step with the grid; in subset mode it stores both
        /// the object and its ID for later reselection.
        /// </summary>
        private async void CtlDataGrid_SelectionChanged(object sender, Syncfusion.UI.Xaml.Grid.GridSelectionChangedEventArgs e)
        {
            if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.StarSubsetByID)
            {
                var starSubset = CtlDataGrid.SelectedItem as StarSubset;
                if (starSubset != null)
                {
                    SelectedStarSubsetID = starSubset.SubsetID;
                    SelectedStarSubset = starSubset;
                }
            }
            else if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.StarDimByCaption)
            {
                var starDim = CtlDataGrid.SelectedItem as StarDim;
                if (starDim != null)
                {
                    // A dimension without Elements gets its metadata loaded first, under a wait
                    // cursor, and the loaded object replaces the row's object as SelectedStarDim.
                    if (starDim.Elements == null)
                    {
                        var pickedRow = starDim;
                        Mouse.OverrideCursor = Cursors.Wait;
                        starDim = await _wcfConnector.StarHelper.AssureMetaData(starDim);
                        Mouse.OverrideCursor = null;
                        // If the user picked another row during the load, this result is dropped
                        // and the handler returns before updating the buttons, leaving that to the
                        // newer selection's handler.
                        if (!ReferenceEquals(CtlDataGrid.SelectedItem, pickedRow))
                        {
                            return;
                        }
                    }
                    SelectedStarDim = starDim;
                }
            }

            SetButtonsVisibility();
        }//CtlDataGrid_SelectionChanged

        /// <summary>
        /// Subset tooltips show the caption and element count. Dimension tooltips show an empty
        /// count, as in "Dimension: Region / '()'", while the dimension's Elements are not loaded.
        /// </summary>
        private void CtlDataGrid_ToolTipOpening(object sender, Syncfusion.UI.Xaml.Grid.GridCellToolTipOpeningEventArgs e)
        {
            if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.StarSubsetByID)
            {
                if (e.Record is StarSubset starSubset)
                {
                    ToolTip toolTip = e.ToolTip;
                    toolTip.Content = $"Subset: {starSubset.Caption} / '({starSubset.SubsetElements.Count})'";
                }
            }
            else if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.StarDimByCaption)
            {
                if (e.Record is StarDim starDim)
                {
                    ToolTip toolTip = e.ToolTip;
                    toolTip.Content =
                        $"Dimension: {starDim.Caption} / '({starDim.Elements?.Count})'";
                }
            }
        } //CtlDataGrid_ToolTipOpening

        /// <summary>
        /// Filters dimensions or subsets by caption once typing pauses. Each keystroke starts a
        /// call that waits in CheckFinishedTyping, and only the call whose text is still current
        /// continues; typing "re" quickly drops the call for "r" and filters for "RE". Custom and
        /// favourites are not filtered.
        /// </summary>
        async private void TbFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (await CheckFinishedTyping())
            {
                return;
            }

            if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.StarSubsetByID)
            {
                // The selection is cleared before rebinding, because a row index from the previous
                // list doesn't point at the same item in the filtered one.
                CtlDataGrid.SelectedIndex = -1;
                CtlDataGrid.ItemsSource = null;
                // An empty box restores the full cached list and its count.
                if (TbFilter.Text.Length == 0)
                {
                    CtlDataGrid.ItemsSource = null;
                    CtlDataGrid.ItemsSource = StarSubsets;
                    TbFilter.ToolTip = $"Subsets: {StarSubsets.Count}";
                    return;
                }

                var filter = TbFilter.Text.ToUpper();
                // Case-insensitive substring match on the upper-cased caption; the filtered result
                // is a new list, so the cached StarSubsets keeps every subset.
                var filteredSubsets =  StarSubsets.Where(starSubset => starSubset.Caption.ToUpper().Contains(filter)).ToList();
                CtlDataGrid.ItemsSource = null;
                CtlDataGrid.ItemsSource = filteredSubsets;
                var fs = "FoundElements".GetLocalized();
                // FoundElements is formatted with the matched count first and the total second.
                TbFilter.ToolTip = string.Format(fs, filteredSubsets.Count, StarSubsets.Count);
            }
            else if (_presItemInfos.ItemSource == PresItemInfos.EItemSource.StarDimByCaption)
            {
                CtlDataGrid.SelectedIndex = -1;
                CtlDataGrid.ItemsSource = null;
                if (TbFilter.Text.Length == 0)
                {
                    CtlDataGrid.ItemsSource = null;
                    CtlDataGrid.ItemsSource = StarDims;

                    TbFilter.ToolTip = $"Dimensions: {StarDims.Count}";
                    return;
                }

                var filter = TbFilter.Text.ToUpper();
                var filteredDims = StarDims.Where(starDim => starDim.Caption.ToUpper().Contains(filter)).ToList();
                CtlDataGrid.ItemsSource = null;
                CtlDataGrid.ItemsSource = filteredDims;
                var fs = "FoundElements".GetLocalized();
                TbFilter.ToolTip = string.Format(fs, filteredDims.Count, StarDims.Count);
            }
        } //TbFilter_TextChanged

        /// <summary>
        /// Maps the source combo onto the four buttons by raising their Click event, so the same
        /// Button_Click path runs: 0 dimensions, 1 subsets, 2 custom, 3 favourites. The filter is
        /// cleared first; if it held text, this starts TbFilter_TextChanged, which after its delay
        /// acts on whichever source is active by then.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                TbFilter.Text = string.Empty;

                if (comboBox.SelectedIndex == 0)
                {
                    BtnDims.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, BtnDims));
                }
                else if (comboBox.SelectedIndex == 1)
                {
                    BtnSubs.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, BtnSubs));
                }
                else if (comboBox.SelectedIndex == 2)
                {
                    BtnCustom.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, BtnCustom));
                }
                else if (comboBox.SelectedIndex == 3)
                {
                    BtnFavotites.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, BtnFavotites));
                }

                CtlDataGrid.Focus();
            }
        } //ComboBox_SelectionChanged



        /// <summary>
        /// Writes the choice into the stored copy's ShowElementsButton; the cast holds because the
        /// checkbox is only made visible for ComboBox items.
        /// </summary>
        private void CbShowMagnifier_Checked(object sender, RoutedEventArgs e)
        {
            ((ComboBaseObj)BasisObj).ShowElementsButton = true;
        }

        private void CbShowMagnifier_Unchecked(object sender, RoutedEventArgs e)
        {
            ((ComboBaseObj)BasisObj).ShowElementsButton = false;
        }

        /// <summary>
        /// A double-click accepts the dialog only when the current source gives a usable result.
        /// </summary>
        private void CtlDataGrid_CellDoubleTapped(object sender, Syncfusion.UI.Xaml.Grid.GridCellDoubleTappedEventArgs e)
        {
            if (CanExecute())
            {
                InvokeCloseControl?.Invoke(this, DialogResult.Ok);
            }
        }

        #endregion CtlEvents
        #region HelperMethods
        /// <summary>
        /// Returns true when the filter text changed during the 500 ms wait, meaning a newer
        /// keystroke's call will do the filtering.
        /// </summary>
        private async Task<bool> CheckFinishedTyping()
        {
            var keep = TbFilter.Text;
            await Task.Delay(500);
            if (keep != TbFilter.Text)
            {
                return true;
            }

            return false;
        } // CheckFinishedTyping

        /// <summary>
        /// Switches between the key and alias number boxes by the chosen item's Tag. GetKeyOrAlias
        /// and FillKeyOrAlias use SelectedIndex instead, so the Key item has to stay at index 0 and
        /// Alias at index 1.
        /// </summary>
        private void ComboAliasOrKeys_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems != null)
            {
                if (e.AddedItems[0] is ComboBoxItem item)
                {
                    if (item.Tag.Equals("Key"))
                    {
                        NupdAlias.Visibility = Visibility.Hidden;
                        NupdKey.Visibility = Visibility.Visible;
                    }
                    else if (item.Tag.Equals("Alias"))
                    {
                        NupdAlias.Visibility = Visibility.Visible;
                        NupdKey.Visibility = Visibility.Hidden;

                    }
                }
            }
        }
        #endregion  //HelperMethods
    }// class
}// namespace
#pragma warning restore CS4014 // Da dieser Aufruf nicht abgewartet wird, wird die Ausführung der aktuellen Methode fortgesetzt, bevor der Aufruf abgeschlossen ist
