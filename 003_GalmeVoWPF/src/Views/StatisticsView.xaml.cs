/*
 * WPF code-behind for the IStatisticsView; its constructor loads the paired XAML layout.
 */
using BelveRio.CommonControls;

namespace GalmeVo.WPF.Views
{
   public partial class StatisticsView : IStatisticsView
    {
        public StatisticsView()
        {
            this.InitializeComponent();
         }
    }
}
