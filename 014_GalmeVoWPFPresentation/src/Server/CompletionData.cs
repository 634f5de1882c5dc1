/*
 * Bundles an optional ServerData value with a ManagedAutoResetEvent; the constructor creates the
 * event, so a new instance always has one.
 */
using CalvoVia.Project;
using CalvoVia.Server;

namespace GalmeVo.WPF.Presentation.Server
{
    public class CompletionData
    {
        public CalvoVia.Project.ServerData? ServerData { get; set; }
        public CalvoVia.Server.ManagedAutoResetEvent? ManagedAutoResetEvent { get; set; }

        public CompletionData()
        {
            ManagedAutoResetEvent = new ManagedAutoResetEvent();
        }
    }
}
