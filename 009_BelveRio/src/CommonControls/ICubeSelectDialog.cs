namespace BelveRio.CommonControls
{
    /// <summary>
    /// View of the cube selection dialog.
    /// </summary>
    public interface ICubeSelectDialog
    {
    }
}
