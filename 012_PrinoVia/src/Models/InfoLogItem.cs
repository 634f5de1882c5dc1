/*
 * Holds one informational log line, exposed read-only through IInfoLogItem. It pairs the message
 * with a time-of-day stamp taken from the local clock when the item is constructed.
 */
using System;
using VelnoNia;
namespace PrinoVia.Models
{
	public class InfoLogItem : IInfoLogItem
	{
		private readonly string rtLogStamp;
		private readonly string rtLogMessage;

		public string Time
		{
			get { return rtLogStamp; }
		}

		public string Message
		{
			get { return rtLogMessage; }
		}

		public InfoLogItem(string pmLogMessage)
		{
			DateTime dateTime = DateTime.Now;
			// Example: 9:05:03.042 becomes "09:05:03:042" with a 24-hour clock. No date is kept,
			// so items logged on different days can carry the same stamp.
			rtLogStamp = string.Format("{0}:{1}:{2}:{3}", dateTime.Hour.ToString("D2"), dateTime.Minute.ToString("D2"), dateTime.Second.ToString("D2"), dateTime.Millisecond.ToString("D3"));
			rtLogMessage = pmLogMessage;
		}
	}
}
