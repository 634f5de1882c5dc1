/*
 * Settings page for the main title, additional title and footnote of a tacho definition. It is
 * built on an embedded titles options control plus a column-dimension checkbox. SetData stores
 * ProtobufHelper.Clone's result, and Init copies each title field into the control and fills it.
 * UpdateOptions copies the edited values back field by field, and UpdateData then passes the
 * definition to the caller's action. SetData must run before Init or UpdateOptions, because both
 * dereference the stored definition without a null check.
 */
using BelveRio.CommonControls;
using BelveRio.Helpers;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.Themes;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace SolriNia.WPF.TachoOptions;

/// <summary> Interaction logic for TachoOptionsTitles.xaml </summary>
public partial class TachoOptionsTitles : UserControl, ISettingsView<CalvoVia.Controls.Tacho.PresTachoDef>
{
    private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

    private CalvoVia.Controls.Tacho.PresTachoDef rtTachoDef;

    private bool rtDisposed = false;

    #region constructor

    public TachoOptionsTitles()
    {
        InitializeComponent();
    }

    #endregion

    #region public methods

    public void Init()
    {
        // Some names differ between the two sides: the control's PrintTitle maps to
        // ShowMainTitlePrint. UpdateOptions must mirror every pair assigned here, or an edited
        // value never reaches the definition.
        CtlOptionsControlTitles.Title1 = rtTachoDef.Title1;
        CtlOptionsControlTitles.Title1Appearance = rtTachoDef.Title1Appearance;
        CtlOptionsControlTitles.ShowTitle = rtTachoDef.ShowTitle;
        CtlOptionsControlTitles.PrintTitle = rtTachoDef.ShowMainTitlePrint;
        CtlOptionsControlTitles.PrintAdditionalTitle = rtTachoDef.PrintAdditionalTitle;
        CtlOptionsControlTitles.TitleAdditional = rtTachoDef.TitleAdditional;
        CtlOptionsControlTitles.TitleAdditionalAppearance = rtTachoDef.TitleAdditionalAppearance;
        CtlOptionsControlTitles.ShowAdditionalTitle = rtTachoDef.ShowAdditionalTitle;
        CtlOptionsControlTitles.FootNote = rtTachoDef.FootNote;
        CtlOptionsControlTitles.ShowFootNote = rtTachoDef.ShowFootNote;
        CtlOptionsControlTitles.PrintFootnote = rtTachoDef.PrintFootnote;
        CtlOptionsControlTitles.FootNoteAppearance = rtTachoDef.FootNoteAppearance;
        CtlOptionsControlTitles.MainTitleTextHAlign = rtTachoDef.MainTitleTextHAlign;
        CtlOptionsControlTitles.AdditionalTitleTextHAlign = rtTachoDef.AdditionalTitleTextHAlign;
        CtlOptionsControlTitles.FootNoteTextHAlign = rtTachoDef.FootNoteTextHAlign;
        CtlOptionsControlTitles.ShowOptionsText = rtTachoDef.ShowOptionsText;
        CtlOptionsControlTitles.ShowUnitTitle = rtTachoDef.ShowUnitTitle;

        // Set before FillOptions below, together with all other values.
        CtlOptionsControlTitles.LanravanThemeItemType = ELanravanThemeItemType.TableViewOptions;

        // A missing translation array is replaced by LanguagesHelper.CreateEmptyStrings and stored
        // back on the definition. The control then receives a new collection built from that
        // array, which UpdateOptions turns back into an array with ToArray.
        if (rtTachoDef.Title1Translations == null)
            rtTachoDef.Title1Translations = LanguagesHelper.CreateEmptyStrings();
        CtlOptionsControlTitles.Title1Translations = new(rtTachoDef.Title1Translations);

        if (rtTachoDef.FootNoteTranslations == null)
            rtTachoDef.FootNoteTranslations = LanguagesHelper.CreateEmptyStrings();
        CtlOptionsControlTitles.FootNoteTranslations = new(rtTachoDef.FootNoteTranslations);

        if (rtTachoDef.TitleAdditionalTranslations == null)
            rtTachoDef.TitleAdditionalTranslations = LanguagesHelper.CreateEmptyStrings();
        CtlOptionsControlTitles.TitleAdditionalTranslations = new(rtTachoDef.TitleAdditionalTranslations);

        // Runs only after every property and translation list has been assigned.
        CtlOptionsControlTitles.FillOptions();

        // ShowColumnDim is edited by this page's own checkbox, not by the inner control.
        cbShowColumnDim.IsChecked = rtTachoDef.ShowColumnDim;
    }

