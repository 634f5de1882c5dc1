namespace CalvoVia.Server
{
    /// <summary>
    /// Undefined is 0; the rest follow in order up to CalculationsCompleted at 17.
    /// </summary>
    public enum EActionEvent
    {
        Undefined, Click, SelectedIndexChanged, Select, TextChanged, MouseEnter,
        MouseLeave, Checked, UnChecked, DoubleClickCell, ClickCell, ValueChanged, AfterCalculation, CellChanged,
        HScroll, VScroll, SelectedDatesChanged, CalculationsCompleted
    }
}
