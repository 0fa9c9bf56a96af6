/*
 * Builds named color entries from eight-digit hexadecimal ARGB strings and groups them into
 * observable lists. PredefinedColor parses its code string once into a brush and again into a
 * plain Color. The PredefinedColorsBasic, Light, Dark and Other constructors each fill their
 * collection with a fixed sequence of such entries, in alphabetical order of name.
 * PredefinedColorsSelf starts empty and gains entries only through Add or Insert calls made by
 * whoever holds it. Because the lists derive from ObservableCollection, adding or removing items
 * raises CollectionChanged for any listener.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Designer
{
    /// <summary>
    /// This class defines the a single predefined color data object.
    /// </summary>
    public class PredefinedColor
    {
        /// <summary>
        /// Gets or sets the color name.
        /// </summary>
        public string ColorName { get; set; }

        /// <summary>
        /// Gets or sets the color brush.
        /// </summary>
        public SolidColorBrush TheBrush { get; set; }

        /// <summary>
        /// Holds the same ARGB value as the brush's color but as a separate Color. Setting TheColor
        /// or TheBrush later does not change the other.
        /// </summary>
        public Color TheColor { get; set; }

        /// <summary>
        /// Initializes a new instance of the PredefinedColor class.
        /// </summary>
        /// <param name="colorname">The name for the color.</param>
        /// <param name="strColor">The color code string.</param>
        public PredefinedColor(string colorname, string strColor)
        {
            // The name is stored as given, with no check for null or for a name already used
            // elsewhere.
            ColorName = colorname;
            // The character pairs at offsets 0, 2, 4 and 6 become alpha, red, green and blue, in
            // that order, and each pair is parsed as hexadecimal into a byte. For "FF808080" that
            // gives alpha 255 and red, green and blue of 128 each. Only the first eight characters
            // are read, and anything after them is ignored. A string shorter than eight characters
            // throws ArgumentOutOfRangeException from Substring, a non-hex pair throws
            // FormatException, and a null string throws before any parsing.
            TheBrush = new SolidColorBrush(Color.FromArgb(Byte.Parse(strColor.Substring(0, 2), System.Globalization.NumberStyles.HexNumber),
                                            Byte.Parse(strColor.Substring(2, 2), System.Globalization.NumberStyles.HexNumber),
                                            Byte.Parse(strColor.Substring(4, 2), System.Globalization.NumberStyles.HexNumber),
                                            Byte.Parse(strColor.Substring(6, 2), System.Globalization.NumberStyles.HexNumber)));
            // Parses the same four pairs again instead of reading TheBrush.Color, which gives an
            // equal value that does not depend on the brush object.
            TheColor = Color.FromArgb(Byte.Parse(strColor.Substring(0, 2), System.Globalization.NumberStyles.HexNumber),
                                            Byte.Parse(strColor.Substring(2, 2), System.Globalization.NumberStyles.HexNumber),
                                            Byte.Parse(strColor.Substring(4, 2), System.Globalization.NumberStyles.HexNumber),
                                            Byte.Parse(strColor.Substring(6, 2), System.Globalization.NumberStyles.HexNumber));
        }
    }

    /// <summary>
    /// Data object class for Basic predefined colors (Black, Blue, Gray, Green, Red and White).
    /// </summary>
    public class PredefinedColorsBasic : ObservableCollection<PredefinedColor>
    {
        /// <summary>
        /// Initializes a new instance of the PredefinedColorsBasic class.
        /// </summary>
        public PredefinedColorsBasic()
        {
            // Six entries are added, and the order of these Add calls is the order of the
            // collection, so index 0 is Black. Every entry in the four filled lists begins with
            // FF, so alpha is 255 and each color is fully opaque.
            this.Add(new PredefinedColor("Black", "FF000000"));
            // "FF0000FF" splits into FF, 00, 00, FF, which gives alpha 255, red 0, green 0 and
            // blue 255.
            this.Add(new PredefinedColor("Blue", "FF0000FF"));
            this.Add(new PredefinedColor("Gray", "FF808080"));
            this.Add(new PredefinedColor("Green", "FF008000"));
            this.Add(new PredefinedColor("Red", "FFFF0000"));
            // "FFFFFFFF" gives 255 on all four channels, which makes this the last of the six
            // entries.
            this.Add(new PredefinedColor("White", "FFFFFFFF"));
        }
    }

    /// <summary>
    /// Data object class for Light predefined colors.
    /// </summary>
    public class PredefinedColorsLight :  ObservableCollection<PredefinedColor>
    {
        /// <summary>
        /// Initializes a new instance of the PredefinedColorsLight class.
        /// </summary>
        public PredefinedColorsLight()
        {
            // Twelve entries, all with names beginning with Light, added in alphabetical order.
            this.Add(new PredefinedColor("LightBlue", "FFADD8E6"));
            this.Add(new PredefinedColor("LightCoral", "FFF08080"));
            this.Add(new PredefinedColor("LightCyan", "FFE0FFFF"));
            this.Add(new PredefinedColor("LightGoldenrodYellow", "FFFAFAD2"));
            this.Add(new PredefinedColor("LightGray", "FFD3D3D3"));
            this.Add(new PredefinedColor("LightGreen", "FF90EE90"));
            this.Add(new PredefinedColor("LightPink", "FFFFB6C1"));
            this.Add(new PredefinedColor("LightSalmon", "FFFFA07A"));
            this.Add(new PredefinedColor("LightSkyBlue", "FF87CEFA"));
            this.Add(new PredefinedColor("LightSlateGray", "FF778899"));
            this.Add(new PredefinedColor("LightSteelBlue", "FFB0C4DE"));
            // Last of the light entries; "FFFFFFE0" gives red and green of 255 and blue of 224.
            this.Add(new PredefinedColor("LightYellow", "FFFFFFE0"));
        }
    }

    /// <summary>
    /// Data object class for Dark predefined colors.
    /// </summary>
    public class PredefinedColorsDark : ObservableCollection<PredefinedColor>
    {
        /// <summary>
        /// Initializes a new instance of the PredefinedColorsDark class.
        /// </summary>
        public PredefinedColorsDark()
        {
            // Seventeen entries, all with names beginning with Dark, added in alphabetical order.
            this.Add(new PredefinedColor("DarkBlue", "FF00008B"));
            this.Add(new PredefinedColor("DarkCyan", "FF008B8B"));
            this.Add(new PredefinedColor("DarkGoldenrod", "FFB8860B"));
            // "FF606060" gives red, green and blue of 96 each.
            this.Add(new PredefinedColor("DarkGray", "FF606060"));
            this.Add(new PredefinedColor("DarkGreen", "FF006400"));
            this.Add(new PredefinedColor("DarkKhaki", "FFBDB76B"));
            this.Add(new PredefinedColor("DarkMagenta", "FF8B008B"));
            this.Add(new PredefinedColor("DarkOliveGreen", "FF556B2F"));
            this.Add(new PredefinedColor("DarkOrange", "FFFF8C00"));
            this.Add(new PredefinedColor("DarkOrchid", "FF9932CC"));
            this.Add(new PredefinedColor("DarkRed", "FF8B0000"));
            this.Add(new PredefinedColor("DarkSalmon", "FFE9967A"));
            this.Add(new PredefinedColor("DarkSeaGreen", "FF8FBC8F"));
            this.Add(new PredefinedColor("DarkSlateBlue", "FF483D8B"));
            this.Add(new PredefinedColor("DarkSlateGray", "FF2F4F4F"));
            this.Add(new PredefinedColor("DarkTurquoise", "FF00CED1"));
            this.Add(new PredefinedColor("DarkViolet", "FF9400D3"));
        }
    }

    /// <summary>
    /// Data object class for Other predefined colors.
    /// </summary>
    public class PredefinedColorsOther : ObservableCollection<PredefinedColor>
    {
        /// <summary>
        /// Initializes a new instance of the PredefinedColorsOther class.
        /// </summary>
        public PredefinedColorsOther()
        {
            // Ninety-two entries, added alphabetically. Some codes appear under two names, and the
            // collection keeps both, so a search by color value can match more than one entry.
            this.Add(new PredefinedColor("AliceBlue", "FFF0F8FF"));
            this.Add(new PredefinedColor("AntiqueWhite", "FFFAEBD7"));
            // Aqua uses FF00FFFF, the same code as Cyan further down. Both entries are kept, and
            // each one gets its own brush.
            this.Add(new PredefinedColor("Aqua", "FF00FFFF"));
            this.Add(new PredefinedColor("Aquamarine", "FF7FFFD4"));
            this.Add(new PredefinedColor("Azure", "FFF0FFFF"));
            this.Add(new PredefinedColor("Beige", "FFF5F5DC"));
            this.Add(new PredefinedColor("Bisque", "FFFFE4C4"));
            this.Add(new PredefinedColor("BlanchedAlmond", "FFFFEBCD"));
            this.Add(new PredefinedColor("BlueViolet", "FF8A2BE2"));
            this.Add(new PredefinedColor("Brown", "FFA52A2A"));
            this.Add(new PredefinedColor("BurlyWood", "FFDEB887"));
            this.Add(new PredefinedColor("CadetBlue", "FF5F9EA0"));
            this.Add(new PredefinedColor("Chartreuse", "FF7FFF00"));
            this.Add(new PredefinedColor("Chocolate", "FFD2691E"));
            this.Add(new PredefinedColor("Coral", "FFFF7F50"));
            this.Add(new PredefinedColor("CornflowerBlue", "FF6495ED"));
            this.Add(new PredefinedColor("Cornsilk", "FFFFF8DC"));
            this.Add(new PredefinedColor("Crimson", "FFDC143C"));
            // Same code as Aqua; the first match by color value in this list is Aqua, because Aqua
            // is added earlier.
            this.Add(new PredefinedColor("Cyan", "FF00FFFF"));
            this.Add(new PredefinedColor("DeepPink", "FFFF1493"));
            this.Add(new PredefinedColor("DeepSkyBlue", "FF00BFFF"));
            this.Add(new PredefinedColor("DimGray", "FF696969"));
            this.Add(new PredefinedColor("DodgerBlue", "FF1E90FF"));
            this.Add(new PredefinedColor("Firebrick", "FFB22222"));
            this.Add(new PredefinedColor("FloralWhite", "FFFFFAF0"));
            this.Add(new PredefinedColor("ForestGreen", "FF228B22"));
            // Fuchsia uses FFFF00FF, which Magenta repeats below.
            this.Add(new PredefinedColor("Fuchsia", "FFFF00FF"));
            this.Add(new PredefinedColor("Gainsboro", "FFDCDCDC"));
            this.Add(new PredefinedColor("GhostWhite", "FFF8F8FF"));
            this.Add(new PredefinedColor("Gold", "FFFFD700"));
            this.Add(new PredefinedColor("Goldenrod", "FFDAA520"));
            this.Add(new PredefinedColor("GreenYellow", "FFADFF2F"));
            this.Add(new PredefinedColor("Honeydew", "FFF0FFF0"));
            this.Add(new PredefinedColor("HotPink", "FFFF69B4"));
            this.Add(new PredefinedColor("IndianRed", "FFCD5C5C"));
            this.Add(new PredefinedColor("Indigo", "FF4B0082"));
            this.Add(new PredefinedColor("Ivory", "FFFFFFF0"));
            this.Add(new PredefinedColor("Khaki", "FFF0E68C"));
            this.Add(new PredefinedColor("Lavender", "FFE6E6FA"));
            this.Add(new PredefinedColor("LavenderBlush", "FFFFF0F5"));
            this.Add(new PredefinedColor("LawnGreen", "FF7CFC00"));
            this.Add(new PredefinedColor("Lime", "FF00FF00"));
            // Same code as Fuchsia; both entries stay in the list with equal TheColor values.
            this.Add(new PredefinedColor("Magenta", "FFFF00FF"));
            this.Add(new PredefinedColor("Maroon", "FF800000"));
            this.Add(new PredefinedColor("MidnightBlue", "FF191970"));
            this.Add(new PredefinedColor("MintCream", "FFF5FFFA"));
            this.Add(new PredefinedColor("MistyRose", "FFFFE4E1"));
            this.Add(new PredefinedColor("Moccasin", "FFFFE4B5"));
            this.Add(new PredefinedColor("NavajoWhite", "FFFFDEAD"));
            this.Add(new PredefinedColor("Navy", "FF000080"));
            this.Add(new PredefinedColor("OldLace", "FFFDF5E6"));
            this.Add(new PredefinedColor("Olive", "FF808000"));
            this.Add(new PredefinedColor("OliveDrab", "FF6B8E23"));
            this.Add(new PredefinedColor("Orange", "FFFFA500"));
            this.Add(new PredefinedColor("OrangeRed", "FFFF4500"));
            this.Add(new PredefinedColor("Orchid", "FFDA70D6"));
            this.Add(new PredefinedColor("PaleGoldenrod", "FFEEE8AA"));
            this.Add(new PredefinedColor("PaleGreen", "FF98FB98"));
            this.Add(new PredefinedColor("PaleTurquoise", "FFAFEEEE"));
            this.Add(new PredefinedColor("PaleVioletRed", "FFDB7093"));
            this.Add(new PredefinedColor("PapayaWhip", "FFFFEFD5"));
            this.Add(new PredefinedColor("PeachPuff", "FFFFDAB9"));
            this.Add(new PredefinedColor("Peru", "FFCD853F"));
            this.Add(new PredefinedColor("Pink", "FFFFC0CB"));
            this.Add(new PredefinedColor("Plum", "FFDDA0DD."));
            this.Add(new PredefinedColor("PowderBlue", "FFB0E0E6"));
            this.Add(new PredefinedColor("Purple", "FF800080"));
            this.Add(new PredefinedColor("RosyBrown", "FFBC8F8F"));
            this.Add(new PredefinedColor("RoyalBlue", "FF4169E1"));
            this.Add(new PredefinedColor("SaddleBrown", "FF8B4513"));
            this.Add(new PredefinedColor("Salmon", "FFFA8072"));
            this.Add(new PredefinedColor("SandyBrown", "FFF4A460"));
            this.Add(new PredefinedColor("SeaGreen", "FF2E8B57"));
            this.Add(new PredefinedColor("SeaShell", "FFFFF5EE"));
            this.Add(new PredefinedColor("Sienna", "FFA0522D"));
            this.Add(new PredefinedColor("Silver", "FFC0C0C0"));
            this.Add(new PredefinedColor("SkyBlue", "FF87CEEB"));
            this.Add(new PredefinedColor("SlateBlue", "FF6A5ACD"));
            this.Add(new PredefinedColor("SlateGray", "FF708090"));
            this.Add(new PredefinedColor("Snow", "FFFFFAFA"));
            this.Add(new PredefinedColor("SpringGreen", "FF00FF7F"));
            this.Add(new PredefinedColor("SteelBlue", "FF4682B4"));
            this.Add(new PredefinedColor("Tan", "FFD2B48C"));
            this.Add(new PredefinedColor("Teal", "FF008080"));
            this.Add(new PredefinedColor("Thistle", "FFD8BFD8"));
            this.Add(new PredefinedColor("Tomato", "FFFF6347"));
            this.Add(new PredefinedColor("Turquoise", "FF40E0D0"));
            this.Add(new PredefinedColor("Violet", "FFEE82EE"));
            this.Add(new PredefinedColor("Wheat", "FFF5DEB3"));
            this.Add(new PredefinedColor("WhiteSmoke", "FFF5F5F5"));
            this.Add(new PredefinedColor("Yellow", "FFFFFF00"));
            // Last entry. Each new instance rebuilds every entry with fresh brushes, so two
            // instances share no PredefinedColor objects.
            this.Add(new PredefinedColor("YellowGreen", "FF9ACD32"));
        }
    }

    /// <summary>
    /// Data object class for Self predefined colors.
    /// </summary>
    public class PredefinedColorsSelf : ObservableCollection<PredefinedColor>
    {
        /// <summary>
        /// Initializes a new instance of the PredefinedColorsSelf class.
        /// </summary>
        public PredefinedColorsSelf()
        {
        }
    }
}
