/*
 * Settings page for the map's main title, additional title and footnote. Init copies texts,
 * appearances, alignments, show and print flags and translation lists from the map definition into
 * the titles control, then calls FillOptions. UpdateData calls UpdateTableDef, which asks the
 * control for its current values and writes every field back, then passes the definition to the
 * callback. SetData clones its input, so the caller's definition changes only through what the
 * callback receives. Unlike SetData, the MapDef setter stores the given instance without cloning.
 */
using BelveRio.CommonControls;
using PrinoVia.Helpers;
using CalvoVia.Controls.Map;
using CalvoVia.Themes;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Runtime.InteropServices;
using GalmeVo.WPF.StaticHelpers;

namespace SolriNia.WPF.MapOptions;

public partial class MapOptionsTitle : IDisposable, ISettingsView<PresMapDef>, IInitializableSettingsView
{
	private PresMapDef rtMapDef;
	private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
	private bool rtDisposed;

    public MapOptionsTitle()
	{
		InitializeComponent();

	} // MapOptionsTitle

    public PresMapDef MapDef
	{
		get => rtMapDef;
		set => rtMapDef = value;
	} // MapDef

    /// <summary>
    /// SetData or MapDef must be assigned first, because every appearance and translation property
    /// is read here.
    /// </summary>
    public void Init()
	{
        CtlOptionsControlTitles.Title1 = rtMapDef.Title1;

		// A transparent fore colour is replaced by black in the map definition itself. The same
		// check is repeated for the additional title and the footnote.
		if (StyleHelper.ColorIsTransparent(rtMapDef.Title1Appearance.ForeColor))
		{ 
			rtMapDef.Title1Appearance.ForeColor = StyleHelper.GetArgbColorFromBrush(new SolidColorBrush(Colors.Black));
		}
		CtlOptionsControlTitles.Title1Appearance = rtMapDef.Title1Appearance;
		
		CtlOptionsControlTitles.ShowTitle = rtMapDef.ShowTitle;
		
		CtlOptionsControlTitles.PrintTitle = rtMapDef.ShowMainTitlePrint;
		CtlOptionsControlTitles.PrintAdditionalTitle = rtMapDef.PrintAdditionalTitle;
		CtlOptionsControlTitles.TitleAdditional = rtMapDef.TitleAdditional;
		CtlOptionsControlTitles.TitleAdditionalAppearance = rtMapDef.TitleAdditionalAppearance;

		// For the additional title this check runs after the appearance has already been handed to
		// the control.
		if (StyleHelper.ColorIsTransparent(rtMapDef.TitleAdditionalAppearance.ForeColor))
		{ 
			rtMapDef.TitleAdditionalAppearance.ForeColor = StyleHelper.GetArgbColorFromBrush(new SolidColorBrush(Colors.Black));
		}
		
		CtlOptionsControlTitles.ShowAdditionalTitle = rtMapDef.ShowAdditionalTitle;
		
		CtlOptionsControlTitles.FootNote = rtMapDef.FootNote;
		CtlOptionsControlTitles.ShowFootNote = rtMapDef.ShowFootNote;
		CtlOptionsControlTitles.PrintFootnote = rtMapDef.PrintFootnote;
		CtlOptionsControlTitles.FootNoteAppearance = rtMapDef.FootNoteAppearance;

		if (StyleHelper.ColorIsTransparent(rtMapDef.FootNoteAppearance.ForeColor))
		{ 
			rtMapDef.FootNoteAppearance.ForeColor = StyleHelper.GetArgbColorFromBrush(new SolidColorBrush(Colors.Black));
		}			

		CtlOptionsControlTitles.MainTitleTextHAlign = rtMapDef.MainTitleTextHAlign;
		CtlOptionsControlTitles.AdditionalTitleTextHAlign = rtMapDef.AdditionalTitleTextHAlign;
		CtlOptionsControlTitles.FootNoteTextHAlign = rtMapDef.FootNoteTextHAlign;

		CtlOptionsControlTitles.ShowOptionsText = rtMapDef.ShowOptionsText;
        CtlOptionsControlTitles.ShowUnitTitle = rtMapDef.ShowUnitTitle;
        CtlOptionsControlTitles.ShowValueInTooltip = rtMapDef.ShowValueInTooltip;
        CtlOptionsControlTitles.LanravanThemeItemType = ELanravanThemeItemType.MapTemplate;
        
        // A null translation array is replaced with a fresh one from CreateEmptyStrings and stored
        // in the map definition, so the spread below never reads null.
        if (rtMapDef.Title1Translations == null)
        { 
			rtMapDef.Title1Translations = 
				BelveRio.Helpers.LanguagesHelper.CreateEmptyStrings();
		}
        // The spread builds a new collection, so edits in the control reach the map definition
        // only when UpdateTableDef writes them back.
        CtlOptionsControlTitles.Title1Translations = [..rtMapDef.Title1Translations];
	
		if (rtMapDef.FootNoteTranslations == null)
		{ 
			rtMapDef.FootNoteTranslations = 
				BelveRio.Helpers.LanguagesHelper.CreateEmptyStrings();
		}
        CtlOptionsControlTitles.FootNoteTranslations = [..rtMapDef.FootNoteTranslations];

		if (rtMapDef.TitleAdditionalTranslations == null)
		{ 
			rtMapDef.TitleAdditionalTranslations = 
				BelveRio.Helpers.LanguagesHelper.CreateEmptyStrings();
		}
        CtlOptionsControlTitles.TitleAdditionalTranslations = [..rtMapDef.TitleAdditionalTranslations];

        // FillOptions runs last, after every property has been assigned.
        CtlOptionsControlTitles.FillOptions();
	}

