using CalvoVia.Appearance;
using CalvoVia.Controls.Tacho;
using ProtoBuf;
using System;

using Range = CalvoVia.Controls.Tacho.Range;

namespace CalvoVia.Controls.BulletGraph
{
    /// <summary>
    /// Dieses Objekt beschreibt das BulletGraph Control
    /// </summary>    
    [ProtoContract]
    public class PresBulletGraphDef : AllPower.AllPowerDef
    {
        /// <summary>
        /// Max. Anzeigewert
        /// </summary>
        [ProtoMember(1)]
        public double MaximumValue { get; set; }

        /// <summary>
        /// Min. Anzeigewert
        /// </summary>
        [ProtoMember(2)]
        public double MinimumValue { get; set; }

        /// <summary>
        /// Intervallanzeigwert, der auf dem Graph angezeigt wird
        /// </summary>
        [ProtoMember(3)]
        public double Interval { get; set; }

        /// <summary>
        /// Farbige Bereiche
        /// </summary>
        [ProtoMember(4)]
        public Ranges Ranges { get; set; }

        /// <summary>
        /// Hintergrundfarbe des TachoGraph
        /// </summary>
        [ProtoMember(5)]
        public ArgbColor BackGroundColor { get; set; }

        /// <summary>
        /// Farbanfang bei Farbverlauf
        /// </summary>
        [ProtoMember(6)]
        public ArgbColor GradientBackGroundStartColor { get; set; }

        /// <summary>
        ///Farbende bei Farbverlauf
        /// </summary>
        [ProtoMember(7)]
        public ArgbColor GradientBackGroundEndColor { get; set; }

        /// <summary>
        /// Hintergrundfarbverlauf (Farbe der Range wird verwendet)
        /// </summary>
        [ProtoMember(8)]
        public bool GradientBackground { get; set; }

        /// <summary>
        /// Farbverlaufsart
        /// </summary>
        [ProtoMember(9)]
        public EGradientStyle GradientType { get; set; }

        /// <summary>
        /// Text des Titels 1
        /// </summary>
        [ProtoMember(10)]
        public string Title1 { get; set; }

        /// <summary>
        /// Titel anzeigen
        /// </summary>
        [ProtoMember(11)]
        public bool ShowTitle { get; set; }

        /// <summary>
        /// Appearance für Titel 1
        /// </summary>
        [ProtoMember(12)]
        public PresAppearance Title1Appearance { get; set; }

        /// <summary>
        /// Die Zielgröße
        /// </summary>
        [ProtoMember(13)]
        public double TargetSize { get; set; }

        /// <summary>
        /// Die Farbe des Istwertes im BulletGraph
        /// </summary>
        [ProtoMember(14)]
        public ArgbColor ValueBrush { get; set; }

        /// <summary>
        /// Die Farbe des TargetValue
        /// </summary>
        [ProtoMember(15)]
        public ArgbColor TargetValueBrush { get; set; }

        /// <summary>
        /// Flag, ob der Graf horizontal oder vertikal sein soll
        /// </summary>
        [ProtoMember(16)]
        public bool Vertical { get; set; }

        /// <summary>
        /// Flag, ob die Skala negativ sein soll
        /// </summary>
        [ProtoMember(17)]
        public bool InvertedScale { get; set; }

        /// <summary>
        /// Die Innenfarbe des Tachozeigers
        /// </summary>
        [ProtoMember(18)]
        public ArgbColor InsideColor { get; set; }

        /// <summary>
        /// Farbanfang bei Farbverlauf
        /// </summary>
        [ProtoMember(19)]
        public ArgbColor GradientInsideBackGroundStartColor { get; set; }

        /// <summary>
        ///Farbende bei Farbverlauf
        /// </summary>
        [ProtoMember(20)]
        public ArgbColor GradientInsideBackGroundEndColor { get; set; }

        /// <summary>
        /// Hintergrundfarbverlauf (Farbe der Range wird verwendet)
        /// </summary>
        [ProtoMember(21)]
        public bool GradientInsideBackground { get; set; }

