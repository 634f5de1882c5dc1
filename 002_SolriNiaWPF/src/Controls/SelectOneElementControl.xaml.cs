/*
 * A WPF user control that lets the user pick a cube and then one element in each of its
 * dimensions. The picks are stored in CurrentCell. The caller must set StarHelper and
 * AllPowerResult first, and may set CurrentCell and Title. Then it awaits InitAsync, which loads
 * the dimensions and fills the cube combobox. Choosing a cube rebuilds one SDFDimension row per
 * dimension in stackPanelDimmensions, preselecting the cell's ElementIds. GetData writes the rows'
 * current selections and year offset back into CurrentCell, which the caller then reads.
 */
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.TreeView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Unity;

namespace SolriNia.WPF.Controls
{
	public partial class SelectOneElementControl : UserControl
	{
		#region "Memberdefinitions"

		#region "CancellationToken"
		/// <summary>
		/// Replaced by a new source each time IsBusy is set to true.
		/// </summary>
		CancellationTokenSource _cts = new CancellationTokenSource();
		#endregion

		#region "Dispose"
		/// <summary>
		/// Wraps IntPtr.Zero and is released by Dispose(true).
		/// </summary>
		readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
		private bool rtDisposed;
		#endregion

		#region "Memberscontrol"
		private IDispatcherHelper _dispatcher;
		private readonly IWcfConnector _wcfConnector;
		private string rtHeaderString;

		private AllPowerResult rtAllPowerResult;
		/// <summary>
		/// Set-only. GetSelectedCube reads its CubeID and StarDataset.DatabaseName, so it must be
		/// assigned before InitAsync.
		/// </summary>
		public AllPowerResult AllPowerResult { set { rtAllPowerResult = value; } }

		/// <summary>
		/// Both flags are read by GetDimensionsAsync when it builds each SDFDimension, so changes
		/// take effect on the next dimension load.
		/// </summary>
		private bool showYearOffsetGrid = true;
		public bool ShowYearOffsetGrid { get { return showYearOffsetGrid; } set { showYearOffsetGrid = value; } }
		private bool showViewCombobox = false;
		public bool ShowViewCombobox { get { return showViewCombobox; } set { showViewCombobox = value; } }

        /// <summary>
        /// Rewritten by GetSelectedCube and by FillDimensionsAsync with the caption of the cube in
        /// use.
        /// </summary>
        public string CubeCaption { get; set; }
		private StarCube currentStarCube = null;
		private StarDims starDims = null;
		public StarDims StarDims { get { return starDims;} set { starDims = value; } }

		/// <summary>
		/// Must be assigned before InitAsync; every cube and dimension lookup goes through it.
		/// </summary>
		public IStarHelper StarHelper;
		private StarDataCell currentCell = null;
		/// <summary>
		/// If null when dimensions are first loaded, FillDimensionsAsync substitutes an empty cell.
		/// Its ElementIds drive preselection and are rebuilt by GetData.
		/// </summary>
		public StarDataCell CurrentCell { get { return currentCell; } set { currentCell = value; } }
		private string text = null;
        /// <summary>
        /// The setter writes straight into tbValueDefinition, so a Title set after construction
        /// shows at once.
        /// </summary>
        public string Title { get { return text;} set
			{
				text = value;
				tbValueDefinition.Text = value;
            } }
        #endregion
        #endregion
        public SelectOneElementControl()
        {
            // Services are resolved from the shared container before the XAML is loaded. Localize
            // needs the named elements created by InitializeComponent.
            _dispatcher = StaticInstances.Container.Resolve<IDispatcherHelper>();
            _wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>();
            InitializeComponent();
            Localize();
        }

        #region "Localization"
        private void Localize()
        {
            // During construction Title is still null, so the localized header is shown until a
            // Title is set.
            if (string.IsNullOrEmpty(Title))
            {
                this.tbValueDefinition.Text = "ValueDefinition".GetLocalized();
            }
            else
            {
                this.tbValueDefinition.Text = Title;
            }

            // Kept for InitAsync, which restores the header when no Title was given.
            this.rtHeaderString = "ValueDefinition".GetLocalized();
            this.tbCube.Text = "Cube".GetLocalized();
            this.cubeResetButton.ToolTip = "ResetAll".GetLocalized();
        }
        #endregion

