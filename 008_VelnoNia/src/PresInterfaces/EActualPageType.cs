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
        AdHocPage,

        /// <summary>
        /// Other names the views set for these pages; the home view sets ExecControlMasterDetail.
        /// </summary>
        Login = LoginPage,
        Presentation = PresentationPage,
        AdHoc = AdHocPage,
        Adhoc = AdHocPage,
        ExecControlMasterDetail = HomePage
    }
}
