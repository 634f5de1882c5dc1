#region

using System.Collections.Generic;
using CalvoVia.MetaInfos;
using ProtoBuf;

#endregion

namespace CalvoVia.AllPower
{
    /// <summary>
    ///     The class is used to build option structure, which could be sent by StarQuery to server for
    ///     additional filtering output StarElements and StarAtrributes.
    /// </summary>  
	
    [ProtoContract]
    public class StarAttribute
	{

		/// <summary>
		/// For deserialization only
		/// </summary>
		public StarAttribute ()
		{
		}
        /// <summary>
        ///     Initializes a new instance of the StarAttribute class.
        /// </summary>
        /// <param name="elementIn">      element to be used with the operator </param>
        /// <param name="operatorIn">
        ///      operator type which describes,
        ///     filtering condition with the certain element values
        ///   </param>
        public StarAttribute(StarElement elementIn, EStarAttributeOperator operatorIn)
        {
            // elementIn must not be null, because its Dim is read on the next line and that access
            // throws a NullReferenceException on null.
            StarElement = elementIn;
            // When the element has no Dim, DimId keeps its default value. A later check therefore
            // cannot tell "no dim" apart from an unset DimId.
            if (StarElement.Dim != null)
                DimId = StarElement.Dim.DimId;
            // StarCube and StarCubeId are not set by this constructor and stay null until
            // assigned.
            Operator = operatorIn;
        } // StarAttribute

        /// <summary>
        ///     Gets or sets the filtering element.
        /// </summary>
        /// <value>
        ///     The element.
        /// </value>
        [ProtoMember(1)]
        public StarElement StarElement { get; set; }

        /// <summary>
        ///     Gets or sets the filtering operator.
        /// </summary>
        /// <value>
        ///     The operator.
        /// </value>
        [ProtoMember(2)]
        public EStarAttributeOperator Operator { get; set; }

        /// <summary>
        /// Gets or sets the filtering dim.
        /// </summary>
        /// <value>
        /// The filtering dim.
        /// </value>
        [ProtoMember(3)]
        public DimId DimId { get; set; }


        /// <summary>
        /// Gets or sets the filtering cube.
        /// </summary>
        /// <value>
        /// The filtering cube.
        /// </value>
        [ProtoMember(4)]
        public StarCube StarCube { get; set; }

        /// <summary>
        /// Gets or sets the filtering star cube id.
        /// </summary>
        /// <value>
        /// The star cube ID.
        /// </value>
        [ProtoMember(5)]
        public string StarCubeId { get; set; }
    } // class StarAttribute

    /// <summary>
    ///     List of star attributs.
    /// </summary>
    public class StarAttributes : List<StarAttribute>
    {
        /// <summary>
        ///     The class is used to build option structure, which could be sent by StarQuery to server for
        ///     additional filtering output StarElements and StarAtrributes.
        /// </summary>
        public StarAttributes()
        {
        }
    } // class StarAttributes
} // namespace CalvoVia.AllPower
