/*
 * Carries the result of one server call back to the caller in general-purpose slots: byte
 * payloads, strings, booleans, an integer, session and state values, and error and warning lists.
 * It is a plain class with no serializer attributes.
 */
using System;
using System.Collections.Generic;
using CalvoVia.Controls;
using CalvoVia.Project;

namespace CalvoVia.Project
{
    public class ServerData
    {
        /// <summary>
        /// ServerResult is the only member given a starting value; every other member stays null,
        /// false or zero until it is filled.
        /// </summary>
        public ServerData()
        {
            ServerResult = EServerResult.Undefined;
        }

        public ESyreVoDbcState SyreVoDbcState { get; set; }
        public Byte[] Data { get; set; }
        public Byte[] Data2 { get; set; }
        public Boolean UpdateNecessary { get; set; }
        public Functions.CompressAndSerializer.ESerializerType SerializerTypeResult { get; set; }
        public Int32 ActualSessionID { get; set; }
        public String StringResult { get; set; }
        public String StringResult2 { get; set; }
        public String StringResult3 { get; set; }
        public String[] StringResults { get; set; }
        public Boolean AutoLogin { get; set; }
        public Boolean BooleanResult { get; set; }
        public Boolean BooleanResult2 { get; set; }

        /// <summary>
        /// Datatype Int32
        /// </summary>
        public Int32 IntResult { get; set; }
        public StarElementFavorites ElementFavorites { get; set; }
        public EServerResult ServerResult { get; set; }
        public byte[] ActionResults { get; set; }

        /// <summary>
        /// Datatype Int32
        /// </summary>
        public int NrFailedActions { get; set; }
        public bool CheckOutOK { get; set; }
        public String Uid {get; set;}

        public List<Byte[]> DataList { get; set; }
        public String[] ErrorList { get; set; }
        public String[] WarningList { get; set; }
    }
}
