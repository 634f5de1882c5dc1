/*
 * Edits a PresAppearance through seven header switches: horizontal and vertical alignment, border,
 * back and font color, bold/italic, and font family with size. Each switch holds an editor built
 * in the constructor. Init resets everything and clones the source into rtAppearance. It can hide
 * every row except back color, then turns on each switch whose value the source sets.
 * ResolvedAppearance writes the switch states and editor values back into rtAppearance and returns
 * a clone. A switch that is off writes the matching "none" value. Editor changes and confirmed
 * color picks raise OnItemChanged. Init must run before ResolvedAppearance is read, because
 * rtAppearance is null until then.
 */
using MahApps.Metro.IconPacks;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using Microsoft.Xaml.Behaviors;
using CalvoVia.Appearance;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Unity;

#nullable enable
namespace GalmeVo.WPF.CommonControls.Controls.Common
{
  /// <summary>Interaction logic for AppearanceConfiguratorControl.xaml</summary>
  public partial class AppearanceConfiguratorControl : UserControl, IDisposable
  {
    /// <summary>
    /// Working copy owned by this control: Init sets it to a clone of the source and the
    /// ResolvedAppearance getter overwrites it, so callers only ever receive clones of it.
    /// </summary>
    private PresAppearance? rtAppearance;
    /// <summary>
    /// The color button last clicked; ColorOnClick keeps it so the picked color goes back to the
    /// same button.
    /// </summary>
    private Button? rtButton;
    private HorizontalAlignmentSelectorControl CtlHorizontalAlignment;
    private VerticalAlignmentSelectorControl CtlVerticalAlignment;
    private FontPropsSelectorControl CtlFontProps;
    private FontFamilySelectorControl CtlFontFamily;
    private ColorPickerButton BtnBorderColor;
    private ColorPickerButton btnBackColor;
    private ColorPickerButton btnFontColor;
    private readonly IDialogService _dialogService;
    /// <summary>
    /// Only released by Dispose(true).
    /// </summary>
    private SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
    /// <summary>
    /// Set once Dispose(bool) has run, so later calls return at once.
    /// </summary>
    private bool rtDisposed;

    /// <summary>Initializes a new instance of this class.</summary>
    public AppearanceConfiguratorControl()
    {
      this.InitializeComponent();
      // The dialog service is taken from the static Unity container, and ColorOnClick uses it to
      // open the color picker.
      this._dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
      this.CtlHorizontalAlignment = new HorizontalAlignmentSelectorControl();
      // Changes in the alignment and font property editors are forwarded to OnItemChanged through
      // SubControlOnItemChanged.
      this.CtlHorizontalAlignment.OnItemChanged += new ItemChanged(this.SubControlOnItemChanged);
      ((ContentControl) this.SwitchHorizontalAlignment).Content = this.CtlHorizontalAlignment;
      this.CtlVerticalAlignment = new VerticalAlignmentSelectorControl();
      this.CtlVerticalAlignment.OnItemChanged += new ItemChanged(this.SubControlOnItemChanged);
      ((ContentControl) this.SwitchVerticalAlignment).Content = this.CtlVerticalAlignment;
      this.CtlFontProps = new FontPropsSelectorControl();
      this.CtlFontProps.OnItemChanged += new ItemChanged(this.SubControlOnItemChanged);
      ((ContentControl) this.SwitchFontProps).Content = this.CtlFontProps;
      // No OnItemChanged handler is attached to the font family editor here, so its edits are only
      // seen when ResolvedAppearance is read.
      this.CtlFontFamily = new FontFamilySelectorControl();
      ((ContentControl) this.SwitchFontFamily).Content = this.CtlFontFamily;
      this.btnBackColor = new ColorPickerButton();
      // All three color buttons share ColorOnClick, which tells them apart by the sender.
      this.btnBackColor.Click += new RoutedEventHandler(this.ColorOnClick);
      ((ContentControl) this.SwitchBackColor).Content = this.btnBackColor;
      // Init replaces this localized label with pmBackColorLabel when only the back color is
      // shown.
      this.SwitchBackColor.Label = "BackgroundColor".GetLocalized();
      this.BtnBorderColor = new ColorPickerButton();
      this.BtnBorderColor.Click += new RoutedEventHandler(this.ColorOnClick);
      ((ContentControl) this.SwitchBorderColor).Content = this.BtnBorderColor;
      this.btnFontColor = new ColorPickerButton();
      this.btnFontColor.Click += new RoutedEventHandler(this.ColorOnClick);
      ((ContentControl) this.SwitchFontColor).Content = this.btnFontColor;
    }

