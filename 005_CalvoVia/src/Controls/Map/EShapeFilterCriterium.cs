/*
 * Shape filter criteria 0 to 5; the explicit Exact = 5 matches its position and leaves no gap.
 */
namespace CalvoVia.Controls.Map
{
    public enum EShapeFilterCriterium
    {
      None=0,
      Equals,
      StartsWith,
      EndsWith,
      Contains,
      Exact = 5
    }
}
