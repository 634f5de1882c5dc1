/*
 * Hosts the table-template options panel by driving the embedded CtlOptionsControlTemplate.
 * SetData stores a clone of the table definition, and Init passes it to the child along with the
 * star helper and tree navigator, then fills the options. UpdateData writes the edited definition
 * back out. The two setters and SetData must run before Init, because Init copies only the fields
 * already set.
 */
using GalmeVo.WPF.Localization;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using PrinoVia.Helpers;
using CalvoVia.Controls.Table;
using CalvoVia.Themes;
using VelnoNia;
using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;

namespace SolriNia.WPF.TableOptions;
/// <summary>
/// Interaction logic for TableOptionsTemplates.xaml
/// </summary>
public partial class TableOptionsTemplates : UserControl, ISettingsView<PresTableDef>, IInitializableSettingsView
{
    #region Fields

    /// <summary>
    /// Handle created over IntPtr.Zero; it is only released in Dispose.
    /// </summary>
    readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

    private IStarHelper rtStarHelper;
    private PresTableDef rtTableDef;
    private bool rtDisposed;
    private TableOptionsControlTreeNavigator rtTreeNavigatorParent;

    #endregion

    #region Constructors

    public TableOptionsTemplates()
    {
        this.InitializeComponent();
        // Runs after InitializeComponent because it sets text on controls inside
        // CtlOptionsControlTemplate, which exist only once the XAML is loaded.
        this.Localize();
    }

    #endregion

    #region Properties

    public IStarHelper StarHelper { set => rtStarHelper = value; }

    public TableOptionsControlTreeNavigator TreeNavigatorParent { set => rtTreeNavigatorParent = value; }

    #endregion

    #region ISettingsView

    public void UpdateData(Action<PresTableDef> afterUpdateAction)
    {
        // pmSaveToDef true makes the child write its UI state into its definition before
        // rtTableDef takes it, so the callback sees the edits.
        this.UpdateOptions(pmSaveToDef: true);

        if (afterUpdateAction != null)
            afterUpdateAction(rtTableDef);
    }

    public void UpdateDataTileControl() { }

    public void SetData(PresTableDef data) => rtTableDef = ProtobufHelper.Clone(data);

    #endregion

    #region Public Methods

    public void UpdateOptions(bool pmSaveToDef = true)
    {
        CtlOptionsControlTemplate.GetOptions(pmSaveToDef);
        rtTableDef = CtlOptionsControlTemplate.TableDef;
    }

    #endregion

    #region Private Methdos

    public async void Init()
    {
        CtlOptionsControlTemplate.TableDef = rtTableDef;
        CtlOptionsControlTemplate.StarHelper = rtStarHelper;
        CtlOptionsControlTemplate.TreeNavigatorTableParent = rtTreeNavigatorParent;
        // Because Init is async void, callers regain control at this await, before FillOptions
        // finishes, and cannot await it.
        await CtlOptionsControlTemplate.FillOptions(ELanravanThemeItemType.Xl_TableMain1);
    }

    public void Localize()
    {
        try
        {
            CtlOptionsControlTemplate.RbSelectedTemplate.Content = "ApplyTableTemplate".GetLocalized();
            CtlOptionsControlTemplate.CbNoRowFormatsOnTemplates.Content = "NoRowFormatsOnTemplates".GetLocalized();
        }
        catch (Exception ex)
        {
            // Localization failures are logged and swallowed, so construction still completes.
            Logger.Log(ex);
        }
    }

    public bool CheckUpdateData()
    {
        return true;
    }

    /// <summary>
    /// Disposes TableOptionsTemplates.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(pmDisposing: true);
        GC.SuppressFinalize(obj: this);
    }

    /// <summary>
    /// Disposes TableOptionsTemplates
    /// </summary>
    /// <param name="pmDisposing"></param>
    private void Dispose(bool pmDisposing)
    {
        // The flag makes repeated Dispose calls do nothing.
        if (rtDisposed)
        {
            return;
        }

        if (pmDisposing)
        {
            rtHandle.Dispose();
            CtlOptionsControlTemplate.Dispose();
        }

        rtDisposed = true;
    }

    #endregion
}
