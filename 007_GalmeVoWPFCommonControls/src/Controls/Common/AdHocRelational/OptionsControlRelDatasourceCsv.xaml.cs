/*
 * Lets the user pick a text data file on the server by browsing a tree of drives, folders and
 * files fetched through the star helper. FillOptionsAsync loads the drive roots and sets the
 * file-type filter. For a stored path, it then opens the tree level by level down to that file and
 * selects it. Selecting a folder node loads its children, and each loaded folder path is recorded
 * so a filter change can reload it and reselect the file. UNC shares typed by the user become
 * extra roots, and GetOptions returns the chosen path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using BelveRio;
using CalvoVia.Controls.Table;
using Syncfusion.UI.Xaml.TreeView;
using Syncfusion.UI.Xaml.TreeView.Engine;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.CommonControls.Helpers;
using Unity;


namespace GalmeVo.WPF.CommonControls.Controls.Common.AdHocRelational
{
	/// <summary>
	/// Interaktionslogik für OptionsControlRelDatasourceCsv.xaml
	/// </summary>
	public partial class OptionsControlRelDatasourceCsv : IDisposable
	{
		#region Properties
		public IStarHelper StarHelper
		{
			set { rtStarHelper = value; }
		}
		public PresTableDef TableDef
		{
			get { return rtTableDef; }
			set
			{
				// Keeps a protobuf clone, so the caller's definition object is not shared with
				// this control.
				rtTableDef = ProtobufHelper.Clone(value);
			}
		}
		#endregion

		#region Private
		AllPowerResult rtAllPowerResult;
		IStarHelper rtStarHelper;
		PresTableDef rtTableDef;
		readonly IDialogService _dialogService;
		/// <summary>
		/// Holds the paths of folder nodes whose children have been loaded; the filter handler
		/// reloads each of them.
		/// </summary>
		List<string> workSelectedPathesList;
		TreeViewNode workToBeSelected;
		IDispatcherHelper _dispatcher;
		/// <summary>
		/// Holds the path to reselect after a filter change reloads the tree.
		/// </summary>
		string rtTryToSelectAgain;
		CancellationTokenSource _cts = new CancellationTokenSource();
		#endregion

		#region Construction
		public OptionsControlRelDatasourceCsv()
		{
			InitializeComponent();
			_dialogService = CommonControlsStaticInstances.Container.Resolve<IDialogService>();
			_dispatcher = CommonControlsStaticInstances.Container.Resolve<IDispatcherHelper>();
			Localize();
		}
		#endregion

		#region IDisposable
		readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
		bool rtDisposed;
		#endregion
		public bool IsBusy
		{
			set
			{
				_dispatcher.Run(delegate
				{
					DocumentBusyIndicator.IsBusy = value;
				});

				if (value)
				{
					_cts = new CancellationTokenSource();
				}
			}
			get { return DocumentBusyIndicator.IsBusy; }
		}


		/// <summary>
		/// Matches the extension as a case-insensitive suffix. For example, ".TXT" against
		/// {"*.csv", "*.txt"} gives 1. An empty extension, a null list or no match gives -1.
		/// </summary>
		private int FilterIndex(string extension, List<string> filters)
		{
			if (!String.IsNullOrEmpty(extension) && filters != null)
			{
				for (int i = 0; i < filters.Count; i++)
				{
					if (filters[i].ToLower().EndsWith(extension.ToLower()))
					{
						return i;
					}
				}
			}
			return -1;
		}

		public enum EFileSystemItemType
		{
			Drive = 0,
			Directory = 1,
			File = 2
		}

		/// <summary>
		/// Searches depth-first, checking each node before its children, and compares contents
		/// case-insensitively. The first match wins, and only nodes already loaded are searched.
		/// </summary>
		private TreeViewNode GetTreeViewItem(TreeViewNodeCollection items, string fullpath)
		{
			foreach (TreeViewNode treeViewItem in items)
			{
				string content = (treeViewItem.Content) as string;
				if (content != null && content.ToLower().Equals(fullpath.ToLower()))
				{
					return treeViewItem;
				}
				TreeViewNode child = GetTreeViewItem(treeViewItem.ChildNodes, fullpath);
				if (child != null)
				{
					return child;
				}
			}
			return null;
		}

		/// <summary>
		/// Unlike the tree search, this comparison is case-sensitive.
		/// </summary>
		private bool Listed(string dirfullpath)
		{
			if (workSelectedPathesList != null && workSelectedPathesList.Count > 0)
			{
				foreach (string s in workSelectedPathesList)
				{
					if (dirfullpath.Equals(s))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Replaces the node's children with its sub-folders, then its files under the current
		/// filter, after recording the node's path. A file equal to fileFullPath becomes
		/// workToBeSelected and is shown as the selection. On a failure it returns false instead of
		/// throwing.
		/// </summary>
		private async Task<bool> InsertSubDirsAndFiles(TreeViewNode pmPartialPathNode, string fileFullPath)
		{
			try
			{
				if (pmPartialPathNode != null)
				{
					string pmPartialPath = (pmPartialPathNode.Content) as string;
					if (!String.IsNullOrEmpty(pmPartialPath) && !Listed(pmPartialPath))
					{
						workSelectedPathesList.Add(pmPartialPath);
					}

					// Clearing first makes a reload after a filter change replace the old children
					// instead of appending to them.
					pmPartialPathNode.ChildNodes.Clear();

					string[] dirs = await rtStarHelper.GetServerSubDirs(pmPartialPath, "");
					if (dirs != null && dirs.Length > 0)
					{
						foreach (string dir in dirs)
						{
							TreeViewNode subItem = new TreeViewNode();
							subItem.Content = dir;
							pmPartialPathNode.ChildNodes.Add(subItem);
						}
					}
					
					string[] files = await rtStarHelper.GetServerFiles(pmPartialPath, cbxFilter.Text.Trim());
					if (files != null && files.Length > 0)
					{
						foreach (string file in files)
						{
							TreeViewNode subItem = new TreeViewNode();
							subItem.Content = file;
							pmPartialPathNode.ChildNodes.Add(subItem);
							if (file.Equals(fileFullPath))
							{
								workToBeSelected = subItem;
								tblSelectedFile.Text = file;
							}
						}
					}
					pmPartialPathNode.IsExpanded = true;
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		public async System.Threading.Tasks.Task FillOptionsAsync()
		{
			try
			{
			    IsBusy = true;
				bAdd.IsEnabled = false;
				string csvfullpath = "";
				// Only a definition of type Text supplies a stored path; otherwise the tree opens
				// with nothing selected.
				if (rtTableDef != null)
				{
					if (rtTableDef.RelDatasourceType == PresTableDef.ERelDatasourceType.Text)
					{
						if (rtTableDef.RelDatasourceSpecs != null &&
							rtTableDef.RelDatasourceSpecs.Length>0)
						{
							csvfullpath = rtTableDef.RelDatasourceSpecs[0];
							tblSelectedFile.Text = csvfullpath;
							rtTryToSelectAgain = csvfullpath;
						}
					}
				}
				await InitFileSelectionAsync();
				var filters = new List<string> { "*.csv", "*.txt" };
				cbxFilter.ItemsSource = filters;
				cbxFilter.SelectedIndex = 0;
				// The handler is detached while the filter is matched to the stored file's
				// extension, so setting SelectedIndex does not reload the tree. The -= before +=
				// keeps it attached at most once across repeated calls.
				cbxFilter.SelectionChanged -= CbxFilter_SelectionChangedAsync;
				if (!string.IsNullOrEmpty(csvfullpath))
				{
					int index = FilterIndex(Path.GetExtension(csvfullpath), filters);
					if (index > -1)
					{
						cbxFilter.SelectedIndex = index;
					}
				}
				cbxFilter.SelectionChanged += CbxFilter_SelectionChangedAsync;



				workSelectedPathesList = new List<string>();

				if (!String.IsNullOrEmpty(csvfullpath))
				{
					// Splits the path into itself and its ancestors, root first. For example,
					// C:\data\a.csv gives C:\, C:\data, C:\data\a.csv. The loop ends when
					// Path.GetDirectoryName returns null or empty at the root.
					List<string> parts = new List<string>();
					string parent = csvfullpath;
					do
					{
						parts.Insert(0, parent);
						parent = Path.GetDirectoryName(parent);
						if (!String.IsNullOrEmpty(parent) && parent.Equals(parts[parts.Count - 1]))
						{
							parent = "";
						}
					}
					while (!string.IsNullOrEmpty(parent));

					if (parts.Count > 0)
					{
						TreeViewNode driveNode = GetTreeViewItem(SfTreeView.Nodes, parts[0]);

						// A root that is not among the loaded drives, such as a UNC share, is
						// inserted at the top so the path can still be opened.
						if (driveNode == null)
						{
							TreeViewNode subItem = new TreeViewNode();
							subItem.Content = parts[0];
							SfTreeView.Nodes.Insert(0, subItem);
							driveNode = subItem;
						}
						await InsertSubDirsAndFiles(driveNode, csvfullpath);

						if (parts.Count > 1)
						{
							// Each deeper part found among the freshly loaded children is loaded
							// in turn, so the tree opens down to the file.
							for (int partidx = 1; partidx < parts.Count; partidx++)
							{
								string part = parts[partidx];
								driveNode = GetTreeViewItem(SfTreeView.Nodes, part);
								if (driveNode != null)
								{
									await InsertSubDirsAndFiles(driveNode, csvfullpath);
								}
							}
						}
					}
					if (workToBeSelected != null)
					{
						SfTreeView.SelectedItem = workToBeSelected;
					}
				}
			    SfTreeView.Loaded+=new RoutedEventHandler(SfTreeView_Loaded);
			    // Also cleared in the catch below when an exception is logged.
			    IsBusy = false;
			}
			catch (Exception ex)
			{
				Logger.Log(ex);
				IsBusy = false;
			}
		}

		void SfTreeView_Loaded(object sender, RoutedEventArgs e)
		{
            SfTreeView.BringIntoView(workToBeSelected, false,true,ScrollToPosition.Center);
		}

        void ScrollIntoView()
		{
            SfTreeView.BringIntoView(workToBeSelected, false,true,ScrollToPosition.Center);
			return;
		}
		private async void CbxFilter_SelectionChangedAsync(object sender, SelectionChangedEventArgs e)
		{
			// The current file is remembered before clearing, so it can be reselected if it still
			// matches the new filter.
			if (!String.IsNullOrEmpty(tblSelectedFile.Text))
			{
				rtTryToSelectAgain = tblSelectedFile.Text;
			}
			tblSelectedFile.Text = "";
			workToBeSelected = null;
			if (workSelectedPathesList != null && workSelectedPathesList.Count > 0)
			{
				// Each path in this list is already recorded, so InsertSubDirsAndFiles does not
				// add to the list while it is being iterated.
				for (int i = 0; i < workSelectedPathesList.Count; i++)
				{
					string path = workSelectedPathesList[i];
					TreeViewNode driveNode = GetTreeViewItem(SfTreeView.Nodes, path);
					if (driveNode != null)
					{
						await InsertSubDirsAndFiles(driveNode, rtTryToSelectAgain);
					}
				}
			}
			if (workToBeSelected != null)
			{
				SfTreeView.SelectedItem = workToBeSelected;
				ScrollIntoView();
			}
		}

		/// <summary>
		/// Resets the tree to the server's logical drives as root nodes and attaches the handler
		/// that loads a node's children when it is selected.
		/// </summary>
		public async Task InitFileSelectionAsync()
		{
			SfTreeView.Nodes.Clear();
			string[] drives =
				await rtStarHelper.GetServerLogicalDrives();
			foreach (string drive in drives)
			{
				TreeViewNode subItem = new TreeViewNode();
				subItem.Content = drive;
				SfTreeView.Nodes.Add(subItem);
			}
			SfTreeView.SelectionChanged += SfTreeView_SelectionChangedAsync;
		}

		private bool CheckForFile(string pmItemContent)
		{
			try
			{
				// Takes the four characters after the first one of the filter text; for example,
				// "*.csv" gives ".csv". A filter shorter than five characters throws, is logged,
				// and the item counts as no file.
				string extension = cbxFilter.Text.Substring(1, 4);
				if (pmItemContent.ToUpper().EndsWith(extension.ToUpper()))
				{
					return true;
				}

			}
			catch (Exception)
			{
				Logger.LogError("CheckForFile substring has wrong format");
			}
			return false;
		}


		private async void SfTreeView_SelectionChangedAsync(object sender, ItemSelectionChangedEventArgs e)
		{
			TreeViewNode treeViewItem = (TreeViewNode)SfTreeView.SelectedItem;
			// A node ending in the filter extension becomes the chosen file. Any other node is
			// loaded as a folder, passing the current file so it is selected again if it
			// reappears.
			if (CheckForFile((string)(treeViewItem.Content)))
			{
				tblSelectedFile.Text = (string)(treeViewItem.Content);
			}
			else
			{
				IsBusy = true;
				await InsertSubDirsAndFiles(treeViewItem, tblSelectedFile.Text);
				IsBusy = false;
			}
		}

		public string[] GetOptions()
		{
            return new string[] {tblSelectedFile.Text };
		}

		private bool AlreadyListedAsDrive(string drivePath)
		{
			foreach (TreeViewNode driveEntry in SfTreeView.Nodes)
			{
				if (driveEntry.Content.ToString().ToUpper().Equals(drivePath.ToUpper()))
				{
					return true;
				}
			}
			return false;
		}

		private async void tbxUncPath_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
			{
				tbxUncPath.Text = tbxUncPath.Text.Replace("\r\n", String.Empty);
				await HandleUncPath();
			}
			// The add button needs the form \\server\share: after the leading two backslashes
			// there must be a backslash that is not the last character. For example, \\srv\share
			// passes but \\srv\ does not. Enter handles the path whatever this check gives.
			bool enabled=tbxUncPath.Text.StartsWith(@"\\");
			if (enabled)
			{
				string tocheck = tbxUncPath.Text.Remove(0, 2);
				enabled = tocheck.Contains(@"\");
				if (enabled)
				{
					enabled = tocheck.IndexOf(@"\") < tocheck.Length - 1;
				}
			}
			bAdd.IsEnabled = !String.IsNullOrEmpty(tbxUncPath.Text) & enabled;
		}

		private async void BAdd_OnClick(object sender, RoutedEventArgs e)
		{
			await HandleUncPath();
		}

		private async Task HandleUncPath()
		{
			// The share is added as an upper-cased root only when the server reports sub-folders
			// under it. A null or empty answer shows an information message instead.
			if (!AlreadyListedAsDrive(tbxUncPath.Text))
			{
				string[] files = await rtStarHelper.GetServerSubDirs(tbxUncPath.Text, "");
				if (files != null && files.Length != 0)
				{
					TreeViewNode newItemCategory = new TreeViewNode { Content = tbxUncPath.Text.ToUpper() };
					SfTreeView.Nodes.Insert(0, newItemCategory);
				}
				else
				{
					var message = "UncPathContainsNoSubDirs".GetLocalized();
					_dialogService.ShowDialogWithResultAsync(new DialogPar { Content = message, DialogType = DialogType.Message, DialogIcon = DialogIcon.Information, CanMaximize = false, CanResize = false });
				}
			}
		}

		private void Localize()
		{
			tbUncPath.Text = "UncPath".GetLocalized();
			tblSelectedFileLabel.Text = "LinkedFile".GetLocalized();
		}

		private void OptionsControlRelDatasourceCsv_OnLoaded(object sender, RoutedEventArgs e)
		{
			Localize();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		void Dispose(bool pmDisposing)
		{
			// Repeated calls return here, so the handle is disposed once.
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

	

 
	}
}
