using System.Collections.Generic;
using ProtoBuf;

namespace CalvoVia.Planner
{
    /// <summary>
    /// The planner definitions of a column or row.
    /// </summary>
    [ProtoContract]
    public class StarPlannerDefs : List<StarPlannerDef>
    {
    }
}
