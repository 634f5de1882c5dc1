/*
 * Declares a view model that adds nothing to ViewModelBase and holds no state.
 */
using CalvoVia.MetaInfos;
using System.Windows;
using BelveRio.MVVM;
using VelnoNia;

namespace BelveRio.ViewModels
{
    public class CheckedListBoxViewModel : ViewModelBase
    {
    }
}
