/*
 * Protobuf contract for the result of a server action, carrying per-write results in field 1 and
 * an overall server result in field 2.
 */
using System.Collections.Generic;
using CalvoVia.Project;
using ProtoBuf;

namespace CalvoVia.Server
{
    [ProtoContract]
    public class ActionResult
    {
        public ActionResult()
        {
            // Starting with an empty list lets callers add write results without a null check.
            WriteDataResults = new List<WriteDataResult>();
        }

        [ProtoMember(1)]
        public List<WriteDataResult> WriteDataResults { get; set; }

        [ProtoMember(2)]
        public EServerResult ServerResult { get; set; }
    }
}
