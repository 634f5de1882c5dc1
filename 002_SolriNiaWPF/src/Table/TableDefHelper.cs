/*
 * Resolves cell colors, traffic-light images and color-info texts for a table view. The
 * constructor captures a snapshot: per-column and per-row traffic-light definitions (plus the
 * alternate column ones) from the dataset, the basis and aggregation brushes from the table
 * definition, and the dataset's scale factor. Every lookup first scales the cell value, then picks
 * a threshold entry. In compatibility mode, entries 8 to 5 are tested with <= and entries 4 to 1
 * with >=, with entry 0 as the fallback. Otherwise the highest entry below DynamicCount whose
 * Value the cell value reaches wins. The public color lookups catch any error and return null or
 * false.
 */
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Table;
using System.Windows.Media;

namespace SolriNia.WPF.Table
{
    public class TableDefHelper
    {
        private readonly TableViewControl rtTableViewControl;
        /// <summary>
        /// These arrays run parallel to the dataset's columns (or rows) by index. They stay null
        /// when the dataset has no columns or rows.
        /// </summary>
        private readonly TrafficLights[] rtColumnTrafficLights;
        private readonly TrafficLights[] rtAlternateColumnTrafficLights;
        private readonly TrafficLights[] rtRowTrafficLights;
        private readonly TrafficLights[] rtAlternateRowTrafficLights;
        /// <summary>
        /// Multiplier applied to every cell value before it is compared against thresholds.
        /// </summary>
        private double scaleFactor;

        public TableDefHelper(TableViewControl pmTableViewControl)
        {
            rtTableViewControl = pmTableViewControl;
            // The brushes come from the table definition. A null definition leaves both brushes
            // null.
            InitBasisAndAggregationBrushes(rtTableViewControl.ActualAllPowerResult.TableDef);

            var cols = rtTableViewControl.ActualAllPowerResult?.StarDataset?.Cols;
            if (cols != null)
            {
                rtColumnTrafficLights = new TrafficLights[cols.Length];
                rtAlternateColumnTrafficLights = new TrafficLights[cols.Length];
                for (int colIndex = 0; colIndex < cols.Length; colIndex++)
                {
                    rtColumnTrafficLights[colIndex] = cols[colIndex].TrafficLightDefs;
                    rtAlternateColumnTrafficLights[colIndex] = cols[colIndex].AlternateTrafficLightDefs;
                }
            }

            var rows = rtTableViewControl.ActualAllPowerResult?.StarDataset?.Rows;
            if (rows != null)
            {
                rtRowTrafficLights = new TrafficLights[rows.Length];
                rtAlternateRowTrafficLights = new TrafficLights[rows.Length];
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    rtRowTrafficLights[rowIndex] = rows[rowIndex].TrafficLightDefs;
                    rtAlternateRowTrafficLights[rowIndex] = rows[rowIndex].AlternateTrafficLightDefs;
                }
            }

            // Falls back to 1 when there is no dataset, so values are compared unscaled.
            scaleFactor = rtTableViewControl.ActualAllPowerResult.StarDataset?.ScaleFactor ?? 1d;
        }

        public SolidColorBrush BasisBrush { get; private set; }

        public SolidColorBrush AggregationBrush { get; private set; }

        /// <summary>
        /// A null color is logged and becomes a transparent brush, so callers always receive a
        /// brush.
        /// </summary>
        public SolidColorBrush CreateSolidColorBrush(ArgbColor pmArgbColor)
        {
            if (pmArgbColor is not null)
            {
                return new SolidColorBrush(Color.FromArgb(pmArgbColor.A, pmArgbColor.R, pmArgbColor.G, pmArgbColor.B));
            }

            Logger.Log("CreateSolidColorBrush ArgbColor = null");
            return new SolidColorBrush(Colors.Transparent);
        }

