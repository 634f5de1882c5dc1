using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.PresInterfaces;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using CalvoVia.MetaInfos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Unity;
using static GalmeVo.WPF.Wiring.WpfContainerManager;
using static GalmeVo.WPF.ViewModels.DashboardDesigner.DashboardPagesTabViewModel;

namespace GalmeVo.WPF.Helpers
{
    using Appearance = CalvoVia.Appearance;
    using Controls = CalvoVia.Controls;
    using Functions = CalvoVia.Functions;
    using PresBaseObj = CalvoVia.Controls.PresBaseObj;
    using Project = CalvoVia.Project;

    /// <summary>
    /// Every member is static, so all callers in the process share one set of flags, offsets and
    /// cached services; each public entry point resolves the current StarMainPage from the Unity
    /// container instead of taking it as a parameter.
    /// </summary>
    public static class DashboardDesignerHelper
    {
        #region properties
        public static Project.PresPageS? CopiedPage { get; set; }
        /// <summary>
        /// Name of a newly added page that has not reached the server yet; after a Save that is not
        /// a check-in, a non-empty value makes Save check that page out and then reset this to an
        /// empty string.
        /// </summary>
        public static string? AddNewPageNameNotSaved { get; set; }
        /// <summary>
        /// Written by CheckOutWithAsking with the first page the server reports as free when the
        /// user declines to take over the active page; this class never reads it back.
        /// </summary>
        public static string? NewCurrentPageToSet { get; set; }
        /// <summary>
        /// Passed unchanged as the second argument of every CallWcfServerCheckOutCommandAsync call
        /// in this class.
        /// </summary>
        private const string _pw = "z21298dhgsdr76xbrzr7b4xr63";
        private static bool _changed;
        /// <summary>
        /// The setter acts only when the value really changes, so assigning the same value again
        /// neither resolves the main page nor touches it; a real change is copied onto
        /// StarMainPage.ActPageContentChanged.
        /// </summary>
        public static bool Changed
        {
            get => _changed;
            set
            {
                if (_changed != value)
                {
                    _changed = value;
                    // The pattern test means the flag is mirrored only when the resolved
                    // IStarMainPage is the concrete StarMainPage; any other implementation keeps
                    // just the backing field.
                    if (Container.Resolve<IStarMainPage>() is Presentation.MainPage.StarMainPage starMainPage)
                        starMainPage.ActPageContentChanged = value;
                }
            }
        }
        private static bool _changedForCollaboration;
        /// <summary>
        /// Same change-only pattern as Changed, mirrored onto
        /// ActPageContentForCollaborationChanged; Save clears both flags after a successful server
        /// call.
        /// </summary>
        public static bool ChangedForCollaboration
        {
            get => _changedForCollaboration;
            set
            {
                if (_changedForCollaboration != value)
                {
                    _changedForCollaboration = value;
                    if (Container.Resolve<IStarMainPage>() is Presentation.MainPage.StarMainPage starMainPage)
                        starMainPage.ActPageContentForCollaborationChanged = value;
                }
            }
        }
        public static DashboardPagesTabViewModel? DashboardPagesTabViewModel { get; set; }
        #endregion

