/*
 * Edits the data-input options of a table definition: editing, scaled input, immediate or batch
 * writes, recalculation after sending, colour marking of base and calculated cells, and min/max
 * input limits. The host calls SetData first and then Init, which loads the definition into the
 * check boxes, colour buttons and numeric fields and localizes the labels. Check box changes
 * re-run EnableDisableControls so dependent controls stay in step, and the colour buttons open a
 * modal picker. UpdateData writes the controls back into the definition and hands it, or the
 * result, to the caller's callback.
 */
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Table;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using Unity;

namespace SolriNia.WPF.TableOptions
{
    /// <summary>
    /// Interaction logic for TableOptionsInput.xaml
    /// </summary>
    public partial class TableOptionsInput : IInitializableSettingsView, ISettingsView<PresTableDef>, ISettingsView<AllPowerResult>, IDisposable
    {
        /// <summary>
        /// Holds a clone made in SetData, so edits stay local until UpdateData passes them on. It
        /// must be set before Init, because FillOptions reads it.
        /// </summary>
        PresTableDef rtTableDef;
        /// <summary>
        /// Stored as given, without cloning, and read here only through isTextCube.
        /// </summary>
        AllPowerResult rtAllPowerResult;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// True only when the result, its dataset and the TextCube flag are all present. A null
        /// result counts as not a text cube.
        /// </summary>
        bool isTextCube => rtAllPowerResult != null && rtAllPowerResult.StarDataset != null && rtAllPowerResult.StarDataset.TextCube;

        public TableOptionsInput()
        {
            InitializeComponent();
            // Resolved once from the static container and used only by ShowColorPickerDialog.
            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
        }

        public void Init()
        {
            // If SetData was not called, FillOptions fails on the null definition. The exception
            // is logged, the controls keep their XAML defaults, and Localize still runs.
            FillOptions();
            Localize();
        }

        private void Localize()
        {
            lblDataInputHeader.Text = "DataInput".GetLocalized();
            cbAllowEdit.Content = "Activate".GetLocalized();
            cbScaledInput.Content = "ScaledInput".GetLocalized();
            cbSendImmediately.Content = "SendInputValueDirectlyAfterEachInputChange".GetLocalized();
            cbRecalcAfterSendData.Content = "RecalcAfterSendData".GetLocalized();
            cbShowInputErrors.Content = "DisplayWarningsForWriteErrors".GetLocalized();
            lblColorMakingHeader.Text = "ColorMarking".GetLocalized();
            cbUseBasisColor.Content = "ColorBaseDataCells".GetLocalized();
            cbUseCalcColor.Content = "ColorCalculatedDataCells".GetLocalized();
            lblLimitsHeader.Text = "LimitInputValues".GetLocalized();
            cbMinValue.Content = "MinimumValue".GetLocalized();
            cbMaxValue.Content = "MaximumValue".GetLocalized();
        }

        #region Interface
        public void SetData(PresTableDef data)
        {
            rtTableDef = data.Clone();
        }

        public void SetData(AllPowerResult allPowerResult)
        {
            rtAllPowerResult = allPowerResult;
        }

        public void UpdateData(Action<PresTableDef> afterUpdateAction)
        {
            // Both UpdateData overloads run the same write-back. The AllPowerResult overload
            // refreshes rtTableDef too but passes the result on unchanged.
            UpdateOptionsInput();

            afterUpdateAction?.Invoke(rtTableDef);
        }

        public void UpdateData(Action<AllPowerResult> afterUpdateAction)
        {
            UpdateOptionsInput();

            afterUpdateAction?.Invoke(rtAllPowerResult);
        }

        public void UpdateDataTileControl()
        {
        }
        #endregion
        /// <summary>
        /// Any check box state change recomputes the enabled states of all dependent controls.
        /// </summary>
        private void CheckBox_CheckedChanged(object pmSender, RoutedEventArgs pmEventArgs)
        {
            EnableDisableControls();
        }

