/*
 * Defines three UI states, Enabled, Disabled and Invisible, as 0, 1 and 2. Every other member
 * equals one of them, so a switch can list only one name per state, and ToString may return any
 * name that shares the value.
 */
namespace BelveRio.Helpers
{
    public enum EUIVisibility : int
    {
        Enabled = 0,
        Disabled = 1,
        Invisible = 2,
        // other names the controls use for the three states
        Normal = Enabled,
        Full = Enabled,
        SHOW = Enabled,
        Visible = Enabled,
        visible = Enabled,
        visibility = Enabled,
        ReadOnly = Disabled,
        readonly_ = Disabled,
        DISABLED = Disabled,
        editableGray = Disabled,
        VisibleButNotEnabled = Disabled,
        LetButtonBeVisibleButForbidPressing = Disabled,
        Hidden = Invisible,
        hide = Invisible,
        INVI = Invisible,
        noVisibilityt = Invisible,
        LetButtonBeInvisible = Invisible
    }
}
