/*
 * Edits the settings of one star data cell in a WPF settings view: the alignment, font and colors
 * of its appearance, the period option, the cell type with row and column offsets, and, in tile
 * mode, the scaling, decimals and number format. A host sets TableDef (or passes a definition
 * through SetData), CurrentCell and UseTileControl, then calls Init, which loads the cell's values
 * into the controls. Init dereferences CurrentCell, so it must come after that property is set.
 * UpdateData or UpdateDataTileControl writes the control values back into the same cell object
 * through UpdateStarDataCell and, outside tile mode, merges the cell into the table definition
 * when a helper reports a change. The flag cellAppearanceWasNull links the two passes: Init fills
 * in a blank appearance so the controls have something to edit, and the write-back may remove it
 * again when alignment and colors still match that blank state.
 */
namespace GalmeVo.WPF.CommonControls.Controls.SingleDataField
{
   using CommonControls.Controls.Subset;
   using GalmeVo.WPF.Localization;
   using GalmeVo.WPF.CommonControls.Controls.Common;
   using BelveRio.CommonControls;
   using BelveRio.Infrastructure;
   using PrinoVia.Helpers;
   using CalvoVia.AllPower;
   using CalvoVia.Appearance;
   using CalvoVia.Controls.Table;
   using CalvoVia.MetaInfos;
   using StaticHelpers;
   using System;
   using System.Runtime.InteropServices;
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Controls.Primitives;
   using System.Windows.Media;
   using Unity;
   using StarAnalysisOptions = CalvoVia.AllPower.StarAnalysisOptions;

   /// <summary>
   /// Interaction logic for SingleDataFieldOptions.xaml
   /// </summary>
   public partial class SingleDataFieldOptions : ISettingsView<PresTableDef>, IInitializableSettingsView, IDisposable
   {
      public AllPowerResult AllPowerResult
      {
         set => rtAllPowerResult = value;
      }

      /// <summary>
      /// Backed by the same field that SetData replaces and UpdateData passes to its callback;
      /// ButtonResetToDefault reads its SingleDataFieldsAppearance, so it must be set before that
      /// button is used.
      /// </summary>
      public PresTableDef TableDef
      {
         get => rtTableDef;
         set => rtTableDef = value;
      }

      // Controls whether the tile control version of the options for a cell is used or the FTable version.
      // Currently the only difference are the lacking tabitems and the style.
      public bool UseTileControl
      {
         set => rtUseTileControl = value;
      }

      /// <summary>
      /// The cell is edited in place: Init reads it and may give it a new CellAppearance, and
      /// UpdateStarDataCell writes control values into it. It must be non-null before Init.
      /// </summary>
      public StarDataCell CurrentCell
      {
         get => currentCell;
         set => currentCell = value;
      }

      private AllPowerResult rtAllPowerResult;
      private PresTableDef rtTableDef;
      /// <summary>
      /// Chooses the layout in Init and which fields UpdateStarDataCell writes: when true,
      /// decimals, scaling, number format and the slicer flag are written, but the cell is not
      /// merged into rtTableDef.StarDataCells.
      /// </summary>
      private bool rtUseTileControl;
      /// <summary>
      /// Highest decimal count offered; the decimals combo holds "Automatic" plus 0 through 14, so
      /// 16 entries.
      /// </summary>
      private const int MaxDecimals = 14;
      private const int LabelFontSize = 14;
      private StarDataCell currentCell;
      private readonly IDialogService _dialogService;
      /// <summary>
      /// Set in Init to record whether the cell had no appearance before a blank one was created,
      /// so UpdateStarDataCell can decide whether to drop it again.
      /// </summary>
      private bool cellAppearanceWasNull;

      #region private member

      private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
      private bool rtDisposed; // Flag to detect redundant calls.

      #endregion

      /// <summary>
      /// Create new SingleDataFieldOptions
      /// </summary>
      public SingleDataFieldOptions()
      {
         // Controls declared in XAML exist only after InitializeComponent, so Localize and any
         // other control access must follow it.
         InitializeComponent();
         // Resolved from the static Unity container; ShowColorPickerDialog uses it to show the
         // color picker.
         _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
         Localize();
      }

