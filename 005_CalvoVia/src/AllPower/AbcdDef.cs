/*
 * Holds the shares of four classes A to D, a color for each class and a ranking flag as a protobuf
 * contract, and compares two such settings value by value. The constructor presets the shares to
 * 80, 15, 5 and 0, which add up to 100. Equals checks the four shares, then the four colors
 * through colorEqual, then ShowRanking, and returns false at the first difference.
 */
using ProtoBuf;

namespace CalvoVia.AllPower { 
    [ProtoContract()]
    public class AbcdDef{

        public AbcdDef() {
            ClassAPercent = 80;
            ClassBPercent = 15;
            ClassCPercent = 5;
            ClassDPercent = 0;
        }
        /// <summary>
        /// IsRequired on the first three shares makes protobuf-net write them even when they are 0.
        /// Without it, a share set to 0 would not be written and would read back as the
        /// constructor's preset.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public double ClassAPercent { get; set; }
        [ProtoMember(2, IsRequired = true)]
        public double ClassBPercent { get; set; }
        [ProtoMember(3, IsRequired = true)]
        public double ClassCPercent { get; set; }
        [ProtoMember(4)]
        public double ClassDPercent { get; set; }
        [ProtoMember(5)]
        public CalvoVia.Appearance.ArgbColor ClassAColor { get; set; }
        [ProtoMember(6)]
        public CalvoVia.Appearance.ArgbColor ClassBColor { get; set; }
        [ProtoMember(7)]
        public CalvoVia.Appearance.ArgbColor ClassCColor { get; set; }
        [ProtoMember(8)]
        public CalvoVia.Appearance.ArgbColor ClassDColor { get; set; }
        [ProtoMember(9)]
        public bool ShowRanking { get; set; }

        /// <summary>
        /// Two null colors count as equal, and one null with one set counts as different. Two set
        /// colors must match in A, R, G, B and isTransparent.
        /// </summary>
        private bool colorEqual(Appearance.ArgbColor c1, Appearance.ArgbColor c2) { // 11.00.240
            if (c1 != null && c2 != null) {
                if (c1.A != c2.A || c1.R != c2.R || c1.G != c2.G || c1.B != c2.B || c1.isTransparent != c2.isTransparent) {
                    return false;
                }
            }
            else if (c1 == null && c2 != null || c1 != null && c2 == null) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// pmAbcdDef must not be null, because its first share is read without a check. Shares are
        /// compared as exact doubles, so 15 and 15.0000001 differ.
        /// </summary>
        public bool Equals(AbcdDef pmAbcdDef) { // 11.00.240
            if (ClassAPercent != pmAbcdDef.ClassAPercent) {
                return false;
            }
            if (ClassBPercent != pmAbcdDef.ClassBPercent) {
                return false;
            }
            if (ClassCPercent != pmAbcdDef.ClassCPercent) {
                return false;
            }
            if (ClassDPercent != pmAbcdDef.ClassDPercent) {
                return false;
            }
            if (!colorEqual(ClassAColor, pmAbcdDef.ClassAColor)) {
                return false;
            }
            if (!colorEqual(ClassBColor, pmAbcdDef.ClassBColor)) {
                return false;
            }
            if (!colorEqual(ClassCColor, pmAbcdDef.ClassCColor)) {
                return false;
            }
            if (!colorEqual(ClassDColor, pmAbcdDef.ClassDColor)) {
                return false;
            }
            if (ShowRanking != pmAbcdDef.ShowRanking) {
                return false;
            }
            return true;
        }



    }



 


}
