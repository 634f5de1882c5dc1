namespace CalvoVia.AllPower
{
    /// <summary>
    /// The value axis a chart stacks on or a drill down starts from.
    /// </summary>
    public enum EGraphAxis
    {
        ePrimary,
        eSecondary
    }
}
