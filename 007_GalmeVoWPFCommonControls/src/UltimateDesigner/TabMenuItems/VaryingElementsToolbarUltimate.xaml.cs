/*
 * A WPF toolbar for the cell selected in a designer view, with three combo boxes for its dataset,
 * period and varying-dimension elements, plus edit, delete and "more" buttons. SetInfos attaches
 * the control to the designer and subscribes to its cell-selection event. Each selection event
 * refills the combos from the star dataset's slicers and enables only the controls for dimensions
 * present. User picks in a combo, the delete buttons and the edit dialogs write back to the
 * designer and the selected item. The isInInit flag keeps the control's own refills from being
 * sent back to the designer.
 */
using GalmeVo.WPF.Localization;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalmeVo.WPF.StaticHelpers;
using PrinoVia.Helpers;
using CalvoVia;
using UserControl = System.Windows.Controls.UserControl;
using GalmeVo.WPF.CommonControls.Helpers;
using BelveRio.CommonControls;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner.TabMenuItems
{
    public partial class VaryingElementsToolbarUltimate : UserControl
    {
        /// <summary>
        /// Column-or-row flag from SetInfos, then from each selection event's IsCol. It is passed
        /// unchanged to every designer setter and dialog call.
        /// </summary>
        private bool isCol;
        /// <summary>
        /// Starts true, so selection changes raised while the constructor fills the combos are
        /// ignored. It becomes false only at the end of the selection handler, which SetInfos calls
        /// once.
        /// </summary>
        private bool isInInit = true;

        /// <summary>
        /// Stays null until SetInfos runs, so FillElementCombos does nothing beyond disabling
        /// controls. The click and selection handlers assume SetInfos has already been called.
        /// </summary>
        private IUltimateDesignerView ultimateDesignerMain = null;

        /// <summary>
        /// Set while an edit dialog runs so the variable combo's SelectionChanged handler ignores
        /// changes. Only that handler checks it.
        /// </summary>
        private bool varButtonClicked = false;

        /// <summary>
        /// Grid item from the last selection event, or null when that item is not a
        /// StarUltimateColRow. The edit handlers read and overwrite its ids.
        /// </summary>
        private StarUltimateColRow starUltimateColRowToShow = null;

        public VaryingElementsToolbarUltimate()
        {
            InitializeComponent();

            // ultimateDesignerMain is still null here, so this call only disables the three combos
            // and six buttons.
            FillElementCombos(null);

            // All three combos forward key presses to the shared navigation helper.
            cbDatasetElement.KeyDown += KeyDownInControl;
            cbPeriodElement.KeyDown += KeyDownInControl;
            cbVariableElement.KeyDown += KeyDownInControl;
        }

        private void KeyDownInControl(object sender, KeyEventArgs e)
        {
            StarNavigationUtilities.KeyDownInControl(sender, e);
        }

        /// <summary>
        /// Builds an item that shows the chart type name and carries the gallery type as its
        /// DataContext.
        /// </summary>
        private void AddComboBoxItemStarCaptionType(System.Windows.Controls.ComboBox comboBoxIn, ChartType starCaptionTypeIn)
        {
            var item = new ComboBoxItem
            {
                Content = starCaptionTypeIn.ChartTypeName,
                DataContext = starCaptionTypeIn.GalleryType
            };

            comboBoxIn.Items.Add(item);
        }

        public void SetInfos(IUltimateDesignerView ultimateDesigner, bool isCols, UltimateDesignerTabMenu ultimateDesignerTabMenu)
        {
            ultimateDesignerMain = ultimateDesigner;
            isCol = isCols;
            // The null arguments are not UltimateEventArgs, so nothing is filled. The call only
            // clears isInInit, after which user selections reach the designer.
            UltimateDesignerMainCellSelectionChanged(null, null);
            ultimateDesignerMain.CellSelectionChanged += UltimateDesignerMainCellSelectionChanged;
        }

        /// <summary>
        /// Resets every combo and edit/delete button to disabled first. The per-dimension fill
        /// methods then re-enable only what they handle. With a selected item, the whole control is
        /// enabled. Without one, the control is disabled and the combos are filled with no
        /// dimension and an empty id.
        /// </summary>
        private void FillElementCombos(StarUltimateColRow? starUltimateColRowToShowIn)
        {
            cbDatasetElement.IsEnabled = false;
            cbPeriodElement.IsEnabled = false;
            cbVariableElement.IsEnabled = false;
            bEditDataset.IsEnabled = false;
            bDeleteDataset.IsEnabled = false;
            bEditVariable.IsEnabled = false;
            bDeleteVariable.IsEnabled = false;
            bEditPeriod.IsEnabled = false;
            bDeletePeriod.IsEnabled = false;

            if (ultimateDesignerMain != null)
            {
                if (starUltimateColRowToShowIn != null)
                {
                    try
                    {
                        IsEnabled = true;
                        // A dimension type with no slicer keeps its combo and buttons disabled
                        // from the reset above. Slicers whose Dim is null are skipped.
                        foreach (var iSlicerElement in ultimateDesignerMain.DesignerStarObj.LanravanObj.AllPowerData.StarDataset.Slicers)
                        {
                            if (iSlicerElement.Dim != null)
                            {
                                if (iSlicerElement.Dim.Type == EStarDimType.DataSet)
                                {
                                    FillElementCombosDatasetDim(starUltimateColRowToShowIn, iSlicerElement);

                                }

                                if (iSlicerElement.Dim.Type == EStarDimType.Period)
                                {
                                    FillElementCombosPeriodDim(starUltimateColRowToShowIn, iSlicerElement);

                                }

                                if (iSlicerElement.Dim.Type == EStarDimType.Varying)
                                {
                                    FillElementCombosVarDim(starUltimateColRowToShowIn, iSlicerElement);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // If a fill fails partway, the combos already filled stay enabled. The
                        // message is logged and the more-button text is still set below.
                        Logger.Log($"Fehler beim Setzen der Informationen. {ex.Message}");
                    }

                    SetbMoreText(starUltimateColRowToShowIn);
                }
                else
                {
                    try
                    {
                        IsEnabled = false;
                        
                        AdHocDesignerUtils.FillDimComboWithGetElements(ultimateDesignerMain.DesignerStarObj.StarMainPageI, cbDatasetElement, null, "");
                        AdHocDesignerUtils.FillDimComboWithGetElements(ultimateDesignerMain.DesignerStarObj.StarMainPageI, cbPeriodElement, null, "");
                        AdHocDesignerUtils.FillDimComboWithGetElements(ultimateDesignerMain.DesignerStarObj.StarMainPageI, cbVariableElement, null, "");
                    }
                    catch (Exception ex)
                    {
                        Logger.Log($"Fehler beim Setzen der Informationen. {ex.Message}");
                    }

                    {
                        // Default more-button text, looked up by localization key.
                        String variable = "Weitere".GetLocalized();
                        bMore.Content = variable;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the variable combo with the dimension's elements, preselecting VariableId. The
        /// edit button targets the selected element, or the whole dimension if the id is empty or
        /// not found. Example: VariableId is empty, so DataContext becomes the Dim and delete stays
        /// disabled. The edit dialog then opens on the dimension's first element.
        /// </summary>
        private void FillElementCombosVarDim(StarUltimateColRow starUltimateColRowToShowIn, StarElement iSlicerElement)
        {
            AdHocDesignerUtils.FillDimComboWithGetElements(ultimateDesignerMain.DesignerStarObj.StarMainPageI, cbVariableElement, iSlicerElement.Dim, starUltimateColRowToShowIn.VariableId);
            StarElement? selectedVarElement = null;
            if (!string.IsNullOrEmpty(starUltimateColRowToShowIn.VariableId))
            {
                selectedVarElement = iSlicerElement.Dim.GetElementById(starUltimateColRowToShowIn.VariableId);
            }

            bEditVariable.DataContext = selectedVarElement;
            if (selectedVarElement == null)
            {
                bEditVariable.DataContext = iSlicerElement.Dim;
            }
            else
            {
                bDeleteVariable.IsEnabled = true;
            }

            cbVariableElement.IsEnabled = true;
            bEditVariable.IsEnabled = true;
        }

        /// <summary>
        /// Builds the more-button label. If no item is stored, the label is the plain
        /// "OtherElements" text. If the item has no other element ids, it is the dot-dot-dot text.
        /// Otherwise the text reflects the count and an optional cube caption.
        /// </summary>
        private void SetbMoreText(StarUltimateColRow? starUltimateColRowToShowIn)
        {
            if (starUltimateColRowToShow != null)
            {
                String variable;
                variable = "OtherElementsDotDotDot".GetLocalized();

                if (starUltimateColRowToShowIn.OtherElements != null && starUltimateColRowToShowIn.OtherElements.ElementIds != null && starUltimateColRowToShowIn.OtherElements.ElementIds.Count > 0)
                {
                    String cubeCation = "";

                    if (starUltimateColRowToShowIn.OtherElements.CubeId != null)
                    {
                        // The cube caption is only used when the cube id resolves in the page's
                        // metadata. Otherwise the caption-less keys are chosen below.
                        StarCube? cubeByCubeId = ultimateDesignerMain.DesignerStarObj.StarMainPageI.MetaData.Cubes.GetCubeByCubeId(starUltimateColRowToShowIn.OtherElements.CubeId);

                        if (cubeByCubeId != null)
                        {
                            cubeCation = cubeByCubeId.Caption;

                            {
                                // The database caption is appended only when the metadata lists
                                // more than one database. Example: cube "Sales" and two databases
                                // give "Sales (<database caption>)".
                                if (ultimateDesignerMain.DesignerStarObj.StarMainPageI.MetaData?.Databases?.Count > 1)
                                {
                                    cubeCation = cubeCation + " (" + cubeByCubeId.CubeId.DatabaseCaption + ")";
                                }
                            }
                        }
                    }

                    // A count of one uses the singular keys. Larger counts pass the count as the
                    // first format argument, and the cube caption as the second when present.
                    // Example: 3 ids with a caption use AnzWeitereElementeCube with 3 and the
                    // caption.
                    if (starUltimateColRowToShowIn.OtherElements.ElementIds.Count == 1)
                    {
                        if (String.IsNullOrEmpty(cubeCation))
                            variable = "OneWeitereElemente".GetLocalized();
                        else
                            variable = String.Format("OneWeitereElementeCube".GetLocalized(), cubeCation);
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(cubeCation))
                            variable = String.Format("AnzWeitereElemente".GetLocalized(), starUltimateColRowToShowIn.OtherElements.ElementIds.Count);
                        else
                            variable = String.Format("AnzWeitereElementeCube".GetLocalized(), starUltimateColRowToShowIn.OtherElements.ElementIds.Count, cubeCation);
                    }
                }

                bMore.Content = variable;
            }
            else
            {
                bMore.Content = "OtherElements".GetLocalized();
            }
        }

        /// <summary>
        /// Same pattern as the variable fill, for PeriodId and the period combo and buttons.
        /// </summary>
        private void FillElementCombosPeriodDim(StarUltimateColRow starUltimateColRowToShowIn, StarElement iSlicerElement)
        {
            AdHocDesignerUtils.FillDimComboWithGetElements(ultimateDesignerMain.DesignerStarObj.StarMainPageI, cbPeriodElement, iSlicerElement.Dim, starUltimateColRowToShowIn.PeriodId);
            StarElement? selectedPeriodElement = null;
            if (!string.IsNullOrEmpty(starUltimateColRowToShowIn.PeriodId))
            {
                selectedPeriodElement = iSlicerElement.Dim.GetElementById(starUltimateColRowToShowIn.PeriodId);
            }

            bEditPeriod.DataContext = selectedPeriodElement;
            if (selectedPeriodElement == null)
            {
                bEditPeriod.DataContext = iSlicerElement.Dim;
            }
            else
            {
                bDeletePeriod.IsEnabled = true;
            }

            cbPeriodElement.IsEnabled = true;
            bEditPeriod.IsEnabled = true;
        }

        /// <summary>
        /// Same pattern as the variable fill, for DatasetId and the dataset combo and buttons.
        /// </summary>
        private void FillElementCombosDatasetDim(StarUltimateColRow starUltimateColRowToShowIn, StarElement iSlicerElement)
        {
            AdHocDesignerUtils.FillDimComboWithGetElements(ultimateDesignerMain.DesignerStarObj.StarMainPageI, cbDatasetElement, iSlicerElement.Dim, starUltimateColRowToShowIn.DatasetId);
            StarElement selectedDataSetElement = null;
            if (!string.IsNullOrEmpty(starUltimateColRowToShowIn.DatasetId))
            {
                selectedDataSetElement = iSlicerElement.Dim.GetElementById(starUltimateColRowToShowIn.DatasetId);
            }

            bEditDataset.DataContext = selectedDataSetElement;
            if (selectedDataSetElement == null)
            {
                bEditDataset.DataContext = iSlicerElement.Dim;
            }
            else
            {
                bDeleteDataset.IsEnabled = true;
            }

            cbDatasetElement.IsEnabled = true;
            bEditDataset.IsEnabled = true;
        }

        /// <summary>
        /// isInInit brackets the refill so the combos' SelectionChanged handlers ignore the
        /// programmatic selections. Events that are not UltimateEventArgs change nothing but still
        /// clear the flag.
        /// </summary>
        private void UltimateDesignerMainCellSelectionChanged(object? sourceIn, EventArgs eIn)
        {
            isInInit = true;
            var varArg = eIn as UltimateEventArgs;
            if (varArg != null)
            {
                // A grid item of another type gives null here, so FillElementCombos takes its
                // disabled, empty branch.
                starUltimateColRowToShow = varArg.SelectedGridItem as StarUltimateColRow;
                isCol = varArg.IsCol;
                FillElementCombos(starUltimateColRowToShow);
            }
            isInInit = false;
        }

        private void BMore_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens the single-datafield dialog, then rebuilds the label from the stored item so
            // it matches its OtherElements after the dialog.
            ultimateDesignerMain.ShowSingleDatafieldDialog(isCol, true);
            SetbMoreText(starUltimateColRowToShow);
        }

        /// <summary>
        /// Only a non-null selection is pushed. A SelectedIndex of -1 set by the delete handler
        /// therefore does not call the designer a second time.
        /// </summary>
        private void CbDatasetElement_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isInInit)
            {
                var currentElement = AdHocDesignerUtils.GetSelectedStarElement(cbDatasetElement);
                if (currentElement != null)
                {
                    // After the designer is updated, the edit button targets the chosen element
                    // and delete is enabled.
                    ultimateDesignerMain.SetDatasetElement(currentElement, isCol);
                    bEditDataset.DataContext = currentElement;
                    bDeleteDataset.IsEnabled = true;
                }
            }
        }

        private void CbPeriodElement_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isInInit)
            {
                var currentElement = AdHocDesignerUtils.GetSelectedStarElement(cbPeriodElement);
                if (currentElement != null)
                {
                    ultimateDesignerMain.SetPeriodElement(currentElement, isCol);
                    bEditPeriod.DataContext = currentElement;
                    bDeletePeriod.IsEnabled = true;
                }
            }
        }

        private void CbVariableElement_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Unlike the dataset and period handlers, this one also ignores changes while an edit
            // dialog is open.
            if (!isInInit && !varButtonClicked)
            {
                var currentElement = AdHocDesignerUtils.GetSelectedStarElement(cbVariableElement);
                if (currentElement != null)
                {
                    ultimateDesignerMain.SetVariableElement(currentElement, isCol);
                    bEditVariable.DataContext = currentElement;
                    bDeleteVariable.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Picks the dialog target from the button's DataContext. A StarElement is used directly. A
        /// StarDim uses its first element, and no dialog opens if the dimension has no elements.
        /// Any other or null context returns null. The result is the dialog's id, or null.
        /// </summary>
        private String? VaryingElementDialog(Button buttonIn, String? selectedId)
        {
            String? sessionId = null;

            if (buttonIn.DataContext != null)
            {
                if (buttonIn.DataContext is StarElement)
                {
                    varButtonClicked = true;
                    var variable = buttonIn.DataContext as StarElement;

                    sessionId = ultimateDesignerMain.ShowVaryingElementSelectDialog(variable, isCol, selectedId);
                }
                else if (buttonIn.DataContext is StarDim)
                {
                    varButtonClicked = true;
                    var variable = buttonIn.DataContext as StarDim;
                    if (variable.Elements != null && variable.Elements.Count > 0)
                    {
                        sessionId = ultimateDesignerMain.ShowVaryingElementSelectDialog(variable.Elements[0], isCol, selectedId);
                    }
                }
            }

            // Cleared before returning, so the later SetSelectedItem in the edit handlers already
            // passes the guard. The variable combo's change then reaches the designer.
            varButtonClicked = false;

            return sessionId;
        }

        /// <summary>
        /// Chooses the action by the clicked button's XAML name; unknown names do nothing. Each
        /// case clears the designer's element, deselects the combo and disables its delete button.
        /// The edit button keeps its previous DataContext.
        /// </summary>
        private void bDelete_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button != null)
            {
                switch (button.Name)
                {
                    case "bDeleteDataset":
                        {
                            ultimateDesignerMain.SetDatasetElement(null, isCol);
                            cbDatasetElement.SelectedIndex = -1;
                            bDeleteDataset.IsEnabled = false;
                        }
                        break;
                    case "bDeletePeriod":
                        {
                            ultimateDesignerMain.SetPeriodElement(null, isCol);
                            cbPeriodElement.SelectedIndex = -1;
                            bDeletePeriod.IsEnabled = false;
                        }
                        break;
                    case "bDeleteVariable":
                        {
                            ultimateDesignerMain.SetVariableElement(null, isCol);
                            cbVariableElement.SelectedIndex = -1;
                            bDeleteVariable.IsEnabled = false;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The current id preselects the dialog. A returned id is stored on the grid item and
        /// selected in the combo. If that changes the selection, the combo's handler also calls
        /// SetDatasetElement; if the id is already selected, no event fires.
        /// </summary>
        private void BEditDataset_OnClick(object sender, RoutedEventArgs e)
        {
            String? selectedId = starUltimateColRowToShow.DatasetId;

            String? id = VaryingElementDialog(bEditDataset, selectedId);

            if (id != null)
            {
                starUltimateColRowToShow.DatasetId = id;
                SetSelectedItem(cbDatasetElement, id);
            }
        }

        /// <summary>
        /// Same flow as the dataset edit, for PeriodId and the period combo.
        /// </summary>
        private void BEditPeriod_OnClick(object sender, RoutedEventArgs e)
        {
            String? selectedId = starUltimateColRowToShow.PeriodId;

            String? id = VaryingElementDialog(bEditPeriod, selectedId);

            if (id != null)
            {
                starUltimateColRowToShow.PeriodId = id;

                SetSelectedItem(cbPeriodElement, id);
            }
        }

        /// <summary>
        /// Same flow as the dataset edit, for VariableId and the variable combo.
        /// </summary>
        private void BEditVariable_OnClick(object sender, RoutedEventArgs e)
        {
            String? selectedId = starUltimateColRowToShow.VariableId;

            String? id = VaryingElementDialog(bEditVariable, selectedId);

            if (id != null)
            {
                starUltimateColRowToShow.VariableId = id;

                SetSelectedItem(cbVariableElement, id);
            }
        }

        /// <summary>
        /// Linear scan that counts every item, including non-ComboBoxItems, so the index matches
        /// the item's position in Items. The first element with a matching ID wins. Example: ID
        /// matching the second item gives SelectedIndex 1. If nothing matches, the selection is
        /// left unchanged.
        /// </summary>
        private void SetSelectedItem(ComboBox comboBoxIn, String ID)
        {
            int index = 0;
            foreach (object item in comboBoxIn.Items)
            {
                ComboBoxItem comboBoxItem = item as ComboBoxItem;
                if (comboBoxItem != null)
                {
                    StarElement varElement = comboBoxItem.DataContext as StarElement;

                    if (varElement != null)
                    {
                        if (varElement.ID == ID)
                        {
                            comboBoxIn.SelectedIndex = index;
                            break;
                        }
                    }
                }
                index++;
            }
        }
    }
}
