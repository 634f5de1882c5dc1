/*
 * Shows the elements of a dimension as a vertical stack of checkboxes inside a scroll viewer and
 * reports user checks back to the owning StarObj. CreateCheckedListBox or AddElements fills the
 * panel, and each element goes through AddItem, which styles the box from PresAppearance and
 * stores the element in its Tag. GetCheckedElements reads those tags back. The Checked and
 * Unchecked handlers pass the tagged element to StarObj.ItemsObj and then raise StarObj's own
 * notification. PresAppearance must be assigned before any item is added, and a toggle made while
 * StarObj is unset only logs the resulting exception.
 */
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.MetaInfos;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using VelnoNia;
using PrinoVia.Helpers;

namespace GalmeVo.WPF.Presentation.Controls
{
    /// <summary>
    /// Interaction logic for CheckedListBoxControl.xaml
    /// </summary>
    public partial class CheckedListBoxControl
    {
        public ScrollViewer ScrollViewer
        {
            get
            {
                return SvCheckedListBox;
            }
        }

        public PresAppearance PresAppearance { get; set; }

        public StarDim StarDim { get; set; }

        public MainPage.StarObj StarObj { get; set; }

        /// <summary>
        /// Display mode for member captions, taken from the item infos; a missing link anywhere in
        /// the chain yields 0.
        /// </summary>
        private int aliasOrKey
        {
            get
            {
                return StarObj?.ItemsObj?.ItemsBasisObj?.ItemInfos?.KeyOrAliasNr ?? 0;
            }
        }

        public CheckedListBoxControl()
        {
            this.InitializeComponent();
        }

        public void CreateCheckedListBox(IStarHelper pmStarHelperIn, List<StarElement> pmStarElementList, StarDim pmStarDim, MainPage.StarObj pmStarObj, bool pmIsSyncDim = false)
        {
            // StarObj is assigned first so that aliasOrKey, which AddItem reads below, reflects
            // the new object.
            StarObj = pmStarObj;

            // Clearing happens before the null check, so a null dimension or element list leaves
            // the list empty instead of showing the old boxes.
            this.SpCheckedListBox.Children.Clear();

            if (pmStarDim?.Elements == null)
            {
                return;
            }

            foreach (var element in pmStarDim.Elements)
            {
                // An element starts checked when its ID appears in pmStarElementList. For IDs {3,
                // 7}, element 7 gets index 1 and is checked, while element 5 gets -1 and is not.
                var position = pmStarElementList.FindIndex(pmElement => pmElement.ID == element.ID);

                AddItem(LanguageHelper.GetElementCaptions(element), position >= 0);
            }
        }

        public void AdjustToPresAppearance()
        {
            if (PresAppearance != null)
            {
                // An empty color leaves the XAML default in place.
                if (!PresAppearance.BackColor.isEmpty)
                    this.SpCheckedListBox.Background = PresAppearance.BackColor.GetSolidColorBrushFromArgbColor();

                // Without a border color, the black fallback brush goes on the control itself, not
                // on the scroll viewer that receives a configured color.
                if (!PresAppearance.BorderColor.isEmpty)
                    this.SvCheckedListBox.BorderBrush = PresAppearance.BorderColor.GetSolidColorBrushFromArgbColor();
                else
                    this.BorderBrush = StyleHelper.GetSolidColorBrushFromHexValue("#000000");

                // Zero is accepted as a thickness; only a negative value falls back to 0.5, and
                // that fallback is again applied to the control rather than the scroll viewer.
                if (PresAppearance.BorderThickness >= 0)
                    this.SvCheckedListBox.BorderThickness = new Thickness(PresAppearance.BorderThickness);
                else
                    this.BorderThickness = new Thickness(0.50);

                if (PresAppearance.ForeColor != null && !PresAppearance.ForeColor.isEmpty)
                {
                    // The cast expects every child to be a CheckBox, which holds as long as
                    // children are added only through AddItem.
                    foreach (var item in this.SpCheckedListBox.Children)
                    {
                        ((CheckBox)item).Foreground = PresAppearance.ForeColor.SolidColorBrushFromArgbColor();
                    }
                }
                StyleHelper.SetHorizontalAndVerticalAlignmentOfContent(PresAppearance, this, typeof(CheckBox));
                StyleHelper.SetHorizontalAndVerticalAlignment(PresAppearance, this, typeof(CheckBox));
            }
        }

        /// <summary>
        /// Collects the element stored in the Tag of each checked box, in panel order; the nullable
        /// IsChecked is turned into a bool by ConvertToBool before the test.
        /// </summary>
        public List<StarElement> GetCheckedElements()
        {
            var list = new List<StarElement>();

            foreach (var item in this.SpCheckedListBox.Children)
            {
                if(item is CheckBox box &&
                    GeneralControlsHelper.ConvertToBool(box.IsChecked))
                list.Add((item as FrameworkElement).Tag as StarElement);
            }

            return list;
        }

