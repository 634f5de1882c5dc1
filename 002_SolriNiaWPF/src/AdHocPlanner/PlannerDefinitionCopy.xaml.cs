/*
 * A WPF settings control that lets the user edit how a StarPlannerDef copies planner data: the
 * copy type, where the forecast period comes from, the rolling-actual flag, currency and
 * subsystem, and reference elements. The caller hands over the helper, result, definition and
 * dialog service through the four-argument SetData, then calls Init. Init fills the combo boxes
 * from the cube's dimensions and sets the controls from the definition's flags. After that, the
 * radio button, checkbox and combo box handlers write each change straight into the shared
 * PlannerDef object. UpdateData and GetData add only the forecast dataset id, which no handler
 * writes.
 */
#nullable disable
using DevExpress.Xpf.Map;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Controls;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using VelnoNia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Planner;
using Syncfusion.Windows.Shared;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.Primitives;

namespace SolriNia.WPF.AdHocPlanner
{
    /// <summary>
    /// Interaction logic for PlannerDefinitionCopy.xaml
    /// </summary>
    public partial class PlannerDefinitionCopy : UserControl, ISettingsView<StarPlannerDef>, IDisposable, IInitializableSettingsView
    {
        #region Private Fields

        /// <summary>
        /// The definition being edited. Handlers change it in place, so the caller's object sees
        /// each edit without a separate save step.
        /// </summary>
        StarPlannerDef rtPlannerDef;
        AllPowerResult rtAllPowerResult;
        IStarHelper starHelper;
        /// <summary>
        /// Resolved from AllPowerResult in the four-argument SetData. Every combo fill reads its
        /// dimensions from this cube.
        /// </summary>
        StarCube starcube;
        IDialogService dialogService;

        /// <summary>
        /// Makes Dispose release the handle at most once.
        /// </summary>
        bool rtDisposed = false;

        #endregion

        #region Public Properties

        public AllPowerResult AllPowerResult
        {
            get { return rtAllPowerResult; }
            set { rtAllPowerResult = value; }
        }

        public StarPlannerDef PlannerDef
        {
            get { return rtPlannerDef; }
            set { rtPlannerDef = value; }
        }

        public IStarHelper StarHelper
        {
            get { return starHelper; }
            set { starHelper = value; }
        }

        public IDialogService DialogService
        {
            get => dialogService;
            set => dialogService = value;
        }

        #endregion
        #region Private Fields

        /// <summary>
        /// Owned handle that Dispose(true) releases.
        /// </summary>
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        #endregion
        #region Constructor

        /// <summary>
        /// Localize must run after InitializeComponent, because the named controls exist only once
        /// it has run.
        /// </summary>
        public PlannerDefinitionCopy()
        {
            InitializeComponent();
            Localize();
        }

        /// <summary>
        /// Sets captions from localization keys. Init later replaces btnRefElements' caption with a
        /// count when a reference cell exists.
        /// </summary>
        private void Localize()
        {

            lbCopyType.Content = "CopyType".GetLocalized();
            rbCopyTypeHochrechnung.Content = "CreateExtrapolation".GetLocalized();
            rbCopyTypePrognose.Content = "CreateForecast".GetLocalized();
            rbMonthlyEqual.Content = "YearValue2Month".GetLocalized();
            rbMonthWithKeys.Content = "SpreadYearValue".GetLocalized();
            lbSettingsForExt.Content = "SettingsForExtrapolation".GetLocalized();
            lbDetermOfLastFill.Content = "DeterminationOfLastFill".GetLocalized();
            rbFromHeader.Content = "FromHeaderElements".GetLocalized();
            rbRowCol.Content = "FromRowCol".GetLocalized();
            rbFixPeriod.Content = "FixedPeriod".GetLocalized();
            lbCopyOfElementWithCurrencies.Content = "CopyOfElementWithCurrencies".GetLocalized();
            lbSelectedValue.Content = "LimitCopying2Local".GetLocalized();
            cbRolled.Content = "Rolled".GetLocalized();
            btnRefElements.Content = "RefElements".GetLocalized();
        }

        #endregion

        #region ISettingsView<StarPlannerDef> Implementations

