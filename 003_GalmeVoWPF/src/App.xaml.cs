using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Syncfusion.Licensing;
using GalmeVo.WPF.Localization;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using GalmeVo.WPF.Wiring;
using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.CommonControls.Helpers;
using System.Net.Http;
using PrinoVia.Helpers;
using VelnoNia;
using GalmeVo.WPF.CommonControls.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Threading;
using System.Security.Principal;
using static GalmeVo.WPF.CommonControls.Helpers.ConnectionHelper;
using System.Windows.Shell;
using Unity;
using DevExpress.Xpf.Core;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using System.Net.Mail;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.Localization.LocalizationSyntaxEditor;
using ActiproSoftware.Products.SyntaxEditor;
using System.IO.Compression;
using System.IO;
using System.Windows.Documents;

namespace GalmeVo.WPF
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private const string urlScheme = "BRATATIA://";

        /// <summary>
        /// Resolved from the container only when the parameter help dialog is built.
        /// </summary>
        private IDialogService _dialogService;

        public static bool AutologinAllowed = true;

        /// <summary>
        /// Initialize application.
        /// </summary>
        public App()
        {
            // Set first in the constructor, before any DevExpress control or theme is created by
            // the startup code that follows.
            DevExpress.Xpf.Core.ApplicationThemeHelper.UseLegacyDefaultTheme = true;

            // All three global handlers are attached before `OnStartup` runs, so failures during
            // argument parsing, config reading or navigation are also logged.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Current.DispatcherUnhandledException += App_DispatcherUnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            // Licences are registered in the constructor, so they are in place before `OnStartup`
            // creates any Syncfusion or Actipro control.
            SyncfusionLicenseProvider.RegisterLicense("SYNCFUSION_LICENSE_KEY");
            ActiproSoftware.Products.ActiproLicenseManager.RegisterLicense("ACTIPRO_LICENSEE", "ACTIPRO_LICENSE_KEY");
        }

        /// <summary>
        /// Only unlock, lock and remote reconnect are handled; all other switch reasons fall
        /// through with no effect.
        /// </summary>
        private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            if (e.Reason == SessionSwitchReason.SessionUnlock)
                OnSessionUnlock();
            else if (e.Reason == SessionSwitchReason.SessionLock)
                OnSessionLock();
            else if (e.Reason == SessionSwitchReason.RemoteConnect)
                OnSessionReconnect();
        }

        private void OnSessionUnlock()
        {

        }

        private void OnSessionLock()
        {

        }

        private void OnSessionReconnect()
        {
            // Only raises a shared flag; other code can read it to learn that the RDP session was
            // reconnected.
            NetworkHelpers.ReconnectedRDP = true;                
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Mirrors the registration in `OnStartup`, which subscribes only under RDP.
            // `SystemEvents` is static and keeps a reference to its handlers, so the same
            // condition is used to remove the handler again.
            if (NetworkHelpers.IsRunningUnderRDP())
            {
                SystemEvents.SessionSwitch -= SystemEvents_SessionSwitch;
            }

            // The connector is resolved from the container at exit. `CloseSessionAsync` is started
            // but not awaited, so `OnExit` returns without waiting for the session to close.
            var adhocServicConnector = WpfContainerManager.Container.Resolve<IWcfConnector>();
            if (adhocServicConnector != null)
                adhocServicConnector.CloseSessionAsync();
        }

        /// <summary>
        /// On Startup
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Attach log4Net config file
            var logConfigFile = new FileInfo("BrataTia.log4net");
            // The relative file name resolves against the process's current directory.
            // `ConfigureAndWatch` reloads the logging setup whenever that file changes.
            log4net.Config.XmlConfigurator.ConfigureAndWatch(logConfigFile);


            // The region-specific name is lowercased and mapped to a neutral language, so `fr-CH`
            // gives `fr` and `de-AT` gives `de`. Any other culture, such as `it-it`, falls back to
            // `en`. Switches such as `/LAN:DE` processed later override this choice.
            switch (CultureInfo.CurrentCulture.TextInfo.CultureName.ToLowerInvariant())
            {
                // French culture
                case "fr-fr":
                case "fr":
                case "fr-be":
                case "fr-ca":
                case "fr-lu":
                case "fr-ch":
                case "fr-mc":
                    System.Threading.Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("fr");
                    GalmeVo.WPF.Localization.LanguageHelper.SetArgumentGuiLangauge("fr");
                    break;
                case "de-de":
                case "de":
                case "de-lu":
                case "de-ch":
                case "de-at":
                case "de-li":
                    System.Threading.Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("de");
                    GalmeVo.WPF.Localization.LanguageHelper.SetArgumentGuiLangauge("de");
                    break;
                default:
                    System.Threading.Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("en");
                    GalmeVo.WPF.Localization.LanguageHelper.SetArgumentGuiLangauge("en");
                    break;
            }

            Logger.LogDebug($"OnStartup CultureName from CurrentCultue = '{CultureInfo.CurrentCulture.TextInfo.CultureName.ToLowerInvariant()}'");

            // `argsList` collects every argument, whether typed on the command line or decoded
            // from a link. `linkArgs` remembers which ones came from a link, so the config-file
            // switch can reject those.
            var argsList = new List<string>();
            var linkArgs = new HashSet<string>();
            foreach (string arg in e.Args)
            {
                if (arg.StartsWith(urlScheme, StringComparison.OrdinalIgnoreCase))
                {
                    var data = Uri.UnescapeDataString(arg.Remove(0, urlScheme.Length));
                    var newArgsList = data.Split(' ');
                    argsList.AddRange(newArgsList);
                    linkArgs.UnionWith(newArgsList);
                }
                else
                {
                    argsList.Add(arg);
                }
            }


            LanguageHelper.NumberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;
            LanguageHelper.NumberFormatInfoIsSet = false;

            // Defaults are set before the loop, so any switch that is absent leaves these values
            // in place.
            ConnectionHelper.LanguageIndex = -1; // default
            ConnectionHelper.LoginViewMode = ConnectionHelper.LoginView.Advanced;    // Standard, Advanced
            ConnectionHelper.UserRole = ConnectionHelper.UserRoles.User;              // User, Admin
            ConnectionHelper.FileHandling = ConnectionHelper.FileHandlings.CopyMissing;    // CopyMissing, CopyAlways
            ConnectionHelper.LoginType = ConnectionHelper.LoginTypes.All;
            var showHelp = false;
            var numberFormatIsSet = false;

            // Records the whole argument line, link-derived parts included, joined with single
            // spaces.
            ConnectionHelper.ShowInfoText = string.Join(" ", argsList);

            // Arguments are handled in order, so for a repeated switch the last one wins. Example:
            // `/DE /FR` ends with French.
            foreach (string arg in argsList)
            {
                // Matching is done on the uppercased copy, so every value taken from `argument` is
                // stored in upper case. Example: `/title:Sales` sets the title to `SALES`.
                var argument = arg.ToUpper();
                if (argument.Equals("/?"))
                {
                    showHelp = true;
                    continue;
                }
                if (argument.Equals("/EN") || argument.Equals("/LAN:EN"))
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture =
                        System.Globalization.CultureInfo.CreateSpecificCulture("en");
                    LanguageHelper.NumberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;

                    LanguageHelper.SetArgumentGuiLangauge("en");

                    Logger.LogDebug($"OnStartup CultureName from args = '{System.Threading.Thread.CurrentThread.CurrentUICulture.Name}'");
                    continue;
                }
                if (argument.Equals("/DE") || argument.Equals("/LAN:DE"))
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture =
                        System.Globalization.CultureInfo.CreateSpecificCulture("de");
                    LanguageHelper.NumberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;

                    LanguageHelper.SetArgumentGuiLangauge("de");

                    Logger.LogDebug($"OnStartup CultureName from args = '{System.Threading.Thread.CurrentThread.CurrentUICulture.Name}'");
                    continue;
                }
                if (argument.Equals("/FR") || argument.Equals("/LAN:FR"))
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture =
                        System.Globalization.CultureInfo.CreateSpecificCulture("fr");

                    LanguageHelper.NumberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;

                    LanguageHelper.SetArgumentGuiLangauge("fr");

                    Logger.LogDebug($"OnStartup CultureName from args = '{System.Threading.Thread.CurrentThread.CurrentUICulture.Name}'");
                    continue;
                }
                if (argument.Equals("/CNF:DE"))
                {
                    numberFormatIsSet = true;
                    LanguageHelper.SetArgumentCultureNumberFormat("de");
                    Logger.LogDebug($"OnStartup CultureNumberFormat from args = '{argument}'");
                    continue;
                }
                if (argument.Equals("/CNF:EN"))
                {
                    numberFormatIsSet = true;
                    LanguageHelper.SetArgumentCultureNumberFormat("en");
                    Logger.LogDebug($"OnStartup CultureNumberFormat from args = '{argument}'");
                    continue;
                }

                if (argument.Equals("/CNF:FR"))
                {
                    numberFormatIsSet = true;
                    LanguageHelper.SetArgumentCultureNumberFormat("fr");
                    Logger.LogDebug($"OnStartup CultureNumberFormat from args = '{argument}'");
                    continue;
                }
                if (argument.Equals("/CNF:CH"))
                {
                    numberFormatIsSet = true;
                    LanguageHelper.SetArgumentCultureNumberFormat("de-ch");
                    Logger.LogDebug($"OnStartup CultureNumberFormat from args = '{argument}'");
                    continue;
                }
                if (argument.Equals("/FULLSCREEN"))
                {
                    ConnectionHelper.IsMaximized = true;
                    Logger.LogDebug($"OnStartup FullScreen/Maximized from args = '{argument}'");
                    continue;
                }
                if (argument.Equals("/SSO"))
                {
                    ConnectionHelper.IsSingleSignOn = true;
                    Logger.LogDebug($"OnStartup SingleSignOn from args = '{argument}'");
                    continue;
                }

                // Checks from here on use `Contains`, not equality, so a switch matches anywhere
                // in the argument. The first branch that matches wins. For example,
                // `/LANGUAGE10:X` would be handled by the `/LANGUAGE1` branch below.
                if (argument.Contains("/CONN"))
                {
                    // Splitting at most once keeps later colons in the value, so `/CONN:HOST:8080`
                    // gives `HOST:8080`. A bare `/CONN` has only one part, so the connection name
                    // is left unchanged.
                    var argSplit = argument.Split(':', 2);
                    if (argSplit != null && argSplit.Length == 2)
                    {
                        ConnectionHelper.ConnectionName = argSplit[1];
                        Logger.LogDebug($"OnStartup ConnectionName from args = '{argument}'");
                    }
                    continue;
                }

                if (argument.Contains("/TITLE"))
                {
                    ConnectionHelper.IndivTitle = argument.Split(':', 2)[1];
                    Logger.LogDebug($"OnStartup IndivTitle from args = '{argument}'");
                    continue;
                }

                if (argument.Contains("/DASHBOARD"))
                {
                    ConnectionHelper.DashboardName = argument.Split(':', 2)[1];
                    Logger.LogDebug($"OnStartup Dashboard from args = '{argument}'");
                    continue;
                }
                if (argument.Contains("/MODE"))
                {
                    var argSplit = argument.Split(':', 2);
                    try
                    {
                        // When parsing fails, `TryParse` sets its out value to the enum's zero
                        // value, and that value is then assigned. The catch handles a missing `:`
                        // part, in which case the earlier default stays.
                        Enum.TryParse<UserRoles>(argSplit[1], true, out var userType);
                        ConnectionHelper.UserRole = userType;
                    }
                    catch (Exception)
                    {
                        // ignored since will be default value
                    }
                    Logger.LogDebug($"OnStartup MODE from args = '{argument}'");
                    continue;
                }
                if (argument.Contains("/FILEHANDLING") || argument.Contains("/FH"))
                {
                    var argSplit = argument.Split(':', 2);
                    try
                    {
                        // Same pattern as `/MODE`: the name is matched case-insensitively against
                        // `FileHandlings`, and a missing value part is caught.
                        Enum.TryParse<FileHandlings>(argSplit[1], true, out var fileHandlings);
                        ConnectionHelper.FileHandling = fileHandlings;
                    }
                    catch (Exception)
                    {
                        // ignored since will be default value
                    }
                    Logger.LogDebug($"OnStartup FILEHANDLING from args = '{argument}'");
                    continue;
                }
                if (argument.Contains("/LOGO"))
                {
                    ConnectionHelper.IndivImage = argument.Split(':', 2)[1];
                    Logger.LogDebug($"OnStartup IndivImage from args = '{argument}'");
                    continue;
                }
                if (argument.Contains("/BGLOGO") || argument.Contains("/BGIMAGE"))
                {
                    ConnectionHelper.IndivBgImage = argument.Split(':', 2)[1];
                    Logger.LogDebug($"OnStartup IndivBgImage from args = '{argument}'");
                    continue;
                }
                if (argument.Contains("/BGCOLOR"))
                {
                    ConnectionHelper.IndivBgColor = argument.Split(':', 2)[1];
                    Logger.LogDebug($"OnStartup IndivBgColor from args = '{argument}'");
                    continue;
                }
                if (argument.Contains("/FGCOLOR"))
                {
                    ConnectionHelper.IndivFgColor = argument.Split(':', 2)[1];
                    Logger.LogDebug($"OnStartup IndivFgColor from args = '{argument}'");
                    continue;
                }

                if (argument.Contains("/LOGINSCREEN"))
                {
                    var argSplit = argument.Split(':', 2);
                    try
                    {
                        // Unlike the other branches, this one logs nothing; both the success path
                        // and the catch continue straight to the next argument.
                        Enum.TryParse<LoginView>(argSplit[1], true, out LoginView loginView);
                        ConnectionHelper.LoginViewMode = loginView;
                        continue;
                    }
                    catch (Exception)
                    {
                        // ignored since will be default value
                        continue;
                    }
                }
                if (argument.Contains("/LOGINTYPE"))
                {
                    var argSplit = argument.Split(':', 2);
                    try
                    {
                        Enum.TryParse<LoginTypes>(argSplit[1], true, out LoginTypes loginType);
                        ConnectionHelper.LoginType = loginType;
                        continue;
                    }
                    catch (Exception)
                    {
                        // ignored since will be default value
                        continue;
                    }
                }

                // The `/NO…` switches only ever turn their flag on, and the flags start out unset
                // in this method.
                if (argument.Contains("/NOLOGO"))
                {
                    ConnectionHelper.NoLanravanLogo = true;
                    Logger.LogDebug($"OnStartup NoLanravanLogo from args = '{argument}'");
                    continue;
                }
                if (argument.Contains("/NORESIZE"))
                {
                    ConnectionHelper.NoResize = true;
                    Logger.LogDebug($"OnStartup NoResize from args = '{argument}'");
                    continue;
                }
                if (argument.Contains("/NOCONN"))
                {
                    ConnectionHelper.NoConnectionList = true;
                    Logger.LogDebug($"OnStartup NoConnectionList from args = '{argument}'");
                    continue;
                }
                if (argument.Contains("/NOUSERLIST"))
                {
                    ConnectionHelper.NoUserList = true;
                    Logger.LogDebug($"OnStartup NoUserList from args = '{argument}'");
                    continue;
                }
                if (argument.Contains("/NOTYPES"))
                {
                    ConnectionHelper.NoApplicationSelection = true;
                    Logger.LogDebug($"OnStartup NoApplicationSelection from args = '{argument}'");
                    continue;
                }
                if (argument.Contains("/WIDTH"))
                {
                    ConnectionHelper.WindowWidth = Convert.ToDouble(argument.Split(':', 2)[1]);
                    Logger.LogDebug($"OnStartup WindowWidth from args = '{argument}'");
                    continue;
                }
                if (argument.Contains("/HEIGHT"))
                {
                    ConnectionHelper.WindowHeight = Convert.ToDouble(argument.Split(':', 2)[1]);
                    Logger.LogDebug($"OnStartup WindowHeight from args = '{argument}'");

                    continue;
                }
                if (argument.Contains("/LANGUAGENATIVE"))
                {
                    ConnectionHelper.LanguageNative = argument.Split(':', 2)[1];
                    Logger.LogDebug($"OnStartup LanguageNative from args = '{argument}'");

                    continue;
                }
                if (argument.Contains("/LANGUAGE1"))
                {
                    ConnectionHelper.Language1 = argument.Split(':', 2)[1];
                    Logger.LogDebug($"OnStartup Language1 from args = '{argument}'");

                    continue;
                }
                if (argument.Contains("/LANGUAGE2"))
                {
                    ConnectionHelper.Language2 = argument.Split(':', 2)[1];
                    Logger.LogDebug($"OnStartup Language2 from args = '{argument}'");

                    continue;
                }
                if (argument.Contains("/LANGUAGE3"))
                {
                    ConnectionHelper.Language3 = argument.Split(':', 2)[1];
                    Logger.LogDebug($"OnStartup Language3 from args = '{argument}'");

                    continue;
                }
                // Language codes are separated by `;`, and empty entries are kept. Example:
                // `/LANGUAGES:DE;;FR` gives `DE`, an empty string, and `FR`.
                if (argument.Contains("/LANGUAGES"))
                {
                    string[] stringseparators = new string[] { ";" };
                    var languages = argument.Split(':', 2)[1];
                    ConnectionHelper.LanguageList = languages.Split(stringseparators, StringSplitOptions.None).ToList();
                    Logger.LogDebug($"OnStartup LanguageList from args = '{languages}'");

                    continue;
                }
                if (argument.Contains("/NOABOUT"))
                {
                    ConnectionHelper.NoAboutButton = true;
                    Logger.LogDebug($"OnStartup NoAboutButton from args = '{argument}'");
                    continue;
                }
                // Overrides the default of -1 set before the loop; the value is parsed with the
                // current culture.
                if (argument.Contains("/LANGUAGEINDEX"))
                {                    
                    ConnectionHelper.LanguageIndex = Convert.ToInt32(argument.Split(':', 2)[1]);
                    Logger.LogDebug($"OnStartup LanguageIndex from args = '{argument}'");
                    continue;
                }
                // `/AUTH:` is a short form of `/CFGFILE:`. The membership check uses the
                // original-case `arg`, which is how entries were stored in `linkArgs`.
                if (argument.Contains("/CFGFILE") || argument.Contains("/AUTH"))
                {
                    // A config file path is taken only from the command line, not from a link.
                    if (!linkArgs.Contains(arg))
                    {
                        ConnectionHelper.DefaultConfigFile = argument.Split(':', 2)[1];
                        Logger.LogDebug($"OnStartup CfgFile from args = '{argument}'");
                    }
                }
            }

            // Makes formatting and parsing on this thread follow the chosen UI language. Example:
            // with a `de-CH` system and `/EN`, both cultures become the specific culture created
            // from `en`.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            if (!numberFormatIsSet)
                LanguageHelper.NumberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;
            // Runs after the culture is final, so the editor strings are loaded in the chosen
            // language.
            LoadTransalationForSyntaxEditor();

            // Called after all switches have been parsed and before the help dialog or the login
            // view is shown.
            InitConfigFiles();

            if (showHelp)
            {
                ShowParameterHelp();
            }

            // The session-switch handler is attached only under RDP; `OnExit` removes it under the
            // same condition.
            if (GalmeVo.WPF.StaticHelpers.NetworkHelpers.IsRunningUnderRDP())
            {
                SystemEvents.SessionSwitch += SystemEvents_SessionSwitch;
            }
            // The last startup step; all static settings from the switches are in place before the
            // login view is opened with an empty parameter list.
            WpfContainerManager.Container
                .Resolve<INavigationService>()
                .NavigateToView(NavigationConstants.PageKeysEnum.LoginView, new List<object>());
        }

        /// <summary>
        /// Loads the translation for syntax editor
        /// </summary>
        private void LoadTransalationForSyntaxEditor()
        {
            // The resource base name must match the embedded resource path of
            // `StringsToTranslate`, or no lookup will find a translation.
            var resource = new ResourceManager("GalmeVo.WPF.Localization.LocalizationSyntaxEditor.StringsToTranslate", typeof(StringsToTranslate).Assembly);
            // Every `SRName` value is looked up by its enum name.
            foreach (SRName sr in Enum.GetValues(typeof(SRName)).Cast<SRName>())
            {
                var translation = Localization.Localization.LocalizationFuncs.GetTs(resource, sr.ToString());
                // Only lookups whose result differs from the enum name are applied. Names left
                // untranslated keep the editor's built-in text.
                if (translation != sr.ToString())
                {
                    SR.SetCustomString(sr.ToString(), translation);
                }
            }
        }

        /// <summary>
        /// Inits the configuration files.
        /// </summary>
        private static void InitConfigFiles()
        {
            // Each of the three services reads its file with `forceReadIn` and writes the model
            // straight back.
            var adhocConfigService = WpfContainerManager.Container.Resolve<IAdhocConfigService>();
            var themesConfigService = WpfContainerManager.Container.Resolve<IThemesConfigService>();
            var authConfigService = WpfContainerManager.Container.Resolve<IAuthConfigService>();

            // Each service has its own try block, so a failure in one is logged and the other two
            // are still processed.
            try
            {
                var oldAdhocConfigModel = adhocConfigService.Read(forceReadIn: true);
                adhocConfigService.Write(oldAdhocConfigModel);
            }
            catch (Exception x)
            {
                Logger.Log(x);
            }

            try
            {
                var oldThemesConfigModel = themesConfigService.Read(forceReadIn: true);
                themesConfigService.Write(oldThemesConfigModel);
            }
            catch (Exception x)
            {
                Logger.Log(x);
            }

            try
            {
                // The read is async; `.Result` blocks the UI thread until it finishes. A failure
                // arrives wrapped in an `AggregateException`, which the catch below logs.
                var oldAuthConfigModel = authConfigService.ReadAsync();

                authConfigService.WriteAsync(oldAuthConfigModel.Result);
            }
            catch (Exception x)
            {
                PrinoVia.Helpers.Logger.Log(x);
            }

        }

        /// <summary>
        /// WPF Application catch exception
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                // Ignored exceptions are not logged, but they still reach `e.Handled = true`
                // below.
                if (!IgnoreException(e.Exception))
                {
                    // The dispatcher handler already runs on the UI thread, so `Invoke` runs the
                    // log call directly.
                    this.Dispatcher.Invoke(() =>
                    {
                        Logger.Log(e.Exception);
                    });
                }
                
                // Marking every dispatcher exception as handled keeps the application running
                // instead of ending the process.
                e.Handled = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns `true` for three known cases: a clipboard COM error, an inner exception thrown
        /// from `VBLanguage.ApplyExpandCollapse`, and a Syncfusion grid `OnTapped` failure.
        /// Everything else returns `false`, including a `null` exception.
        /// </summary>
        private bool IgnoreException(Exception ex)
        {
            if (ex != null)
            {
                if (ex is COMException && ((COMException)ex).ErrorCode == -2147221040)
                {
                    // ignore HRESULT 0x800401D0 (CLIPBRD_E_CANT_OPEN)
                    return true;
                }

                // ignore if Exception InnerException Stacktrace contains VBLanguage.ApplyExpandCollapse
                if (ex.InnerException != null && ex.InnerException.StackTrace.Contains("VBLanguage.ApplyExpandCollapse"))
                {
                    return true;
                }

                // ignore if Exception ToplevelException.Source == Syncfusion.SfGrid.WPF and Exception ToplevelException.Stacktrace contains OnTapped
                if (ex.Source == "Syncfusion.SfGrid.WPF" && ex.StackTrace.Contains("OnTapped"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// AppDomain catch exception
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // This event can be raised on any thread; `Invoke` moves the log call to the UI
                // thread and waits for it. The empty catch stops a logging failure from throwing
                // again inside the handler.
                this.Dispatcher.Invoke(() =>
                {
                    Logger.Log(e.ExceptionObject);
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Unobserved task catch exception
        /// </summary>
        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            try
            {
                // Exceptions with this one `HResult` value are skipped; all others are logged on
                // the UI thread.
                if (e.Exception.HResult != -2146233088)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        Logger.Log(e.Exception);
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows Parameter Help
        /// </summary>
        private void ShowParameterHelp()
        {
            // Headers and grid lines are hidden, so the rows read as plain "switch : description"
            // lines.
            var dataGrid = new System.Windows.Controls.DataGrid()
            {
                HeadersVisibility = System.Windows.Controls.DataGridHeadersVisibility.None,
                GridLinesVisibility = System.Windows.Controls.DataGridGridLinesVisibility.None,
                MinColumnWidth = 120,
            };
            // Bound to the grid as key/value pairs, giving one row per switch. All keys are
            // distinct, which `Add` requires.
            Dictionary<string, string> source = new Dictionary<string, string>();
            source.Add("/LAN:DE", ": " + "GermanLanguage".GetLocalized());
            source.Add("/LAN:EN", ": " + "EnglishLanguage".GetLocalized());
            source.Add("/LAN:FR", ": " + "FrenchLanguage".GetLocalized());
            source.Add("/CNF:DE", ": " + "NumberFormat".GetLocalized() + " = " + "GermanLanguage".GetLocalized());
            source.Add("/CNF:EN", ": " + "NumberFormat".GetLocalized() + " = " + "EnglishLanguage".GetLocalized());
            source.Add("/CNF:FR", ": " + "NumberFormat".GetLocalized() + " = " + "FrenchLanguage".GetLocalized());
            source.Add("/CNF:CH", ": " + "NumberFormat".GetLocalized() + " = " + "SwitzerlandLanguage".GetLocalized());
            source.Add("/SSO", ": " + "SingleSignOn".GetLocalized());
            source.Add("/CONN:", ": " + "ConnectionName".GetLocalized());
            source.Add("/MODE", ": User / Admin");
            source.Add("/TITLE", ": " + "Title".GetLocalized());
            source.Add("/DASHBOARD", ": " + "DefaultProject".GetLocalized());
            source.Add("/LOGO", ": " + "LogoImageSelection".GetLocalized());
            source.Add("/BGLOGO", ": " + "BgLogoImageSelection".GetLocalized());
            source.Add("/BGCOLOR", ": " + "BackgroundColor".GetLocalized());
            source.Add("/FGCOLOR", ": " + "ForegroundColor".GetLocalized());
            source.Add("/NOABOUT", ": " + "HideAbout".GetLocalized());
            source.Add("/NOCONN", ": " + "HideConnections".GetLocalized());
            source.Add("/NOLOGO", ": " + "HideLogo".GetLocalized());
            source.Add("/NOTYPES", ": " + "HideTypes".GetLocalized());
            source.Add("/LOGINSCREEN", ": Standard / Advanced");
            source.Add("/LOGINTYPE", ": All / Adhoc / Dashboard");
            source.Add("/FULLSCREEN", ": " + "FullScreen".GetLocalized());
            source.Add("/HEIGHT:", ": " + "Height".GetLocalized());
            source.Add("/WIDTH:", ": " + "Width".GetLocalized());
            source.Add("/CFGFILE", ": " + "AuthCfgFile".GetLocalized() + " [Short /auth:]");
            source.Add("/FILEHANDLING", ": CopyMissing / CopyAlways [Short /fh:]");
            source.Add("/?", ": " + "ShowsThisDialog".GetLocalized());
            dataGrid.ItemsSource = source;
            dataGrid.FontSize = 14;
            this._dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
            // The height grows with the row count: 28 entries × 27 gives 756. Resizing and
            // maximizing are disabled, so the dialog keeps that size.
            DialogPar dialogPar = new DialogPar()
            {
                Content = dataGrid,
                DialogType = DialogType.Ok,
                DialogIcon = DialogIcon.Info,
                CanDownSize = false,
                CanMaximize = false,
                Width = 525,
                ShowInTaskbar = true,
                ShowCenterScreen = true,
                Height = source.Count * 27,
                CanResize = false
            };
            // The returned task is not awaited, so `ShowParameterHelp` returns to `OnStartup`
            // without waiting for a result.
            this._dialogService.ShowDialogWithResultAsync(dialogPar).ConfigureAwait(true);
        }
    }
}
