/*
 * Spreads a drill-down selection made in one graphic or table to the other graphics and tables on
 * the same page. The source object's server actions choose the targets. Row selections go through
 * major graph, major table and major target actions. Column selections go through graph cust and
 * graph cust target actions. Each target must allow drill-down, must not use ultimate cols, and
 * its first row or column dimension must match the selected subset's dimension. For each such
 * target, the subset in its temporary data source is replaced and a recalc is awaited through the
 * query helper.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Table;
using SolriNia.WPF.Helpers;
using BelveRio.Helpers;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using static CalvoVia.AllPower.RecalcStarAllPower;

namespace SolriNia.WPF.Document;

/// <summary>
/// Interaction logic for DocumentViewControl.xaml
/// </summary>
public partial class DocumentViewControl
{

    /// <summary>
	/// This function changes the values of the row/col subsets in all grids/graphics on a page to
	/// match the selection done in the graphic/grid.
	/// </summary>
	/// <param name="starDimSubsetForDrillDownRow">only row</param>
	/// <param name="starDimSubsetForDrillDownCol">only col</param>
	public async Task RecalcAllPagesWithMarkedDataset(IGraphObj pmGraphicObj , ITableObj pmTableObj , bool isRow , StarDimSubset starDimSubsetForDrillDownRow , QueryHelper pmQueryHelper , ERecalcStarAllPower drillDownType , StarDimSubset starDimSubsetForDrillDownCol)
	{
		try
		{
			// Starts empty so that a source without actions falls through to the early return
			// below.
			List<ServerAction> svActions = new List<ServerAction>();
			IStarObj starObj = null;

			// A graphic takes precedence: when both objects are passed, only the graphic's actions
			// and star object are used.
			if (pmGraphicObj != null)
			{
				if (pmGraphicObj.GraphBaseObj.Actions?.Count > 0)
				{
					svActions = pmGraphicObj.GraphBaseObj.Actions;
					starObj = pmGraphicObj.StarObj;
				}
			}
			else if (pmTableObj != null)
			{
				if (pmTableObj.TableBaseObj.Actions?.Count > 0)
				{
					svActions = pmTableObj.TableBaseObj.Actions;
					starObj = pmTableObj.StarObj;
				}
			}
			
			// Stops here when neither source has actions, so no page object is touched.
			if (svActions is not { Count: > 0 } || starObj == null)
				return;

			// Each action's type matches at most one of the five branches below. Several actions
			// can each trigger a pass over the page.
			foreach (ServerAction pmAction in svActions)
			{

				if ( pmAction.ActionType == EActionType.MajorGraphAction && isRow )
				{
					// off counts every page object, including skipped ones, so it stays aligned
					// with the same position in ActPage read as a list of star objects. For
					// example, a graphic that is the third page object is fetched as ActPage[2].
					int off = 0;
					foreach (PresBaseObj pmPageObject in starObj.StarMainPageI.ActPage.PresPage.PageObjects)
					{
						// The AAGuid check leaves out the object where the selection was made, so
						// only the other graphics on the page are recalculated.
						if ( pmPageObject is LanravanObjBaseObj && pmPageObject.ObjectType.IsAnyOf(PresBaseObj.EObjectType.Graphic, PresBaseObj.EObjectType.GraphWorks) &&
						     pmPageObject.AAGuid != starObj.PresObj.AAGuid &&
						     !pmAction.DisableAction )
						{
							GraphicViewControl lvGraphic = ( (IList<IStarObj>) starObj.StarMainPageI.ActPage )[off].GetSilverlightControlOriginalFe() as GraphicViewControl;
							// Because of the null-conditional, UseUltimateCols == false is also
							// false when TempDataSource or the result is null, so such graphics
							// are skipped. Only the first row dimension is compared with the
							// selected subset's dimension.
							if ( lvGraphic.ActualAllPowerResult?.GraphDef?.AllowDrillDown == true &&
							     lvGraphic.ActualAllPowerResult?.TempDataSource?.UseUltimateCols == false &&
							     lvGraphic.ActualAllPowerResult.StarDataset.RowDimIDs[0].Equals(starDimSubsetForDrillDownRow.DimId) )
							{
								// The data source is changed in place and then passed to
								// StartRecalc. Any earlier row filters are dropped and replaced by
								// the single selected subset.
								StarDataSource lvOldDs = lvGraphic.ActualAllPowerResult.TempDataSource;
								lvOldDs.RowSubsets = new StarDimSubsets();
								lvOldDs.RowSubsets.Subsets.Add(starDimSubsetForDrillDownRow);
								
								// Awaiting inside the loop runs the recalcs one after another, in
								// page order.
								await pmQueryHelper.StartRecalc(lvGraphic, lvGraphic.ActualAllPowerResult, drillDownType,
								                                lvGraphic.ActualAllPowerResult.TempDataSource, false, true );
							}
						}
						off++;
					}
				}

				// The table counterpart of the graphic branch above. It applies the same filters
				// to tables and TableWorks objects.
				if ( pmAction.ActionType == EActionType.MajorTableAction && isRow )
				{
					int off = 0;
					foreach (PresBaseObj pmPageObject in starObj.StarMainPageI.ActPage.PresPage.PageObjects)
					{
						if ( pmPageObject is LanravanObjBaseObj && pmPageObject.ObjectType.IsAnyOf(PresBaseObj.EObjectType.Table, PresBaseObj.EObjectType.TableWorks) &&
						     pmPageObject.AAGuid != starObj.PresObj.AAGuid &&
						     !pmAction.DisableAction )
						{
							TableViewControl lvTable = ( (IList<IStarObj>) starObj.StarMainPageI.ActPage )[off].GetSilverlightControlOriginalFe() as TableViewControl;
							if ( lvTable.ActualAllPowerResult?.TableDef?.AllowDrillDown == true &&
							     lvTable.ActualAllPowerResult?.TempDataSource?.UseUltimateCols == false &&
							     lvTable.ActualAllPowerResult.StarDataset.RowDimIDs[0].Equals(starDimSubsetForDrillDownRow.DimId) )
							{

								StarDataSource lvOldDs = lvTable.ActualAllPowerResult.TempDataSource;
								lvOldDs.RowSubsets = new StarDimSubsets();
								lvOldDs.RowSubsets.Subsets.Add(starDimSubsetForDrillDownRow);

								// The table overload also takes MinorTableAction as an action type
								// and gets default for its last argument.
								await pmQueryHelper.StartRecalc(lvTable, lvTable.ActualAllPowerResult, drillDownType, EActionType.MinorTableAction,
								                                lvTable.ActualAllPowerResult.TempDataSource, false, default );
							}
						}
						off++;
					}
				}

				// Target actions pick objects by name rather than by type alone. The source object
				// is not excluded here, so a target with the source's name is recalculated too.
				if ( pmAction.ActionType == EActionType.MajorTargetAction && isRow )
				{
					int off = 0;
					foreach (PresBaseObj pmPageObject in starObj.StarMainPageI.ActPage.PresPage.PageObjects)
					{
						if ( pmPageObject is LanravanObjBaseObj )
						{
							if ( pmPageObject.ObjectType.IsAnyOf(PresBaseObj.EObjectType.Graphic, PresBaseObj.EObjectType.GraphWorks) )
							{
								// The name must equal the action's TargetName exactly, and
								// disabled actions are skipped.
								if ( pmAction.TargetName.Equals(pmPageObject.Name) && !pmAction.DisableAction )
								{
									GraphicViewControl lvGraphic = ( (IList<IStarObj>) starObj.StarMainPageI.ActPage )[off].GetSilverlightControlOriginalFe() as GraphicViewControl;
									if ( lvGraphic.ActualAllPowerResult?.GraphDef?.AllowDrillDown == true &&
									     lvGraphic.ActualAllPowerResult?.TempDataSource?.UseUltimateCols == false &&
									     lvGraphic.ActualAllPowerResult.StarDataset.RowDimIDs[0].Equals(starDimSubsetForDrillDownRow.DimId) )
									{

										StarDataSource lvOldDs = lvGraphic.ActualAllPowerResult.TempDataSource;
										lvOldDs.RowSubsets = new StarDimSubsets();
										lvOldDs.RowSubsets.Subsets.Add(starDimSubsetForDrillDownRow);

										await pmQueryHelper.StartRecalc(lvGraphic, lvGraphic.ActualAllPowerResult, drillDownType,
										                                lvGraphic.ActualAllPowerResult.TempDataSource, false, true );

									}
								}
							}
							else if ( pmPageObject.ObjectType.IsAnyOf(PresBaseObj.EObjectType.Table, PresBaseObj.EObjectType.TableWorks) &&
							          pmAction.TargetName.Equals(pmPageObject.Name) && !pmAction.DisableAction )
							{
								TableViewControl lvTable = ( (IList<IStarObj>) starObj.StarMainPageI.ActPage )[off].GetSilverlightControlOriginalFe() as TableViewControl;
								if ( lvTable.ActualAllPowerResult?.TableDef?.AllowDrillDown == true &&
								     lvTable.ActualAllPowerResult?.TempDataSource?.UseUltimateCols == false &&
								     lvTable.ActualAllPowerResult.StarDataset.RowDimIDs[0].Equals(starDimSubsetForDrillDownRow.DimId) )
								{

									StarDataSource lvOldDs = lvTable.ActualAllPowerResult.TempDataSource;
									lvOldDs.RowSubsets = new StarDimSubsets();
									lvOldDs.RowSubsets.Subsets.Add(starDimSubsetForDrillDownRow);

									await pmQueryHelper.StartRecalc(lvTable, lvTable.ActualAllPowerResult, drillDownType, EActionType.MinorTableAction,
									                                lvTable.ActualAllPowerResult.TempDataSource, false, default );

								}
							}
						}
						off++;
					}
				}

				// The column counterpart runs only when isRow is false. It uses
				// starDimSubsetForDrillDownCol and compares it with ColDimIDs[0].
				if ( pmAction.ActionType == EActionType.MajorGraphCustAction && !isRow )
				{
					int off = 0;
					foreach (PresBaseObj pmPageObject in starObj.StarMainPageI.ActPage.PresPage.PageObjects)
					{
						if ( pmPageObject is LanravanObjBaseObj && pmPageObject.ObjectType.IsAnyOf(PresBaseObj.EObjectType.Graphic, PresBaseObj.EObjectType.GraphWorks) &&
						     pmPageObject.AAGuid != starObj.PresObj.AAGuid &&
						     !pmAction.DisableAction )
						{
							GraphicViewControl lvGraphic = ( (IList<IStarObj>) starObj.StarMainPageI.ActPage )[off].GetSilverlightControlOriginalFe() as GraphicViewControl;
							if ( lvGraphic.ActualAllPowerResult?.GraphDef?.AllowDrillDown == true &&
							     lvGraphic.ActualAllPowerResult?.TempDataSource?.UseUltimateCols == false &&
							     lvGraphic.ActualAllPowerResult.StarDataset.ColDimIDs[0].Equals(starDimSubsetForDrillDownCol.DimId) )
							{

								StarDataSource lvOldDs = lvGraphic.ActualAllPowerResult.TempDataSource;
								// Only the column subsets are replaced. The row subsets of the
								// data source are left as they were.
								lvOldDs.ColSubsets = new StarDimSubsets();
								lvOldDs.ColSubsets.Subsets.Add(starDimSubsetForDrillDownCol);

								await pmQueryHelper.StartRecalc(lvGraphic, lvGraphic.ActualAllPowerResult, drillDownType,
								                                lvGraphic.ActualAllPowerResult.TempDataSource, false, true );

							}
						}
						off++;
					}
				}

				// Like the target branch above, but only for graphics, and with column subsets.
				if ( pmAction.ActionType == EActionType.MajorGraphCustTargetAction && !isRow )
				{
					int off = 0;
					foreach (PresBaseObj pmPageObject in starObj.StarMainPageI.ActPage.PresPage.PageObjects)
					{
						if ( pmPageObject is LanravanObjBaseObj && pmPageObject.ObjectType.IsAnyOf(PresBaseObj.EObjectType.Graphic, PresBaseObj.EObjectType.GraphWorks) &&
						     pmAction.TargetName.Equals(pmPageObject.Name) && !pmAction.DisableAction )
						{
							GraphicViewControl lvGraphic = ( (IList<IStarObj>) starObj.StarMainPageI.ActPage )[off].GetSilverlightControlOriginalFe() as GraphicViewControl;
							if ( lvGraphic.ActualAllPowerResult?.GraphDef?.AllowDrillDown == true &&
							     lvGraphic.ActualAllPowerResult?.TempDataSource?.UseUltimateCols == false &&
							     lvGraphic.ActualAllPowerResult.StarDataset.ColDimIDs[0].Equals(starDimSubsetForDrillDownCol.DimId) )
							{

								StarDataSource lvOldDs = lvGraphic.ActualAllPowerResult.TempDataSource;
								lvOldDs.ColSubsets = new StarDimSubsets();
								lvOldDs.ColSubsets.Subsets.Add(starDimSubsetForDrillDownCol);

								await pmQueryHelper.StartRecalc(lvGraphic, lvGraphic.ActualAllPowerResult, drillDownType,
								                                lvGraphic.ActualAllPowerResult.TempDataSource, false, true );

							}
						}
						off++;
					}
				}
			}
		}
		catch ( Exception e )
		{
			// An exception from any recalc ends the whole loop, so later targets and actions are
			// not processed. The exception is only logged.
			Logger.Log(e);
		}
	}

}
