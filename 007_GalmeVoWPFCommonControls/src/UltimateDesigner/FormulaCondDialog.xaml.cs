/*
 * Dialog content for editing a formula replace condition: a condition type, a condition formula, a
 * comparison value, replacement text and a flag that disables the formula box. The constructor
 * stores a clone, lists every EStarFormulaCondition and fills the controls. The combo and checkbox
 * handlers update the clone as the user edits. GetData copies the text and numeric fields into the
 * clone and returns it.
 */
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Helpers;
using CalvoVia.AllPower;
using System;
using PrinoVia.Helpers;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner
{
    /// <summary>
    /// Interaktionslogik für FormulaCondDialog.xaml
    /// </summary>
    public partial class FormulaCondDialog : UserControl
    {
        
        private FormelReplaceCondition formelReplaceCondition;

        public FormelReplaceCondition FormelReplaceCondition
        {
            get
            {
                return formelReplaceCondition;
            }

            set
            {
                // Cloning leaves the caller's condition unchanged; GetData returns the edited
                // clone rather than the original.
                formelReplaceCondition = ProtobufHelper.Clone(value);
            }
        }

        public FormulaCondDialog(FormelReplaceCondition rtFormelReplaceCondition)
        {
            InitializeComponent();
            FormelReplaceCondition = rtFormelReplaceCondition;
            FillComboBox();
            GeneralHelper.SelectItemInComboBox<EStarFormulaCondition>(cmbCondition,
                FormelReplaceCondition.Condition);
            tbFormular.Text = FormelReplaceCondition.ConditionFormel;
            cbApply.IsChecked = FormelReplaceCondition.ResultFormel;
            // When ResultFormel is true the formula box is disabled, the same state the checkbox
            // handlers below produce.
            if (FormelReplaceCondition.ResultFormel)
            {
                tbFormular.IsEnabled = false;
            }
            else
            {
                tbFormular.IsEnabled = true;
            }

            nudCompValue.Value = FormelReplaceCondition.ConditionValue;


            // A null formula shows as an empty box, so unless the user types, GetData later stores
            // an empty string rather than null.
            if (FormelReplaceCondition.ConditionFormel != null)
            {
                tbFormular.Text = FormelReplaceCondition.ConditionFormel;
            }
            else
            {
                tbFormular.Text = String.Empty;
            }

            if (FormelReplaceCondition.ReplaceText != null)
            {
                tbNewValueText.Text = FormelReplaceCondition.ReplaceText;
            }
            else
            {
                tbNewValueText.Text = String.Empty;
            }
        }

        /// <summary>
        /// Writes the text, formula, numeric value and checkbox state into the clone; the condition
        /// type is already there from the combo handler. Value.Value throws
        /// InvalidOperationException if the numeric field is empty, and IsChecked.Value does the
        /// same if the checkbox is indeterminate.
        /// </summary>
        public FormelReplaceCondition GetData()
        {
            FormelReplaceCondition.ReplaceText = tbNewValueText.Text;
            FormelReplaceCondition.ConditionFormel = tbFormular.Text;
            FormelReplaceCondition.ConditionFormel = tbFormular.Text;
            FormelReplaceCondition.ConditionValue = nudCompValue.Value.Value;
            FormelReplaceCondition.ResultFormel = cbApply.IsChecked.Value;
            return FormelReplaceCondition;

        }


        private void FillComboBox()
        {
            foreach (EStarFormulaCondition value in Enum.GetValues(typeof(EStarFormulaCondition)))
            {
                GeneralHelper.AddOneElement<EStarFormulaCondition>(cmbCondition, value);
            }
        }

        private void CmbCondition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cbi = ((ComboBox) sender).SelectedItem as ComboBoxItem;
            if (cbi == null) return;
            object dataContext = cbi.DataContext;
            if (!(dataContext is EStarFormulaCondition)) return;
            EStarFormulaCondition newValue = (EStarFormulaCondition) ((ComboBoxItem)
                ((ComboBox) sender).SelectedItem).DataContext;

            // Writes through the backing field, which is the same clone the property returns.
            formelReplaceCondition.Condition = newValue;
        }


        /// <summary>
        /// Checking the box updates the clone at once, not only in GetData, and locks the formula
        /// box.
        /// </summary>
        private void cbApply_Checked(object sender, RoutedEventArgs e)
        {
            FormelReplaceCondition.ResultFormel = true;
            tbFormular.IsEnabled = false;
        }

        private void cbApply_Unchecked(object sender, RoutedEventArgs e)
        {
            FormelReplaceCondition.ResultFormel = false;
            tbFormular.IsEnabled = true;
        }
    }
}
