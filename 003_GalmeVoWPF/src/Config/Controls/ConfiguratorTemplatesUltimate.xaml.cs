/*
 * Edits the list of global appearance templates (font, alignment, text and background colour) held
 * in a StarGenSettings object, and shows a live text preview of the selected template. The host
 * supplies the view model with SetViewModel, the settings with SetData and a helper with
 * SetStarHelper, then calls Init, which binds the combo boxes and selects the first template. The
 * template combo's selection handler copies the chosen template into the font, alignment and
 * colour editors. The editor handlers write changes back into the view model's SelectedTemplate
 * and redraw the preview through FillPreviewText. The new and delete buttons change the settings'
 * template list directly and rebind the template combo so it shows the new list.
 */
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using BelveRio.ViewModels;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using static CalvoVia.Controls.PresBaseObj;
using CalvoVia.MetaInfos;
using CalvoVia.Themes;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Media;
using GalmeVo.WPF.Wiring;
using Unity;

namespace GalmeVo.WPF.Config.Controls
{
    /// <summary>
    /// Interaktionslogik für ConfiguratorTemplatesUltimate.xaml
    /// </summary>
    public partial class ConfiguratorTemplatesUltimate : UserControl, IConfiguratorTemplatesUltimate, IDisposable
    {
        #region members

        /// <summary>
        /// Handle released only by Dispose(true); it wraps IntPtr.Zero and does not own a real
        /// resource.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Maps control type names to EObjectType values and is filled once in the constructor; the
        /// key "ComboTree" maps to EObjectType.TreeCombo, not to a value of the same name.
        /// </summary>
        private readonly Dictionary<string, EObjectType> keyValuePairs = new Dictionary<string, EObjectType>();

        /// <summary>
        /// Helper passed in through SetStarHelper and stored for later use.
        /// </summary>
        private StarHelper rtStarHelper;

        /// <summary>
        /// Settings supplied by SetData, whose GlobalAppearanceTemplates list is the data that
        /// every template operation reads and changes in place, so changes reach the caller's
        /// object.
        /// </summary>
        private StarGenSettings rtStarGenSettings;

        /// <summary>
        /// Shared view model that holds SelectedTemplate, SelectedObject, the font lists and
        /// TemplateCount; most handlers dereference it without a null check, so SetViewModel must
        /// run before any event fires.
        /// </summary>
        private ConfiguratorControlMasterDetailViewModel viewModel;

        /// <summary>
        /// Dialog service used to show the new-format and colour-picker dialogs.
        /// </summary>
        private IDialogService _dialogService;

        /// <summary>
        /// Set by the first Dispose call so that later calls do nothing.
        /// </summary>
        private bool rtDisposed;

        private System.Windows.Controls.Primitives.ToggleButton selectedToggleButton;

        #endregion

        public ConfiguratorTemplatesUltimate()
        {
            InitializeComponent();
            // Resolved from the global container while the control is being built, so the
            // container must be configured before this control is created.
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
            // Dictionary.Add throws on a duplicate key, so each name added here must be distinct.
            this.keyValuePairs.Add("Button", EObjectType.Button);
            this.keyValuePairs.Add("Calendar", EObjectType.Calendar);
            this.keyValuePairs.Add("ComboBox", EObjectType.ComboBox);
            this.keyValuePairs.Add("ComboTree", EObjectType.TreeCombo);
            this.keyValuePairs.Add("CheckBox", EObjectType.CheckBox);
            this.keyValuePairs.Add("CheckedListBox", EObjectType.CheckedListBox);
            this.keyValuePairs.Add("DataField", EObjectType.DataField);
            this.keyValuePairs.Add("Label", EObjectType.Label);
            this.keyValuePairs.Add("ListBox", EObjectType.ListBox);
            this.keyValuePairs.Add("Menu", EObjectType.Menu);
            this.keyValuePairs.Add("PictureBox", EObjectType.PictureBox);
            this.keyValuePairs.Add("Shape", EObjectType.Shape);
            this.keyValuePairs.Add("TextBox", EObjectType.TextBox);
            this.keyValuePairs.Add("ToggleButton", EObjectType.ToggleButton);
            this.keyValuePairs.Add("Tree", EObjectType.Tree);
            this.keyValuePairs.Add("RadioButton", EObjectType.RadioButton);
            this.keyValuePairs.Add("RichTextBox", EObjectType.RichTextBox);
            this.keyValuePairs.Add("WebBrowser", EObjectType.WebBrowser);
        }

