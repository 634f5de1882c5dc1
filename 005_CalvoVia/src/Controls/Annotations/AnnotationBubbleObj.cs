/*
 * Bubble annotation adding two text strings to the base's placement data; its name and uid
 * constructor tags the object as AnnotationBubble.
 */
using ProtoBuf;

namespace CalvoVia.Controls.Annotations
{
    [ProtoContract]
    public class AnnotationBubbleObj : AnnotationBaseObj
    {

        public AnnotationBubbleObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, EObjectType.AnnotationBubble);
        }

        public AnnotationBubbleObj()
        {
        }

        [ProtoMember(1)]
        public string Text1 { get; set; }

        [ProtoMember(2)]
        public string Text2 { get; set; }
    }


}
