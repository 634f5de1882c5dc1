/*
 * Drives a dialog for changing the user's private password: three bound text values, an enable
 * rule for the OK action, validation with localized messages, and the server call that sets the
 * new password. GetData checks the inputs in a fixed order and stops at the first problem, showing
 * it in a dialog and raising the focus event for the box to fix. On valid input it calls the
 * connector and keeps the shared settings' password in step with the result. Dispose clears the
 * three values and drops the enable rule.
 */
using System;
using System.Runtime.InteropServices;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.MVVM;
using VelnoNia;
using VelnoNia.PresInterfaces;
using CalvoVia.Functions;
using Microsoft.Win32.SafeHandles;

namespace BelveRio.ViewModels;

public class PrivatePasswordViewModel : ViewModelBase, IDialog, IDisposable
{
    /// <summary>
    /// Holds the OK enable rule built in the constructor; Dispose sets it to null.
    /// </summary>
    public Func<bool> CanExecuteOkFunc;

    public EventHandler<EventArgs> PasswordBoxNewFocusHandler;
    public EventHandler<EventArgs> PasswordBoxOldFocusHandler;
    public EventHandler<EventArgs> PasswordBoxRepeatFocusHandler;
    /// <summary>
    /// Static, so every instance shares one settings object and each constructor replaces it for
    /// all of them.
    /// </summary>
    private static IStarSettings _starSettings;
    private readonly IDialogService _dialogService;
    private readonly IDispatcherHelper _dispatcher;
    private readonly IResourcesService _resourcesService;
    private readonly IWcfConnector _wcfConnector;

    /// <summary>
    /// The new password
    /// </summary>
    private string _passwordBoxNew = "";

    /// <summary>
    /// The old password
    /// </summary>
    private string _passwordBoxOld = "";

    /// <summary>
    /// The password repeat
    /// </summary>
    private string _passwordBoxRepeat = "";

    /// <summary>
    /// The dialog title
    /// </summary>
    private string _title;
    private bool rtDisposed = false;
    /// <summary>
    /// Wraps IntPtr.Zero; Dispose releases it together with the cleared values.
    /// </summary>
    private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

    public PrivatePasswordViewModel(IDispatcherHelper dispatcher, IDialogService dialogService, IResourcesService resourcesService, IStarSettings starSettings, IWcfConnector wcfConnector)
    {
        _dispatcher = dispatcher;
        _dialogService = dialogService;
        _resourcesService = resourcesService;
        _starSettings = starSettings;
        _wcfConnector = wcfConnector;

        // True only when all three values are non-empty and the new value equals the repeat,
        // compared ordinally and case-sensitively.
        CanExecuteOkFunc = () => !string.IsNullOrEmpty(_passwordBoxOld) &&
            !string.IsNullOrEmpty(_passwordBoxNew) &&
            !string.IsNullOrEmpty(_passwordBoxRepeat) &&
            _passwordBoxNew.Equals(_passwordBoxRepeat);

        _dispatcher.Run(() =>
        {
            Title = _resourcesService.GetLocalized("PrivatePasswordDialogTitle");
        });
    }

    public IStarSettings StarSettings
    {
        get { return _starSettings; }
    }

    /// <summary>
    /// Gets or sets the new password.
    /// </summary>
    /// <value>The new password.</value>
    public string passwordBoxNew
    {
        get => _passwordBoxNew;
        set
        {
            if (Set(ref _passwordBoxNew, value))
            {
                CanExecuteOkFunc?.Invoke();
            }
        }
    }

    /// <summary>
    /// Gets or sets the old password.
    /// </summary>
    /// <value>The old password.</value>
    public string passwordBoxOld
    {
        get => _passwordBoxOld;
        set
        {
            if (Set(ref _passwordBoxOld, value))
            {
                CanExecuteOkFunc?.Invoke();
            }
        }
    }

    /// <summary>
    /// Gets or sets the password repeat.
    /// </summary>
    /// <value>The password repeat.</value>
    public string passwordBoxRepeat
    {
        get => _passwordBoxRepeat;
        set
        {
            if (Set(ref _passwordBoxRepeat, value))
            {
                CanExecuteOkFunc?.Invoke();
            }
        }
    }

    public string Title
    {
        get => _title;
        set => Set(ref _title, value);
    }

