/*
 * Edits the export settings of the static table and keeps the dynamic and input table settings
 * alongside it. SetData stores the settings object and the Clone result of its export settings.
 * Init makes sure all three tables and their colors exist, picks the static table and fills the
 * controls from it. UpdateData reads the controls back into that table, assigns the export
 * settings to the stored settings object and passes it to the callback. SetData and Init must run
 * before UpdateData, because the table being edited is only chosen in Init.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Runtime.InteropServices;
using BelveRio.CommonControls;
using CalvoVia.Appearance;
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.Config.Controls
{
    /// <summary>
    /// Interaction logic for ConfiguratorXylonaExportStatic.xaml
    /// </summary>
    public partial class ConfiguratorXylonaExportStatic : IConfiguratorXylonaExportStatic, IDisposable
    {
        /// <summary>
        /// Holds the export settings for the dynamic, input and static tables; SetData replaces it
        /// and UpdateData writes it back onto rtStarGenSettings.
        /// </summary>
        private PresXylonaExportExt rtXylonaExportSettingsExt;
        /// <summary>
        /// Refers to the static table of rtXylonaExportSettingsExt, the only table these controls
        /// edit; it stays null until Init runs.
        /// </summary>
        private PresXylonaExport rtXylonaExportSettings;
        /// <summary>
        /// Settings object received in SetData; UpdateData assigns the edited export settings onto
        /// it and hands it to the callback.
        /// </summary>
        private StarGenSettings rtStarGenSettings;

        /// <summary>
        /// Set once the object is disposed, so a second Dispose call returns early.
        /// </summary>
        private bool rtDisposed;
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        public ConfiguratorXylonaExportStatic()
        {
            InitializeComponent();
        }

        public void Init()
        {
            if (rtXylonaExportSettingsExt == null)
            {
                rtXylonaExportSettingsExt = new PresXylonaExportExt();
            }
            // Passing the table by ref lets initXylonaExport store a new instance back into the
            // field when the table is null.
            this.initXylonaExport(ref rtXylonaExportSettingsExt.DynamicTable);
            this.initXylonaExport(ref rtXylonaExportSettingsExt.InputTable);
            this.initXylonaExport(ref rtXylonaExportSettingsExt.StaticTable);
            
            this.rtXylonaExportSettings = rtXylonaExportSettingsExt.StaticTable;

            this.UpdateSettingControls();
        }

        /// <summary>
        /// Control values reach the static table first, and the callback then receives the settings
        /// object with the whole export settings, including the dynamic and input tables as they
        /// are held.
        /// </summary>
        public void UpdateData(Action<StarGenSettings> afterUpdateAction)
        {
            this.UpdateConfigurator();
            rtStarGenSettings.XylonaExportSettings = rtXylonaExportSettingsExt;

            afterUpdateAction(rtStarGenSettings);
        }

        public void UpdateDataTileControl()
        {
        }

        /// <summary>
        /// A null starGenSettings leaves rtXylonaExportSettingsExt null, so Init then creates fresh
        /// export settings.
        /// </summary>
        public void SetData(StarGenSettings starGenSettings)
        {
            this.rtStarGenSettings = starGenSettings;
            this.rtXylonaExportSettingsExt = starGenSettings?.XylonaExportSettings.Clone();
        }

        private void UpdateConfigurator()
        {
            // An indeterminate checkbox (IsChecked null) is stored as false for these three flags.
            this.rtXylonaExportSettings.ShowSlicerInTitle = ShowSlicerInTitle.IsChecked != null && ShowSlicerInTitle.IsChecked.Value;
            this.rtXylonaExportSettings.ShowAnalysisOptionsInTitle = ShowAnalyseOptions2.IsChecked != null && ShowAnalyseOptions2.IsChecked.Value;
            this.rtXylonaExportSettings.IgnoreOriginalTableStyles = IgnoreOriginalStyles.IsChecked != null && IgnoreOriginalStyles.IsChecked.Value;

            rtXylonaExportSettings.Title1 = Title1.Text;
            rtXylonaExportSettings.Title2 = Title2.Text;
            rtXylonaExportSettings.ShowSlicer = this.GetThreeStateCheckbox(this.CreateSlicer);
            // The title is always shown, and the space and drilldown options are always off,
            // whatever the controls show.
            rtXylonaExportSettings.ShowTitle = PresXylonaExport.EStarThreeStateBool.vtsTrue;
            rtXylonaExportSettings.CreateFullHeader = this.GetThreeStateCheckbox(this.CreateFullHeader);
            rtXylonaExportSettings.CreateSpace = PresXylonaExport.EStarThreeStateBool.vtsFalse;
            rtXylonaExportSettings.CreateDrilldownCmds = PresXylonaExport.EStarThreeStateBool.vtsFalse;
            rtXylonaExportSettings.ShowNegativeNumbersRed = this.GetThreeStateCheckbox(this.ShowNegativeNumbersRed);

            // The value is parsed from its text, so 3 gives "3" and then 3, while a text such as
            // "2.5" fails to parse and keeps the stored offset.
            if (int.TryParse(ColumnOffset.Value.ToString(), out int pmInt))
            {
                rtXylonaExportSettings.ColumnOffset = pmInt;
            }

            if (int.TryParse(RowOffset.Value.ToString(), out pmInt))
            {
                rtXylonaExportSettings.RowOffset = pmInt;
            }

            // Unlike the title flags above, an indeterminate checkbox here leaves the stored value
            // unchanged.
            if (ShowDocumentName.IsChecked != null)
            {
                rtXylonaExportSettings.ShowDocumentName = ShowDocumentName.IsChecked.Value;
            }

            if (ShowDateTime.IsChecked != null)
            {
                rtXylonaExportSettings.ShowDateTime = ShowDateTime.IsChecked.Value;
            }

            if (ShowAnalyseOptions.IsChecked != null)
            {
                rtXylonaExportSettings.ShowAnalyseOptions = ShowAnalyseOptions.IsChecked.Value;
            }
        }

        private void UpdateSettingControls()
        {
            this.ShowSlicerInTitle.IsChecked = rtXylonaExportSettings.ShowSlicerInTitle;
            this.ShowAnalyseOptions2.IsChecked = rtXylonaExportSettings.ShowAnalysisOptionsInTitle;

            // A null or empty Title1 leaves the text box as it is; Title2 is only skipped when
            // null, so an empty Title2 clears its box.
            if (!string.IsNullOrEmpty(rtXylonaExportSettings.Title1) && !rtXylonaExportSettings.Title1.Equals(""))
            {
                Title1.Text = rtXylonaExportSettings.Title1;
            }

            if (rtXylonaExportSettings.Title2 != null)
            {
                Title2.Text = rtXylonaExportSettings.Title2;
            }

            this.IgnoreOriginalStyles.IsChecked = rtXylonaExportSettings.IgnoreOriginalTableStyles;

            this.SetThreeStateCheckbox(this.CreateSlicer, rtXylonaExportSettings.ShowSlicer);
            this.SetThreeStateCheckbox(this.CreateFullHeader, rtXylonaExportSettings.CreateFullHeader);
            this.SetThreeStateCheckbox(this.ShowNegativeNumbersRed, rtXylonaExportSettings.ShowNegativeNumbersRed);
            this.ShowDateTime.IsChecked = rtXylonaExportSettings.ShowDateTime;
            this.ShowAnalyseOptions.IsChecked = rtXylonaExportSettings.ShowAnalyseOptions;
            this.ShowDocumentName.IsChecked = rtXylonaExportSettings.ShowDocumentName;
            ColumnOffset.Value = rtXylonaExportSettings.ColumnOffset;
            RowOffset.Value = rtXylonaExportSettings.RowOffset;
        }

        #region Helper Methods
        /// <summary>
        /// Controls that are not checkboxes are ignored, and vtsUndefined shows as unchecked, so
        /// reading the box back turns vtsUndefined into vtsFalse.
        /// </summary>
        private void SetThreeStateCheckbox(Control pmControlIn, PresXylonaExport.EStarThreeStateBool pmStateIn)
        {
            if (pmControlIn != null)
            {
                switch (pmStateIn)
                {
                    case PresXylonaExport.EStarThreeStateBool.vtsTrue:
                        if (pmControlIn is CheckBox pmCheckboxIn)
                            pmCheckboxIn.IsChecked = true;
                        break;

                    case PresXylonaExport.EStarThreeStateBool.vtsUndefined:
                        // for checkboxes set it to false
                    case PresXylonaExport.EStarThreeStateBool.vtsFalse:
                        if (pmControlIn is CheckBox star3StateCheckBox)
                            star3StateCheckBox.IsChecked = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Checked gives vtsTrue and unchecked gives vtsFalse; a null control, a control that is
        /// not a checkbox, or an indeterminate box gives vtsUndefined.
        /// </summary>
        private PresXylonaExport.EStarThreeStateBool GetThreeStateCheckbox(Control control)
        {
            if (control != null)
            {
                if (control is CheckBox checkbox && checkbox.IsChecked != null)
                {
                    if (!checkbox.IsChecked.Value)
                    {
                        return PresXylonaExport.EStarThreeStateBool.vtsFalse;
                    }
                    else
                    {
                        return PresXylonaExport.EStarThreeStateBool.vtsTrue;
                    }
                }
            }

            return PresXylonaExport.EStarThreeStateBool.vtsUndefined;
        }

        /// <summary>
        /// Fills in a missing table and its BasisColor and CalcColor with new instances, so later
        /// code can read them without null checks.
        /// </summary>
        private void initXylonaExport(ref PresXylonaExport pmXylonaExportTableIn)
        {
            if (pmXylonaExportTableIn == null)
            {
                pmXylonaExportTableIn = new PresXylonaExport();
            }

            if (pmXylonaExportTableIn.BasisColor == null)
            {
                pmXylonaExportTableIn.BasisColor = new ArgbColor();
            }

            if (pmXylonaExportTableIn.CalcColor == null)
            {
                pmXylonaExportTableIn.CalcColor = new ArgbColor();
            }
        }
        #endregion

        /// <summary>
        /// Always returns true, so these settings never block an update.
        /// </summary>
        public bool CheckUpdateData()
        {
            return true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only a call with pmDisposing true frees the handle and the text and offset controls;
        /// rtDisposed is set in both cases.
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
                Title1?.Dispose();
                Title2?.Dispose();
                ColumnOffset?.Dispose();
                RowOffset?.Dispose();
            }

            rtDisposed = true;
        }
    }
}
