// Stand-in for DevExpress.Xpf.Map.MapControl: a plain control holding the layers, legends, zoom
// level, centre point and the panel options that the map view sets. ZoomToFitLayerItems centres
// the map on the items of the given layers. SelectionChanged is a plain event. It draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Map;

namespace DevExpress.Xpf.Map
{
    public class LayerCollection : MapDependencyObjectCollectionBase<LayerBase>
    {
    }

    public class MapItemSelectionChangedEventArgs : EventArgs
    {
        /// <summary>The items selected now.</summary>
        public IList<object> Selection { get; }
    }

    public class CoordinatesPanelOptions
    {
        public bool Visible { get; set; } = true;
    }

    public class ScalePanelOptions
    {
        public bool Visible { get; set; } = true;
    }

    public class ZoomTrackbarOptions
    {
        public bool Visible { get; set; } = true;
    }

    public class ScrollButtonsOptions
    {
        public bool Visible { get; set; } = true;
    }

    public class MapControl : Control
    {
        public static readonly DependencyProperty ZoomLevelProperty = DependencyProperty.Register(
            nameof(ZoomLevel), typeof(double), typeof(MapControl), new PropertyMetadata(1.0));

        public static readonly DependencyProperty CenterPointProperty = DependencyProperty.Register(
            nameof(CenterPoint), typeof(CoordPoint), typeof(MapControl), new PropertyMetadata(null));

        public static readonly DependencyProperty MouseWheelZoomingStepProperty = DependencyProperty.Register(
            nameof(MouseWheelZoomingStep), typeof(double), typeof(MapControl), new PropertyMetadata(1.0));

        public MapControl()
        {
            // An empty template, so that looking up template parts finds nothing instead of
            // failing on a control without template.
            Template = new ControlTemplate(typeof(MapControl));
            CenterPoint = new GeoPoint(0, 0);
        }

        public event EventHandler<MapItemSelectionChangedEventArgs> SelectionChanged;

        public LayerCollection Layers { get; } = new LayerCollection();

        public MapLegendCollection Legends { get; } = new MapLegendCollection();

        public double ZoomLevel
        {
            get => (double)GetValue(ZoomLevelProperty);
            set => SetValue(ZoomLevelProperty, value);
        }

        public CoordPoint CenterPoint
        {
            get => (CoordPoint)GetValue(CenterPointProperty);
            set => SetValue(CenterPointProperty, value);
        }

        public double MouseWheelZoomingStep
        {
            get => (double)GetValue(MouseWheelZoomingStepProperty);
            set => SetValue(MouseWheelZoomingStepProperty, value);
        }

        public CoordinatesPanelOptions CoordinatesPanelOptions { get; set; } = new CoordinatesPanelOptions();

        public ScalePanelOptions ScalePanelOptions { get; set; } = new ScalePanelOptions();

        public ZoomTrackbarOptions ZoomTrackbarOptions { get; set; } = new ZoomTrackbarOptions();

        public ScrollButtonsOptions ScrollButtonsOptions { get; set; } = new ScrollButtonsOptions();

        /// <summary>
        /// Centres the map on the bounding box of the items of the given vector layers. The stand-in
        /// has no viewport, so the zoom level and the padding factor are left as they are. Layers
        /// without items leave the centre unchanged.
        /// </summary>
        public void ZoomToFitLayerItems(IEnumerable<LayerBase> layers, double paddingFactor)
        {
            var points = (layers ?? Enumerable.Empty<LayerBase>())
                .OfType<VectorLayer>()
                .Where(l => l.Data != null)
                .SelectMany(l => l.Data.DisplayItems)
                .SelectMany(ItemPoints)
                .ToList();
            if (points.Count == 0)
            {
                return;
            }

            var minX = points.Min(p => p.GetX());
            var maxX = points.Max(p => p.GetX());
            var minY = points.Min(p => p.GetY());
            var maxY = points.Max(p => p.GetY());
            CenterPoint = new GeoPoint((minY + maxY) / 2, (minX + maxX) / 2);
        }

        private static IEnumerable<CoordPoint> ItemPoints(MapItem item)
        {
            switch (item)
            {
                case MapPath path:
                    return path.Points;
                case MapPolygon polygon:
                    return polygon.Points ?? Enumerable.Empty<CoordPoint>();
                case MapCustomElement element when element.Location != null:
                    return new[] { element.Location };
                default:
                    return Enumerable.Empty<CoordPoint>();
            }
        }
    }
}
