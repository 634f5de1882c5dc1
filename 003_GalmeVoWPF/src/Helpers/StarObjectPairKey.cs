using GalmeVo.WPF.Presentation.MainPage;
using BelveRio.Helpers;
using System;

namespace GalmeVo.WPF.Helpers
{
    // just an exangeable point of all solution for object paet with double key
    // the advantage is that object pairs are indipendent of the direction of there keys:
    // so pair1 can have key object1-op2 as well as object2-op1
    internal class StarObjectPairKey
    {
        /// <summary>
        /// A pair always holds two distinct objects that are not null, and the constructor enforces
        /// this.
        /// </summary>
        public StarObj StarObject1 { get; }
        public StarObj StarObject2 { get; }

        public StarObjectPairKey(StarObj starObject1, StarObj starObject2)
        {
            if (starObject1 == null || starObject2 == null) throw new InvalidOperationException("Passed StarObj cannot be null");
            if (starObject1 == starObject2) throw new InvalidOperationException("Passed StarObj cannot be equal");

            StarObject1 = starObject1;
            StarObject2 = starObject2;
        }

        public override int GetHashCode()
        {
            // the hash codes are added to make the hash code independent of the order of the objects
            return StarObject1.GetHashCode() + StarObject2.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is StarObjectPairKey key)) return false;

            // Each side has to be found in the other pair. Since neither pair can hold the same
            // object twice, this means the same two objects in either order.
            return StarObject1.IsAnyOf(key.StarObject1, key.StarObject2) && StarObject2.IsAnyOf(key.StarObject1, key.StarObject2);
        }
    }
}
