/*
 * Hosts the tree layout defined in its XAML; the code only loads that markup on construction.
 */
using System.Windows.Controls;

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    /// <summary>
    /// Interaction logic for StarHierDataTree.xaml
    /// </summary>
    public partial class StarHierDataTree : UserControl
    {
        public StarHierDataTree()
        {
            InitializeComponent();
        }
    }
}
