/*
 * A WPF settings panel for a graph definition's performance options. SetData stores a protobuf
 * clone of the incoming definition. Init copies that clone's values into the controls, and
 * UpdateData writes the controls back into it before handing it to the caller's callback. Init
 * must run after SetData, because it reads the stored definition. Dispose releases an owned handle
 * and the three numeric controls, and only does so once.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.Localization;
using BelveRio.CommonControls;
using PrinoVia.Helpers;
using CalvoVia.Controls.Graph;

namespace SolriNia.WPF.GraphicOptions
{
    /// <inheritdoc
    /// cref="UserControl" />
    public partial class GraphOptionsPerformance : UserControl, ISettingsView<PresGraphDef>, IDisposable, IInitializableSettingsView
    {
        public PresGraphDef GraphDef { get => rtGraphDef; set => rtGraphDef = value; }

        public GraphOptionsPerformance()
        {
            InitializeComponent();
            Localize();
        }

        private void Localize()
        {
            nupdColumnOptionsFastBitmapSeriesThreshold.ToolTip = ResourceExtensions.GetLocalized("FastBitmapTooltip");

        }

        public void Init()
        {
            // A column threshold of zero is treated as unset: the checkbox is forced on and the
            // defaults are shown. For example, 0 columns with 500 rows stored still displays 10000
            // and 1000.
            var rpmIsDefaultCounts = rtGraphDef.EmptyColsThreshold == 0;
            cbActivate.IsChecked = rtGraphDef.ActivateServerZeroLinesZeroCols || rpmIsDefaultCounts;

            nupdColumnOptionsFastBitmapSeriesThreshold.Value = rtGraphDef.SfUseFastBitmapSeriesTreshold;

            if (rpmIsDefaultCounts)
            {
                nupdThresholdValueColumns.Value = 10000;
                nupdThresholdValueRows.Value = 1000;
            }
            else
            {
                nupdThresholdValueColumns.Value = rtGraphDef.EmptyColsThreshold;
                nupdThresholdValueRows.Value = rtGraphDef.EmptyRowsThreshold;
            }
        }

        public void UpdateGraphDef()
        {
            // A null (indeterminate) IsChecked converts to false.
            rtGraphDef.ActivateServerZeroLinesZeroCols = Convert.ToBoolean(cbActivate.IsChecked);
            rtGraphDef.EmptyColsThreshold = Convert.ToInt32(nupdThresholdValueColumns.Value);
            rtGraphDef.EmptyRowsThreshold = Convert.ToInt32(nupdThresholdValueRows.Value);
            rtGraphDef.SfUseFastBitmapSeriesTreshold = Convert.ToInt32(nupdColumnOptionsFastBitmapSeriesThreshold.Value);
        }

        void ISettingsView<PresGraphDef>.UpdateData(Action<PresGraphDef> afterUpdateAction)
        {
            UpdateGraphDef();
            // The callback gets the edited clone, not the object passed to SetData. A null
            // callback is skipped.
            afterUpdateAction?.Invoke(GraphDef);
        }

        public void UpdateDataTileControl()
        {
            // Not impllemted
        }

        void ISettingsView<PresGraphDef>.SetData(PresGraphDef data)
        { 
            // Cloning keeps the caller's instance unchanged until UpdateData returns the clone.
            GraphDef = ProtobufHelper.Clone(data);
        }

        public bool CheckUpdateData()
        {
            // Input is always reported as valid.
            return true;
        }

        #region Destruktor

        readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
        bool rtDisposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // This flag makes repeated calls do nothing. When pmDisposing is false, only the flag
            // is set.
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                rtHandle.Dispose();

                nupdColumnOptionsFastBitmapSeriesThreshold?.Dispose();
                nupdThresholdValueColumns?.Dispose();
                nupdThresholdValueRows?.Dispose();
            }

            rtDisposed = true;
        }
        #endregion

        private PresGraphDef rtGraphDef;
    }
}
