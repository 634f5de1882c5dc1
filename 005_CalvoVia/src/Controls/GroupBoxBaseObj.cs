/*
 * Represents a group box with no members of its own; only the parameterized constructor records
 * the Groupbox type through Construct.
 */
using ProtoBuf;
using CalvoVia.Appearance;

namespace CalvoVia.Controls
{
    [ProtoContract]
    public class GroupBoxBaseObj : PresBaseObj
    {
        public GroupBoxBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, EObjectType.Groupbox);
        }

        public GroupBoxBaseObj()
        {
        }
    }
}
