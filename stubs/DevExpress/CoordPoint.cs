// Stand-in for DevExpress.Map: CoordPoint, the base of a map coordinate (X is the longitude of a
// geographic point, Y its latitude), and the type names that the program's files name in using
// aliases only (Document and KmlElement in MapViewControl.xaml.cs, MapPoint in
// TableViewControl.FieldsAndConstructors.cs).
namespace DevExpress.Map
{
    public abstract class CoordPoint
    {
        public abstract double GetX();

        public abstract double GetY();
    }

    /// <summary>Named by a using alias in MapViewControl.xaml.cs; no member is used.</summary>
    public class KmlElement
    {
    }

    /// <summary>Named by a using alias in MapViewControl.xaml.cs; no member is used.</summary>
    public class Document : KmlElement
    {
    }

    /// <summary>Named by a using alias in TableViewControl.FieldsAndConstructors.cs; no member is used.</summary>
    public class MapPoint
    {
    }
}
