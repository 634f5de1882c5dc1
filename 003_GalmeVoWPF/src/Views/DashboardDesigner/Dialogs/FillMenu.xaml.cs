/*
 * Lets the user edit one menu object as a two-level tree of groups and their items, then hands the
 * edited object back. The constructor stores a copy of the menu and builds the tree from its
 * groups. The selection handler records which group or item is selected and loads its values into
 * the detail fields. The detail field, combo box and button handlers then write changes straight
 * into that selected group or item. GetData finally rebuilds the menu's group and item lists from
 * the tree's order. The tree nodes hold references to the same group and item objects that the
 * menu holds, which is why edits made through the detail fields reach the returned object.
 */
namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Win32.SafeHandles;
    using GalmeVo.WPF.CommonControls.Helpers;
    using GalmeVo.WPF.Localization;
    using GalmeVo.WPF.Presentation.MainPage;
    using SolriNia.WPF.Helpers;
    using BelveRio.CommonControls;
    using BelveRio.Infrastructure;
    using PrinoVia.Helpers;
    using CalvoVia.Controls;
    using CalvoVia.MetaInfos;
    using CalvoVia.Project;
    using CalvoVia.Server;
    using Syncfusion.Windows.Controls.Navigation;
    using Syncfusion.Windows.Shared;
    using Unity;

    public partial class FillMenu : IInitializableSettingsView
    {
        /// <summary>
        /// Resolved once from the Unity container; used for every message, confirmation and nested
        /// editor dialog this view shows.
        /// </summary>
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Root of the tree: one node per menu group, with that group's items as child nodes.
        /// GetData reads the groups back in this order.
        /// </summary>
        private TreeViewModel treeViewModel;
        /// <summary>
        /// Group of the node last selected, or null when an item node is selected or the selection
        /// was cleared. The handlers check it after selectedBaseItem, so an item selection takes
        /// precedence.
        /// </summary>
        private StarMenuBaseGroup selectedBaseGroup;
        /// <summary>
        /// Item of the node last selected, or null when a group node is selected or the selection
        /// was cleared.
        /// </summary>
        private StarMenuBaseItem selectedBaseItem;
        /// <summary>
        /// Node last selected. Unlike the two fields above, it is not reset when the selection is
        /// cleared, so it can still point at a node that is no longer selected.
        /// </summary>
        private TreeModel selectedTreeModel;
        private MenuBaseObj rtMenuBaseObj;
        /// <summary>
        /// Passed to the FillMenuEdit dialog when a group's items are edited, and passed back by
        /// ref to its GetData. This lets the dialog read and replace the value, and it keeps its
        /// value across later edits.
        /// </summary>
        private TreeModel copyItemTree;
        /// <summary>
        /// Same role as copyItemTree, but used when the list of groups itself is edited, that is,
        /// when no node is selected.
        /// </summary>
        private TreeModel copyGroupTree;
        private StarMainPage starMainPage;

        /// <summary>
        ///     Initializes a new instance of the <see cref="FillMenu" /> class.
        /// </summary>
        /// <param name="pmMenuBaseObj">the menubase object</param>
        /// <param name="_starMainPage">StarMainPage</param>
        public FillMenu(MenuBaseObj pmMenuBaseObj, StarMainPage _starMainPage)
        {
            // Must run first, because every later step reads or writes controls declared in the
            // XAML.
            this.InitializeComponent();
            this._dialogService = StaticInstances.Container.Resolve<IDialogService>();
            this.starMainPage = _starMainPage;
            // Set before FillMenuItems, because that method reads this property to fill the
            // checkboxes and the tree.
            this.RtMenuBaseObj = pmMenuBaseObj;
            // The title uses the name of the passed object; the stored copy has the same name at
            // this point.
            this.tbTitle.Text = $"{GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Edit")} {"StarlightMenu"}:{pmMenuBaseObj.Name}";
            // Builds the tree and attaches the selection handler. Until this runs, nothing
            // responds to selection changes.
            this.FillMenuItems();
        }

        /// <summary>
        /// Gets or sets RtMenuBaseObj.
        /// RtMenuBaseObj Eigenschaft.
        /// </summary>
        public MenuBaseObj RtMenuBaseObj { get => this.rtMenuBaseObj; set => this.rtMenuBaseObj = ProtobufHelper.Clone<MenuBaseObj>(value); }

        #region Interface IInitializableSettingsView

        /// <summary>
        /// Initializes Sets ManageMode for init Control.
        /// </summary>
        public void Init()
        {
        }
        #endregion
        #region Interface ISaveableSettings

        /// <summary>
        /// Gets Data of form.
        /// </summary>
        /// <returns>return the menuBaseObj</returns>
        public MenuBaseObj GetData()
        {
            // The group list is cleared and rebuilt from the tree, so groups added, removed or
            // reordered through the tree or through FillMenuEdit are carried into the result. For
            // example, a tree with two group nodes, the first with three child nodes, yields two
            // groups, the first holding three items.
            this.RtMenuBaseObj.Groups.Clear();

            foreach (var model in this.treeViewModel.Models)
            {
                // The group object is the same instance the tree node holds, so captions, actions
                // and images already written by the detail handlers come along unchanged.
                var group = model.StarMenuBaseGroup;
                // Each group's items are rebuilt from the node's children in the same way. This
                // also drops items whose nodes were removed and adds items whose nodes were added.
                group.Items.Clear();
                foreach (var item in model.Models)
                {
                    group.Items.Add(item.StarMenuBaseItem);
                }
                
                this.RtMenuBaseObj.Groups.Add(group);
            }

            // The four display options live only in the checkboxes until this point; nothing
            // writes them into the object during editing.
            this.RtMenuBaseObj.Vertical = (bool)this.cbVertical.IsChecked;
            this.RtMenuBaseObj.ExpandOnHover = (bool)this.cbExpandOnHover.IsChecked;
            this.RtMenuBaseObj.HideOnIPhone = (bool)this.cbHideOnPhone.IsChecked;
            this.RtMenuBaseObj.HideOnIPad = (bool)this.cbHideOnPad.IsChecked;

            return this.RtMenuBaseObj;
        }
        #endregion

        #region Methods

        #region CRUD for currentMenu
        /// <summary>
        /// Loads the stored menu into the form: first the option checkboxes and the two enum combo
        /// boxes, then a group node for each group with an item node for each of its items.
        /// </summary>
        private void FillMenuItems()
        {
            this.cbVertical.IsChecked = this.RtMenuBaseObj.Vertical;
            this.cbExpandOnHover.IsChecked = this.RtMenuBaseObj.ExpandOnHover;
            this.cbHideOnPhone.IsChecked = this.RtMenuBaseObj.HideOnIPhone;
            this.cbHideOnPad.IsChecked = this.RtMenuBaseObj.HideOnIPad;
            this.cmbAction.FillComboWithEnum<EMenuAction>(string.Empty);
            this.cmbImage.FillComboWithEnum<EImageType>(string.Empty);

            // Unbinds the tree control before a new TreeViewModel replaces the old root list, so
            // the control never shows a list that is being refilled.
            this.xdtMenuItems.ItemsSource = null;

            this.treeViewModel = new TreeViewModel();
            // A fresh ViewModel is the control's DataContext. The handlers read its SelectedTree
            // to tell whether any node is selected.
            this.xdtMenuItems.DataContext = new ViewModel();

            if (this.RtMenuBaseObj.Groups != null)
            {
                foreach (var group in this.RtMenuBaseObj.Groups)
                {
                    // A group node holds only StarMenuBaseGroup; item nodes hold StarMenuBaseItem
                    // and their ParentBaseGroup instead. The handlers rely on which of these is
                    // set to tell a group node from an item node.
                    var tree = new TreeModel { Header = group.Caption, StarMenuBaseGroup = group };
                    // The icon is a glyph string from SetIconInLable; an image type that has no
                    // mapping gives an empty icon.
                    tree.Icon = this.SetIconInLable(group.MenuGroupImageType);
                    foreach (var item in group.Items)
                    {
                        var treeItem = new TreeModel { Header = item.Caption, StarMenuBaseItem = item, ParentBaseGroup = group };
                        treeItem.Icon = this.SetIconInLable(item.ImageType);
                        tree.Models.Add(treeItem);
                    }

                    this.treeViewModel.Models.Add(tree);
                }

                // Bound only after all nodes are added. Models is a plain List, which raises no
                // change notifications, so the control shows only what the list contains at
                // binding time.
                this.xdtMenuItems.ItemsSource = this.treeViewModel.Models;
                Thread.Sleep(250);
                // Attached last, so selection changes raised while the tree is first bound do not
                // run the handler.
                this.xdtMenuItems.SelectionChanged += this.XdtMenuItems_SelectionChanged;
            }
        }

        /// <summary>
        /// Adds an item when a group node is selected, or adds a new group when nothing is
        /// selected. When an item node is selected, the method returns without adding anything; the
        /// selection handler also disables this button in that case.
        /// </summary>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            var model = this.xdtMenuItems.DataContext as ViewModel;
            if (model != null)
            {
                if (model.SelectedTree != null)    // add MenuItem
                {
                    // The selected node is an item node (it has no group), so nothing is added.
                    if (model.SelectedTree.StarMenuBaseGroup == null)
                    {
                        return;
                    }

                    // The new item's caption numbers on from the group's current child count. For
                    // example, a group with 2 items gets "MenuItem 3". The number repeats if an
                    // earlier item was removed or renamed.
                    var newItem = $"{"MenuItem"} {this.selectedTreeModel.Models.Count + 1}";
                    var addBaseItem = new StarMenuBaseItem
                    {
                        Caption = newItem,
                        ImageType = EImageType.img_None,
                        MenuAction = EMenuAction.None,
                    };

                    // Added both to the base group and to the node's children so the two stay in
                    // step. GetData rebuilds Items from the children in any case.
                    this.selectedBaseGroup.Items.Add(addBaseItem);

                    var addTree = new TreeModel { Header = newItem, StarMenuBaseItem = addBaseItem };

                    this.selectedTreeModel.Models.Add(addTree);
                }
                else    // add MenuGroup
                {
                    // The new group's caption numbers on from the number of root nodes. For
                    // example, with 4 groups the new group is "MenuGroup 5".
                    var newGroup = $"{"MenuGroup"} {this.treeViewModel.Models.Count + 1}";
                    var newItem = "MenuItem 1";

                    var addBaseItem = new StarMenuBaseItem
                    {
                        Caption = newItem,
                        ImageType = EImageType.img_None,
                        MenuAction = EMenuAction.None,
                        DimId = new DimId(),
                    };

                    var addBaseGroup = new StarMenuBaseGroup
                    {
                        Caption = newGroup,
                        MenuGroupAction = EMenuAction.None,
                        MenuGroupImageType = EImageType.img_None,
                        MenuGroupType = EMenuGroupType.Horizontal,
                    };

                    var addTree = new TreeModel { Header = newGroup, StarMenuBaseGroup = addBaseGroup };

                    // The new group is appended as the last root node, so GetData places it last
                    // in the menu.
                    this.treeViewModel.Models.Add(addTree);
                }

                // Because List raises no change notifications, the control is unbound and rebound
                // so that it shows the added node.
                this.xdtMenuItems.ItemsSource = null;
                this.xdtMenuItems.ItemsSource = this.treeViewModel.Models;
            }

            Thread.Sleep(250);
        }

        /// <summary>
        /// Builds a confirmation text from the caption of the selected group or item and shows it
        /// as a question dialog. When nothing is selected, no dialog is shown.
        /// </summary>
        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            string text;
            // Checked before the item, so a group caption is used when a group node is selected.
            if (this.selectedBaseGroup != null)
            {
                text = "Delete" + " '" + this.selectedBaseGroup.Caption + "'";
            }
            else if (this.selectedBaseItem != null)
            {
                text = "Delete" + " '" + this.selectedBaseItem.Caption + "'";
            }
            else
            {
                return;
            }

            this._dialogService.ShowDialogWithResultAsync(
                new DialogPar()
                {
                    Content = text,
                    DialogType = DialogType.Message,
                    DialogIcon = DialogIcon.Question,
                    CanResize = false,
                    CanMaximize = false,
                    Width = 400,
                    Height = 200,
                }).ConfigureAwait(true);
        }

        /// <summary>
        /// Opens FillMenuEdit as an OK/Cancel dialog. With nothing selected it edits the list of
        /// groups, under the menu's name. With a group node selected it edits that group's items,
        /// under the group's header. On OK it replaces the matching node list with the one the
        /// dialog returns.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            var model = this.xdtMenuItems.DataContext as ViewModel;
            if (model != null)
            {
                FillMenuEdit fillMenuEdit;
                bool groupSelected = true;
                if (model.SelectedTree == null)
                {
                    fillMenuEdit = new FillMenuEdit(this.copyGroupTree);
                    fillMenuEdit.SetData(this.treeViewModel.Models, this.RtMenuBaseObj.Name);
                }
                else
                {
                    // An item node, or a group that has no items, has nothing to edit here. The
                    // selection handler disables this button for the same cases.
                    if (model.SelectedTree.StarMenuBaseGroup == null || model.SelectedTree.Models.Count == 0)
                    {
                        return;
                    }

                    groupSelected = false;
                    fillMenuEdit = new FillMenuEdit(this.copyItemTree);
                    fillMenuEdit.SetData(model.SelectedTree.Models, model.SelectedTree.Header);
                }

                // The method waits for the dialog result before it continues. Any result other
                // than OK leaves the tree unchanged.
                if (this._dialogService.ShowDialogWithResultAsync(
                    new DialogPar()
                    {
                        Content = fillMenuEdit,
                        DialogType = DialogType.OkCancel,
                        IsOkButtonDefault = true,
                        CanDownSize = false,
                        CanMaximize = false,
                        Width = 500,
                        Height = 400,
                    }).ConfigureAwait(true).GetAwaiter().GetResult() != DialogResult.OK)
                {
                    return;
                }

                if (groupSelected == true)
                {
                    // Replaces all root nodes with the edited list. GetData later turns this list
                    // into the menu's groups in the same order.
                    var data = fillMenuEdit.GetData(ref this.copyGroupTree);
                    this.treeViewModel.Models.Clear();
                    foreach (var item in data)
                    {
                        this.treeViewModel.Models.Add(item);
                    }
                }
                else
                {
                    var data = fillMenuEdit.GetData(ref this.copyItemTree);
                    // Replaces only the selected group's children. GetData later rebuilds that
                    // group's Items from them.
                    model.SelectedTree.Models.Clear();
                    foreach (var item in data)
                    {
                        model.SelectedTree.Models.Add(item);
                    }
                }

                // Rebinding is needed for the same reason as in BtnAdd_Click: the lists raise no
                // change notifications.
                this.xdtMenuItems.ItemsSource = null;
                this.xdtMenuItems.ItemsSource = this.treeViewModel.Models;
            }
        }

        /// <summary>
        /// Records the newly selected node and its group or item, sets which buttons are enabled,
        /// and fills the detail fields from the selected object. Only the first added item is used.
        /// When no node was added, both selection fields are cleared and the detail grid is hidden.
        /// </summary>
        private void XdtMenuItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tree = e.AddedItems.Count > 0 ? e.AddedItems[0] as TreeModel : null;
            if (tree != null)
            {
                this.selectedBaseGroup = tree.StarMenuBaseGroup;
                this.selectedBaseItem = tree.StarMenuBaseItem;
                this.selectedTreeModel = tree;
            }
            else
            {
                this.selectedBaseGroup = null;
                this.selectedBaseItem = null;
            }

            // Edit is enabled only for a group that has children, the same condition btnEdit_Click
            // checks when nothing is selected. With a group selected, selectedTreeModel is the
            // node just assigned, so its Models is never stale here.
            this.btnEdit.IsEnabled = this.selectedBaseGroup != null && this.selectedTreeModel.Models.Count > 0; 
            // Add is enabled for a selected group (to add an item) and when nothing is selected
            // (to add a group), and disabled for a selected item.
            this.btnAdd.IsEnabled = this.selectedBaseItem == null;

            if (this.selectedBaseGroup != null)
            {
                this.gridItem.Visibility = Visibility.Visible;
                this.tbTreeType.Text = "MenueGroup".GetLocalized();
                this.GetValuesFromGroup();
            }
            else
            {
                if (this.selectedBaseItem != null)
                {
                    this.gridItem.Visibility = Visibility.Visible;
                    this.tbTreeType.Text = "MenueItem".GetLocalized();
                    this.GetValuesFromItem();
                }
                else
                {
                    this.gridItem.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Copies the selected group's captions, parameters, action and image into the shared
        /// detail controls. The same controls serve items in GetValuesFromItem, and the handlers
        /// below write their values back into the selected group.
        /// </summary>
        private void GetValuesFromGroup()
        {
            this.tbCaption.Text = this.selectedBaseGroup.Caption;
            this.tbCaption1.Text = this.selectedBaseGroup.CaptionLang1;
            this.tbCaption2.Text = this.selectedBaseGroup.CaptionLang2;
            this.tbCaption3.Text = this.selectedBaseGroup.CaptionLang3;
            this.tbVBFuntion.Text = this.selectedBaseGroup.VbFunctionName;
            this.tbStringPara.Text = this.selectedBaseGroup.StringParameter;

            this.cmbAction.SelectItemInComboBox<EMenuAction>(this.selectedBaseGroup.MenuGroupAction);
            this.cmbImage.SelectItemInComboBox<EImageType>(this.selectedBaseGroup.MenuGroupImageType);
        }

        /// <summary>
        /// Item counterpart of GetValuesFromGroup; it fills the same detail controls from the
        /// selected item's fields.
        /// </summary>
        private void GetValuesFromItem()
        {
            this.tbCaption.Text = this.selectedBaseItem.Caption;
            this.tbStringPara.Text = this.selectedBaseItem.StringParameter;
            this.tbVBFuntion.Text = this.selectedBaseItem.VbFunctionName;
            this.tbCaption1.Text = this.selectedBaseItem.CaptionLang1;
            this.tbCaption2.Text = this.selectedBaseItem.CaptionLang2;
            this.tbCaption3.Text = this.selectedBaseItem.CaptionLang3;

            this.cmbAction.SelectItemInComboBox<EMenuAction>(this.selectedBaseItem.MenuAction);
            this.cmbImage.SelectItemInComboBox<EImageType>(this.selectedBaseItem.ImageType);
        }

        /// <summary>
        /// Maps an image type to a single-glyph string, which is used as the tree node's icon and
        /// as the preview in tbImage. Each listed type has its own glyph.
        /// </summary>
        private string SetIconInLable(EImageType eImageType)
        {
            // Stays empty for any type not listed below, img_None included, so those nodes show no
            // icon.
            string icon = string.Empty;

            // https://learn.microsoft.com/en-gb/windows/apps/design/style/segoe-ui-symbol-font
            if (eImageType == EImageType.img_Landscape)
            {
                icon = "\xE734";
            }
            else if (eImageType == EImageType.img_Portrait)
            {
                icon = "\xE710";
            }
            else if (eImageType == EImageType.img_PrintPreview)
            {
                icon = "\xE773";
            }
            else if (eImageType == EImageType.img_Break)
            {
                icon = "\xE713";
            }
            else if (eImageType == EImageType.img_Today)
            {
                icon = "\xE738";
            }
            else if (eImageType == EImageType.img_RenameRoot)
            {
                icon = "\xECC9";
            }
            else if (eImageType == EImageType.img_Down)
            {
                icon = "\xE74E";
            }
            else if (eImageType == EImageType.img_Processes)
            {
                icon = "\xE749";
            }
            else if (eImageType == EImageType.img_Info)
            {
                icon = "\xE715";
            }
            else if (eImageType == EImageType.img_TableStore)
            {
                icon = "\xE971";
            }
            else if (eImageType == EImageType.img_ApproveShort)
            {
                icon = "\xE972";
            }
            else if (eImageType == EImageType.img_RejectedShort)
            {
                icon = "\xE973";
            }
            else if (eImageType == EImageType.img_Waiting)
            {
                icon = "\xE974";
            }
            else if (eImageType == EImageType.img_ChartBlue)
            {
                icon = "\xED28";
            }
            else if (eImageType == EImageType.img_WebPages)
            {
                icon = "\xE8A3";
            }
            else if (eImageType == EImageType.img_Config)
            {
                icon = "\xE71F";
            }
            else if (eImageType == EImageType.img_Editor)
            {
                icon = "\xE946";
            }
            else if (eImageType == EImageType.img_Reports)
            {
                icon = "\xE9D2";
            }
            else if (eImageType == EImageType.img_WebReportLayout)
            {
                icon = "\xEDE1";
            }
            else if (eImageType == EImageType.img_WebReportParam)
            {
                icon = "\xEDE2";
            }
            else if (eImageType == EImageType.img_Warning)
            {
                icon = "\xE8C6";
            }
            else if (eImageType == EImageType.img_Tip)
            {
                icon = "\xE77F";
            }
            else if (eImageType == EImageType.img_Info2)
            {
                icon = "\xE80F";
            }
            else if (eImageType == EImageType.img_MacroRecording)
            {
                icon = "\xEF31";
            }

            // An empty string is a valid result; callers assign it as is.
            return icon;
        }
        #endregion CRUD for currentMenu

        /// <summary>
        /// ComboBox Image Selection Changed Event.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">args.</param>
        private void CmbImage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The image combo box items are ComboBoxItems whose DataContext holds the EImageType
            // value, as the casts below require.
            ComboBox cmb = sender as ComboBox;
            if (cmb != null)
            {
                ComboBoxItem item = cmb.SelectedItem as ComboBoxItem;
                if (item != null)
                {
                    var model = this.xdtMenuItems.DataContext as ViewModel;
                    if (model != null)
                    {
                        // With no node selected there is nothing to apply the image to, so the
                        // combo box goes back to its first entry.
                        if (model.SelectedTree == null)
                        {
                            this.cmbImage.SelectedIndex = 0;
                            return;
                        }
                        else
                        {
                            // Updates the preview first, then stores the type on the selected item
                            // or group. The item is checked first, matching the precedence used
                            // elsewhere.
                            this.tbImage.Text = this.SetIconInLable((EImageType)item.DataContext);
                            if (this.selectedBaseItem != null)
                            {
                                this.selectedBaseItem.ImageType = (EImageType)item.DataContext;
                                // Icon raises PropertyChanged, so the node's glyph changes in
                                // place without rebinding the tree.
                                model.SelectedTree.Icon = this.SetIconInLable(this.selectedBaseItem.ImageType);
                            }
                            else if (this.selectedBaseGroup != null)
                            {
                                this.selectedBaseGroup.MenuGroupImageType = (EImageType)item.DataContext;
                                model.SelectedTree.Icon = this.SetIconInLable(this.selectedBaseGroup.MenuGroupImageType);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ComboBox Action Selection Changed Event.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">args.</param>
        private void CmbAction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both picker buttons start disabled on every change, so at most one is enabled
            // afterwards and any action other than the three checked below leaves both off.
            this.BtnOpenMethods.IsEnabled = this.BtnOpenPages.IsEnabled = false;
            ComboBox cmb = sender as ComboBox;

            if (cmb != null)
            {
                ComboBoxItem item = cmb.SelectedItem as ComboBoxItem;
                if (item != null)
                {
                    if (this.selectedBaseItem != null)
                    {
                        // The chosen action is written into the selected object immediately;
                        // GetData needs no further step to pick it up.
                        this.selectedBaseItem.MenuAction = (EMenuAction)item.DataContext;
                        if (this.selectedBaseItem.MenuAction == EMenuAction.Form || this.selectedBaseItem.MenuAction == EMenuAction.DashboardFiledCommunication)
                        {
                            // Form and DashboardFiledCommunication actions target a page or
                            // dashboard field chosen in BtnOpenPages_Click.
                            this.BtnOpenPages.IsEnabled = true;
                        }
                        else if (this.selectedBaseItem.MenuAction == EMenuAction.VBFunction)
                        {
                            // A VBFunction action targets a method chosen in BtnMethods_Click.
                            this.BtnOpenMethods.IsEnabled = true;
                        }
                    }
                    else if (this.selectedBaseGroup != null)
                    {
                        // Same rules as for an item, applied to the group's own action.
                        this.selectedBaseGroup.MenuGroupAction = (EMenuAction)item.DataContext;
                        if (this.selectedBaseGroup.MenuGroupAction == EMenuAction.Form || this.selectedBaseGroup.MenuGroupAction == EMenuAction.DashboardFiledCommunication)
                        {
                            this.BtnOpenPages.IsEnabled = true;
                        }
                        else if (this.selectedBaseGroup.MenuGroupAction == EMenuAction.VBFunction)
                        {
                            this.BtnOpenMethods.IsEnabled = true;
                        }
                    }
                }
            }
        }
      
        /// <summary>
        /// TextBox all Lost Focus Event.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">args.</param>
        private void TbAll_LostFocus(object sender, RoutedEventArgs e)
        {
            {
                // One handler serves all the detail text boxes. The sender is matched by reference
                // to find which field to store, and only when that box loses focus, so text typed
                // into a box reaches the model only on leaving it.
                TextBox tb = sender as TextBox;

                if (tb != null)
                {
                    var model = this.xdtMenuItems.DataContext as ViewModel;
                    if (model != null)
                    {
                        if (tb == this.tbCaption)
                        {
                            // Only the caption also updates the node Header, which raises
                            // PropertyChanged so the tree text changes at once. The language
                            // captions and parameters are not shown in the tree.
                            model.SelectedTree.Header = this.tbCaption.Text;
                            if (this.selectedBaseItem != null)
                            {
                                this.selectedBaseItem.Caption = this.tbCaption.Text;
                            }
                            else if (this.selectedBaseGroup != null)
                            {
                                this.selectedBaseGroup.Caption = this.tbCaption.Text;
                            }
                        }
                        else if (tb == this.tbStringPara)
                        {
                            // As in every branch here, the selected item is written if there is
                            // one, otherwise the selected group.
                            if (this.selectedBaseItem != null)
                            {
                                this.selectedBaseItem.StringParameter = this.tbStringPara.Text;
                            }
                            else if (this.selectedBaseGroup != null)
                            {
                                this.selectedBaseGroup.StringParameter = this.tbStringPara.Text;
                            }
                        }
                        else if (tb == this.tbCaption1)
                        {
                            if (this.selectedBaseItem != null)
                            {
                                this.selectedBaseItem.CaptionLang1 = this.tbCaption1.Text;
                            }
                            else if (this.selectedBaseGroup != null)
                            {
                                this.selectedBaseGroup.CaptionLang1 = this.tbCaption1.Text;
                            }
                        }
                        else if (tb == this.tbCaption2)
                        {
                            if (this.selectedBaseItem != null)
                            {
                                this.selectedBaseItem.CaptionLang2 = this.tbCaption2.Text;
                            }
                            else if (this.selectedBaseGroup != null)
                            {
                                this.selectedBaseGroup.CaptionLang2 = this.tbCaption2.Text;
                            }
                        }
                        else if (tb == this.tbCaption3)
                        {
                            if (this.selectedBaseItem != null)
                            {
                                this.selectedBaseItem.CaptionLang3 = this.tbCaption3.Text;
                            }
                            else if (this.selectedBaseGroup != null)
                            {
                                this.selectedBaseGroup.CaptionLang3 = this.tbCaption3.Text;
                            }
                        }
                        else if (tb == this.tbVBFuntion)
                        {
                            if (this.selectedBaseItem != null)
                            {
                                this.selectedBaseItem.VbFunctionName = this.tbVBFuntion.Text;
                            }
                            else if (this.selectedBaseGroup != null)
                            {
                                this.selectedBaseGroup.VbFunctionName = this.tbVBFuntion.Text;
                            }
                        }
                    }
                }
            }
        }
 
        /// <summary>
        /// Button Page Select Click.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">args.</param>
        private void BtnOpenPages_Click(object sender, RoutedEventArgs e)
        {
            // Turns the selected object's action into the picker's action type; the item is
            // checked before the group. Any other action stays None and the method returns without
            // opening a dialog.
            EActionType actionType = EActionType.None;
            if (this.selectedBaseItem != null)
            {
                if (this.selectedBaseItem.MenuAction == EMenuAction.Form)
                {
                    actionType = EActionType.Form;
                }
                else if (this.selectedBaseItem.MenuAction == EMenuAction.DashboardFiledCommunication)
                {
                    actionType = EActionType.DashboardField;
                }
            }
            else if (this.selectedBaseGroup != null)
            {
                if (this.selectedBaseGroup.MenuGroupAction == EMenuAction.Form)
                {
                    actionType = EActionType.Form;
                }
                else if (this.selectedBaseGroup.MenuGroupAction == EMenuAction.DashboardFiledCommunication)
                {
                    actionType = EActionType.DashboardField;
                }
            }

            if (actionType == EActionType.None)
            {
                return;
            }

            SelectDialog4Pages dlg = new SelectDialog4Pages(actionType);
            // If SetData returns false, the picker is not shown at all.
            if (!dlg.SetData(this.starMainPage))
            {
                return;
            }

            if (this._dialogService.ShowDialogWithResultAsync(
                    new DialogPar()
                    {
                        Content = dlg,
                        DialogType = DialogType.OkCancel,
                        IsOkButtonDefault = true,
                        CanDownSize = false,
                        CanMaximize = false,
                        Width = 500,
                        Height = 400,
                    }).ConfigureAwait(true).GetAwaiter().GetResult() != DialogResult.OK)
            {
                return;
            }

            // The box receives focus before its text is set. When focus later leaves,
            // TbAll_LostFocus stores the chosen value as StringParameter; setting Text alone does
            // not reach the model.
            this.tbStringPara.Focus();
            // Only the first value of the pair is used; it becomes the string parameter.
            var (item, _) = dlg.GetData();
            this.tbStringPara.Text = item;
        }

        /// <summary>
        /// Button Methods Select Click.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">args.</param>
        private void BtnMethods_Click(object sender, RoutedEventArgs e)
        {
            // Without a VB type on the active page there are no methods to list, so a localized
            // message is shown instead.
            if (this.starMainPage.ActPage.PageApplicationVBType == null)
            {
                this._dialogService.ShowDialogWithResultAsync(
                    new DialogPar()
                    {
                        Content = "VBAssemblytooold".GetLocalized(),
                        DialogType = DialogType.Message,
                        CanDownSize = false,
                        CanMaximize = false,
                        Width = 400,
                        Height = 200,
                    }).ConfigureAwait(true);
                return;
            }

            System.Reflection.MethodInfo[] methodInfos = null;
            try
            {
                // Lists only public instance methods declared on the type itself. Inherited and
                // static methods are left out by the binding flags.
                methodInfos = this.starMainPage.ActPage.PageApplicationVBType.GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance);
            }
            catch (Exception ex)
            {
                // A failure while listing the methods is shown as a message with the exception
                // text, and the picker is not opened.
                this._dialogService.ShowDialogWithResultAsync(
                    new DialogPar()
                    {
                        Content = ex.Message,
                        DialogType = DialogType.Message,
                        CanDownSize = false,
                        CanMaximize = false,
                        Width = 400,
                        Height = 200,
                    }).ConfigureAwait(true);
                return;
            }

            var dlg = new SelectDialog4Pages(EActionType.Method);
            dlg.SetData(methodInfos);
            var ret = this._dialogService.ShowDialogWithResultAsync(
                    new DialogPar()
                    {
                        Content = dlg,
                        DialogType = DialogType.OkCancel,
                        IsOkButtonDefault = true,
                        CanDownSize = false,
                        CanMaximize = false,
                        Width = 500,
                        Height = 400,
                    }).ConfigureAwait(true);
            // Waits for the picker result. On OK the text box receives focus before its text is
            // set, for the same reason as in BtnOpenPages_Click: TbAll_LostFocus stores the value
            // as VbFunctionName when focus leaves.
            if (ret.GetAwaiter().GetResult() == DialogResult.OK)
            {
                this.tbVBFuntion.Focus();
                var (item, _) = dlg.GetData();
                this.tbVBFuntion.Text = item;
            }
        }
        #endregion Methods

        #region Dispose

        /// <summary>
        /// Handle owned by this view; it is released only by Dispose(true).
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// Set after the first disposal so that later calls return at once.
        /// </summary>
        private bool rtDisposed;

        /// <summary>
        /// Performs the <b>Dispose</b> operation for this object.
        /// </summary>
        public void Dispose()
        {
            // Disposes managed state, then tells the GC not to run a finalizer for this object.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs the <b>Dispose</b> operation for this object.
        /// </summary>
        /// <param name="pmDisposing"><i>true</i> if called by .Dispose()
        /// explicitly; otherwise, <i>false</i>.</param>
        private void Dispose(bool pmDisposing)
        {
            // Repeated calls are no-ops, so Dispose may be called more than once.
            if (this.rtDisposed)
            {
                return;
            }

            // The handle is released only on an explicit Dispose, not when called with false.
            if (pmDisposing)
            {
                this.rtHandle.Dispose();
            }

            this.rtDisposed = true;
        }
        #endregion
        #region TreeModel

        /// <summary>
        /// Tree node for either a menu group (StarMenuBaseGroup set) or a menu item
        /// (StarMenuBaseItem set). Header and Icon raise change notifications, so edits to them
        /// show in the tree at once; changes to the Models list do not, which is why callers rebind
        /// the tree after adding or replacing children.
        /// </summary>
        public class TreeModel : NotificationObject
        {
            private string icon;
            private string header;
            private List<TreeModel> models;

            /// <summary>
            /// Holds the same item instance as the menu, so writing to it edits the menu directly.
            /// </summary>
            public StarMenuBaseItem StarMenuBaseItem { get; set; }

            public StarMenuBaseGroup StarMenuBaseGroup { get; set; }

            /// <summary>
            /// Set for item nodes built from the menu; for such a node it points at the group that
            /// holds the item.
            /// </summary>
            public StarMenuBaseGroup ParentBaseGroup { get; set; }

            public string Header
            {
                get
                {
                    return this.header;
                }

                set
                {
                    this.header = value;
                    // Lets the bound tree text follow caption edits without rebinding.
                    this.RaisePropertyChanged("Header");
                }
            }

            public string Icon
            {
                get
                {
                    return this.icon;
                }

                set
                {
                    this.icon = value;
                    this.RaisePropertyChanged("Icon");
                }
            }

            public List<TreeModel> Models
            {
                get
                {
                    return this.models;
                }

                set
                {
                    this.models = value;
                    this.RaisePropertyChanged("Models");
                }
            }

            /// <summary>
            /// Starts with an empty child list, so Models is never null for nodes created here.
            /// </summary>
            public TreeModel()
            {
                this.Models = new List<TreeModel>();
                this.StarMenuBaseItem = null;
                this.StarMenuBaseGroup = null;
            }

            /// <summary>
            /// Copies the node's own item and groups into new objects field by field. Models is
            /// copied with ToList, which makes a new list that holds the same child nodes, so
            /// changing a child still affects both trees.
            /// </summary>
            public TreeModel Clone()
            {
                return new TreeModel
                {
                    Icon = this.Icon,
                    Header = this.Header,
                    StarMenuBaseItem = this.CloneBaseItem(this.StarMenuBaseItem),
                    StarMenuBaseGroup = this.CloneBaseGroup(this.StarMenuBaseGroup),
                    ParentBaseGroup = this.CloneBaseGroup(this.ParentBaseGroup),
                    Models = this.Models.ToList(),
                };
            }
           
            /// <summary>
            /// Returns null for null input. Only the listed fields are copied, so any field added
            /// to StarMenuBaseItem must also be added here to survive a clone.
            /// </summary>
            private StarMenuBaseItem CloneBaseItem(StarMenuBaseItem baseObj)
            {
                if (baseObj == null)
                {
                    return null;
                }

                return new StarMenuBaseItem
                {
                    Caption = baseObj.Caption,
                    CaptionLang1 = baseObj.CaptionLang1,
                    CaptionLang2 = baseObj.CaptionLang2,
                    CaptionLang3 = baseObj.CaptionLang3,
                    Key = baseObj.Key,
                    Tag = baseObj.Tag,
                    DimCaption = baseObj.DimCaption,
                    ElementId = baseObj.ElementId,
                    StringParameter = baseObj.StringParameter,
                    VbFunctionName = baseObj.VbFunctionName,
                    MenuAction = baseObj.MenuAction,
                    ImageType = baseObj.ImageType,
                    Action = baseObj.Action,
                    DimId = baseObj.DimId,
                };
            }

            /// <summary>
            /// Returns null for null input. Items is copied with ToList, which makes a new list
            /// holding the same item objects. Only the listed fields are copied, so any field added
            /// to StarMenuBaseGroup must also be added here.
            /// </summary>
            private StarMenuBaseGroup CloneBaseGroup(StarMenuBaseGroup baseObj)
            {
                if (baseObj == null)
                {
                    return null;
                }

                return new StarMenuBaseGroup
                {
                    Caption = baseObj.Caption,
                    CaptionLang1 = baseObj.CaptionLang1,
                    CaptionLang2 = baseObj.CaptionLang2,
                    CaptionLang3 = baseObj.CaptionLang3,
                    Key = baseObj.Key,
                    Tag = baseObj.Tag,
                    DimCaption = baseObj.DimCaption,
                    StringParameter = baseObj.StringParameter,
                    VbFunctionName = baseObj.VbFunctionName,
                    MenuGroupType = baseObj.MenuGroupType,
                    MenuGroupImageType = baseObj.MenuGroupImageType,
                    MenuGroupAction = baseObj.MenuGroupAction,
                    DimId = baseObj.DimId,
                    Items = baseObj.Items.ToList(),
                };
            }
        }

        /// <summary>
        /// Holds the root group nodes. Its order is the group order that GetData writes back to the
        /// menu.
        /// </summary>
        public class TreeViewModel
        {
            private List<TreeModel> models;

            public List<TreeModel> Models
            {
                get
                {
                    return this.models;
                }

                set
                {
                    this.models = value;
                }
            }

            public TreeViewModel()
            {
                this.Models = new List<TreeModel>();
            }
        }
        
        /// <summary>
        /// DataContext of the tree control. SelectedTree raises no change notification; the
        /// handlers read it to tell whether a node is selected, and null means none.
        /// </summary>
        public class ViewModel
        {
            private TreeModel selectedTree;

            public TreeModel SelectedTree
            {
                get
                {
                    return this.selectedTree;
                }

                set
                {
                    this.selectedTree = value;
                }
            }
        }
        #endregion
    }
}
