/*
 * Exposes the user groups from a main page's metadata for binding, plus a flag for showing all
 * groups; ItemsSource is null when no page was given.
 */
using BelveRio.MVVM;
using CalvoVia.MetaInfos;
using System.Collections.Generic;

namespace GalmeVo.WPF.CommonControls.Models
{
    public class CreateNewProjectOrPageViewModel : ViewModelBase
    {
        private VelnoNia.IStarMainPage starMainPage;
        private bool allGroupsVisible;

        public CreateNewProjectOrPageViewModel(VelnoNia.IStarMainPage starMainPageIn)
        {
            starMainPage = starMainPageIn;
        }

        public bool AllGroupsVisible
        {
            get { return allGroupsVisible; }
            set { this.Set(ref allGroupsVisible, value); }
        }


        public List<UserGroup> ItemsSource
        {
            // Read through on every get, so it always reflects the page's current list.
            get { return starMainPage?.MetaData.UserGroups; }
        }
    }
}
