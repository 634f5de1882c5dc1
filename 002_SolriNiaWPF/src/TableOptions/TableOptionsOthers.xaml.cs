/*
 * Shows a table settings page whose view model is created in the constructor and reached through
 * the ViewModel property. SetData puts the incoming table definition into the view model and sets
 * the culture of the two threshold spinners. Init loads the view model and then localizes the
 * labels. UpdateData writes the view model back and passes its TableDef to the caller's callback.
 * Each of the negative and positive value checkboxes is paired with a color button: checking a box
 * that has no color yet opens a modal color picker, and cancelling the picker unchecks the box
 * again.
 */
using BelveRio.CommonControls;
using ResourceExtensions = GalmeVo.WPF.Localization.ResourceExtensions;
using System.Windows.Controls;
using System.Threading.Tasks;
using CalvoVia.Controls.Table;
using System.Windows;
using CalvoVia.Appearance;
using CommonControls = GalmeVo.WPF.CommonControls;
using StyleHelper = GalmeVo.WPF.StaticHelpers.StyleHelper;
using ProtobufHelper = PrinoVia.Helpers.ProtobufHelper;
using StaticInstances = SolriNia.WPF.Helpers.StaticInstances;
using BelveRio.ViewModels;
using BelveRio.Infrastructure;
using Unity;
using System.Threading;
using System.Globalization;
using System;
using System.Runtime.InteropServices;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;

namespace SolriNia.WPF.TableOptions;

/// <summary>
/// Interaction logic for TableOptionsOthers.xaml
/// </summary>
public partial class TableOptionsOthers : UserControl, ISettingsView<PresTableDef>, IDisposable, IInitializableSettingsView
{
    #region public properties

    /// <summary>
    /// Casts DataContext on every read, so it depends on the constructor having set a
    /// TableOptionsOthersViewModel and on nothing replacing it.
    /// </summary>
    public TableOptionsOthersViewModel ViewModel => (TableOptionsOthersViewModel)DataContext;

    #endregion

    #region private variables

    private readonly IDialogService _dialogService;

    #endregion
    

    #region public methods

    public TableOptionsOthers()
    {
        InitializeComponent();
        // The dialog service is resolved from the shared container before any handler can run,
        // because the color buttons need it to show the picker.
        _dialogService = StaticInstances.Container.Resolve<IDialogService>();
        DataContext = new TableOptionsOthersViewModel();
    }

    /// <summary>
    /// Lets the view model write its state first, so the callback receives the updated TableDef. A
    /// null callback is skipped.
    /// </summary>
    public void UpdateData(Action<PresTableDef> afterUpdateAction)
    {
        ViewModel.UpdateData();
        afterUpdateAction?.Invoke(ViewModel.TableDef);
    }

    public void UpdateDataTileControl()
    {
        // noting to do
    }

    /// <summary>
    /// The spinners use the process-wide default culture when one has been set, and otherwise the
    /// calling thread's culture, so that number parsing and display follow that culture.
    /// </summary>
    public void SetData(PresTableDef data)
    {
        ViewModel.TableDef = ProtobufHelper.Clone(data);
        if (System.Globalization.CultureInfo.DefaultThreadCurrentCulture != null) //because of OptionsControl
            nupdThresholdColumns.Culture = nupdThresholdRows.Culture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture;
        else
            nupdThresholdColumns.Culture = nupdThresholdRows.Culture = System.Threading.Thread.CurrentThread.CurrentCulture;
    }

    /// <summary>
    /// The four color handlers are detached while ViewModel.Init runs. Any Checked or Unchecked
    /// event raised during loading therefore cannot open the color picker or clear the
    /// ShowNegativeNumbersRed and ShowPositiveNumbersRed flags. The handlers are attached again
    /// before the labels are localized.
    /// </summary>
    public void Init()
    {
        cbShowNegativeValues.Checked -= cbShowNegativeValues_Checked;
        cbShowNegativeValues.Unchecked -= cbShowNegativeValues_Unchecked;
        cbShowPositiveValues.Checked -= cbShowPositiveValues_Checked;
        cbShowPositiveValues.Unchecked -= cbShowPositiveValues_Unchecked;
        ViewModel.Init();
        cbShowNegativeValues.Checked += cbShowNegativeValues_Checked;
        cbShowNegativeValues.Unchecked += cbShowNegativeValues_Unchecked;
        cbShowPositiveValues.Checked += cbShowPositiveValues_Checked;
        cbShowPositiveValues.Unchecked += cbShowPositiveValues_Unchecked;
        Localize();
    }

