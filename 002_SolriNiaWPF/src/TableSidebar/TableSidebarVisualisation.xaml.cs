/*
 * Shows a sidebar of toggle switches for the display settings of a table. Init stores the result,
 * its table definition, the parent view and the accordion, then fills the switches through the
 * dispatcher. Each toggle enters ToolbarControlClicked, which maps the sender's name to one
 * definition property. It then applies the thousand separator setting, asks the parent view to
 * apply the definition, and selects accordion item 1. The handler is detached whenever the code
 * itself changes switches. The hierarchy switch is enabled only for exactly one row dimension, and
 * column sorting only while hierarchy is off.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Table;
using BelveRio.Infrastructure;
using GalmeVo.WPF.Localization;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using Syncfusion.Windows.Controls.Layout;
using Unity;
using Unity.Resolution;

namespace SolriNia.WPF.TableSidebar
{
    public partial class TableSidebarVisualisation : IDisposable
    { 
        /// <summary>
        /// Used so FillOptions runs through RunAsync rather than directly in Init.
        /// </summary>
        private readonly IDispatcherHelper _dispatcher;
        private AllPowerResult rtAllPowerResult;
        private SfAccordion rtCtlAccordion;
        private double rtLabelFontSize;
        private TableViewControl rtParentViewControl;
        /// <summary>
        /// Taken from AllPowerResult.TableDef in Init; the toggle handler changes this object in
        /// place and passes it to the parent view.
        /// </summary>
        private PresTableDef rtTableDef;
        private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;

        public TableSidebarVisualisation()
        {
            _dispatcher = StaticInstances.Container.Resolve<IDispatcherHelper>();

            InitializeComponent();

            // Localize comes after InitializeComponent because it sets text on the controls that
            // call creates.
            Localize();
        }

        public AllPowerResult AllPowerResult
        {
            set => rtAllPowerResult = value;
        }

        /// <summary>
        /// This value is applied only inside FillOptions, so it must be set before Init to take
        /// effect.
        /// </summary>
        public double LabelFontSize
        {
            set => rtLabelFontSize = value;
        }

        /// <summary>
        /// The fields are stored before FillOptions is scheduled because it reads all of them.
        /// </summary>
        public async Task Init(AllPowerResult pmAllPowerResult, TableViewControl pmParentViewControl, SfAccordion pmAccordion, bool pmSuppressEvents = false)
        {
            rtAllPowerResult = pmAllPowerResult;
            rtTableDef = pmAllPowerResult.TableDef;

            rtParentViewControl = pmParentViewControl;
            rtCtlAccordion = pmAccordion;

            await _dispatcher.RunAsync(FillOptions);
        }

        public void Localize()
        {
            this.ctlSwitchShowGridLines.Text = "GridLines".GetLocalized();
            this.ctlSwitchActivateColumnSorting.Text = "ActivateColumnSorting".GetLocalized();
            this.ctlSwitchShowHierarchy.Text = "ActivateHierarchy".GetLocalized();
            this.ctlShowNegativeValuesRed.Text = "ShowNegativeValuesRed".GetLocalized();
            this.ctlHideThousandSeparator.Text = "HideThousandSeparator".GetLocalized();
        }

        private void FillOptions()
        {
            // A fixed label width is used for all five switches.
            double labelWidth = 200;

            // Detaching before setting IsChecked keeps the fill from running
            // ToolbarControlClicked. Detaching before reattaching also stops a repeated Init from
            // adding a second subscription, since removing an absent handler does nothing.
            this.ctlSwitchShowGridLines.Toggled -= ToolbarControlClicked;
            this.ctlSwitchShowGridLines.IsChecked = rtTableDef.ShowGrid;
            this.ctlSwitchShowGridLines.FontSize = this.rtLabelFontSize;
            this.ctlSwitchShowGridLines.LabelWidth = labelWidth;
            this.ctlSwitchShowGridLines.Toggled += ToolbarControlClicked;

            this.ctlSwitchActivateColumnSorting.Toggled -= ToolbarControlClicked;
            this.ctlSwitchActivateColumnSorting.IsChecked = rtTableDef.ColumnSorting;
            this.ctlSwitchActivateColumnSorting.FontSize = this.rtLabelFontSize;
            this.ctlSwitchActivateColumnSorting.LabelWidth = labelWidth;
            this.ctlSwitchActivateColumnSorting.Toggled += ToolbarControlClicked;

            // A null RowDimIDs gives null, which is not 1, so the switch is disabled. One row
            // dimension enables it, and two disable it.
            this.ctlSwitchShowHierarchy.IsEnabled = rtAllPowerResult.StarDataset.RowDimIDs?.Length is 1;
            this.ctlSwitchShowHierarchy.Toggled -= ToolbarControlClicked;
            this.ctlSwitchShowHierarchy.IsChecked = rtTableDef.Hierarchie == PresTableDef.EHierarchie.Standard;
            this.ctlSwitchShowHierarchy.FontSize = this.rtLabelFontSize;
            this.ctlSwitchShowHierarchy.LabelWidth = labelWidth;
            this.ctlSwitchShowHierarchy.Toggled += ToolbarControlClicked;

            // Example: hierarchy shown as Standard checks that switch, so column sorting is
            // disabled; any other hierarchy value enables sorting.
            this.ctlSwitchActivateColumnSorting.IsEnabled = (bool)!this.ctlSwitchShowHierarchy.IsChecked;

            this.ctlShowNegativeValuesRed.Toggled -= ToolbarControlClicked;
            this.ctlShowNegativeValuesRed.IsChecked = rtTableDef.ShowNegativeNumbersRed;
            this.ctlShowNegativeValuesRed.FontSize = this.rtLabelFontSize;
            this.ctlShowNegativeValuesRed.LabelWidth = labelWidth;
            this.ctlShowNegativeValuesRed.Toggled += ToolbarControlClicked;

            this.ctlHideThousandSeparator.Toggled -= ToolbarControlClicked;
            this.ctlHideThousandSeparator.IsChecked = rtTableDef.HideThousandSeparator;
            this.ctlHideThousandSeparator.FontSize = this.rtLabelFontSize;
            this.ctlHideThousandSeparator.LabelWidth = labelWidth;
            this.ctlHideThousandSeparator.Toggled += ToolbarControlClicked;
        }

        private async void ToolbarControlClicked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {
            // A null or empty name skips everything, including the accordion change.
            string tmSenderName = ToolbarHelper.GetControlNameFromObject(pmSender);

            if (!string.IsNullOrEmpty(tmSenderName))
            {
                // All five switches are detached while the definition is updated and reattached
                // before the await below.
                this.ctlSwitchShowGridLines.Toggled -= ToolbarControlClicked;
                this.ctlSwitchActivateColumnSorting.Toggled -= ToolbarControlClicked;
                this.ctlSwitchShowHierarchy.Toggled -= ToolbarControlClicked;
                this.ctlShowNegativeValuesRed.Toggled -= ToolbarControlClicked;
                this.ctlHideThousandSeparator.Toggled -= ToolbarControlClicked;

                bool tmTableChanged = false;

                switch (tmSenderName)
                {
                    case "ctlSwitchShowGridLines":
                        rtTableDef.ShowGrid = (bool)this.ctlSwitchShowGridLines.IsChecked;
                        tmTableChanged = true;
                        break;

                    case "ctlSwitchActivateColumnSorting":
                        rtTableDef.ColumnSorting = (bool)this.ctlSwitchActivateColumnSorting.IsChecked;
                        tmTableChanged = true;
                        break;

                    case "ctlSwitchShowHierarchy":
                        // Checked maps to Standard and unchecked to None. Turning hierarchy off
                        // also clears HierarchyEx.
                        rtTableDef.Hierarchie = (bool)this.ctlSwitchShowHierarchy.IsChecked ? PresTableDef.EHierarchie.Standard : PresTableDef.EHierarchie.None;

                        if (this.ctlSwitchShowHierarchy.IsChecked == false)
                        {
                            rtTableDef.HierarchyEx = false;
                        }

                        tmTableChanged = true;

                        // This is the same rule as FillOptions: sorting is available only while
                        // hierarchy is off.
                        this.ctlSwitchActivateColumnSorting.IsEnabled = this.ctlSwitchShowHierarchy.IsChecked == false;
                        break;

                    case "ctlShowNegativeValuesRed":
                        rtTableDef.ShowNegativeNumbersRed = (bool)this.ctlShowNegativeValuesRed.IsChecked;
                        tmTableChanged = true;
                        break;

                    case "ctlHideThousandSeparator":
                        rtTableDef.HideThousandSeparator = (bool)this.ctlHideThousandSeparator.IsChecked;
                        tmTableChanged = true;
                        break;
                }

                // An unmatched name reaches this point with tmTableChanged false, so the parent
                // view is not called, but the accordion still switches.
                this.ctlSwitchShowGridLines.Toggled += ToolbarControlClicked;
                this.ctlSwitchActivateColumnSorting.Toggled += ToolbarControlClicked;
                this.ctlSwitchShowHierarchy.Toggled += ToolbarControlClicked;
                this.ctlShowNegativeValuesRed.Toggled += ToolbarControlClicked;
                this.ctlHideThousandSeparator.Toggled += ToolbarControlClicked;

                if (tmTableChanged)
                {
                    // This runs for every change, not only the separator switch, before the parent
                    // view applies the definition.
                    LanguageHelper.SetHideThousandSeparator(rtTableDef.HideThousandSeparator);
                    await rtParentViewControl.TableDefChanged(rtTableDef, false);
                }
                
                // Runs for any sender with a name, after the parent view has finished applying the
                // definition.
                rtCtlAccordion.SelectedIndex = 1;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each switch is detached from ToolbarControlClicked before it is disposed. rtDisposed
        /// makes repeated calls return at once.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                // get rid of managed resources
                rtHandle.Dispose();

                if(ctlSwitchShowGridLines != null){
                    ctlSwitchShowGridLines.Toggled -= ToolbarControlClicked;
                    ctlSwitchShowGridLines.Dispose();
                }
                if(ctlSwitchActivateColumnSorting != null){
                    ctlSwitchActivateColumnSorting.Toggled -= ToolbarControlClicked;
                    ctlSwitchActivateColumnSorting?.Dispose();
                }
                if(ctlSwitchShowHierarchy != null){
                    ctlSwitchShowHierarchy.Toggled -= ToolbarControlClicked;
                    ctlSwitchShowHierarchy?.Dispose();
                }
                if(ctlShowNegativeValuesRed != null){
                    ctlShowNegativeValuesRed.Toggled -= ToolbarControlClicked;
                    ctlShowNegativeValuesRed?.Dispose();
                }
            }

            rtDisposed = true;
        }
    }
}
