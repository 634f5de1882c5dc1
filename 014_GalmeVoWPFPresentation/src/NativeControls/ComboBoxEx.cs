/*
 * Wraps a combo box that lets the user pick one element of a dimension and passes each pick on to
 * the owning StarObj. The constructor sizes the control and applies appearance. FillUserControl
 * then supplies the StarObj and dimension and fills the list, and OnSelectionChanged turns the
 * combo box index into a StarElement. The cached index rtWorkSelectedIndex is shared by
 * FillUserControl, OnSelectionChanged and SetSelectedIndex. It filters out repeated events, marks
 * the first selection for pre-selection handling, and lets a selection survive a refill of the
 * items.
 */
using Ao = GalmeVo.WPF.Presentation.MainPage; //https://blogs.msdn.microsoft.com/csharpfaq/2006/12/14/how-do-i-alias-a-namespace/
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.Localization;
using Syncfusion.Windows.Controls.Grid;
using Syncfusion.Windows.Shared;
using GalmeVo.WPF.StaticHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using MenuItem = System.Windows.Controls.MenuItem;
using VelnoNia.PresInterfaces;
using BelveRio.Helpers;
using Syncfusion.Windows.Tools.Controls;
using ComboBox = Syncfusion.Windows.Tools.Controls.ComboBoxAdv;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using Binding = System.Windows.Data.Binding;
using Color = System.Windows.Media.Color;
using Image = System.Windows.Controls.Image;
using Orientation = System.Windows.Controls.Orientation;
using Path = System.IO.Path;

namespace GalmeVo.WPF.Presentation.NativeControls
{
    public class ComboBoxEx : ComboBoxUC, IStandardLanravanControl
    {
        #region Private Members
        /// <summary>
        /// Shared by all instances and read through InstanceNumberForInstanceID, which hands out 1,
        /// 2, 3 and so on in turn.
        /// </summary>
        private static ulong instances = 1;

        private MainPage.StarObj rtWorkStarObj = null;
        private MainPage.StarMainPage rtWorkStarMainPage = null;
        private CalvoVia.MetaInfos.StarDim rtWorkStarDim = null;
        private CalvoVia.MetaInfos.StarElement rtWorkStarElement = null;
        private readonly string instanceID;

        /// <summary>
        /// Walks the StarObj's item metadata; any null link on the way, or no StarObj yet, gives 0.
        /// The result is passed to the flat member list builder.
        /// </summary>
        private int aliasOrKey => rtWorkStarObj?.ItemsObj?.ItemsBasisObj?.ItemInfos?.KeyOrAliasNr ?? 0;
        #endregion

        #region Public Properties

        public PresAppearance PresAppearance { get; set; }
        public PresBaseObj PresBaseObject { get; set; }
        public bool VisibilityChangedDuringPrinting { get; set; }
        public IStarObj StarObj { get; set; }

        /// <summary>
        /// Explicit interface member, so callers working through IStandardLanravanControl read and
        /// write the control's own WPF Style.
        /// </summary>
        Style IStandardLanravanControl.Style
        {
            get { return base.Style; }
            set { base.Style = value; }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// pmStarObj must not be null, since its PresObj is read without a check; pmPresBaseObj may
        /// be null and then only the size is left unset. PresBaseObject and PresAppearance come
        /// from pmStarObj.PresObj, not from pmPresBaseObj, and stay null when that object has no
        /// appearance.
        /// </summary>
        public ComboBoxEx(CalvoVia.Controls.PresBaseObj pmPresBaseObj, MainPage.StarObj pmStarObj)
        {
            StarObj = pmStarObj;
            if (pmPresBaseObj != null)
            {
                Width = pmPresBaseObj.Width;
                Height = pmPresBaseObj.Height;
            }

            // Selection handling depends on rtWorkStarDim, so selections raised while no
            // dimension is set are ignored.
            ComboBox.SelectionChanged += OnSelectionChanged;

            if (pmStarObj.PresObj?.PresAppearance != null)
            {
                PresBaseObject = pmStarObj.PresObj;
                PresAppearance = pmStarObj.PresObj.PresAppearance;
                ToolTip = PresBaseObject.ToolTip;

            }

            // The popup width limits are set once the inner combo box has loaded.
            ComboBox.Loaded += OnLoaded;

            AdjustToPresAppearance(pmStarObj);
        }

        #endregion

        

        #region Public
        /// <summary>
        /// Drops the references this control holds to presentation objects, the StarObj graph and
        /// the inner combo box, so members that touch the inner combo box can't be used after this
        /// call.
        /// </summary>
        public void CleanUp()
        {
            PresAppearance = null;
            PresBaseObject = null;
            StarObj = null;
            rtWorkStarObj = null;
            rtWorkStarElement = null;
            ComboBox = null;
            rtWorkStarMainPage = null;
        }
       

        #region Private
        #endregion
        #endregion
        
        /// <summary>
        /// If the template holds a Popup named PART_Popup, its width is kept between 200 and 800
        /// device-independent units; otherwise nothing changes.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (GetTemplateChild("PART_Popup") is Popup popup)
            {
                popup.MinWidth = 200;
                popup.MaxWidth = 800;
            }
        }


