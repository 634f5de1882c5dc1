/*
 * Edits the comment options of a graph definition in a WPF settings page. SetData stores a
 * protobuf clone of the incoming PresGraphDef. The set-only StarHelper and AllPowerResult
 * properties are meant to be assigned before Init. Init reads the clone into the cube combo, the
 * checkboxes and the two color buttons, and UpdateData writes the control states back into the
 * same clone before passing it to the caller's callback. Between those calls, the picked colors
 * live only in the color buttons' Background brushes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Helpers;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using CalvoVia.MetaInfos;
using Unity;

namespace SolriNia.WPF.GraphicOptions
{
    /// <summary>
    /// Interaction logic for GraphOptionsComment.xaml
    /// </summary>
    public partial class GraphOptionsComment : UserControl, ISettingsView<PresGraphDef>, IDisposable, IInitializableSettingsView
    {
        #region Members

        /// <summary>
        /// Working copy that every edit lands on; it stays null until SetData runs.
        /// </summary>
        private PresGraphDef rtGraphDef = null;
        /// <summary>
        /// Supplies the cube ID and database name that FillOptions uses to find the currently
        /// active cube.
        /// </summary>
        private AllPowerResult rtAllPowerResult = null;
        /// <summary>
        /// Source of the cube list for the comment cube combo; when null, FillOptions leaves the
        /// combo unfilled.
        /// </summary>
        private IStarHelper rtStarHelper = null;
        private readonly IDialogService _dialogService;

        #endregion

        #region Properties

        public AllPowerResult AllPowerResult
        {
            set
            {
                this.rtAllPowerResult = value;
            }
        }

        public IStarHelper StarHelper
        {
            set
            {
                this.rtStarHelper = value;
            }
        }

        #endregion

        public GraphOptionsComment()
        {
            this.InitializeComponent();
            // Resolved once at construction from the static container; ShowColorPickerDialog uses
            // it to show the modal picker.
            _dialogService = StaticInstances.Container.Resolve<IDialogService>();
        }

        #region Public Methods

        /// <summary>
        /// Copies the control states into rtGraphDef first, so the callback receives the updated
        /// clone; a null callback is skipped.
        /// </summary>
        public void UpdateData(Action<PresGraphDef> afterUpdateAction)
        {
            this.UpdateOptionsComments();

            afterUpdateAction?.Invoke(rtGraphDef);
        }

        /// <summary>
        /// Holds no tile-specific state, so there is nothing to refresh here.
        /// </summary>
        public void UpdateDataTileControl()
        {
        }

        public void SetData(PresGraphDef data)
        {
            // Cloning means control edits never touch the caller's object; the caller sees them
            // only through the instance passed to UpdateData's callback.
            this.rtGraphDef = ProtobufHelper.Clone(data);
        }

        public void Init()
        {
            try
            {
                // FillOptions catches and logs its own exceptions, so this try mainly guards the
                // rtGraphDef access on the next line.
                this.FillOptions();

                // The whole comment grid is disabled for ListGrid charts and enabled for every
                // other chart type.
                this.gridGraphOptionsComments.IsEnabled = !(this.rtGraphDef.ChartType == EChartType.ListGrid);
            }
            catch { }

            // Runs outside the try, so the labels are localized even if filling the options
            // failed.
            this.Localize();
        }

        private void Localize()
        {
            this.lblComments.Text = "Comments".GetLocalized();
            this.lblFormatCellComments.Text = "FormatForGraphSegmentsWithComment".GetLocalized();
        }

        private void FillOptions()
        {
            try
            {
                if (this.rtStarHelper != null)
                {
                    // Linear search for the cube whose ID and database caption both match the
                    // current result; the first match wins, and actCube stays null when nothing
                    // matches.
                    var allCubes = this.rtStarHelper.AllStarCubes;
                    StarCube actCube = null;
                    foreach (var cube in (List<StarCube>)this.rtStarHelper.AllStarCubes)
                    {
                        if (cube.CubeId.ID == this.rtAllPowerResult.CubeID
                            && cube.CubeId.DatabaseCaption == this.rtAllPowerResult.StarDataset.DatabaseName)
                        {
                            actCube = cube;
                            break;
                        }
                    }

                    // The combo is filled with snapshot cubes, with the saved CommentCubeId and
                    // the matched cube passed in; the item count it ends up with decides below
                    // whether comments can be enabled.
                    GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.FillCubeCombo(this.ComboBoxCommentCubes, allCubes, EStarCubeType.Snapshot, this.rtGraphDef.CommentCubeId, actCube, true);
                }
                else
                {
                    Logger.Log("TableOptionsComment.FillOptions rtStarHelper = null");
                }

                // Comparing a null count with 0 yields false, so an empty or unfilled combo leaves
                // the box unchecked and disabled. For example, AllowComments true with 0 cubes
                // gives unchecked.
                this.cbAllowComments.IsChecked = this.rtGraphDef.AllowComments && this.ComboBoxCommentCubes?.Items?.Count > 0;
                this.cbAllowComments.IsEnabled = this.ComboBoxCommentCubes?.Items?.Count > 0;

                this.cbAllowFormattingComments.IsChecked = this.rtGraphDef.AllowAdvancedCommentFormatting;

                // Color top and base element
                this.cbColorizeTopElement.IsChecked = this.rtGraphDef.ShowCommentAppearance;
                this.cbColorizeBaseElement.IsChecked = this.rtGraphDef.ShowCommentIndicatorAppearance;

                // Removing before re-adding keeps each handler attached once if FillOptions runs
                // again. It also stops the IsChecked = false resets below from reaching the
                // handlers.
                this.cbColorizeTopElement.Checked -= this.CbColorize_Checked;
                this.cbColorizeBaseElement.Checked -= this.CbColorize_Checked;
                this.cbColorizeTopElement.Unchecked -= this.CbColorize_Unchecked;
                this.cbColorizeBaseElement.Unchecked -= this.CbColorize_Unchecked;

                // A missing appearance unticks the box and gets an empty PresAppearance, so
                // UpdateOptionsComments can set BackColor without a null check; the button keeps
                // its existing background.
                if (this.rtGraphDef.CommentAppearance == null)
                {
                    this.cbColorizeTopElement.IsChecked = false;
                    this.rtGraphDef.CommentAppearance = new PresAppearance();
                }
                else
                {
                    this.btnTopElementColor.Background = this.rtGraphDef.CommentAppearance.BackColor.GetSolidColorBrushFromArgbColor();
                }

                if (this.rtGraphDef.CommentIndicatorAppearance == null)
                {
                    this.cbColorizeBaseElement.IsChecked = false;
                    this.rtGraphDef.CommentIndicatorAppearance = new PresAppearance();
                }
                else
                {
                    this.btnBaseElementColor.Background = this.rtGraphDef.CommentIndicatorAppearance.BackColor.GetSolidColorBrushFromArgbColor();
                }

                // Each color button is usable only while its colorize box is ticked; IsChecked was
                // set from plain bools above, so Value is present.
                this.btnTopElementColor.IsEnabled = this.cbColorizeTopElement.IsChecked.Value;
                this.btnBaseElementColor.IsEnabled = this.cbColorizeBaseElement.IsChecked.Value;

                this.cbColorizeTopElement.Checked += this.CbColorize_Checked;
                this.cbColorizeBaseElement.Checked += this.CbColorize_Checked;
                this.cbColorizeTopElement.Unchecked += this.CbColorize_Unchecked;
                this.cbColorizeBaseElement.Unchecked += this.CbColorize_Unchecked;

                // The tooltip shows the localized word for color and the name of the button's
                // current brush color, which assumes a SolidColorBrush background.
                this.btnTopElementColor.ToolTip = "Color".GetLocalized() + "\n" + ((SolidColorBrush)this.btnTopElementColor.Background).GetColorName();
                this.btnBaseElementColor.ToolTip = "Color".GetLocalized() + "\n" + ((SolidColorBrush)this.btnBaseElementColor.Background).GetColorName();

            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        private void UpdateOptionsComments()
        {
            try
            {
                // Comments / Allow comments
                this.rtGraphDef.CommentCubeId = string.Empty;
                // CommentCubeId was cleared just before this, so it stays empty when the box state
                // is null or no cube is selected. The cube ID is stored even when comments are
                // unticked.
                if (this.cbAllowComments.IsChecked != null)
                {
                    this.rtGraphDef.AllowComments = this.cbAllowComments.IsChecked.Value;

                    var selectedItem = GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.GetSelectedStarCube(this.ComboBoxCommentCubes);
                    if (selectedItem != null)
                    {
                        this.rtGraphDef.CommentCubeId = selectedItem.CubeId.ID;
                    }
                }

                // Formatted values
                if(this.cbAllowFormattingComments.IsChecked != null)
                {
                    // CommentFormatted and AllowAdvancedCommentFormatting are both taken from this
                    // same checkbox.
                    this.rtGraphDef.CommentFormatted = this.cbAllowFormattingComments.IsChecked.Value;
                }

                // Color top and base element
                this.rtGraphDef.ShowCommentAppearance = this.cbColorizeTopElement.IsChecked.Value;
                this.rtGraphDef.ShowCommentIndicatorAppearance = this.cbColorizeBaseElement.IsChecked.Value;

                // The button backgrounds are the only store for picked colors; both are written
                // back whether or not their colorize box is ticked.
                this.rtGraphDef.CommentAppearance.BackColor = ((SolidColorBrush)this.btnTopElementColor.Background).GetArgbColorFromBrush();
                this.rtGraphDef.CommentIndicatorAppearance.BackColor = ((SolidColorBrush)this.btnBaseElementColor.Background).GetArgbColorFromBrush();

                // Allow advanced comment formatting
                this.rtGraphDef.AllowAdvancedCommentFormatting = this.cbAllowFormattingComments.IsChecked.Value;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        #endregion

        #region ColorElement

        /// <summary>
        /// Any button other than the top-element button is treated as the base-element button.
        /// Cancelling the picker leaves both the background and the tooltip unchanged.
        /// </summary>
        private void BtnElement_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                ArgbColor actColor;
                if (btn == this.btnTopElementColor)
                {
                    actColor = ((SolidColorBrush)this.btnTopElementColor.Background).GetArgbColorFromBrush();
                }
                else
                {
                    actColor = ((SolidColorBrush)this.btnBaseElementColor.Background).GetArgbColorFromBrush();
                }

                var fixedArgbColor = this.ShowColorPickerDialog(actColor);
                if (fixedArgbColor != null)
                {
                    btn.Background = fixedArgbColor.GetSolidColorBrushFromArgbColor();
                    btn.ToolTip = "Color".GetLocalized() + "\n" + ((SolidColorBrush)btn.Background).GetColorName();
                }
            }
        }

        /// <summary>
        /// Returns null unless the dialog ends with OK, so callers keep the old color on cancel.
        /// </summary>
        private ArgbColor ShowColorPickerDialog(ArgbColor fixedColor)
        {
            var colorPicker = new ColorPickerDialog();
            colorPicker.Init(fixedColor);
            var par = new DialogPar
            {
                DialogType = DialogType.Standard,
                Content = colorPicker,
                Width = 680,
                Height = 540,
                CanResize = false,
                CanMaximize = false,
            };

            // Waits synchronously on the async dialog, so the caller does not continue until the
            // 680 by 540 fixed-size picker closes.
            if (this._dialogService.ShowDialogWithResultAsync(par).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
            {
                return colorPicker.GetData();
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Ticking a box whose button still holds the shared Brushes.Transparent instance opens the
        /// picker through a simulated click. If the background is still that instance afterwards,
        /// the box is unticked again. That raises Unchecked, and the following line leaves the
        /// button disabled.
        /// </summary>
        private void CbColorize_Checked(object sender, RoutedEventArgs e)
        {
            var cb = sender as CheckBox;
            if (cb != null)
            {
                if(cb == this.cbColorizeTopElement)
                {
                    // Compares by reference, so only the exact Brushes.Transparent object counts
                    // as no color chosen.
                    if(this.btnTopElementColor.Background == Brushes.Transparent)
                    {
                        this.btnTopElementColor.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, this.btnTopElementColor));
                        if (this.btnTopElementColor.Background == Brushes.Transparent)
                        {
                            cb.IsChecked = false;
                        }
                    }
                    this.btnTopElementColor.IsEnabled = cb.IsChecked.Value;
                }
                else
                {
                    if (this.btnBaseElementColor.Background == Brushes.Transparent)
                    {
                        this.btnBaseElementColor.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, this.btnBaseElementColor));
                        if (this.btnBaseElementColor.Background == Brushes.Transparent)
                        {
                            cb.IsChecked = false;
                        }
                    }

                    this.btnBaseElementColor.IsEnabled = cb.IsChecked.Value;
                }
            }
        }

        /// <summary>
        /// Only disables the button; the chosen color is kept, so re-ticking does not prompt again
        /// unless the background is still Brushes.Transparent.
        /// </summary>
        private void CbColorize_Unchecked(object sender, RoutedEventArgs e)
        {
            var cb = sender as CheckBox;
            if (cb != null)
            {
                if (cb == this.cbColorizeTopElement)
                {
                    this.btnTopElementColor.IsEnabled = false;
                }
                else
                {
                    this.btnBaseElementColor.IsEnabled = false;
                }
            }
        }

        #region ISettingsView<PresGraphDef> Members

        /// <summary>
        /// No validation is done; the view always reports its data as ready to be taken.
        /// </summary>
        public bool CheckUpdateData()
        {
            return true;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Set on the first Dispose call so that later calls return immediately.
        /// </summary>
        private bool rtDisposed;

        /// <summary>
        /// Wraps a zero pointer with ownsHandle true; Dispose(true) is the only place it is
        /// released.
        /// </summary>
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region Dispose

        /// <summary>
        /// The flag is set on both paths; only the disposing path releases rtHandle.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (this.rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                this.rtHandle.Dispose();
            }

            this.rtDisposed = true;
        }

        #endregion

        #endregion
    }
}
