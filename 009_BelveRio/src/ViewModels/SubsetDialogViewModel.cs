/*
 * Backs the subset dialog. The constructor resolves the dialog, resource and dispatcher services
 * from the Unity container, fills the title and four button tooltips with localized text, and
 * wires the load and save commands. Localization runs again on every navigation to this view
 * model, before the base navigation handler fires, so the texts follow a language change. Both
 * commands only show an informational dialog.
 */
using BelveRio.Commanding;
using BelveRio.Infrastructure;
using BelveRio.MVVM;
using System.Windows.Input;
using Unity;

namespace BelveRio.ViewModels;

/// <summary>
/// View Model for subset dialog (FormSetSubset)
/// </summary>
public class SubsetDialogViewModel : ViewModelBase
{ 
    private readonly IDialogService _dialogService;
    private readonly IDispatcherHelper _dispatcher;  
    private readonly VelnoNia.IResourcesService _resourcesService;
  
    private string _addLevelButtonToolTip;
    private string _deleteLevelButtonToolTip;
    private string _loadSubsetButtonToolTip;
    private string _saveSubsetButtonToolTip;
    private string _title;

    /// <summary>
    /// Starts true, so the level buttons show until ShowLevelButtons is set to false.
    /// </summary>
    private bool _showLevelButtons = true;

    #region Constructor

    /// <summary>
    /// Constructor: Get needed services, set commands
    /// </summary> 
    public SubsetDialogViewModel(IUnityContainer container)
    {  
        _dialogService = container.Resolve<IDialogService>(); 
        _resourcesService = container.Resolve<VelnoNia.IResourcesService>();
        _dispatcher = container.Resolve<IDispatcherHelper>();

        // Must follow the three Resolve calls, because Localize uses both _dispatcher and
        // _resourcesService.
        Localize();

        LoadSubsetCommand = new RelayCommand(LoadSubsetCommandExecute);
        SaveSubsetCommand = new RelayCommand(SaveSubsetCommandExecute);

    }

    #endregion

    #region public Properties

    /// <summary>
    /// Each property setter goes through Set, which raises PropertyChanged only when the new value
    /// differs, so rerunning Localize with unchanged texts raises no events.
    /// </summary>
    public string AddLevelButtonToolTip
    {
        get => _addLevelButtonToolTip;
        set => Set(ref _addLevelButtonToolTip, value);
    }

    public string DeleteLevelButtonToolTip
    {
        get => _deleteLevelButtonToolTip;
        set => Set(ref _deleteLevelButtonToolTip, value);
    }

    public IDialogService DialogService => _dialogService;

    public string LoadSubsetButtonToolTip
    {
        get => _loadSubsetButtonToolTip;
        set => Set(ref _loadSubsetButtonToolTip, value);
    }

    public ICommand LoadSubsetCommand { get; private set; }

    public string SaveSubsetButtonToolTip
    {
        get => _saveSubsetButtonToolTip;
        set => Set(ref _saveSubsetButtonToolTip, value);
    }

    public ICommand SaveSubsetCommand { get; private set; }
    public bool ShowLevelButtons
    {
        get => _showLevelButtons;
        set => Set(ref _showLevelButtons, value);
    }

    public string Title
    {
        get => _title;
        set => Set(ref _title, value);
    }

    #endregion


    #region Methods Localization 

    /// <summary>
    /// Localize all texts and tooltips 
    /// </summary>
    public void Localize()
    {
        // The five assignments run inside the dispatcher helper's Run callback, so the change
        // notifications they raise come from wherever that helper executes the delegate.
        _dispatcher.Run(() =>
        {
            Title = _resourcesService.GetLocalized("Subset-Definition");

            SaveSubsetButtonToolTip = _resourcesService.GetLocalized("SaveNamedSubset");
            LoadSubsetButtonToolTip = _resourcesService.GetLocalized("OpenNamedSubset");
            DeleteLevelButtonToolTip = _resourcesService.GetLocalized("RemoveLevel");
            AddLevelButtonToolTip = _resourcesService.GetLocalized("AddLevel");
        });
    } 

    #endregion

    #region overrides

    /// <summary>
    /// Call if this ViewModel is displayed on activation (e.g. changing language)  
    /// </summary>
    public override void OnNavigatedTo(object param)
    {
        // Runs before the base call, so OnNavigatedToHandler subscribers already see the refreshed
        // texts.
        Localize();

        base.OnNavigatedTo(param);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Handle loading named subset (dummy)  
    /// </summary>
    private async void LoadSubsetCommandExecute()
    { 
        // RelayCommand takes a parameterless action, so this handler is async void and Execute
        // returns before the dialog is closed.
        await _dialogService.ShowInfoDialogAsync("Under construction", "OK", "Load Subset", 500, 300);
    }


    /// <summary>
    /// Handle saving named subset (dummy)  
    /// </summary>
    private async void SaveSubsetCommandExecute()
    { 
        await _dialogService.ShowInfoDialogAsync("Under construction", "OK", "Save Subset", 500, 300);
    }

    #endregion
}