    /// <summary>Event called when an item is changed/modified</summary>
    public event ItemChanged? OnItemChanged;

    /// <summary>Check if any property is set</summary>
    public bool AnyPropertySet
    {
      // Reads switch states only, not the editor values, so a switch that is on but holds a
      // default value still counts.
      get
      {
        if (this.SwitchHorizontalAlignment.IsOn)
          return true;
        if (this.SwitchVerticalAlignment.IsOn)
          return true;
        if (this.SwitchBorderColor.IsOn)
          return true;
        if (this.SwitchBackColor.IsOn)
          return true;
        if (this.SwitchFontColor.IsOn)
          return true;
        if (this.SwitchFontProps.IsOn)
          return true;
        return this.SwitchFontFamily.IsOn;
      }
    }

    /// <summary>Color picker popup</summary>
    public Popup? ColorPickerPopup { get; set; }

    /// <summary>Gets the resolved appearance</summary>
    public PresAppearance? ResolvedAppearance
    {
      // The getter has side effects: every read overwrites rtAppearance from the current UI before
      // cloning it.
      get
      {
        // Each aspect follows one rule: a switch that is on copies its editor's value, and a
        // switch that is off writes the "none" value (hNone, vNone, null color, false, 0 and "")
        // so the result clears it.
        if (this.SwitchHorizontalAlignment.IsOn)
          this.rtAppearance.TextHAlign = this.CtlHorizontalAlignment.Alignment;
        else
          this.rtAppearance.TextHAlign = PresAppearance.HAlign.hNone;
        if (this.SwitchVerticalAlignment.IsOn)
          this.rtAppearance.TextVAlign = this.CtlVerticalAlignment.Alignment;
        else
          this.rtAppearance.TextVAlign = PresAppearance.VAlign.vNone;
        if (this.SwitchBorderColor.IsOn)
          this.rtAppearance.BorderColor = StyleHelper.GetArgbColorFromBrush(this.BtnBorderColor.Background as SolidColorBrush);
        else
          this.rtAppearance.BorderColor = null;
        if (this.SwitchBackColor.IsOn)
          this.rtAppearance.BackColor = StyleHelper.GetArgbColorFromBrush(this.btnBackColor.Background as SolidColorBrush);
        else
          this.rtAppearance.BackColor = null;
        if (this.SwitchFontColor.IsOn)
          this.rtAppearance.ForeColor = StyleHelper.GetArgbColorFromBrush(this.btnFontColor.Background as SolidColorBrush);
        else
          this.rtAppearance.ForeColor = null;
        // Font fields are written only when the appearance already has FontData; none is created
        // here. A source without FontData therefore yields a result with no font settings, even
        // when the font switches are on.
        if (this.rtAppearance.FontData != null)
        {
          if (this.SwitchFontProps.IsOn)
          {
            this.rtAppearance.FontData.Bold = this.CtlFontProps.Bold;
            this.rtAppearance.FontData.Italic = this.CtlFontProps.Italic;
          }
          else
          {
            this.rtAppearance.FontData.Bold = false;
            this.rtAppearance.FontData.Italic = false;
          }
          if (this.SwitchFontFamily.IsOn)
          {
            this.rtAppearance.FontData.SizeInPoints = this.CtlFontFamily.FontSizeInPoints;
            this.rtAppearance.FontData.Name = this.CtlFontFamily.FontName;
          }
          else
          {
            // Size 0 with an empty name is what Init reads as "no font family", since it checks
            // only for a non-empty name.
            this.rtAppearance.FontData.SizeInPoints = 0.0f;
            this.rtAppearance.FontData.Name = "";
          }
        }
        // Returns a clone so later edits in the control don't reach the object the caller holds.
        return ProtobufHelper.Clone(this.rtAppearance);
      }
    }

