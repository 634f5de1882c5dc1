/*
 * Part of a WPF chart control that adds arrow series to line charts, formats the difference labels
 * on those arrows, measures label sizes and picks brushes for series, comparisons and sunburst
 * charts. AddDataLabelArrowSeries copies the difference-label settings from rtGraphDef into static
 * fields, and GetArrowLabel later reads those statics, so every instance formats arrow labels with
 * whatever settings the most recent call stored. The colour methods build on each other:
 * InitColorPalettes fills the softened palette that GetSoftenChartColorModelFromRow draws from,
 * and GetCustomColors turns SfColorPalette into a palette enum or a ready-made colour model that
 * GetSeriesMarkerBrush then indexes. Most methods log and return false, 0 or null instead of
 * throwing.
 */
using GalmeVo.WPF.Presentation.Helpers;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Models;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.MultiDoc;
using CalvoVia.MetaInfos;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.ScrollAxis;
using Syncfusion.UI.Xaml.SunburstChart;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SolriNia.WPF.Graphic
{
	public partial class GraphicViewControl :
		UserControl, IDisposable, VelnoNia.CtrlInterfaces.IGraphicViewControl, VelnoNia.CtrlInterfaces.IViewControl, VelnoNia.CtrlInterfaces.ITreeNavigator
	{
		// Protected Fields -----------------------------------------------------------------------
		protected SolriNia.WPF.Document.DocumentViewControl rtDocumentViewControl = null;
		// Private Fields -------------------------------------------------------------------------
		private readonly IDialogService _dialogService;
		private readonly IDispatcherHelper _dispatcher;
		private bool _isRuntimeModeOn;
		private VelnoNia.PresInterfaces.IStarSettings _starSettings;
		private CalvoVia.AllPower.AllPowerResult rtAllPowerResult = null;
		private SolriNia.WPF.Table.CellCommentControl rtCellCommentControl = null;
		public GraphicToolBox rtGraphicToolBox = null;
		private GraphicToolBox rtSavedGraphicToolBox;
		private double[,,] rtCellArray = null;
		private double rtContentWidth = 0d;

        private CalvoVia.MetaInfos.DimId[] rtDimIds = null;
		private CalvoVia.MetaInfos.StarGenSettings rtGenSettings = null;
		private CalvoVia.Controls.Graph.PresGraphDef rtGraphDef = null;
		private double rtMinMaxRange = double.MinValue;
		private double rtPresObjHeight;
		private double rtPresObjWidth;
		private SolriNia.WPF.Helpers.QueryHelper rtQueryHelper = null;
		private VelnoNia.IResultViewControl rtResultViewControl = null;
		private RowColumnIndex rtRowColumnIndex;
		private double rtSegmentValue;
		private int rtSelectedMarkerColIndex = -1;
		private TextAnnotation rtSelectedMarkerTextAnnotation = null;
		private int rtSelectedMarkerTextAnnotationHeight;
		private VelnoNia.IStarHelper rtStarHelper = null;
		private double[,] rtSumCellArray = null;
		private System.Windows.Controls.ContentControl rtToolBoxContainer = null;
		private double rtYaxisNegIntervalOffset = 0d;
		private double rtYaxisPosIntervalOffset = 0d;
		private string rtYLabelFormatString = "0";
		private double rtYMax = 0d;
		private double rtYMin = 0d;
		private double rtMaxNegLineValueCalculated = 0d;
		private double rtSecondYMax = 0d;
		private double rtSecondYMin = 0d;
		private string rtColCaption = null;
		private string rtRowCaption;
		private ContextMenu rtContextMenuYAxis = null;
		private ContextMenu rtContextMenuGraphElement = null;
		private ContextMenu rtContextMenuChartBackground = null;

		private string rtCommentString;
		private string rtDrillDownRowsString;
		private string rtDrillUpRowsString;
		private string rtDrillUpColumnsString;
		private string rtDrillDownColumnString;
		private string rtRecalculateString;
		private string rtOptionsDotDotDotString;
		private string rtColSubsetDotDotDotString;
		private string rtRowSubsetDotDotDotString;
		private string rtHideShowDataLabelForRowString;
		private string rtHideShowAllDataLabelsString;
		private string rtCallAdhocFromRuntimeString;
		private string rtResetZoomingString;
		private string rtShowTablePopupString;
		private string rtSavedColSubsetDotDotDotString;
		private string rtSavedRowSubsetDotDotDotString;


		// Collections ----------------------------------------------------------------------------
		public System.Collections.ObjectModel.ObservableCollection<ColumnDataModel> OcStandardDataWithComparison;
		private System.Collections.ObjectModel.ObservableCollection<ColumnDataModel> OcStandardDataWithComparisonNewSum;
		// Field ----------------------------------------------------------------------------------
		public bool rtAutoRotateDataPointLabels = false;
		private const double ZeroTolerance = 1e-07;

        private string guid;
		private readonly bool isPreview;
		private Syncfusion.UI.Xaml.Charts.AnnotationCollection SavedAnnotations;
		private bool RecalculationRequired;
		private readonly DisabledLanravanObjectVisualManager _disabledOpacityManager;
		private List<bool> RowsVisibilityListForSum;
		private double LastLabelHeight = 0d;
		private bool rtDisposed;

        /// <summary>
        /// Static, so all GraphicViewControl instances share these arrow settings;
        /// AddDataLabelArrowSeries overwrites them from its own graph definition and the static
        /// GetArrowLabel reads them, so the last control to run that method decides the format for
        /// every chart.
        /// </summary>
        public static CalvoVia.Appearance.PresAppearance DataDifferenceLabelAppearance;
        System.Windows.Media.Brush defaultColorOfLegend;
        public static CalvoVia.Appearance.PresAppearance NegativeDataDifferenceLabelAppearance;
        public static bool ArrowLabelsPercent = false;
        /// <summary>
        /// Starts at 1 but is overwritten with the graph definition's DataDifferenceLabelWidth each
        /// time an arrow series is created.
        /// </summary>
        public static double ArrowStrokeThickness = 1d;

        public static bool ArrowLabelsAbsolut = false;
        public static bool ArrowLabelsNegativesInRed = false;
        private int nrChartOnLayoutUpdated;
        private int nrChartOnLayoutUpdatedLegend;
        private bool rtBusyChartOnLayoutUpdated = false;

        private bool rtBusyChartOnLayoutUpdatedEmptyCols = false;

		private bool rtBusyChartOnLayoutUpdatedHideZeroValues = false;

		private bool rtUseFastBitMapSeries;
        private double rtOldRangeChangeVal;
        private bool initSuppressZeroLineValues;
        private ActualRangeChangedEventArgs actualRangeChangedEventArgs;
        private FrameworkElement rtFrameworkElement;
        private bool FakeSizeUp = false;

        public DataTemplate TooltipDataTemplateFromXAML;
        private const int TooltipDuration = 5000;
        private SolidColorBrush drilldownColor = null;


        private double LastFakeSizeWidth = 0d;
        private List<GraphicPopupModel> rtGraphicPopupModels = new List<GraphicPopupModel>();
        public bool DrillDownUpFromXAxis = false;
        public bool DrillDownUpFromYAxis = false;
        private StarDimSubset rtStarDimSubsetForDrillDownCol = null;
        private StarDimSubset rtStarDimSubsetForDrillDownRow = null;
        private SunburstDataLabelInfo rtDataLabel;
        private bool DataSumLabelShown;
        private bool ShowDataSumLabelOrig;

        public ArgbColor DataLabelAppearanceForeColor;
        public ArgbColor DataSumLabelAppearanceForeColor;
        public System.Windows.Media.FontFamily LabelFontFamily;
        public System.Windows.FontStyle LabelFontStyle;
        public double LabelFontSize;

        public System.Windows.FontWeight LabelFontWeight;

        public System.Windows.Media.FontFamily SumLabelFontFamily;
        public System.Windows.FontStyle SumLabelFontStyle;
        public double SumLabelFontSize;

        public System.Windows.FontWeight SumLabelFontWeight;
        public double ZoomFactor;

        public bool AllowComments;

        public string FormatString;
        public List<string> LabelFormatStrings;
        public string CommentCubeId;
        public NumberFormatInfo NumberFormatInfo;

        public bool AllowDrilldown;

        public bool BlockedAllowDrilldown;

        public bool AllowSliceAndDiceOnRows;
        public bool AllowSliceAndDiceOnCols;

        public ArgbColor DataCommentLabelAppearanceForeColor;
        public ArgbColor DataCommentLabelAppearanceBorderColor;
        public bool ShowCommentIndicatorAppearance;
        public bool ShowCommentAppearance;
        public bool IsAbc;
        public int NrAbcCols;
        public List<LanravanDataText> CommentText;
        public EChartType ChartType;
        public PresMultiDocDef MultiDocDef;
        public CalvoVia.Controls.Graph.PresGraphDef PresGraphDef;


        private VelnoNia.PresInterfaces.IGraphObj _graphicObj;
        /// <summary>
        /// Adds one extra line series that connects column sums with arrows, but only for line
        /// charts that are not deviant-rows charts and where the sum may be shown. The settings
        /// come from the rtGraphDef and rtAllPowerResult fields, while pmGraphDef is used only for
        /// its chart type. It returns true both when it adds the series and when it skips it, and
        /// false only when an exception was logged.
        /// </summary>
        public async Task<bool> AddDataLabelArrowSeries(CalvoVia.AllPower.AllPowerResult pmAllPowerResult, CalvoVia.Controls.Graph.PresGraphDef pmGraphDef, System.Collections.ObjectModel.ObservableCollection<ColumnDataModel> pmOcColumnDataModelIn, string pmFatherElementCaption)
		{
			try
			{
                Logger.LogDebug("START AddDataLabelArrowSeries");
				// Only line charts get arrows; any other chart type counts as success with nothing
				// added.
				if (pmGraphDef.ChartType != EChartType.eGrLine)
				{
					return true;
				}
				if (GeneralHelper.IsDeviantRowsChart(pmAllPowerResult))
				{
					return true;
				}

				bool lcHideDataSum = false;
				// The static arrow options must be set before the series is added, because
				// GetArrowLabel reads them whenever labels are drawn.
				PresGraphDef = rtGraphDef;
				ArrowLabelsPercent = rtGraphDef.DataDifferenceLabelsPercent;
				ArrowLabelsAbsolut = rtGraphDef.DataDifferenceLabelsAbsolut;
				ArrowLabelsNegativesInRed = rtGraphDef.DataDifferenceLabelsNegativesInRed;
				DataDifferenceLabelAppearance = rtGraphDef.DataDifferenceLabelAppearance;
				NegativeDataDifferenceLabelAppearance = rtGraphDef.NegativeDataDifferenceLabelAppearance;
				// The slicer and currency checks run only when the sum is not computed in the
				// front end. Otherwise lcHideDataSum stays false and the arrow series is always
				// added.
				if (!CalcSumInFrontend(rtAllPowerResult))
				{
					string lcDatabaseName = rtAllPowerResult.StarDataset.DatabaseName;
					// If there's a slicer Localcurrency select ...
					bool lcHasLocalCurrency = false;
					if (rtAllPowerResult.StarDataset?.Slicers != null)
					{
						foreach (CalvoVia.MetaInfos.StarElement lcSlicerElement in rtAllPowerResult.StarDataset.Slicers)
						{
							CalvoVia.MetaInfos.StarElement lcSlicerElementWithMetaInfos = lcSlicerElement;
							// Slicers without dimension info get their metadata loaded first; each
							// slicer is awaited in turn, so the checks below always see a resolved
							// Dim when one exists.
							if (lcSlicerElement.Dim == null)
							{
								lcSlicerElementWithMetaInfos = await rtStarHelper.AssureMetaData(lcSlicerElement, lcDatabaseName);
							}
							// An abstract element of a measure dimension among the slicers counts
							// as a local-currency selection, which enables the per-row currency
							// comparison below.
							if (lcSlicerElementWithMetaInfos.Dim != null && lcSlicerElementWithMetaInfos.Dim.Type == EStarDimType.MeasureDim && lcSlicerElementWithMetaInfos.isAbstract)
							{
								lcHasLocalCurrency = true;
							}
							// If there's a slicer 'time' with different units ...
							if (lcSlicerElementWithMetaInfos.Dim != null && lcSlicerElementWithMetaInfos.Dim.Type == CalvoVia.MetaInfos.EStarDimType.TimeDim && lcSlicerElementWithMetaInfos.VarUnit == CalvoVia.MetaInfos.EStarVarMemUnit.Month)
							{
								lcHideDataSum = true;
							}
						}
					}
					// If there's a row 'currency' with a local currency slicer, hide the sum when the currencies differ ...
					if (rtAllPowerResult.StarDataset.Rows[0].Element != null && (rtAllPowerResult.StarDataset.Rows[0].Element.Dim.Type == CalvoVia.MetaInfos.EStarDimType.Currency) & lcHasLocalCurrency)
					{
						// The first row's CurrencyID is the reference; the first row with a
						// different currency hides the sum and ends the loop. An empty Rows list
						// throws in the condition above, and the catch turns that into a false
						// return.
						CalvoVia.AllPower.ColRowDefinition lcFirstRowDef = rtAllPowerResult.StarDataset.Rows[0];
						foreach (CalvoVia.AllPower.ColRowDefinition lcRowDef in rtAllPowerResult.StarDataset.Rows)
						{
							if (lcRowDef.Element.CurrencyID != lcFirstRowDef.Element.CurrencyID)
							{
								lcHideDataSum = true;
								break;
							}
						}
					}
				}
				// When the sum is hidden, no arrow series is added, so no arrow labels appear for
				// this chart.
				if (!lcHideDataSum && pmGraphDef.ChartType == EChartType.eGrLine)
				{
					// The series uses the arrowLineTemplate resource to draw arrows, binds Y to
					// each column's ColValSum and X to ColCaption, and is collapsed on the legend
					// so it does not appear as a data row.
					LineSeriesExt myLineSeries = new LineSeriesExt(this);
					myLineSeries.CustomTemplate = this.Resources["arrowLineTemplate"] as System.Windows.DataTemplate;
					myLineSeries.YBindingPath = "ColValSum";
					myLineSeries.ItemsSource = pmOcColumnDataModelIn;
					myLineSeries.XBindingPath = "ColCaption";
					myLineSeries.VisibilityOnLegend = Visibility.Collapsed;
					// The chained assignment gives the series and the static ArrowStrokeThickness
					// the same width from the graph definition.
					myLineSeries.StrokeThickness = ArrowStrokeThickness = rtGraphDef.DataDifferenceLabelWidth;
					this.rtChart.Series.Add(myLineSeries);
				}
				Logger.LogDebug($"END AddDataLabelArrowSeries HideSumLabel = {lcHideDataSum}");
				return true;
			}
			catch (Exception e)
			{
				Logger.Log(e);
				return false;
			}
		}
		/// <summary>
		/// Builds the arrow label from the change Y2 - Y1. With FormatString "0", Y1 = 200 and Y2 =
		/// 250 the result is "50" in absolute mode, "25%" in percent mode (50 / 200 * 100) and "50
		/// (25%)" when both are on. Dividing by Math.Abs(Y1) keeps the sign of the difference: Y1 =
		/// -200 and Y2 = -150 give +25%. When neither flag is set, the label is empty.
		/// </summary>
		public static string GetArrowLabel(GraphicViewControl graphicViewControlIn, double Y1, double Y2)
		{
			double dataPointLabel = Y2 - Y1;
			if (ArrowLabelsAbsolut && !ArrowLabelsPercent)
			{
				return dataPointLabel.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo); ;
			}
			else if (ArrowLabelsAbsolut && ArrowLabelsPercent)
			{
				string absoluteText = dataPointLabel.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo);
				// Y1 = 0 divides a double by zero, which gives infinity (or NaN when Y2 is also
				// 0), and ToString prints the matching NumberFormatInfo symbol.
				double valPercent = dataPointLabel / Math.Abs(Y1) * 100;
				string percentText = valPercent.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo);
				percentText += "%";
				return absoluteText + " (" + percentText + ")";
			}
			else if (ArrowLabelsPercent)
			{
				double result = dataPointLabel / Math.Abs(Y1) * 100;
				return result.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo) + "%";
			}
			else
				return "";
		}
		/// <summary>
		/// Measures the sum label height with the System.Drawing font named in
		/// DataSumLabelAppearance, using WinForms TextRenderer, and adds 6 to the measured height.
		/// It returns 0 when sum labels are off, so callers can add it to layout sizes without
		/// checking.
		/// </summary>
		public double GetSumLabelHeight()
		{
			// Create a font object with the specified font.
			if (rtGraphDef.ShowDataPointLabelsSum)
			{
				System.Drawing.Font font = new System.Drawing.Font(rtGraphDef.DataSumLabelAppearance.FontData.Name, rtGraphDef.DataSumLabelAppearance.FontData.SizeInPoints);
				// Use TextRenderer to measure the string's height using the previously created font.
				return System.Windows.Forms.TextRenderer.MeasureText("dummy text", font).Height + 6;
			}
			return 0d;
		}
		/// <summary>
		/// Unlike the sum label, the height here comes from a fixed Arial 10 font and ignores every
		/// appearance setting.
		/// </summary>
		public double GetAnnotationLabelHeight()
		{
			// Create a font object with the specified font.
			System.Drawing.Font font = new System.Drawing.Font("Arial", 10);
			// Use TextRenderer to measure the string's height using the previously created font.
			return System.Windows.Forms.TextRenderer.MeasureText("dummy text", font).Height;
		}
		/// <summary>
		/// Measures the sum value after formatting it with the same FormatString and
		/// NumberFormatInfo as the labels, so the width matches the drawn text. The bold flag is
		/// applied to the font, and the result is 0 when sum labels are off.
		/// </summary>
		public double GetSumLabelWidth(double doubleValue)
		{
			if (rtGraphDef.ShowDataPointLabelsSum)
			{
				System.Drawing.FontFamily fontFamily = new System.Drawing.FontFamily(rtGraphDef.DataSumLabelAppearance.FontData.Name);
				System.Drawing.FontStyle fontStyle = rtGraphDef.DataSumLabelAppearance.FontData.Bold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular;
				System.Drawing.Font font = new System.Drawing.Font(fontFamily, rtGraphDef.DataSumLabelAppearance.FontData.SizeInPoints, fontStyle);
				// Use TextRenderer to measure the string's width using the previously created font.
				string s = doubleValue.ToString(FormatString, NumberFormatInfo);
				return System.Windows.Forms.TextRenderer.MeasureText(s, font).Width;
			}
			return 0d;
		}
		/// <summary>
		/// Fills the softened palette with twelve base colours whose alpha comes from
		/// SfComparisonDimRatio. A ratio of 4 gives 4 * 32 - 1 = 127, about half opacity, and 8
		/// gives 255, fully opaque. A ratio above 8 or below 1 falls outside the byte range, so
		/// Convert.ToByte throws; the catch then returns 0 and leaves the previous palette in
		/// place, because the Clear comes after the conversion.
		/// </summary>
		public int InitColorPalettes()
		{
			try
			{
				// A ratio of 0 is replaced with 4 and written back into rtGraphDef, so later
				// readers such as GetSoftenChartColorModelFromRow see 4 as well.
				if (rtGraphDef.SfComparisonDimRatio == 0)
				{
					rtGraphDef.SfComparisonDimRatio = 4;
				}
				byte SoftenAlpha = Convert.ToByte(rtGraphDef.SfComparisonDimRatio * 32 - 1);
				//  Softened colors
				rtStarlightPaletteSoften.CustomBrushes.Clear();
				rtStarlightPaletteSoften.CustomBrushes.Add(new SolidColorBrush(Color.FromArgb(SoftenAlpha, 67, 134, 216)));
				rtStarlightPaletteSoften.CustomBrushes.Add(new SolidColorBrush(Color.FromArgb(SoftenAlpha, 255, 154, 46)));
				rtStarlightPaletteSoften.CustomBrushes.Add(new SolidColorBrush(Color.FromArgb(SoftenAlpha, 219, 68, 63)));
				rtStarlightPaletteSoften.CustomBrushes.Add(new SolidColorBrush(Color.FromArgb(SoftenAlpha, 168, 212, 79)));
				rtStarlightPaletteSoften.CustomBrushes.Add(new SolidColorBrush(Color.FromArgb(SoftenAlpha, 133, 96, 179)));
				rtStarlightPaletteSoften.CustomBrushes.Add(new SolidColorBrush(Color.FromArgb(SoftenAlpha, 60, 191, 227)));
				rtStarlightPaletteSoften.CustomBrushes.Add(new SolidColorBrush(Color.FromArgb(SoftenAlpha, 175, 216, 248)));
				rtStarlightPaletteSoften.CustomBrushes.Add(new SolidColorBrush(Color.FromArgb(SoftenAlpha, 0, 142, 142)));
				rtStarlightPaletteSoften.CustomBrushes.Add(new SolidColorBrush(Color.FromArgb(SoftenAlpha, 139, 186, 0)));
				rtStarlightPaletteSoften.CustomBrushes.Add(new SolidColorBrush(Color.FromArgb(SoftenAlpha, 250, 189, 15)));
				rtStarlightPaletteSoften.CustomBrushes.Add(new SolidColorBrush(Color.FromArgb(SoftenAlpha, 250, 110, 70)));
				rtStarlightPaletteSoften.CustomBrushes.Add(new SolidColorBrush(Color.FromArgb(SoftenAlpha, 157, 8, 13)));
				return System.Enum.GetNames(typeof(ChartColorPalette)).Length + 4; // incl. Starlight and soften colors
			}
			catch (Exception e)
			{
				Logger.Log(e);
				return 0;
			}
		}
		/// <summary>
		/// Returns a model with one brush, the fixed colour of the first FixedElementColors entry
		/// whose dimension master id, database id, view id and element id all match the row's
		/// element. It returns null when nothing matches, when there are no fixed colours, or when
		/// an exception such as a missing Dim was logged.
		/// </summary>
		public ChartColorModel GetChartColorModelFromGenSettings(CalvoVia.AllPower.ColRowDefinition pmRowDef)
		{
			try
			{
				if (pmRowDef != null && rtGenSettings != null && rtGenSettings.FixedElementColors != null && rtGenSettings.FixedElementColors.Count > 0)
				{
					ChartColorModel lcReturn = new ChartColorModel();
					foreach (CalvoVia.Project.FixedElementColor lcFixedElementColorStru in rtGenSettings.FixedElementColors)
					{
						if (lcFixedElementColorStru.Dimension != null &&
							pmRowDef.Element != null &&
							lcFixedElementColorStru.Dimension.DimId.MasterId == pmRowDef.Element.Dim.DimId.MasterId &&
							lcFixedElementColorStru.Dimension.DimId.DatabaseId == pmRowDef.Element.Dim.DimId.DatabaseId &&
							lcFixedElementColorStru.ViewId == pmRowDef.Element.ViewId &&
							lcFixedElementColorStru.Element.ID == pmRowDef.Element.ID
						)
						{
							lcReturn.CustomBrushes.Add(new SolidColorBrush(Color.FromArgb(lcFixedElementColorStru.FixedColor.A, lcFixedElementColorStru.FixedColor.R, lcFixedElementColorStru.FixedColor.G, lcFixedElementColorStru.FixedColor.B)));
							return lcReturn;
						}
					}
				}
				return (null);
			}
			catch (Exception e)
			{
				Logger.Log(e);
				return null;
			}
		}
		/// <summary>
		/// Looser match than the row-definition overload: only the view id and the element id are
		/// compared, with no dimension check, and the first hit wins.
		/// </summary>
		public ChartColorModel GetChartColorModelFromGenSettings(CalvoVia.MetaInfos.StarSubsetElement pmRowElement, string pmRowElementViewId)
		{
			try
			{
				if (pmRowElement != null && rtGenSettings != null && rtGenSettings.FixedElementColors != null && rtGenSettings.FixedElementColors.Count > 0)
				{
					ChartColorModel lcReturn = new ChartColorModel();
					foreach (CalvoVia.Project.FixedElementColor lcFixedElementColorStru in rtGenSettings.FixedElementColors)
					{
						if (lcFixedElementColorStru.ViewId == pmRowElementViewId &&
							lcFixedElementColorStru.Element.ID == pmRowElement.ElementId
						)
						{
							lcReturn.CustomBrushes.Add(new SolidColorBrush(Color.FromArgb(lcFixedElementColorStru.FixedColor.A, lcFixedElementColorStru.FixedColor.R, lcFixedElementColorStru.FixedColor.G, lcFixedElementColorStru.FixedColor.B)));
							return lcReturn;
						}
					}
				}
				return (null);
			}
			catch (Exception e)
			{
				Logger.Log(e);
				return null;
			}
		}
		/// <summary>
		/// Returns pmCompCount brushes for one row: pmCompCount - 1 softened copies of the row's
		/// colour followed by the opaque colour, so the last comparison stands out. Example: with
		/// the 12-colour softened palette, pmRow = 14 and pmCompCount = 3 give index 14 % 12 = 2,
		/// which yields two softened brushes at index 2 and then StarlightPalette[2]. A pmCompCount
		/// of 0 or 1 gives only the opaque brush.
		/// </summary>
		public ChartColorModel GetSoftenChartColorModelFromRow(int pmRow, int pmCompCount, CalvoVia.AllPower.ColRowDefinition pmColRow = null)
		{
			try
			{
				ChartColorModel lcReturn = new ChartColorModel();
				// Individual colours take priority only when a colour collection exists; with an
				// empty collection the code falls through to the built-in softened palette.
				if (rtGraphDef.UseIndividualColors)
				{
					if (rtGraphDef.ColorCollection != null && rtGraphDef.ColorCollection.Count > 0)
					{
						double lcSoftenAlpha = Convert.ToDouble(rtGraphDef.SfComparisonDimRatio * 32 - 1);
						ChartColorModel lcCustomColors = GetCustomColors(out ChartColorPalette _);
						if (lcCustomColors.CustomBrushes.Count > 0)
						{
							int lcIndex = pmRow % lcCustomColors.CustomBrushes.Count;
							for (int i = 0; i < pmCompCount - 1; i++)
							{
								// The brush is cloned so that changing Opacity does not alter the
								// shared brush in the custom model. The opacity is alpha / 255, so
								// a ratio of 4 gives 127 / 255, about 0.5.
								System.Windows.Media.Brush lcSoftenedBrush = lcCustomColors.CustomBrushes[lcIndex].Clone();
								lcSoftenedBrush.Opacity = lcSoftenAlpha / 255d;
								lcReturn.CustomBrushes.Add(lcSoftenedBrush);
							}
							lcReturn.CustomBrushes.Add(lcCustomColors.CustomBrushes[lcIndex]); // opaque color at last element
						}
						// Returns here even if GetCustomColors produced no brushes, so the caller
						// then gets an empty model instead of the built-in palette.
						return lcReturn;
					}
				}
				if (rtStarlightPaletteSoften.CustomBrushes ?.Count > 0)
				{
					// dictSoften ties a member-id string to the palette index it was first given,
					// so an element keeps its colour after drilling moves it to another row: a
					// member first seen at row 3 keeps index 3 even when it later appears at row
					// 0.
					if (rtGraphDef.KeepColorsOnDrillDown)
					{
						string lcMemIdString = GetMemIdString(pmColRow?.MemIdTupel);
						if (!dictSoften.ContainsKey(lcMemIdString))
						{
							dictSoften.Add(lcMemIdString, pmRow % rtStarlightPaletteSoften.CustomBrushes.Count);
						}
						// The key is guaranteed present by the step above, so lcIndex always holds
						// the stored index here.
						dictSoften.TryGetValue(lcMemIdString, out int lcIndex);
						for (int i = 0; i < pmCompCount - 1; i++)
						{
							lcReturn.CustomBrushes.Add(rtStarlightPaletteSoften.CustomBrushes[lcIndex]); // Cyclic, if count of comparisonsuptodate > 13; use different index in list for softened colors
						}
						lcReturn.CustomBrushes.Add(StarlightPalette.CustomBrushes[lcIndex]); // opaque color at last element
					}
					else
					{
						int lcIndex = pmRow % rtStarlightPaletteSoften.CustomBrushes.Count;
						for (int i = 0; i < pmCompCount - 1; i++)
						{
							lcReturn.CustomBrushes.Add(rtStarlightPaletteSoften.CustomBrushes[lcIndex]); // Cyclic, if count of comparisonsuptodate > 13; use different index in list for softened colors
						}
						lcReturn.CustomBrushes.Add(StarlightPalette.CustomBrushes[lcIndex]); // opaque color at last element
					}
				}
				return lcReturn;
			}
			catch (Exception e)
			{
				Logger.Log(e);
				return null;
			}
		}
		/// <summary>
		/// Picks a colour from the collection cyclically: with 5 colours, index 7 maps to 7 % 5 =
		/// 2. A null collection gives opaque blue. An empty collection makes the modulo divide by
		/// zero, which the catch turns into a null return.
		/// </summary>
		public SolidColorBrush GetSolidColorBrushFromColorCollection(CalvoVia.Controls.Graph.PresGraphDef pmGraphDef, int pmIndex)
		{
			try
			{
				if (pmGraphDef.ColorCollection != null)
				{
					int lcCount = pmIndex % pmGraphDef.ColorCollection.Count;
					ArgbColor lcArgbColor = pmGraphDef.ColorCollection[lcCount];
					return new SolidColorBrush(Color.FromArgb(lcArgbColor.A, lcArgbColor.R, lcArgbColor.G, lcArgbColor.B));
				}
				return new SolidColorBrush(Color.FromArgb(255, 0, 0, 255));
			}
			catch (Exception e)
			{
				Logger.Log(e);
				return null;
			}
		}
		/// <summary>
		/// Maps SfColorPalette to a Syncfusion chart palette plus an optional custom model.
		/// Negative values with a colour collection give those colours as Custom. Values from the
		/// enum name count minus 2 upward give the dark, normal or light model. Other non-negative
		/// values are turned into an enum value, and without individual colours StarlightPalette is
		/// returned while the palette stays Metro.
		/// </summary>
		public ChartColorModel GetCustomColors(out ChartColorPalette pmChartColorPalette)
		{
			try
			{
				ChartColorModel lcReturn = new ChartColorModel();
				pmChartColorPalette = ChartColorPalette.Metro;
				// For the direct enum cast below, 0 maps to enum value 1, and any larger value n
				// maps to n + 2, so with n = 1 the result is enum value 3.
				int lcOffset = (rtGraphDef.SfColorPalette > 0) ? 2 : 1;
				// SfColorPalette values from (enum name count - 2) upward select the three
				// GALRENIA models: dark, normal and light in that order. Any higher value leaves
				// the model empty but still reports Custom.
				int lcStarlightPaletteOffset = System.Enum.GetNames(typeof(ChartColorPalette)).Length - 2;
				if (rtGraphDef.UseIndividualColors)
				{
					// A negative value with no colour collection matches none of the branches, so
					// the caller gets an empty model and Metro.
					if (rtGraphDef.SfColorPalette < 0 && rtGraphDef.ColorCollection != null && rtGraphDef.ColorCollection.Count > 0)
                    {
                        for (int i = 0; i < rtGraphDef.ColorCollection.Count; i++)
                        {
							lcReturn.CustomBrushes.Add(GetSolidColorBrushFromColorCollection(rtGraphDef, i));
                        }
						pmChartColorPalette = ChartColorPalette.Custom;
					}
					else if (rtGraphDef.SfColorPalette >= lcStarlightPaletteOffset)
					{
						if (rtGraphDef.SfColorPalette == lcStarlightPaletteOffset)
						{
							// The three models are fields, so the caller receives those same
							// objects, and any change it makes to their brushes affects every
							// later caller.
							lcReturn = U4ColorModelDark;
						}
						else if (rtGraphDef.SfColorPalette == lcStarlightPaletteOffset + 1)
						{
							lcReturn = U4ColorModelNormal;
						}
						else if (rtGraphDef.SfColorPalette == lcStarlightPaletteOffset + 2)
						{
							lcReturn = U4ColorModelLight;
						}
						pmChartColorPalette = ChartColorPalette.Custom;
					}
					else if (rtGraphDef.SfColorPalette >= 0)
					{
						pmChartColorPalette = (ChartColorPalette)(rtGraphDef.SfColorPalette + lcOffset);
					}
				}
				else
				{
					lcReturn = StarlightPalette;
				}
				return lcReturn;
			}
			catch (Exception e)
			{
				Logger.Log(e);
				// On failure the out palette is None and the model is null, so callers that index
				// into the model must expect null.
				pmChartColorPalette = ChartColorPalette.None;
				return null;
			}
		}
		/// <summary>
		/// Sunburst version of the palette mapping, with the same branch order but a different
		/// offset: 0 maps to enum value 0, and any other value n maps to n + 1. A failure reports
		/// Metro instead of None.
		/// </summary>
		public Syncfusion.UI.Xaml.SunburstChart.SunburstColorModel GetCustomColors(out Syncfusion.UI.Xaml.SunburstChart.SunburstColorPalette pmChartColorPalette)
		{
			try
			{
				Syncfusion.UI.Xaml.SunburstChart.SunburstColorModel lcReturn = new Syncfusion.UI.Xaml.SunburstChart.SunburstColorModel();
				pmChartColorPalette = Syncfusion.UI.Xaml.SunburstChart.SunburstColorPalette.Metro;
				int lcOffset = (rtGraphDef.SfColorPalette != 0) ? 1 : 0;
				int lcStarlightPaletteOffset = System.Enum.GetNames(typeof(Syncfusion.UI.Xaml.SunburstChart.SunburstColorPalette)).Length - 2;
				if (rtGraphDef.UseIndividualColors)
				{
					if (rtGraphDef.SfColorPalette < 0 && rtGraphDef.ColorCollection != null && rtGraphDef.ColorCollection.Count > 0)
					{
						for (int i = 0; i < rtGraphDef.ColorCollection.Count; i++)
						{
							lcReturn.CustomBrushes.Add(GetSolidColorBrushFromColorCollection(rtGraphDef, i));
						}
						pmChartColorPalette = Syncfusion.UI.Xaml.SunburstChart.SunburstColorPalette.Custom;
					}
					else if (rtGraphDef.SfColorPalette >= lcStarlightPaletteOffset)
					{
						if (rtGraphDef.SfColorPalette == lcStarlightPaletteOffset)
						{
							lcReturn = U4SunburstColorModelDark;
						}
						else if (rtGraphDef.SfColorPalette == lcStarlightPaletteOffset + 1)
						{
							lcReturn = U4SunburstColorModelNormal;
						}
						else if (rtGraphDef.SfColorPalette == lcStarlightPaletteOffset + 2)
						{
							lcReturn = U4SunburstColorModelLight;
						}
						pmChartColorPalette = Syncfusion.UI.Xaml.SunburstChart.SunburstColorPalette.Custom;
					}
					else if (rtGraphDef.SfColorPalette >= 0)
					{
						pmChartColorPalette = (Syncfusion.UI.Xaml.SunburstChart.SunburstColorPalette)(rtGraphDef.SfColorPalette + lcOffset);
					}
				}
				else
				{
					lcReturn = SunburstStarlightPalette;
				}
				return lcReturn;
			}
			catch (Exception e)
			{
				Logger.Log(e);
				pmChartColorPalette = Syncfusion.UI.Xaml.SunburstChart.SunburstColorPalette.Metro;
				return null;
			}
		}
		/// <summary>
		/// Picks the marker colour for the series about to be added. A non-empty generator model
		/// wins and its first brush is used. Otherwise the index is the current series count, so
		/// with 3 series already present, entry 3 of the custom model (or of the palette's brush
		/// list) is used. An index past the end returns null instead of wrapping around.
		/// </summary>
		public System.Windows.Media.Brush GetSeriesMarkerBrush(ChartColorModel pmSeriesColorModel, ChartColorModel pmGeneratorColorModel)
		{
			System.Windows.Media.Brush lcMarkerBrush = null;
			if (pmGeneratorColorModel != null && pmGeneratorColorModel.CustomBrushes.Count > 0)
			{
				// individual colors defined in generator dialog -> use directly
				lcMarkerBrush = pmGeneratorColorModel.CustomBrushes[0];
			}
			else
			{
				ChartColorPalette lcPalette;
				ChartColorModel lcChartColorModel = GetCustomColors(out lcPalette);
				int lcMarkerIndex = rtChart.Series.Count;
				if (lcChartColorModel.CustomBrushes.Count > 0)
				{
					if (lcMarkerIndex < lcChartColorModel.CustomBrushes.Count)
					{
						lcMarkerBrush = lcChartColorModel.CustomBrushes[lcMarkerIndex];
					}
				}
				else
				{
					// Without custom brushes, the colours come from the series model's brush list
					// for the palette that GetCustomColors chose.
					List<Brush> lcBrushList = pmSeriesColorModel.GetBrushes(lcPalette);
					if (lcMarkerIndex < lcBrushList.Count)
					{
						lcMarkerBrush = lcBrushList[lcMarkerIndex];
					}
				}
			}
			return lcMarkerBrush;
		}

        /// <summary>
        /// Linear search over the dataset's comment texts; the first entry matching both the row
        /// and the column wins, and an empty string means no comment or no comment list at all.
        /// </summary>
        private string GetComment(int rowIndex, int colIndex)
        {
            if (rtAllPowerResult?.StarDataset?.CommentText?.Count > 0)
            {
                foreach (LanravanDataText commentTxt in rtAllPowerResult.StarDataset.CommentText)
                {
                    if (commentTxt.Row == rowIndex && commentTxt.Col == colIndex)
                    {
                        return commentTxt.Text;
                    }
                }
            }
            return "";
        }
    }
}
