using BelveRio;
using BelveRio.Infrastructure;
using VelnoNia.PresInterfaces;
using System.Threading;
using Unity;
using PrinoVia.Helpers;
using CalvoVia.Functions;

namespace GalmeVo.WPF.CommonModels.PresModels;

/// <summary>
/// Holds session, login and developer settings. Error and warning flags merge local values with the
/// ad hoc configuration, and user settings are written to an encrypted file.
/// </summary>
public class StarSettings : IStarSettings
{
    /// <summary>
    /// Captured from the UI culture of the thread that creates this object, not re-read later.
    /// </summary>
    private string culture = Thread.CurrentThread.CurrentUICulture.Name;
    private IUserSettings _userSettings;
    private IAdhocConfigService _adhocConfigService;
    private bool _developerOwnsProject;
    private EDesignerMode _designerMode;
    private bool showErrors;
    public bool showScriptErrors;
    private bool showWarnings;

    /// <summary>
    /// this settings ars used by menuitem
    /// </summary>
    public bool CalledFromDemo
    {
        get;
        set;
    }
    public EActualPageType ActualPageType
    {
        get;
        set;
    }

    public bool AdHocLogin
    {
        get;
        set;
    }

    public bool Admin
    {
        get;
        set;
    }

    public bool AdvancedDeveloper
    {
        get;
        set;
    }

    public bool AllowAdHoc
    {
        get;
        set;
    }

    public string Culture
    {
        get => culture;
        set => culture = value;
    }

    /// <summary>
    /// since version 2.4.2.5 solution only uses the method BeginDevelopPage to check if the project is owned
    /// or not
    /// </summary>
    public bool DeveloperCheckOutProject
    {
        get;
        set;
    }

    /// <summary>
    /// since version 2.4.2.5 it is up to the contorller to ask for Ownership
    /// </summary>
    public bool AskedDeveloperCheckOutProject
    {
        get;
        set;
    }

    /// <summary>
    /// Raises the event on every set, even when the value does not change.
    /// </summary>
    public bool DeveloperOwnsProject
    {
        get => _developerOwnsProject;
        set
        {
            _developerOwnsProject = value;
            DeveloperOwnsProjectChanged?.Invoke(this, value);
        }
    }

    /// <summary>
    /// this is only a culture for formatting the numbers
    /// in all other textes the language based on platform.Culture is used
    /// </summary>
    public string CultureForNumberDateFormat
    {
        get;
        set;
    }

    public bool Debug
    {
        get;
        set;
    }

    /// <summary>
    /// you will take over this only at the startpage of developer
    /// </summary>
    public EDesignerMode DesignerMode
    {
        // Raises the event only when the mode actually changes, so setting the same value again
        // stays silent.
        get => _designerMode;
        set
        {
            if (_designerMode != value)
            {
                _designerMode = value;
                DesignerModeChanged?.Invoke(this, value);
            }
        }
    }

    public bool Developer
    {
        get;
        set;
    }

    public string Doc
    {
        get;
        set;
    }

    public List<string> LoginLanguages
    {
        get;
        set;
    }

    public double MarginSizeForPrinting
    {
        get;
        set;
    }

    public string SyreVoUid
    {
        get;
        set;
    }

    public string Name
    {
        get;
        set;
    }

    public string Name2ndDB
    {
        get;
        set;
    }

    public bool NoCache
    {
        get;
        set;
    }

    public string Password
    {
        get;
        set;
    }

    public bool Restart
    {
        get;
        set;
    }

    public string Server
    {
        get;
        set;
    }

    public bool ShowErrors
    {
        // True if either the local flag or the ad hoc configuration asks for errors. The service
        // is resolved from the container on first use, and the configuration is read again on each
        // get.
        get 
        {
            if (_adhocConfigService == null)
            {
                _adhocConfigService = WcfStaticInstances.Container.Resolve<IAdhocConfigService>();
            }
            var cfgsetting = _adhocConfigService.Read(false, false);
            return showErrors || cfgsetting.ShowErrors;
        }
        set => showErrors = value;
    }

    /// <summary>
    /// Returns only the local flag, leaving out the configuration value that ShowErrors adds.
    /// </summary>
    public bool ShowOrigErrors
    {
        get => showErrors;
    }

    /// <summary>
    /// Raises the event only on a real change.
    /// </summary>
    public bool ShowScriptErrors
    {
        get => showScriptErrors;
        set
        {
            if (showScriptErrors != value)
            {
                showScriptErrors = value;
                ShowScriptErrorsChanged?.Invoke(this, showScriptErrors);
            }
        }
    }

    public bool ShowVBNotImplemented
    {
        get;
        set;
    }

    public bool ShowWarnings
    {
        // Works like ShowErrors: the local flag or the configuration value, read again on each
        // access.
        get
        {
            if (_adhocConfigService == null)
            {
                _adhocConfigService = WcfStaticInstances.Container.Resolve<IAdhocConfigService>();
            }
            var cfgsetting = _adhocConfigService.Read(false, false);
            return showWarnings || cfgsetting.ShowWarnings;
        }
        set => showWarnings = value;
    }
    /// <summary>
    /// Returns only the local warning flag, without the configuration value.
    /// </summary>
    public bool ShowOrigWarnings
    {
        get => showWarnings;
    }

