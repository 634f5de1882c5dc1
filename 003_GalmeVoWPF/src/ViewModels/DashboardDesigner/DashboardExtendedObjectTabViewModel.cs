/*
 * Edits the extended settings of the object selected in the dashboard designer: dimensions
 * excluded from element synchronisation, user-group and page rules for hiding or disabling, combo
 * and button options, device hiding flags and node expansion levels. The base class reports
 * selection through SelectionChanged, which sets SelectedObject; its setter re-raises every bound
 * property and resets each list's selection to the first entry. Each edit writes straight into
 * SelectedObject.PresObj and sets both DashboardDesignerHelper change flags. Removals first ask
 * for confirmation in a yes/no dialog and then apply the change through the dispatcher helper.
 * Page rules for hiding and for disabling share one ObjectPageVisibilitys list, one record per
 * page, with separate Hidden and Disabled flags.
 */
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Wiring;
using BelveRio.Commanding;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using CalvoVia.Controls;
using CalvoVia.Controls.ItemObjects;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Unity;
using static GalmeVo.WPF.Helpers.DashboardDesignerHelper;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner
{
    /// <summary>
    /// Holds no copy of the settings: every getter reads the current PresObj again, so a property's
    /// value only changes in a view after OnPropertyChanged is raised for it.
    /// </summary>
    public class DashboardExtendedObjectTabViewModel : ADashboardDesignerSelectionViewModelBase
    {
        /// <summary>
        /// Resolved from the Unity container in the constructor. Both are used only by the Remove
        /// actions: the dialog service asks for confirmation and the dispatcher helper applies the
        /// confirmed change.
        /// </summary>
        readonly IDispatcherHelper _dispatcher;
        readonly IDialogService _dialogService;

        /// <summary>
        /// PresObj's runtime type is tested against these arrays with IsAnyOf to decide which
        /// option sections the tab offers.
        /// </summary>
        private static Type[] NoElementSyncTypes = { typeof(ComboBaseObj), typeof(ListBoxBaseObj), typeof(TreeBaseObj), typeof(CheckedListBoxBaseObj) };
        private static Type[] ComboOptionsTypes = { typeof(ComboBaseObj) };
        private static Type[] ButtonOptionsTypes = { typeof(ButtonBaseObj) };

        /// <summary>
        /// All three are false while nothing is selected, so a null SelectedObject hides every
        /// type-specific section.
        /// </summary>
        public bool IsNoElementSyncAvailable => SelectedObject != null && SelectedObject.PresObj.GetType().IsAnyOf(NoElementSyncTypes);
        public bool AreComboOptionsAvailable => SelectedObject != null && SelectedObject.PresObj.GetType().IsAnyOf(ComboOptionsTypes);
        public bool AreButtonOptionsAvailable => SelectedObject != null && SelectedObject.PresObj.GetType().IsAnyOf(ButtonOptionsTypes);

        /// <summary>
        /// The separator shows when at least one of the combo or button sections is present.
        /// </summary>
        public bool IsCommentsSectionSeparatorVisible => AreComboOptionsAvailable || AreButtonOptionsAvailable;

        /// <summary>
        /// Unlike the separator above, this one needs both sections at once.
        /// </summary>
        public bool IsComboOptionsSectionSeparatorVisible => AreComboOptionsAvailable && AreButtonOptionsAvailable;

        private StarObj _selectedObject;
        /// <summary>
        /// The setter is the single point where a new selection reaches the tab, and every derived
        /// property is re-announced from it.
        /// </summary>
        public StarObj SelectedObject { get => _selectedObject;
            set
            {
                // The field must be stored before the notifications below, because every getter
                // they trigger reads SelectedObject. The rest of the setter runs whether or not
                // Set reports a change.
                Set(ref _selectedObject, value);

                OnPropertyChanged(nameof(IsNoElementSyncAvailable));
                OnPropertyChanged(nameof(AreComboOptionsAvailable));
                OnPropertyChanged(nameof(AreButtonOptionsAvailable));
                OnPropertyChanged(nameof(IsCommentsSectionSeparatorVisible));
                OnPropertyChanged(nameof(IsComboOptionsSectionSeparatorVisible));
                OnPropertyChanged(nameof(ExecuteEventOnInit));
                OnPropertyChanged(nameof(DontChangeDefaultElement));
                OnPropertyChanged(nameof(DisableInvalidElement));
                OnPropertyChanged(nameof(DontUsePresettings));
                OnPropertyChanged(nameof(HideOnIPad));
                OnPropertyChanged(nameof(HideOnIPhone));
                OnPropertyChanged(nameof(ExpandNodeLevel));
                OnPropertyChanged(nameof(ObjectHierarchyLevel));
                OnPropertyChanged(nameof(ObjectActionId));
                OnPropertyChanged(nameof(ShowElementsButton));
                OnPropertyChanged(nameof(AlllowElementFavorites));
                OnPropertyChanged(nameof(SelectedButtonStyle));
                OnPropertyChanged(nameof(SelectedButtonImage));
                OnPropertyChanged(nameof(ButtonMenuChild));
                OnPropertyChanged(nameof(CanNodeLevel));
                OnPropertyChanged(nameof(ObjectNoSyncDims));
                // Each "selected" pair is reset here: the left-hand choice goes to the first
                // available item, and the object-side choice goes to the first entry already on
                // the new object, or null when it has none. These setters also refresh their
                // commands' CanExecute.
                SelectedStarDim = NoSyncDims?.FirstOrDefault();
                SelectedObjectStarDim = ObjectNoSyncDims?.FirstOrDefault();
                AddNoSyncDim.RaiseCanExecuteChanged();
                RemoveNoSyncDim.RaiseCanExecuteChanged();
                OnPropertyChanged(nameof(ObjectUserGroupsInvisibility));
                // UserGroups does not depend on the selection, but the chosen group is still reset
                // to its first item for each new object.
                SelectedGrupInvisibility = UserGroups?.FirstOrDefault();
                SelectedObjectGroupInvisibility = ObjectUserGroupsInvisibility?.FirstOrDefault();
                OnPropertyChanged(nameof(NegativeGroupInvisibility));
                OnPropertyChanged(nameof(IsNegativeGroupVisibilityEnabled));
                AddGroupInvisibility.RaiseCanExecuteChanged();
                RemoveGroupInvisibility.RaiseCanExecuteChanged();
                OnPropertyChanged(nameof(ObjectUserGroupsDisabling));
                SelectedGrupDisabling = UserGroups?.FirstOrDefault();
                SelectedObjectGroupDisabling = ObjectUserGroupsDisabling?.FirstOrDefault();
                OnPropertyChanged(nameof(NegativeGroupDisabling));
                OnPropertyChanged(nameof(IsNegativeGroupDisablingEnabled));
                AddGroupDisabling.RaiseCanExecuteChanged();
                RemoveGroupDisabling.RaiseCanExecuteChanged();
                // ObjectPageInvisibility is raised before the page selections are reset, so the
                // view gets the list filtered for the new object's negative mode.
                OnPropertyChanged(nameof(ObjectPageInvisibility));
                SelectedPageNameInvisibility = PageNames?.FirstOrDefault();
                SelectedObjectPageInvisibility = ObjectPageInvisibility?.FirstOrDefault();
                OnPropertyChanged(nameof(IsNegativePageInvisibilityEnabled));
                OnPropertyChanged(nameof(NegativePageInvisibility));
                AddPageInvisibility.RaiseCanExecuteChanged();
                RemovePageInvisibility.RaiseCanExecuteChanged();
                OnPropertyChanged(nameof(ObjectPageDisabling));
                SelectedPageNameDisabling = PageNames?.FirstOrDefault();
                SelectedObjectPageDisabling = ObjectPageDisabling?.FirstOrDefault();
                OnPropertyChanged(nameof(IsNegativePageDisablingEnabled));
                OnPropertyChanged(nameof(NegativePageDisabling));
                AddPageDisabling.RaiseCanExecuteChanged();
                RemovePageDisabling.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Tracks whether the active page is the layout page. It is set in the constructor and
        /// again on each PageChanged event.
        /// </summary>
        private bool isLayoutPage;
        public bool IsLayoutPage
        {
            get => isLayoutPage;
            set
            {
                // The notification is raised only when the value really changes.
                if (isLayoutPage != value)
                {
                    isLayoutPage = value;
                    OnPropertyChanged(nameof(IsLayoutPage));
                }
            }
        }

        /// <summary>
        /// Designer user groups take priority. The metadata's UserGroups are used only when the
        /// designer list is null or empty, and an empty sequence is returned when both are. The
        /// items are objects, and GetGroupCaption turns strings or UserGroup instances into
        /// captions.
        /// </summary>
        public IEnumerable<object> UserGroups => _starMainPage.MetaData.DesignerUserGroups?.Any() == true ? _starMainPage.MetaData.DesignerUserGroups : _starMainPage.MetaData.UserGroups?.Any() == true ? _starMainPage.MetaData.UserGroups : Enumerable.Empty<object>();

        private object _selectedGrupInvisibility;
        public object SelectedGrupInvisibility
        {
            get => _selectedGrupInvisibility;
            set
            {
                Set(ref _selectedGrupInvisibility, value);
                AddGroupInvisibility.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// A new List is built on each read, so after OnPropertyChanged the view receives a fresh
        /// collection instead of the object's own list.
        /// </summary>
        public IEnumerable<string> ObjectUserGroupsInvisibility => SelectedObject?.PresObj.VisibilityUserGroups == null ? Enumerable.Empty<string>() : new List<string>(SelectedObject?.PresObj.VisibilityUserGroups);

        private string _selectedObjectGroupInvisibility;
        public string SelectedObjectGroupInvisibility
        {
            get => _selectedObjectGroupInvisibility;
            set
            {
                Set(ref _selectedObjectGroupInvisibility, value);
                RemoveGroupInvisibility.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The negative toggle is offered only with zero or one group in the list. For example, two
        /// groups give a count of 2 and the toggle is disabled; no selection gives 0 and it is
        /// enabled.
        /// </summary>
        public bool IsNegativeGroupVisibilityEnabled => (SelectedObject?.PresObj.VisibilityUserGroups?.Count ?? 0) <= 1;

        public bool NegativeGroupInvisibility
        {
            // The object stores the opposite flag, so negative mode means
            // HasPositiveObjectVisibilityPermissions is false. Without a selection, null == false
            // is false, so the getter returns false.
            get => SelectedObject?.PresObj.HasPositiveObjectVisibilityPermissions == false;
            set
            {
                // The inverse is stored to keep the mapping above.
                SelectedObject.PresObj.HasPositiveObjectVisibilityPermissions = !value;
                OnPropertyChanged(nameof(NegativeGroupInvisibility));
                // Every edit in this tab sets both flags. This is how the designer learns there
                // are unsaved changes and changes to share.
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }

        public RelayCommand AddGroupInvisibility { get; private set; }

        public RelayCommand RemoveGroupInvisibility { get; private set; }

        private object _selectedGrupDisabling;
        public object SelectedGrupDisabling
        {
            get => _selectedGrupDisabling;
            set
            {
                Set(ref _selectedGrupDisabling, value);
                AddGroupDisabling.RaiseCanExecuteChanged();
            }
        }

        public IEnumerable<string> ObjectUserGroupsDisabling => SelectedObject?.PresObj.EnabledUserGroups == null ? Enumerable.Empty<string>() : new List<string>(SelectedObject?.PresObj.EnabledUserGroups);

        private string _selectedObjectGroupDisabling;
        public string SelectedObjectGroupDisabling
        {
            get => _selectedObjectGroupDisabling;
            set
            {
                Set(ref _selectedObjectGroupDisabling, value);
                RemoveGroupDisabling.RaiseCanExecuteChanged();
            }
        }

        public bool IsNegativeGroupDisablingEnabled => (SelectedObject?.PresObj.EnabledUserGroups?.Count ?? 0) <= 1;

        public bool NegativeGroupDisabling
        {
            // Unlike visibility, the disabling flag is stored as-is, so the negative value maps
            // straight to HasNegativeGroupDisablingPermissions.
            get => SelectedObject?.PresObj.HasNegativeGroupDisablingPermissions ?? false;
            set
            {
                SelectedObject.PresObj.HasNegativeGroupDisablingPermissions = value;
                OnPropertyChanged(nameof(NegativeGroupDisabling));
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }

        public RelayCommand AddGroupDisabling { get; private set; }

        public RelayCommand RemoveGroupDisabling { get; private set; }

        /// <summary>
        /// Page names come back sorted alphabetically. The result is null when the main page,
        /// project or name list is null, and the page selection setters then receive null.
        /// </summary>
        public IEnumerable<string> PageNames => _starMainPage?.PresProject?.PageNames?.OrderBy(x => x);

        private string _selectedPageNameInvisibility;
        public string SelectedPageNameInvisibility
        {
            get => _selectedPageNameInvisibility;
            set
            {
                Set(ref _selectedPageNameInvisibility, value);
                AddPageInvisibility.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Hidden entries are shown in positive mode and non-hidden entries in negative mode. For
        /// example, with record A (Hidden true) and record B (Hidden false, Disabled true),
        /// positive mode shows A and negative mode shows B. The result is null when there is no
        /// selection or no list.
        /// </summary>
        public IEnumerable<ObjectPageVisibility> ObjectPageInvisibility =>
            NegativePageInvisibility ? SelectedObject?.PresObj.ObjectPageVisibilitys?.Where(x => !x.Hidden) :
            SelectedObject?.PresObj.ObjectPageVisibilitys?.Where(x => x.Hidden);

        /// <summary>
        /// The count is taken from the filtered view, not from the raw list. Records that only
        /// carry a Disabled rule are ignored in positive mode, so they don't block the toggle.
        /// </summary>
        public bool IsNegativePageInvisibilityEnabled => (ObjectPageInvisibility?.Count() ?? 0) <= 1;

        public bool NegativePageInvisibility
        {
            get => SelectedObject?.PresObj.HasNegativePageVisibilityPermissions ?? false;
            set
            {
                // Flipping the mode changes which records pass the Hidden filter, so the filtered
                // list is re-raised.
                SelectedObject.PresObj.HasNegativePageVisibilityPermissions = value;
                OnPropertyChanged(nameof(ObjectPageInvisibility));
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }

        ObjectPageVisibility _selectedObjectPageInvisibility;
        public ObjectPageVisibility SelectedObjectPageInvisibility
        {
            get => _selectedObjectPageInvisibility;
            set
            {
                Set(ref _selectedObjectPageInvisibility, value);
                RemovePageInvisibility.RaiseCanExecuteChanged();
            }
        }

        public RelayCommand AddPageInvisibility { get; private set; }

        public RelayCommand RemovePageInvisibility { get; private set; }

        public string SelectedPageNameDisabling
        {
            get => _selectedPageNameDisabling;
            set
            {
                Set(ref _selectedPageNameDisabling, value);
                AddPageDisabling.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Works like ObjectPageInvisibility on the same records, but filters on Disabled. In
        /// positive mode it lists Disabled entries, and in negative mode entries with Disabled
        /// false.
        /// </summary>
        public IEnumerable<ObjectPageVisibility> ObjectPageDisabling =>
            NegativePageDisabling ? SelectedObject?.PresObj.ObjectPageVisibilitys?.Where(x => !x.Disabled) :
            SelectedObject?.PresObj.ObjectPageVisibilitys?.Where(x => x.Disabled);

        /// <summary>
        /// As on the invisibility side, the count comes from the filtered disabling view.
        /// </summary>
        public bool IsNegativePageDisablingEnabled => (ObjectPageDisabling?.Count() ?? 0) <= 1;

        public bool NegativePageDisabling
        {
            get => SelectedObject?.PresObj.HasNegativePageDisablingPermissions ?? false;
            set
            {
                SelectedObject.PresObj.HasNegativePageDisablingPermissions = value;
                // The mode decides which records pass the Disabled filter, so the list is
                // re-raised.
                OnPropertyChanged(nameof(ObjectPageDisabling));
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }

        ObjectPageVisibility _selectedObjectPageDisabling;
        private string _selectedPageNameDisabling;

        public ObjectPageVisibility SelectedObjectPageDisabling
        {
            get => _selectedObjectPageDisabling;
            set
            {
                Set(ref _selectedObjectPageDisabling, value);
                RemovePageDisabling.RaiseCanExecuteChanged();
            }
        }

        public RelayCommand AddPageDisabling { get; private set; }

        public RelayCommand RemovePageDisabling { get; private set; }

        /// <summary>
        /// Each dimension is looked up again by its own DimId, so this list holds the same
        /// instances that ObjectNoSyncDims gets from GetDimByDimId. The Contains test in
        /// AddNoSyncDimAction and the match in RemoveNoSyncDimAction compare these instances.
        /// </summary>
        public IEnumerable<StarDim> NoSyncDims => _starMainPage.MetaData.Dims.Select(x => _starMainPage.MetaData.Dims.GetDimByDimId(x.DimId));

        /// <summary>
        /// ItemsBasisObj and LanravanObjBaseObj keep the no-sync list in different properties. When
        /// there is no list, or the list is empty, the result is an empty sequence.
        /// </summary>
        public IEnumerable<StarDim> ObjectNoSyncDims
        {
            get
            {
                List<DimId> dimIdsList = null; 
                if (SelectedObject?.PresObj is ItemsBasisObj itemsBasisObj)
                    dimIdsList = itemsBasisObj.DimensionsWithoutElementSyncronisation;
                else if (SelectedObject?.PresObj is LanravanObjBaseObj lanravanObjBaseObj)
                    dimIdsList = lanravanObjBaseObj.DimensionsWithoutElementSyncronisationOld;

                // Select is deferred, so each enumeration resolves the DimIds again. It therefore
                // reflects changes made to the list after the property was read.
                if (dimIdsList != null && dimIdsList.Any())
                    return dimIdsList.Select(x => _starMainPage.MetaData.Dims.GetDimByDimId(x));

                return Enumerable.Empty<StarDim>();
            }
        }

        private StarDim _selectedStarDim;
        /// <summary>
        /// Each of these choice setters raises only the command that depends on it: the left-hand
        /// choices enable Add, and the object-side choices enable Remove.
        /// </summary>
        public StarDim SelectedStarDim
        {
            get => _selectedStarDim;
            set
            {
                Set(ref _selectedStarDim, value);
                AddNoSyncDim.RaiseCanExecuteChanged();
            }
        }

        private StarDim _selectedObjectStarDim;
        public StarDim SelectedObjectStarDim
        {
            get => _selectedObjectStarDim;
            set
            {
                Set(ref _selectedObjectStarDim, value);
                RemoveNoSyncDim.RaiseCanExecuteChanged();
            }
        }
        public RelayCommand AddNoSyncDim { get; private set; }

        public RelayCommand RemoveNoSyncDim { get; private set; }

        /// <summary>
        /// Unlike the ItemsBasisObj options below, this flag is read from and written to any
        /// PresObj type.
        /// </summary>
        public bool ExecuteEventOnInit
        {
            get => SelectedObject?.PresObj.ExecuteEventsOnActivate ?? false;
            set
            {
                SelectedObject.PresObj.ExecuteEventsOnActivate = value;
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }

        public bool DontChangeDefaultElement
        {
            // Reads false for objects that aren't ItemsBasisObj. The setter does nothing for those
            // objects and leaves both change flags as they are.
            get => (SelectedObject?.PresObj as ItemsBasisObj)?.DontInfluenceActualElement ?? false;
            set
            {
                if (SelectedObject.PresObj is ItemsBasisObj itemsBasisObj)
                {
                    itemsBasisObj.DontInfluenceActualElement = value;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
            }
        }

        public bool DisableInvalidElement
        {
            get => (SelectedObject?.PresObj as ItemsBasisObj)?.DisableUnvalidSelection ?? false;
            set
            {
                if (SelectedObject.PresObj is ItemsBasisObj itemsBasisObj)
                {
                    itemsBasisObj.DisableUnvalidSelection = value;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
            }
        }

        public bool DontUsePresettings
        {
            get => (SelectedObject?.PresObj as ItemsBasisObj)?.DontUseElementSettings ?? false;
            set
            {
                if (SelectedObject.PresObj is ItemsBasisObj itemsBasisObj)
                {
                    itemsBasisObj.DontUseElementSettings = value;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
            }
        }

        /// <summary>
        /// The device hiding flags exist on every PresObj, so they are written without a type
        /// check.
        /// </summary>
        public bool HideOnIPad
        {
            get => SelectedObject?.PresObj.HideOnIPad ?? false;
            set
            {
                SelectedObject.PresObj.HideOnIPad = value;
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }

        public bool HideOnIPhone
        {
            get => SelectedObject?.PresObj.HideOnIPhone ?? false;
            set
            {
                SelectedObject.PresObj.HideOnIPhone = value;
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }

        /// <summary>
        /// ExpandNodeLevel can only be edited for ItemsBasisObj and TableBaseObj objects.
        /// </summary>
        public bool CanNodeLevel => SelectedObject?.PresObj is ItemsBasisObj || SelectedObject?.PresObj is TableBaseObj;

        public int ExpandNodeLevel
        {
            // ItemsBasisObj is checked before TableBaseObj, and -1 is returned when the object is
            // neither type or nothing is selected. For example, a table with level 2 gives 2, and
            // a button gives -1.
            get => (SelectedObject?.PresObj as ItemsBasisObj)?.ExpandNodeLevel ?? (SelectedObject?.PresObj as TableBaseObj)?.ExpandNodeLevel ?? -1;
            set
            {
                if (SelectedObject?.PresObj is ItemsBasisObj itemsBasisObj)
                {
                    itemsBasisObj.ExpandNodeLevel = value;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
                else if (SelectedObject?.PresObj is TableBaseObj tableBaseObj)
                {
                    tableBaseObj.ExpandNodeLevel = value;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
            }
        }

        /// <summary>
        /// Reads 0 for objects that aren't ItemsBasisObj.
        /// </summary>
        public int ObjectHierarchyLevel
        {
            get => (SelectedObject?.PresObj as ItemsBasisObj)?.HierarchieLevelElements ?? 0;
            set
            {
                if (SelectedObject.PresObj is ItemsBasisObj itemsBasisObj)
                {
                    itemsBasisObj.HierarchieLevelElements = value;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
                // The notification is raised even when nothing was written. A bound control on
                // another object type is therefore pushed back to the getter's 0.
                OnPropertyChanged(nameof(ObjectHierarchyLevel));
            }
        }

        public string ObjectActionId
        {
            // Any PresObj carries ClientActionId, so it is edited regardless of the object's type.
            get => SelectedObject?.PresObj.ClientActionId;
            set
            {
                SelectedObject.PresObj.ClientActionId = value;
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }

        public bool ShowElementsButton
        {
            get => (SelectedObject?.PresObj as ComboBaseObj)?.ShowElementsButton ?? false;
            set
            {
                if (SelectedObject.PresObj is ComboBaseObj comboBaseObj)
                {
                    comboBaseObj.ShowElementsButton = value;
                    // This is the one setter in the tab that also calls
                    // UpdateSelectedObjectAppearance, so the designer refreshes the object's look
                    // when the elements button is toggled.
                    UpdateSelectedObjectAppearance(SelectedObject);
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
            }
        }

        public bool AlllowElementFavorites
        {
            get => (SelectedObject?.PresObj as ComboBaseObj)?.AlllowElementFavorites ?? false;
            set
            {
                if (SelectedObject.PresObj is ComboBaseObj comboBaseObj)
                {
                    comboBaseObj.AlllowElementFavorites = value;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
            }
        }

        /// <summary>
        /// Every member of buttonStyles is offered in declaration order as the style choice list.
        /// </summary>
        public IEnumerable<ButtonBaseObj.buttonStyles> ButtonStyles => Enum.GetValues(typeof(ButtonBaseObj.buttonStyles)).Cast<ButtonBaseObj.buttonStyles>();

        public ButtonBaseObj.buttonStyles SelectedButtonStyle
        {
            // Without a ButtonBaseObj selected, the style reads as Button.
            get => (SelectedObject?.PresObj as ButtonBaseObj)?.ButtonStyle ?? ButtonBaseObj.buttonStyles.Button;
            set
            {
                if (SelectedObject.PresObj is ButtonBaseObj buttonBaseObj)
                {
                    buttonBaseObj.ButtonStyle = value;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
            }
        }

        /// <summary>
        /// Enum.GetValues returns one entry per named member. Distinct then keeps a single entry
        /// for members that share a numeric value, so no image type shows twice.
        /// </summary>
        public IEnumerable<EImageType> ButtonImages => Enum.GetValues(typeof(EImageType)).Cast<EImageType>().Distinct();

        public EImageType SelectedButtonImage
        {
            // Reads None when the object is not a ButtonBaseObj.
            get => (SelectedObject?.PresObj as ButtonBaseObj)?.ImageType ?? EImageType.None;
            set
            {
                if (SelectedObject.PresObj is ButtonBaseObj buttonBaseObj)
                {
                    buttonBaseObj.ImageType = value;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
            }
        }

        public string ButtonMenuChild
        {
            // MenuChild is on every PresObj, so it is edited without checking for ButtonBaseObj.
            get => SelectedObject?.PresObj.MenuChild;
            set
            {
                SelectedObject.PresObj.MenuChild = value;
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }

        /// <summary>
        /// The four parameters are passed to the base class unchanged. The services used by the
        /// Remove actions come from the container.
        /// </summary>
        public DashboardExtendedObjectTabViewModel(
            VelnoNia.PresInterfaces.IStarSettings starSettings,
            VelnoNia.IStarMainPage starMainPage,
            DashboardDesignerEvents dashboardEvents,
            DashboardDesignerSelectionManager selectionManager)
            : base(starSettings, starMainPage, dashboardEvents, selectionManager)
        {
            _dispatcher = WpfContainerManager.Container.Resolve<IDispatcherHelper>();
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();

            // Each command is enabled only when its matching choice is non-null. The commands must
            // exist before any selection arrives, because the SelectedObject setter and the choice
            // setters call RaiseCanExecuteChanged on them.
            AddNoSyncDim = new RelayCommand(AddNoSyncDimAction, () => SelectedStarDim != null);
            RemoveNoSyncDim = new RelayCommand(RemoveNoSyncDimAction, () => SelectedObjectStarDim != null);
            AddGroupInvisibility = new RelayCommand(AddGroupInvisibilityAction, () => SelectedGrupInvisibility != null);
            RemoveGroupInvisibility = new RelayCommand(RemoveGroupInvisibilityAction, () => SelectedObjectGroupInvisibility != null);
            AddGroupDisabling = new RelayCommand(AddGroupDisablingAction, () => SelectedGrupDisabling != null);
            RemoveGroupDisabling = new RelayCommand(RemoveGroupDisablingAction, () => SelectedObjectGroupDisabling != null);
            AddPageInvisibility = new RelayCommand(AddPageInvisibilityAction, () => SelectedPageNameInvisibility != null);
            RemovePageInvisibility = new RelayCommand(RemovePageInvisibilityAction, () => SelectedObjectPageInvisibility != null);
            AddPageDisabling = new RelayCommand(AddPageDisablingAction, () => SelectedPageNameDisabling != null);
            RemovePageDisabling = new RelayCommand(RemovePageDisablingAction, () => SelectedObjectPageDisabling != null);

            // IsLayoutPage is true only when a layout page exists and it is the active page. A
            // null LayoutPage gives false even if ActPage is also null.
            IsLayoutPage = (_starMainPage as StarMainPage).LayoutPage != null && (_starMainPage as StarMainPage).ActPage == (_starMainPage as StarMainPage).LayoutPage;

            // Re-evaluates IsLayoutPage whenever the designer switches pages.
            dashboardEvents.PageChanged += DashboardEvents_PageChanged;
        }

        /// <summary>
        /// Repeats the constructor's test so IsLayoutPage follows the active page.
        /// </summary>
        private void DashboardEvents_PageChanged(object sender, EventArgs e)
        {
            IsLayoutPage = (_starMainPage as StarMainPage).LayoutPage != null && (_starMainPage as StarMainPage).ActPage == (_starMainPage as StarMainPage).LayoutPage;
        }

        /// <summary>
        /// A null selection becomes a null SelectedObject, and every getter then falls back to its
        /// default.
        /// </summary>
        protected override void SelectionChanged(StarObjectViewModelWrapper selection)
        {
            SelectedObject = selection?.StarObject;
        }

        /// <summary>
        /// Adds the chosen dimension to the no-sync list on the object. ItemsBasisObj uses the
        /// current list and LanravanObjBaseObj uses the Old list; each list is created when it is
        /// missing. Any other object type is ignored.
        /// </summary>
        private void AddNoSyncDimAction()
        {
            if (SelectedStarDim != null)
            {
                List<DimId> dimIdsList = null;
                // Only these two object types hold a no-sync list. Each keeps it in a different
                // property, and the list is created on first use.
                if (SelectedObject?.PresObj is ItemsBasisObj itemsBasisObj)
                {
                    if (itemsBasisObj.DimensionsWithoutElementSyncronisation == null)
                        itemsBasisObj.DimensionsWithoutElementSyncronisation = new List<DimId>();
                    dimIdsList = itemsBasisObj.DimensionsWithoutElementSyncronisation;
                }
                else if (SelectedObject?.PresObj is LanravanObjBaseObj lanravanObjBaseObj)
                {
                    if (lanravanObjBaseObj.DimensionsWithoutElementSyncronisationOld == null)
                        lanravanObjBaseObj.DimensionsWithoutElementSyncronisationOld = new List<DimId>();
                    dimIdsList = lanravanObjBaseObj.DimensionsWithoutElementSyncronisationOld;
                }


                // The list stays null for any other object type, so the action does nothing.
                if (dimIdsList != null)
                {

                    // Contains compares against instances looked up from the object's DimIds, so
                    // adding a dimension that is already listed changes nothing.
                    if (!ObjectNoSyncDims.Contains(SelectedStarDim))
                    {
                        dimIdsList.Add(SelectedStarDim.DimId);
                        OnPropertyChanged(nameof(ObjectNoSyncDims));
                    }

                    // The dimension is selected on the object side even when it was already
                    // listed, which also enables Remove.
                    SelectedObjectStarDim = SelectedStarDim;
                }
            }
        }

        /// <summary>
        /// Removes the chosen dimension from the object's no-sync list after a yes/no confirmation.
        /// It looks in the same list that AddNoSyncDimAction writes for the object's type.
        /// </summary>
        private void RemoveNoSyncDimAction()
        {
            if (SelectedObjectStarDim != null) 
            {
                List<DimId> dimIdsList = null;
                if (SelectedObject?.PresObj is ItemsBasisObj itemsBasisObj)
                {
                    dimIdsList = itemsBasisObj.DimensionsWithoutElementSyncronisation;
                }
                else if (SelectedObject?.PresObj is LanravanObjBaseObj lanravanObjBaseObj)
                {
                    dimIdsList = lanravanObjBaseObj.DimensionsWithoutElementSyncronisationOld;
                }

                // Finds the first stored DimId whose looked-up dimension equals the chosen one.
                // The list and the match are taken before the dialog opens, so the removal applies
                // to them even if the selection changes while the dialog is shown.
                var matchingDimId = dimIdsList?.Where(x => _starMainPage.MetaData.Dims.GetDimByDimId(x) == SelectedObjectStarDim)?.FirstOrDefault();

                if (matchingDimId != null) // Check if there's a match
                {
                    // Nothing changes before the user answers. A No answer or a closed dialog
                    // leaves the list as it was.
                    _dialogService.ShowDialogWithResultAsync(
                    new DialogPar()
                    {
                        Content = ResourceExtensions.GetLocalized("RemoveSelectedSyncDimension"),
                        DialogType = DialogType.YesNo,
                        CanMaximize = false,
                        CanResize = false,
                        DialogIcon = DialogIcon.Question
                    }).ContinueWith(dialogResult =>
                    {
                        if (dialogResult.Result == DialogResult.Yes)
                        {
                            // ContinueWith gets no scheduler here, so the continuation is not tied
                            // to the UI thread. The list edit and notifications are therefore
                            // passed to the dispatcher helper.
                            _dispatcher.Run(() =>
                            {
                                dimIdsList.Remove(matchingDimId);
                                OnPropertyChanged(nameof(ObjectNoSyncDims));
                                // After removal, the first remaining dimension becomes the choice,
                                // or null when the list is empty, which disables Remove.
                                SelectedObjectStarDim = ObjectNoSyncDims?.FirstOrDefault();
                                RemoveNoSyncDim.RaiseCanExecuteChanged();
                                DashboardDesignerHelper.Changed = true;
                                DashboardDesignerHelper.ChangedForCollaboration = true;
                            });
                        }
                    });
                }             
            }
        }

        /// <summary>
        /// Adds the chosen group's caption to the object's VisibilityUserGroups.
        /// </summary>
        private void AddGroupInvisibilityAction()
        {
            var selectedGroupCaption = GetGroupCaption(SelectedGrupInvisibility);
            // A null choice, or an item that is neither a string nor a UserGroup, ends the action
            // without changes.
            if (selectedGroupCaption == null) return;

            // The list is created on first use, so an object with no visibility rules can take its
            // first group.
            if (SelectedObject.PresObj.VisibilityUserGroups == null)
                SelectedObject.PresObj.VisibilityUserGroups = new List<string>();

            // A caption already in the list is not added again. For example, adding a group
            // caption twice leaves one entry and raises nothing the second time.
            if (!SelectedObject.PresObj.VisibilityUserGroups.Contains(selectedGroupCaption))
            {
                SelectedObject.PresObj.VisibilityUserGroups.Add(selectedGroupCaption);
                OnPropertyChanged(nameof(ObjectUserGroupsInvisibility));
                OnPropertyChanged(nameof(IsNegativeGroupVisibilityEnabled));
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }

            // The added or already present caption becomes the object-side choice, which also
            // enables Remove.
            SelectedObjectGroupInvisibility = selectedGroupCaption;
        }

        /// <summary>
        /// Removes the chosen caption from VisibilityUserGroups after a yes/no confirmation.
        /// </summary>
        private void RemoveGroupInvisibilityAction()
        {
            if (SelectedObjectGroupInvisibility == null) return;

            // Only a caption still present in the list opens the dialog.
            if (SelectedObject.PresObj.VisibilityUserGroups.Contains(SelectedObjectGroupInvisibility))
            {
                _dialogService.ShowDialogWithResultAsync(
                    new DialogPar()
                    {
                        Content = ResourceExtensions.GetLocalized("RemoveSelectedUserGroupInvisibility"),
                        DialogType = DialogType.YesNo,
                        CanMaximize = false,
                        CanResize = false,
                        DialogIcon = DialogIcon.Question
                    }).ContinueWith(dialogResult =>
                    {
                        if (dialogResult.Result == DialogResult.Yes)
                        {
                        // SelectedObject and SelectedObjectGroupInvisibility are read when this
                        // runs, not when the dialog opened, so the current choice is what gets
                        // removed.
                        _dispatcher.Run(() =>
                        {
                            SelectedObject.PresObj.VisibilityUserGroups.Remove(SelectedObjectGroupInvisibility);
                            OnPropertyChanged(nameof(ObjectUserGroupsInvisibility));
                            OnPropertyChanged(nameof(IsNegativeGroupVisibilityEnabled));
                            // The choice moves to the first remaining caption, or to null when
                            // none is left.
                            SelectedObjectGroupInvisibility = ObjectUserGroupsInvisibility?.FirstOrDefault();
                            DashboardDesignerHelper.Changed = true;
                            DashboardDesignerHelper.ChangedForCollaboration = true;
                            });
                        }
                    });
            }
        }

        /// <summary>
        /// Mirrors AddGroupInvisibilityAction using EnabledUserGroups: an unusable choice is
        /// ignored, the list is created on demand, duplicates are skipped and the caption is then
        /// selected.
        /// </summary>
        private void AddGroupDisablingAction()
        {
            var selectedGroupCaption = GetGroupCaption(SelectedGrupDisabling);
            if (selectedGroupCaption == null) return;

            if (SelectedObject.PresObj.EnabledUserGroups == null)
                SelectedObject.PresObj.EnabledUserGroups = new List<string>();

            if (!SelectedObject.PresObj.EnabledUserGroups.Contains(selectedGroupCaption))
            {
                SelectedObject.PresObj.EnabledUserGroups.Add(selectedGroupCaption);
                OnPropertyChanged(nameof(ObjectUserGroupsDisabling));
                OnPropertyChanged(nameof(IsNegativeGroupDisablingEnabled));
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }

            SelectedObjectGroupDisabling = selectedGroupCaption;
        }

        /// <summary>
        /// Mirrors RemoveGroupInvisibilityAction for EnabledUserGroups, with its own confirmation
        /// text.
        /// </summary>
        private void RemoveGroupDisablingAction()
        {
            if (SelectedObjectGroupDisabling == null) return;

            if (SelectedObject.PresObj.EnabledUserGroups.Contains(SelectedObjectGroupDisabling))
            {
                _dialogService.ShowDialogWithResultAsync(
                   new DialogPar()
                   {
                       Content = ResourceExtensions.GetLocalized("RemoveSelectedUserGroupDisabling"),
                       DialogType = DialogType.YesNo,
                       CanMaximize = false,
                       CanResize = false,
                       DialogIcon = DialogIcon.Question
                   }).ContinueWith(dialogResult =>
                   {
                       if (dialogResult.Result == DialogResult.Yes)
                       {
                           _dispatcher.Run(() =>
                           {
                               SelectedObject.PresObj.EnabledUserGroups.Remove(SelectedObjectGroupDisabling);
                               OnPropertyChanged(nameof(ObjectUserGroupsDisabling));
                               OnPropertyChanged(nameof(IsNegativeGroupDisablingEnabled));
                               SelectedObjectGroupDisabling = ObjectUserGroupsDisabling?.FirstOrDefault();
                               DashboardDesignerHelper.Changed = true;
                               DashboardDesignerHelper.ChangedForCollaboration = true;
                           });
                       }
                   });
            }
        }

        /// <summary>
        /// Turns a UserGroups item into the caption stored on the object. A string is returned
        /// as-is, a UserGroup gives its Caption, and anything else, including null, gives null.
        /// </summary>
        private string GetGroupCaption(object selectedGroup)
        {
            if (selectedGroup is string selectedGroupString)
            {
                return selectedGroupString;
            }
            else if (selectedGroup is UserGroup selectedGroupUserGroup)
            {
                return selectedGroupUserGroup.Caption;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Records that the chosen page belongs in the invisibility view. An existing record for
        /// the page is reused, so its Disabled flag is kept.
        /// </summary>
        private void AddPageInvisibilityAction()
        {
            // This call must come before the Add below. It creates ObjectPageVisibilitys when it
            // is null and returns null in that case.
            var pageInvisibility = GetObjectPageVisibility(SelectedPageNameInvisibility);

            if (pageInvisibility == null)
            {
                // Hidden is set to match the current view's filter. Positive mode sets Hidden true
                // and negative mode sets it false, so the record always lands in
                // ObjectPageInvisibility.
                pageInvisibility = new ObjectPageVisibility() { PageName = SelectedPageNameInvisibility, Hidden = !NegativePageInvisibility };
                SelectedObject.PresObj.ObjectPageVisibilitys.Add(pageInvisibility);
            }
            else
            {
                pageInvisibility.Hidden = !NegativePageInvisibility;
            }

            OnPropertyChanged(nameof(ObjectPageInvisibility));
            OnPropertyChanged(nameof(IsNegativePageInvisibilityEnabled));
            DashboardDesignerHelper.Changed = true;
            DashboardDesignerHelper.ChangedForCollaboration = true;

            // The record just written is selected when it shows in the view. Otherwise the last
            // entry in the view is selected, or null when the view is empty.
            if (ObjectPageInvisibility.Contains(pageInvisibility))
                SelectedObjectPageInvisibility = pageInvisibility;
            else
                SelectedObjectPageInvisibility = ObjectPageInvisibility?.LastOrDefault();

        }

        /// <summary>
        /// Removes the chosen page from the invisibility view after a yes/no confirmation. A record
        /// still needed by the disabling view is only changed, not deleted.
        /// </summary>
        private void RemovePageInvisibilityAction()
        {
            // The dialog opens only when the chosen record is still in the object's list.
            if (SelectedObject.PresObj.ObjectPageVisibilitys.Contains(SelectedObjectPageInvisibility))
            {
                _dialogService.ShowDialogWithResultAsync(
                    new DialogPar()
                    {
                        Content = ResourceExtensions.GetLocalized("RemoveSelectedPageInvisibility"),
                        DialogType = DialogType.YesNo,
                        CanMaximize = false,
                        CanResize = false,
                        DialogIcon = DialogIcon.Question
                    }).ContinueWith(dialogResult =>
                    {
                        if (dialogResult.Result == DialogResult.Yes)
                        {
                            _dispatcher.Run(() =>
                            {
                                // When the entry still shows in the disabling view, only the invisibility half is
                                // undone. Under negative mode the list shows entries with Hidden
                                // false, so setting Hidden to true drops the entry from that view.
                                // In positive mode Hidden is cleared instead.
                                if (SelectedObjectPageInvisibility.Disabled != NegativePageDisabling)
                                {
                                    if (NegativePageInvisibility) SelectedObjectPageInvisibility.Hidden = true;
                                    else SelectedObjectPageInvisibility.Hidden = false;
                                }
                                else
                                {
                                    // The record carries no rule the disabling view needs, so the
                                    // whole entry is dropped.
                                    SelectedObject.PresObj.ObjectPageVisibilitys.Remove(SelectedObjectPageInvisibility);
                                }

                                OnPropertyChanged(nameof(ObjectPageInvisibility));
                                OnPropertyChanged(nameof(IsNegativePageInvisibilityEnabled));
                                // The choice moves to the first entry left in the view, or to
                                // null.
                                SelectedObjectPageInvisibility = ObjectPageInvisibility?.FirstOrDefault();
                                DashboardDesignerHelper.Changed = true;
                                DashboardDesignerHelper.ChangedForCollaboration = true;
                            });
                        }
                    });
            }
        }

        /// <summary>
        /// Mirrors AddPageInvisibilityAction for Disabled. An existing record for the page is
        /// reused, so its Hidden flag survives.
        /// </summary>
        private void AddPageDisablingAction()
        {
            var pageInvisibility = GetObjectPageVisibility(SelectedPageNameDisabling);

            if (pageInvisibility == null)
            {
                // Disabled is set to match the disabling view's filter. Positive mode sets true
                // and negative mode sets false, so the new record appears in ObjectPageDisabling.
                pageInvisibility = new ObjectPageVisibility() { PageName = SelectedPageNameDisabling, Disabled = !NegativePageDisabling };
                SelectedObject.PresObj.ObjectPageVisibilitys.Add(pageInvisibility);
            }
            else
            {
                pageInvisibility.Disabled = !NegativePageDisabling;
            }

            OnPropertyChanged(nameof(ObjectPageDisabling));
            OnPropertyChanged(nameof(IsNegativePageDisablingEnabled));
            DashboardDesignerHelper.Changed = true;
            DashboardDesignerHelper.ChangedForCollaboration = true;

            // The written record is selected when the view contains it. Otherwise the last entry
            // in the view is selected, or null when the view is empty.
            if (ObjectPageDisabling.Contains(pageInvisibility))
                SelectedObjectPageDisabling = pageInvisibility;
            else
                SelectedObjectPageDisabling = ObjectPageDisabling?.LastOrDefault();
        }

        /// <summary>
        /// This mirrors RemovePageInvisibilityAction with the roles swapped. An entry that also shows
        /// in the invisibility view keeps its record, and only Disabled is changed so that it leaves the disabling
        /// view.
        /// </summary>
        private void RemovePageDisablingAction()
        {
            if (SelectedObject.PresObj.ObjectPageVisibilitys.Contains(SelectedObjectPageDisabling))
            {
                _dialogService.ShowDialogWithResultAsync(
                    new DialogPar()
                    {
                        Content = ResourceExtensions.GetLocalized("RemoveSelectedPageDisabling"),
                        DialogType = DialogType.YesNo,
                        CanMaximize = false,
                        CanResize = false,
                        DialogIcon = DialogIcon.Question
                    }).ContinueWith(dialogResult =>
                    {
                        if (dialogResult.Result == DialogResult.Yes)
                        {
                            _dispatcher.Run(() =>
                            {
                                // The record is in the invisibility view when Hidden differs from
                                // NegativePageInvisibility. For example, in negative invisibility
                                // mode a record with Hidden false gives false != true and is kept,
                                // with only Disabled changed.
                                if (SelectedObjectPageDisabling.Hidden != NegativePageInvisibility)
                                {
                                    if (NegativePageDisabling) SelectedObjectPageDisabling.Disabled = true;
                                    else SelectedObjectPageDisabling.Disabled = false;
                                }
                                else
                                {
                                    // The record is in neither view's way, so it is taken out of
                                    // the list.
                                    SelectedObject.PresObj.ObjectPageVisibilitys.Remove(SelectedObjectPageDisabling);
                                }

                                OnPropertyChanged(nameof(ObjectPageDisabling));
                                OnPropertyChanged(nameof(IsNegativePageDisablingEnabled));
                                DashboardDesignerHelper.Changed = true;
                                DashboardDesignerHelper.ChangedForCollaboration = true;
                                // The choice is reset after the flags are set. It moves to the
                                // first entry left in the disabling view, or to null.
                                SelectedObjectPageDisabling = ObjectPageDisabling?.FirstOrDefault();
                            });
                        }
                    });
            }
        }

        /// <summary>
        /// Finds the record for a page name, ignoring case through ToUpper; for example "home"
        /// matches "Home". With several matching records, only the first is returned. When the
        /// object has no list yet, an empty one is created and null is returned, so callers can add
        /// to it straight away.
        /// </summary>
        private ObjectPageVisibility GetObjectPageVisibility(string selectedPageName)
        {
            if (SelectedObject.PresObj.ObjectPageVisibilitys == null)
            {
                SelectedObject.PresObj.ObjectPageVisibilitys = new List<ObjectPageVisibility>();
                return null;
            }
            else
                return SelectedObject.PresObj.ObjectPageVisibilitys.Where(x => x.PageName.ToUpper() == selectedPageName.ToUpper()).FirstOrDefault();
        }
    }
}
