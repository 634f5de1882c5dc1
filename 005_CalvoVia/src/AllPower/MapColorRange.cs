/*
 * A named list of ARGB colors serialized by protobuf-net, plus a map source enum in another
 * namespace. The constructor starts MapColors empty. Clone builds a new list of new ArgbColor
 * values from each color's R, G, B and A, so editing the clone's list leaves the original's list
 * untouched.
 */
using System.Collections.Generic;
using CalvoVia.Appearance;


namespace CalvoVia.AllPower
{
    [ProtoBuf.ProtoContract()]
    public class MapColorRange
    {
        public MapColorRange()
        {
            MapColors = new List<ArgbColor>();
        }
        [ProtoBuf.ProtoMember(1)]
        public string Name { get; set; }
        [ProtoBuf.ProtoMember(2)]
        public List<ArgbColor> MapColors { get; set; }


        public MapColorRange Clone()
        {
            return new MapColorRange() { Name = this.Name, MapColors = CloneMapColors(this.MapColors) };
        }

        /// <summary>
        /// Null input gives an empty list rather than null, so a clone never has a null MapColors
        /// even when the source had one.
        /// </summary>
        List<ArgbColor> CloneMapColors(List<ArgbColor> newMapColors)
        {
            List<ArgbColor> newRet = new List<ArgbColor>();
            if (newMapColors != null)
            {
                foreach (ArgbColor oneColor in newMapColors)
                {
                    newRet.Add(new ArgbColor(oneColor.R, oneColor.G, oneColor.B, oneColor.A));
                }
            }
            return newRet;
        }
    }
}

namespace Lanravan.StarLight.Controls
{
    public enum EMapSource
    {
        Custom,
        VirtualEarthHybridSource,
        VirtualEarthAerialSource,
        VirtualEarthRoadSource,
        CustomDemo
    }
}
