/*
 * Builds a WPF menu from a MenuBaseObj: each group becomes a top-level item with a TextBlock
 * header, and the group's configured items become its children, with captions picked by the
 * project language index and optional font icons. Every generated item routes Click to
 * GroupitemOnClick, which finds the StarMenuBaseItem in the item's Tag (or its parent item's Tag)
 * and turns its MenuAction into a favorites edit, a local toggle or a ServerAction for the script
 * runner or server. Favorites live in the main page's user settings; after edits the favorites
 * group's children, a dimension found by a fixed caption and the page controls that show it are
 * refilled. Model and visual items point at each other through Tag, so BuildMenu must run before
 * UpdateAllFavorites, SetElementSelections or AdjustToPresAppearance can find anything.
 */
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.CommonModels;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Infrastructure;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.Controls.ItemObjects;
using CalvoVia.MetaInfos;
using static CalvoVia.MetaInfos.MetaData;
using CalvoVia.Project;
using CalvoVia.Server;
using BelveRio.Helpers;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace GalmeVo.WPF.Presentation.NativeControls;

/// <summary>
/// Menu control whose content is generated from a MenuBaseObj. The constructor builds it at once,
/// and CleanUp drops every held reference so the main page and model can be released.
/// </summary>
public class MenuObject : Syncfusion.Windows.Shared.MenuAdv, IStandardLanravanControl
{
    /// <summary>
    /// Assigned in the constructor only when the StarObj carries a PresObj; otherwise it stays null
    /// and icon sizing falls back to the default font size.
    /// </summary>
    public PresAppearance PresAppearance { get; set; }
    public PresBaseObj PresBaseObject { get; set; }
    public bool VisibilityChangedDuringPrinting { get; set; }

    public IStarObj StarObj { get; set; }

    private MenuBaseObj _menuBaseObject;
    private StarMainPage _starMainPage;
    /// <summary>
    /// Visual item of the first favorites group handed to UpdateFavorites; once set, later
    /// UpdateFavorites calls rebuild this item whatever item they are given.
    /// </summary>
    private Syncfusion.Windows.Shared.MenuItemAdv _favoriteItem = null;
    /// <summary>
    /// Parallel to _dims: entry i of one belongs with entry i of the other. Both are filled on the
    /// first SetElementSelections call and reused afterwards.
    /// </summary>
    private List<Syncfusion.Windows.Shared.MenuItemAdv> _dimMenuItems;
    private List<StarDim> _dims;

    public MenuObject(StarMainPage starMainPageIn, MenuBaseObj menuBaseObjectIn, StarObj silverobjIn)
    {
        // TryFindResource returns null when the key is missing, so the control keeps its default
        // style in that case.
        if (TryFindResource("LanravanMenuObjectStyle") is Style BasicStyle)
        {
            Style = BasicStyle;
        }

        _starMainPage = starMainPageIn;
        _menuBaseObject = menuBaseObjectIn;
        StarObj = silverobjIn;
        // With a null StarObj or one without PresObj, PresBaseObject and PresAppearance stay null.
        if (silverobjIn?.PresObj != null)
        {
            PresBaseObject = silverobjIn.PresObj;
            PresAppearance = silverobjIn.PresObj.PresAppearance;
        }

        // Set before BuildMenu; AdjustToPresAppearance can later replace it with the configured
        // back color.
        Background = System.Windows.Media.Brushes.Transparent;
        BuildMenu();
    }

    /// <summary>
    /// After this, BuildMenu returns at once because the model reference is null.
    /// </summary>
    public void CleanUp()
    {
        PresAppearance = null;
        PresBaseObject = null;
        StarObj = null;
        _menuBaseObject = null;
        _starMainPage = null;
        _dimMenuItems?.Clear();
        _dims?.Clear();
        _favoriteItem = null;
        Items.Clear();
    }

