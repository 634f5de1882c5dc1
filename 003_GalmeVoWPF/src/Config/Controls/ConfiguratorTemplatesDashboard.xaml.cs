/*
 * Edits the default dashboard values that a StarGenSettings object keeps for each control type.
 * There are 18 type toggle buttons, handled by btnControlClick; clicking one either loads the
 * matching DefaultDashboardValues entry or creates one and appends it. The host must call
 * SetViewModel, then SetData, then Init, because SetData and Init dereference the view model and
 * Init dereferences the settings. The alignment, font, color, border and prefix controls write
 * straight into viewModel.SelectedObject, which is an element of
 * rtStarGenSettings.DefaultDashboardValuesList, so the list changes in place and UpdateData passes
 * that same settings object to the caller's callback. After each edit, FillPreviewTextDbd repaints
 * tbPreviewDbd from the selected entry and from the color buttons.
 */
#nullable disable
namespace GalmeVo.WPF.Config.Controls
{
    using Microsoft.Win32.SafeHandles;
    using GalmeVo.WPF.CommonControls.Controls.Common;
    using GalmeVo.WPF.CommonControls.Controls.Subset;
    using GalmeVo.WPF.Localization;
    using GalmeVo.WPF.StaticHelpers;
    using GalmeVo.WPF.Wiring;
    using BelveRio.CommonControls;
    using BelveRio.Infrastructure;
    using BelveRio.ViewModels;
    using PrinoVia.Helpers;
    using CalvoVia.Appearance;
    using static CalvoVia.Controls.PresBaseObj;
    using CalvoVia.MetaInfos;
    using CalvoVia.Themes;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using Syncfusion.Windows.Tools.Controls;
    using Unity;

    /// <summary>
    /// Dashboard Template Editor
    /// </summary>
    public partial class ConfiguratorTemplatesDashboard : UserControl, IConfiguratorTemplatesDashboard, ISettingsView<CalvoVia.MetaInfos.StarGenSettings>, IDisposable, IInitializableSettingsView
    {
        /// <summary>
        /// Maps 18 type names to EObjectType. In this file only its Count is read, as the total in
        /// the tbValueCount counter; with three entries stored the counter reads "(3 / 18)".
        /// </summary>
        private readonly Dictionary<string, EObjectType> keyValuePairs = new();
        /// <summary>
        /// Handle wrapping IntPtr.Zero that this control owns and releases in Dispose(true).
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private StarHelper rtStarHelper;
        /// <summary>
        /// Settings passed to SetData. Its DefaultDashboardValuesList is edited in place by the
        /// handlers, and UpdateData returns this object to the caller.
        /// </summary>
        private CalvoVia.MetaInfos.StarGenSettings rtStarGenSettings;
        /// <summary>
        /// View model supplied by SetViewModel. It must be set before SetData or Init runs, because
        /// both dereference it. Its SelectedObject is the entry that every editing control writes
        /// into.
        /// </summary>
        private ConfiguratorControlMasterDetailViewModel viewModel;
        /// <summary>
        /// Resolved in the constructor and used only by ColorButton_Click to show the color picker.
        /// </summary>
        private IDialogService _dialogService;

        /// <summary>
        /// Flag für Dispose
        /// </summary>
        private bool rtDisposed;
        /// <summary>
        /// Last toggle button accepted by btnControlClick.
        /// </summary>
        private ToggleButton selectedToggleButton;

        public ConfiguratorTemplatesDashboard()
        {
            this.InitializeComponent();
            // The dialog service is resolved while the control is being built, so the container
            // must already be configured when this control is created.
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();

            // These 18 entries set the total shown in the value counter, one for each type toggle
            // button.
            keyValuePairs.Add("Button", EObjectType.Button);
            keyValuePairs.Add("Calendar", EObjectType.Calendar);
            keyValuePairs.Add("ComboBox", EObjectType.Combo);
            keyValuePairs.Add("ComboTree", EObjectType.ComboTree);
            keyValuePairs.Add("CheckBox", EObjectType.CheckBox);
            keyValuePairs.Add("CheckedListBox", EObjectType.CheckedListBox);
            keyValuePairs.Add("DataField", EObjectType.DataField);
            keyValuePairs.Add("Label", EObjectType.Label);
            keyValuePairs.Add("ListBox", EObjectType.ListBox);
            keyValuePairs.Add("Menu", EObjectType.Menu);
            keyValuePairs.Add("PictureBox", EObjectType.PictureBox);
            keyValuePairs.Add("Shape", EObjectType.Shape);
            keyValuePairs.Add("TextBox", EObjectType.Textbox);
            keyValuePairs.Add("ToggleButton", EObjectType.LanravanToggle);
            keyValuePairs.Add("Tree", EObjectType.Tree);
            keyValuePairs.Add("RadioButton", EObjectType.RadiButton);
            keyValuePairs.Add("RichTextBox", EObjectType.RichTextbox);
            keyValuePairs.Add("WebBrowser", EObjectType.Browser);
        }

