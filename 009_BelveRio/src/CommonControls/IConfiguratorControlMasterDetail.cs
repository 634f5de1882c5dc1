namespace BelveRio.CommonControls
{
    /// <summary>
    /// View of the configurator dialog (view model: ConfiguratorControlMasterDetailViewModel).
    /// </summary>
    public interface IConfiguratorControlMasterDetail
    {
    }
}
