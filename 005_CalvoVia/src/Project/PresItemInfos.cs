/*
 * Describes where a list of presentation items comes from: an item source, an item type, a
 * dimension id, a subset id or an explicit item list, and cache data. PresItemInfos is serialized
 * with protobuf-net. PresItemInfos2 is a plain copy of some of its settings plus an IsAdhoc flag.
 */
using System.Collections.Generic;
using CalvoVia.MetaInfos;
using ProtoBuf;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class PresItemInfos
    {
        /// <summary>
        /// Some names alias others: CustomList equals List (23), FromFavorits equals Favorites (8),
        /// StarDimByCaption equals Dim (14) and StarSubsetByID equals Subset (1). Aliases share one
        /// value, so neither stored data nor ToString can tell them apart. Values 12, 18, 30 and 33
        /// have no name.
        /// </summary>
        public enum EItemSource
        {
            FullDimension,
            Subset,
            Manual,
            ExcelSheets,
            Tables,
            Graphs,
            Maps,
            Tachos,
            Favorites,
            FullView,
            BaumChTm = 10,
            Combo = 11,
            CustomList = List,
            DbColumn = 13,
            Dim = 14,
            DimWithRecalc = 15,
            FromDim = 16,
            FromDimAllLevels = 17,
            FromFavorits = Favorites,
            FromSubset = 19,
            FromWcfConnector = 20,
            GlobalListField = 21,
            InternalListField = 22,
            List = 23,
            MiksFavorites = 24,
            NoItemSource = 25,
            PresTemplate = 26,
            ProjectDimensionViews = 27,
            QryGetElements = 28,
            Serial = 29,
            StarDimByCaption = Dim,
            StarDimItem = 31,
            StarDimItemStarLight = 32,
            StarSubsetByID = Subset,
            SubsetItem = 34,
            SuggestValues = 35,
            TextOAlias = 36,
            NameReference = 37,
            RowColumnReference = 38
        }
        public enum EItemType
        {
            Dynamic,
            Static,
            /// <summary>
            /// The explicit 2 matches the value Element would get implicitly anyway.
            /// </summary>
            Element = 2
        }
        public PresItemInfos()
        {
            DimId = new DimId();
        }

        [ProtoMember(1)]
        public EItemSource ItemSource { get; set; }
        [ProtoMember(2)]
        public EItemType ItemType { get; set; }
        [ProtoMember(3)]
        public bool HistoryContainer { get; set; }
        [ProtoMember(4)]
        public bool LoadKey1 { get; set; }
        /// <summary>
        /// Field number 5 is unused.
        /// </summary>
        [ProtoMember(6)]
        public string SubsetID { get; set; }
        /// <summary>
        /// Null unless assigned.
        /// </summary>
        [ProtoMember(7)]
        public List<string> ItemList { get; set; }
        [ProtoMember(8)]
        public DimId DimId { get; set; }
        [ProtoMember(9)]
        public bool NeedsKeys { get; set; }
        [ProtoMember(10)]
        public bool NeedsAttributes { get; set; }
        [ProtoMember(11)]
        public string Stamp { get; set; }
        [ProtoMember(12)]
        public int CacheVersion { get; set; }
        [ProtoMember(13)]
        public string Path { get; set; }
        [ProtoMember(14)]
        public string ProjectUid { get; set; }
        [ProtoMember(15)]
        public int KeyOrAliasNr { get; set; }



        /// <summary>
        /// These are not ProtoMembers: runtime state that reads false and null after deserializing.
        /// </summary>
        public bool Loaded { get; set; }
        public StarDim ResultingDim { get; set; }

    }
    /// <summary>
    /// Has no protobuf attributes, so it takes no part in the protobuf contract.
    /// </summary>
    public class PresItemInfos2
    {
        public PresItemInfos2()
        {
            DimId = new DimId();
        }

        public PresItemInfos.EItemSource ItemSource { get; set; }
        public PresItemInfos.EItemType ItemType { get; set; }
        public bool LoadKey1 { get; set; }
        public DimId DimId { get; set; }
        public string SubsetID { get; set; }
        public bool NeedsKeys { get; set; }
        public bool NeedsAttributes { get; set; }
        public bool IsAdhoc { get; set; }
    }
}
