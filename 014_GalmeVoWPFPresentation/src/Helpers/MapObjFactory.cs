using System;
using System.Threading.Tasks;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Presentation.NativeControls;
using BelveRio.Helpers;
using VelnoNia;
using VelnoNia.Factories;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.Themes;
using Unity;

namespace GalmeVo.WPF.Presentation.Helpers;

public class MapObjFactory : IMapObjFactory
{
    /// <summary>
    /// Creates a map object for the given presentation object and attaches it to the star object.
    /// </summary>
    /// <param name="starMainPage">The main page hosting the map.</param>
    /// <param name="pmPresBaseObj">The presentation object describing the map.</param>
    /// <param name="lcStarObj">The star object the map is attached to.</param>
    /// <returns>The map object, or null if no data could be loaded.</returns>
    public async Task<IMapObj> CreateMapObj(IStarMainPage starMainPage, PresBaseObj pmPresBaseObj, IStarObj lcStarObj)
    {
        // A presentation object that is not a MapBaseObj makes tobj null and the theme initializer
        // throws.
        var tobj = pmPresBaseObj as MapBaseObj;
        var map = new MapObj(starMainPage as StarMainPage, lcStarObj as StarObj, tobj);

        // Maps are requested from the server with the graphic theme item type.
        var theme = new LanravanThemeItem()
        {
            GroupId = tobj.GroupID,
            Type = ELanravanThemeItemType.mteGRAPHIC,
            Caption = tobj.ResourceCaption,
            ResourceID = tobj.ResourceID
        };

        var someData = await GetAllPowerAsync(theme);
        if (someData != null)
        {
            map.AllPowerData = someData;

            // The star object is updated only after data loaded; a null star object still gets a
            // map returned.
            if (lcStarObj != null)
            {
                lcStarObj.LanravanObj = map;
                lcStarObj.LanravanObj.Map = map;
                lcStarObj.ThemeItem = theme;
            }
        }
        else
        {
            return null;
        }

        return map;
    }

    /// <summary>
    /// Returns null for a null theme item or when the server call throws; the exception is logged.
    /// </summary>
    public async Task<AllPowerResult> GetAllPowerAsync(LanravanThemeItem pmLanravanThemeItem)
    {
        try
        {
            AllPowerResult? lcRet = null;

            if (pmLanravanThemeItem != null)
            {
                lcRet = await PresentationInstances.Container.Resolve<IWcfConnector>()
                    .GetAllPowerAsync(pmLanravanThemeItem, false, false);
            }

            return lcRet;
        }
        catch (Exception e)
        {
            Logger.Log(e);
            e.WriteToDebug(68, "GetAllPowerAsync");
            return null;
        }
    }
}
