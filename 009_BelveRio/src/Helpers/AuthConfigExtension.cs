/*
 * Gives an AuthConfigModel most-recently-used user-name and URL lists. Appending drops the first
 * entry equal to the new one ignoring case and adds the new one at the end. The getters return the
 * last element, or an empty string for a null or empty list. A null list is created on the first
 * append, and the two private helpers do the case-insensitive search for both lists.
 */
using System.Collections.Generic;
using BelveRio.Models;

namespace BelveRio.Helpers
{
    public static class AuthConfigExtension
    {
        public static void AppendUserName(this AuthConfigModel model, string pmUserName)
        {
            if (model.UserNames == null)
            {
                model.UserNames = new List<string>();
            }
            else
            {
                 // Moves an existing entry to the end instead of duplicating it. For example,
                 // ["a", "b", "c"] with "A" gives ["b", "c", "A"].
                 RemoveCi(pmUserName, model.UserNames);
            }
            model.UserNames.Add(pmUserName);
        }

        public static string GetLastUserName(this AuthConfigModel model)
        {
            if (model.UserNames != null && model.UserNames.Count >0)
            {
                return model.UserNames[model.UserNames.Count - 1];
            }
            else
            {
                return "";
            }
            
        }


        public static void AppendUrl(this AuthConfigModel model, string pmUrl)
        {
            if (model.Urls == null)
            {
                model.Urls = new List<string>();
            }
            else
            {
                RemoveCi(pmUrl, model.Urls);
            }
            model.Urls.Add(pmUrl);
        }

        public static string GetLastUrl(this AuthConfigModel model)
        {
            if (model.Urls != null && model.Urls.Count > 0)
            {
                return model.Urls[model.Urls.Count - 1];
            }
            else
            {
                return "";
            }

        }



        private static void RemoveCi(string pmEntry, List<string> pmList)
        {
            var i = IndexOfCi(pmEntry, pmList);
            if (i > -1)
            {
                pmList.RemoveAt(i);
            }
           
        }


        private static int IndexOfCi(string pmEntry, List<string> pmList)
        {
            // Upper-casing both sides makes the search ignore case, and pmEntry must be non-null.
            // The loop returns the first matching index, or -1 when nothing matches or the list is
            // empty.
            pmEntry = pmEntry.ToUpper();
            if (pmList != null && pmList.Count >0)
            {
                for (int i = 0; i < pmList.Count; i++)
                {
                    string val = pmList[i] ?? "";
                    if (pmEntry.Equals(val.ToUpper())){
                        return i; 
                    }
                }
            }

            return -1;
        }
    }
}
