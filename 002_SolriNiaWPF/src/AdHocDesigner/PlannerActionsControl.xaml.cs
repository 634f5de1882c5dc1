/*
 * A WPF user control for editing named lists of planner init actions and the action buttons that
 * trigger them, for either the column axis or the row axis as chosen by the constructor flag.
 * Choosing an entry in the list combo sets rtSelectedActions. That list fills the action combo,
 * whose selection sets rtSelectedAction, and the type, planner-definition and group-id editors
 * write straight into that object. Buttons follow the same pattern through rtSelectedButton, and
 * each button refers to an action list by name through ActionId. Add, rename and delete handlers
 * block on a modal dialog from IDialogService, change the model, then refill the affected combos
 * and recompute which controls are enabled.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Planner;
using Unity;

namespace SolriNia.WPF.AdHocDesigner
{
    /// <summary>
    /// Interactionslogic for PlannerActionsControl.xaml
    /// </summary>
    public partial class PlannerActionsControl : UserControl
    {
        /// <summary>
        /// Planner definitions offered in cmbPlannerDefs by name. May be null, in which case that
        /// combo stays empty.
        /// </summary>
        private readonly StarPlannerDefs          rtPlannerDefs;
        private readonly IStarHelper              rtStarHelper;
        private readonly IDialogService           _dialogService;
        /// <summary>
        /// Set in the constructor to the first action list, or to a new empty list when there is
        /// none. The delete handler empties it when the last list is removed.
        /// </summary>
        private          UltimateInitActionList  rtActionList;
        private          UltimateInitActionsList rtActionsList;
        private          UltimateActionButtonList rtActionButtonList;
        /// <summary>
        /// The action list currently chosen in cmbAllActionList, taken from the same position in
        /// RtActionsList. FillActionList and SetLabelAndToolTip read from it, and it stays null
        /// until a list has been chosen.
        /// </summary>
        private          UltimateInitActionList  rtSelectedActions;
        /// <summary>
        /// The action shown in the action editors. The group-id, type and planner-definition
        /// handlers write into this object and do nothing while it is null.
        /// </summary>
        private          UltimateInitAction      rtSelectedAction;
        /// <summary>
        /// The button shown in the button editors. The caption, hidden and action-list handlers
        /// write into it and return early while it is null.
        /// </summary>
        private          UltimateActionButton    rtSelectedButton;
        /// <summary>
        /// True for the column axis and false for the row axis. It picks the header text and the
        /// offered action types, and it filters which actions of a list appear in cmbActions.
        /// </summary>
        private readonly bool                    isCol;

        private bool rtDisposed = false; // To detect redundant calls

        public Func<bool> CanExecuteOkFunc { get; set; }

        public UltimateActionButtonList RtActionButtonList
        {
            get => rtActionButtonList;
            // Every assignment, including the one in the constructor, stores the result of
            // ProtobufHelper.Clone rather than the passed object.
            set => rtActionButtonList = ProtobufHelper.Clone(value);
        }

        public UltimateInitActionsList RtActionsList
        {
            get => rtActionsList;
            set => rtActionsList = ProtobufHelper.Clone(value);
        }

        public UltimateInitActionList RtActionList {
            get => rtActionList;
            // Unlike the two properties above, this setter stores the given object directly.
            set => rtActionList = value;
        }


        /// <summary>
        /// Name of the action list to preselect in cmbAllActionList. An empty value preselects
        /// nothing and leaves the first entry to be chosen.
        /// </summary>
        private readonly string selectedAction        = string.Empty;

        private readonly AllPowerResult rtAllPowerResult;

        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);


        public PlannerActionsControl(IStarHelper pmStarHelper, AllPowerResult pmAllPowerResult,
                                     StarPlannerDefs pmStarPlannerDefs, UltimateInitActionsList pmActionsList,
                                     UltimateActionButtonList pmActionButtonList, bool pmIsCol, string _selectedAction)
        {
            // Arguments are stored before InitializeComponent, while the control reads and filling
            // steps come after it, because the named controls only exist once InitializeComponent
            // has run.
            rtStarHelper     = pmStarHelper;
            rtAllPowerResult = pmAllPowerResult;
            rtPlannerDefs    = pmStarPlannerDefs;
            selectedAction   = _selectedAction;

            if (pmActionsList != null)
            {
                RtActionsList = pmActionsList;
            }

            // Covers a null pmActionsList, so the later code can always read rtActionsList.Items.
            if (rtActionsList == null)
            {
                rtActionsList = new UltimateInitActionsList();
            }

            if (pmActionButtonList != null)
            {
                RtActionButtonList = pmActionButtonList;
            }

            // Likewise guarantees a non-null button list whatever the caller passed.
            if (rtActionButtonList == null)
            {
                rtActionButtonList                   = new UltimateActionButtonList();
            }

            if (rtActionsList.Items.Count > 0)
            {
                rtActionList = rtActionsList.Items[0];
            }
            else
            {
                rtActionList = new UltimateInitActionList();
            }

            isCol = pmIsCol;

            InitializeComponent();

            Localize();

            // The OK check delegates to ValidateInput, which returns true for every state, so this
            // function never blocks OK.
            CanExecuteOkFunc = () => { return ValidateInput(); };

            _dialogService = StaticInstances.Container.Resolve<IDialogService>();

            // Filling selects the first or preselected entries, so SetAllButtonsVisibility runs
            // afterwards and sees the combo contents.
            FillComboBoxes();
            SetAllButtonsVisibility();
        }

        private bool ValidateInput()
        {
            return true;
        }

        /// <summary>
        /// Sets every fixed caption from localization keys. Only the header differs by axis,
        /// between the column and row definition texts.
        /// </summary>
        public void Localize()
        {
            tbActionList.Text = "ActionList".GetLocalized();
            if (isCol)
            {
                tbActionsHeader.Text = "ActionDefinitionCols".GetLocalized();
            }
            else
            {
                tbActionsHeader.Text = "ActionDefinitionRows".GetLocalized();
            }

            tbAction.Text               = "Action".GetLocalized();
            lbActionType.Content        = "ActionType".GetLocalized();
            lbPlanningDefinition.Content = "PlanningDefinition".GetLocalized();
            lbCaption.Content           = "Caption".GetLocalized();
            lbActionList.Content        = "ActionList".GetLocalized();
            lbHidden.Content            = "Hidden".GetLocalized();
            lbGroupID.Content           = "GroupId".GetLocalized();
        }

        /// <summary>
        /// Fills action types first, then planner definitions, action lists, button list-name
        /// choices, actions and buttons. FillActionList returns at once if no action list has been
        /// selected yet.
        /// </summary>
        private void FillComboBoxes()
        {
            FillActionType();
            FillPlannerDefs();
            FillAllActionList();
            FillActionListButtons();
            FillActionList();
            FillButtonList();
        }

        private void FillPlannerDefs()
        {
            if (rtPlannerDefs == null)
            {
                return;
            }

            foreach (var loDef in rtPlannerDefs)
            {
                cmbPlannerDefs.Items.Add(loDef.Name);
            }
        }

        /// <summary>
        /// Builds one ComboBoxItem per action list, in the same order as RtActionsList.Items. Other
        /// handlers rely on this to use SelectedIndex as an index into that list. An item whose
        /// Name equals selectedAction is marked selected; if none matches, the first entry is
        /// selected.
        /// </summary>
        private void FillAllActionList()
        {
            if (RtActionsList == null)
            {
                return;
            }

            cmbAllActionList.Items.Clear();
            foreach (var loSettings in RtActionsList.Items)
            {
                ComboBoxItem cbi = new ComboBoxItem
                {
                    DataContext = loSettings, Content = loSettings.Name
                };

                if (!string.IsNullOrEmpty(selectedAction))
                {
                    if (loSettings.Name == selectedAction)
                    {
                        cbi.IsSelected = true;
                    }
                }

                cmbAllActionList.Items.Add(cbi);
            }

            // With, say, three lists and no matching name, SelectedIndex is still -1 at this
            // point, so it becomes 0. An item already marked selected keeps its index.
            if (cmbAllActionList.Items.Count > 0)
            {
                if (cmbAllActionList.SelectedIndex == -1)
                {
                    cmbAllActionList.SelectedIndex = 0;
                }
            }
            else
            {
                cmbAllActionList.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Fills the button editor's action-list choice with plain name strings.
        /// CmbActionListName_SelectionChanged only accepts string items because of this.
        /// </summary>
        private void FillActionListButtons()
        {
            if (RtActionsList == null)
            {
                return;
            }
            cmbActionListName.Items.Clear();
            foreach (var loSettings in RtActionsList.Items)
            {
                string        lsCaption = loSettings.Name;

                cmbActionListName.Items.Add(lsCaption);
            }
        }

        /// <summary>
        /// TableAction is offered on both axes. Each axis then adds its own four types, and the
        /// same sets are checked in CmbActions_SelectionChanged to spot unsupported actions.
        /// </summary>
        private void FillActionType()
        {
            cmbActionTyp.Items.Clear();
            AddOneActionType(EUltimateInitAction.TableAction);

            if (isCol)
            {
                AddOneActionType(EUltimateInitAction.ApplyDecolsAt);
                AddOneActionType(EUltimateInitAction.CsetAction);
                AddOneActionType(EUltimateInitAction.CwsetAction);
                AddOneActionType(EUltimateInitAction.CommentAction);
            }
            else
            {
                AddOneActionType(EUltimateInitAction.ApplyDerowsAt);
                AddOneActionType(EUltimateInitAction.Global_condition);
                AddOneActionType(EUltimateInitAction.NetDisplayCondition);
                AddOneActionType(EUltimateInitAction.RowCommentAction);
            }
        }

        /// <summary>
        /// Shows only the actions of the selected list whose ColsOrRows matches isCol. Unnamed ones
        /// get a generated name that is written back into the model, so the name survives in the
        /// data.
        /// </summary>
        private void FillActionList()
        {
            if (rtSelectedActions == null)
            {
                return;
            }

            cmbActions.Items.Clear();
            // The counter advances only for actions shown on this axis. Example: a row list
            // holding [column action, unnamed row, unnamed row] yields ActionWithoutName1 and
            // ActionWithoutName2.
            int lnKz = 1;
            foreach (var loSettings in rtSelectedActions.Items)
            {
                if (isCol == loSettings.ColsOrRows)
                {
                    string lsCaption;
                    if (string.IsNullOrEmpty(loSettings.Name))
                    {
                        lsCaption           = $"ActionWithoutName{lnKz}";
                        loSettings.Name = lsCaption;
                    }
                    else
                    {
                        lsCaption = loSettings.Name;
                    }
                    ComboBoxItem cbi = new ComboBoxItem { DataContext = loSettings, Content = lsCaption };
                    cmbActions.Items.Add(cbi);

                    lnKz++;
                }
            }

            // Selecting index 0 moves the editors onto the first action. With no matching actions,
            // the selected action and its editors are cleared instead.
            if (cmbActions.Items.Count > 0)
            {
                cmbActions.SelectedIndex = 0;
            }
            else
            {
                rtSelectedAction          = null;
                tbGroupId.Text            = string.Empty;
                cmbActionTyp.SelectedIndex = -1;
            }

            SetLabelAndToolTip();
        }

        /// <summary>
        /// Lists every button and writes generated names back into unnamed ones. Here the counter
        /// advances for every button, so unnamed buttons in positions 1 and 3 become
        /// ButtonWithoutName1 and ButtonWithoutName3.
        /// </summary>
        private void FillButtonList()
        {
            if (RtActionButtonList == null)
            {
                return;
            }

            int lnKz = 1;

            cmbButtons.Items.Clear();
            foreach (UltimateActionButton loSettings in rtActionButtonList.Items)
            {
                string lsCaption;

                if (string.IsNullOrEmpty(loSettings.Name))
                {
                    lsCaption           = $"ButtonWithoutName{lnKz}";
                    loSettings.Name = lsCaption;
                }
                else
                {
                    lsCaption = loSettings.Name;
                }

                ComboBoxItem cbi = new ComboBoxItem { DataContext = loSettings, Content = loSettings.Name };

                cmbButtons.Items.Add(cbi);
                lnKz++;
            }

            // An empty list also clears the action-list choice, so the editor shows no link for a
            // button that no longer exists.
            if (cmbButtons.Items.Count > 0)
            {
                cmbButtons.SelectedIndex = 0;
            }
            else
            {
                cmbButtons.SelectedIndex = -1;
                cmbActionListName.SelectedIndex = -1;
            }
        }


        /// <summary>
        /// The enum member name serves both as the localization key for the caption and, through
        /// DataContext, as the value read back when a type is chosen.
        /// </summary>
        private void AddOneActionType(EUltimateInitAction type)
        {
            string lsCaption = Enum.GetName(typeof(EUltimateInitAction), type)!;
            lsCaption = lsCaption.GetLocalized();
            ComboBoxItem cbi = new ComboBoxItem { DataContext = type, Content  = lsCaption };
            cmbActionTyp.Items.Add(cbi);
        }

        /// <summary>
        /// Scans the items in order and counts every item, so i is the real combo index even when
        /// some items are not type entries. Without a match the current selection is left
        /// unchanged.
        /// </summary>
        internal void SelectActionTypeInComboBox(ComboBox cmb, EUltimateInitAction type)
        {
            int i = 0;
            foreach (var item in cmb.Items)
            {
                if (item is ComboBoxItem { DataContext: EUltimateInitAction } cbi)
                {
                    if (cbi.DataContext is EUltimateInitAction loAction && loAction == type)
                    {
                        cmb.SelectedValue = loAction;
                        cmb.SelectedIndex = i;
                        return;
                    }
                }

                i++;
            }
        }

        /// <summary>
        /// Needs rtSelectedActions to be non-null. The counts differ when the list also holds
        /// actions of the other axis. Example: 3 shown out of 5 sets the tooltip to the 3-of-5 text
        /// and fills the restricted caption format with 3 and 5.
        /// </summary>
        private void SetLabelAndToolTip()
        {
            if (cmbActions.Items.Count != rtSelectedActions.Items.Count)
            {
                cmbActions.ToolTip = $"ActionList ( {cmbActions.Items.Count} von {rtSelectedActions.Items.Count} )";

                tbAction.Text = string.Format("ActionRestricted".GetLocalized(), cmbActions.Items.Count,
                                              rtSelectedActions.Items.Count);
            }
            else
            {
                tbAction.Text      = "Action".GetLocalized();
                cmbActions.ToolTip = $"{"ActionList".GetLocalized()} {rtSelectedActions.Items.Count}";
            }
        }

        /// <summary>
        /// Recomputes enabled states from the model and the combos. It runs after each fill or
        /// change because nothing else updates these flags.
        /// </summary>
        private void SetAllButtonsVisibility()
        {
            if (RtActionsList == null || RtActionsList.Items.Count <= 0)
            {
                btnDeleteActionList.IsEnabled =
                    btnRenameActionList.IsEnabled = btnAddAction.IsEnabled = btnAddButton.IsEnabled = false;
            }
            else
            {
                btnDeleteActionList.IsEnabled =
                    btnRenameActionList.IsEnabled = btnAddAction.IsEnabled = btnAddButton.IsEnabled = true;
            }

            // Rename and delete of an action depend on cmbActions having entries, not on the count
            // of the list itself, so hidden other-axis actions do not enable them.
            if (RtActionList == null || cmbActions.Items.Count <= 0)
            {
                btnRenameAction.IsEnabled = btnDeleteAction.IsEnabled = false;
            }
            else
            {
                btnRenameAction.IsEnabled = btnDeleteAction.IsEnabled = true;
            }

            if (RtActionButtonList == null || RtActionButtonList.Items.Count <= 0)
            {
                btnRenameButton.IsEnabled = btnDeleteButton.IsEnabled = false;
            }
            else
            {
                btnRenameButton.IsEnabled = btnDeleteButton.IsEnabled = true;
            }

            // A null list or null Items makes the lifted comparison false, so ordering is disabled
            // without throwing.
            btnOrderAction.IsEnabled = rtSelectedActions?.Items?.Count > 0;
            // The panels mirror the delete buttons, so this must come after those buttons have
            // been set above.
            PanelAction.IsEnabled    = btnDeleteAction.IsEnabled;
            PanelButtom.IsEnabled    = btnDeleteButton.IsEnabled;
        }

        /// <summary>
        /// Renames the selected action list. The dialog gets the current list names as data and the
        /// current name as a starting value.
        /// </summary>
        private void BtnRenameActionList_Click(object sender, RoutedEventArgs e)
        {
            List<string> myList = new List<string>();

            foreach (var loSettings in RtActionsList.Items)
            {
                myList.Add(loSettings.Name);
            }

            SimpleAddOrRename ccse = new SimpleAddOrRename("RenamePlannerActionsList");
            ccse.Init(rtSelectedActions.Name ?? "", false);
            ccse.SetData(myList); // Set the raw data
            var dlg = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = ccse, DialogType = DialogType.SaveCancel, IsOkButtonDefault = true, Height = 200, Width = 500,
                CanMaximize =            false, CanResize = false, CanExecuteOkFunc = ccse.CanExecuteOkFunc
            }).ConfigureAwait(true);

            // GetResult blocks the calling thread until the dialog has produced a result.
            if (dlg.GetAwaiter().GetResult() == DialogResult.Ok)
            {
                string newName = ccse.GetData(); // Retrieve the raw data

                rtSelectedButton = null;
                // Buttons point to action lists by name, so every button whose ActionId holds the
                // old name is moved to the new one before the list itself is renamed.
                foreach (var lsButton in RtActionButtonList.Items)
                {
                    if (lsButton.ActionId == rtSelectedActions.Name)
                    {
                        lsButton.ActionId = newName;
                    }
                }

                rtSelectedActions.Name = newName;
                if (cmbAllActionList.SelectedItem is ComboBoxItem cbi)
                {
                    ((UltimateInitActionList)cbi.DataContext).Name = newName;
                    cbi.Content                               = newName;
                }

                // FillButtonList resets the selection to the first button, so the previous index
                // is saved here and restored after the refill.
                var selInd = cmbButtons.SelectedIndex;

                FillActionListButtons();
                FillButtonList();
                cmbButtons.SelectedIndex = selInd;
            }
        }

        /// <summary>
        /// Deletes the selected action list after a Yes/No confirmation. Only the first list with
        /// the same name is removed.
        /// </summary>
        private void BtnDeleteActionList_Click(object sender, RoutedEventArgs e)
        {
            string message = string.Format("DeleteActionList".GetLocalized(), rtSelectedActions.Name);

            if (_dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                DialogType = DialogType.YesNo, Content = message, Width = 500, CanResize = false,
                CanMaximize = false
            }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok)
            {
                for (int i = 0; i < rtActionsList.Items.Count; i++)
                {
                    if (rtActionsList.Items[i].Name == rtSelectedActions.Name)
                    {
                        rtActionsList.Items.RemoveAt(i);
                        break;
                    }
                }

                // Once no list remains, the action editors and selections are cleared so they do
                // not keep showing the removed list's actions.
                if (RtActionsList.Items.Count == 0)
                {
                    rtActionList.Items.RemoveRange(0, rtActionList.Items.Count);
                    rtSelectedActions.Items.Clear();
                    cmbActions.SelectedIndex   = -1;
                    cmbActionTyp.SelectedIndex = -1;
                    cmbPlannerDefs.SelectedIndex = -1;
                    tbGroupId.Text             = string.Empty;
                    rtSelectedAction           = null;
                }

                // The list combo is rebuilt first, and its new selection updates rtSelectedActions
                // before the actions and button choices are refilled.
                FillAllActionList();
                FillActionList();
                FillActionListButtons();
                SetAllButtonsVisibility();
            }
        }

        /// <summary>
        /// Adds an empty action list. The suggested name counts the existing lists, so with two
        /// lists the dialog starts with ActionList3.
        /// </summary>
        private void BtnAddActionList_Click(object sender, RoutedEventArgs e)
        {
            List<string> myList = new List<string>();
            foreach (var loActionsList in rtActionsList.Items)
            {
                myList.Add(loActionsList.Name);
            }

            SimpleAddOrRename ccse = new SimpleAddOrRename("AddPlannerActionsList");
            ccse.Init($"ActionList{myList.Count + 1}", false);
            ccse.SetData(myList); // Set the raw data
            var dlg = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content     = ccse, DialogType = DialogType.OkCancel, IsOkButtonDefault = true,
                IsLocalized = false, Width      = 500, CanResize = false, CanMaximize = false,
                CanExecuteOkFunc = ccse.CanExecuteOkFunc
            }).ConfigureAwait(true);


            if (dlg.GetAwaiter().GetResult() == DialogResult.Ok)
            {
                string                 lineName  = ccse.GetData(); // Retrieve the raw data
                UltimateInitActionList newAction = new UltimateInitActionList { Name = lineName };
                // The item is marked selected before it is added, which makes it the current list
                // when it enters the combo. It is added at the same position as the new list,
                // which keeps the index match with RtActionsList.
                ComboBoxItem           cbi       = new ComboBoxItem { DataContext = newAction, Content = newAction.Name };
                cbi.IsSelected = true;

                rtActionsList.Items.Add(newAction);
                cmbAllActionList.Items.Add(cbi);

                FillActionListButtons();
                SetAllButtonsVisibility();
            }

            return;
        }

        /// <summary>
        /// Reorders the actions of the selected list in a dialog that works on a ProtobufHelper
        /// clone, so Cancel leaves the model untouched.
        /// </summary>
        private void BtnOrderAction_Click(object sender, RoutedEventArgs e)
        {
            PlannerActionOrder pao = new PlannerActionOrder();

            var clonedActions = ProtobufHelper.Clone(rtSelectedActions);
            pao.Init(clonedActions);

            if (_dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = pao, DialogType = DialogType.Custom, IsOkButtonDefault = true, IsLocalized = false,
                Width   = 400, Height     = 450, CanDownSize = false, CanMaximize = false,
                CanExecuteOkFunc = pao.CanExecuteOkFunc
            }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok)
            {
                // The dialog edited a clone, so the fresh copy replaces the selected entry in
                // RtActionsList and in the list combo.
                rtSelectedActions = ProtobufHelper.Clone(pao.GetData());
                RtActionsList.Items[cmbAllActionList.SelectedIndex] = rtSelectedActions;
                if (cmbAllActionList.SelectedItem is ComboBoxItem cbi)
                {
                    cbi.DataContext = rtSelectedActions;
                }
                FillActionList();
            }
        }

        /// <summary>
        /// Renames the selected action. The dialog receives the names of all actions in the list,
        /// from both axes.
        /// </summary>
        private void BtnRenameAction_Click(object sender, RoutedEventArgs e)
        {
            List<string> myList = new List<string>();

            foreach (var loActions in rtSelectedActions.Items)
            {
                myList.Add(loActions.Name);
            }

            SimpleAddOrRename ccse = new SimpleAddOrRename("RenamePlannerAction");
            ccse.Init(rtSelectedAction.Name ?? "", false);
            ccse.SetData(myList); // Set the raw data
            var dlg = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = ccse, DialogType = DialogType.SaveCancel, IsOkButtonDefault = true,
                Width   = 500, CanResize = false, CanMaximize = false, CanExecuteOkFunc = ccse.CanExecuteOkFunc
            }).ConfigureAwait(true);

            if (dlg.GetAwaiter().GetResult() == DialogResult.Ok)
            {
                string newName = ccse.GetData(); // Retrieve the raw data

                // The combo item's DataContext is normally this same action, so both writes set
                // the same name. The Content update refreshes the visible caption.
                rtSelectedAction.Name = newName;
                if (cmbActions.SelectedItem is ComboBoxItem cbi)
                {
                    ((UltimateInitAction)cbi.DataContext).Name = newName;
                    cbi.Content                               = newName;
                }
            }
        }

        /// <summary>
        /// Adds an action to the selected list. The suggested name counts every action in the list,
        /// so with four actions it is Action5. The new action takes this control's axis and starts
        /// as a TableAction.
        /// </summary>
        private void BtnAddAction_Click(object sender, RoutedEventArgs e)
        {
            List<string> myList = new List<string>();

            foreach (var loActions in rtSelectedActions.Items)
            {
                myList.Add(loActions.Name);
            }

            SimpleAddOrRename ccse = new SimpleAddOrRename("AddPlannerAction");
            ccse.Init($"Action{myList.Count + 1}", false);
            ccse.SetData(myList); // Set the raw data
            var dlg = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content     = ccse, DialogType = DialogType.OkCancel, IsOkButtonDefault = true,
                IsLocalized = false, Width      = 500, CanResize = false, CanMaximize = false,
                CanExecuteOkFunc = ccse.CanExecuteOkFunc
            }).ConfigureAwait(true);


            if (dlg.GetAwaiter().GetResult() == DialogResult.Ok)
            {
                string             lineName  = ccse.GetData(); // Retrieve the raw data
                UltimateInitAction newAction = new UltimateInitAction
                {
                    Name = lineName, ColsOrRows = isCol, TableAction = EUltimateInitAction.TableAction
                };

                rtSelectedActions.Items.Add(newAction);

                ComboBoxItem cbi = new ComboBoxItem { DataContext = newAction, Content = newAction.Name };
                // Selecting the new item when it is added makes it the current action, so the
                // editors switch to it. The tooltip is then updated because the shown count has
                // grown.
                cbi.IsSelected = true;

                cmbActions.Items.Add(cbi);

                tbGroupId.Focus();
                SetAllButtonsVisibility();
                SetLabelAndToolTip();
            }

            return;
        }

        /// <summary>
        /// Deletes the selected action after confirmation. Only the first action with the same name
        /// is removed, then the combo is rebuilt and reselects the first remaining action.
        /// </summary>
        private void BtnDeleteAction_Click(object sender, RoutedEventArgs e)
        {
            string message = string.Format("DeleteAction".GetLocalized(), rtSelectedAction.Name);

            if (_dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                DialogType  = DialogType.YesNo, Content = message, Width = 500, CanResize = false,
                CanMaximize = false
            }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok)
            {
                for (int i = 0; i < rtSelectedActions.Items.Count; i++)
                {
                    if (rtSelectedActions.Items[i].Name == rtSelectedAction.Name)
                    {
                        rtSelectedActions.Items.RemoveAt(i);
                        break;
                    }
                }

                FillActionList();
                SetAllButtonsVisibility();
            }
        }

        /// <summary>
        /// Renames the selected button and updates both the model and the visible item in
        /// cmbButtons.
        /// </summary>
        private void BtnRenameButton_Click(object sender, RoutedEventArgs e)
        {
            List<string> myList = new List<string>();

            foreach (var loSettings in RtActionButtonList.Items)
            {
                myList.Add(loSettings.Name);
            }

            SimpleAddOrRename ccse = new SimpleAddOrRename("RenameActionButton");
            ccse.Init(rtSelectedButton.Name ?? "", false);
            ccse.SetData(myList); // Set the raw data
            var dlg = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = ccse, DialogType = DialogType.SaveCancel, IsOkButtonDefault = true, Width = 500,
                CanResize =            false, CanMaximize = false, CanExecuteOkFunc = ccse.CanExecuteOkFunc
            }).ConfigureAwait(true);

            if (dlg.GetAwaiter().GetResult() == DialogResult.Ok)
            {
                string newName = ccse.GetData(); // Retrieve the raw data

                rtSelectedButton.Name = newName;

                if (cmbButtons.SelectedItem is ComboBoxItem cbi)
                {
                    cbi.Content                                 = newName;
                    ((UltimateActionButton)cbi.DataContext).Name = newName;
                }
            }
        }

        /// <summary>
        /// Adds a button linked to the currently selected action list. With two existing buttons it
        /// suggests the name Button3 and the text Click Action3. Its size starts at 150 by 20 and
        /// it starts visible.
        /// </summary>
        private void BtnAddButton_Click(object sender, RoutedEventArgs e)
        {
            List<string> myList = new List<string>();

            foreach (var loSettings in rtActionButtonList.Items)
            {
                myList.Add(loSettings.Name);
            }

            SimpleAddOrRename ccse = new SimpleAddOrRename("AddActionButton");
            ccse.Init($"Button{myList.Count + 1}", false);
            string lsSetText = $"Click Action{myList.Count + 1}";

            ccse.SetData(myList); // Set the raw data
            var dlg = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content          = ccse, DialogType = DialogType.OkCancel, IsLocalized = false, IsOkButtonDefault = true,
                Width            = 500, CanResize = false, CanMaximize = false, CanExecuteOkFunc = ccse.CanExecuteOkFunc
            }).ConfigureAwait(true);

            if (dlg.GetAwaiter().GetResult() == DialogResult.Ok)
            {
                string lineName  = ccse.GetData(); // Retrieve the raw data
                UltimateActionButton newAction = new UltimateActionButton
                {
                    Name     = lineName, Hidden = false, ActionId = rtSelectedActions.Name,
                    SizeX    = 150, SizeY       = 20,
                    Text     = lsSetText
                };

                ComboBoxItem cbi = new ComboBoxItem { DataContext = newAction, Content = newAction.Name };
                // Marked selected before it is added, so it becomes the current button. The
                // caption box is then filled with the default text and focused.
                cbi.IsSelected = true;

                cmbButtons.Items.Add(cbi);
                RtActionButtonList.Items.Add(newAction);
                tbButtonCaption.Text = lsSetText;

                tbButtonCaption.Focus();
                SetAllButtonsVisibility();
            }
        }

        /// <summary>
        /// Deletes the selected button after confirmation. Only the first button with the same name
        /// is removed.
        /// </summary>
        private void BtnDeleteButton_Click(object sender, RoutedEventArgs e)
        {
            string message = string.Format("DeleteActionButton".GetLocalized(), rtSelectedButton.Name);

            if (_dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content    = message, DialogType = DialogType.YesNo, DialogIcon = DialogIcon.Question, Width = 500,
                CanResize = false, CanMaximize  = false
            }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok)
            {
                for (int i = 0; i < RtActionButtonList.Items.Count; i++)
                {
                    if (RtActionButtonList.Items[i].Name == rtSelectedButton.Name)
                    {
                        RtActionButtonList.Items.RemoveAt(i);
                        break;
                    }
                }

                // With no buttons left, no selection refills the caption box, so it is cleared
                // here.
                if (RtActionButtonList.Items.Count == 0)
                {
                    tbButtonCaption.Text = string.Empty;
                }

                FillButtonList();
                SetAllButtonsVisibility();
            }
        }

        /// <summary>
        /// Copies the text into the selected action's GroupId on every selection change in the text
        /// box, so typing and caret moves both keep the model current.
        /// </summary>
        private void tbGroupId_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (rtSelectedAction == null)
            {
                return;
            }

            rtSelectedAction.GroupId = tbGroupId.Text;
        }

        /// <summary>
        /// Same approach for the button text: the caption box content is written into
        /// rtSelectedButton.Text.
        /// </summary>
        private void tbButtonCaption_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (rtSelectedButton == null)
            {
                return;
            }

            rtSelectedButton.Text = tbButtonCaption.Text;
        }


        /// <summary>
        /// Accepts only string items, which FillPlannerDefs supplies. Clearing the selection to -1
        /// yields a null item, so it returns and leaves CopySplashDefName as it is.
        /// </summary>
        private void CmbPlannerDefs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is not ComboBox cmb || cmb.SelectedItem is not string sCaption)
            {
                return;
            }

            if (rtSelectedAction == null)
            {
                return;
            }

            rtSelectedAction.CopySplashDefName = sCaption;
        }

        /// <summary>
        /// Combo position i maps to RtActionsList.Items[i], because FillAllActionList and the add
        /// handler keep both in the same order.
        /// </summary>
        private void CmbAllActionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((sender as ComboBox)?.SelectedItem is not ComboBoxItem cbi || cbi.DataContext == null)
            {
                return;
            }

            rtSelectedActions = RtActionsList.Items[((ComboBox)sender).SelectedIndex];
            if (RtActionsList.Items[((ComboBox)sender).SelectedIndex].Items.Count > 0)
            {
                // Only replaced when the new list has actions; FillActionList below then selects
                // this axis's first action, or clears rtSelectedAction when there is none.
                rtSelectedAction = RtActionsList.Items[((ComboBox)sender).SelectedIndex].Items[0];
            }

            FillActionList();
            SetAllButtonsVisibility();
        }

        /// <summary>
        /// Writes the chosen type into the selected action and switches editors. A TableAction uses
        /// a planner definition and an empty group id; every other type uses a group id and no
        /// planner definition.
        /// </summary>
        private void CmbActionTyp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if ((sender as ComboBox).SelectedItem is not ComboBoxItem cbi || cbi.DataContext == null)
            {
                return;
            }

            if (rtSelectedAction == null)
            {
                return;
            }

            if (cbi.DataContext is EUltimateInitAction action)
            {
                rtSelectedAction.TableAction = action;
                if (rtSelectedAction.TableAction == EUltimateInitAction.TableAction)
                {
                    tbGroupId.IsEnabled            = false;
                    cmbPlannerDefs.IsEnabled       = true;
                    tbGroupId.Text                 = rtSelectedAction.GroupId = string.Empty;
                    cmbPlannerDefs.Focus();
                }
                else
                {
                    cmbPlannerDefs.IsEnabled        = false;
                    tbGroupId.IsEnabled             = true;
                    tbGroupId.Text                  = rtSelectedAction.GroupId;
                    rtSelectedAction.CopySplashDefName = string.Empty;
                    // Clearing the planner selection raises that combo's handler with no string
                    // item, so it does not write the name back that was just emptied.
                    cmbPlannerDefs.SelectedIndex        = -1;
                    tbGroupId.Focus();
                }
            }
        }

        /// <summary>
        /// Loads the chosen action into the editors. An action type not offered on this axis is
        /// reported in an info dialog and reset to TableAction with an empty group id. For example,
        /// a row action found in the column control is reset this way.
        /// </summary>
        private void CmbActions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is not ComboBox cmb)
            {
                return;
            }

            if (cmb.SelectedItem is not ComboBoxItem cbi || cbi.DataContext == null)
            {
                return;
            }

            if (cbi.DataContext is not UltimateInitAction loSelectedAction)
            {
                return;
            }

            rtSelectedAction = loSelectedAction;

            tbGroupId.Text = rtSelectedAction.GroupId;

            bool isNotSupported = false;
            if (isCol)
            {
                if (rtSelectedAction.TableAction != EUltimateInitAction.TableAction
                    && rtSelectedAction.TableAction != EUltimateInitAction.ApplyDecolsAt
                    && rtSelectedAction.TableAction != EUltimateInitAction.CsetAction
                    && rtSelectedAction.TableAction != EUltimateInitAction.CwsetAction
                    && rtSelectedAction.TableAction != EUltimateInitAction.CommentAction)
                {
                    isNotSupported = true;
                }
            }
            else
            {
                if (rtSelectedAction.TableAction != EUltimateInitAction.TableAction
                    && rtSelectedAction.TableAction != EUltimateInitAction.ApplyDerowsAt
                    && rtSelectedAction.TableAction != EUltimateInitAction.Global_condition
                    && rtSelectedAction.TableAction != EUltimateInitAction.NetDisplayCondition
                    && rtSelectedAction.TableAction != EUltimateInitAction.RowCommentAction)
                {
                    isNotSupported = true;
                }
            }

            if (isNotSupported)
            {
                string msg = string.Format("ActionNoLongerSupported '{0}'".GetLocalized(),
                                           Enum.GetName(typeof(EUltimateInitAction), rtSelectedAction.TableAction));
                // The info dialog task is not awaited, so the reset below runs without waiting for
                // the dialog to close.
                _dialogService.ShowInfoDialogAsync(msg, "OK", "LANRAVAN.starlight+", 500, 300, false);
                rtSelectedAction.TableAction = EUltimateInitAction.TableAction;
                rtSelectedAction.GroupId  = string.Empty;
            }

            if (rtSelectedAction.TableAction == EUltimateInitAction.TableAction)
            {
                tbGroupId.IsEnabled             = false;
                cmbPlannerDefs.IsEnabled        = true;
                if (!string.IsNullOrEmpty(rtSelectedAction.CopySplashDefName))
                {
                    // Clearing first makes the following assignment a real change, so the planner
                    // handler runs even when the same name was already selected.
                    cmbPlannerDefs.SelectedItem = null;
                    cmbPlannerDefs.SelectedItem = rtSelectedAction.CopySplashDefName;
                }
                else
                {
                    cmbPlannerDefs.SelectedIndex = -1;
                }
            }
            else
            {
                tbGroupId.IsEnabled      = true;
                cmbPlannerDefs.IsEnabled = false;
            }

            // Selecting the type can raise CmbActionTyp_SelectionChanged, which applies the same
            // editor rules for the type shown here.
            SelectActionTypeInComboBox(cmbActionTyp, rtSelectedAction.TableAction);
        }

        /// <summary>
        /// Links the selected button to an action list by storing the chosen list name in its
        /// ActionId.
        /// </summary>
        private void CmbActionListName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is not ComboBox cmb || cmb.SelectedItem is not string sCaption)
            {
                return;
            }

            if (rtSelectedButton == null)
            {
                return;
            }

            rtSelectedButton.ActionId = sCaption;
        }

        /// <summary>
        /// Loads the chosen button into the editors. The caption is set before the hidden box and
        /// the list choice, whose handlers all write back into rtSelectedButton.
        /// </summary>
        private void CmbButtons_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((sender as ComboBox)?.SelectedItem is not ComboBoxItem cbi || cbi.DataContext == null)
            {
                return;
            }

            if (cbi.DataContext is not UltimateActionButton loSelectedButton)
            {
                return;
            }

            rtSelectedButton = loSelectedButton;

            tbButtonCaption.Text    = rtSelectedButton.Text;
            cbHidden.IsChecked      = rtSelectedButton.Hidden;
            // Clearing first makes the next assignment a real change, so the ActionId handler runs
            // even when the previous button had the same list.
            cmbActionListName.SelectedItem = null;
            cmbActionListName.SelectedItem = rtSelectedButton.ActionId;
        }

        /// <summary>
        /// Setting IsChecked in CmbButtons_SelectionChanged also lands here and writes back the
        /// value that was just read.
        /// </summary>
        private void cbHiddenChecked(object sender, RoutedEventArgs e)
        {
            if (rtSelectedButton == null)
            {
                return;
            }

            rtSelectedButton.Hidden = true;
        }

        private void cbHiddenUnchecked(object sender, RoutedEventArgs e)
        {
            if (rtSelectedButton == null)
            {
                return;
            }

            rtSelectedButton.Hidden = false;
        }


        #region Dispose...

        /// <summary>
        /// Runs Dispose(true), then stops finalization for this object.
        /// </summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        //  If disposing equals true, dispose all managed 
        // and unmanaged resources.
        private void Dispose(bool pmDisposing)
        {
            // Check to see if Dispose has already been called.
            if (rtDisposed)
                return;

            // If disposing equals true, dispose all managed
            // and unmanaged resources.
            if (pmDisposing)
            {
                // The handle is only disposed on the explicit path. The flag set below makes every
                // later call return at once.
                rtHandle.Dispose();
            }

            rtDisposed = true;
        }

        #endregion
    }
}
