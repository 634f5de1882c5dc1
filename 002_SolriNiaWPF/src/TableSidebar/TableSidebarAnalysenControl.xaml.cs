/*
 * Sidebar control that lets the user edit the analysis options of one table result (period option,
 * moving period count, deviation, row and column sorting, standardization, cumulation, ABC
 * analysis, reference row and column, attributes) and hands every change to the parent table view.
 * Init stores the result, parent view, accordion and helper, then FillOptions loads all controls
 * from TempDataSource.AnalysisOptions with handlers detached and attaches them at the end. User
 * input from most controls arrives in SidebarControlClicked, which picks a branch by control name.
 * Each branch either edits the live options object or gets an edited clone from
 * ToolClickDataOptionsAsync, then awaits the parent's period or data change method.
 * SetSidebarEvents brackets every programmatic change so that setting a control's value does not
 * re-enter these handlers, and SidebarResetAllControlClicked clears all options in one pass.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using Microsoft.Win32.SafeHandles;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using Syncfusion.Windows.Controls.Layout;
using Unity;
using Syncfusion.Data.Extensions;

namespace SolriNia.WPF.TableSidebar
{
	public partial class TableSidebarAnalysenControl : UserControl, IDisposable, ITableSidebarAnalysenControl
	{
		/// <summary>
		/// Handle wrapping a zero pointer, kept only to be released in Dispose(bool).
		/// </summary>
		private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
		private readonly IDispatcherHelper _dispatcher;
		private readonly IDialogService _dialogService;
		private readonly IWcfConnector _wcfConnector;
		/// <summary>
		/// Result whose TempDataSource.AnalysisOptions every handler reads and writes; FillOptions,
		/// Localize and all handlers dereference it, so it must be set (via Init or the
		/// AllPowerResult setter) first.
		/// </summary>
		private AllPowerResult rtAllPowerResult;
		/// <summary>
		/// Options object last handed to the parent view. Depending on the branch that set it, it
		/// is the live TempDataSource.AnalysisOptions instance or a clone made by
		/// ToolClickDataOptionsAsync, so edits to it do not always reach TempDataSource directly.
		/// It stays null until a handler assigns it.
		/// </summary>
		private StarAnalysisOptions rtAnalysisOptions;
		/// <summary>
		/// Accordion hosting this sidebar; after each handled change its SelectedIndex is set to 2.
		/// </summary>
		private SfAccordion rtCtlAccordion;
		/// <summary>
		/// Font size that FillOptions applies to labels, combos and switches; it has no effect
		/// until FillOptions runs again.
		/// </summary>
		private double rtLabelFontSize;
		/// <summary>
		/// Parent table view that receives every change through its Analysis...Changed methods and
		/// whose SupressEvents flag can block SidebarControlClicked.
		/// </summary>
		private Table.TableViewControl rtParentViewControl;
		private IStarHelper rtStarHelper;
		/// <summary>
		/// Incremented on each SidebarControlClicked call and used only in its debug log line.
		/// </summary>
		private int counter;
		/// <summary>
		/// Set at the end of Dispose(bool) so a second Dispose call returns at once.
		/// </summary>
		private bool rtDisposed;

		/// <summary>
		/// Resolves the dispatcher, dialog and connector services from the static Unity container,
		/// so that container must be configured before the control is created.
		/// </summary>
		public TableSidebarAnalysenControl()
		{
			InitializeComponent();
			this._dispatcher = Helpers.StaticInstances.Container.Resolve<IDispatcherHelper>();
			this._dialogService = Helpers.StaticInstances.Container.Resolve<IDialogService>();
			this._wcfConnector = Helpers.StaticInstances.Container.Resolve<IWcfConnector>();
			// When the connector setting asks for white foreground, the attribute button and all
			// six combo boxes get a white background brush.
			if (this._wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
			{
				System.Windows.Media.SolidColorBrush lcColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
				this.btnConfigAttributes.Background = lcColor;
				this.cmbAnalysis.Background = lcColor;
				this.cmbDeviation.Background = lcColor;
				this.cmbReferenceCol.Background = lcColor;
				this.cmbReferenceRow.Background = lcColor;
				this.cmbSortCols.Background = lcColor;
				this.cmbSortRows.Background = lcColor;
			}
		}

		/// <summary>
		/// Write-only; replacing the result here does not refill the controls, which keep showing
		/// the old values until FillOptions or Localize runs.
		/// </summary>
		public AllPowerResult AllPowerResult
		{
			set { this.rtAllPowerResult = value; }
		}

		/// <summary>
		/// Write-only; set this before Init, because FillOptions copies the value into the controls
		/// once and nothing reapplies it later.
		/// </summary>
		public double LabelFontSize
		{
			set { this.rtLabelFontSize = value; }
		}

		public PresTableDef TableDef { get; set; }

		/// <summary>
		/// Wires the control to its data and fills it. The parent view and accordion arrive as
		/// object and are cast, so the caller must pass a TableViewControl and an SfAccordion or
		/// the cast throws InvalidCastException. rtAllPowerResult and rtStarHelper are assigned
		/// before FillOptions because FillOptions reads both.
		/// </summary>
		public void Init(AllPowerResult pmAllPowerResult, object pmParentViewControl, object pmAccordion, IStarHelper pmStarHelper, bool supressEvents = false)
		{
			this.rtAllPowerResult = pmAllPowerResult;
			this.rtParentViewControl = (Table.TableViewControl)pmParentViewControl;
			this.rtCtlAccordion = (SfAccordion)pmAccordion;
			this.rtStarHelper = pmStarHelper;
			// The caller's suppression flag only covers the fill; events raised by FillOptions
			// while it is set return early in SidebarControlClicked.
			this.rtParentViewControl.SupressEvents = supressEvents;
			this.FillOptions();
			// Always cleared afterwards, whatever the caller passed, so later user input is
			// handled normally.
			this.rtParentViewControl.SupressEvents = false;
		}

		/// <summary>
		/// Reapplies localized texts and refills the analysis, deviation and both sort combos from
		/// the current options, for example after the UI language changes.
		/// </summary>
		public void Localize()
		{
			// Refilling combos changes their selection, so handlers are detached until the end to
			// keep those changes from being taken as user input.
			this.SetSidebarEvents(false);
			this.lblAnalysis.Text = "PeriodOptions".GetLocalized();
			GeneralHelper.FillAnalysisItemsLocalized(this.rtAllPowerResult.TempDataSource.AnalysisOptions.PeriodOption, this.cmbAnalysis);
			this.lblMovingPeriodCount.Text = "MovingPeriodCount".GetLocalized();
			// The moving period count is written back from the options because its ValueChanged
			// handler is detached while this runs.
			this.NupdMovingPeriodCount.Value = this.rtAllPowerResult.TempDataSource.AnalysisOptions.MovingPeriodOptionCount;
			this.lblDeviation.Text = "Deviation".GetLocalized();
			GeneralHelper.FillDeviationItemsLocalized(this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions, this.cmbDeviation);
			this.lblRows.Text = "Rows".GetLocalized();
			this.ctlSwitchStandardizeRows.Text = "Standardize".GetLocalized();
			this.ctlSwitchABC.Text = "ABCAnalysis".GetLocalized();
			this.lblReferenceCol.Text = "ReferenceCol".GetLocalized();
			this.lblSortRows.Text = "Sort".GetLocalized();
			GeneralHelper.FillSortItemsLocalized(this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions, this.cmbSortRows);
			this.lblCols.Text = "Cols".GetLocalized();
			this.ctlSwitchCumulateColumns.Text = "Cumulate".GetLocalized();
			this.ctlSwitchRolling.Text = "Rolling".GetLocalized();
			this.ctlSwitchStandardizeCols.Text = "Standardize".GetLocalized();
			this.ctlSwitchIndicateCols.Text = "Indicate".GetLocalized();
			this.tbReferenceRow.Text = "ReferenceRow".GetLocalized();
			this.tbSortCols.Text = "Sort".GetLocalized();
			GeneralHelper.FillSortItemsLocalized(this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions, this.cmbSortCols, true);
			this.lblResetOptions.Text = "DeactivateAll".GetLocalized();
			this.lblAttributes.Text = "Attributes".GetLocalized();
			this.SetSidebarEvents(true);
		}

		/// <summary>
		/// Toggles one flag in rtAnalysisOptions: present means removed, absent means added.
		/// Example: with Cumulation in DataOptions the call removes it, and a second call adds it
		/// back. Inside ToolClickDataOptionsAsync rtAnalysisOptions is the clone, so the toggle
		/// does not touch TempDataSource.
		/// </summary>
		private void AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption pmDataOption)
		{
			if (this.rtAnalysisOptions.DataOptions.Contains(pmDataOption))
			{
				this.rtAnalysisOptions.DataOptions.Remove(pmDataOption);
			}
			else
			{
				this.rtAnalysisOptions.DataOptions.Add(pmDataOption);
			}
		}

		/// <summary>
		/// Sets the combo selections and switch states from the options and does nothing while
		/// rtAnalysisOptions is null. Combo indexes are computed from the live TempDataSource
		/// options, while switch states come from rtAnalysisOptions, which may be a clone.
		/// </summary>
		private void CheckDataOptions()
		{
			if (this.rtAnalysisOptions != null)
			{
				this.cmbDeviation.SelectedIndex = GeneralHelper.GetSelectedAnalysisDeviationOption(this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions);
				this.cmbSortRows.SelectedIndex = GeneralHelper.GetSelectedAnalysisSortRowOption(this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions);
				ToolbarHelper.CheckState(this.rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Standardization), this.ctlSwitchStandardizeRows);
				ToolbarHelper.CheckState(this.rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ABCAnalysis), this.ctlSwitchABC);
				this.cmbSortCols.SelectedIndex = GeneralHelper.GetSelectedAnalysisSortColOption(this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions);
				ToolbarHelper.CheckState(this.rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.HStandardization), this.ctlSwitchStandardizeCols);
				ToolbarHelper.CheckState(this.rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.VStandardization), this.ctlSwitchIndicateCols);
				ToolbarHelper.CheckState(this.rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Cumulation), this.ctlSwitchCumulateColumns);
				ToolbarHelper.CheckState(this.rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.RollingCumulationPeriod), this.ctlSwitchRolling);
			}
		}

		/// <summary>
		/// Wird benutzt, um zu bestimmen ob Optionen aktiv sind oder nicht.
		/// </summary>
		private bool CheckStateResetSlider()
		{
			// True when the period option is not None or any of the listed data flags is present;
			// only these flags count. Example: PeriodOption None and DataOptions holding only
			// Cumulation gives true. FillOptions and both click handlers pass the result to
			// SetResetOptionsButtonForeground.
			return this.rtAllPowerResult.TempDataSource.AnalysisOptions.PeriodOption != StarAnalysisOptions.EPLanravanPeriodOption.None ||
				   this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.AbsoluteDeviation) ||
				   this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.PercentualDeviation) ||
				   this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.SortbyOtherCompare) ||
				   this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.SDescending) ||
				   this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.SAscending) ||
				   this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.SAlphabetically) ||
				   this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.SReverse) ||
				   this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Standardization) ||
				   this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ABCAnalysis) ||
				   this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.VStandardization) ||
				   this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.HDescending) ||
				   this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.HAscending) ||
				   this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.HAlphabetically) ||
				   this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.HReverse) ||
				   this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.HStandardization) ||
				   this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Cumulation) ||
				   this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.RollingCumulationPeriod);
		}

		/// <summary>
		/// Combo index 0 means no reference column and clears MarkedColId. For index n &gt; 0 the
		/// id comes from StarDataset.Cols[n], which works because FillOptions adds one item per
		/// entry of Cols in the same order. Cols[0] therefore cannot be picked as a reference.
		/// </summary>
		private void cmbReferenceCol_SelectionChanged(object pmSender, SelectionChangedEventArgs pmE)
		{
			if (this.cmbReferenceCol.SelectedIndex > 0)
			{
				List<string> lcReferenceCol = this.rtAllPowerResult.StarDataset.Cols[this.cmbReferenceCol.SelectedIndex].MemIdTupel;
				// With a null MemIdTupel MarkedColId keeps its previous value; otherwise its first
				// entry becomes the marked id that FillOptions parses later.
				if (lcReferenceCol != null)
				{
					this.rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedColId = lcReferenceCol[0];
				}
			}
			else
			{
				this.rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedColId = "";
			}

			// Passing the combo as sender lets SidebarControlClicked resolve the name
			// "cmbReferenceCol" and notify the parent with the column flag set to true.
			this.SidebarControlClicked(pmSender, null);
		}

		/// <summary>
		/// Event handlers must return void, so the dialog logic lives in ShowAttributeDialogAsync
		/// and is awaited here.
		/// </summary>
		private async void btnConfigAttributes_Click(object sender, RoutedEventArgs e)
		{
			await ShowAttributeDialogAsync();
		}

		/// <summary>
		/// Opens an AttributeControl initialised with the current attributes in an 800 by 600
		/// dialog. Only an OK result stores the edited list and awaits the parent's attribute
		/// update; cancelling leaves TempDataSource untouched.
		/// </summary>
		private async Task ShowAttributeDialogAsync()
		{
			AttributeControl lcAttributeControl = new AttributeControl();
			await lcAttributeControl.Init(this.rtStarHelper, this.rtAllPowerResult.TempDataSource.StarAttributes);
			string lcAcceptstringstring = "AcceptChanges".GetLocalized();
			string lcCancelstring = "cancel".GetLocalized();
			DialogResult lcDsRes = await this._dialogService.ShowDialogWithResultAsync(lcAttributeControl, lcAcceptstringstring, lcCancelstring, 800, 600);
			if (lcDsRes == DialogResult.OK)
			{
				this.rtAllPowerResult.TempDataSource.StarAttributes = lcAttributeControl.GetAttributes();
				// The parent is notified only after StarAttributes has been replaced, so it sees
				// the new list.
				await this.rtParentViewControl.AttributesFromAnalysysChanged(this.rtAllPowerResult);
			}
			// Runs on OK and on cancel, so the button colour and count text always match the
			// stored attributes.
			this.SetAttributeButtonForeground();
		}

		/// <summary>
		/// With at least one attribute the button gets the coloured brush and the label shows the
		/// count followed by the localized "chosen" text, for example 3 attributes give "3 " plus
		/// that text. A null or empty list gives an opaque black button and an empty label.
		/// </summary>
		private void SetAttributeButtonForeground()
		{
			// The null-conditional makes a null list compare as not greater than 0, so it takes
			// the else branch.
			if (this.rtAllPowerResult.TempDataSource.StarAttributes?.Count > 0)
			{
				this.btnConfigAttributes.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 13, 120, 170));
				lblAttributesCount.Text = $"{this.rtAllPowerResult.TempDataSource.StarAttributes?.Count} {"chosen".GetLocalized()}";
			}
			else
			{
				this.btnConfigAttributes.Foreground =new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 0, 0));
				lblAttributesCount.Text = "";
			}
		}

		/// <summary>
		/// Same rule as the column handler: index 0 clears MarkedRowId, index n &gt; 0 takes the
		/// first MemIdTupel entry of StarDataset.Rows[n], and a null tuple leaves the id unchanged.
		/// </summary>
		private void cmbReferenceRow_SelectionChanged(object pmSender, SelectionChangedEventArgs pmE)
		{
			if (this.cmbReferenceRow.SelectedIndex > 0)
			{
				List<string> lcReferenceRow = this.rtAllPowerResult.StarDataset.Rows[this.cmbReferenceRow.SelectedIndex].MemIdTupel;
				if (lcReferenceRow != null)
				{
					this.rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedRowId = lcReferenceRow[0];
				}
			}
			else
			{
				this.rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedRowId = "";
			}

			// Resolved as "cmbReferenceRow" in SidebarControlClicked, which notifies the parent
			// with the column flag set to false.
			this.SidebarControlClicked(pmSender, null);
		}

		/// <summary>
		/// Loads every control from TempDataSource.AnalysisOptions and applies rtLabelFontSize.
		/// Handlers stay detached for nearly the whole method so that setting values here is not
		/// taken as user input.
		/// </summary>
		private void FillOptions()
		{
			this.SetSidebarEvents(false);
			this.lblAnalysis.FontSize = this.rtLabelFontSize;
			this.cmbAnalysis.FontSize = this.rtLabelFontSize;
			GeneralHelper.FillAnalysisItemsLocalized(this.rtAllPowerResult.TempDataSource.AnalysisOptions.PeriodOption, this.cmbAnalysis);
			this.lblMovingPeriodCount.FontSize = this.rtLabelFontSize;
			this.NupdMovingPeriodCount.FontSize = this.rtLabelFontSize;
			// The moving period count accepts whole numbers from 0 to 500; the handler rounds any
			// fraction that still arrives.
			NupdMovingPeriodCount.Minimum = 0;
			NupdMovingPeriodCount.Maximum = 500;
			NupdMovingPeriodCount.NumericInputMode = GalmeVo.WPF.CommonControls.Controls.Common.LanravanUpDown.NumericInput.Integer;
			NupdMovingPeriodCount.ParsingNumberStyle = NumberStyles.Integer;
			// Shows or hides the count field according to the period option just loaded into
			// cmbAnalysis.
			this.VisibilityMovingPeriodCount();

			this.lblDeviation.FontSize = this.rtLabelFontSize;
			this.cmbDeviation.FontSize = this.rtLabelFontSize;
			GeneralHelper.FillDeviationItemsLocalized(this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions, this.cmbDeviation);

			this.lblRows.FontSize = this.rtLabelFontSize;
			this.lblCols.FontSize = this.rtLabelFontSize;
			this.lblSortRows.FontSize = this.rtLabelFontSize;

			this.lblReferenceCol.FontSize = this.rtLabelFontSize;
			string lcMarkedColIdNum = "";
			// The reference column number is read from MarkedColId: the text before the first '|'
			// is split on '.', and exactly two parts give the number. Example: "A.7|B" becomes
			// "A.7", then ["A","7"], then 7. Any other part count leaves the number empty.
			if (!String.IsNullOrEmpty(this.rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedColId))
			{
				string[] lcSplitter = this.rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedColId.Split('|')[0].Split('.');
				if (lcSplitter.Length == 2)
				{
					lcMarkedColIdNum = lcSplitter[1];
				}
			}
            // Convert.ToInt32 needs the second part to be an integer string. With no number the
            // value is -1, so no column matches unless one has ElementNumID -1, and the selection
            // stays at index 0.
            int lcStarId = String.IsNullOrEmpty(lcMarkedColIdNum) ? -1 : Convert.ToInt32(lcMarkedColIdNum);

			if (this.cmbReferenceCol.Items != null)
			{
				// Items are rebuilt from scratch so the combo index matches the index into
				// StarDataset.Cols that the selection handler uses.
				this.cmbReferenceCol.Items.Clear();

				var id = 0;
				var selectedIndex = 0;
				if (this.rtAllPowerResult.StarDataset.Cols != null)
				{
					// If several columns share the wanted ElementNumID, the last one wins, because
					// selectedIndex is overwritten on every match.
					foreach (ColRowDefinition col in this.rtAllPowerResult.StarDataset.Cols)
					{
						this.cmbReferenceCol.Items.Add(col.Caption);
						if (col.ElementNumID == lcStarId)
						{
							selectedIndex = id;
						}
						id++;
					}
				}

				// Index 0 is chosen when nothing matched or Cols is null; the selection handler
				// treats that index as no reference.
				this.cmbReferenceCol.SelectedIndex = selectedIndex;
			}

			this.cmbReferenceCol.FontSize = this.rtLabelFontSize;
			this.tbReferenceRow.FontSize = this.rtLabelFontSize;
			string lcMarkedRowIdNum = "";
			if (!String.IsNullOrEmpty(this.rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedRowId))
			{
				// Unlike the column id, the row id is split only on '.', so "R.5" gives 5, while
				// an id with more than one dot gives more than two parts and falls back to -1.
				string[] lcSplitter = this.rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedRowId.Split('.');
				if (lcSplitter.Length == 2)
				{
					lcMarkedRowIdNum = lcSplitter[1];
				}
			}
            int lcStarIdRows = String.IsNullOrEmpty(lcMarkedRowIdNum) ? -1 : Convert.ToInt32(lcMarkedRowIdNum);
            if (this.cmbReferenceRow.Items != null)
			{
				this.cmbReferenceRow.Items.Clear();

				var id = 0;
				var selectedIndex = 0;
				if (this.rtAllPowerResult.StarDataset.Rows != null)
				{
					foreach (ColRowDefinition col in this.rtAllPowerResult.StarDataset.Rows)
					{
						this.cmbReferenceRow.Items.Add(col.Caption);
						if (col.ElementNumID == lcStarIdRows)
						{
							selectedIndex = id;
						}
						id++;
					}
				}

				// Same fallback as for columns: index 0 when nothing matched.
				this.cmbReferenceRow.SelectedIndex = selectedIndex;
			}

			this.cmbReferenceRow.FontSize = this.rtLabelFontSize;

			this.lblSortRows.FontSize = this.rtLabelFontSize;
			this.cmbSortRows.FontSize = this.rtLabelFontSize;
			GeneralHelper.FillSortItemsLocalized(this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions, this.cmbSortRows);

			// Each switch's checked state mirrors whether its flag is in DataOptions, read from
			// the live options.
			this.ctlSwitchStandardizeRows.IsChecked = this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Standardization);
			this.ctlSwitchStandardizeRows.FontSize = this.rtLabelFontSize;
			this.ctlSwitchStandardizeRows.LabelWidth = 200;
			this.ctlSwitchABC.IsChecked = this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ABCAnalysis);
			this.ctlSwitchABC.FontSize = this.rtLabelFontSize;
			this.ctlSwitchABC.LabelWidth = 200;
			// Looks up the cube of this result among all cubes; Find gives null when none matches,
			// and the null-conditional then skips the check.
			StarCube? testCub = this.rtStarHelper.AllStarCubes.Find(c=> c.CubeId.ID == this.rtAllPowerResult.CubeID);
			// For cubes of type Perioden the ABC switch is disabled.
			if (testCub?.Type == EStarCubeType.Perioden)
			{
				this.ctlSwitchABC.IsEnabled = false;
			}

			this.tbSortCols.FontSize = this.rtLabelFontSize;
			this.cmbSortCols.FontSize = this.rtLabelFontSize;
			GeneralHelper.FillSortItemsLocalized(this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions, this.cmbSortCols, true);

			this.ctlSwitchCumulateColumns.IsChecked = this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Cumulation);
			this.ctlSwitchCumulateColumns.FontSize = this.rtLabelFontSize;
			this.ctlSwitchCumulateColumns.LabelWidth = 200;

			this.ctlSwitchRolling.IsChecked = this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.RollingCumulationPeriod);
			this.ctlSwitchRolling.FontSize = this.rtLabelFontSize;
			this.ctlSwitchRolling.LabelWidth = 200;

			this.ctlSwitchStandardizeCols.IsChecked = this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.HStandardization);
			this.ctlSwitchStandardizeCols.FontSize = this.rtLabelFontSize;
			this.ctlSwitchStandardizeCols.LabelWidth = 200;
			this.ctlSwitchIndicateCols.IsChecked = this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.VStandardization);
			this.ctlSwitchIndicateCols.FontSize = this.rtLabelFontSize;
			this.ctlSwitchIndicateCols.LabelWidth = 200;

			this.lblResetOptions.FontSize = this.rtLabelFontSize;
			// The reset button is coloured only while at least one option counted by
			// CheckStateResetSlider is active.
			bool lcColorizedBtnResetRevenue = this.CheckStateResetSlider();
			this.SetResetOptionsButtonForeground(lcColorizedBtnResetRevenue);
			this.SetSidebarEvents(true);

			// SetSidebarEvents(true) has just attached this handler; removing it before adding it
			// again keeps exactly one subscription.
			this.btnResetOptions.Click -= this.SidebarResetAllControlClicked;
			this.btnResetOptions.Click += this.SidebarResetAllControlClicked;

			this.lblAttributes.FontSize = this.rtLabelFontSize;
			this.lblAttributes.Text = "Attributes".GetLocalized();
			// Refreshes the attribute button colour and count text from the current attributes.
			this.SetAttributeButtonForeground();
		}

		/// <summary>
		/// Stores the count as a rounded integer; a null value becomes 0. Math.Round rounds half to
		/// even, so 3.6 gives 4 and 2.5 gives 2. The sender is passed on so SidebarControlClicked
		/// takes the "NupdMovingPeriodCount" branch and reports a period change.
		/// </summary>
		private void NupdMovingPeriodCountOnValueChanged(object pmSender, RoutedPropertyChangedEventArgs<double?> pmE)
		{
			this.rtAllPowerResult.TempDataSource.AnalysisOptions.MovingPeriodOptionCount = this.NupdMovingPeriodCount.Value.HasValue ? (int)Math.Round(this.NupdMovingPeriodCount.Value.GetValueOrDefault()) : 0;
			this.SidebarControlClicked(pmSender, null);
		}
		
		/// <summary>
		/// True gives the system accent brush, false gives opaque black.
		/// </summary>
		private void SetResetOptionsButtonForeground(bool pmColorizedIt)
		{
			if (pmColorizedIt)
			{
				this.btnResetOptions.Foreground = UiHelper.SystemControlBackgroundAccentBrush;
			}
			else
			{
				this.btnResetOptions.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 0, 0));
			}
		}

		/// <summary>
		/// Clears every analysis option on the live options object, updates the controls to match,
		/// and notifies the parent. The parent receives at most one period call and one data call,
		/// plus one call per cleared reference row or column.
		/// </summary>
		private async void SidebarResetAllControlClicked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
		{
			// A sender whose control name cannot be resolved ends the method before anything is
			// changed or detached.
			string lcControl = ToolbarHelper.GetControlNameFromObject(pmSender);
			if (String.IsNullOrEmpty(lcControl))
			{
				return;
			}
			Logger.LogDebug($"START SidebarResetAllControlClicked control='{lcControl}'"); 
			// Handlers are detached so the SelectedIndex and IsChecked assignments below do not
			// re-enter SidebarControlClicked.
			this.SetSidebarEvents(false);
			// Uses the live options reference, so each removal below changes TempDataSource
			// immediately, unlike the clone path of ToolClickDataOptionsAsync.
			this.rtAnalysisOptions = this.rtAllPowerResult.TempDataSource.AnalysisOptions;
			if (this.rtAnalysisOptions != null)
			{
				// Reference column and row are reset and reported one at a time, with true for the
				// column and false for the row, the same flag the reference combos use.
				if (!String.IsNullOrEmpty(this.rtAnalysisOptions.MarkedColId))
				{
					this.rtAnalysisOptions.MarkedColId = "";
					this.cmbReferenceCol.SelectedIndex = 0;
					await this.rtParentViewControl.AnalysisSortColOrRowChanged(this.rtAnalysisOptions, true);
				}
				if (!String.IsNullOrEmpty(this.rtAnalysisOptions.MarkedRowId))
				{
					this.rtAnalysisOptions.MarkedRowId = "";
					this.cmbReferenceRow.SelectedIndex = 0;
					await this.rtParentViewControl.AnalysisSortColOrRowChanged(this.rtAnalysisOptions, false);
				}
				bool lcPeriodOptionChanged = false;
				bool lcDataOptionChanged = false;
				// Resetting the period option also zeroes the moving period count and hides its
				// field, since that field only applies to the two cumulation period options.
				if (this.rtAnalysisOptions?.PeriodOption != StarAnalysisOptions.EPLanravanPeriodOption.None)
				{
					Logger.LogDebug($"SidebarResetAllControlClicked Reset PeriodOption {this.rtAnalysisOptions.PeriodOption}");
					this.rtAnalysisOptions.PeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.None;
					this.cmbAnalysis.SelectedIndex = 0;
					lcPeriodOptionChanged = true;
					// Detaching around the assignment keeps NupdMovingPeriodCountOnValueChanged
					// from running for this programmatic zero.
					NupdMovingPeriodCount.ValueChanged -= NupdMovingPeriodCountOnValueChanged;
					this.rtAnalysisOptions.MovingPeriodOptionCount = 0;
					NupdMovingPeriodCount.Value = 0;
					NupdMovingPeriodCount.ValueChanged += NupdMovingPeriodCountOnValueChanged;
					VisibilityMovingPeriodCount();
				}

				// The deviation flags are cleared based on the combo index rather than on the
				// flags, with index 0 taken as no deviation.
				if (this.cmbDeviation.SelectedIndex > 0)
				{
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.AbsoluteDeviation);
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.PercentualDeviation);
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.SortbyOtherCompare);
					this.cmbDeviation.SelectedIndex = 0;
					lcDataOptionChanged = true;
				}

				if (this.rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Standardization))
				{
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.Standardization);
					this.ctlSwitchStandardizeRows.IsChecked = false;
					lcDataOptionChanged = true;
				}
				if (this.rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ABCAnalysis))
				{
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.ABCAnalysis);
					this.ctlSwitchABC.IsChecked = false;
					lcDataOptionChanged = true;
				}
				// Row sorting also clears SortbyFirstCompare, which only the row combo can set.
				if (this.cmbSortRows.SelectedIndex > 0)
				{
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.SDescending);
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.SAscending);
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.SAlphabetically);
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.SReverse);
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.SortbyFirstCompare);
					this.cmbSortRows.SelectedIndex = 0;
					lcDataOptionChanged = true;
				}
				if (this.rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.HStandardization))
				{
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.HStandardization);
					this.ctlSwitchStandardizeCols.IsChecked = false;
					lcDataOptionChanged = true;
				}
				if (this.rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.VStandardization))
				{
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.VStandardization);
					this.ctlSwitchIndicateCols.IsChecked = false;
					lcDataOptionChanged = true;
				}
				if (this.rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.Cumulation))
				{
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.Cumulation);
					this.ctlSwitchCumulateColumns.IsChecked = false;
					lcDataOptionChanged = true;
				}
				if (this.rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.RollingCumulationPeriod))
				{
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.RollingCumulationPeriod);
					this.ctlSwitchRolling.IsChecked = false;
					lcDataOptionChanged = true;
				}
				if (this.cmbSortCols.SelectedIndex > 0)
				{
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.HDescending);
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.HAscending);
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.HAlphabetically);
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.HReverse);
					this.cmbSortCols.SelectedIndex = 0;
					lcDataOptionChanged = true;
				}

				// Period changes are reported before data changes, the same order
				// SidebarControlClicked uses.
				if (lcPeriodOptionChanged)
				{
					Logger.LogDebug("SidebarControlClicked -> AnalysisOptionsChanged");
					await this.rtParentViewControl.AnalysisPeriodOptionsChanged(this.rtAnalysisOptions, true);
				}

				if (lcDataOptionChanged)
				{
					Logger.LogDebug("SidebarControlClicked -> AnalysisDataOptionsChanged");
					await this.rtParentViewControl.AnalysisDataOptionsChanged(this.rtAnalysisOptions, true);
				}

				// The reset button colour is recomputed after the removals, so it normally falls
				// back to black.
				bool lcColorizedBtnResetRevenue = this.CheckStateResetSlider();
				this.SetResetOptionsButtonForeground(lcColorizedBtnResetRevenue);
				// Brings the accordion to index 2 after the reset, as SidebarControlClicked does
				// after each change.
				this.rtCtlAccordion.SelectedIndex = 2;
			}
			this.SetSidebarEvents(true);
			Logger.LogDebug($"END SidebarResetAllControlClicked control='{lcControl}'"); 
		}

		/// <summary>
		/// Main handler for the combos, switches and the count field, and the target the reference
		/// combo handlers forward to. The control name picks a branch, the branch marks a period or
		/// data change, and the parent is then awaited for each marked kind. Anything raised while
		/// the parent view has SupressEvents set is ignored.
		/// </summary>
		private async void SidebarControlClicked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
		{
			// The counter is incremented even when the call returns early because of
			// SupressEvents.
			Logger.LogDebug($" --------------------- SidebarControlClicked START counter:{this.counter++}");
			if (this.rtParentViewControl.SupressEvents)
			{
				return;
			}
			// Senders whose name cannot be resolved are ignored: nothing is detached, changed or
			// reported.
			string lcControl = ToolbarHelper.GetControlNameFromObject(pmSender);
			if (!String.IsNullOrEmpty(lcControl))
			{
				// Detached for the whole branch so that control updates and awaited parent work
				// cannot start a nested run of this handler.
				this.SetSidebarEvents(false);
				bool lcPeriodOptionsChanged = false;
				bool lcDataOptionsChanged = false;
				switch (lcControl)
				{
					// Clears only the reference column and row and reports each one;
					// rtAnalysisOptions must already be set by an earlier branch here, because
					// this case does not load it.
					case "btnResetOptions":
						if (!String.IsNullOrEmpty(this.rtAnalysisOptions.MarkedColId))
						{
							this.rtAnalysisOptions.MarkedColId = "";
							this.cmbReferenceCol.SelectedIndex = 0;
							await this.rtParentViewControl.AnalysisSortColOrRowChanged(this.rtAnalysisOptions, true);
						}
						if (!String.IsNullOrEmpty(this.rtAnalysisOptions.MarkedRowId))
						{
							this.rtAnalysisOptions.MarkedRowId = "";
							this.cmbReferenceRow.SelectedIndex = 0;
							await this.rtParentViewControl.AnalysisSortColOrRowChanged(this.rtAnalysisOptions, false);
						}
						
						break;
					case "cmbAnalysis":
						// The period option is written to the live options object, and only when
						// the helper reports an actual change.
						this.rtAnalysisOptions = this.rtAllPowerResult.TempDataSource.AnalysisOptions;
						StarAnalysisOptions.EPLanravanPeriodOption pmAnalysisOption;
						lcPeriodOptionsChanged = GeneralHelper.ToolClickCumulationOptions(this.cmbAnalysis, lcControl, out pmAnalysisOption);
						if (lcPeriodOptionsChanged)
						{ 
							this.rtAnalysisOptions.PeriodOption = pmAnalysisOption;
							VisibilityMovingPeriodCount();
						}
						break;
					// Deviation may show a dialog before it returns, so the result is awaited; a
					// true result leaves the clone in rtAnalysisOptions for the parent.
					case "cmbDeviation":
						lcDataOptionsChanged = await this.ToolClickDataOptionsAsync(lcControl);
						break;
					// All these controls edit DataOptions through the clone in
					// ToolClickDataOptionsAsync; the parent receives the clone, while
					// TempDataSource keeps the old flags until the parent applies them.
					case "cmbSortRows":
					case "cmbSortCols":
					case "ctlSwitchABC":
					case "ctlSwitchStandardizeRows":
					case "ctlSwitchStandardizeCols":
					case "ctlSwitchCumulateColumns":
					case "ctlSwitchIndicateCols":
					case "ctlSwitchRolling":
					case "ctlSwitchReverve":
						lcDataOptionsChanged = await this.ToolClickDataOptionsAsync(lcControl);
						break;
					// The selection handler has already written MarkedColId, so only the parent
					// needs notifying here.
					case "cmbReferenceCol":
						this.rtAnalysisOptions = this.rtAllPowerResult.TempDataSource.AnalysisOptions;
						await this.rtParentViewControl.AnalysisSortColOrRowChanged(this.rtAnalysisOptions, true);
						break;
					case "cmbReferenceRow":
						this.rtAnalysisOptions = this.rtAllPowerResult.TempDataSource.AnalysisOptions;
						await this.rtParentViewControl.AnalysisSortColOrRowChanged(this.rtAnalysisOptions, false);
						break;
					// Clears the reference row only when one is set, and reports it with the
					// column flag false.
					case "SwitchControlResetRefenceRow":
						this.rtAnalysisOptions = this.rtAllPowerResult.TempDataSource.AnalysisOptions;
						if (!String.IsNullOrEmpty(this.rtAnalysisOptions.MarkedRowId))
						{
							this.rtAnalysisOptions.MarkedRowId = "";
							this.cmbReferenceRow.SelectedIndex = 0;
							await this.rtParentViewControl.AnalysisSortColOrRowChanged(this.rtAnalysisOptions, false);
						}
						break;
					// The count was already stored by NupdMovingPeriodCountOnValueChanged; this
					// branch only flags a period change so the parent recalculates.
					case "NupdMovingPeriodCount":
						this.rtAnalysisOptions = this.rtAllPowerResult.TempDataSource.AnalysisOptions;
						lcPeriodOptionsChanged = true;
						break;
				}
				// The reset button colour is recomputed from the live options after the branch has
				// run.
				bool lcColorizedBtnResetRevenue = this.CheckStateResetSlider();
				this.SetResetOptionsButtonForeground(lcColorizedBtnResetRevenue);
				// Period changes are awaited before data changes, so the parent applies them in
				// that order.
				if (lcPeriodOptionsChanged)
				{
					await this.rtParentViewControl.AnalysisPeriodOptionsChanged(this.rtAnalysisOptions, true);
				}

				if (lcDataOptionsChanged)
				{
					await this.rtParentViewControl.AnalysisDataOptionsChanged(this.rtAnalysisOptions, true);
				}

				// Handlers are attached again only after both parent calls have completed, so
				// input made during that work is not handled.
				this.SetSidebarEvents(true);
				this.rtCtlAccordion.SelectedIndex = 2;
				this.SetSidebarEvents(true);
			}
			Logger.LogDebug(" --------------------- SidebarControlClicked END ");

		}

		/// <summary>
		/// Always removes every handler first and adds them back only when pmSet is true. Because
		/// -= removes one subscription, calling this with true several times still leaves exactly
		/// one subscription per event. Callers pair false and true around programmatic control
		/// changes.
		/// </summary>
		private void SetSidebarEvents(bool pmSet)
		{
				this.cmbAnalysis.SelectionChanged -= this.SidebarControlClicked;
				this.cmbDeviation.SelectionChanged -= this.SidebarControlClicked;
				this.cmbSortRows.SelectionChanged -= this.SidebarControlClicked;
				this.ctlSwitchStandardizeRows.Toggled -= this.SidebarControlClicked;
				this.ctlSwitchABC.Toggled -= this.SidebarControlClicked;
				this.cmbSortCols.SelectionChanged -= this.SidebarControlClicked;
				this.ctlSwitchStandardizeCols.Toggled -= this.SidebarControlClicked;
				this.ctlSwitchIndicateCols.Toggled -= this.SidebarControlClicked;
				this.ctlSwitchCumulateColumns.Toggled -= this.SidebarControlClicked;
				this.ctlSwitchRolling.Toggled -= this.SidebarControlClicked;
				this.cmbReferenceCol.SelectionChanged -= this.cmbReferenceCol_SelectionChanged;
				this.cmbReferenceRow.SelectionChanged -= this.cmbReferenceRow_SelectionChanged;
				this.btnResetOptions.Click -= this.SidebarResetAllControlClicked;
				NupdMovingPeriodCount.ValueChanged -= this.NupdMovingPeriodCountOnValueChanged;
			if (pmSet)
			{
				this.cmbAnalysis.SelectionChanged += this.SidebarControlClicked;
				this.cmbDeviation.SelectionChanged += this.SidebarControlClicked;
				this.cmbSortRows.SelectionChanged += this.SidebarControlClicked;
				this.ctlSwitchStandardizeRows.Toggled += this.SidebarControlClicked;
				this.ctlSwitchABC.Toggled += this.SidebarControlClicked;
				this.cmbSortCols.SelectionChanged += this.SidebarControlClicked;
				this.ctlSwitchStandardizeCols.Toggled += this.SidebarControlClicked;
				this.ctlSwitchIndicateCols.Toggled += this.SidebarControlClicked;
				this.ctlSwitchCumulateColumns.Toggled += this.SidebarControlClicked;
				this.ctlSwitchRolling.Toggled += this.SidebarControlClicked;
				this.cmbReferenceCol.SelectionChanged += this.cmbReferenceCol_SelectionChanged;
				this.cmbReferenceRow.SelectionChanged += this.cmbReferenceRow_SelectionChanged;
				this.btnResetOptions.Click += this.SidebarResetAllControlClicked;
				NupdMovingPeriodCount.ValueChanged += this.NupdMovingPeriodCountOnValueChanged;
			}
		}

		/// <summary>
		/// Works on a fresh clone of the live options and edits it according to the control name.
		/// Returns true for every known control name, even when the clone ends up unchanged, and
		/// false for an unknown name, which makes the caller skip the data notification.
		/// </summary>
		private async Task<bool> ToolClickDataOptionsAsync(string pmControlName)
		{
			bool lcFits = true;
			// Cloning keeps TempDataSource unchanged until the parent applies the options it
			// receives; checks that must see current state read the live options instead.
			this.rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions.Clone();
			switch (pmControlName)
			{
				case "cmbDeviation":
					// SelectedIndex -1 means no selection and leaves all deviation flags as they
					// are. Otherwise all three flags are removed first so that at most one
					// deviation choice remains.
					if (this.cmbDeviation.SelectedIndex >= 0)
					{
						bool absDeviationRemoved = this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.AbsoluteDeviation);
						bool relDeviationRemoved = this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.PercentualDeviation);
						this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.SortbyOtherCompare);
						// The chosen item is matched against localized texts, so the combo must
						// have been filled with the same localization that GetLocalized returns
						// now.
						string lcListBoxItem = (string)this.cmbDeviation.SelectedItem;
						if (lcListBoxItem != null && !lcListBoxItem.Equals("None".GetLocalized()))
						{
						    if (lcListBoxItem.Equals("DeviationAbsolute".GetLocalized()))
						    {
						        this.rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.AbsoluteDeviation);
						    }
						    else if (lcListBoxItem.Equals("DeviationPercent".GetLocalized()))
						    {
						        this.rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.PercentualDeviation);
						    }
						    else if (lcListBoxItem.Equals("FulFillment".GetLocalized()))
						    {
						        // The fulfillment option needs more than one comparison element,
						        // or the LineColumnCGroup or RangeGroupCompare flag in the live
						        // options. Example: one comparison element and neither flag leads
						        // to the warning branch.
						        if (this.rtAllPowerResult.TempDataSource.ComparisonElements?.Count > 1 || this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.LineColumnCGroup) || this.rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.RangeGroupCompare))
						        {
						            this.rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.SortbyOtherCompare);
						        }
						        else
						        {
						            // After the warning, any deviation flag removed above is put
						            // back on the clone, so the earlier absolute or percent
						            // deviation stays in effect.
						            await this._dialogService.ShowInfoDialogAsync("AchievementLevelWarning".GetLocalized(), "OK", "LANRAVAN.starlight+");
						            if (absDeviationRemoved)
						            {
						                this.rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.AbsoluteDeviation);
									}
						            if (relDeviationRemoved)
						            {
						                this.rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.PercentualDeviation);
									}
						        }
						    }
						}
					}
					break;
				case "cmbSortRows":
					// Same pattern as deviation: the five row-sort flags are removed, then at most
					// one is added for the localized item selected.
					if (this.cmbSortRows.SelectedIndex >= 0)
					{
						this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.SDescending);
						this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.SAscending);
						this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.SAlphabetically);
						this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.SReverse);
						this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.SortbyFirstCompare);
						string lcListBoxItem = (string)this.cmbSortRows.SelectedItem;
						if (lcListBoxItem != null && !lcListBoxItem.Equals("None".GetLocalized()))
						{
							if (lcListBoxItem.Equals("Descending".GetLocalized()))
							{
								this.rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.SDescending);
							}
							else if (lcListBoxItem.Equals("Ascending".GetLocalized()))
							{
								this.rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.SAscending);
							}
							else if (lcListBoxItem.Equals("Alphabetically".GetLocalized()))
							{
								this.rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.SAlphabetically);
							}
							else if (lcListBoxItem.Equals("Reverse".GetLocalized()))
							{
								this.rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.SReverse);
							}
							else if (lcListBoxItem.Equals("FirstComparison".GetLocalized()))
							{
								this.rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.SortbyFirstCompare);
							}
						}
					}

					break;
				case "cmbSortCols":
					// Column sorting has four flags and no first-comparison entry, so only those
					// four are removed and considered.
					if (this.cmbSortCols.SelectedIndex >= 0)
					{
						this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.HDescending);
						this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.HAscending);
						this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.HAlphabetically);
						this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.HReverse);
						string lcListBoxItem = (string)this.cmbSortCols.SelectedItem;
						if (lcListBoxItem != null && !lcListBoxItem.Equals("None".GetLocalized()))
						{
							if (lcListBoxItem.Equals("Descending".GetLocalized()))
							{
								this.rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.HDescending);
							}
							else if (lcListBoxItem.Equals("Ascending".GetLocalized()))
							{
								this.rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.HAscending);
							}
							else if (lcListBoxItem.Equals("Alphabetically".GetLocalized()))
							{
								this.rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.HAlphabetically);
							}
							else if (lcListBoxItem.Equals("Reverse".GetLocalized()))
							{
								this.rtAnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.HReverse);
							}
						}
					}

					break;
				// Simple switches toggle their own flag on the clone through AddRemoveDataOption.
				case "ctlSwitchStandardizeRows":
					this.AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.Standardization);
					break;
				case "ctlSwitchABC":
					this.AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.ABCAnalysis);
					break;
				// Column standardization and indicating are mutually exclusive. Example: with
				// VStandardization set, this branch removes it and toggles HStandardization on; if
				// HStandardization was already set, it is toggled off and neither flag remains.
				case "ctlSwitchStandardizeCols":
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.VStandardization);
					this.AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.HStandardization);
					break;
				// Mirror of the branch above: HStandardization is removed before VStandardization
				// is toggled.
				case "ctlSwitchIndicateCols":
					this.rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.HStandardization);
					this.AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.VStandardization);
					break;
				case "ctlSwitchCumulateColumns":
					this.AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.Cumulation);
					break;
				case "ctlSwitchRolling":
					this.AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.RollingCumulationPeriod);
					break;
				// This name toggles SIgnInputOutput.
				case "ctlSwitchReverve":
					this.AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.SIgnInputOutput);
					break;
				// An unknown control name returns false, so the caller sends no data notification.
				default:
					lcFits = false;
					break;
			}
			return lcFits;
		}

		/// <summary>
		/// True only for the RollingCumulationPeriod or Cumulation period option; the
		/// null-conditional chain makes it false when the result, data source or options are null.
		/// </summary>
		private bool IsRollingPeriodCumulation => this.rtAllPowerResult?.TempDataSource?.AnalysisOptions?.PeriodOption == StarAnalysisOptions.EPLanravanPeriodOption.RollingCumulationPeriod
                                                  || this.rtAllPowerResult?.TempDataSource?.AnalysisOptions?.PeriodOption == StarAnalysisOptions.EPLanravanPeriodOption.Cumulation;

		/// <summary>
		/// The count field and its label are shown or hidden together, driven by
		/// IsRollingPeriodCumulation.
		/// </summary>
		private void VisibilityMovingPeriodCount()
        {
			bool lcVisible = this.IsRollingPeriodCumulation;
			this.NupdMovingPeriodCount.Visibility = lcVisible ? Visibility.Visible : Visibility.Collapsed;
			this.lblMovingPeriodCount.Visibility = lcVisible ? Visibility.Visible : Visibility.Collapsed;
        }
		/// <summary>
		/// Standard dispose entry point; finalization is suppressed because Dispose(bool) has
		/// already released what it holds.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases the handle, detaches the combo and switch handlers, and disposes the switch
		/// controls. The rtDisposed guard makes repeated calls do nothing.
		/// </summary>
		private void Dispose(bool pmDisposing)
		{
			if (this.rtDisposed)
			{
				return;
			}

			if (pmDisposing)
			{
				this.rtHandle.Dispose();
				if (this.cmbAnalysis != null)
				{
					this.cmbAnalysis.SelectionChanged -= this.SidebarControlClicked;
				}
				if (this.cmbDeviation != null)
				{
					this.cmbDeviation.SelectionChanged -= this.SidebarControlClicked;
				}
				if (this.cmbSortRows != null)
				{
					this.cmbSortRows.SelectionChanged -= this.SidebarControlClicked;
				}
				if (this.cmbSortCols != null)
				{
					this.cmbSortCols.SelectionChanged -= this.SidebarControlClicked;
				}
				if (this.cmbReferenceCol != null)
				{
					this.cmbReferenceCol.SelectionChanged -= this.cmbReferenceCol_SelectionChanged;
				}
				if (this.cmbReferenceRow != null)
				{
					this.cmbReferenceRow.SelectionChanged -= this.cmbReferenceRow_SelectionChanged;
				}
				// Each switch has its Toggled handler removed before it is disposed, so the
				// disposed switch no longer holds a reference to this control.
				if (this.ctlSwitchStandardizeRows != null)
				{
					this.ctlSwitchStandardizeRows.Toggled -= this.SidebarControlClicked;
					this.ctlSwitchStandardizeRows?.Dispose();
				}
				if (this.ctlSwitchABC != null)
				{
					this.ctlSwitchABC.Toggled -= this.SidebarControlClicked;
					this.ctlSwitchABC?.Dispose();
				}
				if (this.ctlSwitchCumulateColumns != null)
				{
					this.ctlSwitchCumulateColumns.Toggled -= this.SidebarControlClicked;
					this.ctlSwitchCumulateColumns?.Dispose();
				}
				if (this.ctlSwitchRolling != null)
				{
					this.ctlSwitchRolling.Toggled -= this.SidebarControlClicked;
					this.ctlSwitchRolling?.Dispose();
				}
				if (this.ctlSwitchStandardizeCols != null)
				{
					this.ctlSwitchStandardizeCols.Toggled -= this.SidebarControlClicked;
					this.ctlSwitchStandardizeCols?.Dispose();
				}
				if (this.ctlSwitchIndicateCols != null)
				{
					this.ctlSwitchIndicateCols.Toggled -= this.SidebarControlClicked;
					this.ctlSwitchIndicateCols?.Dispose();
				}
			}

			// Set even when pmDisposing is false, so a later Dispose(true) returns without doing
			// anything.
			this.rtDisposed = true;
		}

		/// <summary>
		/// Nested scaling choices, from no scaling through automatic scaling to fixed powers of
		/// ten.
		/// </summary>
		public enum EAnalysisScalingOptions
		{
			/// <summary>
			/// Ohne Skalierung
			/// </summary>
			None,

			/// <summary>
			/// Skalieren
			/// </summary>
			Auto,

			/// <summary>
			/// 10^3
			/// </summary>
			Thousand,

			/// <summary>
			/// 10^6
			/// </summary>
			Million,

			/// <summary>
			/// 10^9
			/// </summary>
			Milliard
		}
    }
}
