/*
 * Describes one colored band of a gauge that lies between a start threshold and an end threshold.
 */
namespace SolriNia.WPF.Models
{
    public class GaugeRangeEntry
    {
        public double StartThreshold { get; set; }
        public double EndThreshold { get; set; }
        public string Color { get; set; }
        public string ARGB { get; set; }

        #region C-Tor(s)

        /// <summary>
        /// The hex color is stored in ARGB, while this constructor sets Color to an empty string.
        /// </summary>
        public GaugeRangeEntry(double pmStartThreshold, double pmEndThreshold, string pmColorHex)
        {
            this.StartThreshold = pmStartThreshold;
            this.EndThreshold = pmEndThreshold;
            this.Color = "";
            this.ARGB = pmColorHex;
        }

        #endregion
    }
}
