/*
 * Drives the main window by listening to the navigation service and filling two content slots, the
 * main ContentViewModel and a separate AdhocContentViewModel, with Visibility values choosing
 * which pane shows. OnNavigated picks the view models for each page key. NavigateBackCommand asks
 * the current page before going back and raises CloseRequestHandler once the Empty page is
 * reached. The top bar's close-dialog event is answered with a page-specific confirmation dialog,
 * and the save, blur, reload and refresh methods forward to whichever slot holds an
 * AdhocViewModel, logging exceptions instead of throwing.
 */
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Commanding;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.MVVM;
using BelveRio.ViewModels;
using BelveRio.ViewsBase;
using VelnoNia;
using PrinoVia.Helpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Unity;

namespace GalmeVo.WPF.ViewModels;
public class HomeWindowViewModel : ViewModelBase, IDisposable
{
  private string _applicationTitle = string.Empty;
  public string ApplicationTitle
  {
    get => _applicationTitle;
    set => Set(ref _applicationTitle, value, nameof(ApplicationTitle));
  }

  /// <summary>
  /// Raised after a back navigation lands on the Empty page; whoever owns the window subscribes to
  /// close it.
  /// </summary>
  public EventHandler CloseRequestHandler;
  private readonly IApplicationInfoService _applicationInfoService;
  private readonly IUnityContainer _container;
  private readonly IDialogService _dialogService;
  private readonly IDispatcherHelper _dispatcherHelper;
  private readonly INavigationService _navigationService;
  private readonly IResourcesService _resourcesService;
  private ContentViewViewModel _contentViewModel;
  private ContentViewViewModel _adhocContentViewModel;
  /// <summary>
  /// Holds the ad-hoc view model while the UltimateDesigner page is shown, so returning to AdHoc
  /// can reuse it instead of building a new one.
  /// </summary>
  private ContentViewViewModel _savedAdhocContentViewModel;
  private Visibility _contentViewModelVisibility;
  private Visibility _adhocContentViewModelVisibility;
  private bool _isAdhocViewLoaded;
  private string _title;
  private MainWindowTopBarViewModel _topBarWindowViewModel;
  public ContentViewViewModel ContentViewModel
  {
    get => _contentViewModel;
    // Setting this slot disposes the previous view model if it is IDisposable, then shows the main
    // pane and hides the ad-hoc pane.
    set
    {
      if (_contentViewModel != null)
      {
        if (_contentViewModel is IDisposable disposable)
        {
          disposable.Dispose();
        }
      }

      ContentViewModelVisibility = Visibility.Visible;
      AdhocContentViewModelVisibility = Visibility.Hidden;
      if (Set(ref _contentViewModel, value, nameof(ContentViewModel)))
      {
        // GetType equality matches AdhocViewModel itself only, not derived types, and the flag is
        // updated only when Set reports an actual change.
        if (_contentViewModel is { } && _contentViewModel.GetType() == typeof(AdhocViewModel))
        {
          IsAdhocViewLoaded = true;
        }
        else
        {
          IsAdhocViewLoaded = false;
        }
      }
    }
  }

  public ContentViewViewModel AdhocContentViewModel
  {
    get => _adhocContentViewModel;
    set
    {
      // Disposal is skipped when the same instance is assigned again, which lets OnNavigated
      // reassign a saved ad-hoc view model without destroying it.
      if (!value.Equals(_adhocContentViewModel))
      {
        if (_adhocContentViewModel != null)
        {
          if (_adhocContentViewModel is IDisposable disposable)
          {
            disposable.Dispose();
          }
        }
      }

      Set(ref _adhocContentViewModel, value, nameof(AdhocContentViewModel));
      // An AdhocViewModel here takes over the window by hiding the main pane; any other value,
      // such as EmptyViewModel, gives the main pane back.
      if (value != null && value is AdhocViewModel)
      {
        IsAdhocViewLoaded = true;
        ContentViewModelVisibility = Visibility.Hidden;
        AdhocContentViewModelVisibility = Visibility.Visible;
      }
      else
      {
        IsAdhocViewLoaded = false;
        ContentViewModelVisibility = Visibility.Visible;
        AdhocContentViewModelVisibility = Visibility.Hidden;
      }
    }
  }

