
/*
 * One scatter point, given only by its X and Y values.
 */
namespace BelveRio.Models.DataVisualisationModels
{
    public class ScatterDataModel
    {
        public double XValue { get; set; }
        public double YValue { get; set; }

    }
}
