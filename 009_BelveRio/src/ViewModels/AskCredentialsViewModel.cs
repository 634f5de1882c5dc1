/*
 * Collects a username and password in a dialog and, once both are given, writes them into the
 * shared IStarSettings and applies its culture. The constructor sets CanExecuteOkFunc to require
 * two non-empty boxes. It also posts the title and the localized info text through the dispatcher.
 * GetData validates and commits: on an empty field it shows a message dialog and returns true,
 * otherwise it stores the credentials and returns false. Dispose clears the entered text before
 * dropping CanExecuteOkFunc.
 */
using System;
using GalmeVo.WPF.Localization;
using BelveRio.Infrastructure;
using BelveRio.MVVM;
using VelnoNia;
using VelnoNia.PresInterfaces;
using CalvoVia.Functions;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace BelveRio.ViewModels
{
    public class AskCredentialsViewModel : ViewModelBase, IDialog, IDisposable
    {
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        public Func<bool> CanExecuteOkFunc;
        /// <summary>
        /// Static, so each new instance replaces the settings that every instance's StarSettings
        /// returns.
        /// </summary>
        private static IStarSettings _starSettings;
        private string _passwordBox = "";
        private string _usernameBox = "";
        private string _infotext = "";
        private readonly IDialogService _dialogService;
        private readonly IDispatcherHelper _dispatcher;
        private readonly IResourcesService _resourcesService;
        private string _title;

        public EventHandler<EventArgs> PasswordBoxFocusHandler;
        public EventHandler<EventArgs> UsernameBoxFocusHandler;
        private bool rtDisposed;

        public AskCredentialsViewModel(IDispatcherHelper dispatcher, IDialogService dialogService, IResourcesService resourcesService, IStarSettings starSettings)
        {
            _dispatcher = dispatcher;
            _dialogService = dialogService;
            _resourcesService = resourcesService;

            _starSettings = starSettings;

            // Example: username "a" with an empty password gives false; both boxes non-empty gives
            // true.
            CanExecuteOkFunc = () => !string.IsNullOrEmpty(_usernameBox) && !string.IsNullOrEmpty(_passwordBox);

            _dispatcher.Run(() =>
            {
                Title = "AskCredentialsDialog";
                infotext = "NoValidForPrimaryDbPleaseSelectSecondDbUser".GetLocalized();
            });

        }

        public IStarSettings StarSettings => _starSettings;

        public string infotext
        {
            get => _infotext;
            set { Set(ref _infotext, value); }
        }

        public string passwordBox
        {
            get => _passwordBox;
            set
            {
                if (Set(ref _passwordBox, value))
                {
                    CanExecuteOkFunc?.Invoke();
                }
            }
        }

        public string usernameBox
        {
            get => _usernameBox;
            set
            {
                if (Set(ref _usernameBox, value))
                {
                    CanExecuteOkFunc?.Invoke();
                }
            }
        }

        public string Title
        {
            get { return _title; }
            set { Set(ref _title, value); }
        }


        public bool GetData()
        {
            
            string un = usernameBox , up = passwordBox;

            // The password is checked before the username, so with both boxes empty only the
            // password message appears.
            if (string.IsNullOrEmpty(up))
            {
                var LoginInfo = _resourcesService.GetTs("PasswortdarfnichtleerseinOld", "Bitte geben Sie Ihr Passwort ein!");
                LoginNotOk(LoginInfo);
                UsernameBoxFocusHandler?.Invoke(this, EventArgs.Empty);
                return true;
            }
            if (string.IsNullOrEmpty(un))
            {
                var LoginInfo = _resourcesService.GetTs("Usernamedarfnichtleersein", "Bitte geben Sie den Username ein!");
                LoginNotOk(LoginInfo);
                PasswordBoxFocusHandler?.Invoke(this, EventArgs.Empty);
                return true;
            }

            // Both fields are present at this point. The same username goes to Name and Name2ndDB,
            // then the culture from the settings is applied, and this path returns false.
            bool retval = false;
            StarSettings.Name = un;
            StarSettings.Password = up;
            StarSettings.Name2ndDB = un;

            Funcs.SetCulture(StarSettings.Culture);
            return retval;
        }



        private void LoginNotOk(string res)
        {
            
            // The async dialog call is not awaited, so LoginNotOk returns before the user closes
            // the message.
            _dialogService.ShowDialogWithResultAsync(new DialogPar()
            {
                Title = _resourcesService.GetLocalized("PrivatePasswordDialogTitle"),
                Content = res,
                DialogType = DialogType.Ok
            });
        }

        private void LoginOk()
        {
            _dialogService.ShowDialogWithResultAsync(new DialogPar()
            {
                Title = _resourcesService.GetLocalized("PrivatePasswordDialogTitle"),
                Content = _resourcesService.GetTs("PrivatesPasswortwurdeerfolgreichneugesetzt", "Privates Passwort wurde erfolgreich neu gesetzt"),
                DialogType = DialogType.Ok
            });
        }


    
    public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed) return;
            if (pmDisposing)
            {
                rtHandle.Dispose();
                // The boxes are cleared while CanExecuteOkFunc is still set, since their setters
                // invoke it; it is nulled afterwards.
                usernameBox = "";
                passwordBox = "";
                infotext = "";
                CanExecuteOkFunc = null;
            }
            rtDisposed = true;
        }
    }
}
