/*
 * Describes a Gantt control as a protobuf-net contract holding its Gantt definition and a table
 * parent name. The named constructor passes position, size and the Gantt object type to the base
 * Construct.
 */
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.Appearance;

using ProtoBuf;

namespace CalvoVia.Controls.Gantt
{
    [ProtoContract]
    public class GanttBaseObj : LanravanObjBaseObj
    {
        public GanttBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, EObjectType.Gantt);
        }

        public GanttBaseObj()
        {

        }

        #region BaseData

        [ProtoMember(1)]
        public PresGanttDef GanttDef { get; set; }
        #endregion
        #region TableParentName

        [ProtoMember(5)]
        public string TableParentName { get; set; }

        #endregion
    }
}
