/*
 * Provides the view model for a custom window chrome, keeping border, margin and title sizes in
 * step with the window's maximized and docked state, and routing window-level keyboard shortcuts.
 * A WindowResizer built around the window reports dock changes and drag start and end; each report
 * refreshes the derived layout properties and re-queries the maximize and restore commands.
 * Maximize and restore share one toggle action and differ only in their CanExecute predicates,
 * which also record their answers in CanMaximizeWindow and CanRestoreWindow. Keys are caught in
 * the window's preview events and forwarded to the PresentationViewModel held by the window's
 * HomeWindowViewModel DataContext.
 */
using GalmeVo.WPF.CommonControls.Dialog;
using BelveRio.Commanding;
using BelveRio.MVVM;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalmeVo.WPF.ViewModels
{
    public class TopBarWindowViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Created from the same window in the constructor; its events are the only source of dock
        /// and move updates.
        /// </summary>
        private readonly WindowResizer _windowResizer;

        private Window _window;

        /// <summary>
        /// Written only by the WindowDockChanged handler; Borderless reads it to decide whether
        /// margins collapse.
        /// </summary>
        private WindowDockPosition _dockPosition;

        private bool _canMaximizeWindow;

        /// <summary>
        /// Stored inverted, so the default false means the back button starts enabled.
        /// </summary>
        private bool _navigateBackButtonDisabled;

        private bool _canRestoreWindow;

        /// <summary>
        /// Title bar height in device-independent units before the resize border is added, so 30
        /// becomes 34 when the window isn't maximized.
        /// </summary>
        private int _titleHeight = 30;

        /// <summary>
        /// The one-unit margin is only reported while the window isn't borderless; the getter
        /// returns a zero thickness otherwise.
        /// </summary>
        private Thickness _outerMarginSize = new Thickness(1);

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// The event lambdas use RestoreCommand and MaximizeCommand, which are assigned further
        /// down; the lambdas read them only when an event fires.
        /// </summary>
        public TopBarWindowViewModel(Window window)
        {
            _window = window;
            _windowResizer = new WindowResizer(_window);

            //listen to dock changes
            _windowResizer.WindowDockChanged += (dock) =>
            {
                // The new dock position must be stored before RaiseProperties, because Borderless
                // and OuterMarginSize read it when bindings refresh.
                _dockPosition = dock;

                //call raiseproperties and anything updated
                RaiseProperties();
                // Re-queries both predicates so the maximize and restore buttons match the new
                // dock state.
                RestoreCommand.RaiseCanExecuteChanged();
                MaximizeCommand.RaiseCanExecuteChanged();
            };

            //started to move events
            _windowResizer.WindowStartedMove += () => { BeingMoved = true; };

            //finished moving events
            _windowResizer.WindowFinishedMove += () =>
            {
                // BeingMoved has no change notification, so bindings don't see this reset.
                BeingMoved = false;

                // Example: with an undocked window whose Top equals a screen top of 0 and a margin
                // of 1, Top is set to -1, pulling the one-unit border above the screen edge.
                if (_dockPosition == WindowDockPosition.Undocked)
                {
                    //just in case the drag operation pushes the window slightly off
                    if (_window.Top == _windowResizer.CurrentScreenSize.Top)
                        _window.Top = -OuterMarginSize.Top;
                }

                RestoreCommand.RaiseCanExecuteChanged();
                MaximizeCommand.RaiseCanExecuteChanged();
            };

            //Commands
            CloseCommand = new RelayCommand(CloseCommandExecute);
            // Both commands run the same toggle; only the CanExecute predicate tells them apart.
            MaximizeCommand = new RelayCommand(MaximizeOrRestoreCommandExecute, CanMaximize);
            RestoreCommand = new RelayCommand(MaximizeOrRestoreCommandExecute, CanRestore);
            MinimizeCommand = new RelayCommand(MinimizeCommandExecute);

            // Preview events tunnel from the window down, so these shortcuts are seen before the
            // focused control handles the key.
            _window.PreviewKeyUp += _window_PreviewKeyUp;
            _window.PreviewKeyDown += _window_PreviewKeyDown;
        }

        /// <summary>
        /// F5 reloads the current page only while the presentation isn't in EditDesigner mode; in
        /// that mode the key is left unhandled. F11 toggles maximize through the maximize command.
        /// </summary>
        private void _window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F5)
            {
                var homeWindowViewModel = _window.DataContext as HomeWindowViewModel;
                if (homeWindowViewModel != null)
                {
                    var presentationViewModel = homeWindowViewModel.ContentViewModel as PresentationViewModel;
                    if (presentationViewModel != null && presentationViewModel.DashboardDesignerMode != VelnoNia.PresInterfaces.EDesignerMode.EditDesigner)
                    {
                        presentationViewModel.ReloadPage();
                        e.Handled = true;
                    }


                }
            }
            else if (e.Key == Key.F11 )
            {
                MaximizeCommand?.Execute(null);
                // Marked handled even if the command does nothing.
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Each shortcut walks DataContext to HomeWindowViewModel to PresentationViewModel and
        /// stops silently when either cast fails. Most branches create the designer view model
        /// first if it is missing, then run one of its commands.
        /// </summary>
        private void _window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // With Alt held WPF reports Key.System and puts the real key in SystemKey, so this
            // matches Alt+F4.
            if (e.Key == Key.System && e.SystemKey == Key.F4)
            {
                CloseCommand?.Execute(null);
                // Marking Alt+F4 handled routes closing through CloseCommand, so OnWindowClose and
                // ClearCheckout run instead of a plain close.
                e.Handled = true;
                return;
            }
            else if (e.Key == Key.S && Keyboard.Modifiers == ModifierKeys.Control)  // strg + s to save desiger changes
            {
                var homeWindowViewModel = _window.DataContext as HomeWindowViewModel;
                if (homeWindowViewModel != null)
                {
                    var presentationViewModel = homeWindowViewModel.ContentViewModel as PresentationViewModel;
                    if (presentationViewModel != null)
                    {
                        // The designer view model is created lazily so the command dereference
                        // below has an object to work on.
                        if (presentationViewModel.DashboardDesignerViewModel == null)
                        {
                            presentationViewModel.CreateDashboardDesignerViewModel();
                        }
                        // The mode check here and for undo and redo reads the presentation's mode;
                        // when it isn't EditDesigner the key stays unhandled and reaches the
                        // focused control.
                        if (presentationViewModel != null && presentationViewModel.DashboardDesignerMode == VelnoNia.PresInterfaces.EDesignerMode.EditDesigner)
                        {
                            presentationViewModel.DashboardDesignerViewModel.SaveChangesNoCheckinCommand?.Execute(null);
                            e.Handled = true;
                            return;
                        }
                    }


                }
            }
            else if (e.Key == Key.Z && Keyboard.Modifiers == ModifierKeys.Control)  // strg + z to undo desiger changes
            {
                var homeWindowViewModel = _window.DataContext as HomeWindowViewModel;
                if (homeWindowViewModel != null)
                {
                    var presentationViewModel = homeWindowViewModel.ContentViewModel as PresentationViewModel;
                    if (presentationViewModel != null)
                    {
                        if (presentationViewModel.DashboardDesignerViewModel == null)
                        {
                            presentationViewModel.CreateDashboardDesignerViewModel();
                        }
                        // Ctrl+Z only runs the designer's undo in EditDesigner mode.
                        if (presentationViewModel.DashboardDesignerMode == VelnoNia.PresInterfaces.EDesignerMode.EditDesigner)
                        {
                            presentationViewModel.DashboardDesignerViewModel.UndoCommand?.Execute(null);
                            e.Handled = true;
                            return;
                        }
                    }
                }
            }
            else if (e.Key == Key.R && Keyboard.Modifiers == ModifierKeys.Control)  // strg + r to redo desiger changes
            {
                var homeWindowViewModel = _window.DataContext as HomeWindowViewModel;
                if (homeWindowViewModel != null)
                {
                    var presentationViewModel = homeWindowViewModel.ContentViewModel as PresentationViewModel;
                    if (presentationViewModel != null)
                    {
                        if (presentationViewModel.DashboardDesignerViewModel == null)
                        {
                            presentationViewModel.CreateDashboardDesignerViewModel();
                        }
                        // Ctrl+R only runs the designer's redo in EditDesigner mode.
                        if (presentationViewModel.DashboardDesignerMode == VelnoNia.PresInterfaces.EDesignerMode.EditDesigner)
                        {
                            presentationViewModel.DashboardDesignerViewModel.RedoCommand?.Execute(null);
                            e.Handled = true;
                            return;
                        }
                    }
                }
            }
            else if (e.Key == Key.Escape) // to esc paint
            {
                // designer
                var homeWindowViewModel = _window.DataContext as HomeWindowViewModel;
                if (homeWindowViewModel != null)
                {
                    var presentationViewModel = homeWindowViewModel.ContentViewModel as PresentationViewModel;
                    if (presentationViewModel != null)
                    {
                        if (presentationViewModel.DashboardDesignerViewModel == null)
                        {
                            presentationViewModel.CreateDashboardDesignerViewModel();
                        }
                        if (presentationViewModel.DashboardDesignerViewModel != null)
                        {
                            // Unlike the save, undo and redo branches, Escape reads the mode from
                            // the designer view model itself. In edit mode it clears the
                            // selection; otherwise it toggles the designer toolbar.
                            if (presentationViewModel.DashboardDesignerViewModel.DashboardDesignerMode == VelnoNia.PresInterfaces.EDesignerMode.EditDesigner)
                            {
                                presentationViewModel.DashboardDesignerViewModel.ClearSelectionCommand?.Execute(null);
                                e.Handled = true;
                                return;
                            }
                            else
                            {
                                presentationViewModel.DashboardDesignerViewModel.ToggleDesignerModeCommand?.
                                    ExecuteToggleDesignerToolbar(null);
                                e.Handled = true;
                                return;

                            }
                        }
                    }
                }
            }
            else if (e.Key == Key.OemOpenBrackets) // to toggle designer on-off
            {
                // designer
                var homeWindowViewModel = _window.DataContext as HomeWindowViewModel;
                if (homeWindowViewModel != null)
                {
                    var presentationViewModel = homeWindowViewModel.ContentViewModel as PresentationViewModel;
                    if (presentationViewModel != null)
                    {
                        if (presentationViewModel.DashboardDesignerViewModel == null)
                        {
                            presentationViewModel.CreateDashboardDesignerViewModel();
                        }
                        if (presentationViewModel.DashboardDesignerViewModel != null)
                        {
                            // The '[' key toggles designer mode whatever the current mode is.
                            presentationViewModel.DashboardDesignerViewModel.ToggleDesignerModeCommand?.Execute(null);
                            e.Handled = true;
                            return;
                        }
                    }
                }

            }
            else if (e.Key == Key.B && Keyboard.Modifiers == ModifierKeys.Control)
            {
                var homeWindowViewModel = _window.DataContext as HomeWindowViewModel;
                if (homeWindowViewModel != null)
                {
                    var presentationViewModel = homeWindowViewModel.ContentViewModel as PresentationViewModel;
                    if (presentationViewModel != null)
                    {
                        if (presentationViewModel.DashboardDesignerViewModel == null)
                        {
                            presentationViewModel.CreateDashboardDesignerViewModel();
                        }
                        if (presentationViewModel.DashboardDesignerViewModel != null)
                        {
                            // Ctrl+B runs the designer's privacy command whenever a designer view
                            // model exists.
                            presentationViewModel.DashboardDesignerViewModel.RunPrivacyCommand?.Execute(null);
                            e.Handled = true;
                            return;
                        }
                    }
                }
            }
        }


        #endregion Public Constructors

        #region Public Properties

        public ICommand CloseCommand { get; private set; }

        public RelayCommand MaximizeCommand { get; private set; }

        public RelayCommand RestoreCommand { get; private set; }

        public ICommand MinimizeCommand { get; private set; }

        /// <summary>
        /// The setter always stores the value, but while Borderless the getter keeps returning a
        /// zero thickness.
        /// </summary>
        public Thickness OuterMarginSize
        {
            // If it is maximized or docked, no border
            get => Borderless ? new Thickness() : _outerMarginSize;
            set => Set(ref _outerMarginSize, value);
        }

        /// <summary>
        /// True when maximized or docked to any position other than Undocked.
        /// </summary>
        public bool Borderless => (_window.WindowState == WindowState.Maximized || _dockPosition != WindowDockPosition.Undocked);

        /// <summary>
        /// Four units of grab area for resizing, removed when maximized.
        /// </summary>
        public int ResizeBorder => _window.WindowState == WindowState.Maximized ? 0 : 4;

        /// <summary>
        /// Example: undocked and normal gives 1+4 = 5 per side; docked but not maximized gives 0+4
        /// = 4; maximized gives 0+0 = 0.
        /// </summary>
        public Thickness ResizeBorderThickness => new Thickness(OuterMarginSize.Left + ResizeBorder, OuterMarginSize.Top + ResizeBorder, OuterMarginSize.Right + ResizeBorder, OuterMarginSize.Bottom + ResizeBorder);

        public int TitleHeight
        {
            get { return _titleHeight; }
            set
            {
                Set(ref _titleHeight, value);
            }
        }
        /// <summary>
        /// Setting TitleHeight raises only its own change; this derived value is refreshed by
        /// RaiseProperties.
        /// </summary>
        public GridLength TitleHeightGridLength => new GridLength(TitleHeight + ResizeBorder);

        public bool BeingMoved { get; set; }

        /// <summary>
        /// Reads and writes the inverted field, so setting true stores false.
        /// </summary>
        public bool NavigateBackButtonEnabled { get { return !_navigateBackButtonDisabled; } set { Set(ref _navigateBackButtonDisabled, !value); } }

        /// <summary>
        /// Also written as a side effect each time the maximize predicate is evaluated.
        /// </summary>
        public bool CanMaximizeWindow { get { return _canMaximizeWindow; } set { Set(ref _canMaximizeWindow, value); } }
        public bool CanRestoreWindow { get { return _canRestoreWindow; } set { Set(ref _canRestoreWindow, value); } }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Override to veto closing; the default allows it. CloseCommandExecute awaits the result
        /// before doing anything.
        /// </summary>
        public virtual Task<bool> OnWindowClose()
        {
            return Task.FromResult(true);
        }

        #endregion Public Methods

        #region Commands

        private void MinimizeCommandExecute()
        {
            _window.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// async void, so exceptions from OnWindowClose or ClearCheckout aren't returned to the
        /// command. When closing is allowed, the presentation's checkout is cleared before the
        /// window closes.
        /// </summary>
        private async void CloseCommandExecute()
        {
            bool closeWindow = await OnWindowClose();

            if (closeWindow)
            {
                var homeWindowViewModel = _window.DataContext as HomeWindowViewModel;
                if (homeWindowViewModel != null)
                {
                    var presentationViewModel = homeWindowViewModel.ContentViewModel as PresentationViewModel;
                    if (presentationViewModel != null)
                    {
                        presentationViewModel.ClearCheckout();
                    }
                }

                _window.Close();
            }
        }

        private void MaximizeOrRestoreCommandExecute()
        {
            // XOR with Maximized flips the state: Normal (0) becomes Maximized (2), and Maximized
            // (2) becomes Normal (0).
            _window.WindowState ^= WindowState.Maximized;
            // Borderless, ResizeBorder and the derived thicknesses all depend on WindowState, so
            // bindings must refresh after the flip.
            RaiseProperties();
            RestoreCommand.RaiseCanExecuteChanged();
            MaximizeCommand.RaiseCanExecuteChanged();
        }

        // if maximize can execute
        private bool CanMaximize() => CanMaximizeWindow = _window.WindowState != WindowState.Maximized;

        /// <summary>
        /// True whenever the window isn't Normal. Like CanMaximize it stores its answer in a
        /// bindable property, so maximized gives CanMaximizeWindow false and CanRestoreWindow true.
        /// </summary>
        private bool CanRestore() => CanRestoreWindow = _window.WindowState != WindowState.Normal;

        #endregion Commands

        #region Window Event Handlers
        /// <summary>
        /// Raises change notifications for every computed chrome property that depends on
        /// WindowState or _dockPosition; each of them is computed, not stored, so raising is the
        /// only way bindings see new values.
        /// </summary>
        private void RaiseProperties()
        {
            OnPropertyChanged(nameof(Borderless));
            OnPropertyChanged(nameof(ResizeBorderThickness));

            OnPropertyChanged(nameof(OuterMarginSize));
            OnPropertyChanged(nameof(ResizeBorder));
            OnPropertyChanged(nameof(TitleHeightGridLength));
        }
        #endregion
    }
}
