/*
 * Shows a list of document comments as a master tree with a detail pane, made of a title box and a
 * rich edit box, and lets the user add, edit and delete them. The control works on a clone of the
 * caller's list, exposed as DocumentComments. Init rebuilds the tree from that list and stores
 * each comment in its item's Tag, so tree position and list index stay in step. Add and Edit enter
 * an edit mode that disables the tree and the close button until Submit or Cancel;
 * isAddButtonClicked tells those two handlers that index 0 holds a new entry. When the control
 * sits in a Popup, Escape and the close button shut it, and a thumb drag moves or resizes it.
 */
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using SolriNia.WPF.Document;
using Microsoft.Win32.SafeHandles;
using Syncfusion.Windows.Controls.Navigation;
using Key = System.Windows.Input.Key;

namespace SolriNia.WPF.Document
{
    public partial class DocumentCommentsMasterDetailControl : UserControl, IDisposable
    {
        /// <summary>
        /// Owned by the control and released in Dispose together with the tree.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// True from Add until Submit or Cancel; while it is set, list index 0 is the comment being
        /// created rather than an existing one.
        /// </summary>
        private bool isAddButtonClicked;
        private SfTreeNavigatorItem PreviousItem;
        private string textRange;
        /// <summary>
        /// Lets Dispose do its work once; later calls return early.
        /// </summary>
        private bool rtDisposed;

        public DocumentCommentsMasterDetailControl()
        {
            // Starts in view mode: inputs are disabled, submit, cancel and the delete confirmation
            // are hidden, and edit and delete stay collapsed until something is selected. Escape
            // is handled on both the tree and the control, so it closes the popup wherever focus
            // is.
            InitializeComponent();

            CtlRichEditBox.BorderThickness = new Thickness(0);
            TitleHeader.Visibility = Visibility.Visible;
            CommmentHeader.Visibility = Visibility.Visible;
            TbxTitle.Visibility = Visibility.Visible;
            
            BtnDelete.Visibility = Visibility.Collapsed;
            BtnEdit.Visibility = Visibility.Collapsed;

            CtlMaster.KeyUp += DocumentCommentsMasterDetailControlKeyUp;
            this.KeyUp += DocumentCommentsMasterDetailControlKeyUp;

            SwitchTextBoxes(false);
            DisplaySubmitAndCancelButtons(false);
            ShowDeleteButtons(false);

            Localize();
        }

        public DocumentCommentsMasterDetailControl(List<DocumentComment> pmDocumentComments, string pmTitle,
            bool pmReadOnly) : this()
        {
            // Read-only mode only hides the command bar; the list is still cloned and shown.
            if (pmReadOnly)
            {
                CommandBar.Visibility = Visibility.Collapsed;
            }
            // Cloning keeps unfinished edits off the caller's list; the caller reads the result
            // back through DocumentComments.
            DocumentComments = DocumentComment.Clone(pmDocumentComments);

            if (CtlMaster != null)
            {
                TblDocName.Text = "Comment".GetLocalized();
                Init();
            }
        }

        public List<DocumentComment> DocumentComments { get; }

