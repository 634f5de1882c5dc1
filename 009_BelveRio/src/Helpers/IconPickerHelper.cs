/*
 * Builds the fixed icon catalogues a picker can offer, each as a list of Icon values that pair a
 * glyph string, a display name and the font family that must draw it. A glyph code only has
 * meaning together with its font, so the third argument has to stay with the first wherever an
 * Icon is used. Most catalogues are written out entry by entry, while one is generated from code
 * point ranges. Nothing is cached or shared: each method builds a new list on every call, so
 * callers may change what they get back without touching later results.
 */
using System.Collections.Generic;
using BelveRio.Models;

namespace BelveRio.Helpers;

/// <summary>
/// Holds no fields, so every method is independent and can be called in any order and any number of
/// times.
/// </summary>
public static class IconPickerHelper
{
    /// <summary>
    /// Returns a mixed starter set drawn from three fonts: Segoe MDL2 Assets, Wingdings 3 and
    /// Wingdings. The other catalogues mostly keep to one font each. Names are not unique across
    /// catalogues: Like, Dislike, Checkmark, X, Sun, Flag, Bolt and Emoji_Happy1 to 3 also appear
    /// in the emoji list with a different glyph and font. Identify an icon by glyph and font
    /// together, not by name.
    /// </summary>
    public static IEnumerable<Icon> CreateInitialList()
    {
        // C# reads up to four hex digits after \x, so short escapes such as the one- and two-digit
        // Wingdings codes keep their value only because each escape ends its literal. Putting text
        // after one would change the character unless all four digits are written. The Arrow_
        // entries use the same Wingdings 3 codes as the Classic_ entries of the arrows list.
        return new List<Icon>
        {
            new Icon("\xEF31", "TrafficLights", "Segoe MDL2 Assets"),
            new Icon("\xE1F5", "Circle1", "Segoe MDL2 Assets"),
            new Icon("\xEDAF", "Circle2", "Segoe MDL2 Assets"),
            new Icon("\xE91F", "Circle3", "Segoe MDL2 Assets"),
            new Icon("\xE8E1", "Like", "Segoe MDL2 Assets"),
            new Icon("\xE8E0", "Dislike", "Segoe MDL2 Assets"),
            new Icon("\xE19D", "Thumbs_UpDown", "Segoe MDL2 Assets"),
            new Icon("\xE10B", "Checkmark", "Segoe MDL2 Assets"),
            new Icon("\xE10A", "X", "Segoe MDL2 Assets"),
            new Icon("\xF023", "Arrow_Up", "Wingdings 3"),
            new Icon("\xF026", "Arrow_UpRight", "Wingdings 3"),
            new Icon("\xF022", "Arrow_Right", "Wingdings 3"),
            new Icon("\xF028", "Arrow_DownRight", "Wingdings 3"),
            new Icon("\xF024", "Arrow_Down", "Wingdings 3"),
            new Icon("\xE00B", "Heart", "Segoe MDL2 Assets"),
            new Icon("\xE00A", "Star", "Segoe MDL2 Assets"),
            new Icon("\xE706", "Sun", "Segoe MDL2 Assets"),
            new Icon("\xE708", "Moon", "Segoe MDL2 Assets"),
            new Icon("\xE945", "Bolt", "Segoe MDL2 Assets"),
            new Icon("\xEB42", "Tropfen", "Segoe MDL2 Assets"),
            new Icon("\xE945", "Bolt", "Segoe MDL2 Assets"),
            new Icon("\xE170", "Emoji_Happy1", "Segoe MDL2 Assets"),
            new Icon("\xED54", "Emoji_Happy2", "Segoe MDL2 Assets"),
            new Icon("\xE11D", "Emoji_Happy3", "Segoe MDL2 Assets"),
            new Icon("\xED55", "Balloon", "Segoe MDL2 Assets"),
            new Icon("\xE171", "ExclamationMark", "Segoe MDL2 Assets"),
            new Icon("\xEDDB", "Triangle_Up", "Segoe MDL2 Assets"),
            new Icon("\xF07B", "Triangle_UpRight", "Wingdings 3"),
            new Icon("\xEDDA", "Triangle_Right", "Segoe MDL2 Assets"),
            new Icon("\xF079", "Triangle_DownRight", "Wingdings 3"),
            new Icon("\xEDDC", "Triangle_Down", "Segoe MDL2 Assets"),
            new Icon("\xE139", "Pin", "Segoe MDL2 Assets"),
            new Icon("\xE73C", "Rectangle1", "Segoe MDL2 Assets"),
            new Icon("\xE73B", "Rectangle2", "Segoe MDL2 Assets"),
            new Icon("\xE7C1", "Flag", "Segoe MDL2 Assets"),
            new Icon("\xEB4B", "Flag_Fill", "Segoe MDL2 Assets"),
            new Icon("\x8c", "One", "Wingdings"),
            new Icon("\x8d", "Two", "Wingdings"),
            new Icon("\x8e", "Three", "Wingdings"),
            new Icon("\x8f", "Four", "Wingdings"),
            new Icon("\x90", "Five", "Wingdings"),
            new Icon("\x91", "Six", "Wingdings"),
            new Icon("\x92", "Seven", "Wingdings")
        };
    }

