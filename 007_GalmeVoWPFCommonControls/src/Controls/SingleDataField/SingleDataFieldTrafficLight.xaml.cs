using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.CommonControls.UltimateDesigner.TabMenuItems;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using Unity;

namespace GalmeVo.WPF.CommonControls.Controls.SingleDataField
{
    /// <summary>
    /// Interaction logic for SingleDataFieldTrafficLight.xaml
    /// </summary>
    public partial class SingleDataFieldTrafficLight : UserControl, ISettingsView<PresTableDef>, IDisposable, IInitializableSettingsView
    {
        #region Public Properties

        public AllPowerResult AllPowerResult
        {
            set
            {
                rtAllPowerResult = value;
            }
        }

        public PresTableDef TableDef
        {
            get { return rtTableDef; }
            set { rtTableDef = value; }
        }

        public bool UseTileControl
        {
            set { rtUseTileControl = value; }
        }

        public StarDataCell CurrentCell
        {
            get { return currentCell; }
            set { currentCell = value; }
        }

        public StarGenSettings StarGenSettings
        {
            get { return starGenSettings; }
            set { starGenSettings = value; }
        }

        #endregion Public Properties

        #region Private Fields

        private AllPowerResult rtAllPowerResult;
        private PresTableDef rtTableDef;

        private bool rtUseTileControl = false;
        private StarDataCell currentCell;

        private StarGenSettings starGenSettings;
        private readonly IDialogService _dialogService;

        #endregion Private Fields

        #region Constructor

        public SingleDataFieldTrafficLight()
        {
            InitializeComponent();
            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
            Localize();
        }

        #endregion Constructor

        #region Protected Methods

        private void Localize()
        {
        }

        #endregion Protected Methods

        #region Public Methods

        /// <summary>
        /// Wires the embedded traffic light dialog to the current cell. CurrentCell must already be
        /// set, because its TrafficLights, UseTrafficLightForeColor and UseTrafficLight flags are
        /// read here; a fresh TrafficLights instance is passed as the second set of thresholds.
        /// </summary>
        void IInitializableSettingsView.Init()
        {
            ctlTrafficLight.InitTrafficLightDialog(_dialogService, starGenSettings);
            ctlTrafficLight.SetData(currentCell.TrafficLights, new TrafficLights(), currentCell.UseTrafficLightForeColor, currentCell.UseTrafficLight,
                "useForDataField", false);
        }

        /// <summary>
        /// For table definitions this view changes nothing in the stored definition; it passes back
        /// the clone it received in SetData, so the caller's copy is replaced by an equal one.
        /// </summary>
        void ISettingsView<PresTableDef>.UpdateData(Action<PresTableDef> afterUpdateAction)
        {
            UpdateStarDataCell();
            if (afterUpdateAction != null)
            {
                afterUpdateAction(rtTableDef);
            }
        }

        /// <summary>
        /// Tile path: the dialog writes its thresholds and flags straight into CurrentCell, which
        /// is the same object the navigator holds, so no callback is needed.
        /// </summary>
        public void UpdateDataTileControl()
        {

            ctlTrafficLight.GetData(currentCell);
        }

        private void UpdateStarDataCell()
        {
        }

        /// <summary>
        /// A clone is stored so that edits made in this view do not touch the caller's definition
        /// until UpdateData hands it back.
        /// </summary>
        void ISettingsView<PresTableDef>.SetData(PresTableDef data)
        {
            rtTableDef = ProtobufHelper.Clone(data);
        }

        public bool CheckUpdateData()
        {
            return true;
        }

        #endregion Public Methods

        #region IDisposable

        /// <summary>
        /// This handle wraps a zero pointer and exists only so the dispose pattern has something to
        /// release.
        /// </summary>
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
                    rtHandle.Dispose();
                }
            }
            // Set outside the check, so repeated calls stay harmless; the handle is disposed at
            // most once.
            rtDisposed = true;
        }

        #endregion IDisposable
    }
}
