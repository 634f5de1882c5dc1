/*
 * Wraps one WPF items control held in Control (combo box, list box, combo tree, tree or checked
 * list box) and keeps its selection in step with the element list of StarDim and with the Text of
 * a linked ItemsBasisObj. Typed accessors cast Control, and each selection member branches on
 * whichever cast succeeds, translating between the control's selection and a position in
 * StarDim.Elements or HierElements. FillItemsObjWithElements1 pushes a dimension into the control
 * and sets the first element's caption as the base object's text. Text, SelectedIndex and
 * SelectElement write the chosen caption back to this object and to ItemsBasisObj and then record
 * the dimension through SetDataSourceDim. The Element* methods read the caption, alias, attribute,
 * key, parent or level of the current selection.
 */
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Helpers;
using BelveRio.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Presentation.NativeControls;
using GalmeVo.WPF.Presentation.Scripts;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Controls;
using CalvoVia.Controls.ItemObjects;
using CalvoVia.MetaInfos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GalmeVo.WPF.Presentation.Controls;

public class ItemsObj : ItemsBasisObj, IItemsObj
{
    /// <summary>
    /// Backing field for DataSource. Its setter does more than store the value: when there are
    /// items, it rebuilds the dimension from them.
    /// </summary>
    private DataSourceData datasource;

    /// <summary>
    /// DataSourceDim starts as a new, non-null StarDim. A later SetDataSourceDim call therefore
    /// replaces it only when given a dimension with a different DimId.
    /// </summary>
    public ItemsObj()
    {
        DataSourceDim = new StarDim();
    }

    /// <summary>
    /// Control and StarObj are set first because CopyFromBase at the end assigns Visible, and the
    /// Visible override does nothing while StarObj is null. DataSource is assigned through its
    /// property, so the setter's rebuild runs only if the new object already carries items.
    /// </summary>
    public ItemsObj(ItemsBasisObj itembaseObjIn, StarObj starobjIn, FrameworkElement controlIn)
    {
        Control = controlIn;
        StarObj = starobjIn;
        DataSource = new DataSourceData();
        if (itembaseObjIn != null)
        {
            // StarDim is taken from the base object only when it has one. Otherwise it keeps
            // whatever value it already held.
            if (itembaseObjIn.StarDim != null)
            {
                StarDim = itembaseObjIn.StarDim;
            }

            ItemsBasisObj = itembaseObjIn;

            // DataSourceDim starts as the same dimension that is shown, which may still be null
            // here.
            DataSourceDim = StarDim;

            // A Combo item source without a SubsetID shows a message. If no localized entry exists
            // for the key, an inline text naming the object is used instead. The dialog call is
            // not awaited, so construction continues while it is shown.
            if (itembaseObjIn.ItemInfos != null && itembaseObjIn.ItemInfos.ItemSource == CalvoVia.Project.PresItemInfos.EItemSource.Combo)
            {
                if (itembaseObjIn.ItemInfos.SubsetID == null)
                {
                    var mess = ResourceExtensions.GetLocalized("FehlerhaftkonvertiertesSubset");
                    if (string.IsNullOrWhiteSpace(mess))
                        mess = ResourceExtensions.GetLocalized($"Fehlerhaft konvertiertes Subset für Objekt {ItemsBasisObj.Name}. Bitte in LANRAVAN.bis Projekt neu für LANRAVAN.starlight konvertieren und Fehlermeldungen bzgl. Subsets beim Konvertieren beachten !");
                    StarObj.StarMainPage.DialogService.ShowContentDialogWithResultAsync(mess);
                }
            }
            // Copies layout, identity and text last, after the dimension and data source are in
            // place.
            CopyFromBase(itembaseObjIn);
        }
    }

    #region IitemsObj implementation

    /// <summary>
    /// Falls back through three sources and never returns null. The base object's text wins, then
    /// this object's inherited Text, then an empty string. The setter writes the same value to both
    /// places.
    /// </summary>
    public string BaseText
    {
        get
        {

            if (ItemsBasisObj != null && !string.IsNullOrEmpty(ItemsBasisObj.Text))
                return ItemsBasisObj.Text;

            if (!string.IsNullOrEmpty(base.Text))
                return base.Text;

            return "";
        }
        set
        {
            base.Text = value;
            if (ItemsBasisObj != null)
                ItemsBasisObj.Text = value;
        }
    }

    /// <summary>
    /// While true, the Text setter returns without touching the controls. Text and UndoSelection
    /// set it around their own programmatic selection changes.
    /// </summary>
    public bool BlockUpdate { get; set; }

    /// <summary>
    /// This and the other typed accessors return null unless Control has that type. The selection
    /// members test them in a fixed order and act on the first one that is not null.
    /// </summary>
    public CheckedListBox CheckedListBox
    {
        get { return Control as CheckedListBox; }
    }

    public ComboBoxEx ComboBox
    {
        get { return Control as ComboBoxEx; }
    }

    /// <summary>
    /// only used for different templates
    /// </summary>
    public ComboTree ComboTree
    {
        get
        {
            return Control as ComboTree;
        }
    }

    public FrameworkElement Control { get; set; }

