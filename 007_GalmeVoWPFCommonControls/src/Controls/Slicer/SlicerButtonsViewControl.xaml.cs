/*
 * Builds a row of slicer buttons, one for each slicer element of an analysis result, and turns
 * clicks on them into slicer changes sent to a query toolbar. The public Init stores the result,
 * star helper, toolbar and document view in fields. CreateSlicerButtons then loads metadata and
 * calls CreateSlicerButton, which styles each button in layers: base appearance, multi-selection
 * or sync colors, then top or base element colors. Clicks open a reused element tree popup or a
 * subset dialog, and side buttons step through elements. Every change ends in the toolbar's
 * ChangeSlicerAsync, so Init must run before any button exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Controls.ElementTree;
using GalmeVo.WPF.CommonControls.Controls.SubsetOneDim;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.MultiDoc;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using Syncfusion.UI.Xaml.TreeGrid;
using Unity;

namespace GalmeVo.WPF.CommonControls.Controls.Slicer
{
    public partial class SlicerButtonsViewControl : IDisposable
    {
        /// <summary>
        /// The two margins ButtonGridOnLayoutUpdated switches the button panel between: none, or 16
        /// units at the bottom while the horizontal scroll bar is visible, leaving room below the
        /// buttons for the bar.
        /// </summary>
        private readonly Thickness rtTh1 = new(0, 0, 0, 0);
        private readonly Thickness rtTh2 = new(0, 0, 0, 16);

        bool _isOpened = false;

        private double rtFontSizeFactor = 1.33333;

        /// <summary>
        /// Created around IntPtr.Zero with ownsHandle set, and released in Dispose(bool) together
        /// with the rest of the control's resources.
        /// </summary>
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// Resolved from the container on first use in OpenViewNodes and kept for later dialogs.
        /// </summary>
        private IDialogService _dialogService;

        /// <summary>
        /// Element the subset dialog in OpenViewNodes starts from: the dataset slicer of the
        /// clicked dimension, or the clicked element itself. After OK it becomes the first element
        /// the dialog selected, and that element is sent to the toolbar.
        /// </summary>
        private StarElement _selectedStarElement;
        /// <summary>
        /// Element whose tree popup ButtonClickAsync last opened. A click on a button whose element
        /// has the same caption clears it instead of opening the popup again. It is reset when the
        /// popup closes and on dispose.
        /// </summary>
        private StarElement _lastSelectedStarElement;
        /// <summary>
        /// Set by Init; CreateSlicerButton only fills it from its argument while it is still null.
        /// </summary>
        private IStarHelper rtStarHelper;
        private IQueryToolBar rtQueryToolBar;
        /// <summary>
        /// Cube fetched in Init and passed to the element tree each time ShowTreeViewPopup opens
        /// it.
        /// </summary>
        private StarCube rtStarCube;
        private AllPowerResult rtAllPowerResult;
        private IDocumentViewControl rtDocumentViewControl;
        /// <summary>
        /// Created lazily by ShowTreeViewPopup and shared by all buttons, so at most one element
        /// tree popup exists per control; its child tree control is reused as well.
        /// </summary>
        private Popup rtWindowBoundsPopup;
        /// <summary>
        /// Resolved in CreateSlicerButtons and read in ShowTreeViewPopup for the popup height
        /// limit. A popup can therefore only open after buttons were built through Init.
        /// </summary>
        private IAdhocConfigService adhocConfigService;
        /// <summary>
        /// Set from the analysis options in Init when combos are allowed; true turns the panel
        /// vertical and, together with rtVerticalStretch, makes buttons take the control's width.
        /// </summary>
        public bool rtIsVertical { get; set; }
        /// <summary>
        /// True when the options' fixed slicer width is -1. CreateSlicerButton then sizes items to
        /// the control's ActualWidth in vertical layout, and the positive fixed width branch cannot
        /// apply.
        /// </summary>
        public bool rtVerticalStretch { get; set; }

        /// <summary>
        /// Guards Dispose(bool) so its cleanup runs once; later calls return immediately.
        /// </summary>
        private bool rtDisposed;

        public SlicerButtonsViewControl()
        {
            // Loads the XAML part, which creates StpButtons and CtlScrollViewer used by the rest
            // of the class.
            InitializeComponent();
        }

        /// <summary>
        /// Empty virtual hook that derived controls can override; nothing in this class raises it.
        /// </summary>
        protected virtual void OnSelectionChanged(object pmSender, SelectionChangedEventArgs pmSelectionChangedEventArgs)
        {
        }

        public Window CurrentWindow
        {
            get
            {
                // Returns null when no window is active, which makes AssurePopupWithinBounds skip
                // its check. SingleOrDefault throws InvalidOperationException if more than one
                // window reports IsActive.
                return Application.Current.Windows.OfType<Window>().SingleOrDefault(pmW => pmW.IsActive);
            }
        }

        private string DatabaseName
        {
            get
            {
                // Empty when Init has not supplied a result. Click handlers treat the empty name
                // as the signal to load metadata through the dimension instead of through the
                // database.
                if (rtAllPowerResult == null)
                {
                    return "";
                }
                return rtAllPowerResult.StarDataset.DatabaseName;
            }
        }

        /// <summary>
        /// Re-applies localized element captions to all buttons. With the toolbar's ShowDim on, the
        /// dimension stays on the button face and the element text goes to the tooltip, matching
        /// the caption choice in CreateSlicerButton. Otherwise the element text replaces the button
        /// text. Children that are not PopupButtons, or that carry no StarElement tag, are skipped.
        /// </summary>
        public void Localize()
        {
            foreach (UIElement uiElement in StpButtons.Children)
            {
                PopupButton popupButton = uiElement as PopupButton;
                if (popupButton == null) continue;
                StarElement lcStarElement = popupButton.Tag as StarElement;
                if (lcStarElement == null) continue;
                if (rtQueryToolBar != null && rtQueryToolBar.ShowDim)
                {
                    ToolTipService.SetToolTip(popupButton, lcStarElement.GetLocalized());
                }
                else
                {
                    popupButton.Text = lcStarElement.GetLocalized();
                }
            }
        }

        /// <summary>
        /// Sets the button to a white background and black text, then applies the default
        /// individual slicer appearance from the analysis options. It is the base layer that
        /// multi-selection, sync and element-level colors are drawn over, both when a button is
        /// created and when UpdateSlicerButtons restyles it. It reads
        /// rtAllPowerResult.TempDataSource without null checks, so a result with a data source must
        /// be set.
        /// </summary>
        private void SetInitButtonStyle(PopupButton popupButton, StarElement pmStarElement)
        {
            popupButton.GrdButton.Background = Brushes.White;
            popupButton.CtlButton.Background = Brushes.White;
            popupButton.tbSpecial.Foreground = Brushes.Black;
            popupButton.CtlTextBlock.Foreground = Brushes.Black;
            PresAppearance paDefault = new PresAppearance();
            if (rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerUseDefaultFgColor && !rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorDefaultFg.isTransparent)
            {
                ArgbColor slicerColorDefaultFg = rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorDefaultFg;
            }
            if (rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerUseDefaultBgColor && !rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorDefaultBg.isTransparent)
            {
                ArgbColor slicerColorDefaultBg = rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorDefaultBg;
            }
            if (rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerUseSyncDimColor && !rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorSync.isTransparent)
            {
                ArgbColor slicerColorSync = rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorSync;
            }
            if (rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerUseBorderColor && !rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorBorder.isTransparent)
            {
                ArgbColor slicerColorBorder = rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorBorder;
            }
            if (rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerUseMultiSlicerColor && !rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorMultiselect.isTransparent)
            {
                ArgbColor slicerColorMultiselect = rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerColorMultiselect;
            }
            if (rtAllPowerResult.TempDataSource.AnalysisOptions.UseTopElementColor && !rtAllPowerResult.TempDataSource.AnalysisOptions.TopElementColor.isTransparent && string.IsNullOrEmpty(pmStarElement.ParentID) && pmStarElement.NrChilds > 0)
            {
                ArgbColor topElementColor = rtAllPowerResult.TempDataSource.AnalysisOptions.TopElementColor;
            }
            if (rtAllPowerResult.TempDataSource.AnalysisOptions.UseBaseElementColor && !rtAllPowerResult.TempDataSource.AnalysisOptions.BaseElementColor.isTransparent && pmStarElement.NrChilds == 0)
            {
                ArgbColor baseElementColor = rtAllPowerResult.TempDataSource.AnalysisOptions.BaseElementColor;
            }
            if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault != null)
            {
                if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.FontData != null)
                {
                    // Point sizes are converted to pixels, and a size of 0 or less falls back to
                    // the default slicer size. For example, 12 points become
                    // StyleHelper.PointsToPixels(12), while 0 points become the pixel value of
                    // StyleHelper.DefaultFontSizeSlicer. The size goes to the caption, the type
                    // icon and the symbol glyph alike.
                    double fontSize = rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.FontData.SizeInPoints > 0 ? StyleHelper.PointsToPixels(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.FontData.SizeInPoints) : StyleHelper.PointsToPixels(StyleHelper.DefaultFontSizeSlicer);
                    if (fontSize > 0)
                    {
                        popupButton.CtlTextBlock.FontSize = fontSize;
                        popupButton.tbSlicerType.FontSize = fontSize;
                        popupButton.tbSpecial.FontSize = fontSize;
                    }

                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.FontData?.Name != null)
                    {
                        popupButton.CtlTextBlock.FontFamily = new FontFamily(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.FontData?.Name);
                    }
                }

                // The default appearance's border thickness is applied equally to all four sides.
                popupButton.BorderThickness = new Thickness(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.BorderThickness);
                // Alignment values other than Left, Center or Right leave the caption's current
                // alignment untouched.
                if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.TextHAlign == PresAppearance.HAlign.Left)
                {
                    popupButton.CtlTextBlock.HorizontalAlignment = HorizontalAlignment.Left;
                }
                else if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.TextHAlign == PresAppearance.HAlign.Center)
                {
                    popupButton.CtlTextBlock.HorizontalAlignment = HorizontalAlignment.Center;
                }
                else if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.TextHAlign == PresAppearance.HAlign.Right)
                {
                    popupButton.CtlTextBlock.HorizontalAlignment = HorizontalAlignment.Right;
                }

                // Missing font data counts as not bold, not italic and not underlined, because the
                // null-conditional access falls back to false.
                if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.FontData?.Bold ?? false)
                {
                    popupButton.CtlTextBlock.FontWeight = FontWeights.Bold;
                }
                else
                {
                    popupButton.CtlTextBlock.FontWeight = FontWeights.Normal;
                }

                if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.FontData?.Italic ?? false)
                {
                    popupButton.CtlTextBlock.FontStyle = FontStyles.Italic;
                }
                else
                {
                    popupButton.CtlTextBlock.FontStyle = FontStyles.Normal;
                }
                if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.FontData?.Underline ?? false)
                {
                    // The decoration collection is created when absent before the underline is
                    // added. The else branch removes all decorations, not only an underline.
                    popupButton.CtlTextBlock.TextDecorations ??= new TextDecorationCollection();
                    popupButton.CtlTextBlock.TextDecorations.Add(new TextDecoration { Location = TextDecorationLocation.Underline });
                }
                else
                {
                    popupButton.CtlTextBlock.TextDecorations = null;
                }

                // Each color is applied only when it is set, not empty and not transparent.
                // Otherwise the white background and black text set at the top of the method
                // remain.
                if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.ForeColor != null && !rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.ForeColor.isEmpty &&
                    !rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.ForeColor.isTransparent)
                {
                    popupButton.CtlTextBlock.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.ForeColor);
                    popupButton.tbSlicerType.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.ForeColor);
                    popupButton.CtlButton.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.ForeColor);
                    popupButton.btnTopMember.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.ForeColor);
                    popupButton.btnNext.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.ForeColor);
                    popupButton.btnPrev.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.ForeColor);
                }

                if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.BackColor != null && !rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.BackColor.isEmpty &&
                    !rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.BackColor.isTransparent)
                {
                    popupButton.GrdButton.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.BackColor);
                    popupButton.CtlButton.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.BackColor);
                    popupButton.btnTopMember.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.BackColor);
                    popupButton.btnNext.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.BackColor);
                    popupButton.btnPrev.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.BackColor);
                }

                // The border color reaches the outer button and the inner main button, while the
                // side buttons keep their own border.
                if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.BorderColor != null && !rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.BorderColor.isEmpty &&
                    !rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.BorderColor.isTransparent)
                {
                    popupButton.BorderBrush = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.BorderColor);
                    popupButton.CtlButton.BorderBrush = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceDefault.BorderColor);
                }
            }
        }

        /// <summary>
        /// Creates one slicer button for an element of a dimension and appends it to StpButtons.
        /// The order matters: tags first so handlers can find the element, then base style,
        /// multi-selection or sync colors, element-level colors, sizes, side buttons, click wiring
        /// and tooltips. pmIsSyncDim marks a dimension whose MasterId is among the multi-document
        /// sync ids. allowDragAndDrop is passed to the button and also picks the caption cursor.
        /// </summary>
        public void CreateSlicerButton(StarHelper pmStarHelperIn, StarElement pmStarElement, StarDim pmStarDim, bool pmIsSyncDim, bool allowDragAndDrop)
        {
            if (rtStarHelper == null && pmStarHelperIn != null)
            {
                rtStarHelper = pmStarHelperIn;
            }
            string lcairCaption;
            string lcairToolTip;
            // With ShowDim on, the dimension caption is shown and the element caption becomes the
            // tooltip; otherwise the two swap. Localize keeps the same split.
            if (rtQueryToolBar != null && rtQueryToolBar.ShowDim)
            {
                lcairCaption = LanguageHelper.GetSlicerButtonCaption(pmStarDim.Captions, pmStarDim.Caption);
                lcairToolTip = LanguageHelper.GetSlicerButtonCaption(pmStarElement.Captions, pmStarElement.Caption);
            }
            else
            {
                lcairCaption = LanguageHelper.GetSlicerButtonCaption(pmStarElement.Captions, pmStarElement.Caption);
                lcairToolTip = LanguageHelper.GetSlicerButtonCaption(pmStarDim.Captions, pmStarDim.Caption);
            }

            // The control's own Width is handed to the button. Tag holds the element that every
            // click handler reads back.
            PopupButton lcButton = new PopupButton(lcairCaption, Width, allowDragAndDrop, rtIsVertical)
            {
                Tag = pmStarElement,
                Margin = new Thickness(2, 2, 2, 0)
            };

            // Tag2 and the tags of the three side buttons point to the matching slicer entry of
            // the temporary data source, when one exists; otherwise they stay unset.
            SetTag2(pmStarElement, lcButton);

            SetTagButtonUp(pmStarElement, lcButton.btnTopMember);

            SetTagButtonUp(pmStarElement, lcButton.btnNext);

            SetTagButtonUp(pmStarElement, lcButton.btnPrev);

            SetInitButtonStyle(lcButton, pmStarElement);
            PresAppearance lcPaDim = new PresAppearance();
            ArgbColor foreLevelDim = null;
            ArgbColor backLevelDim = null;
            // A hand cursor over the caption marks a movable button; otherwise the arrow is used.
            if (allowDragAndDrop) // allowDragAndDrop = Slicer beweglich
            {
                lcButton.CtlTextBlock.Cursor = Cursors.Hand;
            }
            else
            {
                lcButton.CtlTextBlock.Cursor = Cursors.Arrow;
            }

            // The type icon is shown only when a dimension is given, a result exists and the
            // options enable icons by dimension type. Each listed dimension type gets its own
            // glyph, and any other type falls back to the last one. In every other case the icon
            // is collapsed and its text cleared.
            if (pmStarDim != null && rtAllPowerResult != null && (rtAllPowerResult.TempDataSource?.AnalysisOptions.SlicerShowIconByDimType ?? false))
            {
                lcButton.tbSlicerType.Visibility = Visibility.Visible;
                if (pmStarDim.Type == EStarDimType.Measures)
                {
                    lcButton.tbSlicerType.Text = ("\uE774"); // gauge
                }
                else if (pmStarDim.Type.IsAnyOf(EStarDimType.Flags))
                {
                    lcButton.tbSlicerType.Text = ("\uE916"); // flag-checked
                }
                else if (pmStarDim.Type.IsAnyOf(EStarDimType.DateTime, EStarDimType.Date))
                {
                    lcButton.tbSlicerType.Text = ("\uE8D1"); // date-time
                }
                else if (pmStarDim.Type.IsAnyOf(EStarDimType.Time))
                {
                    lcButton.tbSlicerType.Text = ("\uE787"); // time
                }
                else if (pmStarDim.Type.IsAnyOf(EStarDimType.Privileges))
                {
                    lcButton.tbSlicerType.Text = ("\uE731"); // info
                }
                else if (pmStarDim.Type.IsAnyOf(EStarDimType.Errors))
                {
                    lcButton.tbSlicerType.Text = ("\uE8EF"); //error
                }
                else if (pmStarDim.Type.IsAnyOf(EStarDimType.Events))
                {
                    lcButton.tbSlicerType.Text = ("\uE9D2"); // show-hide
                }
                else if (pmStarDim.Type.IsAnyOf(EStarDimType.Standard))
                {
                    lcButton.tbSlicerType.Text = ("\uE736"); // view-code
                }
                else if (pmStarDim.Type.IsAnyOf(EStarDimType.Boolean) || pmStarDim.Type.IsAnyOf(EStarDimType.BooleanTime))
                {
                    lcButton.tbSlicerType.Text = ("\uE8F5");  // blockshape
                }
                else
                {
                    lcButton.tbSlicerType.Text = ("\uF156"); // charms
                }
            }
            else
            {
                lcButton.tbSlicerType.Visibility = Visibility.Collapsed;
                lcButton.tbSlicerType.Text = "";
            }
            // Removing the handler before adding it keeps at most one MouseDown subscription on
            // the button.
            lcButton.MouseDown -= LcButton_MouseDown;
            lcButton.MouseDown += LcButton_MouseDown;

            // A dimension counts as multi-selected when its extended slicer has more than one
            // subset element; that slicer is found in the dataset or built from the selected
            // element. For example, three subset elements give isMultiSlicerChecked true and
            // subsetCount 3, and the caption later gets " +2 more" appended.
            bool isMultiSlicerChecked = false;
            int subsetCount = 1;
            if (rtAllPowerResult != null)
            {
                var lcExtendedSlicer = StarNavigationUtilities.FindExtendedSlicer(rtAllPowerResult.StarDataset, pmStarElement.Dim);
                if (lcExtendedSlicer == null)
                {
                    lcExtendedSlicer = StarNavigationUtilities.CreateDimSubsetFromSelectedElement(pmStarElement.Dim, pmStarElement);
                }
                isMultiSlicerChecked = lcExtendedSlicer?.SubsetElements?.Count > 1;
                if (isMultiSlicerChecked)
                {
                    subsetCount = lcExtendedSlicer.SubsetElements.Count;
                }
                // The context menu is built only when a result exists, so without one the button
                // has no menu and no ContextMenuOpening handler.
                lcButton.ContextMenu = GetContextMenu(pmIsSyncDim, lcExtendedSlicer?.SubsetElements?.Count > 1, pmStarElement);
            }

            // Multi-selection styling wins over sync styling when both apply; UpdateSlicerButtons
            // uses the opposite order.
            if (isMultiSlicerChecked)
            {
                SetMultiSlicerColors(lcButton);
            }
            else if (pmIsSyncDim)
            {
                SetSyncColors(lcButton);
            }

            // A top element has no parent and at least one child, and it takes the top element
            // color as foreground. A base element has no children and takes the base element color
            // as background. Both are passed together to SetStylesForPopupButtonText. An element
            // can only be one of the two, so at most one color is set.
            if (rtAllPowerResult.TempDataSource.AnalysisOptions.UseTopElementColor && !rtAllPowerResult.TempDataSource.AnalysisOptions.TopElementColor.isTransparent && string.IsNullOrEmpty(pmStarElement.ParentID) && pmStarElement.NrChilds > 0)
            {
                foreLevelDim = rtAllPowerResult.TempDataSource.AnalysisOptions.TopElementColor;
            }
            if (rtAllPowerResult.TempDataSource.AnalysisOptions.UseBaseElementColor && !rtAllPowerResult.TempDataSource.AnalysisOptions.BaseElementColor.isTransparent && pmStarElement.NrChilds == 0)
            {
                backLevelDim = rtAllPowerResult.TempDataSource.AnalysisOptions.BaseElementColor;
            }
            if (foreLevelDim != null || backLevelDim != null)
            {
                lcButton.SetStylesForPopupButtonText(lcPaDim, foreLevelDim, backLevelDim);
            }

            // Item width is set on the shared panel, so each new button changes the width of all
            // of them. Vertical stretch uses the control's current ActualWidth, and otherwise NaN
            // lets items size to their content. A positive fixed width from the options overrides
            // both.
            if (rtIsVertical && rtVerticalStretch)
            {
                SetItemWidthDouble(ActualWidth);
            }
            else
            {
                SetItemWidthDouble(double.NaN);
            }

            if (rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerFixedWidth > 0)
            {
                SetItemWidthDouble(rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerFixedWidth);
            }

            // A positive fixed height sets the height of every item; otherwise NaN restores
            // automatic height.
            if (rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerFixedHeight > 0)
            {
                StpButtons.ItemHeight = rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerFixedHeight;
            }
            else
            {
                StpButtons.ItemHeight = double.NaN;
            }

            // The options can hide the button that opens the element selection, leaving only the
            // caption and the side buttons.
            if (rtAllPowerResult.TempDataSource?.AnalysisOptions.HideViewnodeSelectionButton ?? false)
            {
                lcButton.CtlButton.Visibility = Visibility.Collapsed;
            }

            // The top button is disabled when the element already is the dimension's first
            // non-abstract element, or when the dimension is multi-selected.
            if (rtAllPowerResult.TempDataSource?.AnalysisOptions.SlicerShowTopMemberButton ?? false)
            {
                lcButton.btnTopMember.Visibility = Visibility.Visible;
                lcButton.btnTopMember.IsEnabled = !pmStarElement.Equals(pmStarDim.FirstNonAbstractElement) && !isMultiSlicerChecked;
            }

            // Previous is enabled from index 1, and next up to the second-to-last element. In a
            // dimension of 5 elements, index 0 disables previous and index 4 disables next. Both
            // stay disabled while the dimension is multi-selected.
            if (rtAllPowerResult.TempDataSource?.AnalysisOptions.SlicerShowPrevNextMemberButton ?? false)
            {
                lcButton.btnNext.Visibility = Visibility.Visible;
                lcButton.btnPrev.Visibility = Visibility.Visible;
                lcButton.btnPrev.IsEnabled = pmStarElement.ElementTempIndex > 0 && !isMultiSlicerChecked;
                lcButton.btnNext.IsEnabled = pmStarElement.ElementTempIndex < pmStarDim.Elements.Count - 1 && !isMultiSlicerChecked;
            }

            // The click handler is chosen once, here. Multi-selected buttons open the subset
            // dialog through OpenViewNodes, and the others open the element tree through
            // ButtonClickAsync. UpdateSlicerButtons later changes colors and the drop-down glyph
            // but leaves the handler as it is.
            if (isMultiSlicerChecked)
            {
                lcButton.Click += OpenViewNodes;
                lcButton.tbDropDown.Text = "\uE712";
                // The caption counts the subset elements beyond the first; four selected elements
                // append " +3 more".
                lcButton.CtlTextBlock.Text += $" +{subsetCount - 1} more";
            }
            else
            {
                lcButton.Click += ButtonClickAsync;
                lcButton.tbDropDown.Text = "\uE70D";
            }
            lcButton.btnTopMember.Click += TopClickAsync;
            lcButton.btnNext.Click += NextClickAsync;
            lcButton.btnPrev.Click += PrevClickAsync;

            // Left and right presses on the button both route to OnMouseButtonDown, which selects
            // the panel's result view.
            lcButton.LeftMouseButtonDown += OnMouseButtonDown;
            lcButton.MouseRightButtonDown += OnMouseButtonDown;

            if (lcButton.ContextMenu != null)
            {
                lcButton.ContextMenu.ContextMenuOpening += ContextFlyoutOpening;
            }

            // Tooltips are set only when the option is explicitly false. A missing data source
            // gives null, which is not false, so no tooltips are added then.
            if (rtAllPowerResult.TempDataSource?.AnalysisOptions.SlicerHideTooltip == false)
            {
                ToolTip lcairToolTip2 = new ToolTip
                {
                    Content = lcairToolTip
                };
                ToolTipService.SetToolTip(lcButton, lcairToolTip2);
                ToolTipService.SetToolTip(lcButton.btnTopMember, "GotoFirstViewNode".GetLocalized());
                ToolTipService.SetToolTip(lcButton.btnNext, "GotoNextViewNode".GetLocalized());
                ToolTipService.SetToolTip(lcButton.btnPrev, "GotoPrevViewNode".GetLocalized());

                if (isMultiSlicerChecked)
                {
                    ToolTipService.SetToolTip(lcButton.CtlButton, "OpenSubsetForViewNodeSelection".GetLocalized());
                }
                else
                {
                    ToolTipService.SetToolTip(lcButton.CtlButton, "SelectViewNode".GetLocalized());
                }

                // The type icon's tooltip names the dimension type and its member count, leaving
                // out a first member that is abstract. For example, 10 members with an abstract
                // first one show 9.
                if (pmStarDim != null && pmStarDim.Mems != null)
                {
                    int memcount = pmStarDim.Mems.Count;
                    if (memcount > 0 && pmStarDim.Mems[0].isAbstract)
                    {
                        memcount--;
                    }
                    ToolTipService.SetToolTip(lcButton.tbSlicerType, $"{CalvoVia.Functions.EnumUtils.FirstName(pmStarDim.Type).GetLocalized()}: {memcount} {"ViewNodes".GetLocalized()}");
                }
            }

            // The button is appended last, so it enters the panel fully configured.
            StpButtons.Children.Add(lcButton);
        }

        /// <summary>
        /// Marks a button of a synchronized dimension with the sync glyph and colors. The accent
        /// brush goes to the button's Background before a configured sync color may replace the
        /// local brush, so Background always gets the accent brush. With the symbol shown, the
        /// glyph carries the color. Without it, the caption spans two columns and either the text
        /// or the inner backgrounds are colored. When enabled, the individual sync appearance is
        /// applied last and overrides earlier settings.
        /// </summary>
        private void SetSyncColors(PopupButton popupBtn)
        {
            if (rtAllPowerResult != null)
            {
                popupBtn.tbSpecial.Text = "\uE895";
                var lcBrushForeground = UiHelper.AccentBrush1;

                popupBtn.Background = lcBrushForeground;
                if (rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerUseSyncDimColor)
                {
                    // The configured color replaces the accent brush only when its use is switched
                    // on and the color is not null.
                    if (rtAllPowerResult.TempDataSource?.AnalysisOptions.SlicerColorSync != null)
                    {
                        lcBrushForeground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource?.AnalysisOptions.SlicerColorSync);
                    }
                }

                if (rtAllPowerResult.TempDataSource?.AnalysisOptions.ShowSyncOrMultiSelectSymbol ?? false)
                {
                    popupBtn.tbSpecial.Visibility = Visibility.Visible;
                    if (rtAllPowerResult.TempDataSource?.AnalysisOptions.SlicerHideTooltip == false)
                    {
                        ToolTipService.SetToolTip(popupBtn.tbSpecial, "Sync for view active");
                    }
                    popupBtn.tbSpecial.Foreground = lcBrushForeground;
                    if (rtAllPowerResult.TempDataSource?.AnalysisOptions.SlicerColorizeIconOnSpecial ?? false)
                    {
                        popupBtn.CtlTextBlock.Foreground = lcBrushForeground;
                    }
                }
                else
                {
                    // With the symbol hidden, the caption takes over the grid column the symbol
                    // would use.
                    Grid.SetColumnSpan(popupBtn.CtlTextBlock, 2);

                    if (rtAllPowerResult.TempDataSource?.AnalysisOptions.SlicerColorizeIconOnSpecial ?? false)
                    {
                        popupBtn.CtlTextBlock.Foreground = lcBrushForeground;
                    }
                    else
                    {
                        // Only the grid and the main button are filled here. The top, next and
                        // previous buttons keep their background, unlike in SetMultiSlicerColors.
                        popupBtn.GrdButton.Background = lcBrushForeground;
                        popupBtn.CtlButton.Background = lcBrushForeground;
                    }
                }

                // Follows the same steps as the default appearance in SetInitButtonStyle, but uses
                // the sync appearance. Its foreground also reaches the symbol glyph.
                if (rtAllPowerResult.TempDataSource.AnalysisOptions.UseIndivStyleSyncDim && rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync != null)
                {
                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.FontData != null)
                    {
                        double fontSize = rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.FontData.SizeInPoints > 0 ? StyleHelper.PointsToPixels(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.FontData.SizeInPoints) : StyleHelper.PointsToPixels(StyleHelper.DefaultFontSizeSlicer);
                        if (fontSize > 0)
                        {
                            popupBtn.CtlTextBlock.FontSize = fontSize;
                            popupBtn.tbSlicerType.FontSize = fontSize;
                            popupBtn.tbSpecial.FontSize = fontSize;
                        }

                        if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.FontData?.Name != null)
                        {
                            popupBtn.CtlTextBlock.FontFamily = new FontFamily(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.FontData?.Name);
                        }

                        if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.FontData?.Bold ?? false)
                        {
                            popupBtn.CtlTextBlock.FontWeight = FontWeights.Bold;
                        }
                        else
                        {
                            popupBtn.CtlTextBlock.FontWeight = FontWeights.Normal;
                        }

                        if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.FontData?.Italic ?? false)
                        {
                            popupBtn.CtlTextBlock.FontStyle = FontStyles.Italic;
                        }
                        else
                        {
                            popupBtn.CtlTextBlock.FontStyle = FontStyles.Normal;
                        }
                        if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.FontData?.Underline ?? false)
                        {
                            popupBtn.CtlTextBlock.TextDecorations ??= new System.Windows.TextDecorationCollection();
                            popupBtn.CtlTextBlock.TextDecorations.Add(new System.Windows.TextDecoration { Location = System.Windows.TextDecorationLocation.Underline });
                        }
                        else
                        {
                            popupBtn.CtlTextBlock.TextDecorations = null;
                        }
                    }

                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.TextHAlign == PresAppearance.HAlign.Left)
                    {
                        popupBtn.CtlTextBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    }
                    else if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.TextHAlign == PresAppearance.HAlign.Center)
                    {
                        popupBtn.CtlTextBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    }
                    else if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.TextHAlign == PresAppearance.HAlign.Right)
                    {
                        popupBtn.CtlTextBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                    }

                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.ForeColor != null && !rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.ForeColor.isEmpty &&
                        !rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.ForeColor.isTransparent)
                    {
                        popupBtn.CtlTextBlock.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.ForeColor);
                        popupBtn.tbSlicerType.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.ForeColor);
                        popupBtn.CtlButton.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.ForeColor);
                        popupBtn.btnTopMember.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.ForeColor);
                        popupBtn.btnNext.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.ForeColor);
                        popupBtn.btnPrev.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.ForeColor);
                        popupBtn.tbSpecial.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.ForeColor);
                    }

                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.BackColor != null && !rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.BackColor.isEmpty &&
                        !rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.BackColor.isTransparent)
                    {
                        popupBtn.GrdButton.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.BackColor);
                        popupBtn.CtlButton.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.BackColor);
                        popupBtn.btnTopMember.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.BackColor);
                        popupBtn.btnNext.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.BackColor);
                        popupBtn.btnPrev.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.BackColor);
                    }

                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.BorderColor != null && !rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.BorderColor.isEmpty &&
                        !rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.BorderColor.isTransparent)
                    {
                        popupBtn.BorderBrush = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.BorderColor);
                        popupBtn.CtlButton.BorderBrush = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceSync.BorderColor);
                    }
                }
            }
        }

        /// <summary>
        /// Marks a button whose dimension has more than one subset element, in the same layered way
        /// SetSyncColors marks a synchronized one. It uses the multi-selection accent or configured
        /// color, then either the symbol or filled backgrounds, then the individual multi
        /// appearance. Without the symbol, the top, next and previous buttons are filled as well.
        /// </summary>
        private void SetMultiSlicerColors(PopupButton popupBtn)
        {
            if (rtAllPowerResult != null)
            {
                popupBtn.tbSpecial.Text = "\uE762";
                var lcBrushForeground = UiHelper.AccentBrushMultiSlicer;

                popupBtn.Background = lcBrushForeground;
                if (rtAllPowerResult.TempDataSource.AnalysisOptions.SlicerUseMultiSlicerColor)
                {
                    if (rtAllPowerResult.TempDataSource?.AnalysisOptions.SlicerColorMultiselect != null)
                    {
                        lcBrushForeground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource?.AnalysisOptions.SlicerColorMultiselect);
                    }
                }

                if (rtAllPowerResult.TempDataSource?.AnalysisOptions.ShowSyncOrMultiSelectSymbol ?? false)
                {
                    popupBtn.tbSpecial.Visibility = Visibility.Visible;
                    if (rtAllPowerResult.TempDataSource?.AnalysisOptions.SlicerHideTooltip == false)
                    {
                        ToolTipService.SetToolTip(popupBtn.tbSpecial, "Multiple view nodes active");
                    }
                    popupBtn.tbSpecial.Foreground = lcBrushForeground;
                    if (rtAllPowerResult.TempDataSource?.AnalysisOptions.SlicerColorizeIconOnSpecial ?? false)
                    {
                        popupBtn.CtlTextBlock.Foreground = lcBrushForeground;
                    }
                }
                else
                {
                    Grid.SetColumnSpan(popupBtn.CtlTextBlock, 2);
                    if (rtAllPowerResult.TempDataSource?.AnalysisOptions.SlicerColorizeIconOnSpecial ?? false)
                    {
                        popupBtn.CtlTextBlock.Foreground = lcBrushForeground;
                    }
                    else
                    {
                        popupBtn.GrdButton.Background = lcBrushForeground;
                        popupBtn.CtlButton.Background = lcBrushForeground;
                        popupBtn.btnTopMember.Background = lcBrushForeground;
                        popupBtn.btnNext.Background = lcBrushForeground;
                        popupBtn.btnPrev.Background = lcBrushForeground;
                    }
                }

                // Unlike the default and sync appearances, text alignment is applied here only
                // inside the FontData block, so an appearance without font data keeps the current
                // alignment.
                if (rtAllPowerResult.TempDataSource.AnalysisOptions.UseIndivStyleMultiSlicer && rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti != null)
                {
                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.FontData != null)
                    {
                        double fontSize = rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.FontData.SizeInPoints > 0 ? StyleHelper.PointsToPixels(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.FontData.SizeInPoints) : StyleHelper.PointsToPixels(StyleHelper.DefaultFontSizeSlicer);
                        if (fontSize > 0)
                        {
                            popupBtn.CtlTextBlock.FontSize = fontSize;
                            popupBtn.tbSlicerType.FontSize = fontSize;
                            popupBtn.tbSpecial.FontSize = fontSize;
                        }

                        if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.FontData?.Name != null)
                        {
                            popupBtn.CtlTextBlock.FontFamily = new FontFamily(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.FontData?.Name);
                        }

                        if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.TextHAlign == PresAppearance.HAlign.Left)
                        {
                            popupBtn.CtlTextBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                        }
                        else if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.TextHAlign == PresAppearance.HAlign.Center)
                        {
                            popupBtn.CtlTextBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        }
                        else if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.TextHAlign == PresAppearance.HAlign.Right)
                        {
                            popupBtn.CtlTextBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                        }

                        if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.FontData?.Bold ?? false)
                        {
                            popupBtn.CtlTextBlock.FontWeight = FontWeights.Bold;
                        }
                        else
                        {
                            popupBtn.CtlTextBlock.FontWeight = FontWeights.Normal;
                        }

                        if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.FontData?.Italic ?? false)
                        {
                            popupBtn.CtlTextBlock.FontStyle = FontStyles.Italic;
                        }
                        else
                        {
                            popupBtn.CtlTextBlock.FontStyle = FontStyles.Normal;
                        }
                        if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.FontData?.Underline ?? false)
                        {
                            popupBtn.CtlTextBlock.TextDecorations ??= new TextDecorationCollection();
                            popupBtn.CtlTextBlock.TextDecorations.Add(new TextDecoration { Location = TextDecorationLocation.Underline });
                        }
                        else
                        {
                            popupBtn.CtlTextBlock.TextDecorations = null;
                        }
                    }

                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.ForeColor != null && !rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.ForeColor.isEmpty &&
                        !rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.ForeColor.isTransparent)
                    {
                        popupBtn.CtlTextBlock.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.ForeColor);
                        popupBtn.tbSlicerType.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.ForeColor);
                        popupBtn.CtlButton.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.ForeColor);
                        popupBtn.btnTopMember.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.ForeColor);
                        popupBtn.btnNext.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.ForeColor);
                        popupBtn.btnPrev.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.ForeColor);
                        popupBtn.tbSpecial.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.ForeColor);
                    }

                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.BackColor != null && !rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.BackColor.isEmpty &&
                        !rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.BackColor.isTransparent)
                    {
                        popupBtn.GrdButton.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.BackColor);
                        popupBtn.CtlButton.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.BackColor);
                        popupBtn.btnTopMember.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.BackColor);
                        popupBtn.btnNext.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.BackColor);
                        popupBtn.btnPrev.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.BackColor);
                    }

                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.BorderColor != null && !rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.BorderColor.isEmpty &&
                        !rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.BorderColor.isTransparent)
                    {
                        popupBtn.BorderBrush = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.BorderColor);
                        popupBtn.CtlButton.BorderBrush = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TempDataSource.AnalysisOptions.IndividualSlicerAppearanceMulti.BorderColor);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the left and right button-down events. The sender type decides whether the
        /// result view is found through the button's panel or through the text block's button and
        /// panel.
        /// </summary>
        private void OnMouseButtonDown(object sender, RoutedEventArgs e)
        {
            if (sender is PopupButton popupButton)
            {
                SetSelectedResultView(popupButton);
            }
            else if (sender is TextBlock textBlock)
            {
                SetSelectedResultViewTb(textBlock);
            }
        }

        /// <summary>
        /// Points the button's Tag2 at the temporary data source slicer of the same dimension and
        /// view. A slicer matches when the part of its ID before the first dot equals the
        /// dimension's MasterId and its ViewId is equal; for an ID "A.B" the compared part is "A".
        /// The loop does not stop at a match, so the last match wins. With no match, Tag2 keeps its
        /// previous value.
        /// </summary>
        private void SetTag2(StarElement pmStarElement, PopupButton lcButton)
        {
            foreach (StarElement tempDataSourceOpenedSlicer in rtAllPowerResult.TempDataSource.Slicers)
            {
                //  wegen der dimension
                if (tempDataSourceOpenedSlicer.ID.Split('.')[0].Equals(pmStarElement.Dim.DimId.MasterId))
                {
                    //  wegen der view node
                    if (tempDataSourceOpenedSlicer.ViewId.Equals(pmStarElement.ViewId))
                    {
                        lcButton.Tag2 = tempDataSourceOpenedSlicer;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same matching and last-match rule as SetTag2, but writes the slicer to a text
        /// block's Tag.
        /// </summary>
        private void SetTagTextBlockUp(StarElement pmStarElement, TextBlock lcTextblock)
        {
            foreach (StarElement tempDataSourceOpenedSlicer in rtAllPowerResult.TempDataSource.Slicers)
            {
                //  wegen der dimension
                if (tempDataSourceOpenedSlicer.ID.Split('.')[0].Equals(pmStarElement.Dim.DimId.MasterId))
                {
                    //  wegen der view node
                    if (tempDataSourceOpenedSlicer.ViewId.Equals(pmStarElement.ViewId))
                    {
                        lcTextblock.Tag = tempDataSourceOpenedSlicer;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same matching and last-match rule as SetTag2, but writes the slicer to a side
        /// button's Tag. ProcessChangeSlicerAsync calls it again for each side button after the
        /// element changes.
        /// </summary>
        private void SetTagButtonUp(StarElement pmStarElement, Button lcButton)
        {
            foreach (StarElement tempDataSourceOpenedSlicer in rtAllPowerResult.TempDataSource.Slicers)
            {
                //  wegen der dimension
                if (tempDataSourceOpenedSlicer.ID.Split('.')[0].Equals(pmStarElement.Dim.DimId.MasterId))
                {
                    //  wegen der view node
                    if (tempDataSourceOpenedSlicer.ViewId.Equals(pmStarElement.ViewId))
                    {
                        lcButton.Tag = tempDataSourceOpenedSlicer;
                    }
                }
            }
        }

        /// <summary>
        /// Right-button presses are marked handled and do not select a result view here. Any other
        /// button selects the panel's result view.
        /// </summary>
        private void LcButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Right)
            {
                e.Handled = true;
            }
            else
            {
                SetSelectedResultView(sender as PopupButton);
            }
        }

        /// <summary>
        /// Restyles existing buttons after their sync or multi-selection state changed, without
        /// recreating them. Each button gets the base style again, then multi-selection colors,
        /// then sync colors. When both apply, sync colors are drawn last, unlike in
        /// CreateSlicerButton, where multi-selection wins. Buttons without a StarElement tag or
        /// dimension are skipped. An exception stops the loop and its message is returned, while an
        /// empty string means every button was processed.
        /// </summary>
        public string UpdateSlicerButtons(AllPowerResult pmAllPowerResult)
        {
            string lcairError = "";
            try
            {
                foreach (UIElement uiElement in StpButtons.Children)
                {
                    PopupButton popupButton = uiElement as PopupButton;
                    if (popupButton is not { Tag: StarElement lcStarElement } || lcStarElement.Dim == null)
                        continue;

                    StarDim lcStarDim = rtStarHelper.GetDimFromDimId(lcStarElement.Dim.DimId, true);

                    // Sync state comes from whether the given result's multi-document sync ids
                    // contain the dimension's MasterId; missing definitions or lists count as not
                    // synchronized.
                    var isSyncDimChecked = pmAllPowerResult.MultiDocDef?.SyncDimIds?.Contains(lcStarDim.DimId.MasterId) ?? false;

                    bool isMultiSlicerChecked = false;
                    if (pmAllPowerResult != null)
                    {
                        var lcExtendedSlicer = StarNavigationUtilities.FindExtendedSlicer(pmAllPowerResult.StarDataset, lcStarElement.Dim);
                        if (lcExtendedSlicer == null)
                        {
                            lcExtendedSlicer = StarNavigationUtilities.CreateDimSubsetFromSelectedElement(lcStarElement.Dim, lcStarElement);
                        }
                        isMultiSlicerChecked = lcExtendedSlicer?.SubsetElements?.Count > 1;
                    }

                    // The symbol glyph is cleared first, so only the multi or sync styling applied
                    // below sets it again.
                    popupButton.tbSpecial.Text = "";
                    SetInitButtonStyle(popupButton, lcStarElement);
                    // The default drop-down glyph is restored first and replaced only for
                    // multi-selected dimensions.
                    popupButton.tbDropDown.Text = "\uE70D";
                    if (isMultiSlicerChecked)
                    {
                        SetMultiSlicerColors(popupButton);
                        popupButton.tbDropDown.Text = "\uE712";
                    }

                    if (isSyncDimChecked)
                    {
                        SetSyncColors(popupButton);
                    }
                }
            }
            catch (Exception ex)
            {
                lcairError = ex.Message;
            }

            return lcairError;
        }

        /// <summary>
        /// Moves the popup left by the amount its right edge would pass the active window's width.
        /// For an offset of 700, a tree 400 wide and a window 1000 wide, the overlap is 100 and the
        /// offset becomes 600. Nothing changes without an active window or when there is no
        /// overlap.
        /// </summary>
        private void AssurePopupWithinBounds(ElementTreeControl pmElementTreeControl)
        {
            if (CurrentWindow == null)
            {
                return;
            }

            double lcOverlapX = rtWindowBoundsPopup.HorizontalOffset + pmElementTreeControl.ActualWidth - CurrentWindow.Width;

            if (lcOverlapX > 0)
            {
                rtWindowBoundsPopup.HorizontalOffset -= lcOverlapX;
            }
        }

        #region Interface Impl

        /// <summary>
        /// Rebuilds the control for a result. It clears the existing buttons, stores the
        /// collaborators in fields, and creates new buttons only when the options allow combos. In
        /// preview the panel is Hidden, which keeps its layout space. Otherwise it is Visible, with
        /// a 3-unit bottom margin and the orientation from the options. The returned string is an
        /// error message and is empty on success; errors from CreateSlicerButtons are returned the
        /// same way.
        /// </summary>
        public async Task<string> Init(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, IQueryToolBar pmQueryToolBar, bool allowDragAndDrop, IDocumentViewControl pmDocumentViewControl, bool isPreviewIn = false)
        {
            StpButtons.Children.Clear();

            StpButtons.Margin = new Thickness(0, 0, 0, 0);

            string lcairError = "";
            try
            {
                rtAllPowerResult = pmAllPowerResult;
                // The cube is fetched before the result's null check, so pmStarHelper must be
                // given even when no result is passed.
                rtStarCube = pmStarHelper.GetStarCube(pmAllPowerResult);

                rtStarHelper = pmStarHelper;
                rtQueryToolBar = pmQueryToolBar;
                rtDocumentViewControl = pmDocumentViewControl;

                if (pmAllPowerResult != null)
                {
                    if (pmAllPowerResult.TempDataSource?.AnalysisOptions.AllowCombos ?? false)
                    {
                        rtIsVertical = pmAllPowerResult.TempDataSource.AnalysisOptions.SlicerShowVertical;
                        rtVerticalStretch = pmAllPowerResult.TempDataSource.AnalysisOptions.SlicerFixedWidth == -1;

                        lcairError = await CreateSlicerButtons(pmAllPowerResult, allowDragAndDrop);
                        StpButtons.Visibility = !isPreviewIn ? Visibility.Visible : Visibility.Hidden;

                        if (StpButtons.Visibility == Visibility.Visible)
                        {
                            StpButtons.Margin = new Thickness(0, 0, 0, 3);
                            if (rtIsVertical)
                            {
                                StpButtons.Orientation = System.Windows.Controls.Orientation.Vertical;
                            }
                            else
                            {
                                StpButtons.Orientation = System.Windows.Controls.Orientation.Horizontal;
                            }
                        }
                    }

                    // The toolbar is re-enabled whenever a result was given, even when combos are
                    // off and no buttons were built.
                    if (rtQueryToolBar != null)
                    {
                        rtQueryToolBar.IsEnabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                lcairError = ex.Message;
            }

            return lcairError;
        }

        /// <summary>
        /// Refreshes a button after its element changed. The element caption becomes both the text
        /// and the tooltip, whatever the toolbar's ShowDim setting.
        /// </summary>
        private void Init(PopupButton pmButton, StarElement pmStarElement, StarDim pmStarDim, bool pmShowDim)
        {
            string lcCaption = LanguageHelper.GetSlicerButtonCaption(pmStarElement.Captions, pmStarElement.Caption);

            pmButton.Text = lcCaption;
            ToolTipService.SetToolTip(pmButton, lcCaption);
        }

        /// <summary>
        /// Creates a button for each slicer of the result's dataset, in order. Each slicer's
        /// metadata is loaded, and its dimension's elements too when they are missing. The dataset
        /// entry is then replaced by the element with the same ID from the dimension. Slicers
        /// without a dimension are logged and skipped. An exception stops the loop, keeps the
        /// buttons already added and returns its message.
        /// </summary>
        private async Task<string> CreateSlicerButtons(AllPowerResult pmAllPowerResult, bool pmAllowDragAndDrop)
        {
            string lcError = "";

            try
            {
                List<PresElementSetting> lcLComboElementSettings = null;
                // Combo settings filter the buttons only when individual combos are on; a null
                // list below means every dimension gets a button.
                if (pmAllPowerResult.TempDataSource?.AnalysisOptions.IndividualCombos ?? false)
                {
                    lcLComboElementSettings = pmAllPowerResult.TempDataSource.AnalysisOptions.ComboElementSettings;
                }
                // Resolved here so ShowTreeViewPopup can later read the popup height settings.
                adhocConfigService = CommonControlsStaticInstances.Container.Resolve<IAdhocConfigService>();

                if (pmAllPowerResult.StarDataset.Slicers != null)
                {
                    string slicerLog = "CreateSlicerButtons for cube '" + pmAllPowerResult.StarDataset.CubeName + "': ";

                    // The panel's Tag carries the active control ID. SetSelectedResultView,
                    // ProcessChangeSlicerAsync and the panel click read it back from each button's
                    // parent.
                    StpButtons.Tag = pmAllPowerResult.ActiveAllPowerControlID;
                    for (int index = 0; index < pmAllPowerResult.StarDataset.Slicers.Length; index++)
                    {
                        StarElement lcStarElement = await rtStarHelper.AssureMetaData(pmAllPowerResult.StarDataset.Slicers[index], DatabaseName);
                        if (lcStarElement.Dim != null)
                        {
                            if (lcStarElement.Dim.Elements == null)
                            {
                                lcStarElement.Dim = await rtStarHelper.AssureMetaData(lcStarElement.Dim);
                            }

                            // Writing the element back into the dataset array makes later lookups
                            // by dimension, as in OpenViewNodes, find the same element the button
                            // holds.
                            pmAllPowerResult.StarDataset.Slicers[index] = lcStarElement = lcStarElement.Dim.GetElementById(lcStarElement.ID);

                            StarDim lcStarDim = rtStarHelper.GetDimFromDimId(lcStarElement.Dim.DimId, true);

                            slicerLog += $"'{lcStarDim.DimId.MasterId}/{lcStarDim.Caption}/{lcStarElement.Caption}' ";
                            if (lcLComboElementSettings == null || ShowFromComboElementSettings(lcStarDim, lcLComboElementSettings))
                            {
                                var isSyncDimChecked = pmAllPowerResult.MultiDocDef?.SyncDimIds?.Contains(lcStarDim.DimId.MasterId) ?? false;
                                // rtStarHelper is already set by Init, so null is passed as the
                                // helper.
                                CreateSlicerButton(null, lcStarElement, lcStarDim, isSyncDimChecked, pmAllowDragAndDrop);
                            }
                        }
                        else
                        {
                            Logger.Log($"({lcStarElement}).Dim = NULL");
                        }
                    }
                    Logger.LogDebug(slicerLog);
                }
            }
            catch (Exception ex)
            {
                lcError = ex.Message;
            }

            return lcError;
        }

        /// <summary>
        /// Decides from the combo settings whether a dimension gets a button. The first setting
        /// whose DimId matches the dimension, ignoring the view, decides: the dimension is shown
        /// unless DontShowCombo is set, and later matches are not read. With no matching setting or
        /// a null list, the dimension is hidden. For example, settings [other dim, this dim with
        /// DontShowCombo] return false.
        /// </summary>
        private bool ShowFromComboElementSettings(StarDim pmDimIn, List<PresElementSetting> pmComboElementSettingsIn)
        {
            bool lcairShow = false;
            if (pmComboElementSettingsIn != null)
            {
                foreach (PresElementSetting lcPes in pmComboElementSettingsIn)
                {
                    if (lcPes.DimId != null)
                    {
                        DimId lcDimId = lcPes.DimId;
                        if (pmDimIn.DimId.EqualsWoView(lcDimId))
                        {
                            lcairShow = !lcPes.DontShowCombo;
                            break;
                        }
                    }
                }
            }

            return lcairShow;
        }

        /// <summary>
        /// Asks the toolbar to select the result view named by the button's panel Tag. The toolbar
        /// is disabled during the call and enabled again afterwards. The method returns false when
        /// there is no button, no toolbar or no WrapPanel parent; otherwise it returns the
        /// toolbar's answer. ButtonClickAsync opens the tree popup only when this returns false.
        /// </summary>
        private bool SetSelectedResultView(PopupButton pmButton)
        {
            bool isOk = false;

            if (pmButton != null && rtQueryToolBar != null)
            {
                rtQueryToolBar.IsEnabled = false;
                WrapPanel parent = pmButton.Parent as WrapPanel;
                if (parent != null)
                {
                    string tag = parent.Tag as string;
                    isOk = rtQueryToolBar.SetSelectedResultView(tag);
                }

                rtQueryToolBar.IsEnabled = true;
            }

            return isOk;
        }

        /// <summary>
        /// Does the same as SetSelectedResultView for a text block that sits directly inside a
        /// PopupButton, which in turn sits in a WrapPanel.
        /// </summary>
        private bool SetSelectedResultViewTb(TextBlock pmTextBlock)
        {
            bool isOk = false;

            if (pmTextBlock != null && rtQueryToolBar != null)
            {
                rtQueryToolBar.IsEnabled = false;
                if (pmTextBlock.Parent is PopupButton popup)
                {
                    if (popup.Parent is WrapPanel parent)
                    {
                        string tag = parent.Tag as string;
                        isOk = rtQueryToolBar.SetSelectedResultView(tag);
                    }
                }
                rtQueryToolBar.IsEnabled = true;
            }

            return isOk;
        }

        /// <summary>
        /// Applies a newly chosen element to a button and sends it to the toolbar. The button's
        /// Tag, Tag2 and side button tags are updated first, so later clicks start from the new
        /// element, and then the caption is refreshed. The toolbar receives the element with the
        /// control ID from the panel Tag. Without a toolbar, only the button is updated.
        /// </summary>
        private async Task ProcessChangeSlicerAsync(PopupButton pmButton, StarElement pmStarElement)
        {
            if (pmButton != null && pmStarElement != null)
            {
                if (rtQueryToolBar != null)
                {
                    rtQueryToolBar.IsEnabled = false;
                }

                // The dimension is looked up from the element's DimId, but only the element itself
                // is used afterwards.
                StarDim lcStarDim = rtStarHelper.GetDimFromDimId(pmStarElement.Dim.DimId, true);
                pmButton.Tag = pmStarElement;

                SetTag2(pmStarElement, pmButton);
                SetTagButtonUp(pmStarElement, pmButton.btnTopMember);
                SetTagButtonUp(pmStarElement, pmButton.btnNext);
                SetTagButtonUp(pmStarElement, pmButton.btnPrev);

                Init(pmButton, pmStarElement, lcStarDim, false);
                if (rtQueryToolBar != null)
                {
                    string lcairAllpowerResultId = string.Empty;
                    if (pmButton.Parent is WrapPanel parent)
                    {
                        lcairAllpowerResultId = parent.Tag as string;
                    }
                    // The toolbar stays disabled while the change runs and is enabled again once
                    // it completes.
                    await rtQueryToolBar.ChangeSlicerAsync(pmStarElement, lcairAllpowerResultId);
                    rtQueryToolBar.IsEnabled = true;

                    // AllPowerResult for Document
                    IStarObj starObj = rtDocumentViewControl.GetStarObjectForDocument(true);
                    if (starObj != null)
                    {
                        // The document's star object gets a clone of the temporary data source,
                        // and the changed slicers are then added to the document history. Without
                        // a star object, the change is applied but not recorded.
                        starObj.LanravanObj.DataSource = ProtobufHelper.Clone(rtAllPowerResult.TempDataSource);
                        rtDocumentViewControl.AddChangedSlicersToHistory(rtDocumentViewControl.GetStarObjectForDocument());
                    }
                }
            }
        }

        /// <summary>
        /// Variant for changes without a button, used after the subset dialog. The control ID comes
        /// from the given result and is empty when that result is null. Like the button variant, it
        /// clones the temporary data source into the document and records history.
        /// </summary>
        private async Task ProcessChangeSlicerAsync(StarElement pmStarElement, AllPowerResult pmAllPowerResultIn)
        {
            if (pmStarElement != null)
            {
                if (rtQueryToolBar != null)
                {
                    rtQueryToolBar.IsEnabled = false;
                }

                rtStarHelper.GetDimFromDimId(pmStarElement.Dim.DimId, true);

                if (rtQueryToolBar != null)
                {
                    string lcairAllpowerResultId = "";
                    if (pmAllPowerResultIn != null)
                    {
                        lcairAllpowerResultId = pmAllPowerResultIn.ActiveAllPowerControlID;
                    }
                    await rtQueryToolBar.ChangeSlicerAsync(pmStarElement, lcairAllpowerResultId);
                    rtQueryToolBar.IsEnabled = true;
                    // AllPowerResult for Document
                    IStarObj starObj = rtDocumentViewControl.GetStarObjectForDocument(true);
                    if (starObj != null)
                    {
                        starObj.LanravanObj.DataSource = ProtobufHelper.Clone(rtAllPowerResult.TempDataSource);
                        rtDocumentViewControl.AddChangedSlicersToHistory(rtDocumentViewControl.GetStarObjectForDocument());
                    }
                }
            }
        }

        /// <summary>
        /// Sends an element change to the toolbar without touching the document or its history. The
        /// toolbar is disabled only while the change runs, and without a toolbar nothing is sent.
        /// </summary>
        public async Task ProcessChangeSlicerWithoutHistorieAsync(CalvoVia.MetaInfos.StarElement pmStarElement, AllPowerResult pmAllPowerResultIn)
        {
            if (pmStarElement != null)
            {
                rtStarHelper.GetDimFromDimId(pmStarElement.Dim.DimId, true);

                if (rtQueryToolBar != null)
                {
                    rtQueryToolBar.IsEnabled = false;
                    string lcairAllpowerResultId = "";
                    if (pmAllPowerResultIn != null)
                    {
                        lcairAllpowerResultId = pmAllPowerResultIn.ActiveAllPowerControlID;
                    }
                    await rtQueryToolBar.ChangeSlicerAsync(pmStarElement, lcairAllpowerResultId);
                    rtQueryToolBar.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Lets the toolbar update slicer buttons for the given sync dimension ids and disables it
        /// during the call. Nothing happens without an element or a toolbar.
        /// </summary>
        private async Task ProcessUpdateSlicerButtonsAsync(StarElement pmStarElement, List<string> pmSyncDimIds)
        {
            if (pmStarElement != null && rtQueryToolBar != null)
            {
                rtQueryToolBar.IsEnabled = false;
                await rtQueryToolBar.UpdateSlicerButtonsAsync(pmStarElement, pmSyncDimIds);
                rtQueryToolBar.IsEnabled = true;
            }
        }

        /// <summary>
        /// Builds a button's right-click menu from the sync and multi-selection states. The sync
        /// item appears when the result has a multi-document definition, and the multi-selection
        /// item unless ultimate columns or a text cube are used. An item is disabled and grey when
        /// only the other state is on. Both or neither on leave both items enabled. The method
        /// returns null when no item was added, so the button then has no menu.
        /// </summary>
        private ContextMenu GetContextMenu(bool pmIsSyncDimChecked, bool pmIsMultiSlicerChecked, StarElement pmStarElement)
        {
            ContextMenu lcContextMenu = new ContextMenu();
            Brush lcairBrushEnabled = Brushes.Black;
            Brush lcairBrushDisabled = Brushes.Gray;
            if (rtAllPowerResult != null)
            {
                if (rtAllPowerResult.MultiDocDef != null)
                {
                    MenuItem mnuItem = new MenuItem();
                    mnuItem.Header = "SyncDim".GetLocalized();
                    mnuItem.IsCheckable = true;
                    // Truth table for the sync item: multi off gives enabled, sync and multi on
                    // gives enabled, and multi on with sync off gives disabled.
                    mnuItem.IsEnabled = (pmIsSyncDimChecked && pmIsMultiSlicerChecked) || !pmIsMultiSlicerChecked;
                    mnuItem.IsChecked = pmIsSyncDimChecked;
                    mnuItem.Tag = pmStarElement;
                    mnuItem.Foreground = (pmIsSyncDimChecked && pmIsMultiSlicerChecked) ? lcairBrushEnabled : pmIsMultiSlicerChecked ? lcairBrushDisabled : lcairBrushEnabled;
                    MenuItem mnuItemChild = mnuItem;
                    mnuItemChild.Click += SyncDimClick;
                    lcContextMenu.Items?.Add(mnuItemChild);
                }

                if (!rtAllPowerResult.TempDataSource.UseUltimateCols && !rtAllPowerResult.TempDataSource.UseUltimateCols && !rtAllPowerResult.StarDataset.TextCube)
                {
                    MenuItem mnuItem = new MenuItem();
                    mnuItem.Header = "MultiSelectionDotDotDot".GetLocalized();
                    mnuItem.IsCheckable = true;
                    // Mirrors the sync item: sync on with multi off disables multi-selection;
                    // every other combination leaves it enabled.
                    mnuItem.IsEnabled = (pmIsSyncDimChecked && pmIsMultiSlicerChecked) || !pmIsSyncDimChecked;
                    mnuItem.IsChecked = pmIsMultiSlicerChecked;
                    mnuItem.Tag = pmStarElement;
                    mnuItem.Foreground = (pmIsSyncDimChecked && pmIsMultiSlicerChecked) ? lcairBrushEnabled : pmIsSyncDimChecked ? lcairBrushDisabled : lcairBrushEnabled;
                    MenuItem mnuItemChild = mnuItem;
                    mnuItemChild.Click += OpenViewNodes;
                    lcContextMenu.Items?.Add(mnuItemChild);
                }
            }

            if (lcContextMenu.Items.Count > 0)
            {
                return lcContextMenu;
            }
            return null;
        }

        /// <summary>
        /// Opens the element tree below a button, or closes the popup when it is already open. The
        /// popup and its ElementTreeControl are created once and reused, with Tag pointed at the
        /// current button. Width is at least 400 and at least the button width. Height is 30 per
        /// element plus 60, capped by the configured slicer height, and 0 counts as 300. For
        /// example, 5 elements give 210, and 20 elements give 660 but are capped at 300.
        /// </summary>
        private void ShowTreeViewPopup(PopupButton pmButton, StarElement pmStarElement)
        {
            // Close open popup if the user clicks on the same slicer button a second time
            if (rtWindowBoundsPopup != null && rtWindowBoundsPopup.IsOpen)
            {
                rtWindowBoundsPopup.IsOpen = false;
                return;
            }

            Logger.LogDebug("START ShowTreeViewPopup");
            if (rtWindowBoundsPopup == null)
            {
                // Open and close handlers are attached only when the popup is created, so they
                // stay attached once each for the control's lifetime.
                rtWindowBoundsPopup = new Popup();
                rtWindowBoundsPopup.Opened += WindowBoundsPopupOpened;
                rtWindowBoundsPopup.Closed += RtWindowBoundsPopup_Closed;
            }

            ElementTreeControl elementTreeFilterbox;
            ElementTreeControl lcElementTreeControl = rtWindowBoundsPopup.Child as ElementTreeControl;
            if (lcElementTreeControl != null)
            {
                elementTreeFilterbox = lcElementTreeControl;
                elementTreeFilterbox.Tag = pmButton;
                elementTreeFilterbox.HideAdditionalCols();
            }
            else
            {
                elementTreeFilterbox = new ElementTreeControl { Tag = pmButton };

                rtWindowBoundsPopup.Child = elementTreeFilterbox;
                elementTreeFilterbox.HideAdditionalCols();
            }

            // Unsubscribing first keeps a single selection handler on the reused tree.
            elementTreeFilterbox.SelectionChanged -= PopupListBoxSelectionChangedAsync;
            elementTreeFilterbox.SelectionChanged += PopupListBoxSelectionChangedAsync;

            elementTreeFilterbox.BorderThickness = new Thickness(0.75);
            if (Application.Current.TryFindResource("LanravanGrey65Brush") is SolidColorBrush lcBrush)
            {
                elementTreeFilterbox.BorderBrush = lcBrush;
            }

            // Popup window will have at least the width of the pressed toolbar button,
            // but should be wider if we have a long dim/ meas name to show
            elementTreeFilterbox.Width = Math.Max(pmButton.ActualWidth, 400D);

            // A configured height of 0 is treated as 300 for both the cap and the popup's maximum
            // height.
            AdhocConfigModel config = adhocConfigService.Read();
            if (config.SlicerHeight == 0)
            {
                config.SlicerHeight = 300;
            }
            elementTreeFilterbox.Height = pmStarElement.Dim.Elements.Count * 30 + 60;
            if (elementTreeFilterbox.Height > config.SlicerHeight)
            {
                elementTreeFilterbox.Height = (config.SlicerHeight > 0) ? config.SlicerHeight : 300;
            }
            elementTreeFilterbox.MaxHeightPopup = config.SlicerHeight > 0 ? config.SlicerHeight : 300;

            // The tree is initialized for the clicked element, and a filter left over from the
            // previous opening is cleared afterwards.
            elementTreeFilterbox.Init(rtStarCube, pmStarElement, rtStarHelper, null, true);
            if (!String.IsNullOrEmpty(elementTreeFilterbox.TbxFilter.Text))
            {
                elementTreeFilterbox.TbxFilter.Text = String.Empty;
            }
            // With StaysOpen false, a click outside closes the popup and raises Closed, which
            // resets the remembered element.
            rtWindowBoundsPopup.PlacementTarget = pmButton;
            rtWindowBoundsPopup.Placement = PlacementMode.Bottom;
            rtWindowBoundsPopup.StaysOpen = false;
            rtWindowBoundsPopup.IsOpen = true;
            Logger.LogDebug("END ShowTreeViewPopup");
        }

        /// <summary>
        /// Clearing the remembered element lets the next click on the same button open the popup
        /// again.
        /// </summary>
        private void RtWindowBoundsPopup_Closed(object sender, EventArgs e)
        {
            _lastSelectedStarElement = null;
        }

        /// <summary>
        /// Sets or clears the application-wide wait cursor through the parent's dispatcher. Invoke
        /// blocks until the change is made, and null restores normal cursors. Parent must be set.
        /// </summary>
        private void BusyIndicator(bool isBusyIn)
        {
            Parent.Dispatcher.Invoke(() =>
            {
                var cursor = isBusyIn ? Cursors.Wait : null;
                Mouse.OverrideCursor = cursor;
                return cursor;
            });
        }

        private void WindowBoundsPopupOpened(object pmSender, object pmE)
        {
            // some time elapses until the dataview is filled 
            // and the popup is sized acc. to the then actual content.
            // As a workaround, check if the popup window would overlap when it actual
            // size is known (hopefully soon enough to be able to shift it to the left)
            ElementTreeControl elementTreeFilterbox = rtWindowBoundsPopup.Child as ElementTreeControl;
            // The bounds check runs once on opening and then on every size change of the tree.
            // Unsubscribing first keeps a single size handler on the reused tree.
            if (elementTreeFilterbox != null)
            {
                AssurePopupWithinBounds(elementTreeFilterbox);
                elementTreeFilterbox.SizeChanged -= ElementTreeControlSizeChanged;
                elementTreeFilterbox.SizeChanged += ElementTreeControlSizeChanged;
            }
        }

        /// <summary>
        /// Re-runs the bounds check whenever the tree resizes while it is shown.
        /// </summary>
        private void ElementTreeControlSizeChanged(object pmSender, SizeChangedEventArgs pmE)
        {
            ElementTreeControl elementTreeFilterbox = rtWindowBoundsPopup.Child as ElementTreeControl;
            if (elementTreeFilterbox != null)
            {
                AssurePopupWithinBounds(elementTreeFilterbox);
            }
        }

        /// <summary>
        /// Sets the width of the whole button panel, not of single items.
        /// </summary>
        public void SetWidth(int width)
        {
            StpButtons.Width = width;
        }

        /// <summary>
        /// Sets the panel's item width in whole units. SetItemWidthDouble also accepts NaN, which
        /// gives each item automatic width.
        /// </summary>
        public void SetItemWidth(int width)
        {
            StpButtons.ItemWidth = width;
        }

        public void SetItemWidthDouble(double width)
        {
            StpButtons.ItemWidth = width;
        }

        /// <summary>
        /// A left click on the panel selects the result view named by its Tag. rtQueryToolBar is
        /// used without a null check, so Init must have supplied one.
        /// </summary>
        private void StpButtons_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            WrapPanel wrapPanel = sender as WrapPanel;

            if (wrapPanel != null)
            {
                string tag = wrapPanel.Tag as string;
                rtQueryToolBar.SetSelectedResultView(tag);
            }
        }
        #endregion

        public void Dispose()
        {
            // Follows the standard dispose pattern and suppresses finalization once cleanup has
            // run.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the handle and closes and empties the popup, disposing its tree if it is
        /// disposable. It then detaches the handlers from each button, disposes disposable children
        /// and clears the panel. rtDisposed makes every later call return at once.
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

                if (rtWindowBoundsPopup != null)
                {
                    rtWindowBoundsPopup.IsOpen = false;
                    if (rtWindowBoundsPopup.Child is ElementTreeControl lcElementTreeControl)
                    {
                        lcElementTreeControl.SizeChanged -= ElementTreeControlSizeChanged;
                    }

                    if (rtWindowBoundsPopup.Child != null)
                    {
                        if (rtWindowBoundsPopup.Child is IDisposable childDisposable)
                        {
                            childDisposable.Dispose();
                            childDisposable = null;
                        }
                    }

                    rtWindowBoundsPopup.Child = null;
                    _lastSelectedStarElement = null;
                }

                if (StpButtons?.Children != null)
                {
                    if (StpButtons.Children.Count > 0)
                    {
                        foreach (UIElement lccUiElement in StpButtons.Children)
                        {
                            if (lccUiElement is PopupButton lccPopupBtn)
                            {
                                lccPopupBtn.MouseDown -= LcButton_MouseDown;
                                lccPopupBtn.Click -= ButtonClickAsync;
                                // OpenViewNodes is detached only from buttons whose symbol glyph
                                // is visible.
                                if (lccPopupBtn.tbSpecial.Visibility == Visibility.Visible)
                                {
                                    lccPopupBtn.Click -= OpenViewNodes;
                                }

                                lccPopupBtn.btnTopMember.Click -= TopClickAsync;
                                lccPopupBtn.LeftMouseButtonDown -= OnMouseButtonDown;
                                lccPopupBtn.MouseRightButtonDown -= OnMouseButtonDown;
                                lccPopupBtn.btnNext.Click -= NextClickAsync;
                                lccPopupBtn.btnPrev.Click -= PrevClickAsync;
                            }

                            if (lccUiElement is IDisposable lccUiElementDisposable)
                            {
                                lccUiElementDisposable.Dispose();
                            }
                        }
                    }

                    StpButtons.Children.Clear();
                }
            }

            rtDisposed = true;
        }

        #region EventHandling
        /// <summary>
        /// Adds 16 units of bottom margin while the horizontal scroll bar is visible and removes it
        /// when the bar collapses. Each branch runs only when the margin still has the other value,
        /// so the layout pass caused by the change does not change it again. Any other margin, such
        /// as the 3-unit one Init sets, is left alone.
        /// </summary>
        private void ButtonGridOnLayoutUpdated(object pmSender, object pmE)
        {
            if (CtlScrollViewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible && StpButtons.Margin.Equals(rtTh1))
            {
                StpButtons.Margin = rtTh2;
                return;
            }

            if (CtlScrollViewer.ComputedHorizontalScrollBarVisibility == Visibility.Collapsed && StpButtons.Margin.Equals(rtTh2))
            {
                StpButtons.Margin = rtTh1;
            }
        }

        /// <summary>
        /// Click handler for buttons that are not multi-selected. It loads metadata for the
        /// element, through the database when a name is known and otherwise through its dimension.
        /// It then tries to select the panel's result view, and only when that fails does it open
        /// the element tree.
        /// </summary>
        private async void ButtonClickAsync(object pmSender, RoutedEventArgs pmE)
        {
            Logger.LogDebug("START SlicerButtonsViewControl ButtonClickAsync");
            if (pmSender is not PopupButton popupButton)
                return;
            object lcairTag = popupButton.Tag;
            if (lcairTag is not StarElement lcStarElement)
                return;

            Logger.LogDebug("-> AssureMetaData");
            if (!String.IsNullOrEmpty(DatabaseName))
            {
                lcStarElement = await rtStarHelper.AssureMetaData(lcStarElement, DatabaseName);
            }
            else
            {
                var lcStarDim = rtStarHelper.GetDimFromDimId(lcStarElement.Dim.DimId, true);

                lcStarElement.Dim = await rtStarHelper.AssureMetaData(lcStarDim);
            }
            Logger.LogDebug("<- AssureMetaData");

            if (!SetSelectedResultView(popupButton))
            {
                // A click for an element with the same caption as the one last opened clears the
                // memory instead of opening, so the next click opens the tree again.
                if ((_lastSelectedStarElement == null) || !lcStarElement.Caption.Equals(_lastSelectedStarElement.Caption))
                {
                    ShowTreeViewPopup(popupButton, lcStarElement);
                    _lastSelectedStarElement = lcStarElement;
                }
                else
                {
                    _lastSelectedStarElement = null;
                }
            }
            Logger.LogDebug("END SlicerButtonsViewControl ButtonClickAsync");
        }

        /// <summary>
        /// Jumps to the dimension's first non-abstract element. The side button must sit in a
        /// StackPanel inside a Grid inside the PopupButton, and the current element is read from
        /// that PopupButton's Tag. Either metadata path ends with the dimension from rtStarHelper.
        /// Its first non-abstract element is then applied through ProcessChangeSlicerAsync, which
        /// also records history.
        /// </summary>
        private async void TopClickAsync(object pmSender, RoutedEventArgs pmE)
        {
            if (pmSender is Button lcButton)
            {
                if (lcButton.Parent is StackPanel lcStackPanel)
                {
                    if (lcStackPanel.Parent is Grid lcGrid)
                    {
                        var lcairParent = lcGrid.Parent;
                        if (lcairParent is PopupButton popup)
                        {
                            if (popup.Tag is StarElement lcStarElement)
                            {
                                if (!String.IsNullOrEmpty(DatabaseName))
                                {
                                    lcStarElement = await rtStarHelper.AssureMetaData(lcStarElement, DatabaseName);
                                    lcStarElement = rtStarHelper.GetDimFromDimId(lcStarElement.Dim.DimId, true).FirstNonAbstractElement;
                                }
                                else
                                {
                                    var lcStarDim = rtStarHelper.GetDimFromDimId(lcStarElement.Dim.DimId, true);

                                    lcStarElement.Dim = await rtStarHelper.AssureMetaData(lcStarDim);
                                    lcStarElement = lcStarDim.FirstNonAbstractElement;
                                }
                                await ProcessChangeSlicerAsync(popup, lcStarElement).ConfigureAwait(true);
                            }
                        }
                    }
                }
            }

            Logger.LogDebug("END SlicerButtonsViewControl TopClickAsync");
        }

        /// <summary>
        /// Moves to the next element of the dimension by index, walking from the button to the
        /// PopupButton as TopClickAsync does. ElementTempIndex is converted to Int16, so a value
        /// above 32767 throws. The next index must stay below the dimension's element count: with 5
        /// elements, index 3 moves to 4 and index 4 does nothing.
        /// </summary>
        private async void NextClickAsync(object pmSender, RoutedEventArgs pmE)
        {
            if (pmSender is Button lcButton)
            {
                if (lcButton.Parent is StackPanel lcStackPanel)
                {
                    if (lcStackPanel.Parent is Grid lcGrid)
                    {
                        var lcairParent = lcGrid.Parent;
                        if (lcairParent is PopupButton popup)
                        {
                            if (popup.Tag is StarElement lcStarElement)
                            {
                                if (!String.IsNullOrEmpty(DatabaseName))
                                {
                                    lcStarElement = await rtStarHelper.AssureMetaData(lcStarElement, DatabaseName);
                                }

                                int nextIndex = Convert.ToInt16(lcStarElement.ElementTempIndex) + 1;
                                if (nextIndex >= 0 && nextIndex < lcStarElement.Dim.Elements.Count)
                                {
                                    StarElement lcStarElementNext = lcStarElement.Dim.Elements[nextIndex];
                                    await ProcessChangeSlicerAsync(popup, lcStarElementNext).ConfigureAwait(true);
                                }
                            }
                        }
                    }
                }
            }

            Logger.LogDebug("END SlicerButtonsViewControl NextClickAsync");
        }

        /// <summary>
        /// Moves to the previous element by index, with the same Int16 conversion and parent walk
        /// as NextClickAsync. Index 2 moves to element 1, while index 0 gives -1 and nothing
        /// happens.
        /// </summary>
        private async void PrevClickAsync(object pmSender, RoutedEventArgs pmE)
        {
            if (pmSender is Button lcButton)
            {
                if (lcButton.Parent is StackPanel lcStackPanel)
                {
                    if (lcStackPanel.Parent is Grid lcGrid)
                    {
                        var lcairParent = lcGrid.Parent;
                        if (lcairParent is PopupButton popup)
                        {
                            if (popup.Tag is StarElement lcStarElement)
                            {
                                if (!String.IsNullOrEmpty(DatabaseName))
                                {
                                    lcStarElement = await rtStarHelper.AssureMetaData(lcStarElement, DatabaseName);
                                }

                                int prevIndex = Convert.ToInt16(lcStarElement.ElementTempIndex) - 1;
                                if (prevIndex >= 0)
                                {
                                    StarElement lcStarElementPrev = lcStarElement.Dim.Elements[prevIndex];
                                    await ProcessChangeSlicerAsync(popup, lcStarElementPrev).ConfigureAwait(true);
                                }
                            }
                        }
                    }
                }
            }

            Logger.LogDebug("END SlicerButtonsViewControl PrevClickAsync");
        }

        /// <summary>
        /// Handles a pick in the element tree. The popup is closed first, and only a selection of
        /// exactly one item is applied. The added item can arrive as a TreeGridRowInfo wrapping the
        /// row or as the row itself, and each shape has its own block. In both blocks the tree's
        /// Tag is the button ShowTreeViewPopup stored there.
        /// </summary>
        private async void PopupListBoxSelectionChangedAsync(object pmSender, SelectedElementTreeRowChangedEventArgs pmE)
        {
            rtWindowBoundsPopup.IsOpen = false;

            if (pmE.AddedItems.Count == 1)
            {
                ElementTreeControl lcDimExplorer = pmSender as ElementTreeControl;
                if (lcDimExplorer != null && pmE.AddedItems.Count > 0)
                {
                    if (pmE.AddedItems[0] is TreeGridRowInfo lcTreeGridRowInfo)
                    {
                        if (lcTreeGridRowInfo.RowData is ElementTreeGridRow lcETGR)
                        {
                            StarElement lcStarElement = lcETGR.StarElement;
                            await ProcessChangeSlicerAsync(lcDimExplorer.Tag as PopupButton, lcStarElement).ConfigureAwait(true);
                        }
                    }
                }

                ElementTreeControl lcDimExplorer1 = pmSender as ElementTreeControl;
                if (lcDimExplorer1 != null && pmE.AddedItems.Count > 0)
                {
                    if (pmE.AddedItems[0] is ElementTreeGridRow lcETGR)
                    {
                        StarElement lcStarElement = lcETGR.StarElement;
                        await ProcessChangeSlicerAsync(lcDimExplorer1.Tag as PopupButton, lcStarElement).ConfigureAwait(true);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the caption and tooltip of every button that carries a StarElement tag, using
        /// its current element.
        /// </summary>
        private void DimMemSelectionChanged()
        {
            foreach (UIElement uiElement in StpButtons.Children)
            {
                PopupButton popupButton = uiElement as PopupButton;
                if (popupButton == null) 
                    continue;
                StarElement lcStarElement = popupButton.Tag as StarElement;
                if (lcStarElement == null) 
                    continue;

                StarDim lcStarDim = rtStarHelper.GetDimFromDimId(lcStarElement.Dim.DimId, true);

                Init(popupButton, lcStarElement, lcStarDim, false);
            }
        }

        /// <summary>
        /// The context menu opening.
        /// </summary>
        /// <param name="pmSender">
        /// The sender.
        /// </param>
        /// <param name="pmE">
        /// The e.
        /// </param>
        private void ContextFlyoutOpening(object pmSender, object pmE)
        {
            // When the menu has more than one item, opening it enables the first item and disables
            // the second, replacing the states GetContextMenu set. The last item is handled only
            // when it is checkable and the menu's Parent is a PopupButton with a StarElement tag.
            // It then gets that element as Tag and is checked exactly when the dimension's
            // MasterId is in the sync ids.
            ContextMenu lcContextMenu = pmSender as ContextMenu;
            if (lcContextMenu != null)
            {
                // Boxing the int count as int? keeps its value, so the test is Count greater than
                // 1.
                if ((lcContextMenu.Items.Count as int?) > 1)
                {
                    ((MenuItem)lcContextMenu.Items[0]).IsEnabled = true;
                    ((MenuItem)lcContextMenu.Items[1]).IsEnabled = false;
                }

                MenuItem lcMenuItem = lcContextMenu.Items?[lcContextMenu.Items.Count - 1] as MenuItem;

                if (lcMenuItem !=  null)
                {
                    if (lcMenuItem.IsCheckable)
                    {
                        PopupButton lcButton = lcContextMenu.Parent as PopupButton;
                        if (lcButton != null)
                        {
                            StarElement lcStarElement = lcButton.Tag as StarElement;
                            if (lcStarElement != null)
                            {
                                lcMenuItem.Tag = lcStarElement;
                                if (rtAllPowerResult.MultiDocDef?.SyncDimIds?.Contains(lcStarElement.Dim.DimId.MasterId) == true)
                                {
                                    lcMenuItem.IsChecked = true;
                                }
                                else
                                {
                                    lcMenuItem.IsChecked = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the sync menu item. WPF toggles a checkable item's IsChecked before raising
        /// Click, so IsChecked already holds the new state. Checking adds the dimension's MasterId
        /// to the sync ids, and unchecking removes one occurrence. MultiDocDef itself must exist.
        /// With combos allowed, the toolbar updates the buttons, stores the multi-document
        /// definition and re-applies the slicer, and history records the change, in that order.
        /// </summary>
        private async void SyncDimClick(object pmSender, RoutedEventArgs pmE)
        {
            Logger.LogDebug("START SlicerButtonsViewControl SyncDimClick");
            MenuItem lcMenuItem = pmSender as MenuItem;
            if (lcMenuItem != null)
            {
                object tag = lcMenuItem.Tag;
                if (tag is StarElement pmStarElement)
                {
                    if (lcMenuItem.IsCheckable)
                    {
                        if (lcMenuItem.IsChecked)
                        {
                            if (rtAllPowerResult.MultiDocDef.SyncDimIds == null)
                            {
                                rtAllPowerResult.MultiDocDef.SyncDimIds = new List<string>();
                            }
                            // List.Add does not check for duplicates, so adding an id already
                            // present stores it twice, and Remove later drops only one.
                            rtAllPowerResult.MultiDocDef?.SyncDimIds?.Add(pmStarElement.Dim.DimId.MasterId);
                        }
                        else
                        {
                            if (rtAllPowerResult.MultiDocDef.SyncDimIds == null)
                            {
                                rtAllPowerResult.MultiDocDef.SyncDimIds = new List<string>();
                            }
                            else
                            {
                                rtAllPowerResult.MultiDocDef?.SyncDimIds?.Remove(pmStarElement.Dim.DimId.MasterId);
                            }
                        }

                        if (rtAllPowerResult.TempDataSource.AnalysisOptions.AllowCombos)
                        {
                            if (rtAllPowerResult.MultiDocDef != null)
                            {
                                Logger.LogDebug("SyncDimClick -> ProcessUpdateSlicerButtonsAsync");
                                await ProcessUpdateSlicerButtonsAsync(pmStarElement, rtAllPowerResult.MultiDocDef.SyncDimIds);
                                Logger.LogDebug("SyncDimClick <- ProcessUpdateSlicerButtonsAsync");
                                if (rtQueryToolBar != null)
                                {
                                    rtQueryToolBar.IsEnabled = false;
                                    Logger.LogDebug("SyncDimClick -> ModifyMultiDocDefAsync");
                                    await rtQueryToolBar.ModifyMultiDocDefAsync(rtAllPowerResult);
                                    Logger.LogDebug("SyncDimClick <- ModifyMultiDocDefAsync");
                                    await rtQueryToolBar.ChangeSlicerAsync(pmStarElement, rtAllPowerResult.ActiveAllPowerControlID);
                                    rtQueryToolBar.IsEnabled = true;
                                    rtDocumentViewControl.AddHistoryForMultiDocDefChanged(rtAllPowerResult);
                                }
                            }
                        }
                    }
                }
            }
            Logger.LogDebug("END SlicerButtonsViewControl SyncDimClick");
        }

        /// <summary>
        /// Opens the subset dialog for a dimension, started from either the multi-selection menu
        /// item or a multi-selected button; both branches do the same work. The dimension's current
        /// slicer, or the clicked element, becomes the starting element. The existing extended
        /// slicer, or one built from that element, supplies the preselected elements. After OK, the
        /// dialog's selection replaces those elements and its first element becomes the new slicer
        /// element.
        /// </summary>
        private async void OpenViewNodes(object pmSender, RoutedEventArgs pmE)
        {
            if (_dialogService == null)
            {
                _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
            }

            if (pmSender is MenuItem lcMenuItem)
            {
                object tag = lcMenuItem.Tag;
                if (tag is StarElement pmStarElement)
                {
                    var lcStarCube = rtStarHelper.GetStarCube(rtAllPowerResult);
                    var lcExtendedSlicer = StarNavigationUtilities.FindExtendedSlicer(rtAllPowerResult.StarDataset, pmStarElement.Dim);
                    _selectedStarElement = rtAllPowerResult.StarDataset.Slicers.FirstOrDefault(slicer => slicer.Dim.Equals(pmStarElement.Dim)) ?? pmStarElement;
                    if (lcExtendedSlicer == null)
                    {
                        lcExtendedSlicer = StarNavigationUtilities.CreateDimSubsetFromSelectedElement(pmStarElement.Dim, _selectedStarElement);
                    }

                    var lcStarMainPage = WcfStaticInstances.Container.Resolve<IStarMainPage>();
                    // With no extended slicer at all, the dialog opens with an empty preselection.
                    var lcElementList = lcExtendedSlicer?.SubsetElements ?? new List<StarSubsetElement>();
                    var lcSubsetLevelControl = new SubsetOneDimDialog(lcStarMainPage, lcStarCube, pmStarElement.Dim, true, lcElementList, null);
                    await lcSubsetLevelControl.Initialization;
                    var lcDialogResult = await _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = lcSubsetLevelControl, Width = 1000, Height = 600, DialogType = DialogType.OkCancel }).ConfigureAwait(true);

                    // IsDataOk is checked only after OK; cancelling leaves the dataset and the
                    // toolbar untouched.
                    if (lcDialogResult == DialogResult.OK && await lcSubsetLevelControl.IsDataOk())
                    {
                        if (lcExtendedSlicer == null)
                        {
                            lcExtendedSlicer = StarNavigationUtilities.CreateDimSubsetFromSelectedElement(pmStarElement.Dim, _selectedStarElement);
                        }
                        if (lcExtendedSlicer != null)
                        {
                            lcExtendedSlicer.SubsetElements = lcSubsetLevelControl.SelectedSubsetElements;
                        }

                        // An empty selection keeps the previous starting element as the one sent
                        // to the toolbar.
                        if (lcSubsetLevelControl.SelectedSubsetElements.Count > 0)
                        {
                            _selectedStarElement = lcSubsetLevelControl.SelectedSubsetElements[0].Element;
                        }

                        // The extended slicer replaces the dataset entry with the same DimId, or
                        // is appended to the dataset's extended slicers. Appending rebuilds the
                        // array, so two existing entries become three. The temporary data source
                        // then gets a new list built from the dataset array before the change is
                        // sent with history.
                        int slicerIndex = rtAllPowerResult.StarDataset.ExtendedSlicers?.IndexOf(slicerSubset => slicerSubset.DimId.Equals(pmStarElement.Dim.DimId)) ?? -1;
                        if (slicerIndex >= 0 && rtAllPowerResult.StarDataset.ExtendedSlicers != null)
                        {
                            rtAllPowerResult.StarDataset.ExtendedSlicers[slicerIndex] = lcExtendedSlicer;
                        }
                        else
                        {
                            var lcExtendedSlicers = rtAllPowerResult.StarDataset.ExtendedSlicers != null
                                                        ? new List<StarDimSubset>(rtAllPowerResult.StarDataset.ExtendedSlicers)
                                                        : new List<StarDimSubset>();
                            lcExtendedSlicers.Add(lcExtendedSlicer);
                            rtAllPowerResult.StarDataset.ExtendedSlicers = lcExtendedSlicers.ToArray();
                        }

                        rtAllPowerResult.TempDataSource.ExtendedSlicers =
                            new List<StarDimSubset>(rtAllPowerResult.StarDataset.ExtendedSlicers);
                        await ProcessChangeSlicerAsync(_selectedStarElement, rtAllPowerResult);
                    }
                }
            }
            else if (pmSender is PopupButton lcButton)
            {
                // Same flow as the menu item branch, but the starting element comes from the
                // button's Tag.
                object tag = lcButton.Tag;
                if (tag is StarElement pmStarElement)
                {
                    var lcairStarCube = rtStarHelper.GetStarCube(rtAllPowerResult);
                    var lcairExtendedSlicer = StarNavigationUtilities.FindExtendedSlicer(rtAllPowerResult.StarDataset, pmStarElement.Dim);
                    _selectedStarElement = rtAllPowerResult.StarDataset.Slicers.FirstOrDefault(slicer => slicer.Dim.Equals(pmStarElement.Dim)) ?? pmStarElement;
                    if (lcairExtendedSlicer == null)
                    {
                        lcairExtendedSlicer = StarNavigationUtilities.CreateDimSubsetFromSelectedElement(pmStarElement.Dim, _selectedStarElement);
                    }

                    var lcStarMainPage = WcfStaticInstances.Container.Resolve<IStarMainPage>();
                    var lcairElementList = lcairExtendedSlicer?.SubsetElements ?? new List<StarSubsetElement>();
                    var lcairSubsetLevelControl = new SubsetOneDimDialog(lcStarMainPage, lcairStarCube, pmStarElement.Dim, true, lcairElementList, null);
                    await lcairSubsetLevelControl.Initialization;
                    var lcairDialogResult = await _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = lcairSubsetLevelControl, Width = 1000, Height = 600, DialogType = DialogType.OkCancel }).ConfigureAwait(true);
                    {
                        if (lcairDialogResult == DialogResult.OK)
                        {
                            if (await lcairSubsetLevelControl.IsDataOk())
                            {
                                if (lcairExtendedSlicer == null)
                                {
                                    lcairExtendedSlicer = StarNavigationUtilities.CreateDimSubsetFromSelectedElement(pmStarElement.Dim, _selectedStarElement);
                                }
                                if (lcairExtendedSlicer != null)
                                {
                                    lcairExtendedSlicer.SubsetElements = lcairSubsetLevelControl.SelectedSubsetElements;
                                }

                                if (lcairSubsetLevelControl.SelectedSubsetElements.Count > 0)
                                {
                                    _selectedStarElement = lcairSubsetLevelControl.SelectedSubsetElements[0].Element;
                                }

                                int slicerIndex = rtAllPowerResult.StarDataset.ExtendedSlicers?.IndexOf(slicerSubset => slicerSubset.DimId.Equals(pmStarElement.Dim.DimId)) ?? -1;
                                if (slicerIndex >= 0 && rtAllPowerResult.StarDataset.ExtendedSlicers != null)
                                {
                                    rtAllPowerResult.StarDataset.ExtendedSlicers[slicerIndex] = lcairExtendedSlicer;
                                }
                                else
                                {
                                    var lcExtendedSlicers = rtAllPowerResult.StarDataset.ExtendedSlicers != null
                                                                ? new List<StarDimSubset>(rtAllPowerResult.StarDataset.ExtendedSlicers)
                                                                : new List<StarDimSubset>();
                                    lcExtendedSlicers.Add(lcairExtendedSlicer);
                                    rtAllPowerResult.StarDataset.ExtendedSlicers = lcExtendedSlicers.ToArray();
                                }

                                rtAllPowerResult.TempDataSource.ExtendedSlicers =
                                    new List<StarDimSubset>(rtAllPowerResult.StarDataset.ExtendedSlicers);
                                await ProcessChangeSlicerAsync(_selectedStarElement, rtAllPowerResult);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes every button's caption through DimMemSelectionChanged; DimClick does the same.
        /// </summary>
        private void MemClick(object pmSender, RoutedEventArgs pmE)
        {
            Logger.LogDebug("START SlicerButtonsViewControl MemClick");
            DimMemSelectionChanged();
            Logger.LogDebug("END SlicerButtonsViewControl MemClick");
        }

        private void DimClick(object pmSender, RoutedEventArgs pmE)
        {
            Logger.LogDebug("START SlicerButtonsViewControl DimClick");
            DimMemSelectionChanged();
            Logger.LogDebug("END SlicerButtonsViewControl DimClick");
        }
        #endregion
    }
}
