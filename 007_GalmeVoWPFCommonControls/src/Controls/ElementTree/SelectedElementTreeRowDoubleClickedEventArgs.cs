/*
 * Event data holding the double-clicked tree row item, kept as a plain object.
 */
using System;

namespace GalmeVo.WPF.CommonControls.Controls.ElementTree
{
    public class SelectedElementTreeRowDoubleClickedEventArgs : EventArgs
    {
        public SelectedElementTreeRowDoubleClickedEventArgs(object selectedElement)
        {
            SelectedElement = selectedElement;
        }

        public object SelectedElement { get; private set; }
    }
}
