/*
 * Handles the chart's axis events so the Y axes fit the plotted data and its labels. The range
 * handlers take the data extents in rtYMin/rtYMax and rtSecondYMin/rtSecondYMax and the settings
 * in rtGraphDef, and rewrite the axis minimum and maximum, mostly to multiples of half the axis
 * interval. Some also widen the secondary axis PlotOffsetStart/PlotOffsetEnd to leave room for sum
 * labels or annotation labels. YAxisOnActualRangeChanged keeps rtOldRangeChangeVal from one call
 * to the next. The load and resize handlers work out the label rotation again and call Refresh
 * only when that setting changes.
 */
using DevExpress.Map;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Map;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using Microsoft.Win32;
using Syncfusion.Data.Extensions;
using Syncfusion.Grid;
using Syncfusion.Shared;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Grid.IGCommands;
using Syncfusion.UI.Xaml.Grid.Helpers;
using Syncfusion.XlsIO;
using System;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Runtime;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using ChartDataPoint = Syncfusion.UI.Xaml.Charts.ChartDataPoint;
using CheckBox = System.Windows.Controls.CheckBox;
using Color = System.Windows.Media.Color;
using ComboBox = System.Windows.Controls.ComboBox;
using ListBox = System.Windows.Controls.ListBox;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace SolriNia.WPF.Graphic;

/// <summary>
/// Interaction logic for GraphicViewControl.xaml
/// </summary>
public partial class GraphicViewControl : UserControl, IDisposable, IGraphicViewControl {
	#region Attributes


	#endregion

	#region Chart-Methoden

	/// <summary>
	/// Acts only when the secondary axis is auto-scaled with no scale factor and sum labels are
	/// shown. Errors are logged and then rethrown.
	/// </summary>
	private void SecondaryYAxis_ActualRangeChanged(object? sender, ActualRangeChangedEventArgs pmActualRangeChangedEventArgs) {
		try {
			if (rtGraphDef.SecondYAxisScaleFactor == 0 && !rtGraphDef.SecondYAxisFixedScale && rtGraphDef.ShowDataPointLabelsSum) {
				if (rtSecondYMax > 0) { // Falls Wert größer 0 eine Ganzzahl und *0,5 da Gleitkomma nicht angezeigt wird
					// The cast truncates toward zero, so the maximum becomes two half-steps above
					// the half-step at or below the data. Example: max 37, interval 10, half-step
					// 5: 37/5 = 7.4 gives 7, and (7+2)*5 = 45.
					int dtMaxWeg = (int)(rtSecondYMax / (pmActualRangeChangedEventArgs.ActualInterval * 0.5));
					pmActualRangeChangedEventArgs.ActualMaximum = (dtMaxWeg + 2) * pmActualRangeChangedEventArgs.ActualInterval * 0.5;
				}

				if (rtSecondYMin < 0) { // Falls Wert kleiner 0 eine Ganzzahl und *0,5 da Gleitkomma nicht angezeigt wird
					// Truncation toward zero moves a negative value up, so subtracting two
					// half-steps puts the minimum below the data. Example: min -12 with half-step
					// 5 gives -2, and (-2-2)*5 = -20.
					int dtMinWeg = (int)(rtSecondYMin / (pmActualRangeChangedEventArgs.ActualInterval * 0.5));
					pmActualRangeChangedEventArgs.ActualMinimum = (dtMinWeg - 2) * pmActualRangeChangedEventArgs.ActualInterval * 0.5;
				}
			}
		} catch (Exception dmExc) {
			Logger.LogError(dmExc);
			throw;
		}
	}

