/*
 * Plain description of one element: caption, id, 16-bit level, a has-children flag and an element
 * type.
 */
using System;

namespace CalvoVia.Project
{
    public class ElementInfo
    {
        public string Caption { get; set; }
        public string ID { get; set; }
        public Int16 Level { get; set; }
        public bool HasChildren { get; set; }
        public EElementType ElementType { get; set; }
    }
}
