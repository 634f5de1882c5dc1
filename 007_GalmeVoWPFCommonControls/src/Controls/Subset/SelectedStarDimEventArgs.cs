/*
 * Event data carrying the StarDim that was selected, passed to handlers through its read-only
 * property.
 */
using CalvoVia.MetaInfos;
using System;

namespace GalmeVo.WPF.CommonControls.Controls.Subset
{
    public class SelectedStarDimEventArgs : EventArgs
    {
        public SelectedStarDimEventArgs(StarDim selectedStarDim)
        {
            SelectedStarDim = selectedStarDim;
        }
        public StarDim SelectedStarDim { get; private set; }
    }
}
