/*
 * Generates and refreshes the VB page script that sits behind a dashboard page. GetPageScript
 * takes the page's stored script, or builds a new class skeleton with CreateNewPageScript.
 * ReplaceWithActualObjectDeclarations then swaps the marked designer block for a fresh one from
 * Declarations. That block comes from two passes over the page objects: PageObjDeclarationsPrivate
 * writes one Dim per object, and PageObjDeclarationsInstance writes the matching assignments
 * inside InitializePageObjects. Both passes turn object names into VB identifiers through
 * GetCleanName with the same table and the same placeholder numbering, so declared and assigned
 * names line up.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Wiring;
using BelveRio.Infrastructure;
using VelnoNia;
using CalvoVia;
using CalvoVia.Controls;
using CalvoVia.Controls.ItemObjects;
using CalvoVia.Project;
using Unity;
using Unity.Lifetime;

namespace GalmeVo.WPF.Helpers
{
    /// <summary>
    /// Holds no mutable state; members work on their arguments and the two read-only replacement
    /// tables.
    /// </summary>
    internal static class ScriptHelper
    {
        /// <summary>
        /// Characters that cannot appear in a VB identifier are mapped to an underscore or dropped
        /// when object names become variable names, e.g. "Temp (C)" loses both brackets and its
        /// space becomes an underscore, giving "Temp_C".
        /// </summary>
        private static readonly Dictionary<string, string> methodNameReplaces = new Dictionary<string, string>
        {
            { "/", "_" },
            { "(", "" },
            { ")", "" },
            { "-", "_" },
            { " ", "_" },
            { ":", "_" },
            { ".", "_" }
        };

        /// <summary>
        /// Same mapping as for object names plus the backslash; used for the page name that forms
        /// the class name and the Activated handler name.
        /// </summary>
        private static readonly Dictionary<string, string> pageNameReplaces = new Dictionary<string, string>
        {
            { "/", "_" },
            { "(", "" },
            { ")", "" },
            { "-", "_" },
            { " ", "_" },
            { ":", "_" },
            { ".", "_" },
            {"\\", "_" },
        };

        /// <summary>
        /// Builds a class for a page that has no script yet: imports, a class named "Page" plus the
        /// cleaned page name deriving from CodePresentation2, an empty constructor, an empty
        /// Activated handler and the marked designer block. When the page has no PresPage the
        /// result is an empty string.
        /// </summary>
        private static string CreateNewPageScript(IStarPage page)
        {
            var pageS = page.PresPage;

            var sb = new StringBuilder();
            if (pageS != null)
            {
                // For a page named "Main View" this gives "Main_View", so the class becomes
                // PageMain_View and the handler Main_View_Activated.
                var cleanPageName = GetCleanName(pageS.PageName.Text, pageNameReplaces);

                var classhead = ScriptsPlus.CleanImports("") + "\r\n" +
                        "\r\n" +
                        $"Public Class Page{cleanPageName}\r\n" +
                        "\r\n" +
                        "Inherits CodePresentation2\r\n" +
                        "\r\n" +
                        "Dim page As StarPage\r\n" +
                        "\r\n" +
                        "'Class Constructor\r\n" +
                        "Public Sub New()\r\n" +
                        "End Sub\r\n" +
                        "\r\n" +
                        "'will be called after every activation of the page\r\n" +
                        $"Public Sub {cleanPageName}_Activated (PageName As String)\r\n" +
                        "\r\n" +
                        "End Sub\r\n" +
                        "\r\n" +
                        "\r\n";

                sb.Append(classhead);
                sb.Append(Declarations(pageS));
                sb.AppendLine();
                sb.AppendLine();
                sb.AppendLine(
                    "End Class\r\n");
            }

            return sb.ToString();
        }

        private static string GetCleanName(string name, Dictionary<string, string> replaces)
        {
            // Ampersands are removed before the keyword check, so "E&xit" becomes "Exit" and is
            // then caught as EXIT.
            string reg = name.Replace("&", "");

            // The comparison ignores case but covers the whole name only, so "exit" becomes
            // "Exitx" while "ExitButton" is kept; this keeps the VB keywords Exit and Sub from
            // becoming identifiers.
            if (reg.ToUpper() == "EXIT")
            {
                reg = "Exitx";
            }
            else if (reg.ToUpper() == "SUB")
            {
                reg = "Subx";
            }

            // Replacements run after the keyword check, so "Sub 1" is not renamed and ends up as
            // "Sub_1".
            foreach (var item in replaces)
            {
                reg = reg.Replace(item.Key, item.Value);
            }

            // The length check guards the index for names that clean down to nothing, such as
            // "()"; those come back empty and the callers substitute a placeholder.
            if (reg.Length > 0)
            {
                var startChar = reg[0];
                // A leading digit gets an X prefix: "3 Axis" becomes "3_Axis" and then "X3_Axis".
                if ("0123456789".Contains(startChar.ToString()))
                {
                    reg = "X" + reg;
                }
            }

            return reg;
        }

        /// <summary>
        /// Line separator for the declaration passes, matching the CRLF used in the generated class
        /// text.
        /// </summary>
        private const string newLine = "\r\n";

        /// <summary>
        /// Produces the designer block between the "'s///" start line and the line ending in "///e"
        /// that ReplaceWithActualObjectDeclarations searches for; if those marker lines change
        /// form, later refreshes will not find the block. A null page yields an empty string.
        /// </summary>
        private static string Declarations(PresPageS page)
        {
            if (page != null)
            {
                var sb = new StringBuilder();
                sb.AppendLine("'s/////////////// Don't change /////////////////////s");
                sb.AppendLine();
                sb.AppendLine("'Required code for Designer support - do not modify");
                sb.AppendLine("'the contents of this section with the code editor.");
                sb.AppendLine();
                sb.AppendLine();
                sb.AppendLine("Dim vpageobjs As VObjects");
                sb.AppendLine("Dim actpagename As String");
                sb.AppendLine();
                sb.Append(PageObjDeclarationsPrivate(page, false));
                sb.AppendLine();
                sb.AppendLine();
                sb.AppendLine();

                sb.AppendLine(
                    "'Initalialises all page objects for use with VB .NET. Don't call directly");

                sb.AppendLine(
                    "Public Sub InitializePageObjects(ByVal starmainpageIn As StarMainPage, ByVal PageIn As StarPage)");
                sb.AppendLine();
                // The generated sub stores its arguments first, because the next lines read
                // Page.PageName to look up the page objects.
                sb.AppendLine("  page = pageIn");
                sb.AppendLine("  StarMainPage = starmainpageIn");

                sb.AppendLine();
                sb.AppendLine("  actpagename = Page.PageName.Text");
                sb.AppendLine("  vpageobjs = pres.GetPageObjects(actpagename)");
                sb.AppendLine();
                // The assignments must follow the vpageobjs lookup above, since each one reads
                // from that collection.
                sb.Append(PageObjDeclarationsInstance(page, false));
                sb.AppendLine();
                sb.AppendLine();
                sb.Append("End Sub");
                sb.AppendLine();
                sb.AppendLine("'e/////////////////////////////////////////////////e");
                return sb.ToString();
            }

            return string.Empty;
        }

        private static StringBuilder PageObjDeclarationsPrivate(PresPageS page, bool withregions)
        {
            var sb = new StringBuilder();
            var objectNameLst = new List<string>();

            // The Excel count decides the workbook field names: with one Excel object the field is
            // plain ThisWorkbook; with two or more each gets its object's name appended, e.g.
            // ThisWorkbookSales and ThisWorkbookCosts, so the fields do not collide.
            int excelCount = 0;
            foreach (var item in page.PageObjects)
            {
                if (item is ExcelBaseObj)
                {
                    excelCount++;
                }
            }

            int counter = 1;
            foreach (var item in page.PageObjects)
            {
                string consistentName = GetCleanName(item.Name, methodNameReplaces);
                // Unnamed objects get the EmptyName placeholder numbered 1, 2, … in page order;
                // the counter rises only for such objects, and PageObjDeclarationsInstance repeats
                // the same numbering so both passes produce identical names.
                if (string.IsNullOrEmpty(consistentName))
                {
                    consistentName = "EmptyNamexxxxxxxxxxxxxxxxxxx" + counter;
                    counter++;
                }

                //duplicate names not allowed
                if (!objectNameLst.Contains(consistentName))
                {
                    objectNameLst.Add(consistentName);

                    // The default VB type is the runtime type's namespace-qualified name; the
                    // branches below swap in script-side class names, tested in order, so the
                    // class checks for buttons, Excel and item objects win over the ObjectType
                    // checks.
                    var t = item.GetType().ToString();
                    if (item is ButtonBaseObj)
                    {
                        t = "StarButtonObj";
                    }
                    else if (item is ExcelBaseObj)
                    {
                        t = "ExcelObj";
                    }
                    else if (item is ItemsBasisObj)
                    {
                        t = "ItemsObj";
                    }
                    else if (item.ObjectType == PresBaseObj.EObjectType.Graph || item.ObjectType == PresBaseObj.EObjectType.LogWindow)
                    {
                        t = "GraphObj";
                    }
                    else if (item.ObjectType == PresBaseObj.EObjectType.Table || item.ObjectType == PresBaseObj.EObjectType.HistView)
                    {
                        t = "TableObj";
                    }
                    else if (item.ObjectType == PresBaseObj.EObjectType.Tacho || item.ObjectType == PresBaseObj.EObjectType.BatteryView)
                    {
                        t = "TachoObj";
                    }
                    else if (item.ObjectType == PresBaseObj.EObjectType.Map || item.ObjectType == PresBaseObj.EObjectType.GpsInfo)
                    {
                        t = "MapObj";
                    }

                    string s = "Dim " + consistentName + " as " + t;
                    sb.Append(s);
                    sb.Append(newLine);

                    var suffix = "";
                    if (excelCount > 1)
                    {
                        suffix = consistentName;
                    }

                    if (item is ExcelBaseObj)
                    {
                        s = "Dim ThisWorkbook" + suffix + " as GrapeCity.Windows.SpreadSheet.UI.GcSpreadSheet";
                        sb.Append(s);
                        sb.Append(newLine);
                    }
                }
                else
                {
                    // A later object whose name cleans to one already used gets no declaration,
                    // e.g. "A-B" after "A B", since both become "A_B"; an error dialog naming the
                    // page and the name is shown without being awaited, and the loop goes on.
                    var hideWindow = WpfContainerManager.Container.Resolve<IDialogService>();
                    var message = string.Format(ResourceExtensions.GetLocalized("PageScriptEditObjectsNameCollision"), page.PageName.Text, consistentName);
                    hideWindow.ShowDialogWithResultAsync(new DialogPar() { Content = message, Title = "LANRAVAN.starlight+", DialogType = DialogType.Error, DialogIcon = DialogIcon.Warning, CanMaximize = false, CanResize = false });
                }
            }

            return sb;
        }

        /// <summary>
        /// Writes the body of InitializePageObjects: each object is fetched from vpageobjs by its
        /// cleaned name, and each Excel object's ExcelSheet goes to the workbook field chosen by
        /// the same suffix rule as the declarations. Repeated names are not skipped here, so every
        /// object yields an assignment line.
        /// </summary>
        private static StringBuilder PageObjDeclarationsInstance(PresPageS page, bool withregions)
        {
            int excelCount = 0;
            foreach (var item in page.PageObjects)
            {
                if (item is ExcelBaseObj)
                {
                    excelCount++;
                }
            }

            int counter = 1;
            var sb = new StringBuilder();
            foreach (var item in page.PageObjects)
            {
                string consistentName = GetCleanName(item.Name, methodNameReplaces);
                if (string.IsNullOrEmpty(consistentName))
                {
                    consistentName = "EmptyNamexxxxxxxxxxxxxxxxxxx" + counter;
                    counter++;
                }

                // For an object named "Level 1" this writes: Level_1 = vpageobjs("Level_1"),
                // indented by two spaces.
                string s = "  " + consistentName + " = vpageobjs(\"" + consistentName + "\")";
                sb.Append(s);
                sb.Append(newLine);

                if (item is ExcelBaseObj)
                {
                    var suffix = "";
                    if (excelCount > 1)
                    {
                        suffix = consistentName;
                    }

                    s = "ThisWorkbook" + suffix + " = " + consistentName + ".ExcelSheet";
                    sb.Append(s);
                    sb.Append(newLine);
                }
            }

            return sb;
        }

        /// <summary>
        /// Strips imports with the Plus or classic cleaner, replaces the marked designer block with
        /// a fresh one, then converts the script to the chosen target and reinserts its imports. A
        /// given presPage is used instead of page.PresPage for the new block.
        /// </summary>
        public static string ReplaceWithActualObjectDeclarations(IStarPage page, string script, bool forStarlightPlusIn, PresPageS presPage = null)
        {
            script = forStarlightPlusIn ? ScriptsPlus.CleanImports(script) : Scripts.CleanImports(script);
            var startIndex =
                script.IndexOf("'s///", 0);

            var endIndex =
                script.IndexOf("///e", 0);
            // Replacement happens only when both markers are found and the start marker is past
            // the first character; otherwise the script keeps its old block and only the
            // conversion steps run.
            if (startIndex > 0 && endIndex > 0)
            {
                var presPageS = presPage ?? page.PresPage;
                var text = Declarations(presPageS);
                // Removes from the start marker through the four characters of "///e" plus one
                // more character, then inserts the new block at the same place; with start 120 and
                // end 400, 285 characters go, positions 120 to 404.
                script = script.Remove(startIndex, (endIndex - startIndex) + 4 + 1);
                script = script.Insert(startIndex, text);
            }

            script = forStarlightPlusIn ? ScriptsPlus.FinalizeAndInsertImports(ScriptsPlus.ConvertScriptToStarlightPlus(script), false) : Scripts.FinalizeAndInsertImports(Scripts.ConvertScriptToStarlight(script), false);
            return script;
        }

        /// <summary>
        /// Uses the stored Plus script when it is present and non-empty, else a new skeleton, and
        /// always runs it through the Plus branch of ReplaceWithActualObjectDeclarations.
        /// </summary>
        public static string GetPageScript(IStarPage page)
        {
            string sqlSourceCode = string.Empty;
            if (page.PresPage?.PageScriptPlus != null && !string.IsNullOrEmpty(page.PresPage.PageScriptPlus.Script))
            {
                sqlSourceCode = page.PresPage.PageScriptPlus.Script;
            }

            // generate a new class, if we didn't find a script
            if (string.IsNullOrEmpty(sqlSourceCode))
            {
                sqlSourceCode = CreateNewPageScript(page);
            }

            // if it isn't the first time, the users have to alter lines between the declarations
            // the chance to use objects via GetPageObject is given, if this part is removed by the users,
            // we have to insert it here again.
            return ReplaceWithActualObjectDeclarations(page, sqlSourceCode, true);
        }
    }
}
