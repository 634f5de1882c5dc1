/*
 * Static helpers that read views from star metadata and return a new list each call, empty when an
 * argument is null.
 */
using System.Collections.Generic;
using System.Linq;
using CalvoVia.MetaInfos;

namespace PrinoVia.Helpers
{
    public static class StarHelperStatic
    {
        /// <summary>
        /// Keeps the dimension's allowed views that the cube's matching DimId also allows,
        /// comparing by MasterId. If the cube lists the same master dimension twice, matching views
        /// are added once per listing.
        /// </summary>
        public static List<StarView> CubeSpecificAllowedViews(StarCube pmStarCube, StarDim pmStarDim)
        {
            List<StarView> lcResult = new List<StarView>();
            if (pmStarCube != null && pmStarDim != null)
            {
                foreach (var lcDimId in pmStarCube.DimIds)
                {
                    if (lcDimId.MasterId.Equals(pmStarDim.DimId.MasterId))
                    {
                        foreach (var lcStarView in pmStarDim.AllAllowedViews)
                        {
                            if (lcDimId.AllowedViewIds.Contains(lcStarView.ViewId))
                            {
                                lcResult.Add(lcStarView);
                            }
                        }
                    }
                }
            }
            return lcResult;
        }
        /// <summary>
        /// Flattens AllAllowedViews of every dimension in order, keeping duplicates.
        /// </summary>
        public static List<StarView> DimViews(StarDims pmStarDims)
        {
            List<StarView> lcViews = new List<StarView>();
            if (pmStarDims != null)
            {
                foreach (StarDim lcStarDim in pmStarDims)
                {
                    foreach (StarView lcView in lcStarDim.AllAllowedViews)
                    {
                        lcViews.Add(lcView);
                    }
                }
            }
            return lcViews;
        }
    }
}
