/*
 * Map display styles, numbered 0 to 9 by position; inserting a member renumbers all later ones.
 */
namespace CalvoVia.Controls.Map
{
 public enum EMapStyle
    {
        WhiteBackground,
        BlackBackground,
        OpenStreetMaps,
        WebMapServiceBased,
        BingRoad,
        BingAerial,
        BingAerialWithRoads,
        BingTerrain,
        BingAerial3D,
        BingAerial3DWithRoads
    }

}
