/*
 * Mirrors the general settings of a StarGenSettings object into bindable properties.
 * FillConfigurator copies settings into properties through their setters, so change notifications
 * and dependent rules fire. UpdateData copies them back. A null (indeterminate) checkbox skips its
 * write-back and keeps the stored value. The current-month checkbox decides whether the
 * month-minus-1 option is enabled. The dashboard-collaboration checkbox can only be changed by the
 * user who turned collaboration on, or by anyone while it is off. SetStarGenSettings must come
 * first, because FillConfigurator and UpdateData dereference the settings without checks.
 */
using Microsoft.Win32.SafeHandles;
using BelveRio.MVVM;
using CalvoVia.MetaInfos;
using System;
using System.Runtime.InteropServices;

namespace BelveRio.Config.ViewModels
{
    public class ConfiguratorGeneralViewModel : ViewModelBase, IDisposable
    {
        #region Construction

        public ConfiguratorGeneralViewModel()
        {
        }

        #endregion Construction

        /// <summary>
        /// All nullable checkboxes allow an indeterminate state. UpdateConfiguratorSettings ignores
        /// null values.
        /// </summary>
        public bool? GeneralCheckboxResolveAbstractMembersIsChecked
        {
            get { return _generalCheckboxResolveAbstractMembersIsChecked; }
            set
            {
                Set(ref _generalCheckboxResolveAbstractMembersIsChecked, value, "GeneralCheckboxResolveAbstractMembersIsChecked");
            }
        }

        public bool? GeneralCheckboxEnableUpdateCheckIsChecked
        {
            get { return _generalCheckboxEnableUpdateCheckIsChecked; }
            set
            {
                Set(ref _generalCheckboxEnableUpdateCheckIsChecked, value, "GeneralCheckboxEnableUpdateCheckIsChecked");
            }
        }

        public bool? GeneralCheckboxDashboardCollaborationIsChecked
        {
            get { return _generalCheckboxDashboardCollaborationIsChecked; }
            set
            {
                Set(ref _generalCheckboxDashboardCollaborationIsChecked, value, "GeneralCheckboxDashboardCollaborationIsChecked");
            }
        }

        public bool? GeneralCheckboxDashboardCollaborationIsEnabled
        {
            get { return _generalCheckboxDashboardCollaborationIsEnabled; }
            set
            {
                Set(ref _generalCheckboxDashboardCollaborationIsEnabled, value, "GeneralCheckboxDashboardCollaborationIsEnabled");
            }
        }

        public byte[] GeneralBackgroundImage
        {
            get { return _generalBackgroundImage; }
            set
            {
                Set(ref _generalBackgroundImage, value, "GeneralBackgroundImage");
            }
        }

        public string GeneralBackgroundImagePath
        {
            get { return _generalBackgroundImagePath; }
            set
            {
                Set(ref _generalBackgroundImagePath, value, "GeneralBackgroundImagePath");
            }
        }

        public bool? GeneralComboboxHideActualElementsIsChecked
        {
            get { return _generalComboboxHideActualElements; }
            set
            {
                Set(ref _generalComboboxHideActualElements, value, "GeneralComboboxHideActualElementsIsChecked");
            }
        }

        public bool? GeneralComboboxHideLocalCurrenciesIsChecked
        {
            get { return _generalComboboxHideLocalCurrencies; }
            set
            {
                Set(ref _generalComboboxHideLocalCurrencies, value, "GeneralComboboxHideLocalCurrenciesIsChecked");
            }
        }

        public bool? GeneralComboboxbCurrentMonthMinus1IsChecked
        {
            get { return _generalComboboxbCurrentMonthMinus1IsChecked; }
            set
            {
                Set(ref _generalComboboxbCurrentMonthMinus1IsChecked, value, "GeneralComboboxbCurrentMonthMinus1IsChecked");
            }
        }

        /// <summary>
        /// This is a plain bool, because the enabled state has no indeterminate case.
        /// </summary>
        public bool GeneralComboboxbCurrentMonthMinus1IsEnabled
        {
            get { return _generalComboboxbCurrentMonthMinus1IsEnabled; }
            set
            {
                Set(ref _generalComboboxbCurrentMonthMinus1IsEnabled, value, "GeneralComboboxbCurrentMonthMinus1IsEnabled");
            }
        }

