using ProtoBuf;
using CalvoVia.MetaInfos;

namespace CalvoVia.Planner
{
    /// <summary>
    /// One planner definition: how values are copied, splashed or filled, from which source to
    /// which destination, and what the planner does before and after.
    /// </summary>
    [ProtoContract]
    public class StarPlannerDef
    {
        /// <summary>
        /// ProtoMember numbers identify each value in stored definitions. Renumbering or reusing a
        /// number makes saved data load into the wrong property, so a new member takes the next
        /// unused number.
        /// </summary>
        [ProtoMember(1)]
        public string Name { get; set; }

        /// <summary>
        /// Enums are stored by their numeric value, so the numbers of existing ECopySplashType
        /// members must stay the same; the same holds for the other enum properties.
        /// </summary>
        [ProtoMember(2)]
        public ECopySplashType Type { get; set; }

        [ProtoMember(3)]
        public string Comment { get; set; }

        [ProtoMember(4)]
        public string CubeId { get; set; }

        [ProtoMember(5)]
        public string CubeDb { get; set; }

        [ProtoMember(6)]
        public ECopySplashSource CopySplashSource { get; set; }

        [ProtoMember(7)]
        public ECopyForecastPeriodType CopyForecastPeriodType { get; set; }

        /// <summary>
        /// StarDataCell is stored as a nested message, numbered by its own members.
        /// </summary>
        [ProtoMember(8)]
        public StarDataCell OtherSourceElements { get; set; }

        [ProtoMember(9)]
        public StarDataCell OtherDestElements { get; set; }

        [ProtoMember(10)]
        public StarDataCell SplashReferenceCell { get; set; }

        [ProtoMember(11)]
        public bool SourceYearFromSlicer { get; set; }

        [ProtoMember(12)]
        public bool DestYearFromSlicer { get; set; }

        [ProtoMember(13)]
        public string ActPeriodId { get; set; }

        [ProtoMember(14)]
        public string BasisVarId { get; set; }

        [ProtoMember(15)]
        public string AlternateVarId { get; set; }

        [ProtoMember(16)]
        public string CySsId { get; set; }

        [ProtoMember(17)]
        public string CymemId { get; set; }

        [ProtoMember(18)]
        public string SplashDimId { get; set; }

        [ProtoMember(19)]
        public string SecondDatasetId { get; set; }

        [ProtoMember(20)]
        public string ExclusionDatasetId { get; set; }

        /// <summary>
        /// A 0, false or null value is the default and is not written by default; when read, such a
        /// member keeps its default.
        /// </summary>
        [ProtoMember(21)]
        public int ExclusionPeriod { get; set; }

        [ProtoMember(22)]
        public int ExclusionStartPeriod { get; set; }

        [ProtoMember(23)]
        public int ExclusionEndPeriod { get; set; }

        /// <summary>
        /// The neighbour cell offsets may be negative; such ints take more bytes in the stored
        /// data.
        /// </summary>
        [ProtoMember(24)]
        public int NeighbourCellColOffset { get; set; }

        [ProtoMember(25)]
        public int NeighbourCellRowOffset { get; set; }

        [ProtoMember(26)]
        public bool AllowUserDataset { get; set; }

        [ProtoMember(27)]
        public bool BasisSum { get; set; }

        [ProtoMember(28)]
        public bool BasisVars { get; set; }

        [ProtoMember(29)]
        public bool RecalcBasisVars { get; set; }

        [ProtoMember(30)]
        public bool CalcOnlyFormulas { get; set; }

        [ProtoMember(31)]
        public bool DontCalc { get; set; }

        [ProtoMember(32)]
        public bool CellSelectionNotNeeded { get; set; }

        [ProtoMember(33)]
        public bool CellSelectionNotNeeded2 { get; set; }

        [ProtoMember(34)]
        public bool ChangeInputValueInDatabase { get; set; }

        [ProtoMember(35)]
        public bool CheckDatabaseValueBefore { get; set; }

        [ProtoMember(36)]
        public bool DeleteBefore { get; set; }

        [ProtoMember(37)]
        public bool DeleteAfter { get; set; }

        [ProtoMember(38)]
        public bool DoForecast { get; set; }

        [ProtoMember(39)]
        public bool DoPrognosis { get; set; }

        [ProtoMember(40)]
        public bool RollingActual { get; set; }

        [ProtoMember(41)]
        public bool UseRestrictedPeriods { get; set; }

        [ProtoMember(42)]
        public bool GrowthFromPreviousCopySplashFunc { get; set; }

        [ProtoMember(43)]
        public bool KeepFatherValues { get; set; }

        [ProtoMember(44)]
        public bool MonthlyEqual { get; set; }

        [ProtoMember(45)]
        public bool MonthWithKeys { get; set; }

        [ProtoMember(46)]
        public bool NoReferenceYearOffset { get; set; }

        [ProtoMember(47)]
        public bool PopUpGrowthDialog { get; set; }

        [ProtoMember(48)]
        public bool ShowAbsoluteValueInDialog { get; set; }

        /// <summary>
        /// 49 is the highest number in use here.
        /// </summary>
        [ProtoMember(49)]
        public bool ShowEnd { get; set; }

        /// <summary>
        /// Deep copy through CloneFunction; members without ProtoMember keep their defaults.
        /// </summary>
        public StarPlannerDef Clone()
        {
            return Functions.CloneFunction.CloneInstance(this);
        }
    }
}
