using CalvoVia.MetaInfos;
using System;

namespace BelveRio.CommonControls
{
    /// <summary>
    /// Static export page of the configurator.
    /// </summary>
    public interface IConfiguratorXylonaExportStatic : ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {
    }
}