      /// <summary>
      /// Each string literal is a localization key passed to GetLocalized, not the text that is
      /// shown.
      /// </summary>
      private void Localize()
      {
         lblFormat.Text = "TreeItemFormat".GetLocalized();
         rbStandard.Content = "None".GetLocalized();
         rbCumulation.Content = "PeriodCumulation".GetLocalized();
         btnCellFontColor.ToolTip = "FontColor".GetLocalized();
         btnCellBackgroundColor.ToolTip = "CellColor".GetLocalized();
         btnCellBorderColor.ToolTip = "BorderColor".GetLocalized();
         btnResetAllAppearances.ToolTip = "AdoptSettingFromTableOptions".GetLocalized();
         tbReadWrite.Text = "ReadWrite".GetLocalized();
         lblFixedSingleDataFieldsFormat.Text = "CellAppearance".GetLocalized();
         tbAnalysisOptions.Text = "AnalysisOptions".GetLocalized();
         tbDataOptions.Text = "DataOptions".GetLocalized();
         rbPeriodAverage.Content = "PeriodAverage".GetLocalized();
         // Wrapped in a TextBlock with wrapping so the long label can break over several lines
         // instead of staying on one line.
         rbReadWriteSingleValueBased.Content = new TextBlock { Text = "ReadWriteSingleValueBasedOnSelectedViewNode".GetLocalized(), TextWrapping = TextWrapping.Wrap };
         rbSendValueCurrentCell.Content = "SendValueOfTheCurrentCellToTheSelectedViewNode".GetLocalized();
         rbSendOffsetToCurrentCell.Content = "SendCurrentCellValueToOffsetSetRrowAndColumn".GetLocalized();
         tbColumnOffset.Text = "ColumnOffset".GetLocalized();
         tbRowOffset.Text = "RowOffset".GetLocalized();
         rbSendCurrentCellToValue.Content = "SendOffsetValueToCurrentCell".GetLocalized();
         lblScaling.Text = "Scaling".GetLocalized();
         lblDecimalPlaces.Text = "DecimalPlaces".GetLocalized();
         lblNumberFormatPosition.Text = "NumberFormatPosition".GetLocalized();
         lblNumberFormatString.Text = "NumberFormatString".GetLocalized();
         cbIgnoreSetSlicerForAllActions.Content = "IgnoreSetSlicerForAllActions".GetLocalized();
      }

