/*
 * Holds one process-wide Unity container for this library. The first call to SetContainer stores
 * that container and registers this library's dialog and option-control types in it. Later calls
 * change nothing.
 */
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.CommonControls.Controls.Common.AdHocRelational;
using GalmeVo.WPF.CommonControls.Controls.Subset.Queries;
using GalmeVo.WPF.CommonControls.Models;
using BelveRio.CommonControls;
using Unity;
using Unity.Lifetime;

namespace GalmeVo.WPF.CommonControls.Helpers
{
    public static class CommonControlsStaticInstances
    {
        private static IUnityContainer _container;

        public static IUnityContainer Container
        {
            get => _container;
            private set => _container = value;
        }

        public static void SetContainer(IUnityContainer container)
        {
            // Once a container is stored, later calls are ignored even if they pass a different
            // container, so registration runs only once. Passing null leaves the field null, so a
            // later call can still set a container.
            if (_container == null)
            {
                Container = container;
                RegisterInternalInstances(Container);
            }
        }

        private static void RegisterInternalInstances(IUnityContainer container)
        {
            // RegisterType without a lifetime manager uses Unity's transient default, so each
            // Resolve builds a new instance.
            container.RegisterType<VelnoNia.DIalogsInterfaces.IQueryDialog, QueryDialog>();

            container.RegisterType<CubeSelectDialogViewModel>();
            container.RegisterType<ICubeSelectDialog, CubeSelectDialog>();

            container.RegisterType<IPrivatePasswordControl, PrivatePassword>();

            container.RegisterType<OptionsControlRelDatasourceCsv>();
            container.RegisterType<OptionsControlRelDatasourceMsSql>();
            container.RegisterType<OptionsControlQueryEditor>();

            container.RegisterType<IAskCredentials, AskCredentials>();
        }
    }
}
