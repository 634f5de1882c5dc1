/*
 * Holds a star query result as a protobuf-net contract: titles, counts, cube and dimension ids,
 * slicer and comparison data, column and row definitions, data, update and text rows, sum values,
 * traffic-light images and scaling. There is no constructor, so every array, list and object
 * member is null until assigned or read from data, and numbers and flags start at 0 or false.
 * GetRowColSettings is the only method; it reads one integer from a column's Settings array and
 * falls back to 0 whenever the columns, the column, its Settings or the index do not lead to an
 * entry.
 */
using System;
using System.Collections.Generic;
using CalvoVia.MetaInfos;
using CalvoVia.Appearance;
using Lanravan.StarLight.Controls;
using CalvoVia.Project;


namespace CalvoVia.AllPower
{
    [ProtoBuf.ProtoContract()]
    public class StarDataset
    {
        /// <summary>
        /// Field numbers are not contiguous (28 to 30, 33, 34, 43, 44, 47, 49, 50, 59 and 62 are
        /// absent). protobuf-net matches fields by number, so a new member needs a number not used
        /// in this class, and changing an existing number stops stored data from reading into the
        /// same property.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public string Title { get; set; }
        [ProtoBuf.ProtoMember(2)]
        public string UnitTitle { get; set; }
        [ProtoBuf.ProtoMember(3)]
        public string OptionsTitle { get; set; }
        [ProtoBuf.ProtoMember(4)]
        public string AxisXTitle { get; set; }
        [ProtoBuf.ProtoMember(5)]
        public string AxisYTitle { get; set; }
        [ProtoBuf.ProtoMember(6)]
        public int NumberSlicers { get; set; }
        [ProtoBuf.ProtoMember(7)]
        public int NumberCols { get; set; }
        [ProtoBuf.ProtoMember(8)]
        public int NumberRows { get; set; }
        [ProtoBuf.ProtoMember(9)]
        public int NumberComparisons { get; set; }
        [ProtoBuf.ProtoMember(10)]
        public string DatabaseName { get; set; }
        [ProtoBuf.ProtoMember(11)]
        public string CubeID { get; set; }
        [ProtoBuf.ProtoMember(12)]
        public ColRowDefinition RowItemsFormat { get; set; }
        [ProtoBuf.ProtoMember(13)]
        public string[] TitleCaptions { get; set; }
        [ProtoBuf.ProtoMember(14)]
        public string[] TitleIds { get; set; }
        [ProtoBuf.ProtoMember(15)]
        public DimId[] ColDimIDs { get; set; }
        [ProtoBuf.ProtoMember(16)]
        public DimId[] RowDimIDs { get; set; }
        [ProtoBuf.ProtoMember(17)]
        public DimId[] SlicerDimIds { get; set; }
        [ProtoBuf.ProtoMember(18)]
        public string[] SlicerElementsIds { get; set; }
        [ProtoBuf.ProtoMember(19)]
        public string[] ComparisonItems { get; set; }
        [ProtoBuf.ProtoMember(20)]
        public ColRowDefinition[] Rows { get; set; }
        [ProtoBuf.ProtoMember(21)]
        public ColRowDefinition[] Cols { get; set; }
        [ProtoBuf.ProtoMember(22)]
        public int NumberValues { get; set; }
        [ProtoBuf.ProtoMember(23)]
        public int NumberDecimals { get; set; }
        [ProtoBuf.ProtoMember(24)]
        public List<ImageCache> NewTrafficlights { get; set; }
        [ProtoBuf.ProtoMember(25)]
        public string SqlStatement { get; set; }
        [ProtoBuf.ProtoMember(26)]
        public bool HasSumValues { get; set; }
        [ProtoBuf.ProtoMember(27)]
        public StarDataRow SumValues { get; set; }
        [ProtoBuf.ProtoMember(31)]
        public double ScaleFactor { get; set; }
        /// <summary>
        /// The type is nested in StarAnalysisOptions, the same class StarDataSource.AnalysisOptions
        /// uses.
        /// </summary>
        [ProtoBuf.ProtoMember(32)]
        public StarAnalysisOptions.EScaleType ResultScaleType { get; set; }
        [ProtoBuf.ProtoMember(35)]
        public string Slicer { get; set; }
        [ProtoBuf.ProtoMember(36)]
        public List<ColRowDefinition> LayoutCols { get; set; }
        [ProtoBuf.ProtoMember(37)]
        public bool TextCube { get; set; }
        [ProtoBuf.ProtoMember(38)]
        public string CubeName { get; set; }
        [ProtoBuf.ProtoMember(39)]
        public List<LanravanDataText> CommentText { get; set; }
        [ProtoBuf.ProtoMember(40)]
        public int NumberGroups { get; set; }
        [ProtoBuf.ProtoMember(41)]
        public int FirstGroupIndex { get; set; }
        [ProtoBuf.ProtoMember(42)]
        public bool isSlicersBasis { get; set; }
        [ProtoBuf.ProtoMember(45)]
        public bool HasColTrafficLights { get; set; }
        [ProtoBuf.ProtoMember(46)]
        public bool HasTextColumns { get; set; }
        [ProtoBuf.ProtoMember(48)]
        public bool HasRowTrafficLights { get; set; }
        [ProtoBuf.ProtoMember(51)]
        public System.DateTime LastCalculationTime { get; set; }
        [ProtoBuf.ProtoMember(52)]
        public StarDataRows DataRows { get; set; }
        [ProtoBuf.ProtoMember(53)]
        public List<StarTextRow> TextRows { get; set; }
        [ProtoBuf.ProtoMember(54)]
        public bool isUpdate { get; set; }
        [ProtoBuf.ProtoMember(55)]
        public StarDataRows UpdateRows { get; set; }
        [ProtoBuf.ProtoMember(56)]
        public bool LoadOnDemand { get; set; }
        [ProtoBuf.ProtoMember(57)]
        public string ActualResourceCaption { get; set; }
        [ProtoBuf.ProtoMember(58)]
        public string StarLightUid { get; set; }
        [ProtoBuf.ProtoMember(60)]
        public DimId ComparisonDimId { get; set; }
        [ProtoBuf.ProtoMember(61)]
        public string DocumentName { get; set; }
        [ProtoBuf.ProtoMember(63)]
        public string LineFatherName { get; set; }
        /// <summary>
        /// Same element type as StarDataSource.Slicers, so values can be assigned between the two
        /// directly.
        /// </summary>
        [ProtoBuf.ProtoMember(64)]
        public StarElement[] Slicers { get; set; }
        /// <summary>
        /// An array here, a List in StarDataSource.
        /// </summary>
        [ProtoBuf.ProtoMember(65)]
        public StarDimSubset[] ExtendedSlicers { get; set; }
        [ProtoBuf.ProtoMember(66)]
        public bool IsRelational { get; set; }
        [ProtoBuf.ProtoMember(67)]
        public string TitleAdditional { get; set; }
        /// <summary>
        /// StarElement[] here, whereas StarDataSource.ComparisonElements is a List of
        /// StarSubsetElement, so moving data between them needs a conversion.
        /// </summary>
        [ProtoBuf.ProtoMember(68)]
        public StarElement[] ComparisonElements { get; set; }
        [ProtoBuf.ProtoMember(69)]
        public string FooterTitle { get; set; }
        /// <summary>
        /// Setting entry pmSettingIndex of column pmColIndex, 0 when the column or the entry does
        /// not exist.
        /// </summary>
        public int GetRowColSettings(int pmColIndex, int pmSettingIndex)
        {
            // Returns 0 for a null Cols array or an index outside 0 to Length - 1, e.g. pmColIndex
            // 2 when there are two columns.
            if (Cols == null || pmColIndex < 0 || pmColIndex >= Cols.Length)
            {
                return 0;
            }
            // The null-conditional turns a null column entry into null settings, which the next
            // check answers with 0.
            int[] settings = Cols[pmColIndex]?.Settings;
            // Example: Settings {5, 7} gives 7 for pmSettingIndex 1 and 0 for 2 or -1; a stored 0
            // cannot be told apart from an out-of-range request.
            if (settings == null || pmSettingIndex < 0 || pmSettingIndex >= settings.Length)
            {
                return 0;
            }
            return settings[pmSettingIndex];
        }
    }
}
