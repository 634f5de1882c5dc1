/*
 * Loads slicer (combo) display settings from the AnalysisOptions of an AllPowerResult into WPF
 * controls and writes them back. The controls are check boxes, display-mode radio buttons, size
 * inputs, color buttons and three appearance blocks (default, multi-slicer, sync). A host first
 * sets AllPowerResult, StarHelper and BlockElementPresettings, then calls FillOptions to populate
 * the controls, and after editing calls GetOptions to copy control state back into the same
 * AnalysisOptions object. FillOptions also builds one check box per cube dimension, tagged with
 * its StarDim, and GetOptionsCombos later turns these into ComboElementSettings. Each color button
 * holds its chosen color as its SolidColorBrush background, and the radio buttons decide which
 * groups of controls are enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using CalvoVia.Appearance;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using Unity;

namespace SolriNia.WPF.Controls
{
    /// <summary>
    /// Interaktionslogik für OptionsControlCombos.xaml
    /// </summary>
    public partial class OptionsControlCombos : UserControl
    {
        #region >>> Private Properties

        /// <summary>
        /// Shared state for the whole control. FillOptions reads every setting from its
        /// TempDataSource.AnalysisOptions, and GetOptionsCombos writes them back to the same
        /// object, so it must be set through AllPowerResult before either runs. FillOptions may
        /// also store newly created appearance blocks into it.
        /// </summary>
        private AllPowerResult rtAllPowerResult;
        /// <summary>
        /// Handle wrapping IntPtr.Zero with ownsHandle set to true. It is released only by
        /// Dispose(bool) when that is called with true.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// Supplies the dimension list for the current cube in FillOptions. It is assigned only
        /// through the write-only StarHelper property and is dereferenced whenever a StarDataset is
        /// present.
        /// </summary>
        private IStarHelper rtStarHelper;
        /// <summary>
        /// Resolved once in the constructor and used only by ShowColorPickerDialog to show the
        /// color picker.
        /// </summary>
        private readonly IDialogService _dialogService;
        private bool rtIsGraph { get; set; }

        /// <summary>
        /// Mirrors cbIgnoreElementPresettings. FillOptions copies it into the check box and
        /// GetOptionsCombos copies the box back, so this setting travels through the
        /// BlockElementPresettings property rather than through AnalysisOptions.
        /// </summary>
        private bool blockElementPresettings;


        /// <summary>
        /// Set by Dispose(bool) so that a second call returns early and does not dispose rtHandle
        /// again.
        /// </summary>
        private bool rtDisposed;

        #endregion

        #region >>> Constructor

        /// <summary>
        /// Builds the XAML tree, wires the three display-mode radio buttons and localizes every
        /// caption. The radio Checked handlers are attached here, before any FillOptions call, so
        /// that FillOptions setting IsChecked on them runs ShowHideCombos and applies the matching
        /// enable state.
        /// </summary>
        public OptionsControlCombos()
        {
            // Must run first, because the named elements used by the handler wiring and by
            // Localize exist only once the XAML has been loaded.
            InitializeComponent();

            rbShowAllCombos.Checked += RbShowAllCombosOnChecked;
            rbShowSelectedCombos.Checked += RbShowSelectedCombosOnChecked;
            rbShowNone.Checked += RbShowNone_Checked;
            // The dialog service is fetched from the static container when the control is
            // constructed, so the container must already hold an IDialogService registration at
            // that point.
            _dialogService = PrinoVia.Helpers.WcfStaticInstances.Container.Resolve<IDialogService>();

            Localize();
        }

        /// <summary>
        /// Choosing None disables both the dimension list and every other slicer option; this is
        /// the (false, false) case of ShowHideCombos.
        /// </summary>
        private void RbShowNone_Checked(object sender, RoutedEventArgs e)
        {
            ShowHideCombos(false, false);
        }

        /// <summary>
        /// Replaces captions and tooltips with localized text looked up by key through
        /// GetLocalized. It only sets display text and touches no option values, so running it
        /// again does not change any setting.
        /// </summary>
        private void Localize()
        {
            this.tbHeaderDimensionTextBlock.Text = "HeaderDimensions".GetLocalized();

            rbShowAllCombos.Content = "All".GetLocalized();
            rbShowSelectedCombos.Content = "Selection".GetLocalized();
            rbShowNone.Content = "None".GetLocalized();

            cbColorizeTopElement.Content = "ColorizeTopElement".GetLocalized();
            cbColorizeDefaultFg.Content = "ColorizeDefaultFg".GetLocalized();
            cbColorizeDefaultBg.Content = "ColorizeDefaultBg".GetLocalized();
            cbColorizeMultiSlicer.Content = "ColorizeMultiSlicer".GetLocalized();
            cbColorizeSyncDim.Content = "ColorizeSyncView".GetLocalized();
            cbColorizeBorder.Content = "ColorizeDefaultBorder".GetLocalized();

            this.cbShowNextPrevIcon.Content = "ShowNextPrevIcon".GetLocalized();
            cbColorizeBaseElement.Content = "ColorizeBaseElement".GetLocalized();


            cbIgnoreElementPresettings.Content = "IgnoreElementPresettings".GetLocalized();
            cbVertical.Content = "Align vertical".GetLocalized();
         

            cbHideBorder.Content = "HideSlicerBorder".GetLocalized();
            cbShowDimTypeAsIcon.Content = "ShowViewTypeSymbol".GetLocalized();
            cbShowSyncMultiSlicerSymbol.Content = "ShowSyncMultiSlicerSymbol".GetLocalized();
            cbColorizeSyncMultiSlicerSymbol.Content = "ColorizeSyncMultiSlicerFgSymbol".GetLocalized();
            cbShowTopMemberButton.Content = "ShowTopMemberButton".GetLocalized();
            cbHideTooltips.Content = "HideAllTooltips".GetLocalized();
            cbHideViewNode.Content = "HideViewNode".GetLocalized();

            tbFixedWidthHeight.Text = "FixedWidthHeight".GetLocalized();
            // All three reset buttons share one tooltip text; Reset_OnClick tells them apart only
            // by their element names.
            ResetDefaultStyle.ToolTip = "Reset".GetLocalized();
            ResetMultiSlicerStyle.ToolTip = "Reset".GetLocalized();
            ResetSyncStyle.ToolTip = "Reset".GetLocalized();
            tbDefaultStyle.Text = "DefaultStyle".GetLocalized();

            // These two boxes decide whether the multi-slicer and sync appearance blocks are used.
            // GetOptionsCombos stores them as UseIndivStyleMultiSlicer and UseIndivStyleSyncDim.
            cbUseMultiSlicerStyle.Content = "MultiSlicerStyle".GetLocalized();
            cbUseSyncDimStyle.Content = "SyncStyle".GetLocalized();
          



        }



        #endregion

        #region >>> Public Properties

        /// <summary>
        /// The data object this panel edits; it must be set before FillOptions and GetOptions. When
        /// it is null, FillOptions first hides the sync controls because the null-conditional test
        /// succeeds, then throws at the first options read, logs it, and leaves the remaining
        /// controls as they were.
        /// </summary>
        public AllPowerResult AllPowerResult
        {
            get { return rtAllPowerResult; }
            set { rtAllPowerResult = value; }
        }

        /// <summary>
        /// FillOptions reads this into cbIgnoreElementPresettings and GetOptions refreshes it from
        /// that box, so callers read it after GetOptions to get the user's choice.
        /// </summary>
        public bool BlockElementPresettings
        {
            get { return blockElementPresettings; }
            set { blockElementPresettings = value; }
        }

        /// <summary>
        /// Exposes the display-mode radio buttons to outside code. Setting IsChecked on one of them
        /// from outside runs the same Checked handler, and so the same ShowHideCombos call, as a
        /// user click.
        /// </summary>
        public RadioButton RbShowAllCombos => this.rbShowAllCombos;

        public RadioButton RbShowSelectedCombos => this.rbShowSelectedCombos;

        public RadioButton RbShowNoCombos => this.rbShowNone;

        /// <summary>
        /// Its children are the per-dimension check boxes built in FillOptions. GetCheckedDims
        /// skips any child that is not a check box tagged with a StarDim.
        /// </summary>
        public WrapPanel SpCombosCheckedListBox1 => this.spCombosCheckedListBox1;



        /// <summary>
        /// Write-only. It must be assigned before FillOptions whenever AllPowerResult.StarDataset
        /// is set, because the dimension list is fetched through it; otherwise the fill stops there
        /// and the exception is logged.
        /// </summary>
        public IStarHelper StarHelper
        {
            set
            {
                rtStarHelper = value;
            }
        }

        #endregion

        #region >>> Public Methods

        /// <summary>
        /// Copies every setting from AllPowerResult.TempDataSource.AnalysisOptions into the
        /// controls, rebuilds the dimension check boxes, fills missing appearance blocks with
        /// defaults and refreshes the color tooltips. Everything runs inside one try block. An
        /// exception therefore stops the fill at that point, is logged, and leaves every later
        /// control untouched.
        /// </summary>
        public void FillOptions()
        {
            try
            {
                // Without a MultiDocDef the sync style controls are hidden. GetOptionsCombos uses
                // the same test to skip writing the sync appearance, so these hidden controls
                // never overwrite stored values.
                if (rtAllPowerResult?.MultiDocDef == null)
                {
                    cbUseSyncDimStyle.Visibility = Visibility.Collapsed;
                    spSync.Visibility = Visibility.Collapsed;
                    ResetSyncStyle.Visibility = Visibility.Collapsed;
                }
                this.cbVertical.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerShowVertical;
              
                // Clearing both radios first turns the assignments below into real false-to-true
                // changes. WPF raises Checked only on a change, so the handlers attached in the
                // constructor call ShowHideCombos even when a radio was already checked from an
                // earlier fill.
                this.rbShowAllCombos.IsChecked = false;
                this.rbShowSelectedCombos.IsChecked = false;

                this.cbHideBorder.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.HideBorder;
                this.cbShowDimTypeAsIcon.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerShowIconByDimType;
                this.cbShowSyncMultiSlicerSymbol.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions
                    .ShowSyncOrMultiSelectSymbol;
                this.cbShowTopMemberButton.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions
                    .SlicerShowTopMemberButton;
                this.cbHideTooltips.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerHideTooltip;
                // Worked cases, applied in order. With IndividualCombos false, All is checked and
                // its handler calls ShowHideCombos(false, true). With IndividualCombos true,
                // Selected is checked, giving (true, true). If AllowCombos is false, None is then
                // checked last, so its handler runs after the others and leaves everything at
                // (false, false).
                this.rbShowAllCombos.IsChecked = !rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualCombos;
                this.rbShowSelectedCombos.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualCombos;
                this.RbShowNoCombos.IsChecked = !rtAllPowerResult.TempDataSource.AnalysisOptions.AllowCombos;
                this.cbColorizeSyncMultiSlicerSymbol.IsChecked =
                    rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorizeIconOnSpecial;
                // The fixed slicer height and width are shown as stored; GetOptionsCombos writes
                // them back as integers.
                this.nupdHeight.Value = rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerFixedHeight;
                this.nupdWidth.Value = rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerFixedWidth;
                this.cbHideViewNode.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions
                    .HideViewnodeSelectionButton;
                this.cbShowNextPrevIcon.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions
                    .SlicerShowPrevNextMemberButton;

                // The dimension list is rebuilt only when a star dataset is attached; otherwise
                // the panel keeps whatever check boxes it already holds.
                if (rtAllPowerResult?.StarDataset != null)
                {
                    // If GetDims returns null, the rebuild below is skipped and the existing check
                    // boxes stay in place.
                    StarDims lcStarDims = rtStarHelper.GetDims(rtAllPowerResult.StarDataset.DatabaseName,
                        rtAllPowerResult.StarDataset.CubeID, true);

                    if (lcStarDims != null)
                    {
                        List<PresElementSetting> lcPresElementSettings =
                            rtAllPowerResult.TempDataSource.AnalysisOptions.ComboElementSettings;
                        // Cleared before adding, so that repeated fills do not duplicate the
                        // dimension boxes.
                        spCombosCheckedListBox1.Children.Clear();
                        // Example: a cube with three dimensions yields three boxes, each 140 wide
                        // and bold. Each is tagged with its StarDim so that GetPresElementSetting
                        // can recover the dimension id and caption when saving.
                        for (int n = 0; n < lcStarDims.Count; n++)
                        {
                            CheckBox cb = new CheckBox()
                            {
                                Width = 140,
                                FontSize = 10,
                                Content = lcStarDims[n].Caption,
                                FontWeight = FontWeights.Bold,
                                Tag = lcStarDims[n],
                                Margin = new Thickness(3)
                            };

                            // The initial check state comes from the stored ComboElementSettings
                            // list through the helper. The default tooltip set next is overwritten
                            // below for dimensions that sit on a column or row axis.
                            cb.IsChecked = GeneralHelper.CheckDimFromComboElementSettings(lcStarDims[n], lcPresElementSettings);
                            cb.ToolTip = "ViewWillbeShown".GetLocalized();

                            // Both axis checks below run on the same box. The row check comes
                            // second, so a dimension whose master id appears on both axes ends up
                            // with the row tooltip.
                            CheckBox chkBoxTemp = cb;
                            // for Datasets without row dims:
                            if (AllPowerResult.StarDataset.ColDimIDs.Length != 0)
                            {
                                // Only a dimension whose MasterId matches an id on the column axis
                                // is changed to normal weight with the column tooltip. An empty
                                // axis array skips the call entirely.
                                UpdateCheckBoxAppearance(chkBoxTemp, AllPowerResult.StarDataset.ColDimIDs, lcStarDims[n], "ViewWontbeShownCol");
                            }

                            if (AllPowerResult.StarDataset.RowDimIDs.Length != 0)
                            {
                                // Same test against the row axis. For example, with one column
                                // dimension and no row dimensions, only the column check runs, and
                                // only the matching box turns normal-weight.
                                UpdateCheckBoxAppearance(chkBoxTemp, AllPowerResult.StarDataset.RowDimIDs, lcStarDims[n], "ViewWontbeShownRow");
                            }

                            spCombosCheckedListBox1.Children.Add(cb);
                        }
                    }
                }

                // The color check box handlers are detached while stored values are applied. A
                // Checked handler on a box whose button background is the transparent brush would
                // raise a Click and open the color picker in the middle of loading.
                this.cbColorizeTopElement.Checked -= new RoutedEventHandler(cbColorizeTopElement_Checked);
                this.cbColorizeTopElement.Unchecked -= new RoutedEventHandler(cbColorizeTopElement_Unchecked);
                this.cbColorizeBaseElement.Checked -= new RoutedEventHandler(cbColorizeBaseElement_Checked);
                this.cbColorizeBaseElement.Unchecked -= new RoutedEventHandler(cbColorizeBaseElement_Unchecked);
                this.cbColorizeDefaultFg.Checked -= new RoutedEventHandler(cbColorizeDefaultFg_Checked);
                this.cbColorizeDefaultFg.Unchecked -= new RoutedEventHandler(cbColorizeDefaultFg_Unchecked);
                this.cbColorizeDefaultBg.Checked -= new RoutedEventHandler(cbColorizeDefaultBg_Checked);
                this.cbColorizeDefaultBg.Unchecked -= new RoutedEventHandler(cbColorizeDefaultBg_Unchecked);
                this.cbColorizeSyncDim.Checked -= new RoutedEventHandler(cbColorizeDefaultSync_Checked);
                this.cbColorizeSyncDim.Unchecked -= new RoutedEventHandler(cbColorizeDefaultSync_Unchecked);
                this.cbColorizeMultiSlicer.Checked -= new RoutedEventHandler(cbColorizeDefaultMultiSlicer_Checked);
                this.cbColorizeMultiSlicer.Unchecked -= new RoutedEventHandler(cbColorizeDefaultMultiSlicer_Unchecked);
                this.cbColorizeBorder.Checked -= new RoutedEventHandler(cbColorizeDefaultBorder_Checked);
                this.cbColorizeBorder.Unchecked -= new RoutedEventHandler(cbColorizeDefaultBorder_Unchecked);

                // Each check box and button pair is loaded together. The flag says whether the
                // color is used, and the button background holds the color itself, which
                // GetOptionsCombos later reads back from the brush.
                this.cbColorizeTopElement.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.UseTopElementColor;
                this.btnTopElementColor.Background =
                    rtAllPowerResult.TempDataSource.AnalysisOptions.TopElementColor.GetSolidColorBrushFromArgbColor();
                this.cbColorizeBaseElement.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.UseBaseElementColor;
                this.btnBaseElementColor.Background =
                    rtAllPowerResult.TempDataSource.AnalysisOptions.BaseElementColor.GetSolidColorBrushFromArgbColor();
                this.cbColorizeDefaultFg.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerUseDefaultFgColor;
                this.btnDefaultForegroundColor.Background =
                    rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorDefaultFg.GetSolidColorBrushFromArgbColor();
                this.cbColorizeDefaultBg.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerUseDefaultBgColor;
                this.btnDefaultBackgroundColor.Background =
                    rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorDefaultBg.GetSolidColorBrushFromArgbColor();
                this.cbColorizeBorder.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerUseBorderColor;
                this.btnDefaultBorderColor.Background =
                    rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorBorder.GetSolidColorBrushFromArgbColor();
                this.cbColorizeMultiSlicer.IsChecked =
                    rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerUseMultiSlicerColor;
                this.btnDefaultMultiSlicerColor.Background = rtAllPowerResult.TempDataSource.AnalysisOptions
                    .SlicerColorMultiselect.GetSolidColorBrushFromArgbColor();
                this.cbColorizeSyncDim.IsChecked =
                    rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerUseSyncDimColor;
                this.btnDefaultSyncDimColor.Background =
                    rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorSync.GetSolidColorBrushFromArgbColor();

                // The buttons are enabled from the loaded flags directly, because the detached
                // handlers would otherwise have done this when the boxes changed.
                this.btnTopElementColor.IsEnabled = (bool)cbColorizeTopElement.IsChecked;
                this.btnBaseElementColor.IsEnabled = (bool)cbColorizeBaseElement.IsChecked;
                this.btnDefaultBackgroundColor.IsEnabled = (bool)cbColorizeDefaultBg.IsChecked;
                this.btnDefaultForegroundColor.IsEnabled = (bool)cbColorizeDefaultFg.IsChecked;
                this.btnDefaultBorderColor.IsEnabled = (bool)cbColorizeBorder.IsChecked;
                this.btnDefaultMultiSlicerColor.IsEnabled = (bool)cbColorizeMultiSlicer.IsChecked;
                this.btnDefaultSyncDimColor.IsEnabled = (bool)cbColorizeSyncDim.IsChecked;

                // The handlers are reattached only after the values are in place, so later user
                // clicks follow the normal picker-and-enable logic.
                this.cbColorizeTopElement.Checked += new RoutedEventHandler(cbColorizeTopElement_Checked);
                this.cbColorizeTopElement.Unchecked += new RoutedEventHandler(cbColorizeTopElement_Unchecked);
                this.cbColorizeBaseElement.Checked += new RoutedEventHandler(cbColorizeBaseElement_Checked);
                this.cbColorizeBaseElement.Unchecked += new RoutedEventHandler(cbColorizeBaseElement_Unchecked);
                this.cbColorizeDefaultFg.Checked += new RoutedEventHandler(cbColorizeDefaultFg_Checked);
                this.cbColorizeDefaultFg.Unchecked += new RoutedEventHandler(cbColorizeDefaultFg_Unchecked);
                this.cbColorizeDefaultBg.Checked += new RoutedEventHandler(cbColorizeDefaultBg_Checked);
                this.cbColorizeDefaultBg.Unchecked += new RoutedEventHandler(cbColorizeDefaultBg_Unchecked);
                this.cbColorizeSyncDim.Checked += new RoutedEventHandler(cbColorizeDefaultSync_Checked);
                this.cbColorizeSyncDim.Unchecked += new RoutedEventHandler(cbColorizeDefaultSync_Unchecked);
                this.cbColorizeMultiSlicer.Checked += new RoutedEventHandler(cbColorizeDefaultMultiSlicer_Checked);
                this.cbColorizeMultiSlicer.Unchecked += new RoutedEventHandler(cbColorizeDefaultMultiSlicer_Unchecked);
                this.cbColorizeBorder.Checked += new RoutedEventHandler(cbColorizeDefaultBorder_Checked);
                this.cbColorizeBorder.Unchecked += new RoutedEventHandler(cbColorizeDefaultBorder_Unchecked);

                // The ignore flag is taken from the field, not from AnalysisOptions, and is
                // written back to the same field by GetOptionsCombos.
                this.cbIgnoreElementPresettings.IsChecked = blockElementPresettings;
                this.cbUseMultiSlicerStyle.IsChecked =
                    rtAllPowerResult.TempDataSource.AnalysisOptions.UseIndivStyleMultiSlicer;
                this.cbUseSyncDimStyle.IsChecked =
                    rtAllPowerResult.TempDataSource.AnalysisOptions.UseIndivStyleSyncDim;

                // Each of the three appearance blocks follows the same pattern. If present, its
                // alignment, font and colors are shown. If null, a new PresAppearance is created
                // and stored back into AnalysisOptions, so that GetOptionsCombos can later write
                // into it without a null check.
                if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault != null)
                {
                    // The border thickness is shown only for the default block; the multi and sync
                    // blocks have no width input here.
                    this.nupdWidthGeneral.Value = rtAllPowerResult.TempDataSource.AnalysisOptions
                        .IndividualSlicerAppearanceDefault.BorderThickness;

                    // Alignment maps to combo index: LEFT 0, CENTER 1, RIGHT 2. Any other value,
                    // such as UNDEFINED, leaves the current selection untouched. GetOptionsCombos
                    // applies the inverse mapping.
                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault
                             .TextHAlign == PresAppearance.HAlign.LEFT)
                    {
                        this.cbAppearanceHorizontal.SelectedIndex = 0;
                    }
                    else if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault
                                .TextHAlign == PresAppearance.HAlign.CENTER)
                    {
                        this.cbAppearanceHorizontal.SelectedIndex = 1;
                    }
                    else if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault
                                .TextHAlign == PresAppearance.HAlign.RIGHT)
                    {
                        this.cbAppearanceHorizontal.SelectedIndex = 2;
                    }

                    // Vertical alignment maps the same way: TOP 0, CENTER 1, BOTTOM 2, and any
                    // other value leaves the selection as it is.
                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault
                             .TextVAlign == PresAppearance.VAlign.TOP)
                    {
                        this.cbAppearanceVertical.SelectedIndex = 0;
                    }
                    else if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault
                                .TextVAlign == PresAppearance.VAlign.CENTER)
                    {
                        this.cbAppearanceVertical.SelectedIndex = 1;
                    }
                    else if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault
                                .TextVAlign == PresAppearance.VAlign.BOTTOM)
                    {
                        this.cbAppearanceVertical.SelectedIndex = 2;
                    }

                    // The font control is initialized from the stored font data first, so the two
                    // display adjustments below are applied after Init.
                    this.ctlDefaultSlicerAppearance.Init(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.FontData);

                    // A stored size of -1 is shown as 8 in the size box.
                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.FontData
                            .SizeInPoints == -1)
                    {
                        ctlDefaultSlicerAppearance.ComboBoxFontDataFontSize.Text = "8";
                    }
                    // A null or empty font name selects the Default entry in the name list.
                    if (string.IsNullOrEmpty(rtAllPowerResult.TempDataSource.AnalysisOptions
                            .IndividualSlicerAppearanceDefault.FontData.Name))
                    {
                        this.ctlDefaultSlicerAppearance.ComboBoxFontDataFontName.SelectedItem = "Default";
                    }

                    this.btnDefForegroundColor.Background = rtAllPowerResult.TempDataSource.AnalysisOptions
                        .IndividualSlicerAppearanceDefault.ForeColor.GetSolidColorBrushFromArgbColor();
                    this.btnDefBackgroundColor.Background = rtAllPowerResult.TempDataSource.AnalysisOptions
                        .IndividualSlicerAppearanceDefault.BackColor.GetSolidColorBrushFromArgbColor();
                    this.btnDefBorderColor.Background = rtAllPowerResult.TempDataSource.AnalysisOptions
                        .IndividualSlicerAppearanceDefault.BorderColor.GetSolidColorBrushFromArgbColor();
                }
                else
                {
                    // New default block: border thickness 1 and a fresh WinFontData. The buttons
                    // are set to black text, white background and gray border, and these brush
                    // colors are what GetOptionsCombos saves unless the user changes them.
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault =
                        new PresAppearance();
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.BorderThickness =
                        1;
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.FontData =
                        new PresAppearance.WinFontData();
                    this.ctlDefaultSlicerAppearance.Init(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.FontData);

                    // The width input is filled from the new object, so it shows 1.
                    this.nupdWidthGeneral.Value = rtAllPowerResult.TempDataSource.AnalysisOptions
                        .IndividualSlicerAppearanceDefault.BorderThickness;

                    this.btnDefForegroundColor.Background = new SolidColorBrush(Colors.Black);
                    this.btnDefBackgroundColor.Background = new SolidColorBrush(Colors.White);
                    this.btnDefBorderColor.Background = new SolidColorBrush(Colors.Gray);
                }

                // Multi-slicer block, using the same index mapping and font adjustments as the
                // default block; the only difference is that no border thickness is set.
                if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti != null)
                {
                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.TextHAlign ==
                        PresAppearance.HAlign.LEFT)
                    {
                        this.cbAppearanceHorizontalMulti.SelectedIndex = 0;
                    }
                    else if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti
                                .TextHAlign == PresAppearance.HAlign.CENTER)
                    {
                        this.cbAppearanceHorizontalMulti.SelectedIndex = 1;
                    }
                    else if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti
                                .TextHAlign == PresAppearance.HAlign.RIGHT)
                    {
                        this.cbAppearanceHorizontalMulti.SelectedIndex = 2;
                    }

                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.TextVAlign ==
                        PresAppearance.VAlign.TOP)
                    {
                        this.cbAppearanceVerticalMulti.SelectedIndex = 0;
                    }
                    else if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti
                                .TextVAlign == PresAppearance.VAlign.CENTER)
                    {
                        this.cbAppearanceVerticalMulti.SelectedIndex = 1;
                    }
                    else if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti
                                .TextVAlign == PresAppearance.VAlign.BOTTOM)
                    {
                        this.cbAppearanceVerticalMulti.SelectedIndex = 2;
                    }

                    this.ctlDefaultSlicerAppearanceMulti.Init(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.FontData);

                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.FontData
                            .SizeInPoints == -1)
                    {
                        ctlDefaultSlicerAppearanceMulti.ComboBoxFontDataFontSize.Text = "8";
                    }
                    if (string.IsNullOrEmpty(rtAllPowerResult.TempDataSource.AnalysisOptions
                            .IndividualSlicerAppearanceMulti.FontData.Name))
                    {
                        this.ctlDefaultSlicerAppearanceMulti.ComboBoxFontDataFontName.SelectedItem = "Default";
                    }

                    this.btnDefForegroundColorMulti.Background = rtAllPowerResult.TempDataSource.AnalysisOptions
                        .IndividualSlicerAppearanceMulti.ForeColor.GetSolidColorBrushFromArgbColor();
                    this.btnDefBackgroundColorMulti.Background = rtAllPowerResult.TempDataSource.AnalysisOptions
                        .IndividualSlicerAppearanceMulti.BackColor.GetSolidColorBrushFromArgbColor();
                    this.btnDefBorderColorMulti.Background = rtAllPowerResult.TempDataSource.AnalysisOptions
                        .IndividualSlicerAppearanceMulti.BorderColor.GetSolidColorBrushFromArgbColor();
                }
                else
                {
                    // Created here so that the later write in GetOptionsCombos, which has no null
                    // check for this block, finds an object.
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti =
                        new PresAppearance();
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.FontData =
                        new PresAppearance.WinFontData();
                    this.ctlDefaultSlicerAppearanceMulti.Init(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.FontData);

                    this.btnDefForegroundColorMulti.Background = new SolidColorBrush(Colors.Black);
                    this.btnDefBackgroundColorMulti.Background = new SolidColorBrush(Colors.White);
                    this.btnDefBorderColorMulti.Background = new SolidColorBrush(Colors.Gray);
                }

                // The sync block is filled, or created, even when MultiDocDef is null and its
                // controls are hidden. Only GetOptionsCombos skips it in that case.
                if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync != null)
                {
                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.TextHAlign ==
                        PresAppearance.HAlign.LEFT)
                    {
                        this.cbAppearanceHorizontalSync.SelectedIndex = 0;
                    }
                    else if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync
                                .TextHAlign == PresAppearance.HAlign.CENTER)
                    {
                        this.cbAppearanceHorizontalSync.SelectedIndex = 1;
                    }
                    else if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync
                                .TextHAlign == PresAppearance.HAlign.RIGHT)
                    {
                        this.cbAppearanceHorizontalSync.SelectedIndex = 2;
                    }

                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.TextVAlign ==
                        PresAppearance.VAlign.TOP)
                    {
                        this.cbAppearanceVerticalSync.SelectedIndex = 0;
                    }
                    else if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync
                                .TextVAlign == PresAppearance.VAlign.CENTER)
                    {
                        this.cbAppearanceVerticalSync.SelectedIndex = 1;
                    }
                    else if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync
                                .TextVAlign == PresAppearance.VAlign.BOTTOM)
                    {
                        this.cbAppearanceVerticalSync.SelectedIndex = 2;
                    }

                    this.ctlDefaultSlicerAppearanceSync.Init(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.FontData);

                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.FontData
                            .SizeInPoints == -1)
                    {
                        ctlDefaultSlicerAppearanceSync.ComboBoxFontDataFontSize.Text = "8";
                    }
                    if (string.IsNullOrEmpty(rtAllPowerResult.TempDataSource.AnalysisOptions
                            .IndividualSlicerAppearanceSync.FontData.Name))
                    {
                        this.ctlDefaultSlicerAppearanceSync.ComboBoxFontDataFontName.SelectedItem = "Default";
                    }

                    this.btnDefForegroundColorSync.Background = rtAllPowerResult.TempDataSource.AnalysisOptions
                        .IndividualSlicerAppearanceSync.ForeColor.GetSolidColorBrushFromArgbColor();
                    this.btnDefBackgroundColorSync.Background = rtAllPowerResult.TempDataSource.AnalysisOptions
                        .IndividualSlicerAppearanceSync.BackColor.GetSolidColorBrushFromArgbColor();
                    this.btnDefBorderColorSync.Background = rtAllPowerResult.TempDataSource.AnalysisOptions
                        .IndividualSlicerAppearanceSync.BorderColor.GetSolidColorBrushFromArgbColor();
                }
                else
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync =
                        new PresAppearance();
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.FontData =
                        new PresAppearance.WinFontData();
                    this.ctlDefaultSlicerAppearanceSync.Init(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.FontData);

                    this.btnDefForegroundColorSync.Background = new SolidColorBrush(Colors.Black);
                    this.btnDefBackgroundColorSync.Background = new SolidColorBrush(Colors.White);
                    this.btnDefBorderColorSync.Background = new SolidColorBrush(Colors.Gray);
                }

                // Tooltips are set last, once every color button holds its final brush.
                SetToolTipsColors();
            }
            catch (Exception e)
            {
                // Any failure in the fill, including a missing AllPowerResult or StarHelper, is
                // logged and not rethrown, so the caller receives no signal that the controls are
                // only partly filled.
                Logger.Log(e);
            }
        }

        /// <summary>
        /// Public save entry point. It writes the control state into
        /// AllPowerResult.TempDataSource.AnalysisOptions and into BlockElementPresettings. The
        /// writes to the default and multi appearance blocks have no null check, and FillOptions is
        /// where missing blocks get created.
        /// </summary>
        public void GetOptions()
        {
            GetOptionsCombos();
        }

        /// <summary>
        /// Scans the axis ids for one whose MasterId equals the dimension's MasterId. On the first
        /// match it sets normal weight and the localized tooltip for toolTipKey, then stops. With
        /// no match the box keeps the bold weight and tooltip set in FillOptions.
        /// </summary>
        private void UpdateCheckBoxAppearance(CheckBox checkBox, IEnumerable<DimId> dimIds, StarDim lcStarDim, string toolTipKey)
        {
            foreach (DimId lcColDimId in dimIds)
            {
                if (!lcColDimId.MasterId.Equals(lcStarDim.DimId.MasterId))
                {
                    continue;
                }

                checkBox.FontWeight = FontWeights.Normal;
                checkBox.ToolTip = toolTipKey.GetLocalized();
                break;
            }
        }

        #endregion

        #region >>> Event Handling

        /// <summary>
        /// Enables both the dimension panel and the other options when All or Selected is checked,
        /// and disables both otherwise. Unlike the radio handlers, it passes the same flag twice,
        /// so All enables the dimension panel as well.
        /// </summary>
        private void CbShowComboboxesOnClick(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {
            bool lcEnable = false;
            if (rbShowAllCombos.IsChecked == true || rbShowSelectedCombos.IsChecked == true)
            {
                lcEnable = true;
            }

            ShowHideCombos(lcEnable, lcEnable);
        }

        #endregion

        #region >>> Internal Processing

        /// <summary>
        /// Builds one PresElementSetting per dimension check box, in panel order, whether the box
        /// is checked or not; the check state is carried in DontShowCombo. Children that are not
        /// tagged check boxes are skipped. On an exception it logs and returns null, which
        /// GetOptionsCombos then stores as ComboElementSettings.
        /// </summary>
        private List<PresElementSetting> GetCheckedDims()
        {
            try
            {
                // Example: three dimension boxes with only the second unchecked give three entries
                // whose DontShowCombo values are false, true, false.
                List<PresElementSetting> lcList = new List<PresElementSetting>();
                foreach (UIElement uiElement in this.spCombosCheckedListBox1.Children)
                {
                    PresElementSetting lcP = GetPresElementSetting(uiElement);
                    if (lcP != null)
                    {
                        lcList.Add(lcP);
                    }
                }

                return lcList;
            }
            catch (Exception e)
            {
                Logger.Log(e);
                return null;
            }

        }

        /// <summary>
        /// Get the options for combo configuration
        /// </summary>
        private void GetOptionsCombos()
        {
            try
            {
                // AllowCombos is true when All or Selected is checked, and false only when both
                // are clear, which is the None state. Example: with None checked both are false,
                // so AllowCombos and IndividualCombos both become false. FillOptions restores this
                // by checking All and then None.
                if (this.rbShowAllCombos.IsChecked != null)
                {
                    if (this.rbShowSelectedCombos.IsChecked != null)
                    {
                        rtAllPowerResult.TempDataSource.AnalysisOptions.AllowCombos =
                            (bool)this.rbShowAllCombos.IsChecked || (bool)this.rbShowSelectedCombos.IsChecked;
                    }
                }

                // Each nullable IsChecked is copied only when it has a value, so an indeterminate
                // box keeps the stored setting.
                if (this.cbVertical.IsChecked != null)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerShowVertical =
                        (bool)this.cbVertical.IsChecked;
                }

                if (this.cbHideBorder.IsChecked != null)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.HideBorder = (bool)this.cbHideBorder.IsChecked;
                }

                // IndividualCombos follows the Selected radio alone. FillOptions reads it back to
                // choose between All and Selected.
                if (this.rbShowSelectedCombos.IsChecked != null)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualCombos =
                        (bool)this.rbShowSelectedCombos.IsChecked;
                }

                if (this.cbShowSyncMultiSlicerSymbol.IsChecked != null)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.ShowSyncOrMultiSelectSymbol =
                        (bool)this.cbShowSyncMultiSlicerSymbol.IsChecked;
                }

                if (this.cbShowNextPrevIcon.IsChecked != null)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerShowPrevNextMemberButton =
                        (bool)this.cbShowNextPrevIcon.IsChecked;
                }

                if (this.cbColorizeSyncMultiSlicerSymbol.IsChecked != null)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorizeIconOnSpecial =
                        (bool)this.cbColorizeSyncMultiSlicerSymbol.IsChecked;
                }

                if (this.cbShowDimTypeAsIcon.IsChecked != null)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerShowIconByDimType =
                        (bool) this.cbShowDimTypeAsIcon.IsChecked;
                }

                if (this.cbHideViewNode.IsChecked != null)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.HideViewnodeSelectionButton =
                        (bool) this.cbHideViewNode.IsChecked;
                }

                if (this.cbShowTopMemberButton.IsChecked != null)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerShowTopMemberButton =
                        (bool)
                        this.cbShowTopMemberButton.IsChecked;
                }

                if (this.cbHideTooltips.IsChecked != null)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerHideTooltip =
                        (bool)
                        this.cbHideTooltips.IsChecked;
                }

                if (this.cbUseSyncDimStyle.IsChecked != null)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.UseIndivStyleSyncDim =
                        (bool)this.cbUseSyncDimStyle.IsChecked;
                }
                if (this.cbUseMultiSlicerStyle.IsChecked != null)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.UseIndivStyleMultiSlicer =
                        (bool)this.cbUseMultiSlicerStyle.IsChecked;
                }

                // Combo index to alignment: 0 LEFT, 1 CENTER, 2 RIGHT, and any other index, for
                // example -1 with nothing selected, UNDEFINED. Unlike FillOptions, this always
                // writes a value.
                if (cbAppearanceHorizontal.SelectedIndex == 0)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.TextHAlign =
                        PresAppearance.HAlign.LEFT;
                }
                else if (cbAppearanceHorizontal.SelectedIndex == 1)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.TextHAlign
                        = PresAppearance.HAlign.CENTER;
                }
                else if (cbAppearanceHorizontal.SelectedIndex == 2)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.TextHAlign =
                        PresAppearance.HAlign.RIGHT;
                }
                else
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.TextHAlign =
                        PresAppearance.HAlign.UNDEFINED;
                }

                // Vertical: 0 TOP, 1 CENTER, 2 BOTTOM, otherwise UNDEFINED.
                if (cbAppearanceVertical.SelectedIndex == 0)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.TextVAlign =
                        PresAppearance.VAlign.TOP;
                }
                else if (cbAppearanceVertical.SelectedIndex == 1)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.TextVAlign =
                        PresAppearance.VAlign.CENTER;
                }
                else if (cbAppearanceVertical.SelectedIndex == 2)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.TextVAlign =
                        PresAppearance.VAlign.BOTTOM;
                }
                else
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.TextVAlign =
                        PresAppearance.VAlign.UNDEFINED;
                }


                // The font data is replaced by whatever the font control returns, and the three
                // colors are read back from the button brushes. The casts require each background
                // to be a SolidColorBrush.
                rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.FontData =
                    this.ctlDefaultSlicerAppearance.GetFontData();
                rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.ForeColor =
                    ((SolidColorBrush)this.btnDefForegroundColor.Background).GetArgbColorFromBrush();
                rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.BackColor =
                    ((SolidColorBrush)this.btnDefBackgroundColor.Background).GetArgbColorFromBrush();
                rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.BorderColor =
                    ((SolidColorBrush)this.btnDefBorderColor.Background).GetArgbColorFromBrush();
                // The width input value goes through Convert.ToInt32, which rounds a fractional
                // value to the nearest integer, with ties going to the even number, rather than
                // truncating it.
                rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.BorderThickness
                    = Convert.ToInt32(nupdWidthGeneral.Value);

                if (cbAppearanceHorizontalMulti.SelectedIndex == 0)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.TextHAlign =
                        PresAppearance.HAlign.LEFT;
                }
                else if (cbAppearanceHorizontalMulti.SelectedIndex == 1)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.TextHAlign
                        = PresAppearance.HAlign.CENTER;
                }
                else if (cbAppearanceHorizontalMulti.SelectedIndex == 2)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.TextHAlign =
                        PresAppearance.HAlign.RIGHT;
                }
                else
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.TextHAlign =
                        PresAppearance.HAlign.UNDEFINED;
                }

                if (cbAppearanceVerticalMulti.SelectedIndex == 0)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.TextVAlign =
                        PresAppearance.VAlign.TOP;
                }
                else if (cbAppearanceVerticalMulti.SelectedIndex == 1)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.TextVAlign =
                        PresAppearance.VAlign.CENTER;
                }
                else if (cbAppearanceVerticalMulti.SelectedIndex == 2)
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.TextVAlign =
                        PresAppearance.VAlign.BOTTOM;
                }
                else
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.TextVAlign =
                        PresAppearance.VAlign.UNDEFINED;
                }

                // The multi block gets font and colors but no border thickness, matching what
                // FillOptions shows for it.
                rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.FontData =
                    this.ctlDefaultSlicerAppearanceMulti.GetFontData();
                rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.ForeColor =
                    ((SolidColorBrush)this.btnDefForegroundColorMulti.Background).GetArgbColorFromBrush();
                rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.BackColor =
                    ((SolidColorBrush)this.btnDefBackgroundColorMulti.Background).GetArgbColorFromBrush();
                rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.BorderColor =
                    ((SolidColorBrush)this.btnDefBorderColorMulti.Background).GetArgbColorFromBrush();

                // The sync appearance is written only when MultiDocDef exists, which is the same
                // condition under which FillOptions leaves its controls visible.
                if (rtAllPowerResult?.MultiDocDef != null)
                {
                    if (cbAppearanceHorizontalSync.SelectedIndex == 0)
                    {
                        rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.TextHAlign =
                            PresAppearance.HAlign.LEFT;
                    }
                    else if (cbAppearanceHorizontalSync.SelectedIndex == 1)
                    {
                        rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.TextHAlign
                            = PresAppearance.HAlign.CENTER;
                    }
                    else if (cbAppearanceHorizontalSync.SelectedIndex == 2)
                    {
                        rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.TextHAlign =
                            PresAppearance.HAlign.RIGHT;
                    }
                    else
                    {
                        rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.TextHAlign =
                            PresAppearance.HAlign.UNDEFINED;
                    }

                    if (cbAppearanceVerticalSync.SelectedIndex == 0)
                    {
                        rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.TextVAlign =
                            PresAppearance.VAlign.TOP;
                    }
                    else if (cbAppearanceVerticalSync.SelectedIndex == 1)
                    {
                        rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.TextVAlign =
                            PresAppearance.VAlign.CENTER;
                    }
                    else if (cbAppearanceVerticalSync.SelectedIndex == 2)
                    {
                        rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.TextVAlign =
                            PresAppearance.VAlign.BOTTOM;
                    }
                    else
                    {
                        rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.TextVAlign =
                            PresAppearance.VAlign.UNDEFINED;
                    }

                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.FontData =
                        this.ctlDefaultSlicerAppearanceSync.GetFontData();
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.ForeColor =
                        ((SolidColorBrush)this.btnDefForegroundColorSync.Background).GetArgbColorFromBrush();
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.BackColor =
                        ((SolidColorBrush)this.btnDefBackgroundColorSync.Background).GetArgbColorFromBrush();
                    rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.BorderColor =
                        ((SolidColorBrush)this.btnDefBorderColorSync.Background).GetArgbColorFromBrush();
                }

                // The whole ComboElementSettings list is replaced by one entry for each dimension
                // box currently in the panel.
                rtAllPowerResult.TempDataSource.AnalysisOptions.ComboElementSettings = GetCheckedDims();
                rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerFixedHeight =
                    Convert.ToInt32(this.nupdHeight.Value);
                rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerFixedWidth = Convert.ToInt32(this.nupdWidth.Value);

                // These flags are cast from IsChecked without a null test. An indeterminate box
                // would throw here, and the catch below would log it and skip the remaining
                // writes.
                rtAllPowerResult.TempDataSource.AnalysisOptions.UseTopElementColor =
                    (bool)this.cbColorizeTopElement.IsChecked;
                rtAllPowerResult.TempDataSource.AnalysisOptions.TopElementColor =
                    ((SolidColorBrush)this.btnTopElementColor.Background).GetArgbColorFromBrush();
                rtAllPowerResult.TempDataSource.AnalysisOptions.UseBaseElementColor =
                    (bool)this.cbColorizeBaseElement.IsChecked;
                rtAllPowerResult.TempDataSource.AnalysisOptions.BaseElementColor =
                    ((SolidColorBrush)this.btnBaseElementColor.Background).GetArgbColorFromBrush();
                rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerUseDefaultFgColor =
                    (bool)this.cbColorizeDefaultFg.IsChecked;
                rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorDefaultFg =
                    ((SolidColorBrush)this.btnDefaultForegroundColor.Background).GetArgbColorFromBrush();
                rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerUseDefaultBgColor =
                    (bool)this.cbColorizeDefaultBg.IsChecked;
                rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorDefaultBg =
                    ((SolidColorBrush)this.btnDefaultBackgroundColor.Background).GetArgbColorFromBrush();
                rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerUseBorderColor =
                    (bool)this.cbColorizeBorder.IsChecked;
                rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorBorder =
                    ((SolidColorBrush)this.btnDefaultBorderColor.Background).GetArgbColorFromBrush();
                rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerUseMultiSlicerColor =
                    (bool)this.cbColorizeMultiSlicer.IsChecked;
                rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorMultiselect =
                    ((SolidColorBrush)this.btnDefaultMultiSlicerColor.Background).GetArgbColorFromBrush();
                rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerUseSyncDimColor =
                    (bool)this.cbColorizeSyncDim.IsChecked;
                rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorSync =
                    ((SolidColorBrush)this.btnDefaultSyncDimColor.Background).GetArgbColorFromBrush();

                // The ignore flag goes back to the field, and callers read it through
                // BlockElementPresettings.
                if (this.cbIgnoreElementPresettings.IsChecked != null)
                {
                    blockElementPresettings = (bool)this.cbIgnoreElementPresettings.IsChecked;
                }
            }
            catch (Exception e)
            {
                // A failure stops the remaining writes, while the writes made before it stay
                // applied to AnalysisOptions.
                Logger.Log(e);
            }
        }

        /// <summary>
        /// Restores one appearance block's controls, chosen by the sender's element name: fresh
        /// font data, white background, black text, gray border and LEFT horizontal alignment. The
        /// default block also gets border width 1. Vertical alignment is left as it is, and nothing
        /// reaches AnalysisOptions until GetOptions runs.
        /// </summary>
        private async void Reset_OnClick(object pmSender, RoutedEventArgs pmE)
        {
            var winFontData = new PresAppearance.WinFontData();
            // A sender that is not a Control, or has another name, matches no case and only
            // refreshes the tooltips.
            switch ((pmSender as Control)?.Name)
            {
                case "ResetDefaultStyle":
                    this.ctlDefaultSlicerAppearance.Init(winFontData);
                    this.btnDefBackgroundColor.Background = Brushes.White;
                    this.btnDefForegroundColor.Background = Brushes.Black;
                    this.btnDefBorderColor.Background = Brushes.Gray;
                    cbAppearanceHorizontal.SelectedIndex = 0;
                    nupdWidthGeneral.Value = 1;
                    break;
                case "ResetMultiSlicerStyle":
                    this.ctlDefaultSlicerAppearanceMulti.Init(winFontData);
                    this.btnDefBackgroundColorMulti.Background = Brushes.White;
                    this.btnDefForegroundColorMulti.Background = Brushes.Black;
                    this.btnDefBorderColorMulti.Background = Brushes.Gray;
                    cbAppearanceHorizontalMulti.SelectedIndex = 0;
                    break;
                case "ResetSyncStyle":
                    this.ctlDefaultSlicerAppearanceSync.Init(winFontData);
                    this.btnDefBackgroundColorSync.Background = Brushes.White;
                    this.btnDefForegroundColorSync.Background = Brushes.Black;
                    this.btnDefBorderColorSync.Background = Brushes.Gray;
                    cbAppearanceHorizontalSync.SelectedIndex = 0;
                    break;
            }

            // Tooltips are refreshed so that they name the reset colors.
            SetToolTipsColors();

        }

        /// <summary>
        /// Sets the tooltip of each of the eleven listed color buttons to the color name
        /// StyleHelper gives for its brush. Each background is cast to SolidColorBrush, so every
        /// listed button must hold a solid brush before this runs.
        /// </summary>
        private void SetToolTipsColors()
        {
            ToolTipService.SetToolTip(btnDefBackgroundColor, StyleHelper.GetColorName((SolidColorBrush)btnDefBackgroundColor.Background));
            ToolTipService.SetToolTip(btnDefForegroundColor, StyleHelper.GetColorName((SolidColorBrush)btnDefForegroundColor.Background));
            ToolTipService.SetToolTip(btnDefBorderColor, StyleHelper.GetColorName((SolidColorBrush)btnDefBorderColor.Background));
            ToolTipService.SetToolTip(btnDefBorderColorMulti, StyleHelper.GetColorName((SolidColorBrush)btnDefBorderColorMulti.Background));
            ToolTipService.SetToolTip(btnDefBorderColorSync, StyleHelper.GetColorName((SolidColorBrush)btnDefBorderColorSync.Background));
            ToolTipService.SetToolTip(btnDefBackgroundColorMulti, StyleHelper.GetColorName((SolidColorBrush)btnDefBackgroundColorMulti.Background));
            ToolTipService.SetToolTip(btnDefForegroundColorMulti, StyleHelper.GetColorName((SolidColorBrush)btnDefForegroundColorMulti.Background));
            ToolTipService.SetToolTip(btnDefBackgroundColorSync, StyleHelper.GetColorName((SolidColorBrush)btnDefBackgroundColorSync.Background));
            ToolTipService.SetToolTip(btnDefForegroundColorSync, StyleHelper.GetColorName((SolidColorBrush)btnDefForegroundColorSync.Background));
            ToolTipService.SetToolTip(btnBaseElementColor, StyleHelper.GetColorName((SolidColorBrush)btnBaseElementColor.Background));
            ToolTipService.SetToolTip(btnTopElementColor, StyleHelper.GetColorName((SolidColorBrush)btnTopElementColor.Background));
        }

        /// <summary>
        /// Turns one panel child into a PresElementSetting. Only a CheckBox whose Tag is a StarDim
        /// yields a result, carrying the dimension id and caption, with DontShowCombo as the
        /// inverse of the check state. Any other child gives null. A child that is not a
        /// FrameworkElement makes the cast throw, which is logged, and also gives null.
        /// </summary>
        private PresElementSetting GetPresElementSetting(UIElement pmUIElement)
        {
            try
            {
                FrameworkElement lcFr = (FrameworkElement)pmUIElement;

                if (lcFr is CheckBox lcChkBox)
                {
                    if (lcFr.Tag is StarDim lcDim)
                    {
                        PresElementSetting p = new PresElementSetting()
                        {
                            DimId = lcDim.DimId,
                            DimCaption = lcDim.Caption
                        };

                        // An indeterminate check state leaves DontShowCombo at the value a new
                        // PresElementSetting starts with.
                        if (lcChkBox.IsChecked != null)
                        {
                            p.DontShowCombo = !(bool) lcChkBox.IsChecked;
                        }

                        return p;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }

            return null;
        }



        /// <summary>
        /// All: the dimension panel is disabled and the other options are enabled, the (false,
        /// true) case.
        /// </summary>
        private void RbShowAllCombosOnChecked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {
            ShowHideCombos(false, true);
        }

        /// <summary>
        /// Selected: both the dimension panel and the other options are enabled, the (true, true)
        /// case.
        /// </summary>
        private void RbShowSelectedCombosOnChecked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {
            ShowHideCombos(true, true);
        }

        /// <summary>
        /// Enables or disables two groups. The first flag controls only the dimension check-box
        /// panel; the second controls every other slicer option, including the color rows. Disabled
        /// controls keep their values, so GetOptionsCombos still saves them.
        /// </summary>
        private void ShowHideCombos(bool pmEnableComboboxWrappanel, bool pmComboxOptions)
        {
            this.spCombosCheckedListBox1.IsEnabled = pmEnableComboboxWrappanel ? true : false;
            this.cbVertical.IsEnabled = pmComboxOptions ? true : false;
            this.cbShowDimTypeAsIcon.IsEnabled = pmComboxOptions ? true : false;
            this.cbShowTopMemberButton.IsEnabled = pmComboxOptions ? true : false;
            this.cbHideBorder.IsEnabled = pmComboxOptions ? true : false;
            this.cbShowSyncMultiSlicerSymbol.IsEnabled = pmComboxOptions ? true : false;
            this.cbHideTooltips.IsEnabled = pmComboxOptions ? true : false;
            this.cbHideViewNode.IsEnabled = pmComboxOptions ? true : false;
            this.nupdWidth.IsEnabled = pmComboxOptions ? true : false;
            this.nupdHeight.IsEnabled = pmComboxOptions ? true : false;
            this.cbColorizeSyncMultiSlicerSymbol.IsEnabled = pmComboxOptions ? true : false;
            this.spColorizeBaseElement.IsEnabled = pmComboxOptions ? true : false;
            this.spColorizeTopElement.IsEnabled = pmComboxOptions ? true : false;
            this.spColorizeMultiSlicer.IsEnabled = pmComboxOptions ? true : false;
            this.spColorizeSyncDim.IsEnabled = pmComboxOptions ? true : false;
            this.spColorizeDefaultFg.IsEnabled = pmComboxOptions ? true : false;
            this.spColorizeDefaultBg.IsEnabled = pmComboxOptions ? true : false;
            this.spColorizeBorder.IsEnabled = pmComboxOptions ? true : false;
            this.cbShowNextPrevIcon.IsEnabled = pmComboxOptions ? true : false;
        }

        /// <summary>
        /// Shows the color picker, initialized with the given color, in a fixed 680 by 540 dialog
        /// centered on its owner. It returns the picked color on OK and null on any other result,
        /// which callers treat as cancel.
        /// </summary>
        private ArgbColor ShowColorPickerDialog(ArgbColor fixedColor)
        {
            ColorPickerDialog dlg = new ColorPickerDialog();
            dlg.Init(fixedColor);

            var dialogPar = new DialogPar
            {
                DialogType = DialogType.CenterOwner,
                Content = dlg,
                Width = 680,
                Height = 540,
                CanResize = false,
                CanMaximize = false
            };

            // The async call is waited on synchronously with GetAwaiter().GetResult(). This method
            // therefore returns only after the dialog closes, and a Checked handler that raises a
            // button click sees the new background on its very next line.
            DialogResult dialogResult = _dialogService
                .ShowDialogWithResultAsync(dialogPar)
                .ConfigureAwait(true).GetAwaiter().GetResult();

            if (dialogResult == DialogResult.OK)
            {
                return dlg.GetData();
            }

            return null;
        }

        /// <summary>
        /// Shared click handler for every color button. It reads the button's current color by the
        /// button's name, opens the picker with that color, and on OK stores the picked color as
        /// the button background.
        /// </summary>
        private void BtnElementColor_Click(object pmSender, RoutedEventArgs pmEventArgs)
        {
            Button btnTemp = pmSender as Button;

            if (btnTemp != null)
            {
                ArgbColor lcTempColor;
                if (btnTemp.Name == "btnTopElementColor")
                {
                    lcTempColor = ((SolidColorBrush)btnTopElementColor.Background).GetArgbColorFromBrush();
                }
                else if (btnTemp.Name == "btnBaseElementColor")
                {
                    lcTempColor = ((SolidColorBrush)btnBaseElementColor.Background).GetArgbColorFromBrush();
                }
                else if (btnTemp.Name == "btnDefForegroundColor")
                {
                    lcTempColor = ((SolidColorBrush)btnDefForegroundColor.Background).GetArgbColorFromBrush();
                }
                else if (btnTemp.Name == "btnDefBackgroundColor")
                {
                    lcTempColor = ((SolidColorBrush)btnDefBackgroundColor.Background).GetArgbColorFromBrush();
                }
                else if (btnTemp.Name == "btnDefBorderColor")
                {
                    lcTempColor = ((SolidColorBrush)btnDefBorderColor.Background).GetArgbColorFromBrush();
                }
                else if (btnTemp.Name == "btnDefForegroundColorMulti")
                {
                    lcTempColor = ((SolidColorBrush)btnDefForegroundColorMulti.Background).GetArgbColorFromBrush();
                }
                else if (btnTemp.Name == "btnDefBackgroundColorMulti")
                {
                    lcTempColor = ((SolidColorBrush)btnDefBackgroundColorMulti.Background).GetArgbColorFromBrush();
                }
                else if (btnTemp.Name == "btnDefBorderColorMulti")
                {
                    lcTempColor = ((SolidColorBrush)btnDefBorderColorMulti.Background).GetArgbColorFromBrush();
                }
                else if (btnTemp.Name == "btnDefForegroundColorSync")
                {
                    lcTempColor = ((SolidColorBrush)btnDefForegroundColorSync.Background).GetArgbColorFromBrush();
                }
                else if (btnTemp.Name == "btnDefBackgroundColorSync")
                {
                    lcTempColor = ((SolidColorBrush)btnDefBackgroundColorSync.Background).GetArgbColorFromBrush();
                }
                else if (btnTemp.Name == "btnDefBorderColorSync")
                {
                    lcTempColor = ((SolidColorBrush)btnDefBorderColorSync.Background).GetArgbColorFromBrush();
                }
                else if (btnTemp.Name == "btnDefaultForegroundColor")
                {
                    lcTempColor = ((SolidColorBrush)btnDefaultForegroundColor.Background).GetArgbColorFromBrush();
                }
                else if (btnTemp.Name == "btnDefaultBackgroundColor")
                {
                    lcTempColor = ((SolidColorBrush)btnDefaultBackgroundColor.Background).GetArgbColorFromBrush();
                }
                else if (btnTemp.Name == "btnDefaultSyncDimColor")
                {
                    lcTempColor = ((SolidColorBrush)btnDefaultSyncDimColor.Background).GetArgbColorFromBrush();
                }
                else if (btnTemp.Name == "btnDefaultMultiSlicerColor")
                {
                    lcTempColor = ((SolidColorBrush)btnDefaultMultiSlicerColor.Background).GetArgbColorFromBrush();
                }
                else if (btnTemp.Name == "btnDefaultBorderColor")
                {
                    lcTempColor = ((SolidColorBrush)btnDefaultBorderColor.Background).GetArgbColorFromBrush();
                }
                else
                {
                    // A name not in the list above returns here, before any dialog opens and
                    // without refreshing tooltips.
                    return;
                }

                // A cancel returns null and leaves the background unchanged.
                ArgbColor lcResultCp = ShowColorPickerDialog(lcTempColor);
                if (lcResultCp != null)
                {
                    btnTemp.Background = lcResultCp.GetSolidColorBrushFromArgbColor();
                    // Picking transparent clears the matching colorize check box, which raises
                    // Unchecked and disables the button. Only the seven colorize buttons have such
                    // a box; the per-style buttons just keep the transparent brush. Brush equality
                    // here is by reference, so it matches only the shared Brushes.Transparent
                    // instance.
                    if (btnTemp.Background == Brushes.Transparent)
                    {
                        if (btnTemp == btnTopElementColor)
                        {
                            this.cbColorizeTopElement.IsChecked = false;
                        }
                        else if (btnTemp == btnBaseElementColor)
                        {
                            this.cbColorizeBaseElement.IsChecked = false;
                        }
                        else if (btnTemp == btnDefaultForegroundColor)
                        {
                            this.cbColorizeDefaultFg.IsChecked = false;
                        }
                        else if (btnTemp == btnDefaultBackgroundColor)
                        {
                            this.cbColorizeDefaultBg.IsChecked = false;
                        }
                        else if (btnTemp == btnDefaultMultiSlicerColor)
                        {
                            this.cbColorizeMultiSlicer.IsChecked = false;
                        }
                        else if (btnTemp == btnDefaultSyncDimColor)
                        {
                            this.cbColorizeSyncDim.IsChecked = false;
                        }
                        else if (btnTemp == btnDefaultBorderColor)
                        {
                            this.cbColorizeBorder.IsChecked = false;
                        }
                    }
                }

                // Tooltips are refreshed even after a cancel.
                SetToolTipsColors();
            }
        }

        /// <summary>
        /// If the color is the transparent brush when the box is checked, the button's Click is
        /// raised to open the picker. If the background is still transparent afterwards, after a
        /// cancel or a transparent pick, the box is unchecked again. Finally the button is enabled
        /// to match the box.
        /// </summary>
        private void cbColorizeTopElement_Checked(object sender, RoutedEventArgs e)
        {
            if (btnTopElementColor.Background == Brushes.Transparent)
            {
                btnTopElementColor.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, btnTopElementColor));
                // Setting IsChecked to false here raises Unchecked, which disables the button
                // before the line below sets the same value again.
                if (btnTopElementColor.Background == Brushes.Transparent)
                {
                    this.cbColorizeTopElement.IsChecked = false;
                }
            }

            this.btnTopElementColor.IsEnabled = (bool)this.cbColorizeTopElement.IsChecked;
        }

        /// <summary>
        /// Unchecking only disables the color button. The color stays on the button and is still
        /// saved by GetOptionsCombos, with the use flag set to false.
        /// </summary>
        private void cbColorizeTopElement_Unchecked(object sender, RoutedEventArgs e)
        {
            this.btnTopElementColor.IsEnabled = (bool)this.cbColorizeTopElement.IsChecked;
        }

        /// <summary>
        /// Same flow as the top element handler: checking with a transparent base element color
        /// opens the picker, and the box reverts if no visible color results.
        /// </summary>
        private void cbColorizeBaseElement_Checked(object sender, RoutedEventArgs e)
        {
            if (btnBaseElementColor.Background == Brushes.Transparent)
            {
                btnBaseElementColor.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, btnBaseElementColor));
                if (btnBaseElementColor.Background == Brushes.Transparent)
                {
                    this.cbColorizeBaseElement.IsChecked = false;
                }
            }

            this.btnBaseElementColor.IsEnabled = (bool)this.cbColorizeBaseElement.IsChecked;
        }

        /// <summary>
        /// Disables the base element color button; its color is kept.
        /// </summary>
        private void cbColorizeBaseElement_Unchecked(object sender, RoutedEventArgs e)
        {
            this.btnBaseElementColor.IsEnabled = (bool)this.cbColorizeBaseElement.IsChecked;
        }

        /// <summary>
        /// Same flow for the default foreground color: a transparent brush triggers the picker, and
        /// the box is cleared again if the color stays transparent.
        /// </summary>
        private void cbColorizeDefaultFg_Checked(object sender, RoutedEventArgs e)
        {
            if (btnDefaultForegroundColor.Background == Brushes.Transparent)
            {
                btnDefaultForegroundColor.RaiseEvent(new RoutedEventArgs(Button.ClickEvent,
                    btnDefaultForegroundColor));

                if (btnDefaultForegroundColor.Background == Brushes.Transparent)
                {
                    this.cbColorizeDefaultFg.IsChecked = false;
                }
            }

            this.btnDefaultForegroundColor.IsEnabled = (bool)this.cbColorizeDefaultFg.IsChecked;
        }

        /// <summary>
        /// Disables the default foreground color button; its color is kept.
        /// </summary>
        private void cbColorizeDefaultFg_Unchecked(object sender, RoutedEventArgs e)
        {
            this.btnDefaultForegroundColor.IsEnabled = (bool)this.cbColorizeDefaultFg.IsChecked;
        }

        /// <summary>
        /// Same flow for the default background color, with the same revert when the picker leaves
        /// the brush transparent.
        /// </summary>
        private void cbColorizeDefaultBg_Checked(object sender, RoutedEventArgs e)
        {
            if (btnDefaultBackgroundColor.Background == Brushes.Transparent)
            {
                btnDefaultBackgroundColor.RaiseEvent(new RoutedEventArgs(Button.ClickEvent,
                    btnDefaultBackgroundColor));
                if (btnDefaultBackgroundColor.Background == Brushes.Transparent)
                {
                    this.cbColorizeDefaultBg.IsChecked = false;
                }
            }

            this.btnDefaultBackgroundColor.IsEnabled = (bool)this.cbColorizeDefaultBg.IsChecked;
        }

        /// <summary>
        /// Disables the default background color button; its color is kept.
        /// </summary>
        private void cbColorizeDefaultBg_Unchecked(object sender, RoutedEventArgs e)
        {
            this.btnDefaultBackgroundColor.IsEnabled = (bool)this.cbColorizeDefaultBg.IsChecked;
        }

        /// <summary>
        /// Same flow for the sync color: a transparent brush opens the picker, and the box reverts
        /// if the color stays transparent.
        /// </summary>
        private void cbColorizeDefaultSync_Checked(object sender, RoutedEventArgs e)
        {
            if (btnDefaultSyncDimColor.Background == Brushes.Transparent)
            {
                btnDefaultSyncDimColor.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, btnDefaultSyncDimColor));
                if (btnDefaultSyncDimColor.Background == Brushes.Transparent)
                {
                    this.cbColorizeSyncDim.IsChecked = false;
                }
            }

            this.btnDefaultSyncDimColor.IsEnabled = (bool)this.cbColorizeSyncDim.IsChecked;
        }

        /// <summary>
        /// Disables the sync color button; its color is kept.
        /// </summary>
        private void cbColorizeDefaultSync_Unchecked(object sender, RoutedEventArgs e)
        {
            this.btnDefaultSyncDimColor.IsEnabled = (bool)this.cbColorizeSyncDim.IsChecked;
        }

        /// <summary>
        /// Same flow for the multi-slicer color, with the same revert when no visible color is
        /// chosen.
        /// </summary>
        private void cbColorizeDefaultMultiSlicer_Checked(object sender, RoutedEventArgs e)
        {
            if (btnDefaultMultiSlicerColor.Background == Brushes.Transparent)
            {
                btnDefaultMultiSlicerColor.RaiseEvent(new RoutedEventArgs(Button.ClickEvent,
                    btnDefaultMultiSlicerColor));
                if (btnDefaultMultiSlicerColor.Background == Brushes.Transparent)
                {
                    this.cbColorizeMultiSlicer.IsChecked = false;
                }
            }

            this.btnDefaultMultiSlicerColor.IsEnabled = (bool)this.cbColorizeMultiSlicer.IsChecked;
        }

        /// <summary>
        /// Disables the multi-slicer color button; its color is kept.
        /// </summary>
        private void cbColorizeDefaultMultiSlicer_Unchecked(object sender, RoutedEventArgs e)
        {
            this.btnDefaultMultiSlicerColor.IsEnabled = (bool)this.cbColorizeMultiSlicer.IsChecked;
        }

        /// <summary>
        /// Same flow for the border color: a transparent brush opens the picker, and the box
        /// reverts if the color stays transparent.
        /// </summary>
        private void cbColorizeDefaultBorder_Checked(object sender, RoutedEventArgs e)
        {
            if (btnDefaultBorderColor.Background == Brushes.Transparent)
            {
                btnDefaultBorderColor.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, btnDefaultBorderColor));
                if (btnDefaultBorderColor.Background == Brushes.Transparent)
                {
                    this.cbColorizeBorder.IsChecked = false;
                }
            }

            this.btnDefaultBorderColor.IsEnabled = (bool)this.cbColorizeBorder.IsChecked;
        }

        /// <summary>
        /// Disables the border color button; its color is kept.
        /// </summary>
        private void cbColorizeDefaultBorder_Unchecked(object sender, RoutedEventArgs e)
        {
            this.btnDefaultBorderColor.IsEnabled = (bool)this.cbColorizeBorder.IsChecked;
        }
        #endregion

        #region >>> Dispose
        /// <summary>
        /// Releases rtHandle through Dispose(true) and suppresses finalization. Further calls have
        /// no effect because of rtDisposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed resources are released only when called with true. The flag is set either way,
        /// so any later call returns at once.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                // Free any other managed objects here.
                rtHandle.Dispose();
            }

            rtDisposed = true;
        }
        #endregion
    }
}
