/*
 * Hosts a presentation project inside a WPF canvas, scales it to the window, and surfaces error,
 * info and traffic logs, server messages and the log4net level in a top bar. View model navigation
 * callbacks drive the lifecycle. OnNavigatedToHandler subscribes to logger and connector events
 * and runs CreateProject under StartSelectedTask. The busy indicator's cancel button cancels _cts,
 * and the watcher task then calls DoAbort, which cancels the CancellationTokenSource checked by
 * CreateProject. OnNavigatedFromHandler tears the project down when leaving for Home. The built
 * StarMainPage is shared through _starMainPage, the container and the static
 * StarMainPage.MainPage1.
 */
using GalmeVo.WPF.CommonControls.Dialogs;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Wiring;
using SolriNia.WPF.Helpers;
using BelveRio;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.MVVM;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.VisualStudio.Threading;
using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.Dialog;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.ViewModels;
using BelveRio.CommonControls;
using BelveRio.Models;
using BelveRio.ViewModels;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;
using CalvoVia.MetaInfos;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Repository.Hierarchy;
using Logger = PrinoVia.Helpers.Logger;
using GalmeVo.WPF.StaticHelpers;
using Syncfusion.Licensing;
using VelnoNia.Delegates;
using GalmeVo.WPF.Views.DashboardDesigner;
using Syncfusion.Windows.Controls.Notification;
using Unity;

namespace GalmeVo.WPF.Views
{
    /// <summary>
    ///   Interaction logic for PresentationView.xaml
    /// </summary>
    public partial class PresentationView : IPresentationView
    {
        /// <summary>
        /// Copy of the config's ShowInfoLog flag, taken on the thread that raised the info event
        /// and then read inside the dispatcher callback to show or collapse BtnInfo.
        /// </summary>
        private bool rtShowBtnInfo;
        /// <summary>
        /// Copy of the config's ShowTrafficLog flag, refreshed on each traffic entry before
        /// deciding whether BtnTraffic is shown.
        /// </summary>
        private bool rtShowBtnTraffic;
        /// <summary>
        /// Backing field of TrafficLogQueue; it stays null until the queue is first touched, so
        /// TrafficLogArray returns null before then.
        /// </summary>
        private LimitedQueue<IInfoLogItem> rtTrafficLogQueue;
        private readonly IResourcesService _resourcesService;
        private readonly IAdhocConfigService _adhocConfigService;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Assigned in OnNavigatedToHandler from the container, not in the constructor; it is null
        /// until the first navigation to this view.
        /// </summary>
        private WcfConnector _wcfConnector;
        /// <summary>
        /// Filled lazily by the ViewModel property from DataContext and then kept, so later
        /// DataContext changes are not reflected here.
        /// </summary>
        private PresentationViewModel _viewModel;
        /// <summary>
        /// Current project host, created in CreateProject and replaced by an empty, disconnected
        /// instance in _ClearProperties; null before the first build.
        /// </summary>
        private StarMainPage _starMainPage;
        /// <summary>
        /// True while IndicateNewMessage is handling a new-message prompt; while it is set, further
        /// new messages only refresh the tooltip count.
        /// </summary>
        private bool MessageBoxIsOpen;
        /// <summary>
        /// True around BtnMessages_Click's dialog call; IndicateNewMessage then shows an OK-only
        /// notice instead of the Yes/No prompt.
        /// </summary>
        private bool MessageDialogIsOpen;
        private readonly IDispatcherHelper _dispatcher;
        /// <summary>
        /// Static, so it is shared by every instance of this view; InitStarSettings overwrites it
        /// from the container in each constructor.
        /// </summary>
        private static IStarSettings _starSettings;
        /// <summary>
        /// Volatile because the watcher task in StartSelectedTask polls it on another thread while
        /// the awaiting code sets it once the work ends.
        /// </summary>
        private volatile bool _stopLoop;
        /// <summary>
        /// Token source of the watcher loop in StartSelectedTask and of the busy indicator's cancel
        /// button. It is separate from the CancellationTokenSource property that CreateProject
        /// checks.
        /// </summary>
        private CancellationTokenSource _cts = new CancellationTokenSource();
        /// <summary>
        /// Backing field for AAGuid, generated on first read.
        /// </summary>
        private string guid;
        /// <summary>
        /// Logger named after the App type; its IsXxxEnabled flags are what GetCurrentLogLevel,
        /// GetCurrentLogLevelInt and InitLogLevel read.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(App));

        /// <summary>
        /// Opens the error log viewer only when the logger has counted errors. Clearing from inside
        /// the viewer empties the logger's error log and closes the dialog, so the button can be
        /// hidden afterwards.
        /// </summary>
        private async void BtnErrorClick(object pmSender, RoutedEventArgs pmE)
        {
            Logger.LogDebug("START PresentationView BtnErrorClick");
            if (Logger.ErrorCount > 0)
            {
                var lcApplicationInfoService = WpfContainerManager.Container.Resolve<IApplicationInfoService>();
                var lcLogViewerViewModel = WpfContainerManager.Container.Resolve<LogViewerViewModel>();
                var lcLoggerView = (UserControl)WpfContainerManager.Container.Resolve<ILoggerView>();
                // The logger view is kept 60 px smaller than this view in both directions; for a
                // view of 1000 by 700 it gets MaxWidth 940 and Height 640.
                lcLoggerView.MaxWidth = ActualWidth - 60;
                lcLoggerView.Height = ActualHeight - 60;
                var lcTitle = "Error Log " + lcApplicationInfoService.ProductVersion;
                lcLogViewerViewModel.Init(lcTitle, null, Logger.DisplayErrorLogItems, _wcfConnector);
                // A fresh view model is resolved on each click, so this lambda is attached to that
                // instance only.
                lcLogViewerViewModel.ClearLogEventHandler += (lcSender, lcArgs) =>
                {
                    Logger.ClearErrorLog();
                    lcLogViewerViewModel.Close();
                };
                await _dialogService.ShowContentDialogAsync<ILoggerView>(lcLogViewerViewModel);
            }
            // This check sits outside the ErrorCount test, so it also hides a visible button when
            // no errors were counted at all.
            if (Logger.DisplayErrorLogItems.Count == 0)
            {
                _dispatcher.Run(() => { BtnError.Visibility = Visibility.Collapsed; });
            }
            Logger.LogDebug("END PresentationView BtnErrorClick");
        }

        /// <summary>
        /// Logger events may arrive on any thread, so the handling is marshalled onto the UI
        /// dispatcher.
        /// </summary>
        private void ErrorOccurred(string pmErrorString)
        {
            _dispatcher.Run(() => { ProcessErrorOccurred(pmErrorString); });
        }

        /// <summary>
        /// Makes the error button visible, expands the top bar if it is minimized, and shows the
        /// error toast for 2 seconds unless a toast is already open.
        /// </summary>
        private async void ProcessErrorOccurred(string pmErrorString)
        {
            _dispatcher.Run(() =>
            {
                BtnError.Visibility = Visibility.Visible;
                // BtnSettings is collapsed only in the minimized top-bar state, so this expands
                // the bar for the error button. SetToolBarVisible does not write the config, so
                // the saved minimized state is kept for the next load.
                if (BtnSettings.Visibility == Visibility.Collapsed)
                {
                    SetToolBarVisible();
                }
            });
            // Skipping while the popup is open avoids overlapping toasts; the text of a later
            // error is then not shown in the toast.
            if (!ToastErrorPopup.IsOpen)
            {
                await ShowErrorToastButtonAsync(2, pmErrorString);
            }
        }

        /// <summary>
        /// Shows the error toast for the given number of seconds.
        /// </summary>
        /// <param name="pmSecsOpen">The seconds the toast stays open.</param>
        /// <param name="pmString">The error text.</param>
        public async Task ShowErrorToastButtonAsync(int pmSecsOpen, string pmString)
        {
            // The toast is driven by view model properties: it opens with the text, waits
            // pmSecsOpen seconds and closes; for 2 the delay is 2000 ms. Exceptions are written to
            // debug output rather than thrown, since the caller is async void.
            try
            {
                _dispatcher.Run(() =>
                {
                    BtnError.Visibility = Visibility.Visible;
                    ViewModel.IsErrorToastButtonOpen = true;
                    ViewModel.ErrorToastButtonText = pmString;
                });
                // A zero value closes the toast on the next dispatcher pass; negative values below
                // -1 make Task.Delay throw, which the catch then records.
                await Task.Delay(pmSecsOpen * 1000);
                _dispatcher.Run(() => { ViewModel.IsErrorToastButtonOpen = false; });
            }
            catch (Exception lcE)
            {
                GeneralControlsHelper.WriteToDebug(lcE, 91, "ShowErrorToastButtonAsync");
            }
        }

