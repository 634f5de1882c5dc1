/*
 * Maps a map shape to a numeric value for a DevExpress map colorizer. The shape's name attribute
 * is read and looked up in the region-to-value dictionary passed to the constructor, so the
 * dictionary's keys must match the shape names as they are stored in the map data.
 */
using DevExpress.Xpf.Map;

namespace SolriNia.WPF.Map
{
    public class ColorizerValueProviderByName : IColorizerValueProvider
    {
        private readonly Dictionary<string, double> _regionValues;

        public ColorizerValueProviderByName(Dictionary<string, double> regionValues)
        {
            _regionValues = regionValues;
        }

        public double GetValue(object item)
        {
            if (item is MapPath mapPath)
            {
                var shapeName = mapPath.Attributes["NAME"]?.Value?.ToString();
                if (string.IsNullOrWhiteSpace(shapeName))
                {
                    // Try alternate lowercase
                    shapeName = mapPath.Attributes["name"]?.Value?.ToString();
                }
                // Fallback: Use "NAME_FORMA" attribute if no name was found
                if (string.IsNullOrWhiteSpace(shapeName))
                {
                    shapeName = mapPath.Attributes["NAME_FORMA"]?.Value?.ToString();
                }

                // The lookup is exact under the dictionary's own comparer. A non-MapPath item, a
                // blank name or a name missing from the dictionary all fall through to
                // double.MinValue.
                if (!string.IsNullOrWhiteSpace(shapeName) &&
                    _regionValues.TryGetValue(shapeName, out var value))
                {
                    return value;
                }
            }

            // Fallback for missing entries (shouldn't happen with good data)
            return double.MinValue;
        }

    }
}
