/*
 * Fills two combo boxes with sparkline type and column type choices, then mirrors the selected
 * grid cell's sparkline settings into those combos and two text boxes whenever the designer
 * reports a cell selection change. User edits flow back to the designer. A combo selection calls
 * SetSparkLineType or SetStarLightColType, and leaving either text box calls SetSparkLineColStart
 * or SetSparkLineColEnd, each passing the stored flag. SetInfos supplies the designer reference
 * those calls use. The isInInit flag blocks write-backs while values are being pushed into the
 * controls.
 */
using System;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Helpers;
using BelveRio.CommonControls;
using CalvoVia.AllPower;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner.TabMenuItems
{
    /// <summary>
    /// Interaction logic for SparkLineToolbarUltimate.xaml
    /// </summary>
    public partial class SparkLineToolbarUltimate
    {
        /// <summary>
        /// Supplied by SetInfos and passed unchanged to every designer setter; the toolbar never
        /// reads it otherwise.
        /// </summary>
        private bool _IsCol;
        /// <summary>
        /// Starts true, so the combo handlers ignore every selection change until SetInfos has run
        /// the selection handler once and cleared it.
        /// </summary>
        private bool isInInit = true;
        private IUltimateDesignerView ultimateDesignerMain;

        public SparkLineToolbarUltimate()
        {
            InitializeComponent();
            // Each item's DataContext holds the enum value that the selection handlers read back
            // and forward to the designer.
            FillcbSparkLineType();
            FillcbSparkLineColType();

            cbSparkLineType.KeyDown += KeyDownInControl;
            cbStarLightColType.KeyDown += KeyDownInControl;
        }

        void KeyDownInControl(object sender, System.Windows.Input.KeyEventArgs e)
        {
            GalmeVo.WPF.StaticHelpers.StarNavigationUtilities.KeyDownInControl(sender, e);
        }

        private void FillcbSparkLineType()
        {
            foreach (var actionType in new SparkLineTypes())
            {
                AddComboBoxItemiSparkLineType(cbSparkLineType, actionType);
            }
        }

        private void FillcbSparkLineColType()
        {
            foreach (var actionType in new SparkLineColTypes())
            {
                AddComboBoxItemSparkLineColType(cbStarLightColType, actionType);
            }
        }

        public void SetInfos(IUltimateDesignerView ultimateDesigner, bool isCol, UltimateDesignerTabMenu ultimateDesignerTabMenu)
        {
            ultimateDesignerMain = ultimateDesigner;
            _IsCol = isCol;
            // With null event args the UltimateEventArgs test fails, so the controls stay as they
            // are; the call only resets isInInit to false, which enables write-back.
            UltimateDesignerMainCellSelectionChanged(null, null);
            // Removing the handler before adding it means repeated SetInfos calls with the same
            // designer leave a single subscription rather than one per call.
            ultimateDesignerMain.CellSelectionChanged -= UltimateDesignerMainCellSelectionChanged;
            ultimateDesignerMain.CellSelectionChanged += UltimateDesignerMainCellSelectionChanged;
        }

        void UltimateDesignerMainCellSelectionChanged(object sourceIn, EventArgs eIn)
        {
            // Kept true while the combos are set from code below, so their SelectionChanged
            // handlers don't send the same values back to the designer.
            isInInit = true;
            if (eIn is UltimateEventArgs e)
            {
                // Any other selected item, including null, clears both combos and both column
                // texts.
                if (e.SelectedGridItem is StarUltimateColRow colRow)
                {
                    AdHocDesignerUtils.SelectActItemInComboBox(cbSparkLineType, colRow, false);
                    AdHocDesignerUtils.SelectActItemInComboBox(cbStarLightColType, colRow, false);
                    if (colRow.SparkLineColEnd != null)
                    {
                        tbSparkLineEndCol.Text = colRow.SparkLineColEnd;
                    }
                    else
                    {
                        tbSparkLineEndCol.Text = "";
                    }

                    if (colRow.SparkLineColStart != null)
                    {
                        tbSparkLineStartCol.Text = colRow.SparkLineColStart;
                    }
                    else
                    {
                        tbSparkLineStartCol.Text = "";
                    }
                }
                else
                {
                    AdHocDesignerUtils.SelectActItemInComboBox(cbSparkLineType, null, false);
                    AdHocDesignerUtils.SelectActItemInComboBox(cbStarLightColType, null, false);
                    tbSparkLineEndCol.Text = "";
                    tbSparkLineStartCol.Text = "";
                }
            }

            // Reset on every path, including when the event args are not UltimateEventArgs.
            isInInit = false;
        }

        private void CbStarLightColTypeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isInInit)
            {
                object data = AdHocDesignerUtils.GetSelectedDataContext(cbStarLightColType);
                // With no selection, or an item whose DataContext is not an EStarLightColType,
                // nothing reaches the designer.
                if (data is EStarLightColType action)
                {
                    ultimateDesignerMain.SetStarLightColType(action, _IsCol);
                }
            }
        }

        private void CbSparkLineTypeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isInInit)
            {
                object data = AdHocDesignerUtils.GetSelectedDataContext(cbSparkLineType);
                if (data is ESparkLineType action)
                {
                    ultimateDesignerMain.SetSparkLineType(action, _IsCol);
                }
            }
        }

        /// <summary>
        /// Runs on every focus loss, even if the text is unchanged; an empty string is still sent,
        /// because only null is skipped. Exceptions from the designer are logged and swallowed, so
        /// moving focus is never interrupted.
        /// </summary>
        private void TbSparkLineStartColLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                string name = tbSparkLineStartCol.Text;
                if (name != null)
                {
                    ultimateDesignerMain.SetSparkLineColStart(name, _IsCol);
                }
            }
            catch (Exception exc)
            {
                PrinoVia.Helpers.Logger.Log($"Error{exc.Message}");
                return;
            }
        }

        private void TbSparkLineEndColLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                string name = tbSparkLineEndCol.Text;
                if (name != null)
                {
                    ultimateDesignerMain.SetSparkLineColEnd(name, _IsCol);
                }
            }
            catch (Exception exc)
            {
                PrinoVia.Helpers.Logger.Log($"Error{exc.Message}");
                return;
            }
        }

        /// <summary>
        /// The display name becomes the visible content and the enum value becomes the DataContext,
        /// which GetSelectedDataContext later returns.
        /// </summary>
        private static void AddComboBoxItemiSparkLineType(ComboBox comboBoxIn, SparkLineType sparkLineTypeIn)
        {
            var item = new ComboBoxItem()
            {
                Content = sparkLineTypeIn.SparkLineTypeName,
                DataContext = sparkLineTypeIn.TypeSparkLine
            };
            comboBoxIn.Items.Add(item);
        }

        private static void AddComboBoxItemSparkLineColType(ComboBox comboBoxIn, SparkLineColType sparkLineColTypeIn)
        {
            var item = new ComboBoxItem()
            {
                Content = sparkLineColTypeIn.SparkLineColTypeName,
                DataContext = sparkLineColTypeIn.TypeSparkLine
            };
            comboBoxIn.Items.Add(item);
        }
    }
}
