/*
 * Builds and runs the right-click menu of the presentation page canvas, and offers image lookups
 * plus page reset and logout used elsewhere. SetContextMenuForCanvas hands the canvas to
 * SetCanvasContextMenu, which asks the server connector whether the user may launch ad hoc
 * documents and whether they are a power user, then lets GetContextMenu build the items and
 * attaches the menu to the canvas. Each time the menu opens, ContextMenu_Opened finds items and
 * separators by their Tag strings and shows or hides them from the navigation history, the start
 * page and the zoom factor. The click handlers pass work on to the shared StarMainPage, the static
 * HistoryPresNavigator, the visual printer and container-resolved dialog and navigation services.
 * Most of them read or rebuild StarMainPage.ActPage, so they expect an active page to exist.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.Print;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.Functions;
using CalvoVia.Project;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Unity;
using Application = System.Windows.Application;
using Image = System.Windows.Controls.Image;
using MenuItem = System.Windows.Controls.MenuItem;
using NavigationParameters = BelveRio.Models.NavigationParameters;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace GalmeVo.WPF.Presentation.MainPage
{
    /// <summary>
    /// Holds one StarMainPage and works on its active page, canvas and settings; it keeps no page
    /// state of its own except the logout callback and the printer.
    /// </summary>
    public class ContextMenuHandler
    {
        /// <summary>
        /// Resolved once in the constructor and used only for the unsaved-changes question before a
        /// page reset.
        /// </summary>
        private readonly IDialogService _dialogService;
        private StarMainPage _starMainPage;
        /// <summary>
        /// Stays null until SetLogoutDelegate is called; Logout then does its local cleanup but
        /// calls nothing.
        /// </summary>
        private StarMainPage.LogoutDelegate _logoutDelegate;
        /// <summary>
        /// Created with the page and the print margin from the page's settings, so a later change
        /// to that setting does not reach this printer.
        /// </summary>
        private ControlsVisualPrinter _controlsVisualPrinter;
        /// <summary>
        /// Serializes calls to SetContextMenuForCanvas. SetCanvasContextMenu is async void and
        /// returns at its first await, so the lock covers only the part that runs before the
        /// permission queries finish.
        /// </summary>
        private object _locker = new object();

        TransformGroup transformationGroup = new TransformGroup();

        /// <summary>
        /// starMainPage must not be null, because its StarSettings are read here to build the
        /// printer.
        /// </summary>
        public ContextMenuHandler(StarMainPage starMainPage)
        {
            _dialogService = PresentationInstances.Container.Resolve<IDialogService>();
            _controlsVisualPrinter = new ControlsVisualPrinter(starMainPage, starMainPage.StarSettings.MarginSizeForPrinting);
            _starMainPage = starMainPage;

        }

        /// <summary>
        /// Replaces any callback set before; Logout invokes whichever one is stored at that moment.
        /// </summary>
        public void SetLogoutDelegate(StarMainPage.LogoutDelegate logoutDelegateIn)
        {
            _logoutDelegate = logoutDelegateIn;
        }

        /// <summary>
        /// Item order is the order shown to the user. The Tag strings "startpage", "forward",
        /// "backward", "ResetZoom", "separatorAfterStartPage" and "separatorAfterHistoryBackward"
        /// must match the strings that ContextMenu_Opened compares, or those items will no longer
        /// be shown and hidden. Power users get the designer items at the top, and the document
        /// designer item appears only when canUserViewAdhoc is true. Where "?? \"\"" follows a
        /// lookup, a missing localization gives an empty header instead of null.
        /// </summary>
        private ContextMenu GetContextMenu(bool canUserViewAdhoc, bool canUserUseDashboardDesigner)
        {
            var contextMenu = new ContextMenu();
            // Visibility is set on Opened rather than here because the menu is built once per
            // canvas, while history position, active page and zoom change after that.
            contextMenu.Opened += ContextMenu_Opened;

            if (canUserUseDashboardDesigner)
            {
                var showHideMenuItem = new MenuItem()
                {
                    Header = ResourceExtensions.GetLocalized("ShowHideOptions") ?? "",
                    Icon = GeneralHelper.TextBlockSegoe("\uF259"),
                    InputGestureText = "Esc"
                };
                showHideMenuItem.Click += ShowHideDashboardDesignerOnClick;
                contextMenu.Items.Add(showHideMenuItem);

                var dashboardDesignerMenuItem = new MenuItem()
                {
                    Header = ResourceExtensions.GetLocalized("DashboardDesigner") ?? "",
                    Icon = GeneralHelper.TextBlockSegoe("\uF246"),
                    InputGestureText = "F2"
                };
                dashboardDesignerMenuItem.Click += MenuItemDashboardDesignerOnClick;
                contextMenu.Items.Add(dashboardDesignerMenuItem);

                contextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
            }

            MenuItem menuItem = new MenuItem()
            {
                Header = ResourceExtensions.GetLocalized("GoToStartTooltip"),
                Icon = GeneralHelper.TextBlockSegoe("\uE80F"),
                Tag = "startpage"
            };
            menuItem.Click += MenueGotoStartPage_Click;
            contextMenu.Items.Add(menuItem);

            // This separator has a tag so that it can be hidden together with the start page item;
            // the untagged separators from UiHelper always stay visible.
            var separatorItem = new Separator() { Width = 230, Margin = new Thickness(-30, 0, 0, 0), Tag = "separatorAfterStartPage" };
            contextMenu.Items.Add(separatorItem);

            menuItem = new MenuItem()
            {
                Header = ResourceExtensions.GetLocalized("HistoryForward"),
                Icon = GeneralHelper.TextBlockSegoe("\uE761"),
                Tag = "forward"
            };
            menuItem.Click += MenueHistoryForward_Click;
            contextMenu.Items.Add(menuItem);

            menuItem = new MenuItem()
            {
                Header = ResourceExtensions.GetLocalized("HistoryBackward"),
                Icon = GeneralHelper.TextBlockSegoe("\uE760"),
                Tag = "backward"
            };
            menuItem.Click += MenueHistoryBackward_Click;
            contextMenu.Items.Add(menuItem);

            // Shown or hidden from the count of visible history items computed in
            // ContextMenu_Opened.
            var separatorItem2 = new Separator() { Width = 230, Margin = new Thickness(-30, 0, 0, 0), Tag = "separatorAfterHistoryBackward" };
            contextMenu.Items.Add(separatorItem2);

            menuItem = new MenuItem { Header = ResourceExtensions.GetLocalized("PrintPage"), Icon = GeneralHelper.TextBlockSegoe("\uF56D") };
            menuItem.Click += MenuItemPrintPage_Click;
            contextMenu.Items.Add(menuItem);

            menuItem = new MenuItem { Header = ResourceExtensions.GetLocalized("PrintFitToPage"), Icon = GeneralHelper.TextBlockSegoe("\uE9A6") };
            menuItem.Click += MenuItemPrintToFitPage_Click;
            contextMenu.Items.Add(menuItem);

            contextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());

            menuItem = new MenuItem { Header = ResourceExtensions.GetLocalized("ZoomInPage"), Icon = GeneralHelper.TextBlockSegoe("\uE8A3") };
            menuItem.Click += MenuItemZoomIn_Click;
            contextMenu.Items.Add(menuItem);

            // The localized text serves as a format string: ContextMenu_Opened replaces this
            // header with the current zoom percentage filled in.
            menuItem = new MenuItem { Header = ResourceExtensions.GetLocalized("ZoomToHundred"), Tag = "ResetZoom", Icon = GeneralHelper.TextBlockSegoe("\uE7A7") };
            menuItem.Click += MenuItemZoomReset_Click;
            contextMenu.Items.Add(menuItem);

            menuItem = new MenuItem { Header = ResourceExtensions.GetLocalized("ZoomOutPage"), Icon = GeneralHelper.TextBlockSegoe("\uE71F") };
            menuItem.Click += MenuItemZoomOut_Click;
            contextMenu.Items.Add(menuItem);

            contextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());


            menuItem = new MenuItem()
            {
                Header = ResourceExtensions.GetLocalized("ResetPage") ?? "",
                Icon = GeneralHelper.TextBlockSegoe("\uE72C"),
                Tag = "ResetPage",
                InputGestureText = "F5"
            };
            menuItem.Click += MenuItemResetPage_Click;
            contextMenu.Items.Add(menuItem);

            contextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());


            // The document designer item and its separator exist only for users allowed to launch
            // ad hoc documents.
            if (canUserViewAdhoc)
            {
                menuItem = new MenuItem()
                {
                    Header = ResourceExtensions.GetLocalized("DocumentDesigner"),
                    Icon = GeneralHelper.TextBlockSegoe("\uE9F9")
                };
                menuItem.Click += MenuItemDocumentDesigner_Click;
                contextMenu.Items.Add(menuItem);

                contextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
            }

            menuItem = new MenuItem { Header = ResourceExtensions.GetLocalized("Logout"), Icon = GeneralHelper.TextBlockSegoe("\uF3B1") };
            menuItem.Click += MenuItemLogout_Click;
            contextMenu.Items.Add(menuItem);

            return contextMenu;
        }


        /// <summary>
        /// Loads the start page by its displayed name. The item is hidden when there is no start
        /// page, so StartPage is expected to be set when this runs. The returned task is not
        /// awaited, so the handler returns before navigation ends.
        /// </summary>
        private void MenueGotoStartPage_Click(object sender, RoutedEventArgs e)
        {
            _starMainPage.SetPageAsync(_starMainPage.StartPage.PageName.Text, EPageCaller.FromRefresh);
        }


        /// <summary>
        /// Uses Visibility.Hidden rather than Collapsed, so hidden items keep their place in the
        /// menu's layout. The first loop sets the item visibilities and counts the history items;
        /// the second loop sets the history separator once the count is final.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // The backward item is shown only if at least one history element lies before the
            // current one, i.e. the index is above 0.
            var historyBackwardItemVisibility = HistoryPresNavigator.CurrentHistElementIndex > 0 ? Visibility.Visible : Visibility.Hidden;
            // The forward item is shown only if the current element is not the last one; with 3
            // elements, index 2 hides it and index 1 shows it.
            var historyForwardItemVisibility = HistoryPresNavigator.CurrentHistElementIndex < HistoryPresNavigator.HistoryElements.Count - 1
                ? Visibility.Visible
                : Visibility.Hidden;
            // The start page item is shown only if a start page exists and is not already the
            // active page.
            var startPageVisibility = _starMainPage.StartPage != null && _starMainPage.ActPage != _starMainPage.StartPage
                ? Visibility.Visible
                : Visibility.Hidden;

            if (sender is ContextMenu contextMenu)
            {
                // Starts at 2 and moves down by one for each hidden history item and up by one for
                // each shown one. Both hidden gives 0, one of each gives 2, both shown gives 4, so
                // only the case where both are hidden reaches 0.
                var backwardForwardExistCounter = 2;
                foreach (var item in contextMenu.Items)
                {
                    if (item is MenuItem menuItem)
                        if (menuItem.Tag != null)
                            if (menuItem.Tag.ToString() == "backward")
                            {
                                menuItem.Visibility = historyBackwardItemVisibility;
                                if (historyBackwardItemVisibility == Visibility.Hidden)
                                    backwardForwardExistCounter--;
                                else
                                    backwardForwardExistCounter++;
                            }
                            else
                            {
                                if (menuItem.Tag.ToString() == "forward")
                                {
                                    menuItem.Visibility = historyForwardItemVisibility;
                                    if (historyForwardItemVisibility == Visibility.Hidden)
                                        backwardForwardExistCounter--;
                                    else
                                        backwardForwardExistCounter++;
                                }
                                else
                                {
                                    if (menuItem.Tag.ToString() == "startpage")
                                    {
                                        menuItem.Visibility = startPageVisibility;

                                        // Searches the whole menu again for the tagged separator
                                        // below the start page item, so that it shares that item's
                                        // visibility.
                                        foreach (var otherItem in contextMenu.Items)
                                        {
                                            if (otherItem is Separator separator)
                                                if (separator.Tag != null)
                                                    if (separator.Tag.ToString() == "separatorAfterStartPage")
                                                    {
                                                        separator.Visibility = startPageVisibility;
                                                        break;
                                                    }
                                        }
                                    }
                                    else
                                    {
                                        if (menuItem.Tag.ToString() == "ResetZoom")
                                        {
                                            // The zoom reset item is hidden only when the factor
                                            // is exactly 1; any other value shows it with the
                                            // percentage, for example 1.5 becomes 150 in the
                                            // header.
                                            var zoomFactor = _starMainPage.ActPage.ZoomFactor;
                                            if (zoomFactor == 1)
                                                menuItem.Visibility = Visibility.Hidden;
                                            else
                                            {
                                                menuItem.Visibility = Visibility.Visible;
                                                // Convert.ToInt32 rounds to the nearest integer, so
                                                // 0.333 becomes 33.
                                                var valueInt = Convert.ToInt32(zoomFactor * 100);
                                                menuItem.Header = string.Format(ResourceExtensions.GetLocalized("ZoomToHundred"), valueInt);
                                            }
                                        }
                                    }
                                }
                            }
                }

                // A separate pass, because backwardForwardExistCounter is complete only after
                // every menu item has been visited.
                foreach (var item in contextMenu.Items)
                    if (item is Separator separatorItem)
                        if (separatorItem.Tag != null)
                            if (separatorItem.Tag.ToString() == "separatorAfterHistoryBackward")
                            {
                                separatorItem.Visibility = backwardForwardExistCounter == 0 ? Visibility.Hidden : Visibility.Visible;
                                break;
                            }
            }
        }

        /// <summary>
        /// Checks the index before moving back; a null history element leaves the current page
        /// unchanged.
        /// </summary>
        private async void MenueHistoryBackward_Click(object sender, RoutedEventArgs e)
        {
            if (HistoryPresNavigator.CurrentHistElementIndex > 0)
            {
                var historyElement = await HistoryPresNavigator.Backward();
                if (historyElement != null) await _starMainPage.SetPageAsync(historyElement.PageName, EPageCaller.FromClickHistory);
            }
        }

        /// <summary>
        /// Unlike the backward handler there is no index check here; a null element from Forward
        /// leaves the page unchanged.
        /// </summary>
        private async void MenueHistoryForward_Click(object sender, RoutedEventArgs e)
        {
            var historyElement = await HistoryPresNavigator.Forward();
            if (historyElement != null) await _starMainPage.SetPageAsync(historyElement.PageName, EPageCaller.FromClickHistory);
        }

        private void ContextMenu_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
        }

        /// <summary>
        /// The sender is the menu item, and its DataContext comes from the element the WPF context
        /// menu opened on. If that context is not a dashboard designer control, nothing happens.
        /// Design mode switches back to simple mode right away. Entering design mode needs CheckOut
        /// to succeed first; if it fails, the mode and menu visibility stay as they were.
        /// </summary>
        private async void MenuItemDashboardDesignerOnClick(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement obj)
            {
                object dataObj = obj.DataContext;
                if (dataObj is IDashboardDesignerViewControl objDashboardDesignerViewControl)
                {
                    if (objDashboardDesignerViewControl.DashboardDesignerMode == EDesignerMode.DesignMode)
                    {
                        objDashboardDesignerViewControl.DashboardDesignerMode = EDesignerMode.SimpleMode;
                    }
                    else
                    {
                        var dispatcherHelper = PresentationInstances.Container.Resolve<IDispatcherHelper>();

                        if (await objDashboardDesignerViewControl.CheckOut())
                        {
                            objDashboardDesignerViewControl.DashboardDesignerMode = EDesignerMode.DesignMode;
                            objDashboardDesignerViewControl.IsDashboardDesignerMenuVisible = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Flips the designer menu's visibility on the same DataContext as the designer item; any
        /// other DataContext leaves it unchanged.
        /// </summary>
        private async void ShowHideDashboardDesignerOnClick(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement obj)
            {
                if (obj.DataContext is IDashboardDesignerViewControl objdashboardDesignerViewControl)
                {
                    objdashboardDesignerViewControl.IsDashboardDesignerMenuVisible = !objdashboardDesignerViewControl.IsDashboardDesignerMenuVisible;
                }
            }
        }

        /// <summary>
        /// Prints by the active page's name; the existing comment in the next handler describes how
        /// this differs from the fit-to-page print.
        /// </summary>
        private async void MenuItemPrintPage_Click(object sender, RoutedEventArgs e)
        {
            await _controlsVisualPrinter.PrintPage(_starMainPage.ActPage.PageName.Text, true);
        }

        private async void MenuItemPrintToFitPage_Click(object sender, RoutedEventArgs e)
        {
            // "@CURRENTPAGE" prints the page on screen scaled to fill the sheet, while a page
            // name (print page above) is only shrunk, never enlarged.
            await _controlsVisualPrinter.PrintPage("@CURRENTPAGE", true);
        }

        private void MenuItemZoomIn_Click(object sender, RoutedEventArgs e)
        {
            _starMainPage.ZoomIn();
        }

        private void MenuItemZoomReset_Click(object sender, RoutedEventArgs e)
        {
            _starMainPage.ZoomReset();
        }

        private void MenuItemZoomOut_Click(object sender, RoutedEventArgs e)
        {
            _starMainPage.ZoomOut();
        }

        /// <summary>
        /// If the developer project has unsaved changes, a Yes/No dialog is shown and waited on
        /// synchronously on the UI thread. Any answer other than Yes cancels the reset. Otherwise
        /// the page is rebuilt from the state already loaded, without a server reload, and with the
        /// full recalculation because completeReset defaults to true.
        /// </summary>
        private async void MenuItemResetPage_Click(object sender, RoutedEventArgs e)
        {
            if (_starMainPage.DeveloperProjectIsDirty())
                if (_dialogService.ShowDialogWithResultAsync(new DialogPar { Content = ResourceExtensions.GetLocalized("EditWillDestroyObjects"), DialogType = DialogType.YesNo, DialogIcon = DialogIcon.Question, CanDownSize = false, CanMaximize = false, Width = 500, Height = 200 })
                                .ConfigureAwait(true).GetAwaiter().GetResult() !=
                    DialogResult.Yes)

                    return;

            _ = await ResetPage(false);
        }

        /// <summary>
        /// Logout from the menu restarts the process; it does not go through Logout or the logout
        /// delegate.
        /// </summary>
        private void MenuItemLogout_Click(object sender, RoutedEventArgs e)
        {
            RestartApplication();
        }

        /// <summary>
        /// Starts a new instance of the running executable through the shell, then shuts down the
        /// current application. If the executable path no longer exists, nothing is started and the
        /// application keeps running.
        /// </summary>
        private void RestartApplication()
        {
            var path = Process.GetCurrentProcess().MainModule.FileName;

            if (File.Exists(path))
            {
                Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = path });

                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// With unsaved changes the user is asked through Ask4Continue before leaving. When the
        /// DataContext is a dashboard designer control, the callback saves its project on the
        /// page's dispatcher. A false answer aborts in every branch. After that the ad hoc window
        /// is opened on the active page.
        /// </summary>
        private void MenuItemDocumentDesigner_Click(object sender, RoutedEventArgs e)
        {
            var navigationService = PresentationInstances.Container.Resolve<INavigationService>();

            if (_starMainPage.DeveloperProjectIsDirty())
                if (sender is FrameworkElement obj)
                {
                    var dataObj = obj.DataContext;
                    if (dataObj is IDashboardDesignerViewControl objDashboardDesignerViewControl)
                    {
                        if (_starMainPage.Ask4Continue(() =>
                        {
                            // The save runs as an async lambda on the dispatcher, so this callback
                            // does not wait for the save to finish.
                            _starMainPage.Dispatcher.Run(async () => { await objDashboardDesignerViewControl.SaveProject(false).ConfigureAwait(true); });
                        }) ==
                            false)
                            return;
                    }
                    else if (_starMainPage.Ask4Continue(null) == false)
                        return;
                }
                else
                {
                    if (_starMainPage.Ask4Continue(null) == false)
                        return;
                }

            // ViewControl is null whenever the click's original source does not implement
            // IViewControl.
            var navigationParameters = new NavigationParameters
            {
                OnlyObjectsIn = false,
                PageName = _starMainPage.ActPage.PageName.Text,
                ShowPublicThemes = true,
                ViewControl = e.OriginalSource as IViewControl,
                ResourceCaption = ""
            };
            // Set before navigating so that the ad hoc window can already read the flag while it
            // opens.
            NavigationTemporaryHelper.WasAdhocLaunchedFromRuntime = true;

            navigationService.NavigateToView(NavigationConstants.PageKeysEnum.AdHocWindow, new List<object> { navigationParameters });
        }


        /// <summary>
        /// Exceptions from building the menu or from adding the handlers are logged and swallowed,
        /// so the caller never sees a failure. Each call subscribes the opening and closing
        /// handlers once more.
        /// </summary>
        public void SetContextMenuForCanvas(Canvas canvasPresentationPage)
        {
            lock (_locker)
            {
                try
                {
                    SetCanvasContextMenu(canvasPresentationPage);

                    canvasPresentationPage.ContextMenuOpening += CanvasPresentationPageOnContextMenuOpening;
                    canvasPresentationPage.ContextMenuClosing += CanvasPresentationPageOnContextMenuClosing;
                }
                catch (Exception exception)
                {
                    Logger.Log($"SetContextMenuForCanvas EXC : {exception}");
                    PresHelper.WriteToDebug(exception);
                }
            }
        }

        private void CanvasPresentationPageOnContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
        }

        private void CanvasPresentationPageOnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
        }

        /// <summary>
        /// Being async void, this method must catch its own exceptions, since none can reach the
        /// caller. The two permission queries run one after the other, and the canvas gets its new
        /// menu only after both have returned. A null canvas is ignored.
        /// </summary>
        private async void SetCanvasContextMenu(Canvas canvasPresentationPage)
        {
            if (canvasPresentationPage != null)
            {
                try
                {
                    var canUserViewAdhoc = await _starMainPage.WcfConnector.CanUserLaunchAdhoc();
                    var canUserUseDashboardDesigner = await _starMainPage.WcfConnector.IsPowerUser();
                    var contextMenu = GetContextMenu(canUserViewAdhoc, canUserUseDashboardDesigner);

                    // Setting ContextMenuService.ContextMenuProperty directly has the same effect
                    // as assigning the canvas's ContextMenu property.
                    canvasPresentationPage.SetValue(ContextMenuService.ContextMenuProperty, contextMenu);
                }
                catch (Exception exception)
                {
                    Logger.Log($"SetCanvasContextMenu EXC : {exception}");
                    PresHelper.WriteToDebug(exception);
                }
            }
        }

        private void PageGridOnContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
        }

        private void PageGridOnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
        }

        /// <summary>
        /// Loads a resource image through the path from PresHelper and sizes the Image to the
        /// bitmap's pixel dimensions. Any failure, including a null resource whose Stream access
        /// throws, falls back to the "dummy" image. If that also fails, the exception leaves this
        /// method.
        /// </summary>
        public Image GetImageByNameAndResize(string name)
        {
            try
            {
                var resource = Application.GetResourceStream(new Uri(PresHelper.GetPathToImage(name)));
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.StreamSource = resource.Stream;
                bitmap.EndInit();

                return new Image { Source = bitmap, Width = bitmap.PixelWidth, Height = bitmap.PixelHeight };
            }
            catch (Exception ex)
            {
                var resdummy = Application.GetResourceStream(new Uri(PresHelper.GetPathToImage("dummy")));
                var bitmapdummy = new BitmapImage();
                bitmapdummy.BeginInit();
                bitmapdummy.StreamSource = resdummy.Stream;
                bitmapdummy.EndInit();
                var img = new Image { Source = bitmapdummy };

                PresHelper.WriteToDebug(ex);
                img.Width = bitmapdummy.PixelWidth;
                img.Height = bitmapdummy.PixelHeight;

                return img;
            }
        }

        /// <summary>
        /// Returns null when the type has no image name in GetImageNameByType. It returns an empty
        /// Image without a source when the resource stream is null. If loading throws, it falls
        /// back to the "dummy" image, with the same null-stream rule.
        /// </summary>
        public Image GetImageByType(EImageType type)
        {
            Image image = null;
            var imageName = GetImageNameByType(type);

            if (!string.IsNullOrEmpty(imageName))
            {
                var uriMed = new Uri(PresHelper.GetPathToImage(imageName));

                try
                {
                    var resource = Application.GetResourceStream(uriMed);
                    image = new Image();
                    if (resource == null) return image;
                    var bitmap = BitmapImageHelper.ToBitmapImage(resource.Stream);
                    image.Source = bitmap;
                    image.Width = bitmap.PixelWidth;
                    image.Height = bitmap.PixelHeight;
                }
                catch (Exception ex)
                {
                    uriMed = new Uri(PresHelper.GetPathToImage("dummy"));
                    var resource = Application.GetResourceStream(uriMed);
                    image = new Image();
                    if (resource == null) return image;
                    var bitmap = BitmapImageHelper.ToBitmapImage(resource.Stream);
                    image.Source = bitmap;
                    image.Width = bitmap.PixelWidth;
                    image.Height = bitmap.PixelHeight;
                    PresHelper.WriteToDebug(ex);
                }
            }


            return image;
        }

        /// <summary>
        /// Same loading and "dummy" fallback as GetImageByNameAndResize, but a failure is also
        /// written through Logger before the fallback image is built.
        /// </summary>
        public Image GetImageByNameAndResizeStarShip(string name)
        {
            try
            {
                var resource = Application.GetResourceStream(new Uri(PresHelper.GetPathToImage(name)));
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.StreamSource = resource.Stream;
                bitmap.EndInit();

                return new Image { Source = bitmap, Width = bitmap.PixelWidth, Height = bitmap.PixelHeight };
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                var resdummy = Application.GetResourceStream(new Uri(PresHelper.GetPathToImage("dummy")));
                var bitmapdummy = new BitmapImage();
                bitmapdummy.BeginInit();
                bitmapdummy.StreamSource = resdummy.Stream;
                bitmapdummy.EndInit();

                var img = new Image();
                img.Source = bitmapdummy;
                img.Width = bitmapdummy.PixelWidth;
                img.Height = bitmapdummy.PixelHeight;

                PresHelper.WriteToDebug(ex);
                return img;
            }
        }

        /// <summary>
        /// Maps each known image type to a resource name. Any type without a case keeps the empty
        /// string, which makes GetImageByType return null.
        /// </summary>
        private static string GetImageNameByType(EImageType type)
        {
            var imageName = "";
            switch (type)
            {
                case EImageType.InfoIcon:
                    imageName = "About";
                    break;
                case EImageType.CutIcon:
                    imageName = "Cut16";
                    break;
                case EImageType.ZoomInIcon:
                    imageName = "ZoomIn16";
                    break;
                case EImageType.ZoomOutIcon:
                    imageName = "ZoomOut16";
                    break;
                case EImageType.SettingsIcon:
                    imageName = "Settings16";
                    break;
                case EImageType.PlusIcon:
                    imageName = "Add16";
                    break;
                case EImageType.DeleteIcon:
                    imageName = "Delete";
                    break;
                case EImageType.SaveIcon:
                    imageName = "Save16";
                    break;
                case EImageType.HomeIcon:
                    imageName = "Home16";
                    break;
                case EImageType.ExcelExportIcon:
                    imageName = "SpreadsheetNumbers16";
                    break;
                case EImageType.ExcelFrozenExportIcon:
                    imageName = "SpreadsheetEmpty16";
                    break;
                case EImageType.PostAdviceIcon:
                    imageName = "DatabaseSelectRow16";
                    break;
                case EImageType.PrintFullPageIcon:
                    imageName = "Printer Picture16";
                    break;
                case EImageType.PrintNavigationIcon:
                    imageName = "PrinterForward16";
                    break;
                case EImageType.ImportIcon:
                    imageName = "Import";
                    break;
                case EImageType.ExportIcon:
                    imageName = "Export";
                    break;
                case EImageType.DeleteSortFilterRed1Icon:
                    imageName = "RemoveRed116";
                    break;
                case EImageType.DeleteSortFilterPurpleIcon:
                    imageName = "RemovePurple16";
                    break;
                case EImageType.FavoriteIcon:
                    imageName = "MakeFavorite16";
                    break;
                case EImageType.OrangePreviousIcon:
                    imageName = "MovePreviousOrange16";
                    break;
                case EImageType.OrangeUpIcon:
                    imageName = "MoveUpOrange16";
                    break;
                case EImageType.OrangeDownIcon:
                    imageName = "MoveDownOrange16";
                    break;
                case EImageType.OrangeNextIcon:
                    imageName = "MoveNextOrange16";
                    break;
                case EImageType.OrangeCalendarIcon:
                    imageName = "CalendarOrange16";
                    break;
                case EImageType.RedCalendarIcon:
                    imageName = "CalendarRed16";
                    break;
                case EImageType.PathUpIcon:
                    imageName = "FolderUp16";
                    break;
                case EImageType.ChartsIcon:
                    imageName = "Chart24";
                    break;
                case EImageType.ChartBarIcon:
                    imageName = "ChartBar24";
                    break;
                case EImageType.ChartPieIcon:
                    imageName = "ChartPie24";
                    break;
                case EImageType.ChartLineIcon:
                    imageName = "ChartLine24";
                    break;
                case EImageType.ChartColumnIcon:
                    imageName = "ChartColumn24";
                    break;
                case EImageType.NumbersIcon:
                    imageName = "SpreadsheetNumbers24";
                    break;
                case EImageType.LogOutIcon:
                    imageName = "logout";
                    break;
                case EImageType.ServerIcon:
                    imageName = "server";
                    break;
                case EImageType.AlertIcon:
                    imageName = "Alert24";
                    break;

                case EImageType.HeaderSubsetColsIcon:
                    imageName = "subsetCols";
                    break;
                case EImageType.HeaderChangeIcon:
                    imageName = "changeHeaderElements";
                    break;
                case EImageType.HeaderSubsetRowsIcon:
                    imageName = "subsetRows";
                    break;
                case EImageType.DrillDownIcon:
                    imageName = "DrillDown";
                    break;
                case EImageType.DrillUpIcon:
                    imageName = "DrillUp";
                    break;
                case EImageType.HeaderDrilUpRowsIcon:
                    imageName = "drillupRows";
                    break;
                case EImageType.HeaderDrilUpColsIcon:
                    imageName = "drillupCols";
                    break;
                case EImageType.ForeGroundIcon:
                    imageName = "ForeGround";
                    break;
                case EImageType.InfosIcon:
                    imageName = "Infos";
                    break;
                case EImageType.HelpIcon:
                    imageName = "Help";
                    break;
                case EImageType.Help24Icon:
                    imageName = "Help24";
                    break;
                case EImageType.MailBoxIcon:
                    imageName = "MailBox";
                    break;
                case EImageType.MailBox24Icon:
                    imageName = "MailBox24";
                    break;
                case EImageType.UserIcon:
                    imageName = "User";
                    break;
                case EImageType.User24Icon:
                    imageName = "user24";
                    break;
                case EImageType.EMailIcon:
                    imageName = "EMail";
                    break;
                case EImageType.EMail24Icon:
                    imageName = "EMail24";
                    break;
                case EImageType.CopyIcon:
                    imageName = "Copy16";
                    break;
                case EImageType.PasteIcon:
                    imageName = "Paste";
                    break;
                case EImageType.EditIcon:
                    imageName = "Edit16";
                    break;
                case EImageType.EditXslIcon:
                    imageName = "Slide-Edit";
                    break;
                case EImageType.FlagIcon:
                    imageName = "Flagdegb";
                    break;
            }

            return imageName;
        }

        /// <summary>
        /// Scales the element so that it fits the printer's printable area while keeping its aspect
        /// ratio. For example, a 1600×1000 element on an 800×1000 area gets min(0.5, 1) = 0.5. The
        /// earlier LayoutTransform is restored after printing. Nothing is printed if the element is
        /// not a FrameworkElement or if the dialog is cancelled.
        /// </summary>
        private void Print(Visual v)
        {
            if (!(v is FrameworkElement visual))
                return;

            var pd = new PrintDialog();
            if (!pd.ShowDialog().GetValueOrDefault())
                return;

            var t = visual.LayoutTransform;
            var scale = Math.Min(pd.PrintableAreaWidth / visual.ActualWidth,
                                 pd.PrintableAreaHeight / visual.ActualHeight);
            visual.LayoutTransform = new ScaleTransform(scale, scale);
            var sz = new Size(pd.PrintableAreaWidth, pd.PrintableAreaHeight);
            visual.Measure(sz);
            // The arrange origin is the canvas size minus the printable area, using the page
            // canvas's Width and Height, not those of the visual being printed.
            visual.Arrange(
                new Rect(new Point(_starMainPage.Canvas.Width - pd.PrintableAreaWidth,
                                   _starMainPage.Canvas.Height - pd.PrintableAreaHeight), sz));

            pd.PrintVisual(v, "My Print");
            visual.LayoutTransform = t;
        }

        /// <summary>
        /// Only forwards to Logout with the same flag.
        /// </summary>
        public void ExitApplication(bool withclear)
        {
            Logout(withclear);
        }

        /// <summary>
        /// Removes every element from the canvas and drops the active page, so code that reads
        /// ActPage afterwards sees null. Autologin is turned off before the delegate runs, so
        /// whatever login flow it starts cannot log in again on its own.
        /// </summary>
        private void Logout(bool clear)
        {
            _starMainPage.Canvas.Children.Clear();
            _starMainPage.ActPage = null;
            PresentationInstances.Container.Resolve<IAppSettingsProvider>().AutologinAllowed = false;
            _logoutDelegate?.Invoke(_starMainPage, clear);
        }

        /// <summary>
        /// Reads the zoom and page name first, because the steps below clear the active page's
        /// state. Then it marks the page and its PresPage as not built, drops the page's VB
        /// instance and shows the busy indicator. When completeReset is true it can reload the page
        /// from the server and recalculates all page objects. In every case it reloads the layout,
        /// sets the page again by the saved name and restores the zoom.
        /// </summary>
        public async Task<bool> ResetPage(bool loadPageFromServer, bool completeReset = true)
        {
            var ok = true;
            var zoom = _starMainPage.ActPage.ZoomFactor;
            var pageName = _starMainPage.ActPage.PageName.Text;
            _starMainPage.ActPage.Builded = false;
            _starMainPage.ActPage.PresPage.Builded = false;

            _starMainPage.ActPage.Clear();
            _starMainPage.ActPage.PageApplicationVBInstance = null;
            _starMainPage.ActPage.PageApplicationVBVInitiated = false;
            _starMainPage.SetBusy("ResetPage");
            _starMainPage.SetBusyIndicator("ResetPage", true);
            _starMainPage.BuildCompletePageInProgress = true;
            // Sets the culture from the page's settings before the rebuild, so values formatted
            // during the rebuild use that culture.
            Funcs.SetCulture(_starMainPage.StarSettings.Culture);

            if (completeReset)
            {
                if (loadPageFromServer)
                {
                    try
                    {
                        // If the reload throws, the error is only written to debug and PresPage
                        // keeps its current content, so the reset goes on with the data that is
                        // already loaded.
                        await _starMainPage.GetPageFromNameLoad(_starMainPage.ActPage.PresPage.PageName.Text);
                        _starMainPage.ActPage.PresPage =
                            _starMainPage.JustLoadedPage;
                    }
                    catch (Exception ex)
                    {
                        GeneralControlsHelper.WriteToDebug(ex);
                    }
                }

                // Runs after the optional reload, so the recalculation works on the newly loaded
                // page when there is one.
                _starMainPage.RecalcAllPageObjects();
            }

            await _starMainPage.BuildPage.LoadLayoutAndStartPageAndOtherPages(string.Empty);

            // Looks the page up by the name saved before the clear, because the active page's own
            // fields were reset above.
            await _starMainPage.SetPageAsync(pageName, EPageCaller.FromRefresh);
            // Applied after SetPageAsync, so the rebuilt page shows the zoom the user had before
            // the reset.
            _starMainPage.ActPage.ZoomFactor = zoom;
            return ok;
        }
    }
}