        #region interface
        /// <summary>
        /// Blocks the calling thread until NewObjectAsync finishes and hands back its result,
        /// including null for layout, unknown or failed objects.
        /// </summary>
        public static IStarObj? NewObject(PresBaseObj.EObjectType type, PresBaseObj? newObj = null, string? _name = null, string? _text = null)
        {
            return NewObjectAsync(type, newObj, _name, _text).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Staggering offsets added to the base position of 200 so that objects created one after
        /// another do not sit exactly on top of each other. Each successful creation adds 20 to
        /// both; left wraps to 0 once it exceeds 400, top once it exceeds 200. Starting from 10,
        /// the first object lands at 210,210; after ten successes top has reached 210 and wraps, so
        /// the eleventh lands at top 200 while left keeps growing until it passes 400 after twenty.
        /// </summary>
        private static int leftOffset = 10;
        private static int topOffset = 10;

        /// <summary>
        /// Returns the created IStarObj, or null when the type is Layout, when the switch has no
        /// case for the type, or when building the visual object throws. Objects passed in as
        /// newObj are reused for some types and ignored for others, as the switch below shows;
        /// _name and _text override the generated name and caption only when non-empty.
        /// </summary>
        public static async Task<IStarObj?> NewObjectAsync(PresBaseObj.EObjectType type, PresBaseObj? newObj = null, string? _name = null, string? _text = null)
        {

            var starMainPage = Container.Resolve<IStarMainPage>() as Presentation.MainPage.StarMainPage;
            // The active page is marked as changed before the Layout test, so even a rejected
            // Layout request leaves the page flagged.
            starMainPage.ActPage.PresPage.SetChanged();
            //return if layout type
            if (type == PresBaseObj.EObjectType.Layout) return null;
            // One pass over the active page finds the highest ZIndex and counts the objects
            // already of the requested type; both feed the name and the z-order of the new object.
            var zIndex = 0;
            var count = 0;
            foreach (Presentation.MainPage.StarObj starObj in starMainPage.ActPage)
            {
                if (starObj.PresObj.ZIndex > zIndex) zIndex = starObj.PresObj.ZIndex;
                if (starObj.PresObj.ObjectType == type) count++;
            }
            string uid = Functions.Funcs.UniqeID(true); ;
            PresBaseObj? obj = null;

            // The name is the type's first name plus one more than the current count of that type,
            // e.g. with two buttons on the page the candidate becomes the first name followed by
            // 3.
            string name = CalvoVia.Functions.EnumUtils.FirstName(type) + (count + 1).ToString();
            // Every existing object whose name matches, ignoring case, makes the name grow by the
            // first three hexadecimal characters of a fresh GUID. Because the name changes inside
            // the loop, later objects are compared against the extended name, not the original
            // candidate.
            foreach (PresBaseObj existingObj in starMainPage.ActPage.PresPage.PageObjects)
            {
                if (existingObj.Name?.Equals(name, StringComparison.OrdinalIgnoreCase) == true)
                {
                    string guidExtension = Guid.NewGuid().ToString().Substring(0, 3);
                    name += guidExtension;
                }
            }
            // The same clash check runs against the layout page's objects, so a new object on a
            // content page cannot share a name with a layout object either; this check is skipped
            // when there is no layout page or it has no object list.
            if (starMainPage.LayoutPage?.PresPage?.PageObjects != null)
            {
                foreach (var layoutObject in starMainPage.LayoutPage.PresPage.PageObjects)
                {
                    if (layoutObject.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        string guidExtension = Guid.NewGuid().ToString().Substring(0, 3);
                        name += guidExtension;
                    }
                }
            }
            // Base position plus the staggering offsets; in grid mode further down these are
            // discarded and the object is placed at 0,0.
            int left = 200 + leftOffset;
            int top = 200 + topOffset;
            // A caller-supplied object only receives the base coordinates here; all its other
            // fields, including its own name and Uid, are kept.
            if (newObj != null)
            {
                newObj.leftbase = left;
                newObj.topbase = top;
            }

            // For most control types a non-null newObj is used as is and only a default object is
            // built otherwise; TreeMap, GroupBox, Thermometer, Excel, TimeLine, Gantt, SparkLine,
            // BulletGraph, both annotations and MonthCalendar always build a fresh object and
            // ignore newObj. The numbers after the position are the default width and height for
            // each type.
            switch (type)
            {
                // TreeMap and GroupBox are built with an empty text argument and receive a caption
                // made from the generated name plus "Caption" instead.
                case PresBaseObj.EObjectType.TreeMap:
                    obj = new Controls.TreeMapBaseObj(name, uid, "", left, top, 400, 400)
                    {
                        Text = name + "Caption"
                    };
                    break;
                case PresBaseObj.EObjectType.GroupBox:
                    obj = new Controls.GroupBoxBaseObj(name, uid, "", left, top, 250, 125)
                    {
                        Text = name + "Caption"
                    };
                    break;
                // A button without an appearance gets one with a black foreground colour; a
                // caller's button that already has an appearance keeps its own colours.
                case PresBaseObj.EObjectType.Button:
                    obj = newObj ?? new Controls.ButtonBaseObj(name, uid, name, left, top, 100, 25);
                    obj.Printable = true;
                    if (obj.PresAppearance == null)
                    {
                        obj.PresAppearance = new Appearance.PresAppearance();
                        obj.PresAppearance.ForeColor = StaticHelpers.ArgbColorsStar.ArgbFromWinColor(StaticHelpers.WinColor.Black);
                    }
                    break;
                case PresBaseObj.EObjectType.Label:
                    obj = newObj ?? new Controls.LabelBaseObj(name, uid, name, left, top, 100, 25);
                    obj.Printable = true;
                    break;
                case PresBaseObj.EObjectType.Thermometer:
                    obj = new Controls.ThermometerBaseObj(name, uid, name, left, top, 40, 300)
                    {
                        Printable = true,
                    };
                    break;
                case PresBaseObj.EObjectType.TextBox:
                    obj = newObj ?? new Controls.TextBoxBaseObj(name, uid, name, left, top, 100, 25);
                    obj.Printable = true;
                    break;
                case PresBaseObj.EObjectType.DataField:
                    obj = newObj ?? new Controls.DataFieldBaseObj(name, uid, name, left, top, 100, 25);
                    obj.Printable = true;
                    break;
                case PresBaseObj.EObjectType.RichTextBox:
                    obj = newObj ?? new Controls.RichTextBoxBaseObj(name, uid, name, left, top, 150, 75);
                    obj.Printable = true;
                    break;
                case PresBaseObj.EObjectType.RadioButton:
                    obj = newObj ?? new Controls.RadioButtonBaseObj(name, uid, name, left, top, 100, 25);
                    obj.Printable = true;
                    break;
                case PresBaseObj.EObjectType.CheckBox:
                    obj = newObj ?? new Controls.CheckBoxBaseObj(name, uid, name, left, top, 100, 25);
                    obj.Printable = true;
                    break;
                case PresBaseObj.EObjectType.WebBrowser:
                    obj = newObj ?? new Controls.WebBrowserBaseObj(name, uid, name, left, top, 600, 400);
                    break;
                case PresBaseObj.EObjectType.Excel:
                    obj = new Controls.ExcelBaseObj(name, uid, name, left, top, 600, 400);
                    break;

                case PresBaseObj.EObjectType.TimeLine:
                    obj = new Controls.TimeLine.TimeLineBaseObj(name, uid, name, left, top, 600, 400);
                    break;
                case PresBaseObj.EObjectType.Gantt:
                    obj = new Controls.Gantt.GanttBaseObj(name, uid, name, left, top, 600, 400);
                    break;
                case PresBaseObj.EObjectType.SparkLine:
                    obj = new Controls.SparkLine.SparkLineBaseObj(name, uid, name, left, top, 600, 400);
                    break;
                case PresBaseObj.EObjectType.BulletGraph:
                    obj = new Controls.BulletGraph.BulletGraphBaseObj(name, uid, name, left, top, 600, 400);
                    break;
                case PresBaseObj.EObjectType.TreeView:
                    obj = (newObj == null) ? new Controls.ItemObjects.TreeBaseObj(name, uid, name, left, top, 100, 300) : newObj;
                    obj.Printable = true;
                    break;
                case PresBaseObj.EObjectType.ComboBox:
                // ComboBox and ListComboBox share ComboBaseObj; the two are told apart later
                // because ObjectType is overwritten with the requested type.
                case PresBaseObj.EObjectType.ListComboBox:
                    obj = (newObj == null) ? new Controls.ItemObjects.ComboBaseObj(name, uid, name, left, top, 100, 25) : newObj;
                    obj.Printable = true;
                    break;
                case PresBaseObj.EObjectType.CheckedListBox:
                    obj = (newObj == null) ? new Controls.CheckedListBoxBaseObj(name, uid, name, left, top, 100, 25) : newObj;
                    obj.Printable = true;
                    break;
                case PresBaseObj.EObjectType.ListBox:
                    obj = (newObj == null) ? new Controls.ItemObjects.ListBoxBaseObj(name, uid, name, left, top, 100, 25) : newObj;
                    obj.Printable = true;
                    break;
                case PresBaseObj.EObjectType.AnnotationArrow:
                    obj = new Controls.Annotations.AnnotationArrowObj(name, uid, name, left, top, 100, 100);
                    break;
                case PresBaseObj.EObjectType.AnnotationBubble:
                    obj = new Controls.Annotations.AnnotationBubbleObj(name, uid, name, left, top, 50, 100);
                    break;
                // The calendar starts on today's date, taken from the local clock at creation
                // time.
                case PresBaseObj.EObjectType.MonthCalendar:
                    obj = new Controls.CalendarBaseObj(name, uid, name, left, top, 100, 25)
                    {
                        DateTime = System.DateTime.Today,
                        Printable = true,
                    };
                    break;
                case PresBaseObj.EObjectType.ImageBox:
                // Image and ImageBox share ImageBaseObj; the background is forced transparent even
                // on a caller's object, and a new appearance also gets a transparent background.
                case PresBaseObj.EObjectType.Image:
                    if (newObj == null)
                        obj = new Controls.ImageBaseObj(name, uid, name, left, top, 200, 200);
                    else
                        obj = newObj;
                    obj.BackColor = new Appearance.ArgbColor(0, 0, 0, 0) { isTransparent = true };
                    if (obj.PresAppearance == null)
                    {
                        obj.PresAppearance = new Appearance.PresAppearance();
                        obj.PresAppearance.BackColor = new Appearance.ArgbColor(0, 0, 0, 0);
                        obj.PresAppearance.BackColor.isTransparent = true;
                    }
                    obj.Printable = true;
                    break;
                case PresBaseObj.EObjectType.Map:
                    obj = (newObj == null) ? new Controls.Map.MapBaseObj(name, uid, name, left, top, 600, 500) : newObj;
                    obj.Printable = true;
                    break;
                case PresBaseObj.EObjectType.Chart:
                    obj = (newObj == null) ? new Controls.Graph.GraphBaseObj(name, uid, name, left, top, 600, 500) : newObj;
                    obj.Printable = true;
                    break;
                case PresBaseObj.EObjectType.Table:
                    obj = (newObj == null) ? new Controls.Table.TableBaseObj(name, uid, name, left, top, 600, 500) : newObj;
                    obj.Printable = true;
                    break;
                case PresBaseObj.EObjectType.Tacho:
                    obj = (newObj == null) ? new Controls.Tacho.TachoBaseObj(name, uid, name, left, top, 600, 500) : newObj;
                    obj.Printable = true;
                    break;
                case PresBaseObj.EObjectType.Shape:
                    obj = (newObj == null) ? new Controls.ShapeBaseObj(name, uid, name, left, top, 600, 500) : newObj;
                    obj.Printable = true;
                    break;
                case PresBaseObj.EObjectType.Toggle:
                    obj = (newObj == null) ? new Controls.ToggleBaseObj(name, uid, name, left, top, 600, 500) : newObj;
                    obj.Printable = true;
                    break;
                // The menu object is built with its parameterless constructor, so the generated
                // name and position are not passed in; only a new menu gets the standard groups.
                // The layout test is a case-insensitive search for "LAYOUT" in the active page's
                // name, which selects whether the Favorites group is added.
                case PresBaseObj.EObjectType.Menu:
                    obj = (newObj != null) ? newObj : new Controls.MenuBaseObj() { Printable = true };
                    if (newObj == null)
                        BuildStandartMenu((Controls.MenuBaseObj)obj, starMainPage.ActPage.PageName.Text.ToUpper().Contains("LAYOUT"));
                    break;
                // Any type without a case leaves obj null, so the method skips creation and falls
                // through to return null.
                default:
                    obj = null;
                    break;
            }

            if (obj is not null)
            {
                // Objects still without an appearance get an empty one here; for shapes it starts
                // with a border thickness of 1.
                if (obj.PresAppearance == null)
                {
                    obj.PresAppearance = new Appearance.PresAppearance();
                    if (obj.ObjectType == PresBaseObj.EObjectType.Shape)
                    {
                        obj.PresAppearance.BorderThickness = 1;
                    }
                }
                // An object passed in by the caller keeps its own Uid. The freshly generated one
                // is used only when none is set. A name and caption the caller asked for replace the
                // generated ones.
                if (String.IsNullOrEmpty(obj.Uid)) obj.Uid = uid;
                if (!String.IsNullOrEmpty(_name)) obj.Name = _name;
                if (!String.IsNullOrEmpty(_text)) obj.Text = _text;
                // ObjectType is set from the request, which keeps ComboBox and ListComboBox, and
                // Image and ImageBox, distinct even though they share a class.
                obj.ObjectType = type;
                // Two above the highest z-index found earlier, so the new object starts above
                // everything on the page; with a highest value of 5 it gets 7, and on an empty
                // page it gets 2.
                obj.ZIndex = zIndex + 2;
                obj.Visible = true;
                obj.Enabled = true;
                obj.HasPositiveObjectVisibilityPermissions = true;
                // Reference comparison: when the designer is editing the layout page itself, the
                // new object is flagged as a layout object.
                if (starMainPage.ActPage == starMainPage.LayoutPage)
                    obj.isLayoutObject = true;
                // In grid mode the object is placed in cell 1,1 with single spans, no margins and
                // stretch alignment. Its size is taken from the first column and row definitions,
                // whose ActualWidth and ActualHeight are filled in by DrawAllCols and DrawAllRows,
                // and left/top are reset to 0, replacing the staggered position. Both definition
                // lists need at least one entry here.
                if (starMainPage.ActPage.PresPage.UseGridInfo)
                {
                    obj.GridInfo = new Controls.StarObjGridInfo()
                    {
                        Column = 1,
                        Row = 1,
                        ColumnSpan = 1,
                        RowSpan = 1,
                        MarginButton = 0,
                        MarginLeft = 0,
                        MarginRight = 0,
                        MarginTop = 0,
                        HorizontalAlignment = (int)System.Windows.HorizontalAlignment.Stretch,
                        VerticalAlignment = (int)System.Windows.VerticalAlignment.Stretch,
                    };

                    obj.Width = starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions[0].ActualWidth;
                    obj.Height = starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions[0].ActualHeight;
                    obj.Left = 0;
                    obj.Top = 0;
                }
                // The busy indicator wraps the build of the visual object; the model object is
                // added to PageObjects, the page flags are raised and the offsets advanced only
                // after CreateStarObject returns, so a throwing build leaves the page and the
                // offsets as they were and the method returns null.
                try
                {
                    starMainPage.SetBusyIndicator("CreateStarObject", true);
                    IStarObj retVal = await starMainPage.BuilderOfObjects.CreateStarObject(starMainPage.ActPage, starMainPage.ActPage, starMainPage.ActPage,
                                                                    false, starMainPage.ActPage.PresPage, obj);
                    starMainPage.ActPage.PresPage.PageObjects.Add(obj);
                    // These are set directly on the main page rather than through the Changed and
                    // ChangedForCollaboration properties, so the static backing fields keep their
                    // previous values.
                    starMainPage.ActPageContentChanged = true;
                    starMainPage.ActPageContentForCollaborationChanged = true;
                    leftOffset += 20;
                    topOffset += 20;
                    if (leftOffset > 400) leftOffset = 0;
                    if (topOffset > 200) topOffset = 0;
                    return retVal;
                }
                catch
                {
                }
                finally
                {
                    // Runs on both the success and the failure path, so the indicator set above
                    // never stays visible.
                    starMainPage.ClearBusyIndicator("no source");
                }
            }
            return null;
        }
        #endregion
        #region private
        /// <summary>
        /// Appends, without clearing, two default groups to the menu: "MenuGroup 1" with items 1A
        /// and 1B, and "MenuGroup 2" with item 2A. Layout pages also receive a "Favorites" group
        /// whose three items carry image types and menu actions for adding a favorite, removing one
        /// and removing all.
        /// </summary>
        public static void BuildStandartMenu(Controls.MenuBaseObj initObj, bool isLayoutPage)
        {
            var baseLevel = new Project.StarMenuBaseGroup()
            {
                Caption = "MenuGroup 1",
            };
            var baseLevelChild = new Project.StarMenuBaseItem()
            {
                Caption = "MenuItem 1A"
            };

            baseLevel.Items.Add(baseLevelChild);
            // Reassigning the variable does not affect the item already added; the group keeps the
            // reference it was given.
            baseLevelChild = new Project.StarMenuBaseItem()
            {
                Caption = "MenuItem 1B"
            };
            baseLevel.Items.Add(baseLevelChild);// add child to menu
            initObj.Groups.Add(baseLevel);

            baseLevel = new Project.StarMenuBaseGroup()
            {
                Caption = "MenuGroup 2",
            };
            baseLevelChild = new Project.StarMenuBaseItem()
            {
                Caption = "MenuItem 2A"
            };
            baseLevel.Items.Add(baseLevelChild);// add child to menu
            initObj.Groups.Add(baseLevel); // add subMenu to standard menu

            // Content pages stop after the two plain groups; only layout pages go on to the
            // Favorites group.
            if (!isLayoutPage) return;

            baseLevel = new Project.StarMenuBaseGroup()
            {
                Caption = "Favorites",
            };
            baseLevel.MenuGroupImageType = Project.EImageType.CollectionBlue;
            baseLevel.MenuGroupAction = Project.EMenuAction.FavoriteFolderbutton;
            baseLevelChild = new Project.StarMenuBaseItem()
            {
                Caption = "Add Favorite",
            };
            baseLevelChild.ImageType = Project.EImageType.AddFavorite;
            baseLevelChild.MenuAction = Project.EMenuAction.AddFavoriteMenu;
            baseLevel.Items.Add(baseLevelChild);// add child to menu
            baseLevelChild = new Project.StarMenuBaseItem()
            {
                Caption = "Delete Favorite",
            };
            baseLevelChild.ImageType = Project.EImageType.RemoveFavorite;
            baseLevelChild.MenuAction = Project.EMenuAction.RemoveFavoriteMenu;
            baseLevel.Items.Add(baseLevelChild);// add child to menu

            baseLevelChild = new Project.StarMenuBaseItem()
            {
                Caption = "Delete all Favorites",
            };
            baseLevelChild.ImageType = Project.EImageType.DeleteAllFavorites;
            baseLevelChild.MenuAction = Project.EMenuAction.RemoveAllFavorites;
            baseLevel.Items.Add(baseLevelChild);// add child to menu
            initObj.Groups.Add(baseLevel);
        }

        /// <summary>
        /// Builds the server save list in a fixed order: the active page first, then the layout
        /// page, then every other page whose model reports Changed, and the project last. The
        /// layout page is included only when there are no settings or the developer owns the
        /// project. Each entry gets a new developer-history entry, and pages other than the active
        /// and layout ones are also stamped with the repository page version.
        /// </summary>
        private static List<Project.SaveStarLight> GetSaveList(Presentation.MainPage.StarMainPage starMainPageIn, IStarSettings? starSettingsIn, bool checkin)
        {
            List<Project.SaveStarLight> retVal = new();
            Project.SaveStarLight temp = new Project.SaveStarLight();
            temp.Page = starMainPageIn.ActPage.PresPage;
            temp.SaveType = Project.SaveStarLight.ESaveType.Page;
            // The history is updated before the plain comment is cleared, because UpdateHistory
            // falls back to that plain text when there is no rich-text comment; reversing the two
            // lines would record an empty comment.
            temp.Page.DeveloperHistories = UpdateHistory(temp.Page.DeveloperHistories, starSettingsIn, temp.Page.CommentPlainText, temp.Page.Comment);
            temp.Page.CommentPlainText = string.Empty;
            // The check-in flag is set on page entries only; the project entry added at the end
            // does not set it.
            temp.CheckIn = checkin;
            retVal.Add(temp);
            if (starMainPageIn.LayoutPage != null && starMainPageIn.LayoutPage.PresPage != null)
            {
                if (starSettingsIn == null || starSettingsIn.DeveloperOwnsProject)
                {
                    temp = new Project.SaveStarLight();
                    temp.Page = starMainPageIn.LayoutPage.PresPage;
                    temp.SaveType = Project.SaveStarLight.ESaveType.Page;
                    temp.Page.DeveloperHistories = UpdateHistory(temp.Page.DeveloperHistories, starSettingsIn, temp.Page.CommentPlainText, temp.Page.Comment);
                    temp.Page.CommentPlainText = string.Empty;
                    temp.CheckIn = checkin;
                    retVal.Add(temp);
                }
            }
            foreach (Presentation.MainPage.StarPage starPage in starMainPageIn)
            {
                if (starPage != starMainPageIn.ActPage && starPage.PresPage != null)
                {
                    if (starPage.PresPage.Changed)
                    {
                        temp = new Project.SaveStarLight();
                        temp.Page = starPage.PresPage;
                        temp.CheckIn = checkin;
                        temp.Page.DeveloperHistories = UpdateHistory(temp.Page.DeveloperHistories, starSettingsIn, temp.Page.CommentPlainText, temp.Page.Comment);
                        temp.Page.PageVersion = CalvoVia.ServerVersion.RepositoryPageVersion;
                        temp.SaveType = Project.SaveStarLight.ESaveType.Page;
                        retVal.Add(temp);
                    }
                }
            }
            // The project receives a history entry on every save as well, built from its own
            // comment, and its plain comment is then cleared in the same way as the pages'.
            starMainPageIn.PresProject.DeveloperHistories = UpdateHistory(starMainPageIn.PresProject.DeveloperHistories,
                                                                            starSettingsIn, starMainPageIn.PresProject.CommentPlainText,
                                                                            starMainPageIn.PresProject.Comment);
            starMainPageIn.PresProject.CommentPlainText = string.Empty;
            temp = new Project.SaveStarLight();
            temp.Project = starMainPageIn.PresProject;
            temp.SaveType = Project.SaveStarLight.ESaveType.Project;
            retVal.Add(temp);
            return retVal;
        }
        /// <summary>
        /// Returns a new list with one entry appended and never adds to the list passed in, since
        /// ToList copies it. When the copy already holds 50 or more entries, only the oldest is
        /// removed, so 50 stays at 50 after the append, while a longer list keeps its length. The
        /// comment prefers the rich text and uses the plain text only when the rich text is null or
        /// empty; the time is DateTime.Now in the current culture's default format.
        /// </summary>
        private static List<Project.DeveloperHistory> UpdateHistory(List<Project.DeveloperHistory>? oldhistory, IStarSettings? starSettingsIn, string text, string rtfTextIn)
        {
            List<Project.DeveloperHistory> retval;
            if (oldhistory == null)
                retval = new List<Project.DeveloperHistory>();
            else
            {
                retval = oldhistory.ToList();
                if (retval.Count >= 50) retval.RemoveAt(0); // max 50 comments
            }
            var newHist = new Project.DeveloperHistory()
            {
                Time = $"{DateTime.Now}",
                UserName = starSettingsIn.Name,
                Comment = (string.IsNullOrEmpty(rtfTextIn)) ? text : rtfTextIn
            };
            retval.Add(newHist);
            return retval;
        }


        #region Menu
        /// <summary>
        /// Resolved from the container on first use by whichever method needs a dialog, then shared
        /// by all later dialog calls in this class.
        /// </summary>
        private static BelveRio.Infrastructure.IDialogService _dialogService;
        #endregion

        #region Save/CheckOut
        /// <summary>
        /// Saves the designer state to the server and returns true on every path that completes;
        /// exceptions from the save call leave the method after the busy indicator is cleared. With
        /// collaboration active it first asks the server whether this session was taken over and
        /// ends the process if so. Afterwards it checks out a pending new page, clears the change
        /// flags, and optionally restarts the server with the new project.
        /// </summary>
        public static async Task<bool> Save(bool restartIn, bool checkinIn)
        {
            var _starMainPage = Container.Resolve<IStarMainPage>() as Presentation.MainPage.StarMainPage;
            IStarSettings starSettings = Container.Resolve<IStarSettings>();
            // The localized "Save project {0}" text is filled with the project name and used both
            // for the log entry and as the busy-indicator text.
            var tasktext = string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Save project {0}") , _starMainPage.PresProject.ProjectName);
            PrinoVia.Helpers.Logger.Log(tasktext);
            if (CollaborationIsEnabledInGenSettings())
            {
                if (_starMainPage.PresProject.AllowProjectCollaboration)
                {
                    var type = CalvoVia.Project.WcfServerommands.EServerComand.CheckIfKilled;
                    var serializedStructure = CalvoVia.Functions.CompressAndSerializer.Serialize(new CalvoVia.Project.CommandInfos(), CalvoVia.Functions.CompressAndSerializer.ESerializerType.Binary);
                    // The CheckIfKilled command carries an empty CommandInfos; the answer is read
                    // from ServerCommandResult rather than from the call's return value.
                    await _starMainPage.WcfServerFunctions.CallWcfServerCheckOutCommandAsync(null, _pw, type, serializedStructure).ConfigureAwait(true);
                    // The project counts as taken over only when a result exists, its kind is
                    // CommandResult and its BooleanResult is true; any other answer lets the save
                    // continue.
                    if (_starMainPage.ServerCommandResult != null && _starMainPage.ServerCommandResult.ServerResult == CalvoVia.Project.EServerResult.CommandResult && _starMainPage.ServerCommandResult.BooleanResult)
                    {
                        _dialogService ??= Container.Resolve<IDialogService>();
                        _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ProjectOwnerByAnotherUser") + "\n" + GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ProjectOwnerByAnotherUser2"), DialogType = DialogType.Message, DialogIcon = DialogIcon.Error, IsOkButtonDefault = false, CanResize = false, CanMaximize = false, Width = 600, Height = 200 }).ConfigureAwait(true);
                        System.Diagnostics.Process.GetCurrentProcess().Kill();
                    }
                }
            }
            // The list is built before the try block, so the history entries and cleared plain
            // comments are already applied to the in-memory pages and project even if the server
            // call below fails.
            var saveList = GetSaveList(_starMainPage, starSettings, checkinIn);
            try
            {
                _starMainPage?.SetBusyIndicator(tasktext, true);
                await _starMainPage.WcfServerFunctions.CallSaveStarLight(saveList);
                // A page added but not yet saved is checked out only on a plain save; during a
                // check-in it stays pending in AddNewPageNameNotSaved.
                if (!checkinIn && !string.IsNullOrEmpty(AddNewPageNameNotSaved))
                {
                    await CheckOutPage(AddNewPageNameNotSaved);
                    AddNewPageNameNotSaved = "";
                }
                // Cleared through the properties so that the main page's mirrored flags are reset
                // as well.
                Changed = false;
                ChangedForCollaboration = false;
                _starMainPage.ResetObjectChanged();

            }
            finally
            {
                _starMainPage?.ClearBusyIndicator("no source");
            }
            // When the server answers with WarningRemoveAggregations, every page in the save list
            // is explicitly marked unchanged, so pages saved here are not picked up again by the
            // next GetSaveList.
            if (_starMainPage.LastServerData != null && _starMainPage.LastServerData.ServerResult == Project.EServerResult.WarningRemoveAggregations)
            {
                foreach (var save in saveList)
                {
                    if (save.Page != null)
                        save.Page.Changed = false;
                }
            }
            // The restart sets its own busy indicator, which this method does not clear.
            if (restartIn)
            {
                _starMainPage?.SetBusyIndicator(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Restart Server"), true);
                await _starMainPage.RestartServerNewProject(false, false, null);
            }
            return true;
        }


