/*
 * Window that hosts dialog content. Assigning ViewModel also sets DataContext, so the XAML
 * bindings read from the DialogWindowViewModel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace GalmeVo.WPF.CommonControls.Dialog
{
    public partial class DialogWindow : Window
    {
        private DialogWindowViewModel _viewModel;

        public DialogWindow()
        {
            InitializeComponent();
        }

        public DialogWindow(int width, int height)
        {
            InitializeComponent();

            Height = height;
            Width = width;
        }

        public DialogWindowViewModel ViewModel
        {
            get { return _viewModel; }
            set
            {
                _viewModel = value;
                this.DataContext = _viewModel;
            }
        }

        /// <summary>
        /// After closing, removes the first KeyBinding for Enter from InputBindings, if there is
        /// one.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            var keyBinding = InputBindings.OfType<KeyBinding>().FirstOrDefault(kb => kb.Key == Key.Enter);
            if (keyBinding != null)
            {
                InputBindings.Remove(keyBinding);
            }
        }
    }
}
