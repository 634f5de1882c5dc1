namespace CalvoVia.Compatible
{
    /// <summary>
    /// Adapter Klasse für die alte Process1 Klasse
    /// </summary>
    public static class Process1
    {
        /// <summary>
        /// Accepts the call and does nothing.
        /// </summary>
        public static void Start(string filename )
        {

        }
    }
}
