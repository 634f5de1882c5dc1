/*
 * Models one group of an explorer bar with its key, caption, images, visibility, and the colors
 * and fonts for the items inside it, stored by protobuf-net under tags 1 to 14 with 5 unused.
 */
using ProtoBuf;
using System.Collections.Generic;
using CalvoVia.Appearance;

namespace  CalvoVia.Controls
{
    [ProtoContract]
    public class ExplorerBarGroup
    {
        /// <summary>
        /// Starts with an empty item list and a 10-point Arial active font; the default font and
        /// all four colors stay unassigned.
        /// </summary>
        public ExplorerBarGroup()
        {
            ExplorerBarItems = new List<ExplorerBarItem>();
            ItemActiveFont = new FontBase("Arial", 10);
        }

        [ProtoMember(1)]
        public string Key { get; set; }

        [ProtoMember(2)]
        public string Text { get; set; }

        [ProtoMember(3)]
        public byte[] ActiveImage { get; set; }

        [ProtoMember(4)]
        public byte[] DefaultImage { get; set; }

        [ProtoMember(6)]
        public bool Visible { get; set; }

        [ProtoMember(7)]
        public bool Enabled { get; set; }

        [ProtoMember(8)]
        public List<ExplorerBarItem> ExplorerBarItems { get; set; }

        [ProtoMember(9)]
        public ArgbColor ItemActiveBackColor { get; set; }

        [ProtoMember(10)]
        public ArgbColor ItemDefaultBackColor { get; set; }

        [ProtoMember(11)]
        public ArgbColor ItemDefaultForeColor { get; set; }

        [ProtoMember(12)]
        public ArgbColor ItemActiveForeColor { get; set; }

        [ProtoMember(13)]
        public FontBase ItemActiveFont { get; set; }

        [ProtoMember(14)]
        public FontBase ItemDefaultFont { get; set; }


        /// <summary>
        /// Falls back to the word Group when Text is null or empty, so Text "" yields "Group" and a
        /// caption is always produced.
        /// </summary>
        public override string ToString()
        {
            if (Text != null && Text.Length > 0)
            {
                return Text;
            }
            else
            {
                return "Group";
            }
        }

    }
}
