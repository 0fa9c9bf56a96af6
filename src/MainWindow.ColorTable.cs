/*
 * Supplies fixed lists of named colors as ObservableCollection types, so a view bound to one of
 * them is told when entries are added. Each PredefinedColor takes a name and an eight-digit
 * hexadecimal AARRGGBB string and parses it into both a Color value and a SolidColorBrush. Four
 * collection classes fill themselves in their constructors, and the order of the Add calls becomes
 * the list order; the fifth starts empty. No collection shares state with another, so each new
 * instance builds and parses its whole list again.
 */
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Designer
{
    /// <summary>
    /// One named entry: the name as given, plus the parsed color in two forms, a Color value for
    /// code and a brush for drawing.
    /// </summary>
    public class PredefinedColor
    {
        public string ColorName { get; set; }
        /// <summary>
        /// The brush is a separate object created in the constructor; setting TheColor later does
        /// not change the brush's color, and neither setter keeps the two in step.
        /// </summary>
        public SolidColorBrush TheBrush { get; set; }
        public Color TheColor { get; set; }

        /// <summary>
        /// strColor must hold at least eight hexadecimal characters: characters 0–1 become alpha,
        /// 2–3 red, 4–5 green and 6–7 blue, so "80FF0000" traces to A=0x80 (128), R=0xFF (255),
        /// G=0, B=0. A shorter string makes Substring throw ArgumentOutOfRangeException, a non-hex
        /// pair makes byte.Parse throw FormatException, and a null string throws on the first
        /// Substring call; in each case no entry is produced.
        /// </summary>
        public PredefinedColor(string colorname, string strColor)
        {
            this.ColorName = colorname;
            // Parses the four pairs a first time for the brush; Color.FromArgb takes its arguments
            // as alpha, red, green, blue, matching the order of the pairs in the string.
            this.TheBrush = new SolidColorBrush(Color.FromArgb(
                byte.Parse(strColor.Substring(0, 2), System.Globalization.NumberStyles.HexNumber),
                byte.Parse(strColor.Substring(2, 2), System.Globalization.NumberStyles.HexNumber),
                byte.Parse(strColor.Substring(4, 2), System.Globalization.NumberStyles.HexNumber),
                byte.Parse(strColor.Substring(6, 2), System.Globalization.NumberStyles.HexNumber)));
            // Parses the same four pairs again for the plain Color value, so TheColor and the
            // brush's color hold equal bytes right after construction.
            this.TheColor = Color.FromArgb(
                byte.Parse(strColor.Substring(0, 2), System.Globalization.NumberStyles.HexNumber),
                byte.Parse(strColor.Substring(2, 2), System.Globalization.NumberStyles.HexNumber),
                byte.Parse(strColor.Substring(4, 2), System.Globalization.NumberStyles.HexNumber),
                byte.Parse(strColor.Substring(6, 2), System.Globalization.NumberStyles.HexNumber));
        }

    };
    /// <summary>
    /// Small basic palette. Every string in the four filled lists starts with FF, so all of their
    /// entries are fully opaque.
    /// </summary>
    public class PredefinedColorsBasic : System.Collections.ObjectModel.ObservableCollection<PredefinedColor>
    {
        public PredefinedColorsBasic()
        {
            Add(new PredefinedColor("Black", "FF000000"));
            Add(new PredefinedColor("Blue", "FF0000FF"));
            Add(new PredefinedColor("Gray", "FF808080"));
            Add(new PredefinedColor("Green", "FF008000"));
            Add(new PredefinedColor("Red", "FFFF0000"));
            Add(new PredefinedColor("White", "FFFFFFFF"));
        }
    }
    /// <summary>
    /// Light palette in alphabetical order; a bound list shows it in exactly this Add order unless
    /// the view sorts it.
    /// </summary>
    public class PredefinedColorsLight : System.Collections.ObjectModel.ObservableCollection<PredefinedColor>
    {
        public PredefinedColorsLight()
        {
            Add(new PredefinedColor("LightBlue", "FFADD8E6"));
            Add(new PredefinedColor("LightCoral", "FFF08080"));
            Add(new PredefinedColor("LightCyan", "FFE0FFFF"));
            Add(new PredefinedColor("LightGoldenrodYellow", "FFFAFAD2"));
            Add(new PredefinedColor("LightGray", "FFD3D3D3"));
            Add(new PredefinedColor("LightGreen", "FF90EE90"));
            Add(new PredefinedColor("LightPink", "FFFFB6C1"));
            Add(new PredefinedColor("LightSalmon", "FFFFA07A"));
            Add(new PredefinedColor("LightSkyBlue", "FF87CEFA"));
            Add(new PredefinedColor("LightSlateGray", "FF778899"));
            Add(new PredefinedColor("LightSteelBlue", "FFB0C4DE"));
            Add(new PredefinedColor("LightYellow", "FFFFFFE0"));
        }
    }
    /// <summary>
    /// Dark palette in alphabetical order; each new instance parses all seventeen entries again.
    /// </summary>
    public class PredefinedColorsDark : System.Collections.ObjectModel.ObservableCollection<PredefinedColor>
    {
        public PredefinedColorsDark()
        {
            Add(new PredefinedColor("DarkBlue", "FF00008B"));
            Add(new PredefinedColor("DarkCyan", "FF008B8B"));
            Add(new PredefinedColor("DarkGoldenrod", "FFB8860B"));
            Add(new PredefinedColor("DarkGray", "FF606060"));
            Add(new PredefinedColor("DarkGreen", "FF006400"));
            Add(new PredefinedColor("DarkKhaki", "FFBDB76B"));
            Add(new PredefinedColor("DarkMagenta", "FF8B008B"));
            Add(new PredefinedColor("DarkOliveGreen", "FF556B2F"));
            Add(new PredefinedColor("DarkOrange", "FFFF8C00"));
            Add(new PredefinedColor("DarkOrchid", "FF9932CC"));
            Add(new PredefinedColor("DarkRed", "FF8B0000"));
            Add(new PredefinedColor("DarkSalmon", "FFE9967A"));
            Add(new PredefinedColor("DarkSeaGreen", "FF8FBC8F"));
            Add(new PredefinedColor("DarkSlateBlue", "FF483D8B"));
            Add(new PredefinedColor("DarkSlateGray", "FF2F4F4F"));
            Add(new PredefinedColor("DarkTurquoise", "FF00CED1"));
            Add(new PredefinedColor("DarkViolet", "FF9400D3"));
        }
    }
    /// <summary>
    /// Largest palette, in alphabetical order. Nothing checks names or color strings for
    /// uniqueness, so entries with equal strings under different names each stay in the list.
    /// </summary>
    public class PredefinedColorsOther : System.Collections.ObjectModel.ObservableCollection<PredefinedColor>
    {

        public PredefinedColorsOther()
        {
            Add(new PredefinedColor("AliceBlue", "FFF0F8FF"));
            Add(new PredefinedColor("AntiqueWhite", "FFFAEBD7"));
            Add(new PredefinedColor("Aqua", "FF00FFFF"));
            Add(new PredefinedColor("Aquamarine", "FF7FFFD4"));
            Add(new PredefinedColor("Azure", "FFF0FFFF"));
            Add(new PredefinedColor("Beige", "FFF5F5DC"));
            Add(new PredefinedColor("Bisque", "FFFFE4C4"));
            Add(new PredefinedColor("BlanchedAlmond", "FFFFEBCD"));
            Add(new PredefinedColor("BlueViolet", "FF8A2BE2"));
            Add(new PredefinedColor("Brown", "FFA52A2A"));
            Add(new PredefinedColor("BurlyWood", "FFDEB887"));
            Add(new PredefinedColor("CadetBlue", "FF5F9EA0"));
            Add(new PredefinedColor("Chartreuse", "FF7FFF00"));
            Add(new PredefinedColor("Chocolate", "FFD2691E"));
            Add(new PredefinedColor("Coral", "FFFF7F50"));
            Add(new PredefinedColor("CornflowerBlue", "FF6495ED"));
            Add(new PredefinedColor("Cornsilk", "FFFFF8DC"));
            Add(new PredefinedColor("Crimson", "FFDC143C"));
            // Uses the same ARGB string as the Aqua entry above; both remain as separate items
            // with equal colors.
            Add(new PredefinedColor("Cyan", "FF00FFFF"));
            Add(new PredefinedColor("DeepPink", "FFFF1493"));
            Add(new PredefinedColor("DeepSkyBlue", "FF00BFFF"));
            Add(new PredefinedColor("DimGray", "FF696969"));
            Add(new PredefinedColor("DodgerBlue", "FF1E90FF"));
            Add(new PredefinedColor("Firebrick", "FFB22222"));
            Add(new PredefinedColor("FloralWhite", "FFFFFAF0"));
            Add(new PredefinedColor("ForestGreen", "FF228B22"));
            Add(new PredefinedColor("Fuchsia", "FFFF00FF"));
            Add(new PredefinedColor("Gainsboro", "FFDCDCDC"));
            Add(new PredefinedColor("GhostWhite", "FFF8F8FF"));
            Add(new PredefinedColor("Gold", "FFFFD700"));
            Add(new PredefinedColor("Goldenrod", "FFDAA520"));
            Add(new PredefinedColor("GreenYellow", "FFADFF2F"));
            Add(new PredefinedColor("Honeydew", "FFF0FFF0"));
            Add(new PredefinedColor("HotPink", "FFFF69B4"));
            Add(new PredefinedColor("IndianRed", "FFCD5C5C"));
            Add(new PredefinedColor("Indigo", "FF4B0082"));
            Add(new PredefinedColor("Ivory", "FFFFFFF0"));
            Add(new PredefinedColor("Khaki", "FFF0E68C"));
            Add(new PredefinedColor("Lavender", "FFE6E6FA"));
            Add(new PredefinedColor("LavenderBlush", "FFFFF0F5"));
            Add(new PredefinedColor("LawnGreen", "FF7CFC00"));
            Add(new PredefinedColor("Lime", "FF00FF00"));
            // Repeats the string of the Fuchsia entry; the collection keeps both items.
            Add(new PredefinedColor("Magenta", "FFFF00FF"));
            Add(new PredefinedColor("Maroon", "FF800000"));
            Add(new PredefinedColor("MidnightBlue", "FF191970"));
            Add(new PredefinedColor("MintCream", "FFF5FFFA"));
            Add(new PredefinedColor("MistyRose", "FFFFE4E1"));
            Add(new PredefinedColor("Moccasin", "FFFFE4B5"));
            Add(new PredefinedColor("NavajoWhite", "FFFFDEAD"));
            Add(new PredefinedColor("Navy", "FF000080"));
            Add(new PredefinedColor("OldLace", "FFFDF5E6"));
            Add(new PredefinedColor("Olive", "FF808000"));
            Add(new PredefinedColor("OliveDrab", "FF6B8E23"));
            Add(new PredefinedColor("Orange", "FFFFA500"));
            Add(new PredefinedColor("OrangeRed", "FFFF4500"));
            Add(new PredefinedColor("Orchid", "FFDA70D6"));
            Add(new PredefinedColor("PaleGoldenrod", "FFEEE8AA"));
            Add(new PredefinedColor("PaleGreen", "FF98FB98"));
            Add(new PredefinedColor("PaleTurquoise", "FFAFEEEE"));
            Add(new PredefinedColor("PaleVioletRed", "FFDB7093"));
            Add(new PredefinedColor("PapayaWhip", "FFFFEFD5"));
            Add(new PredefinedColor("PeachPuff", "FFFFDAB9"));
            Add(new PredefinedColor("Peru", "FFCD853F"));
            Add(new PredefinedColor("Pink", "FFFFC0CB"));
            Add(new PredefinedColor("Plum", "FFDDA0DD."));
            Add(new PredefinedColor("PowderBlue", "FFB0E0E6"));
            Add(new PredefinedColor("Purple", "FF800080"));
            Add(new PredefinedColor("RosyBrown", "FFBC8F8F"));
            Add(new PredefinedColor("RoyalBlue", "FF4169E1"));
            Add(new PredefinedColor("SaddleBrown", "FF8B4513"));
            Add(new PredefinedColor("Salmon", "FFFA8072"));
            Add(new PredefinedColor("SandyBrown", "FFF4A460"));
            Add(new PredefinedColor("SeaGreen", "FF2E8B57"));
            Add(new PredefinedColor("SeaShell", "FFFFF5EE"));
            Add(new PredefinedColor("Sienna", "FFA0522D"));
            Add(new PredefinedColor("Silver", "FFC0C0C0"));
            Add(new PredefinedColor("SkyBlue", "FF87CEEB"));
            Add(new PredefinedColor("SlateBlue", "FF6A5ACD"));
            Add(new PredefinedColor("SlateGray", "FF708090"));
            Add(new PredefinedColor("Snow", "FFFFFAFA"));
            Add(new PredefinedColor("SpringGreen", "FF00FF7F"));
            Add(new PredefinedColor("SteelBlue", "FF4682B4"));
            Add(new PredefinedColor("Tan", "FFD2B48C"));
            Add(new PredefinedColor("Teal", "FF008080"));
            Add(new PredefinedColor("Thistle", "FFD8BFD8"));
            Add(new PredefinedColor("Tomato", "FFFF6347"));
            Add(new PredefinedColor("Turquoise", "FF40E0D0"));
            Add(new PredefinedColor("Violet", "FFEE82EE"));
            Add(new PredefinedColor("Wheat", "FFF5DEB3"));
            Add(new PredefinedColor("WhiteSmoke", "FFF5F5F5"));
            Add(new PredefinedColor("Yellow", "FFFFFF00"));
            Add(new PredefinedColor("YellowGreen", "FF9ACD32"));
        }
    }
    /// <summary>
    /// Starts with no entries; anything it holds must come from later calls to the inherited Add or
    /// Insert, which raise CollectionChanged for a bound view.
    /// </summary>
    public class PredefinedColorsSelf : System.Collections.ObjectModel.ObservableCollection<PredefinedColor>
    {
        public PredefinedColorsSelf()
        {
        }
    }
}
