/*
 * Dialog in which the user picks subset elements for a single dimension through the embedded
 * subsetPanel1. The public constructors store the dimension, the initial elements, the object and
 * the level, resolve an IQueryHelper from the static Unity container and start the panel's
 * asynchronous Init. That task is exposed as Initialization so callers can await it. Pressing
 * Enter validates through GetData and sets DialogResult to OK on success; F1 opens help. GetData
 * reads the panel's check and its selected elements, rejects an empty selection unless the dialog
 * serves several slicers, and stores the elements in SelectedSubsetElements.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Models;
using VelnoNia;
using VelnoNia.PresInterfaces;
using CalvoVia.MetaInfos;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalmeVo.WPF.Localization;
using Unity;

namespace GalmeVo.WPF.CommonControls.Controls.SubsetOneDim
{
    public partial class SubsetOneDimDialog : UserControl, VelnoNia.IAsyncInitialization
    {
        /// <summary>
        /// Dimension whose elements the panel offers. It is set only by the constructor and exposed
        /// as LanravanDim.
        /// </summary>
        private readonly StarDim mikdim;

        internal StarDim LanravanDim
        {
            get { return mikdim; }
        }

        /// <summary>
        /// Starts as the list passed to the constructor. It is replaced by the panel's list after
        /// each GetData call that passes the empty-selection check.
        /// </summary>
        private List<StarSubsetElement> _selectedSubsetElements;

        public List<StarSubsetElement> SelectedSubsetElements
        {
            get => _selectedSubsetElements;
        }

        internal object ClickedObject { get; set; }

        internal bool IsCol { get; set; }

        internal bool IsStarShip { get; set; }

        internal bool IsMultiSelect { get; set; }

        /// <summary>
        ///     Gibt an ob Extensions im Dialog verfügbar sind!
        /// </summary>
        public bool CanExtensions { get; set; }

        /// <summary>
        /// Defaults to -1 and takes ebeneIn from the main constructor; the shorter public
        /// constructor passes -1.
        /// </summary>
        public int Ebene
        {
            get => ebene;
            set => ebene = value;
        }

        private int ebene = -1;

        /// <summary>
        /// Only ever assigned null in this class, and handed to the panel in that state.
        /// </summary>
        private readonly StarElement[] slicers;

        private readonly string subsetCaption;
        /// <summary>
        /// The initializer value of true survives only with the parameterless constructor; the
        /// public constructors set it to false.
        /// </summary>
        private readonly bool showOnlyEnglish = true;
        private readonly IStarObj starObj;
        private bool showForMultipleSlicers;

        /// <summary>
        /// Every public constructor chains here, so the key and load handlers and CanExtensions are
        /// in place before any field is set.
        /// </summary>
        internal SubsetOneDimDialog()
        {
            this.InitializeComponent();
            this.KeyDown += this.DialogKeyDown;
            Loaded += DialogLoaded;
            CanExtensions = true;
        }

        /// <summary>
        /// All fields are assigned before Initialize starts, because Initialize reads mikdim,
        /// slicers, starObj and showOnlyEnglish.
        /// </summary>
        public SubsetOneDimDialog(IStarMainPage starMainPageIn, StarCube cube, StarDim lanravanDimIn,
            bool showForMultipleSlicersIn, List<StarSubsetElement> subsetElementsIn, IStarObj starObjIn, int ebeneIn,
            bool showExclusionsButtonIn = true, bool isEditMode = false,
            StarSubsetExtension starSubsetExtension = null, bool initForRuntimeIn = false
        ) : this()
        {
            this.IsCol = false;
            this.IsMultiSelect = false;
            this.mikdim = lanravanDimIn;
            this._selectedSubsetElements = subsetElementsIn;
            this.subsetCaption = "";
            this.slicers = null;
            this.showOnlyEnglish = false;
            starObj = starObjIn;
            this.ebene = ebeneIn;
            this.showForMultipleSlicers = showForMultipleSlicersIn;
            // Resolve fails if the container has no IQueryHelper registration.
            var queryhelper = CommonControlsStaticInstances.Container.Resolve<IQueryHelper>();
            // The task is not awaited here, so the panel may still be loading when the constructor
            // returns.
            Initialization = Initialize(starMainPageIn, cube, subsetElementsIn, queryhelper, showForMultipleSlicers
                , showExclusionsButtonIn, isEditMode, starSubsetExtension, initForRuntimeIn);
        }

        /// <summary>
        /// Passes -1 for the level and leaves initForRuntimeIn at the main constructor's default of
        /// false.
        /// </summary>
        public SubsetOneDimDialog(IStarMainPage starMainPageIn, StarCube cube, StarDim lanravanDimIn,
            bool showForMultipleSlicers, List<StarSubsetElement> subsetElementsIn, IStarObj starObjIn,
            bool showExclusionsButtonIn = true, bool isEditMode = false, StarSubsetExtension starSubsetExtension = null)
            : this(starMainPageIn, cube, lanravanDimIn, showForMultipleSlicers, subsetElementsIn, starObjIn, -1
                , showExclusionsButtonIn, isEditMode, starSubsetExtension)
        {
        }

        #region implement IAsyncInitialization

        public Task Initialization { get; private set; }

        /// <summary>
        /// The only caller passes every argument, so the default of true for initForRuntimeIn never
        /// applies.
        /// </summary>
        private async Task Initialize(IStarMainPage starMainPageIn, StarCube cube,
            List<StarSubsetElement> subsetElementsIn, IQueryHelper queryHelper, bool showForMultipleSlicersIn,
            bool showExclusionsButtonIn = true, bool isEditMode = false,
            StarSubsetExtension starSubsetExtension = null, bool initForRuntimeIn = true)
        {
            await subsetPanel1.Init(starMainPageIn, cube, queryHelper, showForMultipleSlicersIn, mikdim
                , subsetElementsIn, slicers, false
                , Subset.ESubsetPanelType.OneDim, starObj, OpenSubsetButtonDelegateFkt, showOnlyEnglish
                , showExclusionsButtonIn, isEditMode, starSubsetExtension, initForRuntimeIn);
        }

        #endregion implement IAsyncInitialization

        private void OpenSubsetButtonDelegateFkt(StarSubset subsetIn)
        {
        }

        /// <summary>
        /// The handler is async void, so Handled is set before the await; after the await, the key
        /// event has already finished routing.
        /// </summary>
        private async void DialogKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    e.Handled = true;
                    if (await GetData())
                    {
                        // DialogResult is set only on success; a failed check leaves it unchanged.
                        DialogResult = MessageBoxResult.OK;
                    }

                    e.Handled = true;
                    break;

                case Key.F1:
                    ShowHelp();
                    e.Handled = true;
                    break;
            }
        }

        private void ShowHelp()
        {
            StarNavigationUtilities.ShowHelp("LANRAVAN_Starlight/AdHoc-Analyse/Subset_Definition/Dialog_Subset-Auswahl.htm");
        }

        public MessageBoxResult DialogResult { get; set; }
        private void DialogLoaded(object sender, RoutedEventArgs e)
        {
            // Background priority delays focusing until pending layout and rendering are done, so
            // the dialog can take keyboard focus and receive Enter and F1.
            Dispatcher.BeginInvoke(SetFocusUpdateLayout, System.Windows.Threading.DispatcherPriority.Background);
        }
        private void SetFocusUpdateLayout()
        {
            Focus();
            UpdateLayout();
        }
        /// <summary>
        /// Has the same side effects as GetData, including the message box and the update of
        /// SelectedSubsetElements.
        /// </summary>
        public async Task<bool> IsDataOk()
        {
            return await GetData();
        }

        /// <summary>
        /// Returns false if subsetPanel1 is null. Example: if the panel returns no elements and
        /// showForMultipleSlicers is false, a message is shown, false is returned and the previous
        /// selection stays. Otherwise the elements are stored even when the panel's check fails,
        /// and the method returns that check's result.
        /// </summary>
        private async Task<bool> GetData()
        {
            var getDataOk = false;
            if (subsetPanel1 != null)
            {
                getDataOk = await subsetPanel1.IsDataOk();
                var elements = await subsetPanel1.GetSelectedSubsetElements();
                if (elements.Count == 0 && !showForMultipleSlicers)
                {
                    MessageBox.Show("Es muss mindestens ein Subset-Element definiert sein.".GetLocalized());
                    return false;
                }

                _selectedSubsetElements = elements;
            }

            return getDataOk;
        }
    }
}
