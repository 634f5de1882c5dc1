/*
 * Mirrors the login-screen settings of a StarGenSettings object: login message flag and text,
 * Windows authentication, alternative second login, user information and the version-mismatch
 * notice. FillConfigurator copies the settings into bindable properties. UpdateData writes them
 * back and skips any nullable checkbox that is null. The login message flag is forced off when its
 * text is empty. SetStarGenSettings has to be called first, because both directions dereference
 * the settings without checks.
 */
using Microsoft.Win32.SafeHandles;
using BelveRio.MVVM;
using CalvoVia.MetaInfos;
using System;
using System.Runtime.InteropServices;

namespace BelveRio.Config.ViewModels
{
    public class ConfiguratorLoginViewModel : ViewModelBase, IDisposable
    {
        #region Construction

        public ConfiguratorLoginViewModel()
        {
        }

        #endregion Construction

        public bool? LoginCheckboxWindowsAuthenticationIsChecked
        {
            get { return _loginCheckboxWindowsAuthenticationIsChecked; }
            set
            {
                Set(ref _loginCheckboxWindowsAuthenticationIsChecked, value, "LoginCheckboxWindowsAuthenticationIsChecked");
            }
        }

        public bool? LoginCheckboxShowLoginMessageIsChecked
        {
            get { return _loginCheckboxShowLoginMessageIsChecked; }
            set
            {
                Set(ref _loginCheckboxShowLoginMessageIsChecked, value, "LoginCheckboxShowLoginMessageIsChecked");
            }
        }

        public bool? AllowSecondLoginIsChecked
        {
            get { return _allowSecondLoginIsChecked; }
            set
            {
                Set(ref _allowSecondLoginIsChecked, value, "AllowSecondLoginIsChecked");
            }
        }

        public bool? ShowUserInformationIsChecked
        {
            get { return _showuserinformation; }
            set
            {
                Set(ref _showuserinformation, value, "ShowUserInformationIsChecked");
            }
        }

        /// <summary>
        /// A nullable flag like the checkboxes. A null value is not written back.
        /// </summary>
        public bool? ShowVersionMissmatch
        {
            get { return _showVersionMissmatch; }
            set
            {
                Set(ref _showVersionMissmatch, value, "ShowVersionMissmatch");
            }
        }

        public string LoginTextboxLoginMessageValue
        {
            get { return _loginTextboxLoginMessageValue; }
            set { Set(ref _loginTextboxLoginMessageValue, value, "LoginTextboxLoginMessageValue"); }
        }

        public StarGenSettings StarGenSettings
        {
            get { return rtStarGenSettings; }
            private set { Set(ref rtStarGenSettings, value, "StarGenSettings"); }
        }
        private StarGenSettings rtStarGenSettings;

        /// <summary>
        /// The values go through the property setters so bound controls receive change
        /// notifications. The settings must already be set.
        /// </summary>
        public void FillConfigurator()
        {
            LoginCheckboxShowLoginMessageIsChecked = rtStarGenSettings.ShowGeneralLoginMessage;

            LoginTextboxLoginMessageValue = rtStarGenSettings.GeneralLoginMessage;

            LoginCheckboxWindowsAuthenticationIsChecked = rtStarGenSettings.WindowsAuthentication;

            AllowSecondLoginIsChecked = rtStarGenSettings.AllowAlternativeSecondLogin;

            ShowUserInformationIsChecked = rtStarGenSettings.ShowUserInformation;

            ShowVersionMissmatch = rtStarGenSettings.ShowVersionMissmatch;
        }

        public void SetStarGenSettings(StarGenSettings pmStarGenSettings)
        {
            StarGenSettings = pmStarGenSettings;
        }

        public void UpdateData()
        {
            UpdateConfiguratorSettings();
        }

        private void UpdateConfiguratorSettings()
        {
            // The flag is handled only when the checkbox is not indeterminate. With a null
            // checkbox, the stored flag stays as it is even if the text was cleared.
            if (LoginCheckboxShowLoginMessageIsChecked.HasValue)
            {
                // Checked with the text "   " stores false. Checked with "Welcome" stores true.
                // Unchecked always stores false.
                if (string.IsNullOrWhiteSpace(LoginTextboxLoginMessageValue))
                {
                    rtStarGenSettings.ShowGeneralLoginMessage = false;
                }
                else
                {
                    rtStarGenSettings.ShowGeneralLoginMessage = LoginCheckboxShowLoginMessageIsChecked.Value;
                }
            }

            if (LoginCheckboxWindowsAuthenticationIsChecked.HasValue)
            {
                rtStarGenSettings.WindowsAuthentication = LoginCheckboxWindowsAuthenticationIsChecked.Value;
            }

            // The text is stored unconditionally, including null or whitespace. This happens after
            // the flag, whose decision used the same value.
            rtStarGenSettings.GeneralLoginMessage = LoginTextboxLoginMessageValue;

            if (AllowSecondLoginIsChecked.HasValue)
            {
                rtStarGenSettings.AllowAlternativeSecondLogin = AllowSecondLoginIsChecked.Value;
            }

            if (ShowUserInformationIsChecked.HasValue)
            {
                rtStarGenSettings.ShowUserInformation = ShowUserInformationIsChecked.Value;
            }
            if (ShowVersionMissmatch.HasValue)
            {
                rtStarGenSettings.ShowVersionMissmatch = ShowVersionMissmatch.Value;
            }
        }

        #region DisposableSupport

        /// <summary>
        /// Dispose(true) releases this handle once. rtDisposed makes later calls return
        /// immediately.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;
        private bool? _loginCheckboxWindowsAuthenticationIsChecked;
        private bool? _loginCheckboxShowLoginMessageIsChecked;
        private bool? _allowSecondLoginIsChecked;
        private bool? _showuserinformation;
        private bool? _showVersionMissmatch;
        private bool? _enableUpdate;
        private string _loginTextboxLoginMessageValue;

        /// <summary>
        /// Dispose all member
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose member
        /// </summary>
        /// <param name="pmDisposing">dispose all members</param>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                this.rtHandle.Dispose();
            }

            this.rtDisposed = true;
        }

        #endregion DisposableSupport
    }
}
