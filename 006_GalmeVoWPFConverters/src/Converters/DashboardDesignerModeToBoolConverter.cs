/*
 * Maps each EDesignerMode to a bool set from XAML, with no reverse conversion.
 */
using VelnoNia.PresInterfaces;
using System;
using System.Globalization;
using System.Windows.Data;

namespace GalmeVo.WPF.Converters.Converters
{
  public class DashboardDesignerModeToBoolConverter : IValueConverter
  {
    #region Properties

    /// <summary>
    /// With the defaults, Designer and None give true and Runtime gives false.
    /// </summary>
    public bool DesignerBool { get; set; } = true;

    public bool NoneBool { get; set; } = true;

    public bool RuntimeBool { get; set; }

    #endregion

    #region Methods and Implement 

    #region Methods

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value is EDesignerMode designerMode)
      {
        // A value cast to EDesignerMode that matches no named member reaches the discard arm and
        // throws.
        return designerMode switch
               {
                 EDesignerMode.Runtime => RuntimeBool,
                 EDesignerMode.Designer => DesignerBool,
                 EDesignerMode.None => NoneBool,
                 _ => throw new ArgumentException(
                        "Agrument 'value' isn't a correct value of EDesignerMode"
                      )
               };
      }

      // Null and values of any other type also throw, so the binding source must always carry an
      // EDesignerMode.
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
