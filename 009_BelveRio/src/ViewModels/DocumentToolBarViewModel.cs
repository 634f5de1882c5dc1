/*
 * A view model type with an empty body that inherits everything from ViewModelBase.
 */
using BelveRio.MVVM;
using BelveRio.Models;
using PrinoVia;
using BelveRio.ViewsBase;
using CalvoVia.MetaInfos;
using GalmeVo.WPF.Localization;

namespace BelveRio.ViewModels
{
    public class DocumentToolBarViewModel : ViewModelBase
    {

    }
}
