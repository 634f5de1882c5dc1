/*
 * Keeps a working set of export settings for a StarGenSettings object between loading and saving.
 * SetData stores the settings, takes the working object from Clone() of their
 * XylonaExportSettings, and calls Init, which fills any missing table or color with a new default.
 * UpdateData assigns the working object back to the stored settings and passes them to the
 * caller's callback. UpdateData relies on SetData having run first, because rtStarGenSettings
 * starts as null.
 */
using BelveRio.CommonControls;
using CalvoVia.Appearance;
using CalvoVia.MetaInfos;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace GalmeVo.WPF.Config.Controls
{
    [SuppressMessage("Layout", "CA1806")]
    public partial class ConfiguratorXylonaExport : UserControl, IConfiguratorXylonaExport
    {
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
        private ETableType rtExportSettingType = ETableType.Dynamic;
        private PresXylonaExportExt? rtXylonaExportSettingsExt;
        private StarGenSettings rtStarGenSettings = null!;
        private bool rtDisposed;

        public ConfiguratorXylonaExport()
        {
            InitializeComponent();
        }

        public void UpdateData(Action<StarGenSettings> afterUpdateAction)
        {
            rtStarGenSettings.XylonaExportSettings = rtXylonaExportSettingsExt;
            afterUpdateAction(rtStarGenSettings);
        }

        public void UpdateDataTileControl()
        {
        }

        public void SetData(StarGenSettings starGenSettings)
        {
            this.rtStarGenSettings = starGenSettings;
            // If starGenSettings is null, the null-conditional yields null here, and Init then
            // creates a fresh PresXylonaExportExt.
            rtXylonaExportSettingsExt = rtStarGenSettings?.XylonaExportSettings.Clone();

            Init();

        }

        public void Init()
        {
            // Init must leave the working object non-null, because the three ref calls below read
            // its fields.
            rtXylonaExportSettingsExt ??= new PresXylonaExportExt();

            initXylonaExport(ref rtXylonaExportSettingsExt.DynamicTable);
            initXylonaExport(ref rtXylonaExportSettingsExt.InputTable);
            initXylonaExport(ref rtXylonaExportSettingsExt.StaticTable);

            rtExportSettingType = ETableType.Dynamic;
        }

        /// <summary>
        /// Taking the table by ref lets a null table field be replaced in the owning object itself,
        /// not just in a local copy of the reference.
        /// </summary>
        private void initXylonaExport(ref PresXylonaExport pmXylonaExportTableIn)
        {
            pmXylonaExportTableIn ??= new PresXylonaExport();
            pmXylonaExportTableIn.BasisColor ??= new ArgbColor();
            pmXylonaExportTableIn.CalcColor ??= new ArgbColor();
        }

        public bool CheckUpdateData()
        {
            return true;
        }

        public void Dispose()
        {
            Dispose(pmDisposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The rtDisposed guard makes repeated calls do nothing; the handle and the working
        /// settings are released only on the pmDisposing path.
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

                rtXylonaExportSettingsExt = null;
            }

            rtDisposed = true;
        }
    }
}
