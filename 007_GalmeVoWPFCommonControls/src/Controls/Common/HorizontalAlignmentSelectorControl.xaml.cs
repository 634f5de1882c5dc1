using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using CalvoVia.Appearance;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    /// <summary>
    ///     Interaction logic for HorizontalAlignmentSelectorControl.xaml
    /// </summary>
    public partial class HorizontalAlignmentSelectorControl : UserControl, IDisposable
    {
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;

        private readonly RadioButtonController rtRadioButtonController;

        public HorizontalAlignmentSelectorControl()
        {
            this.InitializeComponent();

            // Each tag carries the enum value that the Alignment getter casts back.
            AlignLeft.Tag = PresAppearance.HAlign.Left;
            AlignCenter.Tag = PresAppearance.HAlign.Center;
            AlignRight.Tag = PresAppearance.HAlign.Right;

            this.rtRadioButtonController = new RadioButtonController(new ToggleButton[]
                                                   {
                                                       this.AlignLeft,
                                                       this.AlignCenter,
                                                       this.AlignRight
                                                   });
            // Selection changes reported by the controller reach listeners only through
            // OnItemChanged.
            this.rtRadioButtonController.RadioButtonSelectionChanged += this.RadioButtonSelectionChanged;
        }

        public event ItemChanged OnItemChanged;

        /// <summary>
        /// The getter casts the selected button's Tag straight to HAlign, so every Tag set in the
        /// constructor must stay an HAlign value or the cast throws. With no button selected it
        /// returns Undefined.
        /// </summary>
        public PresAppearance.HAlign Alignment
        {
            get
            {
                if (this.rtRadioButtonController.SelectedButtonTag != null)
                {
                    return (PresAppearance.HAlign)this.rtRadioButtonController.SelectedButtonTag;
                }
                return PresAppearance.HAlign.Undefined;
            }
            set
            {
                // Undefined and any value other than Left, Center or Right clear the selection, so
                // setting Undefined reads back as Undefined.
                switch (value)
                {
                    case PresAppearance.HAlign.Left:
                        this.rtRadioButtonController.SetButtonChecked(this.AlignLeft);
                        break;
                    case PresAppearance.HAlign.Center:
                        this.rtRadioButtonController.SetButtonChecked(this.AlignCenter);
                        break;
                    case PresAppearance.HAlign.Right:
                        this.rtRadioButtonController.SetButtonChecked(this.AlignRight);
                        break;
                    default:
                        this.rtRadioButtonController.SetButtonChecked(null);
                        break;
                }
            }
        }

        /// <summary>
        /// Same effect as setting Alignment to Undefined.
        /// </summary>
        public void Reset()
        {
            this.rtRadioButtonController.SetButtonChecked(null);
        }

        private void RadioButtonSelectionChanged(RadioButtonController pmSender)
        {
            OnItemChanged?.Invoke();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeated calls are no-ops once rtDisposed is set. With pmDisposing false nothing is
        /// released, only the flag is set.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                this.rtHandle.Dispose();
            }

            rtDisposed = true;
        }
    }
}
