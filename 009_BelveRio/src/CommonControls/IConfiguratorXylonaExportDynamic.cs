using CalvoVia.MetaInfos;
using System;

namespace BelveRio.CommonControls
{
    /// <summary>
    /// Dynamic export page of the configurator.
    /// </summary>
    public interface IConfiguratorXylonaExportDynamic : ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {
    }
}
