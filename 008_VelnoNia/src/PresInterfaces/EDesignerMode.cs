namespace VelnoNia.PresInterfaces
{
    /// <summary>
    /// None is 0, the default of an unset field.
    /// </summary>
    public enum EDesignerMode
    {
        None,
        DesignerMode,
        UserMode
    }
}
