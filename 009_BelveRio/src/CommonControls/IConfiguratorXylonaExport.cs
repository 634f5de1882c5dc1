using CalvoVia.MetaInfos;
using System;

namespace BelveRio.CommonControls
{
    /// <summary>
    /// Export page of the configurator.
    /// </summary>
    public interface IConfiguratorXylonaExport : ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {
    }
}
