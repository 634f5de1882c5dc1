using CalvoVia.MetaInfos;
using System;

namespace BelveRio.CommonControls
{
    /// <summary>
    /// Home view page of the configurator.
    /// </summary>
    public interface IConfiguratorHomeview : ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {
    }
}
