/*
 * A WPF combo box built on the Syncfusion ComboBoxAdv that lists the elements of a StarDim and
 * reports the chosen element back to a StarObj. FillUserControl(StarObj, StarDim) stores the
 * object, its main page and the dimension, resets the remembered index and binds a flat list of
 * strings. OnSelectionChanged maps SelectedIndex back into the dimension's Elements list, records
 * the element on the StarObj's ItemsObj and awaits StarObj.SelectionChanged. It ignores selections
 * until a dimension has been stored, so FillUserControl has to run first.
 * AdjustToPresAppearance(PresAppearance) maps colors, border and font onto the box and installs a
 * fixed item container style, while SetVisibility and CleanUp serve the hosting page.
 */
using BelveRio.Helpers;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using CalvoVia.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows.Media.Media3D;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using Syncfusion.Windows.Tools.Controls;
using GalmeVo.WPF.CommonControls.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using CalvoVia.Appearance;
using GalmeVo.WPF.CommonControls.Helpers;
using Microsoft.Web.WebView2.Wpf;
using GalmeVo.WPF.StaticHelpers;

namespace GalmeVo.WPF.Presentation.NativeControls
{
    /// <summary>
    /// Implements IStandardLanravanControl so the page can handle it like its other native controls
    /// through StarObj, PresAppearance, PresBaseObject, Style and SetVisibility.
    /// </summary>
    public class ComboBox : ComboBoxAdv, IStandardLanravanControl
    {
        private GalmeVo.WPF.Presentation.MainPage.StarObj rtWorkStarObj;
        private GalmeVo.WPF.Presentation.MainPage.StarMainPage rtWorkStarMainPage;
        private StarDim rtWorkStarDim;
        private StarElement rtWorkStarElement;
        /// <summary>
        /// Index last handled by OnSelectionChanged, with -1 meaning none since the last fill; it
        /// both filters repeated events and marks the first change, which is when the preselection
        /// caption is applied.
        /// </summary>
        private int rtWorkSelectedIndex = -1;
        private readonly string instanceID;
        /// <summary>
        /// Falls back to 0 when any link in the chain is null, and is passed to
        /// GeneralHelper.CreateFlatMemberList when the item strings are built.
        /// </summary>
        private int aliasOrKey => rtWorkStarObj?.ItemsObj?.ItemsBasisObj?.ItemInfos?.KeyOrAliasNr ?? 0;

        /// <summary>
        /// pmPresBaseObj may be null, in which case Width and Height keep their defaults; pmStarObj
        /// is dereferenced directly and must not be null.
        /// </summary>
        public ComboBox(PresBaseObj pmPresBaseObj, StarObj pmStarObj)
        {
            StarObj = pmStarObj;
            if (pmPresBaseObj != null)
            {
                this.Width = pmPresBaseObj.Width;
                this.Height = pmPresBaseObj.Height;
            }

            // A default size; a later AdjustToPresAppearance call with a positive point size
            // replaces it.
            FontSize = 13;
            SelectionChanged += OnSelectionChanged;

            // PresBaseObject is only set here when the StarObj has a PresObj with an appearance;
            // otherwise it stays null and OnSelectionChanged skips the preselection step.
            if (pmStarObj.PresObj?.PresAppearance != null)
            {
                this.PresBaseObject = pmStarObj.PresObj;
                this.PresAppearance = pmStarObj.PresObj.PresAppearance;
                this.ToolTip = PresBaseObject.ToolTip;
            }
            // The popup is looked up on Loaded, once the template that contains it has been
            // applied.
            Loaded += OnLoaded;
            this.DropDownOpened += OnDropDownOpened;
            AdjustToPresAppearance(pmStarObj);
        }

        /// <summary>
        /// Drops the references set in the constructor and the main page reference; the dimension
        /// and StarObj used by selection handling are left in place.
        /// </summary>
        public void CleanUp()
        {
            this.PresAppearance = null;
            this.PresBaseObject = null;
            this.StarObj = null;
            this.rtWorkStarMainPage = null;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // If the template has no part with this name, the as-cast yields null and the popup
            // keeps its own sizes.
            var popup = Template.FindName("PART_Popup", this) as Popup;
            if (popup != null)
            {
                popup.MinWidth = 200;     // Minimum Breite
                popup.MaxWidth = 800;     // Maximum Breite
            }
        }

