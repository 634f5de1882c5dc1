/*
 * Extends IViewControl with what a graph view needs: runtime setup from an AllPowerResult, sizing,
 * scale, decimals and row attributes, its graph object and data source, refresh and a lock query.
 */
using CalvoVia.AllPower;
using System.Threading.Tasks;
using static CalvoVia.AllPower.StarAnalysisOptions;

namespace VelnoNia.CtrlInterfaces
{
    public interface IGraphicViewControl : IViewControl
    {
        Task<string> InitForRuntime(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, IQueryHelper queryHelper, string tobjResourceID);

        void SetWidthAndHeight(double width, double height);

        /// <summary>
        /// InstanceID and GetDocumentView repeat IViewControl's signatures, so one public member in
        /// an implementing class satisfies both interfaces.
        /// </summary>
        string InstanceID { get; }

        PresInterfaces.IGraphObj GraphicObj { get; set; }

        object GetGraphic();

        IDocumentViewControl GetDocumentView();

        void SetScale(EScaleType escale);

        void SetRowAttributes();

        StarDataSource DataSource { get; set; }

        void SetDecimals(int nr);

        bool Enabled { get; set; }

        bool Visible { get; set; }

        void RecalcOtherObject(string name);

        void GraphToolBoxInitAccordion();

        Task Refresh(char keyCode = '%');

        /// <summary>
        /// Whether the graph is locked, so that the page's buttons and boxes must not be used.
        /// </summary>
        Task<bool> GetLockStatusAsync();
    }
}