      /// <summary>
      /// Loads CurrentCell into the controls and shapes the layout according to UseTileControl.
      /// Both must be set first, since currentCell is dereferenced without a null check.
      /// </summary>
      void IInitializableSettingsView.Init()
      {
         gridApperances.Visibility = rtUseTileControl ? Visibility.Collapsed : Visibility.Visible;

         // Tile mode hides rows 0 and 2 and fills the scaling, decimals and number-format
         // controls, which are filled only here. Outside tile mode, rows 3 and 4 are collapsed
         // instead and UpdateStarDataCell does not read those controls.
         if (rtUseTileControl)
         {
            gridSDFOptions.RowDefinitions[0].Height = new GridLength(0);
            gridSDFOptions.RowDefinitions[1].Height = new GridLength(130);
            gridSDFOptions.RowDefinitions[2].Height = new GridLength(0);

            lblScaling.FontSize = LabelFontSize;
            cmbScaling.FontSize = LabelFontSize;
            FillScalingLocalized();

            lblDecimalPlaces.FontSize = LabelFontSize;
            cmbDecimalPlaces.FontSize = LabelFontSize;
            FillDecimalPlacesLocalized();

            lblNumberFormatPosition.FontSize = LabelFontSize;
            cmbNumberFormatPosition.FontSize = LabelFontSize;
            Helpers.GeneralHelper.FillComboWithEnum<ENumberFormatPosition>(cmbNumberFormatPosition, "ENumberFormatPosition");
            // Selects the entry that matches the stored position; UpdateStarDataCell casts
            // SelectedIndex straight back to the enum, so the combo order has to follow the enum
            // order.
            Helpers.GeneralHelper.SelectItemInComboBox<ENumberFormatPosition>(cmbNumberFormatPosition, currentCell.NumberFormatPosition);

            lblNumberFormatString.FontSize = LabelFontSize;
            tbNumberFormatString.Text = currentCell.NumberFormatString;

            cbIgnoreSetSlicerForAllActions.FontSize = LabelFontSize;
            cbIgnoreSetSlicerForAllActions.IsChecked = currentCell.IgnoreSetSlicerForAllActions;
         }
         else
         {
            gridSDFOptions.RowDefinitions[1].Height = new GridLength(130);
            gridSDFOptions.RowDefinitions[3].Height = new GridLength(0);
            gridSDFOptions.RowDefinitions[4].Height = new GridLength(0);
         }

         gridOptions.Visibility = rtUseTileControl ? Visibility.Collapsed : Visibility.Visible;
         // Must be captured before the else branch below assigns a new appearance. After this
         // block CellAppearance is never null, which UpdateStarDataCell relies on.
         cellAppearanceWasNull = currentCell.CellAppearance is null;

         // Create new PresAppearance if CellAppearance was not defined.
         if (currentCell.CellAppearance is not null)
         {
            // Present HAlign combobox.
            if (currentCell.CellAppearance.TextHAlign == PresAppearance.HAlign.Left)
            {
               // Indices 0, 1 and 2 stand for Left, Center and Right, the same order
               // UpdateStarDataCell maps back. Any other value, such as Undefined, leaves the
               // combo's current selection.
               cbAppearanceHorizontal.SelectedIndex = 0;
            }
            else if (currentCell.CellAppearance.TextHAlign == PresAppearance.HAlign.Center)
            {
               cbAppearanceHorizontal.SelectedIndex = 1;
            }
            else if (currentCell.CellAppearance.TextHAlign == PresAppearance.HAlign.Right)
            {
               cbAppearanceHorizontal.SelectedIndex = 2;
            }

            // Present VAlign combobox.
            if (currentCell.CellAppearance.TextVAlign == PresAppearance.VAlign.Top)
            {
               cbAppearanceVertical.SelectedIndex = 0;
            }
            else if (currentCell.CellAppearance.TextVAlign == PresAppearance.VAlign.Center)
            {
               cbAppearanceVertical.SelectedIndex = 1;
            }
            else if (currentCell.CellAppearance.TextVAlign == PresAppearance.VAlign.Bottom)
            {
               cbAppearanceVertical.SelectedIndex = 2;
            }

            // Presenting a font properties with values
            ctlFixedSingleDataField.Init(currentCell.CellAppearance.FontData);

            // A stored size of -1 is shown as 8 in the size box; only the displayed text is set
            // here, and currentCell's FontData is not modified by this line.
            if (currentCell.CellAppearance.FontData.SizeInPoints == -1f)
            {
               ctlFixedSingleDataField.ComboBoxFontDataFontSize.Text = 8.ToString();
            }

            if (string.IsNullOrEmpty(currentCell.CellAppearance.FontData.Name))
            {
               // An empty font name shows the "Default" entry as selected.
               ctlFixedSingleDataField.ComboBoxFontDataFontName.SelectedItem = "Default";
            }

            btnCellFontColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(currentCell.CellAppearance.ForeColor);
            btnCellBackgroundColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(currentCell.CellAppearance.BackColor);
            btnCellBorderColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(currentCell.CellAppearance.BorderColor);
         }
         else
         {
            // With no appearance yet, a blank PresAppearance with fresh font data is created so
            // the controls and UpdateStarDataCell have an object to work on. The white, white and
            // transparent button colors below are the values the change test in UpdateStarDataCell
            // treats as untouched.
            currentCell.CellAppearance = new PresAppearance();
            currentCell.CellAppearance.FontData = new PresAppearance.WinFontData();
            ctlFixedSingleDataField.Init(currentCell.CellAppearance.FontData);
            btnCellFontColor.Background = new SolidColorBrush(Colors.White);
            btnCellBackgroundColor.Background = new SolidColorBrush(Colors.White);
            btnCellBorderColor.Background = new SolidColorBrush(Colors.Transparent);
         }

         // Any period option outside the three known values falls back to the Standard radio
         // button.
         switch (currentCell.PeriodOption)
         {
            case StarAnalysisOptions.EPLanravanPeriodOption.Cumulation:
               rbCumulation.IsChecked = true;
               break;
            case StarAnalysisOptions.EPLanravanPeriodOption.PeriodAverage:
               rbPeriodAverage.IsChecked = true;
               break;
            case StarAnalysisOptions.EPLanravanPeriodOption.Standard:
               rbStandard.IsChecked = true;
               break;
            default:
               rbStandard.IsChecked = true;
               break;
         }

         // The offset boxes start disabled; only the two offset cell types enable them through
         // FillNumericUpDownOffset.
         nupdColumnOffset.IsEnabled = false;
         nupdRowOffset.IsEnabled = false;

         // There is no default branch: an unknown cell type leaves every type radio button as it
         // was.
         switch (CurrentCell.StarDataCellType)
         {
            case EStarDataCellType.ReadWrite:
               rbReadWriteSingleValueBased.IsChecked = true;
               break;
            case EStarDataCellType.FixedValue:
               rbSendValueCurrentCell.IsChecked = true;
               break;
            case EStarDataCellType.OffsetToCurrentPos:
               rbSendOffsetToCurrentCell.IsChecked = true;
               FillNumericUpDownOffset();
               break;
            case EStarDataCellType.CurrentPosToOffset:
               rbSendCurrentCellToValue.IsChecked = true;
               FillNumericUpDownOffset();
               break;
         }

         // Offsets are loaded for every cell type, even when the boxes stay disabled, so switching
         // the type later keeps the stored values.
         nupdColumnOffset.Value = currentCell.ColOffset;
         nupdRowOffset.Value = currentCell.RowOffset;
      }

