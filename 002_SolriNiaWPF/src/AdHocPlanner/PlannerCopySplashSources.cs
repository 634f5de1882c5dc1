/*
 * Pairs each copy-splash source enum value with localized display text and builds a fixed list of
 * the two sources. PlannerCopySplashSources fills itself in its constructor through AddOne, so a
 * new instance is ready without further calls. Each entry's name comes from ToString at read time,
 * so it reflects the localization in effect when it is read.
 */
using GalmeVo.WPF.Localization;
using CalvoVia.Planner;
using System.Collections.Generic;

namespace SolriNia.WPF.AdHocPlanner
{
    internal class PlannerCopySplashSource
    {
        #region properties
        internal ECopySplashSource CopySplashSource { get; set; }

        /// <summary>
        /// Computed on every read rather than stored, so it follows any later change to
        /// CopySplashSource.
        /// </summary>
        internal string CopySplashSourceName
        {
            get
            {
                return ToString();
            }
        }
        public override string ToString()
        {
            string result = "";

            // A value without a case here leaves the result as the empty string.
            switch (CopySplashSource)
            {
                case ECopySplashSource.INPUTVALUE:
                    result = "InputValue".GetLocalized();
                    break;
                case ECopySplashSource.NEIGHBOURCELL:
                    result = "NeighbourCell".GetLocalized();
                    break;
            }

            return result;
        }
        public override bool Equals(object obj)
        {
            // Only a boxed enum value can match. Another PlannerCopySplashSource holding the same
            // value, or null, returns false.
            if (obj is ECopySplashSource)
            {
                ECopySplashSource compareObj = (ECopySplashSource)obj;
                if (CopySplashSource == compareObj)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        public override int GetHashCode()
        {
            return CopySplashSource.GetHashCode();
        }
        #endregion
    }
    internal class PlannerCopySplashSources : List<PlannerCopySplashSource>
    {
        #region constructor
        /// <summary>
        /// Entries keep this insertion order, with INPUTVALUE at index 0 and NEIGHBOURCELL at index
        /// 1.
        /// </summary>
        internal PlannerCopySplashSources()
        {
            AddOne(ECopySplashSource.INPUTVALUE);
            AddOne(ECopySplashSource.NEIGHBOURCELL);
        }

        #endregion
        #region methods
        private void AddOne(ECopySplashSource specIn)
        {
            PlannerCopySplashSource newCopySplashSource = new()
            {
                CopySplashSource = specIn
            };

            Add(newCopySplashSource);
        }
        #endregion
    }
}
