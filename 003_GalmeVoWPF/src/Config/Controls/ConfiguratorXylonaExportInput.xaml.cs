/*
 * Edits the export settings held by a settings object through check boxes, text boxes, offset
 * inputs and two color buttons. SetData keeps the caller's settings object and a Clone() of its
 * export settings. Init then makes sure all three tables and their colors exist, picks InputTable
 * as the only table the controls edit, and fills the controls from it. UpdateData copies the
 * controls back into InputTable, attaches the export settings to the settings object and hands
 * that object to the callback. Init and UpdateConfigurator read rtStarGenSettings, so SetData must
 * come first, and Init must run before UpdateData.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Markup;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.Wiring;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.MetaInfos;
using Syncfusion.Windows.Controls.Input;
using Unity;

namespace GalmeVo.WPF.Config.Controls;

/// <summary>
/// Interaction logic for ConfiguratorXylonaExportInput.xaml
/// </summary>
public partial class ConfiguratorXylonaExportInput : UserControl, IConfiguratorXylonaExportInput
{
    #region prod

    /// <summary>
    /// Holds DynamicTable, InputTable and StaticTable. It comes from SetData and is only assigned
    /// to rtStarGenSettings in UpdateData.
    /// </summary>
    private PresXylonaExportExt rtXylonaExportSettingsExt;
    /// <summary>
    /// Points at rtXylonaExportSettingsExt.InputTable. DynamicTable and StaticTable only get
    /// null-filling in Init and are never bound to controls.
    /// </summary>
    private PresXylonaExport rtXylonaExportSettings;
    /// <summary>
    /// The caller's settings object. ResolveAbstractMembers is read from it and written to it
    /// directly, not through the export settings.
    /// </summary>
    private StarGenSettings rtStarGenSettings;
    private IDialogService _dialogService;

    public ConfiguratorXylonaExportInput()
    {
        this.InitializeComponent();
        // Resolved once at construction and used only by ColorButton_OnClick to show the color
        // picker.
        _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
    }

    #endregion

    #region ISettingsView

    public void Init()
    {
        // Null when SetData was not called or got a null settings object, because of the ?. there.
        // In that case Init edits fresh defaults.
        if (rtXylonaExportSettingsExt == null)
        {
            rtXylonaExportSettingsExt = new PresXylonaExportExt();
        }
        // Passing the table fields by ref lets initXylonaExport replace a null table in place. C#
        // allows this only because the tables are fields, not properties.
        initXylonaExport(ref rtXylonaExportSettingsExt.DynamicTable);
        initXylonaExport(ref rtXylonaExportSettingsExt.InputTable);
        initXylonaExport(ref rtXylonaExportSettingsExt.StaticTable);
        // Assigned after the init calls so that the edited table is never null.
        rtXylonaExportSettings = rtXylonaExportSettingsExt.InputTable;

        // UpdateSettingControls reads rtStarGenSettings.ResolveAbstractMembers, so SetData must
        // already have supplied a settings object.
        UpdateSettingControls();
        SetToolTipsColors();
    }

    public void UpdateData(Action<StarGenSettings> afterUpdateAction)
    {
        // Controls are copied into InputTable first, so the callback receives the edited values.
        UpdateConfigurator();
        rtStarGenSettings.XylonaExportSettings = rtXylonaExportSettingsExt;
        afterUpdateAction(rtStarGenSettings);
    }

    public void UpdateDataTileControl()
    {
    }

    public void SetData(StarGenSettings starGenSettings)
    {
        rtStarGenSettings = starGenSettings;

        rtXylonaExportSettingsExt = rtStarGenSettings?.XylonaExportSettings.Clone();
    }

    private void UpdateConfigurator()
    {
        // IsChecked is bool?, and an indeterminate (null) state counts as false for these three
        // flags.
        rtXylonaExportSettings.ShowSlicerInTitle = ShowSlicerInTitle.IsChecked.HasValue && ShowSlicerInTitle.IsChecked.Value;
        rtXylonaExportSettings.ShowAnalysisOptionsInTitle = ShowAnalyseOptions2.IsChecked.HasValue && ShowAnalyseOptions2.IsChecked.Value;

        rtXylonaExportSettings.IgnoreOriginalTableStyles = IgnoreOriginalStyles.IsChecked.HasValue && IgnoreOriginalStyles.IsChecked.Value;
        rtXylonaExportSettings.Title1 = Title1.Text;
        rtXylonaExportSettings.Title2 = Title2.Text;

        // ShowSlicer, ShowTitle and CreateSpace get fixed values whatever the controls show.
        rtXylonaExportSettings.ShowSlicer = PresXylonaExport.EStarThreeStateBool.Yes;
        rtXylonaExportSettings.ShowTitle = PresXylonaExport.EStarThreeStateBool.Yes;
        rtXylonaExportSettings.CreateFullHeader = GetThreeStateCheckbox(CreateFullHeader);

        rtXylonaExportSettings.CreateSpace = PresXylonaExport.EStarThreeStateBool.No;

        rtXylonaExportSettings.CreateDrilldownCmds = PresXylonaExport.EStarThreeStateBool.No;
        rtXylonaExportSettings.ShowNegativeNumbersRed = GetThreeStateCheckbox(ShowNegativeNumbersRed);
        // The value from the CreateDrilldown check box is the one that remains after this line.
        rtXylonaExportSettings.CreateDrilldownCmds = GetThreeStateCheckbox(CreateDrilldown);
        // An indeterminate check box leaves the stored ResolveAbstractMembers unchanged. The
        // ShowDocumentName, ShowDateTime and ShowAnalyseOptions checks below work the same way.
        if (ResolveAbstractMembers.IsChecked != null)
        {
            rtStarGenSettings.ResolveAbstractMembers = ResolveAbstractMembers.IsChecked.Value;
        }

        // The value goes through ToString and int.TryParse. Text that is not a whole number, such
        // as "2.5", fails to parse, and the previous offset stays.
        if (int.TryParse(ColumnOffset.Value.ToString(), out int columnoffset))
        {
            rtXylonaExportSettings.ColumnOffset = columnoffset;
        }

        if (int.TryParse(RowOffset.Value.ToString(), out int rowoffset))
        {
            rtXylonaExportSettings.RowOffset = rowoffset;
        }

        if (ShowDocumentName.IsChecked.HasValue)
        {
            rtXylonaExportSettings.ShowDocumentName = ShowDocumentName.IsChecked.Value;
        }

        if (ShowDateTime.IsChecked.HasValue)
        {
            rtXylonaExportSettings.ShowDateTime = ShowDateTime.IsChecked.Value;
        }

        if (ShowAnalyseOptions.IsChecked.HasValue)
        {
            rtXylonaExportSettings.ShowAnalyseOptions = ShowAnalyseOptions.IsChecked.Value;
        }

        rtXylonaExportSettings.UseBasisColor = GetThreeStateCheckbox(UseBaseColor);
        // The button color is copied only for Yes. No or Auto keep whatever BasisColor was stored
        // before.
        if (rtXylonaExportSettings.UseBasisColor == PresXylonaExport.EStarThreeStateBool.Yes)
        {
            rtXylonaExportSettings.BasisColor = StyleHelper.GetArgbColorFromBrush(ButtonBaseColorColor.Background);
        }

        rtXylonaExportSettings.UseCalcedColor = GetThreeStateCheckbox(UseCalcedColor);
        if (rtXylonaExportSettings.UseCalcedColor == PresXylonaExport.EStarThreeStateBool.Yes)
        {
            rtXylonaExportSettings.CalcColor = StyleHelper.GetArgbColorFromBrush(ButtonCalcedColorColor.Background);
        }
    }

    public bool CheckUpdateData()
    {
        return (true);
    }

    private void UpdateSettingControls()
    {
        ShowSlicerInTitle.IsChecked = rtXylonaExportSettings.ShowSlicerInTitle;
        ShowAnalyseOptions2.IsChecked = rtXylonaExportSettings.ShowAnalysisOptionsInTitle;

        // An empty or null Title1 leaves the text box's existing text. Title2, by contrast, also
        // takes an empty string.
        if ((rtXylonaExportSettings.Title1 != null) && (!rtXylonaExportSettings.Title1.Equals("")))
        {
            Title1.Text = rtXylonaExportSettings.Title1;
        }

        if (rtXylonaExportSettings.Title2 != null)
        {
            Title2.Text = rtXylonaExportSettings.Title2;
        }

        IgnoreOriginalStyles.IsChecked = rtXylonaExportSettings.IgnoreOriginalTableStyles;

        SetThreeStateCheckbox(CreateFullHeader, rtXylonaExportSettings.CreateFullHeader);

        SetThreeStateCheckbox(CreateDrilldown, rtXylonaExportSettings.CreateDrilldownCmds);

        SetThreeStateCheckbox(ShowNegativeNumbersRed, rtXylonaExportSettings.ShowNegativeNumbersRed);

        ShowDateTime.IsChecked = rtXylonaExportSettings.ShowDateTime;
        ShowAnalyseOptions.IsChecked = rtXylonaExportSettings.ShowAnalyseOptions;
        ShowDocumentName.IsChecked = rtXylonaExportSettings.ShowDocumentName;

        ColumnOffset.Value = rtXylonaExportSettings.ColumnOffset;
        RowOffset.Value = rtXylonaExportSettings.RowOffset;

        SetThreeStateCheckbox(UseBaseColor, rtXylonaExportSettings.UseBasisColor);
        // BasisColor is never null here because initXylonaExport created it. The last argument
        // true paints the button background rather than its text.
        FillColorAppearance(rtXylonaExportSettings.BasisColor, ButtonBaseColorColor, null, null, true);

        SetThreeStateCheckbox(UseCalcedColor, rtXylonaExportSettings.UseCalcedColor);
        FillColorAppearance(rtXylonaExportSettings.CalcColor, ButtonCalcedColorColor, null, null, true);

        ResolveAbstractMembers.IsChecked = rtStarGenSettings.ResolveAbstractMembers;
    }

    #endregion

    #region Dispose

    /// <summary>
    /// Makes a second Dispose call return at once.
    /// </summary>
    private bool rtDisposed = false;
    private readonly System.Runtime.InteropServices.SafeHandle rtHandle =
        new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// With pmDisposing false, only the flag is set and nothing is released.
    /// </summary>
    private void Dispose(bool pmDisposing)
    {
        if (this.rtDisposed)
        {
            return;
        }

        if (pmDisposing)
        {
            rtHandle.Dispose();

            // Releases the text and offset controls only on an explicit Dispose call, which
            // IDisposable callers are expected to make.
            this.Title1?.Dispose();
            this.Title2?.Dispose();
            this.ColumnOffset?.Dispose();
            this.RowOffset?.Dispose();
        }

        this.rtDisposed = true;
    }
    #endregion

    #region methods
    /// <summary>
    /// Both callers here pass null font data and panel, so only the color step runs. A null color
    /// leaves the button's brush as it was.
    /// </summary>
    private void FillColorAppearance(ArgbColor pmColorIn, Button pmButtonIn, PresAppearance.WinFontData pmFontDataIn,
                                        FontDataPanel pmFontPanelIn, bool pmFillBackgroundIn)
    {
        if (pmColorIn != null)
        {
            if (pmFillBackgroundIn)
            {
                pmButtonIn.Background = StyleHelper.GetSolidColorBrushFromArgbColor(pmColorIn);
            }
            else
            {
                pmButtonIn.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(pmColorIn);
            }
        }

        pmFontPanelIn?.Init(pmFontDataIn);
    }

    /// <summary>
    /// Auto and No both show as unchecked. For example, a stored Auto shows unchecked, and
    /// GetThreeStateCheckbox then reads it back as No. Controls that are not CheckBox are ignored.
    /// </summary>
    private void SetThreeStateCheckbox(Control pmControlIn, PresXylonaExport.EStarThreeStateBool pmStateIn)
    {
        if (pmControlIn != null)
        {
            switch (pmStateIn)
            {
                case PresXylonaExport.EStarThreeStateBool.Yes:
                    if (pmControlIn is CheckBox cb1)
                    {
                        cb1.IsChecked = true;
                    }
                    break;
                case PresXylonaExport.EStarThreeStateBool.No:
                case PresXylonaExport.EStarThreeStateBool.Auto:
                    if (pmControlIn is CheckBox cb2)
                    {
                        cb2.IsChecked = false;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Maps checked to Yes and unchecked to No. A null control, a control that is not a CheckBox,
    /// or an indeterminate state gives Auto.
    /// </summary>
    private PresXylonaExport.EStarThreeStateBool GetThreeStateCheckbox(Control pmControlIn)
    {
        if (pmControlIn != null)
        {
            if (pmControlIn is CheckBox cb)
            {
                if (cb.IsChecked != null)
                {
                    if (cb.IsChecked.Value)
                    {
                        return (PresXylonaExport.EStarThreeStateBool.Yes);
                    }
                    return (PresXylonaExport.EStarThreeStateBool.No);
                }
            }
        }

        return (PresXylonaExport.EStarThreeStateBool.Auto);
    }
    #endregion
    /// <summary>
    /// Creates a missing table and fills in null BasisColor and CalcColor. This way later code can
    /// read the colors and paint the buttons without null checks.
    /// </summary>
    private void initXylonaExport(ref PresXylonaExport pmXylonaExportTableIn)
    {
        if (pmXylonaExportTableIn == null)
        {
            pmXylonaExportTableIn = new PresXylonaExport();
        }

        if (pmXylonaExportTableIn.BasisColor == null)
        {
            pmXylonaExportTableIn.BasisColor = new ArgbColor();
        }

        if (pmXylonaExportTableIn.CalcColor == null)
        {
            pmXylonaExportTableIn.CalcColor = new ArgbColor();
        }
    }

    private void ColorButton_OnClick(object sender, RoutedEventArgs pmEventArgs)
    {
        if (sender is Button btnColor)
        {
            ColorPickerDialog rdColorPickerControl = new ColorPickerDialog();
            // The cast needs the button background to be a SolidColorBrush, which is what
            // FillColorAppearance and this handler assign.
            ArgbColor rdColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnColor.Background);
            rdColorPickerControl.Init(rdColor);
            DialogPar lmDialogParBasic = new DialogPar()
            {
                DialogType = DialogType.CancelDialog,
                Content = rdColorPickerControl,
                Width = 680,
                Height = 540,
                CanResize = false,
                CanMaximize = false
            };
            // Waits synchronously for the dialog to close, so the settings update below runs only
            // after the user chooses.
            DialogResult rmDialogResult = _dialogService.ShowDialogWithResultAsync(lmDialogParBasic).ConfigureAwait(true).GetAwaiter().GetResult();

            if (rmDialogResult == DialogResult.Ok)
            {
                rdColor = rdColorPickerControl.GetData();
                // The button background becomes the source that UpdateConfigurator reads again
                // when UseBasisColor or UseCalcedColor is Yes.
                btnColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rdColor);

                // Register color changes dynamically
                SetToolTipsColors();

                // Matches the button by name. Any other button using this handler is treated as
                // the calculated-color button.
                if (btnColor.Name.Equals(nameof(ButtonBaseColorColor)))
                {
                    rtXylonaExportSettings.BasisColor = StyleHelper.GetArgbColorFromBrush(btnColor.Background);
                }
                else
                {
                    rtXylonaExportSettings.CalcColor = StyleHelper.GetArgbColorFromBrush(btnColor.Background);
                }
            }
        }
    }

    /// <summary>
    /// The tooltip shows the color name taken from each button's background brush. It is refreshed
    /// in Init and after every color change.
    /// </summary>
    private void SetToolTipsColors()
    {
        try
        {
            ToolTipService.SetToolTip(ButtonBaseColorColor, StyleHelper.GetColorName((SolidColorBrush)ButtonBaseColorColor.Background));
            ToolTipService.SetToolTip(ButtonCalcedColorColor, StyleHelper.GetColorName((SolidColorBrush)ButtonCalcedColorColor.Background));
        }
        catch (Exception e)
        {
            // A failed cast or name lookup is only logged, so Init and the click handler continue
            // with the tooltips left unset.
            Logger.Log(e);
        }
    }
}
