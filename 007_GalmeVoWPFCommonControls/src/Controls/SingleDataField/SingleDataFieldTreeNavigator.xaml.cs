/*
 * Shows the settings for one data cell as a tree navigator of sections beside a content area, and
 * builds the settings view for whichever section is selected. It runs in one of two modes fixed by
 * the constructor. In grid mode it works on a table definition and a row/column position. In tile
 * mode it works on a single StarDataCell. Each time the selection changes, the view being left is
 * flushed back first, through UpdateSettingsFromTheContent. Only then is the next view resolved
 * from the Unity container, given its data, initialized and placed in CtlOptionsDetails.
 * UpdateOptions runs the same flush on demand.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.CommonControls.Models;
using GalmeVo.WPF.Localization;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Data;
using Unity;

namespace GalmeVo.WPF.CommonControls.Controls.SingleDataField
{
    /// <summary>
    /// Interaction logic for SingleDataFieldTreeNavigator.xaml
    /// </summary>
    public partial class SingleDataFieldTreeNavigator : UserControl, IDisposable, ICanSetUsedTemplateCaption
    {
        #region Constructor

        private readonly IUnityContainer _container;

        private readonly IStarHelper starHelper;

        private readonly IDispatcherHelper _dispatcher;

        private bool useTileControl;
        private StarDataCell starDataCellTileControl;

        /// <summary>
        /// Grid-mode constructor. The fields are assigned before InitializeComponent, and Localize
        /// runs before InitializeTreeNavigator. That order is needed because the navigator setup
        /// reads AllPowerResult, rowIndex and columnIndex, and takes its entry headers from the
        /// localized strings.
        /// </summary>
        public SingleDataFieldTreeNavigator(AllPowerResult pmAllPowerResult, StarDims pmStarDims, int _rowIndex, int _columnIndex, IStarHelper _starHelper)
        {
            useTileControl = false;
            this.TableDef = pmAllPowerResult.TableDef;
            _container = CommonControlsStaticInstances.Container;
            this._dispatcher = _container.Resolve<IDispatcherHelper>();
            this.AllPowerResult = pmAllPowerResult;
            this.StarDims = pmStarDims;
            this.rowIndex = _rowIndex;
            this.columnIndex = _columnIndex;
            this.starHelper = _starHelper;

            this.IsRemoveButtonVisible = false;

            InitializeComponent();
            ViewModel = _container.Resolve<SingleDataFieldTreeNavigatorViewModel>();

            Localize();

            InitializeTreeNavigator();
        }

        /// <summary>
        /// Tile-mode constructor. TableDef, AllPowerResult and the row/column indices stay unset,
        /// so the grid-only paths (IdentifyCell, CreateStarDataCell, the grid header) must not run
        /// in this mode.
        /// </summary>
        public SingleDataFieldTreeNavigator(StarDataCell pmStarDataCell, StarDims pmStarDims, IStarHelper _starHelper, string pmDatabaseCaption)
        {
            useTileControl = true;
            this.starDataCellTileControl = pmStarDataCell;

            // Without a passed cell, a new empty cell is created. It is bound to the first cube in
            // the helper whose DatabaseCaption equals pmDatabaseCaption.
            if (starDataCellTileControl == null)
            {
                this.starDataCellTileControl = new StarDataCell();
                StarCube lcCube = _starHelper.AllStarCubes.FirstOrDefault(cube => cube.CubeId.DatabaseCaption == pmDatabaseCaption);
                starDataCellTileControl.CubeId = lcCube.CubeId;
            }
            _container = CommonControlsStaticInstances.Container;
            this._dispatcher = _container.Resolve<IDispatcherHelper>();

            this.StarDims = pmStarDims;
            this.starHelper = _starHelper;

            this.IsRemoveButtonVisible = false;

            InitializeComponent();
            ViewModel = _container.Resolve<SingleDataFieldTreeNavigatorViewModel>();

            Localize();

            InitializeTreeNavigator();
        }

        #endregion Constructor

        #region Public Properties

        public StarDataCell CurrentCell
        {
            get;
            private set;
        }

        /// <summary>
        /// Filled after every section switch from CurrentCell.CubeId. The Options and TrafficLight
        /// branches copy it into a cell that has no cube ID yet.
        /// </summary>
        public CubeId CurrentCube { get; set; }

        private int rowIndex;
        public int RowIndex
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }

        private int columnIndex;
        public int ColumnIndex
        {
            get { return columnIndex; }
            set { columnIndex = value; }
        }

        public bool IsRemoveButtonVisible
        {
            get;
            private set;
        }

        private StarDims starDims;
        public StarDims StarDims
        {
            get { return starDims; }
            set { starDims = value; }
        }

        private PresTableDef rtTableDef;

        /// <summary>
        /// Every assignment goes through ProtobufHelper.Clone. This includes the grid constructor
        /// and the UpdateData callback in UpdateSettingsFromTheContent.
        /// </summary>
        public PresTableDef TableDef
        {
            get { return rtTableDef; }
            set { this.rtTableDef = ProtobufHelper.Clone(value); }
        }

        private AllPowerResult rtAllPowerResult;
        public AllPowerResult AllPowerResult
        {
            get { return rtAllPowerResult; }
            set { this.rtAllPowerResult = value; }
        }

        /// <summary>
        /// Write-only. The value is kept in rtStarGenSettings and passed on only to the
        /// TrafficLight view in tile mode.
        /// </summary>
        public StarGenSettings StarGenSettings
        {
            set { this.rtStarGenSettings = value; }
        }

        public SingleDataFieldTreeNavigatorViewModel ViewModel
        {
            get;
            set;
        }

        #endregion Public Properties

        #region Private Fields

        /// <summary>
        /// These three names serve both as localization keys in Localize and as the
        /// NavigatorItemModel names compared in ProvideSettingsView and
        /// ProvideSettingsViewTileControl. Renaming one changes both uses.
        /// </summary>
        private readonly string TreeItemElementsName = "Elements";
        private readonly string TreeItemOptionsName = "Options";
        private readonly string TreeItemTrafficLightName = "TrafficLight";
        public string TreeItemElementsHeader;
        public string TreeItemOptionsHeader;
        public string TreeItemTrafficLightHeader;

        private StarGenSettings rtStarGenSettings;
        #endregion Private Fields

        #region Protected Methods

        private void Localize()
        {
            TreeItemElementsHeader = ResourceExtensions.GetLocalized(TreeItemElementsName);
            TreeItemOptionsHeader = ResourceExtensions.GetLocalized(TreeItemOptionsName);
            TreeItemTrafficLightHeader = ResourceExtensions.GetLocalized(TreeItemTrafficLightName);
        }

        private void InitializeTreeNavigator()
        {
            // Clearing first keeps a repeated call from adding the entries twice.
            ViewModel.Models.Clear();

            if (useTileControl)
            {
                SingleDataFieldHeaderTextBlock.Text = ResourceExtensions.GetLocalized("DataField");
            }
            else
            {
                SingleDataFieldHeaderTextBlock.Text = ResourceExtensions.GetLocalized("SingleDataField");
                // Divides the column index by the comparison count, as IdentifyCell does; once a
                // section is shown, the header is rewritten from the cell's captions.
                SingleDataFieldHeaderTextBlock.Text += $" [ {AllPowerResult.StarDataset.Rows[rowIndex].Caption} / {AllPowerResult.StarDataset.Cols[GetColIndexWhenComp(ColumnIndex, AllPowerResult.StarDataset.NumberComparisons)].Caption} ]";
            }

            // Binding to view model
            SingleDataFieldControlTreeNavigator.SetBinding(ItemsControl.ItemsSourceProperty, new Binding()
            {
                Source = ViewModel,
                Path = new System.Windows.PropertyPath(nameof(ViewModel.Models)),
                Mode = System.Windows.Data.BindingMode.TwoWay,
                UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
            });

            // The selected item is bound two-way, so setting ViewModel.SelectedItem at the end of
            // this method selects that entry in the navigator.
            SingleDataFieldControlTreeNavigator.SetBinding(Syncfusion.Windows.Controls.Navigation.SfTreeNavigator.SelectedItemProperty, new Binding()
            {
                Source = ViewModel,
                Path = new System.Windows.PropertyPath(nameof(ViewModel.SelectedItem)),
                Mode = System.Windows.Data.BindingMode.TwoWay,
                UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
            });

            // Eintraege im Navigator
            ViewModel.Models.Add(new NavigatorItemModel(TreeItemElementsName, TreeItemElementsHeader));
            // Elements and Options are offered in both modes. The third entry is added only in
            // tile mode, because only ProvideSettingsViewTileControl can build a TrafficLight
            // view.
            ViewModel.Models.Add(new NavigatorItemModel(TreeItemOptionsName, TreeItemOptionsHeader));

            if (useTileControl)
            {
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemTrafficLightName, TreeItemTrafficLightHeader));
            }

            // Starts on the first entry, Elements.
            ViewModel.SelectedItem = ViewModel.Models[0];
        }

        /// <summary>
        /// Saves the section being left before building the new one. In grid mode the new view is
        /// then given TableDef, so it sees the settings just written back rather than older ones.
        /// Any exception is logged and swallowed. If it is thrown before the Content assignment,
        /// the previous view stays in place.
        /// </summary>
        private void TreeNavigator_SelectionChanged(object pmSender, System.Windows.Controls.SelectionChangedEventArgs pmE)
        {
            try
            {
                // The outgoing view is flushed only when exactly one NavigatorItemModel was
                // deselected.
                if (pmE.RemovedItems.Count == 1)
                {
                    if (pmE.RemovedItems[0] is NavigatorItemModel)
                    {
                        UpdateSettingsFromTheContent();
                    }
                }

                if (pmE.AddedItems.Count == 1)
                {
                    var lcModel = pmE.AddedItems[0] as NavigatorItemModel;

                    if (lcModel != null)
                    {
                        object lcCurrentView = null;

                        // Tile-mode views get their data through properties set in
                        // ProvideSettingsViewTileControl, so they get no SetData call here.
                        if (useTileControl)
                        {
                            ProvideSettingsViewTileControl(out lcCurrentView, lcModel.Name);
                        }
                        else
                        {
                            ProvideSettingsView(out lcCurrentView, lcModel.Name);

                            if (lcCurrentView is ISettingsView<PresTableDef> lcPresTableDefView)
                            {
                                lcPresTableDefView.SetData(TableDef);
                            }

                            if (lcCurrentView is ISettingsView<AllPowerResult> lcAppResView)
                            {
                                lcAppResView.SetData(AllPowerResult);
                            }
                        }
                        // Init runs after the view has its data and before it is shown. The
                        // TrafficLight view relies on this, because its Init reads the cell and
                        // settings assigned to it.
                        if (lcCurrentView is IInitializableSettingsView lcInitView)
                        {
                            lcInitView.Init();
                        }
                        CtlOptionsDetails.Content = lcCurrentView;
                        // Records the shown cell's cube as the fallback for later sections.
                        this.CurrentCube = CurrentCell.CubeId;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Treats each run of nrComparisons consecutive grid columns as one dataset column. For
        /// example, column 7 with 3 comparisons gives 7 / 3 = 2 by integer division. With a count
        /// of 0 or 1 the index is returned unchanged.
        /// </summary>
        private static int GetColIndexWhenComp(int cindex, int nrComparisons)
        {
            if (nrComparisons > 1)
            {
                return cindex / nrComparisons;
            }
            return cindex;
        }

        /// <summary>
        /// Position of the grid column inside its comparison group, e.g. 7 % 3 = 1. A comparison
        /// count of 0 gives 0.
        /// </summary>
        private int GetStarDatasetComparisonIndex2(int pmDataGridIndex)
        {
            if (rtAllPowerResult.StarDataset.NumberComparisons == 0)
            {
                return 0;
            }
            // With a count of 1 this is always 0.
            return (pmDataGridIndex) % rtAllPowerResult.StarDataset.NumberComparisons;
        }

        /// <summary>
        /// IdentifyCell is run again on every section switch. That way the cell is looked up in the
        /// TableDef just updated by the outgoing view. The header is rewritten from that cell's
        /// captions.
        /// </summary>
        private void ProvideSettingsView(out object currentView, string lcControlName)
        {
            this.CurrentCell = IdentifyCell();

            // Anzeige Celle Spalte Zeile

            SingleDataFieldHeaderTextBlock.Text = ResourceExtensions.GetLocalized("SingleDataField");
            SingleDataFieldHeaderTextBlock.Text += $" [ {CurrentCell.RowCaption} / {CurrentCell.ColCaption} ]";

            currentView = null;
            // A name that matches no branch leaves currentView null, and the content area is then
            // emptied.
            if (lcControlName.Equals(TreeItemElementsName))
            {
                currentView = _container.Resolve<SingleDataFieldElements>();
                ((SingleDataFieldElements)currentView).AllPowerResult = rtAllPowerResult;
                ((SingleDataFieldElements)currentView).TableDef = TableDef;
                ((SingleDataFieldElements)currentView).StarHelper = starHelper;
                ((SingleDataFieldElements)currentView).StarDims = StarDims;
                ((SingleDataFieldElements)currentView).CurrentCell = CurrentCell;
            }
            else if (lcControlName.Equals(TreeItemOptionsName))
            {
                // A cell without a cube ID takes CurrentCube before the Options view receives it.
                // A newly created cell has no cube ID.
                if (string.IsNullOrEmpty(CurrentCell?.CubeId?.ID))
                {
                    CurrentCell.CubeId = CurrentCube;
                }
                currentView = _container.Resolve<SingleDataFieldOptions>();
                ((SingleDataFieldOptions)currentView).AllPowerResult = rtAllPowerResult;
                ((SingleDataFieldOptions)currentView).TableDef = TableDef;
                ((SingleDataFieldOptions)currentView).CurrentCell = CurrentCell;
            }
        }

        /// <summary>
        /// Provides the single data field tile control's settings as a UserControl view to the tree navigator.
        /// </summary>
        /// <param name="currentView"> The tile control's settings IUserControl view. </param>
        /// <param name="lcControlName"> Viewmodel's name. </param>
        private void ProvideSettingsViewTileControl(out object currentView, string lcControlName)
        {
            // In tile mode the same cell from the constructor is handed to every section's view,
            // instead of being looked up in a table definition.
            this.CurrentCell = starDataCellTileControl;

            this.IsRemoveButtonVisible = false;

            SingleDataFieldHeaderTextBlock.Text = ResourceExtensions.GetLocalized("DataField");

            currentView = null;
            if (lcControlName.Equals(TreeItemElementsName))
            {
                currentView = _container.Resolve<SingleDataFieldElements>();
                ((SingleDataFieldElements)currentView).UseTileControl = true;
                ((SingleDataFieldElements)currentView).StarHelper = starHelper;
                ((SingleDataFieldElements)currentView).StarDims = StarDims;
                ((SingleDataFieldElements)currentView).CurrentCell = CurrentCell;
            }
            else if (lcControlName.Equals(TreeItemOptionsName))
            {
                if (string.IsNullOrEmpty(CurrentCell?.CubeId?.ID))
                {
                    CurrentCell.CubeId = CurrentCube;
                }
                currentView = _container.Resolve<SingleDataFieldOptions>();
                ((SingleDataFieldOptions)currentView).UseTileControl = true;
                ((SingleDataFieldOptions)currentView).CurrentCell = CurrentCell;
            }
            else if (lcControlName.Equals(TreeItemTrafficLightName))
            {
                if (string.IsNullOrEmpty(CurrentCell?.CubeId?.ID))
                {
                    CurrentCell.CubeId = CurrentCube;
                }
                // The TrafficLight view's Init passes StarGenSettings to its dialog and reads the
                // cell's traffic light values. For that reason both are set here, before Init is
                // called by the selection handler.
                currentView = _container.Resolve<SingleDataFieldTrafficLight>();
                ((SingleDataFieldTrafficLight)currentView).UseTileControl = true;
                ((SingleDataFieldTrafficLight)currentView).CurrentCell = CurrentCell;
                ((SingleDataFieldTrafficLight)currentView).StarGenSettings = rtStarGenSettings;
            }
        }

        /// <summary>
        /// Searches the stored cells for the one at this grid position. A stored cell with a
        /// UniqueRowId matches any row; otherwise its RowCaption must equal the row's Caption. A
        /// stored cell with a UniqueColId matches any column; otherwise its ColKey1 must equal the
        /// column's Key. The loop does not stop at the first hit, so the last match wins. For
        /// example, a cell with both unique IDs that comes after an exact caption/key match
        /// replaces it. Every match also makes the remove button visible.
        /// </summary>
        private StarDataCell IdentifyCell()
        {
            StarDataCell rtStarDataCell = null;

            int lcColIndexWhenComp = GetColIndexWhenComp(columnIndex, rtAllPowerResult.StarDataset.NumberComparisons);
            int indCompStarDataSet = GetStarDatasetComparisonIndex2(columnIndex);

            ColRowDefinition lcRow = rtAllPowerResult.StarDataset.Rows[rowIndex];
            ColRowDefinition lcCol = rtAllPowerResult.StarDataset.Cols[lcColIndexWhenComp];

            // Vorhandene StarDataCell ermitteln
            if (rtTableDef.StarDataCells != null)
            {
                string colKey1 = lcCol.Key;
                foreach (StarDataCell lcStarDataCell in rtTableDef.StarDataCells)
                {
                    bool lcCondRow = !string.IsNullOrEmpty(lcStarDataCell.UniqueRowId) ? true : lcStarDataCell.RowCaption == lcRow.Caption;
                    bool lcCondCol = !string.IsNullOrEmpty(lcStarDataCell.UniqueColId) ? true : lcStarDataCell.ColKey1 == colKey1;

                    if (lcCondCol && lcCondRow)
                    {
                        rtStarDataCell = lcStarDataCell;
                        this.IsRemoveButtonVisible = true;
                    }
                }

                // When nothing matches, or the list is null, a new cell is built. It is not added
                // to rtTableDef here.
                if (rtStarDataCell == null)
                {
                    // Neue StarDataCell bilden
                    rtStarDataCell = CreateStarDataCell(columnIndex, rowIndex);
                }
            }
            else
            {
                // Neue StarDataCell bilden
                rtStarDataCell = CreateStarDataCell(columnIndex, rowIndex);
            }
            return rtStarDataCell;
        }

        /// <summary>
        /// Both parameters are ignored; the fields are used and the column is divided by the
        /// comparison count, as in IdentifyCell.
        /// </summary>
        private StarDataCell CreateStarDataCell(int colindex, int rowindexCellInfo)
        {
            ColRowDefinition lcRow = rtAllPowerResult.StarDataset.Rows[rowIndex];
            ColRowDefinition lcCol = rtAllPowerResult.StarDataset.Cols[GetColIndexWhenComp(columnIndex, rtAllPowerResult.StarDataset.NumberComparisons)];

            string lcColKey1 = lcCol.Key;
            string lcRowKey1 = lcRow.Key;

            // The new cell has no element IDs and no cube ID. Its unique IDs are empty, so a later
            // IdentifyCell matches it by row caption and column key.
            StarDataCell rtStarDataCell = new StarDataCell()
            {
                ElementIds = new List<ElementId>(),
                ColKey1 = lcColKey1,
                ColCaption = lcCol.Caption,
                RowCaption = lcRow.Caption,
                RowKey1 = lcRowKey1,
                UniqueRowId = "",
                UniqueColId = "",
            };
            return rtStarDataCell;
        }

        /// <summary>
        /// Updates the SingleDataFieldControlTreeNavigator's CtlOptionsDetails.Content settings among Tile or Grid control.
        /// </summary>
        private void UpdateSettingsFromTheContent()
        {
            if (CtlOptionsDetails.Content is ISettingsView<PresTableDef> lcPresTableDefView)
            {
                if (useTileControl)
                {
                    lcPresTableDefView.UpdateDataTileControl();
                }
                else
                {
                    lcPresTableDefView.UpdateData((settings) =>
                    {
                        this.TableDef = settings;
                    });
                }
            }

            if (CtlOptionsDetails.Content is ISettingsView<AllPowerResult> lcAppResView)
            {
                lcAppResView.UpdateData((allPowerResult) =>
                {
                    this.AllPowerResult = allPowerResult;
                });
            }
        }

        #endregion Protected Methods

        #region Public Methods

        /// <summary>
        /// Lets a caller collect the edits of the section currently shown without a selection
        /// change. Failures are logged rather than thrown.
        /// </summary>
        public void UpdateOptions()
        {
            try
            {
                UpdateSettingsFromTheContent();
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        void ICanSetUsedTemplateCaption.SetUsedTemplateCaption(bool pmNoTemplate, bool pmSelectedTemplate, string pmTemplateId)
        {
        }

        #endregion Public Methods

        #region IDisposable

        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true); // use for IDisposable
        private bool rtDisposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Dispose(bool pmDisposing) is executed in two distinct scenarios.
        // If pmDisposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If pmDisposing equals false, the method has been called by the
        // runtime from inside the finalizer and you should not reference
        // other objects. Only unmanaged resources can be disposed.
        private void Dispose(bool pmDisposing)
        {
            // Check to see if Dispose has already been called.
            if (!rtDisposed)
            {
                // If pmDisposing equals true, dispose all managed
                // and unmanaged resources.
                if (pmDisposing)
                {
                    // Disposes the placeholder handle and the navigator control.
                    rtHandle.Dispose();
                    SingleDataFieldControlTreeNavigator?.Dispose();
                }
            }
            // Set on every call, so any later call skips the disposal block.
            rtDisposed = true;
        }

        #endregion IDisposable
    }
}
