/*
 * Graph element of a presentation, stored by protobuf-net as subtype 803 of LanravanObjBaseObj and
 * built with object type Graphic; GraphDef holds its PresGraphDef.
 */
using CalvoVia.Controls.LanravanObjects;
using ProtoBuf;

namespace CalvoVia.Controls.Graph
{
	[ProtoContract]
	public  class GraphBaseObj : LanravanObjBaseObj
	{

		public GraphBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
		{
			Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn,EObjectType.Graphic);
		}

		public GraphBaseObj()
		{
		}


        [ProtoMember(1)]
        public PresGraphDef GraphDef { get; set; }

    }
}
