/*
 * One pie slice: a row caption and its numeric value.
 */
using CalvoVia.MetaInfos;

namespace BelveRio.Models.DataVisualisationModels
{
    public class PieDataModel
    {
        public string RowCaption { get; set; }
        public double RowValue { get; set; }
    }
}
