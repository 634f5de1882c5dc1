/*
 * Runs one interactive page action and reports whether it went ahead. ExecuteInternalAction first
 * drops disabled actions and actions whose sending control's StarObj forbids raising them. It then
 * gathers shared context: the selected element and dimension captions from ItemsObj, the target
 * control written back into actionIn.Target, and the default ExcelHelper path. A switch on
 * ActionType then does one of three things: it works on the UI directly (pages, visibility,
 * printing, favorites, tree nodes, table hit testing), it calls helpers in LanravanActions,
 * ControlsVisualPrinter, ExcelHelper and StarMainPage, or it builds a new ServerAction and passes
 * it to BuildActions.ExecuteServerAction with the caller's dothread and resetbusy flags.
 * SetElementsFromCheckedListbox is one such builder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Web.WebView2.Wpf;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.NativeControls;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.ViewModels;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia;
using CalvoVia.AllPower;
using static CalvoVia.AllPower.StarAnalysisOptions;
using CalvoVia.Controls;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using static CalvoVia.MetaInfos.MetaData;
using CalvoVia.Server;
using Unity;
using Xceed.Wpf.Toolkit;
using ListBoxItem = System.Windows.Controls.ListBoxItem;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;

namespace GalmeVo.WPF.Presentation.MainPage
{
	public partial class StarObj : DependencyObject, IStarObj
	{
		/// <summary>
		/// Returns false when the action is disabled or the sender's StarObj has CanRaiseAction set
		/// to false. It returns the result of SetPageAsync for ContentsFavoritePage and true for
		/// every other case that finishes. Several cases overwrite actionIn.Target or
		/// actionIn.Parameter, so the caller's ServerAction is changed by the call. callAsyncIn is
		/// read only by RecalcPivot. An exception thrown by a handler is rethrown after the catch
		/// block runs.
		/// </summary>
		public async Task<bool> ExecuteInternalAction(object sender, ServerAction actionIn, bool dothread, bool resetbusy = false, bool callAsyncIn = false)
		{
			// Paired with the END entry before the return. A missing END entry means the action
			// threw or returned early.
			Logger.LogDebug($"START StarObj.ExecuteInternalAction Action =  {actionIn.ActionType}");
			// A disabled action returns false before any state is touched, so no target lookup,
			// ExcelHelper preparation or path assignment happens for it.
			if (actionIn.DisableAction)
			{
				return false;
			}

			// The sender is vetoed only when it is a UserControl that implements
			// IStandardLanravanControl and carries a StarObj. Any other sender, including null,
			// goes on to the dispatch.
			if (sender is UserControl { } dc)
			{
				if (dc is IStandardLanravanControl cm)
				{
					if (cm.StarObj is StarObj so)
					{
						// CanRaiseAction is nullable. Only an explicit false blocks the action,
						// and a null value is treated as allowed.
						if (so.CanRaiseAction.HasValue && so?.CanRaiseAction == false)
						{
							return false;
						}
					}
				}
			}

			// tempDim and elemen default to empty strings. SetColAttribute, SetRowAttribute and
			// SetColExtension send them as StringParam1 and Item even when no items object or
			// selection exists.
			var tempDim = "";
			// Stays true unless ContentsFavoritePage replaces it with the page switch result, so
			// most cases report success whatever their handler did.
			bool result = true;
			StarElement? element = null;
			var elemen = "";

			// io is null when ItemsObj is set but is not an ItemsObj instance. In that case
			// element and elemen are still read from ItemsObj, but tempDim stays empty.
			var io = ItemsObj as ItemsObj;
			if (ItemsObj is not null)
			{
				// element keeps the selected StarElement for the slicer and children handlers.
				// elemen keeps only its caption, for the cases that send text.
				element = ItemsObj.SelectedElement;

				if (element is not null)
				{
					elemen = element.Caption;
				}

				if (io?.StarDim is not null)
				{
					// The caption in the metadata dimension found for this id is used first.
					// io.StarDim's own caption is the fallback when the metadata has no such
					// dimension.
					var sd = StarMainPage.MetaData.Dims.GetDimFromIdAndViewId(io.StarDim.DimId);

					if (sd is not null)
					{
						tempDim = sd.Caption;
					}
					else
					{
						tempDim = io.StarDim.Caption;
					}
				}
			}

			// Excel state is prepared for every action, even when the sender is not a
			// StarLightLanravanObj and the data passed is null.
			var allPowerResult = (sender as StarLightLanravanObj)?.AllPowerData;
			// Passing false as the second argument to CreateXlsServerAction is the same for every
			// action type.
			ExcelHelper.CreateXlsServerAction(allPowerResult, false);

			// targetObj stays null when TargetName is blank or names no object. Cases such as
			// PrintObject receive that null unchanged.
			PresBaseObj? targetObj = null;
			if (!string.IsNullOrWhiteSpace(actionIn.TargetName))
			{
				// When the named object is registered in StarObjectInfoList, its original
				// framework element replaces any Target already on the action. Later cases then
				// see a control rather than a name.
				targetObj = GetObjByName(actionIn.TargetName);
				if (targetObj is not null)
				{
					if (StarMainPage.StarObjectInfoList.ContainsKey(targetObj.Uid))
					{
						actionIn.Target = StarMainPage.StarObjectInfoList[targetObj.Uid].GetSilverlightControlOriginalFe();
					}

				}
			}

			// Read only in the catch block, where it decides whether the busy indicator is cleared
			// before the exception is rethrown.
			var busyIndicatorIsActive = false;
			// The spreadsheet export path is refreshed from the user settings before each
			// dispatch, so a settings change takes effect on the next action.
			ExcelHelper.DefaultExcelPath = StarMainPage.StarSettings.UserSettings.ExcelPath;
			try
			{
				switch (actionIn.ActionType)
				{
					case EActionType.None:
						break;

					case EActionType.PrevPage:
						await LanravanActions.SetPage(actionIn);
						break;

					case EActionType.GoToPreviousPage:
						await LanravanActions.ExecuteGoToPreviousPage();
						break;

					case EActionType.GoToNextPage:
						await LanravanActions.ExecuteoToNextPage();
						break;

					case EActionType.Show:
						// SetVisible resolves TargetName itself and receives this StarObj as
						// context. It does not use the targetObj resolved above.
						LanravanActions.SetVisible(true, actionIn.TargetName, this);
						break;

					case EActionType.Hide:
						LanravanActions.SetVisible(false, actionIn.TargetName, this);
						break;

					case EActionType.ChangeSlicerElement:
						{
							// Receives the resolved targetObj together with the items object and
							// selected element, so the slicer change can use the current
							// selection.
							await LanravanActions.ChangeSlicerElementAction(sender, targetObj, io, element, dothread, resetbusy);
							break;
						}
					case EActionType.SetAllDimAxes:

						{
							// The null-forgiving operator only silences the nullable warning. When
							// ItemsObj has no selection, null is still passed on.
							await LanravanActions.SetSlicerElementForAllLanravanObjects(sender, io, element!, elemen, dothread, resetbusy);
							break;
						}
					case EActionType.SetElementsFromCheckedListbox:

						{
							if (targetObj is not null)
							{
								// The cast yields null when the target is not an
								// LanravanObjBaseObj, and that null is passed on as is.
								await SetElementsFromCheckedListbox(sender, io, targetObj as LanravanObjBaseObj, actionIn);
							}  
							break;
						}
					case EActionType.SetDataOption:
						// Unlike most handlers, SetDataOption receives this StarObj as an explicit
						// argument, ahead of the sender.
						await SetDataOption(actionIn, this, sender, dothread, resetbusy);
						break;

					case EActionType.ClearDataOption:
						await ClearDataOption(sender, actionIn, dothread, resetbusy);
						break;

					case EActionType.ClosePresentation:
						await StarMainPage.ClosePresentation();
						break;

					case EActionType.ExitStarLight:
						await StarMainPage.ExitApplication(true);
						break;

					case EActionType.ReloadPage:
						await StarMainPage.ResetPage(false, true);

						break;

					case EActionType.RecalcAllPageObjects:
						{
							// SetBusyIndicator reports whether it turned the indicator on.
							var busySet = SetBusyIndicator("RecalcAllPageObjects");
							// The indicator is cleared when the recalculation returns false, or
							// when this call turned it on and resetbusy is false. With busySet
							// true, resetbusy true and a successful recalculation, the indicator
							// stays on after this method returns.
							if (!StarMainPage.RecalcAllPageObjects(sender, dothread, resetbusy) || (busySet && !resetbusy))
							{
								ClearBusyIndicator("");
							}

							break;
						}

					case EActionType.AdhocAnalysis:
						{
							// The server permission check runs on every request. Without
							// permission, the user sees a message naming the action instead of the
							// ad hoc view.
							if (await StarMainPage.WcfConnector.CanUserLaunchAdhoc())
							{
								await StarMainPage.CallAdhocAnalysis(null, null, false, false);
							}
							else
							{
								await DialogService.ShowContentDialogWithResultAsync($"You do not have permission to use {CalvoVia.Functions.EnumUtils.FirstName(actionIn.ActionType)} action");
							}

							break;
						}
					case EActionType.AdhocSetupForLanravanTable:
						{
							if (await StarMainPage.WcfConnector.CanUserLaunchAdhoc())
							{
								// This pattern recurs below: when the action carries only a name,
								// the control is looked up on the active page and stored on the
								// action before it is used.
								if (actionIn.Target is null && !string.IsNullOrWhiteSpace(actionIn.TargetName))
								{
									var targetTemp = StarMainPage.GetObjByName(StarMainPage.ActPage, actionIn.TargetName);
									actionIn.Target = StarMainPage.StarObjectInfoList[targetTemp.Uid].GetSilverlightControlOriginalFe();
								}

								// Unlike AdhocAnalysis, which passes null and false, this call
								// passes the resolved Target with true as the third argument.
								await StarMainPage.CallAdhocAnalysis(actionIn.Target, null, true, false);
							}
							else
							{
								await DialogService.ShowContentDialogWithResultAsync($"You do not have permission to use {CalvoVia.Functions.EnumUtils.FirstName(actionIn.ActionType)} action");
							}

							break;
						}
					case EActionType.PreviousNode:
						{
							if (actionIn.Target is null && !string.IsNullOrWhiteSpace(actionIn.TargetName))
							{
								var targetTemp = StarMainPage.GetObjByName(StarMainPage.ActPage, actionIn.TargetName);
								actionIn.Target = StarMainPage.StarObjectInfoList[targetTemp.Uid].GetSilverlightControlOriginalFe();
							}

							// Only a Tree target moves its selection. Any other control, or none,
							// makes the action do nothing without a message.
							if (actionIn.Target is Tree tree)
							{
								tree.PrevNode();
							}

							break;
						}
					case EActionType.NextNode:
						{
							if (actionIn.Target is null && !string.IsNullOrWhiteSpace(actionIn.TargetName))
							{
								var targetTemp = StarMainPage.GetObjByName(StarMainPage.ActPage, actionIn.TargetName);
								actionIn.Target = StarMainPage.StarObjectInfoList[targetTemp.Uid].GetSilverlightControlOriginalFe();
							}

							if (actionIn.Target is Tree tree)
							{
								tree.NextNode();
							}

							break;
						}
					case EActionType.XlsCreate:
						{
							// XlsCreate and XlsCreateTxt pass identical arguments, so the
							// difference between them can only come from actionIn.ActionType
							// inside CreateXlsFile.
							await CreateXlsFile(WcfConnector, sender, actionIn, dothread, resetbusy, true);
							break;
						}
					case EActionType.XlsCreateTxt:
						{
							await CreateXlsFile(WcfConnector, sender, actionIn, dothread, resetbusy, true);
							break;
						}
					case EActionType.XlrCreate:
						{
							// The Xlr variants differ from the Xls ones only by ultimateTablesIn
							// set to true.
							await CreateXlsFile(WcfConnector, sender, actionIn, dothread, resetbusy, true, ultimateTablesIn: true);
							break;
						}
					case EActionType.XlrCreateTxt:
						{
							await CreateXlsFile(WcfConnector, sender, actionIn, dothread, resetbusy, true, ultimateTablesIn: true);
							break;
						}
					case EActionType.CreateXlsRelational:
						{
							if (actionIn.Target is null && !string.IsNullOrWhiteSpace(actionIn.TargetName))
							{
								var targetTemp = StarMainPage.GetObjByName(StarMainPage.ActPage, actionIn.TargetName);
								actionIn.Target = StarMainPage.StarObjectInfoList[targetTemp.Uid].GetSilverlightControlOriginalFe();
							}

							// IntParam equal to 1 turns on the last flag. This case differs from
							// CreateXlrRelational in the eighth argument (false here, true there),
							// and only this case resolves Target by name first.
							await CreateXlsFile(WcfConnector, sender, actionIn, dothread, resetbusy, true, true, false, false, actionIn.IntParam == 1);
							break;
						}
					case EActionType.CreateXlrRelational:
						{
							await CreateXlsFile(WcfConnector, sender, actionIn, dothread, resetbusy, true, true, true, false, actionIn.IntParam == 1);
							break;
						}
					case EActionType.ExportToExcel:
						{
							if (actionIn.Target is null && !string.IsNullOrWhiteSpace(actionIn.TargetName))
							{
								var targetTemp = StarMainPage.GetObjByName(StarMainPage.ActPage, actionIn.TargetName);
								actionIn.Target = StarMainPage.StarObjectInfoList[targetTemp.Uid].GetSilverlightControlOriginalFe();
							}

							var canExport = true;
							// A view whose current dataset is relational cannot be exported. The
							// user is told so and the case ends before the busy indicator is
							// shown.
							if (actionIn.Target is IViewControl viewControl && viewControl.ActualAllPowerResult.StarDataset is { IsRelational: true })
							{
								canExport = false;
								await DialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("NotForRelational"));
							}

							if (!canExport)
							{
								break;
							}

							// The busy indicator covers only the CreateXls call and is cleared
							// right after it returns.
							StarMainPage.SetBusyIndicator("Export excel", true);
							await ExcelHelper.CreateXls(WcfConnector, actionIn.Target, actionIn, dothread, resetbusy, false, false, false, false, false, false);
							StarMainPage.ClearBusyIndicator("no source");
							break;
						}
					case EActionType.XylonaSheet:
						{
							await CallXylonaOrXlrRepositorySheet(actionIn.Parameter);
							break;
						}
					case EActionType.XylonaSheetFile:
						{
							CallXylonaSheetFromFileSystem(actionIn.Parameter);
							break;
						}
					case EActionType.PrintPage:
					case EActionType.PrintPdfPage:
						{
							// For a PDF page print, the active page's name is written into
							// Parameter before the shared PrintPage call, overwriting what the
							// action carried.
							if(actionIn.ActionType == EActionType.PrintPdfPage)
							{
								actionIn.Parameter = StarMainPage.ActPage.PageName.Text;
							}
							await ControlsVisualPrinter.PrintPage(actionIn, false);
							break;
						}
					case EActionType.PrintNewPage:
						{
							// PrintNewPage uses the same call as PrintPage, with true as the
							// second argument.
							await ControlsVisualPrinter.PrintPage(actionIn, true);
							break;
						}
					case EActionType.PrintObject:
						{
							// PrintObject and PrintObjectToPdf differ only in the third argument.
							// ClipboardCopyObject below uses the same arguments as
							// PrintObjectToPdf.
							await ControlsVisualPrinter.PrintLanravanObject(targetObj, actionIn, false, false);
							break;
						}
					case EActionType.PrintObjectToPdf:
						{
							await ControlsVisualPrinter.PrintLanravanObject(targetObj, actionIn, true, false);
							break;
						}
					case EActionType.ShowAllPrintableHiddenObjects:
						{
							rtStarMainPage.ShowPrintableIfHiddenObjects();
							break;
						}
					case EActionType.HideAllPrintableHiddenObjects:
						{
							rtStarMainPage.HidePrintableIfHiddenObjects();
							break;
						}

					case EActionType.ToggleVisibilityMode:
						ToggleVisibilityObject(actionIn);
						break;

					case EActionType.SetStringParam:
						{
							// The text comes from the TextBox that is registered for the named
							// object. Targets that are not a TextBox are ignored without a
							// message.
							var obj = GetObjFromTargetName(actionIn.TargetName);

							if (obj is null)
							{
								break;
							}

							if ((StarMainPage.StarObjectInfoList[obj.Uid] as StarObj)?.SilverlightControlOriginalFe is TextBox textBox)
							{
								var text = textBox.Text;
								// An empty text box is never written to the parameter. The user
								// gets the localized empty-text-box message instead.
								if (!string.IsNullOrEmpty(text))
								{
									await rtStarMainPage.SetElementValue(actionIn.Parameter, text);
								}
								else
								{
									var message = ResourceExtensions.GetLocalized("leereTextBox");
									await DialogService.ShowContentDialogWithResultAsync(message);
								}
							}

							break;
						}
            
					case EActionType.ClipboardCopyWithPage:
						{
							// Copying to the clipboard goes through PrintPage with the two extra
							// flags false.
							await ControlsVisualPrinter.PrintPage(actionIn, false, false, false);
							break;
						}
					case EActionType.ClipboardCopyObject:
						{
							await ControlsVisualPrinter.PrintLanravanObject(targetObj, actionIn, true, false);
							break;
						}
					case EActionType.PrintToPdfQueue:
						{
							// After the active page is queued, the counter callback receives its
							// name so the queue count can be updated.
							await ControlsVisualPrinter.PrintToPdfQueue(actionIn, StarMainPage.ActPage.PageName);
							StarMainPage.AddItemToPrintQueueCounter.Invoke(StarMainPage.ActPage.PageName.Text);
							break;
						}
					case EActionType.PrintPdfQueue:
						{
							try
							{
								// ClearPrintQueue runs only when printing the queue succeeds. A
								// failure is logged through WriteToDebug and swallowed, so the
								// queue is kept and the action still returns true.
								await ControlsVisualPrinter.PrintPdfQueue(actionIn, StarMainPage.ActPage.PageName);

								StarMainPage.ClearPrintQueue.Invoke();
							}
							catch (Exception e)
							{
								GeneralControlsHelper.WriteToDebug(e, 1139, "ExecuteInternalAction");
							}

							break;
						}
					case EActionType.ScreenshotToPdf:
						{
							await LanravanActions.ScreenshotToPdf(actionIn);
							break;
						}
					case EActionType.SerialPrinting:
						{
							await LanravanActions.ExecuteSerialPrintingAction();
							break;
						}
					case EActionType.SerialPdfPrinting:
						{
							await LanravanActions.ExecuteSerialPdfPrintWithDialog(actionIn, DialogService);
							break;
						}
					case EActionType.SerialPdfPrintingWithoutDlg:
						{
							await LanravanActions.ExecuteSerialPdfPrint(actionIn.Parameter);
							break;
						}
					case EActionType.SetLanguage:
						{
							await LanravanActions.ExecuteSetLanguage(actionIn);
							break;
						}

					case EActionType.InternalScript:
					// InternalScript and Execute share the script runner, which receives the whole
					// action and this StarObj.
					case EActionType.Execute:
						{
							await LanravanActions.ExecuteVisualBasicScripts(actionIn, this);
							break;
						}
					case EActionType.Enable:
						{
							if (actionIn.Target is null && !string.IsNullOrWhiteSpace(actionIn.TargetName))
							{
								var targetTemp = StarMainPage.GetObjByName(StarMainPage.ActPage, actionIn.TargetName);
								// Unlike the lookups above, this one checks that the named object
								// exists, so an unknown name leaves Target null and skips
								// SetEnabled.
								if (targetTemp is not null)
								{
									actionIn.Target = StarMainPage.StarObjectInfoList[targetTemp.Uid].GetSilverlightControlOriginalFe();
								}
							}
							if (actionIn.Target is not null)
							{
								SetEnabled(true, actionIn);

							}
							break;
						}
					case EActionType.Disable:
						{
							if (actionIn.Target is null && !string.IsNullOrWhiteSpace(actionIn.TargetName))
							{
								var targetTemp = StarMainPage.GetObjByName(StarMainPage.ActPage, actionIn.TargetName);
								if (targetTemp is not null)
								{
									actionIn.Target = StarMainPage.StarObjectInfoList[targetTemp.Uid].GetSilverlightControlOriginalFe();
								}
							}
							if (actionIn.Target is not null)
							{
								SetEnabled(false, actionIn);

							}
							break;
						}
					case EActionType.SetPeriodOption:
						{
							// The project is switched to the global period option before the
							// parameter is parsed. A parameter that cannot be parsed still leaves
							// UseGlobalPeriodOption true but sends nothing.
							rtStarMainPage.PresProject.UseGlobalPeriodOption = true;

							if (!EnumUtils.TryParse(actionIn.Parameter, true, out EPLanravanPeriodOption selectedOption))
							{
								break;
							}

							rtStarMainPage.PresProject.GlobalPeriodOption = selectedOption;
							// The page takes the same period option as the project, so both stay
							// in step before the server action is built.
							rtStarMainPage.ActPage.PeriodOption = rtStarMainPage.PresProject.GlobalPeriodOption;

							var serverAction = new ServerAction();

							serverAction.LanravanPeriodOption = rtStarMainPage.PresProject.GlobalPeriodOption;
							// The parsed option is sent as a SetPeriodOptionGlobal action carrying
							// only the period option and the target.
							serverAction.ActionType = EActionType.SetPeriodOptionGlobal;
							serverAction.Target = actionIn.Target;

							rtStarMainPage.BuildActions.ExecuteServerAction(this, serverAction, sender, actionIn.TargetName, dothread,
								resetbusy);

							break;
						}
					case EActionType.SetEntireDataOption:
						{
							var serverAction = new ServerAction();

							// If the parameter does not parse into EPLanravanDataOption, no action
							// is sent and nothing is reported.
							if (!EnumUtils.TryParse(actionIn.Parameter, true, out EPLanravanDataOption selectedOption))
							{
								break;
							}

							serverAction.LanravanDataOption = selectedOption;
							serverAction.ActionType = EActionType.SetEntireDataOption;
							serverAction.Target = actionIn.Target;

							rtStarMainPage.BuildActions.ExecuteServerAction(this, serverAction, sender, actionIn.TargetName, dothread,
								resetbusy);

							break;
						}
					case EActionType.ResetPeriodOption:
						{
							rtStarMainPage.PresProject.UseGlobalPeriodOption = true;
							// Resetting means the global option is forced back to StandardOption
							// and sent the same way as SetPeriodOption, without touching the
							// page's PeriodOption.
							rtStarMainPage.PresProject.GlobalPeriodOption = EPLanravanPeriodOption.StandardOption;

							var serverAction = new ServerAction();

							serverAction.LanravanPeriodOption = rtStarMainPage.PresProject.GlobalPeriodOption;
							serverAction.ActionType = EActionType.SetPeriodOptionGlobal;
							serverAction.Target = actionIn.Target;

							rtStarMainPage.BuildActions.ExecuteServerAction(this, serverAction, sender, actionIn.TargetName, dothread,
								resetbusy);

							break;
						}
					case EActionType.SetPeriodOptionGlobal:
						{
							// Handled locally by SetPeriodOption with the caller's flags. No new
							// ServerAction is built here.
							SetPeriodOption(sender, actionIn, dothread, resetbusy);

							break;
						}
					case EActionType.CallEmailWindow:
						{
							rtStarMainPage.CallEmailWindow(actionIn.Parameter);
							break;
						}
					case EActionType.BuildActionFromResource:
						{
							if (actionIn.TargetName is null)
							{
								break;
							}

							// The incoming action is forwarded unchanged. Only a null TargetName
							// stops it; an empty string still goes through.
							rtStarMainPage.BuildActions.ExecuteServerAction(this, actionIn, sender, actionIn.TargetName, dothread,
								resetbusy);

							break;
						}
					case EActionType.CheckMemberFromDim:
						{
							if (io is null)
							{
								break;
							}

							var serverAction = new ServerAction();

							// A direct cast, so this case requires this StarObj's control to be a
							// CheckedListBox. Any other control throws InvalidCastException, which
							// the outer catch rethrows.
							var visibleitems = (CheckedListBox)GetSilverlightControlOriginalFe();

							var allItems = false;

							var checkeditems = visibleitems.GetCheckedItems();

							foreach (var c_item in checkeditems)
							{
								// A checked "---" entry stands for all members. It turns the
								// request into EnsureCorrectDimAttributes and unchecks every item,
								// and the loop stops at the first such entry.
								if (c_item.Equals("---"))
								{
									serverAction.ActionType = EActionType.EnsureCorrectDimAttributes;
									allItems = true;
									visibleitems.UnselectAll();
									break;
								}
							}
							if (allItems)
							{
								serverAction.ActionType = EActionType.EnsureCorrectDimAttributes;
							}
							else
							{
								serverAction.ActionType = EActionType.CheckMemberFromDim;
								serverAction.DimId = io.DataSourceDim.DimId;
								serverAction.Elements = new StarElementCollection();

								// Each checked caption is looked up by exact caption in the
								// data-source dimension, and captions that do not resolve are
								// dropped. For example, checked North, South and Misc, where only
								// the first two exist, send two elements.
								foreach (string checkedItem in checkeditems)
								{
									var starElement = StarMainPage.MetaData.Dims.GetElementByCaption(io.DataSourceDim.DimId, checkedItem, ESearchOption.Exact);
									if (starElement is not null)
									{
										serverAction.Elements.Add(starElement);
									}
								}
							}

							serverAction.SetChildrenFromFatherAxes = actionIn.SetChildrenFromFatherAxes;
							// The axis attribute maps Col to BoolParam1 and Row to BoolParam2. Any
							// other value leaves both false.
							if (actionIn.Attribute == EColRowSlicerAttributeForAxes.Col)
							{
								serverAction.BoolParam1 = true;
							}
							if (actionIn.Attribute == EColRowSlicerAttributeForAxes.Row)
							{
								serverAction.BoolParam2 = true;
							}
							serverAction.TargetName = actionIn.TargetName;
							serverAction.Target = actionIn.Target;

							StarMainPage.BuildActions.ExecuteServerAction(this, serverAction, sender, actionIn.TargetName, dothread, resetbusy);

							break;
						}

					case EActionType.SetupSelectedDim:
						{

							if (io is null)
							{
								break;
							}

							var serverAction = new ServerAction();

							var item = io.SelectedElement;

							// With a single selection, a caption of "---" asks for the default
							// dimension attributes in place of a specific element. The
							// SelectedElement is read without a null check, so a selection is
							// required.
							if (item.Caption.Equals("---"))
							{
								serverAction.ActionType = EActionType.EnsureCorrectDimAttributes;
							}
							else
							{
								serverAction.ActionType = EActionType.SetupSelectedDim;
								serverAction.DimId = io.DataSourceDim.DimId;
								serverAction.Element = io.SelectedElement;
							}

							serverAction.SetChildrenFromFatherAxes = actionIn.SetChildrenFromFatherAxes;
							if (actionIn.Attribute == EColRowSlicerAttributeForAxes.Col)
							{
								serverAction.BoolParam1 = true;
							}
							if (actionIn.Attribute == EColRowSlicerAttributeForAxes.Row)
							{
								serverAction.BoolParam2 = true;
							}
							serverAction.TargetName = actionIn.TargetName;
							serverAction.Target = actionIn.Target;

							StarMainPage.BuildActions.ExecuteServerAction(this, serverAction, sender, actionIn.TargetName, dothread,
								resetbusy);

							break;
						}

					// The rebuilt action copies only the axes, the two axis flags and Target.
					// TargetName travels as a separate argument, not as a field.
					case EActionType.EnsureCorrectDimAttributes:
						{
							var serverAction = new ServerAction();

							serverAction.ActionType = EActionType.EnsureCorrectDimAttributes;
							serverAction.SetChildrenFromFatherAxes = actionIn.SetChildrenFromFatherAxes;
							if (actionIn.Attribute == EColRowSlicerAttributeForAxes.Col)
							{
								serverAction.BoolParam1 = true;
							}
							if (actionIn.Attribute == EColRowSlicerAttributeForAxes.Row)
							{
								serverAction.BoolParam2 = true;
							}
							serverAction.Target = actionIn.Target;

							StarMainPage.BuildActions.ExecuteServerAction(this, serverAction, sender, actionIn.TargetName, dothread,
								resetbusy);

							break;
						}



					case EActionType.RefreshData:
						{
							var obj = GetObjFromTargetName(actionIn.TargetName);

							if (obj is null)
							{
								break;
							}

							if (StarMainPage.StarObjectInfoList[obj.Uid].GetSilverlightControlOriginalFe() is ITableViewControl tableView)
							{
								// A table without pending values is not sent, so SendData only
								// runs when SendValues holds at least one entry.
								if (tableView.SendValues.Values.Count <= 0)
								{
									break;
								}

								await tableView.SendData();
							}

							break;
						}
          
					case EActionType.ReloadLanravanTable:
						{
							// The fallback action is built before the lookup so that every branch
							// below, including the catch block, sends the same request with
							// Parameter as StringParam1.
							var actionReload = new ServerAction();
							actionReload.ActionType = EActionType.ReloadLanravanTable;
							actionReload.StringParam1 = actionIn.Parameter;
							actionReload.Target = actionIn.Target;

							// A table control handles the reload itself through
							// PerformTableActionFromButton. Every other outcome, including an
							// exception during lookup, falls back to the ReloadLanravanTable server
							// action.
							try
							{
								var targetTemp = GetObjByName(actionIn.TargetName);
								if (targetTemp is not null)
								{
									if ((StarMainPage.StarObjectInfoList[targetTemp.Uid].GetSilverlightControlOriginalFe() as FrameworkElement) is ITableViewControl tableView)
									{
										await tableView.PerformTableActionFromButton(actionIn.Parameter);
									}
									else
									{
										StarMainPage.BuildActions.ExecuteServerAction(this, actionReload, sender, actionIn.TargetName, dothread,
											resetbusy);
									}

								}
								else
								{
									StarMainPage.BuildActions.ExecuteServerAction(this, actionReload, sender, actionIn.TargetName, dothread,
										resetbusy);
								}
							}
							catch (Exception e)
							{
								Logger.Log(e);
								StarMainPage.BuildActions.ExecuteServerAction(this, actionReload, sender, actionIn.TargetName, dothread,
									resetbusy);
							}

							break;
						}
					case EActionType.RecalcPivot:
						{
							if (actionIn.TargetName is null)
							{
								break;
							}

							// Only this case can await the server call. Every other dispatch in
							// this method uses ExecuteServerAction.
							if (callAsyncIn)
							{
								await StarMainPage.BuildActions.ExecuteServerActionAsync(this, actionIn, sender, actionIn.TargetName,
									dothread, resetbusy);
							}
							else
							{
								StarMainPage.BuildActions.ExecuteServerAction(this, actionIn, sender, actionIn.TargetName, dothread,
									resetbusy);
							}

							break;
						}
					case EActionType.RecalcSource:
					case EActionType.FunctionRecalcStarDataset:
						{
							if (actionIn.TargetName is null)
							{
								break;
							}

							StarMainPage.BuildActions.ExecuteServerAction(this, actionIn, sender, actionIn.TargetName, dothread,
								resetbusy);

							break;
						}
					case EActionType.SetScaleOption:
						{
							if (actionIn.TargetName is null)
							{
								break;
							}

							StarMainPage.BuildActions.ExecuteServerAction(this, actionIn, sender, actionIn.TargetName, dothread,
								resetbusy);

							break;
						}
					case EActionType.SetColAttribute:
						{
							var serverAction = new ServerAction();

							// The parse result is not checked. Whatever value TryParse leaves in
							// colElement is sent along with the dimension caption and element
							// caption gathered at the start.
							EnumUtils.TryParse(actionIn.Parameter, true, out EColElement colElement);
							serverAction.ColElement = colElement;
							serverAction.StringParam1 = tempDim;
							serverAction.Item = elemen;

							serverAction.ActionType = EActionType.SetColAttribute;
							serverAction.Target = actionIn.Target;
							StarMainPage.BuildActions.ExecuteServerAction(this, serverAction, sender, actionIn.TargetName, dothread,
								resetbusy);

							break;
						}
					case EActionType.SetRowAttribute:
						{
							var serverAction = new ServerAction();

							EnumUtils.TryParse(actionIn.Parameter, true, out ERowElement rowElement);
							serverAction.RowElement = rowElement;
							serverAction.StringParam1 = tempDim;
							serverAction.Item = elemen;

							serverAction.ActionType = EActionType.SetRowAttribute;
							serverAction.Target = actionIn.Target;
							StarMainPage.BuildActions.ExecuteServerAction(this, serverAction, sender, actionIn.TargetName, dothread,
								resetbusy);

							break;
						}
					case EActionType.SetColExtension:
						{
							var serverAction = new ServerAction();

							EnumUtils.TryParse(actionIn.Parameter, true, out EColExtension colExtension);
							serverAction.ColExtension = colExtension;
							serverAction.StringParam1 = tempDim;
							serverAction.Item = elemen;

							serverAction.ActionType = EActionType.SetColExtension;
							serverAction.Target = actionIn.Target;
							StarMainPage.BuildActions.ExecuteServerAction(this, serverAction, sender, actionIn.TargetName, dothread,
								resetbusy);

							break;
						}
					case EActionType.SetLanravanPeriodOption:
						{
							var serverAction = new ServerAction();

							// The parameter is parsed as EScaleType and sent as ScaleOption, with
							// the same unchecked parse as the attribute cases above.
							EnumUtils.TryParse(actionIn.Parameter, true, out EScaleType scaleOption);
							serverAction.ScaleOption = scaleOption;
							serverAction.ActionType = EActionType.SetLanravanPeriodOption;
							serverAction.Target = actionIn.Target;
							StarMainPage.BuildActions.ExecuteServerAction(this, serverAction, sender, actionIn.TargetName, dothread,
								resetbusy);
							break;
						}
					case EActionType.CopyTableCellToCodeField:
						{
							// The named target must exist, but the copied text comes from this
							// object's own table.
							if (GetObjByName(actionIn.TargetName) is not null)
							{
								// The check on LanravanObj covers this object, not the named target
								// found above.
								if (LanravanObj is null || LanravanObj.Table is null)
								{
									break;
								}

								var tableCellText = LanravanObj.Table.ActiveCellText;

								// The cell text is stored only when a code presentation is open.
								// Otherwise it is read and discarded.
								if (StarMainPage.CodePresentation is not null)
								{
									CodePresentation.TableCellText = tableCellText;
								}

							}
							else
							{
								var message = ResourceExtensions.GetLocalized("TablenameMissingInTarget");
								await DialogService.ShowInfoDialogAsync(message);
							}

							break;
						}

					case EActionType.RelationalDrillDown2:
						{
							var serverAction = new ServerAction
							{
								ActionType = EActionType.RelationalDrillDown2,
								Item = actionIn.Parameter
							};

							serverAction.Target = actionIn.Target;

							// The request is built first, but it is sent only when
							// CheckDrillUpAndDown allows drilling down. A refusal ends the case
							// without a message.
							if (!CheckDrillUpAndDown(drillDown: true))
							{
								break;
							}

							StarMainPage.BuildActions.ExecuteServerAction(this, serverAction, sender, actionIn.TargetName, dothread, resetbusy);
							break;
						}

					case EActionType.RelationalDrillUp:
						{
							var serverAction = new ServerAction();
							serverAction.ActionType = EActionType.RelationalDrillUp;
							serverAction.Item = actionIn.Parameter;
							serverAction.Target = actionIn.Target;

							// Drilling up is checked with both drillDown and drillUp set to true.
							if (!CheckDrillUpAndDown(drillDown: true, drillUp: true))
							{
								break;
							}

							StarMainPage.BuildActions.ExecuteServerAction(this, serverAction, sender, actionIn.TargetName, dothread,
								resetbusy);

							break;
						}
					case EActionType.Attribute:
						{
							// Only a table view control can take an attribute action. For any
							// other control the action is dropped.
							if (SilverlightControlOriginalFe is not ITableViewControl)
							{
								break;
							}

							var serverAction = new ServerAction();

							serverAction.ActionType = actionIn.ActionType;
							serverAction.Item = actionIn.Parameter;
							serverAction.DestinationElement = actionIn.DestinationElement;
							serverAction.Target = actionIn.Target;
							StarMainPage.BuildActions.ExecuteServerAction(this, serverAction, sender, actionIn.TargetName, dothread,
								resetbusy);

							break;
						}

					case EActionType.MoveChildrenToNewFather:
					case EActionType.SetRowChildrenForAllLanravanObjects:
						{
							// Both action types in each pair call the same helper. The flag after
							// resetbusy picks the axis: false for rows, true for columns.
							LanravanActions.SetChildrenForAllLanravanObjects(sender, io, element!, elemen, dothread, resetbusy, false, this);
							break;
						}
					case EActionType.MoveChildrenToOldFather:
					case EActionType.SetColChildrenForAllLanravanObjects:
						{
							LanravanActions.SetChildrenForAllLanravanObjects(sender, io, element!, elemen, dothread, resetbusy, true, this);
							break;
						}
					case EActionType.SetChildrenFromFather:
						{
							var serverAction = new ServerAction();
							serverAction.ActionType = EActionType.SetChildrenFromFather;
							serverAction.SetChildrenFromFatherAxes = actionIn.SetChildrenFromFatherAxes;
							serverAction.Item = elemen;
							serverAction.RecalcType = ServerAction.ERecalcType.ColsAndRows;
							serverAction.Target = actionIn.Target;

							// The busy indicator is turned on here and not cleared in this method.
							StarMainPage.SetBusyIndicator("SetChildrenFromFather");

							StarMainPage.BuildActions.ExecuteServerAction(this, serverAction, sender, actionIn.TargetName, dothread, resetbusy);
							break;
						}
					case EActionType.CollapseNode:
						{
							// A name that does not resolve drops the collapse request. The node to
							// collapse travels in StringParam1.
							if (GetObjByName(actionIn.TargetName) is null)
							{
								break;
							}

							var serverActionCollapse = new ServerAction();

							serverActionCollapse.ActionType = EActionType.CollapseNode;
							serverActionCollapse.StringParam1 = actionIn.Parameter;
							serverActionCollapse.Target = actionIn.Target;

							StarMainPage.BuildActions.ExecuteServerAction(this, serverActionCollapse, sender, actionIn.TargetName, dothread,
								resetbusy);

							break;
						}
					case EActionType.ExpandNode:
						{
							if (GetObjByName(actionIn.TargetName) is null)
							{
								break;
							}

							var serverActionExpand = new ServerAction();

							serverActionExpand.ActionType = EActionType.ExpandNode;
							serverActionExpand.StringParam1 = actionIn.Parameter;
							serverActionExpand.Target = actionIn.Target;

							StarMainPage.BuildActions.ExecuteServerAction(this, serverActionExpand, sender, actionIn.TargetName, dothread,
								resetbusy);

							break;
						}
					case EActionType.DrillDownAll:
						{
							// The first pass only counts the page's LanravanObjBaseObj objects, so
							// that the second pass can recognise the last one.
							var numberOfObjects = 0;

							foreach (PresBaseObj target in StarMainPage.ActPage.PresPage.PageObjects)
							{
								if (target is LanravanObjBaseObj)
								{
									numberOfObjects++;
								}
							}

							if (numberOfObjects <= 0)
							{
								break;
							}

							int counter = 0;

							foreach (PresBaseObj target in StarMainPage.ActPage.PresPage.PageObjects)
							{
								if (target is LanravanObjBaseObj lanravanObj)
								{
									counter++;

									var serverAction1 = new ServerAction();

									// The period option is parsed inside the loop for each object.
									// If the parameter does not parse, nothing is sent for any
									// object, but counter still increases.
									if (EnumUtils.TryParse(actionIn.Parameter, true, out EPLanravanPeriodOption selectedOption))
									{
										// The project option is set to StandardOption while the
										// active page gets the parsed option, so this action
										// changes only the page's period option.
										StarMainPage.PresProject.GlobalPeriodOption = EPLanravanPeriodOption.StandardOption;
										StarMainPage.ActPage.PeriodOption = selectedOption;

										serverAction1.LanravanPeriodOption = selectedOption;
										serverAction1.ActionType = EActionType.SetPeriodOptionGlobal;
										var targetTemp = StarMainPage.StarObjectInfoList[target.Uid]?.GetSilverlightControlOriginalFe() as FrameworkElement;
										serverAction1.Target = targetTemp;


										// resetbusy is true only for the last object. For three
										// objects the calls receive false, false, true, and the
										// caller's resetbusy is not used.
										StarMainPage.BuildActions.ExecuteServerAction(this, serverAction1, sender, lanravanObj.Name,
											dothread, counter >= numberOfObjects);
									}

								}
							}

							break;
						}

					case EActionType.HideDimension:
						{
							if (StarMainPage.GetStarObjByName(StarMainPage.ActPage as StarPage, actionIn.TargetName).SilverlightControlOriginalFe is not ITableViewControl tableView)
							{
								break;
							}

							// Parameter must be an integer dimension id. Text that does not parse
							// is ignored.
							if (!int.TryParse(actionIn.Parameter, out int hideDimId))
							{
								break;
							}

							tableView.TableObj.HideCols(hideDimId);
							break;
						}

					case EActionType.ShowDimension:
						{
							if (StarMainPage.GetStarObjByName(StarMainPage.ActPage as StarPage, actionIn.TargetName).SilverlightControlOriginalFe is not ITableViewControl tableView)
							{
								break;
							}

							if (!int.TryParse(actionIn.Parameter, out int hideDimId))
							{
								break;
							}

							tableView.TableObj.ShowCols(hideDimId);
							break;
						}

					case EActionType.DisableTable:
						{
							if (StarMainPage.GetStarObjByName(StarMainPage.ActPage as StarPage, actionIn.TargetName).SilverlightControlOriginalFe is not ITableViewControl tableView)
							{
								break;
							}

							// With IsHitTestVisible false, the table still shows but no longer
							// receives mouse input. EnableTable restores it.
							tableView.IsHitTestVisible = false;
							break;
						}

					case EActionType.EnableTable:
						{
							if (StarMainPage.GetStarObjByName(StarMainPage.ActPage as StarPage, actionIn.TargetName).SilverlightControlOriginalFe is not ITableViewControl tableView)
							{
								break;
							}

							tableView.IsHitTestVisible = true;
							break;
						}

					case EActionType.ExportRelTable:
						{
							// TargetName and Parameter are passed straight to the CSV export
							// without any check here.
							StarMainPage.ExportRelTableAsCsv(actionIn.TargetName, actionIn.Parameter);

							break;
						}

					case EActionType.DrillDownDimension:
					case EActionType.DrillDownAllDimensions:
						{
							bool canExecute = true;

							// When this StarObj hosts a table view, its AllowDrillDown setting
							// decides, and the drill is done by a server action. Without a table
							// view, the drill is done locally on the named target's rows.
							var tableView = SilverlightControlOriginalFe as ITableViewControl;
							if (tableView is not null)
							{
								canExecute = tableView.AllowDrillDown;
							}

							if (!canExecute)
							{
								break;
							}

							if (tableView is not null)
							{
								var serverAction = new ServerAction();
								serverAction.ActionType = actionIn.ActionType;
								serverAction.Item = actionIn.Parameter;
								serverAction.Target = actionIn.Target;
								StarMainPage.BuildActions.ExecuteServerAction(this, serverAction, sender, actionIn.TargetName, dothread,
									resetbusy);
								break;
							}

							try
							{
								var targetTemp = GetObjByName(actionIn.TargetName);
								if (targetTemp is not null)
								{
									// DrillDownRows is called only for a registered StarObj whose
									// LanravanObj is set. DrillDownAllDimensions passes true for
									// all dimensions.
									if (StarMainPage.StarObjectInfoList[targetTemp.Uid] is StarObj { LanravanObj: { } } objFromStarobjs)
									{
										DrillDownRows(objFromStarobjs, actionIn.ActionType == EActionType.DrillDownAllDimensions);
									}
								}
								else if (actionIn.TargetName.Equals("AdHocObject"))
								{
									var serverAction = new ServerAction();
									serverAction.ActionType = actionIn.ActionType;
									serverAction.Item = actionIn.Parameter;
									serverAction.Target = actionIn.Target;
									StarMainPage.BuildActions.ExecuteServerAction(this, serverAction, sender, actionIn.TargetName, dothread,
										resetbusy);
								}
							}
							catch (Exception e)
							{
								Logger.Log(e.Message);
							}

							break;
						}
          
					case EActionType.ExpandDimension:
						{
							bool canExecute = true;

							// Same gating as the drill-down case, but the local branch expands
							// columns through DrillDownCols and has no AdHocObject fallback.
							var tableView = SilverlightControlOriginalFe as ITableViewControl;
							if (tableView is not null)
							{
								canExecute = tableView.AllowDrillDown;
							}

							if (!canExecute)
							{
								break;
							}

							if (tableView is not null)
							{
								var serverAction = new ServerAction();
								serverAction.ActionType = actionIn.ActionType;
								serverAction.Item = actionIn.Parameter;
								serverAction.Target = actionIn.Target;
								StarMainPage.BuildActions.ExecuteServerAction(this, serverAction, sender, actionIn.TargetName, dothread,
									resetbusy);
								break;
							}

							try
							{
								var targetTemp = GetObjByName(actionIn.TargetName);
								if (targetTemp is not null)
								{
									if (StarMainPage.StarObjectInfoList[targetTemp.Uid] is StarObj { LanravanObj: { } } objFromStarobjs)
									{
										DrillDownCols(objFromStarobjs);
									}
								}
							}
							catch (Exception e)
							{
								Logger.Log(e.Message);
							}

							break;
						}

					case EActionType.DrillUpDimension:
					case EActionType.DrillUpAll:
						{

							bool canExecute = true;

							// The AllowDrillDown setting also gates drilling up.
							if (SilverlightControlOriginalFe is ITableViewControl tableView)
							{
								canExecute = tableView.AllowDrillDown;
							}

							if (!canExecute)
							{
								break;
							}

							// Drilling up has no server branch: after both checks it always runs
							// locally through DrillUpRows, with DrillUpAll passed as true.
							if (!CheckDrillUpAndDown(true))
							{
								break;
							}

							try
							{
								var targetTemp = GetObjByName(actionIn.TargetName);
								if (targetTemp is not null)
								{
									if (StarMainPage.StarObjectInfoList[targetTemp.Uid] is StarObj { LanravanObj: { } } objFromStarobjs)
									{
										DrillUpRows(objFromStarobjs, actionIn.ActionType == EActionType.DrillUpAll);
									}
								}
							}
							catch (Exception e)
							{
								Logger.Log(e.Message);
							}

							break;
						}


					case EActionType.Favorites:
						{
							await AllFavoritesForm();

							break;
						}
					case EActionType.AddPageToFavorites:
						{
							// The favorites key is the page text, followed by " : " and the alias
							// when the page has one. For example, page Sales with alias Q1 is
							// stored as "Sales : Q1".
							var pageName = StarMainPage.ActPage.PageName.Text;
							if (!string.IsNullOrEmpty(StarMainPage.ActPage.PresPage.PageName.Alias))
							{
								var aliasName = StarMainPage.ActPage.PresPage.PageName.Alias;
								pageName = $"{pageName} : {aliasName}";
							}

							if (!StarMainPage.StarSettings.UserSettings.FavoritePages.Contains(pageName))
							{
								StarMainPage.StarSettings.UserSettings.FavoritePages.Add(pageName);
								StarMainPage.UpdateFavorites();
								// BlockServerActions is set to false before the favorites are
								// written to the server. The same order is used by the remove and
								// clear cases.
								StarMainPage.BuildActions.BlockServerActions = false;
								StarMainPage.WcfServerFunctions.WriteUserFavorites();
								var message = string.Format(ResourceExtensions.GetLocalized("AddSeitezuFavorit"),
									StarMainPage.ActPage.PageName.Text);
								await DialogService.ShowInfoDialogAsync(message);
							}
							else
							{
								if (StarMainPage.StarSettings.UserSettings.FavoritePages.Contains(pageName))
								{
									var message = string.Format(ResourceExtensions.GetLocalized("SeiteFavoritenvorhanden"),
										StarMainPage.ActPage.PageName.Text);
									await DialogService.ShowInfoDialogAsync(message);
								}
							}

							break;
						}
					case EActionType.RemovePageFromFavorites:
						{                    
							var pageName = StarMainPage.ActPage.PageName.Text;
							var tempPageName = pageName;
							// The lookup key is built as AddPageToFavorites stores it: the page
							// text, followed by " : alias" when the page has an alias.
							if (!string.IsNullOrEmpty(StarMainPage.ActPage.PageName.Alias))
							{						
								pageName = StarMainPage.ActPage.PageName.Alias;                   
							}
							if (!string.IsNullOrEmpty(StarMainPage.ActPage.PresPage.PageName.Alias))
							{
								tempPageName = $"{tempPageName} : {StarMainPage.ActPage.PresPage.PageName.Alias}";
							}

							// Only the combined key is removed. pageName, which holds the alias
							// when one exists, is used only to decide whether the not-found
							// message is shown.
							if (StarMainPage.StarSettings.UserSettings.FavoritePages.Contains(tempPageName))
							{
								StarMainPage.StarSettings.UserSettings.FavoritePages.Remove(tempPageName);
								StarMainPage.UpdateFavorites();

								StarMainPage.BuildActions.BlockServerActions = false;
								StarMainPage.WcfServerFunctions.WriteUserFavorites();
								var message = string.Format(ResourceExtensions.GetLocalized("RemovePageFromFavorites"),
									StarMainPage.ActPage.PageName.Text);
								await StarMainPage.DialogService.ShowInfoDialogAsync(message, "OK", "LANRAVAN.starlight+");
							}
							else
							{

								if (!StarMainPage.StarSettings.UserSettings.FavoritePages.Contains(pageName))
								{
									var message = string.Format(ResourceExtensions.GetLocalized("SeiteFavoritenNichtvorhanden"),
										StarMainPage.ActPage.PageName.Text);
									await DialogService.ShowInfoDialogAsync(message);
								}
							}

							break;
						}
					case EActionType.ContentsFavoritePage:
						{
							if (StarMainPage.GetObjectByName(actionIn.TargetName, true, true) is not { } targetObject)
							{
								break;
							}

							var workingString = string.Empty;

							// The search text is the caption of the selected tree element or the
							// content of the selected list box item. With no selection, the case
							// ends without a page change.
							var fe = (StarMainPage.StarObjectInfoList[targetObject.Uid] as StarObj).SilverlightControlOriginalFe;

							if (fe is Tree tree)
							{

								if (tree.SelectedStarElement is not null)
								{
									workingString = tree.SelectedStarElement.Caption;
								}
							}
							else if (fe is ListBox listbox)
							{
								if (listbox.SelectedItem is not null)
								{
									workingString = ((listbox.SelectedItem as ListBoxItem).Content).ToString();
								}
							}

							if (string.IsNullOrEmpty(workingString))
							{
								break;
							}

							var pageName = "";

							// Text with a colon is treated as a stored "page : alias" key. The
							// part before the first colon, trimmed at the end, is looked up; for
							// example "Sales : Q1" looks up "Sales".
							if (workingString.Contains(":"))
							{
								string[] cubeName;
								cubeName = workingString.Split(':');

								pageName = StarMainPage.GetPageFromNameNoLoad(cubeName[0].TrimEnd())?.PageName.Text;
							}

							// Each page's alias, or its text when it has no alias, is compared
							// with the whole search text without regard to case. A later match
							// replaces the page found by the colon lookup.
							foreach (StarPage pageEnumerator in StarMainPage)
							{
								var presPageName = pageEnumerator.PageName.Text;
								if (pageEnumerator.PageName.Alias is not null)
								{
									presPageName = pageEnumerator.PageName.Alias;
								}

								if (workingString.ToUpper() == presPageName.ToUpper())
								{
									pageName = pageEnumerator.PageName.Text;
								}
							}

							if (pageName != "")
							{
								// The result of the page switch becomes the method's return value.
								result = await StarMainPage.SetPageAsync(pageName, EPageCaller.FavoritesPage);
							}

							break;    
						}
					case EActionType.ClearAllFavoritePages:
						{
							if (StarMainPage.StarSettings.UserSettings.FavoritePages is null)
							{
								break;
							}

							if (StarMainPage.StarSettings.UserSettings.FavoritePages.Count > 0)
							{
								string message = ResourceExtensions.GetLocalized("ClearAllFavorites");
								// The list is cleared only when the user confirms with OK.
								// Cancelling leaves the favorites and the server copy as they
								// were.
								if (await DialogService.ShowContentDialogWithResultAsync(message) == DialogResult.OK)
								{
									StarMainPage.StarSettings.UserSettings.FavoritePages.Clear();
									StarMainPage.UpdateFavorites();

									StarMainPage.BuildActions.BlockServerActions = false;
									StarMainPage.WcfServerFunctions.WriteUserFavorites();
									await StarMainPage.DialogService.ShowInfoDialogAsync(
										ResourceExtensions.GetLocalized("RemoveAllPagesFromFavorites"), "OK", "LANRAVAN.starlight+");
								}
							}
							else
							{
								if (StarMainPage.StarSettings.UserSettings.FavoritePages.Count < 1)
								{
									var message = string.Format(ResourceExtensions.GetLocalized("keineSeitenVorhanden"), Array.Empty<object>());
									await DialogService.ShowInfoDialogAsync(message);
								}
							}
							break;
						}
					case EActionType.ChangePwd:
						{
							var privSettings = PresentationInstances.Container.Resolve<IStarSettings>();
							// Under forced single sign-on, only a warning is shown. Otherwise the
							// password dialog opens only when the user's infos allow a private
							// password, and nothing happens when they do not.
							if (privSettings != null && privSettings.ForceSSO)
							{
								var actionDescription = _resourcesService.GetLocalized($"PrivatePasswordSSOWarning");
								await DialogService.ShowInfoDialogAsync(actionDescription, _resourcesService.GetLocalized("AcceptChanges"), _resourcesService.GetLocalized("PrivatePasswordDialogTitle"));
							}
							else 
							{
								if (WcfConnector.ExtendedUserInfos.UserInfos.AllowPrivatePassword)
								{
									var viewmodel = PresentationInstances.Container.Resolve<PrivatePasswordViewModel>();

									// The dialog is 500 by 320. Its OK button is enabled through
									// the view model's CanExecuteOkFunc, and the result is
									// produced by GetData.
									await DialogService.ShowContentDialogWithResultAsync<IPrivatePasswordControl>(viewmodel, _resourcesService.GetLocalized("AcceptChanges"), _resourcesService.GetLocalized("cancel"), 500, 320, null, () => viewmodel.GetData(), null, viewmodel.CanExecuteOkFunc, true, false);
								}
							}

							break;
						}
					case EActionType.CreateBookmark:
						{
							var obj = StarMainPage.GetObjectByName(actionIn.TargetName, true, true);
							var lanravanObj = StarMainPage.StarObjectInfoList[obj.Uid] as StarObj;

							// Relational tables are refused with an error dialog. The dialog call
							// is not awaited, so the case ends without waiting for it to close.
							if (lanravanObj is not null && lanravanObj.LanravanObj?.LastAllPowerResult?.StarDataset?.IsRelational == true)
							{
								DialogService.ShowDialogWithResultAsync(new DialogPar
								{
									Content = string.Format(ResourceExtensions.GetLocalized("ActionNotAllowedWithRelationalTable"), CalvoVia.Functions.EnumUtils.FirstName(actionIn.ActionType)),
									CanResize = false,
									CanMaximize = false,
									DialogType = DialogType.Normal,
									DialogIcon = DialogIcon.Error
								});

								break;
							}

							// A bookmark is made by recalculating the pivot from the target's
							// AllPowerData. This is allowed only when the data source uses neither
							// ultimate columns nor ultimate rows.
							if (!lanravanObj.LanravanObj.DataSource.UseUltimateCols && !lanravanObj.LanravanObj.DataSource.UseUltimateRows)
							{
								var recalcPivotAction = ServerActionHelper.CreatePivotRecalcServerAction(lanravanObj.LanravanObj.AllPowerData);
								if (rtStarMainPage.BuildActions is not null)
								{
									rtStarMainPage.BuildActions.BlockServerActions = false;
								}

								// The server action is sent on behalf of the target's StarObj, not
								// this one.
								StarMainPage.BuildActions.ExecuteServerAction(lanravanObj, recalcPivotAction, sender, actionIn.TargetName, dothread, resetbusy);
							}
							else
							{
								DialogService.ShowDialogWithResultAsync(new DialogPar
								{
									Content = string.Format(ResourceExtensions.GetLocalized("ActionNotAllowedWithUltimate"), CalvoVia.Functions.EnumUtils.FirstName(actionIn.ActionType)),
									CanResize = false,
									CanMaximize = false,
									DialogType = DialogType.Normal,
									DialogIcon = DialogIcon.Error
								});
							}

							break;
						}
					case EActionType.CallLanravanEtlJob:
						{
							bool foundJob = false;
							var labs = await StarMainPage.AsyncGetEtlJobNames(Array.Empty<string>());
							// Job names and paths are matched by index. An index with an empty
							// path is skipped, and the first name equal to Item runs its job with
							// Parameter.
							for (var i = 0; i < labs.Length; i++)
							{
								var path = StarMainPage.LanravanEtlJobPath(i);
								if (!string.IsNullOrEmpty(path))
								{
									if (labs[i].Equals(actionIn.Item))
									{
										foundJob = true;
										StarMainPage.CallLanravanEtlJob(path, actionIn.Parameter);
										break;
									}
								}
							}

							if (!foundJob)
							{
								DialogService.ShowDialogWithResultAsync(new DialogPar
								{
									Content = string.Format(ResourceExtensions.GetLocalized("ETLJobNotFound"), actionIn.Item),
									CanResize = false,
									CanMaximize = false,
									DialogType = DialogType.Normal,
									DialogIcon = DialogIcon.Error
								});

								break;
							}

							break;
						}
					case EActionType.ImportFile:
						{
							bool found = false;
							string[]? data = null;
							// Parameter1 names the cube by caption and Item names the import
							// definition. If either is empty, the case goes straight to the
							// not-found message.
							if (!string.IsNullOrEmpty(actionIn.Parameter1) && !string.IsNullOrEmpty(actionIn.Item))
							{
								var cube = StarMainPage?.MetaData.Cubes.GetCubeByCaption(actionIn.Parameter1);
								if (cube is not null)
								{
									var importDefs = StarMainPage?.GetImportDefs(cube.CubeId.DatabaseCaption, 1, actionIn.Parameter1, false);

									for (int i = 0; i < importDefs.Length; i++)
									{
										var importDefName = importDefs[i];
										if (!string.IsNullOrEmpty(importDefName) && importDefName.Equals(actionIn.Item))
										{
											byte[]? customExtensionData = null;
											bool useCustomExtensionData = false;
											if (!string.IsNullOrEmpty(actionIn.Parameter2))
											{
												// A custom extension file given in Parameter2 must
												// exist. A missing file leaves the loop with found
												// still false, so the user sees the
												// ImportDefNotFound message for Item.
												if (!File.Exists(actionIn.Parameter2))
												{
													break;
												}

												// The file bytes are serialized through
												// CompressAndSerializer and flagged for use, so
												// DoImport receives them with useCustomExtensionData
												// true.
												customExtensionData = CompressAndSerializer.Serialize(File.ReadAllBytes(actionIn.Parameter2), CompressAndSerializer.ESerializerType.Normal);
												useCustomExtensionData = true;
											}

											data = await StarMainPage.DoImport(actionIn.Item, cube.CubeId.DatabaseCaption, 1, cube.CubeId.ID, useCustomExtensionData, customExtensionData);

											found = true;
											break;
										}
									}
								}
							}

							if (!found)
							{
								string message = ResourceExtensions.GetLocalized("NoImportDefSelected");
								// With no definition name given, the generic NoImportDefSelected
								// text is shown. Otherwise the message names the definition that
								// was not found.
								if (!string.IsNullOrEmpty(actionIn.Item))
								{
									message = string.Format(ResourceExtensions.GetLocalized("ImportDefNotFound"), actionIn.Item);
								}

								DialogService.ShowDialogWithResultAsync(new DialogPar
								{
									Content = message,
									CanResize = false,
									CanMaximize = false,
									DialogType = DialogType.Normal,
									DialogIcon = DialogIcon.Error
								});
							}
							else if(data is not null && data.Length > 0)
							{
								// The first returned string is the main text, and the second, when
								// present, is extra detail. Both are shown in a resizable 400 by
								// 300 dialog.
								ShowActionResult errorInformation = new ShowActionResult(DialogService, data[0], data.Length > 1 ? data[1] : null);
								DialogService.ShowDialogWithResultAsync(new DialogPar
								{
									Content = errorInformation,
									CanResize = true,
									CanMaximize = true,
									Height = 300,
									Width = 400,
									DialogType = DialogType.Normal,
								});
							}
                  
							break;
						}
					default:
						// An action type with no case here shows a not-implemented dialog and is
						// logged, and the method still returns true.
						DialogService.ShowDialogWithResultAsync(new DialogPar
						{
							Content = $"{CalvoVia.Functions.EnumUtils.FirstName(actionIn.ActionType)} is not yet implemented.",
							CanResize = false,
							CanMaximize = false,
							DialogType = DialogType.Normal,
							DialogIcon = DialogIcon.Error
						});
						var errormessage = "RETURN StarObj.ExecuteInternalAction  TODO: switch (actionIn.ActionType) " + actionIn.ActionType.ToString();
						Logger.Log(errormessage);
						break;
				}
			}
			catch
			{
				// busyIndicatorIsActive decides whether the indicator is cleared. The bare throw
				// then passes the original exception and stack trace to the caller.
				if (busyIndicatorIsActive)
				{
					StarMainPage.ClearBusyIndicator("no source");
				}

				throw;
			}

			Logger.LogDebug($"END StarObj.ExecuteInternalAction Action = {actionIn.ActionType}");
			// Reached after any case that does not throw, carrying true or the page switch result
			// from ContentsFavoritePage.
			return result;
		}

		/// <summary>
		/// Sends the captions checked in this object's checked list box as the element selection
		/// of the items object's data-source dimension to the action's target. Captions that do not
		/// resolve in that dimension are skipped; with no checked list box nothing is sent.
		/// </summary>
		private Task SetElementsFromCheckedListbox(object sender, ItemsObj io, LanravanObjBaseObj targetObj, ServerAction actionIn)
		{
			// Both the data-source dimension and this object's checked list box are needed. If
			// either is missing, a completed task is returned and nothing is sent.
			if (io?.DataSourceDim is null || GetSilverlightControlOriginalFe() is not CheckedListBox checkedListBox)
			{
				return Task.CompletedTask;
			}

			// The action's own Target takes precedence, and the resolved target object is used
			// only when the action carries none.
			var serverAction = new ServerAction
			{
				ActionType = EActionType.SetElementsFromCheckedListbox,
				DimId = io.DataSourceDim.DimId,
				Elements = new StarElementCollection(),
				SetChildrenFromFatherAxes = actionIn.SetChildrenFromFatherAxes,
				TargetName = actionIn.TargetName,
				Target = actionIn.Target ?? targetObj
			};

			foreach (string checkedItem in checkedListBox.GetCheckedItems())
			{
				var starElement = StarMainPage.MetaData.Dims.GetElementByCaption(io.DataSourceDim.DimId, checkedItem, ESearchOption.Exact);
				if (starElement is not null)
				{
					serverAction.Elements.Add(starElement);
				}
			}

			// The dispatch always passes dothread false and resetbusy true, whatever flags the
			// caller of ExecuteInternalAction used. Nothing is awaited, so a completed task is
			// returned.
			StarMainPage.BuildActions.ExecuteServerAction(this, serverAction, sender, actionIn.TargetName, false, true);
			return Task.CompletedTask;
		}
	}
}
