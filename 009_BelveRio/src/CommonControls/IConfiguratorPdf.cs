using CalvoVia.MetaInfos;
using System;

namespace BelveRio.CommonControls
{
    /// <summary>
    /// PDF page of the configurator.
    /// </summary>
    public interface IConfiguratorPdf : ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {
    }
}
