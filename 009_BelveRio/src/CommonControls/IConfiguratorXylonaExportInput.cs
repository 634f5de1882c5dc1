using CalvoVia.MetaInfos;
using System;

namespace BelveRio.CommonControls
{
    /// <summary>
    /// Export input page of the configurator.
    /// </summary>
    public interface IConfiguratorXylonaExportInput : ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {
    }
}
