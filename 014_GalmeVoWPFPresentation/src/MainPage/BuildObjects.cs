/*
 * Builds the WPF element for each presentation object definition and wraps it in a StarObj that is
 * registered under the object's Uid and added to the destination page. CreateStarObject switches
 * on the object type and calls one private creator. The graph, map, table and tacho creators first
 * fetch an AllPowerResult from the WCF connector, then initialise a view resolved from the
 * container with it. Simple input controls are built directly and take their visibility from
 * user-group checks. After creation, CreateStarObject applies size, tool tip, z-order, page rules,
 * appearance and data-field traffic-light colours in that order. Two nested classes wrap images
 * placed on pages.
 */
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Controls.LanravanComboTree;
using GalmeVo.WPF.Converters.Converters;
using GalmeVo.WPF.ExcelUtility;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.NativeControls;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using BelveRio.Models;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.ItemObjects;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.Controls.Tacho;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Unity;
using Unity.Resolution;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using ListBox = GalmeVo.WPF.Presentation.NativeControls.ListBox;
using Label = GalmeVo.WPF.Presentation.NativeControls.Label;
using TextBox = GalmeVo.WPF.Presentation.NativeControls.TextBox;
using RichTextBox = GalmeVo.WPF.Presentation.NativeControls.RichTextBox;
using DataField = GalmeVo.WPF.Presentation.NativeControls.DataField;
using Image = System.Windows.Controls.Image;

namespace GalmeVo.WPF.Presentation.MainPage
{
    /// <summary>
    /// Implements IBuilder for one main page: every StarObj created here is bound to the
    /// StarMainPage and connector passed to the constructor, and those fields never change
    /// afterwards.
    /// </summary>
    public class BuildObjects : IBuilder
    {
        #region Declaration

        private readonly IUnityContainer Container;
        /// <summary>
        /// The main page that every StarObj, menu, map, tacho, table and graph object built here is
        /// tied to; it also supplies the project appearances, designer mode and the user groups
        /// read by the permission checks.
        /// </summary>
        private readonly StarMainPage starMainPage;

        /// <summary>
        /// Source of all server data here: AllPower results for the data-driven views, data-cell
        /// values for data fields, and the StarHelper that checks whether all of a cell's
        /// dimensions are set.
        /// </summary>
        private readonly IWcfConnector wcfConnector;

        #endregion Declaration

        #region Constructors

        /// <summary>
        /// Only stores the dependencies; nothing is fetched or built until CreateStarObject runs.
        /// </summary>
        public BuildObjects(StarMainPage pmStarMainPageIn, IWcfConnector pmWcfConnector, IUnityContainer container)
        {
            starMainPage = pmStarMainPageIn;
            wcfConnector = pmWcfConnector;
            Container = container;
        }

        #endregion Constructors

        #region Create StarObjects

