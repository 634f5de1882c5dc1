/*
 * Edits the dynamic-table part of the export settings through WPF controls. SetData stores the
 * settings and takes the working object from Clone() of their XylonaExportSettings. Init fills in
 * missing tables and colors, selects DynamicTable as the table being edited, and copies its values
 * into the controls. UpdateData reads the controls back into that table and into
 * ResolveAbstractMembers on the stored settings, then assigns the working object to the settings
 * and passes them to the callback. The expected order is SetData, Init, UpdateData, since both
 * UpdateConfigurator and UpdateSettingControls dereference fields that only those calls set.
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
    public partial class ConfiguratorXylonaExportDynamic : UserControl, IConfiguratorXylonaExportDynamic
    {
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
        private PresXylonaExportExt? rtXylonaExportSettingsExt;
        private PresXylonaExport? rtXylonaExportSettings;
        private StarGenSettings rtStarGenSettings = null!;
        private bool rtDisposed;

        public ConfiguratorXylonaExportDynamic()
        {
            InitializeComponent();
        }

        public void Init()
        {
            rtXylonaExportSettingsExt ??= new PresXylonaExportExt();

            InitXylonaExport(ref rtXylonaExportSettingsExt.DynamicTable);
            InitXylonaExport(ref rtXylonaExportSettingsExt.InputTable);
            InitXylonaExport(ref rtXylonaExportSettingsExt.StaticTable);

            // PresXylonaExport is a reference type, since it accepts ??= without being declared
            // nullable, so this field and DynamicTable are the same object. Edits made in
            // UpdateConfigurator therefore reach the object assigned to the settings in
            // UpdateData.
            rtXylonaExportSettings = rtXylonaExportSettingsExt.DynamicTable;

            UpdateSettingControls();
        }

        public void UpdateData(Action<StarGenSettings> afterUpdateAction)
        {
            UpdateConfigurator();

            rtStarGenSettings.XylonaExportSettings = rtXylonaExportSettingsExt;

            afterUpdateAction(rtStarGenSettings);
        }

        public void UpdateDataTileControl()
        {
        }

        public void SetData(StarGenSettings starGenSettings)
        {
            rtStarGenSettings = starGenSettings;

            // Unlike the non-dynamic configurator, SetData does not call Init here, so the
            // controls and the edited table are refreshed only when Init runs afterwards.
            rtXylonaExportSettingsExt = rtStarGenSettings?.XylonaExportSettings.Clone();
        }

        private void UpdateConfigurator()
        {
            // IsChecked is nullable; an indeterminate (null) state is stored as false for these
            // three flags.
            rtXylonaExportSettings!.ShowSlicerInTitle = ShowSlicerInTitle.IsChecked.HasValue && ShowSlicerInTitle.IsChecked.Value;
            rtXylonaExportSettings.ShowAnalysisOptionsInTitle = ShowAnalyseOptions2.IsChecked.HasValue && ShowAnalyseOptions2.IsChecked.Value;
            rtXylonaExportSettings.IgnoreOriginalTableStyles = IgnoreOriginalStyles.IsChecked.HasValue && IgnoreOriginalStyles.IsChecked.Value;
            rtXylonaExportSettings.Title1 = Title1.Text;
            rtXylonaExportSettings.Title2 = Title2.Text;

            // ShowSlicer and ShowTitle are written as True, and CreateSpace as False, no matter
            // what the controls show.
            rtXylonaExportSettings.ShowSlicer = PresXylonaExport.EStarThreeStateBool.True;
            rtXylonaExportSettings.ShowTitle = PresXylonaExport.EStarThreeStateBool.True;
            // GetThreeStateCheckbox maps checked to True, unchecked to False and indeterminate to
            // Off.
            rtXylonaExportSettings.CreateFullHeader = GetThreeStateCheckbox(CreateFullHeader);
            rtXylonaExportSettings.CreateSpace = PresXylonaExport.EStarThreeStateBool.False;
            rtXylonaExportSettings.CreateDrilldownCmds = PresXylonaExport.EStarThreeStateBool.False;
            rtXylonaExportSettings.ShowNegativeNumbersRed = GetThreeStateCheckbox(ShowNegativeNumbersRed);
            rtXylonaExportSettings.CreateDrilldownCmds = GetThreeStateCheckbox(CreateDrilldown);
            // An indeterminate ResolveAbstractMembers box leaves the stored flag as it was; the
            // three checkboxes further down follow the same rule.
            if (ResolveAbstractMembers.IsChecked.HasValue)
            {
                rtStarGenSettings!.ResolveAbstractMembers = ResolveAbstractMembers.IsChecked.Value;
            }
            // The control's value is turned into text and parsed. A value of 3 gives "3" and
            // stores 3, while text that does not parse as an int keeps the earlier offset.
            if (int.TryParse(ColumnOffset.Value.ToString(), out int columnOffset))
            {
                rtXylonaExportSettings.ColumnOffset = columnOffset;
            }
            if (int.TryParse(RowOffset.Value.ToString(), out int rowOffset))
            {
                rtXylonaExportSettings.RowOffset = rowOffset;
            }
            if (ShowDocumentName.IsChecked.HasValue)
            {
                rtXylonaExportSettings.ShowDocumentName = ShowDocumentName.IsChecked.Value;
            }
            if (ShowDateTime.IsChecked.HasValue)
            {
                rtXylonaExportSettings.ShowDateTime = ShowDateTime.IsChecked.Value;
            }
            if (ShowAnalyseOptions.IsChecked.HasValue)
            {
                rtXylonaExportSettings.ShowAnalyseOptions = ShowAnalyseOptions.IsChecked.Value;
            }
        }

        private void UpdateSettingControls()
        {
            ShowSlicerInTitle.IsChecked = rtXylonaExportSettings!.ShowSlicerInTitle;
            ShowAnalyseOptions2.IsChecked = rtXylonaExportSettings.ShowAnalysisOptionsInTitle;
            // A null or empty Title1 leaves the control's current text in place. Title2 skips only
            // null, so an empty Title2 clears its box.
            if (rtXylonaExportSettings.Title1 != null && !rtXylonaExportSettings.Title1.Equals(""))
            {
                Title1.Text = rtXylonaExportSettings.Title1;
            }

            if (rtXylonaExportSettings.Title2 != null)
            {
                Title2.Text = rtXylonaExportSettings.Title2;
            }

            IgnoreOriginalStyles.IsChecked = rtXylonaExportSettings.IgnoreOriginalTableStyles;

            SetThreeStateCheckbox(CreateFullHeader, rtXylonaExportSettings.CreateFullHeader);
            SetThreeStateCheckbox(CreateDrilldown, rtXylonaExportSettings.CreateDrilldownCmds);
            SetThreeStateCheckbox(ShowNegativeNumbersRed, rtXylonaExportSettings.ShowNegativeNumbersRed);
            ShowDateTime.IsChecked = rtXylonaExportSettings.ShowDateTime;
            ShowAnalyseOptions.IsChecked = rtXylonaExportSettings.ShowAnalyseOptions;
            ShowDocumentName.IsChecked = rtXylonaExportSettings.ShowDocumentName;
            ColumnOffset.Value = rtXylonaExportSettings.ColumnOffset;
            RowOffset.Value = rtXylonaExportSettings.RowOffset;
            ResolveAbstractMembers.IsChecked = rtStarGenSettings!.ResolveAbstractMembers;
        }

        /// <summary>
        /// True checks the box, while both Off and False uncheck it, so Off cannot be told apart
        /// from False on screen. A null or non-CheckBox control, and any other enum value, leaves
        /// the control unchanged.
        /// </summary>
        private void SetThreeStateCheckbox(Control pmControlIn, PresXylonaExport.EStarThreeStateBool pmStateIn)
        {
            if (pmControlIn != null)
            {
                switch (pmStateIn)
                {
                    case PresXylonaExport.EStarThreeStateBool.True:
                        if (pmControlIn is CheckBox checkBox)
                        {
                            checkBox.IsChecked = true;
                        }

                        break;
                    case PresXylonaExport.EStarThreeStateBool.Off:
                    case PresXylonaExport.EStarThreeStateBool.False:
                        if (pmControlIn is CheckBox checkBox1)
                        {
                            checkBox1.IsChecked = false;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Returns Off for a null control, a control that is not a CheckBox, or an indeterminate
        /// box. This is the only path that produces Off.
        /// </summary>
        private PresXylonaExport.EStarThreeStateBool GetThreeStateCheckbox(Control pmControlIn)
        {
            if (pmControlIn != null)
            {
                if (pmControlIn is CheckBox checkBox)
                {
                    if (checkBox.IsChecked.HasValue)
                    {
                        return checkBox.IsChecked.Value ? PresXylonaExport.EStarThreeStateBool.True : PresXylonaExport.EStarThreeStateBool.False;
                    }
                    
                }
            }

            return PresXylonaExport.EStarThreeStateBool.Off;
        }

        /// <summary>
        /// The ref parameter lets a null table field be replaced in the owning PresXylonaExportExt.
        /// Null BasisColor and CalcColor are then replaced with new ArgbColor instances.
        /// </summary>
        private void InitXylonaExport(ref PresXylonaExport pmXylonaExportTableIn)
        {
            pmXylonaExportTableIn ??= new PresXylonaExport();
            pmXylonaExportTableIn.BasisColor ??= new ArgbColor();
            pmXylonaExportTableIn.CalcColor ??= new ArgbColor();
        }

        /// <summary>
        /// Accepts the entered data in every case; no field is checked.
        /// </summary>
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
        /// The rtDisposed guard prevents disposing twice. On the pmDisposing path, the
        /// null-conditional calls also dispose the title and offset controls, skipping any that are
        /// null.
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
