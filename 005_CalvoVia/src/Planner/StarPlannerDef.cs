using System.Collections.Generic;
using ProtoBuf;
using CalvoVia.MetaInfos;

namespace CalvoVia.Planner
{
    /// <summary>
    /// One planner definition: how values are copied, splashed or filled.
    /// </summary>
    [ProtoContract]
    public class StarPlannerDef
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public ECopySplashType Type { get; set; }
    }
}