        /// <summary>
        /// A name is valid when it is non-empty and its first character, upper-cased, is an ASCII
        /// letter A to Z; "sales" passes and "1Sales" fails. For a layout whose current name is one
        /// of the four template names, "(Layout Template)" or "(Layout_Template)" in any case is
        /// accepted as well, even though it starts with a parenthesis.
        /// </summary>
        public static bool ValidPageObjectName(string pagename, bool page, bool isLayout, string currentName = "")
        {
            bool isValid = false;
            if (!String.IsNullOrEmpty(pagename))
            {
                if (pagename.Length > 0)
                {
                    var firstLetter = pagename.Substring(0, 1);
                    if ("ABCDEFGHIJKLMNOPQRSTUVWXYZ".Contains(firstLetter.ToUpper())) isValid = true;
                }

                if (isLayout)
                {
                    if (currentName.ToUpper() == "(LAYOUT TEMPLATE)" || currentName.ToUpper() == "(LAYOUT_TEMPLATE)" || currentName.ToUpper() == "TEMPLATE" || currentName.ToUpper() == "LAYOUT")
                    {
                        if (pagename.ToUpper() == "(LAYOUT TEMPLATE)" || pagename.ToUpper() == "(LAYOUT_TEMPLATE)")
                            isValid = true;
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Leaves the name alone unless some used name equals it ignoring case; then it looks for
        /// used names of the exact form name_N, takes the largest N and appends one more. With used
        /// names "page", "Page_1" and "Page_3", the name "Page" becomes "Page_4"; with only "Page"
        /// used it becomes "Page_1".
        /// </summary>
        public static string GetUniqueName(string newName, IEnumerable<string> otherUsedNames)
        {
            if (otherUsedNames != null && otherUsedNames.Where(x => x?.ToUpper() == newName.ToUpper()).Any())
            {
                // The pattern is anchored and the name is escaped, so characters such as dots or
                // brackets in the name are matched literally and only trailing digits count.
                // Unlike the test above it is case-sensitive, so "page_7" does not raise the
                // number for "Page".
                string nextNameMatchPattern = string.Format("^{0}(\\d+)$", System.Text.RegularExpressions.Regex.Escape(newName + "_"));
                // DefaultIfEmpty(0) makes the maximum 0 when no suffixed name exists, which yields
                // suffix 1; a digit run too long for an int makes int.Parse throw an
                // OverflowException.
                var max = otherUsedNames.Select(x => System.Text.RegularExpressions.Regex.Match(x, nextNameMatchPattern)).Where(x => x.Success).Where(x => x.Groups.Count == 2).Select(x => int.Parse(x.Groups[1].Value)).DefaultIfEmpty(0).Max();
                var newVersionNumber = max + 1;
                newName = newName + $"_{newVersionNumber}";
            }
            return newName;
        }

        /// <summary>
        /// Check if project was killed by other developer
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> CheckIfKilled()
        {
            // Returns false on every path that returns; the same server check as in Save, showing
            // only the first message line before the process is ended when the server reports the
            // session as taken over. Without a concrete main page, with collaboration disabled, or
            // when the project does not allow collaboration, nothing is sent.
            var _starMainPage = Container.Resolve<IStarMainPage>() as Presentation.MainPage.StarMainPage;
            if (_starMainPage != null)
            {
                if (CollaborationIsEnabledInGenSettings())
                {
                    if (_starMainPage.PresProject.AllowProjectCollaboration)
                    {

                        var type = CalvoVia.Project.WcfServerommands.EServerComand.CheckIfKilled;
                        var serializedStructure = CalvoVia.Functions.CompressAndSerializer.Serialize(new CalvoVia.Project.CommandInfos(), CalvoVia.Functions.CompressAndSerializer.ESerializerType.Binary);
                        await _starMainPage.WcfServerFunctions.CallWcfServerCheckOutCommandAsync(null, _pw, type, serializedStructure).ConfigureAwait(true);
                        if (_starMainPage.ServerCommandResult != null && _starMainPage.ServerCommandResult.ServerResult == CalvoVia.Project.EServerResult.CommandResult && _starMainPage.ServerCommandResult.BooleanResult)
                        {
                            _dialogService ??= Container.Resolve<IDialogService>();
                            _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ProjectOwnerByAnotherUser"), DialogType = DialogType.Message, DialogIcon = DialogIcon.Error, IsOkButtonDefault = false, CanResize = false, CanMaximize = false, Width = 600, Height = 200 }).ConfigureAwait(true); ;
                            System.Diagnostics.Process.GetCurrentProcess().Kill();
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Collaboration counts as enabled only when the connector, its general settings and the
        /// DashboardCollaboration flag are all present and the flag is true; any missing piece
        /// counts as disabled.
        /// </summary>
        public static bool CollaborationIsEnabledInGenSettings()
        {
            var WcfConnector = Container.Resolve<IWcfConnector>();
            if (WcfConnector?.StarGenSettings?.DashboardCollaboration ?? false)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Looks up the user whose Caption equals the connector's User with an exact,
        /// case-sensitive comparison and returns that user's ID; if any link in the chain is null
        /// or no user matches, the result is an empty string. With several matches, Find returns
        /// the first.
        /// </summary>
        public static string GetActUserId()
        {
            var WcfConnector = Container.Resolve<IWcfConnector>();
            var useractData = WcfConnector?.ExtendedUserInfos?.MetaData?.Users?.Find(x => x.Caption == WcfConnector.User);
            if (useractData != null) return useractData.ID;
            return "";
        }
        /// <summary>
        /// Sends a CheckOutFolder command naming the page and returns true without looking at the
        /// server's answer.
        /// </summary>
        public static async Task<bool> ClearCheckOutPage(string checkoutPageName)
        {
            var starMainPage = Container.Resolve<IStarMainPage>() as Presentation.MainPage.StarMainPage;
            var type = Project.WcfServerommands.EServerComand.CheckOutFolder;
            var infos = new Project.CommandInfos();
            infos.PageName = checkoutPageName;
            var serializedStructure = CalvoVia.Functions.CompressAndSerializer.Serialize(infos, CalvoVia.Functions.CompressAndSerializer.ESerializerType.Binary);
            await starMainPage.WcfServerFunctions.CallWcfServerCheckOutCommandAsync(null, _pw, type, serializedStructure).ConfigureAwait(true);
            return true;
        }



        /// <summary>
        /// Requests a checkout of the named page. If the server answers AskKill, the user is shown
        /// who holds the page and may take it over, in which case the request is sent again with
        /// KillOtherCheckout set. Returns false only when the user declines; a missing result or
        /// any other answer returns true.
        /// </summary>
        public static async Task<bool> CheckOutPage(string checkoutPageName)
        {
            var starMainPage = Container.Resolve<IStarMainPage>() as Presentation.MainPage.StarMainPage;
            var type = Project.WcfServerommands.EServerComand.StartCheckOutDevServer;
            Project.CommandInfos commandInfos = new Project.CommandInfos();
            commandInfos.PageName = checkoutPageName;
            var serializedStructure = CalvoVia.Functions.CompressAndSerializer.Serialize(commandInfos,
                CalvoVia.Functions.CompressAndSerializer.ESerializerType.Binary);
            await starMainPage.WcfServerFunctions.CallWcfServerCheckOutCommandAsync(null, _pw, type, serializedStructure).ConfigureAwait(true);
            if (starMainPage.ServerCommandResult != null)
            {
                if (starMainPage.ServerCommandResult.ServerResult == Project.EServerResult.AskKill)
                {
                    var msg = $"{GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ProjectPageCheckoutMsg")}: {starMainPage.ServerCommandResult.StringResult3}\n\n{GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("CheckoutAndUseOwn")}";
                    _dialogService ??= Container.Resolve<IDialogService>();
                    // The dialog is waited for synchronously, so the calling thread stays blocked
                    // until the user answers; only OK counts as consent.
                    var kill = _dialogService.ShowDialogWithResultAsync(new DialogPar
                    {
                        Content = msg,
                        DialogType = DialogType.Checkout,
                        DialogIcon = DialogIcon.CheckMark,
                        IsOkButtonDefault = false,
                        CanResize = false,
                        CanMaximize = false,
                        Width = 500,
                        Height = 200
                    }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK;
                    if (kill)
                    {
                        // The flag has to be serialized again because the bytes sent in the first
                        // request were produced before it was set.
                        commandInfos.KillOtherCheckout = true;
                        serializedStructure = CalvoVia.Functions.CompressAndSerializer.Serialize(commandInfos,
                            CalvoVia.Functions.CompressAndSerializer.ESerializerType.Binary); // reserialize with the new setting
                        await starMainPage.WcfServerFunctions.CallWcfServerCheckOutCommandAsync(null, _pw, type, serializedStructure).ConfigureAwait(true);
                    }
                    return kill;
                }
            }
            return true;
        }
        #endregion
        #region DevelopmentMode
        /// <summary>
        /// Works in two stages. Stage one runs only when the developer has not been asked about
        /// global settings yet: on OK it requests the global-settings checkout and records in
        /// StarSettings whether it was granted; on any other answer the result becomes false, but
        /// stage two still runs. Stage two requests a checkout of the active page and, when
        /// collaboration is active and another developer holds it, lets the user take it over or
        /// look for a free page instead.
        /// </summary>
        public static async Task<bool> CheckOutWithAsking()
        {
            bool retValue = true;
            var starMainPage = Container.Resolve<IStarMainPage>() as Presentation.MainPage.StarMainPage;
            var type = Project.WcfServerommands.EServerComand.StartCheckOutDevServer;
            if (!starMainPage.StarSettings.AskedDeveloperCheckOutProject)
            {
                if (_dialogService == null)
                    _dialogService = Container.Resolve<IDialogService>();
                if (_dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("DoYouChangeGlobalSettings"),
                    DialogType = DialogType.Checkout,
                    DialogIcon = DialogIcon.CheckMark,
                    IsOkButtonDefault = false,
                    CanResize = false,
                    CanMaximize = false,
                    Width = 500,
                    Height = 200
                }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
                {
                    type = CalvoVia.Project.WcfServerommands.EServerComand.StartCheckOutDevServerGenSettings;
                    var serializedStructure = CalvoVia.Functions.CompressAndSerializer.Serialize(new Project.CommandInfos(), CalvoVia.Functions.CompressAndSerializer.ESerializerType.Binary);
                    await starMainPage.WcfServerFunctions.CallWcfServerCheckOutCommandAsync(null, _pw, type, serializedStructure).ConfigureAwait(true);
                    if (starMainPage.ServerCommandResult != null)
                    {
                        // A grant sets all three ownership flags; a denial clears them, so
                        // AskedDeveloperCheckOutProject stays false and the question is asked
                        // again on the next call.
                        if (starMainPage.ServerCommandResult.BooleanResult2) // Developer was allowed to checkin project
                        {
                            starMainPage.StarSettings.DeveloperOwnsProject = true;
                            starMainPage.StarSettings.AskedDeveloperCheckOutProject = true;
                            starMainPage.StarSettings.DeveloperCheckOutProject = true;
                        }
                        else
                        {
                            var msg2 = $"{GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ChangeGlobalSettingsDenied")} ({GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("user")}: {starMainPage.ServerCommandResult.StringResult3})";
                            _dialogService.ShowDialogWithResultAsync(new DialogPar
                            {
                                Content = msg2,
                                DialogType = DialogType.Message,
                                DialogIcon = DialogIcon.Warning,
                                IsOkButtonDefault = false,
                                CanResize = false,
                                CanMaximize = false,
                                Width = 600,
                                Height = 200
                            }).ConfigureAwait(true);
                            starMainPage.StarSettings.DeveloperOwnsProject = false;
                            starMainPage.StarSettings.AskedDeveloperCheckOutProject = false;
                            starMainPage.StarSettings.DeveloperCheckOutProject = false;
                        }
                    }
                }
                else
                {
                    retValue = false;
                }
            }
            Project.CommandInfos infos = new Project.CommandInfos();
            infos.PageName = starMainPage.ActPage.PageName.Text;
            var collaborationEnabled = CollaborationIsEnabledInGenSettings();
            // True when collaboration is disabled in the general settings or the project does not
            // allow it; false only when both are enabled, and only then is the server's answer
            // examined below.
            infos.PreventStarshipFileCreation = (!collaborationEnabled || (collaborationEnabled && !starMainPage.PresProject.AllowProjectCollaboration));
            type = CalvoVia.Project.WcfServerommands.EServerComand.StartCheckOutDevServer;
            var serializedStructure2 = CalvoVia.Functions.CompressAndSerializer.Serialize(infos, CalvoVia.Functions.CompressAndSerializer.ESerializerType.Binary);
            await starMainPage.WcfServerFunctions.CallWcfServerCheckOutCommandAsync(null, _pw, type, serializedStructure2).ConfigureAwait(true);
            if (!infos.PreventStarshipFileCreation && starMainPage.ServerCommandResult != null)
            {
                // BooleanResult2 false means the page was not granted to this developer, and
                // BooleanResult true means another developer holds it; only that combination leads
                // to the take-over question.
                if (!starMainPage.ServerCommandResult.BooleanResult2) // Page is not checked out by the developer
                {
                    if (starMainPage.ServerCommandResult.BooleanResult) // the page is checked out by a different developer
                    {
                        var msg = $"{GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ProjectPageCheckoutMsg")}: {starMainPage.ServerCommandResult.StringResult3}\n\n{GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("CheckoutAndUseOwn")}";
                        _dialogService ??= Container.Resolve<IDialogService>();
                        var kill = _dialogService.ShowDialogWithResultAsync(new DialogPar
                        {
                            Content = msg,
                            DialogType = DialogType.Checkout,
                            DialogIcon = DialogIcon.CheckMark,
                            IsOkButtonDefault = false,
                            CanResize = false,
                            CanMaximize = false,
                            Width = 500,
                            Height = 200
                        }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK;
                        // When the user declines, the loop asks the server about each other page
                        // name in project order, skipping the active page and every name starting
                        // with "(Layout", until one is granted or the names run out. With pages
                        // "(Layout Template)", "Overview" and "Sales" and "Overview" active, the
                        // first two are skipped and "Sales" is queried.
                        if (kill == false)
                        {
                            bool foundPage = false;
                            bool endeGelaende = false;
                            int pageIndex = 0;
                            do
                            {
                                if (starMainPage.PresProject.PageNames.Count > pageIndex)
                                {
                                    if (starMainPage.PresProject.PageNames[pageIndex].Equals(infos.PageName) || starMainPage.PresProject.PageNames[pageIndex].StartsWith("(Layout")) // we do not want to change the page to be on the save side
                                        pageIndex++;
                                    else
                                    {
                                        var infosNeu = new Project.CommandInfos();
                                        infosNeu.PageName = starMainPage.PresProject.PageNames[pageIndex];
                                        infosNeu.PreventStarshipFileCreation = (!collaborationEnabled || (collaborationEnabled && !starMainPage.PresProject.AllowProjectCollaboration));
                                        type = CalvoVia.Project.WcfServerommands.EServerComand.SearchForUncheckedOutPageForDeveloperInMuliCollab;
                                        var serializedStructureNeu = CalvoVia.Functions.CompressAndSerializer.Serialize(infosNeu, CalvoVia.Functions.CompressAndSerializer.ESerializerType.Binary);
                                        await starMainPage.WcfServerFunctions.CallWcfServerCheckOutCommandAsync(null, _pw, type, serializedStructureNeu).ConfigureAwait(true);
                                        // The PreventStarshipFileCreation part is false on this
                                        // path, since the outer branch already required it, so the
                                        // test reduces to the server granting the page in
                                        // BooleanResult2.
                                        if (!infosNeu.PreventStarshipFileCreation && starMainPage.ServerCommandResult != null && starMainPage.ServerCommandResult.BooleanResult2) // Developer was allowed to checkin project
                                        {
                                            foundPage = true;
                                            // The granted page is only recorded here and announced
                                            // to the user; switching to it is left to whoever
                                            // reads NewCurrentPageToSet.
                                            NewCurrentPageToSet = infosNeu.PageName;
                                            msg = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("DashboardPageAutoChange") + " '" + NewCurrentPageToSet + "'";
                                            _dialogService.ShowDialogWithResultAsync(new DialogPar
                                            {
                                                Content = msg,
                                                DialogType = DialogType.Message,
                                                CanMaximize = false,
                                                CanResize = false,
                                                DialogIcon = DialogIcon.Warning,
                                            }).ConfigureAwait(true);
                                        }
                                        pageIndex++;
                                    }
                                }
                                else
                                {
                                    endeGelaende = true;
                                }
                            } while (!foundPage && !endeGelaende);
                        }
                        // In this branch the result is the user's take-over answer, whether or not
                        // a free page was found; every other path returns the outcome of stage
                        // one.
                        return kill;
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Requests the global-settings checkout directly, without asking the user first. A grant
        /// sets DeveloperOwnsProject and AskedDeveloperCheckOutProject but leaves
        /// DeveloperCheckOutProject untouched; a denial only shows who holds the settings and
        /// leaves StarSettings unchanged.
        /// </summary>
        public static async Task CheckOutProject()
        {
            var starMainPage = Container.Resolve<IStarMainPage>() as Presentation.MainPage.StarMainPage;
            var type = CalvoVia.Project.WcfServerommands.EServerComand.StartCheckOutDevServerGenSettings;
            var serializedStructure = CalvoVia.Functions.CompressAndSerializer.Serialize(new CalvoVia.Project.CommandInfos()
            {
                PageName = starMainPage.ActPage.PageName.Text
            }, CalvoVia.Functions.CompressAndSerializer.ESerializerType.Binary);
            await starMainPage.WcfServerFunctions.CallWcfServerCheckOutCommandAsync(null, _pw, type, serializedStructure).ConfigureAwait(true);
            if (starMainPage.ServerCommandResult != null)
            {
                if (starMainPage.ServerCommandResult.BooleanResult2) // Developer was allowed to checkin project
                {
                    starMainPage.StarSettings.DeveloperOwnsProject = true;
                    starMainPage.StarSettings.AskedDeveloperCheckOutProject = true;
                }
                else
                {
                    var msg = $"{GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ChangeGlobalSettingsDenied")} ({GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("user")}: {starMainPage.ServerCommandResult.StringResult3})";
                    _dialogService ??= Container.Resolve<IDialogService>();
                    _dialogService.ShowDialogWithResultAsync(new DialogPar
                    {
                        Content = msg,
                        DialogType = DialogType.Message,
                        DialogIcon = DialogIcon.Warning,
                        IsOkButtonDefault = false,
                        CanResize = false,
                        CanMaximize = false,
                        Width = 600,
                        Height = 200
                    }).ConfigureAwait(true);
                }
            }
        }
        /// <summary>
        /// Releases the global-settings checkout for the active page; the three ownership flags are
        /// reset only when the server returned a result, whatever that result says.
        /// </summary>
        public static async Task ClearCheckOut()
        {
            var starMainPage = Container.Resolve<IStarMainPage>() as Presentation.MainPage.StarMainPage;
            var type = Project.WcfServerommands.EServerComand.CheckOutDevServerGenSettingsClear;
            var serializedStructure = CalvoVia.Functions.CompressAndSerializer.Serialize(new CalvoVia.Project.CommandInfos()
            {
                PageName = starMainPage.ActPage.PageName.Text
            }, CalvoVia.Functions.CompressAndSerializer.ESerializerType.Binary);
            await starMainPage.WcfServerFunctions.CallWcfServerCheckOutCommandAsync(null, _pw, type, serializedStructure).ConfigureAwait(true);
            if (starMainPage.ServerCommandResult != null)
            {
                starMainPage.StarSettings.DeveloperOwnsProject = false;
                starMainPage.StarSettings.AskedDeveloperCheckOutProject = false;
                starMainPage.StarSettings.DeveloperCheckOutProject = false;
            }
        }
        #endregion
        #endregion
        #region helpers

        /// <summary>
        /// Marks the designer as changed and pushes the model's appearance onto the live control.
        /// When the wrapped element is a Grid with children, the control is its first child;
        /// otherwise the element itself is used if it is a Control. Shapes also get a fresh
        /// rotation about their centre, e.g. width 100, height 50 and angle 45 rotate 45 degrees
        /// around 50,25, replacing any render transform they had before.
        /// </summary>
        internal static void UpdateSelectedObjectAppearance(Presentation.MainPage.StarObj starObject)
        {
            Changed = true;
            Control retVal;
            var p = starObject.SilverlightControlWrappedFe;
            if (p is Grid && ((Grid)p).Children.Count > 0)
            {
                retVal = ((Grid)p).Children[0] as Control;
            }
            else
            {
                retVal = p as Control;
            }

            if (retVal is CommonControls.Controls.IStandardLanravanControl standardLanravanControl)
            {
                standardLanravanControl.AdjustToPresAppearance(starObject.PresObj.PresAppearance);
                if (standardLanravanControl is Presentation.NativeControls.LanravanShape lanravanShape)
                {
                    RotateTransform rt = new RotateTransform();
                    rt.Angle = starObject.PresObj.RotationAngle;
                    rt.CenterX = starObject.PresObj.Width / 2;
                    rt.CenterY = starObject.PresObj.Height / 2;
                    lanravanShape.RenderTransform = rt;
                }
            }

        }

        /// <summary>
        /// Removes every Line element from the canvas, whichever code added it; walking the
        /// children backwards keeps the indices not yet visited valid while items are removed.
        /// </summary>
        internal static void RemoveGridLines(Presentation.MainPage.StarMainPage starMainPage)
        {
            var col = starMainPage.Canvas.Children;
            for (int i = (col.Count - 1); i >= 0; i--)
            {
                if (col[i] is System.Windows.Shapes.Line) starMainPage.Canvas.Children.RemoveAt(i);
            }
        }

        /// <summary>
        /// Redraws the grid overlay: old lines are removed first, then nothing is drawn when the
        /// grid has no explicit width, because the automatic sizes need that width. DrawAllRows and
        /// DrawAllCols must run before the length correction, since they set MaxRowLen and
        /// MaxColLen and also write the actual sizes of the row and column definitions.
        /// </summary>
        internal static void DrawGridLines(Presentation.MainPage.StarMainPage starMainPage, List<SimpleValue> listOfRows, List<SimpleValue> listOfCols)
        {
            var col = starMainPage.Canvas.Children;
            for (int i = (col.Count - 1); i >= 0; i--)
            {
                if (col[i] is System.Windows.Shapes.Line) starMainPage.Canvas.Children.RemoveAt(i);
            }
            if (Double.IsNaN(starMainPage.Grid.Width))
                return;
            DrawAllRows(starMainPage, listOfRows);
            DrawAllCols(starMainPage, listOfCols);
            // correct line lengths
            col = starMainPage.Canvas.Children;
            for (int i = (col.Count - 1); i >= 0; i--)
            {
                System.Windows.Shapes.Line? line = col[i] as System.Windows.Shapes.Line;
                if (line != null)
                {
                    // Row lines are created with the character tag 'R', whose string form is "R";
                    // every other line is treated as a column line.
                    if (line.Tag.ToString() == "R") // rows lines
                    {
                        // Row lines end at the right edge of the last column and column lines at
                        // the bottom of the last row, so the overlay stops at the grid's outer
                        // edges and does not run on to the full control size.
                        line.X2 = MaxColLen;
                    }
                    else // column lines
                    {
                        line.Y2 = MaxRowLen;
                    }
                }
            }

        }

        /// <summary>
        /// Bottom of the last row and right edge of the last column, as whole numbers from the most
        /// recent drawing pass; with an empty definition list they keep the value from the previous
        /// pass.
        /// </summary>
        private static int MaxRowLen = 0;
        private static int MaxColLen = 0;

        /// <summary>
        /// First pass: sums the fixed heights (above 0) and counts the automatic rows (exactly -1);
        /// the remaining grid height is shared equally among the automatic rows. Second pass:
        /// writes ActualTop and ActualHeight and draws a blue line at each row's bottom. With
        /// Grid.Height 600 and heights 100, -1, 200, -1, the sum is 300 and each automatic row gets
        /// 150, so tops are 0, 100, 250, 450, lines lie at 100, 250, 450, 600, and MaxRowLen ends
        /// at 600.
        /// </summary>
        private static void DrawAllRows(Presentation.MainPage.StarMainPage starMainPage, List<SimpleValue> listOfRows)
        {
            double p = 0;
            double sumDefinedHeight = 0;
            double remainingHeight = 0;
            //fill values of ActualHeight and ActualTop to rows
            int autocount = 0;
            int actTop = 0;
            foreach (var ab in listOfRows)
            {
                if (((CalvoVia.Project.GridRowDefinition)ab.Object).Height > 0)
                {
                    sumDefinedHeight += ((CalvoVia.Project.GridRowDefinition)ab.Object).Height;
                }
                else if (((CalvoVia.Project.GridRowDefinition)ab.Object).Height == -1)
                {
                    autocount++;
                }
            }
            if (autocount > 0)
            {
                remainingHeight = (starMainPage.Grid.Height - sumDefinedHeight) / autocount;
            }
            foreach (var rd in listOfRows)
            {
                ((CalvoVia.Project.GridRowDefinition)rd.Object).ActualTop = actTop;
                // Rows whose height is neither above 0 nor -1 add nothing and keep their previous
                // ActualHeight, so their line falls on the same position as the line before.
                if (((CalvoVia.Project.GridRowDefinition)rd.Object).Height > 0)
                {
                    p += ((CalvoVia.Project.GridRowDefinition)rd.Object).Height;
                    ((CalvoVia.Project.GridRowDefinition)rd.Object).ActualHeight = (int)((CalvoVia.Project.GridRowDefinition)rd.Object).Height;
                }
                else if (((CalvoVia.Project.GridRowDefinition)rd.Object).Height == -1)
                {
                    p += remainingHeight;
                    ((CalvoVia.Project.GridRowDefinition)rd.Object).ActualHeight = (int)remainingHeight;
                }
                // The running position stays a double and is truncated only when stored, so
                // fractional shares do not add up: with 133.33 per automatic row the tops come out
                // as 133 and 266, not 133 and 266 from rounded steps that would drift further over
                // many rows.
                actTop = (int)p;
                System.Windows.Shapes.Line gridLine = new System.Windows.Shapes.Line()
                {
                    Stroke = System.Windows.Media.Brushes.Blue,
                    X1 = 0,
                    X2 = starMainPage.Grid.Width,
                    Y1 = p,
                    Y2 = p,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Center,
                    StrokeThickness = 1,
                    Tag = 'R',
                };
                starMainPage.Canvas.Children.Add(gridLine);
                MaxRowLen = actTop;
            }
        }

        /// <summary>
        /// Mirrors DrawAllRows for columns: fixed widths above 0 are summed, columns with width -1
        /// share the rest of Grid.Width equally, and ActualLeft and ActualWidth are written before
        /// a vertical line is drawn at each column's right edge. With Grid.Width 1300 and widths
        /// 300, -1, -1, each automatic column gets 500, lefts are 0, 300, 800, lines lie at 300,
        /// 800, 1300, and MaxColLen ends at 1300.
        /// </summary>
        private static void DrawAllCols(Presentation.MainPage.StarMainPage starMainPage, List<SimpleValue> listOfCols)
        {
            double foundedValueInDbWidth = 0;
            double sumDefinedWidth = 0;
            double remainWith = 0;
            var autocount = 0;
            int actLeft = 0;
            //fill values of ActualWidth and ActualLeft to columns
            foreach (var cd in listOfCols)
            {
                if (((CalvoVia.Project.GridColDefinition)cd.Object).Width > 0)
                {
                    sumDefinedWidth += ((CalvoVia.Project.GridColDefinition)cd.Object).Width;
                }
                else if (((CalvoVia.Project.GridColDefinition)cd.Object).Width == -1)
                {
                    autocount++;
                }
            }
            if (autocount > 0)
            {
                remainWith = (starMainPage.Grid.Width - sumDefinedWidth) / autocount;
            }
            foreach (var cd in listOfCols)
            {
                ((CalvoVia.Project.GridColDefinition)cd.Object).ActualLeft = actLeft;
                if (((CalvoVia.Project.GridColDefinition)cd.Object).Width > 0)
                {
                    foundedValueInDbWidth += ((CalvoVia.Project.GridColDefinition)cd.Object).Width;
                    ((CalvoVia.Project.GridColDefinition)cd.Object).ActualWidth = (int)((CalvoVia.Project.GridColDefinition)cd.Object).Width;
                }
                else if (((CalvoVia.Project.GridColDefinition)cd.Object).Width == -1)
                {
                    foundedValueInDbWidth += remainWith;
                    ((CalvoVia.Project.GridColDefinition)cd.Object).ActualWidth = (int)remainWith;
                }
                actLeft = (int)foundedValueInDbWidth;
                // The vertical end point set here is provisional; DrawGridLines replaces Y2 with
                // MaxRowLen once both passes are done.
                System.Windows.Shapes.Line gridLine = new System.Windows.Shapes.Line()
                {
                    Stroke = System.Windows.Media.Brushes.Blue,
                    X1 = foundedValueInDbWidth,
                    X2 = foundedValueInDbWidth,
                    Y1 = 0,
                    Y2 = starMainPage.Grid.Width,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Center,
                    StrokeThickness = 1,
                    Tag = 'C',
                };
                starMainPage.Canvas.Children.Add(gridLine);
                MaxColLen = actLeft;
            }
        }

        

        /// <summary>
        /// Applies lower and upper limits to the project's minimum page size, stores the limited
        /// values back into the project, and uses them as minimum sizes for the canvas and the
        /// surrounding grid.
        /// </summary>
        internal static void SetStarMainPageCanvasSize(Presentation.MainPage.StarMainPage starMainPage)
        {
            int widthReduceVal = 28;
            int heightReduceVal = 45;
            if (starMainPage.PresProject.AllowAutoScaling)
            {
                starMainPage.Canvas.MinHeight = starMainPage.PresProject.AutoScaleBasisY + widthReduceVal;
                starMainPage.Canvas.MinWidth = starMainPage.PresProject.AutoScaleBasisX + heightReduceVal;
            }

            // A height of 0 becomes 750 and anything above 4096 becomes 4096, while heights from 1
            // to 749 are kept; widths are always limited to between 1300 and 4096. E.g. height 0
            // and width 1000 become 750 and 1300.
            if (starMainPage.PresProject.MinPageHeight == 0) starMainPage.PresProject.MinPageHeight = 750; // general lower limit
            if (starMainPage.PresProject.MinPageHeight > 4096) starMainPage.PresProject.MinPageHeight = 4096;
            if (starMainPage.PresProject.MinPageWidth < 1300) starMainPage.PresProject.MinPageWidth = 1300;
            if (starMainPage.PresProject.MinPageWidth > 4096) starMainPage.PresProject.MinPageWidth = 4096;
            starMainPage.Canvas.MinHeight = starMainPage.PresProject.MinPageHeight;
            starMainPage.Canvas.MinWidth = starMainPage.PresProject.MinPageWidth;
            // The grid is kept larger than the canvas by 28 in height and 45 in width; with the
            // values above it gets a minimum of 778 by 1345.
            starMainPage.Grid.MinHeight = starMainPage.PresProject.MinPageHeight + widthReduceVal;
            starMainPage.Grid.MinWidth = starMainPage.PresProject.MinPageWidth + heightReduceVal;
        }

        #endregion
    }
}
