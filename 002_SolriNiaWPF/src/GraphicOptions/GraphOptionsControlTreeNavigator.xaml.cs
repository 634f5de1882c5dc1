/*
 * Runs a graph-options dialog: a tree navigator lists thirteen option pages, and a content area
 * shows the settings view for the selected page. The constructor stores the incoming graph
 * definition through the GraphDef setter, localizes the item headers and fills the view model.
 * After that, the navigator's selection handler validates the page being left and pulls its edits
 * before it builds, feeds and shows the next page. Edits flow back through UpdateData callbacks
 * into GraphDef and AllPowerResult. Init and SetUsedTemplateCaption control a header row that
 * names the template in use, and Dispose releases the bindings, the shown page and the navigator.
 */
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Document;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.ViewModels;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using CalvoVia.MetaInfos;
using CalvoVia.Themes;
using PrinoVia.Helpers;
using Syncfusion.Windows.Controls.Navigation;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Unity;

namespace SolriNia.WPF.GraphicOptions
{
	public partial class GraphOptionsControlTreeNavigator : UserControl, ICanSetUsedTemplateCaption, IDisposable
	{
		/// <summary>
		/// Taken from StaticInstances.Container; every settings page except Annotations and the
		/// view model are resolved from it.
		/// </summary>
		private readonly IUnityContainer _container;
		/// <summary>
		/// Used by SetTitle so the header text is assigned through the dispatcher helper instead of
		/// directly.
		/// </summary>
		private readonly IDispatcherHelper _dispatcher;

		private GraphicViewControl parentViewControl;

		private DocumentViewControl documentViewControl;

		private QueryHelper queryHelper;

		private GraphicViewControl graphicViewControl;

		private IStarHelper rtStarHelper;

		private AllPowerResult rtAllPowerResult;

		private StarGenSettings rtStarGenSettings;

		private PresGraphDef rtGraphDefCloned;

		private PresGraphDef rtGraphDef;

		#region public properties

		public CanCloseNotificationAction CanCloseNotificationAction { get; set; }

		public Action<DialogResult> CloseNotificationAction { get; set; }

		#endregion

		/// <summary>
		/// Filled by Localize and used as the prefix of the template caption text.
		/// </summary>
		public string UsedTemplateLabel;

		public string DefaultTemplateLabel;

		/// <summary>
		/// Each name serves three purposes: localization key for its header, Name of its navigator
		/// item, and the value compared in ProvideSettingsView and stored through ToolbarHelper.
		/// Renaming one changes all three.
		/// </summary>
		private readonly string TreeItemRowsColsName = "TreeItemRowsCols";

		private readonly string TreeItemFormatName = "TreeItemFormat";

		private readonly string TreeItemAxesName = "TreeItemAxes";

		private readonly string TreeItemDataLabelsLegendName = "TreeItemDataLabelsLegend";

		private readonly string TreeItemGraphTypesName = "TreeItemGraphTypes";

		private readonly string TreeItemAbcdName = "TreeItemGrapfAbc";

		private readonly string TreeItemTitleName = "TreeItemTitle";

		private readonly string TreeItemGraphBackgroundName = "TreeItemGrapfBackground";

		private readonly string TreeItemCombosName = "TreeItemCombos";

		private readonly string TreeItemCommentsName = "TreeItemTableComments";

		private readonly string TreeItemTemplatesName = "TreeItemTemplates";

		private readonly string TreeItemPerformanceName = "TreeItemGrapfPerformance";

		private readonly string TreeItemAnnotationsName = "TreeItemGraphAnnotations";

		/// <summary>
		/// Filled by Localize. Each navigator item takes its header text when it is created, so
		/// Localize must run before InitializeTreeNavigator.
		/// </summary>
		public string TreeItemRowsColsHeader;

		public string TreeItemFormatHeader;

		public string TreeItemAxesHeader;

		public string TreeItemDataLabelsLegendHeader;

		public string TreeItemGraphTypesHeader;

		public string TreeItemAbcdHeader;

		public string TreeItemTitleHeader;

		public string TreeItemGraphBackgroundHeader;

		public string TreeItemCombosHeader;

		public string TreeItemCommentsHeader;

		public string TreeItemTemplatesHeader;

		public string TreeItemPerformanceHeader;

		public string TreeItemAnnotationsHeader;