        /// <summary>
        /// Stelle StarHelper zur Verfügung
        /// </summary>
        /// <param name="pmStarHelper">StarHelper</param>
        public void SetStarHelper(StarHelper pmStarHelper)
        {
            this.rtStarHelper = pmStarHelper;
        }

        /// <summary>
        /// Schreibe die Data zurück an den aufrufenden Eintrag.
        /// </summary>
        /// <param name="afterUpdateAction">Diese Action wird ausgeführt nachdem die Daten aktuallisiert wurden</param>
        public void UpdateData(Action<StarGenSettings> afterUpdateAction)
        {
            // The callback runs after UpdateConfigurator.
            this.UpdateConfigurator();
            // The callback receives rtStarGenSettings, whose DefaultDashboardValuesList already
            // holds every edit made through this control.
            afterUpdateAction(this.rtStarGenSettings);
        }

        public void UpdateDataTileControl()
        {
            
        }

        /// <summary>
        /// Setze den StarGenSettings in die SettingsView im SetttingsTile.
        /// </summary>
        /// <param name="starGenSettings">StarGenSettings</param>
        public void SetData(CalvoVia.MetaInfos.StarGenSettings starGenSettings)
        {
            // Stored for Init and the click handlers. Init requires it to be non-null.
            this.rtStarGenSettings = starGenSettings;

            // The font list is cleared before it is refilled, so repeated SetData calls do not
            // pile up names. A null AvailableFontNames leaves the list empty.
            viewModel.AvailableFonts.Clear();

            if (this.rtStarGenSettings.AvailableFontNames != null)
            {
                foreach (string fontName in this.rtStarGenSettings.AvailableFontNames)
                {
                    viewModel.AvailableFonts.Add(fontName);
                }
            }
            // Both font combos are detached from their sources here, and Init reattaches them.
            // SetData is therefore expected to be followed by Init.
            this.cbFNValue.ItemsSource = null;
            this.cbFSValue.ItemsSource = null;
        }

        public void SetViewModel(ConfiguratorControlMasterDetailViewModel _viewModel)
        {
            this.viewModel = _viewModel;
        }

        /// <summary>
        /// Resets the editor to "nothing selected" for the current settings. It rebuilds the combos
        /// and preview, marks the buttons of types that already have entries, and updates the
        /// counter.
        /// </summary>
        public void Init()
        {
            FillCombos();
            cbFNValue.ItemsSource = viewModel?.AvailableFonts;
            cbFSValue.ItemsSource = viewModel?.AvailableFontSizes;
            FillPreviewText();

            // A null list is replaced by an empty one, so that InitNewObjectButtons, the counter
            // and the later Add calls in btnControlClick always have a list to work on.
            if (rtStarGenSettings.DefaultDashboardValuesList == null)
            {
                rtStarGenSettings.DefaultDashboardValuesList = new();
            }

            InitNewObjectButtons();

            // With an empty list the counter shows "(0 / 18)".
            tbValueCount.Text = $"({rtStarGenSettings.DefaultDashboardValuesList.Count} / {keyValuePairs.Count})";

            // SelectedObject is cleared before the border, prefix and font controls are reset.
            // Each assignment below fires a change handler, and with no object
            // nupdBorder_ValueChanged returns early and the font handlers take their else branch,
            // so no entry is overwritten.
            this.viewModel.SelectedObject = null;
            nupdBorder.Value = 0;
            tbPrefix.Text = string.Empty;

            cbFSValue.SelectedIndex = -1;
            cbFNValue.SelectedIndex = -1;

            // The delete button and all editing panels stay disabled until a type button is
            // clicked.
            btnDelValue.IsEnabled = spPrefix.IsEnabled = spFont1.IsEnabled = spFont2.IsEnabled = spValues.IsEnabled = spBorder.IsEnabled = false;

            this.viewModel.EnabledValue = this.viewModel.VisibleValue = this.viewModel.PrintableValue = this.viewModel.InvisibleOnPrintingValue = false;

            // This placeholder entry is not added to the list. It only gives FillPreviewTextDbd an
            // object to render.
            this.viewModel.SelectedObject = new DefaultDashboardValues();

            // With doRemove true the placeholder's PresAppearance is replaced and the preview
            // shows black text on white.
            FillPreviewTextDbd(true);
        }

