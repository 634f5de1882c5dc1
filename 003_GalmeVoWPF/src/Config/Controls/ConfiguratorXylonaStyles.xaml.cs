/*
 * Edits the font and the fore and back colors of six appearances (caption, header, row, alternate
 * row, aggregated row, basis row) in export settings held on a StarGenSettings. SetData keeps the
 * caller's settings and the result of cloning their XylonaExportSettings. Init fills in missing
 * tables and colors, selects DynamicTable as the table being edited, and pushes its appearances
 * into the font panels and color buttons. From then on, the buttons' Background brushes hold the
 * working colors; the color picker and reset handlers change them, and tooltips are refreshed from
 * them. UpdateData reads the controls back into DynamicTable, copies each appearance into
 * InputTable and StaticTable, and assigns the result to the caller's settings, so the calls must
 * run as SetData, Init, then UpdateData.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Runtime.InteropServices;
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
using Unity;
using FontDataPanel = GalmeVo.WPF.CommonControls.Controls.FontDataPanel;

namespace GalmeVo.WPF.Config.Controls
{
   /// <summary>
   /// Interaktionslogik für ConfiguratorXylonaStyles.xaml.
   /// </summary>
   public partial class ConfiguratorXylonaStyles : UserControl, IConfiguratorXylonaStyles
   {
      private readonly Popup rtInfoPopup = new Popup
      {
         Child = new TextBlock
         {
            Text = "Reset is not yet implemented",
            Foreground = new SolidColorBrush(Colors.Red)
         },
         HorizontalOffset = 140,
         Placement = PlacementMode.Center,
         StaysOpen = false,
      };

      private Button           rtActiveButton;
      private Button           rtActiveButton2;
      /// <summary>
      /// Settings object given to SetData; UpdateData replaces its XylonaExportSettings with the
      /// working copy and then passes this same object to the callback.
      /// </summary>
      private StarGenSettings  rtStarGenSettings;
      /// <summary>
      /// Table bound to the controls, set by Init to the working copy's DynamicTable;
      /// UpdateSettingControls reads from it and UpdateConfigurator writes into it.
      /// </summary>
      private PresXylonaExport rtXylonaExportSettings;
      /// <summary>
      /// Working copy taken from the caller's settings in SetData, or created in Init when none
      /// exists; the caller's settings receive it only in UpdateData.
      /// </summary>
      private PresXylonaExportExt rtXylonaExportSettingsExt;
      private readonly SafeHandle            rtHandle = new SafeFileHandle(IntPtr.Zero, true);
      /// <summary>
      /// Dialog service resolved once in the constructor and used by both color button handlers to
      /// show the picker.
      /// </summary>
      private IDialogService     _dialogService;
      /// <summary>
      /// Set by Dispose(bool) so a second Dispose call does nothing.
      /// </summary>
      private bool               rtDisposed;

      public ConfiguratorXylonaStyles()
      {
         // Builds the named buttons and font panels from the XAML; every other method reads them,
         // so this must run first.
         InitializeComponent();
         // The direct cast throws if the container returns an object that does not implement
         // IDialogService.
         _dialogService  = (IDialogService) WpfContainerManager.Container.Resolve(typeof (IDialogService));
      }


      public void Init()
      {
         // SetData leaves this null when it is given null settings, and it is also null when Init
         // runs without SetData; a fresh instance lets the rest of Init proceed.
         if (rtXylonaExportSettingsExt == null)
         {
            rtXylonaExportSettingsExt = new PresXylonaExportExt();
         }

         // Passed by ref because initXylonaExport may replace a null table with a new instance,
         // and the field must receive it; ref also requires these tables to be fields rather than
         // properties.
         initXylonaExport(ref rtXylonaExportSettingsExt.DynamicTable);
         initXylonaExport(ref rtXylonaExportSettingsExt.InputTable);
         initXylonaExport(ref rtXylonaExportSettingsExt.StaticTable);

         // Only the dynamic table is shown in the controls; InputTable and StaticTable get their
         // appearances from it in UpdateConfigurator.
         rtXylonaExportSettings = rtXylonaExportSettingsExt.DynamicTable;

         // Controls are filled first so that the tooltip pass below names the colors just loaded.
         UpdateSettingControls();
         SetToolTipsColors();
      }

      /// <summary>
      /// The null-conditional covers only starGenSettings, so non-null settings must carry non-null
      /// XylonaExportSettings or the Clone call throws.
      /// </summary>
      public void SetData(StarGenSettings starGenSettings)
      {
         rtStarGenSettings = starGenSettings;

         rtXylonaExportSettingsExt = rtStarGenSettings?.XylonaExportSettings.Clone();
      }

      public void UpdateData(Action<StarGenSettings> afterUpdateAction)
      {
         // Reads the controls into the dynamic table and copies each appearance to the other two
         // tables before the working copy is handed over.
         UpdateConfigurator();

         // Reference assignment: after this, the caller's settings and this control hold the same
         // object, so a later UpdateData mutates it again.
         rtStarGenSettings.XylonaExportSettings = rtXylonaExportSettingsExt;

         // afterUpdateAction must be non-null; it receives the StarGenSettings given to SetData.
         afterUpdateAction(rtStarGenSettings);
      }

      public void UpdateDataTileControl()
      {
      }

      private void ColorButton_Click(object sender, RoutedEventArgs pmEventArgs)
      {
         // Only Button senders are handled; any other sender leaves everything unchanged.
         if (sender is Button lclColorButton)
         {
            var lclColorPicker     = new ColorPickerDialog();
            // The cast requires the button's Background to be a SolidColorBrush; any other brush
            // type throws InvalidCastException here.
            var lclColor = ((SolidColorBrush)lclColorButton.Background).GetArgbColorFromBrush();
            lclColorPicker.Init(lclColor);

            // Fixed 680 by 540 dialog with OK and Cancel, neither resizable nor maximizable,
            // hosting the picker as content.
            var lclDialogPar = new DialogPar
                               {
                                  DialogType = DialogType.WithOkCancelButtons,
                                  Content    = lclColorPicker,
                                  Width      = 680,
                                  Height     = 540,
                                  CanResize  = false,
                                  CanMaximize = false,
                               };
            _ = pmEventArgs;
            // GetResult waits synchronously for the dialog task, so the handler returns only after
            // the dialog has produced its result.
            var lclResult   = _dialogService.ShowDialogWithResultAsync(lclDialogPar).ConfigureAwait(true).GetAwaiter().GetResult();
            // Any result other than OK leaves the button's color as it was.
            if (lclResult == DialogResult.OK)
            {
               lclColor                                        = lclColorPicker.GetData();
               // The button background is the stored color; UpdateConfigurator reads it back into
               // the settings, so nothing else needs updating here.
               lclColorButton.Background = lclColor.GetSolidColorBrushFromArgbColor();
               // Refreshes every tooltip so this button's tooltip names the newly chosen color.
               SetToolTipsColors();
            }
         }
      }

      /// <summary>
      /// Performs the same steps as ColorButton_Click; a change to one handler needs the same
      /// change in the other to keep them alike.
      /// </summary>
      private void ColorButton_OnClick(object sender, RoutedEventArgs pmEventArgs)
      {
         if (sender is Button lclColorButton)
         {
            var lclColorPicker     = new ColorPickerDialog();
            var lclColor = ((SolidColorBrush)lclColorButton.Background).GetArgbColorFromBrush();
            lclColorPicker.Init(lclColor);

            var lclDialogPar = new DialogPar
                               {
                                  DialogType = DialogType.WithOkCancelButtons,
                                  Content    = lclColorPicker,
                                  Width      = 680,
                                  Height     = 540,
                                  CanResize  = false,
                                  CanMaximize = false,
                               };
            _ = pmEventArgs;
            // Waits synchronously for the dialog result, as in ColorButton_Click.
            var lclResult   = _dialogService.ShowDialogWithResultAsync(lclDialogPar).ConfigureAwait(true).GetAwaiter().GetResult();
            if (lclResult == DialogResult.OK)
            {
               lclColor                                        = lclColorPicker.GetData();
               lclColorButton.Background = lclColor.GetSolidColorBrushFromArgbColor();
               SetToolTipsColors();
            }

         }
      }

      private void ConfiguratorXylonaStyles_OnLoaded(object sender, RoutedEventArgs e)
      {
         // Tooltips and localization sit in separate try blocks, so an exception in one is logged
         // and the other still runs.
         try
         {
            SetToolTipsColors();
         }
         catch (Exception ex)
         {
            Logger.Log(ex);
         }

         try
         {
            Localize();
         }
         catch (Exception ex)
         {
            Logger.Log(ex);
         }
      }

      /// <summary>
      /// Guarantees a non-null table with non-null BasisColor and CalcColor, keeping any value
      /// already present. A null table is first replaced, and the color checks then run on the new
      /// instance, filling whichever colors it leaves null.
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

      private async void Reset_OnClick(object pmSender, RoutedEventArgs pmE)
      {
         // One fresh font data instance is used to initialize whichever panel the matching case
         // resets.
         var lclFontData = new PresAppearance.WinFontData();

         // The Name of the clicked control selects which of the six groups is reset; the sender
         // must be a Control, because the as cast yields null for anything else and reading Name
         // then throws. A name that matches no case changes nothing but the tooltips.
         switch ((pmSender as Control).Name)
         {
            case "CaptionAppearanceReset":
               // The Caption group's colors live on the Slicer buttons, in line with
               // UpdateConfigurator, which reads those buttons into CaptionAppearance.
               CaptionFontData.Init(lclFontData);
               // Reset only changes the controls; the settings change when UpdateData reads them
               // back.
               BtnSlicerElementsBackgroundColor.Background = StyleHelper.GetDefaultColor();
               BtnSlicerElementsColor.Background = StyleHelper.GetSolidColorBrushFromHexValue("FFFFFFFF");
               break;
            case "HeaderAppearanceReset":
               // The Header group's colors live on the Column buttons.
               HeaderFontData.Init(lclFontData);
               BtnColumnElementsColor.Background = StyleHelper.GetSolidColorBrushFromHexValue("FFFFFFFF");
               BtnColumnElementsBackgroundColor.Background = StyleHelper.GetDefaultColor();
               break;
            case "RowAppearanceReset":
               RowFontData.Init(lclFontData);
               BtnRowElementsColor.Background = StyleHelper.GetSolidColorBrushFromHexValue("FFFFFFFF");
               BtnRowElementsBackgroundColor.Background = StyleHelper.GetDefaultColor();
               break;
            case "RowAlternateAppearanceReset":
               RowAlternateFontData.Init(lclFontData);
               BtnAlternateRowElementsColor.Background = StyleHelper.GetSolidColorBrushFromHexValue("FFFFFFFF");
               BtnAlternateRowElementsBackgroundColor.Background = StyleHelper.GetDefaultColor();
               break;
            case "AggregatedRowAppearanceReset":
               AggregatedRowFontData.Init(lclFontData);
               BtnAggregatedRowElementsColor.Background = StyleHelper.GetSolidColorBrushFromHexValue("FFFFFFFF");
               BtnAggregatedRowElementsBackgroundColor.Background = StyleHelper.GetDefaultColor();
               break;
            case "BasisRowAppearanceReset":
               BasisRowFontData.Init(lclFontData);
               BtnBasisRowElementsColor.Background = StyleHelper.GetSolidColorBrushFromHexValue("FFFFFFFF");
               BtnBasisRowElementsBackgroundColor.Background = StyleHelper.GetDefaultColor();
               break;
         }
         // Runs after every case so the tooltips of the reset buttons name their new colors.
         SetToolTipsColors();
      }

      /// <summary>
      /// Sets each of the twelve color buttons' tooltip to the color name StyleHelper gives for its
      /// background brush. Each cast requires a SolidColorBrush. The first failure is logged and
      /// skips the remaining lines: if the third cast throws, only the first two tooltips are
      /// updated.
      /// </summary>
      private void SetToolTipsColors()
      {
         try
         {
            ToolTipService.SetToolTip(BtnSlicerElementsColor, StyleHelper.GetColorName((SolidColorBrush)BtnSlicerElementsColor.Background));
            ToolTipService.SetToolTip(BtnColumnElementsColor, StyleHelper.GetColorName((SolidColorBrush)BtnColumnElementsColor.Background));
            ToolTipService.SetToolTip(BtnRowElementsColor, StyleHelper.GetColorName((SolidColorBrush)BtnRowElementsColor.Background));
            ToolTipService.SetToolTip(BtnAlternateRowElementsColor, StyleHelper.GetColorName((SolidColorBrush)BtnAlternateRowElementsColor.Background));
            ToolTipService.SetToolTip(BtnAggregatedRowElementsColor, StyleHelper.GetColorName((SolidColorBrush)BtnAggregatedRowElementsColor.Background));
            ToolTipService.SetToolTip(BtnBasisRowElementsColor, StyleHelper.GetColorName((SolidColorBrush)BtnBasisRowElementsColor.Background));

            ToolTipService.SetToolTip(BtnSlicerElementsBackgroundColor, StyleHelper.GetColorName((SolidColorBrush)BtnSlicerElementsBackgroundColor.Background));
            ToolTipService.SetToolTip(BtnColumnElementsBackgroundColor, StyleHelper.GetColorName((SolidColorBrush)BtnColumnElementsBackgroundColor.Background));
            ToolTipService.SetToolTip(BtnRowElementsBackgroundColor, StyleHelper.GetColorName((SolidColorBrush)BtnRowElementsBackgroundColor.Background));
            ToolTipService.SetToolTip(BtnAlternateRowElementsBackgroundColor, StyleHelper.GetColorName((SolidColorBrush)BtnAlternateRowElementsBackgroundColor.Background));
            ToolTipService.SetToolTip(BtnAggregatedRowElementsBackgroundColor, StyleHelper.GetColorName((SolidColorBrush)BtnAggregatedRowElementsBackgroundColor.Background));
            ToolTipService.SetToolTip(BtnBasisRowElementsBackgroundColor, StyleHelper.GetColorName((SolidColorBrush)BtnBasisRowElementsBackgroundColor.Background));
         }
         catch (Exception ex)
         {
            Logger.Log(ex);
         }
      }

      /// <summary>
      /// For each of the six appearances, writes the font panel and both button colors into the
      /// dynamic table, either into the existing object or into a new PresAppearance. It then
      /// assigns InputTable and StaticTable the results of separate Clone calls on it. Both tables
      /// must be non-null, which Init ensures.
      /// </summary>
      private void UpdateConfigurator()
      {
         // An existing appearance is updated in place, so any other properties it holds are kept;
         // only a missing one is created.
         if (rtXylonaExportSettings.CaptionAppearance != null)
         {
            rtXylonaExportSettings.CaptionAppearance.FontData  = CaptionFontData.GetFontData();
            // Unlike the color button handlers, this converts the Background brush without a cast
            // to SolidColorBrush.
            rtXylonaExportSettings.CaptionAppearance.BackColor = BtnSlicerElementsBackgroundColor.Background.GetArgbColorFromBrush();
            rtXylonaExportSettings.CaptionAppearance.ForeColor = BtnSlicerElementsColor.Background.GetArgbColorFromBrush();
         }
         else
         {
            rtXylonaExportSettings.CaptionAppearance = new PresAppearance()
                                                       {
                                                          FontData  = CaptionFontData.GetFontData(),
                                                          BackColor = BtnSlicerElementsBackgroundColor.Background.GetArgbColorFromBrush(),
                                                          ForeColor = BtnSlicerElementsColor.Background.GetArgbColorFromBrush(),
                                                       };
         }
         // Each table gets its own Clone result instead of the dynamic table's object.
         rtXylonaExportSettingsExt.InputTable.CaptionAppearance = rtXylonaExportSettings.CaptionAppearance.Clone();
         rtXylonaExportSettingsExt.StaticTable.CaptionAppearance = rtXylonaExportSettings.CaptionAppearance.Clone();

         // Header appearance is read from HeaderFontData and the Column buttons.
         if (rtXylonaExportSettings.HeaderAppearance != null)
         {
            rtXylonaExportSettings.HeaderAppearance.FontData  = HeaderFontData.GetFontData();
            rtXylonaExportSettings.HeaderAppearance.BackColor = BtnColumnElementsBackgroundColor.Background.GetArgbColorFromBrush();
            rtXylonaExportSettings.HeaderAppearance.ForeColor = BtnColumnElementsColor.Background.GetArgbColorFromBrush();
         }
         else
         {
            rtXylonaExportSettings.HeaderAppearance = new PresAppearance()
                                                      {
                                                         FontData  = HeaderFontData.GetFontData(),
                                                         BackColor = BtnColumnElementsBackgroundColor.Background.GetArgbColorFromBrush(),
                                                         ForeColor = BtnColumnElementsColor.Background.GetArgbColorFromBrush(),
                                                      };
         }
         rtXylonaExportSettingsExt.InputTable.HeaderAppearance = rtXylonaExportSettings.HeaderAppearance.Clone();
         rtXylonaExportSettingsExt.StaticTable.HeaderAppearance = rtXylonaExportSettings.HeaderAppearance.Clone();

         // Row appearance is read from RowFontData and the Row buttons.
         if (rtXylonaExportSettings.RowAppearance != null)
         {
            rtXylonaExportSettings.RowAppearance.FontData  = RowFontData.GetFontData();
            rtXylonaExportSettings.RowAppearance.BackColor = BtnRowElementsBackgroundColor.Background.GetArgbColorFromBrush();
            rtXylonaExportSettings.RowAppearance.ForeColor = BtnRowElementsColor.Background.GetArgbColorFromBrush();
         }
         else
         {
            rtXylonaExportSettings.RowAppearance = new PresAppearance()
                                                   {
                                                      FontData  = RowFontData.GetFontData(),
                                                      BackColor = BtnRowElementsBackgroundColor.Background.GetArgbColorFromBrush(),
                                                      ForeColor = BtnRowElementsColor.Background.GetArgbColorFromBrush(),
                                                   };
         }
         rtXylonaExportSettingsExt.InputTable.RowAppearance = rtXylonaExportSettings.RowAppearance.Clone();
         rtXylonaExportSettingsExt.StaticTable.RowAppearance = rtXylonaExportSettings.RowAppearance.Clone();

         // Alternate row appearance is read from RowAlternateFontData and the AlternateRow
         // buttons.
         if (rtXylonaExportSettings.RowAlternateAppearance != null)
         {
            rtXylonaExportSettings.RowAlternateAppearance.FontData  = RowAlternateFontData.GetFontData();
            rtXylonaExportSettings.RowAlternateAppearance.BackColor = BtnAlternateRowElementsBackgroundColor.Background.GetArgbColorFromBrush();
            rtXylonaExportSettings.RowAlternateAppearance.ForeColor = BtnAlternateRowElementsColor.Background.GetArgbColorFromBrush();
         }
         else
         {
            rtXylonaExportSettings.RowAlternateAppearance = new PresAppearance()
                                                            {
                                                               FontData  = RowAlternateFontData.GetFontData(),
                                                               BackColor = BtnAlternateRowElementsBackgroundColor.Background.GetArgbColorFromBrush(),
                                                               ForeColor = BtnAlternateRowElementsColor.Background.GetArgbColorFromBrush(),
                                                            };
         }
         rtXylonaExportSettingsExt.InputTable.RowAlternateAppearance = rtXylonaExportSettings.RowAlternateAppearance.Clone();
         rtXylonaExportSettingsExt.StaticTable.RowAlternateAppearance = rtXylonaExportSettings.RowAlternateAppearance.Clone();

         // Aggregated row appearance is read from AggregatedRowFontData and the AggregatedRow
         // buttons.
         if (rtXylonaExportSettings.AggregatedRowAppearance != null)
         {
            rtXylonaExportSettings.AggregatedRowAppearance.FontData  = AggregatedRowFontData.GetFontData();
            rtXylonaExportSettings.AggregatedRowAppearance.BackColor = BtnAggregatedRowElementsBackgroundColor.Background.GetArgbColorFromBrush();
            rtXylonaExportSettings.AggregatedRowAppearance.ForeColor = BtnAggregatedRowElementsColor.Background.GetArgbColorFromBrush();
         }
         else
         {
            rtXylonaExportSettings.AggregatedRowAppearance = new PresAppearance()
                                                             {
                                                                FontData  = AggregatedRowFontData.GetFontData(),
                                                                BackColor = BtnAggregatedRowElementsBackgroundColor.Background.GetArgbColorFromBrush(),
                                                                ForeColor = BtnAggregatedRowElementsColor.Background.GetArgbColorFromBrush(),
                                                             };
         }
         rtXylonaExportSettingsExt.InputTable.AggregatedRowAppearance = rtXylonaExportSettings.AggregatedRowAppearance.Clone();
         rtXylonaExportSettingsExt.StaticTable.AggregatedRowAppearance = rtXylonaExportSettings.AggregatedRowAppearance.Clone();

         // Basis row appearance is read from BasisRowFontData and the BasisRow buttons.
         if (rtXylonaExportSettings.BasisRowAppearance != null)
         {
            rtXylonaExportSettings.BasisRowAppearance.FontData  = BasisRowFontData.GetFontData();
            rtXylonaExportSettings.BasisRowAppearance.BackColor = BtnBasisRowElementsBackgroundColor.Background.GetArgbColorFromBrush();
            rtXylonaExportSettings.BasisRowAppearance.ForeColor = BtnBasisRowElementsColor.Background.GetArgbColorFromBrush();
         }
         else
         {
            rtXylonaExportSettings.BasisRowAppearance = new PresAppearance()
                                                        {
                                                           FontData  = BasisRowFontData.GetFontData(),
                                                           BackColor = BtnBasisRowElementsBackgroundColor.Background.GetArgbColorFromBrush(),
                                                           ForeColor = BtnBasisRowElementsColor.Background.GetArgbColorFromBrush(),
                                                        };
         }
         rtXylonaExportSettingsExt.InputTable.BasisRowAppearance = rtXylonaExportSettings.BasisRowAppearance.Clone();
         rtXylonaExportSettingsExt.StaticTable.BasisRowAppearance = rtXylonaExportSettings.BasisRowAppearance.Clone();
      }

      /// <summary>
      /// Pushes each appearance of the dynamic table into its controls. The null-conditionals mean
      /// a missing appearance passes null color and font data: the buttons keep their current
      /// backgrounds, and the font panel's Init receives null.
      /// </summary>
      private void UpdateSettingControls()
      {
         FillColorAppearance(rtXylonaExportSettings.CaptionAppearance?.ForeColor, BtnSlicerElementsColor, rtXylonaExportSettings.CaptionAppearance?.FontData, CaptionFontData, false);
         // Background calls pass no panel, so each font panel is initialized once, by the
         // foreground call of its pair.
         FillColorAppearance(rtXylonaExportSettings.CaptionAppearance?.BackColor, BtnSlicerElementsBackgroundColor, null, null, true);


         FillColorAppearance(rtXylonaExportSettings.HeaderAppearance?.ForeColor, BtnColumnElementsColor, rtXylonaExportSettings.HeaderAppearance?.FontData, HeaderFontData, false);
         FillColorAppearance(rtXylonaExportSettings.HeaderAppearance?.BackColor, BtnColumnElementsBackgroundColor, null, null, true);

         FillColorAppearance(rtXylonaExportSettings.RowAppearance?.ForeColor, BtnRowElementsColor, rtXylonaExportSettings.RowAppearance?.FontData, RowFontData, false);
         FillColorAppearance(rtXylonaExportSettings.RowAppearance?.BackColor, BtnRowElementsBackgroundColor, null, null, true);

         FillColorAppearance(rtXylonaExportSettings.RowAlternateAppearance?.ForeColor, BtnAlternateRowElementsColor, rtXylonaExportSettings.RowAlternateAppearance?.FontData, RowAlternateFontData, false);
         FillColorAppearance(rtXylonaExportSettings.RowAlternateAppearance?.BackColor, BtnAlternateRowElementsBackgroundColor, null, null, true);

         FillColorAppearance(rtXylonaExportSettings.AggregatedRowAppearance?.ForeColor, BtnAggregatedRowElementsColor, rtXylonaExportSettings.AggregatedRowAppearance?.FontData, AggregatedRowFontData, false);
         FillColorAppearance(rtXylonaExportSettings.AggregatedRowAppearance?.BackColor, BtnAggregatedRowElementsBackgroundColor, null, null, true);

         FillColorAppearance(rtXylonaExportSettings.BasisRowAppearance?.ForeColor, BtnBasisRowElementsColor, rtXylonaExportSettings.BasisRowAppearance?.FontData, BasisRowFontData, false);
         FillColorAppearance(rtXylonaExportSettings.BasisRowAppearance?.BackColor, BtnBasisRowElementsBackgroundColor, null, null, true);

      }

      /// <summary>
      /// Sets the button's background from the color when one is given and initializes the font
      /// panel when one is given; the two steps are independent.
      /// </summary>
      private void FillColorAppearance(ArgbColor pmColorIn, Button pmButtonIn, PresAppearance.WinFontData pmFontDataIn, FontDataPanel pmFontPanelIn, bool pmFillBackgroundIn)
      {
         // A null color leaves the button showing whatever background it already has, such as the
         // XAML default.
         if (pmColorIn != null)
         {
            if (pmFillBackgroundIn)
            {
               pmButtonIn.Background = pmColorIn.GetSolidColorBrushFromArgbColor();
            }
            else
            {
               pmButtonIn.Background = pmColorIn.GetSolidColorBrushFromArgbColor();
            }
         }

         // Skipped when no panel is passed; the panel receives pmFontDataIn even when it is null.
         pmFontPanelIn?.Init(pmFontDataIn);
      }

      /// <summary>
      /// Sets the six group captions from their localization keys; the caption and header groups
      /// appear as Slicer and Column.
      /// </summary>
      private void Localize()
      {
         SlicerElements.Text = "Slicer".GetLocalized();
         RowElements.Text = "Row".GetLocalized();
         AlternateRowElements.Text = "AlternativeRow".GetLocalized();
         AggregatedRowElements.Text = "AggregatedRow".GetLocalized();
         BaseRowElements.Text = "BasisRow".GetLocalized();
         ColumnElements.Text = "Column".GetLocalized();
      }

      /// <summary>
      /// Performs no validation and returns true for every state of the controls.
      /// </summary>
      [SuppressMessage("ReSharper", "UnusedMember.Global")]
      public bool CheckUpdateData()
      {
         return true;
      }

      #region Dispose
      public void Dispose()
      {
         // Disposes managed parts, then tells the GC that no finalizer call is needed for this
         // object.
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      private void Dispose(bool pmDisposing)
      {
         // Repeated calls return here, so each resource is disposed at most once.
         if (rtDisposed)
         {
            return;
         }

         // Managed objects are released only on the Dispose() path, where pmDisposing is true.
         if (pmDisposing)
         {
            rtHandle.Dispose();
            
            // Null-conditional calls, so a font panel that was never created is skipped.
            CaptionFontData?.Dispose();
            HeaderFontData?.Dispose();
            RowFontData?.Dispose();
            RowAlternateFontData?.Dispose();
            AggregatedRowFontData?.Dispose();
            BasisRowFontData?.Dispose();
         }

         // Set on every path past the guard, so later calls return early.
         rtDisposed = true;
      }
      #endregion
   }
}
