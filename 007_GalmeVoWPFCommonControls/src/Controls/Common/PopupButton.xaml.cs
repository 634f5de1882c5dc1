/*
 * A clickable caption button that keeps its full text in the Tag of the caption and of its top,
 * next and previous buttons, while the caption may show a shortened form. The constructors chain:
 * the parameterless one loads the XAML, the text one fills and truncates the caption, and the
 * width one sizes the grid and stores the drag flags. Click is raised both by the inner button and
 * when the left mouse button is released over the caption. A left-button press on the caption
 * records a start point, and the mouse-move handler compares against it before starting a drag
 * that carries the element name and, if there is one, a StarElement.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalmeVo.WPF.StaticHelpers;
using CalvoVia.Appearance;
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    /// <summary>
    /// Interaction logic for PopupButton.xaml
    /// </summary>
    public partial class PopupButton : IDisposable
    {
        public PopupButton()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Text longer than 50 characters is shown as its first 45 characters plus "...", so a
        /// 60-character string displays 48 characters. Every Tag still receives the untruncated
        /// string, and Text returns that full string.
        /// </summary>
        public PopupButton(string pmText) : this()
        {
            // All caption and Tag setup is skipped when the caption element was not created by
            // InitializeComponent.
            if (this.CtlTextBlock != null)
            {
                this.CtlTextBlock.Text = pmText;
                if (pmText != null && pmText.Length > 50)
                {
                    this.CtlTextBlock.Text = pmText.Substring(0, 45) + "...";
                }

                this.CtlTextBlock.Tag = pmText;
                this.btnTopMember.Tag = pmText;
                this.btnNext.Tag = pmText;
                this.btnPrev.Tag = pmText;
            }
        }

        /// <summary>
        /// The grid gets 95% of the given width, so 200 gives 200 - 10 = 190. The drag flags are
        /// stored after the text constructor has already run.
        /// </summary>
        public PopupButton(string pmText, double width, bool allowDragAndDrop = true, bool isVerticalChild = false) : this(pmText)
        {
            if (this.GrdButton != null)
            {
                this.GrdButton.Width = width - (width / 20);
            }

            _allowDragAndDrop = allowDragAndDrop;
            _isChildOfVerticalWrappanel = isVerticalChild;
        }

        public object Tag2 { get; set; }

        /// <summary>
        /// Foreground prefers topElementColor over baseElementColor, and a non-empty ForeColor from
        /// presAppearance overrides both because it is applied last. A non-empty BackColor paints
        /// the caption, the control and the grid. An empty one gives the caption and the control
        /// the brush the helper returns for null and leaves the grid unchanged. A null
        /// presAppearance leaves all backgrounds as they were.
        /// </summary>
        public void SetStylesForPopupButtonText(PresAppearance presAppearance, ArgbColor topElementColor = null, ArgbColor baseElementColor = null)
        {
            if (topElementColor != null)
            {
                this.CtlTextBlock.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(topElementColor);
            }
            else if (baseElementColor != null)
            {
                this.CtlTextBlock.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(baseElementColor);
            }

            if (presAppearance != null)
            {
                if (!presAppearance.BackColor.isEmpty)
                {
                    this.CtlTextBlock.Background = StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);
                    this.Background = StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);
                    this.GrdButton.Background = StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);
                }
                else
                {
                    this.CtlTextBlock.Background = StyleHelper.GetSolidColorBrushFromArgbColor(null);
                    this.Background = StyleHelper.GetSolidColorBrushFromArgbColor(null);
                }

                if (!presAppearance.ForeColor.isEmpty)
                {
                    this.CtlTextBlock.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.ForeColor);
                }
            }
        }

        public event RoutedEventHandler Click;
        public event RoutedEventHandler LeftMouseButtonDown;

        /// <summary>
        /// Tag reads and writes only the caption's Tag, the same slot the text constructor fills,
        /// so setting Tag also changes what Text returns.
        /// </summary>
        public object Tag
        {
            get { return this.CtlTextBlock.Tag; }
            set
            {
                this.CtlTextBlock.Tag = value;
            }
        }

        /// <summary>
        /// Values of 74 or less are ignored. For a larger value the caption gets value minus 74 and
        /// the control gets the full value, so 200 gives a caption of 126 and a control of 200. The
        /// inner button also gets an 18-unit right margin.
        /// </summary>
        public double Width
        {
            set
            {
                if (value > 74)
                {
                    this.CtlButton.Margin = new Thickness(0, 0, 18, 0);
                    this.CtlTextBlock.Width = value - 74;
                    base.Width = value;
                }
            }
        }

        /// <summary>
        /// The same height goes to the inner button, the top, previous and next buttons, and the
        /// caption. The control's own Height is not set here.
        /// </summary>
        public double Height
        {
            set
            {
                this.CtlButton.Height = value;
                this.btnTopMember.Height = value;
                this.btnPrev.Height = value;
                this.btnNext.Height = value;
                this.CtlTextBlock.Height = value;
            }
        }

        public TextBlock TextBlock
        {
            get { return this.CtlTextBlock; }
        }

        public string Text
        {
            // This returns the caption's Tag as a string, which is the full text rather than the
            // possibly shortened display. The setter changes only the Tag, not the visible
            // caption.
            get { return this.CtlTextBlock.Tag.ToString(); }
            set
            {
                this.CtlTextBlock.Tag = value;
            }
        }

        public System.Windows.Media.Brush BackgroundBrush
        {
            set
            {
                this.GrdButton.Background = value;
            }
        }

        /// <summary>
        /// On touch enter the caption shows a hand cursor, and the exit handler below restores the
        /// arrow.
        /// </summary>
        private void CtlTextBlockOnPointerEntered(
            object pmSender,
            System.Windows.Input.TouchEventArgs pmE
        )
        {
            this.TextBlock.Cursor = Cursors.Hand;
        }

        private void CtlTextBlockOnPointerExited(
            object pmSender,
            System.Windows.Input.TouchEventArgs pmE
        )
        {
            this.TextBlock.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// The inner button's click is re-raised as this control's Click, with the control as
        /// sender.
        /// </summary>
        private void CtlButton_Click(object pmSender, RoutedEventArgs pmE)
        {
            this.Click?.Invoke(this, pmE);
        }

        #region IDisposable Implementation

        private bool rtDisposed = false;
        /// <summary>
        /// This handle is the only resource the explicit Dispose path releases. rtDisposed makes
        /// any later Dispose call do nothing.
        /// </summary>
        private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// See http://www.codeproject.com/Articles/15360/Implementing-IDisposable-and-the-Dispose-Pattern-P,
        /// only discipline required to implement the following pattern of code.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);       // Remove from the finalise queue
        }
        #endregion 

        /// <summary>
        /// Dispose (private so cannot be accessed by external callers).
        /// </summary>
        /// <param name="disposing">True if called from Dispose(), false this has been called from the runtime finalize method.</param>
        private void Dispose(bool disposing)
        {
            // If we're already disposed then don't execute the disposal code.  Prevents unmanaged resources being
            // cleaned twice (already happened once during Dispose).
            if (this.rtDisposed) return;

            // Only the public Dispose passes true. rtDisposed is set on both paths, so the handle
            // is released at most once.
            if (disposing)
            {
                // Free the managed resources
                this.rtHandle.Dispose();
            }

            // No unmanaged resources here so no need to do anything in the finalize case.

            this.rtDisposed = true;
        }

        /// <summary>
        /// For drag drop operation of slice and breakdown elements
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CtlTextBlock_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The position is taken relative to the root, the same reference the move handler
            // uses, so the two points can be subtracted directly.
            this._startPoint = e.GetPosition(null);
        }

        private void CtlHyperlink_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// A drag starts only while the left button is held and the pointer has moved farther than
        /// the system minimum drag distance on either axis. For example, a start of (100,100) and a
        /// current point of (100,120) compares the vertical difference of 20 with
        /// MinimumVerticalDragDistance.
        /// </summary>
        private void CtlTextBlock_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point pos = e.GetPosition(null);
                Vector diff = this._startPoint - pos;
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    FrameworkElement ctl = sender as System.Windows.FrameworkElement;
                    // The caption's Tag may hold a StarElement; any other value yields no element.
                    StarElement starTag = ctl.Tag as StarElement;
                    // The "Name" data is the sender element's Name, not the caption text.
                    string dragText = ctl.Name;
                    // An abstract StarElement in Tag2 replaces the one taken from the sender's
                    // Tag. A non-abstract one is ignored.
                    StarElement starDisplayLoader = this.Tag2 as StarElement;
                    if (starDisplayLoader != null)
                    {
                        if (starDisplayLoader.isAbstract == true)
                        {
                            starTag = starDisplayLoader;
                        }
                    }
                    DataObject dragData = new DataObject();
                    dragData.SetData("Name", dragText);
                    if (starTag != null)
                    {
                        dragData.SetData("starElement", starTag);
                    }
                    // When dragging is disallowed, the drag still starts with the same data but
                    // offers DragDropEffects.None, so no drop effect is permitted.
                    if (_allowDragAndDrop)
                    {
                        DragDrop.DoDragDrop(ctl, dragData, DragDropEffects.Scroll | DragDropEffects.Copy | DragDropEffects.Move);
                    }
                    else
                    {
                        DragDrop.DoDragDrop(ctl, dragData, DragDropEffects.None);
                    }

                }
            }
        }

        /// <summary>
        /// Releasing the left button over the caption raises Click with the mouse event arguments,
        /// alongside the inner button's own Click.
        /// </summary>
        private void CtlTextBlock_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.Click?.Invoke(this, e);
        }

        private void tbNextPrev_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void CtlTextBlock_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        public bool _isChildOfVerticalWrappanel;
        private Point _startPoint;
        /// <summary>
        /// This flag is set only by the width constructor. It stays false for the parameterless and
        /// text constructors, so drags from those offer no effect.
        /// </summary>
        private readonly bool _allowDragAndDrop;
    }
}