    /// <summary>
    /// Produces one Icon per code point in four fixed ranges, all drawn with Segoe UI Emoji. No
    /// check is made that the font has a glyph for a given code point, so unassigned values inside
    /// a range are listed as well.
    /// </summary>
    public static IEnumerable<Icon> GenerateEmojiIcons()
    {
        // Ranges are inclusive at both ends and handled in list order, so the output starts with
        // the 80 values from 0x1F600 to 0x1F64F and only then moves to 0x1F300. The sizes are 80,
        // 768, 128 and 256, which gives 1232 code points in all. The ranges do not overlap, so no
        // code point is emitted twice.
        var emojiRanges = new List<(int Start, int End)>
        {
            (0x1F600, 0x1F64F),
            (0x1F300, 0x1F5FF), 
            (0x1F680, 0x1F6FF), 
            (0x1F900, 0x1F9FF)
        };

        // Filled eagerly and returned whole rather than yielded, so the full loop runs before the
        // caller sees any entry.
        var icons = new List<Icon>();
        string fontFamily = "Segoe UI Emoji";

        foreach (var range in emojiRanges)
        {
            for (int codePoint = range.Start; codePoint <= range.End; codePoint++)
            {
                try
                {
                    // Every value in these ranges lies above 0xFFFF, so ConvertFromUtf32 returns a
                    // surrogate pair of two UTF-16 chars, not one char. Code that measures or
                    // indexes the glyph string must allow for that.
                    string emojiChar = char.ConvertFromUtf32(codePoint);
                    // The X format writes uppercase hex without padding or prefix, so code point
                    // 0x1F9FF becomes the name Emoji_1F9FF. Each generated name is therefore
                    // unique within this list.
                    icons.Add(new Icon(emojiChar, $"Emoji_{codePoint:X}", fontFamily));
                }
                catch
                {
                    // Skip invalid code points
                    continue;
                }
            }
        }

        return icons;
    }