		/// <summary>
		/// Disposed together with the control in Dispose(bool).
		/// </summary>
		private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
		/// <summary>
		/// Cached so the Annotations page is created once with new and then reused, unlike the
		/// other pages, which are resolved anew on every selection.
		/// </summary>
		private GraphOptionsAnnotations graphOptionsAnnotations;
		/// <summary>
		/// Makes Dispose(bool) run its clean-up at most once.
		/// </summary>
		private bool rtDisposed; // To detect redundant calls

		public GraphOptionsControlTreeNavigator(GraphicViewControl parentViewControlIn, AllPowerResult pmAllPowerResult, IStarHelper _starHelper, DocumentViewControl _documentViewControl, QueryHelper _queryHelper, GraphicViewControl _graphicViewControl)
		{
			// Goes through the GraphDef setter, which stores ProtobufHelper.Clone results and
			// ensures ChartTypeDeviant is not null.
			GraphDef = pmAllPowerResult.GraphDef;
			AllPowerResult = pmAllPowerResult;
			parentViewControl = parentViewControlIn;

			_container = StaticInstances.Container;
			_dispatcher = _container.Resolve<IDispatcherHelper>();

			rtStarHelper = _starHelper;

			documentViewControl = _documentViewControl;
			graphicViewControl = _graphicViewControl;
			queryHelper = _queryHelper;
			// InitializeComponent must come before InitializeTreeNavigator, which uses the named
			// XAML elements. The view model and Localize must also come first, because the tree
			// items read ViewModel and the localized headers.
			InitializeComponent();
			ViewModel = _container.Resolve<GraphTreeNavigatorViewModel>();
			Localize();
			InitializeTreeNavigator();
		}

		/// <summary>
		/// Returns false only when the shown page is a PresGraphDef settings view whose
		/// CheckUpdateData fails; every other page, including an empty content area, allows
		/// closing.
		/// </summary>
		public bool CanCloseNotification()
		{
			if (CtlOptionsDetails.Content is ISettingsView<PresGraphDef> settingsView && !settingsView.CheckUpdateData())
			{
				return false;
			}
			return true;
		}

		#region interfaces

		public GraphTreeNavigatorViewModel ViewModel { get; set; }

		public void SetTitle(string title)
		{
			_dispatcher.Run(() =>
			{
				SettingsHeaderTextBlock.Text = title;
			});
		}

		/// <summary>
		/// Decides whether the template row shows and which template it names. For example, if
		/// NoTemplates is false and TemplateGraphId is empty, the row is hidden when
		/// TableTemplateId is empty or starts with four dashes, and otherwise it names
		/// GraphTemplateId marked as the default. StarGenSettings must be assigned before this
		/// call; an exception here is only logged.
		/// </summary>
		public void Init(GraphicViewControl _parentViewControl)
		{
			parentViewControl = _parentViewControl;
			try
			{
				var noTemplate = rtGraphDef.NoTemplates;
				if (!rtGraphDef.NoTemplates &&
					string.IsNullOrEmpty(rtGraphDef.TemplateGraphId))
				{
					noTemplate |= string.IsNullOrEmpty(rtStarGenSettings.TableTemplateId) || rtStarGenSettings.TableTemplateId.StartsWith("----");
					SetUsedTemplateCaption(noTemplate, false, rtStarGenSettings.GraphTemplateId);

				}
				else
				{
					noTemplate |= string.IsNullOrEmpty(rtGraphDef.TemplateGraphId) || rtStarGenSettings.TableTemplateId.StartsWith("----");
					SetUsedTemplateCaption(noTemplate, true, rtGraphDef.TemplateGraphId);
				}
			}
			catch (Exception E)
			{
				Logger.Log(E);
			}
		}

		/// <summary>
		/// Pulls the shown page's edits without calling CheckUpdateData, so invalid input is not
		/// rejected here. Failures are logged, not rethrown.
		/// </summary>
		public void UpdateOptions()
		{
			try
			{
				UpdateSettingsFromTheContent();
			}
			catch (Exception e)
			{
				Logger.Log(e);
			}
		}

