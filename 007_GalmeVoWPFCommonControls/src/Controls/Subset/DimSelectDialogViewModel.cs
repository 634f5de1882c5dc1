/*
 * Defines the grid row type and the view model behind the dimension selection dialog. Each
 * DimSelectEntry copies a dim's id and caption and carries a marked flag, and its marker column
 * width follows that flag. The dialog view model holds the entries, the selected entry, the
 * element count text and the slicer ids that decide which rows are marked. Every property raises
 * change notification through ViewModelBase.Set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BelveRio.MVVM;
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.CommonControls.Controls.Subset
{
    public class DimSelectEntry : ViewModelBase
    {
        private string caption;
        private CalvoVia.MetaInfos.DimId dimId;
        private bool modified;
        private int modifiedWidth;

        public StarDim Dim { get; set; }

        public string Caption
        {
            get
            {
                return caption;
            }
            set
            {
                Set(ref caption, value, nameof(Caption));
            }
        }

        public DimId DimId
        {
            get
            {
                return dimId;
            }
            set
            {
                Set(ref dimId, value);
            }
        }

        public bool Modified
        {
            get
            {
                return modified;
            }
            set
            {
                Set(ref modified, value);
            }
        }
        public int ModifiedWidth
        {
            get
            {
                return modifiedWidth;
            }
            set
            {
                Set(ref modifiedWidth, value);
            }
        }

        /// <summary>
        /// Caption and DimId are copied once from the dim, so later changes to the dim do not reach
        /// them. A marked row gets width 20 for the marker column and an unmarked one gets 0.
        /// </summary>
        public DimSelectEntry(StarDim dimIn, bool modifiedIn)
        {
            Dim = dimIn;
            DimId = dimIn.DimId;
            Modified = modifiedIn;
            Caption = dimIn.Caption;
            this.ModifiedWidth = this.Modified ? 20 : 0;
        }

    }

    public class DimSelectDialogViewModel : ViewModelBase
    {
        ObservableCollection<DimSelectEntry> _dimensionsCollection = new ObservableCollection<DimSelectEntry>();
        private string _elementItemsCount;
        private DimSelectEntry _selectedItem;
        private IEnumerable<DimId> _markSlicerDimIds;
        private int _modifiedWidth;
        private int _captionWidth;

        /// <summary>
        /// Setting the ids also sets ModifiedWidth: 20 when there is at least one id, and 0 when
        /// the ids are null or empty.
        /// </summary>
        public IEnumerable<DimId> MarkSlicerDimIds
        {
            get { return _markSlicerDimIds; }
            set
            {
                Set(ref _markSlicerDimIds, value);
                ModifiedWidth = (_markSlicerDimIds != null && _markSlicerDimIds.Any()) ? 20 : 0;
            }
        }

        public ObservableCollection<DimSelectEntry> DimensionsCollection
        {
            get { return _dimensionsCollection; }
            set { Set(ref _dimensionsCollection, value); }
        }

        public string ElementItemsCount
        {
            get { return _elementItemsCount; }
            set { Set(ref _elementItemsCount, value); }
        }

        public DimSelectEntry SelectedItem
        {
            get { return _selectedItem; }
            set { Set(ref _selectedItem, value); }
        }

        public int ModifiedWidth {
            get { return _modifiedWidth; }
            set { Set(ref _modifiedWidth, value); }
        }
        public int CaptionWidth {
            get { return _captionWidth; }
            set { Set(ref _captionWidth, value); }
        }


        /// <summary>
        /// Starts with an empty list, so ModifiedWidth is 0 until ids are given.
        /// </summary>
        public DimSelectDialogViewModel()
        {
            MarkSlicerDimIds = new List<DimId>();
        }

        /// <summary>
        /// Selects the first entry whose dim equals the given one and stops there. With no match,
        /// or with a null dim, SelectedItem keeps its previous value.
        /// </summary>
        public void SelectItem(StarDim dimIn)
        {
            foreach (var item in _dimensionsCollection)
            {
                if (item.Dim.Equals(dimIn))
                {
                    SelectedItem = item;
                    break;
                }
            }
        }

    }

}