        /// <summary>
        /// The element resolved by the last handled selection; it stays null until a selection has
        /// been handled and is not cleared by FillUserControl.
        /// </summary>
        public StarElement SelectedStarElement
        {
            get { return rtWorkStarElement; }
        }

        /// <summary>
        /// Handler für Combo-SelectionChanged
        /// </summary>
        /// <param name="pmSender">Combo, die gehandelt wird</param>
        /// <param name="pmSelectionChangedEventArgs">Args</param>
        private async void OnSelectionChanged(object pmSender, System.Windows.Controls.SelectionChangedEventArgs pmSelectionChangedEventArgs)
        {
            // Events that leave the index unchanged are skipped, and if setting SelectedIndex
            // further down raises this event again, the nested call finds both indices equal and
            // returns.
            if (rtWorkSelectedIndex != this.SelectedIndex)
            {
                // The bounds check keeps a cleared selection (-1) or an index past the element
                // list from reaching the indexer. A selection that arrives while no dimension is
                // set is ignored.
                if ((rtWorkStarDim != null) && (this.SelectedIndex > -1) && (this.SelectedIndex < rtWorkStarDim.Elements.Count))
                {
                    Logger.LogDebug($"OnSelectionChanged ComboBox InstanceID='{InstanceID}' rtWorkSelectedIndex={rtWorkSelectedIndex}  SelectedIndex={this.SelectedIndex} ");
                    // Errors from the lookup or from the awaited SelectionChanged are caught and
                    // logged here, so none escape this async void handler.
                    try
                    {

                        // On the first handled change the preselection caption decides the element
                        // rather than SelectedIndex, and the combo box is moved to it. If no element
                        // or more than one element has that caption, SelectedIndex is used instead.
                        if ((rtWorkSelectedIndex == -1) && !string.IsNullOrWhiteSpace(PresBaseObject?.PreSelectionText))
                        {
                            //workaround because ComboBox is still not initialized!
                            rtWorkStarElement = rtWorkStarDim.Elements.Count(x => x.Caption == PresBaseObject.PreSelectionText) == 1
                                ? rtWorkStarDim.Elements.Single(x => x.Caption == PresBaseObject.PreSelectionText)
                                : null;
                            // Example: captions A, B, C, preselection text "B" and SelectedIndex 0
                            // give element B, index 1, and the box moves to 1; with two elements
                            // captioned "B" the element is null and index 0 is kept.
                            rtWorkSelectedIndex = rtWorkStarElement != null
                                ? rtWorkStarDim.Elements.IndexOf(rtWorkStarElement)
                                : this.SelectedIndex;
                            // The remembered index is set before this assignment, so a
                            // SelectionChanged raised by it is filtered out by the check at the
                            // top.
                            this.SelectedIndex = rtWorkSelectedIndex;
                        }
                        else
                        {
                            rtWorkSelectedIndex = this.SelectedIndex;
                        }
                        // The index is in range here, as it is either the bounds-checked
                        // SelectedIndex or the position of an element taken from the same list.
                        rtWorkStarElement = rtWorkStarDim.Elements[rtWorkSelectedIndex];
                        // rtWorkStarObj is stored together with the dimension in FillUserControl;
                        // a null ItemsObj ends up in the catch below.
                        rtWorkStarObj.ItemsObj.SelectedElement = rtWorkStarElement;
                        // Replaces any tooltip taken from PresBaseObject in the constructor with
                        // the chosen caption.
                        this.ToolTip = rtWorkStarElement.Caption;
                        // New event args are built, since the original ones carry the bound
                        // strings; the element is the only added item and the removed list is
                        // empty.
                        await rtWorkStarObj.SelectionChanged(this, new System.Windows.Controls.SelectionChangedEventArgs(Selector.SelectionChangedEvent, new List<object>(), new List<object>() { rtWorkStarElement }));
                    }
                    catch (Exception e)
                    {
                        Logger.Log($"SET ComboBox.SelectedIndex '{this.SelectedIndex}' FAILED : {e.Message}");
                        PresHelper.WriteToDebug(e);
                    }
                }
            }
        }

