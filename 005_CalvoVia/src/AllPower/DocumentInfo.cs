/*
 * Plain holder of a document info type and a group id. Neither property has a ProtoMember, and the
 * class is not a protobuf contract.
 */
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.Table;

namespace CalvoVia.AllPower
{
    public class DocumentInfo
    {
        /// <summary>
        /// mit "ReportResourceID" überflüssig geworden
        /// </summary>
        public EDocumentInfoType DocumentInfoType { get; set; }

        public string GroupId { get; set; }
    }
}
