using GalmeVo.WPF.StaticHelpers;

namespace SolriNia.WPF.Theme
{
    public partial class ThemeSaveDocument
    {
        /// <summary>
        /// Shows the icon of the document type in the dialog's header image.
        /// </summary>
        private void SetIcon()
        {
            ImageObject.Source = StyleHelper.GetThemeBitmapIcon(ThemeItemIcons.GetIconName(_LanravanThemeItem.Type)).Source;
        }
    }
}
