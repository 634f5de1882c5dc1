using ProtoBuf;

namespace CalvoVia.Controls.LanravanObjects
{	
	[ProtoContract]
	public  class DiagramBaseObj : PresBaseObj
	{

		/// <summary>
		/// Tags the object as LanravanObject. The parameterless constructor leaves Construct
		/// uncalled for protobuf-net.
		/// </summary>
		public DiagramBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
		{
			Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn,EObjectType.LanravanObject);

		}

		public DiagramBaseObj()
		{
		}

	}
}
