/*
 * Tree map presentation object, registered on PresBaseObj under subtype tag 531, with no
 * serialized fields of its own.
 */
using CalvoVia;
using CalvoVia.Server;
using CalvoVia.Appearance;
using CalvoVia.Project;

using ProtoBuf;

namespace CalvoVia.Controls
{
    [ProtoContract]
    public class TreeMapBaseObj : PresBaseObj
    {
               public TreeMapBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, EObjectType.TreeMap);
        }

        /// <summary>
        /// Leaves ObjectType at None.
        /// </summary>
        public TreeMapBaseObj()
        {
        }
    }
}
