/*
 * Edits a table definition's main title and footnote settings through the embedded
 * CtlOptionsControlTitles. SetData keeps a clone of the definition. Init first normalizes it by
 * filling missing translations, replacing transparent text colors and applying the center flag. It
 * then copies each setting into the child control and calls FillOptions. UpdateData has the child
 * collect its current values, copies them back into rtTableDef and hands that to the callback.
 * SetData and rtAllPowerResult must both be set before Init, which dereferences both.
 */
using GalmeVo.WPF.StaticHelpers;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Table;
using CalvoVia.Themes;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;

namespace SolriNia.WPF.TableOptions;

/// <summary>
/// Interaction logic for TableOptionsTitles.xaml
/// </summary>
public partial class TableOptionsTitles : UserControl, ISettingsView<PresTableDef>, IInitializableSettingsView
{
    #region Private fields

    readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

    PresTableDef rtTableDef;

    /// <summary>
    /// Init reads StarDataset from this field, so it must be assigned and non-null before Init
    /// runs.
    /// </summary>
    public AllPowerResult rtAllPowerResult;

    private bool rtDisposed;

    #endregion

    #region Constructors

    public TableOptionsTitles() => this.InitializeComponent();

    #endregion

    #region ISettingsView

    public void UpdateData(Action<PresTableDef> afterUpdateAction)
    {
        UpdateTableDef();

        if (afterUpdateAction != null)
            afterUpdateAction(rtTableDef);
    }

    public void UpdateDataTileControl() { }

    public void SetData(PresTableDef data) => rtTableDef = ProtobufHelper.Clone(data);

    #endregion

    #region Public methods

