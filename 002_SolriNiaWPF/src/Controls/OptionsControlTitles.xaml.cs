/*
 * Edits the main title, additional title and footnote settings of a themed item, along with a few
 * display flags. The owner sets the public properties and calls FillOptions, which copies them
 * into the text boxes, font controls, colour buttons, checkboxes and alignment combos, and creates
 * default appearances where they are missing. GetOptionsTitles copies the edited values back into
 * the same properties. The colour buttons and caption-translation buttons open modal dialogs
 * through the resolved dialog service and write their results straight into the appearance objects
 * or translation lists. LanravanThemeItemType decides which controls are shown and which values
 * are written back, so it has to be set before FillOptions runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.UltimateDesigner.Dialogs;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.Themes;
using Syncfusion.Windows.Tools.Controls;
using Unity;

namespace SolriNia.WPF.Controls;

/// <summary>
/// Interaction logic for OptionsControlTitles.xaml
/// </summary>
public sealed partial class OptionsControlTitles : IDisposable
{

    #region Properties

    public PresAppearance.HAlign AdditionalTitleTextHAlign { get; set; }
    public string FootNote { get; set; }

    /// <summary>
    /// One entry per login language, matched by position. The caption dialog only overwrites
    /// indexes that are below both this list's count and the login language count.
    /// </summary>
    public List<string> FootNoteTranslations { get; set; }

    public List<string> TitleAdditionalTranslations { get; set; }
    public PresAppearance FootNoteAppearance { get; set; }
    public PresAppearance.HAlign FootNoteTextHAlign { get; set; }
    public PresAppearance.HAlign MainTitleTextHAlign { get; set; }
    /// <summary>
    /// Chooses the layout. LanravanLabelTextControl gets a tall multi-line main title box and hides
    /// every additional-title control, while LanravanIndicatorBarChart1D shows the value-in-tooltip
    /// checkbox. FillOptions and GetOptionsTitles both read it, so it should keep the same value
    /// between the two calls.
    /// </summary>
    public ELanravanThemeItemType LanravanThemeItemType { get; set; }
    public bool ShowAdditionalTitle { get; set; }
    public bool ShowFootNote { get; set; }
    public bool ShowOptionsText { get; set; }
    public bool ShowTitle { get; set; }
    public bool PrintTitle { get; set; }
    public bool PrintAdditionalTitle { get; set; }
    public bool PrintFootnote { get; set; }

    public bool ShowUnitTitle { get; set; }
    public bool ShowValueInTooltip { get; set; }
    public string Title1 { get; set; }
    public PresAppearance Title1Appearance { get; set; }
    public string TitleAdditional { get; set; }
    public PresAppearance TitleAdditionalAppearance { get; set; }
    /// <summary>
    /// Created in the constructor from LanguagesHelper.CreateEmptyStrings. Index 0 is overwritten
    /// with the main title text whenever the main caption dialog opens.
    /// </summary>
    public List<string> Title1Translations { get; set; }

    #endregion //Properties

    #region Fields

    private readonly IDialogService _dialogService;

    private readonly IStarSettings _starSettings;

    /// <summary>
    /// Created around a zero handle and released only in Dispose(bool).
    /// </summary>
    private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

    /// <summary>
    /// Resolved in the constructor and again on each FillOptions call, which reads the user's
    /// language index from it.
    /// </summary>
    private StarMainPage _starMainPage;

    /// <summary>
    /// Set only when FillOptions finds Title1Appearance null. In that case it is the same object as
    /// Title1Appearance.
    /// </summary>
    private PresAppearance Title1AppearanceDefault;

    /// <summary>
    /// Stays zero until FillOptions reads it from the main page. It is passed to every caption
    /// dialog.
    /// </summary>
    private int UserLanguageIndex;

    /// <summary>
    /// Set at the end of the first Dispose(bool), so every later call returns at once.
    /// </summary>
    private bool rtDisposed;

    #endregion //Fields

    #region Constructors
    /// <summary>
    /// Services come from the shared Unity container, so the container must be configured before
    /// the control is created. Title1Translations is always null at this point, so the list is
    /// always created here. FootNoteTranslations and TitleAdditionalTranslations stay null until
    /// the owner sets them.
    /// </summary>
    public OptionsControlTitles()
    {
        InitializeComponent();
        _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
        _starSettings = WcfStaticInstances.Container.Resolve<IStarSettings>();
        _starMainPage = (StarMainPage)WcfStaticInstances.Container.Resolve<VelnoNia.IStarMainPage>();

        if (Title1Translations == null)
        {
            Title1Translations = new List<string>(LanguagesHelper.CreateEmptyStrings());
        }
        // Gives the labels and checkboxes their text before FillOptions is ever called.
        Localize();
    }
    #endregion //Constructors

    #region Methodes

    /// <summary>
    /// Pushes the public properties into the controls. Defaults are filled in where an appearance
    /// is missing, and the layout is adapted to LanravanThemeItemType. Any exception is logged and
    /// not rethrown.
    /// </summary>
    public void FillOptions()
    {
        try
        {
            // Runs again here so the labels follow any language change made since construction.
            Localize();

            _starMainPage = (StarMainPage)WcfStaticInstances.Container.Resolve<VelnoNia.IStarMainPage>();
            // This chained read sits inside the try, so a missing link is logged and the rest of
            // the fill is skipped.
            UserLanguageIndex = _starMainPage.WcfConnector.ExtendedUserInfos.UserInfos.UserLanguageIndex;

            // A label text control gets an 80-unit main title box that accepts Return for multiple
            // lines. Every other type gets a 30-unit single-line box.
            tbxMainHeader.MinHeight = LanravanThemeItemType == ELanravanThemeItemType.LanravanLabelTextControl ? 80 : 30;
            tbxMainHeader.Height = LanravanThemeItemType == ELanravanThemeItemType.LanravanLabelTextControl ? 80 : 30;
            tbxMainHeader.AcceptsReturn = LanravanThemeItemType == ELanravanThemeItemType.LanravanLabelTextControl;

            // Null and empty both give an empty box.
            if (string.IsNullOrEmpty(Title1))
            {
                tbxMainHeader.Text = string.Empty;
            }
            else
            {
                tbxMainHeader.Text = Title1;
            }

            #region Title1Appearance

            // With no appearance given, the default goes into the private Title1AppearanceDefault
            // field and is also stored in the Title1Appearance property, so GetOptionsTitles and
            // ColorButton_Click have an object to write into. The colour button below falls
            // back to the default through the ?? operator.
            if (Title1Appearance == null)
            {
                Title1AppearanceDefault = new PresAppearance
                                          {
                                              FontData = new PresAppearance.WinFontData
                                                         {
                                                             Name = string.Empty,
                                                             SizeInPoints = 8
                                                         },
                                              BackColor = new SolidColorBrush(Colors.White).GetArgbColorFromBrush(),
                                              ForeColor = new SolidColorBrush(Colors.Black).GetArgbColorFromBrush()
                                          };

                Title1Appearance = Title1AppearanceDefault;
                ctlFontDataMainHeading.Init(Title1AppearanceDefault.FontData);
            }
            else
            {
                // A null font name becomes empty and a size of 0 becomes 8, matching the default
                // appearance. The change is written into the caller's own appearance object.
                if (Title1Appearance?.FontData?.Name == null)
                {
                    Title1Appearance.FontData.Name = string.Empty;
                }

                if (Title1Appearance?.FontData?.SizeInPoints == 0)
                {
                    Title1Appearance.FontData.SizeInPoints = 8;
                }

                ctlFontDataMainHeading.Init(Title1Appearance.FontData);
            }

            var colorBrush = StyleHelper.GetSolidColorBrushFromArgbColor((Title1Appearance ?? Title1AppearanceDefault).ForeColor);
            btnMainHeadingColor.Background = colorBrush;
            // The tooltip is the localized "TextColor" label, a line break, then the brush's
            // colour name. ColorButton_Click rebuilds it the same way after a pick.
            ToolTipService.SetToolTip(btnMainHeadingColor, $"{"TextColor".GetLocalized()}\n{(btnMainHeadingColor.Background as SolidColorBrush).GetColorName()}");

            cbShowMainTitle.IsChecked = ShowTitle;
            cbPrintMainTitle.IsChecked = PrintTitle;

            #endregion //Title1Appearance

            if (LanravanThemeItemType == ELanravanThemeItemType.LanravanLabelTextControl)
            {
                // titles are hidden because theme uses it internaly
                lblAdditionalTitle.Visibility = Visibility.Collapsed;
                tbxAdditionalTitle.Visibility = Visibility.Collapsed;
                BtnAdditionalTitle.Visibility = Visibility.Collapsed;
                ctlFontDataAdditionalTitle.Visibility = Visibility.Collapsed;
                btnAdditionalHeadingColor.Visibility = Visibility.Collapsed;
                cmbAdditionalTitleHorAlignment.Visibility = Visibility.Collapsed;
                cbShowAdditionalTitle.Visibility = Visibility.Collapsed;
                cbPrintAdditionalTitle.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Only set in this branch. GetOptionsTitles, however, reads this checkbox back for
                // every item type.
                cbPrintAdditionalTitle.IsChecked = PrintAdditionalTitle;

                #region TitleAdditional

                // A null TitleAdditional leaves whatever text the box already holds.
                if (TitleAdditional != null)
                {
                    tbxAdditionalTitle.Text = TitleAdditional;
                }

                // Unlike the main title, the default goes straight into the property.
                // GetOptionsTitles and ColorButton_Click later write into that object.
                if (TitleAdditionalAppearance == null)
                {
                    TitleAdditionalAppearance = new PresAppearance
                                                {
                                                    FontData = new PresAppearance.WinFontData
                                                               {
                                                                   Name = string.Empty,
                                                                   SizeInPoints = 8
                                                               },
                                                    BackColor = new SolidColorBrush(Colors.White).GetArgbColorFromBrush(),
                                                    ForeColor = new SolidColorBrush(Colors.Black).GetArgbColorFromBrush()
                                                };
                }
                else
                {
                    if (TitleAdditionalAppearance?.FontData?.Name == null)
                    {
                        TitleAdditionalAppearance.FontData.Name = string.Empty;
                    }

                    if (TitleAdditionalAppearance?.FontData?.SizeInPoints == 0)
                    {
                        TitleAdditionalAppearance.FontData.SizeInPoints = 8;
                    }
                }

                // TitleAdditionalAppearance is non-null here because the branch above either
                // created it or kept the given one.
                SolidColorBrush colorAdditionalTitle = StyleHelper.GetSolidColorBrushFromArgbColor(TitleAdditionalAppearance.ForeColor);
                btnAdditionalHeadingColor.Background = colorAdditionalTitle;
                ToolTipService.SetToolTip(btnAdditionalHeadingColor, $"{"TextColor".GetLocalized()}\n{(btnAdditionalHeadingColor.Background as SolidColorBrush).GetColorName()}");

                ctlFontDataAdditionalTitle.Init(TitleAdditionalAppearance.FontData);

                cbShowAdditionalTitle.IsChecked = ShowAdditionalTitle;

                #endregion //TitleAdditional
            }

            #region FootNote

            // A null FootNote leaves the box text as it is.
            if (FootNote != null)
            {
                tbxFootnote.Text = FootNote;
            }

            // The default goes straight into the property, as for the additional title, so later
            // writes have a target.
            if (FootNoteAppearance == null)
            {
                FootNoteAppearance = new PresAppearance
                                     {
                                         FontData = new PresAppearance.WinFontData
                                                    {
                                                        Name = string.Empty,
                                                        SizeInPoints = 8
                                                    },
                                         BackColor = new SolidColorBrush(Colors.White).GetArgbColorFromBrush(),
                                         ForeColor = new SolidColorBrush(Colors.Black).GetArgbColorFromBrush()
                                     };
            }
            else
            {
                if (FootNoteAppearance?.FontData?.Name == null)
                {
                    FootNoteAppearance.FontData.Name = string.Empty;
                }

                if (FootNoteAppearance?.FontData?.SizeInPoints == 0)
                {
                    FootNoteAppearance.FontData.SizeInPoints = 8;
                }
            }

            // The colour button shows the appearance's ForeColor, with a tooltip built the same
            // way as for the main title.
            SolidColorBrush colorF = StyleHelper.GetSolidColorBrushFromArgbColor(FootNoteAppearance.ForeColor);
            btnFootNoteColor.Background = colorF;
            ToolTipService.SetToolTip(btnFootNoteColor, $"{"TextColor".GetLocalized()}\n{(btnFootNoteColor.Background as SolidColorBrush).GetColorName()}");


            ctlFontDataFootNote.Init(FootNoteAppearance.FontData);

            cbShowFootnote.IsChecked = ShowFootNote;
            cbPrintFootnote.IsChecked = PrintFootnote;

            #endregion //FootNote

            // One list serves all three combos. Its order (Left, Center, Right) must match the
            // index switches here and in GetOptionsTitles, so reordering it means changing all of
            // them.
            var cmbDataSrc = new List<string>
                             {
                                 "Left".GetLocalized(),
                                 "Center".GetLocalized(),
                                 "Right".GetLocalized()
                             };
            cmbMainTitleHorAlignment.ItemsSource = cmbDataSrc;
            cmbFootNoteHorAlignment.ItemsSource = cmbDataSrc;
            cmbAdditionalTitleHorAlignment.ItemsSource = cmbDataSrc;

            // Justify has no entry in the combo, so it is shown as Left. On save, index 0 is
            // written back as LanravanAlignLeft, which means a justified main title becomes
            // left-aligned. Right and any other value fall through to index 2.
            cmbMainTitleHorAlignment.SelectedIndex = MainTitleTextHAlign switch
                                                     {
                                                         var value when
                                                             value ==
                                                             PresAppearance.HAlign.LanravanAlignLeft ||
                                                             value ==
                                                             PresAppearance.HAlign.LanravanAlignJustify => 0,
                                                         PresAppearance.HAlign.LanravanAlignCenter => 1,
                                                         _ => 2
                                                     };
            // Justify has no explicit arm here and falls into the default. For example, a
            // justified additional title or footnote shows index 2 and is saved back as
            // right-aligned.
            cmbAdditionalTitleHorAlignment.SelectedIndex = AdditionalTitleTextHAlign switch
                                                           {
                                                               PresAppearance.HAlign.LanravanAlignLeft => 0,
                                                               PresAppearance.HAlign.LanravanAlignCenter => 1,
                                                               _ => 2
                                                           };
            cmbFootNoteHorAlignment.SelectedIndex = FootNoteTextHAlign switch
                                                    {
                                                        PresAppearance.HAlign.LanravanAlignLeft => 0,
                                                        PresAppearance.HAlign.LanravanAlignCenter => 1,
                                                        _ => 2
                                                    };

            cbShowOptionsText.IsChecked = ShowOptionsText;
            cbShowUnits.IsChecked = ShowUnitTitle;
            // The value-in-tooltip checkbox is visible only for LanravanIndicatorBarChart1D. For
            // every other type it is collapsed and its checked state is not set.
            cbShowValueInTooltip.Visibility = LanravanThemeItemType == ELanravanThemeItemType.LanravanIndicatorBarChart1D ? Visibility.Visible : Visibility.Collapsed;
            if (LanravanThemeItemType == ELanravanThemeItemType.LanravanIndicatorBarChart1D)
            {
                cbShowValueInTooltip.IsChecked = ShowValueInTooltip;
            }
        }
        catch (Exception e)
        {
            // A failure stops the remaining assignments, but controls filled before it keep their
            // new values.
            Logger.Log(e);
        }
    }

    /// <summary>
    /// Reads the controls back into the public properties, the reverse of FillOptions. It writes
    /// into the existing appearance objects, so FillOptions must have run first to create any that
    /// were null. Otherwise the NullReferenceException is logged and the remaining values are not
    /// read. A checkbox whose state is null leaves its property unchanged.
    /// </summary>
    public void GetOptionsTitles()
    {
        try
        {
            Title1 = tbxMainHeader.Text;
            Title1Appearance.FontData = ctlFontDataMainHeading.GetFontData();
            // The main title colour is taken from the button background, which ColorButton_Click
            // keeps in step. The additional title and footnote colours are not read here; only
            // ColorButton_Click writes them.
            Title1Appearance.ForeColor =
                (btnMainHeadingColor.Background as SolidColorBrush).GetArgbColorFromBrush();
            if (cbShowMainTitle.IsChecked != null) ShowTitle = cbShowMainTitle.IsChecked.Value;
            if (cbPrintMainTitle.IsChecked != null) PrintTitle = cbPrintMainTitle.IsChecked.Value;
            // Unlike the other additional-title values, this flag is read outside the item-type
            // check below.
            if (cbPrintAdditionalTitle.IsChecked != null) PrintAdditionalTitle = cbPrintAdditionalTitle.IsChecked.Value;


            // Index 0 maps to Left and index 1 to Center. Index 2, and the -1 of an empty
            // selection, both give Right.
            MainTitleTextHAlign = cmbMainTitleHorAlignment.SelectedIndex switch
                                  {
                                      0 => PresAppearance.HAlign.LanravanAlignLeft,
                                      1 => PresAppearance.HAlign.LanravanAlignCenter,
                                      _ => PresAppearance.HAlign.LanravanAlignRight
                                  };
            // For a label text control, the additional title text, font, show flag and alignment
            // keep their previous values.
            if (LanravanThemeItemType != ELanravanThemeItemType.LanravanLabelTextControl)
            {
                TitleAdditional = tbxAdditionalTitle.Text;
                TitleAdditionalAppearance.FontData = ctlFontDataAdditionalTitle.GetFontData();
                if (cbShowAdditionalTitle.IsChecked != null) ShowAdditionalTitle = cbShowAdditionalTitle.IsChecked.Value;

                AdditionalTitleTextHAlign = cmbAdditionalTitleHorAlignment.SelectedIndex switch
                                            {
                                                0 => PresAppearance.HAlign.LanravanAlignLeft,
                                                1 => PresAppearance.HAlign.LanravanAlignCenter,
                                                _ => PresAppearance.HAlign.LanravanAlignRight
                                            };
            }

            FootNote = tbxFootnote.Text;
            // Font data comes fresh from the font control and replaces the FontData object in the
            // existing appearance.
            FootNoteAppearance.FontData = ctlFontDataFootNote.GetFontData();
            if (cbShowFootnote.IsChecked != null) ShowFootNote = cbShowFootnote.IsChecked.Value;
            if (cbPrintFootnote.IsChecked != null) PrintFootnote = cbPrintFootnote.IsChecked.Value;

            // Same index mapping as the main title, so -1 or 2 gives Right.
            FootNoteTextHAlign = cmbFootNoteHorAlignment.SelectedIndex switch
                                 {
                                     0 => PresAppearance.HAlign.LanravanAlignLeft,
                                     1 => PresAppearance.HAlign.LanravanAlignCenter,
                                     _ => PresAppearance.HAlign.LanravanAlignRight
                                 };
            if (cbShowOptionsText.IsChecked != null) ShowOptionsText = cbShowOptionsText.IsChecked.Value;
            if (cbShowUnits.IsChecked != null) ShowUnitTitle = cbShowUnits.IsChecked.Value;
            // The tooltip flag is read only for the 1D bar chart, matching FillOptions. For other
            // types it stays unchanged.
            if(LanravanThemeItemType == ELanravanThemeItemType.LanravanIndicatorBarChart1D)
            {
                if(cbShowValueInTooltip.IsChecked != null) ShowValueInTooltip = cbShowValueInTooltip.IsChecked.Value;
            }
        }
        catch (Exception e)
        {
            Logger.Log(e);
        }
    }

    /// <summary>
    /// Sets the label and checkbox texts from localization keys. The alignment combo items and
    /// colour tooltips are localized separately in FillOptions.
    /// </summary>
    private void Localize()
    {
        lblMainHeader.Text = "MainTitle".GetLocalized();
        cbShowMainTitle.Content = "ShowMainTitle".GetLocalized();
        cbPrintMainTitle.Content = "PrintMainTitle".GetLocalized();
        cbPrintAdditionalTitle.Content = "PrintAdditionalTitle".GetLocalized();

        lblAdditionalTitle.Text = "AdditionalTitle".GetLocalized();
        cbShowAdditionalTitle.Content = "ShowAdditionalTitle".GetLocalized();

        lblFootnoteHeader.Text = "Footnote".GetLocalized();
        cbShowFootnote.Content = "ShowFootnote".GetLocalized();
        cbPrintFootnote.Content = "PrintFootnote".GetLocalized();

        cbShowOptionsText.Content = "ShowOptionsText".GetLocalized();
        cbShowUnits.Content = "ShowUnits".GetLocalized();
        cbShowValueInTooltip.Content = "ShowValueInTooltip".GetLocalized();
    }

    /// <summary>
    /// Shared click handler for the three caption buttons, which it tells apart by reference. The
    /// current box text is put into Title1 and passed, with the matching translation list, to an
    /// EditCaptionsDialog. On OK, the first value from GetData becomes the box text and the
    /// translations are copied back by index.
    /// </summary>
    private void BtnEditLanguage_Click(object sender, RoutedEventArgs e)
    {
        if (sender is Button button)
        {
            EditCaptionsDialog captionsDialog = null;
            if (button == BtnEditLanguage)
            {
                // For the main title only, index 0 of the translation list is also set to the box
                // text before the dialog opens.
                Title1Translations[0] = Title1 = tbxMainHeader.Text;
                captionsDialog = new EditCaptionsDialog(Title1, Title1Translations, _starSettings, _dialogService, UserLanguageIndex);
            }
            else if (button == BtnFootnote)
            {
                Title1 = tbxFootnote.Text;
                captionsDialog = new EditCaptionsDialog(Title1, FootNoteTranslations, _starSettings, _dialogService, UserLanguageIndex);
            }
            else if (button == BtnAdditionalTitle)
            {
                Title1 = tbxAdditionalTitle.Text;
                captionsDialog = new EditCaptionsDialog(Title1, TitleAdditionalTranslations, _starSettings, _dialogService, UserLanguageIndex);
            }


            // GetResult waits synchronously on the dialog task, so the handler blocks until the
            // dialog closes. The height comes from the dialog itself, while the width is fixed at
            // 500.
            var dGResult = _dialogService.ShowDialogWithResultAsync(
                                                                    new DialogPar
                                                                    {
                                                                        Content = captionsDialog,
                                                                        DialogType = DialogType.Ok,
                                                                        Height = captionsDialog.CalculateHeight(),
                                                                        Width = 500,
                                                                        CanMaximize = false,
                                                                        CanResize = false
                                                                    }
                                                                   ).ConfigureAwait(true).GetAwaiter().GetResult();

            if (dGResult == DialogResult.OK)
            {
                var (isSuccess, captionTranslations) = captionsDialog.GetData();
                if (button == BtnEditLanguage)
                {
                    // Both the main title box and Title1 get the returned text.
                    tbxMainHeader.Text = Title1 = isSuccess;
                    // Copies only indexes that exist in both the login language list and the
                    // target list. For example, 3 login languages and a list of 2 copy indexes 0
                    // and 1 and skip 2. captionTranslations must hold at least as many entries as
                    // are copied.
                    for (var index = 0; index < _starSettings.LoginLanguages.Count; index++)
                    {
                        if (Title1Translations.Count > index)
                            Title1Translations[index] = captionTranslations[index];
                    }
                }
                else if (button == BtnFootnote)
                {
                    // The footnote text goes only into the box. FootNote picks it up in
                    // GetOptionsTitles.
                    tbxFootnote.Text = isSuccess;
                    for (var index = 0; index < _starSettings.LoginLanguages.Count; index++)
                    {
                        if (FootNoteTranslations.Count > index)
                            FootNoteTranslations[index] = captionTranslations[index];
                    }
                }
                else if (button == BtnAdditionalTitle)
                {
                    // The additional title text goes only into the box. TitleAdditional picks it
                    // up in GetOptionsTitles.
                    tbxAdditionalTitle.Text = isSuccess;
                    for (var index = 0; index < _starSettings.LoginLanguages.Count; index++)
                    {
                        if (TitleAdditionalTranslations.Count > index)
                            TitleAdditionalTranslations[index] = captionTranslations[index];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shared handler for the three colour buttons, which it tells apart by their Name string, so
    /// the case labels must match the buttons' Name values. The button's current background seeds
    /// the picker. On OK, the picked colour goes into the matching appearance's ForeColor, the
    /// button background and its tooltip. Cancel changes nothing.
    /// </summary>
    private void ColorButton_Click(object pmSender, RoutedEventArgs pmEventArgs)
    {
        ArgbColor argbColor = null;
        if (pmSender is Button button)
        {
            switch (button.Name)
            {
                case "btnMainHeadingColor":
                    argbColor = (btnMainHeadingColor.Background as SolidColorBrush).GetArgbColorFromBrush();
                    break;
                case "btnFootNoteColor":
                    argbColor = (btnFootNoteColor.Background as SolidColorBrush).GetArgbColorFromBrush();
                    break;
                case "btnAdditionalHeadingColor":
                    argbColor = (btnAdditionalHeadingColor.Background as SolidColorBrush).GetArgbColorFromBrush();
                    break;
            }

            // ColorPicker Dialog
            var pckClrDialog = new ColorPickerDialog();
            // If no case matched, argbColor stays null and that null is passed to Init.
            pckClrDialog.Init(argbColor);
            // Blocks synchronously until the picker closes, the same way as the caption dialog.
            var dgResult = _dialogService.ShowDialogWithResultAsync(
                                                                    new DialogPar
                                                                    {
                                                                        DialogType = DialogType.OkCancel,
                                                                        Content = pckClrDialog,
                                                                        Width = 680,
                                                                        Height = 540,
                                                                        CanResize = false,
                                                                        CanMaximize = false
                                                                    }
                                                                   ).ConfigureAwait(true).GetAwaiter().GetResult();
            if (dgResult == DialogResult.OK)
            {
                var pickedColor = pckClrDialog.GetData();
                var colorBrush = StyleHelper.GetSolidColorBrushFromArgbColor(pickedColor);
                switch (button.Name)
                {
                    case "btnMainHeadingColor":
                        // Writes into the appearance object, so FillOptions must have created it
                        // first.
                        Title1Appearance.ForeColor = pickedColor;
                        btnMainHeadingColor.Background = colorBrush;
                        ToolTipService.SetToolTip(btnMainHeadingColor,"TextColor".GetLocalized() + "\n" + (btnMainHeadingColor.Background as SolidColorBrush).GetColorName());
                        break;
                    case "btnFootNoteColor":
                        FootNoteAppearance.ForeColor = pickedColor;
                        btnFootNoteColor.Background = colorBrush;
                        ToolTipService.SetToolTip(btnFootNoteColor, "TextColor".GetLocalized() + "\n" + (btnFootNoteColor.Background as SolidColorBrush).GetColorName());
                        break;
                    case "btnAdditionalHeadingColor":
                        TitleAdditionalAppearance.ForeColor = pickedColor;
                        btnAdditionalHeadingColor.Background = colorBrush;
                        ToolTipService.SetToolTip(btnAdditionalHeadingColor, "TextColor".GetLocalized() + "\n" + (btnAdditionalHeadingColor.Background as SolidColorBrush).GetColorName());
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Calls Dispose(true) and then suppresses finalization. The guard flag makes repeated calls do
    /// nothing.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool pmDisposing)
    {
        if (rtDisposed)
            return;

        // The handle and the three font-data controls are released only on the explicit dispose
        // path.
        if (pmDisposing)
        {
            rtHandle?.Dispose();
            ctlFontDataMainHeading?.Dispose();
            ctlFontDataAdditionalTitle?.Dispose();
            ctlFontDataFootNote?.Dispose();
        }

        // Set on both paths, so a second call returns before touching anything.
        rtDisposed = true;
    }

    #endregion //Methodes

}
