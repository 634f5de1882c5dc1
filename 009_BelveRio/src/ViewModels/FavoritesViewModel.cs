/*
 * Holds a dialog's title, optional height and width, main-page reference, string result and
 * favorite page names as plain auto-properties, with no logic of its own.
 */
using BelveRio.MVVM;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using BelveRio.Commanding;
using BelveRio.Infrastructure;

namespace BelveRio.ViewModels
{
    public class FavoritesViewModel : ViewModelBase, IFavoritesViewModel, IDialog, ISize
    {
        public string Title { get; set; }

        public int? Height { get; set; }

        public int? Width { get; set; }

        public IStarMainPage StarMainPage { get; set; }

        public string Result { get; set; }

        public string[] FavoritePages { get; set; }
    }
}
