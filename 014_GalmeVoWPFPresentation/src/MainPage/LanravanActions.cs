/*
 * Runs the main page's user actions: history navigation, serial PDF printing, slicer propagation
 * to page objects, period-option recalculation, object visibility and printability, screenshots to
 * PDF, and children-of-element actions. Every action works through the StarMainPage given to the
 * constructor, using its WCF connector, dialog service and visual printer. Serial printing starts
 * from a server definition matched by caption. The AddSubsetElementsToPdfQueue overloads expand up
 * to five subsets into one PdfQueue entry per element combination. PrintPdfQueue then selects each
 * element on the matching objects, prints, restores the original page and empties the queue.
 * Slicer changes are routed by target type: Lanravan objects receive a server action, while data
 * fields get their element list updated and are rebuilt.
 */
using Microsoft.Win32;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using BelveRio.ViewModels;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.Helpers;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.SerialPdf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Unity;

namespace GalmeVo.WPF.Presentation.MainPage;

/// <summary>
/// Beyond PdfQueue and the config read at construction, the class keeps no page state of its own;
/// each action reads and changes the StarMainPage passed to the constructor.
/// </summary>
public class LanravanActions
{
    /// <summary>
    /// Pending print jobs, one entry per page and element combination. AddSubsetElementsToPdfQueue
    /// fills it and PrintPdfQueue consumes it and clears it in a finally block. It is created
    /// lazily by those methods, so it can be null until the first serial print.
    /// </summary>
    public List<PdfQueue> PdfQueue { get; set; }
    private readonly StarMainPage _starMainPage;
    private readonly IWcfConnector _wcfConnector;
    private readonly Print.ControlsVisualPrinter _controlsVisualPrinter;
    private readonly IAdhocConfigService _adhocConfigService;
    public Print.ControlsVisualPrinter ControlsVisualPrinter
    {
        get { return _controlsVisualPrinter; }
    }

    /// <summary>
    /// Read once in the constructor, so later changes to the stored config are not seen by this
    /// instance. Its ShowWarnings and ShowErrors flags, together with the page's ShowOrig flags,
    /// decide whether the wrong-slicer dialog appears.
    /// </summary>
    public AdhocConfigModel _configModel;
    public LanravanActions(StarMainPage starMainPage)
    {
        _starMainPage = starMainPage;
        // The connector and printer are copied from the page here, so the page must already hold
        // them when this object is built. The config service comes from the shared Unity
        // container.
        _wcfConnector = _starMainPage.WcfConnector;
        _controlsVisualPrinter = _starMainPage.ControlsVisualPrinter;        
        _adhocConfigService = PresentationInstances.Container.Resolve<IAdhocConfigService>();   
        _configModel = _adhocConfigService.Read(false);
    }
    private object LockChangeSlicerElement = new object();

    /// <summary>
    /// Returns null when the StarObj is null or its wrapped element is not a graph view. The three
    /// getters below follow the same null-in, null-out contract for map, table and tacho views.
    /// </summary>
    internal IGraphicViewControl GetGraphViewControl(StarObj pmStarobjIn)
    {
        return pmStarobjIn?.SilverlightControlWrappedFe as IGraphicViewControl;
    }

    internal IMapViewControl GetMapViewControl(StarObj pmStarobjIn)
    {
        if (pmStarobjIn!=null && pmStarobjIn.SilverlightControlWrappedFe != null)
        {
            IMapViewControl mapViewControl = pmStarobjIn.SilverlightControlWrappedFe as IMapViewControl;
            if (mapViewControl != null)
            {
                return mapViewControl;
            }
        }
        return null;
    }

    internal ITableViewControl GetTableViewControl(StarObj pmStarobjIn)
    {
        if (pmStarobjIn != null && pmStarobjIn.SilverlightControlWrappedFe != null)
        {
            ITableViewControl tvc = pmStarobjIn.SilverlightControlWrappedFe as ITableViewControl;
            if (tvc != null)
            {
                return tvc;
            }
        }
        return null;
    }

    internal ITachoViewControl GetTachoViewControl(StarObj pmStarobjIn)
    {
        if (pmStarobjIn != null && pmStarobjIn.SilverlightControlWrappedFe != null)
        {
            ITachoViewControl tacho = pmStarobjIn.SilverlightControlWrappedFe as ITachoViewControl;
            if (tacho != null)
            {
                return tacho;
            }
        }
        return null;
    }

    #region Toolbar and serial print

    /// <summary>
    /// Asks the history navigator for the previous entry and loads that page, tagging the call as
    /// coming from the history dialog. When the navigator yields null, the active page stays as it
    /// is.
    /// </summary>
    internal async Task ExecuteGoToPreviousPage()
    {
        HistoryElement historyElementOut = await HistoryPresNavigator.Backward();
        if (historyElementOut != null)
            await _starMainPage.SetPageAsync(historyElementOut.PageName, EPageCaller.HistoryDialog);
    }

    /// <summary>
    /// Mirror of ExecuteGoToPreviousPage, stepping forward in history instead of back.
    /// </summary>
    internal async Task ExecuteoToNextPage()
    {
        HistoryElement historyElementOut = await HistoryPresNavigator.Forward();
        if (historyElementOut != null)
            await _starMainPage.SetPageAsync(historyElementOut.PageName, EPageCaller.HistoryDialog);
    }