		/// <summary>
		/// A page may implement both interfaces, in which case both properties are replaced.
		/// Assigning GraphDef passes through the setter again, so the stored value is a fresh clone
		/// of what the page returned.
		/// </summary>
		private void UpdateSettingsFromTheContent()
		{
			if (CtlOptionsDetails.Content is ISettingsView<PresGraphDef> iSettingsView)
			{
				iSettingsView.UpdateData(settings =>
				{
					GraphDef = settings;
				});
			}
			if (CtlOptionsDetails.Content is ISettingsView<AllPowerResult> allPowerResultSettings)
			{
				allPowerResultSettings.UpdateData(allPowerResult =>
				{
					AllPowerResult = allPowerResult;
				});
			}
		}

		#endregion

		#region properties

		/// <summary>
		/// Write-only; the value is handed to the Axes, Combos, Comments and Templates pages and
		/// used to fetch template documents.
		/// </summary>
		public IStarHelper StarHelper
		{
			set
			{
				rtStarHelper = value;
			}
		}

		public AllPowerResult AllPowerResult
		{
			get
			{
				return rtAllPowerResult;
			}
			set
			{
				rtAllPowerResult = value;
			}
		}

		public StarGenSettings StarGenSettings
		{
			set
			{
				rtStarGenSettings = value;
			}
		}

		public PresGraphDef GraphDef
		{
			get
			{
				return rtGraphDef;
			}
			// Each assignment replaces both fields with ProtobufHelper.Clone results. A null
			// ChartTypeDeviant is replaced with an empty list, so readers of GraphDef never get a
			// null list.
			set
			{
				rtGraphDef = ProtobufHelper.Clone(value);
				if (rtGraphDef.ChartTypeDeviant == null)
				{
					rtGraphDef.ChartTypeDeviant = new List<DeviantChartType>();
				}
				rtGraphDefCloned = ProtobufHelper.Clone(value);
				if (rtGraphDefCloned.ChartTypeDeviant == null)
				{
					rtGraphDefCloned.ChartTypeDeviant = new List<DeviantChartType>();
				}
			}
		}

		#endregion

		public void Localize()
		{
			UsedTemplateLabel = "UsedTemplateLabel".GetLocalized();
			DefaultTemplateLabel = "DefaultTemplateLabel".GetLocalized();
			TreeItemRowsColsHeader = TreeItemRowsColsName.GetLocalized();
			TreeItemFormatHeader = TreeItemFormatName.GetLocalized();
			TreeItemAxesHeader = TreeItemAxesName.GetLocalized();
			TreeItemDataLabelsLegendHeader = TreeItemDataLabelsLegendName.GetLocalized();
			TreeItemGraphTypesHeader = TreeItemGraphTypesName.GetLocalized();
			TreeItemAbcdHeader = TreeItemAbcdName.GetLocalized();
			TreeItemTitleHeader = TreeItemTitleName.GetLocalized();
			TreeItemGraphBackgroundHeader = TreeItemGraphBackgroundName.GetLocalized();
			TreeItemCombosHeader = TreeItemCombosName.GetLocalized();
			TreeItemCommentsHeader = TreeItemCommentsName.GetLocalized();
			TreeItemTemplatesHeader = TreeItemTemplatesName.GetLocalized();
			TreeItemPerformanceHeader = TreeItemPerformanceName.GetLocalized();
			TreeItemAnnotationsHeader = TreeItemAnnotationsName.GetLocalized();
		}

