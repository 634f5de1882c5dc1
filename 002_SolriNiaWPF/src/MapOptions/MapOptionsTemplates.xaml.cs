/*
 * Settings page for choosing a map template. It holds its own cloned map definition and hands that
 * definition, the star helper and the tree navigator to the template options control, which fills
 * its options asynchronously in Init. The write-only setters must be assigned before Init.
 * UpdateData asks the control for its options, copies the control's map definition back and passes
 * the result to the callback. Dispose releases the handle and the options control once.
 */
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Controls;
using BelveRio.CommonControls;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.Controls.Map;
using CalvoVia.Themes;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace SolriNia.WPF.MapOptions;

public partial class MapOptionsTemplates : IDisposable, ISettingsView<PresMapDef>, IInitializableSettingsView
{
	private PresMapDef rtMapDef;
	private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);


    private CalvoVia.AllPower.AllPowerResult rtAllPowerResult;
	private MapOptionsControlTreeNavigator   rtTreeNavigatorParent;
	private IStarHelper   rtStarHelper;
    
    public static string DefaultThemeId;
	private bool rtDisposed;

	public PresMapDef MapDef
	{
		get => rtMapDef;
		// Each assigned value is cloned, so the stored definition is never the caller's or the
		// control's instance. SetData therefore clones twice.
		set => rtMapDef = ProtobufHelper.Clone(value);
	} // MapDef

	public CalvoVia.AllPower.AllPowerResult AllPowerResult
	{
		set => rtAllPowerResult = value;
	} // AllPowerResult

    public MapOptionsControlTreeNavigator TreeNavigatorParent
    {
        set => rtTreeNavigatorParent = value;
    } // TreeNavigatorParent

    public IStarHelper StarHelper
    {
        set => rtStarHelper = value;
    } // StarHelper

    public MapOptionsTemplates()
	{
		InitializeComponent();
		Localize();
	} // MapOptionsTemplates
	
	public void Localize()
	{
		try
		{
			CtlOptionsControlTemplate.RbSelectedTemplate.Content = "ApplyMapTemplate".GetLocalized();
		}
		catch (Exception ex)
		{
			Logger.Log(ex);
		}
	} // Localize

    /// <summary>
    /// The getter returns the stored instance, so the control edits the page's own definition. Init
    /// is async void, so callers cannot await the option filling.
    /// </summary>
    public async void Init()
    {
        CtlOptionsControlTemplate.MapDef = this.MapDef;
        CtlOptionsControlTemplate.StarHelper = rtStarHelper;
        CtlOptionsControlTemplate.TreeNavigatorMapParent = rtTreeNavigatorParent;
        await CtlOptionsControlTemplate.FillOptions(ELanravanThemeItemType.MapTemplate);
    } // Init

    void ISettingsView<PresMapDef>.SetData(PresMapDef data)
	{
		MapDef = ProtobufHelper.Clone(data);
	} // SetData

    void ISettingsView<PresMapDef>.UpdateData(Action<PresMapDef> afterUpdateAction)
	{
		UpdateMapDef();

		afterUpdateAction?.Invoke(this.MapDef);
	} // UpdateData

    public void UpdateDataTileControl()
	{
	} // UpdateDataTileControl

    private void UpdateMapDef()
	{
		// GetOptions must run first so the control's MapDef reflects the current UI before it is
		// copied back.
		CtlOptionsControlTemplate.GetOptions(true);
		MapDef = CtlOptionsControlTemplate.MapDef;
	} // UpdateMapDef

    public bool CheckUpdateData()
    {
        return true;
    } // CheckUpdateData

    #region IDisposable
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    } // Dispose

    private void Dispose(bool pmDisposing)
    {
        // A second Dispose call returns here without disposing anything again.
        if (rtDisposed)
        {
            return;
        }

        if (pmDisposing)
        {
            rtHandle.Dispose();
            CtlOptionsControlTemplate?.Dispose();
        }

        rtDisposed = true;
    } // Dispose
    #endregion
} // Class MapOptionsTemplates end