        public bool? GeneralComboboxCurrentMonthIsChecked
        {
            get { return _generalComboboxCurrentMonthIsChecked; }
            set
            {
                // The enabled state is updated before the stored value changes. True enables the
                // month-minus-1 option, false disables it, and null leaves it as it was.
                if (value == true)
                {
                    GeneralComboboxbCurrentMonthMinus1IsEnabled = true;
                }
                else if (value == false)
                {
                    GeneralComboboxbCurrentMonthMinus1IsEnabled = false;
                }

                Set(ref _generalComboboxCurrentMonthIsChecked, value, "GeneralComboboxCurrentMonthIsChecked");
            }
        }

        public bool? GeneralComboboxCurrentYearIsChecked
        {
            get { return _generalComboboxCurrentYearIsChecked; }
            set
            {

                Set(ref _generalComboboxCurrentYearIsChecked, value, "GeneralComboboxCurrentYearIsChecked");
            }
        }

        public string GeneralBackgroundImageTabCaption
        {
            get { return _generalBackgroundImageTabCaption; }
            set { Set(ref _generalBackgroundImageTabCaption, value, "GeneralBackgroundImageTabCaption"); }
        }

        #region Gen Settings

        public StarGenSettings StarGenSettings
        {
            get { return rtStarGenSettings; }
            private set { Set(ref rtStarGenSettings, value, "StarGenSettings"); }
        }
        private StarGenSettings rtStarGenSettings;

        #endregion Gen Settings

        /// <summary>
        /// The settings are read through their properties, not their fields. The current-month
        /// setter therefore also sets the month-minus-1 enabled state.
        /// </summary>
        public void FillConfigurator()
        {
            GeneralComboboxCurrentYearIsChecked = rtStarGenSettings.SetActualPeriodsYear;
            GeneralComboboxCurrentMonthIsChecked = rtStarGenSettings.SetActualPeriodsMonth;
            GeneralComboboxHideActualElementsIsChecked = rtStarGenSettings.HideActualElements;
            GeneralComboboxHideLocalCurrenciesIsChecked = rtStarGenSettings.HideLocalCurrencies;

            // Get and set Background Image
            if (rtStarGenSettings.BackgroundImagePath == null)
                rtStarGenSettings.BackgroundImagePath = string.Empty;
            // A null path was turned into an empty string on the settings object itself, so
            // filling also changes the settings. The bound path is never null after filling.
            GeneralBackgroundImagePath = rtStarGenSettings.BackgroundImagePath;
            GeneralBackgroundImage = rtStarGenSettings.BackgroundImage;

            if (rtStarGenSettings.BackgroundImageTabCaption == null)
                rtStarGenSettings.BackgroundImageTabCaption = string.Empty;
            // The caption got the same null-to-empty treatment on the settings object.
            GeneralBackgroundImageTabCaption = rtStarGenSettings.BackgroundImageTabCaption;

            GeneralCheckboxResolveAbstractMembersIsChecked = rtStarGenSettings.ResolveAbstractMembers;
            GeneralCheckboxDashboardCollaborationIsChecked = rtStarGenSettings.DashboardCollaboration;
            // && binds tighter than ||, so this is "off, or owned by the logged-in user". If
            // collaboration is off, the result is true and the owner id is not read. If it is on
            // and the owner matches, the result is true. If it is on and another user owns it, the
            // result is false, and the checkbox is locked.
            GeneralCheckboxDashboardCollaborationIsEnabled = !rtStarGenSettings.DashboardCollaboration || rtStarGenSettings.DashboardCollaboration && rtStarGenSettings.DashboardCollaborationUserId.Equals(StarGenSettings.ActLoggedInUserId);

            // Logon Screen Settings
            if (rtStarGenSettings.SetActualPeriodsMonth)
            {
                // The stored month flag drives the enabled state directly, matching the rule in
                // the current-month setter.
                GeneralComboboxbCurrentMonthMinus1IsEnabled = true;
            }
            else
            {
                GeneralComboboxbCurrentMonthMinus1IsEnabled = false;
            }
            // The checked value is loaded even while the option is disabled, so it is kept and
            // saved back unchanged.
            GeneralComboboxbCurrentMonthMinus1IsChecked = rtStarGenSettings.SetActualPeriodsMonthMinus1;

            GeneralCheckboxEnableUpdateCheckIsChecked = rtStarGenSettings.EnableUpdateCheck;
        }

