/*
 * Code-behind for a WPF toolbar that shows the settings of the column or row selected in a
 * designer view and writes user edits back to that designer. FillColRowDefToolbar attaches the
 * designer and the parent tab menu, works out whether candle-stick waterfall columns are allowed,
 * fills the enum combo boxes and subscribes to the designer's CellSelectionChanged event. Each
 * selection change, as well as SetInfos through FillData, copies the chosen StarUltimateColRow
 * into the controls while isInInit is set, so the selection-changed handlers that check that flag
 * do not send those values back. Edits made in the controls reach the designer through its Set*
 * methods, usually together with IsCol, so the change applies to a column or to a row. Most
 * handlers dereference ultimateDesignerMain with the null-forgiving operator, so
 * FillColRowDefToolbar must run before the user can interact with the toolbar.
 */
namespace GalmeVo.WPF.CommonControls.UltimateDesigner.TabMenuItems;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonControls;
using Helpers;
using BelveRio;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using CalvoVia.MetaInfos;
using StaticHelpers;
using Unity;
using PresBaseObj = CalvoVia.Controls.PresBaseObj;

/// <summary>
/// Interaction logic for ColRowDefToolbarUltimate.xaml
/// </summary>
public partial class ColRowDefToolbarUltimate
{
	#region private fields

	/// <summary>
	/// Indicates, if we need a candle stick.
	/// </summary>
	private static bool AllowCandleStickType;

	/// <summary>
	/// Indicates if element should be changed.
	/// </summary>
	private bool elementSelectionViaCode;

	/// <summary>
	/// Indicates if we are in init.
	/// </summary>
	private bool isInInit;

	/// <summary>
	/// Indicates if we are in changed time
	/// </summary>
	private bool isInSelectedColRowChanged;

	/// <summary>
	/// Indicates, if actual table must be applied.
	/// </summary>
	private bool isCol;

	/// <summary>
	/// Needed to have connection to its parent.
	/// </summary>
	private UltimateDesignerTabMenu? parentUltimateDesignerTabMenu;

	/// <summary>
	/// Saves the actual colrow to show.
	/// </summary>
	private StarUltimateColRow? starUltimateColRowToShow;

	/// <summary>
	/// Ultimate designer.
	/// </summary>
	private IUltimateDesignerView? ultimateDesignerMain;

	/// <summary>
	/// WCF connector
	/// </summary>
	private IWcfConnector wcfConnector;

	/// <summary>
	/// Star helper.
	/// </summary>
	private IStarHelper starHelper;

	#endregion

	#region properties

	/// <summary>
	/// Gets or sets value, wether actual colrow is a col or not.
	/// </summary>
	public bool IsCol { get => isCol; set => isCol = value; }

	#endregion

	/// <summary>
	/// Initializes a new instance of the ColRowDefToolbarUltimate class.
	/// </summary>
	public ColRowDefToolbarUltimate()
	{
		this.InitializeComponent();

		// No designer is attached yet, so this call leaves only the empty action entry in the
		// combo; FillGeneral fills it again once ultimateDesignerMain is set.
		FillActionInfos(false);
		this.FillWaterFallInfos();

		// Needed for toggle scrolling with key down in combo box.
		this.cmbAction.KeyDown += KeyDownInControl;
		// The same handler is attached to all three combo boxes; it only forwards the key event to
		// StarNavigationUtilities.KeyDownInControl.
		this.cmbGraphGallery.KeyDown += KeyDownInControl;
		this.cmbWaterfall.KeyDown += KeyDownInControl;

		// Resolved from the static container here; its StarHelper is used later by FillGeneral to
		// load a subset dimension that is still missing.
		this.wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
		this.starHelper = this.wcfConnector.StarHelper;
	}

	#region public methods

	/// <summary>
	/// Sets the data set and the context.
	/// </summary>
	/// <param name="showColsIn">Indicates, if cols should be shown.</param>
	public void FillDataSetShowColOrRow(bool showColsIn)
	{
		// parentUltimateDesignerTabMenu is only assigned in FillColRowDefToolbar, so this method
		// throws a null reference until that has run. The parent is told about the switch before
		// isCol changes.
		if (showColsIn)
		{
			this.parentUltimateDesignerTabMenu!.OnColRowContextSwitchedInfoForMain(true);
			this.isCol = true;
			return;
		}

		this.parentUltimateDesignerTabMenu!.OnColRowContextSwitchedInfoForMain(false);
		this.isCol = false;
	}

	/// <summary>
	/// Fills the action info depending on cube.
	/// </summary>
	/// <param name="doSelectItemIn">Indicates, if item should be selected.</param>
	public void FillActionInfos(bool doSelectItemIn)
	{
		// The flag stays set while the combo is cleared and refilled, so
		// CmbAction_SelectionChanged ignores these transient selections and does not send them to
		// the designer.
		this.isInInit = true;
		if (this.cmbAction != null)
		{
			if (this.cmbAction.Items != null)
			{
				this.cmbAction.Items.Clear();
			}

			// Add empty action list.
			AdHocDesignerUtils.AddComboBoxItemActionList(this.cmbAction, null);

			// With no designer attached, only the empty entry added above is present, so index 0
			// always stands for "no action".
			if (this.ultimateDesignerMain != null)
			{
				var presTableDef = this.ultimateDesignerMain.GetPresTableDef();
				if (presTableDef != null)
				{
					if (presTableDef.ActionsList != null)
					{
						if (presTableDef.ActionsList.Items != null)
						{
							foreach (var action in presTableDef.ActionsList.Items)
							{
								AdHocDesignerUtils.AddComboBoxItemActionList(this.cmbAction, action);
							}
						}
					}
				}
			}

			// BtnEditActions_Click passes true after the actions dialog closes, so the current
			// col/row's action is selected again in the rebuilt list.
			if ((doSelectItemIn) && (this.starUltimateColRowToShow != null))
			{
				// First look for action.
				if (string.IsNullOrEmpty(this.starUltimateColRowToShow.ActionListName))
				{
					this.cmbAction.SelectedValue = null;
					this.cmbAction.SelectedIndex = 0;
				}
				else
				{
					AdHocDesignerUtils.SelectActItemInComboBox(this.cmbAction, this.starUltimateColRowToShow, false);
					// An index of -1 after the lookup means the action list named on the col/row
					// no longer exists in the table definition. The user is told, and the name is
					// cleared on the col/row.
					if (this.cmbAction.SelectedIndex == -1)
					{
						var msg = string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ActionListNotExist"), this.starUltimateColRowToShow.ActionListName);
						// The dialog task is not awaited, so the line below clears ActionListName
						// immediately, without waiting for the user to close the message.
						this.ultimateDesignerMain!.DialogService.ShowDialogWithResultAsync(new DialogPar { Content = msg, DialogType = DialogType.OK, Height = 200, Width = 500, CanMaximize = false, CanResize = false, DialogIcon = DialogIcon.Information }).ConfigureAwait(true);

						// Empty Action in this dim, because it does not exist.
						this.starUltimateColRowToShow.ActionListName = string.Empty;
					}
				}
			}
		}

		this.isInInit = false;
	}

