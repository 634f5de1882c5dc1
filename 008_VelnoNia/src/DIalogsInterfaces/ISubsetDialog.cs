/*
 * Declares a subset dialog: Init sets it up with cube, dimensions and result, IsDataOk checks the
 * input, and GetStarDimSubsets, ColDims and RowDims give back what was configured. Other members
 * hide button groups, set the title, reset after a failed dim selection and let the owner supply
 * CanExecuteOkFunc.
 */
using System;
using System.Threading.Tasks;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using VelnoNia.PresInterfaces;

namespace VelnoNia.DIalogsInterfaces
{
    public interface ISubsetDialog
    {
        /// <summary>
        /// Only the last three parameters are optional; pmStarDimSubset stays null unless an
        /// existing subset is passed.
        /// </summary>
        Task Init(StarCube starCube, IQueryHelper queryHelper, bool showForMultipleSlicersIn, IStarHelper starHelper, StarDims allStarDims, AllPowerResult allPowerResult, AxisType axisType, bool showOnlyEnglishIn = true, bool addNewSubset = true, StarDimSubset pmStarDimSubset = null);

        Task<bool> IsDataOk();

        Task<StarDimSubsets> GetStarDimSubsets();

        void RefreshDims();

        StarDims SlicerDimsToBeShown { get; set; }

        /// <summary>
        /// Die Colu.Dims, die im Dialog konfiguriert wurden.
        /// </summary>
        StarDims ColDims { get; }

        /// <summary>
        /// Die von Zeilen-Dims, die im Dialog konfiguriert wurden.
        /// </summary>
        StarDims RowDims { get; }


        void ResetWhenDimselectFailure();

        void HideLevelButtons();

        void HideTopButtons();

        void SetTitleFromExtern(string pmTitle);

        Func<bool> CanExecuteOkFunc { get; set; }

        IStarObj DocumentStarObj { get; set; }

        AllPowerResult AllPowerResult { get; set; }
    }
}
