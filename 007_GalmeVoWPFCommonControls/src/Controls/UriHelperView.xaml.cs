/*
 * Forwards the port check box and URL combo box events to commands on the UriHelperViewModel held
 * in DataContext, passing the selected URL item on a selection change. Each handler does nothing
 * when the view model or its command is null.
 */
using BelveRio.CommonControls;
using BelveRio.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace GalmeVo.WPF.CommonControls.Controls
{
    /// <summary>
    /// Interaction logic for UriHelperView.xaml
    /// </summary>
    public partial class UriHelperView : UserControl, IUriHelperView
    {
        public UriHelperView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast gives null when DataContext is null, but throws if DataContext holds another
        /// type.
        /// </summary>
        public UriHelperViewModel ViewModel => (UriHelperViewModel)this.DataContext;

        private void CbPort_OnChecked(object sender, RoutedEventArgs e)
        {
            ViewModel?.CbPortCheckedCommand?.Execute(null);
        }

        private void CbPort_OnUnchecked(object sender, RoutedEventArgs e)
        {
            ViewModel?.CbPortUncheckedCommand?.Execute(null);
        }

        private void CbUrls_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel?.SelectedUrlChangedCommand?.Execute(CbUrls.SelectedItem);
        }
    }
}
