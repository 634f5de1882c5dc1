namespace VelnoNia
{
    /// <summary>
    /// Records which path asked for a page, passed to IStarMainPage.SetPageAsync.
    /// </summary>
    public enum EPageCaller
    {
        StartPage,
        SetPage,
        ResetPage,
        History,
        PdfQeue,
        NewDesignerPage,
        DesignerSetpage,
        Else,
        General,
        VB,
        FrmMain,
        DoNextEvents,
        FromRefresh,
        FavoritesPage,
        LayoutPage,
        Viewer,
        ShowFixed,
        ShowAdHoc,
        ShowInfoDialog,
        ShowQuestionDialog,
        dashboardPagesTabViewModel,

        /// <summary>
        /// Other names of the paths above: the history dialog and a click on a history entry,
        /// the serial PDF dialog, a page created in the pages tab, the designer.
        /// </summary>
        HistoryDialog = History,
        FromClickHistory = History,
        PdfSerialDialog = PdfQeue,
        pagesTabCreateNew = NewDesignerPage,
        Designer = DesignerSetpage,
        // the start page shown on the way back from ad hoc, as BuildPage names it
        Adhoc = ShowAdHoc,
    }
}
