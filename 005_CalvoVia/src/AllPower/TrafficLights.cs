/*
 * Serializable settings for traffic-light display and for table action buttons and init actions.
 * TrafficLights keeps OneTrafficLight definitions plus display flags, and its Clone copies all ten
 * of its members, rebuilding each definition from Value, Color, Image, ImageUid and ColorInfo. The
 * action types nest: UltimateInitActionsList holds UltimateInitActionList entries, each holding
 * UltimateInitAction items that pick an EUltimateInitAction and carry its parameters, while
 * UltimateActionButtonList holds buttons with text, size and an ActionId string.
 */
using CalvoVia.Project;

namespace CalvoVia.AllPower
 {
    [ProtoBuf.ProtoContract()]
    public class TrafficLights
    {
        public TrafficLights()
        {
            TrafficLightDefs = new System.Collections.Generic.List<OneTrafficLight>();
        }
        /// <summary>
        /// Field numbers in this class start at 10; protobuf-net matches by number, so renumbering
        /// stops stored data from reading into these properties.
        /// </summary>
        [ProtoBuf.ProtoMember(10)]
        public System.Collections.Generic.List<OneTrafficLight> TrafficLightDefs { get; set; }
        [ProtoBuf.ProtoMember(11)]
        public bool UseSymbols { get; set; }
        [ProtoBuf.ProtoMember(12)]
        public bool SymbolsOnLeft { get; set; }
        [ProtoBuf.ProtoMember(13)]
        public bool UseDataBars { get; set; }
        [ProtoBuf.ProtoMember(14)]
        public int Offset { get; set; }
        [ProtoBuf.ProtoMember(15)]
        public string Name { get; set; }
        [ProtoBuf.ProtoMember(16)]
        public bool CompatibilityMode { get; set; }
        [ProtoBuf.ProtoMember(17)]
        public int DynamicCount { get; set; }
        [ProtoBuf.ProtoMember(18)]
        public double IconFontSize { get; set; }
        [ProtoBuf.ProtoMember(19)]
        public bool UseForegroundColor { get; set; }

        public TrafficLights Clone()
        {
            // The object initializer runs after the constructor, so the empty list the constructor
            // creates is replaced by the copied list, or by null when the source list is null.
            return new TrafficLights()
            {
                TrafficLightDefs = CloneListTrafficLightDefs(TrafficLightDefs), UseSymbols = this.UseSymbols,
                SymbolsOnLeft = this.SymbolsOnLeft, UseDataBars = this.UseDataBars,
                UseForegroundColor = this.UseForegroundColor, Offset = this.Offset, Name = this.Name,
                CompatibilityMode = this.CompatibilityMode, IconFontSize = this.IconFontSize, 
                DynamicCount = this.DynamicCount
            };
        }

        /// <summary>
        /// Returns null for null input, unlike MapColorRange, whose color copy returns an empty
        /// list. Each item becomes a new OneTrafficLight whose five members are assigned straight
        /// from the source item, so the clone's list can be reordered or extended without affecting
        /// the original list.
        /// </summary>
        System.Collections.Generic.List<OneTrafficLight> CloneListTrafficLightDefs(System.Collections.Generic.List<OneTrafficLight> listIn)
        {
            System.Collections.Generic.List<OneTrafficLight> ret = null;
            if (listIn != null)
            {
                ret = new System.Collections.Generic.List<OneTrafficLight>();
                foreach (OneTrafficLight item in listIn)
                {
                    ret.Add(new OneTrafficLight()
                    {
                        Value = item.Value, Color = item.Color, Image = item.Image, ImageUid = item.ImageUid, 
                        ColorInfo = item.ColorInfo
                    });
                }
            }
            return ret;
        }
    }

    [ProtoBuf.ProtoContract()]
    public class UltimateActionButtonList
    {
        /// <summary>
        /// Items starts empty so buttons can be added without a null check; protobuf-net appends
        /// entries it reads to this list.
        /// </summary>
        public UltimateActionButtonList()
        {
            Items = new System.Collections.Generic.List<UltimateActionButton>();
        }
        [ProtoBuf.ProtoMember(1)]
        public System.Collections.Generic.List<UltimateActionButton> Items { get; set; }
        [ProtoBuf.ProtoMember(2)]
        public string Name { get; set; }
    }

    [ProtoBuf.ProtoContract()]
    public class UltimateActionButton
    {
        /// <summary>
        /// Default button size is 150 by 20. protobuf-net by default does not write an int property
        /// that is 0 and runs the constructor when reading, so a SizeX or SizeY of 0 comes back as
        /// 150 or 20.
        /// </summary>
        public UltimateActionButton()
        {
            SizeX = 150;
            SizeY = 20;
        }
        [ProtoBuf.ProtoMember(6)]
        public string Name { get; set; }
        [ProtoBuf.ProtoMember(7)]
        public string Text { get; set; }
        [ProtoBuf.ProtoMember(8)]
        public int SizeX { get; set; }
        [ProtoBuf.ProtoMember(9)]
        public int SizeY { get; set; }
        [ProtoBuf.ProtoMember(10)]
        public string ActionId { get; set; }
        [ProtoBuf.ProtoMember(11)]
        public bool Hidden { get; set; }
    }

    [ProtoBuf.ProtoContract()]
    public class UltimateInitActionList
    {
        public UltimateInitActionList()
        {
            Items = new System.Collections.Generic.List<UltimateInitAction>();
        }
        [ProtoBuf.ProtoMember(1)]
        public System.Collections.Generic.List<UltimateInitAction> Items { get; set; }
        [ProtoBuf.ProtoMember(2)]
        public string Name { get; set; }
        [ProtoBuf.ProtoMember(3)]
        public bool ExecuteInit { get; set; }
        /// <summary>
        /// Which table event runs this list (a header double-click, or a double-click with Control).
        /// </summary>
        [ProtoBuf.ProtoMember(4)]
        public EActionTrigger Auslöser { get; set; }
    }

    /// <summary>
    /// No constructor: strings start null, flags false and enums 0, so TableAction defaults to
    /// HideCol1 in a new instance or in data without field 5.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class UltimateInitAction
    {
        [ProtoBuf.ProtoMember(1)]
        public CalvoVia.MetaInfos.EStarSubsetElementSpec SubsetElementSpec { get; set; }
        [ProtoBuf.ProtoMember(2)]
        public StarAnalysisOptions.EPLanravanPeriodOption LanravanPeriodOption { get; set; }
        [ProtoBuf.ProtoMember(3)]
        public StarAnalysisOptions.EPLanravanDataOption LanravanDataOption { get; set; }
        [ProtoBuf.ProtoMember(4)]
        public string Name { get; set; }
        [ProtoBuf.ProtoMember(5)]
        public EUltimateInitAction TableAction { get; set; }
        [ProtoBuf.ProtoMember(6)]
        public CalvoVia.MetaInfos.EStarSubsetElementRestriction ElementAggregation { get; set; }
        [ProtoBuf.ProtoMember(7)]
        public bool RecalcUltimateCols { get; set; }
        [ProtoBuf.ProtoMember(8)]
        public bool RecalcUltimate { get; set; }
        [ProtoBuf.ProtoMember(9)]
        public bool BoolParam1 { get; set; }
        [ProtoBuf.ProtoMember(10)]
        public bool ColsOrRows { get; set; }
        [ProtoBuf.ProtoMember(11)]
        public string CopySplashDefName { get; set; }
        /// <summary>
        /// Inside this class the simple name ColRowDefinition refers to this string property, not
        /// to the ColRowDefinition type that StarDataset uses.
        /// </summary>
        [ProtoBuf.ProtoMember(12)]
        public string ColRowDefinition { get; set; }		//CopyFormulaColToOlap: ef.Dimension.Key / template header
        [ProtoBuf.ProtoMember(13)]
        public string GroupId { get; set; }
        [ProtoBuf.ProtoMember(14)]
        public string ColRowId { get; set; }
        [ProtoBuf.ProtoMember(15)]
        public string SourceColRowId { get; set; }
        [ProtoBuf.ProtoMember(16)]
        public string DestColRowId { get; set; }

        [ProtoBuf.ProtoMember(17)]
        public string BaseValueKey { get; set; }			//ef.Dimension.Key
        [ProtoBuf.ProtoMember(18)]
        public string ValidationName { get; set; }			//ef.ValidationPeriod.Key
        [ProtoBuf.ProtoMember(19)]
        public string StringParam1 { get; set; }			//CopyFormulaColToOlap: destination worksheet name
        [ProtoBuf.ProtoMember(20)]
        public bool HideShowOnlyAggregatedElementsFromDimCaption { get; set; }			//CopyFormulaColToOlap: Calc all cells
        [ProtoBuf.ProtoMember(21)]
        public string DimCaption { get; set; }
        [ProtoBuf.ProtoMember(22)]
        public string ElementCaption { get; set; }
        [ProtoBuf.ProtoMember(23)]
        public string DefaultDefinition { get; set; }		//CopyFormulaColToOlap: destination worksheet header
        [ProtoBuf.ProtoMember(24)]
        public bool ToggleBParam1 { get; set; }				//CopyFormulaColToOlap: Overwrite values
        [ProtoBuf.ProtoMember(25)]
        public string StringParam2 { get; set; }			//CopyFormulaColToOlap: destination worksheet compare field name
        [ProtoBuf.ProtoMember(26)]
        public int IntParam1 { get; set; }
        [ProtoBuf.ProtoMember(27)]
        public int IntParam2 { get; set; }

    }

    /// <summary>
    /// Top of the init-action nesting; the constructor starts Items empty, and protobuf-net appends
    /// the entries it reads to it.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class UltimateInitActionsList
    {
        public UltimateInitActionsList()
        {
            Items = new System.Collections.Generic.List<UltimateInitActionList>();
        }
        [ProtoBuf.ProtoMember(1)]
        public System.Collections.Generic.List<UltimateInitActionList> Items { get; set; }
    }
}
