/*
 * One waterfall bar: its category, its value, and whether it is a summary bar.
 */
namespace BelveRio.Models.DataVisualisationModels
{
    public class WaterfallDataModel
    {
        public double Value { get; set; }
        public string Category { get; set; }
        public bool IsSummary { get; set; }
    }
}
