/*
 * Plain, non-serialized descriptions of page objects. ObjectInfo holds one object's name, type,
 * position, size, flags, text, z-order and ids, and ObjectInfos wraps a list of them.
 */
using System;
using System.Collections.Generic;
using CalvoVia.Controls;

namespace CalvoVia.Project
{
    public class ObjectInfo
    {
        public string Name { get; set; }
        public PresBaseObj.EObjectType Type { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool LayoutPage { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
        public string Text { get; set; }
        public int Zindex { get; set; }
        public string Comment { get; set; }
        public string UiD { get; set; }
        public string Resource { get; set; }
        public string SUid { get; set; }
        public bool Builded { get; set; }

    }

    public class ObjectInfos
    {
        public ObjectInfos()
        {
            // Starts empty so objects can be added at once, although the setter can still replace
            // it with null.
            PageObjects = new List<ObjectInfo>();
        }
        public List<ObjectInfo> PageObjects { get; set; }
    }
}
