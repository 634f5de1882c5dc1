/*
 * Prepares VB script text for the StarLight target in two steps. CleanImports cuts away everything
 * above the user import marker, or above the first "Public Class" if there is no marker, and puts
 * ScriptStart in front. FinalizeAndInsertImports then renames several type references and inserts
 * one Imports line per non-empty StarLightClasses entry at offset ScriptStart.Length. That offset
 * only lines up when the text already starts with this class's header, so the two calls must run
 * in that order. ConvertScriptToStarlight hands the text to ScriptsPlus with direction false,
 * which runs that class's substitutions in reverse.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace CalvoVia
{
    public class Scripts
    {

        /// <summary>
        /// Begins with an apostrophe, so in the script it is a VB comment line. ScriptsPlus reads
        /// this same field.
        /// </summary>
        public static string OwnImportsArea = "'#region UserImports";

        /// <summary>
        /// Empty entries are skipped when import lines are built, so they only group the list and
        /// add no Imports line.
        /// </summary>
        public static string[] StarLightClasses = {
                "System",
                "System.Collections",
                "System.Collections.Generic",
                "System.IO",
                "System.Text",
                "System.Threading",
                "System.Windows",
                "System.Windows.Controls",
                "System.Windows.Media",
                "",
                "CalvoVia.Project",
				"CalvoVia.Compatible",
                "CalvoVia.AllPower",
                "CalvoVia.Controls",
                "CalvoVia.Controls.LanravanObjects",
                "CalvoVia.Controls.Table",
                "CalvoVia.Appearance",
                "CalvoVia.MetaInfos",
                "",
                "Lanravan.StarLight",
                "Lanravan.StarLight.AllPower",
                "Lanravan.StarLight.Styles",
                "Lanravan.StarLight.Controls",
                "Lanravan.StarLight.Controls.LanravanObj",
                "Lanravan.StarLight.Graph",
                "Lanravan.StarLight.Maps",
                "Lanravan.StarLight.Table",
                "Lanravan.StarLight.Gauge",
                "Lanravan.StarLight.MainPage",
                "Lanravan.StarLight.Scripts",
                "Lanravan.StarLight.Compatible",
                "",
                "C1.Silverlight.Data" };


        public static string ScriptVersion = "4.3.0005";

        /// <summary>
        /// Its length is the insertion offset that FinalizeAndInsertImports uses for the Imports
        /// block.
        /// </summary>
        public static string ScriptStart = "'LANRAVAN.starlight VB-Script " + ScriptVersion + "\r\n"
            + "#const STARLIGHT = True \r\n\r\n";

        public static string CleanImports(string netscript)
        {
            // Null, empty or whitespace-only input yields just the header.
            if (String.IsNullOrWhiteSpace(netscript))
                return ScriptStart + string.Empty;

            int codeStart = netscript.IndexOf(OwnImportsArea);

            bool aboveNoCode = false;

            // With no marker, fall back to the class start and remember that the marker must be
            // added back in front of the code.
            if (codeStart < 0)
            {
                codeStart = netscript.IndexOf("Public Class");
                aboveNoCode = true;
            }

            if (codeStart >= 0)
            {
                // Removes codeStart - 1 characters, so the one character just before the match is
                // kept. For example, a match at index 10 removes indexes 0 to 8 and keeps index 9.
                // Math.Max keeps the count at 0 when the match is at index 0.
                netscript = netscript.Remove(0, Math.Max(codeStart - 1, 0));

                if (aboveNoCode)
                    netscript = OwnImportsArea + "\r\n" + netscript;
            }


            // If neither the marker nor "Public Class" is found, the whole input is kept behind
            // the header.
            return ScriptStart + netscript;
        }

        public static string FinalizeAndInsertImports(string silverscript, bool frommikbis)
        {
            // String.Replace is ordinal and case-sensitive, so the lower-case "as" spelling needs
            // its own call. That call also normalises it to "As".
            silverscript = silverscript.Replace("As ButtonObj", "As StarButtonObj");
            silverscript = silverscript.Replace("as ButtonObj", "As StarButtonObj");
            silverscript = silverscript.Replace("Dim ButtonObj", "Dim StarButtonObj");

            // Moves fully qualified names from the Controls namespace into the separate namespaces
            // that the import list also names.
            silverscript = silverscript.Replace("Lanravan.StarLight.Controls.TableObj", "Lanravan.StarLight.Table.TableObj");
            silverscript = silverscript.Replace("Lanravan.StarLight.Controls.MapObj", "Lanravan.StarLight.Maps.MapObj");
            silverscript = silverscript.Replace("Lanravan.StarLight.Controls.GraphObj", "Lanravan.StarLight.Graph.GraphObj");
            silverscript = silverscript.Replace("Lanravan.StarLight.Controls.TachoObj", "Lanravan.StarLight.Gauge.TachoObj");

            silverscript = silverscript.Replace("Lanravan.StarLight.ArrayList", "Lanravan.StarLight.Compatible.ArrayList");
            silverscript = silverscript.Replace("TalveTroCommon.ArrayList", "Lanravan.StarLight.Compatible.ArrayList");

            if (frommikbis)
            {
                // This is a plain substring replace, so every identifier that contains ArgbColors
                // is changed.
                silverscript = silverscript.Replace("ArgbColors", "ArgbColorsStar");
            }

            // If the marker line is present, it already follows the header, so no blank lines are
            // added after the imports. Without it, two line breaks separate the imports from the
            // code.
            bool hasOwnImportsArea = silverscript.IndexOf(OwnImportsArea) >= 0;

            string importLines = "";

            foreach (string sImportString in StarLightClasses)
            {
                if (sImportString.Length > 0)
                    importLines += "Imports " + sImportString + "\r\n";
            }

            // Throws ArgumentOutOfRangeException if the script is shorter than ScriptStart.
            // CleanImports output always starts with the header.
            silverscript = silverscript.Insert(ScriptStart.Length,
                importLines + (hasOwnImportsArea ? "" : "\r\n\r\n"));

            return silverscript;
        }


        /// <summary>
        /// Passing false makes every substitution pair run backwards, from StarLight+ names to
        /// StarLight names.
        /// </summary>
        public static string ConvertScriptToStarlight(string script)
        {
            return ScriptsPlus.ConvertScriptToStarlightPlus(script, false);
        }
    }
}
