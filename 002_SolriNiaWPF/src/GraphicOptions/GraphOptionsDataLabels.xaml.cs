/*
 * A WPF settings panel that edits the data-label, sum-label, difference-label, rotation and legend
 * options of a graph definition, plus one data option kept in an analysis result. SetData stores
 * the copy returned by ProtobufHelper.Clone, and Init then copies that copy's values into
 * checkboxes, combo boxes, numeric fields, font controls and color buttons before disabling
 * whatever does not apply to the chart type. UpdateGraphDef reads the controls back into the same
 * copy, and UpdateData calls it and hands the copy to a callback. Color buttons open a picker
 * through a dialog service, and the chosen color lives only in the button's Foreground until
 * UpdateGraphDef reads it. Both the graph definition and AllPowerResult must be set before Init or
 * UpdateGraphDef, since both dereference them.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.Windows.Controls.Input;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;

using NTBaseClasses = BelveRio.CommonControls;
using Presentation = CalvoVia.Controls.Graph;
using BelveRio.CommonControls;
using GalmeVo.WPF.CommonControls.Controls;
using PrinoVia.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.StaticHelpers;
using Unity;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using System.Threading.Tasks;
using CalvoVia.AllPower;
using CalvoVia.Appearance;

namespace SolriNia.WPF.GraphicOptions
{
	/// <summary>
	/// Interaction logic for GraphOptionsDataLabels.xaml
	/// </summary>
	public partial class GraphOptionsDataLabels : UserControl, ISettingsView<Presentation.PresGraphDef>, IDisposable, IInitializableSettingsView
	{
		/// <summary>
		/// Handle over IntPtr.Zero that owns itself; Dispose(bool) releases it together with the
		/// numeric and font controls.
		/// </summary>
		private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
		/// <summary>
		/// Set by Dispose(bool) so that a second Dispose call returns at once.
		/// </summary>
		private bool rtDisposed;
		#region Instance members
		/// <summary>
		/// Working definition that Init reads and UpdateGraphDef writes; SetData stores a clone
		/// here, while the GraphDef setter stores the given reference itself.
		/// </summary>
		private Presentation.PresGraphDef rtGraphDef;
		/// <summary>
		/// Holds the DataOptions collection behind the "calculate total in frontend" checkbox; it
		/// is written only through the setter below and read by Init and UpdateGraphDef.
		/// </summary>
		private AllPowerResult rtAllPowerResult;
		/// <summary>
		/// Resolved once in the constructor and used only by ColorButton_Click to show the color
		/// picker.
		/// </summary>
		private readonly IDialogService _dialogService;
		#endregion
		public Presentation.PresGraphDef GraphDef
		{
			get { return rtGraphDef; }
			set { rtGraphDef = value; }
		}

		/// <summary>
		/// Write-only: callers hand in the result, and nothing outside this class can read it back.
		/// </summary>
		public AllPowerResult AllPowerResult
		{
			set { rtAllPowerResult = value; }
		}
		#region Construction and destruction
		public GraphOptionsDataLabels()
		{
			InitializeComponent();
			// Taken from the static container after the XAML is built, so the service is available
			// before any color button can be clicked.
			_dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
		}
		#endregion

		#region ISettingsView<PresGraphDef> Members
		/// <summary>
		/// Writes every control back into rtGraphDef and then passes that same object to the
		/// callback; a null callback is skipped, but the update still happens.
		/// </summary>
		void ISettingsView<Presentation.PresGraphDef>.UpdateData(Action<Presentation.PresGraphDef> afterUpdateAction)
		{
			UpdateGraphDef();
			if (afterUpdateAction != null)
				afterUpdateAction(rtGraphDef);
		}

		public void UpdateDataTileControl()
		{
		}

		/// <summary>
		/// Cloning keeps edits made in this panel off the caller's object until UpdateData hands
		/// the edited copy back.
		/// </summary>
		void ISettingsView<Presentation.PresGraphDef>.SetData(Presentation.PresGraphDef data)
		{
			rtGraphDef = ProtobufHelper.Clone(data);
		}

		/// <summary>
		/// Copies control state into rtGraphDef. Each checkbox is copied only when IsChecked has a
		/// value, so an indeterminate checkbox leaves the stored flag as it was.
		/// </summary>
		public void UpdateGraphDef()
		{
			if (cbShowDataLabels.IsChecked.HasValue)
				rtGraphDef.ShowDataPointLabels = cbShowDataLabels.IsChecked.Value;

			if (cbUseFixedColors.IsChecked.HasValue)
				rtGraphDef.UseFixedPointColor = cbUseFixedColors.IsChecked.Value;

			if (cbShowTotals.IsChecked.HasValue)
				rtGraphDef.ShowDataPointLabelsSum = cbShowTotals.IsChecked.Value;

			if (cbShowDiffenceLabels.IsChecked.HasValue)
				rtGraphDef.ShowDataDifferenceLabels = cbShowDiffenceLabels.IsChecked.Value;

			if (cbDataDiffenceLabelsAbsolut.IsChecked.HasValue)
				rtGraphDef.DataDifferenceLabelsAbsolut = cbDataDiffenceLabelsAbsolut.IsChecked.Value;

			if (cbDataDiffenceLabelsPercent.IsChecked.HasValue)
				rtGraphDef.DataDifferenceLabelsPercent = cbDataDiffenceLabelsPercent.IsChecked.Value;

			if (cbShowDiffenceLabelsNegativesInRed.IsChecked.HasValue)
				rtGraphDef.DataDifferenceLabelsNegativesInRed = cbShowDiffenceLabelsNegativesInRed.IsChecked.Value;

			rtGraphDef.DataDifferenceLabelWidth = Convert.ToInt32(nupdDataDifferenzArrowThickness.Value);

			rtGraphDef.DataLabelAppearance.FontData = ctlFontDataUseFixedColors.GetFontData();
			// The color comes from the button's Foreground, which Init and ColorButton_Click set;
			// the cast assumes a SolidColorBrush.
			rtGraphDef.DataLabelAppearance.ForeColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnDataLabelsColor.Foreground);

			// Column charts store a vertical alignment from the column combo; every other chart
			// type stores a horizontal alignment from the Gantt combo, even where Init hid that
			// combo. Index i is stored as enum value i + 1, the inverse of the "- 1" in Init, so
			// index 1 stores the value 2, and an empty selection stores Default.
			if (this.GraphDef.ChartType == EChartType.eColumnChart)
			{
				if (cmbAdornmentsPositionColumn.SelectedValue != null)
					rtGraphDef.DataLabelAppearance.TextVAlign = ((PresAppearance.VAlign)cmbAdornmentsPositionColumn.SelectedIndex + 1);
				else
					rtGraphDef.DataLabelAppearance.TextVAlign = PresAppearance.VAlign.Default;
			}
			else
			{
				if (cmbAdornmentsPositionGantt.SelectedValue != null)
					rtGraphDef.DataLabelAppearance.TextHAlign = (PresAppearance.HAlign)cmbAdornmentsPositionGantt.SelectedIndex + 1;
				else
					rtGraphDef.DataLabelAppearance.TextHAlign = PresAppearance.HAlign.Default;
			}

			rtGraphDef.DataSumLabelAppearance.FontData = ctlFontDataDataPointSumLabels.GetFontData();
			rtGraphDef.DataSumLabelAppearance.ForeColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnDataSumLabelsColor.Foreground);

			rtGraphDef.DataDifferenceLabelAppearance.FontData = ctlFontDataDataDiffenceLabels.GetFontData();
			rtGraphDef.DataDifferenceLabelAppearance.ForeColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnDataDifferenceLabelsColor.Foreground);

			rtGraphDef.NegativeDataDifferenceLabelAppearance.FontData = ctlFontDataNegativeDataDiffenceLabels.GetFontData();
			rtGraphDef.NegativeDataDifferenceLabelAppearance.ForeColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnNegativeDataDifferenceLabelsColor.Foreground);

			// Index 0 is "None" and 1 to 4 are Left, Right, Top and Bottom, in the order
			// FillLegendComboBox adds them. With no selection (-1), ShowLegend becomes true and
			// LegendPos keeps its old value.
			rtGraphDef.ShowLegend = cmbLegendPosition.SelectedIndex != 0;
			if (cmbLegendPosition.SelectedIndex == 1)
				rtGraphDef.LegendPos = Presentation.PresGraphDef.EDockarea.eLeft;
			else if (cmbLegendPosition.SelectedIndex == 2)
				rtGraphDef.LegendPos = Presentation.PresGraphDef.EDockarea.eRight;
			else if (cmbLegendPosition.SelectedIndex == 3)
				rtGraphDef.LegendPos = Presentation.PresGraphDef.EDockarea.eTop;
			else if (cmbLegendPosition.SelectedIndex == 4)
				rtGraphDef.LegendPos = Presentation.PresGraphDef.EDockarea.eBottom;

			// Each mode flag is copied from its own radio button and all three sizes are saved
			// whatever mode is chosen. Unlike the checkboxes above, these read IsChecked.Value
			// without a HasValue check.
			rtGraphDef.UseFixLegendWidth = rbFixedLegendBoxWidthInPixel.IsChecked.Value;
			rtGraphDef.FixLegendWidth = Convert.ToInt32(nupdLegendBoxWidthPixel.Value);

			rtGraphDef.UseMaxLegendWidthPercent = rbMaxLegendWidthPercent.IsChecked.Value;
			rtGraphDef.MaxLegendWidthPercent = Convert.ToInt32(nupdLegendMaxBoxWidthPercentage.Value);

			rtGraphDef.UseMaxLegendWidthPixel = rbMaxLegendBoxWidthInPixel.IsChecked.Value;
			rtGraphDef.MaxLegendWidthPixel = Convert.ToInt32(nupdLegendMaxBoxWidthPixel.Value);

			rtGraphDef.LegendAppearance.FontData = ctlFontDataLegendLabel.GetFontData();
			rtGraphDef.LegendAppearance.ForeColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnLegendLabelsColor.Foreground);

			// Three radio buttons map onto two flags; if none is checked, both flags keep their
			// previous values.
			if (rbNoRotation.IsChecked.HasValue && rbNoRotation.IsChecked.Value == true)
			{
				rtGraphDef.RotateDataPointLabels = false;
				rtGraphDef.RotateDataPointLabelsAutomatically = false;
			}
			else if (rbRotate.IsChecked.HasValue && rbRotate.IsChecked.Value == true)
			{
				rtGraphDef.RotateDataPointLabels = true;
				rtGraphDef.RotateDataPointLabelsAutomatically = false;
			}
			else if (rbRotateAutomatically.IsChecked.HasValue && rbRotateAutomatically.IsChecked.Value == true)
			{
				rtGraphDef.RotateDataPointLabels = false;
				rtGraphDef.RotateDataPointLabelsAutomatically = true;
			}

			// This option lives in the analysis result, not in rtGraphDef, so it changes here
			// directly and does not travel through the UpdateData callback.
			if (cbCalculateTotalInFrontend.IsChecked.HasValue && cbCalculateTotalInFrontend.IsChecked.Value == true)
				rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.eTotalInFrontEnd);
			else
				rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.eTotalInFrontEnd);

			if (cbHideIntersectDataLabels.IsChecked.HasValue)
				rtGraphDef.HideIntersectDataPointLabels = cbHideIntersectDataLabels.IsChecked.Value;

			if (cbShowNegativeValuesInRed.IsChecked.HasValue)
				rtGraphDef.ShowNegativeValuesRed = cbShowNegativeValuesInRed.IsChecked.Value;

			if (cbShowTooltip.IsChecked.HasValue)
				rtGraphDef.ShowTooltip = cbShowTooltip.IsChecked.Value;

		}

		/// <summary>
		/// Fills every control from rtGraphDef and rtAllPowerResult, then calls GrayOptionsOut last
		/// so the chart-type rules override any enabled state set on the way.
		/// </summary>
		public void Init()
		{

			cbShowDataLabels.IsChecked = rtGraphDef.ShowDataPointLabels;
			cbUseFixedColors.IsChecked = rtGraphDef.UseFixedPointColor;
			// IsChecked was just set from a bool, so reading Value here always has a value.
			btnDataLabelsColor.IsEnabled = cbUseFixedColors.IsChecked.Value;
			ctlFontDataUseFixedColors.Init(rtGraphDef.DataLabelAppearance.FontData);
			btnDataLabelsColor.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.DataLabelAppearance.ForeColor);
			// The tooltip joins the localized word with the brush's text form, the same format
			// ColorButton_Click uses after a pick.
			btnDataLabelsColor.ToolTip = "Color".GetLocalized() + ": " + StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.DataLabelAppearance.ForeColor);

			// Gantt charts show the horizontal-alignment combo and column charts the vertical one,
			// each selecting the stored alignment minus 1. An alignment whose numeric value is 0
			// yields index -1, which leaves the combo empty, so UpdateGraphDef would then store
			// Default. Other chart types show the column combo disabled, with no selection made.
			if (this.rtGraphDef.ChartType == EChartType.eGanttChart)
			{
				cmbAdornmentsPositionColumn.Visibility = Visibility.Collapsed;
				cmbAdornmentsPositionGantt.Visibility = Visibility.Visible;
				cmbAdornmentsPositionGantt.SelectedIndex = (Int32)this.rtGraphDef.DataLabelAppearance.TextHAlign - 1;
			}
			else if (this.rtGraphDef.ChartType == EChartType.eColumnChart)
			{
				cmbAdornmentsPositionColumn.Visibility = Visibility.Visible;
				cmbAdornmentsPositionGantt.Visibility = Visibility.Collapsed;
				cmbAdornmentsPositionColumn.SelectedIndex = (int)this.rtGraphDef.DataLabelAppearance.TextVAlign - 1;

			}
			else
			{
				cmbAdornmentsPositionColumn.Visibility = Visibility.Visible;
				cmbAdornmentsPositionColumn.IsEnabled = false;
				cmbAdornmentsPositionGantt.Visibility = Visibility.Collapsed;
			}

			cbShowTotals.IsChecked = rtGraphDef.ShowDataPointLabelsSum;
			ctlFontDataDataPointSumLabels.Init(rtGraphDef.DataSumLabelAppearance.FontData);

			btnDataSumLabelsColor.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.DataSumLabelAppearance.ForeColor);
			btnDataSumLabelsColor.ToolTip = "Color".GetLocalized() + ": " +  StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.DataSumLabelAppearance.ForeColor);

			cbShowDiffenceLabels.IsChecked = rtGraphDef.ShowDataDifferenceLabels;
			cbDataDiffenceLabelsAbsolut.IsChecked = rtGraphDef.DataDifferenceLabelsAbsolut;
			cbDataDiffenceLabelsPercent.IsChecked = rtGraphDef.DataDifferenceLabelsPercent;
			cbShowDiffenceLabelsNegativesInRed.IsChecked = rtGraphDef.DataDifferenceLabelsNegativesInRed;
			nupdDataDifferenzArrowThickness.Value = rtGraphDef.DataDifferenceLabelWidth;

			ctlFontDataDataDiffenceLabels.Init(rtGraphDef.DataDifferenceLabelAppearance.FontData);
			btnDataDifferenceLabelsColor.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.DataDifferenceLabelAppearance.ForeColor);
			btnDataDifferenceLabelsColor.ToolTip = "Color".GetLocalized() + ": " + StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.DataDifferenceLabelAppearance.ForeColor);

			ctlFontDataNegativeDataDiffenceLabels.Init(rtGraphDef.NegativeDataDifferenceLabelAppearance.FontData);
			btnNegativeDataDifferenceLabelsColor.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.NegativeDataDifferenceLabelAppearance.ForeColor);
			btnNegativeDataDifferenceLabelsColor.ToolTip = "Color".GetLocalized() + ": " + StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.NegativeDataDifferenceLabelAppearance.ForeColor);


			// Rebuilds the legend items and selects the entry matching the stored position.
			FillLegendComboBox(rtGraphDef.ShowLegend, rtGraphDef.LegendPos);

			// When no width mode flag is set, the first positive size picks the radio button, in
			// the order fixed pixel, max percent, max pixel. For example, with FixLegendWidth 0
			// and MaxLegendWidthPercent 25, the percent button is checked; if all three sizes are
			// 0 or less, none is checked.
			if (!rtGraphDef.UseFixLegendWidth && !rtGraphDef.UseMaxLegendWidthPercent && !rtGraphDef.UseMaxLegendWidthPixel)
			{
				if (rtGraphDef.FixLegendWidth > 0)
					rbFixedLegendBoxWidthInPixel.IsChecked = true;
				else if (rtGraphDef.MaxLegendWidthPercent > 0)
					rbMaxLegendWidthPercent.IsChecked = true;
				else if (rtGraphDef.MaxLegendWidthPixel > 0)
					rbMaxLegendBoxWidthInPixel.IsChecked = true;
			}
			else
			{
				rbFixedLegendBoxWidthInPixel.IsChecked = rtGraphDef.UseFixLegendWidth;
				rbMaxLegendWidthPercent.IsChecked = rtGraphDef.UseMaxLegendWidthPercent;
				rbMaxLegendBoxWidthInPixel.IsChecked = rtGraphDef.UseMaxLegendWidthPixel;
			}

			nupdLegendBoxWidthPixel.Value = rtGraphDef.FixLegendWidth;
			nupdLegendMaxBoxWidthPercentage.Value = rtGraphDef.MaxLegendWidthPercent;
			nupdLegendMaxBoxWidthPixel.Value = rtGraphDef.MaxLegendWidthPixel;

			ctlFontDataLegendLabel.Init(rtGraphDef.LegendAppearance.FontData);
			btnLegendLabelsColor.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.LegendAppearance.ForeColor);
			btnLegendLabelsColor.ToolTip = "Color".GetLocalized() + ": " + StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.LegendAppearance.ForeColor);

			// "No rotation" is checked only when both rotation flags are false.
			rbNoRotation.IsChecked = !rtGraphDef.RotateDataPointLabels && !rtGraphDef.RotateDataPointLabelsAutomatically;
			rbRotate.IsChecked = rtGraphDef.RotateDataPointLabels;
			rbRotateAutomatically.IsChecked = rtGraphDef.RotateDataPointLabelsAutomatically;

			// Checked exactly when the total-in-frontend option is in the analysis result's
			// DataOptions.
			cbCalculateTotalInFrontend.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.eTotalInFrontEnd);
			cbHideIntersectDataLabels.IsChecked = rtGraphDef.HideIntersectDataPointLabels;
			cbShowNegativeValuesInRed.IsChecked = rtGraphDef.ShowNegativeValuesRed;
			cbShowTooltip.IsChecked = rtGraphDef.ShowTooltip;

			GrayOptionsOut();
		}

		/// <summary>
		/// Adds five localized items whose indices 0 to 4 must stay in step with the index mapping
		/// in UpdateGraphDef. When pmShowLegend is true but the position is not one of the four
		/// docks, no index is assigned here.
		/// </summary>
		private void FillLegendComboBox(Boolean pmShowLegend, Presentation.PresGraphDef.EDockarea pmSelLegendPosition)
		{
			if (cmbLegendPosition.Items != null)
			{
				cmbLegendPosition.Items.Clear();
				cmbLegendPosition.Items.Add("None".GetLocalized());
				cmbLegendPosition.Items.Add("Left".GetLocalized());
				cmbLegendPosition.Items.Add("Right".GetLocalized());
				cmbLegendPosition.Items.Add("Top".GetLocalized());
				cmbLegendPosition.Items.Add("Bottom".GetLocalized());
			}

			if (pmShowLegend)
			{
				if (pmSelLegendPosition == Presentation.PresGraphDef.EDockarea.eLeft)
					cmbLegendPosition.SelectedIndex = 1;
				else if (pmSelLegendPosition == Presentation.PresGraphDef.EDockarea.eRight)
					cmbLegendPosition.SelectedIndex = 2;
				else if (pmSelLegendPosition == Presentation.PresGraphDef.EDockarea.eTop)
					cmbLegendPosition.SelectedIndex = 3;
				else if (pmSelLegendPosition == Presentation.PresGraphDef.EDockarea.eBottom)
					cmbLegendPosition.SelectedIndex = 4;
			}
			else
				cmbLegendPosition.SelectedIndex = 0;
		}

		/// <summary>
		/// Sets enabled states from the chart type. The lines before the switch can enable or
		/// disable controls, while every assignment inside the switch only disables them, so the
		/// switch can narrow but never widen what is available.
		/// </summary>
		private void GrayOptionsOut()
		{
			// Total labels and their font panel are off for percentage-based stacked charts.
			cbShowTotals.IsEnabled = spFontDataDataPointSumLabels.IsEnabled = rtGraphDef.StackedChartType != Presentation.PresGraphDef.EStackedChartType.ePercentageBased;
			cbShowNegativeValuesInRed.IsEnabled = GraphDef.ChartType == EChartType.eColumnChart ||
												GraphDef.ChartType == EChartType.eGanttChart ||
												GraphDef.ChartType == EChartType.eBarChart ||
												GraphDef.ChartType == EChartType.eCylinderChart ||
												GraphDef.ChartType == EChartType.eHiLoChart ||
												GraphDef.ChartType == EChartType.eStepChart ||
												GraphDef.ChartType == EChartType.eTimeChart ||
												GraphDef.ChartType == EChartType.eAdjacencyChart;
			// IsEditable, not IsEnabled, is set here, and both combos get the same value: true
			// only for column and Gantt charts.
			cmbAdornmentsPositionColumn.IsEditable = GraphDef.ChartType.IsAnyOf(EChartType.eColumnChart, EChartType.eGanttChart);
			cmbAdornmentsPositionGantt.IsEditable = GraphDef.ChartType.IsAnyOf(EChartType.eColumnChart, EChartType.eGanttChart);
			cbShowDiffenceLabels.IsEnabled = rtGraphDef.ChartType == EChartType.eColumnChart;  

			// The difference-label sub-controls follow the stored flag in rtGraphDef rather than
			// the checkbox.
			EnableDifferenceLabelControls(rtGraphDef.ShowDataDifferenceLabels);

			// Gantt keeps totals but loses automatic rotation. Pie, XY, mapping and timeline
			// charts also lose manual rotation. Bubble and adjacency charts lose every legend
			// control.
			switch (GraphDef.ChartType)
			{
				case EChartType.eColumnChart:
					break;
				case EChartType.eGanttChart:
					rbRotateAutomatically.IsEnabled = false;
					break;
				case EChartType.eBarChart:
				case EChartType.eCylinderChart:
				case EChartType.eHiLoChart:
				case EChartType.eStepChart:
				case EChartType.eScatterPlotChart:
				case EChartType.eTimeChart:
				case EChartType.eBoxPlotChart:
				case EChartType.eCalcTimeSeries:
				case EChartType.eProductionLineChart:
					cbShowTotals.IsEnabled = false;
					rbRotateAutomatically.IsEnabled = false;
					DisableFixFormat();
					break;
				case EChartType.ePieChart:					
				case EChartType.eXYChart:
				case EChartType.eMappingChart:
				case EChartType.eTimelineChart:
					cbShowTotals.IsEnabled = false;
					DisableFixFormat();
					rbRotate.IsEnabled = false;
					rbRotateAutomatically.IsEnabled = false;
					break;
				case EChartType.eBubbleChart:
				case EChartType.eAdjacencyChart:
					cbShowTotals.IsEnabled = false;
					DisableFixFormat();
					cmbLegendPosition.IsEnabled = false;
					rbFixedLegendBoxWidthInPixel.IsEnabled = false;
					rbMaxLegendBoxWidthInPixel.IsEnabled = false;
					rbMaxLegendWidthPercent.IsEnabled = false;
					nupdLegendBoxWidthPixel.IsEnabled = false;
					nupdLegendMaxBoxWidthPercentage.IsEnabled = false;
					nupdLegendMaxBoxWidthPixel.IsEnabled = false;
					ctlFontDataLegendLabel.IsEnabled = false;
					btnLegendLabelsColor.IsEnabled = false;
					break;
				case EChartType.eSunburstChart:
					cbShowTotals.IsEnabled = spFontDataDataPointSumLabels.IsEnabled = false;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Disables only the font and color controls for sum labels; callers turn off cbShowTotals
		/// themselves.
		/// </summary>
		private void DisableFixFormat()
		{
			ctlFontDataDataPointSumLabels.IsEnabled = false;
			btnDataSumLabelsColor.IsEnabled = false;
		}
		#endregion
		#region IInitializableSettingsView Members
		/// <summary>
		/// No validation is done: the panel always reports that its data may be updated.
		/// </summary>
		public Boolean CheckUpdateData()
		{
			return true;
		}
		#endregion
		#region events

		/// <summary>
		/// Finds the clicked button by its Name to read the current color for the picker; an
		/// unknown name leaves currentColor null and passes that to dlg.Init. The dialog task is
		/// waited on synchronously through GetAwaiter().GetResult().
		/// </summary>
		private void ColorButton_Click(object pmSender, RoutedEventArgs e)
		{
			Button button = pmSender as Button;
			if (button != null)
			{
				ArgbColor currentColor = null;
				switch (button.Name)
				{
					case "btnDataLabelsColor":
						currentColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnDataLabelsColor.Foreground);
						break;
					case "btnDataSumLabelsColor":
						currentColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnDataSumLabelsColor.Foreground);
						break;
					case "btnLegendLabelsColor":
						currentColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnLegendLabelsColor.Foreground);
						break;
					case "btnDataDifferenceLabelsColor":
						currentColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnDataDifferenceLabelsColor.Foreground);
						break;
					case "btnNegativeDataDifferenceLabelsColor":
						currentColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnNegativeDataDifferenceLabelsColor.Foreground);
						break;
					default:
						break;
				}
				ColorPickerDialog dlg = new ColorPickerDialog();
				dlg.Init(currentColor);
				var awaiter = _dialogService.ShowDialogWithResultAsync(new DialogPar()
				{
					DialogType = DialogType.Custom,
					Content = dlg,
					Width = 680,
					Height = 540,
					CanResize = false,
					CanMaximize = false
				})
					.ConfigureAwait(true)
					.GetAwaiter();
				// Only OK applies the pick, and only to the button's Foreground and tooltip;
				// rtGraphDef changes later, when UpdateGraphDef reads the Foreground.
				if (awaiter.GetResult() == DialogResult.OK)
				{
					var brush = StyleHelper.GetSolidColorBrushFromArgbColor(dlg.GetData());
					switch (button.Name)
					{
						case "btnDataLabelsColor":
							btnDataLabelsColor.Foreground = brush;
							btnDataLabelsColor.ToolTip = "Color".GetLocalized() + ": " + brush;
							break;
						case "btnDataSumLabelsColor":
							btnDataSumLabelsColor.Foreground = brush;
							btnDataSumLabelsColor.ToolTip = "Color".GetLocalized() + ": " + brush;
							break;
						case "btnLegendLabelsColor":
							btnLegendLabelsColor.Foreground = brush;
							btnLegendLabelsColor.ToolTip = "Color".GetLocalized() + ": " + brush;
							break;
						case "btnDataDifferenceLabelsColor":
							btnDataDifferenceLabelsColor.Foreground = brush;
							btnDataDifferenceLabelsColor.ToolTip = "Color".GetLocalized() + ": " + brush;
							break;
						case "btnNegativeDataDifferenceLabelsColor":
							btnNegativeDataDifferenceLabelsColor.Foreground = brush;
							btnNegativeDataDifferenceLabelsColor.ToolTip = "Color".GetLocalized() + ": " + brush;
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// The same three radio buttons and sizes serve both orientations: Left and Right (indices
		/// 1 and 2) get width wording, and None, Top, Bottom or no selection get height wording.
		/// </summary>
		private void cmbLegendPosition_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (cmbLegendPosition.SelectedIndex == 1 || cmbLegendPosition.SelectedIndex == 2)
			{
				rbFixedLegendBoxWidthInPixel.Content = "FixedLegendBoxWidthInPixel".GetLocalized();
				rbMaxLegendWidthPercent.Content = "MaxLegendWidthPercentOfTotalW".GetLocalized();
				rbMaxLegendBoxWidthInPixel.Content = "MaxLegendBoxWidthInPixel".GetLocalized();
			}
			else
			{
				rbFixedLegendBoxWidthInPixel.Content = "FixedLegendBoxHeightInPixel".GetLocalized();
				rbMaxLegendWidthPercent.Content = "MaxLegendHeightPercentOfTotalH".GetLocalized();
				rbMaxLegendBoxWidthInPixel.Content = "MaxLegendBoxHeightInPixel".GetLocalized();
			}
		}

		/// <summary>
		/// The fixed data-label color button is usable only while fixed colors are checked.
		/// </summary>
		private void cbUseFixedColors_CheckedUnchecked(object sender, RoutedEventArgs e)
		{
			btnDataLabelsColor.IsEnabled = cbUseFixedColors.IsChecked.Value;
		}

		/// <summary>
		/// Toggles the seven controls that refine difference labels; the show-difference checkbox
		/// itself is not touched.
		/// </summary>
		private void EnableDifferenceLabelControls(Boolean enable)
		{
			ctlFontDataDataDiffenceLabels.IsEnabled = enable;
			btnDataDifferenceLabelsColor.IsEnabled = enable;
			cbDataDiffenceLabelsAbsolut.IsEnabled = enable;
			cbDataDiffenceLabelsPercent.IsEnabled = enable;
			cbShowDiffenceLabelsNegativesInRed.IsEnabled = enable;
			btnNegativeDataDifferenceLabelsColor.IsEnabled = enable;
			nupdDataDifferenzArrowThickness.IsEnabled = enable;
		}

		/// <summary>
		/// Writes to rtGraphDef at once rather than waiting for UpdateGraphDef. An offset of -1
		/// that has not yet been set for difference labels becomes 40, with the flag set. Since
		/// unchecking resets both, uncheck then check gives 40 again.
		/// </summary>
		private void cbShowDifferenceLabels_Checked(object sender, RoutedEventArgs e)
		{
			if (rtGraphDef.YAxisPlotOffsetEnd == -1 && !rtGraphDef.YAxisPlotOffsetEndInitializedForDataDiffernceLabels)
			{
				rtGraphDef.YAxisPlotOffsetEnd = 40;
				rtGraphDef.YAxisPlotOffsetEndInitializedForDataDiffernceLabels = true;
			}
			EnableDifferenceLabelControls(true);
		}

		/// <summary>
		/// Only the values 30 and 40 go back to -1 with the flag cleared. Any other offset, such as
		/// 55, stays as it is, and the flag stays unchanged.
		/// </summary>
		private void cbShowDifferenceLabels_Unchecked(object sender, RoutedEventArgs e)
		{
			if (rtGraphDef.YAxisPlotOffsetEnd == 30 || rtGraphDef.YAxisPlotOffsetEnd == 40)
			{
				rtGraphDef.YAxisPlotOffsetEnd = -1;
				rtGraphDef.YAxisPlotOffsetEndInitializedForDataDiffernceLabels = false;
			}
			EnableDifferenceLabelControls(false);
		}
		#endregion

		#region IDisposable Members

		/// <summary>
		/// GC.SuppressFinalize follows the dispose pattern, even though the class declares no
		/// finalizer.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Managed members are released only when pmDisposing is true, and each control is
		/// null-checked first; rtDisposed is set in both cases.
		/// </summary>
		private void Dispose(bool pmDisposing)
		{
			if (rtDisposed)
				return;
			if (pmDisposing)
			{
				rtHandle.Dispose();
				nupdLegendBoxWidthPixel?.Dispose();
				nupdLegendMaxBoxWidthPercentage?.Dispose();
				nupdLegendMaxBoxWidthPixel?.Dispose();
				ctlFontDataLegendLabel?.Dispose();
			}
			rtDisposed = true;
		}

		#endregion

	}
}
