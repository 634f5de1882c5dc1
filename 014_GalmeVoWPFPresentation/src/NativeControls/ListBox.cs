using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.CommonControls.Helpers;
using BelveRio.Helpers;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GalmeVo.WPF.Presentation.NativeControls;

/// <summary>
/// Represents a custom ListBox control in the GalmeVo WPF Presentation layer.
/// This control implements the IStandardLanravanControl interface and provides additional functionality
/// for displaying and manipulating a list of items. It includes properties and methods for
/// setting visibility, handling selection changes, and adjusting the control's appearance.
/// </summary>
public sealed class ListBox : System.Windows.Controls.ListBox, IStandardLanravanControl
{
    #region "Private Instance Declarations"

    private MainPage.StarObj rtWorkStarObj;
    private MainPage.StarMainPage rtWorkStarMainPage;
    private StarDim rtWorkStarDim;
    private StarElement rtWorkStarElement;
    private readonly string instanceID;
    private static ulong instances = 1;

    #endregion

    #region "Properties"

    /// <summary>
    /// Gets the appearance settings for the PresBaseObj control.
    /// </summary>
    /// <remarks>
    /// This property retrieves the appearance settings for the PresBaseObj control from the underlying presentation object.
    /// Appearance settings include font, colors, borders, and margins.
    /// </remarks>
    /// <returns>An instance of PresAppearance representing the appearance settings of the control.</returns>
    public PresAppearance PresAppearance { get; set; }