        /// <summary>
        /// Writes the forecast dataset selection into PlannerDef, then passes that same object to
        /// the callback. A null callback is skipped.
        /// </summary>
        public void UpdateData(Action<StarPlannerDef> afterUpdateAction)
        {
            UpdatePlannerDef();
            if (afterUpdateAction != null)
            {
                afterUpdateAction(this.PlannerDef);
            }
        }
        public void UpdateDataTileControl()
        {

        }
        /// <summary>
        /// Replaces the edited definition with the one passed in, then writes the forecast dataset
        /// selection into it, so the caller's object receives SecondDatasetId.
        /// </summary>
        public void GetData(StarPlannerDef pmStarPlannerDef)
        {
            this.PlannerDef = pmStarPlannerDef;
            UpdatePlannerDef();
        }

        /// <summary>
        /// RbAll_Checked enables cmbTypePrognose only for rbCopyTypePrognose and disables it for
        /// every other copy type. For any other type, SecondDatasetId is left as it is. It is also
        /// left unchanged when the selected item carries no StarElement.
        /// </summary>
        private void UpdatePlannerDef()
        {
            if (cmbTypePrognose.IsEnabled)
            {
                ComboBoxItem curCbi = cmbTypePrognose.SelectedItem as ComboBoxItem;
                if (curCbi != null)
                {
                    StarElement se = curCbi.DataContext as StarElement;
                    if (se != null)
                    {
                        PlannerDef.SecondDatasetId = se.ID;
                    }
                }
            }
        }

        /// <summary>
        /// Swaps only the definition and resolves no cube. Init therefore still needs StarHelper
        /// and starcube from the four-argument overload.
        /// </summary>
        public void SetData(StarPlannerDef pmStarPlannerDef)
        {
            this.PlannerDef = pmStarPlannerDef;
        }

        public void SetData(IStarHelper pmStarHelper, AllPowerResult pmAllPowerResult, StarPlannerDef pmStarPlannerDef, IDialogService _dialogService)
        {
            this.StarHelper = pmStarHelper;
            this.AllPowerResult = pmAllPowerResult;
            this.PlannerDef = pmStarPlannerDef;
            // Runs after AllPowerResult is assigned because GetCube reads it. StarHelper must
            // already be non-null here.
            this.starcube = StarHelper.GetCube(AllPowerResult);
            DialogService = _dialogService;
        }

        #endregion

