/*
 * Hosts the dashboard designer's drawing surface and turns mouse input into selection, moving and
 * resizing of page objects. A plain click either hit-tests the page objects or, with Ctrl held,
 * draws a rubber-band border whose covered objects are selected through the shared
 * SelectionManager. Each object element gets adorner thumbs whose Tag holds the sides they
 * control. Their drag events all feed HandleThumbDragDelta, which applies one rounded delta to
 * every selected object. DragStarted, DragDelta and DragCompleted share the unifySize,
 * dragInProgress and ObjectsAreChanged flags. These decide when sizes are unified, when click
 * handlers stay idle and when a history entry is written.
 */
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using GalmeVo.WPF.Views.DashboardDesigner.Other;
using GalmeVo.WPF.Wiring;
using VelnoNia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using BelveRio.Infrastructure;
using VelnoNia.PresInterfaces;
using Unity;
using Rectangle = System.Drawing.Rectangle;

namespace GalmeVo.WPF.Views.DashboardDesigner
{
	/// <summary>
	/// Interaction logic for DashboardDesignerWorkarea.xaml
	/// </summary>
	public partial class DashboardDesignerWorkarea : UserControl
	{
		/// <summary>
		/// Objects shown on the work area; the rubber-band selection tests their bounds when the
		/// mouse is released.
		/// </summary>
		public static readonly DependencyProperty PageObjectsViewModelsProperty = DependencyProperty.Register(
			"PageObjectsViewModels", typeof(ICollection<StarObjectViewModelWrapper>),
			typeof(DashboardDesignerWorkarea), new PropertyMetadata(default(ICollection<StarObjectViewModelWrapper>)));

		/// <summary>
		/// Selection state shared with the rest of the designer; every select, unselect and drag
		/// goes through it.
		/// </summary>
		public static readonly DependencyProperty SelectionManagerProperty = DependencyProperty.Register(
			"SelectionManager", typeof(DashboardDesignerSelectionManager),
			typeof(DashboardDesignerWorkarea), new PropertyMetadata(default(DashboardDesignerSelectionManager)));

		/// <summary>
		/// Switches the designer to the layout page; when it is null, a layout object cannot be
		/// selected from a normal page.
		/// </summary>
		public static readonly DependencyProperty GoToLayoutPageActionProperty = DependencyProperty.Register(
			"GoToLayoutPageAction", typeof(Action), typeof(DashboardDesignerWorkarea),
			new PropertyMetadata(default(Action)));

		/// <summary>
		/// When false, layout objects are left out of rubber-band selection and need a confirmation
		/// before they are selected.
		/// </summary>
		public static readonly DependencyProperty IsLayoutPageActiveProperty = DependencyProperty.Register(
			"IsLayoutPageActive", typeof(bool), typeof(DashboardDesignerWorkarea), new PropertyMetadata(false));

		/// <summary>
		/// The page being edited; zoom rescaling is skipped while it is null.
		/// </summary>
		public static readonly DependencyProperty ActPageProperty =
			DependencyProperty.Register("ActPage", typeof(IStarPage), typeof(DashboardDesignerWorkarea),
				new PropertyMetadata(default(IStarPage)));

		private readonly IDispatcherHelper _dispatcher;

		private readonly IDialogService _dialogService;

		private readonly IUnityContainer _container;

		/// <summary>
		/// Set by any drag step that changed objects and cleared on DragStarted, so DragCompleted
		/// writes history only for drags that did something.
		/// </summary>
		private bool ObjectsAreChanged;

		/// <summary>
		/// Resizing stops before an object's height would drop to this value or below, so the
		/// smallest reachable height is 6.
		/// </summary>
		private const int minimumObjectHeight = 5;

		private const int minimumObjectWidth = 5;

		/// <summary>
		/// Single bits so that corner thumbs can store two sides in one Tag, such as Top | Right.
		/// </summary>
		[Flags]
		private enum ResizeSide
		{
			Left = 1,
			Top = 2,
			Right = 4,
			Bottom = 8
		}

		/// <summary>
		/// Null whenever the DataContext is some other type, so the members that use it without a
		/// null check depend on the menu view model being bound.
		/// </summary>
		private DashboardDesignerMenuViewModel dashboardDesignerMenuViewModel =>
			DataContext as DashboardDesignerMenuViewModel;

