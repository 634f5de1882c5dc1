/*
 * Represents one data object on a page (a table, graph, tacho or map view) and turns requests
 * against it into server actions. Most methods fill a ServerAction with TargetName set to Name and
 * pass it to StarMainPage.LanravanObjectServerFunctions. The plain methods queue it through
 * CallThreadedServerFunction, and the Immediate methods await CallServerFunction instead. Many
 * methods first look up this object's Uid in MainPage.StarMainPage.StarObjectInfoList and send
 * nothing when the entry is not a StarObj. BuildControl works the other way, pushing the
 * AllPowerData result into the view control that StarObj exposes. StarObj, StarMainPage,
 * DataSource and SessionObjectUid are the state the methods share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.Delegates;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Controls;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using Syncfusion.Windows.Controls.Grid;
using Unity;

namespace GalmeVo.WPF.Presentation.Controls
{
    public class StarLightLanravanObj : CalvoVia.Controls.LanravanObjects.LanravanObjBaseObj, VelnoNia.PresInterfaces.IStarLightLanravanObj
    {
        /// <summary>
        /// Backing field for DialogService. It stays null until the property is first read.
        /// </summary>
        private BelveRio.Infrastructure.IDialogService _dialogService;
        public string Guid { get; }

        /// <summary>
        /// Page-side counterpart of this object. Its GetSilverlightControlOriginalFe element is the
        /// view control that BuildControl updates, and most server calls below name it as the
        /// object that receives the result.
        /// </summary>
        public IStarObj StarObj { get; set; }
        /// <summary>
        /// Page that owns the server functions, busy state, settings and metadata used below.
        /// RecalcStarDatasetSaveListImmediate fills it from StarObj when it is still null.
        /// </summary>
        protected GalmeVo.WPF.Presentation.MainPage.StarMainPage StarMainPage { get; set; }
        public ISuperDataset SuperDataset { get; set; }
        public string BasisValues { get; set; }

        public List<StarElement> ExclusionElements { get; set; }

        public AllPowerResult LastAllPowerResult { get; set; }
        public bool Erraneous { get; set; }

        public string GetLanravanName()
        {
            return Name;
        }

        public StarDataSource GetStarDataSource()
        {
            return DataSource;
        }

        /// <summary>
        /// Resolved from PresentationInstances.Container on the first read and cached in
        /// _dialogService, so later reads return the same instance without touching the container
        /// again.
        /// </summary>
        public BelveRio.Infrastructure.IDialogService DialogService
        {
            get
            {
                if (_dialogService is null)
                {
                    _dialogService = PresentationInstances.Container.Resolve<BelveRio.Infrastructure.IDialogService>();
                }

                return _dialogService;
            }
        }

        /// <summary>
        /// Result that BuildControl renders into the view. SaveAndRecalcImmediate sends DataSource
        /// to the server only when this and SuperDataset are both set.
        /// </summary>
        public AllPowerResult AllPowerData { get; set; }

        /// <summary>
        /// The setter does nothing unless StarObj is set: the assignment is dropped and
        /// base.Visible keeps its old value. When it does apply, the flag is mirrored to
        /// StarObj.PresObj and to the control's IsHitTestVisible, so a hidden control also stops
        /// taking mouse input.
        /// </summary>
        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                if (StarObj != null)
                {
                    base.Visible = value;
                    StarObj.PresObj.Visible = value;
                    // The element is fetched twice and cast to FrameworkElement for the hit-test
                    // flag. A null element leaves only the two Visible flags changed.
                    if (StarObj.GetSilverlightControlOriginalFe() != null)
                    {
                        ((FrameworkElement)StarObj.GetSilverlightControlOriginalFe()).IsHitTestVisible = value;
                    }
                }
            }
        }
        /// <summary>
        /// Exactly one view kind is updated, checked in the order Table, Tacho, Graph, Map. The
        /// first non-null one wins even if others are also set. The method returns early when there
        /// is no AllPowerData or no StarDataset. Tables additionally need non-null Cols and Rows.
        /// In each branch the control is reached with a type test, so a control that does not
        /// implement the matching interface is skipped without error.
        /// </summary>
        public async Task BuildControl(bool isBuildIngPageIn)
        {
            if (AllPowerData is null)
            {
                return;
            }
            if (AllPowerData.StarDataset is null)
            {
                return;
            }
            if (Table is not null)
            {
                if (AllPowerData.StarDataset.Cols is null)
                {
                    return;
                }
                if (AllPowerData.StarDataset.Rows is null)
                {
                    return;
                }

                // Only a grid that is a Syncfusion GridControl leads to an update. Any other grid
                // type leaves the table untouched.
                if (Table.TableView.GetGrid() is GridControl)
                {
                    ITableViewControl tableControl = this.StarObj.GetSilverlightControlOriginalFe() as ITableViewControl;
                    if (tableControl != null)
                    {
                        Logger.LogDebug($"BuildControl -> tableObj.Update {this}");
                        await tableControl.Update(AllPowerData);
                        Logger.LogDebug($"BuildControl <- tableObj.Update {this}");

                        // AfterCalculation runs only after Update has completed, and only for
                        // tables whose AllowAfterCalculation is set. Both of its arguments are
                        // null.
                        if (this.Table.AllowAfterCalculation)
                        {
                            Logger.LogDebug($"BuildControl -> tableObj.AfterCalculation {this}");
                            await this.StarObj.AfterCalculation(null, null);
                            Logger.LogDebug($"BuildControl <- tableObj.AfterCalculation {this}");
                        }
                    }
                }
            }
            else if (Tacho is not null)
            {
                // The pattern match both tests and casts, so a control that is not an
                // ITachoViewControl is skipped.
                if (this.StarObj.GetSilverlightControlOriginalFe() is ITachoViewControl tachoControl)
                {
                    Logger.LogDebug($"BuildControl -> tableObj.Update {this}");
                    await tachoControl.Update(AllPowerData);
                    Logger.LogDebug($"BuildControl <- tachoObj.Update {this}");
                }
            }
            else if (Graph is not null)
            {
                IGraphicViewControl graphControl = this.StarObj.GetSilverlightControlOriginalFe() as IGraphicViewControl;
                if (graphControl != null)
                {
                    Logger.LogDebug($"BuildControl -> graphObj.Update {this}");
                    await graphControl.Update(AllPowerData);
                    Logger.LogDebug($"BuildControl <- graphObj.Update {this}");
                }
            }
            else if (Map is not null)
            {
                IMapViewControl mapControl = this.StarObj.GetSilverlightControlOriginalFe() as IMapViewControl;
                if (mapControl != null)
                {
                    Logger.LogDebug($"BuildControl -> mapObj.Update {this}");
                    await mapControl.Update(AllPowerData);
                    Logger.LogDebug($"BuildControl <- mapObj.Update {this}");
                }
            }
        }
        public ITableObj Table { get; set; }
        public IGraphObj Graph { get; set; }
        public ITachoObj Tacho { get; set; }
        public IMapObj Map { get; set; }
        public bool FilledWidthData { get; set; }
        public bool NotAvailable { get; set; }
        public bool FirtTimeActualElementsSet { get; set; }
        public double[, ,] DoubleData { get; set; }
        public string[, ,] TextData { get; set; }
        public string[, ,] CommentText { get; set; }
        public bool SetRowChildren { get; set; }
        public bool SetColchildren { get; set; }
        public bool BlockElementSettings { get; set; }
        public ServerData LastServerData { get; set; }

        public bool HasChanged { get; set; }

        /// <summary>
        /// When newId is null, a dialog is shown and awaited first, and the null id is then
        /// assigned anyway. Because the method is async void, callers cannot await it, and the id
        /// may be set only after they continue.
        /// </summary>
        public async void SetNetSesssionUID(string newId)
        {
            if (newId == null)
            {
                await DialogService.ShowInfoDialogAsync(
                    "Error OpenAllPower  objectuid= null " + Name, "OK", "LANRAVAN.starlight+", 500, 300);
            }
            // The id is written through both this and base, so the two stay equal even if the
            // property is redeclared on this class.
            SessionObjectUid = newId;
            base.SessionObjectUid = newId;
            // Only the first non-null view gets the id, checked in the order Table, Graph, Tacho,
            // Map. This order differs from the one BuildControl uses.
            if (Table != null)
            {
                Table.TableBaseObj.SessionObjectUid = newId;
            }
            else if (Graph != null)
            {
                Graph.GraphBaseObj.SessionObjectUid = newId;
            }
            else if (Tacho != null)
            {
                Tacho.TachoBaseObj.SessionObjectUid = newId;
            }
            else if (Map != null)
            {
                Map.MapBaseObj.SessionObjectUid = newId;
            }
        }

        /// <summary>
        /// Replaces the row selection with a single element, slicerElementIn of dim, and triggers a
        /// recalculation. The method does nothing unless DataSourceOk passes and both dim and
        /// slicerElementIn are set. Exceptions in the apply step are logged by message only.
        /// </summary>
        public void DrillUpOrDownRowNeu(IDocumentViewControl documentPanelIn, IStarObj starObjIn, StarElement slicerElementIn, StarDim dim, bool isDrillDown, bool withfather, StarElement hintElementIn = null, StarDim hintDim = null)
        {
            string currentMethodname = MethodBase.GetCurrentMethod().Name;
            if (StarNavigationUtilities.DataSourceOk(starObjIn, currentMethodname) && dim != null && slicerElementIn != null)
            {
                // isDrillDown overrides withfather. For example, withfather=true with
                // isDrillDown=false gives RowElementChangedWithInformationsNoStack, while
                // withfather=true with isDrillDown=true gives
                // RowElementChangedWithInformationsNoStackDrillDown.
                RecalcStarAllPower.ERecalcStarAllPower recalcType = RecalcStarAllPower.ERecalcStarAllPower.RowElementChangedWithInformations;
                if (withfather)
                {
                    recalcType = RecalcStarAllPower.ERecalcStarAllPower.RowElementChangedWithInformationsNoStack;
                }
                if (isDrillDown)
                {
                    recalcType = RecalcStarAllPower.ERecalcStarAllPower.RowElementChangedWithInformationsNoStackDrillDown;
                }
                // DimId is cloned from dim, so the subset element does not share the caller's
                // DimId instance.
                StarSubsetElement subsetElem = new StarSubsetElement() { Element = slicerElementIn, ElementId = slicerElementIn.ID, DimId = dim.DimId.Clone() };
                subsetElem.Extensions = new StarSubsetElementExtensions();
                // The extension is built from hintDim and hintElementIn and then overwritten. When
                // hintElementIn is set, its ID and its own Dim replace what the constructor set.
                // DimId is then taken from whichever Dim remains, and stays unset when there is
                // none.
                StarSubsetElementExtension ext = new StarSubsetElementExtension(hintDim, hintElementIn);
                ext.Element = hintElementIn;
                if (hintElementIn != null)
                {
                    ext.ElementId = hintElementIn.ID;
                    ext.Dim = hintElementIn.Dim;
                }
                if (ext.Dim != null)
                {
                    ext.DimId = ext.Dim.DimId;
                }

                subsetElem.Extensions.Add(ext);
                StarElement otherStarElement = null;
                bool foundLanravanObjOnPage = false;
                // Runs only when the project enables ElementSyncOnDrillUpDown and the slicer
                // element has a parent. Drilling down makes the slicer element itself the actual
                // element. Drilling up makes its parent the actual element, while otherStarElement
                // moves one level further up. For example, slicer Month with parent Quarter and
                // grandparent Year gives actual Quarter and otherStarElement Year. Without a
                // grandparent, otherStarElement stays at the parent.
                if ((StarMainPage.PresProject.ElementSyncOnDrillUpDown) && (slicerElementIn.Parent != null))
                {
                    if (isDrillDown)
                    {
                        otherStarElement = slicerElementIn;
                        StarMainPage.SetActualElement(starObjIn as GalmeVo.WPF.Presentation.MainPage.StarObj, slicerElementIn, false, false);
                    }
                    else
                    {
                        otherStarElement = slicerElementIn.Parent;
                        if (otherStarElement.Parent != null)
                        {
                            otherStarElement = otherStarElement.Parent;
                        }
                        StarMainPage.SetActualElement(starObjIn as GalmeVo.WPF.Presentation.MainPage.StarObj, slicerElementIn.Parent, false, false);
                    }
                }
                // When the page has ChangeCombosOnDrill set, each items object that has an enabled
                // FunctionSetChildrenFromFatherCaption action and is registered in
                // StarObjectInfoList gets otherStarElement as its SelectedElement.
                if ((StarMainPage.ActPage.PresPage.ChangeCombosOnDrill) && (otherStarElement != null))
                {
                    foreach (PresBaseObj presObj in StarMainPage.ActPage.PresPage.PageObjects)
                    {
                        if (presObj is CalvoVia.Controls.ItemObjects.ItemsBasisObj)
                        {
                            if (presObj.Actions != null)
                            {
                                foreach (ServerAction aserveraction in presObj.Actions)
                                {
                                    if (!aserveraction.DisableAction)
                                    {
                                        if (aserveraction.ActionType == EActionType.FunctionSetChildrenFromFatherCaption)
                                        {
                                            IStarObj otherStarObj = null;
                                            if (StarMainPage.StarObjectInfoList.TryGetValue(presObj.Uid, out otherStarObj))
                                            {
                                                foundLanravanObjOnPage = true;
                                                // BlockEvents is raised around the assignment and
                                                // lowered right after it.
                                                this.StarMainPage.BlockEvents = true;
                                                ((StarObj)otherStarObj).ItemsObj.SelectedElement = otherStarElement;
                                                this.StarMainPage.BlockEvents = false;
                                                // This break leaves only the action loop. The outer
                                                // loop goes on, so later matching items objects are
                                                // updated too.
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
                // The row subset is changed directly only when no items object was updated above.
                // Once an items object has taken the element, no recalculation is started from
                // here.
                if (!foundLanravanObjOnPage)
                {
                    try
                    {
                        // Only the first row subset is touched. Its element list is emptied, or
                        // created when null, so subsetElem ends up as its only element. Any
                        // further row subsets are left as they are.
                        if (starObjIn.LanravanObj.DataSource.RowSubsets.Subsets.Any())
                        {
                            if (starObjIn.LanravanObj.DataSource.RowSubsets.Subsets[0].SubsetElements == null)
                            {
                                starObjIn.LanravanObj.DataSource.RowSubsets.Subsets[0].SubsetElements = new List<StarSubsetElement>();
                            }
                            starObjIn.LanravanObj.DataSource.RowSubsets.Subsets[0].SubsetElements.Clear();
                        }
                        else
                        {
                            // A freshly added StarDimSubset must already carry a SubsetElements
                            // list, because Clear and Add are called on it without a null check.
                            starObjIn.LanravanObj.DataSource.RowSubsets.Subsets.Add(new StarDimSubset());
                            starObjIn.LanravanObj.DataSource.RowSubsets.Subsets[0].SubsetElements.Clear();
                        }
                        starObjIn.LanravanObj.DataSource.RowSubsets.Subsets[0].SubsetElements.Add(subsetElem);

                        // The busy caption is localized. A drill-down uses the separate
                        // "DrillDownZeilen" key.
                        string cap = "Drillen Zeilen";
                        cap = "Drillen Zeilen".GetLocalized();
                        if (isDrillDown)
                        {
                            cap = "DrillDownZeilen".GetLocalized();
                        }
                        // The chosen recalcType and caption are handed on to
                        // StarNavigationUtilities, which runs the busy, save and recalculation
                        // steps for starObjIn.
                        StarNavigationUtilities.GetBusyAnSaveListAndRecalcRefreshOrDontRefresh(documentPanelIn, starObjIn as GalmeVo.WPF.Presentation.MainPage.StarObj, recalcType, cap, null, false, false);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Column counterpart of DrillUpOrDownRowNeu, with three differences. It has no withfather
        /// option and no element sync or items-object update. It replaces every column subset
        /// instead of only the first one. It is not wrapped in a try block, so exceptions reach the
        /// caller.
        /// </summary>
        public void DrillUpOrDownColNeu(IDocumentViewControl documentPanelIn, IStarObj starObjIn, StarElement slicerElementIn, StarDim stardim, bool isDrillDown, StarElement hintElementIn = null, StarDim hintDim = null)
        {
            string currentMethodname = MethodBase.GetCurrentMethod().Name;
            if (StarNavigationUtilities.DataSourceOk(starObjIn, currentMethodname) && stardim != null && slicerElementIn != null)
            {
                // Without isDrillDown the type is ColElementChangedWithInformations. With it, the
                // type is ColElementChangedWithInformationsNoStackDrillDown.
                RecalcStarAllPower.ERecalcStarAllPower recalcType = RecalcStarAllPower.ERecalcStarAllPower.ColElementChangedWithInformations;
                if (isDrillDown)
                {
                    recalcType = RecalcStarAllPower.ERecalcStarAllPower.ColElementChangedWithInformationsNoStackDrillDown;
                }
                StarSubsetElement subsetelem = new StarSubsetElement();
                subsetelem.Element = slicerElementIn;
                subsetelem.ElementId = slicerElementIn.ID;
                subsetelem.Extensions = new StarSubsetElementExtensions();
                StarSubsetElementExtension ext = new StarSubsetElementExtension(hintDim, hintElementIn);
                ext.Element = hintElementIn;
                if (hintElementIn != null)
                {
                    ext.ElementId = hintElementIn.ID;
                    ext.Dim = hintElementIn.Dim;
                }
                if (ext.Dim != null)
                {
                    ext.DimId = ext.Dim.DimId;
                }
                subsetelem.Extensions.Add(ext);
                // The element's DimId is cloned from the stardim argument. The new subset's DimId
                // comes from the slicer element's own Dim instead.
                subsetelem.DimId = stardim.DimId.Clone();
                // Clearing all column subsets and adding one new subset leaves exactly one column
                // subset holding one element.
                starObjIn.LanravanObj.DataSource.ColSubsets.Subsets.Clear();
                StarDimSubset newsubset = new StarDimSubset();
                // When the slicer element has no Dim, the new subset keeps whatever DimId its
                // constructor gave it. Otherwise it gets a cloned DimId whose ViewId is taken from
                // the slicer element.
                if (slicerElementIn.Dim != null)
                {
                    newsubset.DimId = slicerElementIn.Dim.DimId.Clone();
                    newsubset.DimId.ViewId = slicerElementIn.ViewId;
                }
                newsubset.SubsetElements.Add(subsetelem);
                starObjIn.LanravanObj.DataSource.ColSubsets.Subsets.Add(newsubset);
                string cap = "Drillen Spalten";
                cap = "Drillen Spalten".GetLocalized();
                if (isDrillDown)
                {
                    cap = "DrillDownSpalten".GetLocalized();
                }
                StarNavigationUtilities.GetBusyAnSaveListAndRecalcRefreshOrDontRefresh(documentPanelIn, starObjIn, recalcType, cap, null, false, false);
            }
        }

        /// <summary>
        /// Copies identity, geometry, appearance and scroll settings from another base object. A
        /// null source shows a localized dialog, which is not awaited, and copies nothing.
        /// </summary>
        public void CopyFromBase(LanravanObjBaseObj lanravanBaseObj)
        {
            if (lanravanBaseObj == null)
            {
                DialogService.ShowInfoDialogAsync("Copyfrombasefailed".GetLocalized(), "OK",
                    "LANRAVAN.starlight+", 500, 300);
                return;
            }

            this.Name = lanravanBaseObj.Name;
            // This goes through the overridden Visible setter, so it has no effect while StarObj
            // is still null.
            this.Visible = lanravanBaseObj.Visible;
            this.Enabled = lanravanBaseObj.Enabled;
            this.Text = lanravanBaseObj.Text;
            this.Top = lanravanBaseObj.Top;
            this.Left = lanravanBaseObj.Left;
            this.Width = lanravanBaseObj.Width;
            this.Height = lanravanBaseObj.Height;
            this.ObjectType = lanravanBaseObj.ObjectType;
            this.ResourceID = lanravanBaseObj.ResourceID;
            this.ResourceCaption = lanravanBaseObj.ResourceCaption;
            this.PresAppearance = lanravanBaseObj.PresAppearance;
            this.PageName = lanravanBaseObj.PageName;
            this.HorizontalScrollBarVisibility = lanravanBaseObj.HorizontalScrollBarVisibility;
            this.VerticalScrollBarVisibility = lanravanBaseObj.VerticalScrollBarVisibility;
        }

        /// <summary>
        /// Factory that wraps starDataset for the given lanravanObjIn, which is not necessarily
        /// this object.
        /// </summary>
        public ISuperDataset GetNewSuperDataset(IStarLightLanravanObj lanravanObjIn, StarDataset starDataset)
        {
            return new SuperDataset(lanravanObjIn, starDataset);
        }

        /// <summary>
        /// The result is true whether or not an action was queued. The action is queued only when
        /// the Uid entry is non-null, and it carries the caption in Item.
        /// </summary>
        public bool ChangeFreeComparisonByCaption(string caption, bool recalc)
        {
            bool result = true;
            IStarObj starObjIn = MainPage.StarMainPage.StarObjectInfoList[this.Uid];
            if (starObjIn != null)
            {
                ServerAction sa = new ServerAction();
                sa.ActionType = EActionType.FunctionChangeFreeComparisonByCaption;
                sa.Item = caption;
                sa.TargetName = Name;
                this.StarMainPage.LanravanObjectServerFunctions.CallThreadedServerFunction(true, "VB ChangeFreeComparison", sa, this.StarObj, true);
            }
            return result;
        }

        /// <summary>
        /// Forwards with calc set to false.
        /// </summary>
        public void SetChildrenFromFatherCaption(DimAttribute dim)
        {
            SetChildrenFromFatherCaption(dim, false);
        }

        /// <summary>
        /// Only ChildrenFromFatherAttribute values are handled, and any other DimAttribute is
        /// ignored. Item carries the attribute's Value, or its Caption when Value is null or empty.
        /// Parameter and Caption go into StringParam1 and StringParam2, the axis into
        /// SetChildrenFromFatherAxes, and BoolParam1 is always true.
        /// </summary>
        public void SetChildrenFromFatherCaption(DimAttribute dim, bool calc)
        {
            ChildrenFromFatherAttribute cat = dim as ChildrenFromFatherAttribute;
            if (cat != null)
            {
                string val = cat.Value;
                if (string.IsNullOrEmpty(val))
                {
                    val = cat.Caption;
                }
                ServerAction sa = new ServerAction()
                {
                    ActionType = EActionType.FunctionSetChildrenFromFatherCaption,
                    StringParam1 = dim.Parameter,
                    StringParam2 = dim.Caption,
                    Item = val,
                    SetChildrenFromFatherAxes = cat.Axis,
                    BoolParam1 = true,
                    TargetName = Name
                };
                this.StarMainPage.LanravanObjectServerFunctions.CallThreadedServerFunction(true, "VB SetChildrenFromFather", sa, this.StarObj as GalmeVo.WPF.Presentation.MainPage.StarObj, true);
            }
        }

        /// <summary>
        /// An empty caption shows a localized error, which is not awaited, and stops. An empty
        /// Value sends nothing and shows nothing.
        /// </summary>
        public void SetSlicerElement(DimAttribute dim)
        {
            if (string.IsNullOrEmpty(dim.Caption))
            {
                string errMsg = string.Format("FehlerSetSlicerElement".GetLocalized(), dim.Value);
                DialogService.ShowInfoDialogAsync(errMsg, "OK",
                   "LANRAVAN.starlight+", 500, 300);
                return;

            }
            if (!string.IsNullOrEmpty(dim.Value))
            {
                // The caption is first looked up among the dims and then among the subsets. A
                // match is usable only if its DimId has a MasterId. Without one, the error dialog
                // below is shown.
                StarDim mstardim = StarMainPage.MetaData.Dims.GetDimByCaption(dim.Caption);
                if (mstardim == null)
                {
                    mstardim = StarMainPage.MetaData.Subsets.GetSubsetByName(dim.Caption);
                }
                if ((mstardim != null) && (mstardim.DimId.MasterId != null))
                {
                    // When no element matches the caption and value, the method ends without a
                    // message.
                    StarElement element = StarMainPage.MetaData.GetElementByCaptionFromDimOrSubset(dim.Caption, dim.Value);
                    if (element != null)
                    {
                        // Unlike most actions here, this one also carries the session ObjectUid,
                        // the resolved DimId and the element itself.
                        ServerAction action = new ServerAction { ActionType = EActionType.FunctionSetSlicerElement, StringParam1 = dim.Caption, DimId = mstardim.DimId, TargetName = this.Name, ObjectUid = this.SessionObjectUid, Element = element };
                        Logger.Log("VB SetSlicer. Name: " + this.Name + " - Dim: " + dim.Value + " - Count: " + StarMainPage.BuildActions.BatchedServerActions.Count);
                        StarMainPage.LanravanObjectServerFunctions.CallThreadedServerFunction(true, "SetSlicerElement", action, this.StarObj as GalmeVo.WPF.Presentation.MainPage.StarObj, true);
                    }
                }
                else
                {
                    string errMsg = string.Format("FehlerDimSetSlicerElement".GetLocalized(), Name, dim.Value);
                    DialogService.ShowInfoDialogAsync(errMsg, "OK",
                       "LANRAVAN.starlight+", 500, 300);
                }

            }
        }

        /// <summary>
        /// Sends only the first row subset's SyreVoAttributes, together with the page's GUI culture
        /// and number format culture. When there is no row subset, it only writes a debug log.
        /// </summary>
        public void SetRowAttributes()
        {
            if ((DataSource.RowSubsets != null) && (DataSource.RowSubsets.Subsets != null) && (DataSource.RowSubsets.Subsets.Count > 0))
            {
                ServerAction sa = new ServerAction();
                sa.LanguageGui = StarMainPage.StarSettings.Culture;
                sa.CultureNumberFormat = StarMainPage.StarSettings.CultureForNumberDateFormat;
                sa.ActionType = EActionType.FunctionSetRowAttributes;
                sa.TargetName = Name;
                sa.StarAttributes = DataSource.RowSubsets.Subsets[0].SyreVoAttributes;
                Logger.LogDebug("SetRowAttributes for obj '" + Name);
                this.StarMainPage.LanravanObjectServerFunctions.CallThreadedServerFunction(true, "SetRowAttributes", sa, this.StarObj as GalmeVo.WPF.Presentation.MainPage.StarObj, true);
            }
            else
            {
                Logger.LogDebug("!!! SetRowAttributes no RowSubsets for obj !!!'{Name}");
            }
        }

        /// <summary>
        /// Column counterpart of SetRowAttributes, built from the first column subset.
        /// </summary>
        public void SetColAttributes()
        {
            if ((DataSource.ColSubsets != null) && (DataSource.ColSubsets.Subsets != null) && (DataSource.ColSubsets.Subsets.Count > 0))
            {
                ServerAction sa = new ServerAction();
                sa.LanguageGui = StarMainPage.StarSettings.Culture;
                sa.CultureNumberFormat = StarMainPage.StarSettings.CultureForNumberDateFormat;
                sa.ActionType = EActionType.FunctionSetColAttributes;
                sa.TargetName = this.Name;
                sa.StarAttributes = DataSource.ColSubsets.Subsets[0].SyreVoAttributes;
                Logger.LogDebug("SetColAttributes for obj '" + Name);
                this.StarMainPage.LanravanObjectServerFunctions.CallThreadedServerFunction(true, "SetColAttributes", sa, this.StarObj as GalmeVo.WPF.Presentation.MainPage.StarObj, true);
            }
            else
            {
                Logger.LogDebug("!!! SetColAttributes no ColSubsets for obj !!!'{Name}");
            }
        }
        /// <summary>
        /// Queues the action without looking up the StarObj, so it is sent even when this object is
        /// not registered in StarObjectInfoList.
        /// </summary>
        public void SetRessourceByName(string name)
        {
            ServerAction sa = new ServerAction();
            sa.ActionType = EActionType.FunctionSetSelectedResource;
            sa.StringParam1 = name;
            sa.TargetName = this.Name;
            sa.ObjectUid = this.SessionObjectUid;
            Logger.LogDebug("SetRessourceByName VB for obj '" + Name + "'");
            this.StarMainPage.LanravanObjectServerFunctions.CallThreadedServerFunction(true, "SetResourceByName", sa, this.StarObj as GalmeVo.WPF.Presentation.MainPage.StarObj, true);
        }

        /// <summary>
        /// Only type 1 selects the columns, and every other value selects the rows. calc is always
        /// false here.
        /// </summary>
        public bool MoveSlicerMemToAxis(StarElement toaxismem, int type, int subset, bool replacesubset)
        {
            return MoveSlicerMemToAxis(toaxismem, type == 1, false);
        }

        /// <summary>
        /// Returns true whether or not the action was queued. BoolParam1 carries the axis choice,
        /// with true for columns.
        /// </summary>
        public bool MoveSlicerMemToAxis(StarElement toaxismem, bool cols, bool calc)
        {
            bool result = true;
            StarObj starObjIn = MainPage.StarMainPage.StarObjectInfoList[this.Uid] as StarObj;
            if (starObjIn != null)
            {
                ServerAction sa = new ServerAction();
                sa.ActionType = EActionType.FunctionMoveSlicerMemToAxis;
                sa.Element = toaxismem;
                sa.BoolParam1 = cols;
                sa.TargetName = Name;
                this.StarMainPage.LanravanObjectServerFunctions.CallThreadedServerFunction(true, "VB MoveSlicerMemToAxis", sa, this.StarObj as GalmeVo.WPF.Presentation.MainPage.StarObj, true);
            }

            return result;
        }

        /// <summary>
        /// Forwards with calc set to false.
        /// </summary>
        public bool SetColElement(int colnr, StarElement element)
        {
            return SetColElement(colnr, element, false);
        }

        /// <summary>
        /// colnr is zero-based and turned into an EColElement name, so colnr 0 gives "Col01" and
        /// colnr 4 gives "Col05". The element's caption and its Dim caption travel in Item and
        /// StringParam1. An exception, for example from a null element or a null Dim, is logged and
        /// the method still returns true.
        /// </summary>
        public bool SetColElement(int colnr, StarElement element, bool calc)
        {
            bool result = true;
            EColElement col = EColElement.Col01;
            StarObj starObjIn = MainPage.StarMainPage.StarObjectInfoList[this.Uid] as StarObj;
            if (starObjIn != null)
            {
                try
                {
                    colnr++;
                    string colstr = "Col" + colnr.ToString("00");
                    EnumUtils.TryParse<EColElement>(colstr, true, out col);
                    ServerAction sa = new ServerAction();
                    sa.ActionType = EActionType.FunctionMoveSlicerMemToAxis;
                    sa.Element = element;
                    sa.ColElement = col;
                    sa.Item = element.Caption;
                    sa.StringParam1 = element.Dim.Caption;
                    sa.TargetName = Name;
                    this.StarMainPage.LanravanObjectServerFunctions.CallThreadedServerFunction(true, "VB MoveSlicerMemToAxis", sa, this.StarObj as GalmeVo.WPF.Presentation.MainPage.StarObj, true);
                }
                catch (Exception ex1)
                {
                    Logger.Log(ex1);
                }
            }
            return result;
        }
        public bool SetRowElement(int rownr, StarElement element)
        {
            return SetRowElement(rownr, element, false);
        }

        /// <summary>
        /// Row counterpart of SetColElement. rownr 0 gives "Row01", and it sends
        /// FunctionMoveSlicerMemToRowAxis with RowElement set.
        /// </summary>
        public bool SetRowElement(int rownr, StarElement element, bool calc)
        {
            bool result = true;
            StarObj starObjIn = MainPage.StarMainPage.StarObjectInfoList[this.Uid] as StarObj;
            ERowElement row = ERowElement.Row01;
            if (starObjIn != null)
            {
                try
                {
                    rownr++;
                    string rowstr = "Row" + rownr.ToString("00");
                    EnumUtils.TryParse<ERowElement>(rowstr, true, out row);
                    ServerAction sa = new ServerAction();
                    sa.ActionType = EActionType.FunctionMoveSlicerMemToRowAxis;
                    sa.Element = element;
                    sa.RowElement = row;
                    sa.Item = element.Caption;
                    sa.StringParam1 = element.Dim.Caption;
                    sa.TargetName = this.Name;
                    this.StarMainPage.LanravanObjectServerFunctions.CallThreadedServerFunction(true, "VB MoveSlicerMemToRowAxis", sa, this.StarObj as GalmeVo.WPF.Presentation.MainPage.StarObj, true);
                }
                catch (Exception ex1)
                {
                    Logger.Log(ex1);
                }
            }
            return result;
        }
        public void ChangeSlicerElementByCaption(int dimindex, string caption, bool calc)
        {
            LanravanMessageBox.NotYetImplemented("ChangeSlicerElementByCaption");
        }
        /// <summary>
        /// The subset name goes into StringParam1 and docols into BoolParam1. The call goes through
        /// the StarMainPage of the looked-up StarObj rather than this object's StarMainPage field.
        /// </summary>
        public void SetSubsetByName(bool docols, string name)
        {
            StarObj starObjIn = MainPage.StarMainPage.StarObjectInfoList[this.Uid] as StarObj;
            if (starObjIn != null)
            {
                ServerAction sa = new ServerAction();
                sa.ActionType = EActionType.FunctionSetSubsetByName;
                sa.StringParam1 = name;
                sa.BoolParam1 = docols;
                sa.TargetName = this.Name;
                starObjIn.StarMainPage.LanravanObjectServerFunctions.CallThreadedServerFunction(true, "VB SetSubsetByName", sa, this.StarObj as GalmeVo.WPF.Presentation.MainPage.StarObj, true);
            }
        }

        /// <summary>
        /// Besides the digit count in IntParam, the action carries the view element as Target.
        /// </summary>
        public void SetDecimals(int nr)
        {
            StarObj starObjIn = MainPage.StarMainPage.StarObjectInfoList[this.Uid] as StarObj;
            if (starObjIn != null)
            {
                ServerAction sa = new ServerAction();
                sa.ActionType = EActionType.FunctionSetRoundDigits;
                sa.IntParam = nr;
                sa.TargetName = this.Name;
                sa.Target = starObjIn.GetSilverlightControlOriginalFe();
                starObjIn.StarMainPage.LanravanObjectServerFunctions.CallThreadedServerFunction(true, "VB SetDecimals", sa, this.StarObj as GalmeVo.WPF.Presentation.MainPage.StarObj, true);

            }
        }
        /// <summary>
        /// Passes the value to SetScale unchanged.
        /// </summary>
        public void SetScaleType(StarAnalysisOptions.EScaleType escale)
        {
            SetScale(escale);
        }
        public void SortReset()
        {
            LanravanMessageBox.NotYetImplemented("SortReset");
        }
        /// <summary>
        /// Passes the attribute's Option to SetScale.
        /// </summary>
        public void SetScaleOption(ScaleOptionAttribute att)
        {
            SetScale(att.Option);
        }
        /// <summary>
        /// Sends nothing when this object's Uid entry is not a StarObj.
        /// </summary>
        public void SetScale(StarAnalysisOptions.EScaleType escale)
        {
            StarObj starObjIn = MainPage.StarMainPage.StarObjectInfoList[this.Uid] as StarObj;
            if (starObjIn == null)
            {
                return;
            }
            ServerAction sa = new ServerAction();
            sa.ActionType = EActionType.FunctionSetScale;
            sa.ScaleOption = escale;
            sa.TargetName = this.Name;
            this.StarMainPage.LanravanObjectServerFunctions.CallThreadedServerFunction(true, "VB SetScale", sa, this.StarObj as GalmeVo.WPF.Presentation.MainPage.StarObj, true);
        }
        public void RecalcUltimateCols()
        {
            LanravanMessageBox.NotYetImplemented("RecalcUltimateCols");
        }
        public void RecalcUltimateRows()
        {
            LanravanMessageBox.NotYetImplemented("RecalcUltimateRows");
        }

        /// <summary>
        /// The undo is done by the page. Afterwards NeedsRebuildLanravanObjs is emptied, and both
        /// steps are skipped when this object is not registered as a StarObj.
        /// </summary>
        public void UndoSlicers(bool blockevents)
        {
            StarObj starObjIn = MainPage.StarMainPage.StarObjectInfoList[this.Uid] as StarObj;
            if (starObjIn != null)
            {
                StarMainPage.UndoSlicers(blockevents);
                StarMainPage.NeedsRebuildLanravanObjs.Clear();
            }
        }

        /// <summary>
        /// The first page object whose name matches, ignoring case, is used. If it has no
        /// LanravanObj, the search stops without sending anything.
        /// </summary>
        public void RecalcOtherObject(string name)
        {
            foreach (PresBaseObj obj in (MainPage.StarMainPage.StarObjectInfoList[this.Uid] as StarObj).StarMainPage.ActPage.PresPage.PageObjects)
            {
                // Names are compared after ToUpper on both sides, so "Table1" matches "TABLE1".
                if (obj.Name.ToUpper() == name.ToUpper())
                {
                    StarObj starObjIn = MainPage.StarMainPage.StarObjectInfoList[obj.Uid] as StarObj;
                    if (starObjIn?.LanravanObj is null)
                    {
                        break;
                    }

                    // The other object is identified only by its SessionObjectUid in StringParam2.
                    // TargetName and StringParam1 both stay this object's Name, and the result
                    // goes to this StarObj.
                    ServerAction sa = new ServerAction();
                    sa.ActionType = EActionType.FunctionRecalcOtherObject;
                    sa.StringParam1 = Name;
                    sa.StringParam2 = starObjIn.LanravanObj.SessionObjectUid;
                    sa.TargetName = Name;
                    StarMainPage.LanravanObjectServerFunctions.CallThreadedServerFunction(true, "VB RecalcOtherObject", sa, this.StarObj as GalmeVo.WPF.Presentation.MainPage.StarObj, true);

                    break;
                }
            }
        }
        /// <summary>
        /// Chains to Recalc(source, false, true), which queues the action threaded and not
        /// immediate.
        /// </summary>
        public void Recalc()
        {
            Recalc("Starlightmikobj");
        }
        public void Recalc(string source)
        {
            Recalc(source, false, true);
        }

        /// <summary>
        /// dothread and immediate become the first and last arguments of
        /// CallThreadedServerFunction. Every other caller in this class passes true for both.
        /// </summary>
        public void Recalc(string source, bool immediate, bool dothread)
        {
            StarObj starObjIn = MainPage.StarMainPage.StarObjectInfoList[this.Uid] as StarObj;
            if (starObjIn != null)
            {
                ServerAction sa = new ServerAction();
                sa.ActionType = EActionType.FunctionStarLightLanravanObjRecalc;
                sa.StringParam1 = Name;
                sa.TargetName = Name;
                sa.Target = starObjIn.SilverlightControlOriginalFe;
                StarMainPage.LanravanObjectServerFunctions.CallThreadedServerFunction(dothread, "VB Recalc", sa, this.StarObj as GalmeVo.WPF.Presentation.MainPage.StarObj, immediate);
            }
        }
        /// <summary>
        /// Makes no server call. It only forces a synchronous WPF layout pass on the view element.
        /// </summary>
        public void Refresh()
        {
            StarObj starObjIn = MainPage.StarMainPage.StarObjectInfoList[this.Uid] as StarObj;
            if (starObjIn != null)
            {
                starObjIn.SilverlightControlOriginalFe.UpdateLayout();
            }
        }

        /// <summary>
        /// Changes only the locally held appearance of one ultimate column and sends nothing to the
        /// server. It runs only when SuperDataset and its LanravanObj are set and the data source
        /// uses ultimate columns. An empty Items list is skipped.
        /// </summary>
        public void SetUltimateColBackColor(int colIndexIn, string hexvalueIn)
        { 
            Logger.Log("START SetUltimateColBackColor");
            if (SuperDataset is not null && SuperDataset.LanravanObj is not null && SuperDataset.LanravanObj.DataSource.UseUltimateCols)
            {
                try
                {
                    if (SuperDataset.LanravanObj.DataSource.UltimateCols.Items.Count > 0)
                    {
                        // colIndexIn indexes Items directly. Any exception, from indexing or from
                        // parsing the hex value, is shown in a dialog and logged.
                        StarUltimateColRow colUlti = SuperDataset.LanravanObj.DataSource.UltimateCols.Items[colIndexIn];
                        if (colUlti is not null)
                        {
                            SolidColorBrush myBrush = StyleHelper.GetSolidColorBrushFromHexValue(hexvalueIn);
                            Logger.Log("Set COL color to: " + myBrush.Color.ToString());
                            // The brush's color is converted to ArgbColor with its components in
                            // R, G, B, A order.
                            colUlti.Appearance.BackColor = new CalvoVia.Appearance.ArgbColor(myBrush.Color.R, myBrush.Color.G, myBrush.Color.B, myBrush.Color.A, true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DialogService.ShowInfoDialogAsync("Fehler SetUltimateColBackColor: " + ex.Message, "OK",
                      "LANRAVAN.starlight+", 500, 300);
                    Logger.Log(ex);
                }
            }
            Logger.Log("END SetUltimateColBackColor");
        }

        /// <summary>
        /// Row counterpart of SetUltimateColBackColor, gated on UseUltimateRows and indexing
        /// UltimateRows.Items with rowIndexIn.
        /// </summary>
        public void SetUltimateRowBackColor(int rowIndexIn, string hexvalueIn)
        { 
            Logger.Log("START SetUltimateRowBackColor");
            if (SuperDataset is not null && SuperDataset.LanravanObj is not null && SuperDataset.LanravanObj.DataSource.UseUltimateRows)
            {
                try
                {
                    if (SuperDataset.LanravanObj.DataSource.UltimateRows.Items.Count > 0)
                    {

                        StarUltimateColRow rowUlti = SuperDataset.LanravanObj.DataSource.UltimateRows.Items[rowIndexIn];

                        if (rowUlti is not null)
                        {
                            SolidColorBrush myBrush = StyleHelper.GetSolidColorBrushFromHexValue(hexvalueIn);
                            Logger.Log("Set ROW color to: " + myBrush.Color.ToString());
                            rowUlti.Appearance.BackColor = new CalvoVia.Appearance.ArgbColor(myBrush.Color.R, myBrush.Color.G, myBrush.Color.B, myBrush.Color.A, true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DialogService.ShowInfoDialogAsync("Fehler SetUltimateRowBackColor: " + ex.Message, "OK",
                      "LANRAVAN.starlight+", 500, 300);
                    Logger.Log(ex);
                }
            }
            Logger.Log("END SetUltimateRowBackColor");
        }

        /// <summary>
        /// Returns at once while StarMainPage.isBusy2 is set. Otherwise it sets the busy state and
        /// indicator and then awaits the recalculation. Only the catch clears the busy state here,
        /// with ClearBusy1, then shows a localized dialog and logs. Because the method is async
        /// void, callers cannot await it.
        /// </summary>
        public async void RecalcImmediate(bool withultimate)
        {
            if (StarMainPage.isBusy2)
            {
                return;
            }
            try
            {

                ServerAction sa = new ServerAction();

                string busystr = "TableRecalc";
                this.StarMainPage.SetBusy(busystr);

                sa.LanguageGui = StarMainPage.StarSettings.Culture;
                sa.CultureNumberFormat = StarMainPage.StarSettings.CultureForNumberDateFormat;

                sa.ActionType = EActionType.FunctionStarLightLanravanObjRecalc;
                // withultimate switches the type from TableRecalc to TableAndUltimateRefreshMain
                // and is also sent in BoolParam1.
                sa.RecalcType = ServerAction.ERecalcType.TableRecalc;
                if (withultimate)
                {
                    sa.RecalcType = ServerAction.ERecalcType.TableAndUltimateRefreshMain;
                }
                sa.BoolParam1 = withultimate;
                sa.TargetName = this.Name;
                StarMainPage.isBuildingObjectByUser = true;

                string cap = "Neu berechnen ...".GetLocalized();
                StarMainPage.SetBusyIndicator(cap, true);


                await StarMainPage.LanravanObjectServerFunctions.CallServerFunction("CalcImmediate", sa, StarObj, true, true);
            }
            catch (Exception ex)
            {
                StarMainPage.ClearBusy1("Recalc");

                string errMsg = "Objekt kann nicht berechnet werden!".GetLocalized();
                await DialogService.ShowInfoDialogAsync(errMsg, "OK",
                    "LANRAVAN.starlight+", 500, 300);

                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Like RecalcImmediate, but it sends TableViewControlSetColumnAndRowSizeAfterCalcFunction
        /// with the session ObjectUid. RecalcType is set only when withultimate is true.
        /// savetemporary goes into BoolParam2.
        /// </summary>
        public async void SaveAndRecalcImmediate(bool withultimate, bool savetemporary)
        {
            if (StarMainPage.isBusy2)
            {
                return;
            }

            try
            {
                ServerAction sa = new ServerAction();

                sa.ActionType = EActionType.TableViewControlSetColumnAndRowSizeAfterCalcFunction;
                sa.ObjectUid = this.SessionObjectUid;

                if (withultimate)
                {
                    sa.RecalcType = ServerAction.ERecalcType.TableAndUltimateRefreshMain;
                }

                // The current DataSource travels with the action only when both SuperDataset and
                // AllPowerData are set.
                if ((SuperDataset != null) && (this.AllPowerData != null))
                {
                    sa.ChangedStarDataSource = this.DataSource;
                }

                // The busy text is the localized save caption plus " ...", while the indicator
                // shows the recalculation caption.
                string cap = "Speichern Objekt".GetLocalized();
                string busystr = cap + " ...";
                this.StarMainPage.SetBusy(busystr);

                sa.LanguageGui = StarMainPage.StarSettings.Culture;
                sa.CultureNumberFormat = StarMainPage.StarSettings.CultureForNumberDateFormat;

                sa.BoolParam1 = withultimate;
                sa.BoolParam2 = savetemporary;
                sa.TargetName = this.Name;
                this.StarMainPage.isBuildingObjectByUser = true;

                cap = "Neu berechnen ...".GetLocalized();
                this.StarMainPage.SetBusyIndicator(cap, true);

                await StarMainPage.LanravanObjectServerFunctions.CallServerFunction("CalcImmediate", sa, this.StarObj, true, true);
            }
            catch (Exception ex)
            {
                StarMainPage.ClearBusy1("Recalc");

                string errMsg = "Objekt kann nicht berechnet werden!".GetLocalized();
                await DialogService.ShowInfoDialogAsync(errMsg, "OK",
                    "LANRAVAN.starlight+", 500, 300);

                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Sends the whole subset object, with docols and doslicer in BoolParam1 and BoolParam2.
        /// Unlike the recalc methods, it does not check isBusy2 first. Failures clear the busy
        /// state, show a localized dialog and are logged.
        /// </summary>
        public async void SetNewSubsetImmediate(bool docols, bool doslicer, StarDimSubset subset)
        {
            try
            {
                string cap = "Subset ändern".GetLocalized();
                string busystr = cap + " ...";
                this.StarMainPage.SetBusy(busystr);

                ServerAction sa = new ServerAction
                {
                    ActionType = EActionType.FunctionSetNewSubset,
                    BoolParam1 = docols,
                    BoolParam2 = doslicer,
                    Subset = subset,
                    TargetName = Name
                };
                this.StarMainPage.isBuildingObjectByUser = true;

                this.StarMainPage.SetBusyIndicator(cap + " ...", true);

                await StarMainPage.LanravanObjectServerFunctions.CallServerFunction("SetNewSubset", sa, this.StarObj, true, true);
            }
            catch (Exception ex)
            {
                StarMainPage.ClearBusy1("SetNewSubset");

                string errMsg = "Fehler beim Subset ändern.".GetLocalized();
                await DialogService.ShowInfoDialogAsync(errMsg, "OK",
                    "LANRAVAN.starlight+", 500, 300);

                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Uses the same action type as SetSubsetByName, but awaits the call and sends only the
        /// subset's Caption in Parameter1. A null subset fails inside the try and goes to the error
        /// dialog.
        /// </summary>
        public async void SetSubsetByNameImmediate(StarSubset subset, bool docols, bool doslicer)
        {
            try
            {
                string cap = "Set subset".GetLocalized();
                string busystr = cap;
                this.StarMainPage.SetBusy(busystr);
                ServerAction sa = new ServerAction
                {
                    ActionType = EActionType.FunctionSetSubsetByName,
                    BoolParam1 = docols,
                    BoolParam2 = doslicer,
                    Parameter1 = subset.Caption,
                    TargetName = Name
                };
                this.StarMainPage.isBuildingObjectByUser = true;

                this.StarMainPage.SetBusyIndicator(busystr, true);
                await StarMainPage.LanravanObjectServerFunctions.CallServerFunction("FlyingSubset", sa, this.StarObj, true, true);
            }
            catch (Exception ex)
            {
                StarMainPage.ClearBusy1("Subset");

                string errMsg = "Fehler SetSubsetByNameImmediate.".GetLocalized();
                await DialogService.ShowInfoDialogAsync(errMsg, "OK",
                    "LANRAVAN.starlight+", 500, 300);

                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Wraps a single RecalcStarAllPower entry for this object into the save list. It carries
        /// this Name, DataSource and session ObjectUid, with docols as IsCols. The list is sent as
        /// FunctionRecalcStarDataset with TableAndUltimateRefreshMain.
        /// </summary>
        public async void RecalcStarDatasetImmediate(StarDataset stardataset, RecalcStarAllPower.ERecalcStarAllPower calctype, bool docols)
        {
            try
            {
                List<RecalcStarAllPower> SaveList = new List<RecalcStarAllPower>();
                RecalcStarAllPower sl = new RecalcStarAllPower()
                {
                    Name = this.Name,
                    RecalcType = calctype,
                    DataSource = this.DataSource,
                    ObjectUid = this.SessionObjectUid,
                    IsCols = docols
                };
                SaveList.Add(sl);

                string busystr = "Recalc stardataset";
                this.StarMainPage.SetBusy(busystr);

                ServerAction sa = new ServerAction
                {
                    ActionType = EActionType.FunctionRecalcStarDataset,
                    SaveList = SaveList,
                    RecalcType = ServerAction.ERecalcType.TableAndUltimateRefreshMain,
                    TargetName = this.Name
                };

                sa.LanguageGui = StarMainPage.StarSettings.Culture;
                sa.CultureNumberFormat = StarMainPage.StarSettings.CultureForNumberDateFormat;

                StarMainPage.isBuildingObjectByUser = true;
                StarMainPage.SetBusyIndicator("Update Dataset ...", true);

                await StarMainPage.LanravanObjectServerFunctions.CallServerFunction("Recalc stardataset", sa, this.StarObj, true, true);
            }
            catch (Exception ex)
            {
                StarMainPage.ClearBusy1("RecalcStarDataset");

                string errMsg = "Fehler RecalcStarDatasetImmediate".GetLocalized();
                await DialogService.ShowInfoDialogAsync(errMsg, "OK",
                    "LANRAVAN.starlight+", 500, 300);

                Logger.Log(ex);
            }
        }

        /// <summary>
        /// The one awaitable recalculation of a caller-built save list. It stores refreshdelegate
        /// on the page and sets ActRefreshStarObj before calling the server, naming multiStarObjIn
        /// when given and this StarObj otherwise. With multiStarObjIn, BoolParam1 is true and the
        /// result is routed to that object.
        /// </summary>
        public async Task RecalcStarDatasetSaveListImmediate(StarDataset stardataset, List<RecalcStarAllPower> savelist, bool docols, RefreshStarObjDelegate refreshdelegate, IStarObj multiStarObjIn = null)
        {
            try
            {
                if ((StarMainPage == null) && (this.StarObj != null))
                {
                    StarMainPage = ((StarObj)this.StarObj).StarMainPage;
                }
                this.StarMainPage.RefreshStarObjCallDelegate = refreshdelegate;
                if (multiStarObjIn == null) {
                    StarMainPage.ActRefreshStarObj = this.StarObj;
                }
                else
                {
                    StarMainPage.ActRefreshStarObj = multiStarObjIn;
                    // This changes this object's Name for good. Later actions from this object
                    // then carry the other object's name as TargetName.
                    if (multiStarObjIn.PresObj is not null)
                    {
                        this.Name = multiStarObjIn.PresObj.Name;
                    }

                }
                
                string busystr = "Recalc StarDataset";
                this.StarMainPage.SetBusy(busystr);
                ServerAction sa = new ServerAction
                {
                    ActionType = EActionType.FunctionRecalcStarDataset,
                    SaveList = savelist,
                    RecalcType = ServerAction.ERecalcType.TableAndUltimateRefreshMain,
                    TargetName = this.Name
                };
                if (multiStarObjIn != null)
                {
                    sa.BoolParam1 = true;
                }

                sa.LanguageGui = StarMainPage.StarSettings.Culture;
                sa.CultureNumberFormat = StarMainPage.StarSettings.CultureForNumberDateFormat;
                
                // For tables, SendValue carries the control's current cell info. When the first
                // save list entry is an Ultimate recalculation whose first action is CallVBMacro,
                // the cell info is taken with its actual value instead.
                if (Table is not null)
                {
                    ITableViewControl tableControl = this.StarObj.GetSilverlightControlOriginalFe() as ITableViewControl;
                    if (tableControl != null)
                    {
                        sa.SendValue = tableControl.SetActualCellInfos();
                        if ((sa.SaveList != null) && (sa.SaveList.Count > 0) && (sa.SaveList[0].RecalcType == RecalcStarAllPower.ERecalcStarAllPower.Ultimate))
                        {
                            UltimateInitActionList al = sa.SaveList[0].ActionList;
                            if ((al != null) && (al.Items[0].TableAction == EUltimateInitAction.CallVBMacro))
                            {
                                sa.SendValue = tableControl.SetActualCellInfosWithActualValue();
                            }
                        }
                    }
                }

                StarMainPage.isBuildingObjectByUser = true;
                StarMainPage.SetBusyIndicator("Update Dataset ...", true);

                // Both branches make the same call and differ only in which StarObj receives the
                // result. A missing LanravanObjectServerFunctions is only logged, so the busy state
                // set above stays set.
                if (multiStarObjIn == null)
                {
                    if (StarMainPage.LanravanObjectServerFunctions != null)
                    {
                        await StarMainPage.LanravanObjectServerFunctions.CallServerFunction("Recalc stardataset", sa, this.StarObj, true, true);
                    }
                    else
                    {
                        Logger.LogDebug("!!!! RecalcStarDatasetSaveListImmediate StarMainPage.LanravanObjectServerFunctions = null (1) !!!!");
                    }
                }
                else
                {
                    if (StarMainPage.LanravanObjectServerFunctions != null)
                    {
                        await StarMainPage.LanravanObjectServerFunctions.CallServerFunction("Recalc stardataset", sa, multiStarObjIn, true, true);
                    }
                    else
                    {
                        Logger.LogDebug("!!!! RecalcStarDatasetSaveListImmediate StarMainPage.LanravanObjectServerFunctions = null (2) !!!!");
                    }
                }
            }
            catch (Exception ex)
            {
                StarMainPage.ClearBusy1("RecalcStarDataset");

                string errMsg = "Fehler RecalcStarDatasetSaveListImmediate".GetLocalized();
                await DialogService.ShowInfoDialogAsync(errMsg, "OK",
                    "LANRAVAN.starlight+", 500, 300);

                Logger.Log(ex);
            }
        }

        /// <summary>
        /// callResetBusy records whether resetBusyFunc is still this method's job. It is cleared
        /// just before StarMainPage.WriteOlapDataWithPlannerInfos receives resetBusyFunc. The
        /// finally block therefore invokes it only when that hand-off never happened, for example
        /// when Table is null or an exception struck first.
        /// </summary>
        public async Task WriteOlapDataWithPlannerInfos(ITableViewControl pmtableViewControl, int colindex, int rowindex, double val, double oldval, string valtext, byte[] serPlannerStartInfos, bool callServerWhenRefresh, Action resetBusyFunc)
        {
            var callResetBusy = true;
            try
            {
                // The refresh delegate is cleared and this StarObj becomes the page's
                // ActRefreshStarObj before the write starts.
                this.StarMainPage.RefreshStarObjCallDelegate = null;
                this.StarMainPage.ActRefreshStarObj = this.StarObj;
                if ((Table is not null) )
                {
                    // The write runs through StarMainPage's Dispatcher.
                    await StarMainPage.Dispatcher.BeginInvokeAsync(async () =>
                    {
                        // The control currently held by StarObj is preferred. pmtableViewControl
                        // is used only when StarObj does not hold an ITableViewControl.
                        if (this.StarObj.GetSilverlightControlOriginalFe() is ITableViewControl stableControl)
                        {
                            StarMainPage.isBuildingObjectByUser = true;
                            callResetBusy = false;
                            await StarMainPage.WriteOlapDataWithPlannerInfos(this, stableControl, colindex, rowindex, val, oldval, valtext, serPlannerStartInfos, resetBusyFunc);
                        }
                        else if (Table is not null )
                        {
                            StarMainPage.isBuildingObjectByUser = true;
                            callResetBusy = false;
                            await StarMainPage.WriteOlapDataWithPlannerInfos(this, pmtableViewControl, colindex, rowindex, val, oldval, valtext, serPlannerStartInfos, resetBusyFunc);
                        }
                    });
                    
                }
            }
            catch (Exception ex)
            {
                // On failure the planner busy state is cleared under its localized key and a
                // localized error is shown and logged. resetBusyFunc still runs in the finally
                // block unless it was already handed off.
                string busystr = "runningPlanner".GetLocalized();
                StarMainPage.ClearBusy1(busystr);

                string errMsg = "Fehler WriteOlapDataWithPlannerInfos".GetLocalized();
                await DialogService.ShowInfoDialogAsync(errMsg, "OK",
                    "LANRAVAN.starlight+", 500, 300);

                Logger.Log(ex);
            }
            finally
            {
                if (callResetBusy && resetBusyFunc != null)
                {
                    resetBusyFunc.Invoke();
                }
            }
        }
        /// <summary>
        /// First runs actionListIn as an Ultimate recalculation without refreshing the ad-hoc
        /// object. Then it fetches a fresh result with TableRecalcDueToLinkChanges and updates the
        /// table control with it. Nothing happens unless DataSourceOk passes for StarObj.
        /// </summary>
        public async Task PerformActionList(UltimateInitActionList actionListIn, IDocumentViewControl pmIdocumentViewControl, ITableViewControl pmTableViewControl)
        {
            string currentMethodname = MethodBase.GetCurrentMethod().Name;
            if (StarNavigationUtilities.DataSourceOk(this.StarObj, currentMethodname))
            {
                ITableViewControl tableControl = StarObj.GetSilverlightControlOriginalFe() as ITableViewControl;
                // A supplied control replaces the StarObj's stored control for good, not only for
                // this call.
                if (pmTableViewControl is not null)
                {
                    tableControl = pmTableViewControl;
                    this.StarObj.SetSilverlightControlOriginalFe(pmTableViewControl);
                }

                // When a busy indicator is already showing, nested mode is switched on for the
                // inner recalculation. It is switched off and the indicator cleared only at the
                // end, when a table control exists.
                bool busyindicator = this.StarMainPage.GetBusyIndicator();
                if (busyindicator)
                {
                    this.StarMainPage.UseNestedBusyIndicator = true;
                }

                await StarNavigationUtilities.SaveListAndRecalcAsync(this.StarObj as GalmeVo.WPF.Presentation.MainPage.StarObj, RecalcStarAllPower.ERecalcStarAllPower.Ultimate,
                    StarNavigationUtilities.DontRefreshAdHocObject, actionListIn, null, false, false, null, false, null);
                if (tableControl != null)
                {
                    if (busyindicator)
                    {
                        StarMainPage.SetBusyIndicator("RefreshAfterPerformActionList", true);
                    }

                    // The new request is built from the control's current ActualAllPowerResult.
                    ServerAction sa = ServerActionHelper.CreateRecalcServerAction(tableControl.ActualAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.TableRecalcDueToLinkChanges);
                    AllPowerResult ari = await StarMainPage.WcfConnector.GetAllPowerResultByServerActionAsync(sa);
                    if (ari != null)
                    {
                        // A changed data source is reported as a session timeout only when the
                        // document has unsaved changes, and the control is then left unchanged. In
                        // every other case the control is updated.
                        if ((ari.ServerResult == EServerResult.SERVERERROR_CHANGEDDATASOURCE) && (tableControl.GetDocumentView()?.UnsavedChanges == true))
                        {
                            string errmsg = "SessionTimeoutProjectMsg".GetLocalized();
                            await this.StarMainPage.DialogService.ShowInfoDialogAsync(errmsg, "OK".GetLocalized(), "SessionTimeout".GetLocalized());
                        }
                        else
                        {
                            // The control shows the result that PreservePresDefs builds from the
                            // previous and the new result.
                            ari = QueryHelperStaticMethods.PreservePresDefs(tableControl.ActualAllPowerResult, ari);
                            await tableControl.Update(ari);
                        }
                    }
                    if (busyindicator)
                    {
                        this.StarMainPage.UseNestedBusyIndicator = false;
                        this.StarMainPage.ClearBusyIndicator("no source");
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to StarObj.Click with a new RoutedEventArgs, so event1 is not passed on.
        /// Without a StarObj nothing happens.
        /// </summary>
        public void OnClickIt(object sender, object event1)
        {
            if (this.StarObj != null)
            {
                this.StarObj.Click(sender, new RoutedEventArgs());
            }
        }
        public void RecalcDocumentNeu(IDocumentViewControl documentPanelIn)
        {
            string currentMethodname = MethodBase.GetCurrentMethod().Name;
            if (StarNavigationUtilities.DataSourceOk(this.StarObj, currentMethodname))
            {
                string cap = "Recalc".GetLocalized();
            }
        }
    }
}
