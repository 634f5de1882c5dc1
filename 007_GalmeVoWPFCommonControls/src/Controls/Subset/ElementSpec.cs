/*
 * Wraps a subset element spec enum value for display, and ToString, which SubsetElementSpecName
 * also returns, turns it into a localized name. Equality is defined against the enum itself: an
 * instance equals only itself or a boxed EStarSubsetElementSpec with the same value. The hash code
 * is the enum's hash.
 */
using GalmeVo.WPF.Localization;
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.CommonControls.Controls.Subset
{
    public class ElementSpec
    {
        public EStarSubsetElementSpec SubsetElementSpec { get; set; }
        public string SubsetElementSpecName => ToString();
        public bool ShowReserved { get; set; }

        public override string ToString()
        {
            // Each listed value looks up a resource key made of the enum type name and the value
            // name; a value without a case returns this empty string.
            var specType = "";
            switch (SubsetElementSpec)
            {
                case EStarSubsetElementSpec.Self:
                    specType = ResourceExtensions.GetLocalized("EStarSubsetElementSpec.Self");
                    break;
                case EStarSubsetElementSpec.Children:
                    specType = ResourceExtensions.GetLocalized("EStarSubsetElementSpec.Children"); 
                    break;
                case EStarSubsetElementSpec.SelfAndChildren:
                    specType = ResourceExtensions.GetLocalized("EStarSubsetElementSpec.SelfAndChildren"); 
                    break;
                case EStarSubsetElementSpec.Descendants:
                    specType = ResourceExtensions.GetLocalized("EStarSubsetElementSpec.Descendants"); 
                    break;
                case EStarSubsetElementSpec.SelfAndDescendants:
                    specType = ResourceExtensions.GetLocalized("EStarSubsetElementSpec.SelfAndDescendants"); 
                    break;
                case EStarSubsetElementSpec.RangeFirst:
                    specType = ResourceExtensions.GetLocalized("EStarSubsetElementSpec.RangeFirst"); 
                    break;
                case EStarSubsetElementSpec.RangeLast:
                    specType = ResourceExtensions.GetLocalized("EStarSubsetElementSpec.RangeLast"); 
                    break;
                case EStarSubsetElementSpec.DimLevel:
                    specType = ResourceExtensions.GetLocalized("EStarSubsetElementSpec.DimLevel"); 
                    break;
                case EStarSubsetElementSpec.DimAllMems:
                    specType = ResourceExtensions.GetLocalized("EStarSubsetElementSpec.DimAllMems"); 
                    break;
            }
            return specType;
        }
        /// <summary>
        /// Another ElementSpec with the same spec is equal only when it is the very same instance;
        /// anything that is neither this instance nor the enum gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            EStarSubsetElementSpec elementSpec;
            if (obj is EStarSubsetElementSpec)
            {
                elementSpec = (EStarSubsetElementSpec)obj;
                if (this.SubsetElementSpec == elementSpec) return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Depends only on SubsetElementSpec, so changing that property after the object is in a
        /// hashed collection changes its hash there.
        /// </summary>
        public override int GetHashCode()
        {
            return this.SubsetElementSpec.GetHashCode();
        }
    }

}
