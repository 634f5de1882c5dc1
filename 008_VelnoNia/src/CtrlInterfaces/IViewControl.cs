using VelnoNia.PresInterfaces;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia;
using System.Threading.Tasks;

namespace VelnoNia.CtrlInterfaces
{
    /// <summary>
    /// Base contract that every view control shares.
    /// </summary>
    public interface IViewControl
    {
        IStarSettings StarSettings { get; set; }

        /// <summary>
        /// Das ActualResult vom letzten Aufruf von AllPower
        /// </summary>
        AllPowerResult ActualAllPowerResult { get; set; }

        /// <summary>
        /// Read-only; only ResourceId can be reassigned.
        /// </summary>
        string InstanceID { get; }

        string ResourceId { get; set; }

        /// <summary>
        ///  neue Höhe und Breite einstellen.
        /// </summary>
        void SetNewSize(double width, double height);

        PresAppearance PresAppearance { get; set; }

        PresBaseObj PresBaseObject { get; set; }

        /// <summary>
        /// Records a visibility change made for printing, so it can be undone afterwards.
        /// </summary>
        bool VisibilityChangedDuringPrinting { get; set; }


        /// <summary>
        /// When createStaticIn is true, a static export is requested.
        /// </summary>
        Task CallExcelAsync(string documentName, bool createStaticIn, object sender);

        /// <summary>
        /// Updaten des Controls nach einem anderen AllPowerResult. 
        /// </summary>
        Task<string> Update(AllPowerResult pmAllPowerResult);

        /// <summary>
        /// Meldet, von welchem Charttyp einen BalkenCharttyp liefert.
        /// </summary>
        bool IsBarOrGantType(EChartType pmChartType);

        /// <summary>
        /// Redeclared by several derived interfaces with the same signature.
        /// </summary>
        IDocumentViewControl GetDocumentView();
    }
}