    /// <summary>
    /// Without clearMenuItems the new group items are appended to whatever Items already holds, so
    /// a second call without true adds every group again.
    /// </summary>
    public void BuildMenu(bool clearMenuItems = false)
    {
        try
        {
            if (_menuBaseObject == null) return;
            if (clearMenuItems)
            {
                // Clearing removes the visual items and the cached favorites item. The
                // dimension item lists still refer to the previous items.
                Items.Clear();
                _favoriteItem = null;
            }
            // Expand mode, orientation and size are read from the model on every call, so a
            // rebuild picks up changed settings.
            ExpandMode = _menuBaseObject.ExpandOnHover ? Syncfusion.Windows.Shared.ExpandModes.ExpandOnMouseOver : Syncfusion.Windows.Shared.ExpandModes.ExpandOnClick;
            Orientation = _menuBaseObject.Vertical ? Orientation.Vertical : Orientation.Horizontal;
            Height = _menuBaseObject.Height;
            Width = _menuBaseObject.Width;
            VerticalAlignment = System.Windows.VerticalAlignment.Top;
            // Alignment is fixed to top-right regardless of the model.
            HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            // With no groups, Items is left as it is (empty, or untouched when clearMenuItems is
            // false).
            if (_menuBaseObject.Groups.Count > 0)
            {
                foreach (StarMenuBaseGroup group in _menuBaseObject.Groups)
                {
                    // The group header is a TextBlock so AdjustToPresAppearance can set underline
                    // on it. GroupitemOnClick reads Header as a string, so group clicks carry no
                    // title; an execute event then takes the TextBlock's text.
                    Syncfusion.Windows.Shared.MenuItemAdv groupitem = new Syncfusion.Windows.Shared.MenuItemAdv { Height = 35 };
                    // The header starts with Caption; for language index 1, 2 or 3 the matching
                    // CaptionLangN replaces it only when non-empty. Example: index 2 with an empty
                    // CaptionLang2 keeps Caption; index 0 or 4 always keeps Caption.
                    groupitem.Header = new TextBlock { Text = group.Caption };
                    if (ProjectGloableSettings.LanguageIndex == 1 && !string.IsNullOrEmpty(group.CaptionLang1))
                    {
                        ((TextBlock)groupitem.Header).Text = group.CaptionLang1;
                    }
                    else if (ProjectGloableSettings.LanguageIndex == 2 && !string.IsNullOrEmpty(group.CaptionLang2))
                    {
                        ((TextBlock)groupitem.Header).Text = group.CaptionLang2;
                    }
                    else if (ProjectGloableSettings.LanguageIndex == 3 && !string.IsNullOrEmpty(group.CaptionLang3))
                    {
                        ((TextBlock)groupitem.Header).Text = group.CaptionLang3;
                    }
                    // GetIcon4Menu returns an empty string for image types it does not map, and
                    // then no icon is set.
                    if (group.MenuGroupImageType != EImageType.Noimage)
                    {
                        string sIcon = GetIcon4Menu(group.MenuGroupImageType);
                        if (!string.IsNullOrEmpty(sIcon))
                        {
                            // The constructor assigns PresAppearance only when the StarObj has a
                            // PresObj. Without it, the default font size is used.
                            groupitem.Icon = GeneralHelper.TextBlockSegoe(sIcon, PresAppearance?.FontData.SizeInPoints > 0
                                ? StyleHelper.PointsToPixels(PresAppearance.FontData.SizeInPoints)
                                : StyleHelper.PointsToPixels(StyleHelper.DefaultFontSize));
                        }
                    }

                    // The group is not a StarMenuBaseItem itself, so a synthetic tag copies its
                    // action, key, parameter and function name, letting GroupitemOnClick handle a
                    // group click the same way as an item click. Its Caption is not set.
                    var groupTag = new StarMenuBaseItem();
                    groupTag.MenuAction = group.MenuGroupAction;
                    groupTag.Key = group.Key;
                    groupTag.StringParameter = group.StringParameter;
                    groupTag.VbFunctionName = group.VbFunctionName;
                    // Only dimension groups get a master id; the OpenMenuDim branch of
                    // GroupitemOnClick uses it to find the dimension.
                    if (group.MenuGroupType == EMenuGroupType.Dimension)
                    {
                        groupTag.DimId.MasterId = group.DimId;
                    }
                    // Two-way link: UpdateAllFavorites, SetElementSelections and
                    // AdjustToPresAppearance find the visual item through group.Tag, and
                    // GroupitemOnClick finds the model through groupitem.Tag.
                    group.Tag = groupitem;
                    groupitem.Tag = groupTag;
                    groupitem.Click += GroupitemOnClick;
                    foreach (StarMenuBaseItem menuBaseItem in group.Items)
                    {
                        Syncfusion.Windows.Shared.MenuItemAdv item = new Syncfusion.Windows.Shared.MenuItemAdv();
                        item.Tag = menuBaseItem;
                        // Child headers are plain strings, so GroupitemOnClick receives the
                        // displayed caption as its title.
                        item.Header = menuBaseItem.Caption;
                        if (ProjectGloableSettings.LanguageIndex == 1 && !string.IsNullOrEmpty(menuBaseItem.CaptionLang1))
                        {
                            item.Header = menuBaseItem.CaptionLang1;
                        }
                        else if (ProjectGloableSettings.LanguageIndex == 2 && !string.IsNullOrEmpty(menuBaseItem.CaptionLang2))
                        {
                            item.Header = menuBaseItem.CaptionLang2;
                        }
                        else if (ProjectGloableSettings.LanguageIndex == 3 && !string.IsNullOrEmpty(menuBaseItem.CaptionLang3))
                        {
                            item.Header = menuBaseItem.CaptionLang3;
                        }
                        item.Click += GroupitemOnClick;
                        // Stored so model code can reach the visual item for this menu entry.
                        menuBaseItem.Tag = item;
                        if (menuBaseItem.ImageType != EImageType.Noimage)
                        {
                            string sIcon = GetIcon4Menu(menuBaseItem.ImageType);
                            if (!string.IsNullOrEmpty(sIcon))
                            {
                                item.Icon = GeneralHelper.TextBlockSegoe(sIcon, PresAppearance?.FontData.SizeInPoints > 0
                                    ? StyleHelper.PointsToPixels(PresAppearance.FontData.SizeInPoints)
                                    : StyleHelper.PointsToPixels(StyleHelper.DefaultFontSize));
                            }
                        }
                        groupitem.Items.Add(item);
                    }
                    // Only changes anything when the group's action is Favoriton; it runs before
                    // the group is added to Items, filling the favorites children from user
                    // settings.
                    UpdateFavorites(groupitem);
                    Items.Add(groupitem);
                }
            }
        }
        catch (Exception ex)
        {
            // Exceptions are only logged, so the menu may hold just the groups added before the
            // failure.
            GeneralControlsHelper.WriteToDebug(ex, 212, "BuildMenu");
        }
    }

