/*
 * Wraps one EStarLightColType value so it can be shown by a localized name, and SparkLineColTypes
 * fills a list with one wrapper per column type. ToString maps the stored value to a string key
 * and localizes it with the GetLocalized extension, and SparkLineColTypeName returns that same
 * text. Equals and GetHashCode both key on the stored enum value, so a wrapper equals the bare
 * value it holds.
 */
using System.Collections.Generic;
using GalmeVo.WPF.Localization;
using CalvoVia.AllPower;

namespace GalmeVo.WPF.CommonControls.Helpers
{
    public class SparkLineColType
    {
        internal EStarLightColType TypeSparkLine { get; set; }

        internal string SparkLineColTypeName
        {
            get
            {
                return this.ToString();
            }
        }

        public override string ToString()
        {
            // Starts empty, so a value outside the seven cases below gives an empty string.
            string? timestringHelp = "";

            switch (TypeSparkLine)
            {
                case EStarLightColType.Data:
                    // Each key here is spelled exactly like its enum member, so the enum name is
                    // the lookup key.
                    timestringHelp = "Data".GetLocalized();
                    break;

                case EStarLightColType.Databar:
                    timestringHelp = "Databar".GetLocalized();
                    break;

                case EStarLightColType.Default:
                    timestringHelp = "Default".GetLocalized();
                    break;

                case EStarLightColType.Fortschrittsbalken:
                    timestringHelp = "Fortschrittsbalken".GetLocalized();
                    break;

                case EStarLightColType.Sparkline:
                    timestringHelp = "Sparkline".GetLocalized();
                    break;

                case EStarLightColType.Text:
                    timestringHelp = "Text".GetLocalized();
                    break;

                case EStarLightColType.TrafficLightBulletGraph:
                    timestringHelp = "TrafficLightBulletGraph".GetLocalized();
                    break;
            }

            return timestringHelp;
        }

        public override bool Equals(object obj)
        {
            // Only a bare EStarLightColType value can match; any other object, including another
            // SparkLineColType, gives false.
            if (obj is EStarLightColType type)
            {
                if (TypeSparkLine == type)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return TypeSparkLine.GetHashCode();
        }
    }

    /// <summary>
    /// Holds seven entries, in the order of the calls below from Data to TrafficLightBulletGraph.
    /// </summary>
    internal class SparkLineColTypes : List<SparkLineColType>
    {
        public SparkLineColTypes()
        {
            Add(EStarLightColType.Data);
            Add(EStarLightColType.Databar);
            Add(EStarLightColType.Default);
            Add(EStarLightColType.Fortschrittsbalken);
            Add(EStarLightColType.Sparkline);
            Add(EStarLightColType.Text);
            Add(EStarLightColType.TrafficLightBulletGraph);
        }

        private void Add(EStarLightColType specIn)
        {
            var sparkLineListType = new SparkLineColType()
            {
                TypeSparkLine = specIn
            };
            // The argument is a SparkLineColType, so this call resolves to the inherited List Add
            // instead of recursing into this overload.
            Add(sparkLineListType);
        }
    }
}
