/*
 * Edits the single data field options of a table definition on a private copy: whether such fields
 * are allowed and visually marked, their legacy fore and back colors, their appearance (alignment,
 * font, colors), and the clearing of existing single data cells. SetData clones the incoming
 * definition, Init fills the controls from that clone, and UpdateData writes the control state
 * back into the same clone before passing it to a callback, so the calls must come in that order.
 * Color buttons hold their current color in their Background brush, which is read back on update.
 * Dialogs come from a resolved dialog service and are waited on synchronously on the calling
 * thread.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.Controls.Table;
using Syncfusion.Windows.Tools.Controls;
using Unity;

namespace SolriNia.WPF.TableOptions
{
  public partial class TableOptionsCells : UserControl, ISettingsView<PresTableDef>, IDisposable, IInitializableSettingsView
  {
    /// <summary>
    /// Working copy of the definition; null until SetData runs, and every fill or update step
    /// dereferences it inside a try block that only logs failures.
    /// </summary>
    private PresTableDef rtTableDef;
    /// <summary>
    /// Localized texts are read once at construction; the two delete texts are used as format
    /// strings with the cell count as argument.
    /// </summary>
    private readonly string ResStringNoDataFields;
    private readonly string ResStringDeleteSingleField;
    private readonly string ResStringDeleteSingleFields;
    private readonly IDialogService _dialogService;

    public TableOptionsCells()
    {
      InitializeComponent();
      // Resolved from a static container, so that container must be configured before this control
      // is created.
      _dialogService = PrinoVia.Helpers.WcfStaticInstances.Container.Resolve<IDialogService>();
      ResStringNoDataFields = "NoDataFields".GetLocalized();
      ResStringDeleteSingleField = "DeleteSingleFieldTableOptions".GetLocalized();
      ResStringDeleteSingleFields = "DeleteSingleFieldsTableOptions".GetLocalized();
    }

    /// <summary>
    /// Copies control state into the clone first, then hands that same clone instance to the
    /// optional callback; a null callback just skips the hand-off.
    /// </summary>
    public void UpdateData(Action<PresTableDef> afterUpdateAction)
    {
      UpdateOptionsCells();
      if (afterUpdateAction != null)
      {
        afterUpdateAction(rtTableDef);
      }
    }

    public void UpdateDataTileControl()
    {
    }

    public void SetData(PresTableDef data) 
    {
      // Cloning keeps edits away from the caller's object until UpdateData hands the clone back.
      rtTableDef = PrinoVia.Helpers.ProtobufHelper.Clone(data);
    }

    /// <summary>
    /// Needs SetData to have run first; otherwise FillOptions fails on the null copy and only logs
    /// it.
    /// </summary>
    public void Init()
    {
      FillOptions();
    }

    /// <summary>
    /// The casts throw if a button background is not a SolidColorBrush; the exception is logged and
    /// the tooltips stay as they were.
    /// </summary>
    private void SetToolTipsColors()
    {
      try
      {
        ToolTipService.SetToolTip(btnBackColor, StyleHelper.GetColorName((SolidColorBrush) btnBackColor.Background));
        ToolTipService.SetToolTip(btnFontColor, StyleHelper.GetColorName((SolidColorBrush) btnFontColor.Background));
      }
      catch (Exception e)
      {
        Logger.Log(e);
      }
    }

    private void FillOptions()
    {
      try
      {
        cbAllowSingleFields.IsChecked = rtTableDef.AllowSingleFields;
        cbShowSingleFieldsVisually.IsChecked = rtTableDef.ShowMikdataCellPresence;

        // Only a color that exists but is flagged empty is replaced with a fixed default; a null
        // color stays null.
        if (rtTableDef.SingleFieldBackColor!= null && rtTableDef.SingleFieldBackColor.isEmpty)
          rtTableDef.SingleFieldBackColor = new ArgbColor(255, 0, 255, 255);

        btnBackColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTableDef.SingleFieldBackColor);

        if (rtTableDef.SingleFieldForeColor != null && rtTableDef.SingleFieldForeColor.isEmpty)
          rtTableDef.SingleFieldForeColor = new ArgbColor(0, 0, 0, 255);

        btnFontColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTableDef.SingleFieldForeColor);

        UpdateSingleDataFields();

        SetToolTipsColors();

        // These defaults (black text, fuchsia background) are the same colors ButtonReset_Click
        // restores.
        var rtDefaultFontColor = StyleHelper.GetArgbColorFromBrush(new SolidColorBrush(Colors.Black));
        var rtDefaultBackColor = StyleHelper.GetArgbColorFromBrush(new SolidColorBrush(Colors.Fuchsia));

        // Convert old backwards compatible SingleFieldFontColor and SingleFieldBackColor to SingleDataFieldsAppearance
        var rtTableSingleDatafieldsAppearance = rtTableDef.SingleDataFieldsAppearance;
        // A definition without an appearance object gets one with the default colors, so later
        // steps can rely on it being non-null.
        if (rtTableSingleDatafieldsAppearance == null)
        {
          rtTableSingleDatafieldsAppearance = new CalvoVia.Appearance.PresAppearance();
          rtTableSingleDatafieldsAppearance.ForeColor = rtDefaultFontColor;
          rtTableSingleDatafieldsAppearance.BackColor = rtDefaultBackColor;
          rtTableDef.SingleDataFieldsAppearance = rtTableSingleDatafieldsAppearance;
        }
        // Legacy colors are moved into the appearance only once: if the legacy fore color is red
        // and the flag is false, the appearance becomes red; the flag set below makes later loads
        // ignore the legacy colors.
        if (!StyleHelper.ArgbEqual(rtTableDef.SingleFieldForeColor, rtDefaultFontColor) && !rtTableDef.SingleDataFieldsAppearanceIsConverted)
        {
          rtTableSingleDatafieldsAppearance.ForeColor = rtTableDef.SingleFieldForeColor;
        }
        if (!StyleHelper.ArgbEqual(rtTableDef.SingleFieldBackColor, rtDefaultBackColor) && !rtTableDef.SingleDataFieldsAppearanceIsConverted)
        {
          rtTableSingleDatafieldsAppearance.BackColor = rtTableDef.SingleFieldBackColor;
        }
        rtTableDef.SingleDataFieldsAppearanceIsConverted = true;

        // Set appearance parameters:
        if (rtTableSingleDatafieldsAppearance.TextHAlign == CalvoVia.Appearance.PresAppearance.HAlign.Left)
          cbAppearanceHorizontal.SelectedIndex = 0;
        else if (rtTableSingleDatafieldsAppearance.TextHAlign == CalvoVia.Appearance.PresAppearance.HAlign.Center)
          cbAppearanceHorizontal.SelectedIndex = 1;
        else if (rtTableSingleDatafieldsAppearance.TextHAlign == CalvoVia.Appearance.PresAppearance.HAlign.Right)
          cbAppearanceHorizontal.SelectedIndex = 2;

        // An alignment outside the three handled values leaves the combo's selection untouched,
        // just like the horizontal case above.
        if (rtTableSingleDatafieldsAppearance.TextVAlign == CalvoVia.Appearance.PresAppearance.VAlign.Top)
          cbAppearanceVertical.SelectedIndex = 0;
        else if (rtTableSingleDatafieldsAppearance.TextVAlign == CalvoVia.Appearance.PresAppearance.VAlign.Center)
          cbAppearanceVertical.SelectedIndex = 1;
        else if (rtTableSingleDatafieldsAppearance.TextVAlign == CalvoVia.Appearance.PresAppearance.VAlign.Bottom)
          cbAppearanceVertical.SelectedIndex = 2;

        //FontData
        ctlDefaultSingleDataField.Init(rtTableSingleDatafieldsAppearance.FontData);

        // A size of -1 displays "8" in the size box, and an empty font name selects "Default",
        // instead of leaving the boxes blank.
        if (rtTableSingleDatafieldsAppearance.FontData.SizeInPoints == -1)
          ctlDefaultSingleDataField.ComboBoxFontDataFontSize.Text = "8";
        if (string.IsNullOrEmpty(rtTableSingleDatafieldsAppearance.FontData.Name))
          ctlDefaultSingleDataField.ComboBoxFontDataFontName.SelectedItem = "Default";

        // These cell buttons show the appearance colors and are separate from the legacy color
        // buttons filled earlier.
        btnCellFontColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTableSingleDatafieldsAppearance.ForeColor);
        btnCellBackgroundColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTableSingleDatafieldsAppearance.BackColor);

        cbShowTableAsDataField.IsChecked = rtTableDef.ShowTableAsDataField;
      }
      catch (Exception e)
      {
        Logger.Log(e);
      }
    }

    /// <summary>
    /// Assumes FillOptions already created SingleDataFieldsAppearance; without it the first
    /// appearance write throws, and the steps before it remain applied.
    /// </summary>
    private void UpdateOptionsCells()
    {
      try
      {
        // A null IsChecked (indeterminate) keeps the stored value instead of overwriting it.
        if (cbAllowSingleFields.IsChecked != null)
        {
          rtTableDef.AllowSingleFields = cbAllowSingleFields.IsChecked.Value;
        }

        if (cbShowSingleFieldsVisually.IsChecked != null)
        {
          rtTableDef.ShowMikdataCellPresence = cbShowSingleFieldsVisually.IsChecked.Value;
        }

        // The legacy colors are still written back from their own buttons alongside the appearance
        // colors.
        rtTableDef.SingleFieldBackColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush) btnBackColor.Background);
        rtTableDef.SingleFieldForeColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush) btnFontColor.Background);

        //SingleFieldAlignment
        if (cbAppearanceHorizontal.SelectedIndex == 0)
          rtTableDef.SingleDataFieldsAppearance.TextHAlign = CalvoVia.Appearance.PresAppearance.HAlign.Left;
        else if (cbAppearanceHorizontal.SelectedIndex == 1)
          rtTableDef.SingleDataFieldsAppearance.TextHAlign = CalvoVia.Appearance.PresAppearance.HAlign.Center;
        else if (cbAppearanceHorizontal.SelectedIndex == 2)
          rtTableDef.SingleDataFieldsAppearance.TextHAlign = CalvoVia.Appearance.PresAppearance.HAlign.Right;
        else
          rtTableDef.SingleDataFieldsAppearance.TextHAlign = CalvoVia.Appearance.PresAppearance.HAlign.NotSet;

        // Index -1, as left by ButtonReset_Click clearing the selection, maps to NotSet; the other
        // indices mirror FillOptions.
        if (cbAppearanceVertical.SelectedIndex == 0)
          rtTableDef.SingleDataFieldsAppearance.TextVAlign = CalvoVia.Appearance.PresAppearance.VAlign.Top;
        else if (cbAppearanceVertical.SelectedIndex == 1)
          rtTableDef.SingleDataFieldsAppearance.TextVAlign = CalvoVia.Appearance.PresAppearance.VAlign.Center;
        else if (cbAppearanceVertical.SelectedIndex == 2)
          rtTableDef.SingleDataFieldsAppearance.TextVAlign = CalvoVia.Appearance.PresAppearance.VAlign.Bottom;
        else
          rtTableDef.SingleDataFieldsAppearance.TextVAlign = CalvoVia.Appearance.PresAppearance.VAlign.NotSet;

        //FontData
        rtTableDef.SingleDataFieldsAppearance.FontData = ctlDefaultSingleDataField.GetFontData();
        rtTableDef.SingleDataFieldsAppearance.ForeColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnCellFontColor.Background);
        rtTableDef.SingleDataFieldsAppearance.BackColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnCellBackgroundColor.Background);

        if (cbShowTableAsDataField.IsChecked != null)
        {
          rtTableDef.ShowTableAsDataField = cbShowTableAsDataField.IsChecked.Value;
        }
      }
      catch (Exception e) 
      {
        Logger.Log(e);
      }
    }

    /// <summary>
    /// Sets the delete button label and enablement from the cell count: 3 cells gives the plural
    /// text formatted with 3, 1 gives the singular text, and 0 or no collection keeps the no-data
    /// text with the button disabled.
    /// </summary>
    private void UpdateSingleDataFields()
    {
      try
      {
        // The label is reset first so the zero and null cases show the no-data text.
        btnDeleteSingleField.Content = ResStringNoDataFields;
        if (rtTableDef?.StarDataCells != null)
        {
          if (rtTableDef.StarDataCells.Count == 0)
          {
            btnDeleteSingleField.IsEnabled = false;
          }
          else if (rtTableDef.StarDataCells.Count == 1)
          {
            btnDeleteSingleField.Content = String.Format(ResStringDeleteSingleField, rtTableDef.StarDataCells.Count);
            btnDeleteSingleField.IsEnabled = true;
          }
          else if (rtTableDef.StarDataCells.Count > 1)
          {
            btnDeleteSingleField.Content = String.Format(ResStringDeleteSingleFields, rtTableDef.StarDataCells.Count);
            btnDeleteSingleField.IsEnabled = true;
          }
        }
        else
        {
          btnDeleteSingleField.IsEnabled = false;
        }
      }
      catch (Exception e)
      {
        Logger.Log(e);
      }
    }

    private void btnDeleteSingleField_Click(object pmSender, RoutedEventArgs pmEventArgs)
    {
      // GetResult blocks the UI thread until the dialog closes; only a Yes result leads to
      // clearing.
      var rtResult = _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = "DeletingConfirmationExistingSingleDataFields".GetLocalized(), DialogIcon = DialogIcon.Info, DialogType = DialogType.OkCancel })
                                   .ConfigureAwait(true).GetAwaiter().GetResult();
      if (rtResult == DialogResult.Yes)
      {
        if (rtTableDef?.StarDataCells?.Count > 0)
        {
          // Clears cells on the clone only; the change reaches the caller through UpdateData.
          rtTableDef.StarDataCells.Clear();
          UpdateSingleDataFields();
        }
      }
    }

    /// <summary>
    /// Returns the picked color, or null when the dialog ends with anything but Yes; callers treat
    /// null as keep the current color.
    /// </summary>
    private ArgbColor ShowColorPickerDialog(ArgbColor fixedColor)
    {
      var rtCpd = new ColorPickerDialog();
      rtCpd.Init(fixedColor);
      var rtResult = _dialogService.ShowDialogWithResultAsync(
        new DialogPar { DialogType = DialogType.Custom, Content = rtCpd, Width = 680, Height = 540, CanResize = false, CanMaximize = false })
        .ConfigureAwait(true).GetAwaiter().GetResult();
      if (rtResult == DialogResult.Yes)
      {
        return rtCpd.GetData();
      }
      return null;
    }

    /// <summary>
    /// Resets only the appearance controls; the checkboxes and legacy colors keep their values, and
    /// the cleared combos become NotSet on the next update.
    /// </summary>
    private void ButtonReset_Click(object pmSender, RoutedEventArgs pmEventArgs)
    {
      cbAppearanceHorizontal.SelectedItem = null;
      cbAppearanceVertical.SelectedItem = null;
      ctlDefaultSingleDataField.ToggleButtonFontDataBold.IsChecked = false;
      ctlDefaultSingleDataField.ToggleButtonFontDataItalic.IsChecked = false;
      ctlDefaultSingleDataField.ToggleButtonFontDataUnderline.IsChecked = false;
      ctlDefaultSingleDataField.ComboBoxFontDataFontName.SelectedItem = null;
      ctlDefaultSingleDataField.ComboBoxFontDataFontName.DefaultText = "FontName".GetLocalized();
      ctlDefaultSingleDataField.ComboBoxFontDataFontSize.SelectedItem = null;
      ctlDefaultSingleDataField.ComboBoxFontDataFontSize.DefaultText = "FontSize".GetLocalized();
      btnCellFontColor.Background = new SolidColorBrush(Colors.Black);
      btnCellBackgroundColor.Background = new SolidColorBrush(Colors.Fuchsia);
    }

    /// <summary>
    /// Opens the picker seeded with the button's current color and stores the choice in its
    /// Background without refreshing tooltips.
    /// </summary>
    private void ColorButton_Click(object pmSender, RoutedEventArgs e)
    {
      var rtButton = pmSender as Button;
      if (rtButton != null)
      {
        var rtFixedColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)rtButton.Background);
        var rtResultColor = ShowColorPickerDialog2(rtFixedColor);
        if (rtResultColor != null)
        {
          rtButton.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtResultColor);
        }
      }
    }

    /// <summary>
    /// Shows the same fixed-size custom picker dialog as ShowColorPickerDialog and returns null
    /// unless the result is Yes.
    /// </summary>
    private ArgbColor ShowColorPickerDialog2(ArgbColor fixedColor)
    {
      var rtCpd = new ColorPickerDialog();
      rtCpd.Init(fixedColor);
      var rtResult = _dialogService.ShowDialogWithResultAsync(
        new DialogPar() { DialogType = DialogType.Custom, Content = rtCpd, Width = 680, Height = 540, CanResize = false, CanMaximize = false })
                     .ConfigureAwait(true).GetAwaiter().GetResult();
      if (rtResult == DialogResult.Yes)
      {
        return rtCpd.GetData();
      }

      return null;
    }

    /// <summary>
    /// Like ColorButton_Click, but also refreshes the color-name tooltips after a color is picked.
    /// </summary>
    private void CellColorOnClick(object sender, RoutedEventArgs e)
    {
      var rtButton = sender as Button;
      if (rtButton != null)
      {
        var rtFixedColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush) rtButton.Background);
        var rtResultColor = ShowColorPickerDialog(rtFixedColor);
        if (rtResultColor != null)
        {
          rtButton.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtResultColor);
          SetToolTipsColors();
        }
      }
    }

    /// <summary>
    /// No validation is done; updates are always accepted.
    /// </summary>
    public bool CheckUpdateData()
    {
      return true;
    }

    #region IDisposable

    private bool rtDisposed = false;
    private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The flag makes repeated calls do nothing; the handle is released only when called from
    /// Dispose.
    /// </summary>
    private void Dispose(bool pmDisposing)
    {
      if (rtDisposed)
      {
        return;
      }

      if (pmDisposing)
      {
        rtHandle.Dispose();
      }

      rtDisposed = true;
    }

    #endregion
  }
}
