/*
 * Builds the Syncfusion adornment settings that control data point labels and markers for chart
 * series, using the current graph definition. It also reacts to cube and graph definition changes
 * by writing the new result into the document's star object, recording a navigation history entry
 * and refreshing the toolbar's history buttons. Dispose detaches the chart event handlers and
 * releases the owned helpers once, guarded by the rtDisposed flag.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Graph;


namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Interaction logic for GraphicViewControl.xaml
    /// </summary>
    public partial class GraphicViewControl : UserControl, IDisposable, IGraphicViewControl
    {
        #region Methods
        /// <summary>
        /// Returns adornment settings for one series, or null when neither data point labels nor
        /// markers are requested. bShowAdornment stays true only if neither the label branch nor
        /// the marker branch ran. Any exception is logged and also yields null.
        /// </summary>
        private Syncfusion.UI.Xaml.Charts.ChartAdornmentInfo SetSeriesAdornmentsInfos(
            string pmSegmentLabelFormat = "",
            Syncfusion.UI.Xaml.Charts.AdornmentsLabelPosition pmLabelPosition =
                Syncfusion.UI.Xaml.Charts.AdornmentsLabelPosition.Inner,
         Syncfusion.UI.Xaml.Charts.AdornmentsPosition pmAdornmentsPosition=Syncfusion.UI.Xaml.Charts.AdornmentsPosition.Top, bool pmShowMarker = false,
            Brush pmMarkerBrush = null, ArgbColor pmSeriesColor = null)
        {
            try
            {
                bool bShowAdornment = true;
                // Labels start hidden and are switched on only by the ShowDataPointLabels branch.
                // Either rotation flag turns labels to -90 degrees; otherwise they stay
                // horizontal.
                var chartAdornmentInfos = new Syncfusion.UI.Xaml.Charts.ChartAdornmentInfo
                {
                    ShowLabel = false,
                    LabelPosition = pmLabelPosition,
                    LabelRotationAngle = (rtGraphDef.RotateDataPointLabels || rtAutoRotateDataPointLabels) ? -90 : 0,
                    AdornmentsPosition=pmAdornmentsPosition
                };
                if (rtGraphDef.ShowDataPointLabels)
                {
                    chartAdornmentInfos.ShowLabel = true;
                    if (!string.IsNullOrEmpty(pmSegmentLabelFormat))
                    {
                        chartAdornmentInfos.SegmentLabelFormat = pmSegmentLabelFormat;
                    }

                    // Both branches read LabelContentPath; they differ only in the resource
                    // template used, the comments variant or the standard one.
                    if (AllowComments)
                    {
                        DataTemplate template = Resources["LabelTemplateComments"] as DataTemplate;
                        chartAdornmentInfos.LabelTemplate = template;
                        chartAdornmentInfos.SegmentLabelContent =
                            Syncfusion.UI.Xaml.Charts.LabelContent.LabelContentPath;
                    }
                    else {
                        DataTemplate template = Resources["LabelTemplateStandard"] as DataTemplate;
                        chartAdornmentInfos.LabelTemplate = template;
                        chartAdornmentInfos.SegmentLabelContent =
                            Syncfusion.UI.Xaml.Charts.LabelContent.LabelContentPath; 
                    }

                    SetLabelAppearanceForConverters();


                    if (rtGraphDef.DataLabelAppearance != null)
                    {
                        // The default label colour is recorded first so
                        // DataLabelAppearanceForeColor holds a value even when the colour cascade
                        // below is skipped or leaves it alone.
                        DataLabelAppearanceForeColor =
                            StyleHelper.GetArgbColorFromBrush(DefaultLabelFontForeground);

                        // When negative values are shown in red for this chart type, no foreground
                        // is assigned here. Otherwise the first match wins: a fixed point colour,
                        // then the inside colour for single vertical or horizontal bar charts,
                        // then the series colour, then the default brush.
                        if (!(rtGraphDef.ShowNegativeValuesRed &&
                              IsShowNegativeValuesInRedType(rtGraphDef.ChartType)))
                        {
                            if (rtGraphDef.UseFixedPointColor)
                            {
                                chartAdornmentInfos.Foreground
                                    = StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.DataLabelAppearance
                                        .ForeColor);
                                DataLabelAppearanceForeColor = rtGraphDef.DataLabelAppearance.ForeColor;
                            }
                            else if (rtGraphDef.ChartType.IsAnyOf(
                                         EChartType.EinzelbalkenSenkrecht,
                                         EChartType.EinzelbalkenWaagerecht) && rtGraphDef.InsideColor != null)
                            {
                                // Unlike the fixed and series colour cases, this case sets only
                                // the brush and leaves DataLabelAppearanceForeColor at the default
                                // colour.
                                var derivedColor = StyleHelper.GetDynamicColor(rtGraphDef.InsideColor);
                                chartAdornmentInfos.Foreground
                                    = StyleHelper.GetSolidColorBrushFromArgbColor(derivedColor);
                            }
                            else if (pmSeriesColor != null)
                            {
                                var derivedColor = StyleHelper.GetDynamicColor(pmSeriesColor);
                                chartAdornmentInfos.Foreground
                                    = StyleHelper.GetSolidColorBrushFromArgbColor(derivedColor);
                                DataLabelAppearanceForeColor = derivedColor;
                            }
                            else
                            {
                                chartAdornmentInfos.Foreground = DefaultLabelFontForeground;
                            }

                        }

                        chartAdornmentInfos.Background = new SolidColorBrush(Colors.Transparent);
                        // The point size from the font data goes through ConvertPointsToUwp before
                        // it becomes the label font size.
                        chartAdornmentInfos.FontSize =
                            StyleHelper.ConvertPointsToUwp(rtGraphDef.DataLabelAppearance.FontData.SizeInPoints);
                        if (rtGraphDef.DataLabelAppearance.FontData?.Name != null)
                        {
                            chartAdornmentInfos.FontFamily = new FontFamily(rtGraphDef.DataLabelAppearance.FontData.Name);
                        }

                        chartAdornmentInfos.FontStyle = rtGraphDef.DataLabelAppearance.FontData.Italic
                            ? FontStyles.Italic
                            : FontStyles.Normal;

                        
                    }
                    else
                    {
                        // Without an appearance definition, the default colour is recorded only
                        // when negative values are shown in red for this chart type.
                        if (rtGraphDef.ShowNegativeValuesRed &&
                            IsShowNegativeValuesInRedType(rtGraphDef.ChartType))
                        {
                            DataLabelAppearanceForeColor =
                                StyleHelper.GetArgbColorFromBrush(DefaultLabelFontForeground);
                        }
                    }

                    bShowAdornment = false;
                }

                // Marker settings apply only when the caller asks for them. They can be combined
                // with labels on the same adornment object.
                if (pmShowMarker)
                {
                    chartAdornmentInfos.ShowMarker = rtGraphDef.ShowMarker;
                    // The symbol index is shifted by one before the cast to ChartSymbol, so an
                    // index of 0 selects the enum member whose underlying value is 1.
                    chartAdornmentInfos.Symbol =
                        (Syncfusion.UI.Xaml.Charts.ChartSymbol)(rtGraphDef.SfMarkerSymbolIndex + 1);
                    chartAdornmentInfos.SymbolHeight = rtGraphDef.PointWidth;
                    chartAdornmentInfos.SymbolWidth = rtGraphDef.PointWidth;
                    // Without a caller-supplied brush the marker outline falls back to gray. The
                    // interior is always white.
                    if (pmMarkerBrush != null)
                    {
                        chartAdornmentInfos.SymbolStroke = pmMarkerBrush;
                    }
                    else
                    {
                        chartAdornmentInfos.SymbolStroke = new SolidColorBrush(Colors.Gray);
                    }

                    chartAdornmentInfos.SymbolInterior = new SolidColorBrush(Colors.White);

                    bShowAdornment = false;
                }

                if (bShowAdornment)
                {
                    return null;
                }
                else
                {
                    return chartAdornmentInfos;
                }
            }
            catch (Exception exception)
            {
                Logger.Log(exception);
                return null;
            }
        }
        /// <summary>
        /// Does nothing when the document has no star object. Otherwise it stores the new result
        /// and cube id, records a Drill history entry and refreshes the history buttons.
        /// </summary>
        public void CubeChanged(CalvoVia.AllPower.AllPowerResult pmAllPowerResult)
        {
            var stardata = rtDocumentViewControl.GetStarObjectForDocument(true);
            if (stardata is not null)
            {
                stardata.LanravanObj.AllPowerData = pmAllPowerResult;
                stardata.LanravanObj.AllPowerData = pmAllPowerResult;
                stardata.LanravanObj.DataSource.CubeId = pmAllPowerResult.CubeID;
                // Row and column subsets are copied only when the result carries a temporary data
                // source. Otherwise the existing subsets are kept.
                if (pmAllPowerResult.TempDataSource != null)
                {
                    stardata.LanravanObj.DataSource.RowSubsets = pmAllPowerResult.TempDataSource.RowSubsets;
                    stardata.LanravanObj.DataSource.ColSubsets = pmAllPowerResult.TempDataSource.ColSubsets;
                }
                StarNavigationUtilities.AddHistory(stardata, RecalcStarAllPower.ERecalcStarAllPower.Drill);
                rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();

            }
        }
        /// <summary>
        /// The recalculation is awaited before the star object is touched, so the history entry is
        /// recorded after StartRecalc has finished with rtAllPowerResult.
        /// </summary>
        public async Task GraphDefChanged(PresGraphDef pmGraphDef, bool disableUndoRedo = false)
        {
            rtAllPowerResult.GraphDef = pmGraphDef;
            await rtQueryHelper.StartRecalc(this, rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.SwitchPowerChartType, rtAllPowerResult.TempDataSource, true, false);
            var stardata = rtDocumentViewControl.GetStarObjectForDocument();
            if (stardata is not null)
            {
                // The star object receives the value returned by ProtobufHelper.Clone, not the
                // rtAllPowerResult.GraphDef reference itself.
                stardata.LanravanObj.Graph.GraphDef = ProtobufHelper.Clone(rtAllPowerResult.GraphDef);
                StarNavigationUtilities.AddHistory(stardata, RecalcStarAllPower.ERecalcStarAllPower.SwitchPowerChartType);
                // When disableUndoRedo is set, the undo and redo buttons are disabled instead of
                // being refreshed from the history.
                if (disableUndoRedo)
                {
                    rtDocumentViewControl.CtlToolBar.SetHistoryUndoRedoButtonsDisabled();
                }
                else
                {
                    rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                }

            }
        }

        #endregion Methods
        #region IDispose
        /// <summary>
        /// The chart event handlers are detached on every call, even a repeated one. Only the
        /// resource release in Dispose(bool) is guarded against running twice.
        /// </summary>
        public void Dispose()
        {
            Logger.LogDebug("GVC Dispose1 rtChart.LayoutUpdated -= ChartOnLayoutUpdated");
            rtChart.LayoutUpdated -= ChartOnLayoutUpdated;
            rtChart.SizeChanged -= Chart_SizeChanged;
            rtChart.Loaded -= Chart_Loaded;
            rtChart.ZoomChanging -= SfChart_ZoomChanging;
            Dispose(true);
            // The object has been cleaned up explicitly, so finalization is suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns at once if the control is already disposed. Managed members are released only
        /// when pmDisposing is true, and the flag is set in either case.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            Logger.LogDebug("GVC Dispose2");
            if (rtDisposed) return;
            if (pmDisposing)
            {
                rtHandle.Dispose();
                
                // The slicer buttons and the disabled-opacity manager are optional and are
                // disposed only when present.
                ctlSlicerButtons?.Dispose();

                _disabledOpacityManager?.Dispose();
            }

            rtDisposed = true;

        }
        #endregion
    }
}