    /// <summary>Initialize object</summary>
    /// <param name="pmAppearance">Source appearance</param>
    /// <param name="pmLabelWidth">Label's width</param>
    /// <param name="pmShowOnlyBackColor">Show back color only</param>
    /// <param name="pmBackColorLabel">Back color label</param>
    public void Init(
      PresAppearance? pmAppearance,
      double pmLabelWidth = 200.0,
      bool pmShowOnlyBackColor = false,
      string pmBackColorLabel = "")
    {
      // Reset comes first because the rest of Init only turns switches on, never off; without it,
      // switches from an earlier Init would stay on.
      this.Reset();
      // Cloning keeps edits away from the caller's object; a null source becomes a new, empty
      // PresAppearance.
      this.rtAppearance = ProtobufHelper.Clone(pmAppearance);
      if (this.rtAppearance == null)
        this.rtAppearance = new PresAppearance();
      // Compact mode collapses every switch except back color and sets two grid rows per hidden
      // switch to zero height; rows 8 and 9 are left alone. Nothing in this class restores these
      // rows or visibilities, so the layout stays compact for later Init calls on the same
      // instance.
      if (pmShowOnlyBackColor)
      {
        this.SwitchHorizontalAlignment.Visibility = Visibility.Collapsed;
        this.GridAppeareances.RowDefinitions[0].Height = new GridLength(0.0);
        this.GridAppeareances.RowDefinitions[1].Height = new GridLength(0.0);
        this.SwitchVerticalAlignment.Visibility = Visibility.Collapsed;
        this.GridAppeareances.RowDefinitions[2].Height = new GridLength(0.0);
        this.GridAppeareances.RowDefinitions[3].Height = new GridLength(0.0);
        this.SwitchFontProps.Visibility = Visibility.Collapsed;
        this.GridAppeareances.RowDefinitions[4].Height = new GridLength(0.0);
        this.GridAppeareances.RowDefinitions[5].Height = new GridLength(0.0);
        this.SwitchBorderColor.Visibility = Visibility.Collapsed;
        this.GridAppeareances.RowDefinitions[6].Height = new GridLength(0.0);
        this.GridAppeareances.RowDefinitions[7].Height = new GridLength(0.0);
        this.SwitchFontColor.Visibility = Visibility.Collapsed;
        this.GridAppeareances.RowDefinitions[10].Height = new GridLength(0.0);
        this.GridAppeareances.RowDefinitions[11].Height = new GridLength(0.0);
        this.SwitchFontFamily.Visibility = Visibility.Collapsed;
        this.GridAppeareances.RowDefinitions[12].Height = new GridLength(0.0);
        this.GridAppeareances.RowDefinitions[13].Height = new GridLength(0.0);
        this.SwitchBackColor.Label = pmBackColorLabel;
      }
      // The label width goes to all seven switches, hidden ones included.
      this.SwitchHorizontalAlignment.LabelWidth = pmLabelWidth;
      this.SwitchVerticalAlignment.LabelWidth = pmLabelWidth;
      this.SwitchBorderColor.LabelWidth = pmLabelWidth;
      this.SwitchBackColor.LabelWidth = pmLabelWidth;
      this.SwitchFontColor.LabelWidth = pmLabelWidth;
      this.SwitchFontProps.LabelWidth = pmLabelWidth;
      this.SwitchFontFamily.LabelWidth = pmLabelWidth;
      bool? isEmpty;
      bool? isSet;
      if (this.rtAppearance == null)
      {
        isEmpty = new bool?();
        isSet = isEmpty;
      }
      else
      {
        // Three-state check: a null color gives isEmpty null, then isSet null, and
        // GetValueOrDefault turns that into false. Only a color that exists and has isEmpty false
        // turns the switch on.
        isEmpty = this.rtAppearance.BorderColor?.isEmpty;
        isSet = isEmpty.HasValue ? new bool?(!isEmpty.GetValueOrDefault()) : new bool?();
      }
      bool hasBorderColor = isSet.GetValueOrDefault();
      if (hasBorderColor)
      {
        this.SwitchBorderColor.IsOn = true;
        // The button background shows the color and the tooltip shows its name; ResolvedAppearance
        // later reads the color back from this background.
        this.BtnBorderColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(this.rtAppearance.BorderColor);
        ToolTipService.SetToolTip(this.BtnBorderColor, StyleHelper.GetColorName(this.rtAppearance.BorderColor));
      }
      bool hasBackColor;
      if (this.rtAppearance == null)
      {
        isEmpty = new bool?();
        isSet = isEmpty;
      }
      else
      {
        // The back color uses the same three-state check as the border color above.
        isEmpty = this.rtAppearance.BackColor?.isEmpty;
        isSet = isEmpty.HasValue ? new bool?(!isEmpty.GetValueOrDefault()) : new bool?();
      }
      if (!isSet.GetValueOrDefault())
        hasBackColor = false;
      else
        hasBackColor = true;
      if (hasBackColor)
      {
        this.SwitchBackColor.IsOn = true;
        this.btnBackColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(this.rtAppearance.BackColor);
        ToolTipService.SetToolTip(this.btnBackColor, StyleHelper.GetColorName(this.rtAppearance.BackColor));
      }
      bool hasForeColor;
      if (this.rtAppearance == null)
      {
        isSet = new bool?();
      }
      else
      {
        // The font color uses the same three-state check.
        isEmpty = this.rtAppearance.ForeColor?.isEmpty;
        isSet = isEmpty.HasValue ? new bool?(!isEmpty.GetValueOrDefault()) : new bool?();
      }
      if (!isSet.GetValueOrDefault())
        hasForeColor = false;
      else
        hasForeColor = true;
      if (hasForeColor)
      {
        this.SwitchFontColor.IsOn = true;
        this.btnFontColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(this.rtAppearance.ForeColor);
        ToolTipService.SetToolTip(this.btnFontColor, StyleHelper.GetColorName(this.rtAppearance.ForeColor));
      }
      // hNone counts as "no alignment", the same value ResolvedAppearance writes when the switch
      // is off.
      if (this.rtAppearance != null && this.rtAppearance.TextHAlign != PresAppearance.HAlign.hNone)
      {
        this.SwitchHorizontalAlignment.IsOn = true;
        this.CtlHorizontalAlignment.Alignment = this.rtAppearance.TextHAlign;
      }
      if (this.rtAppearance != null && this.rtAppearance.TextVAlign != PresAppearance.VAlign.vNone)
      {
        this.SwitchVerticalAlignment.IsOn = true;
        this.CtlVerticalAlignment.Alignment = this.rtAppearance.TextVAlign;
      }
      bool? bold;
      if (this.rtAppearance == null)
      {
        isSet = new bool?();
      }
      else
      {
        // A missing FontData gives null, which counts as false. Bold or italic alone turns on the
        // shared font property switch.
        isSet = this.rtAppearance.FontData?.Bold;
      }
      bold = isSet;
      if (bold.GetValueOrDefault())
      {
        this.SwitchFontProps.IsOn = true;
        this.CtlFontProps.Bold = true;
      }
      bool? italic;
      if (this.rtAppearance == null)
      {
        isSet = new bool?();
      }
      else
      {
        // A true italic flag turns on the same switch as bold, so either one is enough.
        isSet = this.rtAppearance.FontData?.Italic;
      }
      italic = isSet;
      if (italic.GetValueOrDefault())
      {
        this.SwitchFontProps.IsOn = true;
        this.CtlFontProps.Italic = true;
      }
      // The font family switch is on only for a non-empty name. The size check rounds with
      // Convert.ToInt32: 0.4 and 0.5 both round to 0 and become 8, while 10.5 rounds to 10 and
      // keeps the unrounded 10.5.
      if (this.rtAppearance != null && this.rtAppearance.FontData != null && !string.IsNullOrEmpty(this.rtAppearance.FontData.Name))
      {
        this.SwitchFontFamily.IsOn = true;
        this.CtlFontFamily.FontName = this.rtAppearance.FontData.Name;
        this.CtlFontFamily.FontSizeInPoints = Convert.ToInt32(this.rtAppearance.FontData.SizeInPoints) <= 0 ? 8f : this.rtAppearance.FontData.SizeInPoints;
      }
    }

