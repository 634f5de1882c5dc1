/*
 * Edits the PDF title and footnote options of a StarGenSettings object through WPF controls. The
 * caller first hands in the settings with SetData. Init then copies them into the controls through
 * UpdateSettingControls, and UpdateData copies the controls back through UpdateConfigurator before
 * passing the same object to a callback. UpdateSettingControls also fills in missing appearances,
 * font names and text colours, and UpdateConfigurator depends on those appearances existing. The
 * image buttons and the reset handler write to the settings right away, outside this round trip.
 */
namespace GalmeVo.WPF.Config.Controls;

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.Wiring;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.MetaInfos;
using Syncfusion.Windows.Tools.Controls;
using Unity;

/// <summary>
/// Interaction logic for ConfiguratorPdf.xaml.
/// </summary>
public partial class ConfiguratorPdf : IConfiguratorPdf, ISettingsView<StarGenSettings>
{
    /// <summary>
    /// Resolved once in the constructor and used only to show the colour picker as a dialog.
    /// </summary>
    private readonly IDialogService _dialogService;

    /// <summary>
    /// Wraps a zero pointer and is the only object released when the control is disposed.
    /// </summary>
    private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

    /// <summary>
    /// Stays null until SetData runs. UpdateConfigurator skips work when it is null, but the reset,
    /// image and control-filling code dereferences it without a check.
    /// </summary>
    private StarGenSettings? rtStarGenSettings;

    /// <summary>
    /// Stops Dispose(bool) from running its release step a second time.
    /// </summary>
    private bool rtDisposed;

    public ConfiguratorPdf()
    {
        this.InitializeComponent();
        // The container must already be configured when the control is built, or this resolve
        // fails.
        this._dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
    }

    #region ISettingsView<StarGenSettings> Members

    /// <summary>
    /// SetData must come first, because UpdateSettingControls dereferences the settings with a
    /// null-forgiving operator.
    /// </summary>
    public void Init()
    {
        this.UpdateSettingControls();
    }

    public void SetData(StarGenSettings starGenSettings)
    {
        this.rtStarGenSettings = starGenSettings;
    }

    /// <summary>
    /// The callback receives the same settings instance that was updated in place, or null if
    /// SetData was never called.
    /// </summary>
    public void UpdateData(Action<StarGenSettings> afterUpdateAction)
    {
        this.UpdateConfigurator();
        afterUpdateAction.Invoke(this.rtStarGenSettings);
    }

    public void UpdateDataTileControl()
    {
    }

    #endregion ISettingsView<StarGenSettings> Members

    /// <summary>
    /// The button's background brush is the only place a picked colour is kept until
    /// UpdateConfigurator reads it back into the appearance. The cast to SolidColorBrush throws if
    /// the background is any other brush type.
    /// </summary>
    private void ColorButton_OnClick(object pmSender, RoutedEventArgs pmEventArgs)
    {
        if (pmSender is Button clickedButton)
        {
            var clrPicker = new ColorPickerDialog();
            clrPicker.Init(StyleHelper.GetArgbColorFromBrush((SolidColorBrush)clickedButton.Background));

            // show the colorpicker
            var dialogResult =
                this._dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    DialogType = DialogType.ContentDialogSmallButtonsRight,
                    Content = clrPicker,
                    Width = 680,
                    Height = 540,
                    CanResize = false,
                    CanMaximize = false
                }).ConfigureAwait(true).GetAwaiter().GetResult();

