using CalvoVia;
using CalvoVia.Server;
using CalvoVia.Appearance;
using CalvoVia.Project;

using ProtoBuf;

namespace CalvoVia.Controls
    {
    [ProtoContract]
    public class TextBoxBaseObj : PresBaseObj
    {
        /// <summary>
        /// Konstruktor mit ParameterÃ¼bergabe
        /// </summary>
        /// <param name="nameIn">Name</param>
        /// <param name="uidIn">Axis-Referenz</param>
        /// <param name="textIn">Text</param>
        /// <param name="xIn">x</param>
        /// <param name="yIn">y</param>
        /// <param name="widthIn">Breite</param>
        /// <param name="heightIn">HÃ¶he</param>
        public TextBoxBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            // The parameterless constructor used when deserializing leaves ObjectType unset; this
            // one sets it to TextBox.
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, EObjectType.TextBox);
        }

        /// <summary>
        /// Konstruktor ohne Parameter
        /// </summary>
        public TextBoxBaseObj()
        {
        }
    }
}
