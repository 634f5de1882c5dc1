/*
 * A row model that wraps a StarElement for a tree grid. Aliases and Keys are joined into display
 * strings once, in the constructor. Caption, ID, Lvl and MemId are read from the element on each
 * access. DisplayText chooses between the caption and a helper-built entry according to the mode
 * number given at construction, and Parent and Children are set by whoever builds the tree.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.CommonControls.Helpers;
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.CommonControls.Controls.ElementTree
{
    public class ElementTreeGridRow
    {
        public ElementTreeGridRow(StarElement pmStarElement, int aliasOrKeyIn)
        {
            rtStarElement = pmStarElement;
            // Aliases and Keys are snapshots, so later changes to the element's Captions or Keys
            // do not update them.
            Aliases = GetAliases();
            Keys = GetKeys();
            rtAliasOrKey = aliasOrKeyIn;
        }

        //**************************************************************************
        public string Aliases { get; }


        //**************************************************************************
        public string Caption => LanguageHelper.GetSlicerButtonCaption(rtStarElement.Captions,rtStarElement.Caption);

        public List<ElementTreeGridRow> Children { get; set; }

        //**************************************************************************
        public string ID => rtStarElement.ID;


        //**************************************************************************
        public string Keys { get; }

        //**************************************************************************
        public short Lvl => rtStarElement.Lvl;

        /// <summary>
        /// The second dot-separated part of the ID, for example "Dim.M1.X" gives "M1"; an ID
        /// without a dot throws IndexOutOfRangeException.
        /// </summary>
        public string MemId => rtStarElement.ID.Split('.')[1];


        //**************************************************************************
        public ElementTreeGridRow Parent { get; set; }


        //**************************************************************************
        public StarElement StarElement => rtStarElement;

        //**************************************************************************
        private string GetAliases()
        {
            var aliasList = new StringBuilder();
            //Aliases
            if (rtStarElement.Captions != null && rtStarElement.Captions.Count > 0)
            {
                foreach (string t in rtStarElement.Captions)
                {
                    // Empty entries and the one equal to the main Caption (case-sensitive) are
                    // skipped. For example Captions ["Sales", "Umsatz", ""] with Caption "Sales"
                    // yield "Umsatz".
                    if (!string.IsNullOrEmpty(t) && !t.Equals(rtStarElement.Caption))
                    {
                        if (aliasList.Length > 0)
                            aliasList.Append(" , ");
                        aliasList.Append(t);
                    }
                }
            }

            return aliasList.ToString();
        }

        //**************************************************************************
        private string GetKeys()
        {
            // Same joining as for aliases, but without the caption filter: non-empty keys are
            // joined with " , ".
            var keyList = new StringBuilder();
            if (rtStarElement.Keys != null && rtStarElement.Keys.Count > 0)
            {
                //Keys
                foreach (string t in rtStarElement.Keys)
                {
                    if (!string.IsNullOrEmpty(t))
                    {
                        if (keyList.Length > 0)
                            keyList.Append(" , ");
                        keyList.Append(t);
                    }
                }

            }

            return keyList.ToString();
        }

        //**************************************************************************
        private readonly StarElement rtStarElement;
        private readonly int rtAliasOrKey;

        //**************************************************************************
        public string DisplayText
        {
            get
            {
                // Zero means plain caption; any other value is passed on to
                // GeneralHelper.CreateMemberEntry.
                if (rtAliasOrKey != 0)
                {
                    return GeneralHelper.CreateMemberEntry(rtStarElement, rtAliasOrKey);
                }

                return Caption;
            }
        }

        public override string ToString()
        {
            // Children may be null, which prints nothing after "NrChildren=".
            return $"{Caption} ({ID}/NrChildren={Children?.Count})";
        }
    }
}
