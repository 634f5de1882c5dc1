// Stand-in for the DevExpress.Xpf.Map layers, shape title options and colorizers: a vector layer
// holds its data adapter and the selection, tooltip, title and colour settings that the map view
// sets; nothing is drawn or coloured.
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.Xpf.Map
{
    public abstract class LayerBase : Control
    {
    }

    public class VectorLayer : LayerBase
    {
        public MapDataAdapterBase Data { get; set; }

        public bool EnableSelection { get; set; } = true;

        public bool EnableHighlighting { get; set; } = true;

        public StrokeStyle ShapeStrokeStyle { get; set; }

        public ShapeTitleOptions ShapeTitleOptions { get; set; } = new ShapeTitleOptions();

        public string ToolTipPattern { get; set; }

        public bool ToolTipEnabled { get; set; }

        public MapColorizer Colorizer { get; set; }
    }

    public enum VisibilityMode
    {
        Visible,
        Hidden,
        Always,
        Never,
    }

    /// <summary>Whether shape titles show, and the pattern ("{attribute}") that builds them.</summary>
    public class ShapeTitleOptions
    {
        public VisibilityMode VisibilityMode { get; set; } = VisibilityMode.Visible;

        public string Pattern { get; set; }
    }

    /// <summary>Gives a colorizer the value of a map item.</summary>
    public interface IColorizerValueProvider
    {
        double GetValue(object item);
    }

    public class ColorCollection : Collection<Color>
    {
    }

    public abstract class MapColorizer
    {
    }

    /// <summary>Colours shapes by value range: values from RangeStops[i] on take Colors[i].</summary>
    public class ChoroplethColorizer : MapColorizer
    {
        public IColorizerValueProvider ValueProvider { get; set; }

        public DoubleCollection RangeStops { get; set; }

        public ColorCollection Colors { get; set; }
    }
}
