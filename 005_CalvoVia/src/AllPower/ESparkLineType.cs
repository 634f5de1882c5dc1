namespace CalvoVia.AllPower
{
    public enum ESparkLineType
    {
        Default,
        Lines,
        Bar,
        Area
    }
}
