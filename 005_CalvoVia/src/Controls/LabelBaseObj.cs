/*
 * Represents a label that adds a serialized text expression to the base presentation data; the
 * parameterized constructor records the Label type via Construct.
 */
using ProtoBuf;
using CalvoVia.Appearance;

namespace CalvoVia.Controls
{
    [ProtoContract]
    public class LabelBaseObj : PresBaseObj
    {
        public LabelBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, EObjectType.Label);
        }

        public LabelBaseObj()
        {
        }

        [ProtoMember(1)]
        public string TextExpression { get; set; }
    }
}
