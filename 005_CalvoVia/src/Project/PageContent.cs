/*
 * Protobuf-net contract describing one page: id, sizes, preload flag, name, alias, add and delete
 * marks, and checkout state.
 */
using ProtoBuf;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class PageContent
    {
        public PageContent()
        {
            // Created here so CheckedOutStatus is never null on a new instance.
            CheckedOutStatus = new CheckedOutStatus();
        }

        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public int Size { get; set; }
        [ProtoMember(3)]
        public int WcfSize { get; set; }

        [ProtoMember(4)]
        public bool Preload { get; set; }

        [ProtoMember(5)]
        public string PageName { get; set; }

        /// <summary>
        /// Field numbers jump from 5 to 13, and the numbers in between are unused.
        /// </summary>
        [ProtoMember(13)]
        public bool MarkedForAdd { get; set; }

        [ProtoMember(14)]
        public bool MarkedForDelete { get; set; }


        [ProtoMember(15)]
        public CheckedOutStatus CheckedOutStatus { get; set; }
        [ProtoMember(16)]
        public string PageAlias { get; set; }



    }
}
