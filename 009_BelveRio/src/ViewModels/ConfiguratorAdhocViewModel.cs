/*
 * Lets the user pick the application language through radio-style bool properties and applies the
 * choice to thread cultures and resources. Each property, when checked, calls ChangeLanguage,
 * which maps the Languages value to a culture name through _availableLanguages. On navigation,
 * SetLanguageRadioButtons checks the property that matches the current language. It does this
 * while _holdLanguageChanges is set, so syncing the UI does not apply the culture a second time.
 * Dispose releases the handle and drops the RequestSave callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GalmeVo.WPF.Localization;
using BelveRio.Helpers;
using BelveRio.Models;
using BelveRio.MVVM;
using PrinoVia.Helpers;
using Unity;
using VelnoNia;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;

namespace BelveRio.ViewModels
{
    public class ConfiguratorAdhocViewModel : ViewModelBase, IDisposable
    {
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// Only these three languages can be applied, and ChangeLanguage ignores any Languages
        /// value not listed. SetLanguageRadioButtons uses the same map in reverse, looking up a
        /// culture name to find its key.
        /// </summary>
        private readonly Dictionary<Languages, string> _availableLanguages = new Dictionary<Languages, string>()
        {
            { Languages.English, "en-US" },
            { Languages.German, "de-DE" },
            { Languages.French, "fr-FR" }
        };

        private readonly IResourceLanguageChangerService _languageChangerService;

        private string _englishLanguage;

        private bool _defaultLanguageChecked;
        private bool _englishLanguageChecked;
        private bool _frenchLanguageChecked;
        private bool _germanLanguageChecked;
        /// <summary>
        /// Volatile flag read by ChangeLanguage; it is true only while SetLanguageRadioButtons
        /// runs.
        /// </summary>
        private volatile bool _holdLanguageChanges;
        private uint _tbxMaxRowsInfoLogMaximum;
        private uint _tbxMaxRowsInfoLogValue;
        private bool rtDisposed;

        public ConfiguratorAdhocViewModel(IResourceLanguageChangerService languageChangerService)
        {
            _languageChangerService = languageChangerService;
        }

        public AdhocConfigModel ConfigModel { get; set; }

        public bool EnglishLanguageChecked
        {
            get => _englishLanguageChecked;
            set
            {
                // ChangeLanguage runs only when Set reports a change and the new value is true, so
                // unchecking never applies a language.
                if (Set(ref _englishLanguageChecked, value))
                {
                    if (value)
                        ChangeLanguage(Languages.English);
                }
            }
        }

        public bool DefaultLanguageChecked
        {
            get => _defaultLanguageChecked;
            set
            {
                if (Set(ref _defaultLanguageChecked, value))
                {
                    if (value)
                    {
                        // Maps the culture name from LanguageHelper.Language to a Languages value.
                        // Example: "fr-FR" applies French, while any name outside the three listed
                        // does nothing.
                        var defaultLang = LanguageHelper.Language;
                        switch (defaultLang)
                        {
                            case "en-US":
                                ChangeLanguage(Languages.English);
                                break;
                            case "de-DE":
                                ChangeLanguage(Languages.German);
                                break;
                            case "fr-FR":
                                ChangeLanguage(Languages.French);
                                break;
                        }
                    }
                }
            }
        }

        public bool FrenchLanguageChecked
        {
            get => _frenchLanguageChecked;
            set
            {
                if (Set(ref _frenchLanguageChecked, value))
                {
                    if (value)
                        ChangeLanguage(Languages.French);
                }
            }
        }

        public bool GermanLanguageChecked
        {
            get => _germanLanguageChecked;
            set
            {
                if (Set(ref _germanLanguageChecked, value))
                {
                    if (value)
                        ChangeLanguage(Languages.German);
                }
            }
        }

        public Func<Task> RequestSave { get; set; }

        public uint TbxMaxRowsInfoLogMaximum
        {
            get => _tbxMaxRowsInfoLogMaximum;
            set { Set(ref _tbxMaxRowsInfoLogMaximum, value); }
        }

        public uint TbxMaxRowsInfoLogValue
        {
            get => _tbxMaxRowsInfoLogValue;
            set { Set(ref _tbxMaxRowsInfoLogValue, value); }
        }

        public override void OnNavigatedTo(object param)
        {
            // The radio buttons are synced before the base navigation handling runs.
            SetLanguageRadioButtons();
            base.OnNavigatedTo(param);
        }

        private void ChangeLanguage(Languages lang)
        {
            // Returns without effect while the radio buttons are being synced.
            if (_holdLanguageChanges)
                return;

            try
            {
                var cultStr = "";
                if (_availableLanguages.TryGetValue(lang, out cultStr))
                {
                    var newCulture = System.Globalization.CultureInfo.CreateSpecificCulture(cultStr);

                    // Sets the default culture for threads created later and for the current
                    // thread, then the resource language and the argument number format.
                    System.Globalization.CultureInfo.DefaultThreadCurrentCulture = newCulture;
                    System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = newCulture;

                    Thread.CurrentThread.CurrentUICulture = newCulture;
                    Thread.CurrentThread.CurrentCulture = newCulture;

                    _languageChangerService.ChangeResourceLanguage(cultStr);
                    LanguageHelper.SetArgumentCultureNumberFormat(cultStr);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged, not rethrown. A failed switch therefore leaves whatever
                // culture steps had already run in place.
                Logger.Log(ex);
            }
        }

        private void SetLanguageRadioButtons()
        {
            _holdLanguageChanges = true;

            try
            {
                // Example: a current language of "de-DE" is found in the map, so
                // GermanLanguageChecked becomes true and LanguageHelper.SetLanguage("de-DE") runs.
                // Because of the hold flag, ChangeLanguage returns at once.
                var langName = LanguagesHelper.DetermineCurrentLanguage();
                if (_availableLanguages.ContainsValue(langName))
                {
                    var lang = _availableLanguages.FirstOrDefault(c => c.Value.Equals(langName));
                    switch (lang.Key)
                    {
                        case Languages.English:
                            EnglishLanguageChecked = true;
                            LanguageHelper.SetLanguage("en-US");
                            break;
                        case Languages.German:
                            GermanLanguageChecked = true;
                            LanguageHelper.SetLanguage("de-DE");
                            break;
                        case Languages.French:
                            LanguageHelper.SetLanguage("fr-FR");
                            FrenchLanguageChecked = true;
                            break;
                    }
                }
                else
                {
                    // A language outside the map falls back to checking English. This still runs
                    // under the hold flag, so no culture is applied here.
                    EnglishLanguageChecked = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
            finally
            {
                // Cleared in finally, so an exception cannot leave later language changes
                // suppressed.
                _holdLanguageChanges = false;
            }
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            if(rtDisposed) return;
            if(pmDisposing)
            {
                rtHandle.Dispose();
                RequestSave = null;
            }
            rtDisposed = true;
        }
        #endregion IDisposable
    }
}
