/*
 * Exposes view models for XAML bindings by resolving each one from the shared Unity container
 * whenever a property is read. The container is captured when the locator is built, so
 * WpfContainerManager.Container must be set up before the locator is created, for example as an
 * application resource. Whether two bindings get the same instance or separate ones depends only
 * on how each type is registered in that container.
 */
using GalmeVo.WPF.ViewModels;
using BelveRio.Config.ViewModels;
using BelveRio.ViewModels;
using Unity;

namespace GalmeVo.WPF.Wiring
{
    /// <summary>
    /// This Locator class can be used in foreign projects
    /// just to push the correct objects in the correct context.
    /// <remarks>
    /// Add to app.xaml: 
    /// xmlns:wpfViewModelLocator="clr-namespace:GalmeVo.WPF.Wiring;assembly=BrataTia"
    /// 
    /// Then add:
    /// <Application.Resources>
    ///    <wpfViewModelLocator:WpfViewModelLocator/>
    /// </Application.Resources>
    /// </remarks>
    /// </summary>
    public class WpfViewModelLocator
    {
        /// <summary>
        /// Captured once at construction; the locator never re-reads the static container.
        /// </summary>
        private readonly IUnityContainer _container;

        public WpfViewModelLocator()
        {
            _container = WpfContainerManager.Container;
        }

        /// <summary>
        /// Each getter calls Resolve on every read, with no caching in the locator, so resolution
        /// failures surface when a binding first reads the property.
        /// </summary>
        public LoginWindowViewModel LoginWindowViewModel => _container.Resolve<LoginWindowViewModel>();

        public UriHelperViewModel UriHelperViewModel => _container.Resolve<UriHelperViewModel>();

        public HomeWindowViewModel HomeWindowViewModel => _container.Resolve<HomeWindowViewModel>();

        public HomeViewModel HomeViewModel => _container.Resolve<HomeViewModel>();

        public CommonModels.AdHocStatusBarViewModel AdHocStatusBarViewModel => _container.Resolve<CommonModels.AdHocStatusBarViewModel>();

        public LogViewerViewModel LogViewerViewModel => _container.Resolve<LogViewerViewModel>();

        public ConfiguratorGeneralViewModel ConfiguratorGeneralViewModel => _container.Resolve<ConfiguratorGeneralViewModel>();

        public ConfiguratorLoginViewModel ConfiguratorLoginViewModel => _container.Resolve<ConfiguratorLoginViewModel>();

        public ConfiguratorMailViewModel ConfiguratorMailViewModel => _container.Resolve<ConfiguratorMailViewModel>();

        /// <summary>
        /// The property is named ConfiguratorViewModel but resolves the master-detail view model,
        /// so XAML must bind to this name.
        /// </summary>
        public ConfiguratorControlMasterDetailViewModel ConfiguratorViewModel => _container.Resolve<ConfiguratorControlMasterDetailViewModel>();

        public ConfiguratorAdhocViewModel ConfiguratorAdhocViewModel => _container.Resolve<ConfiguratorAdhocViewModel>();

        public PresentationViewModel PresentationViewModel => _container.Resolve<PresentationViewModel>();

        public PdfViewerControlViewModel PdfViewerControlViewModel => _container.Resolve<PdfViewerControlViewModel>();

        public UltimateDesignerViewModel UltimateDesignerViewModel => _container.Resolve<UltimateDesignerViewModel>();

        public ConfiguratorExternalConnectionsViewModel ConfiguratorExternalConnectionsViewModel => _container.Resolve<ConfiguratorExternalConnectionsViewModel>();
        
    }
}