            // if result = OK fills background of the clicked button with colorpicker result
            if (dialogResult == DialogResult.OK)
            {
                // Only the button changes here. The preview text colour and the tooltip are
                // refreshed the next time UpdateSettingControls runs.
                clickedButton.Background = StyleHelper.GetSolidColorBrushFromArgbColor(clrPicker.GetData());
            }
        }
    }

    /// <summary>
    /// Localization failures are logged and swallowed, so a missing resource does not stop the view
    /// from loading.
    /// </summary>
    private void ConfiguratorHomeview_OnLoaded(object sender, RoutedEventArgs e)
    {
        try
        {
            this.Localize();
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }
    }

    private void Reset_OnClick(object pmSender, RoutedEventArgs pmE)
    {
        // Flushes the controls into the settings first, because UpdateSettingControls at the end
        // overwrites every control from the settings. Without this step, unsaved edits in the
        // section that is not being reset would be lost.
        this.UpdateConfigurator();
        // Picks the section by the sender's control name. Any other name only performs the
        // save-and-refresh round trip.
        switch ((pmSender as Control)!.Name)
        {
            case "TitleReset":
                this.rtStarGenSettings!.PdfShowTitle = false;
                this.rtStarGenSettings.PdfTitle = string.Empty;
                // A null appearance makes UpdateSettingControls build a default with black text on
                // a transparent background. Notset alignments show as index 0, which is Left or
                // Top.
                this.rtStarGenSettings.PdfTitleAppearance = null;
                this.rtStarGenSettings.PdfTitleHeight = 0;
                this.rtStarGenSettings.PdfTitleWidth = 0;
                this.rtStarGenSettings.PdfTitleHorAlign = PresAppearance.HAlign.Notset;
                this.rtStarGenSettings.PdfTitleVerAlign = PresAppearance.VAlign.Notset;
                this.rtStarGenSettings.PdfTitleImage = null;
                this.rtStarGenSettings.PdfTitleImageFile = string.Empty;
                break;
            case "FootnoteReset":
                this.rtStarGenSettings!.PdfShowFootnote = false;
                this.rtStarGenSettings.PdfFootnote = string.Empty;
                this.rtStarGenSettings.PdfFootnoteAppearance = null;
                this.rtStarGenSettings.PdfFootnoteHorAlign = PresAppearance.HAlign.Notset;
                break;
        }

        this.UpdateSettingControls();
    }

    /// <summary>
    /// Requires both appearances to be non-null, which UpdateSettingControls guarantees. An
    /// indeterminate checkbox gives a null IsChecked, and Convert.ToBoolean turns that into false.
    /// </summary>
    private void UpdateConfigurator()
    {
        if (this.rtStarGenSettings != null)
        {
            this.rtStarGenSettings.PdfShowTitle = Convert.ToBoolean(this.cbShowPdfTitle.IsChecked);
            this.rtStarGenSettings.PdfTitle = this.tbxPdfTitle.Text;
            this.rtStarGenSettings.PdfTitleHeight = Convert.ToInt32(this.nupdTitleHeight.Value);
            this.rtStarGenSettings.PdfTitleWidth = Convert.ToInt32(this.nupdTitleWidth.Value);
            this.rtStarGenSettings.PdfTitleAppearance!.FontData = this.ctlFontDataPdfTitle.GetFontData();
            this.rtStarGenSettings.PdfTitleAppearance.ForeColor =
                StyleHelper.GetArgbColorFromBrush((SolidColorBrush)this.btnPdfTitleForeColor.Background);
            // Index 0 maps to Left and 1 to Center. Any other index, including -1 when nothing is
            // selected, maps to Right.
            this.rtStarGenSettings.PdfTitleHorAlign = this.cmbPdfTitleHorAlignment.SelectedIndex == 0
                ? PresAppearance.HAlign.Left
                : this.cmbPdfTitleHorAlignment.SelectedIndex == 1
                    ? PresAppearance.HAlign.Center
                    : PresAppearance.HAlign.Right;
            // The item labelled Middle, at index 1, is stored as VAlign.Center. Index 2 or no
            // selection is stored as Bottom.
            this.rtStarGenSettings.PdfTitleVerAlign = this.cmbPdfTitleVerAlignment.SelectedIndex == 0
                ? PresAppearance.VAlign.Top
                : this.cmbPdfTitleVerAlignment.SelectedIndex == 1
                    ? PresAppearance.VAlign.Center
                    : PresAppearance.VAlign.Bottom;

            // The footnote has only text, font, colour and horizontal alignment. It has no size,
            // image or vertical alignment.
            this.rtStarGenSettings.PdfShowFootnote = Convert.ToBoolean(this.cbShowPdfFootnote.IsChecked);
            this.rtStarGenSettings.PdfFootnote = this.tbxPdfFootnote.Text;
            this.rtStarGenSettings.PdfFootnoteAppearance!.FontData = this.ctlFontDataPdfFootnote.GetFontData();
            this.rtStarGenSettings.PdfFootnoteAppearance.ForeColor =
                StyleHelper.GetArgbColorFromBrush((SolidColorBrush)this.btnPdfFootnoteForeColor.Background);
            this.rtStarGenSettings.PdfFootnoteHorAlign = this.cmbPdfFootnoteHorAlignment.SelectedIndex == 0
                ? PresAppearance.HAlign.Left
                : this.cmbPdfFootnoteHorAlignment.SelectedIndex == 1
                    ? PresAppearance.HAlign.Center
                    : PresAppearance.HAlign.Right;
        }
    }

    /// <summary>
    /// Copies the settings into the controls and also changes the settings: it creates missing
    /// appearances, blanks null font names and replaces empty text colours with black.
    /// </summary>
    private void UpdateSettingControls()
    {
        // Built fresh on each call and shared as the item source of both horizontal alignment
        // combo boxes.
        var comboBoxItemsHorAlign = new List<string>
        {
            "Left".GetLocalized(),
            "Center".GetLocalized(),
            "Right".GetLocalized()
        };

        var comboBoxItemsVerAlign = new List<string>
        {
            "Top".GetLocalized(),
            "Middle".GetLocalized(),
            "Bottom".GetLocalized()
        };

        // title settings
        this.cbShowPdfTitle.IsChecked = this.rtStarGenSettings!.PdfShowTitle;
        this.nupdTitleHeight.Value = this.rtStarGenSettings.PdfTitleHeight;
        this.nupdTitleWidth.Value = this.rtStarGenSettings.PdfTitleWidth;

        if (!string.IsNullOrEmpty(this.rtStarGenSettings.PdfTitleImageFile))
            this.tbxImagePath.Text = this.rtStarGenSettings.PdfTitleImageFile;
        else
            this.tbxImagePath.Text = string.Empty;

        if (this.rtStarGenSettings.PdfTitleImage != null)
        {
            // The null-forgiving operator assumes the stored bytes decode. The 250 by 250 preview
            // uses UniformToFill, so images that are not square are cropped.
            var tmBitmapSource = BitmapImageHelper.ByteArrayToBitmapSource(this.rtStarGenSettings.PdfTitleImage)!;
            this.ImagePreviewRect.Child = new Rectangle
            {
                Fill = new ImageBrush
                {
                    Stretch = Stretch.UniformToFill,
                    ImageSource = tmBitmapSource
                },
                Margin = new Thickness(1.0d),
                Width = 250d,
                Height = 250d
            };
        }
        else
        {
            this.ImagePreviewRect.Child = null;
        }

        this.tbxPdfTitle.Text = this.rtStarGenSettings.PdfTitle;
        // With no stored appearance, the font control starts from an empty font name and black
        // text on a transparent background.
        if (this.rtStarGenSettings.PdfTitleAppearance == null)
        {
            var pdfPresAppearanceTitle = new PresAppearance
            {
                FontData = new PresAppearance.WinFontData
                {
                    Name = string.Empty
                },
                BackColor = StyleHelper.GetArgbColorFromBrush(new SolidColorBrush(Colors.Transparent)),
                ForeColor = StyleHelper.GetArgbColorFromBrush(new SolidColorBrush(Colors.Black))
            };
            this.ctlFontDataPdfTitle.Init(pdfPresAppearanceTitle.FontData);
            // The stored appearance gets only the colours. Its FontData is filled later when
            // UpdateConfigurator reads the font control.
            this.rtStarGenSettings.PdfTitleAppearance = new PresAppearance
            {
                ForeColor = pdfPresAppearanceTitle.ForeColor,
                BackColor = pdfPresAppearanceTitle.BackColor
            };
        }
        else
        {
            // A missing font name is replaced by an empty string before the font data goes to the
            // font control.
            if (this.rtStarGenSettings.PdfTitleAppearance?.FontData?.Name == null)
            {
                this.rtStarGenSettings.PdfTitleAppearance.FontData.Name = string.Empty;
            }

            this.ctlFontDataPdfTitle.Init(this.rtStarGenSettings.PdfTitleAppearance.FontData);
            // An empty stored colour falls back to black so that the colour button always shows a
            // solid brush.
            if (this.rtStarGenSettings.PdfTitleAppearance.ForeColor.isEmpty)
            {
                this.rtStarGenSettings.PdfTitleAppearance.ForeColor =
                    StyleHelper.GetArgbColorFromBrush(new SolidColorBrush(Colors.Black));
            }
        }

        var brushTitle = StyleHelper.GetSolidColorBrushFromArgbColor(this.rtStarGenSettings.PdfTitleAppearance.ForeColor);
        // This background is what UpdateConfigurator later converts back into the title's
        // ForeColor.
        this.btnPdfTitleForeColor.Background = brushTitle;
        ToolTipService.SetToolTip(this.btnPdfTitleForeColor, "TextColor".GetLocalized() + "\n" + StyleHelper.GetColorName((SolidColorBrush)this.btnPdfTitleForeColor.Background));
        this.PdfTitleColorContent.Foreground = brushTitle;
        this.cmbPdfTitleHorAlignment.ItemsSource = comboBoxItemsHorAlign;
        // Left and Notset both select index 0 and Center selects 1. Any other value selects 2; for
        // example, Right gives index 2, which is labelled Right.
        this.cmbPdfTitleHorAlignment.SelectedIndex = this.rtStarGenSettings.PdfTitleHorAlign == PresAppearance.HAlign.Left ||
                                              this.rtStarGenSettings.PdfTitleHorAlign == PresAppearance.HAlign.Notset
                                                  ? 0
                                                  : this.rtStarGenSettings.PdfTitleHorAlign == PresAppearance.HAlign.Center
                                                      ? 1
                                                      : 2;
        this.cmbPdfTitleVerAlignment.ItemsSource = comboBoxItemsVerAlign;
        // VAlign.Center selects index 1, which is shown as Middle. Top and Notset select 0, and
        // anything else selects 2.
        this.cmbPdfTitleVerAlignment.SelectedIndex = this.rtStarGenSettings.PdfTitleVerAlign == PresAppearance.VAlign.Top ||
                                                this.rtStarGenSettings.PdfTitleVerAlign == PresAppearance.VAlign.Notset
                                                    ? 0
                                                    : this.rtStarGenSettings.PdfTitleVerAlign == PresAppearance.VAlign.Center
                                                        ? 1
                                                        : 2;

        // footnote settings
        this.cbShowPdfFootnote.IsChecked = this.rtStarGenSettings.PdfShowFootnote;
        this.tbxPdfFootnote.Text = this.rtStarGenSettings.PdfFootnote;
        // Same defaulting as for the title appearance, applied to the footnote.
        if (this.rtStarGenSettings.PdfFootnoteAppearance == null)
        {
            var pdfPresAppearanceFootnote = new PresAppearance
            {
                FontData = new PresAppearance.WinFontData
                {
                    Name = string.Empty
                },
                BackColor = StyleHelper.GetArgbColorFromBrush(new SolidColorBrush(Colors.Transparent)),
                ForeColor = StyleHelper.GetArgbColorFromBrush(new SolidColorBrush(Colors.Black))
            };

            this.ctlFontDataPdfFootnote.Init(pdfPresAppearanceFootnote.FontData);
            this.rtStarGenSettings.PdfFootnoteAppearance = new PresAppearance
            {
                ForeColor = pdfPresAppearanceFootnote.ForeColor,
                BackColor = pdfPresAppearanceFootnote.BackColor
            };
        }
        else
        {
            if (this.rtStarGenSettings.PdfFootnoteAppearance?.FontData?.Name == null)
            {
                this.rtStarGenSettings.PdfFootnoteAppearance.FontData.Name = string.Empty;
            }

            this.ctlFontDataPdfFootnote.Init(this.rtStarGenSettings.PdfFootnoteAppearance.FontData);
            if (this.rtStarGenSettings.PdfFootnoteAppearance.ForeColor.isEmpty)
            {
                this.rtStarGenSettings.PdfFootnoteAppearance.ForeColor =
                    StyleHelper.GetArgbColorFromBrush(new SolidColorBrush(Colors.Black));
            }
        }

        var brushFootnote = StyleHelper.GetSolidColorBrushFromArgbColor(this.rtStarGenSettings.PdfFootnoteAppearance.ForeColor);
        this.btnPdfFootnoteForeColor.Background = brushFootnote;
        ToolTipService.SetToolTip(this.btnPdfFootnoteForeColor, "TextColor".GetLocalized() + "\n" + StyleHelper.GetColorName((SolidColorBrush)this.btnPdfFootnoteForeColor.Background));
        this.PdfFootnoteForeColorContent.Foreground = brushFootnote;
        this.cmbPdfFootnoteHorAlignment.ItemsSource = comboBoxItemsHorAlign;
        // Same mapping as the title: Left or Notset gives 0, Center gives 1, and anything else
        // gives 2.
        this.cmbPdfFootnoteHorAlignment.SelectedIndex = this.rtStarGenSettings.PdfFootnoteHorAlign == PresAppearance.HAlign.Left ||
                                                     this.rtStarGenSettings.PdfFootnoteHorAlign ==
                                                     PresAppearance.HAlign.Notset
                                                         ? 0
                                                         : this.rtStarGenSettings.PdfFootnoteHorAlign ==
                                                           PresAppearance.HAlign.Center
                                                             ? 1
                                                             : 2;
    }

    /// <summary>
    /// Lokalisiert alle Eingabecontrol + Anzeigecontrol.
    /// </summary>
    private void Localize()
    {
        // Only the title text box receives a localized tooltip here.
        ToolTipService.SetToolTip(this.tbxPdfTitle, "TitleToShow".GetLocalized());
    }

    /// <summary>
    /// Always reports the data as acceptable; no field is checked.
    /// </summary>
    public bool CheckUpdateData()
    {
        return true;
    }

    /// <summary>
    /// Suppressing finalization is possible because the handle has already been released here.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The handle is released only on an explicit Dispose call. The disposed flag is set in both
    /// cases.
    /// </summary>
    private void Dispose(bool pmDisposing)
    {
        if (this.rtDisposed)
        {
            return;
        }

        if (pmDisposing)
        {
            // dispose all objects owned by this
            this.rtHandle.Dispose();
        }

        this.rtDisposed = true;
    }

    /// <summary>
    /// Clears the image from both the preview and the settings at once, without waiting for
    /// UpdateData.
    /// </summary>
    private void BtnClear_Click(object sender, RoutedEventArgs e)
    {
        this.tbxImagePath.Text = "";
        this.ImagePreviewRect.Child = null;
        this.rtStarGenSettings.PdfTitleImage = null;
        this.rtStarGenSettings.PdfTitleImageFile = "";
    }

    /// <summary>
    /// The filter has six pairs, so FilterIndex 6, which is one-based, preselects the combined
    /// entry that lists all five extensions.
    /// </summary>
    private void BtnOpenImage_Click(object sender, RoutedEventArgs e)
    {
        var dlg = new OpenFileDialog
        {
            Multiselect = false,
            CheckFileExists = true,
            Filter = ".png|*.png|.bmp|*.bmp|.jpg|*.jpg|.jpeg|*.jpeg|.ico|*.ico|All files|*.png;*.bmp;*.jpg;*.jpeg;*.ico",
            FilterIndex = 6,
            InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures)
        };

        dlg.CustomPlaces.Add(FileDialogCustomPlaces.Pictures);
        if (dlg.ShowDialog() == true)
        {
            BitmapImage bitmapImage;
            // The bitmap and its preview are built while the stream is open, and the stream is
            // closed when the using block ends.
            using (var fileStream = dlg.OpenFile())
            {
                bitmapImage = BitmapImageHelper.ToBitmapImage(fileStream);
                this.ImagePreviewRect.Child = new Rectangle
                {
                    Fill = new ImageBrush
                    {
                        Stretch = Stretch.UniformToFill,
                        ImageSource = bitmapImage
                    },
                    Margin = new Thickness(1.0d),
                    Width = 250d,
                    Height = 250d
                };
            }

            this.tbxImagePath.Text = dlg.FileName;
            // The image bytes are stored in the settings, so UpdateSettingControls can rebuild the
            // preview later without reading the file. The path is kept only for display.
            this.rtStarGenSettings.PdfTitleImage = BitmapImageHelper.BitmapImageToBytes(bitmapImage);
            this.rtStarGenSettings.PdfTitleImageFile = dlg.FileName;
        }
    }

}
