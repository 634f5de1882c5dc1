/*
 * Steps through a list of favourite pages and shows each one on the main page without animation.
 * The VM property lazily takes a FavoritesViewModel from DataContext on first access, then fills
 * the list box, selects its first item and stores the main page reference. The back button,
 * forward button and list selection share favoriteindex. Each of them splits the chosen item
 * string at ':', looks up the page by the trimmed first part and displays it. Navigation is
 * skipped while the main page reports it is busy.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GalmeVo.WPF.Localization;
using BelveRio.ViewModels;
using VelnoNia;
using VelnoNia.CtrlInterfaces;

namespace GalmeVo.WPF.Controls
{
    public partial class Favorites : UserControl, IFavorites
    {

        /// <summary>
        /// Current position in the list box; it starts at 0 and is kept in bounds by the handlers
        /// below.
        /// </summary>
        private int favoriteindex;

        private void Favorites_OnLoaded(object sender, RoutedEventArgs e)
        {
            // VM reads the inherited DataContext before this assignment, so the first access wires
            // up the list from it.
            this.DataContext = this.VM;
        }

        public IStarMainPage silverproject1 { get; set; }

        private FavoritesViewModel _vm;

        public FavoritesViewModel VM
        {
            get
            {
                if (_vm == null)
                {
                    _vm = this.DataContext as FavoritesViewModel;
                    // Throws if DataContext is not a FavoritesViewModel, since _vm is then null.
                    silverproject1 = _vm.StarMainPage;
                    listBoxFavorites.ItemsSource = _vm.FavoritePages;
                    listBoxFavorites.SelectedIndex = 0;
                }

                return _vm;
            }
        }

        public Favorites()
        {
            this.InitializeComponent();
        }

        private void buttonFavoriteBack_Click(object sender, RoutedEventArgs e)
        {
            // back
           buttonFavoriteBack.IsEnabled = true;
           buttonFavoriteFore.IsEnabled = true;

           if (silverproject1.isBusy) return;

           if (listBoxFavorites.Items.Count == 1) return; // only one item in list, not changing, prohibiting weired animations..

           // Steps back but clamps at 0, so pressing back on the first item redisplays that same
           // page.
           if (favoriteindex >= 0 && favoriteindex < listBoxFavorites.Items.Count)
           {
               favoriteindex--;
               if (favoriteindex < 0)
               {
                   favoriteindex = 0;
               }

               listBoxFavorites.SelectedIndex = favoriteindex;
               // An item such as "Home : note" resolves to page name "Home"; a non-string item
               // would make this throw.
               string[] name = (listBoxFavorites.Items[favoriteindex] as string).Split(':');
               IStarPage page = VM.StarMainPage.GetPageFromNameNoLoad(name[0].TrimEnd());
               silverproject1.SetPageNoAnimation(page.PageName.Text);
           }
        }

        private void buttonFavoriteFore_Click(object sender, RoutedEventArgs e)
        {
            // forward
          buttonFavoriteBack.IsEnabled = true;
          buttonFavoriteFore.IsEnabled = true;

          if (silverproject1.isBusy) return;

          if (listBoxFavorites.Items.Count == 1) return; // only one item in list, not changing, prohibiting weired animations..

          // Advances only while a next item exists; with three items, index 2 stays put.
          if (favoriteindex >= 0 && favoriteindex < listBoxFavorites.Items.Count - 1)
          {
               favoriteindex++;

               listBoxFavorites.SelectedIndex = favoriteindex;
               string[] name = (listBoxFavorites.Items[favoriteindex] as string).Split(':');
               IStarPage page = VM.StarMainPage.GetPageFromNameNoLoad(name[0].TrimEnd());
               silverproject1.SetPageNoAnimation(page.PageName.Text);
          }
        }

        private void buttonFavoritesClose_Click(object sender, RoutedEventArgs e)
        {
            // close, cancel
            VM.Result = "cancel".GetLocalized();
        }

        private int counterForClickEvent = 0;

        private void listBoxFavorites_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection change is ignored, such as the one raised when VM selects index
            // 0, so loading the list does not switch pages.
            if (counterForClickEvent == 0)
            {
                counterForClickEvent++;
                return;
            }

            // A cleared selection reports -1 and is ignored.
            if (listBoxFavorites.SelectedIndex < 0) return;
            // Syncing the index lets back and forward continue from the clicked item.
            favoriteindex = listBoxFavorites.SelectedIndex;
            string[] name = (listBoxFavorites.Items[favoriteindex] as string).Split(':');
            IStarPage page = VM.StarMainPage.GetPageFromNameNoLoad(name[0].TrimEnd());
            silverproject1.SetPageNoAnimation(page.PageName.Text);
        }
    }
}
