/*
 * Extends the shared analysis-object contract with a map's page, base object, definition and
 * enabled state.
 */
using CalvoVia.Controls.Map;

namespace VelnoNia.PresInterfaces
{
    public interface IMapObj:IStarLightLanravanObj
    {
        IStarMainPage MainPage { get; set; }
        MapBaseObj MapBaseObj { get; set; }
        PresMapDef MapDef  { get; set; }
        bool Enabled { get; set; }

    }
}
