using System.Collections.Generic;
using ProtoBuf;

namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// Meta information the server sends for a user: databases, cubes, dimensions, subsets, users
    /// and user groups.
    /// </summary>
    [ProtoContract]
    public class MetaData
    {
        /// <summary>
        /// How an element caption is matched.
        /// </summary>
        public enum ESearchOption
        {
            Exact,
            StartsWith,
            Contains,
            OnlyMasterid
        }

        [ProtoMember(1)]
        public StarDatabases Databases { get; set; }

        [ProtoMember(2)]
        public StarCubes Cubes { get; set; }

        [ProtoMember(3)]
        public StarDims Dims { get; set; }

        [ProtoMember(4)]
        public StarDims DimsNoViews { get; set; }

        [ProtoMember(5)]
        public StarSubsets Subsets { get; set; }

        [ProtoMember(6)]
        public List<User> Users { get; set; }

        [ProtoMember(7)]
        public List<UserGroup> UserGroups { get; set; }

        /// <summary>
        /// Captions of the groups a designer may assign.
        /// </summary>
        [ProtoMember(8)]
        public List<string> DesignerUserGroups { get; set; }

        [ProtoMember(9)]
        public List<UserGroup> DesignerUserGroupsWithId { get; set; }

        /// <summary>
        /// Finds the dimension by caption, then the element by its exact caption in the dimension,
        /// else in the first subset of that dimension. Null when either is not found.
        /// </summary>
        public StarElement GetElementByCaptionFromDimOrSubset(string dimCaption, string elementCaption)
        {
            StarDim dim = Dims?.GetDimByCaption(dimCaption);
            if (dim == null)
            {
                return null;
            }
            StarElement element = Dims.GetElementByCaption(dim.DimId, elementCaption, ESearchOption.Exact);
            if (element == null && Subsets != null)
            {
                element = Subsets.GetElementByCaption(dim.DimId, elementCaption, ESearchOption.Exact);
            }
            return element;
        }

        /// <summary>
        /// As GetElementByCaptionFromDimOrSubset, with the lookups used for setting an element value.
        /// </summary>
        public StarElement GetElementByCaptionFromDimOrSubsetSetElementValue(string dimCaption, string elementCaption)
        {
            StarDim dim = Dims?.GetDimByCaption(dimCaption);
            if (dim == null)
            {
                return null;
            }
            StarElement element = Dims.GetElementByCaptionForSetElementValue(dim.DimId, elementCaption, ESearchOption.Exact);
            if (element == null && Subsets != null)
            {
                element = Subsets.GetElementByCaptionForSetElementValue(dim.DimId, elementCaption, ESearchOption.Exact, false);
            }
            return element;
        }
    }
}