    /// <summary>
    /// Hand-picked emoji written as literal characters rather than escapes, all in Segoe UI Emoji.
    /// A literal takes one or two UTF-16 chars depending on its code point, so glyph string length
    /// is not fixed within this list. Some names contain spaces or an ampersand, such as Traffic
    /// lights and Flag_Black&amp;White, so names cannot be assumed to be identifiers.
    /// </summary>
    public static IEnumerable<Icon> CreateEmojiList()
    {
        // The group comments only mark sections of the list. The Nature & Weather block also holds
        // marks, medals, flags and a dollar sign. Entries come back in exactly the order written.
        return new List<Icon>
        {
            // Faces (0x1F600-0x1F64F)
            new Icon("😁", "Emoji_Happy1", "Segoe UI Emoji"),
            new Icon("😃", "Emoji_Happy2", "Segoe UI Emoji"),
            new Icon("🙂", "Emoji_Happy3", "Segoe UI Emoji"),
            new Icon("😐", "Emoji_Neutral", "Segoe UI Emoji"),
            new Icon("🙁", "Emoji_Sad3", "Segoe UI Emoji"),
            new Icon("😥", "Emoji_Sad2", "Segoe UI Emoji"),
            new Icon("😭", "Emoji_Sad1", "Segoe UI Emoji"),
            
            // Nature & Weather
            new Icon("☀", "Sun", "Segoe UI Emoji"),
            new Icon("🌥", "Cloudy", "Segoe UI Emoji"),
            new Icon("☁", "Cloud", "Segoe UI Emoji"),
            new Icon("🌦", "Sun_Rain", "Segoe UI Emoji"),
            new Icon("🌧", "Rain", "Segoe UI Emoji"),
            new Icon("🌨", "Snow", "Segoe UI Emoji"),
            new Icon("🌩", "Lightning", "Segoe UI Emoji"),
            new Icon("⛈", "Storm", "Segoe UI Emoji"),
            new Icon("☂", "Umbrella", "Segoe UI Emoji"),
            new Icon("☔", "Umbrella_Rain", "Segoe UI Emoji"),
            new Icon("⚡", "Bolt", "Segoe UI Emoji"),
            new Icon("✔", "Checkmark", "Segoe UI Emoji"),
            new Icon("✖", "X", "Segoe UI Emoji"),
            new Icon("💎", "Diamond", "Segoe UI Emoji"),
            new Icon("🥇", "1st", "Segoe UI Emoji"),
            new Icon("🥈", "2nd", "Segoe UI Emoji"),
            new Icon("🥉", "3rd", "Segoe UI Emoji"),
            new Icon("🚩", "Flag", "Segoe UI Emoji"),
            new Icon("🏁", "Flag_Black&White", "Segoe UI Emoji"),
            new Icon("🚦", "Traffic lights", "Segoe UI Emoji"),
            new Icon("💲", "Dollarsign", "Segoe UI Emoji"),

            // Hands & Gestures
            new Icon("👍", "Like", "Segoe UI Emoji"),
            new Icon("👎", "Dislike", "Segoe UI Emoji"),
            new Icon("👏", "Clap", "Segoe UI Emoji"),
            new Icon("👊", "Fist", "Segoe UI Emoji"),
            new Icon("👌", "Thumb and Indexfinger", "Segoe UI Emoji"),
            new Icon("✌", "Peace", "Segoe UI Emoji"),
            new Icon("👆", "Indexfinger_Up", "Segoe UI Emoji"),
            new Icon("👇", "Indexfinger_Down", "Segoe UI Emoji"),
            new Icon("👈", "Indexfinger_Left", "Segoe UI Emoji"),
            new Icon("👉", "Indexfinger_Right", "Segoe UI Emoji"),

            // Animals
            new Icon("🐮", "Bull", "Segoe UI Emoji"),
            new Icon("🐻", "Bear", "Segoe UI Emoji"),

            // Symbols
            new Icon("☠", "Skull", "Segoe UI Emoji"),
            new Icon("☢", "Radioactive", "Segoe UI Emoji"),
        };
    }