        /// <summary>
        /// The element picked by the last handled selection, or null before the first one.
        /// </summary>
        public CalvoVia.MetaInfos.StarElement SelectedStarElement
        {
            get { return rtWorkStarElement; }
        }

        /// <summary>
        /// -1 means no selection has been handled yet, which sends the next one through the
        /// pre-selection branch; FillUserControl briefly sets int.MinValue to force the handler to
        /// run again.
        /// </summary>
        int rtWorkSelectedIndex = -1;
        /// <summary>
        /// Maps the combo box index to a StarElement, records it on the StarObj's ItemsObj, shows
        /// its caption as tooltip and forwards a selection event to the StarObj. The event
        /// arguments are never read, so SetSelectedIndex can pass null.
        /// </summary>
        void OnSelectionChanged(object pmSender, SelectionChangedEventArgs pmSelectionChangedEventArgs)
        {
            // Runs only when the index really changed, points at an item and fits inside
            // rtWorkStarDim.Elements, because that index is used directly to pick the element from
            // that list.
            if (rtWorkSelectedIndex != ComboBox.SelectedIndex && ComboBox.SelectedIndex > -1 &&
                 rtWorkStarDim != null && ComboBox.SelectedIndex < rtWorkStarDim.Elements.Count)
            {
                PrinoVia.Helpers.Logger.LogDebug(
                    $"OnSelectionChanged ComboBox InstanceID='{InstanceID}' rtWorkSelectedIndex={rtWorkSelectedIndex}  SelectedIndex={ComboBox.SelectedIndex} ");
                try
                {
                    

                    // On the very first selection, a configured pre-selection caption wins over
                    // the index the combo box reported. If no element or more than one element has
                    // that caption, the index the combo box reported is used instead.
                    if (rtWorkSelectedIndex == -1 && !string.IsNullOrWhiteSpace(PresBaseObject?.PreSelectionText))
                    {
                        // Example: captions A, B, C with pre-selection text B and the combo box
                        // reporting 0 give exactly one match, so element B is taken, the cached
                        // index becomes 1 and the combo box is moved to 1. With captions A, B, B
                        // the count is 2, the element is null and the reported 0 stays.
                        rtWorkStarElement = rtWorkStarDim.Elements.Count(x => x.Caption == PresBaseObject.PreSelectionText) == 1
                            ? rtWorkStarDim.Elements.Single(x => x.Caption == PresBaseObject.PreSelectionText)
                            : null;
                        // Without a unique match the combo box index is kept.
                        rtWorkSelectedIndex = rtWorkStarElement != null
                            ? rtWorkStarDim.Elements.IndexOf(rtWorkStarElement)
                            : ComboBox.SelectedIndex;
                        // The cache already holds the new index here, so a selection event raised
                        // by this write sees equal indexes and is skipped by the guard.
                        ComboBox.SelectedIndex = rtWorkSelectedIndex;
                    }
                    else
                    {
                        rtWorkSelectedIndex = ComboBox.SelectedIndex;
                    }
                    
                    

                    // The cached index, not the combo box index, picks the element; after a
                    // pre-selection the combo box has been moved to that element.
                    rtWorkStarElement = rtWorkStarDim.Elements[rtWorkSelectedIndex];
                    // The choice is stored on the StarObj's ItemsObj as well as in
                    // SelectedStarElement.
                    rtWorkStarObj.ItemsObj.SelectedElement = rtWorkStarElement;

                    ToolTip = rtWorkStarElement.Caption;

                    // Dispatcher.Invoke runs the forwarded handler synchronously on this control's
                    // UI thread; the new event arguments list no removed items and the chosen
                    // element as the only added item.
                    Dispatcher.Invoke(() =>
                    {

                        rtWorkStarObj.SelectionChanged(this, new SelectionChangedEventArgs(
                        Selector.SelectionChangedEvent, new List<object>(), new List<object>() { rtWorkStarElement }));


                    });
                }
                catch (Exception exception)
                {
                    // Any failure in the lookup or in the forwarded handler is logged and
                    // swallowed; by then the cached index may already hold the new value.
                    PrinoVia.Helpers.Logger.Log($"SET ComboBox.SelectedIndex '{ComboBox.SelectedIndex}' FAILED : {exception.Message}");
                    GalmeVo.WPF.Presentation.Helpers.PresHelper.WriteToDebug(exception, 132, "OnSelectionChanged");
                }
            }
        }




