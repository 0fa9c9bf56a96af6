/*
 * Restores a saved page design. It reads Vorgaben.xml from isolated storage and writes each value
 * into MainWindow fields, panel controls, the two date grids, and the controls already held in
 * ArrayTexts, ArrayImages, ArrayRectangles, ArrayMonthThumbs and ArrayLines. Values are applied as
 * the file streams past. Settings that depend on several tags wait for a trigger tag or for the
 * passes after the read loop. Those passes call SetBackgroundColor, DrawBG_Border, SetDateControl
 * and SetDateControl02, so the grid panel is rebuilt from the fields just read. CanvasPage must
 * already have its final size and every array its controls.
 */
using System;
using System.Collections.Concurrent;

using System.IO;
using System.IO.IsolatedStorage;

using System.Runtime.Serialization.Json;

using System.Timers;
using System.Globalization;


using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;

using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using System.Xml;
using System.Xml.Schema;


using System.Drawing;
using System.Drawing.Imaging;

using Ical.Net;
using Ical.Net.DataTypes;

using WinSCP;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

using Xceed.Wpf.Toolkit;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;

namespace Designer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Reads the project's Vorgaben.xml from the user's isolated store, pushes every stored
        /// value into the page controls, then redraws them. The reader works as a flat state
        /// machine. An opening section element (background, days, text, image, rectangle,
        /// MonthThumb, line) sets a section flag. Every element name is remembered in strTagName.
        /// Each text node is routed by the section flags plus that last name. Values must therefore
        /// be element text: attributes, empty elements, CDATA and XML comments produce no Text node
        /// and leave the target unchanged. The first exception inside the read loop ends the whole
        /// load, including the redraw steps after the loop, and is logged with the section and tag
        /// being handled.
        /// </summary>
        private void GetVorgabenFromXML()
        {
            try
            {
                string strFileName = m_strProjectName + "/Vorgaben.xml";
                // Held true for the whole load. It is cleared on every exit the method has: the
                // early return for a missing file, and normal completion and both catch blocks,
                // which all fall through to the final reset. Any new return added inside the
                // method must clear it too, or the flag stays set after the method ends.
                m_bUpdateControlsRunning = true;
                // Each section flag is true from the opening tag of its section to the matching
                // closing tag. Together with strTagName, the flags decide which switch below
                // receives a text value.
                bool
                    bBackground = false,
                    bDays = false,
                    bText = false;
                // Each per-object index starts at -1 and is raised when its opening element is
                // seen. The first text element therefore maps to slot 0 of ArrayTexts and the
                // third to slot 2. The counters are never reset or lowered, so the n-th element of
                // a kind in the file always maps to slot n-1, whether or not its values end up
                // applied. The image, rectangle, month-thumb and line counters follow the same
                // rule.
                int nArrayIndexText = -1;
                // The flag is cleared when a new text element opens, and it is also rewritten by
                // every IsTemplate child. A second IsTemplate inside the same element that reads
                // anything but "true" therefore stops the remaining children of that element from
                // being applied.
                bool bText_IsTemplate = false;
                bool
                    bImage = false;
                int nArrayIndexImage = -1;
                // Rewritten by every IsTemplate child inside an image, the same way as for text.
                bool bImage_IsTemplate = false;
                // Rectangles, month thumbs and lines have a section flag and a slot counter but no
                // template switch.
                bool bRectangle = false;
                int nArrayIndexRectangle = -1;
                bool bMonthThumb = false;
                int nMonthThumbIndex = -1;
                bool bLine = false;
                int nArrayIndexLine = -1;
                string strTagName = "";
                // Used only in the error message. It names the last section that was opened and is
                // not cleared at a closing tag.
                string strElement = "";
                // The store is per user and per application. The file path inside it is the
                // project name followed by /Vorgaben.xml.
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!storage.FileExists(strFileName))
                    {
                        // No saved layout exists, so the current control values are kept and the
                        // method returns without logging anything.
                        m_bUpdateControlsRunning = false;
                        return;
                    }
                    // The file is opened read-only. The two using blocks dispose the reader and
                    // the stream when reading ends, including when an exception leaves the block.
                    using (var isfs = storage.OpenFile(strFileName, FileMode.Open, FileAccess.Read))
                    using (XmlReader reader = XmlReader.Create(isfs))
                    {
                        try
                        {
                            // Read returns false at the end of the document. Malformed XML makes
                            // Read throw XmlException, which the inner catch logs, and values
                            // applied before that point stay in place.
                            while (reader.Read())
                            {
                                XmlNodeType nType = reader.NodeType;
                                // Only Element, Text and EndElement nodes are acted on. Every
                                // other node type reaches the default case.
                                switch (nType)
                                {
                                    case XmlNodeType.Element:
                                        // Section names are compared ordinally and
                                        // case-sensitively. An element named Text or Days opens no
                                        // section and only becomes the current tag name.
                                        if (reader.Name.Equals("background"))
                                        {
                                            bBackground = true;
                                            strElement = "background";
                                        }
                                        else if (reader.Name.Equals("days"))
                                        {
                                            bDays = true;
                                            strElement = "days";
                                        }
                                        else if (reader.Name.Equals("text"))
                                        {
                                            bText = true;
                                            strElement = "text";
                                            // IsTemplate is cleared for every new text element, so
                                            // a text element only takes effect from the point
                                            // where its IsTemplate child reads "true". Children
                                            // written before IsTemplate are ignored. An element
                                            // without IsTemplate is skipped entirely, yet it still
                                            // consumes its slot in ArrayTexts.
                                            bText_IsTemplate = false;
                                            // The counter is raised at the opening tag, so every
                                            // child value of this element addresses the same slot
                                            // until the next text element opens.
                                            nArrayIndexText = nArrayIndexText + 1;
                                        }
                                        else if (reader.Name.Equals("image"))
                                        {
                                            bImage = true;
                                            strElement = "image";
                                            // Same rule as for text: image children count only
                                            // after an IsTemplate child reading "true", and a
                                            // skipped image still uses up its slot in ArrayImages.
                                            bImage_IsTemplate = false;
                                            nArrayIndexImage = nArrayIndexImage + 1;
                                        }
                                        else if (reader.Name.Equals("rectangle"))
                                        {
                                            bRectangle = true;
                                            strElement = "rectangle";
                                            // A rectangle gets its slot number here. Having no
                                            // template switch, it is written from its first child
                                            // onward.
                                            nArrayIndexRectangle = nArrayIndexRectangle + 1;
                                        }
                                        else if (reader.Name.Equals("MonthThumb"))
                                        {
                                            bMonthThumb = true;
                                            strElement = "MonthThumb";
                                            // Slot counter for ArrayMonthThumbs. After the loop
                                            // the thumbs are processed in array order, up to the
                                            // first null slot.
                                            nMonthThumbIndex = nMonthThumbIndex + 1;
                                        }
                                        else if (reader.Name.Equals("line"))
                                        {
                                            bLine = true;
                                            strElement = "line";
                                            nArrayIndexLine = nArrayIndexLine + 1;
                                        }
                                        // Set for every element, including the section elements
                                        // themselves. EndElement never clears it, so it always
                                        // names the most recently opened element. It is also what
                                        // the error log reports.
                                        strTagName = reader.Name;
                                        break;

                                    // Whitespace between elements arrives as a Whitespace node,
                                    // not as Text, so only real values reach the switches below.
                                    // The sections are tested as independent ifs, not as else-if.
                                    // Tag names such as PosX, ZIndex and Visibility occur in
                                    // several sections. They reach the right object only because
                                    // at most one section flag is true at a time, which holds as
                                    // long as sections are siblings and never nested.
                                    case XmlNodeType.Text:
                                        // Background values go to MainWindow fields and panel
                                        // controls. The page background itself is redrawn only
                                        // after the loop, by SetBackgroundColor and DrawBG_Border.
                                        if (bBackground)
                                        {
                                            switch (strTagName)
                                            {
                                                case "Color1":
                                                    string strColor1 = reader.Value;
                                                    // Colours are stored as "#AARRGGBB". The character
                                                    // at index 0 is skipped and each following pair is
                                                    // read as hex, so "#80FF0000" gives A = 128, R =
                                                    // 255, G = 0, B = 0. A value shorter than nine
                                                    // characters throws ArgumentOutOfRangeException, and
                                                    // a non-hex pair throws FormatException; either ends
                                                    // the load. Setting single channels works because
                                                    // the target is a field holding the Color struct.
                                                    // The same layout is parsed for every colour in this
                                                    // method.
                                                    m_colorBG01.A = Byte.Parse(strColor1.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_colorBG01.R = Byte.Parse(strColor1.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_colorBG01.G = Byte.Parse(strColor1.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_colorBG01.B = Byte.Parse(strColor1.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    // The "New" copy is set to the loaded value, so both
                                                    // start out equal after a load. Color2 has no such
                                                    // copy here.
                                                    m_colorBG01New = m_colorBG01;
                                                    ColorPickerBackground1.Background = new SolidColorBrush(m_colorBG01);
                                                    break;

                                                // The second background colour is parsed the same
                                                // way as Color1. Byte.Parse with HexNumber accepts
                                                // lower-case digits too, so "#80ff0000" gives the
                                                // same channels as "#80FF0000".
                                                case "Color2":
                                                    string strColor2 = reader.Value;
                                                    m_colorBG02.A = Byte.Parse(strColor2.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_colorBG02.R = Byte.Parse(strColor2.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_colorBG02.G = Byte.Parse(strColor2.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_colorBG02.B = Byte.Parse(strColor2.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    ColorPickerBackground2.Background = new SolidColorBrush(m_colorBG02);
                                                    break;

                                                case "Solid":
                                                    // Booleans compared with "true" are case-sensitive.
                                                    // "True", "1" or any other text becomes false rather
                                                    // than raising an error.
                                                    RadioBackgroundSolid.IsChecked = reader.Value == "true" ? true : false;
                                                    break;

                                                // Each background-mode radio is set from its own
                                                // tag, in the order the tags appear in the file.
                                                case "LinearGradient":
                                                    RadioBackgroundLinearGradient.IsChecked = reader.Value == "true" ? true : false;
                                                    break;

                                                case "RadialGradient":
                                                    RadioBackgroundRadialGradient.IsChecked = reader.Value == "true" ? true : false;
                                                    break;

                                                case "LinearGradientStartX":
                                                    LinearGradientStartX.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "LinearGradientStartY":
                                                    LinearGradientStartY.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "LinearGradientEndX":
                                                    LinearGradientEndX.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "LinearGradientEndY":
                                                    LinearGradientEndY.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "RadialGradientCenterX":
                                                    RadialGradientCenterX.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "RadialGradientCenterY":
                                                    RadialGradientCenterY.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "RadialGradientRadiusX":
                                                    RadialGradientRadiusX.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "RadialGradientRadiusY":
                                                    RadialGradientRadiusY.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                // The image and pattern modes are two more radios
                                                // set the same way.
                                                case "BackgroundImage":
                                                    RadioBackgroundImage.IsChecked = reader.Value == "true" ? true : false;
                                                    break;

                                                case "BackgroundPattern":
                                                    RadioBackgroundPattern.IsChecked = reader.Value == "true" ? true : false;
                                                    break;

                                                // The stored pattern name is passed on to
                                                // SelectImageBackgroundPattern unchanged.
                                                case "BackgroundPatternImage":
                                                    SelectImageBackgroundPattern(reader.Value);
                                                    break;

                                                // Transparency and the two section sliders receive
                                                // the stored numbers as they are. BGImagePosX drives
                                                // the horizontal slider and BGImagePosY the vertical
                                                // one.
                                                case "BGImageTransparenz":
                                                    BGImageTransparenz.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "BGImagePosX":
                                                    SliderBGImageSectionH.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "BGImagePosY":
                                                    SliderBGImageSectionV.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "BackgroundBorder":
                                                    // The chained assignment sets the field first and
                                                    // hands the same value to the control, so both agree
                                                    // after the load.
                                                    CheckBackgroundBorder.IsChecked = m_bBG_Border = reader.Value == "true" ? true : false;
                                                    break;

                                                // Uses the same chained pattern as BackgroundBorder,
                                                // so the field and the up-down receive the same
                                                // width.
                                                case "BG_BorderWidth":
                                                    UpDownBG_BorderWidth.Value = m_dBG_BorderWidth = Convert.ToDouble(reader.Value);
                                                    break;

                                                // The border colour is stored in m_colorBG_Border
                                                // and shown on its picker. The border is not drawn
                                                // at this point.
                                                case "BG_BorderColor":
                                                    string strColorBorder = reader.Value;
                                                    m_colorBG_Border.A = Byte.Parse(strColorBorder.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_colorBG_Border.R = Byte.Parse(strColorBorder.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_colorBG_Border.G = Byte.Parse(strColorBorder.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_colorBG_Border.B = Byte.Parse(strColorBorder.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    ColorPickerBG_Border.Background = new SolidColorBrush(m_colorBG_Border);
                                                    break;

                                                default:
                                                    break;
                                            }
                                        }
                                        // Values for the days grid go either to panel up-downs,
                                        // which SetDateControl reads back after the loop, or
                                        // straight into fields of m_DateControl and
                                        // m_DateControl02.
                                        if (bDays)
                                        {
                                            switch (strTagName)
                                            {
                                                case "PosX":
                                                    UpDownDaysPosX.Value = Convert.ToDouble(reader.Value);
                                                    // The days grid receives page size and product type
                                                    // from this method only here, when a PosX value
                                                    // inside days is read. A days section without PosX
                                                    // leaves SetInitialValues uncalled by this method.
                                                    m_DateControl.SetInitialValues(CanvasPage.Width, CanvasPage.Height, m_nProductType);
                                                    break;

                                                // PosY, rotation and skew are written to up-downs
                                                // only. SetDateControl applies them to the grid
                                                // after the loop.
                                                case "PosY":
                                                    UpDownDaysPosY.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "ZIndex":
                                                    // ZIndex is only stored here. SetMyZIndex, after the
                                                    // read loop, runs once every object's m_nZIndex is
                                                    // known.
                                                    m_DateControl.m_nZIndex = Convert.ToInt32(reader.Value);
                                                    break;

                                                case "RotationZ":
                                                    UpDownDaysRotationZ.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "SkewX":
                                                    UpDownDaysSkewX.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "SkewY":
                                                    UpDownDaysSkewY.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                // ColumnsWidth and RowsHeight are relative values.
                                                // SetDateControl turns them into pixels as page size
                                                // times value over 400, so 10 on an 800-wide page
                                                // becomes 20.
                                                case "ColumnsWidth":
                                                    UpDownDaysColumns.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                // SetDateControl passes Column1Width on to the grid
                                                // without scaling.
                                                case "Column1Width":
                                                    UpDownDaysColumn1Width.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "AdditionalColumns":
                                                    // Convert.ToInt32(string) does not round: a
                                                    // fractional value such as "2.5" throws
                                                    // FormatException and ends the load.
                                                    UpDownDays_NumberOfZusatzspalten.Value = Convert.ToInt32(reader.Value);
                                                    break;

                                                case "RowsHeight":
                                                    UpDownDaysRows.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                // Stored only. The centring itself is done in
                                                // m_TimerAfterXML_Tick, which needs the grid's
                                                // measured width. SetDateControl shows the value on
                                                // CheckDaysCenterX and disables the X up-down while
                                                // it is on.
                                                case "CenterX":
                                                    m_DateControl.m_bCenterX = reader.Value == "true" ? true : false;
                                                    break;

                                                // In SetDateControl, m_bShow decides whether the
                                                // grid and most of its expanders are shown.
                                                case "Visibility":
                                                    m_DateControl.m_bShow = reader.Value == "true" ? true : false;
                                                    break;

                                                case "ShowDayNames":
                                                    m_DateControl.m_bShowDayNames = reader.Value == "true" ? true : false;
                                                    // Product type 1 always shows day names, whatever
                                                    // the file says.
                                                    if(m_nProductType.Equals((byte)1))
                                                        m_DateControl.m_bShowDayNames = true;
                                                    break;

                                                // SetDateControl uses the row-height switch and its
                                                // value only for layout 0.
                                                case "bDayNames_SeparateRowHeight":
                                                    m_DateControl.m_bDayNames_SeparateRowHeight = reader.Value == "true" ? true : false;
                                                    break;

                                                case "dDayNames_SeparateRowHeight":
                                                    UpDownDayNamesRowHeight.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                // Font families are stored as the text from the
                                                // file. Nothing here checks that such a font exists.
                                                case "DayNamesFont":
                                                    m_DateControl.m_strFontFamilyDayNames = reader.Value;
                                                    break;

                                                // Colours of the days grid are written channel by
                                                // channel into the grid's own Color fields.
                                                // SetDateControl later builds the picker brushes
                                                // from them.
                                                case "DayNamesColor":
                                                    m_DateControl.m_colorDayNames.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    break;

                                                // Only the relative size is stored. SetDateControl
                                                // derives the absolute day-name size from it and the
                                                // page height.
                                                case "DayNamesSize":
                                                    m_DateControl.m_dFontSizeDayNamesRel = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "DayNamesBold":
                                                    m_DateControl.m_bBoldDayNames = reader.Value == "true" ? true : false;
                                                    break;

                                                // In SetDateControl, these two switches decide
                                                // whether the single colour picker or the per-day
                                                // pickers are shown.
                                                case "DayNamesColor_LikeNumbers":
                                                    m_DateControl.m_bDayNamesColor_LikeNumbers = reader.Value == "true" ? true : false;
                                                    break;

                                                case "DayNames_SeparateColors":
                                                    m_DateControl.m_bDayNames_SeparateColors = reader.Value == "true" ? true : false;
                                                    break;

                                                // The seven per-day colours share the same parsing,
                                                // one tag per weekday as named in the file.
                                                case "colorDayNames_MO":
                                                    m_DateControl.m_colorDayNames_MO.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_MO.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_MO.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_MO.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    break;

                                                case "colorDayNames_DI":
                                                    m_DateControl.m_colorDayNames_DI.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_DI.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_DI.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_DI.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    break;

                                                case "colorDayNames_MI":
                                                    m_DateControl.m_colorDayNames_MI.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_MI.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_MI.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_MI.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    break;

                                                case "colorDayNames_DO":
                                                    m_DateControl.m_colorDayNames_DO.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_DO.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_DO.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_DO.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    break;

                                                case "colorDayNames_FR":
                                                    m_DateControl.m_colorDayNames_FR.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_FR.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_FR.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_FR.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    break;

                                                case "colorDayNames_SA":
                                                    m_DateControl.m_colorDayNames_SA.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_SA.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_SA.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_SA.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    break;

                                                case "colorDayNames_SO":
                                                    m_DateControl.m_colorDayNames_SO.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_SO.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_SO.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorDayNames_SO.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    break;

                                                case "WorkingDaysFont":
                                                    m_DateControl.m_strFontFamilyWorkingDays = reader.Value;
                                                    break;

                                                case "WorkingDaysColor":
                                                    m_DateControl.m_colorWorkingDays.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorWorkingDays.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorWorkingDays.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorWorkingDays.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    break;

                                                // Only the relative size is stored, as for day
                                                // names.
                                                case "WorkingDaysSize":
                                                    m_DateControl.m_dFontSizeWorkingDaysRel = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "WorkingDaysBold":
                                                    m_DateControl.m_bBoldWorkingDays = reader.Value == "true" ? true : false;
                                                    break;

                                                // SetDateControl ticks the week-number checkbox only
                                                // for layouts 0, 1 and 2.
                                                case "WeekNumbersShow":
                                                    m_DateControl.m_bShowWeekNumbers = reader.Value == "true" ? true : false;
                                                    break;

                                                case "WeekNumbersFont":
                                                    m_DateControl.m_strFontFamilyWeekNumbers = reader.Value;
                                                    break;

                                                case "WeekNumbersColor":
                                                    m_DateControl.m_colorWeekNumbers.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorWeekNumbers.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorWeekNumbers.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorWeekNumbers.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    break;

                                                case "WeekNumbersSize":
                                                    m_DateControl.m_dFontSizeWeekNumbersRel = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "WeekNumbersBold":
                                                    m_DateControl.m_bBoldWeekNumbers = reader.Value == "true" ? true : false;
                                                    break;

                                                // Kept as text. SetDateControl ticks the left or
                                                // right radio only for exactly those two strings.
                                                case "WeekNumbersPosition":
                                                    m_DateControl.m_strWeekNumbersPosition = reader.Value;
                                                    break;

                                                // Stored as given, with no check here.
                                                case "SchoolHolidaysCountryCode":
                                                    m_DateControl.m_strSchoolHolidaysCountryCode = reader.Value;
                                                    break;

                                                // Free-day, school-holiday and special-day colours
                                                // are only stored here. SetDateControl shows them on
                                                // their pickers.
                                                case "FreeDaysColor":
                                                    m_DateControl.m_colorFreeDays.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorFreeDays.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorFreeDays.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorFreeDays.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    break;

                                                case "SchoolHolidaysColor":
                                                    m_DateControl.m_colorSchoolHolidays.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorSchoolHolidays.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorSchoolHolidays.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorSchoolHolidays.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    break;

                                                case "SpecialDaysColor":
                                                    m_DateControl.m_colorSpecialDays.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorSpecialDays.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorSpecialDays.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorSpecialDays.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    break;

                                                // For product type 1, SetDateControl turns both
                                                // options off again, whatever is read here.
                                                case "SaturdaysAsFreedays":
                                                    m_DateControl.m_bSaturdaysAsFreedays = reader.Value == "true" ? true : false;
                                                    break;

                                                case "SundaysAsFreedays":
                                                    m_DateControl.m_bSundaysAsFreedays = reader.Value == "true" ? true : false;
                                                    break;

                                                // In SetDateControl, the layout number selects which
                                                // options and expanders are offered. Convert.ToInt32
                                                // rejects fractional text with FormatException.
                                                case "Layout":
                                                    m_DateControl.m_nLayout = Convert.ToInt32(reader.Value);
                                                    break;

                                                case "Split":
                                                    // The second grid is shown exactly when the first
                                                    // one is split, because both fields receive the same
                                                    // value.
                                                    m_DateControl.m_bSplit = m_DateControl02.m_bShow = reader.Value == "true" ? true : false;
                                                    break;

                                                // Values for the second grid are only stored in its
                                                // fields. SetDateControl02 is called after the loop.
                                                case "PosX02":
                                                    m_DateControl02.m_PosXRel = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "PosY02":
                                                    m_DateControl02.m_PosYRel = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "ZIndex02":
                                                    m_DateControl02.m_nZIndex = Convert.ToInt32(reader.Value);
                                                    break;

                                                case "RotationZ02":
                                                    m_DateControl02.m_ProjectionZ = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "CenterX02":
                                                    m_DateControl02.m_bCenterX = reader.Value == "true" ? true : false;
                                                    break;

                                                // Switches the texts below days on or off.
                                                // SetDateControl shows or hides their settings panel
                                                // to match.
                                                case "TextBelowDays":
                                                    m_DateControl.m_bTextBelowDays = reader.Value == "true" ? true : false;
                                                    break;

                                                case "TextBelowDaysSize":
                                                    m_DateControl.m_dFontSizeTextBelowDaysRel = Convert.ToDouble(reader.Value);
                                                    // The absolute font size scales with page height
                                                    // against a base of 2000. A 1000-high page and a
                                                    // relative size of 40 give 1000 / 2000 × 40 = 20.
                                                    // CanvasPage.Height must already hold the final page
                                                    // size when this runs; a later change of page height
                                                    // does not rescale the value set here. Both the
                                                    // relative and the absolute size are kept.
                                                    m_DateControl.m_dFontSizeTextBelowDays = (CanvasPage.Height / 2000d) * m_DateControl.m_dFontSizeTextBelowDaysRel;
                                                    break;

                                                // The scale and the separate-colour switch are
                                                // stored, and SetDateControl shows them in the
                                                // panel.
                                                case "TextBelowDays_Scale":
                                                    m_DateControl.m_dTextBelowDays_Scale = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "TextBelowDays_FontColorSeparate":
                                                    m_DateControl.m_bTextBelowDays_FontColorSeparate = reader.Value == "true" ? true : false;
                                                    break;
                                                // The separate colour is parsed like the other
                                                // colours. SetDateControl shows its picker only
                                                // while the separate mode is on.
                                                case "colorTextBelowDays_FontColorSeparate":
                                                    m_DateControl.m_colorTextBelowDays_FontColorSeparate.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorTextBelowDays_FontColorSeparate.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorTextBelowDays_FontColorSeparate.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorTextBelowDays_FontColorSeparate.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    break;

                                                // The switch is held by the checkbox, not by a
                                                // field. SetDateControl reads the checkbox and
                                                // applies thickness 0 when it is unticked.
                                                case "ShowMatrixBorder":
                                                    CheckMatrixBorder.IsChecked = reader.Value == "true" ? true : false;
                                                    break;

                                                // Thickness and radius go to up-downs, and
                                                // SetDateControl applies them to the grid.
                                                case "MatrixBorderThickness":
                                                    UpDownMatrixBorderThickness.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "MatrixBorderRadius":
                                                    UpDownMatrixBorderRadius.Value = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "MatrixBorderColor":
                                                    m_DateControl.m_colorBorder.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorBorder.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorBorder.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorBorder.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    // The grid's border and background colours are
                                                    // applied as soon as they are read. The other grid
                                                    // colours are only stored in fields here.
                                                    m_DateControl.SetBorderColor(m_DateControl.m_colorBorder);
                                                    break;

                                                // As with the border, the checkbox holds the switch.
                                                // When it is unticked, SetDateControl later replaces
                                                // the background applied at MatrixBackgroundColor
                                                // with Transparent.
                                                case "ShowMatrixBackground":
                                                    CheckMatrixBackground.IsChecked = reader.Value == "true" ? true : false;
                                                    break;

                                                case "MatrixBackgroundColor":
                                                    m_DateControl.m_colorBackground.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorBackground.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorBackground.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorBackground.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.SetBackgroundColor(m_DateControl.m_colorBackground);
                                                    break;

                                                // The grid's line settings are stored in fields, and
                                                // SetDateControl shows them in the panel.
                                                case "ShowMatrixLinesH":
                                                    m_DateControl.m_bShowLinesH = reader.Value == "true" ? true : false;
                                                    break;

                                                case "MatrixLinesHThickness":
                                                    m_DateControl.m_dLinesHThickness = Convert.ToDouble(reader.Value);
                                                    break;

                                                // Solid and Linear are separate flags.
                                                // SetDateControl sets each radio from its own flag.
                                                case "LinesH_Color_Solid":
                                                    m_DateControl.m_bLinesH_Color_Solid = reader.Value == "true" ? true : false;
                                                    break;

                                                case "LinesH_Color_Linear":
                                                    m_DateControl.m_bLinesH_Color_Linear = reader.Value == "true" ? true : false;
                                                    break;

                                                case "MatrixLinesHColor":
                                                    m_DateControl.m_colorLinesH.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorLinesH.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorLinesH.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorLinesH.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    break;

                                                case "MatrixLinesHColor2":
                                                    m_DateControl.m_colorLinesH2.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorLinesH2.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorLinesH2.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorLinesH2.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    break;

                                                case "ShowMatrixLinesV":
                                                    m_DateControl.m_bShowLinesV = reader.Value == "true" ? true : false;
                                                    break;

                                                case "MatrixLinesVThickness":
                                                    m_DateControl.m_dLinesVThickness = Convert.ToDouble(reader.Value);
                                                    break;

                                                case "LinesV_Color_Solid":
                                                    m_DateControl.m_bLinesV_Color_Solid = reader.Value == "true" ? true : false;
                                                    break;

                                                case "LinesV_Color_Linear":
                                                    m_DateControl.m_bLinesV_Color_Linear = reader.Value == "true" ? true : false;
                                                    break;

                                                case "MatrixLinesVColor":
                                                    m_DateControl.m_colorLinesV.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorLinesV.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorLinesV.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorLinesV.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    break;

                                                case "MatrixLinesVColor2":
                                                    m_DateControl.m_colorLinesV2.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorLinesV2.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorLinesV2.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    m_DateControl.m_colorLinesV2.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    break;

                                                default:
                                                    break;
                                            }
                                        }
                                        // Text values are routed only inside a text element.
                                        // IsTemplate is tested first, so the IsTemplate child
                                        // itself can switch its element on. That child then
                                        // matches no case in the switch below.
                                        if (bText)
                                        {
                                            if (strTagName.Equals("IsTemplate"))
                                            {
                                                bText_IsTemplate = reader.Value == "true" ? true : false;
                                            }
                                            if (bText_IsTemplate)
                                            {
                                                // GetValue is only reached for text elements marked
                                                // as templates. A text element beyond the length of
                                                // ArrayTexts throws IndexOutOfRangeException here. A
                                                // null slot throws at the first member access.
                                                // Either one ends the load.
                                                MyTextControl myText = (MyTextControl)ArrayTexts.GetValue(nArrayIndexText);
                                                // The starting colour does not matter, because every
                                                // colour case below overwrites all four channels
                                                // before use.
                                                Color col = Colors.Transparent;
                                                switch (strTagName)
                                                {
                                                    case "Visibility":
                                                        // The page width is captured together with
                                                        // visibility. A text element without a Visibility
                                                        // child keeps whatever page width it held before.
                                                        myText.Visibility = reader.Value == "true" ? Visibility.Visible : Visibility.Collapsed;
                                                        myText.m_dCanvasPageWidth = CanvasPage.Width;
                                                        break;

                                                    case "PosX":
                                                        myText.m_PosXRel = Convert.ToDouble(reader.Value);
                                                        // PosX is a percentage of page width: 25 on an
                                                        // 800-wide page places the text at 200. Text passes
                                                        // this pixel value to SetPosX, while month thumbs
                                                        // pass the percentage to theirs.
                                                        myText.SetPosX((CanvasPage.Width * myText.m_PosXRel) / 100d);
                                                        break;

                                                    case "PosY":
                                                        myText.m_PosYRel = Convert.ToDouble(reader.Value);
                                                        // PosY is a percentage of page height: 10 on a
                                                        // 1200-high page gives a top of 120. It is stored
                                                        // and applied to the canvas directly.
                                                        myText.m_PosY = (CanvasPage.Height * myText.m_PosYRel) / 100d;
                                                        Canvas.SetTop(myText, myText.m_PosY);
                                                        break;

                                                    // Stored only. Centring of visible texts happens
                                                    // after the loop.
                                                    case "CenterX":
                                                        myText.m_bCenterX = reader.Value == "true" ? true : false;
                                                        break;

                                                    case "IsFreeDaysTextField":
                                                        myText.m_bIsFreeDaysTextField = reader.Value == "true" ? true : false;
                                                        break;

                                                    // Rotation is applied at once. ZIndex waits for
                                                    // SetMyZIndex, like the grid's ZIndex.
                                                    case "RotationZ":
                                                        myText.SetProjectionZ(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "ZIndex":
                                                        myText.m_nZIndex = Convert.ToInt32(reader.Value);
                                                        break;

                                                    // FixedWidth is stored only.
                                                    case "FixedWidth":
                                                        myText.m_bFixedWidth = reader.Value == "true" ? true : false;
                                                        break;

                                                    // Width is passed to SetWidth as stored, with no
                                                    // conversion by page size, unlike the positions and
                                                    // the font size.
                                                    case "Width":
                                                        myText.SetWidth(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "ShowBG":
                                                        // Convert.ToBoolean accepts "true" or "false" in any
                                                        // letter case, with surrounding whitespace. Any
                                                        // other text throws FormatException and ends the
                                                        // load, unlike the comparisons with "true" used
                                                        // elsewhere in this method.
                                                        myText.m_bcolorBackground = Convert.ToBoolean(reader.Value);
                                                        break;

                                                    // col is declared anew for every text value, so the
                                                    // channels of one colour case cannot carry over into
                                                    // another.
                                                    case "BGColor":
                                                        col.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                        col.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                        col.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                        col.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                        myText.SetBGColor(col);
                                                        break;

                                                    // The border switch is stored only. Thickness,
                                                    // colour and radius are applied at once through
                                                    // their setters.
                                                    case "ShowBorder":
                                                        myText.m_bcolorBorder = Convert.ToBoolean(reader.Value);
                                                        break;

                                                    case "BorderThickness":
                                                        myText.SetBorderThickness(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "BorderColor":
                                                        col.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                        col.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                        col.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                        col.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                        myText.SetBorderColor(col);
                                                        break;

                                                    case "BorderRadius":
                                                        myText.SetBorderStrokeRadius(Convert.ToDouble(reader.Value));
                                                        break;

                                                    // The shadow switch and its parameters are each
                                                    // applied at once, through their own setters, in the
                                                    // order they appear in the file.
                                                    case "ShowShadow":
                                                        myText.ShowShadow(Convert.ToBoolean(reader.Value));
                                                        break;

                                                    case "ShadowDepth":
                                                        myText.SetShadowDepth(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "ShadowBlurRadius":
                                                        myText.SetShadowBlurRadius(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "ShadowDirection":
                                                        myText.SetShadowDirection(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "ShadowColor":
                                                        col.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                        col.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                        col.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                        col.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                        myText.SetShadowColor(col);
                                                        break;

                                                    // Stored only. After the loop, ShowMirror is called
                                                    // with this flag for every visible text.
                                                    case "ShowMirror":
                                                        myText.m_bShowMirror = Convert.ToBoolean(reader.Value);
                                                        break;

                                                    // Angle, height, distance and X position of the
                                                    // mirror are applied immediately.
                                                    case "MirrorAngle":
                                                        myText.SetMirrorAngle(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "MirrorHeight":
                                                        myText.SetMirrorHeight(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "MirrorDistance":
                                                        myText.SetMirrorDistance(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "MirrorPosX":
                                                        myText.SetMirrorPosX(Convert.ToDouble(reader.Value));
                                                        break;

                                                    // Commas are replaced by dots before parsing, and
                                                    // values above 100 are capped. "150" stores 100, and
                                                    // "80" stores 80. Values of 100 or less pass
                                                    // unchanged, negative ones included. The string is
                                                    // parsed twice, once for the test and once for the
                                                    // store.
                                                    case "MirrorStrength":
                                                        if (Convert.ToDouble(reader.Value.Replace(",", ".")) > 100)
                                                        {
                                                            myText.m_dMirrorStrength = 100;
                                                        }
                                                        else
                                                        {
                                                            myText.m_dMirrorStrength = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                        }
                                                        // The capped value is both kept in m_dMirrorStrength
                                                        // and applied.
                                                        myText.SetMirrorStrength(myText.m_dMirrorStrength);
                                                        break;

                                                    case "MirrorGradientStop01":
                                                        myText.SetMirrorGradientStop01(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "MirrorGradientStop02":
                                                        myText.SetMirrorGradientStop02(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "Text":
                                                        // IsFreeDaysTextField must come before Text inside
                                                        // the element. If it comes after, the stored text
                                                        // has already been set and the holiday text is not
                                                        // filled in.
                                                        if (!myText.m_bIsFreeDaysTextField)
                                                        {
                                                            myText.SetText(reader.Value, 0);
                                                        }
                                                        else
                                                        {
                                                            // A free-days field ignores the stored text and
                                                            // shows the holidays from GetHolidays4Textfield.
                                                            // When that returns an empty string, a fixed
                                                            // placeholder is shown instead, so the field never
                                                            // ends up empty.
                                                            string strInhalt = GetHolidays4Textfield();
                                                            if (strInhalt.Length < 1)
                                                            {
                                                                strInhalt = "Hier Text einfügen";
                                                            }
                                                            myText.SetText(strInhalt, 0);
                                                        }
                                                        break;

                                                    case "FontSize":
                                                        double dFontSize = Convert.ToDouble(reader.Value);
                                                        // Passes both the absolute size, scaled by page
                                                        // height over 2000 as for the grid, and the stored
                                                        // relative size.
                                                        myText.SetSize((CanvasPage.Height / 2000d) * dFontSize, dFontSize, true);
                                                        break;

                                                    // Bold, italic, underline, alignment and font family
                                                    // are each applied at once, with true as the second
                                                    // argument.
                                                    case "Font_Bold":
                                                        myText.SetBold(Convert.ToBoolean(reader.Value), true);
                                                        break;

                                                    case "Font_Italic":
                                                        myText.SetItalic(Convert.ToBoolean(reader.Value), true);
                                                        break;

                                                    case "Font_Underline":
                                                        myText.SetUnderline(Convert.ToBoolean(reader.Value), true);
                                                        break;

                                                    case "Font_TextAlignment":
                                                        // Enum.Parse is case-sensitive here. A name that is
                                                        // not a TextAlignment member throws
                                                        // ArgumentException and ends the load.
                                                        myText.SetTextAlignment((TextAlignment)Enum.Parse(typeof(TextAlignment), reader.Value), true);
                                                        break;

                                                    case "Font_Family":
                                                        myText.SetFont(reader.Value, true);
                                                        break;

                                                    case "Font_Color":
                                                        col.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                        col.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                        col.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                        col.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                        myText.m_Font_Color = col;
                                                        // The colour is applied at once as a solid colour. A
                                                        // linear gradient can replace it later, when
                                                        // FontLinearGradientEndY is read.
                                                        myText.SetColor(myText.m_Font_Color);
                                                        break;

                                                    // The second colour is stored only. It is used when
                                                    // FontLinearGradientEndY applies a linear gradient.
                                                    case "Font_Color2":
                                                        col.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                        col.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                        col.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                        col.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                        myText.m_Font_Color2 = col;
                                                        break;

                                                    case "Font_Color_Solid":
                                                        myText.m_bFont_Color_Solid = (reader.Value == "true" ? true : false);
                                                        break;

                                                    case "Font_Color_Linear":
                                                        myText.m_bFont_Color_Linear = (reader.Value == "true" ? true : false);
                                                        break;

                                                    case "FontLinearGradientStartX":
                                                        myText.m_FontLinearGradientStartX = Convert.ToDouble(reader.Value);
                                                        break;

                                                    case "FontLinearGradientStartY":
                                                        myText.m_FontLinearGradientStartY = Convert.ToDouble(reader.Value);
                                                        break;

                                                    case "FontLinearGradientEndX":
                                                        myText.m_FontLinearGradientEndX = Convert.ToDouble(reader.Value);
                                                        break;

                                                    case "FontLinearGradientEndY":
                                                        myText.m_FontLinearGradientEndY = Convert.ToDouble(reader.Value);
                                                        // The font colour mode is applied only when EndY is
                                                        // read, using whatever colours, mode flags and
                                                        // gradient points were read before it in the same
                                                        // element. EndY therefore has to be the last of
                                                        // these children; values written after it are stored
                                                        // but not applied by this method. With neither mode
                                                        // flag set, nothing is applied here and the solid
                                                        // colour from Font_Color remains.
                                                        if (myText.m_bFont_Color_Solid)
                                                        {
                                                            myText.SetColor(myText.m_Font_Color);
                                                        }
                                                        else if(myText.m_bFont_Color_Linear)
                                                        {
                                                            myText.SetColorLinearGradient(myText.m_Font_Color , myText.m_Font_Color2 , myText.m_FontLinearGradientStartX , myText.m_FontLinearGradientStartY , myText.m_FontLinearGradientEndX , myText.m_FontLinearGradientEndY);
                                                        }
                                                        break;

                                                    default:
                                                        break;
                                                }
                                            }
                                        }
                                        // Image values follow the text routing: IsTemplate is
                                        // tested first, and values are applied only while the
                                        // template switch is on.
                                        if (bImage)
                                        {
                                            if (strTagName.Equals("IsTemplate"))
                                            {
                                                bImage_IsTemplate = reader.Value == "true" ? true : false;
                                            }
                                            if (bImage_IsTemplate)
                                            {
                                                // Slots are looked up as for text. An index past the
                                                // end of ArrayImages throws and ends the load.
                                                MyImageControl myImage = (MyImageControl)ArrayImages.GetValue(nArrayIndexImage);
                                                switch (strTagName)
                                                {
                                                    case "Visibility":
                                                        // As for text, the page width is recorded only when
                                                        // a Visibility child is present.
                                                        myImage.Visibility = reader.Value == "true" ? Visibility.Visible : Visibility.Collapsed;
                                                        myImage.m_dCanvasPageWidth = CanvasPage.Width;
                                                        break;

                                                    // CenterX and CenterY are stored only. This method
                                                    // does no centring for images.
                                                    case "CenterX":
                                                        myImage.m_bCenterX = reader.Value == "true" ? true : false;
                                                        break;

                                                    case "CenterY":
                                                        myImage.m_bCenterY = reader.Value == "true" ? true : false;
                                                        break;

                                                    // Width and Height are passed to their setters as
                                                    // stored, with no conversion by page size.
                                                    case "Width":
                                                        myImage.SetWidth(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "PosX":
                                                        myImage.m_PosXRel = Convert.ToDouble(reader.Value);
                                                        // Same percentage rule as for text. The pixel value
                                                        // is stored and also set on the canvas at once.
                                                        myImage.m_PosX = (CanvasPage.Width * myImage.m_PosXRel) / 100d;
                                                        Canvas.SetLeft(myImage, myImage.m_PosX);
                                                        break;

                                                    // PosY follows PosX: a percentage of page height,
                                                    // stored and applied as the canvas top.
                                                    case "PosY":
                                                        myImage.m_PosYRel = Convert.ToDouble(reader.Value);
                                                        myImage.m_PosY = (CanvasPage.Height * myImage.m_PosYRel) / 100d;
                                                        Canvas.SetTop(myImage, myImage.m_PosY);
                                                        break;

                                                    // Like most image setters here, rotation is called
                                                    // with false as its second argument.
                                                    case "RotationZ":
                                                        myImage.SetProjectionZ(Convert.ToDouble(reader.Value), false);
                                                        break;

                                                    // The ratio and zoom values are stored only. The
                                                    // integer ones go through Convert.ToInt32, which
                                                    // rejects fractional text with FormatException and
                                                    // ends the load.
                                                    case "KeepImageRatio":
                                                        myImage.m_bKeepImageRatio = Convert.ToBoolean(reader.Value);
                                                        break;

                                                    case "ImageOtherRatioMoveH":
                                                        myImage.m_nImageOtherRatioMoveH = Convert.ToInt32(reader.Value);
                                                        break;

                                                    case "ImageOtherRatioMoveV":
                                                        myImage.m_nImageOtherRatioMoveV = Convert.ToInt32(reader.Value);
                                                        break;

                                                    case "ImageZoom":
                                                        myImage.m_nImageZoom = Convert.ToInt32(reader.Value);
                                                        break;

                                                    case "ImageZoomMoveH":
                                                        myImage.m_nImageZoomMoveH = Convert.ToInt32(reader.Value);
                                                        break;

                                                    case "ImageZoomMoveV":
                                                        myImage.m_nImageZoomMoveV = Convert.ToInt32(reader.Value);
                                                        break;

                                                    case "Height":
                                                        myImage.SetHeight(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "ZIndex":
                                                        myImage.m_nZIndex = Convert.ToInt32(reader.Value);
                                                        break;

                                                    // Skew, rounded corners and stroke each have a
                                                    // switch and parameters. All are applied at once,
                                                    // with false as the second argument.
                                                    case "Skew":
                                                        myImage.ShowSkew(Convert.ToBoolean(reader.Value), false);
                                                        break;

                                                    case "SkewX":
                                                        myImage.SetSkewX(Convert.ToDouble(reader.Value), false);
                                                        break;

                                                    case "SkewY":
                                                        myImage.SetSkewY(Convert.ToDouble(reader.Value), false);
                                                        break;

                                                    case "RoundedCorners":
                                                        myImage.ShowRoundedCorners(Convert.ToBoolean(reader.Value), false);
                                                        break;

                                                    case "StrokeRadius":
                                                        myImage.SetRoundedCorners(Convert.ToDouble(reader.Value), false);
                                                        break;

                                                    case "ShowStroke":
                                                        myImage.ShowStroke(Convert.ToBoolean(reader.Value), false);
                                                        break;

                                                    case "StrokeThickness":
                                                        myImage.SetStrokeThickness(Convert.ToDouble(reader.Value), false);
                                                        break;

                                                    case "StrokeDistance":
                                                        myImage.SetStrokeDistance(Convert.ToDouble(reader.Value), false);
                                                        break;

                                                    // Gray is only a starting value. All four channels
                                                    // are overwritten before SetStrokeColor is called.
                                                    case "StrokeColor":
                                                        Color colorStroke = Colors.Gray;
                                                        colorStroke.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                        colorStroke.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                        colorStroke.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                        colorStroke.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                        myImage.SetStrokeColor(colorStroke);
                                                        break;

                                                    // The frame switch, distance and image path are
                                                    // stored only. Nothing in this method applies them.
                                                    case "ShowFrame":
                                                        myImage.m_bShowFrame = Convert.ToBoolean(reader.Value);
                                                        break;

                                                    case "FrameDistance":
                                                        myImage.m_dFrameDistance = Convert.ToDouble(reader.Value);
                                                        break;

                                                    case "FrameImage":
                                                        myImage.m_strFrameImage = reader.Value;
                                                        break;

                                                    // The shadow switch and its parameters are applied
                                                    // at once.
                                                    case "ShowShadow":
                                                        myImage.ShowShadow(Convert.ToBoolean(reader.Value), false);
                                                        break;

                                                    case "ShadowDepth":
                                                        myImage.SetShadowDepth(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "ShadowBlurRadius":
                                                        myImage.SetShadowBlurRadius(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "ShadowDirection":
                                                        myImage.SetShadowDirection(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "ShadowColor":
                                                        Color colorShadow = Colors.Gray;
                                                        colorShadow.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                        colorShadow.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                        colorShadow.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                        colorShadow.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                        myImage.SetShadowColor(colorShadow);
                                                        break;

                                                    // Stored only. After the loop, ShowMirror is called
                                                    // with this flag for every visible image.
                                                    case "ShowMirror":
                                                        myImage.m_bShowMirror = Convert.ToBoolean(reader.Value);
                                                        break;

                                                    case "MirrorAngle":
                                                        myImage.SetMirrorAngle(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "MirrorHeight":
                                                        myImage.SetMirrorHeight(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "MirrorDistance":
                                                        myImage.SetMirrorDistance(Convert.ToDouble(reader.Value));
                                                        break;

                                                    // Uses the same comma replacement and cap at 100 as
                                                    // for text.
                                                    case "MirrorStrength":
                                                        if (Convert.ToDouble(reader.Value.Replace(",", ".")) > 100)
                                                        {
                                                            myImage.m_dMirrorStrength = 100;
                                                        }
                                                        else
                                                        {
                                                            myImage.m_dMirrorStrength = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                        }
                                                        myImage.SetMirrorStrength(myImage.m_dMirrorStrength);
                                                        break;

                                                    case "MirrorGradientStop01":
                                                        myImage.SetMirrorGradientStop01(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "MirrorGradientStop02":
                                                        myImage.SetMirrorGradientStop02(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "ShowOpacity":
                                                        // ShowOpacity passes the control's current opacity
                                                        // value, and OpacityValue passes the current switch.
                                                        // The two tags can therefore come in either order,
                                                        // and neither one resets the other.
                                                        myImage.SetOpacity(Convert.ToBoolean(reader.Value) , myImage.m_nOpacity);
                                                        break;

                                                    case "OpacityValue":
                                                        myImage.SetOpacity(myImage.m_bOpacity , Convert.ToInt32(reader.Value));
                                                        break;

                                                    // The opacity-mask switch, gradient stops, radii and
                                                    // gradient origin are each applied immediately
                                                    // through their own setters.
                                                    case "ShowOpacityMask":
                                                        myImage.ShowOpacityMask(Convert.ToBoolean(reader.Value));
                                                        break;

                                                    case "OpacityMaskGradientStop01":
                                                        myImage.SetOpacityMaskGradientStop01(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "OpacityMaskGradientStop02":
                                                        myImage.SetOpacityMaskGradientStop02(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "OpacityMaskRadiusX":
                                                        myImage.SetOpacityMaskRadiusX(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "OpacityMaskRadiusY":
                                                        myImage.SetOpacityMaskRadiusY(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "dOpacityGradientOriginX":
                                                        myImage.SetOpacityGradientOriginX(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "dOpacityGradientOriginY":
                                                        myImage.SetOpacityGradientOriginY(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "ShowOpacityBrushImage":
                                                        // The brush image uses the same pairing: the switch
                                                        // keeps the current path, and the path keeps the
                                                        // current switch.
                                                        myImage.ShowOpacityBrushFromImage(Convert.ToBoolean(reader.Value), myImage.m_strOpacityBrushImage);
                                                        break;

                                                    case "OpacityBrushImage":
                                                        myImage.ShowOpacityBrushFromImage(myImage.m_bShowOpacityBrushImage, reader.Value);
                                                        break;

                                                    case "OpacityBrushImageOwn":
                                                        string strImagePath = reader.Value;
                                                        // An own brush image is applied only when three
                                                        // things hold: its path is longer than one
                                                        // character, the brush-image switch has already been
                                                        // read as on, and the file exists on the regular
                                                        // file system (File.Exists, not the isolated store).
                                                        // Otherwise the tag is ignored without any log
                                                        // entry.
                                                        if (strImagePath.Length > 1 && myImage.m_bShowOpacityBrushImage && File.Exists(strImagePath))
                                                        {
                                                            myImage.ShowOpacityBrushFromImageOwn(strImagePath);
                                                        }
                                                        break;

                                                    // The transparent-border switch and its parameters
                                                    // are applied at once, again with false as the
                                                    // second argument.
                                                    case "ShowTransparentBorder":
                                                        myImage.ShowTransparentBorder(Convert.ToBoolean(reader.Value) , false);
                                                        break;

                                                    case "TransparentBorder_Deepth":
                                                        myImage.SetTransparentBorder_Deepth(Convert.ToDouble(reader.Value), false);
                                                        break;

                                                    case "TransparentBorder_Abstufung":
                                                        myImage.SetTransparentBorder_Abstufung(Convert.ToDouble(reader.Value), false);
                                                        break;

                                                    case "TransparentBorder_Rundung":
                                                        myImage.SetTransparentBorder_Rundung(Convert.ToDouble(reader.Value), false);
                                                        break;


                                                    default:
                                                        break;
                                                }
                                            }
                                        }
                                        if (bRectangle)
                                        {
                                            // Unlike text and image, rectangles are applied
                                            // whether or not they carry an IsTemplate child, and
                                            // GetValue runs on every value inside the element.
                                            // More rectangle elements than slots in
                                            // ArrayRectangles throw IndexOutOfRangeException and
                                            // end the load. The same holds for month thumbs and
                                            // lines below.
                                            MyRectangleControl myRectangle = (MyRectangleControl)ArrayRectangles.GetValue(nArrayIndexRectangle);
                                            switch (strTagName)
                                            {
                                                case "Visibility":
                                                    // Rectangles record both page width and height
                                                    // together with visibility. Without a Visibility
                                                    // child, they keep the previous page size.
                                                    myRectangle.Visibility = reader.Value == "true" ? Visibility.Visible : Visibility.Collapsed;
                                                    myRectangle.m_dCanvasPageWidth = CanvasPage.Width;
                                                    myRectangle.m_dCanvasPageHeight = CanvasPage.Height;
                                                    break;

                                                // Stored only. No rectangle centring happens in this
                                                // method.
                                                case "CenterX":
                                                    myRectangle.m_bCenterX = reader.Value == "true" ? true : false;
                                                    break;

                                                // Width and Height are passed to their setters as
                                                // stored, without page scaling.
                                                case "Width":
                                                    myRectangle.SetWidth(Convert.ToDouble(reader.Value));
                                                    break;

                                                case "Height":
                                                    myRectangle.SetHeight(Convert.ToDouble(reader.Value));
                                                    break;

                                                // The position follows the percentage rule of the
                                                // other objects and is applied to the canvas at
                                                // once.
                                                case "PosX":
                                                    myRectangle.m_PosXRel = Convert.ToDouble(reader.Value);
                                                    myRectangle.m_PosX = (CanvasPage.Width * myRectangle.m_PosXRel) / 100d;
                                                    Canvas.SetLeft(myRectangle, myRectangle.m_PosX);
                                                    break;

                                                case "PosY":
                                                    myRectangle.m_PosYRel = Convert.ToDouble(reader.Value);
                                                    myRectangle.m_PosY = (CanvasPage.Height * myRectangle.m_PosYRel) / 100d;
                                                    Canvas.SetTop(myRectangle, myRectangle.m_PosY);
                                                    break;

                                                case "RotationZ":
                                                    myRectangle.SetProjectionZ(Convert.ToDouble(reader.Value));
                                                    break;

                                                // Stored for SetMyZIndex after the loop.
                                                case "ZIndex":
                                                    myRectangle.m_nZIndex = Convert.ToInt32(reader.Value);
                                                    break;

                                                // Each colour tag builds its own local Color from
                                                // Gray and overwrites all four channels.
                                                case "BGColor":
                                                    Color col = Colors.Gray;
                                                    col.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    myRectangle.SetBGColor(col);
                                                    break;

                                                // The stroke switch and its parameters are applied
                                                // immediately.
                                                case "ShowStroke":
                                                    myRectangle.ShowStroke(Convert.ToBoolean(reader.Value));
                                                    break;

                                                case "StrokeThickness":
                                                    myRectangle.SetStrokeThickness(Convert.ToDouble(reader.Value));
                                                    break;

                                                case "StrokeRadius":
                                                    myRectangle.SetStrokeRadius(Convert.ToDouble(reader.Value));
                                                    break;

                                                case "StrokeColor":
                                                    Color col_stroke = Colors.Gray;
                                                    col_stroke.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col_stroke.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col_stroke.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col_stroke.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    myRectangle.SetStrokeColor(col_stroke);
                                                    break;

                                                // Switch and path use the same pairing as for
                                                // images. Rectangles have no tag for an own brush
                                                // image.
                                                case "ShowOpacityBrushImage":
                                                    myRectangle.ShowOpacityBrushFromImage(Convert.ToBoolean(reader.Value), myRectangle.m_strOpacityBrushImage);
                                                    break;

                                                case "OpacityBrushImage":
                                                    myRectangle.ShowOpacityBrushFromImage(myRectangle.m_bShowOpacityBrushImage, reader.Value);
                                                    break;

                                                default:
                                                    break;
                                            }
                                        }
                                        if (bMonthThumb)
                                        {
                                            // Declared for every text node inside a month thumb,
                                            // and shared by its colour cases.
                                            Color col = Colors.Gray;
                                            // A null slot here throws at the first member access
                                            // and ends the load, whereas the pass after the loop
                                            // stops quietly at a null slot.
                                            MyMonthThumbControl myMonthThumb = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(nMonthThumbIndex);
                                            switch (strTagName)
                                            {
                                                // As for rectangles, the page width and height are
                                                // captured only when the Visibility child is
                                                // present.
                                                case "Visibility":
                                                    myMonthThumb.Visibility = reader.Value == "true" ? Visibility.Visible : Visibility.Collapsed;
                                                    myMonthThumb.m_dCanvasPageWidth = CanvasPage.Width;
                                                    myMonthThumb.m_dCanvasPageHeight = CanvasPage.Height;
                                                    break;

                                                case "PosX":
                                                    myMonthThumb.m_PosXRel = Convert.ToDouble(reader.Value);
                                                    // This SetPosX receives the stored percentage, not
                                                    // pixels. The same call is repeated after the read
                                                    // loop, once the page size is captured.
                                                    myMonthThumb.SetPosX(myMonthThumb.m_PosXRel);
                                                    break;

                                                // Stored for SetMyZIndex after the loop.
                                                case "ZIndex":
                                                    myMonthThumb.m_nZIndex = Convert.ToInt32(reader.Value);
                                                    break;

                                                // PosY is handed to SetPosY as the stored
                                                // percentage, the same way as PosX.
                                                case "PosY":
                                                    myMonthThumb.m_PosYRel = Convert.ToDouble(reader.Value);
                                                    myMonthThumb.SetPosY(myMonthThumb.m_PosYRel);
                                                    break;

                                                case "Month":
                                                    // The stored month is ignored. The tag only triggers
                                                    // taking the window's current m_nMonth, with a month
                                                    // below 1 raised to 1. Without a Month child, the
                                                    // thumb keeps whatever month it held before.
                                                    if(m_nMonth < 1) myMonthThumb.m_nMonth = 1;
                                                    else myMonthThumb.m_nMonth = m_nMonth;
                                                    break;

                                                case "Year":
                                                    // The stored year is ignored in the same way. Only
                                                    // the presence of the tag copies the window's
                                                    // m_nYear.
                                                    myMonthThumb.m_nYear = m_nYear;
                                                    break;

                                                // The thumb's layout is stored only.
                                                case "Layout":
                                                    myMonthThumb.m_nLayout = Convert.ToInt32(reader.Value);
                                                    break;

                                                case "ColumnWidth":
                                                    // The relative width is kept in the field and also
                                                    // handed to the setter directly.
                                                    myMonthThumb.m_dColumnWidthRel = Convert.ToDouble(reader.Value);
                                                    myMonthThumb.SetColumnWidth(Convert.ToDouble(reader.Value));
                                                    break;

                                                // RowHeight follows ColumnWidth: it is kept as a
                                                // relative value and also passed to the setter.
                                                case "RowHeight":
                                                    myMonthThumb.m_dRowHeightRel = Convert.ToDouble(reader.Value);
                                                    myMonthThumb.SetRowHeight(Convert.ToDouble(reader.Value));
                                                    break;

                                                // Title settings are stored in fields only. Among
                                                // them, only the title size is also scaled by page
                                                // height.
                                                case "ShowYear":
                                                    myMonthThumb.m_bShowYear = Convert.ToBoolean(reader.Value);
                                                    break;

                                                case "TitelAlignment":
                                                    // The alignment is parsed case-sensitively by member
                                                    // name. An unknown name throws ArgumentException and
                                                    // ends the load.
                                                    myMonthThumb.m_TitelAlignment = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), reader.Value);
                                                    break;

                                                case "FontFamilyTitel":
                                                    myMonthThumb.m_strFontFamilyTitel = reader.Value;
                                                    break;

                                                case "BoldTitel":
                                                    myMonthThumb.m_bBoldTitel = Convert.ToBoolean(reader.Value);
                                                    break;

                                                case "colorTitel":
                                                    col.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    myMonthThumb.m_colorTitel = col;
                                                    break;

                                                case "FontSizeTitel":
                                                    myMonthThumb.m_dFontSizeTitelRel = Convert.ToDouble(reader.Value);
                                                    // Scaled by page height over 2000, as in the grid: a
                                                    // 1600-high page and a relative size of 50 give 40.
                                                    myMonthThumb.m_dFontSizeTitel = (CanvasPage.Height / 2000d) * myMonthThumb.m_dFontSizeTitelRel;
                                                    break;

                                                // Day-name, working-day and week-number settings of
                                                // the thumb are stored the same way. Fonts are kept
                                                // as text, switches go through Convert.ToBoolean,
                                                // colours are parsed into channels, and sizes are
                                                // scaled by page height over 2000.
                                                case "ShowDayNames":
                                                    myMonthThumb.m_bShowDayNames = Convert.ToBoolean(reader.Value);
                                                    break;

                                                case "FontFamilyDayNames":
                                                    myMonthThumb.m_strFontFamilyDayNames = reader.Value;
                                                    break;

                                                case "BoldDayNames":
                                                    myMonthThumb.m_bBoldDayNames = Convert.ToBoolean(reader.Value);
                                                    break;

                                                case "colorDayNames":
                                                    col.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    myMonthThumb.m_colorDayNames = col;
                                                    break;

                                                // Example: a page 2000 high keeps the relative size
                                                // as it is, so 30 stays 30, and a page 1000 high
                                                // halves it to 15.
                                                case "FontSizeDayNames":
                                                    myMonthThumb.m_dFontSizeDayNamesRel = Convert.ToDouble(reader.Value);
                                                    myMonthThumb.m_dFontSizeDayNames = (CanvasPage.Height / 2000d) * myMonthThumb.m_dFontSizeDayNamesRel;
                                                    break;

                                                case "FontFamilyWorkingDays":
                                                    myMonthThumb.m_strFontFamilyWorkingDays = reader.Value;
                                                    break;

                                                case "BoldWorkingDays":
                                                    myMonthThumb.m_bBoldWorkingDays = Convert.ToBoolean(reader.Value);
                                                    break;

                                                case "colorWorkingDays":
                                                    col.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    myMonthThumb.m_colorWorkingDays = col;
                                                    break;


                                                case "FontSizeWorkingDays":
                                                    myMonthThumb.m_dFontSizeWorkingDaysRel = Convert.ToDouble(reader.Value);
                                                    myMonthThumb.m_dFontSizeWorkingDays = (CanvasPage.Height / 2000d) * myMonthThumb.m_dFontSizeWorkingDaysRel;
                                                    break;

                                                case "FontFamilyWeekNumbers":
                                                    myMonthThumb.m_strFontFamilyWeekNumbers = reader.Value;
                                                    break;

                                                case "ShowWeekNumbers":
                                                    myMonthThumb.m_bShowWeekNumbers = Convert.ToBoolean(reader.Value);
                                                    break;

                                                case "BoldWeekNumbers":
                                                    myMonthThumb.m_bBoldWeekNumbers = Convert.ToBoolean(reader.Value);
                                                    break;

                                                case "colorWeekNumbers":
                                                    col.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    myMonthThumb.m_colorWeekNumbers = col;
                                                    break;

                                                case "FontSizeWeekNumbers":
                                                    myMonthThumb.m_dFontSizeWeekNumbersRel = Convert.ToDouble(reader.Value);
                                                    myMonthThumb.m_dFontSizeWeekNumbers = (CanvasPage.Height / 2000d) * myMonthThumb.m_dFontSizeWeekNumbersRel;
                                                    break;

                                                // Free-day, public-holiday and school-holiday
                                                // settings are stored only. This method does not
                                                // apply them directly.
                                                case "colorFreeDays":
                                                    col.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    myMonthThumb.m_colorFreeDays = col;
                                                    break;

                                                case "SaturdaysAsFreedays":
                                                    myMonthThumb.m_bSaturdaysAsFreedays = Convert.ToBoolean(reader.Value);
                                                    break;

                                                case "SundaysAsFreedays":
                                                    myMonthThumb.m_bSundaysAsFreedays = Convert.ToBoolean(reader.Value);
                                                    break;

                                                case "PublicHolidays":
                                                    myMonthThumb.m_bPublicHolidays = Convert.ToBoolean(reader.Value);
                                                    break;


                                                // Region names and codes are kept as text, without
                                                // checks.
                                                case "PublicHolidaysStaat":
                                                    myMonthThumb.m_strPublicHolidaysStaat = reader.Value;
                                                    break;


                                                case "PublicHolidaysCountry":
                                                    myMonthThumb.m_strPublicHolidaysCountry = reader.Value;
                                                    break;

                                                case "colorBackgroundPublicHolidays":
                                                    col.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    myMonthThumb.m_colorBackgroundPublicHolidays = col;
                                                    break;

                                                case "BackgroundPublicHolidays":
                                                    myMonthThumb.m_bcolorBackgroundPublicHolidays = Convert.ToBoolean(reader.Value);
                                                    break;

                                                case "SchoolHolidays":
                                                    myMonthThumb.m_bSchoolHolidays = Convert.ToBoolean(reader.Value);
                                                    break;

                                                case "SchoolHolidaysCountry":
                                                    myMonthThumb.m_strSchoolHolidaysCountry = reader.Value;
                                                    break;

                                                case "SchoolHolidaysCountryCode":
                                                    myMonthThumb.m_strSchoolHolidaysCountryCode = reader.Value;
                                                    break;

                                                case "colorSchoolHolidays":
                                                    col.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    myMonthThumb.m_colorSchoolHolidays = col;
                                                    break;

                                                case "colorBackgroundSchoolHolidays":
                                                    col.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    myMonthThumb.m_colorBackgroundSchoolHolidays = col;
                                                    break;

                                                case "BackgroundSchoolHolidays":
                                                    myMonthThumb.m_bcolorBackgroundSchoolHolidays = Convert.ToBoolean(reader.Value);
                                                    break;

                                                default:
                                                    break;
                                            }
                                        }
                                        if (bLine)
                                        {
                                            MyLineControl myLine = (MyLineControl)ArrayLines.GetValue(nArrayIndexLine);
                                            switch (strTagName)
                                            {
                                                // As for rectangles, the page width and height are
                                                // captured together with visibility.
                                                case "Visibility":
                                                    myLine.Visibility = reader.Value == "true" ? Visibility.Visible : Visibility.Collapsed;
                                                    myLine.m_dCanvasPageWidth = CanvasPage.Width;
                                                    myLine.m_dCanvasPageHeight = CanvasPage.Height;
                                                    break;

                                                // Length and Thickness are passed to their setters
                                                // as stored, without page scaling.
                                                case "Length":
                                                    myLine.SetLength(Convert.ToDouble(reader.Value));
                                                    break;

                                                case "Thickness":
                                                    myLine.SetThickness(Convert.ToDouble(reader.Value));
                                                    break;

                                                // The position uses the percentage rule and is
                                                // applied to the canvas at once.
                                                case "PosX":
                                                    myLine.m_PosXRel = Convert.ToDouble(reader.Value);
                                                    myLine.m_PosX = (CanvasPage.Width * myLine.m_PosXRel) / 100d;
                                                    Canvas.SetLeft(myLine, myLine.m_PosX);
                                                    break;

                                                case "PosY":
                                                    myLine.m_PosYRel = Convert.ToDouble(reader.Value);
                                                    myLine.m_PosY = (CanvasPage.Height * myLine.m_PosYRel) / 100d;
                                                    Canvas.SetTop(myLine, myLine.m_PosY);
                                                    break;

                                                case "RotationZ":
                                                    myLine.SetProjectionZ(Convert.ToDouble(reader.Value));
                                                    break;

                                                case "ZIndex":
                                                    myLine.m_nZIndex = Convert.ToInt32(reader.Value);
                                                    break;

                                                // In the line pass after the loop, these two flags
                                                // choose between a solid background and a linear
                                                // gradient.
                                                case "Color_Solid":
                                                    myLine.m_bColor_Solid = (reader.Value == "true" ? true : false);
                                                    break;

                                                case "Color_Linear":
                                                    myLine.m_bColor_Linear = (reader.Value == "true" ? true : false);
                                                    break;

                                                case "BGColor01":
                                                    Color col1 = Colors.Gray;
                                                    col1.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col1.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col1.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col1.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    // Line colours are only stored here. They are
                                                    // applied after the read loop, according to the
                                                    // solid or linear flag.
                                                    myLine.m_colorBackground1 = col1;
                                                    break;

                                                // The second colour is used only by the linear case
                                                // after the loop.
                                                case "BGColor02":
                                                    Color col2 = Colors.Gray;
                                                    col2.A = Byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col2.R = Byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col2.G = Byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                    col2.B = Byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                    myLine.m_colorBackground2 = col2;
                                                    break;

                                                default:
                                                    break;
                                            }
                                        }
                                        // Ends the Text case. Each Text node is offered to every
                                        // section whose flag is set.
                                        break;

                                    // Closing a section only clears its flag. The index counters
                                    // and strTagName are kept, so the next element of the same
                                    // kind moves on to the next slot.
                                    case XmlNodeType.EndElement:
                                        if (reader.Name.Equals("background"))
                                        {
                                            bBackground = false;
                                        }
                                        else if (reader.Name.Equals("days"))
                                        {
                                            bDays = false;
                                        }
                                        else if (reader.Name.Equals("text"))
                                        {
                                            bText = false;
                                        }
                                        else if (reader.Name.Equals("image"))
                                        {
                                            bImage = false;
                                        }
                                        else if (reader.Name.Equals("rectangle"))
                                        {
                                            bRectangle = false;
                                        }
                                        else if (reader.Name.Equals("MonthThumb"))
                                        {
                                            bMonthThumb = false;
                                        }
                                        else if (reader.Name.Equals("line"))
                                        {
                                            bLine = false;
                                        }
                                        break;

                                    // Declarations, comments, whitespace, CDATA and processing
                                    // instructions arrive here and change nothing.
                                    default:
                                        break;
                                }
                            }

                            // These redraw steps run only when the whole file was read without an
                            // exception. After an error, the controls keep the values applied up
                            // to the failing tag, but none of the steps from here on run.
                            SetBackgroundColor(false, false);

                            // Redraw order: the page background and its border first, then both
                            // date grids, then the passes for each object kind, with z-order last.
                            DrawBG_Border();

                            // SetDateControl copies the grid fields read above into the panel and
                            // finishes with the grid's SetDates. SetDateControl02 then runs for
                            // the second grid.
                            SetDateControl(false);
                            SetDateControl02(false);

                            foreach (MyTextControl myText in ArrayTexts)
                            {
                                // Hidden texts are skipped entirely: they are neither centred nor
                                // given initial values.
                                if (myText.Visibility.Equals(Visibility.Visible))
                                {
                                    // Centring is skipped for product type 12 and whenever the
                                    // text is at least as wide as the page. Example: a page 800
                                    // wide and a text 300 wide give dPosX = 250, m_PosXRel =
                                    // 31.25, and the up-down control shows Convert.ToInt32(31.25)
                                    // = 31. Convert.ToInt32 rounds halves to the even neighbour,
                                    // so 12.5 shows as 12.
                                    if (myText.m_bCenterX && !m_nProductType.Equals((byte)12))
                                    {
                                        if (CanvasPage.Width > myText.m_dRTB_Width)
                                        {
                                            double dPosX = (CanvasPage.Width - myText.m_dRTB_Width) / 2d;
                                            myText.m_PosXRel = ((dPosX / CanvasPage.Width) * 100d);
                                            // UpDownTextPosX is a single control. When several
                                            // texts are centred, it ends up showing the value of
                                            // the last one in ArrayTexts.
                                            UpDownTextPosX.Value = Convert.ToInt32(myText.m_PosXRel);
                                            // SetPosX receives the pixel offset, as in the PosX
                                            // case of the read loop.
                                            myText.SetPosX(dPosX);
                                        }
                                    }
                                    // Runs for every visible text, centred or not, and passes only
                                    // the page width.
                                    myText.SetInitialValues(CanvasPage.Width);

                                    if (myText.Visibility.Equals(Visibility.Visible))
                                    {
                                        // Applies the mirror switch that the ShowMirror tag
                                        // stored.
                                        myText.ShowMirror(myText.m_bShowMirror);
                                    }
                                }
                            }
                            // Every line is set up, whether visible or not. When neither colour
                            // flag is set, no colour is applied.
                            foreach (MyLineControl myLine in ArrayLines)
                            {
                                myLine.SetInitialValues(CanvasPage.Width, CanvasPage.Height);

                                // Solid is tested first, so a line with both flags set gets the
                                // solid colour.
                                if (myLine.m_bColor_Solid)
                                {
                                    myLine.SetBGColor(myLine.m_colorBackground1);
                                }
                                else if(myLine.m_bColor_Linear)
                                {
                                    myLine.SetBGColorLinearGradient(myLine.m_colorBackground1, myLine.m_colorBackground2);
                                }
                            }
                            foreach (MyMonthThumbControl myMonthThumb in ArrayMonthThumbs)
                            {
                                // The first empty slot ends the month-thumb pass, so thumbs must
                                // fill the array from slot 0 without gaps. Any thumb after a null
                                // is neither positioned nor dated. The text, line and image passes
                                // have no such check, so each of those arrays must be fully
                                // populated; a null there throws and skips the steps that follow.
                                if (myMonthThumb == null)
                                {
                                    break;
                                }
                                myMonthThumb.SetPosX(myMonthThumb.m_PosXRel);
                                myMonthThumb.SetPosY(myMonthThumb.m_PosYRel);
                                // The dates are built from the year and month taken in the Month
                                // and Year cases, which means the window's values, not the file's.
                                myMonthThumb.SetDates(myMonthThumb.m_nYear , myMonthThumb.m_nMonth);
                            }
                            // Every image receives the page size. The mirror is refreshed only for
                            // visible images.
                            foreach (MyImageControl myImage in ArrayImages)
                            {
                                // Images receive both page width and height, while texts receive
                                // only the width.
                                myImage.SetInitialValues(CanvasPage.Width, CanvasPage.Height);
                                if (myImage.Visibility.Equals(Visibility.Visible))
                                {
                                    myImage.ShowMirror(myImage.m_bShowMirror, true);
                                }
                            }

                            // Runs last, so that every control's m_nZIndex read from the file is
                            // already in place.
                            SetMyZIndex(false);
                        }
                        catch (Exception ex)
                        {
                            // The message names the last section opened and the last element name
                            // seen, which together locate the failing value.
                            AddError("GetVorgabenFromXML:\n" + strElement + " / " + strTagName, ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached for failures outside the read loop, such as opening the isolated store
                // or the file, or creating the reader. No section context exists at that point.
                AddError("GetVorgabenFromXML", ex.Message);
            }
            m_bUpdateControlsRunning = false;
        }
    }
}
