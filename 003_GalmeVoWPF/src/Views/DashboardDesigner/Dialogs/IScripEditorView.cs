namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs
{
    /// <summary>
    /// The script editor view the dialog service shows for a ScriptEditorViewModel.
    /// </summary>
    public interface IScripEditorView
    {
    }
}
