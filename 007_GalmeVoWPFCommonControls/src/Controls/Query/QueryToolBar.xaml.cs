/*
 * Toolbar for a query result view. Its buttons open row and column subsets, result options, axis
 * swapping and the Ultimate Designer, and its public methods let the host show, enable or recolor
 * those buttons. Services are resolved from static Unity containers in the constructor, and Init
 * must then supply the document view and result view that most methods act on. The result view is
 * not fixed after Init: SetSelectedResultView can replace it with the document's selected view,
 * and PivotAsync does this before recalculating. Slicer, pivot and multi-document changes are
 * handed to the document view control, which also holds the unsaved-change flags and history.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using Unity;
using Unity.Resolution;

namespace GalmeVo.WPF.CommonControls.Controls.Query
{
    public partial class QueryToolBar :
    UserControl,
    IQueryToolBar,
    IDisposable
    {
        /// <summary>
        /// The result view the buttons act on; set by Init and replaced by SetSelectedResultView
        /// when the document's selected view shows a different graphic.
        /// </summary>
        private IResultViewControl rtResultViewControl;

        /// <summary>
        /// Cube name given to Init, an empty string when the caller omits it.
        /// </summary>
        private string rtActCubeName;

        private readonly IDispatcherHelper _dispatcher;

        private IDocumentViewControl rtDocumentViewControl;

        private AllPowerResult rtEditAllPowerResult;

        private readonly IDialogService _dialogService;

        private readonly IWcfConnector _wcfConnector;

        /// <summary>
        /// Released only by a disposing Dispose call; rtDisposed keeps a second call from releasing
        /// it again.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, ownsHandle: true);

        private bool rtDisposed;

        /// <summary>
        /// Explicit interface member, so callers holding an IQueryToolBar read and write the
        /// control's own UIElement.IsEnabled.
        /// </summary>
        bool IQueryToolBar.IsEnabled
        {
            get => this.IsEnabled;
            set
            {
                this.IsEnabled = value;
            }
        }

        public bool ShowDim { get; set; }

        public QueryToolBar()
        {
            InitializeComponent();
            // All three services come from static Unity containers, resolved with no overrides.
            _dispatcher = CommonControlsStaticInstances.Container.Resolve<IDispatcherHelper>(Array.Empty<ResolverOverride>());
            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>(Array.Empty<ResolverOverride>());
            // The as-cast leaves _wcfConnector null if the container returns an IWcfConnector that
            // is not a WcfConnector; UpdateIconForeground reads StarGenSettings from it.
            _wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>(Array.Empty<ResolverOverride>()) as WcfConnector;
            // Localize runs here before Init, so rtDocumentViewControl is still null and the
            // Ultimate Designer tooltip gets no Error or Warning suffix; calling Localize again
            // after Init adds it.
            Localize();
        }

        public async Task ShowTreeMapControlAsync()
        {
        }

        public async Task ShowOlapQueryDesignerAsync()
        {
        }

        /// <summary>
        /// NoPivot and YesPivot change only the visibility of the swap-axes button, while
        /// EnableOrDisablePivot changes whether it can be clicked.
        /// </summary>
        public void NoPivot()
        {
            _dispatcher.Run(delegate
            {
                BtnPivot.Visibility = Visibility.Collapsed;
            });
        }

        public void YesPivot()
        {
            _dispatcher.Run(delegate
            {
                BtnPivot.Visibility = Visibility.Visible;
            });
        }

        public void EnableOrDisablePivot(bool value)
        {
            _dispatcher.Run(delegate
            {
                BtnPivot.IsEnabled = value;
            });
        }

        public void EnableOrDisableUltimateDesigner(bool value)
        {
            _dispatcher.Run(delegate
            {
                BtnUltimateDesigner.IsEnabled = value;
            });
        }

        /// <summary>
        /// Sets the row-subset button and five icons to white, each in its own dispatcher call; a
        /// later UpdateIconForeground replaces the row, column and Ultimate Designer icon colors
        /// again.
        /// </summary>
        public void SetWhiteButtonForeground()
        {
            _dispatcher.Run(delegate
            {
                BtnRowSubset.Foreground = new SolidColorBrush(Colors.White);
            });
            _dispatcher.Run(delegate
            {
                IconRowSubset.Foreground = new SolidColorBrush(Colors.White);
            });
            _dispatcher.Run(delegate
            {
                IconColumnSubset.Foreground = new SolidColorBrush(Colors.White);
            });
            _dispatcher.Run(delegate
            {
                IconUltimateDesigner.Foreground = new SolidColorBrush(Colors.White);
            });
            _dispatcher.Run(delegate
            {
                IconTreeNavigatorOptions.Foreground = new SolidColorBrush(Colors.White);
            });
            _dispatcher.Run(delegate
            {
                IconPivot.Foreground = new SolidColorBrush(Colors.White);
            });
        }

        /// <summary>
        /// Collapsed rather than Hidden, so the hidden button takes no space in the layout.
        /// </summary>
        public void VisibleUltimateDesigner(bool pmValue)
        {
            _dispatcher.Run(delegate
            {
                BtnUltimateDesigner.Visibility = pmValue ? Visibility.Visible : Visibility.Collapsed;
            });
        }

        public void Localize()
        {
            ToolTipService.SetToolTip(BtnTreeNavigatorOptions, "Options".GetLocalized());
            ToolTipService.SetToolTip(BtnRowSubset, "RowSubsetDotDotDot".GetLocalized());
            ToolTipService.SetToolTip(BtnColumnSubset, "ColumnSubsetDotDotDot".GetLocalized());
            ToolTipService.SetToolTip(BtnPivot, "SwapAxes".GetLocalized());
            string text = "UltimateDesignerDotDotDot".GetLocalized();
            // HasUltimateErrors is tri-state: true appends the localized Error text in
            // parentheses, false appends Warning, and null, or no document view yet, leaves the
            // tooltip plain.
            if (rtDocumentViewControl?.HasUltimateErrors == true)
            {
                text = text + " (" + "Error".GetLocalized() + ")";
            }
            else if (rtDocumentViewControl?.HasUltimateErrors == false)
            {
                text = text + " (" + "Warning".GetLocalized() + ")";
            }
            ToolTipService.SetToolTip(BtnUltimateDesigner, text);
        }

        /// <summary>
        /// Must run before the color, slicer, pivot and designer methods, which dereference the
        /// stored view controls. pmShowPivotButton sets only IsEnabled, not visibility.
        /// </summary>
        public void Init(IDocumentViewControl pmDocumentViewControl, IResultViewControl pmResultViewControl, bool pmShowPivotButton, string pmActCubeName = "")
        {
            rtDocumentViewControl = pmDocumentViewControl;
            rtResultViewControl = pmResultViewControl;
            rtActCubeName = pmActCubeName;
            _dispatcher.Run(delegate
            {
                BtnPivot.IsEnabled = pmShowPivotButton;
                UpdateIconForeground();
            });
        }

        public void UpdateIconForeground()
        {
            _dispatcher.Run(delegate
            {
                // Subset icons are colored by state only when the current result has a
                // TempDataSource: an axis not using Ultimate subsets gets the normal foreground
                // (white if the settings ask for white, else black), and an axis using them is
                // dimmed to light gray. Without a data source both icons fall back to black
                // whatever the white setting says.
                if (rtResultViewControl?.ActualAllPowerResult?.TempDataSource != null)
                {
                    bool useWhite = _wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor;
                    bool columnsNotUltimate = rtResultViewControl?.ActualAllPowerResult?.TempDataSource.UseUltimateCols == false;
                    IconColumnSubset.Foreground = columnsNotUltimate ? (useWhite ? Brushes.White : Brushes.Black) : Brushes.LightGray;
                    bool rowsNotUltimate = rtResultViewControl?.ActualAllPowerResult?.TempDataSource.UseUltimateRows == false;
                    IconRowSubset.Foreground = rowsNotUltimate ? (useWhite ? Brushes.White : Brushes.Black) : Brushes.LightGray;
                }
                else
                {
                    IconRowSubset.Foreground = Brushes.Black;
                    IconColumnSubset.Foreground = Brushes.Black;
                }
                // Ultimate Designer icon: null keeps the normal foreground, true turns it red and
                // false orange, matching the Error and Warning tooltip suffixes set by Localize.
                bool? hasUltimateErrors = rtDocumentViewControl.HasUltimateErrors;
                if (!hasUltimateErrors.HasValue)
                {
                    IconUltimateDesigner.Foreground = _wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor ? Brushes.White : Brushes.Black;
                    return;
                }
                IconUltimateDesigner.Foreground = rtDocumentViewControl.HasUltimateErrors == true ? Brushes.Red : Brushes.Orange;
            });
        }

        public async Task ChangeSlicerAsync(StarElement pmStarElement, string actualAllPowerId = "")
        {
            // The slicer change itself is done by the document view; this toolbar supplies only
            // its current result view.
            await rtDocumentViewControl.ChangeSlicerAsync(pmStarElement, changeOnlySyncSlicerIn: true, actualAllPowerId, rtResultViewControl, true);
        }

        /// <summary>
        /// Returns true when either the document switched to the requested AllPower id or this
        /// toolbar adopted a different selected view. Nothing is checked unless the current result
        /// has a MultiDocDef.
        /// </summary>
        public bool SetSelectedResultView(string actualAllPowerId = "")
        {
            var changed = false;
            if (rtResultViewControl.ActualAllPowerResult?.MultiDocDef != null)
            {
                // The document is asked to switch only when its selected view is on another id;
                // with the default empty id, any non-empty active id triggers a switch attempt.
                if (!rtDocumentViewControl.SelectedResultViewControl.ActualAllPowerResult.ActiveAllPowerControlID.Equals(actualAllPowerId))
                {
                    changed = rtDocumentViewControl.SetResultViewControl(actualAllPowerId);
                }
                // When both the document's selected view and this toolbar's view show graphics
                // with different InstanceIDs, the toolbar adopts the selected view and
                // reinitialises its graph toolbox accordion, reporting a change even if the switch
                // above returned false.
                if (rtDocumentViewControl.SelectedResultViewControl?.ContentViewControl is IGraphicViewControl contentViewControl && rtResultViewControl.ContentViewControl is IGraphicViewControl contentViewControl2 && !contentViewControl.InstanceID.Equals(contentViewControl2.InstanceID))
                {
                    rtResultViewControl = rtDocumentViewControl.SelectedResultViewControl;
                    if (rtResultViewControl.ContentViewControl is IGraphicViewControl graphicViewControl)
                    {
                        graphicViewControl.GraphToolBoxInitAccordion();
                    }
                    changed = true;
                }
            }
            return changed;
        }

        public async Task UpdateSlicerButtonsAsync(StarElement pmStarElement, List<string> pmSyncDimIds)
        {
            // A null element ends the method before any result view is touched.
            if (pmStarElement == null)
            {
                return;
            }
            // Only a Grid with more than one child is updated; a document with a single result
            // view is left unchanged.
            if (rtDocumentViewControl.ResultContentControl is Grid grid && grid.Children.Count > 1)
            {
                foreach (object child in grid.Children)
                {
                    // Children that are not result views showing a graphic are skipped; each one
                    // that is gets its slicer buttons updated in turn and marks both the document
                    // and its multi-document definition as unsaved.
                    if (!(child is IResultViewControl resultViewControl) || !(resultViewControl.ContentViewControl is IGraphicViewControl pmIGraphicViewControl))
                    {
                        continue;
                    }
                    await rtDocumentViewControl.UpdateSlicerButtonsAsync(resultViewControl.ActualAllPowerResult, resultViewControl, pmIGraphicViewControl, pmSyncDimIds);
                    rtDocumentViewControl.UnsavedChanges = true;
                    rtDocumentViewControl.UnsavedChangesMultiDocDef = true;
                }
            }
        }

        public async Task ModifyMultiDocDefAsync(AllPowerResult pmAllPowerResult)
        {
            // The change goes to the server as one action built from the result's MultiDocDef
            // together with the document's master result and theme.
            await rtDocumentViewControl.ExecuteServerActionAsync(ServerActionHelper.CreateModifyMultiDocDefServerAction(pmAllPowerResult.MultiDocDef, rtDocumentViewControl.MasterAllPowerResult, rtDocumentViewControl.LanravanTheme));
        }

        public async Task PivotAsync()
        {
            // Marked unsaved before the await, so the flag is already set even if the
            // recalculation fails.
            rtDocumentViewControl.UnsavedChanges = true;
            // Syncing first points rtResultViewControl at the document's current view, so the
            // recalculation and the history entry below target the view now selected.
            SetSelectedResultView(rtDocumentViewControl.ActualInstanceId);
            await rtDocumentViewControl.UpdateAsync(ServerActionHelper.CreatePivotRecalcServerAction(rtResultViewControl.ActualAllPowerResult), rtDocumentViewControl.ActualInstanceId);
            rtDocumentViewControl.AddHistoryForSwapAxes(rtResultViewControl.ActualAllPowerResult);
        }

        private async void BtnDesignerClick(object pmSender, RoutedEventArgs pmE)
        {
            // Nothing happens without a dataset; relational datasets open the relational designer
            // and all others the OLAP designer.
            if (rtResultViewControl?.ActualAllPowerResult?.StarDataset != null)
            {
                if (rtResultViewControl.ActualAllPowerResult.StarDataset.IsRelational)
                {
                    await ShowRelationalQueryDesignerAsync();
                }
                else
                {
                    await ShowOlapQueryDesignerAsync();
                }
            }
        }

        private async void BtnPivotOnClick(object pmSender, RoutedEventArgs pmE)
        {
            await PivotAsync();
        }

        private async Task ShowRelationalQueryDesignerAsync()
        {
        }

        private async void ContentDialogResultLoadedAsync(object pmSender, RoutedEventArgs pmE)
        {
        }

        private async void BtnTreeNavigatorOptionsOnClick(object pmSender, RoutedEventArgs pmE)
        {
            // ShowResultOptions runs inside a thread-pool task, and the handler resumes after that
            // task completes.
            await Task.Run(async delegate
            {
                await rtResultViewControl.ShowResultOptions();
            });
        }

        private void BtnColumnSubsetClick(object sender, RoutedEventArgs e)
        {
            rtResultViewControl.ColumnSubset();
        }

        private void BtnRowSubsetClick(object sender, RoutedEventArgs e)
        {
            rtResultViewControl.RowSubset();
        }

        public void Dispose()
        {
            Dispose(pmDisposing: true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // rtDisposed makes repeated calls no-ops; only a disposing call releases rtHandle.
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

        /// <summary>
        /// Returns true, after warning the user, when any extended slicer holds more than one
        /// subset element. For example, an extended slicer with three subset elements whose DimId
        /// matches a slicer of dimension caption Region adds the line 'Region' to the warning.
        /// </summary>
        private bool IsMultiSlicer()
        {
            if (rtResultViewControl.ActualAllPowerResult?.StarDataset?.ExtendedSlicers == null)
            {
                return false;
            }
            var stringBuilder = new StringBuilder();
            // A non-null but empty ExtendedSlicers array skips the loop and returns false.
            if (rtResultViewControl.ActualAllPowerResult.StarDataset.ExtendedSlicers.Length != 0)
            {
                for (var slicerIndex = 0; slicerIndex < rtResultViewControl.ActualAllPowerResult.StarDataset.ExtendedSlicers.Length; slicerIndex++)
                {
                    if (rtResultViewControl.ActualAllPowerResult.StarDataset.ExtendedSlicers[slicerIndex].SubsetElements.Count > 1)
                    {
                        // Captions come from Slicers matched by DimId, so an extended slicer with
                        // no matching slicer element adds nothing and cannot by itself make the
                        // method return true.
                        foreach (StarElement current in rtResultViewControl.ActualAllPowerResult.StarDataset.Slicers)
                        {
                            if (current.Dim.DimId.Equals(rtResultViewControl.ActualAllPowerResult.StarDataset.ExtendedSlicers[slicerIndex].DimId))
                            {
                                stringBuilder.Append($"'{current.Dim.Caption}'\n");
                            }
                        }
                    }
                }
                if (stringBuilder.Length > 0)
                {
                    var pmMsg = $"{"PleaseDisableMultiSlicer".GetLocalized()}\n{stringBuilder}";
                    // The dialog task is not awaited, so true is returned while the warning may
                    // still be showing.
                    _dialogService.ShowDialogWithResultAsync(new DialogPar
                    {
                        Content = pmMsg,
                        DialogType = DialogType.Ok,
                        DialogIcon = DialogIcon.Warning,
                        CanResize = false,
                        CanMaximize = false
                    }).ConfigureAwait(continueOnCapturedContext: true);
                    return true;
                }
            }
            return false;
        }

        private void BtnUltimateDesigner_OnClick(object sender, RoutedEventArgs e)
        {
            // Ultimate Designer opens only when no slicer holds several elements;
            // WasUltimateDesignerLaunchedFromAdhoc is set before navigating, and the document view
            // is passed as the single navigation parameter.
            if (!IsMultiSlicer())
            {
                INavigationService navigationService = WcfStaticInstances.Container.Resolve<INavigationService>(Array.Empty<ResolverOverride>());
                NavigationTemporaryHelper.WasUltimateDesignerLaunchedFromAdhoc = true;
                navigationService.NavigateToView(NavigationConstants.PageKeysEnum.UltimateDesigner, new List<object> { rtDocumentViewControl });
            }
        }
    }
}
