/*
 * Protobuf contract for a theme. It stores ThemeItems as a flat list in depth-first order, with
 * each item's ThemeTreeLevel giving its depth. FillHierElements rebuilds the tree on request. It
 * puts top-level items into HierElements and fills each item's Children by scanning forward
 * through the list with ChildrenForThemItem and DimSuccessor. AddAllChildren returns how far the
 * scan went, so FillHierElements can jump past items already placed. CloneWoItems copies only the
 * scalar fields and CaptionList, while Clone makes a deep copy of the serialized members.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace CalvoVia.Themes
{
    [ProtoContract]
    public class LanravanTheme
    {
        [ProtoMember(1)] public string Caption { get; set; }
        [ProtoMember(2)] public string Uid { get; set; }
        [ProtoMember(3)] public string GroupId { get; set; }
        [ProtoMember(4)] public string UserId { get; set; }
        [ProtoMember(5)] public string ResourceId { get; set; }
        [ProtoMember(6)] public List<LanravanThemeItem> ThemeItems { get; set; }
        [ProtoMember(7)] public EStarUserRights UserRights { get; set; }
        [ProtoMember(8)] public string Description { get; set; }
        [ProtoMember(9)] public bool IsPublic { get; set; }
        [ProtoMember(10)] public string[] CaptionList { get; set; }

        ////////////////////////////////////////////////
        // Not serialized.                             //
        ////////////////////////////////////////////////

        public List<LanravanThemeItem> HierElements { get; set; }

        /// <summary>
        /// After FillHierElements, this is true only when ThemeItems was empty, because
        /// AddAllChildren clears it for every root it visits, even one without children.
        /// </summary>
        public bool IsFlatHierarchie { get; set; }

        public LanravanTheme()
        {
            // ThemeItems starts as an empty list; HierElements stays null until FillHierElements
            // runs.
            ThemeItems = new List<LanravanThemeItem>();
        }

        /// <summary>
        /// The clone's ThemeItems is the empty list from the constructor, and its HierElements is
        /// null. CaptionList is copied into a new array.
        /// </summary>
        public LanravanTheme CloneWoItems()
        {
            LanravanTheme clone = new LanravanTheme();
            clone.Caption = Caption;
            clone.Uid = Uid;
            clone.GroupId = GroupId;
            clone.UserId = UserId;
            clone.ResourceId = ResourceId;
            clone.UserRights = UserRights;
            clone.Description = Description;
            clone.IsPublic = IsPublic;
            clone.IsFlatHierarchie = IsFlatHierarchie;
            
            if (CaptionList != null)
            {
                clone.CaptionList = new string[CaptionList.Length];
                CaptionList.CopyTo(clone.CaptionList, 0);
            }

            return clone;
        }

        public void FillHierElements()
        {
            // Runs only once: after HierElements is set, later calls do nothing, even if
            // ThemeItems has changed since.
            if (HierElements == null)
            {
                if (ThemeItems == null)
                    return;

                IsFlatHierarchie = true;
                HierElements = new List<LanravanThemeItem>();

                int iTreeLevel = 0;

                if (ThemeItems.Count > 0)
                {
                    // The first item's level becomes the root level for the whole list.
                    iTreeLevel = ThemeItems[0].ThemeTreeLevel;
                }

                for (int i = 0; i < ThemeItems.Count; i++)
                {
                    int start = i;

                    LanravanThemeItem elem = ThemeItems[i];

                    if (elem.ThemeTreeLevel == iTreeLevel)
                    {
                        HierElements.Add(elem);

                        start = AddAllChildren(elem, start);
                    }

                    // Items shallower than the first one are also treated as roots.
                    if (elem.ThemeTreeLevel < iTreeLevel)
                    {
                        HierElements.Add(elem);

                        start = AddAllChildren(elem, start);
                    }

                    // AddAllChildren returns the index of the last descendant, so the loop
                    // continues after it. For levels [0,1,2,1,0], item 0 takes items 1 and 3 as
                    // children and item 2 under item 1, the returned index is 3, and the next root
                    // is item 4.
                    if (start > i)
                        i = start;
                }
            }
        }


        /// <summary>
        /// Returns zaehlerIn plus the number of descendants it visited. Because descendants are
        /// contiguous in the list, that is the index of the last one. Children is appended to, not
        /// replaced.
        /// </summary>
        private int AddAllChildren(LanravanThemeItem themeItem, int zaehlerIn)
        {
            int zaehler = zaehlerIn;

            IsFlatHierarchie = false;

            List<LanravanThemeItem> children = ChildrenForThemItem(themeItem);

            // Leaves keep a null Children list; a list is created only when there is at least one
            // child.
            if (children.Count > 0 && themeItem.Children == null)
                themeItem.Children = new List<LanravanThemeItem>();
            foreach (LanravanThemeItem child in children)
            {
                zaehler++;
                themeItem.Children.Add(child);

                zaehler = AddAllChildren(child, zaehler);
            }

            return zaehler;
        }

        /// <summary>
        /// Walks forward while items are deeper than element, collecting only those exactly one
        /// level deeper. It stops at the first item at the same or a shallower level, or at the end
        /// of the list.
        /// </summary>
        public List<LanravanThemeItem> ChildrenForThemItem(LanravanThemeItem element)
        {
            List<LanravanThemeItem> children = new List<LanravanThemeItem>();
            LanravanThemeItem elem = DimSuccessor(element);

            do
            {
                if (elem != null && elem.ThemeTreeLevel > element.ThemeTreeLevel)
                {
                    if (elem.ThemeTreeLevel == element.ThemeTreeLevel + 1)
                    {
                        children.Add(elem);
                    }

                    elem = DimSuccessor(elem);
                }
                else
                {
                    elem = null;
                }
            } while (elem != null);

            return children;
        }

        public LanravanThemeItem DimSuccessor(LanravanThemeItem element)
        {
            // IndexOf is a linear search that compares by reference, since LanravanThemeItem does
            // not override Equals. Each step of a walk therefore costs O(n).
            int index = ThemeItems.IndexOf(element);

            if (index == ThemeItems.Count - 1)
            {
                return null;
            }

            return ThemeItems[index + 1];
        }

        /// <summary>
        /// Deep copy through CloneFunction; members without ProtoMember keep their defaults.
        /// </summary>
        public LanravanTheme Clone()
        {
            return Functions.CloneFunction.CloneInstance(this);
        }
    }
}
