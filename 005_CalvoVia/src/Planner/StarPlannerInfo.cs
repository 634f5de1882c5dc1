using ProtoBuf;

namespace CalvoVia.Planner
{
    /// <summary>
    /// Information shown with a planner run.
    /// </summary>
    [ProtoContract]
    public class StarPlannerInfo
    {
    }
}
