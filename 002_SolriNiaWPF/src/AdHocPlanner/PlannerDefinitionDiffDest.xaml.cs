/*
 * Lets the user choose the destination elements of a StarPlannerDef through the child selector
 * CtlSelectOneElement. SetData stores the helper, the AllPowerResult and the definition. InitAsync
 * passes them to the child and seeds it with OtherDestElements. UpdateData and GetData read the
 * child's CurrentCell back into OtherDestElements, so a definition must be set before either is
 * called.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Localization;
using BelveRio.CommonControls;
using VelnoNia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Planner;
using Syncfusion.Windows.Controls.TreeGrid;
using Application = System.Windows.Application;
using ComboBoxItem = System.Windows.Controls.ComboBoxItem;
using UserControl = System.Windows.Controls.UserControl;

namespace SolriNia.WPF.AdHocPlanner
{
    /// <summary>
    /// Interaction logic for PlannerDefinitionDiffDest.xaml
    /// </summary>
    public partial class PlannerDefinitionDiffDest : UserControl, ISettingsView<StarPlannerDef>, IDisposable
    {
        /// <summary>
        /// Passed on to the child selector in InitAsync; nothing else in this control reads it.
        /// </summary>
        private IStarHelper rtStarHelper;
        private StarPlannerDef rtPlannerDef;
        private AllPowerResult rtAllPowerResult;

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
                return rtStarHelper;
            }
            set
            {
                rtStarHelper = value;
            }
        }

        /// <summary>
        /// Released by Dispose(true); the only resource this control frees.
        /// </summary>
        readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// Set by the first Dispose(bool) call so that later calls return at once.
        /// </summary>
        private bool rtDisposed;

        public PlannerDefinitionDiffDest()
        {
            InitializeComponent();
            Localize();
        }

        private void Localize()
        {
        }

        /// <summary>
        /// Copies the child's selection into PlannerDef before calling the callback, so the
        /// callback sees the updated OtherDestElements; a null callback only skips the
        /// notification.
        /// </summary>
        public void UpdateData(Action<StarPlannerDef> afterUpdateAction)
        {
            UpdatePlannerDef();

            if (afterUpdateAction != null)
            {
                afterUpdateAction(rtPlannerDef);
            }
        }
        public void UpdateDataTileControl()
        {
        }

        /// <summary>
        /// Stores the given definition and immediately writes the current selection into it, so the
        /// caller's own object receives OtherDestElements.
        /// </summary>
        public void GetData(StarPlannerDef pmStarPlannerDef)
        {
            PlannerDef = pmStarPlannerDef;
            UpdatePlannerDef();
        }

        /// <summary>
        /// Only swaps the reference; the child keeps its current cell until InitAsync runs again.
        /// </summary>
        public void SetData(StarPlannerDef pmStarPlannerDef)
        {
            PlannerDef = pmStarPlannerDef;
        }

        public void SetData(IStarHelper pmStarHelper, AllPowerResult pmAllPowerResult, StarPlannerDef pmStarPlannerDef)
        {
            this.StarHelper = pmStarHelper;
            this.AllPowerResult = pmAllPowerResult;
            this.PlannerDef = pmStarPlannerDef;
        }

        /// <summary>
        /// Returns without touching the child when no definition is set, so the selector keeps
        /// whatever it already shows.
        /// </summary>
        public async Task InitAsync()
        {
            if (PlannerDef == null)
            {
                return;
            }

            // The inputs are assigned first so they are in place when the child's InitAsync is
            // awaited.
            CtlSelectOneElement.StarHelper = StarHelper;
            CtlSelectOneElement.AllPowerResult = AllPowerResult;
            CtlSelectOneElement.CurrentCell = PlannerDef.OtherDestElements;
            CtlSelectOneElement.Title = "ValueDefinition".GetLocalized();
            await CtlSelectOneElement.InitAsync();
        }

        private void UpdatePlannerDef()
        {
            // Asks the child to collect its data before its CurrentCell is read and stored.
            CtlSelectOneElement.GetData();
            this.PlannerDef.OtherDestElements = CtlSelectOneElement.CurrentCell;
        }

        /// <summary>
        /// Always accepts; this view adds no validation of its own.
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
        /// Frees the handle only when pmDisposing is true; the flag turns any second call into a
        /// no-op.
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