    /// <summary>
    /// When the new source has items, a fresh StarDim is built, using each item's DDICaption as
    /// both caption and ID. For example, items "A" and "B" give elements A/A and B/B. The MasterId
    /// "List" plus a new GUID gives every assignment a distinct DimId. The new dimension replaces
    /// the one on both this object and ItemsBasisObj (which must be set), and the control is
    /// refilled without awaiting.
    /// </summary>
    public DataSourceData DataSource
    {
        get { return datasource; }
        set
        {
            datasource = value;
            if (datasource != null && datasource.ItemList != null && datasource.ItemList.Count > 0)
            {
                StarDim newdim = new StarDim();
                newdim.Caption = "Liste";
                string id = "List" + Guid.NewGuid().ToString();
                newdim.DimId = new DimId();
                newdim.DimId.MasterId = id;
                newdim.Elements = new List<StarElement>();
                foreach (DataSourceItem item in datasource.ItemList)
                {
                    StarElement newele = new StarElement();
                    newele.Caption = item.DDICaption;
                    newele.ID = item.DDICaption;
                    newdim.Elements.Add(newele);
                }
                ItemsBasisObj.StarDim = newdim;
                StarDim = newdim;
                FillItemsObjWithElements1(ItemsBasisObj, true, false);
            }
        }
    }

    public StarDim DataSourceDim { get; set; }


    /// <summary>
    /// The current dimension is replaced only when there is none, or when the argument is not null
    /// and has a different DimId. For example, with a stored DimId X: passing X keeps it, passing Y
    /// replaces it, and passing null keeps X.
    /// </summary>
    public void SetDataSourceDim(StarDim starDimIn)
    {
        // bei ItemObjekten ohne Rückgabe einer Dimension zur Speicherung wird der Parameter null übergeben
        // damit hat dann das Datasourcedim immer die letzte Dim gespeichert, die Rückgabedimension  muss  da nicht null sein
        if (DataSourceDim == null || (starDimIn != null && !DataSourceDim.DimId.Equals(starDimIn.DimId)))
            DataSourceDim = starDimIn;
    }

    /// <summary>
    /// Reads the date from the presentation object when it is a CalendarBaseObj. Otherwise, or if
    /// that throws, it returns the current time. Exceptions are written to debug output and never
    /// rethrown.
    /// </summary>
    public DateTime DateTime
    {
        get
        {
            DateTime result = DateTime.Now;
            try
            {
                if (StarObj.PresObj is CalvoVia.Controls.CalendarBaseObj calobj)
                    result = calobj.DateTime;
            }
            catch (Exception ex)
            {
                ex.WriteToDebug();
            }

            return result;
        }

        // Writes the date to both the calendar presentation object and a CalendarCombo control.
        // Either write is skipped when its type does not match.
        set
        {
            try
            {
                if (StarObj.PresObj is CalvoVia.Controls.CalendarBaseObj calobj)
                    calobj.DateTime = value;

                if (Control is NativeControls.CalendarCombo cal)
                    cal.SelectedDate = value;
            }
            catch (Exception ex)
            {
                ex.WriteToDebug();
            }
        }
    }

    /// <summary>
    /// returns the starelement from the currently entered text in the combobox
    /// </summary>
    public StarElement ElementFromText
    {
        // Returns null when there is no dimension or no member whose caption matches the current
        // Text.
        get
        {
            StarElement selectedelement = null;
            if (StarDim != null)
                selectedelement = StarDim.MemByCaption(Text);
            return selectedelement;
        }
    }

    public String EmptyText
    {
        get
        {
            return "";
        }
        set
        {
            if (ComboBox != null) ;
        }
    }

    /// <summary>
    /// Lists captions in element order from the base object's dimension, not from this object's
    /// StarDim. The result is empty when the base object, its dimension or its elements are
    /// missing.
    /// </summary>
    public List<string> Itemlist
    {
        get
        {
            List<string> result = new List<string>();
            if (ItemsBasisObj != null)
                foreach (var item in ItemsBasisObj?.StarDim?.Elements ?? new List<StarElement>())
                {
                    result.Add(item.Caption);
                }
            return result;
        }
    }

    public ItemsBasisObj ItemsBasisObj { get; set; }

    public NativeControls.ListBox ListBox
    {
        get { return Control as NativeControls.ListBox; }
    }

    public CommonControls.Controls.LanravanComboTree.LanravanComboTree LanravanComboTree
    {
        get
        {
            return Control as CommonControls.Controls.LanravanComboTree.LanravanComboTree;
        }
    }

    public StarElement OldOldSelectedElement { get; set; }

    /// <summary>
    /// UndoSelection restores this element when it differs from the current selection.
    /// </summary>
    public StarElement OldSelectedElement { get; set; }

