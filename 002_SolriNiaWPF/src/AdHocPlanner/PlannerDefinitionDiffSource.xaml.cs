/*
 * Lets the user choose the source elements of a StarPlannerDef through the child selector
 * CtlSelectOneElement. SetData stores the helper, the AllPowerResult and the definition. InitAsync
 * hands them to the child and starts it from OtherSourceElements. UpdateData and GetData copy the
 * child's CurrentCell back into OtherSourceElements, which dereferences PlannerDef, so a
 * definition must be assigned before either runs.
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
    /// Interaction logic for PlannerDefinitionDiffSource.xaml
    /// </summary>
    public partial class PlannerDefinitionDiffSource : UserControl, ISettingsView<StarPlannerDef>, IDisposable
    {
        /// <summary>
        /// Only used to configure the child selector in InitAsync.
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
        /// The single resource released when the control is disposed with pmDisposing true.
        /// </summary>
        readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// Guards Dispose(bool) so the handle is disposed at most once.
        /// </summary>
        private bool rtDisposed;

        public PlannerDefinitionDiffSource()
        {
            InitializeComponent();
            Localize();
        }

        private void Localize()
        {
        }

        /// <summary>
        /// Writes the child's selection into PlannerDef first, then gives the updated definition to
        /// the callback; passing null skips only the callback.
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
        /// Adopts the caller's definition and fills its OtherSourceElements from the child right
        /// away, so the passed object is updated in place.
        /// </summary>
        public void GetData(StarPlannerDef pmStarPlannerDef)
        {
            PlannerDef = pmStarPlannerDef;
            UpdatePlannerDef();
        }

        /// <summary>
        /// Replaces the reference without reseeding the child; call InitAsync to show the new
        /// definition's elements.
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
        /// With no definition the child is left as it is and nothing is loaded.
        /// </summary>
        public async Task InitAsync()
        {
            if (PlannerDef == null)
            {
                return;
            }

            // Helper, result and starting cell are set before the child's InitAsync is awaited so
            // they are in place when it runs.
            CtlSelectOneElement.StarHelper = StarHelper;
            CtlSelectOneElement.AllPowerResult = AllPowerResult;
            CtlSelectOneElement.CurrentCell = PlannerDef.OtherSourceElements;
            CtlSelectOneElement.Title = "ValueDefinition".GetLocalized();            
            await CtlSelectOneElement.InitAsync();
        }


        private void UpdatePlannerDef()
        {
            // The child's GetData is called before its CurrentCell is read and copied.
            CtlSelectOneElement.GetData();
            this.PlannerDef.OtherSourceElements = CtlSelectOneElement.CurrentCell;             
        }

        /// <summary>
        /// Always returns true; nothing is checked before an update.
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
        /// Disposes the handle only on the pmDisposing path and marks the control disposed either
        /// way.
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
