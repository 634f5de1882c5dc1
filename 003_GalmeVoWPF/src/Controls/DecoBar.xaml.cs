/*
 * Shows an application title and implements IDisposable around one owned handle. Setting
 * ApplicationTitle copies the string into the TblTitle text block through the property-changed
 * callback, and Dispose releases the handle once, guarded by a flag.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace GalmeVo.WPF.Controls
{
    public partial class DecoBar : UserControl, IDisposable
    {
        /// <summary>
        /// Defaults to an empty string; changes are routed to ApplicationTitlePropertyChanged.
        /// </summary>
        public static readonly DependencyProperty ApplicationTitleProperty =
            DependencyProperty.Register(
                "ApplicationTitle",
                typeof (string),
                typeof (DecoBar),
                new PropertyMetadata("", ApplicationTitlePropertyChanged)
            );

        private bool rtDisposed;
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        public DecoBar()
        {
            InitializeComponent();
        }

        private static void ApplicationTitlePropertyChanged(DependencyObject pmD, DependencyPropertyChangedEventArgs
            pmE)
        {
            string lcvNewValue = pmE.NewValue as string;
            // A null value leaves the text block showing the previous title.
            if (lcvNewValue != null)
            {
                ((DecoBar) pmD).TblTitle.Text = lcvNewValue;
            }
        }

        public string ApplicationTitle
        {
            get { return (string)GetValue(ApplicationTitleProperty); }
            set { SetValue(ApplicationTitleProperty, value); }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag makes repeated Dispose calls no-ops; with pmDisposing false the handle is left
        /// untouched.
        /// </summary>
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
