/*
 * Adapts the CheckedListBoxControl base to the Lanravan control contract and fills it from a
 * StarDim. The constructor stores the StarObj, its presentation object and appearance, and the
 * list's base object, then runs the parameterless appearance adjustment. FillUserControl records
 * the working StarObj, its main page and the dimension, and when a dimension is given hands them
 * to CreateCheckedListBox to build the entries. The remaining members read and change the check
 * boxes held as children of SpCheckedListBox: styling them, unchecking, matching by caption and
 * returning checked captions. CleanUp clears the stored references, including SpCheckedListBox and
 * SvCheckedListBox.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.Presentation.Compatible;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using VelnoNia.PresInterfaces;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.Presentation.NativeControls
{
    /// <summary>
    /// Lanravan-controlspezifisches CheckedListBox
    /// </summary>
    public class CheckedListBox : CheckedListBoxControl, IStandardLanravanControl
    {
        /// <summary>
        /// Working references set by FillUserControl; getDim reads metadata through
        /// rtWorkStarMainPage, so it returns null until FillUserControl has run.
        /// </summary>
        private StarObj rtWorkStarObj;
        private StarMainPage rtWorkStarMainPage;
        private StarDim rtWorkStarDim;
        private StarElement rtWorkStarElement;

        /// <summary>
        /// Gets or sets the pres object.
        /// </summary>
        /// <value>
        /// The pres object.
        /// </value>
        public PresBaseObj PresBaseObject { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [visibility changed during printing].
        /// </summary>
        /// <value>
        /// <c>true</c> if [visibility changed during printing]; otherwise, <c>false</c>.
        /// </value>
        public bool VisibilityChangedDuringPrinting { get; set; } 

        /// <summary>
        /// The base object passed to the constructor, kept privately until CleanUp.
        /// </summary>
        private CheckedListBoxBaseObj CheckedListBoxBaseObj { get; set; }
        
        /// <summary>
        /// Declared here for the interface; base.StarObj, assigned in the constructor, is a
        /// separate member of the base class.
        /// </summary>
        public IStarObj StarObj { get; set; }

        public CheckedListBox(PresBaseObj pmPresBaseObj, StarObj pmStarObj, CheckedListBoxBaseObj lcBaseObj)
        {
            // This class's StarObj is set for every instance, whereas base.StarObj, the
            // presentation object and the appearance are set only when the StarObj carries an
            // appearance.
            StarObj = pmStarObj;

            //set presentationObject and appearance
            if (pmStarObj.PresObj != null && pmStarObj.PresObj.PresAppearance != null)
            {
                base.StarObj = pmStarObj;
                this.PresBaseObject = pmStarObj.PresObj;
                this.PresAppearance = pmStarObj.PresObj.PresAppearance;
            }

            // The base object is stored before the parameterless AdjustToPresAppearance call runs.
            this.CheckedListBoxBaseObj = lcBaseObj;
            this.AdjustToPresAppearance();
        }

        /// <summary>
        /// After this, SpCheckedListBox is null, so the appearance, selection and count methods
        /// must not be called again on this instance.
        /// </summary>
        public void CleanUp()
        {
            this.PresAppearance = null;
            this.PresBaseObject = null;
            this.StarObj = null;
            this.rtWorkStarObj = null;
            this.rtWorkStarElement = null;
            this.SpCheckedListBox = null;
            this.SvCheckedListBox = null;
            this.rtWorkStarMainPage = null;
            this.CheckedListBoxBaseObj = null;
        }

        /// <summary>
        /// Füllen des Container (UserControl)
        /// </summary>
        /// <param name="pmStarObj">Zugehöriges StarObj</param>
        /// <param name="pmStarDim">StarDim</param>
        public void FillUserControl(StarObj pmStarObj, StarDim pmStarDim)
        {
            // pmStarObj must not be null; its main page may be, in which case the null-conditional
            // passes a null helper on.
            this.rtWorkStarObj = pmStarObj;
            this.rtWorkStarMainPage = pmStarObj.StarMainPage;
            this.rtWorkStarDim = pmStarDim;
            if(this.rtWorkStarDim != null)
            {
                // A new empty list is passed on each call, so nothing from an earlier fill is
                // carried over through it.
                List<StarElement> rtStarElements = new List<StarElement>();
                CreateCheckedListBox(rtWorkStarMainPage?.WcfConnector.StarHelper, rtStarElements, rtWorkStarDim, rtWorkStarObj);
            }
        }

        /// <summary>
        /// Findet zu einem Dimensionskürzel das passende vorhandene StarDimension Objekt
        /// </summary>
        /// <param name="pmDmId">Kürzel der gesuchten StarDimension (z.B. DEBI)</param>
        /// <returns>Das gefundene StarDimension Objekt, ansonsten null</returns>
        private StarDim getDim(string pmDmId)
        {
            // Returns null when there is no main page, the id is null or empty, or no metadata is
            // cached, or no dimension matches; otherwise the first dimension in Dims order whose
            // DimId.MasterId equals the id is returned.
            if (rtWorkStarMainPage != null)
            {
                if(!string.IsNullOrEmpty(pmDmId))
                {
                    MetaData rtMdCacheData = rtWorkStarMainPage.WcfConnector.ExtendedUserInfos.MetaData;
                    if(rtMdCacheData != null)
                    {
                        foreach (StarDim rtTmp in rtMdCacheData.Dims)
                        {
                            if (rtTmp.DimId.MasterId.Equals(pmDmId))
                            {
                                return rtTmp;
                            }
                        }
                    }
                }
            }
            return null;
        }

        public void SetVisibility(EUIVisibility pmVisiStatus)
        {
            // Baseline reset; values not listed, including unknown ones, leave the list enabled
            // and visible without throwing.
            IsEnabled = true;
            Visibility = Visibility.Visible;

            switch (pmVisiStatus)
            {
                case EUIVisibility.visibility:
                    break;
                case EUIVisibility.editableGray:
                    IsEnabled = false;
                    break;
                case EUIVisibility.noVisibilityt:
                    IsEnabled = false;
                    Visibility = Visibility.Collapsed;

                    break;
            }
        }

        public void AdjustToPresAppearance(PresAppearance presAppearance)
        {
            if (presAppearance == null)
            {
                return;
            }

            //FrameworkElement:
            SolidColorBrush usedBackgroundColor = presAppearance.BackColor.isEmpty
                ? StyleHelper.WhiteBrush
                : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);

            // The same brush goes to the control and to SpCheckedListBox, and it defaults to white
            // when the appearance has no back color.
            this.Background = usedBackgroundColor;
            this.SpCheckedListBox.Background = usedBackgroundColor;

            // The panel copies the control's Width and Height; when these are unset they are NaN,
            // which WPF treats as automatic sizing for the panel too.
            this.SpCheckedListBox.Width = this.Width;
            this.SpCheckedListBox.Height = this.Height;

            // Font and color values are computed once here and applied to every check box child in
            // the loop below.
            SolidColorBrush foreGroundBrush = presAppearance.ForeColor.isEmpty
                ? StyleHelper.BlackBrush
                : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.ForeColor);

            //Allgemein
            FontWeight fontWeight = presAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
            FontStyle fontStyle = presAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;
            double fontSize = presAppearance.FontData.SizeInPoints > 0
                ? StyleHelper.PointsToPixels(presAppearance.FontData.SizeInPoints)
                : StyleHelper.PointsToPixels(StyleHelper.DefaultFontSize);
            FontFamily fontFamily = string.IsNullOrEmpty(presAppearance.FontData.Name)
                ? new FontFamily(StyleHelper.DefaultFontName)
                : new FontFamily(presAppearance.FontData.Name);



            // Text alignment drives both the content alignment and the control's own alignment in
            // its parent; None is treated like Left.
            switch (presAppearance.TextHAlign)
            {
                case PresAppearance.HAlign.None:
                case PresAppearance.HAlign.Left:

                    this.HorizontalContentAlignment = HorizontalAlignment.Left;
                    this.HorizontalAlignment = HorizontalAlignment.Left;

                    break;
                case PresAppearance.HAlign.Right:

                    this.HorizontalContentAlignment = HorizontalAlignment.Right;
                    this.HorizontalAlignment = HorizontalAlignment.Right;

                    break;
                case PresAppearance.HAlign.Center:
                    this.HorizontalContentAlignment = HorizontalAlignment.Center;
                    this.HorizontalAlignment = HorizontalAlignment.Center;

                    break;
            }

            switch (presAppearance.TextVAlign)
            {
                // Stretch maps to Top here, unlike the single CheckBox, which maps it to Center.
                case PresAppearance.VAlign.Stretch:
                case PresAppearance.VAlign.Top:
                    this.VerticalContentAlignment = VerticalAlignment.Top;
                    this.VerticalAlignment = VerticalAlignment.Top;

                    break;
                case PresAppearance.VAlign.Bottom:

                    this.VerticalContentAlignment = VerticalAlignment.Bottom;
                    this.VerticalAlignment = VerticalAlignment.Bottom;

                    break;
                case PresAppearance.VAlign.Middle:

                    this.VerticalContentAlignment = VerticalAlignment.Center;
                    this.VerticalAlignment = VerticalAlignment.Center;
                    break;
            }


            // Only children that are WPF check boxes are styled; other children keep their
            // settings. Each box's content alignment is fixed at Center regardless of TextVAlign.
            foreach (UIElement uiElement in this.SpCheckedListBox.Children)
            {
                if (uiElement is System.Windows.Controls.CheckBox checkBox)
                {
                    checkBox.Foreground = foreGroundBrush;
                    checkBox.FontWeight = fontWeight;
                    checkBox.FontStyle = fontStyle;
                    checkBox.FontSize = fontSize;
                    checkBox.FontFamily = fontFamily;
                    checkBox.VerticalContentAlignment = VerticalAlignment.Center;
                }
            }

            this.BorderBrush = presAppearance.BorderColor.isEmpty 
                               ? StyleHelper.BlackBrush
                               : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BorderColor);

            // A zero thickness stays zero; only negative values give 0.5.
            this.BorderThickness = presAppearance.BorderThickness >= 0 
                                   ? new Thickness(presAppearance.BorderThickness) 
                                   : new Thickness(0.5);
        }

        /// <summary>
        /// function to uncheck all elements in the checkedListBox.
        /// and if firstItemChecked is true first element is checked.
        /// </summary>
        /// <param name="firstItemChecked"></param>
        public void UnselectAll(bool firstItemChecked = true)
        {
            // The static BlockAllEvents flag is raised for the whole update and lowered at the
            // end.
            MainPage.StarMainPage.BlockAllEvents = true;

            // Starts at index 1 because the first child is handled separately below. With 4
            // children, indices 1 to 3 are unchecked and index 0 gets firstItemChecked; with one
            // or zero children the loop body never runs.
            for (int i = 1; i <= this.SpCheckedListBox.Children.Count - 1; i++)
            {
                // Inside this namespace the name CheckBox resolves to the NativeControls.CheckBox
                // class.
                if (this.SpCheckedListBox.Children[i] is CheckBox item)
                {
                    item.IsChecked = false;
                }
            }

            if (this.SpCheckedListBox.Children.Count > 0)
            {
                if (this.SpCheckedListBox.Children[0] is CheckBox item)
                {
                    item.IsChecked = firstItemChecked;
                }
            }

            MainPage.StarMainPage.BlockAllEvents = false;
        }

        /// <summary>
        /// checks whether element is checked
        /// </summary>
        /// <param name="el"></param>
        /// <returns></returns>
        public bool IsItemSelected(StarElement el)
        {
            foreach (UIElement uiElement in this.SpCheckedListBox.Children)
            {
                // Returns at the first child whose Content equals the element's Caption by Equals
                // and whose IsChecked converts to true; otherwise false.
                if (uiElement is System.Windows.Controls.CheckBox item && el.Caption.Equals(item.Content) && GeneralControlsHelper.ConvertToBool(item.IsChecked))
                {
                    return true;
                }
            }

            return false;
        }

        public int GetItemsCount()
        {
            // Counts every child of SpCheckedListBox, whether or not it is a check box.
            return this.SpCheckedListBox.Children.Count;
        }

        /// <summary>
        /// function to set the specified element to selected
        /// </summary>
        /// <param name="el">element to find</param>
        public void SetSelectedItem(StarElement el)
        {
            foreach (UIElement uiElement in this.SpCheckedListBox.Children)
            {
                // Every matching child is checked, so duplicate captions all become checked;
                // nothing is unchecked, so earlier selections remain.
                if (uiElement is System.Windows.Controls.CheckBox item && el.Caption.Equals(item.Content))
                {
                    item.IsChecked = true;
                }
            }
        }

        public ArrayList GetCheckedItems()
        {
            ArrayList retVal = new ArrayList();

            // Captions are trimmed and returned in the order GetCheckedElements yields them; no
            // checked elements gives an empty list.
            foreach (StarElement el in this.GetCheckedElements())
            {
                retVal.Add(el.Caption.Trim());
            }

            return retVal;
        }
    }
}
