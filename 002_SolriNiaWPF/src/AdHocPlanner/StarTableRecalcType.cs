using CalvoVia.Planner;

using System.Collections.Generic;

namespace SolriNia.WPF.AdHocPlanner
{
    /// <summary>
    /// Typ zur Artwahl
    /// </summary>
    internal class StarTableRecalcType
    {
        /// <summary>
        /// Der Typ
        /// </summary>
        internal EStarTableRecalcType TableRecalcType { get; set; }
        /// <summary>
        /// Binding path for the display text; it returns the same localized name as ToString.
        /// </summary>
        internal string TableRecalcTypeName { get { return ToString(); } }
        /// <summary>
        /// Optisch mit Umlauten
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // An enum value without a case yields an empty name.
            string name = "";
            switch (TableRecalcType)
            {
                case EStarTableRecalcType.OnlyFormulas:
                    name = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("NurFormeln");
                    break;
                case EStarTableRecalcType.Full:
                    name = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Voll");
                    break;
                case EStarTableRecalcType.No_Recalc:
                    name = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("NichtBerechnen");
                    break;
            }
            return name;
        }

        /// <summary>
        /// True against the same instance or a bare EStarTableRecalcType value, not against another
        /// StarTableRecalcType, so list lookups by enum value work while two wrapper instances
        /// never compare equal.
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(this, obj)) { return true; }
            if (obj is EStarTableRecalcType other)
            {
                if (TableRecalcType == other) { return true; }
                else { return false; }
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Hashes like the enum value, matching the Equals rule.
            return TableRecalcType.GetHashCode();
        }
    }
    internal class StarTableRecalcTypes : List<StarTableRecalcType>
    {
        internal StarTableRecalcTypes()
        {
            // Insertion order is the order shown for selection.
            AddOne(EStarTableRecalcType.Full);
            AddOne(EStarTableRecalcType.OnlyFormulas);
            AddOne(EStarTableRecalcType.No_Recalc);
        }
        private void AddOne(EStarTableRecalcType specIn)
        {
            var one = new StarTableRecalcType() { TableRecalcType = specIn };
            Add(one);
        }
    }
}
