using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;

namespace SolriNia.WPF.Controls;

public partial class PropertyHeaderSwitchControl : UserControl, IDisposable
{
  #region CTOR

  public PropertyHeaderSwitchControl()
  {
    InitializeComponent();

    // The switch starts checked, so a caller that never sets IsChecked sees true rather than null.
    Switch.IsChecked = true;
  }
  #endregion CTOR

  #region Public Properies

  /// <summary>
  /// Check-value of switch.
  /// </summary>
  public bool? IsChecked
  {
    get
    {
      return Switch.IsChecked;
    }
    set
    {
      Switch.IsChecked = value;
    }
  }

  /// <summary>
  /// Text for switch-textblock.
  /// </summary>
  [Description("PropertyHeaderSwitch Label (leftside)"), Category("Data")]
  public string Text
  {
    get { return Label.Text; }
    set { Label.Text = value; }
  }

  #endregion Public Properies

  #region Public Events

  public event RoutedEventHandler Toggled;

  /// <summary>
  /// Wired to the ToggleButton's Click in XAML, so only user clicks raise Toggled; setting
  /// IsChecked in code does not.
  /// </summary>
  private void SwitchWasToggeled(object sender, RoutedEventArgs routedEventArgs)
  {
    if (Toggled != null)
    {
      // Passes this control as sender instead of the inner ToggleButton, so handlers can tell
      // which header toggled.
      Toggled(this, routedEventArgs);
    }
  }

  #endregion Public Events

  #region Switch Styling

  [Description("Width Label"), Category("Data")]
  public double LabelWidth
  {
    // Maps to MinWidth, not Width: the label grows past this value for longer text, which keeps
    // labels of stacked headers aligned without clipping.
    get { return Label.MinWidth; }
    set { Label.MinWidth = value; }
  }

  #endregion Switch Styling

  #region IDisposable

  /// <summary>
  /// Dispose resources of control
  /// </summary>
  public void Dispose()
  {
    // Dispose(true) releases the handle once; a second call is ignored through rtDisposed.
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  #region Variables
  // Flag: Has Dispose already been called?
  bool rtDisposed;

  // SafeHandle to control unmanaged resources
  readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

  #endregion Variables
  #region Private Members
  // Dispose(bool disposing) executes in two distinct scenarios.
  // If disposing equals true, the method has been called directly
  // or indirectly by a user's code. Managed and unmanaged resources
  // can be disposed.
  // If disposing equals false, the method has been called by the 
  // runtime from inside the finalizer and should not reference other 
  // objects. Only unmanaged resources can be disposed.
  private void Dispose(bool pmDisposing)
  {
    // Check to see if Dispose has already been called.
    if (!rtDisposed)
    {
      // If disposing equals true, dispose all managed 
      // and unmanaged resources.
      if (pmDisposing)
      {
        // Release the handle
        rtHandle.Dispose();
      }

      // Note disposing has been done.
      rtDisposed = true;
    }
  }
  #endregion Private Members
  #endregion IDisposable

}