        private void BtnAddOnClick(object sender, RoutedEventArgs e)
        {
            isAddButtonClicked = true;
            TbxTitle.Text = string.Empty;
            CtlRichEditBox.Text = string.Empty;
            SwitchTextBoxes(true);
            // The empty entry is inserted here only when the tree already has items; for an empty
            // tree BtnSubmitClick inserts it instead.
            if (CtlMaster.Items?.Count > 0)
            {
                // Using index 0 to add the new comment at top of the list
                DocumentComments.Insert(0, new DocumentComment("", ""));
            }
            BtnAdd.Visibility = Visibility.Hidden;
            BtnDelete.Visibility = Visibility.Hidden;
            BtnEdit.Visibility = Visibility.Hidden;
            BtnClose.IsEnabled = false;
            DisplaySubmitAndCancelButtons(true);
            // The tree and close button stay disabled until Submit or Cancel, so the selection
            // can't move away from the entry being written.
            CtlMaster.IsEnabled = false;
            SwitchButtonState(BtnClose, false);
        }

        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            // Cancel after Add drops the entry at index 0. Cancel after Edit restores the detail
            // pane from the selected item's stored comment and header, which needs a selection.
            if (isAddButtonClicked)
            {
                if (DocumentComments.Count > 0)
                {
                    DocumentComments.RemoveAt(0);
                    isAddButtonClicked = false;
                    TbxTitle.Text = string.Empty;
                    CtlRichEditBox.Text = string.Empty;
                }
            }
            else
            {
                SfTreeNavigatorItem selectedItem = (SfTreeNavigatorItem)CtlMaster.SelectedItem;
                DocumentComment documentComment = (DocumentComment)selectedItem.Tag;
                CtlRichEditBox.Text = documentComment.Comment;
                TbxTitle.Text = (string)selectedItem.Header;
            }
            CtlMaster.IsEnabled = true;
            DisplaySubmitAndCancelButtons(false);
            BtnAdd.Visibility = Visibility.Visible;
            if (CtlMaster.Items?.Count > 0)
            {
                BtnEdit.Visibility = Visibility.Visible;
                BtnDelete.Visibility = Visibility.Visible;
            }

            SwitchButtonState(BtnClose, true);
            SwitchTextBoxes(false);
        }

        private void BtnCancelDeleteClick(object sender, RoutedEventArgs e)
        {
            ShowDeleteButtons(false);
        }

        private void BtnCloseButtonClick(object pmSender, RoutedEventArgs pmE)
        {
            if (Parent is Popup popup) popup.IsOpen = false;
        }

        private void BtnConfirmDeleteClick(object sender, RoutedEventArgs e)
        {
            // Removal is by reference to the comment in the selected item's Tag, so another
            // comment with equal text stays in place.
            if (DocumentComments.Count > 0)
            {
                var item = CtlMaster.SelectedItem as SfTreeNavigatorItem;
                if (item != null)
                {
                    var comment = item.Tag as DocumentComment;
                    if (comment != null)
                    {
                        DocumentComments.Remove(comment);
                    }
                }
                ClearTextBoxes();
                // Init rebuilds the tree from the shorter list; then the first item is selected,
                // or edit and delete are hidden when nothing is left.
                Init();
            }
            ShowDeleteButtons(false);

            if (CtlMaster.Items.Count > 0)
            {
                CtlMaster.Select(CtlMaster.Items[0]);
            }
            else
            {
                BtnDelete.Visibility = Visibility.Collapsed;
                BtnEdit.Visibility = Visibility.Collapsed;
            }
        }

        private void BtnDeleteOnClick(object sender, RoutedEventArgs e)
        {
            // Delete takes two steps: this only swaps the submit and cancel pair for the confirm
            // and cancel-delete pair, and BtnConfirmDeleteClick does the removal.
            SubmitButton.Visibility = Visibility.Collapsed;
            CancelButton.Visibility = Visibility.Collapsed;
            ShowDeleteButtons(true);
        }

        private void BtnEditClick(object sender, RoutedEventArgs e)
        {
            BtnAdd.Visibility = Visibility.Hidden;
            BtnEdit.Visibility = Visibility.Hidden;
            BtnDelete.Visibility = Visibility.Hidden;
            CtlMaster.IsEnabled = false;
            SwitchTextBoxes(true);
            DisplaySubmitAndCancelButtons(true);
            SwitchButtonState(BtnClose, false);
        }

