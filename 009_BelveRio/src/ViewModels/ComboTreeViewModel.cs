/*
 * A ViewModelBase subclass with an empty body, so it only carries inherited behaviour.
 */
using CalvoVia.MetaInfos;
using BelveRio.MVVM;

namespace BelveRio.ViewModels
{
    public class ComboTreeViewModel : ViewModelBase
    {

    }
}
