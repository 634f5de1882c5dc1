using System;
using GalmeVo.WPF.Presentation.Compatible;

// ReSharper disable once CheckNamespace
namespace GalmeVo.WPF.Presentation.Scripts {
    /// <summary>
    ///     Summary description for DataSourceData.
    /// </summary>
    public class DataSourceData {
        /// <summary>
        /// The array CaptionList built last.
        /// </summary>
        protected string[] captionArrayList;
        private ArrayList itemList;

        /// <summary>
        ///     Constructor
        /// </summary>
        public DataSourceData() {
            itemList = new ArrayList();
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="count">Count of DataSourceItems in itemList</param>
        public DataSourceData(int count) {
            itemList = new ArrayList(count);
        }

        /// <summary>
        ///     Get the list of <see cref="DataSourceItem">DataSourceItems</see>
        /// </summary>
        public ArrayList ItemList {
            get { return itemList; }
        }

        /// <summary>
        ///     Get the list of ddiCaptions in itemList
        /// </summary>
        public string[] CaptionList {
            get {
                // Built from the current items on every read, so a remove followed by an add
                // never returns the captions of removed items.
                captionArrayList = new string[itemList.Count];
                var index = 0;
                foreach (DataSourceItem t in itemList) {
                    captionArrayList[index++] = t.DDICaption;
                }

                return captionArrayList;
            }
        }

        #region IInterfaces methods

        /// <summary>
        ///     Release all resources
        /// </summary>
        public void Dispose() {
            // After this, itemList is null and every other member that touches it throws, so the
            // object must not be used again.
            if (itemList != null) {
                itemList.Clear();
                itemList = null;
            }
        }

        #endregion

        /// <summary>
        ///     Add a new DataSourceItem to this object
        /// </summary>
        /// <param name="myCaption">ddiCaption</param>
        /// <param name="myLevel">ddiLevel</param>
        /// <param name="myIndex">ddiIndex</param>
        /// <param name="myListIndex">ddiListIndex</param>
        public void AddDataSourceItem(string myCaption, short myLevel, int myIndex, int myListIndex) {
            itemList.Add(new DataSourceItem(myCaption, myLevel, myIndex, myListIndex));
        }

        /// <summary>
        ///     Add a new DataSourceItem to this object
        /// </summary>
        /// <param name="myCaption">ddiCaption</param>
        /// <param name="myLevel">ddiLevel</param>
        /// <param name="myIndex">ddiIndex</param>
        /// <param name="myListIndex">ddiListIndex</param>
        public void AddDataSourceItem(string myCaption, ulong myLevel, int myIndex, int myListIndex) {
            // The cast to short keeps only the low 16 bits, so a level above 32767 wraps silently,
            // e.g. 40000 becomes -25536.
            itemList.Add(new DataSourceItem(myCaption, (short)myLevel, myIndex, myListIndex));
        }

        /// <summary>
        ///     Add a new <see cref="DataSourceItem" /> to this object
        /// </summary>
        /// <param name="dsi">the item to add</param>
        public void AddDataSourceItem(DataSourceItem dsi) {
            itemList.Add(dsi);
        }


        /// <summary>
        ///     Add a new <see cref="DataSourceItem" /> to this object
        /// </summary>
        /// <param name="myCaption">ddiCaption</param>
        /// <param name="myLevel">ddiLevel</param>
        /// <param name="myIndex">ddiIndex</param>
        /// <param name="myListIndex">ddiListIndex</param>
        /// <param name="itemid">ddiitemid</param>
        /// <param name="parentid">ddiparentid</param>
        /// <param name="key">ddikey</param>
        public void AddDataSourceItem(string myCaption, ulong myLevel, int myIndex, int myListIndex, string itemid, string parentid, string key) {
            // The ulong level is narrowed to short here, with the same wrap-around as the
            // four-argument overload.
            itemList.Add(new DataSourceItem(myCaption, (short)myLevel, myIndex, myListIndex, itemid, parentid, key));
        }

        /// <summary>
        ///     Add a new DataSourceItem to this object
        /// </summary>
        /// <param name="myCaption">ddiCaption</param>
        /// <param name="myLevel">ddiLevel</param>
        /// <param name="myIndex">ddiIndex</param>
        /// <param name="myListIndex">ddiListIndex</param>
        /// <param name="itemid">ddiitemid</param>
        /// <param name="parentid">ddiparentid</param>
        public void AddDataSourceItem(string myCaption, ulong myLevel, int myIndex, int myListIndex, string itemid,
            string parentid) {
            // The key is stored as an empty string rather than null, so DDIKey stays non-null for
            // entries added this way.
            itemList.Add(new DataSourceItem(myCaption, (short)myLevel, myIndex, myListIndex, itemid, parentid,""));
        }

        /// <summary>
        ///     Add a new DataSourceItem to this object
        /// </summary>
        /// <param name="myCaption">ddiCaption</param>
        /// <param name="myLevel">ddiLevel</param>
        /// <param name="myIndex">ddiIndex</param>
        /// <param name="myListIndex">ddiListIndex</param>
        /// <param name="itemid">ddiitemid</param>
        /// <param name="parentid">ddiparentid</param>
        public void AddDataSourceItem(string myCaption, ulong myLevel, int myIndex, int myListIndex, int itemid,
            string parentid) {
            // The int itemid is stored as its decimal text; the key is stored as an empty string.
            itemList.Add(new DataSourceItem(myCaption, (short)myLevel, myIndex, myListIndex, itemid.ToString(), parentid, ""));
        }

        /// <summary>
        ///     Add a new DataSourceItem to this object
        /// </summary>
        /// <param name="myCaption">ddiCaption</param>
        /// <param name="myLevel">ddiLevel</param>
        /// <param name="myIndex">ddiIndex</param>
        /// <param name="myListIndex">ddiListIndex</param>
        /// <param name="itemid">ddiitemid</param>
        /// <param name="parentid">ddiparentid</param>
        /// <param name="key">ddikey</param>
        public void AddDataSourceItem(string myCaption, ulong myLevel, int myIndex, int myListIndex, int itemid,
            string parentid, string key) {
            // The int itemid is stored as its decimal text, and the key is passed through.
            itemList.Add(new DataSourceItem(myCaption, (short)myLevel, myIndex, myListIndex, itemid.ToString(), parentid, key));
        }


        /// <summary>
        ///     Add a new DataSourceItem to this object
        /// </summary>
        /// <param name="myCaption">ddiCaption</param>
        /// <param name="myLevel">ddiLevel</param>
        /// <param name="myIndex">ddiIndex</param>
        /// <param name="myListIndex">ddiListIndex</param>
        /// <param name="itemid">ddiitemid</param>
        /// <param name="parentid">ddiparentid</param>
        public void AddDataSourceItem(string myCaption, short myLevel, int myIndex, int myListIndex, string itemid,
            string parentid) {
            itemList.Add(new DataSourceItem(myCaption, myLevel, myIndex, myListIndex, itemid, parentid,""));
        }

        /// <summary>
        ///     Add a new DataSourceItem to this object
        /// </summary>
        /// <param name="myCaption">ddiCaption</param>
        /// <param name="myLevel">ddiLevel</param>
        /// <param name="myIndex">ddiIndex</param>
        /// <param name="myListIndex">ddiListIndex</param>
        /// <param name="itemid">ddiitemid</param>
        /// <param name="parentid">ddiparentid</param>
        /// <param name="key">ddikey</param>
        public void AddDataSourceItem(string myCaption, short myLevel, int myIndex, int myListIndex, string itemid,
            string parentid, string key) {
            itemList.Add(new DataSourceItem(myCaption, myLevel, myIndex, myListIndex, itemid, parentid, key));
        }

        /// <summary>
        ///     Add a new DataSourceItem to this object
        /// </summary>
        /// <param name="myCaption">ddiCaption</param>
        /// <param name="myLevel">ddiLevel</param>
        /// <param name="myIndex">ddiIndex</param>
        /// <param name="myListIndex">ddiListIndex</param>
        /// <param name="itemid">ddiitemid</param>
        /// <param name="parentid">ddiparentid</param>
        public void AddDataSourceItem(string myCaption, short myLevel, int myIndex, int myListIndex, int itemid,
            string parentid) {
            // The int itemid is stored as its decimal text; the key is stored as an empty string.
            itemList.Add(new DataSourceItem(myCaption, myLevel, myIndex, myListIndex, itemid.ToString(), parentid, ""));
        }

        /// <summary>
        ///     Add a new DataSourceItem to this object
        /// </summary>
        /// <param name="myCaption">ddiCaption</param>
        /// <param name="myLevel">ddiLevel</param>
        /// <param name="myIndex">ddiIndex</param>
        /// <param name="myListIndex">ddiListIndex</param>
        /// <param name="itemid">ddiitemid</param>
        /// <param name="parentid">ddiparentid</param>
        /// <param name="key">ddikey</param>
        public void AddDataSourceItem(string myCaption, short myLevel, int myIndex, int myListIndex, int itemid,
            string parentid, string key) {
            // The int itemid is stored as its decimal text.
            itemList.Add(new DataSourceItem(myCaption, myLevel, myIndex, myListIndex, itemid.ToString(), parentid, key));
        }

        /// <summary>
        ///     Remove a DataSourceItem by ddiCaption
        /// </summary>
        /// <param name="myCaption">ddiCaption</param>
        public void RemoveDataSourceItem(string myCaption) {
            // Only the first entry with a matching caption is removed. Returning straight after
            // Remove matters, because changing an ArrayList during foreach makes the next MoveNext
            // throw. An entry with a null caption throws here.
            foreach (DataSourceItem t in itemList) {
                if (t.DDICaption.Equals(myCaption)) {
                    itemList.Remove(t);
                    return;
                }
            }
        }

        /// <summary>
        ///     Remove a ddiIndex index item (not dataSourceItem index)
        /// </summary>
        /// <param name="index">index in ddiCollection</param>
        public void RemoveDataSourceItem(int index) {
            // The index is a position in itemList, not the item's DDIIndex; out-of-range values
            // throw.
            itemList.RemoveAt(index);
        }

        /// <summary>
        ///     Get an DataSource item by index
        /// </summary>
        /// <param name="index">index in ddiCollection</param>
        /// <returns>DataSourceItem</returns>
        public DataSourceItem GetDataSourceItem(int index) {
            // Returns null if the slot holds something other than a DataSourceItem; a bad index
            // throws.
            return itemList[index] as DataSourceItem;
        }
    }
}
