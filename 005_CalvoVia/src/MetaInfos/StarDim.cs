/*
 * Models a dimension whose Elements form one flat, ordered list. The hierarchy is encoded by Lvl
 * and position: the elements that follow an element with a higher Lvl are its descendants.
 * ElementTempIndex is taken to be each element's position in that list. Navigation (successor,
 * offset, children, siblings) and the caption searches work on this list. The searches cache their
 * last result in the LastSearch fields. FillHierElements builds a separate tree of element clones
 * in HierElements, linked through Children and ChildChilds. ProtoInclude tag 200 makes StarSubset
 * a serializable subtype.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using CalvoVia.Project;

namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// Metainfo-Information of a dim object.
    /// </summary>

    [ProtoContract]
    [ProtoInclude(200, typeof(StarSubset))]
    public class StarDim
    {

        #region props

        /// <summary>
        /// The tags used are 1, 5, 6, 7, 9 and 11 to 16. Tag 200 is taken by the StarSubset
        /// include, so a new member must avoid all of these.
        /// </summary>
        [ProtoMember(1)]
        public string Caption { get; set; }

        [ProtoMember(11)]
        public List<string> Captions { get; set; }


        [ProtoMember(5)]
        public string ActualElementID { get; set; }


        [ProtoMember(6)]
        public string ActualElementCaption { get; set; }


        [ProtoMember(7)]
        public string Stamp { get; set; }

        /// <summary>
        /// !!Achtung auf dem UI gibt es ein Binding mit Mems!!
        /// Beim Ändern der Property muss das Binding an der bestimmten Stelle erneuert werden.
        /// </summary>
        public List<StarElement> Elements { get; set; }

        /// <summary>
        /// Elements, declared above, has no ProtoMember, so the element list itself is not part of
        /// this serialized contract.
        /// </summary>
        [ProtoMember(9)]
        public EStarDimType Type { get; set; }

        [ProtoMember(12)]
        public bool isNumIDs { get; set; }

        /// <summary>
        /// The constructor sets DimId to a new instance. Clone copies it through DimId.Clone,
        /// unlike the shared references it copies for the lists.
        /// </summary>
        [ProtoMember(13)]
        public DimId DimId { get; set; }

        /// <summary>
        /// Starts as an empty list. StarCube.CubeSpecificAllowedViews reads it and filters it per
        /// cube.
        /// </summary>
        [ProtoMember(14)]
        public List<StarView> AllAllowedViews { get; set; }

        [ProtoMember(15)]
        public bool SupportsViews { get; set; }


        [ProtoMember(16)]
        public string ActualViewID { get; set; }

        /// <summary>
        /// This and the properties below carry no ProtoMember, so they are not serialized.
        /// </summary>
        public bool isCached { get; set; }


        public bool IsViewDim { get; set; }

        public bool isFilledWithHierElements { get; set; }

        public int[] ElementIdIndex { get; set; }
        #endregion

        #region extended

        /// <summary>
        /// The property simply wraps this field, with no extra logic.
        /// </summary>
        private StarElement _actualElement = null;
        public StarElement ActualElement
        {
            get { return _actualElement; }
            set { _actualElement = value; }
        }

        /// <summary>
        /// The old ".Mems" for backwards compatibility.
        /// Do not use .Mems anymore for new code, use ".Elements" instead.
        /// The data contract kinds leave it out: read back, it would add Elements' items to Elements again.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public List<StarElement> Mems
        {
            // Returns the same list instance as Elements, so adding to or removing from Mems
            // changes Elements.
            get
            {
                return Elements;
            }
        }


        #region Properties for explicit search in projectexplorers

        public string LastSearchCaption { get; set; }

        public int LastSearchLanguage { get; set; }

        public StarElement LastSearchElement { get; set; }

        public StarElement LastStartElement { get; set; }

        #endregion LastSearches


        public List<StarElement> HierElements { get; set; }

        public bool IsFlatHierarchie { get; set; }

        /// <summary>
        /// Das erste Element welches kein Container ist bzw das erste element welches berücksichtigt werden soll,
        /// entweder das zweite Element, wenn das erste abstrakt ist,
        /// oder das erste.
        /// </summary>
        public StarElement FirstNonAbstractElement
        {
            // Looks at no more than the first two elements. Example: [A abstract, B] gives B, and
            // [A abstract] alone gives A. A null or empty list gives null.
            get
            {
                StarElement iN = null;
                if (null != this.Elements && this.Elements.Count > 0)
                {
                    iN = Elements[0];
                    if (iN.isAbstract && this.Elements.Count > 1)
                    {
                        iN = Elements[0 + 1];
                    }
                }
                return iN;
            }
        }

        #endregion




        /// <summary>
        /// A shallow copy. Elements, HierElements, AllAllowedViews, Captions and the element
        /// references are shared with the original, and only DimId is duplicated. ActualViewID and
        /// IsViewDim are not copied, so the clone keeps their default values.
        /// </summary>
        public StarDim Clone()
        {
            return new StarDim()
            {
                SupportsViews = this.SupportsViews,
                ActualElement = ActualElement,
                ActualElementCaption = ActualElementCaption,
                ActualElementID = ActualElementID,
                AllAllowedViews = AllAllowedViews,
                Caption = Caption,
                Captions = Captions,
                DimId = DimId.Clone(),
                ElementIdIndex = ElementIdIndex,
                Elements = Elements,
                HierElements = HierElements,
                IsFlatHierarchie = IsFlatHierarchie,
                LastSearchCaption = LastSearchCaption,
                LastSearchElement = LastSearchElement,
                LastSearchLanguage = LastSearchLanguage,
                LastStartElement = LastStartElement,
                Stamp = Stamp,
                Type = Type,
                isCached = isCached,
                isFilledWithHierElements = isFilledWithHierElements,
                isNumIDs = isNumIDs
            };
        }


        /// <summary>
        /// Gives every new dimension a DimId and an empty view list.
        /// </summary>
        public StarDim()
        {
            DimId = new DimId();
            AllAllowedViews = new List<StarView>();
        }
        
        /// <summary>
        /// string version of StarDim returns caption
        /// </summary>
        /// <returns> string </returns>
        public override string ToString()
        {
            // Falls back to the type name when Caption is null or empty.
            if (!string.IsNullOrEmpty(Caption))
                return Caption;
            else
                return base.ToString();
        }

        /// <summary>
        /// DimMembers by lvl
        /// </summary>
        /// <param name="ofLvl"></param>
        /// <returns>List of Members</returns>
        public List<StarElement> MemsOfLvl(short ofLvl)
        {
            // Keeps the elements in their Elements order. Example: Lvl values 0, 1, 1, 0 with
            // ofLvl 1 give the second and third elements.
            List<StarElement> mol = new List<StarElement>();

            foreach (StarElement mem in Elements)
            {
                if (mem.Lvl == ofLvl)
                    mol.Add(mem);
            }

            return mol;
        }

        /// <summary>
        /// return the next element in the list
        /// </summary>
        /// <returns> StarElement </returns>
        public StarElement DimSuccessor(StarElement element)
        {
            // Reads the position from ElementTempIndex instead of searching. Example: an element
            // with index 4 in a five-element list is the last one, so the result is null.
            int currpos = element.ElementTempIndex;
            if (currpos == Elements.Count - 1)
                return null; //last one
            return Elements[currpos + 1];
        }

        public StarElement DimElementWithOffset(StarElement elementIn, int offsetIn)
        {
            StarElement retElement = null;
            if (elementIn != null)
            {
                StarElement localEl = GetElementById(elementIn.ID); //es werden immer im Model elemente übergeben; daher muss hier eine zuordnung auf die Kopie des Dimension stattfinden!
                if (localEl != null)
                {
                    // Example: the local copy has index 3 and offsetIn is -2, so Elements[1] is
                    // returned. Any result outside 0 to Count-1 gives null.
                    int iPos = localEl.ElementTempIndex + offsetIn;
                    try
                    {
                        if (iPos > -1 && iPos < Elements.Count)
                        {
                            retElement = Elements[iPos];
                        }
                    }
                    catch (Exception)
                    {
                    }

                }
            }
            return retElement;
        }

        /// <summary>
        /// returns a list of StarElements with the same parent element or, for an element without parent on lvl 0, the other elements of lvl 0
        /// </summary>
        public List<StarElement> Siblings(StarElement element)
        {
            List<StarElement> ml = null;

            // An element with a parent takes its siblings from the parent's direct children.
            StarElement parentElement = element.Parent;
            if (parentElement != null)
            {
                // Children builds a new list, so removing the element here leaves the dimension
                // unchanged.
                ml = Children(parentElement);
                ml.Remove(element);
                return ml;
            }
            else
            {
                // A root element gets every other Lvl 0 element. An element with no parent above
                // Lvl 0 gets an empty list.
                if (element.Lvl == 0)
                {
                    ml = MemsOfLvl(0);
                    ml.Remove(element);
                }
                else
                {
                    ml = new List<StarElement>();
                }
                return ml;
            }
        }

        /// <summary>
        /// returns a list of "direct" child predecessors
        /// </summary>
        public StarElementCollection ChildrenEx(StarElement element)
        {
            // A null result from Children, for an element with no children, becomes an empty
            // collection here.
            StarElementCollection col = new StarElementCollection();
            List<StarElement> children = Children(element);
            if (children != null)
            {
                foreach (StarElement el in children)
                {
                    col.Add(el);
                }
            }
            return col;
        }

        public List<StarElement> Children(StarElement element)
        {
            List<StarElement> children = new List<StarElement>();
            // An element whose NrChilds is 0 yields null rather than an empty list, so callers
            // must handle null.
            if (element.NrChilds == 0)
            {
                return null;
            }

            int iTempInx = 0;

            //begin search on the element right behind element in the list
            StarElement nextElement = DimSuccessor(element);
            //do each member in the list until..
            do
            {
                // Descendants follow the element without a gap, and the scan stops at the first
                // element whose Lvl is not higher. Example: P Lvl 1, A Lvl 2, A1 Lvl 3, B Lvl 2, Q
                // Lvl 1 gives children A and B, and the scan stops at Q.
                if (nextElement != null && nextElement.Lvl > element.Lvl) //the member of the list is a child (or nextchild) of element if lvl is higher
                {
                    //handle child preds i only need child predes
                    if (nextElement.Lvl == element.Lvl + 1) //its a direct child
                    {
                        children.Add(nextElement);
                    }
                    //handle next element
                    nextElement = DimSuccessor(nextElement);
                }
                else
                    nextElement = null; //nodescendants left
                iTempInx++;
            } while (nextElement != null); //until last member in list or the stop flag was set

            return children;
        }

        /// <summary>
        /// Searches by ID and does not trust ElementTempIndex. Returns the position of the first
        /// match in Elements, or -1.
        /// </summary>
        public int GetElementIndex(StarElement element)
        {
            int retId = -1;
            int iCount = 0;
            foreach (StarElement el in Elements)
            {
                if (element.ID == el.ID)
                {
                    retId = iCount;
                    break;
                }
                iCount++;
            }

            return retId;
        }

        /// <summary>
        /// Same search over HierElements, which holds the top-level entries built by
        /// FillHierElements.
        /// </summary>
        public int GetHierElementIndex(StarElement element)
        {
            int retId = -1;
            int iCount = 0;
            foreach (StarElement el in HierElements)
            {
                if (element.ID == el.ID)
                {
                    retId = iCount;
                    break;
                }
                iCount++;
            }

            return retId;
        }

        /// <summary>
        /// Tries the current language first and then language 0. On a miss it returns Elements[0]
        /// instead of null.
        /// </summary>
        public StarElement MemByCaption(string caption)
        {
            return GetElementByCaption(caption, null, true);
        }

        public StarElement MemByID(string id)
        {
            return GetElementById(id);
        }

        /// <summary>
        /// keyindex is 1-based: keyindex 1 compares against Keys[0]. When the index is out of range
        /// for an element, the exception is swallowed and the scan goes on to the next element.
        /// </summary>
        public StarElement MemByKey(string key, int keyindex)
        {
            StarElement foundmember = null;
            if (null != this.Elements)
            {
                foreach (StarElement sm in Elements)
                {
                    try
                    {
                        if (sm.Keys != null && sm.Keys[keyindex - 1] == key)
                        {
                            foundmember = sm;
                            break;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return foundmember;
        }


        public StarElement GetElementByCaption(string caption, StarElement startafterelement, bool takeFirstElementWhenNullIn)
        {
            // Searches with the project's current language index. When takeFirstElementWhenNullIn
            // is true, this call already returns Elements[0] on a miss, so the language-0 retry
            // changes the result only when the flag is false or Elements is empty.
            StarElement se = GetElementByCaption(caption, startafterelement, ProjectGloableSettings.LanguageIndex, takeFirstElementWhenNullIn);
            if (se == null)
                se = GetElementByCaption(caption, startafterelement, 0, takeFirstElementWhenNullIn);

            return se;
        }
        
        /// <summary>
        /// Behaves like the four-parameter overload with takeFirstElementWhenNullIn true.
        /// </summary>
        [Obsolete("Funktion mit vier Parametern verwenden")]
        public StarElement GetElementByCaption(string caption, StarElement startafterelement, int lindex)
        {
            return GetElementByCaption(caption, startafterelement, lindex, true);
        }

        /// <summary>
        /// Runs up to four passes, in order: the language caption or UpperCaption, then
        /// UpperCaption alone, then Keys, then all Captions. Each later pass runs only when the
        /// earlier passes found nothing.
        /// </summary>
        public StarElement GetElementByCaption(string caption, StarElement startafterelement, int lindex, bool takeFirstElementWhenNullIn)
        {
            StarElement foundmember = null;
            // When Elements is null or the caption is empty, all passes are skipped. The search is
            // still cached, and Elements[0] can still be returned as the default.
            if (Elements != null && !string.IsNullOrEmpty(caption))
            {
                // A cache hit needs the untrimmed caption, the language and the start element
                // reference to match exactly. Since LastSearchElement must be non-null, a cached
                // miss never short-circuits a new search.
                if (LastSearchElement != null &&
                    caption == LastSearchCaption &&
                    (lindex == LastSearchLanguage) &&
                    LastStartElement == startafterelement)
                    return LastSearchElement;

                // The search text is trimmed and uppercased once. For example, " north " becomes
                // "NORTH".
                string cc = caption.Trim().ToUpper();

                foreach (StarElement sm in Elements)
                {
                    // An element with a null Caption ends the whole call with null at once. This
                    // skips the later passes, the cache update and the Elements[0] default.
                    if (sm.Caption != null)
                    {
                        // UpperCaption is filled lazily and stays on the element, so later
                        // searches reuse it.
                        if (sm.UpperCaption == null)
                        {
                            sm.UpperCaption = sm.Caption.ToUpper().Trim();
                        }
                        // Only elements after startafterelement's ElementTempIndex are considered.
                        // This lets a caller step through repeated captions.
                        if (startafterelement == null ||
                            (startafterelement != null && sm.ElementTempIndex > startafterelement.ElementTempIndex))
                        {
                            string captionTocheck = sm.UpperCaption;
                            
                            // Captions[lindex] is compared without trimming or uppercasing, so it
                            // matches only when it is stored exactly in the search form.
                            if(lindex>=0 && sm.Captions != null && lindex < sm.Captions.Count)
                            {
                                captionTocheck = sm.Captions[lindex];

                                if (captionTocheck == null)
                                    captionTocheck = "";
                            }
                           

                                if (captionTocheck == cc)
                                {
                                    foundmember = sm;
                                    break;
                                }
                            
                        }
                    }
                    else
                        return null;
                }
                // Jetzt noch einmal in allen UpperCaptions suchen ohne die Kulterspezifische Sprachauswahl!!
                if(foundmember==null && lindex>=0)
                {
                    // This pass, like the key and all-captions passes, ignores startafterelement,
                    // so it can return an element before the start point.
                    foreach (StarElement sm in Elements)
                    {
                        if (sm.UpperCaption == cc)
                        {
                            foundmember = sm;
                            break;
                        }
                    }
                }
                
                //jetzt noch nach dem Keys suchen

                  if(foundmember==null)
                  {
                      // The break leaves only the key loop. The outer scan continues, so the last
                      // element with a matching key is the one kept.
                      foreach (StarElement sm in Elements)
                      {
                          if (sm.Keys != null && sm.Keys.Count>0)
                          {
                              foreach (string key in sm.Keys)
                              {
                                  if (key.ToUpper()==cc)
                                  {
                                      foundmember = sm;
                                      break;
                                  }
                              }
                          }
                      }
                  }

                  if (foundmember == null)
                  {
                      // Checks the caption of every language, case-insensitively. As in the key
                      // pass, a later matching element replaces an earlier one.
                      foreach (StarElement sm in Elements)
                      {
                          if (sm.Captions != null)
                          {
                              foreach (string capi in sm.Captions)
                              {
                                  if (capi != null)
                                  {
                                      if (capi.ToUpper() == cc)
                                      {
                                          foundmember = sm;
                                          break;
                                      }
                                  }
                              }
                             
                          }
                      }
                  }

            }
            // Every search that gets this far is cached, including a miss. A cached null then
            // forces a fresh search on the next call.
            LastStartElement = startafterelement;
            LastSearchCaption = caption;
            LastSearchLanguage = lindex;
            LastSearchElement = foundmember;

            // When set, a miss returns Elements[0] instead of null; that default is not cached.
            if (takeFirstElementWhenNullIn)
            {
                if (foundmember == null && Elements != null && Elements.Count > 0)
                    foundmember = Elements[0];
            }


            return foundmember;
        }

        /// <summary>
        /// Behaves like the three-parameter overload with takeFirstElementWhenNullIn true.
        /// </summary>
        [Obsolete("Funktion mit drei Parametern verwenden")]
        public StarElement SearchElementByCaption(string captionpart, StarElement startafterelement)
        {
            return SearchElementByCaption(captionpart, startafterelement, true);
        }

        public StarElement SearchElementByCaption(string captionpart, StarElement startafterelement, bool takeFirstElementWhenNullIn)
        {
            // Passes false on the first try so that a miss can fall through to the language-0 try.
            // The caller's default flag applies only to that second call.
            StarElement se = SearchElementByCaption(captionpart, startafterelement, ProjectGloableSettings.LanguageIndex, false);
            if (se == null)
                se = SearchElementByCaption(captionpart, startafterelement, 0, takeFirstElementWhenNullIn);

            return se;
        }

        public StarElement SearchElementByCaption(string captionpart, StarElement startafterelement, int lindex, bool takeFirstElementWhenNullIn)
        {
            // Calls the three-argument overload, so lindex is ignored here; with takeFirst set
            // Elements[0] is returned only when the substring pass also misses.
            StarElement foundmember = GetElementByCaption(captionpart, startafterelement, false);
            // The substring pass runs only when the exact-match search found nothing.
            if (foundmember == null && !string.IsNullOrEmpty(captionpart) && Elements != null)
            {
                foreach (StarElement sm in Elements)
                {
                    if (startafterelement == null ||
                        (startafterelement != null && sm.ElementTempIndex > startafterelement.ElementTempIndex))
                    {
                        // Uses the language caption when lindex is in range, otherwise the plain
                        // Caption.
                        string captionTocheck = sm.Caption;

                        if (lindex >= 0 && sm.Captions != null && lindex < sm.Captions.Count)
                        {
                            captionTocheck = sm.Captions[lindex];

                            if (captionTocheck == null)
                                captionTocheck = "";
                        }


                        // The stored caption is trimmed and uppercased, but the searched part is
                        // only uppercased. Example: "sale" matches " Wholesale ".
                        if (captionTocheck.Trim().ToUpper().Contains(captionpart.ToUpper()))
                        {
                            foundmember = sm;
                            break;
                        }
                    }
                }
            }
            if (takeFirstElementWhenNullIn && foundmember == null && Elements != null && Elements.Count > 0)
                foundmember = Elements[0];
            return foundmember;
        }

        public StarElement GetElementById(string idIn)
        {
            // A null or empty id gives null without a scan.
            if (string.IsNullOrEmpty(idIn))
                return null;

            StarElement foundmember = null;
            if (Elements != null && Elements.Count > 0)
            {
                foreach (StarElement sm in Elements)
                {
                    // Both ids are trimmed, so "7 " and "7" count as equal. Otherwise the
                    // comparison is exact and case-sensitive.
                    if (sm.ID.Trim() == idIn.Trim())
                    {
                        foundmember = sm;
                        break;
                    }
                }
            }
            return foundmember;
        }

        public StarElement GetElementByCurrencyId(int idIn)
        {
            // A currency id of 0 is treated as no id and gives null.
            if (idIn == 0)
                return null;

            StarElement foundmember = null;
            if (Elements != null && Elements.Count > 0)
            {
                foreach (StarElement sm in Elements)
                {
                    if (sm.CurrencyID == idIn)
                    {
                        foundmember = sm;
                        break;
                    }
                }
            }
            return foundmember;
        }



        /// <summary>
        /// based on the Lazy FillUsingMdx method
        /// </summary>
        /// <param name="flatnodes"></param>
        public void FillHierElements(bool flatnodes, bool forexcel, int keynr = 0)
        {
            // Builds the tree only once. Any keynr above 0 forces a rebuild, and that is its only
            // use here.
            if (this.HierElements == null || keynr > 0)
                {   //don't build it again
                if(Elements != null)
                {
                    // Starts out flat. AddAllChildren clears the flag as soon as any top-level
                    // element has children.
                    IsFlatHierarchie = true;
                    HierElements = new List<StarElement>();
                    int iMaxLvl = 0;
                    if (Elements.Count > 0)
                    {
                        // The first element's Lvl serves as the top level of the hierarchy.
                        iMaxLvl = Elements[0].Lvl;
                    }
                    List<StarElement> endmembers = new List<StarElement>();
                    //Achtung: Es dürfen nur die Hierarchien aufgrund ihres Lvls in die Liste aufgenommen werden, da das lineare Objektmodell von Olap.Net
                    //die Knoten "verlagert" d.h. hier muss der Lvl geprüft werden!!!!
                    int iNewStep = 0;
                    // Example with flatnodes false, for A Lvl 0, A1 Lvl 1, A2 Lvl 1, B Lvl 0. A is
                    // added and AddAllChildren returns 2, so i jumps to 2. The loop's increment
                    // then reaches B.
                    for (int i = 0; i < Elements.Count; i++)
                    {
                        iNewStep = i;
                        // Works on clones, so building Children and ChildChilds leaves the
                        // elements in Elements untouched.
                        StarElement smi = Elements[i].Clone();

                        // When flatnodes is true, every element is added as a top entry, none of
                        // them get children, and IsFlatHierarchie stays true.
                        if (smi.Lvl == iMaxLvl | flatnodes) //alle gleichen
                        {
                            HierElements.Add(smi);
                            if (!flatnodes)
                            {
                                iNewStep = AddAllChildren(smi, iNewStep); //Einzelliste wordt angelegt die in den Abschlusslisten endmembers + Topmembers aufgehen!
                            }
                        }
                        else
                        {
                            // Elements above the first element's level become top entries with
                            // their own subtrees. Deeper elements that no subtree consumed are
                            // kept for the end.
                            if (smi.Lvl < iMaxLvl) //Weniger wird nur ausgewechselt wenn es wieder auf 0 ist
                            {
                                HierElements.Add(smi);
                                iNewStep = AddAllChildren(smi, iNewStep); //Einzelliste wordt angelegt die in den Abschlusslisten endmembers + Topmembers aufgehen!
                            }
                            else
                            {
                                endmembers.Add(smi);
                            }
                        }
                        // Skips the descendants AddAllChildren has already placed. This relies on
                        // them directly following their ancestor in Elements.
                        if (iNewStep > i)
                        {
                            i = iNewStep;
                        }
                    }
                    //Jetzt noch alle Member mit anhängen die einen höheren Lvl haben wie der OberMember der Liste!

                    if (endmembers.Count > 0)
                    {
                        foreach (StarElement sm in endmembers)
                        {
                            // The leftover deeper elements go after all the top entries, in their
                            // original order.
                            HierElements.Add(sm);
                        }
                    }
                    //Im letzten Schritt werden nun noch die niedrigsten Minis an die Haupt-Elemente der Hierarchie angehängt
                    try
                    {
                        // Runs over the top entries in HierElements; any
                        // exception here is swallowed and leaves ChildChilds partly filled.
                        foreach (StarElement tm in HierElements)
                        {
                            List<StarElement> childi = tm.Children;
                            if (childi != null && childi.Count > 0)
                            {
                                // Children on a top entry is set only by AddAllChildren, which
                                // creates ChildChilds at the same time, so the list exists here.
                                AddChildChilds(tm, childi);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// recursiv Method to add Childs of a Child
        /// </summary>
        private void AddChildChilds(StarElement starelement, List<StarElement> children)
        {
            // Flattens all descendants of the top element depth-first into its ChildChilds and
            // counts them in NrChildChilds. Example: A with A1 (which holds A11) and A2 gives A1,
            // A11, A2 and adds 3 to the count.
            foreach (StarElement smd in children)
            {
                starelement.NrChildChilds++;
                starelement.ChildChilds.Add(smd);
                if (smd.Children != null && smd.Children.Count > 0)
                {
                    this.AddChildChilds(starelement, smd.Children);
                }
            }
        }

        /// <summary>
        /// Recursively attaches clones of each direct child. It returns zaehlerIn advanced by the
        /// number of descendants placed. Example: A with A1 and A2, called with 0, returns 2.
        /// </summary>
        private int AddAllChildren(StarElement iStarElement, int zaehlerIn)
        {
            int zaehler = zaehlerIn;
            if (iStarElement.NrChilds > 0)
            {
                IsFlatHierarchie = false;
                List<StarElement> children = Children(iStarElement);
                // Children and ChildChilds are created only while Children is still null. Existing
                // lists are appended to, not replaced.
                if (children.Count > 0 && iStarElement.Children == null)
                {
                    iStarElement.Children = new List<StarElement>();
                    iStarElement.ChildChilds = new List<StarElement>();
                }
                foreach (StarElement sm in children)
                {
                    zaehler++;
                    // The recursion calls Children on the clone. That locates the subtree through
                    // ElementTempIndex, so it relies on the clone having the same index as its
                    // original.
                    StarElement clone = sm.Clone();
                    //Kinder
                    iStarElement.Children.Add(clone);


                    zaehler = this.AddAllChildren(clone, zaehler);
                }
            }
            return zaehler;
        }
    }
}
