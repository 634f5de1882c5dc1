/*
 * Contract for a control initialized with all projects and the current one that then reports the
 * source project, the original and new page names and an override flag.
 */
using VelnoNia;
using CalvoVia.Project;
using System.Collections.Generic;

namespace BelveRio.CommonControls
{
    public interface IImportDashboardPage
    {
        void Init(IStarMainPage starMainPage, List<PresProject> allPresProjects, PresProject actPresProject);
        bool IsAllowedName();
        string GetNewPageName();
        string GetOriginalPageName();
        PresProject GetSourceProject();
        bool GetOverrideFlag();
        bool GetData(bool showMessagesIn);
    }
}
