/*
 * One history entry, identified only by a page name.
 */
namespace BelveRio.Models
{
	public class HistoryElement
	{
		public string PageName { get; set; }
	}	
}
