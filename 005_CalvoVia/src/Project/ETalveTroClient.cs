/*
 * Client kinds numbered 0 to 19; Other is 6, in the middle of the list, and PrinoVia's explicit 18
 * follows StarlightPlus (17).
 */
namespace CalvoVia.Project
{
   public enum ETalveTroClient
    {
        Silverlight, WindowsPhone, iPad, iPhone, Android, Browser, Other , iPadNative, TalveTroManager, SyreVoClient, SyreVoManager, LanravanXylona,
        LanravanServerMonitor, SyreVoAgent, SyreVoReplication, LanravanOlapConfigurator, SyreVoPresentationClient, StarlightPlus,
        PrinoVia = 18,
        Publisher = 19
    }
}
