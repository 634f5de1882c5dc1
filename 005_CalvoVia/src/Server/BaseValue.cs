/*
 * Holds a plain string key and value, with no serialization attributes.
 */
using System;

namespace CalvoVia.Server
{
    public class BaseValue
    {
        public String Key { get; set; }
        public String Value { get; set; }
    }
}
