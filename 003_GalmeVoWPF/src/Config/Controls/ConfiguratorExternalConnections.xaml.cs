/*
 * Shows and edits the list of external database connections kept in a view model, using the
 * control's DataContext for all state. The settings, init and navigation calls pass straight
 * through to that view model. Add and double-click open an OK/Cancel dialog around
 * ConfiguratorEditExternalConnection and block until it closes. On OK the edited entry goes back
 * to the view model and the grid is rebound. Dispose releases a handle once and ignores later
 * calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Config.Controls;
using GalmeVo.WPF.Wiring;
using BelveRio.Config.ViewModels;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using Syncfusion.UI.Xaml.Grid;
using CalvoVia.MetaInfos;
using BelveRio.CommonControls;
using Unity;

#nullable disable
namespace GalmeVo.WPF.Config.Controls;

public sealed partial class ConfiguratorExternalConnections : UserControl, IConfiguratorExternalConnections
{
    private IDialogService _dialogService;
    private StarHelper rtStarHelper;
    private bool rtDisposed;
    /// <summary>
    /// The handle is created over a zero pointer with ownership set, and it is released only by
    /// Dispose(true).
    /// </summary>
    private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

    public ConfiguratorExternalConnections()
    {
        InitializeComponent();
        _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
    }

    /// <summary>
    /// Every method that goes through ViewModel needs DataContext to be set to a
    /// ConfiguratorExternalConnectionsViewModel first. Any other type makes the cast throw.
    /// </summary>
    public ConfiguratorExternalConnectionsViewModel ViewModel => (ConfiguratorExternalConnectionsViewModel)DataContext;

    public void UpdateData(Action<StarGenSettings> afterUpdateAction)
    {
        ViewModel.UpdateData();
        afterUpdateAction(ViewModel.StarGenSettings);
    }
    
    public void UpdateDataTileControl()
    {
    }

    public void SetData(StarGenSettings starGenSettings)
    {
        ViewModel.SetStarGenSettings(starGenSettings);
    }

    public void SetStarHelper(StarHelper pmStarHelper)
    {
        rtStarHelper = pmStarHelper;
    }


    public void Init()
    {
        ViewModel.FillConfigurator();
    }

    /// <inheritdoc />
    public void OnNavigatedTo(object param)
    {
        ViewModel.OnNavigatedTo(param);
    }

    /// <inheritdoc />
    public void OnNavigatedFrom(object param)
    {
        ViewModel.OnNavigatedFrom(param);
    }

    public bool CheckUpdateData()
    {
        return true;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool pmDisposing)
    {
        // The rtDisposed flag makes a second Dispose call do nothing, so the handle is never
        // disposed twice.
        if (rtDisposed)
        {
            return;
        }

        if (pmDisposing)
        {
            rtHandle.Dispose();
        }

        rtDisposed = true;
    }

    private void BtnAddServerUrl_OnClick(object sender, RoutedEventArgs e)
    {
        EditExternalConnectionEntry(null);
    }

    private void EditExternalConnectionEntry(ExternalConnectionListEntry conn)
    {
        // The flag is true when adding a new entry, for example after the Add button passes null,
        // and false when an existing selected entry is being edited.
        var mode = conn == null;
        // An existing entry is passed in itself, so on OK the dialog's getter writes the edits
        // straight into that list object.
        var view = new ConfiguratorEditExternalConnection(rtStarHelper, "MsSql", conn ?? new ExternalConnectionListEntry());
        // GetResult blocks the calling thread until the dialog closes. The OK button stays
        // disabled while the view's CanExecute returns false.
        var result = _dialogService.ShowDialogWithResultAsync(new DialogPar()
        {
            Content = view,
            DialogType = DialogType.OkCancel,
            Height = 580,
            Width = 620,
            CanMaximize = false,
            CanResize = false,
            CanExecuteOkFunc = view.CanExecute
        }).ConfigureAwait(true).GetAwaiter().GetResult();

        if (result == DialogResult.Ok)
        {
            var newOne = view.ExternalConnection;
            if (newOne != null)
            {
                ViewModel.AddConnectionServerListEntry(newOne, mode);
                // Clearing ItemsSource before assigning it again forces the grid to re-read the
                // list after the view model changed it.
                DataGridConnectionServerList.ItemsSource = null;
                DataGridConnectionServerList.ItemsSource = ViewModel.ExternalConnectionList;
            }
        }
    }

    private void BtnRemoveServerUrl_OnClick(object sender, RoutedEventArgs e)
    {
        ViewModel.RemoveSelectedConnectionServerListEntry();
    }

    private void DataGridConnectionServerList_OnCellDoubleTapped(object sender, GridCellDoubleTappedEventArgs e)
    {
        // A double-click with nothing selected is ignored.
        if (ViewModel.SelectedExternalConnection != null)
        {
            EditExternalConnectionEntry(ViewModel.SelectedExternalConnection); 
        }
    }
}
