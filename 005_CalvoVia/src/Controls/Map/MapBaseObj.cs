/*
 * Map element of a presentation, stored by protobuf-net as subtype 804 of LanravanObjBaseObj and
 * built with object type Map; MapDef holds its settings.
 */
using CalvoVia.Controls.LanravanObjects;
using ProtoBuf;

namespace CalvoVia.Controls.Map
{
	[ProtoContract]
	public  class MapBaseObj : LanravanObjBaseObj
	{

		public MapBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
		{
			Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, PresBaseObj.EObjectType.Map);
		}

		public MapBaseObj()
		{
		}


        [ProtoMember(1)]

        public PresMapDef MapDef { get; set; }


        
    }
}
