using GalmeVo.WPF.Presentation.Compatible;

// ReSharper disable once CheckNamespace
namespace GalmeVo.WPF.Presentation.Scripts {
    /// <summary>
    ///     Summary description for PObjects.
    /// </summary>
    public class PObjects : ArrayList {
        /// <summary>
        ///     Indexer for a given key
        /// </summary>
        public PObject this[string name] {
            get {
                // A lookup by name finds only the first entry whose ObjKey matches; when no entry
                // matches, the getter returns null and the setter does nothing.
                var d = GetIndexByName(name);
                if (d >= 0) {
                    return (PObject)this[d];
                }
                return null;
            }
            set {
                var d = GetIndexByName(name);
                if (d >= 0) {
                    this[d] = value;
                }
            }
        }

        /// <summary>
        ///     Gets the key of this element
        /// </summary>
        /// <param name="key">the key</param>
        /// <returns>the index</returns>
        private int GetIndexByName(string key) {
            var returnValue = -1;
            for (var i = 0; i < Count; i++) {
                // Every entry must be a PObject or the cast throws; a null entry throws as well.
                if (((PObject)this[i]).ObjKey == key) {
                    returnValue = i;
                    break;
                }
            }

            return returnValue;
        }
    }
}
