/*
 * Bundles a header, its content and a list of attached resource ids given as byte arrays. A null
 * list is replaced by an empty one, so AttachedResIds is never null after construction.
 */
using System.Collections.Generic;

namespace PrinoVia.Models
{
	public class LanravanMessage
	{
		public string Header { get; }

		public string Content { get; }

		public List<byte[]> AttachedResIds { get; }

		public int Count { get; private set; }

		public LanravanMessage(string pmHeader, string pmContent, List<byte[]> pmAttachedResIds)
		{
			Header = pmHeader;
			Content = pmContent;
			AttachedResIds = pmAttachedResIds;
			if (AttachedResIds is null)
			{
				AttachedResIds = new List<byte[]>();
			}

			// Count is read once here, so it does not follow later changes to the public
			// AttachedResIds list.
			Count = AttachedResIds.Count;
		}
	}
}
