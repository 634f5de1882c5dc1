using System;
using System.Collections.Generic;
using ProtoBuf;

namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// Identifies a dimension on the server: database, master dimension and the view it is seen
    /// through. AllowedViewIds lists the views of the master dimension a cube allows.
    /// </summary>
    [ProtoContract]
    public class DimId
    {
        [ProtoMember(1)]
        public string MasterId { get; set; }

        [ProtoMember(2)]
        public string ViewId { get; set; }

        [ProtoMember(3)]
        public string DatabaseId { get; set; }

        [ProtoMember(4)]
        public string DefaultViewId { get; set; }

        [ProtoMember(5)]
        public List<string> AllowedViewIds { get; set; }

        /// <summary>
        /// Master id, view id and database id must agree; the database id case-insensitively, and
        /// a null and an empty id count as equal.
        /// </summary>
        public bool Equals(DimId dimIdIn)
        {
            if (dimIdIn == null)
            {
                return false;
            }
            return EqualsWoView(dimIdIn) && String.Equals(ViewId ?? "", dimIdIn.ViewId ?? "");
        }

        /// <summary>
        /// Like Equals, but the view id is not compared.
        /// </summary>
        public bool EqualsWoView(DimId dimIdIn)
        {
            if (dimIdIn == null)
            {
                return false;
            }
            return String.Equals(MasterId ?? "", dimIdIn.MasterId ?? "")
                && String.Equals(DatabaseId ?? "", dimIdIn.DatabaseId ?? "", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Compares database id, master id and view id case-insensitively; a null and an empty id
        /// count as equal.
        /// </summary>
        public bool ViewEquals(DimId dimIdIn)
        {
            if (dimIdIn == null)
            {
                return false;
            }
            return String.Equals(DatabaseId ?? "", dimIdIn.DatabaseId ?? "", StringComparison.OrdinalIgnoreCase)
                && String.Equals(MasterId ?? "", dimIdIn.MasterId ?? "", StringComparison.OrdinalIgnoreCase)
                && String.Equals(ViewId ?? "", dimIdIn.ViewId ?? "", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Copy with its own AllowedViewIds list.
        /// </summary>
        public DimId Clone()
        {
            return new DimId
            {
                MasterId = MasterId,
                ViewId = ViewId,
                DatabaseId = DatabaseId,
                DefaultViewId = DefaultViewId,
                AllowedViewIds = AllowedViewIds == null ? null : new List<string>(AllowedViewIds)
            };
        }
    }
}