  public Visibility ContentViewModelVisibility
  {
    get => _contentViewModelVisibility;
    set => Set(ref _contentViewModelVisibility, value, nameof(ContentViewModelVisibility));
  }

  public Visibility AdhocContentViewModelVisibility
  {
    get => _adhocContentViewModelVisibility;
    set => Set(ref _adhocContentViewModelVisibility, value, nameof(AdhocContentViewModelVisibility));
  }

  public bool IsAdhocViewLoaded
  {
    get => _isAdhocViewLoaded;
    set => Set(ref _isAdhocViewLoaded, value, nameof(IsAdhocViewLoaded));
  }

  public RelayCommand NavigateBackCommand { get; private set; }
  public RelayCommand IgnoreCommand { get; private set; }

  public HomeWindowViewModel()
  {
    _container = Wiring.WpfContainerManager.Container;

    _applicationInfoService = _container.Resolve<IApplicationInfoService>();
    _navigationService = _container.Resolve<INavigationService>();
    _dialogService = _container.Resolve<IDialogService>();
    _dispatcherHelper = _container.Resolve<IDispatcherHelper>();

    // Resolves through the static container again rather than the _container field just read from
    // it.
    _resourcesService = Wiring.WpfContainerManager.Container.Resolve<IResourcesService>();

    if (_dispatcherHelper != null)
    {
      _dispatcherHelper.ShuttingDown += _dispatcherHelper_ShuttingDown;
    }

    // Removing before adding keeps the handler subscribed once even if the same navigation service
    // instance was already wired.
    _navigationService.Navigated -= OnNavigated;
    _navigationService.Navigated += OnNavigated;

    NavigateBackCommand = new RelayCommand(NavigateBackCommandExecute, CanNavigateBack);
    IgnoreCommand = new RelayCommand(empty);
    // Clears the shared ad-hoc flag each time a window view model is created.
    WcfStaticInstances.IsAdhoc = false;

    // Fields are set directly, so no change notification is raised during construction.
    _contentViewModelVisibility = Visibility.Visible;
    _adhocContentViewModelVisibility = Visibility.Hidden;
  }

  private void empty()
  {
  }

  public string Title
  {
    get => _title;
    set => Set(ref _title, value, nameof(Title));
  }

  public MainWindowTopBarViewModel TopBarWindowViewModel
  {
    get => _topBarWindowViewModel;
    // Each assignment subscribes the close-dialog handler on the new instance; OnNavigated
    // dereferences this property without a null check, so it must be set before the first
    // navigation.
    set
    {
      _topBarWindowViewModel = value;
      _topBarWindowViewModel.OnCloseDialogOpenning += GetDialogEventHandler;
    }
  }

  public double Width { get; set; }

  public override void OnNavigatedTo(object param)
  {
    base.OnNavigatedTo(param);

    // Title is set for any environment, while ApplicationTitle adds ApplicationVersion in brackets
    // only when the domain check returns true.
    Title = "Version " + _applicationInfoService.ProductVersion;

    if (NetworkHelpers.IsLanravanDomain())
    {
      ApplicationTitle = $"LANRAVAN.starlight+ {_applicationInfoService.ProductVersion} [{_applicationInfoService.ApplicationVersion}]";
    }
    else
    {
      ApplicationTitle = $"LANRAVAN.starlight+ {_applicationInfoService.ProductVersion}";
    }

    // Starting with an EmptyViewModel routes through the ContentViewModel setter, which also
    // resets both pane visibilities.
    ContentViewModel = new EmptyViewModel();
    NavigateBackCommand.RaiseCanExecuteChanged();
  }