        /// <summary>
        /// Unchecks and un-highlights every type button, then checks the button of each type that
        /// has a stored entry.
        /// </summary>
        private void InitNewObjectButtons()
        {
            btnButton.IsChecked = false;
            btnLabel.IsChecked = false;
            btnCombo.IsChecked = false;
            btnComboTree.IsChecked = false;
            btnCheckBox.IsChecked = false;
            btnRadioButton.IsChecked = false;
            btnCheckedListbox.IsChecked = false;
            btnListbox.IsChecked = false;
            btnLanravanToggle.IsChecked = false;
            btnTextbox.IsChecked = false;
            btnRichTextbox.IsChecked = false;
            btnTree.IsChecked = false;
            btnPictureBox.IsChecked = false;
            btnCalendar.IsChecked = false;
            btnMenu.IsChecked = false;
            btnBrowser.IsChecked = false;
            btnShape.IsChecked = false;
            btnDataField.IsChecked = false;

            ResetAllBorderThickness();

            // Each stored entry checks its type's button. A second entry of the same type checks
            // the same button again.
            foreach (var value in rtStarGenSettings.DefaultDashboardValuesList)
            {
                switch (value.ObjectType)
                {
                    // Field and DataField both mark btnDataField.
                    case EObjectType.Field:
                        btnDataField.IsChecked = true;
                        break;
                    case EObjectType.DataField:
                        btnDataField.IsChecked = true;
                        break;
                    case EObjectType.Label:
                        btnLabel.IsChecked = true;
                        break;
                    case EObjectType.PictureBox:
                        btnPictureBox.IsChecked = true;
                        break;
                    case EObjectType.Combo:
                        btnCombo.IsChecked = true;
                        break;
                    case EObjectType.ComboTree:
                        btnComboTree.IsChecked = true;
                        break;
                    case EObjectType.Tree:
                        btnTree.IsChecked = true;
                        break;
                    case EObjectType.ListBox:
                        btnListbox.IsChecked = true;
                        break;
                    case EObjectType.Textbox:
                        btnTextbox.IsChecked = true;
                        break;
                    case EObjectType.RichTextbox:
                        btnRichTextbox.IsChecked = true;
                        break;
                    case EObjectType.CheckedListBox:
                        btnCheckedListbox.IsChecked = true;
                        break;
                    case EObjectType.CheckBox:
                        btnCheckBox.IsChecked = true;
                        break;
                    case EObjectType.RadiButton:
                        btnRadioButton.IsChecked = true;
                        break;
                    case EObjectType.Calendar:
                        btnCalendar.IsChecked = true;
                        break;
                    case EObjectType.Button:
                        btnButton.IsChecked = true;
                        break;
                    case EObjectType.Browser:
                        btnBrowser.IsChecked = true;
                        break;
                    case EObjectType.Menu:
                        btnMenu.IsChecked = true;
                        break;
                    case EObjectType.Shape:
                        btnShape.IsChecked = true;
                        break;
                    case EObjectType.LanravanToggle:
                        btnLanravanToggle.IsChecked = true;
                        break;
                    // Types that have no toggle button here leave no mark.
                    case EObjectType.Grid:
                        break;
                    case EObjectType.WPFImage:
                        break;
                    case EObjectType.Local:
                        break;
                    case EObjectType.PDF:
                        break;
                    case EObjectType.LanravanPullerButton:
                        break;
                    case EObjectType.All:
                        break;
                    case EObjectType.SingleValue:
                        break;
                    case EObjectType.ListMiltipleValues:
                        break;
                    case EObjectType.MultipleValues:
                        break;
                    case EObjectType.LanravanMixedWrapper:
                        break;
                    case EObjectType.CodeEditor:
                        break;
                }
            }
        }

