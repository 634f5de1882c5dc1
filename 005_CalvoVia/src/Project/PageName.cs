/*
 * Protobuf-net contract for a page name with an alias and a previous text.
 */
using ProtoBuf;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class PageName
    {
        public PageName()
        {
            // Text starts empty rather than null, while Alias and TextOld stay null.
            Text = "";
        }
        public PageName(string textIn)
        {
            Text = textIn;
        }

        [ProtoMember(1)]
        public string Text { get; set; }
        [ProtoMember(2)]
        public string Alias { get; set; }
        [ProtoMember(3)]
        public string TextOld { get; set; }
    }
}
