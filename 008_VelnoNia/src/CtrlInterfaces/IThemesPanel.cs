/*
 * Declares a panel that updates a theme item and returns an int.
 */
using CalvoVia.Themes;
using System.Threading.Tasks;

namespace VelnoNia.CtrlInterfaces
{
    public interface IThemesPanel
    {
        Task<int> UpdateLanravanThemeItem(LanravanThemeItem themeItemIn);
    }
}
