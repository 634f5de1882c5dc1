/*
 * Contract with a single parameterless Init for settings views to implement.
 */
namespace BelveRio.CommonControls
{
    public interface IInitializableSettingsView
    {
        void Init();
    }
}
