using CalvoVia.Controls;
using ProtoBuf;

namespace CalvoVia.Appearance
{
    [ProtoContract]
    public class DefaultDashboardValues
    {
        public DefaultDashboardValues()
        {
        }

        /// <summary>
        /// Throws if PresAppearance is null.
        /// </summary>
        public DefaultDashboardValues Clone()
        {
            DefaultDashboardValues newDDV = new DefaultDashboardValues()
            {
                Prefix = this.Prefix,
                IsEnabled = this.IsEnabled,
                IsVisible = this.IsVisible,
                IsPrintable = this.IsPrintable,
                PresAppearance = this.PresAppearance.Clone(),
                ObjectType = this.ObjectType,
                IsInvisibleOnPrinting = this.IsInvisibleOnPrinting
            };

            return newDDV;
        }

        /// <summary>
        /// Defaultinitialisierung
        /// </summary>
        /// <param name="_prefix">Prefix mit dem der Schlüssel in der D-Liste anfängt</param>
        /// <param name="_objectType">Das ObjektType des Objekts</param>
        public DefaultDashboardValues(string _prefix, PresBaseObj.EObjectType _objectType)
        {
            Prefix = _prefix;
            ObjectType = _objectType;
            // A new appearance is created so Clone can call into it without a null check.
            PresAppearance = new PresAppearance();
        }

        /// <summary>
        /// Das Prefix, mit dem die Defaultwerteliste anfängt
        /// </summary>
        [ProtoMember(1)]
        public string Prefix { get; set; }

        /// <summary>
        /// Die Eigenschaft "enabled" ist default eingeschaltet
        /// </summary>
        [ProtoMember(2)]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Die Eigenschaft "visible" ist default eingeschaltet
        /// </summary>
        [ProtoMember(3)]
        public bool IsVisible { get; set; }

        /// <summary>
        /// Die Eigenschaft "printable" ist default enabled
        /// </summary>
        [ProtoMember(4)]
        public bool IsPrintable { get; set; }

        /// <summary>
        /// Die Eigenschaft PresAppearance
        /// </summary>
        [ProtoMember(5)]
        public PresAppearance PresAppearance { get; set; }

        /// <summary>
        /// Das ObjektType des entsprechenden Objekts
        /// </summary>
        [ProtoMember(6)]
        public PresBaseObj.EObjectType ObjectType { get; set; }

        /// <summary>
        /// Das Objekt ist defaultmässig auf dem Print unsichtbar
        /// </summary>
        [ProtoMember(7)]
        public bool IsInvisibleOnPrinting { get; set; }
    }
}
