/*
 * Adds to IDialogServiceBasic an information dialog that returns no result, with defaults for
 * button text and title, a 500 by 300 size and an option to ignore centre alignment.
 */
using System.Threading.Tasks;

namespace BelveRio.Infrastructure
{
    public interface IDialogService : IDialogServiceBasic
    {
        Task ShowInfoDialogAsync(string msg,
                                string okButton = "OK", string defaultTitle = "LANRAVAN.starlight+",
                                double width = 500, double height = 300,
                                bool pmIgnoreCenterAlign = false);
    }
}
