using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GalmeVo.WPF.CommonControls.Controls.Element;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.ViewModels.DashboardDesigner.Interfaces;
using GalmeVo.WPF.Wiring;
using BelveRio.Commanding;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using VelnoNia.PresInterfaces;
using CalvoVia.Project;
using Unity;
using Unity.Resolution;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner
{
    /// <summary>
    /// Project Settings sidebar view model.
    /// </summary>
    public class DashboardProjectTabViewModel : ADashboardDesignerLockedViewModelBase
    {
        private readonly ISelectableObjectsProvider _objectsProvider;

        /// <summary>
        /// Gets or sets the number of default elements.
        /// </summary>
        /// <value>
        /// The default elements count.
        /// </value>
        public int DefaultElementsCount
        {
            get
            {
                return this.defaultElementsCount;
            }

            set
            {
                if (this.defaultElementsCount != value)
                {
                    this.defaultElementsCount = value;
                    OnPropertyChanged(nameof(this.DefaultElementsCount));
                }
            }
        }

        /// <summary>
        /// Gets or sets the default elements.
        /// </summary>
        /// <value>
        /// The default elements.
        /// </value>
        public IEnumerable<CaptionObjectWrapper<PresElementSetting>> DefaultElements
        {
            get
            {
                return this.defaultElements;
            }

            set
            {
                // Callers always pass a fresh LINQ query, so the reference check passes on every
                // refresh and the list is rebuilt.
                if (!ReferenceEquals(this.defaultElements, value))
                {
                    // The sequence is copied into a list so the Where/Select runs once; otherwise
                    // every enumeration would build new wrappers, and caption edits made in
                    // EditElement would be lost. A null value throws here, which can happen when
                    // ElementSettings is null.
                    this.defaultElements =
                        value.ToList();
                    // The count comes from the project's full ElementSettings list, not from the
                    // filtered list just assigned, so entries without a caption or marked NotValid
                    // are still counted; with a null list the count is 0 and AnyDefaultElements is
                    // false.
                    DefaultElementsCount = _starMainPage.PresProject.ElementSettings?.Count ?? 0;
                    AnyDefaultElements = _starMainPage.PresProject.ElementSettings?.Count > 0;

                    OnPropertyChanged(nameof(this.DefaultElements));
                }
            }
        }



        /// <summary>
        /// Gets or sets the selected default element.
        /// </summary>
        /// <value>
        /// The selected default element.
        /// </value>
        public PresElementSetting SelectedDefaultElement
        {
            get { return _selectedDefaultElement; }
            set
            {
                Set(ref _selectedDefaultElement, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [hide current elements].
        /// </summary>
        /// <value>
        /// <c>true</c> if [hide current elements]; otherwise, <c>false</c>.
        /// </value>
        public bool HideCurrentElements
        {
            get
            {
                return _starMainPage.PresProject.HideActualElements;
            }

            set
            {
                _starMainPage.PresProject.HideActualElements = value;
                // Project-level setters mark the designer as changed; only some of them also raise
                // PropertyChanged.
                DashboardDesignerHelper.Changed = true;
            }
        }

        /// <summary>
        /// Gets or sets the mobile LANRAVAN objects with border
        /// </summary>
        /// <value>
        /// The mobile lanravan objects border.
        /// </value>
        public bool MobileLanravanObjectsNoBorder
        {
            get
            {
                // The flag is stored inverted: the property is true when the project setting
                // MobileLanravanObjectsNoBorder is false.
                return !_starMainPage.PresProject.MobileLanravanObjectsNoBorder;
            }

            set
            {
                _starMainPage.PresProject.MobileLanravanObjectsNoBorder = !value;
                DashboardDesignerHelper.Changed = true;
                // Every Lanravan object on the page is added again so it is redrawn with the new
                // border setting; the cast assumes the main page is a StarMainPage.
                foreach (StarObj allObj in _objectsProvider.SelectableObjects.Where(x => x.StarObject.LanravanObj != null).Select(x => x.StarObject))
                {
                    ((StarMainPage)_starMainPage).BuildPage.AddPageObject(allObj);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use layout page format].
        /// </summary>
        /// <value>
        /// <c>true</c> if [use layout page format]; otherwise, <c>false</c>.
        /// </value>
        public bool UseColorsOfLayoutPage
        {
            get
            {
                return _starMainPage.PresProject.UseLayoutPageFormat;
            }

            set
            {
                _starMainPage.PresProject.UseLayoutPageFormat = value;
                DashboardDesignerHelper.Changed = true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow screen scaling].
        /// </summary>
        /// <value>
        /// <c>true</c> if [allow screen scaling]; otherwise, <c>false</c>.
        /// </value>
        public bool AllowScreenScaling
        {
            get
            {
                return _starMainPage.PresProject.AllowAutoScaling;
            }

            set
            {
                _starMainPage.PresProject.AllowAutoScaling = value;
                DashboardDesignerHelper.Changed = true;
                OnPropertyChanged(nameof(this.AllowScreenScaling));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [force screen scaling].
        /// </summary>
        /// <value>
        /// <c>true</c> if [force screen scaling]; otherwise, <c>false</c>.
        /// </value>
        public bool ForceScreenScaling
        {
            get
            {
                return _starMainPage.PresProject.ForceScaling;
            }

            set
            {
                _starMainPage.PresProject.ForceScaling = value;
                DashboardDesignerHelper.Changed = true;
            }
        }

        /// <summary>
        /// Gets or sets the maximum width of the scalling.
        /// </summary>
        /// <value>
        /// The maximum width of the scalling.
        /// </value>
        public int BaseWidth
        {
            get
            {
                return _starMainPage.PresProject.AutoScaleBasisX;
            }
            set
            {
                // The value goes straight to the project with no range check, so zero or negative
                // widths are stored as given.
                _starMainPage.PresProject.AutoScaleBasisX = value;
                OnPropertyChanged("BaseWidth");
                DashboardDesignerHelper.Changed = true;
            }
        }

        /// <summary>
        /// Gets or sets the height of the base.
        /// </summary>
        /// <value>
        /// The height of the base.
        /// </value>
        public int BaseHeight
        {
            get
            {
                return _starMainPage.PresProject.AutoScaleBasisY;
            }
            set
            {
                _starMainPage.PresProject.AutoScaleBasisY = value;
                OnPropertyChanged("BaseHeight");
                DashboardDesignerHelper.Changed = true;
            }
        }

        /// <summary>
        /// Sets a value indicating whether DefaultElements.Count > 0.
        /// </summary>
        public bool AnyDefaultElements
        {
            get
            {
                return this.anyDefaultElements;
            }

            set
            {
                if (anyDefaultElements != value)
                {
                    this.anyDefaultElements = value;
                    OnPropertyChanged(nameof(AnyDefaultElements));
                }
            }
        }

        /// <summary>
        /// Sets a value indicating whether the history can be shown.
        /// </summary>
        public bool CanShowHistory
        {
            get
            {
                return this.canShowHistory;
            }

            set
            {
                if (this.canShowHistory != value)
                {
                    this.canShowHistory = value;
                    OnPropertyChanged(nameof(this.CanShowHistory));
                }
            }
        }

        /// <summary>
        /// Gets or sets the add element command.
        /// </summary>
        /// <value>
        /// The add element command.
        /// </value>
        public RelayCommand AddElementCommand { get; set; }

        /// <summary>
        /// Gets or sets the edit element command.
        /// </summary>
        /// <value>
        /// The edit element command.
        /// </value>
        public RelayCommand EditElementCommand { get; set; }

        /// <summary>
        /// Gets or sets the remove element command.
        /// </summary>
        /// <value>
        /// The remove element command.
        /// </value>
        public RelayCommand RemoveElementCommand { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DashboardProjectTabViewModel" /> class.
        /// </summary>
        /// <param name="starSettings">The star settings.</param>
        /// <param name="_starMainPage">The star main page.</param>
        /// <param name="dashboardEvents">The dashboard events.</param>
        public DashboardProjectTabViewModel(IStarSettings starSettings, IStarMainPage _starMainPage,
            DashboardDesignerEvents dashboardEvents,
            ISelectableObjectsProvider objectsProvider)
            : base(starSettings, _starMainPage)
        {
            _objectsProvider = objectsProvider;
            DefaultElements = _starMainPage.PresProject.ElementSettings?
                .Where(x => x.ElementCaption != null && !x.NotValid)
                .Select(x => new CaptionObjectWrapper<PresElementSetting>
                {
                    Item = x,
                    Caption = GetDefaultElementCaption(x)
                });
            DefaultElementsCount = _starMainPage.PresProject.ElementSettings?.Count ?? 0;
            // Selects the first visible element, or null when none passes the filter.
            SelectedDefaultElement = DefaultElements?.FirstOrDefault()?.Item;
            // The public field is set only after the list is built; until then the members read
            // the main page through _starMainPage.
            this.starMainPage = _starMainPage;
            CanShowHistory = starMainPage.PresProject.DeveloperHistories?.Count > 0;
            this.AddElementCommand = new RelayCommand(this.AddElement);
            this.EditElementCommand = new RelayCommand(this.EditElement);
            this.RemoveElementCommand = new RelayCommand(this.RemoveElement);
            // The dialog service is taken from the global container rather than injected; the
            // commands above depend on it.
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
        }

        /// <summary>
        /// Gets the caption default element.
        /// </summary>
        /// <param name="elementSetting">The element setting.</param>
        /// <returns></returns>
        private string GetDefaultElementCaption(PresElementSetting elementSetting)
        {
            var caption = string.Empty;
            // When the view id or the dimension caption is missing, the caption is built as
            // "DimCaption/ElementCaption" from the metadata, or just the element caption when the
            // dimension is not found. Otherwise it looks like "Sales [Dim:Region.V1]".
            if (string.IsNullOrEmpty(elementSetting.DimId.ViewId) || string.IsNullOrEmpty(elementSetting.DimCaption))
            {
                var dimension = _starMainPage.MetaData.Dims
                    .GetDimByDimId(elementSetting.DimId);
                if (dimension != null) caption = dimension.Caption + "/";
                caption += elementSetting.ElementCaption;
            }
            else
            {
                caption = $"{elementSetting.ElementCaption} [Dim:{elementSetting.DimCaption}.{elementSetting.DimId.ViewId}]";
            }
            return caption;
        }

        /// <summary>
        /// Adds the element.
        /// </summary>
        internal void AddElement()
        {
            var dims = starMainPage.MetaData.Dims;

            // This result is not used below; the dialog gets the full dimension set.
            var dimension = _selectedDefaultElement == null
                ? starMainPage.MetaData.Dims.FirstOrDefault()
                : starMainPage.MetaData.Dims
                .GetDimByDimId(_selectedDefaultElement.DimId);
            var elementsControl = new ElementsDialog();
            elementsControl.Init(dims,
                DefaultElements,
                starMainPage.MetaData.Databases.Count > 1,
                null);
            elementsControl.allowDoubleClick = true;
            // The async dialog is waited on synchronously on the UI thread; this relies on the
            // dialog service completing without needing this thread to be free.
            var dialogResult = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = elementsControl,
                DialogType = DialogType.OKCancel,
                CanMaximize = false,
                CanDownSize = false,
                Height = 700,
                Width = 800,
                CanExecuteOkFunc = elementsControl.canExecute
            }).ConfigureAwait(true)
                .GetAwaiter().GetResult();
            if (dialogResult == DialogResult.Ok)
            {
                var newDefaultElement = new PresElementSetting
                {
                    DimCaption = elementsControl.StarDimSelected.Caption,
                    DimId = elementsControl.StarDimSelected.DimId,
                    ElementCaption = elementsControl.StarElementSelected.Caption,
                    ElementID = elementsControl.StarElementSelected.ID
                };
                if (_starMainPage.PresProject.ElementSettings == null)
                {
                    _starMainPage.PresProject.ElementSettings = new List<PresElementSetting>();
                }
                _starMainPage.PresProject.ElementSettings.Add(newDefaultElement);
                DefaultElements = _starMainPage.PresProject.ElementSettings?
                    .Where(x => x.ElementCaption != null && !x.NotValid)
                    .Select(x => new CaptionObjectWrapper<PresElementSetting>
                    {
                        Item = x,
                        Caption = GetDefaultElementCaption(x)
                    });
                // After an add, the new entry is selected; it is last because Add appends to the
                // list.
                SelectedDefaultElement = DefaultElements?.LastOrDefault()?.Item;
                _starMainPage.PresProject.Changed = true;
                DashboardDesignerHelper.Changed = true;
            }
        }

        /// <summary>
        /// Edits the element.
        /// </summary>
        internal async void EditElement()
        {
            var dims = starMainPage.MetaData.Dims;
            if (_selectedDefaultElement == null)
            {
                return;
            }
            Mouse.OverrideCursor = Cursors.Wait;
            // SelectedDefaultElement must be non-null here. A missing dimension caption is filled
            // from the connector's metadata, and that dimension must exist.
            if (string.IsNullOrEmpty(_selectedDefaultElement.DimCaption))
            {
                var dimension = _starMainPage.WcfConnector.ExtendedUserInfos
                    .MetaData.Dims.GetDimByDimId(_selectedDefaultElement.DimId);
                _selectedDefaultElement.DimCaption = dimension.Caption;
            }
            var editControl = new ElementsDialog();
            editControl.allowDoubleClick = true;
            // The wait cursor stays set until loading finishes; if InitAsync throws, the cursor is
            // never reset.
            await editControl.InitAsync(dims, _selectedDefaultElement,
                    DefaultElements,
                    _starMainPage.MetaData.Databases.Count > 1)
                    .ConfigureAwait(true);
            Mouse.OverrideCursor = null;
            var dialogResult = await _dialogService.ShowDialogWithResultAsync(new DialogPar
            {

                Content = editControl,
                DialogType = DialogType.OKCancel,
                CanMaximize = false,
                CanDownSize = false,
                Height = 500,
                Width = 800,
                CanExecuteOkFunc = editControl.canExecute
            }).ConfigureAwait(true);
            if (dialogResult == DialogResult.Ok)
            {
                SelectedDefaultElement.ElementCaption = editControl.StarElementSelected.Caption;
                SelectedDefaultElement.ElementID = editControl.StarElementSelected.ID;
                SelectedDefaultElement.DimCaption = editControl.StarDimSelected.Caption;
                SelectedDefaultElement.DimId = editControl.StarDimSelected.DimId;
                // The wrapper's caption is updated in place rather than rebuilding the list, so
                // the selection is kept. This works only because DefaultElements holds
                // materialized wrappers.
                var wrapper = DefaultElements.Where(x => x.Item == SelectedDefaultElement)
                    .FirstOrDefault();
                if (wrapper != null)
                {
                    wrapper.Caption = GetDefaultElementCaption(SelectedDefaultElement);
                }
                _starMainPage.PresProject.Changed = true;
                DashboardDesignerHelper.Changed = true;
            }
        }

        /// <summary>
        /// Removes the element.
        /// </summary>
        internal void RemoveElement()
        {
            var result = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {

                Content = ResourceExtensions.GetLocalized("RemoveSingleEntry"),
                DialogType = DialogType.YesNo,
                IsOkButtonDefault = false,
                CanMaximize = false,
                CanResize = false,
                DialogIcon = BelveRio.Infrastructure.DialogIcon.Question
            }).ConfigureAwait(true).GetAwaiter().GetResult();
            if (result == DialogResult.Ok)
            {
                // Remove does nothing when the selection is null or not in the list, or when
                // ElementSettings is null.
                _starMainPage.PresProject.ElementSettings?
                    .Remove(_selectedDefaultElement);
                DefaultElements = _starMainPage.PresProject.ElementSettings?
                    .Where(x => x.ElementCaption != null && !x.NotValid)
                    .Select(x => new CaptionObjectWrapper<PresElementSetting>
                    {
                        Item = x,
                        Caption = GetDefaultElementCaption(x)
                    });
                // After a removal, the selection moves to the first remaining element, or to null.
                SelectedDefaultElement = DefaultElements?.FirstOrDefault()?.Item;
                _starMainPage.PresProject.Changed = true;
                DashboardDesignerHelper.Changed = true;
            }
        }

        /// <summary>
        /// The counter for detect element for AutoScaleBasis
        /// </summary>
        public void DetectAutoScaleBasis()
        {
            if (_starMainPage?.PresProject != null)
            {
                // Both pages feed the same maximum, so the base size covers the layout page and
                // the just-loaded page. For example, objects ending at 1200 and 1920 give a width
                // of 1920.
                int xScale = 0, yScale = 0;
                getScale(((StarPage)_starMainPage.GetLayoutPage()).PresPage, ref xScale, ref yScale);
                getScale(((StarMainPage)_starMainPage).JustLoadedPage, ref xScale, ref yScale);
                // When no object has a positive extent, the existing base size is left unchanged.
                if (xScale > 0)
                {
                    BaseWidth = xScale;
                }
                if (yScale > 0)
                {
                    BaseHeight = yScale;
                }
            }

        }

        /// <summary>
        /// Return x and y
        /// </summary>
        /// <param name="_page"></param>
        /// <param name="xScale"></param>
        /// <param name="yScale"></param>
        private static void getScale(CalvoVia.Project.PresPageS _page, ref int xScale, ref int yScale)
        {
            // Each object's right edge (Left+Width) and bottom edge (Top+Height) raise the running
            // maxima, which are never lowered, so the result can only grow.
            if (_page is not null)
            {
                foreach (var po in _page.PageObjects)
                {
                    if (xScale < po.Left + po.Width)
                    {
                        xScale = po.Left + po.Width;
                    }
                    if (yScale < po.Top + po.Height)
                    {
                        yScale = po.Top + po.Height;
                    }
                }
            }
        }

        private readonly IDialogService _dialogService;
        public IStarMainPage starMainPage;

        private int defaultElementsCount;
        private IEnumerable<CaptionObjectWrapper<PresElementSetting>> defaultElements;
        private PresElementSetting _selectedDefaultElement;
        private bool anyDefaultElements;
        private bool canShowHistory;
    }
}
