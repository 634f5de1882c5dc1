/*
 * Edits the exclusion settings of a StarPlannerDef: a start period, an end period, a single period
 * and a dataset from the cube's dataset dimension. The host first calls the three-argument
 * SetData, which also fetches the cube, and then Init, which fills the combo box and loads the
 * stored values into the controls. After that, the event handlers write every combo and up-down
 * change straight into PlannerDef. UpdateData or GetData copies the up-down values once more
 * before the definition is handed on. PlannerDef is shared with the caller, so these edits change
 * the caller's object in place.
 */
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.CommonControls;
using VelnoNia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Planner;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SolriNia.WPF.AdHocPlanner
{
    /// <summary>
    /// Interaktionslogik für PlannerDefinitionPeriods.xaml
    /// </summary>
    public partial class PlannerDefinitionPeriods : UserControl, ISettingsView<StarPlannerDef>, IDisposable, IInitializableSettingsView
    {
        private const Visibility visible = Visibility.Visible;
        private const Visibility collapsed = Visibility.Collapsed; 
        private StarPlannerDef rtPlannerDef;
        public AllPowerResult AllPowerResult
        {
            get { return rtAllPowerResult; }
            set { rtAllPowerResult = value; }
        }
        private AllPowerResult rtAllPowerResult;
        public StarPlannerDef PlannerDef
        {
            get { return rtPlannerDef; }
            set { rtPlannerDef = value; }
        }

        private IStarHelper starHelper;
        /// <summary>
        /// The three-argument SetData sets this from StarHelper for AllPowerResult.
        /// FillcmbDataScenario searches it, so that SetData call must come before Init.
        /// </summary>
        private StarCube starcube;
        private bool rtDisposed = false; 

        public IStarHelper StarHelper
        {
            get { return starHelper; }
            set { starHelper = value; }
        }


        public PlannerDefinitionPeriods()
        {
            InitializeComponent();
            Localize();
        }
        

        /// <summary>
        /// Sets label captions and tooltips from localization keys. Each up-down shares its label's
        /// tooltip, and the dataset tooltip goes on the label only.
        /// </summary>
        private void Localize()
        {
            this.lbCopySpread.Content = "CopySpreadFunction".GetLocalized();
            this.lbFromStartPeriod.Content = "lbFromStartPeriod".GetLocalized();
            this.lbToEndPeriod.Content = "lbToEndPeriod".GetLocalized();
            this.lbMonth.Content = "Month".GetLocalized();
            this.lbDataScenario.Content = "lbDataScenario".GetLocalized();

            ToolTipService.SetToolTip(this.lbFromStartPeriod, "AusschlussAbStartPeriode".GetLocalized());
            ToolTipService.SetToolTip(this.lbToEndPeriod, "AusschlussBisEndPeriode".GetLocalized());
            ToolTipService.SetToolTip(this.lbMonth, "AusschlussPeriode".GetLocalized());
            ToolTipService.SetToolTip(this.lbDataScenario, "DatanartAusschluss".GetLocalized());
            ToolTipService.SetToolTip(this.nupdFromStartPeriod, "AusschlussAbStartPeriode".GetLocalized());
            ToolTipService.SetToolTip(this.nupdToEndPeriod, "AusschlussBisEndPeriode".GetLocalized());
            ToolTipService.SetToolTip(this.nupdMonth, "AusschlussPeriode".GetLocalized());
        }

        /// <summary>
        /// Update Data from Controls to data Object PlannerDef 
        /// </summary>  
        public void UpdateData(Action<StarPlannerDef> afterUpdateAction)
        {
            // UpdatePlannerDef reads PlannerDef without a null check, so a definition must be set
            // before this is called.
            UpdatePlannerDef();

            if (afterUpdateAction != null)
            {
                // The callback receives the same object that was just updated.
                afterUpdateAction(rtPlannerDef);
            }
        }

        /// <summary>
        /// Update Data from Controls to Tile and data Object PlannerDef 
        /// without changing local values
        /// </summary>  
        public void UpdateDataTileControl()
        {
        }

        /// <summary>
        /// Get Data from PlannerDef Object to Controls
        /// </summary>  
        public void GetData(StarPlannerDef pmStarPlannerDef)
        {
            // Stores the definition and then copies the current up-down values into it. The
            // controls are not refreshed from it here; Init does that.
            PlannerDef = pmStarPlannerDef;
            UpdatePlannerDef();
        }

        public void SetData(StarPlannerDef pmStarPlannerDef)
        {
            PlannerDef = pmStarPlannerDef;
        }

        public void SetData(IStarHelper pmStarHelper, AllPowerResult pmAllPowerResult, StarPlannerDef pmStarPlannerDef)
        {
            StarHelper = pmStarHelper;
            AllPowerResult = pmAllPowerResult;
            PlannerDef = pmStarPlannerDef;
            // pmStarHelper must be non-null. FillcmbDataScenario later searches the cube fetched
            // here for the dataset dimension.
            starcube = StarHelper.GetCube(AllPowerResult);

        }

        /// <summary>
        /// Init all parameters
        /// </summary>  
        public void Init()
        {
             // The combo is filled before the null check, so its items exist even without a
             // definition.
             FillcmbDataScenario();

            if (PlannerDef == null) return;

            if (!string.IsNullOrEmpty(PlannerDef.ExclusionDatasetId))
            {
                // Selecting raises CmbDataScenario_SelectionChanged, which writes the matching ID
                // back into PlannerDef.
                StarNavigationUtilities.SelectActStarElementInComboBox(cmbDataScenario, PlannerDef.ExclusionDatasetId);
            }
            else
            {
                // The selection handler turns index 0 into an empty ExclusionDatasetId, meaning no
                // exclusion dataset.
                cmbDataScenario.SelectedIndex = 0;
            }

            // Assigning the up-downs fires their ValueChanged handlers. These write the same
            // numbers back, so the definition keeps its values.
            nupdFromStartPeriod.Value = PlannerDef.ExclusionStartPeriod;
            nupdToEndPeriod.Value = PlannerDef.ExclusionEndPeriod;
            nupdMonth.Value = PlannerDef.ExclusionPeriod;
        }


        /// <summary>
        /// Update all properties in PlannerDef
        /// </summary> 
        private void UpdatePlannerDef()
        {
            // An empty up-down keeps the value PlannerDef already holds. The cast
            // truncates toward zero, so 3.7 becomes 3.
            PlannerDef.ExclusionStartPeriod =(int) (nupdFromStartPeriod.Value ?? PlannerDef.ExclusionStartPeriod);
            PlannerDef.ExclusionEndPeriod = (int)(nupdToEndPeriod.Value ?? PlannerDef.ExclusionEndPeriod);
            PlannerDef.ExclusionPeriod = (int)(nupdMonth.Value ?? PlannerDef.ExclusionPeriod);
        }

        private void FillcmbDataScenario()
        {
            // If an item was selected, clearing raises SelectionChanged with no selected item, and
            // the handler skips that case.
            cmbDataScenario.Items.Clear(); 
            StarDim Dim = StarHelper.GetDimFromDimType(starcube, EStarDimType.Dataset);
            // When the cube has no dataset dimension, the combo stays empty.
            if (Dim == null) return;
            PlannerActionUtils.AddAllComboItems(Dim, cmbDataScenario);
        }

        private void CmbDataScenario_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = ((ComboBox)sender).SelectedItem as ComboBoxItem;
            if (item == null || PlannerDef == null) return;
            // For example, choosing index 2 stores that item's StarElement ID, while choosing
            // index 0 clears the exclusion.
            if (((ComboBox)sender).SelectedIndex == 0)
            {
                PlannerDef.ExclusionDatasetId = string.Empty;
            }
            else
            {
                // Items after the first are expected to carry a StarElement as DataContext, since
                // e1.ID is read without a null check.
                StarElement e1 = item.DataContext as StarElement;
                PlannerDef.ExclusionDatasetId = e1.ID;
            }
        }


        public bool CheckUpdateData()
        {
            // No validation is done here, so any combination of periods is accepted.
            return true;

        }

        public void Dispose() 
        {
            // Dispose(true) releases rtHandle, and the flag checked in Dispose(bool) makes a
            // second call a no-op.
            Dispose(true);
            GC.SuppressFinalize(this); 
        }



        //we need to unmanage resource like "System.SafeHandle" hence we using below kind of approach
        readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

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

       /// <summary>
       /// Each change is written straight into PlannerDef; without a PlannerDef a change is
       /// ignored. An empty up-down keeps the stored value.
       /// </summary>
       private void NupdMonth_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double?> e)
        { if (PlannerDef != null) PlannerDef.ExclusionPeriod = (int)(nupdMonth.Value ?? PlannerDef.ExclusionPeriod); }

        /// <summary>
        /// Follows the same pattern as the month handler, applied to the end period.
        /// </summary>
        private void NupdToEndPeriod_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double?> e)
        { if (PlannerDef != null) PlannerDef.ExclusionEndPeriod = (int)(nupdToEndPeriod.Value ?? PlannerDef.ExclusionEndPeriod); }

        private void NupdFromStartPeriod_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double?> e)
        { if (PlannerDef != null) PlannerDef.ExclusionStartPeriod = (int)(nupdFromStartPeriod.Value ?? PlannerDef.ExclusionStartPeriod); }
    }
}
