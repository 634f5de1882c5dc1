/*
 * Lets the user pick the background colour of a tacho definition. SetData works on a clone of the
 * incoming definition and shows its colour as the background of GeneralButton. A button click
 * opens a colour picker and, on OK, replaces the button brush and tooltip. UpdateData reads the
 * colour back from that brush into the clone and hands the clone to the callback. Between SetData
 * and UpdateData the edited colour is therefore held only by the button's brush.
 */
using System.Runtime.InteropServices;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Helpers;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Tacho;
using CalvoVia.MetaInfos;
using Unity;

namespace SolriNia.WPF.TachoOptions
{
    /// <summary>
    /// Interaction logic for TachoOptionsBackground.xaml
    /// </summary>
    public partial class TachoOptionsBackground : UserControl, ISettingsView<PresTachoDef>, IDisposable, IInitializableSettingsView
    {
        /// <summary>
        /// Set from ProtobufHelper.Clone in SetData. UpdateData writes the chosen colour into this
        /// object and passes it to the callback.
        /// </summary>
        private PresTachoDef rtTachoDef;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Set on the first Dispose, so any later call returns early.
        /// </summary>
        private bool rtDisposed;
        readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        public TachoOptionsBackground()
        {
            InitializeComponent();
            _dialogService = StaticInstances.Container.Resolve<IDialogService>();
        }

        #region ISettingsView

        public void Init()
        {
            Localize();
        }

        private void Localize()
        {
            lblGeneralBackground.Text = "GeneralBackgroundColorTachoOptions".GetLocalized();
        }


        public void SetData(PresTachoDef pmPresTachoDef)
        {
            // FillOptions runs after the clone is stored, because it reads the colour from
            // rtTachoDef.
            rtTachoDef = ProtobufHelper.Clone(pmPresTachoDef);
            FillOptions();
        }

        public void UpdateData(Action<PresTachoDef> afterUpdateAction)
        {
            // The button brush is the source of the colour, because FillOptions and
            // GeneralButton_Click both store the current choice there.
            rtTachoDef.BackGroundColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)GeneralButton.Background);
            afterUpdateAction(rtTachoDef);
        }

        public void UpdateDataTileControl()
        {
           
        }

        #endregion

        private void FillOptions()
        {
            // With no definition held, the button keeps its XAML background and tooltip.
            if (rtTachoDef == null) return;

            GeneralButton.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTachoDef.BackGroundColor);
            // The tooltip is the localized "Background", a line break, then the name of the colour
            // just applied.
            ToolTipService.SetToolTip(GeneralButton, "Background".GetLocalized() + "\n" + StyleHelper.GetColorName((SolidColorBrush)GeneralButton.Background));
        }

        private void GeneralButton_Click(object pmSender, RoutedEventArgs pmEventArgs)
        {
            // The picker is seeded with the colour the button shows now, so it opens on the
            // current choice.
            ArgbColor lcFixedColor = ShowColorPickerDialog(StyleHelper.GetArgbColorFromBrush((SolidColorBrush)GeneralButton.Background));
            // A null result means the dialog was not confirmed, and the button keeps its brush and
            // tooltip.
            if (lcFixedColor != null)
            {
                SolidColorBrush lcNewBrush = StyleHelper.GetSolidColorBrushFromArgbColor(lcFixedColor);
                GeneralButton.Background = lcNewBrush;
                ToolTipService.SetToolTip(GeneralButton, "Background".GetLocalized() + "\n" + StyleHelper.GetColorName((SolidColorBrush)GeneralButton.Background));
            }
        }

        private ArgbColor ShowColorPickerDialog(ArgbColor fixedColor)
        {
            var lcSfColorPicker = new ColorPickerDialog();
            lcSfColorPicker.Init(fixedColor);
            // GetAwaiter().GetResult() blocks until the fixed 680 by 540 dialog closes, so the
            // click handler finishes only after the user decides.
            var lcResult = _dialogService.ShowDialogWithResultAsync(new DialogPar()
            {
                DialogType = DialogType.LANRAVANControl,
                Content = lcSfColorPicker,
                Width = 680,
                Height = 540,
                CanResize = false,
                CanMaximize = false,
            }).ConfigureAwait(true).GetAwaiter().GetResult();

            // Only OK yields a colour, read from the picker. Any other result returns null.
            if (lcResult == DialogResult.OK)
            {
                return lcSfColorPicker.GetData();
            }

            return null;
        }

        /// <summary>
        /// There is no validation, so the view always reports its data as valid.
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
        /// The handle is released only through Dispose(), which passes true. The flag keeps the
        /// work to a single run.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                rtHandle.Dispose();
            }

            rtDisposed = true;
        }
    }
}
