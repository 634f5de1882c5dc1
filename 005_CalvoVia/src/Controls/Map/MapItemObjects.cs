/*
 * Protobuf-net wrapper for a list of map items, created empty so that Objects starts non-null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace CalvoVia.Controls.Map
{
	[ProtoContract]
	public class MapItemObjects
	{
		public MapItemObjects()
		{
			Objects = new List<MapItemObject>();
		}

		[ProtoMember(1)]
		public List<MapItemObject> Objects { get; set; }
	}
}
