/*
 * Holds the application's single Unity container and fills it with the view models, option panels
 * and view controls of this WPF layer. SetContainer must be called before Container is read; it
 * stores a container and registers the types only while the field is still unset, so later calls
 * are ignored. Most option panels and tree navigators are registered as per-container singletons,
 * while the sidebars, the themes panel and the view controls give a new instance on each resolve.
 */
using SolriNia.WPF.Document;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Map;
using SolriNia.WPF.Result;
using SolriNia.WPF.Table;
using SolriNia.WPF.Tacho;
using SolriNia.WPF.TachoOptions;
using SolriNia.WPF.TableOptions;
using SolriNia.WPF.TableSidebar;
using SolriNia.WPF.Theme;
using SolriNia.WPF.ViewModels;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using Unity;
using Unity.Lifetime;

namespace SolriNia.WPF.Helpers
{
    public class StaticInstances
    {
        private static IUnityContainer _container;
        public static IUnityContainer Container
        {
            get => _container;
            private set => _container = value;
        }

        /// <summary>
        /// Registration happens only inside the null check, so a container passed in a later call
        /// is neither stored nor populated.
        /// </summary>
        public static void SetContainer(IUnityContainer container)
        {
            if (_container==null)
            {
                Container = container;
                RegisterInternalInstances(Container);
            }
        }

        private static void RegisterInternalInstances(IUnityContainer container)
        {
            // ContainerControlledLifetimeManager makes the container return the same instance on
            // every resolve, so these view models and option pages keep their state across every
            // view that resolves them.
            container.RegisterType<FillDimensionTreeNavigatorViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<TachoTreeNavigatorViewModel>(new ContainerControlledLifetimeManager());

            container.RegisterType<TachoOptionsBackground>(new ContainerControlledLifetimeManager());
            container.RegisterType<TachoOptionsCombos>(new ContainerControlledLifetimeManager());
            container.RegisterType<TachoOptionsDefinition>(new ContainerControlledLifetimeManager());
            container.RegisterType<TachoOptionsFormats>(new ContainerControlledLifetimeManager());
            container.RegisterType<TachoOptionsTemplates>(new ContainerControlledLifetimeManager());
            container.RegisterType<TachoOptionsTitles>(new ContainerControlledLifetimeManager());

            // Registered without a lifetime manager, so Unity's default transient lifetime applies
            // and each resolve builds a new navigator, unlike the singleton tree navigators above.
            container.RegisterType<TableTreeNavigatorViewModel>();

            container.RegisterType<TableOptionsTitles>(new ContainerControlledLifetimeManager());
            container.RegisterType<TableOptionsRows>(new ContainerControlledLifetimeManager());
            container.RegisterType<TableOptionsCols>(new ContainerControlledLifetimeManager());
            container.RegisterType<TableOptionsCells>(new ContainerControlledLifetimeManager());
            container.RegisterType<TableOptionsTitles>(new ContainerControlledLifetimeManager());
            container.RegisterType<TableOptionsStyles>(new ContainerControlledLifetimeManager());
            container.RegisterType<TableOptionsInput>(new ContainerControlledLifetimeManager());
            container.RegisterType<TableOptionsAbc>(new ContainerControlledLifetimeManager());
            container.RegisterType<TableOptionsCombos>(new ContainerControlledLifetimeManager());
            container.RegisterType<TableOptionsComment>(new ContainerControlledLifetimeManager());
            container.RegisterType<TableOptionsTemplates>(new ContainerControlledLifetimeManager());
            container.RegisterType<TableOptionsOthers>(new ContainerControlledLifetimeManager());

            // Resolving the interface builds the mapped class, and TransientLifetimeManager makes
            // each resolve return a new control.
            container.RegisterType<ITableSidebarAnalysenControl, TableSidebarAnalysenControl>(new TransientLifetimeManager());
            container.RegisterType<ITableSidebarDataControl, TableSidebarDataControl>(new TransientLifetimeManager());

            container.RegisterType<IThemesPanel, ThemesPanel>(new TransientLifetimeManager());
            // These mappings also fall back to the default transient lifetime, so each view that
            // resolves, for example, ITableViewControl gets its own TableViewControl.
            container.RegisterType<IQueryHelper, QueryHelper>();
            container.RegisterType<IResultViewControl, ResultViewControl>();
            container.RegisterType<IDocumentViewControl, DocumentViewControl>();
            container.RegisterType<ITachoViewControl, TachoViewControl>();
            container.RegisterType<IMapViewControl, MapViewControl>();
            container.RegisterType<ITableViewControl, TableViewControl>();
            container.RegisterType<IGraphicViewControl, GraphicViewControl>();
        }
    }
}
