/*
 * View model with no members of its own beyond those inherited from ViewModelBase.
 */
using System.Windows;
using BelveRio.Helpers;
using BelveRio.MVVM;

namespace BelveRio.ViewModels
{
    public class AttributeControlViewModel : ViewModelBase
    {

    }
}
