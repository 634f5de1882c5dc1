/*
 * Describes one action as a protobuf-net message. ActionType says what is to be done, and the many
 * other members carry its arguments and status flags. These include target names, elements,
 * dimension ids, subsets, themes, table positions and generic bool, int, double and string
 * parameters. Only members with a ProtoMember number travel, so MissingTarget,
 * ManagedAutoResetEvent and Target exist only in the process that holds the object. Field numbers,
 * not declaration order, identify each value, so a number must never change or be given to another
 * member.
 */
using CalvoVia.AllPower;
using static CalvoVia.AllPower.StarAnalysisOptions;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using static CalvoVia.Project.ChildrenFromFatherAttribute;
using CalvoVia.Themes;
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace CalvoVia.Server
{
    [ProtoContract]
    public class ServerAction
    {
        [ProtoMember(1)]
        public string ObjectUid { get; set; }

        [ProtoMember(2)]
        public EActionType ActionType { get; set; }

        [ProtoMember(3)]
        public EPLanravanDataOption LanravanDataOption { get; set; }

        [ProtoMember(4)]
        public EPLanravanPeriodOption LanravanPeriodOption { get; set; }

        [ProtoMember(5)]
        public EScaleType ScaleOption { get; set; }

        [ProtoMember(6)]
        public Axes SetChildrenFromFatherAxes { get; set; }

        [ProtoMember(7)]
        public StarElement Element { get; set; }

        [ProtoMember(8)]
        public StarElement DestinationElement { get; set; }

        [ProtoMember(9)]
        public List<StarSubsetElement> SubsetElements { get; set; }

        [ProtoMember(10)]
        public List<StarElement> Elements { get; set; }

        /// <summary>
        /// Sent as a list of key/value pairs. Like the lists and arrays here, it arrives as null
        /// when the sender's dictionary was null or empty.
        /// </summary>
        [ProtoMember(11)]
        public Dictionary<string, string> Data { get; set; }

        [ProtoMember(12)]
        public string Item { get; set; }

        [ProtoMember(15)]
        public string TargetName { get; set; }

        [ProtoMember(16)]
        public string Caller { get; set; }

        /// <summary>
        /// BoolParam1 to BoolParam3, StringParam1 to StringParam6, IntParam, DoubleParam and
        /// Parameter to Parameter2 have no fixed meaning in this class. What each holds is set by
        /// the code that builds and reads a given action, so check both sides before giving one a
        /// new use.
        /// </summary>
        [ProtoMember(17)]
        public bool BoolParam1 { get; set; }

        [ProtoMember(18)]
        public string StringParam1 { get; set; }

        [ProtoMember(19)]
        public string StringParam2 { get; set; }

        [ProtoMember(20)]
        public DateTime StartTime { get; set; }

        [ProtoMember(21)]
        public DateTime EndTime { get; set; }

        [ProtoMember(22)]
        public bool NoCalc { get; set; }

        [ProtoMember(23)]
        public bool Called { get; set; }

        [ProtoMember(24)]
        public bool Done { get; set; }

        [ProtoMember(25)]
        public bool ServerDone { get; set; }

        [ProtoMember(26)]
        public bool ServerChecked { get; set; }

        [ProtoMember(27)]
        public bool Batch { get; set; }

        [ProtoMember(28)]
        public List<string> Favorites { get; set; }

        [ProtoMember(29)]
        public List<SlicerInfo> SlicerInfos { get; set; }

        [ProtoMember(30)]
        public StarDataSource ChangedStarDataSource { get; set; }

        [ProtoMember(31)]
        public EColElement ColElement { get; set; }

        [ProtoMember(32)]
        public EColExtension ColExtension { get; set; }

        [ProtoMember(33)]
        public int IntParam { get; set; }

        [ProtoMember(34)]
        public int ColIndex { get; set; }

        [ProtoMember(35)]
        public int RowIndex { get; set; }

        [ProtoMember(36)]
        public double DoubleParam { get; set; }

        [ProtoMember(37)]
        public double OldDoubleParam { get; set; }

        /// <summary>
        /// The first six names take implicit values 0 to 5 (Default 0, WithBothUltimate 3,
        /// Automatic 5), and the rest are numbered explicitly from 6 to 13. The integer is what
        /// gets serialized, so reordering the names, or inserting one before Automatic, would
        /// change the meaning of stored or sent actions.
        /// </summary>
        public enum ERecalcType
        {
            Default,
            WithUltimateCols,
            WithUltimateRows,
            WithBothUltimate,
            Never,
            Automatic,
            All = 6,
            ColsAndRows = 7,
            ROWS = 8,
            RecalcInfoAll = 9,
            ResultArea = 10,
            TableAndUltimateRefreshMain = 11,
            TableRecalc = 12,
            eRecalcWithPost = 13
        }

        /// <summary>
        /// A new action, or one received without this field, has ERecalcType.Default (0).
        /// </summary>
        [ProtoMember(39)]
        public ERecalcType RecalcType { get; set; }

        [ProtoMember(40)]
        public string ElementID { get; set; }

        [ProtoMember(41)]
        public int PageObjIndex { get; set; }

        [ProtoMember(42)]
        public StarUltimateColRows StarColsOrRows { get; set; }

        [ProtoMember(43)]
        public ELanravanThemeItemType ResType { get; set; }

        [ProtoMember(44)]
        public string StringParam3 { get; set; }

        [ProtoMember(45)]
        public string StringParam4 { get; set; }

        [ProtoMember(46)]
        public SendData SendData { get; set; }

        [ProtoMember(47)]
        public StarUltimateColRows StarCols { get; set; }

        [ProtoMember(48)]
        public StarAttributes StarAttributes { get; set; }

        [ProtoMember(49)]
        public PresPageS Page { get; set; }

        [ProtoMember(50)]
        public string Name { get; set; }

        [ProtoMember(51)]
        public ERowElement RowElement { get; set; }

        [ProtoMember(52)]
        public DimId DimId { get; set; }

        [ProtoMember(53)]
        public DimId DestDimId { get; set; }

        [ProtoMember(54)]
        public StarDimSubset Subset { get; set; }

        [ProtoMember(55)]
        public bool BoolParam2 { get; set; }

        [ProtoMember(56)]
        public List<RecalcStarAllPower> SaveList { get; set; }

        [ProtoMember(57)]
        public string UiD { get; set; }

        [ProtoMember(58)]
        public int Order { get; set; }

        [ProtoMember(59)]
        public string Parameter { get; set; }

        [ProtoMember(60)]
        public string Parameter1 { get; set; }

        [ProtoMember(61)]
        public string Parameter2 { get; set; }

        [ProtoMember(65)]
        public string DimCaption { get; set; }

        [ProtoMember(66)]
        public string ElementCaption { get; set; }

        [ProtoMember(67)]
        public EActionEvent ActionEvent { get; set; }

        [ProtoMember(68)]
        public string StringParam5 { get; set; }

        [ProtoMember(69)]
        public string StringParam6 { get; set; }

        /// <summary>
        /// DimId and DestDimId start as fresh instances, and protobuf-net runs this constructor
        /// before filling the object. So code reading an action gets non-null values here even when
        /// the sender left these fields out.
        /// </summary>
        public ServerAction()
        {
            DimId = new DimId();
            DestDimId = new DimId();
        }

        [ProtoMember(70)]
        public EStarUserRights UserRights { get; set; }

        [ProtoMember(71)]
        public EColRowSlicerAttributeForAxes Attribute { get; set; }

        [ProtoMember(72)]
        public StarElementFavorites ElementFavorites { get; set; }

        [ProtoMember(73)]
        public bool BoolParam3 { get; set; }

        [ProtoMember(74)]
        public ELanravanThemeItemType TargetResType { get; set; }

        [ProtoMember(75)]
        public SendValue SendValue { get; set; }

        [ProtoMember(76)]
        public string LanguageGui { get; set; }

        [ProtoMember(77)]
        public LanravanTheme SourceTheme { get; set; }

        [ProtoMember(78)]
        public LanravanTheme DestinationTheme { get; set; }

        [ProtoMember(79)]
        public string CultureNumberFormat { get; set; }

        [ProtoMember(80)]
        public HideColActions HideColActions { get; set; }

        /// <summary>
        /// RowsExpanded, TargetResTypesMulti and StringArray are arrays, and protobuf-net does not
        /// keep an empty array apart from null on the wire. A receiver may therefore get null where
        /// the sender had an empty array.
        /// </summary>
        [ProtoMember(81)]
        public bool[] RowsExpanded { get; set; }

        [ProtoMember(82)]
        public ELanravanThemeItemType[] TargetResTypesMulti { get; set; }

        [ProtoMember(83)]
        public string[] StringArray { get; set; }

        /// <summary>
        /// Each byte block is written as its own length-prefixed entry, so the list keeps its
        /// blocks separate and in order.
        /// </summary>
        [ProtoMember(84)]
        public List<byte[]> ByteList { get; set; }

        [ProtoMember(85)]
        public bool DisableAction { get; set; }

        /// <summary>
        /// Shows just the action type (its first declared name), which keeps log and debugger output short.
        /// </summary>
        public override string ToString()
        {
            return CalvoVia.Functions.EnumUtils.FirstName(ActionType);
        }

        /// <summary>
        /// Has no ProtoMember, so it is never serialized, and a received action always starts with
        /// false here.
        /// </summary>
        public bool MissingTarget { get; set; }
        
        /// <summary>
        /// Not serialized either: the instance stays with the process that set it and is null after
        /// deserialization.
        /// </summary>
        public ManagedAutoResetEvent ManagedAutoResetEvent { get; set; }

        /// <summary>
        /// The live control of TargetName; the data contract kinds (page saves, JSON actions) leave it out too.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public object Target { get; set; }
    }
}
