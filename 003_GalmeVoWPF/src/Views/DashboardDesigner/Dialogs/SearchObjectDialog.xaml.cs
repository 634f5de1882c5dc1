/*
 * Lets the user pick one or more objects from a supplied collection by narrowing a grid with a
 * type combo box and a free-text box. The constructor fills the combo with a catch-all entry plus
 * only the object types that occur in the collection, selects that catch-all entry and runs a
 * first filter. Each change to the text or to the combo selection reruns RunFilter, which refills
 * the shared foundItems collection from objectItems using the current objectType and search text.
 * The host polls canExecute to decide whether confirming is allowed, then reads the chosen rows
 * through GetData.
 */
using CalvoVia.Controls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using EObjectType = CalvoVia.Controls.PresBaseObj.EObjectType;

namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs;

/// <summary>
/// Interaction logic for SearchObjectDialog.xaml
/// </summary>
public partial class SearchObjectDialog : UserControl
{
    /// <summary>
    /// Current type filter; ObjUnknown means no type restriction, and it is the value behind the
    /// first combo entry.
    /// </summary>
    private EObjectType objectType = EObjectType.ObjUnknown;

    /// <summary>
    /// Full set of candidate objects; the constructor replaces it with the caller's collection,
    /// which this dialog only reads.
    /// </summary>
    private readonly ObservableCollection<PresBaseObj> objectItems = [];

    /// <summary>
    /// Filtered rows shown in the grid; RunFilter clears and refills this same instance rather than
    /// creating a new one.
    /// </summary>
    private ObservableCollection<PresBaseObj> foundItems = [];

    /// <summary>
    /// Assigned in the constructor; it returns true only while at least one grid row is selected,
    /// so the host can gate its confirm action on it.
    /// </summary>
    public Func<bool> canExecute;

    public SearchObjectDialog(ObservableCollection<PresBaseObj> _objectItems)
    {
        InitializeComponent();

        objectItems = _objectItems;

        // The combo entries must exist before index 0 can be selected, and the grid is filled once
        // with the unrestricted filter so it is not empty when the dialog opens.
        FillCombo();
        CmbItemTypes.SelectedIndex = 0;
        RunFilter();

        canExecute = new(() => { return Validate(); });

        // Focus starts in the search box so typing filters right away.
        TbText.Focus();
    }

    private bool Validate()
    {
        return CtlDataGrid.SelectedItems.Count > 0;
    }

    private void FillCombo()
    {
        // The ObjUnknown entry is always added first, so index 0 means all types. Each further
        // type is added only if at least one object has it, in the fixed order below, and types
        // not checked here never get an entry. For example, a collection of two labels and a line
        // yields three entries: all, ObjLabel, ObjLine.
        GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjUnknown, string.Empty);
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjInputField))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjInputField, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjCut))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjCut, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjDBList))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjDBList, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjDBText))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjDBText, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjEllipse))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjEllipse, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjForm))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjForm, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjFrame))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjFrame, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjGWDraw))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjGWDraw, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjLabel))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjLabel, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjLine))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjLine, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjObject))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjObject, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjPagingGrid))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjPagingGrid, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjPath))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjPath, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjPipe))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjPipe, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjPList))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjPList, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjPolyline))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjPolyline, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjRect))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjRect, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjRectangle))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjRectangle, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjSelect))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjSelect, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjSlider))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjSlider, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjSpline))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjSpline, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjSymbol))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjSymbol, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjTable))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjTable, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjText))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjText, string.Empty); }
        if (objectItems.Any(x => x.ObjectType == EObjectType.ObjToggleButton))
        { GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.AddOneElement<EObjectType>(CmbItemTypes, EObjectType.ObjToggleButton, string.Empty); }
    }

    /// <summary>
    /// Builds a new collection holding the objects currently selected in the grid; it is empty when
    /// nothing is selected, and the objectItems field is not touched.
    /// </summary>
    public ObservableCollection<PresBaseObj> GetData()
    {
        ObservableCollection<PresBaseObj> objectItems = [];

        foreach (PresBaseObj item in CtlDataGrid.SelectedItems)
        {
            objectItems.Add(item);
        }

        return objectItems;
    }

    /// <summary>
    /// Keeps an object when it passes the type filter and, if the search text is non-empty, its
    /// Name or Text contains that text ignoring letter case, done by upper-casing both sides. With
    /// objectType ObjLabel and the text "ok", a label named "StockOk" matches, a line named "OK1"
    /// does not, and empty text keeps every label.
    /// </summary>
    private void RunFilter()
    {
        foundItems.Clear();

        string txt = TbText.Text.ToUpper();

        foreach (PresBaseObj obj in objectItems)
        {

            if (objectType == EObjectType.ObjUnknown || obj.ObjectType == objectType)
            {
                if (txt.Length > 0)
                {
                    if (obj.Name.ToUpper().Contains(txt) || obj.Text.ToUpper().Contains(txt))
                    {
                        foundItems.Add(obj);
                    }
                }
                else
                {
                    foundItems.Add(obj);
                }
            }
        }

        // After the first call this reassigns the same instance, so the grid stays bound to
        // foundItems.
        CtlDataGrid.ItemsSource = foundItems;
    }

    private void TbText_TextChanged(object sender, TextChangedEventArgs e)
    {
        RunFilter();
    }

    private void CmbItemTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Ignores selection changes that do not come from a ComboBox with a ComboBoxItem selected,
        // such as a cleared selection.
        if (sender is not ComboBox combo || combo.SelectedItem is not ComboBoxItem item)
        {
            return;
        }

        // The enum value is read from the item's DataContext, so the entries added in FillCombo
        // must carry their type there or this cast fails.
        objectType = (EObjectType)item.DataContext;

        RunFilter();
    }

    private void CtlDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
    }

    private void CtlDataGrid_ToolTipOpening(object sender, Syncfusion.UI.Xaml.Grid.GridCellToolTipOpeningEventArgs e)
    {
        // The tooltip shows the object's type name on its first line and its Visible flag on the
        // second; records that are not PresBaseObj keep the default tooltip.
        if (e.Record is PresBaseObj obj)
        {
            e.ToolTip.Content = $"{CalvoVia.Functions.EnumUtils.FirstName(obj.ObjectType)}\nSichtbar: {obj.Visible}";
        }
    }
}
