/*
 * Wraps a single Message string and holds no other state.
 */
using System;

namespace CalvoVia.Project
{
    public class ServerResult
    {
        public String Message { get; set; }
    }
}
