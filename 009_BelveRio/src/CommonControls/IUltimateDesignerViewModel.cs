/*
 * Contract for the designer view model. It tracks whether a column is selected, the current
 * document, user infos, and popup and password-button visibility. It keeps the original data
 * source, results, and table, graph and map definitions, and exposes an UltimateEventManager for
 * designer-wide events.
 */
using VelnoNia;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.Table;
using CalvoVia.Project;
using PresInterfaces = VelnoNia.PresInterfaces;

namespace BelveRio.CommonControls
{
    public interface IUltimateDesignerViewModel
    {
        bool IsColumnSelected { get; set; }
        IDocumentViewControl CurrentDocument { get; set; }
        void SetIsColumnSelelected(bool isCol);
        UserInfos UserInfos { get; set; }
        bool IsPrivatePasswordButtonVisible { get; set; }
        bool IsMessagesPopupOpen { get; set; }
        StarDataSource OriginalDataSource { get; set; }
        PresInterfaces.IStarLightLanravanObj OriginaStarLightLanravanObj { get; set; }
        AllPowerResult OriginalAllPowerResult { get; set; }
        AllPowerResult OriginalLastAllPowerResult { get; set; }
        PresTableDef OriginalTableDef { get; set; }
        PresGraphDef OriginalGraphDef { get; set; }
        PresMapDef OriginalMapDef { get; set; }
        UltimateEventManager UltimateEventManager { get; }
    }
}
