#pragma warning disable 1591

namespace GalmeVo.WPF.Localization.Localization {
    using System;
    
    
    public partial class StringsToTranslate {

        /// <summary>
        ///   Looks up a localized string similar to Disabling.
        /// </summary>
        public static string GroupDisabling {
            get {
                return ResourceManager.GetString("GroupDisabling", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Disable element.
        /// </summary>
        public static string GroupDisablingAdd {
            get {
                return ResourceManager.GetString("GroupDisablingAdd", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Value and dimension members, which are disabled for the user.
        /// </summary>
        public static string GroupDisablingAddedElementsTooltip {
            get {
                return ResourceManager.GetString("GroupDisablingAddedElementsTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Value and dimension members, which can be disabled for the user, dependend on his LANRAVAN.starlight.BIS group.
        /// </summary>
        public static string GroupDisablingElementsTooltip {
            get {
                return ResourceManager.GetString("GroupDisablingElementsTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete disabled element.
        /// </summary>
        public static string GroupDisablingRemove {
            get {
                return ResourceManager.GetString("GroupDisablingRemove", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Group ID.
        /// </summary>
        public static string GroupId {
            get {
                return ResourceManager.GetString("GroupId", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invisibility.
        /// </summary>
        public static string GroupInvisibility {
            get {
                return ResourceManager.GetString("GroupInvisibility", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide element.
        /// </summary>
        public static string GroupInvisibilityAdd {
            get {
                return ResourceManager.GetString("GroupInvisibilityAdd", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Value and dimension members, which are not showm for the user.
        /// </summary>
        public static string GroupInvisibilityAddedElementsTooltip {
            get {
                return ResourceManager.GetString("GroupInvisibilityAddedElementsTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Value and dimension members, which can be hidden for the user, dependend on his LANRAVAN.starlight.BIS group.
        /// </summary>
        public static string GroupInvisibilityElementsTooltip {
            get {
                return ResourceManager.GetString("GroupInvisibilityElementsTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete hidden element.
        /// </summary>
        public static string GroupInvisibilityRemove {
            get {
                return ResourceManager.GetString("GroupInvisibilityRemove", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Membership granted.
        /// </summary>
        public static string GroupMemberships {
            get {
                return ResourceManager.GetString("GroupMemberships", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to By entering values, the user is identified to belong to exactly one of the groups.
        /// </summary>
        public static string GroupsExclusiveSyreVoBase {
            get {
                return ResourceManager.GetString("GroupsExclusiveSyreVoBase", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to By entering values, the user can be detected to belong to more than one group.
        /// </summary>
        public static string GroupsInclusiveSyreVoBase {
            get {
                return ResourceManager.GetString("GroupsInclusiveSyreVoBase", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to All groups are in use, in which the user is used.
        /// </summary>
        public static string GroupsOnlySyreVoBase {
            get {
                return ResourceManager.GetString("GroupsOnlySyreVoBase", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to User groups.
        /// </summary>
        public static string GroupsUserGroups {
            get {
                return ResourceManager.GetString("GroupsUserGroups", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Group.
        /// </summary>
        public static string GroupUserGroups {
            get {
                return ResourceManager.GetString("GroupUserGroups", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Handle page shower controls (DropDownPages)  as in LANRAVAN.starlight.
        /// </summary>
        public static string HandlePageControlsCompatibleToStarlight {
            get {
                return ResourceManager.GetString("HandlePageControlsCompatibleToStarlight", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to In LANRAVAN.starlight, normally the next lower page shower control (DropDownPage) is hidden after changing the top one.
        /// </summary>
        public static string HandlePageControlsCompatibleToStarlightTooltip {
            get {
                return ResourceManager.GetString("HandlePageControlsCompatibleToStarlightTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sending of email allowed.
        /// </summary>
        public static string HasAllowMailSystem {
            get {
                return ResourceManager.GetString("HasAllowMailSystem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Private topic allowed.
        /// </summary>
        public static string HasPrivateThemeRights {
            get {
                return ResourceManager.GetString("HasPrivateThemeRights", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Public documents allowed.
        /// </summary>
        public static string HasPublicDocumentRights {
            get {
                return ResourceManager.GetString("HasPublicDocumentRights", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Public topic allowed.
        /// </summary>
        public static string HasPublicThemeRights {
            get {
                return ResourceManager.GetString("HasPublicThemeRights", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Head (width, height).
        /// </summary>
        public static string HeadDimensions {
            get {
                return ResourceManager.GetString("HeadDimensions", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Header.
        /// </summary>
        public static string Header {
            get {
                return ResourceManager.GetString("Header", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Header (width, height).
        /// </summary>
        public static string HeaderDimensions {
            get {
                return ResourceManager.GetString("HeaderDimensions", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Header elements.
        /// </summary>
        public static string HeaderElements {
            get {
                return ResourceManager.GetString("HeaderElements", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Set values for title graphic from administration.
        /// </summary>
        public static string HeaderGlobalOptions {
            get {
                return ResourceManager.GetString("HeaderGlobalOptions", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Set values for title graphic as user.
        /// </summary>
        public static string HeaderUserOptions {
            get {
                return ResourceManager.GetString("HeaderUserOptions", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Height.
        /// </summary>
        public static string Height {
            get {
                return ResourceManager.GetString("Height", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Help.
        /// </summary>
        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Help....
        /// </summary>
        public static string HelpDotDotDot {
            get {
                return ResourceManager.GetString("HelpDotDotDot", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Help file.
        /// </summary>
        public static string HelpFile {
            get {
                return ResourceManager.GetString("HelpFile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Link to the client configurator Tutorial.
        /// </summary>
        public static string HelpUrl {
            get {
                return ResourceManager.GetString("HelpUrl", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Link to the Adhoc Reporting Tutorial.
        /// </summary>
        public static string HelpUrlAdhoc {
            get {
                return ResourceManager.GetString("HelpUrlAdhoc", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Link to the client configurator Tutorial.
        /// </summary>
        public static string HelpUrlConfigurator {
            get {
                return ResourceManager.GetString("HelpUrlConfigurator", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Link to the dashboard tutorial website.
        /// </summary>
        public static string HelpUrlDashboard {
            get {
                return ResourceManager.GetString("HelpUrlDashboard", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Link to the homeview tutorial website.
        /// </summary>
        public static string HelpUrlHomeView {
            get {
                return ResourceManager.GetString("HelpUrlHomeView", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Link to the login Tutorial.
        /// </summary>
        public static string HelpUrlLogin {
            get {
                return ResourceManager.GetString("HelpUrlLogin", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Here.
        /// </summary>
        public static string Here {
            get {
                return ResourceManager.GetString("Here", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hidden.
        /// </summary>
        public static string Hidden {
            get {
                return ResourceManager.GetString("Hidden", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do not show about.
        /// </summary>
        public static string HideAbout {
            get {
                return ResourceManager.GetString("HideAbout", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide action tabs.
        /// </summary>
        public static string HideActionReferences {
            get {
                return ResourceManager.GetString("HideActionReferences", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Action tabs are only shown, when they are referenced from LANRAVAN.starlight view, or else they are always hidden.
        /// </summary>
        public static string HideActionReferencesTooltip {
            get {
                return ResourceManager.GetString("HideActionReferencesTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do not show real elements.
        /// </summary>
        public static string HideActualElements {
            get {
                return ResourceManager.GetString("HideActualElements", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide all tooltip.
        /// </summary>
        public static string HideAllTooltips {
            get {
                return ResourceManager.GetString("HideAllTooltips", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide lines.
        /// </summary>
        public static string HideCols {
            get {
                return ResourceManager.GetString("HideCols", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide connections.
        /// </summary>
        public static string HideConnections {
            get {
                return ResourceManager.GetString("HideConnections", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide connecting lines.
        /// </summary>
        public static string HideConnectorLine {
            get {
                return ResourceManager.GetString("HideConnectorLine", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide gray connecting lines on the tacho widget..
        /// </summary>
        public static string HideConnectorLineTooltip {
            get {
                return ResourceManager.GetString("HideConnectorLineTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide real elements.
        /// </summary>
        public static string HideCurrentElements {
            get {
                return ResourceManager.GetString("HideCurrentElements", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to If, in LANRAVAN Querybuilder state the valuen is switch off, only those elements (columns and rows), are shown hidden, whose &quot;hidden&quot; attribut was set with LANRAVAN Referenz Control..
        /// </summary>
        public static string HideCurrentElementsTooltip {
            get {
                return ResourceManager.GetString("HideCurrentElementsTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do not display row headings (vertically column header).
        /// </summary>
        public static string HideFirstColumn {
            get {
                return ResourceManager.GetString("HideFirstColumn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide Hidden elements.
        /// </summary>
        public static string HideHidden {
            get {
                return ResourceManager.GetString("HideHidden", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide empty column and row groups.
        /// </summary>
        public static string HideHiddenLayoutObjects {
            get {
                return ResourceManager.GetString("HideHiddenLayoutObjects", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Values column and row groups which are hidden or have only empty elements, are hidden.
        /// </summary>
        public static string HideHiddenLayoutObjectsTooltip {
            get {
                return ResourceManager.GetString("HideHiddenLayoutObjectsTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide Hide rules.
        /// </summary>
        public static string HideHiddenTooltip {
            get {
                return ResourceManager.GetString("HideHiddenTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do not show values display on chart points (only charts).
        /// </summary>
        public static string HideIntersectDataLabels {
            get {
                return ResourceManager.GetString("HideIntersectDataLabels", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide iPad.
        /// </summary>
        public static string HideiPad {
            get {
                return ResourceManager.GetString("HideiPad", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide homeview tile, which refer to LANRAVAN.starlight.BIS views only seen by iPad!.
        /// </summary>
        public static string HideiPadTooltip {
            get {
                return ResourceManager.GetString("HideiPadTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide iPhone.
        /// </summary>
        public static string HideiPhone {
            get {
                return ResourceManager.GetString("HideiPhone", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide homeview tile, which refer to LANRAVAN.starlight.BIS views only seen by iPhone!.
        /// </summary>
        public static string HideiPhoneTooltip {
            get {
                return ResourceManager.GetString("HideiPhoneTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide local currencies.
        /// </summary>
        public static string HideLocalCurrencies {
            get {
                return ResourceManager.GetString("HideLocalCurrencies", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide Logo.
        /// </summary>
        public static string HideLogo {
            get {
                return ResourceManager.GetString("HideLogo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do not display page numbering (page 2 from x).
        /// </summary>
        public static string HideNumberOfPages {
            get {
                return ResourceManager.GetString("HideNumberOfPages", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do not display on pad.
        /// </summary>
        public static string HideOnPad {
            get {
                return ResourceManager.GetString("HideOnPad", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do not display on phone.
        /// </summary>
        public static string HideOnPhone {
            get {
                return ResourceManager.GetString("HideOnPhone", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do not display printable objects, if printing is prohibited by access rights.
        /// </summary>
        public static string HidePrintableIfHidden {
            get {
                return ResourceManager.GetString("HidePrintableIfHidden", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do not display data labels.
        /// </summary>
        public static string HideShowAllDataLabels {
            get {
                return ResourceManager.GetString("HideShowAllDataLabels", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Show data labels on the charts.
        /// </summary>
        public static string HideShowDataLabels {
            get {
                return ResourceManager.GetString("HideShowDataLabels", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide the information area in the sidebar.
        /// </summary>
        public static string HideSidebarInformationArea {
            get {
                return ResourceManager.GetString("HideSidebarInformationArea", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide slicer border.
        /// </summary>
        public static string HideSlicerBorder {
            get {
                return ResourceManager.GetString("HideSlicerBorder", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide small values.
        /// </summary>
        public static string HideSmallValues {
            get {
                return ResourceManager.GetString("HideSmallValues", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to What are &quot;small values&quot;?.
        /// </summary>
        public static string HideSmallValuesTitle {
            get {
                return ResourceManager.GetString("HideSmallValuesTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide Themes_Panel.
        /// </summary>
        public static string HideThemesPanel {
            get {
                return ResourceManager.GetString("HideThemesPanel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide thousand separator.
        /// </summary>
        public static string HideThousandSeparator {
            get {
                return ResourceManager.GetString("HideThousandSeparator", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide user info.
        /// </summary>
        public static string HideUserInfo {
            get {
                return ResourceManager.GetString("HideUserInfo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide view tabs.
        /// </summary>
        public static string HideViewNode {
            get {
                return ResourceManager.GetString("HideViewNode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hierarchy.
        /// </summary>
        public static string Hierarchy {
            get {
                return ResourceManager.GetString("Hierarchy", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Left indenting of the subnodes.
        /// </summary>
        public static string HierarchyIndentChildNodes {
            get {
                return ResourceManager.GetString("HierarchyIndentChildNodes", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to If, a daughter node was inserted when already there is a superordinate node (Dimension A + B), it is left-indented (for example, Dimension A (B). The display reads vertically more compact..
        /// </summary>
        public static string HierarchyIndentChildNodesTooltip {
            get {
                return ResourceManager.GetString("HierarchyIndentChildNodesTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hierarchy level.
        /// </summary>
        public static string HierarchyLevel {
            get {
                return ResourceManager.GetString("HierarchyLevel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Highlighting.
        /// </summary>
        public static string Highlighting {
            get {
                return ResourceManager.GetString("Highlighting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Print hierarchy.
        /// </summary>
        public static string HirachyRetained {
            get {
                return ResourceManager.GetString("HirachyRetained", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to History.
        /// </summary>
        public static string History {
            get {
                return ResourceManager.GetString("History", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Backward.
        /// </summary>
        public static string HistoryBackward {
            get {
                return ResourceManager.GetString("HistoryBackward", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to FOrward.
        /// </summary>
        public static string HistoryForward {
            get {
                return ResourceManager.GetString("HistoryForward", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Forwards and backwards.
        /// </summary>
        public static string HistoryTooltip {
            get {
                return ResourceManager.GetString("HistoryTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Homepage.
        /// </summary>
        public static string Homepage {
            get {
                return ResourceManager.GetString("Homepage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Adhoc reporting.
        /// </summary>
        public static string HomepageAdhocTile {
            get {
                return ResourceManager.GetString("HomepageAdhocTile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Project tiles.
        /// </summary>
        public static string HomepageProjectTiles {
            get {
                return ResourceManager.GetString("HomepageProjectTiles", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to horizontal.
        /// </summary>
        public static string Horizontal {
            get {
                return ResourceManager.GetString("Horizontal", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Horizontal alignment.
        /// </summary>
        public static string HorizontalAlignment {
            get {
                return ResourceManager.GetString("HorizontalAlignment", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Center.
        /// </summary>
        public static string HorizontalAlignmentCenter {
            get {
                return ResourceManager.GetString("HorizontalAlignmentCenter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Default.
        /// </summary>
        public static string HorizontalAlignmentDefault {
            get {
                return ResourceManager.GetString("HorizontalAlignmentDefault", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Left.
        /// </summary>
        public static string HorizontalAlignmentLeft {
            get {
                return ResourceManager.GetString("HorizontalAlignmentLeft", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Right.
        /// </summary>
        public static string HorizontalAlignmentRight {
            get {
                return ResourceManager.GetString("HorizontalAlignmentRight", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Horizontal span.
        /// </summary>
        public static string HorizontalSpan {
            get {
                return ResourceManager.GetString("HorizontalSpan", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to is available .
        /// </summary>
        public static string HotfixAvailable {
            get {
                return ResourceManager.GetString("HotfixAvailable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Select color.
        /// </summary>
        public static string IconColorSelect {
            get {
                return ResourceManager.GetString("IconColorSelect", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Select symbol file.
        /// </summary>
        public static string IconFileOpen {
            get {
                return ResourceManager.GetString("IconFileOpen", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Symbol preview.
        /// </summary>
        public static string IconPreview {
            get {
                return ResourceManager.GetString("IconPreview", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ignore element presets.
        /// </summary>
        public static string IgnoreElementPresettings {
            get {
                return ResourceManager.GetString("IgnoreElementPresettings", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ignore number format of this row.
        /// </summary>
        public static string IgnoreNumberFormatOfThisRow {
            get {
                return ResourceManager.GetString("IgnoreNumberFormatOfThisRow", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Set filter for all actions.
        /// </summary>
        public static string IgnoreSetSlicerForAllActions {
            get {
                return ResourceManager.GetString("IgnoreSetSlicerForAllActions", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Apply style from original table.
        /// </summary>
        public static string IgnoreStylesOfOriginalTable {
            get {
                return ResourceManager.GetString("IgnoreStylesOfOriginalTable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Image.
        /// </summary>
        public static string Image {
            get {
                return ResourceManager.GetString("Image", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to All.
        /// </summary>
        public static string ImageAll {
            get {
                return ResourceManager.GetString("ImageAll", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Exporting as image failed.
        /// </summary>
        public static string ImageExportFailed {
            get {
                return ResourceManager.GetString("ImageExportFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Exporting as image sucessfully.
        /// </summary>
        public static string ImageExportSuccess {
            get {
                return ResourceManager.GetString("ImageExportSuccess", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Only selected.
        /// </summary>
        public static string ImageOnlySelected {
            get {
                return ResourceManager.GetString("ImageOnlySelected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Save file path.
        /// </summary>
        public static string ImagePath {
            get {
                return ResourceManager.GetString("ImagePath", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Image as PNG.
        /// </summary>
        public static string ImagePng {
            get {
                return ResourceManager.GetString("ImagePng", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Save all charts as PNG image in the specified path.
        /// </summary>
        public static string ImagePngAll {
            get {
                return ResourceManager.GetString("ImagePngAll", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Save chart as image in PNG format into the specified path.
        /// </summary>
        public static string ImagePngSelected {
            get {
                return ResourceManager.GetString("ImagePngSelected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Image width.
        /// </summary>
        public static string ImageWidth {
            get {
                return ResourceManager.GetString("ImageWidth", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to File to import.
        /// </summary>
        public static string ImpFile {
            get {
                return ResourceManager.GetString("ImpFile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Import.
        /// </summary>
        public static string Import {
            get {
                return ResourceManager.GetString("Import", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Import connection list from file.
        /// </summary>
        public static string ImportConnectionListFromFile {
            get {
                return ResourceManager.GetString("ImportConnectionListFromFile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Import connection list from server.
        /// </summary>
        public static string ImportConnectionListFromServer {
            get {
                return ResourceManager.GetString("ImportConnectionListFromServer", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Export connection list to file.
        /// </summary>
        public static string ImportConnectionListToFile {
            get {
                return ResourceManager.GetString("ImportConnectionListToFile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Export connection list to server.
        /// </summary>
        public static string ImportConnectionListToServer {
            get {
                return ResourceManager.GetString("ImportConnectionListToServer", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Attempt to import LANRAVAN.starlight server connections from Client Configurator?.
        /// </summary>
        public static string ImportConnectionsQuestion {
            get {
                return ResourceManager.GetString("ImportConnectionsQuestion", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dashboard page PSX importieren.
        /// </summary>
        public static string ImportDashboardPage {
            get {
                return ResourceManager.GetString("ImportDashboardPage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Import dashboard page PSX....
        /// </summary>
        public static string ImportDashboardPageDotDotDot {
            get {
                return ResourceManager.GetString("ImportDashboardPageDotDotDot", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Datein.
        /// </summary>
        public static string ImportDateien {
            get {
                return ResourceManager.GetString("ImportDateien", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to LANRAVAN.handle.server import definition file NOT found (import.def)!.
        /// </summary>
        public static string ImportDefNotFound {
            get {
                return ResourceManager.GetString("ImportDefNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Definitionen.
        /// </summary>
        public static string ImportDefs {
            get {
                return ResourceManager.GetString("ImportDefs", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Import from LANRAVAN.starlight.
        /// </summary>
        public static string ImportFromStarlight {
            get {
                return ResourceManager.GetString("ImportFromStarlight", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Import info from file.
        /// </summary>
        public static string ImportInfoFromFile {
            get {
                return ResourceManager.GetString("ImportInfoFromFile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Import item.
        /// </summary>
        public static string ImportItem {
            get {
                return ResourceManager.GetString("ImportItem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Import the login connections.
        /// </summary>
        public static string ImportLoginConnections {
            get {
                return ResourceManager.GetString("ImportLoginConnections", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The server configurator settings could not be imported because the configurator.xml could not be found.
        ///Please make sure that the configurator is installed.
        ///
        ///Alternatively, you can select an import file.
        /// </summary>
        public static string ImportNoSuccess {
            get {
                return ResourceManager.GetString("ImportNoSuccess", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Import PSX info sheet of the page.
        /// </summary>
        public static string ImportPageTooltip {
            get {
                return ResourceManager.GetString("ImportPageTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Required values successfully imported..
        /// </summary>
        public static string ImportSuccess {
            get {
                return ResourceManager.GetString("ImportSuccess", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to VB file to import.
        /// </summary>
        public static string ImportVBFile {
            get {
                return ResourceManager.GetString("ImportVBFile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The size of the Dashboard objects and the navigation panel increases.
        /// </summary>
        public static string IncreaseObjectSize {
            get {
                return ResourceManager.GetString("IncreaseObjectSize", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Indent.
        /// </summary>
        public static string Indend {
            get {
                return ResourceManager.GetString("Indend", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Incorrect end column index. Cannot use value{0}. The value must be in the range from{1} to{2}. Start column{3}.
        /// </summary>
        public static string IndexEndColSparklineCellError {
            get {
                return ResourceManager.GetString("IndexEndColSparklineCellError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0}And {1}They are incorrect pointers. Pointers must be nonnegative and less than {2}{3}.
        /// </summary>
        public static string IndexesSparklineCellError {
            get {
                return ResourceManager.GetString("IndexesSparklineCellError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Incorrect start column index. Cannot use value{0}. The value must be in the range from {1} to {2}. End column{3}.
        /// </summary>
        public static string IndexStartColSparklineCellError {
            get {
                return ResourceManager.GetString("IndexStartColSparklineCellError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specify.
        /// </summary>
        public static string Indicate {
            get {
                return ResourceManager.GetString("Indicate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Individually.
        /// </summary>
        public static string Individual {
            get {
                return ResourceManager.GetString("Individual", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Info.
        /// </summary>
        public static string Info {
            get {
                return ResourceManager.GetString("Info", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Information about the.
        /// </summary>
        public static string Info4Object {
            get {
                return ResourceManager.GetString("Info4Object", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Info line - click for selection of columns of the current style.
        /// </summary>
        public static string InfoCellTooltip {
            get {
                return ResourceManager.GetString("InfoCellTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Info line - click for selection of formats of the current style.
        /// </summary>
        public static string InfoFormatTooltip {
            get {
                return ResourceManager.GetString("InfoFormatTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The maximum number of documents that can be requested at a time, has been exceeded.
        /// </summary>
        public static string InfoMaxDocsCount {
            get {
                return ResourceManager.GetString("InfoMaxDocsCount", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Info line - click for selection of pages of the current style.
        /// </summary>
        public static string InfoPagesTooltip {
            get {
                return ResourceManager.GetString("InfoPagesTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Information.
        /// </summary>
        public static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Infos.
        /// </summary>
        public static string Infos {
            get {
                return ResourceManager.GetString("Infos", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Administrator (inherited value).
        /// </summary>
        public static string InheritedByAdmin {
            get {
                return ResourceManager.GetString("InheritedByAdmin", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Inner background color.
        /// </summary>
        public static string InnerBackgroundColor {
            get {
                return ResourceManager.GetString("InnerBackgroundColor", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Inner background color.
        /// </summary>
        public static string InnerBackgroundColorTachoOptions {
            get {
                return ResourceManager.GetString("InnerBackgroundColorTachoOptions", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to To use the new LANRAVAN.starlight project &apos;{0}&apos;, the LANRAVAN.starlight server must be restarted!.
        /// </summary>
        public static string InordertousethenewLANRAVAN_starlightproject__0___theLANRAVAN_starlightServermustberestarted_ {
            get {
                return ResourceManager.GetString("InordertousethenewLANRAVAN.starlightproject\'{0}\',theLANRAVAN.starlightServermustberestarted!", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Input.
        /// </summary>
        public static string Input {
            get {
                return ResourceManager.GetString("Input", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Input allowed.
        /// </summary>
        public static string InputAllowed {
            get {
                return ResourceManager.GetString("InputAllowed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to abort the process discarding the changes?.
        /// </summary>
        public static string InputDataDiscardSendValues {
            get {
                return ResourceManager.GetString("InputDataDiscardSendValues", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No access to clipboard.
        /// </summary>
        public static string InputDataNoClipboardAccess {
            get {
                return ResourceManager.GetString("InputDataNoClipboardAccess", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No data in clipboard.
        /// </summary>
        public static string InputDataNoClipboardData {
            get {
                return ResourceManager.GetString("InputDataNoClipboardData", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The Element &apos;{0}&apos; is not allowed as input value..
        /// </summary>
        public static string InputDataNotAllowed {
            get {
                return ResourceManager.GetString("InputDataNotAllowed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The element &apos;{0}&apos; does not belong to the dimension &apos;{1}&apos;..
        /// </summary>
        public static string InputDataNotAllowed2 {
            get {
                return ResourceManager.GetString("InputDataNotAllowed2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The re-entry was refused..
        /// </summary>
        public static string InputDataNotSendMultiple {
            get {
                return ResourceManager.GetString("InputDataNotSendMultiple", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The entry of value was denied..
        /// </summary>
        public static string InputDataNotSendSingle {
            get {
                return ResourceManager.GetString("InputDataNotSendSingle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to An error occurred when processing the elements..
        /// </summary>
        public static string InputError1 {
            get {
                return ResourceManager.GetString("InputError1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fehler bei der Zuweisung der Elemente..
        /// </summary>
        public static string InputError2 {
            get {
                return ResourceManager.GetString("InputError2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Formeleingabe.
        /// </summary>
        public static string InputFormula {
            get {
                return ResourceManager.GetString("InputFormula", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The formula is not properly closed.It was closed automatically, as far as this is not possible without loss, required arguments must until later be completed.
        ///Comprise missing arguments as well as possible.
        ///If the formula is no longer required, click on the red mark in the formula input line for clearing the formula entry.
        /// </summary>
        public static string InputNotClosedCorrectly {
            get {
                return ResourceManager.GetString("InputNotClosedCorrectly", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Input Value.
        /// </summary>
        public static string InputValue {
            get {
                return ResourceManager.GetString("InputValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Insert Doc.
        /// </summary>
        public static string InsertDoc {
            get {
                return ResourceManager.GetString("InsertDoc", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Append page.
        /// </summary>
        public static string InsertTheme {
            get {
                return ResourceManager.GetString("InsertTheme", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Lane page iterations (default: non-parallel).
        /// </summary>
        public static string InterationSubsetsPages {
            get {
                return ResourceManager.GetString("InterationSubsetsPages", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Internal mapping name.
        /// </summary>
        public static string InternalMappingName {
            get {
                return ResourceManager.GetString("InternalMappingName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Interval.
        /// </summary>
        public static string Interval {
            get {
                return ResourceManager.GetString("Interval", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid name.
        /// </summary>
        public static string Invalidname {
            get {
                return ResourceManager.GetString("Invalidname", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid page.
        /// </summary>
        public static string InvalidPage {
            get {
                return ResourceManager.GetString("InvalidPage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Not allowed characters in the page description.
        /// </summary>
        public static string InvalidPageName {
            get {
                return ResourceManager.GetString("InvalidPageName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Forbidden characters in the page name (&amp;gt;,&amp;lt;,&amp;quot;):.
        /// </summary>
        public static string InvalidPageVB {
            get {
                return ResourceManager.GetString("InvalidPageVB", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error in the parameter values.
        /// </summary>
        public static string InvalidParameters {
            get {
                return ResourceManager.GetString("InvalidParameters", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid port, whole number between 0..65.
        /// </summary>
        public static string InvalidPort {
            get {
                return ResourceManager.GetString("InvalidPort", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid page name of the template.
        /// </summary>
        public static string InvalidTemplatePageName {
            get {
                return ResourceManager.GetString("InvalidTemplatePageName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to invisible.
        /// </summary>
        public static string Invisible {
            get {
                return ResourceManager.GetString("Invisible", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Equal to.
        /// </summary>
        public static string IsEqual {
            get {
                return ResourceManager.GetString("IsEqual", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to is the same like.
        /// </summary>
        public static string IsEquals {
            get {
                return ResourceManager.GetString("IsEquals", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to is not a valid URL.
        /// </summary>
        public static string IsNotAValidUrl {
            get {
                return ResourceManager.GetString("IsNotAValidUrl", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Italics.
        /// </summary>
        public static string Italic {
            get {
                return ResourceManager.GetString("Italic", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Items.
        /// </summary>
        public static string Items {
            get {
                return ResourceManager.GetString("Items", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Annual value to divide by months.
        /// </summary>
        public static string JahreswertAufMonateVerteilen {
            get {
                return ResourceManager.GetString("JahreswertAufMonateVerteilen", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Keep aggregated values.
        /// </summary>
        public static string KeepAggregatedValues {
            get {
                return ResourceManager.GetString("KeepAggregatedValues", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Keep colors on drill down.
        /// </summary>
        public static string KeepColorsOnDrillDwnNullRowSuppSort {
            get {
                return ResourceManager.GetString("KeepColorsOnDrillDwnNullRowSuppSort", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Remove fathers after drilling down.
        /// </summary>
        public static string KeepFatherAfterDrilldown {
            get {
                return ResourceManager.GetString("KeepFatherAfterDrilldown", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Nothing.
        /// </summary>
        public static string Keine {
            get {
                return ResourceManager.GetString("Keine", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No file to import.
        /// </summary>
        public static string KeineImportDatei {
            get {
                return ResourceManager.GetString("KeineImportDatei", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No element.
        /// </summary>
        public static string KeinElement {
            get {
                return ResourceManager.GetString("KeinElement", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string Keiner {
            get {
                return ResourceManager.GetString("Keiner", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No more entitlements to create.
        /// </summary>
        public static string keineRechteAnzulegen {
            get {
                return ResourceManager.GetString("keineRechteAnzulegen", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No page exists.
        /// </summary>
        public static string keineSeitenVorhanden {
            get {
                return ResourceManager.GetString("keineSeitenVorhanden", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No node on the click point.
        /// </summary>
        public static string KeinViewknoten {
            get {
                return ResourceManager.GetString("KeinViewknoten", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Key.
        /// </summary>
        public static string Key {
            get {
                return ResourceManager.GetString("Key", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Key alias.
        /// </summary>
        public static string KeyAlias {
            get {
                return ResourceManager.GetString("KeyAlias", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Active.
        /// </summary>
        public static string KeyFigureActiv {
            get {
                return ResourceManager.GetString("KeyFigureActiv", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Key figures.
        /// </summary>
        public static string KeyFigures {
            get {
                return ResourceManager.GetString("KeyFigures", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Keywords.
        /// </summary>
        public static string Keywords {
            get {
                return ResourceManager.GetString("Keywords", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Keywords search. To search for multiple values write a semicolon to separate them.
        ///Write a &quot;-&quot; to exclude a word from the search.
        ///Wrong spelling of a word is accepted if the relative mistake is short. (for example write for &quot;pay&quot; the work &quot;pai&quot;). While at topics this function is now enabled, while at documents the work does have to be exactly identical to the registered on.
        ///
        ///
        ///Choose the option &quot;keyword search&quot; to invoke a study at documents and topics for terms entered hereafter..
        /// </summary>
        public static string KeywordsTooltip {
            get {
                return ResourceManager.GetString("KeywordsTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to KML files successfully created.
        /// </summary>
        public static string KmlFilesCreated {
            get {
                return ResourceManager.GetString("KmlFilesCreated", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to KMZ Layer.
        /// </summary>
        public static string KmzLayer {
            get {
                return ResourceManager.GetString("KmzLayer", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to KMZ Name.
        /// </summary>
        public static string KmzName {
            get {
                return ResourceManager.GetString("KmzName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Select folder.
        /// </summary>
        public static string KmzOutputFolder {
            get {
                return ResourceManager.GetString("KmzOutputFolder", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Copy formula column on OLAP.
        /// </summary>
        public static string KopierenFomelspalteAufOLAP {
            get {
                return ResourceManager.GetString("KopierenFomelspalteAufOLAP", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Label.
        /// </summary>
        public static string Label {
            get {
                return ResourceManager.GetString("Label", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Data entry.
        /// </summary>
        public static string LabelDataInput {
            get {
                return ResourceManager.GetString("LabelDataInput", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Crossing action.
        /// </summary>
        public static string LabelIntersectAction {
            get {
                return ResourceManager.GetString("LabelIntersectAction", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to automatic.
        /// </summary>
        public static string LabelIntersectAction_Auto {
            get {
                return ResourceManager.GetString("LabelIntersectAction.Auto", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to concealment.
        /// </summary>
        public static string LabelIntersectAction_Hide {
            get {
                return ResourceManager.GetString("LabelIntersectAction.Hide", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to multiple.
        /// </summary>
        public static string LabelIntersectAction_MultipleRows {
            get {
                return ResourceManager.GetString("LabelIntersectAction.MultipleRows", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to no action.
        /// </summary>
        public static string LabelIntersectAction_None {
            get {
                return ResourceManager.GetString("LabelIntersectAction.None", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to automatic line break.
        /// </summary>
        public static string LabelIntersectAction_Wrap {
            get {
                return ResourceManager.GetString("LabelIntersectAction.Wrap", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Crossing action determines what happens when crossing text and number are too long. Choose Overflow when whole text should be showed, Hide when text should be hided because of more place for numbers or more means Automatic (then number is shorter by separation) ....
        /// </summary>
        public static string LabelIntersectActionToolTip {
            get {
                return ResourceManager.GetString("LabelIntersectActionToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Project group ID*.
        /// </summary>
        public static string LabelProjectGroupId {
            get {
                return ResourceManager.GetString("LabelProjectGroupId", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Stroke.
        /// </summary>
        public static string LabelStroke {
            get {
                return ResourceManager.GetString("LabelStroke", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No language file found!.
        /// </summary>
        public static string langNotFound {
            get {
                return ResourceManager.GetString("langNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Language.
        /// </summary>
        public static string Language {
            get {
                return ResourceManager.GetString("Language", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Language of captions.
        /// </summary>
        public static string LanguageCaptions {
            get {
                return ResourceManager.GetString("LanguageCaptions", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Translation Key.
        /// </summary>
        public static string LanguageHeading {
            get {
                return ResourceManager.GetString("LanguageHeading", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Key.
        /// </summary>
        public static string LanguageIndex {
            get {
                return ResourceManager.GetString("LanguageIndex", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Last.
        /// </summary>
        public static string Last {
            get {
                return ResourceManager.GetString("Last", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Last processed.
        /// </summary>
        public static string LastModified {
            get {
                return ResourceManager.GetString("LastModified", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The plate of the last page was achieved at.
        /// </summary>
        public static string LastPageReached {
            get {
                return ResourceManager.GetString("LastPageReached", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Creates a reference to the lane (starting page).
        /// </summary>
        public static string LastRangeTooltip {
            get {
                return ResourceManager.GetString("LastRangeTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to again.
        /// </summary>
        public static string LaterAgain1 {
            get {
                return ResourceManager.GetString("LaterAgain1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to again.
        /// </summary>
        public static string LaterAgain2 {
            get {
                return ResourceManager.GetString("LaterAgain2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Create topic.
        /// </summary>
        public static string LaunchCreateThemeDialog {
            get {
                return ResourceManager.GetString("LaunchCreateThemeDialog", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Layout.
        /// </summary>
        public static string Layout {
            get {
                return ResourceManager.GetString("Layout", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Column definitions.
        /// </summary>
        public static string LayoutColumnsDefinition {
            get {
                return ResourceManager.GetString("LayoutColumnsDefinition", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to JSON Layout is not (yet) used as start page.
        /// </summary>
        public static string LayoutNotAsStartPage {
            get {
                return ResourceManager.GetString("LayoutNotAsStartPage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to JSON-Layout is not set as start page..
        /// </summary>
        public static string LayoutNotSetPage {
            get {
                return ResourceManager.GetString("LayoutNotSetPage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Layout in foreground.
        /// </summary>
        public static string LayoutObjectInFront {
            get {
                return ResourceManager.GetString("LayoutObjectInFront", resourceCulture);
            }
        }
    }
}
