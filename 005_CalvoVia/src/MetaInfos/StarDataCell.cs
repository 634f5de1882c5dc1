using System.Collections.Generic;
using ProtoBuf;
using CalvoVia.AllPower;
using CalvoVia.Appearance;

namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// Definiert eine Zelle für das Input/Output System
    /// </summary>
    [ProtoContract]
    public class StarDataCell
    {
        [ProtoMember(1)]
        public CubeId CubeId { get; set; }

        [ProtoMember(2)]
        public List<ElementId> ElementIds { get; set; }
        
        [ProtoMember(3)]
        public string UniqueRowId { get; set; }

        [ProtoMember(4)]
        public string UniqueColId { get; set; }

        [ProtoMember(5)]
        public string ColKey1 { get; set; }

        [ProtoMember(6)]
        public string ColCaption { get; set; }

        [ProtoMember(7)]
        public string RowKey1 { get; set; }

        [ProtoMember(8)]
        public string RowCaption { get; set; }

        [ProtoMember(9)]
        public StarAnalysisOptions.EPLanravanPeriodOption PeriodOption { get; set; }

        [ProtoMember(10)]
        public PresAppearance CellAppearance { get; set; }

        [ProtoMember(11)]
        public int ColOffset { get; set; }

        [ProtoMember(12)]
        public int RowOffset { get; set; }

        [ProtoMember(13)]
        public EStarDataCellType StarDataCellType { get; set; }

        [ProtoMember(14)]
        public int YearOffset { get; set; }

        [ProtoMember(15)]
        public bool PrevPer { get; set; }

        /// <summary>
        /// Ich benötige besonders bei den Dynamischen Zeilen und Spaltendefinition den Zusätzlichen CheckedDimsInSlicer; welche angehakt müssen um bei der jeweiligen Zeile oder Spalte berücksichtigt zu werden
        /// </summary>
        [ProtoMember(16)]
        public List<string> SlicerCheckedDims { get; set; }

        [ProtoMember(17)]
        public bool EnableYearOffset { get; set; }


        /// <summary>
        /// Geht es um einen Fixen Wert für die Ampeldarstellung
        /// </summary>
        [ProtoMember(18)]
        public bool UseTrafficLight { get; set; }

        [ProtoMember(19)]
        public string TrafficLightCaptionFromGenSettings { get; set; }

        [ProtoMember(20)]
        public int NrTrafficLightDefs { get; set; }

        [ProtoMember(21)]
        public TrafficLights TrafficLights { get; set; }

        [ProtoMember(22)]
        public bool UseTrafficLightForeColor { get; set; }


        [ProtoMember(23)]
        public int Decimals { get; set; }

        [ProtoMember(24)]
        public StarAnalysisOptions.EScaleType ScaleType { get; set; }

        [ProtoMember(25)]
        public ENumberFormatPosition NumberFormatPosition { get; set; }

        [ProtoMember(26)]
        public string NumberFormatString { get; set; }


        /// <summary>
        /// Ist für die Header vom Hype wichtig weil nicht die Slicerselection berücksichtig wird sondern nur die Elemente ab !SetSlicer ausgewertet werden
        /// </summary>
        [ProtoMember(27)]
        public bool IgnoreSetSlicerForAllActions { get; set; }


        /// <summary>
        /// wegen MDX soll hier nur zeitweise die Elemente des Slicers aufgrund der Checkboxen hinterlegt werden
        /// </summary>
        public List<ElementId> ChangeSlicerElementIds { get; set; }


        /// <summary>
        /// ElementIds and CubeId are never null after construction; ChangeSlicerElementIds is not
        /// serialized and starts out null.
        /// </summary>
        public StarDataCell()
        {
            ElementIds = new List<ElementId>();
            CubeId = new CubeId();
        }


        /// <summary>
        /// Shallow in part: CubeId and CellAppearance are shared with the source, and only the
        /// ElementIds list is new (holding the same entries). Slicer, traffic-light, number-format
        /// and IgnoreSetSlicer settings are not copied and take their defaults.
        /// </summary>
        public StarDataCell Clone()
        {
            return new StarDataCell()
            {
                CubeId = CubeId,
                ElementIds = CloneListElementId(ElementIds),
                UniqueRowId = UniqueRowId,
                UniqueColId = UniqueColId,
                ColKey1 = ColKey1,
                ColCaption = ColCaption,
                RowKey1 = RowKey1,
                RowCaption = RowCaption,
                PeriodOption = PeriodOption,
                CellAppearance = CellAppearance,
                ColOffset = ColOffset,
                RowOffset = RowOffset,
                StarDataCellType = StarDataCellType,
                YearOffset = YearOffset,
                PrevPer = PrevPer,
                EnableYearOffset = EnableYearOffset
            };
        }


        /// <summary>
        /// Returns null for a null input rather than an empty list, so a clone keeps the null-ness
        /// of the source.
        /// </summary>
        private List<ElementId> CloneListElementId(List<ElementId> listIn)
        {
            List<ElementId> elementIds = null;
            if (listIn != null)
            {
                elementIds = new List<ElementId>();
                foreach (ElementId eid in listIn)
                {
                    elementIds.Add(eid);
                }
            }
            return elementIds;
        }
        
    }
}
