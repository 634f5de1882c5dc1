/*
 * Contract for a naming control initialized from the main page, a header and an optional current
 * name and group id; it validates and returns the entered name.
 */
using VelnoNia;

namespace BelveRio.CommonControls
{
    public interface ICreateNewProjectOrPage
    {
        string ProjectName { get; set; }

        string ProjectGroupId { get; set; }

        void Init(IStarMainPage starMainPage, string header, string currentprojectname = "", string groupIdIn = null);

        bool IsAllowedName();

        string GetName();

        bool GetData(bool showMessagesIn);

        void SetProjectNameFocus();
    }
}
