/*
 * Sidebar panel that shows the cube and scaling type of a tacho analysis and lets the user change
 * either. Init stores the result, helpers, parent view and accordion; FillOptions then looks up
 * the cube caption and rebuilds the scaling combo. Choosing a scaling sets ScaleType on
 * TempDataSource.AnalysisOptions and passes those options to the parent view. The cube button
 * opens a selection dialog and, on OK, runs a change-subsets server action. The reply is merged
 * with the current result and pushed to the parent view.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Tacho;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Tacho;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using Syncfusion.Windows.Controls.Layout;
using Unity;
using GeneralHelper = GalmeVo.WPF.CommonControls.Helpers.GeneralHelper;
using ToolbarHelper = GalmeVo.WPF.CommonControls.Helpers.ToolbarHelper;
using ServerActionHelper = BelveRio.Helpers.ServerActionHelper;

namespace SolriNia.WPF.TachoSidebar
{
    /// <summary>
    /// Interaction logic for TachoSidebarDataControl.xaml
    /// </summary>
    public partial class TachoSidebarDataControl : UserControl, IDisposable
    {
        private const int MaxDecimals = 14;
        /// <summary>
        /// Per instance, so each control keeps the result and star helper set by its own Init
        /// call.
        /// </summary>
        private AllPowerResult rtAllPowerResult;
        private IStarHelper starHelper;
        private PresTachoDef rtTachoDef;
        private double rtLabelFontSize;
        private TachoViewControl rtParentViewControl;
        private SfAccordion rtCtlAccordion;
        /// <summary>
        /// Set by the toolbar handlers from TempDataSource.AnalysisOptions, then given to the
        /// parent view after a scale change.
        /// </summary>
        private StarAnalysisOptions rtAnalysisOptions;
        private IDialogService _dialogService;
        private IWcfConnector _wcfConnector;
        private readonly IResourcesService _resourcesService;
        private readonly IDispatcherHelper _dispatcher;
        private IQueryHelper _queryHelper;
        private bool rtDisposed;
        readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        public TachoSidebarDataControl()
        {
            _dialogService = StaticInstances.Container.Resolve<IDialogService>();
            // The resolved connector is kept only if it is a PrinoVia.WcfConnector; otherwise the
            // `as` cast leaves the field null.
            _wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>() as PrinoVia.WcfConnector;
            _resourcesService = StaticInstances.Container.Resolve<IResourcesService>();
            _dispatcher = StaticInstances.Container.Resolve<IDispatcherHelper>();
            this.InitializeComponent();
            // Localize runs before Init, so FillScalingLocalized sees no result yet and selects
            // index 1. FillOptions later reselects from the real scale type.
            Localize();
        }

        public PresTachoDef TachoDef
        {
            get { return rtTachoDef; }
            set { rtTachoDef = value; }
        }

        public double LabelFontSize
        {
            set { rtLabelFontSize = value; }
        }

        public void Init(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, IQueryHelper queryHelper, TachoViewControl pmParentViewControl, SfAccordion pmAccordion)
        {
            rtAllPowerResult = pmAllPowerResult;
            starHelper = pmStarHelper;
            _queryHelper = queryHelper;
            rtParentViewControl = pmParentViewControl;
            rtCtlAccordion = pmAccordion;
            // With the white-foreground setting, the cube button and scaling combo get white
            // backgrounds, and the button also gets a one-pixel white border.
            if (_wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
            {
                var lcWhiteBrush = new SolidColorBrush(Colors.White);
                CubeButton.BorderThickness = new Thickness(1);
                CubeButton.BorderBrush = lcWhiteBrush;
                CubeButton.Background = lcWhiteBrush;
                cmbScaling.Background = lcWhiteBrush;
            }

            FillOptions();
        }

        public void Localize()
        {
            lblCube.Text = "Cube".GetLocalized();
            CubeButton.ToolTip = "ChangeCube".GetLocalized();

            lblScaling.Text = "Scaling".GetLocalized();
            FillScalingLocalized();
        }

        private void FillOptions()
        {
            lblCube.FontSize = rtLabelFontSize;
            // Changing the cube is disabled while TempDataSource uses ultimate columns or ultimate
            // rows.
            CubeButton.IsEnabled = !rtAllPowerResult.TempDataSource.UseUltimateCols && !rtAllPowerResult.TempDataSource.UseUltimateRows;
            StarCube lcStarCube = null;
            // A cube matches only if both its ID equals the result's CubeID and its database
            // caption equals the dataset's database name. The first match wins.
            foreach (var starCube in starHelper.AllStarCubes)
            {
                if (starCube.CubeId.ID == rtAllPowerResult.CubeID && starCube.CubeId.DatabaseCaption == rtAllPowerResult.StarDataset.DatabaseName)
                {
                    lcStarCube = starCube;
                    break;
                }
            }
            if (lcStarCube != null)
            {
                string lcCubeCaption = LanguageHelper.GetCubeCaption(lcStarCube.Captions, lcStarCube.Caption);
                // The database is appended only when more than one database is known. For example,
                // cube "Sales" in database "Main" shows "Sales (Main)". A null anywhere in the
                // chain makes the test false, so no suffix is added.
                if (this._wcfConnector?.ExtendedUserInfos?.MetaData?.Databases?.Count > 1)
                {
                    lcCubeCaption += " (" + lcStarCube.CubeId.DatabaseCaption + ")";
                }
                tbxCube.Text = lcCubeCaption;
                tbxCube.ToolTip = lcCubeCaption;
            }
            else
            {
                Logger.LogWarning("TableSidebarDataControl FillOptions cube == null ");                    
                // When no cube matched, the literal text "null" is shown, with a localized
                // not-found tooltip.
                tbxCube.Text = "null";
                tbxCube.ToolTip = "CubeNotFound".GetLocalized();
            }

            tbxCube.FontSize = rtLabelFontSize;

            lblScaling.FontSize = rtLabelFontSize;
            cmbScaling.FontSize = rtLabelFontSize;
            FillScalingLocalized();
        }

        /// <summary>
        /// True for any scale type other than Classical.
        /// </summary>
        private bool CheckStateResetSlider()
        {
            return (rtAllPowerResult.TempDataSource.AnalysisOptions.ScaleType != StarAnalysisOptions.EScaleType.Classical);
        }

        private void FillScalingLocalized()
        {
            if (cmbScaling.Items != null)
            {
                // The handler is detached while the items are cleared and the index is set, so the
                // rebuild does not trigger ToolbarControlClicked. It is reattached at the end.
                cmbScaling.SelectionChanged -= ToolbarControlClicked;
                cmbScaling.Items.Clear();
                // The entries are the localized names of EStarAnalysisScaling in declaration
                // order. The index from GetSelectedAnalysisScalingOption is expected to match that
                // order.
                var lcStrings = Enum.GetNames(typeof(EStarAnalysisScaling));
                foreach (var lcString in lcStrings)
                {
                    cmbScaling.Items.Add(lcString.GetLocalized());
                }

                if (rtAllPowerResult?.TempDataSource?.AnalysisOptions == null)
                {
                    // Without analysis options, as in the constructor call before Init, the second
                    // entry is selected.
                    cmbScaling.SelectedIndex = 1;
                }
                else
                {
                    cmbScaling.SelectedIndex = GeneralHelper.GetSelectedAnalysisScalingOption(rtAllPowerResult.TempDataSource.AnalysisOptions.ScaleType);
                }
                cmbScaling.SelectionChanged += ToolbarControlClicked;
            }
        }

        private async void ToolbarControlClicked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {
            // Dispatches on the sender's control name. Only btnResetOptions and cmbScaling change
            // options, but any non-empty name still ends by returning the accordion to its first
            // pane.
            string lcCtlName = ToolbarHelper.GetControlNameFromObject(pmSender);

            if (!string.IsNullOrEmpty(lcCtlName))
            {
                // Detached so that combo changes made during handling do not re-enter this method.
                cmbScaling.SelectionChanged -= ToolbarControlClicked;
                bool lcScaleOptionsChanged = false;
                switch (lcCtlName)
                {
                    case "btnResetOptions":
                        ToolClickOptionsOff(lcCtlName, out lcScaleOptionsChanged);
                        break;
                    case "cmbScaling":
                        lcScaleOptionsChanged = ToolClickScaleType();
                        break;
                }

                cmbScaling.SelectionChanged += ToolbarControlClicked;
                // The parent view is told only when a scale type was actually set. The handler
                // awaits that call before resetting the accordion.
                if (lcScaleOptionsChanged)
                {
                    await rtParentViewControl.AnalysisScaleOptionsChanged(rtAnalysisOptions);
                }                

                rtCtlAccordion.SelectedIndex = 0;
            }
        }

        private void ToolClickOptionsOff(string pmButtonName, out bool pmScaleOptionsChanged)
        {
            pmScaleOptionsChanged = false;
            rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;
            // Reset switches to Classical only when another type is active. Otherwise nothing
            // changes and the parent view is not notified.
            if (pmButtonName == "btnResetOptions" && rtAnalysisOptions.ScaleType != StarAnalysisOptions.EScaleType.Classical)
            {
                rtAnalysisOptions.ScaleType = StarAnalysisOptions.EScaleType.Classical;
                pmScaleOptionsChanged = true;
            }
        }

        private bool ToolClickScaleType()
        {
            bool lcScaleOptionsChanged = false;
            rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;
            // SelectedIndex is -1 when nothing is selected. Any selection counts as a change, even
            // if it names the type already in use.
            if (cmbScaling.SelectedIndex >= 0)
            {
                string lcScalingOption = (string)cmbScaling.SelectedItem;
                rtAnalysisOptions.ScaleType = GeneralHelper.GetEScaleTypeFromString(lcScalingOption);
                lcScaleOptionsChanged = true;
            }
           
            return lcScaleOptionsChanged;

        }


        private async void CubeButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The current cube ID, database and cube name let the dialog preselect the cube in
            // use.
            StarCubes lcAllStarCubes = starHelper.AllStarCubes;
            var lcCubeId = rtAllPowerResult.StarDataset.CubeID;
            var lcDatabase = rtAllPowerResult.StarDataset.DatabaseName;
            var lcCubeName = rtAllPowerResult.StarDataset.CubeName;
            ServerAction lcServerAction;

            var lcCtlCubeSelectDialog = StaticInstances.Container.Resolve<GalmeVo.WPF.CommonControls.Models.CubeSelectDialogViewModel>();
            lcCtlCubeSelectDialog.Init(lcAllStarCubes, lcCubeId, lcDatabase, lcCubeName);
            // A 400 by 500 dialog whose OK button is gated by CanExecuteOkFunc. Any result other
            // than OK leaves everything unchanged.
            if (await _dialogService.ShowContentDialogWithResultAsync<ICubeSelectDialog>(lcCtlCubeSelectDialog, _resourcesService.GetLocalized("AcceptChanges"), _resourcesService.GetLocalized("cancel"), 400, 500, null, null, null, lcCtlCubeSelectDialog.CanExecuteOkFunc, false, false) == DialogResult.OK)
            {
                var lcCubeElementRow = lcCtlCubeSelectDialog.GetSelectedCubeTreeElementRow();

                // The action carries the selected cube's database caption and ID plus the current
                // result, with null for the remaining subset arguments.
                lcServerAction = ServerActionHelper.CreateChangeSubsetsRecalcServerAction(lcCubeElementRow.StarCube.CubeId.DatabaseCaption, lcCubeElementRow.StarCube.CubeId.ID, null, null, null, rtAllPowerResult);
                await _dispatcher.RunAsync(async () =>
                {
                    // TempDataSource is cleared before the request, so this result object has no
                    // temp data source while the request runs; a failed request restores it.
                    var lcTempDataSource = rtAllPowerResult.TempDataSource;
                    rtAllPowerResult.TempDataSource = null;
                    AllPowerResult lcAllPowerResult = await ExecuteServerActionAsync(lcServerAction, true);
                    // A null reply means the action was null or threw; ExecuteServerActionAsync
                    // logs the exception and returns null.
                    if (lcAllPowerResult == null)
                    {
                        rtAllPowerResult.TempDataSource = lcTempDataSource;
                        return;
                    }
                    // The reply passes through PreservePresDefs and then PreserveTempDatasource,
                    // each with the current result as the first argument.
                    lcAllPowerResult = QueryHelper.PreservePresDefs(rtAllPowerResult, lcAllPowerResult);
                    lcAllPowerResult = QueryHelper.PreserveTempDatasource(rtAllPowerResult, lcAllPowerResult);

                    // Subset elements are ensured before the parent view updates, and CubeChanged
                    // is raised only after that update completes.
                    await starHelper.AssureSubsetElements(lcAllPowerResult);

                    await rtParentViewControl.Update(lcAllPowerResult);
                    rtParentViewControl.CubeChanged(lcAllPowerResult);
                });
            }
        }

        /// <summary>
        /// Returns null for a null action or any exception, which is logged rather than rethrown.
        /// Callers must treat null as failure.
        /// </summary>
        private async Task<AllPowerResult> ExecuteServerActionAsync(ServerAction pmServeraction, bool pmIndicateChange)
        {
            AllPowerResult lcResult = null;
            try
            {
                if (pmServeraction != null)
                {
                    lcResult = await _queryHelper.GetAllPowerResultByServerActionAsync(pmServeraction, pmIndicateChange, default, "");
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }

            return lcResult;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The handle is released only on an explicit Dispose(), and the flag makes repeat calls
        /// return early.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                rtHandle.Dispose();
            }

            rtDisposed = true;
        }

    }
}
