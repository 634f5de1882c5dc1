/*
 * Provides a WPF editor for the formula of one grid column or row, together with its list of
 * replacement conditions, and a checker that validates the typed formula. Init stores the result
 * of ProtobufHelper.Clone for the column or row, fills the key, operator and condition grids, and
 * runs the checker once so any error shows at once. Double-tapping grid cells inserts signs or
 * "[GridKey]" keys at the caret. The nested DoPlausi class runs a fixed chain of text checks, a
 * small recursive parser and a key lookup, and reports the first failure through its return text,
 * Message and CarretPos, which RunOnlyPlause turns into the error line, a selection or a caret
 * move. Conditions are edited in FormulaCondDialog instances shown through the injected dialog
 * service, and GetData writes the conditions and the formula text back into the caller's
 * ColRowData.
 */
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner
{
    using System.Threading.Tasks;

    using BelveRio.Infrastructure;

    using CalvoVia.AllPower;
    using CalvoVia.MetaInfos;

    using PrinoVia;
    using PrinoVia.Helpers;
    using VelnoNia;

    using GalmeVo.WPF.Localization;

    using Unity;

    /// <summary>
    /// Interaction logic for FormulaDialog.xaml
    /// </summary>
    public partial class FormulaDialog : UserControl
    {
        #region dps

        /// <summary>
        /// The setter stores what ProtobufHelper.Clone returns for the value rather than the
        /// caller's instance, so later steps such as the GridKey assignment in Init and the read of
        /// FormelReplaceConditionList in FillCondList work on that result.
        /// </summary>
        public StarUltimateColRow RtStarultimateColRow
        {
            get { return this.rtStarultimateColRow; }
            set
            {
                this.rtStarultimateColRow = ProtobufHelper.Clone(value);
            }
        }

        /// <summary>
        /// Backing field for RtStarultimateColRow; assigning it directly skips the clone done by
        /// the property setter.
        /// </summary>
        internal StarUltimateColRow rtStarultimateColRow;

        /// <summary>
        /// Set by Init; when true the column keys are the primary list and the row keys the
        /// secondary list for DoPlausi, otherwise the other way round.
        /// </summary>
        internal bool _isCol;

        private readonly IDialogService _dialogService;

        /// <summary>
        /// Bracketed keys of the form "[GridKey]" collected by AddTreeItemStarColRow; one Init call
        /// adds to only one of the two lists, chosen by its isCol argument. An empty secondary list
        /// makes CheckColRows accept any key part after a semicolon.
        /// </summary>
        internal List<string> listOfCols = new List<string>();
        internal List<string> listOfRows = new List<string>();

        /// <summary>
        /// Validates one formula string against lists of known keys. The constructor normalises the
        /// text, and Run applies the checks in a fixed order and returns the first failure text or
        /// null. Message and CarretPos carry the location of some failures back to the caller.
        /// RunOnlyPlause creates a new instance for each check, which matters because Message and
        /// CarretPos are only ever set, never cleared.
        /// </summary>
        internal class DoPlausi
        {
            /// <summary>
            /// The formula with at most one leading '=' removed; it is the empty string when the
            /// input was null or empty, so the checks never see null.
            /// </summary>
            readonly private string formel;

            // eine möglicherweise fehlerhafte Spalte oder Zeile
            public string Message { get; set; }

            /// <summary>
            /// Keys valid for the grid direction being edited, in "[key]" form; CheckColRows looks
            /// up each bracketed token here first.
            /// </summary>
            private List<string> listePrimary;
            /// <summary>
            /// Keys for the other direction, used only for the part after ';' in a token; null or
            /// empty means any such part is accepted.
            /// </summary>
            private List<string> listeSecondary;
            /// <summary>
            /// Resolved from the static container in the constructor; CheckColRows reads the
            /// dimension metadata from it.
            /// </summary>
            private readonly WcfConnector WcfConnector;

            /// <summary>
            /// Position for the text box caret after a failed check, or -1. Only CheckOperatoren
            /// sets it, and RunOnlyPlause uses it only when Message is empty and the value is above
            /// 0.
            /// </summary>
            public int CarretPos
            {
                get { return carretPos; }
                set { carretPos = value; }
            }

            private int carretPos = -1;

            /// <summary>
            /// Stores the list references as given and strips a single leading '=': "=[A]+1"
            /// becomes "[A]+1", while "==1" becomes "=1".
            /// </summary>
            public DoPlausi(string _formel, List<string> _liste, List<string> _listeSecondary = null)
            {
                listePrimary = _liste;
                listeSecondary = _listeSecondary;
                WcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;

                if (string.IsNullOrEmpty(_formel))
                {
                    formel = string.Empty;
                    return;
                }

                if (_formel.StartsWith("="))
                {
                    formel = _formel.Remove(0, 1);
                }
                else
                {
                    formel = _formel;
                }
            }

            /// <summary>
            /// Checks run in sequence and stop at the first failure, returning the localized text
            /// for its key followed by the stripped formula in parentheses; null means every check
            /// passed. The key lookup runs last, so a formula with both an unknown key and an error
            /// caught by an earlier check reports only the earlier one. CheckOperatoren,
            /// CheckOperatorenLast and CheckOperatorenAtEnd all report the same message key.
            /// </summary>
            public string Run()
            {
                if (string.IsNullOrEmpty(formel))
                {
                    // Here formel is empty, so the appended part is just " ()".
                    return Localization.ResourceExtensions.GetLocalized("EmptyFormula") + " (" + formel + ")";
                }

                // Example: "ABS([A]" has one '(' and no ')' and fails here before any other check
                // runs.
                if (!CheckRundeKlammern(formel))
                {
                    return Localization.ResourceExtensions.GetLocalized("PlausiRundeKlammern") + " (" + formel + ")";
                }

                if (!CheckEckigeKlammern(formel))
                {
                    return Localization.ResourceExtensions.GetLocalized("PlausiEckigeKlammern") + " (" + formel + ")";
                }

                if (!CheckFirstSign(formel))
                {
                    return Localization.ResourceExtensions.GetLocalized("PlausiErstes") + " (" + formel + ")";
                }

                // Fails when a ']' is directly followed by '[', as in "[A][B]"; this is also the
                // only check that sets CarretPos.
                if (!CheckOperatoren(formel))
                {
                    return Localization.ResourceExtensions.GetLocalized("PlausiOperatoren") + " (" + formel + ")";
                }

                // Fails when a digit run touches a key bracket from outside, as in "[A]2" or
                // "1+2[A]".
                if (!CheckOperatorenKonstante(formel))
                {
                    return Localization.ResourceExtensions.GetLocalized("PlausiKonstanten") + " (" + formel + ")";
                }

                // Sets Message to the trailing sign, e.g. "*" for "[A]*", which RunOnlyPlause then
                // looks for and selects in the text box.
                if (!CheckOperatorenLast(formel))
                {
                    return Localization.ResourceExtensions.GetLocalized("PlausiOperatoren") + " (" + formel + ")";
                }

                // Also catches trailing comparison signs such as "[A]>="; this check sets no
                // Message.
                if (!CheckOperatorenAtEnd(formel))
                {
                    return Localization.ResourceExtensions.GetLocalized("PlausiOperatoren") + " (" + formel + ")";
                }

                if (!CheckLettersInKlammern(formel))
                {
                    return Localization.ResourceExtensions.GetLocalized("PlausiLetters") + " (" + formel + ")";
                }

                // Syntax check by the recursive parser; parser exceptions are caught inside
                // IsValidFormula and only turn into false here.
                if (!IsValidFormula(formel))
                {
                    return Localization.ResourceExtensions.GetLocalized("PlausiFormula") + " (" + formel + ")";
                }

                // The only check that consults the key lists and the dimension metadata; on
                // failure Message holds the rejected token.
                if (!CheckColRows(formel))
                {
                    return Localization.ResourceExtensions.GetLocalized("FalscheSpalteOderZeile") + " (" + formel + ")";
                }

                return null;
            }

            /// <summary>
            /// Finds every "[...]" token with a lazy pattern, so "[A1]+[B2;3]" yields "[A1]" and
            /// "[B2;3]", each with its brackets, and accepts a token if the primary list holds it
            /// exactly. Other tokens pass when they contain ';' and the part after it passes the
            /// secondary list, or, without ';', when the inner text equals a dimension's Caption or
            /// is in its Captions. The first rejected token ends the scan with false and sets
            /// Message.
            /// </summary>
            internal bool CheckColRows(string stringToParse)
            {
                string pattern = System.Text.RegularExpressions.Regex.Escape("[") + @"(.*?)]";
                MatchCollection matchList = Regex.Matches(stringToParse, pattern);
                foreach (var item in matchList)
                {
                    Match match = (Match)item;
                    if (listePrimary.IndexOf(match.Value) < 0)
                    {
                        // pos can't be 0 here because every match starts with '[', so any ';'
                        // inside the token takes this branch.
                        int pos = match.Value.IndexOf(';');
                        if (pos > 0)
                        {
                            // prüfen auf secondarygridkey
                            string scndkey = match.Value.Substring(pos + 1, match.Value.Length - pos - 2);
                            // Example: "[B2;3]" has pos 3, so the substring starts at index 4 with
                            // length 6 - 3 - 2 = 1, giving "3", which is wrapped as "[3]" to match
                            // the list's format.
                            scndkey = "[" + scndkey + "]";
                            // Only the part after ';' is looked up; a missing or empty secondary
                            // list accepts it unconditionally.
                            if (listeSecondary == null || listeSecondary.Count <= 0 || listeSecondary.Contains(scndkey))
                            {
                                continue;
                            }

                            // Message combines token and derived key, e.g. "[B2;3] / '[3]'";
                            // RunOnlyPlause finds no such text in the formula, so this case
                            // selects nothing.
                            Message = match.Value + " / '" + scndkey + "'";
                            return false;
                        }

                        // Inner text without the brackets, e.g. "Region" from "[Region]", which is
                        // compared with the dimension captions.
                        string ret = match.Value.Substring(1, match.Value.Length - 2);
                        bool isDim = false;
                        foreach (StarDim dim in WcfConnector.ExtendedUserInfos.MetaData.Dims)
                        {
                            // Every dimension of the user's metadata is tried in turn; a dimension
                            // whose Captions list is null is matched on Caption alone.
                            if (dim.Caption == ret || (dim.Captions != null && dim.Captions.Contains(ret)))
                            {
                                // A token that matches a dimension caption is accepted, and the
                                // tokens after it are still checked.
                                isDim = true;
                                break;
                            }
                        }

                        if (isDim)
                        {
                            continue;
                        }

                        // The bare token, e.g. "[X9]", is later put in for {0} in the message and
                        // selected in the text box.
                        Message = match.Value;
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Compares only the total counts: "[A]+[B" has two '[' and one ']' and fails.
            /// </summary>
            internal bool CheckEckigeKlammern(string stringToParse)
            {
                int countOfOPB = stringToParse.ToCharArray().Count(c => c == '[');
                int countOfClB = stringToParse.ToCharArray().Count(c => c == ']');

                if (countOfClB != countOfOPB)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Same count comparison for round brackets: "IF([A]&gt;1;[B];[C]" has one '(' and no
            /// ')'.
            /// </summary>
            internal bool CheckRundeKlammern(string stringToParse)
            {
                int countOfOPB = stringToParse.ToCharArray().Count(c => c == '(');
                int countOfClB = stringToParse.ToCharArray().Count(c => c == ')');

                if (countOfClB != countOfOPB)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Accepts a formula that, after trimming, starts with '[' or '(', with any operator
            /// sign or function name (compared upper-cased, so "abs(" counts as "ABS"), with a
            /// digit, or with '='. A leading "-" passes because "-" is an operator sign, while a
            /// start such as "x+1" fails. The '=' case lets through a second '=' that is left after
            /// the constructor removed the first.
            /// </summary>
            internal bool CheckFirstSign(string stringToParse)
            {
                bool returnVal = false;
                string text = stringToParse;
                text = text.Trim();
                if (text != null)
                {
                    if (text.StartsWith("[") || text.StartsWith("("))
                    {
                        returnVal = true;
                    }
                    else
                    {
                        foreach (string s in OperatorSigns)
                        {
                            if (text.ToUpper().StartsWith(s))
                            {
                                returnVal = true;
                                break;
                            }
                        }
                    }
                }

                // This builds a regex from the first character and tests it against the digits.
                // The result is true only when that character, escaped as a literal, matches within
                // "0123456789".
                if (!returnVal && !string.IsNullOrEmpty(text) && new Regex(Regex.Escape(text.Substring(0, 1))).IsMatch("0123456789"))
                {
                    returnVal = true;
                }

                if (!returnVal && text.StartsWith("="))
                {
                    returnVal = true;
                }

                return returnVal;
            }

            /// <summary>
            /// Walks the formula from each ']' to the next '[' and fails when the two are adjacent,
            /// meaning two keys follow each other with no operator between them. On the first hit
            /// CarretPos is the index of that '[' in the stripped formula plus 1, because
            /// lastposbase starts at 1 and adds the length cut off in each round.
            /// </summary>
            internal bool CheckOperatoren(string stringToParse)
            {
                bool returnVal = true;
                string text = stringToParse;

                int lastposbase = 1;
                if (!string.IsNullOrEmpty(text))
                {
                    while (true)
                    {
                        int posFirst = text.IndexOf("]", StringComparison.Ordinal);
                        if (posFirst <= -1)
                        {
                            break;
                        }

                        int posSecond = text.IndexOf("[", posFirst, StringComparison.Ordinal);
                        // IndexOf starts at posFirst, where a ']' stands, so this only triggers
                        // when no '[' follows and the result is -1.
                        if (posSecond <= posFirst)
                        {
                            break;
                        }

                        if (posSecond == posFirst + 1)
                        {
                            returnVal = false;
                            // Trace for "[A]+[B][C]": the first round finds ']' at 2 and '[' at 4,
                            // cuts to "B][C]" and sets lastposbase to 6; the second round finds
                            // ']' at 1 and '[' at 2, so CarretPos is 6 + 2 = 8, one past index 7
                            // of the bracket that opens "[C]".
                            CarretPos = lastposbase + posSecond;
                            break;
                        }

                        // Continues after the '[' just found, so the next ']' searched for is the
                        // one closing that key.
                        text = text.Substring(posSecond + 1);
                        lastposbase = lastposbase + posSecond + 1;
                    }
                }

                return returnVal;
            }

            /// <summary>
            /// Rejects numeric constants glued to keys. All spaces are removed first, then each
            /// digit run is located by its first occurrence in the text, and the check fails if the
            /// character before it is ']' or the one after it is '['; e.g. "[A]2" fails because "2"
            /// sits at index 3 after ']'. Occurrences at index 0 are not examined, and digits
            /// inside a key such as "[A1]" pass since they sit between a letter and ']'.
            /// </summary>
            internal bool CheckOperatorenKonstante(string textIn)
            {
                bool returnVal = true;
                string text = textIn;
                text = text.Trim();
                text = text.Replace(" ", string.Empty);
                if (!string.IsNullOrEmpty(text))
                {
                    Regex regexp = new Regex("[0-9]+");
                    if (regexp.IsMatch(text))
                    {
                        MatchCollection matchList = regexp.Matches(text);
                        for (int i = 0; i < matchList.Count; i++)
                        {
                            int pos = text.IndexOf(matchList[i].Value, StringComparison.Ordinal);
                            if (pos > 0)
                            {
                                if (text.Substring(pos - 1, 1).Equals("]"))
                                {
                                    returnVal = false;
                                    break;
                                }

                                try
                                {
                                    // The length test keeps Substring within the string when the
                                    // number ends the formula.
                                    if (text.Length > pos + matchList[i].Value.Length && text.Substring(pos + matchList[i].Value.Length, 1).Equals("["))
                                    {
                                        returnVal = false;
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Log(ex.Message);
                                }
                            }
                        }
                    }
                }

                return returnVal;
            }

            /// <summary>
            /// Upper-cases the space-free text and fails if it ends with any operator sign or
            /// function name; Message receives the matched sign for RunOnlyPlause.
            /// </summary>
            internal bool CheckOperatorenLast(string stringToParse)
            {
                bool returnVal = true;
                string text = stringToParse;
                text = text.Trim();
                text = text.Replace(" ", string.Empty);
                if (!string.IsNullOrEmpty(text))
                {
                    foreach (string s in OperatorSigns)
                    {
                        if (text.ToUpper().EndsWith(s))
                        {
                            returnVal = false;
                            Message = s;
                            break;
                        }
                    }
                }

                return returnVal;
            }

            /// <summary>
            /// Fails when two operator signs stand directly next to each other, with a minus right
            /// after '*' or '/' allowed. For each sign only its first occurrence in the space-free,
            /// upper-cased text is examined. Example: "[A]+-[B]" finds "+" at 3 and "-" at 4 and
            /// returns false; "[A]*-[B]" is first marked false, then set back to true because the
            /// character after "*" is "-".
            /// </summary>
            internal bool CheckOperatorenSepareted(string stringToParse)
            {
                bool returnVal = true;
                string text = stringToParse;
                text = text.Trim();
                text = text.Replace(" ", string.Empty);
                if (!string.IsNullOrEmpty(text))
                {
                    foreach (string s in OperatorSigns)
                    {
                        int pos = text.ToUpper().IndexOf(s, StringComparison.Ordinal);
                        if (pos > -1)
                        {
                            foreach (string sa in OperatorSigns)
                            {
                                try
                                {
                                    if (text.Length > pos + 1)
                                    {
                                        int posa = text.ToUpper().IndexOf(sa, pos + 1, StringComparison.Ordinal);
                                        // Function names are skipped as the second sign, so
                                        // "[A]+ABS([B])" is not rejected although "ABS" starts
                                        // right after "+".
                                        if (!sa.Equals(WennSting) && !sa.Equals(AbsSting) && !sa.Equals(SummeSting) && !sa.Equals(CagrSting)
                                                              && !sa.Equals(PowerSting) && !sa.Equals(ElementIndexSting)
                                                              && posa == pos + 1)
                                        {
                                            returnVal = false;
                                            break;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Log(ex.Message);
                                }
                            }

                            // returnVal is false here only when the inner loop found an adjacent
                            // pair for this sign s.
                            if (!returnVal)
                            {
                                bool isOk = false;

                                // Minus hinter * und / ist erlaubt!
                                if (s.Equals("*") || s.Equals("/"))
                                {
                                    try
                                    {
                                        if (text.Length > pos + 1 && text.Substring(pos + 1, 1).Equals("-"))
                                        {
                                            isOk = true;
                                            returnVal = true;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.Log(ex.Message);
                                    }
                                }

                                // Any other adjacent pair ends the outer loop, and the method
                                // returns false.
                                if (!isOk)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                return returnVal;
            }

            /// <summary>
            /// Space-free, case-sensitive check that the formula does not end with an operator sign
            /// or with a comparison sign from ConditionSigns; "[A]&gt;=" and "[A]&lt;" both fail.
            /// Unlike CheckOperatorenLast it sets no Message.
            /// </summary>
            internal bool CheckOperatorenAtEnd(string stringToParse)
            {
                bool returnVal = true;
                string text = stringToParse;
                text = text.Trim();
                text = text.Replace(" ", string.Empty);
                if (!string.IsNullOrEmpty(text))
                {
                    foreach (string s in OperatorSigns)
                    {
                        if (text.EndsWith(s))
                        {
                            returnVal = false;
                            break;
                        }
                    }

                    if (returnVal)
                    {
                        foreach (string s in ConditionSigns)
                        {
                            if (text.EndsWith(s))
                            {
                                returnVal = false;
                                break;
                            }
                        }
                    }
                }

                return returnVal;
            }

            /// <summary>
            /// Validates runs of letters, digits, ';' and ',' that end with '_' (the pattern
            /// requires the underscore), so formulas without '_' pass unchanged. It fails when a
            /// run sits right after ']' or right before '[' without containing ';', or when a run
            /// is closed by ']' without a '[' right before it. A run opened by '[' but not yet
            /// closed is kept in mustBeAtLast and joined with the text up to the next run, so
            /// "[A_B_]" is checked as the single piece "A_B_" at index 1, between '[' and ']', and
            /// passes.
            /// </summary>
            internal bool CheckLettersInKlammern(string textIn)
            {
                bool returnVal = true;
                string text = textIn;
                text = text.Trim();
                text = text.Replace(" ", string.Empty);
                if (!string.IsNullOrEmpty(text))
                {
                    Regex regexpNumbers = new Regex("[A-Za-z0-9;,]+_");
                    if (regexpNumbers.IsMatch(text))
                    {
                        MatchCollection matchNumbers = regexpNumbers.Matches(text);
                        int lastPos = 0;
                        string mustBeAtLast = string.Empty;
                        for (int i = 0; i < matchNumbers.Count; i++)
                        {
                            string testString = matchNumbers[i].Value.ToUpper();

                            // mustBeAtLast holds the runs since an unclosed '['; the current run
                            // is joined with them and the text in between, e.g. "A_" plus "" plus
                            // "B_" gives "A_B_".
                            if (mustBeAtLast.Length > 0)
                            {
                                string middle = string.Empty;

                                if (i > 0)
                                {
                                    // middle is the text from the end of the previous run to the
                                    // start of this one.
                                    int pos1 = matchNumbers[i - 1].Index + matchNumbers[i - 1].Length;
                                    int len = matchNumbers[i].Index - pos1;
                                    middle = text.Substring(pos1, len);
                                }

                                testString = mustBeAtLast + middle + matchNumbers[i].Value;
                            }

                            // Searching from lastPos skips text already accepted; lastPos does not
                            // move while mustBeAtLast is pending, so the joined piece is found
                            // from the position of its first run.
                            int pos = text.IndexOf(testString, lastPos, StringComparison.Ordinal);
                            // A run at index 0, or one not found, is not checked at all.
                            if (pos > 0)
                            {
                                // Example: "[A]B_" fails because "B_" is at index 3, right after
                                // ']'.
                                if (text.Substring(pos - 1, 1).Equals("]") && !testString.Contains(';'))
                                {
                                    returnVal = false;
                                    break;
                                }

                                try
                                {
                                    if (text.Length > pos + testString.Length && text.Substring(pos + testString.Length, 1).Equals("[") && !testString.Contains(';'))
                                    {
                                        returnVal = false;
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Log(ex.Message);
                                }

                                bool isOk = false;

                                string partOfCol = testString;

                                Regex regexpNum = new Regex("[0-9]+");
                                if (regexpNum.IsMatch(partOfCol))
                                {
                                    MatchCollection matchNum = regexpNum.Matches(partOfCol);
                                    if (matchNum.Count == 1)
                                    {
                                        if (matchNum[0].Value.Equals(partOfCol))
                                        {
                                            isOk = true;
                                        }
                                    }
                                }

                                // modeBegin means the run follows '[', modeEnd means it is
                                // followed by ']'; both together mean the run is the whole content
                                // of a key.
                                bool modeBegin = false;
                                bool modeEnd = false;

                                if (!isOk)
                                {
                                    if (text.Substring(pos - 1, 1).Equals("["))
                                    {
                                        modeBegin = true;
                                    }

                                    try
                                    {
                                        if (text.Length > pos + testString.Length)
                                        {
                                            if (text.Substring(pos + testString.Length, 1).Equals("]"))
                                            {
                                                modeEnd = true;
                                            }
                                            else if (testString.Contains(";"))
                                            {
                                                // A run containing ';' that is followed by anything
                                                // but ']' is accepted without the bracket rules.
                                                isOk = true;
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.Log(ex.Message);
                                    }
                                }

                                if (!isOk)
                                {
                                    if (CheckOperator(testString))
                                    {
                                        if (modeEnd)
                                        {
                                            mustBeAtLast = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // Three outcomes: a run not yet closed by ']' keeps
                                        // collecting, one closed but not opened by '[' fails, and
                                        // one opened and closed clears the pending text.
                                        if (!modeEnd || !modeBegin)
                                        {
                                            if (!modeEnd)
                                            {
                                                mustBeAtLast += testString;
                                                continue;
                                            }

                                            returnVal = false;
                                            break;
                                        }

                                        mustBeAtLast = string.Empty;
                                    }
                                }
                            }

                            // direkt nächste Col prüfen
                            if (mustBeAtLast.Length == 0)
                            {
                                // lastPos moves past the accepted piece only when nothing is
                                // pending.
                                lastPos = pos + testString.Length;
                            }
                        }
                    }
                }

                return returnVal;
            }

            /// <summary>
            /// Exact, case-sensitive equality with one of OperatorSigns; "abs" or "+_" does not
            /// count.
            /// </summary>
            internal bool CheckOperator(string partStringIn)
            {
                bool hasOperator = false;
                foreach (string s in OperatorSigns)
                {
                    if (partStringIn.Equals(s))
                    {
                        hasOperator = true;
                        break;
                    }
                }

                return hasOperator;
            }

            /// <summary>
            /// Runs ParseExpression and turns any exception it throws into false; the error text
            /// goes only to the console, so the caller gets just the general "PlausiFormula"
            /// message.
            /// </summary>
            public static bool IsValidFormula(string expression)
            {
                try
                {
                    ParseExpression(expression);
                    return true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error: " + ex.Message);
                    return false;
                }
            }

            /// <summary>
            /// Recursive syntax check that throws on the first error. A text shaped as NAME(...) is
            /// a call: the name must be a key in Functions (case-sensitive, so "abs(...)" is
            /// unknown), SplitArguments must return exactly its argument count, and each argument
            /// is parsed again. Otherwise a text with an operator anywhere but its start is split
            /// at operators and each piece parsed, and anything else must pass IsValidOperand.
            /// </summary>
            private static void ParseExpression(string expr)
            {
                expr = expr.Trim();
                if (string.IsNullOrEmpty(expr))
                {
                    throw new Exception("Empty expression");
                }

                // Check for function call
                if (IsFunctionCall(expr, out string functionName, out string arguments))
                {
                    if (!Functions.ContainsKey(functionName))
                    {
                        throw new Exception($"Unknown function: {functionName}");
                    }

                    // The greedy call pattern makes "ABS([A])+ABS([B])" look like one call with
                    // arguments "[A])+ABS([B]"; SplitArguments stops at the unmatched ')' and
                    // returns the rest after the operator as newExpr, here "ABS([B]".
                    string[] args = SplitArguments(arguments, out string newExpr);
                    if (args.Length != Functions[functionName])
                    {
                        throw new Exception($"Function {functionName} requires {Functions[functionName]} arguments but got {args.Length}");
                    }

                    foreach (string arg in args)
                    {
                        ParseExpression(arg);
                    }

                    if (!string.IsNullOrEmpty(newExpr))
                    {
                        // The ')' that the greedy pattern took as the outer closing bracket is
                        // added back, so "ABS([B]" is parsed as "ABS([B])".
                        ParseExpression($"{newExpr})");
                    }
                }
                else if (ContainsOperator(expr))
                {
                    // The capturing group keeps the operators in the result: "[A]+[B]" splits into
                    // "[A]", "+", "[B]". Longer comparison signs come first in the alternation, so
                    // ">=" stays one piece.
                    string[] parts = Regex.Split(expr, $@"(\+|-|\*|/|{ComparisonOperators})");
                    // Splitting also cuts inside calls; CorrectParams glues those pieces back
                    // together before they are parsed.
                    parts = CorrectParams(parts);
                    foreach (string part in parts)
                    {
                        // Single operator pieces such as "+" also reach ParseExpression and pass
                        // there as operands, because IsValidOperand accepts anything that starts
                        // with an operator sign.
                        if (!string.IsNullOrWhiteSpace(part) && !Regex.IsMatch(expr, $@"^(\+|-|\*|/|{ComparisonOperators})"))
                        {
                            ParseExpression(part);
                        }
                    }
                }
                else if (!IsValidOperand(expr))
                {
                    throw new Exception($"Invalid operand: {expr}");
                }
            }

            /// <summary>
            /// Rejoins the pieces of a split that belong to a call. A piece that opens a call
            /// (NAME( without its closing bracket) starts a new entry and raises openCalls; pieces
            /// while openCalls is above 0 are appended to it, and a piece with ')' is appended and
            /// lowers openCalls. Example: "ABS([A]+[B])*2" splits into "ABS([A]", "+", "[B])", "*",
            /// "2" and comes back as "ABS([A]+[B])", "*", "2". Null and arrays with one item are
            /// returned as they are.
            /// </summary>
            private static string[] CorrectParams(string[] partsIn)
            {
                if (partsIn != null && partsIn.Length > 1)
                {
                    List<string> listeOut = new List<string>();

                    int openCalls = 0;
                    int lastPosIn = 0;
                    foreach (string str in partsIn)
                    {
                        if (IsFunctionCall(str, out _))
                        {
                            openCalls++;
                            listeOut.Add(str);
                            lastPosIn = listeOut.Count - 1;
                            continue;
                        }

                        if (str.Contains(')'))
                        {
                            openCalls--;
                            listeOut[lastPosIn] += str;
                            continue;
                        }

                        if (openCalls > 0)
                        {
                            listeOut[lastPosIn] += str;
                        }
                        else
                        {
                            listeOut.Add(str);
                            lastPosIn = listeOut.Count - 1;
                        }
                    }

                    return listeOut.ToArray();
                }

                return partsIn;
            }

            /// <summary>
            /// Matches the whole text as NAME(...) ending in ')'; the greedy inner group runs to
            /// the last ')', not to the matching one.
            /// </summary>
            private static bool IsFunctionCall(string expr, out string functionName, out string arguments)
            {
                Match match = Regex.Match(expr, @"^(\w+)\((.*)\)$");
                if (match.Success)
                {
                    functionName = match.Groups[1].Value;
                    arguments = match.Groups[2].Value;
                    return true;
                }

                functionName = arguments = string.Empty;
                return false;
            }

            /// <summary>
            /// Prefix-only variant that only needs NAME( at the start; CorrectParams uses it to
            /// spot a split piece that opens a call.
            /// </summary>
            private static bool IsFunctionCall(string expr, out string functionName)
            {
                Match match = Regex.Match(expr, @"^(\w+)\((.*)$");
                if (match.Success)
                {
                    functionName = match.Groups[1].Value;
                    return true;
                }

                functionName = string.Empty;
                return false;
            }

            /// <summary>
            /// Splits call arguments at ';' on bracket depth 0, so "[A]&gt;1;ABS([B]);[C]" gives
            /// three arguments. A ')' that drops the depth below 0 ends the arguments and the loop;
            /// the text after it, with up to two leading operator characters removed, is returned
            /// in newExprOut. A remainder that doesn't start with an operator is returned in
            /// newExprOut unchanged.
            /// </summary>
            private static string[] SplitArguments(string args, out string newExprOut)
            {
                List<string> result = new List<string>();
                int bracketCount = 0;
                string current = string.Empty;

                newExprOut = string.Empty;

                // i tracks the index of the current character in args, so args.Substring(i + 1)
                // starts right after the unmatched ')'.
                int i = 0;
                foreach (char c in args)
                {
                    if (c == '(')
                    {
                        bracketCount++;
                    }

                    if (c == ')')
                    {
                        bracketCount--;
                    }

                    if (c == ';' && bracketCount == 0)
                    {
                        result.Add(current.Trim());
                        current = string.Empty;
                        bracketCount = 0;
                        i++;
                        continue;
                    }

                    if (bracketCount < 0)
                    {
                        result.Add(current.Trim());
                        current = string.Empty;

                        if (i >= args.Length)
                        {
                            break;
                        }

                        newExprOut = args.Substring(i + 1);
                        if (string.IsNullOrEmpty(newExprOut))
                        {
                            break;
                        }

                        char operCharIn = newExprOut[0];
                        // Only single characters are tested, so of the comparison alternatives
                        // only '=', '>' and '<' can match here.
                        if (!Regex.IsMatch(operCharIn.ToString(), $@"^(\+|-|\*|/|{ComparisonOperators})"))
                        {
                            break;
                        }

                        newExprOut = newExprOut.Substring(1);
                        if (string.IsNullOrEmpty(newExprOut))
                        {
                            break;
                        }

                        // A second operator character is stripped as well, e.g. "*-ABS([B]"
                        // becomes "ABS([B]".
                        operCharIn = newExprOut[0];
                        if (!Regex.IsMatch(operCharIn.ToString(), $@"^(\+|-|\*|/|{ComparisonOperators})"))
                        {
                            break;
                        }

                        newExprOut = newExprOut.Substring(1);
                        break;
                    }

                    current += c;
                    i++;
                }

                // The last argument has no ';' after it and is added here; a remainder of only
                // whitespace is dropped.
                if (!string.IsNullOrWhiteSpace(current))
                {
                    result.Add(current.Trim());
                }

                return result.ToArray();
            }

            /// <summary>
            /// True when the trimmed text contains an operator anywhere but does not start with
            /// one; "-5" returns false and goes on to IsValidOperand.
            /// </summary>
            private static bool ContainsOperator(string expr)
            {
                expr = expr.Trim();
                if (Regex.IsMatch(expr, $@"^(\+|-|\*|/|{ComparisonOperators})"))
                {
                    return false;
                }

                return Regex.IsMatch(expr, $@"(\+|-|\*|/|{ComparisonOperators})");
            }

            /// <summary>
            /// An operator at the start makes the whole text count as an operand, so "-5" and
            /// "-[A]" pass without further checks.
            /// </summary>
            private static bool IsValidOperand(string expr)
            {
                if (Regex.IsMatch(expr, $@"^(\+|-|\*|/|{ComparisonOperators})"))
                {
                    return true;
                }

                // Integers, single letters and bracketed keys such as "[A1]" or "[A;1]" count as
                // operands. CheckColRows checks those keys against the known lists.
                return Regex.IsMatch(expr, @"^\d+$") || Regex.IsMatch(expr, @"^\[?[A-Za-z]\]?$") || Regex.IsMatch(expr, @"^\[[^\[\]]+\]$");
            }

            /// <summary>
            /// Allowed function names with their exact argument counts; IF, for example, needs
            /// three arguments separated by ';'.
            /// </summary>
            private static readonly Dictionary<string, int> Functions = new Dictionary<string, int>
            {
                { WennSting, 3 },
                { AbsSting, 1 },
                { PowerSting, 2 },
                { CagrSting, 3 },
                { SummeSting, 2 },
                { ElementIndexSting, 1 }
            };

            private static readonly string Operators = "+-*/";
            /// <summary>
            /// Alternation inserted into the operator patterns; the two-character signs are listed
            /// before their one-character prefixes so they are matched whole.
            /// </summary>
            private static readonly string ComparisonOperators = ">=|<=|==|=|>|<";
        }

        /// <summary>
        /// One entry of the operator grid or the key grid: for signs, Content is both the shown and
        /// the inserted text, while key entries show "(GridKey) caption" in Content and insert Key.
        /// </summary>
        internal class SimpleValue
        {
            private string content;

            public string Content
            {
                get { return content; }
                set { content = value; }
            }

            private string key;

            public string Key
            {
                get { return this.key; }
                set { this.key = value; }
            }
        }

        /// <summary>
        /// One entry of the condition grid: Description is the shown text and Condition the object
        /// that GetData writes back. It raises no change notifications, so the edit handlers reset
        /// the grid's ItemsSource to show a changed Description.
        /// </summary>
        internal class SimpleCondition
        {
            private string description;

            public string Description
            {
                get { return this.description; }
                set { this.description = value; }
            }

            private FormelReplaceCondition condition;

            public FormelReplaceCondition Condition
            {
                get { return this.condition; }
                set { this.condition = value; }
            }
        }
        #endregion

        #region c'tor

        /// <summary>
        /// Stores the dialog service used for confirmation messages and the condition dialogs; the
        /// grids and the formula stay empty until Init is called.
        /// </summary>
        public FormulaDialog(IDialogService dialogService)
        {
            InitializeComponent();

            _dialogService = dialogService;
        }
        #endregion

        /// <summary>
        /// Row height for the key grid; AddTreeItemStarColRow raises it to 40, 50 or 63 for
        /// captions with one, two or three line breaks, it never shrinks, and Init applies it after
        /// all items are added.
        /// </summary>
        private int rowheight = 30;

        /// <summary>
        /// Item sources of the operator, key and condition grids, bound in Init.
        /// </summary>
        private ObservableCollection<SimpleValue> listeOps = new ObservableCollection<SimpleValue>();
        private ObservableCollection<SimpleValue> listeRows = new ObservableCollection<SimpleValue>();
        private ObservableCollection<SimpleCondition> listeConditions = new ObservableCollection<SimpleCondition>();

        /// <summary>
        /// Upper-case function names; the parser's Functions table, OperatorSigns and the tooltip
        /// lookup use them verbatim.
        /// </summary>
        internal const string ElementIndexSting = "ELEMENTINDEX";
        internal const string WennSting = "IF";
        internal const string AbsSting = "ABS";
        internal const string CagrSting = "CAGR";
        internal const string PowerSting = "POWER";
        internal const string SummeSting = "SUM";

        /// <summary>
        /// Comparison signs that CheckOperatorenAtEnd rejects at the end of a formula.
        /// </summary>
        internal static string[] ConditionSigns = new string[]
        {
            "<=", ">=", "<", ">", "!=", "="
        };

        /// <summary>
        /// Extra entries for the operator grid only; none of the checks read this array.
        /// </summary>
        internal static readonly string[] AdditionalSigns = new string[]
        {
            "(", ")", "[", "]", ";", ">",
            "<", ">=", "<=", "!=", "="
        };

        /// <summary>
        /// Arithmetic signs and function names; the first-sign, trailing and adjacency checks and
        /// CheckOperator all use this list, and it forms the top of the operator grid.
        /// </summary>
        internal static readonly string[] OperatorSigns = new string[]
        {
            "+", "-", "*", "/", FormulaDialog.WennSting, FormulaDialog.AbsSting, FormulaDialog.PowerSting, FormulaDialog.CagrSting, FormulaDialog.SummeSting, FormulaDialog.ElementIndexSting
        };

        /// <summary>
        /// Sets up the dialog for one column or row: stores a clone, loads the formula and
        /// conditions, collects keys from the items in liste when it is a StarUltimateColRows,
        /// fills the operator grid, runs the check once and binds the grids. The check reads
        /// _isCol, the key lists and the text box, so it has to follow all three assignments.
        /// </summary>
        public void Init(StarUltimateColRow starUltimateColRow, object liste, bool isCol)
        {
            RtStarultimateColRow = starUltimateColRow;
            // Copies the GridKey of the passed object onto the stored clone explicitly.
            this.RtStarultimateColRow.GridKey = starUltimateColRow.GridKey;

            tbFormular.Text = this.RtStarultimateColRow.Formula;
            this._isCol = isCol;

            if (liste is StarUltimateColRows starUltimateColRows)
            {
                foreach (StarUltimateColRow item in starUltimateColRows.Items)
                {
                    // Groups, headings and the name and key-heading entries are skipped, so their
                    // keys are not in the key lists and not offered in the key grid.
                    if (item.ColRowType == ColRowDefinition.EColRowType.Gruppe || item.ColRowType == ColRowDefinition.EColRowType.Ueberschrift || item.ColRowType == ColRowDefinition.EColRowType.NameColRow
                                                              || item.ColRowType == ColRowDefinition.EColRowType.UeberschriftKey || item.ColRowType == ColRowDefinition.EColRowType.UeberschriftKeySplit)
                    {
                        continue;
                    }

                    this.AddTreeItemStarColRow(item, isCol);
                }
            }

            // Applied after the loop because each added caption may have raised rowheight.
            this.ctlTreeGridColRow.RowHeight = this.rowheight;

            foreach (string s in OperatorSigns)
            {
                var item = new SimpleValue() { Content = s };
                this.listeOps.Add(item);
            }

            foreach (string s in AdditionalSigns)
            {
                var item = new SimpleValue() { Content = s };
                this.listeOps.Add(item);
            }

            // Reads the conditions from the stored clone, not from the passed object.
            this.FillCondList();

            this.RunOnlyPlause();

            this.ctlTreeGridOP.ItemsSource = this.listeOps;
            this.ctlTreeGridColRow.ItemsSource = this.listeRows;
            this.ctlConditions.ItemsSource = this.listeConditions;

            this.tbFormular.Focus();
            this.tbFormular.CaretIndex = this.tbFormular.Text.Length;
        }

        /// <summary>
        /// Writes back into data.StarUltimateColRow: the condition list becomes null when there are
        /// no conditions, otherwise a new list with each condition in grid order, and the formula
        /// is taken from the text box as typed, including any leading '='. No check runs here.
        /// </summary>
        public void GetData(ColRowData data)
        {
            data.StarUltimateColRow.FormelReplaceConditionList = null;
            if (this.listeConditions.Count > 0)
            {
                data.StarUltimateColRow.FormelReplaceConditionList = new List<FormelReplaceCondition>();
                foreach (SimpleCondition item in this.listeConditions)
                {
                    data.StarUltimateColRow.FormelReplaceConditionList.Add(item.Condition);
                }
            }

            data.StarUltimateColRow.Formula = this.tbFormular.Text;
        }

        /// <summary>
        /// Adds one column or row to the key grid and to listOfCols or listOfRows. The caption is
        /// the item's Caption or else its element member's caption; an item with neither is skipped
        /// entirely. The key is stored as "[GridKey]", the same form CheckColRows looks up, and the
        /// grid shows "(GridKey) caption".
        /// </summary>
        private void AddTreeItemStarColRow(StarUltimateColRow colrowIn, bool isCol)
        {
            string caption = string.Empty;
            if (!string.IsNullOrEmpty(colrowIn.Caption))
            {
                caption = colrowIn.Caption;
            }
            else
            {
                caption = colrowIn?.Element?.Member?.Caption;
            }

            if (string.IsNullOrEmpty(caption))
            {
                return;
            }

            // Counts line breaks: "Sales\nQ1" has one and lifts rowheight to at least 40, while
            // four or more breaks leave it unchanged.
            int numLines = caption.Count(x => x == '\n');
            if (numLines == 1)
            {
                if (this.rowheight < 40)
                {
                    this.rowheight = 40;
                }
            }
            else if (numLines == 2)
            {
                if (this.rowheight < 50)
                {
                    this.rowheight = 50;
                }
            }
            else if (numLines == 3)
            {
                if (this.rowheight < 63)
                {
                    this.rowheight = 63;
                }
            }

            if (colrowIn != null)
            {
                if (isCol)
                {
                    this.listOfCols.Add("[" + colrowIn.GridKey + "]");
                }
                else
                {
                    this.listOfRows.Add("[" + colrowIn.GridKey + "]");
                }

                var item = new SimpleValue() { Content = "(" + colrowIn.GridKey + ") " + caption, Key = "[" + colrowIn.GridKey + "]" };
                this.listeRows.Add(item);
            }
        }

        /// <summary>
        /// Builds one grid entry per stored condition, with a text of the form "Condition
        /// (ConditionValue -  ReplaceText)"; nothing is added when the list is null.
        /// </summary>
        private void FillCondList()
        {
            if (this.RtStarultimateColRow.FormelReplaceConditionList != null)
            {
                foreach (FormelReplaceCondition item in this.RtStarultimateColRow.FormelReplaceConditionList)
                {
                    var simpleCondition = new SimpleCondition() { Condition = item, Description = $"{item.Condition} ({item.ConditionValue} -  {item.ReplaceText})" };

                    this.listeConditions.Add(simpleCondition);
                }
            }
        }

        /// <summary>
        /// Function names show a localized description looked up under "FormCond_" plus the name;
        /// all other signs show the sign itself.
        /// </summary>
        private void ctlTreeGridOP_CellToolTipOpening(object sender, GridCellToolTipOpeningEventArgs e)
        {
            if (e.Record is SimpleValue rec)
            {
                string contentString;
                switch (rec.Content)
                {
                    case FormulaDialog.WennSting: contentString = ("FormCond_" + rec.Content).GetLocalized(); break;
                    case FormulaDialog.AbsSting: contentString = ("FormCond_" + rec.Content).GetLocalized(); break;
                    case FormulaDialog.CagrSting: contentString = ("FormCond_" + rec.Content).GetLocalized(); break;
                    case FormulaDialog.PowerSting: contentString = ("FormCond_" + rec.Content).GetLocalized(); break;
                    case FormulaDialog.SummeSting: contentString = ("FormCond_" + rec.Content).GetLocalized(); break;
                    case ElementIndexSting: contentString = ("FormCond_" + rec.Content).GetLocalized(); break;
                    default: contentString = rec.Content; break;
                }

                e.ToolTip.Content = contentString;
            }
        }

        /// <summary>
        /// Inserts the sign's Content at the caret, or replaces the selection, then places the
        /// caret after it, counting from the caret index read before the edit: caret 4 and "SUM"
        /// give 7.
        /// </summary>
        private void ctlTreeGridOP_CellDoubleTapped(object sender, GridCellDoubleTappedEventArgs e)
        {
            if (e.Record is SimpleValue rec)
            {
                int pos = this.tbFormular.CaretIndex;
                if (!string.IsNullOrEmpty(this.tbFormular.SelectedText))
                {
                    // Only the selected range is replaced.
                    this.tbFormular.SelectedText = rec.Content;
                }
                else
                {
                    this.tbFormular.Text = this.tbFormular.Text.Insert(this.tbFormular.CaretIndex, rec.Content);
                }

                this.tbFormular.CaretIndex = pos + rec.Content.Length;
            }
        }

        /// <summary>
        /// Same insertion as for operators, but inserts the entry's Key such as "[C12]" instead of
        /// the shown caption.
        /// </summary>
        private void ctlTreeGridColRow_CellDoubleTapped(object sender, GridCellDoubleTappedEventArgs e)
        {
            if (e.Record is SimpleValue rec)
            {
                int pos = this.tbFormular.CaretIndex;
                if (!string.IsNullOrEmpty(this.tbFormular.SelectedText))
                {
                    this.tbFormular.SelectedText = rec.Key;
                }
                else
                {
                    this.tbFormular.Text = this.tbFormular.Text.Insert(this.tbFormular.CaretIndex, rec.Key);
                }

                this.tbFormular.CaretIndex = pos + rec.Key.Length;
            }
        }

        /// <summary>
        /// Opens FormulaCondDialog for the tapped condition and waits synchronously for its result;
        /// on OK the condition and its description are replaced.
        /// </summary>
        private void ctlConditions_CellDoubleTapped(object sender, GridCellDoubleTappedEventArgs e)
        {
            if (e.Record is SimpleCondition rec)
            {
                var d1 = new FormulaCondDialog(rec.Condition);
                var res = this.ShowDialog(d1, 600, 300).ConfigureAwait(true).GetAwaiter().GetResult();
                if (res == DialogResult.OK)
                {
                    rec.Condition = d1.GetData();
                    rec.Description = $"{rec.Condition.Condition} ({rec.Condition.ConditionValue} - {rec.Condition.ReplaceText})";

                    // Detaching and reattaching the collection makes the grid show the changed
                    // Description.
                    this.ctlConditions.ItemsSource = null;
                    this.ctlConditions.ItemsSource = this.listeConditions;
                }
            }
        }

        /// <summary>
        /// Enables the edit and delete buttons once any condition is selected.
        /// </summary>
        private void ctlConditions_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            this.btnDeleteCondition.IsEnabled = true;
            this.btnEditCondition.IsEnabled = true;
        }

        /// <summary>
        /// Shows the check's text, success or failure, in an OK/Cancel dialog; an empty formula
        /// shows nothing.
        /// </summary>
        private void BtnPlausiCheck_Click(object sender, RoutedEventArgs e)
        {
            if (this.tbFormular.Text.Length == 0)
            {
                return;
            }

            string val = this.RunOnlyPlause();
            if (val == null)
            {
                return;
            }

            var result = this._dialogService.ShowDialogWithResultAsync(new DialogPar() { Content = val, IsLocalized = false, DialogType = DialogType.OkAbbrechen, CanMaximize = false, CanResize = false });
        }

        /// <summary>
        /// Runs a new DoPlausi with the key lists ordered by _isCol and updates the error line,
        /// hiding it on success and showing the failure text otherwise. It returns the localized
        /// "FormularOK" on success or the failure text from Run.
        /// </summary>
        private string RunOnlyPlause()
        {
            FormulaDialog.DoPlausi dopl;
            if (this._isCol)
            {
                dopl = new FormulaDialog.DoPlausi(this.tbFormular.Text, this.listOfCols, this.listOfRows);
            }
            else
            {
                dopl = new FormulaDialog.DoPlausi(this.tbFormular.Text, this.listOfRows, this.listOfCols);
            }

            string val = dopl.Run();
            if (val == null)
            {
                val = "FormularOK".GetLocalized();
                this.tbFehler.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Message comes from CheckColRows or CheckOperatorenLast; other failures leave it
                // empty and may carry CarretPos instead.
                if (!string.IsNullOrEmpty(dopl.Message))
                {
                    // The placeholder {0} in the localized message is replaced by Message.
                    this.tbFehler.Text = val.Replace("{0}", dopl.Message);
                    
                    // der fehlerhafte Text wird im Formel markiert
                    int pos = this.tbFormular.Text.IndexOf(dopl.Message);
                    // pos is searched in the text box, which still holds any leading '=', so the
                    // selection lands on the text the user sees; a combined message like "[B2;3] /
                    // '[3]'" is not found and selects nothing.
                    if (pos >= 0)
                    {
                        this.tbFormular.Select(pos, dopl.Message.Length);
                    }
                }
                else
                {
                    // CarretPos is set only by CheckOperatoren and is one past the index of the
                    // second key's '[' in the stripped formula, e.g. 8 for "[A]+[B][C]".
                    if (dopl.CarretPos > 0)
                    {
                        this.tbFormular.CaretIndex = dopl.CarretPos;
                    }

                    this.tbFehler.Text = val.GetLocalized();
                }

                this.tbFormular.Focus();
                this.tbFehler.Visibility = Visibility.Visible;
            }

            return val;
        }

        /// <summary>
        /// Asks for confirmation and waits for the answer; the formula is cleared only when the
        /// dialog returns DialogResult.OK, and the conditions are left as they are.
        /// </summary>
        private void BtnDeleteFormula_Click(object sender, RoutedEventArgs e)
        {
            string mess = "DeleteFormular".GetLocalized();
            var result = this._dialogService.ShowDialogWithResultAsync(new DialogPar() { Content = mess, IsLocalized = false, DialogType = DialogType.YesNo, CanMaximize = false, CanResize = false }).ConfigureAwait(true).GetAwaiter().GetResult();
            if (result == DialogResult.OK)
            {
                this.tbFormular.Text = string.Empty;
            }
        }

        /// <summary>
        /// Starts from a new condition with an empty ConditionFormel and the Equal comparison; only
        /// on OK is the dialog's returned data added, otherwise nothing changes.
        /// </summary>
        private void BtnAddCondition_Click(object sender, RoutedEventArgs e)
        {
            var replaceCondition = new FormelReplaceCondition() { ConditionFormel = string.Empty, Condition = EStarFormulaCondition.Equal };
            var addDialog = new FormulaCondDialog(replaceCondition);
            var result = this.ShowDialog(addDialog, 600, 300).ConfigureAwait(true).GetAwaiter().GetResult();
            if (result == DialogResult.OK)
            {
                replaceCondition = addDialog.GetData();
                var simpleCondition = new SimpleCondition() { Condition = replaceCondition, Description = $"{replaceCondition.Condition} ({replaceCondition.ConditionValue} -  {replaceCondition.ReplaceText})" };

                this.listeConditions.Add(simpleCondition);
            }
        }

        /// <summary>
        /// Same flow as double-tapping a condition, applied to the selected row; without a
        /// selection it does nothing.
        /// </summary>
        private void BtnEditCondition_Click(object sender, RoutedEventArgs e)
        {
            if (this.ctlConditions.SelectedItem is SimpleCondition selRow)
            {
                var d1 = new FormulaCondDialog(selRow.Condition);
                var result = this.ShowDialog(d1, 600, 300).ConfigureAwait(true).GetAwaiter().GetResult();
                if (result == DialogResult.OK)
                {
                    selRow.Condition = d1.GetData();
                    selRow.Description = $"{selRow.Condition.Condition} ({selRow.Condition.ConditionValue} - {selRow.Condition.ReplaceText})";

                    this.ctlConditions.ItemsSource = null;
                    this.ctlConditions.ItemsSource = this.listeConditions;
                }
            }
        }

        /// <summary>
        /// After confirmation it removes the entry at the grid's selected index from
        /// listeConditions, which GetData reads on its next call.
        /// </summary>
        private void BtnDeleteCondition_Click(object sender, RoutedEventArgs e)
        {
            if (this.ctlConditions.SelectedItem is SimpleCondition)
            {
                string mess = "DeleteFormularCondition".GetLocalized();
                var result = this._dialogService.ShowDialogWithResultAsync(new DialogPar() { Content = mess, IsLocalized = false, DialogType = DialogType.YesNo, CanMaximize = false, CanResize = false }).ConfigureAwait(true).GetAwaiter().GetResult();
                if (result == DialogResult.OK)
                {
                    this.listeConditions.RemoveAt(this.ctlConditions.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Wraps a control in an OK/Cancel dialog of the given size with CanMaximize and CanResize
        /// set to false; the int cast cuts width and height to whole numbers.
        /// </summary>
        private async Task<DialogResult> ShowDialog(UserControl control, double width, double height)
        {
            return await this._dialogService.ShowDialogWithResultAsync(new DialogPar() { Content = control, IsLocalized = false, DialogType = DialogType.OkAbbrechenMaximize, Width = (int)width, Height = (int)height, CanMaximize = false, CanResize = false });
        }
    }
}
