using System.Collections.Generic;

namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// Collection of database objects as a List.
    /// </summary>
    public class StarDatabases : List<StarDatabase>
    {
    }
}
