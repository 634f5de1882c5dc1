/*
 * Describes an embedded document control: its document kind, name, id and raw bytes, plus display
 * and calculation switches. Every member but ResourceID is stored under a fixed protobuf-net tag;
 * the two switches that default to true are public fields so their initializer and required flag
 * work together.
 */
using ProtoBuf;
using CalvoVia;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.Project;
using CalvoVia.Appearance;

namespace CalvoVia.Controls
{
    [ProtoContract]
    public class ExcelBaseObj : LanravanObjBaseObj
    {
    
        /// <summary>
        /// Names run 0 to 6 implicitly and then explicitly 7 to 18; Pdf reuses PDF's value 1, so
        /// both names map to the same stored number.
        /// </summary>
        public enum EDocumentType
        {
        XLSX,
        PDF,
        PdfSpecial,
        XylonaRepositorySheet,
        XlreportRepositorySheet,
        UniversalFile,
        Image,
        Chart = 7,
        Excel = 8,
        ExcelSheet = 9,
        File = 10,
        LanravanTransfer = 11,
        Layout = 12,
        Pdf = PDF,
        PlannerForm = 13,
        PowerPoint = 14,
        Shape = 15,
        Sheet = 16,
        Word = 17,
        Xlreport = 18
        }



        public ExcelBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            // The uid and text arguments reach Construct in the positions of the parameter list.
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, PresBaseObj.EObjectType.ExcelBook);
        }

        public ExcelBaseObj()
        {
        }


        [ProtoMember(1)]
        public EDocumentType DocumentType { get; set; }

        [ProtoMember(2)]
        public string DocumentName { get; set; }

        [ProtoMember(3)]
        public string DocumentID { get; set; }



        [ProtoMember(4)]
        public byte[] RawBytes { get; set; }

        /// <summary>
        /// IsRequired makes protobuf-net write false explicitly; otherwise a false value would be
        /// skipped and the initializer would turn it back to true on reading.
        /// </summary>
        [ProtoMember(5, IsRequired = true)]
        public bool showtoolbarx = true;
        public bool ShowToolbar
        {
            get { return showtoolbarx; }
            set { showtoolbarx = value; }
        }

        [ProtoMember(6)]
        public bool ShowFormulaDependencies { get; set; }

        /// <summary>
        /// Same reasoning as showtoolbarx: false must be written to survive a round trip.
        /// </summary>
        [ProtoMember(7, IsRequired = true)]
        public bool calconopenx = true;
        public bool CalcOnOpen
        {
            get { return calconopenx; }
            set { calconopenx = value; }
        }

        [ProtoMember(8)]
        public bool LoadSheetFromSyreVoRepository { get; set; }

        [ProtoMember(9)]
        public bool HideRowHeader { get; set; }

        [ProtoMember(10)]
        public bool HideColumnHeader { get; set; }

        [ProtoMember(11)]
        public bool HideTabs { get; set; }

        [ProtoMember(12)]
        public bool HideGrid { get; set; }

        [ProtoMember(13)]
        public bool CalcSingleData { get; set; }

        [ProtoMember(14)]
        public bool AllowChangeSlicersFromStarlight { get; set; }


        /// <summary>
        /// No tag, so this value is not stored.
        /// </summary>
        public string ResourceID { get; set; }
    }
}
