/*
 * Builds a sidebar accordion with up to three panels (data, analysis, information) for a tacho
 * result and keeps them in step across repeated calls. The constructor resolves the connector and
 * applies the configured background and foreground. Init stores the result, its definition, the
 * star helper and the parent view on a full call, creates each accordion item the first time and
 * reuses it afterwards, then re-initialises every panel's content from the stored state. Localize
 * forwards a language change to the data and analysis panels, and Dispose releases the handle
 * field once.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using VelnoNia;
using SolriNia.WPF.Tacho;
using CalvoVia.AllPower;
using CalvoVia.Controls.Tacho;
using Syncfusion.Windows.Controls.Layout;
using Unity;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.MapSidebar;

namespace SolriNia.WPF.TachoSidebar
{
    /// <summary>
    /// Interaction logic for TachoSidebarAccordionControl.xaml
    /// </summary>
    public partial class TachoSidebarAccordionControl : IDisposable
    {
        /// <summary>
        /// Released in Dispose(true); the rtDisposed flag keeps that from happening twice.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Resolved once in the constructor and read for the white-foreground setting and for the
        /// user's admin flag in Init.
        /// </summary>
        readonly IWcfConnector _wcfConnector;

        /// <summary>
        /// Each item is created on the first Init that gets past the guard and then reused, so
        /// later Init calls re-initialise the panels instead of adding duplicates.
        /// </summary>
        private SfAccordionItem rtDataAccordionItem;
        private SfAccordionItem rtAnalysisAccordionItem;
        private SfAccordionItem rtInformationItem;
        /// <summary>
        /// Set only when Init receives both a result and a parent view; later calls with both
        /// arguments null run again on these stored values.
        /// </summary>
        private AllPowerResult rtAllPowerResult;
        private IStarHelper rtStarHelper;
        private PresTachoDef rtTachoDef;

        // rtParentViewControl: The TachoViewControl this UserControl is instantiated in (e.g. as sidebar control).
        private TachoViewControl rtParentViewControl;

        private bool rtDisposed;

        public TachoSidebarAccordionControl()
        {
            InitializeComponent();

            // Store the WCF Connector interface as a member variable of this class.
            _wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>();

            // When the helper returns null, the background from the XAML stays in place.
            var lvGrayGroundImage = StyleHelper.ApplyAppGuiAppearances(false, "AdhocDocumentStyle");

            if (lvGrayGroundImage != null)
            {
                Background = lvGrayGroundImage;
            }

            if (_wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
            {
                Foreground = new SolidColorBrush(Colors.White);
            }
        }

        /// <summary>
        /// Used as callback by an event in order to set the UI language maually.
        /// </summary>
        public void Localize()
        {
            // An empty or missing item list does nothing. Only data and analysis contents are
            // re-localised; the information panel and the headers keep the text they got when Init
            // created them.
            if (ctlTachoAccordion?.Items != null && ctlTachoAccordion.Items.Count > 0)
            {
                foreach (SfAccordionItem lvSfAccordionItem in ctlTachoAccordion.Items)
                {
                    switch (lvSfAccordionItem.Content)
                    {
                        // Content of any other type falls through to the default branch and is
                        // left alone.
                        case UserControl lvContent when lvContent is TachoSidebarDataControl lvTachoSidebarDataControl:
                            lvTachoSidebarDataControl.Localize();
                            break;
                        case UserControl lvContent when lvContent is TachoSidebarAnalysisControl lvTachoSidebarAnalysisControl:
                            lvTachoSidebarAnalysisControl.Localize();
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        #region Init
        /// <summary>
        /// Three cases: both optional arguments null re-runs with the stored state, or returns if
        /// nothing has been stored yet; both set stores them first; exactly one set returns without
        /// changing anything. Example: a first call from the sidebar dock with null result and
        /// parent returns and leaves the accordion empty until a full call arrives.
        /// </summary>
        public void Init(IStarHelper pmStarHelper, IQueryHelper queryHelper, AllPowerResult pmAllPowerResult = null, TachoViewControl pmParentViewControl = null)
        {
            // pmAllPowerResult==null when the TachoSidebarAccordionControl was embedded into SidebarDock as sidebar control.
            if (pmAllPowerResult == null && pmParentViewControl == null)
            {
                if (rtAllPowerResult == null && rtTachoDef == null)
                {
                    return;
                }
            }
            else if (pmAllPowerResult != null && pmParentViewControl != null)
            {
                // rtStarHelper changes only here, yet the data panel and the settings check below
                // use the pmStarHelper of the current call, while the information panel gets the
                // stored helper.
                rtStarHelper = pmStarHelper;
                rtAllPowerResult = pmAllPowerResult;
                rtTachoDef = pmAllPowerResult.TachoDef;
                rtParentViewControl = pmParentViewControl;
            }
            else
            {
                return;
            }

            // ZeroOrOne lets the user open at most one panel and also collapse all of them.
            ctlTachoAccordion.SelectionMode = AccordionSelectionMode.ZeroOrOne;

            if (_wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
            {
                // The as-cast yields null if the resource is missing or not a DataTemplate.
                ctlTachoAccordion.HeaderTemplate = Resources["headerTemplateWhite"] as DataTemplate;
            }

            // The same label size goes to both the data and the analysis panel.
            double lvLableFontSize = 14;
            if (ctlTachoAccordion.Items != null)
            {
                TachoSidebarDataControl lvTachoSidebarDataControl;

                if (rtDataAccordionItem == null)
                {
                    lvTachoSidebarDataControl = new TachoSidebarDataControl
                    {
                        TachoDef = rtTachoDef,
                        LabelFontSize = lvLableFontSize
                    };

                    rtDataAccordionItem = new SfAccordionItem
                    {
                        VerticalContentAlignment = VerticalAlignment.Bottom,
                        BorderThickness = new Thickness(0),
                        Margin = new Thickness(0, 10, 0, 10),
                        Header = " " + "Data".GetLocalized(),
                        FontSize = 18,
                        Content = lvTachoSidebarDataControl
                    };

                    ctlTachoAccordion.Items.Add(rtDataAccordionItem);
                }
                else
                {
                    // The cast relies on Content being the panel created above; any other content
                    // would throw InvalidCastException.
                    lvTachoSidebarDataControl = (TachoSidebarDataControl)rtDataAccordionItem.Content;
                }

                // The Data panel, like the Analysis and Information panels, gets the stored
                // rtParentViewControl, so a re-run keeps the parent view of the last full call.
                lvTachoSidebarDataControl?.Init(rtAllPowerResult, pmStarHelper, queryHelper, rtParentViewControl, ctlTachoAccordion);

                TachoSidebarAnalysisControl lvTachoSidebarAnalysisControl;
                if (rtAnalysisAccordionItem == null)
                {
                    lvTachoSidebarAnalysisControl = new TachoSidebarAnalysisControl
                    {
                        AllPowerResult = rtAllPowerResult,
                        TachoDef = rtTachoDef,
                        LabelFontSize = lvLableFontSize
                    };

                    rtAnalysisAccordionItem = new SfAccordionItem
                    {
                        VerticalContentAlignment = VerticalAlignment.Bottom,
                        BorderThickness = new Thickness(0),
                        Margin = new Thickness(0, 10, 0, 10),
                        Header = " " + "Analysis".GetLocalized(),
                        FontSize = 18,
                        Content = lvTachoSidebarAnalysisControl
                    };

                    ctlTachoAccordion.Items.Add(rtAnalysisAccordionItem);
                }
                else
                {
                    lvTachoSidebarAnalysisControl = (TachoSidebarAnalysisControl)rtAnalysisAccordionItem.Content;
                }

                // Unlike the data panel, this one gets no query helper.
                lvTachoSidebarAnalysisControl?.Init(rtAllPowerResult, rtParentViewControl, ctlTachoAccordion, false);

                // The panel appears when the settings do not hide it, or for a user with the admin
                // flag regardless. If a later call no longer qualifies, an item that already
                // exists stays in the accordion but is not re-initialised.
                if (!pmStarHelper.StarGenSettings.AppGuiHideSidebarInformationArea ||
                    _wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin)
                {
                    SidebarInformation lvSidebarInformation;
                    if (rtInformationItem == null)
                    {
                        lvSidebarInformation = new SidebarInformation();

                        rtInformationItem = new SfAccordionItem
                        {
                            VerticalContentAlignment = VerticalAlignment.Bottom,
                            BorderThickness = new Thickness(0),
                            Margin = new Thickness(0, 10, 0, 10),
                            Header = " " + "Information".GetLocalized(),
                            FontSize = 18,
                            Content = lvSidebarInformation
                        };

                        ctlTachoAccordion.Items.Add(rtInformationItem);
                    }
                    else
                    {
                        lvSidebarInformation = (SidebarInformation)rtInformationItem.Content;
                    }

                    // This panel receives the stored star helper, not the one passed to this call.
                    lvSidebarInformation?.Init(rtAllPowerResult, rtParentViewControl, ctlTachoAccordion, rtStarHelper);
                }
            }
        }
        #endregion Init

        /// <summary>
        /// Get currently selected index of SfAccordionItem.
        /// </summary>
        public int GetSelectedAccordionItem()
        {
            // Indexes follow the order Init appends items: data, analysis, then information when
            // shown.
            return ctlTachoAccordion.SelectedIndex;
        }

        /// <summary>
        /// Set selectedIndex for SfAccordionItem.
        /// </summary>
        public void SetSelectedAccordionItem(int pmSelectedAccordionItem)
        {
            // The value goes straight to the accordion without a range check here.
            ctlTachoAccordion.SelectedIndex = pmSelectedAccordionItem;
        }

        #region ---------------------------------------------------------------- Dispose ----------------------------------------------------------------

        /// <summary>
        /// Suppressing finalisation after the managed cleanup avoids a second pass through
        /// Dispose(false).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // Makes repeated Dispose calls harmless.
            if (rtDisposed)
            {
                return;
            }

            // Managed objects such as the handle are touched only on the explicit Dispose path.
            if (pmDisposing)
            {
                // Clean up all managed resources
                rtHandle.Dispose();
            }

            rtDisposed = true;
        }
        #endregion Dispose
    }
}