        public void SetStarGenSettings(StarGenSettings pmStarGenSettings)
        {
            StarGenSettings = pmStarGenSettings;
        }

        public void UpdateData()
        {
            UpdateConfiguratorSettings();
        }

        /// <summary>
        /// Each nullable value is written only when it has a value. An indeterminate checkbox
        /// leaves its stored setting untouched.
        /// </summary>
        private void UpdateConfiguratorSettings()
        {
            if (GeneralComboboxCurrentYearIsChecked.HasValue)
            {
                rtStarGenSettings.SetActualPeriodsYear = GeneralComboboxCurrentYearIsChecked.Value;
            }

            if (GeneralComboboxCurrentMonthIsChecked.HasValue)
            {
                rtStarGenSettings.SetActualPeriodsMonth = GeneralComboboxCurrentMonthIsChecked.Value;
            }

            if (GeneralComboboxbCurrentMonthMinus1IsChecked.HasValue)
            {
                rtStarGenSettings.SetActualPeriodsMonthMinus1 = GeneralComboboxbCurrentMonthMinus1IsChecked.Value;
            }

            if (GeneralComboboxHideActualElementsIsChecked.HasValue)
            {
                rtStarGenSettings.HideActualElements = GeneralComboboxHideActualElementsIsChecked.Value;
            }

            if (GeneralComboboxHideLocalCurrenciesIsChecked.HasValue)
            {
                rtStarGenSettings.HideLocalCurrencies = GeneralComboboxHideLocalCurrenciesIsChecked.Value;
            }

            if (GeneralCheckboxResolveAbstractMembersIsChecked.HasValue)
            {
                rtStarGenSettings.ResolveAbstractMembers = GeneralCheckboxResolveAbstractMembersIsChecked.Value;
            }

            if (GeneralCheckboxEnableUpdateCheckIsChecked.HasValue)
            {
                rtStarGenSettings.EnableUpdateCheck = GeneralCheckboxEnableUpdateCheckIsChecked.Value;
            }

            if (GeneralCheckboxDashboardCollaborationIsChecked.HasValue)
            {
                // The previous state is kept to spot the off-to-on change.
                bool collaborationWasOn = rtStarGenSettings.DashboardCollaboration;
                rtStarGenSettings.DashboardCollaboration = GeneralCheckboxDashboardCollaborationIsChecked.Value;

                // The owner is recorded only when collaboration goes from off to on. If it stays
                // on, the owner is kept. If it is turned off, the old owner id stays stored.
                if (rtStarGenSettings.DashboardCollaboration && !collaborationWasOn)
                {
                    rtStarGenSettings.DashboardCollaborationUserId = rtStarGenSettings.ActLoggedInUserId;
                }
            }

            // Path, caption and image are copied without any check, so null values are written
            // through as they are.
            rtStarGenSettings.BackgroundImagePath = GeneralBackgroundImagePath;
            rtStarGenSettings.BackgroundImageTabCaption = GeneralBackgroundImageTabCaption;
            rtStarGenSettings.BackgroundImage = GeneralBackgroundImage;
        }

        #region DisposableSupport

        /// <summary>
        /// Dispose(true) releases this handle once, and rtDisposed makes repeated calls return
        /// early.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;
        private bool? _generalCheckboxResolveAbstractMembersIsChecked;
        private bool? _generalCheckboxDashboardCollaborationIsChecked;
        private bool? _generalCheckboxDashboardCollaborationIsEnabled;
        private bool? _generalCheckboxEnableUpdateCheckIsChecked;
        private bool? _generalComboboxbCurrentMonthMinus1IsChecked;
        private bool _generalComboboxbCurrentMonthMinus1IsEnabled;
        private bool? _generalComboboxCurrentMonthIsChecked;
        private bool? _generalComboboxCurrentYearIsChecked;
        private bool? _generalComboboxHideActualElements;
        private bool? _generalComboboxHideLocalCurrencies;
        private string _generalBackgroundImagePath;
        private byte[] _generalBackgroundImage;
        private string _generalBackgroundImageTabCaption;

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
