/*
 * Edits the appearance (font, style flags, text and background colour, alignment) of the grid
 * column, row or header currently selected in the designer, and shows the result in a preview box.
 * Every edit changes the shared presApp instance in place and then either pushes it to the
 * designer through SetFormatAppearance or, when no designer is set, raises AppearanceChanged.
 * Global templates from the settings fill a combo whose index 0 is a "Without" placeholder.
 * Choosing a template locks editing and parks the row's own appearance in SaveAppearance or
 * SaveHeaderAppearance; choosing index 0 restores it. SetInfos must run before any handler that
 * reads _selectedColRow.
 */
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.AllPower;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using Unity;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner.TabMenuItems;

public partial class AppearanceToolbarUltimate
{
    public delegate void ChangedDelegate(PresAppearance app);

    private readonly Popup rtColorPopupNeu = new Popup();
    private readonly IWcfConnector _wcfConnector;
    /// <summary>
    /// The appearance being edited. Selection, template choice and reset replace it with a new
    /// object; the toggle, combo and colour handlers change it in place.
    /// </summary>
    private PresAppearance presApp;
    /// <summary>
    /// The grid item being edited. Its SaveAppearance and SaveHeaderAppearance slots hold the
    /// item's own appearance while a global template is applied.
    /// </summary>
    private StarUltimateColRow _selectedColRow;
    private bool isCol;
    /// <summary>
    /// Chooses which slots are read and written: the header ones (HeaderAppearance,
    /// SaveHeaderAppearance) or the body ones (Appearance, SaveAppearance).
    /// </summary>
    private bool isHeaderApperance;
    private IUltimateDesignerView ultimateDesignerMain;
    private readonly IDialogService _dialogService;
    /// <summary>
    /// Backs cmbTemplate, so a combo index equals a list index. Index 0 is always the localized
    /// "Without" entry, followed by the global templates in settings order.
    /// </summary>
    List<PresAppearance> availablePresAppearances;
    /// <summary>
    /// The inverse of the last SetEditable argument. While it is true, the colour and reset
    /// handlers return at once.
    /// </summary>
    private bool IsTemplateActiv;

    /// <summary>
    /// Read once at construction. BtnSave_Click lets only such users store new global templates.
    /// </summary>
    private bool IsLanravanAdmin;

    /// <summary>
    /// Returns the live instance, not a copy, so a caller that changes it changes what this toolbar
    /// edits.
    /// </summary>
    internal PresAppearance PresApp => presApp;


    public AppearanceToolbarUltimate()
    {
        InitializeComponent();
        // Both services come from the static container, so the container must be set up before the
        // control is built.
        _wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
        _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
        IsLanravanAdmin = _wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin;

        // If the settings hold no font list, the font combo stays empty and ItemToSelectFont finds
        // nothing.
        if (_wcfConnector.StarGenSettings.AvailableFontNames != null)
        {
            foreach (string t in _wcfConnector.StarGenSettings.AvailableFontNames)
            {
                ComboBoxItemAdv comboBoxItemAdv = new ComboBoxItemAdv
                {
                    Content = t
                };
                cbFontName.Items.Add(comboBoxItemAdv);
            }
        }

        FillSizeCombo();

        // The level-format group starts hidden. SetInfos shows it only for a body row that is not
        // a column.
        toolbargroupEbenenFormate.Visibility = Visibility.Hidden;
        lbEbenenFormate.Visibility = Visibility.Hidden;
        cbFontName.KeyDown += KeyDownInControl;
        cbFontSize.KeyDown += KeyDownInControl;
        // insert without appearance template
        availablePresAppearances = new List<PresAppearance> { new PresAppearance() { AppKey = ResourceExtensions.GetLocalized("Without") } };

        if (_wcfConnector.StarGenSettings?.GlobalAppearanceTemplates != null)
        {
            foreach (PresAppearance app in _wcfConnector.StarGenSettings.GlobalAppearanceTemplates)
            {
                availablePresAppearances.Add(app);
            }
        }

        cmbTemplate.ItemsSource = availablePresAppearances;
        cmbTemplate.DisplayMemberPath = "AppKey";
        cmbTemplate.SelectedIndex = 0;

        // The handler is attached only after SelectedIndex is set to 0, so that first selection
        // does not run it before SetInfos has supplied presApp and the selected item. Removing
        // before adding keeps a single subscription.
        cmbTemplate.SelectionChanged -= CmbTemplate_SelectionChanged;
        cmbTemplate.SelectionChanged += CmbTemplate_SelectionChanged;
    }


