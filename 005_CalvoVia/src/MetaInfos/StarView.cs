/*
 * Describes a view of a dimension: a caption, a view ID, additional captions, the parent DimId and
 * a stamp, all serialized through protobuf-net. Two comparisons decide identity. Equals against
 * another view requires equal parent DimIds and non-empty view IDs that match case-insensitively.
 * ViewEquals checks a DimId's database, master and view IDs against this view's parent and ViewId.
 * Both report false on exceptions, except that ViewEquals first retries with a null-tolerant
 * comparison.
 */
using System;
using System.Collections.Generic;
using CalvoVia.Functions;






namespace CalvoVia.MetaInfos
{
    [ProtoBuf.ProtoContractAttribute()]
    public class StarView
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public string Caption { get; set; }
        /// <summary>
        /// Field number 6 is declared ahead of 2 to 4; only the numbers, not the order, matter to
        /// protobuf-net.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(6)]
        public string ViewId { get; set; }

        [ProtoBuf.ProtoMemberAttribute(2)]
        public System.Collections.Generic.List<string> Captions { get; set; }

        [ProtoBuf.ProtoMemberAttribute(3)]
        public DimId FatherDimId { get; set; }
        [ProtoBuf.ProtoMemberAttribute(4)]
        public string Stamp { get; set; }

        /// <summary>
        /// Shallow copy: Captions and FatherDimId are shared references with the source. ViewId is
        /// not assigned, so the clone's ViewId is null. Because Equals needs a non-empty ViewId, a
        /// clone matches no view until ViewId is set.
        /// </summary>
        public CalvoVia.MetaInfos.StarView Clone()
        {
            CalvoVia.MetaInfos.StarView retval = new StarView();
            retval.Caption = this.Caption;
            retval.Captions = this.Captions;
            retval.FatherDimId = this.FatherDimId;
            retval.Stamp = this.Stamp;
            return retval;
        }

        /// <summary>
        /// Overloads rather than overrides object.Equals. Because StarView does not implement
        /// IEquatable, List.Contains and dictionary lookups keep using reference equality. Any
        /// exception from DimId.Equals is caught and yields false.
        /// </summary>
        public bool Equals(CalvoVia.MetaInfos.StarView viewIn)
        {
            bool retval = false;
            if (viewIn != null)
            {
                try
                {
                    if ((this.FatherDimId != null) && (viewIn.FatherDimId != null))
                    {
                        if (viewIn.FatherDimId.Equals(this.FatherDimId))
                        {
                            if (!string.IsNullOrEmpty(viewIn.ViewId) && !string.IsNullOrEmpty(this.ViewId))
                            {
                                if (viewIn.ViewId.ToLower().Equals(this.ViewId.ToLower()))
                                {
                                    retval = true;
                                }
                            }
                        }
                    }
                }
                catch (Exception ) { }
            }

            return retval;
        }

        /// <summary>
        /// Fast path: lower-cases and compares the three IDs. Any null ID throws, which sends
        /// control into the catch block below.
        /// </summary>
        public bool ViewEquals(DimId dimIdIn)
        {
            bool retval = false;
            if (dimIdIn != null)
            {
                try
                {
                    if (dimIdIn.DatabaseId.ToLower().Equals(this.FatherDimId.DatabaseId.ToLower()))
                    {
                        if (dimIdIn.MasterId.ToLower().Equals(this.FatherDimId.MasterId.ToLower()))
                        {
                            if (dimIdIn.ViewId.ToLower().Equals(this.ViewId.ToLower()))
                            {
                                retval = true;
                            }
                        }
                    }
                }
                catch (Exception ) 
                {
                    // Fallback that maps null and empty to "" before comparing. For example, a
                    // null DatabaseId on one side matches an empty one on the other, and two null
                    // view IDs count as equal. If FatherDimId itself is null, this block throws
                    // again and the result is false.
                    try
                    {
                        string dimInDatabaseID = dimIdIn.DatabaseId;
                        string fatherDatabaseID = this.FatherDimId.DatabaseId;
                        if (!string.IsNullOrEmpty(dimInDatabaseID))
                        {
                            dimInDatabaseID = dimIdIn.DatabaseId.ToLower();
                        }
                        else { dimInDatabaseID = ""; }
                        if (!string.IsNullOrEmpty(fatherDatabaseID))
                        {
                            fatherDatabaseID = this.FatherDimId.DatabaseId.ToLower();
                        }
                        else { fatherDatabaseID = ""; }

                        if (dimInDatabaseID.Equals(fatherDatabaseID))
                        {
                            string dimInMasterID = dimIdIn.MasterId;
                            string fatherMasterID =this.FatherDimId.MasterId;
                            if (!string.IsNullOrEmpty(dimInMasterID))
                            {
                                dimInMasterID = dimInMasterID.ToLower();
                            }
                            else { dimInMasterID = ""; }
                            if (!string.IsNullOrEmpty(fatherMasterID))
                            {
                                fatherMasterID = fatherMasterID.ToLower();
                            }
                            else { fatherMasterID = ""; }

                            if (dimInMasterID.Equals(fatherMasterID))
                            {
                                string dimInViewID = dimIdIn.ViewId;
                                // The view ID is compared with this view's own ViewId, not with
                                // FatherDimId.ViewId.
                                string fatherViewID = this.ViewId;
                                if (!string.IsNullOrEmpty(dimInViewID))
                                {
                                    dimInViewID = dimInViewID.ToLower();
                                }
                                else { dimInViewID = ""; }
                                if (!string.IsNullOrEmpty(fatherViewID))
                                {
                                    fatherViewID = fatherViewID.ToLower();
                                }
                                else { fatherViewID = ""; }

                                if (dimInViewID.Equals(fatherViewID))
                                {
                                    retval = true;
                                }

                            }
                        }

                    }
                    catch (Exception ) 
                    {
                        retval = false;
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// Returns Caption when it is not empty; otherwise falls back to object.ToString, which
        /// gives the type's full name.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(this.Caption))
            {
                return this.Caption;
            }
            else
            {
                return base.ToString();
            }
            
        }

    }
}