        private void EnableDisableControls()
        {
            try
            {
                // An indeterminate (null) IsChecked leaves the button's enabled state as it was.
                if (cbUseBasisColor.IsChecked.HasValue)
                {
                    btnBasisColor.IsEnabled = cbUseBasisColor.IsChecked.Value;
                    // Enabling colour marking while the button is transparent opens the picker at
                    // once by raising Click. If the user then picks transparent, ColorButton_Click
                    // unchecks the box again.
                    if (btnBasisColor.IsEnabled && btnBasisColor.Background == Brushes.Transparent)
                        btnBasisColor.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, btnBasisColor));
                }
                if (cbUseCalcColor.IsChecked.HasValue)
                {
                    btnCalcColor.IsEnabled = cbUseCalcColor.IsChecked.Value;
                    if (btnCalcColor.IsEnabled && btnCalcColor.Background == Brushes.Transparent)
                        btnCalcColor.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, btnCalcColor));
                }
                
                if (cbMinValue.IsChecked.HasValue)
                {
                    nupdMinValue.IsEnabled = cbMinValue.IsChecked.Value;
                }
                if (cbMaxValue.IsChecked.HasValue)
                {
                    nupdMaxValue.IsEnabled = cbMaxValue.IsChecked.Value;
                }
                if (cbSendImmediately.IsChecked.HasValue)
                {
                    // Recalculation is only offered when values are sent immediately and the
                    // result is not a text cube.
                    cbRecalcAfterSendData.IsEnabled = cbSendImmediately.IsChecked.Value && !isTextCube;
                    // Runs on every check box change. With immediate sending on, the box is reset
                    // to the stored RecalcAfterSendData value rather than kept at its last click.
                    // With it off, the box is cleared.
                    cbRecalcAfterSendData.IsChecked = cbSendImmediately.IsChecked.Value && rtTableDef.RecalcAfterSendData;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return;
            }
        }

        private void FillOptions()
        {
            try
            {
                cbAllowEdit.IsChecked = rtTableDef.AllowEditing;
                cbScaledInput.IsChecked = rtTableDef.ScaledInput;
                cbShowInputErrors.IsChecked = rtTableDef.ShowInputErrors;

                // Inverse mapping: BatchWrite true leaves "send immediately" unchecked.
                cbSendImmediately.IsChecked = !rtTableDef.BatchWrite;
                cbRecalcAfterSendData.IsChecked = rtTableDef.RecalcAfterSendData;

                cbUseBasisColor.IsChecked = rtTableDef.UseBasisColor;
                btnBasisColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTableDef.BasisColor);
                cbUseCalcColor.IsChecked = rtTableDef.UseCalcedColor;
                btnCalcColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTableDef.AggregationColor);

                cbMinValue.IsChecked = rtTableDef.CheckMinInputValue;
                nupdMinValue.Value = rtTableDef.MinInputValue;
                cbMaxValue.IsChecked = rtTableDef.CheckMaxInputValue;
                nupdMaxValue.Value = rtTableDef.MaxInputValue;

                // Runs after all values are loaded, so the enabled states reflect the definition.
                // SetToolTipsColors follows because the tooltips name the button backgrounds just
                // assigned.
                EnableDisableControls();
                SetToolTipsColors();
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return;
            }
        }

        private void SetToolTipsColors()
        {
            try
            {
                // The cast assumes a SolidColorBrush background. Otherwise the exception is
                // logged, and the calculated-colour tooltip is skipped as well.
                ToolTipService.SetToolTip(btnBasisColor,
                    StyleHelper.GetColorName((SolidColorBrush)btnBasisColor.Background));
                ToolTipService.SetToolTip(btnCalcColor,
                    StyleHelper.GetColorName((SolidColorBrush)btnCalcColor.Background));
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return;
            }
        }

        /// <summary>
        /// An exception stops the write-back partway, and fields written before it keep their new
        /// values.
        /// </summary>
        private void UpdateOptionsInput()
        {
            try
            {
                if (cbAllowEdit.IsChecked.HasValue)
                    rtTableDef.AllowEditing = cbAllowEdit.IsChecked.Value;
                if (cbScaledInput.IsChecked.HasValue)
                    rtTableDef.ScaledInput = cbScaledInput.IsChecked.Value;
                if (cbShowInputErrors.IsChecked.HasValue)
                    rtTableDef.ShowInputErrors = cbShowInputErrors.IsChecked.Value;

                if (cbSendImmediately.IsChecked.HasValue)
                    rtTableDef.BatchWrite = !cbSendImmediately.IsChecked.Value;
                if (cbRecalcAfterSendData.IsChecked.HasValue)
                    rtTableDef.RecalcAfterSendData = cbRecalcAfterSendData.IsChecked.Value;

                if (cbUseBasisColor.IsChecked.HasValue)
                    rtTableDef.UseBasisColor = cbUseBasisColor.IsChecked.Value;
                // Colours are saved whether or not their use flag is set, so a chosen colour
                // survives while marking is off.
                rtTableDef.BasisColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnBasisColor.Background);
                if (cbUseCalcColor.IsChecked.HasValue)
                    rtTableDef.UseCalcedColor = cbUseCalcColor.IsChecked.Value;
                rtTableDef.AggregationColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnCalcColor.Background);

                if (cbMinValue.IsChecked.HasValue)
                    rtTableDef.CheckMinInputValue = cbMinValue.IsChecked.Value;
                rtTableDef.MinInputValue = Convert.ToInt32(nupdMinValue.Value);
                if (cbMaxValue.IsChecked.HasValue)
                    rtTableDef.CheckMaxInputValue = cbMaxValue.IsChecked.Value;
                rtTableDef.MaxInputValue = Convert.ToInt32(nupdMaxValue.Value);
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return;
            }
        }

        /// <summary>
        /// No validation is done, so a minimum above the maximum is accepted.
        /// </summary>
        public bool CheckUpdateData()
        {
            return true;
        }

        private void ColorButton_Click(object sender, RoutedEventArgs pmEventArgs)
        {
            if (sender is Button btn)
            {
                // The current background seeds the picker, so cancelling changes nothing.
                var fixedColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btn.Background);
                var chosenColor = ShowColorPickerDialog(fixedColor);

                // Null means the dialog was not confirmed with OK, and the background and tooltip
                // stay as they were.
                if (chosenColor != null)
                {
                    btn.Background = StyleHelper.GetSolidColorBrushFromArgbColor(chosenColor);
                    SetToolTipsColors();

                    // Brush has no value equality, so this compares references and matches only
                    // when the helper returns the shared Transparent instance. The matching check
                    // box is then cleared, which disables the button.
                    if (btn.Background == Brushes.Transparent)
                    {
                        // Any button other than btnBasisColor is treated as the calculated-cell
                        // button.
                        if (btn == btnBasisColor)
                            cbUseBasisColor.IsChecked = false;
                        else
                            cbUseCalcColor.IsChecked = false;
                    }
                }
            }
        }

        private ArgbColor ShowColorPickerDialog(ArgbColor fixedColor)
        {
            ColorPickerDialog colorPickerDialog = new ColorPickerDialog();
            colorPickerDialog.Init(fixedColor);

            // Blocks on the async dialog until it closes. The picker is shown at a fixed 680 by
            // 540 size that cannot be resized or maximized.
            if (_dialogService.ShowDialogWithResultAsync(new DialogPar() { DialogType = DialogType.ScrollableCustomContent, Content = colorPickerDialog, Width = 680, Height = 540, CanResize = false, CanMaximize = false })
                    .ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
            {
                return colorPickerDialog.GetData();
            }
            return null;
        }

        #region Dispose
        private bool rtDisposed;
        /// <summary>
        /// Wraps IntPtr.Zero with ownsHandle true and is released only in Dispose(true).
        /// </summary>
        private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        /// <summary><para>
        /// Public implementation of Dispose pattern callable by consumers. 
        /// </para></summary>
        public void Dispose()
        {
            // Managed cleanup is done here, so finalization is suppressed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary><para>
        /// Private implementation of Dispose pattern. 
        /// </para></summary>
        private void Dispose(bool pmDisposing)
        {
            // Repeated calls return early, so the handle and numeric controls are disposed at most
            // once.
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                //dispose managed resources
                rtHandle.Dispose();

                // Null-conditional in case the named controls were never created.
                nupdMinValue?.Dispose();
                nupdMaxValue?.Dispose();
            }

            rtDisposed = true;
        }
        #endregion
    }
}
