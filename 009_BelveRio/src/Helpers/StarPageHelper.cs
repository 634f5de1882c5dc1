/*
 * Recognises layout-template page names by comparing the upper-cased name with four fixed
 * spellings; the PageName overload checks its Text the same way.
 */
using PrinoVia.Helpers;
using CalvoVia.Project;
using CalvoVia.Server;
using System;

using VelnoNia;

namespace BelveRio.Helpers
{
    public static class StarPageHelper
    {
        public static bool IsLayoutPage(string pageNameToCheck)
        {
            // A null name throws at ToUpper; "layout" matches, while " layout " with spaces does
            // not.
            return (pageNameToCheck.ToUpper() == "(LAYOUT TEMPLATE)"
                            || pageNameToCheck.ToUpper() == "(LAYOUT_TEMPLATE)"
                            || pageNameToCheck.ToUpper() == "LAYOUT"
                            || pageNameToCheck.ToUpper() == "TEMPLATE");
        }

        public static bool IsLayoutPage(PageName pageNameToCheck)
        {
            return IsLayoutPage(pageNameToCheck.Text);
        }
    }
}
