/*
 * Exposes an optional minimum height and width as nullable integers.
 */
namespace BelveRio.Infrastructure
{
    public interface IMinSize
    {
        int? MinHeight { get; }

        int? MinWidth { get; }
    }
}
