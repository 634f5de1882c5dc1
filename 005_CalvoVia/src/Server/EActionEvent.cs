namespace CalvoVia.Server
{
    /// <summary>
    /// Undefined is 0; the rest follow in order up to CalculationsCompleted at 17.
    /// </summary>
    public enum EActionEvent
    {
        Undefined, Click, SelectedIndexChanged, Select, TextChanged, MouseEnter,
        MouseLeave, Checked, UnChecked, DoubleClickCell, ClickCell, ValueChanged, AfterCalculation, CellChanged,
        HScroll, VScroll, SelectedDatesChanged, CalculationsCompleted,
        BeforeRefreshInFormrow = 18,
        MouseLeftButtonDown = 19,
        MouseLeftButtonUp = 20,
        OnAfterCalculateExtended = 21,
        OnCellChanged = 22,
        OnCheckedChanged = 23,
        OnClick = 24,
        OnDblClick = 25,
        OnHorzScrollChanging = 26,
        OnSelect = 27,
        OnSelectionChanged = 28,
        OnStart = 29,
        OnTextChanged = 30,
        OnUnChecked = 31,
        OnVertScrollChanging = 32,
        SelectionChanged = 33,
        Unchecked = UnChecked,
        eOnAfterOpenObject = 34,
        eOnAfterSelectChanged = 35,
        eOnAfterSetCurrentPageFromServer = 36,
        eOnCellContentDoubleClicked = 37
    }
}