		public ICollection<StarObjectViewModelWrapper> PageObjectsViewModels
		{
			get => (ICollection<StarObjectViewModelWrapper>)GetValue(PageObjectsViewModelsProperty);
			set => SetValue(PageObjectsViewModelsProperty, value);
		}

		public DashboardDesignerSelectionManager SelectionManager
		{
			get => (DashboardDesignerSelectionManager)GetValue(SelectionManagerProperty);
			set => this.SetValue(SelectionManagerProperty, value);
		}

		public Action GoToLayoutPageAction
		{
			get => (Action)GetValue(GoToLayoutPageActionProperty);
			set => this.SetValue(GoToLayoutPageActionProperty, value);
		}

		public bool IsLayoutPageActive
		{
			get => (bool)GetValue(IsLayoutPageActiveProperty);
			set => this.SetValue(IsLayoutPageActiveProperty, value);
		}

		public IStarPage ActPage
		{
			get => (IStarPage)GetValue(ActPageProperty);
			set => this.SetValue(ActPageProperty, value);
		}

		public DashboardDesignerWorkarea()
		{
			InitializeComponent();
			// The services come from the application-wide container because a XAML-created control
			// has no constructor injection.
			_dispatcher = WpfContainerManager.Container.Resolve<IDispatcherHelper>();
			_container = WpfContainerManager.Container;
			_dialogService = _container.Resolve<IDialogService>();
			// Rescaling also runs whenever visibility changes, so the page is reset to scale 1
			// each time the work area is shown again.
			IsVisibleChanged += DashboardDesignerWorkarea_IsVisibleChanged;
		}

		private void DashboardDesignerWorkarea_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			SetZoomScaleTransform();
		}

		private void Canvas_Loaded(object sender, RoutedEventArgs e)
		{
			SetZoomScaleTransform();
		}

		/// <summary>
		/// Called on canvas load and on visibility change; it acts only when the items canvas
		/// exists in the visual tree and a page is set.
		/// </summary>
		private void SetZoomScaleTransform()
		{
			var canvas = workareaItemsControl.FindVisualChildOfType<Canvas>();

			if ((canvas != null) && (ActPage != null))
			{
				if (ActPage == null)
				{
					return;
				}
				// Only layout page mode resets the main page to a scale of 1; other modes keep
				// their current scale.
				if (dashboardDesignerMenuViewModel.DashboardDesignerMode == EDesignerMode.LayoutPage)
				{
					dashboardDesignerMenuViewModel.StarMainPage.Rescale(1);
				}
				
			}
		}

		#region Selecting by border drag

		/// <summary>
		/// True from a Ctrl+click on the canvas until the mouse is released; the object click
		/// handlers ignore input while it is set.
		/// </summary>
		private bool dragBorderSelectionInProgress = false;
		private Point dragBorderStartPoint;
		
