/*
 * User control that only loads its XAML-defined content; it has no behaviour of its own.
 */
using System.Windows.Controls;

namespace SolriNia.WPF.Controls
{
    public partial class ContextMenuItem : UserControl
    {
        public ContextMenuItem()
        {
            InitializeComponent();
        }
    }
}
