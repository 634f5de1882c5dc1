using CalvoVia.MetaInfos;
using System;

namespace BelveRio.CommonControls
{
    /// <summary>
    /// Export styles page of the configurator.
    /// </summary>
    public interface IConfiguratorXylonaStyles : ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {
    }
}