	/// <summary>
	/// Hängt den aktuellen Y Maximalwert an und prüft, ob das Y-Maximum willkürlich hoch ist.
	/// </summary>
	private void YAxisOnActualRangeChanged(object? pmSender, ActualRangeChangedEventArgs pmActualRangeChangedEventArgs) {
		// Errors are only logged here and not rethrown, unlike the secondary-axis handler.
		try { // verhindert die willkürliche Änderung des Y-Intervals - von bis
			// The first interval reported is always kept. Later ones are kept only when they lie
			// strictly between rtYMax/15 and rtYMax/5. The result is used below, times
			// rtYaxisPosIntervalOffset, as the threshold for the maximum and minimum branches.
			if (rtOldRangeChangeVal == 0) {
				rtOldRangeChangeVal = pmActualRangeChangedEventArgs.ActualInterval;
			} else if (pmActualRangeChangedEventArgs.ActualInterval > (rtYMax / 15) && pmActualRangeChangedEventArgs.ActualInterval < (rtYMax / 5)) {
				rtOldRangeChangeVal = pmActualRangeChangedEventArgs.ActualInterval;
			}

			// With SuppressZeroLine set, the chart's own range is left untouched.
			if (!rtGraphDef.SuppressZeroLine) {
				if (rtGraphDef.YAxisScaleFactor != 0 && !rtGraphDef.YAxisFixedScale) {
					double dtFactor = pmActualRangeChangedEventArgs.ActualInterval;

					if (rtYMax >= 0) {
						// Snaps to whole intervals and adds one interval of headroom. Example: max
						// 37, interval 10: 47/10 = 4.7 gives 4, so 40. An exact 40 gives 50.
						pmActualRangeChangedEventArgs.ActualMaximum = (int)((rtYMax + dtFactor) / dtFactor) * dtFactor;
					} else {
						// For a negative maximum, truncation toward zero rounds up. Example: -12
						// with interval 10 gives -10.
						pmActualRangeChangedEventArgs.ActualMaximum = (int)(rtYMax / dtFactor) * dtFactor;
					}

					if (rtYMin >= 0) {
						pmActualRangeChangedEventArgs.ActualMinimum = (int)(rtYMin / dtFactor) * dtFactor;
					} else {
						// Subtracting one interval before truncating moves a negative minimum
						// below the data. Example: -12 gives -22/10 = -2.2, which truncates to -2,
						// so -20.
						pmActualRangeChangedEventArgs.ActualMinimum = (int)((rtYMin - dtFactor) / dtFactor) * dtFactor;
					}
				} else if (!rtGraphDef.YAxisFixedScale) {
					// Compares against the library's proposed maximum. Only the first matching
					// branch of this chain sets the maximum.
					if (rtOldRangeChangeVal * rtYaxisPosIntervalOffset > (double)pmActualRangeChangedEventArgs.ActualMaximum) {
						if (rtGraphDef.ShowDataPointLabelsSum) {
							double fixLabelWidth;
							// On horizontal bars the sum label runs along the value axis, so its
							// width is reserved at the plot end.
							if (rtGraphDef.ChartType == EChartType.Balken_Hor___20) {
								fixLabelWidth = GetSumLabelWidth(rtYMax);
								rtChart.SecondaryAxis.PlotOffset = 0;
								rtChart.SecondaryAxis.PlotOffsetEnd = rtGraphDef.YAxisPlotOffsetEnd + fixLabelWidth - 6;
							} else {
								var dtFixLabelHeight = GetSumLabelHeight();
								// Rotated labels stand upright, so their text width is reserved
								// instead of their height.
								if (rtAutoRotateDataPointLabels || rtGraphDef.RotateDataPointLabels || rtGraphDef.AutoRotateDataPointLabels) {
									dtFixLabelHeight = GetSumLabelWidth(rtYMax);
								}

								rtChart.SecondaryAxis.PlotOffset = 0;
								rtChart.SecondaryAxis.PlotOffsetEnd = rtGraphDef.YAxisPlotOffsetEnd + dtFixLabelHeight - 2;
							}
						}

						int dtMaxWeg = (int)(rtYMax / (pmActualRangeChangedEventArgs.ActualInterval * 0.5));
						// Sets the maximum to the first half-step above rtYMax. Example: 37 with
						// interval 10 gives 7+1 = 8 half-steps, so 40.
						pmActualRangeChangedEventArgs.ActualMaximum = (dtMaxWeg + 1) * pmActualRangeChangedEventArgs.ActualInterval * 0.5;
					} else if (rtGraphDef.StackedChartType == PresGraphDef.EStackedChartType.Vollstacked_horizontal___2) {
						// Fully stacked horizontal charts show percentages, so the axis ends at
						// 100.
						pmActualRangeChangedEventArgs.ActualMaximum = 100;
						if (rtGraphDef.ChartType == EChartType.Balken_Hor___20) {
							rtChart.SecondaryAxis.PlotOffset = 0;
							// -1 in YAxisPlotOffsetEnd means no configured offset, and 10 is used
							// instead.
							if (rtGraphDef.YAxisPlotOffsetEnd == -1) {
								rtChart.SecondaryAxis.PlotOffsetEnd = 10;
							} else {
								rtChart.SecondaryAxis.PlotOffsetEnd = rtGraphDef.YAxisPlotOffsetEnd;
							}
						}
					} else if (!rtGraphDef.ShowDataPointLabelsSum) {
						// Without sum labels, 5 % headroom is enough. Example: 200 gives 210.
						pmActualRangeChangedEventArgs.ActualMaximum = rtYMax * 1.05;

						if (rtGraphDef.ChartType == EChartType.Balken_Hor___20) {
							rtChart.SecondaryAxis.PlotOffset = 0;
							if (rtGraphDef.YAxisPlotOffsetEnd == -1) {
								rtChart.SecondaryAxis.PlotOffsetEnd = 10;
							} else {
								rtChart.SecondaryAxis.PlotOffsetEnd = rtGraphDef.YAxisPlotOffsetEnd;
							}
						}
					} else if (rtGraphDef.ShowDataPointLabelsSum) {
						if (rtGraphDef.ChartType == EChartType.Balken_Hor___20) {
							var fixLabelWidth = GetSumLabelWidth(rtYMax);
							var plotOffsetEnd = 10d;
							rtChart.SecondaryAxis.PlotOffset = 0;
							if (rtGraphDef.YAxisPlotOffsetEnd != -1) {
								plotOffsetEnd = rtChart.SecondaryAxis.PlotOffsetEnd;
							} else {
								// With no configured offset, the reserve is 10 plus the label
								// width plus 4.
								rtChart.SecondaryAxis.PlotOffsetEnd = plotOffsetEnd + fixLabelWidth + 4;
							}
						} else {
							var dtFixLabelHeight = GetSumLabelHeight();
							if (rtAutoRotateDataPointLabels || rtGraphDef.RotateDataPointLabels || rtGraphDef.AutoRotateDataPointLabels) {
								dtFixLabelHeight = GetSumLabelWidth(rtYMax);
							}

							rtChart.SecondaryAxis.PlotOffset = 0;
							rtChart.SecondaryAxis.PlotOffsetEnd = rtGraphDef.YAxisPlotOffsetEnd + dtFixLabelHeight - 2;
						}

						int dtMaxWeg = (int)(rtYMax / (pmActualRangeChangedEventArgs.ActualInterval * 0.5));
						// Above 50 half-steps the proposed maximum is left as it is.
						if (dtMaxWeg <= 50) { // nicht ausführen wenn die obere Achse zu weit entfernt ist
							pmActualRangeChangedEventArgs.ActualMaximum = (dtMaxWeg + 1) * pmActualRangeChangedEventArgs.ActualInterval * 0.5;
						}
					} else {
						double dtIntervalMax = rtYMax + (rtOldRangeChangeVal * rtYaxisPosIntervalOffset);
						double dtIntervalStepSize = pmActualRangeChangedEventArgs.ActualInterval * 0.5;
						
						int dtMaxWeg = (int)(dtIntervalMax / dtIntervalStepSize);
						pmActualRangeChangedEventArgs.ActualMaximum = (dtMaxWeg + 1) * dtIntervalStepSize;
					}

					// Same threshold as for the maximum, here taken as an absolute value against
					// the proposed minimum.
					if (Math.Abs(rtOldRangeChangeVal * rtYaxisPosIntervalOffset) > Math.Abs((double)pmActualRangeChangedEventArgs.ActualMinimum)) {
						if (rtYMin < 0) {
							if (rtGraphDef.StackedChartType == PresGraphDef.EStackedChartType.Vollstacked_horizontal___2) {
								// Mirrors the fixed 100 % maximum on the negative side.
								pmActualRangeChangedEventArgs.ActualMinimum = -100;
							} else if (!rtGraphDef.ShowDataPointLabelsSum) {
								pmActualRangeChangedEventArgs.ActualMinimum = rtYMin * 1.05;
								if (rtGraphDef.ChartType == EChartType.Balken_Hor___20) {
									rtChart.SecondaryAxis.PlotOffset = 0;
									// Horizontal bars get 8 extra units of start offset beyond the
									// configured YAxisPlotOffsetStart.
									rtChart.SecondaryAxis.PlotOffsetStart = rtGraphDef.YAxisPlotOffsetStart + 8;
								}
							} else if (rtGraphDef.ShowDataPointLabelsSum) {
								if (rtGraphDef.ChartType == EChartType.Balken_Hor___20) {
									var fixLabelWidth = GetSumLabelWidth(rtYMin);
									rtChart.SecondaryAxis.PlotOffset = 0;
									rtChart.SecondaryAxis.PlotOffsetStart = rtGraphDef.YAxisPlotOffsetStart + fixLabelWidth;
								} else {
									var dtFixLabelHeight = GetSumLabelHeight();
									rtChart.SecondaryAxis.PlotOffset = 0;
									rtChart.SecondaryAxis.PlotOffsetStart = rtGraphDef.YAxisPlotOffsetStart + dtFixLabelHeight - 6;
								}

								int dtMinWeg = (int)(rtYMin / (pmActualRangeChangedEventArgs.ActualInterval * 0.5));
								// One half-step below the truncated value. Example: -12 with
								// interval 10 gives -2, so -3*5 = -15.
								pmActualRangeChangedEventArgs.ActualMinimum = (dtMinWeg - 1) * pmActualRangeChangedEventArgs.ActualInterval * 0.5;
							} else {
								int dtMinWeg = (int)(rtYMin / (pmActualRangeChangedEventArgs.ActualInterval * 0.5));
								pmActualRangeChangedEventArgs.ActualMinimum = (dtMinWeg - 1) * pmActualRangeChangedEventArgs.ActualInterval * 0.5;
							}
						} else {
							// Non-negative data always starts the axis at zero.
							pmActualRangeChangedEventArgs.ActualMinimum = 0;
						}
					} else {
						if (rtYMin < 0) {
							if (rtGraphDef.StackedChartType == PresGraphDef.EStackedChartType.Vollstacked_horizontal___2) {
								pmActualRangeChangedEventArgs.ActualMinimum = -100;
							} else if (!rtGraphDef.ShowDataPointLabelsSum) {
								pmActualRangeChangedEventArgs.ActualMinimum = rtYMin * 1.05;
								if (rtGraphDef.ChartType == EChartType.Balken_Hor___20) {
									rtChart.SecondaryAxis.PlotOffset = 0;
									rtChart.SecondaryAxis.PlotOffsetStart = rtGraphDef.YAxisPlotOffsetStart + 8;
								}

								// Here the half-step rounding overrides the 5 % value set just
								// above. The start offset for horizontal bars is still applied.
								int dtMinWeg = (int)(rtYMin / (pmActualRangeChangedEventArgs.ActualInterval * 0.5));
								pmActualRangeChangedEventArgs.ActualMinimum = (dtMinWeg - 1) * pmActualRangeChangedEventArgs.ActualInterval * 0.5;
							} else if (rtGraphDef.ShowDataPointLabelsSum) {
								if (rtGraphDef.ChartType == EChartType.Balken_Hor___20) {
									var fixLabelWidth = GetSumLabelWidth(rtYMin);
									rtChart.SecondaryAxis.PlotOffset = 0;
									rtChart.SecondaryAxis.PlotOffsetStart = rtGraphDef.YAxisPlotOffsetStart + fixLabelWidth;
								} else {
									var dtFixLabelHeight = GetSumLabelHeight();
									rtChart.SecondaryAxis.PlotOffset = 0;
									rtChart.SecondaryAxis.PlotOffsetStart = rtGraphDef.YAxisPlotOffsetStart + dtFixLabelHeight - 6;
								}
								int dtMinWeg = (int)(rtYMin / (pmActualRangeChangedEventArgs.ActualInterval * 0.5));
								pmActualRangeChangedEventArgs.ActualMinimum = (dtMinWeg - 1) * pmActualRangeChangedEventArgs.ActualInterval * 0.5;
							} else {
								int dtMinWeg = (int)(rtYMin / (pmActualRangeChangedEventArgs.ActualInterval * 0.5));
								pmActualRangeChangedEventArgs.ActualMinimum = (dtMinWeg - 1) * pmActualRangeChangedEventArgs.ActualInterval * 0.5;
							}
						} else {
							pmActualRangeChangedEventArgs.ActualMinimum = 0;
						}
					}

					// Runs after the data-based range, so fixed lines outside the data can widen
					// the axis further.
					if (rtGraphDef.AnnotationsDefList != null) { // Annotation prüfen
						// Starts at the opposite extremes. With no active fixed line, both
						// comparisons below fail and the range stays as it is.
						double dtFixedInMin = double.MaxValue;
						double dtFixedInMax = double.MinValue;
						bool dtIsFixed = false;

						foreach (var annotationDef in rtGraphDef.AnnotationsDefList) {
							if (annotationDef.Activated && (annotationDef.Type == GraphAnnotations.EAnnotationType.FestelinieQuer___3)) {
								dtFixedInMin = Math.Min(dtFixedInMin, annotationDef.FixedYValue);
								dtFixedInMax = Math.Max(dtFixedInMax, annotationDef.FixedYValue);
								// Reserves label room only once the largest line value so far is
								// positive, and only if one of the lines shows its value or text.
								if (dtFixedInMax > 0) {
									dtIsFixed |= annotationDef.ShowValue || !string.IsNullOrEmpty(annotationDef.Text);
								}
							}
						}

						if (dtFixedInMin < rtYMin) { // Annotation - Y-Min
							var dtIntervalMin = pmActualRangeChangedEventArgs.ActualInterval * 0.5;
							int dtMinWeg = (int)(dtFixedInMin / dtIntervalMin);
							// Example: a line at -12 with interval 10: -12/5 gives -2, so the
							// minimum becomes -15.
							pmActualRangeChangedEventArgs.ActualMinimum = (dtMinWeg - 1) * dtIntervalMin;
						}

						if (dtFixedInMax > rtYMax) { // Annotation - Y-Max
							var dtIntervalMax = pmActualRangeChangedEventArgs.ActualInterval * 0.5;
							int dtMaxWeg = (int)(dtFixedInMax / dtIntervalMax);
							// Example: a line at 52 with interval 10: 52/5 gives 10, so the
							// maximum becomes 55.
							pmActualRangeChangedEventArgs.ActualMaximum = (dtMaxWeg + 1) * dtIntervalMax;

							if (dtIsFixed && rtGraphDef.ChartType != EChartType.Balken_Hor___20) { // Beschriftung anzeigen --> Platz setzen
								var labelHeight = GetAnnotationLabelHeight();
								rtChart.SecondaryAxis.PlotOffset = 0;
								// The 6 extra units leave room for the marker under the label.
								rtChart.SecondaryAxis.PlotOffsetEnd = rtGraphDef.YAxisPlotOffsetEnd + labelHeight + 6; // für den Haken 6pt
							}
						}
					}
				}
			}
		} catch (Exception cmdException) {
			Logger.LogError(cmdException);
		}
	}

