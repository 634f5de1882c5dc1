/*
 * Binds three basis-related flags of a StarPlannerDef (BasisSum, BasisVars and RecalcBasisVars) to
 * three checkboxes. SetData stores the definition, and Init copies its flags into the checkboxes.
 * After that, the Checked and Unchecked handlers write each toggle back at once. UpdateData and
 * GetData copy all three checkbox states into the definition again, so it reflects the controls at
 * the moment it is handed on.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;


using GalmeVo.WPF.CommonControls.Helpers;
using BelveRio.CommonControls;
using VelnoNia;
using CalvoVia.AllPower;


using CalvoVia.Planner;
using GalmeVo.WPF.Localization;

using Path = System.IO.Path;


namespace SolriNia.WPF.AdHocPlanner
{
    public partial class PlannerDefinitionPerformance : UserControl, ISettingsView<StarPlannerDef>, IDisposable, IInitializableSettingsView
   {
       #region "Member und Properties"
         /// <summary>
         /// Stored for the settings-view contract; none of the code here reads it.
         /// </summary>
         IStarHelper starHelper;

        public IStarHelper StarHelper
        {
            get { return starHelper; }
            set { starHelper = value; }
        }
        
        AllPowerResult rtAllPowerResult;

        public AllPowerResult AllPowerResult
        {
            get { return rtAllPowerResult; }
            set { rtAllPowerResult = value; }
        }

        /// <summary>
        /// The definition being edited; UpdateData and the handlers dereference it, so SetData or
        /// GetData must supply it first.
        /// </summary>
        StarPlannerDef rtPlannerDef;

        public StarPlannerDef PlannerDef
        {
            get { return rtPlannerDef; }
            set { rtPlannerDef = value; }
        }
        #endregion

        /// <summary>
        /// The controls must exist before Localize can set their captions, so InitializeComponent
        /// comes first.
        /// </summary>
        public PlannerDefinitionPerformance()
        {
            InitializeComponent();
            Localize();
        }


    #region ISettingsview-Implementierung

        /// <summary>
        /// Copies the three checkbox states into the definition before handing it to the callback;
        /// a null callback is skipped.
        /// </summary>
        public void UpdateData(System.Action<StarPlannerDef> afterUpdateAction)
        {
            UpdatePlannerDef();
            if (afterUpdateAction != null)
            {
                afterUpdateAction(rtPlannerDef);
            }
        }

        /// <summary>
        /// (noch?) unbenutzt
        /// </summary>
        public void UpdateDataTileControl()
        {
        }

        /// <summary>
        /// Adopts the passed definition first, so UpdatePlannerDef writes the current checkbox
        /// states into that object.
        /// </summary>
        public void GetData(StarPlannerDef pmStarPlannerDef)
        {
            this.PlannerDef = pmStarPlannerDef;

            //noch mal die DefinitionsDaten zurückschreiben 
            UpdatePlannerDef();
        }
    

        /// <summary>
        /// Sets the captions of the three checkboxes from localized resource keys.
        /// </summary>
        private void Localize()
        {
            cbOptimizeBase.Content = "OptimizeBase".GetLocalized();
            cbOptimizeBaseVariable.Content = "OptimizeBaseVariable".GetLocalized();
            cbRecalculateBase.Content = "RecalculateBase".GetLocalized();
        }

        /// <summary>
        /// Lade PlannerDef
        /// </summary>
        public void SetData(StarPlannerDef pmStarPlannerDef)
        {
            this.PlannerDef = pmStarPlannerDef;
        }

        /// <summary>
        /// Returns without touching the checkboxes when no definition is set; otherwise each
        /// checkbox takes its flag from the definition.
        /// </summary>
        public void Init()
        {
            if (PlannerDef == null)
            {
                return;
            }

            cbOptimizeBase.IsChecked = rtPlannerDef.BasisSum;
            cbOptimizeBaseVariable.IsChecked = rtPlannerDef.BasisVars;
            cbRecalculateBase.IsChecked = rtPlannerDef.RecalcBasisVars;
            
        }

        #endregion

        #region Private Methoden
        private void UpdatePlannerDef()
        {
             
            //Übergebe Daten 
            rtPlannerDef.BasisSum = cbOptimizeBase.IsChecked.GetValueOrDefault();
            // GetValueOrDefault maps an indeterminate (null) checkbox state to false.
            rtPlannerDef.BasisVars = cbOptimizeBaseVariable.IsChecked.GetValueOrDefault();
            rtPlannerDef.RecalcBasisVars = cbRecalculateBase.IsChecked.GetValueOrDefault();
        }
        #endregion

        #region Checkbox-Handling

        public bool CheckUpdateData()
        {
            return true;
        }
        /// <summary>
        /// Tells the checkboxes apart by reference and sets only the matching flag; a sender that
        /// is not a CheckBox makes the cast throw.
        /// </summary>
        private void CbAll_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox newCheckBox = (CheckBox)sender;
            if (newCheckBox == cbOptimizeBase)
            {
                rtPlannerDef.BasisSum = true;
            }
            else if (newCheckBox == cbOptimizeBaseVariable)
            {
                rtPlannerDef.BasisVars = true;
            }
            else if (newCheckBox == cbRecalculateBase)
            {
                rtPlannerDef.RecalcBasisVars = true;
            }


        }

        /// <summary>
        /// Mirrors CbAll_Checked, clearing the matching flag.
        /// </summary>
        private void CbAll_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox newCheckBox = (CheckBox)sender;
            if (newCheckBox == cbOptimizeBase)
            {
                rtPlannerDef.BasisSum = false;
            }
            else if (newCheckBox == cbOptimizeBaseVariable)
            {
                rtPlannerDef.BasisVars = false;
            }
            else if (newCheckBox == cbRecalculateBase)
            {
                rtPlannerDef.RecalcBasisVars = false;
            }


        }
        #endregion

        #region Dispose

        private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        private bool rtDisposed;

        /// <summary>
        /// Releases the handle only on explicit disposal; the flag makes later calls return early.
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

        /// <summary>
        /// Runs the disposal once and tells the runtime not to finalize the object afterwards.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
