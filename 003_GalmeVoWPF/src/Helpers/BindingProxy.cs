/*
 * A Freezable holding one object in its Data dependency property; CreateInstanceCore returns a new
 * BindingProxy, which WPF calls when cloning or freezing the Freezable.
 */
using System.Windows;
using Freezable = System.Windows.Freezable;

namespace GalmeVo.WPF.Helpers
{
  public class BindingProxy : Freezable
  {
    protected override Freezable CreateInstanceCore()
    {
      return new BindingProxy();
    }

    public object Data
    {
      get { return GetValue(DataProperty); }
      set { SetValue(DataProperty, value); }
    }

    public static readonly DependencyProperty DataProperty =
      DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new PropertyMetadata(null));
  }
}