	/// <summary>
	/// Applies the same whole-interval snapping as the scale-factor branch above. It does not check
	/// YAxisFixedScale or SuppressZeroLine and has no error handling.
	/// </summary>
	private void YAxisCurve_ActualRangeChanged(object? sender, ActualRangeChangedEventArgs pmActualRangeChangedEventArgs) {
		if (rtGraphDef.YAxisScaleFactor != 0) {
			double dtFactor = pmActualRangeChangedEventArgs.ActualInterval;

			if (rtYMax >= 0) {
				pmActualRangeChangedEventArgs.ActualMaximum = (int)((rtYMax + dtFactor) / dtFactor) * dtFactor;
			} else {
				pmActualRangeChangedEventArgs.ActualMaximum = (int)(rtYMax / dtFactor) * dtFactor;
			}

			if (rtYMin >= 0) {
				pmActualRangeChangedEventArgs.ActualMinimum = (int)(rtYMin / dtFactor) * dtFactor;
			} else {
				pmActualRangeChangedEventArgs.ActualMinimum = (int)((rtYMin - dtFactor) / dtFactor) * dtFactor;
			}
		}
	}

	/// <summary>
	/// Falls der Wert ein Doppelwert ist, so wird noch die Beschriftung mit den PresGraphDef Formaten gestaltet
	/// </summary>
	private void YAxis_LabelCreated(object sender, LabelCreatedEventArgs e) {
		// Only string content that parses as a number in the current culture is reformatted. Other
		// labels keep their text.
		if (!string.IsNullOrEmpty(e.AxisLabel.LabelContent as string) && double.TryParse(e.AxisLabel.LabelContent as string, out double value)) {
			e.AxisLabel.LabelContent = value.ToString(rtYLabelFormatString, NumberFormatInfo);
		}
	}

