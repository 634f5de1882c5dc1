/*
 * Lists the caller kinds, numbered from 0 for LiveDemo to 13 for AppScript.
 */
namespace VelnoNia.PresInterfaces
{
    public enum EStarlightCaller
    {
        LiveDemo,
        LiveDemoCH,
        Reporting,
        SyreVoRuntime,
        AdHoc,
        Office,
        Graph,
        Table,
        Tacho,
        Map,
        TimeLine,
        MultiGraph,
        Script,
        AppScript
    }
}