        /// <summary>
        /// Create a  starObject for a presBaseObject
        /// </summary>
        /// <param name="pmStarPage"></param>
        /// <param name="pmDestPage"></param>
        /// <param name="pmPresBaseObj"></param>
        /// <param name="pmPresPage"></param>
        /// <param name="pmIsLayoutPage"></param>
        /// <param name="pmMainPage"></param>
        /// <returns></returns>
        public async Task<IStarObj> CreateStarObject(StarPage pmStarPage, StarPage pmDestPage, StarPage pmMainPage, bool pmIsLayoutPage, PresPageS pmPresPage, PresBaseObj pmPresBaseObj)
        {
            // Stamps the owning page name and folds HideOnSilverLight into Visible on the
            // definition itself, so every later check that reads Visible already treats such an
            // object as hidden.
            pmPresBaseObj.PageName = pmPresPage.PageName.Text;
            pmPresBaseObj.Visible = pmPresBaseObj.Visible && !pmPresBaseObj.HideOnSilverLight;

            FrameworkElement result = null;
            // The StarObj exists before the control so each creator can wire events to it and set
            // its flags; it is returned even when no control could be built.
            var lcStarObj = new StarObj(starMainPage, pmPresBaseObj, wcfConnector);
            var allowStyles = true;

            // A non-empty appearance key replaces the object's own appearance with the project
            // appearance that has the same key; if no key matches, or the project has no
            // appearance list, the object keeps its own appearance.
            if (!string.IsNullOrEmpty(lcStarObj.PresObj.PresAppearanceKey) && starMainPage.PresProject.PresAppearances?.FirstOrDefault(x => x.AppKey == lcStarObj.PresObj.PresAppearanceKey) is { } s)
            {
                lcStarObj.PresObj.PresAppearance = s;
            }

            Grid lcGridContainer = null;

            var dontAdd = false;
            var forceinvis = false;
            GeneralControlsHelper.WriteToDebug(pmPresBaseObj, 77, "CreateStarObject");

            // Holds the raw value of a data field for the traffic-light pass further down; it
            // stays 0 for every other type and for a data field whose cell could not be read.
            double dataFieldValueOrig = 0;
            // Each branch only builds the element and sets creator-specific flags on the StarObj;
            // registration, sizing, visibility, z-order and appearance follow after the switch for
            // every type.
            switch (pmPresBaseObj.ObjectType)
            {
                case PresBaseObj.EObjectType.TextionButton:
                case PresBaseObj.EObjectType.TextionHyperlink:
                case PresBaseObj.EObjectType.TextionPDFButton:
                case PresBaseObj.EObjectType.DateButton:
                case PresBaseObj.EObjectType.GenericHotSpot:
                case PresBaseObj.EObjectType.D2PortalButton:
                case PresBaseObj.EObjectType.OpenSheet:
                case PresBaseObj.EObjectType.GenericPortalLink:
                case PresBaseObj.EObjectType.TextionLaTeXButton:
                case PresBaseObj.EObjectType.TextionAIButton:
                case PresBaseObj.EObjectType.TextionEditButton:
                case PresBaseObj.EObjectType.TextionGrammarCheckButton:
                case PresBaseObj.EObjectType.TextionContentControlExportButton:
                case PresBaseObj.EObjectType.TextionDatabaseButton:
                case PresBaseObj.EObjectType.TextionExportButton:
                case PresBaseObj.EObjectType.TextionImportButton:
                case PresBaseObj.EObjectType.TextionPrintButton:
                case PresBaseObj.EObjectType.TextionMailButton:
                    // These types get no real control here, only a spring-green button sized from
                    // the definition: its border is 5 wide and blue-violet on a layout page, and 3
                    // wide and red elsewhere.
                    result = new System.Windows.Controls.Button
                    {
                        Width = pmPresBaseObj.Width,
                        Height = pmPresBaseObj.Height,
                        Background = new SolidColorBrush(Colors.SpringGreen),
                        BorderThickness = pmIsLayoutPage ? new Thickness(5) : new Thickness(3),
                        BorderBrush = pmIsLayoutPage ? new SolidColorBrush(Colors.BlueViolet) : new SolidColorBrush(Colors.Red)
                    };
                    break;

                case PresBaseObj.EObjectType.TheGraphic:
                case PresBaseObj.EObjectType.ExceedGraphic:
                    // ConfigureAwait(true) resumes on the captured context, which here is the UI
                    // thread, so the WPF elements created and changed after the await stay on the
                    // thread that owns them.
                    result = await _CreateGraphObject(pmPresBaseObj, lcStarObj).ConfigureAwait(true);

                    break;

                case PresBaseObj.EObjectType.TheMap:
                case PresBaseObj.EObjectType.ExceedMap:
                    result = await _CreateMapObject(pmPresBaseObj, lcStarObj).ConfigureAwait(true);

                    break;

                case PresBaseObj.EObjectType.TheTable:
                case PresBaseObj.EObjectType.ExceedTable:
                    result = await _CreateTableObject(pmPresBaseObj, lcStarObj).ConfigureAwait(true);

                    break;

                case PresBaseObj.EObjectType.TheTacho:
                case PresBaseObj.EObjectType.ExceedTacho:
                    result = await _CreateTachoObject(pmPresBaseObj, lcStarObj).ConfigureAwait(true);
                    break;

                case PresBaseObj.EObjectType.TextionWebBrowser:
                    result = await _CreateWebBrowser(pmPresBaseObj, lcStarObj, lcGridContainer).ConfigureAwait(true);
                    break;

                case PresBaseObj.EObjectType.TextionMenu:
                    result = CreateMenuObject(pmPresBaseObj, lcStarObj);
                    break;

                case PresBaseObj.EObjectType.Tree:
                    result = CreateTreeControl(pmPresBaseObj, lcStarObj);
                    break;

                case PresBaseObj.EObjectType.CalendarCombo:
                    result = CreateCalendarCombo(pmPresBaseObj, lcStarObj);
                    break;

                case PresBaseObj.EObjectType.Button:
                    result = CreateButton(pmPresBaseObj, lcStarObj, pmIsLayoutPage);
                    break;

                case PresBaseObj.EObjectType.Label:
                    // Labels allow click events before their creator runs; CreateLabel sets the
                    // same flag again.
                    lcStarObj.AllowClickEvent = true;
                    result = CreateLabel(pmPresBaseObj, lcStarObj);
                    break;

                case PresBaseObj.EObjectType.PictureBox:
                    result = CreatePictureBox(pmPresBaseObj, lcStarObj);
                    break;

                case PresBaseObj.EObjectType.CheckBox:
                    result = CreateCheckBox(pmPresBaseObj, lcStarObj);
                    break;

                case PresBaseObj.EObjectType.CheckedListBox:
                    result = CreateCheckedListBox(pmPresBaseObj, lcStarObj);
                    break;

                case PresBaseObj.EObjectType.ComboBox:
                    result = CreateComboBox(pmPresBaseObj, lcStarObj);
                    break;

                case PresBaseObj.EObjectType.ComboBoxMul:
                    // A failure while building the combo tree is only written to debug output;
                    // result then stays null and the object is dropped below.
                    try
                    {
                        result = CreateComboTree(pmPresBaseObj, lcStarObj);
                    }
                    catch (Exception ex)
                    {
                        ex.WriteToDebug(199, "CreateStarObject");
                    }
                    break;

                case PresBaseObj.EObjectType.ListBox:
                    result = CreateListBox(pmPresBaseObj, lcStarObj);
                    break;

                case PresBaseObj.EObjectType.RadioButton:
                    result = CreateRadioButton(pmPresBaseObj, lcStarObj);
                    break;

                case PresBaseObj.EObjectType.RichTextBox:
                    result = CreateRichTextBox(pmPresBaseObj, lcStarObj);
                    break;

                case PresBaseObj.EObjectType.TextBox:
                    result = await CreateTextBoxAsync(pmPresBaseObj, lcStarObj).ConfigureAwait(true);
                    break;

                case PresBaseObj.EObjectType.DataField:
                    result = await CreateDataFieldAsync(pmPresBaseObj, lcStarObj).ConfigureAwait(true);
                    // CreateDataFieldAsync stores the fetched value, boxed as a double, in Tag.
                    // When the cell could not be queried, Tag stays null and the original value
                    // remains 0.
                    if (result is DataField dataField && dataField.Tag != null)
                    {
                        dataFieldValueOrig = (double)dataField.Tag;
                    }

                    break;

                case PresBaseObj.EObjectType.ShapeBaseObjEnum:
                    result = CreateShape(pmPresBaseObj, lcStarObj);
                    break;

                case PresBaseObj.EObjectType.ToggleBaseObjEnum:
                    result = CreateToggle(pmPresBaseObj, lcStarObj);
                    break;

                default:
                    // Unknown types are logged and shown as red text made of "!!! " and the type's
                    // first enum name, so they remain visible on the page.
                    Logger.Log("CreateStarObj undefined objectType: " + pmPresBaseObj.ObjectType.ToString());
                    result = new TextBlock
                    {
                        FontSize = 14,
                        Text = "!!! " + CalvoVia.Functions.EnumUtils.FirstName(pmPresBaseObj.ObjectType),
                        Foreground = new SolidColorBrush(Colors.Red)
                    };
                    break;
            }

            // A creator returned null, after a failed server fetch or a swallowed exception. The
            // Uid entry is removed with any error ignored, and the bare StarObj is returned
            // without being added to the destination page.
            if (result == null)
            {
                try
                {
                    StarMainPage.StarObjectInfoList.Remove(pmPresBaseObj.Uid);
                }
                catch (Exception)
                {
                }

                return lcStarObj;
            }

            var lcAddHandler = true;

            // Registers the object in the shared static list under its Uid, replacing any earlier
            // entry with the same Uid. Both the wrapped and the original element now point at the
            // returned control, overwriting whatever the creator stored as the wrapped element.
            StarMainPage.StarObjectInfoList[pmPresBaseObj.Uid] = lcStarObj;
            ((StarObj)StarMainPage.StarObjectInfoList[pmPresBaseObj.Uid])!.SilverlightControlWrappedFe = result;
            ((StarObj)StarMainPage.StarObjectInfoList[pmPresBaseObj.Uid])!.SilverlightControlOriginalFe = result;

            // Dependencies are set after registration, so a lookup by Uid in the static list
            // already finds this object.
            StarObjDependency.SetStarObjDependencies(lcStarObj, pmPresBaseObj);

            var lcHandled = false;
            // The busy and ready elements are handed to the destination page and marked handled,
            // which skips the permission-based visibility block further down; when both flags are
            // set, busy wins.
            if (pmPresBaseObj.VisibleOnBusyStatus)
            {
                pmDestPage.VisibleOnBusyElement = result;
                lcHandled = true;
            }
            else if (pmPresBaseObj.VisibleOnReadyStatus)
            {
                pmDestPage.VisibleOnReadyElement = result;
                lcHandled = true;
            }

            result.Opacity = 1;

            // The change values are added to the defined size. Example: width 200 with change -20
            // and height 50 with change 0 give 180 by 50. If either sum is zero or negative, the
            // size the creator set stays.
            double lcWidth = pmPresBaseObj.Width + pmPresBaseObj.WidthChange;
            double lcHeight = pmPresBaseObj.Height + pmPresBaseObj.HeightChange;
            if ((lcWidth > 0) && (lcHeight > 0))
            {
                result.Width = lcWidth;
                result.Height = lcHeight;
            }
            var toolTip = pmPresBaseObj.ToolTip;
            if (!string.IsNullOrEmpty(toolTip))
            {
                ToolTipService.SetToolTip(result, toolTip);
            }
            // Initial visibility from the definition; the permission block below replaces it
            // unless the object is the busy or ready element.
            result.Visibility = pmPresBaseObj.Visible ? Visibility.Visible : Visibility.Collapsed;
            result.IsHitTestVisible = lcAddHandler;

            // When the project puts layout objects in front and the page is not being edited in
            // layout mode, layout objects get the fixed z-index 32766 so they sit above the
            // defined ones; every other object uses its own ZIndex.
            if (starMainPage.PresProject.LayoutObjsInFront && !(starMainPage.StarSettings.DesignerMode == EDesignerMode.Layout) && lcStarObj.PresObj.isLayoutObject)
            {
                Panel.SetZIndex(result, 32766);
            }
            else
            {
                Panel.SetZIndex(result, pmPresBaseObj.ZIndex);
            }

            if (allowStyles)
            {
                // Hover handlers for appearance changes are attached here only to elements that
                // derive from Control.
                if (result is Control)
                {
                    result.MouseEnter += lcStarObj.MouseEnterVoid;
                    result.MouseLeave += lcStarObj.MouseLeaveVoid;
                }
            }

            var isenabled = true;

            // Visibility so far combines the definition's flags with the StarObj's user rights;
            // page rules below may still change it.
            var isvisible = pmPresBaseObj.Visible && !forceinvis && lcStarObj.UserRights && !pmPresBaseObj.HideOnSilverLight;

            // Page rules are evaluated when the object is visible so far, or when it carries
            // negative page-visibility permissions with at least one page entry, so a matching
            // page entry can show an object that would otherwise be hidden.
            if (isvisible == true || (pmPresBaseObj.ObjectPageVisibilitys != null && pmPresBaseObj.ObjectPageVisibilitys.Count > 0 && pmPresBaseObj.HasNegativePageVisibilityPermissions == true))
            {
                if (pmPresBaseObj.ObjectPageVisibilitys != null && pmMainPage != null)
                {
                    // Negative permissions make hidden or disabled the default. An entry whose
                    // page name equals the main page's name then sets both flags from itself.
                    // Example: negative visibility, entries for pages A and B, with B not hidden:
                    // on main page B the object shows, on page C it stays hidden. Without
                    // negatives and without a matching entry, the flags stay unchanged.
                    if (pmPresBaseObj.HasNegativePageVisibilityPermissions)
                    {
                        isvisible = false;
                    }

                    if (pmPresBaseObj.HasNegativePageDisablingPermissions)
                    {
                        isenabled = false;
                    }

                    foreach (var i in pmPresBaseObj.ObjectPageVisibilitys)
                    {
                        if (i.PageName == pmMainPage.PageName.Text)
                        {
                            isvisible = !i.Hidden;
                            isenabled = !i.Disabled;
                            break;
                        }
                    }
                }
            }

            // The computed visibility and enabling are applied only when the object was not taken
            // as the busy or ready element.
            if (!lcHandled)
            {
                if (isvisible)
                {
                    result.Visibility = Visibility.Visible;
                    result.IsHitTestVisible = true;
                    // A Control is enabled and hit-testable only when the user rights allow
                    // enabling, the definition is enabled and no page rule disabled it; a map view
                    // follows only the definition's Enabled flag.
                    if (result is Control)
                    {
                        ((Control)result).IsEnabled = (lcStarObj.UserRightsEnabled && lcStarObj.PresObj.Enabled) && isenabled;
                        ((Control)result).IsHitTestVisible = (lcStarObj.UserRightsEnabled && lcStarObj.PresObj.Enabled) && isenabled;
                    }
                    else if (result is IMapViewControl)
                    {
                        result.IsHitTestVisible = lcStarObj.PresObj.Enabled;
                    }
                }
                else
                {
                    result.Visibility = Visibility.Collapsed;
                    result.IsHitTestVisible = false;
                }
            }

            result.Tag = pmPresBaseObj;

            // Controls that implement IStandardLanravanControl restyle themselves from the
            // appearance; for a Border, the appearance goes to its child instead when the child
            // implements that interface.
            var lcLanravanControl = result as IStandardLanravanControl;
            if (lcLanravanControl != null)
            {
                lcLanravanControl.AdjustToPresAppearance(pmPresBaseObj.PresAppearance);
                if (pmPresBaseObj.ObjectType == PresBaseObj.EObjectType.DataField)
                {
                    if (pmPresBaseObj.StarDataCell?.UseTrafficLight ?? false)
                    {
                        // Traffic lights need at least one definition. Walking from the last
                        // definition down to index 1, the first threshold the value reaches wins;
                        // otherwise the colour at index 0 applies. Example: thresholds 0, 50 and
                        // 80 with value 65: index 2 fails because 65 < 80, index 1 matches, so its
                        // colour is used; value 30 falls back to index 0. The thresholds must
                        // ascend for this to pick the highest one reached.
                        if (pmPresBaseObj.StarDataCell?.TrafficLights?.TrafficLightDefs.Count > 0 && pmPresBaseObj is DataFieldBaseObj)
                        {
                            var color = pmPresBaseObj.StarDataCell.TrafficLights.TrafficLightDefs[0].Color;
                            for (int i = pmPresBaseObj.StarDataCell.TrafficLights.TrafficLightDefs.Count - 1; i > 0; --i)
                            {
                                if (dataFieldValueOrig >= pmPresBaseObj.StarDataCell.TrafficLights.TrafficLightDefs[i].Value)
                                {
                                    color = pmPresBaseObj.StarDataCell.TrafficLights.TrafficLightDefs[i].Color;
                                    break;
                                }
                            }
                            if (lcLanravanControl is DataField datafield)
                            {
                                // UseTrafficLightForeColor sends the colour to the text, otherwise
                                // to the background; an empty colour becomes the transparent
                                // brush.
                                if (pmPresBaseObj.StarDataCell.UseTrafficLightForeColor)
                                {
                                    datafield.Foreground = color.isEmpty ? StyleHelper.TransparentBrush : StyleHelper.GetSolidColorBrushFromArgbColor(color);
                                }
                                else
                                {
                                    datafield.Background = color.isEmpty ? StyleHelper.TransparentBrush : StyleHelper.GetSolidColorBrushFromArgbColor(color);
                                }
                            }
                        }
                    }
                }

            }
            else
            {
                if (result is Border )
                {
                    var myControl =((Border)result).Child  as IStandardLanravanControl;
                    myControl?.AdjustToPresAppearance(pmPresBaseObj.PresAppearance);
                }
               
            }
            // In any designer mode a clone of the definition is kept as the original object; a
            // failed clone is logged and leaves OriginalPresObj unset.
            if (starMainPage.StarSettings.DesignerMode != EDesignerMode.None)
            {
                try
                {
                    lcStarObj.OriginalPresObj = starMainPage.CloneInstance(pmPresBaseObj);
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                    PresHelper.WriteToDebug(ex, 435, "CreateStarObject");
                }
            }

            // Any margin set by the creator or by the appearance step is cleared once all styling
            // is done.
            result.Margin = new Thickness(0, 0, 0, 0);
            if (!dontAdd)
            {
                // The StarObj joins the destination page only now, after its control is fully
                // configured.
                pmDestPage.Add(lcStarObj);
            }

            return lcStarObj;
        }

