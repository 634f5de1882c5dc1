/*
 * Checks how UriHelperViewModel splits a chosen URL into a protocol index, server, port and path
 * postfix, and how ResolvedUrl is rebuilt from those fields. Every test starts from Init; with a
 * list given, the combo shows and a URL is selected, and the defaults of localhost and port 8888
 * are applied afterwards. The selected-URL command then overwrites these fields.
 */
using BelveRio.ViewModels;
using Xunit;

namespace Program.Tests.BelveRio
{
    public class UriHelperViewModelTests
    {
        [Fact]
        public void SelectedUrlFillsProtocolServerPortAndPostfix()
        {
            var vm = new UriHelperViewModel();
            vm.Init(new List<string> { "http://a:1/x", "https://srv:9000/svc/path" });

            // Init selects the second of the two URLs here, but does not parse it into the fields.
            Assert.Equal("https://srv:9000/svc/path", vm.SelectedUrl);
            // Init sets the defaults after the selection.
            Assert.Equal("localhost", vm.TxServerText);
            Assert.Equal(8888u, vm.TbxPortValue);

            vm.SelectedUrlChangedCommand.Execute("https://srv:9000/svc/path");
            // Index 1 is https and index 0 is http in the protocol list, as this and the later
            // assert show.
            Assert.Equal(1, vm.CbProtCollectionSelectedIndex);
            Assert.Equal("srv", vm.TxServerText);
            Assert.Equal(9000u, vm.TbxPortValue);
            Assert.Equal("svc/path", vm.TxPostFixText);

            // This URL has no port, so the port checkbox and its field are turned off; the server
            // and postfix still follow the URL.
            vm.SelectedUrlChangedCommand.Execute("http://host/service");
            Assert.Equal(0, vm.CbProtCollectionSelectedIndex);
            Assert.Equal("host", vm.TxServerText);
            Assert.Equal("service", vm.TxPostFixText);
            Assert.False(vm.CbPortIsChecked);
            Assert.False(vm.TbxPortIsEnabled);
        }

        [Fact]
        public void SelectedUrlWithoutPortKeepsTheWholeServicePath()
        {
            var vm = new UriHelperViewModel();
            vm.Init(null);

            // Without a port, everything after the host, both path segments included, becomes the
            // postfix.
            vm.SelectedUrlChangedCommand.Execute("http://host/TalveTroWCF/TalveTroWCFService");
            Assert.Equal("host", vm.TxServerText);
            Assert.Equal("TalveTroWCF/TalveTroWCFService", vm.TxPostFixText);
        }

        [Fact]
        public void SelectedUrlWithoutPortAndPathClearsThePostfix()
        {
            var vm = new UriHelperViewModel();
            vm.Init(null);

            vm.SelectedUrlChangedCommand.Execute("http://host");
            Assert.Equal("host", vm.TxServerText);
            Assert.Equal("", vm.TxPostFixText);
        }

        [Fact]
        public void SelectedUrlWithPortAndNoPathTakesThePort()
        {
            var vm = new UriHelperViewModel();
            vm.Init(null);

            vm.SelectedUrlChangedCommand.Execute("http://host");
            // The first URL had no port and unchecked the port; this one has a port, so the port
            // is checked again and takes 9000.
            vm.SelectedUrlChangedCommand.Execute("https://srv:9000");
            Assert.Equal("srv", vm.TxServerText);
            Assert.Equal(9000u, vm.TbxPortValue);
            Assert.True(vm.CbPortIsChecked);
            Assert.Equal("", vm.TxPostFixText);
        }

        [Fact]
        public void ResolvedUrlNeedsAProtocolAndFallsBackToLocalhost()
        {
            var vm = new UriHelperViewModel();
            vm.Init(null);
            Assert.False(vm.IsCbUrlsCollectionVisible);
            // With no protocol chosen, the resolved URL stays empty.
            Assert.Equal("", vm.ResolvedUrl);

            vm.CbProtCollectionSelectedItem = "HTTPS";
            vm.TxServerText = "  ";
            // A blank server falls back to localhost, and the default port and service path are
            // filled in; the result comes back upper-cased.
            Assert.Equal("HTTPS://LOCALHOST:8888/TalveTroWCF/TalveTroWCFService", vm.ResolvedUrl);

            vm.CbPortUncheckedCommand.Execute(null);
            vm.CbPortIsChecked = false;
            vm.TxPostFixText = "";
            Assert.False(vm.TbxPortIsEnabled);
            // Unchecking the port and clearing the postfix leave only the protocol and the host.
            Assert.Equal("HTTPS://LOCALHOST", vm.ResolvedUrl);
        }
    }
}
