/*
 * Checks that remote desktop is detected from the SESSIONNAME variable: an RDP-Tcp session name
 * counts, while Console or an unset variable does not.
 */
using GalmeVo.WPF.StaticHelpers;
using Xunit;

namespace Program.Tests.GalmeVoWPFStaticHelpers
{
    public class NetworkHelpersTests
    {
        [Fact]
        public void OnlyAnRdpTcpSessionCountsAsRemoteDesktop()
        {
            var session = Environment.GetEnvironmentVariable("SESSIONNAME");
            try
            {
                Environment.SetEnvironmentVariable("SESSIONNAME", "RDP-Tcp#3");
                Assert.True(NetworkHelpers.IsRunningUnderRDP());
                Environment.SetEnvironmentVariable("SESSIONNAME", "Console");
                Assert.False(NetworkHelpers.IsRunningUnderRDP());
                Environment.SetEnvironmentVariable("SESSIONNAME", null);
                Assert.False(NetworkHelpers.IsRunningUnderRDP());
            }
            finally
            {
                // The variable belongs to the whole process, so it is restored to its earlier
                // value, or removed if it was unset before.
                Environment.SetEnvironmentVariable("SESSIONNAME", session);
            }
        }
    }
}
