/*
 * Cube types numbered 0 to 43, with 8 unnamed and 1 carrying two names.
 */
namespace CalvoVia.MetaInfos
{
    public enum EStarCubeType
    {
        /// <summary>
        /// Data (0) and DataCube (13) are separate values, not aliases, and so are Text (3) and
        /// TextOnly (41).
        /// </summary>
        Data,
        Attribute,
        Currency,
        Text,
        ObjectCube,
        ObjectRefCube,
        AdvancedPlanning = 6,
        Archive = 7,
        /// <summary>
        /// Attributes is an alias of Attribute (1); Archive is 7 and Bi is 9, so no member has 8.
        /// </summary>
        Attributes = Attribute,
        Bi = 9,
        COST = 10,
        Command = 11,
        ContXDim = 12,
        DataCube = 13,
        Dictionary = 14,
        FINANCE = 15,
        Hierarchical = 16,
        HyperCube = 17,
        LanravanRelText = 18,
        LanravanText = 19,
        Matrix = 20,
        MemberTable = 21,
        Mounting = 22,
        Normal = 23,
        NotAllowed = 24,
        OLAP = 25,
        OSSubscriptionData = 26,
        Offline = 27,
        Online = 28,
        OnlyNode = 29,
        Perioden = 30,
        Planning = 31,
        PresCurr = 32,
        QueryCube = 33,
        Relational = 34,
        Snapshot = 35,
        SplitterCube = 36,
        StandName = 37,
        StarCubeView = 38,
        StarDimView = 39,
        StoragePlanning = 40,
        TextOnly = 41,
        UserWriteableCube = 42,
        Xdt = 43
    }
}
