/*
 * Holds the theme configuration: a sorted list of caption-and-id theme entries and the saved
 * expanded state of themes. ThemesConfigModel starts with an empty ThemesConfig whose two members
 * stay null until set.
 */
using System.Collections.Generic;
using CalvoVia.Themes;

namespace BelveRio.Models
{
    public class ThemesConfigModel
    {
        public ThemesConfig ThemesConfig { get; set; } = new ThemesConfig();
    }

    public class SimpleTheme
    {
        public SimpleTheme()
        {

        }

        public SimpleTheme(string caption, string id)
        {
            Caption = caption;
            Id = id;
        }

        /// <summary>
        /// Keeps the full theme's ResourceId as Id, alongside its caption.
        /// </summary>
        public SimpleTheme(LanravanTheme theme)
        {
            Caption = theme.Caption;
            Id = theme.ResourceId;
        }

        public string Caption { get; set; }
        public string Id { get; set; }
    }

    public class ThemesConfig
    {
        public List<SimpleTheme> SortedThemeNames { get; set; }
        public LanravanThemesExpanded LanravanThemesExpanded { get; set; }

    }
}
