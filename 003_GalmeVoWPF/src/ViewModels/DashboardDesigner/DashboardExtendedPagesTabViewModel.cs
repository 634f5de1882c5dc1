/*
 * A view model that edits settings of the currently active page, reading and writing straight
 * through to `_starMainPage.ActPage.PresPage` rather than keeping copies. Each page-level setter
 * flags the change both for saving and for collaboration through `DashboardDesignerHelper`. The
 * constructor subscribes to `PageChanged`. On that event the view model re-raises change
 * notifications for every page-bound property, so bindings re-read from whichever page is now
 * active. `Dispose` removes that subscription.
 */
using System;
using System.Runtime.InteropServices;
using VelnoNia;
using GalmeVo.WPF.Presentation.MainPage;
using VelnoNia.PresInterfaces;
using Microsoft.Win32.SafeHandles;
using System.Windows.Media;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.StaticHelpers;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner
{
    public class DashboardExtendedPagesTabViewModel : ADashboardDesignerViewModelBase
    {
        /// <summary>
        /// Kept so `Dispose` can detach the same handler that the constructor attached.
        /// </summary>
        private readonly DashboardDesignerEvents _dashboardEvents;

        private string zoomFactor;

        public SolidColorBrush ForegroundColor
        {
            get
            {
                // Appearance may be null here and the helper receives null; the setter below
                // creates it in that case.
                return StyleHelper.GetSolidColorBrushFromArgbColor(_starMainPage.ActPage.PresPage.Appearance?.ForeColor);
            }
            // The `??=` creates an appearance object the first time a colour is set on a page that
            // has none. Both change flags are raised, so the edit counts for saving and for
            // collaboration.
            set
            {
                (_starMainPage.ActPage.PresPage.Appearance ??= new CalvoVia.Appearance.PresAppearance()).ForeColor = StyleHelper.GetArgbColorFromBrush(value);
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }

        public SolidColorBrush BackgroundColor
        {
            get
            {
                return StyleHelper.GetSolidColorBrushFromArgbColor(_starMainPage.ActPage.PresPage.Appearance?.BackColor);
            }
            set
            {
                (_starMainPage.ActPage.PresPage.Appearance ??= new CalvoVia.Appearance.PresAppearance()).BackColor = StyleHelper.GetArgbColorFromBrush(value);
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }

        private readonly SafeHandle _safeHandle = new SafeFileHandle(IntPtr.Zero, true);

		private bool _disposedValue;

        /// <summary>
        /// True when the active page is a different object from the layout page. An auto-property
        /// raises no notification of its own, so every place that assigns it calls
        /// `OnPropertyChanged` right after.
        /// </summary>
        public bool IsNotLayoutPage { get; set; }

        public DashboardExtendedPagesTabViewModel(VelnoNia.PresInterfaces.IStarSettings starSettings, VelnoNia.IStarMainPage starMainPage, DashboardDesignerEvents dashboardEvents) : base(starSettings, starMainPage)
        {
            _dashboardEvents = dashboardEvents;
            _dashboardEvents.PageChanged += _dashboardEvents_PageChanged;
            // Formatted once here with two decimals, for example a zoom of 1.5 gives "Zoom: 1.50"
            // (the decimal separator follows the current culture). Page changes do not refresh
            // this text.
            ZoomFactor = $"Zoom: {_starMainPage.ActPage.ZoomFactor:N2}";
            IsNotLayoutPage = (_starMainPage.ActPage != _starMainPage.LayoutPage);
            OnPropertyChanged("IsNotLayoutPage");
        }

        /// <summary>
        /// Notifications are raised before `IsNotLayoutPage` is recomputed, since the page-bound
        /// properties read `ActPage` directly and need no stored state.
        /// </summary>
        private void _dashboardEvents_PageChanged(object sender, EventArgs e)
        {
            PageChangedNotifications();
            IsNotLayoutPage = (_starMainPage.ActPage != _starMainPage.LayoutPage);
            OnPropertyChanged("IsNotLayoutPage");
        }

        /// <summary>
        /// Holds the names of the properties that read from `ActPage.PresPage`. A new page-bound
        /// property must be added here, or its binding keeps showing the previous page's value
        /// after a page switch.
        /// </summary>
        private void PageChangedNotifications()
        {
            OnPropertyChanged("ForegroundColor");
            OnPropertyChanged("BackgroundColor");
            OnPropertyChanged("DontUseLayoutFormat");
            OnPropertyChanged("DontUseLayoutObjects");
            OnPropertyChanged("ChangeCombosOnDrill");
            OnPropertyChanged("MaxServerActionsCalls");
        }
        public bool DontUseLayoutFormat
        {
            get
            {
                return _starMainPage.ActPage.PresPage.DontUseLayoutFormat;
            }
            set
            {
                _starMainPage.ActPage.PresPage.DontUseLayoutFormat = value;
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }

        public bool DontUseLayoutObjects
        {
            get
            {
                return _starMainPage.ActPage.PresPage.DontUseLayoutObjects;
            }
            set
            {
                // After the flag is stored, the page objects are added again through `BuildPage`,
                // so the designer shows the effect of including or excluding layout objects at
                // once.
                _starMainPage.ActPage.PresPage.DontUseLayoutObjects = value;
                ((StarMainPage)_starMainPage).BuildPage.AddPageObjects();

                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }

        public string ZoomFactor
        {
            get {
                return zoomFactor;
            }

            // A notification is raised even when the value is unchanged.
            set
            {
                if (zoomFactor != value)
                {
                    zoomFactor = value;
                }

                OnPropertyChanged("ZoomFactor");
            }
        }

        public bool ChangeCombosOnDrill
        {
            get
            {
                return _starMainPage.ActPage.PresPage.ChangeCombosOnDrill;
            }
            set
            {
                _starMainPage.ActPage.PresPage.ChangeCombosOnDrill = value;
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }

        public int MaxServerActionsCalls
        {
            get
            {
                return _starMainPage.ActPage.PresPage.MaxServerActionsCalls;
            }
            set
            {
                _starMainPage.ActPage.PresPage.MaxServerActionsCalls = value;
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }

        /// <summary>
        /// The `_disposedValue` guard stops a second call from detaching the handler again.
        /// Unsubscribing stops the events object from keeping this view model alive and calling it
        /// after disposal. The base `Dispose` runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _safeHandle.Dispose();
                    _dashboardEvents.PageChanged -= _dashboardEvents_PageChanged;
                }

                _disposedValue = true;
            }

            base.Dispose(disposing);
        }
    }
}
