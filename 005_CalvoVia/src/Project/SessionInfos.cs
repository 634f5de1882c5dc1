/*
 * Holds one session's identifiers, user name and designer flag; the parameterless constructor
 * leaves SessionID at zero, while the other sets it from its argument.
 */
using System;
using CalvoVia.Controls;
using CalvoVia.Project;

namespace CalvoVia.Project
{
    public class SessionInfos
    {
        public SessionInfos()
        {
        }

        public SessionInfos(Int32 sessionidIn)
        {
            SessionID = sessionidIn;
        }

        public Int32 SessionID { get; set; }
        public Int32 Id2 { get; set; }
        public String MUid { get; set; }
        public String UserName { get; set; }
        public Boolean Designer { get; set; }
    }
}
