/*
 * Drives a designer settings toolbar. SetInfos stores the designer view, copies its data-source
 * flags into checkboxes and fills two combos for further row subsets at levels 2 and 3. Checkbox
 * clicks and combo changes write straight back through the view's setters, and a new level choice
 * opens the subset dialog at once. The isInInit flag is the shared state that stops the selection
 * handlers from writing back while SetInfos fills the combos. Combo items come from the dataset
 * slicers plus the dims already stored in RowSubsets at indexes 1 and 2.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalmeVo.WPF.CommonControls.Helpers;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using GalmeVo.WPF.StaticHelpers;
using Unity;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner.TabMenuItems;

/// <summary>
/// Interaktionslogik für SettingsToolbarUltimate.xaml
/// </summary>
public partial class SettingsToolbarUltimate
{
    #region Fields

    /// <summary>
    /// Designer view set by SetInfos. The click and selection handlers use it without a null check,
    /// so SetInfos must run before the user can interact with the toolbar.
    /// </summary>
    BelveRio.CommonControls.IUltimateDesignerView ultimateDesignerMain;
    /// <summary>
    /// Starts true, so selection events raised while the XAML is built and the combos are first
    /// filled are ignored. SetInfos sets it back to false when it finishes.
    /// </summary>
    private bool isInInit = true;
    #endregion

    public SettingsToolbarUltimate()
    {
        InitializeComponent();
        #region Readding KeyEvents for clipping Function

        this.cbFurtherSubset2Dim.KeyDown -= KeyDownInControl;
        this.cbFurtherSubset3Dim.KeyDown += KeyDownInControl;

        #endregion
    }


    /// <summary>
    /// Passes key presses from the combo it is attached to on to the shared navigation key handler.
    /// </summary>
    private void KeyDownInControl(object sender, KeyEventArgs e)
    {
        StarNavigationUtilities.KeyDownInControl(sender, e);
    }

    #region Methods

    /// <summary>
    /// Sets isInInit around the whole body so the combo fills below do not reach the selection
    /// handlers. Exceptions are logged and swallowed, so isInInit still ends up false.
    /// </summary>
    public void SetInfos(BelveRio.CommonControls.IUltimateDesignerView ultimateDesigner, UltimateDesignerTabMenu ultimateDesignerTabMenu)
    {
        isInInit = true;
        ultimateDesignerMain = ultimateDesigner;

        try
        {
            // If any link from the view down to DataSource is null, the checkboxes and combos keep
            // whatever state they had before.
            if (ultimateDesignerMain != null && ultimateDesignerMain.DesignerStarObj != null && ultimateDesignerMain.DesignerStarObj.LanravanObj != null && ultimateDesignerMain.DesignerStarObj.LanravanObj.DataSource != null)
            {
                cbCalcColsFirst.IsChecked = ultimateDesignerMain.DesignerStarObj.LanravanObj.DataSource.CalcColsFirst;
                // The null-conditional makes IsChecked null, not false, when UltimateCols is
                // absent; the same holds for UltimateRows on the next line.
                cbUseKeyForFormulaCols.IsChecked = ultimateDesignerMain.DesignerStarObj.LanravanObj.DataSource.UltimateCols?.UseKeysForFormulas;
                cbUseKeyForFormulaRows.IsChecked = ultimateDesignerMain.DesignerStarObj.LanravanObj.DataSource.UltimateRows?.UseKeysForFormulas;
                SetVisibilityFormulaOptinons();
                // The combos are filled here while isInInit is still true, so their initial
                // selection is not written back to the designer.
                ShowFurtherSubsets();
            }

        }
        catch (Exception e)
        {
            Logger.Log($"Error{e.Message}");
        }

        isInInit = false;
    }

    /// <summary>
    /// Enables the formula options toggle when UseUltimateCols or UseUltimateRows is set. It
    /// disables the toggle otherwise, including when the chain down to the designer's data source
    /// is incomplete.
    /// </summary>
    internal void SetVisibilityFormulaOptinons()
    {
        try
        {
            if (ultimateDesignerMain != null && ultimateDesignerMain.DesignerStarObj != null && ultimateDesignerMain.DesignerStarObj.LanravanObj != null && ultimateDesignerMain.DesignerStarObj.LanravanObj.DataSource != null)
            {
                if (ultimateDesignerMain.DesignerStarObj.LanravanObj.DataSource.UseUltimateCols || ultimateDesignerMain.DesignerStarObj.LanravanObj.DataSource.UseUltimateRows)
                {
                    tgFormulaOptions.IsEnabled = true;
                }
                else
                {
                    tgFormulaOptions.IsEnabled = false;
                }
            }
            else
            {
                tgFormulaOptions.IsEnabled = false;
            }
        }
        catch (Exception e)
        {
            Logger.Log($"Error{e.Message}");
        }
    }

    /// <summary>
    /// Stricter than the formula check: ultimate columns and ultimate rows must both be on, and the
    /// view model must not report a column selection.
    /// </summary>
    internal void SetVisibilityFurtherSubsets()
    {
        try
        {
            if (ultimateDesignerMain != null && !ultimateDesignerMain.ViewModel.IsColumnSelected
                && ultimateDesignerMain.DesignerStarObj != null && ultimateDesignerMain.DesignerStarObj.LanravanObj != null && ultimateDesignerMain.DesignerStarObj.LanravanObj.DataSource != null)
            {
                if (ultimateDesignerMain.DesignerStarObj.LanravanObj.DataSource.UseUltimateCols && ultimateDesignerMain.DesignerStarObj.LanravanObj.DataSource.UseUltimateRows)
                {
                    tgMoreFurtherSubsets.IsEnabled = true;
                }
                else
                {
                    tgMoreFurtherSubsets.IsEnabled = false;
                }
            }
            else
            {
                tgMoreFurtherSubsets.IsEnabled = false;
            }
        }
        catch (Exception e)
        {
            Logger.Log($"Error{e.Message}");
        }
    }
    /// <summary>
    /// Fills both level combos first, then works out whether the further-subset toggle is enabled.
    /// </summary>
    internal void ShowFurtherSubsets()
    {
        FillcbFurtherSubsetDim(cbFurtherSubset2Dim, 2);
        FillcbFurtherSubsetDim(cbFurtherSubset3Dim, 3);
        SetVisibilityFurtherSubsets();
    }

    /// <summary>
    /// ebeneIn is the subset level. Level 2 preselects RowSubsets index 1 and level 3 index 2, and
    /// each level toggles its own button pair. For any other value the list is built but the combo
    /// is not filled.
    /// </summary>
    private void FillcbFurtherSubsetDim(ComboBox comboIn, int ebeneIn)
    {
        if (ultimateDesignerMain != null && comboIn != null)
        {
            try
            {
                // Only an empty combo is filled, so later calls just re-enable it and keep its
                // existing items and selection.
                if (comboIn.Items == null || comboIn.Items.Count <= 0)
                {
                    comboIn.Items?.Clear();
                    List<StarDim> slicerDims = new List<StarDim>();
                    // Slicer dims come first. An element without a Dim is looked up by
                    // TempSmallDimID, and the result is stored back on the element, so later calls
                    // skip the lookup.
                    foreach (StarElement element in ultimateDesignerMain.DesignerStarObj.LanravanObj.AllPowerData.StarDataset.Slicers)
                    {
                        if (element.Dim == null)
                        {
                            element.Dim = _GetDim(element.TempSmallDimID);
                        }
                        if (element.Dim != null)
                        {
                            slicerDims.Add(element.Dim);
                        }
                    }

                    // RowSubsets index 0 is not offered. Indexes 1 and 2 hold the level 2 and
                    // level 3 dims, and they are added so that a stored choice is among the items
                    // even when it is not a slicer.
                    StarDimSubsets? subsets = ultimateDesignerMain.DesignerStarObj.LanravanObj.DataSource.RowSubsets;
                    if (subsets != null && subsets.Subsets != null)
                    {
                        if (subsets.Subsets.Count > 1)
                        {
                            if (subsets.Subsets[1].Dim != null)
                            {
                                slicerDims.Add(subsets.Subsets[1].Dim);
                            }
                            else
                            {
                                // A subset without a Dim object has only its DimId, which is
                                // matched against the active cube's dims.
                                DimId dimId1 = subsets.Subsets[1].DimId;
                                AddDimFormDimId(dimId1, slicerDims);
                            }
                        }
                        if (subsets.Subsets.Count > 2)
                        {
                            if (subsets.Subsets[2].Dim != null)
                            {
                                slicerDims.Add(subsets.Subsets[2].Dim);
                            }
                            else
                            {
                                DimId dimId2 = subsets.Subsets[2].DimId;
                                AddDimFormDimId(dimId2, slicerDims);
                            }
                        }
                    }

                    // Example: with two entries in RowSubsets, level 2 preselects Subsets[1].DimId
                    // and enables its buttons. Level 3 then has no selection, and its buttons stay
                    // disabled.
                    if (ebeneIn == 2)
                    {
                        DimId? selDimId = null;
                        if (subsets != null && subsets.Subsets != null && subsets.Subsets.Count > 1)
                        {
                            selDimId = subsets.Subsets[1].DimId;
                        }
                        AdHocDesignerUtils.FillDimsCombo(comboIn, slicerDims, selDimId, true);
                        if (selDimId == null)
                        {
                            bFurtherSubset2Dim.IsEnabled = false;
                            bDeleteFurtherSubset2Dim.IsEnabled = false;
                        }
                        else
                        {
                            bFurtherSubset2Dim.IsEnabled = true;
                            bDeleteFurtherSubset2Dim.IsEnabled = true;
                        }
                    }
                    else if (ebeneIn == 3)
                    {
                        DimId? selDimIdIn = null;
                        if (subsets != null && subsets.Subsets != null && subsets.Subsets.Count > 2)
                        {
                            selDimIdIn = subsets.Subsets[2].DimId;
                        }
                        AdHocDesignerUtils.FillDimsCombo(comboIn, slicerDims, selDimIdIn, true);
                        if (selDimIdIn == null)
                        {
                            bFurtherSubset3Dim.IsEnabled = false;
                            bDeleteFurtherSubset3Dim.IsEnabled = false;
                        }
                        else
                        {
                            bFurtherSubset3Dim.IsEnabled = true;
                            bDeleteFurtherSubset3Dim.IsEnabled = true;
                        }
                    }
                }
                // Runs even when the combo was already filled and nothing above changed.
                comboIn.IsEnabled = true;
            }
            catch (System.Exception ex)
            {
                Logger.Log($"Fehler beim Setzen der Dimensionen. {ex.Message}");
            }

        }
    }

    /// <summary>
    /// Adds at most one dim, the first in the active cube whose DimId equals dimId. A null id, no
    /// active cube or no match adds nothing.
    /// </summary>
    private void AddDimFormDimId(DimId dimId, List<StarDim> slicerDims)
    {
        if (dimId != null)
        {
            StarCube? actStarCube = StarNavigationUtilities.GetActStarCube(ultimateDesignerMain.DesignerStarObj.LanravanObj.AllPowerData.StarDataset, ultimateDesignerMain.DesignerStarObj.StarMainPageI.MetaData);
            if (actStarCube != null)
            {
                foreach (StarDim starDim in actStarCube.Dims)
                {
                    if (starDim.DimId.Equals(dimId))
                    {
                        slicerDims.Add(starDim);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// ConvertToBool turns the nullable IsChecked into a plain bool before it is passed to the
    /// designer.
    /// </summary>
    private void CbCalcColsFirst_OnClick(object sender, RoutedEventArgs e)
    {
        var value = StarNavigationUtilities.ConvertToBool(cbCalcColsFirst.IsChecked);
        ultimateDesignerMain.SetCalcColsFirst(value);
    }

    /// <summary>
    /// Dispatches on the sender's Name, so one body serves both formula-key checkboxes: the Cols
    /// box passes true for columns and the Rows box passes false. A sender that is not a CheckBox,
    /// or has an empty name, does nothing.
    /// </summary>
    private void CbUseKeyForFormulaCols_OnClick(object sender, RoutedEventArgs e)
    {
        try
        {
            string checkBoxName = "";
            if (sender is CheckBox)
            {
                CheckBox cbSend = sender as CheckBox;
                if (cbSend != null)
                {
                    checkBoxName = cbSend.Name;
                }
            }
            if (!string.IsNullOrEmpty(checkBoxName))
            {
                switch (checkBoxName)
                {
                    case "cbUseKeyForFormulaCols":
                        var useKeysForCols = StarNavigationUtilities.ConvertToBool(cbUseKeyForFormulaCols.IsChecked);
                        ultimateDesignerMain.SetUseKeysForFormulas(useKeysForCols, true);
                        break;
                    case "cbUseKeyForFormulaRows":
                        var useKeysForRows = StarNavigationUtilities.ConvertToBool(cbUseKeyForFormulaRows.IsChecked);
                        ultimateDesignerMain.SetUseKeysForFormulas(useKeysForRows, false);
                        break;
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Log($"Error{ex.Message}");
        }
    }
    /// <summary>
    /// Uses the same name-based dispatch as the column handler, so either handler gives the right
    /// result for either checkbox.
    /// </summary>
    private void CbUseKeyForFormulaRows_OnClick(object sender, RoutedEventArgs e)
    {
        try
        {
            string checkBoxName = "";
            if (sender is CheckBox)
            {
                CheckBox cbSend = sender as CheckBox;
                if (cbSend != null)
                {
                    checkBoxName = cbSend.Name;
                }
            }
            if (!string.IsNullOrEmpty(checkBoxName))
            {
                switch (checkBoxName)
                {
                    case "cbUseKeyForFormulaCols":
                        var useKeysForCols = StarNavigationUtilities.ConvertToBool(cbUseKeyForFormulaCols.IsChecked);
                        ultimateDesignerMain.SetUseKeysForFormulas(useKeysForCols, true);
                        break;
                    case "cbUseKeyForFormulaRows":
                        var useKeysForRows = StarNavigationUtilities.ConvertToBool(cbUseKeyForFormulaRows.IsChecked);
                        ultimateDesignerMain.SetUseKeysForFormulas(useKeysForRows, false);
                        break;
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Log($"Error{ex.Message}");
        }
    }

    /// <summary>
    /// Ignored while isInInit is true. A new level 2 choice is rejected if it matches the level 3
    /// selection. Otherwise it is stored, and the subset dialog opens at once through the button
    /// handler.
    /// </summary>
    private void CbFurtherSubset2Dim_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (!isInInit)
        {
            StarDim? selectedDim = AdHocDesignerUtils.GetSelectedStarDim(cbFurtherSubset2Dim);

            if (selectedDim != null)
            {
                StarDim? selSlicerDim = AdHocDesignerUtils.GetSelectedStarDim(cbFurtherSubset3Dim);
                if (selSlicerDim != null)
                {
                    // Compared with ==. On a clash the combo goes back to its first item and level
                    // 2 is cleared in the designer.
                    if (selSlicerDim == selectedDim)
                    {
                        MessageBox.Show("Dimension ist bereits Ebene 3 zugordnet: " + selSlicerDim.Caption);
                        // Changing SelectedIndex raises SelectionChanged again whenever the index
                        // actually changes, and isInInit is false at this point.
                        cbFurtherSubset2Dim.SelectedIndex = 0;
                        ultimateDesignerMain.SetDimFurtherSubset(null, 2);
                        bFurtherSubset2Dim.IsEnabled = false;
                        bDeleteFurtherSubset2Dim.IsEnabled = false;
                        return;
                    }
                    else
                    {
                        ultimateDesignerMain.SetDimFurtherSubset(selectedDim, 2);
                        bFurtherSubset2Dim.IsEnabled = true;
                        bDeleteFurtherSubset2Dim.IsEnabled = true;
                        // The sender and event arguments are not read by the button handler, which
                        // reads only the combo.
                        BFurtherSubset2Dim_OnClick(this, null);
                        return;
                    }
                }
                else
                {
                    ultimateDesignerMain.SetDimFurtherSubset(selectedDim, 2);
                    bFurtherSubset2Dim.IsEnabled = true;
                    bDeleteFurtherSubset2Dim.IsEnabled = true;
                    BFurtherSubset2Dim_OnClick(this, null);
                    return;
                }
            }
            else
            {
                // With no dim selected, level 2 is cleared and its buttons are disabled.
                ultimateDesignerMain.SetDimFurtherSubset(null, 2);
                bFurtherSubset2Dim.IsEnabled = false;
                bDeleteFurtherSubset2Dim.IsEnabled = false;
            }

        }
    }
    /// <summary>
    /// Opens the subset dialog for the dim currently selected in the level 2 combo, which may be
    /// null.
    /// </summary>
    private void BFurtherSubset2Dim_OnClick(object sender, RoutedEventArgs e)
    {
        StarDim? selectedDim = AdHocDesignerUtils.GetSelectedStarDim(cbFurtherSubset2Dim);
        ultimateDesignerMain.ShowSubsetOneDimFormDialog(selectedDim, 2);
    }


    /// <summary>
    /// Clearing level 2 also clears level 3 and disables both button pairs. Each SelectedIndex
    /// change can fire the matching selection handler, because isInInit is false here.
    /// </summary>
    private void BDeleteFurtherSubset2Dim_OnClick(object sender, RoutedEventArgs e)
    {
        ultimateDesignerMain.SetDimFurtherSubset(null, 2);
        cbFurtherSubset2Dim.SelectedIndex = 0;
        ultimateDesignerMain.SetDimFurtherSubset(null, 3);
        cbFurtherSubset3Dim.SelectedIndex = 0;
        bFurtherSubset2Dim.IsEnabled = false;
        bDeleteFurtherSubset2Dim.IsEnabled = false;
        bFurtherSubset3Dim.IsEnabled = false;
        bDeleteFurtherSubset3Dim.IsEnabled = false;
    }

    private void BFurtherSubset3Dim_OnClick(object sender, RoutedEventArgs e)
    {
        StarDim? selectedDim = AdHocDesignerUtils.GetSelectedStarDim(cbFurtherSubset3Dim);
        ultimateDesignerMain.ShowSubsetOneDimFormDialog(selectedDim, 3);
    }

    /// <summary>
    /// Clears only level 3; level 2 keeps its dim and its buttons.
    /// </summary>
    private void BDeleteFurtherSubset3Dim_OnClick(object sender, RoutedEventArgs e)
    {
        ultimateDesignerMain.SetDimFurtherSubset(null, 3);
        cbFurtherSubset3Dim.SelectedIndex = 0;
        bFurtherSubset3Dim.IsEnabled = false;
        bDeleteFurtherSubset3Dim.IsEnabled = false;
    }

    /// <summary>
    /// Mirrors the level 2 handler with the levels swapped. A choice equal to the level 2 selection
    /// is rejected; otherwise it is stored and the dialog is opened.
    /// </summary>
    private void CbFurtherSubset3Dim_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (!isInInit)
        {

            StarDim? selectedDim = AdHocDesignerUtils.GetSelectedStarDim(cbFurtherSubset3Dim);

            if (selectedDim != null)
            {
                StarDim? selSlicerDim = AdHocDesignerUtils.GetSelectedStarDim(cbFurtherSubset2Dim);
                if (selSlicerDim != null)
                {
                    if (selSlicerDim == selectedDim)
                    {
                        MessageBox.Show("Dimension ist bereits Ebene 2 zugordnet: " + selSlicerDim.Caption);
                        cbFurtherSubset3Dim.SelectedIndex = 0;
                        ultimateDesignerMain.SetDimFurtherSubset(null, 3);
                        bFurtherSubset3Dim.IsEnabled = false;
                        bDeleteFurtherSubset3Dim.IsEnabled = false;
                        return;
                    }
                    else
                    {
                        ultimateDesignerMain.SetDimFurtherSubset(selectedDim, 3);
                        bFurtherSubset3Dim.IsEnabled = true;
                        bDeleteFurtherSubset3Dim.IsEnabled = true;
                        BFurtherSubset3Dim_OnClick(this, null);
                        return;
                    }
                }
                else
                {
                    ultimateDesignerMain.SetDimFurtherSubset(selectedDim, 3);
                    bFurtherSubset3Dim.IsEnabled = true;
                    bDeleteFurtherSubset3Dim.IsEnabled = true;
                    BFurtherSubset3Dim_OnClick(this, null);
                    return;
                }
            }
            else
            {
                ultimateDesignerMain.SetDimFurtherSubset(null, 3);
                bFurtherSubset3Dim.IsEnabled = false;
                bDeleteFurtherSubset3Dim.IsEnabled = false;
            }

        }
    }

    /// <summary>
    /// Resolves the connector from the Unity container on every call and scans the user's metadata
    /// for the first dim whose DimId.MasterId equals pmDmId. Returns null when the metadata is
    /// missing or nothing matches.
    /// </summary>
    private StarDim? _GetDim(string pmDmId)
    {
        // Zugriff auf IWcfConnector
        IWcfConnector wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
        MetaData? meta = wcfConnector.ExtendedUserInfos.MetaData;
        if (meta == null) return null;
        foreach (StarDim dim in meta.Dims)
        {
            if (dim.DimId.MasterId.Equals(pmDmId))
            {
                return dim;
            }
        }

        return null;
    }

    #endregion
}