        private void BtnSubmitClick(object sender, RoutedEventArgs e)
        {
            string commentValue = CtlRichEditBox.Text;
            // Only the title gets a default; the comment text is kept as typed, even when empty.
            string titleValue = string.IsNullOrWhiteSpace(TbxTitle.Text) ? "No Title" : TbxTitle.Text;
            // Init adds tree items in list order, so the selected tree index is also the list
            // index to replace. For example, editing the second of three comments gives index 1
            // and replaces DocumentComments[1].
            int index = GetTreeIndex();
            if (index != -1 && !isAddButtonClicked)
            {
                DocumentComments[index] = new DocumentComment(titleValue, commentValue);
            }
            else
            {
                // Check for new comment entry first when adding a comment
                if (isAddButtonClicked)
                {
                    // Adding to an empty list got no entry from BtnAddOnClick, so one is inserted
                    // here before index 0 is overwritten.
                    if (CtlMaster.Items?.Count == 0)
                    {
                        DocumentComments.Insert(0, new DocumentComment("", ""));
                    }
                    DocumentComments[0] = new DocumentComment(titleValue, commentValue);
                    isAddButtonClicked = false;
                }
                else
                {
                    // With no add in progress and nothing selected, the first comment is
                    // overwritten.
                    DocumentComments[0] = new DocumentComment(titleValue, commentValue);
                }
            }
            // The rebuilt tree shows the new title. Edit and delete stay collapsed until a
            // selection change shows them again.
            Init(index);
            CtlMaster.IsEnabled = true;
            BtnAdd.Visibility = Visibility.Visible;
            BtnDelete.Visibility = Visibility.Collapsed;
            BtnEdit.Visibility = Visibility.Collapsed;
            SwitchTextBoxes(false);
            DisplaySubmitAndCancelButtons(false);
            SwitchButtonState(BtnClose, true);
        }

        private void ClearTextBoxes()
        {
            TbxTitle.Text = string.Empty;
            CtlRichEditBox.Text = string.Empty;
        }

