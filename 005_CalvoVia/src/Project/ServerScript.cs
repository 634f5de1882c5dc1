/*
 * Pairs a method name with an array of string parameters, without behavior.
 */
using System;

namespace CalvoVia.Project
{
    public class ServerScript
    {
        public String MethodName { get; set; }
        public String[] Params { get; set; }
    }
}
