#region Using

using System.Collections.Generic;
using ProtoBuf;
using CalvoVia;

#endregion

namespace CalvoVia.AllPower
{
	/// <summary>
	/// #SERIALIZE: Used to serialize/deserialize a StarDataRow.
	/// </summary>	
	[ProtoContract]
    public class StarDataRow
    {
        /// <summary>
        /// For deserialization only
        /// </summary>
        public StarDataRow()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StarDataRow"/> class.
        /// </summary>
        /// <param name="row">The row.</param>
        public StarDataRow(int row)
        {
            // Only this constructor creates the column list. After the parameterless constructor,
            // StarDataCols stays null unless the data holds tag 1.
            this.StarDataCols = new StarDataCols();
            // RowNumber is stored under tag 12. Changing that tag would break reading previously
            // serialized rows.
            RowNumber = row;
        }

        /// <summary>
        ///     Gets or sets the star data cols.
        /// </summary>
        /// <value>
        ///     The star data cols.
        /// </value>
        [ProtoMember(1)]
        public StarDataCols StarDataCols { get; set; }

        /// <summary>
        ///     Gets or sets the row number.
        /// </summary>
        /// <value>
        ///     The row number.
        /// </value>
        [ProtoMember(12)]
        public int RowNumber { get; set; }



    } // class StarDataRow

    /// <summary>
    /// #SERIALIZE: Used to serialize/deserialize a list of StarDataRows.
    /// </summary>
    [ProtoContract]
    public class StarDataRows : List<StarDataRow>
	{} // class StarDataRows
} // namespace CalvoVia.AllPower
