using CalvoVia.Themes;
using System.Linq;
using System.Threading.Tasks;

namespace SolriNia.WPF.Theme
{
    public partial class ThemesPanel
    {
        /// <summary>
        /// Opens the document that follows the open one in its theme; chapters are skipped and
        /// the last document stays open.
        /// </summary>
        public void OpenNextDocument()
        {
            _ = this.OpenNeighbourDocumentAsync(1);
        }

        /// <summary>
        /// Opens the document before the open one in its theme; chapters are skipped and the first
        /// document stays open.
        /// </summary>
        public void OpenPreDocument()
        {
            _ = this.OpenNeighbourDocumentAsync(-1);
        }

        private async Task OpenNeighbourDocumentAsync(int pmStep)
        {
            this.rtAdhocPageMdiController.GetSelectedDocumentInfos(out string lcThemeCaption, out string lcThemeItemResourceId);
            LanravanTheme lcLanravanTheme = this.GetTheme(lcThemeCaption);
            if (lcLanravanTheme == null)
            {
                return;
            }

            int lcIndex = lcLanravanTheme.ThemeItems.FindIndex(x => x.ResourceID != null && x.ResourceID.Equals(lcThemeItemResourceId));
            for (int i = lcIndex + pmStep; lcIndex >= 0 && i >= 0 && i < lcLanravanTheme.ThemeItems.Count; i += pmStep)
            {
                LanravanThemeItem lcItem = lcLanravanTheme.ThemeItems[i];
                if (lcItem.Type != ELanravanThemeItemType.Chapter)
                {
                    await this.ShowThemeAndItem(lcLanravanTheme.Caption, lcItem.ResourceID, true).ConfigureAwait(true);
                    return;
                }
            }
        }
    }
}
