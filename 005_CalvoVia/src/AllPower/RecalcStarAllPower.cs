using System.Collections.Generic;
using ProtoBuf;

namespace CalvoVia.AllPower
{
    [ProtoContract()]
    public class RecalcStarAllPower
    {

        /// <summary>
        /// Values go on the wire as their integer positions, so add new members only at the end;
        /// inserting or reordering changes what existing senders and receivers mean.
        /// </summary>
        public enum ERecalcStarAllPower
        {
            SubsetColData,
            SubsetRowData,
            UltimateColData,
            UltimateRowData,
            UltimateColAndRowData,
            AnalysisOptions,
            ChangeSlicerElement,
            ChangeSlicerElements,
            ChangeCube,
            MoveSlicerMemToAxis,
            DrillDownCol,
            DrillUpCol,
            DrillDownRow,
            DrillUpRow,
            Recalc,
            SetPeriodOption,
            SetDataOption,
            ClearDataOption,
            ClearAllDataOptions,
            ClearAllAnalysisOptions,
            SetScaleOption,
            ComparisonScenario,
            Pivot,
            ChangeGraphDef,
            ChangeTableDef,
            ChangeTachoDef,
            ChangeSortCol,
            ChangeSortRow,
            SetNumberDecimals,
            TogglePeriodOption,
            ShowFromHistory,
            FirstShow,
            DrillUpRowWithFather,
            UltimateColAndRowDataAndTableDef,
            ChangeMapDef,
            ExecuteActionList,
            ComparisonGlobalAttributes,
            SendData,
			CheckUltimateColAndRowData,
			ChangeGraphDefDoNotRecalc,
            ChangeTableDefDoNotRecalc,
            ChangeTachoDefDoNotRecalc,
            ChangeMapDefDoNotRecalc,
            ComparisonVip,
            ChangeXylona,
            ChangeTimeLineDef,
            ChangeBulletGraphDef,
            ChangeGanttDef,
            ChangeSparkLineDef,
            ChangeXlreport,
            DrillDownOther,
            ChangeFile,
            ChangeImage,
            MoveSlicerMemtoXAxis,
			DrillDownRowWithFather,
			ChangeMultiDocDef,
        }

        /// <summary>
        /// ProtoMember tags are the wire identity of each field; never reuse or renumber a tag,
        /// only add new ones.
        /// </summary>
        [ProtoMember(1)]
        public StarDataSource DataSource { get; set;}
        [ProtoMember(2)]
        public ERecalcStarAllPower RecalcType { get; set;}
        [ProtoMember(3)]
        public string Name { get; set; }
        [ProtoMember(4)]
        public string ObjectUid { get; set; }
        [ProtoMember(5)]
        public CalvoVia.Controls.Graph.PresGraphDef GraphDef { get; set; }
        [ProtoMember(6)]
        public CalvoVia.Controls.Table.PresTableDef TableDef { get; set; }
        [ProtoMember(7)]
        public CalvoVia.Controls.Tacho.PresTachoDef TachoDef { get; set; }
        [ProtoMember(8)]
        public bool IsCols { get; set; }
        [ProtoMember(9)]
        public StarHistory History { get; set; }
        [ProtoMember(10)]
        public CalvoVia.Controls.Map.PresMapDef MapDef { get; set; }
        [ProtoMember(11)]
        public UltimateInitActionList ActionList { get; set; }
        [ProtoMember(12)]
        public SendData PlannerSendData { get; set; }
        [ProtoMember(13)]
        public CalvoVia.Controls.TimeLine.PresTimeLineDef TimeLineDef { get; set; }
        [ProtoMember(14)]
        public CalvoVia.Controls.BulletGraph.PresBulletGraphDef BulletGraphDef { get; set; }
        [ProtoMember(15)]
        public CalvoVia.Controls.Gantt.PresGanttDef GanttDef { get; set; }
        [ProtoMember(16)]
        public CalvoVia.Controls.SparkLine.PresSparkLineDef SparkLineDef { get; set; }
        [ProtoMember(17)]
        public bool DoSave { get; set; }

        [ProtoMember(18)]
        public string MultiObjectUid { get; set; }
        [ProtoMember(19)]
        public string[] ObjectUidsForMulti { get; set; }
        [ProtoMember(20)]
        public string ActualObjectUidinMulti { get; set; }
        [ProtoMember(21)]
        public string[] SyncDims { get; set; }
    }

	[ProtoContract]
	public class SendData
	{
		/// <summary>
		/// The list is created here so a message with no values deserializes to an empty list
		/// rather than null, and received items are added to it.
		/// </summary>
		public SendData()
		{
			Values = new List<SendValue>();
		}
		/// <summary>
		/// An empty list writes nothing, so the receiver sees it the same as a message where Values
		/// was never set.
		/// </summary>
		[ProtoMember(1)]
		public List<SendValue> Values { get; set; }
	}

	/// <summary>
	/// One planning cell change, addressed by column, row and Comp, carrying the new and old value
	/// or text side by side.
	/// </summary>
	[ProtoContract]
	public class SendValue
	{
		[ProtoMember(1)]
		public int Col { get; set; }
		[ProtoMember(2)]
		public int Row { get; set; }
		[ProtoMember(3)]
		public short Comp { get; set; }
		/// <summary>
		/// A value of 0 is the default and is not written, so a received 0 cannot be told apart
		/// from an unset field.
		/// </summary>
		[ProtoMember(4)]
		public double Val { get; set; }
		[ProtoMember(5)]
		public double OldVal { get; set; }
		/// <summary>
		/// Text fields can come back null when they were null or never sent.
		/// </summary>
		[ProtoMember(6)]
		public string Text { get; set; }
		[ProtoMember(7)]
		public string OldText { get; set; }
	}
}
