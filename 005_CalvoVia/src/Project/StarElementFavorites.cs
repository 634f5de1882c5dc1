/*
 * Wraps a tagged list of favorites; no constructor creates the list, so Favorites is null until
 * assigned.
 */
using System.Collections.Generic;
using ProtoBuf;
using System.Xml.Serialization;
using CalvoVia.Controls;
using CalvoVia.AllPower;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class StarElementFavorites
    {
        [ProtoMember(1)]
        public List<StarElementFavorite> Favorites { get; set; }
    }
}
