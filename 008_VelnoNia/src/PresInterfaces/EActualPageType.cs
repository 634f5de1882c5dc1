namespace VelnoNia.PresInterfaces
{
    /// <summary>
    /// Members take values 0 to 4 in order; inserting or reordering changes every later value.
    /// </summary>
    public enum EActualPageType
    {
        MainPage,
        HomePage,
        LoginPage,
        PresentationPage,
        AdHocPage
    }
}