        /// <summary>
        /// Reads the config flag on the calling thread, then queues the visibility change with
        /// BeginInvoke so the logger is not blocked.
        /// </summary>
        private void InfoOccurred()
        {
            rtShowBtnInfo = ViewModel._configModel.ShowInfoLog;
            _dispatcher.BeginInvoke(() =>
            {
                if (rtShowBtnInfo)
                {
                    BtnInfo.Visibility = Visibility.Visible;
                    return;
                }
                BtnInfo.Visibility = Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Like BtnErrorClick, but the button is collapsed only when info entries existed at click
        /// time and the display list is empty after the dialog closes.
        /// </summary>
        private async void BtnInfoClick(object pmSender, RoutedEventArgs pmE)
        {
            Logger.LogDebug("START PresentationView BtnInfoClick");
            if (Logger.InfoCount > 0)
            {
                var lcApplicationInfoService = WpfContainerManager.Container.Resolve<IApplicationInfoService>();
                var lcLogViewerViewModel = WpfContainerManager.Container.Resolve<LogViewerViewModel>();
                var lcTitle = "Info Log " + lcApplicationInfoService.ProductVersion;
                lcLogViewerViewModel.Init(lcTitle, null, Logger.DisplayInfoLogItems, _wcfConnector);
                lcLogViewerViewModel.ClearLogEventHandler += (lcSender, lcArgs) =>
                {
                    Logger.ClearInfoLog();
                    lcLogViewerViewModel.Close();
                };
                await _dialogService.ShowContentDialogAsync<ILoggerView>(lcLogViewerViewModel);
                if (Logger.DisplayInfoLogItems.Length == 0)
                {
                    _dispatcher.Run(() => { BtnInfo.Visibility = Visibility.Collapsed; });
                }
            }
            Logger.LogDebug("END PresentationView BtnInfoClick");
        }

        /// <summary>
        /// Lazily creates the traffic queue with a limit of 50 entries on first use, from the event
        /// handler, a button click or a clear.
        /// </summary>
        private LimitedQueue<IInfoLogItem> TrafficLogQueue
        {
            get
            {
                if (rtTrafficLogQueue == null)
                {
                    rtTrafficLogQueue = new LimitedQueue<IInfoLogItem>(50);
                }
                return rtTrafficLogQueue;
            }
        }

        /// <summary>
        /// Gets the logged traffic entries.
        /// </summary>
        public IInfoLogItem[] TrafficLogArray
        {
            // Returns null when no traffic entry has been queued and the queue was never touched.
            get { return rtTrafficLogQueue?.ToArray(); }
        }

        /// <summary>
        /// Mirrors every traffic message into the TbLog bar when LogIntoBar is set and the bar is
        /// visible. Only non-empty messages are queued, and each one re-applies the ShowTrafficLog
        /// setting to BtnTraffic.
        /// </summary>
        private void LogTrafficEventHandler(object pmSender, IInfoLogItem pmInfoLogEntry)
        {
            rtShowBtnTraffic = ViewModel._configModel.ShowTrafficLog;
            if (ViewModel._configModel.LogIntoBar && TbLog.IsVisible)
            {
                _dispatcher.BeginInvoke(() => { TbLog.Text = pmInfoLogEntry.Message; });
            }
            // Entries with a null or empty message may still be shown in the bar above, but are
            // neither queued nor change the button.
            if (!string.IsNullOrEmpty(pmInfoLogEntry.Message))
            {
                TrafficLogQueue.Enqueue(pmInfoLogEntry);
                if (rtShowBtnTraffic)
                {
                    _dispatcher.BeginInvoke(() => { BtnTraffic.Visibility = Visibility.Visible; });
                    return;
                }
                _dispatcher.BeginInvoke(() => { BtnTraffic.Visibility = Visibility.Collapsed; });
            }
        }

        /// <summary>
        /// Clears the info log.
        /// </summary>
        public void ClearInfoLog()
        {
            // Touches BtnInfo directly, without the dispatcher, so callers must be on the UI
            // thread; ClearTrafficLog goes through _dispatcher instead.
            Logger.ClearInfoLog();
            BtnInfo.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Clears the traffic log.
        /// </summary>
        public void ClearTrafficLog()
        {
            TrafficLogQueue.Clear();
            _dispatcher.Run(() => { BtnTraffic.Visibility = Visibility.Collapsed; });
        }

        /// <summary>
        /// Opens the traffic viewer over the array from TrafficLogArray, sized 60 px smaller than
        /// the view. The viewer's clear action empties the queue, after which the button is
        /// collapsed.
        /// </summary>
        private async void BtnTrafficClick(object pmSender, RoutedEventArgs pmE)
        {
            Logger.LogDebug("START PresentationView BtnTrafficClick");
            if (TrafficLogQueue.Count > 0)
            {
                var lcApplicationInfoService = WpfContainerManager.Container.Resolve<IApplicationInfoService>();
                var lcTitle = "Traffic Log " + lcApplicationInfoService.ProductVersion;
                var lcLogViewerViewModel = WpfContainerManager.Container.Resolve<LogViewerViewModel>();
                var lcLoggerView = (UserControl)WpfContainerManager.Container.Resolve<ILoggerView>();
                lcLoggerView.MaxWidth = ActualWidth - 60;
                lcLoggerView.Height = ActualHeight - 60;
                lcLogViewerViewModel.Init(lcTitle, null, TrafficLogArray, _wcfConnector);
                lcLogViewerViewModel.ClearLogEventHandler += (lcSender, lcArgs) =>
                {
                    TrafficLogQueue.Clear();
                    lcLogViewerViewModel.Close();
                };
                await _dialogService.ShowContentDialogAsync<ILoggerView>(lcLogViewerViewModel);
                if (TrafficLogQueue.Count == 0)
                {
                    _dispatcher.Run(() => { BtnTraffic.Visibility = Visibility.Collapsed; });
                }
            }
            Logger.LogDebug("END PresentationView BtnTrafficClick");
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="PresentationView" /> class.
        /// </summary>
        public PresentationView()
        {
            // The token source is created first so Token is valid before any navigation.
            // DataContextChanged is hooked before InitializeComponent so a DataContext set while
            // the XAML loads is seen too.
            CancellationTokenSource = new CancellationTokenSource();
            DataContextChanged += OnDataContextChanged;
            InitializeComponent();
            InitStarSettings();
            _dispatcher = WpfContainerManager.Container.Resolve<IDispatcherHelper>();
            _resourcesService = WpfContainerManager.Container.Resolve<IResourcesService>();
            _adhocConfigService = WpfContainerManager.Container.Resolve<IAdhocConfigService>();
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            SizeChanged += PresentationView_SizeChanged;

            // A non-empty level means at least one log level is enabled. The combo box is then
            // synced to it and a warning banner is shown; for DEBUG the text reads "'DEBUG' log is
            // enabled and can decrease runtime performance."
            var lcDevMode = GetCurrentLogLevel();
            if (!string.IsNullOrEmpty(lcDevMode))
            {
                InitLogLevel();
                // string.Format gets no arguments here, so the concatenated text is returned as
                // is; the level names contain no braces that could trip it.
                ShowErrorText(string.Format("'" + lcDevMode + "' log is enabled and can decrease runtime performance."));
            }
        }

        /// <summary>
        /// Makes the logging banner visible with the given text; aboutLnk_Click hides it again once
        /// no level is enabled.
        /// </summary>
        private void ShowErrorText(string textIn)
        {
            borderLoggingInfo.Visibility = Visibility.Visible;
            tbErrorText.Text = textIn;
        }

        /// <summary>
        /// Get loglevel.
        /// </summary>
        /// <returns></returns>
        private string GetCurrentLogLevel()
        {
            // Checks levels from most to least verbose and returns the first enabled one; a logger
            // at WARN fails the Debug and Info checks and yields "WARN". An empty string means
            // every level is off.
            if (log.IsDebugEnabled)
            {
                return "DEBUG";
            }

            if (log.IsInfoEnabled)
            {
                return "INFO";
            }

            if (log.IsWarnEnabled)
            {
                return "WARN";
            }

            if (log.IsErrorEnabled)
            {
                return "ERROR";
            }

            if (log.IsFatalEnabled)
            {
                return "FATAL";
            }

            return "";
        }

        /// <summary>
        /// Get loglevel.
        /// </summary>
        /// <returns></returns>
        private int GetCurrentLogLevelInt()
        {
            // Same order as GetCurrentLogLevel but yields indexes 0 to 4, which match cbLogLevel's
            // item order used in InitLogLevel; -1 means all levels are off and clears the
            // selection when assigned to SelectedIndex.
            if (log.IsDebugEnabled)
            {
                return 0;
            }

            if (log.IsInfoEnabled)
            {
                return 1;
            }

            if (log.IsWarnEnabled)
            {
                return 2;
            }

            if (log.IsErrorEnabled)
            {
                return 3;
            }

            if (log.IsFatalEnabled)
            {
                return 4;
            }

            return -1;
        }

        /// <summary>
        /// Fits the canvas to the main window with a uniform scale when the project allows
        /// auto-scaling and designer mode is off; otherwise it restores scroll bars and scale 1.
        /// CreateProject and ResizeDelegate call it with null arguments, which it never reads.
        /// </summary>
        private void PresentationView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_starMainPage != null)
            {
                if (_starMainPage.PresProject.AllowAutoScaling && 
                    _starMainPage.StarSettings.DesignerMode != EDesignerMode.Designer)
                {
                    double lcSaveWidth = _starMainPage.PresProject.AutoScaleBasisX;
                    double lcSaveHeight = _starMainPage.PresProject.AutoScaleBasisY;
                    // Both basis values must be positive to scale against the stored design size;
                    // otherwise the grid's current actual size is the basis.
                    bool lcUseScreenResolution = lcSaveWidth > 0 && lcSaveHeight > 0;

                    var lcActualMainWindowHeight = Application.Current.MainWindow.ActualHeight;
                    var lcActualMainWindowWidth = Application.Current.MainWindow.ActualWidth;
                    double lcDashboardDesignerHeight = 0;
                    // The dashboard designer menu (230 px high) adds to the vertical basis only
                    // while it is visible and a stored basis is used.
                    if (dashboardDesignerContentControl.Visibility == Visibility.Visible)
                    {
                        lcDashboardDesignerHeight = dashboardDesignerContentControl.ActualHeight;
                    }
                    // With a grid of zero width or height these divisions give infinity or NaN,
                    // which the range check below rejects.
                    var lcWidthProportion = lcActualMainWindowWidth / _starMainPage.Grid.ActualWidth;
                    var lcHeightProportion = lcActualMainWindowHeight / _starMainPage.Grid.ActualHeight;
                    if (lcUseScreenResolution) 
                    {
                        // Adds a 20 px margin to each basis; for a 1600 by 900 window and a 1280
                        // by 720 basis: 1600/1300 ≈ 1.231 and 900/740 ≈ 1.216.
                        lcWidthProportion = lcActualMainWindowWidth / (_starMainPage.PresProject.AutoScaleBasisX + 20);
                        lcHeightProportion = lcActualMainWindowHeight / (_starMainPage.PresProject.AutoScaleBasisY + 20 + lcDashboardDesignerHeight);
                    }
                    // The two checks below leave the smaller proportion, so the whole page fits;
                    // in the example 1.216 wins, and equal values keep the width proportion.
                    var lcProportion = lcWidthProportion;
                    if (lcWidthProportion > lcHeightProportion)
                    {
                        lcProportion = lcHeightProportion;
                    }

                    if (lcHeightProportion > lcWidthProportion)
                    {
                        lcProportion = lcWidthProportion;
                    }

                    // dont want scroll bar in autoscaled mode
                    scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                    scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;

                    // Only scales between 0.2 and 20 exclusive are applied; anything else,
                    // including infinity and NaN, keeps the previous transform.
                    if (lcProportion > 0.2 && lcProportion < 20)
                    {
                        _starMainPage.Canvas.RenderTransform = new ScaleTransform(lcProportion, lcProportion);
                    }
                    return;
                }
                else
                {
                    // restore scroll bar if NOT autoscaled
                    scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                    scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                    // Resets any earlier auto-scale so the page is shown at its natural size with
                    // scroll bars.
                    _starMainPage.Canvas.RenderTransform = new ScaleTransform(1, 1);
                }
            }
        }

        /// <summary>
        /// Resolves the shared settings and marks the active page type as presentation; because the
        /// field is static, the last constructed view decides it.
        /// </summary>
        private static void InitStarSettings()
        {
            _starSettings = WpfContainerManager.Container.Resolve<IStarSettings>();
            _starSettings.ActualPageType = EActualPageType.Presentation; // PAGE_TYPE_PRESENTATION
        }

        /// <summary>
        ///   Gets the cancellation token source.
        /// </summary>
        /// <value>The cancellation token source.</value>
        public CancellationTokenSource CancellationTokenSource { get; set; }

        /// <summary>
        /// Gets the cancellation token.
        /// </summary>
        /// <value>The cancellation token.</value>
        public CancellationToken Token
        {
            // Reads through the property each time, so replacing CancellationTokenSource changes
            // the token later callers see.
            get { return CancellationTokenSource.Token; }
        }

        /// <summary>
        ///   Gets the view model.
        /// </summary>
        /// <value>The view model.</value>
        public PresentationViewModel ViewModel
        {
            // On first access casts DataContext and wires the navigation handlers; the cast throws
            // if DataContext is another type. Later calls return the cached instance.
            get
            {
                if (_viewModel != null)
                {
                    return _viewModel;
                }
                _viewModel = (PresentationViewModel)DataContext;
                // Setting the handlers to null before adding drops any earlier subscribers, so
                // only this view reacts to the view model's navigation callbacks.
                _viewModel.OnNavigatedToHandler = null;
                _viewModel.OnNavigatedToHandler += OnNavigatedToHandler;
                _viewModel.OnNavigatedFromHandler = null;
                _viewModel.OnNavigatedFromHandler += OnNavigatedFromHandler;
                _viewModel.ClearTrafficLogEvent += ClearTrafficLogEvent;
                return _viewModel;
            }
        }

        /// <summary>
        /// Lets the view model clear the traffic queue and hide its button through ClearTrafficLog.
        /// </summary>
        private void ClearTrafficLogEvent(object pmSender, object pmE)
        {
            ClearTrafficLog();
        }

        /// <summary>
        ///   Handles the OnNavigatedFromHandler event of the View Model.
        /// </summary>
        /// <param name="pmSender">The pmSender.</param>
        /// <param name="pmE">The pmE.</param>
        private void OnNavigatedFromHandler(object pmSender, object pmE)
        {
            // In designer mode a move between Presentation and Adhoc keeps the project and view
            // model alive. Otherwise it stops message handling, tears the project down when
            // navigation went from Presentation to Home, and disposes the view model.
            if (ViewModel.DashboardDesignerMode == EDesignerMode.Designer)
            {
                var lcNavigatedEventArgs = pmE as NavigatedEventArgs;
                if (lcNavigatedEventArgs != null)
                {
                    // && binds tighter than ||, so this reads as (Presentation to Adhoc) or (Adhoc
                    // to Presentation).
                    if (lcNavigatedEventArgs.From == NavigationConstants.PageKeysEnum.Presentation &&
                        lcNavigatedEventArgs.To == NavigationConstants.PageKeysEnum.Adhoc ||
                        lcNavigatedEventArgs.From == NavigationConstants.PageKeysEnum.Adhoc &&
                        lcNavigatedEventArgs.To == NavigationConstants.PageKeysEnum.Presentation)
                    {
                        // dont delete the project and dont activate default page
                        return;
                    }
                }
            }
            var lcNavigationService = WpfContainerManager.Container.Resolve<INavigationService>();
            // Unsubscribed before any teardown so no new-message dialog appears for a view that is
            // leaving.
            _wcfConnector.OnNewMessage -= _wcfConnectorOnNewMessage;
            // Uses the navigation service's current and last keys, not the event arguments, to
            // detect the move to Home.
            if (_starMainPage != null && lcNavigationService.CurrentPageKey == NavigationConstants.PageKeysEnum.Home &&
                lcNavigationService.LastPageKey == NavigationConstants.PageKeysEnum.Presentation)
            {
                // go to home from presentation view
                _wcfConnector?.AbortCurrentCalculation(_starMainPage);
                // Cancelling makes CreateProject return false at its next checkpoint if it is
                // still running.
                CancellationTokenSource.Cancel();
                if (_starMainPage.BuildScripts.CompiledAssembly != null)
                {
                    // Blocks server actions, VB scripts and the activated script, empties both
                    // script method lists and drops the compiled assembly before the project
                    // itself is cleared.
                    _starMainPage.ScriptBlockServerActions = true;
                    _starMainPage.BlockVBScripts = true;
                    _starMainPage.ScriptMethods.Clear();
                    _starMainPage.ScriptMethodsAtTheEnd.Clear();
                    _starMainPage.BlockActivatedScript = true;
                    _starMainPage.BuildScripts.CompiledAssembly = null;
                    _starMainPage.BuildScripts = null;
                }
                _starMainPage.ClearProject();
            }
            // Reached on every path that passed the designer-mode check.
            ViewModel.Dispose();
        }

        /// <summary>
        /// Subscribes to connector and logger events, finds the page to open, builds the project
        /// when the connector has one, then refreshes tooltips and message handling. The -= before
        /// each += keeps a single subscription across repeated navigations.
        /// </summary>
        private async void OnNavigatedToHandler(object pmSender, object pmE)
        {
            var lcNavigationService = WpfContainerManager.Container.Resolve<INavigationService>();
            _wcfConnector = (WcfConnector)WpfContainerManager.Container.Resolve<IWcfConnector>();
            _wcfConnector.LogTrafficEventHandler -= LogTrafficEventHandler;
            _wcfConnector.LogTrafficEventHandler += LogTrafficEventHandler;
            ViewModel.ProjectName = _wcfConnector.ActualProject != null ? _wcfConnector.ActualProject.ProjectName : "";
            var lcIsFromAdhoc = false;
            Logger.ErrorOccured -= ErrorOccurred;
            Logger.ErrorOccured += ErrorOccurred;
            Logger.InfoOccured -= InfoOccurred;
            Logger.InfoOccured += InfoOccurred;
            var lcBackToDashboardDesigner = false;
            CalvoVia.Controls.PresBaseObj lcSelectObj = null;
            var lcNavigatedEventArgs = pmE as NavigatedEventArgs;
            if (lcNavigatedEventArgs != null)
            {
                // Remembered and passed to CreateProject, which then loads and shows pages as
                // called from Adhoc.
                if (lcNavigatedEventArgs.From == NavigationConstants.PageKeysEnum.Adhoc)
                {
                    lcIsFromAdhoc = true;
                }
                // Coming from Home always opens the project's start page, replacing any page name
                // kept in the view model.
                if (lcNavigatedEventArgs.From == NavigationConstants.PageKeysEnum.Home && 
                    _wcfConnector.ActualProject != null)
                {
                    ViewModel.CurrentPresentationPageName = _wcfConnector.ActualProject.StartPage;
                }
            }
            else if (GeneralControlsHelper.ParametersFromAdhocToPres != null)
            {
                // Without NavigatedEventArgs the arguments come from the static
                // ParametersFromAdhocToPres, which is consumed and reset below.
                var lcArgs = GeneralControlsHelper.ParametersFromAdhocToPres;
                var lcPars = lcArgs?.Parameters?.ToArray();
                // lcArgs was checked for null above, so the ?. above only guards Parameters.
                if (lcArgs.From == NavigationConstants.PageKeysEnum.Adhoc)
                {
                    lcIsFromAdhoc = true;
                }

                if (lcArgs.From == NavigationConstants.PageKeysEnum.Home && _wcfConnector.ActualProject != null)
                {
                    ViewModel.CurrentPresentationPageName = _wcfConnector.ActualProject.StartPage;
                }
                // Fix for not start page
                else if (lcPars != null)
                {
                    // A NavigationParameters first element gives the page, whether to return to
                    // designer mode and which object to reselect; a single string parameter, such
                    // as ["Page2"], only names the page.
                    if (lcPars.Length > 0 && lcPars[0] is NavigationParameters)
                    {
                        var lcNavigationParameters = lcPars[0] as NavigationParameters;
                        if (lcNavigationParameters != null)
                        {
                            ViewModel.CurrentPresentationPageName = lcNavigationParameters.PageName;
                            lcBackToDashboardDesigner = lcNavigationParameters.SwitchToDesignerMode;
                            lcSelectObj = lcNavigationParameters.ViewControl?.PresBaseObject;
                        }
                    }
                    else if (lcPars.Length == 1)
                    {
                        if (lcPars[0] is string)
                        {
                            ViewModel.CurrentPresentationPageName = lcPars[0].ToString();
                        }
                    }
                }
                // Cleared so a later navigation does not reuse these parameters.
                GeneralControlsHelper.ParametersFromAdhocToPres = null;
            }
            // Back navigation is disabled for the duration of the build and re-enabled after it,
            // while the user can still cancel through the busy indicator.
            if (_wcfConnector.ActualProject != null)
            {
                // prevent navigation to the home screen. computation can be canceled by user.
                lcNavigationService.DisableNavigateBack = true;
                await StartSelectedTask(async () =>
                {
                    var lcResult = await CreateProject(lcIsFromAdhoc);
                    // Designer mode and the selection are restored only after the project is
                    // built, since the designer view model's selection manager needs the loaded
                    // page.
                    if (lcBackToDashboardDesigner)
                    {
                        ViewModel.DashboardDesignerMode = EDesignerMode.Designer;
                        ViewModel.IsDashboardDesignerMenuVisible = true;
                        if (lcSelectObj != null)
                        {
                            ViewModel.DashboardDesignerViewModel.SelectionManager.SelectByName(lcSelectObj);
                        }
                    }
                    return lcResult;
                }, () => DoAbort().ConfigureAwait(true));
                lcNavigationService.DisableNavigateBack = false;
            }
            // Runs even without a project, so the badge and tooltips are set on every navigation.
            Localize();
            // Handle reloaded messages and messages during runtime
            _wcfConnector.OnNewMessage -= _wcfConnectorOnNewMessage;
            // Subscribed only after the build, so messages already held by the connector are shown
            // once by Localize and later ones by this handler.
            _wcfConnector.OnNewMessage += _wcfConnectorOnNewMessage;
        }

        /// <summary>
        /// Calls do the abort.
        /// </summary>
        /// <returns></returns>
        private async Task DoAbort()
        {
            // Contains no await, so it runs synchronously: it cancels the token CreateProject
            // checks and asks the connector to abort the current calculation of this main page.
            CancellationTokenSource.Cancel();
            _wcfConnector?.AbortCurrentCalculation(_starMainPage);
        }

        /// <summary>
        /// Handles the OnNewMessage event of the _wcfConnector control.
        /// </summary>
        private async void _wcfConnectorOnNewMessage()
        {
            // When no prompt is open, IndicateNewMessage is queued on the dispatcher. Otherwise
            // only the tooltip is updated: 1 gives "1 Message" and 3 gives "3 Messages",
            // localized.
            if (MessageBoxIsOpen == false)
            {
                _dispatcher.RunAsync(IndicateNewMessage);
            }
            else
            {
                ViewModel.MessageBoxTooltip = _wcfConnector.LanravanMessages.Count == 1
                    ? $"{_wcfConnector.LanravanMessages.Count} {"Message".GetLocalized()}"
                    : $"{_wcfConnector.LanravanMessages.Count} {"Messages".GetLocalized()}";
            }
        }

        /// <summary>
        /// Shows the badge with the current count when messages exist; with none it leaves the
        /// badge as it is.
        /// </summary>
        private void IndicateNoMessages()
        {
            if (_wcfConnector.LanravanMessages.Count > 0)
            {
                badge.Content = $"{_wcfConnector.LanravanMessages.Count}";
                badge.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// With no messages it hides the badge and stops. Otherwise it highlights the messages
        /// button, sets its icon text, tooltip and badge count, and shows a prompt while
        /// MessageBoxIsOpen is set.
        /// </summary>
        private void IndicateNewMessage()
        {
            if (_wcfConnector.LanravanMessages.Count < 1)
            {
                badge.Visibility = Visibility.Collapsed;
                return;
            }
            ViewModel.MessagesButtonForeground =
                SolriNia.WPF.Helpers.UiHelper.SystemControlBackgroundAccentBrush;

            ViewModel.MessageBoxText = "\uE8C3";
            ViewModel.MessageBoxTooltip = _wcfConnector.LanravanMessages.Count == 1
                ? $"{_wcfConnector.LanravanMessages.Count} {"Message".GetLocalized()}"
                : $"{_wcfConnector.LanravanMessages.Count} {"Messages".GetLocalized()}";

            badge.Content = $"{_wcfConnector.LanravanMessages.Count}";
            badge.Visibility = Visibility.Visible;

            MessageBoxIsOpen = true;
            // When the message list is not open, the prompt offers to open it; an OK result raises
            // a Click on BtnMessages so BtnMessages_Click shows the list.
            if (MessageDialogIsOpen == false)
            {
                var lcResult = _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = "NewLanravanMessage".GetLocalized(),
                    DialogIcon = DialogIcon.Info,
                    DialogType = DialogType.YesNo,
                    PrimaryButtonText = "ThemeDoOpen".GetLocalized(),
                    CanResize = false,
                    CanMaximize = false
                }).ConfigureAwait(true);
                MessageBoxIsOpen = false;
                if (lcResult.GetAwaiter().GetResult() == DialogResult.OK)
                {
                    BtnMessages.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, BtnMessages));
                }
            }
            else
            {
                // While the message list is open, only an OK notice is shown, because the list is
                // already on screen.
                _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = "NewLanravanMessage".GetLocalized(),
                    DialogIcon = DialogIcon.Info,
                    DialogType = DialogType.OK,
                    CanResize = false,
                    CanMaximize = false
                }).ConfigureAwait(true);
            }
            // Reset on both paths so the next new message triggers a prompt again.
            MessageBoxIsOpen = false;
        }
        
