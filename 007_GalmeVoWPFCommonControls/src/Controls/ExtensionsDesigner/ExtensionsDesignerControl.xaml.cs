/*
 * Code-behind for the extensions designer: it forwards the GroupBar's newly selected content to
 * the view model's ReinitializePanel.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;

namespace GalmeVo.WPF.CommonControls.Controls.ExtensionsDesigner
{
    /// <summary>
    ///     Interaktionslogik für ExtensionsDesignerControl.xaml
    /// </summary>
    public partial class ExtensionsDesignerControl : UserControl
    {
        public ExtensionsDesignerControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Null when DataContext is not an ExtensionsDesignerViewModel, in which case the handler
        /// below throws.
        /// </summary>
        public ExtensionsDesignerViewModel ViewModel => this.DataContext as ExtensionsDesignerViewModel;

        private void GroupBar_OnSelectedObjectChanged(
            Object pmSender,
            RoutedEventArgs pmE)
        {
            this.ViewModel.ReinitializePanel(this.GroupBar.SelectedContent);
        }
    }
}
