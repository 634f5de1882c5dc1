/*
 * Holds one Unity container for the whole process, plus a settable IsAdhoc flag.
 */
using CalvoVia.MetaInfos;
using Unity;

namespace PrinoVia.Helpers
{
    public static class WcfStaticInstances
    {
        private static IUnityContainer _container;
        public static bool IsAdhoc { get; set; }

        public static IUnityContainer Container
        {
            get => _container;
            private set => _container = value;
        }
        /// <summary>
        /// Only a call made while no container is stored takes effect; it stores the container and
        /// then runs the internal registration on it.
        /// </summary>
        public static void SetContainer(IUnityContainer container)
        {
            if (_container == null)
            {
                Container = container;
                RegisterInternalInstances(Container);
            }
        }
        private static void RegisterInternalInstances(IUnityContainer container)
        {
        }

    }
}
