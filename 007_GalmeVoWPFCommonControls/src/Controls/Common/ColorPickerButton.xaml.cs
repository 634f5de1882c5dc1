using System.Windows.Controls;

#nullable enable
namespace GalmeVo.WPF.CommonControls.Controls.Common
{
  /// <summary>Interaction logic for ColorPickerButton.xaml</summary>
  public partial class ColorPickerButton : Button
  {
    /// <summary>Initializes a new instance of this class.</summary>
    public ColorPickerButton() => this.InitializeComponent();
  }
}
