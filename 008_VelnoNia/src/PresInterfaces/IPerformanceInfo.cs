/*
 * Holds integer performance counters for data volume, cells, threads and load on demand, plus the
 * current action text and last exception.
 */
namespace VelnoNia.PresInterfaces
{
    public interface IPerformanceInfo
    {
        int DataVolume { get; set; }
        int DataCells { get; set; }
        int TextCells { get; set; }
        int Threads { get; set; }
        int LoadOnDemand { get; set; }
        string ActionText { get; set; }
        string LastException { get; set; }
    }
}
