using CalvoVia.MetaInfos;
using System;

namespace BelveRio.CommonControls
{
    /// <summary>
    /// Fonts page of the configurator.
    /// </summary>
    public interface IConfiguratorFonts : ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {
    }
}