  public async Task TrySaveActiveDocumentAsync()
  {
    try
    {
      if (ContentViewModel is AdhocViewModel adhoc)
      {
        var haveUnsavedDocs = false;
        // The unsaved check runs through the dispatcher helper, and the captured flag is read
        // right after Run returns.
        _dispatcherHelper.Run(() =>
        {
          haveUnsavedDocs = adhoc.HaveUnsavedDocument();
        });
        if (haveUnsavedDocs)
        {
          await adhoc.TrySaveActiveDocumentAsync();
        }
      }
      else
      {
        // When the main slot is not ad-hoc, the save goes to the ad-hoc slot without checking for
        // unsaved documents first.
        if (AdhocContentViewModel is AdhocViewModel)
        {
          var adhocVm = ((AdhocViewModel)AdhocContentViewModel);
          await adhocVm.TrySaveActiveDocumentAsync();
        }
      }
    }
    catch (Exception ex)
    {
      Logger.Log(ex);
    }
  }

  public async Task TryBlurActiveDocumentAsync()
  {
    try
    {
      if (ContentViewModel is AdhocViewModel)
      {
        var logViewmodel = ((AdhocViewModel)ContentViewModel);
        await logViewmodel.TryBlurActiveDocumentAsync();
      }
      else
      {
        if (AdhocContentViewModel is AdhocViewModel)
        {
          var adhocVm = ((AdhocViewModel)AdhocContentViewModel);
          await adhocVm.TryBlurActiveDocumentAsync();
        }
      }
    }
    catch (Exception ex)
    {
      Logger.Log(ex);
    }
  }

  public async Task TryReloadActiveDocumentAsync()
  {
    try
    {
      // Unlike save and blur, reload accepts any main view model that implements
      // IProvideReloadActiveDocument.
      if (ContentViewModel is IProvideReloadActiveDocument)
      {
        var prAd = ((IProvideReloadActiveDocument)ContentViewModel);
        await prAd.TryReloadActiveDocumentAsync();
      }
      else
      {
        if (AdhocContentViewModel is AdhocViewModel)
        {
          var adhocVm = ((AdhocViewModel)AdhocContentViewModel);
          await adhocVm.TryReloadActiveDocumentAsync();
        }
      }
    }
    catch (Exception ex)
    {
      Logger.Log(ex);
    }
  }

  /// <summary>
  /// Only the ad-hoc slot is consulted; keyCode, '%' by default, is passed through unchanged.
  /// </summary>
  public async Task TryRefreshActiveDocumentAsync(char keyCode = '%')
  {
    try
    {
      if (AdhocContentViewModel is AdhocViewModel)
      {
        var adhocVm = ((AdhocViewModel)AdhocContentViewModel);
        await adhocVm.TryRefreshActiveDocumentAsync(keyCode);
      }
    }
    catch (Exception ex)
    {
      Logger.Log(ex);
    }
  }

  private void _dispatcherHelper_ShuttingDown(object sender, EventArgs e)
  {
    // Unsubscribing before Dispose keeps a repeated shutdown signal from reaching this instance
    // again; Dispose itself is guarded by rtDisposed.
    _dispatcherHelper.ShuttingDown -= _dispatcherHelper_ShuttingDown;
    Dispose();
  }

  /// <summary>
  /// CanExecute of NavigateBackCommand; callers raise RaiseCanExecuteChanged after each navigation
  /// so the button follows the history.
  /// </summary>
  private bool CanNavigateBack()
  {
    return _navigationService.CanGoBack;
  }

