/*
 * Prepares data for a selected serial print definition. LoadPages filters the available pages down
 * to those named in the definition. LoadSubsets builds captioned subset entries for one print
 * definition entry; when a subset's elements are missing, it fetches them through the WCF
 * connector and stores the fetched subset back into the definition. Subsets whose dimension the
 * main page cannot find are left out of the result.
 */
using BelveRio.Models;
using VelnoNia;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.SerialPdf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BelveRio.Helpers.SerialPrinting
{
    public static class PrintDefinitionAdditionalDataLoader
    {
        /// <summary>
        /// Keeps the order of pages and matches each page's Text against the PresPageName of every
        /// print definition entry; a page named by several entries is still added once, and names
        /// with no matching page are ignored.
        /// </summary>
        internal static List<PageNameExtension> LoadPages(PrintDefinitionExtended selectedSerialPrintDefinition, ObservableCollection<PageNameExtension> pages)
        {
            var lcPageList = new List<PageNameExtension>();
            // Contains on this array uses ordinal string equality, so page names must match
            // exactly, including case.
            var tmpPDFNames = selectedSerialPrintDefinition.PrintDefs.Select(x => x.PresPageName).ToArray();
            var pClPMPages = pages.Count;
            for (int i = 0; i < pClPMPages; i++)
            {
                PageNameExtension lcPage = pages[i];
                if (tmpPDFNames.Contains(lcPage.Text))
                    lcPageList.Add(lcPage);
            }
            return lcPageList;
        }

        /// <summary>
        /// Returns one StarSubsetExtension per subset of the entry at selectedPageIndex whose
        /// elements are non-empty and whose dimension the main page knows. A null PrintDefs or
        /// Subsets, or an index out of range, yields an empty list.
        /// </summary>
        public static List<StarSubsetExtension> LoadSubsets(IStarMainPage starMainPage, IWcfConnector wcfConnector, PrintDefinitionExtended selectedSerialPrintDefinition, int selectedPageIndex, int selectedDefIndex)
        {
            List<StarSubsetExtension> subsetList = new List<StarSubsetExtension>();
            if (selectedSerialPrintDefinition.PrintDefs != null
                && selectedSerialPrintDefinition.PrintDefs.Count > selectedPageIndex
                && selectedPageIndex >= 0
                && selectedSerialPrintDefinition.PrintDefs[selectedPageIndex].Subsets != null)
            {
                var tmpSubsetCount = selectedSerialPrintDefinition.PrintDefs[selectedPageIndex].Subsets.Count;
                // tmpSubset holds the print definition entry, not a subset; its Subsets list is
                // read and written below.
                var tmpSubset = selectedSerialPrintDefinition.PrintDefs[selectedPageIndex];
                for (int subIdx = 0; subIdx < tmpSubsetCount; subIdx++)
                {
                    StarSubset lcTmpSubset = tmpSubset.Subsets[subIdx];
                    // A subset without elements is fetched from the server, with a request id
                    // built from the subset index, page index and definition caption, e.g.
                    // subIndex2.pageIndex0.<caption>.
                    if (lcTmpSubset.SubsetElements == null)
                    {
                        //we need to load subset elements first
                        var lcPresItemInfos = new PresItemInfos() { SubsetID = $"subIndex{subIdx}.pageIndex{selectedPageIndex}.{selectedSerialPrintDefinition.Caption}", ItemSource = PresItemInfos.EItemSource.Serial };
                        StarSubset tmpLoadedSubset = wcfConnector.CallGetPdfSubsetElements(lcTmpSubset, lcPresItemInfos);
                        // Writes the loaded subset back into the definition at selectedPageIndex,
                        // so later calls can skip the load.
                        tmpSubset.Subsets[subIdx] = tmpLoadedSubset;
                        // Only a fetched subset with at least one element is captioned; an empty
                        // fetch stays stored in the definition but is left out of the result.
                        if (tmpLoadedSubset.SubsetElements != null && tmpLoadedSubset.SubsetElements.Count > 0)
                        {
                            // The dimension is taken from the first element's master id and looked
                            // up on the main page; if the lookup returns null, the subset is
                            // dropped from the list.
                            var lcDimId = new DimId() { MasterId = tmpLoadedSubset.SubsetElements[0].DimId.MasterId };
                            var lcPresSubsetDim = starMainPage.GetDimByMasterId(lcDimId);
                            if (lcPresSubsetDim != null)
                            {
                                // Copies the master id onto the subset itself, so the subset
                                // carries its dimension from here on.
                                tmpLoadedSubset.DimId.MasterId = lcDimId.MasterId;
                                string tmpCaption = "";
                                // Caption example: a dimension captioned Region with 3 elements
                                // gives "Dimension: Region - 3 Subsetelemente"; with one element,
                                // the singular form is used.
                                if (tmpLoadedSubset.SubsetElements.Count > 1)
                                    tmpCaption ="Dimension: " + lcPresSubsetDim.Caption + " - " + tmpLoadedSubset.SubsetElements.Count + " Subsetelemente";
                                else
                                    tmpCaption = "Dimension: " + lcPresSubsetDim.Caption + " - " + tmpLoadedSubset.SubsetElements.Count + " Subsetelement";
                                subsetList.Add(new StarSubsetExtension(tmpLoadedSubset, tmpCaption));
                            }
                        }
                    }
                    else
                    {
                        // A subset that already has elements is used as it is, with no server
                        // call.
                        StarSubset lcStarSubset = lcTmpSubset;
                        if (lcStarSubset.SubsetElements != null
                            && lcStarSubset.SubsetElements.Count > 0)
                        {
                            var lcTmpDimMasterId = string.Empty;
                            // With no master id on the first element, the id is derived from the
                            // part of its element id before the dot, but only when that id splits
                            // into exactly two parts; e.g. "7.42" gives "7", while "7.4.2" derives
                            // nothing.
                            if (lcStarSubset.SubsetElements[0].DimId.MasterId == null)
                            {
                                try
                                {
                                    var tmpArray = lcStarSubset.SubsetElements[0].ElementId.Split('.');
                                    if (tmpArray.Length == 2)
                                        lcTmpDimMasterId = tmpArray[0];
                                }
                                catch (Exception)
                                {
                                    // If reading ElementId throws, for instance when it is null,
                                    // the same split is tried on Element.ID instead.
                                    var tmpArray = lcStarSubset.SubsetElements[0].Element.ID.Split('.');
                                    if (tmpArray.Length == 2)
                                        lcTmpDimMasterId = tmpArray[0];
                                }
                            }
                            else
                                lcTmpDimMasterId = lcStarSubset.SubsetElements[0].DimId.MasterId;

                            // Whatever id was derived is looked up on the main page; a null result
                            // skips the subset.
                            var lcDimId = new DimId() { MasterId = lcTmpDimMasterId };
                            var lcPresSubsetDim = starMainPage.GetDimByMasterId(lcDimId);
                            if (lcPresSubsetDim != null)
                            {
                                // Writes the resolved master id onto the subset before it is
                                // wrapped for the list.
                                lcStarSubset.DimId.MasterId = lcDimId.MasterId;
                                string tmpCaption = "";
                                if (lcStarSubset.SubsetElements.Count > 1)
                                    tmpCaption = "Dimension: " + lcPresSubsetDim.Caption + " - " + lcStarSubset.SubsetElements.Count + " Subsetelemente";
                                else
                                    tmpCaption = "Dimension: " + lcPresSubsetDim.Caption + " - " + lcStarSubset.SubsetElements.Count + " Subsetelement";
                                subsetList.Add(new StarSubsetExtension(lcStarSubset, tmpCaption));
                            }
                        }
                    }
                }
            }
            // Entries come back in subset order, without those that have no elements or no known
            // dimension.
            return subsetList;
        }


    }
}
