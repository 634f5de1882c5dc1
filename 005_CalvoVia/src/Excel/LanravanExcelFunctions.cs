/*
 * Protobuf contracts for spreadsheet function calls. LanravanExcelFunction holds one call's kind
 * and argument strings, its result as an int, a double or a string, a value with a Send flag, and
 * DoText and DoData flags. LanravanExcelFunctions carries a list of calls together with an
 * ExcelBaseObj. Only the members tagged 1 to 9 on a call and 1 to 2 on the list go on the wire;
 * every other property is working state on the side that holds the object. LanravanExcelHelper
 * sorts the kinds into data and text, output and input.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using CalvoVia.Controls;


namespace CalvoVia.Excel
{      
    [ProtoContract]
    public class LanravanExcelFunction
    {
        #region "Type"
        /// <summary>
        /// Written to the wire by number as member 1, so existing numbers must not change. Data,
        /// Text, Input and InputText each take 16 consecutive values, together 10 to 73, and
        /// LanravanExcelHelper groups them by name.
        /// </summary>
        public enum ELanravanFuncType
        {
            /// <summary>
            /// Kinds 0 to 9 fall in none of the four groups LanravanExcelHelper tests, so every one
            /// of its checks gives false for them.
            /// </summary>
            LanravanElement = 0,
            LanravanElementItem = 1,
            LanravanElementKey = 2,
            LanravanElementTop = 3,
            LanravanElementDrillDown = 4,
            LanravanElementAlias = 5,
            LanravanElementAttrib = 6,
            LanravanElementParent = 7,
            LanravanElementWithLevel = 8,
            LanravanElementLevel = 9,
            LanravanData = 10,
            LanravanData2 = 11,
            LanravanData3 = 12,
            LanravanData4 = 13,
            LanravanData5 = 14,
            LanravanData6 = 15,
            LanravanData7 = 16,
            LanravanData8 = 17,
            LanravanData9 = 18,
            LanravanData10 = 19,
            LanravanData11 = 20,
            LanravanData12 = 21,
            LanravanData13 = 22,
            LanravanData14 = 23,
            LanravanData15 = 24,
            LanravanData16 = 25,
            LanravanText = 26,
            LanravanText2 = 27,
            LanravanText3 = 28,
            LanravanText4 = 29,
            LanravanText5 = 30,
            LanravanText6 = 31,
            LanravanText7 = 32,
            LanravanText8 = 33,
            LanravanText9 = 34,
            LanravanText10 = 35,
            LanravanText11 = 36,
            LanravanText12 = 37,
            LanravanText13 = 38,
            LanravanText14 = 39,
            LanravanText15 = 40,
            LanravanText16 = 41,
            LanravanInput = 42,
            LanravanInput2 = 43,
            LanravanInput3 = 44,
            LanravanInput4 = 45,
            LanravanInput5 = 46,
            LanravanInput6 = 47,
            LanravanInput7 = 48,
            LanravanInput8 = 49,
            LanravanInput9 = 50,
            LanravanInput10 = 51,
            LanravanInput11 = 52,
            LanravanInput12 = 53,
            LanravanInput13 = 54,
            LanravanInput14 = 55,
            LanravanInput15 = 56,
            LanravanInput16 = 57,

            LanravanInputText = 58,
            LanravanInputText2 = 59,
            LanravanInputText3 = 60,
            LanravanInputText4 = 61,
            LanravanInputText5 = 62,
            LanravanInputText6 = 63,
            LanravanInputText7 = 64,
            LanravanInputText8 = 65,
            LanravanInputText9 = 66,
            LanravanInputText10 = 67,
            LanravanInputText11 = 68,
            LanravanInputText12 = 69,
            LanravanInputText13 = 70,
            LanravanInputText14 = 71,
            LanravanInputText15 = 72,
            LanravanInputText16 = 73,
            /// <summary>
            /// Kinds 74 to 82 again belong to no helper group; appending a new kind after 82 leaves
            /// every group range as it is.
            /// </summary>
            SubChld = 74,
            SubChldN = 75,
            SubComp = 76,
            LanravanDataBase = 77,
            LanravanCube = 78,
            LanravanCubeDimItem = 79,
            LanravanUser = 80,
            LanravanUserGroup = 81,
            LanravanLocalCurrency = 82
        }

        #endregion

        [ProtoMember(1)]
        public ELanravanFuncType LanravanFuncType { get; set; }
        [ProtoMember(2)]
        public string[] Args { get; set; }
        [ProtoMember(3)]
        public int IntResult { get; set; }
        [ProtoMember(4)]
        public double DoubleResult { get; set; }
        [ProtoMember(5)]
        public string StringResult { get; set; }
        [ProtoMember(6)]
        public double SendValue { get; set; }
        [ProtoMember(7)]
        public bool Send { get; set; }
        [ProtoMember(8)]
        public bool DoText { get; set; }
        [ProtoMember(9)]
        public bool DoData { get; set; }
        /// <summary>
        /// NrArgs through Els carry no ProtoMember, so they are not written and come back at their
        /// defaults (0, false or null) on a copy read from the wire.
        /// </summary>
        public int NrArgs { get; set; }
        public bool ValidArgs { get; set; }

        public int ArgsStringLen { get; set; }

        public Object Result { get; set; }
        public int Hash { get; set; }

        // bulk 
        public bool CalcOnClient { get; set; }
        public bool isInBulkCache { get; set; }

        public Object Cube { get; set; }
        public Object Els { get; set; }
       

     
    }

    [ProtoContract]
    public class LanravanExcelFunctions
    {
        /// <summary>
        /// Creating the list here lets callers add functions to a new object without a null check.
        /// </summary>
        public LanravanExcelFunctions()
        {
            Functions = new List<LanravanExcelFunction>();
        }
        [ProtoMember(1)]
        public List<LanravanExcelFunction> Functions { get; set; }

        //  provide the root base client cache!
        [ProtoMember(2)]
        public ExcelBaseObj ExcelBaseObj { get; set; }

       
    }
}
