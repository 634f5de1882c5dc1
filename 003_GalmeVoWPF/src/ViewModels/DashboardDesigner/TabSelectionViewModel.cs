/*
 * Keeps track of which tab of the designer's panels is selected. Four of the flags are guarded:
 * setting one of them to true throws InvalidOperationException unless its IIsEnabled provider
 * exists and reports enabled, and the check runs before the value is stored. Deselecting is always
 * allowed. The statistics flag has no guard, and the remaining flags are plain properties that
 * raise no notification.
 */
using GalmeVo.WPF.ViewModels.DashboardDesigner.Interfaces;
using BelveRio.MVVM;
using System;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner
{
    public class TabSelectionViewModel : ViewModelBase
    {
        private bool _isProjectTabSelected;
        private bool _isObjectPropertiesTabSelected;
        private bool _isTemplatesFormatsTabSelected;
        private bool _isPagesTabSelected;
        private bool _isStatisticsTabSelected;

        public bool IsProjectTabSelected 
        { 
            get { return _isProjectTabSelected; }
            set
            {
                // The check runs before Set, so a rejected selection leaves the flag unchanged.
                ThrowIfTabNotEnabled(value, ProjectTabEnabled, "Project");
                Set(ref _isProjectTabSelected, value);
            }
        }
        public bool IsObjectPropertiesTabSelected
        {
            get { return _isObjectPropertiesTabSelected; }
            set
            {
                ThrowIfTabNotEnabled(value, ObjectPropertiesTabEnabled, "Object properties");
                Set(ref _isObjectPropertiesTabSelected, value);
            }
        }

        public bool IsTemplatesFormatsTabSelected
        {
            get { return _isTemplatesFormatsTabSelected; }
            set
            {
                ThrowIfTabNotEnabled(value, TemplatesFormatsTabEnabled, "Template formats");
                Set(ref _isTemplatesFormatsTabSelected, value);
            }
        }
        public bool IsPagesTabSelected
        {
            get { return _isPagesTabSelected; }
            set
            {
                ThrowIfTabNotEnabled(value, PagesTabEnabled, "Pages");
                Set(ref _isPagesTabSelected, value);
            }
        }
        public bool IsStatisticsTabSelected
        {
            get { return _isStatisticsTabSelected; }
            // No enablement check, so this tab can always be selected.
            set { Set(ref _isStatisticsTabSelected, value); }
        }

        /// <summary>
        /// Plain auto-properties; bindings are not told when they change.
        /// </summary>
        public bool IsObjectsTabSelected { get; set; }
        public bool IsActionsTabSelected { get; set; }
        public bool IsExtendedProjectTabSelected { get; set; }
        public bool IsExtendedPagesTabSelected { get; set; }
        public bool IsExtendedObjectTabSelected { get; set; }

        /// <summary>
        /// Must be assigned before the matching tab is selected, because a null provider counts as
        /// disabled.
        /// </summary>
        public IIsEnabled ProjectTabEnabled { get; set; }
        public IIsEnabled ObjectPropertiesTabEnabled { get; set; }
        public IIsEnabled TemplatesFormatsTabEnabled { get; set; }
        public IIsEnabled PagesTabEnabled { get; set; }

        /// <summary>
        /// Only a new value of true is checked, so any tab can be deselected whatever its state.
        /// </summary>
        private void ThrowIfTabNotEnabled(bool newValue, IIsEnabled tabEnabled, string tabName)
        {
            if (newValue == true)
            {
                // Comparing with true treats both a null provider and IsEnabled false as disabled.
                if (tabEnabled?.IsEnabled != true)
                {
                    throw new InvalidOperationException($"Tab \"{tabName}\" can not be selected because it is disabled!");
                }
            }
        }
    }
}
