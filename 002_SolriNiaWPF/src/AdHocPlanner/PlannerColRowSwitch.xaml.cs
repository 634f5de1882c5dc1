/*
 * Offers a choice between radio options: Init checks rbCols, and GetData later returns whether
 * rbCols is still checked.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolriNia.WPF.AdHocPlanner
{
    /// <summary>
    /// Interaction logic for PlannerColRowSwitch.xaml
    /// </summary>
    public partial class PlannerColRowSwitch : UserControl
    {
        public PlannerColRowSwitch()
        {
            InitializeComponent();
        }

        public void Init()
        {
            rbCols.IsChecked = true;
        }

        public bool GetData()
        {
            // Reading Value requires IsChecked to be non-null at this point.
            return rbCols.IsChecked.Value;
        }
    }
}