    private void UltimateEventManager_TemplatesChanged(object sender, EventArgs e)
    {
        // The same list object is cleared and refilled. ItemsSource is set to null and back
        // because a plain List raises no change notification, and the combo would otherwise keep
        // showing the old entries.
        availablePresAppearances.Clear();
        availablePresAppearances.Add(new PresAppearance() { AppKey = ResourceExtensions.GetLocalized("Without") });
        cmbTemplate.ItemsSource = null;
        foreach (PresAppearance app in _wcfConnector.StarGenSettings
                     .GlobalAppearanceTemplates)
        {
            availablePresAppearances.Add(app);
        }

        cmbTemplate.ItemsSource = availablePresAppearances;
        if (!string.IsNullOrEmpty(presApp.AppKey))
        {
            // Stored template keys carry the seven-character "Global»" prefix added in
            // CmbTemplate_SelectionChanged, so "Global»Bold" is compared as "Bold".
            var actTemplateName = presApp.AppKey.Substring(7); //"Global»"
            bool templFound = false;
            for (int i = 0; i < availablePresAppearances.Count; i++)
            {
                if (availablePresAppearances[i].AppKey.Equals(actTemplateName))
                {
                    cmbTemplate.SelectedIndex = i;
                    FillAllData();
                    templFound = true;
                    break;
                }
            }

            // The applied template no longer exists. Moving to index 0 (when that changes the
            // index) runs the restore path of CmbTemplate_SelectionChanged.
            if (!templFound)
            {
                cmbTemplate.SelectedIndex = 0;
            }
        }
        else
        {
            cmbTemplate.SelectedIndex = 0;
        }

        // The font list is reloaded and FillAllData runs again, so the current font name is
        // selected in the new items.
        if (_wcfConnector.StarGenSettings.AvailableFontNames != null)
        {
            cbFontName.Items.Clear();
            foreach (string t in _wcfConnector.StarGenSettings.AvailableFontNames)
            {
                ComboBoxItemAdv comboBoxItemAdv = new ComboBoxItemAdv
                {
                    Content = t
                };
                cbFontName.Items.Add(comboBoxItemAdv);
            }

            FillAllData();
        }
    }

