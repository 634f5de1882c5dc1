/*
 * Declares a view that shows one AllPowerResult inside a document view. InitForRuntime hands it
 * the result, theme item type, document name, star and query helpers, size, toolbox container and
 * owning document view. UpdateContentControlAsync passes in a result again, optionally touching
 * only the slicer buttons.
 */
using System.Threading.Tasks;
using CalvoVia.AllPower;
using CalvoVia.Themes;
using System.Drawing;
using VelnoNia.PresInterfaces;

namespace VelnoNia
{
    public interface IResultViewControl
    {
        AllPowerResult ActualAllPowerResult { get; }

        Task ShowResultOptions();
        Task ColumnSubset();
        Task RowSubset();
        Task SelectSavedSubsetDialog(bool isCol);

        ELanravanThemeItemType CurrentLanravanThemeItemType { get; }

        IStarHelper StarHelper { get; }

        object ContentViewControl { get; }

        Task UpdateContentControlAsync(AllPowerResult pmAllPowerResult, object pmToolBoxContainer, bool pmOnlySlicerButtons = false);

        string Guid { get; }

        bool IsPreview { get; }

        void InitForRuntime(AllPowerResult pmAllPowerResult, ELanravanThemeItemType pmELanravanThemeItemType, string pmDocumentName, IStarHelper pmStarHelper, IQueryHelper pmQueryHelper, Size pmContentSize, object pmToolBoxContainer, IDocumentViewControl pmDocumentViewControl);

        Task CallExcelAsync(bool pmCreateStaticIn, object sender);

        object Content { get; set; }
    }
}