	/// <summary>
	/// Refresh runs only when the computed rotation flag differs from the previous one, so a
	/// re-render does not repeat once the flag is stable.
	/// </summary>
	private async void Chart_Loaded(object sender, RoutedEventArgs e) {
		try {
			var dtDoAutoRotate = rtAutoRotateDataPointLabels;
			rtAutoRotateDataPointLabels = DoAutoRotateDataLabels(rtGraphDef.RotateDataPointLabelsAutomatically);

			if (dtDoAutoRotate != rtAutoRotateDataPointLabels) {
				await Refresh();
			}

			UpdateLegend();
		} catch (Exception dmExc) {
			// Only the message is logged. The exception does not leave this async void handler.
			Logger.LogError("Chart_Loaded " + dmExc.Message);
		}
	}

	/// <summary>
	/// Falls Datalabels automatisch rotiert werden, so wird die Graphik neu gerendert, sobald die Größe sich ändert
	/// </summary>
	private async void Chart_SizeChanged(object sender, SizeChangedEventArgs e) {
		Logger.LogDebug("GVC Chart_SizeChanged");

		try {
			var dtDoAutoRotate = rtAutoRotateDataPointLabels;
			// A new size can change whether labels fit unrotated, so the flag is worked out again
			// on every resize. Refresh follows only when it changes.
			rtAutoRotateDataPointLabels = DoAutoRotateDataLabels(rtGraphDef.RotateDataPointLabelsAutomatically);

			if (dtDoAutoRotate != rtAutoRotateDataPointLabels) {
				await Refresh();
			}

			UpdateLegend(); // Die Kurven-Legende ausblenden, falls alle Wertsummen ausgeblendet sind
		} catch (Exception dmExc) {
			// The exception is logged and swallowed, so a failed resize leaves the chart as it
			// was.
			Logger.LogError("Chart_SizeChanged " + dmExc.Message);
		}
	}
	#endregion
}
