/*
 * Contract for an object exposing a map definition, its start coordinates, zoom, style, ranges and
 * table resource ID; MapDef and MapRanges are read-only, other values settable.
 */
using BelveRio;
using CalvoVia.Controls.Map;

namespace SolriNia.WPF.MapOptions
{
    public interface IMapDefinitionSettingsProvider
    {
        public PresMapDef MapDef { get; }
        public double StartLattitude { get; set; }
        public double StartLongitude{ get; set; }
        public double Zoom { get; set; }
        public bool CheckCoordinates { get; set; }
        public MapRanges MapRanges { get; }
        public EMapStyle MapStyle { get; set; }
        public string TableResourceID { get; set; }

        public void CreateNewMapRanges();
    }
}
