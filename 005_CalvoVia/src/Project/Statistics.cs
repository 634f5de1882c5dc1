namespace CalvoVia.Project
{
    using System.Collections.Generic;

    using ProtoBuf;

    /// <summary>
    /// The statistics.
    /// </summary>
    [ProtoContract]
    public class Statistics : List<StatisticItem>
    {
        #region Public Properties

        /// <summary>
        ///   Gets or sets CompressedBytes.
        /// </summary>
        [ProtoMember(1)]
        public int CompressedBytes { get; set; }

        /// <summary>
        ///   Gets or sets CompressedBytesData.
        /// </summary>
        [ProtoMember(9)]
        public int CompressedBytesData { get; set; }

        /// <summary>
        ///   Gets or sets CompressedBytesItems.
        /// </summary>
        [ProtoMember(7)]
        public int CompressedBytesItems { get; set; }

        /// <summary>
        ///   Gets or sets CompressedBytesPages.
        /// </summary>
        [ProtoMember(3)]
        public int CompressedBytesPages { get; set; }

        /// <summary>
        ///   Gets or sets CompressedBytesProject.
        /// </summary>
        [ProtoMember(5)]
        public int CompressedBytesProject { get; set; }

        /// <summary>
        ///   Gets or sets NrItems.
        /// </summary>
        [ProtoMember(26)]
        public int NrItems { get; set; }

        /// <summary>
        ///   Gets or sets NrItemsClient.
        /// </summary>
        [ProtoMember(27)]
        public int NrItemsClient { get; set; }

        /// <summary>
        ///   Gets or sets NumberBuildGraphs.
        /// </summary>
        [ProtoMember(28)]
        public int NumberBuildGraphs { get; set; }

        /// <summary>
        ///   Gets or sets NumberBuildTables.
        /// </summary>
        [ProtoMember(29)]
        public int NumberBuildTables { get; set; }

        /// <summary>
        ///   Gets or sets NumberBuildTachos.
        /// </summary>
        [ProtoMember(30)]
        public int NumberBuildTachos { get; set; }

        /// <summary>
        ///   Gets or sets NumberCachedPages.
        /// </summary>
        [ProtoMember(23)]
        public int NumberCachedPages { get; set; }

        /// <summary>
        ///   Gets or sets NumberOpenAllPower.
        /// </summary>
        [ProtoMember(21)]
        public int NumberOpenAllPower { get; set; }

        /// <summary>
        ///   Gets or sets NumberOpenPages.
        /// </summary>
        [ProtoMember(22)]
        public int NumberOpenPages { get; set; }

        /// <summary>
        ///   Gets or sets NumberRecalcs.
        /// </summary>
        [ProtoMember(17)]
        public int NumberRecalcs { get; set; }

        /// <summary>
        ///   Gets or sets NumberServerAction.
        /// </summary>
        [ProtoMember(25)]
        public int NumberServerAction { get; set; }

        /// <summary>
        ///   Gets or sets NumberServerActions.
        /// </summary>
        [ProtoMember(24)]
        public int NumberServerActions { get; set; }

        /// <summary>
        ///   Gets or sets TimeData.
        /// </summary>
        [ProtoMember(14)]
        public int TimeData { get; set; }

        /// <summary>
        ///   Gets or sets TimeItemsClient.
        /// </summary>
        [ProtoMember(13)]
        public int TimeItemsClient { get; set; }

        /// <summary>
        ///   Gets or sets TimeItemsClientReadFile.
        /// </summary>
        [ProtoMember(15)]
        public int TimeItemsClientReadFile { get; set; }

        /// <summary>
        ///   Gets or sets TimeOpenAllPower.
        /// </summary>
        [ProtoMember(20)]
        public int TimeOpenAllPower { get; set; }

        /// <summary>
        ///   Gets or sets TimePages.
        /// </summary>
        [ProtoMember(11)]
        public int TimePages { get; set; }

        /// <summary>
        ///   Gets or sets TimeRecalcs.
        /// </summary>
        [ProtoMember(16)]
        public int TimeRecalcs { get; set; }

        /// <summary>
        ///   Gets or sets TimeServerAction.
        /// </summary>
        [ProtoMember(19)]
        public int TimeServerAction { get; set; }

        /// <summary>
        ///   Gets or sets TimeServerActions.
        /// </summary>
        [ProtoMember(18)]
        public int TimeServerActions { get; set; }

        /// <summary>
        ///   Gets or sets UncompressedBytesData.
        /// </summary>
        [ProtoMember(10)]
        public int UncompressedBytesData { get; set; }

        /// <summary>
        ///   Gets or sets UncompressedBytesItems.
        /// </summary>
        [ProtoMember(8)]
        public int UncompressedBytesItems { get; set; }

        /// <summary>
        ///   Gets or sets UncompressedBytesPages.
        /// </summary>
        [ProtoMember(4)]
        public int UncompressedBytesPages { get; set; }

        /// <summary>
        ///   Gets or sets UncompressedBytesProject.
        /// </summary>
        [ProtoMember(6)]
        public int UncompressedBytesProject { get; set; }

        /// <summary>
        ///   Gets or sets UncompressedBytes.
        /// </summary>
        [ProtoMember(2)]
        public int UncompressedBytes { get; set; }

        /// <summary>
        ///   Gets or sets TimeItems.
        /// </summary>
        [ProtoMember(12)]
        public int TimeItems { get; set; }
        #endregion
    }
}
