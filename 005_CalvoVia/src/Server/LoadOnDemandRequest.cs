/*
 * Holds a request kind of Rows or Col, an array of row indexes, a column index and an object uid
 * string.
 */
using System;

namespace CalvoVia.Server
{
    public class LoadOnDemandRequest
    {
        public enum ERequestType
        {
            Rows,
            Col
        }

        public ERequestType RequestType { get; set; }

        public int[] RequestedRows { get; set; }

        public String ObjectUid { get; set; }

        public int ColIndex { get; set; }
    }
}
