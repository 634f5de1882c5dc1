/*
 * Extends the MahApps NumericUpDown with a style loaded from a pack URI resource dictionary, a
 * culture taken from the application default or the current thread, and a default "N0" format. All
 * of this is set up in the constructor and skipped in design mode. Dispose releases a handle and
 * any dictionary still held.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using MahApps.Metro.Controls;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Helpers;

namespace GalmeVo.WPF.CommonControls.Controls.Common.LanravanNumericUpdown
{
    public class LanravanNumericUpDown : global::MahApps.Metro.Controls.NumericUpDown, IDisposable
    {
        private System.Windows.ResourceDictionary? myResourceDictionary;
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;

        public LanravanNumericUpDown()
        {
            DefaultStyleKey = typeof(LanravanNumericUpDown);

            // In the designer, the style, culture and format are left as inherited.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            myResourceDictionary = new System.Windows.ResourceDictionary();
            var lcPackAppShortBase = "pack://application:,,,/GalmeVo.WPF.CommonControls;component/Controls/Common/LanravanNumericUpdown/";
            myResourceDictionary.Source = new Uri(lcPackAppShortBase+"MaterialDesignTheme.MahApps.NumericUpDown.xaml",  UriKind.RelativeOrAbsolute);

            // The as cast gives null if the key is missing or does not hold a Style, leaving the
            // control with no explicit style.
            var lcWorkStyle = myResourceDictionary["Unit4NumericUpDownStyle"] as Style;
            Style = lcWorkStyle;
            // The dictionary is released right after the style is read, so Dispose normally finds
            // it null.
            myResourceDictionary.Clear();
            myResourceDictionary = null;

            // The application-wide default culture wins over the culture of the constructing
            // thread.
            if (CultureInfo.DefaultThreadCurrentCulture != null)
            {
                Culture = CultureInfo.DefaultThreadCurrentCulture;
            }
            else
            {
                Culture = Thread.CurrentThread.CurrentCulture;
            }

            // Only an empty format is replaced. "N0" shows whole numbers with group separators,
            // e.g. 1234 as "1,234" in en-US.
            if (string.IsNullOrEmpty(StringFormat))
            {
                StringFormat = "N0";
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // Calls after the first do nothing.
            if (rtDisposed)
                return;

            if (pmDisposing)
            // Free managed objects.
            {
                this.rtHandle.Dispose();

                if (myResourceDictionary != null)
                {
                    myResourceDictionary.Clear();
                    myResourceDictionary = null;
                }
            }

            rtDisposed = true;
        }
    }
}
