/*
 * Builds a sidebar accordion of table tools for one table result, and a panel of that table's
 * action buttons. TableSidebarAccordionControl.Init stores the result, parent table view and
 * helpers. For each panel it either creates an SfAccordionItem once and adds it, or reuses the
 * cached item's content, then calls that content's Init with the current state. Localize pushes
 * the stored result into the panels, and Dispose disposes each disposable panel before clearing
 * the accordion. TableSidebarActions turns the table definition's visible action buttons into WPF
 * buttons. A click asks the parent view to run the action and then refresh.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Map;
using SolriNia.WPF.MapSidebar;
using SolriNia.WPF.Table;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using Syncfusion.Windows.Controls.Layout;
using Unity;
using Unity.Resolution;

namespace SolriNia.WPF.TableSidebar;

public sealed partial class TableSidebarAccordionControl : UserControl, IDisposable
{
	private readonly IDispatcherHelper _dispatcher;
	private readonly IWcfConnector _wcfConnector;

	/// <summary>
	/// Last result given to Init (when both result and parent view are passed) or to
	/// UpdateControls. Localize and every panel Init read it.
	/// </summary>
	private AllPowerResult rtAllPowerResult;
	/// <summary>
	/// Cached accordion items stay null until Init first builds them. They are never removed, so a
	/// panel added for one result stays visible for later results even when its Init is skipped.
	/// </summary>
	private SfAccordionItem rtAnalysisAccordionItem;
	private SfAccordionItem rtComparisonAccordionItem;
	private SfAccordionItem rtDataAccordionItem;
	private TableViewControl rtParentViewControl;
	private IStarHelper rtStarHelper;
	private CalvoVia.Controls.Table.PresTableDef rtTableDef;
	private SfAccordionItem rtVisualisationAccordionItem;
	private SfAccordionItem rtActionsAccordionItem;
	private SfAccordionItem rtInformationItem;
	private IQueryHelper _queryHelper;

	/// <summary>
	/// Set by Init after the data panel is built. ChangesDecimals dereferences it, so calling that
	/// before Init throws NullReferenceException.
	/// </summary>
	public TableSidebarDataControl rtTableSidebarDataControl;

	/// <summary>
	/// Makes Dispose(bool) run its cleanup at most once.
	/// </summary>
	private bool rtDisposed;
	private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

	public TableSidebarAccordionControl()
	{
		InitializeComponent();
		_dispatcher  = StaticInstances.Container.Resolve<IDispatcherHelper>();
		_wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
		Localize();

		// A null brush from the style helper leaves the control's default background in place.
		Brush lcUserChartBackground = StyleHelper.ApplyAppGuiAppearances(false, "AdhocDocumentStyle");
		if (lcUserChartBackground != null)
		{
			Background = lcUserChartBackground;
		}

		if (_wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
		{
			Foreground = new SolidColorBrush(Colors.White);
		}
	}

	/// <summary>
	/// Forwards the data source to the data panel's decimals dropdown. This needs Init to have run
	/// first.
	/// </summary>
	public void ChangesDecimals(StarDataSource starDataSource)
	{
		rtTableSidebarDataControl.ChangeTheDecimalsDropdown(starDataSource);
	}

	/// <summary>
	/// Init runs in three modes. With both pmAllPowerResult and pmParentViewControl null, it
	/// refreshes the panels from the stored state, and returns if nothing is stored yet. With
	/// exactly one of them null, it returns without changing anything. With both set, it replaces
	/// the stored helper, result, table definition and parent view before rebuilding.
	/// </summary>
	public void Init(IStarHelper pmStarHelper, IQueryHelper queryHelper, AllPowerResult pmAllPowerResult = null, TableViewControl pmParentViewControl = null,
		bool pmKeepSidebarSelection = false)
	{
		// Replaced on every call, even when Init then returns early.
		_queryHelper = queryHelper;
		if (pmAllPowerResult == null && pmParentViewControl == null)
		{
			if (rtAllPowerResult == null && rtTableDef == null)
			{
				return;
			}
		}
		else
		{
			//Set new tables
			if (pmAllPowerResult == null || pmParentViewControl == null)
			{
				return;
			}
			rtStarHelper         = pmStarHelper;
			rtAllPowerResult     = pmAllPowerResult;
			rtTableDef           = pmAllPowerResult.TableDef;
			rtParentViewControl  = pmParentViewControl;
		}

		double lcControlFontSize = 14;
		// At most one panel can be expanded at a time.
		this.ctlTableAccordion.SelectionMode = AccordionSelectionMode.ZeroOrOne;
		if (_wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
		{
			// Only ever switches to the white header template. Nothing here switches it back.
			this.ctlTableAccordion.HeaderTemplate = this.Resources["headerTemplateWhite"] as DataTemplate;
		}

		TableSidebarDataControl lcDataContent;
		if (this.rtDataAccordionItem == null)
		{
			// The container receives pmAllPowerResult for the AllPowerResult constructor
			// parameter. In refresh mode that argument is null.
			lcDataContent = (TableSidebarDataControl)StaticInstances.Container.Resolve<ITableSidebarDataControl>(new ParameterOverride(typeof(AllPowerResult), pmAllPowerResult));
			lcDataContent.Localize();
			lcDataContent.LabelFontSize = lcControlFontSize;
			this.rtDataAccordionItem = new SfAccordionItem
			{
				VerticalContentAlignment = VerticalAlignment.Center,
				BorderThickness          = new Thickness(0.0),
				Margin                   = new Thickness(0, 10, 0, 10),
				Header                   = " " + "Data".GetLocalized(),
				FontSize                 = 18,
				Content                  = lcDataContent
			};
			ctlTableAccordion.Items.Add(rtDataAccordionItem);
		}
		else
		{
			lcDataContent = (TableSidebarDataControl)rtDataAccordionItem.Content;
		}
		// The data panel receives the pmStarHelper argument, while the analysis, comparison and
		// information panels receive the stored rtStarHelper.
		lcDataContent?.Init(rtAllPowerResult, pmStarHelper, rtParentViewControl, ctlTableAccordion, _queryHelper, pmKeepSidebarSelection);
		rtTableSidebarDataControl = lcDataContent;


		TableSidebarVisualisation lcVisualisationContent;
		if (this.rtVisualisationAccordionItem == null)
		{
			lcVisualisationContent = new TableSidebarVisualisation { LabelFontSize = lcControlFontSize };
			this.rtVisualisationAccordionItem = new SfAccordionItem
				{
					VerticalContentAlignment = VerticalAlignment.Center,
					BorderThickness          = new Thickness(0.0),
					Margin                   = new Thickness(0, 10, 0, 10),
					Header                   = " " + "Visualisation".GetLocalized(),
					FontSize                 = 18,
					Content                  = lcVisualisationContent
				};
			// The order of Items.Add fixes the display order: Data, Visualisation and Analysis
			// first, then Actions or Comparisons, then Information.
			ctlTableAccordion.Items.Add(rtVisualisationAccordionItem);
		}
		else
		{
			lcVisualisationContent = (TableSidebarVisualisation)rtVisualisationAccordionItem.Content;
		}
		lcVisualisationContent?.Init(rtAllPowerResult, rtParentViewControl, ctlTableAccordion, pmKeepSidebarSelection);

		TableSidebarAnalysenControl lcAnalyseContent;
		if (this.rtAnalysisAccordionItem == null)
		{
			lcAnalyseContent = (TableSidebarAnalysenControl)StaticInstances.Container.Resolve<ITableSidebarAnalysenControl>();
			lcAnalyseContent.TableDef = rtTableDef;
			lcAnalyseContent.LabelFontSize = lcControlFontSize;
			this.rtAnalysisAccordionItem = new SfAccordionItem
				{
					VerticalContentAlignment = VerticalAlignment.Center,
					BorderThickness          = new Thickness(0.0),
					Margin                   = new Thickness(0, 10, 0, 10),
					Header                   = " " + "Analysis".GetLocalized(),
					FontSize                 = 18,
					Content                  = lcAnalyseContent
				};
			ctlTableAccordion.Items.Add(rtAnalysisAccordionItem);
		}
		else
		{
			lcAnalyseContent = (TableSidebarAnalysenControl)rtAnalysisAccordionItem.Content;
		}
		lcAnalyseContent?.Init(rtAllPowerResult, rtParentViewControl, ctlTableAccordion, rtStarHelper, pmKeepSidebarSelection);

		// If rtAllPowerResult is null, both comparisons are false and the Actions panel is
		// skipped. A null TempDataSource, however, would throw.
		if (rtAllPowerResult?.TempDataSource.UseUltimateCols == true || rtAllPowerResult?.TempDataSource.UseUltimateRows == true)
		{
			TableSidebarActions lcActions;
			if (this.rtActionsAccordionItem == null)
			{
				lcActions = new TableSidebarActions { LabelFontSize = lcControlFontSize };
				this.rtActionsAccordionItem = new SfAccordionItem
					{
						VerticalContentAlignment = VerticalAlignment.Center,
						BorderThickness          = new Thickness(0.0),
						Margin                   = new Thickness(0, 10, 0, 10),
						Header                   = " " + "Actions".GetLocalized(),
						FontSize                 = 18,
						Content                  = lcActions
					};
				ctlTableAccordion.Items.Add(rtActionsAccordionItem);
			}
			else
			{
				lcActions = (TableSidebarActions)rtActionsAccordionItem.Content;
			}
			// The Task returned by the Actions panel's async Init is not awaited. Init therefore
			// continues before that panel's buttons are filled on the dispatcher.
			lcActions?.Init(rtAllPowerResult, rtParentViewControl, ctlTableAccordion, pmKeepSidebarSelection);
		}


		// When rtAllPowerResult is null, null == false evaluates to false, so the && stops before
		// reaching the unguarded rtAllPowerResult.StarDataset.
		if (rtAllPowerResult?.TempDataSource.UseUltimateCols == false && rtAllPowerResult?.TempDataSource.UseUltimateRows == false && rtAllPowerResult.StarDataset.TextCube == false)
		{
			TableSidebarComparisonControl lcComparisonContent;
			if (this.rtComparisonAccordionItem == null)
			{
				lcComparisonContent = new TableSidebarComparisonControl { LabelFontSize = lcControlFontSize };
				this.rtComparisonAccordionItem = new SfAccordionItem
					{
						VerticalContentAlignment = VerticalAlignment.Center,
						BorderThickness          = new Thickness(0.0),
						Margin                   = new Thickness(0, 10, 0, 10),
						Header                   = " " + "Comparisons".GetLocalized(),
						FontSize                 = 18,
						Content                  = lcComparisonContent
					};
				ctlTableAccordion.Items.Add(rtComparisonAccordionItem);
			}
			else
			{
				lcComparisonContent = (TableSidebarComparisonControl)rtComparisonAccordionItem.Content;
			}
			// The comparison panel is initialised on a thread-pool task that is not awaited or
			// observed. The lambda reads rtAllPowerResult and the other fields when it runs, so a
			// later Init or UpdateControls can change what it sees.
			_ = System.Threading.Tasks.Task.Run(() => { lcComparisonContent?.Init(rtAllPowerResult, rtStarHelper, rtParentViewControl, ctlTableAccordion, pmKeepSidebarSelection); });
		}

		// The information panel is shown only for non-relational datasets. Within those, it is
		// shown unless the settings hide it, and it is always shown to a user with
		// HasSyreVoAdmin.
		if (!rtAllPowerResult.StarDataset.IsRelational)
		{
			// Reads the settings from the pmStarHelper argument, not from the stored helper.
			if (!pmStarHelper.StarGenSettings.AppGuiHideSidebarInformationArea || _wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin)
			{
				SidebarInformation lcInformationContent;
				if (this.rtInformationItem == null)
				{
					lcInformationContent = new SidebarInformation();
					this.rtInformationItem = new SfAccordionItem
						{
							VerticalContentAlignment = VerticalAlignment.Center,
							BorderThickness          = new Thickness(0.0),
							Margin                   = new Thickness(0, 10, 0, 10),
							Header                   = " " + "Information".GetLocalized(),
							FontSize                 = 18,
							Content                  = lcInformationContent
						};
					ctlTableAccordion.Items.Add(rtInformationItem);
				}
				else
				{
					lcInformationContent = (SidebarInformation)rtInformationItem.Content;
				}
				// Unlike the other panels, the information panel is not given
				// pmKeepSidebarSelection.
				lcInformationContent?.Init(rtAllPowerResult, rtParentViewControl, ctlTableAccordion, rtStarHelper);
			}
		}
	}

	/// <summary>
	/// Replaces only the stored result. The table definition, parent view and panels stay as they
	/// are until the next Localize or refresh-mode Init reads the new value.
	/// </summary>
	public void UpdateControls(AllPowerResult allPowerResult)
	{
		rtAllPowerResult = allPowerResult;
	}

	/// <summary>
	/// Only the data, visualisation, analysis and comparison panels are matched, so the Actions and
	/// Information panels keep their previous result. The foreach casts each entry to
	/// SfAccordionItem, so any other item type in Items would throw.
	/// </summary>
	public void Localize()
	{
		if (ctlTableAccordion?.Items?.Count > 0)
		{
			foreach (SfAccordionItem lcAccordionItem in ctlTableAccordion.Items)
			{
				object lcElement = lcAccordionItem.Content;
				if (lcElement is TableSidebarDataControl lcDataControl)
				{
					lcDataControl.AllPowerResult = this.rtAllPowerResult;
					lcDataControl.Localize();
				}
				else if (lcElement is TableSidebarVisualisation lcVisualitionControl)
				{
					lcVisualitionControl.AllPowerResult = this.rtAllPowerResult;
					lcVisualitionControl.Localize();
				}
				else if (lcElement is TableSidebarAnalysenControl lcAnalyseControl)
				{
					lcAnalyseControl.AllPowerResult = this.rtAllPowerResult;
					lcAnalyseControl.Localize();
				}
				else if (lcElement is TableSidebarComparisonControl lcComparisonControl)
				{
					lcComparisonControl.AllPowerResult = this.rtAllPowerResult;
					lcComparisonControl.Localize();
				}
			}
		}
	}

	#region IDisposable Support

	/// <summary>
	/// Runs the disposing path and suppresses finalization.
	/// </summary>
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	[SuppressMessage("Maintainability", "CA1510:Use 'ArgumentNullException.ThrowIfNull'", Justification = "Not working with C# 8.0/NET Core 3.1")]
	private void Dispose(bool pmDisposing)
	{
		if (rtDisposed)
		{
			return;
		}

		if (pmDisposing)
		{
			rtHandle.Dispose();

			if (ctlTableAccordion?.Items?.Count > 0)
			{
				foreach (SfAccordionItem lcItem in ctlTableAccordion.Items)
				{
					if (lcItem != null)
					{
						if (lcItem.Content is IDisposable lcDisposableControl)
						{
							lcDisposableControl.Dispose();
						}
					}
				}

				ctlTableAccordion?.Items.Clear();
			}

			ctlTableAccordion?.Dispose();
		}

		// The flag is set even when pmDisposing is false, so a later Dispose(true) does nothing.
		rtDisposed = true;
	}

	#endregion
}

public partial class TableSidebarActions : UserControl, IDisposable
{
	private readonly IDialogService _dialogService;
	private readonly IDispatcherHelper _dispatcher;
	/// <summary>
	/// The result, accordion, parent view and table definition are all set by Init. FillOptions and
	/// the click handlers rely on them.
	/// </summary>
	private AllPowerResult rtAllPowerResult;
	private SfAccordion rtCtlAccordion;
	/// <summary>
	/// Applied to the placeholder label and to every button. It must therefore be set before
	/// FillOptions runs.
	/// </summary>
	private double rtLabelFontSize;
	private TableViewControl rtParentViewControl;
	private CalvoVia.Controls.Table.PresTableDef rtTableDef;
	private bool rtDisposed;
	private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

	public TableSidebarActions()
	{
		_dialogService = StaticInstances.Container.Resolve<IDialogService>();
		_dispatcher  = StaticInstances.Container.Resolve<IDispatcherHelper>();
		this.InitializeComponent();
		Localize();
	}

	public AllPowerResult AllPowerResult
	{
		set => this.rtAllPowerResult = value;
	}

	public double LabelFontSize
	{
		set => this.rtLabelFontSize = value;
	}

	/// <summary>
	/// Stores the state, then runs FillOptions through the dispatcher helper. A null
	/// pmAllPowerResult throws when its TableDef is read.
	/// </summary>
	public async Task Init(AllPowerResult pmAllPowerResult, TableViewControl pmParentViewControl
		, SfAccordion pmAccordion, bool pmSuppressEvents = false)
	{
		rtAllPowerResult    = pmAllPowerResult;
		rtTableDef          = pmAllPowerResult.TableDef;
		rtParentViewControl = pmParentViewControl;
		rtCtlAccordion      = pmAccordion;
		await _dispatcher.RunAsync(FillOptions);
	}

	public void Localize()
	{
	}

	#region UI related

	/// <summary>
	/// lcIndex counts only visible buttons, starting at 1. For example, the list [hidden, visible
	/// with empty text, visible "Go"] gives "Action button 1" and then "Go". If no button is
	/// visible, one placeholder label is shown instead.
	/// </summary>
	private void FillOptions()
	{
		// Clearing first keeps repeated Init calls from stacking duplicate buttons.
		this.StpActionButtons.Children.Clear();
		int lcIndex = 0;
		if (rtTableDef.ActionButtonList?.Items?.Count > 0)
		{
			foreach (UltimateActionButton lcUltimateActionButton in rtTableDef.ActionButtonList.Items)
			{
				if (!lcUltimateActionButton.Hidden)
				{
					lcIndex++;
					AddActionButton(lcUltimateActionButton, lcIndex);
				}
			}
		}

		if (lcIndex == 0)
		{
			Label lcNoOptionsExist = new Label
			{
				Margin  = new Thickness(5, 3, 0, 3),
				Width   = 250,
				Content = "NoActionButtonsDefined".GetLocalized(),
				FontSize = rtLabelFontSize
			};
			this.StpActionButtons.Children.Add(lcNoOptionsExist);
		}
	}

	private void AddActionButton(UltimateActionButton pmUltimateActionButton, int pmIndex)
	{
		// This value is passed as the Thickness top margin. The first button gets 10 above it and
		// each later button gets 3.
		int lcMarginLeft = pmIndex == 1 ? 10 : 3;
		Button lcActionButton = new Button
		{
			Style                   = this.Resources["U4PrimaryButtonStyle"] as Style,
			Width                   = 300,
			Height                  = 26,
			Margin                  = new Thickness(5, lcMarginLeft, 5, 3),
			HorizontalAlignment     = HorizontalAlignment.Stretch
		};

		if (string.IsNullOrEmpty(pmUltimateActionButton.Text))
		{
			// The fallback caption uses the visible-button index, not the button's position in the
			// full list.
			lcActionButton.Content = $"Action button {pmIndex}";
		}
		else
		{
			lcActionButton.Content = pmUltimateActionButton.Text;
		}

		// The click handler reads the action back from Tag.
		lcActionButton.Tag       = pmUltimateActionButton;
		lcActionButton.FontSize  = rtLabelFontSize;
		// Removing the handler before adding it keeps exactly one subscription.
		lcActionButton.Click    -= this.LcActionButton_ClickAsync;
		lcActionButton.Click    += this.LcActionButton_ClickAsync;
		this.StpActionButtons.Children.Add(lcActionButton);
	}

	#endregion

	#region Events

	/// <summary>
	/// Ignores senders that are not buttons or whose Tag is not an action. If the parent view is
	/// null, nothing happens. As async void, any exception from Update surfaces on the dispatcher
	/// instead of reaching a caller.
	/// </summary>
	private async void LcActionButton_ClickAsync(object sender, RoutedEventArgs e)
	{
		if (sender is Button)
		{
			Button lcActionButton = sender as Button;

			if (lcActionButton.Tag != null && lcActionButton.Tag is UltimateActionButton)
			{
				UltimateActionButton lcUltimateActionButton = lcActionButton.Tag as UltimateActionButton;

				ITableViewControl lcTableView = rtParentViewControl;
				if (lcTableView != null)
				{
					lcTableView.PerformTableActionFromButton(lcUltimateActionButton.ActionId);
					// Refreshes the view with its current result once the action has been
					// performed.
					await lcTableView.Update(lcTableView.ActualAllPowerResult);
				}
			}
		}
	}

	/// <summary>
	/// Index 3 is the fourth accordion item. With the order Init builds, that is the Actions item
	/// when the sidebar was first built for a result using ultimate rows or columns. rtCtlAccordion
	/// is null until Init has run.
	/// </summary>
	private async void ToolbarControlClicked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
	{
		// Only handle when a toolbar control was clicked
		if (!string.IsNullOrEmpty(ToolbarHelper.GetControlNameFromObject(pmSender)))
		{
			rtCtlAccordion.SelectedIndex = 3;
		}
	}

	#endregion

	#region IDisposable Support

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	[SuppressMessage("Maintainability", "CA1510:Use 'ArgumentNullException.ThrowIfNull'", Justification = "Not working with C# 8.0/NET Core 3.1")]
	private void Dispose(bool pmDisposing)
	{
		if (rtDisposed)
		{
			return;
		}

		if (pmDisposing)
		{
			rtHandle.Dispose();
		}

		rtDisposed = true;
	}

	#endregion IDisposable Support
}
