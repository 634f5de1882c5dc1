using Unity;

namespace BelveRio.Helpers
{
    /// <summary>
    /// The application's DI container for classes of this assembly that are created without
    /// injection. The program's container manager sets it once at start-up.
    /// </summary>
    public static class CoreStaticInstances
    {
        public static IUnityContainer Container { get; private set; }

        public static void SetContainer(IUnityContainer container)
        {
            Container = container;
        }
    }
}