    public void Init()
    {
        CtlOptionsControlTitles.Title1 = rtTableDef.Title1;

        CtlOptionsControlTitles.Title1Translations = new List<string>();

        // A definition with no title translations gets ten empty strings, stored back into
        // rtTableDef as well as added to the child list.
        if (rtTableDef.Title1Translations == null)
        {
            rtTableDef.Title1Translations = new string[10] { "", "", "", "", "", "", "", "", "", "" };
        }

        CtlOptionsControlTitles.Title1Translations.AddRange(rtTableDef.Title1Translations);

        // A transparent fore color is replaced with opaque black in rtTableDef itself, so the
        // change is saved by UpdateData even if nothing else is edited.
        if (StyleHelper.ColorIsTransparent(rtTableDef.Title1Appearance.ForeColor))
        {
            rtTableDef.Title1Appearance.ForeColor = StyleHelper.GetArgbColorFromBrush(new SolidColorBrush(Colors.Black));
        }

        CtlOptionsControlTitles.Title1Appearance = rtTableDef.Title1Appearance;
        CtlOptionsControlTitles.ShowTitle = rtTableDef.ShowTitle;
        CtlOptionsControlTitles.PrintTitle = rtTableDef.ShowMainTitlePrint;

        CtlOptionsControlTitles.FootNote = rtTableDef.FootNote;
        CtlOptionsControlTitles.ShowFootNote = rtTableDef.ShowFootNote;
        CtlOptionsControlTitles.PrintFootnote = rtTableDef.PrintFootnote;
        if (StyleHelper.ColorIsTransparent(rtTableDef.FootNoteAppearance.ForeColor))
        {
            rtTableDef.FootNoteAppearance.ForeColor = StyleHelper.GetArgbColorFromBrush(new SolidColorBrush(Colors.Black));
        }
        CtlOptionsControlTitles.FootNoteAppearance = rtTableDef.FootNoteAppearance;
        // TitleCenter true overrides the stored alignment. For example, TitleCenter true with a
        // left alignment is shown as center and later saved as center.
        if (rtTableDef.TitleCenter == true)
        {
            rtTableDef.MainTitleTextHAlign = PresAppearance.HAlign.center;
        }
        CtlOptionsControlTitles.MainTitleTextHAlign = rtTableDef.MainTitleTextHAlign;
        CtlOptionsControlTitles.FootNoteTextHAlign = rtTableDef.FootNoteTextHAlign;
        CtlOptionsControlTitles.ShowOptionsText = rtTableDef.ShowOptionsText;
        CtlOptionsControlTitles.ShowUnitTitle = rtTableDef.ShowUnitTitle;

        CtlOptionsControlTitles.LanravanThemeItemType = ELanravanThemeItemType.Xl_TableMain1;
        // For relational datasets the options-text and units checkboxes are disabled. Their values
        // are still set from the definition here and read back in UpdateTableDef.
        if (rtAllPowerResult.StarDataset.IsRelational)
        {
            CtlOptionsControlTitles.cbShowOptionsText.IsEnabled = false;
            CtlOptionsControlTitles.cbShowUnits.IsEnabled = false;
        }

        if (rtTableDef.Title1Translations == null)
        {
            rtTableDef.Title1Translations = LanguagesHelper.CreateEmptyStrings(0, null);
        }
        CtlOptionsControlTitles.Title1Translations = new List<string>(rtTableDef.Title1Translations);

        // Missing footnote translations become an empty-string array from LanguagesHelper. The
        // child gets a new list copy, so its edits reach rtTableDef only through UpdateTableDef.
        if (rtTableDef.FootNoteTranslations == null)
        {
            rtTableDef.FootNoteTranslations = LanguagesHelper.CreateEmptyStrings(0, null);
        }
        CtlOptionsControlTitles.FootNoteTranslations = new List<string>(rtTableDef.FootNoteTranslations);
        CtlOptionsControlTitles.FillOptions();

        //fiksare, om det var början s visas inte koden i tabellen, när man går in i tabelloptions
        CtlOptionsControlTitles.cbShowUnits.Margin = new System.Windows.Thickness(0);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Uses values in the controls to change the table definition
    /// </summary>
    private void UpdateTableDef()
    {
        // Main Titles
        CtlOptionsControlTitles.GetOptionsTitles();
        // These reads follow GetOptionsTitles, so each property is copied as that call leaves it.
        rtTableDef.Title1 = CtlOptionsControlTitles.Title1;
        // The child holds translations as lists, while the definition stores them as arrays.
        rtTableDef.Title1Translations = CtlOptionsControlTitles.Title1Translations.ToArray();
        rtTableDef.Title1Appearance = CtlOptionsControlTitles.Title1Appearance;
        rtTableDef.ShowTitle = CtlOptionsControlTitles.ShowTitle;
        rtTableDef.ShowMainTitlePrint = CtlOptionsControlTitles.PrintTitle;

        // Foot Note
        rtTableDef.FootNote = CtlOptionsControlTitles.FootNote;
        rtTableDef.ShowFootNote = CtlOptionsControlTitles.ShowFootNote;
        rtTableDef.PrintFootnote = CtlOptionsControlTitles.PrintFootnote;
        rtTableDef.FootNoteAppearance = CtlOptionsControlTitles.FootNoteAppearance;
        rtTableDef.FootNoteTranslations = CtlOptionsControlTitles.FootNoteTranslations.ToArray();

        // Titles
        rtTableDef.TitleCenter = CtlOptionsControlTitles.MainTitleTextHAlign == PresAppearance.HAlign.center;
        // TitleCenter is derived from the alignment, so it agrees with Init's override. Center
        // gives true, and any other alignment gives false.
        rtTableDef.MainTitleTextHAlign = CtlOptionsControlTitles.MainTitleTextHAlign;
        rtTableDef.FootNoteTextHAlign = CtlOptionsControlTitles.FootNoteTextHAlign;
        rtTableDef.ShowOptionsText = CtlOptionsControlTitles.ShowOptionsText;
        rtTableDef.ShowUnitTitle = CtlOptionsControlTitles.ShowUnitTitle;
    }

    public bool CheckUpdateData() => true;

    /// <summary>
    /// Disposes TableOptionsTitles
    /// </summary>
    public void Dispose()
    {
        this.Dispose(pmDisposing: true);
        GC.SuppressFinalize(obj: this);
    }

    /// <summary>
    /// Disposes TableOptionsTitles
    /// </summary>
    /// <param name="pmDisposing"></param>
    private void Dispose(bool pmDisposing)
    {
        // Repeated calls return here, so the handle and child control are disposed only once.
        if (rtDisposed)
        {
            return;
        }

        if (pmDisposing)
        {
            // The handle and the child control are released only when pmDisposing is true, but
            // rtDisposed is set either way.
            rtHandle.Dispose();
            CtlOptionsControlTitles.Dispose();
        }

        rtDisposed = true;
    }

    #endregion

}
