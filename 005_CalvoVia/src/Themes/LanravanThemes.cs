/*
 * Protobuf wrapper for a list of LanravanTheme, which the constructor starts as an empty list.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace CalvoVia.Themes
{
    [ProtoContract]
    public class LanravanThemes
    {
        [ProtoMember(1)]
        public List<LanravanTheme> Themes { get; set; }

        public LanravanThemes()
        {
            Themes = new List<LanravanTheme>();
        }
    }
}
