/*
 * Represents a shape with a pressed appearance, a text expression and path data; both constructors
 * set the Shape type.
 */
using ProtoBuf;

namespace  CalvoVia.Controls
{
    [ProtoContract]
    public class ShapeBaseObj : PresBaseObj
    {

        public ShapeBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, PresBaseObj.EObjectType.Shape);
        }

        /// <summary>
        /// Deserialization runs this constructor, which is why it sets ObjectType itself.
        /// </summary>
        public ShapeBaseObj()
        {
            ObjectType = PresBaseObj.EObjectType.Shape;
        }


        [ProtoMember(1)]
        public CalvoVia.Appearance.PresAppearance PressedAppearance { get; set; }

        [ProtoMember(2)]
        public string TextExpression { get; set; }

        [ProtoMember(3)]
        public string PathData { get; set; }


    }
}
