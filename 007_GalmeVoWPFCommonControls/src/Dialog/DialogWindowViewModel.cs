/*
 * View model for DialogWindow. It holds button texts, visibility and default flags, the result
 * value, and the chrome sizes that XAML bindings read. The constructor wires a WindowResizer to
 * track docking and moves, and creates the button and window commands. It also hooks Ctrl+C when
 * the content is a TextBlock and neither a secondary nor a cancel button was requested. Each
 * button command sets DialogResult before closing the window, so DialogResult holds the answer
 * once the window has closed. OK can be gated by a can-execute function and by a validation
 * function that keeps the window open when it returns false.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalmeVo.WPF.CommonControls.Dialog;
using GalmeVo.WPF.CommonControls.Helpers;
using BelveRio.Commanding;
using BelveRio.Infrastructure;
using BelveRio.MVVM;
using VelnoNia;
using PrinoVia.Helpers;
using Syncfusion.SfSkinManager;
using Syncfusion.UI.Xaml.Utility;
using Unity;

namespace GalmeVo.WPF.CommonControls.Dialog
{
    public class DialogWindowViewModel : ViewModelBase, IDisposable
    {
        private readonly WindowResizer _windowResizer;
        private readonly IResourcesService _resourcesService;
        private bool _cancelButtonVisible;

        private bool _canMaximizeWindow;
        private bool _canRestoreWindow;
        private string _cancelButtonText = "cancel";
        private Control _content;
        /// <summary>
        /// Starts as Cancel, so a window closed without a button reports Cancel unless
        /// CancelButtonResult was assigned.
        /// </summary>
        private DialogResult _dialogResult = DialogResult.Cancel;
        private DialogResult _cancelButtonResult = DialogResult.Cancel;
        private bool _dialogButtonsVisible;
        private WindowDockPosition _dockPosition;
        private string _okButtonText = "ok";
        private string _secondaryButtonText = "";
        private bool _secondaryButtonVisible;
        /// <summary>
        /// This 1-unit margin is used while undocked; OuterMarginSize returns 6 instead while the
        /// window is borderless.
        /// </summary>
        private Thickness _outerMarginSize = new Thickness(1);
        private bool _maximizeDisabled;
        private string _title = string.Empty;
        /// <summary>
        /// _titleHeightClipboard is read only when the clipboard button is off and a Title is set.
        /// The TitleHeight setter changes _titleHeight only.
        /// </summary>
        private int _titleHeight = 25;
        private int _titleHeightClipboard = 25;
        private Window _window;
        /// <summary>
        /// These are optional callbacks from the caller. CanExecuteOkFunc enables or disables OK,
        /// and Validate4OK runs on each OK click and must return true for the window to close.
        /// </summary>
        private Func<bool> CanExecuteOkFunc;
        private Func<bool> Validate4OK;
        private bool errorIconVisible = false;
        private bool infoIconVisible = false;
        private bool questionIconVisible = false;
        private bool clipboardVisible = false;
        private string _clipboardIcon = "\uF0E3";
        /// <summary>
        /// Localized once at construction; ClipboardCommandExecute replaces it with the copied
        /// message.
        /// </summary>
        private string _clipboardTooltip = Localization.ResourceExtensions.GetLocalized("Clipboard");
        /// <summary>
        /// Cancel is the default button unless a factory sets OkButtonIsDefault and
        /// IsCancelDefault.
        /// </summary>
        private bool isCancelDefault = true;
        private bool okButtonIsDefault = false;
        private int okButtonColumnSpan = 1;
        /// <summary>
        /// IResourcesService is resolved from CommonControlsStaticInstances.Container, so that
        /// container must be configured before any dialog view model is created.
        /// </summary>
        public DialogWindowViewModel(Window window, bool dialogButtonsVisible = true, bool secondaryButtonVisible = false,
            bool cancelButtonVisible = true, Func<bool> canExecuteOkFunc = null, bool disableMaximizing = false, Func<bool> validate4ok = null)
        {
            _resourcesService = CommonControlsStaticInstances.Container.Resolve<IResourcesService>();
            _window = window;
            CanExecuteOkFunc = canExecuteOkFunc;
            Validate4OK = validate4ok;
            _windowResizer = new WindowResizer(_window);
            // A dock change stores the new position before raising the chrome properties, because
            // Borderless reads _dockPosition.
            _windowResizer.WindowDockChanged += dock =>
            {
                _dockPosition = dock;

                // Fire off events for all properties that are affected by a resize
                WindowResized();
            };

            _windowResizer.WindowStartedMove += () => BeingMoved = true;
            _windowResizer.WindowFinishedMove += () =>
            {
                BeingMoved = false;

                // Because the window was physically moved to the
                // top of the screen, we'll need to move it down
                // and virtually move it to the top via the
                // OuterMarginSize
                if (_dockPosition == WindowDockPosition.Undocked)
                {
                    if (_window.Top == _windowResizer.CurrentScreenSize.Top)
                        _window.Top = -OuterMarginSize.Top;
                }
            };
            DialogButtonsVisible = dialogButtonsVisible;
            CancelButtonVisible = !cancelButtonVisible;
            SecondaryButtonVisible = !secondaryButtonVisible;
            MaximizeDisabled = disableMaximizing;
            // OK uses CanOkCommandExecute as its can-execute check. Maximize and restore use
            // CanMaximize and CanRestore, which also update the CanMaximizeWindow and
            // CanRestoreWindow flags.
            OkCommand = new BaseCommand(OkCommandExecute, CanOkCommandExecute);
            SecondaryCommand = new BaseCommand(SecondaryCommandExecute);
            CancelCommand = new BaseCommand(CancelCommandExecute);
            CloseCommand = new BaseCommand(CloseCommandExecute);
            HelpCommand = new RelayCommand(HelpCommandExecute);
            MaximizeCommand = new RelayCommand( MaximizeOrRestoreCommandExecute, CanMaximize);
            RestoreCommand = new RelayCommand(MaximizeOrRestoreCommandExecute, CanRestore);
            MinimizeCommand = new RelayCommand(MinimizeCommandExecute);
            ClipboardCommand = new RelayCommand(ClipboardCommandExecute);
            // This check uses the constructor arguments, not the properties set above. The
            // TextBlock test succeeds only if a TextBlock was already placed in the window, as
            // DialogHelper does for string content, and only then is Ctrl+C hooked.
            clipboardVisible = _window.Content is TextBlock && secondaryButtonVisible == false && cancelButtonVisible == false;
            if (clipboardVisible)
            {
                _window.PreviewKeyDown += Window_PreviewKeyDown;
            }
        }

        /// <summary>
        /// Runs on the tunnelling preview event, so it fires before focused child controls see the
        /// key, and marking it handled stops them acting on it. The modifier test also passes when
        /// Shift or Alt are held along with Ctrl.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && e.Key == Key.C)
            {
                var win = sender as DialogWindow;
                if (win != null)
                {
                    var textBlock = win.Content as TextBlock;
                    if (textBlock != null)
                    {
                        Clipboard.SetText(textBlock.Text);
                        e.Handled = true;
                    }
                }
            }
        }

        public bool BeingMoved { get; set; }

        /// <summary>
        /// True when the window is maximized or docked to a screen edge; OuterMarginSize and
        /// ResizeBorderThickness depend on it.
        /// </summary>
        public bool Borderless
        {
            get { return _window.WindowState == WindowState.Maximized || _dockPosition != WindowDockPosition.Undocked; }
        }

        public bool CancelButtonVisible
        {
            get { return _cancelButtonVisible; }
            set { Set(ref _cancelButtonVisible, value); }
        }

        public ICommand CancelCommand { get; private set; }

        public string CancelCommandText
        {
            get { return _cancelButtonText; }
            set { Set(ref _cancelButtonText, value); }
        }

        public bool CanMaximizeWindow
        {
            get { return _canMaximizeWindow; }
            set { Set(ref _canMaximizeWindow, value); }
        }

        public bool CanRestoreWindow
        {
            get { return _canRestoreWindow; }
            set { Set(ref _canRestoreWindow, value); }
        }

        public ICommand CloseCommand { get; private set; }

        public Control Content
        {
            get { return _content; }
            set { Set(ref _content, value); }
        }

        public bool DialogButtonsVisible
        {
            get { return _dialogButtonsVisible; }
            set { Set(ref _dialogButtonsVisible, value); }
        }

        public bool ErrorIconVisible
        {
            get { return errorIconVisible; }
            set { Set(ref errorIconVisible, value); }
        }

        public bool InfoIconVisible
        {
            get { return infoIconVisible; }
            set { Set(ref infoIconVisible, value); }
        }

        public bool QuestionIconVisible
        {
            get { return questionIconVisible; }
            set { Set(ref questionIconVisible, value); }
        }

        public bool ClipboardVisible
        {
            get { return clipboardVisible; }
            set { Set(ref clipboardVisible, value); }
        }

    
        /// <summary>
        /// Written only by the button commands and by the CancelButtonResult setter, and it raises
        /// PropertyChanged.
        /// </summary>
        public DialogResult DialogResult
        {
            get { return _dialogResult; }
            private set { Set(ref _dialogResult, value); }
        }

        /// <summary>
        /// What the cancel button, and closing the window without a button, answer; DialogHelper
        /// takes it from DialogPar.CancelButtonResult.
        /// </summary>
        public DialogResult CancelButtonResult
        {
            get { return _cancelButtonResult; }
            set { _cancelButtonResult = value; DialogResult = value; }
        }

        /// <summary>
        /// What the secondary button answers; DialogHelper takes it from DialogPar.SecondaryButtonResult.
        /// </summary>
        public DialogResult SecondaryButtonResult { get; set; } = DialogResult.Secondary;

        public int? Height { get; set; }

        public ICommand HelpCommand { get; private set; }
        public RelayCommand MaximizeCommand { get; private set; }

        public ICommand MinimizeCommand { get; private set; }
        public ICommand ClipboardCommand { get; private set; }

        public ICommand OkCommand { get; private set; }

        public string OkCommandText
        {
            get { return _okButtonText; }
            set { Set(ref _okButtonText, value); }
        }
        public bool OkButtonIsDefault
        {
            get { return okButtonIsDefault; }
            set { Set(ref okButtonIsDefault, value); }
        }
        public bool IsCancelDefault
        {
            get { return isCancelDefault; }
            set { Set(ref isCancelDefault, value); }
        }
        public int OkButtonColumnSpan
        {
            get { return okButtonColumnSpan; }
            set { Set(ref okButtonColumnSpan, value); }
        }


        public bool SecondaryButtonVisible
        {
            get { return _secondaryButtonVisible; }
            set { Set(ref _secondaryButtonVisible, value); }
        }

        public ICommand SecondaryCommand { get; private set; }

        public string SecondaryCommandText
        {
            get { return _secondaryButtonText; }
            set { Set(ref _secondaryButtonText, value); }
        }

        /// <summary>
        ///     The size of the resize border around the window
        /// </summary>
        public int ResizeBorder
        {
            // The resize border is 4 units normally and 0 when maximized.
            get { return _window.WindowState == WindowState.Maximized ? 0 : 4; }
        }

        /// <summary>
        ///     The margin around the window to allow for a drop shadow
        /// </summary>
        public Thickness OuterMarginSize
        {
            // If it is maximized or docked, no border needed.
            get { return Borderless ? new Thickness(6) : _outerMarginSize; }
            set { Set(ref _outerMarginSize, value); }
        }

        /// <summary>
        ///     The Thickness for the resize border
        /// </summary>
        public Thickness ResizeBorderThickness
        {
            get
            {
                // Examples: undocked and normal gives 1 + 4 = 5 on each side, maximized gives 6 +
                // 0 = 6, and docked but not maximized gives 6 + 4 = 10.
                return new Thickness(OuterMarginSize.Left + ResizeBorder, OuterMarginSize.Top + ResizeBorder,
                    OuterMarginSize.Right + ResizeBorder, OuterMarginSize.Bottom + ResizeBorder);
            }
        }

        public RelayCommand RestoreCommand { get; private set; }

        public bool MaximizeDisabled
        {
            get { return _maximizeDisabled; }
            set { Set(ref _maximizeDisabled, value); }
        }

        public string Title
        {
            get { return _title; }
            set { Set(ref _title, value); }
        }

        public int TitleHeight
        {
            get
            {
                // With the clipboard button shown, the title row keeps _titleHeight (25 by
                // default) even without a Title. Otherwise it uses _titleHeightClipboard (25) when
                // Title is non-empty, and collapses to 0 when Title is empty.
                if (clipboardVisible)
                {
                    if (!string.IsNullOrEmpty(Title))
                        return _titleHeight;
                    return _titleHeight;
                }
                else
                {
                    if (!string.IsNullOrEmpty(Title))
                        return _titleHeightClipboard;
                    return 0;
                }

            }
            // The setter writes _titleHeight only, so it affects the result only while
            // clipboardVisible is true.
            set { Set(ref _titleHeight, value); }
        }

        /// <summary>
        ///     The height of the title bar / caption of the window
        /// </summary>
        public GridLength TitleHeightGridLength
        {
            // Examples: with a title in the normal state, 25 + 4 = 29; maximized, 25 + 0 = 25;
            // with no title and no clipboard button, 0 + 4 = 4.
            get { return new GridLength(TitleHeight + ResizeBorder); }
        }

        public int? Width { get; set; }


        /// <summary>
        /// Each button stores its result before calling Close, so the value is already set when
        /// close handlers run.
        /// </summary>
        private void CancelCommandExecute(object pmObj)
        {
            DialogResult = CancelButtonResult;
            _window.Close();
        }

        private void SecondaryCommandExecute(object pmObj)
        {
            DialogResult = SecondaryButtonResult;
            _window.Close();
        }
        /// <summary>
        /// The assignment to CanMaximizeWindow is a side effect, so the bound flag updates each
        /// time WPF re-queries this command.
        /// </summary>
        private bool CanMaximize()
        {
            return CanMaximizeWindow = _window.WindowState != WindowState.Maximized;
        }

        private bool CanOkCommandExecute(object pmObj)
        {
            return CanExecuteOkFunc == null || CanExecuteOkFunc();
        }

        /// <summary>
        /// Restore is available in any state other than Normal, including Minimized.
        /// </summary>
        private bool CanRestore()
        {
            return CanRestoreWindow = _window.WindowState != WindowState.Normal;
        }

        /// <summary>
        /// Closes without touching DialogResult, so it reports whatever CancelButtonResult last
        /// set, or Cancel if it was never set.
        /// </summary>
        private void CloseCommandExecute(object pmObj)
        {
            _window.Close();
        }

        /// <summary>
        /// Opens the localized HelpUrl through the shell with the system's default handler. Any
        /// exception is logged and not rethrown, and the dialog stays open.
        /// </summary>
        private void HelpCommandExecute()
        {
            try
            {
                var url = _resourcesService.GetLocalized("HelpUrl");
                Process.Start(new ProcessStartInfo() { UseShellExecute = true, FileName = url });
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }


        /// <summary>
        /// Copies the text with copy true, then swaps the icon glyph and tooltip to show that it
        /// was copied; the icon is never switched back here. Any exception is swallowed, and since
        /// the clipboard calls come first, a failure leaves the icon and tooltip unchanged.
        /// </summary>
        private void ClipboardCommandExecute()
        {
            try
            {
                var textBlock = this._window.Content as TextBlock;
                if (textBlock != null)
                {
                    Clipboard.Clear();
                    Clipboard.SetDataObject(textBlock.Text, true);
                    ClipboardIcon = "\uE73E";
                    ClipboardTT = Localization.ResourceExtensions.GetLocalized("ClipboardCopied");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when the value actually changes; ClipboardTT follows the
        /// same pattern.
        /// </summary>
        public string ClipboardIcon
        {
            get { return _clipboardIcon; }
            set
            {
                if (_clipboardIcon != value)
                {
                    _clipboardIcon = value;
                    this.OnPropertyChanged("ClipboardIcon");
                }
            }
        }
        public string ClipboardTT
        {
            get { return _clipboardTooltip; }
            set
            {
                if (_clipboardTooltip != value)
                {
                    _clipboardTooltip = value;
                    this.OnPropertyChanged("ClipboardTT");
                }
            }
        }


        /// <summary>
        /// XOR with Maximized flips Normal (0) to Maximized (2) and back. Both can-execute notices
        /// are then raised so the maximize and restore buttons swap availability.
        /// </summary>
        private void MaximizeOrRestoreCommandExecute()
        {
            _window.WindowState ^= WindowState.Maximized;
            RestoreCommand.RaiseCanExecuteChanged();
            MaximizeCommand.RaiseCanExecuteChanged();
        }
        private void MinimizeCommandExecute()
        {
            _window.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// With Validate4OK present, OK closes only when it returns true, and otherwise leaves the
        /// window open with DialogResult unchanged. Without it, OK always closes with Ok. The
        /// validator runs once per click.
        /// </summary>
        private void OkCommandExecute(object pmObj)
        {
            if (Validate4OK != null && Validate4OK())
            {
                DialogResult = DialogResult.Ok;
                _window.Close();
            }
            else if (Validate4OK == null)
            {
                DialogResult = DialogResult.Ok;
                _window.Close();
            }
        }

        /// <summary>
        /// These three getters are computed from the window state and _dockPosition and have no
        /// setters that notify, so they must be raised by hand after a dock change.
        /// </summary>
        private void WindowResized()
        {
            OnPropertyChanged("Borderless");
            OnPropertyChanged("ResizeBorderThickness");
            OnPropertyChanged("OuterMarginSize");
        }

        /// <summary>
        /// Drops the command and callback references without raising PropertyChanged.
        /// </summary>
        public void Dispose()
        {
            OkCommand = null;
            MaximizeCommand = null;
            RestoreCommand = null;
            CanExecuteOkFunc = null;
            Validate4OK = null;
        }
    }
}