    /// <summary>
    /// Check Password
    /// </summary>
    /// <returns>bool</returns>
    public bool GetData()
    {
        // The result is true for an error and false for success.
        string rtPasswordOld = passwordBoxOld;
        string rtPasswordNew = passwordBoxNew;
        string rtPasswordRepeat = passwordBoxRepeat;

        // Checks run in a fixed order: old, new and repeat must be non-empty, then old must
        // differ, then new must match the repeat. The first failure shows its message, moves focus
        // and returns true without contacting the server.
        if (string.IsNullOrEmpty(rtPasswordOld))
        {
            string rtMessage = _resourcesService.GetTs("PasswortdarfnichtleerseinOld", "Bitte geben Sie Ihr bisheriges Passwort ein!");
            passwordNotOk(rtMessage);
            PasswordBoxOldFocusHandler?.Invoke(this, EventArgs.Empty);
            return true;
        }

        if (string.IsNullOrEmpty(rtPasswordNew))
        {
            string rtMessage = _resourcesService.GetTs("PasswortdarfnichtleerseinNew1", "Bitte geben Sie Ihr neues privates Passwort ein!");
            passwordNotOk(rtMessage);
            PasswordBoxNewFocusHandler?.Invoke(this, EventArgs.Empty);
            return true;
        }

        if (string.IsNullOrEmpty(rtPasswordRepeat))
        {
            string rtMessage = _resourcesService.GetTs("PasswortdarfnichtleerseinNew2", "Bitte geben Sie Ihr neues privates Passwort erneut ein!");
            passwordNotOk(rtMessage);
            PasswordBoxRepeatFocusHandler?.Invoke(this, EventArgs.Empty);
            return true;
        }

        // This compares the old value with the repeat, not with the new one. For example, old "a",
        // new "b", repeat "a" gets the must-differ message here rather than the mismatch message.
        if (string.Equals(rtPasswordOld, rtPasswordRepeat))
        {
            string rtMessage = _resourcesService.GetTs("AltesundneuesPasswortmüssenunterschiedlichsein", "Aktuelles und neues Passwort müssen unterschiedlich sein!");
            passwordNotOk(rtMessage);
            PasswordBoxNewFocusHandler?.Invoke(this, EventArgs.Empty);
            return true;
        }

        // Reached only when old and repeat differ; for example, new "b" with repeat "c" shows the
        // mismatch message and focuses the new box.
        if (!string.Equals(rtPasswordNew, rtPasswordRepeat))
        {
            string rtMessage = _resourcesService.GetTs("PasswortundWiederholungsindnichtidentisch", "Passwort und Wiederholung sind nicht identisch!");
            passwordNotOk(rtMessage);
            PasswordBoxNewFocusHandler?.Invoke(this, EventArgs.Empty);
            return true;
        }

        bool isError = false;
        // The settings are filled with the connector's user and the typed old password before the
        // call, and the previously stored password is kept so it can be restored on failure.
        StarSettings.Name = _wcfConnector.User;
        string rtPreviousPassword = StarSettings.Password;
        StarSettings.Password = rtPasswordOld;

        CalvoVia.Functions.Funcs.SetCulture(StarSettings.Culture);

        string rtResult = _wcfConnector.CallSetP("privatep", rtPasswordOld, rtPasswordNew, StarSettings.Name, false);

        // An empty string from CallSetP means success; any other text is treated as the server's
        // error message and shown as is.
        if (rtResult == "")
        {
            // On success the shared settings keep the new password. On failure they get back the
            // value stored before this call, not the old one that was typed.
            StarSettings.Password = rtPasswordNew;
            isError = false;
            passwordOk();
        }
        else
        {
            StarSettings.Password = rtPreviousPassword;
            isError = true;
            passwordNotOk(rtResult);
        }

        return isError;
    }

    private void passwordNotOk(string res)
    {
        // The dialog task is discarded, so GetData returns without waiting for the user to close
        // the message.
        _ = _dialogService.ShowDialogWithResultAsync(new DialogPar
        {
            Title = _resourcesService.GetLocalized("PrivatePasswordDialogTitle"),
            Content = res,
            DialogType = DialogType.Ok
        }).ConfigureAwait(true);
    }

    private void passwordOk()
    {
        _ = _dialogService.ShowDialogWithResultAsync(new DialogPar
        {
            Title = _resourcesService.GetLocalized("PrivatePasswordDialogTitle"),
            Content = _resourcesService.GetTs("PrivatesPasswortwurdeerfolgreichneugesetzt", "Privates Passwort wurde erfolgreich neu gesetzt"),
            DialogType = DialogType.Ok
        }).ConfigureAwait(true);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool pmDisposing)
    {
        // rtDisposed is set after the check even when pmDisposing is false, so any second call
        // does nothing.
        if (!rtDisposed)
        {
            if (pmDisposing)
            {
                rtHandle.Dispose();
                // Clearing goes through the property setters, which still invoke the enable rule
                // because CanExecuteOkFunc is set to null only afterwards.
                passwordBoxOld = "";
                passwordBoxNew = "";
                passwordBoxRepeat = "";
                CanExecuteOkFunc = null;
            }
        }
        rtDisposed = true;
    }
}
