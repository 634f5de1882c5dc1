/*
 * Lets the user align, resize, space, shift and restack a set of selected page objects by editing
 * working copies, then hands the results back to the caller. Init copies each selected object into
 * a OneValue list and selects the first, which fires CmbObjects_SelectionChanged; that loads the
 * ViewModel's Left, Top, Width and Height from the chosen copy, and DrawPreview rebuilds a
 * half-scale picture from the copies plus optional reference layers (other visible objects, hidden
 * objects, layout page). Every editing button pushes one clone per copy onto the ViewModel's undo
 * list before changing anything, so BtnUndo can restore and drop exactly one group of
 * listOfObjects.Count snapshots. Clicking a reference rectangle makes it the alignment source
 * instead of a copy. GetData writes the copies back onto the page objects, and IsModified reports
 * whether any undo group remains.
 */
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using VelnoNia.PresInterfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using static GalmeVo.WPF.Localization.ResourceExtensions;
using System.Windows.Shapes;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using System.Globalization;
using System.Windows.Controls.Primitives;

namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs
{
    public partial class ResizeDialog : UserControl
    {
        /// <summary>
        /// Working copies of the selected objects, kept in the order Init received them; undo
        /// groups and GetData both pair entries by this position.
        /// </summary>
        private List<OneValue> listOfObjects = new List<OneValue>();
        /// <summary>
        /// Active page; PreviewAll draws its other objects as references.
        /// </summary>
        StarPage _starPage;
        /// <summary>
        /// Its checkbox is collapsed in the constructor when it is the active page itself or holds
        /// no objects.
        /// </summary>
        StarPage _layoutPage;
        /// <summary>
        /// Copy that the To top button raises, chosen in CmbObjects_SelectionChanged; btnToTop is
        /// only enabled together with a non-null value here.
        /// </summary>
        OneValue setToTop;
        /// <summary>
        /// Target z-index for setToTop: one above the highest overlapping copy with an equal or
        /// higher z-index, reset to 0 on every selection change.
        /// </summary>
        int zindex;
        /// <summary>
        /// Holds the alignment source geometry, spacing and move values and the undo list; its
        /// Left, Top and Width setters also write into SelectedObject.
        /// </summary>
        public ViewModel viewModel = new ViewModel();
        /// <summary>
        /// Supplies LoginLanguages, which GetInfo indexes in step with the captions.
        /// </summary>
        private readonly IStarSettings _starSettings;

        public ResizeDialog(StarMainPage _starMainPage, IStarSettings starSettings)
        {
            InitializeComponent();
            // Both page properties are cast to StarPage, so the cast throws if either holds
            // another type.
            _starPage = (StarPage)_starMainPage.ActPage;
            _layoutPage = (StarPage)_starMainPage.LayoutPage;
            if (_starPage == _layoutPage || _layoutPage.Count == 0)
            {
                CbShowLayoutPage.Visibility = Visibility.Collapsed;

            }
            _starSettings = starSettings;
            // Only positive minimum page sizes resize the preview; zero leaves the preview size as
            // it is.
            if (_starMainPage.PresProject.MinPageWidth > 0)
                PreviewGrid.Width = _starMainPage.PresProject.MinPageWidth;
            if (_starMainPage.PresProject.MinPageHeight > 0)
                PreviewGrid.Height = _starMainPage.PresProject.MinPageHeight;
            // The preview is laid out in page units and then halved, so an object at Left 600 with
            // Width 200 appears 300 from the left and 100 wide.
            PreviewGrid.LayoutTransform = new ScaleTransform()
            {
                ScaleX = 0.5,
                ScaleY = 0.5
            };
        }

        /// <summary>
        /// Takes the selected objects as the ones to align; their position, size and z-index are
        /// edited on copies, which GetData writes back in the same order. The first object is the
        /// alignment reference until another is chosen.
        /// </summary>
        internal void Init(List<StarObj> selectedObjects)
        {
            // Replaces any earlier list so a repeated Init starts over; the undo list in viewModel
            // is not cleared here.
            listOfObjects = new List<OneValue>();
            foreach (StarObj starObj in selectedObjects)
            {
                listOfObjects.Add(CreateOneValue(starObj, true));
            }
            CmbObjects.ItemsSource = listOfObjects;
            if (listOfObjects.Count > 0)
            {
                // Fires CmbObjects_SelectionChanged, which sets viewModel.SelectedObject and draws
                // the first preview; with an empty list SelectedObject stays null, and both
                // DrawPreview and the Left, Top and Width setters dereference it.
                CmbObjects.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Copy of one object's position and size; with withTextInfo the caption width the object
        /// needs is measured, so a too narrow object can be marked.
        /// </summary>
        private OneValue CreateOneValue(StarObj starObj, bool withTextInfo)
        {
            // The copy is separate from PresObj, so edits change only the copy until GetData
            // writes them back.
            var oneValue = new OneValue
            {
                Name = starObj.PresObj.Name,
                Uid = starObj.PresObj.Uid,
                Left = starObj.PresObj.Left,
                Top = starObj.PresObj.Top,
                Width = starObj.PresObj.Width,
                Height = starObj.PresObj.Height,
                Zindex = starObj.PresObj.ZIndex
            };
            // Without text info MinWidth stays 0 and LongestText stays null, which DrawPreview
            // reads as "nothing measured" for the yellow marking and the tooltip.
            if (withTextInfo && starObj.PresObj.Captions != null && starObj.PresObj.Captions.Length > 0)
            {
                (oneValue.MinWidth, oneValue.LongestText) = GetInfo(starObj);
            }
            return oneValue;
        }

        /// <summary>
        /// Draws the other objects of the page behind the selected ones: the visible ones
        /// (visible true) or the hidden ones (visible false). A click on one of them makes it the
        /// alignment reference.
        /// </summary>
        private void PreviewAll(bool visible)
        {
            // Ascending z-index order draws lower objects first so higher ones lie on top,
            // matching the page.
            foreach (IStarObj item in _starPage.OrderBy(x => x.PresObj.ZIndex))
            {
                // The edited copies are skipped by Uid because DrawPreview draws them itself,
                // above these references.
                if (item.PresObj.Visible != visible || listOfObjects.Any(x => x.Uid == item.PresObj.Uid))
                {
                    continue;
                }
                // A fresh copy is built on every redraw, so a reference picked by click and edited
                // through the ViewModel loses those values at the next redraw; the page object is
                // never touched.
                AddReferenceRectangle(CreateOneValue((StarObj)item, false), visible ? Brushes.LightBlue : Brushes.Gray);
            }
        }

        /// <summary>
        /// Draws the objects of the layout page on top, half transparent, as alignment references.
        /// </summary>
        private void DrawLayoutPage()
        {
            // Layout objects are not filtered by visibility or selection; DrawPreview calls this
            // last so they lie over everything else.
            foreach (IStarObj item in _layoutPage.OrderBy(x => x.PresObj.ZIndex))
            {
                AddReferenceRectangle(CreateOneValue((StarObj)item, false), Brushes.LightGreen);
            }
        }

        /// <summary>
        /// Draws one half-transparent reference that cannot be edited; Tag carries the copy for
        /// Rectangle_MouseUp2, and a red outline marks the reference currently chosen, compared by
        /// Uid.
        /// </summary>
        private void AddReferenceRectangle(OneValue oneValue, Brush fill)
        {
            var rectangle = new Rectangle
            {
                Height = oneValue.Height,
                Width = oneValue.Width,
                Fill = fill,
                Opacity = 0.5,
                Stroke = viewModel.SelectedObject != null && oneValue.Uid == viewModel.SelectedObject.Uid ? Brushes.Red : Brushes.DarkGray,
                StrokeThickness = 1,
                ToolTip = oneValue.Name,
                Tag = oneValue,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // References use their own click handler, which makes them the alignment source
            // instead of selecting a copy in the combo box.
            rectangle.MouseUp += Rectangle_MouseUp2;
            // Places the rectangle at the object's page coordinates through the Canvas attached
            // properties.
            Canvas.SetTop(rectangle, oneValue.Top);
            Canvas.SetLeft(rectangle, oneValue.Left);
            PreviewGrid.Children.Add(rectangle);
        }

        /// <summary>
        /// Returns the pixel width the longest caption needs in the control's own font, plus a
        /// tooltip line "language: caption". Example: captions "Save", "x", "Continue" become
        /// "Save", "Continue"; "Continue" at index 1 is longest, so LoginLanguages[1] is paired
        /// with it.
        /// </summary>
        private (int, string) GetInfo(StarObj starObj)
        {
            string longestText = string.Empty;
            string longestTextLang = string.Empty;
            int width = 0;
            var captions = new List<string>();
            captions.AddRange(starObj.PresObj.Captions);
            // The second caption is dropped before comparing, so later captions shift down one
            // index before they are paired with LoginLanguages.
            if (captions.Count > 1)
                captions.RemoveAt(1);
            for (int i = 0; i < captions.Count; i++)
            {
                // Strict comparison keeps the first of equally long captions; if all are empty,
                // both text and language stay empty.
                if (captions[i].Length > longestText.Length)
                {
                    longestText = captions[i];
                    longestTextLang = _starSettings.LoginLanguages[i];
                }
            }

            // Only these five control types are measured; any other control returns width 0, which
            // DrawPreview treats as unmeasured.
            if (starObj.SilverlightControlOriginalFe is RadioButton rb)
            {
                // Measured with the current culture, left to right, at a pixelsPerDip of 1.
                FormattedText formattedText = new FormattedText(
                    longestText,
                     CultureInfo.CurrentCulture,
                     FlowDirection.LeftToRight,
                     new Typeface(rb.FontFamily, rb.FontStyle, rb.FontWeight, rb.FontStretch),
                     rb.FontSize,
                     Brushes.Black,
                     new NumberSubstitution(),1);
                // The cast truncates and RadioButton and CheckBox add 20, so a caption measured at
                // 57.8 gives 77.
                width = (int) formattedText.Width + 20;
            }
            else if (starObj.SilverlightControlOriginalFe is TextBox tb)
            {
                FormattedText formattedText = new FormattedText(
                    longestText,
                     CultureInfo.CurrentCulture,
                     FlowDirection.LeftToRight,
                     new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch),
                     tb.FontSize,
                     Brushes.Black,
                     new NumberSubstitution(),1);
                width = (int)formattedText.Width;
            }
            else if (starObj.SilverlightControlOriginalFe is Button b)
            {
                FormattedText formattedText = new FormattedText(
                    longestText,
                     CultureInfo.CurrentCulture,
                     FlowDirection.LeftToRight,
                     new Typeface(b.FontFamily, b.FontStyle, b.FontWeight, b.FontStretch),
                     b.FontSize,
                     Brushes.Black,
                     new NumberSubstitution(),1);
                width = (int)formattedText.Width;
            }
            else if (starObj.SilverlightControlOriginalFe is Label lb)
            {
                FormattedText formattedText = new FormattedText(
                    longestText,
                     CultureInfo.CurrentCulture,
                     FlowDirection.LeftToRight,
                     new Typeface(lb.FontFamily, lb.FontStyle, lb.FontWeight, lb.FontStretch),
                     lb.FontSize,
                     Brushes.Black,
                     new NumberSubstitution(),1);
                width = (int)formattedText.Width;
            }
            else if (starObj.SilverlightControlOriginalFe is CheckBox cb)
            {
                FormattedText formattedText = new FormattedText(
                    longestText,
                     CultureInfo.CurrentCulture,
                     FlowDirection.LeftToRight,
                     new Typeface(cb.FontFamily, cb.FontStyle, cb.FontWeight, cb.FontStretch),
                     cb.FontSize,
                     Brushes.Black,
                     new NumberSubstitution(),1);
                width = (int)formattedText.Width + 20;
            }

            // With no captions measured the line is just ": ".
            return (width, longestTextLang+ ": " + longestText);
        }

        /// <summary>
        /// Full rebuild in fixed layers: visible references, hidden references, the edited copies
        /// by z-index, then the layout page on top.
        /// </summary>
        private void DrawPreview()
        {
            PreviewGrid.Children.Clear();
            if (CbShowAllObjects.IsChecked == true)
                PreviewAll(true);
            if (CbShowInvisibleObjects.IsChecked == true)
                PreviewAll(false);
            foreach (var item in listOfObjects.OrderBy(x => x.Zindex))
            {
                Rectangle rectangle = new Rectangle();
                rectangle.Height = item.Height;
                rectangle.Width = item.Width;
                rectangle.Fill = Brushes.White;
                // Measured copies show name, language with caption and the needed width;
                // unmeasured ones show only the name.
                rectangle.ToolTip = item.LongestText != null ? $"{"Name".GetLocalized()}: {item.Name}\n{item.LongestText}\n{"Width".GetLocalized()}: {item.MinWidth}" : item.Name;
                rectangle.Name = item.Name;
                rectangle.Opacity = 0.9;
                rectangle.VerticalAlignment = VerticalAlignment.Top;
                rectangle.HorizontalAlignment = HorizontalAlignment.Left;
                rectangle.MouseUp += Rectangle_MouseUp;
                // Needs a non-null SelectedObject; the outline is red only for the copy whose Uid
                // matches it.
                if (item.Uid == viewModel.SelectedObject.Uid)
                {
                    rectangle.Stroke = Brushes.Red;
                    rectangle.StrokeThickness = 2;
                }
                else
                {
                    rectangle.Stroke = Brushes.Black;
                    rectangle.StrokeThickness = 1;
                }
                // A copy narrower than its measured caption turns yellow, for example MinWidth 77
                // against Width 70.
                if (item.MinWidth != 0 && item.MinWidth > item.Width)
                {
                    rectangle.Fill = Brushes.Yellow;
                }
                
                Canvas.SetTop(rectangle, item.Top);
                Canvas.SetLeft(rectangle, item.Left);
                PreviewGrid.Children.Add(rectangle);
            }
            if (CbShowLayoutPage.IsChecked == true)
                DrawLayoutPage();
        }

        /// <summary>
        /// Handles clicks on the edited copies by selecting the first copy with the same Name in
        /// the combo box, which raises CmbObjects_SelectionChanged only when the selection actually
        /// changes.
        /// </summary>
        private void Rectangle_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Rectangle rectangle = sender as Rectangle;
            if (rectangle is not null)
            {
                CmbObjects.SelectedItem = listOfObjects.FirstOrDefault(x => x.Name is not null && x.Name == rectangle.Name);
                // Set back to true here because Rectangle_MouseUp2 clears it while a reference is
                // the source.
                viewModel.NumUpDownEnable = true;
            }
        }

        /// <summary>
        /// Makes a clicked reference rectangle the alignment source, so the align buttons copy its
        /// geometry onto every edited copy.
        /// </summary>
        private void Rectangle_MouseUp2(object sender, MouseButtonEventArgs e)
        {
            Rectangle rectangle = sender as Rectangle;
            if (rectangle is not null)
            {
                OneValue selected = rectangle.Tag as OneValue;
                if (selected is not null)
                {
                    // Clearing the combo box raises CmbObjects_SelectionChanged with no added
                    // item, which only resets the To top state and does not redraw.
                    CmbObjects.SelectedIndex = -1;
                    setToTop = null;
                    btnToTop.IsEnabled = false;
                    // SelectedObject must be set before Top, Left and Width because those setters
                    // write into it; here they write into the reference's own copy, which is not
                    // in listOfObjects.
                    viewModel.SelectedObject = selected;
                    viewModel.NumUpDownEnable = false;
                    viewModel.Top = selected.Top;
                    viewModel.Left = selected.Left;
                    viewModel.Width = selected.Width;
                    viewModel.Height = selected.Height;
                    tbTitle.Text = "AlignWith".GetLocalized() + " '" + selected.Name + "'";
                    DrawPreview();
                }
            }
        }

        /// <summary>
        /// True while any snapshot remains, so undoing every step reports the dialog as unmodified
        /// again.
        /// </summary>
        internal bool IsModified()
        {
            return viewModel.CanUndo;
        }

        /// <summary>
        /// Pairs each wrapper with the copy at the same position; a pair whose names differ is left
        /// unchanged, and the sequence must not be longer than listOfObjects.
        /// </summary>
        internal void GetData(IEnumerable<StarObjectViewModelWrapper> selectedStarObjects)
        {
            OneValue oneValue;
            int i = 0;
            foreach (var item in selectedStarObjects)
            {
                oneValue = listOfObjects[i];

                if (item.StarObject.PresObj.Name == oneValue.Name)
                {
                    item.Left = oneValue.Left;
                    item.Top = oneValue.Top;
                    item.Height = oneValue.Height;
                    item.Width = oneValue.Width;
                    item.ZIndex = oneValue.Zindex;
                }
                i++;
            }
        }

        /// <summary>
        /// Every selection change first resets the To top state; it is rebuilt only when a copy was
        /// added.
        /// </summary>
        private void CmbObjects_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnToTop.IsEnabled = false;
            setToTop = null;
            zindex = 0;
            // AddedItems is empty when the selection is cleared to -1, so then nothing else
            // happens.
            if (e.AddedItems.Count > 0)
            {
                var add = e.AddedItems[0] as OneValue;
                if (add != null)
                {
                    // SelectedObject is set first because the following setters write into it;
                    // here they write back the same values.
                    viewModel.SelectedObject = add;
                    viewModel.Top = add.Top;
                    viewModel.Left = add.Left;
                    viewModel.Width = add.Width;
                    viewModel.Height = add.Height;
                    // Enables "To top" when the chosen object overlaps another whose z-index is
                    // equal or higher. The target becomes one above the highest such overlap.
                    // Example: overlaps with z-index 3 and then 1 give 4.
                    Rect r1 = new Rect(add.Left, add.Top, add.Width, add.Height);
                    foreach (var item in listOfObjects)
                    {
                        if (add.Uid == item.Uid)
                            continue;
                        Rect r2 = new Rect(item.Left, item.Top, item.Width, item.Height);
                        // Only the edited copies are compared; other objects of the page never
                        // enable To top.
                        if (r1.IntersectsWith(r2) && add.Zindex <= item.Zindex)
                        {
                            btnToTop.IsEnabled = true;
                            setToTop = add;
                            zindex = Math.Max(zindex, item.Zindex + 1);
                        }
                    }
                    tbTitle.Text = "AlignWith".GetLocalized() + " '" + viewModel.SelectedObject.Name + "'";
                    DrawPreview();
                }
            }
        }

        /// <summary>
        /// Gives every copy the source's Left; one clone per copy is pushed first so one undo
        /// restores the whole step.
        /// </summary>
        private void BtnLeft_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in listOfObjects)
            {
                viewModel.Add4Undo(item.Clone());
                item.Left = viewModel.Left;
            }
            DrawPreview();
        }

        private void BtnTop_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in listOfObjects)
            {
                viewModel.Add4Undo(item.Clone());
                item.Top = viewModel.Top;
            }
            DrawPreview();
        }

        private void BtnWidth_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in listOfObjects)
            {
                viewModel.Add4Undo(item.Clone());
                item.Width = viewModel.Width;
            }
            DrawPreview();
        }

        private void BtnHeight_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in listOfObjects)
            {
                viewModel.Add4Undo(item.Clone());
                item.Height = viewModel.Height;
            }
            DrawPreview();
        }

        /// <summary>
        /// Aligns bottom edges: a source with Top 100 and Height 40 gives 140, so a copy with
        /// Height 25 gets Top 115.
        /// </summary>
        private void BtnBelow_Click(object sender, RoutedEventArgs e)
        {
            int last = viewModel.Top + viewModel.Height;
            foreach (var item in listOfObjects)
            {
                viewModel.Add4Undo(item.Clone());
                item.Top = last - item.Height;
            }
            DrawPreview();
        }

        /// <summary>
        /// Aligns vertical centres with integer halves: Top 100 and Height 41 give 120, so a copy
        /// with Height 25 gets Top 120 - 12 = 108.
        /// </summary>
        private void BtnCenter_Click(object sender, RoutedEventArgs e)
        {
            int center = viewModel.Top + viewModel.Height / 2;
            foreach (var item in listOfObjects)
            {
                viewModel.Add4Undo(item.Clone());
                item.Top = center - item.Height / 2;
            }
            DrawPreview();
        }

        /// <summary>
        /// Stacks copies in list order below the first, which stays put: first Top 10 and Height 20
        /// with gap 5 put the second at 35, and with its Height 30 the third at 70. Needs at least
        /// one copy.
        /// </summary>
        private void BtnVertical_Click(object sender, RoutedEventArgs e)
        {
            int spaceVert = viewModel.Vertical;
            int newTop = listOfObjects[0].Top + listOfObjects[0].Height + spaceVert;
            // The unmoved first copy is also snapshotted so the group still holds one clone per
            // copy for BtnUndo.
            viewModel.Add4Undo(listOfObjects[0].Clone());
            for (int i = 1; i < listOfObjects.Count; i++)
            {
                viewModel.Add4Undo(listOfObjects[i].Clone());
                listOfObjects[i].Top = newTop;
                newTop = newTop + listOfObjects[i].Height + spaceVert;
            }
            viewModel.Horizontal = 0;
            DrawPreview();
        }

        /// <summary>
        /// Lines copies up left to right after the first: first Left 10 and Width 50 with gap 5 put
        /// the second at 65, and with its Width 40 the third at 110.
        /// </summary>
        private void BtnHorizont_Click(object sender, RoutedEventArgs e)
        {
            int spaceHor = viewModel.Horizontal;
            int newLeft =  listOfObjects[0].Left + listOfObjects[0].Width + spaceHor;
            viewModel.Add4Undo(listOfObjects[0].Clone());
            for (int i = 1; i < listOfObjects.Count; i++)
            {
                viewModel.Add4Undo(listOfObjects[i].Clone());
                listOfObjects[i].Left = newLeft;
                newLeft = newLeft + listOfObjects[i].Width + spaceHor;
            }
            viewModel.Vertical = 0;
            DrawPreview();
        }

        /// <summary>
        /// Shifts every copy by MoveAll in the direction of the clicked button; the source fields
        /// are then reloaded because the selected copy moved too.
        /// </summary>
        private void BtnAllMove_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button is not null)
            {
                foreach (var item in listOfObjects)
                {
                    viewModel.Add4Undo(item.Clone());
                    if (button == BtbAllLeft)
                    {
                        // A copy closer to the edge than the step stays put, so coordinates never
                        // become negative: with step 10, Left 7 stays 7 while Left 15 becomes 5.
                        if (item.Left >= viewModel.MoveAll)
                        {
                            item.Left -= viewModel.MoveAll;
                        }
                    }
                    else if (button == BtbAllRight)
                    {
                        item.Left += viewModel.MoveAll;
                    }
                    else if (button == BtbAllTop)
                    {
                        if (item.Top >= viewModel.MoveAll)
                        {
                            item.Top -= viewModel.MoveAll;
                        }
                    }
                    else if (button == BtbAllButton)
                    {
                        item.Top += viewModel.MoveAll;
                    }
                }
                // While a reference is the source the combo box has no selection, so the source
                // fields keep their values.
                var selected = CmbObjects.SelectedItem as OneValue;
                if (selected is not null)
                {
                    viewModel.Top = selected.Top;
                    viewModel.Left = selected.Left;
                    viewModel.Width = selected.Width;
                    viewModel.Height = selected.Height;
                }
                DrawPreview();
            }
        }

        /// <summary>
        /// Restores the newest group of snapshots onto the copies in list order, relying on every
        /// step pushing exactly one clone per copy; there must be at least listOfObjects.Count
        /// snapshots.
        /// </summary>
        private void BtnUndo_Click(object sender, RoutedEventArgs e)
        {
            // Index of the group's first snapshot: 3 copies and 9 snapshots give 6, so entries 6,
            // 7 and 8 are restored.
            int counter = viewModel.Count4Undu() - listOfObjects.Count;
            foreach (var item in listOfObjects)
            {
                item.Top = viewModel.List4Undu[counter].Top;
                item.Height = viewModel.List4Undu[counter].Height;
                item.Left = viewModel.List4Undu[counter].Left;
                item.Width = viewModel.List4Undu[counter].Width;
                item.Zindex = viewModel.List4Undu[counter].Zindex;
                counter++;
            }
            viewModel.RemoveOneUndo(listOfObjects.Count);
            var selected = CmbObjects.SelectedItem as OneValue;
            if (selected is not null)
            {
                viewModel.Top = selected.Top;
                viewModel.Left = selected.Left;
                viewModel.Width = selected.Width;
                viewModel.Height = selected.Height;
            }
            DrawPreview();
        }

        /// <summary>
        /// Snapshots every copy so the z-index change can be undone like any other step, then
        /// raises only setToTop.
        /// </summary>
        private void BtnToTop_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in listOfObjects)
            {
                viewModel.Add4Undo(item.Clone());
            }
            // Relies on CmbObjects_SelectionChanged having set setToTop when it enabled the
            // button.
            setToTop.Zindex = zindex;
            DrawPreview();
            btnToTop.IsEnabled = false;
        }

        /// <summary>
        /// Adds the references on top of the current drawing without clearing it, so they lie above
        /// the copies until the next full redraw.
        /// </summary>
        private void CbShowAllObjects_Checked(object sender, RoutedEventArgs e)
        {
            PreviewAll(true);
        }

        private void CbShowAllObjects_Unchecked(object sender, RoutedEventArgs e)
        {
            DrawPreview();
        }
        private void CbShowInvisibleObjects_Checked(object sender, RoutedEventArgs e)
        {
            PreviewAll(false);
        }

        private void CbShowInvisibleObjects_Unchecked(object sender, RoutedEventArgs e)
        {
            DrawPreview();
        }

        /// <summary>
        /// Redraws fully so the layout page ends up as the top layer.
        /// </summary>
        private void CbShowLayoutPage_Checked(object sender, RoutedEventArgs e)
        {
            DrawPreview();
        }

        private void CbShowLayoutPage_Unchecked(object sender, RoutedEventArgs e)
        {
            DrawPreview();
        }


        /// <summary>
        /// Plain mutable geometry record for one object, used as working copy, reference and undo
        /// snapshot.
        /// </summary>
        public class OneValue
        {
            private string name;

            public int Left { get => left; set => left = value; }
            public int Width { get => width; set => width = value; }
            public int Height { get => height; set => height = value; }
            public int Top { get => top; set => top = value; }
            public string Uid { get => uid; set => uid = value; }
            public string Name { get => name; set => name = value; }
            public int Zindex { get => zindex; set => zindex = value; }
            public string LongestText { get => longestText; set => longestText = value; }
            public int MinWidth { get => minWidth; set => minWidth = value; }

            private int width;
            private int height;
            private int top;
            private int left;
            private string uid;
            private int zindex;
            private string longestText;
            private int minWidth;

            /// <summary>
            /// Equality is by Uid alone, so a snapshot equals the copy it was taken from; the
            /// argument is cast directly.
            /// </summary>
            public override bool Equals(object? obj)
            {
                return Uid == ((OneValue)obj).Uid;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// Shallow copy of ints and strings, so later edits to the copy do not change a
            /// snapshot.
            /// </summary>
            public object Clone()
            {
                return MemberwiseClone();
            }
        }

        /// <summary>
        /// Binding source for the dialog's inputs and owner of the undo list.
        /// </summary>
        public class ViewModel : INotifyPropertyChanged
        {
            private int vertical;
            private int horizontal;
            private int moveAll;
            private int width;
            private int height;
            private int top;
            private int left;
            private OneValue selectedObject;
            /// <summary>
            /// One flat list in which each step appends a group of listOfObjects.Count snapshots.
            /// </summary>
            List<OneValue> list4Undu;
            private bool numUpDownEnable;


            // INotifyPropertyChanged implementation
            public event PropertyChangedEventHandler? PropertyChanged;
            public bool CanUndo => List4Undu.Count > 0;

            public OneValue SelectedObject
            {
                get => selectedObject;
                set
                {
                    selectedObject = value;
                    NotifyPropertyChanged();
                }
            }

            public int Vertical
            {
                get => vertical;
                set
                {
                    vertical = value; NotifyPropertyChanged();
                }

            }

            public int Horizontal
            {
                get => horizontal;
                set
                {
                    horizontal = value;
                    NotifyPropertyChanged();
                }
            }

            public int MoveAll
            {
                get => moveAll;
                set
                {
                    moveAll = value;
                    NotifyPropertyChanged();
                }
            }

            /// <summary>
            /// Writes through to selectedObject, so a null SelectedObject throws
            /// NullReferenceException here.
            /// </summary>
            public int Left
            {
                get => left;
                set
                {
                    left = value;
                    selectedObject.Left = value;
                    NotifyPropertyChanged();
                }
            }

            public int Width
            {
                get => width;
                set
                {
                    width = value;
                    selectedObject.Width = value;
                    NotifyPropertyChanged();
                }
            }

            /// <summary>
            /// Stores only its own field; the selected copy takes the value only when BtnHeight
            /// applies it to every copy.
            /// </summary>
            public int Height
            {
                get => height; set
                {
                    height = value;
                    NotifyPropertyChanged();
                }
            }

            public int Top
            {
                get => top;
                set
                {
                    top = value;
                    selectedObject.Top = value;
                    NotifyPropertyChanged();
                }
            }

            public List<OneValue> List4Undu { get => list4Undu; }
            /// <summary>
            /// Raises PropertyChanged only when the value actually changes.
            /// </summary>
            public bool NumUpDownEnable
            {
                get => numUpDownEnable; set
                {
                    if (numUpDownEnable != value)
                    {
                        numUpDownEnable = value;
                        NotifyPropertyChanged();
                    }
                }
            }

            /// <summary>
            /// Gaps and move step start at 1.
            /// </summary>
            public ViewModel()
            {
                list4Undu = new List<OneValue>();
                NumUpDownEnable = true;
                Vertical = Horizontal = MoveAll = 1;
            }

            public int Count4Undu()
            {
                return List4Undu.Count;
            }

            /// <summary>
            /// The as-cast turns anything other than a OneValue into a null entry; callers pass
            /// Clone results.
            /// </summary>
            public void Add4Undo(Object next)
            {
                List4Undu.Add(next as OneValue);
                NotifyPropertyChanged("CanUndo");
            }

            /// <summary>
            /// Drops the newest group by removing at the same index repeatedly: 9 entries and count
            /// 3 give 6, and three removals there delete entries 6, 7 and 8.
            /// </summary>
            public void RemoveOneUndo(int count)
            {
                int order = list4Undu.Count - count;
                for (int i = 0; i < count; i++)
                {
                    list4Undu.RemoveAt(order);
                }
                NotifyPropertyChanged("CanUndo");
            }

            /// <summary>
            /// CallerMemberName fills in the calling property's name when none is passed.
            /// </summary>
            private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }


    }
}
