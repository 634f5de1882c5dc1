/*
 * Small helpers: UniqeID builds an identifier from a new GUID, and SetCulture sets both the format
 * culture and the UI culture of the calling thread.
 */
using System;
using System.Globalization;
using System.Threading;

namespace CalvoVia.Functions
{
    public class Funcs
    {
        /// <summary>
        /// Truncates the identifier when 0 &lt; nrchars &lt; 32, so nrchars 8 gives the first 8 hex
        /// digits; zero, a negative value, or 32 and above give all 32.
        /// </summary>
        public static string UniqeID(bool killslash, int nrchars)
        {
            string ret = UniqeID(killslash);
            if(nrchars > 0 && nrchars < ret.Length)
            {
                return ret.Substring(0, nrchars);
            }else
            {
                return ret; 
            }
        }
        public static string UniqeID(bool killslash)
        {
            // Guid.ToString gives 36 lowercase characters in groups 8-4-4-4-12. The four removals
            // below take out its four hyphens one at a time, leaving 32 hex digits in result, and
            // the check for a fifth hyphen finds none.
            string uniqeid = Guid.NewGuid().ToString();
            string result = uniqeid;
            int slash1 = uniqeid.IndexOf("-", 0, uniqeid.Length);
            if (slash1 >= 0)
            {
                string uniq2 = uniqeid.Remove(slash1, 1);
                if (uniq2.IndexOf("-", 0, uniq2.Length) >= 0)
                {
                    string uniq3 = uniq2.Remove(uniq2.IndexOf("-", 0, uniq2.Length), 1);
                    int slash3 = uniq3.IndexOf("-", 0, uniq3.Length);
                    if (slash3 >= 0)
                    {
                        string uniq4 = uniq3.Remove(slash3, 1);
                        int slash4 = uniq4.IndexOf("-", 0, uniq4.Length);
                        if (slash4 >= 0)
                        {
                            string uniq5 = uniq4.Remove(slash4, 1);
                            result = uniq5;
                            int slash5 = uniq5.IndexOf("-", 0, uniq5.Length);
                            if (slash5 >= 0)
                            {
                                string uniq6 = uniq5.Remove(slash5, 1);
                                int slash6 = uniq6.IndexOf("-", 0, uniq6.Length);
                                if (slash6 >= 0)
                                {
                                    result = uniq6.Remove(slash6, 1);
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        public static void SetCulture(string cultureIn)
        {
            // An unknown culture name makes the CultureInfo constructor throw before either
            // culture changes.
            CultureInfo ci = new CultureInfo(cultureIn);

            Thread.CurrentThread.CurrentUICulture = ci;
            Thread.CurrentThread.CurrentCulture = ci;
        }

        /// <summary>
        /// Applies the culture only to the thread that runs this call.
        /// </summary>
        public static void AfterAsync(string cultureIn)
        {

            SetCulture(cultureIn);


        }
    }
}
