using BelveRio.MVVM;
using System;
using VelnoNia;
using System.Linq;
using VelnoNia.PresInterfaces;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner
{
    /// <summary>
    /// Knowledge Base sidebar view model.
    /// </summary>
    public class DashboardStatisticsTabViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string Username { get; private set; }

        /// <summary>
        /// Gets the user group.
        /// </summary>
        /// <value>
        /// The user group.
        /// </value>
        public string UserGroup { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DashboardStatisticsTabViewModel"/> class.
        /// </summary>
        /// <param name="starSettings">The star settings.</param>
        public DashboardStatisticsTabViewModel(IStarSettings starSettings, IStarMainPage starMainPage)
        {
            Username = starSettings.Name;

            // UserGroup stays null when the project is missing or has no GroupID.
            if(starMainPage.PresProject != null && !string.IsNullOrEmpty(starMainPage.PresProject.GroupID))
            {
                string projectGroupID = starMainPage.PresProject.GroupID;
                string groupName = "No access!";
                // Without metadata or user groups, the text "No access!" is shown next to the id.
                if (starMainPage.MetaData != null && starMainPage.MetaData.UserGroups != null && starMainPage.MetaData.UserGroups.Count > 0)
                {
                    // The first group whose ID equals the project's GroupID supplies the caption,
                    // for example "G7 (Sales)".
                    string groupFoundName = starMainPage.MetaData.UserGroups.Where(x => object.Equals(x.ID, projectGroupID)).Select(x => x.Caption).FirstOrDefault();
                    if (groupFoundName is not null)
                    {
                        groupName = groupFoundName;
                    }
                }
                UserGroup = $"{projectGroupID} ({groupName})";
            }
        }
    }
}
