using System;
using System.Reflection;

namespace CalvoVia.Functions
{
    public static class EnumUtils
    {
        /// <summary>
        /// Spaces become underscores before the lookup, so "Local Currency" matches Local_Currency.
        /// IsDefined matches names by exact case, and numeric strings are never accepted.
        /// </summary>
        public static Boolean TryParse<T>(string strType,bool dummy, out T result) 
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

        /// <summary>
        /// The first declared name of a value. Where later names share a value with an earlier one,
        /// ToString may give any of them; text the code reads back (resource keys, list entries)
        /// takes this one.
        /// </summary>
        public static string FirstName<T>(T value) where T : struct, Enum => FirstName((Enum)value);

        /// <summary>
        /// The first declared name of a boxed enum value, for callers that hold it as Enum or object.
        /// </summary>
        public static string FirstName(Enum value)
        {
            // GetFields gives no fixed order; the metadata token is the order of declaration.
            foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static).OrderBy(f => f.MetadataToken))
            {
                if (field.GetValue(null).Equals(value))
                {
                    return field.Name;
                }
            }
            return value.ToString();
        }
    }
}