        /// <summary>
        /// Returns the AllPowerResult Data for the themeItem
        /// </summary>
        /// <param name="pmLanravanThemeItem"></param>
        /// <returns></returns>
        public async Task<AllPowerResult> GetAllPowerAsync(LanravanThemeItem pmLanravanThemeItem, bool pmIgnorePublicThemes = false)
        {
            // A null theme item yields null without a server call. Any exception from the
            // connector is logged and also becomes null, so callers only need a null check. The
            // fixed false argument and pmIgnorePublicThemes are passed straight to the connector.
            try
            {
                AllPowerResult allPowerResult = null;
                if (pmLanravanThemeItem != null)
                {
                    allPowerResult = await wcfConnector.GetAllPowerAsync(pmLanravanThemeItem, false, pmIgnorePublicThemes).ConfigureAwait(true);
                }

                return allPowerResult;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                PresHelper.WriteToDebug(ex, 464, "GetAllPowerAsync");
                return null;
            }
        }

        /// <summary>
        /// Returns the double value for the DataField
        /// </summary>
        /// <param name="pmStarDataCell"></param>
        /// <returns></returns>
        public async Task<double> GetLanravanDataAsync(StarDataCell pmStarDataCell)
        {
            try
            {
                // Failures are logged and reported as NaN instead of being thrown, so a data field
                // is still built; NaN then passes through scaling and formatting like any other
                // value.
                return await wcfConnector.GetLanravanDataAsync(pmStarDataCell).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                PresHelper.WriteToDebug(ex, 483, "GetLanravanDataAsync");
                return double.NaN;
            }
        }

        /// <summary>
        /// Returns a filtered action
        /// </summary>
        /// <param name="pmObj"></param>
        /// <param name="actionEvent"></param>
        /// <returns></returns>
        public ServerAction GetFilteredAction(PresBaseObj pmObj, EActionEvent actionEvent)
        {
            // Returns the first action whose event matches, in list order, so later actions for
            // the same event are never returned. An empty list gives null; Actions itself must not
            // be null.
            if (pmObj.Actions.Count > 0)
            {
                foreach (var lcAction in pmObj.Actions)
                {
                    if (lcAction.ActionEvent == actionEvent)
                    {
                        return lcAction;
                    }
                }
            }

            return null;
        }

        public async Task<IStarObj> CreateStarObject(IStarPage pmStarPage, IStarPage pmDestPage, IStarPage pmMainPage, bool pmIsLayoutPage, PresPageS pmPresPage, PresBaseObj pmPresBaseObj)
        {
            // Adapter for the interface: all three pages must be StarPage instances, because any
            // other IStarPage implementation fails the cast here; null pages pass the cast
            // unchanged.
            return await CreateStarObject((StarPage)pmStarPage, (StarPage)pmDestPage, (StarPage)pmMainPage, pmIsLayoutPage, pmPresPage, pmPresBaseObj).ConfigureAwait(true);
        }

        public async Task UpdateDataFieldAsync(IStarObj pmStarObj)
        {
            // Uses the original element, not the wrapped one; if it is not a DataField the cast
            // gives null and the update only clears the definition's text.
            var lcDataField = pmStarObj.GetSilverlightControlOriginalFe() as DataField;
            await UpdateDataFieldAsync(lcDataField, pmStarObj.PresObj, (StarObj)pmStarObj).ConfigureAwait(true);
        }

        #endregion Create StarObjects

        #region Silverlight WebBrowser, TextBox

        #region BuildObjects

