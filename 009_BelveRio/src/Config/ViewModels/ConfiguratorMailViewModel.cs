/*
 * Edits SMTP mail settings held in a StarGenSettings object that is passed in through
 * SetStarGenSettings. FillConfigurator copies that object's SMTP values into the bound properties,
 * and the UI edits them. UpdateData writes the properties back onto the same stored object.
 * SetStarGenSettings must therefore be called before either method. Dispose releases the
 * SafeHandle field and marks the instance disposed.
 */
using BelveRio.MVVM;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CalvoVia.MetaInfos;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace BelveRio.Config.ViewModels
{

    public class ConfiguratorMailViewModel : ViewModelBase, IDisposable
    {
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private string _smtpServer;
        private string _smtpUser;
        private string _smtpSender;
        private string _smtpPassword;
        private int _smtpPort;
        private bool? _smtpActive;
        private bool? _smtpEnableSsl;
        private bool? _smtpUseAuth;
        private EStarSmtpMode _smtpMode;
        private StarGenSettings rtStarGenSettings;
        private bool rtDisposed;

        public ObservableCollection<EStarSmtpMode> SmtpModes { get; set; }

        public ConfiguratorMailViewModel()
        {
            // Offers every value of EStarSmtpMode, in declaration order, as a choice. The mode
            // starts at clear until FillConfigurator loads the stored one.
            SmtpModes = new ObservableCollection<EStarSmtpMode>(Enum.GetValues(typeof(EStarSmtpMode)).Cast<EStarSmtpMode>());
            MailComboboxSmptMode = EStarSmtpMode.clear;
        }

        public string MailTextboxSmptServer
        {
            get { return _smtpServer; }
            set { Set(ref _smtpServer, value); }
        }

        public string MailTextboxSmptUser
        {
            get { return _smtpUser; }
            set { Set(ref _smtpUser, value); }
        }
        public string MailTextboxSmptSender
        {
            get { return _smtpSender; }
            set { Set(ref _smtpSender, value); }
        }
        public EStarSmtpMode MailComboboxSmptMode
        {
            get { return _smtpMode; }
            set { Set(ref _smtpMode, value); }
        }

        public string MailTextboxSmptPassword
        {
            get { return _smtpPassword; }
            set { Set(ref _smtpPassword, value); }
        }

        public int MailNumericSmptPort
        {
            get { return _smtpPort; }
            set { Set(ref _smtpPort, value); }
        }

        public bool? MailCheckboxSmtpActive
        {
            get { return _smtpActive; }
            set { Set(ref _smtpActive, value); }
        }
        public bool? MailCheckboxSmtpEnableSsl
        {
            get { return _smtpEnableSsl; }
            set { Set(ref _smtpEnableSsl, value); }
        }
        public bool? MailCheckboxSmtpUseAuth
        {
            get { return _smtpUseAuth; }
            set { Set(ref _smtpUseAuth, value); }
        }

        public StarGenSettings StarGenSettings
        {
            get { return rtStarGenSettings; }
            // The setter is private, so from outside the settings can only be replaced through
            // SetStarGenSettings.
            private set { Set(ref rtStarGenSettings, value); }
        }

        /// <summary>
        /// Requires rtStarGenSettings to be set already, because the first read dereferences it.
        /// </summary>
        public void FillConfigurator()
        {
            MailCheckboxSmtpActive = rtStarGenSettings.SmtpActive;
            MailTextboxSmptServer = rtStarGenSettings.SmtpServer;
            MailTextboxSmptUser = rtStarGenSettings.SmtpUser;
            MailNumericSmptPort = rtStarGenSettings.SmtpPort;
            MailTextboxSmptPassword = rtStarGenSettings.SmtpPassword;
            MailCheckboxSmtpUseAuth = rtStarGenSettings.SmtpUseAuth;
            MailCheckboxSmtpEnableSsl = rtStarGenSettings.SmtpEnableSsl;
            MailTextboxSmptSender = rtStarGenSettings.SmtpSender;
            MailComboboxSmptMode = rtStarGenSettings.SmtpMode;

            // A stored port of 0 is shown as 587. Because the property now holds 587, a later
            // UpdateData writes 587 back. Example: settings with SmtpPort 0 end up with SmtpPort
            // 587 after a fill followed by an update.
            if (MailNumericSmptPort == 0)
                MailNumericSmptPort = 587;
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
            rtStarGenSettings.SmtpUser = MailTextboxSmptUser;
            rtStarGenSettings.SmtpPassword = MailTextboxSmptPassword;
            rtStarGenSettings.SmtpServer = MailTextboxSmptServer;
            rtStarGenSettings.SmtpPort = MailNumericSmptPort;

            // The checkbox properties are nullable, but Value throws InvalidOperationException on
            // null. All three must therefore hold true or false by now; FillConfigurator sets them
            // from the stored settings.
            rtStarGenSettings.SmtpActive = MailCheckboxSmtpActive.Value;
            rtStarGenSettings.SmtpEnableSsl = MailCheckboxSmtpEnableSsl.Value;
            rtStarGenSettings.SmtpUseAuth = MailCheckboxSmtpUseAuth.Value;

            rtStarGenSettings.SmtpSender = MailTextboxSmptSender;
            rtStarGenSettings.SmtpMode = MailComboboxSmptMode;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // Repeated Dispose calls do nothing after the first.
            if (rtDisposed) return;
            if (pmDisposing)
            {
                rtHandle.Dispose();
            }
            rtDisposed = true;
        }
    }
}