  /// <summary>
  /// Subscribed to the top bar's close-dialog event; it stores a dialog in the top bar for the
  /// AdHoc and Dashboard pages only, and other pages get none.
  /// </summary>
  private async Task GetDialogEventHandler(object pmSender, EventArgs pmE)
  {
    NavigationConstants.PageKeysEnum currentPage = _navigationService.CurrentPageKey;
    switch (currentPage)
    {
      case NavigationConstants.PageKeysEnum.AdHoc:
      {
        AdhocViewModel? adhoc = AdhocContentViewModel as AdhocViewModel;

        if (adhoc != null)
        {
          if (adhoc.HaveUnsavedDocument())
          {
            SetUnsavedChangesDialog(adhoc);
          }
          else
          {
            SetProceedClosingDialog();
          }

          // Open document keys are saved whether or not a dialog about unsaved changes was shown.
          adhoc.SaveOpenDocumentKeys();
        }

        break;
      }

      case NavigationConstants.PageKeysEnum.Dashboard:
      {
        ContentViewViewModel? contentViewModel = ContentViewModel;
        if (contentViewModel is PresentationViewModel)
        {
          var presentation = (PresentationViewModel)contentViewModel;
          // This check is awaited before the unsaved test, and the checkout is cleared only when
          // there is nothing unsaved.
          await DashboardDesignerHelper.CheckIfKilled();
          if (presentation.HaveUnsavedDocument())
          {
            SetUnsavedChangesDialog(presentation);
          }
          else
          {
            presentation.ClearCheckout();
            SetProceedClosingDialog();
          }
        }

        break;
      }
    }
  }

  private async void NavigateBackCommandExecute()
  {
    // A true result means the page refused to let go, so nothing else happens.
    if (await ShowNavigationConfirmationIfRequired().ConfigureAwait(true))
    {
      return;
    }

    _navigationService.NavigateBack(GetNavigateBackParameters());

    // Going back to the Empty page means no content is left, so the window is asked to close.
    if (_navigationService.CurrentPageKey == NavigationConstants.PageKeysEnum.Empty)
    {
      CloseRequestHandler?.Invoke(this, EventArgs.Empty);
    }

    NavigateBackCommand.RaiseCanExecuteChanged();
  }

  private IEnumerable<object> GetNavigateBackParameters()
  {
    // Always returns null, so NavigateBack receives no parameters.
    return null;
  }