      /// <summary>
      /// Enables both offset boxes and loads the cell's offsets; Init sets the same values again
      /// right after the type switch.
      /// </summary>
      private void FillNumericUpDownOffset()
      {
         nupdRowOffset.IsEnabled = true;
         nupdColumnOffset.IsEnabled = true;

         nupdRowOffset.Value = CurrentCell.RowOffset;
         nupdColumnOffset.Value = CurrentCell.ColOffset;
      }

      /// <summary>
      /// Fills the combo with localized enum names in declaration order and selects the index the
      /// helper derives from ScaleType. UpdateStarDataCell maps the selected text back with
      /// GetEScaleTypeFromString.
      /// </summary>
      private void FillScalingLocalized()
      {
         if (cmbScaling.Items != null)
         {
            cmbScaling.Items.Clear();

            foreach (var option in Enum.GetNames(typeof(EStarAnalysisScaling)))
            {
               cmbScaling.Items.Add(option.GetLocalized());
            }

            cmbScaling.SelectedIndex = Helpers.GeneralHelper.GetSelectedAnalysisScalingOption(currentCell.ScaleType);
         }
      }

      /// <summary>
      /// Entry 0 is "Automatic" and entry n+1 holds n decimals, so 2 decimals sit at index 3.
      /// UpdateStarDataCell subtracts one, so "Automatic" writes back -1.
      /// </summary>
      private void FillDecimalPlacesLocalized()
      {
         if (cmbDecimalPlaces.Items != null)
         {
            cmbDecimalPlaces.Items.Clear();
            cmbDecimalPlaces.Items.Add("Automatic".GetLocalized());

            for (var i = 0; i <= MaxDecimals; i++)
            {
               cmbDecimalPlaces.Items.Add(Convert.ToInt32(i));
            }

            // Negative decimals select "Automatic"; a stored 0 selects the entry 0, so saving
            // writes 0 back.
            if (currentCell.Decimals < 0)
            {
               cmbDecimalPlaces.SelectedIndex = 0;
            }
            else
            {
               cmbDecimalPlaces.SelectedIndex = Helpers.GeneralHelper.GetSelectedAnalysisDecimalPlaces(currentCell.Decimals, MaxDecimals);
            }
         }
      }

      /// <summary>
      /// Writes the controls into the cell, then hands rtTableDef to the callback; a null callback
      /// only skips that hand-off.
      /// </summary>
      void ISettingsView<PresTableDef>.UpdateData(Action<PresTableDef> afterUpdateAction)
      {
         UpdateStarDataCell();

         if (afterUpdateAction is not null)
         {
            afterUpdateAction.Invoke(rtTableDef);
         }
      }

