/*
 * Edits the column settings of a table definition in a WPF options panel. SetData stores a clone,
 * Init loads that clone into checkboxes and numeric boxes and sets the localized captions, and
 * UpdateData writes the controls back into the clone and passes it to a callback. The key and
 * alias number boxes exclude each other, using -1 as the unset value. Turning a column filter on
 * asks for an indicator color while none is set. SetData must run and rtAllPowerResult must be
 * assigned before Init, because both are read while loading.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using Unity;

#pragma warning disable 1591

namespace SolriNia.WPF.TableOptions
{
    /// <summary>
    /// Interaction logic for TableOptionsCols.xaml
    /// part of <seealso cref="TableOptionsView"/>
    /// </summary>
    public partial class TableOptionsCols : ISettingsView<PresTableDef>, IDisposable, IInitializableSettingsView
    {
        /// <summary>
        /// Working copy of the table definition. SetData replaces it with a clone, the controls are
        /// loaded from it and written back to it, and UpdateData hands this same instance to the
        /// caller.
        /// </summary>
        private PresTableDef rtTableDef;

        /// <summary>
        /// Must be set before Init, because Localize and FillOptions read StarDataset.IsRelational.
        /// It picks a caption and locks the sorting, key and alias settings for relational
        /// datasets.
        /// </summary>
        public AllPowerResult rtAllPowerResult;
        /// <summary>
        /// Resolved once from the shared container and used only to show the color picker.
        /// </summary>
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Set by the first Dispose so that later calls return at once.
        /// </summary>
        private bool rtDisposed;
        /// <summary>
        /// Owned by this view and disposed in Dispose(true).
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        public TableOptionsCols()
        {
            // Creates the named controls from the XAML; they hold no table data until Init runs.
            InitializeComponent();
            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
        }

        #region ISettingsView

        public void UpdateData(Action<PresTableDef> afterUpdateAction)
        {
            // Copies the control values into rtTableDef first, so the callback receives the edited
            // clone; a null callback just skips the hand-off.
            UpdateOptionsCols();
            afterUpdateAction?.Invoke(rtTableDef);
        }

        public void UpdateDataTileControl()
        {
            // nothing to do
        }

        public void SetData(PresTableDef data)
        {
            // Cloning keeps edits away from the caller's object until UpdateData passes the clone
            // back.
            rtTableDef = data.Clone();
        }

        #endregion ISettingsView

        #region IInitializableSettingsView

        public void Init()
        {
            // FillOptions runs before Localize; FillOptions catches and logs its own errors, while
            // Localize does not.
            FillOptions();
            Localize();
        }

        private void Localize()
        {
            #region ColumnsTab

            lblGeneralHeader.Text = ResourceExtensions.GetLocalized("ColHeader");
            cbShowColumnHeaders.Content = ResourceExtensions.GetLocalized("ShowColumnHeaders");
            cbActivateColumnSorting.Content = ResourceExtensions.GetLocalized("ActivateColumnSortingTableOptions");
            lblColHeaderHeight.Text = ResourceExtensions.GetLocalized("ColHeaderHeight");
            cbWrapHeaders.Content = ResourceExtensions.GetLocalized("AutomaticallyWrapColumnHeaders");
            // Relational datasets call the first filter column the first column; others call it
            // the element column.
            if (rtAllPowerResult.StarDataset.IsRelational)
            {          
                cbActivateFirstColFilter.Content = ResourceExtensions.GetLocalized("ActivateFilterForFirstColumn");
            }
            else
            {           
                cbActivateFirstColFilter.Content = ResourceExtensions.GetLocalized("ActivateFilterForElementColumn");
            }

            cbActivateOtherColsFilter.Content = ResourceExtensions.GetLocalized("ActivateFilterForOtherColumns");
            lblColumnsHeader.Text = ResourceExtensions.GetLocalized("Cols");
            cbHideFirstCol.Content = ResourceExtensions.GetLocalized("HideFirstColumn");
            lblNumberColsSkipped.Text = ResourceExtensions.GetLocalized("NumberOfFixedColumns");
            cbFixedWidthFirstCol.Content = ResourceExtensions.GetLocalized("FixedWidthFirstColumn");
            cbFixedWidthOtherCols.Content = ResourceExtensions.GetLocalized("FixedWidthOtherColumns");
            CheckBoxFixedWidthLastCol.Content = ResourceExtensions.GetLocalized("FixedWidthLastColumn");
            lblRowKeyAliasHeader.Text = ResourceExtensions.GetLocalized("AlternativeCaptions");
            lblColKeyNr.Text = ResourceExtensions.GetLocalized("KeyAlias");
            HeaderlineOthers.Text = ResourceExtensions.GetLocalized("Others");
            cbShowHorScrollBar.Content = ResourceExtensions.GetLocalized("ShowHorizontalScrollbar");
            #endregion ColumnsTab
        }

        private void FillOptions()
        {
            try
            {
                #region ColumnsTab

                // Loads the stored settings into the controls; if a step throws, the exception is
                // logged and the controls after it keep their earlier values.
                cbActivateColumnSorting.IsChecked = rtTableDef.ColumnSorting;

                cbShowColumnHeaders.IsChecked = rtTableDef.ShowColHeaders;

                nupdColHeaderHeight.Value = rtTableDef.ColHeaderHeight;
                ToolTipService.SetToolTip(nupdColHeaderHeight, ResourceExtensions.GetLocalized("ResizeToFitColHeaderHeight"));
                cbShowHorScrollBar.IsChecked = rtTableDef.ShowHorizontalScrollbar;

                cbHideFirstCol.IsChecked = rtTableDef.HideCol1;

                nupdNumberFixedCols.Value = rtTableDef.NrFixedColumns;

                nupdColKeyNumber.Value = rtTableDef.ColKeyNr;
                nupdColAliasNumber.Value = rtTableDef.ColAliasNr;

                // -1 marks an unset number. The alias box is enabled only while the key is -1, and
                // the next step does the reverse. With key 2 and alias -1, for example, only the
                // key box stays editable.
                int radix = Convert.ToInt32(nupdColKeyNumber.Value);
                nupdColAliasNumber.IsEnabled = (radix == -1);

                radix = Convert.ToInt32(nupdColAliasNumber.Value);
                nupdColKeyNumber.IsEnabled = (radix == -1);

                ToolTipService.SetToolTip(nupdColAliasNumber, ResourceExtensions.GetLocalized("ColAliasNumber"));
                ToolTipService.SetToolTip(nupdColKeyNumber, ResourceExtensions.GetLocalized("ColKeyNumber"));


                cbFixedWidthFirstCol.IsChecked = rtTableDef.HasFixedWithFirstCol;
                nupdFixedWidthFirstCol.Value = rtTableDef.FixedWithFirstCol;

                cbFixedWidthOtherCols.IsChecked = rtTableDef.HasFixedWithOtherCol;
                nupdFixedWidthOtherCols.Value = rtTableDef.FixedWithOtherCol;

                CheckBoxFixedWidthLastCol.IsChecked = rtTableDef.HasFixedWidthLastCol;
                nupdFixedWidthLastCol.Value = rtTableDef.FixedWidthLastCol;


                // FilterColors
                cbActivateFirstColFilter.Checked -= cbActivateFirstColFilter_Checked;
                cbActivateFirstColFilter.Unchecked -= cbActivateFirstColFilter_Unchecked;
                cbActivateOtherColsFilter.Checked -= cbActivateFirstColFilter_Checked;
                cbActivateOtherColsFilter.Unchecked -= cbActivateFirstColFilter_Unchecked;

                // The filter handlers are detached while the saved states load, so a stored true
                // does not fire Checked and open the color picker. The button background is not
                // set until further down, so that picker would otherwise open here.
                cbWrapHeaders.IsChecked = rtTableDef.WrapHeaders;
                cbActivateFirstColFilter.IsChecked = rtTableDef.FirstColFilter;
                cbActivateOtherColsFilter.IsChecked = rtTableDef.OtherColFilter;
                // The color button is usable only while at least one of the two filters is on.
                btnFilterIndicatorColor.IsEnabled = cbActivateFirstColFilter.IsChecked.Value ||
                                                    cbActivateOtherColsFilter.IsChecked.Value;


                // Reattached after loading; because they were removed first, a repeated Init still
                // leaves one subscription per event, since removing an absent handler does
                // nothing.
                cbActivateFirstColFilter.Checked += cbActivateFirstColFilter_Checked;
                cbActivateFirstColFilter.Unchecked += cbActivateFirstColFilter_Unchecked;
                cbActivateOtherColsFilter.Checked += cbActivateFirstColFilter_Checked;
                cbActivateOtherColsFilter.Unchecked += cbActivateFirstColFilter_Unchecked;


                // Runs after the key/alias enabling above, so relational datasets keep these three
                // controls disabled whatever numbers are stored.
                if (rtAllPowerResult.StarDataset.IsRelational)
                {
                    cbActivateColumnSorting.IsEnabled = false;
                    nupdColKeyNumber.IsEnabled = false;
                    nupdColAliasNumber.IsEnabled = false;
                }

                // The button background also holds the current color: UpdateOptionsCols reads it
                // back into FilterIndicatorColor, and the Checked handler tests it. The tooltip
                // shows the brush's text form.
                btnFilterIndicatorColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTableDef.FilterIndicatorColor);
                btnFilterIndicatorColor.ToolTip =
                    btnFilterIndicatorColor.ToolTip =
                        $"{ResourceExtensions.GetLocalized("Color")} : {btnFilterIndicatorColor.Background}";
                #endregion ColumnsTab
            }
            catch (Exception pmException)
            {
                PrinoVia.Helpers.Logger.Log(pmException);
            }
        }

        #endregion IInitializableSettingsView

        #region IUpdatableSettingsView

        private void UpdateOptionsCols()
        {
            try
            {
                #region ColumnsTab

                // A checkbox whose IsChecked is null leaves its setting unchanged. Numeric values
                // go through Convert.ToInt32, which turns a null Value into 0 and rounds ties to
                // even, so 2.5 becomes 2 and 3.5 becomes 4. If a step throws, it is logged and the
                // settings after it keep their earlier values.
                if (cbActivateColumnSorting.IsChecked != null)
                {
                    rtTableDef.ColumnSorting = cbActivateColumnSorting.IsChecked.Value;
                }

                if (cbShowColumnHeaders.IsChecked != null)
                {
                    rtTableDef.ShowColHeaders = cbShowColumnHeaders.IsChecked.Value;
                }

                rtTableDef.ColHeaderHeight = Convert.ToInt32(nupdColHeaderHeight.Value);

                if (cbShowHorScrollBar.IsChecked != null)
                {
                    rtTableDef.ShowHorizontalScrollbar = cbShowHorScrollBar.IsChecked.Value;
                }

                if (cbHideFirstCol.IsChecked != null)
                {
                    rtTableDef.HideCol1 = cbHideFirstCol.IsChecked.Value;
                }

                rtTableDef.NrFixedColumns = Convert.ToInt32(nupdNumberFixedCols.Value);

                rtTableDef.ColKeyNr = Convert.ToInt32(nupdColKeyNumber.Value);
                rtTableDef.ColAliasNr = Convert.ToInt32(nupdColAliasNumber.Value);

                if (cbFixedWidthFirstCol.IsChecked != null)
                {
                    rtTableDef.HasFixedWithFirstCol = cbFixedWidthFirstCol.IsChecked.Value;
                }

                rtTableDef.FixedWithFirstCol = Convert.ToInt32(nupdFixedWidthFirstCol.Value);

                if (cbFixedWidthOtherCols.IsChecked != null)
                {
                    rtTableDef.HasFixedWithOtherCol = cbFixedWidthOtherCols.IsChecked.Value;
                }

                rtTableDef.FixedWithOtherCol = Convert.ToInt32(nupdFixedWidthOtherCols.Value);

                if (CheckBoxFixedWidthLastCol.IsChecked != null)
                {
                    rtTableDef.HasFixedWidthLastCol = CheckBoxFixedWidthLastCol.IsChecked.Value;
                }

                rtTableDef.FixedWidthLastCol = Convert.ToInt32(nupdFixedWidthLastCol.Value);

                if (cbWrapHeaders.IsChecked != null)
                {
                    rtTableDef.WrapHeaders = cbWrapHeaders.IsChecked.Value;
                }

                if (cbActivateFirstColFilter.IsChecked != null)
                {
                    rtTableDef.FirstColFilter = cbActivateFirstColFilter.IsChecked.Value;
                }

                if (cbActivateOtherColsFilter.IsChecked != null)
                {
                    rtTableDef.OtherColFilter = cbActivateOtherColsFilter.IsChecked.Value;
                }

                #endregion ColumnsTab

                // Reads the color back from the button brush, which FillOptions and the click
                // handler keep in step with the chosen color.
                rtTableDef.FilterIndicatorColor = StyleHelper.GetArgbColorFromBrush(btnFilterIndicatorColor.Background);
            }
            catch (Exception pmException)
            {
                Logger.Log(pmException);
            }
        }

        #endregion IUpdatableSettingsView

        /// <summary>
        /// Keeps the key and alias numbers exclusive. Any key other than -1 disables the alias box,
        /// and a key of 0 or more also resets the alias to -1. The alias handler is detached during
        /// that reset so the programmatic change does not run it. Example: setting the key to 3
        /// makes the alias -1 and disabled, and setting it back to -1 re-enables the alias. A key
        /// of -2 disables the alias without resetting it.
        /// </summary>
        private void NupdColKeyNumberOnValueChanged(object pmSender, RoutedPropertyChangedEventArgs<double?> pmE)
        {
            try
            {
                int keyNumber = Convert.ToInt32(nupdColKeyNumber.Value);
                nupdColAliasNumber.IsEnabled = (keyNumber == -1);
                if (keyNumber >= 0)
                {
                    nupdColAliasNumber.ValueChanged -= NupdColAliasNumberOnValueChanged;
                    nupdColAliasNumber.Value = -1;
                    nupdColAliasNumber.ValueChanged += NupdColAliasNumberOnValueChanged;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Mirrors the key handler: an alias other than -1 disables the key box. An alias of 0 or
        /// more resets the key to -1, with the key handler detached during the reset.
        /// </summary>
        private void NupdColAliasNumberOnValueChanged(object pmSender, RoutedPropertyChangedEventArgs<double?> pmE)
        {
            try
            {
                int aliasNumber = Convert.ToInt32(nupdColAliasNumber.Value);
                nupdColKeyNumber.IsEnabled = (aliasNumber == -1);
                if (aliasNumber >= 0)
                {
                    nupdColKeyNumber.ValueChanged -= NupdColKeyNumberOnValueChanged;
                    nupdColKeyNumber.Value = -1;
                    nupdColKeyNumber.ValueChanged += NupdColKeyNumberOnValueChanged;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        public bool CheckUpdateData()
        {
            // Always reports the input as valid, so nothing on this panel blocks an update.
            return true;
        }

        #region IDisposable

        public void Dispose()
        {
            // Runs the cleanup once and tells the garbage collector that no finalizer work remains
            // for this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [SuppressMessage("ReSharper", "SuspiciousTypeConversion.Global")]
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                // The as casts pass on only the numeric boxes whose type implements IDisposable;
                // for the others the null-conditional call does nothing.
                rtHandle.Dispose();
                (nupdColHeaderHeight as IDisposable)?.Dispose();
                (nupdNumberFixedCols as IDisposable)?.Dispose();
                (nupdFixedWidthFirstCol as IDisposable)?.Dispose();
                (nupdFixedWidthOtherCols as IDisposable)?.Dispose();
                (nupdFixedWidthLastCol as IDisposable)?.Dispose();

                (nupdColKeyNumber as IDisposable)?.Dispose();
                (nupdColAliasNumber as IDisposable)?.Dispose();
            }

            rtDisposed = true;
        }

        #endregion IDisposable

        private void btnFilterIndicatorColor_Click(object sender, RoutedEventArgs e)
        {
            // Opens the color picker preset with the stored color and blocks until the dialog
            // closes. Only OK applies the choice, updating the button brush, the stored color and
            // the tooltip together; any other result leaves all three unchanged.
            ColorPickerDialog ctColorPickerDialog = new();
            ctColorPickerDialog.Init(rtTableDef.FilterIndicatorColor);
            DialogResult result = _dialogService.ShowDialogWithResultAsync(new DialogPar()
            {
                DialogType = DialogType.Content_OK_CANCEL, Content = ctColorPickerDialog, Width = 680, Height = 540,
                CanResize = false, CanMaximize = false
            }).GetAwaiter().GetResult();

            if (result == DialogResult.OK)
            {
                btnFilterIndicatorColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(ctColorPickerDialog.GetData());
                // Storing the color from the new brush, not directly from the dialog, keeps
                // rtTableDef equal to what UpdateOptionsCols later reads from the button.
                rtTableDef.FilterIndicatorColor = StyleHelper.GetArgbColorFromBrush(btnFilterIndicatorColor.Background);
                btnFilterIndicatorColor.ToolTip = btnFilterIndicatorColor.ToolTip =
                    $"{ResourceExtensions.GetLocalized("Color")} : {btnFilterIndicatorColor.Background}";
            }
        }

        private void cbActivateFirstColFilter_Checked(object sender, RoutedEventArgs e)
        {
            // Shared by both filter checkboxes. While the button background is still the
            // Brushes.Transparent object, turning a filter on raises the button's Click to ask for
            // a color. If the background is still that object afterwards, the sender is unchecked
            // again, which runs the Unchecked handler.
            if (sender is CheckBox chk && btnFilterIndicatorColor.Background == Brushes.Transparent)
            {
                btnFilterIndicatorColor.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, btnFilterIndicatorColor));
                if (btnFilterIndicatorColor.Background == Brushes.Transparent)
                {
                    chk.IsChecked = false;
                }
            }

            // Recomputed after a possible uncheck, so the button is enabled exactly when at least
            // one filter stays on.
            btnFilterIndicatorColor.IsEnabled = cbActivateFirstColFilter.IsChecked.Value ||
                                                cbActivateOtherColsFilter.IsChecked.Value;
        }

        private void cbActivateFirstColFilter_Unchecked(object sender, RoutedEventArgs e)
        {
            // Disables the color button once neither filter is on; the chosen color stays on the
            // button and in rtTableDef.
            btnFilterIndicatorColor.IsEnabled = cbActivateFirstColFilter.IsChecked.Value ||
                                                cbActivateOtherColsFilter.IsChecked.Value;
        }
    }
}
