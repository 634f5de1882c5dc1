/*
 * Wraps one ESparkLineType value so it can be shown by a localized name taken from a string key
 * through GetLocalized. Equals and GetHashCode both key on the stored enum value.
 */
using GalmeVo.WPF.Localization;
using CalvoVia.AllPower;

namespace GalmeVo.WPF.CommonControls.Helpers
{
    public class SparkLineType
    {
        internal ESparkLineType TypeSparkLine { get; set; }

        internal string SparkLineTypeName
        {
            get
            {
                return this.ToString();
            }
        }

        public override string ToString()
        {
            // Starts empty, so a value outside the five cases below gives an empty string.
            string? timestringHelp = "";

            switch (TypeSparkLine)
            {
                case ESparkLineType.Area:
                    // For Area, Column and Line the key differs from the enum member name, so the
                    // key string and not the member name is what gets looked up.
                    timestringHelp = "Fläche".GetLocalized();
                    break;

                case ESparkLineType.Bar:
                    timestringHelp = "Bar".GetLocalized();
                    break;

                case ESparkLineType.Column:
                    timestringHelp = "Balken".GetLocalized();
                    break;

                case ESparkLineType.Default:
                    timestringHelp = "Default".GetLocalized();
                    break;

                case ESparkLineType.Line:
                    timestringHelp = "Linien".GetLocalized();
                    break;
            }

            return timestringHelp;
        }

        public override bool Equals(object obj)
        {
            // Only a bare ESparkLineType value can match; any other object, including another
            // SparkLineType, falls through to false.
            if (obj is ESparkLineType type)
            {
                if (TypeSparkLine == type)
                {
                    return true;
                }
            }

            return false;
        }

        public override int GetHashCode()
        {
            return TypeSparkLine.GetHashCode();
        }
    }
}
