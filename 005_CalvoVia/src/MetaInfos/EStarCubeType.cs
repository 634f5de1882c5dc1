namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// Data is 0 and the default cube type; the rest follow in order up to 5.
    /// </summary>
    public enum EStarCubeType
    {
        Data,
        Attribute,
        Currency,
        Text,
        ObjectCube,
        ObjectRefCube
    }
}