    /// <summary>
    /// this property is used to transport the should by the application startup to the login process
    /// </summary>
    public EStarlightCaller StarlightCaller
    {
        get;
        set;
    }

    public bool HttpSecure
    {
        get;
        set;
    }

    public bool StartedOnce
    {
        get;
        set;
    }

    /// <summary>
    /// server and project are already included in startpage
    /// </summary>
    public string StartPage
    {
        get;
        set;
    }

    /// <summary>
    /// is not stored in ini file
    /// </summary>
    public bool DisAllowCache
    {
        get;
        set;
    }

    /// <summary>
    /// might be necessary if no Sso works
    /// is not stored in ini file
    /// </summary>
    public bool ForceSSO
    {
        get;
        set;
    }

    /// <summary>
    /// might be necessary if no Sso works
    /// is not stored in ini file
    /// </summary>
    public bool ForceSSO2
    {
        get;
        set;
    }

    public bool NoSSO
    {
        get;
        set;
    }

    /// <summary>
    /// stores the <see cref="UserSettings"/>. This class contains settings
    /// which can't be accessed via Starlight configuration file
    /// </summary>
    public IUserSettings UserSettings
    {
        // Created lazily, so this getter never returns null unless null was assigned after the
        // first get.
        get
        {
            if (_userSettings == null)
            {
                _userSettings = new UserSettings();
            }
            return _userSettings;
        }
        set => _userSettings = value;
    }

    /// <summary>
    /// called in ProcessInfosLogInFlashless before calling wcf loginflashless 
    /// set by <see cref="AdhocConfigService"/>
    /// </summary>
    public bool TempDeveloper
    {
        get;
        set;
    }

    /// <summary>
    /// is there for new Demo origins
    /// </summary>
    public bool IsDifferentServerVersion
    {
        get;
        set;
    }

    private string _userSettingsPath;

    /// <summary>
    /// Builds the path once and caches it: the application data folder plus fixed subfolders.
    /// </summary>
    public string GetUserSettingsPath()
    {
        if (_userSettingsPath == null)
        {
            var dirParts = new[]
            {
                Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
                "LANRAVAN GmbH",
                "TalveTroPlus",
                "User"
            };
            _userSettingsPath = Path.Combine(dirParts);
        }
        return _userSettingsPath;
    }

    /// <summary>
    /// Serializes the user settings and writes them encrypted, named by the user settings version.
    /// Any failure is logged, not thrown.
    /// </summary>
    public void SaveUserSettingsToFile()
    {
        // A machine id is assigned only once: the first 8 characters of a new GUID, for example
        // "3f2a9c1b". It is then persisted with the settings.
        if (UserSettings.MachineUid == null)
        {
            try
            {
                UserSettings.MachineUid = Guid.NewGuid().ToString().Substring(0, 8);
            }
            catch (Exception ex)
            {
            }
        }

        try
        {
            var serializeusersettings = CompressAndSerializer.Serialize(UserSettings, CompressAndSerializer.ESerializerType.BufferedXml);
            WriteBytesEncrypted(GetUserSettingsPath(), ClientVersion.UserSettingsVersion, serializeusersettings, "<user-settings-password>");
        }
        catch (Exception ex)
        {
            Logger.Log(ex.Message);
        }
    }

    /// <summary>
    /// Encrypts a copy of the content and overwrites foldername/filename, creating the folder first
    /// if needed.
    /// </summary>
    public void WriteBytesEncrypted(string foldername, string filename, byte[] content, string pw)
    {
        var staticiv = "<encryption-iv>";
        var ceAes = new Encryption2("<encryption-key>", staticiv);
        var data = new byte[content.Length];
        content.CopyTo(data, 0);
        var enc = ceAes.EncryptBytes(data, pw);
        Directory.CreateDirectory(foldername);
        using (var fileStream = new FileStream(Path.Combine(foldername, filename), FileMode.Create))
        {
            fileStream.Write(enc, 0, enc.Length);
        }
        // Runs only when the write succeeds; an exception skips it.
        ceAes.DestroyAes();
    }

    /// <summary>
    /// used for viewmodel localization
    /// </summary>
    /// <param name="dir"></param>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public byte[] Read(string dir, string fileName)
    {
        return _Read(dir, fileName);
    }

    /// <summary>
    /// Parentheses are removed and dots become underscores before the lookup, so "a(b).xml" is read
    /// as "ab_xml". Returns null when the file does not exist.
    /// </summary>
    public static byte[] _Read(string dir, string fileName)
    {
        fileName = fileName.Replace("(", "");
        fileName = fileName.Replace(")", "");
        fileName = fileName.Replace(".", "_");
        byte[] buffer = null;
        var fullpath = Path.Combine(dir, fileName);

        if (File.Exists(fullpath))
        {
            buffer = File.ReadAllBytes(fullpath);
        }

        return buffer;
    }

    public string ApplicationVersion
    {
        get;
        set;
    }

    public string ProductVersion
    {
        get;
        set;
    }

    public event EventHandler<EDesignerMode> DesignerModeChanged;
    public event EventHandler<bool> DeveloperOwnsProjectChanged;
    public event EventHandler<bool> ShowScriptErrorsChanged;
}
