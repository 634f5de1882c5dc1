/*
 * Lets the user pick a named subset from the connector's metadata, shown as a tree grouped by user
 * group, and lets them delete one. Init must run first: it resolves the connector and dialog
 * service from the static container, sets admin-dependent toolbar state, fills the tree and only
 * then hooks selection changes. A selection sets selectedSubset, which Validate, exposed through
 * CanExecute, accepts only when its DimId matches the dimension given to Init. Deleting sends a
 * serialized save request to the server, reloads user infos on success and rebuilds the tree. The
 * trailing helper types wrap subset elements and restrictions for display and build a one-element
 * subset from a dimension.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using Syncfusion.UI.Xaml.TreeView.Engine;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Unity;

namespace GalmeVo.WPF.CommonControls.Controls.Subset
{
	/// <summary>
	/// Interaction logic for SelectNamedSubsetContol.xaml
	/// </summary>
	public partial class SelectNamedSubsetControl : UserControl
	{
		IWcfConnector _wcfConnector;
		IDialogService _dialogService;

		/// <summary>
		/// Set by Init; the tree filter and Validate both compare subset DimIds against this
		/// dimension.
		/// </summary>
		StarDimSubset rtStarDimSubset;
		bool rtCanShowAllSubsets;
		/// <summary>
		/// Toggled by btnShowAll_Click; when true the tree lists subsets of every dimension, not
		/// only the one from Init.
		/// </summary>
		bool rtShowAllSubsets;
		bool rtWithoutManagingSubsets;

		public CalvoVia.MetaInfos.StarSubset SelectedSubset => selectedSubset;

		/// <summary>
		/// Lets the parent ask whether the current selection may be accepted; the constructor
		/// points it at Validate.
		/// </summary>
		public Func<bool> CanExecute;

		CalvoVia.MetaInfos.StarSubset selectedSubset;

		/// <summary>
		/// Control statt Klassis-Dimension, wird im Parent getrennt
		/// </summary>
		public SelectNamedSubsetControl()
		{
			InitializeComponent();

			CanExecute = () => { return Validate(); };
		}

		public SelectNamedSubsetControl(bool withoutManagingSubsetsIn) : this()
		{
			rtWithoutManagingSubsets = withoutManagingSubsetsIn;
			// Collapsing hides the toolbar regardless of the height Init later assigns to it.
			if (rtWithoutManagingSubsets)
				spToolbar.Visibility = Visibility.Collapsed;
		}

		bool Validate()
		{
			// A group header selection leaves selectedSubset null, so this returns false; a subset
			// of another dimension, reachable only in show-all mode, also returns false.
			if (selectedSubset is not null && selectedSubset.DimId.Equals(rtStarDimSubset.DimId))
				return true;
			else
				return false;
		}


		/// <summary>
		/// Control statt Klassis-Dimension, wird im SubsetContainer-Aufruf getrennt
		/// </summary>
		/// <param name="pmStarDimSubset"></param>
		public void Init(StarDimSubset pmStarDimSubset)
		{
			rtStarDimSubset = pmStarDimSubset;
			_wcfConnector = CommonControlsStaticInstances.Container.Resolve<IWcfConnector>();
			_dialogService = CommonControlsStaticInstances.Container.Resolve<IDialogService>();

			// Admins get a 50-pixel toolbar; for everyone else the toolbar stays in the layout at
			// zero height.
			spToolbar.Height = _wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin ? 50 : 0;
			rtCanShowAllSubsets = _wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin;
			rtShowAllSubsets = false;
			// The tree is filled before the handler is attached, so the initial fill runs with no
			// selection handler attached.
			FillSubsetTree(rtStarDimSubset, rtShowAllSubsets);
			SfTreeViewAvailableSubsets.SelectionChanged += SfTreeViewAvailableSubsets_SelectionChanged;
		}

		private async void SfTreeViewAvailableSubsets_SelectionChanged(object sender, Syncfusion.UI.Xaml.TreeView.ItemSelectionChangedEventArgs pmE)
		{
			// Top-level nodes are group headers whose content is the group name string, so
			// selecting one clears the selection and disables delete.
			if ((SfTreeViewAvailableSubsets.SelectedItem as TreeViewNode).ParentNode is null)
			{
				btnDelete.IsEnabled = false;
				selectedSubset = null;
			}
			else
			{
				btnDelete.IsEnabled = SfTreeViewAvailableSubsets.SelectedItems?.Count == 1;
				TreeViewNode tvn = SfTreeViewAvailableSubsets.SelectedItem as TreeViewNode;
				selectedSubset = tvn.Content as StarSubset;

				// Red selection text marks a subset whose dimension does not match, which
				// CanExecute will then reject.
				if (Validate())
				{
					SfTreeViewAvailableSubsets.SelectionForegroundColor = new SolidColorBrush(Colors.Black);
				}
				else
				{
					SfTreeViewAvailableSubsets.SelectionForegroundColor = new SolidColorBrush(Colors.Red);
				}
			}
		}


		void FillSubsetTree(StarDimSubset pmStarDimSubset, bool pmShowAllSubsets)
		{
			btnDelete.IsEnabled = SfTreeViewAvailableSubsets.SelectedItems?.Count == 1;
			// The tree is rebuilt from scratch on every call; if metadata is not available yet, it
			// stays empty.
			SfTreeViewAvailableSubsets.Nodes.Clear();
			if (_wcfConnector?.ExtendedUserInfos?.MetaData is not null)
			{
				List<SubsetWithGroupToShow> rtSubsetWithGroupToShows = FillHier();

				if (rtSubsetWithGroupToShows != null && rtSubsetWithGroupToShows.Count > 0)
				{
					foreach (SubsetWithGroupToShow sg in rtSubsetWithGroupToShows)
					{
						var hier = new TreeViewNode();
						hier.Content = sg.GroupName;
                        hier.IsExpanded = true;
						foreach (SubsetWithGroupToShow ss in sg.SubsetsInGroup)
						{
							bool addit = true;

							// Unless show-all is on, subsets of other dimensions are skipped; e.g.
							// a group holding subsets on dimensions A and B, with Init given A,
							// shows only the A subset.
							if (!pmShowAllSubsets)
								if (!ss.Subset.DimId.Equals(pmStarDimSubset.DimId))
									addit = false;

							if (addit)
							{
								var tn = new TreeViewNode();
								tn.Content = ss.Subset;
								hier.ChildNodes.Add(tn);
							}

						}
						// A group is added even when the filter leaves it with no children, giving
						// an empty header.
						SfTreeViewAvailableSubsets.Nodes.Add(hier);
					}
				}
			}
		}

		/// <summary>
		/// Builds a two-level list: one entry per user group holding the subsets whose GroupID
		/// equals that group's ID, in metadata order; groups with no subsets are dropped.
		/// </summary>
		List<SubsetWithGroupToShow> FillHier()
		{
			List<SubsetWithGroupToShow> retval = new();
			for (int i = 0; i < _wcfConnector.ExtendedUserInfos.MetaData.UserGroups.Count; i++)
			{
				SubsetWithGroupToShow sg = new();
				sg.GroupId = _wcfConnector.ExtendedUserInfos.MetaData.UserGroups[i].ID;
				sg.Caption = _wcfConnector.ExtendedUserInfos.MetaData.UserGroups[i].Caption;
				sg.GroupName = _wcfConnector.ExtendedUserInfos.MetaData.UserGroups[i].Caption;

				sg.SubsetsInGroup = new();
				for (int j = 0; j < _wcfConnector.ExtendedUserInfos.MetaData.Subsets.Count; j++)
				{
					if (_wcfConnector.ExtendedUserInfos.MetaData.Subsets[j].GroupID.Equals(_wcfConnector.ExtendedUserInfos.MetaData.UserGroups[i].ID))
					{
						SubsetWithGroupToShow ss = new();
						ss.GroupId = _wcfConnector.ExtendedUserInfos.MetaData.Subsets[j].GroupID;
						ss.SubsetId = _wcfConnector.ExtendedUserInfos.MetaData.Subsets[j].SubsetID;
						ss.Caption = _wcfConnector.ExtendedUserInfos.MetaData.Subsets[j].SubsetCaption;
						ss.SubsetName = _wcfConnector.ExtendedUserInfos.MetaData.Subsets[j].SubsetCaption;
						ss.Subset = _wcfConnector.ExtendedUserInfos.MetaData.Subsets[j];
						sg.SubsetsInGroup.Add(ss);
					}
				}

				if (sg.SubsetsInGroup.Count > 0)
					retval.Add(sg);
			}

			// Zusätzlich noch die SyreVoGlobal-Gruppe, falls der Admin eingeloggt ist; da ist normalerweise nichts drin, aber für den Admin muss zugäcglich sein
			if (_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin)
			{
				SubsetWithGroupToShow sg = new();
				sg.GroupId = "SyreVoGlobal";
				sg.Caption = "SyreVoGlobal";
				sg.GroupName = "SyreVoGlobal";

				sg.SubsetsInGroup = new();
				for (int j = 0; j < _wcfConnector.ExtendedUserInfos.MetaData.Subsets.Count; j++)
				{
					if (_wcfConnector.ExtendedUserInfos.MetaData.Subsets[j].GroupID.Equals("SyreVoGlobal"))
					{
						SubsetWithGroupToShow ss = new();
						ss.GroupId = _wcfConnector.ExtendedUserInfos.MetaData.Subsets[j].GroupID;
						ss.SubsetId = _wcfConnector.ExtendedUserInfos.MetaData.Subsets[j].SubsetID;
						ss.Caption = _wcfConnector.ExtendedUserInfos.MetaData.Subsets[j].SubsetCaption;
						ss.SubsetName = _wcfConnector.ExtendedUserInfos.MetaData.Subsets[j].SubsetCaption;
						ss.Subset = _wcfConnector.ExtendedUserInfos.MetaData.Subsets[j];
						sg.SubsetsInGroup.Add(ss);
					}
				}

				if (sg.SubsetsInGroup.Count > 0)
					retval.Add(sg);
			}

			return retval;
		}

		private async void btnDelete_Click(object sender, RoutedEventArgs e)
		{
			// Only a single selected node whose content is a StarSubset is deleted; group nodes
			// hold a string, so the cast yields null and nothing happens.
			if (SfTreeViewAvailableSubsets.SelectedItems?.Count == 1)
			{
				TreeViewNode tvn = SfTreeViewAvailableSubsets.SelectedItem as TreeViewNode;
				if (tvn?.Content is not null)
				{
					StarSubset ss = tvn.Content as StarSubset;
					if (ss is not null)
					{
						// The localized text is a format string that receives the subset caption
						// as its first argument.
						String msg = String.Format("DeleteSubset".GetLocalized(), ss.Caption);
						DialogPar dp = new() { Content = msg, Width = 500, DialogType = DialogType.OKAndCancel };
						DialogResult result = _dialogService.ShowDialogWithResultAsync(dp).ConfigureAwait(true).GetAwaiter().GetResult();

						// Only OK leads to deletion; Cancel leaves the tree and selection
						// untouched.
						if (result == DialogResult.OK)
						{
							await DeleteSubsetAsync(ss);
							// Selection is cleared and the tree rebuilt from the connector's
							// metadata, which DeleteSubsetAsync refreshes only after a successful
							// delete.
							SfTreeViewAvailableSubsets.SelectedItem = null;
							selectedSubset = null;
							FillSubsetTree(rtStarDimSubset, rtShowAllSubsets);
						}


					}
				}

			}
		}

		async Task DeleteSubsetAsync(StarSubset starSubset)
		{
            // Deletes only if some subset in the current metadata has the same caption, compared
            // case-insensitively by SubsetExists.
            if (starSubset is not null && SubsetExists(starSubset.Caption) == true)
			{
				List<SaveStarLight> unterArbeit = new();
				SaveStarLight sl = new();
				// The request is a one-entry list of type SaveRearrangeSubset, binary-serialized
				// by CompressAndSerializer before being sent.
				sl.SaveType = SaveStarLight.ESaveType.SaveRearrangeSubset;
				sl.Subset = starSubset;
				sl.Name = starSubset.Caption;
				unterArbeit.Add(sl);

				byte[] gzdelete = CompressAndSerializer.Serialize(unterArbeit, CompressAndSerializer.ESerializerType.Binary);

				ServerData sda = await _wcfConnector.CallSaveStarLight(gzdelete);

				if (sda.ServerResult == EServerResult.CompleteSuccess)
				{
					// On full success with no message text, user infos are reloaded so the
					// metadata no longer contains the subset; any exception from the reload is
					// caught and ignored.
					if (string.IsNullOrEmpty(sda?.StringResult))
					{
						try
						{
							await _wcfConnector.GetExtendedUserInfos(null, _wcfConnector.StarSettings.UserSettings.SelectedLoginLanguages);
						}
						catch (Exception)
						{
						}

					}
				}
				else
				{
					// A referenced subset gets its own message; any other result is reported with
					// the enum name from EnumUtils.FirstName.
					var retVal = "";
					if (sda.ServerResult == EServerResult.DeletingReferencedSubset)
						retVal = "DeletingReferencedSubset".GetLocalized();
					else
						retVal = string.Format("DeletingSubsetFailed".GetLocalized(), CalvoVia.Functions.EnumUtils.FirstName(sda.ServerResult));

					String msg = retVal.ToString();
					DialogPar dp = new() { Content = msg, Width = 500, DialogType = DialogType.OK };

					// The dialog is informational; its result is not used.
					if (_dialogService.ShowDialogWithResultAsync(dp).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
					{ }
				}
			}
		}


		bool SubsetExists(string caption)
		{
			bool retval = false;
			List<StarSubset> rtSubsets = _wcfConnector.ExtendedUserInfos.MetaData.Subsets;

			foreach (StarSubset ss in rtSubsets)
			{
				// Subsets with a null caption are skipped; both sides are upper-cased, so "Sales"
				// matches "SALES".
				if (ss.Caption != null && ss.Caption.ToUpper() == caption.ToUpper())				
				{
					retval = true;
					break;
				}
			}

			return retval;
		}

		private void btnShowAll_Click(object sender, RoutedEventArgs e)
		{
			// Toggling changes the header text and glyph, rebuilds the tree and clears the
			// selection, so a previous choice cannot still pass Validate.
			rtShowAllSubsets = !rtShowAllSubsets;

			if (rtShowAllSubsets)
			{
				tbAvailableSubsets.Text = "AllSubsetsShown".GetLocalized();
				tbShowAll.Text = "\xE8C4";
			}
			else
			{
				tbAvailableSubsets.Text = "AvailableSubsets".GetLocalized();
				tbShowAll.Text = "\xE8C5";
			}

			FillSubsetTree(rtStarDimSubset, rtShowAllSubsets);
			btnDelete.IsEnabled = false;
			selectedSubset = null;
		}
	}

	/// <summary>
	/// Serves two levels: group entries fill GroupId, Caption, GroupName and SubsetsInGroup, subset
	/// entries fill Subset and its ids, with Caption and SubsetName both holding the subset
	/// caption.
	/// </summary>
	class SubsetWithGroupToShow
	{
		internal StarSubset Subset { get; set; }

		internal String Caption { get; set; }
		internal string GroupId { get; set; }

		internal String GroupName { get; set; }

		internal string SubsetName { get; set; }
		internal string SubsetId { get; set; }

		internal List<SubsetWithGroupToShow> SubsetsInGroup { get; set; }
	}

	// StarSubsetElementExtensions: a second copy of CalvoVia.MetaInfos.StarSubsetElementExtensions stood here; the
	// one in CalvoVia is used, since StarSubsetElement.Extensions is of that type.
	public class StarSubsetElementRestriction
	{
		public StarSubsetElementRestriction() { }

		public EStarSubsetElementRestriction SubsetElementRestriction { get; set; }

		public string SubsetElementRestrictionName => ToString();

		/// <summary>
		/// Maps each handled restriction to a localized name; any other value yields an empty
		/// string. SubsetElementRestrictionName exposes this for binding.
		/// </summary>
		public override string ToString()
		{
			string retVal = "";

			switch (SubsetElementRestriction)
			{
				case EStarSubsetElementRestriction.Leaves:
					retVal = "EStarSubsetElementRestriction.Leaves".GetLocalized();
					break;
				case EStarSubsetElementRestriction.LeavesWithoutReferences:
					retVal = "EStarSubsetElementRestriction.LeavesWithoutReferences".GetLocalized();
					break;
				case EStarSubsetElementRestriction.NoRestriction:
					retVal = "EStarSubsetElementRestriction.None".GetLocalized();
					break;
				case EStarSubsetElementRestriction.NonLeaves:
					retVal = "EStarSubsetElementRestriction.NonLeaves".GetLocalized();
					break;
			}

			return retVal;
		}
	}

	public class StarSubsetElementToShow
	{
		public StarSubsetElementToShow() { }

		/// <summary>
		/// Copies the element fields and completes extensions that lack an Element: a missing Dim
		/// is taken from the slicers by DimId, with no break so the last match wins, and the
		/// element is then looked up by ElementId.
		/// </summary>
		public StarSubsetElementToShow(StarSubsetElement starSubsetElementIn, StarElement[] slicersForExtensionsIn = null)
		{
			Element = starSubsetElementIn.Element;
			ElementId = starSubsetElementIn.ElementId;
			Exclusions = starSubsetElementIn.Exclusions;
			Extensions = starSubsetElementIn.Extensions;

			if (Extensions is not null && Extensions.Count > 0)
			{
				foreach (StarSubsetElementExtension sse in Extensions)
				{
					if (sse.Element is null)
					{
						if (sse.Dim is null && slicersForExtensionsIn is not null && sse.DimId is not null)
						{
							foreach (StarElement se in slicersForExtensionsIn)
							{
								if (se.Dim is not null && se.Dim.DimId is not null && se.Dim.DimId.Equals(sse.DimId) == true)
									sse.Dim = se.Dim;
							}
						}

						if (sse.Dim is not null && !(string.IsNullOrEmpty(sse.ElementId)))
							sse.Element = sse.Dim.GetElementById(sse.ElementId);
					}
				}
			}

			Key = starSubsetElementIn.Key;
			Nummer = starSubsetElementIn.Nummer;
			SubsetElementRestriction = starSubsetElementIn.SubsetElementRestriction;
			SubsetElementSpec = starSubsetElementIn.SubsetElementSpec;
		}

		public StarElement Element { get; set; }

		public EStarSubsetElementSpec SubsetElementSpec { get; set; }

		/// <summary>
		/// A new ElementSpec is created on every read, with reserved entries hidden.
		/// </summary>
		public ElementSpec ElementSpec => new ElementSpec { SubsetElementSpec = SubsetElementSpec, ShowReserved = false };

		public int Nummer { get; set; }

		public EStarSubsetElementRestriction SubsetElementRestriction { get; set; }

		/// <summary>
		/// A new wrapper is created on every read so its ToString gives the localized restriction
		/// name.
		/// </summary>
		public StarSubsetElementRestriction StarSubsetElementRestriction => new StarSubsetElementRestriction { SubsetElementRestriction = SubsetElementRestriction };

		public string ElementId { get; set; }

		public string Key { get; set; }

		public CalvoVia.MetaInfos.StarSubsetElementExtensions Extensions { get; set; }

		public StarSubsetElementExclusions Exclusions { get; set; }
	}

	public static class StaticSubsetHelper
	{
		/// <summary>
		/// Builds a subset of the given dimension holding its first element as a single
		/// Element-spec entry; a null dimension or one with no elements gives a subset with an
		/// empty element list.
		/// </summary>
		public static StarDimSubset CreateDimSubsetFromView(StarDim dimIn)
		{
			StarDimSubset retVal = new StarDimSubset { SubsetElements = new List<StarSubsetElement>() };
			StarSubsetElement sse = new StarSubsetElement();

			if (dimIn is not null)
			{
				retVal.Dim = dimIn;
				retVal.DimId = dimIn.DimId;

				if (dimIn.Elements != null && dimIn.Elements.Count > 0)
				{
					sse.Element = dimIn.Elements[0];
					sse.SubsetElementSpec = EStarSubsetElementSpec.Element;
					retVal.SubsetElements.Add(sse);
				}
			}

			return retVal;
		}
	}

}
