/*
 * A WPF settings panel that edits the radial and linear formatting of a tacho gauge definition:
 * needle and cap colors, tick sizes and strokes, pointer type and bar sizes. SetData clones the
 * incoming definition, and Init then shows the section that matches GaugeAppearance, copies the
 * values into the controls, sets the color tooltips and localizes the labels. The color buttons
 * open a modal picker and keep the chosen color in their Background brush. UpdateData reads every
 * control back into the clone and hands it to a callback, so SetData must run before UpdateData.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Helpers;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.Controls.Tacho;
using Syncfusion.Windows.Tools.Controls;
using Unity;
using GeneralHelper = GalmeVo.WPF.CommonControls.Helpers.GeneralHelper;

namespace SolriNia.WPF.TachoOptions
{
    /// <summary>
    /// Interaction logic for TachoOptionsFormats.xaml
    /// </summary>
    public partial class TachoOptionsFormats : UserControl, ISettingsView<PresTachoDef>, IDisposable, IInitializableSettingsView
    {
        /// <summary>
        /// Set to the color button whose picker is currently open.
        /// </summary>
        private Button rtActiveButton;
        /// <summary>
        /// Working copy cloned in SetData, so edits do not touch the caller's object until
        /// UpdateData passes this instance back.
        /// </summary>
        private PresTachoDef rtTachoDef;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Guard that makes Dispose run its body only once.
        /// </summary>
        private bool rtDisposed;
        /// <summary>
        /// Handle built over a zero pointer that owns its handle; it is released in Dispose.
        /// </summary>
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        public TachoOptionsFormats()
        {
            InitializeComponent();
            // Resolved once from the shared Unity container and used by ShowColorPickerDialog.
            _dialogService = StaticInstances.Container.Resolve<IDialogService>();
        }

        public void Init()
        {
            // With a null definition the null-conditional yields null, which is not Radial, so the
            // radial section collapses and the linear one shows; exactly one section is visible.
            spRadialFormat.Visibility = rtTachoDef?.GaugeAppearance == ESmallGaugeAppearance.Radial ? Visibility.Visible : Visibility.Collapsed;
            spLinearFormat.Visibility = rtTachoDef?.GaugeAppearance != ESmallGaugeAppearance.Radial ? Visibility.Visible : Visibility.Collapsed;
            FillOptions();
            // Must follow FillOptions, because the tooltips read the button backgrounds that
            // FillOptions sets.
            SetToolTipsColors();
            Localize();
        }

        private void Localize()
        {
            // Each label text is looked up by resource key and is refreshed on every Init.
            lblRadialGaugeAppearance.Text = "RadialGaugeSettings".GetLocalized();
            lblNeedlePointerColor.Text = "NeedlePointerColor".GetLocalized();
            lblPointerCapColor.Text = "PointerCapColor".GetLocalized();
            lblPointerCapSize.Text = "PointerCapSize".GetLocalized();
            lblCustomizeMajorTicks.Text = "MajorTicks".GetLocalized();
            lblTickLength.Text = "TickLength".GetLocalized();
            lblTickStrokeThickness.Text = "TickStrokeThickness".GetLocalized();
            lblTickStroke.Text = "TickStroke".GetLocalized();
            lblCustomizeMinorTicks.Text = "MinorTicks".GetLocalized();
            lblSmallTickLength.Text = "SmallTickLength".GetLocalized();
            lblSmallTickStrokeThickness.Text = "SmallTickStrokeThickness".GetLocalized();
            lblSmallTickStroke.Text = "SmallTickStroke".GetLocalized();
            lblLabelStroke.Text = "LabelStroke".GetLocalized();
            lblLinearGaugeAppearance.Text = "LinearGaugeSettings".GetLocalized();
            lblMinorTicksPerInterval.Text = "MinorTicksPerInterval".GetLocalized();
            lblPointerType.Text = "LinearPointerType".GetLocalized();
            lblLinearPointerColor.Text = "PointerColor".GetLocalized();
            lblLinearSymbolPointerHeight.Text = "PointerHeight".GetLocalized();
            lblLinearSymbolPointerWidth.Text = "PointerWidth".GetLocalized();
            lblLinearScaleBarSize.Text = "LinearScaleBarSize".GetLocalized();
            lblLinearRangeBarSize.Text = "LinearRangeBarSize".GetLocalized();
        }

        public void SetData(PresTachoDef tachoSettings)
        {
            // Cloned through protobuf serialization, so control edits stay separate from the
            // caller's definition.
            rtTachoDef = ProtobufHelper.Clone(tachoSettings);
            // Uses the application-wide default culture when one is set, otherwise the current
            // thread's, so decimal input in these two numeric boxes follows that culture.
            if (System.Globalization.CultureInfo.DefaultThreadCurrentCulture != null)
            {
                nupdPointerCapSize.Culture = nupdTickLength.Culture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture;
            }
            else
                nupdPointerCapSize.Culture = nupdTickLength.Culture = Thread.CurrentThread.CurrentCulture;
        }
        
        public void UpdateData(Action<PresTachoDef> afterUpdateAction)
        {
            // The controls are copied into rtTachoDef first, so the callback receives that same
            // updated instance.
            UpdateOptions();
            afterUpdateAction?.Invoke(rtTachoDef);
        }

        /// <summary>
        /// Left empty; this view has no tile control to update.
        /// </summary>
        public void UpdateDataTileControl()
        {
        }

        public void UpdateOptions()
        {
            // Colors are read back from the button backgrounds, which act as the only store for
            // edited colors; the cast assumes a SolidColorBrush.
            rtTachoDef.PointerFill = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnNeedlePointerColor.Background);
            rtTachoDef.PointerCapFill = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnPointerCapColor.Background);
            // The box shows the cap size as a percentage, so 25 is stored as 0.25.
            rtTachoDef.PointerCapSizeX = Convert.ToDouble(nupdPointerCapSize.Value) / 100.0;
            rtTachoDef.TickLength = Convert.ToDouble(nupdTickLength.Value);
            rtTachoDef.TickStrokeThickness =  Convert.ToDouble(nupdTickStrokeThickness.Value);
            rtTachoDef.TickStroke = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnTickStroke.Background);

            rtTachoDef.SmallTickLength =  Convert.ToDouble(nupdSmallTickLength.Value);
            rtTachoDef.SmallTickStrokeThickness =  Convert.ToDouble(nupdSmallTickStrokeThickness.Value);
            rtTachoDef.SmallTickStroke = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnSmallTickStroke.Background);
            rtTachoDef.LabelStroke = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnLabelStroke.Background);
            rtTachoDef.MinorTicksPerInterval = Convert.ToInt32(nupdMinorTicksPerInterval.Value);

            // With nothing selected the stored pointer type stays unchanged.
            if (cmbPointerType.SelectedItem != null)
            {
                ELinearPointerType vType;
                // The selected item's DataContext text is parsed as an enum name; if parsing
                // fails, vType keeps its default value of 0.
                Enum.TryParse(((cmbPointerType.SelectedItem as ComboBoxItemAdv).DataContext).ToString(), out vType);
                rtTachoDef.LinearPointerType = vType;
            }

            rtTachoDef.LinearPointerStroke = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnLinearPointerColor.Background);
            rtTachoDef.LinearSymbolPointerHeight = Convert.ToInt32(nupdLinearSymbolPointerHeight.Value);
            rtTachoDef.LinearSymbolPointerWidth = Convert.ToInt32(nupdLinearSymbolPointerWidth.Value);
            // The scale bar size box is saved into LinearPointerStrokeThickness, the same property
            // FillOptions loads it from.
            rtTachoDef.LinearPointerStrokeThickness = Convert.ToInt32(nupdLinearScaleBarSize.Value);
            rtTachoDef.LinearRangeBarSize = Convert.ToInt32(nupdLinearRangeBarSize.Value);
        }
        
        /// <summary>
        /// Blocks on the async dialog until it closes and returns the picked color only for OK; any
        /// other result returns null.
        /// </summary>
        private ArgbColor ShowColorPickerDialog(ArgbColor fixedColor)
        {
            var fColorDialogForm = new ColorPickerDialog();
            fColorDialogForm.Init(fixedColor);
            return _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                DialogType = DialogType.OkCancel,
                Content = fColorDialogForm,
                Width = 680,
                Height = 540,
                CanResize = false,
                CanMaximize = false
            }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK ? fColorDialogForm.GetData() : null;
        }

        /// <summary>
        /// Shared click handler for the six color buttons; it finds the target button and its
        /// current color by the sender's Name.
        /// </summary>
        private void ColorButton_Click(object pmSender, RoutedEventArgs pmEventArgs)
        {
            if (pmSender is Button )
            {
                ArgbColor vIni;
                switch ((pmSender as Button).Name)
                {
                    case "btnNeedlePointerColor":
                        rtActiveButton = btnNeedlePointerColor;
                        vIni = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnNeedlePointerColor.Background);
                        break;
                    case "btnPointerCapColor":
                        rtActiveButton = btnPointerCapColor;
                        vIni = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnPointerCapColor.Background);
                        break;
                    case "btnSmallTickStroke":
                        rtActiveButton = btnSmallTickStroke;
                        vIni = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnSmallTickStroke.Background);
                        break;
                    case "btnTickStroke":
                        rtActiveButton = btnTickStroke;
                        vIni = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnTickStroke.Background);
                        break;
                    case "btnLabelStroke":
                        rtActiveButton = btnLabelStroke;
                        vIni = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnLabelStroke.Background);
                        break;
                    case "btnLinearPointerColor":
                        rtActiveButton = btnLinearPointerColor;
                        vIni = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnLinearPointerColor.Background);
                        break;
                    // Any other button name returns without opening a dialog.
                    default:
                        return;
                }
                var vColor = ShowColorPickerDialog(vIni);
                // Null means the dialog was cancelled, so the button keeps its previous brush.
                if (vColor != null)
                {
                    ((Button)pmSender).Background = StyleHelper.GetSolidColorBrushFromArgbColor(vColor);
                    // Refreshes the tooltips so the changed button's tooltip shows the new color
                    // name.
                    SetToolTipsColors();
                }
            }
        }

        private void FillOptions()
        {
            // Without a definition the controls keep their XAML defaults.
            if (rtTachoDef == null)
                return;

            //Radial
            btnNeedlePointerColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTachoDef.PointerFill);
            btnPointerCapColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTachoDef.PointerCapFill);
            // A stored fraction below 1 is shown as a percentage, for example 0.25 becomes 25;
            // values of 1 or more are shown unchanged.
            nupdPointerCapSize.Value = rtTachoDef.PointerCapSizeX < 1 ? (rtTachoDef.PointerCapSizeX * 100) : rtTachoDef.PointerCapSizeX;
            nupdTickLength.Value = rtTachoDef.TickLength;
            nupdTickStrokeThickness.Value = rtTachoDef.TickStrokeThickness;
            // An empty or transparent stroke is shown as black; because saving reads the button
            // background, black is what gets written back.
            btnTickStroke.Background = (rtTachoDef.TickStroke.isEmpty || rtTachoDef.TickStroke.isTransparent) ? new SolidColorBrush(Colors.Black) : StyleHelper.GetSolidColorBrushFromArgbColor(rtTachoDef.TickStroke);
            nupdSmallTickLength.Value = rtTachoDef.SmallTickLength;
            nupdSmallTickStrokeThickness.Value = rtTachoDef.SmallTickStrokeThickness;
            btnSmallTickStroke.Background = (rtTachoDef.SmallTickStroke.isEmpty || rtTachoDef.SmallTickStroke.isTransparent) ? new SolidColorBrush(Colors.Black) : StyleHelper.GetSolidColorBrushFromArgbColor(rtTachoDef.SmallTickStroke);
            btnLabelStroke.Background = (rtTachoDef.LabelStroke.isEmpty || rtTachoDef.LabelStroke.isTransparent) ? new SolidColorBrush(Colors.Black) : StyleHelper.GetSolidColorBrushFromArgbColor(rtTachoDef.LabelStroke);
            nupdMinorTicksPerInterval.Value = rtTachoDef.MinorTicksPerInterval;

            //Linear
            cmbPointerType.Items.Clear();
            GeneralHelper.FillComboWithEnum<ELinearPointerType>(cmbPointerType, "ELinearPointerType");
            // Selecting the stored type can raise SelectionChanged, which updates which linear
            // size boxes are enabled.
            GeneralHelper.SelectItemInComboBox<ELinearPointerType>(cmbPointerType, rtTachoDef.LinearPointerType);
            btnLinearPointerColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTachoDef.LinearPointerStroke);
            nupdLinearSymbolPointerWidth.Value = rtTachoDef.LinearSymbolPointerWidth;
            nupdLinearSymbolPointerHeight.Value = rtTachoDef.LinearSymbolPointerHeight;
            nupdLinearScaleBarSize.Value = rtTachoDef.LinearPointerStrokeThickness;
            nupdLinearRangeBarSize.Value = rtTachoDef.LinearRangeBarSize;
        }

        private void SetToolTipsColors()
        {
            try
            {
                //Radial
                btnNeedlePointerColor.ToolTip = "Color:\n" + StyleHelper.GetColorName((SolidColorBrush)btnNeedlePointerColor.Background);
                btnPointerCapColor.ToolTip = "Color:\n" + StyleHelper.GetColorName((SolidColorBrush)btnPointerCapColor.Background);
                btnSmallTickStroke.ToolTip = "Color:\n" + StyleHelper.GetColorName((SolidColorBrush)btnSmallTickStroke.Background);
                btnTickStroke.ToolTip = "Color:\n" + StyleHelper.GetColorName((SolidColorBrush)btnTickStroke.Background);
                btnLabelStroke.ToolTip = "Color:\n" + StyleHelper.GetColorName((SolidColorBrush)btnLabelStroke.Background);
                //Linear
                btnLinearPointerColor.ToolTip = "Color:\n" + StyleHelper.GetColorName((SolidColorBrush)btnLinearPointerColor.Background);
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        #region Implementacion interface ISettingsView
        /// <summary>
        /// No validation is done, so the data is always reported as acceptable.
        /// </summary>
        public bool CheckUpdateData()
        {
            return true;
        }
        #endregion

        private void EnableControls()
        {
            // The selected index is cast straight to the enum, so this relies on the combo items
            // being in enum value order.
            var vPointerType = (ELinearPointerType)cmbPointerType.SelectedIndex;
            // Height and width apply only to the Pointer type and the scale bar size only to Bar;
            // for any other type all three boxes are disabled.
            nupdLinearSymbolPointerHeight.IsEnabled = vPointerType == ELinearPointerType.Pointer;
            nupdLinearSymbolPointerWidth.IsEnabled = vPointerType == ELinearPointerType.Pointer;
            nupdLinearScaleBarSize.IsEnabled = vPointerType == ELinearPointerType.Bar;
        }
        
        private void cmbPointerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs whenever the pointer type changes, including the selection made in FillOptions.
            EnableControls();
        }

        public void Dispose()
        {
            Dispose(true);
            // Standard dispose pattern: cleanup is done here, so finalization is suppressed.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // A repeated call returns at once.
            if (rtDisposed)
                return;

            // The handle and the numeric controls are disposed only on the explicit path, when
            // pmDisposing is true.
            if (pmDisposing)
            {
                rtHandle.Dispose();
                // Null-conditional calls skip any control that was never created.
                nupdSmallTickStrokeThickness?.Dispose();
                nupdSmallTickLength?.Dispose();
                nupdTickStrokeThickness?.Dispose();
                nupdTickLength?.Dispose();
                nupdPointerCapSize?.Dispose();
            }

            // Set after cleanup, so later calls do nothing.
            rtDisposed = true;
        }
    }
}
