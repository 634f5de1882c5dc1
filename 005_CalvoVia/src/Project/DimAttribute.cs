/*
 * Attribute with a read-only caption. Both value constructors go through Attribute's three-string
 * constructor, so order parsing gives -1 for null, empty or non-numeric text.
 */
using System;

namespace CalvoVia.Project
{
    public class DimAttribute : Attribute
    {
        protected string caption;
        public DimAttribute()
        {
        }

        public DimAttribute(string caption, string dimValue, string makro, string order)
        : base(dimValue, makro, order)

            {
            this.caption = caption;
            Value = dimValue;

        }
        public DimAttribute(string caption, string dimValue, string order)
            : base(dimValue, null, order)
        {

            this.caption = caption;
            Value = dimValue;

        }
        /// <summary>
        /// Only subclasses can change it, through the protected field.
        /// </summary>
        public string Caption
        {
            get { return caption; }
        }
    }
}
