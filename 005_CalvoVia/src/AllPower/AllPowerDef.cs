/*
 * Protobuf base for eight presentation definition types. Each ProtoInclude tag from 1901 to 1908
 * lets a stored subclass be read back as that subclass, with DefVersion shared by all. Changing a
 * tag breaks reading of data already stored.
 */
using ProtoBuf;
using CalvoVia.Controls.BulletGraph;
using CalvoVia.Controls.Gantt;
using CalvoVia.Controls.SparkLine;

namespace CalvoVia.AllPower
{
    [ProtoContract()]
    [ProtoInclude(1901,typeof(Controls.Graph.PresGraphDef))]
    [ProtoInclude(1902, typeof(Controls.Table.PresTableDef))]
    [ProtoInclude(1903, typeof(Controls.Map.PresMapDef))]
    [ProtoInclude(1904, typeof(Controls.Tacho.PresTachoDef))]
    [ProtoInclude(1905, typeof(Controls.TimeLine.PresTimeLineDef))]
    [ProtoInclude(1906, typeof(PresBulletGraphDef))]
    [ProtoInclude(1907, typeof(PresGanttDef))]
    [ProtoInclude(1908, typeof(PresSparkLineDef))]
    public class AllPowerDef
    {
        [ProtoMember(1)]
        public int DefVersion { get; set; }

        public AllPowerDef()
        {

        }
    }
}
