/*
 * Contract for a view that asynchronously initializes from a given view control and reports
 * success.
 */
using VelnoNia.CtrlInterfaces;
using System.Threading.Tasks;

namespace BelveRio.CommonControls
{
    public interface IAdhocView
    {
        Task<bool> InitWithGivenItem(IViewControl viewControl);
    }
}
