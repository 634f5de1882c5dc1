/*
 * Edits the font, colours and alignment of appearance templates held in a view model. The
 * constructor resolves the connector and dialog service from the static container, loads the font
 * list from the connector's settings, fills the alignment combos and selects the first template.
 * Bindings go through the view model, whose properties read and write the selected PresAppearance
 * directly. Selecting a template raises change notifications and sets the alignment combo indexes.
 * Alignment combo changes and colour dialog results write back into that same template object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using BelveRio.MVVM;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.Controls.Table;
using Syncfusion.Windows.Tools.Controls;
using Unity;


namespace GalmeVo.WPF.CommonControls.UltimateDesigner.TabMenuItems
{
    /// <summary>
    /// Interaction logic for TemplateFormate.xaml
    /// </summary>
    public partial class TemplateFormate
    {
        /// <summary>
        /// Resolved once in the constructor; the dialog service is used by the colour button
        /// handler.
        /// </summary>
        readonly IWcfConnector _wcfConnector;
        readonly IDialogService _dialogService;
        readonly ViewModelTemplate viewmodel;
        private PresTableDef tableDef;
        public PresTableDef TableDef
        {
            set
            {
                this.tableDef = value;
            }
            get
            {
                return tableDef;
            }
        }

        public TemplateFormate()
        {
            InitializeComponent();
            _wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
            cbFontName.KeyDown += KeyDownInControl;
            cbFontSize.KeyDown += KeyDownInControl;

            viewmodel = new ViewModelTemplate(this);
            // When the settings give no font names, AvailableFonts stays empty and the font combo
            // shows nothing.
            if (_wcfConnector.StarGenSettings.AvailableFontNames != null)
            {
                foreach (string entry in _wcfConnector.StarGenSettings.AvailableFontNames)
                    viewmodel.AvailableFonts.Add(entry);
            }

            DataContext = viewmodel;
            // The fonts are added before the lists are handed over, because List<T> raises no
            // change notifications and later additions would not appear in the combo.
            cbFontName.ItemsSource = viewmodel.AvailableFonts;
            cbFontSize.ItemsSource = viewmodel.AvailableFontSizes;
            // Must run before SelectedTemplate is assigned below: the setter selects alignment
            // items by index 0 to 2, and those items exist only after FillCombos has added them.
            FillCombos();
            cmbTemplates.ItemsSource = this.viewmodel.liste;
            cmbTemplates.SelectedIndex = 0;
            // The view model constructor always adds two templates, so liste[0] exists; assigning
            // it runs the setter, which pushes the template's fonts, colours and alignment into
            // the controls.
            viewmodel.SelectedTemplate = viewmodel.liste[0];
            spTemplate.IsEnabled = viewmodel.SelectedTemplate != null;
        }

        void KeyDownInControl(object sender, System.Windows.Input.KeyEventArgs e)
        {
            GalmeVo.WPF.StaticHelpers.StarNavigationUtilities.KeyDownInControl(sender, e);
        }


        /// <summary>
        /// Insertion order fixes the indexes: Top, Center and Bottom become 0, 1 and 2 in the
        /// vertical combo, and Left, Center and Right become 0, 1 and 2 in the horizontal combo.
        /// These must match the index mapping in the SelectedTemplate setter, or a template would
        /// show the wrong alignment.
        /// </summary>
        private void FillCombos()
        {
            AddOneActionType(PresAppearance.VAlign.Top);
            AddOneActionType(PresAppearance.VAlign.Center);
            AddOneActionType(PresAppearance.VAlign.Bottom);
            AddOneActionType(PresAppearance.HAlign.Left);
            AddOneActionType(PresAppearance.HAlign.Center);
            AddOneActionType(PresAppearance.HAlign.Right);
        }

        private void AddOneActionType(PresAppearance.VAlign type)
        {
            // The label is the enum's first name, localized, with its first character upper-cased;
            // a localized "center" would show as "Center".
            var typename = CalvoVia.Functions.EnumUtils.FirstName(type);
            typename = typename.GetLocalized();
            typename = char.ToUpper(typename[0]) + typename.Substring(1);
            ComboBoxItemAdv item = new ComboBoxItemAdv();
            item.DataContext = type;
            item.Content = typename;
            cbVerticalAlignment.Items.Add(item);
        }

        private void AddOneActionType(PresAppearance.HAlign type)
        {
            var typename = CalvoVia.Functions.EnumUtils.FirstName(type);
            typename = typename.GetLocalized();
            typename = char.ToUpper(typename[0]) + typename.Substring(1);
            var item = new ComboBoxItemAdv();
            item.DataContext = type;
            item.Content = typename;
            cbHorizontalAlignment.Items.Add(item);
        }

        /// <summary>
        /// Opens a colour picker that starts from the button's current background. On Ok, the
        /// button's Name decides the target: "bTextColor" sets the foreground and
        /// "bBackgroundColor" sets the background. With any other name the picked colour is
        /// discarded.
        /// </summary>
        private void ColorButton_Click(object pmSender, RoutedEventArgs pmEventArgs)
        {

            if (pmSender is Button colorButton)
            {
                ColorPickerDialog colorPicker = new ColorPickerDialog();

                colorPicker.Init(StyleHelper.GetArgbColorFromBrush((SolidColorBrush)colorButton.Background));

                // The async dialog is waited on synchronously, so the handler continues only after
                // the dialog has closed.
                var result = _dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    DialogType = DialogType.Default,
                    Content = colorPicker,
                    Width = 680,
                    Height = 540,
                    CanResize = false,
                    CanMaximize = false,
                }).ConfigureAwait(true).GetAwaiter().GetResult();

                if (result == DialogResult.Ok)
                {
                    ArgbColor newColor = colorPicker.GetData();

                    if (colorButton.Name.Equals("bTextColor"))
                    {
                        viewmodel.AppearanceForeColor = newColor;
                    }
                    else if (colorButton.Name.Equals("bBackgroundColor"))
                    {
                        viewmodel.AppearanceBackColor = newColor;
                    }
                }
            }
        }

        private void BtnNewFormat_Click(object sender, RoutedEventArgs e) { }

        private void BtnRenameFormat_Click(object sender, RoutedEventArgs e) { }

        private void BtnDelFormat_Click(object sender, RoutedEventArgs e) { }



        /// <summary>
        /// Writes the chosen HAlign into the selected template. When the SelectedTemplate setter
        /// changes the index, this also fires and writes the same value back. An index of -1 leaves
        /// SelectedItem null, so nothing is written.
        /// </summary>
        private void CbHorizontalAlignment_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBoxAdv comboBox)
            {
                if (viewmodel.SelectedTemplate != null)
                {
                    if (comboBox.SelectedItem is ComboBoxItemAdv comboBoxItem)
                    {
                        var data = comboBoxItem.DataContext;
                        if (data is PresAppearance.HAlign action)
                        {
                            viewmodel.SelectedTemplate.TextHAlign = action;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like the horizontal handler, but for VAlign. A template whose alignment maps to
        /// index -1 keeps its current value.
        /// </summary>
        private void CbVerticalAlignment_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBoxAdv comboBox)
            {
                if (viewmodel.SelectedTemplate != null)
                {
                    if (comboBox.SelectedItem is ComboBoxItemAdv comboBoxItem)
                    {
                        var data = comboBoxItem.DataContext;
                        if (data is PresAppearance.VAlign action)
                        {
                            viewmodel.SelectedTemplate.TextVAlign = action;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Holds the template list and exposes the selected template's font and colour values as
        /// bindable properties. It keeps a reference to the form so the SelectedTemplate setter can
        /// set the alignment combos directly.
        /// </summary>
        public class ViewModelTemplate : ViewModelBase
        {
            readonly TemplateFormate templateFormate;

            public List<PresAppearance> liste
            {
                get;
                set;
            }
            public bool AnyTemplateSelected { get; set; }

            public List<string> AvailableFonts { get; set; }

            public List<float> AvailableFontSizes { get; set; }

            private PresAppearance selectedTemplate;
            /// <summary>
            /// The setter maps alignment to a combo index: None gives -1 (no selection), Left or
            /// Top gives 0, Center gives 1, and Right or Bottom gives 2. Any other value leaves
            /// that combo's index unchanged.
            /// </summary>
            public PresAppearance SelectedTemplate
            {
                get { return this.selectedTemplate; }
                set
                {
                    this.selectedTemplate = value;

                    // These property names are raised so that bindings re-read the font values
                    // from the newly selected template.
                    OnPropertyChanged("FontName");
                    OnPropertyChanged("FontSize");
                    OnPropertyChanged("Bold");
                    OnPropertyChanged("Italic");
                    OnPropertyChanged("Underline");
                    // The brushes are rebuilt here because ForeColor and BackColor are plain
                    // auto-properties that change only when this setter or the Appearance colour
                    // setters assign them.
                    ForeColor = StyleHelper.GetSolidColorBrushFromArgbColor(SelectedTemplate.ForeColor);
                    BackColor = StyleHelper.GetSolidColorBrushFromArgbColor(SelectedTemplate.BackColor);
                    OnPropertyChanged("ForeColor");
                    OnPropertyChanged("BackColor");

                    switch (SelectedTemplate.TextHAlign)
                    {
                        case PresAppearance.HAlign.None:
                            templateFormate.cbHorizontalAlignment.SelectedIndex = -1;
                            break;
                        case PresAppearance.HAlign.Left:
                            templateFormate.cbHorizontalAlignment.SelectedIndex = 0;
                            break;
                        case PresAppearance.HAlign.Center:
                            templateFormate.cbHorizontalAlignment.SelectedIndex = 1;
                            break;
                        case PresAppearance.HAlign.Right:
                            templateFormate.cbHorizontalAlignment.SelectedIndex = 2;
                            break;
                    }

                    switch (SelectedTemplate.TextVAlign)
                    {
                        case PresAppearance.VAlign.None:
                            templateFormate.cbVerticalAlignment.SelectedIndex = -1;
                            break;
                        case PresAppearance.VAlign.Top:
                            templateFormate.cbVerticalAlignment.SelectedIndex = 0;
                            break;
                        case PresAppearance.VAlign.Center:
                            templateFormate.cbVerticalAlignment.SelectedIndex = 1;
                            break;
                        case PresAppearance.VAlign.Bottom:
                            templateFormate.cbVerticalAlignment.SelectedIndex = 2;
                            break;
                    }
                }
            }

            /// <summary>
            /// The getter falls back to an empty string when no template is selected, while the
            /// setter writes into the selected template's FontData.
            /// </summary>
            public string FontName
            {
                get
                {
                    if (SelectedTemplate == null)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return SelectedTemplate.FontData.Name;
                    }
                }
                set
                {
                    SelectedTemplate.FontData.Name = value;
                    OnPropertyChanged("FontName");
                }
            }

            /// <summary>
            /// Unlike the other font properties, size goes through Font.SizeInPoints rather than
            /// FontData. The getter returns 0 when no template is selected.
            /// </summary>
            public float FontSize
            {
                get
                {
                    if (SelectedTemplate == null)
                    {
                        return 0f;
                    }
                    else
                    {
                        return (float)SelectedTemplate.Font.SizeInPoints;
                    }
                }
                set
                {
                    SelectedTemplate.Font.SizeInPoints = ((float)value);
                    OnPropertyChanged("FontSize");
                }
            }

            public bool Bold
            {
                get
                {
                    if (SelectedTemplate == null)
                    {
                        return false;
                    }
                    else
                    {
                        return SelectedTemplate.FontData.Bold;
                    }
                }
                set
                {
                    SelectedTemplate.FontData.Bold = value;
                    OnPropertyChanged("Bold");
                }
            }

            public bool Italic
            {
                get
                {
                    if (SelectedTemplate == null)
                    {
                        return false;
                    }
                    else
                    {
                        return SelectedTemplate.FontData.Italic;
                    }
                }
                set
                {
                    SelectedTemplate.FontData.Italic = value;
                    OnPropertyChanged("Italic");
                }
            }

            public bool Underline
            {
                get
                {
                    if (SelectedTemplate == null)
                    {
                        return false;
                    }
                    else
                    {
                        return SelectedTemplate.FontData.Underline;
                    }
                }
                set
                {
                    SelectedTemplate.FontData.Underline = value;
                    OnPropertyChanged("Underline");
                }
            }

            /// <summary>
            /// Setting this stores the colour in the template, rebuilds the ForeColor brush and
            /// raises both property names, so the colour swatch bound to the brush refreshes.
            /// </summary>
            public ArgbColor AppearanceForeColor
            {
                get
                {
                    if (SelectedTemplate == null)
                    {
                        return null;
                    }
                    else
                    {
                        return SelectedTemplate.ForeColor;
                    }
                }
                set
                {
                    SelectedTemplate.ForeColor = value;
                    ForeColor = StyleHelper.GetSolidColorBrushFromArgbColor(SelectedTemplate.ForeColor);
                    OnPropertyChanged("AppearanceForeColor");
                    OnPropertyChanged("ForeColor");
                }
            }

            /// <summary>
            /// Mirrors AppearanceForeColor for the background colour and its BackColor brush.
            /// </summary>
            public ArgbColor AppearanceBackColor
            {
                get
                {
                    if (SelectedTemplate == null)
                    {
                        return null;
                    }
                    else
                    {
                        return SelectedTemplate.BackColor;
                    }
                }
                set
                {
                    SelectedTemplate.BackColor = value;
                    BackColor = StyleHelper.GetSolidColorBrushFromArgbColor(SelectedTemplate.BackColor);
                    OnPropertyChanged("AppearanceBackColor");
                    OnPropertyChanged("BackColor");
                }
            }

            /// <summary>
            /// Raises no notification itself; whoever assigns it raises "BackColor" or "ForeColor"
            /// afterwards.
            /// </summary>
            public Brush BackColor { get; set; }

            public Brush ForeColor { get; set; }

            public ViewModelTemplate(TemplateFormate _templateFormate)
            {
                templateFormate = _templateFormate;
                AvailableFonts = new List<string>();
                // Point sizes offered in the font size combo.
                AvailableFontSizes = new List<float>() { 7, 8, 9, 10, 11, 12, 13, 14, 16, 18, 20, 22, 24, 26, 30, 32, 36, 48, 72 };
                // Two templates with AppKey "T1" and "T2" are created here, which guarantees that
                // the form's constructor finds an entry at index 0.
                liste = new();
                liste.Add(new()
                {
                    AppKey = "T1",
                });
                liste.Add(new()
                {
                    AppKey = "T2",
                });
            }
        }
    }
}