	/// <summary>
	/// Fills the Colrow default toolbar.
	/// </summary>
	/// <param name="ultimateDesignerIn">Ultimate designer.</param>
	/// <param name="isColIn">Indicates, wether actual colrow is a col or not.</param>
	/// <param name="ultimateDesignerTabMenu">Ultimate designer tab menu.</param>
	internal void FillColRowDefToolbar(IUltimateDesignerView? ultimateDesignerIn, bool isColIn, UltimateDesignerTabMenu ultimateDesignerTabMenu)
	{
		// The designer must be stored before FillGeneral runs, because FillGeneral reads its
		// object type and graph definition. ultimateDesignerIn is dereferenced right away, so a
		// null value throws despite the nullable parameter type.
		this.ultimateDesignerMain = ultimateDesignerIn;
		this.IsCol = isColIn;

		this.FillGeneral(ultimateDesignerIn!.DataSource);

		// From here on, FillDataSetShowColOrRow can notify the parent tab menu.
		this.parentUltimateDesignerTabMenu = ultimateDesignerTabMenu;

		this.FillcbStarCaptionType();
		this.FillcbStarCaptionType2();

		// The cell format, scale type and period combos are filled from enums; their handlers cast
		// each item's DataContext back to the same enum types.
		this.FillcbCellFormat();
		this.FillcbScaleType();
		this.FillPeriodSettings();
		// Removing the handler before adding it keeps one subscription when the toolbar is filled
		// again with the same designer, so a single selection change is not handled twice.
		this.ultimateDesignerMain.CellSelectionChanged -= UltimateDesignerMainCellSelectionChanged;
		this.ultimateDesignerMain.CellSelectionChanged += UltimateDesignerMainCellSelectionChanged;
	}

