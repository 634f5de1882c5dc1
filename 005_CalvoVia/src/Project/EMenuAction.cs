/*
 * Menu actions: implicit values 0 to 15, aliases of those values, and explicit values 20 to 39
 * with gaps.
 */
namespace CalvoVia.Project
{
    public enum EMenuAction 
    {
        /// <summary>
        /// Excecute (6) is also named CallVB, Localfunctioncall and VBFunction; SetPage (1) is also
        /// named ExecuteEvent and OpenPage.
        /// </summary>
        Default, SetPage, PrintPage, ResetPage, ExcelExport, SetSlicerForAllLanravanObjects, Excecute,
        Logout, AddFavorite, DeleteFavorite, ClearFavorites, CallFavorite, PreviousPage, NextPage, BackPage,
        PrintPagePdf,
        AddCurrentPage2Favoriten = AddFavorite,
        AddFavoriteMenu = AddFavorite,
        BeendeApplication = Logout,
        CallVB = Excecute,
        /// <summary>
        /// No name has 16 to 19, 21 to 23, 25, 26, 30 to 33 or 38.
        /// </summary>
        DashboardFiledCommunication = 20,
        ExecuteEvent = SetPage,
        FavoriteFolderbutton = CallFavorite,
        Favoriton = CallFavorite,
        Form = 24,
        Localfunctioncall = Excecute,
        None = Default,
        OpenDefaultbrowser = 27,
        OpenGaif = 28,
        OpenMenuDim = 29,
        OpenPage = SetPage,
        RemoveAllFavorites = ClearFavorites,
        RemoveCurrentPageFromFavoriten = DeleteFavorite,
        RemoveFavoriteMenu = DeleteFavorite,
        ToggleLeftButtonberiste = 34,
        ToggleProjektbuttons = 35,
        ToggleRibbonBar = 36,
        ToggleToPage = 37,
        VBFunction = Excecute,
        Voidfunction = 39
    }
}