		/// <summary>
		/// Binds the navigator to the view model, fills it with one item per options page and
		/// selects the page the user chose last (else the first).
		/// </summary>
		private void InitializeTreeNavigator()
		{
			// Clearing first keeps a repeated call from adding a second set of items.
			ViewModel.Models.Clear();
			CtlOptionsControlTreeNavigator.Header = null;
			CtlOptionsControlTreeNavigator.Header = "Options".GetLocalized();
			// Both bindings are two-way, so selection changes in the navigator and in
			// ViewModel.SelectedItem stay in step.
			CtlOptionsControlTreeNavigator.SetBinding(ItemsControl.ItemsSourceProperty, new Binding()
			{
				Source = ViewModel,
				Path = new PropertyPath(nameof(GraphTreeNavigatorViewModel.Models)),
				Mode = BindingMode.TwoWay,
				UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			});
			CtlOptionsControlTreeNavigator.SetBinding(SfTreeNavigator.SelectedItemProperty, new Binding()
			{
				Source = ViewModel,
				Path = new PropertyPath(nameof(GraphTreeNavigatorViewModel.SelectedItem)),
				Mode = BindingMode.TwoWay,
				UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			});
			// The order of these adds is the display order; Annotations is listed fourth, after
			// Axes.
			ViewModel.Models.Add(new NavigatorItemModel(TreeItemRowsColsName, TreeItemRowsColsHeader));
			ViewModel.Models.Add(new NavigatorItemModel(TreeItemFormatName, TreeItemFormatHeader));
			ViewModel.Models.Add(new NavigatorItemModel(TreeItemAxesName, TreeItemAxesHeader));
			ViewModel.Models.Add(new NavigatorItemModel(TreeItemAnnotationsName, TreeItemAnnotationsHeader));
			ViewModel.Models.Add(new NavigatorItemModel(TreeItemDataLabelsLegendName, TreeItemDataLabelsLegendHeader));
			ViewModel.Models.Add(new NavigatorItemModel(TreeItemGraphTypesName, TreeItemGraphTypesHeader));
			ViewModel.Models.Add(new NavigatorItemModel(TreeItemAbcdName, TreeItemAbcdHeader));
			ViewModel.Models.Add(new NavigatorItemModel(TreeItemTitleName, TreeItemTitleHeader));
			ViewModel.Models.Add(new NavigatorItemModel(TreeItemGraphBackgroundName, TreeItemGraphBackgroundHeader));
			ViewModel.Models.Add(new NavigatorItemModel(TreeItemCombosName, TreeItemCombosHeader));
			ViewModel.Models.Add(new NavigatorItemModel(TreeItemCommentsName, TreeItemCommentsHeader));
			ViewModel.Models.Add(new NavigatorItemModel(TreeItemTemplatesName, TreeItemTemplatesHeader));
			ViewModel.Models.Add(new NavigatorItemModel(TreeItemPerformanceName, TreeItemPerformanceHeader));
			// Reads back the page name saved by the selection handler and defaults to the first
			// item's name; the handler writes it under a literal equal to this nameof key.
			var nameToSelect = ToolbarHelper.GetSelectedItem(nameof(GraphOptionsControlTreeNavigator), ViewModel.Models[0].Name) as string;
			// If the saved name no longer matches any item, the first page is selected instead.
			var item = ViewModel.Models.FirstOrDefault(lcItem => lcItem.Name.Equals(nameToSelect)) ?? ViewModel.Models[0];
			// The item flag and the view model's SelectedItem are both set, so the model and the
			// bound navigator agree on the selection.
			item.IsSelected = true;
			ViewModel.SelectedItem = item;
		}