        private async Task<FrameworkElement> _CreateWebBrowser(PresBaseObj pmPresBaseObj, StarObj lcStarObj, Grid lcGridContainer)
        {
            // The grid is returned as it is when the definition is not a WebBrowserBaseObj.
            lcGridContainer = new LanravanWebBrowserGrid(pmPresBaseObj, lcStarObj)
            {
                Width = pmPresBaseObj.Width,
                Height = pmPresBaseObj.Height
            };

            WebBrowserBaseObj lcWebObj = pmPresBaseObj as WebBrowserBaseObj;

            if (lcWebObj == null)
            {
                return lcGridContainer;
            }

            var url = lcWebObj.URL;
            // Fallback address used when the configured URL is empty or not a well-formed absolute
            // URI; an error while constructing the configured URI is logged and also leaves the
            // fallback in place.
            var myUri = new Uri("https://www.portal.example");
            if (!string.IsNullOrEmpty(url) && Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                try
                {
                    myUri = new Uri(url);
                }
                catch (Exception ex)
                {
                    ex.WriteToDebugWithoutThrow(99, "_CreateWebBrowser");
                }
            }

            // Outside layout mode a live WebView2 is placed in the grid; in layout mode only a
            // text box showing the address is built.
            if (lcStarObj.StarMainPage.StarSettings.DesignerMode != EDesignerMode.Layout)
            {
                var webView = new Microsoft.Web.WebView2.Wpf.WebView2();
                // WebView2 keeps its user data under the LANRAVAN folder in LocalApplicationData,
                // shared by every browser object.
                var appData = new String(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
                var miksHTML = Path.Combine(appData, "LANRAVAN");

                // Passing null as the browser folder makes CoreWebView2Environment use the
                // installed WebView2 runtime.
                webView.EnsureCoreWebView2Async(await Microsoft.Web.WebView2.Core.CoreWebView2Environment.CreateAsync(null, miksHTML).ConfigureAwait(true));
                webView.Source = myUri;
                lcGridContainer.Children.Add(webView);
            }
            else
            {
                // These writes change the definition's own appearance, so the text box and
                // anything else that later reads this appearance see the 2-wide black border, the
                // top-left alignment and 14 pt Arial.
                pmPresBaseObj.PresAppearance.BorderThickness = 2;
                pmPresBaseObj.PresAppearance.TextHAlign = PresAppearance.HAlign.AlignLeft;
                pmPresBaseObj.PresAppearance.TextVAlign = PresAppearance.VAlign.AlignTop;
                pmPresBaseObj.PresAppearance.FontData = new PresAppearance.WinFontData
                {
                    SizeInPoints = 14,
                    Name = "Arial"
                };
                pmPresBaseObj.PresAppearance.BorderColor = StyleHelper.GetArgbColorFromBrush(Brushes.Black);

                var lcWebTextBox = new TextBox(pmPresBaseObj, lcStarObj)
                {
                    Text = myUri.AbsoluteUri
                };
                // Usual permission sequence for input controls: start normal, hide when the user
                // groups do not grant visibility, then make read-only when they do not grant
                // enabling. A definition that is not Visible skips all three calls.
                if (pmPresBaseObj.Visible)
                {
                    lcWebTextBox.SetVisibility(EUIVisibility.Normal);
                    if (!(VisibleByUserGroups(pmPresBaseObj, lcStarObj.StarMainPage)))
                    {
                        lcWebTextBox.SetVisibility(EUIVisibility.Hidden);
                    }

                    if (!EnabledByUserGroups(pmPresBaseObj, lcStarObj.StarMainPage))
                    {
                        lcWebTextBox.SetVisibility(EUIVisibility.ReadOnly);
                    }
                }

                // In layout mode the text box, not the grid, becomes the wrapped element and is
                // returned.
                lcStarObj.SilverlightControlWrappedFe = lcWebTextBox;

                return lcWebTextBox;
            }

            lcStarObj.SilverlightControlWrappedFe = lcGridContainer;

            return lcGridContainer;
        }

        private FrameworkElement CreateTreeControl(PresBaseObj pmPresBaseObj, StarObj starObj)
        {
            FrameworkElement control = null;
            try
            {
                // Everything here is best effort: an exception is written to debug output, and the
                // method returns null if the constructor threw, or the partly wired tree if a
                // later step threw.
                var lcTree = new Tree(pmPresBaseObj, starObj);
                control = lcTree;
                var lcTreeBaseObj = pmPresBaseObj as TreeBaseObj;

                starObj.ItemsObj = new GalmeVo.WPF.Presentation.Controls.ItemsObj(lcTreeBaseObj, starObj, lcTree);
                starObj.AllowSelectEvent = true; //star events not raised so starObj.isSelectable set to true
                lcTree.Tag = lcTreeBaseObj;

                starObj.SilverlightControlWrappedFe = lcTree;
                lcTree.StarObj = starObj;

                // Selection changes are forwarded only when the tree has an OnTextChanged or an
                // OnSelectionChanged action; either one routes through the same SelectionChanged
                // handler.
                var action = GetFilteredAction(lcTreeBaseObj, EActionEvent.OnTextChanged);
                if (action == null)
                {
                    action = GetFilteredAction(lcTreeBaseObj, EActionEvent.OnSelectionChanged);
                }

                if (action != null)
                {
                    lcTree.SelectionTreeItemChanged += starObj.SelectionChanged;
                }
                Logger.Log($"TreeControl '{pmPresBaseObj.Name}' builded");
            }
            catch (Exception ex)
            {
                ex.WriteToDebug(194, "CreateTreeControl");
            }

            return control;
        }

        public FrameworkElement CreateShape(PresBaseObj pmPresBaseObj, StarObj starObj)
        {
            var ctrl = new LanravanShape(pmPresBaseObj, pmPresBaseObj.Width, pmPresBaseObj.Height, starObj)
            {
                Tag = pmPresBaseObj
            };
            // The rotation pivots on the centre of the defined size. Example: a 100 by 40 shape
            // rotated 45 degrees turns about the point (50, 20). An angle of 0 leaves no
            // transform.
            if (starObj.PresObj.RotationAngle != 0)
            {
                var rotateTransform = new RotateTransform();
                rotateTransform.Angle = starObj.PresObj.RotationAngle;
                rotateTransform.CenterX = pmPresBaseObj.Width / 2;
                rotateTransform.CenterY = pmPresBaseObj.Height / 2;
                ctrl.RenderTransform = rotateTransform;
            }
            if (starObj != null)
            {
                starObj.SilverlightControlWrappedFe = ctrl;
            }

            // Clicks always reach the StarObj; hover handlers are attached only when an OnClick
            // action exists.
            starObj!.AllowClickEvent = true;
            ctrl.MouseLeftButtonDown += starObj.Click;

            ServerAction lcAction = GetFilteredAction(pmPresBaseObj, EActionEvent.OnClick);
            if (lcAction != null)
                if (starObj != null)
                {
                    ctrl.MouseEnter += starObj.MouseEnterVoid;
                    ctrl.MouseLeave += starObj.MouseLeaveVoid;
                }

            Logger.Log("Shape '" + pmPresBaseObj.Name + "' builded");
            return ctrl;
        }

        public FrameworkElement CreateToggle(PresBaseObj pmPresBaseObj, StarObj starObj)
        {
            // IsChecked starts from the definition, but no binding is set, so user toggles are not
            // written back to it.
            var ctrl = new LanravanToggle(pmPresBaseObj, pmPresBaseObj.Width, pmPresBaseObj.Height, starObj)
            {
                Tag = pmPresBaseObj,
                IsChecked = pmPresBaseObj.Checked
            };
            if (starObj != null)
            {
                starObj.SilverlightControlWrappedFe = ctrl;
            }

            starObj!.AllowClickEvent = true;

            ctrl.MouseLeftButtonDown += starObj.Click;
            // Checked and Unchecked handlers are attached only for the matching actions:
            // OnCheckedChanged drives Checked only, and OnUnChecked drives Unchecked.
            if (GetFilteredAction(pmPresBaseObj, EActionEvent.OnCheckedChanged) != null)
            {
                ctrl.Checked += starObj.OnChecked;
            }

            if (GetFilteredAction(pmPresBaseObj, EActionEvent.OnUnChecked) != null)
            {
                ctrl.Unchecked += starObj.OnUnChecked;
            }

            starObj.AllowSelectEvent = true;
            starObj.AllowCheckedEvent = true;
            Logger.Log("Toggle '" + pmPresBaseObj.Name + "' builded");
            return ctrl;
        }

        private FrameworkElement CreateMenuObject(PresBaseObj pmPresBaseObj, StarObj lcStarObj)
        {
            // The cast is unchecked; MenuObject receives null when the definition is not a
            // MenuBaseObj.
            var lcMenuObj = pmPresBaseObj as MenuBaseObj;

            var menuObject = new MenuObject(starMainPage, lcMenuObj, lcStarObj)
            {
                Width = pmPresBaseObj.Width,
                Height = pmPresBaseObj.Height
            };

            var element = menuObject;

            lcStarObj.SilverlightControlWrappedFe = menuObject;

            Logger.Log($"Menu '{pmPresBaseObj.Name}' builded");

            return element;
        }

        private static FrameworkElement CreateCalendarCombo(PresBaseObj pmPresBaseObj, StarObj starObj)
        {
            var lcCalendarCB = new CalendarCombo(pmPresBaseObj.Width, pmPresBaseObj.Height, starObj);
            if (!string.IsNullOrEmpty(pmPresBaseObj.ToolTip))
            {
                try
                {
                    // The tool tip counts as a date pattern when it has a "." or "/" separator and
                    // contains "yy", "MM" and "dd", all matched case-sensitively; only then does
                    // the object name choose the format. Example: tool tip "dd.MM.yyyy" with name
                    // "from_long" selects DatePickerFormat.Long. The name check is case-sensitive,
                    // "long" is tested before "short", and a name with neither word keeps the
                    // default format.
                    if ((pmPresBaseObj.ToolTip.Contains(".", StringComparison.Ordinal)) || (pmPresBaseObj.ToolTip.Contains("/", StringComparison.Ordinal)))
                    {
                        if (pmPresBaseObj.ToolTip.Contains("yy", StringComparison.Ordinal) & pmPresBaseObj.ToolTip.Contains("MM", StringComparison.Ordinal) && pmPresBaseObj.ToolTip.Contains("dd", StringComparison.Ordinal))
                        {
                            if (!string.IsNullOrEmpty(pmPresBaseObj.Name))
                            {
                                if (pmPresBaseObj.Name.Contains("long", StringComparison.Ordinal))
                                {
                                    lcCalendarCB.SelectedDateFormat = DatePickerFormat.Long;
                                    lcCalendarCB.ToolTip = lcCalendarCB.SelectedDateFormat.ToString();
                                }
                                else if (pmPresBaseObj.Name.Contains("short", StringComparison.Ordinal))
                                {
                                    lcCalendarCB.SelectedDateFormat = DatePickerFormat.Short;
                                    lcCalendarCB.ToolTip = lcCalendarCB.SelectedDateFormat.ToString();
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                    PresHelper.WriteToDebug(ex, 329, "CreateCalendarCombo");
                }
            }

            var calendarBaseObj = pmPresBaseObj as CalendarBaseObj;

            // A definition that is not a CalendarBaseObj starts at the current date and time, and
            // ItemsObj below then receives a null definition.
            if (calendarBaseObj == null)
            {
                lcCalendarCB.SelectedDate = DateTime.Now;
            }
            else
            {
                lcCalendarCB.SelectedDate = calendarBaseObj.DateTime;
            }
            starObj.ItemsObj = new ItemsObj(calendarBaseObj, starObj, lcCalendarCB);

            // Date changes reach the StarObj through SelectedDatesChanged, which is why select and
            // value-changed events are allowed below.
            lcCalendarCB.SelectedDateChanged += starObj.SelectedDatesChanged;
            starObj.SilverlightControlWrappedFe = lcCalendarCB;

            starObj.AllowSelectEvent = true; //star events are not raised so starObj.isSelectable set to true
            starObj.AllowValueChangedEvent = true;
            var control = lcCalendarCB;
            Logger.Log($"CalendarCombo '{pmPresBaseObj.Name}' builded");
            return control;
        }

        public FrameworkElement CreateLabel(PresBaseObj pmPresBaseObj, StarObj starObj)
        {
            // The text passed to the constructor is replaced by the content binding below.
            var lcLabel = new Label(pmPresBaseObj.Text, pmPresBaseObj.Width, pmPresBaseObj.Height, starObj) { Tag = pmPresBaseObj };
            lcLabel.Margin = new Thickness(0);
            var result = lcLabel;
            if (starObj != null)
            {
                starObj.SilverlightControlWrappedFe = lcLabel;
            }

            // The StarLabelObj is created after the wrapped element is set, so it sees the
            // finished label.
            starObj!.StarLabelObj = new GalmeVo.WPF.Presentation.Controls.StarLabelObj(pmPresBaseObj, starObj, result);

            // Content is bound to LanguageText on the definition through the wrapping converter,
            // so the label follows the definition's current language text instead of the
            // constructor's Text.
            var lcBinding = new Binding("LanguageText");
            lcBinding.Source = pmPresBaseObj;
            lcBinding.Converter = new StringToWrappedTextBoxConverter();
            lcLabel.SetBinding(ContentControl.ContentProperty, lcBinding);

            starObj.AllowClickEvent = true;
            lcLabel.MouseLeftButtonDown += starObj.Click;
            ServerAction lcAction = GetFilteredAction(pmPresBaseObj, EActionEvent.OnClick);
            if (lcAction != null)
                if (starObj != null)
                {
                    lcLabel.MouseEnter += starObj.MouseEnterVoid;
                    lcLabel.MouseLeave += starObj.MouseLeaveVoid;
                }

            Logger.Log($"Label '{pmPresBaseObj.Name}' builded");

            return result;
        }

        public FrameworkElement CreateButton(PresBaseObj pmPresBaseObj, StarObj starObj, bool isLayoutPage)
        {
            // The button's Click event, not a mouse-down, drives the StarObj's click handling.
            var lcButton = new GalmeVo.WPF.Presentation.NativeControls.Button(pmPresBaseObj.Text, pmPresBaseObj.Width, pmPresBaseObj.Height, starObj) { Tag = pmPresBaseObj };
            var result = lcButton;
            starObj.AllowClickEvent = true;
            lcButton.Click += starObj.Click;

            starObj.StarButtonObj = new GalmeVo.WPF.Presentation.Controls.StarButtonObj(pmPresBaseObj, starObj, lcButton);

            // As for labels, the content tracks LanguageText through the wrapping converter rather
            // than keeping the constructor's text.
            var lcBinding = new Binding("LanguageText");
            lcBinding.Source = pmPresBaseObj;
            lcBinding.Converter = new StringToWrappedTextBoxConverter();
            lcButton.SetBinding(ContentControl.ContentProperty, lcBinding);

            // CreateStarObject sets the same tool tip again through ToolTipService after creation.
            if (!string.IsNullOrEmpty(pmPresBaseObj.ToolTip))
            {
                lcButton.ToolTip = pmPresBaseObj.ToolTip;
            }

            Logger.Log($"Button '{pmPresBaseObj.Name}' builded");

            return result;
        }

        public FrameworkElement CreatePictureBox(PresBaseObj pmPresBaseObj, StarObj pmStarObj)
        {
            // PictureObject builds its content in its own constructor; clicks are allowed here but
            // double clicks are not.
            var pictureBox = new PictureObject(pmPresBaseObj, pmStarObj);
            pmStarObj.AllowClickEvent = true;
            pmStarObj.AllowDoubleClickEvent = false;

            Logger.Log($"PictureBox '{pmPresBaseObj.Name}' builded");

            return pictureBox;
        }

        public FrameworkElement CreateCheckBox(PresBaseObj pmPresBaseObj, StarObj pmStarObj)
        {
            var checkBox = new GalmeVo.WPF.Presentation.NativeControls.CheckBox(pmPresBaseObj, pmStarObj) { IsChecked = pmPresBaseObj.Checked };

            var element = checkBox;

            var lcCheckBoxObj = pmPresBaseObj as CheckBoxBaseObj;
            // The two-way binding writes every user toggle back to Checked on the definition; when
            // the definition is not a CheckBoxBaseObj, the binding has a null source.
            var myBinding = new Binding("Checked");
            myBinding.Source = lcCheckBoxObj;
            myBinding.Mode = BindingMode.TwoWay;
            checkBox.SetBinding(ToggleButton.IsCheckedProperty, myBinding);

            var textBinding = new Binding("LanguageText");
            textBinding.Source = pmPresBaseObj;
            // When the check box content is a TextBlock, the language-text binding is set on it;
            // otherwise the check box content itself is bound.
            if (checkBox.Content is TextBlock textBlock)
            {
                textBlock.SetBinding(ContentControl.ContentProperty, textBinding);
            }
            else
            {
                checkBox.SetBinding(ContentControl.ContentProperty, textBinding);
            }

            if (GetFilteredAction(pmPresBaseObj, EActionEvent.OnCheckedChanged) != null)
            {
                checkBox.Checked += pmStarObj.OnChecked;
            }

            if (GetFilteredAction(pmPresBaseObj, EActionEvent.OnUnChecked) != null)
            {
                checkBox.Unchecked += pmStarObj.OnUnChecked;
            }

            if (pmPresBaseObj.Visible)
            {
                checkBox.SetVisibility(EUIVisibility.Normal);
                if (!(VisibleByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage)))
                {
                    checkBox.SetVisibility(EUIVisibility.Hidden);
                }

                if (!EnabledByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage))
                {
                    checkBox.SetVisibility(EUIVisibility.ReadOnly);
                }
            }

            pmStarObj.AllowSelectEvent = true;
            pmStarObj.AllowCheckedEvent = true;

            Logger.Log($"CheckBox '{pmPresBaseObj.Name}' created");
            return element;
        }

        /// <summary>
        /// Builds a radio button like a check box: its checked state is bound two way to the
        /// definition, and the checked/unchecked actions are wired when the object has them.
        /// </summary>
        private FrameworkElement CreateRadioButton(PresBaseObj pmPresBaseObj, StarObj pmStarObj)
        {
            // The radio text is read from LanguageText once at build time; no binding keeps it
            // current, unlike the checked state below.
            var radioButton = new GalmeVo.WPF.Presentation.NativeControls.RadioButton(pmPresBaseObj.LanguageText, pmPresBaseObj.Width, pmPresBaseObj.Height, pmStarObj) { IsChecked = pmPresBaseObj.Checked };

            var myBinding = new Binding("Checked");
            myBinding.Source = pmPresBaseObj as RadioButtonBaseObj;
            myBinding.Mode = BindingMode.TwoWay;
            radioButton.SetBinding(ToggleButton.IsCheckedProperty, myBinding);

            if (GetFilteredAction(pmPresBaseObj, EActionEvent.OnCheckedChanged) != null)
            {
                radioButton.Checked += pmStarObj.OnChecked;
            }

            if (GetFilteredAction(pmPresBaseObj, EActionEvent.OnUnChecked) != null)
            {
                radioButton.Unchecked += pmStarObj.OnUnChecked;
            }

            if (pmPresBaseObj.Visible)
            {
                // Radio buttons use the Enabled, Invisible and Disabled states, and the enabling
                // check runs only when the groups grant visibility, so a radio button hidden by
                // groups is never switched to Disabled.
                radioButton.SetVisibility(EUIVisibility.Enabled);
                if (!(VisibleByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage)))
                {
                    radioButton.SetVisibility(EUIVisibility.Invisible);
                }
                else if (!EnabledByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage))
                {
                    radioButton.SetVisibility(EUIVisibility.Disabled);
                }
            }

            pmStarObj.AllowSelectEvent = true;
            pmStarObj.AllowCheckedEvent = true;

            Logger.Log($"RadioButton '{pmPresBaseObj.Name}' created");
            return radioButton;
        }

        private FrameworkElement CreateComboBox(PresBaseObj pmPresBaseObj, StarObj pmStarObj)
        {
            var lcBasisCB = new ComboBoxEx(pmPresBaseObj, pmStarObj);
            FrameworkElement fe = lcBasisCB;

            var lcCombobase = pmPresBaseObj as ComboBaseObj;
            // ItemsObj receives the element as a FrameworkElement; the ComboBaseObj cast is
            // unchecked and may give null.
            pmStarObj.ItemsObj = new ItemsObj(lcCombobase, pmStarObj, fe);

            if (pmPresBaseObj.Visible)
            {
                lcBasisCB.SetVisibility(EUIVisibility.Normal);
                if (!(VisibleByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage)))
                {
                    lcBasisCB.SetVisibility(EUIVisibility.Hidden);
                }

                if (!EnabledByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage))
                {
                    lcBasisCB.SetVisibility(EUIVisibility.ReadOnly);
                }
            }
            pmStarObj.AllowSelectEvent = true;
            Logger.Log($"ComboBox '{pmPresBaseObj.Name}' created");

