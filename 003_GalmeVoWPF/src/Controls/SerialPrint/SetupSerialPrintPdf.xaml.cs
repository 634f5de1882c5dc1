/*
 * Code-behind for a control that edits the subsets attached to the pages of serial PDF print
 * definitions held by its view model. A list selection is forwarded to a view model command. The
 * add and edit buttons run a dialog flow: pick a dimension, find a cube that contains it, make
 * sure the dimension's elements are loaded, then let the user pick elements in a subset dialog. An
 * accepted and validated result is either appended as a new subset or written back into the
 * selected one, and the view model is marked dirty. These steps read the view model's selected
 * definition, page and subset indexes, so those must point at valid entries when the buttons are
 * used.
 */
using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.CommonControls.Controls.SubsetOneDim;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using BelveRio.Models;
using BelveRio.ViewModels;
using VelnoNia;
using VelnoNia.DIalogsInterfaces;
using VelnoNia.PresInterfaces;
using CalvoVia.MetaInfos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Unity;


namespace GalmeVo.WPF.Controls.SerialPrint
{
    /// <summary>
    /// Interaction logic for SetupSerialPrintPdf.xaml
    /// </summary>
    public partial class SetupSerialPrintPdf : UserControl, ISetupSerialPrintPdf
    {
        private ISubsetDialog _parentDialog=null;

        private SetupSerialPrintPdfViewModel _vm = null;
        /// <summary>
        /// Casts DataContext on the first access where it is non-null and caches the result, so a
        /// later DataContext change is not picked up. Returns null before a DataContext is set or
        /// when it holds another type.
        /// </summary>
        public SetupSerialPrintPdfViewModel VM =>
            _vm == null && DataContext !=null ? _vm=DataContext as SetupSerialPrintPdfViewModel :
            _vm;
        public SetupSerialPrintPdf()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Passes the clicked definition, or null when the selection is cleared, to the view model
        /// command; the null-conditional skips the call while VM is null.
        /// </summary>
        private void ListboxAllSerialPrintPdfDefinitions_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            VM?.CommandSerialDefSelected.Execute(listboxAllSerialPrintPdfDefinitions.SelectedItem);
        }

        /// <summary>
        /// Uses the parameterless overload, which always treats an accepted result as a new subset.
        /// </summary>
        private async void ButtonAddSubset_OnClick(object sender, RoutedEventArgs e)
        {

            await SelectDim();
        }

        /// <summary>
        /// Edit mode: if the selected subset's dimension is known, the dimension dialog is skipped
        /// and the result overwrites that subset.
        /// </summary>
        private async void ButtonEditSubset_OnClick(object sender, RoutedEventArgs e)
        {
          
            await SelectDim(true);
        }

