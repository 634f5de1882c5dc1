/*
 * Declares a control that a subset dialog initialises with a cube, dimensions, subset and result,
 * and that then exposes the subset resolved from its settings.
 */
using CalvoVia;
using CalvoVia.MetaInfos;
using VelnoNia.DIalogsInterfaces;
using CalvoVia.AllPower;

namespace VelnoNia.CtrlInterfaces
{
    public interface ISubsetLevelControl
    {
        /// <summary>
        /// parentDialog ties the control back to its ISubsetDialog, so the two are used as a pair;
        /// the last three parameters are optional.
        /// </summary>
        void Init(ISubsetDialog parentDialog, StarCube pmStarCube, IQueryHelper pmQueryHelper, bool showForMultipleSlicersIn,
            IStarHelper pmStarHelper,
            StarDims pmAllStarDims, StarDimSubset pmStarDimSubset, AllPowerResult allPowerResult, StarDims slicerDimsToBeShown, AxisType axisType, bool isFromRuntime = false, bool isEditMode = false, object starSubsetExtension = null);

        /// <summary>
        /// In dieser property stehen die infos drin, die im Dialog eingestellt wurden.
        /// </summary>
        StarDimSubset ResolvedStarDimSubset { get; }
    }
}
