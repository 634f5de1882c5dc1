/*
 * Draws one value as a horizontal bar, using separate rectangles for the negative and positive
 * parts and an optional value text. Callers set BarWidth, DataTextVisible and the Init methods
 * before BarWidthRatio. The ratio setter reads the stored width and the text's visibility only at
 * the moment it runs, so later changes do not resize the bars.
 */
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Media;

namespace SolriNia.WPF.Table;

/// <summary> Interaction logic for DataBar.xaml </summary>
public sealed partial class DataBar : UserControl
{
    private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

    private bool rtDisposed = false;

    /// <summary>
    /// Pixel width the bar may span; it stays 80 unless BarWidth sets it.
    /// </summary>
    private int rtBarWidth = 80;

    #region constructors

    public DataBar()
    {
        InitializeComponent();
    }

    #endregion

    #region public properties

    public int BarWidth { set { rtBarWidth = value; } }

    public double BarWidthRatio
    {
        set
        {
            // The sign picks which rectangle is drawn and the other is zeroed, and 40 pixels are
            // kept for the text while it is visible. With width 80, a ratio of -0.5 gives a
            // negative bar of 20 with the text shown and 40 without it.
            if (value < 0.0)
            {
                value *= -1;
                RctPositiv.Width = 0;

                if (Tbvalue.Visibility == System.Windows.Visibility.Visible)
                    RctNegativ.Width = Math.Max(0.0, (rtBarWidth - 40) * value);
                else
                    RctNegativ.Width = rtBarWidth * value;
            }
            else
            {
                if (value > 0.0)
                {
                    RctNegativ.Width = 0;

                    if (Tbvalue.Visibility == System.Windows.Visibility.Visible)
                        RctPositiv.Width = Math.Max(0.0, (rtBarWidth - 40) * value);
                    else
                        RctPositiv.Width = rtBarWidth * value;
                }
                else
                {
                    // Zero, or NaN, which fails both comparisons, clears both rectangles.
                    RctNegativ.Width = 0;
                    RctPositiv.Width = 0;
                }
            }
        }
    }

    public SolidColorBrush Fill
    {
        set
        {
            RctNegativ.Fill = value;
            RctPositiv.Fill = value;
        }
    }

    public string DataText
    {
        set
        {
            Tbvalue.Text = value;
        }
    }

    public void InitAllNegativ()
    {
        // Collapses the positive column so the whole width belongs to the negative side.
        ColPositiv.Width = new System.Windows.GridLength(0);
    }

    public void InitAllPositiv()
    {
        ColNegativ.Width = new System.Windows.GridLength(0);
    }

    public bool DataTextVisible
    {
        set
        {
            // Only false has an effect; passing true leaves the current visibility as it is.
            if (!value)
            {
                Tbvalue.Visibility = System.Windows.Visibility.Collapsed;
                ColText.Width = new System.Windows.GridLength(0);
            }
        }
    }
    #endregion

    #region public methods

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

    #endregion

}
