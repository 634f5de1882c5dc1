/*
 * Edits a StarUltimateColRow's start column, start row, spans and height through numeric fields.
 * The constructor loads a cloned row into the fields, and GetData writes the field values into the
 * row the caller passes.
 */
using CalvoVia.AllPower;
using GalmeVo.WPF.CommonControls.Controls.Common;

using System.Windows.Controls;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner
{
    /// <summary>
    /// Interaction logic for LayoutColDialog.xaml
    /// </summary>
    public partial class LayoutColDialog : UserControl
    {
        private StarUltimateColRow rtStarUltimateColRow;
        /// <summary>
        /// The setter stores what ProtobufHelper.Clone returns, not the object passed in.
        /// </summary>
        public StarUltimateColRow RtStarUltimateColRow
        {
            get { return rtStarUltimateColRow; }
            set { rtStarUltimateColRow = PrinoVia.Helpers.ProtobufHelper.Clone(value); }
        }

        public LayoutColDialog(StarUltimateColRow pmStarUltimateColRow)
        {
            RtStarUltimateColRow = pmStarUltimateColRow;
            InitializeComponent();
            // Must follow InitializeComponent, which creates the named controls.
            nudStartCol.Value = rtStarUltimateColRow.StartX;
            nudStartRow.Value = rtStarUltimateColRow.StartY;
            nudVerticalSpan.Value = rtStarUltimateColRow.SpanY;
            nudHorizontalSpan.Value = rtStarUltimateColRow.SpanX;
            nudHeight.Value = rtStarUltimateColRow.Height;
            nudStartCol.Focus();
        }

        public void GetData(StarUltimateColRow starUltimateColRow)
        {
            // Writes to the argument, not the stored row. Value.Value throws if a field is empty,
            // and the int cast drops fractions, so 3.7 becomes 3.
            starUltimateColRow.StartX = (int)(nudStartCol.Value.Value);
            starUltimateColRow.StartY = (int)(nudStartRow.Value.Value);
            starUltimateColRow.SpanX = (int)(nudHorizontalSpan.Value.Value);
            starUltimateColRow.SpanY = (int)(nudVerticalSpan.Value.Value);
            starUltimateColRow.Height = (int)(nudHeight.Value.Value);
        }
    }
}