    /// <summary>
    /// Shows the "off" state for back color: a transparent brush and its matching tooltip, the same
    /// as Reset sets.
    /// </summary>
    private void BackColorSwitchedOff()
    {
      this.btnBackColor.Background = new SolidColorBrush(Colors.Transparent);
      ToolTipService.SetToolTip(this.btnBackColor, StyleHelper.GetColorName((SolidColorBrush) this.btnBackColor.Background));
    }

    private void BorderColorSwitchedOff()
    {
      this.BtnBorderColor.Background = new SolidColorBrush(Colors.Transparent);
      ToolTipService.SetToolTip(this.BtnBorderColor, StyleHelper.GetColorName((SolidColorBrush) this.BtnBorderColor.Background));
    }

    /// <summary>
    /// Opens a modal picker set to the button's current color and waits synchronously for the
    /// result. Only OK changes the button and raises OnItemChanged, so Cancel leaves color and
    /// tooltip as they were.
    /// </summary>
    private void ColorOnClick(object pmSender, RoutedEventArgs pmE)
    {
      this.rtButton = pmSender as Button;
      if (this.rtButton == null)
        return;
      // A button whose background is not a SolidColorBrush opens no dialog.
      if (!(this.rtButton.Background is SolidColorBrush background))
        return;
      ArgbColor argbColorFromBrush = StyleHelper.GetArgbColorFromBrush(background);
      ColorPickerDialog data = new ColorPickerDialog();
      data.Init(argbColorFromBrush);
      if (this._dialogService.ShowDialogWithResultAsync(new DialogPar()
      {
        DialogType = DialogType.OkCancel,
        Content = data,
        Width = 680,
        Height = 540,
        CanResize = false,
        CanMaximize = false
      }).ConfigureAwait(true).GetAwaiter().GetResult() != DialogResult.OK)
        return;
      // The new color is stored in the button background, which is where ResolvedAppearance reads
      // it from.
      this.rtButton.Background = StyleHelper.GetSolidColorBrushFromArgbColor(data.GetData());
      ToolTipService.SetToolTip(this.rtButton, StyleHelper.GetColorName((SolidColorBrush) this.rtButton.Background));
      // Raised after the background changes, so handlers reading ResolvedAppearance see the new
      // color.
      ItemChanged? onItemChanged = this.OnItemChanged;
      if (onItemChanged != null)
        onItemChanged();
    }

