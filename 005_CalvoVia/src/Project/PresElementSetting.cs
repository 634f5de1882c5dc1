/*
 * Protobuf-net contract for a selected element of a dimension, with its captions, a validity flag
 * and a combo flag.
 */
using System;
using CalvoVia.MetaInfos;
using ProtoBuf;

namespace CalvoVia.Project
{

    [ProtoContract]
    public class PresElementSetting
    {

        private string guid;
        public PresElementSetting()

        {
            // DimId exists from construction, so callers can fill it in without a null check.
            DimId = new DimId();
        }
        [ProtoMember(2)]
        public string ElementID { get; set; }
        [ProtoMember(3)]
        public string DimCaption { get; set; }
        [ProtoMember(4)]
        public string ElementCaption { get; set; }
        [ProtoMember(5)]
        public DimId DimId { get; set; }
        [ProtoMember(6)]
        public bool NotValid { get; set; }
        [ProtoMember(7)]
        public bool DontShowCombo { get; set; }
        /// <summary>
        /// Created on first read and kept afterwards. It is not serialized, so a deserialized copy
        /// gets a new value on its first read.
        /// </summary>
        public string Guid
        {
            get
            {
                if (guid == null)
                {
                    guid = System.Guid.NewGuid().ToString();
                }
                return guid;
            }

        }
    }
}
