/*
 * Lets a list of display objects be read and replaced by object name, alongside ArrayList's
 * positional access. Both string-indexer accessors call GetIndexByName, which scans from index 0
 * and returns the first element whose name equals the key. Plain PresBaseObj items use their own
 * Name, while TableObj, TachoObj and GraphObj items use the Name of their inner base object. An
 * unknown name makes the getter return null and the setter do nothing.
 */
using System;
using System.Collections;
using GalmeVo.WPF.Presentation.NativeControls;
using CalvoVia.Controls;

// ReSharper disable once CheckNamespace
namespace GalmeVo.WPF.Presentation.Scripts {
    /// <summary>
    ///     Summary description for VObjects.
    /// </summary>
    public class VObjects : ArrayList {
        /// <summary>
        ///     Indexer for a given key
        /// </summary>
        public object this[string name] {
            get {
                var d = GetIndexByName(name);
                if (d >= 0) {
                    // d is an int, so this calls ArrayList's positional indexer rather than this
                    // one.
                    return this[d];
                }
                return null;
            }
            set {
                var d = GetIndexByName(name);
                if (d >= 0) {
                    // Only replaces an existing match; an unmatched name never appends a new
                    // element.
                    this[d] = value;
                }
            }
        }

        /// <summary>
        ///     Gets the key of this object
        /// </summary>
        /// <param name="key">the key</param>
        /// <returns>the index</returns>
        private int GetIndexByName(string key) {
            var returnValue = -1;
            try {
                for (var i = 0; i < Count; i++) {
                    // Elements matching none of the four checked types are skipped.
                    var ga = this[i] as PresBaseObj;

                    if (ga != null) {
                        if (ga.Name != key) {
                            continue;
                        }
                        returnValue = i;
                        break;
                    }
                    if (this[i] is TableObj) {
                        var tableObj = (TableObj)this[i];
                        if (tableObj == null || tableObj.TableBaseObj.Name != key) {
                            continue;
                        }

                        returnValue = i;
                        break;
                    }
                    if (this[i] is TachoObj) {
                        var tachoObj = (TachoObj)this[i];
                        if (tachoObj == null || tachoObj.TachoBaseObj.Name != key) {
                            continue;
                        }
                        returnValue = i;
                        break;
                    }

                    if (this[i] is GraphObj) {
                        var graphObj = (GraphObj)this[i];
                        if (graphObj != null && graphObj.GraphBaseObj.Name == key) {
                            returnValue = i;
                            break;
                        }
                    }
                }
            }
            catch (Exception) {
            }

            // -1 means no match, or that an exception ended the scan before any match, for example
            // a null inner base object.
            return returnValue;
        }
    }
}
