/*
 * Marks a dialog whose title can be read and set.
 */
namespace BelveRio.Infrastructure
{
    public interface IDialog
    {
        string Title { get; set; }
    }
}
