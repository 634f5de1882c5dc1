/*
 * Copies and compares planner, theme, presentation and map objects by sending them through
 * CompressAndSerializer with the Protobuf serializer type. Each Clone overload serializes its
 * argument to bytes and deserializes those bytes as the same type, so the result is an object
 * built from the bytes rather than the caller's instance. Every overload but DeepClone returns
 * null, or default for the generic one, on null input, and the typed overloads use an "as" cast.
 * Theme items get extra handling for their Children, and CompareAllMembers serializes two objects
 * the same way and reports whether the bytes differ. The class holds no state, so calls need no
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using CalvoVia.Functions;
using VelnoNia.PresInterfaces;

using CalvoVia.Appearance;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.MultiDoc;
using CalvoVia.Controls.Table;
using CalvoVia.Controls.Tacho;
using CalvoVia.MetaInfos;
using CalvoVia.Planner;
using CalvoVia.Themes;

namespace PrinoVia.Helpers
{
    public static class ProtobufHelper
    {

        /// <summary>
        /// Serialize turns the definition into bytes and Deserialize&lt;StarPlannerDef&gt; reads
        /// them back. The out value of Deserialize is discarded, and a null argument returns null
        /// without touching the serializer.
        /// </summary>
        public static StarPlannerDef Clone(StarPlannerDef pmStarPlannerDef)
        {
            if (pmStarPlannerDef != null)
            {
                return CompressAndSerializer.Deserialize<StarPlannerDef>(CompressAndSerializer.Serialize(pmStarPlannerDef, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as StarPlannerDef;
            }
            return null;
        }

    
        /// <summary>
        /// Returns object with no cast, so the caller gets whatever Deserialize&lt;T&gt; produced.
        /// When the argument converts implicitly to T, the Clone&lt;T&gt;(T) overload below is the
        /// better match. This one is reached otherwise, for example when a source typed as object
        /// is passed with T named explicitly, and the bytes are then read as T.
        /// </summary>
        public static object Clone<T>(object source)
        {
            if (source == null)
            {
                return null;
            }
            return CompressAndSerializer.Deserialize<T>(CompressAndSerializer.Serialize(source, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf);
        }


        /// <summary>
        /// Deep copy of any protobuf contract through one protobuf round trip; the typed overloads
        /// above take precedence for their types. A null input gives null.
        /// </summary>
        public static T Clone<T>(T value)
        {
            // For a value type T this test is false unless T is nullable, so value types always go
            // through the round trip; default(T) is null for reference types.
            if (value == null)
            {
                return default(T);
            }
            // The hard cast throws InvalidCastException if Deserialize returns something that is
            // not a T, where the typed overloads would give null through "as".
            return (T)CompressAndSerializer.Deserialize<T>(CompressAndSerializer.Serialize(value, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf);
        }

    
        /// <summary>
        /// Same null-in, null-out round trip as the planner overload, applied to an init action
        /// list; the copy is built entirely from the bytes of pmActionList.
        /// </summary>
        public static UltimateInitActionList Clone(UltimateInitActionList pmActionList)
        {
            if (pmActionList != null)
            {
                return CompressAndSerializer.Deserialize<UltimateInitActionList>(CompressAndSerializer.Serialize(pmActionList, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as UltimateInitActionList;
            }
            return null;
        }

    
        /// <summary>
        /// The whole list is copied in one round trip, so the returned List and its elements are
        /// all read from one byte array. An empty list is still serialized rather than
        /// short-circuited, and only null returns null.
        /// </summary>
        public static List<StarPlannerDef> Clone(List<StarPlannerDef> pmStarPlannerDefs)
        {
            if (pmStarPlannerDefs != null)
            {
                return CompressAndSerializer.Deserialize<List<StarPlannerDef>>(CompressAndSerializer.Serialize(pmStarPlannerDefs, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as List<StarPlannerDef>;
            }
            return null;
        }

    
        /// <summary>
        /// Uses two round trips: the whole item first, then its Children list on its own. The
        /// second pass overwrites whatever Children the first pass gave the copy.
        /// </summary>
        public static LanravanThemeItem Clone(LanravanThemeItem pmLanravanThemeItem)
        {
            if (pmLanravanThemeItem != null)
            {
                LanravanThemeItem lanravanThemeItem = CompressAndSerializer.Deserialize<LanravanThemeItem>(CompressAndSerializer.Serialize(pmLanravanThemeItem, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as LanravanThemeItem;
                // With Children null or Count 0 the second pass is skipped, and the copy keeps
                // what the first round trip produced. An item with 3 children gets a copy whose
                // Children list comes from childrenBytes instead.
                if (pmLanravanThemeItem.Children != null && pmLanravanThemeItem.Children.Count > 0)
                {
                    byte[] childrenBytes = CompressAndSerializer.Serialize(pmLanravanThemeItem.Children, CompressAndSerializer.ESerializerType.Protobuf);
                    // The "as" cast yields null if the serializer hands back anything other than a
                    // List of LanravanThemeItem.
                    lanravanThemeItem.Children = CompressAndSerializer.Deserialize<List<LanravanThemeItem>>(childrenBytes, out var _, CompressAndSerializer.ESerializerType.Protobuf) as List<LanravanThemeItem>;
                }
                return lanravanThemeItem;
            }
            return null;
        }

    
        /// <summary>
        /// Copies an item and its subtree. The item goes through one round trip, then each child is
        /// copied by a recursive call, so every node in the tree gets its own round trip. There is
        /// no null check here, so the argument must not be null: its Children property is read
        /// right after serializing.
        /// </summary>
        public static LanravanThemeItem DeepClone(LanravanThemeItem pmLanravanThemeItem)
        {
            LanravanThemeItem lanravanThemeItem = CompressAndSerializer.Deserialize<LanravanThemeItem>(CompressAndSerializer.Serialize(pmLanravanThemeItem, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as LanravanThemeItem;
            if (pmLanravanThemeItem.Children != null && pmLanravanThemeItem.Children.Count > 0)
            {
                // A new list replaces the Children from the first round trip. Children are added
                // in source order, so index i of the copy's list is the copy of index i in the
                // source.
                lanravanThemeItem.Children = new List<LanravanThemeItem>();
                foreach (LanravanThemeItem child in pmLanravanThemeItem.Children)
                {
                    lanravanThemeItem.Children.Add(DeepClone(child));
                }
            }
            return lanravanThemeItem;
        }

    
        /// <summary>
        /// The whole theme is copied in one round trip; unlike the LanravanThemeItem overloads, no
        /// separate Children pass follows.
        /// </summary>
        public static LanravanTheme Clone(LanravanTheme pmLanravanTheme)
        {
            if (pmLanravanTheme != null)
            {
                return CompressAndSerializer.Deserialize<LanravanTheme>(CompressAndSerializer.Serialize(pmLanravanTheme, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as LanravanTheme;
            }
            return null;
        }

    
        /// <summary>
        /// Even a small value such as a color takes a full serialize and deserialize, and the
        /// result is whatever Deserialize&lt;ArgbColor&gt; builds from those bytes.
        /// </summary>
        public static ArgbColor Clone(ArgbColor pmArgbColor)
        {
            if (pmArgbColor != null)
            {
                return CompressAndSerializer.Deserialize<ArgbColor>(CompressAndSerializer.Serialize(pmArgbColor, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as ArgbColor;
            }
            return null;
        }

    
        public static StarDimSubset Clone(StarDimSubset pmStarDimSubset)
        {
            if (pmStarDimSubset != null)
            {
                return CompressAndSerializer.Deserialize<StarDimSubset>(CompressAndSerializer.Serialize(pmStarDimSubset, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as StarDimSubset;
            }
            return null;
        }

    
        /// <summary>
        /// Overloads exist for both the list and the single row, and the compiler picks one by
        /// static type. A List&lt;StarUltimateColRow&gt; is therefore copied in one round trip, not
        /// row by row through the overload below.
        /// </summary>
        public static List<StarUltimateColRow> Clone(List<StarUltimateColRow> pmStarUltimateColRows)
        {
            if (pmStarUltimateColRows != null)
            {
                return CompressAndSerializer.Deserialize<List<StarUltimateColRow>>(CompressAndSerializer.Serialize(pmStarUltimateColRows, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as List<StarUltimateColRow>;
            }
            return null;
        }

    
        public static StarUltimateColRow Clone(StarUltimateColRow pmStarUltimateColRow)
        {
            if (pmStarUltimateColRow != null)
            {
                return CompressAndSerializer.Deserialize<StarUltimateColRow>(CompressAndSerializer.Serialize(pmStarUltimateColRow, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as StarUltimateColRow;
            }
            return null;
        }

    
        /// <summary>
        /// An element list is copied as a whole; a null list gives null, while an empty list still
        /// goes through the serializer.
        /// </summary>
        public static List<StarSubsetElement> Clone(List<StarSubsetElement> pmStarSubsetElements)
        {
            if (pmStarSubsetElements != null)
            {
                return CompressAndSerializer.Deserialize<List<StarSubsetElement>>(CompressAndSerializer.Serialize(pmStarSubsetElements, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as List<StarSubsetElement>;
            }
            return null;
        }

    
        /// <summary>
        /// The caller gets null both for a null argument and when Deserialize returns something
        /// that is not an AllPowerResult, so a null result does not show which case occurred.
        /// </summary>
        public static AllPowerResult Clone(AllPowerResult pmAllPowerResult)
        {
            if (pmAllPowerResult != null)
            {
                return CompressAndSerializer.Deserialize<AllPowerResult>(CompressAndSerializer.Serialize(pmAllPowerResult, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as AllPowerResult;
            }
            return null;
        }

    
        public static StarDataSource Clone(StarDataSource pmStarDataSource)
        {
            if (pmStarDataSource != null)
            {
                return CompressAndSerializer.Deserialize<StarDataSource>(CompressAndSerializer.Serialize(pmStarDataSource, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as StarDataSource;
            }
            return null;
        }

    
        /// <summary>
        /// Multi-document definitions are copied like the others, in one round trip with an "as"
        /// cast to PresMultiDocDef.
        /// </summary>
        public static PresMultiDocDef Clone(PresMultiDocDef pmPresMultiDocDef)
        {
            if (pmPresMultiDocDef != null)
            {
                return CompressAndSerializer.Deserialize<PresMultiDocDef>(CompressAndSerializer.Serialize(pmPresMultiDocDef, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as PresMultiDocDef;
            }
            return null;
        }

    
        public static StarAnalysisOptions Clone(StarAnalysisOptions pmAnalysisOptions)
        {
            if (pmAnalysisOptions != null)
            {
                return CompressAndSerializer.Deserialize<StarAnalysisOptions>(CompressAndSerializer.Serialize(pmAnalysisOptions, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as StarAnalysisOptions;
            }
            return null;
        }

    
        /// <summary>
        /// The graph, table, map, appearance and tacho overloads from here on share one pattern:
        /// null in gives null out, otherwise a single Protobuf round trip and an "as" cast to the
        /// parameter's own type.
        /// </summary>
        public static PresGraphDef Clone(PresGraphDef pmPresGraphDef)
        {
            if (pmPresGraphDef != null)
            {
                return CompressAndSerializer.Deserialize<PresGraphDef>(CompressAndSerializer.Serialize(pmPresGraphDef, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as PresGraphDef;
            }
            return null;
        }

    
        public static PresTableDef Clone(PresTableDef pmPresTableDef)
        {
            if (pmPresTableDef != null)
            {
                return CompressAndSerializer.Deserialize<PresTableDef>(CompressAndSerializer.Serialize(pmPresTableDef, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as PresTableDef;
            }
            return null;
        }

    
        public static PresMapDef Clone(PresMapDef pmPresMapDef)
        {
            if (pmPresMapDef != null)
            {
                return CompressAndSerializer.Deserialize<PresMapDef>(CompressAndSerializer.Serialize(pmPresMapDef, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as PresMapDef;
            }
            return null;
        }

    
        public static PresAppearance Clone(PresAppearance pmAppearance)
        {
            if (pmAppearance != null)
            {
                return CompressAndSerializer.Deserialize<PresAppearance>(CompressAndSerializer.Serialize(pmAppearance, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as PresAppearance;
            }
            return null;
        }

    
        public static PresTachoDef Clone(PresTachoDef pmPresTachoDef)
        {
            if (pmPresTachoDef != null)
            {
                return CompressAndSerializer.Deserialize<PresTachoDef>(CompressAndSerializer.Serialize(pmPresTachoDef, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as PresTachoDef;
            }
            return null;
        }

    
        /// <summary>
        /// Copies one range in a single round trip.
        /// </summary>
        public static MapRange Clone(MapRange pmPresMapRange)
        {
            if (pmPresMapRange != null)
            {
                return CompressAndSerializer.Deserialize<MapRange>(CompressAndSerializer.Serialize(pmPresMapRange, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as MapRange;
            }
            return null;
        }

    
        /// <summary>
        /// The MapRanges overload copies its argument in one round trip of its own and does not
        /// call the MapRange overload.
        /// </summary>
        public static MapRanges Clone(MapRanges pmPresMapRanges)
        {
            if (pmPresMapRanges != null)
            {
                return CompressAndSerializer.Deserialize<MapRanges>(CompressAndSerializer.Serialize(pmPresMapRanges, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as MapRanges;
            }
            return null;
        }

    
     
        /// <summary>
        /// The bytes are read back as the interface type, so the concrete class of the copy depends
        /// on how the serializer resolves IStarLightLanravanObj. The "as" cast returns null if the
        /// result does not implement it.
        /// </summary>
        public static IStarLightLanravanObj Clone(IStarLightLanravanObj starLightLanravanObj)
        {
            if (starLightLanravanObj != null)
            {
                return CompressAndSerializer.Deserialize<IStarLightLanravanObj>(CompressAndSerializer.Serialize(starLightLanravanObj, CompressAndSerializer.ESerializerType.Protobuf), out var _, CompressAndSerializer.ESerializerType.Protobuf) as IStarLightLanravanObj;
            }
            return null;
        }
    

        /// <summary>
        /// Returns true when the two objects serialize to different bytes and false when the arrays
        /// match, so the result means "changed", not "equal". Two objects count as unchanged only
        /// if every serialized member and its encoding agree. Members the serializer leaves out
        /// never affect the result.
        /// </summary>
        public static bool CompareAllMembers<T>(object oldVersion, object newVersion)
        {
            byte[] aBytes = CompressAndSerializer.Serialize(oldVersion, CompressAndSerializer.ESerializerType.Protobuf);
            byte[] bBytes = CompressAndSerializer.Serialize(newVersion, CompressAndSerializer.ESerializerType.Protobuf);
            // SequenceEqual compares the arrays byte by byte in order, and arrays of different
            // lengths are never equal. For example, outputs of 5 and 6 bytes make this return
            // true.
            return !aBytes.SequenceEqual(bBytes);
        }
    }
}
