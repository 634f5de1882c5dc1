/*
 * Describes a thermometer gauge with a maximum value, an original height, and two cell references,
 * one into a graph and one into a data table, each given as a name, row and column.
 */
using ProtoBuf;
using CalvoVia.Appearance;

namespace  CalvoVia.Controls
{
    [ProtoContract]
    public class ThermometerBaseObj : PresBaseObj
    {

        public ThermometerBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, PresBaseObj.EObjectType.Thermometer);
        }
        public ThermometerBaseObj()
        {
        }


        /// <summary>
        /// MaxValue stays 0 until set, since neither constructor assigns it.
        /// </summary>
        [ProtoMember(1)]
        public double MaxValue { get; set; }

        [ProtoMember(2)]
        public string GraphReferenceName { get; set; }

        [ProtoMember(3)]
        public int GraphReferenceRow { get; set; }

        [ProtoMember(4)]
        public int GraphReferenceColumn { get; set; }

        [ProtoMember(5)]
        public string DataTableReferenceName { get; set; }

        [ProtoMember(6)]
        public int DataTableReferenceRow { get; set; }

        [ProtoMember(7)]
        public int DataTableReferenceColumn { get; set; }

        /// <summary>
        /// OrigHeight is a property separate from the height passed to Construct.
        /// </summary>
        [ProtoMember(8)]
        public int OrigHeight { get; set; }

    }
}