        /// <summary>
        /// Looks up a dimension in the connected user's metadata by master id and returns the first
        /// match. It returns null when no main page is set, the id is null or empty, the metadata
        /// is missing, or nothing matches.
        /// </summary>
        private CalvoVia.MetaInfos.StarDim getDim(string pmDmId)
        {
            if (rtWorkStarMainPage == null || String.IsNullOrEmpty(pmDmId))
            {
                return null;
            }

            CalvoVia.MetaInfos.MetaData mdt = rtWorkStarMainPage.WcfConnector.ExtendedUserInfos.MetaData;
            if (mdt == null)
            {
                return null;
            }

            foreach (CalvoVia.MetaInfos.StarDim dim in mdt.Dims)
            {
                if (dim.DimId.MasterId.Equals(pmDmId))
                {
                    return dim;
                }
            }
            return null;
        }

        /// <summary>
        /// Binds the control to a StarObj and one of its dimensions and fills the items from the
        /// dimension's elements. The StarObj and main page are stored even when starDimIn is null;
        /// in that case the list is left untouched.
        /// </summary>
        public void FillUserControl(Ao.StarObj starObjIn, CalvoVia.MetaInfos.StarDim starDimIn)
        {
            rtWorkStarObj = starObjIn;
            rtWorkStarMainPage = starObjIn.StarMainPage;
            rtWorkStarDim = starDimIn;

            if (rtWorkStarDim == null)
            {
                return;
            }
            string caption = rtWorkStarDim.Caption;

            // For a subset, the caption gets its master dimension's caption in front, as "Master -
            // Subset", when getDim finds that dimension in the metadata.
            if (rtWorkStarDim is CalvoVia.MetaInfos.StarSubset && rtWorkStarMainPage != null)
            {
                CalvoVia.MetaInfos.StarSubset stss = rtWorkStarDim as CalvoVia.MetaInfos.StarSubset;
                CalvoVia.MetaInfos.StarDim dim = this.getDim(stss.DimId.MasterId);

                if (dim != null)
                {
                    caption = string.Format("{0} - {1}", dim.Caption, caption);
                }
            }

            ComboBox.ItemsSource = createFlatMemberList(rtWorkStarDim.Elements);

            // Example: cached index 2, and the new items leave the combo box at -1. The cache is
            // set to int.MinValue so the guard sees a change and skips the pre-selection branch,
            // then writing 2 runs the handler and the cache returns to 2.
            if ( rtWorkSelectedIndex >= 0 && ComboBox.SelectedIndex < 0 )
            {
                int restoreIndex = rtWorkSelectedIndex;
                rtWorkSelectedIndex = int.MinValue;
                ComboBox.SelectedIndex = restoreIndex;
            }
            
        }