        /// <summary>
        /// Called at the end of every navigation to this view to refresh the badge and the
        /// localized tooltips.
        /// </summary>
        private void Localize()
        {
            IndicateNoMessages();
            SetTooltips();
        }

        /// <summary>
        /// Sets the tooltips.
        /// </summary>
        public void SetTooltips()
        {
            // Any failure while localizing or assigning a tooltip is logged and stops the
            // remaining assignments.
            try
            {
                ToolTipService.SetToolTip(BtnError, "ShowErrorLog".GetLocalized());
                ToolTipService.SetToolTip(BtnInfo, "ShowInfoLog".GetLocalized());
                ToolTipService.SetToolTip(BtnTraffic, "ShowTrafficLog".GetLocalized());
                ToolTipService.SetToolTip(BtnShortcuts, "ShortcutsDotDotDot".GetLocalized());
                ToolTipService.SetToolTip(BtnSettings, "SettingsDotDotDot".GetLocalized());
                ToolTipService.SetToolTip(BtnPrivacy, "PrivacyMode".GetLocalized());
                ToolTipService.SetToolTip(BtnPrivatePassword, "PrivatePasswordBtnToolTip".GetLocalized());
                ToolTipService.SetToolTip(BtnHide, "ShowHideTopBar".GetLocalized());
                ToolTipService.SetToolTip(BtnHelp, "HelpDotDotDot".GetLocalized());
                ToolTipService.SetToolTip(BtnEditDashboardDesigner, "DashboardDesignerTooltip".GetLocalized());
                ToolTipService.SetToolTip(BtnReloadDashboardPage, "ResetPage".GetLocalized());
            }
            catch (Exception lcE)
            {
                Logger.Log(lcE);
            }
        }

