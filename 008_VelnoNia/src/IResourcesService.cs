/*
 * Declares localized text lookups: one by resource key and two GetTs overloads.
 */
namespace VelnoNia
{
    public interface IResourcesService
    {
        string GetLocalized(string res);
        string GetTs(string resTextIn, string textIn);

        string GetTs(string resTextIn, bool cutSpacesAndMoreIn);
    }
}
