/*
 * Edits the ABCD class settings of a table definition: a checkbox for the analysis option and, for
 * each of four classes, a percentage and a color. Callers assign AllPowerResult and call SetData
 * before Init, because FillOptions reads both. Color buttons hold picked colors in their
 * backgrounds until UpdateData writes everything back and hands the stored definition to the
 * callback. Errors while filling or writing back are logged, not rethrown.
 */
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using System;
using System.Windows;
using System.Windows.Controls;
using PrinoVia.Helpers;
using GalmeVo.WPF.StaticHelpers;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using CalvoVia.Appearance;
using Unity;
using Unity.Resolution;

namespace SolriNia.WPF.TableOptions
{
    /// <summary>
    /// Interaction logic for TableOptionsAbc.xaml
    /// </summary>
    public partial class TableOptionsAbc : ISettingsView<PresTableDef>, IInitializableSettingsView, IDisposable
    {
        /// <summary>
        /// Set by SetData; FillOptions reads it and UpdateOptionsAbc writes to it.
        /// </summary>
        private PresTableDef rtTableDef;
        /// <summary>
        /// Only set through the write-only property. Its analysis options hold the Abcd on/off
        /// state, so UpdateData changes that shared object directly, not rtTableDef.
        /// </summary>
        private AllPowerResult rtAllPowerResult;
        private readonly IDialogService _dialogService;
        private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;

        public TableOptionsAbc()
        {
            InitializeComponent();

            // Resolved once here and used for every color picker dialog.
            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
        }
        public AllPowerResult AllPowerResult
        {
            set
            {
                this.rtAllPowerResult = value;
            }
        }
        /// <summary>
        /// The controls are written back before the callback runs, so it receives the updated
        /// definition; a null callback still updates.
        /// </summary>
        public void UpdateData(Action<PresTableDef> afterUpdateAction)
        {
            UpdateOptionsAbc();

            if (afterUpdateAction != null)
            {
                afterUpdateAction(rtTableDef);
            }
        }
        public void UpdateDataTileControl()
        {
        }
        /// <summary>
        /// Keeps the result of ProtobufHelper.Clone, not the passed object; every later read and
        /// write goes to this stored value.
        /// </summary>
        public void SetData(PresTableDef data)
        {
            rtTableDef = ProtobufHelper.Clone<PresTableDef>(data);
        }
        /// <summary>
        /// Needs SetData and AllPowerResult first; otherwise the null access inside FillOptions is
        /// caught and logged, and the controls stay unfilled.
        /// </summary>
        public void Init()
        {
            FillOptions();
        }
        /// <summary>
        /// The tooltip names come from each button's current brush. The cast throws if a background
        /// is not a SolidColorBrush, and that is logged.
        /// </summary>
        private void SetToolTipsColors()
        {
            try
            {
                ToolTipService.SetToolTip(btnClassAColor, StyleHelper.GetColorName((SolidColorBrush)btnClassAColor.Background));
                ToolTipService.SetToolTip(btnClassBColor, StyleHelper.GetColorName((SolidColorBrush)btnClassBColor.Background));
                ToolTipService.SetToolTip(btnClassCColor, StyleHelper.GetColorName((SolidColorBrush)btnClassCColor.Background));
                ToolTipService.SetToolTip(btnClassDColor, StyleHelper.GetColorName((SolidColorBrush)btnClassDColor.Background));
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }
        private void FillOptions()
        {
            try
            {
                // The checkbox reflects membership of Abcd in the data option set, not a field of
                // the table definition.
                cbAbcActivate.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Abcd);
                nupdAbcClassAPercentage.Value = rtTableDef.AbcdDef.ClassAPercent;
                nupdAbcClassBPercentage.Value = rtTableDef.AbcdDef.ClassBPercent;
                nupdAbcClassCPercentage.Value = rtTableDef.AbcdDef.ClassCPercent;
                nupdAbcClassDPercentage.Value = rtTableDef.AbcdDef.ClassDPercent;
                btnClassAColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTableDef.AbcdDef.ClassAColor);
                btnClassBColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTableDef.AbcdDef.ClassBColor);
                btnClassCColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTableDef.AbcdDef.ClassCColor);
                btnClassDColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTableDef.AbcdDef.ClassDColor);

                // This runs after the backgrounds are set, so the tooltips match the loaded
                // colors.
                SetToolTipsColors();
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }
        private void UpdateOptionsAbc()
        {
            try
            {
                // The option is removed first, so an unchecked or indeterminate (null) box leaves
                // it out. Only a checked box adds it back.
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.Abcd);
                if (cbAbcActivate.IsChecked is not null)
                {
                    if (cbAbcActivate.IsChecked.Value)
                    {
                         rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.Abcd);
                    }
                }
                rtTableDef.AbcdDef.ClassAPercent = Convert.ToDouble(nupdAbcClassAPercentage.Value);
                rtTableDef.AbcdDef.ClassBPercent = Convert.ToDouble(nupdAbcClassBPercentage.Value);
                rtTableDef.AbcdDef.ClassCPercent = Convert.ToDouble(nupdAbcClassCPercentage.Value);
                rtTableDef.AbcdDef.ClassDPercent = Convert.ToDouble(nupdAbcClassDPercentage.Value);
                // The buttons' backgrounds are the only place picked colors live until this
                // write-back.
                rtTableDef.AbcdDef.ClassAColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnClassAColor.Background);
                rtTableDef.AbcdDef.ClassBColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnClassBColor.Background);
                rtTableDef.AbcdDef.ClassCColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnClassCColor.Background);
                rtTableDef.AbcdDef.ClassDColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnClassDColor.Background);
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }
        /// <summary>
        /// There is no validation, so this never blocks the caller from accepting.
        /// </summary>
        public bool CheckUpdateData()
        {
            return true;
        }
        /// <summary>
        /// The button's current color seeds the picker. A null result, meaning the dialog was not
        /// confirmed with OK, leaves the button and tooltips unchanged.
        /// </summary>
        private void ColorButton_Click(object pmSender, RoutedEventArgs pmEventArgs)
        {
            if (pmSender is Button tmOrigButton)
            {
                ArgbColor color = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)tmOrigButton.Background);
                ArgbColor tmColor = ShowColorPickerDialog(color);
                if (tmColor != null)
                {
                    tmOrigButton.Background = StyleHelper.GetSolidColorBrushFromArgbColor(tmColor);

                    SetToolTipsColors();
                }
            }
        }
        /// <summary>
        /// This waits synchronously on the async dialog and returns the picker's data only for
        /// DialogResult.OK, otherwise null.
        /// </summary>
        private ArgbColor ShowColorPickerDialog(ArgbColor fixedColor)
        {
            ColorPickerDialog tmColorPicker = new();
            tmColorPicker.Init(fixedColor);

            if (_dialogService.ShowDialogWithResultAsync(new DialogPar { DialogType = DialogType.Dialog, Content = tmColorPicker, Width=680,Height=540,CanResize=false,CanMaximize=false }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
            {
                return tmColorPicker.GetData();
            }

            return null;
        }
        #region IDisposable Support
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// rtDisposed makes repeated calls do nothing. With pmDisposing false, only the flag is
        /// set.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                // get rid of managed resources
                rtHandle.Dispose();

                nupdAbcClassAPercentage?.Dispose();
                nupdAbcClassBPercentage?.Dispose();
                nupdAbcClassCPercentage?.Dispose();
                nupdAbcClassDPercentage?.Dispose();
            }

            rtDisposed = true;
        }
        #endregion
    }
}
