/*
 * Turns a theme and one of its items into a flat row of display values. The read count, written
 * count, user and last-modified time are taken from the item's "key=value" extended info strings.
 */
using CalvoVia.Themes;
using System;
using System.Globalization;

namespace SolriNia.WPF.Theme
{
    public class LanravanThemeItemRow
    {
        private readonly string themeGroup;
        public string Document { get; }

        public string Theme { get; set; }

        public string Type { get; }

        /// <summary>
        /// True only when the theme's group id is non-empty.
        /// </summary>
        public bool Public => !string.IsNullOrEmpty(themeGroup);
        public string ResourceId { get; }

        public string Description { get; }

        public int ReadCount { get; set; }

        public int WrittenCount { get; set; }

        public string User { get; set; }

        public DateTime LastModified { get; set; }

        public LanravanThemeItemRow(LanravanTheme pmLanravanTheme, LanravanThemeItem pmLanravanThemeItem)
        {
            Theme = pmLanravanTheme.Caption;
            Document = pmLanravanThemeItem.Caption;
            ResourceId = pmLanravanThemeItem.ResourceID;
            Type = CalvoVia.Functions.EnumUtils.FirstName(pmLanravanThemeItem.Type);
            themeGroup = pmLanravanTheme.GroupId;
            Description = pmLanravanThemeItem.Description;

            // Entries are read in this order: index 1, 2, 4, then 0; index 3 is not used. A throw
            // anywhere here, such as too few entries or a non-numeric count in int.Parse, skips
            // the remaining assignments. For example, a bad read count leaves WrittenCount 0, User
            // null and LastModified at DateTime.MinValue.
            try
            {
                // Only entries that split into exactly two parts are used, so "Read=5" gives 5. A
                // value that itself contains '=' splits into three parts and is ignored.
                var Values = pmLanravanThemeItem.ExtendedInfos[1].Split('=');
                if (Values.Length == 2)
                    ReadCount = int.Parse(Values[1]);
                Values = pmLanravanThemeItem.ExtendedInfos[2].Split('=');
                if (Values.Length == 2)
                    WrittenCount = int.Parse(Values[1]);
                Values = pmLanravanThemeItem.ExtendedInfos[4].Split('=');
                if (Values.Length == 2)
                    User = Values[1];

                Values = pmLanravanThemeItem.ExtendedInfos[0].Split('=');
                if (Values.Length == 2)
                {
                    // US culture is tried first, so a day/month-ambiguous string is read
                    // month-first. Strings the US parse rejects get a second try with German
                    // culture.
                    if (DateTime.TryParse(Values[1], new CultureInfo("en-US"), DateTimeStyles.AdjustToUniversal, out DateTime tmpModification))
                    {
                        LastModified = tmpModification;
                    }
                    else if (DateTime.TryParse(Values[1], new CultureInfo("de-DE"), DateTimeStyles.AdjustToUniversal, out DateTime tmpModification_de))
                    {
                        LastModified = tmpModification_de;
                    }
                }
            }
            catch
            {

            }
        }
    }
}
