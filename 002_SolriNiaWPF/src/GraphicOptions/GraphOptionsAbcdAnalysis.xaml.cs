/*
 * Edits the ABCD-analysis settings of a graph definition in a WPF settings view. SetData stores a
 * cloned definition, and the AllPowerResult property supplies a result whose temporary data source
 * holds the analysis options. Init then copies the percentages, colors and flags into the controls
 * and disables the panel for chart types other than ABCD analysis and radar. While the view is
 * open, the four color buttons' backgrounds hold the chosen colors, which a modal color picker
 * changes. UpdateData reads every control back into the definition and the analysis options, then
 * passes the definition to the caller's callback.
 */
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Unity;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using GalmeVo.WPF.CommonControls.Controls.Common;

namespace SolriNia.WPF.GraphicOptions
{
    /// <summary>
    /// Interaction logic for GraphOptionsAbcdAnalysis.xaml
    /// </summary>
    public partial class GraphOptionsAbcdAnalysis : UserControl, ISettingsView<PresGraphDef>, IDisposable, IInitializableSettingsView
    {
        /// <summary>
        /// Resolved once from the shared container; used for the color picker dialog and the column
        /// warning.
        /// </summary>
        private readonly IDialogService _dialogService;
        private PresGraphDef rtGraphDef;
        private AllPowerResult rtAllPowerResult;

        public PresGraphDef GraphDef
        {
            get { return rtGraphDef; }
            set { rtGraphDef = value; }
        }

        public AllPowerResult AllPowerResult
        {
            get { return rtAllPowerResult; }
            set { rtAllPowerResult = value; }
        }

        public GraphOptionsAbcdAnalysis()
        {
            InitializeComponent();

            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
        }

        /// <summary>
        /// Writes the control state back; the data source's option list is changed directly, while
        /// the percentages, colors and flags go into GraphDef.AbcdDef.
        /// </summary>
        public void UpdateGraphDef()
        {
            // Removing first and adding back only when the box is checked leaves the option
            // present exactly when the box shows true; an indeterminate (null) box leaves it
            // removed.
            rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.ABCDAnalysis);

