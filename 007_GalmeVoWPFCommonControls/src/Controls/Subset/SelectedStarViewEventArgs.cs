/*
 * Carries the StarView that was selected, exposed read-only; unlike its sibling, it does not
 * derive from EventArgs.
 */
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.CommonControls.Controls.Subset
{
    public class SelectedStarViewEventArgs
    {
        public SelectedStarViewEventArgs(StarView selectedStarView)
        {
            SelectedStarView = selectedStarView;
        }
        public StarView SelectedStarView { get; private set; }
    }
}
