using System;

using CalvoVia.AllPower;
using CalvoVia.Appearance;

using ProtoBuf;
using CalvoVia.Controls.Table;
using System.Xml.Serialization;
using System.Xml.Schema;
using CalvoVia.Controls.LanravanObjects;

namespace CalvoVia.Controls.Table
{
    /// <summary>
    /// Tags on this class are numbered separately from the tags of LanravanObjBaseObj. Any
    /// protobuf-net inheritance mapping for it lies in the base type.
    /// </summary>
    [ProtoContract]
    public class TableBaseObj : LanravanObjBaseObj
    {
        /// <summary>
        /// The object type is always Table, whatever the caller passes.
        /// </summary>
        public TableBaseObj(String nameIn, String uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            this.Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, PresBaseObj.EObjectType.Table);
        }
        /// <summary>
        /// protobuf-net needs this parameterless constructor when it deserializes.
        /// </summary>
        public TableBaseObj()
        {
        }
        [ProtoMember(1)]
        public PresTableDef TableDef { get; set; }
    }


}