		/// <summary>
		/// Maps an item name to a configured settings page. An unknown name leaves currentView
		/// null. If resolving or configuring throws, the error is logged, and currentView stays
		/// null or holds the view created before the failure.
		/// </summary>
		private void ProvideSettingsView(out object currentView, string lcControlName)
		{
			currentView = null;
			try
			{
				if (lcControlName.Equals(TreeItemRowsColsName))
				{
					// Gets the current GraphDef from the getter, so it includes edits already
					// pulled from earlier pages.
					currentView = _container.Resolve<GraphOptionsRowsCol>();
					((GraphOptionsRowsCol)currentView).AllPowerResult = rtAllPowerResult;
					((GraphOptionsRowsCol)currentView).DocumentViewControl = documentViewControl;
					((GraphOptionsRowsCol)currentView).QueryHelper = queryHelper;
					((GraphOptionsRowsCol)currentView).GraphicViewControl = graphicViewControl;
					((GraphOptionsRowsCol)currentView).GraphDef = GraphDef;
				}
				else if (lcControlName.Equals(TreeItemFormatName))
				{
					currentView = _container.Resolve<GraphOptionsFormat>();
					((GraphOptionsFormat)currentView).GraphDef = GraphDef;
					((GraphOptionsFormat)currentView).AllPowerResult = AllPowerResult;
				}
				else if (lcControlName.Equals(TreeItemAxesName))
				{
					currentView = _container.Resolve<GraphOptionsAxes>();
					((GraphOptionsAxes)currentView).ParentViewControl = parentViewControl;
					((GraphOptionsAxes)currentView).AllPowerResult = rtAllPowerResult;
					((GraphOptionsAxes)currentView).StarHelper = rtStarHelper;
				}
				else if (lcControlName.Equals(TreeItemAnnotationsName))
				{
					// Only the first visit creates the page; later visits reuse the same instance,
					// so its state persists between selections while its inputs are refreshed
					// below.
					if (graphOptionsAnnotations == null)
					{
						currentView = graphOptionsAnnotations = new GraphOptionsAnnotations();
					}
					else
					{
						currentView = graphOptionsAnnotations;
					}
					((GraphOptionsAnnotations)currentView).ParentViewControl = parentViewControl;
					((GraphOptionsAnnotations)currentView).AllPowerResult = rtAllPowerResult;
				}
				else if (lcControlName.Equals(TreeItemDataLabelsLegendName))
				{
					currentView = _container.Resolve<GraphOptionsDataLabels>();
					((GraphOptionsDataLabels)currentView).AllPowerResult = rtAllPowerResult;
					((GraphOptionsDataLabels)currentView).GraphDef = GraphDef;
				}
				else if (lcControlName.Equals(TreeItemGraphTypesName))
				{
					currentView = _container.Resolve<GraphOptionsTypes>();
					((GraphOptionsTypes)currentView).AllPowerResult = rtAllPowerResult;
				}
				else if (lcControlName.Equals(TreeItemAbcdName))
				{
					currentView = _container.Resolve<GraphOptionsAbcdAnalysis>();
					((GraphOptionsAbcdAnalysis)currentView).AllPowerResult = rtAllPowerResult;
				}
				else if (lcControlName.Equals(TreeItemTitleName))
				{
					currentView = _container.Resolve<GraphOptionsTitles>();
					((GraphOptionsTitles)currentView).AllPowerResult = rtAllPowerResult;
				}
				else if (lcControlName.Equals(TreeItemGraphBackgroundName))
				{
					// Background and Performance receive no inputs here; they get data only
					// through the settings interfaces in the selection handler.
					currentView = _container.Resolve<GraphOptionsBackground>();
				}
				else if (lcControlName.Equals(TreeItemCombosName))
				{
					currentView = _container.Resolve<GraphOptionsCombos>();
					((GraphOptionsCombos)currentView).AllPowerResult = rtAllPowerResult;
					((GraphOptionsCombos)currentView).StarHelper = rtStarHelper;
				}
				else if (lcControlName.Equals(TreeItemCommentsName))
				{
					currentView = _container.Resolve<GraphOptionsComment>();
					((GraphOptionsComment)currentView).AllPowerResult = rtAllPowerResult;
					((GraphOptionsComment)currentView).StarHelper = rtStarHelper;
				}
				else if (lcControlName.Equals(TreeItemTemplatesName))
				{
					currentView = _container.Resolve<GraphOptionsTemplates>();
					((GraphOptionsTemplates)currentView).StarHelper = rtStarHelper;
					((GraphOptionsTemplates)currentView).TreeNavigatorParent = this;
				}
				else if (lcControlName.Equals(TreeItemPerformanceName))
				{
					currentView = _container.Resolve<GraphOptionsPerformance>();
				}
			}
			catch (Exception E)
			{
				Logger.Log(E);
			}
		}

		/// <summary>
		/// Works in two phases: it first checks and saves the page being left, then builds and
		/// shows the newly selected page.
		/// </summary>
		private void TreeNavigator_SelectionChanged(object pmSender, SelectionChangedEventArgs pmE)
		{
			try
			{
				// Validates only when one navigator item was deselected. If there is no previous
				// item, as on the first selection, the page is simply built.
				if (pmE.RemovedItems.Count == 1 && pmE.RemovedItems[0] is NavigatorItemModel)
				{
					if (CtlOptionsDetails.Content is ISettingsView<PresGraphDef> iSettingsView)
					{
						if (!iSettingsView.CheckUpdateData())
						{
							// Detaching the handler while the old item is selected again keeps
							// that change from re-entering this method. The return keeps the
							// invalid page shown with its input intact.
							CtlOptionsControlTreeNavigator.SelectionChanged -= TreeNavigator_SelectionChanged;
							CtlOptionsControlTreeNavigator.SelectedItem = pmE.RemovedItems[0];
							CtlOptionsControlTreeNavigator.SelectionChanged += TreeNavigator_SelectionChanged;
							return;
						}
					}
					// Pulls edits before the next page is built, so that page receives the updated
					// GraphDef and AllPowerResult.
					UpdateSettingsFromTheContent();
				}
				if (pmE.AddedItems.Count == 1)
				{
					if (pmE.AddedItems[0] is NavigatorItemModel selectedItem)
					{
						object contentView;
						ProvideSettingsView(out contentView, selectedItem.Name);


						// Data is set, then Init is called, and only then is the page assigned as
						// content, so it is displayed already filled.
						if (contentView is ISettingsView<PresGraphDef> iSettingsView)
						{
							// pass settings to control.
							iSettingsView.SetData(GraphDef);
						}

						if (contentView is ISettingsView<AllPowerResult> allPowerResultView)
						{
							allPowerResultView.SetData(AllPowerResult);
						}

						if (contentView is IInitializableSettingsView initializableControlView)
						{
							initializableControlView.Init();
						}

						CtlOptionsDetails.Content = contentView;

						// Saves the page name so the next navigator opens on the same page.
						ToolbarHelper.SetSelectedItem("GraphOptionsControlTreeNavigator", selectedItem.Name);
					}
				}
			}
			catch (Exception e)
			{
				Logger.Log(e);
			}
		}