            return fe;
        }

        private FrameworkElement CreateComboTree(PresBaseObj pmPresBaseObj, StarObj pmStarObj)
        {
            FrameworkElement basisComboTree = null;
            try
            {
                // The combo tree is built from the StarObj alone; its size is copied from the
                // definition afterwards.
                var comboTree = new LanravanComboTree(pmStarObj);
                basisComboTree = comboTree;
                basisComboTree.Width = pmPresBaseObj.Width;
                basisComboTree.Height = pmPresBaseObj.Height;

                var lcComboBaseObj = pmPresBaseObj as ComboBaseObj;
                pmStarObj.ItemsObj = new ItemsObj(lcComboBaseObj, pmStarObj, basisComboTree);
                if (pmPresBaseObj.Visible)
                {
                    comboTree.SetVisibility(EUIVisibility.Normal);
                    if (!VisibleByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage))
                    {
                        comboTree.SetVisibility(EUIVisibility.Hidden);
                    }

                    if (!EnabledByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage))
                    {
                        comboTree.SetVisibility(EUIVisibility.ReadOnly);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.WriteToDebug(761, "CreateComboTree");
            }


            // These lines run even after a caught failure, so select events are allowed and the
            // log line is written while the returned element may be null.
            pmStarObj.AllowSelectEvent = true;
            Logger.Log($"ComboTree '{pmPresBaseObj.Name}' created");

            return basisComboTree;
        }

        private FrameworkElement CreateListBox(PresBaseObj pmPresBaseObj, StarObj pmStarObj)
        {
            var lcBasisCB = new ListBox(pmPresBaseObj, pmStarObj);
            FrameworkElement fe = lcBasisCB;

            var lcListBoxBaseObj = pmPresBaseObj as ListBoxBaseObj;
            pmStarObj.ItemsObj = new ItemsObj(lcListBoxBaseObj, pmStarObj, fe);

            // An invisible list box returns here, before select and checked events are allowed and
            // before the log line.
            if (!pmPresBaseObj.Visible)
            {
                return fe;
            }

            lcBasisCB.SetVisibility(EUIVisibility.Normal);
            if (!(VisibleByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage)))
            {
                lcBasisCB.SetVisibility(EUIVisibility.Hidden);
            }