        /// <summary>
        /// Builds one styled checkbox and stores the element in Tag, so GetCheckedElements and the
        /// handlers can recover it. PresAppearance is read without a null check and must be
        /// assigned first.
        /// </summary>
        public void AddItem(CalvoVia.MetaInfos.StarElement element, bool pmChecked = false)
        {
            var newCheckbox = new CheckBox()
            {
                Content = CommonControls.Helpers.GeneralHelper.CreateMemberEntry(element,aliasOrKey),
                Tag = element,
                IsChecked = pmChecked,
                Background = PresAppearance.BackColor.isEmpty ? StyleHelper.TransparentBrush : PresAppearance.BackColor.GetSolidColorBrushFromArgbColor(),
                Foreground = PresAppearance.ForeColor.isEmpty ? StyleHelper.BlackBrush : PresAppearance.ForeColor.GetSolidColorBrushFromArgbColor(),
                VerticalContentAlignment = System.Windows.VerticalAlignment.Center
            };

            // A size of zero or less keeps the default font size.
            if (PresAppearance.FontData.SizeInPoints > 0)
            {
                newCheckbox.FontSize = StyleHelper.PointsToPixels(PresAppearance.FontData.SizeInPoints);
            }

            if (!string.IsNullOrEmpty(PresAppearance.FontData.Name))
            {
                newCheckbox.FontFamily = new System.Windows.Media.FontFamily(PresAppearance.FontData.Name);
            }
            newCheckbox.VerticalContentAlignment = VerticalAlignment.Center;
            newCheckbox.FontWeight = PresAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
            newCheckbox.FontStyle = PresAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;

            // The handlers are attached after IsChecked was set in the initializer, so the initial
            // check state triggers no selection.
            newCheckbox.Checked += CheckboxOnChecked;
            newCheckbox.Unchecked += CheckboxOnUnchecked;
            this.SpCheckedListBox.Children.Add(newCheckbox);
            // The panel's Tag points back to this control and is set again on every add.
            this.SpCheckedListBox.Tag = this;
        }


        /// <summary>
        /// Appends an unchecked box for every element of stardimIn and records it as StarDim.
        /// Unlike CreateCheckedListBox, it clears only when asked and leaves StarObj unchanged.
        /// </summary>
        public void AddElements(StarDim stardimIn, bool clear = false)
        {
            if (clear)
            {
                this.SpCheckedListBox.Children.Clear();
            }
            StarDim = stardimIn;
            if (stardimIn != null && stardimIn.Elements != null)
            {
                foreach (var element in stardimIn.Elements)
                {
                    AddItem(element);
                }
            }
        }

        /// <summary>
        /// Runs when a box is cleared: it passes the element to ItemsObj.SelectElement and then
        /// raises StarObj.UnChecked with this control as sender. As async void it cannot report
        /// failure to a caller, so any exception, including one from a null StarObj, is logged
        /// here.
        /// </summary>
        private async void CheckboxOnUnchecked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {
            var lcCheckbox = pmSender as CheckBox;
            if (lcCheckbox != null)
            {
                var lcSender = lcCheckbox.Tag;
                if (lcSender is StarElement lcStarElement)
                {
                    try
                    {
                        if (StarObj.ItemsObj != null)
                        {
                            await StarObj.ItemsObj.SelectElement(lcStarElement);
                            await StarObj.UnChecked(this, new System.EventArgs());
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Logger.Log($"SET Checkbox unchecked '{lcStarElement.Caption}' FAILED : {ex.Message}");
                        PresHelper.WriteToDebug(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the unchecked handler but ends in StarObj.Checked.
        /// </summary>
        private async void CheckboxOnChecked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {
            var lcCheckbox = pmSender as CheckBox;
            if (lcCheckbox != null)
            {
                // Assigning true matches the state that raised the event, so WPF does not raise
                // Checked a second time.
                lcCheckbox.IsChecked = true;
                var lcSender = lcCheckbox.Tag;
                if (lcSender is StarElement lcStarElement)
                {
                    try
                    {
                        if (StarObj.ItemsObj != null)
                        {
                            await StarObj.ItemsObj.SelectElement(lcStarElement);
                            await StarObj.Checked(this, new System.EventArgs());
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Logger.Log($"SET Checkbox checked '{lcStarElement.Caption}' FAILED : {ex.Message}");
                        PresHelper.WriteToDebug(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Marking the request handled stops it from bubbling up to the scroll viewer, so focusing
        /// a checkbox does not scroll the list.
        /// </summary>
        private void FrameworkElement_OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }
    }
}