	/// <summary>
	/// Event handler for changed cell selection in the designer.
	/// </summary>
	/// <param name="sender">Ultimate designer.</param>
	/// <param name="args">Event args.</param>
	private void UltimateDesignerMainCellSelectionChanged(object? sender, EventArgs args)
	{
		// Other kinds of event args are ignored, and the toolbar keeps its current state.
		if (args is UltimateEventArgs ultimateEventArgs)
		{
			// A selected grid item that is not a StarUltimateColRow becomes null here, which leads
			// to the reset branch further down.
			var colRow = ultimateEventArgs.SelectedGridItem as StarUltimateColRow;
			this.isCol = ultimateEventArgs.IsCol;

			// Block Events
			this.isInInit = true;

			// Fill colRow.
			this.starUltimateColRowToShow = colRow;

			if (this.starUltimateColRowToShow != null)
			{
				// For cube navigators and graphs, CopyFormatToChilds becomes true only when the
				// col/row has a non-empty subset spec and one of its two caption type names
				// contains "FromKey" or "FromAlias". For example, an Empty subset spec always
				// gives false, whatever the caption types are.
				if (this.ultimateDesignerMain!.ObjType.IsAnyOf(PresBaseObj.EObjectType.CubeNavigator, PresBaseObj.EObjectType.Graph))
				{
					this.starUltimateColRowToShow.CopyFormatToChilds = this.starUltimateColRowToShow.StarSubsetType != EStarSubsetElementSpec.Empty &&
					                                                   (this.starUltimateColRowToShow.StarCaptionType1.ToString().Contains("FromKey") ||
					                                                    this.starUltimateColRowToShow.StarCaptionType2.ToString().Contains("FromKey") ||
					                                                    this.starUltimateColRowToShow.StarCaptionType1.ToString().Contains("FromAlias") ||
					                                                    this.starUltimateColRowToShow.StarCaptionType2.ToString().Contains("FromAlias"));
				}

				try
				{
					this.isInSelectedColRowChanged = true;

					// Re-enables the whole toolbar, which FillData disables when it is given no
					// col/row.
					_ = this.IsEnabled = true;

					// Traffic lights.
					if (this.starUltimateColRowToShow.ColRowType == ColRowDefinition.EColRowType.Element || this.starUltimateColRowToShow.ColRowType == ColRowDefinition.EColRowType.SubElement)
					{
						// Except for cube needed.
						if (this.ultimateDesignerMain.ObjType != PresBaseObj.EObjectType.CubeNavigator)
						{
							// Tables with a text cube cannot edit traffic lights. For cube
							// navigators the button is not touched here; SetVisibilityColRowType
							// settles its state a few lines below.
							this.btnEditAmpel.IsEnabled = !this.ultimateDesignerMain.TableHasTextCube;
						}
					}
					else
					{
						this.btnEditAmpel.IsEnabled = false;
					}

					// Must run after isCol is updated from the event args, because the graph
					// gallery is hidden for every column.
					this.SetcmbGraphGallery();

					// Shows or hides the Period, NumberFormat and Others groups and enables
					// controls according to the col/row type. For Footer and other types it
					// returns early after disabling the action controls.
					this.SetVisibilityColRowType(this.starUltimateColRowToShow.ColRowType);

					this.cbUseAlternateTrafficLight.IsChecked = this.starUltimateColRowToShow.UseAlternateTrafficLight;
					this.cbDisableColTrafficLight.IsChecked = this.starUltimateColRowToShow.DisableColTrafficLight;

					// The tooltip repeats the caption so long captions can still be read in full;
					// a null caption clears the box but keeps the previous tooltip.
					if (this.starUltimateColRowToShow.NativeCaption != null)
					{
						this.tbCaption.Text = this.starUltimateColRowToShow.NativeCaption;
						ToolTipService.SetToolTip(this.tbCaption, this.starUltimateColRowToShow.NativeCaption);
					}
					else
					{
						this.tbCaption.Text = string.Empty;
					}

					if (this.starUltimateColRowToShow.Key != null)
					{
						this.tbKey.Content = this.starUltimateColRowToShow.Key;
					}
					else
					{
						this.tbKey.Content = string.Empty;
					}

					if (this.starUltimateColRowToShow.FixedKey != null)
					{
						this.tbFixedKey.Text = this.starUltimateColRowToShow.FixedKey;
					}
					else
					{
						this.tbFixedKey.Text = string.Empty;
					}

					if (this.starUltimateColRowToShow.GroupId != null)
					{
						this.tbGroupId.Text = this.starUltimateColRowToShow.GroupId;
					}
					else
					{
						this.tbGroupId.Text = string.Empty;
					}

					this.cbHidden.IsChecked = this.starUltimateColRowToShow.Hidden;
					this.cbReadOnly.IsChecked = this.starUltimateColRowToShow.ReadOnly;
					// The waterfall selection just below uses the WaterFallColumn enum value as an
					// item index. This relies on FillWaterFallInfos adding the items in enum
					// order.
					this.nbWidth.Value = this.starUltimateColRowToShow.Width;

					// Waterfall
					this.cmbWaterfall.SelectedIndex = (int)this.starUltimateColRowToShow.WaterFallColumn;

					// Disable tgElement for col headergroup.
					if (this.starUltimateColRowToShow.ColRowType == ColRowDefinition.EColRowType.CollapsibleGroup)
					{
						// Collapsible group headers cannot use the element toggle. Every other
						// type enables it again, because the last selection may have disabled it.
						this.tgElement.IsEnabled = false;
					}
					else
					{
						this.tgElement.IsEnabled = true;
					}

					// Action
					if (string.IsNullOrEmpty(this.starUltimateColRowToShow.ActionListName))
					{
						this.cmbAction.SelectedValue = null;
						this.cmbAction.SelectedIndex = 0;
					}
					else
					{
						// Test, if Action exist
						var exist = false;
						// Checks the table definition's action lists before selecting, so a name
						// that is not defined can be reported instead of leaving the combo without
						// a selection.
						if (this.ultimateDesignerMain != null)
						{
							var presTableDef = this.ultimateDesignerMain.GetPresTableDef();
							if (presTableDef != null)
							{
								if (presTableDef.ActionsList != null)
								{
									if (presTableDef.ActionsList.Items != null)
									{
										foreach (var action in presTableDef.ActionsList.Items)
										{
											// The names are compared in upper case, so the check
											// ignores case: "Drill" matches "DRILL".
											if (action.Name.ToUpper() == this.starUltimateColRowToShow.ActionListName.ToUpper())
											{
												exist = true;
												break;
											}
										}
									}
								}
							}
						}

						if (exist)
						{
							// First look for action.
							AdHocDesignerUtils.SelectActItemInComboBox(this.cmbAction, this.starUltimateColRowToShow, false);
						}
						else
						{
							var msg = string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ActionListNotExist"), this.starUltimateColRowToShow.ActionListName);

							// Clears the col/row's action and falls back to the empty entry before
							// the message is shown. The dialog task below is not awaited.
							this.starUltimateColRowToShow.ActionListName = string.Empty;
							this.cmbAction.SelectedValue = null;
							this.cmbAction.SelectedIndex = 0;

							this.ultimateDesignerMain!.DialogService.ShowDialogWithResultAsync(new DialogPar { Content = msg, DialogType = DialogType.OK, Height = 200, Width = 500, CanMaximize = false, CanResize = false }).ConfigureAwait(true);
						}
					}

					// GraphGallery
					AdHocDesignerUtils.SelectActItemInComboBox(this.cmbGraphGallery, this.starUltimateColRowToShow, false);

					// isInSelectedColRowChanged is reset only on this success path; if an
					// exception is caught, it stays true.
					this.isInSelectedColRowChanged = false;
				}
				catch (Exception ex)
				{
					// Any failure while filling the controls is logged with the localized "Error0"
					// text and does not reach the event source; isInInit is still cleared below.
					Logger.Log(string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Error0"), ex.Message));
				}
			}
			else
			{
				try
				{
					// Passing true disables the traffic light, graph gallery and read-only
					// controls whatever the type is; Element only keeps the format groups visible.
					this.SetVisibilityColRowType(ColRowDefinition.EColRowType.Element, true);

					this.cbUseAlternateTrafficLight.IsChecked = false;
					this.cbDisableColTrafficLight.IsChecked = false;

					this.tbCaption.Text = string.Empty;
					this.tbKey.Content = string.Empty;
					this.tbFixedKey.Text = string.Empty;
					this.tbGroupId.Text = string.Empty;
					this.cbHidden.IsChecked = false;
					this.cbReadOnly.IsChecked = false;

					// A null col/row clears the selection in both combos through the shared
					// helper.
					AdHocDesignerUtils.SelectActItemInComboBox(this.cmbAction, null, false);
					AdHocDesignerUtils.SelectActItemInComboBox(this.cmbGraphGallery, null, false);

					this.tgElement.IsEnabled = false;
				}
				catch (Exception ex)
				{
					Logger.Log(string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Error0"), ex.Message));
				}
			}

			// Clearing the flag here covers both branches, so the user's edits reach the designer
			// again.
			this.isInInit = false;
		}
	}

	/// <summary>
	/// Sets the visibility in several cases.
	/// </summary>
	/// <param name="colRowTypeIn">Column Type.</param>
	/// <param name="isEmptyIn">Indicates, if item is currently empty.</param>
	private void SetVisibilityColRowType(ColRowDefinition.EColRowType colRowTypeIn, bool isEmptyIn = false)
	{
		// For collapsible groups, there is no need for:
		// - Period
		// - NumberFormat
		// - Others
		if (colRowTypeIn == ColRowDefinition.EColRowType.CollapsibleGroup)
		{
			// Collapsible groups have no period, number format or other settings, so those grids
			// are collapsed along with their labels and separator rectangles.
			this.GridOthers.Visibility = this.GridNumberFormat.Visibility = this.GridPeriod.Visibility = Visibility.Collapsed;
			this.LbPeriod.Visibility = this.RectPeriod.Visibility = Visibility.Collapsed;
			this.LbNumberFormat.Visibility = this.RectNumberFormat.Visibility = Visibility.Collapsed;
			this.LbOthers.Visibility = this.RectOthers.Visibility = Visibility.Collapsed;
		}
		else
		{
			this.GridOthers.Visibility = this.GridNumberFormat.Visibility = this.GridPeriod.Visibility = Visibility.Visible;
			this.LbPeriod.Visibility = this.RectPeriod.Visibility = Visibility.Visible;
			this.LbNumberFormat.Visibility = this.RectNumberFormat.Visibility = Visibility.Visible;
			this.LbOthers.Visibility = this.RectOthers.Visibility = Visibility.Visible;
		}

		// With no col/row selected, only the per-item controls are disabled. The action and
		// waterfall controls keep their previous state, because the rest of the method is skipped.
		if (isEmptyIn)
		{
			this.btnEditAmpel.IsEnabled = false;
			this.cbUseAlternateTrafficLight.IsEnabled = false;
			this.cbDisableColTrafficLight.IsEnabled = false;
			this.cmbGraphGallery.IsEnabled = false;
			this.cbReadOnly.IsEnabled = false;
		}
		else
		{
			// Element, SubElement and Formula continue to the object-type checks below. Footer and
			// every other type disable the traffic light, graph, read-only and action controls and
			// return early.
			switch (colRowTypeIn)
			{
				case ColRowDefinition.EColRowType.Element:
				case ColRowDefinition.EColRowType.SubElement:
				case ColRowDefinition.EColRowType.Formula:
					// Cube navigators skip the traffic light controls, so they keep whatever state
					// they had before.
					if (this.ultimateDesignerMain!.ObjType != PresBaseObj.EObjectType.CubeNavigator)
					{
						this.btnEditAmpel.IsEnabled = !this.ultimateDesignerMain.TableHasTextCube;
						this.cbUseAlternateTrafficLight.IsEnabled = true;
						this.cbDisableColTrafficLight.IsEnabled = true;
					}

					this.cbReadOnly.IsEnabled = true;
					break;

				case ColRowDefinition.EColRowType.Footer:
					this.btnEditAmpel.IsEnabled = false;
					this.cbUseAlternateTrafficLight.IsEnabled = false;
					this.cbDisableColTrafficLight.IsEnabled = false;
					this.cmbGraphGallery.IsEnabled = false;
					this.cbReadOnly.IsEnabled = false;
					this.lActions.IsEnabled = false;
					this.cmbAction.IsEnabled = false;
					return;

				default:
					this.btnEditAmpel.IsEnabled = false;
					this.cbUseAlternateTrafficLight.IsEnabled = false;
					this.cbDisableColTrafficLight.IsEnabled = false;
					this.cmbGraphGallery.IsEnabled = false;
					this.cbReadOnly.IsEnabled = false;
					this.lActions.IsEnabled = false;
					this.cmbAction.IsEnabled = false;
					return;
			}

			// Actions and the traffic light label can only be edited in Descriptive and OlapTable
			// objects. clTrafficLights is collapsed when the col/row allows traffic lights and
			// shown when it does not.
			if (this.ultimateDesignerMain!.ObjType.IsAnyOf(PresBaseObj.EObjectType.Descriptive, PresBaseObj.EObjectType.OlapTable))
			{
				this.lActions.IsEnabled = true;
				this.cmbAction.IsEnabled = true;
				this.bEditActions.IsEnabled = true;
				this.lcAmpel.IsEnabled = true;
				this.clTrafficLights.Visibility = this.starUltimateColRowToShow!.AllowTrafficLight ? Visibility.Collapsed : Visibility.Visible;
			}
			else
			{
				this.clTrafficLights.Visibility = Visibility.Collapsed;
				this.lActions.IsEnabled = false;
				this.cmbAction.IsEnabled = false;
				this.bEditActions.IsEnabled = false;
				this.lcAmpel.IsEnabled = false;
			}

			// Only cube navigators re-evaluate the graph gallery here; every other object type
			// hides the waterfall label and combo.
			if (this.ultimateDesignerMain.ObjType == PresBaseObj.EObjectType.CubeNavigator)
			{
				this.SetcmbGraphGallery();
			}
			else
			{
				this.lWaterfall.Visibility = this.cmbWaterfall.Visibility = Visibility.Collapsed;
			}

			// Only if candle possible.
			this.lWaterfall.IsEnabled = this.IsCol && AllowCandleStickType && this.ultimateDesignerMain.ObjType == PresBaseObj.EObjectType.CubeNavigator;
			// The waterfall controls are enabled only when all three conditions hold: the col/row
			// is a column, FillGeneral allowed candle sticks, and the object is a cube navigator.
			// A row in a cube navigator therefore stays disabled even when candle sticks are
			// allowed.
			this.cmbWaterfall.IsEnabled = this.IsCol && AllowCandleStickType && this.ultimateDesignerMain.ObjType == PresBaseObj.EObjectType.CubeNavigator;
		}
	}

	/// <summary>
	/// Set the infos into ColRowDefToolbar.
	/// </summary>
	/// <param name="starQueryIn">Star Query.</param>
	/// <param name="isColsIn">Is Column.</param>
	internal void SetInfos(StarUltimateColRow? starQueryIn, bool isColsIn)
	{
		// Stores the col/row before FillData, because FillData reads every value from this field.
		this.starUltimateColRowToShow = starQueryIn;

		this.FillData();

		// Both flags are cleared after FillData, so the controls edited from now on send their
		// changes to the designer.
		this.isInInit = false;
		this.isInSelectedColRowChanged = false;

		this.isCol = isColsIn;
		// Columns hide the two row traffic light checkboxes and show the width box, except for
		// collapsible groups. Rows show the checkboxes and never the width.
		if (isColsIn)
		{
			this.cbUseAlternateTrafficLight.Visibility = Visibility.Collapsed;
			this.cbDisableColTrafficLight.Visibility = Visibility.Collapsed;

			// With a null col/row, the null-conditional gives null, which is not CollapsibleGroup,
			// so the width controls become visible.
			if (this.starUltimateColRowToShow?.ColRowType != ColRowDefinition.EColRowType.CollapsibleGroup)
			{
				this.lbWidth.Visibility = this.nbWidth.Visibility = Visibility.Visible;
			}
			else
			{
				this.lbWidth.Visibility = this.nbWidth.Visibility = Visibility.Collapsed;
			}
		}
		else
		{
			this.cbUseAlternateTrafficLight.Visibility = Visibility.Visible;
			this.cbDisableColTrafficLight.Visibility = Visibility.Visible;
			this.lbWidth.Visibility = this.nbWidth.Visibility = Visibility.Collapsed;
		}
	}

	#endregion

	#region private methods

	/// <summary>
	/// Fill data into toolbar.
	/// </summary>
	private void FillData()
	{
		if (this.starUltimateColRowToShow != null)
		{
			try
			{
				// Enable Everything.
				_ = this.IsEnabled = true;

				// The caption type is also selected through GeneralHelper below; this direct
				// assignment only matches if an item is the enum value itself.
				this.cmbStarCaptionType.SelectedItem = this.starUltimateColRowToShow.StarCaptionType1;

				// tbToolTip
				if (this.starUltimateColRowToShow.ToolTip != null)
				{
					this.tbToolTip.Text = this.starUltimateColRowToShow.ToolTip;
				}
				else
				{
					this.tbToolTip.Text = string.Empty;
				}

				this.tbToolTip.IsEnabled = true;

				GeneralHelper.SelectItemInComboBox<StarUltimateColRow.EStarCaptionType>(this.cmbStarCaptionType, this.starUltimateColRowToShow.StarCaptionType1);
				GeneralHelper.SelectItemInComboBox<StarUltimateColRow.EStarCaptionType>(this.cmbStarCaptionType2, this.starUltimateColRowToShow.StarCaptionType2);

				if (this.starUltimateColRowToShow.NativeCaption != null)
				{
					// For Formula or Footer col/rows whose first caption type is Native, a blank
					// caption is shown as two spaces instead of an empty box. For example,
					// NativeCaption "   " displays as "  ", and any other type displays "   "
					// unchanged.
					if ((this.starUltimateColRowToShow.ColRowType == ColRowDefinition.EColRowType.Formula || this.starUltimateColRowToShow.ColRowType == ColRowDefinition.EColRowType.Footer) && (this.starUltimateColRowToShow.StarCaptionType1 == StarUltimateColRow.EStarCaptionType.Native))
					{
						if (this.starUltimateColRowToShow.NativeCaption.Trim().Length == 0)
						{
							this.tbCaption.Text = @"  ";
						}
						else
						{
							this.tbCaption.Text = this.starUltimateColRowToShow.NativeCaption;
						}
					}
					else
					{
						this.tbCaption.Text = this.starUltimateColRowToShow.NativeCaption;
					}
				}
				else
				{
					// The same two-space display is used when the caption is null, so Native
					// formula and footer rows never show a fully empty caption box.
					if ((this.starUltimateColRowToShow.ColRowType == ColRowDefinition.EColRowType.Formula || this.starUltimateColRowToShow.ColRowType == ColRowDefinition.EColRowType.Footer) && (this.starUltimateColRowToShow.StarCaptionType1 == StarUltimateColRow.EStarCaptionType.Native))
					{
						this.tbCaption.Text = @"  ";
					}
					else
					{
						this.tbCaption.Text = string.Empty;
					}
				}

				if (this.starUltimateColRowToShow.NativeCaption2 != null)
				{
					this.tbCaption2.Text = this.starUltimateColRowToShow.NativeCaption2;
				}
				else
				{
					this.tbCaption2.Text = string.Empty;
				}

				// The decimals, cell format, scale type, period option and offsets come straight
				// from the col/row; the combos are matched by the helper against the enum value.
				this.nupdNrDecimals.Value = this.starUltimateColRowToShow.NrDecimals;
				AdHocDesignerUtils.SelectActItemInComboBox(this.cmbCellFormat, this.starUltimateColRowToShow, false);
				AdHocDesignerUtils.SelectActItemInComboBox(this.cmbScaleType, this.starUltimateColRowToShow, false);

				GeneralHelper.SelectItemInComboBox<StarAnalysisOptions.EPLanravanPeriodOption>(this.cmbPeriodSettings, this.starUltimateColRowToShow.PeriodOption);

				// Offsets.
				this.nupdYearOffset.Value = this.starUltimateColRowToShow.YearOffset;
				this.nupdPerOffset.Value = this.starUltimateColRowToShow.PeriodOffset;
			}
			catch (Exception ex)
			{
				Logger.Log(string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Error0"), ex.Message));
			}
		}
		else
		{
			try
			{
				// Disable Everything.
				this.IsEnabled = false;

				// With no col/row, the whole toolbar is disabled and the values are reset to
				// neutral defaults: empty texts, the first caption type, -1 decimals and zero
				// offsets.
				this.tbCaption.Text = string.Empty;

				this.cmbStarCaptionType.SelectedIndex = 0;
				this.cmbStarCaptionType2.SelectedIndex = 0;

				this.tbToolTip.Text = string.Empty;
				this.tbToolTip.IsEnabled = false;

				// -1 is the value shown for decimals when no col/row is selected.
				this.nupdNrDecimals.Value = -1;
				AdHocDesignerUtils.SelectActItemInComboBox(this.cmbCellFormat, null, false);
				AdHocDesignerUtils.SelectActItemInComboBox(this.cmbScaleType, null, false);

				// Offsets.
				this.nupdYearOffset.Value = 0;
				this.nupdPerOffset.Value = 0;
			}
			catch (Exception ex)
			{
				Logger.Log(string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Error0"), ex.Message));
			}
		}

		// Cleared after either branch.
		this.elementSelectionViaCode = false;
	}

	/// <summary>
	/// Fill cell format combobox.
	/// </summary>
	private void FillcbCellFormat()
	{
		GeneralHelper.FillComboWithEnum<ECellFormat>(this.cmbCellFormat);
	}

	/// <summary>
	/// Fill scale type combobox.
	/// </summary>
	private void FillcbScaleType()
	{
		GeneralHelper.FillComboWithEnum<StarAnalysisOptions.EScaleType>(this.cmbScaleType);
	}

	/// <summary>
	/// Fill StarCaptionType list.
	/// </summary>
	private void FillcbStarCaptionType()
	{
		GeneralHelper.FillComboWithEnum<StarUltimateColRow.EStarCaptionType>(this.cmbStarCaptionType);
	}

	/// <summary>
	/// Fill StarCaptionType2 list.
	/// </summary>
	private void FillcbStarCaptionType2()
	{
		GeneralHelper.FillComboWithEnum<StarUltimateColRow.EStarCaptionType>(this.cmbStarCaptionType2);
	}

	/// <summary>
	/// Fill uses period options.
	/// </summary>
	private void FillPeriodSettings()
	{
		GeneralHelper.FillComboWithEnum<StarAnalysisOptions.EPLanravanPeriodOption>(this.cmbPeriodSettings);
	}

	/// <summary>
	/// Fill wf column element list.
	/// </summary>
	internal void FillWaterFallInfos()
	{
		// Cleared first because the constructor already fills it and this internal method can be
		// called again, which would otherwise add the entries twice.
		this.cmbWaterfall.Items.Clear();
		GeneralHelper.FillComboWithEnum<EWaterFallColumn>(this.cmbWaterfall, "EWaterFallColumn");
	}

	/// <summary>
	/// Event handler for selection changed GraphGallery.
	/// </summary>
	/// <param name="sender">Combobox.</param>
	/// <param name="e">Event.</param>
	private void CmbGraphGallery_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		// Selections set by code during init are ignored. A DataContext that is not an EChartType,
		// such as when nothing is selected, is ignored too.
		if (!this.isInInit)
		{
			var selectedElement = AdHocDesignerUtils.GetSelectedDataContext(this.cmbGraphGallery);
			if (selectedElement is EChartType)
			{
				var newChartType = (EChartType)selectedElement;
				// The chart type applies to the current column or row, depending on IsCol.
				this.ultimateDesignerMain!.SetChartType(newChartType, this.IsCol);
			}
		}
	}

	/// <summary>
	/// Sets the period settings.
	/// </summary>
	/// <param name="sender">Combobox.</param>
	/// <param name="e">Event.</param>
	private void CmbPeriodSettings_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		if (!this.isInInit)
		{
			// A selection that is not a ComboBoxItem, including null while the combo is being
			// cleared, ends the handler without calling the designer.
			if (((ComboBox)sender).SelectedItem is not ComboBoxItem cbxi)
			{
				return;
			}

			this.ultimateDesignerMain!.SetPeriodSettings((StarAnalysisOptions.EPLanravanPeriodOption)cbxi.DataContext);
		}
	}

	/// <summary>
	/// Sets the number format.
	/// </summary>
	/// <param name="sender">Combobox.</param>
	/// <param name="e">Event.</param>
	private void CmbCellFormat_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		if (!this.isInInit)
		{
			if (((ComboBox)sender).SelectedItem is not ComboBoxItem cbxi)
			{
				return;
			}

			// The cast requires the item's DataContext to be an ECellFormat, which
			// FillcbCellFormat provides.
			this.ultimateDesignerMain!.SetCellFormat((ECellFormat)cbxi.DataContext);
		}
	}

	/// <summary>
	/// Sets the scale type.
	/// </summary>
	/// <param name="sender">Combobox.</param>
	/// <param name="e">Event.</param>
	private void CmbScaleType_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		if (!this.isInInit)
		{
			if (((ComboBox)sender).SelectedItem is not ComboBoxItem cbxi)
			{
				return;
			}

			this.ultimateDesignerMain!.SetScaleType((StarAnalysisOptions.EScaleType)cbxi.DataContext);
		}
	}