    /// <summary>
    /// Sets each label, text block and checkbox caption from a resource key. It runs at the end of
    /// every Init call.
    /// </summary>
    private void Localize()
    {
        lblDrilldownHeader.Text = ResourceExtensions.GetLocalized("DrilldownRows");
        cbAllowDrilldown.Content = ResourceExtensions.GetLocalized("AllowDrilldown");
        cbDrilldownRefElement.Content = ResourceExtensions.GetLocalized("WhenDrilldownToReferenceElementsGoToTheOriginalElement");
        tbPerformanceZeroColRowSuppression.Text = ResourceExtensions.GetLocalized("PerformanceDynamicServerSideNullColumnRowSuppression");
        cbActivate.Content = ResourceExtensions.GetLocalized("Activate");
        tbThresholdRows.Text = ResourceExtensions.GetLocalized("ThresholdValueRows");
        tbThresholdCols.Text = ResourceExtensions.GetLocalized("ThresholdValueColumns");
        tbOthers.Text = ResourceExtensions.GetLocalized("Others");
        cbPrintMultiplePages.Content = ResourceExtensions.GetLocalized("PrintMultiplePages");
        cbRandomNumbers.Content = ResourceExtensions.GetLocalized("RandomNumbers");
        cbAllowDrilldownWithFather.Content = ResourceExtensions.GetLocalized("KeepFatherAfterDrilldown");
        cbReverseSign.Content = ResourceExtensions.GetLocalized("ReverseSign");
        cbKeepNullValuesEmpty.Content = ResourceExtensions.GetLocalized("LeaveNullValuesBlank");
        cbKeepNullValuesEmptyForFormula.Content = ResourceExtensions.GetLocalized("LeaveNullValuesBlankForFormula");
        cbShowNegativeValues.Content = ResourceExtensions.GetLocalized("ShowNegativeValuesIn");
        cbShowPositiveValues.Content = ResourceExtensions.GetLocalized("ShowPositiveValuesIn");
        cbShowTooltip.Content = ResourceExtensions.GetLocalized("ShowTooltip");
    }

    #endregion

    #region bool CheckUpdateData()

    /// <summary>
    /// There are no validation rules on this page, so every update is accepted.
    /// </summary>
    public bool CheckUpdateData()
    {
        return true;
    }

    #endregion

    #region public void Dispose()

    #region fields

    /// <summary>
    /// The handle wraps a zero pointer with ownsHandle true and is released only through Dispose.
    /// </summary>
    private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
    private bool rtDisposed = false;

    #endregion fields

    /// <summary>
    /// Disposes the class.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The rtDisposed flag makes repeated calls do nothing. Managed members, the handle and the two
    /// threshold spinners, are disposed only when pmDisposing is true. The null-conditional calls
    /// skip a spinner that is null.
    /// </summary>
    private void Dispose(bool pmDisposing)
    {
        if (rtDisposed) return;

        if (pmDisposing)
        {
            rtHandle.Dispose();

            nupdThresholdRows?.Dispose();
            nupdThresholdColumns?.Dispose();
        }

        rtDisposed = true;
    }

    #endregion public void Dispose()

    #region keep null values empty checkbox

    private void cbKeepNullValuesEmpty_Checked(object sender, RoutedEventArgs e)
    {
        cbKeepNullValuesEmptyForFormula.IsEnabled = true;
    }

    /// <summary>
    /// Unchecking the parent option both disables and clears the formula option, so the formula
    /// variant can never stay checked on its own.
    /// </summary>
    private void cbKeepNullValuesEmpty_Unchecked(object sender, RoutedEventArgs e)
    {
        cbKeepNullValuesEmptyForFormula.IsEnabled = false;
        cbKeepNullValuesEmptyForFormula.IsChecked = false;
    }

    #endregion

    #region

    /// <summary>
    /// Waits synchronously for the dialog to close, so callers can inspect the button color right
    /// after raising Click. Returns the color picked in the picker, which was started at
    /// fixedColor, when the result is OK, and null for any other result, such as a cancel.
    /// </summary>
    private ArgbColor ShowColorPickerDialog(ArgbColor fixedColor)
    {
        ColorPickerDialog colorPicker = new();
        colorPicker.Init(fixedColor);
        var res = _dialogService.ShowDialogWithResultAsync(new DialogPar()
        {
            DialogType = DialogType.UserControl,
            Content = colorPicker,
            Width = 680,
            Height = 540,
            CanResize = false,
            CanMaximize = false
        }).ConfigureAwait(true).GetAwaiter().GetResult();

        if (res == DialogResult.OK)
            return colorPicker.GetData();
        return null;
    }

