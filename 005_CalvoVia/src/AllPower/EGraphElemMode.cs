namespace CalvoVia.AllPower
{
    /// <summary>
    /// Whether a chart lays its elements out vertically or horizontally.
    /// </summary>
    public enum EGraphElemMode
    {
        eVertical,
        eHorizontal
    }
}
