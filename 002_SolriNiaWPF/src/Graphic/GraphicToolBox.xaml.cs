/*
 * Hosts a query toolbar and a graphic sidebar accordion. The full constructor chains down to the
 * default constructor and then sets visibility. It then sets up the toolbar with a cube name,
 * resolves the connector from the container, initialises the accordion, and applies designer
 * permission and app styling. The open accordion section is remembered in a static index shared by
 * every instance. That index is updated on selection changes and handed to the accordion on each
 * init, so a new or rebuilt toolbox reopens the same section.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Query;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.GraphicSidebar;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Result;
using VelnoNia;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using Unity;

namespace SolriNia.WPF.Graphic;

/// <summary>
/// Interaktionslogik für GraphicToolBox.xaml
/// </summary>
public sealed partial class GraphicToolBox : IDisposable
{
	private readonly IWcfConnector? _wcfConnector;

	private bool rtDisposed;

	private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

	/// <summary>
	/// Shared across all instances; -1 means no section is open.
	/// </summary>
	private static int openAccordionIndex = -1;

	public QueryToolBar QueryToolBar => CtlQueryToolBar;

	public GraphicSidebarAccordionControl GraphicAccordionControl => CtlGraphicAccordion;

	public GraphicToolBox()
	{
		InitializeComponent();
	}

	/// <summary>
	/// The chain runs through the bool constructor to InitializeComponent, so the named controls
	/// exist before this body uses them.
	/// </summary>
	public GraphicToolBox(IDocumentViewControl pmDocumentViewControl, ResultViewControl pmResultViewControl, AllPowerResult pmAllPowerResult, GraphicViewControl pmParentViewControl)
		: this(pmDocumentViewControl.IsToggleButtonChecked())
	{
		// A result without MultiDocDef clears the remembered section, so the accordion starts
		// closed.
		if (pmAllPowerResult.MultiDocDef == null)
		{
			openAccordionIndex = -1;
		}
		// An empty string is passed when there is no dataset or cube name.
		if (pmAllPowerResult.StarDataset?.CubeName != null)
		{
			CtlQueryToolBar.Init(pmDocumentViewControl, pmResultViewControl, pmShowPivotButton: true, pmAllPowerResult.StarDataset.CubeName);
		}
		else
		{
			CtlQueryToolBar.Init(pmDocumentViewControl, pmResultViewControl, pmShowPivotButton: true, "");
		}
		_wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
		InitAccordion(pmResultViewControl, pmAllPowerResult, pmParentViewControl);
		// The pivot button is disabled when the data options contain PivotQueryCached.
		if (pmParentViewControl.ActualAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.PivotQueryCached))
		{
			CtlQueryToolBar.EnableOrDisablePivot(value: false);
		}
		// The designer button is enabled only when the user may change document properties for
		// this theme.
		CtlQueryToolBar.EnableOrDisableUltimateDesigner(UserInfosAcessHelper.AllowChangingDocProps(pmDocumentViewControl.LanravanTheme, _wcfConnector.ExtendedUserInfos.UserInfos));
		CtlQueryToolBar.VisibleUltimateDesigner(pmValue: true);
		Brush brush = StyleHelper.ApplyAppGuiAppearances(foreground: false, "AdhocDocumentStyle");
		// A null brush leaves the default backgrounds in place.
		if (brush != null)
		{
			CtlQueryToolBar.Background = brush;
			GridToolBox.Background = brush;
		}
		if (_wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
		{
			CtlQueryToolBar.SetWhiteButtonForeground();
		}
	}

	public GraphicToolBox(bool pmOpen)
		: this()
	{
		base.Visibility = (pmOpen ? Visibility.Visible : Visibility.Collapsed);
	}

	public void Localize()
	{
		try
		{
			QueryToolBar.Localize();
			GraphicAccordionControl.Localize();
		}
		catch (Exception e)
		{
			Logger.Log(e);
		}
	}

	public void InitAccordion(ResultViewControl pmResultViewControl, AllPowerResult pmAllPowerResult, GraphicViewControl pmParentGraphicViewControl)
	{
		try
		{
			// The handler is removed before being added, so repeated calls through RebuildToolBox
			// leave exactly one subscription.
			CtlGraphicAccordion.ctlAccordion.SelectedItemsChanged -= CtlAccordionOnSelectedItemsChanged;
			CtlGraphicAccordion.ctlAccordion.SelectedItemsChanged += CtlAccordionOnSelectedItemsChanged;
			// Passes the shared index so the previously open section is restored.
			CtlGraphicAccordion.Init(pmResultViewControl.StarHelper, pmResultViewControl.QueryHelper, pmAllPowerResult, pmParentGraphicViewControl, openAccordionIndex);
		}
		catch (Exception e)
		{
			Logger.Log(e);
		}
	}

	public void RebuildToolBox(ResultViewControl pmResultViewControl, AllPowerResult pmAllPowerResult, GraphicViewControl pmParentGraphicViewControl)
	{
		InitAccordion(pmResultViewControl, pmAllPowerResult, pmParentGraphicViewControl);
		CtlQueryToolBar.UpdateIconForeground();
	}

	public int OpenAccordionIndex
	{
		get
		{
			return openAccordionIndex;
		}
		set
		{
			openAccordionIndex = value;
		}
	}

	private void CtlAccordionOnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
		// Closing a section resets the index to -1. Opening one stores its SelectedIndex, so
		// opening the third section stores 2. Other actions leave the index unchanged.
		if (e.Action == NotifyCollectionChangedAction.Remove)
		{
			openAccordionIndex = -1;
		}
		if (e.Action == NotifyCollectionChangedAction.Add)
		{
			openAccordionIndex = CtlGraphicAccordion.ctlAccordion.SelectedIndex;
		}
	}

	public void ChangesDecimals(StarDataSource starDataSource)
	{
		GraphicAccordionControl.ChangesDecimals(starDataSource);
	}

	public void Dispose()
	{
		Dispose(pmDisposing: true);
		GC.SuppressFinalize(this);
	}

	private void Dispose(bool pmDisposing)
	{
		// The flag makes repeated calls no-ops. Owned objects are disposed only when pmDisposing
		// is true.
		if (!rtDisposed)
		{
			if (pmDisposing)
			{
				rtHandle.Dispose();
				CtlQueryToolBar?.Dispose();
			}
			rtDisposed = true;
		}
	}
}
