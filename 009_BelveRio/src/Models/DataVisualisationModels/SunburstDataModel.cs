/*
 * One sunburst value with its path of level captions, held both as an array and as six fixed
 * properties for levels 0 to 5.
 */
namespace BelveRio.Models.DataVisualisationModels
{
    public class SunburstDataModel
    {
        public string[] LevelCaptions { get; set; }
        public string Level_0_Caption { get; set; }
        public string Level_1_Caption { get; set; }
        public string Level_2_Caption { get; set; }
        public string Level_3_Caption { get; set; }
        public string Level_4_Caption { get; set; }
        public string Level_5_Caption { get; set; }
        public double Value { get; set; }
    }
}
