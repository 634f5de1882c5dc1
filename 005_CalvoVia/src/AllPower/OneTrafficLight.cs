/*
 * One traffic-light step as a protobuf contract: a threshold value with a color, an optional image
 * given as bytes or by uid, and a color info string.
 */
using ProtoBuf;
using CalvoVia.Appearance;

namespace CalvoVia.AllPower
{
    [ProtoContract()]
    public class OneTrafficLight
    {
        [ProtoMember(1)]
        public double Value { get; set; }

        [ProtoMember(2)]
        public ArgbColor Color { get; set; }

        /// <summary>
        /// für Grafiken aus der Bilderknecht-Datenbank 
        /// </summary>
        [ProtoMember(3)]
        public byte[] Image { get; set; }

        [ProtoMember(4)]
        public string ImageUid { get; set; }

        [ProtoMember(5)]
        public string ColorInfo { get; set; }
    }
}
