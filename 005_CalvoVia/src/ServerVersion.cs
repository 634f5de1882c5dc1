/*
 * Static version constants for the server and clients: an integer current version and minimum
 * version, display strings built from VersionDate, and version numbers for cached elements, pages,
 * the repository and documents.
 */
#region using


#endregion

namespace CalvoVia
{
    public static class ServerVersion
    {
        public static int ActualVersion = 60000036;
        public static int MinVersion = 50000036;

        public static string VersionDate = "07.04.2025";


        /// <summary>
        /// Static field initializers run in textual order, so VersionDate is already set here. The
        /// string is built once, and later changes to VersionDate do not update it.
        /// </summary>
        public static string MobileVersion = "mobile for iPad 6.4.0  " + VersionDate; //ipad, android, win tablet, ...

        public static string MobileVersionIPhone = "LANRAVAN.mobile 6.4.0";

        public static string WcfVersionNumber = "";
        /// <summary>
        /// Built from WcfVersionNumber and VersionDate as they stand when the type is initialised.
        /// Assigning WcfVersionNumber later leaves this string unchanged.
        /// </summary>
        public static string WcfVersion = "LANRAVAN Application Server " + WcfVersionNumber + " - " + VersionDate;


        public static string CachedElementsVersion = "3124";
        public static string CachedPageVersion = "3117";

        //Updating IPad/Iphone/Windows Phone-Server-Repository if necessary
        public static int RepositoryProjectVersion = 3118;
        public static int RepositoryPageVersion = 3117;
        public static int DocumentsVersion = 3117;
    }
}
