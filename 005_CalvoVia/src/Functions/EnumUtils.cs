using System;

namespace CalvoVia.Functions
{
    public static class EnumUtils
    {
        /// <summary>
        /// Spaces become underscores before the lookup, so "Local Currency" matches Local_Currency.
        /// IsDefined matches names by exact case, and numeric strings are never accepted.
        /// </summary>
        public static Boolean TryParse<T>(string strType,bool duumy, out T result) 
        {
            if (!String.IsNullOrEmpty(strType))
            {
                string name = strType.Replace(' ', '_');
                if(Enum.IsDefined(typeof(T),name) )
                {
                    result = (T)Enum.Parse(typeof(T), name, ignoreCase: true);
                    return true; 
                }
                else
                {
                    result = default(T); 
                    return false;
                }
              
            }
            else
            {
                result = default(T); 
                return false; 
            }
        }
    }
}
