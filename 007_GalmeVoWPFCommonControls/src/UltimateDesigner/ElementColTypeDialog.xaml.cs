/*
 * Dialog content for editing a column or row's caption, element column type and type index. The
 * constructor keeps a clone of the passed object, fills the controls from it and lists every
 * EElementColType in the combo box. The selection handler writes the chosen type into that clone.
 * GetData then copies the edited values into an object that the caller passes in.
 */
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Helpers;
using CalvoVia.AllPower;
using static CalvoVia.AllPower.ColRowDefinition;
using System;
using PrinoVia.Helpers;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner
{
    /// <summary>
    /// Interaktionslogik für ElementColTypeDialog.xaml
    /// </summary>
    public partial class ElementColTypeDialog : UserControl
    {    
        private StarUltimateColRow rtStarUltimateColRow;

        public StarUltimateColRow RtStarUltimateColRow
        {
            get
            {
                return rtStarUltimateColRow;
            }

            set
            {
                // Because the value is cloned, changes made through the combo box reach the
                // caller's object only when GetData copies them over.
                rtStarUltimateColRow = ProtobufHelper.Clone(value);
            }
        }

        public ElementColTypeDialog(StarUltimateColRow pmStarUltimateColRow)
        {
            RtStarUltimateColRow = pmStarUltimateColRow;
            InitializeComponent();
            if (!String.IsNullOrEmpty(rtStarUltimateColRow.DimCaption))
            {
                tbDimCaption.Text = rtStarUltimateColRow.DimCaption;

            }
            else
            {
                tbDimCaption.Text = String.Empty;
            }

            nudColTpyIndex.Value = rtStarUltimateColRow.ElementColTypeIndex;
            FillCmbElementType();
            // Must run after FillCmbElementType, since an empty combo box has no item that could
            // match the stored type.
            GeneralHelper.SelectItemInComboBox<EElementColType>(cmbElementType,
                rtStarUltimateColRow.ElementColType);
        }


        public void GetData(StarUltimateColRow starUltimateColRow)
        {
            starUltimateColRow.DimCaption = tbDimCaption.Text;
            // Value is nullable here; an empty numeric field makes the second .Value throw
            // InvalidOperationException.
            starUltimateColRow.ElementColTypeIndex = (int)nudColTpyIndex.Value.Value;
            // The type comes from the clone, which the selection handler keeps current, not from a
            // control.
            starUltimateColRow.ElementColType = rtStarUltimateColRow.ElementColType;

        }

        private void FillCmbElementType()
        {
            foreach (EElementColType aCondition in Enum.GetValues(typeof(EElementColType)))
            {
                GeneralHelper.AddOneElement<EElementColType>(cmbElementType, aCondition);
            }
        }

        private void CmbElementType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem cbi = ((ComboBox)sender).SelectedItem as ComboBoxItem;
            if (cbi?.DataContext == null) return;
            if (!(cbi.DataContext is EElementColType)) return;
            EElementColType elementcoltype = (EElementColType)cbi.DataContext;
            rtStarUltimateColRow.ElementColType = elementcoltype;
            // The none type takes no index, so the index field is disabled; any other type enables
            // it.
            if(elementcoltype == EElementColType.none)
            {
                nudColTpyIndex.IsEnabled = false;
            } else
            {
                nudColTpyIndex.IsEnabled = true;
            }
              
        }
    }
}