        /// <summary>
        /// Fill in Combobox Items.
        /// </summary>
        /// <param name="pmComboBox">ComboBox</param>
        /// <param name="pmLThemes">List of Items</param>
        /// <param name="pmSelThemeId">Selected Item</param>
        /// <param name="pmShowInitItem">Show init Item</param>
        public void FillComboBoxWithThemeItems(ComboBoxAdv pmComboBox, List<LanravanThemeItem> pmLThemes, string pmSelThemeId, bool pmShowInitItem = true)
        {
            // When Items is null the combo is left untouched.
            if (pmComboBox.Items != null)
            {
                pmComboBox.Items.Clear();

                // Add an InitChoice
                if (pmShowInitItem)
                {
                    // The "----" entry is selected first, so the combo still has a selection when
                    // no theme matches pmSelThemeId.
                    ComboBoxItemAdv rtInit = new ComboBoxItemAdv
                    {
                        Content = "----",
                    };
                    rtInit.IsSelected = true;
                    pmComboBox.Items.Add(rtInit);
                    pmComboBox.SelectedItem = rtInit;
                }

                // Each theme is added with itself as DataContext. An item whose ResourceID equals
                // pmSelThemeId takes over the selection, and if several match the last one wins. A
                // null pmSelThemeId keeps the init entry selected, or leaves no selection when
                // pmShowInitItem is false.
                foreach (LanravanThemeItem rtThemeItem in pmLThemes)
                {
                    ComboBoxItemAdv rtNewItem = new ComboBoxItemAdv { DataContext = rtThemeItem, Content = rtThemeItem.Caption };
                    pmComboBox.Items.Add(rtNewItem);

                    // Gibt es einen aktuellen Status
                    if ((pmSelThemeId != null) && (rtThemeItem.ResourceID.Equals(pmSelThemeId)))
                    {
                        rtNewItem.IsSelected = true;
                        pmComboBox.SelectedItem = rtNewItem;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the two alignment combos. The items are cleared first so that repeated Init
        /// calls do not duplicate them.
        /// </summary>
        private void FillCombos()
        {
            #region Text
            cbHAValue.Items.Clear();
            cbVAValue.Items.Clear();

            // Removing each handler before adding it keeps exactly one subscription per combo,
            // however often Init runs.
            cbHAValue.SelectionChanged -= CbHAValue_SelectionChanged;
            cbHAValue.SelectionChanged += CbHAValue_SelectionChanged;
            cbVAValue.SelectionChanged -= CbVAValue_SelectionChanged;
            cbVAValue.SelectionChanged += CbVAValue_SelectionChanged;

            // The order of these calls fixes the indices: cbVAValue gets Top 0, Bottom 1, VCentre
            // 2, and cbHAValue gets Left 0, Centre 1, Right 2. btnControlClick selects items by
            // these indices.
            this.AddOneActionType(PresAppearance.VAlign.Top);
            this.AddOneActionType(PresAppearance.VAlign.Bottom);
            this.AddOneActionType(PresAppearance.VAlign.VCentre);
            this.AddOneActionType(PresAppearance.HAlign.Left);
            this.AddOneActionType(PresAppearance.HAlign.Centre);
            this.AddOneActionType(PresAppearance.HAlign.Right);
            #endregion
        }

        /// <summary>
        /// The caption is the enum's first name, localized, with its first character uppercased, so
        /// "top" would become "Top". The localized name must be non-empty because name[0] is read.
        /// The enum value is kept in DataContext for CbVAValue_SelectionChanged.
        /// </summary>
        private void AddOneActionType(PresAppearance.VAlign type)
        {
            string name = CalvoVia.Functions.EnumUtils.FirstName(type);
            name = name.GetLocalized();
            name = char.ToUpper(name[0]) + name.Substring(1);

            ComboBoxItemAdv item = new ComboBoxItemAdv { DataContext = type, Content = name };
            this.cbVAValue.Items.Add(item);
        }

        /// <summary>
        /// Same as the VAlign overload, but adds to cbHAValue for CbHAValue_SelectionChanged.
        /// </summary>
        private void AddOneActionType(PresAppearance.HAlign type)
        {
            string name = CalvoVia.Functions.EnumUtils.FirstName(type);
            name = name.GetLocalized();
            name = char.ToUpper(name[0]) + name.Substring(1);

            ComboBoxItemAdv item = new ComboBoxItemAdv { DataContext = type, Content = name };
            this.cbHAValue.Items.Add(item);
        }

        private void UpdateConfigurator()
        {
        }

        private void RemoveGlobalTemplate_Click(object pmSender, RoutedEventArgs pmE)
        {
        }

        private void FillPreviewText()
        {
        }

        private void FillPreviewTextDbd(bool doRemove = false)
        {
            // Without a selected entry the preview keeps whatever it last showed.
            if (viewModel.SelectedObject == null)
            {
                return;
            }
            if (doRemove)
            {
                // doRemove swaps in a fresh PresAppearance, which discards the entry's font,
                // alignment, colors and border before rendering.
                viewModel.SelectedObject.PresAppearance = new();
            }

            //Options
            tbPreviewDbd.FontStyle = viewModel.SelectedObject.PresAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;
            tbPreviewDbd.FontWeight = viewModel.SelectedObject.PresAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;

            if (viewModel.SelectedObject.PresAppearance.FontData.Underline)
            {
                tbPreviewDbd.TextDecorations = TextDecorations.Underline;
            }
            else
            {
                tbPreviewDbd.TextDecorations = null;
            }

            // HAlign.None is shown centered, the same as Centre.
            switch (viewModel.SelectedObject.PresAppearance.TextHAlign)
            {
                case PresAppearance.HAlign.None:
                    tbPreviewDbd.HorizontalContentAlignment = HorizontalAlignment.Center;
                    break;
                case PresAppearance.HAlign.Left:
                    tbPreviewDbd.HorizontalContentAlignment = HorizontalAlignment.Left;
                    break;
                case PresAppearance.HAlign.Centre:
                    tbPreviewDbd.HorizontalContentAlignment = HorizontalAlignment.Center;
                    break;
                case PresAppearance.HAlign.Right:
                    tbPreviewDbd.HorizontalContentAlignment = HorizontalAlignment.Right;
                    break;
            }

            // VAlign.None is shown vertically centered.
            switch (viewModel.SelectedObject.PresAppearance.TextVAlign)
            {
                case PresAppearance.VAlign.None:
                    tbPreviewDbd.VerticalContentAlignment = VerticalAlignment.Center;
                    break;
                case PresAppearance.VAlign.Top:
                    tbPreviewDbd.VerticalContentAlignment = VerticalAlignment.Top;
                    break;
                case PresAppearance.VAlign.Bottom:
                    tbPreviewDbd.VerticalContentAlignment = VerticalAlignment.Center;
                    break;
                case PresAppearance.VAlign.VCentre:
                    tbPreviewDbd.VerticalContentAlignment = VerticalAlignment.Bottom;
                    break;
            }

            // Set other properties
            if (!string.IsNullOrEmpty(viewModel.SelectedObject.PresAppearance.FontData.Name))
            {
                // An empty or null font name falls back to Arial.
                tbPreviewDbd.FontFamily = new(viewModel.SelectedObject.PresAppearance.FontData.Name);
            }
            else
            {
                tbPreviewDbd.FontFamily = new("Arial");
            }

            // Point sizes are scaled by 8/6: 12 pt becomes 16 px. A size of zero or below falls
            // back to 8 pt, which is about 10.67 px.
            if (viewModel.SelectedObject.PresAppearance.FontData.SizeInPoints > 0.00)
            {
                tbPreviewDbd.FontSize = viewModel.SelectedObject.PresAppearance.FontData.SizeInPoints * (8.0 / 6); //Points to pixels
            }
            else
            {
                tbPreviewDbd.FontSize = 8f * 8 / 6; //8 Points to pixels
            }

            // Colors
            tbPreviewDbd.Background = bBackgroundColorValue.Background;
            // The colors come from the backgrounds of the color buttons, not from the model.
            // btnControlClick and ColorButton_Click keep those backgrounds in step with the
            // selected entry.
            tbPreviewDbd.Foreground = bTextColorValue.Background;

            // When resetting, the button colors are overridden with a white background and black
            // text.
            if (doRemove)
            {
                tbPreviewDbd.Background = Brushes.White;
                tbPreviewDbd.Foreground = Brushes.Black;
            }

            // An empty ForeColor forces black text, whatever the text color button shows.
            if (viewModel.SelectedObject.PresAppearance.ForeColor.isEmpty)
            {
                tbPreviewDbd.Foreground = Brushes.Black;
            }

            // The entry's integer border thickness is applied to all four sides.
            tbPreviewDbd.BorderThickness = new(viewModel.SelectedObject.PresAppearance.BorderThickness);
            tbPreviewDbd.BorderBrush = viewModel.SelectedObject.PresAppearance.BorderColor.GetSolidColorBrushFromArgbColor();
        }

        private void toggle_Click(object sender, RoutedEventArgs e)
        {
            this.FillPreviewText();
        }

        private void toggleDbd_Click(object sender, RoutedEventArgs e)
        {
            // Repaints the dashboard preview without resetting the entry's appearance.
            this.FillPreviewTextDbd(false);
        }

        public bool CheckUpdateData()
        {
            // Always returns true.
            return true;
        }

        private void ColorButton_Click(object sender, RoutedEventArgs e)
        {
            // Only Button senders are handled.
            var rtControl = sender as Button;

            if (rtControl != null)
            {
                // The picker opens only when a template or a dashboard entry is selected.
                if (this.viewModel.SelectedTemplate != null || this.viewModel.SelectedObject != null)
                {
                    var rtColorPickerDialog = new ColorPickerDialog();
                    // The picker starts from the button's current background color.
                    ArgbColor currentColor = rtControl.Background.GetArgbColorFromBrush();

                    rtColorPickerDialog.Init(currentColor);

                    DialogPar rtPar = new DialogPar { DialogType = DialogType.HandeledContentDialog, Content = rtColorPickerDialog, Width = 680, Height = 540, CanResize = false, CanMaximize = false };
                    // Blocks on the returned task until the dialog closes, so the rest of the
                    // method runs with the result already known.
                    DialogResult rtResult = this._dialogService.ShowDialogWithResultAsync(rtPar).ConfigureAwait(true).GetAwaiter().GetResult();

                    // Any result other than Ok leaves the model, the button and the preview
                    // unchanged.
                    if (rtResult == DialogResult.Ok)
                    {
                        currentColor = rtColorPickerDialog.GetData();
                        rtControl.Background = currentColor.GetSolidColorBrushFromArgbColor();
                        // The target is chosen by button name. bTextColor and bBackgroundColor
                        // write to SelectedTemplate and refresh the template preview. The other
                        // three write to the selected entry's PresAppearance and refresh the
                        // dashboard preview. Each branch sets a tooltip: a localized label, a line
                        // break, then the color's name.
                        if (rtControl.Name.Equals("bTextColor"))
                        {
                            this.viewModel.SelectedTemplate.ForeColor = currentColor;
                            ToolTipService.SetToolTip(rtControl, "TextColor".GetLocalized() + "\n" + ((SolidColorBrush)rtControl.Background).GetColorName());
                            this.FillPreviewText();
                        }
                        else if (rtControl.Name.Equals("bBackgroundColor"))
                        {
                            this.viewModel.SelectedTemplate.BackColor = currentColor;
                            ToolTipService.SetToolTip(rtControl, "BackgroundColor".GetLocalized() + "\n" + ((SolidColorBrush)rtControl.Background).GetColorName());
                            this.FillPreviewText();
                        }
                        else if (rtControl.Name.Equals("btnBorderColor"))
                        {
                            this.viewModel.SelectedObject.PresAppearance.BorderColor = currentColor;
                            ToolTipService.SetToolTip(rtControl, "BorderColor".GetLocalized() + "\n" + ((SolidColorBrush)rtControl.Background).GetColorName());
                            // The border color is read from the model by the preview, so the model
                            // must be written before this repaint.
                            this.FillPreviewTextDbd();
                        }
                        else if (rtControl.Name.Equals("bTextColorValue"))
                        {
                            this.viewModel.SelectedObject.PresAppearance.ForeColor = currentColor;
                            ToolTipService.SetToolTip(rtControl, "TextColor".GetLocalized() + "\n" + ((SolidColorBrush)rtControl.Background).GetColorName());
                            // The preview reads text and background colors from the button
                            // backgrounds, which were updated above.
                            this.FillPreviewTextDbd();
                        }
                        else if (rtControl.Name.Equals("bBackgroundColorValue"))
                        {
                            this.viewModel.SelectedObject.PresAppearance.BackColor = currentColor;
                            ToolTipService.SetToolTip(rtControl, "BackgroundColor".GetLocalized() + "\n" + ((SolidColorBrush)rtControl.Background).GetColorName());
                            this.FillPreviewTextDbd();
                        }
                    }
                }
            }
        }

        private void CbVAValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxAdv rtControl = sender as ComboBoxAdv;

            // Changes are ignored while no entry is selected. This covers the SelectedIndex = -1
            // resets in Init.
            if ((rtControl != null) && (this.viewModel.SelectedObject != null))
            {
                ComboBoxItemAdv itemed = rtControl.SelectedItem as ComboBoxItemAdv;

                if (itemed != null)
                {
                    // Only items carrying a VAlign in DataContext are written to the entry. The
                    // preview is refreshed either way.
                    if (itemed.DataContext is PresAppearance.VAlign)
                    {
                        PresAppearance.VAlign rtTextVALign = (PresAppearance.VAlign)itemed.DataContext;
                        this.viewModel.SelectedObject.PresAppearance.TextVAlign = rtTextVALign;
                    }

                    this.FillPreviewTextDbd();
                }
            }
        }

        private void CbHAValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxAdv rtControl = sender as ComboBoxAdv;

            if ((rtControl != null) && (this.viewModel.SelectedObject != null))
            {
                // A SelectedIndex of -1 gives no selected item, so nothing is written or
                // repainted.
                if (rtControl.SelectedItem is ComboBoxItemAdv itemed)
                {
                    // Only items carrying an HAlign in DataContext are written to the entry.
                    if (itemed.DataContext is PresAppearance.HAlign)
                    {
                        PresAppearance.HAlign rtTextHAlign = (PresAppearance.HAlign)itemed.DataContext;
                        this.viewModel.SelectedObject.PresAppearance.TextHAlign = rtTextHAlign;
                    }

                    this.FillPreviewTextDbd();
                }
            }
        }

        private void cbFNValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxAdv rtControl = sender as ComboBoxAdv;
            if ((rtControl != null) && (this.viewModel.SelectedObject != null))
            {
                if (rtControl.SelectedItem != null)
                {
                    // The items come from viewModel.AvailableFonts, so they are plain strings.
                    string fontName = rtControl.SelectedItem as string;
                    // Database Dashboard
                    if (this.viewModel.SelectedObject.PresAppearance.FontData == null)
                    {
                        // A missing FontData is created holding only the name. Otherwise the name
                        // goes through viewModel.FontNameValue.
                        this.viewModel.SelectedObject.PresAppearance.FontData = new PresAppearance.WinFontData { Name = fontName };
                    }
                    else
                    {
                        this.viewModel.FontNameValue = fontName;
                    }
                    this.FillPreviewTextDbd();
                }
            }
            else
            {
                // With no entry selected, the combo's selection is cleared.
                this.cbFNValue.SelectedIndex = -1;
            }
        }

        private void cbFSValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxAdv rtControl = sender as ComboBoxAdv;

            if ((rtControl != null) && (this.viewModel.SelectedObject != null))
            {
                if (rtControl.SelectedItem != null)
                {
                    // The item is converted to double and then to float, so an item of 10.5
                    // becomes 10.5f.
                    float fontSize = (float)Convert.ToDouble(rtControl.SelectedItem);

                    // Database Dashboard
                    if (this.viewModel.SelectedObject.PresAppearance.FontData == null)
                    {
                        // FontData is created first, so a FontData exists on the entry before the
                        // size is set through viewModel.FontSizeValue.
                        this.viewModel.SelectedObject.PresAppearance.FontData = new PresAppearance.WinFontData();
                    }

                    if (this.viewModel.SelectedObject.PresAppearance.FontData != null)
                    {
                        this.viewModel.FontSizeValue = fontSize;
                    }
                    this.FillPreviewTextDbd();
                }
            }
            else
            {
                // With no entry selected, the combo's selection is cleared.
                this.cbFSValue.SelectedIndex = -1;
            }
        }

