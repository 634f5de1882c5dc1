/*
 * Declares two view models that add no members to their base classes.
 */
using BelveRio.MVVM;

namespace BelveRio.ViewModels
{
    public class ShellViewModel : ViewModelBase { 
    }

    public class StatisticsViewModel : ViewsBase.ContentViewViewModel
    {
    } 
}
