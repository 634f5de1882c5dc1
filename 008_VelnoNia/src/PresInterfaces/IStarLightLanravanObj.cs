using System.Collections.Generic;
using CalvoVia.AllPower;
using CalvoVia.Controls;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using System.Threading.Tasks;

namespace VelnoNia.PresInterfaces
{
    /// <summary>
    /// this interface is the base for a presentation classes of AllPower Analysis Objects, such as Table, Graph, Map ,Tacho and Multi
    ///  note 1 (new in Client4 Nov 2011): LanravanObj only stores the andridchange index only again ater the andrid positions were calculated 
    ///  note 2 (new in Client4 Nov 2011):values are no longer stored here, but automatically at the defferent objects (such as  TableObj)
    /// </summary>
    public interface IStarLightLanravanObj
    {
        /// <summary>
        /// Marks an object whose build or calculation failed; callers can check it before they use
        /// the data.
        /// </summary>
        bool Erraneous { get; set; }
        /// <summary>
        /// Set when the analysis object cannot be shown.
        /// </summary>
        bool NotAvailable { get; set; }
        IStarObj StarObj { get; set; }

        /// <summary>
        /// referes to a TableObj
        /// </summary>
        /// see <see cref="ITableObj"/> . presentation class of this object
        ITableObj Table { get; set; }

        /// <summary>
        /// referes to a GraphObj <see cref="IGraphObj"/>
        /// </summary>
        IGraphObj Graph { get; set; }

        /// <summary>
        ///  referes to a TachoObj <see cref="ITachoObj"/>
        /// </summary>
        ITachoObj Tacho { get; set; }

        /// <summary>
        ///  referes to a MapObj <see cref="IMapObj"/>
        /// </summary>
        IMapObj Map { get; set; }

        /// <summary>
        ///  referes to a SuperDataset <see cref="ISuperDataset"/> A superdataset may be part of a Table, Graph, Tacho or Map
        /// </summary>
        ISuperDataset SuperDataset { get; set; }

        /// <summary>
        /// Tells whether the analysis object has been loaded yet.
        /// </summary>
        bool LoadedAllPowerObject { get; set; }


        /// <summary>
        /// The calculated allowervalues (a doublearray with the dimensions cols|row|stack)
        /// </summary>
        double[,,] DoubleData { get; set; }

        /// <summary>
        /// Identifies this object; a separate Guid property also exists.
        /// </summary>
        string Uid { get; set; }


        /// <summary>
        /// the formattedAllowerValues in stringformat: the SuperDataset casts the values from DoubleData to this array if String- or Number-Format are anables
        /// </summary>
        string[,,] TextData { get; set; }


        /// <summary>
        /// returns the commenttext for cells
        /// </summary>
        string[,,] CommentText { get; set; }

        /// <summary>
        /// Returns the object's name as the analysis system knows it.
        /// </summary>
        string GetLanravanName();

        /// <summary>
        /// for web designer usage: tells if this object , or the corresponding observationobjectid, must be visible or not default: visible
        /// </summary>
        bool Visible { get; set; }

        #region missing elements for IStarObj

        /// <summary>
        /// the Allpower Result
        /// </summary>
        AllPowerResult AllPowerData { get; set; }

        /// <summary>
        /// Retrieves the StarDataSource, which is part of the Settings and Analysis of AllPoewr
        /// </summary>
        /// <returns>The extracted DataSource</returns>
        StarDataSource GetStarDataSource();

        /// <summary>
        /// managage contained datasources (mostly needed for layoutdocuments)
        /// </summary>
        /// <value>The data source of all either</value>
        StarDataSource DataSource { get; set; }

        /// <summary>
        /// PresentationComponents reference itens bydefault by apptwo language ObjectType is Multi ,the objecttype has to be set to the correct value by buttonbuilder
        /// </summary>

        PresBaseObj.EObjectType ObjectType { get; set; }

        /// <summary>
        /// this property is set trueby the json multiLanravanObjBuilder when a certain lanravanObj is child of a multi structure used to block builds itself , but only its children when child of multi structure
        /// </summary>

        bool BlockBuild { get; set; }

        /// <summary>
        /// base item for star
        /// </summary>

        string BasisValues { get; set; }

        /// <summary>
        /// corresponding to FALSEKEYEXCEPTIONS in classic StamStar
        /// </summary>

        List<StarElement> ExclusionElements { get; set; }

        /// <summary>
        /// for MultiObj, if the mikobj is part of a MultiObj!!
        /// </summary>
        int MultipleLanravanObjIndex { get; set; }

        #endregion

        /// <summary>
        /// The server action
        /// </summary>
        /// <value>server action</value>
        ServerAction ActServerAction { get; set; }

        /// <summary>
        /// The name -> may either be a friendly name (then amultiLanguageID) must be filled or it might be a SSyreVo::AnalysisObjects::AnalysisObject::name
        /// </summary>
        /// <value>The name</value>
        string Name { get; set; }


        /// <summary>
        /// blocks building of this control when specified in sessionobject
        /// </summary>
        bool BlockBuildObject { get; set; }

        /// <summary>
        /// the used sessionobject
        /// </summary>
        string SessionObjectUid { get; set; }

        /// <summary>
        /// Keeps the previous result so that a new one can be compared with it or replace it.
        /// </summary>
        AllPowerResult LastAllPowerResult { get; set; }


        /// <summary>
        /// 'every new star definition starts with first initializing various settings in object , such as 1. copying objectvalues to treagents and removes from newsubset list 2. remove already selected itme from the slicerlist , this methodis invoked at CreateLanravanAnalysisObject
        /// </summary>
        void CopyFromBase(LanravanObjBaseObj lanravanBaseObj);