    /// <summary>
    /// Handles the two kinds of template selection. Trace: the own appearance A is saved when
    /// template T1 is chosen, and presApp becomes a copy of T1. Choosing T2 leaves the saved copy
    /// at A, because a slot is filled only while it is null. Choosing index 0 makes presApp a clone
    /// of A and empties the slot, so the next template choice saves the then-current own
    /// appearance.
    /// </summary>
    private void CmbTemplate_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (sender is ComboBoxAdv cmb)
        {
            if (cmb.SelectedItem is PresAppearance app)
            {
                // Index 0 unlocks editing and clears the template key on both presApp and the
                // item. If there is a saved copy, it is restored and the slot is emptied.
                if (cmbTemplate.SelectedIndex == 0)
                {
                    SetEditable(true);
                    presApp.AppKey = string.Empty;
                    BtnSaveUltimateTemplate.IsEnabled = true;
                    bRemoveAppearances.IsEnabled = true;
                    if (isHeaderApperance)
                    {
                        _selectedColRow.HeaderAppearance.AppKey = string.Empty; //wenn _selectedColRow vorhanden auf jeden fall sichern          
                        if (_selectedColRow.SaveHeaderAppearance != null)
                        {
                            presApp = _selectedColRow.SaveHeaderAppearance.Clone();
                            FillAllData();
                            _selectedColRow.SaveHeaderAppearance = null;
                        }
                    }
                    else
                    {
                        _selectedColRow.Appearance.AppKey = string.Empty; //wenn _selectedColRow vorhanden auf jeden fall sichern          
                        if (_selectedColRow.SaveAppearance != null)
                        {
                            presApp = _selectedColRow.SaveAppearance.Clone();
                            FillAllData();
                            _selectedColRow.SaveAppearance = null;
                        }
                    }

                }
                else
                {
                    //Sicherung der alten Formate
                    if (isHeaderApperance && _selectedColRow.SaveHeaderAppearance == null)
                    {
                        _selectedColRow.SaveHeaderAppearance = ProtobufHelper.Clone<PresAppearance>(presApp);
                    }

                    if (!isHeaderApperance && _selectedColRow.SaveAppearance == null)
                    {
                        _selectedColRow.SaveAppearance = ProtobufHelper.Clone<PresAppearance>(presApp);
                    }

                    // Cloned so that edits and the prefixed key do not change the shared template
                    // in the settings list.
                    presApp = ProtobufHelper.Clone<PresAppearance>(app);
                    // The prefix marks the key as a global template. SetInfos and
                    // UltimateEventManager_TemplatesChanged strip exactly these seven characters
                    // before matching.
                    presApp.AppKey = "Global»" + app.AppKey;
                    BtnSaveUltimateTemplate.IsEnabled = false;
                    bRemoveAppearances.IsEnabled = false;
                    if (isHeaderApperance)
                    {
                        _selectedColRow.HeaderAppearance.AppKey =
                            presApp.AppKey; //wenn _selectedColRow vorhanden auf jeden fall sichern 
                    }
                    else
                    {
                        _selectedColRow.Appearance.AppKey =
                            presApp.AppKey; //wenn _selectedColRow vorhanden auf jeden fall sichern 
                    }

                    // The designer gets the template copy first. FillAllData then mirrors it into
                    // the controls before they are locked.
                    ultimateDesignerMain.SetFormatAppearance(presApp, isCol, isHeaderApperance);
                    FillAllData();
                    SetEditable(false);
                    bTextColor.ToolTip = ResourceExtensions.GetLocalized("TextColor") + "\n" + StyleHelper.GetColorName(
                        (SolidColorBrush)bTextColor.Background);
                    bBackgroundColor.ToolTip = ResourceExtensions.GetLocalized("BackgroundColor") + "\n" +
                                               StyleHelper.GetColorName((SolidColorBrush)bBackgroundColor.Background);
                }
            }
        }
    }

    /// <summary>
    /// Raised only when no designer is set. The third argument names the changed control, such as
    /// "bBold", "cbFontName", "cbHAligment" or "cbVAligment".
    /// </summary>
    internal event OnAppearanceChanged AppearanceChanged;
    internal delegate void OnAppearanceChanged(AppearanceToolbarUltimate sourceIn, EventArgs eIn, string buttonNameIn);

    private void FireAppearanceChanged(string buttonNameIn)
    {
        AppearanceChanged?.Invoke(this, new EventArgs(), buttonNameIn);
    }

    #region set from designer

    /// <summary>
    /// Stores the designer, the column flag, the header flag and the item, then loads the item's
    /// appearance and syncs the template combo.
    /// </summary>
    internal void SetInfos(IUltimateDesignerView ultimateDesignerIn, bool isColIn, bool isHeaderApperanceIn,
        StarUltimateColRow selectedColRow)
    {
        ultimateDesignerMain = ultimateDesignerIn;
        isCol = isColIn;
        //GRID
        _selectedColRow = selectedColRow;
        isHeaderApperance = isHeaderApperanceIn;
        UltimateDesignerMainCellSelectionChanged(null, null);

        // Removing before adding keeps exactly one subscription when SetInfos is called again for
        // another item.
        ultimateDesignerMain.CellSelectionChanged -= UltimateDesignerMainCellSelectionChanged;
        ultimateDesignerMain.CellSelectionChanged += UltimateDesignerMainCellSelectionChanged;

        ultimateDesignerMain.ViewModel.UltimateEventManager.TemplatesChanged -= UltimateEventManager_TemplatesChanged;
        ultimateDesignerMain.ViewModel.UltimateEventManager.TemplatesChanged += UltimateEventManager_TemplatesChanged;
        // Level formats are offered only when neither isCol nor isHeaderApperance is set.
        if (isCol)
        {
            toolbargroupEbenenFormate.Visibility = Visibility.Hidden;
            lbEbenenFormate.Visibility = Visibility.Hidden;
        }
        else if (isHeaderApperance)
        {
            toolbargroupEbenenFormate.Visibility = Visibility.Hidden;
            lbEbenenFormate.Visibility = Visibility.Hidden;
        }
        else
        {
            toolbargroupEbenenFormate.Visibility = Visibility.Visible;
            lbEbenenFormate.Visibility = Visibility.Visible;
        }
        // With a null item, presApp and the combo keep their earlier state.
        if (_selectedColRow != null)
        {
            presApp = AdHocDesignerUtils.FindPresAppearance(_selectedColRow, isHeaderApperance);

            // An empty key means the item uses its own appearance, so editing and both template
            // buttons stay available.
            if (string.IsNullOrEmpty(presApp.AppKey))
            {
                cmbTemplate.SelectedIndex = 0;
                BtnSaveUltimateTemplate.IsEnabled = true;
                bRemoveAppearances.IsEnabled = true;
            }
            else
            {
                //Bei einem Appearancetemplate soll kein Button aktiv sein
                BtnSaveUltimateTemplate.IsEnabled = false;
                bRemoveAppearances.IsEnabled = false;

                // The loop leaves the combo unchanged when no entry matches the stripped key.
                var actTemplateName =
                presApp.AppKey.Substring(7);
                for (int i = 0; i < availablePresAppearances.Count; i++)
                {
                    if (availablePresAppearances[i].AppKey.Equals(actTemplateName))
                    {
                        cmbTemplate.SelectedIndex = i;
                        break;
                    }
                }
                //Template wurde nicht gefunden
                if (cmbTemplate.SelectedIndex == 0)
                {
                    presApp.AppKey = string.Empty;
                    if (isHeaderApperance && _selectedColRow.SaveHeaderAppearance != null)
                    {
                        presApp = _selectedColRow.SaveHeaderAppearance.Clone();
                    }

                    if (!isHeaderApperance && _selectedColRow.SaveAppearance != null)
                    {
                        presApp = _selectedColRow.SaveAppearance.Clone();
                    }

                    FillAllData();
                    SetEditable(true);
                }
                else
                {
                    SetEditable(false);
                }
            }
        }
    }

    /// <summary>
    /// Locks or unlocks the formatting controls together. cmbTemplate itself stays enabled so the
    /// user can return to "Without".
    /// </summary>
    private void SetEditable(bool isEnabled)
    {
        cbVerticalAlignment.IsEnabled = cbHorizontalAlignment.IsEnabled = isEnabled;
        cbFontName.IsEnabled = cbFontSize.IsEnabled = isEnabled;
        IsTemplateActiv = !isEnabled;
        bItalic.IsEnabled = isEnabled;
        bUnderline.IsEnabled = isEnabled;
        bBold.IsEnabled = isEnabled;
        bTextColor.IsEnabled = bBackgroundColor.IsEnabled = isEnabled;
    }
    #endregion            

    #region Size Combobox

    /// <summary>
    /// The label becomes Content and the size is boxed into DataContext. ItemToSelect and
    /// CbFontSize_OnSelectionChanged read it back only as a float, so the value must be passed as
    /// float.
    /// </summary>
    private void AddSizeComboboxItem(string size, float value)
    {
        ComboBoxItemAdv item = new ComboBoxItemAdv
        {
            Content = size,
            DataContext = value
        };
        cbFontSize.Items.Add(item);
    }
    #endregion  

    #region was ist was

    /// <summary>
    /// Shared by both colour buttons and told apart by Name. The picker starts from the button's
    /// current background, and the dialog task is waited on with GetAwaiter().GetResult(), so the
    /// code continues only after the dialog closes.
    /// </summary>
    private void ColorButton_Click(object pmSender,
        RoutedEventArgs pmEventArgs)
    {
        if (IsTemplateActiv)
        {
            return;
        }
        if (pmSender is Button btn)
        {
            ArgbColor argb = StyleHelper.GetArgbColorFromBrush(btn.Background);

            ColorPickerDialog dialog = new ColorPickerDialog();
            dialog.Init(argb);

            if (_dialogService.ShowDialogWithResultAsync(new DialogPar { DialogType = DialogType.OkCancel, Content = dialog,Width = 680,Height = 540,CanResize = false,CanMaximize = false}).ConfigureAwait(true).GetAwaiter().GetResult()== DialogResult.Ok)
            {
                argb = dialog.GetData();
                // Only presApp, the button and the preview are updated here. FillPreviewText reads
                // the colours back from the button backgrounds.
                if (btn.Name.Equals("bTextColor"))
                {
                    presApp.ForeColor = argb;
                    btn.Background =
                        StyleHelper.GetSolidColorBrushFromArgbColor(argb);
                    btn.ToolTip = ResourceExtensions.GetLocalized("TextColor") + "\n" +
                                  StyleHelper.GetColorName((SolidColorBrush)btn.Background);
                }
                else if (btn.Name.Equals("bBackgroundColor"))
                {
                    presApp.BackColor = argb;
                    btn.Background =
                        StyleHelper.GetSolidColorBrushFromArgbColor(argb);
                    btn.ToolTip = ResourceExtensions.GetLocalized("BackgroundColor") + "\n" +
                                  StyleHelper.GetColorName((SolidColorBrush)btn.Background);
                }

                FillPreviewText();
            }
        }
    }

    /// <summary>
    /// Copies presApp into every control. A null presApp disables the whole toolbar and clears the
    /// toggles and combos. Any exception is logged with the localized "ErrorColors" format, and the
    /// controls may then be only partly updated.
    /// </summary>
    private void FillAllData()
    {
        try
        {
            IsEnabled = true;
            if (presApp != null)
            {
                // This first preview runs before the colour buttons are updated. The second call
                // at the end repeats it so the preview picks up the new backgrounds.
                FillPreviewText();
                if (presApp.FontData != null)
                {
                    bBold.IsChecked = presApp.FontData.Bold;
                    bItalic.IsChecked = presApp.FontData.Italic;
                    bUnderline.IsChecked = presApp.FontData.Underline;
                    cbFontName.SelectedItem = presApp.FontData.Name;
                    // The combos hold ComboBoxItemAdv wrappers, not strings, so the matching
                    // wrapper is looked up and selected.
                    var item = ItemToSelectFont(presApp.FontData.Name);
                    if (item != null)
                    {
                        cbFontName.SelectedValue = item;
                    }

                    // Exact float match against the fixed size list. A size such as 15 matches
                    // nothing, so the combo is cleared and shows the localized "FontSize"
                    // placeholder.
                    ComboBoxItemAdv itemSize = ItemToSelect(presApp.FontData.SizeInPoints);
                    if (itemSize != null)
                    {
                        cbFontSize.SelectedValue = itemSize;
                    }
                    else
                    {
                        cbFontSize.SelectedItem = null;
                        cbFontSize.DefaultText = ResourceExtensions.GetLocalized("FontSize");
                    }
                }

                // A null or empty back colour shows the bold button's background as the neutral
                // default.
                if (presApp.BackColor != null && !presApp.BackColor.isEmpty)
                {
                    bBackgroundColor.Background =
                        new SolidColorBrush(Color.FromArgb(presApp.BackColor.A, presApp.BackColor.R,
                            presApp.BackColor.G, presApp.BackColor.B));
                }
                else
                {
                    bBackgroundColor.Background = bBold.Background;
                }

                if (presApp.ForeColor != null && !presApp.ForeColor.isEmpty)
                {
                    Color c = Color.FromArgb(presApp.ForeColor.A, presApp.ForeColor.R, presApp.ForeColor.G,
                        presApp.ForeColor.B);
                    SolidColorBrush brush = new SolidColorBrush(c);
                    // Color equality compares all four channels, so only ARGB 0,255,255,255
                    // (Colors.Transparent) is skipped, and the button then keeps its previous
                    // background. Any other colour, including one with a zero alpha, is applied.
                    if (c != Colors.Transparent)
                    {
                        bTextColor.Background = brush;
                    }
                }
                else
                {
                    bTextColor.Background = bBold.Foreground;
                }
                bTextColor.ToolTip = ResourceExtensions.GetLocalized("TextColor") + "\n" +
                                     StyleHelper.GetColorName((SolidColorBrush)bTextColor.Background);
                bBackgroundColor.ToolTip = ResourceExtensions.GetLocalized("BackgroundColor") + "\n" +
                                           StyleHelper.GetColorName((SolidColorBrush)bBackgroundColor.Background);
                // The indices assume the combo lists Top, Center and Bottom in that order. Default
                // sets -1, which shows no selection.
                switch (presApp.TextVAlign)
                {
                    case PresAppearance.VAlign.Top:
                        cbVerticalAlignment.SelectedIndex = 0;
                        break;
                    case PresAppearance.VAlign.Center:
                        cbVerticalAlignment.SelectedIndex = 1;
                        break;
                    case PresAppearance.VAlign.Bottom:
                        cbVerticalAlignment.SelectedIndex = 2;
                        break;
                    case PresAppearance.VAlign.Default:
                        cbVerticalAlignment.SelectedIndex = -1;
                        break;
                    default:
                        break;
                }

                // Same mapping for Left, Center and Right. Default clears the selection.
                switch (presApp.TextHAlign)
                {
                    case PresAppearance.HAlign.Left:
                        cbHorizontalAlignment.SelectedIndex = 0;
                        break;
                    case PresAppearance.HAlign.Center:
                        cbHorizontalAlignment.SelectedIndex = 1;
                        break;
                    case PresAppearance.HAlign.Right:
                        cbHorizontalAlignment.SelectedIndex = 2;
                        break;
                    case PresAppearance.HAlign.Default:
                        cbHorizontalAlignment.SelectedIndex = -1;
                        break;
                    default:
                        break;
                }

                FillPreviewText();
            }
            else
            {
                IsEnabled = false;
                bBold.IsChecked = false;
                bItalic.IsChecked = false;
                bUnderline.IsChecked = false;
                cbFontName.SelectedItem = false;
                cbFontSize.SelectedValue = false;
            }
        }
        catch (Exception ex)
        {
            Logger.Log(string.Format(ResourceExtensions.GetLocalized("ErrorColors"),ex.Message));
        }
    }

    /// <summary>
    /// Renders presApp into tbPreview. It reads presApp.FontData and _selectedColRow without null
    /// checks, so both must be set before it is called.
    /// </summary>
    private void FillPreviewText()
    {
        tbPreview.FontStyle = (presApp.FontData.Italic) ? FontStyles.Italic : FontStyles.Normal;
        tbPreview.FontWeight = (presApp.FontData.Bold) ? FontWeights.Bold : FontWeights.Normal;
        tbPreview.TextDecorations = (presApp.FontData.Underline) ? TextDecorations.Underline : null;

        // Default alignment is previewed as centred on both axes.
        switch (presApp.TextHAlign)
        {
            case PresAppearance.HAlign.Default:
                tbPreview.HorizontalContentAlignment = HorizontalAlignment.Center;
                break;
            case PresAppearance.HAlign.Left:
                tbPreview.HorizontalContentAlignment = HorizontalAlignment.Left;
                break;
            case PresAppearance.HAlign.Center:
                tbPreview.HorizontalContentAlignment = HorizontalAlignment.Center;
                break;
            case PresAppearance.HAlign.Right:
                tbPreview.HorizontalContentAlignment = HorizontalAlignment.Right;
                break;
            default:
                break;
        }

        switch (presApp.TextVAlign)
        {
            case PresAppearance.VAlign.Default:
                tbPreview.VerticalContentAlignment = VerticalAlignment.Center;
                break;
            case PresAppearance.VAlign.Top:
                tbPreview.VerticalContentAlignment = VerticalAlignment.Top;
                break;
            case PresAppearance.VAlign.Center:
                tbPreview.VerticalContentAlignment = VerticalAlignment.Center;
                break;
            case PresAppearance.VAlign.Bottom:
                tbPreview.VerticalContentAlignment = VerticalAlignment.Bottom;
                break;
            default:
                break;
        }

        if (!string.IsNullOrEmpty(presApp.FontData.Name))
        {
            tbPreview.FontFamily = new System.Windows.Media.FontFamily(presApp.FontData.Name);
        }
        else
        {
            tbPreview.FontFamily = new System.Windows.Media.FontFamily("Arial");
        }

        // Points are converted to WPF units of 1/96 inch: 12 pt gives 96/72*12 = 16. A size of
        // zero or less previews as 8 pt, about 10.67 units.
        if (presApp.FontData.SizeInPoints > 0)
        {
            tbPreview.FontSize = 96.0 / 72.0 * presApp.FontData.SizeInPoints;
        }
        else
        {
            tbPreview.FontSize = 96f / 72f * 8;
        }
            
        // Colours come from the buttons, not from presApp, so the buttons must be updated before
        // this runs.
        tbPreview.Background = bBackgroundColor.Background;
        tbPreview.Foreground = bTextColor.Background;
        // For element captions the element's caption wins, then the item's own caption. If both
        // are empty the preview keeps its previous text, while other caption types fall back to
        // "Text".
        if (_selectedColRow.StarCaptionType1 == StarUltimateColRow.EStarCaptionType.Element)
        {
            if (!string.IsNullOrEmpty(_selectedColRow?.Element?.Caption))
            {
                tbPreview.Text = _selectedColRow.Element.Caption;
            }
            else if (!string.IsNullOrEmpty(_selectedColRow.Caption))
            {
                tbPreview.Text = _selectedColRow.Caption;
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(_selectedColRow.Caption))
            {
                tbPreview.Text = _selectedColRow.Caption;
            }
            else
            {
                tbPreview.Text = "Text";
            }
        }
    }

    /// <summary>
    /// The only sizes ItemToSelect can match. It runs once, from the constructor.
    /// </summary>
    private void FillSizeCombo()
    {
        AddSizeComboboxItem("7", 7f);
        AddSizeComboboxItem("8", 8f);
        AddSizeComboboxItem("9", 9f);
        AddSizeComboboxItem("10", 10f);
        AddSizeComboboxItem("11", 11f);
        AddSizeComboboxItem("12", 12f);
        AddSizeComboboxItem("13", 13f);
        AddSizeComboboxItem("14", 14f);
        AddSizeComboboxItem("16", 16f);
        AddSizeComboboxItem("18", 18f);
        AddSizeComboboxItem("20", 20f);
        AddSizeComboboxItem("22", 22f);
        AddSizeComboboxItem("24", 24f);
        AddSizeComboboxItem("26", 26f);
        AddSizeComboboxItem("30", 30f);
        AddSizeComboboxItem("32", 32f);
        AddSizeComboboxItem("36", 36f);
        AddSizeComboboxItem("48", 48f);
        AddSizeComboboxItem("72", 72f);
    }

    /// <summary>
    /// Linear search using exact float equality. If an item's DataContext is not a float, the
    /// unboxing cast throws; the error is logged and the search goes on. Returns null when nothing
    /// matches.
    /// </summary>
    private ComboBoxItemAdv ItemToSelect(float sizeIn)
    {
        ComboBoxItemAdv snippet = null;
        foreach (object element in cbFontSize.Items)
        {
            if (element is ComboBoxItemAdv)
            {
                ComboBoxItemAdv item = element as ComboBoxItemAdv;

                if (item.DataContext != null)
                {
                    try
                    {
                        float value = (float)item.DataContext;
                        if (sizeIn.Equals(value))
                        {
                            snippet = item;
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(string.Format(ResourceExtensions.GetLocalized("Error0"), ex.Message));
                    }
                }
            }
        }

        return snippet;
    }

    /// <summary>
    /// Case-sensitive ordinal match against string item contents. A null name or no match returns
    /// null.
    /// </summary>
    private ComboBoxItemAdv ItemToSelectFont(string fontNameIn)
    {
        ComboBoxItemAdv snippet = null;
        if (fontNameIn != null)
        {
            foreach (var cItem in cbFontName.Items)
            {
                if (cItem is ComboBoxItemAdv)
                {
                    ComboBoxItemAdv item = cItem as ComboBoxItemAdv;

                    if (item.Content != null)
                    {
                        try
                        {
                            if (item.Content is string)
                            {
                                string fontName = item.Content as string;
                                if (fontNameIn.Equals(fontName))
                                {
                                    snippet = item;
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(string.Format("Error0", ex.Message));
                        }
                    }
                }
            }

        }

        return snippet;
    }



    #endregion                


    private void KeyDownInControl(object sender, KeyEventArgs e)
    {
        StarNavigationUtilities.KeyDownInControl(sender, e);
    }

    /// <summary>
    /// Shared by the bold, italic and underline toggles, told apart by Name. presApp is loaded on
    /// demand if missing. A missing FontData leaves the flag unstored. Exceptions from the designer
    /// or from event subscribers are logged rather than passed on.
    /// </summary>
    private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
    {
        if (sender is ToggleButton toggle)
        {
            if (presApp == null)
            {
                presApp = AdHocDesignerUtils.FindPresAppearance(_selectedColRow, isHeaderApperance);
            }

            if (presApp != null)
            {
                switch (toggle.Name)
                {
                    case "bBold":
                        if (presApp.FontData != null)
                        {
                            presApp.FontData.Bold = StarNavigationUtilities.ConvertToBool(bBold.IsChecked);
                        }

                        break;
                    case "bItalic":
                        if (presApp.FontData != null)
                        {
                            presApp.FontData.Italic = StarNavigationUtilities.ConvertToBool(bItalic.IsChecked);
                        }

                        break;
                    case "bUnderline":
                        if (presApp.FontData != null)
                        {
                            presApp.FontData.Underline =
                                StarNavigationUtilities.ConvertToBool(bUnderline.IsChecked);
                        }

                        break;
                    default:
                        break;
                }

                FillPreviewText();
                try
                {
                    if (ultimateDesignerMain != null)
                    {
                        ultimateDesignerMain.SetFormatAppearance(presApp, isCol, isHeaderApperance);
                    }
                    else
                    {
                        FireAppearanceChanged(toggle.Name);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(string.Format(ResourceExtensions.GetLocalized("Error0"),ex.Message));
                }
            }
        }
    }

    /// <summary>
    /// Only UltimateEventArgs is acted on. If the selected grid item is not a StarUltimateColRow,
    /// the cast gives null. Reloads presApp for the new item and refills the controls.
    /// </summary>
    private void UltimateDesignerMainCellSelectionChanged(object sender, EventArgs e)
    {
        if (e is UltimateEventArgs args)
        {
            _selectedColRow = args.SelectedGridItem as StarUltimateColRow;
            if (isCol)
            {
                presApp = AdHocDesignerUtils.FindPresAppearance(_selectedColRow, isHeaderApperance);
            }
            else
            {
                presApp = AdHocDesignerUtils.FindPresAppearance(_selectedColRow, isHeaderApperance);
            }

            FillAllData();
        }
    }

    /// <summary>
    /// presApp is loaded on demand. A missing FontData is created holding only the chosen name;
    /// otherwise only Name is changed, so the other font settings stay.
    /// </summary>
    private void CbFontName_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (sender is ComboBoxAdv cmb)
        {
            string fontName;
            if (cmb.SelectedItem is ComboBoxItemAdv cmbItem)
            {
                fontName = cmbItem.Content as string;
                if (presApp == null)
                {
                    presApp = AdHocDesignerUtils.FindPresAppearance(_selectedColRow, isHeaderApperance);
                }

                if (presApp == null)
                {
                    return;
                }

                if (presApp.FontData == null)
                {
                    presApp.FontData = new PresAppearance.WinFontData { Name = fontName };
                }
                else
                {
                    presApp.FontData.Name = fontName;
                }

                if (ultimateDesignerMain != null)
                {
                    ultimateDesignerMain.SetFormatAppearance(presApp, isCol, isHeaderApperance);
                }
                else
                {
                    FireAppearanceChanged("cbFontName");
                }

                FillPreviewText();
            }
        }
    }

    /// <summary>
    /// Only items whose DataContext is a boxed float are applied, which is what AddSizeComboboxItem
    /// stores. A missing FontData is created before the size is set.
    /// </summary>
    private void CbFontSize_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (sender is ComboBoxAdv cmb)
        {
            if (cmb.SelectedItem is ComboBoxItemAdv cmbItem)
            {
                if (presApp == null)
                {
                    presApp = AdHocDesignerUtils.FindPresAppearance(_selectedColRow, isHeaderApperance);
                }

                if (presApp == null)
                {
                    return;
                }

                float fontSize;

                object obj = cmbItem.DataContext;
                if (obj is float)
                {
                    fontSize = (float)obj;
                    if (presApp.FontData == null)
                    {
                        presApp.FontData = new PresAppearance.WinFontData();
                    }


                    if (presApp.FontData != null)
                    {
                        presApp.FontData.SizeInPoints = fontSize;
                    }

                    if (ultimateDesignerMain != null)
                    {
                        ultimateDesignerMain.SetFormatAppearance(presApp, isCol, isHeaderApperance);
                    }
                    else
                    {
                        FireAppearanceChanged("cbFontSize");
                    }
                    FillPreviewText();
                }
            }
        }
    }

    /// <summary>
    /// Maps the selected item's Name to an alignment. An unknown name leaves Default. Nothing
    /// happens while presApp is null.
    /// </summary>
    private void CbHorizontalAlignment_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (sender is ComboBoxAdv cmb)
        {
            PresAppearance.HAlign align = PresAppearance.HAlign.Default;
            if (presApp != null)
            {
                if (cmb.SelectedItem is ComboBoxItemAdv cmbItem)
                {
                    switch (cmbItem.Name)
                    {
                        case "bhAlignLeft":
                            align = PresAppearance.HAlign.Left;
                            break;
                        case "bhAlignCenter":
                            align = PresAppearance.HAlign.Center;
                            break;
                        case "bhAlignRight":
                            align = PresAppearance.HAlign.Right;
                            break;
                        case "bhAlignDefault":
                            align = PresAppearance.HAlign.Default;
                            break;
                        default:
                            break;
                    }

                    presApp.TextHAlign = align;
                    if (ultimateDesignerMain != null)
                    {
                        ultimateDesignerMain.SetFormatAppearance(presApp, isCol, isHeaderApperance);
                    }
                    else
                    {
                        FireAppearanceChanged("cbHAligment");
                    }

                    FillPreviewText();
                }
            }
        }
    }

    /// <summary>
    /// "bvAlignMiddle" maps to Center. Any unknown item name gives Default.
    /// </summary>
    private void CbVerticalAlignment_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (sender is ComboBoxAdv cmb)
        {
            PresAppearance.VAlign align = PresAppearance.VAlign.Default;
            if (presApp != null)
            {
                if (cmb.SelectedItem is ComboBoxItemAdv cmbItem)
                {
                    switch (cmbItem.Name)
                    {
                        case "bvAlignBottom":
                            align = PresAppearance.VAlign.Bottom;
                            break;
                        case "bvAlignTop":
                            align = PresAppearance.VAlign.Top;
                            break;
                        case "bvAlignMiddle":
                            align = PresAppearance.VAlign.Center;
                            break;
                        case "bvAlignDefault":
                            align = PresAppearance.VAlign.Default;
                            break;
                        default:
                            break;
                    }

                    presApp.TextVAlign = align;
                    if (ultimateDesignerMain != null)
                    {
                        ultimateDesignerMain.SetFormatAppearance(presApp, isCol, isHeaderApperance);
                    }
                    else
                    {
                        FireAppearanceChanged("cbVAligment");
                    }

                    FillPreviewText();
                }
            }
        }
    }

    /// <summary>
    /// Nothing happens when no designer has been set.
    /// </summary>
    private void BtEbenenFormate_OnClick(object sender, RoutedEventArgs e)
    {
        ultimateDesignerMain?.ShowLevelFormatDialog();
    }

    /// <summary>
    /// Disabled while a template is applied. After a yes/no confirmation the controls are cleared
    /// and presApp becomes a fresh PresAppearance. "#00FFFFFF" is white with zero alpha, so the
    /// background button shows transparent.
    /// </summary>
    private void bResetAppearances_Click(object sender, RoutedEventArgs e)
    {
        if (IsTemplateActiv)
        {
            return;
        }

        string msg = ResourceExtensions.GetLocalized("ResetAppearance");
        if (ultimateDesignerMain.DialogService.ShowDialogWithResultAsync(new DialogPar { Content = msg,DialogType = DialogType.YesNo,Width = 500,CanMaximize = false,CanDownSize = false}).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
        {

            cbHorizontalAlignment.SelectedItem = null;
            cbVerticalAlignment.SelectedItem = null;
            cbFontName.SelectedItem = null;
            cbFontName.DefaultText = ResourceExtensions.GetLocalized("FontName");
            cbFontSize.SelectedItem = null;
            cbFontSize.DefaultText= ResourceExtensions.GetLocalized("FontSize");
            bBold.IsChecked = false;
            bUnderline.IsChecked = false;
            bItalic.IsChecked = false;
            bTextColor.Foreground = System.Windows.Media.Brushes.Black;
            bTextColor.Background = System.Windows.Media.Brushes.Black;
            bBackgroundColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(StyleHelper.GetArgbColorFromHexValue("#00FFFFFF")); 
            // The new instance is handed to the designer first; the font sizes are then set on
            // that same object.
            presApp = new PresAppearance();
            ultimateDesignerMain.SetFormatAppearance(presApp, isCol, isHeaderApperance);
            presApp.FontData.SizeInPoints = 10.666667f;
            presApp.Font.SizeInPoints = 10.666667f;
            FillPreviewText();
        }
    }

    /// <summary>
    /// Stores a copy of the current appearance as a new global template. Users without admin rights
    /// get a warning that is not awaited, and the method returns.
    /// </summary>
    private async void BtnSave_Click(object sender, RoutedEventArgs e)
    {
        if (!IsLanravanAdmin)
        {
            string msgData = String.Format(ResourceExtensions.GetLocalized("OnlyWithAdmin"));
            ultimateDesignerMain.DialogService.ShowDialogWithResultAsync(new DialogPar { Content = msgData,DialogType = DialogType.Ok,Height = 200,Width = 500,CanMaximize = false,CanResize = false,DialogIcon = DialogIcon.Warning}).ConfigureAwait(true);
            return;
        }

        // A null list is replaced so the count, the name collection and Add below work.
        if (_wcfConnector.StarGenSettings.GlobalAppearanceTemplates == null)
        {
            _wcfConnector.StarGenSettings.GlobalAppearanceTemplates = new List<PresAppearance>();
        }

        // The default name is based on the current count: with three templates the proposal is
        // "TFormat4". The existing keys are passed to the dialog, whose CanExecuteOkFunc controls
        // whether OK is available.
        string newName =
            $"TFormat{_wcfConnector.StarGenSettings.GlobalAppearanceTemplates.Count + 1}";
        SimpleAddOrRename dialog = new SimpleAddOrRename("NewFormatTooltip");

        List<string> names = new List<string>();

        foreach (PresAppearance app in _wcfConnector.StarGenSettings.GlobalAppearanceTemplates)
        {
            names.Add(app.AppKey);
        }

        dialog.Init(newName, false, null);
        dialog.SetData(names);
        if (_dialogService.ShowDialogWithResultAsync(new DialogPar { Content = dialog, DialogType = DialogType.OkCancel,IsOkButtonDefault = true,CanDownSize = false,CanMaximize = false,Width = 450,Height = 200,CanExecuteOkFunc = dialog.CanExecuteOkFunc }).ConfigureAwait(true).GetAwaiter().GetResult() ==DialogResult.Ok)
        {
            // The stored key is the name typed in the dialog, without the "Global»" prefix; the
            // prefix is added only when a template is applied.
            PresAppearance newTemplate = presApp.Clone();
            newTemplate.AppKey = dialog.GetData();
            _wcfConnector.StarGenSettings.GlobalAppearanceTemplates.Add(newTemplate);
            // The whole settings object is sent back, and the combo is rebuilt only after that
            // call completes.
            await _wcfConnector.SetGenSettings(_wcfConnector.StarGenSettings);
            availablePresAppearances.Clear();
            availablePresAppearances.Add(new PresAppearance() { AppKey = ResourceExtensions.GetLocalized("Without") });
            cmbTemplate.ItemsSource = null;
            foreach (PresAppearance app in _wcfConnector.StarGenSettings
                         .GlobalAppearanceTemplates)
            {
                availablePresAppearances.Add(app);
            }

            cmbTemplate.ItemsSource = availablePresAppearances;
            // Add appends the template, so the last index is the new one. Selecting it runs
            // CmbTemplate_SelectionChanged, which applies the template, saves the item's own
            // appearance and locks editing.
            cmbTemplate.SelectedIndex = availablePresAppearances.Count - 1;
        }
    }
}
