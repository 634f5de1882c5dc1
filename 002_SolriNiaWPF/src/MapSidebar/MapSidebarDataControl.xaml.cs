/*
 * A sidebar for a map view that shows and edits analysis options: the cube caption, scaling,
 * decimal places, zero-row and zero-column switches, attributes and the cube itself. The
 * constructor resolves services and localizes the controls. Init must then run before any handler,
 * because it stores the result, helpers, parent view and accordion, and then fills every control
 * from TempDataSource.AnalysisOptions. Option controls route their events to
 * ToolbarControlClicked, which edits the working options and then notifies the parent view. The
 * cube button runs a server action on the dispatcher and hands the new result to the parent view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Models;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Controls;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Map;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Map;
using CalvoVia.MetaInfos;
using StarAnalysisOptions = CalvoVia.AllPower.StarAnalysisOptions;
using Syncfusion.Windows.Controls.Layout;
using Syncfusion.Windows.Shared;
using Unity;
using Logger = PrinoVia.Helpers.Logger;

namespace SolriNia.WPF.MapSidebar
{
  /// <summary>
  ///   Interaction logic for MapSidebarDataControl.xaml
  /// </summary>
  public partial class MapSidebarDataControl : UserControl
  {
    /// <summary>
    /// The dialog, connector, resources and dispatcher services come from the static container in
    /// the constructor, but _queryHelper arrives only through Init, so server actions need Init to
    /// have run first.
    /// </summary>
    private        IDialogService     _dialogService;
    private        IWcfConnector      _wcfConnector;
    private readonly IResourcesService  _resourcesService;
    private readonly IDispatcherHelper _dispatcher;
    private          IQueryHelper      _queryHelper;

    /// <summary>
    /// Set only through MapDef. The reset path and CheckStateResetSlider read AllowDrillDown from
    /// it, and every handled control event reaches CheckStateResetSlider, so it must be assigned
    /// before the user can touch an option control.
    /// </summary>
    private PresMapDef rtMapDef;
    /// <summary>
    /// Written only by the LabelFontSize setter and applied in FillOptions, so the setter must run
    /// before Init for the labels to pick it up.
    /// </summary>
    private double     rtLabelFontSize;

    /// <summary>
    /// The decimal combo holds "Automatic" plus the values 0 to MaxDecimals, which makes 16
    /// entries; entry index k stands for k - 1 decimals, and index 0 stands for -1.
    /// </summary>
    private const int MaxDecimals = 14;         //max selectable of decimal places for control 


    /// <summary>
    /// Receives the awaited change notifications and the new result after a cube change.
    /// </summary>
    private MapViewControl rtParentViewControl;
    /// <summary>
    /// Its first section is selected again after each handled option change.
    /// </summary>
    private SfAccordion    rtCtlAccordion;

    /// <summary>
    /// These fields belong to this instance of the sidebar and are set by its Init.
    /// </summary>
    private AllPowerResult rtAllPowerResult;

    /// <summary>
    /// Supplies AllStarCubes for the caption lookup and the cube dialog, and the subset step after
    /// a cube change.
    /// </summary>
    private IStarHelper starHelper;

    /// <summary>
    /// The working options, re-read from TempDataSource.AnalysisOptions at the start of each change
    /// method and passed to the parent's notification calls.
    /// </summary>
    private StarAnalysisOptions rtAnalysisOptions;

    /// <summary>
    /// Localize runs here while rtAllPowerResult is still null, so the combos fall back to scaling
    /// index 1 and to the decimal helper called with null options; Init later refills them from
    /// real options.
    /// </summary>
    public MapSidebarDataControl()
    {
      _dialogService  = StaticInstances.Container.Resolve<IDialogService>();
      _wcfConnector   = StaticInstances.Container.Resolve<IWcfConnector>() as PrinoVia.WcfConnector;
      _resourcesService = StaticInstances.Container.Resolve<IResourcesService>();
      _dispatcher       = StaticInstances.Container.Resolve<IDispatcherHelper>();
      InitializeComponent();
      Localize();
    }

    public PresMapDef MapDef
    {
      get => rtMapDef;
      set => rtMapDef = value;
    }

    /// <summary>
    /// Write-only; nothing re-applies the size after FillOptions has run.
    /// </summary>
    public double LabelFontSize { set => rtLabelFontSize = value; }

    /// <summary>
    /// Stores every collaborator before FillOptions, because FillOptions reads rtAllPowerResult,
    /// starHelper and the font size.
    /// </summary>
    public void Init(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper,
                     IQueryHelper queryHelper, MapViewControl pmParentViewControl, SfAccordion pmAccordion)
    {
      rtAllPowerResult = pmAllPowerResult;
      starHelper       = pmStarHelper;
      _queryHelper     = queryHelper;
      rtParentViewControl = pmParentViewControl;
      rtCtlAccordion      = pmAccordion;

      // With the white-foreground GUI setting on, the cube button gets a white border and
      // background, and the combos and zero-rows switch are whitened too.
      if (_wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
      {
        var lcwhite = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
        CubeButton.BorderThickness = new Thickness(1);
        CubeButton.BorderBrush = lcwhite;
        CubeButton.Background = lcwhite;
        cmbScaling.Background = lcwhite;
        cmbDecimalPlaces.Background = lcwhite;
        ctlSwitchZeroRows.Foreground = lcwhite;
      }

      FillOptions();
    }


    /// <summary>
    /// Pushes the label font size and the current options into every control, with each control's
    /// event handler detached while its value is set.
    /// </summary>
    private void FillOptions()
    {
      lblCube.FontSize = rtLabelFontSize;
      // The cube cannot be changed while the data source uses ultimate columns or ultimate rows.
      CubeButton.IsEnabled = !rtAllPowerResult.TempDataSource.UseUltimateCols &&
                             !rtAllPowerResult.TempDataSource.UseUltimateRows;
      StarCube lcStarCube = null;
      // Linear search over all cubes: a cube matches only when both its ID and its database
      // caption equal the result's cube ID and dataset database name, and the first match wins.
      foreach (var starCube in starHelper.AllStarCubes)
        if (starCube.CubeId.ID == rtAllPowerResult.CubeID &&
            starCube.CubeId.DatabaseCaption == rtAllPowerResult.StarDataset.DatabaseName)
        {
          lcStarCube = starCube;
          break;
        }

      if (lcStarCube != null)
      {
        var ltCaption = lcStarCube.Captions.GetCubeCaption(lcStarCube.Caption);
        // The database caption is appended only when more than one database is known; a null
        // anywhere in the chain makes the comparison false, so no suffix is added.
        if (_wcfConnector?.ExtendedUserInfos?.MetaData?.Databases?.Count > 1)
          ltCaption = $"{ltCaption} ({lcStarCube.CubeId.DatabaseCaption})";

        tbxCube.Text    = ltCaption;
        tbxCube.ToolTip = ltCaption;
      }
      else
      {
        // With no matching cube the text shows the literal "null" and the tooltip carries the
        // localized not-found message.
        Logger.LogWarning("TableSidebarDataControl FillOptions cube == null ");
        tbxCube.Text    = "null";
        tbxCube.ToolTip = "CubeNotFound".GetLocalized();
      }

      tbxCube.FontSize = rtLabelFontSize;

      lblScaling.FontSize    = rtLabelFontSize;
      cmbScaling.FontSize    = rtLabelFontSize;
      FillScalingLocalized();

      lblDecimalPlaces.FontSize    = rtLabelFontSize;
      cmbDecimalPlaces.FontSize    = rtLabelFontSize;
      FillDecimalPlacesLocalized();

      ctlSwitchZeroRows.Text = "ZeroRows".GetLocalized();
      // Detaching before setting IsChecked keeps the programmatic change from firing
      // ToolbarControlClicked, which would toggle the option a second time; the handler is
      // reattached below.
      ctlSwitchZeroRows.Toggled -= ToolbarControlClicked;
      ctlSwitchZeroRows.IsChecked =
        rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption
                                                                               .NoZeros);
      ctlSwitchZeroRows.FontSize   =  rtLabelFontSize;
      ctlSwitchZeroRows.LabelWidth = 200;

      ctlSwitchZeroRows.Toggled += ToolbarControlClicked;
      
      ctlSwitchZeroCols.Text = "ZeroCols".GetLocalized();
      ctlSwitchZeroCols.Toggled -= ToolbarControlClicked;
      ctlSwitchZeroCols.IsChecked =
        rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption
                                                                               .NoZeroCols);
      ctlSwitchZeroCols.FontSize   =  rtLabelFontSize;
      ctlSwitchZeroCols.Toggled += ToolbarControlClicked;
      ctlSwitchZeroCols.LabelWidth = 200;
    }


    /// <summary>
    /// Rebuilds the scaling items as the localized names of EStarAnalysisScaling in declaration
    /// order. The handler is detached first because Clear and the SelectedIndex write would
    /// otherwise raise SelectionChanged.
    /// </summary>
    private void FillScalingLocalized()
    {
      if (cmbScaling.Items != null)
      {
        cmbScaling.SelectionChanged -= ToolbarControlClicked;
        cmbScaling.Items.Clear();

        // ToolClickScaleType maps the selected localized text back through
        // GetEScaleTypeFromString, so these item texts must stay convertible.
        foreach (string scaleOption in Enum.GetNames(typeof(EStarAnalysisScaling)))
          cmbScaling.Items.Add(scaleOption.GetLocalized());

        // Without options, for example during the constructor, index 1 is selected; otherwise the
        // helper maps the current ScaleType to an index.
        if (rtAllPowerResult?.TempDataSource?.AnalysisOptions == null)
          cmbScaling.SelectedIndex = 1;

        else
          cmbScaling.SelectedIndex =
            GeneralHelper.GetSelectedAnalysisScalingOption(rtAllPowerResult.TempDataSource.AnalysisOptions.ScaleType);

        cmbScaling.SelectionChanged += ToolbarControlClicked;
      }
    }


    /// <summary>
    /// Shared handler for the option controls, keyed by the sender's control name; senders without
    /// a name are ignored. All four handlers stay detached while options change and controls are
    /// refreshed, so the SelectedIndex and IsChecked writes made by a reset cannot re-enter this
    /// method. They are reattached before the awaits.
    /// </summary>
    private async void ToolbarControlClicked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
    {
      var ltControlName = ToolbarHelper.GetControlNameFromObject(pmSender);
      if (!string.IsNullOrEmpty(ltControlName))
      {
        cmbScaling.SelectionChanged -= ToolbarControlClicked;
        cmbDecimalPlaces.SelectionChanged -= ToolbarControlClicked;
        ctlSwitchZeroRows.Toggled -= ToolbarControlClicked;
        ctlSwitchZeroCols.Toggled -= ToolbarControlClicked;

        var lcMapDefChanged       = false;
        var ltDataOptionsChanged = false;
        var lcScaleOptionsChanged = false;
        var lcDecimalPlacesChanged = false;

        switch (ltControlName)
        {
          // Reset clears every option and reports through the out flags which groups really
          // changed.
          case "btnResetOptions":
            ToolClickOptionsOff(ltControlName, out ltDataOptionsChanged, out lcScaleOptionsChanged,
                                out lcDecimalPlacesChanged, out lcMapDefChanged);
            break;

          case "ctlSwitchZeroRows":
          case "ctlSwitchZeroCols":
          // Toggles the display-only exclusion option.
          case "ctlSwitchReverve":
            ltDataOptionsChanged = ToolClickDataOptions(ltControlName);
            break;

          case "cmbScaling":
            lcScaleOptionsChanged = ToolClickScaleType();
            break;

          case "cmbDecimalPlaces":
            lcDecimalPlacesChanged = ToolClickDecimalPlaces();
            break;
        }

        CheckStateResetSlider();

        cmbScaling.SelectionChanged += ToolbarControlClicked;
        cmbDecimalPlaces.SelectionChanged += ToolbarControlClicked;
        ctlSwitchZeroRows.Toggled += ToolbarControlClicked;
        ctlSwitchZeroCols.Toggled += ToolbarControlClicked;

        // Notifications run one after another in the order data, scale, decimals, map definition.
        // Example: a reset while NoZeros is set and the scale is not OFF raises only the data and
        // scale calls, in that order.
        if (ltDataOptionsChanged) await rtParentViewControl.AnalysisDataOptionsChanged(rtAnalysisOptions);
        if (lcScaleOptionsChanged) await rtParentViewControl.AnalysisScaleOptionsChanged(rtAnalysisOptions);
        if (lcDecimalPlacesChanged) await rtParentViewControl.AnalysisDecimalPlacesChanged(rtAnalysisOptions);
        if (lcMapDefChanged) await rtParentViewControl.MapDefChanged(rtMapDef);

        rtCtlAccordion.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// Every flag starts false, and the body acts only for btnResetOptions. The data options lose
    /// NoZeroCols, NoZeros and the display-only exclusion, the scale becomes OFF, the decimals
    /// become -1 (automatic) and drill-down is switched off. Each group's flag is set only when its
    /// value actually differed beforehand.
    /// </summary>
    private void ToolClickOptionsOff(string    pmButtonName, out bool pmDataOptionsChanged,
                                     out bool  pmScaleOptionsChanged, out bool pmDecimalPlacesChanged,
                                     out bool pmMapDefChanged)
    {
      pmDataOptionsChanged   = false;
      pmScaleOptionsChanged  = false;
      pmDecimalPlacesChanged = false;
      pmMapDefChanged        = false;

      rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;

      if (pmButtonName == "btnResetOptions")
      {
        // The data flag is computed before the removals, because afterwards neither option could
        // be found.
        if (rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.NoZeroCols) ||
            rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.NoZeros))
          pmDataOptionsChanged = true;
        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.NoZeroCols);
        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.NoZeros);
        rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.ExlcudeDisplayOnly);

        if (rtAnalysisOptions.ScaleType != StarAnalysisOptions.EScaleType.OFF)
        {
          rtAnalysisOptions.ScaleType = StarAnalysisOptions.EScaleType.OFF;
          pmScaleOptionsChanged       = true;
        }

        if (rtAnalysisOptions.Decimals != -1)
        {
          rtAnalysisOptions.Decimals = -1;
          pmDecimalPlacesChanged     = true;
        }

        if (rtMapDef.AllowDrillDown)
        {
          rtMapDef.AllowDrillDown = false;
          pmMapDefChanged         = true;
        }

        // Brings the switches and combos in line with the reset values while the caller still has
        // the handlers detached.
        CheckDataOptions();
        CheckOtherOptions();
      }
    }
    

    /// <summary>
    /// Passes whether NoZeros and NoZeroCols are present to the two switches; nothing happens when
    /// no working options exist yet.
    /// </summary>
    private void CheckDataOptions()
    {
      if (rtAnalysisOptions != null)
      {
        ToolbarHelper.CheckState(
          rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.NoZeros), ctlSwitchZeroRows);
        ToolbarHelper.CheckState(
          rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.NoZeroCols),
          ctlSwitchZeroCols);
      }
    }

    /// <summary>
    /// Uses the same selection rules as FillScalingLocalized and FillDecimalPlacesLocalized, but
    /// without rebuilding the items. After a reset the scale is OFF and the decimals are -1.
    /// </summary>
    private void CheckOtherOptions()
    {
      if (rtAllPowerResult?.TempDataSource?.AnalysisOptions == null)
        cmbScaling.SelectedIndex = 1;

      else
        cmbScaling.SelectedIndex =
          GeneralHelper.GetSelectedAnalysisScalingOption(
            rtAllPowerResult.TempDataSource.AnalysisOptions.ScaleType);

      if (rtAllPowerResult == null || rtAllPowerResult.TempDataSource == null)
        cmbDecimalPlaces.SelectedIndex = GeneralHelper.GetSelectedAnalysisDecimalPlaces(null, MaxDecimals);
      else
        cmbDecimalPlaces.SelectedIndex =
          GeneralHelper.GetSelectedAnalysisDecimalPlaces(rtAllPowerResult.TempDataSource.AnalysisOptions,
                                                         MaxDecimals);
    }

    /// <summary>
    /// Returns true for the three switch names even when the toggle cancels an earlier one; any
    /// other name leaves the options unchanged and returns false.
    /// </summary>
    private bool ToolClickDataOptions(string pmControlName)
    {
      bool lcDataOptionsChanged = true;
      rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;

      switch (pmControlName)
      {
        case "ctlSwitchZeroRows":
          AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.NoZeros);
          break;

        case "ctlSwitchZeroCols":
          AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.NoZeroCols);
          break;

        case "ctlSwitchReverve":
          AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.ExlcudeDisplayOnly);
          break;

        default:
          lcDataOptionsChanged = false;
          break;
      }

      return lcDataOptionsChanged;
    }


    /// <summary>
    /// Toggle: the option is removed when present and added when absent, so two clicks restore the
    /// original set.
    /// </summary>
    private void AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption pmDataOption)
    {
      if (rtAnalysisOptions.DataOptions.Contains(pmDataOption))
        rtAnalysisOptions.DataOptions.Remove(pmDataOption);
      else
        rtAnalysisOptions.DataOptions.Add(pmDataOption);
    }

    /// <summary>
    /// A SelectedIndex of -1 means nothing is selected and reports no change. Any real selection
    /// reports a change, even when the same scale is chosen again.
    /// </summary>
    private bool ToolClickScaleType()
    {
      var lcScaleTypeChanged = false;
      rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;

      if (cmbScaling.SelectedIndex >= 0)
      {
        // The items were added as localized strings, so the cast holds for every entry.
        var ltSelectedText = (string)cmbScaling.SelectedItem;
        rtAnalysisOptions.ScaleType = GeneralHelper.GetEScaleTypeFromString(ltSelectedText);
        lcScaleTypeChanged          = true;
      }

      return lcScaleTypeChanged;
    }

    /// <summary>
    /// Index 0 ("Automatic") maps to -1 and index k maps to k - 1 decimals. Example: index 3 gives
    /// 2 decimals and the flag is true, while index 0 with decimals already -1 gives no change. The
    /// value is written to both the options and StarDataset.NumberDecimals so the two stay equal.
    /// </summary>
    private bool ToolClickDecimalPlaces()
    {
      var lcDecimalPlacesChanged = false;
      rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;
      // Starting from the current value means the unchanged case writes the same value back.
      var ltDecimals = rtAllPowerResult.TempDataSource.AnalysisOptions.Decimals;

      if (cmbDecimalPlaces.SelectedIndex >= 0)
      {
        if (cmbDecimalPlaces.SelectedIndex != 0 || rtAnalysisOptions.Decimals != -1)
        {
          if (cmbDecimalPlaces.SelectedIndex == 0 && rtAnalysisOptions.Decimals != -1)
          {
            lcDecimalPlacesChanged = true;
            ltDecimals             = -1;
          }
          else
          {
            lcDecimalPlacesChanged = true;
            ltDecimals             = cmbDecimalPlaces.SelectedIndex - 1;
          }
        }

        rtAnalysisOptions.Decimals    = ltDecimals;
        rtAllPowerResult.StarDataset.NumberDecimals = ltDecimals;
      }

      return lcDecimalPlacesChanged;
    }
    
    /// <summary>
    /// True when any setting differs from the state a reset produces: drill-down on, scale not OFF,
    /// explicit decimals (0 or more), or any of the three data options present.
    /// </summary>
    private bool CheckStateResetSlider()
    {
      return rtMapDef.AllowDrillDown ||
             rtAllPowerResult.TempDataSource.AnalysisOptions.ScaleType != StarAnalysisOptions.EScaleType.OFF ||
             rtAllPowerResult.TempDataSource.AnalysisOptions.Decimals >= 0 ||
             rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions
                                                                                    .EPLanravanDataOption.NoZeroCols) ||
             rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions
                                                                                    .EPLanravanDataOption.NoZeros) ||
             rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions
                                                                                    .EPLanravanDataOption
                                                                                    .ExlcudeDisplayOnly);
    }

    private async void btnConfigAttributes_Click(object sender, RoutedEventArgs e)
    {
      await ShowAttributeDialog();
    }

    /// <summary>
    /// The attribute editor starts from the data source's current attributes in an 800 by 600
    /// dialog. Only Ok writes the edited attributes back; cancel leaves them untouched, and no
    /// parent notification follows either way.
    /// </summary>
    private async Task ShowAttributeDialog()
    {
      var lcAttributeControl = new AttributeControl();
      await lcAttributeControl.Init(starHelper, rtAllPowerResult.TempDataSource.StarAttributes, null);
      string ltAcceptChanges = "AcceptChanges".GetLocalized();
      string ltCancel        = "cancel".GetLocalized();


      var lcResult = await _dialogService.ShowDialogWithResultAsync(lcAttributeControl,
                                                                    ltAcceptChanges, ltCancel, 800, 600);

      if (lcResult == DialogResult.Ok)
        rtAllPowerResult.TempDataSource.StarAttributes = lcAttributeControl.GetAttributes();
    }

    public void Localize()
    {
      lblCube.Text = "Cube".GetLocalized();
      CubeButton.ToolTip = "ChangeCube".GetLocalized();

      lblScaling.Text = "Scaling".GetLocalized();
      FillScalingLocalized();

      lblDecimalPlaces.Text = "DecimalPlaces".GetLocalized();
      FillDecimalPlacesLocalized();

      ctlSwitchZeroRows.Text = "ZeroRows".GetLocalized();
      ctlSwitchZeroCols.Text = "ZeroCols".GetLocalized();
    }

    /// <summary>
    /// Items are "Automatic" followed by the integers 0 to MaxDecimals, and the selection comes
    /// from the helper. The handler stays detached while the list is rebuilt, for the same reason
    /// as in FillScalingLocalized.
    /// </summary>
    private void FillDecimalPlacesLocalized()
    {
      if (cmbDecimalPlaces.Items != null)
      {
        cmbDecimalPlaces.SelectionChanged -= ToolbarControlClicked;
        cmbDecimalPlaces.Items.Clear();
        cmbDecimalPlaces.Items.Add("Automatic".GetLocalized());

        for (int i = 0; i <= MaxDecimals; i++)
          cmbDecimalPlaces.Items.Add(Convert.ToInt32(i));

        if (rtAllPowerResult?.TempDataSource == null)
          cmbDecimalPlaces.SelectedIndex = GeneralHelper.GetSelectedAnalysisDecimalPlaces(null, MaxDecimals);
        else
          cmbDecimalPlaces.SelectedIndex =
            GeneralHelper.GetSelectedAnalysisDecimalPlaces(rtAllPowerResult.TempDataSource.AnalysisOptions,
                                                           MaxDecimals);

        cmbDecimalPlaces.SelectionChanged += ToolbarControlClicked;
      }
    }
    /// <summary>
    /// The dialog view model receives all cubes plus the current cube ID, database name and cube
    /// name, and CanExecuteOkFunc controls when Ok is enabled. On Ok, a recalculation server action
    /// is built for the chosen cube's database and ID, with the current result passed along.
    /// </summary>
    private async void CubeButton_OnClick(object sender, RoutedEventArgs e)
    {
      var lcStarCubes = starHelper.AllStarCubes;
      var lcCubeId = rtAllPowerResult.StarDataset.CubeID; 
      var lcDatabaseName = rtAllPowerResult.StarDataset.DatabaseName; 
      var lcStarDatasetCubeName = rtAllPowerResult.StarDataset.CubeName;
      var viewModel = StaticInstances.Container.Resolve<CubeSelectDialogViewModel>();
      viewModel.Init(lcStarCubes, lcCubeId, lcDatabaseName, lcStarDatasetCubeName);

      var lcResult =
        await _dialogService.ShowContentDialogWithResultAsync<ICubeSelectDialog>(viewModel,
                                                                                 _resourcesService.GetLocalized("AcceptChanges"),
                                                                                 _resourcesService.GetLocalized("cancel"),
                                                                                 400, 500,
                                                                                 null,
                                                                                 null,
                                                                                 null,
                                                                                 viewModel.CanExecuteOkFunc);
      if (lcResult == DialogResult.Ok)
      {
        var selectedCube = viewModel.GetSelectedCubeTreeElementRow();
        var lcServerAction =
          BelveRio.Helpers.ServerActionHelper.CreateChangeSubsetsRecalcServerAction(selectedCube.StarCube.CubeId.DatabaseCaption, selectedCube.StarCube.CubeId.ID,
                                                                   null, null, null, rtAllPowerResult);


        // Runs through the dispatcher. The old data source is kept in a local, so a failed call
        // can put it back unchanged.
        async void Action()
        {
          //is done to avoid NEs when duplicating sidebars
          var lcOldTempDataSource = rtAllPowerResult.TempDataSource;
          rtAllPowerResult.TempDataSource = null;
          // ExecuteServerActionAsync returns null when the call throws. In that case the old data
          // source is restored and the preserve and update steps below are skipped.
          var allPowerResult = await ExecuteServerActionAsync(lcServerAction, true);
          if (allPowerResult == null)
          {
            rtAllPowerResult.TempDataSource = lcOldTempDataSource;
            return;
          }
          // The old and new results go through two QueryHelper steps in sequence, and each step
          // returns the result the next one receives. Subset elements are then awaited before the
          // parent's Update, and CubeChanged runs last with the same result.
          allPowerResult = QueryHelper.PreservePresDefs(rtAllPowerResult, allPowerResult);
          allPowerResult = QueryHelper.PreserveTempDatasource(rtAllPowerResult, allPowerResult);
          await starHelper.AssureSubsetElements(allPowerResult);
          await rtParentViewControl.Update(allPowerResult);
          rtParentViewControl.CubeChanged(allPowerResult);
        }

        // Action is an async void local function, so this await does not wait for the server call
        // or the parent update inside it.
        await _dispatcher.RunAsync(Action);
      }
    }
    
    /// <summary>
    /// A null action returns null without calling the query helper, and any exception is logged and
    /// not rethrown, so callers must treat null as failure.
    /// </summary>
    private async Task<AllPowerResult> ExecuteServerActionAsync(CalvoVia.Server.ServerAction pmServeraction,
                                                               bool                            pmIndicateChange)
    {
      AllPowerResult lcResult = null;
      try
      {
        if (pmServeraction != null)
          lcResult = await _queryHelper.GetAllPowerResultByServerActionAsync(pmServeraction, pmIndicateChange);
      }
      catch (Exception e)
      {
        Logger.Log(e);
      }

      return lcResult;
    }
  }
}
