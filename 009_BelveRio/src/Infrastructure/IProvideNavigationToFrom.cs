/*
 * Receives a parameter object when navigated to and when navigated away from.
 */
namespace BelveRio.Infrastructure
{
    public interface IProvideNavigationToFrom
    {
        void OnNavigatedTo(object param);

        void OnNavigatedFrom(object param);
    }
}
