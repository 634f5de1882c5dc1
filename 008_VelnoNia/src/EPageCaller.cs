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
    }
}
