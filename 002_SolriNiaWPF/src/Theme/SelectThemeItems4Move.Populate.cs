using System;
using System.Collections.Generic;
using System.Linq;
using BelveRio.Helpers;
using CalvoVia.Themes;
using GalmeVo.WPF.Localization;

namespace SolriNia.WPF.Theme
{
    public partial class SelectThemeItems4Move
    {
        /// <summary>
        /// Builds the flat list of the theme's documents whose type toggle is on and whose caption
        /// holds the search text (case-insensitive). The selected document starts ticked; with
        /// checkIt the ticks of the current tree are kept by ResourceID. sortItems orders the list
        /// by caption.
        /// </summary>
        public List<ThemeItem> PopulateTreeItems(bool checkIt, bool sortItems)
        {
            List<ThemeItem> items = new List<ThemeItem>();
            List<ThemeItem> checkedItems = new List<ThemeItem>();

            // The ticks are read before the rebuild, which makes new ThemeItem objects.
            if (checkIt)
            {
                foreach (ThemeItem actItem in tree.Items)
                {
                    if (actItem?.IsChecked == true)
                    {
                        checkedItems.Add(actItem);
                    }
                }
            }

            addedItemsCount = 0;
            foreach (LanravanThemeItem actThemeItem in actThemeItems)
            {
                if (!IsTypeShown(actThemeItem.Type))
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(actualSearch)
                    && (actThemeItem.Caption == null || actThemeItem.Caption.IndexOf(actualSearch, StringComparison.OrdinalIgnoreCase) < 0))
                {
                    continue;
                }

                ThemeItem themeItem = new ThemeItem(actThemeItem)
                {
                    Name = $" {actThemeItem.Caption} | {CalvoVia.Functions.EnumUtils.FirstName(actThemeItem.Type)}",
                    FullPath = actThemeItem.Caption,
                    ParentID = actThemeItem.ResourceID,
                    IsChecked = selectedThemeItem.ResourceID != null && selectedThemeItem.ResourceID.Equals(actThemeItem.ResourceID)
                };

                if (checkIt && checkedItems.Count > 0)
                {
                    themeItem.IsChecked = ItemIsChecked(checkedItems, themeItem);
                }

                items.Add(themeItem);
                addedItemsCount++;
            }

            if (sortItems)
            {
                items = items.OrderBy(x => x.OriginaleName, StringComparer.CurrentCultureIgnoreCase).ToList();
            }

            tbItemsCount.Text = string.Format(ResourceExtensions.GetLocalized("DocumentCount"), addedItemsCount);
            ItemsCount = items.Count;
            return items;
        }

        /// <summary>
        /// The type toggles of the tool bar; types without an own toggle follow BtnAllOthers.
        /// </summary>
        private bool IsTypeShown(ELanravanThemeItemType pmType)
        {
            if (pmType == ELanravanThemeItemType.GRAPHIC)
            {
                return BtnGraphic.IsChecked == true;
            }

            if (pmType == ELanravanThemeItemType.GRAPHICMULTI)
            {
                return BtnGraphicMulti.IsChecked == true;
            }

            if (pmType.IsAnyOf(ELanravanThemeItemType.TABLE, ELanravanThemeItemType.SUMMARYREPORT))
            {
                return BtnTable.IsChecked == true;
            }

            if (pmType == ELanravanThemeItemType.TACHO)
            {
                return BtnTacho.IsChecked == true;
            }

            if (pmType == ELanravanThemeItemType.MAP)
            {
                return BtnMap.IsChecked == true;
            }

            if (pmType.IsAnyOf(ELanravanThemeItemType.CHARTSUNBURST, ELanravanThemeItemType.CHARTXYLONA))
            {
                return BtnXylona.IsChecked == true;
            }

            return BtnAllOthers.IsChecked == true;
        }
    }
}
