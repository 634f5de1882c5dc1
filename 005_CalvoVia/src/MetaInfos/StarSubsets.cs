/*
 * Extends a list of StarSubset with lookups by dimension, by subset ID and by subset caption, plus
 * a caption search over the elements of a dimension's subset. Both element searches first call
 * GetFirstSubsetByDimID. They then scan that subset's Elements in list order, comparing trimmed,
 * upper-cased captions. Each lookup returns null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvoVia.MetaInfos
{
    [ProtoBuf.ProtoContractAttribute()]
    public class StarSubsets : System.Collections.Generic.List<CalvoVia.MetaInfos.StarSubset>
    {
        public StarSubsets()
            : base()
        {
        }

        /// <summary>
        /// Returns the first element, in list order, whose caption equals the search text. With
        /// StartsWith or Contains, it also accepts a caption that begins with or contains the text,
        /// and an earlier partial match wins over a later exact one. Example: searching "AB" with
        /// StartsWith over captions "ABC" then "AB" returns "ABC". An option value other than
        /// StartsWith or Contains behaves like Exact. Both elementcaption and every Caption visited
        /// must be non-null because Trim is called on them.
        /// </summary>
        public CalvoVia.MetaInfos.StarElement GetElementByCaption(CalvoVia.MetaInfos.DimId dimid, string elementcaption, MetaData.ESearchOption searchoption)
        {
            StarSubset subset = GetFirstSubsetByDimID(dimid);
            StarElement retval = null;
            if (subset != null && subset.Elements != null)
            {
                foreach (StarElement elem in subset.Elements)
                {
                    string tempelementname = elem.Caption.Trim().ToUpper();
                    if (elementcaption.Trim().ToUpper() == tempelementname)
                    {
                        retval = elem;
                        break;
                    }
                    else if (searchoption != MetaData.ESearchOption.Exact && retval == null)
                    {
                        if (searchoption == MetaData.ESearchOption.StartsWith)
                        {
                            if (tempelementname.StartsWith(elementcaption.Trim().ToUpper()))
                            {
                                retval = elem;
                                break;
                            }
                        }
                        else if (searchoption == MetaData.ESearchOption.Contains)
                        {
                            if (tempelementname.Contains(elementcaption.Trim().ToUpper()))
                            {
                                retval = elem;
                                break;
                            }
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Same search as GetElementByCaption, except that usefirstFound returns the subset's first
        /// element without looking at captions. If Elements is empty, the result is still null.
        /// </summary>
        public CalvoVia.MetaInfos.StarElement GetElementByCaptionForSetElementValue(CalvoVia.MetaInfos.DimId dimid, string elementcaption, MetaData.ESearchOption searchoption, bool usefirstFound)
        {
            StarSubset subset = GetFirstSubsetByDimID(dimid);
            StarElement retval = null;
            if (subset != null && subset.Elements != null)
            {
                foreach (StarElement elem in subset.Elements)
                {
                    if (usefirstFound == true)
                    {
                        // just take the first
                        retval = elem;
                        break;
                    }

                    // Reached only when usefirstFound is false; from here on, the matching rules
                    // are those of GetElementByCaption.
                    string tempelementname = elem.Caption.Trim().ToUpper();

                    if (elementcaption.Trim().ToUpper() == tempelementname)
                    {
                        retval = elem;
                        break;
                    }
                    else if (searchoption != MetaData.ESearchOption.Exact && retval == null)
                    {
                        if (searchoption == MetaData.ESearchOption.StartsWith)
                        {
                            if (tempelementname.StartsWith(elementcaption.Trim().ToUpper()))
                            {
                                retval = elem;
                                break;
                            }
                        }
                        else if (searchoption == MetaData.ESearchOption.Contains)
                        {
                            if (tempelementname.Contains(elementcaption.Trim().ToUpper()))
                            {
                                retval = elem;
                                break;
                            }
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Matches on MasterId only, using an ordinal, case-sensitive comparison. Subsets whose
        /// Elements is null are skipped, so a later subset for the same dimension can be returned.
        /// A null or empty MasterId returns null at once.
        /// </summary>
        public StarSubset GetFirstSubsetByDimID(CalvoVia.MetaInfos.DimId dimid)
        {
            StarSubset retval = null;
            if (string.IsNullOrEmpty(dimid.MasterId)) return null;
            foreach (StarSubset subs in this)
            {
                if (subs.DimId.MasterId == dimid.MasterId && subs.Elements != null)
                {
                    retval = subs;
                    break;
                }
            }
            return retval;
        }

        /// <summary>
        /// Ordinal, case-sensitive match on SubsetID. Returns the first match in list order, and
        /// null for null or empty input.
        /// </summary>
        public StarSubset GetSubsetByID(string subsetid)
        {
            StarSubset retval = null;
            if (String.IsNullOrEmpty(subsetid)) return null;
            foreach (StarSubset subs in this)
            {
                if (subs.SubsetID == subsetid)
                {
                    retval = subs;
                    break;
                }
            }
            return retval;
        }

        /// <summary>
        /// Case-insensitive match made by upper-casing both sides. Every SubsetCaption checked
        /// before a match must be non-null for ToUpper to run.
        /// </summary>
        public StarSubset GetSubsetByName(string caption)
        {
            StarSubset retval = null;
            if (String.IsNullOrEmpty(caption)) return null;
            foreach (StarSubset subs in this)
            {
                if (subs.SubsetCaption.ToUpper() == caption.ToUpper())
                {
                    retval = subs;
                    break;
                }
            }
            return retval;
        }
    }
}
