/*
 * Offers top, middle and bottom vertical alignment as three toggle buttons managed together by a
 * RadioButtonController. Each button carries its alignment value in Tag, so Alignment is read from
 * the selected button's tag and is set by checking the matching button. Any selection change
 * reported by the controller is forwarded as OnItemChanged.
 */
using CalvoVia.Appearance;
using Syncfusion.Windows.Shared;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Win32.SafeHandles;

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    /// <summary>
    ///     Interaction logic for VerticalAlignmentSelectorControl.xaml
    /// </summary>
    public partial class VerticalAlignmentSelectorControl : UserControl, IDisposable
    {
        private readonly RadioButtonController rtRadioButtonController;
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;

        //--------------------------------------Constructors

        public VerticalAlignmentSelectorControl()
        {
            this.InitializeComponent();

            // The tags must be the enum values because the Alignment getter casts the selected tag
            // straight back to the enum.
            AlignTop.Tag =    PresAppearance.VAlign.Top;
            AlignMiddle.Tag = PresAppearance.VAlign.Middle;
            AlignBottom.Tag = PresAppearance.VAlign.Bottom;

            // The controller receives the buttons only after their tags are set.
            this.rtRadioButtonController = new RadioButtonController(new ToggleButton[]
                                                   {
                                                       this.AlignTop,
                                                       this.AlignMiddle,
                                                       this.AlignBottom
                                                   });
            this.rtRadioButtonController.RadioButtonSelectionChanged += this.RadioButtonSelectionChanged;
        }
    //--------------------------------------Events

    public event ItemChanged? OnItemChanged;
    //--------------------------------------Properties

    public PresAppearance.VAlign Alignment
    {
        get
        {
            // With no button selected, the result is Undefined.
            if (this.rtRadioButtonController.SelectedButtonTag != null)
            {
                return (PresAppearance.VAlign)this.rtRadioButtonController.SelectedButtonTag;
            }
            return PresAppearance.VAlign.Undefined;
        }
        set
        {
            // Values other than these four leave the current selection unchanged.
            switch (value)
            {
                case PresAppearance.VAlign.Undefined:
                    this.rtRadioButtonController.SetButtonChecked(null);
                    break;
                case PresAppearance.VAlign.Top:
                    this.rtRadioButtonController.SetButtonChecked(this.AlignTop);
                    break;
                case PresAppearance.VAlign.Middle:
                    this.rtRadioButtonController.SetButtonChecked(this.AlignMiddle);
                    break;
                case PresAppearance.VAlign.Bottom:
                    this.rtRadioButtonController.SetButtonChecked(this.AlignBottom);
                    break;
            }
        }
    }

    //--------------------------------------Methods

    public void Reset()
    {
        // Has the same effect as setting Alignment to Undefined.
        this.rtRadioButtonController.SetButtonChecked(null);
    }

    private void RadioButtonSelectionChanged(RadioButtonController pmSender)
    {
        // Raised without arguments, so subscribers read Alignment to learn the new value; the null
        // check covers the case of no subscribers.
        OnItemChanged?.Invoke();
    }

        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // Calls after the first return at once.
            if (rtDisposed)
                return;

            if (pmDisposing)
            // Free managed objects.
            {
                this.rtHandle.Dispose();
            }

            rtDisposed = true;
        }
    }
}
