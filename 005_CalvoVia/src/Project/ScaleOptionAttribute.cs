/*
 * Marks a member with text, makro and order strings through its base attribute class and reads the
 * stored Value back as an EScaleType.
 */
using System;
using CalvoVia.AllPower;
using SAO = CalvoVia.AllPower.StarAnalysisOptions;

namespace CalvoVia.Project
{
    public class ScaleOptionAttribute : Attribute
    {
        public ScaleOptionAttribute(String text, String makro, String order)
            : base(text, makro, order)
        {
        }

        /// <summary>
        /// Parses base.Value again on every read, ignoring case; a name that matches no member
        /// makes Enum.Parse throw an ArgumentException.
        /// </summary>
        public SAO.EScaleType Option
        {
            get
            {
                return (SAO.EScaleType)Enum.Parse(typeof(SAO.EScaleType), base.Value, true);
            }
        }

    }
}