        private void BtnDelValue_Click(object sender, RoutedEventArgs e)
        {
            if (viewModel.SelectedObject == null)
            {
                return;
            }

            // Deletion goes by the selected entry's type, not by object identity.
            EObjectType type = viewModel.SelectedObject.ObjectType;

            // The editing panels are disabled before the search, even when no stored entry
            // matches.
            spPrefix.IsEnabled = spFont1.IsEnabled = spFont2.IsEnabled = spValues.IsEnabled = spBorder.IsEnabled = false;

            // Only the first entry with this type is removed. The break ends the loop right after
            // RemoveAt, before any index shifted by the removal is used.
            for (int i = 0; i < rtStarGenSettings.DefaultDashboardValuesList.Count; i++)
            {
                if (rtStarGenSettings.DefaultDashboardValuesList[i].ObjectType == type)
                {
                    rtStarGenSettings.DefaultDashboardValuesList.RemoveAt(i);

                    tbPrefix.Text = string.Empty;
                    // With five entries before the delete, the counter becomes "(4 / 18)".
                    tbValueCount.Text = $"({rtStarGenSettings.DefaultDashboardValuesList.Count} / {keyValuePairs.Count})";
                    // Rebuilding the buttons unchecks the deleted type.
                    InitNewObjectButtons();
                    this.viewModel.SelectedObject = null;
                    this.FillPreviewTextDbd(true);

                    break;
                }
            }
        }

