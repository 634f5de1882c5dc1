/*
 * Lets the user pick a cube and then one element per dimension of that cube, and writes the
 * choices into a StarDataCell. SetData stores the table definition; AllPowerResult,
 * UseTileControl, StarHelper and CurrentCell have to be set before Init, because Init selects a
 * cube based on them. Changing the selected cube loads that cube's dimensions, fetching element
 * metadata where it is missing, and builds one SingleDataFieldDimension per dimension, preset from
 * the current cell. UpdateData or UpdateDataTileControl then read the child controls back into the
 * cell. In non-tile mode the cell is also merged into the table definition's cell list through
 * SingleDataFieldFHelper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;
using Unity;

using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using VelnoNia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Controls.Table;
using System.Threading;

namespace GalmeVo.WPF.CommonControls.Controls.SingleDataField
{
	public partial class SingleDataFieldElements : UserControl, ISettingsView<PresTableDef>, IDisposable, IInitializableSettingsView
    {
        #region Properties
        /// <summary>
        /// Write-only; GetSelectedCube uses it to find the default cube when the tile control is
        /// off.
        /// </summary>
        public AllPowerResult AllPowerResult { set { rtAllPowerResult = value; } }
        /// <summary>
        /// Chooses where the default cube comes from and whether UpdateStarDataCell merges the cell
        /// into rtTableDef.
        /// </summary>
        public bool UseTileControl { set { rtUseTileControl = value; } }
        public PresTableDef TableDef { get { return rtTableDef; } set { rtTableDef = value; } }
        public StarDims StarDims { get { return starDims; } set { starDims = value; } }
        public StarDataCell CurrentCell { get { return currentCell; } set { currentCell = value; } }
        #endregion

        #region Data
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(System.IntPtr.Zero, true);
        #endregion

        private AllPowerResult rtAllPowerResult;
        private bool rtUseTileControl;
        private PresTableDef rtTableDef;
        private StarCube currentStarCube;
        private StarDims starDims;
        /// <summary>
        /// Public field; it must be set before Init, selection changes or any update, since all of
        /// them call into it.
        /// </summary>
        public IStarHelper StarHelper;
        private StarDataCell currentCell;
        private IDispatcherHelper _dispatcher;
        private readonly IWcfConnector _wcfConnector;
        private bool rtDisposed;
        /// <summary>
        /// Replaced with a new source every time IsBusy is set to true.
        /// </summary>
        private CancellationTokenSource _cts = new CancellationTokenSource();

		public SingleDataFieldElements()
        {
            // The dispatcher and connector come from the static container before the XAML is
            // loaded.
            _dispatcher = CommonControlsStaticInstances.Container.Resolve<IDispatcherHelper>();
            _wcfConnector = CommonControlsStaticInstances.Container.Resolve<IWcfConnector>();
            InitializeComponent();
            Localize();
        }

        private void Localize()
        {
            tbCube.Text = ResourceExtensions.GetLocalized("Cube");
            tbValueDefinition.Text = ResourceExtensions.GetLocalized("ValueDefinition");
        }

        void IInitializableSettingsView.Init()
        {
            try
            {
                // With more than one database, each cube caption gets its database caption
                // appended, for example "Sales" becomes "Sales (Main)". The edits are made on the
                // list returned by ProtobufHelper.Clone, not directly on StarHelper.AllStarCubes.
                if (_wcfConnector?.ExtendedUserInfos?.MetaData?.Databases?.Count > 1)
                {
                    IOrderedEnumerable<StarCube> cubes = ProtobufHelper.Clone<List<StarCube>>(StarHelper.AllStarCubes)
                        .Where(c => c.Type != EStarCubeType.StoragePlanning && !(c.Type == EStarCubeType.Mounting))
                        .OrderBy(c => c.Caption);
                    cbCubes.ItemsSource = cubes;
                    // The items are re-enumerated from the same list, so the same cube objects are
                    // visited and the caption edits are seen by the combo box.
                    foreach (object cube in cbCubes.ItemsSource)
                    {
                        if (cube is StarCube s)
                        {
                            s.Caption += " " + "(" + s.CubeId.DatabaseCaption + ")";
                        }

                    }

                    // GetSelectedCube searches StarHelper.AllStarCubes, so its result may not be
                    // one of the items in the combo box. When the selection stays null, the loop
                    // below finds the matching item by ID and DatabaseCaption instead.
                    StarCube newCube = this.GetSelectedCube();
                    cbCubes.SelectedItem = newCube;

                    if (cbCubes.SelectedItem == null)
                    {
                        foreach (object cubeItem in cbCubes.Items)
                        {
                            if (((StarCube)cubeItem).CubeId.ID == newCube.CubeId.ID && ((StarCube)cubeItem).CubeId.DatabaseCaption == newCube.CubeId.DatabaseCaption)
                            {
                                cbCubes.SelectedItem = cubeItem;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // With one database the cubes are shown unchanged, and the selected cube can
                    // be found by reference.
                    cbCubes.ItemsSource = StarHelper.AllStarCubes
                        .Where(c => c.Type != EStarCubeType.StoragePlanning && !(c.Type == EStarCubeType.Mounting))
                        .OrderBy(c => c.Caption);
                    cbCubes.SelectedItem = this.GetSelectedCube();
                }
            }
            catch (Exception ex)
            {
                // Any failure is only logged, so the combo box can be left empty or with no
                // selection.
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Prefers the cube named by currentCell. If currentCell is null or names no known cube, it
        /// uses a default: in tile mode the same lookup from currentCell, otherwise the
        /// AllPowerResult's CubeID together with the dataset's DatabaseName. The result can be
        /// null.
        /// </summary>
        private StarCube GetSelectedCube()
        {
            StarCube newCube = this.currentStarCube;
            StarCube defCube = null;
            if (rtUseTileControl)
            {
                defCube = this.StarHelper.AllStarCubes.Find(c => c.CubeId.ID == this.currentCell.CubeId.ID && c.CubeId.DatabaseCaption == this.currentCell.CubeId.DatabaseCaption);
            }
            else
            {
                defCube = this.StarHelper.AllStarCubes.Find(c => c.CubeId.ID == this.rtAllPowerResult.CubeID && c.CubeId.DatabaseCaption == this.rtAllPowerResult.StarDataset.DatabaseName);
            }

            if (this.currentCell != null)
            {
                newCube = this.StarHelper.AllStarCubes.FirstOrDefault(cube => cube.CubeId.ID == this.currentCell.CubeId.ID && cube.CubeId.DatabaseCaption == this.currentCell.CubeId.DatabaseCaption);
                if (newCube == null)
                {
                    newCube = defCube;
                }
            }
            else
            {
                newCube = defCube;
            }
            return newCube;
        }

        /// <summary>
        /// Runs as async void, so exceptions raised after the await are not returned to any caller.
        /// </summary>
        private async void CbCubes_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Clearing the selection leaves AddedItems empty; there is no cube to load then.
			if (e.AddedItems.Count == 0)
			{
				return;
			}
			// The added item may carry a caption with the database suffix, so the matching cube
			// from StarHelper.AllStarCubes becomes currentStarCube.
			StarCube _cube = e.AddedItems[0] as StarCube;
			currentStarCube = this.StarHelper.AllStarCubes.FirstOrDefault(cube => cube.CubeId.ID == _cube.CubeId.ID &&
				cube.CubeId.DatabaseCaption == _cube.CubeId.DatabaseCaption);
			// An existing cell keeps its element ids; only its cube id is pointed at the newly
			// selected cube.
			if (currentCell == null)
			{
				currentCell = new StarDataCell();
			}
			currentCell.CubeId = currentStarCube.CubeId;
			// The panel stays hidden and the busy indicator stays on until all dimension controls
			// are built.
			stackPanelDimmensions.Visibility = Visibility.Hidden;
			this.IsBusy = true;
			// Dims is built from DimIds only once and then kept on the cube; dimension ids that
			// resolve to null are skipped.
			if (currentStarCube.Dims == null)
			{
				StarDims starDims = new StarDims();
				foreach (DimId dimId in currentStarCube.DimIds)
				{
					StarDim dim = this.StarHelper.GetDimFromDimId(dimId, true);
					if (dim != null)
					{
						starDims.Add(dim);
					}
				}
				currentStarCube.Dims = starDims;
			}

			await GetDimensions(this.currentStarCube);
			this.IsBusy = false;
			stackPanelDimmensions.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Clears the panel and then awaits metadata for each dimension in turn, so the controls
		/// are added in the cube's dimension order.
		/// </summary>
		private async Task GetDimensions(StarCube cube)
		{
			stackPanelDimmensions.Children.RemoveRange(0, stackPanelDimmensions.Children.Count);
			foreach (StarDim dim in cube.Dims)
            {
                DimId dimId = this.GetDimByDimId(dim, currentCell);
                // Uses the view chosen by GetDimByDimId; when that lookup gives null, the cube's
                // own dimension is used instead.
                StarDim dimension = this.StarHelper.GetDimFromDimId(dimId, true) ?? dim;

                if (dimension.Elements == null)
                {
                    // Only dimensions without elements are fetched, and just their element list is
                    // copied onto the dimension in use.
                    StarDim fullDimension = await this.StarHelper.AssureMetaData(dimension.DimId.MasterId, dimension.DimId.ViewId, dimension.DimId.DatabaseId);
                    dimension.Elements = fullDimension.Elements;
                }

                SingleDataFieldDimension newDimControl = new SingleDataFieldDimension(cube, dimension, this.StarHelper, currentCell);

				// The SingleDataFieldDimension constructor already called slicerButton.Init; this
				// also initialises the element tree with currentStarCube.
				newDimControl.slicerButton.elementTreeCtrl.Init(this.currentStarCube, dimension, this.StarHelper);
				// Uid holds the dimension's master id.
				newDimControl.Uid = dimension.DimId.MasterId;
				// The break leaves only the inner loop, so if several elements of the dimension
				// match entries in the cell, the last match is the one that stays selected.
				foreach (StarElement elem in dimension.Elements)
				{
					foreach (ElementId cur in currentCell.ElementIds)
					{
						// Compares element ids within the same dimension only.
						if (elem.ID == cur.ID && dimension.DimId.EqualsWoView(cur.DimId))
                        {
							newDimControl.slicerButton.SelectedStarElement = elem;
							break;
                        }
					};
				};

				if (dimension.Type == EStarDimType.dtMessage)
				{
					// Restores the year-offset state saved in the cell for message dimensions.
					newDimControl.yearCheckBox.IsChecked = this.currentCell.EnableYearOffset;
					newDimControl.nupdYearOffset.Value = this.currentCell.YearOffset;
				}

				newDimControl.sdfDimensionResetButton.Click += RefreshButtonWasClicked;
				newDimControl.slicerButton.elementTreeCtrl.TreeGrid.SelectionChanged += new EventHandler<Syncfusion.UI.Xaml.Grid.GridSelectionChangedEventArgs>(ElementTreeCtrl_SelectedViewChanged);
				stackPanelDimmensions.Children.Add(newDimControl);
			}
		}

		/// <summary>
		/// An entry matches on master and database id, and its view must be one of the dimension's
		/// allowed views. A dimension with a null or empty AllAllowedViews therefore always gives
		/// null. The first entry that passes is returned.
		/// </summary>
		private DimId GetDimByDimId(StarDim dimensionIn, StarDataCell starDataCellIn)
		{
			foreach (ElementId cubeDimension in starDataCellIn.ElementIds)
			{
				if (cubeDimension.DimId.MasterId == dimensionIn.DimId.MasterId && cubeDimension.DimId.DatabaseId == dimensionIn.DimId.DatabaseId)
				{
					if (dimensionIn.AllAllowedViews != null && dimensionIn.AllAllowedViews.Count > 0)
					{
						if (dimensionIn.AllAllowedViews.Find((starView) => starView.ViewId == cubeDimension.DimId.ViewId) != null)
						{
							return cubeDimension.DimId;
						}
					}
				}
			}
			return null;
		}

		private void ElementTreeCtrl_SelectedViewChanged(object sender, Syncfusion.UI.Xaml.Grid.GridSelectionChangedEventArgs e)
		{
		}

		private void RefreshButtonWasClicked(object sender, RoutedEventArgs e)
		{
			int cont = currentCell.ElementIds.Count;
		}

		/// <summary>
		/// ElementIds is rebuilt from scratch, so any dimension left without a selection is dropped
		/// from the cell. Each DimId comes from the selected element's own dimension.
		/// </summary>
		private void UpdateStarDataCell(Boolean useTileControl)
		{
			bool yo = false;
			currentCell.ElementIds = new List<ElementId>();
			foreach (object obj in stackPanelDimmensions.Children)
			{
				if (obj is SingleDataFieldDimension singleDataFieldDimension)
				{
					if (singleDataFieldDimension.slicerButton.SelectedStarElement != null)
					{
						currentCell.ElementIds.Add(new ElementId
						{
							ID = singleDataFieldDimension.slicerButton.SelectedStarElement.ID,
							DimId = singleDataFieldDimension.slicerButton.SelectedStarElement.Dim.DimId
						});
					}
					// When there are several message dimensions, the last one in panel order
					// decides the cell's year offset.
					if (singleDataFieldDimension.StarDimension.Type == EStarDimType.dtMessage)
					{
						// Example: box checked with 2 stores YearOffset 2 and enables it;
						// unchecked, or checked with an empty up-down, stores -100 and disables
						// it.
						if (singleDataFieldDimension.yearCheckBox.IsChecked.GetValueOrDefault() && singleDataFieldDimension.nupdYearOffset.Value.HasValue)
						{
							// Value is nullable; an empty up-down is handled like an unchecked box.
							currentCell.YearOffset = (int)singleDataFieldDimension.nupdYearOffset.Value.Value;
							currentCell.EnableYearOffset = true;
							yo = true;
						}
						else
						{
							currentCell.YearOffset = -100;
							currentCell.EnableYearOffset = false;
						}
					}
				}
			}
			// In tile mode the result stays in currentCell, where the caller can read it through
			// CurrentCell; rtTableDef is not changed.
			if (!useTileControl)
			{
				// The cell is merged only if it has an enabled year offset, at least one element,
				// or a setting that the helper reports as non-default.
				if (yo || currentCell.ElementIds.Count > 0 || SingleDataFieldFHelper.CheckIfCellWasModified(currentCell))
                {
					this.rtTableDef.StarDataCells = SingleDataFieldFHelper.UpdatedStarDatacels(rtTableDef.StarDataCells, currentCell);
				}
			}
		}

        public bool IsBusy
        {
            get { return DocumentBusyIndicator.IsBusy; }
            // The indicator is updated through the dispatcher; turning it on also replaces _cts.
            set
            {
                this._dispatcher.Run(action: (() => DocumentBusyIndicator.IsBusy = value));

                if (value)
                {
                    _cts = new CancellationTokenSource();
                }
            }
        }

        /// <summary>
        /// The callback receives rtTableDef after the merge has been applied.
        /// </summary>
        void ISettingsView<PresTableDef>.UpdateData(Action<PresTableDef> afterUpdateAction)
		{
			this.UpdateStarDataCell(false);
			afterUpdateAction?.Invoke(rtTableDef);
		}

        public void UpdateDataTileControl()
        {
            this.UpdateStarDataCell(true);
        }

		void ISettingsView<PresTableDef>.SetData(PresTableDef data)
		{
			// Stores the result of ProtobufHelper.Clone(data); UpdateData later edits this stored
			// object and hands it back.
			rtTableDef = ProtobufHelper.Clone(data);
		}

		/// <summary>
		/// Always reports the data as ready to update.
		/// </summary>
		public bool CheckUpdateData()
		{
			return true;
		}

		#region Disposable
		public void Dispose()
		{
			Dispose(pmDisposing: true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool pmDisposing)
		{
			if (rtDisposed) return;
			if (pmDisposing)
			{
				rtHandle.Dispose();
			}

			rtDisposed = true;
		}
		#endregion
	}
}
