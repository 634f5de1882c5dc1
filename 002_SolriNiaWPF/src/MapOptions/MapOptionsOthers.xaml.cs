/*
 * Lets the user edit map display options on a working copy of a PresMapDef. SetData or the MapDef
 * setter stores the copy, Init pushes its values into the controls, and UpdateMapDef reads them
 * back; UpdateData runs UpdateMapDef and then passes the copy to a callback. The two color buttons
 * open a modal color picker through a dialog service taken from the Unity container, and write the
 * chosen color to both the copy and the button. The row and column key/alias spinners work as
 * pairs: a non-negative value in one forces its partner to -1 and disables it.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.Controls.Map;
using Unity;

namespace SolriNia.WPF.MapOptions
{
    /// <summary>
    /// Interaction logic for MapOptionsOthers.xaml
    /// </summary>
    public partial class MapOptionsOthers : ISettingsView<PresMapDef>, IDisposable, IInitializableSettingsView
    {
        private readonly IDialogService _dialogService;
        private PresMapDef rtMapDef;
        /// <summary>
        /// Created as an owned handle (second argument true) and released in Dispose(bool).
        /// </summary>
        readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// Set by Dispose(bool) so repeated Dispose calls return early.
        /// </summary>
        bool rtDisposed;

        /// <summary>
        /// set MapDef
        /// </summary>
        public PresMapDef MapDef
        {
            // Stores the result of ProtobufHelper.Clone instead of the passed instance, and the
            // getter returns that stored object, so later edits in this view go to it.
            set => rtMapDef = ProtobufHelper.Clone(value);
            get => rtMapDef;
        }

        /// <summary>
        /// constructor
        /// </summary>
        public MapOptionsOthers()
        {
            InitializeComponent();
            // Resolved once per instance from the static container; ShowColorPickerDialog uses it
            // for every color dialog.
            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
        }

        /// <summary>
        /// init data
        /// </summary>
        public void Init()
        {
            // Without a definition the controls keep their XAML defaults; SetData or MapDef must
            // be called first.
            if (rtMapDef == null)
            {
                return;
            }

            //// View components
            btnGeneralBackground.Background = rtMapDef.BackGroundColor.GetSolidColorBrushFromArgbColor();
            // The cast throws InvalidCastException if Background is not a SolidColorBrush, so the
            // tooltip relies on the brush assigned just above.
            ToolTipService.SetToolTip(btnGeneralBackground, StyleHelper.GetColorName((SolidColorBrush)btnGeneralBackground.Background));
            nupdMaxShapesCount.Value = rtMapDef.MaxShapesCount;
            checkboxAllowDrillDown.IsChecked = rtMapDef.AllowDrillDown;

            cbScalePanel.IsChecked = rtMapDef.ShowScalePanel;
            cbZoomTrackbar.IsChecked = rtMapDef.ShowZoomScrollPanel;
            cbCoordinatesPanel.IsChecked = rtMapDef.ShowCoordinatesPanel;
            cbShowLegend.IsChecked = rtMapDef.ShowMapLegend;
            cbShowColumnDim.IsChecked = rtMapDef.ShowColumnDim;
            // A missing legend color is written into the definition itself, not just the button,
            // so UpdateMapDef and ColorButton_Click later find a value.
            if (rtMapDef.BackGroundColorLegend == null)
            {
                rtMapDef.BackGroundColorLegend = new ArgbColor(102, 102, 102, 255);
            }

            btnBackgroundLegend.Background = rtMapDef.BackGroundColorLegend.GetSolidColorBrushFromArgbColor();

            nupdRowKeyNumber.Value = rtMapDef.RowKeyNr;
            nupdRowAliasNumber.Value = rtMapDef.RowAliasNr;
            nupdColKeyNumber.Value = rtMapDef.ColKeyNr;
            nupdColAliasNumber.Value = rtMapDef.ColAliasNr;
        }

        //// ISettingsView<PresMapDef>

        void ISettingsView<PresMapDef>.SetData(PresMapDef data)
        {
            // Same cloning as the MapDef setter; Init must run afterwards to show the new values.
            rtMapDef = ProtobufHelper.Clone(value: data);
        }
        /// <see cref="ISettingsView{T}.UpdateData"/>
        void ISettingsView<PresMapDef>.UpdateData(Action<PresMapDef> afterUpdateAction)
        {
            // Controls are read first, so the callback receives the values currently on screen.
            UpdateMapDef();
            afterUpdateAction?.Invoke(rtMapDef);
        }
        //// END ISettingsView<PresMapDef>


        //// <seealso cref="IInitializableSettingsView.UpdateDataTileControl"/>
        public void UpdateDataTileControl() { }

        /// <summary>
        /// set data from view components to MapDef
        /// </summary>
        public void UpdateMapDef()
        {
            // Needs rtMapDef to be set; with no definition this line throws
            // NullReferenceException.
            rtMapDef.BackGroundColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnGeneralBackground.Background);
            // Convert.ToInt32 rounds half to even (2.5 gives 2, 3.5 gives 4) and turns a null
            // value into 0.
            rtMapDef.MaxShapesCount = Convert.ToInt32(nupdMaxShapesCount.Value);
            // An unchecked or indeterminate (null) box is stored as false.
            rtMapDef.AllowDrillDown = checkboxAllowDrillDown.IsChecked.GetValueOrDefault();
            rtMapDef.ShowScalePanel = cbScalePanel.IsChecked.GetValueOrDefault();
            rtMapDef.ShowZoomScrollPanel = cbZoomTrackbar.IsChecked.GetValueOrDefault();
            rtMapDef.ShowCoordinatesPanel = cbCoordinatesPanel.IsChecked.GetValueOrDefault();
            rtMapDef.ShowMapLegend = cbShowLegend.IsChecked.GetValueOrDefault();
            rtMapDef.ShowColumnDim = cbShowColumnDim.IsChecked.GetValueOrDefault();
            rtMapDef.BackGroundColorLegend = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnBackgroundLegend.Background);

            // The explicit cast truncates (2.7 gives 2, not 3) and throws
            // InvalidOperationException if Value is null; the ValueChanged handlers below replace
            // null with -1.
            rtMapDef.RowKeyNr = (int)nupdRowKeyNumber.Value;
            rtMapDef.RowAliasNr = (int)nupdRowAliasNumber.Value;
            rtMapDef.ColKeyNr = (int)nupdColKeyNumber.Value;
            rtMapDef.ColAliasNr = (int)nupdColAliasNumber.Value;
        }

        /// <summary>
        /// Handles only the two named color buttons. Any other sender, or a current color that is
        /// null, returns without opening a dialog.
        /// </summary>
        private void ColorButton_Click(object pmSender, RoutedEventArgs pmEventArgs)
        {
            if (!(pmSender is Button lclSender))
            {
                return;
            }

            ArgbColor lclFixedColor = null;
            ColorPickerDialog dialog = new ColorPickerDialog();

            // Dispatch is by the control's Name string, so renaming a button in XAML breaks the
            // match silently.
            if (lclSender.Name.Equals(value: "btnGeneralBackground"))
            {
                lclFixedColor = rtMapDef.BackGroundColor;
            }
            else if (lclSender.Name.Equals(value: "btnBackgroundLegend"))
            {
                lclFixedColor = rtMapDef.BackGroundColorLegend;
            }

            if (lclFixedColor == null)
            {
                return;
            }

            // A null result means the dialog was not confirmed, so the definition and the button
            // stay unchanged.
            lclFixedColor = ShowColorPickerDialog(fixedColor: lclFixedColor);
            if (lclFixedColor == null)
            {
                return;
            }
            // The model and the button brush are updated together because UpdateMapDef reads the
            // color back from the brush.
            if (lclSender.Name.Equals(value: "btnGeneralBackground"))
            {
                rtMapDef.BackGroundColor = lclFixedColor;
                btnGeneralBackground.Background = lclFixedColor.GetSolidColorBrushFromArgbColor();
            }
            else if (lclSender.Name.Equals(value: "btnBackgroundLegend"))
            {
                rtMapDef.BackGroundColorLegend = lclFixedColor;
                btnBackgroundLegend.Background = lclFixedColor.GetSolidColorBrushFromArgbColor();
            }
        }

        /// <summary>
        /// Builds a fresh picker preset to the current color and shows it as a fixed 680×540 dialog
        /// that cannot be resized or maximized.
        /// </summary>
        private ArgbColor ShowColorPickerDialog(ArgbColor fixedColor)
        {
            ColorPickerDialog lclDialogContent = new ColorPickerDialog();
            lclDialogContent.Init(fixedColor);
            DialogPar lclDialogPar = new DialogPar
            {
                DialogType = DialogType.CuteDialogControl,
                Content = lclDialogContent,
                Width = 680,
                Height = 540,
                CanResize = false,
                CanMaximize = false
            };
            Task<DialogResult> lclTask = _dialogService.ShowDialogWithResultAsync(lclDialogPar);
            // Waits synchronously for the dialog result; GetResult rethrows any task exception
            // without wrapping it in an AggregateException.
            DialogResult lclResult = lclTask.ConfigureAwait(continueOnCapturedContext: true).GetAwaiter().GetResult();

            // Only OK returns the picked color; every other result gives null, which the caller
            // treats as a cancel.
            return lclResult == DialogResult.OK ? lclDialogContent.GetData() : null;
        }

        /// <summary>
        /// Pairs the row key with the row alias. Setting the key to 3 disables the alias and resets
        /// it to -1, while setting the key back to -1 enables the alias again.
        /// </summary>
        private void NupdRowKeyNumberOnValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            try
            {
                if (nupdRowKeyNumber.Value == null)
                {
                    // An empty spinner is treated as -1, meaning no key is selected.
                    nupdRowKeyNumber.Value = -1;
                }

                int lclVal = Convert.ToInt32(value: nupdRowKeyNumber.Value);
                nupdRowAliasNumber.IsEnabled = lclVal == -1;
                if (lclVal >= 0)
                {
                    // The alias handler is detached during this programmatic reset so it does not
                    // run and act on the key spinner while this handler is still executing.
                    nupdRowAliasNumber.ValueChanged -= NupdRowAliasNumberOnValueChanged;
                    nupdRowAliasNumber.Value = Convert.ToInt32(-1);
                    nupdRowAliasNumber.ValueChanged += NupdRowAliasNumberOnValueChanged;
                }
            }
            catch (Exception lclE)
            {
                // Errors are logged and swallowed so a failure here does not escape the WPF event.
                Logger.Log(lclE);
            }
        }

        /// <summary>
        /// Mirror of the row key handler: a non-negative alias disables the row key and resets it
        /// to -1.
        /// </summary>
        private void NupdRowAliasNumberOnValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            try
            {
                if (nupdRowAliasNumber.Value == null)
                {
                    nupdRowAliasNumber.Value = -1;
                }

                int lclVal = Convert.ToInt32(value: nupdRowAliasNumber.Value);
                nupdRowKeyNumber.IsEnabled = lclVal == -1;
                if (lclVal >= 0)
                {
                    nupdRowKeyNumber.ValueChanged -= NupdRowKeyNumberOnValueChanged;
                    nupdRowKeyNumber.Value = Convert.ToInt32(-1);
                    nupdRowKeyNumber.ValueChanged += NupdRowKeyNumberOnValueChanged;
                }
            }
            catch (Exception lclE)
            {
                Logger.Log(lclE);
            }
        }

        /// <summary>
        /// Same pairing logic as the row handlers, applied to the column key and column alias.
        /// </summary>
        private void NupdColKeyNumberOnValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            try
            {
                if (nupdColKeyNumber.Value == null)
                {
                    nupdColKeyNumber.Value = -1;
                }

                int lclVal = Convert.ToInt32(value: nupdColKeyNumber.Value);
                nupdColAliasNumber.IsEnabled = lclVal == -1;
                if (lclVal >= 0)
                {
                    nupdColAliasNumber.ValueChanged -= NupdColAliasNumberOnValueChanged;
                    nupdColAliasNumber.Value = Convert.ToInt32(-1);
                    nupdColAliasNumber.ValueChanged += NupdColAliasNumberOnValueChanged;
                }
            }
            catch (Exception lclE)
            {
                Logger.Log(lclE);
            }
        }

        /// <summary>
        /// Mirror of the column key handler: a non-negative alias disables the column key and
        /// resets it to -1.
        /// </summary>
        private void NupdColAliasNumberOnValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            try
            {
                if (nupdColAliasNumber.Value == null)
                {
                    nupdColAliasNumber.Value = -1;
                }

                int lclVal = Convert.ToInt32(value: nupdColAliasNumber.Value);
                nupdColKeyNumber.IsEnabled = lclVal == -1;
                if (lclVal >= 0)
                {
                    nupdColKeyNumber.ValueChanged -= NupdColKeyNumberOnValueChanged;
                    nupdColKeyNumber.Value = Convert.ToInt32(-1);
                    nupdColKeyNumber.ValueChanged += NupdColKeyNumberOnValueChanged;
                }
            }
            catch (Exception lclE)
            {
                Logger.Log(lclE);
            }
        }

        /// <summary>
        /// Always reports the data as valid; no value is checked before saving.
        /// </summary>
        public bool CheckUpdateData()
        {
            return true;
        }

        public void Dispose()
        {
            this.Dispose(pmDisposing: true);
            // Dispose(true) has already released the resources, so finalization is suppressed.
            GC.SuppressFinalize(obj: this);
        }

        void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                // Managed members are released only on the explicit path, when pmDisposing is
                // true.
                rtHandle.Dispose();
                nupdMaxShapesCount?.Dispose();
            }

            // The flag is set on both paths, so a later call returns early at the check above.
            rtDisposed = true;
        }

    }
}