        private void tbPrefix_LostFocus(object sender, RoutedEventArgs e)
        {
            if (viewModel.SelectedObject != null)
            {
                // The prefix is written only when the text box loses focus, so typed text is not
                // in the entry while the box still has focus.
                viewModel.SelectedObject.Prefix = tbPrefix.Text;
            }
        }

        private void nupdBorder_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            // Nothing is written when no object is selected; otherwise nupdBorder.Value is assumed
            // non-null.
            // The double is truncated toward zero, e.g. 2.7 becomes 2.
            if (viewModel.SelectedObject == null)
            {
                return;
            }
            viewModel.SelectedObject.PresAppearance.BorderThickness = (int)nupdBorder.Value.Value;
            FillPreviewTextDbd();
        }

        /// <summary>
        /// Control freigeben.
        /// </summary>
        public void Dispose()
        {
            // Uses the usual dispose pattern. Finalization is suppressed because the resources
            // have already been released here.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Control freigeben.
        /// </summary>
        /// <param name="pmDisposing">Disposing</param>
        private void Dispose(bool pmDisposing)
        {
            // Later calls return at once, so the handle is disposed only once.
            if (this.rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                // The handle is released only on the Dispose() path, where pmDisposing is true.
                this.rtHandle.Dispose();
            }

            this.rtDisposed = true;
        }

        /// <summary>
        /// Sets all 18 type buttons back to thickness 1, which removes the thickness-4 highlight
        /// that btnControlClick applies.
        /// </summary>
        private void ResetAllBorderThickness()
        {
            btnButton.BorderThickness = new Thickness(1);
            btnLabel.BorderThickness = new Thickness(1);
            btnCombo.BorderThickness = new Thickness(1);
            btnComboTree.BorderThickness = new Thickness(1);
            btnCheckBox.BorderThickness = new Thickness(1);
            btnRadioButton.BorderThickness = new Thickness(1);
            btnCheckedListbox.BorderThickness = new Thickness(1);
            btnListbox.BorderThickness = new Thickness(1);
            btnLanravanToggle.BorderThickness = new Thickness(1);
            btnTextbox.BorderThickness = new Thickness(1);
            btnRichTextbox.BorderThickness = new Thickness(1);
            btnTree.BorderThickness = new Thickness(1);
            btnPictureBox.BorderThickness = new Thickness(1);
            btnCalendar.BorderThickness = new Thickness(1);
            btnMenu.BorderThickness = new Thickness(1);
            btnBrowser.BorderThickness = new Thickness(1);
            btnShape.BorderThickness = new Thickness(1);
            btnDataField.BorderThickness = new Thickness(1);
        }

        private void btnControlClick(object sender, RoutedEventArgs e)
        {
            if (sender is ToggleButton rtToggleButton)
            {
                EObjectType type;
                // Borders are reset before the name is checked, so an unknown sender still clears
                // the old highlight.
                this.ResetAllBorderThickness();

                // The toggle button's Name selects the type. A name not listed ends the handler
                // with nothing selected.
                switch (rtToggleButton.Name)
                {
                    case "btnButton":
                        type = EObjectType.Button;
                        break;
                    case "btnLabel":
                        type = EObjectType.Label;
                        break;
                    case "btnCombo":
                        type = EObjectType.Combo;
                        break;
                    case "btnComboTree":
                        type = EObjectType.ComboTree;
                        break;
                    case "btnCheckBox":
                        type = EObjectType.CheckBox;
                        break;
                    case "btnRadioButton":
                        type = EObjectType.RadiButton;
                        break;
                    case "btnCheckedListbox":
                        type = EObjectType.CheckedListBox;
                        break;
                    case "btnListbox":
                        type = EObjectType.ListBox;
                        break;
                    case "btnLanravanToggle":
                        type = EObjectType.LanravanToggle;
                        break;
                    case "btnTextbox":
                        type = EObjectType.Textbox;
                        break;
                    case "btnRichTextbox":
                        type = EObjectType.RichTextbox;
                        break;
                    case "btnTree":
                        type = EObjectType.Tree;
                        break;
                    case "btnPictureBox":
                        type = EObjectType.PictureBox;
                        break;
                    case "btnCalendar":
                        type = EObjectType.Calendar;
                        break;
                    case "btnMenu":
                        type = EObjectType.Menu;
                        break;
                    case "btnBrowser":
                        type = EObjectType.Browser;
                        break;
                    case "btnShape":
                        type = EObjectType.Shape;
                        break;
                    case "btnDataField":
                        type = EObjectType.DataField;
                        break;
                    default:
                        return;
                }
                // The button is forced to checked even if this click toggled it off, because a
                // clicked type always has an entry.
                rtToggleButton.IsChecked = true;
                // A border thickness of 4 marks the active type.
                rtToggleButton.BorderThickness = new Thickness(4);
                btnDelValue.IsEnabled = true;

                this.selectedToggleButton = rtToggleButton;

                // Prüfe vorhandene Werte
                var value = rtStarGenSettings.DefaultDashboardValuesList.FirstOrDefault(values => values.ObjectType == type);
                // An existing entry of this type, the first one found, is loaded together with its
                // four flags.
                if (value != null)
                {
                    this.viewModel.SelectedObject = value;
                    this.viewModel.VisibleValue = value.IsVisible;
                    this.viewModel.EnabledValue = value.IsEnabled;
                    this.viewModel.PrintableValue = value.IsPrintable;
                    this.viewModel.InvisibleOnPrintingValue = value.IsInvisibleOnPrinting;
                }
                else
                {
                    // A new entry is built from the button name and type and appended right away,
                    // so clicking a type adds it to the settings even without further edits. With
                    // three entries stored, the counter moves to "(4 / 18)".
                    this.viewModel.SelectedObject = new(rtToggleButton.Name, type);
                    rtStarGenSettings.DefaultDashboardValuesList.Add(viewModel.SelectedObject);
                    tbValueCount.Text = $"({rtStarGenSettings.DefaultDashboardValuesList.Count} / {keyValuePairs.Count})";

                    // New entries start visible and enabled, not printable, and not invisible on
                    // printing.
                    this.viewModel.VisibleValue = this.viewModel.EnabledValue = true;
                    this.viewModel.VisibleValue = true;
                    this.viewModel.EnabledValue = true;
                    this.viewModel.PrintableValue = false;
                    this.viewModel.InvisibleOnPrintingValue = false;
                }

                // Setting the value fires nupdBorder_ValueChanged, which writes the same thickness
                // back to the entry and repaints.
                nupdBorder.Value = this.viewModel.SelectedObject.PresAppearance.BorderThickness;
                btnBorderColor.Background = this.viewModel.SelectedObject.PresAppearance.BorderColor.GetSolidColorBrushFromArgbColor();
                // The color buttons are loaded from the entry because FillPreviewTextDbd reads its
                // text and background colors from them.
                bTextColorValue.Background = this.viewModel.SelectedObject.PresAppearance.ForeColor.GetSolidColorBrushFromArgbColor();
                bBackgroundColorValue.Background = this.viewModel.SelectedObject.PresAppearance.BackColor.GetSolidColorBrushFromArgbColor();
                tbPrefix.Text = viewModel.SelectedObject.Prefix;
                btnDelValue.IsEnabled = spPrefix.IsEnabled = spFont1.IsEnabled = spFont2.IsEnabled = spValues.IsEnabled = spBorder.IsEnabled = true;

                // These indices match the insertion order in FillCombos. Each assignment fires the
                // SelectionChanged handler, which writes the same alignment back. An index of -1
                // leaves no selected item, so the handler does nothing.
                switch (viewModel.SelectedObject.PresAppearance.TextHAlign)
                {
                    case PresAppearance.HAlign.None:
                        cbHAValue.SelectedIndex = -1;
                        break;
                    case PresAppearance.HAlign.Left:
                        cbHAValue.SelectedIndex = 0;
                        break;
                    case PresAppearance.HAlign.Centre:
                        cbHAValue.SelectedIndex = 1;
                        break;
                    case PresAppearance.HAlign.Right:
                        cbHAValue.SelectedIndex = 2;
                        break;
                }

                switch (viewModel.SelectedObject.PresAppearance.TextVAlign)
                {
                    case PresAppearance.VAlign.None:
                        cbVAValue.SelectedIndex = -1;
                        break;
                    case PresAppearance.VAlign.Top:
                        cbVAValue.SelectedIndex = 0;
                        break;
                    case PresAppearance.VAlign.Bottom:
                        cbVAValue.SelectedIndex = 1;
                        break;
                    case PresAppearance.VAlign.VCentre:
                        cbVAValue.SelectedIndex = 2;
                        break;
                }
                // Final repaint from the loaded or new entry, without resetting its appearance.
                this.FillPreviewTextDbd(false);
            }
        }
    }
}