        #region Init
        /// <summary>
        /// Fills the combos even when PlannerDef is null, then stops before touching any control
        /// state. Combos must be filled before the selections below, which search their items.
        /// </summary>
        public void Init()
        {
            FillAllCombos();

            if (PlannerDef == null)
            {
                return;
            }

            // Flags are tested in a fixed priority order: DoForecast, DoPrognosis, MonthlyEqual,
            // MonthWithKeys. The first true flag picks the button, and rbOne2One is chosen when
            // none is set. For example, DoForecast and MonthlyEqual both true selects
            // rbCopyTypePrognose.
            if (PlannerDef.DoForecast)
            {
                rbCopyTypePrognose.IsChecked = true;
                PanelSettings.IsEnabled = true;
            }
            else
            {
                if (PlannerDef.DoPrognosis)
                {
                    rbCopyTypeHochrechnung.IsChecked = true;
                    PanelSettings.IsEnabled = true;
                }
                else
                {
                    if (PlannerDef.MonthlyEqual)
                    {
                        rbMonthlyEqual.IsChecked = true;
                    }
                    else
                    {
                        if (PlannerDef.MonthWithKeys)
                        {
                            rbMonthWithKeys.IsChecked = true;
                            btnRefElements.IsEnabled = true;
                        }
                        else
                        {
                            rbOne2One.IsChecked = true;
                        }
                    }
                }
            }

            // Sets the checkbox in both directions, so a reused control never keeps a stale check.
            if (PlannerDef.RollingActual)
            {
                cbRolled.IsChecked = true;
            }
            else
            {
                cbRolled.IsChecked = false;
            }

            // Each of the three period types maps to one radio button, and any other value leaves
            // them untouched. Only FixedPeriod enables cmbFixedPeriod.
            if (PlannerDef.CopyForecastPeriodType == ECopyForecastPeriodType.HeaderElementAttr)
            {
                rbFromHeader.IsChecked = true;
            }
            else
            {
                if (PlannerDef.CopyForecastPeriodType == ECopyForecastPeriodType.RowColTraverse)
                {
                    rbRowCol.IsChecked = true;
                }
                else
                {
                    if (PlannerDef.CopyForecastPeriodType == ECopyForecastPeriodType.FixedPeriod)
                    {
                        rbFixPeriod.IsChecked = true;
                        cmbFixedPeriod.IsEnabled = true;
                    }
                }
            }

            // Uses the singular key only for exactly one id and the plural otherwise: 0 gives "0
            // RefElements", 1 gives "1 RefElement", 3 gives "3 RefElements". With no reference
            // cell, the singular key is shown without a count.
            if (PlannerDef.SplashReferenceCell != null)
            {
                if (PlannerDef.SplashReferenceCell.ElementIds.Count == 1)
                {
                    btnRefElements.Content = PlannerDef.SplashReferenceCell.ElementIds.Count + " " + "RefElement".GetLocalized();
                }
                else
                {
                    btnRefElements.Content = PlannerDef.SplashReferenceCell.ElementIds.Count + " " + "RefElements".GetLocalized();
                }
            }
            else
            {
                btnRefElements.Content = ("RefElement").GetLocalized();
            }
            // Stored ids select the matching combo items. An empty id leaves the freshly filled
            // combo unselected.
            if (!String.IsNullOrEmpty(PlannerDef.SecondDatasetId))
            {
                StarNavigationUtilities.SelectActStarElementInComboBox(cmbTypePrognose, PlannerDef.SecondDatasetId, false);
            }

            if (!String.IsNullOrEmpty(PlannerDef.ActPeriodId))
            {
                StarNavigationUtilities.SelectActStarElementInComboBox(cmbFixedPeriod, PlannerDef.ActPeriodId, false);
            }

            // A stored currency shows the subsystem panel. Without one, index 0 is selected, and
            // CmbCurrency_SelectionChanged treats index 0 as no currency. When FillcmbCurrency
            // attached that handler, this selection runs it and also clears CySsId.
            if (!String.IsNullOrEmpty(PlannerDef.CymemId))
            {
                StarNavigationUtilities.SelectActStarElementInComboBox(cmbCurrency, PlannerDef.CymemId, false);
                PanelSubsystem.Visibility = Visibility.Visible;
            }
            else
            {
                cmbCurrency.SelectedIndex = 0;
                PanelSubsystem.Visibility = Visibility.Collapsed;
            }

            // Runs after the currency selection, whose handler resets cmbSubsystem to index 0, so
            // a stored CySsId is applied last.
            if (!String.IsNullOrEmpty(PlannerDef.CySsId))
            {
                StarNavigationUtilities.SelectActStarElementInComboBox(cmbSubsystem, PlannerDef.CySsId, false);
            }
        }

        /// <summary>
        /// Each fill clears its combo first, so calling Init again does not duplicate items.
        /// </summary>
        private void FillAllCombos()
        {
            FillcmbCreateForcast();
            FillcmbFixedPeriod();
            FillcmbCurrency();
            FillcmbSubsystem();
        }

        /// <summary>
        /// Offers the elements of the cube's Time dimension. If no such dimension is found, the
        /// combo stays empty.
        /// </summary>
        private void FillcmbCreateForcast()
        {
            cmbTypePrognose.Items.Clear();

            var cmbTypePrognoseDim = StarHelper.GetDimFromDimType(starcube, EStarDimType.Time, true);
            if (cmbTypePrognoseDim == null)
            {
                return;
            }

            PlannerActionUtils.AddAllComboItems(cmbTypePrognoseDim, cmbTypePrognose, false);
        }

        private void FillcmbFixedPeriod()
        {
            cmbFixedPeriod.Items.Clear();
            var cmbFixedPeriodDim = StarHelper.GetDimFromDimType(starcube, EStarDimType.Period, true);
            if (cmbFixedPeriodDim == null)
            {
                return;
            }
            PlannerActionUtils.AddAllComboItems(cmbFixedPeriodDim, cmbFixedPeriod, false);
        }

        /// <summary>
        /// Detaches the handler before clearing, so the clear and refill do not write transient
        /// selections into PlannerDef. The handler is reattached only when more than one item
        /// exists. With zero or one item, the combo is disabled and changes no ids.
        /// </summary>
        private void FillcmbCurrency()
        {
            cmbCurrency.SelectionChanged -= CmbCurrency_SelectionChanged;
            cmbCurrency.Items.Clear();

            var cmbCurrencyDim = StarHelper.GetDimFromDimType(starcube, EStarDimType.Currency, true);
            if (cmbCurrencyDim == null)
            {
                cmbCurrency.IsEnabled = false;
                return;
            }
            PlannerActionUtils.AddAllComboItems(cmbCurrencyDim, cmbCurrency, onlyLocalized: true);

            if (cmbCurrency.Items.Count <= 1)
            {
                cmbCurrency.IsEnabled = false;
                return;
            }

            cmbCurrency.SelectionChanged += CmbCurrency_SelectionChanged;
        }

