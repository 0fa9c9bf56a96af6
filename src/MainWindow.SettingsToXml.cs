/*
 * Turns the current design on screen into XML text through an XmlWriter supplied by the caller.
 * The values come from three places: the arrays of placed controls, fields of the window and its
 * two day-grid controls, and the live input controls of the side panels. The saved file therefore
 * reflects what those controls hold at the moment of the call. Every value becomes element text:
 * flags as lowercase true or false, numbers through culture-dependent ToString calls, and colours
 * through Color.ToString. Saving also changes live state, because empty text boxes are collapsed
 * and the second day grid's range can be reset along the way.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using System.Windows.Markup;
using System.Xaml;
using System.Management;
using System.Xml;
using WinSCP;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Resources;
using System.Windows.Media.Effects; 

using PdfSharp.Drawing;
using PdfSharp.Pdf;

using ICSharpCode.SharpZipLib.Zip;

namespace Designer
{
    public partial class MainWindow : System.Windows.Window
    {
       /// <summary>
       /// Writes the whole page design as XML child elements of the writer's current element, one
       /// group per kind of object, in this fixed order: images, rectangles, lines, stamps, clip
       /// art, texts, month thumbs, background, days. Any exception ends the write at the point it
       /// was raised, is shown in a message box and is rethrown, so the caller stops and reports
       /// it instead of finishing the partly written document as if it were complete.
       /// </summary>
       private void WriteSettings(System.Xml.XmlWriter writer)
        {
            // Each group is passed to the writer as it is built. So when an exception leaves this
            // block, the writer already holds every element written so far, including start
            // elements that were never closed.
            try
            {
                // IMAGES
                bool bVisible = false;
                // The images element is written only when at least one image is visible. If every
                // image is collapsed, no images element appears at all.
                foreach (MyImageControl img in ArrayImages)
                {
                    // Only the Visible state counts here. An image in the Hidden state fails this
                    // test just like a collapsed one, so a list made only of hidden and collapsed
                    // images produces no images element.
                    if (img.Visibility.Equals(System.Windows.Visibility.Visible))
                    {
                        // One visible image is enough to decide. bVisible is reset and reused
                        // later for the stamp and clip art scans.
                        bVisible = true;
                        break;
                    }
                }
                // When this test fails, nothing about images is written at all, not even the
                // collapsed entries that would otherwise hold their slots.
                if (bVisible)
                {
                    writer.WriteStartElement("images");

                    // Once any image is visible, every entry in ArrayImages gets an image element,
                    // collapsed ones included, so the positions in the file match the positions in
                    // the array.
                    foreach (MyImageControl img in ArrayImages)
                    {
                        // Each image element opened here is closed either in the collapsed branch
                        // just below or by the WriteEndElement at the end of the loop body.
                        writer.WriteStartElement("image");
                        // A collapsed image is written with only Visibility set to false and no
                        // other settings, which keeps its place in the sequence.
                        if (img.Visibility.Equals(System.Windows.Visibility.Collapsed))
                        {
                            writer.WriteElementString("Visibility", "false");
                            // The element is closed before continue. Without this close, the next
                            // image element would be nested inside this one.
                            writer.WriteEndElement();
                            continue;
                        }
                        // Only Collapsed was tested above, so an image in the Hidden state also
                        // reaches this line and is saved as visible.
                        writer.WriteElementString("Visibility", "true");
                        // Flags use a ternary rather than bool.ToString(), which would give "True"
                        // and "False"; the file uses lowercase throughout.
                        writer.WriteElementString("CenterX", img.m_bCenterX ? "true" : "false");
                        writer.WriteElementString("CenterY", img.m_bCenterY ? "true" : "false");
                        // "0.0" rounds to one decimal place, so 12.345 is stored as "12.3". Both
                        // the number format and the decimal separator come from the current
                        // culture.
                        writer.WriteElementString("Width", img.m_WidthRel.ToString("0.0"));
                        // KeepImageRatio sits between Width and Height in the element order, and
                        // as a flag it needs no number format.
                        writer.WriteElementString("KeepImageRatio", img.m_bKeepImageRatio ? "true" : "false");
                        writer.WriteElementString("Height", img.m_HeightRel.ToString("0.0"));
                        writer.WriteElementString("PosX", img.m_PosXRel.ToString("0.0"));
                        writer.WriteElementString("PosY", img.m_PosYRel.ToString("0.0"));
                        // The element is named RotationZ, but its value comes from m_ProjectionZ.
                        // The same pairing is used for rectangles, lines, stamps, clip art and
                        // texts.
                        writer.WriteElementString("RotationZ", img.m_ProjectionZ.ToString("0.0"));
                        // The z-index is an integer, so it is written with no format string and no
                        // decimal separator.
                        writer.WriteElementString("ZIndex", img.m_nZIndex.ToString());
                        writer.WriteElementString("SkewX", img.m_dSkewX.ToString("0.0"));
                        writer.WriteElementString("SkewY", img.m_dSkewY.ToString("0.0"));

                        // The stroke values are written whether ShowStroke is true or false.
                        // Switching the stroke off therefore keeps its last thickness, distance,
                        // radius and colour in the file.
                        writer.WriteElementString("ShowStroke", img.m_bShowStroke ? "true" : "false");
                        writer.WriteElementString("StrokeThickness", img.m_dStrokeThickness.ToString("0.0"));
                        writer.WriteElementString("StrokeDistance", img.m_dStrokeDistance.ToString("0.0"));
                        writer.WriteElementString("StrokeRadius", img.m_dStrokeRadius.ToString("0.0"));
                        // Color.ToString() gives the colour as hex text with alpha first, for
                        // example #FF000000 for opaque black.
                        writer.WriteElementString("StrokeColor", img.m_StrokeColor.ToString());

                        // The frame flag, distance and image name are written together and, as
                        // with the stroke, the values are kept when the frame is off.
                        writer.WriteElementString("ShowFrame", img.m_bShowFrame ? "true" : "false");
                        // FrameDistance and OpacityValue are written with a plain ToString() and
                        // no "0.0" format, so they keep their full precision.
                        writer.WriteElementString("FrameDistance", img.m_dFrameDistance.ToString());
                        // FrameImage is a string written as it is; a null or empty string yields
                        // an element with no text.
                        writer.WriteElementString("FrameImage", img.m_strFrameImage);

                        // The shadow group follows the stroke pattern: first the flag, then depth,
                        // blur, direction and colour, all written whatever the flag says.
                        writer.WriteElementString("ShowShadow", img.m_bShowShadow ? "true" : "false");
                        writer.WriteElementString("ShadowDepth", img.m_dShadowDepth.ToString("0.0"));
                        // ShadowBlurRadius takes its value from m_dBlurRadius, so the element name
                        // and the field name differ here.
                        writer.WriteElementString("ShadowBlurRadius", img.m_dBlurRadius.ToString("0.0"));
                        writer.WriteElementString("ShadowDirection", img.m_dShadowDirection.ToString("0.0"));
                        writer.WriteElementString("ShadowColor", img.m_ShadowColor.ToString());

                        // The six mirror numbers after the flag are rounded to one decimal place,
                        // so a gradient stop of 0.34 is saved as 0.3.
                        writer.WriteElementString("ShowMirror", img.m_bShowMirror ? "true" : "false");
                        writer.WriteElementString("MirrorAngle", img.m_dMirrorAngle.ToString("0.0"));
                        writer.WriteElementString("MirrorHeight", img.m_dMirrorHeight.ToString("0.0"));
                        writer.WriteElementString("MirrorDistance", img.m_dMirrorDistance.ToString("0.0"));
                        writer.WriteElementString("MirrorStrength", img.m_dMirrorStrength.ToString("0.0"));
                        writer.WriteElementString("MirrorGradientStop01", img.m_dMirrorGradientStop01.ToString("0.0"));
                        writer.WriteElementString("MirrorGradientStop02", img.m_dMirrorGradientStop02.ToString("0.0"));

                        // ShowOpacity comes from m_bOpacity and OpacityValue from m_nOpacity.
                        // These element names do not follow the field names the way their
                        // neighbours do, so a reader has to map them one by one.
                        writer.WriteElementString("ShowOpacity", img.m_bOpacity ? "true" : "false");
                        writer.WriteElementString("OpacityValue", img.m_nOpacity.ToString());

                        // The mask flag is followed by two gradient stops and two radii, each
                        // rounded to one decimal place like the other image numbers.
                        writer.WriteElementString("ShowOpacityMask", img.m_bShowOpacityMask ? "true" : "false");
                        writer.WriteElementString("OpacityMaskGradientStop01", img.m_dOpacityMaskGradientStop01.ToString("0.0"));
                        writer.WriteElementString("OpacityMaskGradientStop02", img.m_dOpacityMaskGradientStop02.ToString("0.0"));
                        writer.WriteElementString("OpacityMaskRadiusX", img.m_dOpacityMaskRadiusX.ToString("0.0"));
                        writer.WriteElementString("OpacityMaskRadiusY", img.m_dOpacityMaskRadiusY.ToString("0.0"));
                        // These two element names start with "d", unlike their neighbours. A
                        // reader has to look for the same names.
                        writer.WriteElementString("dOpacityGradientOriginX", img.m_dOpacityGradientOriginX.ToString("0.0"));
                        writer.WriteElementString("dOpacityGradientOriginY", img.m_dOpacityGradientOriginY.ToString("0.0"));

                        // Both brush image strings are written even when ShowOpacityBrushImage is
                        // false, and neither is checked for being empty.
                        writer.WriteElementString("ShowOpacityBrushImage", img.m_bShowOpacityBrushImage ? "true" : "false");
                        writer.WriteElementString("OpacityBrushImage", img.m_strOpacityBrushImage);
                        writer.WriteElementString("OpacityBrushImageOwn", img.m_strOpacityBrushImageOwn);

                        // The three transparent-border element names repeat the field names after
                        // the m_d prefix, spelling included, so a reader has to use exactly these
                        // names.
                        writer.WriteElementString("ShowTransparentBorder", img.m_bShowTransparentBorder ? "true" : "false");
                        writer.WriteElementString("TransparentBorder_Deepth", img.m_dTransparentBorder_Deepth.ToString("0.0"));
                        writer.WriteElementString("TransparentBorder_Abstufung", img.m_dTransparentBorder_Abstufung.ToString("0.0"));
                        writer.WriteElementString("TransparentBorder_Rundung", img.m_dTransparentBorder_Rundung.ToString("0.0"));

                        // Closes the image element that was opened for a non-collapsed image at
                        // the top of the loop body.
                        writer.WriteEndElement();
                    }

                    // Closes the images element. This line is reached only inside the bVisible
                    // branch, so it always pairs with the start element written there.
                    writer.WriteEndElement();
                }


                // RECTANGLES
                writer.WriteStartElement("rectangles");

                // Unlike the images element, the rectangles element is written in every case, so a
                // design with no rectangles still gets an empty rectangles element. Entries are
                // not tested for null, and a null entry would throw at the Visibility read and end
                // the write in the catch block.
                foreach (MyRectangleControl rect in ArrayRectangles)
                {
                    writer.WriteStartElement("rectangle");

                    // As with images, a collapsed rectangle keeps its slot but saves nothing
                    // except Visibility set to false.
                    if (rect.Visibility.Equals(System.Windows.Visibility.Collapsed))
                    {
                        writer.WriteElementString("Visibility", "false");
						// Closing here before continue keeps each collapsed rectangle as its own
						// sibling element instead of a parent of the next one.
						writer.WriteEndElement();                        
                        continue;
                    }
                        
                    // Once the collapsed case is handled, only Visible and Hidden remain: Visible
                    // gives true and Hidden gives false.
                    writer.WriteElementString("Visibility", rect.Visibility.Equals(System.Windows.Visibility.Visible) ? "true" : "false");

                    // Rectangles store only a horizontal centring flag; no CenterY element is
                    // written for them.
                    writer.WriteElementString("CenterX", rect.m_bCenterX ? "true" : "false");

                    // Rectangle, line, stamp, clip art and month thumb values use ToString() with
                    // no format, so they keep full precision in the current culture's number
                    // format.
                    writer.WriteElementString("Width", rect.m_WidthRel.ToString());
                    writer.WriteElementString("Height", rect.m_HeightRel.ToString());
                    writer.WriteElementString("PosX", rect.m_PosXRel.ToString());
                    writer.WriteElementString("PosY", rect.m_PosYRel.ToString());
                    writer.WriteElementString("RotationZ", rect.m_ProjectionZ.ToString());
                    writer.WriteElementString("ZIndex", rect.m_nZIndex.ToString());
                    // BGColor is taken from m_colorBackground1. Rectangles write one background
                    // colour, while lines further down write two.
                    writer.WriteElementString("BGColor", rect.m_colorBackground1.ToString());
                    // Stroke settings are written whatever ShowStroke says, so they stay in the
                    // file while the stroke is switched off.
                    writer.WriteElementString("ShowStroke", rect.m_bShowStroke ? "true" : "false");
                    writer.WriteElementString("StrokeThickness", rect.m_dStrokeThickness.ToString());
                    writer.WriteElementString("StrokeRadius", rect.m_dStrokeRadius.ToString());
                    writer.WriteElementString("StrokeColor", rect.m_StrokeColor.ToString());

                    // Rectangles write a single opacity brush image string. The images above also
                    // write an OpacityBrushImageOwn.
                    writer.WriteElementString("ShowOpacityBrushImage", rect.m_bShowOpacityBrushImage ? "true" : "false");
                    writer.WriteElementString("OpacityBrushImage", rect.m_strOpacityBrushImage);

                    writer.WriteEndElement();
                }

                // Closes the rectangles element opened before the loop, whether or not the loop
                // wrote any entries.
                writer.WriteEndElement();


                // LINES
                writer.WriteStartElement("lines");

                // Lines have no collapsed shortcut, so every entry is written with all its
                // settings, visible or not. A hidden line therefore keeps its length, colours and
                // position in the file. As with rectangles, entries are not tested for null.
                foreach (MyLineControl line in ArrayLines)
                {
                    writer.WriteStartElement("line");

                    // Collapsed and Hidden both give false here, because the test checks for
                    // Visible only.
                    writer.WriteElementString("Visibility", line.Visibility.Equals(System.Windows.Visibility.Visible) ? "true" : "false");

                    // Lines store a length and a thickness rather than a width and a height.
                    writer.WriteElementString("Length", line.m_LengthRel.ToString());
                    writer.WriteElementString("Thickness", line.m_ThicknessRel.ToString());
                    writer.WriteElementString("PosX", line.m_PosXRel.ToString());
                    writer.WriteElementString("PosY", line.m_PosYRel.ToString());
                    writer.WriteElementString("RotationZ", line.m_ProjectionZ.ToString());
                    writer.WriteElementString("ZIndex", line.m_nZIndex.ToString());
                    // Both colours are written whatever Color_Solid and Color_Linear say, so a
                    // solid line still carries its second colour.
                    writer.WriteElementString("BGColor01", line.m_colorBackground1.ToString());
                    writer.WriteElementString("BGColor02", line.m_colorBackground2.ToString());
                    writer.WriteElementString("Color_Solid", line.m_bColor_Solid ? "true" : "false");
                    writer.WriteElementString("Color_Linear", line.m_bColor_Linear ? "true" : "false");
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();


                // STAMPS
                bVisible = false;
                // The scan stops at the first null. A visible stamp that sits after a null entry
                // is not found, and when no visible stamp comes before the first null, the stamps
                // element is left out entirely.
                foreach (MyImageControl img in ArrayStamps)
                {
                    if (img == null)
                        break;
                    if (img.Visibility.Equals(System.Windows.Visibility.Visible))
                    {
                        bVisible = true;
                        break;
                    }
                }
                if (bVisible)
                {
                    // The stamps element is opened only when the scan found a visible stamp, and
                    // the end element at the bottom of this branch pairs with it.
                    writer.WriteStartElement("stamps");

                    foreach (MyImageControl img in ArrayStamps)
                    {
                        // The loop stops at the first null entry, so nothing after a gap in the
                        // array is saved.
                        if (img == null)
                            break;
                        // Unlike images and rectangles, collapsed stamps are skipped completely.
                        // Saved stamps are therefore not numbered by their place in ArrayStamps.
                        if (img.Visibility.Equals(System.Windows.Visibility.Collapsed))
                            continue;
                        // Each stamp element is opened only after the null and collapsed tests, so
                        // skipped entries leave no element behind.
                        writer.WriteStartElement("stamp");
                        // Collapsed entries never reach this line, so the value is true for
                        // Visible stamps and false for Hidden ones.
                        writer.WriteElementString("Visibility", img.Visibility.Equals(System.Windows.Visibility.Visible) ? "true" : "false");
                        // Stamps save a width but no height and no centring flags.
                        writer.WriteElementString("Width", img.m_WidthRel.ToString());
                        writer.WriteElementString("PosX", img.m_PosXRel.ToString());
                        writer.WriteElementString("PosY", img.m_PosYRel.ToString());
                        writer.WriteElementString("RotationZ", img.m_ProjectionZ.ToString());
                        writer.WriteElementString("ZIndex", img.m_nZIndex.ToString());
                        // The stamp colour goes through Color.ToString() like the other colours,
                        // while the character and the font family that follow are plain strings
                        // written as they are.
                        writer.WriteElementString("colorStamp", img.m_colorStamp.ToString());
                        writer.WriteElementString("StampChar", img.m_strStampChar);
                        writer.WriteElementString("StampFontFamily", img.m_strStampFontFamily);

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }


                // CLIPARTS
                bVisible = false;
                // This is the same scan as for stamps: the first null ends it, and only the
                // Visible state counts.
                foreach (MyClipArtControl img in ArrayClipArts)
                {
                    if (img == null)
                        break;
                    if (img.Visibility.Equals(System.Windows.Visibility.Visible))
                    {
                        bVisible = true;
                        break;
                    }
                }
                if (bVisible)
                {
                    writer.WriteStartElement("cliparts");

                    foreach (MyClipArtControl img in ArrayClipArts)
                    {
                        // Collapsed clip art is skipped completely, and the first null entry ends
                        // the list.
                        if (img == null)
                            break;
                        if (img.Visibility.Equals(System.Windows.Visibility.Collapsed))
                            continue;
                        // Clip art elements are opened only after the null and collapsed tests,
                        // matching the stamp rules, so Hidden clip art is written with Visibility
                        // false.
                        writer.WriteStartElement("clipart");
                        writer.WriteElementString("Visibility", img.Visibility.Equals(System.Windows.Visibility.Visible) ? "true" : "false");
                        // Like stamps, clip art stores only a width, with no height.
                        writer.WriteElementString("Width", img.m_WidthRel.ToString());
                        writer.WriteElementString("PosX", img.m_PosXRel.ToString());
                        writer.WriteElementString("PosY", img.m_PosYRel.ToString());
                        writer.WriteElementString("RotationZ", img.m_ProjectionZ.ToString());
                        writer.WriteElementString("ZIndex", img.m_nZIndex.ToString());
                        // Content is a string written as it is. XmlWriter escapes characters such
                        // as < and & in element text, so markup inside it stays text.
                        writer.WriteElementString("Content", img.m_strContent);

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }



                // TEXTS
                writer.WriteStartElement("texts");

                // The texts element is written in every case, even when the first entry is null
                // and no text element follows it.
                foreach (MyTextControl txt in ArrayTexts)
                {
                    // A null entry ends the list, so texts placed after it in ArrayTexts are not
                    // saved.
                    if (txt == null)
                        break;
                    
                    // A text box with no text is collapsed on screen as well, so saving changes
                    // the live design and saves the box as not visible.
                    if(txt.TheTextBox.Text.Length<1)
                        txt.Visibility = System.Windows.Visibility.Collapsed;
                        
                    // The element is opened after the collapse step, so the Visibility value
                    // written next already reflects that step.
                    writer.WriteStartElement("text");
                    // An empty box collapsed just above is saved as false. A box with text that
                    // was already collapsed or hidden is saved as false too.
                    writer.WriteElementString("Visibility", txt.Visibility.Equals(System.Windows.Visibility.Visible) ? "true" : "false");
                    
                    writer.WriteElementString("IsFreeDaysTextField", txt.m_bIsFreeDaysTextField ? "true" : "false");

                    writer.WriteElementString("CenterX", txt.m_bCenterX ? "true" : "false");

                    // Texts mix number formats: position, rotation and most effect values use
                    // "0.0", while Width below uses plain ToString().
                    writer.WriteElementString("PosX", txt.m_PosXRel.ToString("0.0"));
                    writer.WriteElementString("PosY", txt.m_PosYRel.ToString("0.0"));
                    writer.WriteElementString("RotationZ", txt.m_ProjectionZ.ToString("0.0"));
                    writer.WriteElementString("ZIndex", txt.m_nZIndex.ToString());
                    writer.WriteElementString("FixedWidth", txt.m_bFixedWidth ? "true" : "false");
                    // Width keeps full precision even though its neighbours are rounded, and it is
                    // written whatever FixedWidth says.
                    writer.WriteElementString("Width", txt.m_WidthRel.ToString());
                    // The background and border values are written whether their flags are on or
                    // off. BorderRadius takes its value from m_dStrokeRadius.
                    writer.WriteElementString("ShowBG", txt.m_bcolorBackground ? "true" : "false");
                    writer.WriteElementString("BGColor", txt.m_colorBackground.ToString());
                    writer.WriteElementString("ShowBorder", txt.m_bcolorBorder ? "true" : "false");
                    writer.WriteElementString("BorderThickness", txt.m_dBorderThickness.ToString("0.0"));
                    writer.WriteElementString("BorderColor", txt.m_colorBorder.ToString());
                    writer.WriteElementString("BorderRadius", txt.m_dStrokeRadius.ToString("0.0"));

                    writer.WriteElementString("ShowShadow", txt.m_bShowShadow ? "true" : "false");
                    writer.WriteElementString("ShadowDepth", txt.m_dShadowDepth.ToString("0.0"));
                    writer.WriteElementString("ShadowBlurRadius", txt.m_dBlurRadius.ToString("0.0"));
                    writer.WriteElementString("ShadowDirection", txt.m_dShadowDirection.ToString("0.0"));
                    writer.WriteElementString("ShadowColor", txt.m_ShadowColor.ToString());

                    // Texts write a MirrorPosX that images do not have; the other mirror element
                    // names match the image ones.
                    writer.WriteElementString("ShowMirror", txt.m_bShowMirror ? "true" : "false");
                    writer.WriteElementString("MirrorAngle", txt.m_dMirrorAngle.ToString("0.0"));
                    writer.WriteElementString("MirrorHeight", txt.m_dMirrorHeight.ToString("0.0"));
                    writer.WriteElementString("MirrorDistance", txt.m_dMirrorDistance.ToString("0.0"));
                    writer.WriteElementString("MirrorPosX", txt.m_dMirrorPosX.ToString("0.0"));
                    writer.WriteElementString("MirrorStrength", txt.m_dMirrorStrength.ToString("0.0"));
                    writer.WriteElementString("MirrorGradientStop01", txt.m_dMirrorGradientStop01.ToString("0.0"));
                    writer.WriteElementString("MirrorGradientStop02", txt.m_dMirrorGradientStop02.ToString("0.0"));
                    
                    // The text is written unchanged, spaces included, and the writer escapes
                    // markup characters. The text below days is handled differently, with each
                    // space replaced by a marker.
                    writer.WriteElementString("Text", txt.TheTextBox.Text);

                    // The font size comes from m_dFontSizeRel and is rounded to one decimal place,
                    // so 10.26 is saved as 10.3.
                    writer.WriteElementString("FontSize", txt.m_dFontSizeRel.ToString("0.0"));

                    writer.WriteElementString("Font_Bold", txt.m_bFont_Bold ? "true" : "false");
                    writer.WriteElementString("Font_Italic", txt.m_bFont_Italic ? "true" : "false");
                    writer.WriteElementString("Font_Underline", txt.m_bFont_Underline ? "true" : "false");
                    // The alignment is written in its ToString() text form, so a reader has to
                    // parse that same text back.
                    writer.WriteElementString("Font_TextAlignment", txt.m_Font_TextAlignment.ToString());
                    writer.WriteElementString("Font_Family", txt.m_strFont_Family);

                    // Both font colours are written along with the Solid and Linear flags, so the
                    // second colour is kept even when the font is solid.
                    writer.WriteElementString("Font_Color", txt.m_Font_Color.ToString());
                    writer.WriteElementString("Font_Color2", txt.m_Font_Color2.ToString());

                    writer.WriteElementString("Font_Color_Solid", txt.m_bFont_Color_Solid ? "true" : "false");
                    writer.WriteElementString("Font_Color_Linear", txt.m_bFont_Color_Linear ? "true" : "false");

                    // The four gradient coordinates are rounded to one decimal place, so 0.33 is
                    // saved as 0.3.
                    writer.WriteElementString("FontLinearGradientStartX", txt.m_FontLinearGradientStartX.ToString("0.0"));
                    writer.WriteElementString("FontLinearGradientStartY", txt.m_FontLinearGradientStartY.ToString("0.0"));
                    writer.WriteElementString("FontLinearGradientEndX", txt.m_FontLinearGradientEndX.ToString("0.0"));
                    writer.WriteElementString("FontLinearGradientEndY", txt.m_FontLinearGradientEndY.ToString("0.0"));

                    writer.WriteEndElement();
                }

                // Closes the texts element opened before the loop.
                writer.WriteEndElement();


                // MONTHTHUMBS
                writer.WriteStartElement("MonthThumbs");

                // bib counts the entries looked at, but nothing in this method reads it.
                byte bib = 0;
                // MonthThumbs has no visibility pre-scan. The element is always written, the first
                // null ends the list, and hidden or collapsed thumbs are written in full.
                foreach (MyMonthThumbControl thumb in ArrayMonthThumbs)
                {
                    bib++;
                    if (thumb == null)
                        break;
                    writer.WriteStartElement("MonthThumb");
                    // Only Visible gives true; Hidden and Collapsed thumbs both give false.
                    writer.WriteElementString("Visibility", thumb.Visibility.Equals(System.Windows.Visibility.Visible) ? "true" : "false");
                    // Thumbs save position and z-index but no RotationZ, unlike most other
                    // objects.
                    writer.WriteElementString("PosX", thumb.m_PosXRel.ToString());
                    writer.WriteElementString("PosY", thumb.m_PosYRel.ToString());
                    writer.WriteElementString("ZIndex", thumb.m_nZIndex.ToString());
                    // Only a Visible thumb writes its own m_nMonth and m_nYear; Hidden and
                    // Collapsed thumbs both take the else branch.
                    if (thumb.Visibility.Equals(System.Windows.Visibility.Visible))
                    {
                        // The thumb's own month is written as stored, with no lower bound, unlike
                        // the window value in the else branch.
                        writer.WriteElementString("Month", thumb.m_nMonth.ToString());
                        writer.WriteElementString("Year", thumb.m_nYear.ToString());
                    }
                    else
                    {
                        // A hidden thumb does not store its own month and year; it takes the
                        // window's month and year instead. A month below 1 is written as "1", so
                        // the saved month is always at least 1.
                        if (m_nMonth >= 1)
                            writer.WriteElementString("Month", m_nMonth.ToString());
                        else
                            writer.WriteElementString("Month", "1");
                        // The window's year is written as it is, with no range check.
                        writer.WriteElementString("Year", m_nYear.ToString());
                    }
                    // Layout is an integer and is written with no format.
                    writer.WriteElementString("Layout", thumb.m_nLayout.ToString());

                    // ColumnWidth and RowHeight come from the Rel fields at full precision.
                    writer.WriteElementString("ColumnWidth", thumb.m_dColumnWidthRel.ToString());
                    writer.WriteElementString("RowHeight", thumb.m_dRowHeightRel.ToString());

                    // The title elements keep the spelling Titel from the field names, so a reader
                    // has to match that spelling exactly.
                    writer.WriteElementString("ShowYear", thumb.m_bShowYear ? "true" : "false");
                    // The title alignment is written in its ToString() text form, like the text
                    // alignment of text boxes.
                    writer.WriteElementString("TitelAlignment", thumb.m_TitelAlignment.ToString());
                    writer.WriteElementString("FontFamilyTitel", thumb.m_strFontFamilyTitel);
                    writer.WriteElementString("BoldTitel", thumb.m_bBoldTitel ? "true" : "false");
                    writer.WriteElementString("colorTitel", thumb.m_colorTitel.ToString());
                    writer.WriteElementString("FontSizeTitel", thumb.m_dFontSizeTitelRel.ToString());

                    // Day names, working days and week numbers each get a font family, a bold
                    // flag, a colour and a size. Day names and week numbers also get a show flag.
                    writer.WriteElementString("ShowDayNames", thumb.m_bShowDayNames ? "true" : "false");
                    writer.WriteElementString("FontFamilyDayNames", thumb.m_strFontFamilyDayNames);
                    writer.WriteElementString("BoldDayNames", thumb.m_bBoldDayNames ? "true" : "false");
                    writer.WriteElementString("colorDayNames", thumb.m_colorDayNames.ToString());
                    writer.WriteElementString("FontSizeDayNames", thumb.m_dFontSizeDayNamesRel.ToString());

                    writer.WriteElementString("FontFamilyWorkingDays", thumb.m_strFontFamilyWorkingDays);
                    writer.WriteElementString("BoldWorkingDays", thumb.m_bBoldWorkingDays ? "true" : "false");
                    writer.WriteElementString("colorWorkingDays", thumb.m_colorWorkingDays.ToString());
                    writer.WriteElementString("FontSizeWorkingDays", thumb.m_dFontSizeWorkingDaysRel.ToString());

                    writer.WriteElementString("FontFamilyWeekNumbers", thumb.m_strFontFamilyWeekNumbers);
                    writer.WriteElementString("ShowWeekNumbers", thumb.m_bShowWeekNumbers ? "true" : "false");
                    writer.WriteElementString("BoldWeekNumbers", thumb.m_bBoldWeekNumbers ? "true" : "false");
                    writer.WriteElementString("colorWeekNumbers", thumb.m_colorWeekNumbers.ToString());
                    writer.WriteElementString("FontSizeWeekNumbers", thumb.m_dFontSizeWeekNumbersRel.ToString());

                    // Thumbs save only a colour for free days, followed by the Saturday and Sunday
                    // flags.
                    writer.WriteElementString("colorFreeDays", thumb.m_colorFreeDays.ToString());

                    writer.WriteElementString("SaturdaysAsFreedays", thumb.m_bSaturdaysAsFreedays ? "true" : "false");
                    writer.WriteElementString("SundaysAsFreedays", thumb.m_bSundaysAsFreedays ? "true" : "false");

                    writer.WriteElementString("PublicHolidays", thumb.m_bPublicHolidays ? "true" : "false");

                    // When public holidays are off, the country is saved as "n" in place of the
                    // stored country. The same rule applies to school holidays further down.
                    string pcountry = thumb.m_bPublicHolidays ? thumb.m_strPublicHolidaysCountry : "n";

                    writer.WriteElementString("PublicHolidaysCountry", pcountry);
                    // PublicHolidaysStaat is written from the field even when public holidays are
                    // off; only the country is replaced by "n".
                    writer.WriteElementString("PublicHolidaysStaat", thumb.m_strPublicHolidaysStaat);

                    // The background flag and the background colour for public holidays are both
                    // written whatever the flag says.
                    writer.WriteElementString("BackgroundPublicHolidays", thumb.m_bcolorBackgroundPublicHolidays ? "true" : "false");
                    writer.WriteElementString("colorBackgroundPublicHolidays", thumb.m_colorBackgroundPublicHolidays.ToString());

                    writer.WriteElementString("SchoolHolidays", thumb.m_bSchoolHolidays ? "true" : "false");

                    pcountry = thumb.m_bSchoolHolidays ? thumb.m_strSchoolHolidaysCountry : "n";

                    writer.WriteElementString("SchoolHolidaysCountry", pcountry);
                    // The school holiday colour and background colour are written whatever the
                    // SchoolHolidays flag says.
                    writer.WriteElementString("colorSchoolHolidays", thumb.m_colorSchoolHolidays.ToString());

                    writer.WriteElementString("BackgroundSchoolHolidays", thumb.m_bcolorBackgroundSchoolHolidays ? "true" : "false");
                    writer.WriteElementString("colorBackgroundSchoolHolidays", thumb.m_colorBackgroundSchoolHolidays.ToString());

                    writer.WriteEndElement();
                }
                // Closes the MonthThumbs element, which is written even when ArrayMonthThumbs
                // starts with a null.
                writer.WriteEndElement();


                // BACKGROUND
                writer.WriteStartElement("background");
                // The page background's two colours come from window fields, not from a panel
                // control.
                writer.WriteElementString("Color1", m_colorBG01.ToString());
                writer.WriteElementString("Color2", m_colorBG02.ToString());
                // IsChecked is a nullable bool, and .Value throws when it is null, which sends the
                // write into the catch block. The same holds for every .Value read on a check box
                // or up-down control below.
                writer.WriteElementString("Solid", RadioBackgroundSolid.IsChecked.Value ? "true" : "false");
                // Each background mode is written as its own flag from its own radio button, so
                // the file holds one element per mode rather than a single mode value.
                writer.WriteElementString("LinearGradient", RadioBackgroundLinearGradient.IsChecked.Value ? "true" : "false");
                writer.WriteElementString("RadialGradient", RadioBackgroundRadialGradient.IsChecked.Value ? "true" : "false");
                // The gradient start, end, centre and radius values are read straight from the
                // panel controls' Value properties at the moment of saving.
                writer.WriteElementString("LinearGradientStartX", LinearGradientStartX.Value.ToString());
                writer.WriteElementString("LinearGradientStartY", LinearGradientStartY.Value.ToString());
                writer.WriteElementString("LinearGradientEndX", LinearGradientEndX.Value.ToString());
                writer.WriteElementString("LinearGradientEndY", LinearGradientEndY.Value.ToString());
                writer.WriteElementString("RadialGradientCenterX", RadialGradientCenterX.Value.ToString());
                writer.WriteElementString("RadialGradientCenterY", RadialGradientCenterY.Value.ToString());
                writer.WriteElementString("RadialGradientRadiusX", RadialGradientRadiusX.Value.ToString());
                writer.WriteElementString("RadialGradientRadiusY", RadialGradientRadiusY.Value.ToString());
                // Image and pattern are two more mode flags, written after the gradient numbers
                // rather than next to the other three mode flags.
                writer.WriteElementString("BackgroundImage", RadioBackgroundImage.IsChecked.Value ? "true" : "false");
                writer.WriteElementString("BackgroundPattern", RadioBackgroundPattern.IsChecked.Value ? "true" : "false");
                // The pattern image name comes from m_strBGpatternImage and is written whatever
                // the pattern flag says.
                writer.WriteElementString("BackgroundPatternImage", m_strBGpatternImage);
                writer.WriteElementString("BGImageTransparenz", BGImageTransparenz.Value.ToString());
                // BGImagePosX and BGImagePosY come from the horizontal and vertical section
                // sliders, so the element names and the control names differ.
                writer.WriteElementString("BGImagePosX", SliderBGImageSectionH.Value.ToString());
                writer.WriteElementString("BGImagePosY", SliderBGImageSectionV.Value.ToString());
                // The border flag, width and colour come from a check box, an up-down control and
                // a window field, in that order.
                writer.WriteElementString("BackgroundBorder", CheckBackgroundBorder.IsChecked.Value ? "true" : "false");
                writer.WriteElementString("BG_BorderWidth", UpDownBG_BorderWidth.Value.ToString());
                writer.WriteElementString("BG_BorderColor", m_colorBG_Border.ToString());
                writer.WriteEndElement();
                


                // DAYS
                writer.WriteStartElement("days");
                // The day grid's position, rotation, skew and sizes are read from the panel's
                // up-down controls, not from m_DateControl.
                writer.WriteElementString("PosX", UpDownDaysPosX.Value.ToString());
                writer.WriteElementString("PosY", UpDownDaysPosY.Value.ToString());
                // The day grid's settings come partly from the up-down controls and partly from
                // m_DateControl fields. Changing either side changes what is saved.
                writer.WriteElementString("ZIndex", m_DateControl.m_nZIndex.ToString());
                writer.WriteElementString("RotationZ", UpDownDaysRotationZ.Value.ToString());
                writer.WriteElementString("SkewX", UpDownDaysSkewX.Value.ToString());
                writer.WriteElementString("SkewY", UpDownDaysSkewY.Value.ToString());
                // ColumnsWidth comes from UpDownDaysColumns and RowsHeight from UpDownDaysRows, so
                // the element names and the control names differ.
                writer.WriteElementString("ColumnsWidth", UpDownDaysColumns.Value.ToString());
                
                writer.WriteElementString("Column1Width", UpDownDaysColumn1Width.Value.ToString());
                // AdditionalColumns is read from UpDownDays_NumberOfZusatzspalten.
                writer.WriteElementString("AdditionalColumns", UpDownDays_NumberOfZusatzspalten.Value.ToString());
                
                writer.WriteElementString("RowsHeight", UpDownDaysRows.Value.ToString());
                writer.WriteElementString("CenterX", m_DateControl.m_bCenterX ? "true" : "false");
                
                // Visibility here comes from m_DateControl.m_bShow, not from a control's
                // Visibility property as in the other groups.
                writer.WriteElementString("Visibility", m_DateControl.m_bShow ? "true" : "false");
                writer.WriteElementString("ShowDayNames", m_DateControl.m_bShowDayNames ? "true" : "false");

                // The flag is a field of m_DateControl, but the height value on the next line is
                // read from UpDownDayNamesRowHeight. These two element names keep their b and d
                // prefixes, unlike most elements.
                writer.WriteElementString("bDayNames_SeparateRowHeight", m_DateControl.m_bDayNames_SeparateRowHeight ? "true" : "false");
                writer.WriteElementString("dDayNames_SeparateRowHeight", UpDownDayNamesRowHeight.Value.ToString());

                // Tagesnamen / Wochentage
                writer.WriteElementString("DayNamesFont", m_DateControl.m_strFontFamilyDayNames);
                // The day name colour and size come from m_DateControl; the size is the Rel field
                // at full precision.
                writer.WriteElementString("DayNamesColor", m_DateControl.m_colorDayNames.ToString());
                writer.WriteElementString("DayNamesSize", m_DateControl.m_dFontSizeDayNamesRel.ToString());
                writer.WriteElementString("DayNamesBold", m_DateControl.m_bBoldDayNames ? "true" : "false");

                // Both flags and all seven colours below are written whatever the flags say.
                writer.WriteElementString("DayNamesColor_LikeNumbers", m_DateControl.m_bDayNamesColor_LikeNumbers ? "true" : "false");
                writer.WriteElementString("DayNames_SeparateColors", m_DateControl.m_bDayNames_SeparateColors ? "true" : "false");

                // There is one colour per weekday, and each element name ends in the same
                // two-letter suffix as its field.
                writer.WriteElementString("colorDayNames_MO", m_DateControl.m_colorDayNames_MO.ToString());
                writer.WriteElementString("colorDayNames_DI", m_DateControl.m_colorDayNames_DI.ToString());
                writer.WriteElementString("colorDayNames_MI", m_DateControl.m_colorDayNames_MI.ToString());
                writer.WriteElementString("colorDayNames_DO", m_DateControl.m_colorDayNames_DO.ToString());
                writer.WriteElementString("colorDayNames_FR", m_DateControl.m_colorDayNames_FR.ToString());
                writer.WriteElementString("colorDayNames_SA", m_DateControl.m_colorDayNames_SA.ToString());
                writer.WriteElementString("colorDayNames_SO", m_DateControl.m_colorDayNames_SO.ToString());

                // Arbeitstage
                writer.WriteElementString("WorkingDaysFont", m_DateControl.m_strFontFamilyWorkingDays);
                // The working day font, colour, size and bold flag all come from m_DateControl
                // fields.
                writer.WriteElementString("WorkingDaysColor", m_DateControl.m_colorWorkingDays.ToString());
                writer.WriteElementString("WorkingDaysSize", m_DateControl.m_dFontSizeWorkingDaysRel.ToString());
                writer.WriteElementString("WorkingDaysBold", m_DateControl.m_bBoldWorkingDays ? "true" : "false");

                // Wochennummern
                writer.WriteElementString("WeekNumbersShow", m_DateControl.m_bShowWeekNumbers ? "true" : "false");
                // The week number font, colour, size and bold flag are written whatever
                // WeekNumbersShow says.
                writer.WriteElementString("WeekNumbersFont", m_DateControl.m_strFontFamilyWeekNumbers);
                writer.WriteElementString("WeekNumbersColor", m_DateControl.m_colorWeekNumbers.ToString());
                writer.WriteElementString("WeekNumbersSize", m_DateControl.m_dFontSizeWeekNumbersRel.ToString());
                writer.WriteElementString("WeekNumbersBold", m_DateControl.m_bBoldWeekNumbers ? "true" : "false");

                // The week number position is a string and is written as it is.
                writer.WriteElementString("WeekNumbersPosition", m_DateControl.m_strWeekNumbersPosition);

                // Freie Tage
                writer.WriteElementString("FreeDaysColor", m_DateControl.m_colorFreeDays.ToString());


                // Schulferien
                writer.WriteElementString("SchoolHolidaysColor", m_DateControl.m_colorSchoolHolidays.ToString());


                // Andere Tage
                writer.WriteElementString("SpecialDaysColor", m_DateControl.m_colorSpecialDays.ToString());

                // These are the day grid's own Saturday and Sunday flags, separate from the month
                // thumbs' flags of the same names.
                writer.WriteElementString("SaturdaysAsFreedays", m_DateControl.m_bSaturdaysAsFreedays ? "true" : "false");
                writer.WriteElementString("SundaysAsFreedays", m_DateControl.m_bSundaysAsFreedays ? "true" : "false");

                // Layout is written as an integer.
                writer.WriteElementString("Layout", m_DateControl.m_nLayout.ToString());

                // Tagesaufteilung
                writer.WriteElementString("Split", m_DateControl.m_bSplit ? "true" : "false");
                // These values for the second grid are written even when Split is false.
                writer.WriteElementString("PosX02", m_DateControl02.m_PosXRel.ToString());
                writer.WriteElementString("PosY02", m_DateControl02.m_PosYRel.ToString());
                writer.WriteElementString("ZIndex02", m_DateControl02.m_nZIndex.ToString());
                writer.WriteElementString("RotationZ02", m_DateControl02.m_ProjectionZ.ToString());
                writer.WriteElementString("CenterX02", m_DateControl02.m_bCenterX ? "true" : "false");

                // These are the size, scale and colour settings for text below days. The lines of
                // text themselves are written day by day in the loops below.
                writer.WriteElementString("TextBelowDays", m_DateControl.m_bTextBelowDays ? "true" : "false");
                writer.WriteElementString("TextBelowDaysSize", m_DateControl.m_dFontSizeTextBelowDaysRel.ToString());
                writer.WriteElementString("TextBelowDays_Scale", m_DateControl.m_dTextBelowDays_Scale.ToString());
                writer.WriteElementString("TextBelowDays_FontColorSeparate", m_DateControl.m_bTextBelowDays_FontColorSeparate ? "true" : "false");
                writer.WriteElementString("colorTextBelowDays_FontColorSeparate", m_DateControl.m_colorTextBelowDays_FontColorSeparate.ToString());

                // s1 to s4 collect the dates for working, free, special and school holiday days
                // across both loops below, so days from the second grid are added after those from
                // the first.
                string s1 = "";
                string s2 = "";
                string s3 = "";
                string s4 = "";
                
                // bMock and sIsText are overwritten before each read, so their starting values
                // never reach the file.
                byte bMock = 100;
                string sIsText = "";
                
                // color and s10 are scratch values reused for each day in both loops.
                Color color = Colors.Transparent;
                string s10 = "";

                // Walks the first day grid over zero-based day indices from m_nFirstDay - 1 up to
                // m_nLastDay - 1. For m_nFirstDay 1 and m_nLastDay 31 that is i = 0 to 30, so day
                // 1 of the month is index 0.
                for (int i = m_DateControl.m_nFirstDay - 1; i < m_DateControl.m_nLastDay; i++)
                {
                    // Each day is checked for up to ten lines of text below it, numbered 0 to 9.
                    // Only lines that are not empty are written.
                    for (int j = 0; j < 10; j++ )
                    {
                        // GetTextBelowDay has to return a string rather than null, because the
                        // next line reads its Length.
                        sIsText = m_DateControl.GetTextBelowDay(i, j);

                        // Empty lines produce no element at all, so a reader finds only the lines
                        // that hold text.
                        if (sIsText.Length > 0)
                        {
                            // The element name is "TBD", then the zero-based day index padded to
                            // two digits, then the line number. Index 4, line 2 gives "TBD042",
                            // and index 12, line 0 gives "TBD120". The name uses the index i, not
                            // the day number i + 1 that the date lists below use.
                            s10 = "TBD";
                            // Indices below 10 get a leading zero so the day part is two digits.
                            // Since j adds one digit, every name is six characters long for days
                            // up to 31.
                            if (i < 10)
                                s10 += "0" + i.ToString();
                            else
                                s10 += i.ToString();

                            // j runs from 0 to 9, so it adds exactly one digit.
                            s10 += j.ToString();
                            
                            // Spaces are written as the marker "[space]", so any reader has to
                            // turn the marker back into a space. Text that already contains
                            // "[space]" reads back as a space.
                            sIsText = sIsText.Replace(" ", "[space]");                            
                            
                            // One element is written per non-empty line, named by day and line and
                            // holding the marked text.
                            writer.WriteElementString(s10, sIsText);
                        }
                    }

                    // A day with no colour of its own reports Transparent, and those days are left
                    // out. Other days are written as "SeparateColor" plus the two-digit zero-based
                    // index, so index 7 gives "SeparateColor07".
                    color = m_DateControl.GetDayColor(i);
                    if (!color.Equals(Colors.Transparent))
                    {
                        s10 = "SeparateColor";
                        if (i < 10)
                            s10 += "0" + i.ToString();
                        else
                            s10 += i.ToString();

                        // The element text is the colour in the hex form that Color.ToString()
                        // gives.
                        writer.WriteElementString(s10, color.ToString());
                    }

                    // The day kind sorts the day into one of four date lists: 0 goes to s1
                    // (working days), 1 to s2 (free days), 2 to s3 (special days), and 3 to s4
                    // (school holidays). Any other value puts the day in no list.
                    bMock = m_DateControl.GetDayKindCustomer(i);

                    // The four kind tests are separate ifs rather than else-ifs. Since bMock holds
                    // a single value, at most one of them matches.
                    if (bMock.Equals(0))
                    {
                        // Days are added as their one-based day number padded to two digits, with
                        // no separator between them. Index 0 and index 9 give "0110", so the list
                        // is read back two characters at a time.
                        string smock = (i+1).ToString();
                        // For index 4 this gives day 5 and the text "05"; for index 11 it gives
                        // "12".
                        if (i + 1 < 10)
                            smock = "0" + smock;
                        s1 += smock;
                    }

                    // Kind 1 goes to s2 in the same two-digit form, and kinds 2 and 3 below follow
                    // the same steps for s3 and s4.
                    if (bMock.Equals(1))
                    {
                        string smock = (i + 1).ToString();
                        if (i + 1 < 10)
                            smock = "0" + smock;
                        s2 += smock;
                    }

                    if (bMock.Equals(2))
                    {
                        string smock = (i + 1).ToString();
                        if (i + 1 < 10)
                            smock = "0" + smock;
                        s3 += smock;
                    }

                    if (bMock.Equals(3))
                    {
                        string smock = (i + 1).ToString();
                        if (i + 1 < 10)
                            smock = "0" + smock;
                        s4 += smock;
                    }
                }

                // A second grid still starting at day 1 is moved to days 16 up to the last day of
                // the month. This changes m_DateControl02 itself, not just what is written, and it
                // happens even when the split view is off.
                if (m_DateControl02.m_nFirstDay.Equals(Convert.ToByte(1)))
                {
                    // The later lookups subtract 15, which only lines up with this start day of
                    // 16.
                    m_DateControl02.m_nFirstDay = 16;
                    // The last day is taken from the first grid's m_nDaysInMonth, so for a 30-day
                    // month the second grid covers days 16 to 30.
                    m_DateControl02.m_nLastDay = m_DateControl.m_nDaysInMonth;
                }

                // In the split view the second grid covers the rest of the month. Its own day
                // indices start at 0 for day 16, so every lookup subtracts 15, while the element
                // names and date lists keep using the month-wide index. Index 15 (day 16) reads
                // the second grid's slot 0 but is saved as "TBD150..." and as "16".
                if (m_DateControl.m_bSplit)
                {
                    // Starting at m_DateControl02.m_nFirstDay - 1 gives index 15 for a first day
                    // of 16. The loop ends at m_nLastDay - 1, which is index 30 for a 31-day
                    // month.
                    for (int i = m_DateControl02.m_nFirstDay-1; i < m_DateControl02.m_nLastDay; i++)
                    {
                        // The same ten lines per day are checked here as in the first loop.
                        for (int j = 0; j < 10; j++)
                        {
                            // i - 15 turns the month-wide index into the second grid's own index.
                            // This only lines up because the second grid starts at day 16.
                            sIsText = m_DateControl02.GetTextBelowDay(i-15, j);

                            if (sIsText.Length > 0)
                            {
                                s10 = "TBD";
                                // Names use the month-wide index i, so the second grid's entries
                                // follow the same TBD naming as the first grid's.
                                if (i < 10)
                                    s10 += "0" + i.ToString();
                                else
                                    s10 += i.ToString();

                                s10 += j.ToString();

                                // The same space marker is used here as in the first loop, so one
                                // reader rule covers both grids.
                                sIsText = sIsText.Replace(" ", "[space]");
                                
                                writer.WriteElementString(s10, sIsText);
                            }
                        }

                        // Colours are also looked up at i - 15, so index 20 (day 21) reads the
                        // second grid's slot 5 but is saved as "SeparateColor20".
                        color = m_DateControl02.GetDayColor(i-15);
                        if (!color.Equals(Colors.Transparent))
                        {
                            s10 = "SeparateColor";
                            if (i < 10)
                                s10 += "0" + i.ToString();
                            else
                                s10 += i.ToString();

                            writer.WriteElementString(s10, color.ToString());
                        }

                        // The day kind lookup also subtracts 15, while the date text still uses i
                        // + 1, so slot 0 of the second grid appears in the lists as "16".
                        bMock = m_DateControl02.GetDayKindCustomer(i - 15);

                        if (bMock.Equals(0))
                        {
                            string smock = (i + 1).ToString();
                            if (i + 1 < 10)
                                smock = "0" + smock;
                            // Days from the second grid land in the same four lists as the first
                            // grid's days and are added after them.
                            s1 += smock;
                        }

                        if (bMock.Equals(1))
                        {
                            string smock = (i + 1).ToString();
                            if (i + 1 < 10)
                                smock = "0" + smock;
                            s2 += smock;
                        }

                        if (bMock.Equals(2))
                        {
                            string smock = (i + 1).ToString();
                            if (i + 1 < 10)
                                smock = "0" + smock;
                            s3 += smock;
                        }

                        if (bMock.Equals(3))
                        {
                            string smock = (i + 1).ToString();
                            if (i + 1 < 10)
                                smock = "0" + smock;
                            s4 += smock;
                        }
                    }
                }

                // An empty list is written as "0" rather than as an empty element. Day numbers are
                // always two digits, so a single "0" cannot be mistaken for a day.
                if (s1.Length < 1)
                    s1 = "0";
                // A list holding days 3, 4 and 17 is written as "030417".
                writer.WriteElementString("WorkingDaysDates", s1);
                if (s2.Length < 1)
                    s2 = "0";
                // The free, special and school holiday lists follow the same rule: a two-digit
                // date string, or "0" when the list is empty.
                writer.WriteElementString("FreeDaysDates", s2);

                if (s3.Length < 1)
                    s3 = "0";
                writer.WriteElementString("SpecialDaysDates", s3);

                if (s4.Length < 1)
                    s4 = "0";
                writer.WriteElementString("SchoolHolidaysDates", s4);

                // Matrixrahmen
                writer.WriteElementString("ShowMatrixBorder", CheckMatrixBorder.IsChecked.Value ? "true" : "false");
                // The matrix border thickness and radius are read from up-down controls, while its
                // colour comes from m_DateControl.m_colorBorder.
                writer.WriteElementString("MatrixBorderThickness", UpDownMatrixBorderThickness.Value.ToString());
                writer.WriteElementString("MatrixBorderRadius", UpDownMatrixBorderRadius.Value.ToString());
                writer.WriteElementString("MatrixBorderColor", m_DateControl.m_colorBorder.ToString());

                // Matrixhintergrund
                writer.WriteElementString("ShowMatrixBackground", CheckMatrixBackground.IsChecked.Value ? "true" : "false");
                // The background flag comes from CheckMatrixBackground and the colour from
                // m_DateControl, and the colour is written even when the flag is false.
                writer.WriteElementString("MatrixBackgroundColor", m_DateControl.m_colorBackground.ToString());



                // Matrixlinien
                writer.WriteElementString("ShowMatrixLinesH", m_DateControl.m_bShowLinesH ? "true" : "false");
                // The horizontal and vertical lines each write a show flag, a thickness, solid and
                // linear flags, and two colours, all from m_DateControl fields and all regardless
                // of the show flag.
                writer.WriteElementString("MatrixLinesHThickness", m_DateControl.m_dLinesHThickness.ToString());
                writer.WriteElementString("LinesH_Color_Solid", m_DateControl.m_bLinesH_Color_Solid ? "true" : "false");
                writer.WriteElementString("LinesH_Color_Linear", m_DateControl.m_bLinesH_Color_Linear ? "true" : "false");
                writer.WriteElementString("MatrixLinesHColor", m_DateControl.m_colorLinesH.ToString());
                writer.WriteElementString("MatrixLinesHColor2", m_DateControl.m_colorLinesH2.ToString());

                writer.WriteElementString("ShowMatrixLinesV", m_DateControl.m_bShowLinesV ? "true" : "false");
                writer.WriteElementString("MatrixLinesVThickness", m_DateControl.m_dLinesVThickness.ToString());
                writer.WriteElementString("LinesV_Color_Solid", m_DateControl.m_bLinesV_Color_Solid ? "true" : "false");
                writer.WriteElementString("LinesV_Color_Linear", m_DateControl.m_bLinesV_Color_Linear ? "true" : "false");
                writer.WriteElementString("MatrixLinesVColor", m_DateControl.m_colorLinesV.ToString());
                writer.WriteElementString("MatrixLinesVColor2", m_DateControl.m_colorLinesV2.ToString());


                // Closes the days element opened at the start of the DAYS group, which makes the
                // days group the last child this method writes.
                writer.WriteEndElement();

            }
            catch (Exception e){  Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "WriteSettings:\n" + e.Message); throw; }
        }

    }
}
