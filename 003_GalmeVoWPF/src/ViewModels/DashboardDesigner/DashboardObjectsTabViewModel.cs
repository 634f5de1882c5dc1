/*
 * Backs the dashboard designer's objects tab. It keeps a name-sorted list of the active page's
 * presentation objects and mirrors the selection manager's selection into one combobox item plus a
 * type label. It also exposes the object editing commands. The list is rebuilt from the active
 * page whenever the designer events report created or removed objects or a page change. Picking a
 * hidden object in the combobox prompts the user to show hidden objects and, if they accept,
 * reveals them and reselects the object. A search dialog offers another way to choose objects, and
 * it replaces the current selection.
 */
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.ViewModels.DashboardDesigner.Commands;
using GalmeVo.WPF.Views.DashboardDesigner;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using BelveRio.Commanding;
using VelnoNia;
using VelnoNia.PresInterfaces;
using CalvoVia.Controls;
using CalvoVia.Project;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner
{
    public class DashboardObjectsTabViewModel : ADashboardDesignerSelectionViewModelBase
    {
        /// <summary>
        /// Concrete cast of the injected page. It is handed to the commands that take the concrete
        /// type rather than the interface.
        /// </summary>
        internal StarMainPage StarMainPage;
        internal StarObj StarObj;

        /// <summary>
        /// Backing field for Object4Combobox. SelectionChanged writes it directly, so reacting to
        /// an outside selection does not run the setter's selection and prompt logic.
        /// </summary>
        private PresBaseObj _object4Combobox;
        private ObservableCollection<PresBaseObj> _objectItems;
        /// <summary>
        /// Resolved from the WPF container at the end of the constructor. It is used both for the
        /// hidden-object prompts and for the search dialog.
        /// </summary>
        private readonly BelveRio.Infrastructure.IDialogService _dialogService;
        private DashboardDesignerMenuViewModel _dashboardDesignerMenuViewModel;
        private DashboardObjectPropertiesTabViewModel _dashboardObjectPropertiesTabViewModel;
        private DashboardPagesTabViewModel _dashboardPagesTabViewModel;

        public RemoveObjectsCommand DeleteSelectedObjectsCommand { get; }

        public CopyObjectsCommand CopySelectedObjectsCommand { get; }

        public PasteObjectsCommand PasteObjectsCommand { get; }

        public CutObjectsCommand CutSelectedObjectsCommand { get; }

        public EditObjectCommand EditObjectCommand { get; }

        public RenameObjectCommand RenameObjectCommand { get; }

        public InsertObjectCommand InsertObjectCommand { get; }

        public ResizeObjectCommand ResizeObjectCommand { get; }

        public System.Drawing.Image DisplayedImagePath { get; set; }

        public string ObjectType { get; set; }

        /// <summary>
        /// Yields 0 when there is no active page or it has no presentation page, because the
        /// null-conditional chain falls through to the default.
        /// </summary>
        public int ObjectsCount => _starMainPage.ActPage?.PresPage?.PageObjects.Count ?? 0;

        public bool IsAnyObjectSelected => _selectionManager.SelectedCount > 0;

        public ObservableCollection<PresBaseObj> ObjectItems
        {
            get => _objectItems;
            set
            {
                _objectItems = value;
                OnPropertyChanged(nameof(ObjectItems));
            }
        }

        /// <summary>
        /// Setting a different object replaces the whole selection with a one-element array holding
        /// the value. When the value is null, that array holds null.
        /// </summary>
        public PresBaseObj Object4Combobox
        {
            get => _object4Combobox;
            set
            {
                if (_object4Combobox != value)
                {
                    _object4Combobox = value;
                    _selectionManager.ChangeSelectionTo(new[] { value });

                    // Only invisible objects reach the prompt. Looking the object up by AAGuid in
                    // the active page's PageObjects decides the branch. If it is found, it is
                    // treated as a page object. If it is not found, the else branch treats it as a
                    // layout object.
                    if (value != null && !value.Visible)
                    {
                        var visibility = global::System.Windows.Visibility.Visible;

                        PresBaseObj? objBaseHidden = _starMainPage.ActPage.PresPage.PageObjects.Find(x => x.AAGuid == value.AAGuid);
                        if (objBaseHidden != null && !_dashboardDesignerMenuViewModel.ShowHidden)
                        {
                            // Builds the display name shown in the prompt. For example, Name
                            // "Btn1" with Text "Start" gives "Btn1 (Start)", while equal Name and
                            // Text give just "Btn1".
                            var name = objBaseHidden.Name.Equals(objBaseHidden.Text)
                                ? objBaseHidden.Name
                                : objBaseHidden.Name + " (" + objBaseHidden.Text + ")";

                            // GetResult waits for the dialog to close, so the setter only
                            // continues after the user answers.
                            var ret2 = _dialogService.ShowContentDialogWithResultAsync("'" + name + "' " + "SelectOnHiddenPageObjectAutoShow".GetLocalized(), "LANRAVAN.starlight+", "OK".GetLocalized(), "cancel".GetLocalized(), 500, 200, false).ConfigureAwait(true).GetAwaiter();
                            // Any answer other than Yes leaves the object selected from the
                            // earlier ChangeSelectionTo call, and it stays hidden.
                            if (ret2.GetResult() == BelveRio.Infrastructure.DialogResult.Yes)
                            {
                                _dashboardDesignerMenuViewModel.ShowHidden = true;
                                // A wait cursor is shown and the selection is cleared before the
                                // controls are changed. BlockEvents is then set to true for the
                                // loop and reset to false afterwards.
                                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                                _dashboardDesignerMenuViewModel.SelectionManager.ClearSelection();

                                _dashboardDesignerMenuViewModel.StarMainPage.BlockEvents = true;
                                // Only controls whose PresObj is invisible are touched. The outer
                                // element becomes visible but not hit-testable, and for a Grid its
                                // first child is made visible and hit-testable.
                                foreach (StarObj c in _dashboardDesignerMenuViewModel.StarMainPage.ActPage)
                                {
                                    if (!c.PresObj.Visible)
                                    {
                                        c.SilverlightControlOriginalFe.Visibility = visibility;
                                        c.SilverlightControlOriginalFe.IsHitTestVisible = false;
                                        if (c.SilverlightControlOriginalFe is global::System.Windows.Controls.Grid g && g.Children.Count > 0)
                                        {
                                            g.Children[0].Visibility = visibility;
                                            g.Children[0].IsHitTestVisible = true;
                                        }
                                    }
                                }

                                _dashboardDesignerMenuViewModel.StarMainPage.BlockEvents = false;
                                // DoEvents runs before the cursor is restored and the object is
                                // reselected.
                                global::GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.DoEvents();

                                global::System.Windows.Input.Mouse.OverrideCursor = null;
                                // Reselecting is needed because ClearSelection above dropped the
                                // selection made at the start of the setter.
                                _selectionManager.ChangeSelectionTo(new[] { value });
                            }
                        } else if (objBaseHidden == null && !_dashboardDesignerMenuViewModel.ShowHiddenLayoutObjects)
                        {
                            // This is the layout branch, reached when the object is not on the
                            // active page and hidden layout objects are not shown yet. Its message
                            // carries no object name.
                            var ret2 = _dialogService.ShowContentDialogWithResultAsync("SelectOnHiddenLayoutObjectAutoShow".GetLocalized(), "LANRAVAN.starlight+", "OK".GetLocalized(), "cancel".GetLocalized(), 500, 200, false).ConfigureAwait(true).GetAwaiter();
                            if (ret2.GetResult() == BelveRio.Infrastructure.DialogResult.Yes)
                            {
                                _dashboardDesignerMenuViewModel.ShowHiddenLayoutObjects = true;
                                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                                _dashboardDesignerMenuViewModel.SelectionManager.ClearSelection();

                                _dashboardDesignerMenuViewModel.StarMainPage.BlockEvents = true;
                                // Walks LayoutPage instead of the active page. Here a Grid's first
                                // child is also left non-hit-testable.
                                foreach (StarObj c in _dashboardDesignerMenuViewModel.StarMainPage.LayoutPage)
                                {
                                    if (!c.PresObj.Visible)
                                    {
                                        c.SilverlightControlOriginalFe.Visibility = visibility;
                                        c.SilverlightControlOriginalFe.IsHitTestVisible = false;
                                        if (c.SilverlightControlOriginalFe is global::System.Windows.Controls.Grid g && g.Children.Count > 0)
                                        {
                                            g.Children[0].Visibility = visibility;
                                            g.Children[0].IsHitTestVisible = false;
                                        }
                                    }
                                }

                                _dashboardDesignerMenuViewModel.StarMainPage.BlockEvents = false;
                                global::GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.DoEvents();

                                global::System.Windows.Input.Mouse.OverrideCursor = null;
                                _selectionManager.ChangeSelectionTo(new[] { value });
                            }
                        }
                    }
                    // Raised only when the value actually changed, and it is raised after any
                    // prompt has finished.
                    OnPropertyChanged(nameof(Object4Combobox));
                }
            }
        }
        public RelayCommand SearchObjectCommand { get; private set; }

        /// <summary>
        /// The cast to StarMainPage comes first because several commands below receive the cast
        /// field. A page of another type makes the cast throw. ResizeObjectCommand takes the
        /// inherited _dashboardEvents rather than the parameter. The event handlers are subscribed
        /// after the initial list is filled.
        /// </summary>
        public DashboardObjectsTabViewModel(IStarSettings starSettings, IStarMainPage starMainPage, DashboardDesignerEvents dashboardEvents, DashboardDesignerSelectionManager selectionManager, DesignerObjectsClipboard designerClipboard, TabSelectionViewModel tabSelectionViewModel, DashboardObjectPropertiesTabViewModel objectPropertiesTabViewModel, DashboardPagesTabViewModel pagesTabViewModel, DashboardDesignerMenuViewModel dashboardDesignerMenuViewModel) : base(starSettings, starMainPage, dashboardEvents, selectionManager)
        {
            StarMainPage = (StarMainPage)starMainPage;
            _dashboardDesignerMenuViewModel = dashboardDesignerMenuViewModel;
            _dashboardObjectPropertiesTabViewModel = objectPropertiesTabViewModel;
            _dashboardPagesTabViewModel = pagesTabViewModel;

            DeleteSelectedObjectsCommand = new RemoveObjectsCommand(starSettings, dashboardEvents, selectionManager, starMainPage, dashboardDesignerMenuViewModel);
            CopySelectedObjectsCommand = new CopyObjectsCommand(starSettings, dashboardEvents, selectionManager, designerClipboard);
            PasteObjectsCommand = new PasteObjectsCommand(starSettings, dashboardEvents, selectionManager, designerClipboard, StarMainPage, tabSelectionViewModel, _dashboardDesignerMenuViewModel);
            CutSelectedObjectsCommand = new CutObjectsCommand(starSettings, dashboardEvents, selectionManager, designerClipboard, starMainPage);
            EditObjectCommand = new EditObjectCommand(starSettings, dashboardEvents, selectionManager, StarMainPage, tabSelectionViewModel, dashboardDesignerMenuViewModel);
            RenameObjectCommand = new RenameObjectCommand(starSettings, dashboardEvents, selectionManager, StarMainPage, objectPropertiesTabViewModel, dashboardDesignerMenuViewModel);
            ResizeObjectCommand = new ResizeObjectCommand(starSettings, _dashboardEvents, selectionManager, starMainPage, pagesTabViewModel, _dashboardDesignerMenuViewModel);
            InsertObjectCommand = new InsertObjectCommand(starSettings, dashboardEvents, selectionManager, StarMainPage);
            // Initial list sorted by Name. It is empty when there is no active page or
            // presentation page.
            ObjectItems = new ObservableCollection<PresBaseObj>(_starMainPage.ActPage?.PresPage?.PageObjects.OrderBy(x => x.Name) ?? Enumerable.Empty<PresBaseObj>());
            dashboardEvents.ObjectsCreated += DashboardEvents_ObjectsCreated;
            dashboardEvents.ObjectsRemoved += DashboardEvents_ObjectsRemoved;
            dashboardEvents.PageChanged += DashboardEvents_PageChanged;
            dashboardEvents.SelectionChanged += DashboardEvents_SelectionChanged;
            SearchObjectCommand = new RelayCommand(SearchObject);
            ObjectType = string.Empty;
            _dialogService = global::Unity.UnityContainerExtensions.Resolve<BelveRio.Infrastructure.IDialogService>(global::GalmeVo.WPF.Wiring.WpfContainerManager.Container);
        }

        /// <summary>
        /// Only an empty, non-null selection is handled here, and a non-empty one is left to the
        /// SelectionChanged override. Assigning null through the property runs the setter, so if an
        /// object was shown, ChangeSelectionTo receives an array holding null.
        /// </summary>
        private void DashboardEvents_SelectionChanged(object sender, IEnumerable<StarObjectViewModelWrapper> selection)
        {
            if (selection != null && selection.Count() == 0)
            {
                Object4Combobox = null;
                ObjectType = string.Empty;
                OnPropertyChanged(nameof(ObjectType));
            }
        }

        /// <summary>
        /// A page change rebuilds the list from the new active page with the same sorting and empty
        /// fallback as the constructor.
        /// </summary>
        private void DashboardEvents_PageChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(ObjectItems));
            ObjectItems = new ObservableCollection<PresBaseObj>(_starMainPage.ActPage?.PresPage?.PageObjects.OrderBy(x => x.Name) ?? Enumerable.Empty<PresBaseObj>());
        }

        private void DashboardEvents_ObjectsRemoved(object sender, IEnumerable<IStarObj> e)
        {
            OnPropertyChanged(nameof(ObjectItems));
            ObjectItems = new ObservableCollection<PresBaseObj>(_starMainPage.ActPage?.PresPage?.PageObjects.OrderBy(x => x.Name) ?? Enumerable.Empty<PresBaseObj>());
            // Grid mode may only be enabled with fewer than two objects. For example, 1 object
            // gives true and 2 give false.
            _dashboardPagesTabViewModel.CanEnableGridMode = ObjectItems.Count() < 2;
        }

        private void DashboardEvents_ObjectsCreated(object sender, IEnumerable<IStarObj> e)
        {
            OnPropertyChanged(nameof(ObjectItems));
            ObjectItems = new ObservableCollection<PresBaseObj>(_starMainPage.ActPage?.PresPage?.PageObjects.OrderBy(x => x.Name) ?? Enumerable.Empty<PresBaseObj>());
            // Same rebuild and grid-mode rule as for removal, so both counts stay in step with the
            // page.
            _dashboardPagesTabViewModel.CanEnableGridMode = ObjectItems.Count() < 2;
        }

        /// <summary>
        /// The tab counts as active only while the designer is in Live mode.
        /// </summary>
        protected override bool IsTabActive()
        {
            return this._starSettings.DesignerMode == EDesignerMode.Live;
        }

        /// <summary>
        /// A null selection clears StarObj and the combobox item. Otherwise both are taken from the
        /// wrapper's StarObject and its PresObj. The notifications afterwards refresh the combobox,
        /// the selected flag and the count together.
        /// </summary>
        protected override void SelectionChanged(StarObjectViewModelWrapper? selection)
        {
            if (selection == null)
            {
                StarObj = null;
                _object4Combobox = null;
            }
            else
            {
                StarObj = selection.StarObject;
                _object4Combobox = StarObj.PresObj;
            }
            OnPropertyChanged(nameof(Object4Combobox));
            OnPropertyChanged(nameof(IsAnyObjectSelected));
            OnPropertyChanged(nameof(ObjectsCount));
            if (_object4Combobox == null)
            {
                ObjectType = string.Empty;
            }
            else
            {
                // The type label is the enum's first name from EnumUtils, prefixed with " -> ".
                ObjectType = $" -> {CalvoVia.Functions.EnumUtils.FirstName(_object4Combobox.ObjectType)}";
            }
            OnPropertyChanged(nameof(ObjectType));
        }

        /// <summary>
        /// Raises ObjectsCreated for a single object, and the subscription in this class then
        /// rebuilds ObjectItems. Nothing is raised when no events object is set.
        /// </summary>
        public void InvokeObjectCreated(IStarObj starObject)
        {
            _dashboardEvents?.InvokeObjectsCreated(new[] { starObject });
        }

        /// <summary>
        /// Opens a search dialog over the current ObjectItems. Its Select button is enabled through
        /// the dialog's canExecute, and the call waits for the result. On Yes, the selection is
        /// cleared and replaced by the dialog's data, while cancelling leaves the selection
        /// unchanged.
        /// </summary>
        internal void SearchObject()
        {
            var searchDialog = new SearchObjectDialog(ObjectItems);
            var dialogResult = _dialogService.ShowDialogWithResultAsync(
                new BelveRio.Infrastructure.DialogPar
                {
                    Content = searchDialog,
                    PrimaryButtonText = "Select".GetLocalized(),
                    CancelButtonText = "cancel".GetLocalized(),
                    CanExecuteOkFunc = searchDialog.canExecute,
                    CanMaximize = false,
                    CanDownSize = false,
                    Height = 500,
                    Width = 620,
                }
                ).ConfigureAwait(true).GetAwaiter().GetResult();

            if (dialogResult == BelveRio.Infrastructure.DialogResult.Yes)
            {
                var selectedObjects = searchDialog.GetData();
                _selectionManager.ClearSelection();
                _selectionManager.Select(selectedObjects.ToArray());
            }
        }
    }
}