    /// <summary>
    /// This acts only for this checkbox and only while ShowNegativeNumbersRed is false. If the
    /// button has no color (a null background is treated as Transparent), the picker is opened by
    /// raising the button's Click. If the background is still Transparent afterwards, nothing was
    /// chosen, so the box is unchecked again, which also runs the Unchecked handler.
    /// </summary>
    private void cbShowNegativeValues_Checked(object sender, RoutedEventArgs e)
    {
        if (sender is CheckBox checkBox && (checkBox == cbShowNegativeValues) && !ViewModel.TableDef.ShowNegativeNumbersRed)
        {
            if (BtnShowNegativeValuesColor.Background == null)
                BtnShowNegativeValuesColor.Background = Brushes.Transparent;
            if (BtnShowNegativeValuesColor.Background == Brushes.Transparent)
            {
                BtnShowNegativeValuesColor.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, BtnShowNegativeValuesColor)); // open colorpicker
                if (BtnShowNegativeValuesColor.Background == Brushes.Transparent)
                    checkBox.IsChecked = false;
            }

            // The button stays enabled only if the box is still checked after a possible cancel.
            BtnShowNegativeValuesColor.IsEnabled = checkBox.IsChecked.Value;
        }
    }
    /// <summary>
    /// Resets the color to Transparent so that the next check opens the picker again, and clears
    /// the model flag.
    /// </summary>
    private void cbShowNegativeValues_Unchecked(object sender, RoutedEventArgs e)
    {
        BtnShowNegativeValuesColor.IsEnabled = false;
        BtnShowNegativeValuesColor.Background = Brushes.Transparent;
        ViewModel.TableDef.ShowNegativeNumbersRed = false;
    }


    /// <summary>
    /// This mirrors the negative-value handler, using ShowPositiveNumbersRed and the positive color
    /// button.
    /// </summary>
    private void cbShowPositiveValues_Checked(object sender, RoutedEventArgs e)
    {
        if (sender is CheckBox checkBox && (checkBox == cbShowPositiveValues) && !ViewModel.TableDef.ShowPositiveNumbersRed)
        {
            if (BtnShowPositiveValuesColor.Background == null)
                BtnShowPositiveValuesColor.Background = Brushes.Transparent;
            if (BtnShowPositiveValuesColor.Background == Brushes.Transparent)
            {
                BtnShowPositiveValuesColor.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, BtnShowPositiveValuesColor)); // open colorpicker
                if (BtnShowPositiveValuesColor.Background == Brushes.Transparent)
                    checkBox.IsChecked = false;
            }

            BtnShowPositiveValuesColor.IsEnabled = checkBox.IsChecked.Value;
        }
    }

    private void cbShowPositiveValues_Unchecked(object sender, RoutedEventArgs e)
    {
        BtnShowPositiveValuesColor.IsEnabled = false;
        BtnShowPositiveValuesColor.Background = Brushes.Transparent;
        ViewModel.TableDef.ShowPositiveNumbersRed = false;
    }
    /// <summary>
    /// The cast requires a SolidColorBrush background. The Checked handler sets Transparent, which
    /// is one, when the background is null. On cancel the background and tooltip stay unchanged.
    /// Otherwise the tooltip shows the localized "Color" caption, a line break and the name of the
    /// new color.
    /// </summary>
    private void BtnShowPositiveValuesColor_Click(object sender, RoutedEventArgs e)
    {
        if (sender is Button button)
        {
            ArgbColor oldColor;
            if (button == BtnShowPositiveValuesColor)
                oldColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)BtnShowPositiveValuesColor.Background);
            else
                return;


            var newColor = ShowColorPickerDialog(oldColor);
            if (newColor != null)
            {
                button.Background = StyleHelper.GetSolidColorBrushFromArgbColor(newColor);
                ToolTipService.SetToolTip(button, ResourceExtensions.GetLocalized("Color") + "\n" + StyleHelper.GetColorName((SolidColorBrush)button.Background));
            }
        }
    }


    /// <summary>
    /// This is the same flow as the positive color button, applied to BtnShowNegativeValuesColor.
    /// </summary>
    private void BtnShowNegativeValuesColor_Click(object sender, RoutedEventArgs e)
    {
        if (sender is Button button)
        {
            ArgbColor oldColor;
            if (button == BtnShowNegativeValuesColor)
                oldColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)BtnShowNegativeValuesColor.Background);
            else
                return;


            var newColor = ShowColorPickerDialog(oldColor);
            if (newColor != null)
            {
                button.Background = StyleHelper.GetSolidColorBrushFromArgbColor(newColor);
                ToolTipService.SetToolTip(button, ResourceExtensions.GetLocalized("Color") + "\n" + StyleHelper.GetColorName((SolidColorBrush)button.Background));
            }
        }
    }
    #endregion
}
