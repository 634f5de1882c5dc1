/*
 * Holds per-user client preferences: the login page look and images, window position and size,
 * optimization and animation switches, theme layout, export paths, favorites and unsaved-work
 * markers. Members marked with ProtoMember are written by protobuf-net, and the rest exist only in
 * memory. StarSettings.SaveUserSettingsToFile serializes the whole object and writes it encrypted
 * to the user settings folder. ShowDesignerToolbar wraps a private persisted property and raises
 * ShowDesignerToolbarChanged only when its value changes. Some members start true or as new empty
 * collections rather than with plain defaults.
 */
using System.Collections.ObjectModel;
using VelnoNia.PresInterfaces;
using CalvoVia.Appearance;
using CalvoVia.Project;
using ProtoBuf;

namespace GalmeVo.WPF.CommonModels.PresModels;

/// <summary>
/// Protobuf field numbers must stay stable: changing or reusing one would misread settings saved
/// earlier. Members without ProtoMember, such as ActConnection, Connections, SyreVoStyle,
/// OldWcfInfos and the DirtySave lists, are not persisted.
/// </summary>
[ProtoContract]
public class UserSettings : IUserSettings
{
    /// <summary>
    /// all in developer devine
    /// </summary>
    [ProtoMember(12)]
    public bool ShowDeveloperInfos
    {
        get;
        set;
    }

    /// <summary>
    /// all autoscale
    /// </summary>
    [ProtoMember(13)]
    public bool UserAutoScale
    {
        get;
        set;
    }

    [ProtoMember(14)]
    public PresAppearance LoginPageAppearance
    {
        get;
        set;
    }

    [ProtoMember(15)]
    public int LoginImageWidth1
    {
        get;
        set;
    }

    [ProtoMember(16)]
    public int LoginImageHeight1
    {
        get;
        set;
    }

    [ProtoMember(17)]
    public int LoginImageWidth2
    {
        get;
        set;
    }

    [ProtoMember(18)]
    public int LoginImageHeight2
    {
        get;
        set;
    }

    [ProtoMember(19)]
    public int SelectedLoginLanguages
    {
        get;
        set;
    }

    /// <summary>
    /// This list starts empty, so callers can add to it without a null check.
    /// FavoritePagesForAllProjects has no initializer and starts null.
    /// </summary>
    [ProtoMember(20)]
    public List<string> FavoritePages
    {
        get;
        set;
    } = new();

    [ProtoMember(21)]
    public bool AllowMultithreading1
    {
        get;
        set;
    }

    [ProtoMember(22)]
    public bool AllowMultithreading2
    {
        get;
        set;
    }

    [ProtoMember(23)]
    public int ServerCheckRefresh
    {
        get;
        set;
    }

    [ProtoMember(24)]
    public bool UseHyperPanel
    {
        get;
        set;
    }

    /// <summary>
    /// Fields 1 to 8 are declared after 12 to 24. Protobuf relies only on the numbers, so
    /// declaration order does not affect the data.
    /// </summary>
    [ProtoMember(7)]
    public bool AllowOtherAnimation
    {
        get;
        set;
    }

    [ProtoMember(4)]
    public bool AllowOptimize1
    {
        get;
        set;
    }

    /// <summary>
    /// Optimize on page change
    /// </summary>
    [ProtoMember(3)]
    public bool AllowOptimize2
    {
        get;
        set;
    }

    [ProtoMember(2)]
    public bool AllowBorderShadow
    {
        get;
        set;
    }

    [ProtoMember(1)]
    public bool AllowLanravanBackground
    {
        get;
        set;
    }

    [ProtoMember(26)]
    public bool CacheAsked
    {
        get;
        set;
    }

    [ProtoMember(27)]
    public bool ShowProgress
    {
        get;
        set;
    }

    /// <summary>
    /// This member is not persisted. Only ActConnectionIndex and ActiveConnectionName are stored,
    /// so ActConnection stays null until some code assigns it.
    /// </summary>
    public IConnection ActConnection
    {
        get; set;
    }

