using ProtoBuf;

namespace CalvoVia.Appearance
{
    /// <summary>
    /// Diese Klasse beschreibt eine Animation
    /// </summary>
    [ProtoContract]
    public class Animation
    {
        /// <summary>
        /// Stored by numeric value; reordering members changes what saved animations mean.
        /// </summary>
        public enum EAnimationType { Default, None, SizeStandard, SizeSpecific, FadeStandard, FadeSpecific, RotateStandard, RotateSpecific, RotatePageStandard, RotatePageSpecific, ForeColor, BackColor, ScaleSizeShrinkExpandReverse = 12, Y = 13 };

        public Animation()
        {
            // Auto-reverse is on by default; a deserialized object keeps true unless the stream
            // sets it.
            AutoReverse = true;
        }

        [ProtoMember(1)]
        public EAnimationType AnimationType { get; set; }

        /// <summary>
        /// Keyname der Ani in der Appearance
        /// </summary>
        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public double From { get; set; }

        [ProtoMember(4)]
        public double To { get; set; }

        [ProtoMember(5)]
        public double StartTime { get; set; }

        [ProtoMember(6)]
        public double Duration { get; set; }

        /// <summary>
        /// Animation wiederholt sich immer
        /// </summary>
        [ProtoMember(7)]
        public bool Forever { get; set; }

        /// <summary>
        /// Die Animation wird umgekehrt
        /// </summary>
        [ProtoMember(8, IsRequired = true)]
        public bool AutoReverse { get; set; }

        /// <summary>
        /// Bei reinen Farbanimationen ist der Start definiert
        /// </summary>
        [ProtoMember(9)]
        public ArgbColor FromColor { get; set; }

        /// <summary>
        /// Bei reinen Farbanimationen ist das Ende definiert
        /// </summary>
        [ProtoMember(10)]
        public ArgbColor ToColor { get; set; }

        /// <summary>
        /// A null Name gives a result that starts with a space.
        /// </summary>
        public override string ToString()
        {
            return Name + " " + AnimationType.ToString();
        }
    }
}
