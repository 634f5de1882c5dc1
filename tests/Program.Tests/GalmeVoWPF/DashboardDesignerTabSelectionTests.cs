/*
 * Checks that TabSelectionViewModel guards each tab's selected flag with an IIsEnabled source.
 * Setting a flag to true throws InvalidOperationException when the source is disabled or was never
 * assigned, and the stored value stays unchanged. Setting it to false always succeeds. The Enabled
 * class is a mutable IIsEnabled, so the test can flip it between steps and the same view model
 * sees the change without being rebuilt.
 */
using System;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using GalmeVo.WPF.ViewModels.DashboardDesigner.Interfaces;
using Xunit;

namespace Program.Tests.GalmeVoWPF
{
    public class DashboardDesignerTabSelectionTests
    {
        private sealed class Enabled : IIsEnabled
        {
            public bool IsEnabled { get; set; }
        }

        [Fact]
        public void ADisabledTabRefusesSelectionButCanAlwaysBeDeselected()
        {
            var pagesEnabled = new Enabled { IsEnabled = true };
            var tabs = new TabSelectionViewModel { PagesTabEnabled = pagesEnabled };

            tabs.IsPagesTabSelected = true;
            Assert.True(tabs.IsPagesTabSelected);

            // Disabled now: selecting again is refused and the stored value stays; deselecting works.
            pagesEnabled.IsEnabled = false;
            // The refusal is an exception, not a silent no-op, so callers that bind to these flags
            // must expect the throw.
            Assert.Throws<InvalidOperationException>(() => tabs.IsPagesTabSelected = true);
            tabs.IsPagesTabSelected = false;
            Assert.False(tabs.IsPagesTabSelected);

            // A tab without an enabled source counts as disabled.
            Assert.Throws<InvalidOperationException>(() => tabs.IsProjectTabSelected = true);
            Assert.False(tabs.IsProjectTabSelected);
        }
    }
}
