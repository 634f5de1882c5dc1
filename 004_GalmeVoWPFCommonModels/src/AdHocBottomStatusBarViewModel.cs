/*
 * A status-bar view model that holds visibility flags for error, info and traffic buttons, a timed
 * error toast, and three commands that each open a log viewer dialog. Each command resolves a WCF
 * connector and a LogViewerViewModel from the Unity container and fills the viewer with log items.
 * Each command then wires the viewer's clear event to empty the matching log, hide its button and
 * close the dialog. The toast is opened and closed through the dispatcher helper around an awaited
 * delay. Traffic items are kept in a queue that is created on first use with 50 and is cleared
 * again on Dispose.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32.SafeHandles;
using BelveRio.CommonControls;
using BelveRio.Commanding;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.MVVM;
using BelveRio.ViewModels;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.Project;
using Unity;

namespace GalmeVo.WPF.CommonModels;

public class AdHocBottomStatusBarViewModel:ViewModelBase,IDisposable
{
    private readonly IDialogService _dialogService;
    private readonly IDispatcherHelper _dispatcher;
    /// <summary>
    /// Backs BorderThicknessLanravan; the toast sets it to 2 while open and back to 0 when it
    /// closes.
    /// </summary>
    public Thickness _borderthickness = new (0);
    private bool rtDisposed;
    /// <summary>
    /// Wraps IntPtr.Zero with ownsHandle set to true; it is released only in Dispose(true).
    /// </summary>
    private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
    private readonly IApplicationInfoService _applicationInfoService;
    private readonly IUnityContainer _container;
    private readonly IResourcesService _resourcesService;
    private string _errorToastButtonText;
    private bool _isButtonTrafficVisible;
    private bool _isErrorButtonVisible;
    private bool _isErrorToastButtonOpen;
    private bool _isInfoButtonVisible;
    private bool _isStatusTextVisible;
    private string _loggerText;
    private UserInfos _userInfos;
    private LimitedQueue<IInfoLogItem> rtTrafficLogQueue;

    /// <summary>
    /// Stores the services the command handlers resolve from later and builds the three commands;
    /// the command setters are private, so the commands stay fixed after construction.
    /// </summary>
    public AdHocBottomStatusBarViewModel(IApplicationInfoService applicationInfoService, IUnityContainer container, IResourcesService pmResourcesService, IDialogService dialogService, IDispatcherHelper dispatcher)
    {
        _applicationInfoService = applicationInfoService;
        _container = container;
        _resourcesService = pmResourcesService;
        _dialogService = dialogService;
        _dispatcher = dispatcher;
        _borderthickness = new Thickness { Bottom = 0, Left = 0, Right = 0, Top = 0 };
        ShowErrorsCommand = new RelayCommand(ShowErrorsCommandExecute);
        ShowInfoCommand = new RelayCommand(ShowInfoCommandExecute);
        ShowTrafficCommand = new RelayCommand(ShowTrafficCommandExecute);
    }

    public event EventHandler SettingsChanged;

    public string ErrorToastButtonText
    {
        get => _errorToastButtonText;
        set => Set(ref _errorToastButtonText, value);
    }

    public Thickness BorderThicknessLanravan
    {
        get => _borderthickness;
        set => Set(ref _borderthickness, value);
    }

    public bool IsErrorButtonVisible
    {
        get => _isErrorButtonVisible;
        set => Set(ref _isErrorButtonVisible, value);
    }

    /// <summary>
    /// Any exception from Set is written to debug output with code 111 instead of reaching the
    /// caller, which here includes the dispatcher actions of the toast method.
    /// </summary>
    public bool IsErrorToastButtonOpen
    {
        get => _isErrorToastButtonOpen;
        set
        {
            try
            {
                Set(ref _isErrorToastButtonOpen, value);
            }
            catch (Exception e)
            {
                GeneralControlsHelper.WriteToDebug(e, 111, "IsErrorToastButtonOpen");
            }
        }
    }

    public bool IsInfoButtonVisible
    {
        get => _isInfoButtonVisible;
        set => Set(ref _isInfoButtonVisible, value);
    }

    public bool IsStatusTextVisible
    {
        get => _isStatusTextVisible;
        set => Set(ref _isStatusTextVisible, value);
    }

    public bool IsTrafficButtonVisible
    {
        get => _isButtonTrafficVisible;
        set => Set(ref _isButtonTrafficVisible, value);
    }

    public string LoggerText
    {
        get => _loggerText;
        set
        {
            Set(ref _loggerText, value);
        }
    }

    public ICommand ShowErrorsCommand { get; private set; }
    public ICommand ShowInfoCommand { get; private set; }
    public ICommand ShowTrafficCommand { get; private set; }

    public LimitedQueue<IInfoLogItem> TrafficLogQueue
    {
        // Created on first read, so this property never returns null to callers.
        get => rtTrafficLogQueue ?? (rtTrafficLogQueue = new LimitedQueue<IInfoLogItem>(50));
    }

    public UserInfos UserInfos
    {
        get => _userInfos;
        set => Set(ref _userInfos, value);
    }

    public void Localize()
    {
    }

    /// <summary>
    /// Example: pmSecsOpen 3 keeps the toast open for about 3000 ms before the second dispatcher
    /// action closes it. A value of 0 opens and closes it almost at once. A negative value makes
    /// Task.Delay throw after the opening step has run, so the closing step is skipped.
    /// </summary>
    public async Task ShowErrorToastButtonAsync(int pmSecsOpen, string pmString)
    {
        _dispatcher.Run(() =>
        {
            IsErrorToastButtonOpen = true;
            ErrorToastButtonText = pmString;
            BorderThicknessLanravan = new Thickness(2);
        });
        await Task.Delay(pmSecsOpen * 1000);
        _dispatcher.Run(() =>
                {
                    IsErrorToastButtonOpen = false;
                    BorderThicknessLanravan = new Thickness(0);
                }
        );
    }

    /// <summary>
    /// Resolves a new connector and viewer on each run and titles the dialog "Error Log " plus the
    /// product version. Clearing empties the error log, hides the error button and closes the
    /// dialog before the awaited dialog call returns.
    /// </summary>
    private async void ShowErrorsCommandExecute()
    {
        Logger.LogDebug("START ShowErrorCommandExecute");
        IWcfConnector wcfConnector = _container.Resolve<IWcfConnector>();
        LogViewerViewModel pmModel = _container.Resolve<LogViewerViewModel>();
        var title = "Error Log " + _applicationInfoService.ProductVersion;
        pmModel.Init(title, null, Logger.DisplayErrorLogItems, wcfConnector);
        pmModel.ClearLogEventHandler += (pmSender, pmArgs) =>
        {
            Logger.ClearErrorLog();
            IsErrorButtonVisible = false;
            pmModel.Close();
        };
        await _dialogService.ShowContentDialogAsync<ILoggerView>(pmModel);
        Logger.LogDebug("END ShowErrorCommandExecute");
    }

    private async void ShowInfoCommandExecute()
    {
        Logger.LogDebug("START ShowInfoCommandExecute");
        IWcfConnector wcfConnector = _container.Resolve<IWcfConnector>();
        // The dialog opens only when the info log has entries, although the connector is resolved
        // either way.
        if (Logger.InfoCount > 0)
        {
            LogViewerViewModel pmModel = _container.Resolve<LogViewerViewModel>();
            var title = "Info Log " + _applicationInfoService.ProductVersion;
            pmModel.Init(title, null, Logger.DisplayInfoLogItems, wcfConnector);
            pmModel.ClearLogEventHandler += (pmSender, pmArgs) =>
            {
                Logger.ClearInfoLog();
                IsInfoButtonVisible = false;
                pmModel.Close();
            };
            await _dialogService.ShowContentDialogAsync<ILoggerView>(pmModel);
        }

        Logger.LogDebug("END ShowInfoCommandExecute");
    }

    private async void ShowTrafficCommandExecute()
    {
        Logger.LogDebug("START ShowTrafficCommandExecute");
        IWcfConnector wcfConnector = _container.Resolve<IWcfConnector>();
        LogViewerViewModel pmModel = _container.Resolve<LogViewerViewModel>();
        var title = "Traffic Log " + _applicationInfoService.ProductVersion;
        // The queue's items are passed as an array; the null-conditional never takes effect
        // because the getter always creates the queue.
        pmModel.Init(title, null, TrafficLogQueue?.ToArray(), wcfConnector);
        pmModel.ClearLogEventHandler += (pmSender, pmArgs) =>
        {
            // Clears the same queue instance that feeds later dialogs, so the next traffic dialog
            // starts empty.
            TrafficLogQueue.Clear();
            IsTrafficButtonVisible = false;
            pmModel.Close();
        };
        await _dialogService.ShowContentDialogAsync<ILoggerView>(pmModel);
        Logger.LogDebug("END ShowTrafficCommandExecute");
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool pmDisposing)
    {
        // Repeated Dispose calls return here without doing anything.
        if (rtDisposed)
        {
            return;
        }

        // With pmDisposing false, only the flag is set and no managed objects are touched.
        if (pmDisposing)
        {
            rtHandle.Dispose();
            // If the queue was never read before, this read creates it just to clear it.
            TrafficLogQueue.Clear();
        }

        rtDisposed = true;
    }
}
