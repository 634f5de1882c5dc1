/*
 * Partial StarObj members that turn user and server events into actions on the page held by
 * StarMainPage. They open sheets from the theme repository or the file system, show and hide
 * menu-adapter trees on hover, run filtered action lists, and forward clear-data and period-option
 * requests to BuildActions. They also mirror checkbox, item and calendar selections into base
 * values or actual elements, and drive row and column drill up and down. Enabling controls and
 * showing the drag rectangle are partly deferred through the Dispatcher, so those visual changes
 * land after the current UI work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Syncfusion.Windows.Controls.Input;
using Unity;

using BelveRio.Infrastructure;
using BelveRio.ViewModels;

using CalvoVia.AllPower;
using CalvoVia.Controls;

using CalvoVia.Controls.ItemObjects;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using CalvoVia.Functions;
using CalvoVia.Themes;

using BelveRio;
using BelveRio.Helpers;

using GalmeVo.WPF.CommonControls.Helpers;

using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;

using PrinoVia;
using PrinoVia.Helpers;

using GalmeVo.WPF.Presentation.Helpers;

using DragEventArgs = System.Windows.DragEventArgs;
using CommonDims = CalvoVia.MetaInfos.StarDims;
using DispatcherPriority = System.Windows.Threading.DispatcherPriority;

namespace GalmeVo.WPF.Presentation.MainPage
{
	public partial class StarObj : DependencyObject, IStarObj
	{
		/// <summary>
		/// Re-entrancy guard for SelectedDatesChanged. It is true while the handler writes DateTime
		/// values, so any selection event raised by those writes returns at once.
		/// </summary>
		private bool blockcal;
		/// <summary>
		/// Last date SelectedDatesChanged handled. A repeat of the same value skips the server
		/// round trip.
		/// </summary>
		private DateTime? _lastDate = null;

		private readonly Print.ControlsVisualPrinter _controlsVisualPrinter;
		private readonly LanravanActions _lanravanActions;
		/// <summary>
		/// Set by the constructor. SetPeriodOption reads the page through this field rather than
		/// through the StarMainPage property.
		/// </summary>
		private StarMainPage rtStarMainPage;

		private readonly IResourcesService _resourcesService;
		public DateTime LastClickTime;
		private string guid;
		// second copy of StarObj: these members are declared in StarObj.ConstructorPropertiesAndEvents.cs (StarMainPage there
		// reads and writes rtStarMainPage, which the constructor sets), so this copy stays out.
		/*
		public bool? CanRaiseAction { get; set; }
		public AllPowerInfos AllPowerInfos { get; set; }
		public IDialogService DialogService { get; }

		public Controls.DragRectangle DragRectangle { get; set; }
		public IItemsObj ItemsObj { get; set; }
		public IStarLightLanravanObj LanravanObj { get; set; }
		public PresBaseObj PresObj { get; set; }
		public FrameworkElement SilverlightControlOriginalFe { get; set; }
		public FrameworkElement SilverlightControlWrappedFe { get; set; }
		public StarMainPage StarMainPage { get; set; }
		public LanravanThemeItem ThemeItem { get; set; }
		public IWcfConnector WcfConnector { get; set; }
		public string XylonaSheetPath { get; set; }
		*/

		private async Task CallXylonaOrXlrRepositorySheet(string fileNameIn, bool isXlreportIn = false)
		{
			// A fresh StarObj receives the results of the open call, such as XylonaSheetPath. This
			// object's own state is left untouched.
			var starObj = new StarObj(StarMainPage, null, WcfConnector);
			if (starObj.ThemeItem == null)
			{
				LanravanThemeItem retVal = null;
				// Searches every theme for an item whose ResourceID equals fileNameIn with a
				// case-sensitive ordinal comparison. The break leaves only the inner loop, so a
				// later theme with the same ResourceID overwrites retVal and the last match wins.
				// A null or empty fileNameIn never matches.
				foreach (var tmpItem in StarMainPage.Themes.Themes)
				{
					foreach (var themeItem in tmpItem.ThemeItems)
					{
						if (!string.IsNullOrEmpty(themeItem.ResourceID) && !string.IsNullOrEmpty(fileNameIn)
						    && themeItem.ResourceID.Equals(fileNameIn))
						{
							retVal = themeItem;
							break;
						}
					}
				}
				if (retVal != null)
					starObj.ThemeItem = retVal;
			}
			if (starObj.ThemeItem != null)
			{
				// Builds the open request from the matched theme item and the user's GUI and
				// number-format cultures, with calculation enabled.
				var allPowerInfos = new AllPowerInfos
				{
					NoCalc = false,
					ResourceID = starObj.ThemeItem.ResourceID,
					ResourceCaption = starObj.ThemeItem.Caption,
					GroupID = starObj.ThemeItem.GroupId,
					LanguageGui = StarMainPage.StarSettings.Culture,
					CultureNumberFormat = StarMainPage.StarSettings.CultureForNumberDateFormat
				};
				// isXlreportIn selects the Excel resource type; otherwise the resource is opened
				// as a XylonaSheet.
				if (isXlreportIn) allPowerInfos.PresResourceType = EPresResourceType.eExcel;
				else allPowerInfos.PresResourceType = EPresResourceType.eXylonaSheet;

				if (starObj != null && starObj.LanravanObj != null)
					allPowerInfos.PageObjIndex = starObj.LanravanObj.MultipleLanravanObjIndex;

				var autoResetEvent = new ManagedAutoResetEvent(false);
				// The awaited call is expected to fill starObj.XylonaSheetPath. If it stays null
				// or empty, nothing is opened.
				await WcfConnector.CallOpenAllPowerObjectAsync(autoResetEvent, allPowerInfos, starObj, false, StarMainPage);

				if (!string.IsNullOrEmpty(starObj.XylonaSheetPath))
				{
					var xylSheetPath = starObj.XylonaSheetPath;
					// ReSharper disable once JoinDeclarationAndInitializer
					EExcelDocOpenType openType;
					// Maps the theme item type to a docking mode. For example, eStMzDecomposition
					// gives ExcelInternalDockingBottom, and any type not listed falls to
					// ExcelWithoutButtonPanelDocked.
					switch (starObj.ThemeItem.Type)
					{
						case ELanravanThemeItemType.eStMzMarkImportExport:
							openType = EExcelDocOpenType.ExcelDockedInButtonPanel;
							break;
						case ELanravanThemeItemType.eStMzMarkReport:
							openType = EExcelDocOpenType.ExcelDocked;
							break;
						case ELanravanThemeItemType.eStMzXlreport:
							openType = EExcelDocOpenType.ExcelDockedInButtonPanel;
							break;
						case ELanravanThemeItemType.eStMzCollectionImportExport:
							openType = EExcelDocOpenType.ExcelDocked;
							break;
						case ELanravanThemeItemType.eStMzCustomUi:
							openType = EExcelDocOpenType.ExcelInternalDocking;
							break;
						case ELanravanThemeItemType.eStMzDecomposition:
							openType = EExcelDocOpenType.ExcelInternalDockingBottom;
							break;
						default:
							openType = EExcelDocOpenType.ExcelWithoutButtonPanelDocked;
							break;
					}

					// The two internal-docking modes bypass CallXylona and hand the path to
					// CallFile. For those modes, openType only decides the route.
					if (openType != EExcelDocOpenType.ExcelInternalDockingBottom &&
					    openType != EExcelDocOpenType.ExcelInternalDocking)
					{
						Logger.Log("CallXylonaOrXlrRepositorySheet");
						Helpers.XylonaHelper.CallXylona(starObj, StarMainPage, openType, xylSheetPath, "", "", "", isXlreportIn, "");
					}
					else
						Helpers.XylonaHelper.CallFile(xylSheetPath);
				}
			}
		}

		/// <summary>
		/// Opens a local sheet docked, with no StarObj and empty server and password arguments.
		/// Exceptions from the open are logged, not rethrown. A missing file shows a localized info
		/// dialog that is not awaited, so the method returns before the dialog closes.
		/// </summary>
		private void CallXylonaSheetFromFileSystem(string fileNameIn)
		{
			if (File.Exists(fileNameIn))
			{
				try
				{
					var cryptpw = "";
					var server = "";
					var serverurl = "";
					var utfCryptPw = "";
					Logger.Log("CallXylonaSheetFromFileSystem");
					Helpers.XylonaHelper.CallXylona(null, StarMainPage, EExcelDocOpenType.ExcelDocked, fileNameIn, cryptpw,
						server, serverurl, false, utfCryptPw);
				}
				catch (Exception ex)
				{
					PresHelper.WriteToDebug(ex, 152, "CallXylonaSheetFromFileSystem");
				}
			}
			else
			{
				var msg = "XylonaSheetNotFound".GetLocalized();
				StarMainPage.DialogService.ShowInfoDialogAsync(msg, "OK", "LANRAVAN.starlight+", 500, 300, false);
			}
		}

		/// <summary>
		/// Only buttons whose Tag is a ButtonBaseObj are handled. The method first collapses every
		/// menu-adapter tree on the page and raises it to z-index 999. It then shows the objects
		/// named by MenuChild, so at most the child menu stays open. The foreach casts each page
		/// item to StarObj, which throws InvalidCastException for any other item type.
		/// </summary>
		private void CheckMenuAdapaterOnMouseEnter(Button button, StarPage page)
		{
			var buttonObj = button.Tag as ButtonBaseObj;
			if (buttonObj != null)
			{
				foreach (StarObj obj in page)
				{
					var treemenu = obj.SilverlightControlOriginalFe as CommonControls.Controls.Common.Tree;
					var treeObj = obj.PresObj as TreeBaseObj;
					if (treeObj != null && treemenu != null && treeObj.MenuAdapater)
					{
						obj.SilverlightControlOriginalFe.Visibility = Visibility.Collapsed;
						Panel.SetZIndex(obj.SilverlightControlOriginalFe, 999);
					}
				}

				if (!string.IsNullOrEmpty(buttonObj.MenuChild))
				{
					foreach (StarObj obj in page)
					{
						// A matching object is made visible in both its wrapped and original
						// elements and made hit-testable, so the reopened menu accepts clicks.
						if (obj.PresObj.Name == buttonObj.MenuChild)
						{
							obj.SilverlightControlWrappedFe.Visibility = Visibility.Visible;
							obj.SilverlightControlOriginalFe.Visibility = Visibility.Visible;
							obj.SilverlightControlOriginalFe.IsHitTestVisible = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Trees that are not menu adapters are ignored. For a menu adapter, the original control
		/// is looked up by the tree's Uid and collapsed when the pointer leaves.
		/// </summary>
		private void CheckMenuAdapaterOnMouseLeave(CommonControls.Controls.Common.Tree tree)
		{
			var treeObj = tree.Tag as TreeBaseObj;
			if (treeObj == null || treeObj.MenuAdapater == false) return;
			var control =
				StarMainPage.StarObjectInfoList[treeObj.Uid].GetSilverlightControlOriginalFe() as FrameworkElement;
			if (control != null && treeObj.MenuAdapater)
			{
				control.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Refreshes the menu-adapter status first, then applies the hover logic to the active page
		/// and, when one exists, to the layout page.
		/// </summary>
		private void CheckTreeMenuOnMouseEnter(Button button)
		{
			if (this.StarMainPage != null)
			{
				this.StarMainPage.CheckMenuAdapaterStatus();
				CheckMenuAdapaterOnMouseEnter(button, this.StarMainPage.ActPage as StarPage);
				if (this.StarMainPage.LayoutPage != null)
				{
					CheckMenuAdapaterOnMouseEnter(button, this.StarMainPage.LayoutPage as StarPage);
				}
			}
			else
			{
				Logger.Log("StarObj.CheckTreeMenuOnMouseEnter starmainpage == null");
			}
		}

		private void CheckTreeMenuOnMouseLeave(CommonControls.Controls.Common.Tree tree)
		{
			CheckMenuAdapaterOnMouseLeave(tree);
		}

		/// <summary>
		/// Runs, in list order and one after another, each action that is not disabled and whose
		/// ActionEvent matches. Each action runs with resetbusy false. An exception stops the
		/// remaining actions and is only logged.
		/// </summary>
		private async Task ExecuteActions(object sender, List<ServerAction> actions, EActionEvent filterEvent, bool doThread, bool clearThread)
		{
			try
			{
				// A page set from the server is treated as an object open, so it runs the
				// eOnAfterOpenObject actions.
				if (filterEvent == EActionEvent.eOnAfterSetCurrentPageFromServer)
				{
					filterEvent = EActionEvent.eOnAfterOpenObject;
				}

				foreach (var act in actions)
				{
					if (!act.DisableAction && act.ActionEvent == filterEvent)
					{
						await ExecuteInternalAction(sender, act, doThread, resetbusy: false);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Log(string.Format("CallSaveEvents Exc: {0}", ex));
				PresHelper.WriteToDebug(ex, 251, "ExecuteActions");
			}
		}

		/// <summary>
		/// Sends an eClearData action to the target. When only TargetName is given, the target is
		/// resolved on the active page and stored back into actionIn.Target, so later runs of the
		/// same action skip the lookup.
		/// </summary>
		private async Task ClearDataOption(object sender, ServerAction actionIn, bool dothread, bool resetbusy)
		{
			var localAction = new ServerAction();
			localAction.ActionType = EActionType.eClearData;
			if (actionIn.Target == null && !string.IsNullOrWhiteSpace(actionIn.TargetName))
			{
				var ctrl = StarMainPage.GetObjByName(StarMainPage.ActPage, actionIn.TargetName);
				actionIn.Target = StarMainPage.StarObjectInfoList[ctrl.Uid].GetSilverlightControlOriginalFe();
			}

			localAction.Target = actionIn.Target;
			StarMainPage.BuildActions.ExecuteServerAction(this, localAction, sender, actionIn.TargetName, dothread, resetbusy);
		}

		/// <summary>
		/// Parses Parameter case-insensitively into a period option. If parsing fails, nothing
		/// changes and no server action is sent.
		/// </summary>
		private void SetPeriodOption(object sender, ServerAction actionIn, bool doThreadIn, bool resetBusyIn)
		{
			Logger.LogDebug("START SetPeriodOption");
			var localAction = new ServerAction();
			StarAnalysisOptions.EPLanravanPeriodOption periodOption;
			if (EnumUtils.TryParse(actionIn.Parameter, true, out periodOption))
			{
				// With a global period option, the project value and the active page are updated
				// before the server action, so both agree with the request.
				if (rtStarMainPage.PresProject.UseGlobalPeriodOption)
				{
					rtStarMainPage.PresProject.GlobalPeriodOption = periodOption;
					rtStarMainPage.ActPage.PeriodOption = periodOption;
				}
				SetBusyIndicator("SetPeriodOptions");
				localAction.LanravanPeriodOption = periodOption;
				localAction.ActionType = EActionType.eSetPeriodOptions;
				localAction.Target = actionIn.Target;
				rtStarMainPage.BuildActions.ExecuteServerAction(this, localAction, sender, actionIn.TargetName, doThreadIn, resetBusyIn);
			}
			Logger.LogDebug("END SetPeriodOption");
		}

		/// <summary>
		/// Pushes the control's current state into the page. A checkbox object writes a flag to its
		/// SyncBaseValue. An items object writes the selected caption to SyncBaseValue, or
		/// otherwise sets the actual element.
		/// </summary>
		private void SetObjectSyncBaseValue(object sender)
		{
			if (PresObj is CheckBoxBaseObj)
			{
				if (!string.IsNullOrEmpty(PresObj.SyncBaseValue))
				{
					// Holds "1" when the sender is a checked CheckBox or RadioButton. Any other
					// sender leaves "0".
					var dockPanel = "0";
					var control = sender as NativeControls.CheckBox;

					if (control != null)
					{
						if (control.IsChecked.ConvertToBool())
						{
							dockPanel = "1";
						}
					}
					else
					{
						var radio = sender as NativeControls.RadioButton;
						if (radio != null)
						{
							if (radio.IsChecked.ConvertToBool())
							{
								dockPanel = "1";
							}
						}
					}

					StarMainPage.SetBaseValue(PresObj.SyncBaseValue, dockPanel);
				}

			}
			else if (ItemsObj != null && ItemsObj.Control != null)
			{
				var itemsObj = ItemsObj.ItemsBasisObj;
				var element = ItemsObj.SelectedElement;

				// A SyncBaseValue takes precedence over setting the actual element.
				// DontInfluenceActualElement suppresses the latter. Text and BaseText take the
				// caption in every case.
				if (element != null && itemsObj != null)
				{
					if (!string.IsNullOrEmpty(PresObj.SyncBaseValue))
					{
						StarMainPage.SetBaseValue(PresObj.SyncBaseValue, element.Caption);
					}
					else if (!itemsObj.DontInfluenceActualElement)
					{
						StarMainPage.SetActualElement(itemsObj.StarDim, element, false, true);
					}

					itemsObj.Text = element.Caption;
					ItemsObj.BaseText = element.Caption;
				}
			}
		}

		public async void SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
		{
			// Returns early while blockcal is set, so value writes inside this handler do not
			// recurse.
			if (blockcal || StarMainPage.BlockAllEvents) return;

			if (StarMainPage.BlockAllEvents || this.StarMainPage.StarSettings.DesignerMode == EDesignerMode.eDesigner)
				return;

			var noCallToServer = false;
			var calendObj = PresObj as CalendarBaseObj;
			if (calendObj != null)
			{
				blockcal = true;
				// DateTime.Now is used when e holds anything other than exactly one added item.
				// When e is null, the calendar object's current DateTime is used instead.
				var dateTime = DateTime.Now;
				if (e != null)
				{
					if (e.AddedItems != null && e.AddedItems.Count == 1)
						dateTime = (DateTime) e.AddedItems[0];
				}
				else
				{
					dateTime = calendObj.DateTime;
				}

				// DateTime equality compares ticks. Picking the same day twice sets noCallToServer
				// on the second pick, while the DateTime.Now fallback will practically never equal
				// the previous value.
				noCallToServer = _lastDate.HasValue && _lastDate.GetValueOrDefault() == dateTime;
				this._lastDate = dateTime;
				calendObj.DateTime = dateTime;

				// A layout-page copy of the calendar gets the same DateTime. Its Text is formatted
				// with the current culture.
				if (calendObj.isLayoutObject)
				{
					var layoutObj = StarMainPage.GetLayoutObject(calendObj) as CalendarBaseObj;
					if (layoutObj != null)
					{
						layoutObj.DateTime = dateTime;
					
						layoutObj.Text = dateTime.Date.ToString();
					}
				}
				blockcal = false;
			}

			// For a non-calendar PresObj, noCallToServer stays false and the events always fire.
			if (noCallToServer)
				return;
			await CallEvents(sender, "SelectionI", EActionEvent.eOnAfterSelectChanged, true);
		}

		/// <summary>
		/// Ignored while events are blocked or in designer mode. Otherwise, the cell double-click
		/// actions run.
		/// </summary>
		public async void CellDoubleClicked(object sender, EventArgs e)
		{
			if (StarMainPage.BlockAllEvents || this.StarMainPage.StarSettings.DesignerMode == EDesignerMode.eDesigner)
				return;

			await CallEvents(sender, "CellDoubleClicked", EActionEvent.eOnCellContentDoubleClicked, false);
		}

		/// <summary>
		/// Replaces any existing RenderTransform with a uniform scale: 1.5 draws the control at
		/// 150% on both axes. A render transform does not change layout size. A control that is not
		/// a FrameworkElement throws on the cast.
		/// </summary>
		public void Rescale(object control, double zoomFactorIn)
		{
			var scaleTransform = new ScaleTransform();
			scaleTransform.ScaleX = zoomFactorIn;
			scaleTransform.ScaleY = zoomFactorIn;
			((FrameworkElement) control).RenderTransform = scaleTransform;
		}

		/// <summary>
		/// Drills down on the first row element. This runs only if CheckDrillUpAndDown allows it
		/// and the first row-view dimension has more than two elements. A row without an Element
		/// falls back to an exact caption lookup in that dimension.
		/// </summary>
		private void DrillDownRows(StarObj starobj, bool withfather)
		{
			if (CheckDrillUpAndDown(true, false, true))
			{
				CalvoVia.MetaInfos.StarDims list;
				StarNavigationUtilities.GetColOrRowViewList(starobj.LanravanObj.AllPowerData.StarDataset,
					this.StarMainPage.MetaData, false, out list);

				if (list != null && list.Count > 0 && list[0].Elements != null && list[0].Elements.Count > 2)
				{
					var element = starobj.LanravanObj.AllPowerData.StarDataset.Rows[0].Element;
					var currentDim = list[0];

					if (element == null && currentDim != null)
					{
						element = StarMainPage.MetaData.Dims.GetElementByCaption(currentDim.DimId,
							starobj.LanravanObj.AllPowerData.StarDataset.Rows[0].Caption, CalvoVia.MetaInfos.MetaData.ESearchOption.Exact);
					}

					starobj.LanravanObj.DrillUpOrDownRowNeu(null, starobj, element, currentDim, true,
						withfather, null, null);
				}
			}
		}

		/// <summary>
		/// Column counterpart of DrillDownRows. It uses the first column and the column view list,
		/// and the call takes no withfather flag.
		/// </summary>
		private void DrillDownCols(StarObj starobj)
		{
			if (CheckDrillUpAndDown(true, true, true))
			{
				CalvoVia.MetaInfos.StarDims list;

				StarNavigationUtilities.GetColOrRowViewList(starobj.LanravanObj.AllPowerData.StarDataset, this.StarMainPage.MetaData, true, out list);
				if (list != null && list.Count > 0 && list[0].Elements != null && list[0].Elements.Count > 2)
				{
					var element = starobj.LanravanObj.AllPowerData.StarDataset.Cols[0].Element;
					var currentDim = list[0];

					if (element == null && currentDim != null)
					{
						element = StarMainPage.MetaData.Dims.GetElementByCaption(currentDim.DimId,
							starobj.LanravanObj.AllPowerData.StarDataset.Cols[0].Caption, CalvoVia.MetaInfos.MetaData.ESearchOption.Exact);
					}

					starobj.LanravanObj.DrillUpOrDownColNeu(null, starobj, element, currentDim, true, null, null);
				}
			}
		}

		/// <summary>
		/// Same checks and element lookup as DrillDownRows, but passes false so the row drills up.
		/// </summary>
		private void DrillUpRows(StarObj starobj, bool withfather)
		{
			if (CheckDrillUpAndDown(true, false, false))
			{
				CalvoVia.MetaInfos.StarDims list;
				StarNavigationUtilities.GetColOrRowViewList(starobj.LanravanObj.AllPowerData.StarDataset,
					this.StarMainPage.MetaData, false, out list);
				if (list != null && list.Count > 0 && list[0].Elements != null && list[0].Elements.Count > 2)
				{
					var element = starobj.LanravanObj.AllPowerData.StarDataset.Rows[0].Element;
					var currentDim = list[0];

					if (element == null && currentDim != null)
					{
						element = StarMainPage.MetaData.Dims.GetElementByCaption(currentDim.DimId,
							starobj.LanravanObj.AllPowerData.StarDataset.Rows[0].Caption, CalvoVia.MetaInfos.MetaData.ESearchOption.Exact);
					}

					starobj.LanravanObj.DrillUpOrDownRowNeu(null, starobj, element, currentDim, false,
						withfather, null, null);
				}
			}
		}

		/// <summary>
		/// Shows nothing when the user has no favorite pages. Otherwise, it opens a 276 by 360
		/// favorites dialog listing the favorites in stored order; the dialog result is not used.
		/// </summary>
		private async Task AllFavoritesForm()
		{
			var anzahlFavoriten = StarMainPage.StarSettings.UserSettings.FavoritePages.Count;
			if (anzahlFavoriten > 0)
			{
				var headerText = "Favoriten".GetLocalized();
				var favoritformViewmodel = Helpers.PresentationInstances.Container.Resolve<FavoritesViewModel>();

				favoritformViewmodel.Height = 360;
				favoritformViewmodel.Width = 276;
				favoritformViewmodel.Title = headerText;

				var arr = new string[anzahlFavoriten];
				var i = 0 ;
				foreach (var item in StarMainPage.StarSettings.UserSettings.FavoritePages)
				{
					arr[i] = item;
					i++;
				}

				favoritformViewmodel.StarMainPage = StarMainPage;
				favoritformViewmodel.FavoritePages = arr;

				await DialogService.ShowContentDialogWithResultAsync<IFavorites>(favoritformViewmodel, "OK",
					"cancel".GetLocalized(), favoritformViewmodel.Width.Value, favoritformViewmodel.Height.Value);
			}
		}

		/// <summary>
		/// Non-Control wrapped elements are ignored. IsEnabled is queued at Background priority, so
		/// it applies after pending higher-priority dispatcher work.
		/// </summary>
		public void SetEnabled(bool enabled)
		{
			var control = SilverlightControlWrappedFe as Control;
			if (control != null)
			{
				Dispatcher.BeginInvoke(() => { control.IsEnabled = enabled; }, DispatcherPriority.Background, null);
			}
		}

		/// <summary>
		/// Target may be a standard control, whose StarObj gets CanRaiseAction, a StarObj, or a
		/// plain FrameworkElement. IsEnabled is deferred through the Dispatcher, but
		/// IsHitTestVisible is set at once and only when enabling; disabling leaves it unchanged.
		/// </summary>
		private void SetEnabled(bool enabled, ServerAction action)
		{
			var ctrl = action.Target as CommonControls.Controls.IStandardLanravanControl;
			if (ctrl != null)
			{
				((StarObj) ctrl.StarObj).CanRaiseAction = enabled;
			}

			var targetStarObj = action.Target as StarObj;
			if (targetStarObj != null)
			{
				var control = targetStarObj.SilverlightControlWrappedFe as Control;
				if (control != null)
				{
					Dispatcher.BeginInvoke(() => { control.IsEnabled = enabled; }, DispatcherPriority.Background, null);

					if (enabled == true)
						control.IsHitTestVisible = true;
				}
			}
			else
			{
				var fe = action.Target as FrameworkElement;
				if (fe != null)
				{
					Dispatcher.BeginInvoke(() => { fe.IsEnabled = enabled; }, DispatcherPriority.Background, null);
					if (enabled == true)
						fe.IsHitTestVisible = true;
				}
			}
		}

		/// <summary>
		/// Acts only on a drag rectangle that carries a Tag. Hit-testing changes only in designer
		/// mode: on show it is queued at Background priority, on hide it is turned off at once.
		/// </summary>
		public void SetVisibleDragRectangle(bool vis)
		{
			var rect = DragRectangle;
			if (rect != null && rect.Tag != null)
			{
				if (vis == true)
				{
					rect.Visibility = Visibility.Visible;
					if (this.StarMainPage.StarSettings.DesignerMode == EDesignerMode.eDesigner)
					{
						this.Dispatcher.BeginInvoke(() => { rect.IsHitTestVisible = true; }, DispatcherPriority.Background, null);
					}
				}
				else
				{
					rect.Visibility = Visibility.Collapsed;
					if (this.StarMainPage.StarSettings.DesignerMode == EDesignerMode.eDesigner)
					{
						rect.IsHitTestVisible = false;
					}
				}
			}
		}
	}
}
