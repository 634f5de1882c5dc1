/*
 * Keeps, per theme name, which entries are expanded and a vertical scroll offset, in a list that
 * XmlSerializer can write. IsModified is excluded from that output. LanravanThemesExpanded finds
 * items by exact, case-sensitive theme name. Remove and Rename act on the first match only, and
 * GetLanravanThemeItemExpanded creates and adds an item that is missing. The two cleanup methods
 * drop items whose theme is no longer listed or that hold no state.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using CalvoVia.Themes;
using System.Linq;

namespace BelveRio.Models
{
      
    public class LanravanThemeItemExpanded
    {
        private List<string> listeExpanded;
        private string themeName;
        private int verticalOffset;

        private bool isModified;

        public string ThemeName
        {
            get
            {
                return themeName;
            }
            set
            {
                themeName = value;
            }
        }

        /// <summary>
        /// With XmlSerializer, an offset equal to this default of 0 is left out of the written XML.
        /// </summary>
        [DefaultValue(0)]
        public int VerticalOffset
        {
            get
            {
                return verticalOffset;
            }
            set
            {
                verticalOffset = value;
            }
        }

        public List<string> ListeExpanded
        {
            get
            {
                return listeExpanded;     
            }
            set
            {
             listeExpanded = value;
            }
        }



        [XmlIgnore]
        public bool IsModified
        {
            get
            {
                return isModified;
            }
            set
            {
                isModified = value;
            }
        }



        /// <summary>
        /// The list starts empty rather than null; RemoveEmptyThemes reads its Count for every
        /// item.
        /// </summary>
        public LanravanThemeItemExpanded()
        {
            listeExpanded = new List<string>();
        }
        public LanravanThemeItemExpanded(string name)
        {
            listeExpanded = new List<string>();
            ThemeName = name;
        }
    }

    public class LanravanThemesExpanded
    {
        // die Liste muss sortierbar sein, daher nicht Array!
        private List<LanravanThemeItemExpanded> listeThemes;

        public List<LanravanThemeItemExpanded> ListeThemes
        {
            get
            {
                return listeThemes;
            }
            set
            {
                listeThemes = value;
            }
        }

        public LanravanThemesExpanded()
        {
            listeThemes = new List<LanravanThemeItemExpanded>();
        }

        public void Add(LanravanThemeItemExpanded next)
        {
            listeThemes.Add(next);
        }

        /// <summary>
        /// Every item must have a non-null ThemeName, since its Equals is called. When no name
        /// matches, the list is left unchanged.
        /// </summary>
        public void Remove(string thema)
        {
            for (int i = 0; i < listeThemes.Count; i++)
            {
                if (listeThemes[i].ThemeName.Equals(thema))
                {
                    listeThemes.RemoveAt(i);
                    return;
                }
            }

        }

        public void Rename(string from, string to)
        {
            for (int i = 0; i < listeThemes.Count; i++)
            {
                if (listeThemes[i].ThemeName.Equals(from))
                {
                    listeThemes[i].ThemeName = to;
                    return;
                }
            }

        }

        public void RemoveUnknownThemes(List<LanravanTheme> pmLanravanThemesList)
        {
            int i = 0;
            while (i < listeThemes.Count)
            {
                // Matches by caption, not resource id. For example, items [A, B, C] with themes
                // captioned A and C leave [A, C]. The index advances only when nothing was
                // removed, so the item shifted into the freed slot is still checked.
                if (!(from x in pmLanravanThemesList where (x.Caption == listeThemes[i].ThemeName) select x).Any()) // nicht mehr vorhanden
                {
                    listeThemes.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }


        public void RemoveEmptyThemes()
        {
            // A new list is built and swapped in, so kept items are the same objects, in the same
            // order. An item survives when it has any expanded entry or a positive offset; an item
            // with offset 0 and no entries is dropped.
            var charticManagersListCopy = new List<LanravanThemeItemExpanded> { };
            for (int cpt = 0; cpt < listeThemes.Count; cpt++)
            {
                if ((listeThemes[cpt].ListeExpanded.Count > 0) || (listeThemes[cpt].VerticalOffset > 0))
                {
                    charticManagersListCopy.Add(listeThemes[cpt]);
                }
            }
            ListeThemes = charticManagersListCopy;
        }
        public LanravanThemeItemExpanded GetLanravanThemeItemExpanded(string thema)
        {
            // Returns the first match by exact name. When none exists, an empty item for that name
            // is added, so this lookup can change the list.
            foreach (LanravanThemeItemExpanded t in ListeThemes)
            {
                if (t.ThemeName.Equals(thema))
                {
                    return t;
                }
            }

            var item = new LanravanThemeItemExpanded(thema);
            ListeThemes.Add(item);
            return item;
        }


    }

}
