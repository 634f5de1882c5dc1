/*
 * Hosts CtlOptionsControlCombos to edit the block element presettings of the TachoDef inside an
 * AllPowerResult. The caller sets AllPowerResult and StarHelper before Init. Init passes both to
 * the inner control, together with TachoDef.BlockElementSettings, and fills it. SetData swaps a
 * clone into the result's TachoDef. UpdateData uses UpdateOptions to pull the inner control's
 * options back, then hands the TachoDef to the callback when one is given. Labels are localized
 * when the control is loaded.
 */
using System.Runtime.InteropServices;
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Controls;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Tacho;

namespace SolriNia.WPF.TachoOptions
{
    /// <summary>
    /// Interaction logic for TachoOptionsCombos.xaml
    /// </summary>
    public partial class TachoOptionsCombos : UserControl, ISettingsView<PresTachoDef>, IDisposable, IInitializableSettingsView
    {
        /// <summary>
        /// The result object shared with the inner control. UpdateOptions replaces it with the
        /// inner control's AllPowerResult.
        /// </summary>
        private AllPowerResult rtAllPowerResult;
        private IStarHelper rtStarHelper;
        private bool rtDisposed;
        readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        public TachoOptionsCombos()
        {
            InitializeComponent();
        }

        public AllPowerResult AllPowerResult
        {
            get { return rtAllPowerResult; }
            set { rtAllPowerResult = value; }
        }

        public IStarHelper StarHelper
        {
            set { rtStarHelper = value; }
        }
        /// <summary>
        /// AllPowerResult must be set first, because rtAllPowerResult.TachoDef is dereferenced
        /// here.
        /// </summary>
        public void Init()
        { 
            CtlOptionsControlCombos.StarHelper = rtStarHelper;
            CtlOptionsControlCombos.AllPowerResult = rtAllPowerResult;
            CtlOptionsControlCombos.BlockElementPresettings = rtAllPowerResult.TachoDef.BlockElementSettings;
            CtlOptionsControlCombos.FillOptions();
        }

        #region ISettingsView

        /// <summary>
        /// Reachable only through the ISettingsView interface. It replaces TachoDef on the shared
        /// result but does not refill the inner control.
        /// </summary>
        void ISettingsView<PresTachoDef>.SetData(PresTachoDef data)
        {
            rtAllPowerResult.TachoDef = ProtobufHelper.Clone(data);
        }

        void ISettingsView<PresTachoDef>.UpdateData(Action<PresTachoDef> afterUpdateAction)
        {
            UpdateOptions();

            // A null callback is allowed, and the options are still gathered into the result.
            if (afterUpdateAction != null)
            {
                afterUpdateAction(rtAllPowerResult.TachoDef);
            }
        }

        public void UpdateDataTileControl()
        {
            
        }

        #endregion
        
        /// <summary>
        /// GetOptions runs first so the inner control's AllPowerResult and BlockElementPresettings
        /// hold the edited values. The result field then adopts the inner control's object, and its
        /// TachoDef receives the presettings.
        /// </summary>
        public void UpdateOptions()
        {
            CtlOptionsControlCombos.GetOptions();
            rtAllPowerResult = CtlOptionsControlCombos.AllPowerResult;
            rtAllPowerResult.TachoDef.BlockElementSettings = CtlOptionsControlCombos.BlockElementPresettings;
        }

        private void Localize()
        {
            HeaderDimensionTextBlock.Text = "HeaderDimensions".GetLocalized();
        }

        private void TachoOptionsCombos_OnLoaded(object sender, RoutedEventArgs e)
        {
            Localize();
        }

        public bool CheckUpdateData()
        {
            return true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                rtHandle.Dispose();
                // The inner control is disposed together with this view.
                CtlOptionsControlCombos.Dispose();
            }

            rtDisposed = true;
        }

    }
}
