/*
 * A WPF user control that asks for a fill value and a target range for table cells, and exposes
 * the result through the public fields newValue and range. SetData must run first: it sets the
 * title, the starting value and its limits, hides or disables range options, and selects the
 * column option. After that, the value-changed and radio-button handlers keep newValue and range
 * up to date. While withHelpText is still true, each change also rewrites the help line from a
 * localized template filled with the current value.
 */
using GalmeVo.WPF.Localization;
using CalvoVia.Controls.Table;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SolriNia.WPF.Table
{
    /// <summary>
    /// Interaction logic for FillValueDialog.xaml
    /// </summary>
    public partial class FillValueDialog : UserControl
    {
        /// <summary>
        /// Target ranges for the fill. Column is 0, so an unassigned range field already means
        /// Column.
        /// </summary>
        public enum Range
        {
            Column = 0,
            AllColumn = 1,
            Row = 2,
            Cells = 3,
            AllCells = 4
        }

        /// <summary>
        /// Only SetData in fill mode and the value-changed handler write this field. In clear mode
        /// SetData leaves it untouched.
        /// </summary>
        public double newValue;

        public Range range;

        /// <summary>
        /// SetData sets this to false when the table is not a VARIABLE hierarchy. From then on the
        /// help text is never refreshed, because it is hidden.
        /// </summary>
        private bool withHelpText = true;

        public FillValueDialog()
        {
            InitializeComponent();
        }

        // Set some data for the dialog
        public void SetData(PresTableDef presTableDef, double cellValue, bool pmUsedToFill, bool hasChildren)
        {
            // Without a VARIABLE hierarchy, the all-cells and all-columns options and the help
            // text are hidden. Hidden keeps their layout space, so the dialog does not resize.
            if (presTableDef.Hierarchie != PresTableDef.EHierarchie.VARIABLE)
            {
                rbAllCells.Visibility = rbAllColumns.Visibility = tbHelpText.Visibility = Visibility.Hidden;

                withHelpText = false;
            }

            // Uses the application's chosen culture, so the number box accepts and shows the same
            // decimal separator as the rest of the UI.
            this.NumericUpDownValue.Culture = LanguageHelper.CultureInfo;

            // Fill mode preloads the clicked cell's value. Clear mode forces 0 and locks the
            // input, so the only value that can be written is 0.
            if (pmUsedToFill)
            {
                tbTitle.Text = ResourceExtensions.GetLocalized("FillColumns");
                this.NumericUpDownValue.Value = this.newValue = cellValue;
            }
            else
            {
                tbTitle.Text = ResourceExtensions.GetLocalized("ClearColumns");
                this.NumericUpDownValue.Value = 0;
                this.NumericUpDownValue.IsEnabled = false;
            }

            // Filling by row is blocked when the row has children.
            if (hasChildren)
            {
                this.rbRow.IsEnabled = false;
            }

            // checking limits
            if (presTableDef.CheckMaxInputValue)
                this.NumericUpDownValue.Maximum = presTableDef.MaxInputValue;
            // Limits apply only when the table definition asks for them; otherwise the control's
            // own bounds stay in effect.
            if (presTableDef.CheckMinInputValue)
                this.NumericUpDownValue.Minimum = presTableDef.MinInputValue;

            // Column is the default selection on every call.
            rbColumn.IsChecked = true;
        }

        /// <summary>
        /// An emptied input is reset to 0, so newValue is never left holding an older number while
        /// the box shows nothing.
        /// </summary>
        private void NumericUpDownValue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            double? ivalue = this.NumericUpDownValue.Value;
            if (ivalue.HasValue)
            {
                this.newValue = (double)ivalue;
            }
            else
            {
                this.NumericUpDownValue.Value = 0;
                this.newValue = 0;
            }

            if (withHelpText)
            {
                SetHelpText();
            }
        }

        /// <summary>
        /// Picks the localized template that matches the checked option and formats it with
        /// newValue in the current culture. If no option is checked, the existing text stays as it
        /// is.
        /// </summary>
        private void SetHelpText()
        {
            string locMessageText;

            if (rbColumn.IsChecked == true)
            {
                locMessageText = ResourceExtensions.GetLocalized("SetValue4Columns");

                this.tbHelpText.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, locMessageText, this.newValue);
            }
            else if (this.rbAllColumns.IsChecked == true)
            {
                locMessageText = ResourceExtensions.GetLocalized("SetValue4AllColumns");

                this.tbHelpText.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, locMessageText, this.newValue);
            }
            else if (this.rbRow.IsChecked == true)
            {
                locMessageText = ResourceExtensions.GetLocalized("SetValueInRow");

                this.tbHelpText.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, locMessageText, this.newValue);
            }
            else if (this.rbCells.IsChecked == true)
            {
                locMessageText = ResourceExtensions.GetLocalized("SetValue4Cells");

                this.tbHelpText.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, locMessageText, this.newValue);
            }
            else if (this.rbAllCells.IsChecked == true)
            {
                locMessageText = ResourceExtensions.GetLocalized("SetValue4AllCells");

                this.tbHelpText.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, locMessageText, this.newValue);
            }
        }

        /// <summary>
        /// Maps the sending radio button to its Range value. A sender that matches none of them
        /// leaves range unchanged, but the help text is still refreshed.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton irb = sender as RadioButton;
            if (irb != null)
            {
                if (irb == this.rbColumn)
                {
                    this.range = FillValueDialog.Range.Column;
                }
                else if (irb == this.rbAllColumns)
                {
                    this.range = FillValueDialog.Range.AllColumn;
                }
                else if (irb == this.rbRow)
                {
                    this.range = FillValueDialog.Range.Row;
                }
                else if (irb == this.rbCells)
                {
                    this.range = FillValueDialog.Range.Cells;
                }
                else if (irb == this.rbAllCells)
                {
                    this.range = FillValueDialog.Range.AllCells;
                }
            }

            if (withHelpText)
            {
                SetHelpText();
            }
        }
    }
}
