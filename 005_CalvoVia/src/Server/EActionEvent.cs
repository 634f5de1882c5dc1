/*
 * UI action events: implicit values 0 to 17, explicit values 18, 19, 29, 34 and 36, and aliases of
 * earlier members.
 */
namespace CalvoVia.Server
{
    public enum EActionEvent
    {
        Undefined, Click, SelectedIndexChanged, Select, TextChanged, MouseEnter,
        MouseLeave, Checked, UnChecked, DoubleClickCell, ClickCell, ValueChanged, AfterCalculation, CellChanged,
        HScroll, VScroll, SelectedDatesChanged, CalculationsCompleted,
        BeforeRefreshInFormrow = 18,
        MouseLeftButtonDown = 19,
        /// <summary>
        /// MouseLeftButtonUp is an alias of Click (1), while MouseLeftButtonDown has its own value
        /// 19; ClickCell (10) also differs from Click.
        /// </summary>
        MouseLeftButtonUp = Click,
        OnAfterCalculateExtended = AfterCalculation,
        OnCellChanged = CellChanged,
        OnCheckedChanged = Checked,
        OnClick = Click,
        OnDblClick = DoubleClickCell,
        OnHorzScrollChanging = HScroll,
        OnSelect = Select,
        OnSelectionChanged = Select,
        OnStart = 29,
        OnTextChanged = TextChanged,
        OnUnChecked = UnChecked,
        OnVertScrollChanging = VScroll,
        SelectionChanged = Select,
        /// <summary>
        /// Unchecked and UnChecked are separate identifiers that share 8; Select (3) carries four
        /// more names.
        /// </summary>
        Unchecked = UnChecked,
        eOnAfterOpenObject = 34,
        eOnAfterSelectChanged = Select,
        eOnAfterSetCurrentPageFromServer = 36,
        eOnCellContentDoubleClicked = DoubleClickCell
    }
}