        /// <summary>
        /// Turns elements into the strings shown in the list, passing aliasOrKey along to the
        /// shared helper.
        /// </summary>
        private List<string> createFlatMemberList(List<CalvoVia.MetaInfos.StarElement> memListIn)
        {
            return GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.CreateFlatMemberList(memListIn, aliasOrKey);
        }

        /// <summary>
        /// Marked obsolete as an error, so any call to this overload fails to compile.
        /// </summary>
        [Obsolete("This method is obsolete. Call CallNewMethod instead.", true)]
        public void FillUserControl(Ao.StarObj starObjIn, List<CalvoVia.MetaInfos.StarElement> starDimIn)
        {
            ComboBox.ItemsSource = null;
            foreach ( CalvoVia.MetaInfos.StarElement ele in starDimIn)
            {
                ComboBox.Items.Add(ele.Caption);
            }
            ComboBox.SelectedIndex = 0;
        }


        /// <summary>
        /// Every call starts from enabled and visible, so an earlier state doesn't linger.
        /// readonly_ disables, hide disables and collapses, and any other value leaves the control
        /// visible and enabled.
        /// </summary>
        public void SetVisibility(EUIVisibility pmVisiStatus)
        {
            base.IsEnabled = true;
            base.Visibility = Visibility.Visible;
            switch (pmVisiStatus)
            {
                case EUIVisibility.visible:
                    break;
                case EUIVisibility.readonly_:
                    base.IsEnabled = false;
                    break;
                case EUIVisibility.hide:
                    base.IsEnabled = false;
                    base.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Each read returns the current counter and then increments it, so the first read gives 1
        /// and the next gives 2.
        /// </summary>
        public static ulong InstanceNumberForInstanceID => instances++;
        public string InstanceID => instanceID;

        private void AdjustToPresAppearance(Ao.StarObj starObjIn)
        {
        }

        public void AdjustToPresAppearance(PresAppearance presAppearance)
        {
            if (presAppearance == null)
            {
                return;
            }

            // The back colour is used when it is set and either not black or paired with a set,
            // non-black fore colour. Example: black back with white fore keeps black; black back
            // with black or no fore colour gives the default colour; no back colour gives white.
            if (presAppearance.BackColor.isEmpty == false &&
                (presAppearance.BackColor.isBlack == false ||
                 (presAppearance.ForeColor.isEmpty == false && presAppearance.ForeColor.isBlack == false)))
            {
                ComboBox.Background = GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);
            }
            else if (presAppearance.BackColor.isEmpty == false)
                ComboBox.Background = StyleHelper.GetDefaultColor();
            else
                ComboBox.Background = StyleHelper.WhiteBrush;
           
            // A missing fore colour falls back to black.
            ComboBox.Foreground = (!presAppearance.ForeColor.isEmpty)
                ? GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.ForeColor)
                : StyleHelper.BlackBrush;

            // Border colour and thickness go to the outer Border, while the inner combo box's own
            // border is made transparent and zero-width at the end, so only one border is drawn.
            Border.BorderBrush = (!presAppearance.BorderColor.isEmpty)
                               ? GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BorderColor)
                               : StyleHelper.BlackBrush;

            // A negative thickness falls back to the default; 0 draws no border.
            Border.BorderThickness = (presAppearance.BorderThickness >= 0)
                                      ? new Thickness(presAppearance.BorderThickness)
                                      : new Thickness(StyleHelper.DefaultBorderThickness);

            // Sizes are given in points and converted to pixels; a size of 0 or less falls back to
            // the default size, and an empty font name falls back to the default font.
            ComboBox.FontSize = presAppearance.FontData.SizeInPoints > 0 ? StyleHelper.PointsToPixels(presAppearance.FontData.SizeInPoints) : StyleHelper.PointsToPixels(StyleHelper.DefaultFontSize);
            ComboBox.FontFamily = string.IsNullOrEmpty(presAppearance.FontData.Name) ? new FontFamily(StyleHelper.DefaultFontName) : new FontFamily(presAppearance.FontData.Name);
            // The item style sets fixed font values of its own, so the dropdown items don't take
            // the font family, size, weight or style set here.
            _ApplyStylesForItemsContainer();
            ComboBox.FontWeight = presAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
            ComboBox.FontStyle = presAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;
            ComboBox.BorderBrush = new SolidColorBrush(Colors.Transparent);
            ComboBox.BorderThickness = new Thickness(0);

         }


