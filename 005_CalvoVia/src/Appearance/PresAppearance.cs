/*
 * Holds the serializable look of a dashboard object: fonts, colors, alignment, border flags,
 * images, caption text and the animations tied to click and mouse events. The constructor gives
 * every font and color member a fresh default object, while strings, animations and image arrays
 * start as null. Clone builds a new instance whose members point at the same font, color,
 * animation and byte-array objects as the source, and DefaultDashboardValues.Clone and
 * PresXylonaExport.Clone rely on it. Each ProtoMember number identifies its field in protobuf-net
 * data, so renumbering a member makes stored data land in the wrong field.
 */
using ProtoBuf;
using System;

namespace CalvoVia.Appearance
{
    /// <summary>
    /// Diese Klasse beschreibt die Eigenschaften der Dash Objekte
    /// </summary>
    [ProtoContract]
    public class PresAppearance
    {
        /// <summary>
        /// Many names are aliases of one value: LEFT, H_LEFT, aLeft and AlignLeft are all 1, and
        /// CENTER, Centre, center and HCENTER are all 2, while Block, Justify, Standard and Inherit
        /// take the separate values 4 to 7. protobuf-net stores only the number, so every alias
        /// reads back as the same value, and Enum.ToString on a shared value may return any of its
        /// aliases; compare values, not names.
        /// </summary>
        public enum HAlign { Default, Left, Center, Right, AlignLeft = Left, Auto = Default, Block = 4, CENTER = Center, Centre = Center, HCENTER = Center, H_LEFT = Left, Justify = 5, LEFT = Left, LanravanAlignCenter = Center, LanravanAlignJustify = Justify, LanravanAlignLeft = Left, LanravanAlignRight = Right, None = Default, NotSet = Default, Notset = NotSet, RIGHT = Right, Standard = 6, UNDEFINED = Default, Undefined = UNDEFINED, aCenter = Center, aLeft = Left, aNone = Default, aRight = Right, center = Center, hNone = Default, Inherit = 7 };
        /// <summary>
        /// Aliases work as in HAlign, with CENTER, Center, VCentre and aMiddle all equal to Middle
        /// (2). Here Left is its own value 6, and Standard is 7 and Inherit 9 instead of HAlign's 6
        /// and 7, so converting between the two enums by casting the number mixes up these members.
        /// </summary>
        public enum VAlign { Default, Top, Middle, Bottom, AlignTop = Top, Auto = Default, BOTTOM = Bottom, Block = 4, CENTER = Middle, Center = CENTER, Justify = 5, Left = 6, None = Default, NotSet = Default, Notset = NotSet, Standard = 7, Stretch = 8, TOP = Top, UNDEFINED = Default, Undefined = UNDEFINED, VCentre = Middle, V_TOP = Top, aBottom = Bottom, aMiddle = Middle, aNone = Default, aTop = Top, vNone = Default, Inherit = 9 };
        public enum Alpha { Default, UseAlphaLevel, Opaque, Transparent };

        /// <summary>
        /// Non-null defaults let callers read a color's channels or a font's fields without null
        /// checks; each new ArgbColor has every channel at 0 and isTransparent false, so its
        /// computed isEmpty is true until a value is set.
        /// </summary>
        public PresAppearance()
        {
            FontData = new WinFontData();
            Font = new WinFontData();
            ForeColor = new ArgbColor();
            BackColor = new ArgbColor();
            BorderThickness = 0;
            BackColor2 = new ArgbColor();
            BorderColor = new ArgbColor();
            BorderColor2 = new ArgbColor();
            StarlightBorderColor = new ArgbColor();
            BorderColor3DBase = new ArgbColor();

            isGlobal = false;
        }

        /// <summary>
        /// Field numbers start at 2 and skip 17; a new member needs a number not already used in
        /// this class, and the next one after 39 is 40.
        /// </summary>
        [ProtoMember(2)]
        public Alpha BorderAlpha { get; set; }

        [ProtoMember(3)]
        public WinFontData FontData { get; set; }

        [ProtoMember(4)]
        public ArgbColor ForeColor { get; set; }

        [ProtoMember(5)]
        public string AppKey { get; set; }

        [ProtoMember(6)]
        public VAlign TextVAlign { get; set; }

        /// <summary>
        /// A stored, serialized flag, unlike ArgbColor.isEmpty, which is computed from the
        /// channels; within this class only Clone writes it, by copying the source's value.
        /// </summary>
        [ProtoMember(7)]
        public bool isEmpty { get; set; }

        [ProtoMember(8)]
        public string Caption { get; set; }

        /// <summary>
        /// The four animation names and the four Animation objects are separate members: setting
        /// one does not update the other, and Clone copies both.
        /// </summary>
        [ProtoMember(9)]
        public string ClickAnimationName { get; set; }

        [ProtoMember(10)]
        public string MouseLeaveAnimationName { get; set; }

        [ProtoMember(11)]
        public string MouseEnterAnimationName { get; set; }

        [ProtoMember(12)]
        public string MouseOverAnimationName { get; set; }

        [ProtoMember(13)]
        public Animation ClickAnimation { get; set; }

        [ProtoMember(14)]
        public Animation MouseLeaveAnimation { get; set; }

        [ProtoMember(15)]
        public Animation MouseEnterAnimation { get; set; }

        [ProtoMember(16)]
        public Animation MouseOverAnimation { get; set; }

        [ProtoMember(18)]
        public ArgbColor BackColor { get; set; }

        [ProtoMember(19)]
        public ArgbColor BackColor2 { get; set; }

        [ProtoMember(20)]
        public ArgbColor BorderColor { get; set; }

        [ProtoMember(21)]
        public ArgbColor BorderColor2 { get; set; }

