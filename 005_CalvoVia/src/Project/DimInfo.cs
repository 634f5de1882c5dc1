/*
 * Plain dimension summary holding caption, id, element count, stamp and a cached flag.
 */
namespace CalvoVia.Project
{
    public class DimInfo
    {
        public string Caption { get; set; }
        public string ID { get; set; }
        public int NrElements { get; set; }

        public string Stamp { get; set; }
        public bool isCached { get; set; }
    }
}
