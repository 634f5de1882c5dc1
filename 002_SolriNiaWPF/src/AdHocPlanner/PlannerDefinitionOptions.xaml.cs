/*
 * Shows the dialog and execution options of a StarPlannerDef as checkboxes, a comment box and a
 * recalculation combo box, and keeps that definition in step with them. A caller hands in the
 * definition through SetData (the three-argument form also supplies the helper and result the
 * combo needs), then calls Init to copy the definition's flags into the controls. From then on the
 * Checked, Unchecked, TextChanged and SelectionChanged handlers write each change straight back
 * into PlannerDef. GetData and UpdateData copy the comment text again before the definition is
 * returned or passed on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Xceed.Wpf.Toolkit;
using GalmeVo.WPF.CommonControls.Helpers;

using BelveRio.CommonControls;
using VelnoNia;
using CalvoVia.AllPower;


using CalvoVia.Planner;

using Path = System.IO.Path;
using CalvoVia.MetaInfos;
using GalmeVo.WPF.Localization;

namespace SolriNia.WPF.AdHocPlanner
{
    /// <summary>
    /// Interaction logic for PlannerDefinitionOptions.xaml
    /// </summary>
    public partial class PlannerDefinitionOptions : UserControl, ISettingsView<StarPlannerDef>, IDisposable, IInitializableSettingsView
    {
        #region Members und Properties
        /// <summary>
        /// Only the three-argument SetData sets this; it is the input to StarHelper.GetCube.
        /// </summary>
        AllPowerResult rtAllPowerResult;

        public AllPowerResult AllPowerResult
        {
            get { return rtAllPowerResult; }
            set { rtAllPowerResult = value; }
        }

        /// <summary>
        /// The definition being edited; the event handlers dereference it, so they expect SetData
        /// or GetData to have run first.
        /// </summary>
        StarPlannerDef rtPlannerDef;

        public StarPlannerDef PlannerDef
        {
            get { return rtPlannerDef; }
            set { rtPlannerDef = value; }
        }


        /// <summary>
        /// Used by Init, through FillCmbRecalcOptions, to look up the Unit dimension; it stays null
        /// unless the three-argument SetData was called.
        /// </summary>
        IStarHelper starHelper;
        /// <summary>
        /// Derived once in the three-argument SetData from StarHelper.GetCube(AllPowerResult) and
        /// not refreshed when AllPowerResult changes later.
        /// </summary>
        StarCube starcube;


        public VelnoNia.IStarHelper StarHelper
        {
            get { return starHelper; }
            set { starHelper = value; }
        }
        #endregion

        /// <summary>
        /// Localize runs after InitializeComponent because the labelled controls only exist once
        /// the XAML has been loaded.
        /// </summary>
        public PlannerDefinitionOptions()
        {
            InitializeComponent();
            Localize();
        }

        #region ISettingsview-Implementierung
        /// <summary>
        /// Copies the comment text into PlannerDef first, so the callback receives the current
        /// text; a null callback is simply skipped.
        /// </summary>
        public void UpdateData(System.Action<CalvoVia.Planner.StarPlannerDef> afterUpdateAction)
        {
            UpdatePlannerDef();
            if (afterUpdateAction != null)
            {
                afterUpdateAction(rtPlannerDef);

            }

        }

        public void UpdateDataTileControl()
        {
        }

        /// <summary>
        /// Replaces only the definition; StarHelper, AllPowerResult and the cube keep their earlier
        /// values.
        /// </summary>
        public void SetData(CalvoVia.Planner.StarPlannerDef pmStarPlannerDef)
        {
            this.PlannerDef = pmStarPlannerDef;
        }

        /// <summary>
        /// The order matters: GetCube reads the StarHelper and AllPowerResult properties just
        /// assigned, so pmStarHelper must not be null.
        /// </summary>
        public void SetData(IStarHelper pmStarHelper, AllPowerResult pmAllPowerResult, StarPlannerDef pmStarPlannerDef)
        {
            this.StarHelper = pmStarHelper;
            this.AllPowerResult = pmAllPowerResult;
            this.PlannerDef = pmStarPlannerDef;
            this.starcube = this.StarHelper.GetCube(this.AllPowerResult);
        }

        /// <summary>
        /// The comment is first written to pmStarPlannerDef only when cbComment is checked and the
        /// text is non-empty. Otherwise it is set to empty. The definition is then adopted as
        /// PlannerDef, and UpdatePlannerDef copies tbComment.Text into it once more.
        /// </summary>
        public void GetData(StarPlannerDef pmStarPlannerDef)
        {
            //Check if tbComment is needed 
            if (cbComment.IsChecked.GetValueOrDefault() && !string.IsNullOrEmpty(tbComment.Text))
            {
                pmStarPlannerDef.Comment = tbComment.Text;
            }
            else
            {
                pmStarPlannerDef.Comment = string.Empty;
            }

            //schreibe Daten zurück - in die PlannerDef 
            this.PlannerDef = pmStarPlannerDef;

            //noch mal die DefinitionsDaten zurückschreiben 
            UpdatePlannerDef();
        }
        #endregion
        /// <summary>
        /// Keys match the control names, except that lbRecalcAfterExec uses the key
        /// cbRecalcAfterExec.
        /// </summary>
        private void Localize()
        {
            //gridOptions
            lbDialogues.Content = "lbDialogues".GetLocalized();
            cbShowInfo.Content = "cbShowInfo".GetLocalized();
            cbComplDialog.Content = "cbComplDialog".GetLocalized();
            cbShowAbsVal.Content = "cbShowAbsVal".GetLocalized();
            cbShowDestScenario.Content = "cbShowDestScenario".GetLocalized();
            cbCellSelctionNotNeccesary.Content = "cbCellSelctionNotNeccesary".GetLocalized();
            cbMissingCellSelection.Content = "cbMissingCellSelection".GetLocalized();
            cbComment.Content = "cbComment".GetLocalized();

            lbExecution.Content = "lbExecution".GetLocalized();
            lbRecalcAfterExec.Content = "cbRecalcAfterExec".GetLocalized();
            cbAssumeGrowth.Content = "cbAssumeGrowth".GetLocalized();
            cbCheckDbValues.Content = "cbCheckDbValues".GetLocalized();
            cbCopyCurrentCellValue.Content = "cbCopyCurrentCellValue".GetLocalized();

        }

        /// <summary>
        /// Does nothing without a definition. Otherwise it fills the recalculation combo, selects
        /// the entry matching the definition's two recalculation flags, and sets every checkbox and
        /// the comment box from the definition.
        /// </summary>
        public void Init()
        {
            if (PlannerDef == null)
            {
                return;
            }

            // Needs StarHelper from the three-argument SetData; if it was never set, this call
            // dereferences a null reference.
            this.FillCmbRecalcOptions();

            // DontCalc takes precedence: DontCalc=true with CalcOnlyFormulas=true gives DontCalc,
            // DontCalc=false with CalcOnlyFormulas=true gives CalcOnlyFormulas, and both false
            // give None.
            EStarTableRecalcType PlannerCopySplashType = EStarTableRecalcType.None;

            if (this.PlannerDef.DontCalc)
            {
                PlannerCopySplashType = EStarTableRecalcType.DontCalc;
            }
            else if (this.PlannerDef.CalcOnlyFormulas)
            {
                PlannerCopySplashType = EStarTableRecalcType.CalcOnlyFormulas;
            }

            // If no item carries this value, the combo's current selection is left as it is.
            this.SelectActItemInComboBox(this.cmbRecalcOptions, PlannerCopySplashType);

            cbShowInfo.IsChecked = PlannerDef.PopUpGrowthDialog;
            cbComplDialog.IsChecked = PlannerDef.ShowEnd;
            // A non-empty comment turns the comment option on and enables the box; an empty or
            // null comment turns it off and clears and disables the box.
            if (!string.IsNullOrEmpty(this.PlannerDef.Comment))
            {
                this.tbComment.Text = this.PlannerDef.Comment;
                this.cbComment.IsChecked = true;
                tbComment.IsEnabled = true;
            }
            else
            {
                tbComment.IsEnabled = false;
                this.cbComment.IsChecked = false;
                tbComment.Text = string.Empty;
            }
            
            cbShowInfo.IsChecked = PlannerDef.PopUpGrowthDialog;
            cbComplDialog.IsChecked = PlannerDef.ShowEnd;

            cbShowAbsVal.IsChecked = PlannerDef.ShowAbsoluteValueInDialog;
            cbShowDestScenario.IsChecked = PlannerDef.AllowUserDataset;
            cbCellSelctionNotNeccesary.IsChecked = PlannerDef.CellSelectionNotNeeded;
            cbMissingCellSelection.IsChecked = PlannerDef.CellSelectionNotNeeded2;

            cbAssumeGrowth.IsChecked = PlannerDef.GrowthFromPreviousCopySplashFunc;
            cbCheckDbValues.IsChecked = PlannerDef.CheckDatabaseValueBefore;
            cbCopyCurrentCellValue.IsChecked = PlannerDef.ChangeInputValueInDatabase;


        }

        /// <summary>
        /// Walks all items and counts every position, including items that are not ComboBoxItems,
        /// so i is the true index. For example, a match at the third item selects index 2. Every
        /// non-null DataContext is unboxed as EStarTableRecalcType, so an item holding another type
        /// would make the cast throw.
        /// </summary>
        private void SelectActItemInComboBox(ComboBox comboBoxIn, EStarTableRecalcType copySplashTypeIn)
        {
            int i = 0;
            foreach (object item in comboBoxIn.Items)
            {
                if (item is ComboBoxItem)
                {
                    ComboBoxItem newItem = item as ComboBoxItem;
                    if (newItem.DataContext != null)
                    {
                        EStarTableRecalcType newPlannerCopySplashType = (EStarTableRecalcType)newItem.DataContext;

                        if (newPlannerCopySplashType == copySplashTypeIn)
                        {
                            comboBoxIn.SelectedValue = newPlannerCopySplashType;
                            // Sets both the value and the index, then stops at the first match, so
                            // duplicate values select the earliest one.
                            comboBoxIn.SelectedIndex = i;
                            return;
                        }
                    }
                }
                ++i;
            }
        }
        /// <summary>
        /// When the cube has no Unit dimension, the combo is neither cleared nor refilled and keeps
        /// whatever items it already holds.
        /// </summary>
        private void FillCmbRecalcOptions()
        {
            if (this.StarHelper.GetDimFromDimType(starcube, EStarDimType.Unit, true) == null)
            {
                return;
            }

            FillcbBerechnenNachSplashStarTableRecalcType();
        }
        /// <summary>
        /// Clearing first keeps repeated Init calls from appending a second set of enum entries.
        /// </summary>
        private void FillcbBerechnenNachSplashStarTableRecalcType()
        {
            this.cmbRecalcOptions.Items.Clear();

            // The second argument is the enum's type name, EStarTableRecalcType, taken from one of
            // its values.
            GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.FillComboWithEnum<CalvoVia.Planner.EStarTableRecalcType>(this.cmbRecalcOptions, EStarTableRecalcType.DontCalc.GetType().Name);
        }
        /// <summary>
        /// Builds an item in the shape the selection code reads back: the display name goes in
        /// Content and the enum value in DataContext.
        /// </summary>
        private static void AddComboBoxItemPlannerStarTableRecalcTypes(ComboBox comboBoxIn, StarTableRecalcType plannerCopySplashTypeIn)
        {


            ComboBoxItem newItem = new ComboBoxItem();
            newItem.Content = plannerCopySplashTypeIn.TableRecalcTypeName;
            newItem.DataContext = plannerCopySplashTypeIn.TableRecalcType;
            comboBoxIn.Items.Add(newItem);
        }
        /// <summary>
        /// Copies the text box into Comment without looking at cbComment.
        /// </summary>
        private void UpdatePlannerDef()
        {

            this.PlannerDef.Comment = this.tbComment.Text;
        }

        /// <summary>
        /// Keeps Comment in step with every keystroke, so the definition is current even when
        /// GetData or UpdateData is not called.
        /// </summary>
        private void tbComment_TextChanged(object sender, TextChangedEventArgs e)
        {
            PlannerDef.Comment = tbComment.Text;
        }

        /// <summary>
        /// One handler serves all checkboxes and tells them apart by reference, setting the
        /// matching flag to true.
        /// </summary>
        private void CbAll_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox newCheckBox = (CheckBox)sender;
            if (newCheckBox == this.cbShowInfo)
            {
                PlannerDef.PopUpGrowthDialog = true;
            }
            else if (newCheckBox == this.cbComplDialog)
            {
                PlannerDef.ShowEnd = true;
            }
            else if (newCheckBox == this.cbShowAbsVal)
            {
                PlannerDef.ShowAbsoluteValueInDialog = true;
            }
            else if (newCheckBox == this.cbShowDestScenario)
            {
                PlannerDef.AllowUserDataset = true;
            }
            else if (newCheckBox == this.cbCellSelctionNotNeccesary)
            {
                PlannerDef.CellSelectionNotNeeded = true;
            }
            else if (newCheckBox == this.cbMissingCellSelection)
            {
                PlannerDef.CellSelectionNotNeeded2 = true;
            }
            else if (newCheckBox == this.cbComment)
            {
                // Checking the comment option changes no flag; it only enables the box and moves
                // focus there so the user can type at once.
                this.tbComment.IsEnabled = true;
                this.tbComment.Focus();
            }
            else if (newCheckBox == this.cbAssumeGrowth)
            {
                PlannerDef.GrowthFromPreviousCopySplashFunc = true;
            }
            else if (newCheckBox == this.cbCheckDbValues)
            {
                PlannerDef.CheckDatabaseValueBefore = true;
            }
            else if (newCheckBox == this.cbCopyCurrentCellValue)
            {
                PlannerDef.ChangeInputValueInDatabase = true;
            }
        }

        /// <summary>
        /// Mirrors CbAll_Checked, setting the matching flag to false.
        /// </summary>
        private void CbAll_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox newCheckBox = (CheckBox)sender;
            if (newCheckBox == this.cbShowInfo)
            {
                PlannerDef.PopUpGrowthDialog = false;
            }
            else if (newCheckBox == this.cbComplDialog)
            {
                PlannerDef.ShowEnd = false;
            }
            else if (newCheckBox == this.cbShowAbsVal)
            {
                PlannerDef.ShowAbsoluteValueInDialog = false;
            }
            else if (newCheckBox == this.cbShowDestScenario)
            {
                PlannerDef.AllowUserDataset = false;
            }
            else if (newCheckBox == this.cbCellSelctionNotNeccesary)
            {
                PlannerDef.CellSelectionNotNeeded = false;
            }
            else if (newCheckBox == this.cbMissingCellSelection)
            {
                PlannerDef.CellSelectionNotNeeded2 = false;
            }
            else if (newCheckBox == this.cbComment)
            {
                // Unchecking the comment option clears both the box and the stored comment, so no
                // stale text remains in the definition.
                this.tbComment.IsEnabled = false;
                this.tbComment.Text = string.Empty;
                PlannerDef.Comment = string.Empty;
            }
            else if (newCheckBox == this.cbAssumeGrowth)
            {
                PlannerDef.GrowthFromPreviousCopySplashFunc = false;
            }
            else if (newCheckBox == this.cbCheckDbValues)
            {
                PlannerDef.CheckDatabaseValueBefore = false;
            }
            else if (newCheckBox == this.cbCopyCurrentCellValue)
            {
                PlannerDef.ChangeInputValueInDatabase = false;
            }
        }

        /// <summary>
        /// Turns the selected enum value into the two flags, which exclude each other. Selecting
        /// DontCalc gives DontCalc=true and CalcOnlyFormulas=false, and selecting None clears both.
        /// </summary>
        private void CmbRecalcOptions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection can be null or a non-ComboBoxItem, for example while the items are
            // cleared; that case is ignored.
            ComboBoxItem cbItemRecalculation = ((ComboBox)sender).SelectedItem as ComboBoxItem;
            if (cbItemRecalculation == null)
            {
                return;
            }

            object arg = cbItemRecalculation.DataContext;
            // Any other value, or a DataContext that is not the enum, leaves both flags unchanged.
            if (arg is EStarTableRecalcType)
            {
                EStarTableRecalcType newRecalcType = (EStarTableRecalcType)arg;
                if (newRecalcType == EStarTableRecalcType.DontCalc)
                {
                    PlannerDef.DontCalc = true;
                    PlannerDef.CalcOnlyFormulas = false;
                }
                else if (newRecalcType == EStarTableRecalcType.CalcOnlyFormulas)
                {
                    PlannerDef.CalcOnlyFormulas = true;
                    PlannerDef.DontCalc = false;
                }
                else if (newRecalcType == EStarTableRecalcType.None)
                {
                    //gegenseitiges Überschreiben
                    PlannerDef.DontCalc = false;
                    PlannerDef.CalcOnlyFormulas = false;
                }
            }
        }

        /// <summary>
        /// Returns true unconditionally, so this view never reports its data as invalid.
        /// </summary>
        public bool CheckUpdateData()
        {
            return true;
        }

        #region Dispose

        /// <summary>
        /// Released only by Dispose(true).
        /// </summary>
        private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Makes repeated Dispose calls do nothing after the first.
        /// </summary>
        private bool rtDisposed;

        /// <summary>
        /// GC.SuppressFinalize follows the usual dispose pattern, so the runtime does not finalize
        /// the object again after explicit disposal.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The handle is released only when called from Dispose; the flag is set in either case so
        /// later calls return early.
        /// </summary>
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
        #endregion
    }
}
