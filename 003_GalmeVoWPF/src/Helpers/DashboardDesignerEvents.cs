/*
 * Serves as a shared notification hub for the dashboard designer. Code holding an instance raises
 * a change through a public Invoke method, and handlers attached to the matching internal event
 * receive it with this instance as sender. Each Invoke method does nothing when no handler is
 * attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using VelnoNia.PresInterfaces;

namespace GalmeVo.WPF.Helpers
{
    public class DashboardDesignerEvents
    {
        internal event EventHandler<IEnumerable<StarObjectViewModelWrapper>> SelectionChanged;
        public void InvokeSelectionChanged(IEnumerable<StarObjectViewModelWrapper> selection) => SelectionChanged?.Invoke(this, selection);

        internal event EventHandler PageChanged;
        public void InvokePageChanged() => PageChanged?.Invoke(this, EventArgs.Empty);

        internal event EventHandler<IEnumerable<IStarObj>> ObjectsCreated;
        public void InvokePageContentChanged() => PageContentChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Wraps the arguments in a sequence; a null array comes out of AsEnumerable as null and is
        /// then dropped by the overload's check.
        /// </summary>
        public void InvokeObjectsCreated(params IStarObj[] starObject) => InvokeObjectsCreated(starObject.AsEnumerable());


        public void InvokeObjectsCreated(IEnumerable<IStarObj> starObject)
        {
            // Null or empty input raises nothing, so ObjectsCreated handlers always get at least
            // one object.
            if (starObject != null && starObject.Any())
            {
                ObjectsCreated?.Invoke(this, starObject);
            }
        }
        internal event EventHandler TemplatesChanged;

        public void InvokeTemplatesChanged() => TemplatesChanged?.Invoke(this, EventArgs.Empty);

        internal event EventHandler<IEnumerable<IStarObj>> ObjectsRemoved;

        /// <summary>
        /// Unlike creation, removal passes the sequence on even when it is null or empty.
        /// </summary>
        public void InvokeObjectsRemoved(IEnumerable<IStarObj> removedObjects) => ObjectsRemoved?.Invoke(this, removedObjects);

        internal event EventHandler ClipboardContentChanged;

        public void InvokeClipboardContentChanged() => ClipboardContentChanged?.Invoke(this, EventArgs.Empty);

        internal event EventHandler PageContentChanged;

        public void InvokeActionChanged() => ActionChanged?.Invoke(this, EventArgs.Empty);
        internal event EventHandler ActionChanged;
    }
}
