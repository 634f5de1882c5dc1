/*
 * Describes how a gauge is drawn and labeled: scale range and angles, tick marks, pointer and cap
 * geometry and colors, rim and border, background and gradient fills, titles and footnote with
 * their translations, print flags and linear-gauge sizes. Every setting is a protobuf member with
 * its own numeric tag, which is what lets the definition be stored and passed to CloneFunction.
 * The constructor only creates the Scales, Ranges and Tickmarks objects; everything else starts at
 * its type default.
 */
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using ProtoBuf;

namespace CalvoVia.Controls.Tacho
{
    [ProtoContract]
    public class PresTachoDef : AllPowerDef
    {
        /// <summary>
        /// Scales, Ranges and Tickmarks are created here so they are non-null on a new definition.
        /// Every other reference-typed member, such as the appearance objects and strings, stays
        /// null until assigned.
        /// </summary>
        public PresTachoDef()
        {
            Scales = new Scales();
            Ranges = new Ranges(); 

            Tickmarks = new GaugeTickmarks(); 
        }

        [ProtoMember(1)]
        public Scales Scales { get; set; }

        [ProtoMember(2)]
        public Ranges Ranges { get; set; } 

        /// <summary>
        /// ShowTitle, ShowOptionsText, ShowUnitTitle and the other bool flags start false on a new
        /// definition, because the constructor does not set them.
        /// </summary>
        [ProtoMember(3)]
        public bool ShowTitle { get; set; }

        [ProtoMember(4)]
        public bool ShowOptionsText { get; set; }

        [ProtoMember(5)]
        public PresAppearance Title1Appearance { get; set; }

        [ProtoMember(6)]
        public ArgbColor BackGroundColor { get; set; }

        [ProtoMember(7)]
        public ArgbColor GradientBackGroundStartColor { get; set; }

        [ProtoMember(8)]
        public ArgbColor GradientBackGroundEndColor { get; set; }

        [ProtoMember(9)]
        public bool GradientBackground { get; set; }

        /// <summary>
        /// Tag 15 sits out of order between tags 9 and 10. Protobuf matches members by tag, not by
        /// declaration position, so the placement has no effect, but the number must stay 15 for
        /// stored definitions to read back.
        /// </summary>
        [ProtoMember(15)]
        public EGradientStyle GradientType { get; set; }

        [ProtoMember(10)]
        public string Title1 { get; set; }

        [ProtoMember(11)]
        public bool NoTemplates { get; set; }

        [ProtoMember(12)]
        public string TemplateTachoName { get; set; }

        [ProtoMember(13)]
        public string TemplateTachoId { get; set; }
        
        [ProtoMember(14)]
        public bool ShowUnitTitle { get; set; }

        [ProtoMember(16)]
        public ArgbColor InsideColor { get; set; }
        [ProtoMember(17)]
        public ArgbColor GradientInsideBackGroundStartColor { get; set; }
        [ProtoMember(18)]
        public ArgbColor GradientInsideBackGroundEndColor { get; set; }
        [ProtoMember(19)]
        public bool GradientInsideBackground { get; set; }

        [ProtoMember(20)]
        public PresAppearance OptionsTextAppearance { get; set; }

        /// <summary>
        /// MainScaleMax and MainScaleMin both start at 0 because the constructor leaves them unset,
        /// so a new definition has a zero-width range until both are assigned.
        /// </summary>
        [ProtoMember(21)]
        public double MainScaleMax { get; set; }

        [ProtoMember(22)]
        public double MainScaleMin { get; set; }

        [ProtoMember(23)]
        public float MainScaleStartAngle { get; set; }

        [ProtoMember(24)]
        public float MainScaleSweepAngle { get; set; }

        [ProtoMember(25)]
        public GaugeTickmarks Tickmarks { get; set; }

        [ProtoMember(26)]
        public double PointerOriginX { get; set; }

        [ProtoMember(27)]
        public double PointerOriginY { get; set; }

        [ProtoMember(28)]
        public ArgbColor PointerFill { get; set; }

        [ProtoMember(29)]
        public ArgbColor PointerStroke { get; set; }

        [ProtoMember(30)]
        public ArgbColor PointerCapStroke { get; set; }

        [ProtoMember(31)]
        public ArgbColor PointerCapFill { get; set; }

        [ProtoMember(32)]
        public double PointerCapStrokeThickness { get; set; }

        [ProtoMember(33)]
        public double PointerCapSizeX { get; set; }

        [ProtoMember(34)]
        public double PointerCapSizeY { get; set; }


