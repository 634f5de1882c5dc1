/*
 * Extends the shared analysis-object contract with tacho members: page, base object, definition
 * and data source. It adds scaling, event hookup and three Recalc overloads, and the fullest
 * overload takes a source with immediate and threading flags.
 */
using CalvoVia.AllPower;
using CalvoVia.Controls.Tacho;

namespace VelnoNia.PresInterfaces
{
    public interface ITachoObj:IStarLightLanravanObj
    {
        IStarObj StarObj { get; set; }
        IStarMainPage MainPage { get; set; }
        TachoBaseObj TachoBaseObj { get; set; }
        PresTachoDef TachoDef { get; set; }
        StarDataSource DataSource { get; set; }

        void SetScale(StarAnalysisOptions.EScaleType escale);

        void Recalc();
        void Recalc(string source);
        void Recalc(string source, bool immediate, bool dothread);

        void AddEvents();
        bool Enabled { get; set; }
    }
}
