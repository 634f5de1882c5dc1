/*
 * Gives page scripts one object through which to reach the running client: page objects, page
 * navigation, dialogs, OLAP import and writeback, element selection, repository files and base
 * values. Almost every member forwards to the StarMainPage held in starmainpage, which stays null
 * until InitCodePresentation supplies it, so that call has to come before the rest. Some state is
 * shared between calls: GetImportDefs stores the import target that the import dialog callback
 * later reads, GetPageObjects replaces the page-object collections on each call, and base values
 * are kept upper-cased in PresProject.BaseValues. Most failures end in an information dialog
 * rather than an exception reaching the script.
 */
using CommonServiceLocator;
using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.ExcelUtility;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Presentation.Compatible;
using GalmeVo.WPF.Presentation.Scripts;
using GalmeVo.WPF.StaticHelpers.Extensions;
using GalmeVo.WPF.Converters;
using CalvoVia.AllPower;
using CalvoVia.Controls;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using Unity;
using VelnoNia;
using VelnoNia.PresInterfaces;
using CalvoVia.Project;
using System.Printing;
using PrinoVia.Helpers;
using CalvoVia.Server;
using GalmeVo.WPF.CommonModels.PresModels;
using GalmeVo.WPF.Presentation.NativeControls;
using BelveRio;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using Syncfusion.Windows.Tools.Controls;
using GalmeVo.WPF.Presentation.Controls;
using System.Threading.Tasks;
using CalvoVia.SerialPdf;
using GalmeVo.WPF.Localization;
using System.Diagnostics.CodeAnalysis;
using TextBox = System.Windows.Controls.TextBox;

namespace GalmeVo.WPF.Presentation
{
    /// <summary>
    /// Script-facing facade; most methods guard against a missing main page, look up an object by
    /// name on the active page, or query the server through the main page's connectors, and report
    /// problems through DialogService.
    /// </summary>
    public class CodePresentation
    {
        #region Properties

        /// <summary>
        /// Reads the caption of the active page's name control; null when the main page, the active
        /// page or its PageName is missing.
        /// </summary>
        public string PageName
        {
            get
            {
                if (starmainpage != null && starmainpage.ActPage != null && starmainpage.ActPage.PageName != null)
                {
                    return starmainpage.ActPage.PageName.Text;
                }
                return null;
            }
            set
            {
            }
        }

        public IApplicationInfoService ApplicationInfoService { get; set; }
        /// <summary>
        /// Write-only; the value goes to a static flag on StarMainPage, so it affects event
        /// handling for the whole client and not only the page this instance wraps.
        /// </summary>
        public bool BlockAllEvents
        {
            set
            {
                StarMainPage.BlockAllEvents = value;
            }
        }
        /// <summary>
        /// Replaced by a new PObjects both in InitCodePresentation and on every GetPageObjects
        /// call, so it holds only the wrappers from the most recent page lookup.
        /// </summary>
        protected PObjects pobjscollection;
        /// <summary>
        /// Goes through User(), which may ask the main page for the name and cache it in the
        /// settings on first use.
        /// </summary>
        public string UserName => User();
        public static string TableCellText { get; set; }

        /// <summary>
        /// The main page that nearly every method dereferences; it is null right after construction
        /// and set by InitCodePresentation.
        /// </summary>
        public StarMainPage starmainpage { get; set; }

        public CodePresentation pres { get; set; }

        /// <summary>
        /// Re-entry flag for AssureActualData: while it is set, a further call flags its objects
        /// but queues no work.
        /// </summary>
        private bool blocked;
        protected HashTable hashBaseValues = new HashTable();
        public HashTable HashBaseValues => hashBaseValues;
        public PrjManager PrjManager { get; set; }

        /// <summary>
        /// Reading goes to the global project settings, while writing goes through the main page,
        /// which switches the UI language.
        /// </summary>
        public int LanguageIndex
        {
            get { return ProjectGloableSettings.LanguageIndex; }
            set { starmainpage.SetUiLanguageToIndex(value); }
        }

        /// <summary>
        /// Second reference to the main page, taken from the global settings in the constructor;
        /// AssureActualData falls back to starmainpage when it is still null.
        /// </summary>
        public StarMainPage prj;
        /// <summary>
        /// Import state shared between calls: GetImportDefs fills the database name, type and cube
        /// id, the selection dialog fills the data-file buffer and flag, and selectimportdef_Closed
        /// reads all of them, so GetImportDefs must run first.
        /// </summary>
        private bool importwithdatafile;
        private byte[] importdatafilebuffer;
        private string importcubeid;
        private string importdbname;
        private int importdbtype;
        /// <summary>
        /// Holds the VObjects returned by the last GetPageObjects call and is exposed through
        /// VObjs.
        /// </summary>
        private VObjects vobjscollection;
        public VObjects VObjs => vobjscollection;

        public PObjects PObjsCollection { get => pobjscollection; set => pobjscollection = value; }

        /// <summary>
        /// Cleared by SearchSubsets; no other shown member reads or writes it.
        /// </summary>
        private CalvoVia.MetaInfos.StarElement selElement;
        private ArrayList usergroups;
        /// <summary>
        /// Built lazily on first read by copying the main page's user groups; if the main page is
        /// still null at that moment an empty list is cached, and later group changes are not seen
        /// until the setter replaces the list.
        /// </summary>
        public ArrayList UserGroups
        {
            get
            {
                if (usergroups == null)
                {
                    usergroups = new ArrayList();
                    if (starmainpage != null)
                    {
                        foreach (string s in starmainpage.UserInfos.UserGroups)
                        {
                            usergroups.Add(s);
                        }
                    }
                }

                return usergroups;
            }
            set => usergroups = value;
        }
        #endregion
        #region Constructor

        /// <summary>
        /// Fixed to false in this desktop client, so scripts that test it take their non-web
        /// branch.
        /// </summary>
        public static bool isWeb => false;

        /// <summary>
        /// Resolves the application info service from the container and picks up the main page
        /// stored in the global settings, creating a project manager and a new session for it when
        /// one is there.
        /// </summary>
        public CodePresentation()
        {
            this.pres = this;
            this.ApplicationInfoService = PresentationInstances.Container.Resolve<IApplicationInfoService>();
            // The as-cast leaves prj null when the global Tag holds no StarMainPage, which selects
            // the else branch.
            this.prj = ProjectGloableSettings.Tag as StarMainPage;
            if (this.prj != null)
            {
                this.PrjManager = new PrjManager(this.prj);
                this.prj.LanravanSession = new StarSession(this.prj);
            }
            else
            {
                // At this point starmainpage has not been assigned yet, so the manager gets
                // whatever the property holds; InitCodePresentation later builds a new manager
                // from the page it is given.
                this.PrjManager = new PrjManager(this.starmainpage);
            }
        }
        #endregion

