/*
 * Lets a user build a list of star elements for a comparison by picking them in an element tree
 * and collecting them in a subset designer. Init must run before use: it hands the cube, dimension
 * and helper to both child controls, seeds the designer with the given elements and subscribes to
 * the tree's double-click event. Double-clicks and the add button append the tree selection to the
 * designer, and GetComparison reads the designer's resolved subset back out. Failures in Init and
 * GetComparison are logged and swallowed. Dispose unhooks the tree event and disposes both child
 * controls, once.
 */
using GalmeVo.WPF.CommonControls.Controls.ElementTree;
using BelveRio.Infrastructure;
using VelnoNia;
using CalvoVia.MetaInfos;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using GalmeVo.WPF.Localization;
using Unity;

namespace SolriNia.WPF.Graphic
{
    public sealed partial class ComparisonControl : UserControl, IDialog, IDisposable
    {
        #region Public Properties

        public string Title { get; set; }

        /// <summary>
        /// Copied into tbComparisonTypeTitle only during Init, so it must be set before Init for
        /// the text to show.
        /// </summary>
        public string ComparisonTypeTitle { get; set; }

        #endregion // Public Properties

        #region Private Properties

        private List<StarSubsetElement> rtComparisonElements;
        private int rtMaxAllowedElements;
        private StarCube rtStarCube;
        private StarDim rtStarDim;
        private IStarHelper rtStarHelper;

        // Allocate the actual unmanaged resource.
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed = false;

        #endregion //Private Properties

        public ComparisonControl()
        {
            InitializeComponent();

            Localize();
        }

        /// <summary>
        /// Called from the constructor after InitializeComponent, so the designer's buttons and the
        /// view-node text block already exist when their texts are set.
        /// </summary>
        private void Localize()
        {
            CtlSimpleSubsetElementsDesigner.BtnUp.ToolTip = "MoveSelectedSubsetEntryUp".GetLocalized();
            CtlSimpleSubsetElementsDesigner.BtnDown.ToolTip = "MoveSelectedSubsetEntryDown".GetLocalized();
            CtlSimpleSubsetElementsDesigner.BtnDelete.ToolTip = "RemoveSelectedElementFromSubsetList".GetLocalized();

            tbViewNode.Text = " " + "ViewNode".GetLocalized();

        }


        #region  IDialog

        /// <summary>
        /// Returns the designer's current resolved subset elements, or null when reading them
        /// throws, so callers must handle a null result.
        /// </summary>
        public List<StarSubsetElement> GetComparison()
        {
            try
            {
                return CtlSimpleSubsetElementsDesigner.ResolvedStarDimSubset.SubsetElements;
            }
            catch (Exception ex)
            {
                PrinoVia.Helpers.Logger.Log(ex);
                return null;
            }
        }

        public void Init(StarCube pmStarCube, StarDim pmStarDim, IStarHelper pmStarHelper, List<StarSubsetElement> pmComparisonElements, int pmMaxAllowedElements, EStarComparison pmComparisonType)
        {
            try
            {
                rtStarCube = pmStarCube;
                rtStarDim = pmStarDim;
                rtStarHelper = pmStarHelper;
                this.rtComparisonElements = pmComparisonElements;
                rtMaxAllowedElements = pmMaxAllowedElements;

                CtlElementTree.Init(rtStarCube, rtStarDim, rtStarHelper, null);


                CtlSimpleSubsetElementsDesigner.Init(rtStarCube, rtStarDim, this.rtComparisonElements, pmComparisonType);

                CtlSimpleSubsetElementsDesigner.CtlDataGrid.ShowRowHeader = false;

                tbComparisonTypeTitle.Text = ComparisonTypeTitle;

                // Subscribed last, after both child controls are initialized; each Init call adds
                // one subscription, and Dispose removes one.
                CtlElementTree.OnSelectedElementDoubleClicked += ElementTreeControlOnOnSelectedElementDoubleClicked;
            }
            catch (Exception ex)
            {
                PrinoVia.Helpers.Logger.Log(ex);
            }
        }

        /// <summary>
        /// Inside the dispatcher helper's Run, the element is appended first and the tree selection
        /// is cleared after, so the next pick starts from an empty selection.
        /// </summary>
        private void ElementTreeControlOnOnSelectedElementDoubleClicked(object sender, SelectedStarElementDoubleClickedEventArgs e)
        {
            _DispatcherHelper.Run( () =>
            {
                CtlSimpleSubsetElementsDesigner.Append(e.SelectedStarElement);
                CtlElementTree.ClearSelection();
            });
        }

        private void SetAddElementBtnEnabled(StarElement value)
        {
           _DispatcherHelper.Run( () => { AddStarElementBtn.IsEnabled = value != null; });
        }

        #endregion

        #region Private Properties
        private IDispatcherHelper _dispatcherHelper;

        /// <summary>
        /// Resolved from the common-controls container on first access and cached in
        /// _dispatcherHelper, so later calls skip the container lookup.
        /// </summary>
        public IDispatcherHelper _DispatcherHelper
        {
            get
            {
                if (_dispatcherHelper == null)
                    _dispatcherHelper = GalmeVo.WPF.CommonControls.Helpers.CommonControlsStaticInstances.Container.Resolve<IDispatcherHelper>();
                return _dispatcherHelper;
            }
        }
        #endregion //Private Properties

        #region Events

        /// <summary>
        /// Appends every selected row in SelectedItems order, casting each item to
        /// ElementTreeGridRow, then clears the selection; with nothing selected it returns before
        /// touching the selection.
        /// </summary>
        private void AddStarElementBtnClick(object sender, RoutedEventArgs e)
        {
            if (CtlElementTree.TreeGrid.SelectedItems.Count == 0)
                return;

            foreach (ElementTreeGridRow row in CtlElementTree.TreeGrid.SelectedItems)
                CtlSimpleSubsetElementsDesigner.Append(row.StarElement);

            CtlElementTree.ClearSelection();
        }

        private void DeleteStarElementBtnClick(object sender, RoutedEventArgs e)
        {
            // Invokes the designer's own delete button through its automation peer, so deletion
            // runs that button's click handling; the IsEnabled check matters because invoking a
            // disabled button through the peer throws.
            if (new ButtonAutomationPeer(CtlSimpleSubsetElementsDesigner.BtnDelete).GetPattern(PatternInterface.Invoke) is IInvokeProvider iInvokeProvider && CtlSimpleSubsetElementsDesigner.BtnDelete.IsEnabled)
            {
                iInvokeProvider.Invoke();
            }
        }
        #endregion //Events

        #region IDisposable

        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);       
        }

        /// <summary>
        /// rtDisposed turns repeated calls into no-ops; the handler is removed before the tree is
        /// disposed so the tree no longer references this control.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed == true)
                return;

            if (pmDisposing)
            {
                rtHandle.Dispose();

                if (CtlElementTree != null)
                {
                    CtlElementTree.OnSelectedElementDoubleClicked -= ElementTreeControlOnOnSelectedElementDoubleClicked;
                    CtlElementTree?.Dispose();
                }


                CtlSimpleSubsetElementsDesigner?.Dispose();

            }

            rtDisposed = true;
        }

        #endregion // IDisposable
    }
}
