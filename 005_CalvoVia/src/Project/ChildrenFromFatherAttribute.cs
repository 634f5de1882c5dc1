/*
 * Dimension attribute that also carries an Axes value parsed from a string.
 */
using System;

namespace CalvoVia.Project
{
    public class ChildrenFromFatherAttribute : DimAttribute
    {
        /// <summary>
        /// The explicit values continue the implicit sequence (All is 12, Both is 13). Cols,
        /// Columns and Rows are aliases sharing the values of Column and Row.
        /// </summary>
        public enum Axes
        {
    
            Column,
            Row,
            ColumnWithFather,
            RowWithFather,
            ColumnOnlyFather,
            RowOnlyFather,
            RowWithFatherAllElements,
            ColWithFatherAllElements,
            RowWithFatherAllElementsOnlyBasic,
            ColWithFatherAllElementsOnlyBasic,
            RowWithFatherAllElementsOnlyAggregation,
            ColWithFatherAllElementsOnlyAggregation,
            All = 12,
            Both = 13,
            Cols = Column,
            Columns = Column,
            Rows = Row
        }
        private readonly Axes axis;

        /// <summary>
        /// Enum.Parse ignores case and throws ArgumentException for text that is neither a member
        /// name nor a number. Going through DimAttribute's three-string constructor, the makro
        /// argument ends up in Value, while Caption and Makro stay null.
        /// </summary>
        public ChildrenFromFatherAttribute(string axis, string makro, string order)
            : base(null, makro, order)
        {
            this.axis = (Axes)Enum.Parse(typeof(Axes), axis, true);
            paramter = "";
        }
        public ChildrenFromFatherAttribute(string axis, string makro, string order, string param)
            : base(null, makro, order)
        {
            this.axis = (Axes)Enum.Parse(typeof(Axes), axis, true);
            paramter = param;
        }
        /// <summary>
        /// Write-only property that copies another attribute's caption and value into this one,
        /// overwriting Value; a null argument throws.
        /// </summary>
        public DimAttribute DimAttribute
        {
            set
            {
                caption = value.Caption;
                text = value.Value;
            }
        }

        public Axes Axis
        {
            get { return axis; }
        }
    }
}
