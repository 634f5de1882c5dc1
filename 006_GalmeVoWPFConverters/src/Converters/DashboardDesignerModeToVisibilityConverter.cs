/*
 * Maps each EDesignerMode to a Visibility set from XAML, with no reverse conversion.
 */
using VelnoNia.PresInterfaces;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GalmeVo.WPF.Converters.Converters
{
  public class DashboardDesignerModeToVisibilityConverter : IValueConverter
  {
    #region Properties

    /// <summary>
    /// Has no initializer, so it takes the enum default, Visible; with the defaults only Designer
    /// mode shows content and Runtime and None collapse it.
    /// </summary>
    public Visibility DesignerVisibility { get; set; }

    public Visibility NoneVisibility { get; set; } = Visibility.Collapsed;

    public Visibility RuntimeVisibility { get; set; } = Visibility.Collapsed;

    #endregion

    #region Methods and Implement 

    #region Methods

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value is EDesignerMode designerMode)
      {
        // Any EDesignerMode value outside the three named ones throws, as does a value of another
        // type below.
        return designerMode switch
               {
                 EDesignerMode.Runtime => RuntimeVisibility,
                 EDesignerMode.Designer => DesignerVisibility,
                 EDesignerMode.None => NoneVisibility,
                 _ => throw new ArgumentException(
                        "Agrument 'value' isn't a correct value of EDesignerMode"
                      )
               };
      }

      throw new ArgumentException("Agrument 'value' isn't a correct value of EDesignerMode");
    }

    public object ConvertBack(
      object value,
      Type targetType,
      object parameter,
      CultureInfo culture) => throw new NotImplementedException();

    #endregion

    #endregion
  }
}
