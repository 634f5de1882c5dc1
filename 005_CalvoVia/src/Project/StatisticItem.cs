namespace CalvoVia.Project
{
    using ProtoBuf;

    /// <summary>
    /// The statistic item.
    /// </summary>
    [ProtoContract]
    public class StatisticItem
    {
        #region Public Properties

        /// <summary>
        ///   Gets or sets CalcTime.
        /// </summary>
        [ProtoMember(4)]
        public int CalcTime { get; set; }

        /// <summary>
        ///   Gets or sets Item.
        /// </summary>
        [ProtoMember(1)]
        public string Item { get; set; }

        /// <summary>
        ///   Gets or sets Result1.
        /// </summary>
        [ProtoMember(2)]
        public int Result1 { get; set; }

        /// <summary>
        ///   Gets or sets Result2.
        /// </summary>
        [ProtoMember(3)]
        public int Result2 { get; set; }

        #endregion
    }
}