    [ProtoMember(30)]
    public int ActConnectionIndex
    {
        get;
        set;
    }

    [ProtoMember(31)]
    public string ActiveConnectionName
    {
        get;
        set;
    }

    [ProtoMember(32)]
    public string ConnectionName
    {
        get;
        set;
    }

    [ProtoMember(33)]
    public string PassWord
    {
        get;
        set;
    }

    [ProtoMember(34)]
    public double WindowPosLeft
    {
        get;
        set;
    }

    [ProtoMember(35)]
    public double WindowPosTop
    {
        get;
        set;
    }

    [ProtoMember(36)]
    public double WindowPosWidth
    {
        get;
        set;
    }

    [ProtoMember(37)]
    public double WindowPosHeight
    {
        get;
        set;
    }

    /// <summary>
    /// When this is null, StarSettings.SaveUserSettingsToFile fills it with the first 8 characters
    /// of a new GUID before serializing.
    /// </summary>
    [ProtoMember(38)]
    public string MachineUid
    {
        get;
        set;
    }

    /// <summary>
    /// This collection is not persisted and starts empty. Connections must be added to it again
    /// after the settings are read.
    /// </summary>
    public ObservableCollection<IConnection> Connections
    {
        get;
        set;
    } = new();

    /// <summary>
    /// The raw image bytes are stored inside the settings, so every image adds its full size to the
    /// serialized settings data.
    /// </summary>
    [ProtoMember(39)]
    public byte[] LoginImage1
    {
        get;
        set;
    }

    [ProtoMember(40)]
    public byte[] LoginImage2
    {
        get;
        set;
    }

    public ESyreVoStyle SyreVoStyle
    {
        get;
        set;
    }

    /// <summary>
    /// This private property carries field 43. The public ShowDesignerToolbar below reads and
    /// writes it but is not serialized itself.
    /// </summary>
    [ProtoMember(43)]
    bool _showDesignerToolbar
    {
        get;
        set;
    }

    public bool ShowDesignerToolbar
    {
        get => _showDesignerToolbar;
        set
        {
            // Setting the current value again does nothing. For example, setting true twice in a
            // row raises the event only the first time.
            if (_showDesignerToolbar!=value)
            {
                _showDesignerToolbar = value;
                // With no subscribers, the new value is still stored and only the notification is
                // skipped.
                if (ShowDesignerToolbarChanged!=null)
                {
                    ShowDesignerToolbarChanged(this, value);
                }
            }
        }
    }

    public event EventHandler<bool> ShowDesignerToolbarChanged;

    /// <summary>
    /// This collection is not persisted and starts empty on every new instance.
    /// </summary>
    public ObservableCollection<WcfInfos> OldWcfInfos
    {
        get;
        set;
    } = new();

    /// <summary>
    /// A new instance starts with the themes expanded.
    /// </summary>
    [ProtoMember(60)]
    public bool ThemesAreExpanded
    {
        get;
        set;
    } = true;

    /// <summary>
    /// None of the four DirtySave lists is persisted, and none has an initializer, so each starts
    /// null. From this group only the time, params, forced flag, project uid and project user are
    /// stored, as fields 45 to 47 and 52 to 53.
    /// </summary>
    public List<SaveStarLight> DirtySaveList
    {
        get;
        set;
    }

    [ProtoMember(45)]
    public DateTime DirtySaveTime
    {
        get;
        set;
    }

    [ProtoMember(46)]
    public string DirtySaveParams
    {
        get;
        set;
    }

    [ProtoMember(47)]
    public bool DirtySaveForced
    {
        get;
        set;
    }

    public List<SaveStarLight> DirtySaveList1
    {
        get;
        set;
    }

    public List<SaveStarLight> DirtySaveList2
    {
        get;
        set;
    }

    public List<SaveStarLight> DirtySaveList3
    {
        get;
        set;
    }

