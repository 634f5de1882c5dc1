/*
 * Read-only record of one error: when it occurred, its message, and optional details that default
 * to an empty string.
 */
using System;

namespace PrinoVia.Models
{
	public class ErrorLogItem
	{
		public DateTime Occurrence { get; }

		public string Message { get; }

		public string Details { get; }

		public ErrorLogItem(DateTime pmOccurrence, string pmMessage, string pmDetails = "")
		{
			Occurrence = pmOccurrence;
			Message = pmMessage;
			Details = pmDetails;
		}
	}
}
