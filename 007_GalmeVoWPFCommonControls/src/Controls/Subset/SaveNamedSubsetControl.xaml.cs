/*
 * Lets the user save a dimension-view subset either under a new name or by overriding an existing
 * subset of a chosen user group. Init must run first: it stores the subset, resolves the WCF
 * connector and dialog service from the shared container, fills the group combo and builds the
 * subset tree for the selected group from the connector's metadata. The tree nodes and
 * rtListOfExistingSubsetsForSelectedGroup are cleared and refilled together, so name validation
 * and the red text feedback check against the subsets shown. The public properties read the radio
 * buttons, text box, combo and tree at the moment they are called, and CanExecute wraps Validate
 * for the host.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BelveRio.Infrastructure;
using GalmeVo.WPF.Localization;
using VelnoNia;
using CalvoVia.MetaInfos;
using Syncfusion.UI.Xaml.TreeView.Engine;
using Unity;

namespace GalmeVo.WPF.CommonControls.Controls.Subset
{
    /// <summary>
    /// Interaction logic for SaveNamedSubsetControl.xaml
    /// </summary>
    public partial class SaveNamedSubsetControl : UserControl
    {
        /// <summary>
        /// Names of the subsets listed in the tree for the current group, used to reject a new name
        /// that already exists there.
        /// </summary>
        private List<string> rtListOfExistingSubsetsForSelectedGroup = new List<string>();

        private IWcfConnector _wcfConnector;
        private IDialogService _dialogService;

        private StarDimSubset rtStarDimSubset;

        /// <summary>
        /// Group entries whose SubsetsInGroup children hold the subsets shown in the tree; only
        /// groups with at least one subset are kept.
        /// </summary>
        private List<SubsetWithGroupToShow> rtStarSubsetOfSelectedGroup = new List<SubsetWithGroupToShow>();
        /// <summary>
        /// Target for override mode, updated from the tree selection and cleared when new-subset
        /// mode is checked.
        /// </summary>
        private StarSubset subsetToOverride;

        public bool DoOverrideSubset
        {
            get { return rbOverrideSubset.IsChecked.GetValueOrDefault(); }
        }

        public string SubsetNameToSave
        {
            // Returns null in override mode, where no new name applies and SubsetToOverride names
            // the target instead.
            get
            {
                if (this.rbOverrideSubset.IsChecked.GetValueOrDefault())
                    return null;
                else
                    return this.tbxNameToSave.Text;
            }
        }

        public string SubsetNameToSaveForMsg
        {
            // Name for user messages: the typed name in new-subset mode, otherwise the caption of
            // the selected tree node.
            get
            {
                if (!this.rbOverrideSubset.IsChecked.GetValueOrDefault())
                    return this.tbxNameToSave.Text;
                else
                    return ((TreeViewNode)this.SfTreeViewAvailableSubsets.SelectedItem).Content as string;
            }
        }

        public StarSubset SubsetToOverride
        {
            get { return this.subsetToOverride; }
        }
        
        /// <summary>
        /// Maps the selected caption back to a group ID through GroupMemberships. Falls back to
        /// "SyreVoGlobal" when that entry is chosen, nothing is selected, or no membership
        /// caption matches.
        /// </summary>
        public string UserGroupIdToSave
        {
            get
            {
                string selectedGroupCaption = cmbUserGroup.SelectedItem as string;
                if (!string.Equals(selectedGroupCaption, "SyreVoGlobal"))
                {              
                    // Searches GroupMemberships rather than the metadata groups; the first
                    // membership whose caption matches wins.
                    foreach (UserGroup itemGroup in _wcfConnector.GroupMemberships)
                    {
                        if (itemGroup.Caption.Equals(selectedGroupCaption))
                            return itemGroup.ID;
                    }
                }                
                return "SyreVoGlobal";
            }
        }

        public string UserGroupCaptionToSave
        {
            get
            {
                return cmbUserGroup.SelectedItem as string;
            }
        }

        /// <summary>
        /// Set to Validate in the constructor, so each call reflects the control's current state.
        /// </summary>
        public Func<bool> CanExecute;

        public SaveNamedSubsetControl()
        {
            this.InitializeComponent();

            CanExecute = () => Validate();
        }

        /// <summary>
        /// New-subset mode needs a non-empty name not already in the current group; for example,
        /// with "Q1" and "Q2" listed, typing "Q1" returns false. Override mode needs a tree
        /// selection.
        /// </summary>
        private bool Validate()
        {
            if (rbNewSubset.IsChecked.GetValueOrDefault())
            {
                return !(string.IsNullOrEmpty(this.tbxNameToSave.Text) || this.rtListOfExistingSubsetsForSelectedGroup.Contains(this.tbxNameToSave.Text));
            }
            else
                return (this.rbOverrideSubset.IsChecked.GetValueOrDefault() && this.SfTreeViewAvailableSubsets.SelectedItem != null);
        }

        public void Init(StarDimSubset pmStarDimSubset)
        {
            // The selection handler is detached while the group combo is filled, so any tree
            // change during that step leaves subsetToOverride untouched.
            this.rtStarDimSubset = pmStarDimSubset;
            this._wcfConnector = CommonControlsStaticInstances.Container.Resolve<IWcfConnector>();
            this._dialogService = CommonControlsStaticInstances.Container.Resolve<IDialogService>();
            this.tbSubsetDimView.Text = "View: " + pmStarDimSubset.Dim.Caption + " / View id: " + pmStarDimSubset.DimId.ViewId;
            this.SfTreeViewAvailableSubsets.SelectionChanged -= SfTreeViewAvailableSubsets_SelectionChanged;
            var currentSelectedGroupCaption = FillGroupCombo();
            this.SfTreeViewAvailableSubsets.SelectionChanged += SfTreeViewAvailableSubsets_SelectionChanged;
            // New-subset mode is checked before the tree is filled, so an empty group only moves
            // focus to the name box instead of raising the warning dialog.
            this.rbNewSubset.IsChecked = true;
            this.tbxNameToSave.IsEnabled = true;
            this.tbxNameToSave.Focus();
            FillSubsetTree(currentSelectedGroupCaption);
            // The tree stays disabled until override mode is chosen.
            this.SfTreeViewAvailableSubsets.IsEnabled = false;
        }

        /// <summary>
        /// Lists the user's groups, adding "SyreVoGlobal" only for admins, and selects the first
        /// entry when nothing is selected. Returns the selected caption, or an empty string when
        /// user infos are missing.
        /// </summary>
        private string FillGroupCombo()
        {
            if (_wcfConnector?.ExtendedUserInfos?.UserInfos != null)
            {
                List<string> groupList = new List<string>();
                foreach (string group in _wcfConnector?.ExtendedUserInfos?.UserInfos.UserGroups)
                {
                    groupList.Add(group);
                }
                if (_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin)
                {
                    groupList.Add("SyreVoGlobal");
                }
                this.cmbUserGroup.ItemsSource = groupList;
                try
                {
                    // The count checked is UserGroups, so an admin with no groups gets no
                    // automatic selection of "SyreVoGlobal".
                    if (this.cmbUserGroup.SelectedIndex == -1 && _wcfConnector.ExtendedUserInfos.UserInfos.UserGroups.Count > 0)
                    {
                        this.cmbUserGroup.SelectedIndex = 0;
                    }
                }
                catch (Exception) { };
                return this.cmbUserGroup.SelectedItem as string;
            }
            else
                return "";
        }

        /// <summary>
        /// Keeps subsetToOverride in step with the tree; a cleared selection gives a null name and
        /// therefore null.
        /// </summary>
        private void SfTreeViewAvailableSubsets_SelectionChanged(object sender, Syncfusion.UI.Xaml.TreeView.ItemSelectionChangedEventArgs pmE)
        {
            TreeViewNode selectedNode = this.SfTreeViewAvailableSubsets.SelectedItem as TreeViewNode;
            string selectedSubsetName = selectedNode?.Content as string;
            subsetToOverride = GetSubsetFromList(selectedSubsetName);
        }

        /// <summary>
        /// Linear search through every group's subsets; returns the first subset whose name
        /// matches, or null when none does.
        /// </summary>
        private StarSubset GetSubsetFromList(string pmSubsetName)
        {
            foreach (SubsetWithGroupToShow itemGroup in rtStarSubsetOfSelectedGroup)
            {
                foreach (SubsetWithGroupToShow itemSub in itemGroup.SubsetsInGroup)
                {
                    if (string.Equals(itemSub.SubsetName, pmSubsetName))
                    {
                        return itemSub.Subset;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the tree and the existing-name list for one group caption. With no metadata
        /// both stay empty.
        /// </summary>
        private void FillSubsetTree(string pmSelectedGroupCaption)
        {
            this.SfTreeViewAvailableSubsets.Nodes.Clear();
            rtListOfExistingSubsetsForSelectedGroup.Clear();

            if (_wcfConnector.ExtendedUserInfos.MetaData != null)
            {
                this.rtStarSubsetOfSelectedGroup = GetSubsetsFromGroup(pmSelectedGroupCaption);
                if (this.rtStarSubsetOfSelectedGroup != null)
                {
                    // No subsets in this group: override mode cannot proceed, so it falls back to
                    // new-subset mode with a warning.
                    if (rtStarSubsetOfSelectedGroup.Count == 0)
                    {
                        if (this.rbOverrideSubset.IsChecked.GetValueOrDefault())
                        {
                            SwitchToNewSubsetAsync();
                            return;
                        }
                        this.tbxNameToSave.Focus();
                        return;
                    }
                    // For example, a group with subsets "Q1" and "Q2" yields two root nodes and
                    // the name list ["Q1", "Q2"].
                    foreach (SubsetWithGroupToShow itemGroup in rtStarSubsetOfSelectedGroup)
                    {
                        foreach (SubsetWithGroupToShow itemSub in itemGroup.SubsetsInGroup)
                        {
                            Syncfusion.UI.Xaml.TreeView.Engine.TreeViewNode node = new Syncfusion.UI.Xaml.TreeView.Engine.TreeViewNode();
                            node.Content = itemSub.SubsetName;
                            this.SfTreeViewAvailableSubsets.Nodes.Add(node);
                            this.rtListOfExistingSubsetsForSelectedGroup.Add(itemSub.SubsetName);
                        }
                    }
                    if (rbOverrideSubset.IsChecked.GetValueOrDefault())
                        this.SfTreeViewAvailableSubsets.Focus();
                    else
                        this.tbxNameToSave.Focus();
                }
            }
        }

        /// <summary>
        /// Checks new-subset mode and shows the localized "NoNamedSubset" warning; the dialog
        /// call's result is not awaited.
        /// </summary>
        private void SwitchToNewSubsetAsync()
        {
            this.rbNewSubset.IsChecked = true;
            _dialogService.ShowDialogWithResultAsync(new DialogPar() { Content = "NoNamedSubset".GetLocalized(), DialogType = DialogType.Message, DialogIcon = DialogIcon.Warning, CanMaximize = false, CanResize = false });
        }

        /// <summary>
        /// Builds the group entries for a caption. "SyreVoGlobal" yields a synthetic group only for
        /// admins; any other caption matches metadata groups by caption, then collects subsets
        /// whose GroupID equals the group ID.
        /// </summary>
        private List<SubsetWithGroupToShow> GetSubsetsFromGroup(string pmSelectedGroupCaption)
        {
            List<SubsetWithGroupToShow> retVal = new List<SubsetWithGroupToShow>();

            if (string.Equals(pmSelectedGroupCaption, "SyreVoGlobal"))
            {
                if (_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin)
                {
                    #region one fake "SyreVoGlobal" group
                    SubsetWithGroupToShow group = new SubsetWithGroupToShow();
                    group.GroupId = "SyreVoGlobal";
                    group.Caption = "SyreVoGlobal";
                    group.GroupName = "SyreVoGlobal";
                    group.SubsetsInGroup = new List<SubsetWithGroupToShow>();
                    for (int i = 0; i < this._wcfConnector.ExtendedUserInfos.MetaData.Subsets.Count; i++)
                    {
                        if (this._wcfConnector.ExtendedUserInfos.MetaData.Subsets[i].GroupID.Equals("SyreVoGlobal"))
                        {
                            SubsetWithGroupToShow sub = new SubsetWithGroupToShow();
                            sub.GroupId = this._wcfConnector.ExtendedUserInfos.MetaData.Subsets[i].GroupID;
                            sub.SubsetId = this._wcfConnector.ExtendedUserInfos.MetaData.Subsets[i].SubsetID;
                            sub.Caption = this._wcfConnector.ExtendedUserInfos.MetaData.Subsets[i].SubsetCaption;
                            // SubsetName is the caption, so tree text, name validation and
                            // GetSubsetFromList all work with captions.
                            sub.SubsetName = this._wcfConnector.ExtendedUserInfos.MetaData.Subsets[i].SubsetCaption;
                            sub.Subset = this._wcfConnector.ExtendedUserInfos.MetaData.Subsets[i];
                            group.SubsetsInGroup.Add(sub);
                        }
                    }
                    // Groups without subsets are skipped, so an empty result means nothing to
                    // override.
                    if (group.SubsetsInGroup.Count > 0)
                        retVal.Add(group);
                    #endregion
                }
            }
            else
            {
                for (int g = 0; g < this._wcfConnector.ExtendedUserInfos.MetaData.UserGroups.Count; g++)
                {
                    // Every group with this caption is added, so duplicate captions produce
                    // several entries.
                    if (string.Equals(this._wcfConnector.ExtendedUserInfos.MetaData.UserGroups[g].Caption, pmSelectedGroupCaption))
                    {
                        SubsetWithGroupToShow group = new SubsetWithGroupToShow();
                        group.GroupId = this._wcfConnector.ExtendedUserInfos.MetaData.UserGroups[g].ID;
                        group.Caption = this._wcfConnector.ExtendedUserInfos.MetaData.UserGroups[g].Caption;
                        group.GroupName = this._wcfConnector.ExtendedUserInfos.MetaData.UserGroups[g].Caption;
                        group.SubsetsInGroup = new List<SubsetWithGroupToShow>();
                        for (int i = 0; i < this._wcfConnector.ExtendedUserInfos.MetaData.Subsets.Count; i++)
                        {
                            if (this._wcfConnector.ExtendedUserInfos.MetaData.Subsets[i].GroupID.Equals(this._wcfConnector.ExtendedUserInfos.MetaData.UserGroups[g].ID))
                            {
                                SubsetWithGroupToShow sub = new SubsetWithGroupToShow();
                                sub.GroupId = this._wcfConnector.ExtendedUserInfos.MetaData.Subsets[i].GroupID;
                                sub.SubsetId = this._wcfConnector.ExtendedUserInfos.MetaData.Subsets[i].SubsetID;
                                sub.Caption = this._wcfConnector.ExtendedUserInfos.MetaData.Subsets[i].SubsetCaption;
                                sub.SubsetName = this._wcfConnector.ExtendedUserInfos.MetaData.Subsets[i].SubsetCaption;
                                sub.Subset = this._wcfConnector.ExtendedUserInfos.MetaData.Subsets[i];
                                group.SubsetsInGroup.Add(sub);
                            }
                        }
                        if (group.SubsetsInGroup.Count > 0)
                            retVal.Add(group);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Each group change rebuilds the tree and the name list, so validation follows the newly
        /// chosen group.
        /// </summary>
        private void cmbUserGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FillSubsetTree(this.cmbUserGroup.SelectedItem as string);
        }

        private void rbNewSubset_Checked(object sender, RoutedEventArgs e)
        {
            this.tbxNameToSave.Focus();
            this.SfTreeViewAvailableSubsets.IsEnabled = false;
            // Clears the override target so a subset chosen earlier is not reported while saving
            // under a new name.
            subsetToOverride = null;
        }

        private void rbOverrideSubset_Checked(object sender, RoutedEventArgs e)
        {
            // An empty tree means nothing can be overridden, so the control returns to new-subset
            // mode.
            if (this.SfTreeViewAvailableSubsets.Nodes.Count == 0)
            {
                SwitchToNewSubsetAsync();
            }
            else
            {
                this.SfTreeViewAvailableSubsets.IsEnabled = true;
                // The tree selection can persist from before the mode switch, so the target is
                // recomputed from it here.
                subsetToOverride = GetSubsetFromList((this.SfTreeViewAvailableSubsets.SelectedItem as TreeViewNode)?.Content as string);
            }
        }

        private void tbxNameToSave_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Uses the same rule as Validate's new-subset branch: red for an empty or already
            // existing name, black otherwise.
            if (string.IsNullOrEmpty(this.tbxNameToSave.Text) || rtListOfExistingSubsetsForSelectedGroup.Contains(this.tbxNameToSave.Text)) this.tbxNameToSave.Foreground = System.Windows.Media.Brushes.Red;
            else this.tbxNameToSave.Foreground = System.Windows.Media.Brushes.Black;
        }        
    }
}