    /// <summary>
    /// Maps an image type to a one-character glyph string for GeneralHelper.TextBlockSegoe; any
    /// type without a case, including Noimage, yields an empty string and callers then skip the
    /// icon.
    /// </summary>
    private string GetIcon4Menu(EImageType eImageType)
    {
        string sFontIcon = string.Empty;

        switch (eImageType)
        {
            case EImageType.HomePage:
                sFontIcon = "\xE734";
                break;
            case EImageType.Favorite:
                sFontIcon = "\xE710";
                break;
            case EImageType.Filter:
                sFontIcon = "\xE773";
                break;
            case EImageType.Settings:
                sFontIcon = "\xE713";
                break;
            case EImageType.Remove:
                sFontIcon = "\xE738";
                break;
            case EImageType.RemoveFrom:
                sFontIcon = "\xECC9";
                break;
            case EImageType.Save:
                sFontIcon = "\xE74E";
                break;
            case EImageType.Reload:
                sFontIcon = "\xE749";
                break;
            case EImageType.Mail:
                sFontIcon = "\xE715";
                break;
            case EImageType.ArrowUp:
                sFontIcon = "\xE971";
                break;
            case EImageType.ArrowDown:
                sFontIcon = "\xE972";
                break;
            case EImageType.Back:
                sFontIcon = "\xE973";
                break;
            case EImageType.Forward:
                sFontIcon = "\xE974";
                break;
            case EImageType.Calendar:
                sFontIcon = "\xED28";
                break;
            case EImageType.ZoomIn:
                sFontIcon = "\xE8A3";
                break;
            case EImageType.ZoomOut:
                sFontIcon = "\xE71F";
                break;
            case EImageType.Help:
                sFontIcon = "\xE946";
                break;
            case EImageType.Chart:
                sFontIcon = "\xE9D2";
                break;
            case EImageType.Export:
                sFontIcon = "\xEDE1";
                break;
            case EImageType.Import:
                sFontIcon = "\xEDE2";
                break;
            case EImageType.Cut:
                sFontIcon = "\xE8C6";
                break;
            case EImageType.Paste:
                sFontIcon = "\xE77F";
                break;
            case EImageType.Start:
                sFontIcon = "\xE80F";
                break;
            case EImageType.Grid:
                sFontIcon = "\xEF31";
                break;
        }

        return sFontIcon;
    }

    private void OnMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
    {
    }

