/*
 * Enumerates three languages, with English as zero and so the default value.
 */
namespace BelveRio.Helpers
{
    public enum Languages
    {
        English,
        German,
        French
    }
}