    /// <summary>
    /// Wingdings 3 arrows only, 42 entries: four sets of eight directions (fat, medium, slim,
    /// classic), six twin arrows and four jagged-tail arrows. Each eight-direction set runs Up,
    /// UpRight, Right, DownRight, Down, DownLeft, Left, UpLeft, which is clockwise from up. The
    /// escape codes do not follow that order, so a new set should copy the name order, not the code
    /// order.
    /// </summary>
    public static IEnumerable<Icon> CreateArrowsList()
    {
        // The jagged entries are written in the \x00XX form and the rest in \xF0XX. Both are read
        // as four hex digits, so each glyph string is a single char.
        return new List<Icon>
        {
            // Fat arrows (thick)
            new Icon("\xF0E3", "Fat_Up", "Wingdings 3"),
            new Icon("\xF0E6", "Fat_UpRight", "Wingdings 3"),
            new Icon("\xF0E2", "Fat_Right", "Wingdings 3"),
            new Icon("\xF0E8", "Fat_DownRight", "Wingdings 3"),
            new Icon("\xF0E4", "Fat_Down", "Wingdings 3"),
            new Icon("\xF0E7", "Fat_DownLeft", "Wingdings 3"),
            new Icon("\xF0E1", "Fat_Left", "Wingdings 3"),
            new Icon("\xF0E5", "Fat_UpLeft", "Wingdings 3"),

            // medium arrows
            new Icon("\xF0DB", "Medium_Up", "Wingdings 3"),
            new Icon("\xF0DE", "Medium_UpRight", "Wingdings 3"),
            new Icon("\xF0DA", "Medium_Right", "Wingdings 3"),
            new Icon("\xF0E0", "Medium_DownRight", "Wingdings 3"),
            new Icon("\xF0DC", "Medium_Down", "Wingdings 3"),
            new Icon("\xF0DF", "Medium_DownLeft", "Wingdings 3"),
            new Icon("\xF0D9", "Medium_Left", "Wingdings 3"),
            new Icon("\xF0DD", "Medium_UpLeft", "Wingdings 3"),

            // slim arrows
            new Icon("\xF0D3", "Slim_Up", "Wingdings 3"),
            new Icon("\xF0D6", "Slim_UpRight", "Wingdings 3"),
            new Icon("\xF0D2", "Slim_Right", "Wingdings 3"),
            new Icon("\xF0D8", "Slim_DownRight", "Wingdings 3"),
            new Icon("\xF0D4", "Slim_Down", "Wingdings 3"),
            new Icon("\xF0D7", "Slim_DownLeft", "Wingdings 3"),
            new Icon("\xF0D1", "Slim_Left", "Wingdings 3"),
            new Icon("\xF0D5", "Slim_UpLeft", "Wingdings 3"),

            // classic arrows
            new Icon("\xF023", "Classic_Up", "Wingdings 3"),
            new Icon("\xF026", "Classic_UpRight", "Wingdings 3"),
            new Icon("\xF022", "Classic_Right", "Wingdings 3"),
            new Icon("\xF028", "Classic_DownRight", "Wingdings 3"),
            new Icon("\xF024", "Classic_Down", "Wingdings 3"),
            new Icon("\xF027", "Classic_DownLeft", "Wingdings 3"),
            new Icon("\xF021", "Classic_Left", "Wingdings 3"),
            new Icon("\xF025", "Classic_UpLeft", "Wingdings 3"),

            // arrow twins
            new Icon("\xF04A", "Twins_Up", "Wingdings 3"),
            new Icon("\xF04B", "Twins_Down", "Wingdings 3"),
            new Icon("\xF049", "Twins_Right", "Wingdings 3"),
            new Icon("\xF048", "Twins_Left", "Wingdings 3"),
            new Icon("\xF045", "Twins_UpDown", "Wingdings 3"),
            new Icon("\xF044", "Twins_RightLeft", "Wingdings 3"),

            // jagged arrows
            new Icon("\x00B9", "JaggedTail_Left", "Wingdings 3"),
            new Icon("\x00BA", "JaggedTail_Right", "Wingdings 3"),
            new Icon("\x00BB", "JaggedTail_Up", "Wingdings 3"),
            new Icon("\x00BC", "JaggedTail_Down", "Wingdings 3")
        };
    }

