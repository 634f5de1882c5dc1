using System.Linq;
using CalvoVia.Controls;
using CalvoVia.Project;
using CalvoVia.Server;
using GalmeVo.WPF.Helpers;
using Xunit;

namespace Program.Tests.GalmeVoWPF
{
    public class DesignerStandardMenuTests
    {
        [Fact]
        public void TheStandardMenusFavoritesCarryTheActionsTheRuntimeMenuTakes()
        {
            // The runtime's MenuObject (WPF) lists the stored favorites under the group whose action is
            // Favoriton, adds and removes the current page on AddCurrentPage2Favoriten and
            // RemoveCurrentPageFromFavoriten, and sends a listed favorite, its page name as parameter, as
            // EActionType.ExecuteEvent, which StarObj.ExecuteInternalAction opens in its PrevPage case
            // (LanravanActions.SetPage).
            var menu = new MenuBaseObj();
            DashboardDesignerHelper.BuildStandartMenu(menu, true);
            var favorites = menu.Groups.Single(g => g.Caption == "Favorites");

            Assert.Equal(EMenuAction.Favoriton, favorites.MenuGroupAction);
            Assert.Equal(new[] { EMenuAction.AddCurrentPage2Favoriten, EMenuAction.RemoveCurrentPageFromFavoriten, EMenuAction.RemoveAllFavorites },
                favorites.Items.Select(i => i.MenuAction));
            Assert.Equal(EActionType.PrevPage, EActionType.ExecuteEvent);
        }
    }
}
