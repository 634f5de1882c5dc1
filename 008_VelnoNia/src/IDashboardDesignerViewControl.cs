/*
 * Declares a dashboard designer's mode and menu visibility, plus asynchronous check-out and
 * project saving, each of which yields a bool.
 */
using System.Threading.Tasks;
using VelnoNia.PresInterfaces;

namespace VelnoNia
{
    public interface IDashboardDesignerViewControl
    {
        EDesignerMode DashboardDesignerMode { get; set; }
        bool IsDashboardDesignerMenuVisible { get; set; }

        Task<bool> CheckOut();
        Task<bool> SaveProject(bool withCheckIn);
    }
}