  private void OnNavigated(object sender, NavigatedEventArgs e)
  {
    try
    {
      // Set when the ad-hoc view model has already had OnNavigatedTo called, so the generic call
      // at the end is skipped.
      var adhocPageDontCallOnNavigation = false;
      this.TopBarWindowViewModel.NavigateBackButtonEnabled = true;

      // Only a real page change tells the outgoing view model it is being left.
      if (e.To != e.From)
      {
        if (ContentViewModel != null)
        {
          ContentViewModel.OnNavigatedFrom(e);
        }
      }

      if (e.To == NavigationConstants.PageKeysEnum.AdHoc)
      {
        var wcfConnector = _container.Resolve<IWcfConnector>();
        if ((wcfConnector?.ExtendedUserInfos?.UserInfos?.IsTalveTroViewerUser == true) ||
            (wcfConnector?.ExtendedUserInfos?.UserInfos?.IsTalveTroFormUser == true))
        {
          // Viewer and form users reaching AdHoc get the home view instead of an ad-hoc workspace.
          ContentViewModel = _container.Resolve<HomeViewModel>();
        }
        else
        {
          // Emptying the main slot first disposes whatever page was shown there before the ad-hoc
          // pane takes over.
          ContentViewModel = _container.Resolve<EmptyViewModel>();

          ContentViewViewModel newContentViewModel;

          // Reuse requires coming from UltimateDesigner and the saved instance still being the one
          // in the ad-hoc slot; in that case the setter sees the same instance and does not
          // dispose it.
          if (e.From == NavigationConstants.PageKeysEnum.UltimateDesigner && _savedAdhocContentViewModel != null &&
              ReferenceEquals(_savedAdhocContentViewModel, AdhocContentViewModel))
          {
            newContentViewModel = _savedAdhocContentViewModel;
            _savedAdhocContentViewModel = null;
          }
          else
          {
            newContentViewModel = new AdhocViewModel(_container.Resolve<IAdhocConfigService>(), _container.Resolve<IDispatcherHelper>(), _container.Resolve<IDialogService>());
          }

          // OnNavigatedTo runs before assignment, so the view model is prepared before the setter
          // makes its pane visible.
          newContentViewModel.OnNavigatedTo(e);
          AdhocContentViewModel = newContentViewModel;
          adhocPageDontCallOnNavigation = true;
        }
      }
      else
      {
        if (e.To == NavigationConstants.PageKeysEnum.Home)
        {
          ContentViewModel = _container.Resolve<HomeViewModel>();
          AdhocContentViewModel = _container.Resolve<EmptyViewModel>();
        }
        else
        {
          if (e.To == NavigationConstants.PageKeysEnum.Dashboard)
          {
            // An existing PresentationViewModel is kept rather than replaced, so its state
            // survives and it is not disposed.
            if (ContentViewModel is not PresentationViewModel)
            {
              ContentViewModel = _container.Resolve<PresentationViewModel>();
            }

            AdhocContentViewModel = _container.Resolve<EmptyViewModel>();
          }
          else
          {
            if (e.To == NavigationConstants.PageKeysEnum.Overview)
            {
              ContentViewModel = _container.Resolve<StatisticsViewModel>();
            }
            else
            {
              if (e.To == NavigationConstants.PageKeysEnum.UltimateDesigner)
              {
                if (e.From == NavigationConstants.PageKeysEnum.AdHoc)
                {
                  // The ad-hoc slot is left untouched on this path; the saved reference lets the
                  // AdHoc branch recognise it on return.
                  _savedAdhocContentViewModel = AdhocContentViewModel;
                }

                ContentViewModel = _container.Resolve<UltimateDesignerViewModel>();
              }
              else
              {
                if (e.To == NavigationConstants.PageKeysEnum.Empty)
                {
                  // The ad-hoc slot is reset only when leaving AdHoc; other page keys not listed
                  // here leave both slots unchanged but still call OnNavigatedTo on the current
                  // content.
                  if (e.From == NavigationConstants.PageKeysEnum.AdHoc)
                  {
                    AdhocContentViewModel = _container.Resolve<EmptyViewModel>();
                  }

                  ContentViewModel = _container.Resolve<EmptyViewModel>();
                }
              }
            }
          }
        }
      }

      // Back navigation is disabled while UltimateDesigner is shown and enabled on every other
      // page.
      this.TopBarWindowViewModel.NavigateBackButtonEnabled = e.To != NavigationConstants.PageKeysEnum.UltimateDesigner;

      if (!adhocPageDontCallOnNavigation)
      {
        ContentViewModel?.OnNavigatedTo(e);
      }
    }
    catch (Exception ex)
    {
      // Navigation errors are only written to debug output, and the finally block still refreshes
      // the back command.
      ex.WriteToDebug();
    }
    finally
    {
      NavigateBackCommand.RaiseCanExecuteChanged();
    }
  }

  private void SetProceedClosingDialog()
  {
    string title = "CloseConfirmation".GetLocalized();
    string message = "ApplicationAboutToClose".GetLocalized();
    string okText = "ProceedClosing".GetLocalized();
    string cancelText = "cancel".GetLocalized();

    // The returned dialog task is not awaited here; it is handed to the top bar through its Dialog
    // property.
    var dialogResult = _dialogService.ShowContentDialogWithResultAsync(message,
      title,
      okText,
      cancelText,
      600,
      200,
      false);

    _topBarWindowViewModel.Dialog = dialogResult;
  }

