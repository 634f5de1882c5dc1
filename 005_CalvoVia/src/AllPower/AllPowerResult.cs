/*
 * Carries a presentation result as a protobuf message: a server status and message, slots for the
 * graph, table, tacho, map, timeline, bullet graph, Gantt, spark line and multi-doc definitions,
 * the StarDataset, a temporary data source and planner results. The constructor sets the status to
 * UndefinedOther. Guid, LastStarDataset and ErrorList have no ProtoMember, so they are not carried
 * across serialization.
 */
using System;
using ProtoBuf;
using CalvoVia.Controls.MultiDoc;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.Table;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.Tacho;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Controls.TimeLine;
using CalvoVia.Controls.Gantt;
using CalvoVia.Controls.BulletGraph;
using CalvoVia.Controls.SparkLine;

namespace CalvoVia.AllPower
{
    [ProtoContract()]
    public class AllPowerResult
    {
        public AllPowerResult()
        {
                ServerResult = EServerResult.UndefinedOther;
                // StarDataset is created here, so a new result has an empty dataset rather than
                // null.
                this.StarDataset = new StarDataset();
        }

        [ProtoMember(1)]
        public EServerResult ServerResult { get; set; }
        [ProtoMember(2)]
        public string ServerResultMessage { get; set; }

        [ProtoMember(3)]
        public PresGraphDef GraphDef { get; set; }
        [ProtoMember(4)]
        public PresTableDef TableDef { get; set; }
        [ProtoMember(5)]
        public PresTachoDef TachoDef { get; set; }        
        [ProtoMember(6)]
        public StarDataset StarDataset { get; set; }

        [ProtoMember(8)]
        public string ActiveAllPowerControlID { get; set; } // für Wundereinsteine: damit Excel (CalcServer) wissen, was er für ein Ergebnis berechnen soll

        [ProtoMember(9)]
        public string CubeID { get; set; }

        /// <summary>
        /// gibt an, ob die Ausgabedetailresourcen geblockt werden sollen
        /// </summary>
        [ProtoMember(10)]
        public bool BlockElementSettings { get; set; }

        [ProtoMember(11)]
        public PresMapDef MapDef { get; set; }


        /// <summary>
        /// Guid is created on the first read and then kept, so one instance always reports the same
        /// id. Because it is not serialized, a deserialized result gets a new id the first time it
        /// is read.
        /// </summary>
        private string guid = null;
        public string Guid {
            get {
                if (guid == null) {
                    guid = System.Guid.NewGuid().ToString();
                }
                return guid;
            }
        }

        [ProtoMember(12)]
        public StarDataSource TempDataSource { get; set; }

        [ProtoMember(13)]
        public string XylonaSheetPath { get; set; }

        [ProtoMember(14)]
        public PlannerResult PlannerResultInfos { get; set; }

        [ProtoMember(15)]
        public PresTimeLineDef TimeLineDef { get; set; }
        [ProtoMember(16)]
        public PresBulletGraphDef BulletGraphDef { get; set; }
        [ProtoMember(17)]
        public PresGanttDef GanttDef { get; set; }
        [ProtoMember(18)]
        public PresSparkLineDef SparkLineDef { get; set; }
        [ProtoMember(19)]
        public PresMultiDocDef MultiDocDef { get; set; }


    // nicht serialisieren
        public StarDataset LastStarDataset { get; set; }

        /// <summary>
        /// ErrorList has no ProtoMember either, so it is lost when the result is serialized and
        /// starts as null.
        /// </summary>
        public string[] ErrorList { get; set; }




        /// <summary>
        /// Deep copy through CloneFunction; members without ProtoMember keep their defaults.
        /// </summary>
        public AllPowerResult Clone()
        {
            return Functions.CloneFunction.CloneInstance(this);
        }
    }
}
