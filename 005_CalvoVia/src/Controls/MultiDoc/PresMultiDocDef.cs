/*
 * Multi-document layout settings stored by protobuf-net, with the style and alignments held as
 * ints rather than as the nested enum types. IsActive has no ProtoMember, so storage drops it,
 * while Clone carries it over.
 */
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;


namespace CalvoVia.Controls.MultiDoc
{
	[ProtoContract]
	public class PresMultiDocDef
	{
		[ProtoMember(1)] public int MultiDocStyle { get; set; }
		[ProtoMember(2)] public int NrMultiDocs { get; set; }
		[ProtoMember(3)] public List<string> SyncDimIds { get; set; }
		[ProtoMember(4)] public int HorizontalAlignment { get; set; }
		[ProtoMember(5)] public int VerticalAlignment { get; set; }
		[ProtoMember(6)] public int LastOf3Or5Position { get; set; }

		[ProtoMember(7)] public List<int> ChartResultList { get; set; }

		public bool IsActive { get; set; }

		public PresMultiDocDef Clone()
		{
			// Shallow copy: SyncDimIds and ChartResultList are the same list objects in both
			// instances, so editing the contents of either list shows through the clone.
			return new PresMultiDocDef
			{
				MultiDocStyle = MultiDocStyle,
				NrMultiDocs = NrMultiDocs,
				SyncDimIds = SyncDimIds,
				HorizontalAlignment = HorizontalAlignment,
				VerticalAlignment = VerticalAlignment,
				LastOf3Or5Position = LastOf3Or5Position,
				IsActive = IsActive,
				ChartResultList = ChartResultList
			};
		}

		public override string ToString()
		{
			// For SyncDimIds holding a and b this yields "[a,b,]"; a null or empty list yields an
			// empty string, because a null Count compares as false.
			var sIds = (SyncDimIds?.Count > 0) ? SyncDimIds.Aggregate("[", (current, ids) => current + ids + ",") + "]" : "";

			// ChartResultList and IsActive are left out of the summary.
			return string.Format("MultiDocStyle:{0}, NrMultiDocs:{1}, LastOf3Or5Position:{2}, VerticalAlignment:{3}, HorizontalAlignment:{4}, SyncDimIds:{5}", MultiDocStyle, NrMultiDocs, LastOf3Or5Position, VerticalAlignment, HorizontalAlignment, sIds);
		}
		/// <summary>
		/// Values of HorizontalAlignment: where the panels of a multi document sit across.
		/// </summary>
		public enum EHorizontalAlignment { Left, Middle, Right, Stretched }

		/// <summary>
		/// Values of VerticalAlignment: where the panels of a multi document sit down the page.
		/// </summary>
		public enum EVerticalAlignment { Top, UpperThird, Middle, Bottom }

		/// <summary>
		/// Only the values from Combined on are pinned explicitly; None through Six take 0 to 6 by
		/// position, so Combined continues at 7 either way.
		/// </summary>
		public enum EMultiDocStyle { None, TwoSideBySide, TwoStacked, Three, Four, Five, Six, Combined = 7, Double = 8, EMDM_Grid2x2Graphics = 9, EMDM_Grid3x3Graphics = 10, EMDM_Grid4x4Graphics = 11, EMDM_Results3RowsGraphics = 12, EMDM_ResultsAndFilterResult = 13, EMDM_ResultsAndGraphic = 14, EMDM_SingleDoc = 15, Eleven = 16, FiveDocumentsMatrix = 17, FourDocumentsMatrix = 18, Horinzontal2Way = 19, Nine = 20, OneDocument = 21, PlusMinus = 22, Single = 23, SixDocumentsMatrix = 24, ThreeDocuments = 25, TileTop2Bottom2 = 26, TileTop3Bottom2 = 27, TileTop3Bottom3 = 28, Triple = 29, Twice = 30, Twinned = 31, TwoDocumentsHorizontal = 32, TwoDocumentsVertical = 33, Vertical2Way = 34, Vertical3Way = 35 }

	}

}
