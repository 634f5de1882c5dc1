/*
 * One chart column: its caption, a nullable value per row, and two sums stored alongside.
 */
namespace BelveRio.Models.DataVisualisationModels
{
    public class ColumnDataModel
    {
        public string ColCaption { get; set; }
        public double?[] RowValues { get; set; }
        public double ColValSum { get; set; }
        public double ColValDummySum { get; set; }
    }
}
