/*
 * Declares an empty public class whose only member is a parameterless constructor.
 */
namespace Lanravan.StarLight.Controls
{
    public class MapSource
    {
        public MapSource()
        {
        }
    }
}