      /// <summary>
      /// Updates the chache cell of the star diagram using the diagram option menu.
      /// </summary>
      public void UpdateDataTileControl()
      {
         // No table callback here, and in tile mode UpdateStarDataCell also skips merging the cell
         // into rtTableDef.
         UpdateStarDataCell();
      }

      /// <summary>
      /// Copies the control values back into currentCell. Init must have run first, since
      /// CellAppearance is dereferenced without a null check.
      /// </summary>
      private void UpdateStarDataCell()
      {
         // Update the textAlign of the CellAppearance with HAlign
         if (cbAppearanceHorizontal.SelectedIndex == 0)
         {
            currentCell.CellAppearance.TextHAlign = PresAppearance.HAlign.Left;
         }
         else if (cbAppearanceHorizontal.SelectedIndex == 1)
         {
            currentCell.CellAppearance.TextHAlign = PresAppearance.HAlign.Center;
         }
         else if (cbAppearanceHorizontal.SelectedIndex == 2)
         {
            currentCell.CellAppearance.TextHAlign = PresAppearance.HAlign.Right;
         }
         else
         {
            // A SelectedIndex of -1, for example after a reset cleared the selection, stores
            // Undefined.
            currentCell.CellAppearance.TextHAlign = PresAppearance.HAlign.Undefined;
         }

         // Update the textAlign of the CellAppearance with VAlign
         if (cbAppearanceVertical.SelectedIndex == 0)
         {
            currentCell.CellAppearance.TextVAlign = PresAppearance.VAlign.Top;
         }
         else if (cbAppearanceVertical.SelectedIndex == 1)
         {
            currentCell.CellAppearance.TextVAlign = PresAppearance.VAlign.Center;
         }
         else if (cbAppearanceVertical.SelectedIndex == 2)
         {
            currentCell.CellAppearance.TextVAlign = PresAppearance.VAlign.Bottom;
         }
         else
         {
            // The vertical combo follows the same rule: no selection stores Undefined.
            currentCell.CellAppearance.TextVAlign = PresAppearance.VAlign.Undefined;
         }

         // Take over the FontData properties in AbstractPresentationArea
         currentCell.CellAppearance.FontData = ctlFixedSingleDataField.GetFontData();

         // Take over the color of the FontData in AbstractPresentationArea
         currentCell.CellAppearance.ForeColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnCellFontColor.Background);
         // These casts assume each color button's Background is a SolidColorBrush, which every
         // assignment to these buttons in this class provides.
         currentCell.CellAppearance.BackColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnCellBackgroundColor.Background);
         currentCell.CellAppearance.BorderColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnCellBorderColor.Background);

         if (cellAppearanceWasNull)
         {
            // CellAppearance is taken over if properties are set by a user or if there are any modified FontData properties.
            var cellAppearanceChanged = currentCell.CellAppearance.TextHAlign != PresAppearance.HAlign.Undefined ||
                                        currentCell.CellAppearance.TextVAlign != PresAppearance.VAlign.Undefined ||
                                        !currentCell.CellAppearance.ForeColor.isWhite ||
                                        !currentCell.CellAppearance.BackColor.isWhite ||
                                        !StyleHelper.IsTransparent(currentCell.CellAppearance.BorderColor);

            var defaultFontData = new PresAppearance.WinFontData();

            // The appearance is set back to null only when alignment is still Undefined, the font
            // and back colors are white, the border is transparent, and CompareAllMembers against
            // a fresh WinFontData returns false.
            if (!cellAppearanceChanged && !ProtobufHelper.CompareAllMembers<PresAppearance.WinFontData>(defaultFontData, currentCell.CellAppearance.FontData))
            {
               currentCell.CellAppearance = null;
            }
         }

         // Selected values will be set
         if (rbStandard.IsChecked == true)
         {
            currentCell.PeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.Standard;
         }
         else if (rbCumulation.IsChecked == true)
         {
            currentCell.PeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.Cumulation;
         }
         else if (rbPeriodAverage.IsChecked == true)
         {
            currentCell.PeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.PeriodAverage;
         }

         // If no type radio button is checked, the cell type keeps its previous value; the period
         // option above behaves the same way.
         if (rbReadWriteSingleValueBased.IsChecked == true)
         {
            currentCell.StarDataCellType = EStarDataCellType.ReadWrite;
         }
         else if (rbSendValueCurrentCell.IsChecked == true)
         {
            currentCell.StarDataCellType = EStarDataCellType.FixedValue;
         }
         else if (rbSendOffsetToCurrentCell.IsChecked == true)
         {
            currentCell.StarDataCellType = EStarDataCellType.OffsetToCurrentPos;
         }
         else if (rbSendCurrentCellToValue.IsChecked == true)
         {
            currentCell.StarDataCellType = EStarDataCellType.CurrentPosToOffset;
         }

         // Only outside tile mode is the edited cell merged into rtTableDef.StarDataCells, and
         // only when the helper reports it as modified.
         if (!rtUseTileControl && SingleDataFieldFHelper.CheckIfCellWasModified(currentCell))
         {
            rtTableDef.StarDataCells = SingleDataFieldFHelper.UpdatedStarDatacels(rtTableDef.StarDataCells, currentCell);
         }

         // An empty offset box stores 0; a filled one is cast to int, so 2.7 becomes 2.
         if (!nupdColumnOffset.Value.HasValue)
         {
            currentCell.ColOffset = 0;
         }
         else
         {
            currentCell.ColOffset = (int)nupdColumnOffset.Value.Value;
         }

         if (!nupdRowOffset.Value.HasValue)
         {
            currentCell.RowOffset = 0;
         }
         else
         {
            currentCell.RowOffset = (int)nupdRowOffset.Value.Value;
         }

         if (rtUseTileControl)
         {
            // Index 0 ("Automatic") gives -1 and index 3 gives 2 decimals, mirroring
            // FillDecimalPlacesLocalized.
            currentCell.Decimals = cmbDecimalPlaces.SelectedIndex - 1;
            var scalingString = (string)cmbScaling.SelectedItem;
            currentCell.ScaleType = Helpers.GeneralHelper.GetEScaleTypeFromString(scalingString);
            currentCell.NumberFormatPosition = (ENumberFormatPosition)cmbNumberFormatPosition.SelectedIndex;
            currentCell.NumberFormatString = tbNumberFormatString.Text;
            // IsChecked.Value requires the check box to hold true or false; an indeterminate null
            // state would throw here.
            currentCell.IgnoreSetSlicerForAllActions = cbIgnoreSetSlicerForAllActions.IsChecked.Value;
         }
      }

      /// <summary>
      /// Opens the picker seeded with the clicked button's current color and stores the choice as
      /// that button's Background; cancelling leaves it unchanged. The button background holds the
      /// chosen color until UpdateStarDataCell reads it.
      /// </summary>
      private void ColorButton_Click(object pmSender, RoutedEventArgs e)
      {
         if (pmSender is Button buttonClicked)
         {
            var fixedColor = StyleHelper.GetArgbColorFromBrush(((SolidColorBrush)buttonClicked.Background));
            var newColor = ShowColorPickerDialog(fixedColor);

            if (newColor is not null)
            {
               buttonClicked.Background = StyleHelper.GetSolidColorBrushFromArgbColor(newColor);
            }
         }
      }

      private ArgbColor ShowColorPickerDialog(ArgbColor fixedColor)
      {
         var colorPickerDialog = new ColorPickerDialog();
         colorPickerDialog.Init(fixedColor);
         // Waits synchronously on the async dialog through GetAwaiter().GetResult() so that a
         // plain value can be returned; ConfigureAwait(true) keeps any continuation on the
         // captured context.
         var result = _dialogService.ShowDialogWithResultAsync(new DialogPar
         {
            DialogType = DialogType.Dialog,
            Content = colorPickerDialog,
            Width = 680,
            Height = 540,
            CanResize = false,
            CanMaximize = false,
         })
            .ConfigureAwait(true)
            .GetAwaiter()
            .GetResult();

         // Any result other than OK returns null, which ColorButton_Click treats as no change.
         return result == DialogResult.OK ? colorPickerDialog.GetData() : null;
      }

      void ISettingsView<PresTableDef>.SetData(PresTableDef data)
      {
         // Stores the result of ProtobufHelper.Clone rather than the passed reference; this field
         // is what UpdateData hands to its callback.
         rtTableDef = ProtobufHelper.Clone<PresTableDef>(data);
      }

      #region EventHandlers/Methods

      /// <summary>
      /// The two offset-based cell types enable the offset boxes and the other two disable them;
      /// the values in the boxes are kept either way.
      /// </summary>
      private void RbSendOffsetToCurrentCell_Checked(object sender, RoutedEventArgs e)
      {
         EnableUpdowndsOffset();
      }

      private void RbSendCurrentCellToValue_Checked(object sender, RoutedEventArgs e)
      {
         EnableUpdowndsOffset();
      }

      private void RbReadWriteSingleValueBased_Checked(object sender, RoutedEventArgs e)
      {
         DisableNumericUpdowndsOffset();
      }

      private void RbSendValueCurrentCell_Checked(object sender, RoutedEventArgs e)
      {
         DisableNumericUpdowndsOffset();
      }

      private void DisableNumericUpdowndsOffset()
      {
         nupdColumnOffset.IsEnabled = false;
         nupdRowOffset.IsEnabled = false;
      }

      private void EnableUpdowndsOffset()
      {
         nupdRowOffset.IsEnabled = true;
         nupdColumnOffset.IsEnabled = true;
      }

      /// <summary>
      /// Reports no validation failure, so every entered value is accepted.
      /// </summary>
      public bool CheckUpdateData()
      {
         return true;
      }

      /// <summary>
      /// Loads the table-wide SingleDataFieldsAppearance into the controls and falls back to fixed
      /// values where it is missing. Nothing reaches the cell until UpdateStarDataCell runs.
      /// </summary>
      private void ButtonResetToDefault_Click(object pmSender, RoutedEventArgs pmEventArgs)
      {
         // Reset to default
         cbAppearanceHorizontal.SelectedItem = null;
         cbAppearanceVertical.SelectedItem = null;

         #region SingleDataFieldsAppearance

         if (rtTableDef.SingleDataFieldsAppearance is not null)
         {
            // Present HAlign combobox.
            if (rtTableDef.SingleDataFieldsAppearance.TextHAlign == PresAppearance.HAlign.Left)
            {
               cbAppearanceHorizontal.SelectedIndex = 0;
            }
            else if (rtTableDef.SingleDataFieldsAppearance.TextHAlign == PresAppearance.HAlign.Center)
            {
               cbAppearanceHorizontal.SelectedIndex = 1;
            }
            else if (rtTableDef.SingleDataFieldsAppearance.TextHAlign == PresAppearance.HAlign.Right)
            {
               cbAppearanceHorizontal.SelectedIndex = 2;
            }

            // Present VAlign combobox.
            if (rtTableDef.SingleDataFieldsAppearance.TextVAlign == PresAppearance.VAlign.Top)
            {
               cbAppearanceVertical.SelectedIndex = 0;
            }
            else if (rtTableDef.SingleDataFieldsAppearance.TextVAlign == PresAppearance.VAlign.Center)
            {
               cbAppearanceVertical.SelectedIndex = 1;
            }
            else if (rtTableDef.SingleDataFieldsAppearance.TextVAlign == PresAppearance.VAlign.Bottom)
            {
               cbAppearanceVertical.SelectedIndex = 2;
            }

            ctlFixedSingleDataField.Init(rtTableDef.SingleDataFieldsAppearance.FontData);
         }
         else
         {
            // With no table appearance, the font toggles and both combos are cleared and show
            // localized placeholder texts instead.
            ctlFixedSingleDataField.ToggleButtonFontDataBold.IsChecked = false;
            ctlFixedSingleDataField.ToggleButtonFontDataItalic.IsChecked = false;
            ctlFixedSingleDataField.ToggleButtonFontDataUnderline.IsChecked = false;

            ctlFixedSingleDataField.ComboBoxFontDataFontName.SelectedItem = null;
            ctlFixedSingleDataField.ComboBoxFontDataFontName.DefaultText = "FontName".GetLocalized();

            ctlFixedSingleDataField.ComboBoxFontDataFontSize.SelectedItem = null;
            ctlFixedSingleDataField.ComboBoxFontDataFontSize.DefaultText = "FontSize".GetLocalized();
         }

         #endregion SingleDataFieldsAppearance

         #region btnCellFontColor

         // Colors come from the table only when its appearance exists and
         // SingleDataFieldsAppearanceIsConverted is set; otherwise the font color falls back to
         // black.
         if (rtTableDef.SingleDataFieldsAppearance is not null && rtTableDef.SingleDataFieldsAppearanceIsConverted)
         {
            btnCellFontColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTableDef.SingleDataFieldsAppearance.ForeColor);
         }
         else
         {
            btnCellFontColor.Background = new SolidColorBrush(Colors.Black);
         }

         #endregion btnCellFontColor

         #region btnCellBackgroundColor

         if (rtTableDef.SingleDataFieldsAppearance is not null && rtTableDef.SingleDataFieldsAppearanceIsConverted)
         {
            btnCellBackgroundColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTableDef.SingleDataFieldsAppearance.BackColor);
         }
         else
         {
            // Background used when the table supplies no converted appearance.
            btnCellBackgroundColor.Background = new SolidColorBrush(Colors.Fuchsia);
         }

         #endregion btnCellBackgroundColor

         #region btnCellBorderColor

         // The border color is always this fixed value, whatever the table holds.
         btnCellBorderColor.Background = StyleHelper.GetSolidColorBrushFromHexValue("#FFD7D7D7");
         #endregion btnCellBorderColor
      }

      /// <summary>
      /// Returns the controls to the blank state that Init builds for a cell without an appearance:
      /// no alignment, default font data, white font and background, and a transparent border.
      /// These are the values UpdateStarDataCell's change test sees as untouched.
      /// </summary>
      private void BtnDelete_Click(object sender, RoutedEventArgs e)
      {
         // Reset to default
         cbAppearanceHorizontal.SelectedItem = null;
         cbAppearanceVertical.SelectedItem = null;

         ctlFixedSingleDataField.ToggleButtonFontDataBold.IsChecked = false;
         ctlFixedSingleDataField.ToggleButtonFontDataItalic.IsChecked = false;
         ctlFixedSingleDataField.ToggleButtonFontDataUnderline.IsChecked = false;
         ctlFixedSingleDataField.Init(new PresAppearance.WinFontData());

         btnCellFontColor.Background = new SolidColorBrush(Colors.White);
         btnCellBackgroundColor.Background = new SolidColorBrush(Colors.White);
         btnCellBorderColor.Background = new SolidColorBrush(Colors.Transparent);
      }

      private void cmbNumberFormatPosition_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         // The format string is editable unless the selected index equals
         // ENumberFormatPosition.None, which relies on the combo listing the enum in value order.
         tbNumberFormatString.IsEnabled = cmbNumberFormatPosition.SelectedIndex != (int)ENumberFormatPosition.None;
      }

      #endregion EventHandlers/Methods

      #region IDisposable

      /// <summary>
      /// Public implementation of Dispose pattern callable by consumers.
      /// </summary>
      public void Dispose()
      {
         Dispose(true);

         ctlFixedSingleDataField?.Dispose();
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Protected implementation of Dispose pattern.
      /// </summary>
      /// <param name="pmDisposing"></param>
      private void Dispose(bool pmDisposing)
      {
         // This guard turns every call after the first into a no-op.
         if (rtDisposed)
         {
            return;
         }

         // With pmDisposing true, the handle, the font control and both offset boxes are disposed;
         // the flag is set even when pmDisposing is false.
         if (pmDisposing)
         {
            rtHandle.Dispose();

            // Dispose managed resources.
            ctlFixedSingleDataField?.Dispose();
            nupdColumnOffset?.Dispose();
            nupdRowOffset?.Dispose();
         }

         // Note disposing has been done.
         rtDisposed = true;
      }
      #endregion IDisposable
   }
}
