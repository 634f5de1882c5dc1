/*
 * Event data holding the items removed from and added to a selection, stored as the given list
 * references and readable only.
 */
using System;
using System.Collections.Generic;

namespace GalmeVo.WPF.CommonControls.Controls.ElementTree
{
    public class SelectedElementTreeRowChangedEventArgs : EventArgs
    {
        public SelectedElementTreeRowChangedEventArgs(IList<object> removedItems, IList<object> addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList<object> RemovedItems { get; private set; }

        public IList<object> AddedItems { get; private set; }

    }
}
