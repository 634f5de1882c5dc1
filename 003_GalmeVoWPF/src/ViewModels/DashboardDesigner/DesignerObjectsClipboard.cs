using System;
using System.Collections.Generic;
using System.Linq;
using VelnoNia;
using VelnoNia.PresInterfaces;

namespace GalmeVo.WPF.Helpers
{
    /// <summary>
    /// The dashboard designer's own clipboard: holds the objects last copied or cut and whether
    /// they were cut. Every change raises ClipboardContentChanged on the designer events.
    /// </summary>
    public class DesignerObjectsClipboard
    {
        /// <summary>
        /// How the objects came onto the clipboard.
        /// </summary>
        public enum ClipboardObjectsSource
        {
            Copy,
            Cut
        }

        private readonly DashboardDesignerEvents _designerEvents;
        private readonly List<IStarObj> _objects = new List<IStarObj>();

        public DesignerObjectsClipboard(DashboardDesignerSelectionManager selectionManager, IStarMainPage starMainPage, DashboardDesignerEvents designerEvents)
        {
            _designerEvents = designerEvents;
        }

        /// <summary>
        /// The objects on the clipboard, in the order they were added.
        /// </summary>
        public IEnumerable<IStarObj> Objects => _objects.ToArray();

        public int ObjectsCount => _objects.Count;

        public ClipboardObjectsSource ObjectsActionSource { get; private set; }

        /// <summary>
        /// Replaces the clipboard content with the objects.
        /// </summary>
        public void AddToClipboard(IEnumerable<IStarObj> objects, ClipboardObjectsSource source)
        {
            _objects.Clear();
            _objects.AddRange(objects.Where(x => x != null));
            ObjectsActionSource = source;
            _designerEvents?.InvokeClipboardContentChanged();
        }

        public void Clear()
        {
            _objects.Clear();
            _designerEvents?.InvokeClipboardContentChanged();
        }
    }
}