		/// <summary>
		/// As an async void method, it catches its own errors because no caller can observe them. A
		/// MaxHeight of 0 hides the caption row, and 30 shows it.
		/// </summary>
		public async void SetUsedTemplateCaption(bool pmNoTemplate, bool pmSelectedTemplate, string pmTemplateId)
		{
			try
			{
				if (pmNoTemplate)
				{
					GridOptionsDetails.RowDefinitions[0].MaxHeight = 0;
				}
				else
				{
					GridOptionsDetails.RowDefinitions[0].MaxHeight = 30;

					// Looks up the public graph chart templates by ResourceID. If none matches,
					// TbTemplate keeps its previous text.
					var items = await rtStarHelper.GetPublicDocs(ELanravanThemeItemType.GraphChartTemplate, true);
					var item = items.Find(pmThemeItem => pmThemeItem.ResourceID == pmTemplateId);
					if (pmSelectedTemplate)
					{
						// template label if defined.
						if (item != null)
						{
							// With the caption "Sales", this gives "<UsedTemplateLabel>: Sales";
							// the default case at the next assignment appends "
							// (<DefaultTemplateLabel>)".
							TbTemplate.Text = $"{UsedTemplateLabel}: {item.Caption}";
						}
					}
					else
					{
						// template label if defined.
						if (item != null)
						{
							TbTemplate.Text = $"{UsedTemplateLabel}: {item.Caption} ({DefaultTemplateLabel})";
						}
					}
				}
			}
			catch (Exception E)
			{
				Logger.Log(E);
			}
		}

		/// <summary>
		/// Scrolls the page's template ScrollViewer by one line per wheel event, whatever the size
		/// of Delta. The event is marked handled only when that ScrollViewer is found.
		/// </summary>
		private void CtlOptionsDetails_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			var contentControl = sender as ContentControl;
			if (contentControl != null)
			{
				var scrollViewer = contentControl.Template.FindName("PART_ScrollViewer", contentControl) as ScrollViewer;
				if (scrollViewer != null)
				{
					if (e.Delta > 0)
					{
						scrollViewer.LineUp();
					}
					else
					{
						scrollViewer.LineDown();
					}
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Runs the managed clean-up and suppresses finalization.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		// The bulk of the clean-up code is implemented in Dispose(bool).
		private void Dispose(bool pmDisposing)
		{
			if (rtDisposed)
			{
				return;
			}

			if (pmDisposing)
			{
				// free other managed objects that implement
				// IDisposable only
				rtHandle.Dispose();

				// Clearing the bindings detaches the navigator from the view model before the
				// navigator is disposed.
				BindingOperations.ClearBinding(CtlOptionsControlTreeNavigator, ItemsControl.ItemsSourceProperty);
				BindingOperations.ClearBinding(CtlOptionsControlTreeNavigator, SfTreeNavigator.SelectedItemProperty);

				// Shown pages that are IDisposable are disposed, and the content is cleared in
				// either case.
				if (CtlOptionsDetails?.Content != null)
				{
					if (CtlOptionsDetails?.Content is IDisposable _disposableContent)
					{
						_disposableContent.Dispose();
					}
					CtlOptionsDetails.Content = null;
				}
				CtlOptionsControlTreeNavigator?.Dispose();
			}
			rtDisposed = true;
		}
	}
}
