namespace CalvoVia.AllPower
{
    /// <summary>
    /// Setting flags of a dataset column or row (ColRowDefinition.Settings, read through
    /// StarDataset.GetRowColSettings).
    /// </summary>
    public enum EStarDatasetRowColSetting
    {
        None = 0,
        SeparateBilling = 1
    }
}
