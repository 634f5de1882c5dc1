/*
 * Checks DimSelectDialogViewModel's marker widths and selection. A DimSelectEntry built with true
 * has ModifiedWidth 20 and one built with false has 0. It keeps the dim's DimId instance.
 * SelectItem finds the entry for a given StarDim. The view model's own ModifiedWidth goes from 0
 * to 20 once MarkSlicerDimIds holds a dim id.
 */
using System.Collections.Generic;
using CalvoVia.MetaInfos;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using Xunit;

namespace Program.Tests.GalmeVoWPFCommonControls
{
    public class DimSelectDialogViewModelTests
    {
        [Fact]
        public void DimSelectionMarksModifiedDimsAndSelectsTheGivenDim()
        {
            var region = new StarDim { Caption = "Region", DimId = new DimId { MasterId = "1" } };
            var time = new StarDim { Caption = "Time", DimId = new DimId { MasterId = "2" } };
            var viewModel = new DimSelectDialogViewModel();
            viewModel.DimensionsCollection.Add(new DimSelectEntry(region, false));
            viewModel.DimensionsCollection.Add(new DimSelectEntry(time, true));

            Assert.Equal(0, viewModel.DimensionsCollection[0].ModifiedWidth);
            Assert.Equal(20, viewModel.DimensionsCollection[1].ModifiedWidth);
            Assert.Same(time.DimId, viewModel.DimensionsCollection[1].DimId);

            // SelectItem takes the StarDim itself, and SelectedItem then holds the entry whose Dim
            // is that same instance.
            viewModel.SelectItem(time);
            Assert.Same(time, viewModel.SelectedItem.Dim);

            // The slicer marker column is shown only while some slicer dim is marked.
            Assert.Equal(0, viewModel.ModifiedWidth);
            viewModel.MarkSlicerDimIds = new List<DimId> { region.DimId };
            Assert.Equal(20, viewModel.ModifiedWidth);
        }
    }
}