  private void SetUnsavedChangesDialog(AdhocViewModel? adhoc)
  {
    // Without unsaved documents no dialog is stored, leaving the top bar's previous Dialog value
    // in place.
    if (adhoc == null || adhoc.AdhocPageMdiController.UnsavedDocuments == 0)
    {
      return;
    }

    adhoc.ActivateUnsavedDocuments();

    string title;

    // With 3 unsaved documents the title is formatted from the plural text with 3 and the
    // localized "UnsavedDocuments"; with exactly 1 the singular form is used.
    if (adhoc.AdhocPageMdiController.UnsavedDocuments > 1)
    {
      title = string.Format("P0P1PleaseSaveOrDiscard".GetLocalized(), adhoc.AdhocPageMdiController.UnsavedDocuments, "UnsavedDocuments".GetLocalized());
    }
    else
    {
      title = string.Format("P0PleaseSaveOrDiscard".GetLocalized(), "OpenChanges".GetLocalized());
    }

    // As in SetProceedClosingDialog, the first argument is the body text and the second the
    // heading.
    var dialogResult = _dialogService.ShowContentDialogWithResultAsync(title,
      "CloseConfirmation".GetLocalized(),
      "DiscardAllChangesNow".GetLocalized(),
      "CheckChanges".GetLocalized(),
      620,
      200,
      false);

    _topBarWindowViewModel.Dialog = dialogResult;
  }

  private void SetUnsavedChangesDialog(PresentationViewModel? presentationIn)
  {
    // The unsaved check is repeated here, so the overload is a no-op when called without pending
    // changes.
    if (presentationIn == null || !presentationIn.HaveUnsavedDocument())
    {
      return;
    }

    var title = "Do you want to save the changes of the project?".GetLocalized();

    var dialogResult = _dialogService.ShowContentDialogWithResultAsync(title,
      "CloseConfirmation".GetLocalized(),
      "DiscardAllChangesNow".GetLocalized(),
      "CheckChanges".GetLocalized(),
      620,
      200,
      false);

    _topBarWindowViewModel.Dialog = dialogResult;
  }

  /// <summary>
  /// Returns true when navigation must be blocked, which is the inverse of the page's own
  /// CanNavigateFromAdHocAsync answer; pages without a matching view model never block.
  /// </summary>
  private async Task<bool> ShowNavigationConfirmationIfRequired()
  {
    NavigationConstants.PageKeysEnum currentPage = _navigationService.CurrentPageKey;

    switch (currentPage)
    {
      case NavigationConstants.PageKeysEnum.AdHoc:
      {
        // The main slot is preferred unless it is null or empty; for viewer users it holds a
        // HomeViewModel, so the cast below yields null and nothing blocks.
        var activeDocument = ContentViewModel != null && ContentViewModel is not EmptyViewModel ? ContentViewModel : AdhocContentViewModel;
        AdhocViewModel? viewModel = activeDocument as AdhocViewModel;

        if (viewModel != null)
        {
          var canNavigate = await viewModel.CanNavigateFromAdHocAsync();
          return !canNavigate;
        }

        break;
      }
      case NavigationConstants.PageKeysEnum.Dashboard:
      {
        PresentationViewModel? dashboardViewModel = ContentViewModel as PresentationViewModel;
        if (dashboardViewModel != null)
        {
          var canNavigate = await dashboardViewModel.CanNavigateFromAdHocAsync().ConfigureAwait(true);
          return !canNavigate;
        }
        break;
      }
      case NavigationConstants.PageKeysEnum.UltimateDesigner:
      {
        UltimateDesignerViewModel? ultimateDesignerViewModel = ContentViewModel as UltimateDesignerViewModel;

        if (ultimateDesignerViewModel != null)
        {
          var canNavigate = await ultimateDesignerViewModel.CanNavigateFromAdHocAsync().ConfigureAwait(true);
          return !canNavigate;
        }
        break;
      }
    }

    return false;
  }

  #region Dispose

  private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
  private bool rtDisposed;

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  private void Dispose(bool pmDisposing)
  {
    // Repeated calls, including one from the shutdown handler, return at once after the first.
    if (rtDisposed) return;
    if (pmDisposing)
    {
      // The handle is released only on an explicit Dispose, not from a finalizer path.
      rtHandle.Dispose();
    }
    rtDisposed = true;
  }
  #endregion Dispose
}
