/*
 * Builds a native tacho control for a tacho definition and loads its data from the server,
 * following the same steps as the table factory. The definition is described by a
 * LanravanThemeItem, and GetAllPowerAsync fetches its result through the IWcfConnector from the
 * shared container. A non-null result is stored on the control and linked to the star object.
 * Unlike the table path, the result's ErrorList is not checked here.
 */
using System;
using System.Threading.Tasks;
using GalmeVo.WPF.Presentation.Helpers;

namespace GalmeVo.WPF.Presentation.Factories;

using VelnoNia.Factories;
using VelnoNia;
using VelnoNia.Helpers;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls;
using CalvoVia.Controls.Tacho;
using CalvoVia.Themes;
using Unity;

public class TachoObjFactory : ITachoObjFactory
{
    public async Task<ITachoObj> CreateTachoObj(IStarMainPage starMainPage,PresBaseObj pmPresBaseObj, IStarObj lcStarObj)
    {
        var tachoBaseObj = pmPresBaseObj as TachoBaseObj;
        var tacho = new NativeControls.TachoObj(starMainPage as MainPage.StarMainPage, lcStarObj as MainPage.StarObj, tachoBaseObj); 

        var item = new LanravanThemeItem
        {
            GroupId = tachoBaseObj.GroupID,
            Type = ELanravanThemeItemType.TachoBaseObj,
            Caption = tachoBaseObj.ResourceCaption,
            ResourceID = tachoBaseObj.ResourceID
        };

       var allPowerResult = await GetAllPowerAsync(item);

       // A null result, which comes from a logged exception, gives null and leaves the star object
       // unchanged.
       if (allPowerResult != null)
       {
           tacho.AllPowerData = allPowerResult;
           if (lcStarObj != null)
           {
               lcStarObj.LanravanObj = tacho;
               lcStarObj.LanravanObj.Tacho = tacho;
               lcStarObj.ThemeItem = item;
           }
       }
       else
       {
         
           return null;
       }

       return tacho;

    }

    /// <inheritdoc />
    public async Task<AllPowerResult> GetAllPowerAsync(LanravanThemeItem pmLanravanThemeItem)
    {
        // Returns null both when the item is null and when the call throws, after logging the
        // exception.
        try
        {
            AllPowerResult lcAllPower = null;

            if (pmLanravanThemeItem != null)
            {
                lcAllPower = await PresentationInstances.Container.Resolve<IWcfConnector>().GetAllPowerAsync(pmLanravanThemeItem, false, false);
            }


            return lcAllPower;
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
            PresHelper.WriteToDebug(ex);
            return null;
        }
    }
}
