/*
 * Holds one history entry as a protobuf contract: the data source, object and resource
 * identifiers, the history type and object type, and one property per presentation definition kind
 * such as graph, table, map, gantt or multi-doc. StarHistories keeps these entries in a list and
 * moves back, forward and adds through them by index. There is no constructor, so every reference
 * member starts as null.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace CalvoVia.AllPower
{
    // Die History Einträge des entsprechenden starDataSource
    [ProtoContract]
    public class StarHistory
    {
        /// <summary>
        /// Tags 1 to 17 name the members in serialized data; reusing a number for another member
        /// would misread stored entries.
        /// </summary>
        [ProtoMember(1)]
        public StarDataSource DataSource { get; set; }
        [ProtoMember(2)]
        public string ObjectUid { get; set; }
        [ProtoMember(3)]
        public string ResourceId { get; set; }
        [ProtoMember(4)]
        public string ResourceCaption { get; set; }
        [ProtoMember(5)]
        public RecalcStarAllPower.ERecalcStarAllPower HistoryType { get; set; }
        [ProtoMember(6)]
        public CalvoVia.Controls.PresBaseObj.EObjectType ObjectType { get; set; }
        [ProtoMember(7)]
        public CalvoVia.Controls.Graph.PresGraphDef GraphDef { get; set; }
        [ProtoMember(8)]
        public CalvoVia.Controls.Table.PresTableDef TableDef { get; set; }
        [ProtoMember(9)]
        public CalvoVia.Controls.Tacho.PresTachoDef TachoDef { get; set; }
        [ProtoMember(10)]
        public CalvoVia.Controls.Map.PresMapDef MapDef { get; set; }
        [ProtoMember(11)]
        public CalvoVia.Controls.TimeLine.PresTimeLineDef TimeLineDef { get; set; }
        [ProtoMember(12)]
        public CalvoVia.Controls.BulletGraph.PresBulletGraphDef BulletGraphDef { get; set; }
        [ProtoMember(13)]
        public CalvoVia.Controls.Gantt.PresGanttDef GanttDef { get; set; }
        [ProtoMember(14)]
        public CalvoVia.Controls.SparkLine.PresSparkLineDef SparkLineDef { get; set; }
        [ProtoMember(15)]
        public Boolean IsModifiedInMulti { get; set; }
        /// <summary>
        /// Entries of the same type can nest here, each with its own sub-list; this stays null
        /// until assigned.
        /// </summary>
        [ProtoMember(16)]
        public List<StarHistory> SingleHistoryInMulti { get; set; }
        [ProtoMember(17)]
        public CalvoVia.Controls.MultiDoc.PresMultiDocDef MultiDocDef { get; set; }

    }
}
