// ReSharper disable once CheckNamespace
namespace GalmeVo.WPF.Presentation.Scripts {
    /// <summary>
    ///     A single entry of a <see cref="DataSourceData" /> list.
    /// </summary>
    public class DataSourceItem {
        /// <summary>
        /// Values are fixed at construction; every property is read-only.
        /// </summary>
        private readonly string ddiCaption;
        private readonly int ddiIndex;
        private readonly short ddiLevel;
        private readonly int ddiListIndex;
        private readonly string ddiitemid;
        private readonly string ddiparentid;
        /// <summary>
        /// The four-argument constructor leaves this at "", while the id fields stay null in that
        /// case.
        /// </summary>
        private readonly string ddikey = "";

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="myCaption">ddiCaption</param>
        /// <param name="myLevel">ddiLevel</param>
        /// <param name="myIndex">ddiIndex</param>
        /// <param name="myListIndex">ddiListIndex</param>
        public DataSourceItem(string myCaption, short myLevel, int myIndex, int myListIndex) {
            ddiCaption = myCaption;
            ddiLevel = myLevel;
            ddiIndex = myIndex;
            ddiListIndex = myListIndex;
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="myCaption">ddiCaption</param>
        /// <param name="myLevel">ddiLevel</param>
        /// <param name="myIndex">ddiIndex</param>
        /// <param name="myListIndex">ddiListIndex</param>
        /// <param name="itemid">ddiitemid</param>
        /// <param name="parentid">ddiparentid</param>
        /// <param name="key">ddikey</param>
        public DataSourceItem(string myCaption, short myLevel, int myIndex, int myListIndex, string itemid, string parentid, string key) {
            ddiCaption = myCaption;
            ddiLevel = myLevel;
            ddiIndex = myIndex;
            ddiListIndex = myListIndex;
            ddiparentid = parentid;
            ddiitemid = itemid;
            ddikey = key;
        }

        /// <summary>
        ///     Gets the id of the parent item
        /// </summary>
        public string DDIParentID {
            get { return ddiparentid; }
        }

        /// <summary>
        ///     Gets the key of this item
        /// </summary>
        public string DDIKey {
            get { return ddikey; }
        }

        /// <summary>
        ///     Gets the id of this item
        /// </summary>
        public string DDIItemID {
            get { return ddiitemid; }
        }

        /// <summary>
        ///     Gets the caption of this item
        /// </summary>
        public string DDICaption {
            get { return ddiCaption; }
        }

        /// <summary>
        ///     Gets the level of this item
        /// </summary>
        public short DDILevel {
            get { return ddiLevel; }
        }

        /// <summary>
        ///     Gets the index of this item
        /// </summary>
        public int DDIIndex {
            get { return ddiIndex; }
        }

        /// <summary>
        ///     Gets the list index of this item
        /// </summary>
        public int DDIListIndex {
            get { return ddiListIndex; }
        }
    }
}
