/*
 * Event data holding the StarElement that was double-clicked, set once in the constructor and
 * read-only afterwards.
 */
using System;
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.CommonControls.Controls.ElementTree
{
    public class SelectedStarElementDoubleClickedEventArgs : EventArgs
    {
        public SelectedStarElementDoubleClickedEventArgs( StarElement selectedStarElement)
        {
            SelectedStarElement = selectedStarElement;
        }

        public StarElement SelectedStarElement { get; private set; }
    }
}
