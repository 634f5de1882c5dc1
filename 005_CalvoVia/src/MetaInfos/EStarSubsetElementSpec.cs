/*
 * Subset element specs: nine implicit values 0 to 8, explicit values 12 to 16 and 24 to 30, and
 * aliases.
 */
namespace CalvoVia.MetaInfos
{
    public enum EStarSubsetElementSpec
    {
        Self,
        Children,
        SelfAndChildren,
        Descendants,
        SelfAndDescendants,
        RangeFirst,
        RangeLast,
        DimLevel,
        DimAllMems,
        /// <summary>
        /// Ten names share 0 (Self and the nine aliases set equal to it), so ToString on 0 may
        /// return any of them.
        /// </summary>
        Default = Self,
        EStarSubsetElementSpec_Default = Self,
        Element = Self,
        Element_to_chart = 12,
        Element_to_table = 13,
        Empty = 14,
        Exclude_Element = 15,
        Include_Element = 16,
        Itself = Self,
        MemberIdOnly = Self,
        /// <summary>
        /// Multiple shares 7 with DimLevel; no name has 9 to 11 or 17 to 23.
        /// </summary>
        Multiple = DimLevel,
        OrdinaryElement = Self,
        RemoveElements = Self,
        Standard = Self,
        StarSubsetElementAll = 24,
        StarSubsetElementChilds = 25,
        StarSubsetElementDirectChilds = 26,
        StarSubsetElementSameLevel = 27,
        StarSubsetElementSameLevel_Parent = 28,
        StarSubsetElementSelection = 29,
        Ultimate = 30,
        UseThisElement = Self
    }
}