    /// <summary>
    /// Shows the "off" state for font color, the same as Reset sets.
    /// </summary>
    private void FontColorSwitchedOff()
    {
      this.btnFontColor.Background = new SolidColorBrush(Colors.Transparent);
      ToolTipService.SetToolTip(this.btnFontColor, StyleHelper.GetColorName((SolidColorBrush) this.btnFontColor.Background));
    }

    private void FontFamilySwitchedOff()
    {
      this.CtlFontFamily.Reset();
    }

    private void FontPropsSwitchedOff()
    {
      this.CtlFontProps.Reset();
    }

    private void HorizontalAlignmentSwitchedOff()
    {
      this.CtlHorizontalAlignment.Reset();
    }

    /// <summary>
    /// Turns every switch off, resets every editor and sets all three color buttons to transparent,
    /// so the control matches an empty appearance.
    /// </summary>
    private void Reset()
    {
      this.SwitchHorizontalAlignment.IsOn = false;
      this.CtlHorizontalAlignment.Reset();
      this.SwitchVerticalAlignment.IsOn = false;
      this.CtlVerticalAlignment.Reset();
      this.SwitchBorderColor.IsOn = false;
      this.BtnBorderColor.Background = new SolidColorBrush(Colors.Transparent);
      ToolTipService.SetToolTip(this.BtnBorderColor, StyleHelper.GetColorName((SolidColorBrush) this.BtnBorderColor.Background));
      this.SwitchBackColor.IsOn = false;
      this.btnBackColor.Background = new SolidColorBrush(Colors.Transparent);
      ToolTipService.SetToolTip(this.btnBackColor, StyleHelper.GetColorName((SolidColorBrush) this.btnBackColor.Background));
      this.SwitchFontColor.IsOn = false;
      this.btnFontColor.Background = new SolidColorBrush(Colors.Transparent);
      ToolTipService.SetToolTip(this.btnFontColor, StyleHelper.GetColorName((SolidColorBrush) this.btnFontColor.Background));
      this.SwitchFontProps.IsOn = false;
      this.CtlFontProps.Reset();
      this.SwitchFontFamily.IsOn = false;
      this.CtlFontFamily.Reset();
    }

