/*
 * Pairs a chart type with an element id as a two-field protobuf contract.
 */
using ProtoBuf;

namespace CalvoVia.AllPower
{
    [ProtoContract()]
    public class DeviantChartType
    {
        [ProtoMember(1)]
        public EChartType ChartType { get; set; }

        [ProtoMember(2)]
        public string ElementId { get; set; }
    
    }
}
