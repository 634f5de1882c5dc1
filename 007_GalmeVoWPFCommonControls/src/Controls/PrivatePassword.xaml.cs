/*
 * Bridges three password boxes and a PrivatePasswordViewModel found in DataContext. Each
 * PasswordChanged handler copies its box's text into the matching view-model field, and the view
 * model's three focus events call Focus on the matching box. The focus subscriptions follow
 * DataContext, moving from the old view model to the new one whenever it changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BelveRio.CommonControls;
using BelveRio.ViewModels;

namespace GalmeVo.WPF.CommonControls.Controls
{
    /// <summary>
    /// Asks for the old private password and the new one twice. The password boxes cannot be
    /// bound, so their texts are handed to the view model on every change.
    /// </summary>
    public partial class PrivatePassword : UserControl, IPrivatePasswordControl
    {
        public PrivatePassword()
        {
            InitializeComponent();
            // Subscribing in the constructor lets a view model that is set or inherited later
            // still be wired up.
            DataContextChanged += PrivatePassword_DataContextChanged;
        }

        /// <summary>
        /// Yields null when DataContext is missing or of another type, and the change handlers then
        /// skip the copy.
        /// </summary>
        public PrivatePasswordViewModel ViewModel => DataContext as PrivatePasswordViewModel;

        /// <summary>
        /// The view model asks for the focus of a box when its value is missing or wrong.
        /// </summary>
        private void PrivatePassword_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is PrivatePasswordViewModel oldViewModel)
            {
                // Unhooking the old view model stops it from moving focus in this control after
                // DataContext has changed.
                oldViewModel.PasswordBoxOldFocusHandler -= OnPasswordBoxOldFocus;
                oldViewModel.PasswordBoxNewFocusHandler -= OnPasswordBoxNewFocus;
                oldViewModel.PasswordBoxRepeatFocusHandler -= OnPasswordBoxRepeatFocus;
            }

            if (e.NewValue is PrivatePasswordViewModel newViewModel)
            {
                newViewModel.PasswordBoxOldFocusHandler += OnPasswordBoxOldFocus;
                newViewModel.PasswordBoxNewFocusHandler += OnPasswordBoxNewFocus;
                newViewModel.PasswordBoxRepeatFocusHandler += OnPasswordBoxRepeatFocus;
            }
        }

        private void OnPasswordBoxOldFocus(object sender, EventArgs e)
        {
            PasswordBoxOld.Focus();
        }

        private void OnPasswordBoxNewFocus(object sender, EventArgs e)
        {
            PasswordBoxNew.Focus();
        }

        private void OnPasswordBoxRepeatFocus(object sender, EventArgs e)
        {
            PasswordBoxRepeat.Focus();
        }

        private void PasswordBoxOld_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // Text typed while no view model is attached is not kept, so a view model attached
            // later gets nothing from this box until its password changes again.
            if (ViewModel != null)
            {
                ViewModel.passwordBoxOld = PasswordBoxOld.Password;
            }
        }

        private void PasswordBoxNew_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.passwordBoxNew = PasswordBoxNew.Password;
            }
        }

        private void PasswordBoxRepeat_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.passwordBoxRepeat = PasswordBoxRepeat.Password;
            }
        }
    }
}
