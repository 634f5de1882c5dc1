/*
 * One bubble point: a row caption with X, Y and Z values, each axis paired with its own caption
 * text.
 */
using CalvoVia.MetaInfos;

namespace BelveRio.Models.DataVisualisationModels
{
    public class BubbleDataModel
    {
        public string RowCaption { get; set; }
        public double XValue { get; set; }
        public double YValue { get; set; }
        public double ZValue { get; set; }
        public string XCaption { get; set; }
        public string YCaption { get; set; }
        public string ZCaption { get; set; }
    }
}
