/*
 * Loads a script assembly delivered as bytes, creates its presentation-wide "CodePresentation2"
 * object and one object per page, and calls their methods by name through reflection. LoadAssembly
 * sets CompiledAssembly. CreateApplicationInstance then creates the presentation object and hands
 * it the main page, and InitPageObjectsVBScript creates each page's script object and marks the
 * page initiated. Object events reach ExecuteObjectScript, which derives a method name and calls
 * ObjRunInstanceMethod; page lifecycle calls go through CallPageActivated, CallPageAfterActivated
 * and RunPresentationLoaded. All script invocations share one lock, and each page's script type,
 * instance and initiated flag are stored on the StarPage itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using GalmeVo.WPF.CommonModels;
using GalmeVo.WPF.Converters;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation;
using GalmeVo.WPF.StaticHelpers.Extensions;
using BelveRio.Helpers;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.Controls;
using CalvoVia.Project;
using CalvoVia.Server;
using GalmeVo.WPF.Presentation.Helpers;

namespace GalmeVo.WPF.Presentation.MainPage
{
    /// <summary>
    /// Holds the compiled assembly and the presentation object for one main page; page-level script
    /// state lives on each StarPage rather than here.
    /// </summary>
    public class BuildScripts : IBuildScripts
    {
        /// <summary>
        /// Serializes every InvokeMember call made by both ObjRunInstanceMethod overloads, so two
        /// page script methods never run at the same time through this instance.
        /// </summary>
        private readonly object _scriptLock = new();
        /// <summary>
        /// Name of the presentation-wide script class; CreateApplicationInstance and
        /// RunPresentationLoaded look up the same string literal.
        /// </summary>
        public const string ClassShortName = "CodePresentation2";
        /// <summary>
        /// Set once Presentation_Load has been attempted with a live ApplicationInstance, so
        /// RunPresentationLoaded invokes it at most once per BuildScripts, even if it threw.
        /// </summary>
        private bool _presentationloaded;
        private readonly StarMainPage rtStarMainPage;
        /// <summary>
        /// Instance of CodePresentation2 from the most recently loaded assembly; replaced on every
        /// CreateApplicationInstance call.
        /// </summary>
        private object ApplicationInstance;

        public BuildScripts(StarMainPage pmStarMainPage)
        {
            rtStarMainPage = pmStarMainPage;
        }

        public List<StarCompileError> CompileErrors { get; set; }
        public Assembly CompiledAssembly { get; set; }
        /// <summary>
        /// One-shot flag: ExecuteObjectScript shows the missing-assembly dialog only while this is
        /// false and then sets it true; nothing in this class resets it.
        /// </summary>
        public bool CompiledAssemblyMessage { get; set; }

        /// <summary>
        /// Looks up CodePresentation2 in the given assembly, creates it with its parameterless
        /// constructor, publishes it to the main page and calls its InitCodePresentation2 with the
        /// main page. Returns true only on that path; a missing class, a missing instance or any
        /// exception yields false.
        /// </summary>
        public bool CreateApplicationInstance(Assembly assembly)
        {
            try
            {
                var type = assembly.GetType("CodePresentation2");
                if (type == null)
                {
                    Logger.Log("Class was not found: CodePresentation2");
                    return false;
                }

                ApplicationInstance = assembly.CreateInstance("CodePresentation2");
                // The as cast yields null when the instance does not derive from CodePresentation;
                // the main page then receives null while ApplicationInstance still holds the
                // object.
                var codePresentation = ApplicationInstance as CodePresentation;
                rtStarMainPage.CodePresentation = codePresentation;
                if (ApplicationInstance != null)
                {
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public |
                                               BindingFlags.InvokeMethod;
                    // Invoked on the concrete type, so InitCodePresentation2 must be a public
                    // instance method taking one argument compatible with StarMainPage; otherwise
                    // the call throws and the catch below makes the method return false.
                    type.InvokeMember("InitCodePresentation2",
                        flags, null, ApplicationInstance, new object[] { rtStarMainPage });
                    return true;
                }

                // Without an instance the user is told, the server is asked to compile the global
                // script for the current page again, and the client restarts when the result is
                // null or has an empty error list. The dialog and the compile run fire-and-forget,
                // so this method returns false before either finishes.
                var mess = "VBAssemblyOld".GetLocalized();
                _ = rtStarMainPage.DialogService.ShowInfoDialogAsync(mess, "OK", "LANRAVAN.starlight+", 500, 300);
                Logger.Log(mess);
                var result = new ServerData();
                // result is captured by the lambda and the continuation reads it after the compile
                // task completes, so the restart decision sees the server's answer.
                _ = Task.Run(async () => { result = await rtStarMainPage.WcfConnector.CompileAssembly(true, rtStarMainPage.PresProject.GlobalScript, rtStarMainPage.ActPage.PageName.Text, rtStarMainPage.PresProject.ProjectName); }).ContinueWith(task =>
                {
                    if (result == null || !result.ErrorList.Any())
                    {
                        rtStarMainPage.RestartClient();
                    }
                });
            }
            catch (Exception e)
            {
                Logger.Log(e);
                e.WriteToDebugWithoutThrow(94, "CreateApplicationInstance");
            }

            return false;
        }

        /// <summary>
        /// Runs the script method bound to an object event. Returns true only when the method was
        /// dispatched to the page's script object; a missing assembly, blocked scripts, an empty
        /// method name, or an unloaded or uninitiated page all give false.
        /// </summary>
        public async Task<bool> ExecuteObjectScript(StarObj starobj, ServerAction actionIn)
        {
            Logger.LogDebug("START ExecuteObjectScript");
            bool ok = false;

            object sender = null;
            // With no assembly loaded, nothing runs and the user sees a notice once per
            // BuildScripts instance, guarded by CompiledAssemblyMessage.
            if (CompiledAssembly == null)
            {
                if (!CompiledAssemblyMessage)
                {
                    CompiledAssemblyMessage = true;
                    var mess = "No30VB".GetLocalized();
                    await rtStarMainPage.DialogService.ShowInfoDialogAsync(mess, "Ok", "LANRAVAN.starlight+ ExecuteObjectScript");
                }
            }
            else
            {
                if (!rtStarMainPage.BlockVBScripts)
                {
                    var methodname = GetMethodName(starobj.PresObj, actionIn, false);
                    // For actions whose UiD is the literal "181818", the method name comes from
                    // Parameter and the sender from Parameter1 instead of the derived name.
                    // Parameter1 must be read here because it is overwritten with the method name
                    // further down.
                    if (actionIn.UiD == "181818")
                    {
                        methodname = actionIn.Parameter;
                        sender = actionIn.Parameter1;
                    }

                    if (StringExtensions.isFilled(methodname))
                    {
                        try
                        {
                            var page = await rtStarMainPage.GetPageFromNameLoad(starobj.PresObj.PageName);
                            if (page != null)
                            {
                                // Only pages whose script object went through
                                // InitializePageObjects and whose script is not deactivated run
                                // the method.
                                if (page.PageApplicationVBVInitiated && !page.PresPage.DeactivateScript)
                                {
                                    // The call is recorded in ScriptMethods unless the project
                                    // replays object scripts after page init with filled datasets;
                                    // in that mode the recording happens in the blocked-scripts
                                    // branch below instead.
                                    if (!rtStarMainPage.PresProject.ObjectScriptsNeedFilledStarDatasetsOnPageInit)
                                    {
                                        var scriptMethod = new ScriptMethod { MethodName = methodname, ServerAction = actionIn, PresObj = starobj.PresObj };
                                        rtStarMainPage.ScriptMethods.Add(scriptMethod);
                                    }

                                    actionIn.Parameter1 = methodname;
                                    // The flag is read from the active page, not from the page
                                    // that owns the object. The queued entry shares the same
                                    // ServerAction instance, whose Parameter1 now holds the method
                                    // name.
                                    if (rtStarMainPage.ActPage.PresPage.ExecuteVBScriptsAtEnd)
                                    {
                                        var scriptMethodEnd = new ScriptMethod { MethodName = methodname, ServerAction = actionIn, PresObj = starobj.PresObj };
                                        rtStarMainPage.ScriptMethodsAtTheEnd.Add(scriptMethodEnd);
                                    }

                                    // ObjRunInstanceMethod reports its own errors and returns null
                                    // on failure, so ok becomes true as soon as the call was
                                    // dispatched, whether or not the method existed or succeeded.
                                    ObjRunInstanceMethod(page, actionIn, starobj.PresObj, methodname, new object[] { sender, null });
                                    ok = true;
                                }
                                else
                                {
                                    // Method names containing "CalendarCombo" are skipped silently
                                    // when the page's script is not ready; all others report the
                                    // object and page when ShowScriptErrors is on.
                                    if (!methodname.Contains("CalendarCombo"))
                                    {
                                        if (rtStarMainPage.StarSettings.ShowScriptErrors)
                                        {
                                            var mess = String.Format("NoScript4".GetLocalized(), starobj.PresObj.Name, starobj.PresObj.PageName);
                                            await rtStarMainPage.DialogService.ShowInfoDialogAsync(mess, "OK", "LANRAVAN.starlight+", 500, 300);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                var mess = String.Format("NoScript3".GetLocalized(), starobj.PresObj.Name, starobj.PresObj.PageName);
                            }
                        }
                        catch (Exception e)
                        {
                            if (rtStarMainPage.StarSettings.ShowScriptErrors)
                            {
                                var mess = "VBScriptError".GetLocalized();
                                await rtStarMainPage.DialogService.ShowInfoDialogAsync(mess, "OK", "LANRAVAN.starlight+", 500, 300);
                                e.WriteToDebugWithoutThrow(195, "ExecuteObjectScript");
                            }
                        }
                    }
                }
                //Sonderfall - alle VBScripts werden vor Page Load ausgeführt => die erste Page hat eine besonderes Problem
                else if (rtStarMainPage.PresProject.ObjectScriptsNeedFilledStarDatasetsOnPageInit)
                {
                    // While scripts are blocked and the project needs filled datasets, the call is
                    // only recorded in ScriptMethods, and only while the page's BuildCounter is at
                    // most 1. Nothing is invoked here and the method returns false.
                    try
                    {
                        var methodname = GetMethodName(starobj.PresObj, actionIn, false);
                        if (actionIn.UiD == "181818") { methodname = actionIn.Parameter; }
                        var page = await rtStarMainPage.GetPageFromNameLoad(starobj.PresObj.PageName);
                        if (page != null)
                        {
                            if (page.BuildCounter <= 1)
                            {
                                if (page.PageApplicationVBVInitiated && !page.PresPage.DeactivateScript)
                                {
                                    var scriptMethod = new ScriptMethod { MethodName = methodname, ServerAction = actionIn, PresObj = starobj.PresObj };
                                    rtStarMainPage.ScriptMethods.Add(scriptMethod);
                                    actionIn.Parameter1 = methodname;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Log(e);
                    }
                }
            }
            Logger.LogDebug("END ExecuteObjectScript");
            return ok;
        }

        /// <summary>
        /// Builds the script method name for an object's action. The new form joins the object
        /// name, the name EnumUtils.FirstName gives for the event and the first three characters of
        /// UiD with underscores: object "Button1", event name "Click" and UiD "a9f2c7" give
        /// "Button1_Click_a9f". The old form joins the object name and the full UiD, giving
        /// "Button1_a9f2c7". In the new form, a UiD shorter than three characters makes Substring
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        public string GetMethodName(PresBaseObj presobj, ServerAction action, bool old)
        {
            string result;
            if (!old)
            {
                result = presobj.Name + "_" + CalvoVia.Functions.EnumUtils.FirstName(action.ActionEvent) + "_" + action.UiD.Substring(0, 3);
            }
            else
            {
                result = presobj.Name + "_" + action.UiD;
            }

            return result;
        }

        /// <summary>
        /// Binds a page to its script class. The class name is "Page" plus the page name, passed
        /// through CleanVbName, then with ")" removed and spaces and hyphens turned into
        /// underscores, so a page "Main Menu-2" ends up as "PageMain_Menu_2" if CleanVbName leaves
        /// it unchanged. Does nothing when no assembly is loaded.
        /// </summary>
        public void InitPageObjectsVBScript(StarPage spage)
        {
            var pageName = "Page" + spage.PageName.Text;
            pageName = rtStarMainPage.CleanVbName(pageName);
            //Leerzeicehn etc raus
            pageName = pageName.Replace(")", "");
            pageName = pageName.Replace(" ", "_");
            pageName = pageName.Replace("-", "_");
            if (CompiledAssembly != null)
            {
                try
                {
                    // GetTypes forces every type in the assembly to load. If any fails, it throws
                    // ReflectionTypeLoadException, the outer catch writes it to debug output and
                    // the page stays unbound.
                    CompiledAssembly.GetTypes();
                    var startype = CompiledAssembly.GetType(pageName);
                    if (startype != null)
                    {
                        spage.PageApplicationVBType = startype;
                        // An existing instance is reused, so script-side state survives repeated
                        // calls; LoadAssembly clears it first when a new assembly replaces the old
                        // one.
                        if (spage.PageApplicationVBInstance == null)
                        {
                            spage.PageApplicationVBInstance = CompiledAssembly.CreateInstance(pageName);
                        }

                        if (!spage.PageApplicationVBVInitiated && !spage.PresPage.DeactivateScript)
                        {
                            try
                            {
                                // The three-argument ObjRunInstanceMethod catches invocation
                                // errors itself, so the page is normally marked initiated even if
                                // InitializePageObjects threw or was not found. This flag is what
                                // ExecuteObjectScript and the activation calls check.
                                ObjRunInstanceMethod(spage, "InitializePageObjects", new object[] { rtStarMainPage, spage });
                                spage.PageApplicationVBVInitiated = true;
                            }
                            catch (Exception e)
                            {
                                var mess = string.Format("VBErrorPage".GetLocalized(), e.Message);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    e.WriteToDebugWithoutThrow(304, "InitPageObjectsVBScript");
                }
            }
        }

        /// <summary>
        /// Loads a compiled script assembly from raw bytes unless the project disables scripts on
        /// mobile or no bytes are given. After a successful CreateApplicationInstance, every page
        /// already initiated against the previous assembly has its type, instance and flag cleared
        /// and is bound again, because its old instance belongs to the replaced assembly. Pages
        /// never initiated are left untouched.
        /// </summary>
        public void LoadAssembly(byte[] assemblydll, byte[] assemblypdb, string stamp, string version = null)
        {
            if (!rtStarMainPage.PresProject.MobileDontUseVB && (assemblydll != null))
            {
                CompiledAssembly = Assembly.Load(assemblydll);
                if (null != CompiledAssembly)
                {
                    var ret = CreateApplicationInstance(CompiledAssembly);
                    if (ret)
                    {
                        //Old VBObjects need a new InitPageObjects Call.
                        foreach (var spage in rtStarMainPage)
                        {
                            if (spage.PageApplicationVBVInitiated)
                            {
                                spage.PageApplicationVBVInitiated = false;
                                spage.PageApplicationVBInstance = null;
                                spage.PageApplicationVBType = null;
                                rtStarMainPage.BuildScripts.InitPageObjectsVBScript(spage);
                            }
                        }
                    }
                }
                else
                {
                    var mess = "ErrorVBAssemblyy".GetLocalized();
                    _ = rtStarMainPage.DialogService.ShowInfoDialogAsync(mess, "OK", "LANRAVAN.starlight+", 500, 300);
                }
            }
        }

        /// <summary>
        /// Invokes a script method on the page's script object, matching public method names
        /// case-insensitively and using the first match. If the new-style name is not found, it
        /// retries with the old-style name from GetMethodName; if neither exists, it shows
        /// NoScript1 when either script-error setting is on. Returns the method's return value, or
        /// null when nothing ran, the page has no instance or the call threw. Early returns skip
        /// the END debug log.
        /// </summary>
        public object ObjRunInstanceMethod(StarPage spage, ServerAction action, PresBaseObj presobj, string methodName, params object[] args)
        {
            Logger.LogDebug($"START ObjRunInstanceMethod (5) VB.Script='{spage.PageName.Text}' methodName='{methodName}'");
            object result = null;
            // m tracks whichever name was tried last, so the error dialog names the method that
            // actually failed.
            var m = methodName;
            if (spage.PageApplicationVBInstance != null)
            {
                try
                {
                    var mips = spage.PageApplicationVBType.GetMethods();
                    foreach (var methodInfo in mips)
                    {
                        // Method names are matched ignoring case, so a script method named
                        // differently only in case is still found and invoked under its own name.
                        if (methodInfo.Name.ToUpper() == methodName.ToUpper())
                        {
                            lock (_scriptLock)
                            {
                                result = spage.PageApplicationVBType.InvokeMember(methodInfo.Name,
                         BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null,
                         spage.PageApplicationVBInstance, args);
                            }

                            return result;
                        }
                    }

                    //Neu behandlung älterer Scripts
                    var newmethodName = GetMethodName(presobj, action, true);
                    m = newmethodName;
                    foreach (var methodInfo in mips)
                    {
                        if (methodInfo.Name.ToUpper() == newmethodName.ToUpper())
                        {
                            lock (_scriptLock)
                            {
                                result = spage.PageApplicationVBType.InvokeMember(methodInfo.Name,
                         BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null,
                         spage.PageApplicationVBInstance, args);
                            }

                            return result;
                        }
                    }

                    // Both the project and the user settings can switch on script error dialogs;
                    // with both off, a missing method is silent.
                    if (rtStarMainPage.PresProject.ShowScriptErrors || rtStarMainPage.StarSettings.ShowScriptErrors)
                    {
                        var mes = string.Format("NoScript1".GetLocalized(), methodName);
                        _ = rtStarMainPage.DialogService.ShowInfoDialogAsync(mes, "OK", "LANRAVAN.starlight+", 500, 300);
                    }
                }
                catch (Exception e)
                {
                    if (rtStarMainPage.PresProject.ShowScriptErrors || rtStarMainPage.StarSettings.ShowScriptErrors)
                    {
                        var mes = $"Exception: {e.Message}";
                        // Reflection wraps an exception thrown inside the invoked method in
                        // TargetInvocationException, so the script's own message is in
                        // InnerException.
                        if (e.InnerException != null)
                        {
                            mes += "\nMethode: " + m + "\n" + e.InnerException.Message;
                        }
                        else
                        {
                            mes += "\nMethode: " + m;
                        }

                        _ = rtStarMainPage.DialogService.ShowInfoDialogAsync(mes, "OK", "LANRAVAN.starlight+", 500, 300);
                    }
                }
            }
            Logger.LogDebug($"END ObjRunInstanceMethod (5) VB.Script='{spage.PageName.Text}' methodName='{methodName}'");
            return result;
        }

        /// <summary>
        /// Simpler variant for page-level calls, with no old-name fallback and no missing-method
        /// message. It skips everything when the page is marked
        /// PageApplicationVBActivatedCodeMissing. Exceptions from the script are caught here and
        /// only written to debug output when ShowScriptErrors is on, so callers get null instead of
        /// an exception.
        /// </summary>
        public object ObjRunInstanceMethod(StarPage spage, string methodName, params object[] args)
        {
            Logger.LogDebug($"START ObjRunInstanceMethod (3) VB.Script='{spage.PageName.Text}' methodName='{methodName}'");
            object result = null;
            if (spage.PageApplicationVBInstance != null)
            {
                if (!spage.PageApplicationVBActivatedCodeMissing)
                {
                    var mip = spage.PageApplicationVBType.GetMethods();
                    foreach (var methodInfo in mip)
                    {
                        if (methodInfo.Name.ToUpper() == methodName.ToUpper())
                        {
                            try
                            {
                                lock (_scriptLock)
                                {
                                    result = spage.PageApplicationVBType.InvokeMember(methodInfo.Name,
                             BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null,
                             spage.PageApplicationVBInstance, args);
                                }
                            }
                            catch (Exception e)
                            {
                                if (rtStarMainPage.StarSettings.ShowScriptErrors)
                                {
                                    e.WriteToDebug(465, "ObjRunInstanceMethod");
                                }
                            }



                            return result;
                        }
                    }
                }
            }
            Logger.LogDebug($"END ObjRunInstanceMethod (3) VB.Script='{spage.PageName.Text}' methodName='{methodName}'");
            return result;
        }

        //Neue VB Funktion Presentation_Load
        public async void RunPresentationLoaded(Assembly assembly)
        {
            // Runs the presentation's Presentation_Load once, unless PresHelper.LoadedPages
            // already marks the active page as loaded. The method is async void, so callers cannot
            // await it and its dialogs may finish after control has returned to them.
            if (PresHelper.LoadedPages.ContainsKey(rtStarMainPage.ActPage.PageName.Text) && PresHelper.LoadedPages[rtStarMainPage.ActPage.PageName.Text])
            {
                return;
            }

            Type type;
            try
            {
                // If the assembly cannot even be queried for the class, the user is told and the
                // application exits.
                type = assembly.GetType("CodePresentation2");
            }
            catch (Exception)
            {
                var mess = "VBAssemblytooold".GetLocalized();
                await rtStarMainPage.DialogService.ShowInfoDialogAsync(mess, "OK", "LANRAVAN.starlight+", 500, 300);

                await rtStarMainPage.ExitApplication(true);
                return;
            }
            if (type != null && !_presentationloaded)
            {
                if (ApplicationInstance != null && !_presentationloaded)
                {
                    try
                    {
                        var hasPresentationLoad = false;
                        // The scan only decides whether to call; the call itself uses the exact
                        // name Presentation_Load and passes one empty-string argument.
                        var mip = type.GetMethods();
                        foreach (var methodInfo in mip)
                        {
                            if (methodInfo.Name.ToUpper() == "PRESENTATION_LOAD")
                            {
                                hasPresentationLoad = true;
                            }
                        }

                        if (hasPresentationLoad)
                        {
                            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public |
                                                       BindingFlags.InvokeMethod;
                            type.InvokeMember("Presentation_Load",
                                flags, null, ApplicationInstance, new object[] { "" });
                        }
                    }
                    catch (Exception e)
                    {
                        var mess = string.Format("errorScript2".GetLocalized(), e.Message);
                        if (rtStarMainPage.PresProject.ShowScriptErrors || rtStarMainPage.StarSettings.ShowScriptErrors)
                        {
                            await rtStarMainPage.DialogService.ShowInfoDialogAsync(mess, "OK", "LANRAVAN.starlight+", 500, 300);
                        }

                        Logger.Log(mess);
                    }

                    // Set after the attempt whether or not it threw, so a failing
                    // Presentation_Load is not retried. When ApplicationInstance is missing, the
                    // flag stays false and a later call can try again.
                    _presentationloaded = true;
                }
                else
                {
                    var mess = "falseAss".GetLocalized();
                    await rtStarMainPage.DialogService.ShowInfoDialogAsync(mess, "OK", "LANRAVAN.starlight+", 500, 300);
                }
            }

            return;
        }

        /// <summary>
        /// Runs the page's "&lt;PageName&gt;_Activated" script method once per page: page "Orders"
        /// calls "Orders_Activated" after CleanVbName. Returns early, without marking the page,
        /// when its script is deactivated, and also returns early when the page was already
        /// activated or activation scripts are blocked.
        /// </summary>
        public async Task CallPageActivated(IStarPage spageIn)
        {
            var spage = spageIn as StarPage;
            Logger.LogDebug($"START BuildScripts CallPageActivated spage={spage.PageName}");
            if (spage.PresPage?.DeactivateScript ?? false)
            {
                Logger.LogDebug($"BuildScripts CallPageActivated return ActivatedCalled = {spage.ActivatedCalled} DeactivatedPageScript = true");
                return;
            }
            if (spage.ActivatedCalled || rtStarMainPage.BlockActivatedScript)
            {
                Logger.LogDebug($"BuildScripts CallPageActivated return ActivatedCalled = {spage.ActivatedCalled} BlockActivatedScript = {rtStarMainPage.BlockActivatedScript} ");
                return;
            }
            // Marked before the script runs, so a repeated activation of the same page is ignored
            // even if the script fails.
            spage.ActivatedCalled = true;
            var pageName = "Page" + spage.PageName.Text;
            // Only CleanVbName is applied here, without the extra ")", space and hyphen
            // replacements used in InitPageObjectsVBScript and CallPageAfterActivated.
            pageName = rtStarMainPage.CleanVbName(pageName);
            if (CompiledAssembly != null)
            {
                Type pageType = null;
                try
                {
                    pageType = CompiledAssembly.GetType(pageName);
                }
                catch (Exception e)
                {
                    Logger.Log(e);
                }

                if (pageType != null && spage.PageApplicationVBInstance != null
                    && spage.PageApplicationVBVInitiated)
                {
                    var ms = spage.PageName.Text + "_Activated";
                    ms = rtStarMainPage.CleanVbName(ms);

                    try
                    {
                        ObjRunInstanceMethod(spage, ms, new object[] { spage.PageName.Text });
                    }
                    catch (Exception e)
                    {
                        if (rtStarMainPage.StarSettings.ShowScriptErrors)
                        {
                            await rtStarMainPage.DialogService.ShowInfoDialogAsync("Activated Error: " + ms, "OK", "LANRAVAN.starlight+", 500, 300);
                            Logger.Log(e);
                        }
                        else
                        {
                            // With error display off, a failing Activated call marks the page, so
                            // the three-argument ObjRunInstanceMethod skips all further page-level
                            // calls for it, including AfterActivated.
                            spage.PageApplicationVBActivatedCodeMissing = true;
                        }
                    }
                }
                else
                {
                    // Reports a missing class only for non-layout pages that do have a script
                    // instance, that is, when the class lookup failed or the page was never
                    // initiated.
                    if (!StarPageHelper.IsLayoutPage(spage.PageName.Text) ? spage.PageApplicationVBInstance != null : false)
                    {
                        var pageClassName = "Page" + spage.PageName.Text;

                        var mess = "Class was not found".GetLocalized()+ ": " + pageClassName;
                        await rtStarMainPage.DialogService.ShowInfoDialogAsync(mess, "OK", "LANRAVAN.starlight+", 500, 300);
                        Logger.Log(mess);
                    }
                }
            }
            Logger.LogDebug($"END BuildScripts CallPageActivated spage={spage.PageName}");
        }


        /// <summary>
        /// Same lookup and call as CallPageActivated, for "&lt;PageName&gt;_AfterActivated", but
        /// without the ActivatedCalled guard, the blocked-script check or the deactivation check.
        /// Its error dialog is fire-and-forget because this method is synchronous.
        /// </summary>
        public void CallPageAfterActivated(StarPage spage)
        {
            Logger.LogDebug($"START BuildScripts CallPageAfterActivated spage={spage.PageName}");
            var pageName = "Page" + spage.PageName.Text;
            pageName = rtStarMainPage.CleanVbName(pageName);
            //Leerzeicehn etc raus
            pageName = pageName.Replace(")", "");
            pageName = pageName.Replace(" ", "_");
            pageName = pageName.Replace("-", "_");
            if (CompiledAssembly != null)
            {
                Type pageType = null;
                try
                {
                    pageType = CompiledAssembly.GetType(pageName);
                }
                catch (Exception e)
                {
                    Logger.Log(e);
                }

                if (pageType != null && spage.PageApplicationVBInstance != null
                    && spage.PageApplicationVBVInitiated)
                {
                    var ms = spage.PageName.Text + "_AfterActivated";
                    ms = rtStarMainPage.CleanVbName(ms);

                    try
                    {
                        ObjRunInstanceMethod(spage, ms, new object[] { spage.PageName.Text });
                    }
                    catch (Exception e)
                    {
                        if (rtStarMainPage.StarSettings.ShowScriptErrors)
                        {
                            _ = rtStarMainPage.DialogService.ShowInfoDialogAsync("AfterActivated Error: " + ms, "OK", "LANRAVAN.starlight+", 500, 300);
                            Logger.LogError(e);
                        }
                        else
                        {
                            spage.PageApplicationVBActivatedCodeMissing = true;
                        }
                    }
                }
            }
            Logger.LogDebug($"END BuildScripts CallPageAfterActivated spage={spage.PageName}");
        }
    }
}