        /// <inheritdoc />
        public void SetStarHelper(StarHelper pmStarHelper)
        {
            // Stored only; nothing else in this control reads it.
            this.rtStarHelper = pmStarHelper;
        }

        /// <inheritdoc />
        public void UpdateData(Action<StarGenSettings> afterUpdateAction)
        {
            // Runs the configurator refresh before the callback, so the caller receives the
            // settings after that step.
            this.UpdateConfigurator();

            // Passes the same settings instance that SetData stored, not a copy; the callback
            // throws if afterUpdateAction is null.
            afterUpdateAction.Invoke(this.rtStarGenSettings);
        }

        /// <inheritdoc />
        public void UpdateDataTileControl()
        {
        }

        /// <inheritdoc />
        public void SetData(StarGenSettings starGenSettings)
        {
            // Must be called after SetViewModel, because the next line clears the view model's
            // font list.
            this.rtStarGenSettings = starGenSettings;
            // Clears the old list so that calling SetData again does not add the same font names
            // twice.
            this.viewModel.AvailableFonts.Clear();

            // A null font-name list leaves AvailableFonts empty instead of throwing.
            if (this.rtStarGenSettings.AvailableFontNames != null)
            {
                foreach (var fontName in this.rtStarGenSettings.AvailableFontNames)
                {
                    this.viewModel.AvailableFonts.Add(fontName);
                }
            }

            // Detaches the font combo from the list; Init binds it to AvailableFonts again, so
            // Init must follow SetData.
            this.cbFontName.ItemsSource = null;
        }

        /// <inheritdoc />
        public void SetViewModel(ConfiguratorControlMasterDetailViewModel _viewModel)
        {
            this.viewModel = _viewModel;
        }

        /// <inheritdoc />
        public void Init()
        {
            // FillConfigurator has an empty body, so only FillCombos and the bindings below change
            // the UI.
            this.FillConfigurator();

            this.FillCombos();

            // The null-conditional leaves the font combos unbound when no view model is set, but
            // later lines in Init dereference viewModel without a check.
            this.cbFontSize.ItemsSource = this.viewModel?.AvailableFontSizes;
            this.cbFontName.ItemsSource = this.viewModel?.AvailableFonts;

            // Creates an empty list when the settings have none, so the template combo and the add
            // and delete buttons always have a list to work on.
            if (this.rtStarGenSettings.GlobalAppearanceTemplates == null)
            {
                this.rtStarGenSettings.GlobalAppearanceTemplates = new List<PresAppearance>();
            }

            this.cmbTemplate.ItemsSource = this.rtStarGenSettings.GlobalAppearanceTemplates;

            // Removing the handler before adding it keeps one subscription even when Init runs
            // more than once.
            this.cmbTemplate.SelectionChanged -= CmbTemplate_SelectionChanged;
            this.cmbTemplate.SelectionChanged += CmbTemplate_SelectionChanged;
            // Clears the selection first, so that selecting index 0 afterwards counts as a new
            // selection and loads the first template into the editors.
            this.cmbTemplate.SelectedIndex = -1;

            if (this.rtStarGenSettings.GlobalAppearanceTemplates.Count > 0)
            {
                this.cmbTemplate.SelectedIndex = 0;
            }
            // The editing panels and the delete button are enabled only while a template is
            // selected; with an empty list all three stay disabled.
            this.spTemplate1.IsEnabled = this.spTemplate2.IsEnabled = this.BtnDelFormat.IsEnabled = this.viewModel?.SelectedTemplate != null;

            // Publishes the number of templates; the new and delete handlers update it again after
            // they change the list.
            this.viewModel.TemplateCount = this.rtStarGenSettings.GlobalAppearanceTemplates.Count;
            // Returns at once if no template is selected.
            FillPreviewText();
        }

