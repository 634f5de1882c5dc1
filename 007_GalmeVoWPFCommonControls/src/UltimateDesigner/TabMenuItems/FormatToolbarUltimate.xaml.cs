/*
 * A toolbar panel that mirrors and edits the per-row or per-column formatting flags of whichever
 * grid item is selected in a designer view. SetInfos supplies the view and a column/row flag, then
 * subscribes to the view's selection event so that the checkboxes and colour buttons are refreshed
 * from the selected StarUltimateColRow. User clicks flow back the other way: CheckBoxClick and
 * ColorButton_Click push each change to the view, always passing the stored column/row flag. The
 * two "values red" checkboxes rely on the colour buttons: turning one on with no colour chosen
 * opens the colour picker first. SetInfos must be called before any click handler runs, since they
 * use the stored view.
 */
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.CommonControls.UltimateDesigner;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.SyncfusionControls;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.AllPower;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Unity;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner.TabMenuItems
{
    /// <summary>
    /// Interaction logic for FormatToolbarUltimate.xaml
    /// </summary>
    public partial class FormatToolbarUltimate : UserControl
    {
        /// <summary>
        /// Decides whether the target is a column (true) or a row; it is passed to every setter on
        /// the view and is the only thing that enables the "ignore row format" checkbox.
        /// </summary>
        private bool _isCol;
        /// <summary>
        /// Set only by SetInfos; stays null until then.
        /// </summary>
        private BelveRio.CommonControls.IUltimateDesignerView ultimateDesignerMain;

        private readonly IDialogService _dialogService;

        /// <summary>
        /// The dialog service comes from the shared Unity container rather than from a constructor
        /// parameter, so the control can still be created from XAML.
        /// </summary>
        public FormatToolbarUltimate()
        {
            InitializeComponent();
            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
        }

        /// <summary>
        /// Can be called more than once, for example with another view or another column/row flag;
        /// the latest call wins.
        /// </summary>
        public void SetInfos(BelveRio.CommonControls.IUltimateDesignerView ultimateDesigner, bool isCol, UltimateDesignerTabMenu ultimateDesignerTabMenu)
        {
            ultimateDesignerMain = ultimateDesigner;
            _isCol = isCol;
            // With null event args the handler's cast fails, so this call leaves the controls as
            // they are and only toggles the init flag.
            UltimateDesignerMainCellSelectionChanged(null, null);
            // Removing the handler before adding it keeps a repeated SetInfos on the same view
            // from subscribing twice, which would refresh the controls twice per selection change.
            ultimateDesignerMain.CellSelectionChanged -= UltimateDesignerMainCellSelectionChanged;
            ultimateDesignerMain.CellSelectionChanged += UltimateDesignerMainCellSelectionChanged;
        }

        /// <summary>
        /// Only UltimateEventArgs are acted on; any other args, including null, leave every control
        /// unchanged.
        /// </summary>
        private void UltimateDesignerMainCellSelectionChanged(object? sourceIn, EventArgs? eIn)
        {
            isInInit = true;
            UltimateEventArgs? eventArgsCSC = eIn as UltimateEventArgs;
            if (eventArgsCSC != null)
            {
                // A selection that is not a StarUltimateColRow, such as an empty selection, takes
                // the else branch, which clears and disables the checkboxes.
                StarUltimateColRow? starUltimateColRow = eventArgsCSC.SelectedGridItem as StarUltimateColRow;
                if (starUltimateColRow != null)
                {
                    cbCopyFormatToChilds.IsChecked = starUltimateColRow.CopyFormatToChilds;
                    cbIgnoreRowFormatInThisCol.IsChecked = starUltimateColRow.IgnoreRowFormatInThisCol;
                    cbShowNegativeValuesRed.IsChecked = starUltimateColRow.ShowNegativeValuesRed;
                    cbShowPositiveValuesRed.IsChecked = starUltimateColRow.ShowPositiveValuesRed;
                    // Colours are loaded here but the colour buttons are never disabled or reset,
                    // so in the else branch they keep the last item's colours.
                    btnNegativeValuesColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(starUltimateColRow.NegativeValuesColor);
                    btnPositiveValuesColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(starUltimateColRow.PositiveValuesColor);
                    cbSuppressInputColors.IsChecked = starUltimateColRow.SuppressInputColors;
                    cbCopyFormatToChilds.IsEnabled = true;
                    cbShowNegativeValuesRed.IsEnabled = true;
                    cbShowPositiveValuesRed.IsEnabled = true;
                    cbSuppressInputColors.IsEnabled = true;
                    // Ignoring row format only applies when this toolbar edits a column; for rows
                    // the box shows the stored value but cannot be changed.
                    if (_isCol)
                    {
                        cbIgnoreRowFormatInThisCol.IsEnabled = true;
                    }
                    else
                    {
                        cbIgnoreRowFormatInThisCol.IsEnabled = false;
                    }
                }
                else
                {
                    cbCopyFormatToChilds.IsChecked = false;
                    cbIgnoreRowFormatInThisCol.IsChecked = false;
                    cbShowNegativeValuesRed.IsChecked = false;
                    cbShowPositiveValuesRed.IsChecked = false;
                    cbSuppressInputColors.IsChecked = false;
                    cbCopyFormatToChilds.IsEnabled = false;
                    cbIgnoreRowFormatInThisCol.IsEnabled = false;
                    cbShowNegativeValuesRed.IsEnabled = false;
                    cbShowPositiveValuesRed.IsEnabled = false;
                    cbSuppressInputColors.IsEnabled = false;
                }
            }
            isInInit = false;
        }

        #region Right

        /// <summary>
        /// Shared click handler for all five checkboxes, told apart by their XAML Name; a sender
        /// that is not a CheckBox, or an unknown name, does nothing.
        /// </summary>
        private void CheckBoxClick(object sender, RoutedEventArgs e)
        {
            try
            {
                string name = "";
                if (sender is System.Windows.Controls.CheckBox)
                {
                    System.Windows.Controls.CheckBox? checkBox = sender as System.Windows.Controls.CheckBox;
                    if (checkBox != null)
                    {
                        name = checkBox.Name;
                    }
                }
                if (!string.IsNullOrEmpty(name))
                {
                    switch (name)
                    {
                        case "cbCopyFormatToChilds":
                            // The nullable IsChecked is converted to a plain bool before it is
                            // sent to the view.
                            bool copyFormatToChilds = StarNavigationUtilities.ConvertToBool(cbCopyFormatToChilds.IsChecked);
                            ultimateDesignerMain.SetCopyFormatToChilds(copyFormatToChilds, _isCol);
                            break;
                        case "cbIgnoreRowFormatInThisCol":
                            bool ignoreRowFormat = StarNavigationUtilities.ConvertToBool(cbIgnoreRowFormatInThisCol.IsChecked);
                            ultimateDesignerMain.SetIgnoreRowFormatInThisCol(ignoreRowFormat, _isCol);
                            break;
                        case "cbShowNegativeValuesRed":
                            bool showNegativeRed = StarNavigationUtilities.ConvertToBool(cbShowNegativeValuesRed.IsChecked);
                            ultimateDesignerMain.SetShowNegativeValuesRed(showNegativeRed, _isCol);
                            // Turning the flag on needs a colour. The button's Background serves
                            // as a "no colour chosen" marker when it is the shared
                            // Brushes.Transparent instance (a reference comparison).
                            if (showNegativeRed)
                            {
                                if (btnNegativeValuesColor.Background == Brushes.Transparent)
                                {
                                    // Raising Click runs ColorButton_Click, which waits for the
                                    // picker dialog to close, so Background below already reflects
                                    // the user's choice.
                                    btnNegativeValuesColor.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, btnNegativeValuesColor));
                                    // Still transparent means the picker was cancelled, so the
                                    // checkbox and the view are both set back to off. Example:
                                    // check the box, press Cancel, and the box ends up unchecked.
                                    if (btnNegativeValuesColor.Background == Brushes.Transparent)
                                    {
                                        cbShowNegativeValuesRed.IsChecked = false;
                                        ultimateDesignerMain.SetShowNegativeValuesRed(false, _isCol);
                                    }
                                }
                            }
                            else
                            {
                                // Resetting to the transparent marker makes the next check open
                                // the picker again instead of reusing the old colour.
                                btnNegativeValuesColor.Background = Brushes.Transparent;
                            }
                            break;
                        case "cbShowPositiveValuesRed":
                            bool showPositiveRed = StarNavigationUtilities.ConvertToBool(cbShowPositiveValuesRed.IsChecked);
                            ultimateDesignerMain.SetShowPositiveValuesRed(showPositiveRed, _isCol);
                            if (showPositiveRed)
                            {
                                if (btnPositiveValuesColor.Background == Brushes.Transparent)
                                {
                                    // Same sequence as the negative-values case: pick a colour
                                    // first, and undo the check if the picker is cancelled.
                                    btnPositiveValuesColor.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, btnPositiveValuesColor));
                                    if (btnPositiveValuesColor.Background == Brushes.Transparent)
                                    {
                                        cbShowPositiveValuesRed.IsChecked = false;
                                        ultimateDesignerMain.SetShowPositiveValuesRed(false, _isCol);
                                    }
                                }
                            }
                            else
                            {
                                btnPositiveValuesColor.Background = Brushes.Transparent;
                            }
                            break;
                        case "cbSuppressInputColors":
                            bool suppressInputColors = StarNavigationUtilities.ConvertToBool(cbSuppressInputColors.IsChecked);
                            ultimateDesignerMain.SetSuppressInputColors(suppressInputColors, _isCol);
                            break;
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // Any exception from the view setters is logged here instead of propagating out of
                // the click event.
                Logger.Log(string.Format("Error0", ex.Message));
            }
        }

        private void cbShowNegativeValuesRed_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void cbShowNegativeValuesRed_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Set to true while the selection handler fills the controls and back to false afterwards.
        /// </summary>
        private bool isInInit = true;

        private void cbShowPositiveValuesRed_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void cbShowPositiveValuesRed_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Handles both colour buttons, told apart by Name; the current Background is the colour
        /// the picker starts with.
        /// </summary>
        private void ColorButton_Click(object pmSender, RoutedEventArgs e)
        {
            Button? button = pmSender as Button;
            if (button != null)
            {
                // When the button still holds the transparent marker, the picker starts from that
                // colour's ARGB value.
                ArgbColor backgroundColor = StyleHelper.GetArgbColorFromBrush(button.Background);

                ColorPickerDialog colorPicker = new ColorPickerDialog();
                colorPicker.Init(backgroundColor);

                DialogPar currentDialogPar;
                // A fixed 680 by 540 dialog with OK and Cancel that cannot be resized or
                // maximized.
                currentDialogPar = new DialogPar()
                {
                    DialogType = DialogType.MediumWithCancel,
                    Content = colorPicker,
                    Width = 680,
                    Height = 540,
                    CanResize = false,
                    CanMaximize = false
                };

                Task<DialogResult> result = _dialogService.ShowDialogWithResultAsync(currentDialogPar);
                // The task is waited on synchronously, so this handler returns only after the
                // dialog closes. CheckBoxClick depends on that to check Background right after
                // raising Click.
                if (result.ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
                {
                    // On Cancel or any result other than OK, nothing is changed, so a transparent
                    // button stays transparent.
                    backgroundColor = colorPicker.GetData();
                    if (button.Name.Equals("btnNegativeValuesColor"))
                    {
                        button.Background = StyleHelper.GetSolidColorBrushFromArgbColor(backgroundColor);
                        // The tooltip shows a localized label and the name of the new colour. This
                        // button uses the "TextColor" key, the positive button uses
                        // "BackgroundColor".
                        ToolTipService.SetToolTip(button, ResourceExtensions.GetLocalized("TextColor") + "\n" + StyleHelper.GetColorName((SolidColorBrush)button.Background));
                        // The new colour is saved to the view only after the button itself shows
                        // it.
                        ultimateDesignerMain.SetNegativeValuesColor(backgroundColor, _isCol);
                    }
                    else if (button.Name.Equals("btnPositiveValuesColor"))
                    {
                        button.Background = StyleHelper.GetSolidColorBrushFromArgbColor(backgroundColor);
                        ToolTipService.SetToolTip(button, ResourceExtensions.GetLocalized("BackgroundColor") + "\n" + StyleHelper.GetColorName((SolidColorBrush)button.Background));
                        ultimateDesignerMain.SetPositiveValuesColor(backgroundColor, _isCol);
                    }
                }
            }
        }

        #endregion
    }
}