    /// <summary>
    /// Starts a serial print named by actionInParameter. The name is compared, case-insensitively,
    /// against both ShortCaption and Caption of the server definitions. For example, a parameter of
    /// "sales" matches a definition whose ShortCaption is "SALES". A null parameter throws at
    /// ToUpperInvariant.
    /// </summary>
    internal async Task ExecuteSerialPdfPrint(string actionInParameter)
    {
        var starPresentationPagePrintDefinitions = _starMainPage.StarPresentationPagePrintDefinitions;
        // Refreshes the page's definition list from the server before the view model is filled, so
        // the lookup below sees the current server data.
        _starMainPage.StarPresentationPagePrintDefinitions =
            await _wcfConnector.GetPdfSerialDefinitionsAsync();
        // The view model comes from the container. If the instance handed back still has a
        // SelectedSerialDefinition, the two later branches run instead of the first.
        var dialogViewModel =
            PresentationInstances.Container.Resolve<SerialDefinitionsSelectViewModel>();
        dialogViewModel.InitializeData(_starMainPage.StarPresentationPagePrintDefinitions);
        //try to find the serial ddefinition in the view model list
        var isfound = dialogViewModel.PrintDefinitions.Any(x =>
            x.ShortCaption.ToUpperInvariant().Equals(actionInParameter.ToUpperInvariant())
            || x.Caption.ToUpperInvariant().Equals(actionInParameter.ToUpperInvariant()));
        // No earlier selection. If nothing matches, the user is told and the interactive selection
        // dialog opens as a fallback. If a definition matches, it is selected and printed
        // directly.
        if (dialogViewModel.SelectedSerialDefinition == null)
        {
            //There was no PDF printed so far during this user session, thus fill selecteson from the server
            if (!dialogViewModel.PrintDefinitions.Any(x =>
                    x.ShortCaption.ToUpperInvariant().Equals(actionInParameter.ToUpperInvariant())
                    || x.Caption.ToUpperInvariant().Equals(actionInParameter.ToUpperInvariant())))
            {
                var msg = string.Format(Localization.ResourceExtensions.GetLocalized("NotFoundPrintDefName"),
                    actionInParameter);
                await _starMainPage.DialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = msg,
                    Title = "LANRAVAN.starlight+",
                    DialogType = DialogType.OkButton,
                    DialogIcon = DialogIcon.Info,
                    CanMaximize = false,
                    CanResize = false
                });
                // The fallback passes an empty ServerAction, so the final PrintSerialDefinition
                // call receives no parameter from the unmatched name.
                await ExecuteSerialPdfPrintWithDialog(new ServerAction(), _starMainPage.DialogService);
            }
            else
            {
                dialogViewModel.SelectedSerialDefinition =
                    dialogViewModel.PrintDefinitions.SingleOrDefault(x =>
                        x.ShortCaption.ToUpperInvariant().Equals(actionInParameter.ToUpperInvariant()) ||
                        x.Caption.ToUpperInvariant().Equals(actionInParameter.ToUpperInvariant()));
                var actionIn = new ServerAction { Parameter = actionInParameter };
                // _ExecuteSerialPrinting is async void. This call therefore returns at its first
                // await, so ExecuteSerialPdfPrint can finish before printing does, and exceptions
                // raised inside it are not observed here.
                _ExecuteSerialPrinting(dialogViewModel.SelectedSerialDefinition, actionIn);
            }
        }
        else if (isfound)
        {
            // An earlier selection exists, but the parameter names a known definition. The first
            // matching definition replaces the selection and is printed.
            dialogViewModel.SelectedSerialDefinition =
                dialogViewModel.PrintDefinitions.FirstOrDefault(x =>
                    x.ShortCaption.ToUpperInvariant().Equals(actionInParameter.ToUpperInvariant()) ||
                    x.Caption.ToUpperInvariant().Equals(actionInParameter.ToUpperInvariant()));
            var actionIn = new ServerAction { Parameter = actionInParameter };
            _ExecuteSerialPrinting(dialogViewModel.SelectedSerialDefinition, actionIn);
        }
        else
        {
            // An earlier selection exists and the name is unknown. Only the message is shown;
            // unlike the first branch, no fallback dialog follows.
            var msg =
                string.Format(Localization.ResourceExtensions.GetLocalized("NotFoundPrintDefName"), actionInParameter);
            await _starMainPage.DialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = msg,
                Title = "LANRAVAN.starlight+",
                DialogType = DialogType.OkButton,
                DialogIcon = DialogIcon.Info,
                CanMaximize = false,
                CanResize = false
            });
        }
    }

    /// <summary>
    /// Prints un pdf file with the printing defined in the globalpdf dialog
    /// </summary>
    internal async Task ExecuteSerialPdfPrintWithDialog(ServerAction actionIn, IDialogService dialogService)
    {
        // The freshly fetched definition list feeds this dialog only. Unlike
        // ExecuteSerialPdfPrint, it is not stored on the page.
        var dialogViewModel = PresentationInstances.Container.Resolve<SerialDefinitionsSelectViewModel>();
        //get the serial definitions from the server
        dialogViewModel.InitializeData(await _wcfConnector.GetPdfSerialDefinitionsAsync());
        // The dialog is 900 by 500. Only Ok starts printing, using whatever
        // SelectedSerialDefinition the user left in the view model. If that is null,
        // _ExecuteSerialPrinting returns at once; Cancel and the other results do nothing.
        var dialogResult = await _starMainPage.DialogService.ShowContentDialogWithResultAsync<ISerialDefinitionSelect>(
            dialogViewModel,
            "Ok",
            "cancel",
            900, 500);
        switch (dialogResult)
        {
            case DialogResult.Ok:
            {
                _ExecuteSerialPrinting(dialogViewModel.SelectedSerialDefinition, actionIn);
            }
                break;
            case DialogResult.Cancel:
                break;
            case DialogResult.Not_A_Dialog:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Treats the action's Parameter as the name of the page to show.
    /// </summary>
    public async Task SetPage(ServerAction actionIn)
    {
        await _SetPageAsync(actionIn.Parameter);
    }

    /// <summary>
    /// The page-changed delegate fires only when SetPageAsync reports success. It receives the name
    /// of the page that is active afterwards, not the requested name.
    /// </summary>
    private async Task _SetPageAsync(string pageName)
    {
        if (await _starMainPage.SetPageAsync(pageName, EPageCaller.PdfSerialDialog))
            _starMainPage.pageChangedDelegate.Invoke(_starMainPage.ActPage.PageName.Text);
    }

    private void _SetPage(string pageName)
    {
        if (Task.Run(() => _starMainPage.SetPageAsync(pageName, EPageCaller.PdfSerialDialog)).Result)
            _starMainPage.pageChangedDelegate.Invoke(_starMainPage.ActPage.PageName.Text);
    }

    /// <summary>
    /// Builds the print queue for one serial definition, then prints it. Returns at once when the
    /// selection is null. IterationSubsetFirst chooses between two modes. In the first, the subsets
    /// of the first print definition are combined with all pages. In the second, each print
    /// definition is expanded with its own subsets.
    /// </summary>
    private async void _ExecuteSerialPrinting(PrintDefinitionExtended selectedSerialDefinition, ServerAction actionIn)
    {
        if (selectedSerialDefinition == null)
            return;
        var nameFound = false;
        // Reloads the definitions so the matching below uses current server data. This also
        // replaces the list stored on the page.
        _starMainPage.StarPresentationPagePrintDefinitions = await _wcfConnector.GetPdfSerialDefinitionsAsync();
        StarPresentationPagePrintDefs foundDefinition = null;
        foreach (var spppds in _starMainPage.StarPresentationPagePrintDefinitions)
        {
            // The short caption of each server entry is derived from its Caption and compared with
            // the selected ShortCaption. The loop has no break, so when several entries share a
            // short caption, foundDefinition ends up as the last of them.
            if (SetupSerialPrintPdfViewModel._GetShortCaptionFromPdfCaption(spppds.Caption).Equals(selectedSerialDefinition.ShortCaption))
            {
                foundDefinition = spppds;
                nameFound = true;
            }
        }

        // No match: a localized message naming the short caption is shown, and the method stops
        // before PdfQueue is touched or printing starts.
        if (!nameFound)
        {
            var message = string.Format(Localization.ResourceExtensions.GetLocalized("PdfDefNotFound"),
                selectedSerialDefinition.ShortCaption);
            await _starMainPage.DialogService.ShowInfoDialogAsync(message, "OK");
            return;
        }
        
        // Subset-first mode. Every page listed in PrintDefs is printed for each element
        // combination of PrintDefs[0]'s subsets, with elements in the outer loops and pages
        // innermost. Example: subset {a1,a2} with pages P1 and P2 queues (a1,P1), (a1,P2),
        // (a2,P1), (a2,P2).
        if (foundDefinition.IterationSubsetFirst)
        {
            // With no print definitions nothing is queued, yet PrintPdfQueue still runs at the end
            // with whatever the queue holds.
            if (foundDefinition.PrintDefs.Count > 0)
            {
                var printDef = foundDefinition.PrintDefs[0];
                // Five is the limit because the queue builders have one branch per count from one
                // to five. More subsets show the printtoomanysubsets message and queue nothing.
                // Zero subsets pass this check but also queue nothing.
                if (printDef.Subsets.Count <= 5)
                {
                    var mozList = new List<StarDim>();
                    var listSubsets = new List<StarSubset>();
                    var index = 0;
                    foreach (var subset in printDef.Subsets)
                    {
                        // Subsets without Elements are fetched from the server into mozList. Only
                        // subsets that already carry elements reach the queue builder, so a subset
                        // with null Elements adds no entries here.
                        if (subset.Elements == null)
                        {
                            // Fixed at 0 because this mode reads only PrintDefs[0]. The resulting
                            // ID looks like subsetIndex1.pageIndex0.MyDef for the second subset of
                            // a selection captioned MyDef.
                            int pageIndex = 0;
                            var itemInfos = new PresItemInfos
                            {
                                SubsetID = $"subsetIndex{index}.pageIndex{pageIndex}.{selectedSerialDefinition.Caption}",
                                ItemSource = PresItemInfos.EItemSource.InternalListField
                            };
                            itemInfos.DimId.ViewId = subset.DimId.ViewId;
                            var starDim = _wcfConnector.CallGetPdfSubsetElements(subset, itemInfos);
                            mozList.Add(starDim);
                        }
                        else
                        {
                            listSubsets.Add(subset);
                        }

                        index++;
                    }

                    // Collects page names from every print definition in order, so each element
                    // combination is repeated once per page.
                    var presPageNames = new List<string>();
                    for (var index1 = 0; index1 < foundDefinition.PrintDefs.Count; index1++)
                        presPageNames.Add(foundDefinition.PrintDefs[index1].PresPageName);
                    AddSubsetElementsToPdfQueue(presPageNames, listSubsets);
                }
                else
                {
                    string message = Localization.ResourceExtensions.GetLocalized("printtoomanysubsets");
                    await _starMainPage.DialogService.ShowContentDialogWithResultAsync(message);
                }
            }
        }
        else //no IterationSubsetFirst
        {
            // Page-first mode. Each print definition is expanded separately and appended, so all
            // combinations for one page precede those of the next. Example: def0 on P1 with
            // {a1,a2} and def1 on P2 with {b1} queue (P1,a1), (P1,a2), (P2,b1).
            for (var presPageIndex = 0; presPageIndex < foundDefinition.PrintDefs.Count; presPageIndex++)
            {
                var printDef = foundDefinition.PrintDefs[presPageIndex];
                if (printDef.Subsets.Count <= 5)
                {
                    var mozList = new List<StarDim>();
                    var listSubsets = new List<StarSubset>();
                    var index = 0;
                    foreach (var subset in printDef.Subsets)
                    {
                        if (subset.Elements == null)
                        {
                            // This ID uses the loop's page index and foundDefinition.Caption. For
                            // instance, the first subset of the third print definition gets
                            // subsetIndex0.pageIndex2 followed by that caption.
                            var itemInfos = new PresItemInfos
                            {
                                SubsetID = $"subsetIndex{index}.pageIndex{presPageIndex}.{foundDefinition.Caption}",
                                ItemSource = PresItemInfos.EItemSource.InternalListField
                            };
                            itemInfos.DimId.ViewId = subset.DimId.ViewId;
                            var starDim = _wcfConnector.CallGetPdfSubsetElements(subset, itemInfos);
                            mozList.Add(starDim);
                        }
                        else
                        {
                            listSubsets.Add(subset);
                        }

                        index++;
                    }

                    // A definition with more than five subsets shows the message, but the loop
                    // goes on, so later definitions are still queued.
                    AddSubsetElementsToPdfQueue(printDef.PresPageName, listSubsets);
                }
                else
                {
                    string message = Localization.ResourceExtensions.GetLocalized("printtoomanysubsets");
                    await _starMainPage.DialogService.ShowContentDialogWithResultAsync(message);
                }
            }
        }

        // Prints whatever was queued with both flags set. This runs even when some definitions
        // were rejected above.
        await PrintPdfQueue(true, true, actionIn);
    }

    /// <summary>
    /// Works through PdfQueue in order. Each entry's page is loaded and activated. Then each of the
    /// entry's elements is selected on every object whose dim MasterId equals the element's
    /// TempSmallDimID, and the canvas is printed after each element. Finally the serial definition
    /// is printed, the starting page is restored and the queue is emptied. Returns true in every
    /// case.
    /// </summary>
    public async Task<bool> PrintPdfQueue(bool showindow, bool serialpdf, ServerAction actionIn)
    {
        var index = 0;
        // Remembered before the loop so the user is returned to this page once printing ends.
        var originalPageName = _starMainPage.ActPage.PageName.Text;
        if (PdfQueue == null)
            PdfQueue = new List<PdfQueue>();
        foreach (var pdfq in PdfQueue)
        {
            // Entries whose page cannot be loaded, and layout pages, are skipped without a print
            // and without advancing index.
            var actualPage = await _starMainPage.GetPageFromNameLoad(pdfq.PageName);
            if (actualPage != null && !actualPage.IsLayoutPage)
            {
                try
                {
                    // The page is activated before elements are applied, so the StarObj instances
                    // enumerated below belong to the shown page.
                    await _SetPageAsync(actualPage.PageName.Text);
                    foreach (var element in pdfq.StarElements)
                    {
                        foreach (StarObj starObj in actualPage)
                        {
                            var itemsObj = starObj.ItemsObj as ItemsObj;
                            // Matching compares the object's dim MasterId with TempSmallDimID. An
                            // element without TempSmallDimID changes nothing but is still followed
                            // by a print.
                            if (itemsObj?.StarDim != null &&
                                element.TempSmallDimID != null &&
                                itemsObj.StarDim.DimId.MasterId == element.TempSmallDimID)
                            {
                                (starObj.ItemsObj as ItemsObj).Text = element.Caption;
                                starObj.ItemsObj.SelectedElement = element;

                                FrameworkElement control= starObj.SilverlightControlOriginalFe;
                                // Raises the object's selection handling directly. It passes the
                                // original framework element as sender, an empty list as the old
                                // value and a one-element list holding the element as the new
                                // value.
                                starObj.SelectionChanged(control,
                                    new RoutedPropertyChangedEventArgs<object>(
                                        new List<object>() { }, new List<object> { element }));
                            }
                        }
                        // A print follows each element, not each entry. An entry (a1,b1) thus
                        // yields two prints: the first with a1 applied, the second with both
                        // applied. index counts prints across the whole queue, starting at 1.
                        index++;
                        // Waits 500 ms before every print. Forty elements across the queue add 20
                        // seconds in total.
                        await Task.Delay(500);
                        await _starMainPage.ControlsVisualPrinter.PrintSerialPage(_starMainPage.Canvas, pdfq.PageName, index);
                    }
                }
                catch (Exception ex)
                {
                    // An exception ends the remaining elements of this entry only. After the
                    // message, the loop continues with the next queue entry.
                    var message = Localization.ResourceExtensions.GetLocalized("Fehler beim Aufbereiten: " + ex.Message);
                    await _starMainPage.DialogService.ShowContentDialogWithResultAsync(message);
                }
            }
        }

        // Errors in the final print or in the page restore are only written to debug output. The
        // finally block still empties the queue, so the next run starts from an empty list.
        try
        {
            // Receives the action that started the run. On the dialog fallback path this is an
            // empty ServerAction.
            await _starMainPage.ControlsVisualPrinter.PrintSerialDefinition(actionIn, null);
            await _SetPageAsync(originalPageName);
        }
        catch (Exception ex)
        {
            GeneralControlsHelper.WriteToDebug(ex, 456, "PrintPdfQueue");
        }
        finally
        {
            PdfQueue.Clear();
        }

        return true;
    }

    #endregion

    #region communication with ViewDesigners

    /// <summary>
    /// Sends the selected slicer element to every Lanravan object and every data field on the active
    /// page, in page order. Always returns true.
    /// </summary>
    public async Task<bool> SetSlicerElementForAllLanravanObjects(object pmSender, ItemsObj pmSourceobj,
        StarElement pmElementinfo, string pmSelection,
        bool pmDothread, bool pmResetBusy)
    {
        Logger.LogDebug($@"START SetSlicerElementForAllLanravanObjects");
        bool ok = true;
        int totalLanravanActions = 0;
        _starMainPage.SetBusyIndicator("SetSlicerElementForAllLanravanObjects", true);
        // Objects are counted first so the last Lanravan object can be recognised. Only that
        // object's call gets resetbusy true, so the busy indicator is cleared once at the end.
        foreach (var auxGraphControl in _starMainPage.ActPage.PresPage.PageObjects)
        {
            if (auxGraphControl is LanravanObjBaseObj)
            totalLanravanActions++;
        }
        int actionCounter = 0;
        // Only LanravanObjBaseObj instances advance actionCounter. With three of them on a page,
        // they receive resetbusy false, false, true, whatever data fields sit between them.
        for (int index = 0; index < _starMainPage.ActPage.PresPage.PageObjects.Count; index++)
        {
            PresBaseObj item = _starMainPage.ActPage.PresPage.PageObjects[index];
            var tempObjects = item as LanravanObjBaseObj;
            if(tempObjects != null)
            {
                actionCounter += 1;
                Logger.LogDebug($@"SetSlicerElementForAllLanravanObjects -> ChangeSlicerElement destobj='{tempObjects.Name}' sourceobj='{pmSourceobj?.Name}' element='{pmElementinfo?.Caption}'");
                // Each call is awaited, so targets are handled strictly one after another in page
                // order.
                await ChangeSlicerElement(pmSender, pmSourceobj, tempObjects, pmElementinfo, pmDothread, actionCounter >= totalLanravanActions);
                Logger.LogDebug($@"SetSlicerElementForAllLanravanObjects <- ChangeSlicerElement");
            }
            else if (item.ObjectType == PresBaseObj.EObjectType.DataField)
            {
                var tempObjects2 = item as DataFieldBaseObj;
                // Data fields whose data cell sets IgnoreSetSlicerForAllActions are skipped. An
                // object typed DataField that is not a DataFieldBaseObj casts to null and is
                // skipped as well.
                if(tempObjects2 != null && !tempObjects2.StarDataCell.IgnoreSetSlicerForAllActions)
                {
                    // Data fields receive the caller's resetbusy unchanged, unlike Lanravan
                    // objects.
                    await ChangeSlicerElementForDataField(pmSender, pmSourceobj, tempObjects2, pmElementinfo, pmDothread, pmResetBusy);   
                }
            }
        }
        PresHelper.WriteToDebug(actionCounter, 529, "SetSlicerElementForAllLanravanObjects");
        Logger.LogDebug($@"END SetSlicerElementForAllLanravanObjects");
        return ok;
    }

    /// <summary>
    /// Routes a slicer change for one target. Lanravan objects and data fields take different paths;
    /// other object types are ignored.
    /// </summary>
    public async Task ChangeSlicerElementAction(object sender, PresBaseObj targetObject,ItemsObj itemsobj, StarElement elementinfo, bool dothread,
        bool resetbusy)
    {
        // Lanravan objects are recognised by type, data fields by ObjectType. A DataField-typed
        // object that is not a DataFieldBaseObj arrives as null in
        // ChangeSlicerElementForDataField, which then only clears busy when resetbusy is set.
        if (targetObject != null)
        {
            var targetObject1 = targetObject as LanravanObjBaseObj;
            var targetObject2 = targetObject as DataFieldBaseObj;
            if (targetObject1 != null)
                await ChangeSlicerElement(sender, itemsobj, targetObject1, elementinfo, dothread, resetbusy);
            else if (targetObject.ObjectType == PresBaseObj.EObjectType.DataField)
                await ChangeSlicerElementForDataField(sender, itemsobj, targetObject2, elementinfo, dothread, resetbusy);
        }
    }

    /// <summary>
    /// Applies one slicer element to one Lanravan object through a MsChangeSlicerElement server
    /// action. If the source, element or target is missing, it only clears the busy state when
    /// resetbusy is set.
    /// </summary>
    private async Task ChangeSlicerElement(object pmSender, ItemsObj pmSourceObj,
        LanravanObjBaseObj pmTargetObj, StarElement pmStarElementIn, bool dothread, bool resetbusy)
    {
        if (pmSourceObj != null && pmStarElementIn != null && pmTargetObj != null)
        {
            // A source fed from a global list field is rejected. The dialog appears only when at
            // least one of the four warning or error flags is on. Otherwise the change is dropped
            // silently, and in neither case is busy cleared.
            if (pmSourceObj.ItemInfos != null &&
                    pmSourceObj.ItemInfos.ItemSource == PresItemInfos.EItemSource.GlobalListField)
            {
                if (_starMainPage.StarSettings.ShowOrigWarnings ||
                    _starMainPage.StarSettings.ShowOrigErrors ||
                    _configModel.ShowWarnings||
                    _configModel.ShowErrors
                    )
                {
                    await _starMainPage.DialogService.ShowDialogWithResultAsync(new DialogPar
                    {
                        Content = "Object: " + pmSourceObj.Name + " - " + Localization.ResourceExtensions.GetLocalized("WrongSlicerActionItemInfosManual"),
                        Title = "LANRAVAN.starlight+",
                        DialogType = DialogType.OkButton,
                        CanMaximize = false,
                        CanResize = false
                    });
                }
            }
            else
            {
                DimId dimIdTemp = null;
                // The element is recorded for the source's dim before any ID checks or server
                // call. Without a StarDim, dimIdTemp stays null and the action is sent with a null
                // DimId.
                if (pmSourceObj.StarDim != null)
                {
                    dimIdTemp = pmSourceObj.StarDim.DimId;
                    _starMainPage.SetActualElement(pmSourceObj.StarDim, pmStarElementIn);
                }

                if (dimIdTemp != null)
                {
                    // A missing MasterId is taken from the element ID's first dot-separated part,
                    // so ID "Region.North" gives "Region". An ID without a dot leaves it empty.
                    // The write goes into the source dim's own DimId, so the filled value persists
                    // for later calls.
                    if (string.IsNullOrEmpty(dimIdTemp.MasterId))
                    {
                        var splits = pmStarElementIn.ID.Split('.');
                        if (splits.Length > 1)
                        {
                            dimIdTemp.MasterId = splits[0];
                        }
                    }

                    // Still empty: an error is shown and the method stops. No action is sent and
                    // busy is not cleared.
                    if (string.IsNullOrEmpty(dimIdTemp.MasterId))
                    {
                        await _starMainPage.DialogService.ShowContentDialogWithResultAsync(Localization.ResourceExtensions.GetLocalized("Fehlerhafte Dimensions-ID in ChangeSlicerElement"));
                        return;
                    }
                }

                // The target must be registered in StarObjectInfoList and wrap a WPF Control;
                // otherwise nothing is sent.
                if (StarMainPage.StarObjectInfoList.ContainsKey(pmTargetObj.Uid))
                {
                    if (StarMainPage.StarObjectInfoList[pmTargetObj.Uid] is StarObj starObj && starObj.SilverlightControlWrappedFe is Control)
                    {
                        Logger.LogDebug($@"ChangeSlicerElement -> GetAllPowerResultByServerActionAsync");
                        var action = new ServerAction();
                        // The action carries the dim, the element, its caption and the target's
                        // session UID. It is executed against the source's IStarObj, with the
                        // target identified by name.
                        action.ActionType = EActionType.MsChangeSlicerElement;
                        action.DimId = dimIdTemp;
                        action.Element = pmStarElementIn;
                        if (pmStarElementIn != null)
                        {
                            action.StringParam1 = pmStarElementIn.Caption;
                            action.ObjectUid = pmTargetObj.SessionObjectUid;
                            IStarObj clInVar = StarMainPage.StarObjectInfoList[pmSourceObj.Uid];

                            // Excel targets get no server action from this method.
                            if (!(pmTargetObj is ExcelBaseObj))
                            {
                                // When the adhoc view was launched from runtime, the busy
                                // indicator is switched on again before the action is issued.
                                if (NavigationTemporaryHelper.WasAdhocLaunchedFromRuntime)
                                {
                                    _starMainPage.SetBusyIndicator("ChangeSlicerElement", true);
                                }
                                // The call is not awaited here. dothread and resetbusy pass
                                // through unchanged, so busy clearing on this path depends on
                                // ExecuteServerAction.
                                _starMainPage.BuildActions.ExecuteServerAction(clInVar, action, pmSender, pmTargetObj.Name,
                                    dothread, resetbusy);
                            }
                        }
                    }
                }
            }
        }
        else if (resetbusy)
        {
            _starMainPage.ClearBusy1("Setslicerelement3");
        }
    }

    /// <summary>
    /// Applies a slicer element to a data field by recording it in the data cell's
    /// ChangeSlicerElementIds and then rebuilding the field. No server slicer action is sent.
    /// MasterId is filled in the same way as for Lanravan objects.
    /// </summary>
    private async Task ChangeSlicerElementForDataField(object pmSender, ItemsObj pmSourceObj,
        DataFieldBaseObj pmDataFieldBaseObj, StarElement pmStarElementIn, bool dothread, bool resetbusy)
    {
        if (pmSourceObj != null && pmStarElementIn != null && pmDataFieldBaseObj != null)
        {
            if (pmSourceObj.ItemInfos != null &&
                    pmSourceObj.ItemInfos.ItemSource == PresItemInfos.EItemSource.GlobalListField)
            {
                if (_starMainPage.StarSettings.ShowOrigWarnings ||
                    _starMainPage.StarSettings.ShowOrigErrors || 
                    _configModel.ShowWarnings||
                    _configModel.ShowErrors)
                {
                    await _starMainPage.DialogService.ShowDialogWithResultAsync(new DialogPar
                    {
                        Content = "Object: " + pmSourceObj.Name + " - " + Localization.ResourceExtensions.GetLocalized("WrongSlicerActionItemInfosManual"),
                        Title = "LANRAVAN.starlight+",
                        DialogType = DialogType.OkButton,
                        CanMaximize = false,
                        CanResize = false
                    });
                }
            }
            else
            {
                DimId dimIdTemp = null;
                // Unlike ChangeSlicerElement, SetActualElement is not called for data fields.
                if (pmSourceObj.StarDim != null)
                {
                    dimIdTemp = pmSourceObj.StarDim.DimId;
                }

                if (dimIdTemp != null)
                {
                    if (string.IsNullOrEmpty(dimIdTemp.MasterId))
                    {
                        var splits = pmStarElementIn.ID.Split('.');
                        if (splits.Length > 1)
                        {
                            dimIdTemp.MasterId = splits[0];
                        }
                    }

                    if (string.IsNullOrEmpty(dimIdTemp.MasterId))
                    {
                        await _starMainPage.DialogService.ShowContentDialogWithResultAsync(Localization.ResourceExtensions.GetLocalized("Fehlerhafte Dimensions-ID in ChangeSlicerElementForDataField"));
                        return;
                    }
                }

                if (StarMainPage.StarObjectInfoList.ContainsKey(pmDataFieldBaseObj.Uid))
                {
                    if (StarMainPage.StarObjectInfoList[pmDataFieldBaseObj.Uid] is StarObj starObj &&
                        starObj.SilverlightControlWrappedFe is Control)
                    {
                        // The element's Dim is required because its DimId keys the entry stored on
                        // the data cell.
                        if (pmStarElementIn?.Dim != null)
                        {
                            IStarObj clInVar = StarMainPage.StarObjectInfoList[pmDataFieldBaseObj.Uid];
                            if (clInVar != null)
                            {
                                clInVar.GetSilverlightControlOriginalFe();
                                var eIds = new ElementId();
                                eIds.DimId = pmStarElementIn.Dim.DimId;
                                eIds.ID = pmStarElementIn.ID;
                                // Replacing instead of appending keeps one entry per dim, matched
                                // on MasterId and ViewId. Selecting "North" and then "South" in
                                // the same dim removes North's entry and appends South's, so the
                                // newest choice sits last in the list.
                                if (clInVar.PresObj.StarDataCell.ChangeSlicerElementIds == null)
                                {
                                    clInVar.PresObj.StarDataCell.ChangeSlicerElementIds = new List<ElementId>();
                                    clInVar.PresObj.StarDataCell.ChangeSlicerElementIds.Add(eIds);
                                }
                                else
                                {
                                    var index = clInVar.PresObj.StarDataCell.ChangeSlicerElementIds.FindIndex(eIds =>
                                            eIds.DimId.MasterId == pmStarElementIn.Dim.DimId.MasterId
                                            && eIds.DimId.ViewId ==
                                            pmStarElementIn.Dim.DimId
                                                .ViewId); //we delete the old entry and create a new one
                                    if (index >= 0)
                                        clInVar.PresObj.StarDataCell.ChangeSlicerElementIds
                                            .RemoveAt(index); //delete old element
                                    clInVar.PresObj.StarDataCell.ChangeSlicerElementIds.Add(eIds);
                                }

                                // The data field is rebuilt from the updated list. The call is
                                // awaited, so the next target in the caller's loop starts only
                                // after it completes.
                                await _starMainPage.BuilderOfObjects.UpdateDataFieldAsync(clInVar);
                            }
                        }
                    }
                }
            }
        }
        else if (resetbusy)
        {
            _starMainPage.ClearBusy1("Setslicerelement3");
        }
    }

    /// <summary>
    /// Appends one entry per combination of subset elements and page name, in nested-loop order
    /// with pages innermost. Element i in each entry comes from subset i. Example: {a1,a2} and {b1}
    /// with pages P1 and P2 give (a1,b1,P1), (a1,b1,P2), (a2,b1,P1), (a2,b1,P2).
    /// </summary>
    private void AddSubsetElementsToPdfQueue(List<string> presPageNames, List<StarSubset> starSubsets)
    {
        if (PdfQueue == null)
            PdfQueue = new List<PdfQueue>();
        // Only counts from one to five have a branch. Zero subsets or more than five add nothing,
        // and an empty Elements list in any subset yields no combinations at all.
        if (starSubsets.Count == 1)
        {
            if (starSubsets[0].Elements != null)
            {
                foreach (var element in starSubsets[0].Elements)
                foreach (var presPageName in presPageNames)
                {
                    var pdfqueue = new PdfQueue()
                    {
                        PageName = presPageName,
                        StarElements = new List<StarElement>() { element }
                    };
                    PdfQueue.Add(pdfqueue);
                }
            }
        }
        else if (starSubsets.Count == 2)
        {
            // If either subset lacks elements, the whole branch is skipped; the other subset is
            // not used alone.
            if (starSubsets[0].Elements != null &&
                starSubsets[1].Elements != null)
            {
                foreach (var element1 in starSubsets[0].Elements)
                foreach (var element2 in starSubsets[1].Elements)
                foreach (var presPageName in presPageNames)
                {
                    var pdfqueue = new PdfQueue { PageName = presPageName };
                    pdfqueue.StarElements = new List<StarElement>() { element1, element2 };
                    PdfQueue.Add(pdfqueue);
                }
            }
        }
        else if (starSubsets.Count == 3)
        {
            if (starSubsets[0].Elements != null &&
                starSubsets[1].Elements != null &&
                starSubsets[2].Elements != null)
            {
                foreach (var element1 in starSubsets[0].Elements)
                foreach (var element2 in starSubsets[1].Elements)
                foreach (var element3 in starSubsets[2].Elements)
                foreach (var presPageName in presPageNames)
                {
                    var pdfqueue = new PdfQueue { PageName = presPageName };
                    pdfqueue.StarElements = new List<StarElement>() { element1, element2, element3 };
                    PdfQueue.Add(pdfqueue);
                }
            }
        }
        else if (starSubsets.Count == 4)
        {
            if (starSubsets[0].Elements != null &&
                starSubsets[1].Elements != null &&
                starSubsets[2].Elements != null &&
                starSubsets[3].Elements != null)
            {
                foreach (var element1 in starSubsets[0].Elements)
                foreach (var element2 in starSubsets[1].Elements)
                foreach (var element3 in starSubsets[2].Elements)
                foreach (var element4 in starSubsets[3].Elements)
                foreach (var presPageName in presPageNames)
                {
                    var pdfqueue = new PdfQueue { PageName = presPageName };
                    pdfqueue.StarElements =
                        new List<StarElement>() { element1, element2, element3, element4 };
                    PdfQueue.Add(pdfqueue);
                }
            }
        }
        else if (starSubsets.Count == 5)
        {
            if (starSubsets[0].Elements != null &&
                starSubsets[1].Elements != null &&
                starSubsets[2].Elements != null &&
                starSubsets[3].Elements != null &&
                starSubsets[4].Elements != null)
            {
                foreach (var element1 in starSubsets[0].Elements)
                foreach (var element2 in starSubsets[1].Elements)
                foreach (var element3 in starSubsets[2].Elements)
                foreach (var element4 in starSubsets[3].Elements)
                foreach (var element5 in starSubsets[4].Elements)
                foreach (var presPageName in presPageNames)
                {
                    var pdfqueue = new PdfQueue { PageName = presPageName };
                    pdfqueue.StarElements = new List<StarElement>()
                        {
                            element1, element2, element3, element4, element5
                        };
                    PdfQueue.Add(pdfqueue);
                }
            }
        }
    }

    /// <summary>
    /// Single-page variant of the product above: one entry per element combination, all sharing
    /// presPageName. The entry count is the product of the subset sizes, so {a1,a2} and {b1,b2,b3}
    /// give 6 entries starting (a1,b1), (a1,b2). Five subsets of 10 elements give 100000 entries,
    /// each printed later.
    /// </summary>
    private void AddSubsetElementsToPdfQueue(string presPageName, List<StarSubset> starSubsets)
    {
        if (PdfQueue == null)
            PdfQueue = new List<PdfQueue>();
        if (starSubsets.Count == 1)
        {
            if (starSubsets[0].Elements != null)
            {
                foreach (var element in starSubsets[0].Elements)
                {
                    var pdfqueue = new PdfQueue
                    {
                        PageName = presPageName,
                        StarElements = new List<StarElement>() { element }
                    };
                    PdfQueue.Add(pdfqueue);
                }
            }
        }
        else if (starSubsets.Count == 2)
        {
            if (starSubsets[0].Elements != null &&
                starSubsets[1].Elements != null)
            {
                foreach (var element1 in starSubsets[0].Elements)
                foreach (var element2 in starSubsets[1].Elements)
                {
                    var pdfqueue = new PdfQueue { PageName = presPageName };
                    pdfqueue.StarElements = new List<StarElement>() { element1, element2 };
                    PdfQueue.Add(pdfqueue);
                }
            }
        }
        else if (starSubsets.Count == 3)
        {
            if (starSubsets[0].Elements != null &&
                starSubsets[1].Elements != null &&
                starSubsets[2].Elements != null)
            {
                foreach (var element1 in starSubsets[0].Elements)
                foreach (var element2 in starSubsets[1].Elements)
                foreach (var element3 in starSubsets[2].Elements)
                {
                    var pdfqueue = new PdfQueue { PageName = presPageName };
                    pdfqueue.StarElements = new List<StarElement>() { element1, element2, element3 };
                    PdfQueue.Add(pdfqueue);
                }
            }
        }
        else if (starSubsets.Count == 4)
        {
            if (starSubsets[0].Elements != null &&
                starSubsets[1].Elements != null &&
                starSubsets[2].Elements != null &&
                starSubsets[3].Elements != null)
            {
                foreach (var element1 in starSubsets[0].Elements)
                foreach (var element2 in starSubsets[1].Elements)
                foreach (var element3 in starSubsets[2].Elements)
                foreach (var element4 in starSubsets[3].Elements)
                {
                    var pdfqueue = new PdfQueue { PageName = presPageName };
                    pdfqueue.StarElements =
                        new List<StarElement>() { element1, element2, element3, element4 };
                    PdfQueue.Add(pdfqueue);
                }
            }
        }
        else if (starSubsets.Count == 5)
        {
            if (starSubsets[0].Elements != null &&
                starSubsets[1].Elements != null &&
                starSubsets[2].Elements != null &&
                starSubsets[3].Elements != null &&
                starSubsets[4].Elements != null)
            {
                foreach (var element1 in starSubsets[0].Elements)
                foreach (var element2 in starSubsets[1].Elements)
                foreach (var element3 in starSubsets[2].Elements)
                foreach (var element4 in starSubsets[3].Elements)
                foreach (var element5 in starSubsets[4].Elements)
                {
                    var pdfqueue = new PdfQueue { PageName = presPageName };
                    pdfqueue.StarElements = new List<StarElement>()
                        {
                            element1, element2, element3, element4, element5
                        };
                    PdfQueue.Add(pdfqueue);
                }
            }
        }
    }

    internal async Task ExecuteSerialPrintingAction()
    {
        
        // Opens the serial-print setup dialog at 1000 by 720. Before that, the server definitions
        // are loaded onto the page, and the dialog receives the page, connector, dialog service,
        // closing delegate and the metadata dims.
        var serialPrintingDialog =
            PresentationInstances.Container.Resolve<SetupSerialPrintPdfViewModel>();
        int width = 1000, height = 720;
        _starMainPage.StarPresentationPagePrintDefinitions = await _wcfConnector.GetPdfSerialDefinitionsAsync();
        serialPrintingDialog.GetInformationFromStarMainProject(_starMainPage, _wcfConnector);
        serialPrintingDialog.SetDialogService(_starMainPage.DialogService);
        serialPrintingDialog.SetClosingDelegate(new ClosingDialogDelegate(_starMainPage.ClosingUserControl));
        //setting the Dims available for printing
        serialPrintingDialog.SetDims(_starMainPage.MetaData.Dims);
        await _starMainPage.DialogService.ShowContentDialogWithResultAsync<ISetupSerialPrintPdf>(
            serialPrintingDialog,
            Localization.ResourceExtensions.GetLocalized("AcceptChanges"),
            Localization.ResourceExtensions.GetLocalized("cancel"),
            width, height,
            async () =>
            {
                // In the callback handed to the dialog, a Dirty view model prompts a Yes/No
                // question. Only an Ok result saves, through SaveData(false); otherwise the edits
                // are not saved.
                if (serialPrintingDialog.Dirty)
                {
                    if (await _starMainPage.DialogService.ShowContentDialogWithResultAsync(
                            "There is unsaved data in serial printing dialog. Do you want to save it?", "Saving data",
                            "Yes","No", 500,300) == DialogResult.Ok)
                        await serialPrintingDialog.SaveData(false);
                }
            });
    }
    internal async Task ExecuteSetLanguage(ServerAction actionIn)
    {
        var langfound = false;
        // Only the language at ProjectGloableSettings.LanguageIndex is accepted, compared
        // case-insensitively; other entries of LoginLanguages get the not-available message.
        // Example: list [DE, EN] with index 1 accepts "en" and rejects "de".
        if (_starMainPage.StarSettings.LoginLanguages.Count > 0)
        {
            if (actionIn.Parameter.ToUpper() ==
                _starMainPage.StarSettings.LoginLanguages[ProjectGloableSettings.LanguageIndex]
                    .ToUpper()) //check for available language
            {
                try
                {
                    // The page is reset only if SetUiLanguage reports success. An exception leaves
                    // langfound false, so nothing is reset and the error goes to debug output
                    // only.
                    langfound = await _starMainPage.SetUiLanguage(actionIn.Parameter);
                }
                catch (Exception ex)
                {
                    GeneralControlsHelper.WriteToDebug(ex, 1043, "ExecuteSetLanguage");
                }
                finally
                {
                    if (langfound)
                    {
                        await _starMainPage.ContextMenuHandler.ResetPage(true);
                    }
                }
            }
            else
            {

                // The dialog call is not awaited, so the method returns while the message is still
                // open.
                _starMainPage.DialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content =
                        "Language '" + actionIn.Parameter + "' not available.", 
                        DialogType = DialogType.OkButton,
                        DialogIcon = DialogIcon.Info,
                        CanMaximize = false,
                        CanResize = false
                    
                });

            }
        }
        else
        {
            _starMainPage.DialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = "There is no language version available.", 
                DialogType = DialogType.OkButton,
                DialogIcon = DialogIcon.Info,
                CanMaximize = false,
                CanResize = false
            });
        }
    }


    #endregion

    #region Oper actions

    /// <summary>
    /// Executes the action of changing the Period option of any visible Lanravan object
    /// </summary>
    internal async Task SetPeriodOption(object pmSender, ServerAction pmAction)
    {
        // The target is looked up by name on the active page; an unknown name does nothing.
        PresBaseObj targetObject = _starMainPage.GetObjByName(_starMainPage.ActPage, pmAction.TargetName);
        if (targetObject != null)
        {
            var starObj =
                StarMainPage.StarObjectInfoList[
                        targetObject.Uid] as
                    StarObj;
            if (starObj?.SilverlightControlWrappedFe is Control)
            {
                // Graph views are checked first, so an object that is both a graph and a table
                // view is treated as a graph.
                var tvc = GetTableViewControl(starObj);
                var gvc = GetGraphViewControl(starObj);
                if (gvc != null)
                {
                    StarAnalysisOptions analysisOptions =
                        gvc.ActualAllPowerResult.TempDataSource
                            .AnalysisOptions;
                    // Picks the period option whose first name matches the action parameter. With
                    // no match, PeriodOption keeps its previous value, but the recalculation below
                    // is still requested.
                    foreach (var item in Enum.GetValues(typeof(StarAnalysisOptions.EPLanravanPeriodOption)))
                    {
                        if (CalvoVia.Functions.EnumUtils.FirstName((Enum)item)
                                ?.Equals(pmAction.Parameter) == true)
                        {
                            analysisOptions.PeriodOption = (StarAnalysisOptions.EPLanravanPeriodOption)item;
                            break;
                        }
                    }

                    // Writes the options back onto the current result and asks the server for a
                    // PCanvasChart recalculation of it. A null result leaves the view unchanged.
                    gvc.ActualAllPowerResult.TempDataSource.AnalysisOptions = analysisOptions;
                    var serverActionOut =
                        ServerActionHelper.CreateRecalcServerAction(gvc.ActualAllPowerResult,
                            RecalcStarAllPower.ERecalcStarAllPower.PCanvasChart);
                    AllPowerResult result = await _wcfConnector.GetAllPowerResultByServerActionAsync(serverActionOut);
                    if (result != null)
                    {
                        // A session timeout combined with unsaved document changes warns the user
                        // and keeps the old view. Any other non-null result, including a timeout
                        // without unsaved changes, is merged with the current presentation
                        // definitions and shown.
                        if (result.ServerResult == EServerResult.SessionTimeoutError &&
                            gvc.GetDocumentView()?.UnsavedChanges == true)
                        {
                            string message = Localization.ResourceExtensions.GetLocalized("SessionTimeoutProjectMsg");
                            await _starMainPage.DialogService.ShowInfoDialogAsync(message,
                                Localization.ResourceExtensions.GetLocalized("OK"),
                                Localization.ResourceExtensions.GetLocalized("SessionTimeout"));
                        }
                        else
                        {
                            result = QueryHelperStaticMethods.PreservePresDefs(gvc.ActualAllPowerResult, result);
                            await gvc.Update(result);
                        }
                    }
                }
                else if (tvc != null)
                {
                    StarAnalysisOptions analysisOptions =
                        tvc.ActualAllPowerResult.TempDataSource
                            .AnalysisOptions;
                    foreach (var item in Enum.GetValues(typeof(StarAnalysisOptions.EPLanravanPeriodOption)))
                    {
                        if (CalvoVia.Functions.EnumUtils.FirstName((Enum)item)
                                ?.Equals(pmAction.Parameter) == true)
                        {
                            analysisOptions.PeriodOption = (StarAnalysisOptions.EPLanravanPeriodOption)item;
                            break;
                        }
                    }

                    tvc.ActualAllPowerResult.TempDataSource.AnalysisOptions = analysisOptions;
                    var serverActionOut =
                        ServerActionHelper.CreateRecalcServerAction(tvc.ActualAllPowerResult,
                            RecalcStarAllPower.ERecalcStarAllPower
                                .PCanvasChart);
                    AllPowerResult result =
                        await _starMainPage.WcfConnector.GetAllPowerResultByServerActionAsync(
                            serverActionOut);
                    // Table views have no timeout check: every non-null result is merged and
                    // applied.
                    if (result != null)
                    {
                        result = QueryHelperStaticMethods.PreservePresDefs(tvc.ActualAllPowerResult, result);
                        await tvc.Update(result);
                    }
                }
                else
                {
                    // Other view types are only logged, and a message naming the object is shown.
                    Logger.Log("SetPeriodOption action is not complete yet." + "[" + starObj?.LanravanObj?.Name + "]");
                    await _starMainPage.DialogService.ShowContentDialogWithResultAsync(
                        Localization.ResourceExtensions.GetLocalized("SetPeriodOption action is not complete yet." +
                                                                     "[" + starObj?.LanravanObj?.Name + "]"));
                }
            }
        }
    }
    #endregion

    #region Set Action Object Visibility

    internal void SetPrintable(bool isprintable, string targetobjname)
    {
        // An unknown name leaves everything unchanged.
        var targetobj = _starMainPage.GetObjectByName(targetobjname);
        if (targetobj != null)
        {
            targetobj.Printable = isprintable;
        }
    }

    internal void SetVisible(bool isvisible, string targetobjname, StarObj starObj)
    {
        // Changes the first object with this name that has a framework element, then stops.
        // Same-named objects without one are passed over.
        foreach (PresBaseObj item in _starMainPage.ActPage.PresPage.PageObjects)
        {
            if (item.Name == targetobjname)
            {
                var tempObject =
                        StarMainPage.StarObjectInfoList[
                            item.Uid]
                    .GetSilverlightControlOriginalFe() as FrameworkElement;
                if (tempObject != null)
                {
                    if (isvisible)
                    {
                        // visibilityDiff is true when the element was already Visible before this
                        // call; it is passed on to CheckVisibility.
                        var visibilityDiff = tempObject.Visibility == Visibility.Visible;
                        item.Visible = true;
                        tempObject.Visibility = Visibility.Visible;
                        // A Grid wrapper also has its first child shown, in case that child was
                        // hidden on its own.
                        if (tempObject is Grid grid && grid.Children.Count > 0)
                        {
                            grid.Children[0].Visibility = Visibility.Visible;
                        }
                        // starObj is the caller's object, not the one looked up for the target,
                        // and it must be non-null on this path.
                        starObj.CheckVisibility(item, true,visibilityDiff);
                    }
                    else
                    {
                        // Hiding is queued on the dispatcher, while showing happens at once. The
                        // hit-test change is queued after it, so it runs after the queued hide.
                        _starMainPage.Dispatcher.BeginInvoke(() =>
                        {
                            item.Visible = false;
                            tempObject.Visibility = Visibility.Collapsed;
                        });
                    }

                    _starMainPage.Dispatcher.BeginInvoke(() => { tempObject.IsHitTestVisible = isvisible; });
                    break;
                }
            }
        }
    }

    #endregion

    #region Script execution

    /// <summary>
    /// just for MSDatainputScripttesting
    /// </summary>
    public async Task ExecuteVisualBasicScripts(ServerAction actionIn, StarObj starObj)
    {
        await _starMainPage.BuildScripts.ExecuteObjectScript(starObj, actionIn);
    }

    #endregion

    #region Screenshot and saving screenshot

    public async Task ScreenshotToPdf(ServerAction actionIn)
    {
        // A Parameter of "true" or "false", in any case, chooses the third PrintPage flag: false
        // for TRUE, true for FALSE. Any other value prints nothing, and a null Parameter throws at
        // ToUpper.
        if (actionIn.Parameter.ToUpper().Equals("TRUE"))
            await ControlsVisualPrinter.PrintPage(actionIn, false, false, true);
        else if (actionIn.Parameter.ToUpper().Equals("FALSE"))
            await ControlsVisualPrinter.PrintPage(actionIn, false, true, true);
    }

    public async Task ScreenshotToPdfWithSaveDialog(string filename)
    {
        var dialog = new SaveFileDialog();
        dialog.DefaultExt = "pdf";
        dialog.Filter = "PDF (*.pdf)|*.pdf";
        // ShowDialog returns a nullable bool; cancelling gives false or null and nothing is saved.
        // The chosen path, the given filename and the active page name are passed separately.
        if (dialog.ShowDialog().GetValueOrDefault())
        {
            var saveLocation = dialog.FileName;
            await ControlsVisualPrinter.SavePdfToFile(_starMainPage.Canvas, saveLocation, filename, _starMainPage.ActPage.PageName.Text);
        }
    }
    #endregion

    #region

    /// <summary>
    /// Sends a "children of the selected element" action to each Lanravan object whose first column
    /// subset (colIn true) or first row subset has the same dimension view as the element. Objects
    /// using ultimate columns or rows are excluded and their children flag is reset. Always returns
    /// true.
    /// </summary>
    public bool SetChildrenForAllLanravanObjects(object sender, ItemsObj sourceobj, StarElement elementinfo,
        string selection, bool dothread, bool resetbusy, bool colIn, IStarObj starObj)
    {
        foreach (var item in _starMainPage.ActPage.PresPage.PageObjects)
        {
            if (item is LanravanObjBaseObj)
            {
                var graphObject = StarMainPage.StarObjectInfoList[item.Uid] as StarObj;
                // Objects that fail DatasetAndDataSourceOk are skipped entirely.
                if (StarNavigationUtilities.DatasetAndDataSourceOk(graphObject))
                {
                    var isCurrentMediator = false;

                    //we check if it is a child of the element
                    if (graphObject.LanravanObj.AllPowerData.StarDataset.Cols != null)
                    {
                        if (colIn)
                        {
                            // Only the first subset on the chosen axis is compared, by view, with
                            // the element's DimId. A null elementinfo leaves isCurrentMediator
                            // false.
                            if (graphObject.LanravanObj.DataSource.ColSubsets.Subsets[0].Dim != null)
                            {
                                if (elementinfo != null)
                                {
                                    isCurrentMediator = graphObject.LanravanObj.DataSource.ColSubsets.Subsets[0].Dim.DimId
                                        .ViewEquals(elementinfo.Dim.DimId);
                                    
                                }

                                // The children flag is set for every object that has a dim on the
                                // axis, even when the views differ and no action is sent. Only
                                // ultimate-cols objects get it reset.
                                graphObject.LanravanObj.SetColchildren = true;
                                if (graphObject.LanravanObj.DataSource.UseUltimateCols)
                                {
                                    isCurrentMediator = false;
                                    graphObject.LanravanObj.SetColchildren = false;
                                    Logger.Log("SetChildrenForAllLanravanObjects: Cols: Ultimate is forbidden");
                                    
                                }
                            }
                            else
                            {
                                Logger.Log("SetChildrenForAllLanravanObjects: ColSubsets.Subsets[0].Dim is null");
                            }
                        }
                        else
                        {
                            if (graphObject.LanravanObj.DataSource.RowSubsets.Subsets[0].Dim != null)
                            {
                                if (elementinfo != null)
                                {
                                    isCurrentMediator = graphObject.LanravanObj.DataSource.RowSubsets.Subsets[0].Dim.DimId
                                        .ViewEquals(elementinfo.Dim.DimId);
                                    
                                }

                                graphObject.LanravanObj.SetRowChildren = true;
                                if (graphObject.LanravanObj.DataSource.UseUltimateRows)
                                {
                                    isCurrentMediator = false;
                                    graphObject.LanravanObj.SetRowChildren = false;
                                    Logger.Log("SetChildrenForAllLanravanObjects: Rows: Ultimate is forbidden");
                                    
                                }
                            }
                            else
                            {
                                Logger.Log("SetChildrenForAllLanravanObjects: RowSubsets.Subsets[0].Dim is null");
                            }
                        }
                    }

                    if (isCurrentMediator)
                    {
                        var action = new ServerAction();
                        // A subset source takes its caption from its master dim in the page
                        // metadata; if none is found, DimCaption and StringParam1 stay unset.
                        // Other dims use their own caption.
                        if (sourceobj.StarDim != null)
                        {
                            if (sourceobj.StarDim is StarSubset)
                            {
                                var masterDim =
                                    _starMainPage.MetaData.Dims.GetDimByMasterId(sourceobj.StarDim.DimId);
                                if (masterDim != null)
                                {
                                    action.DimCaption = masterDim.Caption;
                                    action.StringParam1 = masterDim.Caption;
                                }
                            }
                            else
                            {
                                action.DimCaption = sourceobj.StarDim.Caption;
                                action.StringParam1 = sourceobj.StarDim.Caption;
                            }
                        }

                        action.BoolParam2 = true;

                        action.ActionType = EActionType.MsSetChildrenFromFatherViewOraxis;
                        // Axis choice: Columns when colIn is set; otherwise All if the object has
                        // a Table, and Rows if it does not.
                        if (colIn)
                        {
                            action.SetChildrenFromFatherAxes = ChildrenFromFatherAttribute.Axes.Columns;
                        }
                        else if (graphObject.LanravanObj.Table != null)
                        {
                            action.SetChildrenFromFatherAxes = ChildrenFromFatherAttribute.Axes.All;
                        }
                        else
                        {
                            action.SetChildrenFromFatherAxes = ChildrenFromFatherAttribute.Axes.Rows;
                        }

                        action.Item = selection;
                        // One action is issued per matching object. It runs against the caller's
                        // starObj but carries the matching object's name.
                        _starMainPage.BuildActions.ExecuteServerAction(starObj, action,
                            sender, item.Name, dothread, resetbusy);
                    }
                }
            }
        }

        return true;
    }

    #endregion
}