        public void FillComboBoxWithThemeItems(ComboBoxAdv pmComboBox, List<LanravanThemeItem> pmLThemes, string pmSelThemeId, bool pmShowInitItem = true)
        {
            // Replaces the combo's contents each time it is called.
            if (pmComboBox.Items != null)
            {
                pmComboBox.Items.Clear();

                // The "----" placeholder is added first and preselected, so it stays selected when
                // no theme matches pmSelThemeId.
                if (pmShowInitItem)
                {
                    var noneItem = new ComboBoxItemAdv { Content = "----", IsSelected = true };
                    pmComboBox.Items.Add(noneItem);
                    pmComboBox.SelectedItem = noneItem;
                }

                // Each item keeps its theme in DataContext, so a caller can read the theme from
                // the selected item.
                foreach (var theme in pmLThemes)
                {
                    var newItem = new ComboBoxItemAdv { DataContext = theme, Content = theme.Caption };
                    pmComboBox.Items.Add(newItem);

                    // A null pmSelThemeId matches nothing; if several themes share the id, the
                    // last one wins because each match replaces SelectedItem.
                    if (pmSelThemeId != null && theme.ResourceID.Equals(pmSelThemeId))
                    {
                        newItem.IsSelected = true;
                        pmComboBox.SelectedItem = newItem;
                    }
                }
            }
        }

        /// <summary>
        /// Has an empty body; it is async void, so callers cannot await it or catch its exceptions.
        /// </summary>
        private async void FillConfigurator()
        {
        }

        private void FillCombos()
        {
            // Clears both combos before filling them, so repeated calls do not add the same
            // entries twice.
            this.cbVerticalAlignment.Items.Clear();
            this.cbHorizontalAlignment.Items.Clear();

            // The -=/+= pair keeps one subscription on each alignment combo, however often
            // FillCombos runs.
            this.cbHorizontalAlignment.SelectionChanged -= this.CbHorizontalAlignment_OnSelectionChanged;
            this.cbHorizontalAlignment.SelectionChanged += this.CbHorizontalAlignment_OnSelectionChanged;

            this.cbVerticalAlignment.SelectionChanged -= this.CbVerticalAlignment_OnSelectionChanged;
            this.cbVerticalAlignment.SelectionChanged += this.CbVerticalAlignment_OnSelectionChanged;

            // The order sets the item indexes: Bottom/Right at 0, Center at 1, Block at 2, which
            // CmbTemplate_SelectionChanged relies on. Top and Left get no item.
            this.AddOneActionType(PresAppearance.VAlign.Bottom);
            this.AddOneActionType(PresAppearance.VAlign.Center);
            this.AddOneActionType(PresAppearance.VAlign.Block);

            this.AddOneActionType(PresAppearance.HAlign.Right);
            this.AddOneActionType(PresAppearance.HAlign.Center);
            this.AddOneActionType(PresAppearance.HAlign.Block);
        }