    [ProtoMember(52)]
    public string DirtyProjectUid
    {
        get;
        set;
    }

    [ProtoMember(53)]
    public string DirtyProjectUser
    {
        get;
        set;
    }

    /// <summary>
    /// This nested object is serialized as field 58 and stays null until assigned.
    /// </summary>
    [ProtoMember(58)]
    public StarElementFavorites ElementFavorites
    {
        get;
        set;
    }

    [ProtoMember(59)]
    public double ThemeWidth
    {
        get;
        set;
    }

    [ProtoMember(61)]
    public double UltimatePreviewHeigt
    {
        get;
        set;
    }

    [ProtoMember(62)]
    public bool UltimateShowPreview
    {
        get;
        set;
    }

    [ProtoMember(63)]
    public double UltimateInfoGridWidth
    {
        get;
        set;
    } 

    [ProtoMember(64)]
    public double UltimateInfoGridHeight
    {
        get;
        set;
    }

    /// <summary>
    /// A new instance starts with the documents cache allowed.
    /// </summary>
    [ProtoMember(65)]
    public bool AllowDocumentsCache
    {
        get;
        set;
    } = true;

    [ProtoMember(66)]
    public string ExcelPath
    {
        get; 
        set; 
    }

    [ProtoMember(67)]
    public int ThemesFirstOverflowIndex
    {
        get;
        set;
    }

    [ProtoMember(68)]
    public string XlreportPath
    {
        get;
        set;
    }

    /// <summary>
    /// The attribute sits above the doc comment but still applies to XylonaSeparator, making it
    /// field 69.
    /// </summary>
    [ProtoMember(69)]
    /// <summary>
    /// so that demo user can't delete the Odata settings but can give a csv a different seperator
    /// </summary>
    public string XylonaSeparator
    {
        get;
        set;
    }

    [ProtoMember(70)]
    public bool UseSaveAsDialogExcelExport
    {
        get;
        set;
    }

    [ProtoMember(71)]
    public List<string> FavoritePagesForAllProjects
    {
        get;
        set;
    }

    [ProtoMember(72)]
    public bool AllowSyreVoStyle
    {
        get;
        set;
    }

    [ProtoMember(73)]
    public bool PrivateThemesFirst
    {
        get;
        set;
    } 

    [ProtoMember(74)]
    public int ThemesOrder
    {
        get;
        set;
    }

    [ProtoMember(75)]
    public string LastCulture
    {
        get;
        set;
    }

    /// <summary>
    /// No member here uses field 76. Fields 9 to 11, 25, 28 to 29, 41 to 42, 44, 48 to 51 and 54 to
    /// 57 are also unassigned.
    /// </summary>
    [ProtoMember(77)]
    public bool ShowOtherDocTypes
    {
        get;
        set;
    }

    [ProtoMember(78)]
    public string LastUserName
    {
        get;
        set;
    }

    [ProtoMember(79)]
    public bool RememberLastUserName
    {
        get;
        set;
    }

    /// <summary>
    /// maximal double zoom
    /// </summary>
    [ProtoMember(80)]
    public bool DisableZoom
    {
        get;
        set;
    }

    /// <summary>
    /// disables saving for devs and pagendefinitions
    /// </summary>
    [ProtoMember(81)]
    public bool DisableSave
    {
        get;
        set;
    }

    [ProtoMember(82)]
    public bool AskSavePrivate
    {
        get;
        set;
    }

    /// <summary>
    /// unused (done in myviewmodel)
    /// </summary>
    [ProtoMember(8)]
    public bool AllowPageAnimation { get; set; } = true;
    /// <summary>
    /// no longer used in components
    /// </summary>
    [ProtoMember(6)]
    public bool GraphFlatFrame { get; set; } = true;
    /// <summary>
    /// Like AllowPageAnimation and GraphFlatFrame above, this starts true for a new instance.
    /// </summary>
    [ProtoMember(5)]
    public bool GraphUniColors { get; set; } = true;
}
