/*
 * Declares a document view that holds one or more AllPowerResults, tracks a master and a selected
 * result, and runs server actions to update them. For multi-documents it exposes each single panel
 * paired with its star object. It also takes designer changes, slicer changes and history entries.
 * SetInfos wires the view to its parent panel, calculation, main page, server functions and star
 * object.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using CalvoVia.AllPower;
using CalvoVia.Controls.MultiDoc;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using CalvoVia.Themes;

namespace VelnoNia
{
    public interface IDocumentViewControl
    {
        AllPowerResult MasterAllPowerResult { get; set; }
        string Guid { get; }
        string ActualInstanceId { get; }
        bool UnsavedChanges { get; set; }
        bool UnsavedChangesMultiDocDef { get; set; }

        List<ISingleDocPanelAndStarObj> SingleDocPanelAndStarObj { get; }

        /// <summary>
        /// Only the result is required. The instance id defaults to empty and the token to a
        /// default CancellationToken, which never cancels. The graph definition is treated as not
        /// up to date, and the change is indicated.
        /// </summary>
        Task UpdateAsync(AllPowerResult pmAllPowerResult, string pmActInstanceID = "", CancellationToken token = new CancellationToken(), bool pmGraphDefIsUptoDate = false, bool pmIndicateChange = true);

        AllPowerResult SelectedAllPowerResult { get; set; }
        void SetSelectedAllPowerResult(AllPowerResult pmAllPowerResult, string pmActInstanceId);
        string DocumentName { get; }

        object Content { get; set; }

        double ActualHeight { get; }

        Task UpdateAsync(ServerAction pmServeraction, string pmActInstanceID = "");

        bool IsToggleButtonChecked();

        void SetContextMenu(object contextMenu);
        void ReArrangeMultiDocument(PresMultiDocDef pmMultiDocDefChanged);
        Task CreateNewMultiDocumentAsync(AllPowerResult pmAllPowerResult, PresMultiDocDef pmMultiDocDefChanged);
        bool IsBusy { get; set; }
        CancellationToken Token { get; }
        LanravanThemeItem LanravanThemeItem { get; }
        LanravanTheme LanravanTheme { get; }
        IResultViewControl SelectedResultViewControl { get; set; }
        IDocPanelCalculation UsedDocPanelCalculation { get; set; }
        IDocumentToolBar ToolBarI { get; }

        IResultViewControl GetResultView(string resourceId);
        void SetInfos(IDocumentViewControl parentDocumentPanelIn, IDocPanelCalculation usedDocPanelCalculationIn, IStarMainPage starMainPageIn, IWcfServerFunctions wcfServerFunctionsIn, IStarObj starObjIn);
        object ToolBoxContentControl { get; set; }
        object ResultContentControl { get; set; }

        Task UpdateSlicerButtonsAsync(AllPowerResult pmAllPowerResult, IResultViewControl pmResultView, IGraphicViewControl pmGraphicViewControl, List<string> pmSyncDimIds);
        /// <summary>
        /// Returns one result, optionally for the given instance id, whereas
        /// ExecuteServerActionMultiAsync below returns a list.
        /// </summary>
        Task<AllPowerResult> ExecuteServerActionAsync(ServerAction pmServeraction, CancellationToken token = new CancellationToken(), string pmAllPowerResultInstanceId = "");
        Task<List<AllPowerResult>> ExecuteServerActionMultiAsync(ServerAction pmServeraction, CancellationToken token = new CancellationToken());
        IStarObj GetMultiStarObj(bool returnSingleIfNotMulti);
        void SetMultiStarObj(IStarObj multiStarObjIn);

        IStarObj GetStarObjectForDocument();
        IStarObj GetStarObjectForDocument(bool getSingleObjectInMultiDocIn);
        void SetToolbarVisibility(bool refreshAllIn);

        void SetActualInfos(bool isActualIn);

        void ShowSlicerPanel(IStarObj starObjIn);
        bool SetResultViewControl(string pmActualAllPowerId);
        /// <summary>
        /// forceSetUnsavedChanges is optional and nullable, so callers can pass true, false or
        /// nothing.
        /// </summary>
        Task SaveDocAsync(bool? forceSetUnsavedChanges = null);
        Task ReloadDocumentAsync();
        Task RefreshDocumentAsync(char keyCode = '\u0025');
        bool IsFromRuntime { get; set; }

        bool? HasUltimateErrors { get; set; }

        void SetLanravanThemeItem(LanravanThemeItem theme);
        bool IsSaveDocumentPossible();
        void DisposeToken();
        /// <summary>
        /// There are four history hooks. One takes a star object's slicers, and three take an
        /// AllPowerResult after an axis swap, a slicer member move or a multi-document definition
        /// change.
        /// </summary>
        void AddChangedSlicersToHistory(IStarObj starObj);
        void AddHistoryForSwapAxes(AllPowerResult allPowerResult);
        void AddHistoryForMoveSlicerMemToAxis(AllPowerResult allPowerResult);
        void AddHistoryForMultiDocDefChanged(AllPowerResult allPowerResult);
        void SetChanged();

        /// <summary>
        /// The parameters mirror IDocPanelCalculation.ChangeDesignerInfosNeu without the star
        /// object; calcAnywayIn and doSaveIn default to false.
        /// </summary>
        void TakeDesignerChanges(StarUltimateColRows starColsIn, StarUltimateColRows starRowsIn, bool calledFromPreviewIn, bool calcAnywayIn = false, bool doSaveIn = false);
        /// <summary>
        /// Likewise mirrors ChangeDesignerInfosWithTableDefNeu without the star object.
        /// </summary>
        void TakeDesignerChanges(StarUltimateColRows starColsIn, StarUltimateColRows starRowsIn, CalvoVia.Controls.Table.PresTableDef tableDefIn, bool calledFromPreviewIn);
        void SetBusyIndicator(string messageIn);
        void ClearBusyIndicator();

        /// <summary>
        /// Only the element and the sync-only flag are required. The AllPower id defaults to empty,
        /// the result view to null and change indication to true.
        /// </summary>
        Task ChangeSlicerAsync(StarElement pmStarElement, bool changeOnlySyncSlicerIn, string actualAllPowerId = "", IResultViewControl resultViewControlIn = null, bool indicateChange = true);
    }
}
