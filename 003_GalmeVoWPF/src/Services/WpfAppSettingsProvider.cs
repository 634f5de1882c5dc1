/*
 * Passes AutologinAllowed straight through to the static App.AutologinAllowed, so every instance
 * reads and writes one shared flag.
 */
using BelveRio.Infrastructure;

namespace GalmeVo.WPF.Services
{
  public class WpfAppSettingsProvider : IAppSettingsProvider, IAppSettingsProviderBasic
  {
    /// <summary>
    /// Allow auto login
    /// </summary>
    public bool AutologinAllowed
    {
      get { return App.AutologinAllowed; }
      set { App.AutologinAllowed = value; }
    }

    public WpfAppSettingsProvider()
    {
    }
  }
}
