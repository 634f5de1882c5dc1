/*
 * Lists the server types; Other, at 4, comes last.
 */
namespace VelnoNia.PresInterfaces
{
    public enum EServerType
    {
        TalveTro,
        SyreVo,
        MIKolap,
        MIKarjuna,
        Other
    }
}
