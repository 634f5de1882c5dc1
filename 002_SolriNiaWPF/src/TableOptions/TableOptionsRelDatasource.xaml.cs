/*
 * Shows a settings page that hands its table definition to an embedded options control and reads
 * it back. The StarHelper setter and SetData must be called before Init, because Init passes both
 * to CtlOptionsControlRelDatasource and then fills the options. UpdateData asks that control for
 * its options, keeps the TableDef it returns and gives it to the callback.
 */
using BelveRio.CommonControls;
using VelnoNia;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using CommonControls = GalmeVo.WPF.CommonControls;
using System.Threading.Tasks;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.InteropServices;

namespace SolriNia.WPF.TableOptions;

/// <summary>
/// Interaction logic for TableOptionsRelDatasource.xaml
/// </summary>
public partial class TableOptionsRelDatasource : UserControl, ISettingsView<PresTableDef>, IDisposable, IInitializableSettingsView
{
    #region public properties

    /// <summary>
    /// This is a write-only property whose value is used only when Init hands it to the embedded
    /// control.
    /// </summary>
    public IStarHelper StarHelper
    {
        set => rtStarHelper = value;
    }
    #endregion
    #region private variables

    private IStarHelper rtStarHelper;
    public AllPowerResult rtAllPowerResult = null;
    public PresTableDef rtTableDef = null;

    #endregion

    #region public methods

    public TableOptionsRelDatasource()
    {
        InitializeComponent();
        Localize();
    }

    /// <summary>
    /// Because this method is async void, it returns to the caller at the first await. The callback
    /// runs only after the options have been read back, and it receives the refreshed rtTableDef.
    /// </summary>
    public async void UpdateData(Action<PresTableDef> afterUpdateAction)
    {
        await UpdateOptionsAsync();
        afterUpdateAction?.Invoke(rtTableDef);
    }

    public void UpdateDataTileControl()
    {
        // noting to do
    }

    /// <summary>
    /// Stores the reference exactly as given. It reaches the embedded control only when Init runs.
    /// </summary>
    public void SetData(PresTableDef data)
    {
        rtTableDef = data;
    }

    public void Init()
    {
        CtlOptionsControlRelDatasource.StarHelper = rtStarHelper;
        CtlOptionsControlRelDatasource.TableDef = rtTableDef;
        CtlOptionsControlRelDatasource.FillOptions(true);
    }

    public void Localize()
    {
    }

    /// <summary>
    /// The table definition is read back from the control after GetOptionsAsync completes, so
    /// rtTableDef holds whatever the control produced.
    /// </summary>
    public async Task UpdateOptionsAsync()
    {
        await CtlOptionsControlRelDatasource.GetOptionsAsync();
        rtTableDef = CtlOptionsControlRelDatasource.TableDef;
    }

    #endregion

    #region bool CheckUpdateData()
    public bool CheckUpdateData()
    {
        return true;
    }

    #endregion
    #region public void Dispose()

    #region fields

    private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
    private bool rtDisposed = false;

    #endregion fields

    /// <summary>
    /// Disposes the class.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Repeated calls do nothing once rtDisposed is set. When pmDisposing is true, the handle and
    /// the embedded options control are disposed.
    /// </summary>
    private void Dispose(bool pmDisposing)
    {
        if (rtDisposed) return;

        if (pmDisposing)
        {
            rtHandle.Dispose();

            CtlOptionsControlRelDatasource.Dispose();
        }

        rtDisposed = true;
    }

    #endregion public void Dispose()
}
