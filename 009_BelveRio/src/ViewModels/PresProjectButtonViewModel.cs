/*
 * Describes the look and content of one home page tile, for either a project or an ad hoc item.
 * The base constructor fills fixed defaults. The settings constructor chains to it and then
 * overrides each style value the settings supply, picking the project or ad hoc variant by the
 * stored flag. Content and style properties raise change notifications through Set, but the five
 * Is flags are plain auto-properties and do not.
 */
using System.Windows.Input;
using BelveRio.MVVM;
using CalvoVia.MetaInfos;

namespace BelveRio.ViewModels;

public class PresProjectButtonViewModel : ViewModelBase
{
    /// <summary>
    /// ARGB hex strings; project tiles default to the second and ad hoc tiles to the first.
    /// </summary>
    public static string DefaultAdhocColor = "#FF7BB6F8";
    public static string DefaultProjectColor = "#FFD2E575";

    public bool IsPowerUser { get; set; }
    public bool IsDarkBgColor { get; set; }
    public bool IsImageShown { get; set; }
    public bool IsIconShown { get; set; }
    public bool IsDefaultShown { get; set; }

    /// <summary>
    /// Chosen once in the constructor; it decides which half of the settings every override reads.
    /// </summary>
    private bool _isProject;
    private string _projectName;
    private string _projectPagesCount;
    private string _projectIcon;
    private byte[] _projectImage;
    private ICommand _buttonCommand;
    private string _color;
    private string _fontFamiliy;
    private int _fontSize;
    private string _fontWeight;
    private string _textColor;
    private string _fontStyle;
    private string _textDecoration;
    private string _tooltip;

    /// <summary>
    /// Default ctor
    /// </summary>
    public PresProjectButtonViewModel(bool isProjectIn)
    {
        _isProject = isProjectIn;
        Color = isProjectIn ? DefaultProjectColor : DefaultAdhocColor;
        // Default text is opaque black, 14 point Segoe UI, with normal weight and style;
        // TextDecoration is left null here and is only set by the settings constructor.
        TextColor = "#FF000000";
        FontFamily = "Segoe UI";
        FontSize = 14;
        FontWeight = "Normal";
        FontStyle = "Normal";
        // All three display modes start off, and only the settings constructor can switch one on.
        IsImageShown = false;
        IsIconShown = false;
        IsDefaultShown = false;
    }

    /// <summary>
    /// Init with StarGenSettings
    /// </summary>
    public PresProjectButtonViewModel(StarGenSettings starGenSettingsIn,
        bool isProjectIn, bool isPowerUser, bool isDarkColorIn) : this(isProjectIn)
    {
        IsPowerUser = isPowerUser;

        // IsDarkBgColor is only taken for project tiles; ad hoc tiles keep false whatever is
        // passed.
        if (isProjectIn)
        {
            IsDarkBgColor = isDarkColorIn;
        }

        // With null settings every default from the base constructor stays, and no display mode
        // flag is set.
        if (starGenSettingsIn != null)
        {
            var color = _isProject ? starGenSettingsIn.ProjectTileBackgroundColor : starGenSettingsIn.AdhocTileBackgroundColor;
            // Null or empty strings mean not configured, so the default stays; for example, an
            // empty ProjectTileBackgroundColor keeps DefaultProjectColor.
            if (!string.IsNullOrEmpty(color))
            {
                Color = color;
            }

            var textcolor = _isProject ? starGenSettingsIn.ProjectTileTextColor : starGenSettingsIn.AdhocTileTextColor;
            if (!string.IsNullOrEmpty(textcolor))
            {
                TextColor = textcolor;
            }

            var fontFamily = _isProject ? starGenSettingsIn.ProjectTileFontFamily : starGenSettingsIn.AdhocTileFontFamily;
            if (!string.IsNullOrEmpty(fontFamily))
            {
                FontFamily = fontFamily;
            }

            var fontWeight = _isProject ? starGenSettingsIn.ProjectTileFontWeight : starGenSettingsIn.AdhocTileFontWeight;
            if (!string.IsNullOrEmpty(fontWeight))
            {
                FontWeight = fontWeight;
            }

            var fontSize = _isProject ? starGenSettingsIn.ProjectTileFontSize : starGenSettingsIn.AdhocTileFontSize;
            // Zero or a negative size counts as not configured and keeps 14.
            if (fontSize > 0)
            {
                FontSize = fontSize;
            }

            var isItalic = _isProject ? starGenSettingsIn.ProjectTileFontItalic : starGenSettingsIn.AdhocTileFontItalic;
            // Unlike the string values, italic and underline always overwrite the defaults,
            // because a bool has no unset state.
            FontStyle = isItalic ? "Italic" : "Normal";

            var isUnderlined = _isProject ? starGenSettingsIn.ProjectTileFontUnderline : starGenSettingsIn.AdhocTileFontUnderline;
            TextDecoration = isUnderlined ? "Underline" : "None";

            // Exactly one of the three flags becomes true: Image and Icon map to their own flags,
            // and any other mode falls back to the default display.
            if (starGenSettingsIn.HomepageMode == EStarHomepageMode.Image)
            {
                IsImageShown = true;
            }
            else if (starGenSettingsIn.HomepageMode == EStarHomepageMode.Icon)
            {
                IsIconShown = true;
            }
            else
            {
                IsDefaultShown = true;
            }
        }
    }

    public string ProjectName
    {
        get => _projectName;
        set => Set(ref _projectName, value);
    }

    public string ProjectPagesCount
    {
        get => _projectPagesCount;
        set => Set(ref _projectPagesCount, value);
    }

    public string ProjectIcon
    {
        get => _projectIcon;
        set => Set(ref _projectIcon, value);
    }

    public byte[] ProjectImage
    {
        get => _projectImage;
        set => Set(ref _projectImage, value);
    }

    public string ToolTip
    {
        get => _tooltip;
        set => Set(ref _tooltip, value);
    }

    public ICommand ButtonCommand
    {
        get => _buttonCommand;
        set => Set(ref _buttonCommand, value);
    }

    public string Color
    {
        get { return _color; }
        set { Set(ref _color, value); }
    }

    public string FontFamily
    {
        get { return _fontFamiliy; }
        set { Set(ref _fontFamiliy, value); }
    }

    public string FontWeight
    {
        get { return _fontWeight; }
        set { Set(ref _fontWeight, value); }
    }

    public int FontSize
    {
        get { return _fontSize; }
        set { Set(ref _fontSize, value); }
    }

    public string TextColor
    {
        get { return _textColor; }
        set { Set(ref _textColor, value); }
    }

    public string FontStyle
    {
        get { return _fontStyle; }
        set { Set(ref _fontStyle, value); }
    }

    public string TextDecoration
    {
        get { return _textDecoration; }
        set { Set(ref _textDecoration, value); }
    }
}
