/*
 * Backs a designer that shows one group per slicer element, each holding an
 * ExtensionPanelViewModel initialized with that element and the incoming extension list. Init
 * stores the slicers, extension list, panel type, parent control and element tree, then builds the
 * groups. GetData asks every panel to commit its state and gathers their current extensions into a
 * new list, which GetExtensions returns. ReinitializePanel and UpdatePanel refresh the panels
 * whose AAGuid matches the given content, passing them the stored element tree.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Helpers;
using BelveRio.Infrastructure;
using BelveRio.MVVM;
using VelnoNia;
using VelnoNia.Helpers;
using CalvoVia.MetaInfos;
using Unity;

namespace GalmeVo.WPF.CommonControls.Controls.ExtensionsDesigner
{
    public class ExtensionsDesignerViewModel : ViewModelBase
    {
        private readonly IDispatcherHelper _dispatcher;
        private StarDim _dim;

        private StarSubsetElementExtensions _listOfExtensions;
        /// <summary>
        /// Group list bound to the view; each group's Content is an ExtensionPanelViewModel.
        /// </summary>
        private ObservableCollection<GroupItemViewModel> _extensionPanel = new ObservableCollection<GroupItemViewModel>();
        private ESubsetPanelType _panelType;
        private StarElement[] _slicers;
        private ExtensionsDesignerControlNew _parent;
        private Controls.ElementTree.ElementTreeControl _elementTree;

        public ExtensionsDesignerViewModel()
        {
            _dispatcher = CommonControlsStaticInstances.Container.Resolve<IDispatcherHelper>();
        }

        public ObservableCollection<GroupItemViewModel> ExtensionPanel
        {
            get => _extensionPanel;
            set => Set(ref _extensionPanel, value);
        }

        /// <summary>
        /// Replaces _listOfExtensions with a fresh list tagged with the current culture and with
        /// whether the panel type is Comparison; panels without an extension add nothing. Returns
        /// true once any panel is found, even if no panel contributed an extension.
        /// </summary>
        public bool GetData()
        {
            var getDataOk = false;
            _listOfExtensions = new StarSubsetElementExtensions
            {
                ExtensionCulture = CultureInfo.CurrentCulture,
                Comparison = _panelType == ESubsetPanelType.Comparison
            };

            _dispatcher.Run(() =>
            {
                foreach (var item in ExtensionPanel)
                {
                    if (item.Content is ExtensionPanelViewModel)
                    {
                        var panel = item.Content as ExtensionPanelViewModel;
                        panel?.GetData();
                        getDataOk = true;
                        if (panel?.AktStarSubsetElementExtension != null)
                        {
                            _listOfExtensions.Add(panel.AktStarSubsetElementExtension);
                        }
                    }
                }
            });
            return getDataOk;
        }

        /// <summary>
        /// Before GetData runs, this is the list handed to Init; afterwards it is the list GetData
        /// assembled.
        /// </summary>
        public StarSubsetElementExtensions GetExtensions()
        {
            return _listOfExtensions;
        }

        public void Init(StarElement[] slicersIn, StarSubsetElementExtensions listOfExtensionsIn,
            ESubsetPanelType panelTypeIn, ExtensionsDesignerControlNew parentIn, Controls.ElementTree.ElementTreeControl elementTreeIn)
        {
            _slicers = slicersIn;
            _listOfExtensions = listOfExtensionsIn;

            _parent = parentIn;
            _elementTree = elementTreeIn;

            _panelType = panelTypeIn;

            FillDialogData();
        }

        /// <summary>
        /// Refills every panel whose AAGuid equals the id of the given content, using the element
        /// tree stored by Init.
        /// </summary>
        public void ReinitializePanel(object selectedContent)
        {
            var aaGuid = (selectedContent as ExtensionPanelViewModel)?.AAGuid;

            _dispatcher.Run(() =>
            {
                foreach (var groupCont in ExtensionPanel)
                {
                    if (groupCont.Content is ExtensionPanelViewModel extItem &&
                        extItem.AAGuid.Equals(aaGuid))
                        extItem?.FillData(_elementTree);
                }
            });
        }

        public Controls.ElementTree.ElementTreeControl FindElementTree(ExtensionPanelViewModel extensionPanelViewModelIn)
        {
            if (_parent != null)
            {
                var theTargetPanelGuid = extensionPanelViewModelIn?.AAGuid;

                _dispatcher.Run(() =>
                {
                });
            }

            return null;
        }

        /// <summary>
        /// Same lookup as ReinitializePanel, but calls UpdateData instead of FillData.
        /// </summary>
        public void UpdatePanel(object selectedContent)
        {
            var aaGuid = (selectedContent as ExtensionPanelViewModel)?.AAGuid;

            _dispatcher.Run(() =>
            {
                foreach (var groupCont in ExtensionPanel)
                {
                    if (groupCont.Content is ExtensionPanelViewModel extItem &&
                        extItem.AAGuid.Equals(aaGuid))
                        extItem.UpdateData(_elementTree);
                }
            });
        }

        /// <summary>
        /// Builds one group per slicer in array order; a slicer without a dimension still gets a
        /// panel, with its header left unset. Nothing is added when _slicers is null, and existing
        /// groups are not cleared first.
        /// </summary>
        private void FillDialogData()
        {
            _dispatcher.Run(() =>
            {
                if (_slicers != null)
                {
                    foreach (var theStarElement in _slicers)
                    {
                        var groupItem = new GroupItemViewModel();
                        var extensionPanel = new ExtensionPanelViewModel();

                        if (theStarElement?.Dim != null)
                        {
                            groupItem.Header = theStarElement.Dim.Caption;
                        }

                        extensionPanel.Init(theStarElement, _listOfExtensions);

                        groupItem.Content = extensionPanel;
                        ExtensionPanel.Add(groupItem);
                    }
                }
            });
        }
    }
}