        private void DisplaySubmitAndCancelButtons(bool value)
        {
            if (value)
            {
                SubmitButton.Visibility = Visibility.Visible;
                CancelButton.Visibility = Visibility.Visible;
            }
            else
            {
                SubmitButton.Visibility = Visibility.Hidden;
                CancelButton.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Attached to both the tree and the control in the constructor; only Escape does anything,
        /// and it closes the popup.
        /// </summary>
        private void DocumentCommentsMasterDetailControlKeyUp(object pmSender, KeyEventArgs pmE)
        {
            if (pmE.Key == Key.Escape)
            {
                BtnCloseButtonClick(pmSender, pmE);
            }
        }

        /// <summary>
        /// Scans every item and keeps the last selected index, or -1 when none is selected; items
        /// that aren't tree navigator items are skipped.
        /// </summary>
        private int GetTreeIndex()
        {
            int result = -1;
            for (int i = 0; i < CtlMaster.Items.Count; i++)
            {
                var item = CtlMaster.Items[i] as SfTreeNavigatorItem;
                if (item != null && item.IsSelected)
                {
                    result = i;
                }
            }
            return result;
        }

        private void Init(int index = -1)
        {
            // Clears and refills the tree from DocumentComments with one item per comment: its
            // title is the header and the comment itself is the Tag, which the delete, cancel and
            // selection handlers read back.
            CtlMaster.Items?.Clear();
            foreach (DocumentComment comment in DocumentComments)
            {
                var tempItem = CtlMaster.Items;
                if (tempItem is null)
                {
                    continue;
                }

                var treeViewItem = new SfTreeNavigatorItem { Tag = comment };
                treeViewItem.Header = comment.Title;
                treeViewItem.Margin = new Thickness(5, 10, 5, 0);
                tempItem.Add(treeViewItem);
            }

            // With no items, edit and delete are collapsed; the selection handler shows them once
            // something is selected.
            if (!(CtlMaster.Items?.Count > 0))
            {
                BtnDelete.Visibility = Visibility.Collapsed;
                BtnEdit.Visibility = Visibility.Collapsed;
            }
        }

        private void Localize()
        {
            TitleHeader.Text = "Title".GetLocalized();
            CommmentHeader.Text = "Comment".GetLocalized();
            // Both cancel buttons share one localized string.
            CancelButton.Content = CancelDeleteButton.Content = "cancel".GetLocalized();
            ConfirmDeleteButton.Content = "Delete".GetLocalized();
            SubmitButton.Content = "Submit".GetLocalized();
        }

        private void MasterOnSelectionChanged(object pmSender, SelectionChangedEventArgs pmE)
        {
            SfTreeNavigatorItem currentItem = CtlMaster.SelectedItem as SfTreeNavigatorItem;
            if (currentItem != null)
            {
                PreviousItem = currentItem;
                DocumentComment documentComment = (DocumentComment)currentItem.Tag;
                textRange = documentComment.Comment;
            }

            // The detail pane loads only when exactly one new item is selected; the rich edit
            // box's Tag records which tree item it shows.
            if (pmE.AddedItems.Count == 1)
            {
                var selectedItem = pmE.AddedItems[0] as SfTreeNavigatorItem;
                if (selectedItem != null)
                {
                    var selectedComment = selectedItem.Tag as DocumentComment;
                    if (selectedComment != null)
                    {
                        CtlRichEditBox.Tag = selectedItem;
                        TbxTitle.Text = selectedComment.Title;
                        // An empty comment clears the box.
                        CtlRichEditBox.Text = selectedComment.Comment ?? string.Empty;
                    }
                }
            }
            
            // Forces a selection when the tree has items. Select may raise this handler again.
            if (CtlMaster.Items.Count == 0)
            {
                return;
            }
            int result = GetTreeIndex();
            if(result == -1)
            {
                CtlMaster.Select(CtlMaster.Items[0]);
            }
            else
            {
                CtlMaster.Select(CtlMaster.Items[result]);
            }
            // Reached only when the tree has items, so edit and delete are shown.
            BtnDelete.Visibility = Visibility.Visible;
            BtnEdit.Visibility = Visibility.Visible;
        }

        private void ShowDeleteButtons(bool show)
        {
            if (show)
            {
                ConfirmDeleteButton.Visibility = Visibility.Visible;
                CancelDeleteButton.Visibility = Visibility.Visible;
            }
            else
            {
                ConfirmDeleteButton.Visibility = Visibility.Collapsed;
                CancelDeleteButton.Visibility = Visibility.Collapsed;
            }
        }

        private void SwitchButtonState(Button button, bool value)
        {
            button.IsEnabled = value;
            if (value)
            {
                button.Opacity = 1.0;
            }
            else
            {
                // A disabled button is also drawn at half opacity.
                button.Opacity = .5f;
            }
        }

        private void SwitchTextBoxes(bool value)
        {
            TbxTitle.IsEnabled = value;
            CtlRichEditBox.IsEnabled = value;
        }

        private void ThumbOnDragDelta(object pmSender, DragDeltaEventArgs pmE)
        {
            // With Control held and a Popup parent, a drag moves the popup by the drag delta
            // instead of resizing the control.
            if (UiHelper.ControlKeyDown)
            {
                if (Parent is Popup popup)
                {
                    popup.HorizontalOffset += pmE.HorizontalChange;
                    popup.VerticalOffset += pmE.VerticalChange;
                    return;
                }
            }

            // A resize applies only if both new sizes stay above 100, and then both change
            // together. For example, width 120 and height 300 with a delta of -30 and +10 would
            // give width 90, so neither size changes.
            if (Width + pmE.HorizontalChange > 100 && Height + pmE.VerticalChange > 100)
            {
                Width += pmE.HorizontalChange;
                Height += pmE.VerticalChange;
            }
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            // ReSharper disable once GCSuppressFinalizeForTypeWithoutDestructor
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // Called with true from Dispose, it releases the handle and disposes the tree; the
            // flag is set afterwards, so a second call does nothing.
            if (rtDisposed) return;
            if (pmDisposing)
            {
                rtHandle.Dispose();
                CtlMaster?.Dispose();
            }
            rtDisposed = true;
        }

        #endregion
    }
}
