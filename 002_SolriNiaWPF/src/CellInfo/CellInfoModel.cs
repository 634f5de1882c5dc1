/*
 * Row models for a cell information view. CellInfoRow holds one of three things: a dimension
 * element (its caption, dimension caption and id, type name, element count and base flag), a
 * single data cell, or a plain text row. CellExRow entries carry per-row or per-column details as
 * strings and are appended to a CellInfoRow through Add.
 */
using SolriNia.WPF.CellInfo;
using BelveRio;
using PrinoVia;
using System.Collections.Generic;

namespace SolriNia.WPF.CellInfo
{
    public class CellInfoRow
    {
        public List<CellExRow> Liste;
        public string dimID;

        public string Element { get; set; }
        public string Dimension { get; set; }
        public string Type { get; }
        public int Count { get; }
        public bool Base { get; }
        public bool SingleData { get; set; }
        public bool RowsWithEx { get; set; }
        public bool ColsWithEx { get; set; }
        public bool UltimateEx { get; set; }
        public CalvoVia.MetaInfos.StarDataCell StarDataCell { get; set; }
        public string Tooltip { get; set; }
        public string Comment { get; set; }

        public CellInfoRow(string text)
        {
            // The text row puts the same text into Dimension, Element and Type. Type, Count and
            // Base have no setters, so only the constructors can fill them.
            Dimension = Element = Type = text;
        }

        public CellInfoRow(CalvoVia.MetaInfos.StarElement pmElement, bool isStarDataCell = false)
        {
            // With a null element only SingleData is set, and every other value keeps its default.
            if (pmElement != null)
            {
                Element = pmElement.Caption;
                var dim = pmElement.Dim;
                dimID = dim.DimId.MasterId;
                Dimension = dim.Caption;
                Type = CalvoVia.Functions.EnumUtils.FirstName(dim.Type);
                Count = dim.Elements.Count;
                // An element with no children, such as one with NrChilds 0, counts as a base
                // element.
                Base = pmElement.NrChilds == 0;
            }

            SingleData = isStarDataCell;
        }

        public CellInfoRow(CalvoVia.MetaInfos.StarDataCell starDataCell)
        {
            SingleData = true;
            StarDataCell = starDataCell;
        }

        public void Add(CellExRow cellExRow)
        {
            // Liste stays null until the first Add, so code that reads a row without entries must
            // handle null.
            if (Liste == null)
                Liste = new List<CellExRow>();

            Liste.Add(cellExRow);
        }
    }

    public class CellExRow
    {
        public string ColOrRow { get; set; }
        public string Caption { get; set; }
        public string ExclusionOrExtension { get; set; }
        public string Element { get; set; }
        public string Cube { get; set; }
        public string OtherElements { get; set; }
        public string PeriodOption { get; set; }
        public string PeriodOffset { get; set; }
        public string YearOffset { get; set; }
        public string DatasetId { get; set; }
        public string VariableId { get; set; }
    }
}
