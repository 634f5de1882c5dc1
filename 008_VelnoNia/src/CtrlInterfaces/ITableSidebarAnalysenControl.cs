using CalvoVia.AllPower;
using CalvoVia.Controls.Table;

namespace VelnoNia.CtrlInterfaces
{
    /// <summary>
    /// Analysis sidebar for a table view; the parent view and accordion are passed as object to
    /// keep UI types out of this contract.
    /// </summary>
    public interface ITableSidebarAnalysenControl
    {
        /// <summary>
        /// When supressEvents is true, events are meant to be held back while the sidebar is set
        /// up.
        /// </summary>
        void Init(AllPowerResult pmAllPowerResult, object pmParentViewControl, object pmAccordion, IStarHelper pmStarHelper,bool supressEvents);

        /// <summary>
        /// Die hat die Tendenzdefinition mit drin (kann null werden).
        /// </summary>
        PresTableDef TableDef { get; set; }
    }
}