        [ProtoMember(22)]
        public EGradientAlignment BackGradientAlignment { get; set; }

        [ProtoMember(23)]
        public EGradientStyle BackGradientStyle { get; set; }

        [ProtoMember(24)]
        public ArgbColor BorderColor3DBase { get; set; }

        [ProtoMember(25)]
        public WinFontData Font { get; set; }

        [ProtoMember(26)]
        public HAlign TextHAlign { get; set; }  

        [ProtoMember(27)]
        public VAlign ImageVAlign { get; set; }

        [ProtoMember(28)]
        public HAlign ImageHAlign { get; set; }

        [ProtoMember(29)]
        public bool StarlightBorderBottom { get; set; }

        [ProtoMember(30)]
        public bool StarlightBorderTop { get; set; }

        [ProtoMember(31)]
        public bool StarlightBorderLeft { get; set; }

        [ProtoMember(32)]
        public bool StarlightBorderRight { get; set; }

        [ProtoMember(33)]
        public ArgbColor StarlightBorderColor { get; set; }

        /// <summary>
        /// Raw image bytes; Clone hands the same array to the copy, so writing into it changes both
        /// instances.
        /// </summary>
        [ProtoMember(34)]
        public byte[] Image { get; set; }

        [ProtoMember(35)]
        public byte[] ImageBackground { get; set; }

        [ProtoMember(36)]
        public int BorderThickness { get; set; }

        /// <summary>
        /// Dieses Appearanceobjekt wurde bereits global gemacht, z.B. wegen mehrfach ergebnissen
        /// </summary>
        [ProtoMember(37)]
        public bool isGlobal { get; set; }

        /// <summary>
        /// Localization key of the label shown for the element (column) part of a caption.
        /// </summary>
        [ProtoMember(38)]
        public string ColLabel { get; set; }

        /// <summary>
        /// Localization key of the label shown for the dimension part of a caption.
        /// </summary>
        [ProtoMember(39)]
        public string DimColLabel { get; set; }

        /// <summary>
        /// Erzeugt eine Kopie
        /// </summary>
        /// <returns>Neue Instanz</returns>
        public PresAppearance Clone()
        {
            // The fresh font and color objects made by this constructor are replaced by the
            // assignments below, so a member that is null in the source is null in the clone as
            // well.
            PresAppearance pApp = new PresAppearance();

            try
            {
                pApp.AppKey = AppKey;
                pApp.Caption = Caption;
                pApp.ClickAnimationName = ClickAnimationName;
                // FontData, ForeColor and the Animation members are class instances, so the clone
                // receives the same objects: setting clone.ForeColor.R = 10 also changes the
                // source's ForeColor. Assign a new object, or use ArgbColor.CloneIt, where a copy
                // must be independent.
                pApp.FontData = FontData;
                pApp.ForeColor = ForeColor;
                pApp.isEmpty = isEmpty;
                pApp.MouseLeaveAnimationName = MouseLeaveAnimationName;
                pApp.MouseEnterAnimationName = MouseEnterAnimationName;
                pApp.MouseOverAnimationName = MouseOverAnimationName;
                pApp.ClickAnimation = ClickAnimation;
                pApp.MouseLeaveAnimation = MouseLeaveAnimation;
                pApp.MouseEnterAnimation = MouseEnterAnimation;
                pApp.MouseOverAnimation = MouseOverAnimation;

                // The colors, Font, Image and ImageBackground below are shared references in the
                // same way; enums, bools, ints and strings behave as values.
                pApp.BackColor = this.BackColor;
                pApp.BackColor2 = this.BackColor2;
                pApp.BorderColor = this.BorderColor;
                pApp.BorderColor2 = this.BorderColor2;
                pApp.BorderThickness = this.BorderThickness;
                pApp.BackGradientAlignment = this.BackGradientAlignment;
                pApp.BackGradientStyle = this.BackGradientStyle;
                pApp.BorderColor3DBase = this.BorderColor3DBase;
                pApp.Font = this.Font;
                pApp.TextHAlign = this.TextHAlign;
                pApp.ImageVAlign = this.ImageVAlign;
                pApp.ImageHAlign = this.ImageHAlign;
                pApp.StarlightBorderBottom = this.StarlightBorderBottom;
                pApp.StarlightBorderTop = this.StarlightBorderTop;
                pApp.StarlightBorderLeft = this.StarlightBorderLeft;
                pApp.StarlightBorderRight = this.StarlightBorderRight;
                pApp.StarlightBorderColor = this.StarlightBorderColor;
                pApp.Image = this.Image;
                pApp.ImageBackground = this.ImageBackground;
                pApp.TextVAlign = this.TextVAlign;
                // A clone of an appearance that is already marked global is marked global too.
                pApp.isGlobal = this.isGlobal;
                pApp.ColLabel = this.ColLabel;
                pApp.DimColLabel = this.DimColLabel;
            }
            catch (Exception eIn)
            {
            }

            return pApp;
        }

        /// <summary>
        /// Toolkit-neutral font description; a new instance has Name null, SizeInPoints 0 and every
        /// style flag false, which is what both font members of PresAppearance hold after
        /// construction.
        /// </summary>
        [ProtoContract()]
        public class WinFontData
        {
            [ProtoMember(1)]
            public string Name { get; set; }

            [ProtoMember(2)]
            public float SizeInPoints { get; set; }

            [ProtoMember(3)]
            public bool Bold { get; set; }

            [ProtoMember(4)]
            public bool Italic { get; set; }

            [ProtoMember(5)]
            public bool Strikeout { get; set; }

            [ProtoMember(6)]
            public bool Underline { get; set; }
        }

        private const object objectNullValue = null;
    }
}
