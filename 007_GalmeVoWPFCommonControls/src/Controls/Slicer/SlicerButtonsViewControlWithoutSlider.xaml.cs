/*
 * Builds a strip of popup buttons, one per slicer element of an analysis result, and lets the user
 * swap each button's element through a tree popup. Init must run first: it stores the result, star
 * helper, query toolbar and cube, builds the one context menu that all buttons share, and creates
 * the buttons when combos are allowed. A button click resolves metadata and opens a single popup
 * holding an element tree. Picking a row there retags the button and hands the new element to the
 * query toolbar, or raises OnSelectionChanged when there is none. The menu items re-run button
 * initialisation or toggle the dimension's master id in the result's sync list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Microsoft.Win32.SafeHandles;
using IsolatedStorageFile = System.IO.IsolatedStorage.IsolatedStorageFile;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Controls.Slicer;
using GalmeVo.WPF.CommonControls.Controls.ElementTree;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using BelveRio.CommonControls;
using CalvoVia.AllPower;
using Syncfusion.UI.Xaml.TreeGrid;
using CalvoVia.Appearance;
using CalvoVia.Project;
using Syncfusion.SfSkinManager;


namespace GalmeVo.WPF.CommonControls.Controls.Slicer
{
    /// <summary>
    /// Interaction logic for SlicerButtonsViewControlWithoutSlider.xaml
    /// </summary>
    public partial class SlicerButtonsViewControlWithoutSlider : UserControl, IDisposable
    {
        #region Variables

        /// <summary>
        /// Empty string when no result is stored; ButtonClickAsync uses this emptiness to choose
        /// between refreshing the element's metadata and refreshing only its dimension.
        /// </summary>
        private string DatabaseName => rtAllPowerResult == null ? "" : rtAllPowerResult.StarDataset.DatabaseName;
        /// <summary>
        /// Built in Init after rtAllPowerResult is set, then assigned to every button, so all
        /// buttons open the same menu instance.
        /// </summary>
        private ContextMenu              rtContextMenu;
        /// <summary>
        /// Set by Init; the CreateSlicerButton overloads only fill it while it is still null, so
        /// the first helper stored wins.
        /// </summary>
        private IStarHelper              rtStarHelper;
        /// <summary>
        /// May be null. When set, its ShowDim decides whether the button face shows the dimension
        /// or the element, and slicer changes are sent to it instead of OnSelectionChanged.
        /// </summary>
        private IQueryToolBar            rtQueryToolBar;
        /// <summary>
        /// Resolved from the result in Init and handed to the element tree each time the popup
        /// opens.
        /// </summary>
        private StarCube                 rtStarCube;
        private AllPowerResult           rtAllPowerResult;
        /// <summary>
        /// Created on the first button click and reused for every later click, together with its
        /// tree control child.
        /// </summary>
        private Popup                    rtWindowBoundsPopup;
        /// <summary>
        /// Wraps a zero handle and is the only resource Dispose(true) releases.
        /// </summary>
        private readonly SafeHandle      rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// Makes a second Dispose call return at once.
        /// </summary>
        private bool                     rtDisposed = false;
        /// <summary>
        /// Backing field written by the private Init overload, so it holds the element of the
        /// button initialised last.
        /// </summary>
        private StarElement              _selectedStarElement;

        #endregion

        #region initialization

        public SlicerButtonsViewControlWithoutSlider()
        {
            // Loads the XAML, which supplies the StpButtons panel that every other method reads
            // and fills.
            InitializeComponent();
        }

        /// <summary>
        /// Empty hook reached only from ProcessChangeSlicerAsync when no query toolbar is set;
        /// removed items hold the button's previous element and added items hold the newly picked
        /// one.
        /// </summary>
        protected virtual void OnSelectionChanged(object pmSender, SelectionChangedEventArgs pmSelectionChangedEventArgs)
        {
        }

        /// <summary>
        /// Returns null when no application window is active; SingleOrDefault throws if more than
        /// one window reports IsActive.
        /// </summary>
        public Window CurrentWindow =>
                Application.Current.Windows.OfType<Window>().SingleOrDefault(pmW => pmW.IsActive);

        #endregion

        #region Localization

        /// <summary>
        /// Refreshes only the element text of each button tagged with a StarElement. With ShowDim
        /// the element text goes to the tooltip as a plain string and the face keeps the dimension
        /// caption; otherwise it replaces the face text. Children that are not PopupButtons, or
        /// whose Tag is not a StarElement, are skipped.
        /// </summary>
        public void Localize()
        {
            foreach (UIElement lcChild in StpButtons.Children)
            {
                if (lcChild is PopupButton popupButton)
                {
                    if (popupButton.Tag is StarElement lcStarElement)
                    {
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
            }
        }

        #endregion

        /// <summary>
        /// Synchronous overload used by CreateSlicerButtons. It reads rtAllPowerResult without a
        /// null check, so Init must have stored a result first. The finished button is appended to
        /// StpButtons, which fixes its place in the strip by call order.
        /// </summary>
        public void CreateSlicerButton(StarHelper        pmStarHelperIn,
                                       StarElement       pmStarElement,
                                       StarDim           pmStarDim,
                                       bool              pmIsSyncDim)
        {
            // CreateSlicerButtons passes null here, so the helper stored by Init is kept.
            if (rtStarHelper == null && pmStarHelperIn != null)
            {
                rtStarHelper = pmStarHelperIn;
            }

            string lcTitleText;
            string lcToolTipText;

            // ShowDim puts the dimension caption on the face and the element in the tooltip;
            // otherwise the two swap.
            if (rtQueryToolBar != null && rtQueryToolBar.ShowDim)
            {
                lcTitleText   = pmStarDim.Caption;
                lcToolTipText = pmStarElement.GetLocalized();
            }
            else
            {
                lcTitleText   = pmStarElement.GetLocalized();
                lcToolTipText = pmStarDim.Caption;
            }

            // The Tag holds the element that clicking, localising, the context menu and
            // DimMemSelectionChanged all read back from the button.
            PopupButton popupButton = new PopupButton(lcTitleText,
                                       Width,
                                       true,
                                       false)
            {
                Tag    = pmStarElement,
                Margin = new Thickness(2, 0, 2, 0)
            };

            ArgbColor lcTopElementColor = null;
            // Colours only top-level elements that have children. Example: with the option on and
            // an opaque colour, an element with an empty ParentID and NrChilds 3 gets the colour,
            // while a child with any ParentID gets null and keeps the default styling.
            if (rtAllPowerResult.TempDataSource.AnalysisOptions.UseTopElementColor && 
                !rtAllPowerResult.TempDataSource.AnalysisOptions.TopElementColor.isTransparent &&
                string.IsNullOrEmpty(pmStarElement.ParentID) && pmStarElement.NrChilds > 0)
            {
                lcTopElementColor = rtAllPowerResult.TempDataSource.AnalysisOptions.TopElementColor;
            }
            popupButton.SetStylesForPopupButtonText(null, lcTopElementColor, null);
            // A sync dimension is one whose master id is listed in MultiDocDef.SyncDimIds; its
            // button is marked with the accent brush and white text.
            if (pmIsSyncDim)
            {
                popupButton.BackgroundBrush = UiHelper.AccentBrush1;
                popupButton.Foreground      = new SolidColorBrush(Colors.White);
            }

            // In a vertical stack the button takes the control's current rendered width,
            // overriding the Width passed to the constructor.
            if (StpButtons.Orientation == Orientation.Vertical)
            {
                popupButton.Width = ActualWidth;
            }

            popupButton.Click += ButtonClickAsync;
            popupButton.LeftMouseButtonDown += OnLeftMouseButtonDown;
            // Hooks the opening handler onto any menu the new button already carries, before that
            // menu is replaced just below.
            if (popupButton.ContextMenu != null)
            {
                popupButton.ContextMenu.ContextMenuOpening += ContextFlyoutOpening;
            }

            // Every button shares the menu built in Init, which attaches its opening handler.
            popupButton.ContextMenu = rtContextMenu;
            StpButtons.Children.Add(popupButton);
            // The tooltip carries whichever text did not go on the face.
            ToolTip toolTip = new ToolTip
            {
                Content = lcToolTipText
            };

            ToolTipService.SetToolTip(popupButton, toolTip);
        }

        private void OnLeftMouseButtonDown(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Richer overload that awaits nothing, so it completes synchronously. Besides the plain
        /// version it writes a full labelled tooltip, sets the element id, items object and
        /// selected element on the button, and shrinks the width by theme spacing and border. It
        /// also reads rtAllPowerResult, so Init must come first.
        /// </summary>
        public async Task CreateSlicerButton(IStarHelper  pmStarHelperIn,
                                             StarElement  pmStarElement,
                                             StarDim      pmStarDim,
                                             bool         pmIsSyncDim,
                                             IItemsObj    itemsObj,
                                             PresAppearance presAppearance)
        {
            if (rtStarHelper == null && pmStarHelperIn != null)
            {
                rtStarHelper = pmStarHelperIn;
            }

            string lcTitleText;
            string lcToolTipText;
            string lcFullText;

            string lcDimColLabel;
            string lcColLabel;

            // Both labels are localised once and placed into the combined tooltip in an order that
            // follows ShowDim.
            lcDimColLabel = presAppearance.DimColLabel.GetLocalized();
            lcColLabel = presAppearance.ColLabel.GetLocalized();


            if (rtQueryToolBar != null && rtQueryToolBar.ShowDim)
            {
                lcTitleText   = pmStarDim.Caption;
                lcToolTipText = pmStarElement.GetLocalized();
                // Example with ShowDim: a dimension captioned Region on element North gives "<dim
                // label>: Region , <col label>: North" followed by the navigation hint.
                lcFullText = $"{lcDimColLabel}: {lcTitleText} , {lcColLabel}: {lcToolTipText} (Use ALT + JUMP to navigate)"; ;
            }
            else
            {
                lcTitleText   = pmStarElement.GetLocalized();
                lcToolTipText = pmStarDim.Caption;
                lcFullText = $"{lcColLabel}: {lcTitleText} , {lcDimColLabel}: {lcToolTipText} (Use ALT + JUMP to navigate)";
            }

            var borderWidthValue = 0.0;
            // Border thickness is used only when the resource is a string-keyed dictionary holding
            // that key; the value must be a boxed double, or the unboxing cast throws.
            var borderAppearance = Application.Current.TryFindResource("CubeMenuItemBorderAppearance");
            if (borderAppearance is Dictionary<string, object> dict &&
                dict.TryGetValue("BorderThickness", out var value))
            {
                borderWidthValue = (double)value;
            }

            // The spacing counts only when the resource is a double; otherwise it stays 0.
            var cubeSlicerSpace = Application.Current.TryFindResource("CubeSlicerSpace");
            double cubeSlicerSpaceValue = 0.0;

            if (cubeSlicerSpace is double d)
            {
                cubeSlicerSpaceValue = d;
            }
            // Example: Width 200, CubeSlicerSpace 10 and BorderThickness 1 give a button width of
            // 200 - 10 - 2 = 188 and a MinWidth of 190.
            var popupButton = new PopupButton(lcTitleText, Width - cubeSlicerSpaceValue - (borderWidthValue*2), true, false)
            {
                MinWidth = Width - cubeSlicerSpaceValue,
                Tag = pmStarElement,
                Margin = new Thickness(2, 0, 2, 0),
                ToolTip = lcFullText,
                ElementId = pmStarElement.ElementId,
                ItemsObj = itemsObj,
                SelectedStarElement = pmStarElement,
                Background = (SolidColorBrush)SfSkinManager.GetPropertyValue(ToolBarPowerSetTreeBased.IsDarkModeProperty, "PopupButtonBackground", SfSkinManager.Theme)

            };

            // Runs whenever the resource exists, even when it was not a dictionary and no
            // thickness was taken from it.
            if (borderAppearance != null)
            {
                popupButton.ApplyStyleFromBorderAppearance();
            }

            ArgbColor lcTopElementColor = null;
            if (rtAllPowerResult.TempDataSource.AnalysisOptions.UseTopElementColor && 
                !rtAllPowerResult.TempDataSource.AnalysisOptions.TopElementColor.isTransparent &&
                string.IsNullOrEmpty(pmStarElement.ParentID) && pmStarElement.NrChilds > 0)
            {
                lcTopElementColor = rtAllPowerResult.TempDataSource.AnalysisOptions.TopElementColor;
            }
            popupButton.SetStylesForPopupButtonText(null, lcTopElementColor, null);
            if (pmIsSyncDim)
            {
                popupButton.BackgroundBrush = UiHelper.AccentBrush1;
                popupButton.Foreground      = new SolidColorBrush(Colors.White);
            }

            if (StpButtons.Orientation == Orientation.Vertical)
            {
                // In a vertical stack only MinWidth grows to the control's rendered width; the
                // computed Width stays set.
                popupButton.MinWidth = ActualWidth;
            }
            

            popupButton.Click += ButtonClickAsync;
            popupButton.LeftMouseButtonDown += OnLeftMouseButtonDown;
            if (popupButton.ContextMenu != null)
            {
                popupButton.ContextMenu.ContextMenuOpening += ContextFlyoutOpening;
            }

            // Every button shares the menu built in Init, which attaches its opening handler.
            popupButton.ContextMenu = rtContextMenu;
            StpButtons.Children.Add(popupButton);

        }

        /// <summary>
        /// Shifts the popup left by however far its right edge passes the active window's width; it
        /// never moves it right or adjusts it vertically. Example: offset 900, tree width 400,
        /// window width 1200 gives a delta of 100 and a new offset of 800.
        /// </summary>
        private void AssurePopupWithinBounds(ElementTreeControl pmElementTreeControl)
        {
            if (CurrentWindow == null)
                return;
            double lcDeltaHorizontal = rtWindowBoundsPopup.HorizontalOffset + pmElementTreeControl.ActualWidth - CurrentWindow.Width;
            if (lcDeltaHorizontal > 0)
            {
                rtWindowBoundsPopup.HorizontalOffset -= lcDeltaHorizontal;
            }
        }

        /// <summary>
        /// Re-entrant setup. It clears the existing buttons first, so calling it again replaces the
        /// whole strip. It returns an error message instead of throwing, and an empty string means
        /// success, which also covers the case where combos are off and no buttons are made.
        /// </summary>
        public async Task<string> Init(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, IQueryToolBar pmQueryToolBar)
        {
            StpButtons.Children.Clear();
            string lcError = "";

            try
            {
                rtAllPowerResult = pmAllPowerResult;
                rtStarCube       = pmStarHelper.GetStarCube(pmAllPowerResult);
                rtStarHelper     = pmStarHelper;
                rtQueryToolBar   = pmQueryToolBar;
                // Must follow the rtAllPowerResult assignment, because GetContextMenu adds the
                // sync item only when that result has a MultiDocDef.
                rtContextMenu    = GetContextMenu();
                rtContextMenu.ContextMenuOpening += ContextFlyoutOpening;

                if (pmAllPowerResult != null && pmAllPowerResult.TempDataSource.AnalysisOptions.AllowCombos)
                {
                    lcError = await CreateSlicerButtons(pmAllPowerResult);
                }

                // Reached only when nothing above threw; an error string returned by
                // CreateSlicerButtons still lets the toolbar be re-enabled.
                if (rtQueryToolBar != null)
                {
                    rtQueryToolBar.IsEnabled = true;
                }
            }
            catch (Exception lcException)
            {
                lcError = lcException.Message;
            }

            return lcError;
        }

        /// <summary>
        /// Rewrites one button's face and tooltip and records the element as SelectedStarElement.
        /// Every caller shown passes false, so the element text goes on the face and the dimension
        /// caption in the tooltip whatever ShowDim says.
        /// </summary>
        private void Init(PopupButton  pmButton,
                          StarElement  pmStarElement,
                          StarDim      pmStarDim,
                          bool         pmShowDim)
        {
            if (pmShowDim)
            {
                pmButton.Text = pmStarDim.Caption;
                SelectedStarElement = pmStarElement;
                ToolTipService.SetToolTip(pmButton, pmStarElement.GetLocalized());
            }
            else
            {
                pmButton.Text = pmStarElement.GetLocalized();
                SelectedStarElement = pmStarElement;
                ToolTipService.SetToolTip(pmButton, pmStarDim.Caption);
            }
        }

        /// <summary>
        /// Separate from the PopupButton property of the same name; this one follows the private
        /// Init overload.
        /// </summary>
        public StarElement SelectedStarElement
        {
            get { return _selectedStarElement; }
            set { _selectedStarElement = value; }
        }


        #region Combos

        /// <summary>
        /// Walks the slicers in order, awaiting metadata for each one in turn, and adds a button
        /// per slicer whose metadata carries a dimension. Slicers without a dimension are logged
        /// and skipped. An exception stops the loop, keeps the buttons already added, and returns
        /// its message.
        /// </summary>
        private async Task<string> CreateSlicerButtons(AllPowerResult pmAllPowerResult)
        {
            string lcError = "";
            try
            {
                List<PresElementSetting> lcLComboElementSettings= null;
                // Without individual combos the list stays null and no dimension is filtered out.
                if (pmAllPowerResult.TempDataSource.AnalysisOptions.IndividualCombos)
                {
                    lcLComboElementSettings = pmAllPowerResult.TempDataSource.AnalysisOptions.ComboElementSettings;
                }

                foreach (StarElement lcStarElement in pmAllPowerResult.TempDataSource.Slicers)
                {
                    StarElement lcTempDataStarElement = await rtStarHelper.AssureMetaData(lcStarElement, DatabaseName);
                    if (lcTempDataStarElement.Dim != null)
                    {
                        StarDim lcDim = rtStarHelper.GetDimFromDimId(lcTempDataStarElement.Dim.DimId, true);

                        if (lcLComboElementSettings == null || ShowFromComboElementSettings(lcDim, lcLComboElementSettings))
                        {
                            // A missing MultiDocDef or SyncDimIds yields false instead of
                            // throwing.
                            bool lcIsSyncDim = pmAllPowerResult.MultiDocDef?.SyncDimIds?.Contains(lcDim.DimId.MasterId) ?? false;

                            CreateSlicerButton(null, lcTempDataStarElement, lcDim, lcIsSyncDim);
                        }
                    }
                    else
                    {
                        Logger.Log($"({lcTempDataStarElement}).Dim = NULL");
                    }

                }
            }
            catch (Exception lcException)
            {
                lcError = lcException.Message;
            }

            return lcError;

        }

        /// <summary>
        /// The first setting whose dimension matches, ignoring the view, decides the result: shown
        /// unless DontShowCombo is set. Settings with a null DimId are skipped. A dimension with no
        /// matching setting, or a null list, gives false. Example: for [A with DontShowCombo true,
        /// B with false], B shows, A is hidden, and C is hidden.
        /// </summary>
        private bool ShowFromComboElementSettings(StarDim pmDimIn,
                                                  List<PresElementSetting> pmComboElementSettingsIn)
        {
            bool lcResult = false;
            if (pmComboElementSettingsIn != null)
            {
                foreach (PresElementSetting lcComboElementSetting in pmComboElementSettingsIn)
                {
                    if (lcComboElementSetting.DimId != null)
                    {
                        DimId lcDimId = lcComboElementSetting.DimId;
                        if (pmDimIn.DimId.EqualsWoView(lcDimId))
                        {
                            lcResult = !lcComboElementSetting.DontShowCombo;
                            break;

                        }

                    }
                }
            }
            return lcResult;
        }

        /// <summary>
        /// Ignores null input. Otherwise it disables the toolbar during the change, retags and
        /// relabels the button, and then either awaits the toolbar's ChangeSlicerAsync and
        /// re-enables it, or, with no toolbar, raises OnSelectionChanged.
        /// </summary>
        private async Task ProcessChangeSlicerAsync(PopupButton pmButton, StarElement pmStarElement)
        {
            if (pmButton != null && pmStarElement != null)
            {
                if (rtQueryToolBar != null)
                {
                    rtQueryToolBar.IsEnabled = false;
                }
                StarDim lcDim = rtStarHelper.GetDimFromDimId(pmStarElement.Dim.DimId, true);
                // Captured before the Tag is overwritten so the selection event can report the
                // element that was replaced.
                StarElement lcStarElement = pmButton.Tag as StarElement;

                pmButton.Tag = pmStarElement;
                Init(pmButton, pmStarElement, lcDim, false);
                
                if (rtQueryToolBar != null)
                {
                    await rtQueryToolBar.ChangeSlicerAsync(pmStarElement, "");
                    rtQueryToolBar.IsEnabled = true;
                }
                else
                {
                    OnSelectionChanged(pmButton, new SelectionChangedEventArgs(Selector.SelectionChangedEvent,
                                           new List<object>() { lcStarElement },
                                           new List<object>() { pmStarElement }));
                }
                
            }
        }

        /// <summary>
        /// Only use this for one slicer in a datadefenition
        /// </summary>
        private async Task ProcessUpdateSlicerButtonsAsync(StarElement pmStarElement,
                                                           List<string> pmSyncDimIds)
        {
            // Does nothing without an element or a query toolbar; otherwise it keeps the toolbar
            // disabled while that toolbar rebuilds the slicer buttons with the given sync ids.
            if (pmStarElement != null)
            {
                if (rtQueryToolBar != null)
                {
                    rtQueryToolBar.IsEnabled = false;
                    await rtQueryToolBar.UpdateSlicerButtonsAsync(pmStarElement, pmSyncDimIds);
                    rtQueryToolBar.IsEnabled = true;

                }
            }
        }

        #endregion Combos

        #region Context Menu

        /// <summary>
        /// Item positions are relied on by ContextFlyoutOpening: index 0 is View, index 1 is Node,
        /// and the checkable sync item, when present, is last.
        /// </summary>
        private ContextMenu GetContextMenu()
        {
            ContextMenu lcContextMenu = new ContextMenu();
            MenuItem    lcShowViewMenuItem = new MenuItem
            {
                Header = "ShowView".GetLocalized()
            };
            lcShowViewMenuItem.Click += DimClick;
            lcContextMenu.Items?.Add(lcShowViewMenuItem);

            MenuItem    lcShowNodeMenuItem = new MenuItem
            {
                Header = "ShowNode".GetLocalized()
            };
            lcShowNodeMenuItem.Click += MemClick;
            lcContextMenu.Items?.Add(lcShowNodeMenuItem);

            // The sync item depends on MultiDocDef existing when the menu is built; later changes
            // to the result do not add or remove it.
            if (rtAllPowerResult != null && rtAllPowerResult.MultiDocDef != null)
            {
                lcContextMenu.Items?.Add(new Separator());
                MenuItem    lcSyncDimMenuItem = new MenuItem
                {
                    Header     = "SyncDim".GetLocalized(),
                    IsCheckable = true
                };
                lcSyncDimMenuItem.Click += SyncDimClick;
                lcContextMenu.Items?.Add(lcSyncDimMenuItem);


            }


            return lcContextMenu;
        }

        #endregion

        #region ElementTreeView Binding Popup

        /// <summary>
        /// A single popup is shared by all buttons and created lazily. Its tree control is reused,
        /// and its Tag is set to the button that opened it. Requires an active window,
        /// because RestoreBounds is read from CurrentWindow.
        /// </summary>
        private void ShowTreeViewPopup(PopupButton pmButton, StarElement pmStarElement, Popup popup)
        {
            // Several steps here have ordering rules: the popup and its tree are created or
            // reused, sized against the window, initialised, and opened last.
            Logger.LogDebug("START ShowTreeViewPopup");

            if (rtWindowBoundsPopup == null)
            {
                rtWindowBoundsPopup = new Popup();
                rtWindowBoundsPopup.Opened += WindowBoundsPopupOpened;
            }

            ElementTreeControl lcElementTreeControl;
            // A reused tree only gets the new button as Tag and has its extra columns hidden; its
            // selection handler was attached once at creation, which keeps it from firing twice.
            if (rtWindowBoundsPopup.Child is ElementTreeControl)
            {
                lcElementTreeControl = (ElementTreeControl) rtWindowBoundsPopup.Child;
                lcElementTreeControl.Tag = pmButton;
                lcElementTreeControl.HideAdditionalCols();
            }
            else
            {
                lcElementTreeControl = new ElementTreeControl {Tag = pmButton};
                rtWindowBoundsPopup.Child = lcElementTreeControl;
                lcElementTreeControl.SelectionChanged += PopupListBoxSelectionChangedAsync;
            }

            lcElementTreeControl.BorderThickness = new Thickness(0.75);
            var lcRes = Application.Current.TryFindResource("LanravanGrey65Brush");
            if (lcRes != null)
            {
                var lcSolidBrush = lcRes as SolidColorBrush;
                if (lcSolidBrush != null)
                {
                    lcElementTreeControl.BorderBrush = lcSolidBrush;
                }
            }

            // Binds the button's hit testing to the inverse of IsOpen on the element named like
            // the button, so while that IsOpen is true the button ignores the mouse.
            Binding lcBinding = new Binding("IsOpen") {ElementName = pmButton.Name};
            InverseBooleanConverter lcInverseBooleanConverter = new InverseBooleanConverter();
            lcBinding.Mode = BindingMode.OneWay;
            lcBinding.Converter = lcInverseBooleanConverter;
            pmButton.SetBinding(IsHitTestVisibleProperty, lcBinding);

            Point lcOffsets = UiHelper.CalcOffsets(pmButton);

            Rect lcWindowSize = CurrentWindow.RestoreBounds;

            // A button in the upper half of the window lets the tree fill the space below it;
            // otherwise it uses the space above. Example: window height 800, button height 30: Y
            // 100 gives MaxHeight 670, and Y 600 gives MaxHeight 570.
            if (lcOffsets.Y < lcWindowSize.Height / 2)
            {
                lcElementTreeControl.MaxHeight = lcWindowSize.Height - lcOffsets.Y - pmButton.ActualHeight;
            }
            else
            {
                lcElementTreeControl.MaxHeight = lcOffsets.Y - pmButton.ActualHeight;
            }

            // At least 400 wide, and never wider than the window. Example: a 120-wide button gets
            // a 400-wide tree.
            lcElementTreeControl.Width = Math.Max(pmButton.ActualWidth, 400);
            lcElementTreeControl.MaxWidth = lcWindowSize.Width;
            lcElementTreeControl.MinHeight = 150;
            lcElementTreeControl.Height = 300;
            lcElementTreeControl.Init(rtStarCube, pmStarElement, rtStarHelper);
            // Set after Init so the caption column spans the full tree width.
            lcElementTreeControl.CaptionColWidth = lcElementTreeControl.Width;
            rtWindowBoundsPopup.PlacementTarget = pmButton;
            rtWindowBoundsPopup.Placement = PlacementMode.Bottom;
            // Lets a click outside close the popup without any selection.
            rtWindowBoundsPopup.StaysOpen = false;

            // Removing before adding keeps one subscription on the reused popup however many times
            // it opens.
            rtWindowBoundsPopup.Closed -= WindowBoundsPopupOnClosed;
            rtWindowBoundsPopup.Closed += WindowBoundsPopupOnClosed;

            rtWindowBoundsPopup.IsOpen = true;
            Logger.LogDebug("END ShowTreeViewPopup");
        }

        /// <summary>
        /// Only writes diagnostics about the closed popup; it changes no state.
        /// </summary>
        private void WindowBoundsPopupOnClosed(object sender, EventArgs e)
        {
            Popup lcPopup = sender as Popup;
            bool lcEnabled = false;
            ElementTreeControl lcElementTree = null;

            if (rtWindowBoundsPopup != null)
            {
                lcElementTree = rtWindowBoundsPopup.Child as ElementTreeControl;
            }
            GeneralControlsHelper.WriteToDebug("                   POPUP CLOSED");
            GeneralControlsHelper.WriteToDebug($"                   popup.IsOpen {lcPopup?.IsOpen}");
            GeneralControlsHelper.WriteToDebug($"                   button Is checked {lcEnabled}");
        }

        /// <summary>
        /// On each open it pulls the popup back inside the window and re-hooks resizing, using
        /// remove-then-add so the handler is never attached twice.
        /// </summary>
        private void WindowBoundsPopupOpened(object pmSender, object pmE)
        {
            ElementTreeControl lcElementTreeControl = rtWindowBoundsPopup.Child as ElementTreeControl;
            if (lcElementTreeControl != null)
            {
                AssurePopupWithinBounds(lcElementTreeControl);
                lcElementTreeControl.SizeChanged -= ElementTreeControlSizeChanged;
                lcElementTreeControl.SizeChanged += ElementTreeControlSizeChanged;
            }
        }

        /// <summary>
        /// Repeats the horizontal bounds check whenever the tree's size changes, for example after
        /// rows expand.
        /// </summary>
        private void ElementTreeControlSizeChanged(object pmSender, SizeChangedEventArgs pmE)
        {
            ElementTreeControl lcElementTreeControl = rtWindowBoundsPopup.Child as ElementTreeControl;
            if (lcElementTreeControl != null)
            {
                AssurePopupWithinBounds(lcElementTreeControl);
            }
        }

        #endregion

        #region event handlers
        /// <summary>
        /// Accepts a Tag that is either an object array holding an element and optionally a popup,
        /// or a bare StarElement, which is what this control's buttons carry. Without an element it
        /// returns. It resolves metadata before opening the popup so the tree gets a complete
        /// element.
        /// </summary>
        private async void ButtonClickAsync(object pmSender, RoutedEventArgs pmE)
        {
            PopupButton lcButton = pmSender as PopupButton;
            StarElement lcStarElement = null;
            Popup lcPopup = null;
            if (lcButton != null && lcButton.Tag is object[])
            {
                object[] objects = lcButton.Tag as object[];
                if (objects.Length > 0)
                {
                    lcStarElement = objects[0] as StarElement;
                }

                if (objects.Length > 1)
                {
                    lcPopup = objects[1] as Popup;
                }
            }
            else if (lcButton != null)
            {
                StarElement lcTempStarElement = lcButton.Tag as StarElement;
                if (lcTempStarElement != null)
                {
                    lcStarElement = lcTempStarElement;
                }
            }

            if (lcStarElement == null)
                return;

            // With a database name the element itself is refreshed. Without one, only the
            // dimension's metadata is assured and written back onto the element's Dim, which
            // changes the element in place.
            if (!string.IsNullOrEmpty(DatabaseName))
            {
                lcStarElement = await rtStarHelper.AssureMetaData(lcStarElement, DatabaseName);
            }
            else
            {
                StarDim     lcStarDim = rtStarHelper.GetDimFromDimId(lcStarElement.Dim.DimId, true);
                lcStarElement.Dim = await rtStarHelper.AssureMetaData(lcStarDim);
            }
            ShowTreeViewPopup(lcButton, lcStarElement, lcPopup);
        }

        /// <summary>
        /// Closes the popup first, then acts only when exactly one row was added. The row's element
        /// goes to the button stored in the tree's Tag.
        /// </summary>
        private async void PopupListBoxSelectionChangedAsync(object pmSender, SelectedElementTreeRowChangedEventArgs pmE)
        {
            if (rtWindowBoundsPopup.IsOpen)
            {
                rtWindowBoundsPopup.IsOpen = false;
            }

            if (pmE.AddedItems.Count == 1)
            {
                var lcElementTreeControl = pmSender as ElementTreeControl;
                if (lcElementTreeControl != null && pmE.AddedItems.Count > 0)
                {
                    TreeGridRowInfo lcSelected = pmE.AddedItems[0] as TreeGridRowInfo;
                    if (lcSelected != null)
                    {
                        ElementTreeGridRow lcElementTreeRecord = lcSelected.RowData as ElementTreeGridRow ;
                        if (lcElementTreeRecord != null)
                        {
                            StarElement lcStarElement = lcElementTreeRecord.StarElement;
                            await ProcessChangeSlicerAsync(lcElementTreeControl.Tag as PopupButton, lcStarElement);
                        }
                    }
                }
            }
        }


        #endregion event handlers

        #region context menu event handlers

        /// <summary>
        /// Re-runs the private Init for every element-tagged button with showDim false, resetting
        /// face and tooltip text from the current element and its dimension.
        /// </summary>
        private void DimMemSelectionChanged()
        {
            foreach (UIElement lcChild in StpButtons.Children)
            {
                if (lcChild is PopupButton popupButton)
                {
                    if (popupButton.Tag is StarElement lcStarElement)
                    {
                        StarDim lcDim = rtStarHelper.GetDimFromDimId(lcStarElement.Dim.DimId, true);
                        Init(popupButton, lcStarElement, lcDim, false);
                    }
                }
            }
        }

        /// <summary>
        /// Runs each time the shared menu opens. It enables View when ShowDim is on and Node when
        /// it is off, then syncs the sync item's check state and Tag with the button the menu
        /// belongs to.
        /// </summary>
        private void ContextFlyoutOpening(object pmSender, object pmE)
        {
            ContextMenu lcContextMenu = pmSender as ContextMenu;
            if (lcContextMenu != null)
            {
                // Menus built by GetContextMenu always hold at least View and Node, so this toggle
                // always runs for them.
                if (lcContextMenu.Items?.Count > 1)
                {
                    if (rtQueryToolBar != null && rtQueryToolBar.ShowDim)
                    {
                        ((MenuItem) lcContextMenu.Items[0]).IsEnabled = false; // View
                        ((MenuItem) lcContextMenu.Items[1]).IsEnabled = true; // Node
                    }
                    else
                    {
                        ((MenuItem) lcContextMenu.Items[0]).IsEnabled = true; // View
                        ((MenuItem) lcContextMenu.Items[1]).IsEnabled = false; // Node
                    }
                }

                // The last item is the sync item when one exists; otherwise it is Node, which is
                // not checkable and is skipped below.
                MenuItem lcMenuItem = lcContextMenu.Items?[lcContextMenu.Items.Count - 1] as MenuItem;
                if (lcMenuItem != null)
                {
                    if (lcMenuItem.IsCheckable)
                    {
                        // The owning button is read from the menu's Parent; when that is not a
                        // PopupButton, the check state and Tag stay as they were.
                        PopupButton lcButton = lcContextMenu.Parent as PopupButton;
                        if (lcButton != null)
                        {
                            StarElement lcStarElement = lcButton.Tag as StarElement;
                            if (lcStarElement != null)
                            {
                                lcMenuItem.Tag = lcStarElement;
                                lcMenuItem.IsChecked =
                                    rtAllPowerResult.MultiDocDef?.SyncDimIds?.Contains(lcStarElement.Dim.DimId.MasterId) ??
                                    false;
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// WPF toggles IsChecked on a checkable item before Click fires, so the value read here is
        /// the new state. Checking adds the dimension's master id to SyncDimIds and unchecking
        /// removes it, creating an empty list when none exists. When combos are allowed the toolbar
        /// then rebuilds the buttons with the updated ids.
        /// </summary>
        private async void SyncDimClick(object pmSender, RoutedEventArgs pmE)
        {
            Logger.Log("SyncDimClick");
            MenuItem lcMenuItem = pmSender as MenuItem;

            if (lcMenuItem != null)
            {
                StarElement lcStarElement = lcMenuItem.Tag as StarElement;
                if (lcStarElement != null && lcMenuItem.IsCheckable)
                {
                    if (lcMenuItem.IsChecked)
                    {
                        // Dereferences MultiDocDef directly; the sync item is only added to the
                        // menu when MultiDocDef existed at build time.
                        if (rtAllPowerResult.MultiDocDef.SyncDimIds == null)
                        {
                            rtAllPowerResult.MultiDocDef.SyncDimIds = new List<string>();
                        }

                        rtAllPowerResult.MultiDocDef?.SyncDimIds?.Add(lcStarElement.Dim.DimId.MasterId);
                    }
                    else
                    {
                        if (rtAllPowerResult.MultiDocDef.SyncDimIds == null)
                        {
                            rtAllPowerResult.MultiDocDef.SyncDimIds = new List<string>();
                        }
                        else
                        {
                            rtAllPowerResult.MultiDocDef?.SyncDimIds?.Remove(lcStarElement.Dim.DimId.MasterId);
                        }
                    }

                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.AllowCombos && rtAllPowerResult.MultiDocDef != null)
                    {
                        await ProcessUpdateSlicerButtonsAsync(lcStarElement, rtAllPowerResult.MultiDocDef.SyncDimIds);
                    }

                }
            }
        }

        /// <summary>
        /// Both Node and View lead to the same full relabel of the buttons.
        /// </summary>
        private void MemClick(object pmSender, RoutedEventArgs pmE)
        {
            Logger.Log("MemClick");
            DimMemSelectionChanged();
        }

        /// <summary>
        /// Identical to MemClick apart from the log text.
        /// </summary>
        private void DimClick(object pmSender, RoutedEventArgs pmE)
        {
            Logger.Log("DimClick");
            DimMemSelectionChanged();
        }

        #endregion

        #region IDisposable Support

        // Public implementation of Dispose pattern callable by consumers. 
        public void Dispose()
        {
            // Releases managed resources and skips finalisation for this instance.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Protected implementation of Dispose pattern. 
        private void Dispose(bool pmDisposing)
        {
            // Guard that makes repeated calls harmless.
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                // Only run on the explicit Dispose path, not for pmDisposing false.
                rtHandle.Dispose();
            }

            rtDisposed = true;
        }
        #endregion


    }

    /// <summary>
    /// Inverts a boolean value
    /// </summary>
    public class InverseBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Used to disable a button's hit testing while its bound IsOpen is true. The value must be
        /// a boxed bool; null or any other type makes the cast throw.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool) value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Inverts in the reverse direction too, so the converter can also serve two-way
            // bindings.
            return !(bool)value;
        }


    }

}
