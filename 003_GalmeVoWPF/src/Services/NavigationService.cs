/*
 * Drives top-level navigation between the login window and the home window, keeping a stack of
 * visited page keys together with their parameters. NavigateToView shows the window for a key,
 * pushes the key and raises Navigated. NavigateBack pops the current entry, shows the entry
 * beneath it and raises Navigated flagged as backward. Both also read and reset the static flags
 * in NavigationTemporaryHelper. Reaching Login after earlier pages ends the session through
 * LogOut, which closes the current IWcfConnector and registers a new one in the shared Unity
 * container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Unity;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.ViewModels;
using GalmeVo.WPF.Wiring;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia;

namespace GalmeVo.WPF.Services
{
  public class NavigationService : INavigationService
  {
    private readonly IUnityContainer rtContainer = WpfContainerManager.Container;

    private readonly IAppSettingsProvider rtAppSettingsProvider;

    /// <summary>
    /// Maps each key to a view interface that is resolved from the container; DisplayWindow casts
    /// the result to Window, so each registered type must resolve to a Window.
    /// </summary>
    private readonly Dictionary<NavigationConstants.PageKeysEnum, Type> rtRegisteredPages;

    /// <summary>
    /// The top entry is the page now shown; the entry beneath it is where NavigateBack goes.
    /// </summary>
    private readonly Stack<NavigationHistoryItem> rtHistory;

    /// <summary>
    /// Set by SetNavigation or taken over in NavigateBack; used when the caller of NavigateBack
    /// passes nothing that is a List&lt;object&gt;.
    /// </summary>
    private IEnumerable<object>? parameters;

    public NavigationService(IAppSettingsProvider pmAppSettingsProvider)
    {
      DisableNavigateBack = false;
      this.rtAppSettingsProvider = pmAppSettingsProvider;
      this.rtHistory = new Stack<NavigationHistoryItem>();
      this.rtRegisteredPages = new Dictionary<NavigationConstants.PageKeysEnum, Type>();

      this.rtRegisteredPages.Add(NavigationConstants.PageKeysEnum.LoginPage, typeof(ILoginWindowView));
      this.rtRegisteredPages.Add(NavigationConstants.PageKeysEnum.HomePage, typeof(IHomeWindow));
      this.rtRegisteredPages.Add(NavigationConstants.PageKeysEnum.Presentation, typeof(IPresentationView));
      this.rtRegisteredPages.Add(NavigationConstants.PageKeysEnum.Adhoc, typeof(IAdhocView));
      this.rtRegisteredPages.Add(NavigationConstants.PageKeysEnum.Statistics, typeof(IStatisticsView));
      this.rtRegisteredPages.Add(NavigationConstants.PageKeysEnum.UltimateDesigner, typeof(IUltimateDesignerView));
    }

    /// <summary>
    /// More than one entry is needed because the top entry is the current page itself.
    /// </summary>
    public bool CanGoBack => rtHistory.Count > 1 && !DisableNavigateBack;

    public NavigationConstants.PageKeysEnum CurrentPageKey { get; private set; }

    public NavigationConstants.PageKeysEnum LastPageKey { get; private set; }

    public bool DisableNavigateBack { get; set; }

    public void NavigateBack(IEnumerable<object>? parametersIn = default(IEnumerable<object>?))
    {
      // Forced logout: NavigateToView(Login) with "closeHomeScreen" closes the home window, logs
      // out and leaves Login as the only history entry. The Pop below then removes that entry, so
      // the empty-history branch pushes Login again.
      if (NavigationTemporaryHelper.ForceLogoutDueToDefaultProject && !NavigationTemporaryHelper.WasAdhocLaunchedFromRuntime)
      {
        NavigationTemporaryHelper.ForceLogoutDueToDefaultProject = false;
        this.NavigateToView(NavigationConstants.PageKeysEnum.Login, new List<object>() { "closeHomeScreen" });
      }
      else
      {
        // Only a List<object> counts here; any other IEnumerable passed in falls back to the
        // stored parameters, and a null result takes the else-if branch.
        List<object>? parametersList = parametersIn as List<object> ?? this.parameters as List<object>;
        if (parametersList?.Count > 2)
        {
          // A third entry that is not the string "UltimateDesigner" clears only the
          // Adhoc-from-runtime flag; with two or fewer entries, three flags are cleared unless
          // UltimateDesigner was launched from Adhoc.
          if (parametersList[2] as string is null or not "UltimateDesigner")
          {
            NavigationTemporaryHelper.WasAdhocLaunchedFromRuntime = false;
          }
        }
        else if (!NavigationTemporaryHelper.WasUltimateDesignerLaunchedFromAdhoc)
        {
          NavigationTemporaryHelper.WasAdhocLaunchedFromRuntime = false;
          NavigationTemporaryHelper.WasAdhocLaunchedFromDashboardDesigner = false;
          NavigationTemporaryHelper.WasAnalyseDocumentLaunchedFromRuntime = false;
        }
      }

      // The history must not be empty here, because Stack.Pop throws on an empty stack.
      NavigationHistoryItem? helpItem = this.rtHistory.Pop();
      NavigationConstants.PageKeysEnum? helpPageKey = helpItem?.PageKey;
      if (this.rtHistory.Count > 0)
      {
        NavigationConstants.PageKeysEnum? pageKey = this.rtHistory?.Peek()?.PageKey;
        // Going back from Adhoc to Presentation hands the Adhoc entry's list to Presentation
        // through GeneralControlsHelper.ParametersFromAdhocToPres, and adopts it as the stored
        // parameters if none were set.
        if (helpItem != null && helpItem.Parameter != null && helpPageKey == NavigationConstants.PageKeysEnum.Adhoc && pageKey == NavigationConstants.PageKeysEnum.Presentation)
        {
          List<object>? helpList = helpItem.Parameter as List<object>;
          GeneralControlsHelper.ParametersFromAdhocToPres = new NavigatedEventArgs(NavigationConstants.PageKeysEnum.Adhoc, NavigationConstants.PageKeysEnum.Presentation, helpList)
          {
            IsNavigatingBackwards = true
          };

          if (parameters == null)
          {
            parameters = helpList ?? parametersIn as List<object>;
          }
        }

        if (helpPageKey.HasValue && pageKey.HasValue)
        {
          this.CurrentPageKey = pageKey.Value;
          this.ShowWindow(this.CurrentPageKey);
          this.LastPageKey = helpPageKey.Value;
          // The event carries the caller's list if it is a List<object>; otherwise it carries the
          // stored parameters, which may be null.
          InvokeNavigatedIfPossible(LastPageKey, CurrentPageKey, true, parametersIn as List<object> ?? parameters);
          // A Navigated handler that navigates through this service overwrites LastPageKey, so it
          // is set again before the Login check.
          this.LastPageKey = helpPageKey.Value; // for single call of logout
          if (this.CurrentPageKey == NavigationConstants.PageKeysEnum.Login)
          {
            this.LogOut();
          }
        }
      }
      else
      {
        // Popping the last entry leaves the history empty; Login becomes the only entry, without
        // showing a window or raising Navigated.
        this.rtHistory.Push(new NavigationHistoryItem(NavigationConstants.PageKeysEnum.Login, null));
        this.CurrentPageKey = NavigationConstants.PageKeysEnum.Login;
      }

      if (NavigationTemporaryHelper.WasUltimateDesignerLaunchedFromAdhoc)
      {
        NavigationTemporaryHelper.WasUltimateDesignerLaunchedFromAdhoc = false;
      }
    }

    /// <summary>
    /// Stored parameters are never cleared by navigation, so they stay in use by NavigateBack until
    /// replaced.
    /// </summary>
    public void SetNavigation(IEnumerable<object> param)
    {
      parameters = param;
    }

    public void NavigateToView(NavigationConstants.PageKeysEnum pageKey, IEnumerable<object> parameters)
    {
      // The window is shown before the history changes; previousPageKey is captured so that
      // Navigated reports where navigation came from.
      this.ShowWindow(pageKey);
      var previousPageKey = this.CurrentPageKey;
      this.CurrentPageKey = pageKey;
      this.rtHistory.Push(new NavigationHistoryItem(pageKey, parameters));

      if (pageKey == NavigationConstants.PageKeysEnum.Login)
      {
        // The count includes the Login entry just pushed, so more than one entry means earlier
        // pages were open; after logout the history is reset to Login alone.
        if (rtHistory?.Count > 1)
        {
          List<object> helpList = parameters.ToList();
          // A first parameter of "closeHomeScreen", as sent by the forced logout in NavigateBack,
          // also asks the home window's view model to close through its CloseRequestHandler.
          if (helpList.Any() && helpList[0].ToString().Equals("closeHomeScreen"))
          {
            HomeWindowViewModel defaultHomeWindowInstance = this.rtContainer.Resolve<HomeWindowViewModel>();
            defaultHomeWindowInstance?.CloseRequestHandler?.Invoke(this, EventArgs.Empty);
          }

          this.LogOut();
          this.rtHistory.Clear();
          this.rtHistory.Push(new NavigationHistoryItem(NavigationConstants.PageKeysEnum.Login, null));
          this.CurrentPageKey = NavigationConstants.PageKeysEnum.Login;
        }
      }

      // Null or empty parameters use the overload without parameters.
      if (parameters != null && parameters.Any())
      {
        this.InvokeNavigatedIfPossible(previousPageKey, pageKey, parameters, false);
      }
      else
      {
        this.InvokeNavigatedIfPossible(previousPageKey, pageKey, false);
      }

      // This is set only after Navigated is raised, so handlers still see the earlier LastPageKey.
      this.LastPageKey = previousPageKey;
    }

    private void ShowWindow(NavigationConstants.PageKeysEnum pageKey)
    {
      // Single throws if the key is not registered. Login opens the login view when it is not the
      // main window; other keys open the home window when it is not already the main window.
      var page = rtRegisteredPages
        .Single(c => c.Key == pageKey).Value;

      if (pageKey == NavigationConstants.PageKeysEnum.Login && this.IsLoginPageVisible == false)
      {
        this.DisplayWindow(page);
      }
      else if (this.IsHomePageVisible == false)
      {
        this.DisplayWindow(typeof(IHomeWindow));
      }
    }

    /// <summary>
    /// Visibility is judged by the view model type in the main window's DataContext.
    /// </summary>
    private bool IsLoginPageVisible => Application.Current.MainWindow?.DataContext.GetType() == typeof(LoginWindowViewModel);

    private bool IsHomePageVisible => Application.Current.MainWindow?.DataContext.GetType() == typeof(HomeWindowViewModel);

    private void DisplayWindow(Type pageType)
    {
      // The resolved view becomes the application's main window and is shown.
      var window = (Window)this.rtContainer.Resolve(pageType);
      Application.Current.MainWindow = window;
      Application.Current.MainWindow.Show();
    }

    /// <summary>
    /// Raises Navigated without parameters; the two overloads below differ only in argument order,
    /// and both pass the parameters into NavigatedEventArgs.
    /// </summary>
    private void InvokeNavigatedIfPossible(NavigationConstants.PageKeysEnum from, NavigationConstants.PageKeysEnum to, bool isNavigatingBackward)
    {
      var eventArgs = new NavigatedEventArgs(from, to);
      eventArgs.IsNavigatingBackwards = isNavigatingBackward;
      this.Navigated?.Invoke(this, eventArgs);
    }

    private void InvokeNavigatedIfPossible(NavigationConstants.PageKeysEnum from, NavigationConstants.PageKeysEnum to, bool isNavigatingBackward, IEnumerable<object> parameters)
    {
      var eventArgs = new NavigatedEventArgs(from, to, parameters);
      eventArgs.IsNavigatingBackwards = isNavigatingBackward;
      this.Navigated?.Invoke(this, eventArgs);
    }

    private void InvokeNavigatedIfPossible(NavigationConstants.PageKeysEnum from, NavigationConstants.PageKeysEnum to, IEnumerable<object> parameters, bool isNavigatingBackward)
    {
      var eventArgs = new NavigatedEventArgs(from, to, parameters);
      eventArgs.IsNavigatingBackwards = isNavigatingBackward;
      this.Navigated?.Invoke(this, eventArgs);
    }

    private void LogOut()
    {
      // Turns off automatic login and sets the language index to -1, then closes the current
      // connector's session synchronously unless it is already closing.
      this.rtAppSettingsProvider.AutologinAllowed = false;
      ConnectionHelper.LanguageIndex = -1;

      IWcfConnector defaultWcfConnector = this.rtContainer.Resolve<IWcfConnector>();
      if (defaultWcfConnector != null && !defaultWcfConnector.InClosing)
      {
        _ = Presentation.Helpers.AsyncHelper.RunSync(() => defaultWcfConnector.CloseSessionAsync());
      }
      // Reregister new WCFConnector instance for the new login case again
      IWcfConnector newConnector = new WcfConnector();
      // Registering this instance makes later Resolve<IWcfConnector> calls return it, so the next
      // login starts with a fresh connector.
      this.rtContainer.RegisterInstance(newConnector);
    }

    /// <summary>
    /// Occurs when the frame content has been navigated to an item, or when that content is refreshed.
    /// </summary>
    public event System.EventHandler<NavigatedEventArgs> Navigated;
  }
}
