/*
 * Represents a menu as a list of groups with orientation and hover-expand flags; the constructor
 * creates the empty group list, and nothing here sets the object type.
 */
using System.Collections.Generic;
using ProtoBuf;
using CalvoVia.Appearance;
using CalvoVia.Project;

namespace CalvoVia.Controls
{
    [ProtoContract]
    public class MenuBaseObj : PresBaseObj
    {
        public MenuBaseObj()
        {
            Groups = new List<StarMenuBaseGroup>();
        }

        [ProtoMember(1)]
        public List<StarMenuBaseGroup> Groups { get; set; }

        [ProtoMember(2)]
        public bool Vertical { get; set; }

        [ProtoMember(3)]
        public bool ExpandOnHover { get; set; }
    }
}
