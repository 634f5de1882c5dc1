/*
 * One threshold entry for a map range or traffic light. It holds a threshold value, a color
 * string, icon names for the point and the delete button, and optionally a custom icon's bytes and
 * color info. The shorter constructor chains to the full one with no custom icon.
 */
using CalvoVia.Appearance;

namespace BelveRio.Models
{
    public class MapRangeOrTrafficLightEntry
    {
        public double Threshold { get; set; }
        
        public string IconNamePoi { get; set; }
        public byte[] IconArray { get; set; }
        public string IconColorInfo { get; set; }
        public string IconNameDelButton { get; set; }

        public string ARGB { get; set; } //#FB000000
        public ArgbColor QueryColor { get; set; }


        /// <summary>
        /// An entry without a custom icon: IconArray and IconColorInfo stay null.
        /// </summary>
        public MapRangeOrTrafficLightEntry(double pmThreshold, string pmColorHex, string pmIconNamePoi, string pmIconNameDelButton)
            : this(pmThreshold, pmColorHex, pmIconNamePoi, pmIconNameDelButton, null, null)
        {
        }

        public MapRangeOrTrafficLightEntry(double pmThreshold, string pmColorHex, string pmIconNamePoi, string pmIconNameDelButton,
            byte[] pmIconArray, string pmIconColorInfo)
        {
            // The color text is stored only in ARGB; neither constructor assigns QueryColor.
            Threshold = pmThreshold;
            ARGB = pmColorHex;
            IconNamePoi = pmIconNamePoi;
            IconNameDelButton = pmIconNameDelButton;
            IconArray = pmIconArray;
            IconColorInfo = pmIconColorInfo;
        }
    }
}
