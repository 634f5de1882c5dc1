/*
 * Builds and refreshes a map sidebar of up to four collapsible sections in a Syncfusion accordion:
 * data, visualisation, analysis and information. The constructor resolves the WCF connector and
 * applies the app's background and foreground. Init stores the result, map definition, star helper
 * and parent view. On the first call it creates each section control, and on later calls it
 * re-initialises the same controls. A call with no result and no parent view reuses the stored
 * state as a refresh, and Dispose releases the handle and the accordion once.
 */
namespace SolriNia.WPF.MapSidebar
{
    #region Usings definitions

    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Microsoft.Win32.SafeHandles;
    using GalmeVo.WPF.Localization;
    using GalmeVo.WPF.StaticHelpers;
    using SolriNia.WPF.Map;
    using VelnoNia;
    using PrinoVia.Helpers;
    using CalvoVia.AllPower;
    using CalvoVia.Controls.Map;
    using CalvoVia.Controls.MultiDoc;
    using Syncfusion.Windows.Controls.Layout;
    using Unity;

    #endregion

    /// <summary>
    /// The map sidebar accordion control
    /// </summary>
    public partial class MapSidebarAccordionControl : IDisposable
    {
        #region Private vars and objects definitions

        /// <summary>
        /// The safe handle
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// The wcf connector
        /// </summary>
        private readonly IWcfConnector _wcfConnector;

        /// <summary>
        /// The current all power result
        /// </summary>
        private AllPowerResult rtAllPowerResult;

        /// <summary>
        /// The current star helper
        /// </summary>
        private IStarHelper rtStarHelper;

        /// <summary>
        /// The map definition
        /// </summary>
        private PresMapDef rtMapDef;

        /// <summary>
        /// The parent view control
        /// </summary>
        private MapViewControl rtParentViewControl;

        /// <summary>
        /// The data accordion item
        /// </summary>
        private SfAccordionItem rtDataAccordionItem;

        /// <summary>
        /// The visualisation accordion item
        /// </summary>
        private SfAccordionItem rtVisualisationAccordionItem;

        /// <summary>
        /// The analysis accordion item
        /// </summary>
        private SfAccordionItem rtAnalysisAccordionItem;

        /// <summary>
        /// The information item
        /// </summary>
        private SfAccordionItem rtInformationItem;

        #endregion

        #region Constructors definitions

