namespace BelveRio.CommonControls
{
    /// <summary>
    /// The statistics view the navigation service shows.
    /// </summary>
    public interface IStatisticsView
    {
    }
}
