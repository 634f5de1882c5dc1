using CalvoVia.Server;
using CalvoVia.Appearance;
using CalvoVia.Project;

using ProtoBuf;

namespace CalvoVia.Controls
{
    /// <summary>
    /// Its subtype tag sits on PresBaseObj (505) even though it derives from LanravanObjBaseObj.
    /// </summary>
    [ProtoContract]
    public class SingleFieldBaseObj : LanravanObjects.LanravanObjBaseObj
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
        public SingleFieldBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            // The constructor with parameters sets ObjectType to LanravanSinglefield; the
            // parameterless one leaves the enum default.
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, EObjectType.LanravanSinglefield);
        }

        /// <summary>
        /// Konstruktor ohne Parameter
        /// </summary>
        public SingleFieldBaseObj()
        {
        }
    }
}
