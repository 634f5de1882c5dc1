/*
 * Gauge kinds 0 to 3; default(EGaugeType) is Vertical.
 */
namespace CalvoVia.Controls.Tacho
{
 public enum EGaugeType 
    {
     Vertical,
     Horizontal,
     Radial,
     Digital
    }
}
