/*
 * Code-behind for a login connection control that takes its view model from DataContext, gives it
 * the hosting window, and closes that window when the view model raises its exit event.
 */
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.ViewModels;
using VelnoNia.CtrlInterfaces;

namespace GalmeVo.WPF.Windowses
{
    /// <summary>
    /// LoginConnectionManager.xaml
    /// </summary>
    public partial class LoginConnectionManager : UserControl, ILoginConnectionManager
    {
        private LoginConnectionManagerViewModel _viewModel;

        public LoginConnectionManager()
        {
            InitializeComponent();
        }

        public LoginConnectionManagerViewModel ViewModel
        {
            get
            {

                // The first read casts DataContext and caches it; later DataContext changes are
                // ignored. Removing the handler before adding it keeps one subscription.
                if (_viewModel == null)
                {
                    _viewModel = (LoginConnectionManagerViewModel)DataContext;
                    _viewModel.OnExitPressed -= ViewModelOnOnExitPressed;
                    _viewModel.OnExitPressed += ViewModelOnOnExitPressed;
                }
                return _viewModel;
            }
        }

        /// <summary>
        /// Does nothing unless the control sits directly in a Window.
        /// </summary>
        private void ViewModelOnOnExitPressed()
        {
            (this.Parent as Window)?.Close();
        }

        private void LoginConnectionManager_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The first read of ViewModel here caches it and subscribes the exit handler.
            this.DataContext = ViewModel;
            ViewModel.Parent = this.Parent as Window;
        }
    }
}
