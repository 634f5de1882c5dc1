/*
 * Declares the calculation side of a document panel: filling data for a star object and showing
 * its objects, taking column and row changes from the designer, and exporting or importing theme
 * items.
 */
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using CalvoVia.Server;
using CalvoVia.Themes;
using System.Collections.Generic;
using VelnoNia.PresInterfaces;

namespace VelnoNia
{
    public interface IDocPanelCalculation
    {



        void FillDataAndShowObjectsWoBuild(bool callServerFktForDataIn, IStarObj starObjIn, bool isFirstDocIn, bool calledfrompreview);
        /// <summary>
        /// Takes the same arguments as the four-argument overload plus an explicit recalculation
        /// type, which the shorter overload does not receive.
        /// </summary>
        void FillDataAndShowObjectsWoBuild(bool callServerFktForDataIn, IStarObj starObjIn, bool isFirstDocIn, bool calledfrompreview, RecalcStarAllPower.ERecalcStarAllPower recalcTypeIn);
        void FillDataAndShowObjects(bool callServerFktForDataIn, IStarObj starObjIn, bool isFirstDocIn);

        /// <summary>
        /// Besides what ChangeDesignerInfosNeu takes, this also receives a list of recalculation
        /// entries and a recalc flag.
        /// </summary>
        void ChangeStarColsAndRowsNeu(IStarObj starObjIn, StarUltimateColRows starColsIn, StarUltimateColRows starRowsIn, List<RecalcStarAllPower> savelistIn, bool recalc, bool calledFromPreviewIn, bool calcAnywayIn, bool doSaveIn);
        void ChangeDesignerInfosNeu(IStarObj starObjIn, StarUltimateColRows starColsIn, StarUltimateColRows starRowsIn, bool calledFromPreviewIn, bool calcAnywayIn, bool doSaveIn);
        void ChangeDesignerInfosWithTableDefNeu(IStarObj starObjIn, StarUltimateColRows starColsIn, StarUltimateColRows starRowsIn, PresTableDef tableDefIn, bool calledFromPreviewIn);

        void ExportThemeItem(bool dothread, ELanravanThemeItemType resTypeIn, string resIdIn, EStarUserRights rightsIn, string themeResId, string themeGroupId, string themeUserId);
        /// <summary>
        /// Import receives file names, a list of byte contents and a parent id, whereas export only
        /// names an item by type and id.
        /// </summary>
        void ImportThemeItem(bool dothread, string[] exportFileNamesIn, List<byte[]> fileContentListIn, string itemCaptionIn, EStarUserRights rightsIn, string themeResId, string themeGroupId, string themeUserId, string parentID);


    }
}
