/*
 * Edits the spread settings of a StarPlannerDef: the dimension to spread over, a reference cell,
 * and flags for keeping aggregated values and skipping the reference-year offset. The host calls
 * the three-argument SetData to supply the helper, the result and the cube, then awaits InitAsync.
 * InitAsync fills the dimension combo, loads the stored values and initialises the embedded
 * CtlSelectOneElement. The combo and the check boxes write into PlannerDef as soon as they change.
 * The reference cell is copied only when UpdateData or GetData runs UpdatePlannerDef.
 */
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.CommonControls;
using VelnoNia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Planner;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace SolriNia.WPF.AdHocPlanner
{
    /// <summary>
    /// Interaktionslogik für PlannerDefinitionSpread.xaml
    /// </summary>
    public partial class PlannerDefinitionSpread : UserControl, ISettingsView<StarPlannerDef>, IDisposable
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
        /// The three-argument SetData sets this. FillcmbspreadDim enumerates its Dims, so that call
        /// must come before InitAsync.
        /// </summary>
        private StarCube starcube;
        private bool rtDisposed = false; 

        public IStarHelper StarHelper
        {
            get { return starHelper; }
            set { starHelper = value; }
        }

        public PlannerDefinitionSpread()
        {
            InitializeComponent();
            // These Unchecked lambdas and the Checked handlers together mirror each box into
            // PlannerDef. Both read PlannerDef without a null check, so a definition must be set
            // before a box changes.
            cbKeepAggValues.Unchecked += (s, e) => PlannerDef.KeepFatherValues = false;
            cbNoYearOffset.Unchecked += (s, e) => PlannerDef.NoReferenceYearOffset = false;
            Localize();
        }
        

        private void Localize()
        {
            this.lbSpreadDim.Content = "SpreadDimension".GetLocalized();
            this.cbKeepAggValues.Content = "KeepAggregatedValues".GetLocalized();
            this.cbNoYearOffset.Content = "NoYearOffsetForDest".GetLocalized();

        }

        /// <summary>
        /// Update Data from Controls to data Object PlannerDef 
        /// </summary>  
        public void UpdateData(Action<StarPlannerDef> afterUpdateAction)
        {
            // This pulls the reference cell from the child control. The dimension and the flags
            // already reached PlannerDef through the event handlers.
            UpdatePlannerDef();

            if (afterUpdateAction != null)
            {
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
            PlannerDef = pmStarPlannerDef;
            // Stores the definition and copies the child control's current cell into it.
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
            // pmStarHelper must be non-null. The cube fetched here supplies the dimensions for the
            // spread combo.
            starcube = StarHelper.GetCube(AllPowerResult);

        }

        /// <summary>
        /// Init all parameters
        /// </summary>  
        public async Task InitAsync()
        {
            // The combo is filled before the null check, so the dimension list appears even
            // without a definition.
            FillcmbspreadDim();

            if (PlannerDef == null) return;

            if (!string.IsNullOrEmpty(PlannerDef.SplashDimId))
            {
                // Selecting raises CmbspreadDim_SelectionChanged, which writes the dimension's
                // master ID back. With no stored ID, nothing is selected.
                StarNavigationUtilities.SelectActStarElementInComboBox(cmbspreadDim, PlannerDef.SplashDimId);
            }
            // Changing IsChecked fires the matching Checked or Unchecked handler, which writes the
            // same value back into PlannerDef.
            cbKeepAggValues.IsChecked = PlannerDef.KeepFatherValues;
            cbNoYearOffset.IsChecked = PlannerDef.NoReferenceYearOffset;

            // The child needs the helper, the result and the current cell before its InitAsync
            // runs, so these assignments come first.
            CtlSelectOneElement.StarHelper = StarHelper;
            CtlSelectOneElement.AllPowerResult = AllPowerResult;
            CtlSelectOneElement.CurrentCell = PlannerDef.SplashReferenceCell;
            CtlSelectOneElement.Title = "ReferencesElements".GetLocalized();
            await CtlSelectOneElement.InitAsync();
        }


        /// <summary>
        /// Update all properties in PlannerDef
        /// </summary> 
        private void UpdatePlannerDef()
        {
            // GetData lets the child commit its pending edits to CurrentCell before the cell is
            // read.
            CtlSelectOneElement.GetData(); //if any changes
            PlannerDef.SplashReferenceCell = CtlSelectOneElement.CurrentCell;
        }

 

        private void FillcmbspreadDim()
        {
            cmbspreadDim.Items.Clear();
            foreach (StarDim dim in starcube.Dims)
            {
                ComboBoxItem item = new()
                {
                    Content = dim.Caption,
                    DataContext = dim
                };
                cmbspreadDim.Items.Add(item);
                // Resetting after each add leaves no dimension preselected; InitAsync selects the
                // stored one afterwards.
                cmbspreadDim.SelectedIndex = -1;
            }
        }

        private void CmbspreadDim_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = ((ComboBox)sender).SelectedItem as ComboBoxItem;
            // Cleared selections and items without a DataContext are ignored. A DataContext that
            // is present is assumed to be a StarDim.
            if (item?.DataContext == null || PlannerDef == null) return;
            StarDim dim = item.DataContext as StarDim;
            // Only the master part of the dimension ID is stored.
            PlannerDef.SplashDimId = dim.DimId.MasterId;
        }

        public bool CheckUpdateData()
        {
            // No validation is done, so the view always reports its data as acceptable.
            return true;

        }

        #region Private and Static

        private void CbNoYearOffset_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            PlannerDef.NoReferenceYearOffset = true;
        }

        private void CbKeepAggValues_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            PlannerDef.KeepFatherValues = true;
        }

        public void Dispose() 
        {
            Dispose(true);
            GC.SuppressFinalize(this); 
        }



        //we need to unmanage resource like "System.SafeHandle" hence we using below kind of approach
        readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        private void Dispose(bool pmDisposing)
        {
            // Guards against a second call, so rtHandle is not disposed twice.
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


        #endregion

 
    }
}