        /// <summary>
        /// starObjIn must not be null, as its StarMainPage is read before any check.
        /// </summary>
        internal void FillUserControl(GalmeVo.WPF.Presentation.MainPage.StarObj starObjIn, StarDim starDimIn)
        {
            rtWorkStarObj = starObjIn;
            rtWorkStarMainPage = starObjIn.StarMainPage;
            rtWorkStarDim = starDimIn;

            // With a null dimension the method returns after storing it, so later selections are
            // ignored and the previous ItemsSource stays bound.
            if (rtWorkStarDim == null) return;
            string vlCaption = rtWorkStarDim.Caption;

            //Hierarchie, mit Hauptdimension, falls vorhanden und Filter aktiv
            if ((rtWorkStarDim is StarSubset) && (rtWorkStarMainPage != null))
            {
                // Bestimme Hauptdimension zu aktueller Hierarchie-Dimension
                var vlStarDim = rtWorkStarDim as StarSubset;
                // Looks up the dimension whose MasterId matches this subset's MasterId, or null
                // when there is none.
                StarDim vlStarMasterDim = getDim(vlStarDim.DimId.MasterId);

                if (vlStarMasterDim != null)
                    vlCaption = string.Format("{0} - {1}", vlStarMasterDim.Caption, vlCaption);
            }
            // Reset so the first change on the new list is treated as the first one again and the
            // preselection caption can apply to it.
            rtWorkSelectedIndex = -1;
            // OnSelectionChanged indexes Elements by SelectedIndex, so it needs this list to hold
            // one string per element in the same order.
            this.ItemsSource = createFlatMemberList(rtWorkStarDim.Elements);
        }

        private List<string> createFlatMemberList(List<StarElement> memListIn)
        {
            return GeneralHelper.CreateFlatMemberList(memListIn, aliasOrKey);
        }

        /// <summary>
        /// WPF only allows Items.Add while ItemsSource is null, so this overload fits a box that
        /// has not been bound by the other FillUserControl; it stores no dimension, so its
        /// selections are not resolved to elements.
        /// </summary>
        public void FillUserControl(GalmeVo.WPF.Presentation.MainPage.StarObj starObjIn, List<StarElement> starDimIn)
        {
            foreach (StarElement vlElement in starDimIn)
                this.Items.Add(vlElement.Caption);
        }

        /// <summary>
        /// Returns the first metadata dimension whose MasterId equals pmDmId, and null for a
        /// missing main page, an empty id, missing metadata or no match.
        /// </summary>
        private StarDim getDim(string pmDmId)
        {
            if (rtWorkStarMainPage == null || string.IsNullOrEmpty(pmDmId))
                return null;

            var vlMetaData = rtWorkStarMainPage.WcfConnector.ExtendedUserInfos.MetaData;
            if (vlMetaData == null)
                return null;

            foreach (var vlCurrDim in vlMetaData.Dims)
            {
                if (vlCurrDim.DimId.MasterId.Equals(pmDmId))
                    return vlCurrDim;
            }

            return null;
        }

        private static UInt64 instances = 1;
        /// <summary>
        /// Each read returns the current counter and then increments it, so successive reads give
        /// 1, 2, 3 and so on.
        /// </summary>
        public static UInt64 InstanceNumberForInstanceID { get { UInt64 vlResult = instances; ++instances; return vlResult; } }
        public string InstanceID { get { return instanceID; } }

        private void AdjustToPresAppearance(StarObj starObjIn)
        {
        }

        /// <summary>
        /// A null appearance changes nothing. The background becomes white when no back color is
        /// set; a black back color paired with an empty or black fore color is replaced by
        /// StyleHelper's default color, while any other back color is used as it is.
        /// </summary>
        public void AdjustToPresAppearance(PresAppearance presAppearance)
        {
            if (presAppearance != null)
            {
                if (!presAppearance.BackColor.isEmpty)
                {
                    if (presAppearance.BackColor.isBlack)
                    {
                        if (presAppearance.ForeColor.isEmpty || presAppearance.ForeColor.isBlack)
                        {
                            this.Background = StyleHelper.GetDefaultColor();
                        }
                        else
                        {
                            this.Background = StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);
                        }

                    }
                    else
                    {
                        this.Background = StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);
                    }
                }
                else
                {
                    this.Background = new SolidColorBrush(Colors.White);
                }
                if (!presAppearance.ForeColor.isEmpty)
                    this.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.ForeColor);