        public async Task InitAsync()
        {
            Logger.LogDebug("InitAsync -> FillDimensionsAsync");
            // Loads dimensions before the combobox has items. The cube used is the previously
            // selected one, or else the first in AllStarCubes that is neither Planning nor
            // AdvancedPlanning.
            await FillDimensionsAsync(null);
            Logger.LogDebug("InitAsync <- FillDimensionsAsync");

            // With several databases the cube list is cloned, so the captions can get a database
            // suffix without touching StarHelper.AllStarCubes. For example, a "Sales" cube in
            // database "DB1" is listed as "Sales (DB1)". This branch also leaves out
            // AdvancedPlanning cubes; the single-database branch removes only Planning.
            if (this._wcfConnector?.ExtendedUserInfos?.MetaData?.Databases?.Count > 1)
            {
                var filteredStarCubes = PrinoVia.Helpers.ProtobufHelper.Clone<List<StarCube>>(StarHelper.AllStarCubes);
                var cubes = filteredStarCubes.Where(c => (c.Type != EStarCubeType.Planning && c.Type != EStarCubeType.AdvancedPlanning)).OrderBy(c => c.Caption);
                this.cbCubes.ItemsSource = cubes;
                foreach (var item in this.cbCubes.ItemsSource)
                {
                    if (item is StarCube)
                    {
                        var cube = item as StarCube;
                        cube.Caption = $"{cube.Caption} ({cube.CubeId.DatabaseCaption})";
                    }
                }
                // GetSelectedCube returns an instance from AllStarCubes, not one of the clones, so
                // SelectedItem can end up null. The loop then selects the clone with the same ID
                // and DatabaseCaption.
                var selectedCube = this.GetSelectedCube();

                this.cbCubes.SelectedItem = selectedCube;
                if (this.cbCubes.SelectedItem == null)
                {
                    foreach (var item in this.cbCubes.Items)
                    {
                        if ((item as StarCube).CubeId.ID == selectedCube.CubeId.ID)
                        {
                            if ((item as StarCube).CubeId.DatabaseCaption == selectedCube.CubeId.DatabaseCaption)
                            {
                                this.cbCubes.SelectedItem = item;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // Here the combobox holds the original instances, so the result of GetSelectedCube
                // can be selected directly.
                var cubes = StarHelper.AllStarCubes.Where(c => c.Type != EStarCubeType.Planning).OrderBy(c => c.Caption);
                this.cbCubes.ItemsSource = cubes;
                var selectedCube = this.GetSelectedCube();
                this.cbCubes.SelectedItem = selectedCube;
            }

            if (string.IsNullOrEmpty(Title))
            {
                this.tbValueDefinition.Text = this.rtHeaderString;
            }
            else
            {
                this.tbValueDefinition.Text = Title;
            }
        }

        /// <summary>
        /// Starts from the cube that matches AllPowerResult by ID and database name. If CurrentCell
        /// names a cube found in AllStarCubes, that cube wins, with database captions compared
        /// case-insensitively via ToUpper. CubeCaption follows the chosen cube.
        /// </summary>
        private StarCube GetSelectedCube()
        {
            StarCube prepareSelectedCube = null;
            var item = StarHelper.AllStarCubes.Find(c => c.CubeId.ID == rtAllPowerResult.CubeID && c.CubeId.DatabaseCaption == rtAllPowerResult.StarDataset.DatabaseName);
            this.CubeCaption = item.Caption;
            if (this.currentCell != null)
            {
                prepareSelectedCube = StarHelper.AllStarCubes.FirstOrDefault(cube => cube.CubeId.ID == this.currentCell.CubeId.ID && cube.CubeId.DatabaseCaption.ToUpper() == this.currentCell.CubeId.DatabaseCaption.ToUpper());
                if (prepareSelectedCube == null)
                {
                    prepareSelectedCube = item;
                }
                else
                {
                    this.CubeCaption = prepareSelectedCube.Caption;
                }
            }
            else
            {
                prepareSelectedCube = item;
            }
            return prepareSelectedCube;
        }

		/// <summary>
		/// With e == null the cube in use is kept; otherwise the added combobox item picks the new
		/// cube.
		/// </summary>
		private async Task FillDimensionsAsync(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            Logger.LogDebug("START FillDimensionsAsync");
            if (e != null)
            {
                // Only the first added item is read; the handler skips a SelectionChanged without
                // added items.
                var _cube = e.AddedItems[0] as StarCube;
                //make sure to pick the right cube based on ID and DatabaseName
                currentStarCube = StarHelper.AllStarCubes.FirstOrDefault(cube => cube.CubeId.ID == _cube.CubeId.ID && cube.CubeId.DatabaseCaption == _cube.CubeId.DatabaseCaption);
                // The caption comes from the AllStarCubes instance, so it never carries the
                // database suffix shown in the combobox.
                this.CubeCaption = this.currentStarCube.Caption;
            }

            if (currentCell == null)
            {
                currentCell = new StarDataCell();
            }
            if (currentStarCube == null)
            {
                // First throws if no cube other than Planning or AdvancedPlanning exists.
                currentStarCube = StarHelper.AllStarCubes.First(c => c.Type != EStarCubeType.Planning && c.Type != EStarCubeType.AdvancedPlanning);
            }
            // The cell's CubeId is overwritten only on a user selection; the initial load keeps
            // whatever cube the cell already names.
            if (e != null)
                currentCell.CubeId = currentStarCube.CubeId;
            // The panel stays hidden and the busy indicator stays on until every dimension row is
            // rebuilt.
            stackPanelDimmensions.Visibility = Visibility.Collapsed;
            IsBusy = true;
            var dimensions = new StarDims();
            // Dimensions are resolved once per cube and cached on the cube object. Ids that
            // GetDimFromDimId cannot resolve are skipped.
            if (currentStarCube.Dims == null)
            {
                foreach (var dimId in currentStarCube.DimIds)
                {
                    var dim = StarHelper.GetDimFromDimId(dimId, true);
                    if (dim != null)
                        dimensions.Add(dim);
                }
                currentStarCube.Dims = dimensions;
            }
            await GetDimensionsAsync(currentStarCube);
            IsBusy = false;
            stackPanelDimmensions.Visibility = Visibility.Visible;
            Logger.LogDebug("END FillDimensionsAsync");
        }

		private async void CbCubes_SelectionChangedAsync(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
            // Clearing the selection leaves AddedItems empty; there is no cube to load then.
            if (e.AddedItems.Count == 0)
            {
                return;
            }
            Logger.LogDebug("!!!!!!!  START CbCubes_SelectionChangedAsync --> FillDimensionsAsync");
            await FillDimensionsAsync(e).ConfigureAwait(true);
            Logger.LogDebug("!!!!!!!  END CbCubes_SelectionChangedAsync <- FillDimensionsAsync");
		}

		/// <summary>
		/// Rebuilds the dimension rows from scratch. Each dimension's Elements comes from the
		/// dimension itself, otherwise from the metadata cache, otherwise from AssureMetaData; the
		/// result is stored on the dimension for later loads.
		/// </summary>
		private async Task GetDimensionsAsync(StarCube cube)
		{
			this.stackPanelDimmensions.Children.RemoveRange(0, stackPanelDimmensions.Children.Count);
			foreach (var dimension in cube.Dims)
			{
				if (dimension.Elements == null && StarHelper.MetaDataFromCache(dimension).Elements == null)
				{
					var dim = await StarHelper.AssureMetaData(dimension.DimId.MasterId, dimension.DimId.ViewId, dimension.DimId.DatabaseId);
					dimension.Elements = dim.Elements;
				}
				else if (dimension.Elements == null)
				{
					dimension.Elements = StarHelper.MetaDataFromCache(dimension).Elements;
				}

				var sdfDimension = new SDFDimension(cube, dimension, StarHelper, currentCell, ShowYearOffsetGrid);
				sdfDimension.slicerButton.elementTreeCtrl.ViewsComboboxVisibility = ShowViewCombobox ? Visibility.Visible : Visibility.Collapsed;
				sdfDimension.slicerButton.elementTreeCtrl.Init(currentStarCube, dimension, StarHelper, null);
				// Each row is tagged with its dimension's MasterId.
				sdfDimension.Uid = dimension.DimId.MasterId;
				bool found = false;
				// Preselects the element that matches one of the cell's ElementIds in this dimension;
				// the inner break leaves only the ElementIds loop, so a later matching element
				// still overrides.
				foreach (var element in dimension.Elements)
				{
					foreach (var id in currentCell.ElementIds)
					{
						if (element.ID == id.ID && dimension.DimId.EqualsWoView(id.DimId))
						{
							sdfDimension.slicerButton.SelectedStarElement = element;
							found = true;
							break;
						}
						if (found)
							break;
					}
				}
				// Only time dimensions show the year offset, and they are seeded from the cell.
				if (dimension.Type == EStarDimType.TimeDim)
				{
					sdfDimension.yearCheckBox.IsChecked = currentCell.EnableYearOffset;
					sdfDimension.nupdYearOffset.Value = currentCell.YearOffset;
				}
				// Handlers are attached to freshly created rows, because the previous rows were
				// removed at the start of this method.
				sdfDimension.sdfDimensionResetButton.Click += ResetButtonWasClicked;
				sdfDimension.sdfDimensionResetButton.ToolTip = "Reset".GetLocalized();
				sdfDimension.slicerButton.elementTreeCtrl.TreeGrid.SelectionChanged += ElementTreeCtrl_SelectedViewChanged;
				stackPanelDimmensions.Children.Add(sdfDimension);
			}
		}

		private void ElementTreeCtrl_SelectedViewChanged(object sender, GridSelectionChangedEventArgs e)
        { 
		}

		private void ResetButtonWasClicked(object sender, RoutedEventArgs e)
		{
			if (currentCell?.ElementIds?.Count > 0)
			{
				 
			}
		}
		/// <summary>
		/// Replaces ElementIds with a new list, so a dimension without a selected element
		/// contributes no id. Each id takes its DimId from the selected element's Dim.
		/// </summary>
		private void UpdateStarDataCell()
		{
			if (currentCell == null)
				return;

			currentCell.ElementIds = new List<ElementId>();
			foreach (var child in stackPanelDimmensions.Children)
			{
				if (child is SDFDimension)
				{
					var sdfDimension = child as SDFDimension;

					if (sdfDimension.slicerButton.SelectedStarElement != null)
					{
						currentCell.ElementIds.Add(new ElementId() { ID = sdfDimension.slicerButton.SelectedStarElement.ID, DimId = sdfDimension.slicerButton.SelectedStarElement.Dim.DimId });
					}

					if (sdfDimension.StarDimension.Type == EStarDimType.TimeDim)
					{
						if (sdfDimension.yearCheckBox.IsChecked == true && sdfDimension.nupdYearOffset.Value.HasValue)
						{
							// An empty year offset control is handled like an unchecked box.
							currentCell.YearOffset = (int)sdfDimension.nupdYearOffset.Value.Value;
							currentCell.EnableYearOffset = true;
						}
						else
						{
							// Disabled or empty offsets are stored as -100 with EnableYearOffset
							// false, the same values cubeResetButton_Click puts into the controls.
							// For example, a checked box with value 2 gives YearOffset 2 and
							// EnableYearOffset true.
							currentCell.YearOffset = -100;
							currentCell.EnableYearOffset = false;
						}
					}
				}
			}
		}
		/// <summary>
		/// The getter reads the indicator directly; the setter goes through the dispatcher so it
		/// can be called from any thread.
		/// </summary>
		public bool IsBusy
		{
			get
			{
				return DocumentBusyIndicator.IsBusy;
			}
			set
			{
				_dispatcher.Run(() => { DocumentBusyIndicator.IsBusy = value; });
				if (value)
					_cts = new CancellationTokenSource();
			}
		}

		/// <summary>
		/// Its only effect is copying the current UI selections into CurrentCell; the caller reads
		/// CurrentCell afterwards.
		/// </summary>
		public void GetData()
		{
			UpdateStarDataCell();
		}

		/// <summary>
		/// Accepts every state.
		/// </summary>
		public bool CheckUpdateData()
		{
			return true;
		}

		/// <summary>
		/// Clears the cell's ElementIds and every row's selection, dropdown text and year offset.
		/// The cell's YearOffset and EnableYearOffset stay as they are until GetData runs.
		/// </summary>
		private void cubeResetButton_Click(object sender, RoutedEventArgs e)
		{
			if (currentCell == null)
				return;
			currentCell.ElementIds = new List<ElementId>();
			foreach (var child in stackPanelDimmensions.Children)
			{
				if (child is SDFDimension)
				{
					var sdfDimension = child as SDFDimension;
					sdfDimension.slicerButton.SelectedStarElement = null;
					sdfDimension.slicerButton.tbDropdown.Text = null;
					sdfDimension.nupdYearOffset.Value = -100;
					sdfDimension.yearCheckBox.IsChecked = false;
				}
			}
		}

		/// <summary>
		/// Calls Dispose(true), which releases rtHandle.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool pmDisposing)
		{
			// Repeated calls return here, so the handle is released only once.
			if (rtDisposed) return;

			if (pmDisposing)
			{
				rtHandle.Dispose();
			}

			rtDisposed = true;
		}
	}
}
