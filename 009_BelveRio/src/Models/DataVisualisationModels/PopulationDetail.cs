/*
 * One country record with continent, growth, population and a System.Drawing color for display.
 */
using System.Drawing;

namespace BelveRio.Models.DataVisualisationModels
{
    public class PopulationDetail
    {
        public string Continent { get; set; }
        public string Country { get; set; }
        public double Growth { get; set; }
        public double Population { get; set; }
        public Color Color { get; set; }
    }
}