        /// <summary>
        /// Optimiertes Appearance Object
        /// </summary>
        [ProtoMember(22)]
        public PresAppearance Appearance { get; set; }

        /// <summary>
        /// Initialisiert alle leeren Dinge
        /// </summary>
        /// <param name="valueIn">Ist-Wert des Pfeils</param>
        /// <param name="targetValueIn">Target-Wert des Pfeils</param>
        public void InitBulletGraphDef(double valueIn, double targetValueIn)
        {
            // Defaults are built only when no ranges exist yet, so a definition that already has
            // ranges keeps all its colors and bounds untouched.
            if (Ranges == null)
            {
                Ranges = new Ranges();

                // Max of the two inputs, not of their absolute values, so two negative inputs give
                // a negative maximum and a scale sized from its digit count.
                double maxAbsoluteValue = System.Math.Max(valueIn, targetValueIn);
                int nbrOfMaxValueDigits = GetDigitCount(maxAbsoluteValue);
                // The scale ends at the next power of ten above the larger value, e.g. 347 has 3
                // digits and gives a maximum of 1000; 0 gives 10^0 = 1.
                double maxValue = System.Math.Pow(10, nbrOfMaxValueDigits);

                MinimumValue = MinimumValue;
                MaximumValue = maxValue;

                // The minimum is always reset to 0 here, so the default bands always start at
                // zero.
                double minValue = 0;

                MinimumValue = minValue;

                Range rangeP1 = new Range();
                rangeP1.StartValue = minValue;
                // With minimum 0 and maximum 1000 the first band ends at 700 and the second at
                // 850.
                double abschnitt1 = CalcProzentValue(minValue, maxValue, 70);
                rangeP1.EndValue = abschnitt1;
                rangeP1.FillColor = new ArgbColor(255, 0, 0, 255);
                rangeP1.Caption = "Ungenügend";

                Range rangeP2 = new Range();
                rangeP2.StartValue = abschnitt1;
                double abschnitt2 = CalcProzentValue(minValue, maxValue, 85);
                rangeP2.EndValue = abschnitt2;
                rangeP2.FillColor = new ArgbColor(255, 255, 0, 255);

                Range rangeP3 = new Range();
                rangeP3.StartValue = abschnitt2;
                rangeP3.EndValue = maxValue;
                rangeP3.FillColor = new ArgbColor(0, 125, 0, 255);

                // Bands are added in ascending order and share their boundaries, so they cover the
                // scale without gaps.
                Ranges.Add(rangeP1);
                Ranges.Add(rangeP2);
                Ranges.Add(rangeP3);

                ValueBrush = new ArgbColor(255, 255, 255, 255);
                TargetValueBrush = new ArgbColor(0, 0, 255, 255);
            }
        }

        /// <summary>
        /// Berechnet den Prozentzielwert
        /// </summary>
        /// <param name="minScaleValueIn">Minimalwert der Skala</param>
        /// <param name="maxScaleValueIn">Maximalwert der Skala</param>
        /// <param name="prozentIn">Der gewünschte Prozentwert</param>
        double CalcProzentValue(double minScaleValueIn, double maxScaleValueIn, double prozentIn)
        {
            // Linear interpolation between the scale ends, e.g. min 0, max 1000, 85 percent gives
            // 850.
            double scaleValue = ((maxScaleValueIn - minScaleValueIn) / 100) * prozentIn;
            scaleValue += minScaleValueIn;

            return scaleValue;
        }

        /// <summary>
        /// Gibt die Anzahl der Stellen vor dem Komma des Betrags zurück (0 für den Wert 0)
        /// </summary>
        /// <param name="valueIn">Übergebener Wert</param>
        int GetDigitCount(double valueIn)
        {
            int digitCount = 0;

            if (valueIn != 0)
            {
                // Counts digits before the decimal point of the magnitude, e.g. 347 gives 3, 0.5
                // gives 0, 0.05 gives -1.
                digitCount = Convert.ToInt32(Math.Floor(Math.Log10(Math.Abs(valueIn))) + 1);
            }

            return digitCount;
        }
    }
}