    /// <summary>
    /// Forwards changes from the editors to this control's subscribers. The delegate is copied to a
    /// local before the null check.
    /// </summary>
    private void SubControlOnItemChanged()
    {
      ItemChanged? onItemChanged = this.OnItemChanged;
      if (onItemChanged == null)
        return;
      onItemChanged();
    }

    private void VerticalAlignmentSwitchedOff()
    {
      this.CtlVerticalAlignment.Reset();
    }

    /// <summary>Dispose object</summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Disposes the handle, the seven switches and the four editors, and detaches the popup's
    /// child. rtDisposed is set even when pmDisposing is false.
    /// </summary>
    private void Dispose(bool pmDisposing)
    {
      if (this.rtDisposed)
        return;
      if (pmDisposing)
      {
        this.rtHandle.Dispose();
        SingleRowPropertyHeaderSwitchControl switchBackColor = this.SwitchBackColor;
        if (switchBackColor != null)
          switchBackColor.Dispose();
        SingleRowPropertyHeaderSwitchControl switchBorderColor = this.SwitchBorderColor;
        if (switchBorderColor != null)
          switchBorderColor.Dispose();
        SingleRowPropertyHeaderSwitchControl switchFontColor = this.SwitchFontColor;
        if (switchFontColor != null)
          switchFontColor.Dispose();
        SingleRowPropertyHeaderSwitchControl switchFontProps = this.SwitchFontProps;
        if (switchFontProps != null)
          switchFontProps.Dispose();
        SingleRowPropertyHeaderSwitchControl switchFontFamily = this.SwitchFontFamily;
        if (switchFontFamily != null)
          switchFontFamily.Dispose();
        SingleRowPropertyHeaderSwitchControl switchHorizontalAlignment = this.SwitchHorizontalAlignment;
        if (switchHorizontalAlignment != null)
          switchHorizontalAlignment.Dispose();
        SingleRowPropertyHeaderSwitchControl switchVerticalAlignment = this.SwitchVerticalAlignment;
        if (switchVerticalAlignment != null)
          switchVerticalAlignment.Dispose();
        FontFamilySelectorControl ctlFontFamily = this.CtlFontFamily;
        if (ctlFontFamily != null)
          ctlFontFamily.Dispose();
        FontPropsSelectorControl ctlFontProps = this.CtlFontProps;
        if (ctlFontProps != null)
          ctlFontProps.Dispose();
        HorizontalAlignmentSelectorControl ctlHorizontalAlignment = this.CtlHorizontalAlignment;
        if (ctlHorizontalAlignment != null)
          ctlHorizontalAlignment.Dispose();
        VerticalAlignmentSelectorControl ctlVerticalAlignment = this.CtlVerticalAlignment;
        if (ctlVerticalAlignment != null)
          ctlVerticalAlignment.Dispose();
        // Only the popup's content is detached; the popup itself is not disposed here.
        if (this.ColorPickerPopup != null)
          this.ColorPickerPopup.Child = null;
      }
      this.rtDisposed = true;
    }
  }
}