        /// <summary>
        /// A null or empty color gives a null brush, meaning no basis or aggregation coloring. The
        /// early return also skips the aggregation brush when the definition is null.
        /// </summary>
        private void InitBasisAndAggregationBrushes(PresTableDef pmPresTableDef)
        {
            if (pmPresTableDef is null)
            {
                return;
            }

            ArgbColor basisColor = pmPresTableDef.BasisColor;
            BasisBrush = basisColor is null || basisColor.isEmpty
                ? null
                : new SolidColorBrush(Color.FromArgb(basisColor.A, basisColor.R, basisColor.G, basisColor.B));

            ArgbColor aggregationColor = pmPresTableDef.AggregationColor;
            if (aggregationColor is null || aggregationColor.isEmpty)
            {
                AggregationBrush = null;
                return;
            }

            AggregationBrush = new SolidColorBrush(Color.FromArgb(aggregationColor.A, aggregationColor.R, aggregationColor.G, rtTableViewControl.ActualAllPowerResult.TableDef.AggregationColor.B));
        }

        /// <summary>
        /// Reads the column snapshot directly, without a try/catch, so an out-of-range index is not
        /// caught here.
        /// </summary>
        public bool HasAlternateTrafficLightDefinition(int pmColIndex)
        {
            return rtAlternateColumnTrafficLights[pmColIndex] is not null;
        }