        /// <summary>
        /// Lists the Resources dimensions themselves rather than their elements, one item per
        /// matching dimension. A null cube or null Dims leaves the combo empty.
        /// </summary>
        private void FillcmbSubsystem()
        {
            cmbSubsystem.Items.Clear();

            if (starcube != null && starcube.Dims != null)
            {
                foreach (StarDim dim in starcube.Dims)
                {
                    if (dim.Type == EStarDimType.Resources)
                    {
                        AddComboBoxItemStarDim(cmbSubsystem, dim);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the dimension as DataContext, which CmbSubsystem_SelectionChanged reads back.
        /// </summary>
        private void AddComboBoxItemStarDim(ComboBox comboBoxIn, StarDim dimIn)
        {
            ComboBoxItem item1 = new ComboBoxItem()
            {
                Content = dimIn.Caption,
                DataContext = dimIn
            };
            comboBoxIn.Items.Add(item1);
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Clearing the items produces a null selection, which returns early. Otherwise the chosen
        /// period element's ID becomes ActPeriodId.
        /// </summary>
        private void CmbFixedPeriod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmb = (sender as ComboBox);
            ComboBoxItem selItem = cmb.SelectedItem as ComboBoxItem;
            if (selItem == null)
            {
                return;
            }
            var starElement = selItem.DataContext as StarElement;
            PlannerDef.ActPeriodId = starElement.ID;
        }

        /// <summary>
        /// Index 0 means no currency and clears both currency and subsystem ids. Any other index
        /// stores the element's ID as CymemId and moves the subsystem combo to its first entry.
        /// </summary>
        private void CmbCurrency_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            var cmb = (sender as ComboBox);
            ComboBoxItem selCmbItem = cmb.SelectedItem as ComboBoxItem;
            if (selCmbItem == null)
            {
                return;
            }

            if (cmb.SelectedIndex == 0)
            {
                PanelSubsystem.Visibility = Visibility.Collapsed;
                PlannerDef.CySsId = PlannerDef.CymemId = string.Empty;
            }
            else
            {
                PanelSubsystem.Visibility = Visibility.Visible;
                if (selCmbItem?.DataContext != null)
                {
                    StarElement se = selCmbItem.DataContext as StarElement;
                    PlannerDef.CymemId = se.ID;
                    cmbSubsystem.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Stores the dimension's DimId.MasterId rather than an element ID, because the subsystem
        /// items hold StarDim objects.
        /// </summary>
        private void CmbSubsystem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            var cmb = (sender as ComboBox);
            ComboBoxItem selItem = cmb.SelectedItem as ComboBoxItem;
            if (selItem == null)
            {
                return;
            }
            StarDim se = selItem.DataContext as StarDim;
            PlannerDef.CySsId = se.DimId.MasterId;
        }


        #endregion

        #region Ref elements
        /// <summary>
        /// Builds a selector seeded with the current reference cell and awaits its initialization.
        /// It then shows the selector in a 600 by 500 OK/Cancel dialog that cannot be maximized or
        /// sized down.
        /// </summary>
        private async void BtnRefElements_Clicked(object sender, RoutedEventArgs e)
        {
            SelectOneElementControl RefElements = new SelectOneElementControl();
            RefElements.StarHelper = StarHelper;
            RefElements.AllPowerResult = AllPowerResult;
            RefElements.CurrentCell = PlannerDef.SplashReferenceCell;
            await RefElements.InitAsync();
            RefElements.Title = "RefElements".GetLocalized();
            DialogPar dialogPar = new DialogPar
            {
                Content = RefElements,
                DialogType = DialogType.OkCancel,
                Width = 600,
                Height = 500
            };
            dialogPar.CanDownSize = false;
            dialogPar.CanMaximize = false;
            // Only an OK result changes anything. Cancel leaves SplashReferenceCell and the
            // caption as they were.
            if (DialogService.ShowDialogWithResultAsync(dialogPar).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
            {
                // GetData must run before CurrentCell is read, so the selector's choices are
                // written into it first.
                RefElements.GetData();
                PlannerDef.SplashReferenceCell = RefElements.CurrentCell;
                // Same singular/plural caption rule as in Init.
                if (PlannerDef.SplashReferenceCell.ElementIds.Count == 1)
                {
                    btnRefElements.Content = $"{PlannerDef.SplashReferenceCell.ElementIds.Count} {"RefElement".GetLocalized()}";
                }
                else
                {
                    btnRefElements.Content = $"{PlannerDef.SplashReferenceCell.ElementIds.Count} {"RefElements".GetLocalized()}";
                }
            }
        }
        #endregion

        #region Check
        /// <summary>
        /// No validation is done, so every update is accepted.
        /// </summary>
        public bool CheckUpdateData()
        {
            return true;
        }
        #endregion

        #region UserControl Events
        /// <summary>
        /// One handler serves all radio buttons. GroupName "Settings" identifies the period-source
        /// buttons, and every other button is a copy type. cmbFixedPeriod is disabled for every
        /// button and re-enabled only for rbFixPeriod.
        /// </summary>
        private void RbAll_Checked(object sender, RoutedEventArgs e)
        {
            var curRb = (sender as RadioButton);

            cmbFixedPeriod.IsEnabled = false;
            if (curRb.GroupName == "Settings")
            {
                if (curRb == rbFromHeader)
                {
                    PlannerDef.CopyForecastPeriodType = ECopyForecastPeriodType.HeaderElementAttr;
                    return;
                }
                if (curRb == rbFixPeriod)
                {
                    cmbFixedPeriod.IsEnabled = true;
                    PlannerDef.CopyForecastPeriodType = ECopyForecastPeriodType.FixedPeriod;
                    return;
                }
                if (curRb == rbRowCol)
                {
                    PlannerDef.CopyForecastPeriodType = ECopyForecastPeriodType.RowColTraverse;
                }

                return;
            }
            // Resets all dependent controls before each copy-type branch. Each branch then enables
            // its own controls and sets exactly one of the four flags, or none for rbOne2One. For
            // example, rbMonthWithKeys sets MonthWithKeys, enables btnRefElements and disables
            // PanelSettings.
            btnRefElements.IsEnabled = false;
            cmbTypePrognose.IsEnabled = false;
            PanelSettings.IsEnabled = false;
            if (curRb == rbCopyTypeHochrechnung)
            {
                PanelSettings.IsEnabled = true;
                PlannerDef.DoPrognosis = true;
                PlannerDef.MonthlyEqual = PlannerDef.MonthWithKeys = PlannerDef.DoForecast = false;
                return;

            }
            if (curRb == rbCopyTypePrognose)
            {
                PanelSettings.IsEnabled = true;
                cmbTypePrognose.IsEnabled = true;
                PlannerDef.DoForecast = true;
                PlannerDef.MonthlyEqual = PlannerDef.MonthWithKeys = PlannerDef.DoPrognosis = false;
                return;
            }
            if (curRb == rbMonthlyEqual)
            {
                PanelSettings.IsEnabled = false;
                PlannerDef.MonthlyEqual = true;
                PlannerDef.DoForecast = PlannerDef.MonthWithKeys = PlannerDef.DoPrognosis = false;
                return;
            }
            if (curRb == rbMonthWithKeys)
            {
                btnRefElements.IsEnabled = true;
                PlannerDef.MonthWithKeys = true;
                PanelSettings.IsEnabled = false;
                PlannerDef.DoForecast = PlannerDef.MonthlyEqual = PlannerDef.DoPrognosis = false;
                return;
            }
            if (curRb == rbOne2One)
            {
                PlannerDef.MonthWithKeys = PlannerDef.MonthlyEqual = PlannerDef.DoForecast = PlannerDef.DoPrognosis = false;
            }
        }

        /// <summary>
        /// The checkbox mirrors RollingActual directly, with one handler per state.
        /// </summary>
        private void cbRolled_Checked(object sender, RoutedEventArgs e)
        {
            PlannerDef.RollingActual = true;
        }

        private void cbRolled_Unchecked(object sender, RoutedEventArgs e)
        {
            PlannerDef.RollingActual = false;
        }
        #endregion


        #region IDisposable Support
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the handle only when called from Dispose(true). rtDisposed is set in both
        /// cases, so a second call does nothing.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }
            if (pmDisposing)
            {
                rtHandle.Dispose();
            }
            rtDisposed = true;
        }
        #endregion
    }
}
