/*
 * Lets the user pick a comparison type for a table from a combo box and, for the types that need
 * chosen elements, opens a selection dialog before telling the parent TableViewControl to apply
 * the comparison. Init stores the result, helper, parent view and accordion, then queues
 * FillOptions on the dispatcher to fill the combo box. Combo changes go through
 * cmbComparisonTypes_SelectionChanged to a per-type async handler, and the config button reopens
 * the dialog for the current type. ShowComparisonDialog sets the shared flags rtContentChanged and
 * rtContentComparisonAbort, which callers read afterwards to either apply the new elements or
 * restore saved ones and revert the combo box. Combo indexes 0 to 5 map to None, PreviousYear,
 * PreviousYearPlus, PreviousPeriod, Scenario and Vip.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Table;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using Syncfusion.Windows.Controls.Layout;
using Unity;

namespace SolriNia.WPF.TableSidebar;

/// <summary>
/// Interaktionslogik für TableSidebarComparisonControl.xaml
/// </summary>
public partial class TableSidebarComparisonControl : UserControl, IDisposable
{
#region Fields

	private readonly IDispatcherHelper _dispatcher;
	private readonly IWcfConnector _wcfConnector;
	/// <summary>
	/// Held per instance of this control and set through Init or the AllPowerResult setter.
	/// </summary>
	private AllPowerResult allPowerResult;
	private StarCube starCube;
	private IStarHelper rtStarHelper;
	/// <summary>
	/// Combo indexes for which SetComparisonButtonEnabled turns the config button on.
	/// SetComparisonButtonsChecked assigns these indexes for PreviousYearPlus, Scenario and Vip,
	/// and btnConfigComparison_Click handles the same three.
	/// </summary>
	private static readonly int[] AllowedStates = { 2, 4, 5 };
	/// <summary>
	/// Reset to false at the start of ShowComparisonDialog and set to true when the dialog is
	/// accepted with at least two elements. The per-type handlers read it after the dialog returns.
	/// </summary>
	private bool rtContentChanged;
	/// <summary>
	/// Set when the dialog is cancelled, or accepted with fewer than two elements. It triggers the
	/// restore-and-revert branch in the Pap and Scenario handlers.
	/// </summary>
	private bool rtContentComparisonAbort;
	private SfAccordion rtCtlAccordion;
	private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
	/// <summary>
	/// True while the combo box is being filled or a type handler runs.
	/// cmbComparisonTypes_SelectionChanged ignores changes while it is set, so programmatic index
	/// changes in those phases do not start another handler.
	/// </summary>
	private bool rtHandlerBusy;
	/// <summary>
	/// Only read by FillOptions, so a value set after the dispatched FillOptions has run has no
	/// effect until the combo box is filled again.
	/// </summary>
	private double rtLabelFontSize;
	private bool rtDisposed;
	private TableViewControl rtParentViewControl;
	/// <summary>
	/// Clone taken by CheckIfClearComparisonElements before it clears the list. Handlers copy it
	/// back on abort and then null it, so a later abort does not restore an outdated list.
	/// </summary>
	private List<StarSubsetElement> savedComparisonElements;
	/// <summary>
	/// Display text of the item being left. RevertToPreviousComboboxSelection matches it against
	/// the localized labels of each comparison type.
	/// </summary>
	private string previousComboboxSelection;
#endregion

#region Constructors

	/// <summary>
	/// The dispatcher and WCF connector are resolved from the shared container. The settings flag
	/// gives both the combo box and the config button a white background; otherwise only the combo
	/// box is set, to transparent.
	/// </summary>
	public TableSidebarComparisonControl()
	{
		this._dispatcher = StaticInstances.Container.Resolve<IDispatcherHelper>();
		this._wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>();

		this.InitializeComponent();
		if (_wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
		{
			var sb = new SolidColorBrush(Colors.White);
			this.cmbComparisonTypes.Background = sb;
			this.btnConfigComparison.Background = sb;
		}
		else
		{
			this.cmbComparisonTypes.Background = new SolidColorBrush(Colors.Transparent);
		}
	}

	#endregion

	#region Properties

	/// <summary>
	/// Replaces the result that every handler reads. Unlike Init, it does not recompute starCube or
	/// refill the combo box.
	/// </summary>
	public AllPowerResult AllPowerResult
	{
		set => allPowerResult = value;
	}

	public double LabelFontSize
	{
		set => rtLabelFontSize = value;
	}
	#endregion
	#region Methods

	/// <summary>
	/// starCube is derived from the new result through the helper, so pmStarHelper must not be
	/// null. A missing TableDef is created before anything reads it. FillOptions is queued on the
	/// dispatcher so the combo box is filled on the UI thread.
	/// </summary>
	public void Init(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, TableViewControl pmParentViewControl, SfAccordion pmAccordion, bool pmSuppressEvents = false)
	{
		allPowerResult = pmAllPowerResult;
		rtStarHelper = pmStarHelper;
		starCube = pmStarHelper.GetStarCube(pmAllPowerResult);
		if (pmAllPowerResult.TableDef == null)
		{
			pmAllPowerResult.TableDef = new PresTableDef();
		}

		this.rtParentViewControl = pmParentViewControl;
		this.rtCtlAccordion = pmAccordion;
		_dispatcher.Run(this.FillOptions);
	}

	/// <summary>
	/// Refills the combo items in the current language. The busy flag keeps the selection change
	/// caused by the refill from being treated as a user choice.
	/// </summary>
	public void Localize()
	{
		this.rtHandlerBusy = true;
		GeneralHelper.FillComparisonItemsLocaliced(allPowerResult.TempDataSource.AnalysisOptions.DataOptions, this.cmbComparisonTypes, this.btnConfigComparison);
		this.rtHandlerBusy = false;
	}

	/// <summary>
	/// Only indexes 2, 4 and 5 open the element dialog. Every index still ends by setting the
	/// accordion index.
	/// </summary>
	private async void btnConfigComparison_Click(object sender, RoutedEventArgs e)
	{
		if (this.cmbComparisonTypes.SelectedIndex == 2)
		{
			await ConfigComparisonPrevYearPlus();
		}
		else if (this.cmbComparisonTypes.SelectedIndex == 4)
		{
			await ConfigComparisonScenario();
		}
		else if (this.cmbComparisonTypes.SelectedIndex == 5)
		{
			await ConfigComparisonPap();
		}

		this.rtCtlAccordion.SelectedIndex = 3;
	}

	/// <summary>
	/// Only the first element is inspected. If it is unresolved (Element null), the list is kept
	/// only when its ElementId splits at '.' into exactly two parts and its DimId resolves to a
	/// dimension of the requested type. For example, "A.B" on a Version dimension is kept for
	/// Version, while "A" or "A.B.C" is cloned away and cleared. A resolved element is cleared only
	/// when its Dim is set and has a different type; a null Dim keeps the list.
	/// </summary>
	private void CheckIfClearComparisonElements(EStarDimType pmDimTypeIn)
	{
		if (allPowerResult.TempDataSource.ComparisonElements is { Count: > 0 })
		{
			var element = allPowerResult.TempDataSource.ComparisonElements[0].Element;
			if (element == null)
			{
				var sse = allPowerResult.TempDataSource.ComparisonElements[0];
				var sp = sse?.ElementId.Split(new[] { '.' });
				if (sp is { Length: 2 })
				{
					var dim = rtStarHelper.GetDimFromDimId(sse.DimId, true);
					if (dim != null)
					{
						if (dim.Type == pmDimTypeIn)
						{
							// dimension elements fit! ok -> OK
							this.rtContentChanged = true;
							return;
						}
					}
				}

				// Elements are from another dimension -> clear
				savedComparisonElements = ProtobufHelper.Clone(allPowerResult.TempDataSource.ComparisonElements);
				allPowerResult.TempDataSource.ComparisonElements.Clear();
			}
			else
			{
				if (element.Dim != null)
				{
					if (element.Dim.Type != pmDimTypeIn)
					{
						// Elements are from another dimension
						savedComparisonElements = ProtobufHelper.Clone(allPowerResult.TempDataSource.ComparisonElements);
						allPowerResult.TempDataSource.ComparisonElements.Clear();
					}
				}
			}
		}
	}

	/// <summary>
	/// Ids come from ElementId, falling back to Element.ID when the id is empty. When the first two
	/// ids match and the first element carries extensions, that first element is dropped. For
	/// example, [X with extensions, X, Y] becomes [X, Y], which fits the two-element limit the Vip
	/// dialog sets.
	/// </summary>
	private void CheckVipElements()
	{
		if (allPowerResult.TempDataSource.ComparisonElements?.Count >= 2)
		{
			var elId1 = allPowerResult.TempDataSource.ComparisonElements[0].ElementId;
			var elId2 = allPowerResult.TempDataSource.ComparisonElements[1].ElementId;
			if (string.IsNullOrEmpty(elId1) && allPowerResult.TempDataSource.ComparisonElements[0].Element != null)
			{
				elId1 = allPowerResult.TempDataSource.ComparisonElements[0].Element.ID;
			}

			if (string.IsNullOrEmpty(elId2) && allPowerResult.TempDataSource.ComparisonElements[1].Element != null)
			{
				elId2 = allPowerResult.TempDataSource.ComparisonElements[1].Element.ID;
			}

			if (elId2 != null && elId1 != null && elId1.Equals(elId2) && allPowerResult.TempDataSource.ComparisonElements[0].Extensions is
				    {
					    Count: > 0
				    })
			{
				// 'VIP-Data': remove BaseElement not allowed!
				allPowerResult.TempDataSource.ComparisonElements.RemoveAt(0);
			}
		}
	}

	private async void cmbComparisonTypes_SelectionChanged(object pmSender, SelectionChangedEventArgs pmE)
	{
		// The previous item is recorded before the busy check, so programmatic changes update it
		// too. On the very first selection nothing is removed, so the newly added item is stored
		// instead.
		if (pmE.RemovedItems.Count == 1)
		{
			this.previousComboboxSelection = pmE.RemovedItems[0].ToString();
		}
		else
		{
			this.previousComboboxSelection = pmE.AddedItems[0].ToString();
		}

		if (this.rtHandlerBusy == false)
		{
			// Disabled for every path. Only the PreviousYearPlus, Scenario and Vip paths can
			// re-enable it, through SetComparisonButtonEnabled.
			this.btnConfigComparison.IsEnabled = false;
			if (this.cmbComparisonTypes.SelectedIndex == 0)
			{
				await this.rtParentViewControl.ComparisonTypesChanged(EStarComparison.None);
			}
			else if (this.cmbComparisonTypes.SelectedIndex == 1)
			{
				await this.rtParentViewControl.ComparisonTypesChanged(EStarComparison.PreviousYear);
			}
			else if (this.cmbComparisonTypes.SelectedIndex == 2)
			{
				await ComparisonPrevYearPlusAsync();
			}
			else switch (this.cmbComparisonTypes.SelectedIndex)
				{
					case 3:
					{
						// show warning if Comparison with previous period is not available for time dimensions
						var currentColStarDim = rtStarHelper.GetDimFromDimId(allPowerResult.TempDataSource.ColSubsets.Subsets[0].DimId, true);
						var currentRowStarDim = rtStarHelper.GetDimFromDimId(allPowerResult.TempDataSource.RowSubsets.Subsets[0].DimId, true);
						if (currentColStarDim.Type == EStarDimType.HVariable || currentRowStarDim.Type == EStarDimType.HVariable)
						{
							if (allPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ShowHistHorizontal) == false)
							{
								// The handler is detached during the revert so that setting the
								// index back does not run this method again. It is reattached
								// before the dialog is shown.
								this.cmbComparisonTypes.SelectionChanged -= cmbComparisonTypes_SelectionChanged;
								await RevertToPreviousComboboxSelection();
								this.cmbComparisonTypes.SelectionChanged += cmbComparisonTypes_SelectionChanged;

								await StaticInstances.Container.Resolve<IDialogService>().ShowDialogWithResultAsync(new DialogPar()
								{
									Content = nameof(ResKeys.ComparisonPrevPeriodNotAvailable),
									IsLocalized = false,
									Width = 600,
									Height = 200,
									DialogType = DialogType.OkOnly,
									CanResize = false
								}).ConfigureAwait(true);
								// Leaving the switch here skips ComparisonTypesChanged, so the
								// parent view keeps its previous comparison.
								break;
							}
						}

						await this.rtParentViewControl.ComparisonTypesChanged(EStarComparison.PreviousPeriod, allPowerResult.TempDataSource.ComparisonElements);
						break;
					}
					case 4:
						await ComparisonScenarioAsync();
						break;
					case 5:
						await ComparisonPapAsync();
						break;
				}

			this.rtCtlAccordion.SelectedIndex = 3;
		}
	}

	/// <summary>
	/// Vip comparison picks from the Version dimension. If the dialog yields a changed selection,
	/// it is applied through SetComparisonButtonsChecked. On abort, the saved elements are restored
	/// and the combo box is reverted with the handler detached. If neither flag is set, nothing is
	/// applied or reverted.
	/// </summary>
	private async Task ComparisonPapAsync()
	{
		if (!this.rtHandlerBusy)
		{
			this.rtHandlerBusy = true;
			this.CheckIfClearComparisonElements(EStarDimType.Version);
			await this.ShowComparisonDialog(EStarComparison.Vip);
			if (this.rtContentChanged)
			{
				await this.SetComparisonButtonsChecked(EStarComparison.Vip);
			}
			else if (rtContentComparisonAbort)
			{
				this.cmbComparisonTypes.SelectionChanged -= cmbComparisonTypes_SelectionChanged;
				if (savedComparisonElements != null)
				{
					allPowerResult.TempDataSource.ComparisonElements = ProtobufHelper.Clone(savedComparisonElements);
					savedComparisonElements = null;
				}

				await RevertToPreviousComboboxSelection();
				this.cmbComparisonTypes.SelectionChanged += cmbComparisonTypes_SelectionChanged;
			}

			this.rtHandlerBusy = false;
		}
	}

	/// <summary>
	/// Each branch reverts with setHistory and doRecalc both false. If the stored text matches none
	/// of the localized labels, nothing changes.
	/// </summary>
	private async Task RevertToPreviousComboboxSelection()
	{
		if (previousComboboxSelection.Equals(ResKeys.ComparisonNone.GetLocalized()))
			await SetComparisonButtonsChecked(EStarComparison.None, false, false);
		else if (previousComboboxSelection.Equals(ResKeys.ComparisonPreviousYear.GetLocalized()))
			await SetComparisonButtonsChecked(EStarComparison.PreviousYear, false, false);
		else if (previousComboboxSelection.Equals(ResKeys.ComparisonPreviousYearPlus.GetLocalized()))
			await SetComparisonButtonsChecked(EStarComparison.PreviousYearPlus, false, false);
		else if (previousComboboxSelection.Equals(ResKeys.ComparisonPreviousPeriod.GetLocalized()))
			await SetComparisonButtonsChecked(EStarComparison.PreviousPeriod, false, false);
		else if (previousComboboxSelection.Equals(ResKeys.ComparisonScenario.GetLocalized()))
			await SetComparisonButtonsChecked(EStarComparison.Scenario, false, false);
		else if (previousComboboxSelection.Equals("ComparisonVIP".GetLocalized()))
			await SetComparisonButtonsChecked(EStarComparison.Vip, false, false);
	}

	/// <summary>
	/// Unlike the Scenario and Pap handlers, this one restores and reverts whenever the dialog did
	/// not produce a changed selection, not only on an explicit abort. It applies the result with
	/// ComparisonTypesChanged directly, so the combo index and button state are not set here.
	/// </summary>
	private async Task ComparisonPrevYearPlusAsync()
	{
		if (!this.rtHandlerBusy)
		{
			this.rtHandlerBusy = true;
			this.CheckIfClearComparisonElements(EStarDimType.TimeDimPrev);
			if (allPowerResult.TempDataSource.ComparisonElements == null || allPowerResult.TempDataSource.ComparisonElements.Count < 2)
			{
				foreach (var element in allPowerResult.StarDataset.Slicers)
				{
					if (element.Dim?.Type == EStarDimType.TimeDim)
					{
						var id = element.ID;
						var viewId = element.ViewId;
						break;
					}
				}
			}

			await this.ShowComparisonDialog(EStarComparison.PreviousYearPlus);

			if (rtContentChanged)
			{
				await this.rtParentViewControl.ComparisonTypesChanged(EStarComparison.PreviousYearPlus, allPowerResult.TempDataSource.ComparisonElements);
			}
			else
			{
				cmbComparisonTypes.SelectionChanged -= cmbComparisonTypes_SelectionChanged;
				if (savedComparisonElements != null)
				{
					allPowerResult.TempDataSource.ComparisonElements = ProtobufHelper.Clone(savedComparisonElements);
					savedComparisonElements = null;
				}

				await RevertToPreviousComboboxSelection();
				cmbComparisonTypes.SelectionChanged += cmbComparisonTypes_SelectionChanged;
			}

			this.rtHandlerBusy = false;
		}
	}

	private async Task ComparisonScenarioAsync()
	{
		if (!this.rtHandlerBusy)
		{
			// Runs before the dimension check. For example, with the option set, a three-element
			// list [base, s1, s2] becomes [s1, s2].
			this.rtHandlerBusy = true;
			// Version does not exist in model flag anymore -> remove ComparisonElements[0]: DO NOT REMOVE!
			if (allPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.VersionDoesNotExistInModel) &&
			    allPowerResult.TempDataSource.ComparisonElements?.Count == 3)
			{
				allPowerResult.TempDataSource.ComparisonElements.RemoveAt(0);
			}

			this.CheckIfClearComparisonElements(EStarDimType.Version); // scenario --> version
			await this.ShowComparisonDialog(EStarComparison.Scenario);
			if (this.rtContentChanged)
			{
				await this.SetComparisonButtonsChecked(EStarComparison.Scenario);
			}
			else if (rtContentComparisonAbort)
			{
				this.cmbComparisonTypes.SelectionChanged -= cmbComparisonTypes_SelectionChanged;
				if (savedComparisonElements != null)
				{
					allPowerResult.TempDataSource.ComparisonElements = ProtobufHelper.Clone(savedComparisonElements);
					savedComparisonElements = null;
				}

				await RevertToPreviousComboboxSelection();
				this.cmbComparisonTypes.SelectionChanged += cmbComparisonTypes_SelectionChanged;
			}

			this.rtHandlerBusy = false;
		}
	}

	/// <summary>
	/// Config-button path for Vip. It does not set rtHandlerBusy, and it falls back to None when
	/// the accepted list holds fewer than two elements.
	/// </summary>
	private async Task ConfigComparisonPap()
	{
		this.CheckIfClearComparisonElements(EStarDimType.Version);
		await this.ShowComparisonDialog(EStarComparison.Vip);
		if (this.rtContentChanged)
		{
			if (allPowerResult.TempDataSource.ComparisonElements.Count < 2)
			{
				await this.SetComparisonButtonsChecked(EStarComparison.None);
			}
			else
			{
				await this.SetComparisonButtonsChecked(EStarComparison.Vip);
			}
		}
	}

	/// <summary>
	/// Like the other config paths, except that the fallback to None passes setHistory false.
	/// </summary>
	private async Task ConfigComparisonPrevYearPlus()
	{
		this.CheckIfClearComparisonElements(EStarDimType.TimeDimPrev);
		await this.ShowComparisonDialog(EStarComparison.PreviousYearPlus);
		if (this.rtContentChanged)
		{
			if (allPowerResult.TempDataSource.ComparisonElements?.Count < 2)
			{
				await this.SetComparisonButtonsChecked(EStarComparison.None, false);
			}
			else
			{
				await this.SetComparisonButtonsChecked(EStarComparison.PreviousYearPlus);
			}
		}
	}

	/// <summary>
	/// Config-button path for Scenario. The fallback to None does not record history.
	/// </summary>
	private async Task ConfigComparisonScenario()
	{
		this.CheckIfClearComparisonElements(EStarDimType.Version); // scenario --> version
		await this.ShowComparisonDialog(EStarComparison.Scenario);
		if (this.rtContentChanged)
		{
			if (allPowerResult.TempDataSource.ComparisonElements.Count < 2)
			{
				await this.SetComparisonButtonsChecked(EStarComparison.None, false);
			}
			else
			{
				await this.SetComparisonButtonsChecked(EStarComparison.Scenario);
			}
		}
	}

	private void FillOptions()
	{
		// The label size must already be set. The width is fixed regardless of the items.
		this.cmbComparisonTypes.FontSize = rtLabelFontSize;
		this.cmbComparisonTypes.Width = 140;

		this.rtHandlerBusy = true;

		GeneralHelper.FillComparisonItemsLocaliced(allPowerResult.TempDataSource.AnalysisOptions.DataOptions, this.cmbComparisonTypes, this.btnConfigComparison);

		// The config button gets a highlight color when any comparison elements exist or either
		// history option is set, and plain black otherwise.
		if (allPowerResult.TempDataSource.ComparisonElements?.Count > 0 || 
		    allPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ShowHistHorizontal) ||
		    allPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AddVersionBaseData))
		{
			this.btnConfigComparison.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 13, 120, 170));
		} 
		else
		{
			this.btnConfigComparison.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 0, 0));
		}

		if (allPowerResult.TempDataSource.StarAttributes is { Count: > 0 })
		{
			// For example, two elements give "2 " followed by the localized word. A null list
			// interpolates as empty, leaving only the word.
			this.lblComparisonCount.Text = $"{allPowerResult.TempDataSource.ComparisonElements?.Count} {ResKeys.chosen.GetLocalized()}";
		}
		else
		{
			this.lblComparisonCount.Text = "";
		}
		this.rtHandlerBusy = false;
	}

	/// <summary>
	/// This only ever enables the button. Disabling happens at the start of
	/// SetComparisonButtonsChecked and in the selection handler.
	/// </summary>
	private void SetComparisonButtonEnabled()
	{
		if (AllowedStates.Contains(this.cmbComparisonTypes.SelectedIndex))
		{
			this.btnConfigComparison.IsEnabled = true;
		}
	}

	/// <summary>
	/// Sets the Comparison buttons
	/// </summary>
	/// <param name="pmComparisonType"></param>
	/// <param name="setHistory"></param>
	/// <param name="doRecalc"></param>
	/// <returns></returns>
	private async Task SetComparisonButtonsChecked(EStarComparison pmComparisonType, bool setHistory = true, bool doRecalc = true)
	{
		Logger.LogDebug($"START SetComparisonButtonsChecked ComparisonType={pmComparisonType}");

		// Setting SelectedIndex below raises SelectionChanged. That call is ignored only while
		// rtHandlerBusy is set or the handler is detached. None and PreviousYear pass a null
		// element list, and only Scenario and Vip forward doRecalc.
		this.btnConfigComparison.IsEnabled = false;

		if (pmComparisonType == EStarComparison.None)
		{
			this.cmbComparisonTypes.SelectedIndex = 0;
			await this.rtParentViewControl.ComparisonTypesChanged(pmComparisonType, null, setHistory); // clear Comparison working lists!
		}
		else if (pmComparisonType == EStarComparison.PreviousYear)
		{
			this.cmbComparisonTypes.SelectedIndex = 1;
			await this.rtParentViewControl.ComparisonTypesChanged(pmComparisonType, null, setHistory); // clear Comparison working lists!
		}
		else if (pmComparisonType == EStarComparison.PreviousYearPlus)
		{
			this.cmbComparisonTypes.SelectedIndex = 2;
			this.SetComparisonButtonEnabled();
			Logger.LogDebug("-> rtParentViewControl.ComparisonTypesChanged");
			await this.rtParentViewControl.ComparisonTypesChanged(pmComparisonType, allPowerResult.TempDataSource.ComparisonElements, setHistory);
			Logger.LogDebug("<- rtParentViewControl.ComparisonTypesChanged");
		}
		else if (pmComparisonType == EStarComparison.PreviousPeriod)
		{
			this.cmbComparisonTypes.SelectedIndex = 3;
			await this.rtParentViewControl.ComparisonTypesChanged(pmComparisonType, allPowerResult.TempDataSource.ComparisonElements, setHistory);
		}
		else if (pmComparisonType == EStarComparison.Scenario)
		{
			this.cmbComparisonTypes.SelectedIndex = 4;
			this.SetComparisonButtonEnabled();
			await this.rtParentViewControl.ComparisonTypesChanged(pmComparisonType, allPowerResult.TempDataSource.ComparisonElements, setHistory, doRecalc); // build new Histories
		}
		else if (pmComparisonType == EStarComparison.Vip)
		{
			this.cmbComparisonTypes.SelectedIndex = 5;
			this.SetComparisonButtonEnabled();
			await this.rtParentViewControl.ComparisonTypesChanged(pmComparisonType, allPowerResult.TempDataSource.ComparisonElements, setHistory, doRecalc); // build new Histories
		}

		this.rtCtlAccordion.SelectedIndex = 3;
		Logger.LogDebug("END SetComparisonButtonsChecked");
	}

	/// <summary>
	/// The dialog is shown only for PreviousYearPlus, Scenario and Vip. For any other type
	/// lcStarDim stays null, no dialog opens, and both flags remain false after the reset.
	/// </summary>
	private async Task ShowComparisonDialog(EStarComparison pmComparisonType)
	{
		Logger.LogDebug($"START ShowComparisonDialog ComparisonType='{pmComparisonType}");
		this.rtContentChanged = false;
		this.rtContentComparisonAbort = false;

		// The control is disposed when the using block ends, which is after GetComparison has
		// copied the chosen elements out.
		using (var lcComparisonControl = new ComparisonControl())
		{
			// Unlimited for every type except Vip, which caps the selection at two.
			int lcMaxAllowedElements = Int32.MaxValue;
			StarDim lcStarDim = null;
			string lcTitle = "";
			switch (pmComparisonType)
			{
				case EStarComparison.PreviousYearPlus:
					lcStarDim = rtStarHelper.GetDimFromDimType(starCube, EStarDimType.TimeDimPrev, true);
					lcTitle = ResKeys.ElementSelectionPrevYearPlus.GetLocalized();
					break;
				case EStarComparison.Scenario:
					lcStarDim = rtStarHelper.GetDimFromDimType(starCube, EStarDimType.Version, true);
					lcTitle = ResKeys.ElementSelectionScenario.GetLocalized();
					break;
				case EStarComparison.Vip:
					lcStarDim = rtStarHelper.GetDimFromDimType(starCube, EStarDimType.Version, true);
					lcTitle = "ElementSelectionVIP".GetLocalized();
					this.CheckVipElements(); // has to have 2 elements: first = GridBackColor/Base, second = GridForeColor/Comparison
					lcMaxAllowedElements = 2;
					break;
			}

			if (lcStarDim != null)
			{
				// A dimension without loaded elements is completed through the helper before the
				// dialog is initialised. ConfigureAwait(true) keeps the continuation on the UI
				// thread, which the control updates below require.
				if (lcStarDim.Elements == null)
				{
					lcStarDim = await rtStarHelper.AssureMetaData(lcStarDim).ConfigureAwait(true);
				}

				lcComparisonControl.ComparisonTypeTitle = lcTitle;
				lcComparisonControl.Init(starCube, lcStarDim, rtStarHelper, allPowerResult.TempDataSource.ComparisonElements, lcMaxAllowedElements, pmComparisonType);
				var ret = await StaticInstances.Container.Resolve<IDialogService>().ShowDialogWithResultAsync(lcComparisonControl, ResKeys.AcceptChanges.GetLocalized(), ResKeys.cancel.GetLocalized(), 900, 600, null, -1, -1).ConfigureAwait(true);

				if (ret == DialogResult.Ok)
				{
					allPowerResult.TempDataSource.ComparisonElements = lcComparisonControl.GetComparison();
					// Fewer than two elements count as no comparison. The list is cleared and the
					// combo box is set to None without history, and the abort flag lets the Pap
					// and Scenario handlers restore the saved list and revert afterwards.
					if (allPowerResult.TempDataSource.ComparisonElements.Count >= 2)
					{
						this.rtContentChanged = true;
					}
					else
					{
						this.rtContentComparisonAbort = true;
						allPowerResult.TempDataSource.ComparisonElements.Clear();
						await this.SetComparisonButtonsChecked(EStarComparison.None, false);
					}
				}
				else
				{
					// On cancel the element list is left untouched, and the config button is
					// re-enabled if the current index is one of the allowed ones.
					this.rtContentComparisonAbort = true;
					this.SetComparisonButtonEnabled();
				}
			}
		}

		this.rtCtlAccordion.SelectedIndex = 3;
		Logger.LogDebug("END ShowComparisonDialog");
	}

	#endregion

	#region IDisposable

	/// <summary>
	/// Follows the dispose pattern. rtDisposed makes repeated calls a no-op, and the handle is
	/// released only on this explicit path, not from a finalizer.
	/// </summary>
	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}

	private void Dispose(bool pmDisposing)
	{
		if (this.rtDisposed)
		{
			return;
		}

		if (pmDisposing)
		{
			this.rtHandle.Dispose();
		}

		this.rtDisposed = true;
	}

	#endregion
}
