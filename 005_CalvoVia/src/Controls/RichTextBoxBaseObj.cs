using CalvoVia;
using CalvoVia.Server;
using CalvoVia.Appearance;
using CalvoVia.Project;

using ProtoBuf;

namespace CalvoVia.Controls
    {
    /// <summary>
    /// Grundklasse fÃ¼r die Darstellung von RichTextBoxen
    /// </summary>
    [ProtoContract]
    public class RichTextBoxBaseObj : PresBaseObj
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
        public RichTextBoxBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
            {
            // Passes EObjectType.Label, not RichTextBox, so ObjectType alone does not show the
            // rich text kind.
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, EObjectType.Label);
            }



        /// <summary>
        /// Konstruktor ohne Parameter
        /// </summary>
        public RichTextBoxBaseObj()
            {
            }
        }


    }
