// Stand-in for SharpKit's SharpKit.JavaScript attributes (C#-to-JavaScript compiler markers).
// CalvoVia's files import the namespace and set none of them; the attribute is a plain marker
// that does nothing.
using System;

namespace SharpKit.JavaScript
{
    /// <summary>
    /// Marks a type for JavaScript export. Carries nothing and changes nothing at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Delegate)]
    public sealed class JsTypeAttribute : Attribute
    {
    }
}