            if (!EnabledByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage))
            {
                lcBasisCB.SetVisibility(EUIVisibility.ReadOnly);
            }

            pmStarObj.AllowSelectEvent = true;
            pmStarObj.AllowCheckedEvent = true;
            Logger.Log($"ListBox '{pmPresBaseObj.Name}' created");

            return fe;
        }

        private FrameworkElement CreateCheckedListBox(PresBaseObj pmPresBaseObj, StarObj pmStarObj)
        {
            var lcBaseObj = pmPresBaseObj as CheckedListBoxBaseObj;

            var lcBasisCB = new GalmeVo.WPF.Presentation.NativeControls.CheckedListBox(pmPresBaseObj, pmStarObj, lcBaseObj);
            FrameworkElement fe = lcBasisCB;

            pmStarObj.ItemsObj = new ItemsObj(lcBaseObj, pmStarObj, fe);
            if (pmPresBaseObj.Visible)
            {
                lcBasisCB.SetVisibility(EUIVisibility.Normal);
                if (!(VisibleByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage)))
                {
                    lcBasisCB.SetVisibility(EUIVisibility.Hidden);
                }

                if (!EnabledByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage))
                {
                    lcBasisCB.SetVisibility(EUIVisibility.ReadOnly);
                }
            }

            pmStarObj.AllowSelectEvent = true;
            // Prevents StarObj mouse-enter handling, as the existing note explains.
            pmStarObj.DisallowMouseEnterEvent = true; //below item is underneath control on mouse-over event
            pmStarObj.AllowCheckedEvent = true;
            Logger.Log($"CheckedListBox '{pmPresBaseObj.Name}' created");

            return fe;
        }

        private async Task<FrameworkElement> CreateTextBoxAsync(PresBaseObj pmPresBaseObj, StarObj pmStarObj)
        {
            var lcTextBox = new TextBox(pmPresBaseObj, pmStarObj);
            TextBox element = lcTextBox;

            if (pmPresBaseObj.Visible)
            {
                lcTextBox.SetVisibility(EUIVisibility.Normal);
                if (!(VisibleByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage)))
                {
                    lcTextBox.SetVisibility(EUIVisibility.Hidden);
                }

                if (!EnabledByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage))
                {
                    lcTextBox.SetVisibility(EUIVisibility.ReadOnly);
                }
            }

            Logger.Log($"TextBox '{pmPresBaseObj.Name}' created");

            return element;
        }

        /// <summary>
        /// Maps a scale type to its divisor: Thousands 1000, Millions 1,000,000, Billions
        /// 1,000,000,000; every other value, including NoScale, gives 1.
        /// </summary>
        private double GetFactorFromScaleType(StarAnalysisOptions.EScaleType pmScaleType)
        {
            double factor = 1;
            switch (pmScaleType)
            {
                case StarAnalysisOptions.EScaleType.Thousands:
                    factor = 1000;
                    break;

                case StarAnalysisOptions.EScaleType.Millions:
                    factor = 1000000;
                    break;

                case StarAnalysisOptions.EScaleType.Billions:
                    factor = 1000000000;
                    break;
            }

            return factor;
        }

        private async Task<FrameworkElement> CreateDataFieldAsync(PresBaseObj pmPresBaseObj, StarObj pmStarObj)
        {
            var lcDataField = new GalmeVo.WPF.Presentation.NativeControls.DataField(pmPresBaseObj, pmStarObj);

            // The server is asked only when the cell exists and all its dimensions are set;
            // otherwise the field shows the localized "NotDefined" text and the definition's text
            // is cleared.
            if (pmPresBaseObj.StarDataCell != null && wcfConnector.StarHelper.StarDataCellAllDimensionsAreSet(pmPresBaseObj.StarDataCell))
            {
                var doubleValue = await GetLanravanDataAsync(pmPresBaseObj.StarDataCell).ConfigureAwait(true);
                var lcNumberFormat = ScaleDoubleValue(pmPresBaseObj, doubleValue);
                lcDataField.Text = lcNumberFormat;
                // The unscaled value goes into Tag, so traffic-light thresholds compare against
                // raw data, not the scaled display.
                lcDataField.Tag = doubleValue;
                pmPresBaseObj.Text = lcNumberFormat;
            }
            else
            {
                lcDataField.Text = Localization.ResourceExtensions.GetLocalized("NotDefined");
                pmPresBaseObj.Text = "";
            }
            if (pmPresBaseObj.Visible)
            {
                lcDataField.SetVisibility(EUIVisibility.Normal);
                if (!(VisibleByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage)))
                {
                    lcDataField.SetVisibility(EUIVisibility.Hidden);
                }

                if (!EnabledByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage))
                {
                    lcDataField.SetVisibility(EUIVisibility.ReadOnly);
                }
            }

            Logger.Log($"DataField '{pmPresBaseObj.Name}' created");

            return lcDataField;
        }

        public async Task UpdateDataFieldAsync(DataField pmDataField, PresBaseObj pmPresBaseObj, StarObj pmStarObj)
        {
            try
            {
                if (pmDataField != null && pmPresBaseObj.StarDataCell != null && wcfConnector.StarHelper.StarDataCellAllDimensionsAreSet(pmPresBaseObj.StarDataCell))
                {
                    // The clone lets slicer overrides apply to this calculation only; the
                    // definition's own cell keeps its element ids.
                    var calculationStarDataCell = pmPresBaseObj.StarDataCell.Clone();
                    foreach (var elementId in pmPresBaseObj.StarDataCell.ChangeSlicerElementIds)
                    {
                        // Each slicer element replaces the cell's element for the same dimension,
                        // matched on both MasterId and ViewId. Slicer elements with no matching
                        // dimension are ignored, and when two share a dimension the later one
                        // wins.
                        var index = calculationStarDataCell.ElementIds.FindIndex(eIds => eIds.DimId.MasterId == elementId.DimId.MasterId && eIds.DimId.ViewId == elementId.DimId.ViewId);
                        if (index >= 0)
                        {
                            calculationStarDataCell.ElementIds[index] = elementId;
                        }
                    }

                    var doubleValue = await GetLanravanDataAsync(calculationStarDataCell).ConfigureAwait(true);
                    var lcNumberFormat = ScaleDoubleValue(pmPresBaseObj, doubleValue);
                    pmDataField.Text = lcNumberFormat;
                    pmDataField.Tag = doubleValue;
                    pmPresBaseObj.Text = lcNumberFormat;
                    // Visibility is reapplied after each refresh with the same group checks used
                    // at creation.
                    if (pmPresBaseObj.Visible)
                    {
                        pmDataField.SetVisibility(EUIVisibility.Normal);
                        if (!(VisibleByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage)))
                        {
                            pmDataField.SetVisibility(EUIVisibility.Hidden);
                        }

                        if (!EnabledByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage))
                        {
                            pmDataField.SetVisibility(EUIVisibility.ReadOnly);
                        }
                    }

                    // Same traffic-light choice as in CreateStarObject but with the freshly
                    // fetched value; it runs only for DataField definitions with traffic lights
                    // enabled and at least one definition.
                    if ((pmPresBaseObj.ObjectType == PresBaseObj.EObjectType.DataField) &&
                        (pmPresBaseObj.StarDataCell?.UseTrafficLight ?? false) &&
                        (pmPresBaseObj.StarDataCell?.TrafficLights?.TrafficLightDefs.Count > 0 && pmPresBaseObj is DataFieldBaseObj)
                        )
                    {
                        var color = pmPresBaseObj.StarDataCell.TrafficLights.TrafficLightDefs[0].Color;
                        for (int i = pmPresBaseObj.StarDataCell.TrafficLights.TrafficLightDefs.Count - 1; i > 0; --i)
                        {
                            if (doubleValue >= pmPresBaseObj.StarDataCell.TrafficLights.TrafficLightDefs[i].Value)
                            {
                                color = pmPresBaseObj.StarDataCell.TrafficLights.TrafficLightDefs[i].Color;
                                break;
                            }
                        }

                        if (pmPresBaseObj.StarDataCell.UseTrafficLightForeColor)
                        {
                            pmDataField.Foreground = color.isEmpty ? StyleHelper.TransparentBrush : StyleHelper.GetSolidColorBrushFromArgbColor(color);
                        }
                        else
                        {
                            pmDataField.Background = color.isEmpty ? StyleHelper.TransparentBrush : StyleHelper.GetSolidColorBrushFromArgbColor(color);
                        }
                    }
                }
                else
                {
                    if (pmDataField != null)
                    {
                        pmDataField.Text = Localization.ResourceExtensions.GetLocalized("NotDefined");
                    }
                    pmPresBaseObj.Text = "";
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown during the update leaves the field showing the localized
                // "NotDefined" text and clears the definition's text; the exception is logged.
                if (pmDataField != null)
                {
                    pmDataField.Text = Localization.ResourceExtensions.GetLocalized("NotDefined");
                }
                pmPresBaseObj.Text = "";
                Logger.Log(ex);
            }
        }

        private string ScaleDoubleValue(PresBaseObj pmPresBaseObj, double doubleValue)
        {
            var newValue = doubleValue;
            // Example: 2,500,000 with Millions scale becomes 2.5 before it is formatted with the
            // cell's Decimals and the current language's number format; NoScale skips the
            // division.
            if (pmPresBaseObj.StarDataCell.ScaleType != StarAnalysisOptions.EScaleType.NoScale)
            {
                newValue /= GetFactorFromScaleType(pmPresBaseObj.StarDataCell.ScaleType);
            }

            string format = TableHelper.ConvertDoubleToString(newValue, pmPresBaseObj.StarDataCell.Decimals, LanguageHelper.NumberFormatInfo);
            // The cell's number format string is added in front or behind the number; any other
            // position leaves the number bare.
            if (pmPresBaseObj.StarDataCell.NumberFormatPosition == ENumberFormatPosition.Prefix)
            {
                format = pmPresBaseObj.StarDataCell.NumberFormatString + format;
            }
            else if (pmPresBaseObj.StarDataCell.NumberFormatPosition == ENumberFormatPosition.Suffix)
            {
                format += pmPresBaseObj.StarDataCell.NumberFormatString;
            }

            return format;
        }

        public void SetVisibility(RichTextBox pmFrameworkElement, EUIVisibility pmVisiStatus)
        {
            // Every status starts from visible and hit-testable, so each call undoes the previous
            // one: ReadOnly after Hidden makes the box visible again but not hit-testable, and
            // Normal leaves it fully interactive.
            pmFrameworkElement.IsHitTestVisible = true;
            pmFrameworkElement.Visibility = Visibility.Visible;
            switch (pmVisiStatus)
            {
                case EUIVisibility.ReadOnly:
                    pmFrameworkElement.IsHitTestVisible = false;
                    return;

                case EUIVisibility.Hidden:
                    pmFrameworkElement.IsHitTestVisible = false;
                    pmFrameworkElement.Visibility = Visibility.Collapsed;

                    break;

                case EUIVisibility.Normal:
                    // ok
                    break;
            }
        }

        private FrameworkElement CreateRichTextBox(PresBaseObj pmPresBaseObj, StarObj pmStarObj)
        {
            var lcRichTextBox = new GalmeVo.WPF.Presentation.NativeControls.RichTextBox(pmPresBaseObj, pmStarObj);
            lcRichTextBox.IsHitTestVisible = true;

            lcRichTextBox.Width = pmPresBaseObj.Width;
            lcRichTextBox.Height = pmPresBaseObj.Height;

            if (pmPresBaseObj.Visible)
            {
                // The read-only call comes last, so a box denied both visibility and enabling ends
                // up visible but not hit-testable, as SetVisibility above resets visibility first.
                SetVisibility(lcRichTextBox, EUIVisibility.Normal);
                if (!(VisibleByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage)))
                {
                    SetVisibility(lcRichTextBox, EUIVisibility.Hidden);
                }

                if (!EnabledByUserGroups(pmPresBaseObj, pmStarObj.StarMainPage))
                {
                    SetVisibility(lcRichTextBox, EUIVisibility.ReadOnly);
                }
            }

            FrameworkElement fe = lcRichTextBox;

            // The StandardRichTextBox wrapper is created after visibility is set and receives the
            // same element.
            lcRichTextBox.StandardRichTextBox = new GalmeVo.WPF.Presentation.Controls.StandardRichTextBox(pmPresBaseObj, pmStarObj, fe);

            // Text holds the document as plain text. Edits flow back on every change, and
            // SourceUpdated is raised for listeners.
            var lcBinding = new Binding("Text");
            lcBinding.Source = pmPresBaseObj;
            lcBinding.Converter = new FlowDocumentToXamlConverter();
            lcBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            lcBinding.NotifyOnSourceUpdated = true;
            // The binding is set last, after the wrapper exists, so the content is filled only
            // once the box is fully set up.
            lcRichTextBox.SetBinding(ContentControl.ContentProperty, lcBinding);
            return fe;
        }

        #endregion BuildObjects

        private static bool VisibleByUserGroups(PresBaseObj presObj, StarMainPage starMainPage)
        {
            // Admin users see every object regardless of group settings.
            if (starMainPage.UserInfos.HasSyreVoAdmin)
            {
                return true;
            }
            // With a non-empty group list, the first case-insensitive match between a user group
            // and an object group decides: it returns false when
            // HasPositiveObjectVisibilityPermissions is set, true otherwise. With no match the
            // result is that flag itself. Example: object group "Sales", user group "sales", flag
            // unset: true. Without a group list the result is simply Visible.
            var lcResult = presObj.HasPositiveObjectVisibilityPermissions && presObj.Visible;
            if (presObj.Visible && (presObj.VisibilityUserGroups != null) && (presObj.VisibilityUserGroups.Count > 0))
            {
                foreach (var lcGroup in starMainPage.UserInfos.UserGroups)
                {
                    foreach (string lcEachUserGroup in presObj.VisibilityUserGroups)
                    {
                        if (lcGroup.ToUpper() == lcEachUserGroup.ToUpper())
                        {
                            if (presObj.HasPositiveObjectVisibilityPermissions)
                            {
                                return false;
                            }
                            return true;
                        }
                    }
                }
            }
            else
            {
                return presObj.Visible;
            }

            return lcResult;
        }

        private static bool EnabledByUserGroups(PresBaseObj presObj, StarMainPage starMainPage)
        {
            // Admin users can use every object regardless of group settings.
            if (starMainPage.UserInfos.HasSyreVoAdmin)
            {
                return true;
            }

            // A disabled definition returns false. An enabled one with groups returns
            // HasNegativeGroupDisablingPermissions on the first case-insensitive match, and its
            // negation when nothing matches or there are no groups. Example: flag set and user in
            // a listed group: true; flag set and no match: false.
            var lcResult = !presObj.HasNegativeGroupDisablingPermissions;
            if (presObj.Enabled)
            {
                if ((presObj.EnabledUserGroups != null) && (presObj.EnabledUserGroups.Count > 0))
                {
                    foreach (var lcGroup in starMainPage.UserInfos.UserGroups)
                    {
                        foreach (string lcEachUserGroup in presObj.EnabledUserGroups)
                        {
                            if (lcGroup.ToUpper() == lcEachUserGroup.ToUpper())
                            {
                                if (presObj.HasNegativeGroupDisablingPermissions)
                                {
                                    return true;
                                }
                                return false;
                            }
                        }
                    }
                }
            }
            else
            {
                return presObj.Enabled;
            }

            return lcResult;
        }

        private async Task<FrameworkElement> _CreateMapObject(PresBaseObj pmPresBaseObj, StarObj starObj)
        {
            var lcMapBaseObj = pmPresBaseObj as MapBaseObj;
            // The MapObj exists before the fetch, but it is attached to the StarObj only when the
            // server answered.
            var map = new MapObj(starMainPage, starObj, lcMapBaseObj);

            IMapViewControl mapView = PresentationInstances.Container.Resolve<IMapViewControl>();
            var mapThemeItem = new LanravanThemeItem
            {
                GroupId = lcMapBaseObj!.GroupID,
                Type = ELanravanThemeItemType.Map,
                Caption = lcMapBaseObj.ResourceCaption,
                ResourceID = lcMapBaseObj.ResourceID
            };

            // Theme item and fetch follow the same pattern for maps, tachos, tables and graphs:
            // group, type, caption and resource id come from the definition.
            AllPowerResult allPowerResult = await GetAllPowerAsync(mapThemeItem).ConfigureAwait(true);
            if (allPowerResult != null)
            {
                // When the server sends no map definition, the one stored with the object is
                // cloned into the result.
                if (allPowerResult.MapDef == null)
                {
                    allPowerResult.MapDef = ProtobufHelper.Clone(lcMapBaseObj.MapDef);
                }
                map.AllPowerData = allPowerResult;
                starObj.LanravanObj = map;
                starObj.LanravanObj.Map = map;
                starObj.ThemeItem = mapThemeItem;

                // The view is given the map, definition, appearance and resource id before
                // InitForRuntime, which receives the height before the width.
                mapView.MapObj = map;
                mapView.PresBaseObject = pmPresBaseObj;
                mapView.PresAppearance = pmPresBaseObj.PresAppearance;
                mapView.ResourceId = lcMapBaseObj?.ResourceID;
                IQueryHelper queryHelper = _PrepareQueryHelperAndDocumentViewer();
                await mapView.InitForRuntime(allPowerResult, wcfConnector.StarHelper, queryHelper, mapView.ResourceId, pmPresBaseObj.Height, pmPresBaseObj.Width, starObj);

                var result = mapView as FrameworkElement;

                starObj.SilverlightControlWrappedFe = mapView as FrameworkElement;

                starObj.AllowClickEvent = true;
                starObj.AllowDoubleClickEvent = true;
                Logger.Log($"MapControl '{pmPresBaseObj.Name}' builded");

                return result;
            }
            // On failure, any pending WCF message is appended and then cleared so it is not
            // attached to a later error; the null return makes CreateStarObject drop the object.
            string errorMessage = "_CreateMapObject AllPowerResult = null for map '" + lcMapBaseObj.ResourceCaption + "'";
            if (!string.IsNullOrEmpty(Logger.WcfMessage))
            {
                errorMessage += "\n" + Logger.WcfMessage;
                Logger.WcfMessage = "";
            }

            Logger.LogError(errorMessage);
            return null;
        }

        private async Task<FrameworkElement> _CreateTachoObject(PresBaseObj pmPresBaseObj, StarObj starObj)
        {
            // The tacho view gets its size before the fetch, so it is sized even when no data
            // arrives.
            var tachoView = PresentationInstances.Container.Resolve<ITachoViewControl>();
            tachoView.SetWidthAndHeight(pmPresBaseObj.Width, pmPresBaseObj.Height);

            var lcTachoBaseObj = pmPresBaseObj as TachoBaseObj;

            var tacho = new TachoObj(starMainPage, starObj, lcTachoBaseObj);

            var tachoThemeItem = new LanravanThemeItem
            {
                GroupId = lcTachoBaseObj.GroupID,
                Type = ELanravanThemeItemType.Tacho,
                Caption = lcTachoBaseObj.ResourceCaption,
                ResourceID = lcTachoBaseObj.ResourceID
            };

            AllPowerResult allPowerResult = await GetAllPowerAsync(tachoThemeItem).ConfigureAwait(true);
            if (allPowerResult != null)
            {
                if (allPowerResult.TachoDef == null)
                {
                    // When the server sends no tacho definition, the one stored with the object is
                    // cloned into the result.
                    allPowerResult.TachoDef = ProtobufHelper.Clone(lcTachoBaseObj.TachoDef);
                }
                tacho.AllPowerData = allPowerResult;
                starObj.LanravanObj = tacho;
                starObj.LanravanObj.Tacho = tacho;
                starObj.ThemeItem = tachoThemeItem;

                tachoView.TachoObj = tacho;
                tachoView.PresBaseObject = pmPresBaseObj;
                tachoView.PresAppearance = pmPresBaseObj.PresAppearance;
                tachoView.ResourceId = lcTachoBaseObj?.ResourceID;
                IQueryHelper queryHelper = _PrepareQueryHelperAndDocumentViewer();
                await tachoView.InitForRuntime(allPowerResult, wcfConnector.StarHelper, queryHelper, pmPresBaseObj.Height, pmPresBaseObj.Width);
                starObj.SilverlightControlWrappedFe = tachoView as FrameworkElement;

                starObj.AllowClickEvent = true;
                starObj.AllowDoubleClickEvent = true;

                var result = tachoView as FrameworkElement;

                // Events are added only after InitForRuntime has finished.
                tacho.AddEvents();

                Logger.Log($"Tacho/Gauge '{pmPresBaseObj.Name}' builded");
                return result;
            }
            string errorMessage = "_CreateTachoObject AllPowerResult = null for tacho '" + lcTachoBaseObj.ResourceCaption + "'";
            if (!string.IsNullOrEmpty(Logger.WcfMessage))
            {
                errorMessage += "\n" + Logger.WcfMessage;
                Logger.WcfMessage = "";
            }

            Logger.LogError(errorMessage);
            return null;
        }

        private async Task<FrameworkElement> _CreateTableObject(PresBaseObj pmPresBaseObj, StarObj lcStarObj)
        {
            var tableBaseObj = pmPresBaseObj as TableBaseObj;

            var table = new TableObj(starMainPage, lcStarObj, tableBaseObj);

            var tableThemeItem = new LanravanThemeItem
            {
                GroupId = tableBaseObj.GroupID,
                Type = ELanravanThemeItemType.Table,
                Caption = tableBaseObj!.ResourceCaption,
                ResourceID = tableBaseObj.ResourceID
            };

            // Tables pass true, so public themes are ignored for them; the other views use the
            // default.
            AllPowerResult allPowerResult = await GetAllPowerAsync(tableThemeItem, true).ConfigureAwait(true);
            if (allPowerResult != null)
            {
                table.AllPowerData = allPowerResult;
                lcStarObj.LanravanObj = table;
                lcStarObj.LanravanObj.Table = table;
                lcStarObj.ThemeItem = tableThemeItem;
                var tableLanravan = PresentationInstances.Container.Resolve<ITableViewControl>();
                tableLanravan.PresBaseObject = pmPresBaseObj;
                tableLanravan.PresAppearance = pmPresBaseObj.PresAppearance;
                tableLanravan.TableObj = table;
                IQueryHelper queryHelper = _PrepareQueryHelperAndDocumentViewer();

                await tableLanravan.InitForRuntime(allPowerResult, wcfConnector.StarHelper, queryHelper, tableBaseObj.ResourceID, starMainPage, tableThemeItem);

                lcStarObj.SilverlightControlWrappedFe = tableLanravan as FrameworkElement;
                lcStarObj.AllowClickEvent = true;
                lcStarObj.AllowDoubleClickEvent = true;
                lcStarObj.AllowCellChangedEvent = true;
                // OnClick takes precedence: double clicks are enabled on the table only when there
                // is no OnClick action.
                if (GetFilteredAction(pmPresBaseObj, EActionEvent.OnClick) != null)
                {
                    table.AllowSimpleClick = true;
                }
                else if (GetFilteredAction(pmPresBaseObj, EActionEvent.OnDblClick) != null)
                {
                    table.AllowDoubleClick = true;
                }

                // AddEvents runs after the click flags are set but before the after-calculation
                // flag.
                table.AddEvents();

                if (GetFilteredAction(pmPresBaseObj, EActionEvent.OnAfterCalculateExtended) != null)
                {
                    table.AllowAfterCalculation = true;
                }

                var result = tableLanravan as FrameworkElement;

                Logger.Log($"Table '{pmPresBaseObj.Name}' builded");
                return result;
            }
            string errorMessage = "_CreateTableObject AllPowerResult = null for table '" + tableBaseObj.ResourceCaption + "'";
            if (!string.IsNullOrEmpty(Logger.WcfMessage))
            {
                errorMessage += "\n" + Logger.WcfMessage;
                Logger.WcfMessage = "";
            }

            Logger.LogError(errorMessage);
            return null;
        }

        private async Task<FrameworkElement> _CreateGraphObject(PresBaseObj pmPresBaseObj, StarObj starObj)
        {
            FrameworkElement result = null;
            try
            {
                // The whole graph build sits in one try, so any exception is written to debug
                // output and null is returned.
                IGraphicViewControl graphView = PresentationInstances.Container.Resolve<IGraphicViewControl>();
                var lcGraphBaseObj = pmPresBaseObj as GraphBaseObj;

                var graphThemeItem = new LanravanThemeItem
                {
                    GroupId = lcGraphBaseObj!.GroupID,
                    Type = ELanravanThemeItemType.Graphic,
                    Caption = lcGraphBaseObj.ResourceCaption,
                    ResourceID = lcGraphBaseObj.ResourceID
                };

                AllPowerResult allPowerResult = await GetAllPowerAsync(graphThemeItem).ConfigureAwait(true);
                if (allPowerResult != null)
                {
                    if (allPowerResult.GraphDef == null)
                    {
                        // When the server sends no graph definition, the one stored with the
                        // object is cloned into the result.
                        allPowerResult.GraphDef = ProtobufHelper.Clone(lcGraphBaseObj.GraphDef);
                    }
                    var graph = new GraphObj(starMainPage, starObj, lcGraphBaseObj);
                    graph.AllPowerData = allPowerResult;
                    starObj.LanravanObj = graph;
                    starObj.LanravanObj.Graph = graph;
                    starObj.ThemeItem = graphThemeItem;

                    graphView.GraphicObj = graph;
                    graph.StarObj = starObj;
                    graphView.PresBaseObject = pmPresBaseObj;
                    graphView.PresAppearance = pmPresBaseObj.PresAppearance;
                    graphView.ResourceId = lcGraphBaseObj?.ResourceID;
                    IQueryHelper queryHelper = _PrepareQueryHelperAndDocumentViewer();
                    await graphView.InitForRuntime(allPowerResult, wcfConnector.StarHelper, queryHelper, lcGraphBaseObj?.ResourceID);

                    // Graphs get their size after InitForRuntime; maps pass it into InitForRuntime
                    // and tachos set it before the fetch.
                    graphView.SetWidthAndHeight(pmPresBaseObj.Width, pmPresBaseObj.Height);
                    starObj.SilverlightControlWrappedFe = graphView as FrameworkElement;

                    starObj.AllowClickEvent = true;
                    starObj.AllowDoubleClickEvent = true;
                    starObj.DisallowMouseEnterEvent = false;

                    graph.AddEvents();

                    result = graphView as FrameworkElement;
                    Logger.Log($"Graph/Chart '{pmPresBaseObj.Name}' builded");
                }
                else
                {
                    result = null;
                    string errorMessage = "_CreateGraphObject AllPowerResult = null for graphic '" + lcGraphBaseObj.ResourceCaption + "'";
                    if (!string.IsNullOrEmpty(Logger.WcfMessage))
                    {
                        errorMessage += "\n" + Logger.WcfMessage;
                        Logger.WcfMessage = "";
                    }

                    Logger.LogError(errorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.WriteToDebug(1438, "_CreateGraphObject");
            }

            return result;
        }

        private IQueryHelper _PrepareQueryHelperAndDocumentViewer()
        {
            // Resolves a document view with the main page injected, then a query helper built from
            // the connector and that view; each map, tacho, table and graph gets its own pair from
            // this call.
            var documentViewViewControl = PresentationInstances.Container.Resolve<IDocumentViewControl>(new ParameterOverride(typeof(IStarMainPage), starMainPage));

            return PresentationInstances.Container.Resolve<IQueryHelper>(new ParameterOverride(typeof(WcfConnector), wcfConnector), new ParameterOverride(typeof(IDocumentViewControl), documentViewViewControl));
        }

        #endregion Silverlight WebBrowser, TextBox

        #region Silverlight-Toolbox Image

        /// <summary>
        /// Adapts a WPF image inside a grid to IStandardLanravanControl; the constructor applies
        /// the StarObj's appearance at once.
        /// </summary>
        public class ImageCreatePictureBox : IStandardLanravanControl
        {
            public Grid Container;
            public FrameworkElement FrameWorkElement;
            public LanravanImage Image;

            public ImageCreatePictureBox(Image pmImage, Grid pmContainer, FrameworkElement pmFrameWorkElement, IStarObj pmStarObjIn)
            {
                this.StarObj = pmStarObjIn;
                // The cast throws InvalidCastException when the image is not a LanravanImage.
                Image = (LanravanImage)pmImage;
                Container = pmContainer;
                FrameWorkElement = pmFrameWorkElement;
                PresBaseObject = pmStarObjIn.PresObj;
                PresAppearance = pmStarObjIn.PresObj.PresAppearance;
                AdjustToPresAppearance(PresAppearance);
            }

            #region IStandardLanravanControl Members

            public void AdjustToPresAppearance(PresAppearance presAppearance)
            {
                if (presAppearance == null)
                {
                    return;
                }

                // A non-empty back colour fills the container; otherwise it gets an all-zero
                // ArgbColor, which has alpha 0 and is therefore fully transparent.
                if (!presAppearance.BackColor.isEmpty)
                {
                    Container.Background = StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);
                }
                else
                {
                    Container.Background = StyleHelper.GetSolidColorBrushFromArgbColor(new ArgbColor(0,0,0,0));
                }
            }

            /// <summary>Gets or sets the style.</summary>
            /// <value>The style.</value>
            public Style Style { get; set; }

            /// <summary>Gets the presentation appearance.</summary>
            /// <value>The PresAppearance.</value>
            public PresAppearance PresAppearance { get; set; }

            /// <summary>Gets the StarObj.PresObj (Here same as PresObj)</summary>
            /// <value>The PresBaseObject.</value>
            public PresBaseObj PresBaseObject { get; set; }

            /// <summary>Gets or sets a value indicating whether the property PresObj.Visible has changed during printing.</summary>
            /// <value><c>true</c> if the property PresObj.Visible has changed during printing; otherwise, <c>false</c>.</value>
            public bool VisibilityChangedDuringPrinting { get; set; }

            #endregion

            #region IStarObj Members

            /// <summary>
            /// Gets or sets the star object.
            /// </summary>
            /// <value></value>
            public IStarObj StarObj { get; set; }

            /// <summary>
            /// Drops every reference held by the wrapper; after this the instance cannot be
            /// restyled.
            /// </summary>
            public void CleanUp()
            {
                StarObj = null; 
                PresBaseObject = null; 
                PresAppearance = null; 
                Style = null; 
                Image = null; 
                FrameWorkElement = null; 
                Container = null; 
            }

            #endregion
        }

        /// <summary>
        /// Class für ein Bild auf einer Seite, oder in einem Tacho, oder im Graphic.
        /// </summary>
        public class PictureObject : ContentControl, IStandardLanravanControl
        {
            #region ToDo

            private IStarObj starObj;
            /// <summary>
            /// Text block for a font icon; Refresh clears it before rebuilding.
            /// </summary>
            private TextBlock tb;

            #endregion ToDo

            #region Constructors

            private Image image;

            /// <summary>
            /// Set only when the picture is drawn as a font icon.
            /// </summary>
            public string StandardSymbolInfo { get; set; }

            private PresAppearance PresAppearance { get; set; }

            /// <summary>
            /// Gets or sets the star object.
            /// </summary>
            /// <value></value>
            public IStarObj StarObj
            {
                get { return starObj; }
                set { starObj = value; }
            }

            /// <summary>
            /// Gets the PresBaseObject (Here same as pmStarObjIn.PresObj)
            /// </summary>
            /// <value></value>
            public PresBaseObj PresBaseObject { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether the property PresObj.Visible has changed during printing.
            /// </summary>
            /// <value></value>
            public bool VisibilityChangedDuringPrinting { get; set; }
            PresAppearance IStandardLanravanControl.PresAppearance { get; set; }

            public PictureObject(PresBaseObj _PresBaseObj, StarObj _starObj)
            {
          
                // StarObj and definition are taken only when the StarObj's definition has an
                // appearance; otherwise BuildPicture finds no ImageBaseObj and the content stays
                // empty.
                if (_starObj.PresObj?.PresAppearance is not null)
                {
                    this.StarObj = _starObj;
                    PresBaseObject = _starObj.PresObj;
                    PresAppearance = _starObj.PresObj.PresAppearance;
                }
                this.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                this.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                BuildPicture();
            }

            #endregion Constructors

            public void BuildPicture()
            {
                var lcImageBaseOBj = this.PresBaseObject as ImageBaseObj;
                if (lcImageBaseOBj != null)
                {
                    // StarightBitMap bytes are decoded using the stored image width and height,
                    // and the image keeps those dimensions instead of the object's size.
                    if (lcImageBaseOBj.StarightBitMap == true)
                    {
                        BitmapSource mysource = BitmapImageHelper.ByteArrayToBitmapSource(lcImageBaseOBj.Image, lcImageBaseOBj.ImageWidth, lcImageBaseOBj.ImageHeight);
                        this.image = new Image { Source = mysource, Height = lcImageBaseOBj.ImageHeight, Width = lcImageBaseOBj.ImageWidth };
                        this.Content = image;
                        this.MouseDown += new MouseButtonEventHandler(((StarObj)StarObj).MouseLeftButtonDown);
                        this.MouseEnter += new MouseEventHandler(((StarObj)StarObj).MouseEnterVoid);
                        this.MouseLeave += new MouseEventHandler(((StarObj)StarObj).MouseLeaveVoid);
                        if (!string.IsNullOrEmpty(lcImageBaseOBj.ToolTip))
                        {
                            this.ToolTip = lcImageBaseOBj.ToolTip;
                        }
                    }
                    else
                    {
                        // Otherwise, stored image bytes are decoded and sized to the object, a
                        // standard symbol becomes a font-icon text block, and with neither a
                        // placeholder image is loaded without mouse handlers.
                        if (lcImageBaseOBj.Image != null)
                        {
                            this.image = new Image { Source = BitmapImageHelper.ByteArrayToBitmapSource(lcImageBaseOBj.Image), Height = lcImageBaseOBj.Height, Width = lcImageBaseOBj.Width };
                            this.Content = image;
                            this.MouseDown += new MouseButtonEventHandler(((StarObj)StarObj).MouseLeftButtonDown);
                            this.MouseEnter += new MouseEventHandler(((StarObj)StarObj).MouseEnterVoid);
                            this.MouseLeave += new MouseEventHandler(((StarObj)StarObj).MouseLeaveVoid);
                            if (!string.IsNullOrEmpty(lcImageBaseOBj.ToolTip))
                            {
                                this.ToolTip = lcImageBaseOBj.ToolTip;
                            }
                        }
                        else if (!string.IsNullOrEmpty(lcImageBaseOBj.StandardSymbolInfo))
                        {
                            StandardSymbolInfo = lcImageBaseOBj.StandardSymbolInfo;
                            FontIconModel fontIconModel = FontIconModelHelper.BuildModelFromString(lcImageBaseOBj.StandardSymbolInfo);

                            tb = new TextBlock()
                            {
                                Text = fontIconModel.Code,
                                FontFamily = new FontFamily(fontIconModel.Font),
                                FontSize = fontIconModel.FontSize,
                                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                                Foreground = StyleHelper.GetSolidColorBrushFromHexValue(fontIconModel.IconHexColor)
                            };

                            // The icon's mouse handlers sit on the text block itself; that block
                            // also becomes the wrapped element's content.
                            tb.MouseDown += new MouseButtonEventHandler(((StarObj)StarObj).MouseLeftButtonDown);
                            tb.MouseEnter += new MouseEventHandler(((StarObj)StarObj).MouseEnterVoid);
                            tb.MouseLeave += new MouseEventHandler(((StarObj)StarObj).MouseLeaveVoid);
                            this.Content = tb;
                            if (!string.IsNullOrEmpty(lcImageBaseOBj.ToolTip))
                            {
                                tb.ToolTip = lcImageBaseOBj.ToolTip;
                            }
                            ((StarObj)StarObj).SilverlightControlWrappedFe = this;
                        }
                        else
                        {
                            this.image = new Image { Source = new BitmapImage(new Uri(PresHelper.GetPathToImage("dummy"))) };
                            this.Content = image;
                        }

                        // Stretch is set only when the content is an Image on the
                        // non-StarightBitMap path, including the placeholder; font icons and raw
                        // bitmaps keep their defaults.
                        if (this.Content is Image && lcImageBaseOBj.StarightBitMap == false)
                        {
                            var inimg = (Image)this.Content;
                            switch (lcImageBaseOBj.SizeMode)
                            {
                                case ImageBaseObj.ESizeMode.AutoSize:
                                    inimg.Stretch = Stretch.Fill;
                                    break;

                                case ImageBaseObj.ESizeMode.CenterImage:
                                    inimg.Stretch = Stretch.Fill;
                                    break;

                                case ImageBaseObj.ESizeMode.Normal:
                                    inimg.Stretch = Stretch.Fill;
                                    break;

                                case ImageBaseObj.ESizeMode.StretchImage:
                                    inimg.Stretch = Stretch.None;
                                    break;

                                case ImageBaseObj.ESizeMode.Zoom:
                                    inimg.Stretch = Stretch.None;
                                    break;

                                default:
                                    inimg.Stretch = Stretch.Fill;
                                    break;
                            }
                        }
                    }
                }
            }

            public void Refresh()
            {
                this.Content = null;
                this.ToolTip = null;
                this.tb = null;
                this.image = null;

                // Removing a new delegate works because delegates with the same target and method
                // compare equal; handlers on the old text block leave with it.
                this.MouseDown -= new MouseButtonEventHandler(((StarObj)StarObj).MouseLeftButtonDown);

                this.MouseEnter -= new MouseEventHandler(((StarObj)StarObj).MouseEnterVoid);
                this.MouseLeave -= new MouseEventHandler(((StarObj)StarObj).MouseLeaveVoid);

                // Rebuilds from the definition's current data, so changed image bytes or symbols
                // appear.
                BuildPicture();
            }

            #region IStandardLanravanControl Members

            public void AdjustToPresAppearance(PresAppearance presAppearance)
            {
            }

            public void CleanUp()
            {
            }

            /// <summary>
            /// The interface's Style maps straight to FrameworkElement.Style.
            /// </summary>
            Style IStandardLanravanControl.Style { get => base.Style; set => base.Style = value; }

            #endregion
        }

        #endregion
    }
}
