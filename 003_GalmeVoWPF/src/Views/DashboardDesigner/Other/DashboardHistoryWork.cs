/*
 * Kinds of dashboard edits, from adding or deleting objects to template, dimension or grid
 * changes.
 */
namespace GalmeVo.WPF.Views.DashboardDesigner.Other
{
    public enum DashboardHistoryWork
    {
        AddObject,
        DelObject,
        ChangeObject,
        ChangeImage,
        RenameObject,
        ActionChange,
        RemoveTemplate,
        ChangeTemplate,
        ChangeDimOrSubset,
        ChangeGridDefinition
    }
}
