/*
 * Wraps a child combos options control as a table settings view. Init hands the child the star
 * helper, the power result and the table's block element settings, then fills it. UpdateData reads
 * the settings back into the table definition and passes that definition to the caller's callback.
 * AllPowerResult and StarHelper must be set before Init, and AllPowerResult before SetData,
 * because both dereference it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Controls;
using SolriNia.WPF.Helpers;
using BelveRio.CommonControls;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;

namespace SolriNia.WPF.TableOptions;

public partial class TableOptionsCombos : ISettingsView<PresTableDef>, IDisposable, IInitializableSettingsView
{
    #region Variables

    private IStarHelper rtStarHelper;
    private AllPowerResult rtAllPowerResult;

    #endregion

    #region Constructor, Destructor

    public TableOptionsCombos()
    {
        InitializeComponent();
        Localize();
    }

    #endregion

    #region Properties

    /// <summary>
    /// After UpdateData this may hold the result object the child control returned, not the one
    /// assigned here.
    /// </summary>
    public AllPowerResult AllPowerResult
    {
        get => rtAllPowerResult;
        set => rtAllPowerResult = value;
    }

    public IStarHelper StarHelper
    {
        set => rtStarHelper = value;
    }

    #endregion

    #region Interface methods

    /// <summary>
    /// A null callback is skipped. The callback gets the definition inside the current power
    /// result, after UpdateOptions has copied the child's settings back.
    /// </summary>
    void ISettingsView<PresTableDef>.UpdateData(Action<PresTableDef> afterUpdateAction)
    {
        UpdateOptions();

        afterUpdateAction?.Invoke(rtAllPowerResult.TableDef);
    }

    public void UpdateDataTileControl()
    {
    }

    void ISettingsView<PresTableDef>.SetData(PresTableDef data)
    {
        // Stores the output of ProtobufHelper.Clone in the power result's table definition. This
        // throws if AllPowerResult has not been set yet.
        rtAllPowerResult.TableDef = ProtobufHelper.Clone(data);
    }

    public void Init()
    {
        CtlOptionsControlCombos.StarHelper = rtStarHelper;
        CtlOptionsControlCombos.AllPowerResult = rtAllPowerResult;
        CtlOptionsControlCombos.BlockElementPresettings = rtAllPowerResult.TableDef.BlockElementSettings;

        // Runs last so the child fills its controls from the values assigned just above.
        CtlOptionsControlCombos.FillOptions();
    }

    public void Localize()
    {
    }

    #endregion




    #region Methods

    public void UpdateOptions()
    {
        CtlOptionsControlCombos.GetOptions();

        // Adopts the child's result object, so later reads of AllPowerResult and the callback in
        // UpdateData see what GetOptions produced.
        rtAllPowerResult = CtlOptionsControlCombos.AllPowerResult;
        rtAllPowerResult.TableDef.BlockElementSettings = CtlOptionsControlCombos.BlockElementPresettings;
    }

    public bool CheckUpdateData()
    {
        return true;
    }

    #endregion

    #region IDisposable
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private readonly System.Runtime.InteropServices.SafeHandle rtHandle =
        new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

    private bool rtDisposed;

    /// <summary>
    /// rtDisposed makes repeated calls do nothing. The handle and the child control are released
    /// only when pmDisposing is true.
    /// </summary>
    private void Dispose(bool pmDisposing)
    {
        if (rtDisposed)
        {
            return;
        }
        if (pmDisposing)
        {
            // Free the managed resources.
            rtHandle.Dispose();
            CtlOptionsControlCombos.Dispose();
        }
        rtDisposed = true;
    }
    #endregion IDisposable
}
