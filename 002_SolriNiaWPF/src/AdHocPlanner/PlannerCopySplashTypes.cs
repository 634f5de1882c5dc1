/*
 * Wraps each copy-splash type enum value with a localized label and builds a list of the types
 * offered for selection. ToString looks up the label by resource key each time CopySplashTypeName
 * is read. Equality and hashing depend only on the wrapped enum value, so a wrapper compares equal
 * to the bare enum value it holds. The list fills itself in its constructor with eight of the
 * fourteen values that ToString can name.
 */
using GalmeVo.WPF.Localization;
using CalvoVia.Planner;
using System.Collections.Generic;

namespace SolriNia.WPF.AdHocPlanner
{
    internal class PlannerCopySplashType
    {
        #region properties
        internal ECopySplashType CopySplashType { get; set; }

        /// <summary>
        /// Delegates to ToString so the name property and the string conversion always give the
        /// same text.
        /// </summary>
        internal string CopySplashTypeName
        {
            get
            {
                return ToString();
            }
        }
        public override string ToString()
        {
            string result = "";

            // Each case maps one value to a localized string from its resource key. A value with
            // no case yields the empty string set above.
            switch (CopySplashType)
            {
                case ECopySplashType.COPYFORMULASPLASHTOOLAP:
                    result = "KopierenFomelspalteAufOLAP".GetLocalized();
                    break;
                case ECopySplashType.COPYDATA:
                    result = "DatenKopieren".GetLocalized();
                    break;
                case ECopySplashType.RESERVIERT2:
                    result = "Reserviert2".GetLocalized();
                    break;
                case ECopySplashType.EXPORT:
                    result = "ExportData".GetLocalized();
                    break;
                case ECopySplashType.FILLDATA:
                    result = "AlleDatenFüllen".GetLocalized();
                    break;
                case ECopySplashType.FILLALTERNATIVE:
                    result = "AlternativeDatenFüllen".GetLocalized();
                    break;
                case ECopySplashType.FILLEXISTING:
                    result = "VorhandeneDatenFüllen".GetLocalized();
                    break;
                case ECopySplashType.NONE:
                    result = "Keine".GetLocalized();
                    break;
                case ECopySplashType.DELETEDATA:
                    result = "DatenLöschen".GetLocalized();
                    break;
                case ECopySplashType.RESERVIERT1:
                    result = "Reserviert1".GetLocalized();
                    break;
                case ECopySplashType.SIMPLE:
                    result = "EinfachesSplashen".GetLocalized();
                    break;
                case ECopySplashType.ABSOLUTE:
                    result = "SplashenÜberVorhandeneWerte".GetLocalized();
                    break;
                case ECopySplashType.RELATIVE:
                    result = "SplashenMitReferenzschlüsseln".GetLocalized();
                    break;
                case ECopySplashType.SPLITYEAR:
                    result = "JahreswertAufMonateVerteilen".GetLocalized();
                    break;
            }

            return result;
        }
        public override bool Equals(object obj)
        {
            // For a wrapper holding COPYDATA, Equals(ECopySplashType.COPYDATA) is true.
            // Equals(ECopySplashType.ABSOLUTE), Equals(null) and Equals of another wrapper holding
            // COPYDATA are all false, because only boxed enum values pass this check.
            if (obj is ECopySplashType)
            {
                ECopySplashType compareObj = (ECopySplashType)obj;
                if (CopySplashType == compareObj)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Uses the enum's hash so a wrapper hashes the same as the value it holds, which keeps
            // hashing consistent with Equals.
            return CopySplashType.GetHashCode();
        }
        #endregion
    }
    internal class PlannerCopySplashTypes : List<PlannerCopySplashType>
    {
        #region constructor
        /// <summary>
        /// This order becomes the list order. COPYFORMULASPLASHTOOLAP, RESERVIERT1, RESERVIERT2,
        /// EXPORT, NONE and SIMPLE have labels in ToString but are not added here.
        /// </summary>
        internal PlannerCopySplashTypes()
        {
            AddOne(ECopySplashType.COPYDATA);
            AddOne(ECopySplashType.ABSOLUTE);
            AddOne(ECopySplashType.RELATIVE);
            AddOne(ECopySplashType.SPLITYEAR);
            AddOne(ECopySplashType.FILLEXISTING);
            AddOne(ECopySplashType.FILLALTERNATIVE);
            AddOne(ECopySplashType.FILLDATA);
            AddOne(ECopySplashType.DELETEDATA);
        }

        #endregion
        #region methods
        /// <summary>
        /// Creates a new wrapper on each call, so calling it twice with one value adds two separate
        /// entries.
        /// </summary>
        private void AddOne(ECopySplashType specIn)
        {
            PlannerCopySplashType newCopySplashType = new()
            {
                CopySplashType = specIn
            };

            Add(newCopySplashType);
        }
        #endregion
    }
}
