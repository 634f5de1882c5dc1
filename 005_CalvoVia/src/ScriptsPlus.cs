/*
 * Does the same prepare-and-finalize work as Scripts, but for the StarLight+ target. It has its
 * own header and import list and shares the Scripts.OwnImportsArea marker.
 * ConvertScriptToStarlightPlus runs a fixed, ordered chain of text substitutions through Replace.
 * The direction flag decides for every pair whether the first string becomes the second, or the
 * reverse. Because each step works on the result of the steps before it, the order of the pairs
 * decides what a reverse run produces. Any exception in the chain is swallowed, and the text
 * converted so far is returned.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

#endregion

namespace CalvoVia
{
    public class ScriptsPlus
    {

      
        /// <summary>
        /// Unlike the Scripts list, this one has no empty entries, so every element yields one
        /// Imports line.
        /// </summary>
        public static string[] StarLightClasses = {
                "System",
                "System.Data",
                "System.Collections",
                "System.Collections.Generic",
                "System.Data.SqlClient",
                "System.IO",
                "System.Text",
                "System.Threading",
                "System.Windows",
                "System.Windows.Forms",
                "System.Windows.Media",
                "System.Xml.Serialization",
				"CalvoVia.Project",
				"CalvoVia.Compatible",
				"CalvoVia.AllPower",
                "CalvoVia.Controls",
                "CalvoVia.Controls.LanravanObjects",
                "CalvoVia.Controls.Table",
                "CalvoVia.Appearance",
                "CalvoVia.MetaInfos",

                "SolriNia.WPF.Graphic",
                "SolriNia.WPF.GraphicOptions",
                "SolriNia.WPF.GraphicSidebar",
                "SolriNia.WPF.Map",
                "SolriNia.WPF.MapOptions",
                "SolriNia.WPF.MapSidebar",
                "SolriNia.WPF.Table",
                "SolriNia.WPF.TableOptions",
                "SolriNia.WPF.TableSidebar",
                "SolriNia.WPF.Tacho",
                "SolriNia.WPF.TachoOptions",
                "SolriNia.WPF.TachoSidebar",


                "GalmeVo.WPF.Presentation",
                "GalmeVo.WPF.Presentation.MainPage",
                "GalmeVo.WPF.Presentation.Scripts",
                "GalmeVo.WPF.Presentation.Compatible",
                "GalmeVo.WPF.Presentation.NativeControls",
                "GalmeVo.WPF.Presentation.Controls",
                "GalmeVo.WPF.StaticHelpers" 
 };


        public static string ScriptVersion = "4.3.0005";

        /// <summary>
        /// Starts with "'LANRAVAN.starlight+ converted", the text that ConvertScriptToStarlightPlus
        /// checks to tell whether a script was already converted.
        /// </summary>
        public static string ScriptStart = "'LANRAVAN.starlight+ converted VB-Script " + ScriptVersion + "\r\n"
            + "#const STARLIGHTPLUS = True \r\n"
            + "#const STARLIGHT = True \r\n\r\n";


        /// <summary>
        /// Follows the same steps as Scripts.CleanImports, with a null, empty or whitespace result
        /// of only the header. The difference is that this class's longer header is prepended.
        /// </summary>
        public static string CleanImports(string netscript)
        {
            if (String.IsNullOrWhiteSpace(netscript))
                return ScriptStart + string.Empty;

            int codeStart = netscript.IndexOf(Scripts.OwnImportsArea);

            bool aboveNoCode = false;

            if (codeStart < 0)
            {
                codeStart = netscript.IndexOf("Public Class");
                aboveNoCode = true;
            }

            if (codeStart >= 0)
            {
                // Keeps the one character before the match. A match at index 0 removes nothing.
                netscript = netscript.Remove(0, Math.Max(codeStart - 1, 0));

                if (aboveNoCode)
                    netscript = Scripts.OwnImportsArea + "\r\n" + netscript;
            }


            return ScriptStart + netscript;
        }

        public static string FinalizeAndInsertImports(string silverscript, bool frommikbis)
        {
            // Once renamed, "As StarButtonObj" no longer contains "As ButtonObj", so running these
            // three calls again changes nothing.
            silverscript = silverscript.Replace("As ButtonObj", "As StarButtonObj");
            silverscript = silverscript.Replace("as ButtonObj", "As StarButtonObj");
            silverscript = silverscript.Replace("Dim ButtonObj", "Dim StarButtonObj");


            // Here the same four Controls types go to the NativeControls namespace rather than to
            // Scripts' per-type namespaces.
            silverscript = silverscript.Replace("Lanravan.StarLight.Controls.TableObj", "GalmeVo.WPF.Presentation.NativeControls.TableObj");
            silverscript = silverscript.Replace("Lanravan.StarLight.Controls.MapObj", "GalmeVo.WPF.Presentation.NativeControls.MapObj");
            silverscript = silverscript.Replace("Lanravan.StarLight.Controls.GraphObj", "GalmeVo.WPF.Presentation.NativeControls.GraphObj");
            silverscript = silverscript.Replace("Lanravan.StarLight.Controls.TachoObj", "GalmeVo.WPF.Presentation.NativeControls.TachoObj");

            silverscript = silverscript.Replace("Lanravan.StarLight.ArrayList", "GalmeVo.WPF.Presentation.Compatible.ArrayList");
            silverscript = silverscript.Replace("TalveTroCommon.ArrayList", "GalmeVo.WPF.Presentation.Compatible.ArrayList");
            
            if (frommikbis)
            {
                silverscript = silverscript.Replace("ArgbColors", "ArgbColorsStar");
            }

            // The marker decides whether two line breaks follow the imports, as in Scripts.
            bool hasOwnImportsArea = silverscript.IndexOf(Scripts.OwnImportsArea) >= 0;

            string importLines = "";

            foreach (string sImportString in StarLightClasses)
            {
                if (sImportString.Length > 0)
                    importLines += "Imports " + sImportString + "\r\n";
            }

            // The offset is this class's header length, so the input must begin with
            // ScriptsPlus.ScriptStart, as the output of this class's CleanImports does.
            silverscript = silverscript.Insert(ScriptStart.Length,
                importLines + (hasOwnImportsArea ? "" : "\r\n\r\n"));

            return silverscript;
        }


        /// <summary>
        /// The public entry point always converts forward.
        /// </summary>
        public static string ConvertScriptToStarlightPlus(string script)
        {
            return ConvertScriptToStarlightPlus(script, true);
        }

        internal static string ConvertScriptToStarlightPlus(string script, bool toStarlightPlusIn)
        {
            // Null, empty and whitespace-only input comes back unchanged, null included.
            if (String.IsNullOrWhiteSpace(script))
                return script;

            string outscript = script;

            try
            {
                if (toStarlightPlusIn)
                {
                    // "LANRAVAN.starlight" is a prefix of the converted header. Without this
                    // check, a second forward run would turn an existing header into
                    // "LANRAVAN.starlight+ converted+ converted".
                    if (!outscript.Contains("LANRAVAN.starlight+ converted"))
                    {
                        outscript = Replace(outscript, toStarlightPlusIn, "LANRAVAN.starlight", "LANRAVAN.starlight+ converted");
                    }
                }
                else
                {
                    // In reverse, only the header words go back to "LANRAVAN.starlight". The
                    // "#const STARLIGHTPLUS" line stays.
                    if (outscript.Contains("LANRAVAN.starlight+ converted"))
                    {
                        outscript = Replace(outscript, toStarlightPlusIn, "LANRAVAN.starlight", "LANRAVAN.starlight+ converted");
                    }
                }

                // Four casing variants map to one target. In a reverse run, only this first pair
                // matches, so every qualified dialog becomes "As New OpenFileDialog".
                outscript = Replace(outscript, toStarlightPlusIn, "As New OpenFileDialog", "As New System.Windows.Forms.OpenFileDialog");
                outscript = Replace(outscript, toStarlightPlusIn, "As new OpenFileDialog", "As New System.Windows.Forms.OpenFileDialog");
                outscript = Replace(outscript, toStarlightPlusIn, "as New OpenFileDialog", "As New System.Windows.Forms.OpenFileDialog");
                outscript = Replace(outscript, toStarlightPlusIn, "as new OpenFileDialog", "As New System.Windows.Forms.OpenFileDialog");

                // The reverse run rewrites every ".FileName" in the script, whatever object it
                // belongs to.
                outscript = Replace(outscript, toStarlightPlusIn, ".File.FullName", ".FileName");

                //TableObj
                outscript = Replace(outscript, toStarlightPlusIn, "as Lanravan.StarLight.Table.TableObj", "As TableObj");
                // Several fully qualified names map to the same short name, so a reverse run
                // restores only the first listed pair. For example, "As TableObj" turns back into
                // "as Lanravan.StarLight.Table.TableObj".
                outscript = Replace(outscript, toStarlightPlusIn, "as Lanravan.StarLight.Graph.GraphObj", "As GraphObj");
                outscript = Replace(outscript, toStarlightPlusIn, "as Lanravan.StarLight.Maps.MapObj", "As MapObj");
                outscript = Replace(outscript, toStarlightPlusIn, "as Lanravan.StarLight.Gauge.TachoObj", "As TachoObj");

                // Covers the same four types as the lines above, spelled with the older Controls
                // namespace.
                outscript = Replace(outscript, toStarlightPlusIn, "as Lanravan.StarLight.Controls.TableObj", "As TableObj");
                outscript = Replace(outscript, toStarlightPlusIn, "as Lanravan.StarLight.Controls.GraphObj", "As GraphObj");
                outscript = Replace(outscript, toStarlightPlusIn, "as Lanravan.StarLight.Controls.MapObj", "As MapObj");
                outscript = Replace(outscript, toStarlightPlusIn, "as Lanravan.StarLight.Controls.TachoObj", "As TachoObj");

                outscript = Replace(outscript, toStarlightPlusIn, "As Lanravan.StarLight.Table.TableObj", "As TableObj");
                outscript = Replace(outscript, toStarlightPlusIn, "As Lanravan.StarLight.Graph.GraphObj", "As GraphObj");
                outscript = Replace(outscript, toStarlightPlusIn, "As Lanravan.StarLight.Maps.MapObj", "As MapObj");
                outscript = Replace(outscript, toStarlightPlusIn, "As Lanravan.StarLight.Gauge.TachoObj", "As TachoObj");

                outscript = Replace(outscript, toStarlightPlusIn, "As Lanravan.StarLight.Controls.TableObj", "As TableObj");
                outscript = Replace(outscript, toStarlightPlusIn, "As Lanravan.StarLight.Controls.GraphObj", "As GraphObj");
                outscript = Replace(outscript, toStarlightPlusIn, "As Lanravan.StarLight.Controls.MapObj", "As MapObj");
                outscript = Replace(outscript, toStarlightPlusIn, "As Lanravan.StarLight.Controls.TachoObj", "As TachoObj");

                // The lower-case "dim" forms are normalised to "Dim" in the same step.
                outscript = Replace(outscript, toStarlightPlusIn, "dim Lanravan.StarLight.Table.TableObj", "Dim TableObj");
                outscript = Replace(outscript, toStarlightPlusIn, "dim Lanravan.StarLight.Graph.GraphObj", "Dim GraphObj");
                outscript = Replace(outscript, toStarlightPlusIn, "dim Lanravan.StarLight.Maps.MapObj", "Dim MapObj");
                outscript = Replace(outscript, toStarlightPlusIn, "dim Lanravan.StarLight.Gauge.TachoObj", "Dim TachoObj");

                outscript = Replace(outscript, toStarlightPlusIn, "dim Lanravan.StarLight.Controls.TableObj", "Dim TableObj");
                outscript = Replace(outscript, toStarlightPlusIn, "dim Lanravan.StarLight.Controls.GraphObj", "Dim GraphObj");
                outscript = Replace(outscript, toStarlightPlusIn, "dim Lanravan.StarLight.Controls.MapObj", "Dim MapObj");
                outscript = Replace(outscript, toStarlightPlusIn, "dim Lanravan.StarLight.Controls.TachoObj", "Dim TachoObj");

                outscript = Replace(outscript, toStarlightPlusIn, "Dim Lanravan.StarLight.Table.TableObj", "Dim TableObj");
                outscript = Replace(outscript, toStarlightPlusIn, "Dim Lanravan.StarLight.Graph.GraphObj", "Dim GraphObj");
                outscript = Replace(outscript, toStarlightPlusIn, "Dim Lanravan.StarLight.Maps.MapObj", "Dim MapObj");
                outscript = Replace(outscript, toStarlightPlusIn, "Dim Lanravan.StarLight.Gauge.TachoObj", "Dim TachoObj");

                outscript = Replace(outscript, toStarlightPlusIn, "Dim Lanravan.StarLight.Controls.TableObj", "Dim TableObj");
                outscript = Replace(outscript, toStarlightPlusIn, "Dim Lanravan.StarLight.Controls.GraphObj", "Dim GraphObj");
                outscript = Replace(outscript, toStarlightPlusIn, "Dim Lanravan.StarLight.Controls.MapObj", "Dim MapObj");
                outscript = Replace(outscript, toStarlightPlusIn, "Dim Lanravan.StarLight.Controls.TachoObj", "Dim TachoObj");

                // There is no lower-case "as ButtonObj" pair here, unlike in
                // FinalizeAndInsertImports.
                outscript = Replace(outscript, toStarlightPlusIn, "As ButtonObj", "As StarButtonObj");
                outscript = Replace(outscript, toStarlightPlusIn, "Dim ButtonObj", "Dim StarButtonObj");


                // This line must run first. In reverse, it turns every "System.Data.DataTable"
                // into "C1.Silverlight.Data.DataTable". The later reverse pairs then find nothing,
                // so "Dim t As System.Data.DataTable" becomes "Dim t As
                // C1.Silverlight.Data.DataTable", not "As DataTable".
                outscript = Replace(outscript, toStarlightPlusIn, "C1.Silverlight.Data.DataTable", "System.Data.DataTable");
                outscript = Replace(outscript, toStarlightPlusIn, "As DataTable", "As System.Data.DataTable");
                outscript = Replace(outscript, toStarlightPlusIn, "as DataTable", "As System.Data.DataTable");
                outscript = Replace(outscript, toStarlightPlusIn, "as New DataTable", "As New System.Data.DataTable");
                outscript = Replace(outscript, toStarlightPlusIn, "As new DataTable", "As New System.Data.DataTable");
                outscript = Replace(outscript, toStarlightPlusIn, "as new DataTable", "As New System.Data.DataTable");
                outscript = Replace(outscript, toStarlightPlusIn, "As New DataTable", "As New System.Data.DataTable");


                // This matches the ArrayList name that Scripts.FinalizeAndInsertImports writes,
                // and moves it to the StarLight+ namespace.
                outscript = Replace(outscript, toStarlightPlusIn, "Lanravan.StarLight.Compatible.ArrayList",
                    "GalmeVo.WPF.Presentation.Compatible.ArrayList");

                // In reverse, every ".Item(" call becomes ".getData(".
                outscript = Replace(outscript, toStarlightPlusIn, ".getData(", ".Item(");

            }
            catch (System.Exception)
            {
            }

            // If a step threw, outscript still holds the result of the last step that finished.
            return outscript;
        }

        /// <summary>
        /// With true, str1 is replaced by str2; with false, str2 is replaced by str1. The match is
        /// ordinal and case-sensitive, which is why the callers list separate casing variants.
        /// </summary>
        static string Replace(string strIn, bool str1Tostr2, string str1, string str2)
        {
            if (!str1Tostr2)
                return strIn.Replace(str2, str1);

            return strIn.Replace(str1, str2);
        }
    }
}
