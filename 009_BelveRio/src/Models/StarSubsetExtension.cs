/*
 * Builds a subset from an existing one by taking over its dimension, identifiers, groups, element
 * data, attributes and new-subset flag, plus its own caption in StarCaption.
 */
using CalvoVia.MetaInfos;
using System;

namespace BelveRio.Models
{
    /// <summary>
    /// Copies the fields of an existing subset and adds a caption.
    /// </summary>
    public class StarSubsetExtension : StarSubset
    {
        public StarSubsetExtension(StarSubset starBase, String caption)
        {
            DimId = starBase.DimId;
            SubsetID = starBase.SubsetID;
            SubsetCaption = starBase.SubsetCaption;
            SubsetElements = starBase.SubsetElements;
            GroupID = starBase.GroupID;
            Elements = starBase.Elements;
            SyreVoAttributes = starBase.SyreVoAttributes;
            IsNewSubset = starBase.IsNewSubset;
            // NewSubsetName is taken from the base's SubsetID, not from the base's own
            // NewSubsetName.
            NewSubsetName = starBase.SubsetID;

            StarCaption = caption;
        }

        public string StarCaption { get; set; }
    }
}
