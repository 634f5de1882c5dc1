using System.Windows.Controls;
using BelveRio.CommonControls;

namespace GalmeVo.WPF.Controls.SerialPrint
{
    /// <summary>
    /// Lists the serial print definitions of a SerialDefinitionsSelectViewModel (its DataContext)
    /// and selects one of them.
    /// </summary>
    public partial class SerialDefinitionSelect : UserControl, ISerialDefinitionSelect
    {
        public SerialDefinitionSelect()
        {
            InitializeComponent();
        }
    }
}