        /// <summary>
        /// The add flow. Unlike the edit overload, it always shows the dimension dialog,
        /// preselected with the current subset's dimension or else the first one. It ends in
        /// _AddNewSubset when the subset dialog is accepted and its data validates.
        /// </summary>
        public async Task SelectDim()
        {
                string primaryButtonText = "Select".GetLocalized();
                string secondaryButtonText = "cancel".GetLocalized();

                var wcfConnector = CommonControlsStaticInstances.Container.Resolve<IWcfConnector>();
                var extendedUserInfos = wcfConnector.ExtendedUserInfos;

                if (VM.SelectedStarSubset != null)
                {
                    // An element missing its object or caption is replaced by the full element
                    // from the page metadata, looked up by dimension id and element id.
                    foreach (StarSubsetElement element in VM.SelectedStarSubset.SubsetElements)
                    {
                        if (element.Element == null || string.IsNullOrEmpty(element.Element.Caption) ) element.Element = VM.StarMainPage.MetaData.Dims.GetElementByID(element.DimId, element.ElementId);
                    }
                }
                else
                {
                    // With no selection, an empty subset becomes the selected one, so the DimId
                    // lookup below has an object to read.
                    StarSubset newSubset = new StarSubset();
                    VM.SelectedStarSubset = new StarSubsetExtension(newSubset, newSubset.Caption);
                }
            
                StarDim dimOfSelectedSubset = VM.StarMainPage.MetaData.Dims.GetDimByDimId(VM.SelectedStarSubset.DimId);
                // If the subset's dimension is unknown, the first dimension is preselected; if
                // there are no dimensions at all, null is passed to the dialog.
                if (dimOfSelectedSubset == null && VM.StarMainPage.MetaData.Dims.Count > 0)
                {
                    dimOfSelectedSubset = VM.StarMainPage.MetaData.Dims[0];
                }

                var dimSelectDialog = new DimSelectDialogView(VM.StarMainPage.MetaData.Dims, dimOfSelectedSubset);
                DialogResult result = await VM.DialogService.ShowDialogWithResultAsync(dimSelectDialog, "", primaryButtonText, secondaryButtonText, 400, 500);

                {
                    if (result == DialogResult.Yes)
                    {

                       var cubeDimData = VM.StarMainPage.WcfConnector.StarHelper.AllStarCubes;
                        StarCube resultCube= new StarCube();
                        // There is no break, so when several cubes contain the dimension the last
                        // one in AllStarCubes wins. When none does, the empty StarCube created
                        // above is passed on.
                        foreach (StarCube cubeOfElements in cubeDimData)
                        {
                            if (cubeOfElements.Dims.Contains(dimSelectDialog.SelectedDim))
                            {
                                resultCube = cubeOfElements;
                            }
                        }

                    List<StarSubsetElement> starSubsetElements = new List<StarSubsetElement>();
                    StarDim resultSelectedDim;

                    // Metadata is reloaded when the element list is null or empty, as in the
                    // edit-capable overload.
                    resultSelectedDim = dimSelectDialog.SelectedDim.Elements != null && dimSelectDialog.SelectedDim.Elements.Any() ? dimSelectDialog.SelectedDim : await wcfConnector.StarHelper.AssureMetaData(dimSelectDialog.SelectedDim);
                    
                    // Every element of the dimension becomes a candidate subset element carrying
                    // its dimension id, element id and attributes; a dimension with 12 elements
                    // yields 12 candidates.
                    foreach (StarElement elt in resultSelectedDim.Elements)
                    {
                        starSubsetElements.Add(new StarSubsetElement()
                        {
                            DimId = elt.Dim.DimId,
                            Element = elt,
                            ElementId = elt.ID,
                            StarAttributes = elt.Attributes
                        });
                    }

                    // Not in edit mode and with no existing subset passed, so the dialog gets only
                    // the candidate list.
                    var dialog = new SubsetOneDimDialog(VM.StarMainPage, resultCube, resultSelectedDim, false, starSubsetElements, null, true, false, null);
                    // Waits for the dialog's asynchronous setup to complete before the dialog is
                    // shown.
                    await dialog.Initialization;

                        DialogResult r = await VM.DialogService.ShowDialogWithResultAsync(dialog, "", primaryButtonText, secondaryButtonText, 900, 905);

                       
                        // Either the dialog's own OK result or a Yes from the dialog service
                        // counts as acceptance.
                        if (dialog.DialogResult == MessageBoxResult.OK || r == DialogResult.Yes)
                        {
      
                    
                            // Nothing is stored unless the dialog's own validation passes; a
                            // rejected selection ends the flow.
                            if (await dialog.IsDataOk())
                            {
                                _AddNewSubset(dimSelectDialog, dialog);

                            }
                        }
                    }
                }
            
        }
        /// <summary>
        /// The edit flow has two paths. When the selected subset's dimension cannot be found, it
        /// runs like the add flow, with the dimension dialog first, but in edit mode it overwrites
        /// the selected subset. When the dimension is found, the subset dialog opens directly on
        /// it.
        /// </summary>
        private async Task SelectDim(bool editMode)
        {
            string primaryButtonText = "Select".GetLocalized();
            string secondaryButtonText = "cancel".GetLocalized();

            var wcfConnector = CommonControlsStaticInstances.Container.Resolve<IWcfConnector>();
            var extendedUserInfos = wcfConnector.ExtendedUserInfos;

            if (VM.SelectedStarSubset != null)
            {
                foreach (StarSubsetElement element in VM.SelectedStarSubset.SubsetElements)
                {
                    if (element.Element == null || string.IsNullOrEmpty(element.Element.Caption)) element.Element = VM.StarMainPage.MetaData.Dims.GetElementByID(element.DimId, element.ElementId);
                }
            }
            else
            {
                StarSubset newSubset = new StarSubset();
                VM.SelectedStarSubset = new StarSubsetExtension(newSubset, newSubset.Caption);
            }

            StarDim dimOfSelectedSubset = VM.StarMainPage.MetaData.Dims.GetDimByDimId(VM.SelectedStarSubset.DimId);
            if (dimOfSelectedSubset == null)
            {
                // The dialog is created before the first-dimension fallback below, so it receives
                // null as its preselection.
                var dimSelectDialog = new DimSelectDialogView(VM.StarMainPage.MetaData.Dims, dimOfSelectedSubset);

                if (VM.StarMainPage.MetaData.Dims.Count > 0)
                {
                    dimOfSelectedSubset = VM.StarMainPage.MetaData.Dims[0];
                }
                DialogResult result = await VM.DialogService.ShowDialogWithResultAsync(dimSelectDialog, "", primaryButtonText, secondaryButtonText, 400, 500);

                {
                    if (result == DialogResult.Yes)
                    {

                        var cubeDimData = VM.StarMainPage.WcfConnector.StarHelper.AllStarCubes;
                        StarCube resultCube = new StarCube();
                        foreach (StarCube cubeOfElements in cubeDimData)
                        {
                            if (cubeOfElements.Dims.Contains(dimSelectDialog.SelectedDim))
                            {
                                resultCube = cubeOfElements;
                            }
                        }

                        List<StarSubsetElement> starSubsetElements = new List<StarSubsetElement>();
                        StarDim resultSelectedDim;
                        
                        resultSelectedDim = dimSelectDialog.SelectedDim.Elements != null && dimSelectDialog.SelectedDim.Elements.Any() ? dimSelectDialog.SelectedDim : await wcfConnector.StarHelper.AssureMetaData(dimSelectDialog.SelectedDim);
                    
                        foreach (StarElement elt in resultSelectedDim.Elements)
                        {
                            starSubsetElements.Add(new StarSubsetElement()
                            {
                                DimId = elt.Dim.DimId,
                                Element = elt,
                                ElementId = elt.ID,
                                StarAttributes = elt.Attributes
                            });
                        }

                        // Unlike the add flow, editMode and the selected subset are passed to the
                        // dialog.
                        var dialog = new SubsetOneDimDialog(VM.StarMainPage, resultCube, resultSelectedDim, false, starSubsetElements, null, true, editMode, VM.SelectedStarSubset);
                        await dialog.Initialization;

                        DialogResult r = await VM.DialogService.ShowDialogWithResultAsync(dialog, "", primaryButtonText, secondaryButtonText, 900, 905);

                       
                        if (dialog.DialogResult == MessageBoxResult.OK || r == DialogResult.Yes)
                        {
                    
                            if (await dialog.IsDataOk())
                            {
                                if (editMode)
                                {
                                    // The selection is written to the selected extension, the
                                    // page's stored subset and the list item, as in the branch
                                    // below, and the view model is marked dirty.
                                    VM.SelectedStarSubset.Elements = resultSelectedDim.Elements;
                                    VM.SelectedStarSubset.SubsetElements = dialog.SelectedSubsetElements;
                                    // Example: dimension "Region" with 3 selected elements gives
                                    // "Dimension: Region - 3 Subsetelemente"; every copy updated
                                    // below uses the same format.
                                    VM.SelectedStarSubset.Caption = $"Dimension: {resultSelectedDim.Caption} - {dialog.SelectedSubsetElements.Count} Subsetelemente";
                                    // Without a selected subset there is no stored subset or list
                                    // item to update.
                                    if (VM.SelectedStarSubsetIndex > -1)
                                    {
                                        // Finds the stored subset in the main page through three
                                        // indexes: the selected definition, the page within it and
                                        // the subset within that page.
                                        var curSubset = VM.StarMainPage.StarPresentationPagePrintDefinitions[VM.SelectedSerialPrintDefinitionIndex].PrintDefs[VM.SelectedPageOfCurrentDefinitionIndex].Subsets[VM.SelectedStarSubsetIndex];
                                        if (curSubset != null)
                                        {
                                            // DimId is rewritten because the dimension may have
                                            // been newly chosen in the dimension dialog.
                                            curSubset.DimId = resultSelectedDim.DimId;
                                            curSubset.SubsetElements = dialog.SelectedSubsetElements;
                                            curSubset.Caption = $"Dimension: {resultSelectedDim.Caption} - {curSubset.SubsetElements.Count} Subsetelemente";
                                        }
                                        // The view model's list item at the same index gets the
                                        // same elements and caption, which keeps the displayed
                                        // list matched to the stored subset.
                                        var curstarsubset = VM.StarSubsets[VM.SelectedStarSubsetIndex];
                                        if (curstarsubset != null)
                                        {
                                            curstarsubset.SubsetElements = dialog.SelectedSubsetElements;
                                            curstarsubset.Caption = $"Dimension: {resultSelectedDim.Caption} - {curstarsubset.SubsetElements.Count} Subsetelemente";
                                        }
                                        // Unsaved changes are flagged only after all copies are
                                        // updated.
                                        VM.Dirty = true;
                                    }

                                }
                                else
                                {
                                    _AddNewSubset(dimSelectDialog, dialog);

                                }
                            }
                        }
                    }
                }
            }
            else
            {

                // Known dimension: no dimension dialog is shown, and the cube lookup and element
                // loading use the subset's own dimension.
                var cubeDimData = VM.StarMainPage.WcfConnector.StarHelper.AllStarCubes;
                StarCube resultCube = new StarCube();
                foreach (StarCube cubeOfElements in cubeDimData)
                {
                    if (cubeOfElements.Dims.Contains(dimOfSelectedSubset))
                    {
                        resultCube = cubeOfElements;
                    }
                }

                List<StarSubsetElement> starSubsetElements = new List<StarSubsetElement>();
                StarDim resultSelectedDim;

                // Same rule with the condition inverted: metadata is loaded only when the element
                // list is null or empty.
                resultSelectedDim = dimOfSelectedSubset.Elements == null || !dimOfSelectedSubset.Elements.Any() ? await wcfConnector.StarHelper.AssureMetaData(dimOfSelectedSubset) : dimOfSelectedSubset;
                
                foreach (StarElement elt in resultSelectedDim.Elements)
                {
                    starSubsetElements.Add(new StarSubsetElement()
                    {
                        DimId = elt.Dim.DimId,
                        Element = elt,
                        ElementId = elt.ID,
                        StarAttributes = elt.Attributes
                    });
                }

                var dialog = new SubsetOneDimDialog(VM.StarMainPage, resultCube, resultSelectedDim, false, starSubsetElements, null,true, editMode, VM.SelectedStarSubset);
                await dialog.Initialization;

                DialogResult r = await VM.DialogService.ShowDialogWithResultAsync(dialog, "", primaryButtonText, secondaryButtonText, 900, 905);
                if (dialog.DialogResult == MessageBoxResult.OK || r == DialogResult.Yes)
                {
                    if (await dialog.IsDataOk())
                    {
                        if (editMode)
                        {
                            // The dimension does not change on this path, so DimId is left as it
                            // is and only elements and captions are replaced in the extension, the
                            // stored subset and the list item.
                            VM.SelectedStarSubset.Caption  = $"Dimension: {dimOfSelectedSubset.Caption} - {dialog.SelectedSubsetElements.Count} Subsetelemente";
                            VM.SelectedStarSubset.SubsetElements = dialog.SelectedSubsetElements;
                            var curSubset = VM.StarMainPage.StarPresentationPagePrintDefinitions[VM.SelectedSerialPrintDefinitionIndex].PrintDefs[VM.SelectedPageOfCurrentDefinitionIndex].Subsets[VM.SelectedStarSubsetIndex];
                            if (curSubset != null)
                            {
                                curSubset.SubsetElements = dialog.SelectedSubsetElements;
                                curSubset.Caption = $"Dimension: {dimOfSelectedSubset.Caption} - {curSubset.SubsetElements.Count} Subsetelemente";
                            }
                            var curstarsubset = VM.StarSubsets[VM.SelectedStarSubsetIndex];
                            if (curstarsubset != null)
                            {
                                curstarsubset.SubsetElements = dialog.SelectedSubsetElements;
                                curstarsubset.Caption = $"Dimension: {dimOfSelectedSubset.Caption} - {curstarsubset.SubsetElements.Count} Subsetelemente";
                            }

                            VM.Dirty = true;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Appends the accepted selection as a new subset to both the view model's list and the
        /// current page of the selected definition, creating that page's subset collection if
        /// needed, then marks the view model dirty.
        /// </summary>
        private void _AddNewSubset(DimSelectDialogView dimSelectDialog, SubsetOneDimDialog dialog)
        {
            // A temporary dimension used only for its caption in the subset text; it is not stored
            // anywhere.
            StarDim dim = new StarDim();
            dim.Elements = new List<StarElement>();
            dim.Caption = dimSelectDialog.SelectedItem.Caption;
            dim.DimId = dimSelectDialog.SelectedDim.DimId;
            // The index is the list count before the add. With 2 subsets, the new one gets the
            // SubsetID "Subset 2 " followed by a GUID, and the GUID keeps IDs distinct when two
            // subsets get the same index.
            var myIndex = VM.StarSubsets.Count;
            string subsetCaption = string.Format("Subset {0}", myIndex);

            var newSubset = new StarSubset()
            {
                Caption = subsetCaption,
                SubsetElements = dialog.SelectedSubsetElements != null ? dialog.SelectedSubsetElements : new List<StarSubsetElement>(),
                DimId = dimSelectDialog.SelectedDim.DimId,
                SubsetID = $"Subset {myIndex} " + Guid.NewGuid(),
            };
            // The provisional "Subset n" caption is replaced by the dimension-and-count form. A
            // null selection from the dialog became an empty list above, giving for example
            // "Dimension: Region - 0 Subsetelemente".
            newSubset.Caption = $"Dimension: {dim.Caption} - {newSubset.SubsetElements.Count} Subsetelemente";
            VM.StarSubsets.Add(new StarSubsetExtension(newSubset, newSubset.Caption));
            // A page whose Subsets is null gets an empty collection before the add.
            if(VM.SelectedSerialPrintDefinition.PrintDefs[VM.SelectedPageOfCurrentDefinitionIndex].Subsets == null)
            {
                VM.SelectedSerialPrintDefinition.PrintDefs[VM.SelectedPageOfCurrentDefinitionIndex].Subsets = new StarSubsets();
            };

            VM.SelectedSerialPrintDefinition.PrintDefs[VM.SelectedPageOfCurrentDefinitionIndex].Subsets.Add(newSubset);
            VM.Dirty = true;
        }

        /// <summary>
        /// Returns the constant "0" whatever the state.
        /// </summary>
        private string GetSubsetLevel()
        {
            return "0";
        }

        private async void ListboxSubsetList_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
