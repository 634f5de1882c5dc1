/*
 * Edits the BasisVarId and AlternateVarId of a StarPlannerDef through two combo boxes filled from
 * the cube's ValueIDDim dimension, plus two buttons that open a tree selection dialog on the same
 * dimension. SetData must run first because it fetches the cube from StarHelper and
 * AllPowerResult; Init then fills both combos and selects the stored IDs. The selection handlers
 * write IDs into PlannerDef as soon as the user picks, so UpdateData has nothing left to copy and
 * only notifies its callback.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.ElementTree;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using VelnoNia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Planner;
using Syncfusion.Data.Extensions;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.TreeGrid;
using ComboBoxItem = System.Windows.Controls.ComboBoxItem;
using DialogResult = BelveRio.Infrastructure.DialogResult;
using UserControl = System.Windows.Controls.UserControl;

namespace SolriNia.WPF.AdHocPlanner
{
    /// <summary>
    /// Interaction logic for PlannerDefinitionFill.xaml
    /// </summary>
    public partial class PlannerDefinitionFill : UserControl, ISettingsView<StarPlannerDef>, IDisposable, IInitializableSettingsView
    {
        private StarPlannerDef rtPlannerDef;
        private AllPowerResult rtAllPowerResult;
        private IStarHelper starHelper;
        /// <summary>
        /// Fetched once in SetData; every combo fill and both selection dialogs read the dimension
        /// from this cube.
        /// </summary>
        private StarCube starcube;
        /// <summary>
        /// Shows the selection dialogs in the two edit button handlers, so it must be set before
        /// those buttons are used.
        /// </summary>
        private IDialogService dialogService;

        public AllPowerResult AllPowerResult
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

        public StarPlannerDef PlannerDef
        {
            get
            {
                return rtPlannerDef;
            }
            set
            {
                rtPlannerDef = value;
            }
        }

        public IStarHelper StarHelper
        {
            get
            {
                return starHelper;
            }
            set
            {
                starHelper = value;
            }
        }

        public IDialogService DialogService
        {
            get
            {
                return dialogService;
            }

            set
            {
                dialogService = value;
            }
        }

        readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;

        public PlannerDefinitionFill()
        {
            InitializeComponent();
            Localize();
        }

        /// <summary>
        /// Label texts come from resource keys named after the labels themselves.
        /// </summary>
        private void Localize()
        {
            lbBaseWithAlter.Content = "lbBaseWithAlter".GetLocalized();
            lbAlterVar.Content = "lbAlterVar".GetLocalized();
        }

        /// <summary>
        /// PlannerDef is kept current by the selection handlers, so this only passes it to the
        /// optional callback.
        /// </summary>
        public void UpdateData(Action<StarPlannerDef> afterUpdateAction)
        {
            if (afterUpdateAction != null)
            {
                afterUpdateAction.Invoke(rtPlannerDef);
            }
        }
        public void UpdateDataTileControl() { }

        /// <summary>
        /// Only stores the reference; no values are read from the combos here.
        /// </summary>
        public void GetData(StarPlannerDef pmStarPlannerDef)
        {
            PlannerDef = pmStarPlannerDef;
        }

        public void SetData(StarPlannerDef pmStarPlannerDef)
        {
            PlannerDef = pmStarPlannerDef;
        }

        /// <summary>
        /// StarHelper and AllPowerResult are assigned before GetCube so the cube is taken from the
        /// new values; StarHelper must not be null here.
        /// </summary>
        public void SetData(IStarHelper pmStarHelper, AllPowerResult pmAllPowerResult, StarPlannerDef pmStarPlannerDef, IDialogService _dialogService)
        {
            this.StarHelper = pmStarHelper;
            this.AllPowerResult = pmAllPowerResult;
            this.PlannerDef = pmStarPlannerDef;
            starcube = StarHelper.GetCube(AllPowerResult);
            this.DialogService = _dialogService;
        }

        /// <summary>
        /// The combos are filled even without a definition, so they show the dimension's elements
        /// before the null check returns.
        /// </summary>
        public void Init()
        {
            FillAllCombos();

            if (PlannerDef == null)
            {
                return;
            }

            // A null or empty ID selects the first item, which the combo handlers map back to an
            // empty ID.
            if (!string.IsNullOrEmpty(PlannerDef.BasisVarId))
            {
                StarNavigationUtilities.SelectActStarElementInComboBox(cmbBaseWithAlter, PlannerDef.BasisVarId, false);
            }
            else
            {
                cmbBaseWithAlter.SelectedIndex = 0;
            }

            if (!string.IsNullOrEmpty(PlannerDef.AlternateVarId))
            {
                StarNavigationUtilities.SelectActStarElementInComboBox(cmbAlterVar, PlannerDef.AlternateVarId, false);
            }
            else
            {
                cmbAlterVar.SelectedIndex = 0;
            }
        }

        private void FillAllCombos()
        {
            FillcmbBaseWithAlter();
            FillcmbAlterVar();
        }

        /// <summary>
        /// Clearing first keeps repeated Init calls from adding the items twice; if the cube has no
        /// ValueIDDim the combo stays empty.
        /// </summary>
        private void FillcmbBaseWithAlter()
        {
            cmbBaseWithAlter.Items.Clear();
            StarDim varDim = StarHelper.GetDimFromDimType(starcube, EStarDimType.ValueIDDim, true);
            if (varDim == null)
            {
                return;
            }

            PlannerActionUtils.AddAllComboItems(varDim, cmbBaseWithAlter, true);
        }

        /// <summary>
        /// Reads the first added tree row and stores its ID as the basis variable.
        /// </summary>
        private void BaseWithAlter_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            var var = e.AddedItems[0] as TreeGridRowInfo;
            this.PlannerDef.BasisVarId = (var.RowData as ElementTreeGridRow).ID;
        }

        /// <summary>
        /// Same fill as the basis combo, drawn from the same ValueIDDim dimension, so both combos
        /// offer identical items.
        /// </summary>
        private void FillcmbAlterVar()
        {
            cmbAlterVar.Items.Clear();
            StarDim varDim = StarHelper.GetDimFromDimType(starcube, EStarDimType.ValueIDDim, true);
            if (varDim == null)
            {
                return;
            }

            PlannerActionUtils.AddAllComboItems(varDim, cmbAlterVar, true);
        }

        private void AlterVar_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            var var = e.AddedItems[0] as TreeGridRowInfo;
            this.PlannerDef.AlternateVarId = (var.RowData as ElementTreeGridRow).ID;
        }

        /// <summary>
        /// Ignores changes that leave no ComboBoxItem selected, such as after Items.Clear. Index 0
        /// stores string.Empty; any other index stores the ID of the StarElement kept in that
        /// item's DataContext, e.g. index 3 stores the ID of the fourth item's element.
        /// </summary>
        private void CmbAlterVar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem selectedItem = ((ComboBox)sender).SelectedItem as ComboBoxItem;

            if (selectedItem == null)
            {
                return;
            }

            if (((ComboBox)sender).SelectedIndex == 0)
            {
                this.PlannerDef.AlternateVarId = string.Empty;
            }
            else
            {
                this.PlannerDef.AlternateVarId = ((StarElement)selectedItem.DataContext).ID;
            }
        }

        /// <summary>
        /// Mirrors the alternate handler for BasisVarId: no selected item returns, index 0 clears
        /// the ID, any other item stores its StarElement's ID.
        /// </summary>
        private void CmbBaseWithAlter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem selectedItem = ((ComboBox)sender).SelectedItem as ComboBoxItem;

            if (selectedItem == null)
            {
                return;
            }

            if (((ComboBox)sender).SelectedIndex == 0)
            {
                this.PlannerDef.BasisVarId = string.Empty;
            }
            else
            {
                this.PlannerDef.BasisVarId = ((StarElement)selectedItem.DataContext).ID;
            }
        }

        /// <summary>
        /// Builds a one-dimension subset selector over ValueIDDim and opens a modal dialog with it.
        /// With a stored BasisVarId the tree is initialised from a StarElement carrying that ID;
        /// otherwise from the whole dimension.
        /// </summary>
        private async void BtnBasisVarEditElement_Click(object sender, RoutedEventArgs e)
        {
            StarDim baseWithAlterDim = StarHelper.GetDimFromDimType(starcube, EStarDimType.ValueIDDim, true);
            StarDims BaseWithAlterDims = new StarDims();
            BaseWithAlterDims.Add(baseWithAlterDim);

            SubsetElementSelectorControl subsetControl = new SubsetElementSelectorControl();
            subsetControl.Init(starcube, baseWithAlterDim, BaseWithAlterDims, "0", false);
            if (string.IsNullOrEmpty(PlannerDef.BasisVarId))
            {
                subsetControl.ElementTreeControl.Init(starcube, baseWithAlterDim, starHelper);
            }
            else
            {
                var balanceStarElement = new StarElement { ID = PlannerDef.BasisVarId, Dim = baseWithAlterDim };
                subsetControl.ElementTreeControl.Init(starcube, balanceStarElement, starHelper, null, false);
            }

            DialogResult result = await DialogService.ShowDialogWithResultAsync(subsetControl, "ViewSelection".GetLocalized(), "Select".GetLocalized(), "cancel".GetLocalized(), 400, 500);
            // Cancelling, or confirming without a selected row, leaves BasisVarId unchanged.
            if (result == DialogResult.Ok)
            {
                if (subsetControl.ElementTreeControl.TreeGrid.SelectedItem != null)
                {
                    var selectedItem = subsetControl.ElementTreeControl.TreeGrid.SelectedItem as ElementTreeGridRow;
                    this.PlannerDef.BasisVarId = selectedItem.ID;
                    // Re-selects the combo so it shows the element picked in the dialog.
                    StarNavigationUtilities.SelectActStarElementInComboBox(cmbBaseWithAlter, PlannerDef.BasisVarId, false);
                }
            }
        }

        /// <summary>
        /// Same flow as the basis button, but reads and writes AlternateVarId and updates
        /// cmbAlterVar.
        /// </summary>
        private async void BtnAlternativVariableEditElement_Click(object sender, RoutedEventArgs e)
        {
            StarDim alterVarDim = StarHelper.GetDimFromDimType(starcube, EStarDimType.ValueIDDim, true);
            StarDims AlterVarDims = new StarDims();
            AlterVarDims.Add(alterVarDim);

            SubsetElementSelectorControl subsetControl = new SubsetElementSelectorControl();
            subsetControl.Init(starcube, alterVarDim, AlterVarDims, "0", false);
            if (string.IsNullOrEmpty(PlannerDef.AlternateVarId))
            {
                subsetControl.ElementTreeControl.Init(starcube, alterVarDim, starHelper);
            }
            else
            {
                var alternetStarElement = new StarElement { ID = PlannerDef.AlternateVarId, Dim = alterVarDim };
                subsetControl.ElementTreeControl.Init(starcube, alternetStarElement, starHelper, null, false);
            }

            DialogResult result = await DialogService.ShowDialogWithResultAsync(subsetControl, "ViewSelectionl".GetLocalized(), "Select".GetLocalized(), "cancel".GetLocalized(), 400, 500);
            if (result == DialogResult.Ok)
            {
                // Only a confirmed dialog with a selected row changes AlternateVarId.
                if (subsetControl.ElementTreeControl.TreeGrid.SelectedItem != null)
                {
                    var selectedItem = subsetControl.ElementTreeControl.TreeGrid.SelectedItem as ElementTreeGridRow;
                    this.PlannerDef.AlternateVarId = selectedItem.ID;
                    StarNavigationUtilities.SelectActStarElementInComboBox(cmbAlterVar, PlannerDef.AlternateVarId, false);
                }
            }
        }

        /// <summary>
        /// Always returns true; this view performs no validation.
        /// </summary>
        public bool CheckUpdateData()
        {
            return true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The handle is disposed only when pmDisposing is true; the flag makes repeated calls
        /// return immediately.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                rtHandle.Dispose();
            }

            rtDisposed = true;
        }
    }
}