        /// <summary>
        /// Builds a new item style on each call and replaces ItemContainerStyle with it. Items get
        /// fixed font and foreground values, and six multi-triggers colour background and border by
        /// the mix of selected, mouse-over and keyboard-focused. No two condition sets overlap, and
        /// the state with none of the three has no trigger, so the base look stays.
        /// </summary>
        void _ApplyStylesForItemsContainer()
        {
            //Setting style to the ComboBoxItemAdv 
            Style comboBoxItemAdvstyle = new Style(typeof(ComboBoxItemAdv));
            Setter fontSize = new Setter(ComboBoxAdv.FontSizeProperty, double.Parse("15"));
            Setter SnapsToDevicePixels = new Setter(UIElement.SnapsToDevicePixelsProperty, true);
            Setter Foreground = new Setter(ComboBoxItemAdv.ForegroundProperty, new SolidColorBrush(Colors.Black));
            Setter FontStyle = new Setter(ComboBoxItemAdv.FontStyleProperty, FontStyles.Normal);
            Setter FontWeight = new Setter(ComboBoxItemAdv.FontWeightProperty, FontWeights.Normal);
            Setter Font = new Setter(ComboBoxItemAdv.FontFamilyProperty, new FontFamily("Segoe MDL2"));

            comboBoxItemAdvstyle.Setters.Add(fontSize);
            comboBoxItemAdvstyle.Setters.Add(SnapsToDevicePixels);
            comboBoxItemAdvstyle.Setters.Add(Foreground);
            comboBoxItemAdvstyle.Setters.Add(FontStyle);
            comboBoxItemAdvstyle.Setters.Add(FontWeight);
            comboBoxItemAdvstyle.Setters.Add(Font);

            MultiTrigger mulTrigger, mulTrigger1, mulTrigger2, mulTrigger3, mulTrigger4, mulTrigger5;

            //MulitTrigger for Setting style while item is Hovered
            mulTrigger = new MultiTrigger();
            mulTrigger.Conditions.Add(new Condition(ComboBoxItemAdv.IsSelectedProperty, false));
            mulTrigger.Conditions.Add(new Condition(ComboBoxItemAdv.IsMouseOverProperty, true));
            mulTrigger.Conditions.Add(new Condition(ComboBoxItemAdv.IsKeyboardFocusedProperty, false));
            mulTrigger.Setters.Add(new Setter(ComboBoxItemAdv.BackgroundProperty, new BrushConverter().ConvertFrom("#1F26A0DA") as SolidColorBrush));
            mulTrigger.Setters.Add(new Setter(ComboBoxItemAdv.BorderBrushProperty, new BrushConverter().ConvertFrom("#A826A0DA") as SolidColorBrush));
            //MultiTrigger for Setting style while item is Selected
            mulTrigger1 = new MultiTrigger();
            mulTrigger1.Conditions.Add(new Condition(ComboBoxItemAdv.IsSelectedProperty, true));
            mulTrigger1.Conditions.Add(new Condition(ComboBoxItemAdv.IsMouseOverProperty, false));
            mulTrigger1.Conditions.Add(new Condition(ComboBoxItemAdv.IsKeyboardFocusedProperty, true));
            mulTrigger1.Setters.Add(new Setter(ComboBoxItemAdv.BackgroundProperty, new BrushConverter().ConvertFrom("#3D26A0DA") as SolidColorBrush));
            mulTrigger1.Setters.Add(new Setter(ComboBoxItemAdv.BorderBrushProperty, new BrushConverter().ConvertFrom("#FF26A0DA") as SolidColorBrush));

            //MultiTigger for Setting style while item is Selected and Mouse Hovered
            mulTrigger2 = new MultiTrigger();
            mulTrigger2.Conditions.Add(new Condition(ComboBoxItemAdv.IsSelectedProperty, true));
            mulTrigger2.Conditions.Add(new Condition(ComboBoxItemAdv.IsMouseOverProperty, true));
            mulTrigger2.Setters.Add(new Setter(ComboBoxItemAdv.BackgroundProperty, new BrushConverter().ConvertFrom("#dbf4fb") as SolidColorBrush));
            mulTrigger2.Setters.Add(new Setter(ComboBoxItemAdv.BorderBrushProperty, new BrushConverter().ConvertFrom("#0d78aa") as SolidColorBrush));

            //MultiTigger for Setting style while item is Selected
            mulTrigger3 = new MultiTrigger();
            mulTrigger3.Conditions.Add(new Condition(ComboBoxItemAdv.IsSelectedProperty, true));
            mulTrigger3.Conditions.Add(new Condition(ComboBoxItemAdv.IsMouseOverProperty, false));
            mulTrigger3.Conditions.Add(new Condition(ComboBoxItemAdv.IsKeyboardFocusedProperty, false));
            mulTrigger3.Setters.Add(new Setter(ComboBoxItemAdv.BackgroundProperty, new BrushConverter().ConvertFrom("#3DDADADA") as SolidColorBrush));
            mulTrigger3.Setters.Add(new Setter(ComboBoxItemAdv.BorderBrushProperty, new BrushConverter().ConvertFrom("#FFDADADA") as SolidColorBrush));

            //MultiTigger for Setting style while item is IsKeyboardFocused
            mulTrigger4 = new MultiTrigger();
            mulTrigger4.Conditions.Add(new Condition(ComboBoxItemAdv.IsSelectedProperty, false));
            mulTrigger4.Conditions.Add(new Condition(ComboBoxItemAdv.IsMouseOverProperty, false));
            mulTrigger4.Conditions.Add(new Condition(ComboBoxItemAdv.IsKeyboardFocusedProperty, true));
            mulTrigger4.Setters.Add(new Setter(ComboBoxItemAdv.BorderBrushProperty, new BrushConverter().ConvertFrom("#FF26A0DA") as SolidColorBrush));

            //MultiTrigger for Setting style while item IsKeyboardFocused and Hovered
            mulTrigger5 = new MultiTrigger();
            mulTrigger5.Conditions.Add(new Condition(ComboBoxItemAdv.IsSelectedProperty, false));
            mulTrigger5.Conditions.Add(new Condition(ComboBoxItemAdv.IsMouseOverProperty, true));
            mulTrigger5.Conditions.Add(new Condition(ComboBoxItemAdv.IsKeyboardFocusedProperty, true));
            mulTrigger5.Setters.Add(new Setter(ComboBoxItemAdv.BackgroundProperty, new BrushConverter().ConvertFrom("#5426A0DA") as SolidColorBrush));
            mulTrigger5.Setters.Add(new Setter(ComboBoxItemAdv.BorderBrushProperty, new BrushConverter().ConvertFrom("#FF26A0DA") as SolidColorBrush));


            comboBoxItemAdvstyle.Triggers.Add(mulTrigger);
            comboBoxItemAdvstyle.Triggers.Add(mulTrigger1);
            comboBoxItemAdvstyle.Triggers.Add(mulTrigger2);
            comboBoxItemAdvstyle.Triggers.Add(mulTrigger3);
            comboBoxItemAdvstyle.Triggers.Add(mulTrigger4);
            comboBoxItemAdvstyle.Triggers.Add(mulTrigger5);

            //Applying ComobBoxItemAdv style to ComboBoxAdv
            ComboBox.ItemContainerStyle = comboBoxItemAdvstyle;
        }


        /// <summary>
        /// Moves the combo box to eindex and then runs the selection handler directly, so the
        /// element is processed even when setting the index raised no event. If the event did run,
        /// the direct call finds equal indexes and does nothing.
        /// </summary>
        public void SetSelectedIndex(int eindex, CalvoVia.MetaInfos.StarElement value)
        {
            ComboBox.SelectedIndex = eindex;
            OnSelectionChanged(this, null);
        }
    }

    public partial class ComboBoxUC : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML part of this partial class.
        /// </summary>
        public ComboBoxUC()
        {
            InitializeComponent();
        }
    }
}
