/*
 * Extends IViewControl for map views: runtime setup that also takes a size and an IStarObj,
 * sizing, access to the map object and a runtime refresh.
 */
using CalvoVia.AllPower;
using System.Threading.Tasks;

namespace VelnoNia.CtrlInterfaces
{
    public interface IMapViewControl : IViewControl
    {
        Task<string> InitForRuntime(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, IQueryHelper queryHelper, string tobjResourceID, int height, int width, PresInterfaces.IStarObj starObj);

        void SetWidthAndHeight(double width, double height);

        PresInterfaces.IMapObj MapObj { get; set; }

        IDocumentViewControl GetDocumentView();

        Task<string> RefreshFromRuntime();
    }
}
