/*
 * Declares printing a page visual, optionally forced to landscape, and printing a table view.
 */
using System.Threading.Tasks;
using VelnoNia.CtrlInterfaces;

namespace VelnoNia.PresInterfaces
{
	public interface IControlsVisualPrinter
	{
		Task PrintPageVisual(object frameworkElement, bool forceLandscape);

		void PrintLanravanTable(ITableViewControl tableView);
	}
}
