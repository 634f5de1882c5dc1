using CalvoVia.Themes;

namespace SolriNia.WPF.UltimatePreview;

/// <summary>
/// Хранение первичной конфигурации при открытии ThemeResourcesView
/// </summary>
public static class UltimatePreviewHelper
{
    /// <summary>
    /// Input to load theme resource view
    /// ThemeResourcesView use this to load first
    /// </summary>
    public static LanravanTheme LanravanTheme { get; set; }

    /// <summary>
    /// Input to load theme resource view 
    /// User want to see when opening ThemeResourcesView
    /// </summary>
    public static LanravanThemeItem LanravanThemeItem { get; set; }

    /// <summary>
    /// <value>
    /// true: Row is preview 
    /// false: workspace is previewed 
    /// </value>
    /// Input to load theme resource view
    /// </summary>
    public static bool IsRow { get; set; }
}
