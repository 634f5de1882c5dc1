#region Using

using System.Collections.Generic;
using ProtoBuf;

#endregion

namespace CalvoVia.AllPower
{
	/// <summary>
	/// #SERIALIZE: Used to serialize/deserialize a StarDataCol
	/// </summary>	

	[ProtoContract]
	public class StarDataCol
	{

    /// <summary>
    ///     Gets or sets the col.
    /// </summary>
    /// <value>
    ///     The col.
    /// </value>
    [ProtoMember(1)]
    public int Col { get; set; }

    /// <summary>
    ///     Gets or sets the comp.
    /// </summary>
    /// <value>
    ///     The comp.
    /// </value>
    [ProtoMember(2)]
    public short Comp { get; set; }

    /// <summary>
    ///     Gets or sets the val.
    /// </summary>
    /// <value>
    ///     The val.
    /// </value>
    [ProtoMember(3)]
    public double Val { get; set; }    
	} // class StarDataCol

	/// <summary>
	/// This is a protobuf contract whose only field is the column list under tag 1.
	/// </summary>
	[ProtoContract]
    public class StarDataColLoadOnDemand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StarDataColLoadOnDemand"/> class.
        /// </summary>
        public StarDataColLoadOnDemand()
        {
            // The list is created here so that Cols is never null after construction. protobuf-net
            // adds the deserialized items into this existing list.
            Cols = new List<StarDataSortCol>();
        }

        /// <summary>
        ///     Gets or sets the cols.
        /// </summary>
        /// <value>
        ///     The cols.
        /// </value>
        [ProtoMember(1)]
        public List<StarDataSortCol> Cols { get; set; }
    } // class StarDataColLoadOnDemand

    /// <summary>
    /// #SERIALIZE: Used to serialize/deserialize a list of StarDataCols
    /// </summary>
    [ProtoContract]
	public class StarDataCols: List<StarDataCol>
	{
	} // class StarDataCols
} // namespace CalvoVia.AllPower
