/*
 * A status bar control that sets localized tooltips on its error, info and traffic log buttons
 * when it is constructed. InitThemes stores the theme composite control and passes the panel
 * brushes on to SetColors. Dispose uses the usual two-step pattern, and a flag turns repeated
 * calls into no-ops.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Theme;
using PrinoVia.Helpers;

namespace SolriNia.WPF.AdHocStatusBar
{
    public partial class AdHocBottomStatusBarControl : UserControl, IDisposable
    {
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;
        public ThemesCompositeControl _themesCompositeControl { get; set; }

        public AdHocBottomStatusBarControl()
        {
            InitializeComponent();
            // InitializeComponent creates the named buttons, so the tooltips can only be set after
            // it has run.
            Localize();
        }

        public void Localize()
        {
            SetTooltips();
        }

        public void InitThemes(ThemesCompositeControl themesCompositeControl, SolidColorBrush themePanelBackground, SolidColorBrush themePanelForeground)
        {
            _themesCompositeControl = themesCompositeControl;
            SetColors(themePanelBackground, themePanelForeground);
        }

        public void SetColors(SolidColorBrush themePanelBackground, SolidColorBrush themePanelForeground)
        {
        }

        public void SetTooltips()
        {
            // Any exception while looking up or assigning a tooltip is logged and swallowed, so
            // building the control does not fail. Tooltips set before the failing call stay in
            // place.
            try
            {
                ToolTipService.SetToolTip(BtnError, "ShowErrorLog".GetLocalized());
                ToolTipService.SetToolTip(BtnInfo, "ShowInfoLog".GetLocalized());
                ToolTipService.SetToolTip(BtnTraffic, "ShowTrafficLog".GetLocalized());
            }

            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                rtHandle.Dispose();
            }

            rtDisposed = true;
        }  
    }
}
