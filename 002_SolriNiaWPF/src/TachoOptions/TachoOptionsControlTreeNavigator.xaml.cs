/*
 * This control shows a tree of six tacho option pages and puts the matching settings view into a
 * detail area when the selection changes. The constructor keeps a cloned tacho definition and its
 * helpers, loads the localized labels, and then builds the tree. On each selection change, the
 * outgoing view first writes its edits back into TachoDef and AllPowerResult. The incoming view is
 * then resolved from the Unity container, given the current data and shown. The last selected page
 * name is stored through ToolbarHelper, so it can be selected again the next time the control is
 * built.
 */
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.ViewModels;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Tacho;
using CalvoVia.MetaInfos;
using CalvoVia.Themes;
using Syncfusion.Windows.Controls.Navigation;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Unity;

namespace SolriNia.WPF.TachoOptions
{
	public partial class TachoOptionsControlTreeNavigator : UserControl, ICanSetUsedTemplateCaption, IDisposable
	{
		public string DefaultTemplateLabel;
		public string TreeItemBackgroundHeader;
		public string TreeItemCombosHeader;
		public string TreeItemDefinitionHeader;
		public string TreeItemFormatsHeader;
		public string TreeItemTemplatesHeader;
		public string TreeItemTitleHeader;
		public string UsedTemplateLabel;
		/// <summary>
		/// The shared container supplies the dispatcher helper, the view model and every page view.
		/// </summary>
		private readonly IUnityContainer _container = StaticInstances.Container;
		private readonly IDispatcherHelper _dispatcher;
		private AllPowerResult rtAllPowerResult;
		private StarGenSettings rtStarGenSettings;
		private IStarHelper rtStarHelper;
		private PresTachoDef rtTachoDef;
		/// <summary>
		/// These names identify the tree items. ProvideSettingsView and the saved selection both
		/// match on them, so each must stay the same in all three places.
		/// </summary>
		private readonly string TreeItemBackgroundName = "TreeItemBackground";
		private readonly string TreeItemCombosName = "TreeItemCombos";
		private readonly string TreeItemDefinitionName = "TreeItemDefinition";
		private readonly string TreeItemFormatsName = "TreeItemFormats";
		private readonly string TreeItemTemplatesName = "TreeItemTemplates";
		private readonly string TreeItemTitleName = "TreeItemTitleName";
		private bool rtDisposed;
		/// <summary>
		/// This handle is owned by the control and released only in Dispose(true).
		/// </summary>
		private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
		public TachoOptionsControlTreeNavigator(PresTachoDef pmTachoDef, IStarHelper pmStarHelper, StarGenSettings pmStarGenSettings, AllPowerResult pmAllPowerResult)
		{
			_dispatcher = _container.Resolve<IDispatcherHelper>();
			InitializeComponent();
			TachoDef = pmTachoDef;
			StarHelper = pmStarHelper;
			StarGenSettings = pmStarGenSettings;
			AllPowerResult = pmAllPowerResult;
			ViewModel = _container.Resolve<TachoTreeNavigatorViewModel>();
			Localize();
			InitializeTreeNavigator();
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
		public StarGenSettings StarGenSettings { set => rtStarGenSettings = value; }
		public IStarHelper StarHelper { set => rtStarHelper = value; }
		public PresTachoDef TachoDef
		{
			get => rtTachoDef;
			// The setter stores value.Clone(), not the passed instance. A null value would throw
			// here.
			private set => rtTachoDef = value.Clone();
		}
		public TachoTreeNavigatorViewModel ViewModel { get; set; }
		/// <summary>
		/// This is the public way to pull pending edits from the visible page. Errors are logged
		/// and not rethrown.
		/// </summary>
		public void UpdateData()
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

		public void Init()
		{
			try
			{
				bool noTemplate = rtTachoDef.NoTemplates;
				// If the definition allows templates but has no template of its own, the default
				// template id from the settings is shown and marked as the default. For example,
				// TemplateTachoId "" with a settings id "abc" gives the call (false, false,
				// "abc").
				if (!rtTachoDef.NoTemplates &&
					string.IsNullOrEmpty(rtTachoDef.TemplateTachoId))
				{
					noTemplate |= string.IsNullOrEmpty(rtStarGenSettings.TachoTemplateId) || rtStarGenSettings.TachoTemplateId.StartsWith("----");
					SetUsedTemplateCaption(noTemplate, false, rtStarGenSettings.TachoTemplateId);
				}
				else
				{
					// If NoTemplates is true, noTemplate is already true, so the caption row is
					// hidden whatever the id is.
					noTemplate |= string.IsNullOrEmpty(rtTachoDef.TemplateTachoId) || rtTachoDef.TemplateTachoId.StartsWith("----");
					SetUsedTemplateCaption(noTemplate, true, rtTachoDef.TemplateTachoId);
				}
			}
			catch (Exception e)
			{
				Logger.Log(e);
			}
		}
		public void Localize()
		{
			try
			{
				SettingsHeaderTextBlock.Text = "Tacho".GetLocalized();
				// These labels are read by SetUsedTemplateCaption and by the tree items. The
				// constructor therefore calls Localize before InitializeTreeNavigator.
				UsedTemplateLabel = "UsedTemplateLabel".GetLocalized();
				DefaultTemplateLabel = "DefaultTemplateLabel".GetLocalized();
				TreeItemDefinitionHeader = "TreeItemDefinition".GetLocalized();
				TreeItemTitleHeader = "TreeItemTitle".GetLocalized();
				TreeItemTemplatesHeader = "TreeItemTemplates".GetLocalized();
				TreeItemCombosHeader = "TreeItemCombos".GetLocalized();
				TreeItemBackgroundHeader = "TreeItemBackground".GetLocalized();
				TreeItemFormatsHeader = "TreeItemFormats".GetLocalized();
			}
			catch (Exception e)
			{
				Logger.Log(e);
			}
		}
		public void SetTitle(string title)
		{
			// The header is set through the dispatcher helper, not directly as in Localize.
			_dispatcher.Run(() =>
				{
					SettingsHeaderTextBlock.Text = title;
				});
		}
		/// <summary>
		/// Because the method is async void, callers cannot await it. The caption text changes only
		/// after the template lookup finishes, and every failure is logged here.
		/// </summary>
		public async void SetUsedTemplateCaption(bool pmNoTemplate, bool pmSelectedTemplate, string pmTemplateId)
		{
			try
			{
				if (pmNoTemplate)
				{
					// A MaxHeight of 0 collapses the caption row. The value 30 further down opens
					// it again before the lookup starts.
					GridOptionsDetails.RowDefinitions[0].MaxHeight = 0;
					return;
				}
				GridOptionsDetails.RowDefinitions[0].MaxHeight = 30;
				// The template is looked up by ResourceID among the public Tacho items. If there
				// is no match, TbTemplate keeps whatever text it had before.
				LanravanThemeItem templateItem = (await rtStarHelper.GetPublicDocs(ELanravanThemeItemType.Tacho, true))
						.Find(pmThemeItem => pmThemeItem.ResourceID == pmTemplateId);
				if (pmSelectedTemplate)
				{
					// A template picked in the definition shows only its caption. A fallback from
					// the settings adds the default label in brackets.
					if (templateItem != null)
						TbTemplate.Text = String.Format("{0}: {1}", UsedTemplateLabel, templateItem.Caption);
					return;
				}
				if (templateItem != null)
					TbTemplate.Text = String.Format("{0}: {1} ({2})", UsedTemplateLabel, templateItem.Caption, DefaultTemplateLabel);
			}
			catch (Exception e)
			{
				Logger.Log(e);
			}
		}
		private void InitializeTreeNavigator()
		{
			SettingsHeaderTextBlock.Text = "Tacho".GetLocalized();
			// The list is cleared so that building the tree again does not add the six items
			// twice.
			ViewModel.Models.Clear();
			CtlOptionsControlTreeNavigator.Header = null;
			CtlOptionsControlTreeNavigator.Header = "Options".GetLocalized();
			// Both bindings are TwoWay. A click in the tree therefore updates
			// ViewModel.SelectedItem, and setting SelectedItem in code selects the node.
			CtlOptionsControlTreeNavigator.SetBinding(ItemsControl.ItemsSourceProperty, new Binding()
			{
				Source = ViewModel,
				Path = new PropertyPath(nameof(TachoTreeNavigatorViewModel.Models)),
				Mode = BindingMode.TwoWay,
				UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			});
			CtlOptionsControlTreeNavigator.SetBinding(SfTreeNavigator.SelectedItemProperty, new Binding()
			{
				Source = ViewModel,
				Path = new PropertyPath(nameof(TachoTreeNavigatorViewModel.SelectedItem)),
				Mode = BindingMode.TwoWay,
				UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			});
			ViewModel.Models.Add(new NavigatorItemModel(TreeItemTitleName, TreeItemTitleHeader));
			ViewModel.Models.Add(new NavigatorItemModel(TreeItemDefinitionName, TreeItemDefinitionHeader));
			ViewModel.Models.Add(new NavigatorItemModel(TreeItemFormatsName, TreeItemFormatsHeader));
			ViewModel.Models.Add(new NavigatorItemModel(TreeItemBackgroundName, TreeItemBackgroundHeader));
			ViewModel.Models.Add(new NavigatorItemModel(TreeItemTemplatesName, TreeItemTemplatesHeader));
			ViewModel.Models.Add(new NavigatorItemModel(TreeItemCombosName, TreeItemCombosHeader));
			// The saved page name is restored, with the first item (Title) as the default. If the
			// saved name no longer matches any item, the first item is used.
			var nameToSelect = ToolbarHelper.GetSelectedItem(nameof(TachoOptionsControlTreeNavigator), ViewModel.Models[0].Name) as string;
			if (!string.IsNullOrEmpty(nameToSelect))
			{
				var item = ViewModel.Models.FirstOrDefault(item => item.Name.Equals(nameToSelect)) ?? ViewModel.Models[0];
				// IsSelected is set as well, because TreeNavigator_SelectionChanged builds a view
				// only for an added item whose IsSelected is true.
				item.IsSelected = true;
				ViewModel.SelectedItem = item;
			}
			else
			{
				ViewModel.Models[0].IsSelected = true;
				ViewModel.SelectedItem = ViewModel.Models[0];
			}
		}
		/// <summary>
		/// This maps an item name to a view resolved from the container. An unknown name leaves
		/// currentView null, and the detail area is then cleared.
		/// </summary>
		private void ProvideSettingsView(out object currentView, string lcControlName)
		{
			currentView = null;
			if (lcControlName.Equals(TreeItemBackgroundName))
			{
				currentView = _container.Resolve<TachoOptionsBackground>();
			}
			else if (lcControlName.Equals(TreeItemCombosName))
			{
				currentView = _container.Resolve<TachoOptionsCombos>();
				if (currentView is TachoOptionsCombos { } combosForm)
				{
					combosForm.AllPowerResult = rtAllPowerResult;
					combosForm.StarHelper = rtStarHelper;
				}
			}
			else if (lcControlName.Equals(TreeItemDefinitionName))
			{
				currentView = _container.Resolve<TachoOptionsDefinition>();
			}
			else if (lcControlName.Equals(TreeItemFormatsName))
			{
				currentView = _container.Resolve<TachoOptionsFormats>();
			}
			else if (lcControlName.Equals(TreeItemTemplatesName))
			{
				currentView = _container.Resolve<TachoOptionsTemplates>();
				if (currentView is TachoOptionsTemplates { } templatesForm)
				{
					templatesForm.StarHelper = rtStarHelper;
					// The Templates page receives this control as TreeNavigatorParent.
					templatesForm.TreeNavigatorParent = this;
				}
			}
			else if (lcControlName.Equals(TreeItemTitleName))
			{
				currentView = _container.Resolve<TachoOptionsTitles>();
			}
		}
		private void TreeNavigator_SelectionChanged(object pmSender, SelectionChangedEventArgs pmE)
		{
			try
			{
				// The outgoing page must be saved before Content is replaced, because
				// UpdateSettingsFromTheContent reads the current Content.
				if (pmE.RemovedItems.Count == 1 && pmE.RemovedItems[0] is NavigatorItemModel)
				{
					UpdateSettingsFromTheContent();
				}
				if (pmE.AddedItems.Count == 1)
				{
					if (pmE.AddedItems[0] is NavigatorItemModel { IsSelected: true } treeItem)
					{
						ProvideSettingsView(out var lcForm, treeItem.Name);
						// A view can implement both settings interfaces and then receives both
						// data sets. Init runs only after the data has been set.
						if (lcForm is ISettingsView<PresTachoDef> setForm)
						{
							setForm.SetData(TachoDef);
						}
						if (lcForm is ISettingsView<AllPowerResult> setAllPowerForm)
						{
							setAllPowerForm.SetData(AllPowerResult);
						}
						if (lcForm is IInitializableSettingsView initForm)
						{
							initForm.Init();
						}
						CtlOptionsDetails.Content = lcForm;
						// The page name is saved only after the view is shown, so a failure above
						// leaves the previous saved choice unchanged.
						ToolbarHelper.SetSelectedItem(nameof(TachoOptionsControlTreeNavigator), treeItem.Name);
					}
				}
			}
			catch (Exception e)
			{
				Logger.Log(e);
			}
		}
		private void UpdateSettingsFromTheContent()
		{
			if (CtlOptionsDetails.Content is ISettingsView<PresTachoDef> setForm)
			{
				// The callback assigns through the TachoDef setter, so what is stored is a clone
				// of what the view returns.
				setForm.UpdateData(settings => TachoDef = settings);
			}
			if (CtlOptionsDetails.Content is ISettingsView<AllPowerResult> setAllPowerForm)
			{
				setAllPowerForm.UpdateData(allPowerResult => AllPowerResult = allPowerResult);
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		private void Dispose(bool pmDisposing)
		{
			// This guard makes repeated Dispose calls do nothing.
			if (rtDisposed)
			{
				return;
			}
			if (pmDisposing)
			{
				rtHandle.Dispose();
				CtlOptionsControlTreeNavigator.Dispose();
			}
			rtDisposed = true;
		}
		private string guid;
		/// <summary>
		/// The id is created the first time it is read and then stays the same for the life of the
		/// instance.
		/// </summary>
		public string Guid => guid ??= System.Guid.NewGuid().ToString();

		/// <summary>
		/// The wheel scrolls the template part PART_ScrollViewer by one line per event: up for a
		/// positive Delta, down otherwise. The event is marked handled only when that part exists,
		/// so otherwise it passes on as usual.
		/// </summary>
		private void CtlOptionsDetails_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			if (sender is not ContentControl contentControl) return;

			if (contentControl.Template.FindName("PART_ScrollViewer", contentControl) is ScrollViewer scrollViewer)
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
}
