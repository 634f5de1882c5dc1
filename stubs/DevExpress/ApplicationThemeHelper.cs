// Stand-in for DevExpress.Xpf.Core.ApplicationThemeHelper: the application sets the legacy theme
// flag at start; the stand-in has no themes, so the flag is only kept.
namespace DevExpress.Xpf.Core
{
    public static class ApplicationThemeHelper
    {
        public static bool UseLegacyDefaultTheme { get; set; }
    }
}
