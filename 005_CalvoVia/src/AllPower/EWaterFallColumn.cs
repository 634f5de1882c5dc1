namespace CalvoVia.AllPower
{
    public enum EWaterFallColumn
    {
        Base,
        Add,
        Decrease,
        Auto
    }
}