    public void SetData(CalvoVia.Controls.Tacho.PresTachoDef tachoDef)
    {
        rtTachoDef = ProtobufHelper.Clone(tachoDef);
    }

    public void UpdateData(Action<CalvoVia.Controls.Tacho.PresTachoDef> afterUpdateAction)
    {
        UpdateOptions();
        afterUpdateAction?.Invoke(rtTachoDef);
    }

    public void UpdateDataTileControl()
    {
    }

    public void UpdateOptions()
    {
        // Runs before any property is read back, so the control gathers its edited values first.
        CtlOptionsControlTitles.GetOptionsTitles();
        
        rtTachoDef.Title1                           = CtlOptionsControlTitles.Title1;   
        // Translation collections are stored on the definition as arrays.
        rtTachoDef.Title1Translations               = CtlOptionsControlTitles.Title1Translations.ToArray();   

        rtTachoDef.Title1Appearance                 = CtlOptionsControlTitles.Title1Appearance;
        rtTachoDef.ShowTitle                        = CtlOptionsControlTitles.ShowTitle;
        rtTachoDef.ShowMainTitlePrint               = CtlOptionsControlTitles.PrintTitle;
        rtTachoDef.PrintAdditionalTitle             = CtlOptionsControlTitles.PrintAdditionalTitle;
        rtTachoDef.MainTitleTextHAlign              = CtlOptionsControlTitles.MainTitleTextHAlign;

        rtTachoDef.TitleAdditional                  = CtlOptionsControlTitles.TitleAdditional;
        rtTachoDef.TitleAdditionalAppearance        = CtlOptionsControlTitles.TitleAdditionalAppearance;
        rtTachoDef.ShowAdditionalTitle              = CtlOptionsControlTitles.ShowAdditionalTitle;
        rtTachoDef.AdditionalTitleTextHAlign        = CtlOptionsControlTitles.AdditionalTitleTextHAlign;
        rtTachoDef.TitleAdditionalTranslations      = CtlOptionsControlTitles.TitleAdditionalTranslations.ToArray();

        rtTachoDef.FootNote                         = CtlOptionsControlTitles.FootNote;
        rtTachoDef.FootNoteTranslations             = CtlOptionsControlTitles.FootNoteTranslations.ToArray();
        rtTachoDef.ShowFootNote                     = CtlOptionsControlTitles.ShowFootNote;
        rtTachoDef.PrintFootnote                    = CtlOptionsControlTitles.PrintFootnote;
        rtTachoDef.FootNoteAppearance               = CtlOptionsControlTitles.FootNoteAppearance;
        rtTachoDef.FootNoteTextHAlign               = CtlOptionsControlTitles.FootNoteTextHAlign;

        rtTachoDef.ShowOptionsText                  = CtlOptionsControlTitles.ShowOptionsText;
        rtTachoDef.ShowUnitTitle                    = CtlOptionsControlTitles.ShowUnitTitle;

        // An indeterminate checkbox state (null) is saved as false.
        rtTachoDef.ShowColumnDim                    = cbShowColumnDim.IsChecked ?? false;
    }

    public bool CheckUpdateData()
    {
        // Always true, so this page never blocks an update.
        return true;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool pmDisposing)
    {
        if (rtDisposed)
            return;

        if (pmDisposing)
        {
            rtHandle.Dispose();

            // The inner control is disposed together with this page.
            CtlOptionsControlTitles?.Dispose();
        }
        rtDisposed = true;
    }

    #endregion
}
