/*
 * Collects the dimensions and views to offer as slicers for a set of slicer elements, dropping
 * duplicates. InitializeSlicerDimsToBeShown adds the views of each slicer's dimension. If any
 * slicer has no dimension, FixMissingDimsAndAddToSlicersDimsToBeShown then resolves one from the
 * dataset's slicer dim ids, adds its views too, and writes it back onto the matching slicer
 * element.
 */
using System.Linq;
using System.Threading.Tasks;
using VelnoNia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.CommonControls.Controls.Subset
{
    /// <summary>
    /// Class Subset Helper
    /// </summary>
    public class SubsetHelper
    {
        private readonly IStarHelper _starHelper;
        /// <summary>
        /// Read only for its dataset's SlicerDimIds, when some slicer lacks a dimension.
        /// </summary>
        private readonly AllPowerResult _allPowerResult;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubsetHelper"/> class.
        /// </summary>
        /// <param name="starHelper">The star helper.</param>
        /// <param name="allPowerResult">The all power result.</param>
        public SubsetHelper(IStarHelper starHelper, AllPowerResult allPowerResult)
        {
            _starHelper = starHelper;
            _allPowerResult = allPowerResult;
        }

        /// <summary>
        /// Initializes the slicer dims to be shown.
        /// </summary>
        /// <param name="slicers">The slicers.</param>
        /// <returns>Task&lt;StarDims&gt;.</returns>
        public async Task<StarDims> InitializeSlicerDimsToBeShown(StarElement[]? slicers)
        {
            // Set when a slicer has no Dim, so the fallback pass runs once after the loop rather
            // than per slicer.
            var anyViewsAdded = false;
            var slicersToBeShown = new StarDims();
            if (slicers != null)
            {
                foreach (var slicer in slicers)
                {
                    if (slicer.Dim == null)
                    {
                        anyViewsAdded = true;
                    }
                    else
                    {
                        foreach (var view in _starHelper.GetDimsAndViews(slicer.Dim))
                        {
                            // Skips views already present, so two slicers on the same dimension
                            // contribute its views only once.
                            if (!slicersToBeShown.Contains(view))
                            {
                                slicersToBeShown.Add(view);
                            }
                        }
                    }
                }
            }

            if (anyViewsAdded)
            {
                // slicers is non-null here, because the flag can only be set inside the null check
                // above.
                FixMissingDimsAndAddToSlicersDimsToBeShown(slicers, slicersToBeShown);
            }

            // A null or empty slicers array yields an empty StarDims.
            return slicersToBeShown;
        }

        private void FixMissingDimsAndAddToSlicersDimsToBeShown(StarElement[]? slicers, StarDims pmSlicersToBeShown)
        {
            var slicerDimIdses = _allPowerResult.StarDataset.SlicerDimIds;
            if (slicerDimIdses != null && slicerDimIdses.Length > 0)
            {
                foreach (var slicerDimIdse in slicerDimIdses)
                {
                    // Slicer oder StackDim
                    var baseDim = _starHelper.GetDimFromDimId(slicerDimIdse, true);

                    // evtl Views dazu
                    foreach (var view in _starHelper.GetDimsAndViews(baseDim))
                    {
                        if (!pmSlicersToBeShown.Contains(view))
                        {
                            pmSlicersToBeShown.Add(view);
                        }
                    }

                    // Picks the first slicer with no Dim whose TempSmallDimID and ViewId match
                    // this id; any further matching slicer keeps a null Dim.
                    var element = slicers.Where(x => x.Dim == null && x.TempSmallDimID == slicerDimIdse.MasterId && x.ViewId == slicerDimIdse.ViewId).ToList().FirstOrDefault();
                    if (element != null)
                    {
                        // Changes the element inside the caller's array, so the caller sees the
                        // resolved dimension.
                        element.Dim = baseDim;
                    }
                }
            }
        }
    }
}