        /// <summary>
        /// Creates the project.
        /// </summary>
        /// <param name="isFromAdhoc">if set to <c>true</c> [is from adhoc].</param>
        /// <returns></returns>
        private async Task<bool> CreateProject(bool isFromAdhoc)
        {
            // Builds the project step by step and returns false at any cancellation checkpoint,
            // true at the end. The main page is created, registered, wired to this view's
            // callbacks, loaded from the server, scaled and shown. A cancellation during the
            // layout load throws OperationCanceledException instead, which StartSelectedTask
            // catches.
            Logger.Log("START CreateProject");
            _starMainPage = new StarMainPage(WpfContainerManager.Container, _wcfConnector, DocumentBusyIndicator);
            _starMainPage.Canvas = canvasPresentationPage;
            _starMainPage.Grid = PresentationGrid;
            _starMainPage.InitStarMainPage();

            if (Token.IsCancellationRequested)
            {
                return false;
            }
            // important that StarMainPage instance is registered here in order to have the instance in BuildPage class
            WpfContainerManager.Container.RegisterInstance<IStarMainPage>(_starMainPage);
            // SetBusyMessage uses Dispatcher.Invoke, so it blocks until the busy text is shown.
            SetBusyMessage("CreateProject");

            // Render transforms scale around the top-left corner by default, so top-left alignment
            // keeps the auto-scaled page anchored there.
            canvasPresentationPage.HorizontalAlignment = HorizontalAlignment.Left;
            canvasPresentationPage.VerticalAlignment = VerticalAlignment.Top;

            PresentationGrid.HorizontalAlignment = HorizontalAlignment.Left;
            PresentationGrid.VerticalAlignment = VerticalAlignment.Top;

            _starMainPage.MainPage = this;
            if (Token.IsCancellationRequested)
            {
                return false;
            }
            _starMainPage.SetFirstPageShownDelegate(FirstShownPageDelegate);
            _starMainPage.SetLogoutDelegate(LogoutDelegate);
            // dashboard designer menu has its own context menu
            _starMainPage.ContextMenuHandler.SetLogoutDelegate(LogoutDelegate);
            _starMainPage.SetPageChangedDelegate(PresentationPageChanged);
            _starMainPage.SetPrintQueueCounterDelegate(PrintQueueCounterDelegate);
            _starMainPage.SetClearPrintQueue(ClearPrintQueue);
            _starMainPage.SetResizeDelegate(ResizeDelegate);
            // Clears the print queue through the main page, which calls back into ClearPrintQueue
            // and so the view model.
            _starMainPage.ClearPrintQueue();
            if (Token.IsCancellationRequested)
            {
                return false;
            }
            if (_starMainPage != null) // prevent null POSS. warnings
            {
                Logger.LogDebug("-> LoadProjectAndUserInfosFromServer");
                await _starMainPage.BuildPage.LoadProjectAndUserInfosFromServer(isFromAdhoc).ConfigureAwait(true);
                Logger.LogDebug("<- LoadProjectAndUserInfosFromServer");
            }
            // If navigation did not name a page, the project's start page is used.
            if (string.IsNullOrEmpty(ViewModel.CurrentPresentationPageName))
            {
                ViewModel.CurrentPresentationPageName = _starMainPage.PresProject.StartPage;
            }
            var lcCurrentPage = ViewModel.CurrentPresentationPageName;
            // WithCancellation throws OperationCanceledException once Token is cancelled, without
            // waiting for the load itself to stop.
            var lcLayoutAndPagesMsg = await _starMainPage.BuildPage.LoadLayoutAndStartPageAndOtherPages(lcCurrentPage, isFromAdhoc)
                .WithCancellation(Token);
            // A non-empty message from the load is shown to the user, and building continues
            // afterwards.
            if (!string.IsNullOrEmpty(lcLayoutAndPagesMsg))
            {
                _ = await _starMainPage.DialogService.ShowContentDialogWithResultAsync(lcLayoutAndPagesMsg ?? "")
                    .ConfigureAwait(true);
            }
            if (_starMainPage != null) // prevent null POSS. warnings
            {
                Logger.LogDebug("-> LoadVisualBasicAssemblies");
                await _starMainPage.BuildPage.LoadVisualBasicAssemblies().ConfigureAwait(true);
                Logger.LogDebug("<- LoadVisualBasicAssemblies");
            }
            // The canvas size is set from the project first, so the rescale that follows computes
            // its proportions from the final size.
            DashboardDesignerHelper.SetStarMainPageCanvasSize(_starMainPage);
            PresentationView_SizeChanged(null, null);

            // important that we clear this dictionary, because if changes for language has beed changed it was not found
            PresHelper.LoadedPages.Clear();
            // The loaded-pages record is emptied and replaced with a new dictionary, so every page
            // is loaded afresh for this project.
            PresHelper.LoadedPages = new Dictionary<string, bool>();
            try
            {
                if (_starMainPage.StartPage != null)
                {
                    Logger.Log("-> ShowOnePage page = '" + _starMainPage.StartPage.PageName.Text + "'");
                    // The caller type passed to ShowOnePage depends only on whether navigation
                    // came from Adhoc.
                    if (isFromAdhoc)
                    {
                        if (Token.IsCancellationRequested)
                        {
                            return false;
                        }
                        await _starMainPage.BuildPage.ShowOnePage(_starMainPage.StartPage, EPageCaller.Adhoc, false).ConfigureAwait(true);
                    }
                    else
                    {
                        if (Token.IsCancellationRequested)
                        {
                            return false;
                        }
                        await _starMainPage.BuildPage.ShowOnePage(_starMainPage.StartPage, EPageCaller.Viewer, false).ConfigureAwait(true);
                    }
                }
            }
            catch (Exception lcE)
            {
                // Failures while showing the start page are written to debug output and do not
                // stop the rest of the build.
                lcE.WriteToDebugWithoutThrow(627, "CreateProject");
            }
            try
            {
                if (Token.IsCancellationRequested)
                {
                    return false;
                }
                _starMainPage.ContextMenuHandler.SetContextMenuForCanvas(_starMainPage.Canvas);
            }
            catch (Exception lcE)
            {
                lcE.WriteToDebugWithoutThrow(637, "CreateProject");
            }
            // The static MainPage1 is set only when the project was not started by a script or an
            // app script.
            if (_starMainPage.StarSettings.StarlightCaller != EStarlightCaller.Script &&
                _starMainPage.StarSettings.StarlightCaller != EStarlightCaller.AppScript)
            {
                // enable script access from preview to project that was provided in adhoc project creation
                // important not to overwrite pres.MainPage1 
                // dont use pres.MainPage1 inside scripts!!
                // dont overwrite MainPage1 if project is called by backend
                StarMainPage.MainPage1 = _starMainPage;
            }
            if (Token.IsCancellationRequested)
            {
                return false;
            }

            // A new designer menu is created on each build; its fixed 230 px height is what
            // PresentationView_SizeChanged adds while the menu is visible.
            dashboardDesignerContentControl.Content = new DashboardDesignerMenu();
            dashboardDesignerContentControl.Height = 230;
            Logger.Log("END CreateProject");
            return true;
        }

