// Stand-in for DevExpress.Xpf.Map.Place: MapViewControl.xaml.cs names the type in a using alias
// only; no member is used.
namespace DevExpress.Xpf.Map
{
    public class Place
    {
    }
}
