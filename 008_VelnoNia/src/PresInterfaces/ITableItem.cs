/*
 * Describes one row of a hierarchical table: a caption string, fifty fixed numeric value slots,
 * and child rows that form a tree.
 */
using System.Collections.ObjectModel;

namespace VelnoNia.PresInterfaces
{
	/// <summary>
	/// Interface implemented by starMemItemintended for usage by prsentation
	/// </summary>
	public interface ITableItem
	{
		string Item { get; set; }
		/// <summary>
		/// The slots run from Value1 to Value50 as separate properties with no indexer. Code that
		/// addresses a column by number must map it to the matching property name, and a
		/// fifty-first column has no slot.
		/// </summary>
		double Value1 { get; set; }
		double Value2 { get; set; }
		double Value3 { get; set; }
		double Value4 { get; set; }
		double Value5 { get; set; }
		double Value6 { get; set; }
		double Value7 { get; set; }
		double Value8 { get; set; }
		double Value9 { get; set; }
		double Value10 { get; set; }
		double Value11 { get; set; }
		double Value12 { get; set; }
		double Value13 { get; set; }
		double Value14 { get; set; }
		double Value15 { get; set; }
		double Value16 { get; set; }
		double Value17 { get; set; }
		double Value18 { get; set; }
		double Value19 { get; set; }
		double Value20 { get; set; }
		double Value21 { get; set; }
		double Value22 { get; set; }
		double Value23 { get; set; }
		double Value24 { get; set; }
		double Value25 { get; set; }
		double Value26 { get; set; }
		double Value27 { get; set; }
		double Value28 { get; set; }
		double Value29 { get; set; }
		double Value30 { get; set; }
		double Value31 { get; set; }
		double Value32 { get; set; }
		double Value33 { get; set; }
		double Value34 { get; set; }
		double Value35 { get; set; }
		double Value36 { get; set; }
		double Value37 { get; set; }
		double Value38 { get; set; }
		double Value39 { get; set; }
		double Value40 { get; set; }
		double Value41 { get; set; }
		double Value42 { get; set; }
		double Value43 { get; set; }
		double Value44 { get; set; }
		double Value45 { get; set; }
		double Value46 { get; set; }
		double Value47 { get; set; }
		double Value48 { get; set; }
		double Value49 { get; set; }
		double Value50 { get; set; }
		/// <summary>
		/// Childs holds the next level down. ISuperDataset.HierarchieTableItems is a collection of
		/// this type that serves as the root, so the tree is walked by recursing through Childs.
		/// ObservableCollection notifies listeners when items are added or removed.
		/// </summary>
		ObservableCollection<ITableItem> Childs { get; set; }
	}
}