                if (!presAppearance.BorderColor.isEmpty)
                    this.BorderBrush = StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BorderColor);

                if (presAppearance.BorderThickness > 0)
                {
                    // Margin matches the border, so a thickness of 2 gives a 2-pixel border and a
                    // 2-pixel margin on all four sides.
                    this.BorderThickness = new System.Windows.Thickness(presAppearance.BorderThickness);
                    this.Margin = new System.Windows.Thickness(presAppearance.BorderThickness);
                }

                // A zero or negative point size leaves the current FontSize, which is 13 unless
                // set before.
                if (presAppearance.FontData.SizeInPoints > 0)
                    this.FontSize = StyleHelper.PointsToPixels(presAppearance.FontData.SizeInPoints);

                if (!string.IsNullOrEmpty(presAppearance.FontData.Name))
                    this.FontFamily = new System.Windows.Media.FontFamily(presAppearance.FontData.Name);

                // The item style sets its own font size, family, weight, style and foreground, so
                // the dropdown items do not follow the appearance font applied to the box.
                _ApplyStylesForItemsContainer();

                this.FontWeight = presAppearance.FontData.Bold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
                this.FontStyle = presAppearance.FontData.Italic ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;
            }
        }
        /// <summary>
        /// Builds a style for ComboBoxItemAdv with fixed setters plus triggers on the selected,
        /// mouse-over and keyboard-focus states.
        /// </summary>
        private void _ApplyStylesForItemsContainer()
        {
            //ItemContainerStyle als Template (Style mit Trigger) erstellen
            Style itemContainer = new Style(typeof(ComboBoxItemAdv));
            Setter fontSizeSetter = new Setter(Control.FontSizeProperty, Double.Parse("15"));
            Setter snapsToDevicePixelsSetter = new Setter(SnapsToDevicePixelsProperty, true);
            Setter foregroundSetter = new Setter(ForegroundProperty, new SolidColorBrush(Colors.Black));
            Setter fontStyleSetter = new Setter(FontStyleProperty, FontStyles.Normal);
            Setter fontWeightSetter = new Setter(FontWeightProperty, FontWeights.Normal);
            Setter fontFamilySetter = new Setter(FontFamilyProperty, new FontFamily("Segoe MDL2"));

            itemContainer.Setters.Add(fontSizeSetter);
            itemContainer.Setters.Add(snapsToDevicePixelsSetter);
            itemContainer.Setters.Add(foregroundSetter);
            itemContainer.Setters.Add(fontStyleSetter);
            itemContainer.Setters.Add(fontWeightSetter);
            itemContainer.Setters.Add(fontFamilySetter);

            //Trigger hinzufügen
            Trigger vlTrigger_Whatever = new Trigger { Property = UIElement.IsEnabledProperty, Value = false };
            vlTrigger_Whatever.Setters.Add(new Setter(Control.ForegroundProperty, SystemColors.GrayTextBrushKey));
            
            // The six MultiTriggers cover disjoint combinations of IsSelected, IsMouseOver and
            // IsKeyboardFocused, so at most one of them sets an item's colors; an item that is
            // unselected, not hovered and not focused matches none of them.
            MultiTrigger trigger = new MultiTrigger();
            trigger.Conditions.Add(new Condition(ComboBoxItemAdv.IsSelectedProperty, false));
            trigger.Conditions.Add(new Condition(Control.IsMouseOverProperty, true));
            trigger.Conditions.Add(new Condition(Control.IsKeyboardFocusedProperty, false));
            // Colors are written as #AARRGGBB, so a leading 1F gives a mostly transparent tint,
            // while FF is opaque.
            trigger.Setters.Add(new Setter(Control.BackgroundProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#1F26A0DA")));
            trigger.Setters.Add(new Setter(Control.BorderBrushProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#A826A0DA")));

            MultiTrigger trigger1 = new MultiTrigger();
            trigger1.Conditions.Add(new Condition(ComboBoxItemAdv.IsSelectedProperty, true));
            trigger1.Conditions.Add(new Condition(Control.IsMouseOverProperty, false));
            trigger1.Conditions.Add(new Condition(Control.IsKeyboardFocusedProperty, true));
            trigger1.Setters.Add(new Setter(Control.BackgroundProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#3D26A0DA")));
            trigger1.Setters.Add(new Setter(Control.BorderBrushProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#FF26A0DA")));
            MultiTrigger trigger2 = new MultiTrigger();
            // Having no focus condition, this trigger applies to a hovered selected item whether
            // it has keyboard focus or not.
            trigger2.Conditions.Add(new Condition(ComboBoxItemAdv.IsSelectedProperty, true));
            trigger2.Conditions.Add(new Condition(Control.IsMouseOverProperty, true));
            trigger2.Setters.Add(new Setter(Control.BackgroundProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#dbf4fb")));
            trigger2.Setters.Add(new Setter(Control.BorderBrushProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#0d78aa")));

            MultiTrigger trigger3 = new MultiTrigger();
            trigger3.Conditions.Add(new Condition(ComboBoxItemAdv.IsSelectedProperty, true));
            trigger3.Conditions.Add(new Condition(Control.IsMouseOverProperty, false));
            trigger3.Conditions.Add(new Condition(Control.IsKeyboardFocusedProperty, false));
            trigger3.Setters.Add(new Setter(Control.BackgroundProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#3DDADADA")));
            trigger3.Setters.Add(new Setter(Control.BorderBrushProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#FFDADADA")));

            MultiTrigger trigger4 = new MultiTrigger();
            trigger4.Conditions.Add(new Condition(ComboBoxItemAdv.IsSelectedProperty, false));
            trigger4.Conditions.Add(new Condition(Control.IsMouseOverProperty, false));
            trigger4.Conditions.Add(new Condition(Control.IsKeyboardFocusedProperty, true));
            trigger4.Setters.Add(new Setter(Control.BorderBrushProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#FF26A0DA")));

            MultiTrigger trigger5 = new MultiTrigger();
            trigger5.Conditions.Add(new Condition(ComboBoxItemAdv.IsSelectedProperty, false));
            trigger5.Conditions.Add(new Condition(Control.IsMouseOverProperty, true));
            trigger5.Conditions.Add(new Condition(Control.IsKeyboardFocusedProperty, true));
            trigger5.Setters.Add(new Setter(Control.BackgroundProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#5426A0DA")));
            trigger5.Setters.Add(new Setter(Control.BorderBrushProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#FF26A0DA")));
            itemContainer.Triggers.Add(trigger);
            itemContainer.Triggers.Add(trigger1);
            itemContainer.Triggers.Add(trigger2);
            itemContainer.Triggers.Add(trigger3);
            itemContainer.Triggers.Add(trigger4);
            itemContainer.Triggers.Add(trigger5);

            // A new Style object is built and assigned on each call, replacing any item container
            // style set before.
            this.ItemContainerStyle = itemContainer;
        }

        public VelnoNia.PresInterfaces.IStarObj StarObj { get; set; }
        public PresAppearance PresAppearance { get; set; }
        public PresBaseObj PresBaseObject { get; set; }
        /// <summary>
        /// Forwards the interface's Style to the base control's Style.
        /// </summary>
        Style IStandardLanravanControl.Style { get => base.Style; set => base.Style = value; }
        public void SetVisibility(EUIVisibility pmVisiStatus)
        {
            // The box is first made enabled and visible, so any value other than the two handled
            // below restores that state.
            this.IsEnabled = true;
            this.Visibility = Visibility.Visible;

            switch (pmVisiStatus)
            {
                case EUIVisibility.LetButtonBeVisibleButForbidPressing:
                    this.IsEnabled = false;
                    break;

                case EUIVisibility.LetButtonBeInvisible:
                    this.IsEnabled = false;
                    // Hidden keeps the box's layout space, unlike Collapsed.
                    this.Visibility = Visibility.Hidden;
                    break;
            }
        }

        public bool VisibilityChangedDuringPrinting { get; set; }

        private void OnDropDownOpened(object sender, EventArgs e)
        {
        }
    }
}
