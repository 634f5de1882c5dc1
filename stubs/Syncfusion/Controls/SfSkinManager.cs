// Stand-in for Syncfusion.SfSkinManager.SfSkinManager (the theme manager): the theme in use and the
// lookup of a themed resource value; no theme styles are applied.
using System.Windows;

namespace Syncfusion.SfSkinManager
{
    /// <summary>The theme manager: holds the current theme and finds its resource values.</summary>
    public static class SfSkinManager
    {
        /// <summary>Name of the theme in use; null while none is set.</summary>
        public static string Theme { get; set; }

        /// <summary>
        /// The value of the resource <paramref name="key"/>: first "theme.key" of the named theme,
        /// then the plain key, as the application resources hold it; null when neither is found.
        /// </summary>
        public static object GetPropertyValue(DependencyProperty property, string key, string theme)
        {
            var application = Application.Current;
            if (application == null || string.IsNullOrEmpty(key))
            {
                return null;
            }
            if (!string.IsNullOrEmpty(theme) && application.TryFindResource(theme + "." + key) is object themed)
            {
                return themed;
            }
            return application.TryFindResource(key);
        }
    }
}
