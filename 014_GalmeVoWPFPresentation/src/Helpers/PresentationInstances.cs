/*
 * Holds the process-wide Unity container for the presentation layer and registers this layer's
 * factories, controls and services in it. Only the first SetContainer call takes effect: it stores
 * the container and registers the mappings. Any later call is ignored, even one that passes a
 * different container. Factories and helpers here resolve from Container, so they depend on that
 * first call.
 */
namespace GalmeVo.WPF.Presentation.Helpers;

using GalmeVo.WPF.Presentation.Factories;
using GalmeVo.WPF.Presentation.Server;
using VelnoNia;
using VelnoNia.Factories;
using VelnoNia.Helpers;
using VelnoNia.PresInterfaces;
using Unity;

public class PresentationInstances
{
    private static IUnityContainer _container;

    public static IUnityContainer Container
    {
        get { return _container; }

        private set { _container = value; }
    }

    // Unity-Container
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
        // RegisterType without a lifetime manager makes Unity build a new instance of the mapped
        // type on every resolve.
        container.RegisterType<IStarNavigationUtilitiesWrapper, StarNavigationUtilitiesWrapper>();

        container.RegisterType<ITableObjFactory, TableObjFactory>();
        container.RegisterType<IMapObjFactory, MapObjFactory>();
        container.RegisterType<ITachoObjFactory, TachoObjFactory>();
        container.RegisterType<IGraphObjFactory, GraphObjFactory>();
        container.RegisterType<IStarObjFactory, StarObjFactory>();

        container.RegisterType<IControlsVisualPrinter, Print.ControlsVisualPrinter>();
        container.RegisterType<IGraphObj, NativeControls.GraphObj>();
        container.RegisterType<ITableObj, NativeControls.TableObj>();
        container.RegisterType<IMapObj, NativeControls.MapObj>();
        container.RegisterType<ITachoObj, NativeControls.TachoObj>();
        container.RegisterType<IMultiObj, Controls.MultiObj>();
        container.RegisterType<IWcfServerFunctions, WcfServerFunctions>();
        container.RegisterType<ISuperDataset, MainPage.SuperDataset>();
        container.RegisterType<IDataSetFromAllPower, DataSetFromAllPower>();
    }
}
