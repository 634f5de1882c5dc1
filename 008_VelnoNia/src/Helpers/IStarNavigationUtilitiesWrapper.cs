/*
 * Declares helpers that get the active StarCube for a dataset and its metadata, and build StarDims
 * for one StarDim in a cube in two variants sharing one parameter list.
 */
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;

namespace VelnoNia.Helpers
{
    public interface IStarNavigationUtilitiesWrapper
    {
        StarCube GetActStarCube(StarDataset sdIn, MetaData miIn);

        StarDims BuildAllViewDimsForOneDimInCubeWoDimItself(
            StarDims allViewDimsForOneDimInCubeWoDimItself, StarCube starCubeIn, StarDim starDimIn);

        StarDims BuildAllViewDimsForOneDimInCube(
            StarDims allViewDimsForOneDimInCubeWoDimItself, StarCube starCubeIn, StarDim starDimIn);
    }
}
