using System.Collections.Generic;
using CalvoVia.AllPower;

namespace GalmeVo.WPF.CommonControls.Helpers {
    /// <summary>
    /// Fixed list of the four sparkline kinds, built in this order so any list bound to it shows
    /// them in this order.
    /// </summary>
    public class SparkLineTypes : List<SparkLineType> {

        public SparkLineTypes() {
            this.AddOne(ESparkLineType.Line);
            this.AddOne(ESparkLineType.Area);
            this.AddOne(ESparkLineType.Bar);
            this.AddOne(ESparkLineType.Column);
        }

        private void AddOne( ESparkLineType specIn) {
            SparkLineType newSpec = new SparkLineType{
                TypeSparkLine = specIn
            };
            this.Add(newSpec);
        }

    }

    public class SparkLineType {
        public ESparkLineType TypeSparkLine { get; set; }

        public string SparkLineTypeName {
            get {
                return this.ToString();
            }
        }

        /// <summary>
        /// The display name is the enum member name itself and is not localized, unlike the caption
        /// type names.
        /// </summary>
        public override string ToString() {
            return this.TypeSparkLine.ToString();
        }
    }

}
