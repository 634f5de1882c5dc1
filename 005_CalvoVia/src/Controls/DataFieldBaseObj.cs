/*
 * Represents a data-entry field that adds no members of its own; the parameterized constructor
 * records it through the base Construct call with the TextBox object type.
 */
using ProtoBuf;
using CalvoVia;
using CalvoVia.Appearance;

namespace  CalvoVia.Controls
{
    [ProtoContract]
    public class DataFieldBaseObj : PresBaseObj
    {

        public DataFieldBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, PresBaseObj.EObjectType.TextBox);
        }

        public DataFieldBaseObj()
        {
        }


    }
}
