using System;
using System.Collections.Generic;
using CalvoVia.Controls;
using ProtoBuf;
#if SERVERSIDE
#else
using SharpKit.JavaScript;
#endif

namespace CalvoVia.AllPower
{
    [ProtoContract]
    public class StarTextCols : List<StarTextCol>
    {
    }
    [ProtoContract]
    public class StarTextCol
    {
        [ProtoMember(1)]
        public int Col { get; set; }
        [ProtoMember(2)]
        public Int16 Comp { get; set; }
        [ProtoMember(3)]
        public String Text { get; set; }
    }

    [ProtoContract]
    public class StarTextRows : List<StarTextRow>
    {
    }
    [ProtoContract]
    public class StarTextRow
    {
        public StarTextRow()
        {
        }
        public StarTextRow(int row)
        {
            RowNumber = row;
            StarTextCols = new StarTextCols();
        }
        [ProtoMember(1)]
        public StarTextCols StarTextCols { get; set; }
        [ProtoMember(12)]
        public int RowNumber { get; set; }
        
    }

}
