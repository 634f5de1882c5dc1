/*
 * Creates the presentation's StarObj behind the IStarObjFactory interface, casting the main page
 * with as, so any IStarMainPage other than a StarMainPage arrives as null.
 */
using BelveRio;
using CalvoVia.Controls;
using CalvoVia.MetaInfos;
using VelnoNia;
using VelnoNia.PresInterfaces;
using VelnoNia.Factories;
using PrinoVia;
using GalmeVo.WPF.Presentation.MainPage;
using Microsoft.Web.WebView2.Wpf;
using TabItem = System.Windows.Controls.TabItem;

namespace GalmeVo.WPF.Presentation.Factories
{
    public class StarObjFactory : IStarObjFactory
    {
        public IStarObj CreateStarObj(IStarMainPage starMainPageIn, PresBaseObj presBaseObjIn, IWcfConnector pmWcfConnector)
        {
            return new Presentation.MainPage.StarObj(starMainPageIn as StarMainPage, presBaseObjIn, pmWcfConnector);
        }
    }
}
