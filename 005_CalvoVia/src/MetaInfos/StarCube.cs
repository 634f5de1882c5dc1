/*
 * Holds the metadata of one cube and resolves the cube's dimensions. The properties tagged with
 * ProtoMember form its protobuf-net contract. DimsNoViews and DbCubeChildren have no tag, so
 * serialization leaves them out. The lookup methods scan Dims in list order and return the first
 * match, or null. CubeSpecificAllowedViews narrows a dimension's AllAllowedViews by the
 * AllowedViewIds listed in the cube's own DimIds entry for that dimension.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// Metainfo-Information of a cube object.
    /// </summary>

    [ProtoContract]
    public class StarCube
    {
        /// <summary>
        /// The ProtoMember numbers, not the declaration order, identify each property in serialized
        /// data. Here they are 1 and 5 to 10, so renumbering one changes how existing data is read
        /// back.
        /// </summary>
        [ProtoMember(1)]
        public string Caption { get; set; }

        /// <summary>
        /// Liste der Captions für verständlichkeit in MDX
        /// </summary>
        [ProtoMember(9)]
        public List<string> Captions { get; set; }

        [ProtoMember(5)]
        public EStarCubeType Type { get; set; }

        [ProtoMember(6)]
        public List<DimId> DimIds { get; set; }

        [ProtoMember(7)]
        public StarDims Dims { get; set; }

        [ProtoMember(8)]
        public EMetaAccess Access { get; set; }

        [ProtoMember(10)]
        public CubeId CubeId { get; set; }
        
        /// <summary>
        /// These two properties carry no ProtoMember, so they are not part of the serialized
        /// contract.
        /// </summary>
        public StarDims DimsNoViews { get; set; }

        public List<StarCube> DbCubeChildren { get; set; }


        /// <summary>
        /// DimIds and CubeId start non-null. CubeSpecificAllowedViews loops over DimIds directly,
        /// and StarCubes reads CubeId.ID on every cube.
        /// </summary>
        public StarCube()
        {
            DimIds = new List<DimId>();
            CubeId = new CubeId();
        }


        /// <summary>
        /// Only MasterId is compared; the other members of dimid play no part. Returns the first
        /// dimension in Dims order whose DimId.MasterId equals it, or null when Dims is null or
        /// nothing matches.
        /// </summary>
        public StarDim DimByID(DimId dimid)
        {
            StarDim dim = null;
            if (Dims != null)
            {
                foreach (StarDim d in Dims)
                {
                    if (d.DimId.MasterId == (dimid.MasterId))
                    {
                        dim = d;
                        break;
                    }
                }
                return dim;
            }
            return null;
        }


        /// <summary>
        /// Same scan as DimByID, but compares DimId.MasterId with a plain string using ordinal,
        /// case-sensitive equality.
        /// </summary>
        public StarDim DimById(string dimid)
        {
            StarDim dim = null;
            if (Dims != null)
            {
                foreach (StarDim d in Dims)
                {
                    if (d.DimId.MasterId == (dimid))
                    {
                        dim = d;
                        break;
                    }
                }
                return dim;
            }
            return null;
        }


        /// <summary>
        /// Matching is case-insensitive because both sides are uppercased with the current culture.
        /// For example, "region" finds a dimension captioned "Region".
        /// </summary>
        public StarDim DimByCaption(string caption)
        {
            StarDim dim = null;
            if (Dims != null)
            {
                foreach (StarDim d in Dims)
                {
                    if (d.Caption.ToUpper() == caption.ToUpper())
                    {
                        dim = d;
                        break;
                    }
                }
                return dim;
            }
            return null;
        }


        /// <summary>
        /// Falls back to the type name when Caption is null or empty.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(Caption))
                return Caption;
            else
                return base.ToString();
        }

        /// <summary>
        /// The views of dimIn that this cube allows: those whose id is in the AllowedViewIds of the
        /// cube's DimId with the same master id, or all of them when the cube lists none.
        /// </summary>
        public List<StarView> CubeSpecificAllowedViews(StarDim dimIn)
        {
            List<StarView> views = new List<StarView>();
            // A null dimension, or one without views, gives an empty list rather than null.
            if (dimIn == null || dimIn.AllAllowedViews == null)
            {
                return views;
            }
            DimId cubeDimId = null;
            // Takes the first DimIds entry with the same master id. Later entries with that id are
            // ignored.
            foreach (DimId dimId in DimIds)
            {
                if (dimId.MasterId == dimIn.DimId.MasterId)
                {
                    cubeDimId = dimId;
                    break;
                }
            }
            foreach (StarView view in dimIn.AllAllowedViews)
            {
                // Example: the cube's entry lists AllowedViewIds {"A"} and the dimension has views
                // A and B, so only A is kept. A non-null but empty AllowedViewIds list keeps no
                // view at all.
                if (cubeDimId == null || cubeDimId.AllowedViewIds == null || cubeDimId.AllowedViewIds.Contains(view.ViewId))
                {
                    views.Add(view);
                }
            }
            return views;
        }
    }
}
