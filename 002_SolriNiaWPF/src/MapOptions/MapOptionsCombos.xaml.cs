/*
 * A settings page that edits the block element settings of a PresMapDef, and an AllPowerResult,
 * through the embedded CtlOptionsControlCombos. Callers first supply data through SetData or
 * MapDef, AllPowerResult and StarHelper, then call Init, which pushes these into the inner control
 * and fills it. UpdateData, via UpdateMapDef, reads the edited values back into the private copy
 * and hands that copy to the caller's callback. Dispose releases the handle and the inner control
 * once.
 */
namespace SolriNia.WPF.MapOptions
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;

    using Microsoft.Win32.SafeHandles;

    using BelveRio.CommonControls;

    using VelnoNia;

    using PrinoVia.Helpers;

    using CalvoVia.AllPower;
    using CalvoVia.Controls.Map;

    public partial class MapOptionsCombos : UserControl, ISettingsView<PresMapDef>, IDisposable, IInitializableSettingsView
    {
        /// <summary>
        /// Reaches the inner control only inside Init, so a helper set after Init has no effect
        /// until Init runs again.
        /// </summary>
        public IStarHelper rtStarHelper;

        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private PresMapDef rtMapDef;

        public PresMapDef MapDef
        {
            get
            {
                return this.rtMapDef;
            }

            set
            {
                // The setter stores a clone, so edits stay off the caller's object until
                // UpdateData hands the copy back. A null value throws here.
                this.rtMapDef = value.Clone();
            }
        }

        private AllPowerResult rtAllPowerResult;
        private bool rtDisposed;

        public AllPowerResult AllPowerResult
        {
            get
            {
                return this.rtAllPowerResult;
            }

            set
            {
                this.rtAllPowerResult = value;
            }
        }

        public IStarHelper StarHelper
        {
            set
            {
                this.rtStarHelper = value;
            }
        }

        public MapOptionsCombos()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// UpdateMapDef runs first, so the callback receives the already updated copy. A null
        /// callback still updates the internal state.
        /// </summary>
        void ISettingsView<PresMapDef>.UpdateData(Action<PresMapDef> afterUpdateAction)
        {
            this.UpdateMapDef();
            if (afterUpdateAction != null)
            {
                afterUpdateAction(this.rtMapDef);
            }
        }

        public void UpdateDataTileControl()
        {
        }

        void ISettingsView<PresMapDef>.SetData(PresMapDef data)
        {
            // Cloning here matches the MapDef setter, so the navigator's own PresMapDef is changed
            // only through the UpdateData callback.
            this.rtMapDef = data.Clone();
        }

        /// <summary>
        /// GetOptions must run before the two reads, so the inner control's properties reflect the
        /// current UI. rtMapDef must already be set, or the assignment throws.
        /// </summary>
        public void UpdateMapDef()
        {
            this.CtlOptionsControlCombos.GetOptions();

            this.rtAllPowerResult = this.CtlOptionsControlCombos.AllPowerResult;
            this.rtMapDef.BlockElementSettings = this.CtlOptionsControlCombos.BlockElementPresettings;
        }

        /// <summary>
        /// Requires rtMapDef to be set, since its BlockElementSettings are read. FillOptions comes
        /// last so the control fills from all three values just assigned.
        /// </summary>
        public void Init()
        {
            this.CtlOptionsControlCombos.StarHelper = this.rtStarHelper;
            this.CtlOptionsControlCombos.AllPowerResult = this.rtAllPowerResult;
            this.CtlOptionsControlCombos.BlockElementPresettings = this.rtMapDef.BlockElementSettings;

            this.CtlOptionsControlCombos.FillOptions();
        }

        public bool CheckUpdateData()
        {
            // The page does no validation, so it always accepts the current input.
            return true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The rtDisposed flag turns repeated calls into no-ops. The null-conditional call covers
        /// an inner control that was never created.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (this.rtDisposed)
            {
                return;
            }
            if (pmDisposing)
            {
                this.rtHandle.Dispose();
                this.CtlOptionsControlCombos?.Dispose();
            }
            this.rtDisposed = true;
        }
    }
}