            if (cbAbcdActivate.IsChecked.HasValue)
            {
                if (cbAbcdActivate.IsChecked.Value)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.ABCDAnalysis);
                }
            }

            // Each percentage is taken as shown in its up-down control.
            GraphDef.AbcdDef.ClassAPercent = Convert.ToDouble(nupdAbcClassAPercentage.Value);
            GraphDef.AbcdDef.ClassBPercent = Convert.ToDouble(nupdAbcClassBPercentage.Value);
            GraphDef.AbcdDef.ClassCPercent = Convert.ToDouble(nupdAbcClassCPercentage.Value);
            GraphDef.AbcdDef.ClassDPercent = Convert.ToDouble(nupdAbcClassDPercentage.Value);

            // The colors are read from the button backgrounds, which Init and ColorButton_Click
            // keep as SolidColorBrush; another brush type would make the cast throw.
            GraphDef.AbcdDef.ClassAColor = ((SolidColorBrush)btnClassAColor.Background).GetArgbColorFromBrush();
            GraphDef.AbcdDef.ClassBColor = ((SolidColorBrush)btnClassBColor.Background).GetArgbColorFromBrush();
            GraphDef.AbcdDef.ClassCColor = ((SolidColorBrush)btnClassCColor.Background).GetArgbColorFromBrush();
            GraphDef.AbcdDef.ClassDColor = ((SolidColorBrush)btnClassDColor.Background).GetArgbColorFromBrush();

            // An indeterminate box leaves ShowRanking at its previous value.
            if (cbAbcdShowRanking.IsChecked.HasValue)
            {
                GraphDef.AbcdDef.ShowRanking = cbAbcdShowRanking.IsChecked.Value;
            }
        }

        /// <summary>
        /// Needs SetData and AllPowerResult to have been set first, because both rtGraphDef and
        /// rtAllPowerResult are dereferenced here.
        /// </summary>
        public void Init()
        {
            // When the option is already present, this raises cbAbcdActivate_Checked, but that
            // handler's Contains test lets the check stand.
            cbAbcdActivate.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ABCDAnalysis);

            nupdAbcClassAPercentage.Value = rtGraphDef.AbcdDef.ClassAPercent;
            nupdAbcClassBPercentage.Value = rtGraphDef.AbcdDef.ClassBPercent;
            nupdAbcClassCPercentage.Value = rtGraphDef.AbcdDef.ClassCPercent;
            nupdAbcClassDPercentage.Value = rtGraphDef.AbcdDef.ClassDPercent;

            btnClassAColor.Background = rtGraphDef.AbcdDef.ClassAColor.GetSolidColorBrushFromArgbColor();
            // The tooltip appends the brush's text form to the localized word for color.
            btnClassAColor.ToolTip = "Color".GetLocalized() + ": " + rtGraphDef.AbcdDef.ClassAColor.GetSolidColorBrushFromArgbColor();

            btnClassBColor.Background = rtGraphDef.AbcdDef.ClassBColor.GetSolidColorBrushFromArgbColor();
            btnClassBColor.ToolTip = "Color".GetLocalized() + ": " + rtGraphDef.AbcdDef.ClassBColor.GetSolidColorBrushFromArgbColor();

            btnClassCColor.Background = rtGraphDef.AbcdDef.ClassCColor.GetSolidColorBrushFromArgbColor();
            btnClassCColor.ToolTip = "Color".GetLocalized() + ": " + rtGraphDef.AbcdDef.ClassCColor.GetSolidColorBrushFromArgbColor();

            btnClassDColor.Background = rtGraphDef.AbcdDef.ClassDColor.GetSolidColorBrushFromArgbColor();
            btnClassDColor.ToolTip = "Color".GetLocalized() + ": " + rtGraphDef.AbcdDef.ClassDColor.GetSolidColorBrushFromArgbColor();

            cbAbcdShowRanking.IsChecked = rtGraphDef.AbcdDef.ShowRanking;
            GrayOptionsOut();
        }

        /// <summary>
        /// Shared click handler for the four color buttons; the button name picks which background
        /// seeds the picker and which receives the result.
        /// </summary>
        private void ColorButton_Click(object pmSender, RoutedEventArgs e)
        {
            // Stays null for a button name outside the four cases, so the picker is then
            // initialized with null.
            CalvoVia.Appearance.ArgbColor workingColor = null;
            Button senderButton = pmSender as Button;
            if (senderButton is not null)
            {
                switch (senderButton.Name)
                {
                    case "btnClassAColor":
                        workingColor = ((SolidColorBrush)btnClassAColor.Background).GetArgbColorFromBrush();
                        break;
                    case "btnClassBColor":
                        workingColor = ((SolidColorBrush)btnClassBColor.Background).GetArgbColorFromBrush();
                        break;
                    case "btnClassCColor":
                        workingColor = ((SolidColorBrush)btnClassCColor.Background).GetArgbColorFromBrush();
                        break;
                    case "btnClassDColor":
                        workingColor = ((SolidColorBrush)btnClassDColor.Background).GetArgbColorFromBrush();
                        break;
                }

                ColorPickerDialog colorPickerDlg = new();
                colorPickerDlg.Init(workingColor);

                // The dialog is awaited synchronously on the UI thread through GetResult, so the
                // handler continues only after the picker closes.
                System.Runtime.CompilerServices.ConfiguredTaskAwaitable<DialogResult> task = _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    DialogType = DialogType.CustomDialog,
                    Content = colorPickerDlg,
                    Width = 680,
                    Height = 540,
                    CanResize = false,
                    CanMaximize = false,
                }).ConfigureAwait(true);
                // Any result other than OK leaves the button's color and tooltip unchanged.
                if (task.GetAwaiter().GetResult() == DialogResult.OK)
                {
                    // The picked color becomes the button's new background, which is where
                    // UpdateGraphDef will read it from.
                    SolidColorBrush dialogResultColor = colorPickerDlg.GetData().GetSolidColorBrushFromArgbColor();
                    switch (senderButton.Name)
                    {
                        case "btnClassAColor":
                            btnClassAColor.Background = dialogResultColor;
                            btnClassAColor.ToolTip = "Color".GetLocalized() + ": " + dialogResultColor;
                            break;

                        case "btnClassBColor":
                            btnClassBColor.Background = dialogResultColor;
                            btnClassBColor.ToolTip = "Color".GetLocalized() + ": " + dialogResultColor;
                            break;
                        case "btnClassCColor":
                            btnClassCColor.Background = dialogResultColor;
                            btnClassCColor.ToolTip = "Color".GetLocalized() + ": " + dialogResultColor;
                            break;
                        case "btnClassDColor":
                            btnClassDColor.Background = dialogResultColor;
                            btnClassDColor.ToolTip = "Color".GetLocalized() + ": " + dialogResultColor;
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the controls to rtGraphDef first, so the callback receives the updated
        /// definition; a null callback is skipped.
        /// </summary>
        void ISettingsView<PresGraphDef>.UpdateData(Action<PresGraphDef> afterUpdateAction)
        {
            UpdateGraphDef();

            if (afterUpdateAction is not null)
            {
                afterUpdateAction(rtGraphDef);
            }
        }

        public void UpdateDataTileControl()
        {
        }

        void ISettingsView<PresGraphDef>.SetData(PresGraphDef data)
        {
            // Stores the result of ProtobufHelper.Clone rather than the passed object, and all
            // later edits go to that stored instance.
            rtGraphDef = ProtobufHelper.Clone(data);
        }

        private void GrayOptionsOut()
        {
            // Only ABCD-analysis and radar charts get an enabled options panel; for every other
            // chart type the settings stay visible but cannot be edited.
            spGraphOptionsAbcdAnalysis.IsEnabled = GraphDef.ChartType.IsAnyOf(EChartType.ABCDAnalysis, EChartType.Radar) ? true : false;
        }

        /// <summary>
        /// Always accepts the current input; no check of the percentages happens here.
        /// </summary>
        public bool CheckUpdateData()
        {
            return true;
        }

        private readonly System.Runtime.InteropServices.SafeHandle? rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed = false;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The flag makes repeated calls do nothing; only the disposing path releases the handle
        /// and the four up-down controls.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed) { return; }

            if (pmDisposing)
            {
                rtHandle?.Dispose();

                nupdAbcClassAPercentage?.Dispose();
                nupdAbcClassBPercentage?.Dispose();
                nupdAbcClassCPercentage?.Dispose();
                nupdAbcClassDPercentage?.Dispose();
            }
            rtDisposed = true;
        }

        /// <summary>
        /// Runs when the activation box becomes checked, including when Init sets it.
        /// </summary>
        private void cbAbcdActivate_Checked(object sender, RoutedEventArgs e)
        {
            // For a dataset with more than one column, switching the analysis on is refused with
            // an info dialog and the box is unchecked again. Example: NumberCols of 2 with the
            // option absent shows the message, while a single column passes.
            if (rtAllPowerResult.StarDataset.NumberCols > 1 && !rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ABCDAnalysis))
            {
                _dialogService.ShowInfoDialogAsync("ColSubsetNotValidForABC".GetLocalized(), "OK", "ABC Definition");

                cbAbcdActivate.IsChecked = false;
            }
        }
    }
}