        /// <summary>
        /// Makes a new superdataset for the given object and star dataset.
        /// </summary>
        ISuperDataset GetNewSuperDataset(IStarLightLanravanObj lanravanObjIn, StarDataset starDataset);

        void SetRessourceByName(string name);
        void SetColAttributes();
        void SetRowAttributes();
        void SetSlicerElement(DimAttribute dim);

        /// <summary>
        /// The calc flag controls whether a recalculation follows the change.
        /// </summary>
        void SetChildrenFromFatherCaption(DimAttribute dim, bool calc);
        void SetChildrenFromFatherCaption(DimAttribute dim);
        /// <summary>
        /// Returns whether the free comparison was changed.
        /// </summary>
        bool ChangeFreeComparisonByCaption(string caption, bool recalc);
        /// <summary>
        /// Moves a slicer member onto an axis; replacesubset swaps out the current subset instead
        /// of adding to it.
        /// </summary>
        bool MoveSlicerMemToAxis(StarElement toaxismem, int type, int subset, bool replacesubset);
        void SetSubsetByName(bool docols, string name);
        void SetDecimals(int nr);
        void SortReset();
        void OnClickIt(object sender, object event1);
        void SetScaleOption(ScaleOptionAttribute att);
        void SetScaleType(StarAnalysisOptions.EScaleType escale);
        /// <summary>
        /// Method name keeps its triple "s" as it stands.
        /// </summary>
        void SetNetSesssionUID(string newId);
        /// <summary>
        /// blockevents stops change events from firing while slicers are restored.
        /// </summary>
        void UndoSlicers(bool blockevents);
        void RecalcUltimateRows();
        void RecalcUltimateCols();
        void SetScale(StarAnalysisOptions.EScaleType escale);
        void RecalcOtherObject(string name);
        void Recalc();
        void Recalc(string source);
        void Recalc(string source, bool immediate, bool dothread);
        void Refresh();
        /// <summary>
        /// The "Neu" methods work on the given document view control.
        /// </summary>
        void RecalcDocumentNeu(IDocumentViewControl documentPanelIn);
        /// <summary>
        /// Hint element and dimension are optional and default to null.
        /// </summary>
        void DrillUpOrDownRowNeu(IDocumentViewControl documentPanelIn, IStarObj starObjIn, StarElement slicerElementIn, StarDim dim, bool isDrillDown, bool withfather, StarElement hintElementIn = null, StarDim hintDim = null);
        void DrillUpOrDownColNeu(IDocumentViewControl documentPanelIn, IStarObj starObjIn, StarElement slicerElementIn, StarDim stardim, bool isDrillDown, StarElement hintElementIn = null, StarDim hintDim = null);
        void SetUltimateColBackColor(int colIndexIn, string hexvalueIn);
        void SetUltimateRowBackColor(int rowIndexIn, string hexvalueIn);
        /// <summary>
        /// Recalculates straight away; withultimate also includes the ultimate rows and columns.
        /// </summary>
        void RecalcImmediate(bool withultimate);
        /// <summary>
        /// savetemporary saves the state only temporarily before the recalculation.
        /// </summary>
        void SaveAndRecalcImmediate(bool withultimate, bool savetemporary);
        void SetNewSubsetImmediate(bool docols, bool doslicer, StarDimSubset subset);
        void SetSubsetByNameImmediate(StarSubset subset, bool docols, bool doslicer);
        void RecalcStarDatasetImmediate(StarDataset stardataset, RecalcStarAllPower.ERecalcStarAllPower calctype, bool docols);
        /// <summary>
        /// The refresh delegate redraws the star object once the saved list has run; a multi star
        /// object is optional.
        /// </summary>
        Task RecalcStarDatasetSaveListImmediate(StarDataset stardataset, List<RecalcStarAllPower> savelist, bool docols, Delegates.RefreshStarObjDelegate refreshdelegate, IStarObj multiStarObjIn = null);
        Task PerformActionList(UltimateInitActionList actionListIn, IDocumentViewControl documentViewControl, CtrlInterfaces.ITableViewControl pmTableViewControl);
        /// <summary>
        /// Writes one cell value back, passing the old value and planner info; resetBusyFunc clears
        /// the busy state afterwards.
        /// </summary>
        Task WriteOlapDataWithPlannerInfos(CtrlInterfaces.ITableViewControl table, int colindex, int rowindex, double val, double oldval, string valtext, byte[] serPlannerStartInfos, bool callServerWhenRefresh, System.Action resetBusyFunc);
        /// <summary>
        /// relict from silverlight, not necessary patatch indexing datagrids stuff not necessary anymore
        /// </summary>

        bool FirtTimeActualElementsSet { get; set; }

        /// <summary>
        /// Flags that row or column children are to be set.
        /// </summary>
        bool SetRowChildren { get; set; }
        bool SetColchildren { get; set; }
        /// <summary>
        /// Stops element settings from being applied while it is set.
        /// </summary>
        bool BlockElementSettings { get; set; }
        ServerData LastServerData { get; set; }
        /// <summary>
        /// Set once the object has unsaved changes.
        /// </summary>
        bool HasChanged { get; set; }
        string ResourceCaption { get; set; }
        string ResourceID { get; set; }

        /// <summary>
        /// (new in Client4) replaces andriodpositioning ,resetbuilded andaddchildstomikobject, refreshaxisdatagrid ....
        /// </summary>
        /// <param name="isBuildIngPageIn"></param>
        Task BuildControl(bool isBuildIngPageIn);
        /// <summary>
        /// Read-only identity, apart from the settable Uid.
        /// </summary>
        string Guid { get; }
    }
}
