/*
 * Exposes a read-only enabled state to whoever holds the implementer.
 */
namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Interfaces
{

    public interface IIsEnabled
    {
        bool IsEnabled { get; }
    }
}
