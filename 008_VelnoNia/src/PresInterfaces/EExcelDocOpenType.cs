/*
 * Lists the ways an Excel document can be opened, numbered from 0 for LocalSheet to 14.
 */
namespace VelnoNia.PresInterfaces
{
    public enum EExcelDocOpenType
    {
        LocalSheet,
        ConvertSheet,
        /// <summary>
        /// LanravanRepository below shares this value, 2, so a switch cannot case on both.
        /// </summary>
        RepositorySheet,
        TableDef,
        LocalSheetRecalc,
        UniveralFile,
        Image,
        StaticXls,
        Intern,
        Extern,
        ExcelDocked,
        ExcelDockedInButtonPanel,
        ExcelInternalDocking,
        ExcelInternalDockingBottom,
        ExcelWithoutButtonPanelDocked,
        // the presentation's name for a sheet from the repository
        LanravanRepository = RepositorySheet
    }
}