        /// <summary>
        /// Adds the type of the one action.
        /// </summary>
        /// <param name="type">The type.</param>
        private void AddOneActionType(PresAppearance.VAlign type)
        {
            // Builds a caption from the enum's first name, localizes it and capitalizes the first
            // letter, e.g. "center" becomes "Center"; the localized text must not be empty, since
            // caption[0] is read.
            var caption = CalvoVia.Functions.EnumUtils.FirstName(type);
            caption = caption.GetLocalized();

            caption = char.ToUpper(caption[0]) + caption.Substring(1);
            // Stores the enum value in DataContext so the vertical selection handler can read it
            // back.
            var newItem = new ComboBoxItemAdv { DataContext = type, Content = caption };
            this.cbVerticalAlignment.Items.Add(newItem);
        }
        private void AddOneActionType(PresAppearance.HAlign type)
        {
            // Same caption rule as the vertical overload: localize, then uppercase the first
            // character.
            var caption = CalvoVia.Functions.EnumUtils.FirstName(type);
            caption = caption.GetLocalized();

            caption = char.ToUpper(caption[0]) + caption.Substring(1);
            // Stores the enum value in DataContext so the horizontal selection handler can read it
            // back.
            var newItem = new ComboBoxItemAdv { DataContext = type, Content = caption };
            this.cbHorizontalAlignment.Items.Add(newItem);
        }

        /// <summary>
        /// Has an empty body; UpdateData calls it before handing the settings to its callback.
        /// </summary>
        private void UpdateConfigurator()
        {
        }

        /// <summary>
        /// Has an empty body, so a click changes nothing.
        /// </summary>
        private void RemoveGlobalTemplate_Click(object pmSender, System.Windows.RoutedEventArgs pmE)
        {
        }

        /// <summary>
        /// Copies the selected template's style onto the preview text box; it is called after every
        /// edit so the preview follows the template.
        /// </summary>
        private void FillPreviewText()
        {
            // With no selected template the preview keeps its last style.
            if (this.viewModel.SelectedTemplate == null)
                return;

            // Reads FontData without a null check, so the selected template needs font data by the
            // time the preview is drawn.
            this.tbPreview.FontStyle = this.viewModel.SelectedTemplate.FontData.Italic ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;
            this.tbPreview.FontWeight = this.viewModel.SelectedTemplate.FontData.Bold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
            this.tbPreview.TextDecorations = this.viewModel.SelectedTemplate.FontData.Underline ? System.Windows.TextDecorations.Underline : null;

            // Maps the template's horizontal alignment onto the preview's content alignment;
            // values with no case leave the last alignment unchanged.
            switch (this.viewModel.SelectedTemplate.TextHAlign)
            {
                case PresAppearance.HAlign.Left:
                    this.tbPreview.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                    break;

                case PresAppearance.HAlign.Right:
                    this.tbPreview.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
                    break;

                case PresAppearance.HAlign.Center:
                    this.tbPreview.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                    break;

                case PresAppearance.HAlign.Block:
                    this.tbPreview.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
                    break;
            }

            // Maps the vertical alignment the same way; values with no case leave the last
            // alignment unchanged.
            switch (this.viewModel.SelectedTemplate.TextVAlign)
            {
                case PresAppearance.VAlign.Top:
                    this.tbPreview.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                    break;

                case PresAppearance.VAlign.Bottom:
                    this.tbPreview.VerticalContentAlignment = System.Windows.VerticalAlignment.Bottom;
                    break;

                case PresAppearance.VAlign.Center:
                    this.tbPreview.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                    break;

                case PresAppearance.VAlign.Block:
                    this.tbPreview.VerticalContentAlignment = System.Windows.VerticalAlignment.Bottom;
                    break;
            }

            // An empty or null font name falls back to Arial, so the preview always has a font
            // family.
            if (!string.IsNullOrEmpty(this.viewModel.SelectedTemplate.FontData.Name))
            {
                this.tbPreview.FontFamily = new System.Windows.Media.FontFamily(this.viewModel.SelectedTemplate.FontData.Name);
            }
            else
            {
                this.tbPreview.FontFamily = new System.Windows.Media.FontFamily("Arial");
            }

            // WPF measures FontSize in device-independent pixels of 1/96 inch, so points are
            // multiplied by 96/72; a 12 pt template shows at 16.
            if (this.viewModel.SelectedTemplate.FontData.SizeInPoints > 0)
            {
                this.tbPreview.FontSize = this.viewModel.SelectedTemplate.FontData.SizeInPoints * 1.3333333333333333;
            }
            else
            {
                // Zero or negative sizes fall back to 16 × 0.666666666, about 10.67.
                this.tbPreview.FontSize = 16d * 0.666666666f;
            }

            // Colours are taken from the two colour buttons, not from the template, so the buttons
            // must already show the template's colours.
            this.tbPreview.Background = this.bBackgroundColor.Background;
            this.tbPreview.Foreground = this.bTextColor.Background;
        }

