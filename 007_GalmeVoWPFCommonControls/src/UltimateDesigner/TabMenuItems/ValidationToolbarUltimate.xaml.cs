/*
 * A toolbar that shows and edits the minimum and maximum input checks of the column or row
 * selected in a designer view, and opens a dialog for planning definitions. SetInfos must run
 * first: it stores the designer and whether this toolbar serves columns or rows, subscribes to
 * selection changes and labels the planner button with the definition count. Each selection change
 * copies the selected item's check flags and limits into the checkboxes and number boxes and
 * enables or disables them. User clicks and number changes go back to the designer's setter
 * methods, tagged with the column/row flag. SetVisibilitiesForType switches the planner button by
 * object type and user rights.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.CommonControls;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using static CalvoVia.Controls.PresBaseObj;



namespace GalmeVo.WPF.CommonControls.UltimateDesigner.TabMenuItems
{
    /// <summary>
    ///     Interaktionslogik für ValidationToolbarUltimate.xaml
    /// </summary>
    public partial class ValidationToolbarUltimate : UserControl
    {

        #region Member variables

        /// <summary>
        /// Passed to every designer setter so that the change goes to column settings (true) or row
        /// settings (false); set by SetInfos.
        /// </summary>
        bool isCol;
        
        /// <summary>
        /// Set only by SetInfos; the handlers and SetVisibilitiesForType use it directly, so
        /// SetInfos has to be called before them.
        /// </summary>
        private IUltimateDesignerView ultimateDesignerMain;
        #endregion

        #region Constructor / Initialisation stuff

        public ValidationToolbarUltimate()
        {
            InitializeComponent();
            SetToolTips();
        }

        private void SetToolTips()
        {

            ToolTipService.SetToolTip(bEditPlanner, ResourceExtensions.GetLocalized("PlanningDefinitionDotDotDot"));
        }

        public void SetInfos(IUltimateDesignerView ultimateDesigner, bool isColIn)
        {
            ultimateDesignerMain = ultimateDesigner;
            isCol = isColIn;
            // Removing before adding keeps exactly one subscription when SetInfos runs again, as
            // it does after the planner dialog closes; otherwise each selection change would be
            // handled twice.
            ultimateDesignerMain.CellSelectionChanged -= UltimateDesignerMainCellSelectionChanged;
            ultimateDesignerMain.CellSelectionChanged += UltimateDesignerMainCellSelectionChanged;
            // The label is reset to the plain localized text before the count is prefixed, so
            // repeated calls don't stack counts.
            bEditPlanner.Content = ResourceExtensions.GetLocalized("PlanungsDefinitionen");
            if (ultimateDesignerMain != null)
            {
                // The count comes from the column or the row collection, depending on isColIn, and
                // stays 0 if that collection or its PlannerDefs is null.
                int count = 0;
                if (isColIn && ultimateDesignerMain.StarCols != null && ultimateDesignerMain.StarCols.PlannerDefs != null)
                {
                    count = ultimateDesignerMain.StarCols.PlannerDefs.Count;
                }
                else if (!isColIn && ultimateDesignerMain.StarRows != null && ultimateDesignerMain.StarRows.PlannerDefs != null)
                {
                    count = ultimateDesignerMain.StarRows.PlannerDefs.Count;
                }
                if (count > 0)
                {
                    // For example, 3 definitions give "3 " followed by the localized label; with 0
                    // the label stays plain.
                    bEditPlanner.Content = string.Format("{0} {1}", count, bEditPlanner.Content);
                }
            }
        }

        private void UltimateDesignerMainCellSelectionChanged(object sender, EventArgs e)
        {
            // Only UltimateEventArgs are handled; any other argument leaves the controls and
            // isInInit as they are.
            var eventArgs = e as UltimateEventArgs;
            if (eventArgs != null)
            {
                // A null or non-column/row selection takes the else branch, which resets and
                // disables all validation controls.
                var colRow = eventArgs.SelectedGridItem as StarUltimateColRow;
                if (colRow != null)
                {
                    cbCheckMaxInputVal.IsChecked = colRow.CheckMaxInputVal;
                    cbCheckMinInputVal.IsChecked = colRow.CheckMinInputVal;
                    cbMaxInputValCheckOnlyWarning.IsChecked = colRow.MaxInputValCheckOnlyWarning;
                    cbMinInputValCheckOnlyWarning.IsChecked = colRow.MinInputValCheckOnlyWarning;
                    nbMaxInputVal.Value = colRow.MaxInputVal;
                    nbMinInputVal.Value = colRow.MinInputVal;

                    cbCheckMaxInputVal.IsEnabled = true;
                    cbCheckMinInputVal.IsEnabled = true;
                    cbMaxInputValCheckOnlyWarning.IsEnabled = true;
                    cbMinInputValCheckOnlyWarning.IsEnabled = true;
                    lMaxInputVal.IsEnabled = true;
                    nbMaxInputVal.IsEnabled = true;
                    lMinInputVal.IsEnabled = true;
                    nbMinInputVal.IsEnabled = true;
                }
                else
                {
                    cbCheckMaxInputVal.IsChecked = false;
                    cbCheckMinInputVal.IsChecked = false;
                    cbMaxInputValCheckOnlyWarning.IsChecked = false;
                    cbMinInputValCheckOnlyWarning.IsChecked = false;
                    // Limits reset to 0 and every control disabled, so no check can be edited
                    // without a selected column or row.
                    nbMaxInputVal.Value = 0;
                    nbMinInputVal.Value = 0;

                    cbCheckMaxInputVal.IsEnabled = false;
                    cbCheckMinInputVal.IsEnabled = false;
                    cbMaxInputValCheckOnlyWarning.IsEnabled = false;
                    cbMinInputValCheckOnlyWarning.IsEnabled = false;
                    lMaxInputVal.IsEnabled = false;
                    nbMaxInputVal.IsEnabled = false;
                    lMinInputVal.IsEnabled = false;
                    nbMinInputVal.IsEnabled = false;
                }
                // Cleared after the first sync and never set back, so from then on number box
                // changes are sent to the designer.
                isInInit = false;
            }
        }
        /// <summary>
        /// Starts true so that number box changes made before the first selection sync, such as
        /// during InitializeComponent, are not sent to the designer.
        /// </summary>
        bool isInInit = true;

        internal void SetVisibilitiesForType(EObjectType objectTypeIn){
            // Graphic, map and tacho objects always disable the planner button and return; for any
            // type not covered here the button keeps its current state.
            if (StarNavigationUtilities.IsGraphic(objectTypeIn))
            {
                bEditPlanner.IsEnabled = false;
                return;
            }
            if (StarNavigationUtilities.IsMap(objectTypeIn))
            {
                bEditPlanner.IsEnabled = false;
                return;
            }
            if (StarNavigationUtilities.IsTacho(objectTypeIn))
            {
                bEditPlanner.IsEnabled = false;
                return;
            }
            if (StarNavigationUtilities.IsTable(objectTypeIn))
            {
                // For tables the button is enabled only if the user holds either of the two
                // planner rights.
                if (ultimateDesignerMain.DesignerStarObj.StarMainPageI.UserInfos.HasSyreVoPlannerDesigner ||
                    ultimateDesignerMain.DesignerStarObj.StarMainPageI.UserInfos.HasSyreVoPlannerPowerUser)
                {
                    bEditPlanner.IsEnabled = true;
                }
                else
                {
                    bEditPlanner.IsEnabled = false;
                }
            }
        }
        #endregion


        #region Event handling methods 

        /// <summary>
        /// One handler serves all the checkboxes: it picks the action by the sender's Name, reads
        /// that control's current state and passes it with isCol to the matching designer setter.
        /// Exceptions are logged and not rethrown, so a failing setter leaves the checkbox state as
        /// the user set it.
        /// </summary>
        private void CheckBoxClick(object sender, RoutedEventArgs e)
        {
            try
            {
                string senderObjectName = "";
                if (sender is CheckBox)
                {
                    CheckBox rb = sender as CheckBox;
                    if (rb != null) senderObjectName = rb.Name;
                }
                if (!string.IsNullOrEmpty(senderObjectName))
                {
                    switch (senderObjectName)
                    {
                        case "cbCheckMaxInputVal":
                            // The nullable IsChecked is converted to a bool before it is passed
                            // on.
                            var checkMaxInputVal = StarNavigationUtilities.ConvertToBool(cbCheckMaxInputVal.IsChecked);
                            ultimateDesignerMain.SetCheckMaxInputVal(checkMaxInputVal, isCol);
                            break;
                        case "cbCheckMinInputVal":
                            var checkMinInputVal = StarNavigationUtilities.ConvertToBool(cbCheckMinInputVal.IsChecked);
                            ultimateDesignerMain.SetCheckMinInputVal(checkMinInputVal, isCol);
                            break;
                        case "cbMaxInputValCheckOnlyWarning":
                            var getMaxInputValCheckOnlyWarning = StarNavigationUtilities.ConvertToBool(cbMaxInputValCheckOnlyWarning.IsChecked);
                            ultimateDesignerMain.SetMaxInputValCheckOnlyWarning(getMaxInputValCheckOnlyWarning, isCol);
                            break;
                        case "cbMaxInputVal":
                            // This case reads the number box rather than a checkbox;
                            // GetValueOrDefault gives 0 when the box is empty.
                            var getMaxIn = nbMaxInputVal.Value.GetValueOrDefault();
                            ultimateDesignerMain.SetMaxInputVal(getMaxIn, isCol);
                            break;
                        case "cbMinInputValCheckOnlyWarning":
                            var getMinInputValCheckOnlyWarning = StarNavigationUtilities.ConvertToBool(cbMinInputValCheckOnlyWarning.IsChecked);
                            ultimateDesignerMain.SetMinInputValCheckOnlyWarning(getMinInputValCheckOnlyWarning, isCol);
                            break;
                        case "cbMinInputVal":
                            var getMinIn = nbMinInputVal.Value.GetValueOrDefault();
                            ultimateDesignerMain.SetMinInputVal(getMinIn, isCol);
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Log(string.Format("Error0", exception.Message));
            }
        }

        /// <summary>
        /// Sends the new maximum to the designer only after the first selection sync; an empty box
        /// is sent as 0.
        /// </summary>
        void NbMaxInputVal_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            if (!isInInit)
            {
                try
                {
                    var getMaxIn = nbMaxInputVal.Value.GetValueOrDefault();
                    ultimateDesignerMain.SetMaxInputVal(getMaxIn, isCol);
                }
                catch (Exception exception)
                {
                    Logger.Log(string.Format("Error0", exception.Message));
                }
            }
        }
        /// <summary>
        /// Same as the maximum handler, for the minimum limit.
        /// </summary>
        void NbMinInputVal_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            if (!isInInit)
            {
                try
                {
                    var getMinIn = nbMinInputVal.Value.GetValueOrDefault();
                    ultimateDesignerMain.SetMinInputVal(getMinIn, isCol);
                }
                catch (Exception exception)
                {
                    Logger.Log(string.Format("Error0", exception.Message));
                }
            }
        }

        private void BtnEditPlanner_OnClick(object sender, RoutedEventArgs e)
        {
            if (ultimateDesignerMain != null)
            {
                // The dialog is opened for whichever of column or row the view model reports as
                // selected.
                ultimateDesignerMain.ShowPlannerDialog(ultimateDesignerMain.ViewModel.IsColumnSelected);
                // Calling SetInfos again refreshes the count on the button, and it also sets isCol
                // to the current column/row selection.
                SetInfos(ultimateDesignerMain, ultimateDesignerMain.ViewModel.IsColumnSelected); 
            }
        }
        #endregion


        
    }
}
