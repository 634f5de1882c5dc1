/*
 * Exposes star navigation helpers through IStarNavigationUtilitiesWrapper. Cube lookup is passed
 * on to the static StarNavigationUtilities, and the two Build methods collect the view variants of
 * one dimension in a cube from the connector's metadata. The connector is resolved in the
 * constructor, so the container must be set before this wrapper is created.
 */
using CalvoVia.AllPower;
using CalvoVia.Controls;
using CalvoVia.MetaInfos;
using VelnoNia.Helpers;
using VelnoNia;
using Unity;
using GalmeVo.WPF.StaticHelpers;

namespace GalmeVo.WPF.Presentation.Helpers;

using System;

public class StarNavigationUtilitiesWrapper : IStarNavigationUtilitiesWrapper
{
    private readonly IWcfConnector _wcfConnector;
    public StarNavigationUtilitiesWrapper() 
    {
        _wcfConnector = PresentationInstances.Container.Resolve<IWcfConnector>();
    }

    public StarCube GetActStarCube(StarDataset sdIn, MetaData miIn)
    {
        return StarNavigationUtilities.GetActStarCube(sdIn, miIn);
    }

    /// <summary>
    /// For each cube DimId with the input's MasterId, this adds one dimension per allowed view
    /// except the input's own ViewId, then returns the same collection it was given. For views V1,
    /// V2, V3 and input view V2, it adds V1 and V3. A null dimension, DimId or cube returns the
    /// collection unchanged.
    /// </summary>
    public StarDims BuildAllViewDimsForOneDimInCubeWoDimItself(StarDims allViewDimsForOneDimInCubeWoDimItself, StarCube starCubeIn, StarDim starDimIn)
    {
        if (starDimIn == null || starDimIn.DimId == null || starCubeIn == null) return allViewDimsForOneDimInCubeWoDimItself;


        foreach (DimId dimId in starCubeIn.DimIds)
        {
            if (starDimIn.DimId.MasterId.Equals(dimId.MasterId) && dimId.AllowedViewIds != null && dimId.AllowedViewIds.Count > 0)
            {
                foreach (string viewIdIt in dimId.AllowedViewIds)
                {
                    if (!viewIdIt.Equals(starDimIn.DimId.ViewId))
                    {
                        var newStarDim = _wcfConnector.ExtendedUserInfos.MetaData.Dims.GetDimFromIdAndViewId(starDimIn, viewIdIt);                        
                        allViewDimsForOneDimInCubeWoDimItself.Add(newStarDim);
                    }
                }
            }
        }
        return allViewDimsForOneDimInCubeWoDimItself;
    }

    /// <summary>
    /// Same as above, but the input's own view is included, so V1, V2 and V3 are all added.
    /// </summary>
    public StarDims BuildAllViewDimsForOneDimInCube(StarDims allViewDimsForOneDimInCubeIn, StarCube starCubeIn, StarDim starDimIn)
    {
        if (starDimIn == null || starDimIn.DimId == null || starCubeIn == null) return allViewDimsForOneDimInCubeIn;

        foreach (DimId dimId in starCubeIn.DimIds)
        {
            if (starDimIn.DimId.MasterId.Equals(dimId.MasterId) && dimId.AllowedViewIds != null && dimId.AllowedViewIds.Count > 0)
            {
                foreach (string viewIdIt in dimId.AllowedViewIds)
                {
                    var newStarDim = _wcfConnector.ExtendedUserInfos.MetaData.Dims.GetDimFromIdAndViewId(starDimIn, viewIdIt);
                    allViewDimsForOneDimInCubeIn.Add(newStarDim);
                }
            }
        }

        return allViewDimsForOneDimInCubeIn;
    }
}
