/*
 * A toolbar panel for a Tacho view that holds a query toolbar and a sidebar accordion. The full
 * constructor chains first to the bool constructor and then to the parameterless one, so the XAML
 * is built and the connector is resolved before anything else runs. Its own body then sets up the
 * query toolbar with the dataset's cube name, hides the designer, fills the accordion from the
 * result view and applies appearance settings. Localize and Dispose pass on to the hosted
 * controls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Helpers;
using VelnoNia;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using System.Runtime.InteropServices;
using SolriNia.WPF.Result;
using Unity;

namespace SolriNia.WPF.Tacho
{
    public sealed partial class TachoToolBox : IDisposable
    {
        #region Private Properties

        private readonly IWcfConnector _wcfConnector;
        #endregion

        #region Disposing Interface Implementation

        /// <summary>
        /// true after Dispose() has been fully executed
        /// </summary>
        // ReSharper disable once InconsistentNaming
        private bool rtDisposed;
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero,true);

        #endregion

        #region Constructors

        public TachoToolBox()
        {
            InitializeComponent();
            // Resolved from the shared container; the full constructor later reads StarGenSettings
            // through this field, and the chaining makes sure it is set before that happens.
            _wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
        }

        public GalmeVo.WPF.CommonControls.Controls.Query.QueryToolBar QueryToolBar
        {
            get { return CtlQueryToolBar; }
        }

        public TachoSidebar.TachoSidebarAccordionControl TachoAccordionControl
        {
            get
            {
                return CtlTachoAccordion;
            }
        }

        /// <summary>
        /// The starting visibility comes from the document view's toggle button, through the bool
        /// constructor.
        /// </summary>
        public TachoToolBox( IDocumentViewControl pmDocumentViewControl, Result.ResultViewControl pmResultViewControl, AllPowerResult pmAllPowerResult, TachoViewControl pmParentViewControl ) : this( pmDocumentViewControl.IsToggleButtonChecked() )
        {
            // If either StarDataset or its CubeName is null, the query toolbar gets an empty cube
            // name instead.
            if (pmAllPowerResult.StarDataset?.CubeName != null)
            {
                CtlQueryToolBar.Init(pmDocumentViewControl, pmResultViewControl, false, pmAllPowerResult.StarDataset.CubeName );
            }
            else
            {
                CtlQueryToolBar.Init(pmDocumentViewControl, pmResultViewControl, false , "");
            }
            CtlQueryToolBar.VisibleUltimateDesigner(false);
            InitAccordion( pmResultViewControl, pmAllPowerResult, pmParentViewControl );

            // The style background is copied to both the query toolbar and the grid only when the
            // helper returns one; otherwise the XAML defaults stay.
            var background = StyleHelper.ApplyAppGuiAppearances( false, "AdhocDocumentStyle" );
            if ( background != null )
            {
                CtlQueryToolBar.Background = GridToolBox.Background = background;
            }

            // A server-side appearance flag decides whether the toolbar buttons get a white
            // foreground.
            if ( _wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor )
            {
                CtlQueryToolBar.SetWhiteButtonForeground();
            }
        }

        public TachoToolBox(bool pmOpen) : this()
        {
            if (pmOpen)
            {
                // The early return keeps the Collapsed assignment below for the false case only.
                Visibility = Visibility.Visible;
                return;
            }
            Visibility = Visibility.Collapsed;
        }

        #endregion

        #region Methods

        public void InitAccordion(Result.ResultViewControl pmResultViewControl , AllPowerResult pmAllPowerResult,
            TachoViewControl pmParentViewControl)
        {
            TachoAccordionControl.Init(pmResultViewControl.StarHelper, pmResultViewControl.QueryHelper, pmAllPowerResult,
                pmParentViewControl);
        }

        /// <summary>
        /// Any exception from either control is logged and swallowed, so a localization failure
        /// never reaches the caller; if the toolbar throws, the accordion is not localized.
        /// </summary>
        public void Localize()
        {
            try
            {
                QueryToolBar.Localize();
                TachoAccordionControl.Localize();
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }
        #endregion

        #region Disposing Interface Implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The rtDisposed guard turns repeated calls into no-ops. Managed members are released only
        /// when pmDisposing is true; the flag is set in both cases.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                rtHandle.Dispose();

                CtlQueryToolBar?.Dispose();
            }

            rtDisposed = true;
        }

        #endregion
    }
}
