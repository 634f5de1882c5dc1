/*
 * Protobuf-net contract for a database's metadata: caption, stamp, active flag, type, state, and
 * its cubes.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// Metainfo-Information of a database object.
    /// </summary>

    [ProtoContract]
    public class StarDatabase
    {
        [ProtoMember(1)]
        public string Caption { get; set; }

        [ProtoMember(2)]
        public string Stamp { get; set; }

        [ProtoMember(3)]
        public bool Active { get; set; }

        [ProtoMember(4)]
        public EStarDatabaseType DatabaseType { get; set; }

        [ProtoMember(5)]
        public List<string> CubeIds { get; set; }

        [ProtoMember(6)]
        public StarCubes Cubes { get; set; }

        [ProtoMember(7)]
        public int State { get; set; }


        /// <summary>
        /// CubeIds starts as an empty list, while Cubes stays null until it is assigned.
        /// </summary>
        public StarDatabase()
        {
            CubeIds = new List<string>();
        }
    }
}