	/// <summary>
	/// Sets the caption type 1.
	/// </summary>
	/// <param name="sender">Combobox.</param>
	/// <param name="e">Event.</param>
	private void CmbStarCaptionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		if (!this.isInInit)
		{
			if (((ComboBox)sender).SelectedItem is not ComboBoxItem cbxi)
			{
				return;
			}

			// The caption text box and its languages button can only be edited when the caption
			// type is Native; any other type disables both.
			this.ultimateDesignerMain!.SetCaptionType1((StarUltimateColRow.EStarCaptionType)cbxi.DataContext);
			this.BtnLanguagesCaption1.IsEnabled = this.tbCaption.IsEnabled = (StarUltimateColRow.EStarCaptionType)cbxi.DataContext == StarUltimateColRow.EStarCaptionType.Native;
		}
	}

	/// <summary>
	/// Sets the caption type 2.
	/// </summary>
	/// <param name="sender">Combobox.</param>
	/// <param name="e">Event.</param>
	private void CmbStarCaptionType2_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		if (!this.isInInit)
		{
			if (((ComboBox)sender).SelectedItem is not ComboBoxItem cbxi)
			{
				return;
			}

			this.ultimateDesignerMain!.SetCaptionType2((StarUltimateColRow.EStarCaptionType)cbxi.DataContext);
			// Same rule for the second caption: only Native leaves tbCaption2 and its languages
			// button enabled.
			this.BtnLanguagesCaption2.IsEnabled = this.tbCaption2.IsEnabled = (StarUltimateColRow.EStarCaptionType)cbxi.DataContext == StarUltimateColRow.EStarCaptionType.Native;
		}
	}

	/// <summary>
	/// Sets the action list.
	/// </summary>
	/// <param name="sender">Combobox.</param>
	/// <param name="e">Event.</param>
	private void CmbAction_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		if (!this.isInInit)
		{
			// The empty entry added by FillActionInfos has no UltimateInitActionList context, so
			// choosing it clears the action name with an empty string.
			if (((ComboBox)sender).SelectedItem is ComboBoxItem cbxi)
			{
				if (cbxi.DataContext is UltimateInitActionList uAl)
				{
					this.ultimateDesignerMain!.SetActionName(uAl.Name);
				}
				else
				{
					this.ultimateDesignerMain!.SetActionName(string.Empty);
				}
			}
		}
	}

	/// <summary>
	/// Sets the hidden flag.
	/// </summary>
	/// <param name="sender">Checkbox.</param>
	/// <param name="e">Event.</param>
	private void CbHidden_OnClick(object sender, RoutedEventArgs e)
	{
		try
		{
			// The nullable IsChecked state is converted to a plain bool before it is sent to the
			// designer together with the col/row flag.
			var value = this.cbHidden.IsChecked.ConvertToBool();
			this.ultimateDesignerMain!.SetFormatHidden(value, this.IsCol);
		}
		catch (Exception ex)
		{
			Logger.Log(string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Error0"), ex.Message));
		}
	}

	/// <summary>
	/// Sets the Read only flag.
	/// </summary>
	/// <param name="sender">Checkbox.</param>
	/// <param name="e">Event.</param>
	private void CbReadOnly_OnClick(object sender, RoutedEventArgs e)
	{
		try
		{
			var value = this.cbReadOnly.IsChecked.ConvertToBool();

			this.ultimateDesignerMain!.SetFormatReadOnly(value, this.IsCol);
		}
		catch (Exception ex)
		{
			Logger.Log(string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Error0"), ex.Message));
		}
	}

	/// <summary>
	/// Sets the waterfall column of the actual colrow.
	/// </summary>
	/// <param name="sender">Combobox.</param>
	/// <param name="e">Event.</param>
	private void CbWaterfall_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		// Not guarded by isInInit. When the selection handler sets SelectedIndex from the col/row,
		// the same value is written back to it. The value goes directly onto the stored col/row
		// and not through the designer.
		var cbxi = (ComboBoxItem)this.cmbWaterfall.SelectedItem;

		if (this.starUltimateColRowToShow != null)
		{
			this.starUltimateColRowToShow!.WaterFallColumn = (EWaterFallColumn)cbxi.DataContext;
		}
	}

	/// <summary>
	/// Called, when use alternate traffic lights is checked.
	/// </summary>
	/// <param name="sender">Checkbox.</param>
	/// <param name="e">EventArgs.</param>
	private void cbUseAlternateTrafficLight_Checked(object sender, RoutedEventArgs e)
	{
		// No isInInit check is made here, so setting IsChecked from code in the selection handler
		// also calls the designer when the state actually changes.
		this.ultimateDesignerMain!.SetUseAlternateTrafficLight(true);
	}

	/// <summary>
	/// Called, when use alternate traffic lights is unchecked.
	/// </summary>
	/// <param name="sender">Checkbox.</param>
	/// <param name="e">EventArgs.</param>
	private void cbUseAlternateTrafficLight_Unchecked(object sender, RoutedEventArgs e)
	{
		this.ultimateDesignerMain!.SetUseAlternateTrafficLight(false);
	}

	/// <summary>
	/// Called, when Disable col traffic lights is checked.
	/// </summary>
	/// <param name="sender">Checkbox.</param>
	/// <param name="e">EventArgs.</param>
	private void cbDisableColTrafficLight_Checked(object sender, RoutedEventArgs e)
	{
		// Same pattern as the alternate traffic light handlers; the designer receives true on
		// check and false on uncheck.
		this.ultimateDesignerMain!.SetDisableColTrafficLight(true);
	}

	/// <summary>
	/// Called, when Disable col traffic lights is unchecked.
	/// </summary>
	/// <param name="sender">Checkbox.</param>
	/// <param name="e">EventArgs.</param>
	private void cbDisableColTrafficLight_Unchecked(object sender, RoutedEventArgs e)
	{
		this.ultimateDesignerMain!.SetDisableColTrafficLight(false);
	}

	/// <summary>
	/// Loaded handler of the toolbar.
	/// Registers the key down handlers of the combo boxes.
	/// </summary>
	/// <param name="sender">Source.</param>
	/// <param name="e">Event args.</param>
	private void ColRowDefToolbarUltimate_OnLoaded(object sender, RoutedEventArgs e)
	{
		// Needed for toggle scrolling with key down in combo box.
		this.cmbAction.KeyDown += KeyDownInControl;
		this.cmbGraphGallery.KeyDown += KeyDownInControl;
		this.cmbWaterfall.KeyDown += KeyDownInControl;
	}

	/// <summary>
	/// Fills the GraphGallery ComboBox with ChartTypes.
	/// </summary>
	private void FillcbGraphGalleryType()
	{
		// The combo is rebuilt on every call, so calls from FillGeneral do not add chart types
		// twice.
		if (this.cmbGraphGallery != null)
		{
			if (this.cmbGraphGallery.Items != null)
			{
				this.cmbGraphGallery.Items.Clear();
			}

			// Fill
			foreach (var chartType in new ChartTypes())
			{
				// Every chart type except Combination is added. Combination is added only when the
				// designer object is a graph with a definition whose chart type is not ComboGrid.
				if (chartType.GalleryType != EChartType.Combination)
				{
					GeneralHelper.AddOneElement<EChartType>(this.cmbGraphGallery, chartType.GalleryType);
				}
				else if ((this.ultimateDesignerMain != null) && (this.ultimateDesignerMain.DesignerStarObj != null))
				{
					// Only add if we know, that is it not combination.
					if (this.ultimateDesignerMain.DesignerStarObj.LanravanObj is IGraphObj dGraphObj)
					{
						if ((dGraphObj.GraphDef != null) && (dGraphObj.GraphDef.ChartType != EChartType.ComboGrid))
						{
							GeneralHelper.AddOneElement<EChartType>(this.cmbGraphGallery, chartType.GalleryType);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Fill the general informations.
	/// </summary>
	/// <param name="dataSourceIn">Data source of the designer.</param>
	private void FillGeneral(StarDataSource? dataSourceIn)
	{
		// The static flag is shared by every toolbar instance and is reset on each fill, so it
		// reflects the data source that was filled most recently.
		AllowCandleStickType = false;
		// Candle-stick waterfall columns are only considered for data sources that do not use
		// ultimate rows and whose designer object is a graph.
		if ((dataSourceIn != null) && (dataSourceIn.UseUltimateRows == false))
		{
			if (this.ultimateDesignerMain!.DesignerStarObj!.LanravanObj is IGraphObj graphObj)
			{
				// CandleStick needs a first row subset with exactly 3 elements on a time
				// dimension. For example, 3 elements on a non-time dimension, or 4 elements on a
				// time dimension, leave the flag false.
				if (graphObj.GraphDef?.ChartType == EChartType.CandleStick)
				{
					if (dataSourceIn.RowSubsets?.Subsets?.Count > 0)
					{
						// A missing dimension is loaded through the star helper from DimId and
						// stored on the subset, so later checks and calls find it already set.
						if (dataSourceIn.RowSubsets.Subsets[0].Dim == null)
						{
							dataSourceIn.RowSubsets.Subsets[0].Dim = this.starHelper.GetDimFromDimId(dataSourceIn.RowSubsets.Subsets[0].DimId!, true);
						}

						if (dataSourceIn.RowSubsets.Subsets[0].SubsetElements?.Count == 3)
						{
							if (dataSourceIn.RowSubsets.Subsets[0].Dim?.Type == EStarDimType.TimeDim)
							{
								AllowCandleStickType = true;
							}
						}
					}
				}
				else if (graphObj.GraphDef?.ChartType == EChartType.CandleStockGraph)
				{
					if (dataSourceIn.RowSubsets?.Subsets?.Count > 0)
					{
						if (dataSourceIn.RowSubsets.Subsets[0].Dim == null)
						{
							dataSourceIn.RowSubsets.Subsets[0].Dim = this.starHelper.GetDimFromDimId(dataSourceIn.RowSubsets.Subsets[0].DimId!, true);
						}

						AllowCandleStickType = true;
					}
				}
			}
		}

		// Actions and graph types are refilled now that ultimateDesignerMain is set, so the lists
		// reflect this designer's table definition and graph.
		this.FillActionInfos(false);
		this.FillcbGraphGalleryType();

		// OlapTable and Descriptive objects hide the waterfall controls, and cube navigators show
		// them; other object types keep their current visibility.
		if (this.ultimateDesignerMain!.ObjType.IsAnyOf(PresBaseObj.EObjectType.OlapTable, PresBaseObj.EObjectType.Descriptive))
		{
			this.cmbWaterfall.Visibility = this.lWaterfall.Visibility = Visibility.Collapsed;
		}
		else if (this.ultimateDesignerMain.ObjType == PresBaseObj.EObjectType.CubeNavigator)
		{
			this.cmbWaterfall.Visibility = this.lWaterfall.Visibility = Visibility.Visible;

			// Adapt chart type.
			this.SetcmbGraphGallery();
		}
	}

	/// <summary>
	/// Sets chart type.
	/// </summary>
	private void SetcmbGraphGallery()
	{
		// Columns never show the graph gallery. Rows show it only for graph objects with a
		// Combination, Pie, Radar, RadialChartBig or Pyramid chart; all other cases collapse it.
		if (this.isCol)
		{
			this.cmbGraphGallery.Visibility = this.clGraphGallery.Visibility = Visibility.Collapsed;
		}
		else
		{
			if (this.ultimateDesignerMain!.DesignerStarObj!.LanravanObj is IGraphObj graphObj)
			{
				if (graphObj.GraphDef.ChartType == EChartType.Combination || graphObj.GraphDef.ChartType == EChartType.Pie || graphObj.GraphDef.ChartType == EChartType.Radar || graphObj.GraphDef.ChartType == EChartType.RadialChartBig || graphObj.GraphDef.ChartType == EChartType.Pyramid)
				{
					this.cmbGraphGallery.Visibility = this.clGraphGallery.Visibility = Visibility.Visible;
					this.cmbGraphGallery.IsEnabled = true;
					return;
				}
			}

			this.cmbGraphGallery.Visibility = this.clGraphGallery.Visibility = Visibility.Collapsed;
		}
	}

	/// <summary>
	/// prevents key down event from being raised on the underlying toggle button.
	/// </summary>
	/// <param name="sender">Control.</param>
	/// <param name="e">Key event args.</param>
	private void KeyDownInControl(object sender, KeyEventArgs e)
	{
		StarNavigationUtilities.KeyDownInControl(sender, e);
	}

	#region Value changed events

	/// <summary>
	/// Width has changed.
	/// </summary>
	/// <param name="sender">Width control.</param>
	/// <param name="e">Event.</param>
	private void NbWidth_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
	{
		try
		{
			if (!this.isInInit)
			{
				// Positive and zero widths are sent to the designer, and negative results are
				// dropped. For example, a value converting to 120 is applied, while one converting
				// to -5 changes nothing. An empty box is read as 0.
				int width = StarNavigationUtilities.ConvertDoubleToInt(this.nbWidth.Value.GetValueOrDefault());
				if (width > 0)
				{
					// Format is set via main and not via colrow!
					// Formatting can't be applied to global colrow!
					this.ultimateDesignerMain!.SetFormatWidth(width, this.IsCol);
				}
				else if (width == 0)
				{
					this.ultimateDesignerMain!.SetFormatWidth(width, this.IsCol);
				}
			}
		}
		catch (Exception ex)
		{
			Logger.Log(string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Error0"), ex.Message));
		}
	}

	/// <summary>
	/// FixedKey has changed.
	/// </summary>
	/// <param name="sender">FixedKey textbox.</param>
	/// <param name="e">Event.</param>
	private void TbFixedKey_OnLostFocus(object sender, RoutedEventArgs e)
	{
		try
		{
			// Fixed key and group id are sent when the box loses focus, not on every keystroke, so
			// typing does not update the designer until focus moves away.
			string? fixedKey = this.tbFixedKey.Text;
			if (fixedKey != null)
			{
				this.ultimateDesignerMain!.SetFixedKey(fixedKey, this.IsCol);
			}
		}
		catch (Exception ex)
		{
			Logger.Log(string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Error0"), ex.Message));
		}
	}

	/// <summary>
	/// GroupId has changed.
	/// </summary>
	/// <param name="sender">GroupId textbox.</param>
	/// <param name="e">Event.</param>
	private void TbGroupId_OnLostFocus(object sender, RoutedEventArgs e)
	{
		try
		{
			string? groupId = this.tbGroupId.Text;
			if (groupId != null)
			{
				this.ultimateDesignerMain!.SetGroupId(groupId, this.IsCol);
			}
		}
		catch (Exception ex)
		{
			Logger.Log(string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Error0"), ex.Message));
		}
	}

	/// <summary>
	/// Event, when tooltip has changed.
	/// </summary>
	/// <param name="sender">Tooltip textbox.</param>
	/// <param name="e">Event.</param>
	private void tbToolTip_LostFocus(object sender, RoutedEventArgs e)
	{
		// The tooltip and both captions are sent on focus loss without an isInInit check, always
		// as the full current text.
		this.ultimateDesignerMain!.SetToolTip(this.tbToolTip.Text);
	}

	/// <summary>
	/// Event, when caption has changed.
	/// </summary>
	/// <param name="sender">Caption textbox.</param>
	/// <param name="e">Event.</param>
	private void tbCaption_LostFocus(object sender, RoutedEventArgs e)
	{
		this.ultimateDesignerMain!.SetCaption(this.tbCaption.Text);
	}

	/// <summary>
	/// Event, caption 2 has changed.
	/// </summary>
	/// <param name="sender">Caption 2 textbox.</param>
	/// <param name="e">Event.</param>
	private void TbCaption2_LostFocus(object sender, RoutedEventArgs e)
	{
		this.ultimateDesignerMain!.SetCaption2(this.tbCaption2.Text);
	}

	/// <summary>
	/// Event, when yearoffset has changed.
	/// </summary>
	/// <param name="sender">Year offset control.</param>
	/// <param name="e">Event.</param>
	private void nupdYearOffset_LostFocus(object sender, RoutedEventArgs e)
	{
		if (!this.isInInit)
		{
			// Offsets are sent only on focus loss and only outside init; the box must hold a
			// value, because Value is unwrapped with the null-forgiving operator.
			this.ultimateDesignerMain!.SetYearOffset((int)this.nupdYearOffset.Value!.Value);
		}
	}

	/// <summary>
	/// Event, when periodoffset has changed.
	/// </summary>
	/// <param name="sender">Period offset control.</param>
	/// <param name="e">Event.</param>
	private void nupdPerOffset_LostFocus(object sender, RoutedEventArgs e)
	{
		if (!this.isInInit)
		{
			this.ultimateDesignerMain!.SetPeriodOffset((int)this.nupdPerOffset.Value!.Value);
		}
	}

	/// <summary>
	/// Sends the width through SetWidth on focus loss; this is separate from the SetFormatWidth
	/// call that NbWidth_OnValueChanged makes on each value change.
	/// </summary>
	private void nbWidth_LostFocus(object sender, RoutedEventArgs e)
	{
		if (!this.isInInit)
		{
			this.ultimateDesignerMain!.SetWidth((int)this.nbWidth.Value!.Value);
		}
	}

	private void NupdNrDecimals_LostFocus(object sender, RoutedEventArgs e)
	{
		// An empty decimals box sends nothing, so the col/row keeps its previous decimals.
		if (this.nupdNrDecimals.Value.HasValue)
		{
			this.ultimateDesignerMain!.SetDecimals((int)this.nupdNrDecimals.Value!.Value);
		}
	}

	#endregion

	/// <summary>
	/// Shows the action dialog.
	/// </summary>
	/// <param name="sender">Button.</param>
	/// <param name="e">Event.</param>
	private void BtnEditActions_Click(object sender, RoutedEventArgs e)
	{
		// The dialog is told whether a column is selected through the view model, not through
		// IsCol. The action list is rebuilt afterwards and the col/row's action is selected again,
		// reporting it if it was removed.
		this.ultimateDesignerMain!.ShowActionsDialog(this.ultimateDesignerMain.ViewModel!.IsColumnSelected);
		this.FillActionInfos(true);
	}

	/// <summary>
	/// Shows traffic light dialog.
	/// </summary>
	/// <param name="sender">Button.</param>
	/// <param name="e">Event.</param>
	private void btnEditAmpel_Click(object sender, RoutedEventArgs e)
	{
		// The scorecard flag goes to the traffic light dialog. Afterwards, the traffic light
		// indicator is re-evaluated because the dialog may change AllowTrafficLight.
		var isScorecard = this.ultimateDesignerMain!.ObjType == PresBaseObj.EObjectType.Scorecard;
		this.ultimateDesignerMain.ShowTrafficDialog(this.ultimateDesignerMain.ViewModel!.IsColumnSelected, isScorecard);
		this.clTrafficLights.Visibility = this.starUltimateColRowToShow!.AllowTrafficLight ? Visibility.Collapsed : Visibility.Visible;
	}

	private async void BtnLanguagesCaption1_Click(object sender, RoutedEventArgs e)
	{
		// ConfigureAwait(true) resumes on the UI thread, so the caption box can be updated after
		// the dialog. The edited NativeCaption is read back and sent, because text set from code
		// never raises the LostFocus handler.
		await this.ultimateDesignerMain!.ShowEditCaptionAsync(this.starUltimateColRowToShow, false).ConfigureAwait(true);
		this.tbCaption.Text = this.starUltimateColRowToShow.NativeCaption;
		this.ultimateDesignerMain!.SetCaption(this.tbCaption.Text);
	}

	private async void BtnLanguagesCaption2_Click(object sender, RoutedEventArgs e)
	{
		await this.ultimateDesignerMain!.ShowEditCaptionAsync(this.starUltimateColRowToShow, true).ConfigureAwait(true);
		this.tbCaption2.Text = this.starUltimateColRowToShow.NativeCaption2;

		// Needed is because text has changed via code an not via lost focus!
		this.ultimateDesignerMain!.SetCaption2(this.tbCaption2.Text);
	}

	private void BtnPlaceHolderCaption1_Click(object sender, RoutedEventArgs e)
	{
		// Waits synchronously for the placeholder dialog result. A null result leaves the caption
		// unchanged.
		var gotPlaceHolder = this.ultimateDesignerMain!.ShowPlaceHolderAsync().ConfigureAwait(true).GetAwaiter().GetResult();
		if (gotPlaceHolder == null)
		{
			return;
		}

		// A selected part of the caption is replaced; otherwise the placeholder is inserted at the
		// caret. For example, with text "Sales", the caret at 0 and placeholder "P", the result is
		// "PSales". The result is sent because LostFocus does not fire for code changes.
		if (!string.IsNullOrEmpty(this.tbCaption.SelectedText))
		{
			this.tbCaption.SelectedText = gotPlaceHolder;
		}
		else
		{
			this.tbCaption.Text = this.tbCaption.Text.Insert(this.tbCaption.CaretIndex, gotPlaceHolder);
		}

		this.ultimateDesignerMain!.SetCaption(this.tbCaption.Text);
	}

	private void BtnPlaceHolderCaption2_Click(object sender, RoutedEventArgs e)
	{
		// Same insertion rule for the second caption: a placeholder replaces the selection or is
		// inserted at the caret, and the full text is then sent through SetCaption2.
		var gotPlaceHolder = this.ultimateDesignerMain!.ShowPlaceHolderAsync().ConfigureAwait(true).GetAwaiter().GetResult();
		if (gotPlaceHolder == null)
		{
			return;
		}

		if (!string.IsNullOrEmpty(this.tbCaption2.SelectedText))
		{
			this.tbCaption2.SelectedText = gotPlaceHolder;
		}
		else
		{
			this.tbCaption2.Text = this.tbCaption2.Text.Insert(this.tbCaption2.CaretIndex, gotPlaceHolder);
		}

		this.ultimateDesignerMain!.SetCaption2(this.tbCaption2.Text);
	}

	#endregion
}
