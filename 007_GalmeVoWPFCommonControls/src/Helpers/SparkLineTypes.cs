/*
 * Provides a ready-made list of SparkLineType entries for Line, Area, Bar and Column, added in
 * that order.
 */
using System.Collections.Generic;
using CalvoVia.AllPower;

namespace GalmeVo.WPF.CommonControls.Helpers {
    public class SparkLineTypes : List<SparkLineType> {

        public SparkLineTypes() {
            this.AddOne(ESparkLineType.Line);
            this.AddOne(ESparkLineType.Area);
            this.AddOne(ESparkLineType.Bar);
            this.AddOne(ESparkLineType.Column);
        }

        /// <summary>
        /// Wraps one type in a new SparkLineType and appends it; nothing checks for duplicates.
        /// </summary>
        private void AddOne( ESparkLineType specIn) {
            SparkLineType newSpec = new SparkLineType{
                TypeSparkLine = specIn
            };
            this.Add(newSpec);
        }

    }

    // SparkLineType itself (display name, equality) stands in SparkLineType.cs.

}
