/*
 * Models one explorer bar entry with a key, caption, two images, a page to switch to, and
 * visibility and enabled flags, all stored under tags 1 to 7.
 */
using ProtoBuf;

namespace  CalvoVia.Controls
{
    [ProtoContract]
    public class ExplorerBarItem
    {

        [ProtoMember(1)]
        public string Key { get; set; }

        [ProtoMember(2)]
        public string Text { get; set; }

        [ProtoMember(3)]
        public byte[] ActiveImage { get; set; }

        [ProtoMember(4)]
        public byte[] DefaultImage { get; set; }

        [ProtoMember(5)]
        public string ChangeToPage { get; set; }

        [ProtoMember(6)]
        public bool Visible { get; set; }

        [ProtoMember(7)]
        public bool Enabled { get; set; }


        /// <summary>
        /// Returns Text when it has characters, otherwise "Item"; a null Text also gives "Item".
        /// </summary>
        public override string ToString()
        {
            if (Text != null && Text.Length > 0)
            {
                return Text;
            }
            else
            {
                return "Item";
            }
        }

    }
}