        /// <summary>
        /// Moves the DesignerModeChanged subscription from the old view model to the new one, so
        /// only the current DataContext is watched.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is PresentationViewModel lcOldViewModel)
            {
                lcOldViewModel.PropertyChanged -= DesignerModeChanged;
            }

            if (e.NewValue is PresentationViewModel lcNewViewModel)
            {
                lcNewViewModel.PropertyChanged += DesignerModeChanged;
            }
        }

        /// <summary>
        /// On a DashboardDesignerMode change the canvas context menu is rebuilt for the new mode;
        /// in designer mode focus moves to the scroll viewer so it receives the keys.
        /// </summary>
        private void DesignerModeChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DashboardDesignerMode")
            {
                if (_starMainPage != null)
                {
                    _starMainPage.ContextMenuHandler.SetContextMenuForCanvas(_starMainPage.Canvas);
                    // prevent takeover keys
                    if (sender is PresentationViewModel lcModel && lcModel.DashboardDesignerMode == EDesignerMode.Designer)
                    {
                        scrollViewer.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// The first ViewModel access here wires the navigation handlers before the view model is
        /// notified, then the saved top-bar state is applied.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;
            ViewModel.OnNavigatedTo(e);
            SetLayoutRootHeight();
        }

        /// <summary>
        /// Notifies the view model and then detaches the logger and PropertyChanged handlers, so a
        /// view that is not loaded no longer reacts to them.
        /// </summary>
        private void OnUnloaded(object pmSender, RoutedEventArgs e)
        {
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;
            ViewModel.OnNavigatedFrom(e);
            Logger.ErrorOccured -= ErrorOccurred;
            Logger.InfoOccured -= InfoOccurred;
            if (DataContext != null)
            {
                if (DataContext is PresentationViewModel lcModel)
                {
                    lcModel.PropertyChanged -= DesignerModeChanged;
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the BtnMessages control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnMessages_Click(object sender, RoutedEventArgs e)
        {
            // With no messages the click does nothing; otherwise the list is shown 450 px wide at
            // the control's preferred height through the main page's dialog service.
            if (_wcfConnector.LanravanMessages.Count == 0)
                return;

            var lcMessageControl = new ShowLanravanMessages(_wcfConnector.LanravanMessages,
                false, null);
            MessageDialogIsOpen = true;
            
            _starMainPage.DialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = lcMessageControl,
                DialogType = DialogType.OK,
                Width = 450,
                CanMaximize = false,
                CanDownSize = false,
                Height = lcMessageControl.PreferHeight
            }).ConfigureAwait(true);
            MessageDialogIsOpen = false;
        }

        /// <summary>
        /// Opens the localized help address with the shell's default handler; any failure is logged
        /// instead of thrown.
        /// </summary>
        private void BtnHelpOnClick(object pmSender, RoutedEventArgs pmE)
        {
            try
            {
                var lcHelpUri = _resourcesService.GetLocalized("HelpUrlDashboard");
                var lcP = new ProcessStartInfo
                {
                    UseShellExecute = true, FileName = lcHelpUri
                };
                Process.Start(lcP);
            }
            catch (Exception lcE)
            {
                Logger.Log(lcE);
            }
        }

        /// <summary>
        /// First shown page delegate.
        /// </summary>
        /// <param name="show"></param>
        private void FirstShownPageDelegate(bool show)
        {
        }

        /// <summary>
        /// Presentations the page changed.
        /// </summary>
        /// <param name="pageName">Name of the page.</param>
        private void PresentationPageChanged(string pageName)
        {
            // Keeps the view model's page name in step when the main page switches pages.
            ViewModel.CurrentPresentationPageName = pageName;
        }

        /// <summary>
        /// Prints the queue counter delegate.
        /// </summary>
        /// <param name="pageName">Name of the page.</param>
        private void PrintQueueCounterDelegate(string pageName)
        {
            // Forwards the page name to the view model's print queue counter.
            ViewModel.AddPrintQueueNumber(pageName);
        }

        /// <summary>
        /// Clears the print queue.
        /// </summary>
        private void ClearPrintQueue()
        {
            // Lets the main page empty the view model's print queue.
            ViewModel.ClearPrintQueue();
        }

        /// <summary>
        /// Resizes the delegate.
        /// </summary>
        /// <param name="xy">if set to <c>true</c> [xy].</param>
        private void ResizeDelegate(bool xy)
        {
            // Re-runs the auto-scale calculation; the flag passed by the main page is not read.
            PresentationView_SizeChanged(null, null);
        }

        /// <summary>
        /// Logout delegate. Activated when user logout via _starMainPage.ContextMenuHandler;
        /// </summary>
        /// <param name="starMainPage">The star main page.</param>
        /// <param name="clear">if set to <c>true</c> [clear].</param>
        private void LogoutDelegate(StarMainPage starMainPage, bool clear)
        {
            // Marks the page type as Adhoc, clears this view's project state, then navigates to
            // Login and closes the home window.
            starMainPage.StarSettings.ActualPageType = EActualPageType.Adhoc;
            _ClearProperties(starMainPage, clear);
            _LogOutAndCLoseWindow();
        }

        /// <summary>
        /// _s the clear properties.
        /// </summary>
        /// <param name="starMainPage">The star main page.</param>
        /// <param name="clear">if set to <c>true</c> [clear].</param>
        private void _ClearProperties(StarMainPage starMainPage, bool clear)
        {
            // The stored password is kept only when a restart is pending.
            if (starMainPage.StarSettings.Restart == false)
            {
                starMainPage.StarSettings.Password = "";
            }
            // Canvas children are always removed, but the project itself is cleared only when
            // clear is true.
            canvasPresentationPage.Children.Clear();
            if (clear)
            {
                _starMainPage.ClearProject();
            }
            // ATTENTION: very important that we set
            //            StarMainPage.MainPage1 = null;
            //            _starMainPage = null;
            // otherwise if two or more projects are in LANRAVAN.starlight+ Presentation and we then loggout from one project
            // we destroy the other project.
            StarMainPage.MainPage1 = null;
            _starMainPage = null;

            // Afterwards _starMainPage refers to an empty main page with no busy indicator and no
            // connector, not to the logged-out project.
            _starMainPage = new StarMainPage(WpfContainerManager.Container, _wcfConnector, null);
            _starMainPage.WcfConnector = null;
        }

        /// <summary>
        /// _s the log out and c lose window.
        /// </summary>
        private void _LogOutAndCLoseWindow()
        {
            var lcHomeWindowViewModel = WpfContainerManager.Container.Resolve<HomeWindowViewModel>();
            var lcNavigationService = WpfContainerManager.Container.Resolve<INavigationService>();
            // Navigates to Login with a single true parameter.
            lcNavigationService.NavigateToView(NavigationConstants.PageKeysEnum.Login,
                new List<object>
                    {
                        true
                    });
            if (lcHomeWindowViewModel != null)
            {
                // Asks the home window's view model to close through its close request callback,
                // if one is set.
                lcHomeWindowViewModel.CloseRequestHandler?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Empty; the scaling work is done in PresentationView_SizeChanged, which the constructor
        /// hooks.
        /// </summary>
        private void PresentationView_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void CanvasPresentationPage_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only Ctrl plus wheel zooms: a positive delta zooms in, zero or negative zooms out.
            // The event is not marked handled, so the wheel also reaches the scroll viewer.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (e.Delta > 0)
                {
                    _starMainPage.ZoomIn();
                }
                else
                {
                    _starMainPage.ZoomOut();
                }
            }
        }

        /// <summary>
        /// Dispatcher.Invoke makes this usable from background threads; the call waits until the UI
        /// thread has set the indicator.
        /// </summary>
        private void SetBusyMessage(string message)
        {
            Dispatcher.Invoke(() => { _starMainPage.SetBusyIndicator(message, true);});
        }

        /// <summary>
        /// Also called from the watcher task's finally block in StartSelectedTask, on a background
        /// thread.
        /// </summary>
        private void ClearBusy()
        {
            ClearBusyMessage();
        }

        /// <summary>
        /// Clears the busy message.
        /// </summary>
        private void ClearBusyMessage()
        {
            // Clears the indicator synchronously through the dispatcher, passing "no source" as
            // the caller tag.
            Dispatcher.Invoke(() => { _starMainPage.ClearBusyIndicator("no source");});
        }

        /// <summary>
        /// Reuses the top-bar toggle; the mouse arguments are passed as null because the toggle
        /// does not read them.
        /// </summary>
        private void BtnHide_Click(object sender, RoutedEventArgs e)
        {
            Border_MouseLeftButtonDown(sender, null);
        }

        /// <summary>
        /// Flips the saved minimized flag, writes it back and applies it. Minimized collapses the
        /// settings, messages and help buttons and shrinks row 0 to 5 px; expanded restores them
        /// with an automatic row height.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var lcConfig = _adhocConfigService.Read(false, false);
            lcConfig.PresentationViewTopBarMinimized = !lcConfig.PresentationViewTopBarMinimized;
            _adhocConfigService.Write(lcConfig, false);

            if (lcConfig.PresentationViewTopBarMinimized)
            {
                BtnSettings.Visibility = Visibility.Collapsed;
                BtnMessages.Visibility = Visibility.Collapsed;
                BtnHelp.Visibility = Visibility.Collapsed;
                LayoutRoot.RowDefinitions[0].Height = new GridLength(5);
                topBorder.Cursor = Cursors.Hand;
            }
            else
            {
                BtnSettings.Visibility = Visibility.Visible;
                BtnMessages.Visibility = Visibility.Visible;
                BtnHelp.Visibility = Visibility.Visible;
                LayoutRoot.RowDefinitions[0].Height = GridLength.Auto;
                topBorder.Cursor = Cursors.UpArrow;
            }
        }

        /// <summary>
        /// Same as the expanded branch of the toggle but without writing the config, so the saved
        /// minimized state is left unchanged.
        /// </summary>
        private void SetToolBarVisible()
        {
            BtnSettings.Visibility = Visibility.Visible;
            BtnMessages.Visibility = Visibility.Visible;
            BtnHelp.Visibility = Visibility.Visible;
            LayoutRoot.RowDefinitions[0].Height = GridLength.Auto;
            topBorder.Cursor = Cursors.UpArrow;
        }

        /// <summary>
        /// Applies the saved top-bar state on load; the expanded branch also gives row 4 and column
        /// 0 star sizing so the page area takes the remaining space.
        /// </summary>
        private void SetLayoutRootHeight()
        {
            var lcConfig = _adhocConfigService.Read(false, false);
            if (lcConfig.PresentationViewTopBarMinimized)
            {
                BtnSettings.Visibility = Visibility.Collapsed;
                BtnMessages.Visibility = Visibility.Collapsed;
                BtnHelp.Visibility = Visibility.Collapsed;
                LayoutRoot.RowDefinitions[0].Height = new GridLength(5);
                topBorder.Cursor = Cursors.Hand;
            }
            else
            {
                BtnSettings.Visibility = Visibility.Visible;
                BtnMessages.Visibility = Visibility.Visible;
                BtnHelp.Visibility = Visibility.Visible;
                LayoutRoot.RowDefinitions[0].Height = GridLength.Auto;
                LayoutRoot.RowDefinitions[4].Height = new GridLength(1, GridUnitType.Star);
                LayoutRoot.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                topBorder.Cursor = Cursors.UpArrow;
            }
        }

        /// <summary>
        /// Cancels the watcher's token on a thread pool thread and hides the busy indicator at
        /// once. The watcher then runs the abort action registered in StartSelectedTask.
        /// </summary>
        private void BusyIndicatorCancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Task.Run(() => { _cts.Cancel(); });
            _dispatcher.Run(() => { DocumentBusyIndicator.IsBusy = false; });
        }

        /// <summary>
        /// Start a anonymous task instance that can cancel a task or await other tasks!
        /// </summary>
        /// <param name="doFunc"></param>
        /// <param name="doAbort"></param>
        private async Task StartSelectedTask(Func<Task<object>> doFunc, Func<object> doAbort)
        {
            // Cancels any earlier watcher. Cancel sets IsCancellationRequested before it returns,
            // so the wait loop normally ends immediately.
            if (_cts != null)
            {
                _cts.Cancel();
                while (!_cts.IsCancellationRequested)
                {
                    Thread.Sleep(200);
                }
            }

            // The watcher started below is not awaited: it checks _cts every 100 ms until
            // _stopLoop is set. On cancellation it logs, runs doAbort, clears the busy indicator
            // and replaces _cts.
            _stopLoop = false;
            _cts = new CancellationTokenSource();

            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Thread.CurrentThread is evaluated when registering, so the callback targets
                    // the watcher thread itself; the ThreadAbortException catch below covers that
                    // path.
                    using (_cts.Token.Register(Thread.CurrentThread.Abort))
                    {
                        do
                        {
                            Thread.Sleep(100);
                            if (_cts.Token.IsCancellationRequested)
                            {
                                if (_cts.Token.CanBeCanceled)
                                {
                                    _cts.Token.ThrowIfCancellationRequested();
                                    return false;
                                }
                            }
                        } while (_stopLoop == false);
                    }
                }
                catch (OperationCanceledException)
                {
                    Logger.LogTraffic("Task canceled");
                    doAbort?.Invoke();
                }
                catch (ThreadAbortException)
                {
                    Logger.LogTraffic("Task aborted");
                    doAbort?.Invoke();
                }
                finally
                {
                    ClearBusy();
                    _cts?.Dispose();
                    _cts = new CancellationTokenSource();
                }
                // Reached after _stopLoop ends the loop normally; the watcher's result is never
                // read.
                return false;
            });

            try
            {
                // The work runs on the caller's context; an OperationCanceledException, such as
                // one from WithCancellation in CreateProject, is written to the console and not
                // rethrown.
                await doFunc().ConfigureAwait(true);
            }
            catch (OperationCanceledException)
            {
                Console.WriteLine("\nOperationCanceledException thrown\n");
            }
            finally
            {
                // Stops the watcher loop, then disposes and replaces _cts so the next call starts
                // with a fresh token.
                _stopLoop = true;
                _cts.Dispose();
                _cts = new CancellationTokenSource();
            }
        }

        private void PresentationGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // When the current page uses grid info, the canvas and grid take the new size minus 60
            // px vertically; a 1200 by 800 grid becomes 1200 by 740.
            const int padding = 60;
            if (_starMainPage != null)
            {
                if (_starMainPage.ActPage?.PresPage?.UseGridInfo ?? false)
                {
                    canvasPresentationPage.Width = e.NewSize.Width;
                    canvasPresentationPage.Height = e.NewSize.Height - padding;
                    PresentationGrid.Width = e.NewSize.Width;
                    PresentationGrid.Height = e.NewSize.Height - padding;
                }
            }
        }

        /// <summary>
        /// Shows the configured user image as a 30 by 30 ellipse filled uniform-to-fill with a 1 px
        /// margin; without image bytes the preview is emptied.
        /// </summary>
        private void UpdatePreviewRectangle(IAdhocConfigService adhocServiceIn)
        {
            var lcConfig = adhocServiceIn.Read(false, false);
            if (lcConfig.UserImage != null)
            {
                var lcImage = BitmapImageHelper.ByteArrayToBitmapSource(lcConfig.UserImage);

                var lcBrush = new ImageBrush
                {
                    Stretch = Stretch.UniformToFill,
                    ImageSource = lcImage
                };
                ImagePreviewRect.Child = new System.Windows.Shapes.Ellipse
                {
                    Fill = lcBrush,
                    Margin = new Thickness(1, 1, 1, 1), Width = 30, Height = 30
                };
            }
            else
            {
                ImagePreviewRect.Child = null;
            }
        }

        /// <summary>
        /// Opens the user info dialog only when the settings view model resolves and either user
        /// information is hidden in the settings or the user carries the admin flag. The click is
        /// marked handled in every case.
        /// </summary>
        private void ImagePreviewRect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var lcStarGenSettings = StaticInstances.Container.Resolve<ConfiguratorControlMasterDetailViewModel>();
            // These services come from StaticInstances.Container rather than
            // WpfContainerManager.Container.
            if (lcStarGenSettings != null && 
                (!lcStarGenSettings.StarGenSettings.ShowUserInformation || 
                _wcfConnector?.ExtendedUserInfos.UserInfos.HasSyreVoAdmin == true))
            {
                var lcUserInfo =
                    StaticInstances.Container.Resolve<IConfiguratorUserInfo>();
                lcUserInfo.SetData(lcStarGenSettings.StarGenSettings);
                var lcConfigService =
                    StaticInstances.Container.Resolve<IAdhocConfigService>();
                var lcConfig = lcConfigService.Read(false, false);
                lcUserInfo.SetAdhocConfigModel(lcConfig);
                lcUserInfo.SetStarHelper(lcStarGenSettings.StarHelper);
                lcUserInfo.Init();

                var lcResult = _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = lcUserInfo,
                    DialogType = DialogType.OKCancel,
                    Width = 830,
                    Height = 730,
                    CanDownSize = false,
                    CanMaximize = false
                }).ConfigureAwait(true).GetAwaiter().GetResult();
                // Only OK writes the edited config back, refreshes the preview image and updates
                // the view model's image visibility; Cancel discards the edits.
                if (lcResult == DialogResult.OK)
                {
                    lcConfig = lcUserInfo.GetAdhocConfigModel();
                    lcConfigService.Write(lcConfig, false);
                    UpdatePreviewRectangle(lcConfigService);
                    var lcViewModel = DataContext as PresentationViewModel;
                    // update the image,
                    lcViewModel?.UserImageVisibility();
                }
            }

            e.Handled = true;
        }

        private void vbImage_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the image preview once the image element has loaded.
            var lcConfigService = StaticInstances.Container.Resolve<IAdhocConfigService>();
            if (lcConfigService != null)
            {
                UpdatePreviewRectangle(lcConfigService);
            }
        }

        /// <summary>
        /// Gets the aa guid.
        /// </summary>
        public string AAGuid
        {
            // Generated once per view instance on first read and returned unchanged afterwards.
            get
            {
                if (guid == null)
                {
                    guid = System.Guid.NewGuid().ToString();
                }

                return guid;
            }
        }

        private void aboutLnk_Click(object sender, RoutedEventArgs e)
        {
            var lcLog4NetFilename = System.IO.Path.Combine(Log4NetUtils.AssemblyLoadDirectory,
                "BrataTiaCore.template.log4net");

            string lcLogfile;
            // Uses a fixed log path under the roaming application data folder, unlike
            // ModifyAndCreateLog4NetFile, which prefers the active file appender's path.
            lcLogfile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "LANRAVAN GmbH", "BrataTia", "Log", "BrataTia.log");

            var lcDestFile = System.IO.Path.Combine(Log4NetUtils.AssemblyLoadDirectory,
                "BrataTia.log4net");
            // This turns logging off by regenerating BrataTia.log4net from the template with level
            // OFF, then reloading the configuration.
            Log4NetUtils.SetLogLevel("OFF", lcLogfile, lcDestFile, lcLog4NetFilename,
                Log4NetUtils.EAppenderTypes.FileAppender, "OFF", true);

            // ConfigureAndWatch reloads log4net from the new file and keeps watching it for later
            // edits.
            if (File.Exists(lcDestFile))
            {
                XmlConfigurator.ConfigureAndWatch(new FileInfo(lcDestFile));
            }

            // The banner is hidden only when every level is now off; if some level is still
            // enabled, it stays visible.
            if (string.IsNullOrEmpty(GetCurrentLogLevel()))
                borderLoggingInfo.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Regenerates the log4net config from the template at levelIn and reloads it. The log file
        /// is the first root FileAppender's path, or the default path under application data when
        /// there is none or it is empty.
        /// </summary>
        internal void ModifyAndCreateLog4NetFile(string levelIn)
        {
            var lcLog4NetFilename = System.IO.Path.Combine(Log4NetUtils.AssemblyLoadDirectory,
                "BrataTiaCore.template.log4net");

            FileAppender lcFileAppender = ((Hierarchy)LogManager.GetRepository()).Root.Appenders.OfType<FileAppender>().FirstOrDefault();
            string lcLogfile = !string.IsNullOrEmpty(lcFileAppender?.File) ? lcFileAppender.File : Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LANRAVAN GmbH", "BrataTia", "Log", "BrataTia.log");

            var lcDestFile = System.IO.Path.Combine(Log4NetUtils.AssemblyLoadDirectory,
                "BrataTia.log4net");
            Log4NetUtils.SetLogLevel(levelIn, lcLogfile, lcDestFile, lcLog4NetFilename,
                Log4NetUtils.EAppenderTypes.FileAppender, levelIn, true);

            if (File.Exists(lcDestFile))
            {
                XmlConfigurator.ConfigureAndWatch(new FileInfo(lcDestFile));
            }
        }

        /// <summary>
        /// Returns the active log file path, or the localized "LoggingNotEnabled" text when logging
        /// is off; callers test the result with File.Exists. When the root has no FileAppender,
        /// this also switches the root level off.
        /// </summary>
        private string GetLogfile()
        {
            Hierarchy lcHierarchy = (Hierarchy)LogManager.GetRepository();

            FileAppender lcFileAppender = lcHierarchy.Root.Appenders.OfType<FileAppender>().FirstOrDefault();
            if (lcFileAppender == null)
            {
                lcHierarchy.Root.Level = Level.Off;
            }
            string lcLogfileText;
            if (lcFileAppender != null &&
                !(string.IsNullOrEmpty(lcFileAppender.File)) &&
                lcHierarchy.Root.Level != Level.Off)
            {
                lcLogfileText = lcFileAppender.File;
            }
            else
            {
                lcLogfileText = "LoggingNotEnabled".GetLocalized();
            }

            return lcLogfileText;
        }

        /// <summary>
        /// Probes write access by creating a uniquely named file that is deleted on close and
        /// writing one byte; a missing directory or any exception gives false.
        /// </summary>
        private static bool IsDirectoryWritable(string path)
        {
            if (!Directory.Exists(path))
                return false;

            try
            {
                using (FileStream fs = new FileStream(Path.Combine(path, Path.GetRandomFileName()),
                           FileMode.CreateNew, FileAccess.Write, FileShare.None, 1,
                           FileOptions.DeleteOnClose))
                {
                    fs.WriteByte(0);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// On a new selection, and only if the application directory is writable, it compares the
        /// item's Tag with the root level name. If they differ, for example Tag "INFO" against root
        /// "DEBUG", it asks before rewriting the config.
        /// </summary>
        private async void CbLogLevel_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                if (IsDirectoryWritable(Log4NetUtils.AssemblyLoadDirectory))
                {
                    int lcIndex = cbLogLevel.SelectedIndex;
                    var lcItem = lcIndex >= 0
                        ? cbLogLevel.Items[lcIndex] as ComboBoxItem
                            : null;
                    Hierarchy lcHierarchy = (Hierarchy)LogManager.GetRepository();
                    if (!object.Equals(lcItem.Tag, lcHierarchy.Root.Level.Name))
                    {
                        string lcDialogText = "ChangeLogLevel".GetLocalized();
                        if (await _dialogService.ShowContentDialogWithResultAsync(lcDialogText, "LANRAVAN.starlight+", "Continue".GetLocalized(), "cancel".GetLocalized()) == DialogResult.OK)
                        {
                            // Rewrites and reloads the config at the chosen level and updates the
                            // banner text to name it.
                            ModifyAndCreateLog4NetFile(lcItem.Tag as string);
                            ShowErrorText(string.Format(
                                "'" + lcItem.Tag + "' log is enabled and can decrease runtime performance."));
                        }
                        else
                        {
                            // The handler is detached while the selection is restored, so
                            // resetting SelectedIndex does not re-enter this method and ask again.
                            cbLogLevel.SelectionChanged -= CbLogLevel_OnSelectionChanged;
                            cbLogLevel.SelectedIndex = GetCurrentLogLevelInt();
                            cbLogLevel.SelectionChanged += CbLogLevel_OnSelectionChanged;
                        }
                    }
                }
                else
                {
                    // Without write access the config file cannot be regenerated, so only an info
                    // dialog is shown.
                    await _dialogService.ShowInfoDialogAsync("NoDirWriteAccess".GetLocalized(), "OK", "LANRAVAN.starlight+");
                }
            }
        }

        /// <summary>
        /// Syncs the combo box to the most verbose enabled level without firing the change handler;
        /// with every level off the selection is left as it is.
        /// </summary>
        private void InitLogLevel()
        {
            cbLogLevel.SelectionChanged -= CbLogLevel_OnSelectionChanged;
            if (log.IsDebugEnabled)
            {
                cbLogLevel.SelectedIndex = 0;
            }
            else if (log.IsInfoEnabled)
            {
                cbLogLevel.SelectedIndex = 1;
            }
            else if (log.IsWarnEnabled)
            {
                cbLogLevel.SelectedIndex = 2;
            }
            else if (log.IsErrorEnabled)
            {
                cbLogLevel.SelectedIndex = 3;
            }
            else if (log.IsFatalEnabled)
            {
                cbLogLevel.SelectedIndex = 4;
            }
            cbLogLevel.SelectionChanged += CbLogLevel_OnSelectionChanged;
        }

        /// <summary>
        /// Opens the file with the shell, so it starts in the application associated with its type.
        /// </summary>
        private Process ProcessStart(string filenameIn)
        {
            return Process.Start(new ProcessStartInfo
            {
                UseShellExecute = true, FileName = filenameIn
            });
        }

        /// <summary>
        /// Opens the current log file if one exists; when logging is off, GetLogfile's text is not
        /// an existing file and the info dialog is shown instead.
        /// </summary>
        private async void openLog_Click(object sender, RoutedEventArgs e)
        {
            string lcFilename = GetLogfile();

            if (File.Exists(lcFilename))
            {
                this.ProcessStart(lcFilename);
            }
            else
            {
                await _dialogService.ShowInfoDialogAsync("NoFileAvailable".GetLocalized(), "OK",
                    "LANRAVAN.starlight+");
            }
        }

        /// <summary>
        /// Copies the current log to the chosen file, overwriting it; cancelling the save dialog
        /// copies nothing.
        /// </summary>
        private async void BtnSaveAs_Click(object sender, RoutedEventArgs e)
        {
            string lcLogfileName = GetLogfile();
            if (File.Exists(lcLogfileName))
            {
                string lcFilename = string.Empty;
                var lcSaveFileDialog = new SaveFileDialog {Filter = "Log (*.txt)|*.txt"};
                if (lcSaveFileDialog.ShowDialog() == true)
                {
                    lcFilename = lcSaveFileDialog.FileName;
                    File.Copy(lcLogfileName, lcFilename, true);
                }
            }
            else
            {
                await _dialogService.ShowInfoDialogAsync("NoFileAvailable".GetLocalized(), "OK",
                    "LANRAVAN.starlight+");
            }
        }

        /// <summary>
        /// Deletes the current log file and confirms it; any exception, including one from the
        /// confirmation dialog, is swallowed without notice.
        /// </summary>
        private async void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            string lcLogfileName = GetLogfile();
            if (File.Exists(lcLogfileName))
            {
                try
                {
                    File.Delete(lcLogfileName);
                    await _dialogService.ShowInfoDialogAsync("FileCleared".GetLocalized(), "OK",
                        "LANRAVAN.starlight+");
                }
                catch (Exception)
                {
                    // ignored
                }
            }
            else
            {
                await _dialogService.ShowInfoDialogAsync("NoFileAvailable".GetLocalized(), "OK",
                    "LANRAVAN.starlight+");
            }
        }
    }
}
