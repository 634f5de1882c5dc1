/*
 * Hosts a table view's side tools, a query toolbar and an accordion panel, set up from the
 * document, result view and result data passed to the main constructor. The parameterless
 * constructor builds the components and resolves the WCF connector from the shared Unity
 * container, and the bool overload adds the initial visibility. InitAccordion can be rerun to
 * rebuild the accordion; it also switches the pivot button by the temporary data source's analysis
 * options. ChangesDecimals, Localize and UpdateControls forward to the child controls, and Dispose
 * releases the handle and both child controls once.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Resources;
using System.IO.Packaging;
using SolriNia.WPF.Helpers;
using GalmeVo.WPF.CommonModels;
using GalmeVo.WPF.Localization;
using CalvoVia.AllPower;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using Syncfusion.Shared;
using VelnoNia;
using PrinoVia;
using Unity;

namespace SolriNia.WPF.Table
{
    public partial class TableToolBox : UserControl, IDisposable
    {
        /// <summary>
        /// Stored by the main constructor and passed on in every InitAccordion call; it stays null
        /// for toolboxes built through the other constructors.
        /// </summary>
        private IQueryHelper _queryHelper;
        private readonly IWcfConnector _wcfConnector;
        /// <summary>
        /// Set after the first Dispose so that later calls return at once.
        /// </summary>
        private bool rtDisposed;

        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        public TableToolBox()
        {
            InitializeComponent();
            // The 'as' cast leaves the field null if the container returns an IWcfConnector that
            // is not a WcfConnector.
            _wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
        }

        public TableToolBox(bool pmOpen)
            : this()
        {
            // Collapsed hides the toolbox and also frees its layout space, unlike Hidden.
            if (pmOpen)
                this.Visibility = Visibility.Visible;
            else
                this.Visibility = Visibility.Collapsed;
        }
        
        /// <summary>
        /// This chains through the bool constructor to the parameterless one, so the components and
        /// _wcfConnector exist before the query toolbar and the accordion are set up. Visibility
        /// follows the document's toggle button.
        /// </summary>
        public TableToolBox(IDocumentViewControl pmDocumentViewControl, Result.ResultViewControl pmResultViewControl, AllPowerResult pmAllPowerResult, IQueryHelper pmQueryHelper, TableViewControl pmParentTableViewControl)
            : this(pmDocumentViewControl.IsToggleButtonChecked())
        {
            _queryHelper = pmQueryHelper;
            // An empty cube name is passed when the result has no StarDataset.
            CtlQueryToolBar.Init(pmDocumentViewControl, pmResultViewControl, true, pmAllPowerResult.StarDataset?.CubeName ?? "");
            InitAccordion(pmResultViewControl, pmAllPowerResult, pmParentTableViewControl);
        }

        /// <summary>
        /// True while the table runs an action list, so that a header click does not start
        /// another action on top of it.
        /// </summary>
        public bool InPerformActionState { get; set; }

        public GalmeVo.WPF.CommonControls.Controls.Query.QueryToolBar QueryToolBar
        {
            get { return CtlQueryToolBar; }
        }

        public void ChangesDecimals(StarDataSource starDataSource)
        {
            CtlTableAccordion.ChangesDecimals(starDataSource);
        }

        public void InitAccordion(Result.ResultViewControl pmResultViewControl, AllPowerResult pmAllPowerResult, TableViewControl pmParentTableViewControl, bool pmKeepSidebarSelection = false)
        {
            // The accordion gets the query helper the constructor was given (null for a toolbox
            // built without one).
            CtlTableAccordion.Init(pmResultViewControl.StarHelper, _queryHelper, pmAllPowerResult, pmParentTableViewControl, pmKeepSidebarSelection);

            // The pivot state is read from the result view's current result, not from
            // pmAllPowerResult; with no temporary data source the pivot button keeps whatever
            // state it had.
            if (pmResultViewControl.ActualAllPowerResult.TempDataSource != null)
            {
                // Pivot is disabled when the data options include AnaliseSirasi and enabled
                // otherwise.
                if (pmResultViewControl.ActualAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AnaliseSirasi))
                    CtlQueryToolBar.EnableOrDisablePivot(false);
                else
                    CtlQueryToolBar.EnableOrDisablePivot(true);
            }
        }

        public void Localize()
        {
            QueryToolBar.Localize();
            CtlTableAccordion.Localize();
        }

        public void UpdateControls(AllPowerResult allPowerResult)
        {
            CtlTableAccordion.UpdateControls(allPowerResult);
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            // The managed parts are already released, so the object is taken off the finalization
            // queue.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;
            // Child controls and the handle are released only on an explicit Dispose; the flag is
            // set either way.
            if (pmDisposing)
            {
                rtHandle.Dispose();
                CtlQueryToolBar?.Dispose();
                CtlTableAccordion?.Dispose();
            }
            rtDisposed = true;
        }

        #endregion
    }
}
