/*
 * Describes how a subset entry reaches through the element tree, using a tree spec and an
 * iteration count around an element. The dimension and element are given either as objects or as
 * ids. The list type's ToString builds a display text. Normally that text is only the count; when
 * Comparison is set, it describes an extension in German or English, chosen by ExtensionCulture.
 */
using System;
using System.Collections.Generic;
using CalvoVia.AllPower;
using ProtoBuf;

namespace CalvoVia.MetaInfos
{
    [ProtoContract]
    public class StarSubsetElementExtension
    {
        public StarSubsetElementExtension()
        {
        }
        public StarSubsetElementExtension(StarDim dim, StarElement element)
        {
        }
        [ProtoMember(1)]
        public StarDim Dim { get; set; }
        [ProtoMember(2)]
        public StarElement Element { get; set; }
        [ProtoMember(4)]
        public EStarTreeSpec TreeSpec { get; set; }
        [ProtoMember(5)]
        public int TreeSpecIterations { get; set; }
        [ProtoMember(6)]
        public string ElementId { get; set; }
        [ProtoMember(7)]
        public DimId DimId { get; set; }

    }

    public class StarSubsetElementExtensions : List<StarSubsetElementExtension>
    {
        /// <summary>
        /// This culture selects the language used by ToString. When it is null, the first ToString
        /// call sets it to a "DE" culture.
        /// </summary>
        public System.Globalization.CultureInfo ExtensionCulture { get; set; }
        public bool Comparison { get; set; }
        /// <summary>
        /// Without Comparison, the text is "Extensions " plus the count. With Comparison, each
        /// extension overwrites the text, so only the last one in the list is shown. An
        /// unrecognised TreeSpec keeps the previous text, and an empty list gives an empty string.
        /// </summary>
        public override string ToString()
        {
            if (ExtensionCulture == null) ExtensionCulture = new System.Globalization.CultureInfo("DE");
            string displayString = ("Extensions " + this.Count.ToString());
            if (Comparison)
            {
                string tempString = "";
                foreach (StarSubsetElementExtension ext in this)
                {
                    switch (ext.TreeSpec)
                    {
                        case EStarTreeSpec.None:
                            {
                                // German text is chosen when the upper-cased culture name starts
                                // with DE, so both "de" and "de-AT" match; any other culture gets
                                // English.
                                if (ExtensionCulture.Name.ToUpper().StartsWith("DE"))
                                {
                                    tempString = "Ausgewähltes Element: ";
                                }
                                else
                                {
                                    tempString = "Selected element: ";
                                }
                                // When the extension has no element, only the label is shown.
                                if (ext.Element != null)
                                {
                                    tempString += ext.Element.Caption;
                                }
                            }
                            break;
                        // Predecessor and Successor append the iteration count, for example
                        // "Successor: 2" for two iterations; the sibling cases carry no number.
                        case EStarTreeSpec.Predecessor:
                            {
                                if (ExtensionCulture.Name.ToUpper().StartsWith("DE"))
                                {
                                    tempString = "Vorgänger: " + ext.TreeSpecIterations.ToString();
                                }
                                else
                                {
                                    tempString = "Predecessor: " + ext.TreeSpecIterations.ToString();
                                }
                            }
                            break;
                        case EStarTreeSpec.Successor:
                            {
                                if (ExtensionCulture.Name.ToUpper().StartsWith("DE"))
                                {
                                    tempString = "Nachfolger: " + ext.TreeSpecIterations.ToString();
                                }
                                else
                                {
                                    tempString = "Successor: " + ext.TreeSpecIterations.ToString();
                                }
                            }
                            break;
                        case EStarTreeSpec.PredecessorSibling:
                            {
                                if (ExtensionCulture.Name.ToUpper().StartsWith("DE"))
                                {
                                    tempString = "Vorgänger gleiche Ebene";
                                }
                                else
                                {
                                    tempString = "Predecessor sibling";
                                }
                            }
                            break;
                        case EStarTreeSpec.SuccessorSibling:
                            {
                                if (ExtensionCulture.Name.ToUpper().StartsWith("DE"))
                                {
                                    tempString = "Nachfolger gleiche Ebene";
                                }
                                else
                                {
                                    tempString = "Successor sibling";
                                }
                            }
                            break;

                        default:
                            break;
                    }
                }
                displayString = tempString;
                
            }
            return displayString;
        }
    }
}
