/*
 * Edits the title, additional title and footnote settings of a graph definition through one
 * embedded titles control. SetData stores a clone of the definition. Init copies each text,
 * appearance, alignment and show or print flag onto the child, gives it copies of the three
 * translation lists and calls FillOptions. UpdateData runs the reverse path: the child gathers its
 * UI state, each value is written back into the clone, the clone is attached to AllPowerResult,
 * and the callback receives it. SetData must come before Init, and AllPowerResult must be set
 * before UpdateData.
 */
using JetBrains.Annotations;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace SolriNia.WPF.GraphicOptions
{
    /// <summary>
    /// Interaction logic for GraphOptionsTitles.xaml
    /// </summary>
    [UsedImplicitly]
    public partial class GraphOptionsTitles : UserControl, ISettingsView<PresGraphDef>, IDisposable, IInitializableSettingsView
    {
        /// <summary>
        /// Working clone of the definition, filled by SetData and read by both Init and
        /// UpdateGraphDef.
        /// </summary>
        private PresGraphDef rtGraphDef;
        /// <summary>
        /// Result object that receives the edited definition at the end of UpdateGraphDef.
        /// </summary>
        private AllPowerResult rtAllPowerResult;

        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        private bool rtDisposed;

        public AllPowerResult AllPowerResult { get { return rtAllPowerResult; } set { rtAllPowerResult = value; } }


        public GraphOptionsTitles()
        {
            InitializeComponent();
        }


        public void UpdateData(Action<PresGraphDef> afterUpdateAction)
        {
            UpdateGraphDef();
            if (afterUpdateAction != null) afterUpdateAction(rtGraphDef);
        }

        public void UpdateDataTileControl()
        {
        }

        public void SetData(PresGraphDef data)
        {
            // Cloning keeps fields changed on this page off the caller's definition until the
            // clone is passed back through UpdateData.
            rtGraphDef = ProtobufHelper.Clone(data);
        }

        public void Init()
        {
            // Each field copied here has a mirror assignment in UpdateGraphDef. A field added on
            // one side only is either shown but never saved, or saved without being shown. Note
            // that the child's PrintTitle maps to ShowMainTitlePrint.
            CtlOptionsControlTitles.Title1 = rtGraphDef.Title1;
            CtlOptionsControlTitles.Title1Appearance = rtGraphDef.Title1Appearance;
            CtlOptionsControlTitles.ShowTitle = rtGraphDef.ShowTitle;
            CtlOptionsControlTitles.PrintTitle = rtGraphDef.ShowMainTitlePrint;
            CtlOptionsControlTitles.PrintAdditionalTitle = rtGraphDef.PrintAdditionalTitle;
            CtlOptionsControlTitles.TitleAdditional = rtGraphDef.TitleAdditional;
            CtlOptionsControlTitles.TitleAdditionalAppearance = rtGraphDef.TitleAdditionalAppearance;
            CtlOptionsControlTitles.ShowAdditionalTitle = rtGraphDef.ShowAdditionalTitle;
            CtlOptionsControlTitles.FootNote = rtGraphDef.FootNote;
            CtlOptionsControlTitles.ShowFootNote = rtGraphDef.ShowFootNote;
            CtlOptionsControlTitles.PrintFootnote = rtGraphDef.PrintFootnote;
            CtlOptionsControlTitles.FootNoteAppearance = rtGraphDef.FootNoteAppearance;
            CtlOptionsControlTitles.MainTitleTextHAlign = rtGraphDef.MainTitleTextHAlign;
            CtlOptionsControlTitles.AdditionalTitleTextHAlign = rtGraphDef.AdditionalTitleTextHAlign;
            CtlOptionsControlTitles.FootNoteTextHAlign = rtGraphDef.FootNoteTextHAlign;
            CtlOptionsControlTitles.ShowOptionsText = rtGraphDef.ShowOptionsText;
            CtlOptionsControlTitles.ShowUnitTitle = rtGraphDef.ShowUnitTitle;
            // The item type is always Graphs on this page.
            CtlOptionsControlTitles.LanravanThemeItemType = CalvoVia.Themes.ELanravanThemeItemType.Graphs;

            // Graph translations
            if (rtGraphDef.Title1Translations == null) rtGraphDef.Title1Translations = LanguagesHelper.CreateEmptyStrings(0);
            // A null translation array is first replaced by CreateEmptyStrings(0), because the
            // List constructor throws ArgumentNullException on null, and this also leaves the
            // definition without a null array. The child then gets its own list, so its edits do
            // not touch the array until UpdateGraphDef writes them back.
            CtlOptionsControlTitles.Title1Translations = new System.Collections.Generic.List<string>(rtGraphDef.Title1Translations);
            if (rtGraphDef.FootNoteTranslations == null) rtGraphDef.FootNoteTranslations = LanguagesHelper.CreateEmptyStrings(0);
            CtlOptionsControlTitles.FootNoteTranslations = new System.Collections.Generic.List<string>(rtGraphDef.FootNoteTranslations);
            // Graph secondary translations
            if (rtGraphDef.TitleAdditionalTranslations == null) rtGraphDef.TitleAdditionalTranslations = LanguagesHelper.CreateEmptyStrings(0);
            CtlOptionsControlTitles.TitleAdditionalTranslations = new System.Collections.Generic.List<string>(rtGraphDef.TitleAdditionalTranslations);
            
            // FillOptions runs last, after every property and translation list is in place on the
            // child.
            CtlOptionsControlTitles.FillOptions();
        }

        public void UpdateGraphDef()
        {
            // GetOptionsTitles must run first so that the child's properties reflect what the user
            // entered before they are copied out.
            CtlOptionsControlTitles.GetOptionsTitles();
            rtGraphDef.Title1 = CtlOptionsControlTitles.Title1;
            // ToArray turns the child's list back into the array form the definition stores, as a
            // fresh copy on each call.
            rtGraphDef.Title1Translations = CtlOptionsControlTitles.Title1Translations.ToArray();
            rtGraphDef.MainTitleTextHAlign = CtlOptionsControlTitles.MainTitleTextHAlign;
            rtGraphDef.Title1Appearance = CtlOptionsControlTitles.Title1Appearance;
            rtGraphDef.ShowTitle = CtlOptionsControlTitles.ShowTitle;
            rtGraphDef.ShowMainTitlePrint = CtlOptionsControlTitles.PrintTitle;
            rtGraphDef.PrintAdditionalTitle = CtlOptionsControlTitles.PrintAdditionalTitle;
            rtGraphDef.TitleAdditionalTranslations = CtlOptionsControlTitles.TitleAdditionalTranslations.ToArray();
            rtGraphDef.TitleAdditional = CtlOptionsControlTitles.TitleAdditional;
            rtGraphDef.TitleAdditionalAppearance = CtlOptionsControlTitles.TitleAdditionalAppearance;
            rtGraphDef.ShowAdditionalTitle = CtlOptionsControlTitles.ShowAdditionalTitle;
            rtGraphDef.AdditionalTitleTextHAlign = CtlOptionsControlTitles.AdditionalTitleTextHAlign;
            rtGraphDef.FootNote = CtlOptionsControlTitles.FootNote;
            rtGraphDef.FootNoteTranslations = CtlOptionsControlTitles.FootNoteTranslations.ToArray();
            rtGraphDef.ShowFootNote = CtlOptionsControlTitles.ShowFootNote;
            rtGraphDef.PrintFootnote = CtlOptionsControlTitles.PrintFootnote;
            rtGraphDef.FootNoteAppearance = CtlOptionsControlTitles.FootNoteAppearance;
            rtGraphDef.FootNoteTextHAlign = CtlOptionsControlTitles.FootNoteTextHAlign;
            rtGraphDef.ShowOptionsText = CtlOptionsControlTitles.ShowOptionsText;
            rtGraphDef.ShowUnitTitle = CtlOptionsControlTitles.ShowUnitTitle;

            // AllPowerResult has to be set before this runs, since the edited clone is attached to
            // it here.
            rtAllPowerResult.GraphDef = rtGraphDef;
        }

        public bool CheckUpdateData()
        {
            return true;
        }

        /// <summary>  
        /// Public implementation of Dispose pattern callable by consumers.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>  
        /// Implementation of Dispose pattern.
        /// pmDisposing: Always call this method with <c>true</c> 
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                // Free any other managed objects here.
                rtHandle.Dispose();
                // The child control is disposed together with this page; the flag stops a second
                // Dispose from reaching it again.
                CtlOptionsControlTitles.Dispose();
            }

            rtDisposed = true;
        }
    }
}
