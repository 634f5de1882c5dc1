/*
 * Resolves which cube members a planner input on a grid cell concerns and stores the outcome in a
 * shared PlannerStartInfos object. BuildPlannerElements assembles one member per slicer, then the
 * column and row members, and applies the column's format overrides. FillPlannerStartInfosAsync
 * completes source and destination member lists over the cube's dimensions and expands each member
 * into leaf basis members through GetBasisMems. It multiplies the basis list sizes to count target
 * cells, then either returns early for Kennzahl or single-cell input or checks forecast
 * preconditions and records growth, differing members and the target dataset id. The static
 * PlannerStartInfos field takes the object passed to each FillPlannerStartInfosAsync call, so
 * every call replaces what other readers of the field see.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Planner;
using Syncfusion.Windows.Controls.Grid;

namespace SolriNia.WPF.AdHocPlanner;

    /// <summary>
    /// Has only static members, so no instance state exists and the class is used through its type
    /// name.
    /// </summary>
    public class PlannerActionUtils
    {

        /// <summary>
        /// Set to the caller's object at the start of each FillPlannerStartInfosAsync call; every
        /// result is written into that object, so the caller's own reference and this field see the
        /// same values.
        /// </summary>
        public static PlannerStartInfos PlannerStartInfos;

        /// <summary>
        /// Linear search over the cube's dimensions that returns the first one whose DimId.MasterId
        /// equals dimIn. Only the master id is compared, never the view or database part. A null
        /// cube or no match gives null, and callers check for that before use.
        /// </summary>
        private static StarDim GetDimFromMasterId(StarCube aktCube, string dimIn)
        {
            StarDim dimFromMasterId = null;
            if (aktCube != null)
            {
                foreach (StarDim starDimLoopVar in aktCube.Dims)
                {
                    // The break makes the first match win, so if two dimensions share a master id
                    // the earlier one in cube order is returned.
                    if (starDimLoopVar.DimId.MasterId.Equals(dimIn))
                    {
                        dimFromMasterId = starDimLoopVar;
                        break;
                    }
                }
            }

            return dimFromMasterId;
        }

        /// <summary>
        /// Turns a StarDataCell's element ids into StarElement objects of the dataset's current
        /// cube. Ids whose dimension or member can't be found are dropped without notice. The out
        /// year offset is always the cell's YearOffset; the out period option stays StandardPeriod
        /// unless the cube is found, in which case it is the cell's PeriodOption.
        /// </summary>
        private static List<StarElement> GetResolvedElements(StarDataCell starDataCellIn, IStarMainPage starMainPageIn, IStarObj starObjIn, out StarAnalysisOptions.EPLanravanPeriodOption peroptionIn, out int yearoffset2In)
        {
            var resolvedElements = new List<StarElement>();
            // Set before any lookup, so callers get the cell's offset even when the cube is
            // missing and the returned list is empty.
            yearoffset2In = starDataCellIn.YearOffset;
            peroptionIn = StarAnalysisOptions.EPLanravanPeriodOption.StandardPeriod;
            StarCube aktCube = null;
            string actCubeId = starObjIn.LanravanObj.AllPowerData.StarDataset.CubeID;
            // The cube is looked up by id together with the dataset's database name; an empty id
            // skips the lookup, leaving aktCube null and the result empty.
            var actCubeLightId = new CubeId { ID = actCubeId, DatabaseCaption = starObjIn.LanravanObj.AllPowerData.StarDataset.DatabaseName };
            if (!string.IsNullOrEmpty(actCubeId))
                aktCube = starMainPageIn.MetaData.Cubes.GetCubeByCubeId(actCubeLightId);
            if (aktCube != null)
            {
                if (starDataCellIn.ElementIds.Count > 0)
                {
                    foreach (ElementId slicerElementId in starDataCellIn.ElementIds)
                    {
                        // Each element id is matched by master id only, so an id carrying a
                        // different view of the same dimension still resolves.
                        StarDim dim = GetDimFromMasterId(aktCube, slicerElementId.DimId.MasterId);

                        if (dim != null)
                        {
                            // MemByID returning null means the member isn't in the loaded
                            // dimension, and that id is skipped.
                            StarElement starElement = dim.MemByID(slicerElementId.ID);

                            if (starElement != null)
                            {
                                resolvedElements.Add(starElement);
                            }
                        }
                    }
                }
                // offset year?
                if (starDataCellIn.YearOffset != 0 && resolvedElements.Count > 0)
                {
                    // Only the first YEAR member is shifted, and the shifted year is appended next
                    // to the original, so the list then holds two YEAR members with the shifted
                    // one last. The break right after the Add is needed because adding to a list
                    // during foreach would throw on the next step of the loop.
                    foreach (StarElement el in resolvedElements)
                    {
                        if (el.Dim.Type == EStarDimType.YEAR)
                        {
                            StarElement memoffset = GetMemWithOffset(el, yearoffset2In);
                            if (memoffset == null)
                                break;
                            resolvedElements.Add(memoffset);
                            break;
                        }
                    }
                }
                // Set only on this path, so a missing cube leaves StandardPeriod as the out value.
                peroptionIn = starDataCellIn.PeriodOption;
            }
            return resolvedElements;
        }



        /// <summary>
        /// Moves through the year's dimension Elements list one position per unit of offset,
        /// forward for positive and backward for negative offsets, and stops at either end instead
        /// of wrapping. Example: with elements [2022, 2023, 2024], starting at 2023, offset +3 ends
        /// on 2024 and offset -1 gives 2022. Offset 0 returns yearIn unchanged.
        /// </summary>
        internal static StarElement GetMemWithOffset(StarElement yearIn, int yearoffsetIn)
        {
            StarElement memoffset = yearIn;
            if (yearoffsetIn > 0)
            {
                for (int i = 0; i < yearoffsetIn; i++)
                {
                    if (memoffset != null)
                    {
                        // IndexOf runs again on each step, so the cost is linear in the element
                        // count per step; a member absent from its own list gives -1, and the
                        // forward step then lands on index 0.
                        int curridx = memoffset.Dim.Elements.IndexOf(memoffset);
                        if (curridx + 1 < memoffset.Dim.Elements.Count)
                            memoffset = memoffset.Dim.Elements[curridx + 1];
                    }
                }
            }
            else if (yearoffsetIn < 0)
            {
                for (int i = 0; i < Math.Abs(yearoffsetIn); i++)
                {
                    if (memoffset != null)
                    {
                        int curridx = memoffset.Dim.Elements.IndexOf(memoffset);
                        // At index 0 the backward step has nowhere to go, so the member stays put
                        // for the remaining steps.
                        if (curridx - 1 > -1)
                            memoffset = memoffset.Dim.Elements[curridx - 1];
                    }
                }
            }
            // Both loops only ever assign list elements, so this fallback matters only when yearIn
            // itself is null, and then null is returned.
            if (memoffset == null)
                memoffset = yearIn;
            return memoffset;
        }


        /// <summary>
        /// The column definition is read directly by index from the dataset's Cols array. The row
        /// definition is read in two steps: the entry at rowindexStarRowsIn supplies a
        /// TableRowIndex, and that index selects the row definition returned. Out-of-range indices
        /// leave the outputs null.
        /// </summary>
        internal static void GetColAndRowDef(IStarObj starObjIn, GridControl grid, int rowindexStarRowsIn, int colindexStarColsIn, out ColRowDefinition rowdef, out ColRowDefinition coldef)
        {
            coldef = null;
            if (colindexStarColsIn > -1 && colindexStarColsIn < starObjIn.LanravanObj.AllPowerData.StarDataset.Cols.Length)
                coldef = starObjIn.LanravanObj.AllPowerData.StarDataset.Cols[colindexStarColsIn];
            rowdef = null;
            try
            {
                // Example: if Rows[3].TableRowIndex is 5, rowdef becomes Rows[5]. An out-of-range
                // rowindexStarRowsIn throws here, is logged, and rowdef stays null.
                var tableRowIndex = starObjIn.LanravanObj.AllPowerData.StarDataset.Rows[rowindexStarRowsIn].TableRowIndex;
                if (tableRowIndex > -1 && tableRowIndex < starObjIn.LanravanObj.AllPowerData.StarDataset.Rows.Length)
                    rowdef = starObjIn.LanravanObj.AllPowerData.StarDataset.Rows[tableRowIndex];
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Completes the start data for one planner input. It builds source and destination member
        /// lists that cover the cube's dimensions and expands them into basis lists. It then
        /// returns early for Kennzahl or single-cell input, or checks forecast preconditions and
        /// stores growth, DiffElements and Otherdatasetid. Returns false when no cube or DATASET
        /// dimension is found, when basis expansion fails, when the dimension count doesn't match,
        /// when a forecast check fails or when an exception occurs.
        /// </summary>
        internal static async Task<bool> FillPlannerStartInfosAsync(IStarHelper starHelperIn, IStarObj starObjIn, IStarMainPage starMainPageIn, StarCube cubeIn, PlannerStartInfos PlannerStartInfosIn)
        {
            StarElement yearmem = null;
            // Reset first so that any early false return leaves Altvalue at 0 and Continueinput
            // false instead of values left over from an earlier call.
            PlannerStartInfos = PlannerStartInfosIn;
            PlannerStartInfos.Altvalue = 0;
            PlannerStartInfos.Continueinput = false;

            try
            {
                StarCube cube;

                // A passed cube is taken as is; otherwise the cube is looked up by the copy
                // definition's CubeId.
                if (cubeIn != null)
                {
                    cube = cubeIn;
                }
                else
                {
                    cube = starMainPageIn.MetaData.Cubes.GetCubeByID(PlannerStartInfos.Copydef.CubeId);
                }


                // A non-empty Copydef.CubeId replaces the cube chosen above, even a passed cubeIn,
                // so cubeIn decides the cube only when CubeId is empty; later lookups written as
                // cubeIn ?? cube still prefer cubeIn for resolving dimensions.
                if (!String.IsNullOrEmpty(PlannerStartInfos.Copydef.CubeId))
                    cube = starMainPageIn.MetaData.Cubes.GetCubeByID(PlannerStartInfos.Copydef.CubeId);
                if (cube == null)
                    return false;
                StarCube sourcecube = cube;
                // Null lists are replaced by empty ones on the shared object, so the later loops
                // over Origelements and Slicerelements need no null checks.
                if (PlannerStartInfos.Origelements == null)
                    PlannerStartInfos.Origelements = new List<StarElement>();
                if (PlannerStartInfos.Slicerelements == null)
                    PlannerStartInfos.Slicerelements = new List<StarElement>();
                List<StarElement> origelements = PlannerStartInfos.Origelements;
                var origelementsToRemove = new List<StarElement>();
                var origelementsToAdd = new List<StarElement>();
                if (origelementsToRemove.Count > 0 || origelementsToAdd.Count > 0)
                {
                    foreach (StarElement Loopmem in origelementsToRemove)
                    {
                        origelements.Remove(Loopmem);
                    }
                    foreach (StarElement Loopmem in origelementsToAdd)
                    {
                        origelements.Add(Loopmem);
                    }
                }
                // Working copies: adding or replacing members in these lists leaves Origelements
                // and Destelements as they were, but the member objects are shared, so assigning
                // their Dim below changes the originals too.
                List<StarElement> sourceelements = CloneListOfStarElements(origelements);
                List<StarElement> destelements = CloneListOfStarElements(PlannerStartInfos.Destelements);
                // For each dimension marked as slicer-checked in the source cell, the current
                // slicer member of that dimension replaces the source member of the same
                // dimension.
                if (PlannerStartInfos.Copydef.OtherSourceElements?.SlicerCheckedDims != null)
                {
                    foreach (string dimid in PlannerStartInfos.Copydef.OtherSourceElements.SlicerCheckedDims)
                    {
                        StarDim dim = GetDimFromMasterId(cube, dimid);
                        if (dim != null)
                        {
                            foreach (StarElement Loopmem in starObjIn.LanravanObj.AllPowerData.StarDataset.Slicers)
                            {
                                // Slicer members may arrive without a resolved Dim; it is resolved
                                // from TempSmallDimID and kept on the slicer object, so later
                                // passes find it already set.
                                if (Loopmem.Dim == null)
                                {
                                    Loopmem.Dim = GetDimFromMasterId(cubeIn ?? cube, Loopmem.TempSmallDimID);
                                }
                                if (Loopmem.Dim.DimId.EqualsWoView(dim.DimId))
                                {
                                    AddMemToCollection(sourceelements, Loopmem, true);
                                }
                            }
                        }
                    }
                }
                // Same as the source step, but dimensions and unresolved slicers are looked up in
                // cubeIn only; with a null cubeIn GetDimFromMasterId returns null for every id and
                // no destination slicer is taken.
                if (PlannerStartInfos.Copydef.OtherDestElements?.SlicerCheckedDims != null)
                {
                    foreach (string dimid in PlannerStartInfos.Copydef.OtherDestElements.SlicerCheckedDims)
                    {
                        StarDim dim = GetDimFromMasterId(cubeIn, dimid);
                        if (dim != null)
                        {
                            foreach (StarElement Loopel in starObjIn.LanravanObj.AllPowerData.StarDataset.Slicers)
                            {
                                if (Loopel.Dim == null)
                                {
                                    Loopel.Dim = GetDimFromMasterId(cubeIn, Loopel.TempSmallDimID);
                                }
                                if (Loopel.Dim.DimId.EqualsWoView(dim.DimId))
                                {
                                    AddMemToCollection(destelements, Loopel, true);
                                }
                            }
                        }
                    }
                }
                // With SourceYearFromSlicer, the slicer's YEAR member replaces the source year; if
                // several slicers have YEAR dimensions, the last one stays because each call
                // overwrites the same dimension.
                if (PlannerStartInfos.Copydef.OtherSourceElements != null && PlannerStartInfos.Copydef.SourceYearFromSlicer)
                {
                    foreach (StarElement Loopel in starObjIn.LanravanObj.AllPowerData.StarDataset.Slicers)
                    {
                        if (Loopel.Dim == null)
                        {
                            Loopel.Dim = GetDimFromMasterId(cubeIn ?? cube, Loopel.TempSmallDimID);
                        }
                        if (Loopel.Dim.Type == EStarDimType.YEAR)
                        {
                            AddMemToCollection(sourceelements, Loopel, true);
                        }
                    }
                }
                // Same as the source year step, applied to the destination list when
                // DestYearFromSlicer is set.
                if (PlannerStartInfos.Copydef.OtherDestElements != null && PlannerStartInfos.Copydef.DestYearFromSlicer)
                {
                    foreach (StarElement Loopel in starObjIn.LanravanObj.AllPowerData.StarDataset.Slicers)
                    {
                        if (Loopel.Dim == null)
                        {
                            Loopel.Dim = GetDimFromMasterId(cubeIn ?? cube, Loopel.TempSmallDimID);
                        }
                        if (Loopel.Dim.Type == EStarDimType.YEAR)
                        {
                            AddMemToCollection(destelements, Loopel, true);
                        }
                    }
                }


                //Fill everything not contained in sourceelements (possible when coldef masterdimid is different than own methods take only dimId)
                for (int i = 0; i < cube.Dims.Count; i++)
                {
                    // Checks whether sourceelements already has a member of cube.Dims[i],
                    // comparing DimIds without the view part.
                    bool dimexists = false;
                    foreach (StarElement Loopel in sourceelements)
                    {
                        if (Loopel.Dim == null)
                        {
                            Loopel.Dim = GetDimFromMasterId(cubeIn ?? cube, Loopel.TempSmallDimID);
                        }
                        if (Loopel.Dim.DimId.EqualsWoView(cube.Dims[i].DimId))
                        {
                            dimexists = true;
                            break;
                        }
                    }

                    // An uncovered dimension gets a default member: the first element of the
                    // dimension, or the second element when the first is abstract.
                    if (!dimexists)
                    {
                        StarElement newel = null;
                        StarDim loadeddim = null;
                        if (cube.Dims[i].Mems == null)
                        {
                            // The dimension is loaded on demand when its members are not present.
                            // The abstract check below then reads the loaded elements.
                            loadeddim = await starHelperIn.AssureMetaData(cube.Dims[i].DimId.MasterId, cube.Dims[i].DimId.ViewId, cube.Dims[i].DimId.DatabaseId);
                            // A loaded dimension with no elements gives no default, and that
                            // dimension stays without a source member.
                            if (loadeddim.Elements != null && loadeddim.Elements.Count > 0)
                                newel = loadeddim.Elements[0];
                        }
                        else
                        {
                            newel = cube.Dims[i].Mems[0];
                        }
                        if (newel != null)
                        {
                            if (newel.isAbstract)
                                newel = loadeddim != null ? loadeddim.Elements[1] : cube.Dims[i].Mems[1];
                            sourceelements.Add(newel);
                        }
                        newel = null;
                    }
                }

                //Get Current Period
                string diffelid = "";
                StarDim basedimdataset = null;
                StarDim basedimdiff = null;
                StarDim basedimperiod = null;
                StarDim basedimvar = null;
                StarElement retperiod = null;
                StarDim retperioddim = null;
                int yearoffset2 = 0;
                List<StarElement> diffelementstoadd = new List<StarElement>();
                // Remembers the dimension of each type the method needs; if several dimensions
                // share a type, the last one in cube order wins.
                foreach (StarDim Loopdim in cube.Dims)
                {
                    if (Loopdim.Type == EStarDimType.DATASET)
                        basedimdataset = Loopdim;
                    else if (Loopdim.Type == EStarDimType.VARIABLE)
                        basedimvar = Loopdim;
                    else if (Loopdim.Type == EStarDimType.PERIOD)
                        basedimperiod = Loopdim;
                    else if (Loopdim.Type == EStarDimType.ADDITIVE)
                        basedimdiff = Loopdim;
                }
                // Without a DATASET dimension nothing can be planned, and false is returned
                // without a message.
                if (basedimdataset == null)
                    return false;
                // The CymemId member of the ADDITIVE dimension and the CySsId dimension are passed
                // to GetBasisMems as onlyonecurrency and cyssdim, where they drop currency members
                // whose Lanravan currency member differs from this one.
                if (basedimdiff != null && PlannerStartInfos.Copydef.CymemId != null && PlannerStartInfos.Copydef.CymemId.Length > 0)
                {
                    retperiod = basedimdiff.MemByID(PlannerStartInfos.Copydef.CymemId);
                    retperioddim = cube.DimById(PlannerStartInfos.Copydef.CySsId);
                }


                //Get Currentyear
                foreach (StarElement Loopmem in sourceelements)
                {
                    // yearmem ends up as the last YEAR member in sourceelements; when there is
                    // none it stays null, and every year-offset step below is skipped.
                    if (Loopmem.Dim == null)
                    {
                        Loopmem.Dim = GetDimFromMasterId(cubeIn ?? cube, Loopmem.TempSmallDimID);
                    }
                    if (Loopmem.Dim.Type == EStarDimType.YEAR)
                    {
                        yearmem = Loopmem;
                    }
                }


                // Members of the OtherSourceElements cell replace source members dimension by
                // dimension. Because GetResolvedElements appends the shifted year after the
                // original, overwriting by dimension leaves the shifted year in sourceelements.
                if (PlannerStartInfos.Copydef.OtherSourceElements != null)
                {
                    var resolvedElements = GetResolvedElements(PlannerStartInfos.Copydef.OtherSourceElements, starMainPageIn, starObjIn, out var peroption, out var yearoffset);
                    if (resolvedElements.Count > 0)
                    {
                        for (int i = 0; i < cube.Dims.Count; i++)
                        {
                            foreach (StarElement Loopel in resolvedElements)
                            {
                                if (Loopel.Dim == null)
                                {
                                    // Unresolved members are resolved in cubeIn only here, without
                                    // falling back to cube.
                                    Loopel.Dim = GetDimFromMasterId(cubeIn, Loopel.TempSmallDimID);
                                }
                                if (Loopel.Dim.DimId.EqualsWoView(cube.Dims[i].DimId))
                                {
                                    AddMemToCollection(sourceelements, Loopel, true);
                                }
                            }
                        }
                    }
                    // The offset is applied to yearmem, the year found in sourceelements before
                    // this step; the loop only checks that the cube has a YEAR dimension, and the
                    // shifted year replaces the YEAR member.
                    if (yearoffset != 0)
                    {
                        for (int i = 0; i < cube.Dims.Count; i++)
                        {
                            if (cube.Dims[i].Type == EStarDimType.YEAR && yearmem != null)
                            {
                                StarElement memoffset = GetMemWithOffset(yearmem, yearoffset);
                                AddMemToCollection(sourceelements, memoffset, true);
                            }
                        }
                    }

                }
                bool runonlyone = true;

                //for different dims
                List<List<StarElement>> allelementlists = new List<List<StarElement>>();
                // assumedPeriod is the period that forecast and prognosis expand around.
                // AktuellsteAusSpalte takes it from ActPeriodId. VomSplash and VomSlicer both take
                // the first PERIOD member of Slicerelements. Any other type takes the first PERIOD
                // member of sourceelements.
                StarElement assumedPeriod = null;
                if (PlannerStartInfos.Copydef.CopyForecastPeriodType == ECopyForecastPeriodType.AktuellsteAusSpalte)
                {
                    if (PlannerStartInfos.Copydef.ActPeriodId != null)
                        assumedPeriod = basedimperiod.MemByID(PlannerStartInfos.Copydef.ActPeriodId);
                }
                else if (PlannerStartInfos.Copydef.CopyForecastPeriodType == ECopyForecastPeriodType.VomSplash)
                {
                    foreach (StarElement Loopmem in PlannerStartInfos.Slicerelements)
                    {
                        if (Loopmem.Dim == null)
                        {
                            Loopmem.Dim = GetDimFromMasterId(cubeIn ?? cube, Loopmem.TempSmallDimID);
                        }
                        if (Loopmem.Dim.Type == EStarDimType.PERIOD)
                        {
                            assumedPeriod = Loopmem;
                            break;
                        }
                    }
                }
                else if (PlannerStartInfos.Copydef.CopyForecastPeriodType == ECopyForecastPeriodType.VomSlicer)
                {
                    foreach (StarElement Loopmem in PlannerStartInfos.Slicerelements)
                    {
                        if (Loopmem.Dim == null)
                        {
                            Loopmem.Dim = GetDimFromMasterId(cubeIn ?? cube, Loopmem.TempSmallDimID);
                        }
                        if (Loopmem.Dim.Type == EStarDimType.PERIOD)
                        {
                            assumedPeriod = Loopmem;
                            break;
                        }
                    }
                }
                else
                {
                    foreach (StarElement Loopmem in sourceelements)
                    {
                        if (Loopmem.Dim == null)
                        {
                            Loopmem.Dim = GetDimFromMasterId(cubeIn ?? cube, Loopmem.TempSmallDimID);
                        }
                        if (Loopmem.Dim.Type == EStarDimType.PERIOD)
                        {
                            assumedPeriod = Loopmem;
                            break;
                        }
                    }
                }
                // First pass, one basis list per source member, only to check that every member
                // can be expanded; these lists are replaced when allelementlists is built again
                // below.
                int basisListIndex = 0;
                bool allelementsfound = true;
                foreach (StarElement newel in sourceelements)
                {
                    allelementlists.Add(new List<StarElement>());
                    // Any false result ends the method with false; the user message for that case
                    // is shown inside GetBasisMems.
                    if (GetBasisMems(starObjIn, 1, PlannerStartInfos.Copydef, assumedPeriod, allelementlists[basisListIndex], newel, PlannerStartInfos.Slicerelements, retperiod, retperioddim, null, PlannerStartInfos.Rowsum, cube) == false)
                    {
                        allelementsfound = false;
                    }
                    basisListIndex++;
                }
                if (allelementsfound == false)
                {
                    return false;
                }
                List<StarElement> otherelements = new List<StarElement>();
                StarElement comparereferenceyear = null;
                if (sourceelements != null)
                {
                    // Snapshot taken before any replacement; overtakelist positions refer to this
                    // snapshot, so they stay valid while sourceelements changes.
                    List<StarElement> basissourceelements = CloneListOfStarElements(sourceelements);
                    List<StarElement> referencelist = new List<StarElement>();
                    // For VomReferenzKopieren with a SplashReferenceCell, members of the reference
                    // cell replace the source member of the same dimension, and the replaced
                    // originals are collected in referencelist.
                    if (PlannerStartInfos.Copydef.SplashReferenceCell != null && PlannerStartInfos.Copydef.Type == ECopySplashType.VomReferenzKopieren)
                    {
                        // One slot per source position, 16 in all, each starting at -1, meaning no
                        // replacement.
                        int[] overtakelist = new int[16];
                        for (int i = 0; i < 16; i++)
                        {
                            overtakelist[i] = -1;
                        }

                        otherelements = GetResolvedElements(PlannerStartInfos.Copydef.SplashReferenceCell, starMainPageIn, starObjIn, out var peroption, out yearoffset2);
                        if (otherelements != null)
                        {
                            int i2a = 0;
                            // Example: sourceelements [Year 2023, Var A, Dataset X] and a
                            // reference cell [Var B]: Var B's dimension matches position 1, so
                            // overtakelist[1] becomes 0 and every other slot stays -1. If several
                            // reference members share a dimension, the later one's index is kept.
                            foreach (StarElement Loopel in otherelements)
                            {
                                int ii = 0;
                                foreach (StarElement Loopel2 in sourceelements)
                                {
                                    if (Loopel.Dim == Loopel2.Dim)
                                    {
                                        overtakelist[ii] = i2a;
                                    }
                                    ii++;
                                }
                                i2a++;
                            }
                            // Each replacement removes the old member and appends the new one at
                            // the end, so the order of sourceelements changes while the snapshot
                            // keeps the old positions.
                            for (int index = 0; index < 16; index++)
                            {
                                int newlistindex = overtakelist[index];
                                if (newlistindex >= 0)
                                {
                                    // basissourceelements is a copy of sourceelements, so
                                    // index lookups keep the original positions while
                                    // sourceelements changes.
                                    sourceelements.Remove(basissourceelements[index]);
                                    sourceelements.Add(otherelements[newlistindex]);
                                    referencelist.Add(basissourceelements[index]);
                                }
                            }
                            // With a reference year offset, yearmem shifted by that offset
                            // replaces the YEAR member of sourceelements.
                            for (int dimIndex = 0; dimIndex < cube.Dims.Count; dimIndex++)
                            {
                                //hole referenzelement
                                if (yearoffset2 != 0)
                                {
                                    if (cube.Dims[dimIndex].Type == EStarDimType.YEAR && yearmem != null)
                                    {
                                        StarElement memoffset = GetMemWithOffset(yearmem, yearoffset2);
                                        AddMemToCollection(sourceelements, memoffset, true);
                                    }
                                }
                            }
                        }
                    }
                    // Basis lists are rebuilt from the final source members, replacing the lists
                    // from the first pass.
                    allelementlists = new List<List<StarElement>>();
                    //Auf dem selbem Feld wird ein Inputformat ausgeführt
                    basisListIndex = 0;
                    // For Inputformat, the variable member BasisVarId replaces the source VARIABLE
                    // member, so the basis lists are built for that variable.
                    if (PlannerStartInfos.Copydef.Type == ECopySplashType.Inputformat)
                    {
                        StarElement inputformatel = basedimvar.MemByID(PlannerStartInfos.Copydef.BasisVarId);
                        if (inputformatel != null)
                        {
                            AddMemToCollection(sourceelements, inputformatel, true);
                        }
                    }
                    // allelementstoload is the same list object as sourceelements, not a copy, so
                    // additions and removals through it change sourceelements as well.
                    List<StarElement> allelementstoload = sourceelements;
                    //Vor Updaten alle erforderlichen Basiselemente ermitteln
                    if (cube != sourcecube)
                    {
                        //dim von destcube hinzugügen
                        foreach (StarElement newel in otherelements)
                        {
                            if (newel.Dim.Type == EStarDimType.VARIABLE)
                                AddMemToCollection(allelementstoload, newel, true);
                        }
                        StarElement copymeasure = null;
                        foreach (StarElement newel in sourceelements)
                        {
                            if (newel.Dim.Type == EStarDimType.VARIABLE)
                                copymeasure = newel;
                        }
                        //ausgraute masseinheiten des copyelements vom ziel entfernen
                        if (copymeasure != null)
                            allelementstoload.Remove(copymeasure);
                    }
                    List<StarDim> allalreadystarteddims = new List<StarDim>();
                    foreach (StarElement newel in allelementstoload)
                    {
                        if (!allalreadystarteddims.Contains(newel.Dim))
                        {
                            allelementlists.Add(new List<StarElement>());
                            // The return value isn't checked in this pass, since the first pass
                            // already returned on failure.
                            GetBasisMems(starObjIn, 1, PlannerStartInfos.Copydef, assumedPeriod, allelementlists[basisListIndex], newel, PlannerStartInfos.Slicerelements, retperiod, retperioddim, null, PlannerStartInfos.Rowsum, cube);
                            basisListIndex++;
                        }
                    }

                    // When the list count differs from the cube's dimension count, the last list
                    // whose first member belongs to none of the cube's dimensions is dropped; only
                    // that one list is removed.
                    if (allelementlists.Count != cube.Dims.Count)
                    {
                        int falscheindex = -1;
                        for (int i = 0; i < allelementlists.Count; i++)
                        {
                            StarElement starElementTocheck = allelementlists[i][0];
                            bool found = false;
                            foreach (StarDim sdim in cube.Dims)
                            {
                                // Reference comparison: a member whose Dim is a different object
                                // describing the same dimension counts as not found.
                                if (starElementTocheck.Dim == sdim)
                                {
                                    found = true;
                                    break;
                                }
                            }
                            if (!found)
                            {
                                falscheindex = i;
                            }
                        }
                        if (falscheindex >= 0)
                        {
                            int newi = 0;
                            List<List<StarElement>> correctedlist = new List<List<StarElement>>();
                            foreach (List<StarElement> somelist in allelementlists)
                            {
                                if (newi != falscheindex)
                                {
                                    correctedlist.Add(somelist);
                                }
                                newi++;
                            }
                            allelementlists = correctedlist;
                        }

                    }
                    // If the counts still differ, the localized message gets the cube caption, the
                    // expected dimension count and the actual list count as format arguments 0, 1
                    // and 2.
                    if (allelementlists.Count != cube.Dims.Count)
                    {
                        string srmsg = ResourceExtensions.GetLocalized("FehlerhafteAnzahlPlanungsdimensionen");
                        starObjIn.ShowMessage(string.Format(srmsg, cube.Caption, cube.Dims.Count, allelementlists.Count));
                        return false;
                    }

                    // Example: basis lists of 3 periods, 2 variables and one member for each other
                    // dimension give 6 target cells.
                    int splashquantity = CrossjoinSize(allelementlists); //Planning Element Count in Datacube
                    // Kennzahl returns at once with growth as a plain ratio: 110 after 100 gives
                    // 0.1, while the branch below gives 10 for the same values. With
                    // Valuebeforeupdate 0, Resolvedgrowth keeps its earlier value.
                    if (PlannerStartInfos.Copydef.Type == ECopySplashType.Kennzahl)
                    {
                        if (PlannerStartInfos.Valuebeforeupdate != 0)
                        {
                            PlannerStartInfos.Resolvedgrowth = ((PlannerStartInfos.Splashvalue - PlannerStartInfos.Valuebeforeupdate) / PlannerStartInfos.Valuebeforeupdate);
                        }
                        return true;
                    }
                    else if (splashquantity == 1 && PlannerStartInfos.Copydef.Type != ECopySplashType.Performance && PlannerStartInfos.Copydef.NeighbourCellColOffset <= 0)
                    {
                        // A single target cell, unless the type is Performance or the neighbour
                        // column offset is positive, lets the input go straight into the cell:
                        // Continueinput is set and growth is in percent, e.g. 120 after 100 gives
                        // 20.
                        PlannerStartInfos.Continueinput = true;
                        if (PlannerStartInfos.Valuebeforeupdate != 0)
                        {
                            PlannerStartInfos.Resolvedgrowth = ((PlannerStartInfos.Splashvalue - PlannerStartInfos.Valuebeforeupdate) / PlannerStartInfos.Valuebeforeupdate) * 100d;
                        }
                        else if (PlannerStartInfos.Alternativevalue != 0)
                        {
                            // With no previous value but an alternative value, Altvalue is
                            // Splashvalue percent of it: Splashvalue 10 and Alternativevalue 500
                            // give 50, and growth is set to 0.
                            PlannerStartInfos.Altvalue = (PlannerStartInfos.Splashvalue * PlannerStartInfos.Alternativevalue) / 100d;
                            PlannerStartInfos.Resolvedgrowth = 0;
                        }
                        return true;
                    }
                    // Forecast and prognosis need a period to expand around: without one, a
                    // message is shown and false returned.
                    if (PlannerStartInfos.Copydef.DoForecast || PlannerStartInfos.Copydef.DoPrognosis)
                    {
                        if (assumedPeriod == null)
                        {
                            string hrmsg = ResourceExtensions.GetLocalized("KopierenHochrechnung");
                            starObjIn.ShowMessage(hrmsg);
                            return false;
                        }
                    }
                    if (PlannerStartInfos.Copydef.DoForecast || PlannerStartInfos.Copydef.DoPrognosis)
                    {
                        // A period whose PeriodType isn't Actual is also refused, and its caption
                        // is appended to the message.
                        if (assumedPeriod != null && assumedPeriod.PeriodType != EStarPeriodTypeElement.Actual)
                        {
                            string prmsg = ResourceExtensions.GetLocalized("KopierenPrognose");
                            starObjIn.ShowMessage(prmsg + " " + assumedPeriod.Caption);
                            return false;
                        }
                    }

                    if (runonlyone)
                    {
                        // The reference year and target dataset are worked out only when the copy
                        // definition has destination members; otherwise diffelid stays empty.
                        if (PlannerStartInfos.Copydef.OtherDestElements != null)
                        {
                            // The comparison year is yearmem shifted by the destination offset
                            // minus the reference offset (yearoffset2, which is 0 without a
                            // reference copy or when NoReferenceYearOffset is set). Example:
                            // destination offset 1 and reference offset -1 shift yearmem by 2.
                            var destResolvedElements = GetResolvedElements(PlannerStartInfos.Copydef.OtherDestElements, starMainPageIn, starObjIn, out var peroption, out var yearoffset);
                            if (yearoffset > -99)
                            {
                                for (int i = 0; i < cube.Dims.Count; i++)
                                {
                                    if (cube.Dims[i].Type == EStarDimType.YEAR && yearmem != null)
                                    {
                                        if (PlannerStartInfos.Copydef.NoReferenceYearOffset)
                                            yearoffset2 = 0;
                                        comparereferenceyear = GetMemWithOffset(yearmem, yearoffset - yearoffset2);
                                    }
                                }
                            }
                            // RollingActual replaces that result with one year after yearmem,
                            // minus the reference offset; with reference offset 0 this is the year
                            // after yearmem.
                            if (PlannerStartInfos.Copydef.RollingActual)
                            {
                                for (int i = 0; i < cube.Dims.Count; i++)
                                {
                                    if (cube.Dims[i].Type == EStarDimType.YEAR && yearmem != null)
                                    {
                                        if (PlannerStartInfos.Copydef.NoReferenceYearOffset)
                                            yearoffset2 = 0;
                                        comparereferenceyear = GetMemWithOffset(yearmem, 1 - yearoffset2);
                                    }
                                }
                            }


                            // Destination cell members replace destelements members dimension by
                            // dimension, and a DATASET member among them becomes diffelid.
                            if (destResolvedElements != null && destResolvedElements.Count > 0)
                            {
                                //aktuellstes offset?
                                for (int i = 0; i < cube.Dims.Count; i++)
                                {
                                    foreach (StarElement Loopel in destResolvedElements)
                                    {
                                        if (Loopel.Dim == cube.Dims[i])
                                        {
                                            if (Loopel.Dim.Type == EStarDimType.DATASET)
                                                diffelid = Loopel.ID; //Turnaround Logik: es wird das Ziel genommen wenn Turnaround
                                            AddMemToCollection(destelements, Loopel, true);
                                        }
                                    }
                                }
                            }
                            // For a slicer-checked DATASET dimension, the slicer's member id
                            // becomes diffelid; this runs after the step above, so the slicer wins
                            // over the destination cell.
                            if (PlannerStartInfos.Copydef.OtherDestElements?.SlicerCheckedDims != null)
                            {
                                for (int i = 0; i < cube.Dims.Count; i++)
                                {
                                    foreach (string dimid in PlannerStartInfos.Copydef.OtherDestElements.SlicerCheckedDims)
                                    {
                                        if (Equals(cube.DimById(dimid), cube.Dims[i]))
                                        {
                                            foreach (StarElement Loopel in starObjIn.LanravanObj.AllPowerData.StarDataset.Slicers)
                                            {
                                                if (Loopel.Dim.Equals(cube.Dims[i]) && Loopel.Dim.Type == EStarDimType.DATASET)
                                                {
                                                    diffelid = Loopel.ID;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        double splashvalue;
                        double newgrowth = 0;
                        // Growth and DiffElements are computed only when growth isn't taken from a
                        // previous copy splash; otherwise they keep their earlier values, while
                        // Otherdatasetid is still set below.
                        if (PlannerStartInfos.Copydef.GrowthFromPreviousCopySplashFunc == false)
                        {
                            splashvalue = PlannerStartInfos.Splashvalue;
                            if (PlannerStartInfos.Valuebeforeupdate != 0)
                                newgrowth = ((splashvalue - PlannerStartInfos.Valuebeforeupdate) / PlannerStartInfos.Valuebeforeupdate) * 100d;
                            if (PlannerStartInfos.Copydef.Type == ECopySplashType.VomReferenzKopieren)
                                newgrowth = 0;
                            PlannerStartInfos.Growth = newgrowth;
                            PlannerStartInfos.Resolvedgrowth = newgrowth;
                            // DiffElements collects destination members that aren't the very same
                            // object in sourceelements (reference comparison), that is the members
                            // where target and source differ.
                            foreach (StarElement newel in destelements)
                            {
                                bool dimexists = false;
                                foreach (StarElement Loopel in sourceelements)
                                {
                                    if (Loopel == newel)
                                    {
                                        dimexists = true;
                                        break;
                                    }
                                }
                                if (dimexists == false)
                                {
                                    diffelementstoadd.Add(newel);
                                }
                            }
                            // The comparison year is added only when it differs from yearmem, and
                            // it replaces any destination YEAR member already in the list because
                            // the collection keeps one member per dimension.
                            if (comparereferenceyear != null && object.Equals(yearmem, comparereferenceyear) == false)
                            {
                                AddMemToCollection(diffelementstoadd, comparereferenceyear, true);
                            }
                            PlannerStartInfos.DiffElements = diffelementstoadd;
                        }
                        PlannerStartInfos.Otherdatasetid = diffelid;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text is appended to the localized message; the shared
                // PlannerStartInfos may already hold values written before the exception.
                starObjIn.ShowMessage(ResourceExtensions.GetLocalized("ErrorCopySplash") + " " + ex);
                return false;
            }

            // After an exception the error is shown to the user and false is returned.
            return true;
        }

        /// <summary>
        /// Joins captions with "; " between items and none after the last; example: [A, B, C] gives
        /// "A; B; C". A null or empty list gives an empty string.
        /// </summary>
        internal static string ListOfStarElementsToString(List<StarElement> listIn)
        {
            string retStr = "";
            if (listIn != null && listIn.Count > 0)
            {
                int current = 0;
                foreach (StarElement actEl in listIn)
                {
                    retStr += actEl.Caption;
                    current++;
                    if (current < listIn.Count)
                        retStr += "; ";
                }
            }
            return retStr;
        }

        /// <summary>
        /// Multiplies the sizes of the inner lists; null or empty inner lists count as 1, so an
        /// empty outer list gives 1. A null outer list throws inside the try and gives -1.
        /// </summary>
        private static int CrossjoinSize(List<List<StarElement>> listIn)
        {
            try
            {
                int quantity = 1;
                foreach (List<StarElement> List2 in listIn)
                {
                    if (List2 != null && List2.Count > 0)
                        quantity = quantity * List2.Count;
                }
                return quantity;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Fills basislist with the leaf members a planned value goes to. round 1 collects periods
        /// up to and including the actual one, and round 2 collects the ones after it. It returns
        /// false only when restricted periods are enabled for a PERIOD member and no DATASET slicer exists.
        /// </summary>
        private static bool GetBasisMems(IStarObj starObjIn, int round, StarPlannerDef copydef, StarElement actperiod, List<StarElement> basislist, StarElement mem, List<StarElement> slicerelements, StarElement onlyonecurrency, StarDim cyssdim, List<StarElement> excludelements, bool rowsum, StarCube cubeIn)
        {
            // The row dimension is taken from the first row subset of the data source; the row-sum
            // check below compares against it.
            StarDim rowsdim = starObjIn.LanravanObj.DataSource.RowSubsets.Subsets[0].Dim;
            // A referencing member is swapped for the member it references before any check, so
            // the branches below test the target member.
            if (mem.Reference != null)
                mem = mem.Reference;
            // In row-sum mode a row-dimension member stands for every member of the first row
            // subset, each expanded in turn. These recursive calls pass rowsum false, so they
            // can't enter this branch again, and their results are ignored: this branch always
            // returns true.
            if (rowsum && mem.Dim == rowsdim)
            {
                foreach (StarElement memel in starObjIn.LanravanObj.DataSource.RowSubsets.Subsets[0].MemsList)
                {
                    GetBasisMems(starObjIn, round, copydef, null, basislist, memel, slicerelements, onlyonecurrency, cyssdim, excludelements, false, cubeIn);
                }
                return true;
            }
            // Excluded currency or definition members add nothing to the list but still count as
            // success.
            if (excludelements != null)
            {
                if (mem.Dim.Type == EStarDimType.CURRENCY || mem.Dim.Type == EStarDimType.DEFINITION)
                {
                    foreach (StarElement element in excludelements)
                    {
                        if (mem == element)
                            return true;
                    }
                }
            }
            StarDim memdim = mem.Dim;
            // retval turns false only in the restricted-period branch, so every other branch
            // reports success.
            bool retval = true;
            // The double negative means this applies only to PERIOD members. With a DATASET slicer
            // the period itself is the basis; without one the message appears and it returns false.
            if (copydef.UseRestrictedPeriods && !(mem.Dim.Type != EStarDimType.PERIOD))
            {
                retval = false;
                StarElement basiscurrencymem = null;
                foreach (StarElement slicerel in slicerelements)
                {
                    if (slicerel.Dim.Type == EStarDimType.DATASET)
                    {
                        basiscurrencymem = mem;
                        break;
                    }
                }
                if (basiscurrencymem == null)
                {
                    string msg = ResourceExtensions.GetLocalized("EingeschränktePeriodenDatenartimKopf");
                    starObjIn.ShowMessage(msg);
                }
                else
                {
                    AddBasisMem(basislist, basiscurrencymem);
                    retval = true;
                }
            }
            else
            {
                // For forecast and prognosis on a PERIOD member, the list comes from actperiod's
                // dimension instead of the member's children, and only periods with actperiod's
                // PeriodType are taken. Recursive calls pass actperiod as null, so this applies
                // only to members passed in directly, not to their children.
                if ((copydef.DoForecast || copydef.DoPrognosis) && mem.Dim.Type == EStarDimType.PERIOD && actperiod != null)
                {
                    StarDim actualperioddim = actperiod.Dim;
                    if (round == 1)
                    {
                        // Example: months Jan to Dec with actperiod Mar add Jan, Feb and Mar,
                        // stopping at actperiod in list order.
                        foreach (StarElement Loopmem in actualperioddim.Mems)
                        {
                            if (Loopmem.PeriodType == actperiod.PeriodType)
                            {
                                AddBasisMem(basislist, Loopmem);
                            }
                            if (Loopmem == actperiod)
                                break;
                        }
                    }
                    else
                    {
                        foreach (StarElement Loopmem in actualperioddim.Mems)
                        {
                            // This round orders by ElementTempIndex, not by position in the list,
                            // and doesn't stop early.
                            if (Loopmem.ElementTempIndex > actperiod.ElementTempIndex && Loopmem.PeriodType == actperiod.PeriodType)
                            {
                                AddBasisMem(basislist, Loopmem);
                            }
                        }
                    }
                }
                else if (copydef.DoForecast && mem.Dim.Type == EStarDimType.YEAR && round == 2)
                {
                    try
                    {
                        // TempSmallDimID is parsed as a 16-bit number and the element one position
                        // before it is taken; e.g. "7" gives index 6, and values below 2 add
                        // nothing. A value that can't be parsed throws, is logged, and nothing is
                        // added.
                        int idx = System.Convert.ToInt16(mem.TempSmallDimID) - 1;
                        if (idx > 0)
                        {
                            StarElement descendant = mem.Dim.Elements[idx];
                            AddBasisMem(basislist, descendant);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(ex);
                    }
                }
                else if (copydef.DoPrognosis && mem.Dim.Type == EStarDimType.DATASET && round == 2 && !string.IsNullOrEmpty(copydef.SecondDatasetId))
                {
                    // For prognosis in round 2, a DATASET member is replaced by the
                    // SecondDatasetId member; an id that isn't found adds nothing.
                    StarElement scenariomem = mem.Dim.MemByID(copydef.SecondDatasetId);
                    if (scenariomem != null)
                    {
                        AddBasisMem(basislist, scenariomem);
                    }
                }
                else if (mem.Children != null && cubeIn.Type != EStarCubeType.MemberTable)
                {
                    // Members with children are replaced by their descendants, and the recursion
                    // continues until members without children, so only leaves reach basislist.
                    // Cubes of type MemberTable skip this and keep the member itself.
                    foreach (StarElement Loopmem in mem.Children)
                    {
                        GetBasisMems(starObjIn, round, copydef, null, basislist, Loopmem, slicerelements, onlyonecurrency, cyssdim, excludelements, rowsum, cubeIn);
                    }
                }
                else
                {
                    // Leaves, and every member of a MemberTable cube, go into the list as they
                    // are.
                    AddBasisMem(basislist, mem);
                    if (mem.Children != null && cubeIn.Type != EStarCubeType.MemberTable)
                    {
                        foreach (StarElement Loopmem in mem.Children)
                        {
                            GetBasisMems(starObjIn, round, copydef, null, basislist, Loopmem, slicerelements, onlyonecurrency, cyssdim, excludelements, rowsum, cubeIn);
                        }
                    }
                }
            }
            //nur bei writecube
            if (onlyonecurrency != null && memdim.Type == EStarDimType.CURRENCY && cyssdim == memdim)
            {
                // Only the member itself is removed, as added by the leaf branch; children added
                // by recursion are checked in their own calls, which receive the same
                // onlyonecurrency and cyssdim.
                if (mem.GetLanravanCurrencyMem(cubeIn) != onlyonecurrency)
                    basislist.Remove(mem);
            }
            return retval;
        }
        /// <summary>
        /// Stores mem.Reference instead of mem when one is set; duplicates aren't filtered, so
        /// CrossjoinSize counts them.
        /// </summary>
        private static void AddBasisMem(List<StarElement> basislist, StarElement mem)
        {
            if (mem.Reference != null)
                mem = mem.Reference;
            basislist.Add(mem);
        }

        /// <summary>
        /// Shallow copy: a new list holding the same member objects. Null or empty input gives an
        /// empty list, so callers never get null back.
        /// </summary>
        private static List<StarElement> CloneListOfStarElements(List<StarElement> listIn)
        {
            var listOut = new List<StarElement>();
            if (listIn != null && listIn.Count > 0)
            {
                foreach (StarElement OrigListMem in listIn)
                {
                    listOut.Add(OrigListMem);
                }
            }
            return listOut;
        }

        /// <summary>
        /// Keeps one member per dimension, compared by DimId without the view part. With
        /// overwriteIn true, the last existing member of elementIn's dimension is removed and
        /// elementIn appended at the end. With false, an existing one stays and elementIn is
        /// ignored. Example: [Year 2023, Var A] plus Year 2024 with overwrite gives [Var A, Year
        /// 2024].
        /// </summary>
        private static void AddMemToCollection(List<StarElement> starElementCollectionIn, StarElement elementIn, bool overwriteIn)
        {
            int count = -1;
            int current = 0;
            foreach (StarElement MemCol in starElementCollectionIn)
            {
                if (elementIn.Dim.DimId.EqualsWoView(MemCol.Dim.DimId))
                {
                    if (!overwriteIn)
                        return;
                    else
                        count = current;
                }
                current++;
            }
            if (count >= 0)
                starElementCollectionIn.RemoveAt(count);
            starElementCollectionIn.Add(elementIn);
        }

        /// <summary>
        /// Builds the member tuple of one grid cell: the slicers, each replaced by the splash
        /// cell's member of the same dimension when it has one. Then come the column member with
        /// the column format's overrides and the row member. Returns an empty list when called from
        /// input on a basis cell or when the dataset check fails. isOk turns false when a column or
        /// row definition has no member ids.
        /// </summary>
        internal static List<StarElement> BuildPlannerElements(ITableViewControl pmTableViewControl, StarCube aktCubeIn, ITableObj starLightLanravanObj, StarDataCell splashDataCell, ColRowDefinition colDefinition, ColRowDefinition rowDefinition, bool calledFromInputIn, out bool isBasis, out bool isOk)
        {
            isOk = true;
            isBasis = false;
            // isBasis is only asked of the control when the dataset marks its slicers as basis;
            // otherwise it stays false.
            if (pmTableViewControl.ActualAllPowerResult.StarDataset.isSlicersBasis)
            {
                isBasis = pmTableViewControl.IsBasis(colDefinition, rowDefinition);
            }
            List<StarElement> outputElements = new List<StarElement>();
            // & binds tighter than ||, so this reads as (calledFromInputIn and isBasis) or dataset
            // not ok; both operands of & are plain bools, so not short-circuiting changes nothing.
            if (calledFromInputIn & isBasis || !LanravanObjHelper.DatasetOk(starLightLanravanObj))
                return outputElements;
            StarCube actCube = aktCubeIn;
            if (actCube != null)
            {
                StarElement[] actSlicers = pmTableViewControl.ActualAllPowerResult.StarDataset.Slicers;
                List<StarElement> actSlicersList = new List<StarElement>();
                for (int i = 0; i < actSlicers.Length; i++)
                {
                    actSlicersList.Add(actSlicers[i]);
                }
                // A missing splash cell becomes an empty one for the current cube, so every slicer
                // below is added unchanged.
                if (splashDataCell == null)
                {
                    splashDataCell = new StarDataCell()
                    {
                        CubeId = actCube.CubeId,
                        ElementIds = new List<ElementId>()
                    };
                }
                // Element ids whose DimId matches no cube dimension are removed from the passed
                // cell object itself. The loop runs over a copy so that Remove doesn't break the
                // foreach. This test uses full DimId Equals, while the matching below uses
                // EqualsWoView.
                if (actCube.Dims != null && actCube.Dims.Count != splashDataCell.ElementIds.Count)
                {
                    //try to fix the problem by removing ids which have no querrying dims but are in cellvalue
                    foreach (ElementId tempel in new List<ElementId>(splashDataCell.ElementIds))
                    {
                        bool lastel = false;
                        foreach (StarDim tempdim in actCube.Dims)
                        {
                            if (tempdim.DimId.Equals(tempel.DimId))
                            {
                                lastel = true;
                                break;
                            }
                        }
                        if (!lastel)
                        {
                            splashDataCell.ElementIds.Remove(tempel);
                        }
                    }
                }
                if (splashDataCell != null && splashDataCell.ElementIds != null)
                {
                    // Each slicer contributes exactly one member: the cell's member for the
                    // slicer's dimension if there is one (the first matching id wins), otherwise
                    // the slicer itself. A slicer without a Dim is added as is.
                    foreach (StarElement ActSlicer in actSlicersList)
                    {
                        bool notfoundSlicer = false;
                        for (int i = 0; i < splashDataCell.ElementIds.Count; i++)
                        {
                            if (ActSlicer.Dim != null && ActSlicer.Dim.DimId.EqualsWoView(splashDataCell.ElementIds[i].DimId))
                            {
                                StarElement FittingEl = actCube.DimByID(splashDataCell.ElementIds[i].DimId).GetElementById(splashDataCell.ElementIds[i].ID);
                                outputElements.Add(FittingEl);
                                notfoundSlicer = true;
                                break;
                            }
                        }
                        if (!notfoundSlicer)
                            outputElements.Add(ActSlicer);
                    }
                }
                if (colDefinition != null)
                {
                    // Only the first id of the column tuple and the first column dimension of the
                    // dataset are used.
                    if (colDefinition.MemIdTupel != null && colDefinition.MemIdTupel.Count > 0)
                    {
                        string memId = colDefinition.MemIdTupel[0];
                        DimId coldimId = pmTableViewControl.ActualAllPowerResult.StarDataset.ColDimIDs[0];
                        StarDim actdim = actCube.DimByID(coldimId);
                        if (actdim != null)
                        {
                            StarElement column = actdim.GetElementById(memId);
                            if (column != null)
                            {
                                // When the column format lists other members, its member for the
                                // column's dimension is added; without one, the column member is
                                // added.
                                if (colDefinition.FormatStarUltimateColRow != null && colDefinition.FormatStarUltimateColRow.OtherElements != null &&
                                    colDefinition.FormatStarUltimateColRow.OtherElements.ElementIds != null &&
                                    colDefinition.FormatStarUltimateColRow.OtherElements.ElementIds.Count > 0)
                                {
                                    bool found = false;
                                    for (int i = 0; i < colDefinition.FormatStarUltimateColRow.OtherElements.ElementIds.Count; i++)
                                    {
                                        if (column.Dim.DimId.EqualsWoView(colDefinition.FormatStarUltimateColRow.OtherElements.ElementIds[i].DimId))
                                        {
                                            StarElement FittingEl = actCube.DimByID(colDefinition.FormatStarUltimateColRow.OtherElements.ElementIds[i].DimId).GetElementById(colDefinition.FormatStarUltimateColRow.OtherElements.ElementIds[i].ID);
                                            outputElements.Add(FittingEl);
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                        outputElements.Add(column);
                                }
                                // The splash cell's member for the column's dimension is added in
                                // place of the column; there is no break, so every matching id
                                // adds its member.
                                if (splashDataCell != null && splashDataCell.ElementIds != null && splashDataCell.ElementIds.Count > 0)
                                {
                                    bool takecolel = false;
                                    for (int i = 0; i < splashDataCell.ElementIds.Count; i++)
                                    {
                                        if (column.Dim.DimId.EqualsWoView(splashDataCell.ElementIds[i].DimId))
                                        {
                                            StarElement FittingEl = actCube.DimByID(splashDataCell.ElementIds[i].DimId).GetElementById(splashDataCell.ElementIds[i].ID);
                                            outputElements.Add(FittingEl);
                                            takecolel = true;
                                        }
                                    }
                                    if (!takecolel)
                                        outputElements.Add(column);
                                }
                            }
                            // Each format override replaces the first member of the matching
                            // dimension type. The break right after Remove and Add is what keeps
                            // the foreach valid after the list changes, and the replacement moves
                            // to the end of the list.
                            if (colDefinition.FormatStarUltimateColRow != null)
                            {
                                // PeriodId selects an absolute period member by id.
                                if (!string.IsNullOrEmpty(colDefinition.FormatStarUltimateColRow.PeriodId))
                                {
                                    foreach (StarElement Loopel in outputElements)
                                    {
                                        if (Loopel.Dim.Type == EStarDimType.PERIOD)
                                        {
                                            StarElement periodel = Loopel.Dim.GetElementById(colDefinition.FormatStarUltimateColRow.PeriodId);
                                            try
                                            {
                                                if (periodel != null)
                                                {
                                                    outputElements.Remove(Loopel);
                                                    outputElements.Add(periodel);
                                                    break;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                Logger.Log(ex.ToString());
                                            }
                                        }
                                    }
                                }

                                // Runs after the PeriodId step, so the offset applies to the
                                // period that step may already have put in place.
                                if (colDefinition.FormatStarUltimateColRow.PeriodOffset != 0)
                                {
                                    foreach (StarElement Loopel in outputElements)
                                    {
                                        if (Loopel.Dim.Type == EStarDimType.PERIOD)
                                        {
                                            StarElement periodel = Loopel.Dim.DimElementWithOffset(Loopel, colDefinition.FormatStarUltimateColRow.PeriodOffset);
                                            try
                                            {
                                                if (periodel != null)
                                                {
                                                    outputElements.Remove(Loopel);
                                                    outputElements.Add(periodel);
                                                    break;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                Logger.Log(ex.ToString());
                                            }
                                        }
                                    }
                                }

                                // The year offset works the same way on the first YEAR member.
                                if (colDefinition.FormatStarUltimateColRow.YearOffset != 0)
                                {
                                    foreach (StarElement Loopel in outputElements)
                                    {
                                        if (Loopel.Dim.Type == EStarDimType.YEAR)
                                        {
                                            StarElement yearofel = Loopel.Dim.DimElementWithOffset(Loopel, colDefinition.FormatStarUltimateColRow.YearOffset);
                                            try
                                            {
                                                if (yearofel != null)
                                                {
                                                    outputElements.Remove(Loopel);
                                                    outputElements.Add(yearofel);
                                                    break;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                Logger.Log(ex.ToString());
                                            }
                                        }
                                    }
                                }

                                // VariableId replaces the first VARIABLE member by id.
                                if (!string.IsNullOrEmpty(colDefinition.FormatStarUltimateColRow.VariableId))
                                {
                                    foreach (StarElement Loopel in outputElements)
                                    {
                                        if (Loopel.Dim.Type == EStarDimType.VARIABLE)
                                        {
                                            StarElement varel = Loopel.Dim.GetElementById(colDefinition.FormatStarUltimateColRow.VariableId);
                                            try
                                            {
                                                if (varel != null)
                                                {
                                                    outputElements.Remove(Loopel);
                                                    outputElements.Add(varel);
                                                    break;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                Logger.Log(ex.ToString());
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                    else
                    {
                        // A column definition without member ids marks the result as not ok, and
                        // the row member is then skipped.
                        isOk = false;
                    }
                }
                if (rowDefinition != null)
                {
                    if (rowDefinition.MemIdTupel != null && rowDefinition.MemIdTupel.Count > 0)
                    {
                        string rowtupel = rowDefinition.MemIdTupel[0];
                        // The row member is added only while isOk holds, so a column without ids
                        // also drops the row.
                        if (isOk)
                        {
                            DimId rowdimId = pmTableViewControl.ActualAllPowerResult.StarDataset.RowDimIDs[0];
                            // The row member is looked up in the dataset's first row dimension by
                            // the first id of the row tuple.
                            StarElement row = actCube.DimByID(rowdimId).GetElementById(rowtupel);
                            if (row != null)
                            {
                                // The splash cell's member for the row's dimension is added in
                                // place of the row; every matching id adds its member.
                                if (splashDataCell != null && splashDataCell.ElementIds != null)
                                {
                                    bool foundrow = false;
                                    for (int i = 0; i < splashDataCell.ElementIds.Count; i++)
                                    {
                                        if (row.Dim.DimId.EqualsWoView(splashDataCell.ElementIds[i].DimId))
                                        {
                                            StarElement FittingEl = actCube.DimByID(splashDataCell.ElementIds[i].DimId).GetElementById(splashDataCell.ElementIds[i].ID);
                                            outputElements.Add(FittingEl);
                                            foundrow = true;
                                        }
                                    }
                                    if (!foundrow)
                                        outputElements.Add(row);
                                }
                                // Runs after the splash-cell step and independently of it: the row
                                // format's member for the row's dimension is added, or the row
                                // itself when none matches.
                                if (rowDefinition.FormatStarUltimateColRow != null && rowDefinition.FormatStarUltimateColRow.OtherElements != null && rowDefinition.FormatStarUltimateColRow.OtherElements.ElementIds != null && rowDefinition.FormatStarUltimateColRow.OtherElements.ElementIds.Count > 0)
                                {
                                    bool foundrow = false;
                                    for (int i = 0; i < rowDefinition.FormatStarUltimateColRow.OtherElements.ElementIds.Count; i++)
                                    {
                                        if (row.Dim.DimId.EqualsWoView(rowDefinition.FormatStarUltimateColRow.OtherElements.ElementIds[i].DimId))
                                        {
                                            StarElement FittingEl = actCube.DimByID(rowDefinition.FormatStarUltimateColRow.OtherElements.ElementIds[i].DimId).GetElementById(rowDefinition.FormatStarUltimateColRow.OtherElements.ElementIds[i].ID);
                                            outputElements.Add(FittingEl);
                                            foundrow = true;
                                            break;
                                        }
                                    }
                                    if (!foundrow)
                                        outputElements.Add(row);
                                }

                            }
                        }
                    }
                    else
                    {
                        // A row definition without member ids marks the result as not ok.
                        isOk = false;
                    }
                }
            }

            return outputElements;
        }

        /// <summary>
        /// Returns the dataset's column definition at colIndexIn when the index lies within the
        /// grid model's ColumnCount, otherwise null; the grid is obtained from the control and cast
        /// with as.
        /// </summary>
        private static ColRowDefinition FindColDef(ITableViewControl datagrid, int colIndexIn)
        {
            GridControl theGrid = datagrid.GetGrid() as GridControl;
            if (colIndexIn > -1 && colIndexIn < theGrid.Model.ColumnCount)
            {
                return datagrid.ActualAllPowerResult.StarDataset.Cols[colIndexIn];
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Finds the row definition by GridRowIndex, its position in the grid, not by array
        /// position; the first match wins, and null comes back when Rows is null or nothing
        /// matches.
        /// </summary>
        private static ColRowDefinition FindRowDef(ITableObj starLightLanravanObj, int rowIndexIn)
        {
            ColRowDefinition rowdef = null;
            if (starLightLanravanObj.TableView.ActualAllPowerResult.StarDataset.Rows != null)
            {
                foreach (var rowLoopVar in starLightLanravanObj.TableView.ActualAllPowerResult.StarDataset.Rows)
                {
                    if (rowIndexIn == rowLoopVar.GridRowIndex)
                    {
                        rowdef = rowLoopVar;
                        break;
                    }
                }
            }
            return rowdef;
        }

        /// <summary>
        /// The optional empty entry carries a null DataContext. No item is selected afterwards.
        /// With onlyLocalized, elements without translated captions are left out.
        /// </summary>
        internal static void AddAllComboItems(StarDim datasetDim, ComboBox comboIn, bool allowEmpty = false, bool onlyLocalized = false)
        {
            // The empty entry is added first, so it sits at index 0 before every element.
            if (allowEmpty)
            {
                ComboBoxItem cb3 = new ComboBoxItem()
                {
                    Content = ResourceExtensions.GetLocalized("EFilterCondition.None"),
                    DataContext = null
                };
                _ = comboIn.Items.Add(cb3);
            }
            // Items are appended to whatever the combo box already holds; each element's Caption
            // is shown, and the element itself is kept in DataContext so a selection can be mapped
            // back to it.
            foreach (StarElement actElement in datasetDim.Elements)
            {
                if (onlyLocalized && (actElement.Captions == null || actElement.Captions.Count == 0))
                {
                    continue;
                }
                ComboBoxItem cb2 = new ComboBoxItem()
                {
                    Content = actElement.Caption,
                    DataContext = actElement
                };
                _ = comboIn.Items.Add(cb2);
            }
            comboIn.SelectedIndex = -1;
        }
    }
