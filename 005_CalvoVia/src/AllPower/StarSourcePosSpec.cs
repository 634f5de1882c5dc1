using CalvoVia.MetaInfos;

namespace CalvoVia.AllPower
{
    /// <summary>
    /// Where a drill or move puts a source element: the destination dimension and element, how the
    /// position is compared, and what started it (a click, or a slicer element moved to an axis).
    /// </summary>
    public class StarSourcePosSpec
    {
        public enum EPosSpecType
        {
            IsCompare
        }

        public enum QuickInitStarSourcePosSpecStatus
        {
            Clicked,
            SlicerElementOnCol,
            SlicerElementOnRow
        }

        public StarSourcePosSpec(DimId dimId, StarElement element, EPosSpecType posSpecType, QuickInitStarSourcePosSpecStatus initStatus)
        {
            DimId = dimId;
            Element = element;
            PosSpecType = posSpecType;
            InitStatus = initStatus;
        }

        public DimId DimId { get; set; }

        public StarElement Element { get; set; }

        public EPosSpecType PosSpecType { get; set; }

        public QuickInitStarSourcePosSpecStatus InitStatus { get; set; }
    }
}
