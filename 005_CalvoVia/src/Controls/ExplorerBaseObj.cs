/*
 * Represents an explorer bar control holding a list of groups, plus an element level and an
 * initial selection given by id and caption.
 */
using ProtoBuf;
using CalvoVia.Appearance;
using System.Collections.Generic;

namespace CalvoVia.Controls
{
    [ProtoContract]
    public class ExplorerBaseObj : PresBaseObj
    {
        public ExplorerBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, EObjectType.ExplorerBar);
        }

        public ExplorerBaseObj()
        {
        }


        /// <summary>
        /// Neither constructor creates this list, so it is null until assigned or filled from
        /// stored data.
        /// </summary>
        [ProtoMember(1)]
        public List<ExplorerBarGroup> Groups { get; set; }

        [ProtoMember(2)]
        public int GroupElementLevel { get; set; }

        [ProtoMember(3)]
        public string InitialSelectionID { get; set; }

        [ProtoMember(4)]
        public string InitialSelectionCaption { get; set; }
    }
}