    /// <summary>
    /// For list, combo and combo tree, the control's selected index is used directly as a position
    /// in StarDim.Elements, so the control items must be in the same order as the elements. The
    /// LanravanComboTree branch matches an element instead. The Tree branch returns the tree's own
    /// element without looking it up in StarDim.
    /// </summary>
    public StarElement SelectedElement
    {
        get
        {
            StarElement result = null;

            if (ListBox != null)
            {
                int sel = ListBox.SelectedIndex;
                if (sel >= 0)
                    result = StarDim.Elements[sel];
            }
            else if (ComboBox != null)
            {
                int sel = ComboBox.ComboBox.SelectedIndex;
                if (sel >= 0 && StarDim != null)
                    result = StarDim.Elements[sel];
            }
            else if (LanravanComboTree != null)
            {
                StarElement sel = LanravanComboTree.SelectedStarElement;
                if (sel != null && StarDim != null)
                {
                    // For this item source, elements are matched by caption, so the result is the
                    // first element in StarDim with the same caption, not necessarily the tree's
                    // instance.
                    if (ItemsBasisObj.ItemInfos.ItemSource == CalvoVia.Project.PresItemInfos.EItemSource.BaumChTm)
                    {
                        result = StarDim.Elements.FirstOrDefault(x => x.Caption.Equals(sel.Caption));
                    }
                    else
                    {
                        result = StarDim.Elements.FirstOrDefault(x => x.EqualsWithView(sel));
                    }
                }
            }
            else if (ComboTree != null)
            {
                int sel = ComboTree.SelectedIndex;
                if (sel >= 0 && StarDim != null)
                    result = StarDim.Elements[sel];
            }
            else if (Tree != null)
            {
                return Tree.SelectedStarElement;
            }

            return result;
        }
        set
        {
            // Blocks the calling thread until the asynchronous selection completes.
            SelectElement(value).GetAwaiter().GetResult();
        }
    }

    /// <summary>
    /// GetIndex finds the element by reference or by ID. When it returns -1 nothing changes. The
    /// combo box is updated on its own, then at most one of LanravanComboTree, ListBox or Tree.
    /// Afterwards the caption becomes the text of this object and of ItemsBasisObj, and the
    /// dimension is recorded. Exceptions are logged and swallowed.
    /// </summary>
    public async System.Threading.Tasks.Task SelectElement(StarElement value)
    {
        try
        {
            int index = GetIndex(value);


            if (index >= 0)
            {
                // Range guard: with 3 items, index 3 is skipped, while index 2 is applied.
                if (ComboBox != null && ComboBox.ComboBox.Items.Count > 0 && ComboBox.ComboBox.Items.Count > index)
                    ComboBox.ComboBox.SelectedIndex = index;

                if (LanravanComboTree != null)
                    await LanravanComboTree.SetSelectedIndex(index, value);
                else if (ListBox != null)
                {
                    if (ListBox.Items.Count > 0 && ListBox.Items.Count > index)
                    {
                        // Sets both the item and the index so the list box's selection points at
                        // the same entry either way.
                        ListBox.SelectedItem = value;
                        ListBox.SelectedIndex = index;
                    }
                }
                else if (Tree != null)
                {
                    Tree.SetSelectedStarElement(value);
                }

                base.Text = value.Caption;
                if (ItemsBasisObj != null)
                    ItemsBasisObj.Text = value.Caption;

                SetDataSourceDim(StarDim);
            }
        }
        catch (Exception ex)
        {
            ex.WriteToDebug();
        }
    }

    /// <summary>
    /// Returns -1 when nothing is selected or no matching control is present. For trees, the
    /// position is sought in Elements when present, otherwise in HierElements.
    /// </summary>
    public int SelectedIndex
    {
        get
        {
            if (ComboBox != null)
                return ComboBox.ComboBox.SelectedIndex;

            if (ListBox != null)
                return ListBox.SelectedIndex;

            if (LanravanComboTree != null)
            {
                StarElement sel = LanravanComboTree.SelectedStarElement;
                if (sel != null)
                {
                    if (StarDim.Elements != null)
                        return StarDim.GetElementIndex(sel);
                    return -1;
                }
            }
            else if (ComboTree != null)
            {
                return ComboTree.SelectedIndex;
            }
            else if (Tree != null)
            {
                StarElement sel = Tree.SelectedStarElement;
                if (sel != null)
                {
                    if (StarDim.Elements != null)
                        return StarDim.GetElementIndex(sel);
                    else
                    {
                        if (StarDim.HierElements != null)
                            return StarDim.GetHierElementIndex(sel);
                    }
                }
            }
            return -1;
        }
        // Forwards the index to the first matching control. For a combo tree, an out-of-range
        // index is caught and ignored. For a tree, the exception is logged and rethrown. The
        // asynchronous LanravanComboTree call is not awaited.
        set
        {
            if (ComboBox != null)
                ComboBox.ComboBox.SelectedIndex = value;
            else if (ListBox != null)
                ListBox.SelectedIndex = value;
            else if (ComboTree != null)
            {
                if (value >= 0)
                {
                    try
                    {
                        StarElement elem = StarDim.Elements[value];
                        if (elem != null)
                        {
                            ComboTree.SelectedStarElement = elem;
                        }
                    }
                    catch (Exception)
                    {
                        var mess = string.Format(ResourceExtensions.GetLocalized("Ungültiger Index bei SelectedIndex : {0} auf Seite {1}"), ItemsBasisObj.Name, ItemsBasisObj.PageName);
                    }
                }
            }
            else if (LanravanComboTree != null)
            {
                if (value >= 0)
                    LanravanComboTree.SetSelectedIndex(value, null);
            }
            else if (Tree != null)
            {
                try
                {
                    StarElement elem = StarDim.Elements[value];
                    if (elem != null)
                    {
                        Tree.SetSelectedStarElement(elem);
                    }
                }
                catch (Exception ex)
                {
                    PrinoVia.Helpers.Logger.Log(ex);
                    throw;
                }
            }

            // Text is updated only for an index within range. For example, value 2 with 5 elements
            // sets the caption of element 2, while -1 or 5 leaves the text unchanged.
            if (value >= 0 && StarDim?.Elements != null && value < StarDim.Elements.Count)
            {
                string caption = StarDim.Elements[value].Caption;
                base.Text = caption;
                BaseText = caption;
                if (StarDim != null)
                    SetDataSourceDim(StarDim);
            }
        }
    }

