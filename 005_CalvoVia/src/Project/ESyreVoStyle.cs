/*
 * Styles None 0, OfficeBlue 1 and PowerDesk 2.
 */
namespace CalvoVia.Project
{
    public enum ESyreVoStyle
    {
        None,
        OfficeBlue,
        PowerDesk = 2
    }
}
