using System;
using System.Windows;
using System.Windows.Controls;
using BelveRio.CommonControls;
using BelveRio.ViewModels;

namespace GalmeVo.WPF.CommonControls.Controls
{
    /// <summary>
    /// Asks for the user name and password of a second database. The password box cannot be bound,
    /// so its text is handed to the view model on every change.
    /// </summary>
    public partial class AskCredentials : UserControl, IAskCredentials
    {
        public AskCredentials()
        {
            InitializeComponent();
            DataContextChanged += AskCredentials_DataContextChanged;
        }

        public AskCredentialsViewModel ViewModel => DataContext as AskCredentialsViewModel;

        /// <summary>
        /// The view model asks for the focus of a box when its value is missing.
        /// </summary>
        private void AskCredentials_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is AskCredentialsViewModel oldViewModel)
            {
                oldViewModel.UsernameBoxFocusHandler -= OnUsernameBoxFocus;
                oldViewModel.PasswordBoxFocusHandler -= OnPasswordBoxFocus;
            }

            if (e.NewValue is AskCredentialsViewModel newViewModel)
            {
                newViewModel.UsernameBoxFocusHandler += OnUsernameBoxFocus;
                newViewModel.PasswordBoxFocusHandler += OnPasswordBoxFocus;
                PasswordBox.Password = newViewModel.passwordBox;
            }
        }

        private void OnUsernameBoxFocus(object sender, EventArgs e)
        {
            UsernameBox.Focus();
        }

        private void OnPasswordBoxFocus(object sender, EventArgs e)
        {
            PasswordBox.Focus();
        }

        private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.passwordBox = PasswordBox.Password;
            }
        }
    }
}