        [ProtoMember(35)]
        public ArgbColor BorderColor { get; set; }

        [ProtoMember(36)]
        public EGaugeType Gaugetype { get; set; }


        [ProtoMember(37)]
        public ERadialGaugeType RadialGaugeType { get; set; }

        [ProtoMember(38)]
        public double BorderThickness { get; set; }

        [ProtoMember(39)]
        public string FootNote { get; set; }

        [ProtoMember(40)]
        public bool ShowFootNote { get; set; }

        /// <summary>
        /// The HAlign values are nested in PresAppearance but stored beside the appearance objects.
        /// The footnote, main title and additional title each keep their own alignment, separate
        /// from their appearance settings.
        /// </summary>
        [ProtoMember(41)]
        public PresAppearance.HAlign FootNoteTextHAlign { get; set; }

        [ProtoMember(42)]
        public PresAppearance FootNoteAppearance { get; set; }

        [ProtoMember(43)]
        public PresAppearance.HAlign MainTitleTextHAlign { get; set; }


        [ProtoMember(44)]
        public double RimRadiusFactor { get; set; }

        [ProtoMember(45)]
        public double RimStrokeThickness { get; set; }

        [ProtoMember(46)]
        public double SmallTickLength { get; set; }

        [ProtoMember(47)]
        public double SmallTickStrokeThickness { get; set; }

        [ProtoMember(48)]
        public ArgbColor SmallTickStroke { get; set; }

        [ProtoMember(49)]
        public double TickLength { get; set; }

        [ProtoMember(50)]
        public double TickStrokeThickness { get; set; }

        [ProtoMember(51)]
        public ArgbColor TickStroke { get; set; }

        [ProtoMember(52)]
        public ArgbColor LabelStroke { get; set; }

        [ProtoMember(53)] 
        public string TitleAdditional { get; set; }

        [ProtoMember(54)]
        public PresAppearance TitleAdditionalAppearance { get; set; }

        [ProtoMember(55)]
        public bool ShowAdditionalTitle { get; set; }

        [ProtoMember(56)]
        public PresAppearance.HAlign AdditionalTitleTextHAlign { get; set; }

        /// <summary>
        /// Each translation array sits beside its base text (Title1, FootNote, TitleAdditional).
        /// Nothing in this class ties an array position to a specific language.
        /// </summary>
        [ProtoMember(57)]
        public string[] Title1Translations { get; set; }

        [ProtoMember(58)]
        public string[] FootNoteTranslations { get; set; }

        [ProtoMember(59)]
        public string[] TitleAdditionalTranslations { get; set; }

        [ProtoMember(60)]
        public bool ShowMainTitlePrint { get; set; }

        [ProtoMember(61)]
        public bool BlockElementSettings { get; set; }

        [ProtoMember(62)]
        public ESmallGaugeAppearance GaugeAppearance { get; set; }

        [ProtoMember(63)]
        public int MinorTicksPerInterval { get; set; }

        /// <summary>
        /// Members from tag 64 on describe the linear gauge pointer and bars. They use int sizes,
        /// whereas the radial pointer and tick members above use doubles.
        /// </summary>
        [ProtoMember(64)]
        public ELinearPointerType LinearPointerType { get; set; }
        [ProtoMember(65)]
        public ArgbColor LinearPointerStroke { get; set; }
        [ProtoMember(66)]
        public int LinearScaleBarSize { get; set; }
        [ProtoMember(67)]
        public int LinearPointerStrokeThickness { get; set; }
        [ProtoMember(68)]
        public int LinearSymbolPointerHeight { get; set; }
        [ProtoMember(69)]
        public int LinearSymbolPointerWidth { get; set; }
        [ProtoMember(70)]
        public int LinearRangeBarSize { get; set; }
        /// <summary>
        /// These print flags are stored independently of ShowAdditionalTitle and ShowFootNote, so
        /// screen and print settings for the same text can differ.
        /// </summary>
        [ProtoMember(71)]
        public bool PrintAdditionalTitle { get; set; }
        [ProtoMember(72)]
        public bool PrintFootnote { get; set; }
        [ProtoMember(73)]
        public bool ShowColumnDim { get; set; }
        [ProtoMember(74)]
        public bool HideThousandSeparator { get; set; }


        /// <summary>
        /// Deep copy through CloneFunction; members without ProtoMember keep their defaults.
        /// </summary>
        public PresTachoDef Clone()
        {
            return Functions.CloneFunction.CloneInstance(this);
        }
    }






}
