/*
 * Represents a checked list box as an items-based object, tagged CheckedListbox when it is built
 * with a position and size.
 */
using ProtoBuf;
using CalvoVia;
using CalvoVia.Appearance;
using CalvoVia.Controls.ItemObjects;
using CalvoVia.Controls.LanravanObjects;
using System.Collections.Generic;


namespace  CalvoVia.Controls
{
    [ProtoContract]
    public class CheckedListBoxBaseObj : ItemsBasisObj
    {

        public CheckedListBoxBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, PresBaseObj.EObjectType.CheckedListbox);
        }

        public CheckedListBoxBaseObj()
        {
        }

        /// <summary>
        /// Tag has no ProtoMember, so it is left out of serialization and is lost on a round trip.
        /// </summary>
        public object Tag { get; set; }

        public List<object> GetCheckedItems()
        {
            return new List<object> ();
        }
    }
}
