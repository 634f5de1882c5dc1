/*
 * Extends IViewControl for tacho views, exposing content, size, the tacho object and its helpers
 * as settable properties, plus runtime setup, sizing and refresh.
 */
using CalvoVia.AllPower;
using System.Threading.Tasks;

namespace VelnoNia.CtrlInterfaces
{
    public interface ITachoViewControl : IViewControl
    {
        object Content { get; set; }

        double Height { get; set; }

        double Width { get; set; }

        PresInterfaces.ITachoObj TachoObj { get; set; }

        IDocumentViewControl DocumentViewControl { get; set; }

        IStarHelper StarHelper { get; set; }

        IQueryHelper QueryHelper { get; set; }

        Task<string> InitForRuntime(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, IQueryHelper queryHelper, double height, double width);

        /// <summary>
        /// Unlike the overload above, this one takes no size but receives the document and result
        /// view controls directly.
        /// </summary>
        Task<string> InitForRuntime(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, IDocumentViewControl doucumentViewControl, IResultViewControl resultViewControl, IQueryHelper queryHelper);

        void SetWidthAndHeight(double width, double height);

        object GetContentControl();

        /// <summary>
        /// Repeats IViewControl.GetDocumentView; one public method implements both.
        /// </summary>
        IDocumentViewControl GetDocumentView();

        Task<string> RefreshFromRuntime();
    }
}
