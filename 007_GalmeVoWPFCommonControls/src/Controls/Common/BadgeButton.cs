/*
 * A button with a count badge. Setting the string Count runs a callback that sets BadgeVisibility:
 * visible when Count parses to a non-zero integer, hidden otherwise. Dispose releases an internal
 * handle once.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

#nullable enable
namespace GalmeVo.WPF.CommonControls.Controls.Common
{
  /// <summary>Button showing a count badge</summary>
  public class BadgeButton : Button, IDisposable
  {
    /// <summary>
    /// Only released by Dispose(true).
    /// </summary>
    private SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
    private bool rtDisposed;
    /// <summary>Count Property</summary>
    public static readonly DependencyProperty CountProperty = DependencyProperty.Register(nameof (Count), typeof (string), typeof (BadgeButton), new PropertyMetadata("0", new PropertyChangedCallback(BadgeButton.OnCountChanged)));
    /// <summary>BadgeVisibility Property</summary>
    public static readonly DependencyProperty BadgeVisibilityProperty = DependencyProperty.Register(nameof (BadgeVisibility), typeof (Visibility), typeof (BadgeButton), new PropertyMetadata(Visibility.Hidden, null));

    /// <summary>Initializes a new instance of this class.</summary>
    public BadgeButton() => this.DefaultStyleKey = typeof (BadgeButton);

    /// <summary>Badge content</summary>
    public string? Count
    {
      // Count defaults to "0", which matches the Hidden default of BadgeVisibility, so the badge
      // starts hidden.
      get => (string) this.GetValue(BadgeButton.CountProperty);
      set => this.SetValue(BadgeButton.CountProperty, value);
    }

    /// <summary>
    /// WPF calls this only when Count actually changes value, so setting the same string again has
    /// no effect.
    /// </summary>
    private static void OnCountChanged(
      DependencyObject d,
      DependencyPropertyChangedEventArgs e)
    {
      // A failed parse leaves count at 0. So "abc", "" and null hide the badge, and so does
      // "99999999999", which is beyond the int range. "5" and "-3" show it.
      int.TryParse(e.NewValue?.ToString(), out int count);
      if (count != 0)
        d.SetValue(BadgeButton.BadgeVisibilityProperty, Visibility.Visible);
      else
        d.SetValue(BadgeButton.BadgeVisibilityProperty, Visibility.Hidden);
    }

    /// <summary>Visibility indicating whether badge is visible or not</summary>
    public Visibility BadgeVisibility
    {
      // This can be set directly, but the next change to Count overwrites it.
      get => (Visibility) this.GetValue(BadgeButton.BadgeVisibilityProperty);
      set => this.SetValue(BadgeButton.BadgeVisibilityProperty, value);
    }

    /// <summary>Dispose object</summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// rtDisposed makes repeated Dispose calls harmless.
    /// </summary>
    private void Dispose(bool pmDisposing)
    {
      if (this.rtDisposed)
        return;
      if (pmDisposing)
        this.rtHandle.Dispose();
      this.rtDisposed = true;
    }
  }
}
