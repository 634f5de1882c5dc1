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
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.Themes;
using Unity;

namespace GalmeVo.WPF.Presentation.Helpers;

/// <summary>
/// Creates chart objects and loads their data.
/// </summary>
public class GraphObjFactory : IGraphObjFactory
{
    /// <summary>
    /// Creates a chart object for the given presentation object and attaches it to the star object.
    /// </summary>
    /// <param name="starMainPage">The main page hosting the chart.</param>
    /// <param name="pmPresBaseObj">The presentation object describing the chart.</param>
    /// <param name="lcStarObj">The star object the chart is attached to.</param>
    /// <returns>The chart object, or null if no data could be loaded.</returns>
    public async Task<IGraphObj> CreateGraphObj(IStarMainPage starMainPage, PresBaseObj pmPresBaseObj, IStarObj lcStarObj)
    {
        // A presentation object that is not a GraphBaseObj makes tobj null and the theme
        // initializer throws.
        var tobj = pmPresBaseObj as GraphBaseObj;
        var graph = new GraphObj(starMainPage as StarMainPage, lcStarObj as StarObj, tobj);

        // The theme item identifies the chart on the server by group, resource ID and chart type.
        var theme = new LanravanThemeItem()
        {
            GroupId = tobj.GroupID,
            Type = ELanravanThemeItemType.mteCHART,
            Caption = tobj.ResourceCaption,
            ResourceID = tobj.ResourceID
        };

        var someData = await GetAllPowerAsync(theme);
        if (someData != null)
        {
            // Without a control ID from the server, the chart's own resource ID is used.
            if (someData.ActiveAllPowerControlID == null)
            {
                someData.ActiveAllPowerControlID = tobj.ResourceID;
            }
            graph.AllPowerData = someData;
        }
        else
        {
            // Returns null before the star object is touched, so a failed load leaves it
            // unchanged.
            return null;
        }

        if (lcStarObj != null)
        {
            // LanravanObj is set first because the Graph assignment goes through it.
            lcStarObj.LanravanObj = graph;
            lcStarObj.LanravanObj.Graph = graph;
            lcStarObj.ThemeItem = theme;
        }

        return graph;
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
            e.WriteToDebug(72, "GetAllPowerAsync");
            return null;
        }
    }
}