        /// <summary>
        /// The alternate flag takes precedence over the row flag, and alternate definitions come
        /// only from the column snapshot. Any failure, such as a null entry or a bad index, returns
        /// null.
        /// </summary>
        public ArgbColor TrafficLightBrush(ColRowDefinition pmColRowDefinition, int pmColRowIndex, double pmCellValue, bool pmAlternateTrafficLights = false, bool pmUseRowTrafficLights = false)
        {
            try
            {
                if (pmAlternateTrafficLights)
                {
                    // The alternate definition inherits the primary column's CompatibilityMode, so
                    // both are evaluated the same way. This changes the shared TrafficLights
                    // object itself.
                    rtAlternateColumnTrafficLights[pmColRowIndex].CompatibilityMode = rtColumnTrafficLights[pmColRowIndex].CompatibilityMode;
                    return TrafficLightBrush(pmColRowDefinition, rtAlternateColumnTrafficLights[pmColRowIndex], pmCellValue);
                }

                TrafficLights trafficLights = pmUseRowTrafficLights ? rtRowTrafficLights[pmColRowIndex] : rtColumnTrafficLights[pmColRowIndex];
                return TrafficLightBrush(pmColRowDefinition, trafficLights, pmCellValue);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns false when the definition is missing or the index is out of range.
        /// </summary>
        public bool UseTrafficLightForeColor(int pmColRowIndex, bool pmUseRowTrafficLights = false)
        {
            try
            {
                return pmUseRowTrafficLights
                    ? rtRowTrafficLights[pmColRowIndex].UseForegroundColor
                    : rtColumnTrafficLights[pmColRowIndex].UseForegroundColor;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Classes are tested from A down, and the first threshold reached wins. With A=80, B=50
        /// and C=20, a value of 65 gives ClassBColor and 10 gives ClassDColor. A null definition
        /// returns null.
        /// </summary>
        public ArgbColor ProgressBarBrush(AbcdDef pmAbcdDef, double pmCellValue)
        {
            try
            {
                if (pmCellValue >= pmAbcdDef.ClassAPercent)
                {
                    return pmAbcdDef.ClassAColor;
                }

                if (pmCellValue >= pmAbcdDef.ClassBPercent)
                {
                    return pmAbcdDef.ClassBColor;
                }

                if (pmCellValue >= pmAbcdDef.ClassCPercent)
                {
                    return pmAbcdDef.ClassCColor;
                }

                return pmAbcdDef.ClassDColor;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Summary rows follow the starRows data rows. With 10 data rows, index 10 counts as a
        /// summary row only if at least one special aggregate is shown.
        /// </summary>
        public bool IsSummaryRow(int rowIndex, int starRows, PresTableDef tableDef)
        {
            return rowIndex >= starRows &&
                   (tableDef.ShowSpecialAverage ||
                    tableDef.ShowSpecialCount ||
                    tableDef.ShowSpecialMax ||
                    tableDef.ShowSpecialMin ||
                    tableDef.ShowSpecialSummary);
        }

        /// <summary>
        /// Uses the definition attached to the column or row, not the constructor's snapshot
        /// arrays.
        /// </summary>
        public string TrafficLightColorInfo(ColRowDefinition pmColRowDefinition, double pmCellValue)
        {
            double value = ScaleCellValue(pmColRowDefinition, pmCellValue);
            TrafficLights trafficLights = pmColRowDefinition.TrafficLightDefs;
            if (trafficLights is null)
            {
                return null;
            }

            return ColorInfo(trafficLights, trafficLights.CompatibilityMode, value);
        }

        public string AlternativeTrafficLightColorInfo(ColRowDefinition pmColRowDefinition, double pmCellValue)
        {
            double value = ScaleCellValue(pmColRowDefinition, pmCellValue);
            TrafficLights alternateTrafficLights = pmColRowDefinition.AlternateTrafficLightDefs;
            if (alternateTrafficLights is null)
            {
                return null;
            }

            // Like the alternate brush, it is evaluated in the primary definition's compatibility
            // mode.
            return ColorInfo(alternateTrafficLights, pmColRowDefinition.TrafficLightDefs.CompatibilityMode, value);
        }

        /// <summary>
        /// In compatibility mode the negative entries are tried first. The matched flag lets a
        /// matched entry with a null image stay null, instead of falling through to the positive
        /// entries or entry 0.
        /// </summary>
        public byte[] TrafficLightBitmapImage(ColRowDefinition pmColRowDefinition, double pmCellValue)
        {
            double value = ScaleCellValue(pmColRowDefinition, pmCellValue);
            TrafficLights trafficLights = pmColRowDefinition.TrafficLightDefs;
            if (trafficLights is null)
            {
                return null;
            }

            if (trafficLights.CompatibilityMode)
            {
                byte[] image = NegativeValuesBitmapImage(trafficLights, value, out bool valueMatched);
                if (image == null && !valueMatched)
                {
                    image = PositiveValuesBitmapImage(trafficLights, value, out valueMatched);
                }

                // Entry 0 is used only when neither range matched.
                if (image == null && !valueMatched)
                {
                    image = trafficLights.TrafficLightDefs[0].Image;
                }

                return image;
            }

            // Dynamic mode: with DynamicCount 3 and thresholds 10 and 50 at entries 1 and 2, a
            // value of 30 gives entry 1, 60 gives entry 2, and 5 falls back to entry 0.
            for (int index = trafficLights.DynamicCount - 1; index > 0; index--)
            {
                if (value >= trafficLights.TrafficLightDefs[index].Value)
                {
                    return trafficLights.TrafficLightDefs[index].Image;
                }
            }

            return trafficLights.DynamicCount >= 1 ? trafficLights.TrafficLightDefs[0].Image : null;
        }

        /// <summary>
        /// Percent cells are multiplied by 100 first, then by scaleFactor. For example, 0.25
        /// becomes 25 with a scale factor of 1.
        /// </summary>
        private double ScaleCellValue(ColRowDefinition pmColRowDefinition, double pmCellValue)
        {
            if (pmColRowDefinition.CellFormat == ECellFormat.PERCENT)
            {
                pmCellValue *= 100d;
            }

            return pmCellValue * scaleFactor;
        }

        /// <summary>
        /// Compatibility mode needs at least nine entries. Entries 8 to 5 are tested in that order
        /// with &lt;=, so with entry 8 at -10 and entry 7 at -20, a value of -15 matches entry 8.
        /// Dynamic mode returns null when DynamicCount is 0.
        /// </summary>
        private static string ColorInfo(TrafficLights pmTrafficLights, bool pmCompatibilityMode, double pmCellValue)
        {
            if (pmCompatibilityMode)
            {
                for (int index = 8; index > 4; index--)
                {
                    if (pmCellValue <= pmTrafficLights.TrafficLightDefs[index].Value)
                    {
                        return pmTrafficLights.TrafficLightDefs[index].ColorInfo;
                    }
                }

                for (int index = 4; index > 0; index--)
                {
                    if (pmCellValue >= pmTrafficLights.TrafficLightDefs[index].Value)
                    {
                        return pmTrafficLights.TrafficLightDefs[index].ColorInfo;
                    }
                }

                return pmTrafficLights.TrafficLightDefs[0].ColorInfo;
            }

            for (int index = pmTrafficLights.DynamicCount - 1; index > 0; index--)
            {
                if (pmCellValue >= pmTrafficLights.TrafficLightDefs[index].Value)
                {
                    return pmTrafficLights.TrafficLightDefs[index].ColorInfo;
                }
            }

            return pmTrafficLights.DynamicCount >= 1 ? pmTrafficLights.TrafficLightDefs[0].ColorInfo : null;
        }

        /// <summary>
        /// The value is scaled here, so public callers pass raw cell values.
        /// </summary>
        private ArgbColor TrafficLightBrush(ColRowDefinition pmColRowDefinition, TrafficLights pmTrafficLights, double pmCellValue)
        {
            double value = ScaleCellValue(pmColRowDefinition, pmCellValue);
            if (pmTrafficLights is null)
            {
                return null;
            }

            if (!pmTrafficLights.CompatibilityMode)
            {
                return AllValuesBrush(pmTrafficLights, value);
            }

            // A null result means no entry matched. An entry whose own Color is null also falls
            // through, unlike the image path.
            ArgbColor color = NegativeValuesBrush(pmTrafficLights, value);
            if (color is null)
            {
                color = PositiveValuesBrush(pmTrafficLights, value);
            }

            if (color is null)
            {
                color = pmTrafficLights.TrafficLightDefs[0].Color;
            }

            return color;
        }

        /// <summary>
        /// The loop stops above index 0, so entry 0 serves as the floor for values below every
        /// other threshold.
        /// </summary>
        private ArgbColor AllValuesBrush(TrafficLights pmTrafficLights, double pmCellValue)
        {
            for (int index = pmTrafficLights.DynamicCount - 1; index > 0; index--)
            {
                if (pmCellValue >= pmTrafficLights.TrafficLightDefs[index].Value)
                {
                    return pmTrafficLights.TrafficLightDefs[index].Color;
                }
            }

            return pmTrafficLights.DynamicCount >= 1 ? pmTrafficLights.TrafficLightDefs[0].Color : null;
        }

        /// <summary>
        /// Tests entries 8 down to 5 with &lt;=; returns null if none matches.
        /// </summary>
        private ArgbColor NegativeValuesBrush(TrafficLights pmTrafficLights, double pmCellValue)
        {
            for (int index = 8; index > 4; index--)
            {
                if (pmCellValue <= pmTrafficLights.TrafficLightDefs[index].Value)
                {
                    return pmTrafficLights.TrafficLightDefs[index].Color;
                }
            }

            return null;
        }

        /// <summary>
        /// Tests entries 4 down to 1 with &gt;=; returns null if none matches.
        /// </summary>
        private ArgbColor PositiveValuesBrush(TrafficLights pmTrafficLights, double pmCellValue)
        {
            for (int index = 4; index > 0; index--)
            {
                if (pmCellValue >= pmTrafficLights.TrafficLightDefs[index].Value)
                {
                    return pmTrafficLights.TrafficLightDefs[index].Color;
                }
            }

            return null;
        }

        /// <summary>
        /// The matched flag lets the caller tell "no entry matched" apart from "an entry matched
        /// but has no image".
        /// </summary>
        private byte[] NegativeValuesBitmapImage(TrafficLights pmTrafficLights, double pmCellValue, out bool pmValueMatched)
        {
            pmValueMatched = false;
            for (int index = 8; index > 4; index--)
            {
                if (pmCellValue <= pmTrafficLights.TrafficLightDefs[index].Value)
                {
                    pmValueMatched = true;
                    return pmTrafficLights.TrafficLightDefs[index].Image;
                }
            }

            return null;
        }

        private byte[] PositiveValuesBitmapImage(TrafficLights pmTrafficLights, double pmCellValue, out bool pmValueMatched)
        {
            pmValueMatched = false;
            for (int index = 4; index > 0; index--)
            {
                if (pmCellValue >= pmTrafficLights.TrafficLightDefs[index].Value)
                {
                    pmValueMatched = true;
                    return pmTrafficLights.TrafficLightDefs[index].Image;
                }
            }

            return null;
        }
    }
}
