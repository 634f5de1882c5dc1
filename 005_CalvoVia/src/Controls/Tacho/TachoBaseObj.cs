/*
 * Wraps a PresTachoDef in a Lanravan object. The full constructor passes name, uid, text, position
 * and size to Construct with type Tacho, and TachoDef serializes under tag 1.
 */
using CalvoVia.Appearance;
using CalvoVia.Controls.LanravanObjects;
using ProtoBuf;

namespace CalvoVia.Controls.Tacho
{
    [ProtoContract]
    public class TachoBaseObj : LanravanObjBaseObj
    {
        public TachoBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {

            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, EObjectType.Tacho);
            
        }

        /// <summary>
        /// The parameterless form skips Construct and leaves TachoDef null.
        /// </summary>
        public TachoBaseObj()
        {
        }

        [ProtoMember(1)]
        public PresTachoDef TachoDef { get; set; }


    }
}
