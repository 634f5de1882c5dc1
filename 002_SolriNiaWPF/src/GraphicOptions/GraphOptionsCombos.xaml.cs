/*
 * Hosts the options for combination graphs and delegates all editing to the embedded
 * CtlOptionsControlCombos. The caller sets AllPowerResult and StarHelper before Init, which passes
 * both, plus the graph definition's BlockElementSettings, to the child and has it fill its
 * options. SetData replaces the GraphDef on the held AllPowerResult, so AllPowerResult must
 * already be set. UpdateData runs UpdateGraphDef, which makes the child write back its options,
 * adopts the child's result and copies the block settings into its graph definition before passing
 * that definition to the callback.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;
using BelveRio.CommonControls;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using Unity;

namespace SolriNia.WPF.GraphicOptions
{
    /// <summary>
    /// Optionen für Kombinationsgraphen
    /// </summary>
    public partial class GraphOptionsCombos : UserControl, ISettingsView<PresGraphDef>, IDisposable, IInitializableSettingsView
    {
        // codeanalysis-Fix
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        private Boolean rtDisposed;
        /// <summary>
        /// Holds the graph definition inside GraphDef and is replaced by the child's instance in
        /// UpdateGraphDef.
        /// </summary>
        private AllPowerResult rtAllPowerResult;
        /// <summary>
        /// Write-only here; it is only forwarded to the child in Init.
        /// </summary>
        private IStarHelper rtStarHelper;


        /// <summary>
        /// Konstruktor
        /// </summary>
        public GraphOptionsCombos()
        {
            this.InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Graphdefinition
        /// </summary>
        public AllPowerResult AllPowerResult
        {
            get { return rtAllPowerResult; }

            set { rtAllPowerResult = value; }
        }

        /// <summary>
        /// Starhelper
        /// </summary>
        public IStarHelper StarHelper
        {
            set { rtStarHelper = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initialisierung
        /// </summary>
        public void Init()
        {
            CtlOptionsControlCombos.StarHelper = rtStarHelper;
            CtlOptionsControlCombos.AllPowerResult = rtAllPowerResult;
            // The child edits this settings object, and UpdateGraphDef later copies the child's
            // value back into the definition.
            CtlOptionsControlCombos.BlockElementPresettings = rtAllPowerResult.GraphDef.BlockElementSettings;

            // Must run after the three assignments above, since the child fills its options from
            // them.
            CtlOptionsControlCombos.FillOptions();
        }

        #endregion

        #region ISettingsView<PresGraphDef> Members

        /// <param name="data"></param>
        void ISettingsView<PresGraphDef>.SetData(PresGraphDef data)
        {
            // Throws if AllPowerResult has not been set, because the clone is stored on that
            // object.
            rtAllPowerResult.GraphDef = ProtobufHelper.Clone(data);
        }

        /// <param name="afterUpdateAction"></param>
        void ISettingsView<PresGraphDef>.UpdateData(Action<PresGraphDef> afterUpdateAction)
        {
            UpdateGraphDef();

            // The callback receives the definition of the AllPowerResult adopted from the child in
            // UpdateGraphDef.
            afterUpdateAction?.Invoke(rtAllPowerResult.GraphDef);
        }


        public void UpdateDataTileControl()
        {
        }

        /// <summary>
        /// Übernimmt die Daten in die Grafikdefinition
        /// </summary>
        public void UpdateGraphDef()
        {
            // The child must collect its options first, so that the reads below see the edited
            // values.
            CtlOptionsControlCombos.GetOptions();

            // From here on, this control holds the same AllPowerResult instance as the child.
            rtAllPowerResult = CtlOptionsControlCombos.AllPowerResult;

            rtAllPowerResult.GraphDef.BlockElementSettings = CtlOptionsControlCombos.BlockElementPresettings;
        }
        #endregion

        #region Events

        private void GraphOptionsCombos_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Localize the GraphOptionsCombos view
            Localize();
        }

        private void Localize()
        {
        }


        #endregion


        #region IViewValidate Members

        /// <summary>
        /// ISettingsView Anzeige
        /// </summary>
        /// <returns></returns>
        public Boolean CheckUpdateData()
        {
            return true;
        }

        #endregion


        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        private void Dispose(Boolean pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                // dispose managed objects
                rtHandle.Dispose();
                // The embedded child control is disposed together with this view.
                CtlOptionsControlCombos?.Dispose();
            }

            rtDisposed = true;
        }
        #endregion
    }
}
