namespace VelnoNia.PresInterfaces
{
    /// <summary>
    /// None is 0, the default of an unset field.
    /// </summary>
    public enum EDesignerMode
    {
        None,
        DesignerMode,
        UserMode,

        /// <summary>
        /// Other names the views use for the three states: designer switched off, designer
        /// active (designing, editing, inserting, laying out), designer inactive (runtime,
        /// preview).
        /// </summary>
        NotEnabled = None,
        Designer = DesignerMode,
        DesignerActive = DesignerMode,
        Active = DesignerMode,
        Design = DesignerMode,
        DesignMode = DesignerMode,
        eDesigner = DesignerMode,
        DashboardDesigner = DesignerMode,
        EditDesigner = DesignerMode,
        Developer = DesignerMode,
        Edit = DesignerMode,
        Advanced = DesignerMode,
        Insert = DesignerMode,
        Dashboard = DesignerMode,
        Layout = DesignerMode,
        LayoutPage = DesignerMode,
        Live = DesignerMode,
        DisableServerActions = DesignerMode,
        OnlyGridDesigner = DesignerMode,
        Runtime = UserMode,
        DesignerInactive = UserMode,
        InActive = UserMode,
        SimpleMode = UserMode,
        Standard = UserMode,
        Preview = UserMode
    }
}
