/*
 * Builds and maintains a graph sidebar as an accordion of data, visualisation, analysis,
 * comparison and information panels for a chart result. The constructor resolves the connector
 * from the shared Unity container and applies background and foreground styling. Init stores the
 * result, graph definition and parent view, creates each accordion item the first time it is
 * needed, and re-initialises the panel inside on every call. Later calls with no result and no
 * parent reuse the stored state. Localize and ChangesDecimals forward work to the hosted panels,
 * and Dispose empties the accordion and disposes the items it created.
 */
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.MapSidebar;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using Syncfusion.Windows.Controls.Layout;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Unity;
using WatermarkTextBox = Syncfusion.Windows.Tools.Controls.WatermarkTextBox;

namespace SolriNia.WPF.GraphicSidebar;

public sealed partial class GraphicSidebarAccordionControl : UserControl, IDisposable
{
   /// <summary>
   /// Resolved once in the constructor; its settings and user infos drive styling and whether the
   /// information panel is shown.
   /// </summary>
   private readonly IWcfConnector _wcfConnector;
   /// <summary>
   /// Each item field is null until Init first builds that panel, and is then reused on later Init
   /// calls so panels are not added twice.
   /// </summary>
   private SfAccordionItem rtDataAccordionItem;
   private SfAccordionItem rtVisualisationAccordionItem;
   private SfAccordionItem rtAnalysisAccordionItem;
   private SfAccordionItem rtComparisonAccordionItem;
   private SfAccordionItem rtInformationItem;
   /// <summary>
   /// Result and graph definition kept from the last full Init, so a parameterless Init can rebuild
   /// the panels from them.
   /// </summary>
   private AllPowerResult rtAllPowerResult;
   private IStarHelper rtStarHelper;
   private PresGraphDef rtGraphDef;
   private GraphicViewControl rtParentGraphicViewControl;
   /// <summary>
   /// Set on each Init that reaches the panels; ChangesDecimals relies on it being assigned by
   /// then.
   /// </summary>
   public GraphSidebarDataControl rtGraphSidebarDataControl;
   private bool rtDisposed;
   private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
   public GraphicSidebarAccordionControl()
   {
      InitializeComponent();
		
      _wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
      Localize();
      
      // Keeps the XAML default background when the style helper returns null.
      Brush ldBackground = StyleHelper.ApplyAppGuiAppearances(false, "AdhocDocumentStyle");
      if (ldBackground != null)
      {
         Background = ldBackground;
      }

      if (_wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
      {
         Foreground = new SolidColorBrush(Colors.White);
      }
   }

   /// <summary>
   /// Localizes each hosted panel by matching its content type; the first matching type handles the
   /// item and the loop moves on to the next.
   /// </summary>
   public void Localize()
   {
      if (ctlAccordion.Items != null && ctlAccordion.Items.Count > 0)
      {
         foreach (SfAccordionItem lcItem in ctlAccordion.Items)
         {
            if (lcItem.Content is GraphSidebarDataControl lcMapSidebarFilter)
            {
               lcMapSidebarFilter.Localize();
               continue;
            }
            if (lcItem.Content is GraphSidebarVisualisation lcGraphSidebarVisualisation)
            {
               lcGraphSidebarVisualisation.Localize();
               continue;
            }
            if (lcItem.Content is GraphSidebarAnalysenControl lcGraphSidebarAnalysenControl)
            {
               lcGraphSidebarAnalysenControl.Localize();
               continue;
            }
            // The comparison panel is handed the current result before it localizes, because its
            // Localize(true) call is made with that result in place.
            if (lcItem.Content is GraphSidebarComparisonControl lcGraphSidebarComparisonControl)
            {
               lcGraphSidebarComparisonControl.AllPowerResult = rtAllPowerResult;
               lcGraphSidebarComparisonControl.Localize(true);
            }
         }
      }
   }

   /// <summary>
   /// Either both the result and the parent view are given, replacing the stored state, or neither
   /// is given, which reuses it; any other combination returns without changes.
   /// </summary>
   public void Init(IStarHelper pmStarHelper, IQueryHelper queryHelper, AllPowerResult pmAllPowerResult = null, GraphicViewControl pmParentGraphicViewControl = null, int pmSelectedAccordionIndex = -1)
   {
      // With nothing passed and nothing stored from an earlier call, there is nothing to show, so
      // Init stops here.
      if (pmAllPowerResult == null && pmParentGraphicViewControl == null)
      {
         if (rtAllPowerResult == null && rtGraphDef == null)
         {
            return;
         }
      }
      else
      {
         // A result without a parent, or a parent without a result, is ignored rather than stored
         // half-set.
         if (pmAllPowerResult == null || pmParentGraphicViewControl == null)
         {
            return;
         }

         Logger.LogDebug("START GraphicSidebarAccordionControl Init");
         rtStarHelper = pmStarHelper;
         rtAllPowerResult = pmAllPowerResult;
         // Gives the result a default graph definition when it has none, so the panels built below
         // receive a non-null definition.
         pmAllPowerResult.GraphDef ??= QueryHelper.InitPresGraphDef();

         rtGraphDef = pmAllPowerResult.GraphDef;
         if (rtGraphDef.ChartTypeUwp is not EChartType.PowerGridChart and not EChartType.LineChart and EChartType.ColumnChart)
         {
            rtGraphDef.ChartType = rtGraphDef.ChartTypeUwp;
         }

         rtParentGraphicViewControl = pmParentGraphicViewControl;
      }

      // At most one section can be open at a time, and none may be open.
      ctlAccordion.SelectionMode = AccordionSelectionMode.ZeroOrOne;
      double lcFontSize = 14;
      // Swaps in the white header template to match the white foreground set in the constructor.
      if (_wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
      {
         ctlAccordion.HeaderTemplate = Resources["headerTemplateWhite"] as DataTemplate;
      }

      if (ctlAccordion.Items != null)
      {
         GraphSidebarDataControl lcDataControl;
         // First call: create the data panel with the graph definition and wrap it in a new
         // accordion item; later calls cast the existing content back.
         if (rtDataAccordionItem == null)
         {
            lcDataControl = new GraphSidebarDataControl { GraphDef = rtGraphDef, LabelFontSize = lcFontSize };

            rtDataAccordionItem = new SfAccordionItem
                                  {
                                     VerticalContentAlignment = VerticalAlignment.Center,
                                     BorderThickness = new Thickness(0),
                                     Margin = new Thickness(0, 10, 0, 10),
                                     Header = $" {"Data".GetLocalized()}",
                                     FontSize = 18,
                                     Content = lcDataControl
                                  };
            ctlAccordion.Items.Add(rtDataAccordionItem);
         }
         else
         {
            lcDataControl = (GraphSidebarDataControl) rtDataAccordionItem.Content;
         }

         // The data panel is initialised with the helper passed to this call, not the stored one,
         // even when the stored state is being reused.
         lcDataControl?.Init(rtAllPowerResult, pmStarHelper, queryHelper, rtParentGraphicViewControl, ctlAccordion);
         rtGraphSidebarDataControl = lcDataControl;

         GraphSidebarVisualisation lcVisualisationControl;
         if (rtVisualisationAccordionItem == null)
         {
            lcVisualisationControl = new GraphSidebarVisualisation
                                     {
                                        LabelFontSize = lcFontSize,
                                        Tag = Guid.NewGuid()
                                     };

            rtVisualisationAccordionItem = new SfAccordionItem
                                           {
                                              VerticalContentAlignment = VerticalAlignment.Center,
                                              BorderThickness = new Thickness(0),
                                              Margin = new Thickness(0, 10, 0, 10),
                                              Header = $" {"Visualisation".GetLocalized()}",
                                              FontSize = 18,
                                              Content = lcVisualisationControl,
                                              Tag = Guid.NewGuid()
                                           };
            ctlAccordion.Items.Add(rtVisualisationAccordionItem);
         }
         else
         {
            lcVisualisationControl = (GraphSidebarVisualisation) rtVisualisationAccordionItem.Content;
         }

         // The visualisation panel is initialised before the analysis panel because the analysis
         // panel receives it as an argument.
         lcVisualisationControl?.Init(rtAllPowerResult, rtParentGraphicViewControl, ctlAccordion);

         GraphSidebarAnalysenControl lcAnalysisControl;
         if (rtAnalysisAccordionItem == null)
         {
            lcAnalysisControl = new GraphSidebarAnalysenControl
                                {
                                   GraphDef = rtGraphDef,
                                   LabelFontSize = lcFontSize
                                };
            
            rtAnalysisAccordionItem = new SfAccordionItem
                                      {
                                         VerticalContentAlignment = VerticalAlignment.Center,
                                         BorderThickness = new Thickness(0),
                                         Margin = new Thickness(0, 10, 0, 10),
                                         Header = $" {"Analysis".GetLocalized()}",
                                         FontSize = 18,
                                         Content = lcAnalysisControl
                                      };
            ctlAccordion.Items.Add(rtAnalysisAccordionItem);
         }
         else
         {
            lcAnalysisControl = (GraphSidebarAnalysenControl) rtAnalysisAccordionItem.Content;
         }

         lcAnalysisControl?.Init(rtAllPowerResult, rtParentGraphicViewControl, lcVisualisationControl, ctlAccordion, rtStarHelper);

         // The comparison panel is built only when the data source uses neither ultimate columns
         // nor ultimate rows; a null result makes the first test false, so the second is never
         // evaluated.
         if (rtAllPowerResult?.TempDataSource.UseUltimateCols == false && rtAllPowerResult.TempDataSource.UseUltimateRows == false)
         {
            GraphSidebarComparisonControl lcComparisonControl;
            if (rtComparisonAccordionItem == null)
            {
               lcComparisonControl = new GraphSidebarComparisonControl { LabelFontSize = lcFontSize };

               rtComparisonAccordionItem = new SfAccordionItem
                                           {
                                              VerticalContentAlignment = VerticalAlignment.Center,
                                              BorderThickness = new Thickness(0),
                                              Margin = new Thickness(0, 10, 0, 10),
                                              Header = $" {"Comparisons".GetLocalized()}",
                                              FontSize = 18,
                                              Content = lcComparisonControl
                                           };
               ctlAccordion.Items.Add(rtComparisonAccordionItem);
            }
            else
            {
               lcComparisonControl = (GraphSidebarComparisonControl) rtComparisonAccordionItem.Content;
            }

            lcComparisonControl?.Init(rtAllPowerResult, rtStarHelper, rtParentGraphicViewControl, ctlAccordion);
         }

         // The information panel appears unless settings hide it, but an admin flag overrides that
         // hiding.
         if (!pmStarHelper.StarGenSettings.AppGuiHideSidebarInformationArea || _wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin)
         {
            SidebarInformation lcInformationControl;
            if (rtInformationItem == null)
            {
               lcInformationControl = new SidebarInformation();

               rtInformationItem = new SfAccordionItem
                                   {
                                      VerticalContentAlignment = VerticalAlignment.Center,
                                      BorderThickness = new Thickness(0),
                                      Margin = new Thickness(0, 10, 0, 10),
                                      Header = $" {"Information".GetLocalized()}",
                                      FontSize = 18,
                                      Content = lcInformationControl
                                   };
               ctlAccordion.Items.Add(rtInformationItem);
            }
            else
            {
               lcInformationControl = (SidebarInformation) rtInformationItem.Content;
            }

            lcInformationControl?.Init(rtAllPowerResult, rtParentGraphicViewControl, ctlAccordion, rtStarHelper);
         }

         // The default of -1 leaves every section closed; a valid index opens that section.
         ctlAccordion.SelectedIndex = pmSelectedAccordionIndex;
         if (ctlAccordion.SelectedIndex >= 0)
         {
            object lcToolBoxContent = rtParentGraphicViewControl.DocumentViewControl.ToolBox.Content;
            if (lcToolBoxContent is UserControl lcUserControl)
            {
               // The toolbox is only made visible when a section is open; the change is marshalled
               // through the dispatcher.
               Dispatcher.Invoke(() =>  lcUserControl.Visibility = Visibility.Visible);
            }
         }
      }

      Logger.LogDebug("END GraphicSidebarAccordionControl Init");
   }

   /// <summary>
   /// Passes the data source to the data panel so it can refresh its decimals choice; only valid
   /// after Init has created that panel.
   /// </summary>
   public void ChangesDecimals(StarDataSource starDataSource)
   {
      rtGraphSidebarDataControl.ChangeTheDecimalsDropdown(starDataSource);
   }

   public void Dispose()
   {
      // Removes the items from the accordion before disposing them, so the accordion no longer
      // holds them.
      ctlAccordion.Items?.Clear();
      rtDataAccordionItem?.Dispose();
      rtVisualisationAccordionItem?.Dispose();
      rtAnalysisAccordionItem?.Dispose();
      rtComparisonAccordionItem?.Dispose();
   }
}
