/*
 * Base for presentation objects that carry a StarDataSource, slicer elements and annotations;
 * protobuf-net stores each concrete subtype nested under one of the ProtoInclude tags. Both
 * constructors create a fresh data source. Subclass constructors that call Construct themselves
 * still run the parameterless one, so DataSource is set on any newly built object.
 */
using System;
using System.Collections.Generic;
using CalvoVia.AllPower;
using CalvoVia.Controls.BulletGraph;
using CalvoVia.Controls.Gantt;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.SparkLine;
using CalvoVia.Controls.Table;
using CalvoVia.Controls.Tacho;
using CalvoVia.Controls.TimeLine;
using ProtoBuf;

namespace CalvoVia.Controls.LanravanObjects
{	
	/// <summary>
	/// ProtoInclude tags 801-811 identify the subtype on the wire; renumbering them breaks
	/// previously stored data.
	/// </summary>
	[ProtoContract]
	[ProtoInclude(801, typeof(TableBaseObj))]
	[ProtoInclude(802, typeof(TachoBaseObj))]
	[ProtoInclude(803, typeof(GraphBaseObj))]
	[ProtoInclude(804, typeof(MapBaseObj))]
	[ProtoInclude(805, typeof(TimeLineBaseObj))]
	[ProtoInclude(806, typeof(GanttBaseObj))]
	[ProtoInclude(807, typeof(SparkLineBaseObj))]
	[ProtoInclude(808, typeof(BulletGraphBaseObj))]
	[ProtoInclude(809, typeof(SingleFieldBaseObj))]
	[ProtoInclude(810, typeof(ExcelBaseObj))]
	[ProtoInclude(811, typeof(MultiDoc.MultiDocBaseObj))]
	public class LanravanObjBaseObj : PresBaseObj
	{
		/// <summary>
		/// Not serialized; it is filled only when Guid is first read.
		/// </summary>
		private string guid;
		public LanravanObjBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
		{
			// Marks the object as Combo; subclasses that call Construct themselves set their own
			// type instead.
			Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn,EObjectType.Combo);

			DataSource = new StarDataSource();
		}

		public LanravanObjBaseObj()
		{
			DataSource = new StarDataSource();
		}


		/// <summary>
		/// This flag and the two that follow have no ProtoMember, so they read false after loading.
		/// </summary>
		public bool BuildedObject
		{
			get;
			set;
		}

		public bool LoadedAllPowerObject { get; set; }

		public bool BlockBuildObject{ get; set; }

		[ProtoMember(1)] 
		public String ResourceCaption { get; set; }

		[ProtoMember(2)] 
		public String ResourceID { get; set; }

		[ProtoMember(3)] 
		public String SessionObjectUid { get; set; }

		[ProtoMember(4)] 
		public string GroupID { get; set; }

		[ProtoMember(5)] 
		public StarDataSource DataSource { get; set; }
		
		[ProtoMember(7)] 
		public MetaInfos.StarElement[] SlicerInfos { get; set; }

		[ProtoMember(9)] 
		public List<MetaInfos.DimId> DimensionsWithoutElementSyncronisationOld { get; set; }

		[ProtoMember(10)] 
		public StarAnnotations StarAnnotations { get; set; }


		[ProtoMember(11)]
		public bool Erraneous { get; set; }

		[ProtoMember(12)] 
		public int ExpandNodeLevel { get; set; }

		public override string ToString()
		{
			// A null or empty Name falls back to the object's default text; otherwise the result
			// is the text FirstName gives for ObjectType, then a space, then Name.
			return String.IsNullOrEmpty(Name) ? base.ToString() : CalvoVia.Functions.EnumUtils.FirstName(ObjectType) + " " + Name;
		}

		/// <summary>
		/// Cached after the first read, so one instance always reports the same value, while a
		/// deserialized copy gets a new one.
		/// </summary>
		public string Guid => guid ?? (guid = System.Guid.NewGuid().ToString());
	}
}
