namespace CalvoVia.Project
{
    using ProtoBuf;

    /// <summary>
    /// The wcf infos.
    /// </summary>
    [ProtoContract]
    public class WcfInfos
    {
        #region Public Properties

        /// <summary>
        ///   Gets or sets ActualWcfVersion.
        /// </summary>
        [ProtoMember(7)]
        public int ActualWcfVersion { get; set; }

        /// <summary>
        ///   Gets or sets DatabaseID.
        /// </summary>
        [ProtoMember(4)]
        public string DatabaseID { get; set; }

        /// <summary>
        ///   Gets or sets Id2.
        /// </summary>
        [ProtoMember(10)]
        public int Id2 { get; set; }

        /// <summary>
        ///   Gets or sets MinWcfVersion.
        /// </summary>
        [ProtoMember(8)]
        public int MinWcfVersion { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether NoInit.
        /// </summary>
        [ProtoMember(1)]
        public bool NoInit { get; set; }

        /// <summary>
        ///   Gets or sets ProjectName.
        /// </summary>
        [ProtoMember(12)]
        public string ProjectName { get; set; }

        /// <summary>
        ///   Gets or sets ProjectStamp.
        /// </summary>
        [ProtoMember(3)]
        public string ProjectStamp { get; set; }

        /// <summary>
        ///   Gets or sets ProjectUid.
        /// </summary>
        [ProtoMember(2)]
        public string ProjectUid { get; set; }

        /// <summary>
        ///   Gets or sets ServerName.
        /// </summary>
        [ProtoMember(5)]
        public string ServerName { get; set; }

        /// <summary>
        ///   Gets or sets SessionID.
        /// </summary>
        [ProtoMember(6)]
        public int SessionID { get; set; }

        /// <summary>
        ///   Gets or sets UserName.
        /// </summary>
        [ProtoMember(11)]
        public string UserName { get; set; }

        /// <summary>
        ///   Gets or sets ValidUserNames.
        /// </summary>
        [ProtoMember(9)]
        public string[] ValidUserNames { get; set; }

        #endregion
    }
}
