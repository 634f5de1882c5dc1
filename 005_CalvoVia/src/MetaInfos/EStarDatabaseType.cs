/*
 * Database kinds with sparse values 0, 4, 8, 9 and 10; casting 1 to 3 or 5 to 7 gives unnamed
 * values.
 */
namespace CalvoVia.MetaInfos
{
    public enum EStarDatabaseType 
    { Lanravan = 0, netLanravan = 4, ODBO = 8, MIKREPORT = 9, NETMIK = 10  }
}
