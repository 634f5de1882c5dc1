namespace CalvoVia.Planner
{
    using System.Collections.Generic;

    using ProtoBuf;

    using CalvoVia.MetaInfos;

    /// <summary>
    /// The planner start infos.
    /// </summary>
    [ProtoContract]
    public class PlannerStartInfos
    {

        #region Public Properties

        /// <summary>
        ///   Gets or sets Abs.
        /// </summary>
        [ProtoMember(6)]
        public double Abs { get; set; }

        /// <summary>
        ///   Gets or sets ActionId.
        /// </summary>
        [ProtoMember(27)]
        public string ActionId { get; set; }

        /// <summary>
        ///   Gets or sets Alternativevalue.
        /// </summary>
        [ProtoMember(21)]
        public double Alternativevalue { get; set; }

        /// <summary>
        ///   Gets or sets Altvalue.
        /// </summary>
        [ProtoMember(22)]
        public double Altvalue { get; set; }

        /// <summary>
        ///   Gets or sets ColIndex.
        /// </summary>
        [ProtoMember(23)]
        public int ColIndex { get; set; }

        /// <summary>
        ///   Gets or sets Continueinput.
        /// </summary>
        [ProtoMember(18)]
        public bool Continueinput { get; set; }

        /// <summary>
        ///   Gets or sets RowIndex.
        /// </summary>
        [ProtoMember(24)]
        public int RowIndex { get; set; }

        /// <summary>
        ///   Gets or sets Copydef.
        /// </summary>
        [ProtoMember(1)]
        public StarPlannerDef Copydef { get; set; }

        /// <summary>
        ///   Gets or sets Cube.
        /// </summary>
        [ProtoMember(3)]
        public StarCube Cube { get; set; }

        /// <summary>
        ///   Gets or sets Destelements.
        /// </summary>
        [ProtoMember(12)]
        public List<StarElement> Destelements { get; set; }

        /// <summary>
        ///   Gets or sets DiffElements.
        /// </summary>
        [ProtoMember(13)]
        public List<StarElement> DiffElements { get; set; }

        /// <summary>
        ///   Gets or sets Growth.
        /// </summary>
        [ProtoMember(17)]
        public double Growth { get; set; }

        /// <summary>
        ///   Gets or sets Info.
        /// </summary>
        [ProtoMember(2)]
        public StarPlannerInfo Info { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether KeepFatherValues.
        /// </summary>
        [ProtoMember(26)]
        public bool KeepFatherValues { get; set; }

        /// <summary>
        ///   Gets or sets KeineAhnung.
        /// </summary>
        [ProtoMember(8)]
        public string KeineAhnung { get; set; }

        /// <summary>
        ///   Gets or sets NewDatasetId.
        /// </summary>
        [ProtoMember(29)]
        public string NewDatasetId { get; set; }

        /// <summary>
        ///   Gets or sets OldText.
        /// </summary>
        [ProtoMember(30)]
        public string OldText { get; set; }

        /// <summary>
        ///   Gets or sets Origelements.
        /// </summary>
        [ProtoMember(11)]
        public List<StarElement> Origelements { get; set; }

        /// <summary>
        ///   Gets or sets Otherdatasetid.
        /// </summary>
        [ProtoMember(9)]
        public string Otherdatasetid { get; set; }

        /// <summary>
        ///   Gets or sets Refelements.
        /// </summary>
        [ProtoMember(14)]
        public List<StarElement> RefElements { get; set; }

        /// <summary>
        ///   Gets or sets Rel.
        /// </summary>
        [ProtoMember(7)]
        public string Rel { get; set; }

        /// <summary>
        ///   Gets or sets Resolvedgrowth.
        /// </summary>
        [ProtoMember(19)]
        public double Resolvedgrowth { get; set; }

        /// <summary>
        ///   Gets or sets Rowsum.
        /// </summary>
        [ProtoMember(20)]
        public bool Rowsum { get; set; }

        /// <summary>
        ///   Gets or sets Showabs.
        /// </summary>
        [ProtoMember(4)]
        public bool Showabs { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether StartedFromButton.
        /// </summary>
        [ProtoMember(28)]
        public bool StartedFromButton { get; set; }

        /// <summary>
        ///   Gets or sets Slicerelements.
        /// </summary>
        [ProtoMember(10)]
        public List<StarElement> Slicerelements { get; set; }

        /// <summary>
        ///   Gets or sets Splashvalue.
        /// </summary>
        [ProtoMember(15)]
        public double Splashvalue { get; set; }

        /// <summary>
        ///   Gets or sets Text.
        /// </summary>
        [ProtoMember(25)]
        public string Text { get; set; }

        /// <summary>
        ///   Gets or sets Title.
        /// </summary>
        [ProtoMember(5)]
        public string Title { get; set; }

        /// <summary>
        ///   Gets or sets Valuebeforeupdate.
        /// </summary>
        [ProtoMember(16)]
        public double Valuebeforeupdate { get; set; }

        #endregion
    }
}
