/*
 * Small gauge appearances 0 to 7; each explicit number continues the count, so none share a value.
 */
namespace CalvoVia.Controls.Tacho
{
  public enum ESmallGaugeAppearance
    {
        Vertical,
        Horizontal,
        Radial,
        Circular = 3,
        GreenBlackTheme = 4,
        KnightTheme = 5,
        LinearHorizontal = 6,
        LinearVertical = 7
    }
}