        public MapSidebarAccordionControl()
        {
            this.InitializeComponent();
            // The connector comes from the shared Unity container, and its settings are read here
            // and again on every Init call.
            this._wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();

            // The style helper may return null, in which case the control keeps the Background it
            // already has.
            var elementBackground = StyleHelper.ApplyAppGuiAppearances(false, "AdhocDocumentStyle");

            if (elementBackground != null)
            {
                this.Background = elementBackground;
            }

            // White is the only colour forced here; when the flag is off, the existing foreground
            // stays.
            if(this._wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
            {
                this.Foreground = new SolidColorBrush(Colors.White);
            }
        }

        #endregion

        #region Public methods

        #region Init
        /// <summary>
        /// Initializes the specified pm star helper.
        /// </summary>
        /// <param name="pmStarHelper">The pm star helper.</param>
        /// <param name="queryHelper">The query helper.</param>
        /// <param name="pmAllPowerResult">The current all power result.</param>
        /// <param name="pmParentViewControl">The parent view control.</param>
        public void Init(IStarHelper pmStarHelper, IQueryHelper queryHelper, AllPowerResult pmAllPowerResult = null, MapViewControl pmParentViewControl = null)
        {
            // There are three cases. If both result and parent are null, the call is a refresh
            // with the stored state, and it returns early when nothing has been stored yet. If
            // exactly one is null, the call returns without touching any state. If both are set,
            // the stored helper, result, map definition and parent view are replaced. Example:
            // Init(h, q) after Init(h, q, r, v) re-runs every section with r and v.
            if (pmAllPowerResult == null && pmParentViewControl == null)
            {
                if (this.rtAllPowerResult == null && this.rtMapDef == null)
                {
                    return;
                }
            }
            else if (pmAllPowerResult == null || pmParentViewControl == null)
            {
                // A half-specified call is ignored, so the stored result and parent view are
                // always set together by one call.
                return;
            }
            else
            {
                // The refresh path leaves this field unchanged. Only a full call replaces the
                // helper that the analysis and information sections receive.
                this.rtStarHelper = pmStarHelper;
                this.rtAllPowerResult = pmAllPowerResult;
                // The map definition is taken from the result, so it stays in step with the stored
                // result.
                this.rtMapDef = pmAllPowerResult.MapDef;
                this.rtParentViewControl = pmParentViewControl;
            }

            // ZeroOrOne lets at most one section be expanded at a time and allows every section to
            // be collapsed.
            this.ctlMapAccordion.SelectionMode = AccordionSelectionMode.ZeroOrOne;

            if(this._wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
            {
                // The as cast gives null if the resource is absent or is not a DataTemplate.
                this.ctlMapAccordion.HeaderTemplate = this.Resources["headerTemplateWhite"] as DataTemplate;
            }

            // The label size is applied only when a section control is first created; reused
            // controls keep the value they were built with.
            var labelFontSize = 14.0;
            if (this.ctlMapAccordion.Items != null)
            {
                MapSidebarDataControl dataControl;
                // Each section is created once and cached in a field. The order of the Add calls
                // fixes the accordion order: Data, Visualisation, Analysis, Information. Later
                // calls find the field set and reuse the control rather than adding a duplicate
                // item.
                if (this.rtDataAccordionItem == null)
                {
                    // MapDef is assigned only at creation; later calls deliver new state through
                    // Init alone.
                    dataControl = new MapSidebarDataControl
                    {
                        MapDef = this.rtMapDef,
                        LabelFontSize = labelFontSize
                    };

                    this.rtDataAccordionItem = new SfAccordionItem
                    {
                        VerticalContentAlignment = VerticalAlignment.Center,
                        BorderThickness = new Thickness(0),
                        Margin = new Thickness(0, 10, 0, 10),
                        Header = " " + "Data".GetLocalized(),
                        FontSize = 18.0,
                        Content = dataControl
                    };
                    this.ctlMapAccordion.Items.Add(this.rtDataAccordionItem);
                }  
                else
                {
                    // A null Content casts to null, which the ?. call below skips. Content of
                    // another type would throw InvalidCastException.
                    dataControl = (MapSidebarDataControl)this.rtDataAccordionItem.Content;
                }

                // The data section receives the helper passed to this call and the stored parent
                // view, so a refresh keeps the parent view of the last full call.
                dataControl?.Init(this.rtAllPowerResult, pmStarHelper, queryHelper, this.rtParentViewControl, this.ctlMapAccordion);

                MapSidebarVisualisation visualisationControl;
                if (this.rtVisualisationAccordionItem == null)
                {
                    visualisationControl = new MapSidebarVisualisation()
                    {
                        LabelFontSize = labelFontSize
                    };

                    this.rtVisualisationAccordionItem = new SfAccordionItem
                    {
                        VerticalContentAlignment = VerticalAlignment.Center,
                        BorderThickness = new Thickness(0),
                        Margin = new Thickness(0, 10, 0, 10),
                        Header = " " + "Visualisation".GetLocalized(),
                        FontSize = 18.0,
                        Content = visualisationControl
                    };
                    this.ctlMapAccordion.Items.Add(this.rtVisualisationAccordionItem);
                }
                else
                {
                    visualisationControl = (MapSidebarVisualisation)this.rtVisualisationAccordionItem.Content;
                }

                // The visualisation section receives only the stored result and parent view, not a
                // helper.
                visualisationControl?.Init(this.rtAllPowerResult, this.rtParentViewControl, this.ctlMapAccordion);

                MapSidebarAnalysisControl analysisControl;
                if (this.rtAnalysisAccordionItem == null)
                {
                    // AllPowerResult and MapDef are set on the analysis control only when it is
                    // built; after that, the result reaches it through Init.
                    analysisControl = new MapSidebarAnalysisControl()
                    {
                        AllPowerResult = this.rtAllPowerResult,
                        MapDef = this.rtMapDef,
                        LabelFontSize = labelFontSize
                    };

                    this.rtAnalysisAccordionItem = new SfAccordionItem
                    {
                        VerticalContentAlignment = VerticalAlignment.Center,
                        BorderThickness = new Thickness(0),
                        Margin = new Thickness(0, 10, 0, 10),
                        Header = " " + "Analysis".GetLocalized(),
                        FontSize = 18.0,
                        Content = analysisControl
                    };
                    this.ctlMapAccordion.Items.Add(this.rtAnalysisAccordionItem);
                }
                else
                {
                    analysisControl = (MapSidebarAnalysisControl)this.rtAnalysisAccordionItem.Content;
                }

                // Unlike the data section, this section gets the stored helper rather than the one
                // passed to this call.
                analysisControl?.Init(this.rtAllPowerResult, this.rtParentViewControl, this.ctlMapAccordion, this.rtStarHelper);

                // The information section is shown unless the setting hides it, and it is always
                // shown for a user with HasSyreVoAdmin. The setting is read from the helper passed
                // to this call. If the condition becomes false after the item was added, the item
                // stays in the accordion but is no longer re-initialised.
                if (!pmStarHelper.StarGenSettings.AppGuiHideSidebarInformationArea || this._wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin)
                {
                    SidebarInformation infoControl;
                    if (this.rtInformationItem == null)
                    {
                        infoControl = new SidebarInformation();
                        this.rtInformationItem = new SfAccordionItem
                        {
                            VerticalContentAlignment = VerticalAlignment.Center,
                            BorderThickness = new Thickness(0),
                            Margin = new Thickness(0, 10, 0, 10),
                            Header = " " + "Information".GetLocalized(),
                            FontSize = 18.0,
                            Content = infoControl
                        };

                        this.ctlMapAccordion.Items.Add(this.rtInformationItem);
                    }
                    else
                    {
                        infoControl = (SidebarInformation)this.rtInformationItem.Content;
                    }

                    infoControl?.Init(this.rtAllPowerResult, this.rtParentViewControl, this.ctlMapAccordion, this.rtStarHelper);
                }
            }
        }
        #endregion
        #endregion

        #region IDisposable implementation
        public void Dispose()
        {
            this.Dispose(true);
            // This tells the runtime not to run a finalizer for this object, because cleanup has
            // already run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This flag is set at the end of the first Dispose run, so repeated calls return early and
        /// nothing is disposed twice.
        /// </summary>
        private bool rtDisposed;

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="pmDisposing">disposing state, <c>true</c> to release managed resources.</param>
        private void Dispose(bool pmDisposing)
        {
            if (this.rtDisposed)
            {
                return;
            }

            // The handle and the accordion are managed objects, so they are released only on the
            // disposing path.
            if (pmDisposing)
            {
                this.rtHandle.Dispose();
                this.ctlMapAccordion?.Dispose();
            }

            this.rtDisposed = true;
        }
        #endregion
    }
}