    /// <summary>
    /// Replaces all children of gitem with one item per element of stardim, in element order. A
    /// null stardim or null Elements leaves the existing children untouched.
    /// </summary>
    public void AddDimensionMenus(Syncfusion.Windows.Shared.MenuItemAdv gitem, StarMenuBaseGroup group, StarDim stardim)
    {
        if (stardim != null)
        {
            string shift = "                      ";
            if (stardim.Elements != null)
            {
                gitem.Items.Clear();
                foreach (StarElement elem in stardim.Elements)
                {
                    Syncfusion.Windows.Shared.MenuItemAdv item = new Syncfusion.Windows.Shared.MenuItemAdv();
                    item.Header = "";
                    if (elem.Lvl > 0)
                    {
                        // Indents by prefixing one space per level, e.g. Lvl 3 gives three spaces
                        // before the caption. Lvl must not exceed the padding string's length, or
                        // Substring throws.
                        item.Header = shift.Substring(0, elem.Lvl);
                    }
                    item.Header = item.Header + elem.Caption;
                    // These items carry no Tag, so GroupitemOnClick falls back to the parent
                    // item's tag and gets the indented caption as its title.
                    item.Click += GroupitemOnClick;
                    gitem.Items.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the favorites children of a Favoriton group: it removes the favorites entries
    /// already present and appends one entry per page name in the user settings, keeping any
    /// configured children in front of them. Items with any other tag are ignored.
    /// </summary>
    public void UpdateFavorites(Syncfusion.Windows.Shared.MenuItemAdv parentmenuItem)
    {
        StarMenuBaseItem gitemTag = parentmenuItem.Tag as StarMenuBaseItem;
        if (gitemTag != null && gitemTag.MenuAction == EMenuAction.Favoriton)
        {
            List<Syncfusion.Windows.Shared.MenuItemAdv> tmp = new List<Syncfusion.Windows.Shared.MenuItemAdv>();
            // After the first call the cached item wins, so only one favorites group is kept up to
            // date even if several groups carry Favoriton.
            if (_favoriteItem != null)
            {
                parentmenuItem = _favoriteItem;
            }

            _favoriteItem = parentmenuItem;
            // Matches are collected first and removed afterwards, because removing from Items
            // while enumerating it would break the enumeration.
            foreach (Syncfusion.Windows.Shared.MenuItemAdv item in parentmenuItem.Items)
            {
                StarMenuBaseItem itemTag = item.Tag as StarMenuBaseItem;
                if (itemTag != null && itemTag.MenuAction == EMenuAction.Favoriton)
                {
                    tmp.Add(item);
                }
            }

            foreach (Syncfusion.Windows.Shared.MenuItemAdv mift in tmp)
            {
                parentmenuItem.Items.Remove(mift);
            }

            // With no user settings the old favorites are already removed, so the group is left
            // with only its non-favorites children.
            if (_starMainPage.StarSettings.UserSettings == null)
            {
                return;
            }
            foreach (string pagename in _starMainPage.StarSettings.UserSettings?.FavoritePages)
            {
                Syncfusion.Windows.Shared.MenuItemAdv item = new Syncfusion.Windows.Shared.MenuItemAdv();
                // Each entry gets a fresh tag whose Caption is the page name; GroupitemOnClick
                // needs a non-empty Caption to run a Favoriton click.
                StarMenuBaseItem itemTag = new StarMenuBaseItem();
                item.Header = pagename;
                itemTag.Caption = pagename;
                itemTag.MenuAction = EMenuAction.Favoriton;
                item.Tag = itemTag;
                item.Click += GroupitemOnClick;
                parentmenuItem.Items.Add(item);
            }
        }
    }

    /// <summary>
    /// Mirrors the favorites list into the dimension found by a fixed caption, then refills the
    /// page controls that display it. If no such dimension exists, nothing is changed.
    /// </summary>
    private void UpdateFavoritesDim()
    {
        StarDim favDim = _starMainPage.MetaData.Dims.GetDimByCaption("Favoriten-Liste");
        if (favDim != null)
        {
            favDim.Elements.Clear();
            foreach (string pagename in _starMainPage.StarSettings.UserSettings.FavoritePages)
            {
                // Caption and ID are both the page name, so the element can be found by either.
                StarElement elem = new StarElement();
                elem.Caption = pagename;
                elem.ID = pagename;
                favDim.Elements.Add(elem);
            }

            // Walks every page and every object on it; pages with no objects are skipped.
            foreach (StarPage page in _starMainPage)
            {
                if (page.Count != 0)
                {
                    foreach (StarObj obj in page)
                    {
                        // List boxes and both combo kinds are refilled only when bound to the
                        // favorites dimension.
                        if (obj.SilverlightControlWrappedFe is ListBox listControlData)
                        {
                            if (obj.PresObj is ListBoxBaseObj listData && listData.StarDim.Caption == "Favoriten-Liste")
                            {
                                listControlData.FillUserControl(obj, listData.StarDim);
                            }
                        }
                        else if (obj.SilverlightControlWrappedFe is ComboBoxEx comboDataEx)
                        {
                            if (obj.PresObj is ComboBaseObj comboData && comboData.StarDim.Caption == "Favoriten-Liste")
                            {
                                comboDataEx.FillUserControl(obj, comboData.StarDim);
                            }
                        }
                        else if (obj.SilverlightControlWrappedFe is CommonControls.Controls.LanravanComboTree.LanravanComboTree comboTree)
                        {
                            if (obj.PresObj is ComboBaseObj comboData && comboData.StarDim.Caption == "Favoriten-Liste")
                            {
                                comboTree.FillUserControl(obj, obj.ItemsObj, comboData.StarDim, obj.WcfConnector);
                            }
                        }
                        else if (obj.SilverlightControlWrappedFe is CheckedListBox checkedListBox)
                        {
                            // Checked list boxes are refilled with their own dimension, whichever
                            // dimension that is.
                            if (obj.PresObj is CheckedListBoxBaseObj checkedListBoxData)
                            {
                                checkedListBox.FillUserControl(obj, checkedListBoxData.StarDim);
                            }
                        }
                        // A separate if rather than an else-if, so tree objects are tested after
                        // the chain above; they too are refilled with their own dimension
                        // regardless of caption.
                        if (obj.SilverlightControlWrappedFe is Tree tree)
                        {
                            if (obj.PresObj is TreeBaseObj treeData)
                            {
                                tree.FillUserControl(obj, treeData.StarDim);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the first favorites group that has a visual item and stops there. GroupitemOnClick
    /// calls it at the start of every click and after each favorites edit, so the menu follows the
    /// current settings.
    /// </summary>
    public void UpdateAllFavorites()
    {
        if (_menuBaseObject.Groups.Count > 0)
        {
            foreach (StarMenuBaseGroup group in _menuBaseObject.Groups)
            {
                if (group.MenuGroupAction == EMenuAction.Favoriton)
                {
                    Syncfusion.Windows.Shared.MenuItemAdv item = group.Tag as Syncfusion.Windows.Shared.MenuItemAdv;
                    if (item != null)
                    {
                        UpdateFavorites(item);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shared click handler for every generated item. Being async void, its caller resumes at the
    /// first await, and exceptions are not returned to the caller.
    /// </summary>
    private async void GroupitemOnClick(object sender, RoutedEventArgs e)
    {
        // No menu action runs while events are globally blocked or the page is in designer mode.
        if (StarMainPage.BlockAllEvents || _starMainPage.StarSettings.DesignerMode == EDesignerMode.Design)
        {
            return;
        }

        // Captured before any await: a click counts as user-initiated only when no page build and
        // no user-triggered build is in progress.
        bool calledfromuser = !_starMainPage.BuildCompletePageInProgress && !_starMainPage.isBuildingObjectByUser;
        UpdateAllFavorites();
        Syncfusion.Windows.Shared.MenuItemAdv item = (sender as Syncfusion.Windows.Shared.MenuItemAdv)!;
        // Null for group items, whose header is a TextBlock; child items and favorites entries
        // give their string header.
        string title = item.Header as string;
        // Only top-level group items have the MenuObject as parent; for child items this stays
        // null.
        MenuObject parent = item.Parent as MenuObject;
        StarMenuBaseItem starBaseItem = item.Tag as StarMenuBaseItem;
        // Items without a tag (dimension element entries) take the tag of the item that contains
        // them.
        if (starBaseItem == null)
        {
            Syncfusion.Windows.Shared.MenuItemAdv parentItem = item.Parent as Syncfusion.Windows.Shared.MenuItemAdv;
            if (parentItem != null)
            {
                starBaseItem = parentItem.Tag as StarMenuBaseItem;
            }
        }

        if (starBaseItem != null)
        {
            bool doit = false;
            ServerAction starSilverlightAction = new ServerAction();
            switch (starBaseItem.MenuAction)
            {
                // Favorites entries send ExecuteEvent with the page name. A group header with this
                // action has an empty synthetic Caption and is only logged.
                case EMenuAction.Favoriton:
                    if (!string.IsNullOrEmpty(starBaseItem.Caption))
                    {
                        if (title != null)
                        {
                            var pagename = title;
                            // The page name is the text before the first colon, trimmed: "Orders :
                            // North" gives "Orders". A colon at position 0 or no colon keeps the
                            // whole title.
                            int i = title.IndexOf(':');
                            if (i > 0)
                            {
                                pagename = title.Substring(0, i);
                                pagename = pagename.TrimEnd();
                            }

                            starSilverlightAction.ActionType = EActionType.ExecuteEvent;
                            starSilverlightAction.Parameter = pagename;
                            doit = true;
                        }
                    }
                    else
                    {
                        PrinoVia.Helpers.Logger.Log(starBaseItem.MenuAction);
                    }
                    break;
                case EMenuAction.AddCurrentPage2Favoriten:
                    // The favorites key is the page text, plus " : alias" when the page has an
                    // alias, e.g. "Orders" with alias "North" becomes "Orders : North".
                    string cfavname = _starMainPage.ActPage.PageName.Text;
                    if (!string.IsNullOrEmpty(_starMainPage.ActPage.PageName.Alias))
                    {
                        string alias = _starMainPage.ActPage.PageName.Alias;
                        cfavname = string.Format("{0} : {1}", cfavname, alias);
                    }

                    // Duplicates are refused with an info dialog. On add, the menu and dimension
                    // are refreshed, server actions are unblocked and the list is written before
                    // the confirmation dialog appears.
                    if (!_starMainPage.StarSettings.UserSettings.FavoritePages.Contains(cfavname))
                    {
                        _starMainPage.StarSettings.UserSettings.FavoritePages.Add(cfavname);
                        UpdateAllFavorites();
                        UpdateFavoritesDim();
                        _starMainPage.BuildActions.BlockServerActions = false;
                        _starMainPage.WcfServerFunctions.WriteUserFavorites();
                        string possibleError = string.Format($"{$"AddSeitezuFavorit".GetLocalized()}", _starMainPage.ActPage.PageName.Text);
                        await _starMainPage.DialogService.ShowInfoDialogAsync(possibleError, "OK", "LANRAVAN.starlight+", width: 500);
                    }
                    else
                    {
                        string possibleError = string.Format($"{$"SeiteFavoritenvorhanden".GetLocalized()}", _starMainPage.ActPage.PageName.Text);
                        await _starMainPage.DialogService.ShowInfoDialogAsync(possibleError, "OK", "LANRAVAN.starlight+", width: 500);
                    }
                    break;
                case EMenuAction.RemoveAllFavorites:
                    // Runs only when favorites exist and the user confirms with OK; otherwise
                    // nothing changes.
                    if (_starMainPage.StarSettings.UserSettings.FavoritePages != null && _starMainPage.StarSettings.UserSettings.FavoritePages.Count > 0)
                    {
                        string message = "RemoveAllFavorites".GetLocalized();

                        if (await _starMainPage.DialogService.ShowContentDialogWithResultAsync(message, "", "Ok", "cancel", width: 500) == DialogResult.OK)
                        {
                            _starMainPage.StarSettings.UserSettings.FavoritePages.Clear();
                            UpdateAllFavorites();
                            UpdateFavoritesDim();
                            _starMainPage.BuildActions.BlockServerActions = false;
                            _starMainPage.WcfServerFunctions.WriteUserFavorites();
                            await _starMainPage.DialogService.ShowInfoDialogAsync("RemoveAllPagesFromFavorites".GetLocalized(), "OK", "LANRAVAN.starlight+", width: 500);
                        }
                    }
                    break;
                case EMenuAction.RemoveCurrentPageFromFavoriten:
                    // The key is built as in the add case, so an exact match removes the entry
                    // stored for the current page and alias.
                    string pname = _starMainPage.ActPage.PageName.Text;
                    if (!string.IsNullOrEmpty(_starMainPage.ActPage.PageName.Alias))
                    {
                        string alias = _starMainPage.ActPage.PageName.Alias;
                        pname = string.Format("{0} : {1}", pname, alias);
                    }

                    if (_starMainPage.StarSettings.UserSettings.FavoritePages.Contains(pname))
                    {
                        _starMainPage.StarSettings.UserSettings.FavoritePages.Remove(pname);
                        UpdateAllFavorites();
                        UpdateFavoritesDim();
                        _starMainPage.BuildActions.BlockServerActions = false;
                        _starMainPage.WcfServerFunctions.WriteUserFavorites();
                        string possibleError = string.Format($"{$"RemovePageFromFavorites".GetLocalized()}", _starMainPage.ActPage.PageName.Text);
                        await _starMainPage.DialogService.ShowInfoDialogAsync(possibleError, "OK", "LANRAVAN.starlight+", width: 500);
                    }
                    else
                    {
                        // Fallback when no exact key exists: the first favorite that starts with
                        // the bare page text is removed, e.g. "Orders : North" for page "Orders".
                        // The break ends the loop right after the list is changed.
                        pname = _starMainPage.ActPage.PageName.Text;
                        bool toRemoved = false;
                        foreach (string s in _starMainPage.StarSettings.UserSettings.FavoritePages)
                        {
                            if (s.StartsWith(pname))
                            {
                                _starMainPage.StarSettings.UserSettings.FavoritePages.Remove(s);
                                toRemoved = true;
                                UpdateAllFavorites();
                                UpdateFavoritesDim();
                                _starMainPage.BuildActions.BlockServerActions = false;
                                _starMainPage.WcfServerFunctions.WriteUserFavorites();
                                break;
                            }
                        }

                        if (toRemoved)
                        {
                            string possibleError = string.Format($"{$"RemovePageFromFavorites".GetLocalized()}", _starMainPage.ActPage.PageName.Text);
                            await _starMainPage.DialogService.ShowInfoDialogAsync(possibleError, "OK", "LANRAVAN.starlight+", width: 500);
                        }
                    }

                    break;
                // Both toggles run immediately through StarObj, and doit stays false so nothing is
                // sent to the server afterwards.
                case EMenuAction.ToggleLeftButtonberiste:
                    starSilverlightAction.ActionType = EActionType.ToggleLeftPanel;
                    await StarObj.ExecuteInternalAction(this, starSilverlightAction, true, false, false);
                    doit = false;
                    break;
                case EMenuAction.ToggleRibbonBar:
                case EMenuAction.ToggleProjektbuttons:
                    starSilverlightAction.ActionType = EActionType.ToggleStarRibbon;
                    await StarObj.ExecuteInternalAction(this, starSilverlightAction, true, false, false);
                    doit = false;
                    break;
                case EMenuAction.Voidfunction:
                    starSilverlightAction.ActionType = EActionType.VoidFunction;
                    doit = true;
                    break;
                case EMenuAction.OpenDefaultbrowser:
                    starSilverlightAction.ActionType = EActionType.OpenUrlImDefaultBrowser;
                    doit = true;
                    break;
                // The item's function name is the script to run and the title is its argument. The
                // UiD and event values are fixed.
                case EMenuAction.Localfunctioncall:
                    starSilverlightAction.ActionType = EActionType.CallLocalFunction;
                    starSilverlightAction.Parameter = starBaseItem.VbFunctionName;
                    starSilverlightAction.Parameter1 = title;
                    starSilverlightAction.ActionEvent = EActionEvent.BeforeRefreshInFormrow;
                    starSilverlightAction.UiD = "181818";
                    // Without a function name on the item, the function name and then the string
                    // parameter of the tag on the parent MenuObject are tried. For child items the
                    // parent is null, so this step is skipped.
                    if (starSilverlightAction.Parameter == null)
                    {
                        StarMenuBaseItem gitemTag = parent?.Tag as StarMenuBaseItem;
                        if (gitemTag != null)
                        {
                            starSilverlightAction.Parameter = gitemTag.VbFunctionName;
                            if (starSilverlightAction.Parameter == null)
                            {
                                starSilverlightAction.Parameter = gitemTag.StringParameter;
                            }
                        }
                    }

                    doit = true;
                    break;
                case EMenuAction.ExecuteEvent:
                    // A string parameter is preferred and marked with BoolParam1; otherwise only
                    // top-level group items use their header text, read from the TextBlock because
                    // their title is null.
                    if (!string.IsNullOrEmpty(starBaseItem.StringParameter))
                    {
                        starSilverlightAction.Parameter = starBaseItem.StringParameter;
                        starSilverlightAction.BoolParam1 = true;
                    }

                    if (parent != null && string.IsNullOrEmpty(starSilverlightAction.Parameter))
                    {
                        starSilverlightAction.Parameter = title ?? (item.Header as TextBlock)?.Text;
                    }
                    starSilverlightAction.ActionType = EActionType.ExecuteEvent;
                    // The parameter is trimmed before sending; an empty parameter means nothing is
                    // dispatched.
                    if (!string.IsNullOrEmpty(starSilverlightAction.Parameter))
                    {
                        if (starSilverlightAction.Parameter != null)
                        {
                            starSilverlightAction.Parameter = starSilverlightAction.Parameter.Trim();
                        }
                        doit = true;
                    }
                    break;
                case EMenuAction.OpenGaif:
                    starSilverlightAction.ActionType = EActionType.OpenUrl;
                    starSilverlightAction.Parameter = starBaseItem.StringParameter;
                    doit = true;
                    break;
                // Returns directly, so the dispatch step below is skipped.
                case EMenuAction.BeendeApplication:
                    await _starMainPage.ExitApplication(true);
                    return;
                case EMenuAction.OpenMenuDim:
                    // A user click marks a user-triggered build on the main page; calledfromuser
                    // itself keeps the value captured earlier.
                    if (calledfromuser)
                    {
                        _starMainPage.isBuildingObjectByUser = true;
                    }

                    starSilverlightAction.ActionType = EActionType.OpenMenuDim;
                    starSilverlightAction.Parameter = starBaseItem.DimId.MasterId;
                    StarElement element;
                    // On the first click the element id is resolved from the title and cached on
                    // the tag, so later clicks reuse it. If the caption is not found, an info
                    // dialog is shown and processing continues.
                    if (starBaseItem.ElementId == null)
                    {
                        element = _starMainPage.MetaData.Dims.GetElementByCaption(starBaseItem.DimId, title, ESearchOption.OnlyMasterid);
                        if (element != null)
                        {
                            starBaseItem.ElementId = element.ID;
                        }
                        else
                        {
                            string possiblError = string.Format("Element nicht gefunden: {0}".GetLocalized(), title);
                            await _starMainPage.DialogService.ShowInfoDialogAsync(possiblError, "OK", "LANRAVAN.starlight+", width: 500);
                        }
                    }
                    else
                    {
                        element = _starMainPage.MetaData.Dims.GetElementByCaption(starBaseItem.DimId, title, ESearchOption.OnlyMasterid);
                    }

                    StarDim dim = _starMainPage.MetaData.Dims.GetDimByMasterId(starBaseItem.DimId);
                    // The actual element is set and the action is dispatched only when the
                    // dimension exists.
                    if (dim != null)
                    {
                        _starMainPage.SetActualElement(dim, element, false, true);
                        starSilverlightAction.Parameter1 = starBaseItem.ElementId;
                        starSilverlightAction.Parameter2 = title;
                        doit = true;
                    }
                    break;
                default:
                    PrinoVia.Helpers.Logger.Log(starBaseItem.MenuAction);
                    break;
            }

            if (doit)
            {
                // Local functions go to the script runner; every other action goes to the server
                // function call, labelled as coming from the menu and flagged with calledfromuser.
                if (starSilverlightAction.ActionType == EActionType.CallLocalFunction)
                {
                    await _starMainPage.BuildScripts.ExecuteObjectScript(StarObj as StarObj, starSilverlightAction).ConfigureAwait(true);
                }
                else
                {
                    await _starMainPage.LanravanObjectServerFunctions.CallServerFunction("Menü", starSilverlightAction, StarObj, true, calledfromuser);
                }
            }
        }
    }

    /// <summary>
    /// Replays current dimension selections into the menu: for each dimension group whose dimension
    /// has an actual element, the group header becomes that element's caption and a click is
    /// simulated.
    /// </summary>
    public void SetElementSelections()
    {
        if (_menuBaseObject.Groups.Count > 0)
        {
            if (_dimMenuItems == null)
            {
                _dimMenuItems = new List<Syncfusion.Windows.Shared.MenuItemAdv>();
                _dims = new List<StarDim>();
                foreach (StarMenuBaseGroup group in _menuBaseObject.Groups)
                {
                    if (group.MenuGroupType == EMenuGroupType.Dimension && group.ItemInfos != null)
                    {
                        // The dimension may be null; it is stored anyway so _dims stays
                        // index-aligned with _dimMenuItems.
                        StarDim dim = _starMainPage.GetDimFromDimId(group.ItemInfos.DimId, true);
                        Syncfusion.Windows.Shared.MenuItemAdv item = group.Tag as Syncfusion.Windows.Shared.MenuItemAdv;
                        _dimMenuItems.Add(item);
                        _dims.Add(dim);
                    }
                }
            }

            int i = 0;
            foreach (Syncfusion.Windows.Shared.MenuItemAdv item in _dimMenuItems)
            {
                StarDim dim = _dims[i];
                if (dim != null && dim.ActualElementID != null)
                {
                    foreach (StarElement element in dim.Elements)
                    {
                        if (element.ID == dim.ActualElementID)
                        {
                            PrinoVia.Helpers.Logger.Log("SetMenuElement " + element.Caption);
                            // Replacing the TextBlock header with a string makes the caption the
                            // click title, and AdjustToPresAppearance can no longer underline this
                            // header.
                            item.Header = element.Caption;
                            // Null event args are passed because the handler reads only sender;
                            // the call returns at the handler's first await.
                            GroupitemOnClick(item, null);
                            break;
                        }
                    }
                }

                i++;
            }

            // i now equals the number of dimension group items processed.
            PresHelper.WriteToDebug((double)i, 1369, "SetElementSelections");
        }
    }

    /// <summary>
    /// Applies colors, font and border from presAppearance, with a fallback for each empty value,
    /// then sets underline on group headers. A null appearance changes nothing.
    /// </summary>
    public void AdjustToPresAppearance(PresAppearance presAppearance)
    {
        if (presAppearance == null)
        {
            return;
        }
        Background = presAppearance.BackColor.isEmpty ? StyleHelper.TransparentBrush : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);
        Foreground = presAppearance.ForeColor.isEmpty ? StyleHelper.BlackBrush : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.ForeColor);
        // A non-positive point size uses the default size, converted to pixels like the configured
        // size.
        FontSize = presAppearance.FontData.SizeInPoints > 0 ? StyleHelper.PointsToPixels(presAppearance.FontData.SizeInPoints) : StyleHelper.PointsToPixels(StyleHelper.DefaultFontSize);
        FontFamily = string.IsNullOrEmpty(presAppearance.FontData.Name) ? new System.Windows.Media.FontFamily(StyleHelper.DefaultFontName) : new System.Windows.Media.FontFamily(presAppearance.FontData.Name);
        FontWeight = presAppearance.FontData.Bold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
        FontStyle = presAppearance.FontData.Italic ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;
        BorderBrush = presAppearance.BorderColor.isEmpty ? StyleHelper.BlackBrush : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BorderColor);
        // Zero is kept as no border; only a negative thickness falls back to 0.5.
        BorderThickness = presAppearance.BorderThickness >= 0 ? new Thickness(presAppearance.BorderThickness) : new Thickness(0.5);
        if (_menuBaseObject.Groups.Count > 0)
        {
            foreach (StarMenuBaseGroup group in _menuBaseObject.Groups)
            {
                Syncfusion.Windows.Shared.MenuItemAdv gitem = group.Tag as Syncfusion.Windows.Shared.MenuItemAdv;
                if (gitem != null)
                {
                    // Only headers that are still TextBlocks get the underline setting; headers
                    // replaced by SetElementSelections are skipped.
                    if (gitem.Header is TextBlock itemHeader)
                    {
                        itemHeader.TextDecorations = presAppearance.FontData.Underline ? System.Windows.TextDecorations.Underline : null;
                    }
                }
            }
        }
    }
}