    /// <summary>
    /// A combo box returns its item at the selected index, or null if nothing is selected or the
    /// item is not a string. The tree-like controls and the list box return the selected element's
    /// caption or null. With no matching control, the result is an empty string.
    /// </summary>
    public string SelectedItem
    {
        get
        {
            // this is not 100% compatible with LANRAVAN.bis, because the ListBox in LanraVan.bis uses a template which wraps the Dataitems with an additional Object with a Text - Property
            // So SelectetItem.Text is allways filled and is displayed in the listbox
            // The Property Text of LANRAVAN.starlight is sometimes filled or not depending on the ItemsControl so ONLY this is used by now
            // to be realy compatible with LANRAVAN.bis SelectedItem should return an a object with the text property being filled and the Control should display it

            if (ComboBox != null)
            {
                if (ComboBox.ComboBox.SelectedIndex < 0)
                    return null;
                return ComboBox.ComboBox.Items[ComboBox.ComboBox.SelectedIndex] as string;
            }
            if (LanravanComboTree != null)
                return LanravanComboTree.SelectedStarElement?.Caption;

            if (ListBox != null)
                return ListBox.SelectedStarElement?.Caption;

            if (Tree != null)
                return Tree.SelectedStarElement?.Caption;

            return string.Empty;
        }

        // Looks the caption up in StarDim, converts it to a position, and updates only the first
        // matching control. An unknown caption or a missing dimension changes nothing. Unlike the
        // Text setter, it does not write the caption back to the texts itself.
        set
        {

            if (StarDim != null)
            {
                StarElement el = StarDim.GetElementByCaption(value, null, true);
                if (el != null)
                {
                    int index = StarDim.GetElementIndex(el);
                    if (ComboBox != null)
                    {
                        ComboBox.ComboBox.SelectedIndex = index;
                        return;
                    }
                    if (ListBox != null)
                    {
                        ListBox.SelectedIndex = index;
                        return;
                    }
                    if (ComboTree != null)
                    {
                        ComboTree.SelectedStarElement = el;
                        return;
                    }
                    if (LanravanComboTree != null)
                    {
                        LanravanComboTree.SetSelectedIndex(index, el);
                        return;
                    }
                    if (Tree != null)
                    {
                        Tree.SelectStarElement(el);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Level of the currently selected element, or -1 when nothing is selected.
    /// </summary>
    public int SelectedLevel
    {
        get
        {
            if (this.SelectedElement != null)
                return this.SelectedElement.Lvl;
            return -1;
        }
    }

    public GalmeVo.WPF.Presentation.MainPage.StarObj StarObj { get; set; }

    /// <summary>
    /// new Logic : Text's base logic are the 2 base classes in CalvoVia (one for starobjects and another for control related items)
    /// this base class['s text is filled by LANRAVAN.bis and this one should be filled for the new GUI, outher GUIs should also be able to view this).
    /// the controls might implement another text logic : here the ComboBox's Text must be different then the filled baseText's value in case the user browses the list
    /// </summary>
    public string Text
    {
        // Reads through BaseText, so the base object's text takes precedence over this object's
        // inherited Text.
        get
        {
            return BaseText;
        }

        // Synchronizes every present control with the element whose caption equals the value. For
        // example, setting "B" when B is element 1 and a combo box with 3 items shows index 0
        // moves the combo box to 1 and sets both texts to "B". Each control is changed only if its
        // selection differs and the index is within its item count.
        set
        {
            bool changed = false;


            // Empty values, a missing dimension or an active BlockUpdate make the call a no-op
            // apart from the final log line.
            if ((!BlockUpdate && StarDim != null && !string.IsNullOrEmpty(value)))
            {
                StarElement el = StarDim.GetElementByCaption(value, null, true);

                if (el != null)
                {
                    int index = GetIndex(el);

                    PrinoVia.Helpers.Logger.Log("ItemsObj.SetText " + Name + " " + value + " " + index.ToString());

                    if (index >= 0)
                    {
                        // Set before the controls are touched, so any Text assignment arriving
                        // while they change returns at once instead of recursing.
                        BlockUpdate = true;
                        changed = true;
                        if (ComboBox != null && ComboBox.ComboBox.SelectedIndex != index && index < ComboBox.ComboBox.Items.Count)
                            ComboBox.ComboBox.SelectedIndex = index;
                        if (ListBox != null && ListBox.SelectedIndex != index && index < ListBox.Items.Count)
                            ListBox.SelectedIndex = index;
                        if (Tree != null && Tree.SelectedStarElement != el && index < Tree.GetAlleElementsCount())
                            Tree.SetSelectedStarElement(el);

                        if (LanravanComboTree != null && LanravanComboTree.GetSelectedIndex() != index && index < LanravanComboTree.GetElementTreeItemCount())
                            LanravanComboTree.SetSelectedIndex(index, el);

                        if (CheckedListBox != null && !CheckedListBox.IsItemSelected(el) && index < CheckedListBox.GetItemsCount())
                            CheckedListBox.SetSelectedItem(el);

                        // Both assignments are needed: base.Text updates this object, and BaseText
                        // also updates ItemsBasisObj.
                        base.Text = el.Caption;
                        BaseText = el.Caption;

                        SetDataSourceDim(StarDim);
                        BlockUpdate = false;

                    }
                }
                else
                    BlockUpdate = false;
            }
            PrinoVia.Helpers.Logger.LogDebug("ItemsObj.SetText " + Name + " " + changed.ToString());

        }
    }

    /// <summary>
    /// only used for different templates
    /// </summary>
    public GalmeVo.WPF.CommonControls.Controls.Common.Tree Tree
    {
        get
        {
            return Control as GalmeVo.WPF.CommonControls.Controls.Common.Tree;
        }
    }

    /// <summary>
    /// This and the following tree navigation methods do nothing unless Control is a Tree.
    /// </summary>
    public void SelectFirstTreeNodeLevel()
    {
        if (Tree != null)
            Tree.SelectFirstTreeNodeLevel();
    }

    public void SelectPreviousTreeNode()
    {
        if (Tree != null)
            Tree.SelectPreviousTreeNode();
    }

    public void SelectPreviousTreeNodeParent()
    {
        if (Tree != null)
            Tree.SelectPreviousTreeNodeParent();
    }

    public void SelectTreeNodeByName(string name)
    {
        if (Tree != null)
            Tree.SelectTreeNodeByName(name);
    }

    public void SelectNextTreeNode()
    {
        if (Tree != null)
            Tree.SelectNextTreeNode();
    }

    public void SelectNextTreeNodeChild()
    {
        if (Tree != null)
            Tree.SelectNextTreeNodeChild();
    }

    /// <summary>
    ///  fix Visibility-Property of item starobjects to control elements and backwards
    /// </summary>
    public override bool Visible
    {
        get
        {
            return base.Visible;
        }
        // Applies only when StarObj is set. Visibility is mirrored to the presentation object. The
        // original element's hit testing is switched too, so a hidden control also stops receiving
        // mouse input.
        set
        {
            if (StarObj != null)
            {
                base.Visible = value;
                StarObj.PresObj.Visible = value;

                if (StarObj.SilverlightControlOriginalFe != null)
                    StarObj.SilverlightControlOriginalFe.IsHitTestVisible = value;
            }
        }
    }

    #endregion IitemsObj implementation

    #region Methods

    /// <summary>
    /// Copies appearance, position, size and identity from the given object. Text goes to the
    /// inherited property directly, so ItemsBasisObj's text is not rewritten. Visible goes through
    /// the override, which needs StarObj.
    /// </summary>
    public void CopyFromBase(ItemsBasisObj lanravanBaseObj)
    {
        Visible = lanravanBaseObj.Visible;
        Enabled = lanravanBaseObj.Enabled;
        Name = lanravanBaseObj.Name;
        base.Text = lanravanBaseObj.Text;
        Top = lanravanBaseObj.Top;
        Left = lanravanBaseObj.Left;
        Width = lanravanBaseObj.Width;
        Height = lanravanBaseObj.Height;
        Uid = lanravanBaseObj.Uid;
        PresAppearance = lanravanBaseObj.PresAppearance;
        PageName = lanravanBaseObj.PageName;
    }

    /// <summary>
    /// Alias 0 is the caption, and alias n reads Captions[n]. For example, with Captions ["x","y"],
    /// alias 1 gives "y", while alias 5 fails the range check, so the caption is returned. With no
    /// selection the result is an empty string. The element comes from Elements, or HierElements if
    /// Elements is null.
    /// </summary>
    public String ElementAlias(int pmAliasIndex)
    {
        string result = "";
        PrinoVia.Helpers.Logger.Log(string.Format("ElementAlias: SelectedIndex = {0}", SelectedIndex));

        bool captionWasSet = true;

        if (SelectedIndex >= 0)
        {
            captionWasSet = false;
            StarElement el = null;
            if (StarDim.Elements != null)
                el = StarDim.Elements[SelectedIndex];
            else
            {
                if (StarDim.HierElements != null)
                    el = StarDim.HierElements[SelectedIndex];
            }

            if (el != null)
            {

                if (pmAliasIndex == 0)
                {
                    result = el.Caption;
                }
                else
                {

                    if (el.Captions != null)
                    {
                        if (pmAliasIndex < el.Captions.Count)
                        {
                            result = el.Captions[pmAliasIndex];
                            captionWasSet = true;
                        }

                        // An index beyond Captions throws here. The exception is swallowed,
                        // leaving the result empty so the caption fallback below applies.
                        if (!captionWasSet)
                        {
                            try
                            {
                                result = el.Captions[pmAliasIndex];
                            }
                            catch (Exception)
                            {

                            }
                        }

                    }

                    if (string.IsNullOrEmpty(result))
                    {
                        result = el.Caption;
                    }

                }
            }
        }
        return result;
    }

    /// <summary>
    /// Attribute 0 is the caption, and attribute n reads Attributes[n-1]. For example, 1 gives the
    /// caption of Attributes[0].StarElement. An out-of-range index, or an element without Captions,
    /// yields an empty string with no caption fallback.
    /// </summary>
    public String ElementAttribute(int pmAttributeIndex)
    {
        string result = "";
        PrinoVia.Helpers.Logger.Log(string.Format("ElementAlias: SelectedIndex = {0}", SelectedIndex));
        if (SelectedIndex >= 0)
        {
            StarElement el = null;
            if (StarDim.Elements != null)
                el = StarDim.Elements[SelectedIndex];
            else
            {
                if (StarDim.HierElements != null)
                    el = StarDim.HierElements[SelectedIndex];
            }

            if (el != null)
            {

                if (pmAttributeIndex == 0)
                {
                    result = el.Caption;
                }
                else
                {
                    if (el.Captions != null)
                    {
                        if (el.Attributes != null && pmAttributeIndex - 1 < el.Attributes.Count)
                        {
                            result = el.Attributes[pmAttributeIndex - 1].StarElement.Caption;
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the parent's caption, or the element's own caption when there is no parent or the
    /// parent's caption is empty. With no selection it returns an empty string.
    /// </summary>
    public String ElementFather()
    {
        string result = "";
        PrinoVia.Helpers.Logger.Log(string.Format("ElementLevel: SelectedIndex = {0}", SelectedIndex));
        if (SelectedIndex >= 0)
        {
            StarElement el = null;
            if (StarDim.Elements != null)
                el = StarDim.Elements[SelectedIndex];
            else
            {
                if (StarDim.HierElements != null)
                    el = StarDim.HierElements[SelectedIndex];
            }

            if (el != null)
            {
                if (el.Parent != null && !string.IsNullOrEmpty(el.Parent.Caption))
                {
                    result = el.Parent.Caption;
                }
                else
                {
                    result = el.Caption;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Defaults: the dimension check is on, and a missing key falls back to the caption.
    /// </summary>
    public String ElementKey(int keyIndex)
    {
        return ElementKey(keyIndex, true);
    }

    public String ElementKey(int keyIndex, bool checkDimForKeys)
    {
        return ElementKey(keyIndex, checkDimForKeys, false);
    }
    /// <summary>
    /// Key 0 is the caption, and key n reads Keys[n-1]. When that is out of range and n is above 1,
    /// it reads Keys[n-2]. For example, with Keys ["K1"], n=1 gives K1 and n=2 also gives K1. An
    /// empty result falls back to the caption unless pmReturnEmptyCaption is set. keyWasSet starts
    /// true, so with no selection only the empty result can trigger the dimension check.
    /// </summary>
    public String ElementKey(int keyindex, bool checkDimForKeys, bool pmReturnEmptyCaption)
    {
        string result = "";
        // SelectedIndex is read once, so all later steps use the same position.
        int selectedIndex = SelectedIndex;

        PrinoVia.Helpers.Logger.LogDebug(string.Format("ElementKey: SelectedIndex = {0}", selectedIndex));

        bool keyWasSet = true;

        if (selectedIndex >= 0)
        {

            keyWasSet = false;
            StarElement el = null;
            if (StarDim.Elements != null)
                el = StarDim.Elements[selectedIndex];
            else
            {
                if (StarDim.HierElements != null)
                    el = StarDim.HierElements[selectedIndex];
            }

            if (el != null)
            {
                if (keyindex == 0)
                {
                    result = el.Caption;
                    keyWasSet = true;
                }


                else
                {
                    if (el.Keys != null)
                    {
                        //modified because dims of hier tables ( eg. FVersion in Projekt OS ) only have 1 key
                        //elements can return +1 to look for keys greater zero

                        if (keyindex - 1 < el.Keys.Count)
                        {
                            result = el.Keys[keyindex - 1];
                            keyWasSet = true;
                        }
                        else
                       if (keyindex - 2 < el.Keys.Count && keyindex > 1)
                        {
                            result = el.Keys[keyindex - 2];
                            keyWasSet = true;
                        }
                    //bei Sachelementen in Hierarchietabellen wird offensichtlich der Fehler in der DLL ein Key zu viel übergeben (Index 0)
                    //hier wird das ausgebügelt

                    if (!keyWasSet)
                        {
                            try
                            {
                                int index123 = keyindex - 1;
                                if (el.Keys.Count > index123)
                                    result = el.Keys[index123];
                            }
                            catch (Exception e)
                            {
                                e.WriteToDebug();
                            }
                        }

                    }

                    if (string.IsNullOrEmpty(result))
                    {
                        if (pmReturnEmptyCaption)
                        {
                            result = "";
                        }
                        else
                        {
                            result = el.Caption;
                        }
                    }
                }
            }
        }

        // The warning is shown only when no element in the whole dimension has any keys. A
        // dimension with keys on some elements returns the result silently.
        if ((result == "" || !keyWasSet) && checkDimForKeys)
        {
            bool hasAnyElementKeys = false;
            if (StarDim.Elements != null)
            {
                foreach (StarElement el in StarDim.Elements)
                {
                    if (el.Keys != null)
                    {
                        hasAnyElementKeys = true;
                        break;
                    }
                }
            }

            if (!hasAnyElementKeys)
            {
                string message = ResourceExtensions.GetLocalized($"Elementkey konnte nicht ermittelt werden für Objekt '{Name}'. Dimension='{StarDim.Caption}'");

                string messageTwo;
                if (StarObj.StarMainPage != null && StarObj.StarMainPage.PresProject != null && StarObj.StarMainPage.PresProject.Key1Dims != null)
                {
                    // Key1Dims is a semicolon-separated list compared exactly with the dimension's
                    // caption. This choice decides which hint follows the message.
                    if (StarObj.StarMainPage.PresProject.Key1Dims.Split(';').Contains(StarDim.Caption))
                    {
                        messageTwo = ResourceExtensions.GetLocalized($"Bitte Element-Schlüssel der Dimension auf Position {keyindex} überprüfen.");
                    }
                    else
                        messageTwo = ResourceExtensions.GetLocalized($"KeyIndex={keyindex}. Bitte diese Dimension im LANRAVAN.starlight Project Configurator eintragen");
                }
                else
                    messageTwo = ResourceExtensions.GetLocalized($"KeyIndex={keyindex}. Bitte diese Dimension im LANRAVAN.bis Presentation-Designer unter 'Extras/Konfigurator/Starlight weiteres' eintragen und dort Client-Cache zurücksetzen!");

                // The dialog is not awaited, and the key result is returned whether or not a
                // warning was shown.
                StarObj?.StarMainPage?.DialogService.ShowContentDialogWithResultAsync(message + messageTwo);
            }
        }

        return result;
    }

    /// <summary>
    /// Level of the selected element from Elements or HierElements, or -1 when nothing is selected.
    /// </summary>
    public int ElementLevel()
    {
        int result = -1;
        PrinoVia.Helpers.Logger.Log(string.Format("ElementLevel: SelectedIndex = {0}", SelectedIndex));
        if (SelectedIndex >= 0)
        {
            StarElement el = null;
            if (StarDim.Elements != null)
                el = StarDim.Elements[SelectedIndex];
            else
            {
                if (StarDim.HierElements != null)
                    el = StarDim.HierElements[SelectedIndex];
            }

            if (el != null)
            {
                result = el.Lvl;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns without work whenever the base object's dimension or its element list is missing.
    /// Otherwise the dimension is pushed into whichever control type Control has, the base object's
    /// text is set to the first element's caption, and the data-source dimension is updated. Only
    /// the ComboTree fill is awaited.
    /// </summary>
    public async System.Threading.Tasks.Task FillItemsObjWithElements1(ItemsBasisObj itemsBasisObj, bool selectFirst = false, bool clearOldTree = false)
    {
        if ((itemsBasisObj.StarDim == null || itemsBasisObj.StarDim.Elements == null))
        {
            if ((itemsBasisObj.ItemInfos.ItemSource != CalvoVia.Project.PresItemInfos.EItemSource.TextOAlias && itemsBasisObj.ItemInfos.ItemSource != CalvoVia.Project.PresItemInfos.EItemSource.DbColumn)
                || (itemsBasisObj.StarDim == null
                    || itemsBasisObj.StarDim.Elements == null
                   ))
                return;
        }


        List<StarElement> items;
        if (itemsBasisObj.ItemInfos.ItemSource == CalvoVia.Project.PresItemInfos.EItemSource.TextOAlias ||
            itemsBasisObj.ItemInfos.ItemSource == CalvoVia.Project.PresItemInfos.EItemSource.DbColumn)
        {
            items = itemsBasisObj.StarDim.Elements;
        }
        else
            items = itemsBasisObj.StarDim.Elements;

        if (selectFirst && items != null && items.Count > 0)
        {
            StarElement selelement = itemsBasisObj.StarDim.FirstNonAbstractElement;
        }

        // Control is read once for the type checks, and the fills are then called through the
        // typed accessors of the same control.
        var control = Control;

        if (control is ComboBoxEx cbx)
        {
            ComboBox.FillUserControl(StarObj, itemsBasisObj.StarDim);
        }
        else
        if (control is CommonControls.Controls.Common.ComboTree ctr)
        {
            await ComboTree.FillUserControl(StarObj, StarObj.ItemsObj, itemsBasisObj.StarDim, StarObj.WcfConnector);
        }
        else
        if (control is CommonControls.Controls.LanravanComboTree.LanravanComboTree mct)
        {
            LanravanComboTree.FillUserControl(StarObj, StarObj.ItemsObj, itemsBasisObj.StarDim, StarObj.WcfConnector);
        }
        else
        if (control is NativeControls.ListBox lb)
        {
            ListBox.FillUserControl(StarObj, itemsBasisObj.StarDim);
        }
        else
        if (control is CheckedListBox clb)
        {
            CheckedListBox.FillUserControl(StarObj, itemsBasisObj.StarDim);
        }
        else
        if (control is CommonControls.Controls.Common.Tree t)
        {
            Tree.FillUserControl(StarObj, itemsBasisObj.StarDim);
        }

        if (itemsBasisObj.StarDim != null)
        {
            if (items != null && items.Count > 0)
            {
                // The first element's caption becomes the base object's text, whatever the value
                // of selectFirst.
                StarElement selelement = items[0];
                itemsBasisObj.Text = selelement.Caption;
            }
        }

        try
        {
            // The cast yields null unless the dimension is a StarSubset, and SetDataSourceDim
            // ignores null. A plain dimension is therefore recorded only through the preceding
            // null check.
            StarSubset sub = itemsBasisObj.StarDim as StarSubset;
            if (DataSourceDim == null)
                DataSourceDim = itemsBasisObj.StarDim;
            SetDataSourceDim(sub);
        }
        catch (Exception ex)
        {
            ex.WriteToDebug();
        }

    }

    /// <summary>
    /// Looks the current Text up in DataSourceDim rather than StarDim, and returns the StarElement
    /// of each attribute. The result is empty when there is no dimension, no match or no
    /// attributes.
    /// </summary>
    public List<StarElement> GetSelectedElementAttributes()
    {
        List<StarElement> result = new List<StarElement>();
        string caption = Text;
        if (DataSourceDim != null)
        {
            StarElement el = DataSourceDim.MemByCaption(caption);
            if (el != null)
            {
                if (el.Attributes != null)
                {
                    List<StarAttribute> atl = el.Attributes;
                    if (atl != null)
                    {
                        foreach (StarAttribute at in atl)
                        {
                            result.Add(at.StarElement);
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Selects by caption through the SelectedItem setter.
    /// </summary>
    public void SetSelectedItem(string item)
    {
        SelectedItem = item;
    }

    /// <summary>
    /// A non-negative index takes precedence and selects by position. Otherwise the caption is
    /// used.
    /// </summary>
    public void SetSelectedItem(string item, int index, string dummy)
    {
        index.WriteToDebug();
        if (index >= 0)
        {
            SelectedIndex = index;
            return;
        }

        SelectedItem = item;
    }

    /// <summary>
    /// Returns the object's name when set, so lists and debug output show it.
    /// </summary>
    public override string ToString()
    {
        if (!string.IsNullOrEmpty(Name))
            return Name;

        return base.ToString();
    }

    /// <summary>
    /// Restores the remembered element when it differs from the current one. With blockevents,
    /// BlockUpdate is set around the restore, so Text assignments during it return early.
    /// Afterwards it is cleared to false, even if it was set before.
    /// </summary>
    public void UndoSelection(bool blockevents)
    {
        if (blockevents)
            BlockUpdate = true;
        if (OldSelectedElement != null && OldSelectedElement != SelectedElement)
        {
            SelectedElement = OldSelectedElement;
        }
        if (blockevents)
            BlockUpdate = false;
    }

    /// <summary>
    /// Stores item infos and the subset as both StarDim and DataSourceDim, then refills the control
    /// from this object. The fill is not awaited.
    /// </summary>
    private void FillSubset(StarSubset stardim, CalvoVia.Project.PresItemInfos infos, string pagename)
    {
        ItemInfos = infos;
        StarDim = stardim;
        StarDim = stardim;

        if (stardim != null)
        {
            DataSourceDim = stardim;
            FillItemsObjWithElements1(this, false, true);
        }
    }

    /// <summary>
    /// Refills the control from this object's own dimension without awaiting the fill.
    /// </summary>
    public void Refresh()
    {
        FillItemsObjWithElements1(this, false, true);
    }

    /// <summary>
    ///  change alias !
    /// </summary>
    /// <param name="aliasNrIn"></param>
    public void SetAlias(int aliasNrIn)
    {

        if (ItemInfos != null && ItemInfos.KeyOrAliasNr != aliasNrIn)
        {
            ItemInfos.KeyOrAliasNr = aliasNrIn;
            Refresh();
        }
    }

    /// <summary>
    /// change key !
    /// </summary>
    /// <param name="keyNrIn"></param>
    public void SetKey(int keyNrIn)
    {

        if (ItemInfos != null && ItemInfos.KeyOrAliasNr != -keyNrIn)
        {
            ItemInfos.KeyOrAliasNr = -keyNrIn;
            Refresh();
        }
    }

    /// <summary>
    /// Position of the first element in StarDim.Elements that is the same instance or has the same
    /// ID. For example, with IDs [a, b, c], an element with ID b gives 1. The result is -1 when the
    /// dimension or list is missing or nothing matches.
    /// </summary>
    private int GetIndex(StarElement el)
    {
        int result = -1;
        if (StarDim == null)
            return result;
        int index = 0;
        if (StarDim.Elements != null)
        {
            foreach (StarElement element in StarDim.Elements)
            {
                if (el == element)
                {
                    result = index;
                    break;
                }

                if (el.ID == element.ID)
                {
                    result = index;
                    break;
                }

                index++;
            }
            index.WriteToDebug();
        }

        return result;
    }

    #endregion Methods

    /// <summary>
    /// The interface's Height and Width forward to the inherited size properties.
    /// </summary>
    int IItemsObj.Height
    {
        get { return Height; }
        set { Height = value; }
    }

    int IItemsObj.Width
    {
        get { return Width; }
        set { Width = value; }
    }
}
