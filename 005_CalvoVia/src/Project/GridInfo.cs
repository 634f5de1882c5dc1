/*
 * Protobuf-net contracts for grid row and column definitions; only the size and minimum size of
 * each are serialized.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class GridRowDefinition
    {
        [ProtoMember(1)]
        public double Height { get; set; }
        [ProtoMember(2)]
        public double MinHeight { get; set; }
        /// <summary>
        /// These are not ProtoMembers, so the computed positions are not serialized and read 0
        /// after deserializing.
        /// </summary>
        public int ActualTop { get; set; }
        public int ActualHeight { get; set; }


    }

    [ProtoContract]
    public class GridColDefinition
    {
        [ProtoMember(1)]
        public double Width { get; set; }
        [ProtoMember(2)]
        public double MinWidth { get; set; }
        public int ActualLeft { get; set; }
        public int ActualWidth { get; set; }
    }

    [ProtoContract]
    public class GridInfo
    {
        /// <summary>
        /// Neither list is initialized, so both are null on a new GridInfo.
        /// </summary>
        [ProtoMember(1)]
        public List<GridRowDefinition> GridRowDefinitions { get; set; }
        [ProtoMember(2)]
        public List<GridColDefinition> GridColDefinitions { get; set; }
    }



}
