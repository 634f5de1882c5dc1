/*
 * Turns an ErrorLogItem into display text. The occurrence is formatted with the current culture's
 * general date-time pattern, and the message and details are joined by a newline.
 */
namespace PrinoVia.Models
{
	public class ErrorDisplayItem
	{
        public string Date { get; }

        public string Details { get; }

        public ErrorDisplayItem(ErrorLogItem pmErrorLogItem)
		{
			Date = pmErrorLogItem.Occurrence.ToString("G");
			Details = pmErrorLogItem.Message + "\n" + pmErrorLogItem.Details;
		}
	}
}
