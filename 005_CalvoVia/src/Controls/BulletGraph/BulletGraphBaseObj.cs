/*
 * Describes a bullet graph control as a protobuf-net contract, holding its value ranges, caption,
 * table parent name, orientation, scale direction and presentation definition. The named
 * constructor hands name, uid, text, position, size and the BulletGraph object type to the base
 * Construct. The parameterless one is used for deserialization.
 */
using CalvoVia.Appearance;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.Controls.Tacho;

using ProtoBuf;

namespace CalvoVia.Controls.BulletGraph
{
    [ProtoContract]
    public class BulletGraphBaseObj : LanravanObjBaseObj
    {
        public BulletGraphBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, EObjectType.BulletGraph);
        }

        public BulletGraphBaseObj()
        {
            // When the stream has no tag 1, deserialization keeps this instance, so Ranges is not
            // null after a read.
            Ranges = new Ranges();
        }

        #region BaseData
        [ProtoMember(1)]
        public Ranges Ranges { get; set; }
        #endregion
        #region Caption

        [ProtoMember(2)]
        public string Caption { get; set; }
        #endregion
        #region TableParentName

        [ProtoMember(5)]
        public string TableParentName { get; set; }
        #endregion
        #region Vertical

        [ProtoMember(6)]
        public bool Vertical { get; set; }
        #endregion
        #region InvertedScale

        [ProtoMember(7)]
        public bool InvertedScale { get; set; }
        #endregion
        #region BulletGraphDef

        [ProtoMember(8)]
        public PresBulletGraphDef BulletGraphDef { get; set; }
        #endregion
    }
}