    /// <summary>
    /// Gets or sets the presentation base object associated with the object.
    /// </summary>
    /// <returns>The presentation base object.</returns>
    public PresBaseObj PresBaseObject { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the visibility of the object has changed during printing.
    /// </summary>
    /// <remarks>
    /// This property is used to track whether the visibility state of the object has been modified
    /// while printing. It is set to true when the visibility state changes
    /// during the printing process and is reset to false after printing is complete.
    /// </remarks>
    public bool VisibilityChangedDuringPrinting { get; set; }

    /// <summary>
    /// Gets or sets the object that represents the star in the application.
    /// </summary>
    /// <remarks>
    /// This property provides access to the current star object associated with this instance.
    /// </remarks>
    public VelnoNia.PresInterfaces.IStarObj StarObj { get; set; }

    private int aliasOrKey
    {
        get
        {
            return rtWorkStarObj?.ItemsObj?.ItemsBasisObj?.ItemInfos?.KeyOrAliasNr ?? 0;
        }
    }

    /// <summary>
    /// Gets the dimension information of the star.
    /// </summary>
    /// <returns>Returns a <see cref="StarDim"/> object representing the star's dimension.</returns>
    public StarDim StarDim
    {
        get
        {
            return rtWorkStarDim;
        }
        set
        {
            rtWorkStarDim = value;
        }
    }

    Style IStandardLanravanControl.Style
    {
        get
        {
            return base.Style;
        }
        set
        {
            base.Style = value;
        }
    }

    #endregion

    /// <summary>
    /// Represents the index of the selected item in the ListBox. This value is initialized to -1, indicating that no item is currently selected.
    /// </summary>
    private int rtWorkSelectedIndex = -1;

    /// <summary>
    /// Initializes a new instance of the ListBox class.
    /// </summary>
    /// <param name="pmPresBaseObj">Presentation base object containing size and appearance information.</param>
    /// <param name="pmStarObj">Starobj-Instance containing the language depended captions.</param>
    public ListBox(PresBaseObj pmPresBaseObj, StarObj pmStarObj) : base()
    {
        StarObj = pmStarObj;

        if (pmPresBaseObj != null)
        {
            Width = pmPresBaseObj.Width;
            Height = pmPresBaseObj.Height;
        }

        // Default size used when the appearance has no positive font size.
        FontSize = 13;
        SelectionChanged += OnSelectionChanged;

        // PresBaseObject is only set when an appearance exists; otherwise it stays null and
        // OnSelectionChanged skips the pre-selection.
        if (pmStarObj.PresObj?.PresAppearance != null)
        {
            PresBaseObject = pmStarObj.PresObj;
            PresAppearance = pmStarObj.PresObj.PresAppearance;
        }
        else
        {
            PresAppearance = new PresAppearance();
        }

        adjustToPresAppearance(pmStarObj);
    }

    /// <summary>
    /// Cleans up resources used by the control.
    /// </summary>
    /// <remarks>
    /// This method clears all items, sets various properties to null, and ensures that the control is in a clean state.
    /// It is important to call this method to avoid memory leaks and ensure proper resource management.
    /// </remarks>
    public void CleanUp()
    {
        this.Items.Clear();
        PresAppearance = null;
        PresBaseObject = null;
        StarObj = null;
        rtWorkStarElement = null;
        rtWorkStarDim = null;
        rtWorkStarObj = null;
        rtWorkStarMainPage = null;
    }

    /// <summary>
    /// Gets the currently selected element.
    /// </summary>
    public StarElement SelectedStarElement
    {
        get
        {
            return rtWorkStarElement;
        }
    }

    /// <summary>
    /// Handles the SelectionChanged event of the ListBox control.
    /// </summary>
    /// <param name="pmSender">The source of the event.</param>
    /// <param name="pmSelectionChangedEventArgs">Provides data for the <see cref="System.Windows.Controls.Primitives.Selector.SelectionChanged"/> event.</param>
    private void OnSelectionChanged(object pmSender, System.Windows.Controls.SelectionChangedEventArgs pmSelectionChangedEventArgs)
    {
        // Repeated events for the index already handled are ignored, so reselecting the same item
        // or a second event after the pre-selection remap does not notify the owning object twice.
        if (rtWorkSelectedIndex == this.SelectedIndex)
        {
            return;
        }

        // SelectedIndex is -1 when the list is cleared or nothing is selected; that case is not
        // passed on.
        if (this.SelectedIndex <= -1)
        {
            return;
        }

        // Guards against items and dimension elements getting out of step, since items are built
        // from a flattened caption list that need not match Elements one to one.
        if (this.SelectedIndex >= rtWorkStarDim.Elements.Count)
        {
            return;
        }

        Logger.LogDebug($"OnSelectionChanged ListBox InstanceID='{this.InstanceID}' rtWorkSelectedIndex={rtWorkSelectedIndex}  SelectedIndex={this.SelectedIndex} ");

        try
        {
            // Only the first real selection honours PreSelectionText: the element whose caption
            // matches it replaces whatever index the user picked, and the list is moved to it. A
            // caption that no element or more than one element has falls back to the picked index.
            if ((rtWorkSelectedIndex == -1) && !string.IsNullOrWhiteSpace(this.PresBaseObject?.PreSelectionText))
            {
                rtWorkStarElement = rtWorkStarDim.Elements.Count(x => x.Caption == this.PresBaseObject.PreSelectionText) == 1
                    ? rtWorkStarDim.Elements.Single(x => x.Caption == this.PresBaseObject.PreSelectionText)
                    : null;
                rtWorkSelectedIndex = rtWorkStarDim.Elements.IndexOf(rtWorkStarElement);
                if (rtWorkSelectedIndex == -1)
                {
                    rtWorkSelectedIndex = this.SelectedIndex;
                }
                this.SelectedIndex = rtWorkSelectedIndex;
            }
            else
            {
                rtWorkSelectedIndex = this.SelectedIndex;
            }

            // rtWorkSelectedIndex indexes Elements directly, so it assumes the item order matches
            // the element order.
            rtWorkStarElement = rtWorkStarDim.Elements[rtWorkSelectedIndex];
            rtWorkStarObj.ItemsObj.SelectedElement = rtWorkStarElement;
            // The owner receives a fresh event with no removed items and the chosen element as the
            // only added item, not the ListBoxItem WPF reported.
            rtWorkStarObj.SelectionChanged(this, new System.Windows.Controls.SelectionChangedEventArgs(System.Windows.Controls.ListBox.SelectionChangedEvent, new List<object>(), new List<object>() { rtWorkStarElement }));
        }
        catch (Exception exc)
        {
            // Failures are only logged, so the previous element stays in place without telling
            // the caller.
            Logger.Log($"SET ComboBox.SelectedIndex '{this.SelectedIndex}' FAILED : {exc.Message}");
            exc.WriteToDebug();
        }
    }

    /// <summary>
    /// Fills the user control with data from the specified StarObj and StarDim.
    /// </summary>
    /// <param name="starObjIn">The StarObj containing the presentation object.</param>
    /// <param name="starDimIn">The StarDim containing the dimension data.</param>
    /// <remarks>
    /// This method populates the user control with the captions of the elements of the provided StarDim.
    /// </remarks>
    public void FillUserControl(MainPage.StarObj starObjIn, StarDim starDimIn)
    {
        // The owner and dimension are stored before the null check, so a null dimension still
        // replaces the previous one; the old items are then cleared.
        rtWorkStarObj = starObjIn;
        rtWorkStarMainPage = starObjIn.StarMainPage;
        rtWorkStarDim = starDimIn;

        if (rtWorkStarDim == null)
        {
            this.Items.Clear();
            return;
        }

        string dimCaption = rtWorkStarDim.Caption;
        // For a subset the caption is prefixed with the master dimension's caption, giving "Main -
        // Subset"; dimCaption is not used further in this method.
        if (rtWorkStarDim is StarSubset && rtWorkStarMainPage != null)
        {
            StarSubset myStarSubset = rtWorkStarDim as StarSubset;
            var mainDim = getDim(myStarSubset.DimId.MasterId);
            if (mainDim != null)
            {
                dimCaption = $"{mainDim.Caption} - {dimCaption}";
            }
        }

        //fill members afterwards to set the correct DimCaption
        List<string> myMemberList = createFlatMemberList(GalmeVo.WPF.Localization.LanguageHelper.GetElementCaptions(rtWorkStarDim.Elements, out var doubleCaptionList));
        // Duplicate captions are only logged; they still appear in the list, so caption lookups
        // such as the pre-selection match can be ambiguous.
        foreach (var doubleCaption in doubleCaptionList)
        {
            Logger.LogInfo($"!!! ListBox - double caption for element '{rtWorkStarDim.Caption}' - '{doubleCaption}'");
        }

        //fill listbox-items
        rtWorkSelectedIndex = -1;
        this.Items.Clear();
        foreach (var s in myMemberList)
        {
            this.Items?.Add(CreateListBoxItem(s));
        }
    }
    private ListBoxItem CreateListBoxItem(string pmElementCaption)
    {
        // MinHeight 0 lets rows shrink to the font height; the 5-unit left padding indents the
        // text.
        return new ListBoxItem() { Content = pmElementCaption, MinHeight = 0, Padding = new Thickness(5, 0, 0, 0) };
    }

    /// <summary>
    /// Creates a flat member list based on the provided list of StarElements and the alias or key number.
    /// </summary>
    /// <param name="memListIn">The list of StarElements.</param>
    /// <returns>A flat member list based on the provided list of StarElements and the alias or key number.</returns>
    private List<string> createFlatMemberList(List<StarElement> memListIn)
    {
        // aliasOrKey is 0 when any link from the owner to its item infos is missing, so it depends
        // on FillUserControl having set rtWorkStarObj first.
        return GeneralHelper.CreateFlatMemberList(memListIn, aliasOrKey);
    }

    /// <summary>
    /// Retrieves the dimension information for the specified dimension ID.
    /// </summary>
    /// <param name="pmDmId">The dimension ID.</param>
    /// <returns>The dimension information if found; otherwise, null.</returns>
    private StarDim getDim(string pmDmId)
    {
        if (rtWorkStarMainPage == null || string.IsNullOrEmpty(pmDmId))
        {
            return null;
        }

        MetaData oMetaData = rtWorkStarMainPage.WcfConnector.ExtendedUserInfos.MetaData;

        if (oMetaData == null)
        {
            return null;
        }


        foreach (StarDim sdDims in oMetaData.Dims)
        {
            // The first dimension whose master id matches wins; MasterId must not be null or
            // Equals throws.
            if (sdDims.DimId.MasterId.Equals(pmDmId))
            {
                return sdDims;
            }
        }

        return null;
    }

    /// <summary>
    /// Sets the visibility of the control based on the provided visibility status.
    /// </summary>
    /// <param name="pmVisiStatus">The visibility status of the control.</param>
    /// <remarks>
    /// This method updates the IsEnabled and Visibility properties of the control based on the provided visibility status.
    /// If the visibility status is DISABLED, the control is disabled.
    /// If the visibility status is INVI, the control is disabled and collapsed.
    /// If the visibility status is SHOW, the control is enabled and visible.
    /// </remarks>
    public void SetVisibility(BelveRio.Helpers.EUIVisibility pmVisiStatus)
    {
        // Resetting to enabled and visible first makes each call absolute, so switching from INVI
        // back to SHOW restores the control.
        this.IsEnabled = true;
        this.Visibility = Visibility.Visible;

        switch (pmVisiStatus)
        {
            case BelveRio.Helpers.EUIVisibility.DISABLED:
                this.IsEnabled = false;
                break;
            case BelveRio.Helpers.EUIVisibility.INVI:
                this.IsEnabled = false;
                this.Visibility = Visibility.Collapsed;
                break;
            case BelveRio.Helpers.EUIVisibility.SHOW:
            default:
                break;
        }
    }

    /// <summary>
    /// Returns the next instance number for a new instance ID.
    /// </summary>
    /// <remarks>
    /// This property increments the internal instances counter and returns the previous value,
    /// ensuring a unique identifier for each class instance.
    /// </remarks>
    public static ulong InstanceNumberForInstanceID
    {
        get
        {
            // Post-increment: the first call returns 1, the next 2. The counter is static and not
            // synchronised, so it is unique only while callers stay on one thread.
            ulong myRet = instances;
            instances++;
            return myRet;
        }
    }

    /// <summary>
    /// Gets the unique identifier for the current instance.
    /// </summary>
    /// <remarks>
    /// This property returns the instance ID associated with the current instance.
    /// </remarks>
    public string InstanceID
    {
        get
        {
            return instanceID;
        }
    }



    /// <summary>
    /// Adjusts the properties of the ListBox control to match the presentation appearance settings of the provided StarObj.
    /// </summary>
    /// <param name="starObjIn">The StarObj containing the presentation appearance settings.</param>
    private void adjustToPresAppearance(StarObj starObjIn)
    {
        if (starObjIn?.PresObj?.PresAppearance == null)
        {
            return;
        }

        if (!starObjIn.PresObj.PresAppearance.BackColor.isEmpty)
        {
            this.Background = StyleHelper.GetSolidColorBrushFromArgbColor(starObjIn.PresObj.PresAppearance.BackColor);
        }

        if (!starObjIn.PresObj.PresAppearance.ForeColor.isEmpty)
        {
            this.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(starObjIn.PresObj.PresAppearance.ForeColor);

            // Setters are appended, not replaced, so calling this twice stacks duplicate setters
            // on the same style.
            if (this.ItemContainerStyle == null)
            {
                this.ItemContainerStyle = new Style();
            }

            // Both the item and any TextBlock inside it get the colour so that templated text
            // follows the configured foreground.
            this.ItemContainerStyle.Setters.Add(new Setter(ListBoxItem.ForegroundProperty, StyleHelper.GetSolidColorBrushFromArgbColor(starObjIn.PresObj.PresAppearance.ForeColor)));
            this.ItemContainerStyle.Setters.Add(new Setter(TextBlock.ForegroundProperty, StyleHelper.GetSolidColorBrushFromArgbColor(starObjIn.PresObj.PresAppearance.ForeColor)));
        }

        if (!starObjIn.PresObj.PresAppearance.BorderColor.isEmpty)
        {
            this.BorderBrush = StyleHelper.GetSolidColorBrushFromArgbColor(starObjIn.PresObj.PresAppearance.BorderColor);
        }
        else
        {
            // Without a configured colour the border is black and 0.5 thick, so the list is always
            // outlined unless a thickness is set.
            this.BorderBrush = StyleHelper.GetSolidColorBrushFromHexValue("#000000");
        }

        if (starObjIn.PresObj.PresAppearance.BorderThickness > 0)
        {
            this.BorderThickness = new Thickness(starObjIn.PresObj.PresAppearance.BorderThickness);
        }
        else
        {
            this.BorderThickness = new Thickness(0.5);
        }

        if (starObjIn.PresObj.PresAppearance.FontData.SizeInPoints > 0)
        {
            this.FontSize = StyleHelper.PointsToPixels(starObjIn.PresObj.PresAppearance.FontData.SizeInPoints);
        }

        if (!string.IsNullOrEmpty(starObjIn.PresObj.PresAppearance.FontData.Name))
        {
            this.FontFamily = new System.Windows.Media.FontFamily(starObjIn.PresObj.PresAppearance.FontData.Name);
        }

        this.FontWeight = starObjIn.PresObj.PresAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
        this.FontStyle = starObjIn.PresObj.PresAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;

    }

    public void AdjustToPresAppearance(PresAppearance presAppearance)
    {
        if (presAppearance == null)
        {
            return;
        }

        // A style becomes sealed once applied, and adding setters to it then throws, so a fresh
        // style replaces it; any earlier setters are dropped.
        if (this.ItemContainerStyle == null || this.ItemContainerStyle.IsSealed)
        {
            this.ItemContainerStyle = new Style();
        }

        System.Windows.Media.SolidColorBrush bb = presAppearance.BackColor.isEmpty ? StyleHelper.WhiteBrush : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);

        this.Background = bb;
        // The item background uses the raw colour even when BackColor is empty, unlike the list
        // background, which falls back to white.
        this.ItemContainerStyle.Setters.Add(new Setter(ListBoxItem.BackgroundProperty, StyleHelper.SolidColorBrushFromArgbColor(presAppearance.BackColor)));
        this.BorderBrush = presAppearance.BorderColor.isEmpty ? StyleHelper.BlackBrush : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BorderColor);
        // Unlike the constructor path, a thickness of 0 is kept here, so it removes the border;
        // only negative values fall back to 0.5.
        this.BorderThickness = presAppearance.BorderThickness >= 0 ? new Thickness(presAppearance.BorderThickness) : new Thickness(0.5);
        this.FontSize = presAppearance.FontData.SizeInPoints > 0 ? StyleHelper.PointsToPixels(presAppearance.FontData.SizeInPoints) : StyleHelper.PointsToPixels(StyleHelper.DefaultFontSize);
        this.FontFamily = string.IsNullOrEmpty(presAppearance.FontData.Name) ? new System.Windows.Media.FontFamily(StyleHelper.DefaultFontName) : new System.Windows.Media.FontFamily(presAppearance.FontData.Name);

        System.Windows.Media.SolidColorBrush fb = presAppearance.ForeColor.isEmpty ? StyleHelper.BlackBrush : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.ForeColor);
        this.Foreground = fb;
        this.ItemContainerStyle.Setters.Add(new Setter(ListBoxItem.ForegroundProperty, fb));
        this.ItemContainerStyle.Setters.Add(new Setter(TextBlock.ForegroundProperty, fb));
        this.ItemContainerStyle.Setters.Add(new Setter(ContentControl.ForegroundProperty, fb));
        StyleHelper.SetStyleForControl(this, typeof(System.Windows.Controls.ListBoxItem), ListBoxItem.ForegroundProperty, presAppearance.ForeColor);
        // Existing items are recoloured directly because a style swapped above does not reach
        // containers that were already generated.
        foreach (ListBoxItem node in this.Items)
        {
            node.Foreground = fb;
        }

        this.VerticalAlignment = VerticalAlignment.Top;
        this.HorizontalAlignment = HorizontalAlignment.Left;
        this.VerticalContentAlignment = VerticalAlignment.Center;
        this.HorizontalContentAlignment = HorizontalAlignment.Left;
        this.FontWeight = presAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
        this.FontStyle = presAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;
    }
}
