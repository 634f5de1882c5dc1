namespace VelnoNia
{
    // Summary:
    //     A log item playload type that provides information.
    public interface IInfoLogItem
    {
        string Time { get; }
        string Message { get; }
    }
}
