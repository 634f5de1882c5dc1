namespace CalvoVia.AllPower
{
    /// <summary>
    /// The table event that runs an UltimateInitActionList (UltimateInitActionList.Auslöser).
    /// </summary>
    public enum EActionTrigger
    {
        None = 0,
        DoubleClickColName = 1,
        ControlKeyPressed = 2
    }
}