		/// <summary>
		/// The selection is cleared first, so a Ctrl rubber-band always starts a fresh selection
		/// and never adds to the old one.
		/// </summary>
		private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Clear current selection
			this.SelectionManager?.ClearSelection();
			// Either Ctrl key starts a rubber-band: the border is placed at the click point with
			// zero size and grows in Canvas_MouseMove.
			if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
			{
				var point = e.GetPosition(this.dragSelectionCanvas);
				this.dragBorderSelectionInProgress = true;
				this.dragBorderStartPoint = new Point(point.X, point.Y);
				Canvas.SetLeft(this.dragSelectionBorder, point.X);
				Canvas.SetTop(this.dragSelectionBorder, point.Y);
				this.dragSelectionBorder.Width = 0;
				this.dragSelectionBorder.Height = 0;
				this.dragSelectionBorder.Visibility = Visibility.Visible;
			}
			else
			{
				// Without Ctrl the click is hit-tested against the objects of the active page, and
				// the first hit is pushed into the objects tab combobox.
				bool foundObject = false;
				var point = e.GetPosition(this.dragSelectionCanvas);
				foreach (var page in dashboardDesignerMenuViewModel.StarMainPage.ActPage.PresPage.PageObjects)
				{
					if (page.Visible)
					{
						continue;
					}

					// A 1x1 rectangle at the rounded click point, so a click exactly on an
					// object's edge still intersects it.
					var source = new Rectangle(Convert.ToInt32(point.X), Convert.ToInt32(point.Y), 1, 1);
					var object4Rect = new Rectangle(page.Left, page.Top, page.Width, page.Height);
					if (source.IntersectsWith(object4Rect))
					{
						dashboardDesignerMenuViewModel.ObjectsTabViewModel.Object4Combobox = page;
						foundObject = true;
						break;
					}
				}

				// Layout page objects are checked only when no object of the active page was hit,
				// so the active page's objects take precedence.
				if (!foundObject)
				{
					var point2 = e.GetPosition(this.dragSelectionCanvas);
					foreach (var page in dashboardDesignerMenuViewModel.StarMainPage.LayoutPage.PresPage.PageObjects)
					{
						if (page.Visible)
						{
							continue;
						}
						var source = new Rectangle(Convert.ToInt32(point2.X), Convert.ToInt32(point2.Y), 1, 1);
						var object4Rect = new Rectangle(page.Left, page.Top, page.Width, page.Height);
						if (source.IntersectsWith(object4Rect))
						{
							dashboardDesignerMenuViewModel.ObjectsTabViewModel.Object4Combobox = page;
							break;

						}
					}
				}
			}
		}

		private void Canvas_MouseMove(object sender, MouseEventArgs e)
		{
			if (this.dragBorderSelectionInProgress)
			{
				var newPoint = e.GetPosition(this.dragSelectionCanvas);
				var left = Canvas.GetLeft(this.dragSelectionBorder);
				var top = Canvas.GetTop(this.dragSelectionBorder);
				// Each axis is handled on its own: the vertical call moves Top and Height, the
				// horizontal call moves Left and Width.
				this.SetSelectionSize(this.dragBorderStartPoint.Y, newPoint.Y, top, this.dragSelectionBorder.Height, x => Canvas.SetTop(this.dragSelectionBorder, x), x => this.dragSelectionBorder.Height = x);
				this.SetSelectionSize(this.dragBorderStartPoint.X, newPoint.X, left, this.dragSelectionBorder.Width, x => Canvas.SetLeft(this.dragSelectionBorder, x), x => this.dragSelectionBorder.Width = x);
			}
		}

		/// <summary>
		/// Keeps the border between the drag start and the mouse on one axis, because a WPF border
		/// cannot have a negative size. It flips to start at the mouse when the mouse is before the
		/// drag start. lastPosition and selectionSize are the border's current start and size.
		/// </summary>
		private void SetSelectionSize(double dragStartPosition, double newPosition, double lastPosition, double selectionSize, Action<double> setSelectionStart, Action<double> setSelectionSize)
		{
			// Example: start 100, border at 100 with size 0; moving to 80 gives start 80 and size
			// 0+20=20; moving back to 90 gives start 90 and size 20-10=10.
			if (newPosition < dragStartPosition)
			{
				setSelectionStart(newPosition);
				if (newPosition < lastPosition)
				{
					setSelectionSize(selectionSize + Math.Abs(newPosition - lastPosition));
				}
				else
				{
					var newSize = selectionSize - Math.Abs(newPosition - lastPosition);
					// Clamped because moving back past the previous start could otherwise yield a
					// negative size.
					if (newSize < 0)
					{
						newSize = 0;
					}
					setSelectionSize(newSize);
				}
			}
			else
			{
				// At or after the drag start the size works out to newPosition -
				// dragStartPosition, e.g. start 100 and mouse 130 give size 30.
				setSelectionStart(dragStartPosition);
				setSelectionSize(selectionSize + newPosition - (dragStartPosition + selectionSize));
			}
		}

		private void Canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (this.dragBorderSelectionInProgress)
			{
				this.dragBorderSelectionInProgress = false;
				this.dragSelectionBorder.Visibility = Visibility.Hidden;
				this.dragBorderStartPoint = new Point();

				// The border's double coordinates are cast to int, so fractions are cut off before
				// the intersection test.
				var rectangle = new Rectangle((int)Canvas.GetLeft(this.dragSelectionBorder),
					(int)Canvas.GetTop(this.dragSelectionBorder), (int)this.dragSelectionBorder.Width,
					(int)this.dragSelectionBorder.Height);
				var selectedItems = new List<StarObjectViewModelWrapper>();
				// On a normal page, layout objects are excluded so the rubber-band cannot pick
				// them.
				var items = IsLayoutPageActive
					? this.PageObjectsViewModels
					: this.PageObjectsViewModels.Where(x => !x.IsLayoutObject);
				foreach (var item in items)
				{
					var itemRectangle = new Rectangle(item.Left, item.Top, item.Width, item.Height);
					if (rectangle.IntersectsWith(itemRectangle))
					{
						selectedItems.Add(item);
					}
				}

				// Every object that overlaps the band at all is selected, not only the ones fully
				// inside it.
				this.SelectionManager.Select(selectedItems.ToArray());
			}
		}

		#endregion

		#region Selecting an object

		private void SelectableObject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// The mouse-up that ends a thumb drag or a rubber-band also reaches this handler, so
			// it is ignored to keep the selection as it is.
			if (this.dragInProgress || this.dragBorderSelectionInProgress)
			{
				return;
			}

			var senderAsElement = (FrameworkElement)sender;
			if (senderAsElement.DataContext is StarObjectViewModelWrapper starObjectViewModel)
			{
				// Only the left Ctrl key toggles the clicked object in or out of the selection
				// here; the plain click replaces the whole selection.
				if (Keyboard.IsKeyDown(Key.LeftCtrl))
				{
					if (starObjectViewModel.IsSelected)
					{
						this.SelectionManager?.Unselect(starObjectViewModel);
					}
					else
					{
						this.SelectObject(starObjectViewModel,
							() => this.SelectionManager?.Select(new[] { starObjectViewModel.StarObject }));
					}
				}
				else
				{
					this.SelectObject(starObjectViewModel,
						() => this.SelectionManager?.ChangeSelectionTo(new[] { starObjectViewModel.StarObject }));
				}
			}
		}
		
		/// <summary>
		/// A double click selects the object and opens its editor.
		/// </summary>
		private void SelectableObject_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (((FrameworkElement)sender).DataContext is StarObjectViewModelWrapper starObjectViewModel)
			{
				this.dashboardDesignerMenuViewModel?.SelectAndEditObjectCommand.Execute(starObjectViewModel);
			}
		}

		/// <summary>
		/// Right-click keeps an existing multi-selection when the clicked object is already part of
		/// it, so a context action applies to all selected objects.
		/// </summary>
		private void SelectableObject_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (this.dragInProgress || this.dragBorderSelectionInProgress)
			{
				return;
			}

			var objViewModel = (StarObjectViewModelWrapper)((FrameworkElement)sender).DataContext;
			// Layout objects do nothing on right-click while a normal page is active; there is no
			// confirmation prompt as with the left click.
			if (objViewModel.IsLayoutObject && !this.IsLayoutPageActive)
			{
				return;
			}

			if (!objViewModel.IsSelected)
			{
				this.SelectionManager.ChangeSelectionTo(objViewModel);
			}
		}
		
		/// <summary>
		/// Runs the selection at once unless the object belongs to the layout page and that page is
		/// not active; then the user is asked first.
		/// </summary>
		private void SelectObject(StarObjectViewModelWrapper starObjectViewModel, Action selectAction)
		{

			if (starObjectViewModel.IsLayoutObject && !this.IsLayoutPageActive)
			{
				this.SelectLayoutObject(starObjectViewModel.StarObject.PresObj.Name, selectAction);
			}
			else
			{
				selectAction();
			}
        }
        /// <summary>
        /// When the dialog result is OK, it switches to the layout page and then runs the
        /// selection. Any other result drops the selection.
        /// </summary>
        private void SelectLayoutObject(string objectName, Action selectionAction)
        {
            // With no page-switch action there is nothing to do, so the click selects nothing.
            if (this.GoToLayoutPageAction == null)
            {
                return;
            }
            // The prompt text is a localized format string filled with the object's name.
            this._dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = string.Format(ResourceExtensions.GetLocalized("LayoutObjectPageSelected"), objectName),
                DialogType = DialogType.OKCancel,
                CanMaximize = false,
                CanResize = false,
                DialogIcon = DialogIcon.Question
            }).ContinueWith(dialogResult =>
            {
                if (dialogResult.Result != DialogResult.OK)
                    return;
                // The continuation is not bound to the UI thread, so the page switch and selection
                // are sent through the dispatcher. The switch comes first so the selection applies
                // to the layout page.
                this._dispatcher.Run(() =>
                {
                    this.GoToLayoutPageAction();
                    selectionAction();
                });
            });
        }

		#endregion

		#region Dragging and resizing

		/// <summary>
		/// True once a thumb drag has moved something; the click handlers check it so the mouse-up
		/// after a drag does not change the selection.
		/// </summary>
		private bool dragInProgress;
		/// <summary>
		/// Armed by DragStarted and cleared by the first resize delta, so sizes are unified once at
		/// the start of a resize drag, not on every step.
		/// </summary>
		private bool unifySize;

		/// <summary>
		/// Moves every selected object by the drag delta. It passes no sides, so no size
		/// unification happens. Pages that use grid info swallow the event and do not move.
		/// </summary>
		private void DragMove(object sender, DragDeltaEventArgs e)
		{
			if (this.dashboardDesignerMenuViewModel.StarMainPage.ActPage.PresPage.UseGridInfo)
			{
				e.Handled = true;
				return;
			}
			this.HandleThumbDragDelta(sender, e, null, (presObj, xDelta, yDelta) =>
			{
				presObj.Left += xDelta;
				presObj.Top += yDelta;
			});
			e.Handled = true;
		}

		/// <summary>
		/// Puts a Thumb in the element's adorner layer with the same DataContext. Its DragDelta
		/// goes to HandleResizeDrag and the handlers are removed again on unload.
		/// </summary>
		private Thumb CreateAdornerThumb(object sender)
		{
			var element = sender as FrameworkElement;
			var thumb = new Thumb
			{
				DataContext = element.DataContext,
				Style = TryFindResource("draggingThumb") as Style
			};
			thumb.DragDelta += this.HandleResizeDrag;
			thumb.Unloaded += this.ThumbCleanUp;
			var adornerLayer = AdornerLayer.GetAdornerLayer(element);
			var adorner = new ThumbAdorner(element, thumb);
			// Hit testing and visibility of the adorner are both bound to IsSelected, so resize
			// handles appear and react only on selected objects.
			var multiBinding = new Binding("IsSelected") {Source = element.DataContext };
			BindingOperations.SetBinding(adorner, IsHitTestVisibleProperty, multiBinding);
			multiBinding = new Binding("IsSelected") {Source = element.DataContext, Converter = new BooleanToVisibilityConverter() };
			BindingOperations.SetBinding(adorner, VisibilityProperty, multiBinding);

			adornerLayer.Add(adorner);

			return thumb;
		}

		/// <summary>
		/// Removes the handlers added in CreateAdornerThumb so an unloaded thumb no longer reaches
		/// this control.
		/// </summary>
		private void ThumbCleanUp(object sender, RoutedEventArgs e)
		{
			var thumb = (Thumb)sender;
			thumb.DragDelta -= this.HandleResizeDrag;
			thumb.Unloaded -= this.ThumbCleanUp;
		}

		/// <summary>
		/// The AttachResize handlers each create one thumb and mark in its Tag the sides it moves;
		/// HandleResizeDrag reads that Tag back.
		/// </summary>
		private void AttachResizeTop(object sender, RoutedEventArgs e)
		{
			var thumb = (FrameworkElement)this.CreateAdornerThumb(sender);
			thumb.Cursor = Cursors.SizeNS;
			thumb.Tag = ResizeSide.Top;
		}

		private void AttachResizeBottom(object sender, RoutedEventArgs e)
		{
			var thumb = (FrameworkElement)this.CreateAdornerThumb(sender);
			thumb.Cursor = Cursors.SizeNS;
			thumb.Tag = ResizeSide.Bottom;
		}

		private void AttachResizeLeft(object sender, RoutedEventArgs e)
		{
			var thumb = (FrameworkElement)this.CreateAdornerThumb(sender);
			thumb.Cursor = Cursors.SizeWE;
			thumb.Tag = ResizeSide.Left;
		}

		private void AttachResizeRight(object sender, RoutedEventArgs e)
		{
			var thumb = (FrameworkElement)this.CreateAdornerThumb(sender);
			thumb.Cursor = Cursors.SizeWE;
			thumb.Tag = ResizeSide.Right;
		}

		private void AttachResizeTopRight(object sender, RoutedEventArgs e)
		{
			var thumb = (FrameworkElement)this.CreateAdornerThumb(sender);
			thumb.Cursor = Cursors.SizeNESW;
			thumb.Tag = ResizeSide.Top | ResizeSide.Right;
		}

		private void AttachResizeTopLeft(object sender, RoutedEventArgs e)
		{
			var thumb = (FrameworkElement)this.CreateAdornerThumb(sender);
			thumb.Cursor = Cursors.SizeNWSE;
			thumb.Tag = ResizeSide.Left | ResizeSide.Top;
		}

		private void AttachResizeBottomRight(object sender, RoutedEventArgs e)
		{
			var thumb = (FrameworkElement)this.CreateAdornerThumb(sender);
			thumb.Cursor = Cursors.SizeNWSE;
			thumb.Tag = ResizeSide.Right | ResizeSide.Bottom;
		}

		private void AttachResizeBottomLeft(object sender, RoutedEventArgs e)
		{
			var thumb = (FrameworkElement)this.CreateAdornerThumb(sender);
			thumb.Cursor = Cursors.SizeNESW;
			thumb.Tag = ResizeSide.Left | ResizeSide.Bottom;
		}

		private void HandleResizeDrag(object dragSender, DragDeltaEventArgs args)
		{
			var sideBeingDragged = (ResizeSide)((Thumb)dragSender).Tag;

			// Corner thumbs resize the vertical side first and then the horizontal side. A Tag
			// matching no case is still marked handled but changes nothing.
			switch (sideBeingDragged)
			{
				case ResizeSide.Left | ResizeSide.Bottom:
					this.HandleThumbDragDelta(dragSender, args, sideBeingDragged,
						(presObj, xDelta, yDelta) =>
						{
							ResizeBottom(presObj, yDelta);
							ResizeLeft(presObj, xDelta);
						});
					break;
				case ResizeSide.Right | ResizeSide.Bottom:
					this.HandleThumbDragDelta(dragSender, args, sideBeingDragged,
						(presObj, xDelta, yDelta) =>
						{
							ResizeBottom(presObj, yDelta);
							ResizeRight(presObj, xDelta);
						});
					break;
				case ResizeSide.Left | ResizeSide.Top:
					this.HandleThumbDragDelta(dragSender, args, sideBeingDragged,
						(presObj, xDelta, yDelta) =>
						{
							ResizeTop(presObj, yDelta);
							ResizeLeft(presObj, xDelta);
						});
					break;
				case ResizeSide.Top | ResizeSide.Right:
					this.HandleThumbDragDelta(dragSender, args, sideBeingDragged,
						(presObj, xDelta, yDelta) =>
						{
							ResizeTop(presObj, yDelta);
							ResizeRight(presObj, xDelta);
						});
					break;
				case ResizeSide.Right:
					this.HandleThumbDragDelta(dragSender, args, sideBeingDragged, (presObj, xDelta, yDelta) =>
					{
						ResizeRight(presObj, xDelta);
					});
					break;
				case ResizeSide.Left:
					this.HandleThumbDragDelta(dragSender, args, sideBeingDragged,
						(presObj, xDelta, yDelta) => { ResizeLeft(presObj, xDelta); });
					break;
				case ResizeSide.Bottom:
					this.HandleThumbDragDelta(dragSender, args, sideBeingDragged,
						(presObj, xDelta, yDelta) => { ResizeBottom(presObj, yDelta); });
					break;
				case ResizeSide.Top:
					this.HandleThumbDragDelta(dragSender, args, sideBeingDragged,
						(presObj, xDelta, yDelta) => { ResizeTop(presObj, yDelta); });
					break;
			}

			args.Handled = true;
		}

		/// <summary>
		/// Works only when the dragged thumb's object is selected. The delta is then applied
		/// through dragHandler to each selected object, not only to the one under the mouse.
		/// </summary>
		private void HandleThumbDragDelta(object sender, DragDeltaEventArgs e, ResizeSide? sidesToUnify,
			Action<StarObjectViewModelWrapper, int, int> dragHandler)
		{
			var starObjectViewModel =
				(StarObjectViewModelWrapper)((Thumb)sender).DataContext;
			if (starObjectViewModel.IsSelected)
			{
				// Marks the drag so the mouse-up handlers skip their selection logic, and forces
				// the move cursor for the rest of the drag.
				this.dragInProgress = true;
				Mouse.OverrideCursor = Cursors.SizeAll;

				if (sidesToUnify.HasValue)
				{
					this.UnifySize(starObjectViewModel, sidesToUnify.Value);
				}
				// Convert.ToInt32 rounds half to even, so deltas of 0.5 and 2.5 become 0 and 2,
				// and small mouse steps can produce no movement.
				var xMove = Convert.ToInt32(e.HorizontalChange);
				var yMove = Convert.ToInt32(e.VerticalChange);


				// With no SelectionManager the loop runs over an empty sequence, so nothing moves,
				// but the page is still marked as changed.
				foreach (var item in this.SelectionManager?.SelectedItems ?? Enumerable.Empty<StarObjectViewModelWrapper>())
				{
					dragHandler(item, xMove, yMove);
				}

				this.dashboardDesignerMenuViewModel?.MarkActPageAsChanged();
				ObjectsAreChanged = true;
			}
		}

		/// <summary>
		/// On the first resize step of a drag, it gives every other selected object the dragged
		/// object's width and/or height. Edges opposite to the dragged sides keep their place.
		/// </summary>
		private void UnifySize(StarObjectViewModelWrapper sender, ResizeSide sidesToUnify)
		{
			if (this.unifySize)
			{
				this.unifySize = false;
				if ((this.SelectionManager?.SelectedCount ?? 0) > 1)
				{
					foreach (var item in this.SelectionManager?.SelectedItems ??
					                     Enumerable.Empty<StarObjectViewModelWrapper>())
					{
						if (item != sender)
						{
							// For a left-side drag the right edge is kept: sender width 100, item
							// Left 10 and Width 150 give Left 60 and Width 100, so the right edge
							// stays at 160.
							if (sidesToUnify.HasFlag(ResizeSide.Left))
							{
								if (sender.Width < item.Width)
								{
									item.Left += item.Width - sender.Width;
								}
								else if (sender.Width > item.Width)
								{
									item.Left -= sender.Width - item.Width;
								}

								item.Width = sender.Width;
							}

							if (sidesToUnify.HasFlag(ResizeSide.Top))
							{
								if (sender.Height < item.Height)
								{
									item.Top += item.Height - sender.Height;
								}
								else if (sender.Height > item.Height)
								{
									item.Top -= sender.Height - item.Height;
								}

								item.Height = sender.Height;
							}

							// Right and bottom drags keep Left and Top, so only the size is
							// copied.
							if (sidesToUnify.HasFlag(ResizeSide.Right))
							{
								item.Width = sender.Width;
							}

							if (sidesToUnify.HasFlag(ResizeSide.Bottom))
							{
								item.Height = sender.Height;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The step is applied only if the new Top stays above 0 and the new height above the
		/// minimum. Otherwise the whole step is dropped, not clamped.
		/// </summary>
		private void ResizeTop(StarObjectViewModelWrapper starObjectViewModel, int yDelta)
		{
			// Example: Top 10, Height 20, yDelta -4 gives Top 6 and Height 24; yDelta -10 would
			// make Top 0 and is ignored.
			if (starObjectViewModel.Top + yDelta > 0 && starObjectViewModel.Height - yDelta > minimumObjectHeight)
			{
				starObjectViewModel.Height -= yDelta;
				starObjectViewModel.Top += yDelta;
				if (this.dashboardDesignerMenuViewModel.StarMainPage.ActPage.PresPage.UseGridInfo)
				{
					// On grid pages the grid height follows the new height, and the top margin
					// moves by the same delta as Top.
					starObjectViewModel.GridColHeight = starObjectViewModel.Height;
					starObjectViewModel.GridMarginTop += (short)yDelta;
				}
			}
		}

		/// <summary>
		/// Grows or shrinks the height and keeps Top. When MaxGridObjHeight is positive it also
		/// caps the height.
		/// </summary>
		private void ResizeBottom(StarObjectViewModelWrapper starObjectViewModel, int yDelta)
		{
			if (starObjectViewModel.Height + yDelta > minimumObjectHeight)
			{
				// A step that would exceed the limit is dropped whole: Height 95, limit 100 and
				// yDelta 10 leave the height at 95.
				if (starObjectViewModel.MaxGridObjHeight > 0 &&
				    starObjectViewModel.Height + yDelta > starObjectViewModel.MaxGridObjHeight)
				{
					return;
				}
				starObjectViewModel.Height += yDelta;
				if (this.dashboardDesignerMenuViewModel.StarMainPage.ActPage.PresPage.UseGridInfo)
				{
					starObjectViewModel.GridColHeight = starObjectViewModel.Height;
				}
			}
		}

		/// <summary>
		/// Mirrors ResizeTop on the horizontal axis: Left must stay above 0, and the width must
		/// stay above the minimum and within MaxGridObjWidth when that is positive.
		/// </summary>
		private void ResizeLeft(StarObjectViewModelWrapper starObjectViewModel, int xDelta)
		{
			if (starObjectViewModel.Left + xDelta > 0 && starObjectViewModel.Width - xDelta > minimumObjectWidth)
			{
				if (starObjectViewModel.MaxGridObjWidth > 0 &&
				    starObjectViewModel.Width - xDelta > starObjectViewModel.MaxGridObjWidth)
				{
					return;
				}
				starObjectViewModel.Width -= xDelta;
				starObjectViewModel.Left += xDelta;
				if (this.dashboardDesignerMenuViewModel.StarMainPage.ActPage.PresPage.UseGridInfo)
				{
					starObjectViewModel.GridColWidth = starObjectViewModel.Width;
					starObjectViewModel.GridMarginLeft += (short)xDelta;
				}
			}
		}

		/// <summary>
		/// Changes only Width. A step is dropped if it would bring the width to the minimum or
		/// below, or past a positive MaxGridObjWidth.
		/// </summary>
		private void ResizeRight(StarObjectViewModelWrapper starObjectViewModel, int xDelta)
		{
			if (starObjectViewModel.Width + xDelta > minimumObjectWidth)
			{
				if (starObjectViewModel.MaxGridObjWidth > 0 &&
				    starObjectViewModel.Width + xDelta > starObjectViewModel.MaxGridObjWidth)
				{
					return;
				}
				starObjectViewModel.Width += xDelta;
				if (this.dashboardDesignerMenuViewModel.StarMainPage.ActPage.PresPage.UseGridInfo)
				{
					starObjectViewModel.GridColWidth = starObjectViewModel.Width;
				}
			}
		}

		/// <summary>
		/// Ends a drag: clears both drag flags and the cursor override. The selected objects go
		/// into history only if some step changed them.
		/// </summary>
		private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			this.unifySize = false;
			this.dragInProgress = false;
			Mouse.OverrideCursor = null;
			if (this.ObjectsAreChanged)
			{
				this.dashboardDesignerMenuViewModel.InsertHistory(DashboardHistoryWork.ChangeObject, this.SelectionManager.SelectedItems);
			}
		}

		/// <summary>
		/// Arms one-time size unification and clears the change flag for the drag that is starting.
		/// </summary>
		private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
		{
			this.unifySize = true;
			this.ObjectsAreChanged = false;
		}

		/// <summary>
		/// Copies the grid's new size to this control and its height to a parent Grid, so the
		/// surrounding layout grows with the work area.
		/// </summary>
		private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			Width = e.NewSize.Width;
			Height = e.NewSize.Height;

			if (this.Parent is Grid grid)
			{
				grid.Height = Height;
			}
		}

		#endregion
	}
}
