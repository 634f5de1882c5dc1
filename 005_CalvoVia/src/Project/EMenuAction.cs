namespace CalvoVia.Project
{
    /// <summary>
    /// Default is 0; PrintPagePdf is 15 and comes last, after BackPage.
    /// </summary>
    public enum EMenuAction 
    {
        Default, SetPage, PrintPage, ResetPage, ExcelExport, SetSlicerForAllLanravanObjects, Excecute,
        Logout, AddFavorite, DeleteFavorite, ClearFavorites, CallFavorite, PreviousPage, NextPage, BackPage,
        PrintPagePdf
    }
}