        private void toggle_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Redraws the preview after a toggle click.
            this.FillPreviewText();
        }

        /// <inheritdoc />
        public bool CheckUpdateData()
        {
            // Always reports the data as valid.
            return true;
        }

        /// <summary>
        /// Handles the Click event of the BtnNewFormat control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void BtnNewFormat_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Suggests a name one past the current count, e.g. with two templates the default is
            // "TFormat3"; the dialog lets the user change it.
            string newFormatName = $"TFormat{this.rtStarGenSettings.GlobalAppearanceTemplates.Count + 1}";

            var confDialog = new SimpleAddOrRename("NewFormatTooltip");
            // Collects the existing template keys and passes them to the dialog with the default
            // name.
            List<string> sList = [];
            foreach (PresAppearance presAppearance in this.rtStarGenSettings.GlobalAppearanceTemplates)
            {
                sList.Add(presAppearance.AppKey);
            }

            confDialog.Init(newFormatName, true, null);
            confDialog.SetData(sList, -1);

            // Blocks on the asynchronous dialog until it returns a result, so the handler
            // continues only after the dialog closes.
            var rtResult = this._dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = confDialog,
                DialogType = DialogType.OkCancel,
                IsOkButtonDefault = true,
                CanDownSize = false,
                CanMaximize = false,
                Width = 450,
                Height = 200,
                CanExecuteOkFunc = confDialog.CanExecuteOkFunc
            }
            ).ConfigureAwait(true).GetAwaiter().GetResult();

            if (rtResult == DialogResult.Ok)
            {
                newFormatName = confDialog.GetData();
                // A fresh template is the default; isGlobal marks it as a global template.
                PresAppearance newTemplate = new PresAppearance
                {
                    AppKey = newFormatName,
                    BackColor = new ArgbColor(0, 0, 0, 0, true),
                    ForeColor = new ArgbColor(0, 0, 0),
                    isGlobal = true
                };

                // When cloning is requested, the first template whose key equals CloneName is
                // deep-copied through ProtobufHelper and renamed; if none matches, the fresh
                // default template is added instead.
                if (confDialog.DoClonePlanner && !string.IsNullOrEmpty(confDialog.CloneName))
                {
                    foreach (PresAppearance presAppearance in this.rtStarGenSettings.GlobalAppearanceTemplates)
                    {
                        if (presAppearance.AppKey.Equals(confDialog.CloneName))
                        {
                            newTemplate = ProtobufHelper.Clone<PresAppearance>(presAppearance);
                            newTemplate.AppKey = newFormatName;
                            break;
                        }
                    }
                }

                // The list is a plain List, which sends no change notifications, so the combo is
                // unbound and bound again to show the added item.
                this.cmbTemplate.ItemsSource = null;
                this.rtStarGenSettings.GlobalAppearanceTemplates.Add(newTemplate);
                this.cmbTemplate.ItemsSource = this.rtStarGenSettings.GlobalAppearanceTemplates;
                // Selects the last item, which is the new template, e.g. with three templates
                // index 2; this raises the selection handler and loads it into the editors.
                this.cmbTemplate.SelectedIndex = this.rtStarGenSettings.GlobalAppearanceTemplates.Count - 1;
                // Keeps TemplateCount in step with the list after the add.
                this.viewModel.TemplateCount = this.rtStarGenSettings.GlobalAppearanceTemplates.Count;
            }
        }

        /// <summary>
        /// Handles the Click event of the BtnDelFormat control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void BtnDelFormat_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Removes the selected template from the settings' list; if nothing is selected,
            // Remove finds nothing and the list stays as it was.
            this.rtStarGenSettings.GlobalAppearanceTemplates.Remove(this.viewModel.SelectedTemplate);
            this.viewModel.SelectedTemplate = null;

            // Disables editing until the reselection below picks a template again.
            this.BtnDelFormat.IsEnabled = this.spTemplate1.IsEnabled = this.spTemplate2.IsEnabled = false;
            // The handler is detached while the combo is bound again, so the rebind does not push
            // a selection into the view model.
            this.cmbTemplate.SelectionChanged -= CmbTemplate_SelectionChanged;
            this.cmbTemplate.ItemsSource = null;
            this.cmbTemplate.ItemsSource = this.rtStarGenSettings.GlobalAppearanceTemplates;
            // Attached again before selecting index 0, so the first remaining template is loaded
            // into the editors through the handler.
            this.cmbTemplate.SelectionChanged += CmbTemplate_SelectionChanged;
            this.cmbTemplate.SelectedIndex = 0;
            // Keeps TemplateCount in step with the list after the removal.
            this.viewModel.TemplateCount = this.rtStarGenSettings.GlobalAppearanceTemplates.Count;
        }

        /// <summary>
        /// Handles the SelectionChanged event of the CmbTemplate control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs" /> instance containing the event data.</param>
        private void CmbTemplate_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Runs only for a ComboBoxAdv sender; otherwise only the enable state at the end is
            // updated.
            ComboBoxAdv cb = sender as ComboBoxAdv;

            if (cb != null)
            {
                // SelectedValue becomes the view model's SelectedTemplate, or null when it is not
                // a PresAppearance.
                this.viewModel.SelectedTemplate = cb.SelectedValue as PresAppearance;

                if (this.viewModel.SelectedTemplate != null)
                {
                    // Shows the template's font name and size in the font combos.
                    this.cbFontName.SelectedValue = this.viewModel.SelectedTemplate.FontData.Name;
                    this.cbFontSize.SelectedValue = this.viewModel.SelectedTemplate.FontData.SizeInPoints;
                    #region Proper update
                    this.cbFontName.DefaultText = this.cbFontName.DefaultText;
                    #endregion

                    // Index 0 to 2 matches the order FillCombos adds Right, Center and Block; Left
                    // has no item, so -1 clears the selection. A new index raises the horizontal
                    // handler, which writes the same value back to the template.
                    switch (this.viewModel.SelectedTemplate.TextHAlign)
                    {
                        case PresAppearance.HAlign.Left:
                            this.cbHorizontalAlignment.SelectedIndex = -1;
                            break;

                        case PresAppearance.HAlign.Right:
                            this.cbHorizontalAlignment.SelectedIndex = 0;
                            break;

                        case PresAppearance.HAlign.Center:
                            this.cbHorizontalAlignment.SelectedIndex = 1;
                            break;

                        case PresAppearance.HAlign.Block:
                            this.cbHorizontalAlignment.SelectedIndex = 2;
                            break;
                    }

                    // Same index mapping for vertical alignment: Bottom 0, Center 1, Block 2, and
                    // Top has no item, so -1.
                    switch (this.viewModel.SelectedTemplate.TextVAlign)
                    {
                        case PresAppearance.VAlign.Top:
                            this.cbVerticalAlignment.SelectedIndex = -1;
                            break;

                        case PresAppearance.VAlign.Bottom:
                            this.cbVerticalAlignment.SelectedIndex = 0;
                            break;

                        case PresAppearance.VAlign.Center:
                            this.cbVerticalAlignment.SelectedIndex = 1;
                            break;

                        case PresAppearance.VAlign.Block:
                            this.cbVerticalAlignment.SelectedIndex = 2;
                            break;
                    }

                    // Colours the buttons from the template, because FillPreviewText reads the
                    // preview colours from these buttons.
                    this.bTextColor.Background = this.viewModel.SelectedTemplate.ForeColor.GetSolidColorBrushFromArgbColor();
                    this.bBackgroundColor.Background = this.viewModel.SelectedTemplate.BackColor.GetSolidColorBrushFromArgbColor();

                    // Each tooltip holds a localized label, a line break and the colour's name.
                    ToolTipService.SetToolTip(this.bTextColor, "TextColor".GetLocalized() + "\n" + StyleHelper.GetColorName(this.bTextColor.Background as SolidColorBrush));
                    ToolTipService.SetToolTip(this.bBackgroundColor, "BackgroundColor".GetLocalized() + "\n" + StyleHelper.GetColorName(this.bBackgroundColor.Background as SolidColorBrush));
                }
                else
                {
                    // With no template, the editors are cleared and the background button is set
                    // to transparent.
                    this.cbFontName.SelectedValue = null;
                    this.cbFontSize.SelectedValue = null;
                    this.cbHorizontalAlignment.SelectedValue = null;
                    this.cbVerticalAlignment.SelectedValue = null;
                    this.bBackgroundColor.Background = Brushes.Transparent;
                    this.bTextColor.Foreground = Brushes.Black;
                }

                // Redraws the preview after the editors are loaded.
                this.FillPreviewText();
            }

            // Enables editing only while a template is selected.
            this.BtnDelFormat.IsEnabled = this.spTemplate1.IsEnabled = this.spTemplate2.IsEnabled = this.viewModel?.SelectedTemplate != null;
        }

        private void CbHorizontalAlignment_OnSelectionChanged(object pmSender, SelectionChangedEventArgs pmE)
        {
            ComboBoxAdv cb = pmSender as ComboBoxAdv;

            if (cb != null)
            {
                if (this.viewModel.SelectedTemplate != null)
                {
                    // Writes back only when the item carries an HAlign; the preview is redrawn
                    // even when no template is selected.
                    if (cb.SelectedItem is ComboBoxItemAdv item && item.DataContext is PresAppearance.HAlign)
                    {
                        this.viewModel.SelectedTemplate.TextHAlign = (PresAppearance.HAlign)item.DataContext;
                    }
                }

                this.FillPreviewText();
            }
        }

        private void CbVerticalAlignment_OnSelectionChanged(object pmSender, SelectionChangedEventArgs pmE)
        {
            ComboBoxAdv cb = pmSender as ComboBoxAdv;

            if (cb != null)
            {
                if (this.viewModel.SelectedTemplate != null)
                {
                    // The preview is redrawn only when a template is selected and the new item is
                    // a ComboBoxItemAdv.
                    if (cb.SelectedItem is ComboBoxItemAdv item)
                    {
                        if (item.DataContext is PresAppearance.VAlign)
                        {
                            this.viewModel.SelectedTemplate.TextVAlign = (PresAppearance.VAlign)item.DataContext;
                        }

                        this.FillPreviewText();
                    }
                }
            }
        }

        private void cbFontName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxAdv cb = sender as ComboBoxAdv;

            // With no selected template, the else branch clears the font selection, so a font
            // cannot be picked without a template.
            if (cb != null && this.viewModel.SelectedTemplate != null)
            {
                if (cb.SelectedItem != null)
                {
                    var fontName = cb.SelectedItem as string;

                    // A template without font data gets new font data holding the picked name;
                    // otherwise the name goes through the view model's FontName.
                    if (this.viewModel.SelectedTemplate.FontData == null)
                    {
                        this.viewModel.SelectedTemplate.FontData = new PresAppearance.WinFontData() { Name = fontName };
                    }
                    else
                    {
                        this.viewModel.FontName = fontName;
                    }
                    this.FillPreviewText();
                }
            }
            else
            {
                this.cbFontName.SelectedIndex = -1;
            }
        }

        private void CbFontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxAdv cb = sender as ComboBoxAdv;

            if (cb != null && this.viewModel.SelectedTemplate != null)
            {
                if (cb.SelectedItem != null)
                {
                    float fontSize;
                    fontSize = (float)Convert.ToDouble(cb.SelectedItem);

                    // Creates empty font data when it is missing, so the size has font data to go
                    // with it.
                    if (this.viewModel.SelectedTemplate.FontData == null)
                    {
                        this.viewModel.SelectedTemplate.FontData = new PresAppearance.WinFontData();
                    }

                    if (this.viewModel.SelectedTemplate.FontData != null)
                    {
                        // The size goes through the view model's FontSize, not directly into the
                        // template.
                        this.viewModel.FontSize = fontSize;
                    }

                    this.FillPreviewText();
                }
            }
            else
            {
                // With no selected template the size selection is cleared.
                this.cbFontSize.SelectedIndex = -1;
            }
        }


        private void CbVAValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxAdv cb = sender as ComboBoxAdv;

            // Works on the view model's SelectedObject, not on the selected template.
            if (cb != null && this.viewModel.SelectedObject != null)
            {
                if (cb.SelectedItem is ComboBoxItemAdv item && item.DataContext is PresAppearance.VAlign)
                {
                    // Sets the vertical alignment of the selected object's own appearance.
                    this.viewModel.SelectedObject.PresAppearance.TextVAlign = (PresAppearance.VAlign)item.DataContext;
                }
            }
        }

        private void ColorButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Button button = sender as Button;

            if (button != null)
            {
                // The picker opens when either a template or an object is selected.
                if (this.viewModel.SelectedTemplate != null ||
                    this.viewModel.SelectedObject != null)
                {
                    ColorPickerDialog colDialog = new ColorPickerDialog();

                    // Starts the picker at the button's current colour.
                    ArgbColor currColor = button.Background.GetArgbColorFromBrush();
                    colDialog.Init(currColor);

                    // Blocks until the colour dialog closes; only Ok applies the colour.
                    if (_dialogService.ShowDialogWithResultAsync(new DialogPar
                    {
                        DialogType = DialogType.OkCancel,
                        Content = colDialog,
                        Width = 680,
                        Height = 540,
                        CanResize = false,
                        CanMaximize = false
                    }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok)
                    {
                        currColor = colDialog.GetData();
                        // The button is repainted before the template changes, so FillPreviewText
                        // reads the new colour from it.
                        button.Background = currColor.GetSolidColorBrushFromArgbColor();

                        // The button's Name chooses which template colour is changed; any other
                        // name only repaints the button.
                        if (button.Name.Equals("bTextColor"))
                        {
                            this.viewModel.SelectedTemplate.ForeColor = currColor;
                            ToolTipService.SetToolTip(button, "TextColor".GetLocalized() + "\n" + StyleHelper.GetColorName(button.Background as SolidColorBrush));
                            this.FillPreviewText();
                        }
                        else if (button.Name.Equals("bBackgroundColor"))
                        {
                            this.viewModel.SelectedTemplate.BackColor = currColor;
                            ToolTipService.SetToolTip(button, "BackgroundColor".GetLocalized() + "\n" + StyleHelper.GetColorName(button.Background as System.Windows.Media.SolidColorBrush));
                            this.FillPreviewText();
                        }
                    }
                }
            }
        }

        #region IDisposable interface
        public void Dispose()
        {
            // SuppressFinalize stops the runtime from calling a finalizer after the object has
            // been disposed here.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // Makes repeated Dispose calls do nothing.
            if (this.rtDisposed)
                return;

            if (pmDisposing)
            {
                // The handle is released only on the explicit Dispose path, not during
                // finalization.
                this.rtHandle.Dispose();
            }

            this.rtDisposed = true;
        }
        #endregion
    }  
}
