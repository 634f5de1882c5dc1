/*
 * Holds a font family and an integer size; SkipConstructor lets deserialization build it without
 * the only, two-argument constructor.
 */
using ProtoBuf;

namespace  CalvoVia.Controls
{
    [ProtoContract(SkipConstructor = true)]
    public class FontBase
    {

        public FontBase(string family, int size)
        {
            Family = family;
            Size = size;
        }


        [ProtoMember(1)]
        public string Family { get; set; }

        [ProtoMember(2)]
        public int Size { get; set; }

    }
}
