/*
 * Exposes a settable height and width as nullable integers.
 */
namespace BelveRio.Infrastructure
{
    public interface ISize
    {
        int? Height { get; set; }

        int? Width { get; set; }
    }
}
