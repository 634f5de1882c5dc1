using ProtoBuf;

namespace CalvoVia.Appearance
{   
    [ProtoContract()]
    public class PresXylonaExportExt {
        [ProtoMember(1)] // zur Unterscheidung von den normalenExports (weil ab IDS 2015 viel geändert wurde)
        public PresXylonaExport DynamicTable;
        [ProtoMember(2)] // zur Unterscheidung von den normalenExports (weil ab IDS 2015 viel geändert wurde)
        public PresXylonaExport InputTable;
        [ProtoMember(3)] // zur Unterscheidung von den normalenExports (weil ab IDS 2015 viel geändert wurde)
        public PresXylonaExport StaticTable;

        /// <summary>
        /// Every table export starts non-null, so Clone and Clear can dereference all three without
        /// checks.
        /// </summary>
        public PresXylonaExportExt() {
            DynamicTable = new PresXylonaExport();
            InputTable = new PresXylonaExport();
            StaticTable = new PresXylonaExport();
        }

        /// <summary>
        /// Deep copy: each export is cloned, so the copy shares no export object with this one.
        /// </summary>
        public PresXylonaExportExt Clone() {
            return new PresXylonaExportExt() {
                DynamicTable = DynamicTable.Clone(),
                InputTable = InputTable.Clone(),
                StaticTable = StaticTable.Clone()
            };
        }

        /// <summary>
        /// Clears the contents in place; the three export objects themselves are kept, not
        /// replaced.
        /// </summary>
        public void Clear() {
            DynamicTable.Clear();
            InputTable.Clear();
            StaticTable.Clear();
        }
    }
}