    /// <summary>
    /// Wingdings 2 shapes only, 42 entries, grouped into circles, rectangles, diamonds and other
    /// geometric figures. Codes run without gaps from 0x95 for the first filled circle to 0xAA for
    /// the last reversed rectangle. After that they jump to 0xB5 and continue in scattered steps.
    /// </summary>
    public static IEnumerable<Icon> CreateShapesList()
    {
        // Every code uses the four-digit \x00XX form, so no escape can absorb a following
        // character. The asterisks come after the stars even though their codes are lower, which
        // shows the list is ordered by group, not by code.
        return new List<Icon>
        {
            // filled circles
            new Icon("\x0095", "Cirle_Filled1", "Wingdings 2"),
            new Icon("\x0096", "Cirle_Filled2", "Wingdings 2"),
            new Icon("\x0097", "Cirle_Filled3", "Wingdings 2"),
            new Icon("\x0098", "Cirle_Filled4", "Wingdings 2"),

            // circles
            new Icon("\x0099", "Cirle1", "Wingdings 2"),
            new Icon("\x009A", "Cirle2", "Wingdings 2"),
            new Icon("\x009B", "Cirle3", "Wingdings 2"),
            new Icon("\x009C", "Cirle4", "Wingdings 2"),

            // reversed circles
            new Icon("\x009D", "Circle_Reversed1", "Wingdings 2"),
            new Icon("\x009E", "Circle_Reversed2", "Wingdings 2"),

            // filled rectangles
            new Icon("\x009F", "Rectangle_Filled1", "Wingdings 2"),
            new Icon("\x00A0", "Rectangle_Filled2", "Wingdings 2"),
            new Icon("\x00A1", "Rectangle_Filled3", "Wingdings 2"),
            new Icon("\x00A2", "Rectangle_Filled4", "Wingdings 2"),

            // rectangles
            new Icon("\x00A3", "Rectangle1", "Wingdings 2"),
            new Icon("\x00A4", "Rectangle2", "Wingdings 2"),
            new Icon("\x00A5", "Rectangle3", "Wingdings 2"),
            new Icon("\x00A6", "Rectangle4", "Wingdings 2"),

            // reversed rectangles
            new Icon("\x00A7", "Rectangle_Reversed1", "Wingdings 2"),
            new Icon("\x00A8", "Rectangle_Reversed2", "Wingdings 2"),
            new Icon("\x00A9", "Rectangle_Reversed3", "Wingdings 2"),
            new Icon("\x00AA", "Rectangle_Reversed4", "Wingdings 2"),

            // filled diamonds
            new Icon("\x00B5", "Diamond_Filled1", "Wingdings 2"),
            new Icon("\x00B6", "Diamond_Filled2", "Wingdings 2"),
            new Icon("\x00B7", "Diamond_Filled3", "Wingdings 2"),

            // diamonds
            new Icon("\x00B8","Diamond", "Wingdings 2"),
            new Icon("\x00B9", "Diamond_Reversed", "Wingdings 2"),

            // geometry
            new Icon("\x00C0", "Pentagon", "Wingdings 2"),
            new Icon("\x00C3", "Hexagon", "Wingdings 2"),
            new Icon("\x00C4", "Octagon", "Wingdings 2"),
            new Icon("\x00E6", "Star1", "Wingdings 2"),
            new Icon("\x00E8", "Star2", "Wingdings 2"),
            new Icon("\x00EA", "Star3", "Wingdings 2"),
            new Icon("\x00EC", "Star4", "Wingdings 2"),
            new Icon("\x00EE", "Star5", "Wingdings 2"),
            new Icon("\x00F0", "Star6", "Wingdings 2"),
            new Icon("\x00D4", "Asterisk1", "Wingdings 2"),
            new Icon("\x00D5", "Asterisk2", "Wingdings 2"),
            new Icon("\x00D6", "Asterisk3", "Wingdings 2"),
            new Icon("\x00D7", "Asterisk4", "Wingdings 2"),
            new Icon("\x00D8", "Asterisk5", "Wingdings 2"),
            new Icon("\x00D9", "Asterisk6", "Wingdings 2"),
        };
    }

    /// <summary>
    /// Miscellaneous icons that mix Segoe MDL2 Assets escapes with math symbols written as literal
    /// characters for Arial. Three entries share the name ??, so within this list only glyph and
    /// font together tell them apart.
    /// </summary>
    public static IEnumerable<Icon> CreateDiversList()
    {
        return new List<Icon>
        {
            new Icon("\xE947", "Multiply", "Segoe MDL2 Assets"),
            new Icon("\xE94B", "Squareroot", "Segoe MDL2 Assets"),
            new Icon("\xE94C", "Percentage", "Segoe MDL2 Assets"),
            new Icon("\xE94D", "Negate", "Segoe MDL2 Assets"),
            new Icon("\xE94E", "EqualTo", "Segoe MDL2 Assets"),
            new Icon("∑", "Total", "Arial"),
            new Icon("∫", "Integral", "Arial"),
            new Icon("∞", "Infinity", "Arial"),
            new Icon("\xE805", "Walk", "Segoe MDL2 Assets"),
            new Icon("\xE74E", "Save", "Segoe MDL2 Assets"),
            new Icon("\xE787", "Calendar", "Segoe MDL2 Assets"),
            new Icon("\xE80F", "Startpage", "Segoe MDL2 Assets"),
            new Icon("\xEDA5", "NetworkPrinter", "Segoe MDL2 Assets"),
            new Icon("\xE946", "Info", "Segoe MDL2 Assets"),
            new Icon("\xE7B7", "??", "Segoe MDL2 Assets"),
            new Icon("\xE819", "??", "Segoe MDL2 Assets"),
            new Icon("\xE81B", "??", "Segoe MDL2 Assets"),
            new Icon("\xE922", "Maximize", "Segoe MDL2 Assets"),
            new Icon("\xE923", "Restore", "Segoe MDL2 Assets")
        };
    }

}
