/*
 * Represents a toggle with one serialized pressed appearance; both constructors set the Toggle
 * type, the empty one directly, so deserialized instances carry it as well.
 */
using ProtoBuf;
using CalvoVia.Appearance;

namespace  CalvoVia.Controls
{
    [ProtoContract]
    public class ToggleBaseObj : PresBaseObj
    {

        public ToggleBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, PresBaseObj.EObjectType.Toggle);
        }

        public ToggleBaseObj()
        {
            ObjectType = PresBaseObj.EObjectType.Toggle;
            
        }


        [ProtoMember(1)]
        public PresAppearance PressedAppearance { get; set; }


    }
}
