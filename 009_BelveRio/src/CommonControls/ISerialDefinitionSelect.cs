namespace BelveRio.CommonControls
{
    /// <summary>
    /// View of the serial definition selection dialog (view model: SerialDefinitionsSelectViewModel).
    /// </summary>
    public interface ISerialDefinitionSelect
    {
    }
}
