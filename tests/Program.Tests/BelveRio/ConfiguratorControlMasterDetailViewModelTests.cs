/*
 * Checks that assigning a template to ConfiguratorControlMasterDetailViewModel raises change
 * notifications for its font and colour properties. The view model is built from a Unity container
 * whose only entry is a connector proxy that throws on every call, so selecting a template must
 * not reach the connector.
 */
using System.Reflection;
using BelveRio.ViewModels;
using CalvoVia.Appearance;
using Unity;
using VelnoNia;
using Xunit;

namespace Program.Tests.BelveRio
{
    public class ConfiguratorControlMasterDetailViewModelTests
    {
        public class NoConnector : DispatchProxy
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args) => throw new NotSupportedException(targetMethod.Name);
        }

        [Fact]
        public void SelectingATemplateRefreshesItsFontAndColours()
        {
            var container = new UnityContainer();
            container.RegisterInstance(DispatchProxy.Create<IWcfConnector, NoConnector>());
            var vm = new ConfiguratorControlMasterDetailViewModel(container);
            var changed = new List<string>();
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            vm.SelectedTemplate = new PresAppearance();

            // Subset allows other properties to change as well; only these four are required, and
            // repeated notifications collapse in the hash set.
            Assert.Subset(changed.ToHashSet(), new HashSet<string> { "FontSize", "FontName", "ForeColor", "BackColor" });
        }
    }
}
