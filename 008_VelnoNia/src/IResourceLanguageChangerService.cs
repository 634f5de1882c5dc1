/*
 * Declares one call that switches resources to a named culture.
 */
namespace VelnoNia
{
    public interface IResourceLanguageChangerService
    {
        void ChangeResourceLanguage(string cultureName);
    }
}
