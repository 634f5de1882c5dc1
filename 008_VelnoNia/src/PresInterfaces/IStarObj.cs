using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalvoVia.AllPower;
using CalvoVia.Controls;
using CalvoVia.Controls.MultiDoc;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using CalvoVia.Themes;

namespace VelnoNia.PresInterfaces
{
    /// <summary>
    /// Runtime control wrapper that links a presentation object to its analysis object and actions.
    /// </summary>
    public interface IStarObj
    {
        /// <summary>
        /// Server actions of this control that run on its events.
        /// </summary>
        List<ServerAction> ActionList { get; set; }

        /// <summary>
        /// (new) For calulatingvalues schould be removed after first run
        /// </summary>
        AllPowerInfos AllPowerInfos { get; set; }


        /// <summary>
        /// When set, opening is blocked.
        /// </summary>
        bool BlockOpen { get; set; }

        /// <summary>
        /// //(new) Again for the newobject corresponding to building
        /// </summary>
        bool IsBuilded { get; set; }

        /// <summary>
        /// //(new) resourceid of this control (na for the moment, has to be filled
        /// </summary>
        string ResId { get; set; }

        /// <summary>
        /// (new) => client has no mainpages but presentationstarpages, main used for healthcheck of menu isses
        /// </summary>
        IStarMainPage StarMainPageI { get; }

        /// <summary>
        /// (new) Only relevant for Multidocs , all StarObjects(Lanravan Objects as Tables graphs maps )wich are part of Multi struct.
        ///     can be used for drilldowns or detail informations, when a special slicer is set, this information is filterd automatically from the different mikobj results
        /// </summary>
        List<IStarObj> MultiStarDocs { get; set; }

        /// <summary>
        /// Set when the control was hidden at runtime.
        /// </summary>
        bool MadeInvisible { get; set; }

        /// <summary>
        /// (new)ist for storing ther temporary changes and canceling these standard things
        /// </summary>
        PresMultiDocDef MultiDocDef { get; set; }

        /// <summary>
        /// Results of the analysis objects inside a multi document.
        /// </summary>
        List<AllPowerResult> MultiResults { get; set; }

        /// <summary>
        /// (new) Object Builder is good for Memorysaving
        /// </summary>
        StarHistories Histories { get; set; }

        /// <summary>
        /// Tells which recalc type is used when histories are replayed.
        /// </summary>
        RecalcStarAllPower.ERecalcStarAllPower HistoryRecalcType { get; set; }

        /// <summary>
        /// Read-only text of the item preselected on the presentation.
        /// </summary>
        string PresentationPreselectedItemText { get; }

        /// <summary>
        /// (new) holds the Client -Object describing the controls(Buttons Customercontrols, StarWorkbook, StarPage), GroupBoxes referencing SubPages (StarWorkbooks) , StarMainpages=starpage
        /// </summary>
        PresBaseObj PresObj { get; set; }

        /// <summary>
        /// theme used
        /// </summary>

        LanravanThemeItem ThemeItem { get; set; }

        /// <summary>
        /// Queues an action for a later run rather than running it now.
        /// </summary>
        void AddPendingAction(ServerAction action);
        /// <summary>
        /// in Client 3 Combobox are represented by BusinessSpiderControl (css) in Client4 the builder directly creates a Combobox(Itemsobj) and applies the Slicer/AreaselectionDef
        /// => This method is only used to SetTagetValues after Comboboxselectionevent Combobox:ItemsObj
        /// </summary>
        void SetItemsObjSelectedItem(StarElement se);

        /// <summary>
        /// Index-based twin of SetItemsObjSelectedItem.
        /// </summary>
        void SetItemsObjSelectedIndex(int index);
        /// <summary>
        /// filterevent picks the actions that run; nr, the thread flags, immediate and wait shape
        /// how they run.
        /// </summary>
        Task CallSaveEvents(object sender, List<ServerAction> actions, string caller,
            EActionEvent filterevent, int nr, bool dothread, bool clearthread, bool immediate, bool wait);

        /// <summary>
        /// Async handler for selection changes.
        /// </summary>
        Task CallSelectionChanged(object sender, EventArgs args);
        void CallServerAction(bool doThread, string caller, ServerAction serverAction, IStarObj starObj);
        void Click(object sender, EventArgs routedEventArgs);
        void ClickFromMouseUp(object sender, EventArgs routedEventArgs);
        /// <summary>
        /// Event handlers take EventArgs so they stay free of any UI framework.
        /// </summary>
        void CellChanged(object sender, EventArgs e);

        /// <summary>
        /// (InOut)  PresObj.Open -> called when there is no starObj/ and NormalLanravanObject (not multi) when building control, for smikbis objects which only have setslicer/subset actions mainly need for now
        /// </summary>
        void CellClicked(object sender, EventArgs e);

        /// <summary>
        /// Double-click counterpart of CellClicked.
        /// </summary>
        void CellDoubleClicked(object sender, EventArgs e);
        /// <summary>
        /// Scroll handlers are async and can load data on demand.
        /// </summary>
        Task VScrollChanging(object sender, EventArgs e);
        Task HScrollChanging(object sender, EventArgs e);
        /// <summary>
        /// zoomFactorIn scales the control; 1.0 keeps the size as it is.
        /// </summary>
        void Rescale(object control, double zoomFactorIn);

        /// <summary>
        /// Gets and sets the original platform element as object.
        /// </summary>
        object GetSilverlightControlOriginalFe();

        void SetSilverlightControlOriginalFe(object controlIn);

        /// <summary>
        /// The object's own control, and the control that wraps it on the page.
        /// </summary>
        System.Windows.FrameworkElement SilverlightControlOriginalFe { get; set; }

        System.Windows.FrameworkElement SilverlightControlWrappedFe { get; set; }

        /// <summary>
        /// The object's id, created on first read.
        /// </summary>
        string AAGuid { get; }

        /// <summary>
        /// Shows the message asynchronously.
        /// </summary>
        Task ShowMessage(string message);

        /// <summary>
        /// The analysis object behind this control.
        /// </summary>
        IStarLightLanravanObj LanravanObj { get; set; }

        /// <summary>
        /// Path to the spreadsheet linked to this control.
        /// </summary>
        string XylonaSheetPath { get; set; }

        /// <summary>
        /// User rights that apply to this control's resource.
        /// </summary>
        EStarUserRights UserRightsResource { get; set; }

        /// <summary>
        /// Runs after a calculation has finished.
        /// </summary>
        Task AfterCalculation(object sender, EventArgs e);
        Task BuildControl(bool isBuildingPageIn);
        /// <summary>
        /// Compares identity with another star object, not reference equality.
        /// </summary>
        bool StarObjEquals(IStarObj starObjIn);

        /// <summary>
        /// wait till actions are executed before returns (actually used as same as CallServerAction )
        /// </summary>
        Task<bool> ExecuteInternalAction(object sender, ServerAction actionIn, bool dothread, bool resetbusy, bool callAsyncIn);
    }
}
