/*
 * Lets a user build a list of star attributes by picking rows from an element tree
 * (CtlAttributeTree) and appending them to a designer grid (CtlAttributeDesigner). The designer's
 * current list is read back through GetAttributes. Init must run before adding rows: it loads the
 * tree, hands the helper and starting attributes to the designer, and listens for the designer's
 * delete-enabled signal so this control's own delete button mirrors it. The optional _isCol flag
 * only changes the title text and its tooltip. Dispose passes disposal on to both child controls.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Controls.ElementTree;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers.Extensions;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using Unity;
using LogManager = PrinoVia.Helpers.Logger;

namespace GalmeVo.WPF.CommonControls.Controls.Subset;

public partial class AttributeControl : IDisposable
{
    #region PrivateProperties

    /// <summary>
    /// The container is read from a static holder on every access, so it must be set before the
    /// dispatcher helper is first needed.
    /// </summary>
    private IUnityContainer _container => CommonControlsStaticInstances.Container;
    private IDispatcherHelper _dispatcher;
    /// <summary>
    /// Resolves the dispatcher helper on first use and keeps it in _dispatcher, so later calls skip
    /// the container.
    /// </summary>
    private IDispatcherHelper _DispatcherHelper => _dispatcher ??= _container.Resolve<IDispatcherHelper>();
    /// <summary>
    /// Picks the title wording: null gives the localized "Attributes", true prefixes "Column" and
    /// false prefixes "Row".
    /// </summary>
    private bool? _isCol;

    #endregion

    #region Infrastructure

    public AttributeControl()
    {
        InitializeComponent();
        // _isCol is still null here, so the title starts as the plain "Attributes"; Init sets the
        // flag and runs Localize and SetToolTips again.
        Localize();
        SetToolTips();
    }

    private IStarHelper rtStarHelper;
    #endregion

    /// <summary>
    /// Before Init the designer's backing collection has not been created, so enumerating it
    /// throws; the exception is logged and null is returned, and callers must handle null.
    /// </summary>
    public StarAttributes GetAttributes()
    {
        try
        {
            return CtlAttributeDesigner.ResolvedStarAttributes;
        }
        catch (Exception e)
        {
            LogManager.Log(e);

            return null;
        }
    }

    public async Task Init(IStarHelper pmStarHelper, StarAttributes pmAttributes,bool? isCol=null)
    {
        // Stored first so that the Localize and SetToolTips calls at the end of this method use
        // the chosen title.
        _isCol = isCol;
        try
        {
            rtStarHelper = pmStarHelper;
            // The tree load is awaited before the designer is initialised. If any step throws, the
            // exception is logged and the rest is skipped, so the add button is only enabled after
            // every earlier step succeeds.
            await CtlAttributeTree.InitAttributes(rtStarHelper, EStarCubeType.Attributes);
            CtlAttributeDesigner.Init(rtStarHelper, pmAttributes);
            CtlAttributeDesigner.ButtonDeleteEnabledChanged += CtlAttributeDesigner_ButtonDeleteEnabledChanged;
            AddStarElementBtn.IsEnabled = true;
            Localize();
            SetToolTips();
        }
        catch (Exception e)
        {
            LogManager.Log(e);
        }
    }

    public void Localize()
    {
        _DispatcherHelper.Run(() =>
            {
                ViewNodeTextBlock.Text = ResourceExtensions.GetLocalized("ViewNode");
                    
                if (_isCol.HasValue)
                {
                    if(_isCol.Value)
                        TitleTextBlock.Text = ResourceExtensions.GetLocalized("Column") + " " +
                                              ResourceExtensions.GetLocalized("Attributes");
                    else
                        TitleTextBlock.Text = ResourceExtensions.GetLocalized("Row") + " " +
                                              ResourceExtensions.GetLocalized("Attributes");
                }
                else
                {
                    TitleTextBlock.Text = ResourceExtensions.GetLocalized("Attributes");
                }
            }
        );
    }

    public void SetToolTips()
    {
        _DispatcherHelper.Run(() =>
            {
                try
                {
                    ToolTipService.SetToolTip(ViewNodeTextBlock, ResourceExtensions.GetLocalized("ViewNode"));
                    ToolTipService.SetToolTip(AddStarElementBtn,
                        ResourceExtensions.GetLocalized("AddViewNodeToAttribute"));
                    ToolTipService.SetToolTip(DeleteStarElementBtn,
                        ResourceExtensions.GetLocalized("RemoveSelectedEntryFromAttribute"));

                    if (_isCol.HasValue)
                    {
                        if(_isCol.Value)
                            ToolTipService.SetToolTip(TitleTextBlock, ResourceExtensions.GetLocalized("Column") + " "+
                                                                      ResourceExtensions.GetLocalized("Attributes"));
                        else
                            ToolTipService.SetToolTip(TitleTextBlock, ResourceExtensions.GetLocalized("Row") + " " +
                                                                               ResourceExtensions.GetLocalized("Attributes"));
                    }
                    else
                            ToolTipService.SetToolTip(TitleTextBlock, ResourceExtensions.GetLocalized("Attributes"));
                }
                catch (Exception e)
                {
                    LogManager.Log(e);
                }
            }
        );
    }

    /// <summary>
    /// Each selected row is appended under the ID of its root row. The designer's Append ignores
    /// elements below level 2 or without a dimension, so selected top-level rows add nothing; the
    /// selection is then cleared.
    /// </summary>
    private void AddStarElementBtnClick(object sender, RoutedEventArgs e)
    {
        foreach (ElementTreeGridRow rowInfo in CtlAttributeTree.TreeGrid.SelectedItems)
        {
            var cubeId = GetCubeIdFromRow(rowInfo);
            CtlAttributeDesigner.Append(cubeId, rowInfo.StarElement);
        }

        CtlAttributeTree.ClearSelection();
    }

    private void CtlAttributeDesigner_ButtonDeleteEnabledChanged(object sender, bool e)
    {
        DeleteStarElementBtn.IsEnabled = e;
    }


    /// <summary>
    /// Applies the same filter as the designer's Append (level above 1 and a dimension set), so
    /// only a row that will really be added clears the tree selection.
    /// </summary>
    private void CtlAttributeTree_OnOnSelectedElementRowDoubleClicked(object sender,
        SelectedElementTreeRowDoubleClickedEventArgs e)

    {
        try
        {
            if (e is { SelectedElement: not null })
            {
                if (e.SelectedElement is ElementTreeGridRow row && row.StarElement.Lvl > 1
                                                                && row.StarElement.Dim != null)
                {
                    var cubeId = GetCubeIdFromRow(row);
                    CtlAttributeDesigner.Append(cubeId, row.StarElement);
                    CtlAttributeTree.ClearSelection();
                }
            }
        }
        catch (Exception ex)
        {
            LogManager.Log(ex);
        }
    }

    private void DeleteStarElementBtnClick(object sender, RoutedEventArgs e)
    {
        CtlAttributeDesigner?.DeleteSelectedRow();
    }

    /// <summary>
    /// Walks up the Parent chain and returns the ID of the topmost row. For example, row C under B
    /// under root A yields A.ID. If an exception occurs, it is logged and an empty string is
    /// returned as the cube id.
    /// </summary>
    private string GetCubeIdFromRow(ElementTreeGridRow pmRowInfo)
    {
        try
        {
            if (pmRowInfo.Parent == null)
                return pmRowInfo.ID;
            else
                return GetCubeIdFromRow(pmRowInfo.Parent);
        }
        catch (Exception e)
        {
            LogManager.Log(e);

            return "";
        }
    }
    #region Dispose
    private bool rtDisposed;
    private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

    // Public implementation of Dispose pattern callable by consumers.
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The rtDisposed flag turns repeat calls into no-ops; the child controls are only disposed
    /// when called with pmDisposing true.
    /// </summary>
    private void Dispose(bool pmDisposing)
    {
        if (rtDisposed) return;

        if (pmDisposing)
        {
            // Free any other disposable objects here.
            rtHandle.Dispose();
            CtlAttributeTree?.Dispose();
            CtlAttributeDesigner?.Dispose();
        }

        rtDisposed = true;
    }
    #endregion Dispose
}
