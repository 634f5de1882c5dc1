/*
 * Lets the user choose two graph colors, the general background and the inner background, and
 * writes them back into a graph definition. SetData (or the GraphDef setter) supplies the
 * definition, and Init then copies its BackGroundColor and InsideColor into the two buttons'
 * brushes and tooltips. From then on the button backgrounds hold the edited colors. Clicking a
 * button opens a color picker through the dialog service and replaces that button's brush on Ok.
 * UpdateData calls UpdateGraphDef to read both brushes back into the definition and then passes it
 * to the caller's callback.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.Controls.Graph;
using Unity;

namespace SolriNia.WPF.GraphicOptions
{
    /// <summary>
    /// Hintergrund der Grafik
    /// </summary>
    public partial class GraphOptionsBackground : UserControl, ISettingsView<PresGraphDef>, IDisposable, IInitializableSettingsView
    {
        // codeanalysis-Fix
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Set by the first Dispose call, so any later call returns at once.
        /// </summary>
        private Boolean rtDisposed;
        /// <summary>
        /// The definition being edited, either a clone from SetData or whatever was assigned
        /// through GraphDef. It is null until one of those runs, and both Init and UpdateGraphDef
        /// read from it.
        /// </summary>
        private PresGraphDef rtGraphDef;

        private readonly IDialogService _dialogService;


        /// <summary>
        /// Konstruktor
        /// </summary>
        public GraphOptionsBackground()
        {
            this.InitializeComponent();

            // Resolved once from the shared static container; ColorButton_Click uses it to show
            // the picker.
            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
        }


        #region Properties

        /// <summary>
        /// Grafikdefinition
        /// </summary>
        public PresGraphDef GraphDef
        {
            get { return rtGraphDef; }

            set { rtGraphDef = value; }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Initialisierung
        /// </summary>
        public void Init()
        {
            // The button backgrounds act as the working copy of both colors until UpdateGraphDef
            // reads them back.
            btnGeneralBackground.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.BackGroundColor);
            // The tooltip is the localized word "Color", then ": ", then the color's name from
            // StyleHelper.
            btnGeneralBackground.ToolTip = "Color".GetLocalized() + ": " + StyleHelper.GetColorName(rtGraphDef.BackGroundColor);
            btnInnerBackground.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.InsideColor);
            btnInnerBackground.ToolTip = "Color".GetLocalized() + ": " + StyleHelper.GetColorName(rtGraphDef.InsideColor);
        }


        /// <summary>
        /// Grafikdefinition aktualisieren
        /// </summary>
        public void UpdateGraphDef()
        {
            // Eigenschaften setzen
            rtGraphDef.BackGroundColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnGeneralBackground.Background);
            // The cast depends on both Background values still being SolidColorBrush instances,
            // which is what Init and ColorButton_Click assign.
            rtGraphDef.InsideColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnInnerBackground.Background);
        }


        /// <summary>
        /// Farbe mit Colorpicker ändern
        /// </summary>
        private void ColorButton_Click(Object pmSender, RoutedEventArgs e)
        {
            // Colorpicker anbinden
            Button tmButton = pmSender as Button;

            // Senders that are not a Button fail the as-cast, so the click is ignored.
            if (tmButton != null)
            {
                ArgbColor tmPresColor;

                // Both buttons share this handler, which tells them apart by Name. Any name other
                // than "btnGeneralBackground" falls through to the inner-background branch.
                if (tmButton.Name == "btnGeneralBackground")
                {
                    tmPresColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnGeneralBackground.Background);
                }
                else
                {
                    tmPresColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnInnerBackground.Background);
                }

                // The picker opens preset to the clicked button's current color.
                var tmColorPickerDialog = new ColorPickerDialog();
                tmColorPickerDialog.Init(tmPresColor);

                // Waits synchronously for the dialog's result. Only DialogResult.Ok applies the
                // chosen color, and any other result leaves the button as it was.
                if (_dialogService
                        .ShowDialogWithResultAsync(new DialogPar
                            { DialogType = DialogType.WpfUserControl, Content = tmColorPickerDialog, Width = 680, Height = 540, CanResize = false, CanMaximize = false })
                        .ConfigureAwait(true).GetAwaiter().GetResult()
                    == DialogResult.Ok)
                {
                    // The tooltips below take the color name from this new brush rather than from
                    // an ArgbColor.
                    SolidColorBrush tmColor = StyleHelper.GetSolidColorBrushFromArgbColor(tmColorPickerDialog.GetData());

                    if (tmButton.Name == "btnGeneralBackground")
                    {
                        btnGeneralBackground.Background = tmColor;
                        btnGeneralBackground.ToolTip = "Color".GetLocalized() + ": " + StyleHelper.GetColorName(tmColor);
                    }
                    else
                    {
                        btnInnerBackground.Background = tmColor;
                        btnInnerBackground.ToolTip = "Color".GetLocalized() + ": " + StyleHelper.GetColorName(tmColor);
                    }
                }
            }
        }
        #endregion



        #region ISettingsView<PresGraphDef> Members

        /// <summary>
        /// ISettingsView für Grafikwerkzeug
        /// </summary>
        /// <param name="afterUpdateAction"></param>
        void ISettingsView<PresGraphDef>.UpdateData(Action<PresGraphDef> afterUpdateAction)
        {
            // Runs first so the callback receives the colors currently shown on the buttons.
            UpdateGraphDef();

            // A null callback is skipped. Otherwise the callback receives the instance this
            // control holds, not a copy.
            afterUpdateAction?.Invoke(rtGraphDef);
        }

        /// <summary>
        /// UpdateDataTileControl
        /// </summary>
        public void UpdateDataTileControl()
        {
        }

        void ISettingsView<PresGraphDef>.SetData(PresGraphDef data)
        {
            // Edits go to a protobuf clone, so the caller's object is untouched until UpdateData
            // hands the edited clone back.
            rtGraphDef = ProtobufHelper.Clone(data);
        }

        #endregion


        #region IViewValidate Members

        /// <summary>
        /// ISettingsView Anzeige
        /// </summary>
        /// <returns></returns>
        public Boolean CheckUpdateData()
        {
            // No validation is done, so the view always reports its data as acceptable.
            return true;
        }

        #endregion


        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// pmDisposing is true only from the public Dispose.
        /// </summary>
        private void Dispose(Boolean pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            // The handle is released only on an explicit Dispose.
            if (pmDisposing)
            {
                // dispose managed objects
                rtHandle.Dispose();
            }

            rtDisposed = true;
        }
        #endregion
    }
}