        #region Function
        /// <summary>
        /// Finds the day element of a date in the first time dimension that has more than 365
        /// elements, by finding the element whose caption begins the month and then stepping
        /// forward by the day number; null when no such dimension or month element exists.
        /// </summary>
        public CalvoVia.MetaInfos.StarElement GetPeriodElementFromDate(DateTime date)
        {
            CalvoVia.MetaInfos.StarElement periodelem = null;
            foreach (StarDim stardim in starmainpage.MetaData.Dims)
            {
                // Only a dimension with more than 365 elements is taken to hold single days; the
                // loop breaks after the first such dimension, whether or not a month was found.
                if (stardim.Type == EStarDimType.Time && stardim.Elements != null && stardim.Elements.Count > 365)
                {
                    Int32 offset = 0;
                    int offsetmonth = -1;
                    bool passedMarch = false;
                    // Captions are matched by prefix, and the offset counts every element scanned
                    // before the match, so it is the index of the month element within Elements.
                    foreach (StarElement elem in stardim.Elements)
                    {

                        // "Ma" prefixes both March and May; the March branch breaks on the first
                        // "Ma" element, while the May branch below skips the first one and takes
                        // the second.
                        if (elem.Caption.StartsWith("Ja") && date.Month == 1)
                        {
                            offsetmonth = offset;
                            break;
                        }
                        else if (elem.Caption.StartsWith("Fe") && date.Month == 2)
                        {
                            offsetmonth = offset;
                            break;
                        }
                        else if (elem.Caption.StartsWith("Ma") && date.Month == 3)
                        {
                            offsetmonth = offset;
                            break;
                        }
                        else if (elem.Caption.StartsWith("Ap") && date.Month == 4)
                        {
                            offsetmonth = offset;
                            break;

                        }
                        else if (elem.Caption.StartsWith("Ma") && date.Month == 5)
                        {
                            // The first "Ma" element seen for a May date is taken as March and
                            // only sets passedMarch; the loop then goes on to the next "Ma"
                            // element.
                            if (passedMarch)
                            {
                                offsetmonth = offset;
                                break;
                            }
                            passedMarch = true;

                        }
                        else if (elem.Caption.StartsWith("Jun") && date.Month == 6)
                        {
                            offsetmonth = offset;
                            break;

                        }
                        else if (elem.Caption.StartsWith("Jul") && date.Month == 7)
                        {
                            offsetmonth = offset;
                            break;

                        }
                        else if (elem.Caption.StartsWith("Au") && date.Month == 8)
                        {
                            offsetmonth = offset;
                            break;

                        }
                        else if (elem.Caption.StartsWith("Se") && date.Month == 9)
                        {
                            offsetmonth = offset;
                            break;

                        }
                        else if (elem.Caption.StartsWith("O") && date.Month == 10)
                        {
                            offsetmonth = offset;
                            break;

                        }
                        else if (elem.Caption.StartsWith("No") && date.Month == 11)
                        {
                            offsetmonth = offset;
                            break;

                        }
                        else if (elem.Caption.StartsWith("De") && date.Month == 12)
                        {
                            offsetmonth = offset;
                            break;

                        }
                        // Reached only when the element did not match the date's month, so offset
                        // stays equal to the index of the next element.
                        offset++;
                    }
                    // No month element matched, so the method leaves the dimension loop and
                    // returns null.
                    if (offsetmonth < 0)
                        break;

                    // The month element is followed by its days, so adding the day of month gives
                    // the day element. Example: a month element at index 31 and date day 5 give
                    // index 36.
                    offsetmonth = offsetmonth + date.Day;
                    periodelem = stardim.Elements[offsetmonth];
                    break;
                }
            }
            return periodelem;

        }
        /// <summary>
        /// Returns the date of day d (1 = Monday) in week ww of year yyyy, counting weeks from the
        /// Monday that starts the week holding 1 January.
        /// </summary>
        public DateTime GetDateFromWeek(int d, int ww, int yyyy)
        {
            DateTime jan1 = new DateTime(yyyy, 1, 1);

            // Shifts 1 January back to the Monday of its own week. Example: if 1 January is a
            // Sunday (0), the shift is -6 days, back to 26 December. If 1 January is a Thursday (4),
            // the shift is -3 days, back to 29 December.
            int daysOffset = -(((int)jan1.DayOfWeek + 6) % 7);

            DateTime firstMonday = jan1.AddDays(daysOffset);

            var curCulture = CultureInfo.CurrentCulture;
            // The week number of 1 January, with weeks starting Monday and week 1 being the first
            // week with four days in the new year, tells whether that base Monday already lies in
            // week 1.
            var weekNum = curCulture.Calendar.GetWeekOfYear(jan1, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
            int weekIndex = ww;
            // When 1 January already falls in week 1, the requested week is reduced by one,
            // because the base date is already inside week 1. Example: if 1 January is a Thursday,
            // the base is 29 December, so week 1 with day 1 gives 29 December.
            if (weekNum <= 1)
            {
                weekIndex = weekIndex - 1;
            }
            // When 1 January is a Friday, its week counts as the last week of the previous year,
            // so weekIndex stays ww and week 1 starts seven days after the base Monday. Example: a
            // Thursday year with ww 2 and d 3 gives 29 December plus 7 plus 2 days, which is 7
            // January.
            return firstMonday.AddDays(weekIndex * 7 + (d - 1));
        }

        /// <summary>
        /// Writes the message to the shared logger with a fixed prefix, so script messages can be
        /// told apart from the client's own log lines.
        /// </summary>
        public void Log(String message)
        {
            Logger.Log("#VB# : " + message);
        }
        /// <summary>
        /// Converts a Day, a Week and a Year to a DateTime like M()
        /// </summary>
        /// <param name="d">Day of the week :M()</param>
        /// <param name="ww">Week :WW()</param>
        /// <param name="yyyy">Year :YYYY()</param>
        /// <returns></returns>
        public DateTime GetDateFromWeek(string d, string ww, string yyyy)
        {
            // Convert.ToInt32 turns a null string into 0 and throws on text that is not a number;
            // a year 0 then fails in the DateTime constructor, so every bad input lands in the
            // catch block.
            try
            {
                int kd = Convert.ToInt32(d);
                int kw = Convert.ToInt32(ww);
                int ky = Convert.ToInt32(yyyy);
                return GetDateFromWeek(kd, kw, ky);
            }
            catch (Exception)
            {
                // The info dialog is started without being awaited, and the method falls through
                // to return the current time, so a caller cannot tell a failed conversion from a
                // real result.
                String meldung = ResourceExtensions.GetLocalized("WrongDateConversionInput");
                this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
            }
            return DateTime.Now;
        }
        /// <summary>
        /// Starts the debugging. Sets a BreakPoint within the Library Code for 
        /// debugging purpose. This Code should not influence the execution of the Script or the program.
        /// </summary>
        /// <param name="message">The Message</param>
        public void BreakPoint(String message)
        {
            // Only echoes the message to the console and changes no state, so removing calls to it
            // does not alter script results.
            Console.WriteLine(message);
        }



        /// <summary>
        /// Sets an Object to printable or not printable.
        /// </summary>
        /// <param name="objname">The objname.</param>
        /// <param name="isprintable">if set to <c>true</c> [isprintable].</param>
        public void SetPrintable(string objname, bool isprintable)
        {
            // Objects are looked up on the active page only; nothing happens when there is no main
            // page, and an unknown name shows UngueltigerObjektName formatted with the name.
            if (this.starmainpage != null)
            {
                PresBaseObj presbaseobj = starmainpage.GetObjByName(this.starmainpage.ActPage, objname);
                if (presbaseobj != null)
                {
                    presbaseobj.Printable = isprintable;
                }
                else
                {
                    String meldung = String.Format(ResourceExtensions.GetLocalized("UngueltigerObjektName"),
                                                   objname);
                    this.starmainpage.DialogService.ShowInfoDialogAsync(meldung,
                                                                        "OK",
                                                                        "LANRAVAN.starlight+");
                }
            }
        }

        /// <summary>
        /// Closes the Starlight Client.
        /// </summary>
        /// <param name="askIn">Set to wether the user should be asked before closing.</param>
        public async void CloseClient(bool askIn)
        {
            // With askIn false the client closes at once; with askIn true only an OK result from
            // the Yes/No dialog closes it. Being async void, the caller returns before the dialog
            // is answered.
            bool ok = false;
            if (askIn)
            {
                var dialogResult = await this.starmainpage.DialogService.ShowContentDialogWithResultAsync("Do you want to close the application? Project changes won't be saved.", "Closing applicaion", "Yes", "No");
                if (dialogResult == DialogResult.OK)
                {
                    ok = true;
                }
            }
            else
            {
                ok = true;
            }
            if (ok)
            {
                this.starmainpage.CloseClient();
            }

        }

        /// <summary>
        /// Hands the bytes to the main page's visual printer, which opens them in its PDF viewer
        /// under the given file name.
        /// </summary>
        private async void LaunchPdf(byte[] rawBytes, string pdfFileName)
        {
            await this.starmainpage.ControlsVisualPrinter.LaunchPdfViewerFromBytes(rawBytes, pdfFileName);
        }

        /// <summary>
        /// Callback that GetImportDefs passes to the main page: it lists the import definitions in
        /// a dialog and runs the one the user selects.
        /// </summary>
        private void CallSelectImportDefWindow(string[] importdefs)
        {
            SelectImportDef selectimportdef = new SelectImportDef(importdefs);
            DialogPar par = new DialogPar
            {
                DialogType = DialogType.OkCancel,
                PrimaryButtonText = ResourceExtensions.GetLocalized("RunImportDef"),
                CancelButtonText = ResourceExtensions.GetLocalized("Close"),
                Title = ResourceExtensions.GetLocalized("RunOlapImport"),
                Height = 500,
                Content = selectimportdef,
                CanExecuteOkFunc = () =>
                {
                    // The run button stays disabled until a definition is selected, so the OK
                    // handler always has a name to pass on.
                    return !string.IsNullOrEmpty(selectimportdef.SelectedImportDefName);
                },
                OkPressedFunc = () =>
                {
                    // GetData is called before the import so that the dialog's data-file buffer is
                    // filled when selectimportdef_Closed reads it. The returned task is not
                    // awaited, so the dialog closes while the import is still running.
                    selectimportdef.GetData();
                    selectimportdef_Closed(selectimportdef, null);
                    return true;
                }
            };

            // Blocks the calling thread on Result until the dialog returns.
            var result = this.starmainpage.DialogService.ShowDialogWithResultAsync(par).Result;
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Ausstehend>")]
        private async Task<bool> selectimportdef_Closed(object sender, ManagedAutoResetEvent arIn)
        {
            // Runs only when the sender is the selection dialog and a definition is chosen; it
            // sends the import to the server with the target stored by GetImportDefs and shows the
            // outcome.
            SelectImportDef temp = sender as SelectImportDef;
            if (temp != null)
            {
                if (temp.SelectedImportDefName != null)
                {
                    this.importdatafilebuffer = temp.DataFileBuffer;
                    // The data-file flag is derived from the buffer, so an import without a chosen
                    // data file sends false together with a serialized null buffer.
                    this.importwithdatafile = (temp.DataFileBuffer != null);
                    // The buffer is packed with the binary mode of CompressAndSerializer before it
                    // goes to DoImport.
                    byte[] buffer = CompressAndSerializer.Serialize(this.importdatafilebuffer, CompressAndSerializer.ESerializerType.Binary);
                    string[] serverResult = await this.starmainpage.DoImport(temp.SelectedImportDefName,
                        this.importdbname,
                        this.importdbtype,
                        this.importcubeid,
                        this.importwithdatafile,
                        buffer);
                    // An empty first entry of the server result means success; otherwise that
                    // entry is appended to the failure text after a line break.
                    string meldung = String.IsNullOrEmpty(serverResult[0]) ? ResourceExtensions.GetLocalized("ImportSuccess") : ResourceExtensions.GetLocalized("ImportNoSuccess") + "\n" + serverResult[0];
                    // The cube is looked up again only to put its caption into the title; an
                    // unknown cube leaves the caption empty.
                    var cube = this.starmainpage.WcfConnector.StarHelper.GetStarCube(this.importdbname, this.importcubeid);

                    var par = new DialogPar
                    {
                        Title = ResourceExtensions.GetLocalized("OlapImport") + ": " + (cube?.Caption ?? ""),
                        Width = 600,
                        Content = meldung + "\n" +
                                    ResourceExtensions.GetLocalized("OpenProtocol"),
                        IsLocalized = true,
                        PrimaryButtonText = ResourceExtensions.GetLocalized("Protocol"),
                        DialogType = DialogType.OkCancel,
                        CanExecuteOkFunc = () => serverResult.Length > 1 && !string.IsNullOrEmpty(serverResult[1]),
                        OkPressedFunc = () =>
                        {
                            // The protocol button is enabled only when the server returned a
                            // second, non-empty entry; pressing it opens that protocol text in a
                            // scrollable read-only-sized text box inside a further dialog.
                            DialogPar par = new DialogPar
                            {
                                Title = ResourceExtensions.GetLocalized("OlapImport") + ":" + ResourceExtensions.GetLocalized("Protocol"),
                                Content = new TextBox { Text = serverResult[1], HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Auto },
                                DialogType = DialogType.Okay,
                                Width = 600,
                                Height = 800
                            };
                            var result = this.starmainpage.DialogService.ShowDialogWithResultAsync(par);
                            return true;
                        }
                    };

                    var resultgfg = await this.starmainpage.DialogService.ShowDialogWithResultAsync(par);
                }
            }
            // The wait handle, when a caller passes one, is signalled after the result dialog
            // closes, so a waiting thread resumes only after the user has seen the outcome.
            if (arIn != null)
                arIn.Set();
            return true;
        }
        /// <summary>
        /// Gets the impordefs(avaibla) of a cube.
        /// </summary>
        /// <param name="dbName">Name of the database of the cube.</param>
        /// <param name="dbIntType">Type of the database 1=tm3,2=oracle,3=mssql,4=mysql.</param>
        /// <param name="cubeNameOrId">Name or Id of the cube.</param>
        /// <returns>
        /// String array of the available ImportDefs.
        /// </returns>
        public string[] GetImportDefs(string dbName, int dbIntType, string cubeNameOrId)
        {
            // Stores the import target for the later dialog callback; the cube argument may be an
            // ID or a caption, and once the cube is found its real ID replaces what was passed.
            this.importdbname = dbName;
            this.importdbtype = dbIntType;
            this.importcubeid = cubeNameOrId;
            // Lookup by ID comes first and lookup by caption second, so an argument matching one
            // cube's ID and another cube's caption selects the cube by ID.
            CalvoVia.MetaInfos.StarCube cube = this.starmainpage.WcfConnector.StarHelper.AllStarCubes.GetCubeByID(cubeNameOrId);
            if (cube == null)
            {
                cube = this.starmainpage.WcfConnector.StarHelper.AllStarCubes.GetCubeByCaption(cubeNameOrId);
            }
            if (cube != null)
            {
                this.importcubeid = cube.CubeId.ID;
            }
            // The main page gets the original argument, not the resolved ID, together with the
            // callback that shows the selection dialog when definitions are found.
            return this.starmainpage.GetImportDefs(dbName, dbIntType, cubeNameOrId, true, new Action<string[]>(CallSelectImportDefWindow));
        }

        public void SendMail(string mailIn)
        {
            // Blank or whitespace-only text shows an error dialog instead of opening the mail
            // window.
            if (!string.IsNullOrWhiteSpace(mailIn))
            {
                this.starmainpage.CallEmailWindow(mailIn);
            }
            else
            {
                this.starmainpage.DialogService.ShowInfoDialogAsync("SendMail: No Parameter given", "OK", "LANRAVAN.starlight+");
            }
        }

        public void OpenUrl(string urlIn)
        {
            if (!string.IsNullOrWhiteSpace(urlIn))
            {
                // The test is a case-insensitive substring check, not a prefix check, so any text
                // that contains HTTP, FILE or FTP anywhere passes and is handed to the same window
                // that SendMail uses.
                if (urlIn.ToUpper().Contains("HTTP")
                    || urlIn.ToUpper().Contains("HTTPS")
                    || urlIn.ToUpper().Contains("FILE")
                    || urlIn.ToUpper().Contains("FTP"))
                {
                    this.starmainpage.CallEmailWindow(urlIn);
                }
                else
                {
                    this.starmainpage.DialogService.ShowInfoDialogAsync("OpenUrl: URL must start with HTTP, HTTPS, FILE or FTP", "OK", "LANRAVAN.starlight+");
                }
            }
            else
            {
                this.starmainpage.DialogService.ShowInfoDialogAsync("OpenUrl: No URL given", "OK", "LANRAVAN.starlight+");
            }
        }

        public void SetEnabled(string targetobjname, bool isenabled)
        {
            if (this.starmainpage != null)
            {
                PresBaseObj presbaseobj = starmainpage.GetObjByName(this.starmainpage.ActPage, targetobjname);
                if (presbaseobj != null)
                {
                    // The page object's Uid is the key into the static object list, whose entry
                    // holds the real control; only when that is a WPF Control are both the control
                    // and the page object's Enabled flag set, otherwise nothing changes.
                    System.Windows.Controls.Control sc =
                        ((StarObj)
                             StarMainPage.StarObjectInfoList[presbaseobj.Uid]).SilverlightControlOriginalFe as System.Windows.Controls.Control;
                    if (sc != null)
                    {
                        sc.IsEnabled = isenabled;
                        presbaseobj.Enabled = isenabled;
                    }
                }
                else
                {
                    String meldung = String.Format(ResourceExtensions.GetLocalized("UngueltigerObjektName"),
                                                   targetobjname);
                    this.starmainpage.DialogService.ShowInfoDialogAsync(meldung,
                                                                        "OK",
                                                                        "LANRAVAN.starlight+");
                }
            }
        }

        public void PrepareSetPage(string pagename, bool deferactivated)
        {
            // Looks the page up without loading it and, when it is a StarPage, marks the main page
            // as building a complete page; an unknown page leaves the flag unchanged.
            if (starmainpage.GetPageFromNameNoLoad(pagename) is StarPage)
            {
                starmainpage.BuildCompletePageInProgress = true;
            }
        }

        public void InvalidatePage(string pagename, bool deferactivated)
        {
            // Clears the Builded flag of the page's presentation page; the direct cast means a
            // name that resolves to some other page type throws, while an unknown name is ignored.
            StarPage starPage = (StarPage)starmainpage.GetPageFromNameNoLoad(pagename);
            if (starPage != null)
            {
                starPage.PresPage.Builded = false;
            }
        }

        public void InitCodePresentation(StarMainPage starmainpageIn)
        {
            // Binds this instance to the given main page: both main-page references, a fresh
            // page-object collection, the self reference and a new project manager built from that
            // page.
            this.starmainpage = starmainpageIn;
            this.prj = starmainpageIn;

            this.pobjscollection = new PObjects();
            this.pres = this;
            this.PrjManager = new PrjManager(starmainpageIn);
        }

        public string GetStarLightVersionNo()
        {
            return ApplicationInfoService.ApplicationVersion;
        }

        public string GetApplicationName()
        {
            return ApplicationInfoService.ApplicationName;
        }

        public string GetClientVersion()
        {
            // Returns the operating system's version number as text, not the client's own version.
            return Environment.OSVersion.Version.ToString();
        }
        public string GetClientOs()
        {
            // Returns the platform enumeration name of the operating system.
            return Environment.OSVersion.Platform.ToString();
        }
        public string GetStarLightVersionDate()
        {
            DateTime dt = AssemblyHelper.GetBuildDate(System.Reflection.Assembly.GetExecutingAssembly());
            return ClientVersion.VersionDate;
        }

        public string GetStarlightVersionNumber()
        {
            return GetStarLightVersionNo();
        }

        public int GetLanguageIndex()
        {
            // Same value as the LanguageIndex getter, read from the global project settings.
            return ProjectGloableSettings.LanguageIndex;
        }

        public string GetClientCulture()
        {
            // Two-letter ISO language code of the current culture, for example "de" for a German
            // culture.
            return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        }

        public string GetColCaption()
        {
            return "GetColCaption called";
        }

        public string GetRowCaption()
        {
            return "GetRowCaption called";
        }

        /// <summary>
        /// Async void, so the script continues before the language switch has finished.
        /// </summary>
        public async void SetLanguage(string langIn)
        {
            await this.starmainpage.SetUiLanguage(langIn);
        }

        public void MessageBoxShow(string messageIn)
        {
            // Logs the text before showing it, so the message also stays in the log after the
            // dialog is closed.
            Logger.Log("MessageBoxShow: " + messageIn);
            this.starmainpage.DialogService.ShowInfoDialogAsync(messageIn, "OK", "LANRAVAN.starlight+");
        }

        public VObjects GetPageObjects(string pagename)
        {
            // Always asks for a message when the page is not loaded.
            return GetPageObjects(pagename, true);
        }

        public object GetPageObject(string pagename, string name)
        {
            // Takes the object from the fresh VObjects by name; the InvalidPage dialog only
            // appears when GetPageObjects returns null, which its shown paths never do.
            object pageObject = null;
            VObjects vobjects = this.GetPageObjects(pagename, true);
            if (vobjects != null)
            {
                pageObject = vobjects[name];
            }
            else
            {
                string message = String.Format(ResourceExtensions.GetLocalized("InvalidPage"), pagename);
                this.starmainpage.DialogService.ShowInfoDialogAsync(message, "OK", "LANRAVAN.starlight+");
            }
            return pageObject;
        }

        public VObjects GetPageObjects(string pagename, bool messageifnotloaded)
        {
            // Builds the script view of a page: for each page object registered in the static
            // object list it adds the matching script object to a new VObjects and a PObject
            // wrapper to pobjscollection, and it reports missing or unloaded pages by dialog.
            VObjects vobjects = new VObjects();
            // The page-object collection is replaced before any check, so even a call that ends
            // early leaves pobjscollection empty.
            this.pobjscollection = new PObjects();
            Boolean loaded = false;
            // An empty name returns an empty collection; the dialog is shown only when
            // ShowScriptErrors is set.
            if (String.IsNullOrEmpty(pagename))
            {
                string message = String.Format(ResourceExtensions.GetLocalized("InvalidPageVB"), pagename);
                if (this.starmainpage.StarSettings.ShowScriptErrors)
                {
                    this.starmainpage.DialogService.ShowInfoDialogAsync(message, "OK", "LANRAVAN.starlight+");
                }
                return vobjects;
            }
            if (this.starmainpage == null)
            {
                return vobjects;
            }
            bool isLayoutPage = false;
            string actLayoutPagename = "";
            // Asking for the layout page by name (case-insensitive) switches the uid building to
            // the active page's name, because layout objects are looked up under the page that is
            // currently shown.
            if (this.starmainpage != null && this.starmainpage.ActPage != null && this.starmainpage.LayoutPage != null &&
                this.starmainpage.LayoutPage.PageName != null
                && this.starmainpage.LayoutPage.PageName.Text.ToUpper() == pagename.ToUpper())
            {
                isLayoutPage = true;
                actLayoutPagename = this.starmainpage.ActPage.PageName.Text;
            }
            try
            {
                Boolean exists = false;
                // Checks, without case, that the project lists the page. When it does not and
                // script errors are hidden, the method goes on and simply finds no loaded page.
                foreach (PageContent pc in this.starmainpage.PresProject.PageContents)
                {
                    if (pc.PageName.ToUpper() == pagename.ToUpper())
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists && this.starmainpage.StarSettings.ShowScriptErrors)
                {
                    this.starmainpage.DialogService.ShowInfoDialogAsync("Fehler im VB-Script bei GetVObjects - Seite '" +
                                                                        pagename +
                                                                        "' ist im Projekt nicht vorhanden oder auf 'IgnorePage' gesetzt!",
                                                                        "OK",
                                                                        "LANRAVAN.starlight+");
                    return vobjects;
                }
                StarPage starpage = null;
                PresPageS presPage = null;
                // Only a page whose presentation page exists counts as loaded; a page known to the
                // project but not yet built leaves loaded false and triggers the closing message.
                foreach (StarPage sp in this.starmainpage)
                {
                    if (sp.PageName.Text.ToUpper() == pagename.ToUpper())
                    {
                        PresPageS pres = sp.PresPage;

                        if (pres != null)
                        {
                            starpage = sp;
                            presPage = pres;
                            loaded = true;
                            break;
                        }
                    }
                }
                if (starpage != null)
                {
                    foreach (PresBaseObj pbo in presPage.PageObjects)
                    {
                        string uid = string.Empty;
                        // In compatible mode the key is the bare object uid; otherwise the page
                        // name is appended after a colon. Example: an object uid U on page P gives
                        // U in compatible mode and U:P otherwise.
                        if (starmainpage?.PresProject?.HandlePageControlsCompatibleToStarlight??false)
                        {
                            uid= pbo.ObjectUid(pagename);
                            if (isLayoutPage)
                            {
                                uid = pbo.ObjectUid(actLayoutPagename);
                            }                            
                        }
                        else
                        {
                            uid = pbo.ObjectUid(pagename) + ":" + pagename;
                            if (isLayoutPage)
                            {
                                uid = pbo.ObjectUid(actLayoutPagename) + ":" + actLayoutPagename;
                            }                        
                        }
                        bool exists2 = false;
                        try
                        {
                            // Objects missing from the static list are skipped; an exception from
                            // the lookup counts as not found.
                            exists2 = FindStarObject(uid, isLayoutPage);
                        }
                        catch (Exception)
                        {
                        }
                        if (exists2)
                        {
                            // Each type group reads its script object from a different member of
                            // the registered StarObj and stamps it with the lookup key as Uid
                            // before adding it; an entry whose object is not of the expected type
                            // is left out.
                            if (pbo.ObjectType == PresBaseObj.EObjectType.TableObj ||
                                pbo.ObjectType == PresBaseObj.EObjectType.AGGTableObj)
                            {
                                TableObj xmlo = ((StarObj)StarMainPage.StarObjectInfoList[uid]).LanravanObj as TableObj;
                                if (xmlo != null)
                                {
                                    xmlo.Uid = uid;
                                    vobjects.Add(xmlo);
                                }
                            }
                            else if (pbo.ObjectType == PresBaseObj.EObjectType.GraphObj ||
                                     pbo.ObjectType == PresBaseObj.EObjectType.AGGGraphObj)
                            {
                                GraphObj scg = ((StarObj)StarMainPage.StarObjectInfoList[uid]).LanravanObj as GraphObj;
                                if (scg != null)
                                {
                                    scg.Uid = uid;
                                    vobjects.Add(scg);
                                }
                            }
                            else if (pbo.ObjectType == PresBaseObj.EObjectType.TachoObject ||
                                     pbo.ObjectType == PresBaseObj.EObjectType.AGGTachoObj)
                            {
                                TachoObj acc = ((StarObj)StarMainPage.StarObjectInfoList[uid]).LanravanObj as TachoObj;
                                if (acc != null)
                                {
                                    acc.Uid = uid;
                                    vobjects.Add(acc);
                                }
                            }
                            else if (pbo.ObjectType == PresBaseObj.EObjectType.MapView ||
                                     pbo.ObjectType == PresBaseObj.EObjectType.AGGMapView)
                            {
                                MapObj smo = ((StarObj)StarMainPage.StarObjectInfoList[uid]).LanravanObj as MapObj;
                                if (smo != null)
                                {
                                    smo.Uid = uid;
                                    vobjects.Add(smo);
                                }
                            }
                            else if (pbo.ObjectType == PresBaseObj.EObjectType.LanravanReportObj)
                            {
                            }
                            else if (pbo.ObjectType == PresBaseObj.EObjectType.Tree ||
                                     pbo.ObjectType == PresBaseObj.EObjectType.CheckedListBox ||
                                     pbo.ObjectType == PresBaseObj.EObjectType.ListBox ||
                                     pbo.ObjectType == PresBaseObj.EObjectType.ComboBox ||
                                     pbo.ObjectType == PresBaseObj.EObjectType.ComboTree ||
                                     pbo.ObjectType == PresBaseObj.EObjectType.RadioButtonList ||
                                     pbo.ObjectType == PresBaseObj.EObjectType.ReportTableObject)
                            {
                                // List-like controls expose their ItemsObj; when it is missing a
                                // dialog names the object type and nothing is added for that
                                // object.
                                StarObj so = (StarObj)StarMainPage.StarObjectInfoList[uid];
                                if (so != null)
                                {
                                    if (so.ItemsObj == null)
                                    {
                                        string meldung = String.Format(ResourceExtensions.GetLocalized("ErrorItemsObj"),
                                                                       CalvoVia.Functions.EnumUtils.FirstName(pbo.ObjectType));
                                        this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
                                    }
                                    else
                                    {
                                        (so.ItemsObj as ItemsObj).Uid = uid;
                                        vobjects.Add(so.ItemsObj);
                                    }
                                }
                            }
                            else if (pbo.ObjectType == PresBaseObj.EObjectType.StarButtonObject)
                            {
                                StarButtonObj so = ((StarObj)StarMainPage.StarObjectInfoList[uid]).StarButtonObj;
                                if (so != null)
                                {
                                    so.Uid = uid;
                                    vobjects.Add(so);
                                }
                            }
                            else
                            {
                                // Types without a special case are added as the page object
                                // itself.
                                vobjects.Add(pbo);
                            }
                            // The PObject wrapper is added for every object found in the list,
                            // including the report type and items controls whose ItemsObj was
                            // missing, so pobjscollection can hold more entries than vobjects.
                            PObject pobj = new PObject(pbo);
                            this.pobjscollection.Add(pobj);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure during the walk is shown with the exception text; objects collected
                // before it stay in the result.
                string meldung = String.Format(ResourceExtensions.GetLocalized("ErrorVB"), e);
                this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
            }
            // Reading another page only works when that page was built in advance, so a page that
            // was never loaded gets this explanation, unless script errors are off or the caller
            // passed false.
            if (!loaded && this.starmainpage.StarSettings.ShowScriptErrors & messageifnotloaded)
            {
                this.starmainpage.DialogService.ShowInfoDialogAsync(
                  "Fehler im VB-Script bei GetVObjects - in LANRAVAN.starlight kann man auf andere als die aktuelle Seite nur zugreifen, wenn diese Seite die Option 'PrelaodOnStart' hat. Bitte setzen für :" + pagename, "OK", "LANRAVAN.starlight+");
            }

            // Kept as the last result so VObjs returns it until the next call.
            this.vobjscollection = vobjects;
            return vobjects;
        }

        /// <summary>
        /// Finds the star object.
        /// </summary>
        /// <param name="uidIn"></param>
        /// <param name="isLayoutPageIn"></param>
        /// <returns></returns>
        static private bool FindStarObject(string uidIn, bool isLayoutPageIn)
        {
            // True only when the static list exists and holds the key; the layout flag plays no
            // part in the test.
            if (StarMainPage.StarObjectInfoList != null)
            {
                if (StarMainPage.StarObjectInfoList.TryGetValue(uidIn, out IStarObj so))
                {
                    return true;
                }
            }
            return false;
        }
        public VObjects GetVObjects(string pagename)
        {
            return GetPageObjects(pagename);
        }

        private void ShowSubsetELements(StarDim seldim)
        {
        }

        public string SearchSubsets(string dimname)
        {
            // Clears the selected element, then logs and shows the ObsoletSearch message; it
            // always returns an empty string.
            selElement = null;
            var message = String.Format(ResourceExtensions.GetLocalized("ObsoletSearch"));
            Logger.Log(message);
            this.starmainpage.DialogService.ShowInfoDialogAsync(message, "OK", "LANRAVAN.starlight+");
            return "";
        }

        public void SetPageIfNotSet(string pagename)
        {
            // Compares page names without case and navigates only when they differ; it throws when
            // there is no active page.
            if (starmainpage.ActPage.PageName.Text.ToUpper() != pagename.ToUpper())
            {
                this.SetPage(pagename);
            }
        }
        public async void SetPage(string pagename)
        {
            Logger.Log($"START CodePresentation.SetPage");

            Boolean notloaded = false;
            // Looks the page up without loading it; an unknown name shows PageNotFound. Being
            // async void, the script continues before navigation has finished.
            StarPage page = (StarPage)this.starmainpage.GetPageFromNameNoLoad(pagename);
            if (page != null && !page.Builded)
            {
                notloaded = true;
            }
            if (page != null)
            {
                if (notloaded)
                {
                    Boolean ani = starmainpage.AllowPageAnimation;
                    await this.starmainpage.SetPageAsync(pagename, EPageCaller.General);
                }
                else
                {
                    await this.starmainpage.SetPageAsync(pagename, EPageCaller.General);
                }
                Logger.Log($"START CodePresentation.SetPage");
            }
            else
            {
                string meldung = String.Format(ResourceExtensions.GetLocalized("PageNotFound"), pagename);
                this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
            }
        }

        public void SetPageNoFlip(string pagename)
        {
            // Resolves the page without loading it and only reports PageNotFound when it is
            // missing.
            StarPage page = (StarPage)this.starmainpage.GetPageFromNameNoLoad(pagename);
            if (page == null)
            {
                string meldung = String.Format(ResourceExtensions.GetLocalized("PageNotFound"), pagename);
                this.starmainpage.DialogService.ShowInfoDialogAsync(meldung,
                                                                    "OK",
                                                                    "LANRAVAN.starlight+");
            }
        }

        public void PrintPDF()
        {
        }


        public void PrintPDF(string test)
        {
        }

        public async void ExportToExcel(string name)
        {
            // Looks the object up on the active page and exports it with both flags set to true;
            // an unknown name is ignored without a message.
            StarObj obj = this.starmainpage.GetStarObjByName(this.starmainpage.ActPage as StarPage, name);
            if (obj != null)
            {
                await obj.Export(name, true, true);
            }
        }

        public async void ExportToExcelDynamicOpen(string name, bool dynamic, bool openExcel)
        {
            // Same lookup as ExportToExcel, with the export flags taken from the caller.
            StarObj obj = this.starmainpage.GetStarObjByName(this.starmainpage.ActPage as StarPage, name);
            if (obj != null)
            {
                await obj.Export(name, dynamic, openExcel);
            }
        }

        public void SetDecimalPlaces(string objNameIn, int anzIn)
        {
            // Looks the object up on the active page by name; only a missing object produces the
            // UngueltigerObjektName dialog.
            StarObj obj = this.starmainpage.GetStarObjByName(this.starmainpage.ActPage as StarPage, objNameIn);
            if (obj != null)
            {
                // An object found without an LanravanObj throws here.
                obj.LanravanObj.SetDecimals(anzIn);
            }
            else
            {
                String meldung = String.Format(ResourceExtensions.GetLocalized("UngueltigerObjektName"),
                                              objNameIn);
                this.starmainpage.DialogService.ShowInfoDialogAsync(meldung,
                                                                    "OK",
                                                                    "LANRAVAN.starlight+");
            }
        }

        public void SetUltimateColBackColor(string objNameIn, int colIndexIn, string hexValueIn)
        {
            if (this.starmainpage != null)
            {
                // Needs both the StarObj and its LanravanObj; when either is missing the
                // invalid-name dialog is shown, and with no main page nothing happens at all.
                StarObj obj = this.starmainpage.GetStarObjByName(this.starmainpage.ActPage as StarPage, objNameIn);
                if (obj != null && obj.LanravanObj != null)
                {
                    obj.LanravanObj.SetUltimateColBackColor(colIndexIn, hexValueIn);
                }
                else
                {
                    String meldung = String.Format(ResourceExtensions.GetLocalized("UngueltigerObjektName"),
                                                  objNameIn);
                    this.starmainpage.DialogService.ShowInfoDialogAsync(meldung,
                                                                        "OK",
                                                                        "LANRAVAN.starlight+");
                }
            }
        }


        public void SetUltimateRowBackColor(string objNameIn, int rowIndexIn, string hexValueIn)
        {
            if (this.starmainpage != null)
            {
                StarObj obj = this.starmainpage.GetStarObjByName(this.starmainpage.ActPage as StarPage, objNameIn);
                // Shows the invalid-name dialog when the object or its LanravanObj is missing.
                if (obj == null || obj.LanravanObj == null)
                {
                    String meldung = String.Format(ResourceExtensions.GetLocalized("UngueltigerObjektName"),
                                                  objNameIn);
                    this.starmainpage.DialogService.ShowInfoDialogAsync(meldung,
                                                                        "OK",
                                                                        "LANRAVAN.starlight+");
                }
            }
        }

        public async void ScreenshotToPdf(bool loadPdfViewer)
        {
            // The viewer flag reaches the server action as the text "TRUE" or "FALSE" in its
            // Parameter.
            ServerAction sa = new ServerAction
            {
                Parameter = loadPdfViewer ? "TRUE" : "FALSE"
            };
            await this.starmainpage.LanravanActions.ScreenshotToPdf(sa);
        }

        public async void ScreenshotToPdf(string outputfilename)
        {
            // Passes the file name to the variant that shows a save dialog.
            await this.starmainpage.LanravanActions.ScreenshotToPdfWithSaveDialog(outputfilename);
        }
        /// <summary>
        /// Sets the scaling.
        /// </summary>
        /// <param name="objNameIn">The object name in.</param>
        /// <param name="scaleType">Type of the scale.</param>
        public void SetScaling(string objNameIn, StarAnalysisOptions.EScaleType scaleType)
        {
            // Unknown names show UngueltigerObjektName; found objects get the scale type passed
            // straight to their LanravanObj.
            StarObj obj = this.starmainpage.GetStarObjByName(this.starmainpage.ActPage as StarPage, objNameIn);
            if (obj != null)
            {
                obj.LanravanObj.SetScale(scaleType);

            }
            else
            {
                String meldung = String.Format(ResourceExtensions.GetLocalized("UngueltigerObjektName"),
                                              objNameIn);
                this.starmainpage.DialogService.ShowInfoDialogAsync(meldung,
                                                                    "OK",
                                                                    "LANRAVAN.starlight+");
            }
        }

        /// <summary>
        /// Exports the RelTable as csv file.
        /// </summary>
        /// <param name="targetName">Target name.</param>
        /// <param name="parameterAsFileName">Target file name.</param>
        /// <seealso cref="M:GalmeVo.WPF.Presentation.MainPage.StarMainPage.ExportRelTableAsCsv(System.String,System.String)" />
        public void ExportRelTableAsCsv(string targetName, string parameterAsFileName)
        {
            // Forwards both arguments unchanged to the main page's CSV export.
            this.starmainpage.ExportRelTableAsCsv(targetName, parameterAsFileName);
        }

        public double GetGaugeValue(StarLightLanravanObj mikobjs)
        {
            double result = 0.0;
            try
            {
                // The gauge value is the first column of the first data row. Example: a dataset
                // with one row whose first column holds 42.5 returns 42.5; no dataset or no rows
                // return 0.0, and any exception is logged and also gives 0.0.
                if (mikobjs.AllPowerData.StarDataset != null && mikobjs.AllPowerData.StarDataset.DataRows != null && mikobjs.AllPowerData.StarDataset.DataRows.Count > 0)
                {
                    return
                        result =
                            mikobjs.AllPowerData.StarDataset.DataRows[0].StarDataCols[0].Val;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Executes all active serial pdf definitions interactively
        /// </summary>
        public void ExecuteSerialPdfDefinitionWithGUI()
        {
            ExecuteSerialPdfDefinition("", "");
        }

        /// <summary>
        /// Executes a specific serial pdf definition
        /// </summary>
        /// <param name="pdfPrintDefName">Name of the pdf serial print definition to be executed</param>
        public void ExecuteSerialPdfDefinitionWithName(string pdfPrintDefName)
        {
            ExecuteSerialPdfDefinition(pdfPrintDefName, "");
        }

        /// <summary>
        /// Executes a serial pdf definition by group.
        /// </summary>
        /// <param name="pdfPrintDefName"></param>
        /// <param name="groupId">Name of the group of pdf serial print definition to be executed</param>
        public void ExecuteSerialPdfDefinitionWithNameAndGroup(string pdfPrintDefName, string groupId)
        {
            ExecuteSerialPdfDefinition(pdfPrintDefName, groupId);
        }

        /// <summary>
        /// Executes all active serial pdf definitions non-interactively
        /// </summary>
        public async void ExecuteSerialPdfDefinition(string pdfPrintDefName = "", string groupId = "")
        {
            // The print definitions are fetched from the server once and kept on the main page, so
            // later calls reuse them; when none exist the method does nothing.
            if (this.starmainpage.StarPresentationPagePrintDefinitions == null)
            {
                this.starmainpage.StarPresentationPagePrintDefinitions = await this.starmainpage.WcfConnector.GetPdfSerialDefinitionsAsync();
            }
            if (this.starmainpage.StarPresentationPagePrintDefinitions != null && this.starmainpage.StarPresentationPagePrintDefinitions.Count > 0)
            {
                // With neither a name nor a group the interactive dialog runs; when either is
                // given, ExecuteSerialPdfPrint runs with the definition name.
                if (string.IsNullOrEmpty(pdfPrintDefName) && string.IsNullOrEmpty(groupId))
                {
                    ServerAction serverAction = new ServerAction();
                    await this.starmainpage.LanravanActions.ExecuteSerialPdfPrintWithDialog(serverAction, this.starmainpage.DialogService);
                }
                else
                {
                    await this.starmainpage.LanravanActions.ExecuteSerialPdfPrint(pdfPrintDefName);
                }
            }
        }

        // ReSharper disable UnusedMember.Global
        public byte[] FromFile(String path)
        {
            // Returns null instead of throwing when the file is missing, so callers must test for
            // null.
            if (!File.Exists(path))
                return null;
            return File.ReadAllBytes(path);
        }

        public string GetExtension(string filename)
        {
            // Blank names give an empty string; otherwise Path.GetExtension returns the extension
            // with its dot, for example ".pdf" for "a.pdf".
            if (String.IsNullOrWhiteSpace(filename))
            {
                return "";
            }
            // ReSharper restore UnusedMember.Global
            return Path.GetExtension(filename);
        }

        public string Chr(int code)
        {
            string outString = "";
            // Only code 160 is supported and maps to a line feed; every other code shows a dialog
            // and returns an empty string.
            if (code == 160)
            {
                outString = "\n";
            }
            else
            {
                starmainpage.DialogService.ShowInfoDialogAsync("CHR Function with invalid chararcter " + code.ToString(), "OK", "LANRAVAN.starlight+");
            }
            return outString;
        }

        public string CurrentPageName()
        {
            // Throws when there is no active page, unlike PageName, which returns null.
            return starmainpage.ActPage.PageName.Text;
        }

        public bool ReLogin(string db, string user, string pw)
        {
            return true;
        }

        [Obsolete("This method is not supported anymore.")]
        public void CallXlRReport(string filepath)
        {
        }


        public void PrintPDFQeue()
        {
        }

        public async void CallUltimateExcelForAllTablesAndUltimateTables(object sender, bool inworksheets)
        {
            try
            {
                // The sender must be a StarButtonObj; any other sender gives a null StarObj, the
                // call fails, and the catch only logs the error.
                StarObj starobj = (sender as StarButtonObj).StarObj;
                ServerAction serverAction = new ServerAction();

                ServerAction sa = new ServerAction
                {
                    TargetName = ""
                };
                bool rpt = true;
                bool rpe = true;

                // The workbook is built from the button's StarObj with an empty target name;
                // inworksheets is passed through as the last argument.
                await starobj.CreateXlsFile(this.starmainpage.WcfConnector, sender, sa, rpt, rpe, true, true, false, true, inworksheets);
            }
            catch (Exception)
            {
                Log("Fehler beim Aufruf von CallUltimateExcelForAllTablesAndUltimateTables");
            }
        }

        // ReSharper disable UnusedMember.Global
        /// <summary>
        /// Sends a pdf to the WCF server.
        /// </summary>
        /// <param name="pdfFullPathFileName">Full pathe to the local pdf file</param>
        public void SendPdf(string pdfFullPathFileName)
        {
            SendPdf(pdfFullPathFileName, "", "");
        }

        /// <summary>
        /// Sends all pdf files in a local folder to the WCF server.
        /// </summary>
        /// <remarks>
        /// Files will be saved in group: SyreVoGlobal.
        /// </remarks>
        /// <param name="localPdfFolder">Full path to the local folder containing pdf files</param>
        /// <param name="maxFiles">Number of files to be sent</param>
        public void SendAllPdfFiles(string localPdfFolder, int maxFiles = 99)
        {
            SendAllPdf(localPdfFolder, "", "", maxFiles);
        }

        public void SendFile(string filePathIn)
        {
            SendFileToRepository(filePathIn, "", "");
        }

        public async void SendPdf(string pdfFullPathFileName, string userIdIn, string groupIdIn)
        {
            if (this.starmainpage == null)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(pdfFullPathFileName))
            {
                string meldung = ResourceExtensions.GetLocalized("PdfNotGiven");
                this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
                return;
            }

            if (File.Exists(pdfFullPathFileName))
            {
                try
                {
                    // Reads the whole file into memory before sending; a missing main page returns
                    // silently and a blank path shows PdfNotGiven.
                    FileInfo fileInfo = new FileInfo(@pdfFullPathFileName);
                    FileStream fs = fileInfo.OpenRead();
                    BinaryReader br = new BinaryReader(fs);
                    byte[] bytes = br.ReadBytes((Int32)fs.Length);
                    br.Close();
                    fs.Close();

                    // The file bytes are serialized with the binary mode of CompressAndSerializer,
                    // as the repository write expects, and only the file name, not the folder, is
                    // sent.
                    byte[] serializedBytes = CompressAndSerializer.Serialize(bytes, CompressAndSerializer.ESerializerType.Binary);
                    var fileName = Path.GetFileName(@pdfFullPathFileName);

                    this.starmainpage.SetBusyIndicator("SendPdfFile");
                    await this.starmainpage.WcfServerFunctions.WriteRepositoryFile(fileName, ExcelBaseObj.EDocumentType.LanravanTransfer, groupIdIn, userIdIn, serializedBytes);
                    // The write reports its outcome through LastServerResult on the main page,
                    // read right after the await; both result dialogs use the file name as title.
                    if (this.starmainpage.LastServerResult == EServerResult.Ok)
                    {
                        string meldung = String.Format(ResourceExtensions.GetLocalized("PdfSuccessWritten"));
                        this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", fileName);
                    }
                    else
                    {
                        string meldung = String.Format(ResourceExtensions.GetLocalized("PdfNotWritten"));
                        this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", fileName);
                    }
                }
                catch (Exception ex)
                {
                    GeneralControlsHelper.WriteToDebugWithoutThrow(ex);
                }
                finally
                {
                    // The busy indicator set before the upload is cleared in finally, so it goes
                    // away even when reading or sending throws.
                    this.starmainpage.ClearBusyIndicator();
                }
            }
            else
            {
                string meldung = String.Format(ResourceExtensions.GetLocalized("PdfNotFound"), pdfFullPathFileName);
                this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
            }
        }

        public async void SendAllPdf(string folderPathIn, string userIdIn, string groupIdIn, int maxFilesIn)
        {
            if (this.starmainpage == null)
            {
                return;
            }
            // Checks come in order: a file limit below 1, a blank folder, a missing folder, then a
            // folder without PDF files, each ending with its own message.
            if (maxFilesIn < 1)
            {
                string meldung = ResourceExtensions.GetLocalized("MaxFilesIsZero");
                this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
                return;
            }
            if (string.IsNullOrWhiteSpace(folderPathIn))
            {
                string meldung = ResourceExtensions.GetLocalized("FolderNotGiven");
                this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
                return;
            }
            if (Directory.Exists(folderPathIn))
            {
                // Only files with the .pdf pattern in the folder itself are taken;
                // Directory.GetFiles does not search subfolders.
                string[] localFilesInFolder = Directory.GetFiles(folderPathIn, "*.pdf");
                if (localFilesInFolder.Length == 0)
                {
                    string meldung = ResourceExtensions.GetLocalized("NoPdfFilesFoundInPath");
                    this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
                    return;
                }
                int sentFiles = 0;
                foreach (string pdfFullPathFileName in localFilesInFolder)
                {
                    try
                    {
                        FileInfo fileInfo = new FileInfo(@pdfFullPathFileName);
                        FileStream fs = fileInfo.OpenRead();
                        BinaryReader br = new BinaryReader(fs);
                        byte[] bytes = br.ReadBytes((Int32)fs.Length);
                        br.Close();
                        fs.Close();

                        byte[] serializedBytes = CompressAndSerializer.Serialize(bytes, CompressAndSerializer.ESerializerType.Binary);
                        var fileName = Path.GetFileName(@pdfFullPathFileName);
                        this.starmainpage.SetBusyIndicator(string.Format("Sending PDF file {0} ...", fileName));
                        await this.starmainpage.WcfServerFunctions.WriteRepositoryFile(fileName, ExcelBaseObj.EDocumentType.LanravanTransfer, groupIdIn, userIdIn, serializedBytes);
                        // A server result other than Ok stops the loop. Example: with a limit of 2
                        // and five files, the loop stops after the second successful upload.
                        if (this.starmainpage.LastServerResult != EServerResult.Ok)
                        {
                            break; // stop sending if something went wrong
                        }
                        else
                        {
                            sentFiles++;
                            if (sentFiles == maxFilesIn)
                            {
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A file that fails to read or send is logged and skipped without being
                        // counted, and the loop goes on with the next file.
                        GeneralControlsHelper.WriteToDebugWithoutThrow(ex);
                    }
                }
                this.starmainpage.ClearBusyIndicator();
                // The closing message depends on the last server result, not on the count; the
                // success text uses the singular form only when exactly one file was sent.
                if (this.starmainpage.LastServerResult == EServerResult.Ok)
                {
                    string meldung = sentFiles == 1
                        ? String.Format(ResourceExtensions.GetLocalized("PdfAllSuccessWrittenSingle"), sentFiles)
                        : String.Format(ResourceExtensions.GetLocalized("PdfAllSuccessWrittenMulti"), sentFiles);
                    this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
                }
                else
                {
                    string meldung = String.Format(ResourceExtensions.GetLocalized("PdfAllSuccessWrittenMultiFailed"), sentFiles);
                    this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
                }
            }
            else
            {
                string meldung = String.Format(ResourceExtensions.GetLocalized("FolderNotFound"), folderPathIn);
                this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
            }
        }

        public async void SendFileToRepository(string fileNameIn, string userIdIn, string groupIdIn)
        {
            if (this.starmainpage == null)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(fileNameIn))
            {
                string meldung = String.Format(ResourceExtensions.GetLocalized("FileNotGiven"));
                this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
                return;
            }

            if (File.Exists(fileNameIn))
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(@fileNameIn);
                    FileStream fs = fileInfo.OpenRead();
                    BinaryReader br = new BinaryReader(fs);
                    byte[] bytes = br.ReadBytes((Int32)fs.Length);
                    br.Close();
                    fs.Close();

                    byte[] serializedBytes = CompressAndSerializer.Serialize(bytes, CompressAndSerializer.ESerializerType.Binary);
                    var fileName = Path.GetFileName(@fileNameIn);
                    // Sent as a plain File document rather than as a transfer; only a successful
                    // write shows a message, and errors are only logged.
                    ExcelBaseObj.EDocumentType docType = ExcelBaseObj.EDocumentType.File;

                    await this.starmainpage.WcfServerFunctions.WriteRepositoryFile(fileName, docType, groupIdIn, userIdIn, serializedBytes);
                    if (this.starmainpage.LastServerResult == EServerResult.Ok)
                    {
                        string meldung = String.Format(ResourceExtensions.GetLocalized("FileSuccessWritten"));
                        this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                }
            }
            else
            {
                string meldung = String.Format(ResourceExtensions.GetLocalized("FileNotFound"), fileNameIn);
                this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
            }
        }

        public void SendPdfByGroup(string pdfFullPathFileName, string groupId)
        {
            SendPdf(pdfFullPathFileName, "", groupId);
        }

        public void SendPdfByUser(string pdfFullPathFileName, string userId)
        {
            SendPdf(pdfFullPathFileName, userId, "");
        }

        public void SendFileByUser(string fileFullPathFileName, string userId)
        {
            SendFileToRepository(fileFullPathFileName, userId, "");
        }

        public void SendFileByGroup(string fileFullPathFileName, string groupId)
        {
            SendFileToRepository(fileFullPathFileName, "", groupId);
        }

        private static byte[] GetBytes(string str)
        {
            // Copies the string's UTF-16 code units as raw bytes, two per character. Example: "ab"
            // becomes 4 bytes.
            byte[] bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        public void ShowPdf(string pdfFileName)
        {
            ShowPdf(pdfFileName, "");
        }

        public void ShowPdfExternal(string pdfFileName)
        {
            ShowPdfFileFromRepository(pdfFileName, "");
        }

        public void ShowFile(string filenameIn)
        {
            // Despite its name, the variable holds the file name; a name ending in .pdf (any case)
            // opens in the built-in viewer, and anything else goes to the external-program path.
            string extension = Path.GetFileName(filenameIn);
            if (!string.IsNullOrEmpty(extension) && extension.ToUpper().EndsWith(".PDF"))
            {
                ShowPdf(filenameIn, "");
            }
            else
            {
                ShowFileFromRepository(filenameIn, "");
            }
        }

        public void ShowFileByGroupId(string filenameIn, string groupIdIn)
        {
            string extension = Path.GetFileName(filenameIn);
            if (!string.IsNullOrEmpty(extension) && extension.ToUpper().EndsWith(".PDF"))
            {
                ShowPdf(filenameIn, groupIdIn);
            }
            else
            {
                ShowFileFromRepository(filenameIn, groupIdIn);
            }
        }

        /// <summary>
        /// Without a group, the shared group "SyreVoGlobal" is used. The document must come
        /// back with RawBytes, or a not-found dialog is shown.
        /// </summary>
        public async void ShowPdf(string pdfFileName, string groupIdIn)
        {
            if (string.IsNullOrWhiteSpace(pdfFileName))
            {
                string meldung = String.Format(ResourceExtensions.GetLocalized("PdfNotGiven"));
                this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
                return;
            }
            string groupId = "SyreVoGlobal";
            if (!string.IsNullOrWhiteSpace(groupIdIn))
            {
                groupId = groupIdIn;
            }
            ExcelBaseObj excelBaseObj = new ExcelBaseObj
            {
                DocumentType = ExcelBaseObj.EDocumentType.Pdf,
                DocumentName = pdfFileName,
                GroupID = groupId
            };
            // The server returns a new document object that replaces the request; its RawBytes
            // decide between showing the PDF and the not-found dialog.
            excelBaseObj = await this.starmainpage.WcfServerFunctions.CallGetDocument(excelBaseObj);
            if (excelBaseObj.RawBytes != null)
            {
                try
                {
                    LaunchPdf(excelBaseObj.RawBytes, pdfFileName);
                }
                catch (Exception ex)
                {
                    GeneralControlsHelper.WriteToDebugWithoutThrow(ex);
                }
            }
            else
            {
                this.starmainpage.DialogService.ShowInfoDialogAsync(string.Format(ResourceExtensions.GetLocalized("FileNotFound"), pdfFileName), "OK", "LANRAVAN.starlight+");
            }
        }

        private async void LaunchFile(byte[] rawBytes, string fileNameIn)
        {
            // The file goes to the temp folder under its bare name; File.Create truncates an
            // existing file of the same name, so an earlier download is overwritten.
            string path = XylonaHelper.GetTempPath();
            path += Path.GetFileName(fileNameIn);
            FileStream fs = File.Create(path);
            fs.Write(rawBytes, 0, rawBytes.Length);
            fs.Close();
            if (File.Exists(path))
            {
                try
                {
                    // The path is quoted so that names with spaces reach explorer.exe as one
                    // argument, which opens it with the program registered for its type.
                    Process.Start(new ProcessStartInfo { FileName = "explorer.exe", Arguments = "\"" + path + "\"" });
                }
                catch (Exception)
                {
                    String mess = ResourceExtensions.GetLocalized("FileOpenError") + path;
                    this.starmainpage.DialogService.ShowInfoDialogAsync(mess,
                                                                        "OK",
                                                                        "LANRAVAN.starlight+");
                }
            }
            else
            {
                this.starmainpage.DialogService.ShowInfoDialogAsync(string.Format(ResourceExtensions.GetLocalized("FileNotFound"), path), "OK", "LANRAVAN.starlight+");
            }
        }

        public async void ShowFileFromRepository(string fileNameIn, string groupIdIn)
        {
            if (string.IsNullOrWhiteSpace(fileNameIn))
            {
                string meldung = String.Format(ResourceExtensions.GetLocalized("FileNotGiven"));
                this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
                return;
            }
            string groupId = "SyreVoGlobal";
            if (!string.IsNullOrWhiteSpace(groupIdIn))
            {
                groupId = groupIdIn;
            }
            // Fetched as a File document; the downloaded name, not the requested one, decides the
            // temp file name.
            ExcelBaseObj excelBaseObj = new ExcelBaseObj
            {
                DocumentType = ExcelBaseObj.EDocumentType.File,
                DocumentName = fileNameIn,
                GroupID = groupId
            };
            excelBaseObj = await this.starmainpage.WcfServerFunctions.CallGetDocument(excelBaseObj);
            if (excelBaseObj.RawBytes != null)
            {
                try
                {
                    LaunchFile(excelBaseObj.RawBytes, excelBaseObj.DocumentName);
                }
                catch (Exception ex)
                {
                    GeneralControlsHelper.WriteToDebugWithoutThrow(ex);
                }
            }
            else
            {
                this.starmainpage.DialogService.ShowInfoDialogAsync(string.Format(ResourceExtensions.GetLocalized("FileNotFound"), fileNameIn), "OK", "LANRAVAN.starlight+");
            }
        }

        public async void ShowPdfFileFromRepository(string fileNameIn, string groupIdIn)
        {
            if (string.IsNullOrWhiteSpace(fileNameIn))
            {
                string meldung = String.Format(ResourceExtensions.GetLocalized("FileNotGiven"));
                this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
                return;
            }
            string groupId = "SyreVoGlobal";
            if (!string.IsNullOrWhiteSpace(groupIdIn))
            {
                groupId = groupIdIn;
            }
            // Same as ShowFileFromRepository but requested as a Pdf document; the result opens in
            // an external program rather than in the built-in viewer.
            ExcelBaseObj excelBaseObj = new ExcelBaseObj
            {
                DocumentType = ExcelBaseObj.EDocumentType.Pdf,
                DocumentName = fileNameIn,
                GroupID = groupId
            };
            excelBaseObj = await this.starmainpage.WcfServerFunctions.CallGetDocument(excelBaseObj);
            if (excelBaseObj.RawBytes != null)
            {
                try
                {
                    LaunchFile(excelBaseObj.RawBytes, excelBaseObj.DocumentName);
                }
                catch (Exception ex)
                {
                    GeneralControlsHelper.WriteToDebugWithoutThrow(ex);
                }
            }
            else
            {
                this.starmainpage.DialogService.ShowInfoDialogAsync(string.Format(ResourceExtensions.GetLocalized("FileNotFound"), fileNameIn), "OK", "LANRAVAN.starlight+");
            }
        }

        public string ScreenSizeHeight()
        {
            // The screen and browser height and the screen width always return "0".
            return "0";
        }

        public string BrowserSizeHeight()
        {
            return "0";
        }

        public string ScreenSizeWidth()
        {
            return "0";
        }

        public string BrowserSizeWidth()
        {
            string width = "0";
            try
            {
                // Reads the main window's actual width and formats it as text; any failure, such
                // as no main window, keeps "0".
                width = Convert.ToString(Application.Current.MainWindow.ActualWidth);
            }
            catch (Exception)
            {
            }
            return width;
        }

        public void CallAyncFunction(CallAssureDataDelegate asyncdelegateIn, CallAssureDataDelegate continuedelegateIn, params string[] stringparams)
        {
            // Passes both delegates and the parameters straight to the main page.
            starmainpage.CallAyncFunction(asyncdelegateIn, continuedelegateIn, stringparams);
        }

        public void AssureActualData(CallAssureDataDelegate delegateIn, params StarLightLanravanObj[] mikobjs)
        {
            if (this.prj == null)
            {
                this.prj = this.starmainpage;
            }
            String name = "";
            // Every object passed in is marked as filled with data, and their names are joined
            // with a trailing semicolon each, for example "A;B;", which goes to the batch run as
            // its label.
            foreach (StarLightLanravanObj mikobjsel in mikobjs)
            {
                mikobjsel.FilledWidthData = true;
                name = name + mikobjsel.Name + ";";
            }
            // A call made while a previous one is still setting up returns here, after marking its
            // objects but before any work is queued.
            if (blocked)
            {
                return;
            }
            blocked = true;
            ManagedAutoResetEvent delegatereset = new ManagedAutoResetEvent(false);
            int resetcount = 0;

            List<IStarServerAction> list = new List<IStarServerAction>();

            // Each pending batched action aimed at one of the objects, not done and not yet
            // called, gets a fresh wait handle; every batched action goes into the list whether or
            // not it got one.
            foreach (var ssa in this.prj.BuildActions.BatchedServerActions)
            {
                foreach (StarLightLanravanObj mikobjsel in mikobjs)
                {
                    if (mikobjsel.Name == ssa.ServerAction.TargetName)
                    {
                        if (!ssa.ServerAction.Done && !ssa.ServerAction.Called)
                        {
                            ssa.ServerAction.ManagedAutoResetEvent = new ManagedAutoResetEvent(false);
                            resetcount++;
                            break;
                        }
                    }
                }
                list.Add(ssa);
            }

            var log1 = "... VB AssureActualData 3 " + this.prj.BuildActions.BatchedServerActions.Count + " with flags=" + resetcount;
            // The server work runs on a thread-pool thread, which first takes the settings culture
            // so that numbers and dates are formatted as on the UI thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(delegate (object state)
            {
                Funcs.SetCulture(this.starmainpage.StarSettings.Culture);

                log1 = "... VB AssureActualData 4 " + this.prj.BuildActions.BatchedServerActions.Count + " with flags=" + resetcount;

                this.prj.BuildActions.ExecuteBatchServerActions(false, "AssureActualData", name, list);

                int resetcount2 = 0;
                foreach (var so in list)
                {
                    if (((StarServerAction)so).ServerAction.ManagedAutoResetEvent != null)
                    {
                        resetcount2++;
                    }
                }

                log1 = ".... Wait for assurestart2  listcount=" + list.Count + "  resetcount2=" + resetcount2;

                // The worker waits on each handle in list order until every targeted action has
                // been signalled; if one never is, the worker stays blocked and the delegate never
                // runs.
                foreach (var so in list)
                {
                    if (((StarServerAction)so).ServerAction.ManagedAutoResetEvent != null)
                    {
                        log1 = ".WaitOne for sa " + ((StarServerAction)so).ServerAction.TargetName + " ..." + ((StarServerAction)so).ServerAction.Done;
                        ((StarServerAction)so).ServerAction.ManagedAutoResetEvent.WaitOne();
                        log1 = ". OK WaitOne for sa " + ((StarServerAction)so).ServerAction.TargetName + " ...";
                    }
                }

                Logger.Log("Set DelegeateReset");

                delegatereset.Set();

                if (delegateIn != null)
                {
                    Logger.Log("assw call delegatein");

                    // The delegate runs through the dispatcher on the UI thread, since it usually
                    // touches controls.
                    this.prj.Dispatcher.BeginInvoke((Func<object>)(() =>
                                          {
                                              return delegateIn.Invoke();
                                          }));
                }
            }));
            blocked = false;
        }

        // ReSharper restore UnusedMember.Global
        public String LanravanText(string dbid, string cubename, params string[] elements)
        {
            ArrayList al = new ArrayList();
            foreach (String str in elements)
            {
                al.Add(str);
            }
            // Fetching text directly is not supported; it shows the NoAsync message with the
            // function name and returns an empty string.
            CallAsyncError("LanravanText");
            return "";
        }

        public void CallAsyncError(string function)
        {
            string message = String.Format(ResourceExtensions.GetLocalized("NoAsync"), function);
            this.starmainpage.DialogService.ShowInfoDialogAsync(message, "OK", "LANRAVAN.starlight+");
        }

        public Double LanravanData(string dbid, string cubename, string options, params string[] elements)
        {
            ArrayList al = new ArrayList();
            foreach (String str in elements)
            {
                al.Add(str);
            }
            // Both LanravanData overloads show the NoAsync message and return 0.0.
            CallAsyncError("LanravanData");
            return 0.0;
        }

        public Double LanravanData(string cubename, string options, params string[] elements)
        {
            ArrayList al = new ArrayList();
            foreach (String str in elements)
            {
                al.Add(str);
            }
            CallAsyncError("LanravanData");
            return 0.0;
        }

        public DataTable GetBaseValueTable(string table)
        {
            DataTable dt = null;
            if (this.starmainpage.PresProject.BaseValueTables != null)
            {
                try
                {
                    // Copies a project base-value table into a DataTable with up to four columns,
                    // as many as NrCols says. Example: NrCols 2 gives columns ColName1 and
                    // ColName2, and each row gets Col1 and Col2.
                    BaseValueTableItems myTable = this.starmainpage.PresProject.BaseValueTables[table];
                    if (myTable != null)
                    {
                        dt = new DataTable(table);
                        if (myTable.NrCols > 0)
                        {
                            dt.Columns.Add(new DataColumn(myTable.ColName1));
                        }
                        if (myTable.NrCols > 1)
                        {
                            dt.Columns.Add(new DataColumn(myTable.ColName2));
                        }
                        if (myTable.NrCols > 2)
                        {
                            dt.Columns.Add(new DataColumn(myTable.ColName3));
                        }
                        if (myTable.NrCols > 3)
                        {
                            dt.Columns.Add(new DataColumn(myTable.ColName4));
                        }
                        foreach (BaseValueTableItem bvi in myTable.Items)
                        {
                            DataRow dr = dt.NewRow();
                            if (myTable.NrCols > 0)
                            {
                                dr[0] = bvi.Col1;
                            }
                            if (myTable.NrCols > 1)
                            {
                                dr[1] = bvi.Col2;
                            }
                            if (myTable.NrCols > 2)
                            {
                                dr[2] = bvi.Col3;
                            }
                            if (myTable.NrCols > 3)
                            {
                                dr[3] = bvi.Col4;
                            }
                            dt.Rows.Add(dr);
                        }
                    }
                    // AcceptChanges marks every added row as unchanged; when the table lookup gave
                    // null, this call fails, the catch swallows it and the method returns null.
                    dt.AcceptChanges();
                }
                catch (Exception)
                {
                }
            }
            return dt;
        }

        public void MsgBox(string sMessage)
        {
            this.starmainpage.DialogService.ShowInfoDialogAsync(sMessage, "OK", "LANRAVAN.starlight+");
        }


        public void CallXylonaRepositorySheet(string xylonaFileName)
        {
            // Both repository entry points share one loader; the flag selects the Xlreport
            // document type and its credentials.
            CallXylonaOrXlrRepositorySheet(xylonaFileName, false);
        }

        public void CallXlreportRepositorySheet(string fileNameIn)
        {
            CallXylonaOrXlrRepositorySheet(fileNameIn, true);
        }

        public void OpenLocalExcelSheetWithXylona(string xylonaFileName)
        {
            // Both public local-file entry points, whose names differ only in the case of one
            // letter, lead to the same private method.
            CallXylonaSheetFromFileSystem(xylonaFileName);
        }

        public void CallXylonaSheetFromFilesystem(string xylonaFileName)
        {
            CallXylonaSheetFromFileSystem(xylonaFileName);
        }

        private void CallXylonaSheetFromFileSystem(String fileNameIn)
        {
            if (File.Exists(fileNameIn))
            {

                try
                {
                    // A local sheet opens with empty credentials and server data and with the
                    // report flag off.
                    string cryptpw = "";
                    string server = "";
                    string serverurl = "";
                    string utfCryptPw = "";

                    Logger.Log("CallXylonaSheetFromFileSystem");
                    XylonaHelper.CallXylona(null, this.starmainpage, EExcelDocOpenType.LanravanRepository, fileNameIn, cryptpw, server, serverurl,
                            false, utfCryptPw);
                }
                catch (Exception ex)
                {
                    GeneralControlsHelper.WriteToDebugWithoutThrow(ex);
                }
            }
            else
            {
                // The literal text is passed to the localizer as its key.
                string meldung = ResourceExtensions.GetLocalized("Xylona-Sheet nicht gefunden!");
                this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
            }
        }

        /// <summary>
        /// Loads a sheet from the repository and opens it from the temp folder. The group is taken
        /// from the user's first group once the user has any groups; otherwise "SyreVoGlobal"
        /// stays.
        /// </summary>
        private async void CallXylonaOrXlrRepositorySheet(String fileNameIn, bool isXlreportIn)
        {
            ExcelBaseObj excelBaseObj = new ExcelBaseObj
            {
                DocumentType = ExcelBaseObj.EDocumentType.ExcelSheet,
                LoadSheetFromSyreVoRepository = true,
                DocumentName = fileNameIn,
                GroupID = "SyreVoGlobal"
            };
            if (isXlreportIn)
            {
                excelBaseObj.DocumentType = ExcelBaseObj.EDocumentType.Xlreport;
            }
            String cryptpw = "";
            String server = "";
            String serverurl = "";
            string utfCryptPw = "";

            // Group, credentials and server data are taken only when the user belongs to at least
            // one group; otherwise the request keeps the default group and every credential stays
            // empty.
            UserInfos userInfos = this.starmainpage.UserInfos;
            if (userInfos.UserGroups != null && userInfos.UserGroups.Count > 0)
            {
                excelBaseObj.GroupID = userInfos.UserGroups[0];
                cryptpw = userInfos.Cryptpw;

                if (isXlreportIn)
                {
                    // An Xlreport sheet uses the OLAP password, while a plain sheet keeps the
                    // crypt password and, when present, also gets the encoded password from
                    // UserData.
                    cryptpw = userInfos.Olappw;
                }

                if (!isXlreportIn && userInfos.UserData != null && userInfos.UserData.ContainsKey("pw"))
                {
                    string userPasswordCrypt = userInfos.UserData["pw"];
                    if (!string.IsNullOrEmpty(userPasswordCrypt))
                    {
                        utfCryptPw = userPasswordCrypt;
                    }
                }

                server = userInfos.Server;

                serverurl = userInfos.ServerUrl;
                // Only a server URL starting with "net." is passed on; any other URL is replaced
                // by an empty string.
                if (!serverurl.StartsWith("net."))
                {
                    serverurl = "";
                }
            }
            excelBaseObj = await this.starmainpage.WcfServerFunctions.CallGetDocument(excelBaseObj);
            if (excelBaseObj.RawBytes != null)
            {
                try
                {
                    // The sheet is written to the temp folder under its document name, overwriting
                    // any file with that name, and the stream's Name gives the full path that is
                    // opened.
                    FileStream fs = File.Create(XylonaHelper.GetTempPath() + Path.GetFileName(excelBaseObj.DocumentName));
                    fs.Write(excelBaseObj.RawBytes, 0, excelBaseObj.RawBytes.Length);
                    fs.Close();
                    string path = fs.Name;
                    Logger.Log("CallXylonaOrXlrRepositorySheet");
                    // When the server returns no bytes nothing is shown; failures while writing or
                    // opening show the exception message.
                    XylonaHelper.CallXylona(null, this.starmainpage, EExcelDocOpenType.LanravanRepository, path, cryptpw, server, serverurl, isXlreportIn, utfCryptPw);
                }
                catch (Exception exception)
                {
                    this.starmainpage.DialogService.ShowInfoDialogAsync(exception.Message,
                                                                       "OK",
                                                                       "LANRAVAN.starlight+");
                }
            }
        }

        public async void CallObjectDesigner(string name, bool showThemePanel = false)
        {
            // The server decides whether the user may start the designer; without permission only
            // a message is shown.
            if (await this.starmainpage.WcfConnector.CanUserLaunchAdhoc())
            {
                ServerAction sa = new ServerAction();
                await this.starmainpage.CallAdhocAnalysis(sa, name, !showThemePanel, false, (Int32)GraphicalDashboardContainer.EAdhocColorPalettePanel.Global);
            }
            else
            {
                this.starmainpage.DialogService.ShowInfoDialogAsync("You do not have permission to use CallObjectDesigner", "OK", "LANRAVAN.starlight+");
            }
        }
        public async void CallObjectDesigner(string name, bool showThemePanel = false, bool showPublicThemes = true)
        {
            if (await this.starmainpage.WcfConnector.CanUserLaunchAdhoc())
            {
                // Public themes select the global colour palette, otherwise the local one; the
                // theme panel flag is passed inverted.
                Int32 globalColorPalette = (showPublicThemes ? (Int32)GraphicalDashboardContainer.EAdhocColorPalettePanel.Global : (Int32)GraphicalDashboardContainer.EAdhocColorPalettePanel.Local);
                ServerAction sa = new ServerAction();
                await this.starmainpage.CallAdhocAnalysis(sa, name, !showThemePanel, false, globalColorPalette);
            }
            else
            {
                this.starmainpage.DialogService.ShowInfoDialogAsync("You do not have permission to use CallObjectDesigner", "OK", "LANRAVAN.starlight+");
            }
        }

        public async void CallStarLightLanravanObjectDesigner(string name, bool showThemePanel = false)
        {
            if (await this.starmainpage.WcfConnector.CanUserLaunchAdhoc())
            {
                ServerAction sa = new ServerAction();
                await this.starmainpage.CallAdhocAnalysis(sa, name, !showThemePanel, false, (Int32)GraphicalDashboardContainer.EAdhocColorPalettePanel.Global);
            }
            else
            {
                this.starmainpage.DialogService.ShowInfoDialogAsync("You do not have permission to use CallStarLightLanravanObjectDesigner", "OK", "LANRAVAN.starlight+");
            }
        }
        public async void CallLanravanObjectDesigner(string name)
        {
            if (await this.starmainpage.WcfConnector.CanUserLaunchAdhoc())
            {
                ServerAction sa = new ServerAction();
                try
                {
                    await this.starmainpage.CallAdhocAnalysis(sa, name, true, false, (Int32)GraphicalDashboardContainer.EAdhocColorPalettePanel.Global);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                }
            }
            else
            {
                this.starmainpage.DialogService.ShowInfoDialogAsync("You do not have permission to use CallLanravanObjectDesigner", "OK", "LANRAVAN.starlight+");
            }
        }

        public void SetSubset(string name, ItemsObj mikobjs)
        {
            if (string.IsNullOrEmpty(name))
                return;
            var starlightLanravanObj = mikobjs.ItemsBasisObj;
            // The subset is found by exact caption; an unknown caption shows a message and leaves
            // the control unchanged.
            CalvoVia.MetaInfos.StarSubset si1 = this.starmainpage.MetaData.Subsets.FirstOrDefault(x => x.Caption == name);
            if (si1 == null)
            {
                this.MessageBoxShow("Subset: '" + name + "' not found");
                return;
            }

            // The control's item source is switched to the subset before the elements are filled,
            // so later refreshes read from the subset.
            mikobjs.ItemInfos = new PresItemInfos
            {
                ItemSource = PresItemInfos.EItemSource.FromSubset,
                SubsetID = si1.SubsetID,
                ResultingDim = si1
            };
            // Subset elements are loaded from the server only when missing, and the result is cast
            // back to StarSubset.
            if (si1.Elements == null)
            {
                si1 = (CalvoVia.MetaInfos.StarSubset)this.starmainpage.WcfServerFunctions.CallGetElements(mikobjs.StarDim, mikobjs.ItemInfos);
            }

            this.CallFillUserControl(mikobjs, si1);
        }

        // Sets the dimension (name) to the given combobox, checkbox, checkedlist or tree
        public async void SetDimension(string name, ItemsObj mikobjs)
        {
            if (string.IsNullOrEmpty(name))
                return;
            CalvoVia.MetaInfos.StarDim dim = starmainpage.MetaData.Dims.GetDimByCaption(name);
            if (dim == null)
            {
                this.MessageBoxShow("Dimension: '" + name + "' not found");
                return;
            }
            // The dimension id is cloned so the control's settings do not share the metadata's id
            // object; items come from all levels of the dimension.
            mikobjs.ItemInfos = new PresItemInfos
            {
                DimId = dim.DimId.Clone(),
                ItemSource = PresItemInfos.EItemSource.FromDimAllLevels,
                NeedsKeys = QueryHelperStaticMethods.NeedsKeys,
                ResultingDim = dim
            };
            if (dim.Elements == null)
            {
                // ConfigureAwait(true) resumes on the captured UI context, which the control
                // filling below needs.
                dim = await mikobjs.StarObj.WcfConnector.StarHelper.AssureMetaData(dim).ConfigureAwait(true);

            }

            this.CallFillUserControl(mikobjs, dim);
        }

        private void CallFillUserControl(ItemsObj mikobjs, CalvoVia.MetaInfos.StarDim starDim)
        {
            // The fill call depends on the wrapped control type; the combo tree also gets the
            // items object and the connector, and an unsupported control shows a message with its
            // type.
            if (mikobjs.StarObj.SilverlightControlWrappedFe is NativeControls.ComboBoxEx sc1)
            {
                sc1.FillUserControl(mikobjs.StarObj, starDim);
            }
            else if (mikobjs.StarObj.SilverlightControlWrappedFe is CommonControls.Controls.Common.Tree sc2)
            {
                sc2.FillUserControl(mikobjs.StarObj, starDim);
            }
            else if (mikobjs.StarObj.SilverlightControlWrappedFe is CommonControls.Controls.LanravanComboTree.LanravanComboTree sc3)
            {
                sc3.FillUserControl(mikobjs.StarObj, mikobjs.StarObj.ItemsObj, starDim, mikobjs.StarObj.WcfConnector);
            }
            else if (mikobjs.StarObj.SilverlightControlWrappedFe is NativeControls.CheckedListBox sc4)
            {
                sc4.FillUserControl(mikobjs.StarObj, starDim);
            }
            else if (mikobjs.StarObj.SilverlightControlWrappedFe is NativeControls.ListBox sc5)
            {
                sc5.FillUserControl(mikobjs.StarObj, starDim);
            }
            else
            {
                this.MessageBoxShow($"{mikobjs.StarObj.SilverlightControlWrappedFe}: vergessen");
            }
        }

        public void SetWindowState(System.Windows.WindowState state)
        {
            // Sets the state of the first Window found in the application's window list and stops
            // there.
            foreach (var win in Application.Current.Windows)
            {
                Window window = win as Window;
                if (window != null)
                {
                    window.WindowState = state;

                    break;
                }
            }
        }
        /// <summary>
        /// Writes Data (Val) to an Olap Cube (Writeback)
        /// </summary>
        /// <param name="dbid">Database Id</param>
        /// <param name="cubename">The cubename</param>
        /// <param name="val">The Value to write</param>
        /// <param name="elements">A List of String with Element captions in the order of the cube </param>
        /// <returns></returns>
        public bool LanravanSend(string dbid, string cubename, string val, params string[] elements)
        {
            try
            {
                // The cube is found by database id and caption; Normal and Planning cubes take
                // numeric values, the two text cube types take text, and any other type or a
                // missing cube returns false.
                var cube = this?.starmainpage?.MetaData?.Cubes?.GetCubeByCaption(dbid, cubename);
                var isnormalCube = cube?.Type.IsAnyOf(EStarCubeType.Normal, EStarCubeType.Planning) ?? false;
                var isTextCube = cube?.Type.IsAnyOf(EStarCubeType.LanravanText, EStarCubeType.LanravanRelText) ?? false;
                if (cube != null)
                {
                    ArrayList al = new ArrayList();
                    // Element captions are given in the cube's dimension order and copied into a
                    // list for the writer.
                    foreach (string s in elements)
                    {
                        al.Add(s);
                    }

                    if (isnormalCube)
                    {
                        return this.WriteOlapData(BuildCubeNameWithDatabaseId(dbid, cubename), al, val);
                    }

                    if (isTextCube)
                    {
                        return this.WriteOlapText(BuildCubeNameWithDatabaseId(dbid, cubename), al, val);
                    }
                }
            }
            catch
            {
                // ignored
            }

            // Also reached when any exception occurs, so false covers both unsupported cubes and
            // failures.
            return false;
        }

        /// <summary>
        /// Builds a cubename that contains cubename and database id 
        /// </summary>
        /// <remarks>
        /// The current implementation works only for LANRAVAN.star servers. GenericQueryHelper has been extended to 
        /// support general servers as well!!
        /// </remarks>
        private string BuildCubeNameWithDatabaseId(string dbIdIn, string cubeNameIn)
        {
            // An empty database id leaves the cube name unchanged; otherwise the name and the id
            // are joined with the separator character shown, for example "Sales" and "DB1" become
            // Sales, separator, DB1.
            return !string.IsNullOrEmpty(dbIdIn) ? $"{cubeNameIn}{'\u0002'}{dbIdIn}" : cubeNameIn;
        }
        // ReSharper disable UnusedMember.Global
        public bool LanravanSendDouble(string cubename, double val, params string[] elements)
        {
            try
            {
                // Writes to a cube looked up with an empty database id.
                return LanravanSend("", cubename, val, elements);
            }
            catch { return false; }
        }

        public bool LanravanSend(string dbid, string cubename, double val, params string[] elements)
        {
            // The number is converted to text with the current culture and parsed back with the
            // same culture in WriteOlapData. Example: 1.5 under a German culture becomes "1,5" and
            // is read back as 1.5.
            return LanravanSend(dbid, cubename, Convert.ToString(val), elements);
        }

        public bool LANRAVANSend3(string val, string cubename,
            string s1, string s2, string s3)
        {
            // The fixed-arity variants take the value before the cube name and always use an empty
            // database id; each passes exactly its number of element captions.
            return LanravanSend("", cubename, val, s1, s2, s3);
        }

        public bool LANRAVANSend4(string val, string cubename,
            string s1, string s2, string s3, string s4)
        {
            return LanravanSend("", cubename, val, s1, s2, s3, s4);
        }

        public bool LANRAVANSend5(string val, string cubename,
            string s1, string s2, string s3, string s4, string s5)
        {
            return LanravanSend("", cubename, val, s1, s2, s3, s4, s5);
        }

        public bool LANRAVANSend6(string val, string cubename,
            string s1, string s2, string s3, string s4, string s5, string s6)
        {
            return LanravanSend("", cubename, val, s1, s2, s3, s4, s5, s6);
        }

        public bool LANRAVANSend7(string val, string cubename,
            string s1, string s2, string s3, string s4, string s5, string s6, string s7)
        {
            return LanravanSend("", cubename, val, s1, s2, s3, s4, s5, s6, s7);
        }

        public bool LANRAVANSend8(string val, string cubename,
            string s1, string s2, string s3, string s4, string s5, string s6, string s7, string s8)
        {
            return LanravanSend("", cubename, val, s1, s2, s3, s4, s5, s6, s7, s8);
        }

        public bool LANRAVANSend9(string val, string cubename,
            string s1, string s2, string s3, string s4, string s5, string s6, string s7, string s8, string s9)
        {
            return LanravanSend("", cubename, val, s1, s2, s3, s4, s5, s6, s7, s8, s9);
        }

        public bool LANRAVANSend10(string val, string cubename,
            string s1, string s2, string s3, string s4, string s5, string s6, string s7, string s8, string s9,
            string s10)
        {
            return LanravanSend("", cubename, val, s1, s2, s3, s4, s5, s6, s7, s8, s9, s10);
        }

        public bool LANRAVANSend11(string val, string cubename,
            string s1, string s2, string s3, string s4, string s5, string s6, string s7, string s8, string s9,
            string s10, string s11)
        {
            return LanravanSend("", cubename, val, s1, s2, s3, s4, s5, s6, s7, s8, s9, s10, s11);
        }

        public bool LANRAVANSend12(string val, string cubename,
            string s1, string s2, string s3, string s4, string s5, string s6, string s7, string s8, string s9,
            string s10, string s11, string s12)
        {
            return LanravanSend("", cubename, val, s1, s2, s3, s4, s5, s6, s7, s8, s9, s10, s11, s12);
        }

        public bool LANRAVANSend13(string val, string cubename,
            string s1, string s2, string s3, string s4, string s5, string s6, string s7, string s8, string s9,
            string s10, string s11, string s12, string s13)
        {
            return LanravanSend("", cubename, val, s1, s2, s3, s4, s5, s6, s7, s8, s9, s10, s11, s12, s13);
        }

        public bool LANRAVANSend14(string val, string cubename,
            string s1, string s2, string s3, string s4, string s5, string s6, string s7, string s8, string s9,
            string s10, string s11, string s12, string s13, string s14)
        {
            return LanravanSend("", cubename, val, s1, s2, s3, s4, s5, s6, s7, s8, s9, s10, s11, s12, s13, s14);
        }

        public bool LANRAVANSend15(string val, string cubename,
            string s1, string s2, string s3, string s4, string s5, string s6, string s7, string s8, string s9,
            string s10, string s11, string s12, string s13, string s14, string s15)
        {
            return LanravanSend("", cubename, val, s1, s2, s3, s4, s5, s6, s7, s8, s9, s10, s11, s12, s13, s14, s15);
        }

        public bool LANRAVANSend16(string val, string cubename,
                                string s1, string s2, string s3, string s4, string s5, string s6, string s7, string s8, string s9,
                                string s10, string s11, string s12, string s13, string s14, string s15, string s16)
        {
            return LanravanSend("", cubename, val, s1, s2, s3, s4, s5, s6, s7, s8, s9, s10, s11, s12, s13, s14, s15, s16);
        }

        // ReSharper restore UnusedMember.Global
        private bool WriteOlapData(string cubename, ArrayList al, string val)
        {
            bool written = false;
            List<String> elements = new List<String>();
            foreach (String s in al)
            {
                elements.Add(s);
            }
            try
            {
                // Text that is not a number in the current culture fails here, and the catch turns
                // it into false without a write.
                double value = Convert.ToDouble(val);
                written = starmainpage.WcfServerFunctions.CallWriteOlapDataOldStyle(cubename, elements, value, 0.0, null);

            }
            catch
            {
                // ignored
            }

            return written;
        }

        private bool WriteOlapText(string cubename, ArrayList al, string textIn)
        {
            var written = false;
            var elements = new List<String>();
            foreach (String s in al)
            {
                elements.Add(s);
            }
            try
            {
                // Text cells are written with NaN as the numeric value and the text in the last
                // argument.
                written = starmainpage.WcfServerFunctions.CallWriteOlapDataOldStyle(cubename, elements, double.NaN, 0, textIn);

            }
            catch
            {
                // ignored
            }

            return written;
        }

        // ReSharper disable UnusedMember.Global
        public static string MachineName => CompatibleEnvironment.MachineName;

        public static void Start(string filename)
        {
            // The file is handed to CompatibleProcess.Start and then also started through a
            // Process.
            CompatibleProcess.Start(filename);

            StartFileWithRegisteredProgram(filename);
        }


        public static void StartFileWithRegisteredProgram(string filename)
        {
            // Only the file name is set on the Process; disposing it releases the handle without
            // ending the started program, and failures reach the caller.
            using (Process p = new Process())
            {
                p.StartInfo.FileName = filename;
                p.Start();
            }
        }

        public static void StartFile(string filename)
        {
            using (Process p = new Process())
            {
                try
                {
                    // A FileNotFoundException shows a message box; any other error is only written
                    // to debug output.
                    p.StartInfo.FileName = filename;
                    p.Start();
                    return;
                }
                catch (System.IO.FileNotFoundException)
                {
                    System.Windows.MessageBox.Show(String.Format(ResourceExtensions.GetLocalized("FileNotFound"), filename));
                }
                catch (Exception e)
                {
                    GeneralControlsHelper.WriteToDebugWithoutThrow(e);
                }
            }
        }
        public static void Start(string filename, string dummy)
        {
            // Only the CompatibleProcess.Start call, without the extra Process start of the
            // one-argument overload.
            CompatibleProcess.Start(filename);

        }
        public string GetElementValue(String dimcaption)
        {
            string elementname = "";
            try
            {
                // Returns the caption of the dimension's current element; an unknown dimension or
                // element gives an empty string.
                StarDim stardim = starmainpage.MetaData.Dims.GetDimByCaption(dimcaption);
                if (stardim != null && stardim != null)
                {
                    StarElement se = stardim.GetElementById(stardim.ActualElementID);
                    if (se != null)
                        elementname = se.Caption;
                }
            }
            catch (Exception)
            {
                // Any failure is replaced by an Exception whose message is only the method name,
                // so the caller gets no inner exception.
                throw new Exception("GetElementValue");
            }
            return elementname;
        }

        public string GetParentElementValue(String dimCaption, String elementCaption)
        {

            string elementname = "";
            try
            {
                if (!string.IsNullOrEmpty(dimCaption))
                {
                    CalvoVia.MetaInfos.StarDim stardim = starmainpage.MetaData.Dims.GetDimByCaption(dimCaption);
                    if (stardim != null)
                    {
                        StarElement se = stardim.GetElementByCaption(elementCaption, null, false);
                        if (se != null)
                        {
                            // A loaded parent is used directly; otherwise the parent is looked up
                            // by ParentID, and an empty result is returned when neither gives a
                            // caption.
                            if (se.Parent != null)
                            {
                                elementname = se.Parent.Caption;
                            }
                            else if (!string.IsNullOrEmpty(se.ParentID))
                            {
                                //Might not be loaded as parent, load it from ParentID
                                var parentelement = stardim.GetElementById(se.ParentID);
                                if (parentelement != null && !string.IsNullOrEmpty(parentelement.Caption))
                                {
                                    elementname = parentelement.Caption;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw new Exception("GetParentElementValue");
            }
            return elementname;
        }
        public void SetElementValuePart2(CalvoVia.MetaInfos.StarDim stardim, String elementcaption, bool useFirstElem = false, bool showErrorMessage = true)
        {

            if (stardim != null && stardim != null)
            {
                // The element is searched in the dimension or in a subset with that caption.
                CalvoVia.MetaInfos.StarElement se = starmainpage.MetaData.GetElementByCaptionFromDimOrSubset(stardim.Caption, elementcaption);
                if (se != null)
                {

                    // Every dimension and subset with the same master id gets the new current
                    // element, so their selections stay the same; only then does the main page
                    // take the element.
                    foreach (StarDim element in starmainpage.MetaData.Dims)
                    {
                        if (element.DimId.MasterId == stardim.DimId.MasterId)
                        {
                            element.ActualElementID = se.ID;
                            element.ActualElementCaption = se.Caption;
                        }
                    }
                    foreach (CalvoVia.MetaInfos.StarSubset element in starmainpage.MetaData.Subsets)
                    {
                        if (element.DimId.MasterId == stardim.DimId.MasterId)
                        {
                            element.ActualElementID = se.ID;
                            element.ActualElementCaption = se.Caption;
                        }
                    }
                    starmainpage.SetActualElement(stardim, se, false, false);
                }

                else
                {
                    // Without the first-element option a failed lookup only shows a message, and
                    // only when both ShowScriptErrors and showErrorMessage are set.
                    if (!useFirstElem)
                    {
                        if (this.starmainpage.StarSettings.ShowScriptErrors & showErrorMessage)
                        {
                            string s;
                            if (String.IsNullOrEmpty(elementcaption))
                            {
                                s = String.Format("Fehler SetElementValue. Element hat keine Elementbezeichnung in Dimension '{0}'", stardim.Caption);
                            }
                            else
                            {
                                s = String.Format("Fehler SetElementValue. Element '{0}' in Dimension '{1}' nicht gefunden", elementcaption, stardim.Caption);
                            }
                            this.starmainpage.DialogService.ShowContentDialogWithResultAsync(s);
                        }
                    }
                    else
                    {
                        // With the option set, the SetElementValue variant of the lookup is tried,
                        // and its result is applied to the related dimensions and subsets the same
                        // way.
                        CalvoVia.MetaInfos.StarElement selem = starmainpage.MetaData.GetElementByCaptionFromDimOrSubsetSetElementValue(stardim.Caption, elementcaption);

                        if (selem != null)
                        {
                            foreach (StarDim element in starmainpage.MetaData.Dims)
                            {
                                if (element.DimId.MasterId == stardim.DimId.MasterId)
                                {
                                    element.ActualElementID = selem.ID;
                                    element.ActualElementCaption = selem.Caption;
                                }
                            }
                            foreach (CalvoVia.MetaInfos.StarSubset element in starmainpage.MetaData.Subsets)
                            {
                                if (element.DimId.MasterId == stardim.DimId.MasterId)
                                {
                                    element.ActualElementID = selem.ID;
                                    element.ActualElementCaption = selem.Caption;
                                }
                            }
                            starmainpage.SetActualElement(stardim, selem, false, false);

                        }
                        else
                        {
                            if (this.starmainpage.StarSettings.ShowScriptErrors & showErrorMessage)
                            {
                                string s;
                                if (String.IsNullOrEmpty(elementcaption))
                                {
                                    s = String.Format("Fehler SetElementValueFirstElement. Element hat keine Elementbezeichnung in Dimension '{0}'", stardim.Caption);
                                }
                                else
                                {
                                    s = String.Format("Fehler SetElementValueFirstElement. Element '{0}' in Dimension '{1}' nicht gefunden", elementcaption, stardim.Caption);
                                }
                                this.starmainpage.DialogService.ShowContentDialogWithResultAsync(s);
                            }
                        }
                    }

                }
            }
            else
            {
                // A null dimension shows DimNotFound.
                string meldung = String.Format(ResourceExtensions.GetLocalized("DimNotFound"));
                this.starmainpage.DialogService.ShowContentDialogWithResultAsync(meldung);
            }
        }
        public void SetElementValue(String dimcaption, String elementcaption)
        {
            if (this.starmainpage == null)
            {
                return;
            }
            var dim = starmainpage.MetaData.Dims.GetDimByCaption(dimcaption);
            if (dim != null)
            {
                // Elements are loaded from the server only when missing; if loading throws, the
                // original dimension without elements is passed on and the lookup reports the
                // element as missing.
                if (dim.Elements == null)
                {
                    try
                    {
                        var iteminfos = new PresItemInfos
                        {
                            DimId = dim.DimId,
                            ItemSource = PresItemInfos.EItemSource.FromDim,
                            NeedsKeys = QueryHelperStaticMethods.NeedsKeys
                        };
                        dim = this.starmainpage.WcfServerFunctions.CallGetElements(dim, iteminfos);


                    }
                    catch (Exception)
                    {
                    }
                    SetElementValuePart2(dim, elementcaption);
                }
                else
                {
                    SetElementValuePart2(dim, elementcaption);
                }
            }
            else
            {
                String meldung = String.Format(ResourceExtensions.GetLocalized("DimNotFound2"), dimcaption);
                this.starmainpage.DialogService.ShowContentDialogWithResultAsync(meldung);
            }
        }

        public void SetElementValue(String dimcaption, String elementcaption, int showErrorIn)
        {
            if (this.starmainpage == null)
            {
                return;
            }
            bool showerrormessage = true;
            // 0 turns off the not-found message; any other value keeps it on. A load failure is
            // written to debug output.
            if (showErrorIn == 0)
            {
                showerrormessage = false;
            }
            var dim = starmainpage.MetaData.Dims.GetDimByCaption(dimcaption);
            if (dim != null)
            {
                if (dim.Elements == null)
                {
                    try
                    {
                        var iteminfos = new PresItemInfos
                        {
                            DimId = dim.DimId,
                            ItemSource = PresItemInfos.EItemSource.FromDim,
                            NeedsKeys = QueryHelperStaticMethods.NeedsKeys
                        };
                        dim = this.starmainpage.WcfServerFunctions.CallGetElements(dim, iteminfos);
                    }
                    catch (Exception ex)
                    {
                        GeneralControlsHelper.WriteToDebugWithoutThrow(ex);
                    }
                    SetElementValuePart2(dim, elementcaption, false, showerrormessage);
                }
                else
                {
                    SetElementValuePart2(dim, elementcaption, false, showerrormessage);
                }
            }
            else
            {
                String meldung = String.Format(ResourceExtensions.GetLocalized("DimNotFound2"), dimcaption);
                this.starmainpage.DialogService.ShowContentDialogWithResultAsync(meldung);
            }
        }
        public void SetElementValue(String dimcaption, String elementcaption, bool useFirstElement)
        {
            if (this.starmainpage == null)
            {
                return;
            }
            var dim = starmainpage.MetaData.Dims.GetDimByCaption(dimcaption);
            if (dim != null)
            {
                if (dim.Elements == null)
                {
                    try
                    {
                        var iteminfos = new PresItemInfos
                        {
                            DimId = dim.DimId,
                            ItemSource = PresItemInfos.EItemSource.FromDim,
                            NeedsKeys = QueryHelperStaticMethods.NeedsKeys
                        };
                        dim = this.starmainpage.WcfServerFunctions.CallGetElements(dim, iteminfos);
                    }
                    catch (Exception)
                    {
                        // Unlike the other overloads, a load failure is passed on to the caller.
                        throw;
                    }
                    SetElementValuePart2(dim, elementcaption, useFirstElement);
                }
                else
                {
                    SetElementValuePart2(dim, elementcaption, useFirstElement);
                }
            }
            else
            {
                String meldung = String.Format(ResourceExtensions.GetLocalized("DimNotFound2"), dimcaption);
                this.starmainpage.DialogService.ShowContentDialogWithResultAsync(meldung);
            }
        }
        public int SetBaseValue(string variable, string content)
        {
            return SetBaseValue(variable, content, false);
        }

        public int SetBaseValueAfterPageBuild(string variable, string content)
        {
            // Behaves the same as SetBaseValue with events off.
            return SetBaseValue(variable, content, false);
        }

        public int SetBaseValue(string variable, string content, bool events)
        {
            if (this.starmainpage == null)
                return 0;
            // The exact-case name InitPage is also traced to the console.
            if (variable == "InitPage")
                Console.WriteLine("SetBaseValue=" + content);

            // Keys are stored upper-cased, so later reads match regardless of case; with no main
            // page nothing is stored and 0 is still returned.
            starmainpage.PresProject.BaseValues[variable.ToUpper()] = content;
            return 0;
        }

        public int SetVariable(string variable, string content)
        {
            // Same store as SetBaseValue, without the main-page check.
            starmainpage.PresProject.BaseValues[variable.ToUpper()] = content;
            return 0;
        }

        public int SetVariable(string variable, string content, bool events)
        {
            starmainpage.PresProject.BaseValues[variable.ToUpper()] = content;
            return 0;
        }

        public string GetVariable(string variable)
        {
            return GetBaseValue(variable);
        }

        public bool HasBaseValue(string variable)
        {
            string baseValue = "";
            try
            {
                // Reports whether the stored text counts as filled by the isFilled extension; a
                // lookup failure leaves an empty string.
                baseValue = GetInternalData("BaseValue", variable.ToUpper());
            }
            catch (Exception)
            {
            }
            return baseValue.isFilled();
        }


        public string GetBaseValue(string variable)
        {
            // Missing variables come back as an empty string, not null.
            string baseValue = GetInternalData("BaseValue", variable.ToUpper());

            if (variable == "InitPage")
                Console.WriteLine("GetBaseValue=" + baseValue);

            return baseValue;
        }


        public bool WriteLocalFile(string destFileIn, string[] fileContent)
        {
            // An empty path or an empty line array shows InvalidParameters and returns false; a
            // null array throws before this check.
            if (string.IsNullOrEmpty(destFileIn) || fileContent.Length == 0)
            {
                string meldung = string.Format(ResourceExtensions.GetLocalized("InvalidParameters"), "");
                this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
                return false;
            }
            try
            {
                // StreamWriter replaces any existing file and ends every entry with a line break;
                // write errors show ErrorWriteFile with the exception message and return false.
                using (StreamWriter sw = new StreamWriter(destFileIn))
                {
                    for (int i = 0; i < fileContent.Length; i++)
                    {
                        var line = fileContent[i];
                        sw.WriteLine(line);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                string meldung = string.Format(ResourceExtensions.GetLocalized("ErrorWriteFile"), ex.Message);
                this.starmainpage.DialogService.ShowInfoDialogAsync(meldung, "OK", "LANRAVAN.starlight+");
                return false;
            }
        }


        public string GetInternalData(string table, string variable)
        {
            try
            {
                // Reads the upper-cased key from the project's base values; a missing key or any
                // error returns an empty string.
                if (starmainpage.PresProject.BaseValues.ContainsKey(variable.ToUpper()))
                    return starmainpage.PresProject.BaseValues[variable.ToUpper()];
                else return "";
            }
            catch (Exception)
            {
            }
            return "";
        }
        // ReSharper restore UnusedMember.Global
        public string SyreVoVersion()
        {
            return "";
        }

        /// <summary>
        /// Returns the TalveTroServerURL
        /// </summary>
        /// <returns></returns>
        public string TalveTroServer(bool showEndpoint = true)
        {
            // A server set in the settings wins; otherwise the user's server URL is returned, or
            // with showEndpoint false the URL without the service endpoint path, and the localized
            // "undefined" text when no URL exists.
            if (!string.IsNullOrEmpty(this.starmainpage.StarSettings.Server))
            {
                return this.starmainpage.StarSettings.Server;
            }

            var userInfos = this.starmainpage.UserInfos;

            if (showEndpoint && userInfos != null && !String.IsNullOrEmpty(userInfos.ServerUrl))
                return userInfos.ServerUrl;
            else if (!showEndpoint && userInfos != null && !String.IsNullOrEmpty(userInfos.ServerUrl))
                return userInfos.ServerUrl.Replace("/TalveTroWCF/TalveTroWCFService", "");
            else
                return ResourceExtensions.GetLocalized("undefined");
        }

        public string User()
        {
            // Asks the main page for the user name only once and caches it in the settings.
            if (String.IsNullOrEmpty(this.starmainpage.StarSettings.Name))
            {
                this.starmainpage.StarSettings.Name = this.starmainpage.GetUserName();
            }
            return this.starmainpage.StarSettings.Name;
        }

        public string Date()
        {
            // Today's date at midnight, formatted with the current culture's general pattern, so
            // the text also carries the midnight time.
            DateTime date = DateTime.Now;
            date = date.Date;
            return date.ToString();
        }

        public string Version()
        {
            return "";
        }

        public string VersionDate()
        {
            return "";
        }
        #endregion
    }
}
