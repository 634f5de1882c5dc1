/*
 * Keeps the user-name and URL lists of an AuthConfigModelEx as most-recently-used lists. Appending
 * first removes an existing entry that matches ignoring case, then adds the new value at the end,
 * so after an append the last element is the entry just added. The getters read that last element
 * back and return an empty string when the list is null or empty. Both Append methods create the
 * list on first use, and both list kinds share RemoveCi and IndexOfCi for the case-insensitive
 * search.
 */
using System.Collections.Generic;
using BelveRio.Models;

namespace BelveRio.Helpers
{
    public static class AuthConfigExExtension
    {
        public static void AppendUserName(this AuthConfigModelEx model, string pmUserName)
        {
            if (model.UserNames == null)
            {
                model.UserNames = new List<string>();
            }
            else
            {
                 // Only the first case-insensitive match is removed. For example, ["X", "Ab"] with
                 // "AB" becomes ["X"], then ["X", "AB"], keeping the caller's casing.
                 RemoveCi(pmUserName, model.UserNames);
            }
            model.UserNames.Add(pmUserName);
        }

        public static string GetLastUserName(this AuthConfigModelEx model)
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


        public static void AppendUrl(this AuthConfigModelEx model, string pmUrl)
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

        public static string GetLastUrl(this AuthConfigModelEx model)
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
            // pmEntry must not be null, since it is upper-cased before the loop. Null list items
            // compare as the empty string, so they never match a non-empty entry.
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
