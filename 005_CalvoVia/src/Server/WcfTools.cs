/*
 * Defines protobuf-net messages for server diagnostics and data writes. They cover timed trace
 * entries, per-session user records, and call statistics with counts and compressed and
 * uncompressed sizes. A container bundles the user and statistic lists, and a result type reports
 * the outcome of writing a value with its OLAP status code. All are plain data holders, and only
 * WcfServerInfo and WriteDataResult set anything in a constructor.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Project;

namespace CalvoVia.Server
{
    [ProtoContract]
    public class ServerTrace
    {

        [ProtoMember(1)]
        public string Time { get; set; }

        [ProtoMember(2)]
        public int Ms { get; set; }

        /// <summary>
        /// Declared between tags 2 and 3 but numbered 6. protobuf-net matches fields by number, so
        /// declaration order is free but the numbers must stay as they are.
        /// </summary>
        [ProtoMember(6)]
        public string ObjName { get; set; }

        [ProtoMember(3)]
        public string Message { get; set; }

        [ProtoMember(4)]
        public string UserId { get; set; }

        [ProtoMember(5)]
        public string ThreadName { get; set; }
    }

    [ProtoContract]
    public class WcfUserInfo
    {
        [ProtoMember(1)]
        public int SessionId { get; set; }

        [ProtoMember(2)]
        public string UserName { get; set; }

        [ProtoMember(3)]
        public string MachineId { get; set; }

        [ProtoMember(4)]
        public ETalveTroClient TalveTroClient { get; set; }

        [ProtoMember(5)]
        public string LoginDate { get; set; }

        /// <summary>
        /// LoginDate is kept as text while StartTime is a DateTime, and the two are set
        /// independently.
        /// </summary>
        [ProtoMember(6)]
        public DateTime StartTime { get; set; }

        [ProtoMember(7)]
        public int TotalTime { get; set; }
    }

    [ProtoContract]
    public class WcfFunctionStatistic
    {
        /// <summary>
        /// StartTime used for grouping, instead of full DateTime for start of server call
        /// </summary>
        [ProtoMember(1)]
        public DateTime StartTime { get; set; }
        [ProtoMember(2)]
        public EWcfFunction WcfFunction { get; set; }
        [ProtoMember(3)]
        public ESyreVoServerFunction SyreVoFunction { get; set; }
        [ProtoMember(4)]
        public int Time { get; set; }
        [ProtoMember(5)]
        public int Calls { get; set; }
        [ProtoMember(6)]
        public int CompressedSize { get; set; }
        [ProtoMember(7)]
        public int UncompressedSize { get; set; }
        [ProtoMember(8)]
        public bool HandlerAdded { get; set; }

    }

    [ProtoContract]
    public class WcfServerInfo
    {
        [ProtoMember(1)]
        public List<WcfUserInfo> UserInfos { get; set; }

        [ProtoMember(2)]
        public List<WcfFunctionStatistic> WcfFunctionStatistics { get; set; }

        /// <summary>
        /// Both lists start empty rather than null. protobuf-net runs this constructor and omits
        /// empty lists, so a received info with no users or statistics still holds two empty lists.
        /// </summary>
        public WcfServerInfo()
        {
            UserInfos = new List<WcfUserInfo>();
            WcfFunctionStatistics = new List<WcfFunctionStatistic>();
        }
    }

    [ProtoContract]
    public class WriteDataResult
    {


        [ProtoMember(1)]
        public string Elements { get; set; }

        [ProtoMember(2)]
        public double Value { get; set; }

        [ProtoMember(3)]
        public string Text { get; set; }

        [ProtoMember(4)]
        public string Cube { get; set; }

        /// <summary>
        /// IsRequired makes protobuf-net always write this field. Without it, OLAP_OK, being 0,
        /// would be skipped as a default. The receiver's constructor would then leave
        /// OLAP_UNKNOWNERROR in place and report a successful write as an unknown error.
        /// </summary>
        [ProtoMember(5, IsRequired = true)]
        public EOlapErrorStatus OlapErrorStatus { get; set; }

        [ProtoMember(6)]
        public EServerResult ServerResult { get; set; }

        [ProtoMember(7)]
        public string StringResult { get; set; }

        [ProtoMember(8)]
        public PlannerResult PlannerResultInfos { get; set; }


        /// <summary>
        /// A result that nobody fills in reports OLAP_UNKNOWNERROR instead of success.
        /// </summary>
        public WriteDataResult()
        {
            OlapErrorStatus = EOlapErrorStatus.OLAP_UNKNOWNERROR;
        }

        /// <summary>
        /// Only OLAP_OK has an explicit value, and each later name counts up by one, so
        /// OLAP_DIMELEMENTNOTFOUND is 1 and OLAP_UNKNOWNERROR is 5. The integer is what gets
        /// serialized, so inserting or reordering names would change the meaning of every code
        /// after that point.
        /// </summary>
        public enum EOlapErrorStatus
        {
            OLAP_OK = 0,
            OLAP_DIMELEMENTNOTFOUND,
            OLAP_RECORDHEADERNOTFOUND,
            OLAP_RECORDDATANOTFOUND,
            OLAP_NOTCALCED,
            OLAP_UNKNOWNERROR,
            OLAP_CUBEINFOFILENIL,
            OLAP_CUBENOTEXIST,
            OLAP_WRONGCUBENAME,
            OLAP_WRITETONONBASIS,
            OLAP_EXTCUBENOTFOUND,
            OLAP_WRONGFORMULADIM,
            OLAP_CURRENCYNIL,
            OLAP_MISSCURRENCYCUBE,
            OLAP_ATTRMISSING,
            OLAP_NOVARIABLE,
            OLAP_ABORTED,
            OLAP_LSEARCHIDNOTFOUND,
            OLAP_CUBEBLOCKED,
            OLAP_NOWRITEACCESS,
            OLAP_DATABASENOTFOUND,
            OLAP_DIMELEMENTNOTDEFINED,
            OLAP_CUBENOWRITE,
            OLAP_CUBENOREAD,
            OLAP_NORAMWRITE,
            OLAP_TOPHITSNOMAXHITS,
            OLAP_TOPHITSBADDIMINDEX,
            OLAP_TOPHITSNOSPEEDOPT,
            OLAP_BULKWRITEFAILED,
            OLAP_NOWRITEMULTIPROCESSOR,
            OLAP_NOREMOTECUBECONNECTION,
            OLAP_NOMIKONEWRITEPERMISSION,
            OLAP_NOCALCTOLOCALCURRENCY,
            OLAP_DATABASEREADONYLY,
            OLAP_SERVERNOTAVAILABLE,
            OLAP_SERVERMAINTENANCE,
            OLAP_OKNOCACHE,
            OLAP_CUBEREADONLY,
            OLAP_NOWRITEMULTIPROCESSORRAMCUBE,
            OLAP_REFOBJECTNOTFOUND,
            OLAP_OBJECTCUBEHASNOOBJECTTYPEDIM,
            OLAP_OBJECTCUBEHASNOOBJECTTYPEKEY,
            OLAP_CUBEOLDVERSION,
            OLAP_CMDNOTSUPPORTED,
            OLAP_FILEEOF,
            OLAP_FILENOTEOF,
            OLAP_COMMENTELEMENT,
            CUBEOBJECTFILE_EXIST,
            CUBEOBJECTFILE_NOTEXIST,
            CUBEOBJECTFILE_ALTERNATIVESAVING,
            OLAP_END,
            OLAP_SERVERREADONLYMAINTENANCE,
            OLAP_SERVERBLOCKED,
            OLAP_ARJUNAWRITEERROR
        }

    }
}