    public void UpdateData(Action<PresMapDef> afterUpdateAction)
	{
		UpdateTableDef();

		afterUpdateAction?.Invoke(rtMapDef);
	}  // UpdateData

    public void UpdateDataTileControl()
	{
	} // UpdateDataTileControl

    public void UpdateTableDef()
	{
		// GetOptionsTitles runs first so the control's properties hold the current UI values
		// before they are read.
		CtlOptionsControlTitles.GetOptionsTitles();

		rtMapDef.Title1 = CtlOptionsControlTitles.Title1;
        // ToArray gives the map definition its own array, separate from the control's collection.
        rtMapDef.Title1Translations = CtlOptionsControlTitles.Title1Translations.ToArray();
        rtMapDef.Title1Appearance = CtlOptionsControlTitles.Title1Appearance;
		rtMapDef.ShowTitle = CtlOptionsControlTitles.ShowTitle;
		rtMapDef.ShowMainTitlePrint = CtlOptionsControlTitles.PrintTitle;
		rtMapDef.PrintAdditionalTitle = CtlOptionsControlTitles.PrintAdditionalTitle;
		rtMapDef.MainTitleTextHAlign = CtlOptionsControlTitles.MainTitleTextHAlign;
		
		rtMapDef.TitleAdditional = CtlOptionsControlTitles.TitleAdditional;
		rtMapDef.TitleAdditionalAppearance = CtlOptionsControlTitles.TitleAdditionalAppearance;
		rtMapDef.ShowAdditionalTitle = CtlOptionsControlTitles.ShowAdditionalTitle;
		rtMapDef.TitleAdditionalTranslations = CtlOptionsControlTitles.TitleAdditionalTranslations.ToArray();
		rtMapDef.AdditionalTitleTextHAlign = CtlOptionsControlTitles.AdditionalTitleTextHAlign;

		rtMapDef.FootNote = CtlOptionsControlTitles.FootNote;
		rtMapDef.FootNoteTranslations = CtlOptionsControlTitles.FootNoteTranslations.ToArray();
		rtMapDef.FootNoteTextHAlign = CtlOptionsControlTitles.FootNoteTextHAlign;
		rtMapDef.ShowFootNote = CtlOptionsControlTitles.ShowFootNote;
		rtMapDef.PrintFootnote = CtlOptionsControlTitles.PrintFootnote;
		rtMapDef.FootNoteAppearance = CtlOptionsControlTitles.FootNoteAppearance;

		rtMapDef.ShowOptionsText = CtlOptionsControlTitles.ShowOptionsText;
        rtMapDef.ShowUnitTitle = CtlOptionsControlTitles.ShowUnitTitle;
        rtMapDef.ShowValueInTooltip = CtlOptionsControlTitles.ShowValueInTooltip;
	}

    public void SetData(PresMapDef data)
	{
		rtMapDef = ProtobufHelper.Clone(data);
	} // SetData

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

    /// <summary>
    /// The rtDisposed flag makes repeated calls return without disposing the handle or the titles
    /// control a second time.
    /// </summary>
    private void Dispose(bool pmDisposing)
	{
		if (rtDisposed)
		{
			return;
		}

		if (pmDisposing)
		{
			rtHandle.Dispose();
			CtlOptionsControlTitles.Dispose();
		}

		rtDisposed = true;
	} // Dispose
	#endregion
} // Class MapOptionsTitle end
