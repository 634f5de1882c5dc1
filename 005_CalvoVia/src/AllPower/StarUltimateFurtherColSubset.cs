/*
 * A usage mode and a dimension id for an extra column subset, serialized by protobuf-net, with
 * Clone copying both members into a new instance.
 */
namespace CalvoVia.AllPower
{
    [ProtoBuf.ProtoContract()]
    public class StarUltimateFurtherColSubset
    {
        [ProtoBuf.ProtoMember(1)]
        public EStarFurtherSubsetUsage FurtherSubsetUsage { get; set; }
        [ProtoBuf.ProtoMember(2)]
        public string SubsetDimId { get; set; }

        /// <summary>
        /// None is 0, so a new instance, or one read without field 1, has usage None.
        /// </summary>
        public enum EStarFurtherSubsetUsage
        {
            None,
            Active,
            NoSubset = 2
        }

        public StarUltimateFurtherColSubset Clone()
        {
            return new StarUltimateFurtherColSubset() { FurtherSubsetUsage = this.FurtherSubsetUsage, SubsetDimId = this.SubsetDimId };
        }
    }
}
