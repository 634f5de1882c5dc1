/*
 * Builds a native table control for a table definition and loads its data from the server.
 * CreateTableObj describes the definition as a LanravanThemeItem and passes it to
 * GetAllPowerAsync, which calls the IWcfConnector resolved from the shared container. Only when
 * the result is not null is the data stored on the control and the control linked to the given
 * star object. If the result carries an ErrorList, the errors are shown in a dialog and null is
 * returned instead of the table.
 */
using System.Threading.Tasks;

namespace GalmeVo.WPF.Presentation.Factories;

using VelnoNia.Factories;
using System;
using GalmeVo.WPF.Presentation.Helpers;
using VelnoNia;
using VelnoNia.Helpers;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls;
using CalvoVia.Controls.Table;
using CalvoVia.Themes;
using Unity;

public class TableObjFactory : ITableObjFactory
{
    public TableObjFactory() { }

    /// <inheritdoc />
    public async Task<ITableObj> CreateTableObj(IStarMainPage starMainPage, PresBaseObj pmPresBaseObj, IStarObj lcStarObj)
    {
        var tableBaseObj = pmPresBaseObj as TableBaseObj;
        var table = new NativeControls.TableObj(
            starMainPage as MainPage.StarMainPage,
            lcStarObj as MainPage.StarObj,
            tableBaseObj);


        var item = new LanravanThemeItem
        {
            GroupId = tableBaseObj.GroupID,
            Type = ELanravanThemeItemType.TableBaseObj,
            Caption = tableBaseObj.ResourceCaption,
            ResourceID = tableBaseObj.ResourceID
        };

        // A null result means the server call threw and was logged, so the method returns null and
        // leaves the star object unchanged.
        var allPowerResult = await GetAllPowerAsync(item);

        if (allPowerResult != null)
        {
            table.AllPowerData = allPowerResult;
            if (lcStarObj != null)
            {
                lcStarObj.LanravanObj = table;
                lcStarObj.LanravanObj.Table = table;
                lcStarObj.ThemeItem = item;
            }

            if (allPowerResult.ErrorList != null)
            {
                PresHelper.ShowErrorsFromServer(allPowerResult.ErrorList);
                return null;

            }

            return table;

        }

        return null;

    }

    /// <inheritdoc />
    public async Task<AllPowerResult> GetAllPowerAsync(LanravanThemeItem pmLanravanThemeItem)
    {
        try
        {
            AllPowerResult lcAllPower = null;

            if (pmLanravanThemeItem != null)
            {
                // Any exception from resolving the connector or from the server call is caught
                // below, so callers see null rather than an exception.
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
