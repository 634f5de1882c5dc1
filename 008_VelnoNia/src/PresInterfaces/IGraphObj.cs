/*
 * Extends the shared analysis-object contract with graph members: the graph view, its definitions
 * and data source, scaling, decimals and recalculation. Recalc has three overloads, and the
 * fullest takes a source name plus immediate and threading flags.
 */
using VelnoNia.CtrlInterfaces;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;

namespace VelnoNia.PresInterfaces
{
	public interface IGraphObj : IStarLightLanravanObj
	{
		IStarMainPage MainPage { get; set; }
		IStarObj StarObj { get; set; }
		IGraphicViewControl GraphicView { get; }
		PresGraphDef GraphDef { get; set; }
		GraphBaseObj GraphBaseObj { get; set; }
		StarDataSource DataSource { get; set; }
		void SetScale(StarAnalysisOptions.EScaleType escale);
		void Recalc();
		void Recalc(string source);
		void Recalc(string source, bool immediate, bool dothread);
		void AddEvents();
		ISuperDataset SuperDataset { get; set; }
		void SetRowAttributes();
		void SetColAttributes();
		void SetDecimals(int nr);
		bool Visible { get; set; }
		bool Enabled { get; set; }

		void RecalcOtherObject(string name);
	}
}
