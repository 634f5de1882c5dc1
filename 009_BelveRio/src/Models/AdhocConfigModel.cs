/*
 * A plain settings container: every member is a public auto-property with no initializer or logic,
 * grouped into flags, counts, advanced-tab layout values and other settings.
 */
using System.Collections.Generic;

namespace BelveRio.Models;

/// <summary>
/// Basic Tab settings
/// </summary> 
public class AdhocConfigModel
{
    #region Boolean

    public bool LogIntoBar { get; set; }

    /// <summary>
    /// There is no initializer, so this list is null until something assigns it, like the other
    /// reference-type settings here.
    /// </summary>
    public List<string> OpenDocs { get; set; }

    public bool ReOpenDocs { get; set; }

    public bool ShowInfoLog { get; set; }

    public bool ShowTrafficLog { get; set; }

    #endregion 

    #region Int

    public int MaxRowsInfoLog { get; set; }

    public int MaxDocs { get; set; }

    #endregion

    #region Advanced Tab settings

    public bool DoOpenToolbox { get; set; }

    public string ExcelPath { get; set; }

    /// <summary>
    /// Because this is nullable, an unset value is distinct from every ThemesOrder member.
    /// </summary>
    public ThemesOrder? ThemesOrder { get; set; }

    public int Width { get; set; }

    public int DockState { get; set; }

    public int DockSide { get; set; }

    public bool PresentationViewTopBarMinimized { get; set; }

    public int SlicerHeight { get; set; }

    public bool ShowScriptErrors { get; set; }

    public bool ShowWarnings { get; set; }

    public bool ShowErrors { get; set; }

    #endregion 
    #region Other settings

    public List<string> ElementSettings { get; set; }

    public bool UseElementPreSettingsOnOpeningDocument { get; set; }

    public string ListSeparator { get; set; }

    public byte[] UserImage { get; set; }

    #endregion
}
